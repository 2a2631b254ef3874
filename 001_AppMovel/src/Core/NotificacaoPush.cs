/*
 * Holds app-wide static push state that any code can read or change; PlayerId starts empty and the
 * rest start unset.
 */
namespace AppMovel.Core
{
    public static class NotificacaoPush
    {   
        public static string PlayerId { get; set; } = string.Empty;
        public static PdfDocEntity PdfDocEntity { get; set; }
        public static string UserName { get; set; }
        public static string NotificationID { get; set; }
        public static bool Atualizado { get; set; }
    }
}
