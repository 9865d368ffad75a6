using System.Collections.Generic;


namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// Describes where a related processed message is stored and which status marks it.
    /// </summary>
    public class RelateMessageInfo
    {
        /// <summary>
        /// 消息源ID
        /// </summary>
        public string MsgSourceID { get; set; }

        /// <summary>
        /// 处理消息所在表名
        /// </summary>
        public string RelateMsgTableName { get; set; }


        /// <summary>
        /// 关联业务的字段
        /// </summary>
        public string RelateField { get; set; }

        /// <summary>
        /// 状态字段
        /// </summary>
        public string StatusField { get; set; }

        /// <summary>
        /// 误执行不显示在单据上的状态
        /// </summary>
        public string Status { get; set; }
    }

    /// <summary>
    /// Plain list type that gives the collection a named type.
    /// </summary>
    public class RelateMessageInfoCollection : List<RelateMessageInfo>
    {

    }
}
