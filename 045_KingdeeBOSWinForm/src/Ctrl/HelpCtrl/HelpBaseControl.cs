/*
 * Fetches help knowledge entries (frequent questions, articles, related courses or search hits)
 * from a web service and turns them into KnowledgeInfo items for derived controls. A caller sets
 * KnowledgeUrl and the optional Domain, Module, BizEntity, IdType and ExternalParam properties
 * first. The full GetKnowledgeList overload builds a query URL from them, downloads the JSON
 * synchronously with WebClient, and maps each element of the response's content array to a
 * KnowledgeInfo. Each item's EntityUrl carries tracking parameters. The two shorter overloads
 * forward to it with page 1 and discard the total count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Kingdee.BOS.WinForm.Globalization;
using System.Net;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.WinForm;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl.HelpCtrl
{
    public class HelpBaseControl : UserControl
    {
        private IContainer components = null;

        /// <summary>
        /// Domain, Module and BizEntity are added as query filters only when not blank, but all
        /// three go into every entry's channel_level tag, blank or not.
        /// </summary>
        public string Domain { get; set; }
        public string Module { get; set; }
        public string BizEntity { get; set; }
        public string KnowledgeUrl { get; set; }
        /// <summary>
        /// Appended raw after an '&amp;' to every entry link; a null value adds just the '&amp;'.
        /// </summary>
        public string ExternalParam { get; set; }
        /// <summary>
        /// Only the exact value "1" selects the first of the two deployment labels in
        /// channel_level; any other value, null included, selects the second.
        /// </summary>
        public string IdType { get; set; }
        public HelpBaseControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// First page of three entries with no keyword; the total count is discarded.
        /// </summary>
        protected List<KnowledgeInfo> GetKnowledgeList(string entityType)
        {
            int totalCount = 0;
            return GetKnowledgeList(entityType, ref totalCount, "", 3, 1);
        }

        protected List<KnowledgeInfo> GetKnowledgeList(string entityType, int pageSize)
        {
            int totalCount = 0;
            return GetKnowledgeList(entityType, ref totalCount, "", pageSize, 1);
        }

        /// <summary>
        /// Returns an empty list when the download fails, and totalCount then keeps the caller's
        /// value; otherwise totalCount gets the server's totalElements, or 0 when it is absent.
        /// </summary>
        protected List<KnowledgeInfo> GetKnowledgeList(string entityType, ref int totalCount, string keyword = "", int pageSize = 3, int page = 1)
        {
            List<KnowledgeInfo> knowledgeList = new List<KnowledgeInfo>();
            // Trailing slashes are stripped so that each path below joins with a single slash;
            // KnowledgeUrl must be non-null here, and the property itself is overwritten.
            KnowledgeUrl = KnowledgeUrl.TrimEnd('/');
            string url = "";
            // Only the "Search" type sets this; it switches the link tag to the search label and
            // adds search_action to each link.
            bool isSerach = false;
            // An unrecognized entityType leaves url empty, so the request address is just the
            // query string.
            switch (entityType)
            {
                case "Question":
                    url = KnowledgeUrl + "/frequently-questions";
                    break;
                case "Article":
                    url = KnowledgeUrl + "/frequently-articles";
                    break;
                case "Course":
                    url = KnowledgeUrl + "/related-courses";
                    break;
                case "Search":
                    url = KnowledgeUrl + "/search";
                    isSerach = true;
                    break;
                default:
                    break;
            }
            // Example: pageSize 3 and page 1 give "?pageSize=3&page=1&restrictIn=domain" after the
            // path; the domain, module and bizentity values are appended unescaped.
            url = url + "?pageSize=" + pageSize + "&page=" + page + "&restrictIn=domain";
            if (!string.IsNullOrWhiteSpace(Domain))
            {
                url = url + "&domain=" + this.Domain;
            }
            if (!string.IsNullOrWhiteSpace(Module))
            {
                url = url + "&module=" + this.Module;
            }
            if (!string.IsNullOrWhiteSpace(BizEntity))
            {
                url = url + "&bizentity=" + this.BizEntity;
            }

            if (!string.IsNullOrWhiteSpace(keyword))
            {
                // Only the keyword is escaped, e.g. "a b" becomes "a%20b".
                url = url + "&text=" + Uri.EscapeDataString(keyword);
            }

            WebClient wc = new WebClient();
            wc.Headers.Add("Content-Type", "application/json;charset=UTF-8");
            string returnStr = "";
            try
            {
                returnStr = wc.DownloadString(url);
            }
            catch
            {
                return new List<KnowledgeInfo>();
            }
            JObject jo = JObject.Parse(returnStr);
            JArray knowledges = jo["content"] as JArray;
            // The count is taken from the whole response, not from the size of the page returned.
            totalCount = jo["totalElements"] != null ? Convert.ToInt32(jo["totalElements"].ToString()) : 0;
            if (knowledges != null)
            {
                int rowIndex = 1;
                foreach (var jt in knowledges)
                {
                    JObject knowledge = (JObject)jt;
                    if (knowledge != null)
                    {
                        // Re-serializing into the BOS JSONObject gives GetValue lookups with
                        // defaults for missing keys.
                        var returnJsonObj = Kingdee.BOS.JSON.JSONObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(knowledge));
                        KnowledgeInfo knowledgeEntry = new KnowledgeInfo();
                        knowledgeEntry.Title = returnJsonObj.GetValue<string>("title", "");
                        DateTime createOnDate = DateTime.Now;
                        // An unparseable or missing createdAt leaves CreateOn unset; a valid one
                        // keeps only the date, as year-month-day.
                        if (DateTime.TryParse(returnJsonObj.GetValue<string>("createdAt", "unknow"), out createOnDate))
                        {
                            knowledgeEntry.CreateOn = createOnDate.ToString("yyyy-MM-dd");
                        }
                        knowledgeEntry.EntityType = returnJsonObj.GetValue<string>("entity-type", "");
                        // Treats null, "null" in any case and "0" as false and "1" as true, then
                        // uses bool.TryParse, so "True" gives true and "yes" gives false.
                        System.Func<string, bool> checkBool = (x) =>
                        {
                            string boolStr = returnJsonObj.GetValue<string>(x, "false");
                            if (boolStr == null || boolStr.ToLower() == "null" || boolStr == "0")
                            {
                                boolStr = "false";
                            }
                            else if (boolStr == "1")
                            {
                                boolStr = "true";
                            }
                            bool result = false;
                            if (!bool.TryParse(boolStr, out result))
                            {
                                result = false;
                            }
                            return result;
                        };

                        // At most one flag is set, in this priority order; IsOrigin applies only
                        // when articleType is 0, and a missing articleType defaults to 2.
                        if (checkBool("isRecommend"))
                        {
                            knowledgeEntry.IsRecommend = true;
                        }
                        else if (checkBool("isOfficial"))
                        {
                            knowledgeEntry.IsOfficial = true;
                        }
                        else if (checkBool("isResolved"))
                        {
                            knowledgeEntry.IsResolved = true;
                        }
                        else if (checkBool("isKnowledge"))
                        {
                            knowledgeEntry.IsKnowledge = true;
                        }
                        else if (returnJsonObj.GetValue<int>("articleType", 2) == 0)
                        {
                            knowledgeEntry.IsOrigin = true;
                        }

                        string entityUrl = returnJsonObj.GetValue<string>("entityUrl", "");
                        // Picks '&' when the link already has a query string and '?' otherwise.
                        entityUrl += entityUrl.IndexOf("?") > -1 ? "&" : "?";
                        // The tag joins a fixed prefix, the deployment label, client type, Domain,
                        // Module, BizEntity and a search-or-help label with hyphens, none of them
                        // escaped.
                        entityUrl += string.Format("channel_level={0}", "示例产品-" + (this.IdType == "1" ? "公有云" : "私有云") + "-" + CommonUtils.Context.ClientType.ToString() + "-" + this.Domain + "-" + this.Module + "-" + this.BizEntity + "-" + (isSerach ? "搜索" : "帮助"));
                        entityUrl += "&" + this.ExternalParam;
                        if (isSerach)
                        {
                            // Example: keyword "tax", 42 total hits, page 2, third row gives
                            // "tax-42-2-3".
                            entityUrl += string.Format("&search_action={0}", keyword + "-" + totalCount + "-" + page + "-" + rowIndex);
                        }
                        knowledgeEntry.EntityUrl = entityUrl;
                        knowledgeEntry.PicUrl = returnJsonObj.GetValue<string>("picPath", "");
                        knowledgeList.Add(knowledgeEntry);
                        // The row position is 1-based and restarts at 1 for every requested page.
                        rowIndex++;
                    }
                }
            }
            return knowledgeList;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
