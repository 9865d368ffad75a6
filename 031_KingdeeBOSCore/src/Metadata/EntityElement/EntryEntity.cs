/*
 * Describes an entry (detail) entity: element type 35 and entity type ENTRY_TYPE, with settings
 * for a key field, copy rules and filters. It also holds a lazily created list of SubEntryEntity
 * children. The note hooks name their dynamic properties and selector items by joining Key, an
 * underscore and a column name. PropertyChangingCheck responds to designer edits: setting
 * ForbidCopy to true pushes it onto child sub entries, and primary-key and sequence names are
 * checked for clashes. Check adds a warning when the entry is mandatory but has no key field.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    [Serializable]
    public class EntryEntity : Entity
    {
        /// <summary>
        /// Backing list for ChildEntitys. It is created on first read and replaced only through the
        /// internal setter.
        /// </summary>
        private List<SubEntryEntity> _childEntitys;
        public EntryEntity()
          : this("")
        { }

        /// <summary>
        /// Starts as true, matching the DefaultValue(true) on AllowCopy.
        /// </summary>
        private bool _allowCopy = true;

        /// <summary>
        /// 表体分录过滤器
        /// </summary>
        private int _isFilterDisplay = 1;

        /// <summary>
        /// Sets ElementType to 35 and EntityType to ENTRY_TYPE (1), the same values given as
        /// defaults on the overriding properties.
        /// </summary>
        public EntryEntity(string key)
          : base(key)
        {
            this.ElementType = 35;
            this.EntityType = Entity.ENTRY_TYPE;
        }

        [SimpleProperty()]
        public string KeyField { get; set; }

        /// <summary>
        /// Returns the first field whose Key matches KeyField, ignoring case, or null when no field
        /// matches.
        /// </summary>
        public Field GetKeyField()
        {
            return Fields.Where(p => p.Key.EqualsIgnoreCase(this.KeyField)).FirstOrDefault();
        }

        /// <summary>
        /// Only adds serialization attributes. The value itself is still stored by the base class.
        /// </summary>
        [SimpleProperty(), DefaultValue(35)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        [Newtonsoft.Json.JsonIgnore]
        public List<SubEntryEntity> ChildEntitys
        {
            get
            {
                if (_childEntitys == null)
                {
                    _childEntitys = new List<SubEntryEntity>();
                }
                return _childEntitys;
            }
            internal set
            {
                _childEntitys = value;
            }
        }



        /// <summary>
        /// Redeclared so its serialization default is ENTRY_TYPE instead of the base default.
        /// </summary>
        [SimpleProperty, DefaultValue(Entity.ENTRY_TYPE)]
        public override Int32 EntityType { get; set; }

        /// <summary>
        /// 是否关键表
        /// </summary>
        [SimpleProperty, DefaultValue(0x00)]
        public int IsKeyEntry { get; set; }

        /// <summary>
        /// 禁止代码复制
        /// </summary>
        [DefaultValue(false), SimpleProperty]
        public bool ForbidCopy { get; set; }

        [DefaultValue(true), SimpleProperty()]
        public bool AllowCopy
        {
            get { return _allowCopy; }
            set { _allowCopy = value; }
        }

        /// <summary>
        /// 分录是否可以设置为行过滤器中的选项
        /// </summary>
        [DefaultValue(0x01), SimpleProperty()]
        public int IsFilterDisplay
        {
            get { return _isFilterDisplay; }
            set { _isFilterDisplay = value; }
        }


        [SimpleProperty(), DefaultValue(0x00)]
        public Int32 ShowFilterRow { get; set; }

        /// <summary>
        /// 不提供该属性的界面展示逻辑
        /// </summary>
        [SimpleProperty()]
        public bool IsFilterPanelUnVsibile { get; set; }

        /// <summary>
        /// Replaces the base registration, so no property named after the bare Key is created here.
        /// For example, Key "FEntity" with EntryPkFieldName "FEntryID" registers the String
        /// property "FEntity_FEntryID".
        /// </summary>
        public override void RegisterNoteDynamicProperty(DynamicObjectType dt)
        {
            var entryPkPropertyName = this.Key + "_" + this.EntryPkFieldName;
            if (!dt.Properties.Contains(entryPkPropertyName))
            {
                dt.RegisterSimpleProperty(entryPkPropertyName, typeof(String), null, false, new SimplePropertyAttribute() { Alias = entryPkPropertyName });
            }

            // A sequence property is only added when SeqFieldKey is set. It is registered as
            // String, using the same Key_name pattern.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.SeqFieldKey))
            {
                var seqPropertyName = this.Key + "_" + this.SeqFieldKey;
                if (!dt.Properties.Contains(seqPropertyName))
                {
                    dt.RegisterSimpleProperty(seqPropertyName, typeof(String), null, false, new SimplePropertyAttribute() { Alias = seqPropertyName });
                }
            }

        }

        /// <summary>
        /// Uses the same Key_name pattern as RegisterNoteDynamicProperty. The primary-key item maps
        /// to the property EntryPkFieldName. Existing items are matched ignoring case, so calling
        /// this twice adds nothing new.
        /// </summary>
        public override void AddNoteSelectedItem(List<SelectorItemInfo> selectedItems)
        {
            var entryPkKey = this.Key + "_" + this.EntryPkFieldName;
            if (!selectedItems.Exists(p => p.Key.Equals(entryPkKey, System.StringComparison.OrdinalIgnoreCase)))
            {
                var item = new SelectorItemInfo(entryPkKey)
                {
                    PropertyName = this.EntryPkFieldName
                };
                selectedItems.Add(item);
            }


            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.SeqFieldKey))
            {
                var seqKey = this.Key + "_" + this.SeqFieldKey;
                if (!selectedItems.Exists(p => p.Key.Equals(seqKey, System.StringComparison.OrdinalIgnoreCase)))
                {
                    selectedItems.Add(new SelectorItemInfo(seqKey));
                }
            }

        }

        /// <summary>
        /// Base checks run first. Each matching rule below then adds its message to the same result
        /// rather than returning early, so one change can produce several errors.
        /// </summary>
        public override PropertyCheckResult PropertyChangingCheck(AbstractBusinessMetadata info, Core.Designer.PropertyChangingEventArgs e)
        {
            
            PropertyCheckResult checkResult = base.PropertyChangingCheck(info, e);
 
            if (e.PropertyName.EqualsIgnoreCase("ForbidCopy") && e.Value.Equals(true))
            {
                //需求限制自动勾选子单据体
                var subEntryList = (from entity in ((FormMetadata)info).BusinessInfo.Entrys where entity is SubEntryEntity && entity.EntityType != 2 select entity as SubEntryEntity);
                foreach (var subEntry in subEntryList)
                {
                    if (subEntry.ParentEntityKey.EqualsIgnoreCase(Key))
                    {
                        ((SubEntryEntity)subEntry).ForbidCopy = true;
                    }                   
                }
            }

            // Primary-key clash checks run only when the new value is non-blank and the metadata
            // is a FormMetadata.
            if (e.PropertyName.EqualsIgnoreCase("EntryPkFieldName") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
            {
                if (info is FormMetadata)
                {
                    // A sub entry's key must differ from its parent entry's key. If the parent
                    // cannot be found, no error is added.
                    if (this is SubEntryEntity)
                    {
                        var subEntry =  this as SubEntryEntity;
                        var parentEntry = ((FormMetadata)info).BusinessInfo.GetEntryEntity(subEntry.ParentEntityKey);
                        if (parentEntry != null && e.Value.ToString().EqualsIgnoreCase(parentEntry.EntryPkFieldName))
                        {
                            checkResult.AddErrorMsg(
                                String.Format(ResManager.LoadKDString("子单据体[{0}]的主键[{1}]不能和父级单据体的主键一致","002024030036658",SubSystemType.BOS),
                                Key, e.Value.ToString()));
                        }

                    }
                    else
                    {
                        // A top-level entry's key must differ from the form's PkFieldName.
                        // Comparison ignores case.
                        if (e.Value.ToString().EqualsIgnoreCase(((FormMetadata)info).BusinessInfo.GetForm().PkFieldName))
                        {
                            checkResult.AddErrorMsg(
                                String.Format(ResManager.LoadKDString("单据体[{0}]的主键[{1}]不能和单据的主键一致","002024030036659",SubSystemType.BOS),
                                Key, e.Value.ToString()));
                        }
                    }

                    // Whichever branch ran above, the new key is also compared with the keys of
                    // every direct sub entry of this entry, adding one error for each clash.
                    var subEntryList = ((FormMetadata)info).BusinessInfo.Entrys.OfType<SubEntryEntity>().Where(a => a.ParentEntityKey.EqualsIgnoreCase(Key));
                    foreach (var item in subEntryList)
                    {
                        if (item.EntryPkFieldName.EqualsIgnoreCase(e.Value.ToString()))
                        {
                            checkResult.AddErrorMsg(
                                String.Format(ResManager.LoadKDString("父级单据体[{0}]的主键[{1}]不能和子单据体的主键一致","002024030037039",SubSystemType.BOS),
                                Key, e.Value.ToString()));
                        }
                    }
                }
            }
            // 序列化字段标识校验
            if (e.PropertyName.EqualsIgnoreCase("SeqFieldKey"))
            {
                // "FIndex" is reserved and rejected in any letter case. A null value is converted
                // to a string and compared like any other value.
                if (ObjectUtils.GetString(e.Value).EqualsIgnoreCase("FIndex"))
                {
                    checkResult.AddErrorMsg(ResManager.LoadKDString("FIndex为系统标识，不能设置为此标识", "002024000009491", SubSystemType.BOS));
                }
            }

            return checkResult;
        }

        /// <summary>
        /// Runs the Entity checks, including the EntryName warning, and then adds the key-field
        /// warning to the same result.
        /// </summary>
        public override PropertyCheckResult Check(
           AbstractBusinessMetadata metadata,
           int currentLocaleId,
           List<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty> propertys,
           ISV isv)
        {
            PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);

            CheckKeyField(metadata, propertys, checkResult);

            return checkResult;
        }

        /// <summary>
        /// The check is attached to the "MustInput" property definition and is skipped when no such
        /// definition is present.
        /// </summary>
        private void CheckKeyField(AbstractBusinessMetadata metadata, List<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            var propertyId = "MustInput";
            Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty propertyDefine = null;
            //属性实体定义不存在，或属性定义值不匹配报错，无需校验
            if (!TryGetPropertyDefine(propertys, propertyId, out propertyDefine)) return;

            // Only MustInput equal to 1 triggers the warning, while GetValidators creates a
            // validator for any non-zero value. A blank KeyField means GetKeyField has no field
            // name to match.
            if (MustInput == 1 && string.IsNullOrWhiteSpace(KeyField))
            {
                var errMsg = ResManager.LoadKDString("单据体设置为必录，请设置关键字段", "002024030022847", SubSystemType.BOS);

                checkResult.Add(errMsg, metadata.Id, metadata.Name.ToString(), Key, Name.ToString(), propertyId, propertyDefine.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
    }
}
