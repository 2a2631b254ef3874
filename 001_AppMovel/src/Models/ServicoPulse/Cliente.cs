/*
 * One cliente XML element. Localizador, nome and dataNascimento are all read as plain strings, so
 * the birth date is not parsed.
 */
using System.Xml.Serialization;

namespace AppMovel.Models.ServicoPulse
{
    [XmlRoot(ElementName = "cliente")]
    public class Cliente
    {
        [XmlElement(ElementName = "localizador")]
        public string Localizador { get; set; }

        [XmlElement(ElementName = "nome")]
        public string Nome { get; set; }

        [XmlElement(ElementName = "dataNascimento")]
        public string DataNascimento { get; set; }
    }
}
