/*
 * Describes a compact search result card: icon, title and subtitle, type id and name, domain name,
 * sub-function number, a typed action and one summary. Each is exposed to Json.NET under a
 * camel-case name. No constructor is declared, so every reference field starts null until it is
 * set through the properties.
 */
using Newtonsoft.Json;

namespace Kingdee.BOS.FullTextSearch.Model
{
    public class SearchThumbnail
    {
        private string icon;

        private string title;

        private string subTitle;

        private string typeId;

        private string typeName;
      
        private string domainName;

        /// <summary>
        /// Serialized as "subfuncNumber", the spelling that readers of the JSON must match.
        /// </summary>
        private string subfuncNumber;
       
        /// <summary>
        /// Typed as SearchAction, unlike the untyped action on SearchResultItem, so Json.NET binds
        /// incoming data to that type's members.
        /// </summary>
        private SearchAction action;

        /// <summary>
        /// A single summary per thumbnail, whereas SearchResultItem carries a list of them.
        /// </summary>
        private SearchSummary summary;

        public override string ToString()
        {
            // Omits domainName and subfuncNumber, and prints action and summary through their own
            // ToString. Null fields come out empty because string concatenation treats null as
            // empty.
            return "{icon=" + icon + ", title=" + title + ", subTitle=" + subTitle + ", typeId=" + typeId + ", typeName=" + typeName + ", action=" + action + ", summary=" + summary + "}";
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

        [JsonProperty("subTitle")]
        public string SubTitle
        {
            get
            {
                return this.subTitle;
            }
            set
            {
                this.subTitle = value;
            }
        }

        [JsonProperty("typeId")]
        public string TypeId
        {
            get
            {
                return this.typeId;
            }
            set
            {
                this.typeId = value;
            }
        }

        [JsonProperty("typeName")]
        public string TypeName
        {
            get
            {
                return this.typeName;
            }
            set
            {
                this.typeName = value;
            }
        }


        [JsonProperty("domainName")]
        public string DomainName
        {
            get
            {
                return this.domainName;
            }
            set
            {
                this.domainName = value;
            }
        }

        [JsonProperty("subfuncNumber")]
        public string SubfuncNumber
        {
            get
            {
                return this.subfuncNumber;
            }
            set
            {
                this.subfuncNumber = value;
            }
        }

        [JsonProperty("action")]
        public SearchAction Action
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

        [JsonProperty("summary")]
        public SearchSummary Summary
        {
            get
            {
                return this.summary;
            }
            set
            {
                this.summary = value;
            }
        }
    }

}
