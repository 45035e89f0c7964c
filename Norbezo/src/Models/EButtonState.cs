/*
 * Int-backed state enums; each numbers its members from zero in declaration order.
 */
namespace Norbezo.Models
{
    public enum EButtonState : int
    {
        Pressed,
        Default,
        TouchUp,
        Normal,
        TouchDown,
        OnManipulation,
        Click
    }

    public enum ESelectionState : int
    {
        Default,
        Selected
    }

    public enum EDirection : int
    {
        Up,
        Down,
        Left,
        Right
    }

    public enum EVisibility : int
    {
        Visible,
        Collapsed,
        Hidden
    }

    /// <summary>
    /// Translator lowercases these names to build its langpair, so renaming a member changes the
    /// request it sends.
    /// </summary>
    public enum ELanguage : int
    {
        FR,
        ES,
        EN,
        DE,
        IT
    }
}
