/*
 * Saves one view setting for each message batch that a channel send delivered. The view set is
 * taken from the message's setting, and for a message sent without a setting, opening the business
 * object in a pop-up form is switched on.
 */
using Kingdee.BOS.Contracts.MessageSet;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.MessageCenter.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 消息操作设置处理器
    /// </summary>
    public class MessageViewSetHandler
    {
        public void SaveMessageViewSet(Context ctx, MessageChannelSendResult messageSendRst)
        {
            // Nothing is loaded or saved when no item succeeded.
            if (messageSendRst.SuccessedItems.Count <= 0)
            {
                return;
            }

            IMessageViewSetService viewSetService = ServiceFactory.GetService<IMessageViewSetService>(ctx);
            IMessageSetService messageSetService = Kingdee.BOS.Contracts.ServiceFactory.GetService<IMessageSetService>(ctx);
            // Tracks batches already handled, so only the first successful item of each non-blank
            // BatchId is used. Items with BatchIds A, A, B give two saves, and items with a blank
            // BatchId give none.
            List<string> sotedBatchIds = new List<string>();
            foreach (var item in messageSendRst.SuccessedItems)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.BatchId) && !sotedBatchIds.Contains(item.BatchId))
                {
                    sotedBatchIds.Add(item.BatchId);
                    var model = messageSetService.GetMsgSetModel(ctx, item.MsgSettingId);
                    var viewSettModel=new  MessageViewSetModel();
                    viewSettModel.BatchId = item.BatchId;
                    viewSettModel.ObjectTypeId = item.ObjectTypeId;
                    viewSettModel.ObjectPkId = item.DataId;
                    viewSettModel.MessageViewSet = new MessageViewSet();
                    // The MessageViewSet created just above is replaced by the setting model's
                    // MsgViewSet, so the flags set below are written onto that object.
                    viewSettModel.MessageViewSet = model.MsgViewSet;

                    //存在有消息设置id，标识由消息中心产生，需要进行消息设置后续链接配置，拿到所在消息设置id中的配置进行设置。
                    if (ObjectUtils.IsNullOrEmpty(item.MsgSettingId)
                        && !ObjectUtils.IsNullOrEmpty(item.DataId)
                        && !ObjectUtils.IsNullOrEmpty(item.ObjectTypeId)
                        )
                    {
                        //没有消息设置id，有对象标识,表示仅指针引用，提前设置成带出对象
                        if (item.MsgType != MessageType.Plan)//不是计划任务
                        {
                            // Reached only when the item has no MsgSettingId, has both a DataId
                            // and an ObjectTypeId, and its MsgType is not Plan; both open flags
                            // are then forced on.
                            viewSettModel.MessageViewSet.OpenMsgObject = true;
                            viewSettModel.MessageViewSet.OpenInPopForm = true;
                        }
                    }
                    // Saved once per batch, whether or not the flags were changed.
                    viewSetService.SaveMessageViewSet(ctx, viewSettModel);
                }
            }
        }
    }
}
