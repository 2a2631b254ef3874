/*
 * One page of notifications plus its total_count, offset and limit, bound by Newtonsoft.Json
 * through the JsonProperty names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AppMovel.Models.OneSignal
{
    public class NotificacaoGroupJson
    {
        [JsonProperty(PropertyName = "total_count")]
        public long TotalCount { get; set; }

        [JsonProperty(PropertyName = "offset")]
        public long Offset { get; set; }

        [JsonProperty(PropertyName = "limit")]
        public long Limit { get; set; }

        [JsonProperty(PropertyName = "notifications")]
        public List<NotificationJson> Notifications { get; set; }
    }
}
