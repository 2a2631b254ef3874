/*
 * Builds the app's main tabbed screen and routes app-wide messages while it is shown. BuildMenu
 * adds one NavigationPage per section, with a patients tab first when the "Visao" resource is "2"
 * and the doctor view is enabled, and Redirect then picks the starting tab from the view model's
 * TituloView. OnAppearing subscribes to five MessagingCenter messages that open detail or result
 * pages, show a throttled alert, or show and clear a loading popup, and OnDisappearing
 * unsubscribes the same five. The last alert's time and text are static, so throttling carries
 * over between instances.
 */
using AppMovel.Core;
using AppMovel.Core.Enums;
using AppMovel.Models;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMovel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenu : TabbedPage
    {
        /// <summary>
        /// Set 11 seconds into the future on construction, so a repeat of the last alert text is
        /// suppressed for about 21 seconds after a new menu is built.
        /// </summary>
        private static DateTime DataUltimaMensagem { get; set; }
        private static string UltimaMensagem { get; set; }
        private string Visao => Xamarin.Forms.Application.Current.Resources["Visao"] as string;

        private Color _barBackgroundColor => (Color)Xamarin.Forms.Application.Current.Resources["CorPrincipal"];

        public MainMenu(MenuViewModel viewModel)
        {
            this.InitializeComponent();
            // BuildMenu must run before Redirect, because Redirect selects a tab by its index in
            // Children.
            this.BuildMenu();
            this.Redirect(viewModel);
            this.BarBackgroundColor = Color.FromRgb(240, 240, 240);
            DataUltimaMensagem = DateTime.Now.AddSeconds(11);

            this.SelectedTabColor = _barBackgroundColor;
            this.UnselectedTabColor = Color.FromHex("737373");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.AssinandoMensagens();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.CancelandoMensagens();
        }

        private void AssinandoMensagens()
        {
            // Pushes onto the tabbed page's own Navigation, not onto the NavigationPage of the
            // active tab.
            MessagingCenter.Subscribe<Atendimento>(this, "DetalhesAtendimentoMessage", (atendimento) =>
            {
                Navigation.PushAsync(new DetalhesAtendimento(atendimento));
            });

            MessagingCenter.Subscribe<Atendimento>(this, "ResultandoAtendimentoMessage", (atendimento) =>
            {
                Navigation.PushAsync(new ResultadoView(new PdfDocEntity(atendimento)));
            });

            MessagingCenter.Subscribe<string>(this, "PopupAlertaPadraoMessage", async msg =>
            {
                var dataAtual = DateTime.Now;
                // An alert is dropped only when its text equals the last one and fewer than 10
                // seconds have passed: the same text 4 s later is skipped, while different text
                // shows at once.
                if (DataUltimaMensagem.AddSeconds(10) > dataAtual && UltimaMensagem == msg)
                {
                    return;
                }
                // The time and text are recorded before awaiting the dialog, so a duplicate that
                // arrives while the alert is still open is also skipped.
                DataUltimaMensagem = dataAtual;
                UltimaMensagem = msg;
                await DisplayAlert("Ops!", msg, "Ok");
            });

            MessagingCenter.Subscribe<string>(this, "AtivarTelaDeCarregamentoMessage", async msg =>
            {
                // The message payload is ignored; the popup always shows the same loading text.
                await PopupNavigation.Instance.PushAsync(new PopUps.PopUpTelaDeCarregamento("Carregando..."));
            });

            MessagingCenter.Subscribe<string>(this, "DesativarTelaDeCarregamentoMessage", async msg =>
            {
                // Removes every popup on the stack, not only the loading one.
                await PopupNavigation.Instance.PopAllAsync();
            });
        }

        private void CancelandoMensagens()
        {
            // The message names and payload types must match those in AssinandoMensagens, or a
            // handler stays subscribed after the page disappears.
            MessagingCenter.Unsubscribe<Atendimento>(this, "DetalhesAtendimentoMessage");
            MessagingCenter.Unsubscribe<Atendimento>(this, "ResultandoAtendimentoMessage");
            MessagingCenter.Unsubscribe<string>(this, "PopupAlertaPadraoMessage");
            MessagingCenter.Unsubscribe<string>(this, "AtivarTelaDeCarregamentoMessage");
            MessagingCenter.Unsubscribe<string>(this, "DesativarTelaDeCarregamentoMessage");
        }

        private void Redirect(MenuViewModel viewModel)
        {
            // The enum's numeric value is used as the tab index, which matches the order in which
            // BuildMenu adds tabs.
            var indexPage = (int)viewModel.TituloView;
            if (Visao == "2"
                && (int)viewModel.TituloView > 0
                && GlobalResources.Current.VisaoDoMedicoHabilitada)
            {
                // When the patients tab sits at index 0, every later tab moves right by one: a
                // TituloView with value 1 selects child 2.
                indexPage = (int)viewModel.TituloView + 1;
            }
            try
            {
                switch (viewModel.TituloView)
                {
                    case TituloView.Atendimentos:
                        this.CurrentPage = this.Children[indexPage];
                        break;
                    case TituloView.Usuarios:
                        this.CurrentPage = this.Children[indexPage];
                        break;
                    case TituloView.Unidades:
                        this.CurrentPage = this.Children[indexPage];
                        break;
                    default:
                        this.CurrentPage = this.Children[0];
                        break;
                }
            }
            catch(Exception erro)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(erro);
                this.CurrentPage = this.Children[0];
            }
        }

        private void BuildMenu()
        {
            // The same condition as in Redirect, so the index shift there and the extra tab here
            // stay in step.
            if (Visao == "2"
                && GlobalResources.Current.VisaoDoMedicoHabilitada)
            {
                this.AddMenuPaciente();
            }
            // The order of these calls fixes each tab's index.
            this.AddMenuAtendimento();
            this.AddMenuUnidade();
            this.AddMenuUsuario();
        }

        private void AddMenuAtendimento()
        {
            var atendimentos = new NavigationPage(new AtendimentoView())
            {
                BarTextColor = Color.White,
                Title = "Atendimentos",
                IconImageSource = "ic_lista.png",
                BarBackgroundColor = _barBackgroundColor
            };
            this.Children.Add(atendimentos);
        }

        private void AddMenuPaciente()
        {
            var pacientes = new NavigationPage(new Medico.MedicoMenu())
            {
                BarTextColor = Color.White,
                Title = "Pacientes",
                IconImageSource = "ic_users.png",
                BarBackgroundColor = _barBackgroundColor
            };
            this.Children.Add(pacientes);
        }

        private void AddMenuUnidade()
        {
            var unidades = new NavigationPage(new UnidadeView())
            {
                BarTextColor = Color.White,
                Title = "Unidades",
                IconImageSource = "ic_map.png",
                BarBackgroundColor = _barBackgroundColor
            };
            this.Children.Add(unidades);
        }

        private void AddMenuUsuario()
        {
            var users = new NavigationPage(new UserView())
            {
                BarTextColor = Color.White,
                Title = "Usuário",
                IconImageSource = "ic_user.png",
                BarBackgroundColor = _barBackgroundColor
            };
            this.Children.Add(users);
        }
    }
}
