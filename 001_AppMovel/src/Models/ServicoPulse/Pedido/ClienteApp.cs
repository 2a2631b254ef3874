/*
 * ClienteApp is the client attached to a PedidoApp or ExecucaoApp. DataNascimento is nullable, and
 * every member is virtual so subclasses can override it.
 */
using System;

namespace AppMovel.Models.ServicoPulse.Pedido
{
    public class ClienteApp
    {
        public virtual string Codigo { get; set; }

        public virtual string Localizador { get; set; }

        public virtual string Nome { get; set; }

        public virtual DateTime? DataNascimento { get; set; }

        public virtual string Cpf { get; set; }

        public virtual string Email { get; set; }

        public virtual bool Inativo { get; set; }
    }
}
