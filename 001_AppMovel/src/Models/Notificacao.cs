/*
 * Notification kept in SQLite. ID is the local auto-numbered key, while NotificationId is the
 * server's key used in read and delete requests.
 */
using SQLite;

namespace AppMovel.Models
{
    public class Notificacao
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Titulo { get; set; }
        public string Mensagem { get; set; }
        public string UserName { get; set; }
        public string LocalizadorExecucao { get; set; }
        public string NotificationId { get; set; }
        public string Visao { get; set; }
        public string DataString { get; set; }
        public bool Lida { get; set; }
        public bool Deletada { get; set; }
    }
}
