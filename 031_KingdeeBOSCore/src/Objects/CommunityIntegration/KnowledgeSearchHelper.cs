/*
 * Builds requests and links between form views and an external knowledge community service, and
 * turns its search replies into table rows. KnowledgeSearch reads a JSON parameter object and the
 * target page's open parameters into an "&name=value" query, then hands one HTTP request
 * descriptor to the client through RequestInternetHttp; the reply arrives later under the given
 * event name. GetResultOfKnowledgeData flattens a reply's "content" array into fixed nine-slot
 * rows. OpenKnowledgeErrorSolutionsUrl reads the first row to decide which page to show.
 * KnowledgeErrorSolutionsRequest starts that error flow by calling KnowledgeSearch with apitype
 * "error-solutions". The remaining methods build URLs and queue ShowWebURL actions, and they share
 * no state beyond configuration and the view context.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.BusinessEntity.OSS;
using Kingdee.BOS.BusinessEntity.OSS.Dto.Resource;
using Kingdee.BOS.BusinessEntity.OSS.Repository.Resource;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Objects.Passport;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.VelvaLia;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;


namespace Kingdee.BOS.Core.Objects.CommunityIntegration
{
    /// <summary>
    /// Stateless static helper: every method reads what it needs from the view context, the passed
    /// JSON and the configured addresses, so the methods can be called in any order and nothing is
    /// cached between calls.
    /// </summary>
    public class KnowledgeSearchHelper
    {
        /// <summary>
        /// 公共搜索接口请求
        /// 这里接口返回的是异步数据线
        /// </summary>
        /// <param name="view"></param>
        /// <param name="objparam"></param>
        /// <param name="authcode">星空社区登录凭证，根据情况models_knowledge_tenant or models_knowledge， 其中服务云场景需要取models_knowledge_tenant</param>
        public static void KnowledgeSearch(IDynamicFormView view, JSONObject objparam, string authcode)
        {
            // Both inputs are required. When either is null, no request is queued and no callback
            // event ever fires, so a caller waiting on eventname gets no reply.
            if (objparam == null || view == null) { return; }
            //搜索文本
            var searchtext = objparam.GetValue<string>("searchtext", "");
            //主页面的ID                      
            var pageid = objparam.GetValue<string>("pageid", "");
            //类型:三种类型，central(方案中心)、album(方案集)、fragment(方案片段)
            var type = objparam.GetValue<string>("type", "");
            //默认搜索接口
            var apitype = objparam.GetValue<string>("apitype", "search");
            //分页参数
            var pagesize = objparam.GetValue<int>("pagesize", 40);
            //请求返回的事件
            var eventname = objparam.GetValue<string>("eventname", "Kingdee.BOS.FullSearch.Search");
            //错误调用联方解决方案的错误码
            var errorcode = objparam.GetValue<string>("tipnumber", "");
            //错误调用联方解决方案的原因
            var tipcontent = objparam.GetValue<string>("tipcontent", "");
            //扩展参数
            var extparam = objparam.GetValue<string>("extparam", "");
            //标签
            var label = objparam.GetValue<List<string>>("label", null);
            //其他参数存储
            var otherdata = objparam.GetValue<JSONObject>("otherdata", new JSONObject());
            //调用来源参数
            var location = objparam.GetValue<string>("location", "");
            //超时时间设置
            var timeout = objparam.GetValue<int>("timeout", 0);

            //API应用类型，默认是私有云P2,如果是公有云租户，则切换为P1
            var product = "2";
            // A non-empty tenant id switches the product segment from 2 to 1. With a tenant and
            // the default apitype, the path becomes "<base>/product/1/search".
            if (!string.IsNullOrEmpty(view.Context.TenantId))
            {
                product = "1";
            }
            // A null or whitespace-only text becomes empty, so the text pair below is skipped
            // instead of sending blanks.
            if (string.IsNullOrWhiteSpace(searchtext))
            {
                searchtext = "";
            }
            //API地址
            var url = string.Format("{0}/product/{1}/{2}", KDConfiguration.Current.KnowLedgeUrl.TrimEnd('/'), product, apitype);
            // The query is built as a run of pairs that each begin with '&'. The first '&' is cut
            // off when the query is joined to the URL, so every append must keep this
            // leading-ampersand form.
            var paramstr = string.Empty;
            // The specials endpoint already has productId in its query. Only labels is added here,
            // so page context, text, label restriction, type and error fields are all left out on
            // this route.
            if (apitype == "specials")
            {
                url = string.Format("{0}/knowledge/specials?productId={1}", KDConfiguration.Current.KnowLedgeUrl.TrimEnd('/'), product);
                // Labels are joined with commas, so ["a","b"] gives "&labels=a,b". A null list
                // still sends the key with an empty value.
                paramstr += "&labels=" + (label == null ? "" : string.Join(",", label.ToArray()));
            }
            else
            {
                //从页面获取到当前条件
                string formId = "";
                string subSystemId = "";
                string consoleDetailId = "";
                string topClassId = "";
                //搜索文本
                if (!string.IsNullOrEmpty(searchtext))
                {
                    // Because of the normalisation above, a blank search never sends a text pair
                    // at all.
                    paramstr += "&text=" + searchtext;
                }
                // A label search without a page uses the fixed domain, module and bizentity
                // defaults and never touches a view. The error-solutions API is excluded from this
                // shortcut because it needs a real page's form id further down.
                if (string.IsNullOrWhiteSpace(pageid) && label != null && !apitype.Equals("error-solutions"))
                {
                    //没有指定页面的标签搜索，主要获取帮助推荐列表，其参数按照平台默认的来
                    paramstr += "&domain=45744283f76a455caeb6fc2357ca5130&module=005056946826885011e422cbe7df5c35&bizentity=";
                }
                else
                {
                    // Reached when a page id was given, when no label list was passed, or for
                    // error-solutions. Only label searches without a page borrow the console page
                    // id. Otherwise an empty page id leaves tview null and all derived values
                    // empty.
                    if (string.IsNullOrWhiteSpace(pageid) && label != null)
                    {
                        //如果有打开页面帮助那么要优先显示与打开页面相关的帮助内容，就需要传递当前页面的参数
                        pageid = view.Context.ConsolePageId;
                    }

                    // If the page id does not resolve to a view, tview is null and every derived
                    // value below becomes an empty string. The request is still sent in that case.
                    var tview = string.IsNullOrWhiteSpace(pageid) ? null : view.GetView(pageid);
                    // formId is only written into the query on the error-solutions route, where it
                    // travels with param and errcode.
                    formId = tview != null ? ViewUtils.GetFormId(tview) : "";
                    // Each open-parameter value is kept only when it is non-blank, so
                    // whitespace-only ids are sent as empty strings.
                    subSystemId = tview != null && tview.OpenParameter != null && !string.IsNullOrWhiteSpace(tview.OpenParameter.SubSystemId) ? tview.OpenParameter.SubSystemId : "";
                    consoleDetailId = tview != null && tview.OpenParameter != null && !string.IsNullOrWhiteSpace(tview.OpenParameter.ConsoleDetailId) ? tview.OpenParameter.ConsoleDetailId : "";
                    topClassId = tview != null && tview.OpenParameter != null && !string.IsNullOrWhiteSpace(tview.OpenParameter.TopClassId) ? tview.OpenParameter.TopClassId : "";

                    //至此获取到多少参数了，pageid参数不是必传，当前主页面没有part元数据，则可以不传
                    if (!string.IsNullOrWhiteSpace(pageid))
                    {
                        // Once a page id is known, domain, module and bizentity are always sent
                        // together, each empty when unknown. With no page id, all three keys are
                        // omitted.
                        if (!string.IsNullOrEmpty(topClassId))
                        {
                            paramstr += "&domain=" + topClassId;
                        }
                        else
                        {
                            //需要添加一个空参数
                            paramstr += "&domain=";
                        }
                        if (!string.IsNullOrEmpty(subSystemId))
                        {
                            paramstr += "&module=" + subSystemId;
                        }
                        else
                        {
                            paramstr += "&module=";
                        }
                        if (!string.IsNullOrWhiteSpace(consoleDetailId))
                        {
                            paramstr += "&bizentity=" + consoleDetailId;
                        }
                        else
                        {
                            paramstr += "&bizentity=";
                        }
                    }
                }

                // The label key is always present, empty when the list is null. restrictIn=label
                // is added whenever a list was passed, even an empty one.
                paramstr += "&label=" + (label == null ? "" : string.Join(",", label.ToArray()));
                if (label != null)
                {
                    //等于搜索的是通过标签搜索的
                    paramstr += "&restrictIn=label";
                }

                // Error lookups add three pairs. With form id F1, no extra param and code E42,
                // this appends "&formId=F1&param=&errcode=E42".
                if (apitype.Equals("error-solutions"))
                {
                    //新标签调用联方解决方案API只需要增加formId，param，errcode三个参数
                    paramstr += "&formId=" + formId + "&param=" + extparam + "&errcode=" + errorcode;
                }
                //帮助类型搜索
                if (!string.IsNullOrEmpty(type))
                {
                    // An empty type sends no types key at all.
                    paramstr += "&types=" + type;
                }
            }

            // authCode and uid are added on every route, specials included, whenever they have a
            // value. The page is always 0 because only the first page of pagesize results is
            // requested.
            if (!string.IsNullOrEmpty(authcode))
            {
                paramstr = paramstr + "&authCode=" + authcode;
            }
            if (!string.IsNullOrWhiteSpace(view.Context.KDPassportId))
            {
                paramstr += "&uid=" + view.Context.KDPassportId;
            }
            //分页参数，因为获取知识库的时候使用的是默认索引方式0开始
            paramstr += "&page=" + 0 + "&pageSize=" + pagesize;
            //添加终端类型
            var terminalStr = view.Context.ClientType.ToString();
            // terminalStr starts as the client type's own enum name and is replaced for the three
            // recognised clients. Any other client sends its enum name unchanged.
            switch (view.Context.ClientType)
            {
                case ClientType.WPF:
                    terminalStr = KnowledgeSearchApiLocation.WPF.ToString();
                    break;
                case ClientType.silverLight:
                    terminalStr = KnowledgeSearchApiLocation.silverLight.ToString();
                    break;
                default:
                    // MOBILE_H5 is tested inside default instead of as its own case label. The
                    // effect is the same.
                    if (view.Context.ClientType == ClientType.MOBILE_H5)
                        terminalStr = KnowledgeSearchApiLocation.H5.ToString();
                    break;
            }
            paramstr += "&terminal=" + terminalStr;
            //添加远程调用来源参数
            paramstr += "&location=" + location;
            // This descriptor is read by the client-side request action. Its keys decide how the
            // request is sent and how the reply is posted back.
            var requestobj = new JSONObject();
            // The query is joined with '&' when the URL already holds '?' (the specials form) and
            // with '?' otherwise. Substring(1) removes the leading '&'. paramstr is never empty
            // here, because page, pageSize, terminal and location are always appended.
            requestobj["url"] = url + (url.IndexOf("?") >= 0 ? "&" : "?") + paramstr.Substring(1);
            //本产品约定需要回调
            requestobj["needcallback"] = true;
            // The reply comes back under this event name. The default is the full-search event,
            // which GetResultOfKnowledgeData also checks when it decides whether to tag result
            // links.
            requestobj["eventname"] = eventname;
            //遇到异常错误需要处理
            requestobj["isHandleException"] = true;
            //不允许客户端再次弹出错误消息提示框
            requestobj["isClientMsgShow"] = false;
            //添加其他参数
            if (otherdata != null)
            {
                // On the error route, the message text is put into otherdata so the callback can
                // build a fallback search link from it. istask is set for this route only.
                if (apitype.Equals("error-solutions"))
                {
                    otherdata["tipcontent"] = tipcontent;
                    requestobj["istask"] = true;
                }
                // otherdata is sent as a JSON string and asked to be echoed with the callback.
                // OpenKnowledgeErrorSolutionsUrl reads it back from the reply's "otherdata"
                // property.
                requestobj["otherdata"] = otherdata.ToJSONString();
                requestobj["iscallbackwithotherdata"] = true;
            }
            //新标签调用联方解决方案不带otherdata但需要设置tipcontent
            else if (apitype.Equals("error-solutions"))
            {
                // Handles a null otherdata on the error route: a fresh object holding only
                // tipcontent is sent, so the callback still receives the message.
                var fstr = new JSONObject();
                fstr["tipcontent"] = tipcontent;
                requestobj["istask"] = true;
                requestobj["otherdata"] = fstr.ToJSONString();
                requestobj["iscallbackwithotherdata"] = true;
            }
            if (view.Context.ClientType == ClientType.silverLight)
            {
                requestobj["ishttpchange"] = false;
            }
            // The form-urlencoded content type is set for every client. Only the data type and
            // script flags below differ by client.
            requestobj["contentType"] = "application/x-www-form-urlencoded";
            // H5 clients ask for the reply as text. silverLight clients use the ajax-script mode
            // and keep ishttpchange off.
            if (view.Context.ClientType == ClientType.MOBILE_H5)
            {
                requestobj["datatype"] = "text";
            }
            else if (view.Context.ClientType == ClientType.silverLight)
            {
                requestobj["ishttpchange"] = false;
                requestobj["isajaxscript"] = true;
            }
            //设置超时时间，默认3秒
            requestobj["timeout"] = 3000;
            // The descriptor goes into a one-element array because RequestInternetHttp takes a
            // batch. This method returns nothing, and results only arrive through eventname.
            var array = new JSONArray();
            array.Add(requestobj);
            Kingdee.BOS.Core.DynamicForm.ViewCommonAction.RequestInternetHttp(view, array, false);
        }

        /// <summary>
        /// 获取联方解决方案的code，根据产品开发给出的逻辑MD5(domain+module+bizentity+formId+param+message)
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="module"></param>
        /// <param name="bizentity"></param>
        /// <param name="formid"></param>
        /// <param name="param"></param>
        /// <param name="tipsnumber"></param>
        /// <returns></returns>
        public static string GetCommunityErrorSolutionsCode(string domain, string module, string bizentity, string formid, string param, string tipsnumber)
        {
            //空值兼容处理
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(domain)) { domain = string.Empty; }
            // Blank parts become empty strings, so they add nothing to the joined text. tipsnumber
            // is not normalised, but string.Format renders a null argument as empty.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(module)) { module = string.Empty; }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(bizentity)) { bizentity = string.Empty; }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formid)) { formid = string.Empty; }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(param)) { param = string.Empty; }
            // The six parts are concatenated with no separator before hashing. For example, domain
            // "A", module "B", three blanks and tipsnumber "7" hash the text "AB7" through
            // MD5ComputeUtil.GetMD5UPString.
            return MD5ComputeUtil.GetMD5UPString(string.Format("{0}{1}{2}{3}{4}{5}", domain, module, bizentity, formid, param, tipsnumber));
        }

        /// <summary>
        /// 打开星空社区的知识库
        /// </summary>
        /// <param name="view"></param>
        /// <param name="objparam"></param>
        /// <param name="authcode">星空社区登录凭证，根据情况models_knowledge_tenant or models_knowledge， 其中服务云场景需要取models_knowledge_tenant</param>
        public static string OpenKnowledgeLink(IDynamicFormView view, JSONObject objparam, string authcode)
        {
            // Both a null objparam and a missing openurl return an empty string with no action
            // queued, so callers can test the result for empty.
            if (objparam == null)
            {
                return string.Empty;
            }
            //请求参数
            //【请求】知识库地址
            var openurl = objparam.GetValue<string>("openurl", "");
            //搜索文本
            var searchtext = objparam.GetValue<string>("searchtext", "");
            //主页面的ID
            var pageid = objparam.GetValue<string>("pageid", "");
            //API类型，默认是全局搜索
            var apitype = objparam.GetValue<string>("apitype", "search");
            //扩展参数
            var extparam = objparam.GetValue<string>("extparam", "");
            //产品实例化编码
            var proInstCode = objparam.GetValue<string>("prod_inst_code", "");
            //tip编码
            var errorcode = objparam.GetValue<string>("tipnumber", "");

            //是否需要客户端的IE自动弹出来
            var isshowweb = objparam.GetValue<bool>("isshowweb", true);
            //帮助所处的页面名称

            var refmodename = objparam.GetValue<string>("refmodename", "");

            if (string.IsNullOrWhiteSpace(openurl))
            {
                //知识库客户端没有传递地址过来的错误
                return string.Empty;
            }
            //帮助平台来源
            var channel_level = string.Format("{0}|{1}|{2}", "示例平台", string.IsNullOrEmpty(view.Context.TenantId) ? "私有云" : "公有云", view.Context.ClientType.ToString());

            // For every apitype except search, a missing page id falls back to the console page so
            // the link carries that page's context. Global search keeps no page context.
            if (string.IsNullOrWhiteSpace(pageid) && apitype != "search")
            {
                //如果有打开页面帮助那么要优先显示与打开页面相关的帮助内容，就需要传递当前页面的参数
                pageid = view.Context.ConsolePageId;
            }

            // If the page does not resolve, form id, title and the three open-parameter ids all
            // become empty strings.
            var tview = string.IsNullOrWhiteSpace(pageid) ? null : view.GetView(pageid);
            //表单元数据ID
            var formId = tview != null ? ViewUtils.GetFormId(tview) : "";
            //表单名称
            var modTitle = tview != null ? tview.GetFormTitle() : "";
            // When the view has no title, the form id is used as the module title.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(modTitle))
            {
                modTitle = formId;
            }
            var subSystemId = tview != null && tview.OpenParameter != null && !string.IsNullOrWhiteSpace(tview.OpenParameter.SubSystemId) ? tview.OpenParameter.SubSystemId : "";
            var consoleDetailId = tview != null && tview.OpenParameter != null && !string.IsNullOrWhiteSpace(tview.OpenParameter.ConsoleDetailId) ? tview.OpenParameter.ConsoleDetailId : "";
            var topClassId = tview != null && tview.OpenParameter != null && !string.IsNullOrWhiteSpace(tview.OpenParameter.TopClassId) ? tview.OpenParameter.TopClassId : "";

            //知识库平台来源要求
            var channel_page_level = ObjectUtils.IsNullOrEmptyOrWhiteSpace(refmodename) ? string.Format("{0}|{1}|{2}", topClassId, subSystemId, modTitle) : refmodename;
            //栏目
            //全局搜索、帮助推荐、帮助列表、错误提示、小黄条选中即搜索、轮播图设置、Banner图设置、特色内容设置、问题搜索框、字段超出显示长度、联方解决方案、 精品推荐
            var channel_cloumn = "帮助";
            // The column label depends on apitype. For search it includes the text, so "invoice"
            // gives "全局搜索|invoice". Unknown apitypes, including error-solutions, keep the generic
            // help label.
            switch (apitype)
            {
                case "search":
                    channel_cloumn = "全局搜索|" + searchtext;
                    break;
                case "msgplat":
                    channel_cloumn = "运营消息";
                    break;
                case "errorhelp":
                    channel_cloumn = "错误提示";
                    break;
                case "onlinetips":
                    channel_cloumn = "在线Tips";
                    break;
                case "kdlbpicset":
                    channel_cloumn = "轮播图片设置";
                    break;
                case "flagship":
                    channel_cloumn = "特性推荐页";
                    break;
                default:
                    break;
            }
            // The final value is pipe-joined: platform, cloud kind and client type, then the page
            // part, then the column. With refmodename "Sales" and apitype errorhelp, it ends in
            // "|Sales|错误提示". Without refmodename the page part adds three pieces: top class,
            // subsystem and title.
            channel_level = string.Format("{0}|{1}|{2}", channel_level, channel_page_level, channel_cloumn);
            //参数追加
            openurl = openurl + (openurl.IndexOf("?") > 0 ? "&" : "?");
            if (!string.IsNullOrWhiteSpace(authcode))
            {
                openurl = openurl + "auth_Code=" + authcode + "&";
            }
            // For search, every literal occurrence of "searchtext" in the URL is replaced by the
            // text. A template such as "…/s?q=searchtext" therefore gets the query filled in, and
            // the token is replaced anywhere it appears.
            if (apitype == "search")
            {
                openurl = openurl.Replace("searchtext", searchtext);
            }
            // channel_level is added only when the caller's URL does not already carry one, so a
            // value supplied by the caller is kept.
            if (openurl.IndexOf("channel_level") < 0)
            {
                openurl = openurl + "channel_level=" + channel_level + "&";
            }
            // uid and proInstCode are always appended last, empty when unset. This final piece has
            // no trailing '&'.
            openurl = openurl + string.Format("uid={0}&proInstCode={1}", view.Context.KDPassportId, proInstCode);

            // With isshowweb false, nothing is queued and the caller receives the finished URL to
            // use itself.
            if (isshowweb)
            {
                var requestobj = new JSONObject();
                requestobj["url"] = openurl;
                requestobj["isencode"] = false;
                view.AddAction("ShowWebURL", requestobj);
            }
            return openurl;
        }

        /// <summary>
        /// 获取到搜索结果，全局搜索的结果格式：id、标题、发布时间、类型、状态、状态文本、链接、图片、摘要
        /// </summary>
        /// <param name="responseData">Json数据字符串</param>
        /// <param name="eventName">执行事件</param>
        /// <param name="isFirstOnly">是否只获取第一条数据</param>
        /// <param name="helpapitype">命中的结果集中帮助关键字</param>
        /// <returns>必须是JSONArray格式</returns>
        public static JSONArray GetResultOfKnowledgeData(string responseData, string eventName, bool isFirstOnly, out string helpapitype)
        {
            // Delegates with an empty search text. Links tagged for the full-search event then get
            // an empty text part in search_action.
            return GetResultOfKnowledgeData(responseData, eventName, isFirstOnly, "", out helpapitype);
        }

        /// <summary>
        /// 获取到搜索结果，全局搜索的结果格式：id、标题、发布时间、类型、状态、状态文本、链接、图片、摘要
        /// </summary>
        /// <param name="responseData"></param>
        /// <param name="eventName"></param>
        /// <param name="searchtext"></param>
        /// <param name="helpapitype">命中的结果集中帮助关键字</param>
        /// <returns>
        /// 0	id	数据项序号
        /// 1	title	数据项标题
        /// 2	createdAt	数据项发布时间文本
        /// 3	type	数据项角标文本
        /// 4	state	数据项状态[1=原创2=精品3=推荐4=置顶5=知识9999=无状态]
        /// 5	stateText	数据项状态文本
        /// 6	url	数据项超链访问
        /// 7	pic	数据项预览图（绝对地址）
        /// 8	summary	调用联方解决方案列表的content字段内容
        /// </returns>
        public static JSONArray GetResultOfKnowledgeData(string responseData, string eventName, bool isFirstOnly, string searchtext, out string helpapitype)
        {
            // helpapitype is set before the try so it has a value even when parsing fails. It ends
            // up holding the type of the last Article, Question, Answer or Course item seen.
            helpapitype = "";
            try
            {
                // An empty response or a missing "content" array yields an empty array, not null.
                // Null is returned only when an exception reaches the catch below, such as
                // malformed JSON.
                var jdata = string.IsNullOrEmpty(responseData) ? null : JObject.Parse(responseData);
                var content = jdata == null ? null : jdata["content"] as JArray;
                var jsonarray = new JSONArray();
                if (content != null)
                {
                    // i is the 1-based row number stored in slot 0. It is also used in
                    // search_action and in the first-only check.
                    int i = 1;
                    // Every element is cast to JObject. If any element is not an object, the whole
                    // call ends in the catch and returns null.
                    foreach (JObject item in content)
                    {
                        // Skipped items leave i unchanged, because the increment sits at the end
                        // of the loop body, so row numbers stay contiguous.
                        if (item == null) { continue; }

                        // The item is converted to the platform JSONObject by serialising and
                        // reparsing it, so the typed GetValue lookups with defaults below can be
                        // used.
                        var obj = JSONObject.Parse(JsonConvert.SerializeObject(item));
                        if (obj == null) { continue; }

                        // Each row is filled by position. The order of Add calls must match the
                        // slot list in the summary, because OpenKnowledgeErrorSolutionsUrl reads
                        // slots 1 and 6 by index.
                        var array = new JSONArray();
                        array.Add(i);
                        var title = obj.GetValue<string>("title", "");
                        var content_text = obj.GetValue<string>("content", "");
                        // A blank title falls back to the item's description. For questions, a
                        // nested title may still replace it below.
                        if (string.IsNullOrWhiteSpace(title))
                        {
                            title = obj.GetValue<string>("description", "");
                        }

                        array.Add(title);
                        var creator = obj.GetValue<JSONObject>("creator", new JSONObject());
                        var creatorname = "";
                        if (creator == null)
                        {
                            //追加兼容一个新字段
                            creator = obj.GetValue<JSONObject>("knowledgeCreator", new JSONObject());
                            if (creator != null)
                            {
                                creatorname = creator.GetValue<string>("realName", "");
                            }
                        }
                        else
                        {
                            creatorname = creator.GetValue<string>("name", "");
                        }
                        if (string.IsNullOrWhiteSpace(creatorname) || creatorname == "null")
                        {
                            creatorname = "";
                        }
                        DateTime createtime;
                        // createdAt is parsed with DateTime.TryParse and written as yyyy-MM-dd
                        // inside the localized "发布于" text. A missing key defaults to "unknow",
                        // which fails to parse, so slot 2 then holds the label with an empty date.
                        if (DateTime.TryParse(obj.GetValue<string>("createdAt", "unknow"), out createtime))
                        {
                            array.Add(string.Format(ResManager.LoadKDString("发布于 {0}", "002014000004512", SubSystemType.form), createtime.ToString("yyyy-MM-dd")));
                        }
                        else
                        {
                            array.Add(string.Format(ResManager.LoadKDString("发布于 {0}", "002014000004512", SubSystemType.form), ""));
                        }

                        //内容部分类型、角标文本、数据项状态
                        //Article对应 文章
                        //Question对应 问答
                        //Answer对应 问答
                        //Course对应 课程
                        var entity_type = obj.GetValue<string>("entity-type", "");
                        // entity-type fills the badge in slot 3 and overwrites helpapitype. Any
                        // other type gets an empty badge and leaves helpapitype as it was.
                        if (entity_type == "Article")
                        {
                            array.Add(ResManager.LoadKDString("文章", "002014030032472", SubSystemType.form));
                            helpapitype = "relatedarticles";
                        }
                        else if (entity_type == "Question" || entity_type == "Answer")
                        {
                            array.Add(ResManager.LoadKDString("问答", "002014030032473", SubSystemType.form));
                            helpapitype = "commonproblem";
                            // Slot 1 was already added, so a nested question title is written into
                            // array[1] directly. The nested description replaces the summary only
                            // when there is no nested title. If the summary is still blank, the
                            // title is used as the summary.
                            var question = obj.GetValue<JSONObject>("question", null);
                            if (question != null && question.ContainsKey("title"))
                            {
                                title = question.GetValue<string>("title", title);
                                array[1] = title;
                            }
                            else if (question != null && question.ContainsKey("description"))
                            {
                                content_text = question.GetValue<string>("description", content_text);
                            }
                            if (string.IsNullOrWhiteSpace(content_text))
                            {
                                content_text = title;
                            }
                        }
                        else if (entity_type == "Course")
                        {
                            array.Add(Kingdee.BOS.Resource.ResManager.LoadKDString("课程", "002014030032474", SubSystemType.form));
                            helpapitype = "course";
                        }
                        else
                        {
                            array.Add("");
                        }

                        // Reads a flag as text. A missing key, "null" in any letter case, or "0"
                        // counts as false, and "1" counts as true. Anything else goes through
                        // bool.TryParse, so "True" is true and "yes" is false.
                        Func<string, bool> strToBool = x =>
                        {
                            var sValue = obj.GetValue<string>(x, "false");
                            if (sValue == null || sValue.ToLowerInvariant() == "null" || sValue == "0") { sValue = "false"; }
                            else if (sValue == "1") { sValue = "true"; }
                            bool retValue = false;
                            if (!bool.TryParse(sValue, out retValue)) { retValue = false; }
                            return retValue;
                        };

                        // The flags are checked in a fixed priority and the first match fills
                        // slots 4 and 5. An item with both isRecommend and isKnowledge set
                        // therefore shows state 2.
                        if (strToBool("isRecommend"))
                        {
                            //精品
                            array.Add(2);
                            array.Add(Kingdee.BOS.Resource.ResManager.LoadKDString("精品", "002014030032475", SubSystemType.form));
                        }
                        else if (strToBool("isOfficial"))
                        {
                            //推荐
                            array.Add(3);
                            array.Add(Kingdee.BOS.Resource.ResManager.LoadKDString("推荐", "002014030032476", SubSystemType.form));
                        }
                        else if (strToBool("isResolved"))
                        {
                            //置顶
                            array.Add(4);
                            array.Add(Kingdee.BOS.Resource.ResManager.LoadKDString("置顶", "002014030032477", SubSystemType.form));
                        }
                        else if (strToBool("isKnowledge"))
                        {
                            //知识
                            array.Add(5);
                            array.Add(Kingdee.BOS.Resource.ResManager.LoadKDString("知识", "002014030032478", SubSystemType.form));
                        }
                        else if (obj.GetValue<int>("articleType", 2) == 0)
                        {
                            //原创
                            array.Add(1);
                            array.Add(Kingdee.BOS.Resource.ResManager.LoadKDString("原创", "002014030032480", SubSystemType.form));
                        }
                        else
                        {
                            //无状态
                            array.Add(9999);
                            array.Add("");
                        }

                        //源数据的链接
                        var entityUrl = obj.GetValue<string>("entityUrl", "");
                        //需要去掉URL上的参数，避免引起攻击
                        var urlIndex = string.IsNullOrWhiteSpace(entityUrl) ? -1 : entityUrl.IndexOf("channel_level");
                        // The marker at position 0 is ignored. Splitting keeps the text before
                        // channel_level and drops its value up to the next '&'.
                        // "a?x=1&channel_level=v&y=2" becomes "a?x=1&y=2", and "a?channel_level=v"
                        // becomes "a?". Text after a second occurrence is dropped.
                        if (urlIndex > 0)
                        {
                            //提取出URL的参数段
                            var strs = entityUrl.Split(new string[] { "channel_level" }, StringSplitOptions.RemoveEmptyEntries);
                            //获取到第二次匹配的参数上的&符合，这是参数的开始识别号，这样的处理方式可以识别到参数的相对位置
                            var paramsIndex = strs[1].IndexOf("&");
                            if (paramsIndex < 0)
                            {
                                //就一个带路径
                                entityUrl = strs[0];
                            }
                            else
                            {
                                //去除部分参数
                                entityUrl = strs[0] + strs[1].Substring(paramsIndex).TrimStart('&');
                            }
                        }
                        //点击记录该条搜索数据
                        if (eventName.Equals("Kingdee.BOS.FullSearch.Search"))
                        {
                            //始终保持和实际的搜索框里面上的文本一致吧
                            var searchactioninfo = string.Format("search_action={0}", searchtext + "|" + ((JArray)content).Count + "|" + "1" + "|" + i);
                            // Only on the full-search event, links are tagged with
                            // text|total|1|row. For text "tax", 12 results and row 3, the tag is
                            // "search_action=tax|12|1|3". Empty links and links that already carry
                            // search_action are left untouched.
                            if (!string.IsNullOrWhiteSpace(entityUrl) && entityUrl.IndexOf("search_action") < 0)
                            {
                                // As elsewhere, a '?' at position 0 is treated as absent, so '?'
                                // is appended in that case.
                                entityUrl += (entityUrl.IndexOf("?") > 0 ? "&" : "?") + searchactioninfo;
                            }
                        }
                        //链接
                        array.Add(string.IsNullOrWhiteSpace(entityUrl) ? "" : entityUrl);
                        //图片
                        array.Add(obj.GetValue<string>("picPath", ""));
                        //摘要使用文章的contnet或者问题的description字段
                        array.Add(content_text);

                        // The row is stored before the first-only check, so isFirstOnly yields
                        // exactly one row: the first non-null item.
                        jsonarray.Add(array);
                        if (isFirstOnly && i == 1)
                        {
                            //只获取第一条搜索结果
                            break;
                        }
                        i++;
                    }
                }
                return jsonarray;
            }
            catch (Exception)
            {
                // Any failure while parsing or building rows discards all rows built so far and
                // returns null.
                return null;
            }
        }

        /// <summary>
        /// 调用联方解决方案重新设计
        /// 1、单击帮助按钮只需要显示一条推荐的联方解决方案链接即可
        /// 2、如果搜索到单条数据那么自动显示联方解决文档内容，占位符替换为0
        /// 3、如果搜索到多条数据，那么显示第一条数据，其他数据才超链显示在联方解决方案链接中
        /// 4、新接口getKnowledgeByProductAndTipsCode的content字段将为单条对象或者空
        /// 5、通用联方解决方案带参的请求参数后续再酌情考虑，这样的话端上交互太复杂了
        /// </summary>
        /// <param name="view"></param>
        /// <param name="jsonstring"></param>
        /// <param name="authcode">星空社区登录凭证，根据情况models_knowledge_tenant or models_knowledge， 其中服务云场景需要取models_knowledge_tenant</param>
        public static void KnowledgeErrorSolutionsRequest(IDynamicFormView view, string jsonstring, string authcode)
        {
            // A null view returns at once. An empty or unparsable jsonstring does nothing, and any
            // exception, including one thrown inside KnowledgeSearch, is swallowed.
            if (view == null) { return; }
            try
            {
                var jsonobj = string.IsNullOrEmpty(jsonstring) ? null : JSONObject.Parse(jsonstring);
                if (jsonobj != null)
                {
                    // Renames the incoming keys to the names KnowledgeSearch reads: biztipsnumber
                    // becomes tipnumber and message becomes tipcontent. apitype, a page size of 10
                    // and the error location are fixed. No otherdata key is set, so
                    // KnowledgeSearch falls back to its default object and puts the message there.
                    var param = new JSONObject();
                    param["pageid"] = jsonobj.GetValue<string>("pageid", "");
                    param["apitype"] = "error-solutions";
                    param["tipnumber"] = jsonobj.GetValue<string>("biztipsnumber", "");
                    param["eventname"] = jsonobj.GetValue<string>("eventname", "Kingdee.BOS.MesTips.ErrorSolutions");
                    param["tipcontent"] = jsonobj.GetValue<string>("message", "");
                    param["extparam"] = jsonobj.GetValue<string>("extparam", "");
                    param["pagesize"] = 10;
                    param["location"] = KnowledgeSearchApiLocation.error.ToString();
                    // The reply later arrives under eventname, with callbackdata and the echoed
                    // otherdata. OpenKnowledgeErrorSolutionsUrl parses exactly that shape.
                    KnowledgeSearch(view, param, authcode);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 打开联方解决方案URL
        /// 根据返回数据情况中的数据结构进行调整
        /// </summary>
        /// <param name="view"></param>
        /// <param name="responseData"></param>
        /// <param name="proInstCode"></param>
        /// <param name="authCode"></param>
        /// <param name="eventname"></param>
        public static void OpenKnowledgeErrorSolutionsUrl(IDynamicFormView view, string responseData, string proInstCode, string authCode, string eventname)
        {
            // Delegates with an empty page reference name.
            OpenKnowledgeErrorSolutionsUrl(view, responseData, proInstCode, authCode, eventname, "");
        }

        /// <summary>
        /// 打开联方解决方案URL
        /// 根据返回数据情况中的数据结构进行调整,
        /// 2020年爆光了接口bug，新接口的map返回是空的，通过ai提供的数据字符串里面的data转需要担心json格式化返回的数据为多级数组类型
        /// </summary>
        /// <param name="view"></param>
        /// <param name="responseData"></param>
        /// <param name="proInstCode"></param>
        /// <param name="authCode"></param>
        /// <param name="eventname"></param>
        /// <param name="pageRefName"></param>
        public static void OpenKnowledgeErrorSolutionsUrl(IDynamicFormView view, string responseData, string proInstCode, string authCode, string eventname, string pageRefName)
        {
            //是帮助弹框的单击操作模式，如果有解决方案直接打开网页空白页，如果无解决方案打开的是错误码指定解决方案查询页面
            var viewopen = view == null || string.IsNullOrWhiteSpace(responseData);

            // url is the address finally shown or reported. hassolution, firsttitle, multi and
            // multiurl are only reported for the searching event at the end.
            var url = "";

            var hassolution = false;
            var firsttitle = "";
            var multi = false;
            var multiurl = "";

            // viewopen is set back to true first, so any exception during parsing leaves the
            // fallback knowledge page as the result.
            if (!viewopen)
            {
                var helpapitype = "";
                try
                {
                    viewopen = true;
                    var jdata = JObject.Parse(responseData);
                    //Text里面最终为返回的数据段，错误信息格式为：{"errcode":999999,"errmsg":"调用知识库文章错误，操作失败"}
                    var callbackdataStr = responseData;
                    var otherdataStr = "";//回调传递过来的额外数据
                    // The reply may be a wrapper holding callbackdata and otherdata strings.
                    // Without callbackdata, the whole response is treated as the service data.
                    if (jdata.Property("callbackdata") != null)
                    {
                        callbackdataStr = jdata.Value<string>("callbackdata");
                    }
                    if (jdata.Property("otherdata") != null)
                    {
                        otherdataStr = jdata.Value<string>("otherdata");
                    }
                    var otherdata = (JSONObject)null;
                    if (!string.IsNullOrEmpty(otherdataStr))
                    {
                        otherdata = JSONObject.Parse(otherdataStr);
                    }
                    // Parsed with the error-solutions event name, so result links get no
                    // search_action tag. isFirstOnly is false so all rows are counted.
                    var jsarray = KnowledgeSearchHelper.GetResultOfKnowledgeData(callbackdataStr, "Kingdee.BOS.MesTips.ErrorSolutions", false, out helpapitype);
                    if (responseData != null && jsarray.Count > 0)
                    {
                        // Slot 6 holds the link and slot 1 the title. A non-blank first link
                        // becomes the url and turns off the fallback page.
                        var firstdata = jsarray[0] as JSONArray;
                        var solutionurl = firstdata == null ? "" : firstdata[6].ToString();
                        firsttitle = firstdata == null ? "" : firstdata[1].ToString();
                        if (!string.IsNullOrWhiteSpace(solutionurl))
                        {
                            var param = new JSONObject();
                            param["openurl"] = solutionurl;
                            param["pageid"] = view.PageId;
                            param["apitype"] = "error-solutions";
                            param["prod_inst_code"] = proInstCode;
                            param["isshowweb"] = false;
                            url = solutionurl;
                            viewopen = false;
                            hassolution = !string.IsNullOrWhiteSpace(url);
                        }
                        //是否获取到多个帮助
                        multi = jsarray.Count > 1;
                    }
                    // When otherdata came back, a community search URL is built from the tip
                    // message with '%' removed. It becomes the url only if no solution link was
                    // found. It always turns off the fallback page, so the fallback is used only
                    // when neither a link nor otherdata exists.
                    if (otherdata != null)
                    {
                        //如果获取不到那么重新打开页面并且通过联方解决方案搜索出来
                        var str = otherdata.GetValue<string>("tipcontent", "");
                        //社区域名加token
                        if (!string.IsNullOrEmpty(authCode))
                        {
                            multiurl = "https://community.example/search?auth_Code=" + authCode + "&searchText=" + str.Replace("%", "") + "&tabName=knowledge";
                        }
                        else
                        {
                            multiurl = "https://community.example/search?searchText=" + str.Replace("%", "") + "&tabName=knowledge";
                        }
                        if (string.IsNullOrWhiteSpace(url))
                        {
                            //如果解决方案为空那么默认设置成搜索的URL
                            url = multiurl;
                        }
                        viewopen = false;
                    }

                }
                catch (Exception)
                {
                }
            }
            // Fallback: the knowledge home page, with an optional auth code and the view's domain,
            // module and bizentity (null ids become empty). multiurl mirrors it so the searching
            // event still gets a link.
            if (viewopen)
            {
                //打开空白页
                url = "https://community.example/knowledge";
                //加入权限字段
                //拼接访问地址
                if (!string.IsNullOrEmpty(authCode))
                {
                    url = "https://community.example/knowledge" + "?auth_Code=" + authCode;
                }
                if (view.OpenParameter != null)
                {
                    url = url + (url.IndexOf("?") > 0 ? "&" : "?") + string.Format("domain={0}&module={1}&bizentity={2}",
                        view.OpenParameter.TopClassId ?? "", view.OpenParameter.SubSystemId ?? "", view.OpenParameter.ConsoleDetailId ?? "");
                }
                multiurl = url;
            }
            var urlobj = new JSONObject();
            urlobj["url"] = url;
            // The searching event gets a SetErrorTipCommunitySolution action carrying the flags
            // for the tip UI. Every other event opens the url directly through ShowWebURL.
            if (eventname == "Kingdee.BOS.MesTips.ErrorSolutionsSearching")
            {
                urlobj["hassolution"] = hassolution;//是否有解决方案，是否为空白页，false代表搜索结果信息
                urlobj["firsttitle"] = firsttitle;//首个结果的标题
                urlobj["hasmulti"] = multi;//是否有多个结果
                urlobj["multiurl"] = multiurl;//多个结果的时候大幅提示的文案链接
                view.AddAction("SetErrorTipCommunitySolution", urlobj);
            }
            else
            {
                urlobj["isencode"] = false;
                view.AddAction("ShowWebURL", urlobj);
            }
        }

        /// <summary>
        /// 跳转到社区指定标签的页面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="pageid"></param>
        /// <param name="authCode"></param>
        /// <param name="flag"></param>
        public static void OpenKnowledgeGuid(IDynamicFormView view, string pageid, string authCode, string flag)
        {
            // The target view is resolved from pageid. When it cannot be found, the link is built
            // from and queued on the calling view.
            var targetView = string.IsNullOrWhiteSpace(pageid) ? null : view.GetView(pageid);
            OpenKnowledgeGuid(targetView ?? view, authCode, flag);
            //返回切换对象
            if (targetView != null && targetView != view)
            {
                // When a different view was the target, the action was added to that view and not
                // to the caller, so the target is passed to SendDynamicFormAction on the calling
                // view.
                view.SendDynamicFormAction(targetView);
            }
        }

        /// <summary>
        /// 跳转到社区指定标签的页面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="authCode"></param>
        /// <param name="flag"></param>
        public static void OpenKnowledgeGuid(IDynamicFormView view, string authCode, string flag)
        {
            // The URL is built in a fixed order: the optional auth code, then the view's domain,
            // module and bizentity, then sort. With no auth code, no open parameter and flag
            // "hot", the result is "<base>?sort=hot".
            var url = "https://community.example/knowledge";
            if (!string.IsNullOrEmpty(authCode))
            {
                url = "https://community.example/knowledge" + "?auth_Code=" + authCode;
            }
            if (view.OpenParameter != null)
            {
                url = url + (url.IndexOf("?") > 0 ? "&" : "?") + string.Format("domain={0}&module={1}&bizentity={2}",
                    view.OpenParameter.TopClassId ?? "", view.OpenParameter.SubSystemId ?? "", view.OpenParameter.ConsoleDetailId ?? "");
            }
            if (!string.IsNullOrWhiteSpace(flag))
            {
                url = url + (url.IndexOf("?") > 0 ? "&" : "?") + "sort=" + flag;
            }
            var urlobj = new JSONObject();
            urlobj["url"] = url;
            urlobj["isencode"] = false;
            view.AddAction("ShowWebURL", urlobj);
        }


        /// <summary>
        /// 业务引导页
        /// </summary>
        /// <param name="view"></param>
        /// <param name="authcode"></param>
        public static void OpenBusinessGuide(IDynamicFormView view, string authcode)
        {
            // A null view returns without queuing anything. Otherwise the guide page is opened,
            // with the auth code when one is given.
            if (view == null) { return; }
            var url = "https://community.example/school/serviceSupport";
            if (!string.IsNullOrEmpty(authcode))
            {
                url = url + "?auth_Code=" + authcode;
            }
            var urlobj = new JSONObject();
            urlobj["url"] = url;
            urlobj["isencode"] = false;
            view.AddAction("ShowWebURL", urlobj);
        }

        /// <summary>
        /// 获取默认的域名信息
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultClubDomain()
        {
            return "https://community.example";
        }

        /// <summary>
        /// 根据解析后的云知识请求的url
        /// 传递Base64编码后的json数据
        /// </summary>
        /// <param name="view"></param>
        /// <param name="objparam"></param>
        /// <param name="authcode"></param>        
        /// <returns></returns>
        public static JSONObject GetCloudKnowledgeData(IDynamicFormView view, JSONObject objparam, string authcode)
        {
            //构造URL
            var requestobj = new JSONObject();
            // Null inputs return an empty object with no url key, so callers must check for url
            // before using the result.
            if (objparam == null || view == null) { return requestobj; }
            //标签
            var label = objparam.GetValue<List<string>>("label", null);
            //主页面的ID                      
            var pageid = objparam.GetValue<string>("pageid", "");
            //产品版本描述
            var productversiondesc = objparam.GetValue<string>("productversiondesc", "");
            //产品信息码
            var productinfoNo = objparam.GetValue<string>("productInfoNo", "");
            //产品实例化编码
            var productinstcode = objparam.GetValue<string>("productinstcode", "");


            //云知识域名
            var clubDomain = KDConfiguration.Current.CloudKnowLedgeUrl;
            // Follows the KnowledgeSearch pattern, but no text, label, type or paging pairs are
            // sent. The label list only decides whether the console page is borrowed.
            var paramstr = string.Empty;
            //标签搜索直接提取当前的条件
            if (string.IsNullOrWhiteSpace(pageid) && label != null)
            {
                //如果有打开页面帮助那么要优先显示与打开页面相关的帮助内容，就需要传递当前页面的参数
                pageid = view.Context.ConsolePageId;
            }

            // An unresolved page leaves all three ids empty. The domain trio below is still sent
            // whenever a page id exists.
            var tview = string.IsNullOrWhiteSpace(pageid) ? null : view.GetView(pageid);
            if (tview != null)
            {
                ViewUtils.GetFormId(tview);
            }
            var subSystemId = tview != null && tview.OpenParameter != null && !string.IsNullOrWhiteSpace(tview.OpenParameter.SubSystemId) ? tview.OpenParameter.SubSystemId : "";
            var consoleDetailId = tview != null && tview.OpenParameter != null && !string.IsNullOrWhiteSpace(tview.OpenParameter.ConsoleDetailId) ? tview.OpenParameter.ConsoleDetailId : "";
            var topClassId = tview != null && tview.OpenParameter != null && !string.IsNullOrWhiteSpace(tview.OpenParameter.TopClassId) ? tview.OpenParameter.TopClassId : "";

            //至此获取到多少参数了，pageid参数不是必传，当前主页面没有part元数据，则可以不传
            if (!string.IsNullOrWhiteSpace(pageid))
            {
                // When a page id is known, domain, module and bizentity are always sent together,
                // each empty when missing.
                if (!string.IsNullOrEmpty(topClassId))
                {
                    paramstr += "&domain=" + topClassId;
                }
                else
                {
                    //需要添加一个空参数
                    paramstr += "&domain=";
                }
                if (!string.IsNullOrEmpty(subSystemId))
                {
                    paramstr += "&module=" + subSystemId;
                }
                else
                {
                    paramstr += "&module=";
                }
                if (!string.IsNullOrWhiteSpace(consoleDetailId))
                {
                    paramstr += "&bizentity=" + consoleDetailId;
                }
                else
                {
                    paramstr += "&bizentity=";
                }
            }
            if (!string.IsNullOrEmpty(authcode))
            {
                paramstr = paramstr + "&authCode=" + authcode;
            }
            if (!string.IsNullOrWhiteSpace(view.Context.KDPassportId))
            {
                paramstr += "&uid=" + view.Context.KDPassportId;
            }
            //添加终端类型
            var terminalStr = view.Context.ClientType.ToString();
            switch (view.Context.ClientType)
            {
                case ClientType.WPF:
                    terminalStr = KnowledgeSearchApiLocation.WPF.ToString();
                    break;
                case ClientType.silverLight:
                    terminalStr = KnowledgeSearchApiLocation.silverLight.ToString();
                    break;
                default:
                    if (view.Context.ClientType == ClientType.MOBILE_H5)
                        terminalStr = KnowledgeSearchApiLocation.H5.ToString();
                    break;
            }
            // Edition, version, info number and instance code are always appended, even when
            // empty, for example "&productinfono=".
            paramstr += "&terminal=" + terminalStr;
            //标准版标识
            paramstr += "&standardedition=" + view.Context.ProductEdition;
            //添加产品版本信息
            paramstr += "&productversiondesc=" + productversiondesc;
            //添加产品信息码
            paramstr += "&productinfono=" + productinfoNo;
            //实例化信息
            paramstr += "&productinstcode=" + productinstcode;
            // Removes the leading '&'. The remaining text is never empty, because terminal and the
            // product pairs are always added.
            var data = paramstr.Substring(1);
            //开始对json数据进行base64编码
            var base64Data = Encoding.UTF8.GetBytes(data);
            var strbase64Data = base64Data.ToBase64();
            requestobj["url"] = clubDomain + (clubDomain.IndexOf("?") >= 0 ? "&" : "?") + strbase64Data;
            //移动端不编码
            if (view.ClientType == ClientType.MOBILE_H5)
            {
                // Only H5 clients get isencode set to false. Other clients leave the key unset.
                requestobj.Put("isencode", false);
            }
            return requestobj;
        }

        /// <summary>
        /// 判断是否启用云帮助中心
        /// </summary>
        /// <returns>ture为启用云帮助中心，否则为原帮助</returns>
        public static bool GetEnableCloudHelpCenter(IDynamicFormView view)
        {
            var url = string.Empty;
            var enableCloudHelpCenter = false; //ab测试帮助中心用标志，默认false（租户本体研发中心）
            // A null view always means the cloud help center is off.
            if (ObjectUtils.IsNullOrEmpty(view))
            {
                return enableCloudHelpCenter;
            }
            //资源要求如下：
            //1、开启了ABTest开关的账套
            //2、只有中文版账套生效
            //当满足以上条件，且配置了云知识地址，那么打开帮助返回使用云知识格式
            if (view.Context.UserLocale.LCID == 2052)
            {
                // All three conditions must hold: the user locale code is 2052, a non-empty cloud
                // address is configured, and the A/B test properties report HelpCenterMode 1. Any
                // miss returns false.
                url = KDConfiguration.Current.CloudKnowLedgeUrl.Trim();
                if (!ObjectUtils.IsNullOrEmpty(url))
                {
                    var abtestConfig = ResourceHolder.Instance.GetABTestProperties(view.Context);
                    if (abtestConfig != null)
                    {
                        enableCloudHelpCenter = abtestConfig.HelpCenterMode == 1;
                    }
                }
            }
            return enableCloudHelpCenter;
        }

        /// <summary>
        /// 获取到客户端的URL
        /// </summary>
        /// <param name="view"></param>
        /// <param name="authcode">根据具体流程取客户端下发的授权码</param>
        /// <param name="apiparam">请求的额外参数，要求传递产品信息码productInfoNo</param>
        /// <returns></returns>
        public static JSONObject GetCloudKnowledgeUrl(IDynamicFormView view, string authcode, JSONObject apiparam)
        {
            var productInfoNo = apiparam.GetValue<string>("productInfoNo", "");
            //优先获取通过OAuth授权码申请的授权码，如果有已经优先使用不需要重新获取了
            if (ObjectUtils.IsNullOrEmpty(authcode))
            {
                // Runs only when no auth code was passed. An access token for this product number
                // and passport id is exchanged through VelvaLiaHelper.GetAuthCode, with the cloud
                // address as refer_url. Any failure leaves authcode empty, and the request is then
                // built without authCode.
                var accessTokenCore = KDProductAccessToken.GetAccesstoken(productInfoNo, view.Context.KDPassportId);
                if (!ObjectUtils.IsNullOrEmpty(accessTokenCore) && accessTokenCore.Successful)
                {
                    var access_token = accessTokenCore.Result.access_token;
                    var request = new AuthCodeRequest()
                    {
                        access_token = access_token,
                        refer_url = KDConfiguration.Current.CloudKnowLedgeUrl
                    };
                    //换取统一授权码AuthCode
                    var authCodeResult = VelvaLiaHelper.GetAuthCode(view.Context, request);
                    if (!ObjectUtils.IsNullOrEmpty(authCodeResult) && authCodeResult.Result != null)
                    {
                        authcode = authCodeResult.Result.data.auth_code;
                    }
                }
            }
            // Repackages the values under the key names GetCloudKnowledgeData reads. pageid is the
            // calling view's own page, so that view's open parameters supply domain, module and
            // bizentity. No labels are passed.
            var data = new JSONObject();
            data["pageid"] = view.PageId;
            data["productversiondesc"] = apiparam.GetValue<string>("productversiondesc", "");
            data["productInfoNo"] = productInfoNo;
            data["productinstcode"] = apiparam.GetValue<string>("productinstcode", "");
            var apiobj = GetCloudKnowledgeData(view, data, authcode);
            return apiobj;
        }
    }
}
