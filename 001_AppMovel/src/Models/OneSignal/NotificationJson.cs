/*
 * One notification as JSON. Headings and contents hold the title and text, and data carries the
 * locator, user name and visao fields. The time fields stay raw long numbers, with no conversion
 * here. Lida is read from a "lida" key, like every other property.
 */
using Newtonsoft.Json;

namespace AppMovel.Models.OneSignal
{
    public class NotificationJson
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "headings")]
        public Headings Headings { get; set; }

        [JsonProperty(PropertyName = "contents")]
        public Contents Contents { get; set; }

        [JsonProperty(PropertyName = "data")]
        public Data Data { get; set; }

        [JsonProperty(PropertyName = "canceled")]
        public bool Canceled { get; set; }

        [JsonProperty(PropertyName = "content_available")]
        public bool ContentAvailable { get; set; }

        [JsonProperty(PropertyName = "queued_at")]
        public long QueuedAt { get; set; }

        [JsonProperty(PropertyName = "remaining")]
        public long Remaining { get; set; }

        [JsonProperty(PropertyName = "send_after")]
        public long SendAfter { get; set; }

        [JsonProperty(PropertyName = "completed_at")]
        public long CompletedAt { get; set; }
        [JsonProperty(PropertyName = "lida")]
        public bool Lida { get; set; }

    }
}
