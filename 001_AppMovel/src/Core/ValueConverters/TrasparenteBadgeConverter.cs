/*
 * Picks the notification badge color from the unread count string held in GlobalResources.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppMovel.Core.ValueConverters
{
    // Contador de não lidas → transparente sem nenhuma, senão a cor do selo
    public class TrasparenteBadgeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var contador = value as string;
            // Only blank or exactly "0" hides the badge; "00" or " 0 " still show red. A
            // non-string value becomes null and is hidden.
            return string.IsNullOrWhiteSpace(contador) || contador == "0" ? Color.Transparent : Color.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; writing back throws.
            throw new NotImplementedException();
        }
    }
}
