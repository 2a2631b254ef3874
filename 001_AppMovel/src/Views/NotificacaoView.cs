/*
 * Shows the user's notifications as a Xamarin.Forms page whose list is bound to a view model that
 * is reloaded every time the page appears. Tapping a row, or choosing its details action, marks
 * the notification read for the logged-in user and opens a ResultadoView for its document. The
 * delete action removes the notification through the remote service first, and only then from
 * local storage, before refreshing the list.
 */
using AppMovel.Core;
using AppMovel.Core.Services;
using AppMovel.Data;
using AppMovel.Models;
using AppMovel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMovel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacaoView : ContentPage
    {
        private NotificacaoViewModel NotificacaoViewModel { get; set; }
        public NotificacaoView()
        {
            InitializeComponent();
            
            // The view model is created once and kept, so OnAppearing and OnDelete refresh the
            // same instance the bindings use.
            NotificacaoViewModel = new NotificacaoViewModel();
            BindingContext = NotificacaoViewModel;
        }
		
		protected override void OnAppearing()
		{
			// Reloading here refreshes the list on every appearance, including when the user
			// returns from a pushed ResultadoView.
			NotificacaoViewModel.AtualizarNotificacoes();
			base.OnAppearing();
		}

        private void Visualizar_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            var notificacao = (Notificacao)e.Item;
            
            ((ListView)sender).SelectedItem = null;
            
            // A notification without a locator has no document to open, so it is neither marked
            // read nor navigated to.
            if (notificacao == null || string.IsNullOrWhiteSpace(notificacao.LocalizadorExecucao))
            {
                return;
            }

            var currentUser = new UsuarioDAO().GetLoginUsuarioLogado();
            new NotificacaoDAO().Ler(currentUser, notificacao);
            // PushAsync is not awaited, so the handler returns before navigation finishes.
            Navigation.PushAsync(new ResultadoView(new PdfDocEntity(notificacao.LocalizadorExecucao, notificacao.Visao)));
        }

        // Context actions

        void OnDetalhes(object sender, System.EventArgs e)
        {
            var mi = ((MenuItem)sender);
            var notificacao = (Notificacao)mi.CommandParameter;
            if (notificacao == null || string.IsNullOrWhiteSpace(notificacao.LocalizadorExecucao))
            {
                return;
            }

            var currentUser = new UsuarioDAO().GetLoginUsuarioLogado();
            new NotificacaoDAO().Ler(currentUser, notificacao);
            Navigation.PushAsync(new ResultadoView(new PdfDocEntity(notificacao.LocalizadorExecucao, notificacao.Visao)));
        }

        async void OnDelete(object sender, System.EventArgs e)
        {
            var mi = ((MenuItem)sender);
            var notificacao = (Notificacao)mi.CommandParameter;
            if (notificacao != null)
            {
                var currentUser = new UsuarioDAO().GetLoginUsuarioLogado();
                // The local delete and refresh run only when the service reports success, so after
                // a failed remote removal the row stays listed.
                var result = await new NotificacaoService().RemoverNotificacao(currentUser, notificacao);
                if (result)
                {
                    new NotificacaoDAO().Delete(notificacao.NotificationId);
                    NotificacaoViewModel.AtualizarNotificacoes();
                }
                else
                {
                    await DisplayAlert("Ouvi um problema ao tentar remover essa notificação!", "Tente Novamente mais tarde.", "OK");
                    return;
                }
            }
            else
            {
                // A menu item with no bound notification gets the same error alert as a failed
                // removal.
                await DisplayAlert("Ouvi um problema ao tentar remover essa notificação!", "Tente Novamente mais tarde.", "OK");
            }            
        }
    }
}
