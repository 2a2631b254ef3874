/*
 * Code-behind for a Xamarin.Forms page whose list items are Usuario records, bound to a
 * UserViewModel created in the constructor. While the page is visible it listens on
 * MessagingCenter for profile-photo refresh, new-user and logout-confirmation messages; it
 * subscribes in OnAppearing and unsubscribes in OnDisappearing. Taps and buttons pass the work to
 * UsuarioDAO: switching account, removing the logged-in user, or opening a pop-up for that user.
 */
using System;
using System.Collections.Generic;
using AppMovel.Core;
using AppMovel.Core.Enums;
using AppMovel.Core.ValueConverters;
using AppMovel.Data;
using AppMovel.Models;
using AppMovel.ViewModels;
using AppMovel.Views.PopUps;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMovel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserView
    {
        public UserViewModel UserViewModel { get; set; }

        public UserView()
        {
            UserViewModel       = new UserViewModel();
            // The binding context is set before InitializeComponent, so the bindings in the XAML
            // resolve against this view model as it loads.
            BindingContext      = UserViewModel;
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            // These handlers are removed in OnDisappearing, so the page reacts to these messages
            // only while it is shown.
            AssinarMensagens();
            UserViewModel.AtualizarFotoPerfil();
            await UserViewModel.AtualizarMensagem();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CancelarAssinatura();
        }

        private void AssinarMensagens()
        {
            MessagingCenter.Subscribe<string>(this, "AtualizarPerfilMessage", msg =>
            {
                UserViewModel.AtualizarFotoPerfil();
            });

            MessagingCenter.Subscribe<string>(this, "NewUsuarioMessage", msg =>
            {
                Navigation.PushAsync(new LoginView());
            });

            MessagingCenter.Subscribe<string>(this, "ConfirmarLogout", async mgs =>
            {
                bool sair = await DisplayAlert("Confirmação", "Ao sair será necessário entrar novamente com e-mail/localizador e senha. Deseja realmente sair? ", "Sim", "Não");
                // Logout happens only when the user answers "Sim".
                if (!sair) return;
                var usuarioDao = new UsuarioDAO();

                usuarioDao.Logout();
            });
        }

        private void CancelarAssinatura()
        {
            MessagingCenter.Unsubscribe<string>(this, "NewUsuarioMessage");
            MessagingCenter.Unsubscribe<string>(this, "ConfirmarLogout");
            MessagingCenter.Unsubscribe<string>(this, "AtualizarPerfilMessage");
            MessagingCenter.Unsubscribe<string>(this, "Logout");
        }

        private void OnUsuarioLoginItem(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            ((ListView)sender).SelectedItem = null;
            var usuario = (Usuario)e.Item;
            var dao = new UsuarioDAO();
            // The new MenuViewModel carries TituloView.Usuarios into the login call for the tapped
            // account.
            dao.LoginMulticontas(usuario, new MenuViewModel() { TituloView = TituloView.Usuarios } );
        }

        private async void OnClick_RemoverUsuario(object sender, EventArgs e)
        {
            bool confirmar = await DisplayAlert("Excluir Conta", "Tem certeza que deseja excluir permanentemente esse usuário do seu celular?", "Sim", "não");
            if (!confirmar) return; 
            var dao = new UsuarioDAO();
            // Removal targets the currently logged-in user from the DAO, not a tapped list row.
            var usuario = dao.GetUsuarioLogado();
            dao.Remove(usuario);
        }

        private async void VisualizarFotoPerfil_OnTapped(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopUpView(new UsuarioDAO().GetUsuarioLogado()));
        }
    }
}
