/*
 * Builds a PDF file name and a result URL from a localizer and view pair, given directly or copied
 * from an Atendimento.
 */
using AppMovel.Models;
using Xamarin.Forms;

namespace AppMovel.Core
{
    public class PdfDocEntity
    {
        public string FileName { get { return $"{Localizador}.pdf"; } }
        /// <summary>
        /// Reads the resource on every access, so Application.Current must exist. With Localizador
        /// 123 and Visao 1 this gives {UrlResultado}&amp;visao=1&amp;localizadorExecucao=123, and
        /// FileName gives 123.pdf.
        /// </summary>
        public string Url { get { return $"{UrlResultado}&visao={Visao}&localizadorExecucao={Localizador}"; } }

        string UrlResultado
        {
            get { return (string)Application.Current.Resources["UrlResultado"]; }
        }

        string Localizador { get; }
        string Visao { get; }

        public PdfDocEntity(string localizador, string visao)
        {
            this.Localizador = localizador;
            this.Visao = visao;
        }

        public PdfDocEntity(Atendimento atendimento)
        {
            this.Visao = atendimento.Visao;
            this.Localizador = atendimento.Localizador;
        }
    }
}
