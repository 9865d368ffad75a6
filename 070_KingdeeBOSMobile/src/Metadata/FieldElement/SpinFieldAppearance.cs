/*
 * Builds the editor control for the quantity stepper. It extends the decimal appearance, uses
 * element type 1241 and the kdspinfield xtype, and sends a numeric step size only when StepSize
 * parses as a decimal.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{

    /// <summary>
    /// 引用移动UI控件：数量加减组件
    /// </summary>
    [Serializable]
    public class SpinFieldAppearance : DecimalFieldAppearance
    {
        public SpinFieldAppearance() : this("") { }

        public SpinFieldAppearance(string key) : base(key)
        {
            this.ElementType = 1241;
        }

        [SimpleProperty]
        [DefaultValue(1241)]
        public override Int32 ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 数量的步长
        /// </summary>
        [SimpleProperty]
        public string StepSize { get; set; }

        public override JSONObject CreateEditorControl()
        {
            JSONObject res = base.CreateEditorControl();
            res.Put("xtype", "kdspinfield");
            decimal size = 0;
            // TryParse uses the current culture. For example, "0.5" gives a step of 0.5, while
            // null, empty or non-numeric text returns false, and then no stepSize key is sent.
            var sizeValid = decimal.TryParse(StepSize, out size);
            if (sizeValid)
            {
                res.Put("stepSize", size);//数量的步长
            }

            return res;
        }

    }
}
