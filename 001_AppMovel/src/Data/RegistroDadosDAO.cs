/*
 * Insert, delete and read helpers for RegistroDados rows; Save skips null and always inserts,
 * never updates.
 */
using System.Linq;
using AppMovel.Models;

namespace AppMovel.Data
{
    public class RegistroDadosDAO : BaseDao
    {
        public void Save(RegistroDados dados)
        {
            if (dados == null) return;

            Database.Insert(dados);
            Database.Commit();
        }

        public void Delete(RegistroDados dados)
        {
            Database.Delete(dados);
            Database.Commit();
        }

        public void DeleteAll()
        {
            Database.DeleteAll<RegistroDados>();
            Database.Commit();
        }

        /// <summary>
        /// No ordering is applied, so which row comes first is left to SQLite; returns null when
        /// the table is empty.
        /// </summary>
        public RegistroDados First()
        {
            return Database.Table<RegistroDados>().FirstOrDefault();
        }
    }
}
