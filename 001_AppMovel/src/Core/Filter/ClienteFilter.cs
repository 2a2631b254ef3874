/*
 * Criteria for a client search: the login's credentials plus a client name.
 */
using AppMovel.Models;

namespace AppMovel.Core.Filter
{
    public class ClienteFilter
    {
        public Login Login { get; set; }
        public string ClienteNome { get; set; }
    }
}
