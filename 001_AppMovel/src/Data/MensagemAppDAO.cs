/*
 * Stores the app message in its own table, with insert, single-row read and delete helpers on the
 * connection from BaseDao.
 */
using System.Linq;
using AppMovel.Models;

namespace AppMovel.Data
{
    public class MensagemAppDAO : BaseDao
    {
        public void Save(MensagemApp mensagemApp)
        {
            if (mensagemApp == null) return;

            Database.Insert(mensagemApp);
            Database.Commit();
        }

        public MensagemApp GetMessage()
        {
            // Expects at most one row. Two rows make SingleOrDefault throw, and an empty table
            // yields a fresh MensagemApp, never null.
            return Database.Table<MensagemApp>().SingleOrDefault() ?? new MensagemApp();
        }

        public void Delete(MensagemApp mensagemApp)
        {
            Database.Delete(mensagemApp);
            Database.Commit();
        }

        public void DeleteAll()
        {
            Database.DeleteAll<MensagemApp>();
            Database.Commit();
        }
    }
}
