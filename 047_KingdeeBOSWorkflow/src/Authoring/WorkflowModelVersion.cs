/*
 * Wraps a DynamicObject as a workflow definition version stored in table t_wf_defversion, with the
 * static constructor registering every field and its column alias. Each typed property reads or
 * writes the wrapped DataEntity through its static DynamicProperty, so the view holds no copy of
 * the field values. The one exception is Definition, which deserializes DefinitionXml into a
 * Process on first read and caches it. Setting Definition serializes the Process back into
 * DefinitionXml.
 */
using System;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Workflow.Authoring
{
    public class WorkflowModelVersion : DynamicObjectView
    {
        /// <summary>
        /// Type descriptor built in the static constructor. The parameterless constructor uses it
        /// to create a new, empty entity.
        /// </summary>
        public static readonly DynamicObjectType WorkflowModelVersionType;
        /// <summary>
        /// Registered as the primary key (column FVersionId). The Definition getter copies it into
        /// the deserialized Process's ProcessId.
        /// </summary>
        public static readonly DynamicProperty VersionIdProperty;
        public static readonly DynamicProperty VersionCodeProperty;
        public static readonly DynamicProperty DefinitionXmlProperty;
        public static readonly DynamicProperty DesignerXmlProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty CreateTimeProperty;
        public static readonly DynamicProperty VersionProperty;
        public static readonly DynamicProperty DescriptionProperty;
        public static readonly DynamicProperty StatusProperty;

        /// <summary>
        /// Keeps the given object as DataEntity. Every property below reads and writes that same
        /// object.
        /// </summary>
        public WorkflowModelVersion(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Creates a fresh DynamicObject of the registered type. C# runs the static constructor
        /// before this, so WorkflowModelVersionType is already set.
        /// </summary>
        public WorkflowModelVersion()
            : this(new DynamicObject(WorkflowModelVersionType))
        {
        }

        /// <summary>
        /// Each conversion builds a new view. Two conversions of the same DynamicObject therefore
        /// share field values but not the Definition cache.
        /// </summary>
        public static implicit operator WorkflowModelVersion(DynamicObject obj)
        {
            return new WorkflowModelVersion(obj);
        }

        public string VersionId
        {
            get { return (string)WorkflowModelVersion.VersionIdProperty.GetValue(this.DataEntity); }
            set { WorkflowModelVersion.VersionIdProperty.SetValue(this.DataEntity, value); }
        }

        public string VersionCode
        {
            get { return (string)WorkflowModelVersion.VersionCodeProperty.GetValue(this.DataEntity); }
            set { WorkflowModelVersion.VersionCodeProperty.SetValue(this.DataEntity, value); }
        }

        public string DefinitionXml
        {
            get { return (string)WorkflowModelVersion.DefinitionXmlProperty.GetValue(this.DataEntity); }
            set { WorkflowModelVersion.DefinitionXmlProperty.SetValue(this.DataEntity, value); }
        }

        public string DesignerXml
        {
            get { return (string)WorkflowModelVersion.DesignerXmlProperty.GetValue(this.DataEntity); }
            set { WorkflowModelVersion.DesignerXmlProperty.SetValue(this.DataEntity, value); }
        }

        public long CreatorId
        {
            get { return (long)WorkflowModelVersion.CreatorIdProperty.GetValue(this.DataEntity); }
            set { WorkflowModelVersion.CreatorIdProperty.SetValue(this.DataEntity, value); }
        }

        public DateTime CreateTime
        {
            get { return (DateTime)WorkflowModelVersion.CreateTimeProperty.GetValue(this.DataEntity); }
            set { WorkflowModelVersion.CreateTimeProperty.SetValue(this.DataEntity, value); }
        }

        public string Version
        {
            get { return (string)WorkflowModelVersion.VersionProperty.GetValue(this.DataEntity); }
            set { WorkflowModelVersion.VersionProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Registered through LocaleHelper as a locale property, so the stored value is read back
        /// as a LocaleValue.
        /// </summary>
        public LocaleValue Description
        {
            get { return (LocaleValue)WorkflowModelVersion.DescriptionProperty.GetValue(this.DataEntity); }
            set { WorkflowModelVersion.DescriptionProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Status is stored as a string, not an int. The getter parses the stored text into the
        /// enum, and the setter writes the enum's integer value as text. For example, a member
        /// whose integer value is 2 is stored as "2" and read back as that member.
        /// </summary>
        public Models.EnumStatus.DefinitionVersionStatus Status
        {
            get { return (Models.EnumStatus.DefinitionVersionStatus)int.Parse(WorkflowModelVersion.StatusProperty.GetValue(this.DataEntity).ToString()); }
            set { WorkflowModelVersion.StatusProperty.SetValue(this.DataEntity, ((int)value).ToString()); }
        }

        /// <summary>
        /// 反序列化后的流程定义缓存（DefinitionXml 的对象化视图）
        /// </summary>
        private Process _definitionCache = null;

        /// <summary>
        /// Lazy object view of DefinitionXml. Writing DefinitionXml directly does not reset
        /// _definitionCache, so a Process that has already been read stays cached.
        /// </summary>
        public Process Definition
        {
            get
            {
                // When the XML is blank, nothing is cached and the getter returns null. The check
                // then repeats on the next read.
                if (this._definitionCache == null)
                {
                    string xml = (string)WorkflowModelVersion.DefinitionXmlProperty.GetValue(this.DataEntity);
                    if (!string.IsNullOrWhiteSpace(xml))
                    {
                        WorkflowSerializer serializer = new WorkflowSerializer();
                        this._definitionCache = serializer.Deserialize<Process>(xml);
                        // The deserialized Process takes this version's id as its ProcessId,
                        // whatever id the XML itself carries.
                        this._definitionCache.ProcessId = this.VersionId;
                    }
                }
                return this._definitionCache;
            }
            set
            {
                // A null value leaves DefinitionXml unchanged and only clears the cache. The next
                // read then deserializes the stored XML again.
                if (value != null)
                {
                    WorkflowSerializer serializer = new WorkflowSerializer();
                    DefinitionXmlProperty.SetValue(this.DataEntity, serializer.Serialize(value));
                }
                this._definitionCache = value;
            }
        }

        /// <summary>
        /// Defines the entity type and its properties once per application domain. Property names
        /// must match what the accessors above use, and aliases map each one to a column.
        /// </summary>
        static WorkflowModelVersion()
        {
            // The alias names the database table that backs this entity type.
            WorkflowModelVersionType = new DynamicObjectType("WorkflowModelVersion", null, null, DataEntityTypeFlag.Normal, new DataEntityTypeAttribute
            {
                Alias = "t_wf_defversion"
            });
            VersionIdProperty = WorkflowModelVersionType.RegisterSimpleProperty("VersionId", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "FVersionId", PrimaryKey = true
            });
            VersionCodeProperty = WorkflowModelVersionType.RegisterSimpleProperty("VersionCode", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FVersionCode"
            });
            // DefinitionXml and DesignerXml are both declared with DbType.Xml rather than as plain
            // strings.
            DefinitionXmlProperty = WorkflowModelVersionType.RegisterSimpleProperty("DefinitionXml", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FDefinitionXml", DbType = DbType.Xml
            });
            DesignerXmlProperty = WorkflowModelVersionType.RegisterSimpleProperty("DesignerXml", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FDesignerXml", DbType = DbType.Xml
            });
            CreatorIdProperty = WorkflowModelVersionType.RegisterSimpleProperty("CreatorId", typeof(long), null, false, new SimplePropertyAttribute
            {
                Alias = "FCreatorId"
            });
            CreateTimeProperty = WorkflowModelVersionType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute
            {
                Alias = "FCreateTime"
            });
            VersionProperty = WorkflowModelVersionType.RegisterSimpleProperty("Version", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FVersion"
            });
            // Description goes through LocaleHelper instead of RegisterSimpleProperty. This is why
            // the accessor casts the value to LocaleValue.
            DescriptionProperty = LocaleHelper.RegisterLocaleProperty(WorkflowModelVersionType, "Description", typeof(string), new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FDescription"
                }
            }, typeof(string));
            // Registered as a string, which is why the Status accessor converts with int.Parse and
            // ToString.
            StatusProperty = WorkflowModelVersionType.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FStatus"
            });
        }
    }
}
