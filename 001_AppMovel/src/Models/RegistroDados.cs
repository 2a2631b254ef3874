using System;
using SQLite;

namespace AppMovel.Models
{
    /// <summary>
    /// Último acesso aos dados do servidor; no mesmo dia o App não atualiza unidades e mensagem.
    /// </summary>
    public class RegistroDados
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public DateTime UltimoAcesso { get; set; }
    }
}
