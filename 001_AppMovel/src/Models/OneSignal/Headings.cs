/*
 * Binds the "en" key of a notification's headings to Titulo.
 */
using Newtonsoft.Json;

namespace AppMovel.Models.OneSignal
{
    public class Headings
    {
        [JsonProperty(PropertyName = "en")]
        public string Titulo { get; set; }
    }
}
