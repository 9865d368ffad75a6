/*
 * Describes how the radar chart field appears on a mobile form. It fixes the element type at 1222,
 * marks the client control with the kdradarchartfield xtype, and copies the field's value for the
 * bound row into the "value" key of the bind result.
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
    /// 引用移动UI控件：雷达图字段
    /// </summary>
    [Serializable]
    public class RadarChartFieldAppearance : FieldAppearance
    {

        public RadarChartFieldAppearance() : this("") { }

        public RadarChartFieldAppearance(string key) : base(key)
        {
            // Must match the 1222 used by RadarChartField and by the DefaultValue attribute below,
            // so the field and its appearance carry the same element type.
            this.ElementType = 1222;
        }

        [SimpleProperty]
        [DefaultValue(1222)]
        public override Int32 ElementType { get => base.ElementType; set => base.ElementType = value; }

        public override JSONObject CreateControl()
        {
            JSONObject res = base.CreateControl();
            // Replaces any xtype the base control carried, which selects the radar chart widget.
            res.Put("xtype", "kdradarchartfield");
            return res;
        }
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            var fld = this.Field;
            JSONObject result = base.GetBindValue(arg);
            // Taken from the row in the bind arguments, so each row binds its own chart data.
            var fldVal = this.Field.GetFieldValue(arg.RowData);
            result["value"] = fldVal;
            return result;
        }

    }
}
