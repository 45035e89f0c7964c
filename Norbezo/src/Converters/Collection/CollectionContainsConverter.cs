using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Norbezo.Converters.Collection
{
    /// <summary>
    /// Класс конвертера наличия элемента в списке.
    /// </summary>
    public class CollectionContainsConverter : IMultiValueConverter
    {
        /// <summary>
        /// Экземпляр конвертера.
        /// </summary>
        private static readonly CollectionContainsConverter _instance = new CollectionContainsConverter();

        /// <summary>
        /// Получить ссылку на объект данного конвертера.
        /// </summary>
        public static CollectionContainsConverter Instance => _instance;

        /// <summary>
        /// Конструктор.
        /// </summary>
        private CollectionContainsConverter()
        {
            // Заглушка.
        }

        #region IMultiValueConverter Members

        /// <summary>
        /// Проверить наличие элемента в списке.
        /// </summary>
        /// <param name="parameter">Параметры.</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // The values array must hold at least two items, or indexing throws. Item 0 is the
            // element to look for and item 1 the list.
            var obj = values[0];
            // A second value that is null or not an IList makes the result false instead of
            // throwing. Contains uses the list's own equality.
            var collection = values[1] as IList;
            return collection != null && collection.Contains(obj);
        }

        /// <summary>
        /// Обратное преобразование не поддерживается.
        /// </summary>
        /// <param name="parameter">Параметры.</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            return null;
        }

        #endregion
    }
}
