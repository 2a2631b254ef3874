/*
 * Base for the DAOs: each instance opens its own SQLite connection from the path in the
 * PathDatabase app resource, so two DAO objects never share a connection.
 */
using AppMovel.Models;
using AppMovel.Models.OneSignal;
using SQLite;
using Xamarin.Forms;

namespace AppMovel.Data
{
    public class BaseDao
    {
        protected SQLiteConnection Database { get; set; }

        // Utilizado para utilizar a path informada pelo Native
        public BaseDao()
        {
            string pathDb = (string)Application.Current.Resources["PathDatabase"];
            Database = new SQLiteConnection(pathDb);
        }

        /// <summary>
        /// Creates the five tables; tables that already exist keep their rows.
        /// </summary>
        public void CriarTabelas()
        {
            Database.CreateTable<Usuario>();
            Database.CreateTable<Notificacao>();
            Database.CreateTable<Unidade>();
            Database.CreateTable<RegistroDados>();
            Database.CreateTable<MensagemApp>();
        }
    }
}
