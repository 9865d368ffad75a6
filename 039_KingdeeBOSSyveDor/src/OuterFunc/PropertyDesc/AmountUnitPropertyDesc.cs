/*
 * Describes a base-data parameter for amount units. Lookups point at the amount-unit form, the
 * T_BD_AMOUNTUNIT table and the FID key. Text editing style 1 is forced on its appearance, and the
 * default is the JEDW01_SYS unit when no string default is configured.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 金额单位配置属性描述对象
    /// </summary>
    public class AmountUnitPropertyDesc : BaseDataPropertyDesc
    {
        public override object DefaultValue
        {
            get
            {
                // A non-blank string default is wrapped in a one-element JSON array, the shape
                // ValueToString reads. Otherwise the fixed unit code is returned as a plain
                // string.
                if (!string.IsNullOrWhiteSpace(base.DefaultValue as string))
                {
                    var jArray = new Kingdee.BOS.JSON.JSONArray();
                    jArray.Add(base.DefaultValue);
                    return jArray;
                }
                return "JEDW01_SYS";
            }
        }
        public override FieldAppearance PropertyAppearance
        {
            get
            {
                // The style is set on every read, so it also applies to the appearance that
                // CreateDescriptorControl assigns through the setter below.
                base.PropertyAppearance.TextEditStyle = 1;
                return base.PropertyAppearance;
            }
            protected set
            {
                base.PropertyAppearance = value;
            }
        }


        public override string DBTableName
        {
            get
            {
                return "T_BD_AMOUNTUNIT";
            }
        }

        public override string DBPrimaryKey
        {
            get
            {
                return "FID";
            }
        }

        public override string BaseDataFormID
        {
            get
            {
                return "GARTEDOR_AmountUnit";
            }
        }
    }
}
