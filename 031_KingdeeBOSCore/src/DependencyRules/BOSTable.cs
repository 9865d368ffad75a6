/*
 * Builds a tree of dependency-rule tables from form metadata. Each BOSTable wraps one entity,
 * collects a BOSField for every real and synthetic field, and registers itself and each field in a
 * shared FieldTableDict, keyed by entity key and field key. Build must run after construction. It
 * recursively creates child tables for entities whose parent is this entity and links each one
 * through a BOSRelation. Sub-head entities are folded into the head table instead of getting
 * tables of their own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.DependencyRules
{
    [Serializable]
    public sealed class BOSTable : Table<BOSTable, BOSField,BOSRelation, BOSRule>
    {
        #region Private Fields
        private BusinessInfo _businessInfo;
        private Entity _entity;
        /// <summary>
        /// Read-only wrapper over _fields that stays live, so the Clear and Add calls in Build show
        /// through Fields without a new wrapper; _readonlyChildRelations wraps _childRelations the
        /// same way.
        /// </summary>
        private ReadOnlyCollection<BOSField> _readonlyFields;
        private List<BOSField> _fields;
        internal int _level;
        private BOSRelation _parentRelation;
        private ReadOnlyCollection<BOSRelation> _readonlyChildRelations;
        private Collection<BOSRelation> _childRelations;
        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the metadata and creates empty collections; fields and child relations stay
        /// empty until Build runs.
        /// </summary>
        public BOSTable(BusinessInfo businessInfo, Entity entity) : base()
        {
            _businessInfo = businessInfo;
            _entity = entity;

            _fields = new List<BOSField>();
            _readonlyFields = new ReadOnlyCollection<BOSField>(_fields);

            _childRelations = new Collection<BOSRelation>();
            _readonlyChildRelations = new ReadOnlyCollection<BOSRelation>(_childRelations);
        }

        #endregion

        #region  Public Properties
        public override ReadOnlyCollection<BOSField> Fields
        {
            get { return _readonlyFields; }
        }

        /// <summary>
        /// 实体Element
        /// </summary>
        public Entity Entity
        {
            get { return _entity; }
        }

        protected override int Level
        {
            get { return _level; }
        }

        public override BOSRelation ParentRelation
        {
            get { return _parentRelation; }
        }

        public override ReadOnlyCollection<BOSRelation> ChildRelations
        {
            get { return _readonlyChildRelations; }
        }
        #endregion

        #region private Methods

        /// <summary>
        /// Fills this table and, recursively, the whole subtree below it, registering every table
        /// and field in dict along the way. Fields and child relations are cleared first, so a
        /// repeated Build replaces them rather than appending, but entries already in dict are not
        /// removed.
        /// </summary>
        internal void Build(FieldTableDict dict)
        {
            _fields.Clear();
            AddFields(_entity, dict);
            AddVirtualFields(_entity, dict);

            dict.Tables.Add(_entity.Key, this);

            // For the head entity, every SubHeadEntity in the business info adds its fields and
            // synthetic fields to this same table and is registered under its own key pointing
            // here, so a lookup by a sub-head key returns the head table.
            if (_entity is HeadEntity)
            {
                // 多子单据体
                var mchilds = _businessInfo.Entrys.Where(e => e is SubHeadEntity);
                foreach (Entity subEntity in mchilds)
                {
                    AddFields(subEntity, dict);
                    AddVirtualFields(subEntity, dict);
                    dict.Tables.Add(subEntity.Key, this);
                }
            }

            _childRelations.Clear();

            // Child entities are those whose GetParentEntity result equals this entity. Each child
            // table is fully built, depth first, before its relation is created, and the relation
            // is stored on both the parent and the child.
            foreach (var childEntity in _businessInfo.Entrys.Where(e => Object.Equals(GetParentEntity(e), _entity)))
            {
                BOSTable childTable = new BOSTable(_businessInfo, childEntity);
                childTable.Build(dict);
                BOSRelation childRelation = new BOSRelation(_businessInfo, this, childTable);
                childTable._parentRelation = childRelation;
                _childRelations.Add(childRelation);
            }
        }

        /// <summary>
        /// Adds a BOSField for each field of entity except ProxyField instances. A CombinedField
        /// also adds each field listed in its CombinedInfo, right after the combined field itself.
        /// </summary>
        void AddFields(Entity entity, FieldTableDict dict)
        {
            BOSField bosField = null;
            foreach (var field in entity.Fields.Where(f => !(f is ProxyField)).ToList())
            {
                AddBOSField(dict, bosField, field);
                

                if (field is CombinedField)
                {
                    var mBField = (CombinedField)field;
                    if (mBField.CombinedInfo != null)
                    {
                        if (mBField.CombinedInfo.Fields != null)
                        {
                            foreach (var item in mBField.CombinedInfo.Fields)
                            {
                                AddBOSField(dict, bosField, item);
                            }
                        }
                    }

                }

            }
        }

        /// <summary>
        /// The dict entry is always overwritten, so when two fields share a key the last one added
        /// wins there, while the list skips the new BOSField only if Contains finds an equal one.
        /// </summary>
        private void AddBOSField(FieldTableDict dict, BOSField bosField, Field field)
        {
            bosField = new BOSField(field, this);

            dict.Fields[field.Key] = bosField;
            if (!_fields.Contains(bosField))
            {
                _fields.Add(bosField);
            }
        }

        /// <summary>
        /// Adds synthetic fields that have no metadata element of their own: the primary key, the
        /// form id for head and sub-head entities, and the sequence field when there is one. Each
        /// is a plain Field bound to the matching DynamicProperty and registered like a real field.
        /// </summary>
        void AddVirtualFields(Entity entity, FieldTableDict dict)
        {
            Field field = null;
            BOSField bosField = null;
            //字段名：表key_FID
            string fkFieldName = string.Format("{0}{1}", (entity is HeadEntity || entity is SubHeadEntity) ? "" : string.Format("{0}_", entity.Key), entity.EntryPkFieldName);
            field = new Field(fkFieldName);
            field.DynamicProperty = entity.DynamicObjectType.PrimaryKey;
            bosField = new BOSField(field, this);
            dict.Fields[field.Key] = bosField;
            if (!_fields.Contains(bosField))
            {
                _fields.Add(bosField);
            }
            if (entity is HeadEntity || entity is SubHeadEntity)
            {
                //FormId
                if (_businessInfo.GetForm().FormIdDynamicProperty != null)
                {
                    field = new Field(_businessInfo.GetForm().FormIdFieldName);

                    field.DynamicProperty = _businessInfo.GetForm().FormIdDynamicProperty;

                    bosField = new BOSField(field, this);
                    dict.Fields[field.Key] = bosField;
                    if (!_fields.Contains(bosField))
                    {
                        _fields.Add(bosField);
                    }
                }
            }

            //表.ExtendAttribute["SortField"]
            if (entity.SeqDynamicProperty != null)
            {
                // Unlike the primary key, the sequence name is always prefixed; e.g. key E1 and
                // SeqFieldKey S give E1_S.
                field = new Field(string.Format("{0}_{1}", entity.Key, entity.SeqFieldKey));
                field.DynamicProperty = entity.SeqDynamicProperty;

                bosField = new BOSField(field, this);
                dict.Fields[field.Key] = bosField;
                if (!_fields.Contains(bosField))
                {
                    _fields.Add(bosField);
                }
            }
        }

        /// <summary>
        /// Returns a SubEntryEntity's declared ParentEntity, the first entry of Entrys for an
        /// EntryEntity, and null for any other entity. The SubEntryEntity test comes first, so a
        /// sub-entry reports its declared parent even if it also passes the EntryEntity test.
        /// </summary>
        Entity GetParentEntity(Entity entity)
        {
            SubEntryEntity se = entity as SubEntryEntity;
            if (se != null)
            {
                return se.ParentEntity;
            }
            EntryEntity ee = entity as EntryEntity;
            if (ee != null)
            {
                return _businessInfo.Entrys[0];
            }
            return null;


        }

        /// <summary>
        /// Debug-only dump of this table's fields, and rows with a null Field print as NULL. The
        /// Conditional attribute drops calls to this method from builds without DEBUG, as it does
        /// for TraceBuildRelationInfo.
        /// </summary>
        [Conditional("DEBUG")]
        void TraceBuildFieldsInfo()
        {
            Trace.WriteLine(string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("表:{0}({1})包含以下字段：", "002022030011488", SubSystemType.BOS, new object[0]), _entity.Name, _entity.Key));
            Trace.Indent();
            for (int i = 0; i < _fields.Count; i++)
            {
                if (_fields[i].Field == null)
                {
                    Trace.WriteLine(string.Format("[{0}]:NULL", i));
                    continue;
                }
                Trace.WriteLine(string.Format("[{0}]:\t{1}\t\t{2}", i
                    , _fields[i].Field.Name
                    , _fields[i].Field.Key));
            }
            Trace.Unindent();
        }

        [Conditional("DEBUG")]
        void TraceBuildRelationInfo()
        {
            Trace.WriteLine(string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("表:{0}({1})包含以下關係：", "002022030011491", SubSystemType.BOS, new object[0]), _entity.Name, _entity.Key));
            Trace.Indent();
            for (int i = 0; i < _childRelations.Count; i++)
            {
                Trace.WriteLine(string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("[{0}]:子表{1}\t\t{2}", "002022030011494", SubSystemType.BOS, new object[0]), i
                    , _childRelations[i].ChildTable.Entity.Name
                    , _childRelations[i].ChildTable.Entity.Key));
            }
            Trace.Unindent();
        }
        #endregion
    }     
}
