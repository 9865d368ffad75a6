using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.Warn
{
    /// <summary>
    /// Data for one warning card. Process is text here, while HomeWarnMsgDataModel keeps status as
    /// an int. HighLightFieldValue is stored as text even when numeric, and CardFieldList is null
    /// until set.
    /// </summary>
    public class WarnCardDataModel
    {
        /// <summary>
        /// 预警方案ID
        /// </summary>
        public string WarnId { get; set; }

        /// <summary>
        /// 预警消息的ID
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// 消息标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 处理状态
        /// </summary>
        public string Process { get; set; }

        /// <summary>
        /// 类别
        /// </summary>
        public int WarnLevel { get; set; }

        /// <summary>
        ///  数字高亮字段
        /// </summary>
        public string HighLightField { get; set; }

        /// <summary>
        ///  数字高亮字段值
        /// </summary>
        public string HighLightFieldValue { get; set; }

        /// <summary>
        /// 卡片中展示的字段
        /// </summary>
        public List<WarnCardField> CardFieldList { get; set; }

        /// <summary>
        /// 卡片 ID
        /// </summary>
        public long CardId { get; set; }

        /// <summary>
        /// 消息数量
        /// </summary>
        public int MessageCount { get; set; }
    }
}
