/*
 * Defines an ORM-backed view over a per-user bill layout record. A static constructor builds a
 * dynamic entity type named BillCustomLayout, derived from the NameView type and aliased to table
 * T_BAS_BILLFORMPARAMETER. It also builds a nested User type aliased to T_SEC_user and registers
 * each property with its column alias. Instances wrap a DynamicObject passed to the base class,
 * and every accessor reads or writes that object through the shared static DynamicProperty
 * handles. Most setters go through the inherited SetValue with an F-prefixed field key, and the
 * user link is exposed as a read-only complex object plus a writable long id.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Core.Bill
{
    public class BillCustomLayout : NameView
    {
        /// <summary>
        /// Shared metadata for the layout record, assigned once in the static constructor and used
        /// to register every property below.
        /// </summary>
        protected static readonly Orm.Metadata.DataEntity.DynamicObjectType BillCustomLayoutType;
        /// <summary>
        /// Type for the nested user object; its Name property is registered by User's own static
        /// constructor, not here.
        /// </summary>
        protected static readonly Orm.Metadata.DataEntity.DynamicObjectType UserType;
        public static readonly Orm.Metadata.DataEntity.DynamicProperty BillTypeIdProperty;
        public static readonly Orm.Metadata.DataEntity.DynamicProperty FormIdProperty;
        public static readonly Orm.Metadata.DataEntity.DynamicProperty IdProperty;
        public static readonly Orm.Metadata.DataEntity.DynamicProperty IsDefaultProperty;
        public static readonly Orm.Metadata.DataEntity.DynamicProperty IsShareProperty;
        public static readonly Orm.Metadata.DataEntity.DynamicProperty IsApplyAllTypeProperty;
        public static readonly Orm.Metadata.DataEntity.DynamicProperty ParametersProperty;
        public static readonly Orm.Metadata.DataEntity.DynamicProperty UserIdProperty;
        public static readonly Orm.Metadata.DataEntity.DynamicProperty UserId_IdProperty;
        /// <summary>
        /// Builds both types first, then registers properties on BillCustomLayoutType in sequence,
        /// storing each handle in a static field so instance accessors need no lookup by name.
        /// UserType must exist before UserId is registered because the complex property takes it as
        /// its element type.
        /// </summary>
        static BillCustomLayout()
        {
            string name = "BillCustomLayout";
            Orm.Metadata.DataEntity.DynamicObjectType parentType = NameView.NameViewType;
            Orm.Metadata.DataEntity.DataEntityTypeFlag dataEntityType = 0;
            object[] attrs = new object[]{new Orm.DataEntity.DataEntityTypeAttribute { Alias = "T_BAS_BILLFORMPARAMETER" }};
            Orm.Metadata.DataEntity.DynamicObjectType billCustomLayoutType1 = BillCustomLayoutType = new Orm.Metadata.DataEntity.DynamicObjectType(name, parentType, null, dataEntityType, attrs);
            string name1 = "User";
            Orm.Metadata.DataEntity.DynamicObjectType parentType1 = IdView.IdViewType;
            Orm.Metadata.DataEntity.DataEntityTypeFlag dataEntityType1 = 0;
            object[] attrs1 = new object[]{new Orm.DataEntity.DataEntityTypeAttribute { Alias = "T_SEC_user" }};
            UserType = new Orm.Metadata.DataEntity.DynamicObjectType(name1, parentType1, null, dataEntityType1, attrs1);
            Orm.Metadata.DataEntity.DynamicObjectType billCustomLayoutType = BillCustomLayoutType;
            string name2 = "BillTypeId";
            Type type = typeof(string);
            bool alwaysValidate = false;
            object[] attributes = new object[]{new Orm.DataEntity.SimplePropertyAttribute { Alias = "FBILLTYPEID" }};
            BillTypeIdProperty = billCustomLayoutType.RegisterSimpleProperty(name2, type, null, alwaysValidate, attributes);
            Orm.Metadata.DataEntity.DynamicObjectType billCustomLayoutType2 = BillCustomLayoutType;
            string name3 = "FormId";
            Type type1 = typeof(string);
            bool alwaysValidate1 = false;
            object[] objArray = new object[]{new Orm.DataEntity.SimplePropertyAttribute { Alias = "FFORMID" }};
            FormIdProperty = billCustomLayoutType2.RegisterSimpleProperty(name3, type1, null, alwaysValidate1, objArray);
            Orm.Metadata.DataEntity.DynamicObjectType billCustomLayoutType3 = BillCustomLayoutType;
            string name4 = "Id";
            Type type2 = typeof(string);
            bool alwaysValidate2 = false;
            // Unlike the other simple properties, the attribute for FID is built with a true
            // constructor argument.
            object[] objArray1 = new object[]{new Orm.DataEntity.SimplePropertyAttribute(true) { Alias = "FID" }};
            IdProperty = billCustomLayoutType3.RegisterSimpleProperty(name4, type2, null, alwaysValidate2, objArray1);
            Orm.Metadata.DataEntity.DynamicObjectType billCustomLayoutType4 = BillCustomLayoutType;
            string name5 = "IsDefault";
            Type type3 = typeof(bool);
            bool alwaysValidate3 = false;
            // The column type is declared as a fixed-length string although the CLR type is bool;
            // IsShare and IsApplyAllType use the same mapping.
            object[] objArray2 = new object[]{new Orm.DataEntity.SimplePropertyAttribute { Alias = "FISDEFAULT", DbType = System.Data.DbType.StringFixedLength }};
            IsDefaultProperty = billCustomLayoutType4.RegisterSimpleProperty(name5, type3, null, alwaysValidate3, objArray2);
            Orm.Metadata.DataEntity.DynamicObjectType billCustomLayoutType5 = BillCustomLayoutType;
            string name6 = "IsShare";
            Type type4 = typeof(bool);
            bool alwaysValidate4 = false;
            object[] objArray3 = new object[]{new Orm.DataEntity.SimplePropertyAttribute { Alias = "FISSHARE", DbType = System.Data.DbType.StringFixedLength }};
            IsShareProperty = billCustomLayoutType5.RegisterSimpleProperty(name6, type4, null, alwaysValidate4, objArray3);
            Orm.Metadata.DataEntity.DynamicObjectType billCustomLayoutType6 = BillCustomLayoutType;
            string name7 = "IsApplyAllType";
            Type name8 = typeof(bool);
            bool alwaysValidate5 = false;
            object[] name9 = new object[]{new Orm.DataEntity.SimplePropertyAttribute { Alias = "FISAPPLYALLTYPE", DbType = System.Data.DbType.StringFixedLength }};
            IsApplyAllTypeProperty = billCustomLayoutType6.RegisterSimpleProperty(name7, name8, null, alwaysValidate5, name9);
            Orm.Metadata.DataEntity.DynamicObjectType billCustomLayoutType7 = BillCustomLayoutType;
            string name10 = "Parameters";
            Type type5 = typeof(string);
            bool alwaysValidate6 = false;
            object[] objArray4 = new object[]{new Orm.DataEntity.SimplePropertyAttribute { Alias = "FPARAMETERS" }};
            ParametersProperty = billCustomLayoutType7.RegisterSimpleProperty(name10, type5, null, alwaysValidate6, objArray4);
            // The user reference is a complex property marked DbIgnore, so it is not mapped to a
            // column itself; the FUSERID column is carried by UserId_Id, registered next.
            UserIdProperty = BillCustomLayoutType.RegisterComplexProperty("UserId", UserType, false, new Orm.DataEntity.DbIgnoreAttribute());
            Orm.Metadata.DataEntity.DynamicObjectType billCustomLayoutType8 = BillCustomLayoutType;
            string name11 = "UserId_Id";
            Type type6 = typeof(long);
            bool alwaysValidate7 = false;
            object[] objArray5 = new object[]{new Orm.DataEntity.SimplePropertyAttribute { Alias = "FUSERID" }};
            UserId_IdProperty = billCustomLayoutType8.RegisterSimpleProperty(name11, type6, null, alwaysValidate7, objArray5);
        }
        /// <summary>
        /// Wraps an existing data object; the accessors below read it back as DataEntity.
        /// </summary>
        public BillCustomLayout(DynamicObject obj):base(obj)
        {

        }

        /// <summary>
        /// Variant that also takes the form model, which is handed to the base class unchanged.
        /// </summary>
        public BillCustomLayout(IDynamicFormModel model, DynamicObject dataEntity):base(model, dataEntity)
        {

        }

        /// <summary>
        /// Lets a DynamicObject convert implicitly to the wrapper; a null object yields null rather
        /// than a wrapper around null.
        /// </summary>
        public static implicit operator BillCustomLayout(DynamicObject obj)
        {
            if (obj != null)
            {
                return new BillCustomLayout(obj);
            }
            return null;
        }

        public string BillTypeId
        {
            get
            {
                // Reads straight from the wrapped object through the static property handle; a
                // stored null comes back as null.
                string value = (string)BillTypeIdProperty.GetValue(DataEntity);
                return value;
            }
            set
            {
                // Writes through the inherited SetValue with the field key FBillTypeId instead of
                // setting the property directly, as every setter here except Id does.
                SetValue(BillTypeIdProperty, "FBillTypeId", DataEntity, value);
            }
        }
        public string FormId
        {
            get
            {
                string value = (string)FormIdProperty.GetValue(DataEntity);
                return value;
            }
            set
            {
                SetValue(FormIdProperty, "FFormId", DataEntity, value);
            }
        }
        public String Id
        {
            get
            {
                var value = (String)IdProperty.GetValue(DataEntity);
                return value;
            }
            set
            {
                // Unlike the other setters, this writes straight to the property without going
                // through SetValue or a field key.
                IdProperty.SetValue(DataEntity, value);
            }
        }
        public bool IsDefault
        {
            get
            {
                // Unboxing cast: if the stored value is null the cast throws instead of returning
                // false; the same holds for the other bool getters and for UserId_Id.
                bool value = (bool)IsDefaultProperty.GetValue(DataEntity);
                return value;
            }
            set
            {
                SetValue(IsDefaultProperty, "FIsDefault", DataEntity, value);
            }
        }
        public bool IsShare
        {
            get
            {
                bool value = (bool)IsShareProperty.GetValue(DataEntity);
                return value;
            }
            set
            {
                SetValue(IsShareProperty, "FIsShare", DataEntity, value);
            }
        }
        public bool IsApplyAllType
        {
            get
            {
                bool value = (bool)IsApplyAllTypeProperty.GetValue(DataEntity);
                return value;
            }
            set
            {
                SetValue(IsApplyAllTypeProperty, "FIsApplyAllType", DataEntity, value);
            }
        }
        public string Parameters
        {
            get
            {
                string value = (string)ParametersProperty.GetValue(DataEntity);
                return value;
            }
            set
            {
                SetValue(ParametersProperty, "FParameters", DataEntity, value);
            }
        }
        /// <summary>
        /// Read-only: the user link is changed by setting UserId_Id, not through this object.
        /// </summary>
        public BillCustomLayout.User UserId
        {
            get
            {
                // The value is first cast to DynamicObject so the user-defined implicit conversion
                // to User applies; C# applies no such conversion from object, so a direct cast
                // would be a plain reference cast. A null user gives null.
                BillCustomLayout.User value = (BillCustomLayout.User)(DynamicObject)UserIdProperty.GetValue(DataEntity);
                return value;
            }
        }
        public long UserId_Id
        {
            get
            {
                long value = (long)UserId_IdProperty.GetValue(DataEntity);
                return value;
            }
            set
            {
                // Stores the numeric user key under field FUserId; for example, setting 100 writes
                // 100 through SetValue, and UserId then reflects whatever user object the data
                // holds.
                SetValue(UserId_IdProperty, "FUserId", DataEntity, value);
            }
        }

        /// <summary>
        /// Wrapper for the referenced user record, inheriting the id handling of IdView and adding
        /// only a read-only name.
        /// </summary>
        public class User : IdView
        {
            public static readonly Orm.Metadata.DataEntity.DynamicProperty NameProperty;

            /// <summary>
            /// Reading UserType runs BillCustomLayout's static constructor first if it has not yet
            /// run, so Name is added to the same type instance that UserId refers to; until User is
            /// first touched, that type has no Name property.
            /// </summary>
            static User()
            {
                Orm.Metadata.DataEntity.DynamicObjectType dynamicObjectType = UserType;
                string name = "Name";
                Type type = typeof(string);
                bool alwaysValidate = false;
                object[] objArray = new object[]{new Orm.DataEntity.SimplePropertyAttribute { Alias = "FNAME" }};
                NameProperty = dynamicObjectType.RegisterSimpleProperty(name, type, null, alwaysValidate, objArray);
            }
            public User(DynamicObject obj):base(obj)
            {

            }

            /// <summary>
            /// Same null-preserving conversion as the outer class; it is what the cast in the
            /// UserId getter invokes.
            /// </summary>
            public static implicit operator User(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new User(obj);
                }
                return null;
            }

            public string Name
            {
                get
                {
                    // Read-only; the name comes from FNAME on the user record and cannot be set
                    // through this wrapper.
                    string value = (string)NameProperty.GetValue(DataEntity);
                    return value;
                }
            }
        }
    }
}
