/*
 * Binds the "en" key of a notification's contents to Mensagem.
 */
using Newtonsoft.Json;

namespace AppMovel.Models.OneSignal
{
    public class Contents
    {
        [JsonProperty(PropertyName = "en")]
        public string Mensagem { get; set; }
    }
}
