/*
 * Wraps a DynamicObject as a typed write-back rule record mapped to the t_bf_writebackrule table.
 * A static constructor builds the entity type and registers its properties once for the whole
 * class. Every instance then reads and writes its wrapped object through those shared
 * DynamicProperty fields, so the typed properties hold no data of their own. The rule body lives
 * in DefinitionXml. DesignDefinition parses it into a WriteBackRuleElement on first read, caches
 * the result per wrapper, and serializes it back on set.
 */
using System;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow
{
    public class WriteBackRuleModel : DynamicObjectView
    {
        /// <exclude/>
        public static readonly DynamicObjectType WriteBackRuleModelType;
        /// <exclude/>
        public static readonly DynamicProperty IdProperty;
        /// <exclude/>
        public static readonly DynamicProperty NumberProperty;
        /// <exclude/>
        public static readonly DynamicProperty NameProperty;
        /// <exclude/>
        public static readonly DynamicProperty TargetFormIdProperty;
        /// <exclude/>
        public static readonly DynamicProperty DescriptionProperty;
        /// <exclude/>
        public static readonly DynamicProperty CreatorIdProperty;
        /// <exclude/>
        public static readonly DynamicProperty CreateDateProperty;
        /// <exclude/>
        public static readonly DynamicProperty ModifierIdProperty;
        /// <exclude/>
        public static readonly DynamicProperty ModifyDateProperty;
        /// <exclude/>
        public static readonly DynamicProperty DefinitionXmlProperty;

        /// <summary>
        /// Runs once before the class is first used. The fields are readonly, so the type and its
        /// properties cannot be replaced later. Each property maps to an F-prefixed column through
        /// Alias.
        /// </summary>
        static WriteBackRuleModel()
        {
            WriteBackRuleModelType = new DynamicObjectType("WriteBackRuleModel", null, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute
            {
                Alias = "t_bf_writebackrule"
            });
            // The string id is the record's key, marked PrimaryKey = true.
            IdProperty = WriteBackRuleModelType.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "FRuleId",
                PrimaryKey = true
            });
            NumberProperty = WriteBackRuleModelType.RegisterSimpleProperty("Number", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FNumber"
            });
            // Name and Description are registered through LocaleHelper rather than
            // RegisterSimpleProperty, and their getters read them as LocaleValue rather than
            // string.
            NameProperty = LocaleHelper.RegisterLocaleProperty(WriteBackRuleModelType, "Name", typeof(string), new object[] { new SimplePropertyAttribute
            {
                Alias = "FName"
            } }, typeof(string));
            TargetFormIdProperty = WriteBackRuleModelType.RegisterSimpleProperty("TargetFormId", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FTargetFormId"
            });
            DescriptionProperty = LocaleHelper.RegisterLocaleProperty(WriteBackRuleModelType, "Description", typeof(string), new object[] { new SimplePropertyAttribute
            {
                Alias = "FDescription"
            } }, typeof(string));
            CreatorIdProperty = WriteBackRuleModelType.RegisterSimpleProperty("CreatorId", typeof(int), null, false, new SimplePropertyAttribute
            {
                Alias = "FCreatorId"
            });
            CreateDateProperty = WriteBackRuleModelType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false, new SimplePropertyAttribute
            {
                Alias = "FCreateDate"
            });
            ModifierIdProperty = WriteBackRuleModelType.RegisterSimpleProperty("ModifierId", typeof(int), null, false, new SimplePropertyAttribute
            {
                Alias = "FModifierId"
            });
            ModifyDateProperty = WriteBackRuleModelType.RegisterSimpleProperty("ModifyDate", typeof(DateTime), null, false, new SimplePropertyAttribute
            {
                Alias = "FModifyDate"
            });
            // Holds the serialized rule definition that DesignDefinition reads and writes, typed
            // as DbType.Xml.
            DefinitionXmlProperty = WriteBackRuleModelType.RegisterSimpleProperty("DefinitionXml", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FDefinitionXml",
                DbType = DbType.Xml
            });
        }

        /// <summary>
        /// Wraps a fresh, empty DynamicObject of this type.
        /// </summary>
        public WriteBackRuleModel()
            : this(new DynamicObject(WriteBackRuleModelType))
        {
        }

        public WriteBackRuleModel(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Each conversion makes a new wrapper. Wrappers made from the same DynamicObject share its
        /// data, but each has its own DesignDefinition cache.
        /// </summary>
        public static implicit operator WriteBackRuleModel(DynamicObject obj)
        {
            return new WriteBackRuleModel(obj);
        }

        public string Id
        {
            get
            {
                return (string)((object)IdProperty.GetValue(base.DataEntity));
            }
            set
            {
                IdProperty.SetValue(base.DataEntity, value);
            }
        }

        public string Number
        {
            get
            {
                return (string)((object)NumberProperty.GetValue(base.DataEntity));
            }
            set
            {
                NumberProperty.SetValue(base.DataEntity, value);
            }
        }

        public LocaleValue Name
        {
            get
            {
                return (LocaleValue)NameProperty.GetValue(base.DataEntity);
            }
            set
            {
                NameProperty.SetValue(base.DataEntity, value);
            }
        }

        public string TargetFormId
        {
            get
            {
                return (string)((object)TargetFormIdProperty.GetValue(base.DataEntity));
            }
            set
            {
                TargetFormIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public LocaleValue Description
        {
            get
            {
                return (LocaleValue)DescriptionProperty.GetValue(base.DataEntity);
            }
            set
            {
                DescriptionProperty.SetValue(base.DataEntity, value);
            }
        }

        public int CreatorId
        {
            get
            {
                return (int)CreatorIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                CreatorIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public DateTime CreateDate
        {
            get
            {
                return (DateTime)CreateDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                CreateDateProperty.SetValue(base.DataEntity, value);
            }
        }

        public int ModifierId
        {
            get
            {
                return (int)ModifierIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                ModifierIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public DateTime ModifyDate
        {
            get
            {
                return (DateTime)ModifyDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                ModifyDateProperty.SetValue(base.DataEntity, value);
            }
        }

        public string DefinitionXml
        {
            get
            {
                return (string)DefinitionXmlProperty.GetValue(base.DataEntity);
            }
            set
            {
                DefinitionXmlProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Per-wrapper cache of the parsed definition; null means it has not been parsed yet.
        /// </summary>
        private WriteBackRuleElement _designDefinitionCache;

        public WriteBackRuleElement DesignDefinition
        {
            get
            {
                // Parsed once per wrapper. After the first read, writing DefinitionXml does not
                // change what this getter returns, while assigning DesignDefinition does.
                if (_designDefinitionCache == null)
                {
                    // With null, empty or blank XML, an empty WriteBackRuleElement is cached and
                    // returned, so this path never returns null.
                    _designDefinitionCache = new WriteBackRuleElement();
                    string str = (string)DefinitionXmlProperty.GetValue(base.DataEntity);
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        Kingdee.BOS.Serialization.DcxmlSerializer dcxmlSerializer = GetDcxmlSerializer();
                        // Deserializes with the binder from GetDcxmlSerializer. If the result is
                        // not a WriteBackRuleElement, the cast throws InvalidCastException.
                        _designDefinitionCache = (WriteBackRuleElement)dcxmlSerializer.DeserializeFromString(str, null);
                    }
                }
                return _designDefinitionCache;
            }
            set
            {
                // A non-null value is serialized into DefinitionXml right away. Later changes to
                // the same element are not written back until it is assigned again.
                if (value != null)
                {
                    Kingdee.BOS.Serialization.DcxmlSerializer dcxmlSerializer = GetDcxmlSerializer();
                    DefinitionXmlProperty.SetValue(base.DataEntity, dcxmlSerializer.SerializeToString(value, null));
                }
                // Assigning null clears only the cache and leaves DefinitionXml as it was, so the
                // next get parses the stored XML again.
                _designDefinitionCache = value;
            }
        }

        /// <summary>
        /// Builds a new serializer with a new BusinessFlowDcxmlBinder on each call, so callers
        /// never share serializer state.
        /// </summary>
        public static Kingdee.BOS.Serialization.DcxmlSerializer GetDcxmlSerializer()
        {
            var dcxmlBinder = new BusinessFlowDcxmlBinder();
            var dcxmlSerializer = new Kingdee.BOS.Serialization.DcxmlSerializer(dcxmlBinder);
            return dcxmlSerializer;
        }
    }
}
