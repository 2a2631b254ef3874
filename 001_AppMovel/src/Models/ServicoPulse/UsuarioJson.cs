/*
 * Profile fields that UsuarioDAO.Login copies into the local Usuario row, all kept as strings.
 */
namespace AppMovel.Models.ServicoPulse
{
    public class UsuarioJson
    {
        public string Nome { get; set; }
        public string Email { get; set; }
        public string DataNascimento { get; set; }
        public string Visao { get; set; }
    }
}
