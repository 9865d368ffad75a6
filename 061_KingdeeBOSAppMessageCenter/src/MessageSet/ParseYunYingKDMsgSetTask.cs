/*
 * Runs as a scheduled job that turns message-setting models from the marketing activity
 * application into message settings. For each model read by MessageSetReader that has a non-blank
 * setting id, MessageSetWriter creates the setting, and an operations log entry is queued when
 * that log is enabled. A setting that was created successfully and has neither an object id nor
 * trigger actions is then loaded and sent at once as an ad message. A single try covers the whole
 * loop, so any exception stops the remaining models and is only logged.
 */
using System;
using Kingdee.BOS.MessageCenter.Contracts;
using Kingdee.BOS.App.MessageCenter.Log;
using System.Collections.Generic;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Contracts.OSS;
using Kingdee.BOS.BusinessEntity.OSS.Enums;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Util;
using MessageCenterServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
	public class ParseYunYingKDMsgSetTask
	{
        public void Run(Context ctx, Kingdee.BOS.Core.Schedule schedule)
        {
            try
            {
                LogHelper.Debug("ParseYunYingKDMsgSetTask Begin.");

                MessageSetReader msgSetReader = new MessageSetReader(ctx);
                MessageSetWriter msgSetWriter = new MessageSetWriter(ctx);

                //获取营销活动应用发送的点对点消息
                List<YunYingKDMsgSetModel> yyKdMsgSetModels = msgSetReader.GetYyKdMsgSetModel();

                foreach (var model in yyKdMsgSetModels)
                {
                    if (model != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(model.MsgSetId))
                    {
                        // Creation runs before the log check, so the log entry is written whether
                        // or not creation succeeded.
                        var result = msgSetWriter.CreateYyKdMsgSet(model);

                        var logService = MessageCenterServiceFactory.GetService<IOSLogService>(ctx);

                        if (logService.IsOpen(ctx, LogType.MessageCenterExecPlan, BusinessActionEnum.YunYingExecPlan.GetHashCode()))
                        {
                            //营销运营定时方案
                            var actionId = BusinessActionEnum.YunYingExecPlan.GetHashCode();

                            MessageCenterYunYingExecPlanInfo message = new MessageCenterYunYingExecPlanInfo(actionId);

#pragma warning disable 612,618
                            message.UID = ctx.KDPassportId;
                            message.DBID = ctx.DBId;
#pragma warning restore 612,618
                            message.ActTime = DateTime.Now;
                            message.MsgSettingFID = model.MsgSetId;
                            message.MsgTemplateFID = model.MsgModelId;

                            logService.PutAsync(ctx, message);
                        }

                        // Settings bound to an object or to trigger actions are only created here
                        // and not sent.
                        if (result.Successful && StringUtils.IsEmpty(model.ObjectId) &&
                        ListUtils.IsEmpty(model.TriggerAction))
                        {
                            var msgSetService = MessageCenterServiceFactory.GetService<Kingdee.BOS.Contracts.MessageSet.IMessageSetService>(ctx);

                            // The setting is read back through the message set service by its id
                            // before being sent.
                            var msgSetModel = msgSetService.GetMsgSetModel(ctx, model.MsgSetId);

                            msgSetService.SendAdMessageReturnResult(ctx, msgSetModel);
                        }
                    }
                }

                LogHelper.Debug("ParseYunYingKDMsgSetTask End.");
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "ParseYunYingKDMsgSetTask异常.");
            }
        }
    }
}
