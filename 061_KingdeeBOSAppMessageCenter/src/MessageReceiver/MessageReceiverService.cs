/*
 * Resolves message receivers for the message center, either as lists of user ids or as
 * receive-info objects, by handing every lookup to a MessageSetReader built from the caller's
 * Context. Each public method creates its own reader, so the methods share no state and need no
 * particular call order. Lookups are keyed by a receiver setting id, by a receiver template id
 * plus a business data row and its metadata, by message send info, by workflow operator members,
 * or by a supplier id. For operator members, the runtime type name of each member selects an
 * operator-type code, and the reader turns that code and the member's Id into one user id.
 */
using Kingdee.BOS.App.MessageCenter.MessageSet;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.MessageCenter.Contracts;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.MessageReceiver
{
    /// <summary>
    /// 消息接收人服务对象
    /// </summary>
    public class MessageReceiverService : IMessageReceiverService
    {
        /// <summary>
        /// 根据接收人设置来查找接收人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id">设置内码</param>
        /// <returns></returns>
        public MessageReceiverSetting GetSetting(Context ctx, string id)
        {
            // Nothing is read through ctx; only Id is filled in, so every other property keeps its
            // default value.
            return new MessageReceiverSetting()
            {
                Id = id
            };
        }

        /// <summary>
        /// 根据配置内码获取接收人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id">配置内码</param>
        /// <returns></returns>
        public List<long> GetReceiverIds(Context ctx, string id)
        {
            List<long> userIds = new List<long>();
            MessageSetReader setReader = new MessageSetReader(ctx);
            // The reader's list is returned as is, with no filtering or de-duplication here.
            userIds = setReader.GetReceiverUserIdById(id);
            return userIds;
        }

        /// <summary>
        /// 根据预警消息信息和消息相关业务数据来获取接收人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sendMessageInfo">消息发送信息</param>
        /// <param name="dyObj">接收人相关业务数据</param>
        /// <returns></returns>
        public List<long> GetReceiverIds(Context ctx, SendMessageInfo sendMessageInfo, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            List<long> userIds = new List<long>();
            MessageSetReader setReader = new MessageSetReader(ctx);
            // The reader works from the send info together with the business row dyObj and the
            // metadata businessInfo that describes that row.
            userIds = setReader.GetReceiverUserIdBySendMsgInfo(sendMessageInfo, dyObj, businessInfo);
            return userIds;
        }

        /// <summary>
        /// 根据消息接收人模板ID和消息相关业务数据来获取接收人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="receiverTemplateId">接收人对象动态ID</param>
        /// <param name="dyObj">消息相关业务数据</param>
        /// <returns></returns>
        public List<long> GetReceiverIdsByReceiverTemplateId(Context ctx, string receiverTemplateId, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            List<long> userIds = new List<long>();
            MessageSetReader setReader = new MessageSetReader(ctx);
            // The template id, the row and its metadata all go straight to the reader, and its
            // result is returned unchanged.
            userIds = setReader.GetReceiverUserIdByReceiverTemplateId(receiverTemplateId, dyObj, businessInfo);
            return userIds;
        }

        /// <summary>
        /// 根据预警消息信息和消息相关业务数据，获取消息接收人信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sendMessageInfo">消息发送信息</param>
        /// <param name="dyObj">消息相关业务数据</param>
        /// <param name="businessInfo">元数据信息</param>
        /// <returns></returns>
        public MsgSetReceiveInfo GetMessageReceiverInfo(Context ctx, SendMessageInfo sendMessageInfo, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            MsgSetReceiveInfo receiveInfo = new MsgSetReceiveInfo();
            MessageSetReader setReader = new MessageSetReader(ctx);
            // Unlike GetReceiverIds, this returns the reader's full receive-info object rather
            // than a bare list of ids.
            receiveInfo = setReader.GetMsgSetAllReceiveInfo(sendMessageInfo, dyObj, businessInfo);
            return receiveInfo;
        }

        /// <summary>
        /// 根据预消息发送信息和消息对象数据，获取消息接收人信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sendMessageInfo">消息发送信息</param>
        /// <param name="dyObj">消息相关业务数据</param>
        /// <param name="businessInfo">元数据信息</param>
        /// <returns></returns>
        public MsgSetReceiveInfo GetMessageReceiverInfo(Context ctx, AbstractMessageSendInfo sendMessageInfo, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            MsgSetReceiveInfo receiveInfo = new MsgSetReceiveInfo();
            MessageSetReader setReader = new MessageSetReader(ctx);
            // Same delegation as the SendMessageInfo overload, but it takes the abstract send-info
            // type.
            receiveInfo = setReader.GetMsgSetAllReceiveInfo(sendMessageInfo, dyObj, businessInfo);
            return receiveInfo;
        }

        /// <summary>
        /// 根据预消息发送信息和消息对象数据，获取消息接收人信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sendMessageInfo">消息发送信息</param>
        /// <param name="dyObjs">消息相关业务数据</param>
        /// <param name="businessInfo">元数据信息</param>
        /// <returns></returns>
        public MsgSetReceiveInfo GetMessageReceiverInfos(Context ctx, AbstractMessageSendInfo sendMessageInfo, DynamicObject[] dyObjs, BusinessInfo businessInfo)
        {
            MsgSetReceiveInfo receiveInfo = new MsgSetReceiveInfo();
            MessageSetReader setReader = new MessageSetReader(ctx);
            // All rows go to the reader in a single call, and one combined receive-info object
            // comes back for the whole batch.
            receiveInfo = setReader.GetMsgSetAllReceiveInfos(sendMessageInfo, dyObjs, businessInfo);
            return receiveInfo;
        }

        /// <summary>
        /// 根据预消息发送信息，获取消息接收人信息(不支持同步业务数据内容给到消息主题和内容中)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sendMessageInfo">消息发送信息</param>
        /// <returns></returns>
        public MsgSetReceiveInfo GetMessageReceiverInfo(Context ctx, AbstractMessageSendInfo sendMessageInfo)
        {
            MsgSetReceiveInfo receiveInfo = new MsgSetReceiveInfo();
            MessageSetReader setReader = new MessageSetReader(ctx);
            // Calls the reader's overload that takes only the send info, with no row or metadata.
            receiveInfo = setReader.GetMsgSetAllReceiveInfo(sendMessageInfo);
            return receiveInfo;
        }

        /// <summary>
        /// 根据操作成员列表获取消息接收人(单据操作人的成员操作人只支持销售员，采购员，仓管员，计划员，财务人员，质检员的成员操作人获Id。且根据成员取操作员)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="memberList">操作成员清单</param>
        /// <returns></returns>
        public List<long> GetOperatorMemberReceiver(Context ctx, List<IMember> memberList)
        {
            List<long> userIds = new List<long>();
            // One reader is reused for every member in the list.
            MessageSetReader setReader = new MessageSetReader(ctx);
            // memberList must not be null; an empty list gives an empty result.
            for (int i = 0; i < memberList.Count; i++)
            {
                IMember iMember = memberList[i];
                Type iMemberType = iMember.GetType();
                // Members are matched by the full name of their runtime type, not by a type
                // reference. A member of any type not listed below adds nothing.
                string fullName = iMemberType.FullName;
                // These are separate if statements, but a full name can equal at most one of these
                // strings, so each member adds at most one id. For example, a member whose runtime
                // type is the purchaser type passes "CGY".
                if ("Kingdee.BOS.Workflow.Models.Members.SalesPersonMember".Equals(fullName, StringComparison.OrdinalIgnoreCase))
                {
                    AddOperatorTypeUserId(userIds, setReader, iMember, "XSY");
                }
                if ("Kingdee.BOS.Workflow.Models.Members.PurchaserMember".Equals(fullName, StringComparison.OrdinalIgnoreCase))
                {
                    AddOperatorTypeUserId(userIds, setReader, iMember, "CGY");
                }
                if ("Kingdee.BOS.Workflow.Models.Members.StorekeeperMember".Equals(fullName, StringComparison.OrdinalIgnoreCase))
                {
                    AddOperatorTypeUserId(userIds, setReader, iMember, "WHY");
                }
                if ("Kingdee.BOS.Workflow.Models.Members.SchedulerMember".Equals(fullName, StringComparison.OrdinalIgnoreCase))
                {
                    AddOperatorTypeUserId(userIds, setReader, iMember, "JHY");
                }
                if ("Kingdee.BOS.Workflow.Models.Members.FinanceMember".Equals(fullName, StringComparison.OrdinalIgnoreCase))
                {
                    AddOperatorTypeUserId(userIds, setReader, iMember, "CWRY");
                }
                if ("Kingdee.BOS.Workflow.Models.Members.InspectorMember".Equals(fullName, StringComparison.OrdinalIgnoreCase))
                {
                    AddOperatorTypeUserId(userIds, setReader, iMember, "ZJY");
                }
            }
            // Ids are not de-duplicated, so two members that resolve to the same user add that id
            // twice.
            return userIds;
        }

        #region 私有方法
        /// <summary>
        /// 添加操作员用户内码
        /// </summary>
        /// <param name="userIds">用户内码集合</param>
        /// <param name="msgSetReader">消息配置读取器</param>
        /// <param name="member">操作成员</param>
        /// <param name="operatorType">操作员类型</param>
        private void AddOperatorTypeUserId(List<long> userIds, MessageSetReader msgSetReader, IMember member, string operatorType)
        {
            // The reader maps the operator-type code and the member's Id to a user id. A result of
            // 0 is treated as no user and is not added.
            long userId = msgSetReader.GetOperatorTypeUserId(operatorType, member.Id);
            if (userId != 0)
            {
                userIds.Add(userId);
            }
        }
        #endregion

        /// <summary>
        /// 根据供应商获取该供应商下相关联系人用户内码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplierId">供应商内码</param>
        /// <returns></returns>
        public List<long> GetSupplierUserId(Context ctx, int supplierId)
        {
            List<long> userIds = new List<long>();
            // The supplier id is passed to the reader, and its list is returned unchanged.
            MessageSetReader setReader = new MessageSetReader(ctx);
            userIds = setReader.GetSupplierUserIds(supplierId);
            return userIds;
        }
    }
}
