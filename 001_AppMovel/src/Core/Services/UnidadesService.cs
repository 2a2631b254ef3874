using System.Collections.Generic;
using AppMovel.Models;

namespace AppMovel.Core.Services
{
    public class UnidadesService
    {
        /// <summary>
        /// Síncrono: o construtor do App chama antes de abrir a primeira página. Em qualquer
        /// falha, ou offline, devolve null e o app segue com as unidades guardadas.
        /// </summary>
        public List<Unidade> GetAll() => Util.ObterJson<List<Unidade>>("UrlUnidades");
    }
}
