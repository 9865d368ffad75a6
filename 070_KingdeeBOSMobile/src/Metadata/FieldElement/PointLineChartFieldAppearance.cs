/*
 * Describes how the point-line chart field appears on a mobile form. It fixes the element type at
 * 1220, tags the client control with the kdpointlinechartfield xtype, and adds the field's value
 * for the bound row under "value".
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{

    /// <summary>
    /// 引用移动UI控件：折点折线图
    /// </summary>
    [Serializable]
    public class PointLineChartFieldAppearance : FieldAppearance
    {
        public PointLineChartFieldAppearance() : this("") { }

        public PointLineChartFieldAppearance(string key) : base(key)
        {
            // Set in the constructor so that instances from either constructor carry 1220, the
            // same number as the DefaultValue attribute on the override below.
            this.ElementType = 1220;
        }

        [DefaultValue(1220)]
        [SimpleProperty]
        public override Int32 ElementType { get => base.ElementType; set => base.ElementType = value; }

        public override JSONObject CreateControl()
        {
            JSONObject res = base.CreateControl();
            res.Put("xtype", "kdpointlinechartfield");
            return res;
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            var fld = this.Field;
            JSONObject result = base.GetBindValue(arg);
            // The value is read from the row in the bind arguments and replaces any "value" entry
            // the base result already held.
            var fldVal = this.Field.GetFieldValue(arg.RowData);
            result["value"] = fldVal;
            return result;
        }


    }
}
