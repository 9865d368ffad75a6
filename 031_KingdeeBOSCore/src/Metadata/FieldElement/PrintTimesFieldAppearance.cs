/*
 * Appearance for the print-count field, which keeps the integer appearance's behaviour and only
 * sets the print-count element type and a fixed text edit style. The ElementType override declares
 * the constructor's value as the serialization default.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class PrintTimesFieldAppearance : IntegerFieldAppearance
    {
        #region Constuctors
        public PrintTimesFieldAppearance()
            : this("")
        {
        }

        public PrintTimesFieldAppearance(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PRINTTIMES; //打印次数
            TextEditStyle = 1;//系统参数“是否提供备注字段文字录入控件”对其进行屏蔽
        }
        #endregion

        #region Properties
        /// <summary>
        /// 打印次数字段单元类型，用来区分界面控件类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PRINTTIMES)]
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
