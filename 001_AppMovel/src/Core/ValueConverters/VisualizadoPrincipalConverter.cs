/*
 * Read-state color like the gray/dark converter, except that unread items take the lab's theme
 * color.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppMovel.Core.ValueConverters
{
    // Lida → cinza; não lida → a cor principal do laboratório
    public class VisualizadoPrincipalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // CorPrincipal must exist in the app resources and hold a Color, or the lookup or cast
            // throws during binding. Non-bool values count as unread.
            return value is bool lida && lida ? Color.Gray : (Color)Application.Current.Resources["CorPrincipal"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
