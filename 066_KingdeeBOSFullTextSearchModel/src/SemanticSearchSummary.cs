/*
 * Extends SearchSummary with a title, which Json.NET serializes as "title" and binary
 * serialization includes through Serializable.
 */
using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.FullTextSearch.Model
{
    [Serializable]
    public class SemanticSearchSummary : SearchSummary
    {
        private string title;

        [JsonProperty("title")]
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }
    }
}
