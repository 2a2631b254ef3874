using Newtonsoft.Json;

namespace AppMovel.Models.OneSignal
{
    /// <summary>
    /// Informa os valores do id do paciente e do localizador de atendimento
    /// para conseguir listar os procedimentos da notificação no app
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Localizador de Atendimento
        /// </summary>
        [JsonProperty(PropertyName = "localizador_atendimento")]
        public string LocalizadorAtendimento { get; set; }

        /// <summary>
        /// Código do usuário
        /// </summary>
        [JsonProperty(PropertyName = "user_name")]
        public string UserName { get; set; }

        /// <summary>
        /// Código de visão
        /// </summary>
        [JsonProperty(PropertyName = "visao")]
        public string Visao { get; set; }

    }
}
