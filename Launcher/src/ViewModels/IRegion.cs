namespace Launcher.ViewModels
{
    /// <summary>
    /// A screen that a container (the shell, the settings) can show as its current region.
    /// </summary>
    public interface IRegion
    {
    }
}
