/*
 * Keeps the logged-in user's profile ready for binding and reloads it from the local user store.
 * AtualizarCommand sets Atualizando, runs AtualizarFotoPerfil and clears it again.
 * AtualizarFotoPerfil copies each field from UsuarioDAO.GetUsuarioLogado and then replaces the
 * list of other accounts. The logout and new-account commands only send a MessagingCenter message
 * with an empty-string sender, so whoever subscribes to those messages does the actual work.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using AppMovel.Core;
using AppMovel.Data;
using AppMovel.Models;
using Xamarin.Forms;

namespace AppMovel.ViewModels
{
    public class UserViewModel : BaseViewModel
    {
        string _nome, _userName, _dataNascimento, _email, _iconeUsuario;
        public string Nome { get => _nome; set => Definir(ref _nome, value); }
        public string UserName { get => _userName; set => Definir(ref _userName, value); }
        public string DataNascimento { get => _dataNascimento; set => Definir(ref _dataNascimento, value); }
        public string Email { get => _email; set => Definir(ref _email, value); }
        public string IconeUsuario { get => _iconeUsuario; set => Definir(ref _iconeUsuario, value); }

        bool _isMedico;
        public bool IsMedico { get => _isMedico; set => Definir(ref _isMedico, value); }

        ImageSource _fotoPerfil;
        public ImageSource FotoPerfil { get => _fotoPerfil; set => Definir(ref _fotoPerfil, value); }

        // As outras contas logadas no aparelho
        ObservableCollection<Usuario> _usuarios = new ObservableCollection<Usuario>();
        public ObservableCollection<Usuario> Usuarios { get => _usuarios; set => Definir(ref _usuarios, value); }

        /// <summary>
        /// Each read of this property builds a new Command.
        /// </summary>
        public ICommand AtualizarCommand => new Command(() =>
        {
            Atualizando = true;
            AtualizarFotoPerfil();
            Atualizando = false;
        });

        public ICommand LogoutCommand => new Command(() => MessagingCenter.Send(string.Empty, "ConfirmarLogout"));

        public ICommand NewUsuarioCommnad => new Command(() => MessagingCenter.Send(string.Empty, "NewUsuarioMessage"));

        /// <summary>
        /// Recarrega os dados do usuário logado e a lista das outras contas.
        /// </summary>
        public void AtualizarFotoPerfil()
        {
            var dao = new UsuarioDAO();
            var usuario = dao.GetUsuarioLogado();
            // With no logged-in user, every field keeps its previous value and the account list is
            // not reloaded.
            if (usuario == null) return;

            Nome = usuario.Nome;
            UserName = usuario.UserName;
            DataNascimento = usuario.DataNascimento;
            Email = usuario.Email;
            IsMedico = usuario.IsMedico;
            IconeUsuario = usuario.IsMedico ? Icons.UserMedico : Icons.User;
            FotoPerfil = usuario.GetFotoPerfil;
            // The collection is replaced rather than refilled, so the empty collection the field
            // starts with is dropped on the first successful reload.
            Usuarios = dao.GetUsuariosLogados();
        }
    }
}
