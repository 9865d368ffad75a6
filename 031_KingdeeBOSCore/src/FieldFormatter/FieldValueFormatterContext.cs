using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Region = System.Globalization.CultureInfo;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 字段格式化处理上下文
    /// </summary>
    public class FieldValueFormatterContext
	{
        /// <summary>
        /// LCID
        /// </summary>
        public int LCID { get; set; }

        /// <summary>
        /// 字段对象
        /// </summary>
        public Field Field { get; set; }

        /// <summary>
        ///  字段的值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 被控制字段的引用数据对象
        /// </summary>
        public DynamicObject BaseDataRefData { get; set; }

        /// <summary>
        /// 控制字段的引用数据对象
        /// </summary>
        public DynamicObject ControlRefData { get; set; }

        /// <summary>
        /// 被控制字段的引用值
        /// </summary>
        public object ControlFieldValue { get; set; }

        /// <summary>
        /// Set only for decimal fields, together with Region, to drive display precision.
        /// </summary>
        public FieldAppearance FieldAppearance { get; set; }

        public Region Region { get; set; }
    }
}
