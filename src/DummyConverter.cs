using System;
using System.Globalization;
using System.Windows.Data;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// Hands the value back unchanged in both directions.
    /// </summary>
    public class DummyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
