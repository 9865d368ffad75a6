/*
 * Wraps a DynamicObject in a typed view over a dynamic entity type with one boolean field,
 * FDownNoRemind, registered once by the static constructor on top of IdViewType. The getter and
 * setter go through that DynamicProperty on the wrapped DataEntity, and the implicit conversion
 * maps a DynamicObject to this view and null to null.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;

namespace IxbeNo.FIN.Core.Match
{
    [Serializable]
    public class SpecialInfo : IdView
    {
        #region Properties
        protected static readonly DynamicObjectType SpecialInfoType;



        public static readonly DynamicProperty FDownNoRemindProperty;


        #endregion

        #region Constructors

        static SpecialInfo()
        {
            SpecialInfoType = new DynamicObjectType("SpecialInfo", IdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute());
            // The property is declared as bool yet mapped to the column alias FCHECKBOX with a
            // fixed-length string database type, so the column type and the CLR type differ while
            // the getter still unboxes the value as bool.
            FDownNoRemindProperty = SpecialInfoType.RegisterSimpleProperty("FDownNoRemind", typeof(bool), null, false, new SimplePropertyAttribute()
            {
                Alias = "FCHECKBOX",
                DbType = DbType.StringFixedLength
            });


        }

        public SpecialInfo(DynamicObject obj)
            : base(obj)
        {
        }

        public SpecialInfo(IDynamicFormModel model, DynamicObject dataEntity)
            : base(model, dataEntity)
        {
        }


        #endregion

        #region Methods

        public static implicit operator SpecialInfo(DynamicObject obj)
        {
            return obj == null
                ? null
                : new SpecialInfo(obj);
        }

        #endregion

        public bool FDownNoRemind
        {
            get { return (bool)FDownNoRemindProperty.GetValue(this.DataEntity); }
            set { this.SetValue(FDownNoRemindProperty, "FDownNoRemind", this.DataEntity, value); }
        }
    }
}
