using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 卡片表单开发卡片设置实体
    /// </summary>
    public class WarnCardSetField
    {
        /// <summary>
        /// 卡片表单开发卡片设置的基础资料 ID 
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 卡片表单开发卡片设置的唯一标识
        /// </summary>
        public long EntryId { get; set; }
        /// <summary>
        /// 卡片表单开发卡片设置的字段名称
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 卡片表单开发卡片设置的显示顺序
        /// </summary>
        public int Seq { get; set; }
        /// <summary>
        /// 卡片表单开发卡片设置的统计方法
        /// </summary>
        public string TotalSet { get; set; }
        /// <summary>
        /// 卡片表单开发卡片设置的突出字段
        /// </summary>
        public bool IsHighLightField { get; set; }
        public string FullKey { get; set; }
        /// <summary>
        /// 卡片表单开发卡片设置的字段值
        /// </summary>
        public string Value { get; set; }

        public string TotalSetValue { get; set; }
        /// <summary>
        /// 卡片表单开发卡片设置的标题
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// Field settings for one card. Seq gives the display order.
        /// </summary>
        public WarnCardSetField()
        {

        }
    }
    /// <summary>
    /// 卡片表单开发卡片设置集合
    /// </summary>
    public class WarnCardSetFieldCollection : List<WarnCardSetField>
    {
        /// <summary>
        /// 卡片表单开发卡片设置的卡片的标题
        /// </summary>
        public string CardTitle { get; set; }
        /// <summary>
        /// CardTitle belongs to the whole set of fields, not to any single field.
        /// </summary>
        public WarnCardSetFieldCollection()
        {
        }
    }
}
