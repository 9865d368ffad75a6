/*
 * Holds one search hit for JSON or binary serialization. It carries display fields, an untyped
 * action and NLU result, an optional semantic-search flag and a list of summaries as content. Each
 * new instance gets its own random id in the constructor. Every value sits in a private field
 * behind a plain get/set property, so callers fill the item field by field after construction.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Kingdee.BOS.FullTextSearch.Model
{
    [Serializable]
    public class SearchResultItem
    {
        private string _id;

        private string icon;

        private string name;

        private string type;

        private bool? semanticSearch; //语义搜索的结果

        private string entity;

        private int count;

        private Object action;

        private IList<SearchSummary> content;

        private Object nluResult;

        public SearchResultItem()
        {
            // A GUID with its hyphens stripped leaves 32 hex characters. Deserialization or the Id
            // setter can still overwrite it.
            _id = Guid.NewGuid().ToString().Replace("-", "");
        }

        public override string ToString()
        {
            // Leaves out the id, the semantic flag, the entity and the NLU result. Content appears
            // through the list's own ToString rather than item by item.
            return "{icon=" + icon + ", name=" + name + ", type=" + type + ", count=" + count + ", action=" + action + ", content=" + content + "}";
        }

        /// <summary>
        /// This property has no JsonProperty attribute, so Json.NET writes it under its property
        /// name "Id", while the other members use lowercase names.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [JsonProperty("icon")]
        public string Icon
        {
            get
            {
                return this.icon;
            }
            set
            {
                this.icon = value;
            }
        }

        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        [JsonProperty("type")]
        public string Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        [JsonProperty("count")]
        public int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        [JsonProperty("action")]
        public Object Action
        {
            get
            {
                return this.action;
            }
            set
            {
                this.action = value;
            }
        }

        [JsonProperty("content")]
        public IList<SearchSummary> Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }

        /// <summary>
        /// Nullable, so an unset flag stays distinct from false.
        /// </summary>
        [JsonProperty("semanticSearch")]
        public bool? SemanticSearch
        {
            get
            {
                return semanticSearch;
            }
            set
            {
                semanticSearch = value;
            }
        }

        [JsonProperty("nluResult")]
        public Object NluResult { get => nluResult; set => nluResult = value; }
        [JsonProperty("entity")]
        public string Entity
        {
            get
            {
                return this.entity;
            }
            set
            {
                this.entity = value;
            }
        }

    }

}
