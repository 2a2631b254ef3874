/*
 * XmlElement on a list means each repeated cliente element becomes one item, with no wrapper
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AppMovel.Models.ServicoPulse
{
    [XmlRoot(ElementName = "clientes")]
    public class Clientes
    {
        [XmlElement(ElementName = "cliente")]
        public List<Cliente> Cliente { get; set; }
    }
}
