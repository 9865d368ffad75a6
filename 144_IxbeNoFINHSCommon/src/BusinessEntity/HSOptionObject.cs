// IxbeNo.FIN.HS.Common: the saved options of a stock-costing form (HSOption, PurchaseCrossCheckEdit): a data entity
// keyed by the form's option key whose Option holds the options as a JSON array; loaded and saved through
// BusinessDataServiceHelper with HSOptionObjectType (table and column names: no evidence, named after the members).
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.HS.Common.BusinessEntity
{
    [Serializable]
    public class HSOptionObject : DynamicObject
    {
        public static readonly DynamicObjectType HSOptionObjectType = new DynamicObjectType("HSOptionObject", null, typeof(HSOptionObject), DataEntityTypeFlag.Class, new DataEntityTypeAttribute { Alias = "T_HS_OPTION" });

        public static readonly DynamicProperty KeyProperty = HSOptionObjectType.RegisterSimpleProperty("Key", typeof(string), null, false, new SimplePropertyAttribute(true) { Alias = "FKEY" });

        public static readonly DynamicProperty OptionProperty = HSOptionObjectType.RegisterSimpleProperty("Option", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FOPTION" });

        public HSOptionObject() : base(HSOptionObjectType)
        {
        }

        public HSOptionObject(DynamicObjectType dt) : base(dt)
        {
        }

        public string Key
        {
            get { return (string)KeyProperty.GetValue(this); }
            set { KeyProperty.SetValue(this, value); }
        }

        public string Option
        {
            get { return (string)OptionProperty.GetValue(this); }
            set { OptionProperty.SetValue(this, value); }
        }
    }
}
