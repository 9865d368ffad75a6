/*
 * Typed wrapper over a DynamicObject that holds one process version: its ids, version text,
 * definition and designer XML, enable status, localized description, creator and creation time.
 * The static constructor builds a DynamicObjectType aliased to table T_IBPM_PROCVERSION and
 * registers one DynamicProperty per column, keeping each in a static field. Every instance
 * property reads or writes its value on DataEntity through those shared descriptors. The runtime
 * finishes the static constructor before the first instance is created or a static field is read,
 * so the type and descriptors exist before the parameterless constructor uses them.
 */
using System;
using System.Data;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.IBPM.Model.Element;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Designer
{
    public class ProcVersionModel : DynamicObjectView
    {
        /// <summary>
        /// Metadata shared by all instances, assigned once in the static constructor rather than by
        /// field initializers.
        /// </summary>
        public static readonly DynamicObjectType ProcVersionModelType;
        public static readonly DynamicProperty ProcVerIdProperty;
        public static readonly DynamicProperty ProcDefIdProperty;
        public static readonly DynamicProperty VersionProperty;
        public static readonly DynamicProperty DefinitionXmlProperty;
        public static readonly DynamicProperty DesignerXmlProperty;
        public static readonly DynamicProperty EnableStatusProperty;
        public static readonly DynamicProperty DescriptionProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty CreateDateProperty;
        /// <summary>
        /// Wraps an existing DynamicObject; the accessors below then read and write its values
        /// through the static descriptors.
        /// </summary>
        public ProcVersionModel(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Builds a new, empty entity of the registered type and wraps it; values are filled
        /// afterwards through the setters.
        /// </summary>
        public ProcVersionModel()
            : this(new DynamicObject(ProcVersionModel.ProcVersionModelType)) { }
        /// <summary>
        /// Lets a DynamicObject be assigned directly where a ProcVersionModel is expected; each
        /// conversion creates a new wrapper.
        /// </summary>
        public static implicit operator ProcVersionModel(DynamicObject obj)
        {
            return new ProcVersionModel(obj);
        }
        public string ProcVerId
        {
            get
            {
                return (string)ProcVerIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ProcVerIdProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        public string ProcDefId
        {
            get
            {
                return (string)ProcDefIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ProcDefIdProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        public string Version
        {
            get
            {
                return (string)VersionProperty.GetValue(this.DataEntity);
            }
            set
            {
                VersionProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        public string DefinitionXml
        {
            get
            {
                return (string)DefinitionXmlProperty.GetValue(this.DataEntity);
            }
            set
            {
                DefinitionXmlProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        public string DesignerXml
        {
            get
            {
                return (string)DesignerXmlProperty.GetValue(this.DataEntity);
            }
            set
            {
                DesignerXmlProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        /// <summary>
        /// The column is registered as string, so the enum travels as its number in text: setting a
        /// value of 1 stores "1", and reading "1" gives Convert.ToInt32 = 1, cast back to
        /// EnableStatus. A null stored value converts to 0.
        /// </summary>
        public EnableStatus EnableStatus
        {
            get
            {
                return (EnableStatus)System.Convert.ToInt32(EnableStatusProperty.GetValue(this.DataEntity));
            }
            set
            {
                EnableStatusProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }
        /// <summary>
        /// Registered through LocaleHelper rather than as a plain simple property, so the getter
        /// reads the stored value back as a LocaleValue.
        /// </summary>
        public LocaleValue Description
        {
            get
            {
                return (LocaleValue)DescriptionProperty.GetValue(this.DataEntity);
            }
            set
            {
                DescriptionProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        /// <summary>
        /// The getter unboxes straight to long, so the stored value must be a boxed long.
        /// </summary>
        public long CreatorId
        {
            get
            {
                return (long)CreatorIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                CreatorIdProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        public System.DateTime CreateDate
        {
            get
            {
                return (System.DateTime)CreateDateProperty.GetValue(this.DataEntity);
            }
            set
            {
                CreateDateProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        /// <summary>
        /// Order matters: the type must exist before properties are registered on it, and each
        /// Register call returns the descriptor that the matching static field keeps for the
        /// accessors.
        /// </summary>
        static ProcVersionModel()
        {
            ProcVersionModel.ProcVersionModelType = new DynamicObjectType("ProcVersionModel", (DynamicObjectType)null, (System.Type)null, default(DataEntityTypeFlag), new object[]
            {
                new DataEntityTypeAttribute() { Alias = "T_IBPM_PROCVERSION" }
            });
            // ProcVerId is the only property marked as primary key; ProcDefId is explicitly set
            // not to be one.
            ProcVersionModel.ProcVerIdProperty = ProcVersionModel.ProcVersionModelType.RegisterSimpleProperty("ProcVerId", typeof(string), (object)null, false, new object[]
            {
                new SimplePropertyAttribute(true) { Alias = "FProcVerId", PrimaryKey = true }
            });
            ProcVersionModel.ProcDefIdProperty = ProcVersionModel.ProcVersionModelType.RegisterSimpleProperty("ProcDefId", typeof(string), (object)null, false, new object[]
            {
                new SimplePropertyAttribute(true) { Alias = "FProcDefId", PrimaryKey = false }
            });
            ProcVersionModel.VersionProperty = ProcVersionModel.ProcVersionModelType.RegisterSimpleProperty("Version", typeof(string), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FVersion" }
            });
            // Both XML bodies are held as strings in memory but declared with DbType.Xml for their
            // database columns.
            ProcVersionModel.DefinitionXmlProperty = ProcVersionModel.ProcVersionModelType.RegisterSimpleProperty("DefinitionXml", typeof(string), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FDefinitionXml", DbType = System.Data.DbType.Xml }
            });
            ProcVersionModel.DesignerXmlProperty = ProcVersionModel.ProcVersionModelType.RegisterSimpleProperty("DesignerXml", typeof(string), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FDesignerXml", DbType = System.Data.DbType.Xml }
            });
            // Declared as string, matching the numeric text that the EnableStatus setter writes.
            ProcVersionModel.EnableStatusProperty = ProcVersionModel.ProcVersionModelType.RegisterSimpleProperty("EnableStatus", typeof(string), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FEnableStatus" }
            });
            ProcVersionModel.DescriptionProperty = LocaleHelper.RegisterLocaleProperty(ProcVersionModel.ProcVersionModelType, "Description", typeof(string), new object[]
            {
                new SimplePropertyAttribute() { Alias = "FDescription" }
            }, typeof(string));
            // Registered as long and DateTime respectively, matching the casts in the CreatorId
            // and CreateDate getters.
            ProcVersionModel.CreatorIdProperty = ProcVersionModel.ProcVersionModelType.RegisterSimpleProperty("CreatorId", typeof(long), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FCreatorId" }
            });
            ProcVersionModel.CreateDateProperty = ProcVersionModel.ProcVersionModelType.RegisterSimpleProperty("CreateDate", typeof(System.DateTime), (object)null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FCreateDate" }
            });
        }
    }

}
