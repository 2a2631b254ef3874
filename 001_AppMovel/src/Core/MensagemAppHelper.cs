using AppMovel.Core.Services;
using AppMovel.Data;
using AppMovel.Models;

namespace AppMovel.Core
{
    public class MensagemAppHelper
    {
        readonly MensagensService _mensagensService;
        readonly MensagemAppDAO _mensagemAppDAO;
        readonly RegistroDadosDAO _registroDadosDAO;

        public MensagemAppHelper() : this(new MensagensService(), new MensagemAppDAO(), new RegistroDadosDAO()) { }

        public MensagemAppHelper(MensagensService mensagensService, MensagemAppDAO mensagemAppDAO, RegistroDadosDAO registroDadosDao)
        {
            _mensagensService = mensagensService;
            _mensagemAppDAO = mensagemAppDAO;
            _registroDadosDAO = registroDadosDao;
        }

        /// <summary>
        /// The local copy is replaced by the server's single message, in the order fetch, delete,
        /// save. If GetMessage fails (null), nothing is deleted and null is returned. If Save fails,
        /// the old message is already gone.
        /// </summary>
        public MensagemApp AtualizarMensagemServidor()
        {
            MensagemApp mensagemServidor = _mensagensService.GetMessage();
            if (mensagemServidor == null) return null;
            _mensagemAppDAO.DeleteAll();
            _mensagemAppDAO.Save(mensagemServidor);
            return mensagemServidor;
        }
    }
}
