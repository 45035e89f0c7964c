namespace Launcher.Models
{
    /// <summary>
    /// Line: categories stacked, applications side by side. Grid: categories side by side.
    /// </summary>
    public enum EVisualState
    {
        Line,
        Grid
    }
}
