namespace Norbezo.Models
{
    public static class EDirectionExtensions
    {
        /// <summary>
        /// Turns a horizontal direction into its vertical match: Left gives Up and Right gives
        /// Down; Up and Down stay as they are.
        /// </summary>
        public static EDirection ToVertical(this EDirection direction)
        {
            switch (direction)
            {
                case EDirection.Left:
                    return EDirection.Up;
                case EDirection.Right:
                    return EDirection.Down;
                default:
                    return direction;
            }
        }
    }
}
