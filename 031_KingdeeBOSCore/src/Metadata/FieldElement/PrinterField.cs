/*
 * Defines a printer-selection field as a variant of UserField. Both constructors set the printer
 * element type, which the overridden ElementType also declares as its default. The
 * function-control filter removes the copy capability.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 打印机字段
    /// </summary>
    [Serializable]
    public class PrinterField : UserField
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PrinterField()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">字段标识</param>
        public PrinterField(string key) : base(key) { this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PRINTER; }

        /// <summary>
        /// 控件类型
        /// </summary>
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PRINTER)]
        [SimpleProperty]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 功能控制属性
        /// </summary>
        /// <param name="funControl"></param>
        /// <returns></returns>
        protected override int FilterFunControl(int funControl)
        {
            // The mask test requires every bit of the flag, so the subtraction can never borrow
            // from other bits. UserField's filter is not called here, so its removals do not apply
            // to this field.
            if ((funControl & FUNCONTROL_COPY) == FUNCONTROL_COPY)
            {
                funControl -= FUNCONTROL_COPY;
            }
            return funControl;
        }

    }
}
