/*
 * Provides message-template lookups and a check run before templates are deleted or forbidden.
 * Each lookup method gets an IMessageTemplateService from ServiceFactory, forwards the call and
 * closes the service in a finally block. GetMessageSettings walks the supplied templates and
 * records a failed OperateResult for any whose audit status or system-preset flag blocks the
 * action, while also building a quoted id list. When reference checking is on, it passes that list
 * to CheckMsgSetting and CheckWarnSolution, which load the message settings and warning solutions
 * that use those templates. The shared messageIds list holds templates already rejected, so the
 * reference checks skip them, and every failure goes into one result list through
 * AddMsTemplateValdateResult.
 */
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Linq;
using Kingdee.BOS.BusinessEntity;
using System.Text;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
    /// <summary>
    /// 消息模板服务管理类
    /// </summary>
    public class MessageTemplateServiceHelper
    {
        #region 消息模板
        /// <summary>
        /// 获取消息模板
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mssageTempleateId">消息模板Id</param>
        /// <returns></returns>
        public static MessageTemplateInfo GetMessageTemplateInfo(Context ctx, string mssageTempleateId)
        {
            // Looks a template up by its id string; the overload below takes a template that is
            // already loaded.
            IMessageTemplateService service = ServiceFactory.GetService<IMessageTemplateService>(ctx);
            try
            {
                return service.GetMessageTemplateInfo(ctx, mssageTempleateId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据单据数据和消息模板里的变量签名，重新签名生成新的消息模板
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageTemplateInfo">消息模板</param>
        /// <param name="objData">单据数据</param>
        /// <returns></returns>
        public static MessageTemplateInfo GetMessageTemplateInfo(Context ctx, MessageTemplateInfo messageTemplateInfo, DynamicObject  objData)
        {
            // Nothing is looked up by id here: the given template and the bill's DynamicObject
            // both go to the service, and the caller uses the MessageTemplateInfo it returns.
            IMessageTemplateService service = ServiceFactory.GetService<IMessageTemplateService>(ctx);
            try
            {
                return service.GetMessageTemplateInfo(ctx, messageTemplateInfo,objData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取指定消息渠道的消息模板
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mssageTempleateId">消息模板Id</param>
        /// <param name="msgChannel">消息渠道</param>
        /// <returns></returns>
        public static MessageTemplateChannelInfo GetMessageTemplateChannelInfo(Context ctx, string mssageTempleateId, int msgChannel)
        {
            IMessageTemplateService service = ServiceFactory.GetService<IMessageTemplateService>(ctx);
            try
            {
                return service.GetMessageTemplateChannelInfo(ctx, mssageTempleateId, msgChannel);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取指定消息渠道的集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mssageTempleateId">消息模板Id</param>
        /// <param name="msgChannels">消息渠道</param>
        /// <returns></returns>
        public List<MessageTemplateChannelInfo> GetMessageTemplateChannelInfos(Context ctx, string mssageTempleateId, int[] msgChannels) 
        {
            // This is an instance method, unlike the static members, so callers need a
            // MessageTemplateServiceHelper object; the channel codes are sent as one request.
            IMessageTemplateService service = ServiceFactory.GetService<IMessageTemplateService>(ctx);
            try
            {
                return service.GetMessageTemplateChannelInfos(ctx, mssageTempleateId, msgChannels);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取全部消息渠道的集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mssageTempleateId">消息模板Id</param>
        /// <returns></returns>
        public List<MessageTemplateChannelInfo> GetAllMessageTemplateChannelInfos(Context ctx, string mssageTempleateId)
        {
            // Also an instance method; it asks for every channel of the template, with no channel
            // filter.
            IMessageTemplateService service = ServiceFactory.GetService<IMessageTemplateService>(ctx);
            try
            {
                return service.GetAllMessageTemplateChannelInfos(ctx, mssageTempleateId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取引用的消息配置
        /// </summary>
        /// <param name="ctx">上下文</param>
		/// <param name="msgTemplateList">(消息模板id,消息模板标题，消息模板大审核状态，消息模板是否系统预置)</param>
        /// <param name="doAction">操作类型</param>
        /// <param name="checkAuditStatus">是否校验状态</param>
        /// <param name="checkSysPresetStatus">是否校验系统预置</param>
        /// <param name="checkQuoteStatus">是否校验引用状态</param>
        /// <returns>校验消息配置类型</returns>
        public static List<OperateResult> GetMessageSettings(Context ctx, List<Tuple<string,string,string,string>> msgTemplateList, string doAction, bool checkAuditStatus,bool checkSysPresetStatus,bool checkQuoteStatus)
        {
            // Every OperateResult built in this method and its checks has SuccessStatus false, so
            // the list holds only failures, and an empty list means nothing blocked the action.
            List<OperateResult> results = new List<OperateResult>();
            if (msgTemplateList == null || msgTemplateList.Count <= 0)
            {
                // Null or empty input returns before any query, so the reference checks never
                // build an empty IN list.
                return results;
            }

            // Holds ids rejected for status or preset reasons; the reference checks skip ids found
            // here, so such a template gets no further reference message.
            List<string> messageIds = new List<string>();
            // rowIndex is passed by value and never reassigned in this method, so it is still 0
            // when the reference checks use it as RowIndex.
            int rowIndex = 0;
            int index = 0;
            // Collects every id as a SQL literal list for the IN clauses of both reference checks;
            // for example, ids A'1 and B2 give 'A''1','B2'.
            StringBuilder idBuilder = new StringBuilder();

            foreach (var info in msgTemplateList)
            {
                string messageId = info.Item1;
                string name = info.Item2;
                string auditStatus = info.Item3;
                string sysPreset = info.Item4;
                // Single quotes are doubled so an id cannot end its literal early, and a null id
                // becomes ''.
                idBuilder.AppendFormat("'{0}'", (messageId ?? string.Empty).Replace("'", "''"));
                // A comma follows every id except the last, so the list never ends with a
                // separator.
                if (index != msgTemplateList.Count - 1)
                {
                    idBuilder.Append(",");
                }
                // index is incremented before it is used, so RowIndex is 1-based: the first
                // template gets 1 and the third gets 3.
                ++index;
                OperateResult result = new OperateResult()
                {
                    PKValue = messageId,
                    RowIndex = index,
                    Name = string.Format(ResManager.LoadKDString("消息模板{0}", "00215225030039684", SubSystemType.BASE), name),
                    SuccessStatus = false,
                    MessageType = MessageType.Normal
                };
                // Item3 is upper-cased for every template, even when checkAuditStatus is off, so
                // it must not be null; after this, 'b' matches as B.
                string tempAuditStatus = auditStatus.ToUpperInvariant();
                if (checkAuditStatus)
                {
                    // doAction is compared exactly, so only upper-case DELETE and FORBID trigger
                    // these rules.
                    if(doAction == "DELETE")
                    {
                        // For delete, the messages report status B as under audit and C as already
                        // audited; any other status passes this check.
                        if (tempAuditStatus == "B" || tempAuditStatus == "C")
                        {
                            switch (tempAuditStatus)
                            {
                                case "B":
                                    result.Message = string.Format(ResManager.LoadKDString("消息模板{0}是审核中数据，不允许删除！", "00215225030041053", SubSystemType.BASE), name);
                                    break;
                                case "C":
                                    result.Message = string.Format(ResManager.LoadKDString("消息模板{0}是已审核数据，不允许删除！", "00215225030039686", SubSystemType.BASE), name);
                                    break;
                            }
                            // Recording the id makes the reference checks skip this template, and
                            // continue skips the preset check, so this loop gives each template at
                            // most one result.
                            messageIds.Add(result.PKValue.ToString());
                            AddMsTemplateValdateResult(result, results, rowIndex, messageIds);
                            continue;
                        }
                    }
                    else if(doAction == "FORBID")
                    {
                        // For forbid, only C blocks the action; a template in status B passes this
                        // check.
                        if (tempAuditStatus == "C")
                        {
                            result.Message = string.Format(ResManager.LoadKDString("消息模板{0}是已审核数据，不允许禁用！", "00215225030039686", SubSystemType.BASE), name);
                            messageIds.Add(result.PKValue.ToString());
                            AddMsTemplateValdateResult(result, results, rowIndex, messageIds);
                            continue;
                        }
                    }
                }
                if (checkSysPresetStatus)
                {
                    // Item4 is upper-cased, so True, TRUE and true all mark a preset template; it
                    // must not be null while this check is on.
                    string tempSysPreset = sysPreset.ToUpperInvariant();
                    if(tempSysPreset == "TRUE")
                    {
                        // Only DELETE gets a message here; for any other action a preset template
                        // is still added as failed with its id recorded, but with no message text.
                        if(doAction == "DELETE")
                        {
                            result.Message = string.Format(ResManager.LoadKDString("消息模板{0}是系统预置的数据，不允许删除！", "00215225030039687", SubSystemType.BASE), name);
                        }
                        messageIds.Add(result.PKValue.ToString());
                        AddMsTemplateValdateResult(result, results, rowIndex, messageIds);
                    }
                }
            }
            // With reference checking off, only the status and preset results are returned and no
            // data is loaded.
            if (!checkQuoteStatus)
            {
                return results;
            }
            // Both checks append to the same results list and read the same messageIds, which
            // neither of them extends, so a template used by both a message setting and a warning
            // solution gets one result from each.
            CheckMsgSetting(ctx, idBuilder, msgTemplateList,messageIds,results,doAction,rowIndex);
            CheckWarnSolution(ctx, idBuilder, msgTemplateList,messageIds,results,doAction,rowIndex);
            return results;
        }

        /// <summary>
        /// 校验消息配置
        /// </summary>
        /// <param name="idBuilder">消息模板Id</param>
        /// <param name="ctx">上下文</param>
        /// <param name="messageIds">消息模板id集合</param>
        /// <param name="resultList">校验结果</param>
        /// <param name="doAction">操作类型</param>
        /// <param name="rowIndex">索引</param>
        private static List<OperateResult> CheckMsgSetting(Context ctx,StringBuilder idBuilder, List<Tuple<string,string,string,string>> msgTemplateList,List<string> messageIds, List<OperateResult> resultList, string doAction, int rowIndex)
        {
            FormMetadata formMetadata = FormMetaDataCache.GetCachedFormMetaData(ctx, "BAS_MsgSetting");
            BusinessInfo boInfo = formMetadata.BusinessInfo;
            // The quoted list becomes FMSGMODELID in('A','B'), which selects every message setting
            // whose template is in the batch.
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(string.Format("FMSGMODELID in({0})", idBuilder.ToString()));
            DynamicObject[] objs = BusinessDataServiceHelper.Load(ctx, boInfo, null, filter);
            if (objs == null || objs.Length <= 0)
            {
                return resultList;
            }
            foreach (var obj in objs)
            {
                string messageNumber = Convert.ToString(obj["FMsgNumber"]);
                string msgTemplateId = Convert.ToString(obj["FMsgModelId_Id"]);

                // Maps the setting back to its input tuple by an exact id match to get the display
                // name; a setting whose template id is not in the input is skipped.
                var templateInfo = msgTemplateList.FirstOrDefault(a => a.Item1 == msgTemplateId);
                if (templateInfo != null)
                {
                var msgName = Convert.ToString(templateInfo.Item2);

                OperateResult result = new OperateResult()
                {
                    PKValue = msgTemplateId,
                    RowIndex = rowIndex,
                    Name = string.Format(ResManager.LoadKDString("消息模板{0}", "00215225030039684", SubSystemType.BASE), msgName),
                    SuccessStatus = false,
                    MessageType = MessageType.Normal
                };
                // An action other than DELETE or FORBID leaves Message unset, but the failed
                // result is still added.
                switch (doAction)
                {
                    case "DELETE":
                        result.Message = string.Format(ResManager.LoadKDString("消息模板{0}正在被消息配置引用，不允许删除！消息配置编码：{1}", "00215225030039688", SubSystemType.BASE), msgName, messageNumber);
                        break;
                    case "FORBID":
                        result.Message = string.Format(ResManager.LoadKDString("消息模板{0}正在被消息配置引用，不允许禁用！消息配置编码：{1}", "00215225030039689", SubSystemType.BASE), msgName, messageNumber);
                        break;
                }
                // FirstOrDefault gives null for an id not seen before, which IsNullOrWhiteSpace
                // treats as absent; one result is added for each referencing setting, so a
                // template used by two settings gets two.
                var x = messageIds.FirstOrDefault(a => a.Equals(msgTemplateId));
                if(string.IsNullOrWhiteSpace(x))
                {
                    AddMsTemplateValdateResult(result, resultList, rowIndex, messageIds);
                }
                }
            }
            return resultList;
        }

        /// <summary>
        /// 校验预警方案
        /// </summary>
        /// <param name="idBuilder">消息模板Id</param>
        /// <param name="ctx">上下文</param>
        /// <param name="messageIds">消息模板id集合</param>
        /// <param name="resultList">校验结果</param>
        /// <param name="doAction">操作类型</param>
        /// <param name="rowIndex">索引</param>
        private static List<OperateResult> CheckWarnSolution(Context ctx, StringBuilder idBuilder, IList<Tuple<string,string,string,string>> msgTemplateList,List<string> messageIds, List<OperateResult> resultList, string doAction, int rowIndex)
        {
            // Follows the same pattern as CheckMsgSetting, but for warning solutions, whose
            // template ids sit in the rule entry rows and not in the header.
            FormMetadata formMetadata = FormMetaDataCache.GetCachedFormMetaData(ctx, "BAS_RTWARNSOLUTION");
            BusinessInfo boInfo = formMetadata.BusinessInfo;

            // Builds FID in( select ... inner join ... and t_1.FMSGTEMPLATEID in('A','B') ), so
            // the join condition limits rows to rules that use a batch template, and the header
            // filter keeps only those solutions.
            StringBuilder builder = new StringBuilder("FID in");
            builder.AppendLine("(");
            builder.AppendLine("select  t_0.fid from T_BAS_RTIMEWARNSOLUTION t_0  inner join T_BAS_RTWARNSLRULE t_1 on t_0.FID=t_1.FID ");
            builder.AppendFormat("and t_1.FMSGTEMPLATEID in({0}) ", idBuilder.ToString());
            builder.AppendLine(")");
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(builder.ToString());
            DynamicObject[] objs = BusinessDataServiceHelper.Load(ctx, boInfo, null, filter);
            if (objs == null || objs.Length <= 0)
            {
                return resultList;
            }
            foreach (var obj in objs)
            {
                string billNo = Convert.ToString(obj["FBillNo"]);
                string msgTemplateId = "";
                string msgName = "";
                // Scans the loaded solution's RTWarnRule entries for the first rule whose template
                // is in the input, and uses that rule's id and name in the message.
                DynamicObjectCollection subEntity = (DynamicObjectCollection)obj["RTWarnRule"];
                foreach (var sub in subEntity)
                {
                    var msgTemplateId0 = Convert.ToString(sub["FMSGTEMPLATEID_Id"]);
                    var msgTemplateInfo = msgTemplateList.FirstOrDefault(a => a.Item1 == msgTemplateId0);
                    if (msgTemplateInfo != null)
                    {
                        // Only the first matching rule counts, so a solution that uses two batch
                        // templates reports just one of them.
                        msgTemplateId = msgTemplateId0;
                        msgName = msgTemplateInfo.Item2;
                        break;
                    }
                }
                // If no rule matched, msgTemplateId and msgName are still empty, and the result is
                // built with those empty values.
                OperateResult result = new OperateResult()
                {
                    PKValue = msgTemplateId,
                    RowIndex = rowIndex,
                    Name = string.Format(ResManager.LoadKDString("消息模板{0}", "00215225030039684", SubSystemType.BASE), msgName),
                    SuccessStatus = false,
                    MessageType = MessageType.Normal
                };
                switch (doAction)
                {
                    case "DELETE":
                        result.Message = string.Format(ResManager.LoadKDString("消息模板{0}正在被预警方案引用，不允许删除！预警方案编码：{1}", "00215225030039690", SubSystemType.BASE), msgName, billNo);
                        break;
                    case "FORBID":
                        result.Message = string.Format(ResManager.LoadKDString("消息模板{0}正在被预警方案引用，不允许禁用！预警方案编码：{1}", "00215225030039691", SubSystemType.BASE), msgName, billNo);
                        break;
                }
                // Uses the same skip rule as CheckMsgSetting: a template already rejected for
                // status or preset gets no reference result.
                var x = messageIds.FirstOrDefault(a => a.Equals(msgTemplateId));
                if (string.IsNullOrWhiteSpace(x))
                {
                    AddMsTemplateValdateResult(result, resultList, rowIndex, messageIds);
                }
            }
            return resultList;
        }
        
        /// <summary>
        /// Appends operateResult to the list the callers share; it does not change messageIds or
        /// the caller's rowIndex, which is why GetMessageSettings adds ids to messageIds itself
        /// before calling.
        /// </summary>
        private static void AddMsTemplateValdateResult(OperateResult operateResult, List<OperateResult> resultList, int rowIndex, List<string> messageIds)
        {
            string pkValue = operateResult.PKValue.ToString();
            resultList.Add(operateResult);
            rowIndex++;
        }
        #endregion
    }
}
