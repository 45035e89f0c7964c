/*
 * Action kinds, numbered from zero: settings, close, reboot, shutdown, other.
 */
namespace Norbezo.Models.LockedMenu
{
    public enum EAction : int
    {
        OpenSetting,
        CloseApp,
        Reboot,
        Shutdown,
        Other
    }
}
