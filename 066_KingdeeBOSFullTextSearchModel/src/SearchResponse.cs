/*
 * Wraps a keyed payload for JSON output and stamps each instance at construction with the current
 * UTC time, counted in milliseconds since the Unix epoch. The parameterless constructor chains to
 * the full one, so it also gets a stamp.
 */
using System;
using Newtonsoft.Json;


namespace Kingdee.BOS.FullTextSearch.Model
{
    public class SearchResponse
    {
        private string key;

        private object data;

        private string ts;

        public SearchResponse()
            : this(null, null)
        {
        }

        public SearchResponse(string key, object data)
        {
            this.key = key;
            this.data = data;
            // The elapsed time since the Unix epoch, in UTC. For example, 1.5 seconds past it
            // gives TotalMilliseconds 1500.0, which becomes the string "1500".
            TimeSpan timeStamp = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            ts = Convert.ToInt64(timeStamp.TotalMilliseconds).ToString();
        }
        public override string ToString()
        {
            return "{key=" + key + ", data=" + data + "}";
        }

        [JsonProperty("ts")]
        public string Ts
        {
            get { return ts; }
            set { ts = value; }
        }

        [JsonProperty("key")]
        public string Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }

        [JsonProperty("data")]
        public object Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }
    }

}
