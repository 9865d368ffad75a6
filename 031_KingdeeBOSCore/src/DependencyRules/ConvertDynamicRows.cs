/*
 * Lets dynamic code read values from a list of DynamicObject rows by field key, mapping each key
 * to a column name through an alias dictionary. ConvertDynamicRows is the entry point: a name
 * resolves to a base-data wrapper, to a value from the first row, or, for the keyword Sources, to
 * a ConvertSources object that returns a field's values across all rows. ConvertBaseDataField
 * handles member access such as a.Number, and PropertyValueCollection reads one alias column from
 * every row.
 */
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Kingdee.BOS.Core.DependencyRules
{
    public class ConvertDynamicRows : System.Dynamic.DynamicObject
    {
        public const string Keyword_Sources = "Sources";
        List<DynamicObject> _objectRows;
        Dictionary<string, string> _dicFieldAlias;
        BusinessInfo _businessInfo;
        public ConvertDynamicRows(List<DynamicObject> objectRows, Dictionary<string, string> dicFieldAlias, BusinessInfo businessInfo)
        {
            this._objectRows = objectRows;
            _dicFieldAlias = dicFieldAlias;
            _businessInfo = businessInfo;
        }

        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {
            return TryGetMember(binder.Name, out result);
        }

        /// <summary>
        /// Checks the Sources keyword first, then any element that is a BaseDataField, then the
        /// alias map. Single values come from the first row only, so an empty list makes the
        /// indexer throw ArgumentOutOfRangeException. A name found nowhere returns false, which
        /// makes the dynamic member access fail.
        /// </summary>
        public bool TryGetMember(string name, out object result)
        {
            if (name == Keyword_Sources)
            {
                result = new ConvertSources(_objectRows, _dicFieldAlias, _businessInfo);
                return true;
            }
            string aliasname;
            var element = _businessInfo.GetElement(name);
            // A base data field is returned as a wrapper even when it has no alias, and member
            // access on it is resolved in ConvertBaseDataField.
            if (element is BaseDataField)
            {

                var bdField = element as BaseDataField;
                result = new ConvertBaseDataField(_objectRows, _dicFieldAlias, _businessInfo, bdField);
                return true;
                
            }
            if (_dicFieldAlias.TryGetValue(name, out aliasname))
            {
                var obj = _objectRows[0];
                result = obj[aliasname];
                return true;
            }
            else
            {
                result = null;
                return false;
            }

        }
    }
    class ConvertSources : System.Dynamic.DynamicObject
    {
        List<DynamicObject> _objectRows;
        Dictionary<string, string> _dicFieldAlias;
        BusinessInfo _businessInfo;
        public ConvertSources(List<DynamicObject> objectRows, Dictionary<string, string> dicFieldAlias, BusinessInfo businessInfo)
        {
            this._objectRows = objectRows;
            _dicFieldAlias = dicFieldAlias;
            _businessInfo = businessInfo;

        }
        /// <summary>
        /// When the name is a field and both its entity key and field key have aliases, each row is
        /// reduced to its entry primary key plus its value, and Distinct drops repeats, since
        /// anonymous types compare by all members. For example, rows (5, A), (5, A), (6, A) yield
        /// A, A. The result is a deferred query that reruns on each enumeration. Otherwise the
        /// alias column of every row is returned without removing duplicates.
        /// </summary>
        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {
            var field = this._businessInfo.GetField(binder.Name);
            if(field!=null)
            {
                var entityId = field.Entity.Key;
                string aliasname;
                // entityId is reused as the out variable, so after a hit it holds the alias of the
                // entity key column instead of the entity key.
                if (_dicFieldAlias.TryGetValue(entityId, out entityId))
                {
                    if (_dicFieldAlias.TryGetValue(binder.Name, out aliasname))
                    {
                        var objs = _objectRows.Select(obj => new { entryPk = obj[entityId], value = obj[aliasname] });
                        result = objs.Distinct().Select(t => t.value);
                        return true;
                    }
                }
            }
            string name;
            if (_dicFieldAlias.TryGetValue(binder.Name, out name))
            {
                result = new PropertyValueCollection(this._objectRows, name);
                return true;
            }
            else
            {
                result = null;
                return false;
            }
        }
    }
    internal sealed class PropertyValueCollection : LazyCollectionBase<DynamicObject, object>
    {
        private string _aliasname;
        public PropertyValueCollection(IEnumerable<DynamicObject> objectRows, string aliasname)
            : base(objectRows)
        {
            _aliasname = aliasname;
        }
        protected override IEnumerable<object> Convert(IEnumerable<DynamicObject> sources)
        {
            ForWriteList<object> result = new ForWriteList<object>();
            foreach (var obj in sources)
            {
                result.Add(obj[_aliasname]);
            }
            return result;
        }
    }
    /// <summary>
    /// 用于处理取值的时候，支持如此写法："a.Number"
    /// </summary>
    public class ConvertBaseDataField : System.Dynamic.DynamicObject
    {
        List<DynamicObject> _objectRows;
        Dictionary<string, string> _dicFieldAlias;
        BusinessInfo _businessInfo;
        Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField _baseDataField;
        public ConvertBaseDataField(List<DynamicObject> objectRows, Dictionary<string, string> dicFieldAlias, BusinessInfo businessInfo, Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField baseDataField)
        {
            this._objectRows = objectRows;
            _dicFieldAlias = dicFieldAlias;
            _businessInfo = businessInfo;
            _baseDataField = baseDataField;
        }
        /// <summary>
        /// Looks up the alias of fieldKey.member first, so key F1 with member Number looks up
        /// F1.Number. If that is missing, it falls back to the alias of the field itself, so an
        /// unmapped member returns the whole field value. Both paths read the first row only.
        /// </summary>
        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {

            var key = _baseDataField.Key + "." + binder.Name;

            string aliasname;
            // 1、通过 _dicFieldAlias :获得别名，并获得行数据对象集合 _objectRows 中的字段值
            // 如果可以获得，则获得 result 返回
            if (_dicFieldAlias.TryGetValue(key, out aliasname))
            {
                var obj = _objectRows[0];
                result = obj[aliasname];
                return true;
            }
            else if (_dicFieldAlias.TryGetValue(_baseDataField.Key, out aliasname))
            {
                var obj = _objectRows[0];
                result = obj[aliasname];
                return true;
            }
            else
            {
                result = null;
                return false;
            }

        }
        /// <summary>
        /// Returns the field's own value from the first row, or null when the field has no alias.
        /// </summary>
        public object GetValue()
        {
            string aliasname;
            if (_dicFieldAlias.TryGetValue(_baseDataField.Key, out aliasname))
            {
                var obj = _objectRows[0];
                return obj[aliasname];
            }

            return null;
        }
    }
}
