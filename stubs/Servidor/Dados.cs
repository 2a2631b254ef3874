// Stands in for the lab's database: the data of dados.json (labs, users, orders, units, message, notifications).
using System.Text.Json.Nodes;

namespace Servidor
{
    public class Dados
    {
        public List<Laboratorio> Laboratorios { get; set; }
    }

    public class Laboratorio
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public JsonNode Mensagem { get; set; }
        public JsonNode Unidades { get; set; }
        public List<Usuario> Usuarios { get; set; }
        public List<Pedido> Pedidos { get; set; }
        // Mudam em memória (lida, apagada)
        public List<JsonObject> Notificacoes { get; set; }
    }

    public class Usuario
    {
        public string Localizador { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        // Sem senha: médico que não entra no app
        public string Senha { get; set; }
        public string DataNascimento { get; set; }
        public string Visao { get; set; }
        public string Crm { get; set; }
    }

    public class Pedido
    {
        public string Localizador { get; set; }
        public long Codigo { get; set; }
        // Localizador do paciente
        public string Cliente { get; set; }
        public DateTime DataAtendimento { get; set; }
        public List<Execucao> Execucoes { get; set; }
    }

    public class Execucao
    {
        public string Localizador { get; set; }
        public string Completo { get; set; }
        // Localizador do médico
        public string Medico { get; set; }
        // [Mnemonico, Descricao, Status]
        public List<string[]> Procedimentos { get; set; }
    }
}
