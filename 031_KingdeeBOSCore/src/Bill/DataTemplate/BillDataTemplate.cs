/*
 * Wraps a DynamicObject as a typed view of a bill data template record stored under the alias
 * T_BAS_BILLDATATEMPLATE, with a nested view of the user that the record references. The static
 * constructors register each property once on a shared DynamicObjectType and keep the returned
 * DynamicProperty in a static field. The instance properties then read and write the wrapped
 * entity through those fields. Implicit conversions let a DynamicObject be used wherever a
 * template or user is expected, mapping null to null.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Core.Bill.DataTemplate
{
    public class BillDataTemplate : NameView
    {
        /// <summary>
        /// Static field initializers run before the static constructor body, so this type already
        /// exists when the constructor at the end of the class registers properties on it.
        /// </summary>
        protected static readonly DynamicObjectType BillDataTemplateType = new DynamicObjectType("BillDataTemplate", NameView.NameViewType , null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "T_BAS_BILLDATATEMPLATE" } });

        /// <summary>
        /// Describes the referenced user row, built on IdView's type; the nested User class
        /// registers its Name property on this type.
        /// </summary>
        protected static readonly DynamicObjectType UserType = new DynamicObjectType("User", IdView.IdViewType, null, default(DataEntityTypeFlag), new object[] { new DataEntityTypeAttribute { Alias = "T_SEC_user" } });

        /// <summary>
        /// These property fields are assigned only in the static constructor and are shared by
        /// every instance.
        /// </summary>
        public static readonly DynamicProperty FormIdProperty;

        public static readonly DynamicProperty IdProperty;

        public static readonly DynamicProperty IsDefaultProperty;

        public static readonly DynamicProperty ParametersProperty;

        public static readonly DynamicProperty UserIdProperty;

        public static readonly DynamicProperty UserId_IdProperty;

        public static readonly DynamicProperty SeqProperty;
        
        public BillDataTemplate(DynamicObject obj) : base(obj)
        {
        }

        public BillDataTemplate(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        public string FormId
        {
            get
            {
                // The getter casts the stored value directly, so it relies on the value being the
                // type the property was registered with.
                return (string)FormIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                // Setters pass a field key such as "FFormId" to the base SetValue rather than
                // writing the entity directly.
                base.SetValue(FormIdProperty, "FFormId", base.DataEntity, value);
            }
        }

        public long Id
        {
            get
            {
                return (long)IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                // Unlike the other setters, Id writes straight to the entity with no field key.
                IdProperty.SetValue(base.DataEntity, value);
            }
        }

        public bool IsDefault
        {
            get
            {
                // IsDefault is declared bool but registered with a fixed-length string DbType, so
                // storage and in-memory types differ.
                return (bool)IsDefaultProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(IsDefaultProperty, "FIsDefault", base.DataEntity, value);
            }
        }

        public string Parameters
        {
            get
            {
                return (string)ParametersProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(ParametersProperty, "FParameters", base.DataEntity, value);
            }
        }

        public User UserId
        {
            get
            {
                // Read-only; the cast goes through User's implicit operator, so an unset reference
                // yields null rather than a wrapper.
                return (User)((DynamicObject)UserIdProperty.GetValue(base.DataEntity));
            }
        }

        public long UserId_Id
        {
            get
            {
                // The user reference is persisted only through this id, in column FUSERID, because
                // the complex UserId property is marked DbIgnore.
                return (long)UserId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(UserId_IdProperty, "FUserId", base.DataEntity, value);
            }
        }

        public long Seq
        {
            get
            {
                return (long)SeqProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(SeqProperty, "FSeq", base.DataEntity, value);
            }
        }

        public static implicit operator BillDataTemplate(DynamicObject obj)
        {
            // A null entity maps to null instead of a wrapper around nothing.
            if (obj != null)
            {
                return new BillDataTemplate(obj);
            }
            return null;
        }

        /// <summary>
        /// Nested read-only view over a user entity exposing only Name.
        /// </summary>
        public class User : IdView
        {
            public static readonly DynamicProperty NameProperty;

            static User()
            {
                NameProperty = UserType.RegisterSimpleProperty("Name", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FNAME" } });
            }

            public User(DynamicObject obj) : base(obj)
            {
            }

            public string Name
            {
                get
                {
                    return (string)NameProperty.GetValue(base.DataEntity);
                }
            }

            public static implicit operator User(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new User(obj);
                }
                return null;
            }
        }

        static BillDataTemplate()
        {
            FormIdProperty = BillDataTemplateType.RegisterSimpleProperty("FormId", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FFORMID" } });
            // The true argument and PrimaryKey mark FID as the record key.
            IdProperty = BillDataTemplateType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FID", PrimaryKey = true } });
            IsDefaultProperty = BillDataTemplateType.RegisterSimpleProperty("IsDefault", typeof(bool), null, false, new object[] { new SimplePropertyAttribute { Alias = "FISDEFAULT", DbType = System.Data.DbType.StringFixedLength } });
            ParametersProperty = BillDataTemplateType.RegisterSimpleProperty("Parameters", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPARAMETERS" } });
            // DbIgnore keeps the complex user object out of persistence; it is expected to be
            // filled alongside UserId_Id.
            UserIdProperty = BillDataTemplateType.RegisterComplexProperty("UserId", UserType, false, new object[] { new DbIgnoreAttribute()});
            UserId_IdProperty = BillDataTemplateType.RegisterSimpleProperty("UserId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FUSERID" } });
            SeqProperty = BillDataTemplateType.RegisterSimpleProperty("Seq", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSEQ" } });
        }
    }
}
