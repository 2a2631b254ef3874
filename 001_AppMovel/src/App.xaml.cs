/*
 * Starts the mobile app and decides its first screen. The constructor stores the given
 * configuration as application resources, creates the database tables and hooks up the push
 * notification handlers. It then refreshes the cached units and app message, and shows either the
 * menu or the login page. Push handlers save each opened notification locally and may switch the
 * logged-in user. They leave a result document in the static NotificacaoPush, which the next
 * RedirectToView call opens on the menu's first page. The "Login" and "Logout" messages,
 * subscribed in OnStart, rebuild MainPage later.
 */
using AppMovel.Core;
using AppMovel.Core.Enums;
using AppMovel.Core.Services;
using AppMovel.Data;
using AppMovel.Models;
using AppMovel.Views;
using Core;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using OneSignalSDK.Xamarin;
using OneSignalSDK.Xamarin.Core;
using OneSignalSDK.Xamarin.Core.OneSignalSDKInternal;
using System;
using Xamarin.Forms;

namespace AppMovel
{
    public partial class App : Application
    {
        public App(Configuracao configuracao)
        {
            InitializeComponent();

            // Configurar has to run first, because it adds the CorPrincipal resource that
            // RedirectToView casts to Color when it builds the navigation bar, and it creates the
            // tables through BaseDao before any DAO is used.
            Configurar(configuracao);
            AtualizarUnidades();
            AtualizarMensagemApp();

            // The MenuViewModel only takes effect when a user is already logged in; otherwise
            // RedirectToView ignores it and shows LoginView.
            this.RedirectToView(new MenuViewModel { TituloView = TituloView.Atendimentos });
        }

        protected override void OnStart()
        {
            // Starts App Center analytics and crash reporting on every OnStart call.
            AppCenter.Start("android=<android-app-secret>;" +
    "ios=<ios-app-secret>;", typeof(Analytics), typeof(Crashes));

            // These subscriptions are made after the constructor's own RedirectToView call, so
            // later "Login" and "Logout" messages rebuild MainPage.
            AssinarMensagens();
            RegistrarTags();
        }

        protected override void OnSleep()
        {
            // With the flag cleared, the next IdsAvailable call runs the OneSignal notification
            // sync again instead of skipping it.
            NotificacaoPush.Atualizado = false;
        }

        protected override void OnResume()
        {
        }

        /// <summary>
        /// Replaces the local units table with the server list, but skips the work when the stored
        /// last access falls on today.
        /// </summary>
        private void AtualizarUnidades()
        {
            var service = new UnidadesService();
            var unidadeDao = new UnidadeDAO();
            var registrodao = new RegistroDadosDAO();
            var registro = registrodao.First();

            if (registro != null)
            {
                // Only calendar dates are compared: a last access at 23:59 yesterday and a start
                // at 00:01 today still trigger a refresh.
                if (registro.UltimoAcesso.Date == DateTime.Now.Date)
                {
                    return;
                }
            }

            var list = service.GetAll();
            // A null or empty result returns before DeleteAll, so a failed or empty download keeps
            // the previous cache.
            if (list == null || list.Count == 0)
            {
                return;
            }
            // A full replace, not a merge: units missing from the new list disappear locally.
            unidadeDao.DeleteAll();
            unidadeDao.SaveAll(list);
        }

        /// <summary>
        /// Same daily pattern as AtualizarUnidades, but for a single message; a null reply leaves
        /// the stored message untouched.
        /// </summary>
        private void AtualizarMensagemApp()
        {
            var service = new MensagensService();
            var dao = new MensagemAppDAO();
            var registrodao = new RegistroDadosDAO();

            var registro = registrodao.First();
            if (registro != null)
            {
                if (registro.UltimoAcesso.Date == DateTime.Now.Date)
                {
                    return;
                }
            }

            var msg = service.GetMessage();
            if (msg == null)
            {
                return;
            }
            dao.DeleteAll();
            dao.Save(msg);
        }

        /// <summary>
        /// Runs when a notification is opened. When its extra data is present, it requires a
        /// logged-in user and a locator plus user name. It switches to the named user if needed and
        /// queues the result document. Without extra data it only marks the notification as read.
        /// </summary>
        static void HandleNotificationOpened(NotificationOpenedResult result)
        {
            var message = result.notification;
            var keyValues = message.additionalData;
            var usuariodao = new UsuarioDAO();
            string LocalizadorAtendimento = string.Empty;
            string UserName = string.Empty;
            // Defaults to view "1" when the payload has no "visao" key, the same default
            // RedirectToView uses for a user without a view.
            string visao = "1";

            if (keyValues != null && keyValues.Count > 0)
            {
                if (keyValues.ContainsKey("localizador_atendimento"))
                {
                    LocalizadorAtendimento = Convert.ToString(keyValues["localizador_atendimento"]);
                }
                if (keyValues.ContainsKey("user_name"))
                {
                    UserName = Convert.ToString(keyValues["user_name"]);
                }
                if (keyValues.ContainsKey("visao"))
                {
                    visao = Convert.ToString(keyValues["visao"]);
                }

                var user = usuariodao.GetUsuarioLogado();
                if (user == null)
                {
                    // The alert text is sent as the sender of "AlertaLoginMessage"; the method
                    // returns before marking the notification as read.
                    MessagingCenter.Send("Para visualizar essa mensagem, é necessario relaizar login!", "AlertaLoginMessage");
                    return;
                }

                if (string.IsNullOrWhiteSpace(LocalizadorAtendimento) || string.IsNullOrWhiteSpace(UserName))
                {
                    return;
                }

                // A case-insensitive comparison, so "Ana" and "ana" count as the same user and no
                // re-login happens.
                if (user.UserName.ToLower() != UserName.ToLower())
                {
                    usuariodao.LogarUsuarioPor(UserName);
                }

                var pdfEntity = new PdfDocEntity(LocalizadorAtendimento, visao);
                // Kept in NotificacaoPush so the next RedirectToView opens the document even if no
                // subscriber handles the message sent next.
                NotificacaoPush.PdfDocEntity = pdfEntity;
                MessagingCenter.Send(pdfEntity, "NotificacaoPushResultadoAtendimentoMessage");

            }
            // Reached only when there is no extra data or after the document was queued; both
            // early returns above leave the notification unread.
            var dao = new NotificacaoDAO();
            dao.Ler(usuariodao.GetLoginUsuarioLogado(), message.notificationId);
        }

        /// <summary>
        /// Attached to NotificationOpened as well, ahead of HandleNotificationOpened, so the record
        /// is stored before it is marked read. Here a missing "visao" stays empty rather than "1".
        /// </summary>
        static void HandleNotificationReceived(NotificationOpenedResult notification)
        {
            var message = notification.notification;
            var keyValues = message.additionalData;
            var LocalizadorAtendimento = string.Empty;
            var visao = string.Empty;
            var UserName = string.Empty;

            if (keyValues != null && keyValues.Count > 0)
            {
                if (keyValues.ContainsKey("localizador_atendimento"))
                {
                    LocalizadorAtendimento = Convert.ToString(keyValues["localizador_atendimento"]);
                }
                if (keyValues.ContainsKey("user_name"))
                {
                    UserName = Convert.ToString(keyValues["user_name"]);
                }
                if (keyValues.ContainsKey("visao"))
                {
                    visao = Convert.ToString(keyValues["visao"]);
                }
            }

            var notificacao = new Notificacao
            {
                Titulo = message.title ?? "Notificacao!",
                Mensagem = message.body,
                UserName = UserName,
                LocalizadorExecucao = LocalizadorAtendimento,
                NotificationId = message.notificationId,
                Visao = visao,
                DataString = DateTime.Now.ToString("g")
            };

            // A sincronização pode já ter guardado essa notificação: não a duplica
            new NotificacaoDAO().OneSignalSave(notificacao);
        }

        /// <summary>
        /// Each resource key is added with Add, which throws on a duplicate key, so this runs once
        /// per Application instance.
        /// </summary>
        private void Configurar(Configuracao config)
        {
            (Application.Current).Resources.Add("CodigoPrestador", config.CodigoPrestador);
            (Application.Current).Resources.Add("NomePrestador", config.NomePrestador);
            (Application.Current).Resources.Add("UrlAtendimento", config.UrlAtendimento);
            (Application.Current).Resources.Add("UrlLogin", config.UrlLogin);
            (Application.Current).Resources.Add("UrlResultado", config.UrlResultado);
            (Application.Current).Resources.Add("UrlUnidades", config.UrlUnidades);
            (Application.Current).Resources.Add("UrlMensagens", config.UrlMensagens);
            (Application.Current).Resources.Add("CorPrincipal", config.CorPrincipal);
            (Application.Current).Resources.Add("PathDatabase", GetPathDatabase(config.CodigoPrestador));
            (Application.Current).Resources.Add("OneSignalAppId", config.OneSignalId);
            (Application.Current).Resources.Add("UrlNotificacaoPulse", config.UrlNotificacaoPulse);
            (Application.Current).Resources.Add("UrlClientes", config.UrlClientes);
            (Application.Current).Resources.Add("UrlAtendimentosApp", config.UrlAtendimentosApp);
            (Application.Current).Resources.Add("VisaoDoMedicoHabilitada", config.VisaoDoMedicoHabilitada);

            (new BaseDao()).CriarTabelas();

            // OneSignal is initialized and its handlers are attached only when an app id is
            // configured.
            if (!string.IsNullOrWhiteSpace(config.OneSignalId))
            {
                OneSignal.Default.Initialize(config.OneSignalId);
                // Guarda a notificação antes de abri-la, para que HandleNotificationOpened a marque como lida
                OneSignal.Default.NotificationOpened += HandleNotificationReceived;
                OneSignal.Default.NotificationOpened += HandleNotificationOpened;
            }

            // Passes the current OneSignal subscription ids straight to IdsAvailable once, during
            // construction.
            IdsAvailable(OneSignal.Default.PushSubscriptionState.userId, OneSignal.Default.PushSubscriptionState.pushToken);
            GlobalResources.Current.VisaoDoMedicoHabilitada = config.VisaoDoMedicoHabilitada;
            GlobalResources.Current.OneSignalId = config.OneSignalId;
        }

        /// <summary>
        /// Stores the player id, syncs notifications unless the Atualizado flag is set, and shows
        /// the unread count as a string, for example 3 unread becomes "3".
        /// </summary>
        private void IdsAvailable(string userID, string pushToken)
        {
            NotificacaoPush.PlayerId = userID;
            if (!NotificacaoPush.Atualizado)
            {
                new NotificacaoHelpper().AtualizarNotificacoesOneSignal();
            }
            var contador = (new NotificacaoDAO()).ListarNaoLidas();
            GlobalResources.Current.ContadorNotificacao = contador.Count.ToString();
        }

        private string GetPathDatabase(string codPrestador)
        {
            // One database per provider: code "42" gives the file name "Nd42SQLite.db3", placed in
            // the platform's local folder by the IFileHelper implementation.
            string databaseName = "Nd" + codPrestador + "SQLite.db3";
            return DependencyService.Get<IFileHelper>().GetLocalFilePath(databaseName);
        }

        private void AssinarMensagens()
        {
            // The sender of "Login" is the MenuViewModel itself, passed on to RedirectToView
            // unchanged.
            MessagingCenter.Subscribe<MenuViewModel>(this, "Login", RedirectToView);
            // The Logout payload is ignored; the handler always shows the login page.
            MessagingCenter.Subscribe<string>(this, "Logout", Logout);
        }

        /// <summary>
        /// Runs only when both the pending user name and the notification id are set. It logs that
        /// user in, marks the notification read, then clears both so a later redirect does not
        /// repeat it.
        /// </summary>
        private void PreparaRedirect(UsuarioDAO dao)
        {
            if (string.IsNullOrWhiteSpace(NotificacaoPush.UserName) || string.IsNullOrWhiteSpace(NotificacaoPush.NotificationID))
            {
                return;
            }

            dao.LogarUsuarioPor(NotificacaoPush.UserName);
            (new NotificacaoDAO()).Ler(dao.GetLoginUsuarioLogado(), NotificacaoPush.NotificationID);
            NotificacaoPush.NotificationID = null;
            NotificacaoPush.UserName = null;
        }

        private void RedirectToView(MenuViewModel menuViewModel)
        {
            var usuariodao = new UsuarioDAO();
            PreparaRedirect(usuariodao);

            Usuario user = usuariodao.GetUsuarioLogado();

            if (user != null)
            {
                // A user without a view falls back to "1".
                var visao = string.IsNullOrWhiteSpace(user.Visao) ? "1" : user.Visao;

                // RedirectToView runs again on every "Login" message, so the key may already exist
                // and is overwritten rather than added twice.
                if (Application.Current.Resources.ContainsKey("Visao"))
                {
                    Application.Current.Resources["Visao"] = visao;
                }
                else
                {
                    Application.Current.Resources.Add("Visao", visao);
                }

                var menupage = new MainMenu(menuViewModel);

                if (NotificacaoPush.PdfDocEntity != null)
                {
                    // The document page is pushed onto the first child page's navigation before
                    // MainPage is replaced, and the field is cleared so it opens only once.
                    menupage.Children[0].Navigation.PushAsync(new ResultadoView(NotificacaoPush.PdfDocEntity));
                    NotificacaoPush.PdfDocEntity = null;
                }

                MainPage = new NavigationPage(menupage)
                {
                    BarBackgroundColor = (Color)Application.Current.Resources["CorPrincipal"],
                    BarTextColor = Color.White
                };

                return;
            }

            // No logged-in user, so the login page is shown, styled like the menu's navigation
            // bar.
            MainPage = new NavigationPage(new LoginView())
            {
                BarBackgroundColor = (Color)Application.Current.Resources["CorPrincipal"],
                BarTextColor = Color.White
            };
        }

        private void RegistrarTags()
        {
            // Runs on each OnStart, after the message subscriptions.
            new UsuarioDAO().RegistrarTags();
        }

        void Logout(string msg)
        {
            // The same bar colours as RedirectToView, with CorPrincipal taken from the resources
            // added in Configurar.
            MainPage = new NavigationPage(new LoginView())
            {
                BarBackgroundColor = (Color)Application.Current.Resources["CorPrincipal"],
                BarTextColor = Color.White,
            };
        }
    }
}
