/*
 * Drives the login page. It validates the typed credentials, checks them with LoginService and, on
 * success, stores the user through UsuarioDAO with the appointments tab selected. Wrong
 * credentials and connection errors are not thrown; they are sent as LoginError messages for the
 * page to show. It can also build a Login from QR code text.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using AppMovel.Core.Enums;
using AppMovel.Core.Exeception;
using AppMovel.Core.Services;
using AppMovel.Data;
using AppMovel.Models;
using Xamarin.Forms;

namespace AppMovel.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Read from the app resources on each access; the resource indexer throws if the key is
        /// missing.
        /// </summary>
        string CodigoPrestador => (string)Application.Current.Resources["CodigoPrestador"];

        public UsuarioDAO UsuarioDao { get; } = new UsuarioDAO();

        // Já há uma conta no aparelho: a página foi aberta para adicionar outra
        public bool Autenticado { get; }

        string _userName, _senha;
        public string UserName { get => _userName; set => Definir(ref _userName, value); }
        public string Senha { get => _senha; set => Definir(ref _senha, value); }

        bool _enabled = true, _aguarde;
        public bool Enabled { get => _enabled; set => Definir(ref _enabled, value); }
        public bool Aguarde { get => _aguarde; set => Definir(ref _aguarde, value); }

        public ICommand LoginCommand => new Command(async () => await Entrar());

        public ICommand UnidadesCommand => new Command(() => MessagingCenter.Send(string.Empty, "GoToUnidadesViewMessage"));

        public LoginViewModel()
        {
            // Computed once when the view model is built; a later login does not change it.
            Autenticado = UsuarioDao.GetUsuarioLogado() != null;
        }

        async Task Entrar()
        {
            // Checked before the form is disabled, so an empty field leaves the form usable.
            if (string.IsNullOrWhiteSpace(UserName) || string.IsNullOrWhiteSpace(Senha))
            {
                MessagingCenter.Send("Informe o e-mail ou localizador e a senha.", "LoginError");
                return;
            }

            // A view liga o formulário de novo quando o alerta de erro é fechado
            Enabled = false;
            Aguarde = true;
            // Only ConexaoException is caught. Any other exception from the login or from
            // UsuarioDao.Login leaves Aguarde true and the form disabled.
            try
            {
                // Only the user name is trimmed; the password is sent exactly as typed.
                var login = new Login(UserName.Trim(), Senha, CodigoPrestador);
                var usuario = await new LoginService().FazerLogin(login);
                Aguarde = false;

                if (usuario != null)
                    UsuarioDao.Login(login, usuario, new MenuViewModel { TituloView = TituloView.Atendimentos });
                else
                    MessagingCenter.Send("Login ou Senha incorretos", "LoginError");
            }
            catch (ConexaoException e)
            {
                Aguarde = false;
                MessagingCenter.Send(e.Message, "LoginError");
            }
        }

        /// <summary>
        /// O QR Code do comprovante traz "usuário:senha" em Base64, como no Basic auth.
        /// </summary>
        public Login LoginDecode(string texto)
        {
            string par;
            try
            {
                // Bad Base64 becomes QrCodeInvalidoException, so the page handles a single
                // exception type.
                par = Encoding.UTF8.GetString(Convert.FromBase64String(texto));
            }
            catch (FormatException)
            {
                throw new QrCodeInvalidoException("QR Code inválido!");
            }

            // Splits at the first colon, so the password may contain colons: "ana:a:b" gives user
            // "ana" and password "a:b". An empty user (":x") or an empty password ("ana:") is
            // refused.
            int separador = par.IndexOf(':');
            if (separador <= 0 || separador == par.Length - 1)
                throw new QrCodeInvalidoException("QR Code inválido!");

            return new Login(par.Substring(0, separador), par.Substring(separador + 1), CodigoPrestador);
        }
    }
}
