/*
 * One row of results, holding one Element per entry.
 */
using System.Collections.Generic;

namespace AppMovel.Models.ServicoGoogle
{
    public class Row
    {
        public List<Element> elements { get; set; }
    }
}
