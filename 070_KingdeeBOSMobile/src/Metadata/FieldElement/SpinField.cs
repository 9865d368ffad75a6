/*
 * Defines the data side of the quantity stepper field: a decimal field with element type 1241, the
 * same number its appearance class sets.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 引用移动UI控件：数量加减组件
    /// </summary>
    [Serializable]
    public class SpinField : DecimalField
    {
        public SpinField() : this("") { }

        public SpinField(string key) : base(key)
        {
            this.ElementType = 1241;
        }

    }
}
