/*
 * Answers one chat message from a mobile or WeChat client: RequestAI receives the text in "info"
 * and the user in "userid", and always replies with a JSON object holding "type" and "text". Apart
 * from a fixed greeting, which returns a menu, it first looks for a pending robot task (status
 * '0') for the current user and OpenID. With no pending task, IntentProcess sends the text to
 * Utterance.unit_utterance and, once a main keyword is satisfied, creates and saves a new task.
 * With a pending task, NoIntentProcess adds the text to that task and runs it again. Both paths
 * call the keyword's worker through AIServiceFactory. The reply is built up in the shared
 * ReturnType and ReturnMessage properties, not in the JSONObject each step returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;

using Kingdee.BOS.Log;


namespace Kingdee.BOS.Mobile.Web.AI
{
    public class AIRobot
    {
        /// <summary>
        /// Set first thing in RequestAI; every query, load, save and service lookup below uses it,
        /// so no other method can run before RequestAI.
        /// </summary>
        Context _context;
        //处理结果 json text method
        protected string ReturnType { get; set; }
        // 返回对应的处理消息
        protected string ReturnMessage { get; set; }
        //当前接收到的关键字
        protected string CurrentKeyword { get; set; }

        //如果是自然语言 主关键字
        protected string MainKeyword { get; set; }
        /// <summary>
        /// 机器人参数类
        /// </summary>
        protected RobotParameter RobotParameter { get; set; }
        /// <summary>
        /// Keyword row chosen by CheckKeyWordByText or CheckKeyWordById. ReplyServiceCall reads its
        /// FService_FServiceClass and FREPLYTEXT columns, and CreateRobotTask copies its fields, so
        /// it must be loaded before either of them runs.
        /// </summary>
        protected DynamicObject dyKeyWord { get; set; }

        /// <summary>
        /// Keyword id of the pending task found by CheckInInter; NoIntentProcess checks again that
        /// this keyword still exists.
        /// </summary>
        protected long lInKeyID { get; set; }

        /// <summary>
        /// Id of the pending task found by CheckInInter; NoIntentProcess reloads that task by this
        /// id.
        /// </summary>
        protected long lInFID { get; set; }
        /// <summary>
        /// Raw FParameter JSON text of the pending task, captured by CheckInInter.
        /// </summary>
        protected string SInParameter { get; set; }
        /// <summary>
        ///如果这个指令后还有指令 返回2
        ///为了适应微信Item菜单一级菜单无法找到的问题，默认传递一级菜单过来实现的功能
        /// </summary>
        protected long lHasChild { get; set; }

        /// <summary>
        /// Copied from the request's "userid". CheckInInter filters pending tasks by it, and
        /// CreateRobotTask stores it on new tasks; an empty value matches tasks saved with
        /// FOpenID=''.
        /// </summary>
        protected string OpenID { get; set; }
        
        /// <summary>
        /// 远程调用入口
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public JSONObject RequestAI(Context context,JSONObject data)
        {            
            _context = context;
            // This local shadows the CurrentKeyword property; the next assignment copies it into
            // the property.
            var CurrentKeyword = data["info"].ToString();
            var userid = data["userid"].ToString();
            OpenID = userid;

            this.CurrentKeyword = CurrentKeyword;

            // A fresh parameter object per request. Content keeps the raw text, which is used in
            // error messages and as the input key added to a pending task.
            this.RobotParameter = new RobotParameter();
            this.RobotParameter.Content = CurrentKeyword;
            // The greeting text, compared ignoring case, returns the menu at once, with no task
            // lookup and no utterance call.
            if (StringUtils.EqualsIgnoreCase(this.CurrentKeyword, "金蝶云小K"))
            {
                return GetAIRobot();
            }
            // Must run before the dispatch: it fills lInFID and lInKeyID, which NoIntentProcess
            // depends on.
            bool bIsInterActive = CheckInInter();

            //非自然会继续进入交互状态
            if (!bIsInterActive)
            {
                // The JSONObject returned here is dropped; only ReturnType and ReturnMessage reach
                // the caller through AIResponse.
                IntentProcess(CurrentKeyword, bIsInterActive);
            }
            else
            {
                NoIntentProcess(CurrentKeyword);
            }
            return AIResponse();
        }
        /// <summary>
        /// Wraps the shared reply state as {"type": ReturnType, "text": ReturnMessage}. ReturnType
        /// is whatever the earlier steps assigned, if anything.
        /// </summary>
        JSONObject AIResponse()
        {
            JSONObject r = new JSONObject();
            r.Put("type", this.ReturnType);
            r.Put("text", this.ReturnMessage);
            return r;
        }

        #region 助理机器人
        /// <summary>
        /// Builds the greeting card as type "json". Each button's display text and value are the
        /// same string, and the serialized card becomes the "text" field.
        /// </summary>
        JSONObject GetAIRobot()
        {
            ReturnType = "json";
            ReturnMessage = "";
            Kingdee.BOS.Core.Robot.RobotMessageTextWithListButton menuButton = new Kingdee.BOS.Core.Robot.RobotMessageTextWithListButton();
            menuButton.text = "Hi， 我是 金蝶云小K！有什么能够帮到你的吗？";
            menuButton.list.Add(new Core.Robot.RobotMessageTextWithValue("开票", "开票"));
            menuButton.list.Add(new Core.Robot.RobotMessageTextWithValue("销售业绩", "销售业绩"));
            menuButton.list.Add(new Core.Robot.RobotMessageTextWithValue("结应收账", "结应收账"));
            menuButton.list.Add(new Core.Robot.RobotMessageTextWithValue("结应付账", "结应付账"));
            menuButton.list.Add(new Core.Robot.RobotMessageTextWithValue("应收账款", "应收账款"));
            menuButton.list.Add(new Core.Robot.RobotMessageTextWithValue("库存", "库存"));
            menuButton.list.Add(new Core.Robot.RobotMessageTextWithValue("销售金额", "销售金额"));
            menuButton.list.Add(new Core.Robot.RobotMessageTextWithValue("销售订单", "销售订单"));

            ReturnMessage = Kingdee.BOS.JSON.KDObjectConverter.SerializeObject(menuButton);

            JSONObject r = new JSONObject();
            r.Put("type", this.ReturnType);
            r.Put("text", this.ReturnMessage);
            return r;

        }

        #endregion

        #region 非自然语言处理
        /// <summary>
        /// Continues a pending task. A Turing reply sets the default message, then the task's
        /// keyword service runs again with the added input. The task is saved so that its new
        /// status and input keys carry over to the next request.
        /// </summary>
        JSONObject NoIntentProcess(string sContent)
        {
            JSONObject jsObject = new JSONObject();
            jsObject.Add("success", false);
            JSONArray inputkeys = new JSONArray();
            jsObject.Add("inputkeys", inputkeys);

            // This Turing text stays as the answer only if the service later returns no message
            // and the keyword has no reply text. A "url" in the result replaces it with the HTML
            // list and sets type html.
            JSONObject tuling = TuLingRobot.GetInfo(sContent);
            if (tuling.ContainsKey("text"))
            {
                ReturnMessage = tuling["text"].ToString();
            }
            if (tuling.ContainsKey("url"))
            {
                string murl = GetMediaListHtml(tuling);
                ReturnMessage = murl;
                ReturnType = "html";
            }

            FormMetadata fmRobotTask = (FormMetadata)MetaDataServiceHelper.Load(_context, "BAS_ROBOTMSGTASK", true);
            DynamicObject dyTask = BusinessDataServiceHelper.LoadSingle(_context, lInFID, fmRobotTask.BusinessInfo, (OQLFilter)null);
            // Parameter holds JSON such as {"inputkeys":[...],"type":"mobile","unitsid":"..."};
            // its inputkeys array is parsed on its own so it can be extended.
            var ddd = KDObjectConverter.DeserializeObject<JSONObject>(((dyTask["Parameter"]).ToString()));
            var lInkeys = KDObjectConverter.DeserializeObject<JSONArray>(ddd["inputkeys"].ToString());
            // Nothing in this method adds to the local inputkeys, so the else branch runs and
            // appends the raw text. Example: ["华东"] plus the new text "北京" gives ["华东","北京"].
            if (inputkeys.Count > 0)
            {
                lInkeys.AddRange(inputkeys);
            }
            else
            {
                //交互状态需要加上主关键字，便于继续下去
                lInkeys.Add(this.RobotParameter.Content);
            }
            ddd.Put("inputkeys", lInkeys);
            // Clears the stored utterance session id on the continued task.
            ddd.Put("unitsid", "");//记录unit sessionid
            dyTask["Parameter"] = ddd.ToJSONString();
            // Reloads dyKeyWord by the pending task's keyword id, which ReplyServiceCall needs. If
            // the keyword is gone, the method returns before the service call and the save, so the
            // task stays at status '0'.
            bool bCheckkey = CheckKeyWordById(lInKeyID);
            if (!bCheckkey)
            {
                // Replaces the text that CheckKeyWordById appended through SendMessage.
                ReturnMessage = "处于交互的任务对应的关键字已经删除，请与系统管理员联系";
                return jsObject;
            }
            // The worker sees the task with its extended inputkeys and sets the task's Status
            // field before the save below.
            Core.Robot.RobotReplyMessage robotMessage = ReplyServiceCall(dyTask);
            if (robotMessage.MessageType == "html" || robotMessage.MessageType == "json")
            {
                ReturnType = robotMessage.MessageType;
            }
            // The save keeps the new Parameter and Status. A status of '0' lets CheckInInter find
            // this task again on the user's next message.
            IOperationResult operationResult = BusinessDataServiceHelper.Save(_context, fmRobotTask.BusinessInfo, new DynamicObject[] { dyTask });
            if (operationResult.IsSuccess)
            {
                var success = operationResult.SuccessDataEnity.FirstOrDefault();
                if (success != null)
                {
                    var id = operationResult.SuccessDataEnity.FirstOrDefault()["Id"];
                }

            }
            return jsObject;
        }
        #endregion

        #region 自然语言处理
        /// <summary>
        /// Natural-language path: sends the text to the utterance service and branches on the first
        /// action's act_type. "satisfy" may create a task, "clarify" keeps the dialog session, and
        /// anything else falls back to the Turing reply.
        /// </summary>
        JSONObject IntentProcess(string sContent, bool checkInIneractive = false)
        {

            JSONObject jsObject = new JSONObject();
            jsObject.Add("success", false);

            JSONArray inputkeys = new JSONArray();
            jsObject.Add("inputkeys", inputkeys);

            // Per-user session id of the utterance dialog, kept in the ASP.NET session; it is
            // empty on a first turn or after a satisfied request.
            var unitsessionid = System.Web.HttpContext.Current.Session["unitsessionid"] == null ? "" : System.Web.HttpContext.Current.Session["unitsessionid"].ToString();
            //调用UtterenceUnity
            string unityOutput = Utterance.unit_utterance(sContent, unitsessionid);
            JSONObject utterance = JSONObject.Parse(unityOutput);
            // Default reply, which stays as the answer when the utterance result contains
            // "error_code".
            ReturnMessage = "好的，正在为您查询";
            if (!utterance.ContainsKey("error_code"))
            {
                jsObject["success"] = true;
                JSONObject robot = utterance["result"] as JSONObject;
                // Only the first entry of action_list is read, for the reply text, the act type
                // and the action id.
                ReturnMessage = ((JSONObject)((JSONArray)robot["action_list"])[0])["say"].ToString();
                var type = ((JSONObject)((JSONArray)robot["action_list"])[0])["action_type"] as JSONObject;
                var actionType = type["act_type"].ToString(); //update dynamic slot
                var actionId = ((JSONObject)((JSONArray)robot["action_list"])[0])["action_id"].ToString();//say  fail_action
                jsObject.Add("actiontype", actionType);
                jsObject.Add("actionid", actionId);
                bool isCorrectKey = false;
                if (actionType == "satisfy")
                {
                   // Each merged slot whose type contains "keyword" sets MainKeyword, and the last
                   // one wins; every other slot's original word goes into inputkeys in order.
                   // Example: slots of types "user_keyword"/"库存" and "user_item"/"螺丝" give
                   // MainKeyword "库存" and inputkeys ["螺丝"].
                   var bot_merged_slots = ((JSONObject)robot["schema"])["bot_merged_slots"] as JSONArray;
                    string _slotrule = string.Empty, _slot = string.Empty;
                    for (int i = 0; i < bot_merged_slots.Count; i++)
                    {
                        var item = bot_merged_slots[i] as JSONObject;
                        _slotrule = item["original_word"].ToString();
                        _slot = item["type"].ToString();
                        if (_slot.IndexOf("keyword") > -1)
                        {
                            MainKeyword = _slotrule;
                        }
                        else
                        {
                            inputkeys.Add(_slotrule);
                        }
                    }
                    // Without a keyword slot, isCorrectKey stays false, so the satisfy branch
                    // below creates no task.
                    if (!string.IsNullOrEmpty(MainKeyword))
                    {
                        isCorrectKey = CheckKeyWordByText(MainKeyword);
                    }
                    else
                    {
                        ReturnMessage = "系统出现问题，Unit场景中配置的关键字和系统不一致请核实";
                        Logger.Info("BOS Robot", " 系统出现问题，Unit场景中配置的关键字和系统不一致请核实");
                    }
                }

                switch (actionType)
                {
                    //相关关键字已经匹配到，可以进行业务处理
                    case "satisfy":
                        // The dialog session is ended on satisfy whether or not the keyword
                        // matched. A task is created only when CheckKeyWordByText found exactly
                        // one keyword row.
                        System.Web.HttpContext.Current.Session.Remove("unitsessionid");
                        if (isCorrectKey)
                        {
                            // Passes the session id that was sent with this utterance, so the new
                            // task records which dialog produced it.
                            CreateRobotTask(unitsessionid, inputkeys);
                        }
                        System.Web.HttpContext.Current.Session["unitsessionid"] = "";
                        break;
                    //交互提问状态
                    case "clarify":
                        // Stores the session id that the service returned, so the next message
                        // continues the same clarifying dialog.
                        if (robot != null && robot.ContainsKey("session_id"))
                        {
                            unitsessionid = robot["session_id"].ToString();
                            System.Web.HttpContext.Current.Session["unitsessionid"] = unitsessionid;
                        }
                        break;
                    //相关关键字未匹配到  进入自由对话模式
                    default:
                        unitsessionid = GetTuLingMessage(sContent, unitsessionid, robot);
                        break;

                }


            }
            return jsObject;

        }

        //调用turingapi库获取到消息
        string GetTuLingMessage(string sContent, string sUnitSessionID, JSONObject json)
        {
            if (json != null && json.ContainsKey("session_id"))
            {
                sUnitSessionID = json["session_id"].ToString();
                System.Web.HttpContext.Current.Session["unitsessionid"] = sUnitSessionID;
            }
            JSONObject tuling = TuLingRobot.GetInfo(sContent);
            if (tuling.ContainsKey("text"))
            {
                ReturnMessage = tuling["text"].ToString();
            }
            if (tuling.ContainsKey("url"))
            {
                string murl = GetMediaListHtml(tuling);
                ReturnMessage = murl;
                ReturnType = "html";
            }
            return sUnitSessionID;
        }
        #endregion


        #region CORE
        /// <summary>
        /// Creates and saves a new task for the keyword matched by CheckKeyWordByText. That method
        /// must already have set dyKeyWord and RobotParameter.ContentID.
        /// </summary>
        private void CreateRobotTask(string sUnitSessionID, JSONArray custSlots)
        {
            FormMetadata fmRobotTask = (FormMetadata)MetaDataServiceHelper.Load(_context, "BAS_ROBOTMSGTASK", true);
            // The query row uses column names such as FKEYWORD, while the reference object uses
            // property names such as KEYWORD, so the values are copied across field by field.
            DynamicObject dyKeyWord = new DynamicObject((fmRobotTask.BusinessInfo.GetField("FKeyWordId") as BaseDataField).RefFormDynamicObjectType);
            dyKeyWord["KEYWORD"] = this.dyKeyWord["FKEYWORD"];
            dyKeyWord["Id"] = this.dyKeyWord["FID"];
            dyKeyWord["ISMAIN"] = this.dyKeyWord["FISMAIN"];
            dyKeyWord["REPLYTEXT"] = this.dyKeyWord["FREPLYTEXT"];

            DynamicObject dyTask = new DynamicObject(fmRobotTask.BusinessInfo.GetDynamicObjectType());
            dyTask["UserId_Id"] = _context.UserId;
            dyTask["KeyWordId_Id"] = this.RobotParameter.ContentID;
            dyTask["KeyWordId"] = dyKeyWord;
            dyTask["ReceiveDatetime"] = DateTime.Now;
            if (!string.IsNullOrEmpty(OpenID))
            {
                dyTask["OpenID" ] = OpenID; //wechat openid
            }
            else
            {
                dyTask["OpenID"] = "";// OpenID wechat openid
            }
            // Starting status; ReplyServiceCall overwrites it with '0', '4' or '2' before the
            // save.
            dyTask["Status"] = '2';
            JSONObject inputKey = new JSONObject();

            JSONArray jsonArray = new JSONArray();
            if (custSlots.Count > 0)
            {
                jsonArray.AddRange(custSlots);
            }

            inputKey.Put("inputkeys", jsonArray );
            inputKey.Put("type", "mobile");
            inputKey.Put("unitsid", sUnitSessionID);//记录unit sessionid

            // Example: slots ["螺丝"] and session "s1" give
            // {"inputkeys":["螺丝"],"type":"mobile","unitsid":"s1"}.
            dyTask["Parameter"] = inputKey.ToJSONString();
            
            //回复消息
            Core.Robot.RobotReplyMessage robotMessage = ReplyServiceCall(dyTask);
            if (robotMessage.MessageType == "html" || robotMessage.MessageType == "json")
            {
                ReturnType = robotMessage.MessageType;
            }
            IOperationResult operationResult = BusinessDataServiceHelper.Save(_context, fmRobotTask.BusinessInfo, new DynamicObject[] { dyTask });
            if (operationResult.IsSuccess)
            {
                var success = operationResult.SuccessDataEnity.FirstOrDefault();
                if (success != null)
                {
                    var id = operationResult.SuccessDataEnity.FirstOrDefault()["Id"];
                }
            }
        }

        /// <summary>
        /// Resolves the keyword's worker by its service class key and runs it on the task. A
        /// non-empty worker message becomes the reply; otherwise the keyword's FREPLYTEXT does, if
        /// set; otherwise ReturnMessage is left as it was.
        /// </summary>
        Core.Robot.RobotReplyMessage ReplyServiceCall(DynamicObject dataObject)
        {

            string sClassKey = dyKeyWord["FService_FServiceClass"].ToString();

            Kingdee.BOS.BusinessEntity.Robot.RobotTask task = new Kingdee.BOS.BusinessEntity.Robot.RobotTask(dataObject);

            var param = AIServiceFactory.GetService(_context, sClassKey);
            Kingdee.BOS.Core.Robot.RobotReplyMessage message1 = param.ExecuteFromCloudHub(_context, task);
            if (!string.IsNullOrEmpty(message1.Message) || !string.IsNullOrEmpty(message1.Message))
            {
                if (!string.IsNullOrEmpty(message1.Message))
                {
                    //conetnt
                    ReturnMessage = message1.Message;
                }
            }
            else
            {
                string rt = dyKeyWord["FREPLYTEXT"] == null ? string.Empty : dyKeyWord["FREPLYTEXT"].ToString();
                if (!string.IsNullOrEmpty(rt))
                {
                    ReturnMessage = rt;

                }
            }

            // Maps the worker result to a task status. IsContinue gives '0', so the task stays
            // pending for follow-up input; TaskType "1" gives '4'; anything else gives '2'.
            if (message1.IsContinue)
            {
                dataObject["Status"] = '0';
            }
            else if (message1.TaskType == "1")
            {
                dataObject["Status"] = '4';
            }
            else
            {
                dataObject["Status"] = '2';

            }
            return message1;
        }

        /// <summary>
        /// 根据自然语言的主关键字，到后台的机器人配置中查找
        /// </summary>
        /// <param name="sKeyWord"></param>
        /// <returns> 只匹配到一条关键字时返回True</returns>
        bool CheckKeyWordByText(string sKeyWord)
        {
            bool bResult = false;
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "BAS_ROBOTKEYWORDBD";
            parameter.SelectItems = SelectorItemInfo.CreateItems("FID", "FKEYWORD", "FISMAIN", "FService", "FREPLYTEXT", "FService.FServiceClass");

            parameter.FilterClauseWihtKey = string.Format("FKEYWORD like '%{0}%'", sKeyWord.Replace("'", "''"));
            DynamicObjectCollection collection = QueryServiceHelper.GetDynamicObjectCollection(_context, parameter);
            if (collection.Count == 1)
            {

                bResult = true;
                this.RobotParameter.ContentID = Convert.ToInt64(collection[0]["FID"]);
                this.dyKeyWord = collection[0];

            }
            else if (collection.Count > 1)
            {
                StringBuilder build = new StringBuilder();
                build.AppendLine("匹配到多条指令，请参照下面指令进一步明确");
                for (int i = 0; i < collection.Count; i++)
                {
                    // Numbered from 1, one keyword per line.
                    build.AppendLine((i + 1) + " " + collection[i]["FKEYWORD"].ToString());
                }
                // Appended after the utterance "say" text already held in ReturnMessage, with no
                // separator.
                SendMessage(build.ToString());
            }
            else
            {
                ReturnMessage = string.Format("无法处理您的指令[{0}]，系统出现问题，Unit场景中配置的关键字和系统不一致请核实", this.RobotParameter.Content); 
            }
            return bResult;
        }
        /// <summary>
        /// Looks up the keyword by id; when rows come back, the first one becomes dyKeyWord and
        /// ContentID.
        /// </summary>
        bool CheckKeyWordById(long fid)
        {
            bool bresult = false;
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "BAS_ROBOTKEYWORDBD";
            parameter.SelectItems = SelectorItemInfo.CreateItems("FID", "FKEYWORD", "FISMAIN", "FService", "FREPLYTEXT", "FService.FServiceClass");
            parameter.FilterClauseWihtKey = string.Format("FID = {0}", fid);
            DynamicObjectCollection collection = QueryServiceHelper.GetDynamicObjectCollection(_context, parameter);
            if (collection.Count > 0)
            {

                bresult = true;
                this.RobotParameter.ContentID = Convert.ToInt64(collection[0]["FID"]);
                this.dyKeyWord = collection[0];
            }
            else
            {
                SendMessage(string.Format("无法处理您的指令[{0}]，历史指令被删除", this.RobotParameter.Content));
            }
            return bresult;
        }
        /// <summary>
        /// Appends to ReturnMessage rather than replacing it; an empty or null message is simply
        /// replaced.
        /// </summary>
        void SendMessage(string sMessage)
        {
            if (string.IsNullOrEmpty(ReturnMessage))
            {
                ReturnMessage = sMessage;
                return;
            }
            ReturnMessage += sMessage;
        }
        //此次请求是否在完结之前的请求
        bool CheckInInter()
        {
            bool bIsInIneractive = false;
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "BAS_ROBOTMSGTASK";
            parameter.SelectItems = SelectorItemInfo.CreateItems("FID", "FStatus", "FUserId", "FKeyWordId", "FKeyWordId.FService", "FParameter");

            if (!string.IsNullOrEmpty(OpenID))
            {
                // The OpenID has its quotes doubled before it goes into the SQL literal; the user
                // id is numeric and is inserted directly.
                parameter.FilterClauseWihtKey = string.Format("FStatus = '0' and FUserId = {0}  and FOpenID='{1}'", _context.UserId.ToString(), OpenID.Replace("'", "''"));
            }
            else
            {
                parameter.FilterClauseWihtKey = string.Format("FStatus = '0' and FUserId = {0}  and FOpenID=''", _context.UserId.ToString());

            }
            DynamicObjectCollection collection = QueryServiceHelper.GetDynamicObjectCollection(_context, parameter);

            FormMetadata fmRobotTask = (FormMetadata)MetaDataServiceHelper.Load(_context, "BAS_ROBOTMSGTASK", true);
            OQLFilter filter = new OQLFilter();
            OQLFilterHeadEntityItem item = new OQLFilterHeadEntityItem();

            item.FilterString = string.Format("FStatus = '0' and FUserId = {0}", _context.UserId.ToString());
            if (!string.IsNullOrEmpty(OpenID))
            {
                item.FilterString += string.Format(" and FOpenID='{0}'", OpenID.Replace("'", "''"));
            }
            else
            {
                item.FilterString += " and FOpenID=''";
            }
            filter.Add(item);
            BusinessDataServiceHelper.Load(_context, "BAS_ROBOTMSGTASK", (List<SelectorItemInfo>)null, filter);
           

            // If several tasks are pending, only the first row returned is continued.
            if (collection.Count > 0)
            {
                lInKeyID = Convert.ToInt64(collection[0]["FKeyWordId"]);
                lInFID = Convert.ToInt64(collection[0]["FID"]);
                SInParameter = collection[0]["FParameter"].ToString();
                bIsInIneractive = true;
            }
            return bIsInIneractive;
        }

        
        /// <summary>
        /// Returns a fixed HTML list of two media items styled with mui table-view classes, used as
        /// the "html" reply whenever Turing returns a url.
        /// </summary>
        string GetMediaListHtml(JSONObject tuling)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("<ul class='mui-table-view mui-table-view-chevron'>");
            
           
            
            sb.AppendLine("  <li class='mui-table-view-cell mui-media'>");
            sb.AppendLine("     <a class='mui-navigate-right'>");
            sb.AppendLine("       <img class='mui-media-object mui-pull-left' src='../images/cbd.jpg'>");
            sb.AppendLine("       <div class='mui-media-body'>");
            sb.AppendLine("          CBD");
            sb.AppendLine("          <p class='mui-ellipsis'>烤炉模式的城，到黄昏，如同打翻的调色盘一般.</p>");
            sb.AppendLine("       </div>");
            sb.AppendLine("     </a>");
            sb.AppendLine("  </li>");
            
            sb.AppendLine("  <li class='mui-table-view-cell mui-media'>");
            sb.AppendLine("     <a class='mui-navigate-right' href='javascript:;'>");
            sb.AppendLine("       <img class='mui-media-object mui-pull-left' src='../images/yuantiao.jpg'>");
            sb.AppendLine("       <div class='mui-media-body'>");
            sb.AppendLine("       远眺");
            sb.AppendLine("       <p class='mui-ellipsis'>静静的看这个世界，最后终于疯了</p>");
            sb.AppendLine("       </div>");
            sb.AppendLine("     </a>");
            sb.AppendLine("  </li>");

            sb.AppendLine("</ul>");
            return sb.ToString();

        }
        #endregion  
              

    }
    
    /// <summary>
    /// Resolves robot task workers from a single static ServicesContainer, which is created once by
    /// the static constructor.
    /// </summary>
    public  class AIServiceFactory
    {
        public static ServicesContainer _mapServer;
        static AIServiceFactory()
        {
            _mapServer = new ServicesContainer();
        }

        /// <summary>
        /// Throws when ctx is null. Otherwise it registers the class key under itself in the shared
        /// container and resolves an IRobotTaskWorker for that key with the context's ServerUrl.
        /// </summary>
        public static Kingdee.BOS.Core.Robot.IRobotTaskWorker GetService(Context ctx, string sClassKey)
        {
            if (ctx == null && ctx == null)
            {
                throw new Exception("{ctx == null}");
            }
            _mapServer.Add(sClassKey, sClassKey);
            Kingdee.BOS.Core.Robot.IRobotTaskWorker intMar = _mapServer.GetService<Kingdee.BOS.Core.Robot.IRobotTaskWorker>(sClassKey, ctx.ServerUrl);
            return intMar;
        }


    }
}
