/*
 * Person data for the Medico of an ExecucaoApp; every property is virtual, and DataNascimento is
 * nullable.
 */
using System;

namespace AppMovel.Models.ServicoPulse.Pedido
{
    public class MedicoApp
    {
        public virtual string Nome { get; set; }

        public virtual string Codigo { get; set; }

        public virtual string Conselho { get; set; }

        public virtual string Inscricao { get; set; }

        public virtual string Uf { get; set; }

        public virtual DateTime? DataNascimento { get; set; }

        public virtual string Cpf { get; set; }

        public virtual string Email { get; set; }

        public virtual string Localizador { get; set; }
    }
}
