/*
 * XML root buscaRetorno; its clientes child becomes Clientes.
 */
using System.Xml.Serialization;

namespace AppMovel.Models.ServicoPulse
{
    [XmlRoot(ElementName = "buscaRetorno")]
    public class BuscaRetorno
    {
        [XmlElement(ElementName = "clientes")]
        public Clientes Clientes { get; set; }
    }
}
