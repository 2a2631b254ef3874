using System.Collections.Generic;
using AppMovel.Models.ServicoGoogle;

namespace AppMovel.Models
{
    /// <summary>
    /// Resposta do Distance Matrix: uma origem, um elemento por destino.
    /// </summary>
    public class Distancia
    {
        public List<Row> rows { get; set; }

        public List<Element> Distancias => rows?[0].elements;
    }
}
