/*
 * A search result for a help document that adds title, description, url, update time, view count
 * and help type to the inherited type and action.
 */
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 帮助
    /// </summary>
    [Serializable()]
    public class SearchHelpSummary : SearchSummary
    {
        /// <summary>
        /// Sets type to the Help name, so serialized results identify themselves as help hits.
        /// </summary>
        public SearchHelpSummary()
        {
            type = SearchTypeEnum.Help.ToString();
        }

        private string title;

        private string desc;

        private string url;

        /// <summary>
        /// Kept as a string, so the date format is whatever the caller assigns; nothing here parses
        /// it.
        /// </summary>
        private string updateTime;

        /// <summary>
        /// Defaults to 0, so a result built without a count reports 0.
        /// </summary>
        private int viewCount = 0;

        /// <summary>
        /// Prints only title, desc and url, and omits updateTime, viewCount, helpType and the
        /// inherited fields.
        /// </summary>
        public override string ToString()
        {
            return "{title=" + title + ", desc=" + desc + ", url=" + url + "}";
        }

        /// <summary>
        /// 帮助标题
        /// </summary>
        [JsonProperty("title")]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 描述, 可裁剪或者全文, 并将匹配的关键字用<em>标签括起来
        /// </summary>
        [JsonProperty("desc")]
        public string Desc
        {
            get { return desc; }
            set { desc = value; }
        }

        /// <summary>
        /// 帮助地址,由前端处理, 建议域名配置加到url前面,参考应用标识(AppCode)计算方法.<br/>
        /// 建议将服务器中心名称(空间名称)或者域名(url和shortUrl)放在url之前.需要由上下文确定.
        /// </summary>
        [JsonProperty("url")]
        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        /// <summary>
        /// 帮助文件更新日期
        /// </summary>
        [JsonProperty("updateTime")]
        public string UpdateTime
        {
            get
            {
                return updateTime;
            }
            set
            {
                updateTime = value;
            }
        }

        /// <summary>
        /// 帮助文件访问数,预留字段,今后考虑使用
        /// </summary>
        [JsonProperty("viewCount")]
        public int ViewCount
        {
            get
            {
                return viewCount;
            }
            set
            {
                viewCount = value;
            }
        }

        /// <summary>
        /// Null until set; serialized under the JSON key helpType.
        /// </summary>
        private string helpType;
        /// <summary>
        /// 帮助文件类型
        /// </summary>
        [JsonProperty("helpType")]
        public string HelpType
        {
            get { return helpType; }
            set { helpType = value; }
        }

    }

}
