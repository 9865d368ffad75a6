using System;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// Card layout record. Status and flag fields are held as strings, and the user ids as int.
    /// </summary>
    public class WarnH5LayoutCardInfo
    {
        /// <summary>
        /// 卡片ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 卡片编码
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public int CreatorID { get; set; }
        /// <summary>
        /// 修改人ID
        /// </summary>
        public int ModifierID { get; set; }
        /// <summary>
        /// 审核人ID
        /// </summary>
        public int AuditorID { get; set; }
        /// <summary>
        /// 禁用人ID
        /// </summary>
        public int ForbidderID { get; set; }
        /// <summary>
        /// 单据状态
        /// </summary>
        public string DocumentStatus { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime ModifyDate { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime AuditDate { get; set; }
        /// <summary>
        /// 禁用日期
        /// </summary>
        public DateTime ForbidDate { get; set; }
        /// <summary>
        /// 禁用状态
        /// </summary>
        public string ForbidStatus { get; set; }
        /// <summary>
        /// 是否系统内置
        /// </summary>
        public string IsSysPreset { get; set; }
        /// <summary>
        /// 卡片类型
        /// </summary>
        public int CardType { get; set; }
        /// <summary>
        /// 是否自动高度
        /// </summary>
        public string IsAutoHeight { get; set; }
        /// <summary>
        /// 缩略图
        /// </summary>
        public string ThumbnailImage { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public string Parameter { get; set; }
        /// <summary>
        /// 持续预警
        /// </summary>
        public string IsRepeat { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        public WarnH5LayoutCardInfo()
        {

        }
    }
}
