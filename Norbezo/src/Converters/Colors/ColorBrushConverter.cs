using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Norbezo.Converters.Colors
{
    /// <summary>
    /// Класс конвертера color->brush.
    /// </summary>
    public class ColorBrushConverter : MarkupExtension, IValueConverter
    {
        private static readonly ColorBrushConverter _instance = new ColorBrushConverter();

        /// <summary>
        /// Получить ссылку на объект данного конвертера.
        /// </summary>
        public static ColorBrushConverter Instance => _instance;

        /// <summary>
        /// Конструктор.
        /// </summary>
        private ColorBrushConverter()
        {
            // Заглушка.
        }

        #region IValueConverter Members

        /// <summary>
        /// Конвертер в brush.
        /// </summary>
        /// <param name="value">Source.</param>
        /// <param name="targetType">Target.</param>
        /// <param name="parameter">Параметры.</param>
        /// <param name="culture">Культура.</param>
        /// <returns>Brush.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value also fails this check and throws ArgumentException here, not
            // ArgumentNullException.
            if (!(value is Color))
                throw new ArgumentException("Invalid type, value must be System.Windows.Media.Color type.");

            // A new brush is created on every call, so no two bindings share a brush instance.
            return new SolidColorBrush((Color)value);

        }

        /// <summary>
        /// Конвертер назад.
        /// </summary>
        /// <param name="value">Source.</param>
        /// <param name="targetType">Target.</param>
        /// <param name="parameter">Параметры.</param>
        /// <param name="culture">Культура.</param>
        /// <returns>Color.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is rejected before the type test so it gets its own exception type.
            if (value == null)
                throw new ArgumentNullException("value");
            // Only solid brushes carry a single Color. Other Brush subclasses, such as gradients,
            // throw below.
            SolidColorBrush brush = value as SolidColorBrush;
            if (brush == null)
                throw new ArgumentException("Invalid type, value must be System.Windows.Media.SolidColorBrush type.");

            // Brush-to-colour undoes Convert, so a Color run through Convert and then back comes
            // out unchanged.
            return brush.Color;

        }

        /// <summary>
        /// Получить экземпляр данного конвертера.
        /// </summary>
        /// <param name="serviceProvider">Провайдер сервисов.</param>
        /// <returns>Конвертер.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider) { return this; }

        #endregion
    }
}
