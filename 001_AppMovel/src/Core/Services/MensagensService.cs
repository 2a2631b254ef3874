using AppMovel.Models;

namespace AppMovel.Core.Services
{
    public class MensagensService
    {
        /// <summary>
        /// Síncrono: o construtor do App chama antes de abrir a primeira página. Em qualquer
        /// falha, ou offline, devolve null e o app segue com a mensagem guardada.
        /// </summary>
        public MensagemApp GetMessage() => Util.ObterJson<MensagemApp>("UrlMensagens");
    }
}
