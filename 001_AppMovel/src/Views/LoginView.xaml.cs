/*
 * Code-behind for the login page: it binds a LoginViewModel, listens for MessagingCenter messages
 * while visible, and signs in by scanning a QR code. Subscriptions are added in OnAppearing and
 * removed in OnDisappearing, so the handlers run only while the page is on screen. The QR flow
 * scans, decodes the text into a login, calls LoginService, and passes the response to the view
 * model's UsuarioDao, turning known exceptions into alerts.
 */
using System;
using AppMovel.Core;
using AppMovel.Core.Enums;
using AppMovel.Core.Exeception;
using AppMovel.Core.Services;
using AppMovel.Models;
using AppMovel.Models.ServicoPulse;
using AppMovel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;

namespace AppMovel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage
    {
        public LoginViewModel LoginViewModel { get; set; }

        public LoginView()
        {
            InitializeComponent();

            LoginViewModel = new LoginViewModel();
            BindingContext = LoginViewModel;

            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Because OnDisappearing unsubscribes each time, returning to the page subscribes
            // again without stacking duplicate handlers.
            AssinarMensagens();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CancelarMensagens();
        }

        private void AssinarMensagens()
        {
            MessagingCenter.Subscribe<string>(this, "GoToUnidadesViewMessage", async (msg) =>
            {
                await Navigation.PushAsync(new UnidadeView());
            });

            MessagingCenter.Subscribe<string>(this, "LoginError", async (msg) =>
            {
                await DisplayAlert("Erro de Autenticação", msg, "OK");
                // Re-enables the controls after the user closes the error alert.
                LoginViewModel.Enabled = true;
            });

            MessagingCenter.Subscribe<string>(this, "AlertaLoginMessage", (msg) =>
            {
                DisplayAlert("Ops!", msg, "OK");
            });
        }

        private void CancelarMensagens()
        {
            MessagingCenter.Unsubscribe<string>(this, "GoToUnidadesViewMessage");
            MessagingCenter.Unsubscribe<Login>(this, "Login");
            MessagingCenter.Unsubscribe<string>(this, "LoginError");
            MessagingCenter.Unsubscribe<string>(this, "AlertaLoginMessage");
        }

        private async void QrCode_OnClicked(object sender, EventArgs eventArgs)
        {
            // The controls stay disabled for the whole scan and login attempt; the finally block
            // re-enables them on every path.
            LoginViewModel.Enabled = false;

            var scanner = new MobileBarcodeScanner
            {
                CancelButtonText = "Cancelar",
                FlashButtonText = "Ligar\\Desligar Flash",
                TopText = "Focalize o QR Code contido no comprovante do cliente"
            };

            try
            {
                var result = await scanner.Scan();
                LoginViewModel.Aguarde = true;
                // A cancelled or empty scan leaves through this return, and the finally block
                // still clears Aguarde.
                if (string.IsNullOrWhiteSpace(result?.Text))
                {
                    return;
                }

                var loginService = new LoginService();
                // A decode failure surfaces as QrCodeInvalidoException or NullReferenceException,
                // both handled by the catch blocks below.
                var login = LoginViewModel.LoginDecode(result.Text);
                var usuarioJson = await loginService.FazerLogin(login);

                // A null response means the credentials were rejected rather than that the
                // connection failed.
                if (usuarioJson != null)
                {
                    LoginViewModel.UsuarioDao.Login(login, usuarioJson, new MenuViewModel { TituloView = TituloView.Atendimentos });
                }
                else
                {
                    await DisplayAlert("Erro de Autenticação", "Login ou Senha incorretos", "OK");
                }
            }
            catch (NullReferenceException)
            {
                await DisplayAlert("Erro de Autenticação", "Não foi possível entrar com esse QR Code.", "OK");
            }
            catch (ConexaoException e)
            {
                await DisplayAlert("Erro de Conexão", e.Message, "OK");
            }
            catch (QrCodeInvalidoException)
            {
                await DisplayAlert("Erro de Autenticação", "QR Code inválido!", "OK");
            }
            finally
            {
                LoginViewModel.Enabled = true;
                LoginViewModel.Aguarde = false;
            }
        }

        private void OnClick_CloseModal(object sender, EventArgs e)
        {
            // Returns the navigation stack to its root page.
            Navigation.PopToRootAsync();
        }
    }
}
