using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace AppMovel.Views.PopUps
{
    /// <summary>
    /// Tela de carregamento sobre a página enquanto o MainMenu não a fecha.
    /// </summary>
    public class PopUpTelaDeCarregamento : PopupPage
    {
        public PopUpTelaDeCarregamento(string texto)
        {
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new ActivityIndicator { IsRunning = true, Color = Color.White },
                    new Label { Text = texto, TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center }
                }
            };
        }
    }
}
