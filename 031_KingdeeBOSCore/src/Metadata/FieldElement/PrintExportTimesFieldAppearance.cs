/*
 * Gives the print/export count field its integer-style appearance, using the same element type
 * (84865) as the field class and text edit style 1.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class PrintExportTimesFieldAppearance : IntegerFieldAppearance
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintExportTimesFieldAppearance()
            : this("")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">键</param>
        public PrintExportTimesFieldAppearance(string key)
            : base(key)
        {
            // Matches the DefaultValue attribute on ElementType and the element type that
            // PrintExportTimesField assigns.
            this.ElementType = 84865;
            this.TextEditStyle = 1;
        }

        /// <summary>
        /// 字段类型
        /// </summary>
        [DefaultValue(84865)]
        [SimpleProperty]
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
    }
}
