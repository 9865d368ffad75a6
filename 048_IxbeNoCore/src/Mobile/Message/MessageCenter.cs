using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.Mobile.Message.Query;

namespace IxbeNo.Core.Mobile.Message
{
    /// <summary>
    /// One message type in the mobile message center, with its display name, icon, enable switch
    /// and query profile.
    /// </summary>
    public class MobMessageCenterModule
    {   
        /// <summary>
        /// 消息类型ID
        /// </summary>
        public int MessageTypeId { get; set; }
        /// <summary>
        /// 消息类型名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 消息类型图标
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// 消息类型是否开启
        /// </summary>
        public bool IsEnable { get; set; }
        /// <summary>
        /// 消息类型档案
        /// </summary>
        public LightAppMessageQueryInfo MobileMessage { get; set; }
    }

    /// <summary>
    /// One page of message center data: the total count, the selected source, the source options
    /// and the message items.
    /// </summary>
    public class MobMessageCenterInfo
    {
        /// <summary>
        /// 消息条数
        /// </summary>
        public int TotalCount { get; set; }
        /// <summary>
        /// 选择的消息来源类型
        /// </summary>
        public int TargetId { get; set; }
        /// <summary>
        /// 消息来源选项
        /// </summary>
        public List<MobMessageSource> SourceList { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public List<MobMessageCenterItem> MsgItems { get; set; }
    }

    /// <summary>
    /// Source ID is a string, while TargetId on MobMessageCenterInfo is an int, so the two must be
    /// converted when compared.
    /// </summary>
    public class MobMessageSource
    {
        public string SourceId { get; set; }
        public string SourceName { get; set; }
    }

    /// <summary>
    /// Level takes 0, 1 or 2; ViewStatus is the text "Y" or "N", not a bool, so comparisons must
    /// use those strings.
    /// </summary>
    public class MobMessageCenterItem
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        public string MsgId { get; set; }
        /// <summary>
        /// 消息类型名
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 消息图标
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// 消息时间
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// 消息等级，有0/1/2 三级
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// 消息阅读状态，值是Y/N
        /// </summary>
        public string ViewStatus { get; set; }
        /// <summary>
        /// 从BOS_MsgTiers表中记录的消息类型
        /// </summary>
        public int MessageType { get; set; }
        /// <summary>
        /// 从发送者获取的消息来源
        /// </summary>
        public string SourceName { get; set; }
        /// <summary>
        /// 发送者
        /// </summary>
        public string Sender { get; set; }
        /// <summary>
        /// 消息详情
        /// </summary>
        public MobMessageCenterDetail MessageDetail { get; set; }
    }

    /// <summary>
    /// MessagePara is a free-form JSON object; readers must not assume any fixed keys.
    /// </summary>
    public class MobMessageCenterDetail
    {
        /// <summary>
        /// 消息标题
        /// </summary>
        public string MessageTitle { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string MessageContent { get; set; }
        /// <summary>
        /// 消息附加信息，自由组装
        /// </summary>
        public JSONObject MessagePara { get; set; } 
    }
}
