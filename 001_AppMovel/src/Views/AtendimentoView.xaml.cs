/*
 * Code-behind for a page that lists attendances and shares one AtendimentoViewModel as binding
 * context for the page and its toolbar. On appearing it subscribes to three MessagingCenter
 * messages, rebuilds the multi-account overlay from the logged-in users, refreshes photo and
 * notification counter, loads the list only when it is empty, then updates the message. On
 * disappearing it removes the same three subscriptions. Tapping an attendance either shows an
 * alert or broadcasts it for another handler to open. The overlay UsuariosLayout is toggled by a
 * button and hidden by back press, by a tap on its outer layout, or when adding an account.
 */
using System;
using System.Threading.Tasks;
using AppMovel.Core;
using AppMovel.Core.Enums;
using AppMovel.Data;
using AppMovel.Models;
using AppMovel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMovel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AtendimentoView
    {
        /// <summary>
        /// Created once in the constructor; the page and ToolBarAtendimentosView bind to this same
        /// instance, so state set on it reaches both.
        /// </summary>
        public AtendimentoViewModel AtendimentoViewModel { get; set; }

        public AtendimentoView()
        {
            InitializeComponent();

            AtendimentoViewModel                      = new AtendimentoViewModel();
            ToolBarAtendimentosView.BindingContext    = AtendimentoViewModel;
            BindingContext                            = AtendimentoViewModel;
        }

        /// <summary>
        /// Subscriptions are made before the first await, so messages sent while the list loads are
        /// handled. CarregandoNotificacao is true only while AtualizarEstado runs, and
        /// OnDisappearing also sets it false.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AssinarMensagens();

            AtendimentoViewModel.CarregandoNotificacao = true;
            await AtualizarEstado();
            AtendimentoViewModel.CarregandoNotificacao = false;

            await AtendimentoViewModel.AtualizarMensagem();
        }

        /// <summary>
        /// The overlay is rebuilt on every appearance, so GetUsuariosLogados is queried again and a
        /// newly logged-in account appears after returning from LoginView.
        /// </summary>
        private async Task AtualizarEstado()
        {
            UsuariosLayout.Content = BuildUsuariosLayout();
            AtendimentoViewModel.AtualizarFotoPerfil();
            AtendimentoViewModel.AtualizarContadorNotificacao();

            // A non-empty list is kept as is; for example, coming back with 12 items loaded skips
            // ListaAtentimentos entirely.
            if (AtendimentoViewModel.Atendimentos.Count > 0)
                return;

            await AtendimentoViewModel.ListaAtentimentos();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AtendimentoViewModel.CarregandoNotificacao = false;
            CancelarAssinatura();
        }

        /// <summary>
        /// While the overlay is shown, back only hides it and returns true to consume the press;
        /// navigation back happens only when it is already hidden.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (UsuariosLayout.IsVisible)
            {
                UsuariosLayout.IsVisible = false;
                return true;
            }

            return base.OnBackButtonPressed();
        }

        #region MessagingCenter

        /// <summary>
        /// Every subscription uses this page as subscriber; CancelarAssinatura must unsubscribe
        /// with the same payload type and message name, or the handler stays registered.
        /// </summary>
        private void AssinarMensagens()
        {
            MessagingCenter.Subscribe<string>
            (
                this, "AtendimentoSemPdf",
                msg => { DisplayAlert("Ops!", msg, "ok"); }
            );

            MessagingCenter.Subscribe<Exception>
            (
                this, "ErroDuranteAConexao", msg =>
                {
                    // The exception payload is ignored; the user always sees the same fixed text.
                    DisplayAlert("Ops!", "Ocorreu um erro durante a comunicação com o servidor.\r\nPor favor tente novamente mais tarde.", "OK");
                }
            );

            MessagingCenter.Subscribe<PdfDocEntity>(this, "NotificacaoPushResultadoAtendimentoMessage", pdfDocEntity =>
            {
                // Aberto aqui, não fica para o próximo RedirectToView abrir de novo
                NotificacaoPush.PdfDocEntity = null;
                // The push is not awaited; the handler returns at once.
                Navigation.PushAsync(new ResultadoView(pdfDocEntity));
            });
        }

        private void CancelarAssinatura()
        {
            MessagingCenter.Unsubscribe<string>(this, "AtendimentoSemPdf");
            MessagingCenter.Unsubscribe<Exception>(this, "ErroDuranteAConexao");
            MessagingCenter.Unsubscribe<PdfDocEntity>(this, "NotificacaoPushResultadoAtendimentoMessage");
        }

        #endregion
        
        /// <summary>
        /// Clearing SelectedItem lets the same row be tapped again and still raise ItemTapped.
        /// </summary>
        private async void ListViewAtend_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            ((ListView)sender).SelectedItem = null;

            var atd = (Atendimento) e.Item;
            // Only the exact string "N" blocks; null or any other value falls through and sends
            // the message.
            if (atd.Completo == "N")
            {
                await DisplayAlert("Atendimento em andamento",
                    "Ainda não existem exames prontos nesse atendimento", "ok");
                return;
            }

            // The attendance itself is the sender and no payload is attached; subscribers register
            // for Atendimento with this name.
            MessagingCenter.Send(atd, "ResultandoAtendimentoMessage");
        }
        
        #region Multi contas

        /// <summary>
        /// Returns one row per logged-in user, then an add-account row, inside a white framed stack
        /// wrapped by a transparent outer stack.
        /// </summary>
        private  StackLayout BuildUsuariosLayout()
        {
            var stkView = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = 10
            };

            // Resolved once outside the loop and shared by every user's icon label.
            var fontFamilyAwesome = GetFontFamily();

            foreach (var user in new UsuarioDAO().GetUsuariosLogados())
            {
                var imgUser = new ImageCircle.Forms.Plugin.Abstractions.CircleImage
                {
                    Source      = user.GetFotoPerfil,
                    Aspect      = Aspect.AspectFill,
                    HeightRequest = 50,
                    WidthRequest  = 50
                };

                // The negative top margin pulls the icon up over the photo's corner; it is added
                // to the row only when IsMedico is true.
                var lblTipo = new Label
                {
                    Text            = Icons.BriefcaseMedical,
                    TextColor       = Color.Black,
                    FontSize        = 15,
                    FontFamily      = fontFamilyAwesome,
                    Margin          = new Thickness(0, -23, 0, 0),
                    HorizontalOptions = LayoutOptions.End,
                };

                var stkFotoUsu = new StackLayout
                {
                    HeightRequest = 50,
                    Padding = 5
                };

                stkFotoUsu.Children.Add(imgUser);

                if (user.IsMedico)
                    stkFotoUsu.Children.Add(lblTipo);

                var stkUser = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        stkFotoUsu,
                        new Label
                        {
                            Text                  = user.Nome,
                            VerticalTextAlignment = TextAlignment.Center
                        }
                    },
                    GestureRecognizers =
                    {
                        new TapGestureRecognizer
                        {
                            // Each row's command captures its own user, since the foreach variable
                            // is a fresh variable per iteration.
                            Command = new Command(() =>
                            {
                                new UsuarioDAO().LoginMulticontas(user,
                                    new MenuViewModel {TituloView = TituloView.Atendimentos});
                            })
                        }
                    }
                };

                stkView.Children.Add(stkUser);
            }

            var stkAddUsers = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new StackLayout
                    {
                        Children = {new Label {Text = "+",FontSize = 35,VerticalTextAlignment = TextAlignment.Center,HorizontalTextAlignment = TextAlignment.Center}},
                        HeightRequest = 50,
                        WidthRequest = 50
                    },
                    new Label {Text="Adicione sua família",VerticalTextAlignment = TextAlignment.Center,HorizontalTextAlignment = TextAlignment.Center}
                },
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // PushAsync is not awaited, so the overlay is hidden immediately after
                            // the push starts.
                            Navigation.PushAsync(new LoginView());
                            UsuariosLayout.IsVisible = false;
                        })
                    }
                }

            };

            stkView.Children.Add(stkAddUsers);

            var frameRed = new Frame
            {
                Padding = 0,
                Margin = 0,
                Content = stkView,
                HasShadow = true,
                BorderColor = Color.Silver,

            };

            var stkLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Children =
                {
                    frameRed
                },
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        // A tap on the outer stack hides the overlay without choosing an account.
                        Command = new Command(() =>
                        {
                            UsuariosLayout.IsVisible = false;
                        })
                    }
                }

            };

            return stkLayout;
        }

        /// <summary>
        /// Reads the FontAwesomeSolid resource as OnPlatform&lt;string&gt;, taking entry 0 on
        /// Android and entry 1 on iOS; any other platform returns the empty string. A failed cast
        /// or lookup is reported to App Center Crashes and also yields the empty string.
        /// </summary>
        private static string GetFontFamily()
        {
            var fontFamilyAwesome = string.Empty;
            try
            {
                var fontAwesome = (OnPlatform<string>)Application.Current.Resources["FontAwesomeSolid"];

                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        fontFamilyAwesome = (string)fontAwesome.Platforms[0].Value;
                        break;
                    case Device.iOS:
                        fontFamilyAwesome = (string)fontAwesome.Platforms[1].Value;
                        break;
                }
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }

            return fontFamilyAwesome;
        }

        private void OnClick_ListaMultiUsuarios(object sender, EventArgs e)
        {
            // Flips visibility, so the same button both opens and closes the overlay.
            UsuariosLayout.IsVisible = !UsuariosLayout.IsVisible;
        }
        #endregion

        #region Notificações

        /// <summary>
        /// Every tap pushes a new NotificacaoView instance without awaiting the navigation.
        /// </summary>
        private void Notificacoes_OnTapped(object sender, EventArgs e) 
            => Navigation.PushAsync(new NotificacaoView());

        #endregion
    }
}
