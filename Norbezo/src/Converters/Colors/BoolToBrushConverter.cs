/*
 * Maps a boolean binding value to one of two brushes parsed from fixed ARGB strings, with one
 * shared instance reachable through Instance or through XAML markup, since ProvideValue hands back
 * the object itself.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Norbezo.Converters.Colors
{
    public class BoolToBrushConverter : MarkupExtension,IValueConverter
    {
        private static readonly BoolToBrushConverter _instance = new BoolToBrushConverter();
        public static BoolToBrushConverter Instance => _instance;
                
        private BoolToBrushConverter()
        {
            // Заглушка.
        }

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool; null or any other type makes this cast throw.
            bool isTrue = (bool)value;

            var brushConverter = new BrushConverter();

            // The chosen string is parsed again on every call.
            return isTrue ? (Brush)brushConverter.ConvertFrom("#FFCD5C5C") : (Brush)brushConverter.ConvertFrom("#FFE9E9E9");
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the value unchanged; no brush-to-bool mapping is made.
            return value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) { return this; }
    }
}
