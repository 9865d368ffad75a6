/*
 * Carries the body of a search POST: the search type, plain or natural-language text, a
 * semantic-search switch, and optionally a bill form id with filters that narrow the search to
 * that form. Every member starts null and is set through its property.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 搜索POST请求参数
    /// </summary>
    public class SearchRequest
    {
        /// <summary>
        /// 搜索类型,使用newSearchParams(type)创建
        /// </summary>
        [JsonProperty("type")]
        public string Type
        {
            get { return type; }
            set { type = value; }
        }


        /// <summary>
        /// 普通文本型的搜索关键字
        /// </summary>
        [JsonProperty("text")]
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// 自然语音搜索关键字
        /// </summary>
        [JsonProperty("nluText")]
        public string NluText
        {
            get { return nluText; }
            set { nluText = value; }
        }

        /// <summary>
        /// The backing fields follow the properties; their position has no effect on serialization,
        /// which uses the JsonProperty names.
        /// </summary>
        private string type;

        private string text;

        private string nluText;

        /// <summary>
        /// true: 语义搜索,'新增采购订单' 会按照业务逻辑直接指向新增采购订单界面,false: 文本搜索
        /// </summary>
        private bool? semanticSearch;

        /// <summary>
        /// 单据表单ID,  指定该ID必须搜索指定单据表单
        /// </summary>
        private string billFormId;

        /// <summary>
        /// 单据筛选条件,当有多个条件时按照and处理
        /// </summary>
        private IList<Filter> filters;


        /// <summary>
        /// true: 语义搜索,'新增采购订单' 会按照业务逻辑直接指向新增采购订单界面,false: 文本搜索
        /// </summary>
        [JsonProperty("semanticSearch")]
        public bool? SemanticSearch
        {
            // Nullable, so null means the request leaves the choice open, distinct from an
            // explicit false.
            get { return semanticSearch; }
            set { semanticSearch = value; }
        }


        /// <summary>
        /// 单据表单ID,  指定该ID必须搜索指定单据表单
        /// </summary>
        [JsonProperty("billFormId")]
        public string BillFormId
        {
            get { return billFormId; }
            set { billFormId = value; }
        }


        /// <summary>
        /// 单据筛选条件,当有多个条件时按照and处理
        /// </summary>
        [JsonProperty("filters")]
        public IList<Filter> Filters
        {
            // Stores the list reference as given, so later changes by the caller show in the
            // request.
            get { return filters; }
            set { filters = value; }
        }


        /// <summary>
        /// Includes all six members; a null semanticSearch prints as empty text.
        /// </summary>
        public override string ToString()
        {
            return "{type=" + type + ", text=" + text + ", nluText=" + nluText + ", semanticSearch=" + semanticSearch + ", billFormId=" + billFormId + ", filters=" + filters + "}";
        }
    }
}
