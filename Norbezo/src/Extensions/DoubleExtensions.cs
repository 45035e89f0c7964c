using System;

namespace Norbezo.Extensions
{
    /// <summary>
    /// Layout comparisons that treat values closer than Epsilon as equal, so rounding noise in
    /// positions does not flip a result.
    /// </summary>
    public static class DoubleExtensions
    {
        private const double Epsilon = 1e-6;

        public static bool AreVirtuallyEqual(this double value, double other)
        {
            // Equal infinities differ by NaN, so exact equality is tested first.
            return value == other || Math.Abs(value - other) < Epsilon;
        }

        public static bool StrictlyLessThan(this double value, double other)
        {
            return value < other && !value.AreVirtuallyEqual(other);
        }

        public static bool LessThanOrVirtuallyEqual(this double value, double other)
        {
            return value < other || value.AreVirtuallyEqual(other);
        }

        public static bool StrictlyGreaterThan(this double value, double other)
        {
            return value > other && !value.AreVirtuallyEqual(other);
        }
    }
}
