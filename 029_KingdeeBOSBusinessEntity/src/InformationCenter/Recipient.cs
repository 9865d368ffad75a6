using System;

namespace Kingdee.BOS.BusinessEntity.InformationCenter
{
    /// <summary>
    /// 公告消息备案，下发模型
    /// </summary>
    public class Recipient
    {
        /// <summary>
        /// 人员ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 人名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 是否全员
        /// </summary>
        public bool IsAll { get; set; }

        /// <summary>
        /// 是否包含系统管理员
        /// </summary>
        public bool HasAdmin { get; set; }

        /// <summary>
        /// 数据最后更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// SychroTime is kept apart from UpdateTime and nothing here sets either one, so both stay
        /// DateTime.MinValue until assigned.
        /// </summary>
        public DateTime SychroTime { get; set; }
    }
}
