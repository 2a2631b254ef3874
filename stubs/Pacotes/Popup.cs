// Stand-in for the Rg.Plugins.Popup package (not served by NuGet): popups are modal pages over Application.Current.MainPage.
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage { }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        private static INavigation Navegacao => Application.Current.MainPage.Navigation;

        public Task PushAsync(PopupPage page) => Navegacao.PushModalAsync(page);

        public async Task PopAsync()
        {
            if (Navegacao.ModalStack.LastOrDefault() is PopupPage)
                await Navegacao.PopModalAsync();
        }

        // Tira só os popups do topo da pilha modal.
        public async Task PopAllAsync()
        {
            while (Navegacao.ModalStack.LastOrDefault() is PopupPage)
                await Navegacao.PopModalAsync();
        }
    }
}
