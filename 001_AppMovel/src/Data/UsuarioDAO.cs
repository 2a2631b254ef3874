/*
 * Manages the device's local accounts, several of which can be signed in at once. Logado marks an
 * account as signed in, and Ativo marks the one in use. UsuarioAtivo clears Ativo on every other
 * row, so after a login only the chosen account stays active and GetUsuarioLogado finds it. Login
 * and account switching end by sending a OneSignal tag and a "Login" message through
 * MessagingCenter. Removal and Logout lead either to another login or to a "Logout" message.
 */
using System;
using System.Linq;
using AppMovel.Core.Enums;
using AppMovel.Models;
using AppMovel.Models.ServicoPulse;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppMovel.Core;
using AppMovel.Core.Services;
using Microsoft.AppCenter.Crashes;
using OneSignalSDK.Xamarin;
using Plugin.ImageEdit;
using Plugin.ImageEdit.Abstractions;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace AppMovel.Data
{
    public class UsuarioDAO : BaseDao
    {
        /// <summary>
        /// Read from app resources on each access; used as the tag value and as the provider code
        /// in each Login.
        /// </summary>
        private string CodigoPrestador => (string) Application.Current.Resources["CodigoPrestador"];

        public void Save(Usuario user)
        {
            if (user.ID != 0)
                Database.Update(user);
            else
                Database.Insert(user);

            Database.Commit();
        }

        public Usuario GetAsync(int id)
        {
            return Database.Table<Usuario>().FirstOrDefault(i => i.ID == id);
        }

        /// <summary>
        /// Signs in a stored account by name, ignoring case, and makes it the only active one;
        /// returns false when no account matches.
        /// </summary>
        public bool LogarUsuarioPor(string userName)
        {
            var userLocal =
                Database.Table<Usuario>().FirstOrDefault(u => u.UserName.ToLower() == userName.ToLower());

            if (userLocal == null) return false;

            userLocal.Logado = true;
            userLocal.Ativo = true;

            Save(userLocal);
            UsuarioAtivo(userLocal.ID);

            return true;
        }

        public Usuario GetUsuarioLogado()
        {
            return Database.Table<Usuario>().FirstOrDefault(i => i.Logado == true && i.Ativo == true);
        }

        /// <summary>
        /// Lists the other signed-in accounts, leaving out the active one. An active account is
        /// required: without one, reading its ID throws.
        /// </summary>
        public ObservableCollection<Usuario> GetUsuariosLogados()
        {
            var usuarioLogado = GetUsuarioLogado();
            int userId = usuarioLogado.ID;
            var Users = Database.Table<Usuario>().Where(u => u.Logado == true && u.ID != userId);
            // This OrderBy overload sorts in memory with OrdinalIgnoreCase, so "ana" comes before
            // "Bruno". A case-sensitive ordinal sort would put "Bruno" first, because 'B' is 66
            // and 'a' is 97.
            var UsersList = Users.OrderBy(u => u.Nome, StringComparer.OrdinalIgnoreCase).ToList();
            return new ObservableCollection<Usuario>(UsersList);
        }

        public List<Usuario> TodosOsUsuariosLogados()
        {
            return Database.Table<Usuario>().Where(u => u.Logado == true).ToList();
        }

        /// <summary>
        /// Records a successful login locally. The stored name is compared exactly with the
        /// lower-cased login name, which matches because accounts created here are saved with
        /// lower-cased names. A known account gets the current Visao and Nome. A new one is
        /// inserted with name and email lower-cased, so usuario.Email must not be null.
        /// </summary>
        public void Login(Login login, UsuarioJson usuario, MenuViewModel titulo)
        {
            var userServico = Database.Table<Usuario>()
                .FirstOrDefault(i => i.UserName == login.UserName.ToLower());

            if (userServico != null)
            {
                // O servidor acabou de aceitar a senha: guarda a atual, se foi trocada
                userServico.Senha = login.Senha;
                userServico.Logado = true;
                userServico.Ativo = true;
                userServico.Visao = usuario.Visao;
                userServico.Nome = usuario.Nome;

                Save(userServico);
                UsuarioAtivo(userServico.ID);
            }
            else
            {
                var user = new Usuario()
                {
                    UserName = login.UserName.ToLower(),
                    Senha = login.Senha,
                    Email = usuario.Email.ToLower(),
                    DataNascimento = usuario.DataNascimento,
                    Nome = usuario.Nome,
                    Visao = usuario.Visao,
                    Logado = true,
                    Ativo = true
                };

                Save(user);

                // Called right after Save on the same connection, last_insert_rowid gives the new
                // row's ID, because an INTEGER PRIMARY KEY is the SQLite rowid.
                int insertId = UltimoInsertId();
                UsuarioAtivo(insertId);
            }

            // The tag key is the lower-cased user name, and the value is the provider code.
            OneSignal.Default.SendTag(login.UserName.ToLower(), CodigoPrestador);

            MessagingCenter.Send(titulo, "Login");
        }

        /// <summary>
        /// Switches to a stored account by replaying Login with its saved credentials and profile,
        /// so the same flag update, tag and "Login" message follow.
        /// </summary>
        public void LoginMulticontas(Usuario user, MenuViewModel titulo)
        {
            var login = new Login(user.UserName, user.Senha, CodigoPrestador);

            UsuarioJson usuario = new UsuarioJson
            {
                DataNascimento = user.DataNascimento,
                Email = user.Email,
                Nome = user.Nome,
                Visao = user.Visao
            };

            Login(login, usuario, titulo);
        }

        /// <summary>
        /// Re-sends a tag for every signed-in account; a failure for one account is reported and
        /// the loop moves on.
        /// </summary>
        public void RegistrarTags()
        {
            var users = TodosOsUsuariosLogados();
            foreach (var user in users)
            {
                try
                {
                    OneSignal.Default.SendTag(user.UserName, CodigoPrestador);
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                }
            }
        }

        private int UltimoInsertId()
        {
            return Database.ExecuteScalar<int>("select last_insert_rowid()");
        }

        /// <summary>
        /// Clears Ativo on every row except userId, including rows that are not signed in; the
        /// given row's flag is left as it is.
        /// </summary>
        private void UsuarioAtivo(int userId)
        {
            Database.Execute($"UPDATE Usuario SET Ativo = 0 WHERE ID != {userId}");
            Database.Commit();
        }

        public void Logout()
        {
            Database.Execute("UPDATE Usuario SET Ativo = 0 WHERE Logado = 1");
            MessagingCenter.Send(string.Empty, "Logout");
        }

        /// <summary>
        /// Picks any remaining signed-in account and logs it in through LoginMulticontas; with none
        /// left, broadcasts "Logout".
        /// </summary>
        private void TrocaUsuarioLogadoOuLogout()
        {
            var userBanco = Database.Table<Usuario>().FirstOrDefault(i => i.Logado == true);
            if (userBanco == null)
            {
                MessagingCenter.Send(string.Empty, "Logout");
            }
            else
            {
                LoginMulticontas(userBanco, new MenuViewModel() {TituloView = TituloView.Usuarios});
            }
        }

        /// <summary>
        /// Returns null when no account is active; otherwise returns the stored credentials plus
        /// the current provider code.
        /// </summary>
        public Login GetLoginUsuarioLogado()
        {
            Usuario user = GetUsuarioLogado();

            if (user == null) return null;

            return new Login(user.UserName, user.Senha, CodigoPrestador);
        }

        /// <summary>
        /// Replaces the active account's photo with a resized PNG stored as Base64, which
        /// Usuario.GetFotoPerfil decodes back. A null file does nothing, and both the file and the
        /// stream are disposed. An active account is required.
        /// </summary>
        public async Task SaveFotoPerfil(MediaFile file)
        {
            if (file == null) return;

            using (file)
            using (var stream = file.GetStream())
            {
                IEditableImage image = await CrossImageEdit.Current.CreateImageAsync(stream);
                image.Resize(480);
                var usuario = GetUsuarioLogado();
                usuario.FotoPerfil = Util.BytesToBase64(image.ToPng());
                Save(usuario);
            }
        }
        
        /// <summary>
        /// Order matters: TrocaUsuarioLogadoOuLogout runs last, so the deleted row cannot be picked
        /// as the next account. The account's notifications are only flagged as deleted, not
        /// removed.
        /// </summary>
        public void Remove(Usuario usuario)
        {
            // Remove das tags do One Signal
            OneSignal.Default.DeleteTag(usuario.UserName);
            
            // Removendo todas notificações do Usuário
            new NotificacaoDAO().DeletePor(usuario);
            
            // Agora removendo o usuário do banco
            Database.Delete(usuario);
            Database.Commit();
            
            TrocaUsuarioLogadoOuLogout();
        }
        
        #region MOCK

        private Usuario MockUsuarioLogado()
        {
            return new Usuario()
            {
                Nome = "Maria",
                Ativo = true,
                Senha = "123",
                UserName = "maria@mail.example",
                Email = "maria@mail.example",
                DataNascimento = "01/05/1990",
                ID = 1,
                Logado = true
            };
        }

        /// <summary>
        /// Builds four fixed accounts in memory, each with ID 1; the database is not read.
        /// </summary>
        private ObservableCollection<Usuario> MockUsuariosLogados()
        {
            return new ObservableCollection<Usuario>()
            {
                new Usuario()
                {
                    Nome = "Juliana",
                    Ativo = true,
                    Senha = "123",
                    UserName = "juliana@mail.example",
                    DataNascimento = "01/03/2013",
                    ID = 1,
                    Logado = true,
                    GetFotoPerfil = "filha.png"
                },
                new Usuario()
                {
                    Nome = "Pedro",
                    Ativo = true,
                    Senha = "123",
                    UserName = "´pedro@mail.example",
                    DataNascimento = "01/02/2015",
                    ID = 1,
                    Logado = true,
                    GetFotoPerfil = "filho.png"
                },
                new Usuario()
                {
                    Nome = "Joana",
                    Ativo = true,
                    Senha = "123",
                    UserName = "joana@mail.example",
                    DataNascimento = "01/08/1948",
                    ID = 1,
                    Logado = true,
                    GetFotoPerfil = "mae.png"
                },
                new Usuario()
                {
                    Nome = "João",
                    Ativo = true,
                    Senha = "123",
                    UserName = "joao@mail.example",
                    DataNascimento = "01/07/1949",
                    ID = 1,
                    Logado = true,
                    GetFotoPerfil = "pai.png"
                }
            };
        }

        #endregion
    }
}
