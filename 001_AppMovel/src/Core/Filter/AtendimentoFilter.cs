/*
 * Query criteria handed to AtendimentoService. AtendimentoViewModel sets only Usuario and leaves
 * the other fields at their defaults.
 */
using System;
using AppMovel.Models;

namespace AppMovel.Core.Filter
{
    public class AtendimentoFilter
    {
        public Usuario Usuario { get; set; }
        public string Visao { get; set; }
        public string PrestadorId { get; set; }
        public string LocalizadorCliente { get; set; }
        // DateTime.MinValue: sem filtro de data
        public DateTime DataAtendimento { get; set; }
    }
}
