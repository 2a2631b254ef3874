/*
 * Binding converter that turns text into a visibility flag.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppMovel.Core.ValueConverters
{
    // Texto → visível quando não está em branco
    public class VisivelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value, such as a number, gives false because the as-cast yields null.
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; writing back throws.
            throw new NotImplementedException();
        }
    }
}
