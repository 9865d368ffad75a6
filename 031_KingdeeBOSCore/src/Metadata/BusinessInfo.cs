/*
 * Holds a form's runtime metadata and derives several models from it. The metadata is kept as a
 * case-insensitive key index, an element list in add order, and an entity list whose first item is
 * treated as the head entity. From the entities and their fields it builds cached ORM dynamic
 * object types, optionally after generating link entities from the form's link settings. It also
 * builds DTO type trees for service and Web API use, query infos, dependency-rule tables, and
 * trimmed, cached sub-instances that keep only chosen fields. Elements enter through Add, which
 * indexes them and attaches fields to their owning entity by EntityKey, and leave through Remove;
 * BeginInit/EndInit stage elements and then add the form before entities and entities before
 * fields, while binary and JSON loads add elements in their stored order. Most derived results are
 * built lazily and cached on the instance, so they reflect the element set present at first
 * request unless rebuilt or cleared.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.StateTracker;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// Binary serialization writes and reads only the keys isruntime, elements and mainorgfield;
    /// all other state starts empty or is rebuilt after load. The private Deserialize method reads
    /// the same three keys from JSON.
    /// </summary>
    [Serializable]
    [DataEntityType]
    [JsonSelfDeserialize]
    public class BusinessInfo : ISerializable, IDeserializationCallback, System.ComponentModel.ISupportInitialize, IMetadataCleanup
    {
      
        /// <summary>
        /// Field key used by GetBillStatusField when the form names no document status field key.
        /// </summary>
        const string DOCUMENTSTATUSFIELDNAME = "FDocumentStatus";
        /// <summary>
        /// Backing value for DTONS; while null or empty, the default is recomputed on the next
        /// read.
        /// </summary>
        private string ns;

        /// <summary>
        /// The default is a fixed prefix, a ".", and the form Id, so form Id "F1" ends in ".F1".
        /// Reading it requires the form element to be registered, because GetForm().Id is
        /// dereferenced. Once computed or set, the value is kept for every later DTO build on this
        /// instance.
        /// </summary>
        public string DTONS
        {
            get
            {
                if (string.IsNullOrEmpty(ns))
                {
                    ns = string.Format("{0}.{1}", "Kingdee.BOS.ServiceInterface.Temp", GetForm().Id);
                }
                return ns;
            }
            set { ns = value; }
        }

        /// <summary>
        /// Backing value for DTOServiceNS; recomputed on read while null or empty.
        /// </summary>
        private string svcns;

        /// <summary>
        /// The default joins a fixed schema base and the form Id with "/". Like DTONS, it needs the
        /// form to be registered and is kept once set.
        /// </summary>
        public string DTOServiceNS
        {
            get
            {
                if (string.IsNullOrEmpty(svcns))
                {
                    svcns = string.Format("{0}/{1}", "http://schema.kingdee.example/servicetypes", GetForm().Id);
                }
                return svcns;
            }
            set { svcns = value; }
        }

        /// <summary>
        /// Parameter type of the current Web API build. BuildWebApiDTOType writes it, and
        /// FilterField and RegisterProperty read it during the same build, so the whole build runs
        /// under LockObj.
        /// </summary>
        private EWebApiParamType _filterType = EWebApiParamType.Default;
        /// <summary>
        /// Same as BuildDTOTypeWithPrefix with no prefix, so the root type is named by the form Id
        /// alone.
        /// </summary>
        public DTOType BuildDTOType(string ns = "", string svcns = "")
        {
            return this.BuildDTOTypeWithPrefix("", ns, svcns);
        }

        /// <summary>
        /// Builds a DTO tree with a root type for the head entity, one complex property per
        /// sub-head entity and one collection property per top-level entry entity; sub-entries nest
        /// as collections inside their parent entry type. Example: prefix "P" and form Id "F1" give
        /// root "P_F1", a sub-head "S" gives "P_F1__S" and an entry "E" gives "P_F1__E".
        /// </summary>
        public DTOType BuildDTOTypeWithPrefix(string prefix, string ns = "", string svcns = "")
        {

            // Non-empty namespace arguments overwrite DTONS and DTOServiceNS on the instance, so
            // they also apply to every later build that passes none.
            if (!string.IsNullOrEmpty(ns))
            {
                DTONS = ns;
            }
            if (!string.IsNullOrEmpty(svcns))
            {
                DTOServiceNS = svcns;
            }
            Form fm = GetForm();
            var nameFld = GetField(fm.NameFieldKey);
            Type fieldType = GetForm().GetPkFieldType();
            //以下为主体1对1处理
            Entity headEntity = this._entitys[0];
            var fullTypeName = string.IsNullOrEmpty(prefix) ? fm.Id : prefix + "_" + fm.Id;
            
            DTOType oneEntityDTOType = new DTOType(fullTypeName) { Namespace = DTONS, ServiceNamespace = DTOServiceNS };
            //主键处理
            if (!fm.PkFieldName.IsNullOrEmpty())
            {
                // The root key property takes the form's primary key column name and the CLR type
                // returned by Form.GetPkFieldType.
                oneEntityDTOType.RegisterPKProperty(fm.PkFieldName, fieldType);
            }
            BuildEntityDTOType(headEntity, oneEntityDTOType);

            //以下为主体对多个子体1对1赋值,对子体继续遍历处理子体
            var sublist = _entitys.Where(p => p is SubHeadEntity);
            foreach (Entity entity in sublist)
            {
                var subTypeName = fullTypeName + "__" + entity.Key;
                var subDTOType = new DTOType(subTypeName);
                BuildEntityDTOType(entity, subDTOType);
                oneEntityDTOType.RegisterProperty(new DTOComplexProperty() { Type = subDTOType, Name = subTypeName });
            }

            // Only top-level entries start here. SubEntryEntity instances are reached through
            // their parent's ChildEntitys in BuildEntryEntityDTOType, so filtering them out keeps
            // them from appearing twice.
            var entryEntitys = _entitys.Where(p => p is EntryEntity && !(p is SubEntryEntity)).Select(p => p as EntryEntity);

            foreach (EntryEntity entryEntity in entryEntitys)
            {
                BuildEntryEntityDTOType(fullTypeName, entryEntity, oneEntityDTOType, oneEntityDTOType);
             }
            return oneEntityDTOType;
        }

        /// <summary>
        /// Builds one entry type, registers it as a collection on parentDt, then recurses into its
        /// ChildEntitys. Type names are always the root name plus the entry's own key, not the
        /// parent chain: under root "F1", child entry "E2" of entry "E1" is named "F1__E2".
        /// </summary>
        private void BuildEntryEntityDTOType(string name, EntryEntity entryEntity, DTOType rootDt,DTOType parentDt, int depth = 0)
        {
            var entityTypeName = name + "__" + entryEntity.Key;
            DTOType  dt= new DTOType(entityTypeName) { Namespace = DTONS, ServiceNamespace = DTOServiceNS };
            // The entry key property is registered only when the entity names a primary key
            // column. Its type comes from entity.PkFieldType, which BuildDynamicObjectType sets
            // from the form.
            if (!entryEntity.EntryPkFieldName.IsNullOrEmpty())
            {
                dt.RegisterPKProperty(entryEntity.EntryPkFieldName, entryEntity.PkFieldType);
            }
            BuildEntityDTOType(entryEntity, dt);
            parentDt.RegisterProperty(new DTOCollectionProperty() { ItemType = dt, Name = entityTypeName });
            foreach (var subEntry in entryEntity.ChildEntitys)
            {
                // Each child gets its own copy of the depth value, passed by reference to
                // RecursionLimitUtils.Run with a limit of 100, so all siblings start from this
                // level's depth.
                int currDepth = depth;
                RecursionLimitUtils.Run(ref currDepth, 100, () =>
                {
                    BuildEntryEntityDTOType(name, subEntry, rootDt, dt, currDepth);
                }, null, null);
            }
           

        }

        /// <summary>
        /// Registers every non-proxy field of the entity on dt in Tabindex order. Each field
        /// decides the shape of its own DTO property through RegisterDTOProperty.
        /// </summary>
        private void BuildEntityDTOType(Entity entity, DTOType dt)
        {
            // ProxyField entries are skipped because they resolve to another field (see
            // GetRealField). The Web API path relies on FilterField instead.
            var fields = entity.Fields.Where(f => !(f is ProxyField)).OrderBy(f => f.Tabindex).ToList();
            foreach (var field in fields)
            {
                    field.RegisterDTOProperty(dt);
            }

            
        }


        /// <summary>
        /// Webapi用的DTO
        /// </summary>
        public DTOType BuildWebApiDTOType(EWebApiParamType filterType)
        {
            // Web API variant of BuildDTOTypeWithPrefix, with these differences: names are plain
            // keys (the root is the form Id and nested types are entity keys), sub-head types get
            // a key property, link entities (EntityType 2, as set by CreateLinkEntity) are left
            // out, and fields pass through FilterField for the given parameter type. The static
            // LockObj serializes these builds across all instances, because _filterType is written
            // here and read by helper methods during the build.
            lock (LockObj)
            {
                _filterType = filterType;
                var fm = GetForm();
                Type fieldType = GetForm().GetPkFieldType();
                //以下为主体1对1处理
                Entity headEntity = this._entitys[0];
                var fullTypeName = fm.Id;
                DTOType oneEntityDTOType = new DTOType(fullTypeName) { Namespace = DTONS, ServiceNamespace = DTOServiceNS };
                //主键处理
                if (!fm.PkFieldName.IsNullOrEmpty())
                {
                    oneEntityDTOType.RegisterPKProperty(fm.PkFieldName, fieldType);
                }
                this.RegisterProperty(headEntity, oneEntityDTOType);
                //以下为主体对多个子体1对1赋值,对子体继续遍历处理子体
                var sublist = _entitys.Where(p => p is SubHeadEntity);
                foreach (Entity entity in sublist)
                {
                    // Unlike BuildDTOTypeWithPrefix, the sub-head type and its property carry only
                    // the entity key, with no form Id prefix.
                    var subTypeName = entity.Key;
                    var subDTOType = new DTOType(subTypeName);
                    if (!entity.EntryPkFieldName.IsNullOrEmpty())
                    {
                        subDTOType.RegisterPKProperty(entity.EntryPkFieldName, entity.PkFieldType);
                    }
                    this.RegisterProperty(entity, subDTOType);

                    oneEntityDTOType.RegisterProperty(new DTOComplexProperty() { Type = subDTOType, Name = subTypeName });
                }

                // Excludes sub-entries, which are reached through ChildEntitys, and link entities
                // created by CreateLinkEntity.
                var entryEntitys = _entitys.Where(p => p is EntryEntity && !(p is SubEntryEntity) && 
                                                !(p.EntityType == 2)).Select(p => p as EntryEntity);

                foreach (EntryEntity entryEntity in entryEntitys)
                {
                    BuildEntryEntityDTOTypeNew( entryEntity, oneEntityDTOType, oneEntityDTOType);
                }
                return oneEntityDTOType;
            }

        }

        /// <summary>
        /// Recursive entry step for the Web API tree. The type is named by the entry key alone,
        /// fields are filtered through RegisterProperty, and the type is attached to parentDt as a
        /// collection. Child entries other than link entities are processed under it with the same
        /// depth limit of 100 as BuildEntryEntityDTOType.
        /// </summary>
        private void BuildEntryEntityDTOTypeNew(EntryEntity entryEntity, DTOType rootDt, DTOType parentDt, int depth = 0)
        {
            var entityTypeName = entryEntity.Key;
            var dt = new DTOType(entityTypeName) { Namespace = DTONS, ServiceNamespace = DTOServiceNS };
            if (!entryEntity.EntryPkFieldName.IsNullOrEmpty())
            {
                dt.RegisterPKProperty(entryEntity.EntryPkFieldName, entryEntity.PkFieldType);
            }
            this.RegisterProperty(entryEntity, dt);
            parentDt.RegisterProperty(new DTOCollectionProperty() { ItemType = dt, Name = entityTypeName });
            var childEntitys = entryEntity.ChildEntitys.Where(e => e.EntityType != 2);
            foreach (var subEntry in childEntitys)
            {
                int currdepth = depth;
                RecursionLimitUtils.Run(ref currdepth, 100, () =>
                {
                    BuildEntryEntityDTOTypeNew(subEntry, rootDt, dt, currdepth);
                }, null, null);
            }
        }

        /// <summary>
        /// Registers each filtered field and, for Import and Report builds only, trims the property
        /// the field just registered so that reference fields expose only their lookup keys.
        /// Trimming must come after RegisterDTOProperty because it edits the property that call
        /// created.
        /// </summary>
        private void RegisterProperty(Entity entity, DTOType dt)
        {
            var fields = FilterField(entity);
            foreach (var field in fields)
            {
                field.RegisterDTOProperty(dt);

                if (_filterType == EWebApiParamType.Import || _filterType == EWebApiParamType.Report)
                {
                    FilterFieldProperty(field, dt);
                }
            }
        }


        /// <summary>
        /// Dispatch order matters: flex group fields are handled first, then multi-value base data
        /// and assistant fields, and only then the general BaseDataField case, so the more specific
        /// handling wins. Other field types keep the property as registered.
        /// </summary>
        private void FilterFieldProperty(Field field, DTOType dt)
        {
            if (field is RelatedFlexGroupField)
            {
                this.FilterRelatedFlexGroupField(field as RelatedFlexGroupField, dt);
                return;
            }

            if (field is MulBaseDataField || field is MulAssistantField)
            {
                // The multi-value types are read through BaseDataField here. Without a lookup
                // object or a source find field name, the property is left untouched.
                var baseField = field as BaseDataField;
                if (baseField.LookUpObject == null || baseField.SrcFindFieldName == null)
                {
                    return;
                }
                // Inside the field's nested type, every property except the one named by
                // SrcFindFieldName (compared ignoring case) is deleted, leaving only the lookup
                // key.
                var currentTableProperty = dt.Properties.Where(e => e.Name.EqualsIgnoreCase(field.Key)).FirstOrDefault();
                var rootDTO = currentTableProperty as DTOComplexProperty;
                var findFieldName = baseField.SrcFindFieldName;
                foreach (var property in rootDTO.Type.Properties)
                {
                    if (!property.Name.EqualsIgnoreCase(findFieldName))
                    {
                        rootDTO.Type.DeleteProperty(property.Name);
                    }
                }
                return;
            }

            if (field is BaseDataField)
            {
                var baseField = field as BaseDataField;
                this.FilterBaseDataFieldProperty(baseField, dt);
                return;
            }
        }

        /// <summary>
        /// Rewrites the nested type of a flex group field property. If it already has properties,
        /// each is deleted and re-registered under the same name in lookup form, but only when the
        /// related flex business info knows the field named after the first "__". If it has none,
        /// one property named flexKey__relatedKey is registered per related field. The
        /// operation-code keys in extendNames are never re-registered.
        /// </summary>
        private void FilterRelatedFlexGroupField(RelatedFlexGroupField flexField, DTOType dt)
        {

            var currentTableProperty = dt.Properties.Where(e => e.Name.EqualsIgnoreCase(flexField.Key)).FirstOrDefault();
            var rootDTO = currentTableProperty as DTOComplexProperty;
            var properties = rootDTO.Type.Properties;

            // Two spellings are excluded: the flex-prefixed one, such as "FX__FOPCODE" for key
            // "FX", and the bare "FOPCODE".
            List<string> extendNames = new List<string>() { $"{flexField.Key}__FOPCODE", $"FOPCODE" };
            if (properties.Count() != 0)
            {

                foreach (var dtoItem in properties)
                {
                    // The related field key is the text after the first "__", so "FX__F1" gives
                    // "F1". With no "__", IndexOf returns -1 and Substring(1) drops only the first
                    // character, so "ABC" is looked up as "BC".
                    var srcFieldName = dtoItem.Name.Substring(dtoItem.Name.IndexOf("__") + 2);
                    var rltField = flexField.RelateFlexBusinessInfo.GetField(srcFieldName);
                    // The old property is always deleted; it comes back only if a related field is
                    // found and its key is not excluded.
                    rootDTO.Type.DeleteProperty(dtoItem.Name);
                    if (rltField != null)
                    {
                        if (!extendNames.Any(e => e.EqualsIgnoreCase(rltField.Key)))
                        {
                            ReNewRegisterFlexRelatedField(rltField, rootDTO, dtoItem.Name);
                        }
                    }
                }
            }
            else
            {
                // When the nested type is empty, every field of the related flex business info
                // from its GetFieldList is registered, except the excluded keys.
                var qfieldlist = flexField.RelateFlexBusinessInfo.GetFieldList();
                foreach (var rltField in qfieldlist)
                {
                    if (!extendNames.Any(e => e.EqualsIgnoreCase(rltField.Key)))
                    {
                        ReNewRegisterFlexRelatedField(rltField, rootDTO, flexField.Key + "__" + rltField.Key);
                    }
                }
            }

        }

        /// <summary>
        /// Base data related fields become a nested object holding a single string FNumber; every
        /// other related field becomes a plain string property with the given name.
        /// </summary>
        private void ReNewRegisterFlexRelatedField(Field field, DTOComplexProperty rootDTO, string name)
        {
            if (field is BaseDataField)
            {
                var numberKey = "FNumber";
                var dataType = new DTOType();
                dataType.RegisterSimpleProperty(numberKey, typeof(string));
                rootDTO.Type.RegisterProperty(new DTOComplexProperty() { Name = name, Type = dataType });
                return;
            }
            rootDTO.Type.RegisterSimpleProperty(name, typeof(string));
        }

        private void FilterBasedataTextAndLotField(BaseDataField baseField, DTOType dt)
        {

        }

        /// <summary>
        /// Replaces the field's property with a new nested object of the same name holding one
        /// string property. That property is the lookup object's primary key name when
        /// SrcFindFieldName is blank, otherwise SrcFindFieldName, and is added only if that name
        /// existed in the old nested type. A null SrcFindFieldName returns early and keeps the
        /// property unchanged, while an empty or whitespace one falls through to the primary key
        /// branch. If neither name is found, the new nested type stays empty.
        /// </summary>
        private void FilterBaseDataFieldProperty(BaseDataField baseField, DTOType dt)
        {
            if (baseField.LookUpObject == null || baseField.SrcFindFieldName == null)
            {
                return;
            }
            var currentTableProperty = dt.Properties.Where(e => e.Name.EqualsIgnoreCase(baseField.Key)).FirstOrDefault();
            var rootDTO = currentTableProperty as DTOComplexProperty;
            var newDto = new DTOComplexProperty()
            {
                Name = baseField.Key,
                Type = new DTOType(),
            };
            var properties = rootDTO.Type.Properties;
            var findFieldName = baseField.SrcFindFieldName;
            var pkName = baseField.LookUpObject.PkFieldName;
            foreach (var property in properties)
            {
                // The loop stops at the first match, so at most one property is copied.
                if (string.IsNullOrWhiteSpace(findFieldName) && property.Name.EqualsIgnoreCase(pkName))
                {
                    newDto.Type.RegisterSimpleProperty(pkName, typeof(string));
                    break;
                }

                if (!string.IsNullOrWhiteSpace(findFieldName) && property.Name.EqualsIgnoreCase(findFieldName))
                {
                    newDto.Type.RegisterSimpleProperty(findFieldName, typeof(string));
                    break;
                }
            }
            // The old property is deleted before the new one is registered, so the replacement
            // keeps the field key as its name without clashing.
            dt.DeleteProperty(baseField.Key);
            dt.RegisterProperty(newDto);

        }
        /// <summary>
        /// Chooses which fields of an entity go into a Web API DTO. Export keeps fields allowed in
        /// export templates that are not of an excluded element type. Import keeps
        /// import-controlled fields that are not excluded, plus element types on the import white
        /// list. Report keeps everything except excluded report element types, and any other type
        /// keeps the union of the import and export rules. Every mode except Report also keeps
        /// required fields (IsMustInput); Report checks only element types.
        /// </summary>
        private List<Field> FilterField(Entity entity)
        {
            List<Field> filterEntityFields = new List<Field>();
            if (_filterType == EWebApiParamType.Export)
            {
                filterEntityFields = entity.Fields.Where(e => (e.IsExportFieldTemplateControl() && !WebApiConst.NotExportElementType.Contains(e.ElementType) || e.IsMustInput()))
                    .OrderBy(e => e.Tabindex).ToList();
            }
            else if (_filterType == EWebApiParamType.Import)
            {
                filterEntityFields = entity.Fields.Where(e => ((e.IsImportFieldControl() && !WebApiConst.NotImportElementType.Contains(e.ElementType)) || e.IsMustInput()
                || WebApiConst.ImportWhiteListElementType.Contains(e.ElementType)))
                    .OrderBy(e => e.Tabindex).ToList();
            }
            else if (_filterType == EWebApiParamType.Report)
            {
                filterEntityFields = entity.Fields.Where(e => !WebApiConst.NotReportElementType.Contains(e.ElementType)).OrderBy(e => e.Tabindex).ToList();
            }
            else
            {
                filterEntityFields = entity.Fields.Where(e => ((e.IsImportFieldControl() && !WebApiConst.NotImportElementType.Contains(e.ElementType)) || (e.IsExportFieldTemplateControl() && !WebApiConst.NotExportElementType.Contains(e.ElementType)) || e.IsMustInput())).ToList();
            }

            // All branches end here, so this Tabindex sort re-applies the per-branch OrderBy; the
            // Default branch depends on it entirely.
            filterEntityFields.Sort((x, y) => (x.Tabindex.CompareTo(y.Tabindex)));
            // Each item class field must follow its controlling item class type field. If the
            // control field sorts later, the two swap places: an item at index 2 and its control
            // at index 5 leave the control at 2 and the item at 5, with other fields untouched. If
            // the control field was filtered out, the order stays as it is.
            var variads = filterEntityFields.Where((e => e is ItemClassField)).ToList();
            foreach (var itemField in variads)
            {
                var controlField = filterEntityFields.FirstOrDefault(e => e is ItemClassTypeField && e.Key == itemField.ControlFieldKey);
                if (controlField != null)
                {
                    var oldGroupItemIndex = filterEntityFields.IndexOf(itemField);
                    var newGroupItemIndex = filterEntityFields.IndexOf(controlField);
                    if (oldGroupItemIndex < newGroupItemIndex)
                    {
                        //顺序调整
                        filterEntityFields[oldGroupItemIndex] = controlField;
                        filterEntityFields[newGroupItemIndex] = itemField;
                    }
                }
            }
            return filterEntityFields;
        }



        /// <summary>
        /// Maps the key of each member field of a CombinedField to the combined field's key,
        /// ignoring case. Add consults it to keep members out of their entity's Fields list, and
        /// Remove clears a combined field's entries.
        /// </summary>
        private Dictionary<string, string> _CombinedByKey = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Returns the lazily cached type built with link entities. The explicit parameterless
        /// overload is chosen over the optional-parameter one.
        /// </summary>
        public DynamicObjectType GetDynamicObjectType()
        {
            return GetDynamicObjectType(false);
        }

        /// <summary>
        /// With forceRebuild, the cached type is replaced under the lock; otherwise double-checked
        /// locking returns the cache and builds it at most once. Building with links can add link
        /// entities to this instance through BuilderLinkEntry. The lock is on this, which Build
        /// also uses, so the two never run at once.
        /// </summary>
        public DynamicObjectType GetDynamicObjectType(bool forceRebuild = false)
        {
            if (forceRebuild)
            {
                lock (this)
                {
                    _cachedDt = null;
                    _cachedDt = BuildDynamicObjectType();
                    return _cachedDt;
                }
            }
            //双重锁定
            if (_cachedDt != null)
            {
                return _cachedDt;
            }
            lock (this)
            {
                if (_cachedDt != null)
                {
                    return _cachedDt;
                }
                _cachedDt = BuildDynamicObjectType();
                return _cachedDt;
            }
        }

        /// <summary>
        /// Same caching pattern as GetDynamicObjectType, but in a separate cache built without
        /// calling BuilderLinkEntry. It only skips generating link entities: any added by an
        /// earlier build stay in the entity list and are included.
        /// </summary>
        public DynamicObjectType GetDynamicObjectTypeNoLink(bool forceRebuild = false)
        {
            if (forceRebuild)
            {
                lock (this)
                {
                    _cacheDtNoLink = null;
                    _cacheDtNoLink = BuildDynamicObjectType(false);
                    return _cacheDtNoLink;
                }
            }
            //双重锁定
            if (_cacheDtNoLink != null)
            {
                return _cacheDtNoLink;
            }
            lock (this)
            {
                if (_cacheDtNoLink != null)
                {
                    return _cacheDtNoLink;
                }
                _cacheDtNoLink = BuildDynamicObjectType(false);
                return _cacheDtNoLink;
            }
        }

        /// <summary>
        /// Type built with link entities; null until the first request or a forced rebuild.
        /// </summary>
        private DynamicObjectType _cachedDt;
        /// <summary>
        /// Type built without generating link entities; cached independently of _cachedDt.
        /// </summary>
        private DynamicObjectType _cacheDtNoLink;

        /// <summary>
        /// Builds the full ORM type in this order: optional link entities, the head type with name
        /// and number properties, the extend name, and one type per entry and sub-head entity. Each
        /// entity type is then attached as a collection property on its parent type, and the item
        /// class and conversion-take properties come last. Every build overwrites each entity's
        /// DynamicObjectType and DynamicProperty.
        /// </summary>
        private DynamicObjectType BuildDynamicObjectType(bool isNeedLink = true)
        {
            // Index 0 is assumed to be a HeadEntity; the cast below throws for any other entity
            // type.
            Entity entity = _entitys[0];

            if (isNeedLink)
            {
                BuilderLinkEntry();
            }
            Field nameField = GetField(GetForm().NameFieldKey);
            // Name and number property names become attributes on the head type; an unknown key
            // yields null and the attribute is skipped.
            Field numberField = GetField(GetForm().NumberFieldKey);
            // 先构建主体模型，设置了主属性
            DynamicObjectType dt = BuilderHeaderDataType(GetForm(),(HeadEntity)entity,
                (nameField == null ? null : nameField.PropertyName),
                (numberField == null ? null : numberField.PropertyName),
                _ElementsByKey);

            // Sub-business-info copies get an extend name so their type can be told apart from the
            // full type of the same name.
            RegisterDataTypeExtendName(dt);
            // 所有表体实体，构建数据类型
            Dictionary<string, DynamicObjectType> entryTypeCache = new Dictionary<string, DynamicObjectType>();

            // Sub-head entities are built as entry types too and attached as collections on the
            // head, just like entry entities.
            List<Entity> entryEntitys = _entitys.Where(o => o is EntryEntity || o is SubHeadEntity).ToList();
            System.Type pkSqlDbType = GetForm().GetPkFieldType();
            foreach (Entity item in entryEntitys)
            {
                // Each entry type's key type is forced to the form's key type before building,
                // because BuilderEntryDataType reads entity.PkFieldType for the Id property.
                item.PkFieldType = pkSqlDbType;
                // Keyed by entity key; a duplicate key overwrites the earlier type.
                entryTypeCache[item.Key] = BuilderEntryDataType(item, _ElementsByKey);
            }

            // 挂接表体实体到主体上
            foreach (KeyValuePair<string, DynamicObjectType> entry in entryTypeCache)
            {
                DynamicObjectType entityDt = entry.Value;
                Entity ye = GetEntity(entry.Key);
                object[] att = null;
                // Entities without a table are kept in memory only: their collection property
                // carries DbIgnoreAttribute so the ORM skips it.
                if (string.IsNullOrEmpty(ye.TableName))
                {
                    att = new object[] { new DbIgnoreAttribute() };
                }
                DynamicObjectType parentDt = null;

                // A sub-entry is attached under its parent entry's type only when the parent key
                // was built in this pass. Otherwise parentDt stays null, and the entity gets its
                // type but no DynamicProperty.
                if (ye is SubEntryEntity)
                {
                    SubEntryEntity pe = (SubEntryEntity)ye;
                    if (!string.IsNullOrEmpty(pe.ParentEntityKey) && entryTypeCache.Keys.Contains(pe.ParentEntityKey))
                    {
                        parentDt = entryTypeCache[pe.ParentEntityKey];
                        EntryEntity ep = (EntryEntity)GetEntity(pe.ParentEntityKey);
                        // The parent and child links are repaired here too, and ChildEntitys
                        // receives the sub-entry only once, even across repeated builds.
                        pe.ParentEntity = ep;
                        if (!ep.ChildEntitys.Contains(pe))
                        {
                            ep.ChildEntitys.Add(pe);
                        }
                    }
                }
                else
                {
                    parentDt = dt;
                }
                ye.DynamicObjectType = entityDt;
                if (parentDt != null)
                {
                    // The collection property is named by EntryName, which BuilderEntryDataType
                    // defaults to the entity key.
                    ye.DynamicProperty = parentDt.RegisterCollectionProperty(ye.EntryName, entityDt, null, att);
                }

            }
            // Added after the head type is complete because it reads the primary key and the
            // number field's DynamicProperty, both set while the head type is built.
            RegisterItemClassProperty(dt, _entitys[0]);

            // Registered last on the head type; it depends only on the link settings.
            RegisterAttachmentTake(dt);
            return dt;
        }

        /// <summary>
        /// Undoes BuilderLinkEntry by removing every entity with EntityType 2 along with its
        /// fields. The entity set is copied to an array first and both loops run backwards, because
        /// Remove edits _entitys and the entity's Fields list while they are being walked.
        /// </summary>
        public void RemoveLinkEntry() {
            var entrys = this.Entrys.Where(t => t.EntityType == 2).ToArray();
            for (int i = entrys.Length - 1; i >= 0; i--)
            {
                for (int j = entrys[i].Fields.Count - 1; j >= 0; j--)
                {
                    this.Remove(entrys[i].Fields[j]);
                }
                this.Remove(entrys[i]);
            }
        }

        /// <summary>
        /// 反射出来的meta,如果存在关联关系表entry结构,这个函数处理后可以让它能正常显示在单据上层。
        /// </summary>
        public void BuilderLinkEntry()
        {
            // Creates entity elements for the link entities listed in the form's LinkSet that are
            // not yet present, and only when the link table is maintained. Existing keys are
            // skipped, so repeated calls add nothing new. A link entity whose parent key is
            // unknown ends the loop, so later link entries are not created in that call.
            var linkset = GetForm().LinkSet;
            if (linkset == null)
            {
                return;
            }
            //没有开启关联关系表维护的应该不参与关联关系表的创建
            if (linkset.IsNeedLinkTable)
            {
                foreach (var linksetentry in linkset.LinkEntitys)
                {
                    var linkEntity = this.GetEntity(linksetentry.Key);
                    if (linkEntity == null)
                    {
                        //开启关联关系表维护的应该视为关联的表
                        var parentEntity = this.GetEntity(linksetentry.ParentEntityKey);
                        if (parentEntity == null) break;
                        // A parent that is a head or sub-head gets a plain EntryEntity link; any
                        // other parent is treated as an entry and gets a SubEntryEntity tied to
                        // it.
                        if (parentEntity is HeadEntity || parentEntity is SubHeadEntity)
                        {
                            linkEntity = new EntryEntity();
                            CreateLinkEntity(linksetentry, parentEntity, linkEntity);
                            // Because this is not a deserialization add, Add indexes the entity
                            // and also the fields CreateLinkEntity placed in its Fields list.
                            this.Add(linkEntity);
                        }
                        else
                        {
                            linkEntity = new SubEntryEntity();
                            ((SubEntryEntity)linkEntity).ParentEntityKey = parentEntity.Key;
                            ((SubEntryEntity)linkEntity).ParentEntity = (EntryEntity)parentEntity;
                            CreateLinkEntity(linksetentry, parentEntity, linkEntity);
                            this.Add(linkEntity);
                        }
                        // Tracker fields are added only after Add has indexed the entity.
                        BillTrackerElement.AddTrackerField(this, linkEntity);
                    }
                }
            }
        }

        /// <summary>
        /// Fills a new link entity. Key, table and entry name come from the link setting; it gets
        /// EntityType 2, a sequence after all existing entities, the parent's key type and
        /// "FLinkId" as the entry key. It then adds seven fixed source-tracking fields and two
        /// copies of each write-back field.
        /// </summary>
        private void CreateLinkEntity(LinkEntity linksetentry, Entity parentEntity, Entity linkEntity)
        {
            // Computed before the entity is added, so it is larger than every existing sequence.
            linkEntity.Seq = GetLinkEntitySeq();
            linkEntity.Key = linksetentry.Key;
            linkEntity.EntityType = 2;
            linkEntity.EntryName = linksetentry.Key;
            linkEntity.Name = new LocaleValue(ResManager.LoadKDString("关联关系表", "002022030003007", SubSystemType.BOS));
            linkEntity.TableName = linksetentry.TableName;
            linkEntity.PkFieldType = parentEntity.PkFieldType;
            linkEntity.EntryPkFieldName = "FLinkId";
            linkEntity.DefaultRows = 0;
            var fflowid = new TextField { Editlen = 36 };
            // Field keys are the link key plus "_" plus the column name, so link key "L" gives
            // "L_FFlowId". The last argument is the field type code stored in FieldType.
            SetNewFieldProp(linkEntity, fflowid, ResManager.LoadKDString("业务流程图", "002022030011908", SubSystemType.BOS), "FFlowId", "FlowId", 167);
            AddFieldToLinkEntity(linkEntity, fflowid);
            var fflowlineid = new IntegerField();
            SetNewFieldProp(linkEntity, fflowlineid, ResManager.LoadKDString("推进路线", "002022030011911", SubSystemType.BOS), "FFlowLineId", "FlowLineId", 56);
            AddFieldToLinkEntity(linkEntity, fflowlineid);
            var fruleid = new TextField { Editlen = 36 };
            SetNewFieldProp(linkEntity, fruleid, ResManager.LoadKDString("转换规则", "002022030011914", SubSystemType.BOS), "FRuleId", "RuleId", 167);
            AddFieldToLinkEntity(linkEntity, fruleid);
            var fstableid = new IntegerField();
            SetNewFieldProp(linkEntity, fstableid, ResManager.LoadKDString("源单表内码", "002022030011917", SubSystemType.BOS), "FSTableId", "STableId", 56);
            AddFieldToLinkEntity(linkEntity, fstableid);
            var fstablename = new TextField { Editlen = 30 };
            SetNewFieldProp(linkEntity, fstablename, ResManager.LoadKDString("源单表", "002022030011920", SubSystemType.BOS), "FSTableName", "STableName", 167);
            AddFieldToLinkEntity(linkEntity, fstablename);
            var fsbillid = new TextField { Editlen = 36 };
            SetNewFieldProp(linkEntity, fsbillid, ResManager.LoadKDString("源单内码", "002022030011923", SubSystemType.BOS), "FSBillId", "SBillId", 167);
            AddFieldToLinkEntity(linkEntity, fsbillid);
            var fsid = new TextField { Editlen = 36 };
            SetNewFieldProp(linkEntity, fsid, ResManager.LoadKDString("源单分录内码", "002022030011926", SubSystemType.BOS), "FSId", "SId", 167);
            AddFieldToLinkEntity(linkEntity, fsid);
            // Each write-back key gets two clones of the source field, one for the original
            // carried amount and one for the changed amount. With link key "L", key "FQty" and
            // property "Qty", they get keys "L_FQtyOld" and "L_FQty" and properties "QtyOld" and
            // "Qty". SetNewFieldProp overwrites the GUID Id and Key assigned first. A failure for
            // one key is swallowed and the next key is processed.
            foreach (var key in linksetentry.WriteBackFieldKeys)
            {
                try
                {
                    var field = this.GetField(key);
                    if (field != null)
                    {
                        var oldfield = field.Clone() as Field;
                        oldfield.BeginInit();
                        oldfield.Id = Guid.NewGuid().ToString();
                        oldfield.Key = Guid.NewGuid().ToString();
                        SetNewFieldProp(linkEntity, oldfield, ResManager.LoadKDString("原始携带量", "002022030011929", SubSystemType.BOS), key + "Old", field.PropertyName + "Old", field.FieldType);
                        oldfield.EndInit();
                        AddFieldToLinkEntity(linkEntity, oldfield);
                        var newfield = field.Clone() as Field;
                        newfield.BeginInit();
                        newfield.Id = Guid.NewGuid().ToString();
                        newfield.Key = Guid.NewGuid().ToString();
                        SetNewFieldProp(linkEntity, newfield, ResManager.LoadKDString("修改携带量", "002022030011932", SubSystemType.BOS), key, field.PropertyName, field.FieldType);
                        newfield.EndInit();
                        AddFieldToLinkEntity(linkEntity, newfield);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Places a field in the link entity's Fields list. If an element with the same key is
        /// already registered, such as one from an earlier link entity with the same key, it is
        /// removed first so that Add of the link entity can index the new field under that key.
        /// </summary>
        private void AddFieldToLinkEntity(Entity linkEntity, Field newField)
        {
            var field = this.GetField(newField.Key);
            if (field == null)
            {
                linkEntity.Fields.Add(newField);
            }
            else
            {
                this.Remove(field);
                linkEntity.Fields.Add(newField);
            }
        }

        /// <summary>
        /// Adds an "ItemClass" collection to the head type, only for forms whose ModeTypeSubId is
        /// 402. The item type mirrors the head primary key (same name and type, column FITEMID) and
        /// holds FormID, the number property when the number field has one, and a localized FName
        /// when a name field exists. The head type must have a primary key, because it is
        /// dereferenced here.
        /// </summary>
        private void RegisterItemClassProperty(DynamicObjectType dt, Entity entity)
        {
            if(this.GetForm().ModeTypeSubId != 402)
            {
                return;
            }
            string name = "ItemClass";
            DynamicObjectType dataType = new DynamicObjectType(name, null, null, DataEntityTypeFlag.Default, new object[]
            {
                new DataEntityTypeAttribute
                {
                    Alias =
                    "T_BAS_ITEM"
                }
            });
            DynamicProperty primaryKey = dt.PrimaryKey;
            List<object> list = new List<object>();
            list.Add(new SimplePropertyAttribute(true)
            {
                Alias = "FITEMID"
            });
            list.Add(new ItemClassGetSetCallbackAttribute(primaryKey));
            dataType.RegisterSimpleProperty(primaryKey.Name, primaryKey.PropertyType, null, false, list.ToArray());
            list = new List<object>();
            list.Add(new SimplePropertyAttribute
            {
                Alias = "FFORMID"
            });
            dataType.RegisterSimpleProperty("FormID", typeof(string), null, false, list.ToArray());
            Field field = this.GetField(this.GetForm().NumberFieldKey);
            if (field != null)
            {
                DynamicProperty dynamicProperty = field.DynamicProperty;
                if (dynamicProperty != null)
                {
                    list = new List<object>();
                    list.Add(new SimplePropertyAttribute
                    {
                        Alias = "FNUMBER"
                    });
                    dataType.RegisterSimpleProperty(dynamicProperty.Name, dynamicProperty.PropertyType, null, false, list.ToArray());
                }
            }
            Field formNameField = this.GetField(this.GetForm().NameFieldKey);
            if (formNameField != null)
            {
                list = new List<object>();
                list.Add(new SimplePropertyAttribute
                {
                    Alias = "FNAME"
                });
                DynamicProperty formNameProperty = formNameField.DynamicProperty;
                LocaleHelper.RegisterLocaleProperty(dataType, "FName", typeof(string), list.ToArray(), null);
            }
            dt.RegisterCollectionProperty("ItemClass", dataType, null, Array.Empty<object>());
        }
        /// <summary>
        /// With two nulls, this binds to the four-parameter overload marked obsolete, because the
        /// five-parameter one has no default for elementsByKey. The attributes and settings that
        /// only the newer overload adds are therefore not applied.
        /// </summary>
        public static DynamicObjectType BuilderHeaderDataType(Form form, HeadEntity entity)
        {
            return BuilderHeaderDataType(form, entity, null, null);
        }

        /// <summary>
        /// Builds the head entity type from its attributes, type name and ORM settings, then adds
        /// the "Id" key property and the form id and master id properties. Every field is then
        /// registered via RegisterProperty with the form, so the primary key field reuses the key
        /// property. Sets entity.DynamicObjectType before returning.
        /// </summary>
        public static DynamicObjectType BuilderHeaderDataType(Form form, HeadEntity entity, string namePropertyName,
            string numberPropertyName, Dictionary<string, Element> elementsByKey)
        {
            List<object> dataTypeAttribute = entity.GetDataEntityTypeAttribute();

            if (!String.IsNullOrWhiteSpace(namePropertyName))
            {
                dataTypeAttribute.Add(new NamePropertyAttribute { PropertyName = namePropertyName });
            }
            if (!String.IsNullOrWhiteSpace(numberPropertyName))
            {
                dataTypeAttribute.Add(new NumberPropertyAttribute { PropertyName = numberPropertyName });
            }

            // 当基础资料的主标识为Int自增且单据头的基础资料类型为默认且BaseDataSeqType为0时需增加新的单据体插入sequence
            if (form.ElementType == 400)
            {
                // A key type of 0 is treated the same as INT for this check.
                if (form.PkFieldType == EnumPkFieldType.INT || form.PkFieldType == 0)
                {
                    if (form.BaseDataSeqType == 0)
                    {
                        dataTypeAttribute.Add(new SequenceAttribute("T_BAS_ITEM"));
                    }
                }
            }
            if (form.DataMonitorEnabled)
            {
                DataMonitorPropertyAttribute dataMonitorPropertyAttribute = new DataMonitorPropertyAttribute(true, form.Id);
                dataTypeAttribute.Add(dataMonitorPropertyAttribute);
            }

            string entryName = entity.EntryName;
            if (!string.IsNullOrEmpty(entryName))
            {

                // An invalid identifier, or an empty EntryName with a form Id longer than nine
                // characters, gives "ORM" plus the first nine characters of the Id with hyphens
                // removed: "ab-cd-ef-gh-ij" becomes "ORMabcdefghi". At least nine characters must
                // remain after hyphens are removed, otherwise Substring throws. An empty EntryName
                // with an Id of nine or fewer characters uses the Id as is.
                if (!CodeGenerator.IsValidLanguageIndependentIdentifier(entryName))
                {
                    entryName = "ORM" + form.Id.Replace("-", "").Substring(0, 9);
                }
            }
            else
            {
                if (form.Id.Length > 9)
                {
                    entryName = "ORM" + form.Id.Replace("-", "").Substring(0, 9);
                }
                else
                {
                    entryName = form.Id;
                }
            }

            DynamicObjectType dt = new DynamicObjectType(entryName, null, null, DataEntityTypeFlag.Default,
                dataTypeAttribute.ToArray());

            dt.SchemaType = (DataSourceSchemaType)entity.SchemaType;
            dt.EsLogTable = entity.EsLogTable;
            dt.CvpRelationTable = entity.CvpRelationTable;
            dt.IsDisableCache = form.IsDisableCache;
            // Type names in flexFormIds, matched ignoring case, use the ORM cache type.
            if (flexFormIds.Contains(dt.Name, StringComparer.OrdinalIgnoreCase))
            {
                dt.CacheType = DataEntityCacheType.ORM_CACHE;
            }
            SimplePropertyAttribute spa = new SimplePropertyAttribute(true) { Alias = form.PkFieldName };
            //对单据头主键类型进行赋值，为空的情况下,先以mainform上的类型为准
            Type PkSqlDbType = form.GetPkFieldType();
            // The entity keeps the form's key type even when the table schema below turns the Id
            // property into a string.
            entity.PkFieldType = PkSqlDbType;
            if (entity.EntityTableSchema != null
                && entity.EntityTableSchema.GetField(form.PkFieldName) != null)
            {
                // Only a string column in the table schema overrides the form's key type; any
                // other schema type leaves it as is.
                var type = entity.EntityTableSchema.GetField(form.PkFieldName).DataType;
                if (type == typeof(string)) PkSqlDbType = type;
            }
            dt.RegisterSimpleProperty("Id", PkSqlDbType, null, false, spa);
            form.RegisterFormIdDynamicProperty(dt);
            form.RegisterMasterIdDynamicProperty(dt, PkSqlDbType);
            // String keys are mapped to DbType.AnsiString on the same attribute instance passed at
            // registration above.
            if (form.PkFieldType == EnumPkFieldType.STRING)
            {
                spa.DbType = DbType.AnsiString;
            }
            entity.RegisterSrcDisaEntityFieldProperty(dt);
            RegisterProperty(entity, dt, form, elementsByKey);
            entity.DynamicObjectType = dt;
            return dt;
        }

        /// <summary>
        /// Older variant. It adds the sequence attribute for element type 400 whenever the key is
        /// INT or 0, without the BaseDataSeqType check, and sets no data monitor, schema type, log
        /// table, relation table, disable-cache flag or source-disabled property.
        /// </summary>
        [Obsolete("请使用有numberPropertyName参数的BuilderHeaderDataType")]
        public static DynamicObjectType BuilderHeaderDataType(Form form, HeadEntity entity, String namePropertyName, Dictionary<string, Element> elementsByKey = null)
        {
            List<object> dataTypeAttribute = entity.GetDataEntityTypeAttribute();

            if (!String.IsNullOrWhiteSpace(namePropertyName))
            {
                dataTypeAttribute.Add(new NamePropertyAttribute { PropertyName = namePropertyName });
            }

            // 当基础资料的主标识为Int自增且单据头的基础资料类型为默认的情况下需要增加sequence
            if (form.ElementType == 400)
            {
                if (form.PkFieldType == EnumPkFieldType.INT || form.PkFieldType == 0)
                {
                    dataTypeAttribute.Add(new SequenceAttribute("T_BAS_ITEM"));
                }
            }

            string entryName = entity.EntryName;
            if (!string.IsNullOrEmpty(entryName))
            {

                if (!CodeGenerator.IsValidLanguageIndependentIdentifier(entryName))
                {
                    entryName = "ORM" + form.Id.Replace("-", "").Substring(0, 9);
                }
            }
            else
            {
                if (form.Id.Length > 9)
                {
                    entryName = "ORM" + form.Id.Replace("-", "").Substring(0, 9);
                }
                else
                {
                    entryName = form.Id;
                }
            }

            DynamicObjectType dt = new DynamicObjectType(entryName, null, null, DataEntityTypeFlag.Default, dataTypeAttribute.ToArray());

            if (flexFormIds.Contains(dt.Name, StringComparer.OrdinalIgnoreCase))
            {
                dt.CacheType = DataEntityCacheType.ORM_CACHE;
            }
            SimplePropertyAttribute spa = new SimplePropertyAttribute(true) { Alias = form.PkFieldName };
            //对单据头主键类型进行赋值，为空的情况下,先以mainform上的类型为准
            Type PkSqlDbType = form.GetPkFieldType();
            entity.PkFieldType = PkSqlDbType;
            if (entity.EntityTableSchema != null
                && entity.EntityTableSchema.GetField(form.PkFieldName) != null)
            {
                var type = entity.EntityTableSchema.GetField(form.PkFieldName).DataType;
                if (type == typeof(string)) PkSqlDbType = type;
            }
            dt.RegisterSimpleProperty("Id", PkSqlDbType, null, false, spa);
            form.RegisterFormIdDynamicProperty(dt);
            form.RegisterMasterIdDynamicProperty(dt, PkSqlDbType);
            if (form.PkFieldType == EnumPkFieldType.STRING)
            {
                spa.DbType = DbType.AnsiString;
            }
            RegisterProperty(entity, dt, form, elementsByKey);
            entity.DynamicObjectType = dt;
            return dt;
        }

        /// <summary>
        /// Builds an entry or sub-head type. EntryName defaults to the entity key and is written
        /// back to the entity. An "Id" key property is registered only when EntryPkFieldName is
        /// set, typed from entity.PkFieldType unless the table schema says string. Sequence,
        /// source-disabled and field properties follow, registered without a form so that no field
        /// is mapped onto the key.
        /// </summary>
        public static DynamicObjectType BuilderEntryDataType(Entity entity, Dictionary<string, Element> elementsByKey = null)
        {
            if (entity.EntryName == null)
            {
                entity.EntryName = entity.Key;
            }

            DynamicObjectType dt = new DynamicObjectType(entity.EntryName, null, null, DataEntityTypeFlag.Default,
                                    entity.GetDataEntityTypeAttribute().ToArray());
            dt.SchemaType = (DataSourceSchemaType)entity.SchemaType;
            dt.CvpRelationTable = entity.CvpRelationTable;
            if (!string.IsNullOrEmpty(entity.EntryPkFieldName))
            {
                //对单据体主键类型进行赋值，为空的情况下,先以mainform上的类型为准
                Type PkSqlDbType = entity.PkFieldType;
                if (entity.EntityTableSchema != null
                    && entity.EntityTableSchema.GetField(entity.EntryPkFieldName) != null)
                {
                    var type = entity.EntityTableSchema.GetField(entity.EntryPkFieldName).DataType;
                    if (type == typeof(string)) PkSqlDbType = type;
                }
                SimplePropertyAttribute spa = new SimplePropertyAttribute(true) { Alias = entity.EntryPkFieldName };
                // String entry keys are stored as DbType.AnsiString.
                if (PkSqlDbType == typeof(string))
                {
                    spa.DbType = DbType.AnsiString;
                }
                dt.RegisterSimpleProperty("Id", PkSqlDbType, null, false, spa);
            }
            entity.RegisterSeqDynamicProperty(dt);
            entity.RegisterSrcDisaEntityFieldProperty(dt);

            RegisterProperty(entity, dt, null, elementsByKey);

            return dt;
        }

        /// <summary>
        /// Registers field properties on dt. Members of combined fields are appended after the
        /// entity's own fields. A field is processed only if its property name is non-empty and not
        /// yet used. The key property name is reserved first, so a field with that property name is
        /// skipped. Later fields that repeat a name are skipped entirely, including the
        /// elementsByKey and combined-info updates.
        /// </summary>
        private static void RegisterProperty(Entity entity, DynamicObjectType dt, Form form = null, Dictionary<string, Element> elementsByKey = null)
        {
            List<String> names = new List<string>();

            if (dt.PrimaryKey != null)
            {
                names.Add(dt.PrimaryKey.Name);
            }
            Dictionary<string, CombinedField> combindFldDict = new Dictionary<string, CombinedField>(StringComparer.InvariantCultureIgnoreCase);
            List<Field> flds = new List<Field>();
            flds.AddRange(entity.Fields);

            var cbfs = entity.Fields.Where(f => f is CombinedField).ToList();
            foreach (var item in cbfs)
            {
                var cbf = item as CombinedField;
                if (cbf.CombinedInfo != null && cbf.CombinedInfo.Fields != null)
                {
                    foreach (var combf in cbf.CombinedInfo.Fields)
                    {
                        // Maps each member key to its owning combined field, ignoring case; a
                        // member listed by two combined fields ends up mapped to the later one.
                        combindFldDict[combf.Key] = cbf;
                    }
                    flds.AddRange(cbf.CombinedInfo.Fields);
                }
            }


            foreach (var field in flds)
            {
                // 注册表单头显示属性pkid属性的类型
                if (!StringUtils.IsEmpty(field.PropertyName) && !names.Contains(field.PropertyName))
                {
                    // 注册表单体类型PK属性带PK字段的设置,
                    if (form != null && entity is HeadEntity && field.FieldName.EqualsIgnoreCase(form.PkFieldName))
                    {
                        field.DynamicProperty = dt.PrimaryKey;
                    }
                    else
                    {
                        names.Add(field.PropertyName);
                        field.RegisterDynamicProperty(dt);
                        if (field is ICollectionField)
                        {
                            // Collection fields also get a detail type, registered on the same dt.
                            BuilderCollectionFieldDataType(field, dt, entity);
                        }
                    }
                    if (elementsByKey != null)
                    {
                        // Records the field under its key in the passed index; on a full build
                        // this is _ElementsByKey.
                        elementsByKey[field.Key] = field;
                    }
                    CombinedField _cf = null;
                    if (combindFldDict.TryGetValue(field.Key, out _cf))
                    {
                        // After its property is registered, the member field is passed to the
                        // owning combined field's CombinedInfo through UpdateField.
                        _cf.CombinedInfo.UpdateField(field);
                    }
                }
            }
        }





        /// <summary>
        /// Builds a child detail type for a collection field, named key_Detail and mapped to the
        /// collection table. It gets a link property named after the entity's key column, its own
        /// key property, and one property per listed field whose property name is not yet present.
        /// The field is skipped when no collection key name or field list is set. The collection
        /// property on dt is named from PropertyName, not Key, so property "Tags" gives
        /// "Tags_Detail".
        /// </summary>
        public static void BuilderCollectionFieldDataType(Field field, DynamicObjectType dt, Entity entity)
        {
            ICollectionField cField = field as ICollectionField;
            string pkName = cField.CollectionPKFieldName;
            if (string.IsNullOrWhiteSpace(pkName) || cField.FieldList == null)
            {
                return;
            }
            // The key name is trimmed so surrounding spaces reach neither the property name nor
            // the column alias.
            pkName = pkName.Trim();
            List<object> att = new List<object>();
            att.Add(new DataEntityTypeAttribute() { Alias = cField.CollectionTableName });
            DynamicObjectType dtDetail = new DynamicObjectType(field.Key + "_Detail", null, null
                , DataEntityTypeFlag.Default, att.ToArray());
            dtDetail.RegisterSimpleProperty(entity.EntryPkFieldName, entity.PkFieldType, null
                , false, new SimplePropertyAttribute() { Alias = entity.EntryPkFieldName });
            dtDetail.RegisterSimpleProperty(pkName, entity.PkFieldType, null
              , false, new SimplePropertyAttribute(true) { Alias = pkName });
            foreach (BOS.Core.Metadata.FieldElement.Field item in cField.FieldList)
            {
                if (!StringUtils.IsEmpty(item.PropertyName) && !dtDetail.Properties.ContainsKey(item.PropertyName))
                {
                    item.RegisterDynamicProperty(dtDetail);
                }
            }
            dt.RegisterCollectionProperty(field.PropertyName + "_Detail", dtDetail, null, null);
        }

        /// <summary>
        /// Only sub-business-info copies have section keys; type "F1" with keys "FAFB" gets the
        /// extend name "F1.FAFB".
        /// </summary>
        private void RegisterDataTypeExtendName(DynamicObjectType dt)
        {
            if (!string.IsNullOrWhiteSpace(this.SubBusinessInfoSectionKeys))
            {
                dt.ExtendName = string.Format("{0}.{1}", dt.Name, this.SubBusinessInfoSectionKeys);
            }
        }

        /// <summary>
        /// Adds a non-persisted "BOS_ConvertTakeDataInfo" property for conversion-take data, only
        /// when the link table is maintained and at least one link entity is configured.
        /// </summary>
        private void RegisterAttachmentTake(DynamicObjectType dt)
        {
           var linkset=this.GetForm().LinkSet;
            if (linkset == null)
            {
                return;
            }
            //没有开启关联关系表维护的应该不参与关联关系表的创建
            if (linkset.IsNeedLinkTable&&linkset.LinkEntitys.Count>0)
            {
                Object[] att = new object[] { new DbIgnoreAttribute() };
                dt.RegisterSimpleProperty("BOS_ConvertTakeDataInfo", typeof(ConvertTakeDataInfo), null, false, att);
            }
        }

        /// <summary>
        /// Returns one more than the larger of the highest entity sequence and the entity count
        /// minus one. Sequences 0, 1, 5 across three entities give 6, and sequences 0, 0, 0 give 3,
        /// so the result is always above every sequence in use.
        /// </summary>
        private int GetLinkEntitySeq()
        {
            int maxSeq = 0;
            foreach (Entity entity in _entitys)
            {
                if (entity.Seq > maxSeq)
                {
                    maxSeq = entity.Seq;
                }
            }
            if (maxSeq < _entitys.Count - 1)
            {
                maxSeq = _entitys.Count - 1;
            }
            return maxSeq + 1;
        }

        /// <summary>
        /// Stamps a generated field. Id and Key both become entityKey_fieldname, such as
        /// "L_FRuleId"; the method also sets the name, column, type code, property name and owner,
        /// and returns the same instance.
        /// </summary>
        private static Field SetNewFieldProp(Entity entity, Field newField, string name, string fieldname, string propname, int fieldtype)
        {
            string key = string.Format("{0}_{1}", entity.Key, fieldname);
            newField.Id = key;
            newField.Key = key;
            newField.Name = new LocaleValue(name);
            newField.Suffix = "";
            newField.FieldName = fieldname;
            newField.FieldType = fieldtype;
            newField.PropertyName = propname;
            newField.Entity = entity;
            newField.EntityKey = entity.Key;
            return newField;
        }

        /// <summary>
        /// New instances start as runtime instances, so KeyChanged handlers are not attached and
        /// key renames are not tracked.
        /// </summary>
        public BusinessInfo()
        {
            _ElementsByKey = new Dictionary<string, Element>(StringComparer.OrdinalIgnoreCase);
            _CombinedByKey = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            _entitys = new List<Entity>();
            _elements = new List<Element>();
            this.IsRuntime = true;
        }

        /// <summary>
        /// Serialization constructor. Elements go to the staging list and are added only in
        /// OnDeserialization, once the object graph is complete. Field initializers still run here,
        /// so _CombinedByKey, clearCommands and lockobject are created.
        /// </summary>
        protected BusinessInfo(SerializationInfo info, StreamingContext context)
        {
            _ElementsByKey = new Dictionary<string, Element>(StringComparer.OrdinalIgnoreCase);
            _entitys = new List<Entity>();
            _elements = new List<Element>();
            _serElements = (List<Element>)info.GetValue("elements", typeof(List<Element>));
            this.IsRuntime = info.GetBoolean("isruntime");
            this.MainOrgField = (FieldElement.OrgField)info.GetValue("mainorgfield", typeof(FieldElement.OrgField));
        }

        /// <summary>
        /// Writes the same three keys the serialization constructor reads, so both must change
        /// together.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("isruntime", this.IsRuntime);
            info.AddValue("elements", _elements);
            info.AddValue("mainorgfield", this.MainOrgField);
        }

        /// <summary>
        /// Lazily builds one QueryInfo from this instance under lockobject; it is kept until
        /// ClearQueryInfo.
        /// </summary>
        public QueryInfo GetQueryInfo()
        {
            lock (lockobject)
            {
                if (queryInfo == null)
                {
                    queryInfo = new QueryInfo(this);
                }
                return queryInfo;
            }
        }

        [Obsolete]
        public QueryInfo GetListQueryInfo(Dictionary<string, string> downloadAndPreviewFields)
        {
            // The cached result is rebuilt when it is absent or when the map switches between
            // empty and non-empty; a different non-empty map reuses the cached result. Matching
            // select fields get FullFieldName formatted with the map value, where {0} is the old
            // name: format "F({0})" on "T.FFILE" gives "F(T.FFILE)". Their property type becomes
            // string.
            lock (lockobject)
            {
                var currLinkIsDispLink = downloadAndPreviewFields.Count > 0;
                if (listQueryInfo == null || currLinkIsDispLink != _isFileFieldListDispLink)
                {
                    listQueryInfo = new QueryInfo(this);
                    _isFileFieldListDispLink = currLinkIsDispLink;
                    if (downloadAndPreviewFields.Count == 0 ||
                        listQueryInfo.SelectFields == null ||
                        listQueryInfo.SelectFields.Count == 0)
                    {
                        return listQueryInfo;
                    }
                    foreach (var item in listQueryInfo.SelectFields)
                    {
                        if (downloadAndPreviewFields.ContainsKey(item.Key))
                        {
                            item.FullFieldName = string.Format(downloadAndPreviewFields[item.Key], item.FullFieldName);
                            item.PropertyType = typeof(string);
                        }
                    }
                }
                return listQueryInfo;
            }

        }

        /// <summary>
        /// Drops both cached query infos so the next request rebuilds them from the current
        /// elements.
        /// </summary>
        public void ClearQueryInfo()
        {
            lock (lockobject)
            {
                queryInfo = null;
                listQueryInfo = null;
            }
        }

        /// <summary>
        /// Elements implementing IMetadataCleanup, each listed once in the order added, for Cleanup
        /// to call. Remove does not take entries out.
        /// </summary>
        private List<IMetadataCleanup> clearCommands = new List<IMetadataCleanup>();

        /// <summary>
        /// Cached QueryInfo; not serialized and rebuilt on demand.
        /// </summary>
        [NonSerialized]
        private QueryInfo queryInfo;
        [NonSerialized]
        [Obsolete]
        private QueryInfo listQueryInfo;
        /// <summary>
        /// Guards the query info caches, the field list sort and the sub-business-info cache.
        /// </summary>
        [NonSerialized]
        object lockobject = new object();
        /// <summary>
        /// Cached field list for runtime instances.
        /// </summary>
        [NonSerialized]
        private List<Field> fieldList;

        /// <summary>
        /// Whether the cached list query info was built from a non-empty download and preview map.
        /// </summary>
        [Obsolete]
        private bool _isFileFieldListDispLink;

        /// <summary>
        /// Set once the runtime field list cache has been sorted; nothing in this class resets it.
        /// </summary>
        private bool _isFieldSort;

        /// <summary>
        /// Returns the live entity list, not a copy, so changing it bypasses the key index.
        /// </summary>
        public List<Entity> Entrys
        {
            get { return _entitys; }
        }
        /// <summary>
        /// 是否是运行时实例
        /// </summary>
        public bool IsRuntime { get; set; }
        /// <summary>
        /// 获取业务对象的全部字段
        /// </summary>
        public List<Field> GetFieldList()
        {
           
            // Design-time instances rebuild the list on every call; runtime instances build it
            // once. Link entities (EntityType 2) are left out. The first runtime call sorts the
            // cache by Tabindex under the lock and returns a copy, later runtime calls return the
            // cached list itself, and design-time calls return the new list unsorted.
            if (this.IsRuntime == false || this.fieldList == null)
            {
                var fields = new List<Field>();
                foreach (var entity in _entitys)
                {
                    if (entity.EntityType == 2)
                    {
                        continue;
                    }
                    foreach (var field in entity.Fields)
                    {
                        fields.Add(field);
                    }
                }
                fieldList = fields;                
            }
            
            if (this.IsRuntime == true && this.fieldList != null)
            {
                if (_isFieldSort)
                {
                    return fieldList;
                }
                lock (lockobject)
                {
                    fieldList.Sort((x, y) => (x.Tabindex.CompareTo(y.Tabindex)));
                    _isFieldSort = true;
                    return fieldList.ToList();
                }
            }
            return fieldList;
        }

        /// <summary>
        /// Positions follow add order; index 0 is the head entity that the builders expect.
        /// </summary>
        public Entity GetEntity(int index)
        {
            return _entitys[index];
        }

        /// <summary>
        /// Returns a new list of all entities except sub-entries.
        /// </summary>
        public List<Entity> GetIsNotSubEntity()
        {
            return new List<Entity>(_entitys.Where(p => !(p is SubEntryEntity)));
        }

        public int GetEntryCount()
        {
            return _entitys.Count;
        }

        /// <summary>
        /// Between BeginInit and EndInit this returns the staging list, so elements added through
        /// it become the new element set at EndInit; otherwise it returns the live list.
        /// </summary>
        [CollectionProperty]
        public List<Element> Elements { get { if (_isIniting) { if (_serElements == null)_serElements = new List<Element>(); return _serElements; } return _elements; } }

        /// <summary>
        /// Case-insensitive lookup in the key index; a null or unknown key returns null.
        /// </summary>
        public Element GetElement(string key)
        {
            if (key == null)
            {
                return null;
            }
            Element element = null;
            _ElementsByKey.TryGetValue(key, out element);
            return element;
        }

        public Field GetField(string key)
        {
            return GetElement(key) as Field;
        }


        /// <summary>
        /// Resolves a key and, for a ProxyField, follows it to its control field.
        /// </summary>
        public Field GetRealField(string key)
        {
            return GetRealField(GetField(key));
        }

        /// <summary>
        ///  获取组合字段（动态表单）的逻辑字段
        /// </summary>
        public Field GetRealField(Field field)
        {
            // A ProxyField is replaced by the field named by its ControlFieldKey; any other value,
            // including null, is returned unchanged.
            if (field is ProxyField)
            {
                return GetField(((ProxyField)field).ControlFieldKey);
            }
            return field;
        }

        /// <summary>
        /// Throws InvalidCastException when the key names a non-entity element; unknown keys return
        /// null.
        /// </summary>
        public Entity GetEntity(string key)
        {
            return (Entity)GetElement(key);
        }

        public EntryEntity GetEntryEntity(string key)
        {
            return (EntryEntity)GetElement(key);
        }

        /// <summary>
        /// Cached form element; set on the first successful lookup.
        /// </summary>
        private Form _form;

        /// <summary>
        /// The form is the element registered under the fixed key "_BILL". A found form is cached,
        /// but a null result is not, so the lookup repeats until the form is added.
        /// </summary>
        public Form GetForm()
        {
            if (this._form != null)
            {
                return _form;
            }
            this._form = (Form)GetElement(_formkey);

            return this._form;
        }

        private RedBlueField _redBuleField;

        /// <summary>
        /// Only forms with ElementType 100 look for a RedBlueField, taking the first in element
        /// order. Other forms get null, which is recomputed on every call because null is not
        /// cached.
        /// </summary>
        public RedBlueField GetRedBlueField()
        {
            if (this._redBuleField != null)
            {
                return _redBuleField;
            }
            var form = GetForm();
            switch (form.ElementType)
            {
                case 100:
                    this._redBuleField = this.Elements.FirstOrDefault(t => t is RedBlueField) as RedBlueField;
                    break;
                default:
                    break;
            }

            return _redBuleField;
        }

        private Field _billNoField;


        public Field GetBillNoField()
        {
            if (this._billNoField != null)
            {
                return _billNoField;
            }
            var form = GetForm();
            // ElementType 100 uses the first BillNoField; 400 and 800 fall back to the number
            // field, then the name field; other types get null.
            switch (form.ElementType)
            {
                case 100:
                    this._billNoField = this.Elements.FirstOrDefault(t => t is BillNoField) as BillNoField;
                    break;
                case 400:
                case 800:
                    //主数据和业务对象单据编号默认为编码或名称.
                    if (!string.IsNullOrEmpty(form.NumberFieldKey))
                    {
                        this._billNoField = GetField(form.NumberFieldKey);
                    }
                    else if (!string.IsNullOrEmpty(form.NameFieldKey))
                    {
                        this._billNoField = GetField(form.NameFieldKey);
                    }
                    break;

                default:
                    break;
            }
            return _billNoField;
        }
        BillTypeField _billTypeField;

        public BillTypeField GetBillTypeField()
        {
            if (this._billTypeField != null)
            {
                return _billTypeField;
            }
            var form = GetForm();
            // ElementType 100 and 400 use the first BillTypeField in element order; other types
            // get null.
            switch (form.ElementType)
            {
                case 100:
                case 400:
                    this._billTypeField = this.Elements.FirstOrDefault(t => t is BillTypeField) as BillTypeField;
                    break;
                default:
                    break;
            }

            return _billTypeField;
        }

        /// <summary>
        /// 2021.4 单据状态统一
        /// </summary>
        BillStatusField documentStatusField;

        /// <summary>
        /// Looks up the form's status field key, or "FDocumentStatus" when none is set. A field of
        /// another type yields null through the as-cast. The result is cached once found.
        /// </summary>
        public BillStatusField GetBillStatusField()
        {
            if (this.documentStatusField != null)
            {
                return this.documentStatusField;
            }
            var form = GetForm();
            // 2021.4 单据状态统一
            var field = this.GetField(form.DocumentStatusFieldKey == null ? DOCUMENTSTATUSFIELDNAME : form.DocumentStatusFieldKey);
            if(field != null)
            {
                this.documentStatusField = field as BillStatusField;
            }
            return this.documentStatusField;
        }

        /// <summary>
        /// Case-insensitive key check; a null key returns false.
        /// </summary>
        public bool ContainsKey(string key)
        {
            if (key == null)
            {
                return false;
            }
            return _ElementsByKey.ContainsKey(key);
        }

        /// <summary>
        /// Full add: indexes and wires the element, then registers it for Cleanup.
        /// </summary>
        public void Add(Element element)
        {
            Add(element, false);
            AddElementToCleaners(element);
        }

        /// <summary>
        /// Adds one element. An instance that is already indexed is ignored, and a new key is
        /// indexed and appended to the element list. An existing key held by a different instance
        /// is not indexed, but the element still goes through the entity or field steps below.
        /// Entities join the entity list. Fields get an upper-case column name and, outside
        /// deserialization, are attached to the entity named by EntityKey; combined fields also
        /// register their members.
        /// </summary>
        public void Add(Element element, bool bDeserialization)
        {
            if (_ElementsByKey.ContainsValue(element))
            {
                return;
            }
            if (!_ElementsByKey.ContainsKey(element.Key))
            {
                AddElement(element);
            }

            if (element is Entity)
            {
                Entity ye = (Entity)element;
                _entitys.Add(ye);

                // Entities of ElementType 34 take the form's key column as their entry key, so the
                // form must be added first.
                if (ye.ElementType == 34)
                {
                    ye.EntryPkFieldName = GetForm().PkFieldName;
                }
                if (!bDeserialization)
                {
                    // Outside deserialization, the entity's existing fields are indexed too, but
                    // only when the entity key is indexed and the field key is free.
                    foreach (Field fld in ye.Fields)
                    {
                        if (_ElementsByKey.ContainsKey(element.Key) && !_ElementsByKey.ContainsKey(fld.Key))
                        {
                            _ElementsByKey.Add(fld.Key, fld);
                            _elements.Add(fld);
                            if (this.IsRuntime == false)
                            {
                                fld.KeyChanged += new EventHandler<KeyChangedArgs>(Element_KeyChanged);
                            }
                        }
                    }
                }
            }
            else if (element is Field)
            {
                Field fd = (Field)element;
                Entity ye;
                if (!String.IsNullOrEmpty(fd.FieldName))
                {
                    // Column names are stored upper-case invariant, so "fqty" becomes "FQTY".
                    fd.FieldName = fd.FieldName.ToUpperInvariant();
                }
                if (!bDeserialization)
                {
                    // The owning entity must already be indexed; otherwise the field is indexed
                    // but not attached to any entity.
                    ye = (Entity)GetElement(fd.EntityKey);
                    if (ye != null && ye.Fields.Contains(fd) == false)
                    {
                        fd.Entity = ye;
                        // Members of a combined field are kept out of the entity's Fields list and
                        // are reached through the combined field instead.
                        if (_CombinedByKey.ContainsKey(fd.Key) == false)
                        {
                            ye.Fields.Add(fd);
                        }
                    }
                }
                if (fd is CombinedField)
                {
                    var _combinedfd = (CombinedField)fd;
                    if (_combinedfd.CombinedInfo != null && _combinedfd.CombinedInfo.Fields != null)
                    {
                        // Members take the combined field's owner and are indexed with
                        // Dictionary.Add, which throws if a member key is already registered.
                        foreach (var f in _combinedfd.CombinedInfo.Fields)
                        {
                            f.Entity = fd.Entity;
                            f.EntityKey = fd.EntityKey;
                            _ElementsByKey.Add(f.Key, f);
                            _elements.Add(f);
                            if (this.IsRuntime == false)
                            {
                                f.KeyChanged += new EventHandler<KeyChangedArgs>(Element_KeyChanged);
                            }
                            AddElementToCleaners(f);
                            _CombinedByKey[f.Key] = fd.Key;
                        }

                    }


                }
            }
        }

        /// <summary>
        /// Indexes and appends an element; callers check the key first, because Dictionary.Add
        /// throws on duplicates. Design-time instances subscribe to KeyChanged so the index follows
        /// renames.
        /// </summary>
        private void AddElement(Element element)
        {
            _ElementsByKey.Add(element.Key, element);
            _elements.Add(element);
            if (this.IsRuntime == false)
            {
                element.KeyChanged += new EventHandler<KeyChangedArgs>(Element_KeyChanged);
            }
            AddElementToCleaners(element);
        }

        /// <summary>
        /// Keeps the index consistent after a design-time rename. The element moves to the new key,
        /// and Add throws if that key is taken. An entity's fields get the new EntityKey, any field
        /// whose ControlFieldKey named the old key is repointed, and PropertyUtil.dealAction runs
        /// for every indexed element.
        /// </summary>
        void Element_KeyChanged(object sender, KeyChangedArgs e)
        {
            var element = (Element)sender;

            _ElementsByKey.Remove(e.OldKey);
            _ElementsByKey.Add(e.NewKey, element);
            if (element is Entity)
            {
                Entity ye = (Entity)element;
                foreach (Field fld in ye.Fields)
                {
                    fld.EntityKey = e.NewKey;
                }
            }
            foreach (var key in _ElementsByKey.Keys)
            {
                Element ele = _ElementsByKey[key];
                if (ele is Field)
                {
                    Field fd = (Field)ele;
                    //如果当前属性是组合字段的控制属性,则替换它.
                    if (!string.IsNullOrEmpty(fd.ControlFieldKey) && fd.ControlFieldKey.Equals(e.OldKey, StringComparison.OrdinalIgnoreCase))
                    {
                        fd.ControlFieldKey = e.NewKey;
                    }
                }
                PropertyUtil.dealAction(ele, e.NewKey, e.OldKey);
            }
        }



        /// <summary>
        /// Returns the property path of a field. A bracketed name such as "[Amt]" is stripped to
        /// "Amt", written back to the field, and null is returned for that call. Fields of an
        /// entity with EntityType 1 are prefixed with its EntryName, as in "Entry.Qty"; others
        /// return the bare name. The owning entity must be indexed.
        /// </summary>
        private string GetLongPropertyName(Field field)
        {
            String ret = field.PropertyName;
            if (IsTemporaryVariable(ret))
            {
                ret = ret.Substring(1, ret.Length - 2);
                field.PropertyName = ret;
                return null;
            }
            Entity ye = GetEntity(field.EntityKey);
            if (ye.EntityType == 1)
            {
                string sub = ye.EntryName;
                ret = sub + "." + ret;
            }
            return ret;
        }
        /// <summary>
        /// True only when the name both starts with "[" and ends with "]".
        /// </summary>
        private bool IsTemporaryVariable(string variable)
        {
            return variable.StartsWith("[") && variable.EndsWith("]");
        }
        /// <summary>
        /// Key under which GetForm finds the form element.
        /// </summary>
        private string _formkey = "_BILL";

        /// <summary>
        /// Case-insensitive key index over every registered element, including combined-field
        /// members.
        /// </summary>
        private Dictionary<string, Element> _ElementsByKey;
        /// <summary>
        /// Elements in add order; this is the list Elements returns outside initialization and the
        /// one that is serialized.
        /// </summary>
        private List<Element> _elements;
        /// <summary>
        /// Staging list used during binary deserialization and between BeginInit and EndInit;
        /// cleared to null when either finishes.
        /// </summary>
        private List<Element> _serElements;
        /// <summary>
        /// Entities in add order; index 0 is treated as the head.
        /// </summary>
        private List<Entity> _entitys;
        /// <summary>
        /// Sub-instances built by GetSubBusinessInfo, keyed by the section key string, ignoring
        /// case.
        /// </summary>
        private Dictionary<string, BusinessInfo> _cacheSubBusinessInfo;

        private FieldElement.OrgField _mainOrgField;

        public FieldElement.OrgField MainOrgField
        {
            get { return _mainOrgField; }
            set { _mainOrgField = value; }
        }
        /// <summary>
        /// Copies through ObjectUtils.CreateCopy, then clears the Id of each element in the copy
        /// whose key is registered in this instance.
        /// </summary>
        public object Clone()
        {
            var b= (BusinessInfo)ObjectUtils.CreateCopy(this);
            if (b._ElementsByKey != null)
            {
                foreach (var key in _ElementsByKey.Keys)
                {
                    var element = b.GetElement(key);
                    if (element != null)
                    {
                        element.Id = "";
                    }
                }
            }
            
            return b;
        }

        /// <summary>
        /// 移除元素,同时同步移除子元素
        /// </summary>
        public void Remove(Element element)
        {
            // Removes an element and what hangs off it. An entity leaves the entity list and its
            // fields leave the key index. A field is unbound from its control field and removed
            // from its owner's Fields list, and a combined field's members are unindexed and
            // unmapped. The element itself then leaves the index and Elements, which is the
            // staging list during initialization.
            if (element is Entity)
            {
                _entitys.Remove(element as Entity);
                element.KeyChanged -= Element_KeyChanged;
                foreach (Field fld in ((Entity)element).Fields)
                {
                    _ElementsByKey.Remove(fld.Key);
                    fld.KeyChanged -= Element_KeyChanged;
                }
            }
            else if (element is Field)
            {
                Field field = (Field)element;
                if (!StringUtils.IsEmpty(field.ControlFieldKey))
                {
                    RemoveBindingAction(field);
                }
                if (field.Entity != null)
                {
                    field.Entity.Fields.Remove(field);
                }
                field.KeyChanged -= Element_KeyChanged;
            }
            _ElementsByKey.Remove(element.Key);
            Elements.Remove(element);

            // Members of a combined field are removed from the index, the member map and Elements
            // along with it.
            if (element is CombinedField)
            {
                var _combinedfd = (CombinedField)element;
                if (_combinedfd.CombinedInfo != null && _combinedfd.CombinedInfo.Fields != null)
                {
                    foreach (var f in _combinedfd.CombinedInfo.Fields)
                    {
                        _ElementsByKey.Remove(f.Key);
                        _CombinedByKey.Remove(f.Key);
                        Elements.Remove(f);
                    }
                }
            }
        }


        /// <summary>
        /// Detaches the rename handler from the control field and asks it to drop its binding to
        /// fld; an unknown control key is ignored.
        /// </summary>
        private void RemoveBindingAction(Field fld)
        {
            Field field = GetField(fld.ControlFieldKey);
            if (field == null)
            {
                return;
            }
            field.KeyChanged -= Element_KeyChanged;
            field.RemoveBindingAction(fld);
        }



        /// <summary>
        /// Expands a key to a property path: the part before the first dot is the field key and is
        /// replaced by GetLongPropertyName. "FQty.Name" on an entry named "Entry" with property
        /// "Qty" gives "Entry.Qty.Name". Unknown fields give null, and a key starting with a dot is
        /// treated as one whole field key.
        /// </summary>
        public string GetFullPropertyName(string key)
        {
            int pos = key.IndexOf('.');
            string fldkey = null;
            if (pos > 0)
            {
                fldkey = key.Substring(0, pos);
            }
            else
            {
                fldkey = key;
            }
            Field field = GetField(fldkey);
            if (field == null)
            {
                return null;
            }
            if (pos < 0)
            {
                return GetLongPropertyName(field);
            }
            return key.ReplaceFirst(fldkey, GetLongPropertyName(field));
        }


        



        #region 序列化时需要将元素数据序列化
        /// <summary>
        /// True between BeginInit and EndInit; switches Elements to the staging list.
        /// </summary>
        private bool _isIniting = false;
        /// <summary>
        /// JSON load. Each array item carrying a type name under "___InstClassType__" is
        /// deserialized as that type, finished with EndInit and added through Add; items without it
        /// are skipped. Because Add attaches fields by EntityKey and some entities read the form,
        /// array order matters: the form first, then entities, then their fields. Afterwards,
        /// control fields, sub-entry parents and quantity references are wired, and the dynamic
        /// type is force-rebuilt, which also generates link entities.
        /// </summary>
        private void Deserialize(Dictionary<string, object> jobj, JsonSerializer serializer)
        {
            if (jobj == null) return;

            var readers = JsonConverterHelper.GetReadConverters(serializer);
            foreach (var key in jobj.Keys)
            {
                if (key == "isruntime")
                {
                    IsRuntime = Convert.ToBoolean(jobj[key].ToString());
                }
                else if (key == "elements")
                {
                    JArray jarray = jobj[key] as JArray;
                    JToken tk = null;
                    foreach (JObject item in jarray)
                    {
                        if (item.TryGetValue("___InstClassType__", out tk))
                        {
                            Type type = Type.GetType((string)tk);
                            Object obj = JsonConvert.DeserializeObject(item.ToString(), type, readers);
                            Element ele = (Element)obj;
                            ele.EndInit();
                            Add(ele);
                        }
                    }
                    // Called for its side effect of building the cached field list.
                    GetFieldList();
                    var fs = this._elements.Where(p => p is Field).Select(p => (Field)p).ToArray();
                    SetControlFields(fs);

                    // Sub-entries are linked to their parent entries once all elements are in;
                    // each parent key must resolve to an entry entity.
                    var entityEntitys = _entitys.Where(o => o is SubEntryEntity).ToList();
                    foreach (var item in entityEntitys)
                    {
                        SubEntryEntity subEntryEntity = (SubEntryEntity)item;
                        if (!string.IsNullOrEmpty(subEntryEntity.ParentEntityKey))
                        {
                            var parentEntryEntity = (EntryEntity)GetEntity(subEntryEntity.ParentEntityKey);
                            subEntryEntity.ParentEntity = parentEntryEntity;
                            if (!parentEntryEntity.ChildEntitys.Contains(subEntryEntity))
                            {
                                parentEntryEntity.ChildEntitys.Add(subEntryEntity);
                            }
                        }
                    }
                }
                else if (key == "mainorgfield")
                {
                    JObject jobjitem = jobj[key] as JObject;
                    if (jobjitem != null)
                    {
                        this._mainOrgField = JsonConvert.DeserializeObject<Metadata.FieldElement.OrgField>(jobjitem.ToString(), readers);
                    }
                }
            }

            // Runs after all keys are read, so the quantity links see every element.
            RepairFields(this.Elements);
            GetDynamicObjectType(true);
        }

        /// <summary>
        /// Links each base quantity field to the quantity fields whose BaseQtyFieldKey equals its
        /// key, ignoring case. An element that matches BaseQtyField is never also collected as a
        /// QtyField.
        /// </summary>
        private void RepairFields(List<Element> elements)
        {
            List<BaseQtyField> baseQtyFieldList = new List<BaseQtyField>();
            List<QtyField> qtyFieldList = new List<QtyField>();

            foreach (var eitem in elements)
            {
                if (eitem is BaseQtyField)
                {
                    baseQtyFieldList.Add(eitem as BaseQtyField);
                }
                else if (eitem is QtyField)
                {
                    qtyFieldList.Add(eitem as QtyField);
                }
            }

            foreach (var baseQtyField in baseQtyFieldList)
            {
                var refQtyFields = qtyFieldList.Where(p => baseQtyField.Key.EqualsIgnoreCase(p.BaseQtyFieldKey)).ToList();
                baseQtyField.RefQtyFields = refQtyFields;
            }
        }
        
        /// <summary>
        /// Completes binary deserialization. Staged elements are added in deserialization mode,
        /// which indexes them but does not attach fields to entities; control fields and sub-entry
        /// parents are then linked and the staging list is dropped. The work runs only once per
        /// load because the list is cleared.
        /// </summary>
        public void OnDeserialization(Object sender)
        {
            if (_serElements != null)
            {
                foreach (Element item in _serElements)
                {
                    Add(item, true);
                }
                IEnumerable<Field> fields = this._serElements.Where(p => p is Field).Select(p => (Field)p);

                SetControlFields(fields);

                ResortNonSerializedProperty(_serElements);

               

                _serElements = null;
            }
        }


        /// <summary>
        /// Starts staged initialization: copies the current elements into the staging list once
        /// each, then sets the flag so that Elements returns that list. At EndInit, elements that
        /// are not in the staging list and not inherited are dropped.
        /// </summary>
        public void BeginInit()
        {
            if (_serElements == null)
            {
                _serElements = new List<Element>();
            }
            foreach (Element i in this.Elements)
            {
                if (!_serElements.Contains(i))
                {
                    _serElements.Add(i);
                }
            }
            _isIniting = true;
        }

        public void EndInit()
        {

            #region "form在hit对象里面存储，一定是先于entity加载的，这个主要针对继承视图字段修改看不到的问题"
            // Added first so that entities reading the form's key column find it.
            Element form = _serElements.FirstOrDefault(o => o is Kingdee.BOS.Core.Metadata.FormElement.Form);
            if (form != null)
            {
                Add(form, false);
            }
            #endregion

            // Head entities come before other entities, and all entities come before fields, so
            // each field can find its owner by EntityKey.
            IEnumerable<Element> headEntityQuery = _serElements.Where(o => o is Kingdee.BOS.Core.Metadata.EntityElement.HeadEntity);
            foreach (var item in headEntityQuery)
            {
                Add(item, false);
            }
            IEnumerable<Element> entityQuery = _serElements.Where(o => o is Entity && !(o is Kingdee.BOS.Core.Metadata.EntityElement.HeadEntity));
            foreach (var item in entityQuery)
            {
                Add(item, false);
            }
            Field[] fs = _serElements.Where(p => p is Field).Select(p => (Field)p).ToArray();
            foreach (var item in fs)
            {
                Add(item, false);
            }

            // Control links are set after every field is added, so all control keys can resolve.
            SetControlFields(fs);

            // The index is rebuilt from the element list, keeping only elements that are still
            // staged or marked inherited; with repeated keys, the later element wins.
            _ElementsByKey.Clear();
            //移除不需要的
            List<Element> notInSerElements = new List<Element>();
            foreach (Element item in _elements)
            {
                if (!_serElements.Contains(item) && !item.IsInheritElement)
                {
                    notInSerElements.Add(item);
                }
                else
                {
                    _ElementsByKey[item.Key] = item;
                }
            }
            foreach (var item in notInSerElements)
            {
                _elements.Remove(item);
            }

            _serElements = null;
            _isIniting = false;
        }

        /// <summary>
        /// Sets each field's ControlField from ControlFieldKey (null if the key is unknown) and
        /// adds the field once to the control field's ChildrenFields.
        /// </summary>
        private void SetControlFields(IEnumerable<Field> fields)
        {
            foreach (var item in fields)
            {
                if (!StringUtils.IsEmpty(item.ControlFieldKey))
                {
                    Field field = GetField(item.ControlFieldKey);

                    item.ControlField = field;
                    if (field != null && !field.ChildrenFields.Contains(item))
                    {
                        field.ChildrenFields.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Re-links each staged sub-entry to the staged element whose key equals its
        /// ParentEntityKey, ignoring case; when none matches, the parent is set to null.
        /// </summary>
        private void ResortNonSerializedProperty(List<Element> serElements)
        {

            //重新定位ParentEntity.从json转换来的，里面父子都包含了，需要重新构造下关系
            //因为2017-06-12的框架转换方式会有ParentEntity属性丢失情况，因此重新赋下父引用
            var subquery = serElements.Where(o => o is SubEntryEntity).ToList();
            foreach (Element item in subquery)
            {
                Element parentEntity = serElements.FirstOrDefault(o => o.Key.Equals((item as SubEntryEntity).ParentEntityKey, StringComparison.OrdinalIgnoreCase));
                (item as SubEntryEntity).ParentEntity = parentEntity as EntryEntity;
            }

        }
        #endregion

        /// <summary>
        /// Dependency-rule root table for the head entity, built on first access.
        /// </summary>
        public Kingdee.BOS.Core.DependencyRules.BOSTable RootTable
        {
            get
            {
                if (!_isBuilded)
                {
                    Build();
                }
                return _rootTable;
            }
        }

        /// <summary>
        /// The dependency-rule tables are built once and not serialized. Nothing in this class
        /// resets _isBuilded, so the tables reflect the elements present at first use.
        /// </summary>
        [NonSerialized]
        Kingdee.BOS.Core.DependencyRules.BOSTable _rootTable;
        [NonSerialized]
        Kingdee.BOS.Core.DependencyRules.FieldTableDict _dict = null;
        [NonSerialized]
        Kingdee.BOS.Core.DependencyRules.BOSTable[] _tables = null;
        [NonSerialized]
        bool _isBuilded = false;


        /// <summary>
        /// 一次性获取所有表
        /// </summary>
        public Kingdee.BOS.Core.DependencyRules.BOSTable[] GetBosTables()
        {
            // Returns a copy of the table array, so callers can reorder it without touching the
            // cache; the order is depth-first from the head.
            if (!_isBuilded)
            {
                Build();
            }
            Kingdee.BOS.Core.DependencyRules.BOSTable[] tables = new Kingdee.BOS.Core.DependencyRules.BOSTable[_tables.Length];
            _tables.CopyTo(tables, 0);
            return tables;
        }

        /// <summary>
        /// 一次性获取所有字段
        /// </summary>
        public Kingdee.BOS.Core.DependencyRules.BOSField[] GetBosFields()
        {
            // Returns a copy of all dependency-rule fields.
            if (!_isBuilded)
            {
                Build();
            }
            Kingdee.BOS.Core.DependencyRules.BOSField[] fields = new Kingdee.BOS.Core.DependencyRules.BOSField[_dict.Fields.Count];
            _dict.Fields.Values.CopyTo(fields, 0);
            return fields;
        }


        private void Build()
        {
            // Double-checked build under the lock on this. The root table wraps entity 0 and fills
            // the field and table dictionary, and the levelled table list is collected from it.
            lock (this)
            {
                if (!_isBuilded)
                {
                    _rootTable = new Kingdee.BOS.Core.DependencyRules.BOSTable(this, GetEntity(0));
                    _dict = new Kingdee.BOS.Core.DependencyRules.FieldTableDict();
                    _rootTable.Build(_dict);
                    List<Kingdee.BOS.Core.DependencyRules.BOSTable> tableList = new List<Kingdee.BOS.Core.DependencyRules.BOSTable>();
                    FullTableLevel(_rootTable, 0, tableList);
                    _tables = tableList.ToArray();
                    this._isBuilded = true;
                }
            }
        }

        /// <summary>
        /// Depth-first walk from the root in which each table gets its level and is appended before
        /// its children. A head A with child B (which has child C) and child D gives the order A,
        /// B, C, D with levels 0, 1, 2, 1. Depth is limited to 100 through RecursionLimitUtils.Run.
        /// </summary>
        private void FullTableLevel(Kingdee.BOS.Core.DependencyRules.BOSTable table, int level, List<Kingdee.BOS.Core.DependencyRules.BOSTable> tables, int depth = 0)
        {
            table._level = level;
            tables.Add(table);
            level++;
            foreach (Kingdee.BOS.Core.DependencyRules.BOSRelation r in table.ChildRelations)
            {
                int currDepth = depth;
                RecursionLimitUtils.Run(ref currDepth, 100, () =>
                {
                    this.FullTableLevel(r.ChildTable, level, tables, currDepth);
                }, null, null);
            }
        }

        /// <summary>
        /// Builds the tables on first use, then looks up a dependency-rule field by key.
        /// </summary>
        public bool TryGetBOSFieldByKey(string key, out Kingdee.BOS.Core.DependencyRules.BOSField bosField)
        {
            if (!_isBuilded)
            {
                Build();
            }
            return _dict.Fields.TryGetValue(key, out bosField);
        }

        /// <summary>
        /// Builds the tables on first use, then looks up a dependency-rule table by key.
        /// </summary>
        public bool TryGetBOSTableByKey(string key, out Kingdee.BOS.Core.DependencyRules.BOSTable bosTable)
        {
            if (!_isBuilded)
            {
                Build();
            }
            return _dict.Tables.TryGetValue(key, out bosTable);
        }


        /// <summary>
        /// Cache key of a sub-instance; also used as the suffix of its dynamic type's extend name.
        /// </summary>
        internal string SubBusinessInfoSectionKeys { get; set; }

        /// <summary>
        /// Field keys the sub-instance was built from, as passed by the caller.
        /// </summary>
        public List<string> SubBusinessInfoSectionKeysList { get; set; }

        #region 获取子业务对象
        public BusinessInfo GetSubBusinessInfo(List<string> sectionKeys)
        {
            return this.GetSubBusinessInfo(sectionKeys, "");
        }

        /// <summary>
        /// Shared by all instances; serializes BuildWebApiDTOType.
        /// </summary>
        private static readonly object LockObj = new object();

        /// <summary>
        /// 获取子业务对象
        /// </summary>
        /// <param name="sectionKeys">保留实体的key组合</param>
        public BusinessInfo GetSubBusinessInfo(List<string> sectionKeys, string subBusinessInfoCacheKey)
        {
            // Returns a cached trimmed copy that keeps the form, every entity and only the fields
            // whose keys are listed. The cache key is the distinct keys sorted and joined without
            // a separator, so ["FB","FA","FB"] gives "FAFB"; an empty list gives "Id", and a
            // non-empty suffix appends "_" plus the suffix. Entities after the head are dropped
            // when they end up with no fields, unless a sub-entry with fields keeps its parent.
            lock (lockobject)
            {
                StringBuilder key = new StringBuilder();

                var keys = sectionKeys.Distinct().OrderBy(p => p);

                foreach (string k in keys)
                {
                    key.Append(k);
                }
                var subKey = key.ToString();
                if (subKey.Length == 0)
                {
                    subKey = "Id";
                }
                if (!string.IsNullOrWhiteSpace(subBusinessInfoCacheKey))
                {
                    subKey = subKey + "_" + subBusinessInfoCacheKey;
                }
                if (_cacheSubBusinessInfo == null)
                {
                    _cacheSubBusinessInfo = new Dictionary<string, BusinessInfo>(StringComparer.OrdinalIgnoreCase);
                }
                BusinessInfo info = null;
                // Built under lockobject, so each key is built once per instance.
                if (!_cacheSubBusinessInfo.TryGetValue(subKey, out info))
                {
                    info = new BusinessInfo();
                    info.SubBusinessInfoSectionKeys = subKey;
                    info.SubBusinessInfoSectionKeysList = sectionKeys;
                    // BeginInit on a new instance stages nothing, so the staging list holds only
                    // the clones added below, and EndInit wires them in order: form, entities,
                    // fields.
                    info.BeginInit();

                    var forms = this.Elements.Where(p => p is Kingdee.BOS.Core.Metadata.FormElement.Form)
                               .Select(p => (Element)p.Clone());
                    info.Elements.AddRange(forms);
                    var entitys = this.Elements.Where(p => p is Entity)
                                .Select(p => (Element)p.Clone());
                    // 某个单据存在单据头和单据体均保存字段，裁剪只有一个单据体保留，由于存在表头和表体过滤字段均时进不来，出现了子业务对象有单据体结构 但是没有
                    // 解决思路是存在表体过滤字段则单据体保留，否则不保留 重建结构的时候可能会有影响 暂时先这样解决
                    foreach (Entity entity in entitys)
                    {
                        // Cloned entities start empty, so only the selected fields, attached by
                        // EntityKey in EndInit, end up in them.
                        entity.Fields = new List<Field>();
                        //复合对象下，组LineItemEntry复合下DraftEntity 组LineItemEntry复合下Inventory 组LineItemEntry复合下UnitInfo会存在动态对象的切换，重建那么会出现空的问题，单独保留单据体比较好
                        if (entity is EntryEntity)
                        {
                            ((EntryEntity)entity).ChildEntitys = new List<SubEntryEntity>();
                        }
                        info.Elements.Add(entity);
                    }
                    var sectionFlds = new List<Field>();
                    foreach (var item in this.Elements)
                    {
                        // Keys match ignoring case. ChildrenFields is cleared on each copy because
                        // SetControlFields in EndInit rebuilds it from the copied fields only.
                        if (item is Field && sectionKeys.Contains(item.Key, StringComparer.OrdinalIgnoreCase))
                        {
                            Field fieldCpy = (Field)item.Clone();
                            fieldCpy.ChildrenFields = new List<Field>();
                            sectionFlds.Add(fieldCpy);
                        }
                    }
                    info.Elements.AddRange(sectionFlds);

                    info.EndInit();

                    // Entities are removed after EndInit, so emptiness is judged on the wired
                    // copy.
                    var entitits = GetNoFieldEntity(info);
                    foreach (var item in entitits)
                    {
                        info.Remove(item);
                    }

                    _cacheSubBusinessInfo.Add(subKey, info);
                }

                // Every return, whether cached or new, turns off IsConvertTake on the
                // sub-instance's link settings.
                var newForm = info.GetForm();
                if (newForm != null && newForm.LinkSet != null)
                {
                    newForm.LinkSet.IsConvertTake = false;
                }
                return info;
            }
        }

        /// <summary>
        /// Collects the entities after index 0 that have no fields, so the head is always kept.
        /// ExcludeParentEntity then takes the parent of any sub-entry with fields back out of the
        /// list, so that parent survives.
        /// </summary>
        private static List<Entity> GetNoFieldEntity(BusinessInfo info)
        {
            var entitys = new List<Entity>();
            for (int i = 1; i < info.GetEntryCount(); i++)
            {
                var entity = info.GetEntity(i);

                if (entity.Fields.Count == 0)
                {
                    entitys.Add(info.GetEntity(i));
                }
                ExcludeParentEntity(entity, entitys, true);
            }
            return entitys;
        }

        /// <summary>
        /// For a sub-entry that has fields, or for any sub-entry when checking is off, removes its
        /// parent from the exclusion list by key, ignoring case. It then repeats for the parent
        /// with checking off. That step acts only while the parent is itself a SubEntryEntity, so
        /// any other entity, or null, ends the walk.
        /// </summary>
        private static void ExcludeParentEntity(Entity entity, List<Entity> excludeEntrys, bool isNeedCheckField, int depth = 0)
        {
            if (entity is SubEntryEntity)
            {
                SubEntryEntity subEntity = (SubEntryEntity)entity;

                if (entity.Fields.Count > 0 || !isNeedCheckField)
                {
                    if (subEntity.ParentEntity != null)
                    {
                        var removeItem = excludeEntrys.Where(n => StringUtils.EqualsIgnoreCase(n.Key, subEntity.ParentEntity.Key)).FirstOrDefault();
                        excludeEntrys.Remove(removeItem);
                    }
                }
                int currdepth = depth;
                RecursionLimitUtils.Run(ref currdepth, 100, () =>
                {
                    ExcludeParentEntity(subEntity.ParentEntity, excludeEntrys, false, currdepth);
                }, null, null);
 
            }
        }

        /// <summary>
        /// Form type names that BuilderHeaderDataType switches to the ORM cache.
        /// </summary>
        private static string[] flexFormIds = new string[] { "BD_FLEXITEMDETAILV", "BD_FLEXSITEMDETAILV", "BD_FLEXVALUESDETAIL", "HR_JS_FlexGradeItemDetail" };

 
        #endregion

        /// <summary>
        /// Registers an element for Cleanup, once, if it implements IMetadataCleanup.
        /// </summary>
        private void AddElementToCleaners(Element elment)
        {
            IMetadataCleanup m = (elment as IMetadataCleanup);
            if (m != null && clearCommands.Contains(m) == false)
            {
                clearCommands.Add(m);
            }
        }
         
        /// <summary>
        /// Runs Cleanup on each registered element in registration order.
        /// </summary>
        public void Cleanup()
        {
            foreach (IMetadataCleanup m in clearCommands)
            {
                m.Cleanup();
            }
        }

    }
}
