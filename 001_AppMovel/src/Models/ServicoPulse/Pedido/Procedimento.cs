/*
 * Turns a procedure's Status string into display values: a label, an icon glyph, a text colour and
 * a font family. Each property compares Status with the StatusProcedimento constants. Null or
 * unknown values fall to the default branch, which returns Status unchanged, a plain square, gray
 * and the regular font.
 */
using AppMovel.Core;
using Xamarin.Forms;

namespace AppMovel.Models.ServicoPulse.Pedido
{
    public class Procedimento
    {
        /// <summary>
        /// Both font names come from app resources on each read; the OnPlatform cast converts to
        /// the string for the current platform.
        /// </summary>
        private string IconSolid => (OnPlatform<string>)Application.Current.Resources["FontAwesomeSolid"];
        private string IconRegular => (OnPlatform<string>)Application.Current.Resources["FontAwesomeRegular"];

        public virtual string Descricao { get; set; }

        public virtual string Mnemonico { get; set; }
        
        public virtual string Status { get; set; }
        public virtual string Codigo { get; set; }

        /// <summary>
        /// Only two statuses get a new label. For example, "AguardandoRealizacao" shows as "Em
        /// andamento", while "Pronto" passes through unchanged.
        /// </summary>
        public string StatusFormatado
        {
            get
            {
                switch (Status)
                {
                    case StatusProcedimento.EmAndamento:
                        return "Em andamento";
                    case StatusProcedimento.NaoColetado:
                        return "Não coletado";
                    default:
                        return Status;
                }
            }
        }
        
        
        /// <summary>
        /// Pronto and EmAndamento share the check icon; FontFamily tells them apart by drawing only
        /// Pronto in the solid font.
        /// </summary>
        public string IconeStatus
        {
            get
            {
                switch (Status)
                {
                    case StatusProcedimento.Pronto:
                        return Icons.CheckSquare;
                    case StatusProcedimento.EmAndamento:
                        return Icons.CheckSquare;
                    case StatusProcedimento.Restrito:
                        return Icons.SquareMinus;
                    case StatusProcedimento.NaoColetado:
                        return Icons.Square;
                    default:
                        return Icons.Square;
                }
            }
        }


        public Color TextColor
        {
            get
            {
                switch (Status)
                {
                    case StatusProcedimento.Pronto:
                        return Color.FromHex("5ca554");
                    case StatusProcedimento.Restrito:
                        return Color.FromHex("f9bf52");
                    case StatusProcedimento.EmAndamento:
                        return Color.FromHex("59ace2");
                    case StatusProcedimento.NaoColetado:
                        return Color.FromHex("ff6354");
                    default:
                        return Color.Gray;
                }
            }
        }

        public string FontFamily
        {
            get
            {
                if (Status == StatusProcedimento.Pronto)
                    return IconSolid;

                return IconRegular;
            }
        }

        /// <summary>
        /// These are the values as they arrive in Status. EmAndamento matches the text
        /// "AguardandoRealizacao", not its own name.
        /// </summary>
        internal static class StatusProcedimento
        {
            internal const string Restrito = "Restrito";
            internal const string Pronto = "Pronto";
            internal const string EmAndamento = "AguardandoRealizacao";
            internal const string NaoColetado = "NaoColetado";
        }
    }
}
