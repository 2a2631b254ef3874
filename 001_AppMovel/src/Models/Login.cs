/*
 * Credentials plus provider code. Util.CriarCliente builds the Basic header from UserName and
 * Senha, and services append CodigoPrestador to URLs.
 */
namespace AppMovel.Models
{
    public class Login
    {
        public string UserName { get; set; }
        public string Senha { get; set; }
        public string CodigoPrestador { get; set; }

        public Login(string userName, string senha, string codigoPrestador)
        {
            UserName = userName;
            Senha = senha;
            CodigoPrestador = codigoPrestador;
        }
    }
}
