/*
 * Compares rectangles with tolerance. Two empty rectangles are equal and an empty one never equals
 * a non-empty one. Otherwise X, Y, Width and Height must each pass AreVirtuallyEqual.
 */
using System.Windows;

namespace Norbezo.Extensions
{
    public static class RectExtensions
    {
        public static bool AreVirtuallyEqual(this Rect rect, Rect other)
        {
            if (rect.IsEmpty || other.IsEmpty)
                return rect.IsEmpty == other.IsEmpty;

            return rect.X.AreVirtuallyEqual(other.X) && rect.Y.AreVirtuallyEqual(other.Y)
                   && rect.Width.AreVirtuallyEqual(other.Width) && rect.Height.AreVirtuallyEqual(other.Height);
        }
    }
}
