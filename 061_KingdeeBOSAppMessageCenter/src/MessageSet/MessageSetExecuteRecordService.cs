/*
 * Defines serializable warning-parse inputs and a service that writes or deletes execution records
 * for message settings. AddRecord starts from a rule's fixed receiver ids. It adds receivers
 * resolved by MessageSetReader, per warning row for batch input and by receiver id otherwise. It
 * then removes duplicates and writes one detail per receiver, with status text chosen from
 * RuleExecuteStatus. DeleteRecord collects distinct non-blank rule ids and asks
 * MsgSetExecuteWriter to delete their records. Both methods catch any exception and log it under
 * "BAS", so a failure is logged instead of reaching the caller.
 */
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.MessageCenter.Contracts;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.RealTimeWarn;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    #region 消息预警解析信息对象
    /// <summary>
    /// 消息预警解析信息
    /// </summary>
    [Serializable]
    public class MsgWarnParseInfo
    {
        /// <summary>
        /// 预警触发信息
        /// </summary>
        public MsgWarnData WarnData { get; set; }
        /// <summary>
        /// 所属对象类型
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 主键内码
        /// </summary>
        public string PkId { get; set; }

        /// <summary>
        /// 配置模式
        /// </summary>
        public int Model { get; set; }

        /// <summary>
        /// 操作编码
        /// </summary>
        public string OperationCode { get; set; }

        /// <summary>
        /// 操作事件，只有在插件中才存在该值
        /// </summary>
        public OperationEvent OperationEvent { get; set; }
    }

    /// <summary>
    /// 批量数据的消息预警解析信息
    /// </summary>
    [Serializable]
    public class BatchDataMsgWarnParseInfo : MsgWarnParseInfo
    {
        /// <summary>
        /// 业务对象主键内码集合
        /// </summary>
        public string[] PkIds { get; set; }

        /// <summary>
        /// 消息预警数据
        /// </summary>
        public List<MsgWarnData> WarnDatas { get; set; }
    }
    #endregion

    /// <summary>
    /// 不满足消息配置执行记录的服务对象
    /// </summary>
    public class MessageSetExecuteRecordService
    {
        /// <summary>
        /// 记录不满足消息配置执行情况
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnParseInfo">消息预警解析信息</param>
        /// <param name="rule">消息配置对象</param>
        public void AddRecord(Context ctx, MsgWarnParseInfo warnParseInfo, MessageRule rule, RuleExecuteStatus sendStatus)
        {
            try
            {
                int executor = 0;
                // The user id goes through a string before it is parsed. If it does not parse as
                // an int, TryParse leaves executor at 0, for example for an empty string or a
                // value beyond the int range.
                int.TryParse(ObjectUtils.GetString(ctx.UserId), out executor);

                MsgSetExecuteResult msgSetExecuteResult = new MsgSetExecuteResult();
                msgSetExecuteResult.MsgSetId = rule.Id;
                msgSetExecuteResult.ObjectTypeId = warnParseInfo.ObjectTypeId;
                // The header status is always "0". The per-receiver details carry the status that
                // depends on sendStatus.
                msgSetExecuteResult.ExecuteStatus = "0";
                msgSetExecuteResult.ExecuteTime = DateTime.Now;
                msgSetExecuteResult.Executor = executor;
                msgSetExecuteResult.MsgLevel = rule.Level;
                msgSetExecuteResult.ExecuteResultDetail = new List<MsgSetExecuteRstDetail>();
                List<int> channels = MessageSetUtil.GetMessageChannels(rule.MsgSetModel);
                // The channel numbers become one comma-separated string shared by every detail;
                // for example, [1, 3] gives "1,3".
                string msgChannel = string.Join(",", channels.ToArray());
                // ToList makes a new list, so the AddRange calls below do not change the rule's
                // own ReceiverIds.
                List<long> receiveIds = rule.MsgSetModel.ReceiverIds.ToList();
                MessageSetReader reader = new MessageSetReader(ctx);
                #region 获取消息接收人ID
                // For batch input, receivers are resolved from each warning row through the
                // receiver template. A null WarnDatas list, a null entry or a null Row adds
                // nothing for that case.
                if (warnParseInfo is BatchDataMsgWarnParseInfo)
                {
                    BatchDataMsgWarnParseInfo batchDataWarnInfo = warnParseInfo as BatchDataMsgWarnParseInfo;
                    if (batchDataWarnInfo.WarnDatas != null)
                    {
                        IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(ctx);
                        // The metadata is loaded once for the object type and reused for every
                        // row.
                        var formMetadata = metaDataService.Load(ctx, warnParseInfo.ObjectTypeId, true) as FormMetadata;
                        foreach (MsgWarnData warnData in batchDataWarnInfo.WarnDatas)
                        {
                            if (warnData != null && warnData.Row != null)
                            {
                                // If Row is not a DynamicObject, the as cast yields null and that
                                // null is passed to the reader.
                                DynamicObject dyDataObj = warnData.Row as DynamicObject;
                                receiveIds.AddRange(reader.GetReceiverUserIdByReceiverTemplateId(rule.MsgSetModel.MsgReceiverId, dyDataObj, formMetadata.BusinessInfo));
                            }
                        }
                    }
                }
                else
                {
                    // For non-batch input, MsgReceiverId is used as a receiver setting id; PkId
                    // and WarnData are not used.
                    receiveIds.AddRange(reader.GetReceiverUserIdById(rule.MsgSetModel.MsgReceiverId));
                }
                // Removes duplicates, so each user gets one detail. For example, fixed [5, 7] plus
                // resolved [7, 9] gives [5, 7, 9].
                receiveIds = receiveIds.Distinct().ToList();
                #endregion

                foreach (long receiveId in receiveIds)
                {
                    MsgSetExecuteRstDetail detail = new MsgSetExecuteRstDetail();
                    detail.MessageChannel = msgChannel;
                    // The long id is narrowed to int to fit the detail's field.
                    detail.ReceiverId = (int)receiveId;
                    detail.ReceiveTime = DateTime.Now;
                    detail.SenderId = executor;
                    // EmptyRule and Success give status "0"; the two other listed cases give "1".
                    // Any other value leaves Description and SendStatus unset, but the detail is
                    // still added.
                    switch (sendStatus)
                    {
                        case RuleExecuteStatus.EmptyRule:
                        case RuleExecuteStatus.Success:
                            detail.Description = ResManager.LoadKDString("已触发配置绑定操作并满足发送条件", "00224026030039601", SubSystemType.BOS);
                            detail.SendStatus = ObjectUtils.GetString(0);
                            break;
                        case RuleExecuteStatus.DoNotMeetSendConditionAndUnTriggerOperationRule:
                            detail.Description = ResManager.LoadKDString("已触发配置绑定操作但不满足发送条件", "00224026030039602", SubSystemType.BOS);
                            detail.SendStatus = ObjectUtils.GetString(1);
                            break;
                        case RuleExecuteStatus.UnTrigger:
                            detail.Description = ResManager.LoadKDString("未触发配置绑定操作", "00224026030039603", SubSystemType.BOS);
                            detail.SendStatus = ObjectUtils.GetString(1);
                            break;
                    }
                    msgSetExecuteResult.ExecuteResultDetail.Add(detail);
                }

                MsgSetExecuteWriter exeWriter = new MsgSetExecuteWriter(ctx);
                // Everything is written in one call. With no receivers, a header with an empty
                // detail list is still written.
                exeWriter.RecordMsgSetExeRst(msgSetExecuteResult);
            }
            catch (Exception ex)
            {
                // The exception is logged but not rethrown.
                Logger.Error("BAS", string.Format("记录不满足消息配置执行情况异常：{0}", ex.Message), ex);
            }
        }

        /// <summary>
        /// 删除消息执行记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rules">消息配置集合</param>
        public void DeleteRecord(Context ctx, List<MessageRule> rules)
        {
            try
            {
                List<string> ruleIds = new List<string>();
                // A null rules list throws inside the try, and the error is logged.
                foreach (var rule in rules)
                {
                    // Duplicate ids and blank ids are skipped; for example, ["A", "A", " "]
                    // becomes ["A"].
                    if (!ruleIds.Contains(rule.Id) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(rule.Id))
                    {
                        ruleIds.Add(rule.Id);
                    }
                }
                MsgSetExecuteWriter exeWriter = new MsgSetExecuteWriter(ctx);
                // If every id was blank, an empty list is still passed to DeleteExecution.
                exeWriter.DeleteExecution(ruleIds);
            }
            catch (Exception ex)
            {
                Logger.Error("BAS", string.Format("删除消息配置的执行情况记录异常：{0}", ex.Message), ex);
            }
        }
    }
}
