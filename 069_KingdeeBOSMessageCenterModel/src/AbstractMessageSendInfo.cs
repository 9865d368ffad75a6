using Kingdee.BOS.Core.MessageCenter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// Abstract消息信息
    /// </summary>
    [Serializable]
    public abstract class AbstractMessageSendInfo
    {
        /// <summary>
        /// A new message starts at level 1 (normal) with an empty, non-null receiver list.
        /// AddMessageReceiver can therefore be called at once without a null check.
        /// </summary>
        public AbstractMessageSendInfo()
        {
            Level = 1;
            ReceiverCollection = new List<AbstractMessageReceiver>();
        }

        /// <summary>
        /// 接收人
        /// </summary>
        public long[] ReceiverIds
        {
            get;
            set;
        }

        /// <summary>
        /// 接收人模板Id。分组、角色。
        /// </summary>
        public string ReceiverTemplateId
        {
            get;
            set;
        }

        /// <summary>
        /// 消息通道数组
        /// <list type="bullet">
        /// <item><description> 1:即时消息</description>客户端，如果客户端在线，则客户端负责定时取未发送的消息进行弹出，AB服务器进行消息记录。如果客户端不在线，则不进行消息弹出，但要消息记录。</item>
        /// <item><description> 2:桌面消息</description>在服务器端运行的后台程序定时发送未发送的桌面消息，不负责客户端的弹出。</item>
        /// <item><description> 4:移动消息</description></item>
        /// <item><description> 8:邮件消息</description></item>
        /// <item><description> 16:短信消息</description></item>
        /// <item><description> 32:云之家</description></item>
        /// <item><description> 64:微信</description></item>
        /// <item><description> 128:APP通知（个推等）</description></item>
        /// </list>
        /// </summary>
        public int[] Channels
        {
            get;
            set;
        }

        /// <summary>
        /// 业务对象模板Id。邮件、短信需要此属性。
        /// </summary>
        public string MessageTemplateId
        {
            get;
            set;
        }

        /// <summary>
        /// 消息模板类
        /// </summary>
        public MessageTemplateInfo MessageTemplateInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 消息设置Id
        /// </summary>
        public string MsgSettingId
        {
            get;
            set;
        }

        /// <summary>
        /// 消息设置编码
        /// </summary>
        public string MsgSettingNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 消息类型
        /// <remarks>
        /// <list type="bullet">
        /// <item><description> 1:通知</description></item>
        /// <item><description> 2:审批</description></item>
        /// <item><description> 4:计划</description></item>
        /// <item><description> 8:公告</description></item>
        /// </list>
        /// </remarks>
        /// </summary>
        public int MsgType
        {
            get;
            set;
        }

        /// <summary>
        /// 消息等级
        /// <remarks>
        /// <list type="bullet">
        /// <item><description> 1:普通</description></item>
        /// <item><description> 2:紧急</description></item>
        /// <item><description> 4:重要</description></item>
        /// </list>
        /// </remarks>
        /// </summary>
        public int Level
        {
            get;
            set;
        }

        /// <summary>
        /// 消息通道
        /// <list type="bullet">
        /// <item><description> 1:即时消息</description>客户端，如果客户端在线，则客户端负责定时取未发送的消息进行弹出，AB服务器进行消息记录。如果客户端不在线，则不进行消息弹出，但要消息记录。</item>
        /// <item><description> 2:桌面消息</description>在服务器端运行的后台程序定时发送未发送的桌面消息，不负责客户端的弹出。</item>
        /// <item><description> 4:移动消息</description></item>
        /// <item><description> 8:邮件消息</description></item>
        /// <item><description> 16:短信消息</description></item>
        /// <item><description> 32:云之家</description></item>
        /// <item><description> 64:微信</description></item>
        /// <item><description> 128:APP通知（个推等）</description></item>
        /// </list>
        /// </summary>
        public int MessageChannel
        {
            get;
            set;
        }

        /// <summary>
        /// 发送人
        /// </summary>
        public long SenderId
        {
            get;
            set;
        }

        /// <summary>
        /// 一级分类， 目前支持2级，一级如“流程”，“其他”，二级如“服务请求”，“外来请求”。
        /// </summary>
        public string TopClass
        {
            get;
            set;
        }

        /// <summary>
        /// 关联子系统编码
        /// </summary>
        public string SubSystem
        {
            get;
            set;
        }
        /// <summary>
        /// 业务对象Id
        /// 如果业务对象Id为空，则前面传的业务对象编码.
        /// </summary>
        public string ObjectTypeId
        {
            get;
            set;
        }
        /// <summary>
        /// 相同的消息持久化后有相同的标识
        /// </summary>
        public string SerialNum
        {
            get;
            set;
        }
        /// <summary>
        /// APP端点击消息的处理标识
        /// </summary>
        public string HandleTag
        {
            get;
            set;
        }
        /// <summary>
        /// APP端链接对象Id
        /// </summary>
        public string LinkPKId
        {
            get;
            set;
        }

        /// <summary>
        /// 与信息中心的文件IsSysData对应。
        /// read时，如果RelateInfo是PC站点的AccessPath则会进行URL转换；否则根据SourceId直接跳转。
        /// </summary>
        public string SourceId { get; set; }

        /// <summary>
        /// 消息来源单据编号；
        /// 列表页写在工作列表
        /// </summary>
        public string SourceNumber { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchId { get; set; }


        /// <summary>
        /// 关联ID
        /// </summary>
        public string RelateID { get; set; }

        /// <summary>
        /// 消息接收人信息；<br/>(选择项)
        /// </summary>
        public List<AbstractMessageReceiver> ReceiverCollection
        {
            // The setter is private, so the list instance set in the constructor is the only one.
            // Callers change it through the Add and Remove methods or the list itself.
            get;
            private set;
        }
        /// <summary>
        /// 添加消息接收人信息。
        /// </summary>
        public void AddMessageReceiver(AbstractMessageReceiver messageReceiver)
        {
            // No duplicate or null check is made. The same receiver can be added twice.
            this.ReceiverCollection.Add(messageReceiver);
        }

        /// <summary>
        /// 移除消息接收人信息。
        /// </summary>
        public void RemoveMessageReceiver(AbstractMessageReceiver messageReceiver)
        {
            // List.Remove matches by Equals and drops only the first match. A receiver added twice
            // stays once after one call.
            if (this.ReceiverCollection.Contains(messageReceiver))
            {
                this.ReceiverCollection.Remove(messageReceiver);
            }
        }
    }

    /// <summary>
    /// 消息信息
    /// </summary>
    [Serializable]
    public class ObjectMessageSendInfo : AbstractMessageSendInfo
    {
        public ObjectMessageSendInfo() : base()
        { }

        /// <summary>
        /// 业务对象
        /// </summary>
        public string PkId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 批量消息信息
    /// </summary>
    public class BatchObjectMessageSendInfo : ObjectMessageSendInfo
    {
        /// <summary>
        /// 批量业务对象Id
        /// </summary>
        public string[] PkIds
        {
            get;
            set;
        }
    }
}
