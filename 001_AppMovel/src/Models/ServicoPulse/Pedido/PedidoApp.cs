/*
 * Top of the tree: a locator, a numeric code, one ClienteApp and a list of ExecucaoApp, with three
 * nullable dates.
 */
using System;
using System.Collections.Generic;

namespace AppMovel.Models.ServicoPulse.Pedido
{
    public class PedidoApp
    {
        public String Localizador { get; set; }

        public long Codigo { get; set; }

        public ClienteApp Cliente { get; set; }

        public IList<ExecucaoApp> Execucoes { get; set; }

        public DateTime? DataAtendimento { get; set; }

        public DateTime? DataRecebimento { get; set; }

        public DateTime? DataCriacao { get; set; }
    }
}
