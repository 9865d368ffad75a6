/*
 * Gives typed access to one workflow process definition record. That record is a DynamicObject
 * mapped to the t_wf_procdef table. The static constructor builds one shared DynamicObjectType and
 * registers every column on it. Each instance property then reads and writes its value through
 * those shared property descriptors against the wrapped DataEntity. Versions wraps the child
 * collection on first read. DesignDefinition parses DefinitionXml into a Process on first read and
 * keeps it. Only the DesignDefinition setter writes that parsed definition back as XML. Implicit
 * conversions let callers pass a DynamicObject and this view interchangeably.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Newtonsoft.Json;
using System.Xml;
using Kingdee.BOS.Orm.Metadata;

namespace Kingdee.BOS.Workflow.Authoring
{
    /// <summary>
    /// Holds no column data of its own; every value lives in the wrapped DataEntity, and only the
    /// two cache fields below are per-view state.
    /// </summary>
    public class WorkflowModel : DynamicObjectView
    {
        /// <summary>
        /// Shared schema for every instance, built once in the static constructor; the descriptors
        /// below only work against objects created from this type.
        /// </summary>
        public static readonly DynamicObjectType WorkflowModelType;
        public static readonly DynamicProperty IdProperty;
        public static readonly DynamicProperty IsCustomizedProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty CreateTimeProperty;
        public static readonly DynamicProperty DisplayNameProperty;
        public static readonly DynamicProperty DescriptionProperty;
        public static readonly DynamicProperty VersionIdProperty;
        /// <summary>
        /// Status and EnableStatus are registered as string columns even though their accessors
        /// expose enums; the number is stored as text.
        /// </summary>
        public static readonly DynamicProperty StatusProperty;
        public static readonly DynamicProperty EnableStatusProperty;
        public static readonly DynamicProperty StatusFieldProperty;
        public static readonly DynamicProperty NumberProperty;

        public static readonly DynamicProperty ModifierIdProperty;
        public static readonly DynamicProperty ModifyTimeProperty;
        public static readonly DynamicProperty DesignerXmlProperty;
        public static readonly DynamicProperty DefinitionXmlProperty;
        public static readonly DynamicProperty ObjectTypeIdProperty;
        /// <summary>
        /// Child collection of version records, typed by the WorkflowModelVersion schema rather
        /// than by a column alias.
        /// </summary>
        public static readonly DynamicProperty VersionsProperty;
        public static readonly DynamicProperty ProcessTypeProperty;
        public static readonly DynamicProperty IsTemplateProperty;

        #region cache

        /// <summary>
        /// Built on the first read of Versions and then reused by this view.
        /// </summary>
        private DynamicObjectViewCollection<WorkflowModelVersion> _versions;
        /// <summary>
        /// Parsed form of DefinitionXml, filled on the first read of DesignDefinition or by its
        /// setter.
        /// </summary>
        private Process _designDefinitionCache;

        #endregion

        #region constructor

        /// <summary>
        /// Creates an empty record of the shared schema, so every property descriptor applies to
        /// it.
        /// </summary>
        public WorkflowModel()
            : this(new DynamicObject(WorkflowModelType))
        {

        }

        /// <summary>
        /// Wraps an existing record as is; the shown code does not check that it was built from
        /// WorkflowModelType.
        /// </summary>
        public WorkflowModel(DynamicObject obj)
            : base(obj)
        {

        }

        /// <summary>
        /// Builds a new view on each conversion, so two conversions of one record do not share the
        /// Versions or DesignDefinition caches.
        /// </summary>
        public static implicit operator WorkflowModel(DynamicObject obj)
        {
            return new WorkflowModel(obj);
        }

        /// <summary>
        /// A null view converts to null instead of throwing.
        /// </summary>
        public static implicit operator DynamicObject(WorkflowModel view)
        {
            return view == null ? null : view.DataEntity;
        }

        #endregion

        #region ctor

        /// <summary>
        /// Runs once before first use of the class, so every descriptor field is set before any
        /// instance property is read.
        /// </summary>
        static WorkflowModel()
        {
            // The alias names the backing table; the per-property aliases below name its columns.
            WorkflowModelType = new DynamicObjectType("WorkflowModel", null, null, 0, new DataEntityTypeAttribute()
            {
                Alias = "t_wf_procdef",
            });

            // The string Id is the key column and is also copied into the parsed Process as its
            // ProcessId.
            IdProperty = WorkflowModelType.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "FProcDefId",
                PrimaryKey = true,
            });
            IsCustomizedProperty = WorkflowModelType.RegisterSimpleProperty("IsCustomized", typeof(bool), null, false, new SimplePropertyAttribute()
            {
                Alias = "FIsCustomized",
            });
            CreatorIdProperty = WorkflowModelType.RegisterSimpleProperty("CreatorId", typeof(int), null, false, new SimplePropertyAttribute()
            {
                Alias = "FCreatorId",
            });
            CreateTimeProperty = WorkflowModelType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute()
            {
                Alias = "FCreateTime",
            });
            // Registered through LocaleHelper so the value is a LocaleValue; the result is cast
            // with as, so a returned object that is not a DynamicProperty leaves this field null.
            DisplayNameProperty = LocaleHelper.RegisterLocaleProperty(WorkflowModelType, "DisplayName", typeof(string),
                new object[]
                {
                    new SimplePropertyAttribute()
                    {
                        Alias = "FDisplayName",
                    }
                }, typeof(string)) as DynamicProperty;

            // Same localized registration as DisplayName, for the description text.
            DescriptionProperty = LocaleHelper.RegisterLocaleProperty(WorkflowModelType, "Description", typeof(string),
                new object[]
                {
                    new SimplePropertyAttribute()
                    {
                        Alias = "FDescription",
                    }
                }, typeof(string)) as DynamicProperty;

            VersionIdProperty = WorkflowModelType.RegisterSimpleProperty("VersionId", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FVersionId",
            });
            StatusProperty = WorkflowModelType.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FStatus",
            });
            EnableStatusProperty = WorkflowModelType.RegisterSimpleProperty("EnableStatus", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FEnableStatus",
            });
            StatusFieldProperty = WorkflowModelType.RegisterSimpleProperty("StatusField", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FStatusField",
            });
            NumberProperty = WorkflowModelType.RegisterSimpleProperty("Number", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FNumber",
            });
            ModifierIdProperty = WorkflowModelType.RegisterSimpleProperty("ModifierId", typeof(int), null, false, new SimplePropertyAttribute()
            {
                Alias = "FModifierId",
            });
            ModifyTimeProperty = WorkflowModelType.RegisterSimpleProperty("ModifyTime", typeof(DateTime), null, false, new SimplePropertyAttribute()
            {
                Alias = "FModifyTime",
            });
            // Both XML columns use the Xml database type; DefinitionXml is the text that
            // DesignDefinition parses.
            DesignerXmlProperty = WorkflowModelType.RegisterSimpleProperty("DesignerXml", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FDesignerXml",
                DbType = System.Data.DbType.Xml,
            });
            DefinitionXmlProperty = WorkflowModelType.RegisterSimpleProperty("DefinitionXml", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FDefinitionXml",
                DbType = System.Data.DbType.Xml,
            });
            ObjectTypeIdProperty = WorkflowModelType.RegisterSimpleProperty("ObjectTypeId", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FObjectTypeId",
            });

            // Registered with no attribute; its version entries come from the nested
            // WorkflowModelVersion type.
            VersionsProperty = WorkflowModelType.RegisterCollectionProperty("Versions", WorkflowModelVersion.WorkflowModelVersionType
                , null);

            ProcessTypeProperty = WorkflowModelType.RegisterSimpleProperty("ProcessType", typeof(int), null, false, new SimplePropertyAttribute()
            {
                Alias = "FProcessType",
            });
            // A bool held in a one-character fixed-length column instead of a native boolean
            // column.
            IsTemplateProperty = WorkflowModelType.RegisterSimpleProperty("IsTemplate", typeof(bool), null, false, new SimplePropertyAttribute()
            {
                Alias = "FIsTemplate",
                DbType = System.Data.DbType.StringFixedLength,
                Size = 1

            });
        }

        #endregion

        #region Properties

        public String Id
        {
            get
            {
                return (String)IdProperty.GetValue(DataEntity);
            }
            set
            {
                IdProperty.SetValue(DataEntity, value);
            }
        }

        public Boolean IsCustomized
        {
            get
            {
                return (Boolean)IsCustomizedProperty.GetValue(DataEntity);
            }
            set
            {
                IsCustomizedProperty.SetValue(DataEntity, value);
            }
        }

        public Int32 CreatorId
        {
            get
            {
                return (Int32)CreatorIdProperty.GetValue(DataEntity);
            }
            set
            {
                CreatorIdProperty.SetValue(DataEntity, value);
            }
        }

        public DateTime CreateTime
        {
            get
            {
                return (DateTime)CreateTimeProperty.GetValue(DataEntity);
            }
            set
            {
                CreateTimeProperty.SetValue(DataEntity, value);
            }
        }

        public LocaleValue DisplayName
        {
            get
            {
                return (LocaleValue)DisplayNameProperty.GetValue(DataEntity);
            }
            set
            {
                DisplayNameProperty.SetValue(DataEntity, value);
            }
        }

        public LocaleValue Description
        {
            get
            {
                return (LocaleValue)DescriptionProperty.GetValue(DataEntity);
            }
            set
            {
                DescriptionProperty.SetValue(DataEntity, value);
            }
        }

        public String VersionId
        {
            get
            {
                return (String)VersionIdProperty.GetValue(DataEntity);
            }
            set
            {
                VersionIdProperty.SetValue(DataEntity, value);
            }
        }

        public DefinitionStatus Status
        {
            get
            {
               // The stored text is parsed back to the enum; for example a stored "2" becomes
               // (DefinitionStatus)2. A null value makes ToString throw, and non-numeric text
               // makes Int32.Parse throw FormatException.
               return (DefinitionStatus)Int32.Parse(StatusProperty.GetValue(DataEntity).ToString());
            }
            set
            {
                // Writes the enum's integer value as decimal text, so setting (DefinitionStatus)2
                // stores "2".
                StatusProperty.SetValue(DataEntity, ((int)value).ToString());
            }
        }

        public EnableStatus EnableStatus
        {
            get
            {
                // Same text-to-enum round trip as Status, using the EnableStatus column.
                return (EnableStatus)Int32.Parse(EnableStatusProperty.GetValue(DataEntity).ToString());
            }
            set
            {
                // Stores the enum's integer as decimal text, matching the string column type.
                EnableStatusProperty.SetValue(DataEntity, ((int)value).ToString());
            }
        }

        public string Number
        {
            get
            {
                return (String)NumberProperty.GetValue(DataEntity);
            }
            set
            {
                NumberProperty.SetValue(DataEntity, value);
            }
        }

        public int ModifierId
        {
            get
            {
                return (int)ModifierIdProperty.GetValue(DataEntity);
            }
            set
            {
                ModifierIdProperty.SetValue(DataEntity, value);
            }
        }

        public DateTime ModifyTime
        {
            get
            {
                return (DateTime)ModifyTimeProperty.GetValue(DataEntity);
            }
            set
            {
                ModifyTimeProperty.SetValue(DataEntity, value);
            }
        }

        public string ObjectTypeId
        {
            get
            {
                return (string)ObjectTypeIdProperty.GetValue(DataEntity);
            }
            set
            {
                ObjectTypeIdProperty.SetValue(DataEntity, value);
            }
        }

        public string DesignerXml
        {
            get
            {
                return (string)DesignerXmlProperty.GetValue(DataEntity);
            }
            set
            {
                DesignerXmlProperty.SetValue(DataEntity, value);
            }
        }

        public string DefinitionXml
        {
            get
            {
                return (string)DefinitionXmlProperty.GetValue(DataEntity);
            }
            set
            {
                DefinitionXmlProperty.SetValue(DataEntity, value);
            }
        }

        public ProcessType ProcessType
        {
            get
            {
                // The stored value is unboxed to int before the enum cast; this depends on the
                // column holding an int, and a null value throws on unboxing.
                return (ProcessType)(int)ProcessTypeProperty.GetValue(DataEntity);
            }
            set
            {
                // Stores the underlying int so the value matches the column's registered int type.
                ProcessTypeProperty.SetValue(DataEntity, (int)value);
            }
        }

        public bool IsTemplate
        {
            get
            {
                // The plain cast relies on the column holding a bool; a null value throws on
                // unboxing.
                return (bool)IsTemplateProperty.GetValue(DataEntity);
            }
            set
            {
                IsTemplateProperty.SetValue(DataEntity, value);
            }
        }
        #endregion

        public String StatusField
        {
            get
            {
                return (String)StatusFieldProperty.GetValue(DataEntity);
            }
            set
            {
                StatusFieldProperty.SetValue(DataEntity, value);
            }
        }

        public DynamicObjectViewCollection<WorkflowModelVersion> Versions
        {
            get
            {
                // The wrapper is created only once per view, over the collection object held by
                // DataEntity at that moment.
                if (_versions == null)
                {
                    _versions = new DynamicObjectViewCollection<WorkflowModelVersion>((DynamicObjectCollection)VersionsProperty.GetValue(DataEntity));
                }
                return _versions;
            }
        }

        public Process DesignDefinition
        {
            get
            {
                // The cache is tested for null only, so a blank DefinitionXml leaves it null and
                // each read tries to parse again.
                if (_designDefinitionCache == null)
                {
                    var listXml = DefinitionXmlProperty.GetValue(DataEntity) as String;
                    // Null, empty or whitespace-only XML skips parsing, and the getter returns
                    // null.
                    if (!string.IsNullOrWhiteSpace(listXml))
                    {
                        var ser = new WorkflowSerializer();
                        // Parses the full stored definition text into a Process graph.
                        _designDefinitionCache = ser.Deserialize<Process>(listXml);
                        // Overwrites the parsed process id with this record's Id, so the record's
                        // key wins over any id carried in the XML.
                        _designDefinitionCache.ProcessId = this.Id;
                    }
                }
                return _designDefinitionCache;
            }
            set
            {
                // A null value leaves DefinitionXml unchanged but clears the cache, so the next
                // read parses the stored XML again.
                if (value != null)
                {
                    var ser = new WorkflowSerializer();
                    // Serializes the given Process into DefinitionXml, so the stored text and the
                    // cached object match after this setter runs.
                    DefinitionXmlProperty.SetValue(DataEntity, ser.Serialize(value));
                }
                _designDefinitionCache = value;
            }
        }
    }
}
