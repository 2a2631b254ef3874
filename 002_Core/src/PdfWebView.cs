/*
 * Extends WebView with a bindable string Uri property that is one-way and null by default; this
 * code only stores and returns that value.
 */
using Xamarin.Forms;

namespace Core
{
    public class PdfWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(string), typeof(PdfWebView), null, BindingMode.OneWay, null);

        public string Uri
        {
            get
            {
                return (string)GetValue(UriProperty);
            }
            set
            {
                SetValue(UriProperty, value);
            }
        }
    }
}
