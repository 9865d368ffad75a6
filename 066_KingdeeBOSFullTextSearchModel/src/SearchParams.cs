/*
 * Bundles the parameters of a search API call, from type and scope to keyword, auth code and
 * paging, each as a read-write property under a lower-camel JSON key. It can be filled field by
 * field after the parameterless constructor, or all at once except location through the
 * twelve-argument constructor.
 */
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 搜索API参数
    /// </summary>
    public class SearchParams
    {

        /// <summary>
        /// Free text: the listed type codes are documented on the property but not checked.
        /// </summary>
        private string type;

        private string domain;

        private string module;

        private string bizentity;

        /// <summary>
        /// label, restrictIn and bizentity are opaque strings passed through exactly as assigned.
        /// </summary>
        private string label;

        private string restrictIn;

        /// <summary>
        /// Holds the raw keyword text as given; nothing here trims or escapes it.
        /// </summary>
        private string content;

        private string authcode;

        /// <summary>
        /// Page and pageSize are plain ints, so the parameterless constructor leaves both at 0, and
        /// nothing here checks their ranges.
        /// </summary>
        private int page;

        private int pageSize;

        /// <summary>
        /// Nullable, so an unset value stays null and can be told apart from an explicit false.
        /// </summary>
        private bool? allowHtml;

        /// <summary>
        /// Stored as free text; the documented values APP, CLOUD and ALL are not enforced here.
        /// </summary>
        private string searchScope;

        /// <summary>
        /// Not among the constructor arguments, so it stays null unless set through Location.
        /// </summary>
        private string location;

        public SearchParams()
        {
        }

        /// <summary>
        /// The arguments are positional and mostly strings, so they must arrive in exactly this
        /// order; swapping domain and module, for example, still compiles but stores each value in
        /// the other's slot.
        /// </summary>
        public SearchParams(string type, string domain, string module, string bizentity, string label, string restrictIn, string content, string authcode, int page, int pageSize, bool? allowHtml, string searchScope)
        {
            this.type = type;
            this.domain = domain;
            this.module = module;
            this.bizentity = bizentity;
            this.label = label;
            this.restrictIn = restrictIn;
            this.content = content;
            this.authcode = authcode;
            this.page = page;
            this.pageSize = pageSize;
            this.allowHtml = allowHtml;
            this.searchScope = searchScope;
        }

        /// <summary>
        /// 类型
        /// form：表单，apphome：桌面页应用, cloudhome：桌面页，cloudnav:云星空站点, task:单据查询
        /// </summary>
        [JsonProperty("type")]
        public string Type
        {
            get { return type; }
            // Assigns the value as given, so a null or unknown type passes through.
            set {
                type = value;
            }
        }


        /// <summary>
        /// 域
        /// </summary>
        [JsonProperty("domain")]
        public string Domain
        {
            get { return domain; }
            set { domain = value; }
        }


        /// <summary>
        /// 模块
        /// </summary>
        [JsonProperty("module")]
        public string Module
        {
            get { return module; }
            set { module = value; }
        }


        /// <summary>
        /// 业务实体
        /// </summary>
        [JsonProperty("bizentity")]
        public string Bizentity
        {
            get { return bizentity; }
            set { bizentity = value; }
        }


        /// <summary>
        /// 标签筛选
        /// </summary>
        [JsonProperty("label")]
        public string Label
        {
            get { return label; }
            set { label = value; }
        }


        /// <summary>
        /// 限定搜索的产品ID
        /// </summary>
        [JsonProperty("restrictIn")]
        public string RestrictIn
        {
            get { return restrictIn; }
            set { restrictIn = value; }
        }


        /// <summary>
        /// 搜索关键字
        /// </summary>
        [JsonProperty("content")]
        public string Content
        {
            get { return content; }
            set { content = value; }
        }


        /// <summary>
        /// 授权码
        /// </summary>
        [JsonProperty("authcode")]
        public string Authcode
        {
            get { return authcode; }
            set { authcode = value; }
        }


        /// <summary>
        /// 当前页数
        /// </summary>
        [JsonProperty("page")]
        public int Page
        {
            get { return page; }
            set { page = value; }
        }


        /// <summary>
        /// 页面大小
        /// </summary>
        [JsonProperty("pageSize")]
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }


        /// <summary>
        /// true:允许视图映射中的html标签(例如菜单路径)穿透返回,非必须,默认为false.
        /// </summary>
        [JsonProperty("allowHtml")]
        public bool? AllowHtml
        {
            get { return allowHtml; }
            set { allowHtml = value; }
        }


        /// <summary>
        /// 搜索范围：APP:当前应用内；CLOUD:当前云内搜索；ALL：全部产品搜索。(优先级：按产品>按区域>按应用)
        /// </summary>
        [JsonProperty("searchScope")]
        public string SearchScope
        {
            get { return searchScope; }
            set { searchScope = value; }
        }



        /// <summary>
        /// 验收版本中云星空地址处理搜索
        /// </summary>
        [JsonProperty("location")]
        public string Location
        {
            get { return location; }
            set { location = value; }
        }


    }
}
