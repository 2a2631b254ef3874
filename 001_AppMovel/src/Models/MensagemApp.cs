using SQLite;
using Xamarin.Forms;

namespace AppMovel.Models
{
    /// <summary>
    /// Mensagem do laboratório mostrada no alto das abas, com um link.
    /// </summary>
    public class MensagemApp
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Mensagem { get; set; }
        public string Link { get; set; }
        public string Icone { get; set; }

        public bool VisibiliDadeMensagem => !string.IsNullOrWhiteSpace(Mensagem);

        // Espaço para a faixa da mensagem acima da lista
        public Thickness MargemMensagem => VisibiliDadeMensagem ? new Thickness(0, 30, 0, 0) : new Thickness(0);
    }
}
