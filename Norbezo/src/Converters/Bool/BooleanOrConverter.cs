using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace Norbezo.Converters.Bool
{
    /// <summary>
    /// Класс конвертера Or для логических свойств.
    /// </summary>
    public class BooleanOrConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// One shared instance serves every binding, so the converter keeps no per-binding state.
        /// </summary>
        private static readonly BooleanOrConverter _instance = new BooleanOrConverter();

        /// <summary>
        /// Получить ссылку на объект данного конвертера.
        /// </summary>
        public static BooleanOrConverter Instance => _instance;

        /// <summary>
        /// Конструктор.
        /// </summary>
        private BooleanOrConverter() {
            // Заглушка.
        }

        /// <summary>
        /// Конвертер для агрегирования.
        /// </summary>
        /// <param name="values">Список значений.</param>
        /// <param name="targetType">Тип узла.</param>
        /// <param name="parameter">Объект параметров.</param>
        /// <param name="culture">Локализация.</param>
        /// <returns>Результат.</returns>
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture) {
                // Values that are not bool are skipped, such as DependencyProperty.UnsetValue
                // while a binding has no value yet. An empty array gives false. Example: {true,
                // UnsetValue, false} gives true.
                return values.OfType<bool>().Any(value => value);
        }

        /// <summary>
        /// Throwing here limits this converter to one-way multi-bindings.
        /// </summary>
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Получить экземпляр данного конвертера.
        /// </summary>
        /// <param name="serviceProvider">Провайдер сервисов.</param>
        /// <returns>Конвертер.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider) { return this; }
    }
}
