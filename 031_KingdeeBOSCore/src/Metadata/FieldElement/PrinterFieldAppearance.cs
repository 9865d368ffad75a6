using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 打印机字段外观属性
    /// </summary>
    [Serializable]
    public class PrinterFieldAppearance : UserFieldAppearance
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PrinterFieldAppearance()
            : this(string.Empty)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public PrinterFieldAppearance(string key) : base(key) { this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PRINTER; }

        /// <summary>
        /// 控件类型
        /// </summary>
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PRINTER)]
        [SimpleProperty]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

    }
}
