/*
 * SQLite row with an auto-incremented ID holding a stored PlayerId.
 */
using SQLite;

namespace AppMovel.Models.OneSignal
{
    public class OneSignalConfiguracao
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string PlayerId { get; set; }
    }
}
