/*
 * Appearance for a print-date field. It inherits all date-time rendering, masking and formatting
 * from DateTimeFieldAppearance and changes only the element type and the text edit style. The
 * ElementType override exists to declare the print-date element type as the serialization default,
 * which matches what the constructor sets.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 打印日期字段外观
    /// </summary>
    [Serializable]
    public class PrintDateFieldAppearance : DateTimeFieldAppearance
    {
        #region Constuctors
        public PrintDateFieldAppearance()
            : this("")
        {
        }

        public PrintDateFieldAppearance(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PRINTDATETIME; //打印日期
            TextEditStyle = 1;//系统参数“是否提供备注字段文字录入控件”对其进行屏蔽 
        }
        #endregion

        #region Properties
        /// <summary>
        /// 打印日期字段单元类型，用于区分界面控件类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PRINTDATETIME)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }
        #endregion
    }
}
