/*
 * Leaf of a data expression tree. It resolves a field key, optionally followed by one referenced
 * property of a base-data field, into a dotted property path in the form's data model, and then
 * reads that path from a DynamicObject. Eval runs once in the constructor and records three
 * things: the entry name for entry fields, the path in Property, and the field's storage type.
 * GetData later walks the path, picks the given row of an entry collection, and falls back to the
 * matching '_Id' property when a base-data value is not loaded.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Core.Expressions.Data
{
    /// <summary>
    /// 动态属性表达式
    /// </summary>
    public class PropertyExpressions : IBaseExpressions
    {
        /// <summary>
        /// Left null for header fields, which the parent node's GetEntryName treats as "no entry".
        /// </summary>
        private string entryName;
        private string _propertyKey;
        /// <summary>
        /// Kept so that GetData can return date-time values directly, skipping the '_Id' fallback.
        /// </summary>
        private SqlStorageType _fieldType;
        /// <summary>
        /// 属性
        /// 单据:[属性.属性.属性]
        /// 单据体:[单据体.属性.属性]
        /// </summary>
        public string Property { get; private set; }
        /// <summary>
        /// 是否是单据体属性
        /// </summary>
        public bool IsEntry { get; private set; }
        /// <summary>
        /// 获取单据体编码
        /// </summary>
        /// <returns></returns>
        public string GetEntryName()
        {
            return entryName;
        }
        /// <summary>
        /// 获取属性标识
        /// </summary>
        /// <returns></returns>
        public List<string> GetPropertyKey()
        {
            return new List<string> { _propertyKey };
        }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="expressions">属性名称,如果需要链接属性,设置为BaseData.Number,控制类型为:[UI.基础资料类控件,UI.分录控件]</param>
        /// <param name="businessInfo"></param>
        public PropertyExpressions(string expressions, BusinessInfo businessInfo)
        {
            Eval(expressions, businessInfo);
        }
        private void Eval(string expressions, BusinessInfo businessInfo)
        {
            // At most two dot-separated parts are accepted: the field key, and optionally one
            // property of the referenced base data.
            string[] args = expressions.Trim().Split('.');
            if (args.Length > 2)
            {
                throw new KDException("ErrorInfo", "不支持的表达式:" + expressions);
            }
            if (string.IsNullOrEmpty(args[0].Trim()))
            {
                throw new KDException("ErrorInfo", "不支持的表达式:" + expressions);
            }
            _propertyKey = args[0];
            Field field = businessInfo.GetField(_propertyKey);
            // Entry fields get the entry name as a path prefix, giving entryName.PropertyName; a
            // header field's path is just its PropertyName.
            IsEntry = field.Entity.EntityType == EntityType.ENTRY;
            if (IsEntry)
            {
                entryName = field.Entity.EntryName;
                Property += entryName + ".";
            }
            Property += field.PropertyName;
            _fieldType = (SqlStorageType)field.FieldType;
            // The second part is matched case-insensitively, first against the name property, then
            // the number property, then the other reference properties, and an unknown part
            // throws. For a field that is not base data, the second part is ignored.
            if (args.Length == 2)
            {
                BaseDataField baseDataField = field as BaseDataField;
                if (baseDataField != null)
                {
                    if (StringUtils.EqualsIgnoreCase(baseDataField.NameProperty.Key, args[1]))
                    {
                        Property += "." + baseDataField.NameProperty.PropertyName;
                    }
                    else if (StringUtils.EqualsIgnoreCase(baseDataField.NumberProperty.Key, args[1]))
                    {
                        Property += "." + baseDataField.NumberProperty.PropertyName;
                    }
                    else if (baseDataField.RefProperties.ExistsKey(args[1]))
                    {
                        Property += "." + baseDataField.RefProperties.GetPropertyName(args[1]);
                    }
                    else
                    {
                        throw new KDException("ErrorInfo", string.Format("{0}单据的{1}字段缺少引用属性{2}", businessInfo.GetForm().Id, baseDataField.Key, args[1]));
                    }
                }
            }
        }
        /// <summary>
        /// 取值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public object GetData(DynamicObject data, int row)
        {
            // The number of path parts selects the case. One part is a header field. Two parts are
            // an entry field or a header base-data reference. Three parts are an entry base-data
            // reference.
            string[] propertys = this.Property.Split('.');
            if (propertys.Length == 1)
            {
                object value = data[propertys[0]];
                if (_fieldType == SqlStorageType.SqlDatetime)
                {
                    return value;
                }
                // A loaded base-data object is not returned; its '_Id' companion is read instead.
                // A null value also falls back to '_Id'.
                if (value is DynamicObject)
                {
                    return data[propertys[0] + "_Id"];
                }
                return value ?? data[propertys[0] + "_Id"];
            }
            if (propertys.Length == 2)
            {
                if (IsEntry)
                {
                    // row indexes the entry collection and must lie within its range; header
                    // fields ignore it.
                    DynamicObjectCollection dynamicObjectCollection = data[propertys[0]] as DynamicObjectCollection;
                    if (_fieldType == SqlStorageType.SqlDatetime)
                    {
                        return dynamicObjectCollection[row][propertys[1]];
                    }
                    if (dynamicObjectCollection[row][propertys[1]] is DynamicObject)
                    {
                        return dynamicObjectCollection[row][propertys[1] + "_Id"];
                    }
                    return dynamicObjectCollection[row][propertys[1]] ?? dynamicObjectCollection[row][propertys[1] + "_Id"];
                }
                else
                {
                    // When the referenced object is not loaded, the stored id is returned in place
                    // of the requested property.
                    DynamicObject dynamicObject = data[propertys[0]] as DynamicObject;
                    if (dynamicObject == null)
                    {
                        return data[propertys[0] + "_Id"];
                    }
                    return dynamicObject[propertys[1]];
                }
            }
            if (propertys.Length == 3)
            {
                // Three parts arise only for an entry base-data reference, ordered as entry, field
                // and referenced property.
                DynamicObjectCollection dynamicObjectCollection = data[propertys[0]] as DynamicObjectCollection;
                DynamicObject dynamicObject = dynamicObjectCollection[row][propertys[1]] as DynamicObject;
                if (dynamicObject == null)
                {
                    return dynamicObjectCollection[row][propertys[1] + "_Id"];
                }
                return dynamicObject[propertys[2]];
            }
            throw new KDException("ErrorInfo", "不支持的属性:" + this.Property);
        }
    }
}
