/*
 * Defines the dynamic-object entities for one user's outgoing warning and its per-item detail
 * messages, plus a list type for the warnings. SendWarnMessage ties a user ID and a warning ID to
 * the warning items, the detail messages and a DataTable of mobile messages; each detail message
 * pairs one item with one DataRow.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 发送的预警消息
    /// </summary>
    public class SendWarnMessage : DynamicObject
    {
        /// <summary>
        /// 当前用户预警明细数据I
        /// </summary>
        public List<WarnMessageItem> WarnMessageItems { get; set; }
        /// <summary>
        /// 明细消息数据集合
        /// </summary>
        public List<SendDetialWarnMessage> SendDetialMessages { get; set; }
        /// <summary>
        /// 手机消息集合
        /// </summary>
        public DataTable SendMoblieMessages { get; set; }
        /// <summary>
        /// 接收用户
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 预警id
        /// </summary>
        public string Id { get; set; }

        

        public SendWarnMessage(DynamicObjectType dt) : base(dt)
        {
            // Only the item list is created here; SendDetialMessages and SendMoblieMessages stay
            // null until a caller assigns them.
            WarnMessageItems = new List<WarnMessageItem>();
        }
    }
    /// <summary>
    /// 发送的预警详细消息
    /// </summary>
    public class SendDetialWarnMessage:DynamicObject
    {
        /// <summary>
        /// 手机消息
        /// </summary>
        public DataRow MobileMessage { get; set; }
        /// <summary>
        /// 预警消息项目
        /// </summary>
        public WarnMessageItem WarnMessageItem { get; set; }

        public SendDetialWarnMessage(DynamicObjectType dt) : base(dt)
        {
        }
    }
    /// <summary>
    /// 发送的预警消息集合
    /// </summary>
    public class SendWarnMessageCollection : List<SendWarnMessage>
    {
        public SendWarnMessageCollection()
        {
        }
    }
}
