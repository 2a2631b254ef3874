/*
 * Chooses a notification's text color from its read flag.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppMovel.Core.ValueConverters
{
    // Lida → cinza; não lida → escuro
    public class VisualizadoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-bool value is treated as unread and gets the dark color.
            return value is bool lida && lida ? Color.Gray : Color.FromHex("333333");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; writing back throws.
            throw new NotImplementedException();
        }
    }
}
