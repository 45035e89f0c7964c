/*
 * Whether an item is shown as selected: Normal or Selected.
 */
namespace Launcher.Models
{
    public enum ESelectionState
    {
        Normal,
        Selected
    }
}
