/*
 * Runs one chatbot turn. DoUnit asks the subclass to parse the user's text, then rejects error
 * codes, an empty result or an empty action list. It acts only on the first action, and only when
 * that action's type equals its satisfy type. It then resolves a keyword, loads that keyword's
 * record, builds and runs a robot task through the configured worker service, and saves the task.
 * UtteranceResult and TaskMetadata are shared state. DoUnit sets UtteranceResult before
 * CreateNewRobotTask reads its slots, and CreateNewRobotTask loads TaskMetadata, which
 * SaveRobotTask needs. So the call order shown in DoUnit must be kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Robot;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Robot;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.AI.Entity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.AI
{
    /// <summary>
    /// The type parameters tie one vendor's result, action, schema and slot types together. A
    /// subclass supplies only GetUtteranceResult.
    /// </summary>
    public abstract class BotUtterance<U, R, M, A, Q, S, P, T>
            where U : Entity.UtteranceResult<R>
            where R : BotResult<A, Q, S>
            where M : RobotReplyMessage
            where A : Entity.Action<P>
            where Q : Entity.QuRes
            where S : Schema<T>
            where P : ActionType
            where T : BotSlot
    {
        protected abstract U GetUtteranceResult(string sContent, string sSessionId);

        protected BotUtterance(Context ctx)
        {
            AppContext = ctx;
        }

        public Context AppContext { get; set; }

        public FormMetadata TaskMetadata { get; set; }

        public U UtteranceResult { get; set; }

        public virtual ResultInfo<M> DoUnit(string sContent, string sSessionId)
        {
            ResultInfo<M> resultInfo = new ResultInfo<M>();
            // 从百度语义获取返回结果。
            UtteranceResult = GetUtteranceResult(sContent, sSessionId);

            // 检查返回结果是否有效
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(UtteranceResult.ErrorCode) && UtteranceResult.ErrorCode != "0")
            {
                // An ErrorCode that is blank or "0" counts as success. Otherwise the message is
                // the code followed directly by ErrorMsg, with no separator.
                return this.SetErrorResultInfo(resultInfo, UtteranceResult.ErrorCode + UtteranceResult.ErrorMsg);
            }

            var result = UtteranceResult.Result;
            if (result == null)
            {
                return this.SetErrorResultInfo(resultInfo, ResManager.LoadKDString("Result为空。", "00210733030036754", SubSystemType.BOS));
            }

            List<A> actArr = result.ActionList;
            if (actArr == null || actArr.Count == 0)
            {
                return this.SetErrorResultInfo(resultInfo, ResManager.LoadKDString("ActionList为空。", "00210733030036755", SubSystemType.BOS));
            }

            // 匹配关键字
            string keyword = string.Empty;
            // Only the first action is used; any later actions are ignored.
            A action = actArr[0];
            #region 执行action

            // When the types differ, the whole block is skipped. DoUnit then returns the fresh
            // ResultInfo with no Result and no Message.
            if (StringUtils.EqualsIgnoreCase(action.ActionType.ActType, action.ActionType.SatisfyActType))
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(action.MainExe))
                {
                    // MainExe takes precedence. The merged slots are consulted only when MainExe
                    // is blank.
                    keyword = action.MainExe;
                }
                else
                {
                    if (result.Schema == null)
                    {
                        return this.SetErrorResultInfo(resultInfo, ResManager.LoadKDString("Schema为空。", "00210733030036756", SubSystemType.BOS));
                    }
                    else if (result.Schema.BotMergedSlots == null)
                    {
                        return this.SetErrorResultInfo(resultInfo, ResManager.LoadKDString("Schema.BotMergedSlots为空。", "00210733030036757", SubSystemType.BOS));
                    }
                    else
                    {
                        // Falls back to the first merged slot whose type contains "keyword"; its
                        // original word becomes the keyword.
                        var t = result.Schema.BotMergedSlots.Where(slot => slot.SlotType.IndexOf("keyword") > -1).FirstOrDefault();
                        if (t != null)
                        {
                            keyword = t.OriginalWord;
                        }
                    }
                }

                // Reached when MainExe is blank and either no slot type contains "keyword" or that
                // slot's OriginalWord is blank.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyword))
                {
                    return this.SetErrorResultInfo(resultInfo, ResManager.LoadKDString("系统出现问题，Unit场景中配置的关键字和系统不一致请核实。", "00210733030036758", SubSystemType.BOS));
                }

                // This succeeds only when exactly one keyword record matches. Zero or several
                // matches fail with no message set by QueryKeyWordByText.
                var kwResultInfo = QueryKeyWordByText(keyword);
                if (!kwResultInfo.Successful)
                {
                    return this.SetErrorResultInfo(resultInfo, kwResultInfo.Message);
                }

                // Must run before SaveRobotTask, because it is what loads TaskMetadata.
                var taskObj = CreateNewRobotTask(kwResultInfo.Result);

                // 创建并执行Task
                resultInfo = DoRobotTask(new RobotTask(taskObj), kwResultInfo.Result);

                // 保存任务，返回执行结果

                var saveRsultInfo = this.SaveRobotTask(taskObj);
                // The task is saved even when DoRobotTask failed. A save failure marks the whole
                // result unsuccessful and appends its message to any existing one.
                if (!saveRsultInfo.Successful)
                {
                    resultInfo.Successful = false;
                    resultInfo.Message += saveRsultInfo.Message;
                }
            }

            #endregion
            return resultInfo;
        }

        /// <summary>
        /// Mutates the passed instance and returns it, so callers can return the call directly.
        /// </summary>
        protected ResultInfo<M> SetErrorResultInfo(ResultInfo<M> resultInfo, string errorMsg)
        {
            resultInfo.Successful = false;
            resultInfo.Message = errorMsg;
            return resultInfo;
        }

        /// <summary>
        /// Builds an unsaved task object. The keyword row's query columns (FKEYWORD, FID, ...) are
        /// copied onto a reference object under its property names, and that object's Id is also
        /// written to KeyWordId_Id.
        /// </summary>
        protected virtual DynamicObject CreateNewRobotTask(DynamicObject keyWord)
        {
            Context ctx = this.AppContext;
            // 创建并执行Task
            if (this.TaskMetadata == null)
            {
                // Loaded once and cached on this instance. SaveRobotTask reuses it.
                this.TaskMetadata = MetaDataServiceHelper.Load(ctx, "BAS_ROBOTMSGTASK", true) as FormMetadata;
            }

            DynamicObject taskKeyWord = new DynamicObject((this.TaskMetadata.BusinessInfo.GetField("FKeyWordId") as BaseDataField).RefFormDynamicObjectType);
            taskKeyWord["KEYWORD"] = keyWord["FKEYWORD"];
            taskKeyWord["Id"] = keyWord["FID"];
            taskKeyWord["ISMAIN"] = keyWord["FISMAIN"];
            taskKeyWord["REPLYTEXT"] = keyWord["FREPLYTEXT"];

            DynamicObject taskObj = new DynamicObject(this.TaskMetadata.BusinessInfo.GetDynamicObjectType());
            taskObj["UserId_Id"] = ctx.UserId;
            taskObj["KeyWordId_Id"] = taskKeyWord["Id"];
            taskObj["KeyWordId"] = taskKeyWord;
            
            taskObj["ReceiveDatetime"] = DateTime.Now;//机器人接收到的用户消息日期
            // With no light-app context, or with an empty openid, OpenID is stored as an empty
            // string.
            if (ctx.LightApp != null && !string.IsNullOrEmpty(ctx.LightApp.openid))
            {
                taskObj["OpenID"] = ctx.LightApp.openid;
            }
            else
            {
                taskObj["OpenID"] = "";
            }
            taskObj["Status"] = '2';
            @JSONObject jo;
            @JSONArray ja;
            // Parameter is set only when there is at least one merged slot. Slots whose
            // OriginalWord values are "sales" and "order" give inputkeys ["sales","order"],
            // together with the client type, the UNIT session id and the raw slot JSON.
            if (this.UtteranceResult.Result != null && this.UtteranceResult.Result.Schema != null && this.UtteranceResult.Result.Schema.BotMergedSlots != null
                && this.UtteranceResult.Result.Schema.BotMergedSlots.Count > 0)
            {
                jo = new JSONObject();
                ja = new JSONArray();
                for (int i = 0; i < this.UtteranceResult.Result.Schema.BotMergedSlots.Count; i++)
                {
                    ja.Add((this.UtteranceResult.Result.Schema.BotMergedSlots[i]).OriginalWord);
                }
                jo.Put("inputkeys", ja);
                jo.Put("type", AppContext.ClientType.ToString());// 上下文本中有
                jo.Put("unitsid", this.UtteranceResult.Result.SessionId);
                jo.Put("bostslots", this.UtteranceResult.Result.Schema.JsonSlots);
                taskObj["Parameter"] = jo.ToJSONString();
            }
            return taskObj;
        }

        /// <summary>
        /// Never throws. Both a failed save result and an exception give Successful false. The
        /// exception case uses the exception's message, including the case where TaskMetadata is
        /// still null.
        /// </summary>
        protected virtual ResultInfo<M> SaveRobotTask(DynamicObject taskObj)
        {
            ResultInfo<M> resultInfo = new ResultInfo<M>();
            resultInfo.Successful = false;
            try
            {
                IOperationResult saveResult
                   = BusinessDataServiceHelper.Save(this.AppContext, this.TaskMetadata.BusinessInfo, new DynamicObject[] { taskObj });
                resultInfo.Successful = saveResult.IsSuccess;
                if (!saveResult.IsSuccess)
                {
                    resultInfo.Message = ResManager.LoadKDString("机器人任务保存出错。", "00210733030036759", SubSystemType.BOS);
                }
                return resultInfo;
            }
            catch (Exception ex)
            {
                resultInfo.Message = ex.Message;
                return resultInfo;
            }
        }

        protected virtual ResultInfo<M> DoRobotTask(RobotTask task, DynamicObject keyWord)
        {
            ResultInfo<M> resultInfo = new ResultInfo<M>();
            resultInfo.Successful = false;
            // The "FService.FServiceClass" column selected in QueryKeyWordByText is read back
            // under this underscore-joined name.
            string serviceClass = keyWord["FService_FServiceClass"].ToString();
            // 获取组件服务实现
            IRobotTaskWorker robotTaskWorker = AIServiceFactory.GetService(this.AppContext, serviceClass);
            if (robotTaskWorker == null)
            {
                resultInfo.Message = string.Format(ResManager.LoadKDString("指令[{0}]对应的服务[{1}]无效，可能组件不存在或配置错误。", "00210733030036752", SubSystemType.BOS), keyWord["FKEYWORD"].ToString(), serviceClass);
                return resultInfo;
            }
            // 执行组件服务获得处理结果
            var replyMessage = robotTaskWorker.ExecuteFromCloudHub(this.AppContext, task);
            // The cast throws InvalidCastException if the worker's reply is not an M. Nothing here
            // catches it.
            resultInfo.Result = (M)replyMessage;
            resultInfo.Successful = true;

            return resultInfo;
        }

        protected virtual ResultInfo<DynamicObject> QueryKeyWordByText(string sKeyWord)
        {
            ResultInfo<DynamicObject> resultInfo = new ResultInfo<DynamicObject>();
            QueryBuilderParemeter paramter = new QueryBuilderParemeter();
            paramter.FormId = "BAS_ROBOTKEYWORDBD";
            paramter.SelectItems =
                SelectorItemInfo.CreateItems(
                    "FID",
                    "FKEYWORD",
                    "FISMAIN",
                    "FService",
                    "FREPLYTEXT",
                    "FService.FServiceClass");
            // Single quotes are doubled for the SQL literal, so O'Neil becomes FKEYWORD='O''Neil'.
            // A null keyword becomes ''.
            paramter.FilterClauseWihtKey = string.Format("FKEYWORD='{0}'", (sKeyWord ?? string.Empty).Replace("'", "''"));
            var robotKeyWordObjs
                = QueryServiceHelper.GetDynamicObjectCollection(this.AppContext, paramter);

            if (robotKeyWordObjs.Count == 1)
            {
                resultInfo.Successful = true;
                resultInfo.Result = robotKeyWordObjs[0];
                return resultInfo;
            }
            else
            {
                return resultInfo;
            }
        }
    }

    [Serializable]
    public class RobotParameter {
        /// <summary>
        /// 机器人发生的消息
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 订阅者发送的消息id
        /// </summary>
        public long ContentID { get; set; }

    }
}
