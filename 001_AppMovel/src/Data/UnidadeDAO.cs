/*
 * Stores Unidade rows; GetAll wraps them in an ObservableCollection, which raises change
 * notifications for bound views.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AppMovel.Models;

namespace AppMovel.Data
{
    public class UnidadeDAO : BaseDao
    {
        public void Save(Unidade unidade)
        {
            if (unidade == null) return;

            Database.Insert(unidade);
            Database.Commit();
        }

        public ObservableCollection<Unidade> GetAll()
        {
            return new ObservableCollection<Unidade>(Database.Table<Unidade>().ToList());
        }

        /// <summary>
        /// Each element goes through Save, which skips nulls and only inserts, never updates.
        /// </summary>
        public void SaveAll(ICollection<Unidade> unidades)
        {
            foreach (var unidade in unidades)
            {
                Save(unidade);
            }

            Database.Commit();
        }

        public void Delete(Unidade unidade)
        {
            Database.Delete(unidade);
            Database.Commit();
        }

        public void DeleteAll()
        {
            Database.DeleteAll<Unidade>();
            Database.Commit();
        }
    }
}
