/*
 * Picks between the settable TrueValue and FalseValue brushes from a boolean, and maps a brush
 * back to true only when it is the TrueValue instance.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Norbezo.Converters.Colors
{
    public class BoolToColorConverter : MarkupExtension, IValueConverter
    {
        public SolidColorBrush TrueValue { get; set; }
        public SolidColorBrush FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-bool input yields FalseValue instead of throwing.
            bool? isTrue = value as bool?;
            return isTrue != null && isTrue.Value ? TrueValue : FalseValue;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush newBrush = value as SolidColorBrush;
            // Comparison is by reference, so a different brush of the same colour gives false.
            return newBrush == TrueValue;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) { return this; }
    }
}
