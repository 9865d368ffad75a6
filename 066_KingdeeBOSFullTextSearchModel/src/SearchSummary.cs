/*
 * Abstract base for search results that shares a type string and an array of row actions,
 * serialized under the keys type and action.
 */
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 搜索结果
    /// </summary>
    [Serializable()]
    public abstract class SearchSummary
    {
        /// <summary>
        /// 右侧操作行
        /// </summary>
        [JsonProperty("action")]
        public SearchAction[] Action
        {
            get { return action; }
            set { action = value; }
        }


        /// <summary>
        /// 类型
        /// </summary>
        protected internal string type;

        [JsonProperty("type")]
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// Protected internal like type, so subclasses and code in the same assembly can assign it
        /// directly.
        /// </summary>
        protected internal SearchAction[] action;
    }
}
