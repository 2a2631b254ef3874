/*
 * Local SQLite account row. Logado and Ativo carry the sign-in state that UsuarioDAO manages, and
 * members marked Ignore are computed rather than stored.
 */
using System.IO;
using AppMovel.Core;
using SQLite;
using Xamarin.Forms;

namespace AppMovel.Models
{
    public class Usuario
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string Nome { get; set; }

        public string Email { get; set; }

        public string UserName { get; set; }

        public string FotoPerfil { get; set; }

        public string Senha { get; set; }

        public string DataNascimento { get; set; }

        public string Visao { get; set; }

        public bool Logado { get; set; }

        public bool Ativo { get; set; }

        [Ignore]
        public bool IsMedico => Visao == "2";

        /// <summary>
        /// Built on each read from the stored name and password plus the current provider code
        /// resource.
        /// </summary>
        [Ignore]
        public Login Login
        {
            get
            {
                string codigoPrestador = (string)Application.Current.Resources["CodigoPrestador"];
                return new Login(UserName, Senha, codigoPrestador);
            }
        }

        /// <summary>
        /// A non-blank FotoPerfil is Base64-decoded into a new stream each time the image loads;
        /// otherwise the fallback, "perfil.png" by default, is returned. Setting the property only
        /// changes the fallback.
        /// </summary>
        [Ignore]
        public ImageSource GetFotoPerfil
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(FotoPerfil))
                    return ImageSource.FromStream(() => new MemoryStream(Util.Base64ToBytes(FotoPerfil)));

                return getFotoPerfil;
            }
            set => getFotoPerfil = value;
        }

        [Ignore]
        private ImageSource getFotoPerfil { get; set; } = "perfil.png";
    }
}
