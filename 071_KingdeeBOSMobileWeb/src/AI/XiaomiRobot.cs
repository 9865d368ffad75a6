/*
 * Handles one HTTP POST from a voice assistant and answers it with a JSON to_speak reply.
 * Page_Load fixes UTF-8 and, on a non-postback request, calls InitParameter. InitParameter picks
 * an account set id from the acctid query value or the first active data center for the host,
 * reads the raw body and switches on request.type. Open and close requests get fixed sentences,
 * while an intent goes to IntentProcess. IntentProcess relays the body to Utterance.unit_utterance
 * with the session id kept in Session and can fall back to TuLingRobot.GetInfo. Whatever
 * ReturnMessage holds after the switch is wrapped, written out and the response ended.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.Core;
using Kingdee.BOS.Web.DynamicForm;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace Kingdee.BOS.Mobile.Web.AI
{
    /// <summary>
    /// 机器人对话处理
    /// </summary>
    public class XiaomiRobot : AbstractPage
    {
        /// <summary>
        /// 当前版本
        /// </summary>
        protected string version { get; set; }

        /// <summary>
        /// 返回类型
        /// </summary>
        protected string ReturnType { get; set; }

        /// <summary>
        /// 返回信息
        /// </summary>
        protected string ReturnMessage { get; set; }

        /// <summary>
        /// 当前转入关键词
        /// </summary>
        protected string CurrentKeyword { get; set; }

        /// <summary>
        /// Code page 65001 is UTF-8, matching the Charset set next, so Chinese replies are encoded
        /// consistently.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.Session.CodePage = 65001;
            this.Response.Charset = "utf-8";
            ReturnType = "text";

            // InitParameter only runs when ASP.NET does not flag the request as a postback of this
            // page's own form.
            if (!IsPostBack)
            {
                PageLoad(e);
            }
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="e"></param>
        protected virtual void PageLoad(EventArgs e)
        {
            this.InitParameter();
        }

        /// <summary>
        /// InitParameter() reads the request through this virtual; the default returns the current
        /// page request.
        /// </summary>
        protected virtual HttpRequest GetRequest()
        {
            return this.Request;
        }

        /// <summary>
        /// 获取上下文环境信息
        /// </summary>
        /// <returns></returns>
        protected virtual Context GetAppContext()
        {
            // Any exception while reading base.AppContext is turned into null, so callers must
            // handle a null context.
            Context ctx = null;
            try
            {
                ctx = base.AppContext;
            }
            catch
            {
                ctx = null;
            }
            return ctx;
        }

        /// <summary>
        /// 设置上下文环境信息
        /// </summary>
        /// <param name="ctx"></param>
        protected virtual void SetAppContext(Context ctx)
        {
            // The client IP is stamped on ctx before storing it; any failure, including a null
            // ctx, is swallowed and AppContext is left as it was.
            try
            {
                ctx.IpAddress = System.Web.HttpContext.Current.Request.UserHostAddress;
                base.AppContext = ctx;
            }
            catch
            {
                //NOTHING
            }
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        protected void InitParameter()
        {
            // Parameterless overload that feeds GetRequest() into the main InitParameter.
            InitParameter(GetRequest());
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        protected void InitParameter(HttpRequest req)
        {
            //默认账套
            string sdefacctid = "";
            // A non-empty acctid in the query string takes priority over the data-center lookup.
            string acctid = string.Empty;

            //登陆页面指定账套
            if (!string.IsNullOrEmpty(this.Request.QueryString["acctid"]))
            {
                acctid = this.Request.QueryString["acctid"].ToString();
            }

            if (!string.IsNullOrEmpty(acctid))
            {
                sdefacctid = acctid;
            }
            else
            {
                //默认指定域名下台账套的任意数据中心账套
                List<Kingdee.BOS.DataCenterInfo.DataCenter> dataCenteres = Kingdee.BOS.ServiceHelper.DataCenterService.GetDataCentersFromMCByParam(new Kingdee.BOS.DataCenterInfo.DCListParam(Kingdee.BOS.Context.DataBaseCategory.ActiveDC, null, null, System.Web.HttpContext.Current.Request.Url.Host));
                // The lookup lists active data centers registered for the request host; the first
                // one's Id is taken, or "" when none match. The result only builds the session key
                // used in IntentProcess.
                sdefacctid = dataCenteres.Count > 0 ? dataCenteres.First().Id : "";
            }

            //POST提交过来的参数
            if ("POST".Equals(req.RequestType, StringComparison.OrdinalIgnoreCase))
            {
                #region 初始化机器人
                // The raw body is logged as received, and it is empty when a form-encoded post has
                // no fields.
                string sPostContent = InitPostParameter(req);
                Logger.Info("BOS XiaoMi ", sPostContent);

                // The body is expected to hold version, session.user and request.type; each nested
                // object is reparsed from its string form before use.
                JSONObject jsonobj = KDObjectConverter.DeserializeObject<JSONObject>(sPostContent);
                version = jsonobj["version"].ToString();
                JSONObject jsonsession = KDObjectConverter.DeserializeObject<JSONObject>(jsonobj["session"].ToString());
                JSONObject jsonuser = KDObjectConverter.DeserializeObject<JSONObject>(jsonsession["user"].ToString());
                JSONObject jsonrequest = KDObjectConverter.DeserializeObject<JSONObject>(jsonobj["request"].ToString());
                #endregion

                //根据请求类型进行处理
                switch (jsonrequest["type"].ToString())
                {
                    //打开应用
                    case "0":
                        {
                            ReturnMessage = "好的，已经为您打开金蝶云";
                            break;
                        }
                    //触发意图
                    case "1":
                        {
                            #region 意图交互处理

                            IntentProcess(sdefacctid, sPostContent);
                            #endregion

                            break;
                        }
                    //关闭应用
                    case "2":
                        {
                            ReturnMessage = "好的，正在为您退出金蝶云";
                            break;
                        }
                    default:
                        break;
                }

                // No reply is written when ReturnMessage is blank.
                if (!string.IsNullOrWhiteSpace(ReturnMessage))
                {
                    #region 返回消息格式如下：
                    /*
                    {
                        "version":"1.0",
	                    "is_session_end": false,
                        "response":{
                            "to_speak":{
                                "type": 0,
                                "text": "你好。我收到你的消息啦！"
                            }
                        }
                    }
                    */
                    #endregion

                    JSONObject jSONObject = new JSONObject();
                    // The nested reply echoes the request's version, uses speech type 0, and
                    // always sends is_session_end false so the assistant keeps the session open.
                    JSONObject response = new JSONObject();
                    JSONObject to_speak = new JSONObject();
                    to_speak.Put("type", 0);
                    to_speak.Put("text", ReturnMessage);
                    response.Put("to_speak", to_speak);
                    jSONObject.Put("version", version);
                    jSONObject.Put("is_session_end", false);
                    jSONObject.Put("response", response);
                    string result = jSONObject.ToJSONString();

                    // Clear drops anything already buffered and End stops further page processing,
                    // so the client receives only this JSON.
                    Response.Clear();
                    Response.ContentType = "text/html;charset=utf-8";
                    Response.ContentEncoding = Encoding.GetEncoding("utf-8");
                    Response.Write(result);
                    Response.End();
                }
            }
        }

        /// <summary>
        ///  意图交互处理
        /// </summary>
        private void IntentProcess(string sdefacctid, string sContent)
        {
            #region 获取上下文环境信息,会话ID
            var ctx = System.Web.HttpContext.Current.Session["aicontext" + sdefacctid] as Context;
            // A missing session value becomes "", which unit_utterance sends as an empty
            // session_id.
            string unitsessionid = System.Web.HttpContext.Current.Session["unitsessionid"] == null ? "" : System.Web.HttpContext.Current.Session["unitsessionid"].ToString();
            #endregion

            string sReply = "";
            //!!!!注意!!!!每次调用必须知道上次的会话,若不带上一次的会话,则会新起一次独立会话
            //建议按场景(比如购票,缴费,订餐)拆分可发布到多个Unit技能,或自行进行上下文语义识别逻辑，解决回复正确性和智能性
            //该代码段为调用Unit语义接口
            sReply = Utterance.unit_utterance(sContent, unitsessionid);

            JSONObject unitjson = JSONObject.Parse(sReply);
            // This default stays as the reply when the Unit response contains error_code.
            ReturnMessage = "好的，正在为您查询";
            if (!unitjson.ContainsKey("error_code"))
            {
                JSONObject unitresult = unitjson["result"] as JSONObject;
                // The spoken reply comes from the first action's say field, so action_list must
                // hold at least one object.
                ReturnMessage = (((unitresult["action_list"] as JSONArray)[0] as JSONObject))["say"].ToString();

                var tmpjsonobj = ((unitresult["action_list"] as JSONArray)[0] as JSONObject)["action_type"] as JSONObject;
                var act_type = tmpjsonobj["act_type"].ToString();
                var action_id = tmpjsonobj["action_id"].ToString();
                var success = action_id == "fail_action" ? false : true;

                //入口类型对话意「满足」取到词典中的回复
                switch (act_type)
                {
                    case "satisfy":
                        {
                            //查完余额后就要清空会话ID,以确保下次能开始新的参数抽取，避免是前一次的会话结果
                            System.Web.HttpContext.Current.Session.Remove("unitsessionid");
                            //设置回复信息
                            ReturnMessage = "您好，蓝海机械公司销售一部的销售金额截止到本周有3458000.69元";
                            break;
                        }
                    case "clarify":
                        {
                            if (unitresult != null && unitresult.ContainsKey("session_id"))
                            {
                                //会话ID
                                unitsessionid = unitresult["session_id"].ToString();
                                //记录会话ID
                                System.Web.HttpContext.Current.Session["unitsessionid"] = unitsessionid;
                            }
                            break;
                        }
                    default:
                        {
                            //会话ID
                            if (unitresult != null && unitresult.ContainsKey("session_id"))
                            {
                                unitsessionid = unitresult["session_id"].ToString();
                                //记录会话ID
                                System.Web.HttpContext.Current.Session["unitsessionid"] = unitsessionid;
                            }
                            //如果Unit没有词库，则进行图灵交互
                            JSONObject jsonobj = TuLingRobot.GetInfo(sContent);
                            // The chat reply replaces the Unit say text only when it has a text
                            // key.
                            if (jsonobj.ContainsKey("text"))
                            {
                                ReturnMessage = jsonobj["text"].ToString();
                            }
                            break;
                        }
                }

                // schema.bot_merged_slots must exist. Both branches below set CurrentKeyword to
                // original_word, so afterwards it holds the last slot's word, or stays unchanged
                // when the array is empty.
                var bot_merged_slots = ((unitresult["schema"] as JSONObject)["bot_merged_slots"] as JSONArray);
                string original_word = string.Empty;
                string type = string.Empty;
                for (int i = 0; i < bot_merged_slots.Count; i++)
                {
                    var bot_merged_slot = bot_merged_slots[i] as JSONObject;
                    original_word = bot_merged_slot["original_word"].ToString();
                    type = bot_merged_slot["type"].ToString();
                    //如果走意图匹配——该技能中的top意图，进行关键词提取
                    //如果是搜索关键词
                    //如果是搜索资金账时，需要解析“当前活期”这样的关键词
                    if (type.IndexOf("keyword") > -1)
                    {
                        CurrentKeyword = original_word;
                    }
                    else
                    {
                        CurrentKeyword = original_word;
                    }
                }
            }
        }

        /// <summary>
        /// 获取接收到消息
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        private string InitPostParameter(HttpRequest req)
        {
            var json = new JavaScriptSerializer();
            string sPostContent;
            // For form-encoded posts the first form value is taken as the whole body, and an empty
            // form yields "".
            if ("application/x-www-form-urlencoded".Equals(req.ContentType, StringComparison.OrdinalIgnoreCase))
            {
                if (this.Request.Form == null || this.Request.Form.Count == 0)
                {
                    return "";
                }

                sPostContent = this.Request.Form[0];
            }
            else
            {
                // Other content types read the raw input stream to the end, with encoding detected
                // from a byte-order mark when one is present.
                using (var streamReader = new System.IO.StreamReader(req.InputStream, true))
                {
                    sPostContent = streamReader.ReadToEnd();
                }
            }
            return sPostContent;
        }

        #region 构造文字图片信息
        /// <summary>
        /// 获取包含链接的类型描述信息“百度搜索”(http://baike.baidu.com/item/%E7%99%BE%E5%BA%A6%E5%AE%89%E5%85%A8%E4%B8%AD%E5%BF%83)
        /// </summary>
        /// <param name="tuling"></param>
        /// <returns></returns>
        private string GetCardInfoHtml(JSONObject tuling)
        {
            // The tuling object's text becomes the card body and its url becomes the Read More
            // link target.
            string html = @"<div class='mui-card'>";
            html += "<div class='mui-card-content'>";
            html += "<div class='mui-card-content-inner'>";
            html += tuling["text"];
            html += "</div>";
            html += "</div>";
            html += @"<div class='mui-card-footer'>";
            html += "<a class='mui-card-link' href='" + tuling["url"] + "'>Read More</a>";
            html += "</div>";
            html += "</div>";
            return html;
        }

        /// <summary>
        /// 包含图片的目录信息，用于景点介绍（http://chE.qunar.com/strategy-331/）
        /// </summary>
        /// <param name="tuling"></param>
        /// <returns></returns>
        private string GetMediaListHtml(JSONObject tuling)
        {
            // Returns a fixed two-item media list with relative image paths; no value from tuling
            // is used.
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendLine("<ul class='mui-table-view mui-table-view-chevron'>");
            stringBuilder.AppendLine("  <li class='mui-table-view-cell mui-media'>");
            stringBuilder.AppendLine("     <a class='mui-navigate-right'>");
            stringBuilder.AppendLine("       <img class='mui-media-object mui-pull-left' src='../images/cbd.jpg'>");
            stringBuilder.AppendLine("       <div class='mui-media-body'>");
            stringBuilder.AppendLine("          CBD");
            stringBuilder.AppendLine("          <p class='mui-ellipsis'>烤炉模式的城，到黄昏，如同打翻的调色盘一般.</p>");
            stringBuilder.AppendLine("       </div>");
            stringBuilder.AppendLine("     </a>");
            stringBuilder.AppendLine("  </li>");
            stringBuilder.AppendLine("  <li class='mui-table-view-cell mui-media'>");
            stringBuilder.AppendLine("     <a class='mui-navigate-right' href='javascript:;'>");
            stringBuilder.AppendLine("       <img class='mui-media-object mui-pull-left' src='../images/yuantiao.jpg'>");
            stringBuilder.AppendLine("       <div class='mui-media-body'>");
            stringBuilder.AppendLine("       远眺");
            stringBuilder.AppendLine("       <p class='mui-ellipsis'>静静的看这个世界，最后终于疯了</p>");
            stringBuilder.AppendLine("       </div>");
            stringBuilder.AppendLine("     </a>");
            stringBuilder.AppendLine("  </li>");
            stringBuilder.AppendLine("</ul>");
            return stringBuilder.ToString();
        }
        #endregion
    }
}
