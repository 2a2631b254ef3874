/*
 * One ExecucaoApp inside a PedidoApp. It holds its Medico, its client, locators, nullable
 * timestamps and its procedures. The Status values in ProcedimentosDaExecucao drive the label,
 * icon, colour and font that Procedimento exposes for display.
 */
using System;
using System.Collections.Generic;

namespace AppMovel.Models.ServicoPulse.Pedido
{
    public class ExecucaoApp
    {
        public MedicoApp Medico { get; set; }

        public ClienteApp Cliente { get; set; }

        public string Completo { get; set; }

        public string Tipo { get; set; }

        public string Localizador { get; set; }

        public string LocalizadorSolicitacao { get; set; }

        public System.DateTime? DataCriacao { get; set; }

        public System.DateTime? DataUltimaModificacao { get; set; }

        public DateTime? DataUltimaVisualizacao { get; set; }

        public string Descricao { get; set; }

        public string Codigo { get; set; }

        public bool NotificacaoPushEnviada { get; set; }

        public List<Procedimento> ProcedimentosDaExecucao { get; set; }

        public string CompletoPorExtenso { get; set; }

        public bool StatusIndicaResultadoPronto { get; set; }
    }
}
