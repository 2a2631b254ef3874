/*
 * Holds one appointment for display in a list. Its status color is derived from Completo, and its
 * command announces the appointment through MessagingCenter so a page can open the details.
 */
using System.Collections.Generic;
using System.Windows.Input;
using AppMovel.Models.ServicoPulse.Pedido;
using Xamarin.Forms;

namespace AppMovel.Models
{
    /// <summary>
    /// Uma execução de um pedido, como o AtendimentoService monta.
    /// </summary>
    public class Atendimento
    {
        public string NomeMedico { get; set; }
        public string NomeCliente { get; set; }
        public string Codigo { get; set; }
        public string DataAtendimento { get; set; }
        public List<Procedimento> Procedimentos { get; set; }
        public string Completo { get; set; }
        public string Localizador { get; set; }
        public string Visao { get; set; }

        // S: pronto; P: parcial; N e outros: nada pronto
        public Color ColorStatus
        {
            get
            {
                // The comparison is exact and case-sensitive: "s", "p" or null fall through to
                // gray.
                switch (Completo)
                {
                    case "S":
                        return Color.FromHex("5ca554");
                    case "P":
                        return Color.FromHex("f9bf52");
                    default:
                        return Color.Gray;
                }
            }
        }

        /// <summary>
        /// A new Command is built on every get. The sender is this appointment, so only subscribers
        /// registered with Atendimento as the sender type receive the message.
        /// </summary>
        public ICommand DetalhesAtendimentoCommand => new Command(() => MessagingCenter.Send(this, "DetalhesAtendimentoMessage"));
    }
}
