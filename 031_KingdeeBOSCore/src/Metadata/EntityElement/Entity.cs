/*
 * Describes a form entity: the table it maps to, the fields it holds, its SQL alias and its row
 * defaults. Runtime hooks register dynamic properties on a DynamicObjectType and supply validators
 * from these settings. Check adds metadata warnings on top of the Element checks. At construction,
 * SchemaType is 0 and DefaultRows is 1, and the Fields, SplitTables, GroupColumnInfo and
 * EntityServiceRules collections are created empty. EntryEntity derives from this class and
 * overrides the note hooks, EntityType and the checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Metadata.GroupElement;
using System.Data;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    [Serializable]
    public class Entity : Element
    {
        /// <summary>
        /// Codes stored in EntityType. EntryEntity's constructor sets ENTRY_TYPE (1), and its
        /// ForbidCopy cascade skips sub entries whose type is 2, the LINK_TYPE value.
        /// </summary>
        public const Int32 HEAD_TYPE = 0;
        public const Int32 ENTRY_TYPE = 1;
        public const Int32 LINK_TYPE = 2;

        /// <summary>
        /// TableAlias prefixes Seq with this value, so every entity gets an alias of the form
        /// t&lt;Seq&gt;.
        /// </summary>
        public const string ALIAS_PREFIX = "t";

        /// <summary>
        /// NonSerialized, so after a binary serialization round trip this is null until PkFieldType
        /// is assigned again.
        /// </summary>
        [NonSerialized]
        private System.Type _pkFieldType;

        /// <summary>
        /// Backing list for Fields. Its setter is internal, so outside code can change the list's
        /// contents but cannot swap in another list.
        /// </summary>
        private List<Field> fields;
        private List<SplitTable> _SplitTables;

        public Entity()
          : this("") { }

        private string _entryPkFieldName = string.Empty; // 单据体主键字段名
        private string _strEsLogTable = string.Empty; // ES日志表名


        // 协同流程相关属性
        private string _CvpRelationTable = string.Empty; // 协同流程关联表名

        private string _CvpRelationTableL = string.Empty; // 协同流程关联表(多语言)名



        /// <summary>
        /// The defaults set here agree with the DefaultValue attributes on SchemaType (0) and
        /// DefaultRows (1). The collections are created here so callers can add to them without
        /// first checking for null.
        /// </summary>
        public Entity(string key)
          : base(key)
        {
            SchemaType = 0;
            Fields = new List<Field>();
            DefaultRows = 1;
            SplitTables = new List<SplitTable>();
            GroupColumnInfo = new GroupColumnInfo();
            EntityServiceRules = new List<EntityServiceRule>();

        }

        /// <summary>
        /// 拆分表存储规则
        /// </summary>
        [SimpleProperty(), DefaultValue(0)]
        public int SchemaType { get; set; }

        /// <summary>
        /// Excluded from JSON output. Unlike SplitTables, this getter does not recreate the list if
        /// it has been set to null.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public List<Field> Fields
        {
            get
            {
                return fields;
            }
            internal set
            {
                fields = value;
            }
        }

        public System.Type PkFieldType
        {
            get
            {
                return _pkFieldType;
            }
            set
            {
                _pkFieldType = value;
            }
        }
        // 单据体的用户名称
        [SimpleProperty]
        public string EntryName { get; set; }
        // 单据体主键字段名
        [SimpleProperty]
        public string EntryPkFieldName { get { return _entryPkFieldName; } set { _entryPkFieldName = value; } }
        /// <summary>
        /// Feeds TableAlias. Two entities with the same Seq would get the same SQL alias.
        /// </summary>
        [SimpleProperty]
        public int Seq { get; set; }

        public string EsLogTable { get { return _strEsLogTable; } set { _strEsLogTable = value; } }


        // 协同流程相关属性                
        /// <summary>
        /// 表单元数据协同流程关联表名
        /// </summary>
        public string CvpRelationTable { get { return _CvpRelationTable; } set { _CvpRelationTable = value; } }

        /// <summary>
        /// 表单元数据协同流程关联表(多语言)名
        /// </summary>
        public string CvpRelationTableL { get { return _CvpRelationTableL; } set { _CvpRelationTableL = value; } }

        #region Fields
        // 物理表名
        [SimpleProperty]
        public string TableName { get; set; }

        /// <summary>
        /// When non-empty, RegisterSeqDynamicProperty maps a property named "Seq" onto a column
        /// with this alias.
        /// </summary>
        [SimpleProperty()]
        public string SeqFieldKey { get; set; }

        /// <summary>
        /// 用以标记子实体来源于实体的分录实体字段的Key
        /// </summary>
        [SimpleProperty()]
        public string SrcEntityDisaFieldKey { get; set; }

        [ComplexProperty()]
        public GroupColumnInfo GroupColumnInfo { get; set; }

        /// <summary>
        /// 服务通用规则，如护航时效
        /// </summary>
        [CollectionProperty()]
        public List<EntityServiceRule> EntityServiceRules { get; set; }
        #endregion


        /// <summary>
        /// Initialized to 1 in the constructor, matching the declared default.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1)]
        public Int32 DefaultRows { get; set; }

        /// <summary>
        /// 解析SQL所用别名
        /// </summary>
        public string TableAlias
        {
            // Computed on every read. For example, Seq = 3 gives "t3", and Seq = 0 gives "t0".
            get
            {
                return $"{ALIAS_PREFIX}{this.Seq}";
            }
        }

        /// <summary>
        /// 单据体录入时必输行数
        /// </summary>
        [SimpleProperty]
        public int MustInput { get; set; }


        /// <summary>
        /// Virtual so EntryEntity can redeclare it with its own default of ENTRY_TYPE.
        /// </summary>
        [SimpleProperty]
        public virtual Int32 EntityType { get; set; }

        [CollectionProperty]
        public List<SplitTable> SplitTables
        {
            // Created lazily, so reading this property never returns null, even after the setter
            // has been given null.
            get
            {
                if (_SplitTables == null)
                {
                    _SplitTables = new List<SplitTable>();
                }

                return _SplitTables;
            }
            set
            {
                _SplitTables = value;
            }
        }

        /// <summary>
        /// 列表是否缺省显示，缺省不显示是0
        /// </summary>
        [SimpleProperty, DefaultValue(0x00)]
        public int ListDefaultShow { get; set; }

        #region 非序列化部分属性
        /// <summary>
        /// Fixed value of 2 for every entity. Subclasses only change it by overriding again.
        /// </summary>
        public override int BusinessServiceType
        {
            get
            {
                return 2;
            }
        }

        public EntityTableSchema EntityTableSchema { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public DynamicObjectType DynamicObjectType { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public DynamicProperty DynamicProperty { get; set; }

        /// <summary>
        ///  SourceEntity.SeqField => DestEntity.FieldSeq
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DynamicProperty SeqDynamicProperty { get; private set; }


        /// <summary>
        ///  DestEntity.DisaSrcEntityField => DestEntity.FieldDisa
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DynamicProperty SrcDisaEntityDynamicProperty { get; private set; }
        #endregion

        /// <summary>
        /// Builds the ORM type attributes. An entity with a TableName maps to that table through
        /// DataEntityTypeAttribute.Alias. An entity with no TableName gets DbIgnoreAttribute
        /// instead, so it has no table of its own.
        /// </summary>
        protected internal virtual List<object> GetDataEntityTypeAttribute()
        {
            List<object> atts = new List<object>();

            if (!String.IsNullOrEmpty(TableName))
            {
                atts.Add(new DataEntityTypeAttribute() { Alias = TableName });
            }
            else
            {
                atts.Add(new DbIgnoreAttribute());
            }

            // 序列号
            var seqName = string.Empty;
            if (!String.IsNullOrEmpty(seqName))
            {
                atts.Add(new SequenceAttribute(seqName));
            }

            return atts;
        }


        /// <summary>
        /// Always returns "VARCHAR(36)". This is the column type for the string property that
        /// RegisterSrcDisaEntityFieldProperty registers.
        /// </summary>
        public string GetSrcDisaEntityFieldDBType()
        {
            return "VARCHAR(36)";
        }


        /// <summary>
        /// Does nothing when SeqFieldKey is empty, and SeqDynamicProperty then keeps its previous
        /// value (null if never set). Otherwise it registers an Int32 property "Seq" aliased to
        /// SeqFieldKey and keeps it for later reads.
        /// </summary>
        internal void RegisterSeqDynamicProperty(DynamicObjectType dt)
        {
            if (!String.IsNullOrEmpty(SeqFieldKey))
            {
                SeqDynamicProperty = dt.RegisterSimpleProperty("Seq", typeof(System.Int32), null, false,
                                                               new SimplePropertyAttribute() { Alias = SeqFieldKey });
            }
        }

        /// <summary>
        /// Works like RegisterSeqDynamicProperty, but registers a String property "SrcEntityDisa"
        /// aliased to SrcEntityDisaFieldKey. It only does so when that key is set.
        /// </summary>
        internal void RegisterSrcDisaEntityFieldProperty(DynamicObjectType dt)
        {
            if (!String.IsNullOrEmpty(SrcEntityDisaFieldKey))
            {
                SrcDisaEntityDynamicProperty = dt.RegisterSimpleProperty("SrcEntityDisa", typeof(System.String), null, false,
                                               new SimplePropertyAttribute() { Alias = SrcEntityDisaFieldKey });
            }
        }

        /// <summary>
        /// Registers a String property named after the entity Key. The Contains check makes
        /// repeated calls on the same type harmless. EntryEntity replaces this with its own
        /// key-and-field-name scheme.
        /// </summary>
        public virtual void RegisterNoteDynamicProperty(DynamicObjectType dt)
        {
            if (!dt.Properties.Contains(this.Key))
            {
                dt.RegisterSimpleProperty(this.Key, typeof(String), null, false, new SimplePropertyAttribute() { Alias = this.Key });
            }
        }

        /// <summary>
        /// Adds nothing for a plain entity. EntryEntity overrides it to add its primary-key and
        /// sequence columns.
        /// </summary>
        public virtual void AddNoteSelectedItem(List<SelectorItemInfo> selectedItems)
        {
        }

        /// <summary>
        /// Any non-zero MustInput yields exactly one MustInputValidation validator, tied to this
        /// entity's Key. A MustInput of 0 yields an empty list, never null.
        /// </summary>
        public virtual List<AbstractValidator> GetValidators()
        {
            List<Kingdee.BOS.Core.Validation.AbstractValidator> list = new List<AbstractValidator>();
            if (this.MustInput != 0)
            {
                Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity.MustInputValidation mustInputValidation = new Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity.MustInputValidation
                {
                    DisplayToFieldKey=this.Key
                };
                AbstractValidator abstractValidator = mustInputValidation.CreateValidator();
                abstractValidator.EntityKey = this.Key;
                list.Add(abstractValidator);
            }
            return list;
        }


        /// <summary>
        /// Runs the base Element checks first. The EntryName warning is then added to the same
        /// result object.
        /// </summary>
        public override PropertyCheckResult Check(
           AbstractBusinessMetadata metadata,
           int currentLocaleId,
           List<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty> propertys,
           ISV isv)
        {
            PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);

            CheckEntryName(metadata, propertys, checkResult);

            return checkResult;
        }

        /// <summary>
        /// Only runs when a property definition for "EntryName" is found among propertys. A blank
        /// or whitespace EntryName then adds a Warning, not an error, to checkResult.
        /// </summary>
        protected virtual void CheckEntryName(AbstractBusinessMetadata metadata, List<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            var propertyId = "EntryName";
            Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty propertyDefine = null;
            //属性实体定义不存在，或属性定义值不匹配报错，无需校验
            if (!TryGetPropertyDefine(propertys, propertyId, out propertyDefine)) return;

            if (string.IsNullOrWhiteSpace(EntryName))
            {
                var errMsg = ResManager.LoadKDString("ORM实体名必须设置，未设置此属性将导致该实体上的字段不能绑定数据", "002024030022848", SubSystemType.BOS);

                checkResult.Add(errMsg, metadata.Id, metadata.Name.ToString(), Key, Name.ToString(), propertyId, propertyDefine.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);

            }
        }

    }
}
