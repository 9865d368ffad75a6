/*
 * Holds the values read for one field in two forms: as a list of DynamicObjectValue wrappers (the
 * list itself) and as a flat Values list of the raw non-null values. AddValue feeds both,
 * GetAllValues and GetAllStringValues read only Values, and Clear empties both.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.FieldReader
{
    public class FieldValueCollection : List<DynamicObjectValue>
    {
        public string Id { get; set; }

        public Field Field { get; set; }

        public string FieldKey { get; set; }

        /// <summary>
        /// Only non-null values land here, so Values.Count can be smaller than Count.
        /// </summary>
        public List<object> Values { get; set; }

        public FieldValueCollection()
        {
            Values = new List<object>();
        }

        public object[] GetAllValues()
        {
            return this.Values.ToArray();
        }


        /// <summary>
        /// 获取基础资料、、单据编码，都是取ID
        /// 其它类型值的类型直接转为字符
        /// </summary>
        /// <returns></returns>
        public string[] GetAllStringValues()
        {
            List<string> items = new List<string>();
            for (int it = 0; it < Values.Count; it++)
            {
                var v = Values[it];
               

                // DynamicObject is tested first, so a single object contributes its Id string.
                if (v is DynamicObject)
                {
                    string strId = (v as DynamicObject)["Id"].ToString();
                    items.Add(strId);
                }
                else if (v is DynamicObjectCollection)
                {
                    // 基础资料，追加Id， 不存在的用，空字符
                    if (Field is MulBaseDataField)
                    {
                        var properyName = Field.PropertyName;
                        var dyObjs = v as DynamicObjectCollection;
                        foreach (var dyObj in dyObjs)
                        {
                            if (dyObj.DynamicObjectType.Properties.ContainsKey(properyName))
                            {
                                var baseDataDy = dyObj[properyName] as DynamicObject;
                                if (baseDataDy != null)
                                {
                                    var id = baseDataDy["Id"].ToString();
                                    items.Add(id);
                                }
                            }
                        }
                    }
                    else
                    {
                        var dyObjs = v as DynamicObjectCollection;
                        foreach (var dyObj in dyObjs)
                        {
                            // For other collections each row's own Id is taken; a null Id throws.
                            string strId = dyObj["Id"].ToString();
                            items.Add(strId);
                        }
                    }
                   
                }
                else
                {
                    // Plain values use ToString, e.g. 5 gives "5".
                    string strId = v == null ? string.Empty : v.ToString();
                    items.Add(strId);
                }
            }

            return items.ToArray();
        }

        public void AddValue(DynamicObjectValue fieldDynamicObjectValue)
        {
            // 值为null时，不进行添加
            if (fieldDynamicObjectValue != null)
            {
                this.Add(fieldDynamicObjectValue);
                
            }

            const bool IgnoreNullValue = true;
            // The wrapper is kept even when its Value is null, but Values only receives non-null
            // values.
            if (IgnoreNullValue && fieldDynamicObjectValue.Value != null) 
            {
                Values.Add(fieldDynamicObjectValue.Value);
            }
        }

        public DynamicObjectValue[] GetDynamicObjectValues() 
        {
            return ToArray();
        }

        /// <summary>
        /// new hides List.Clear rather than overriding it, so a call through a
        /// List&lt;DynamicObjectValue&gt; reference runs only the base Clear and leaves Values
        /// untouched.
        /// </summary>
        public new void Clear()
        {
            this.Values.Clear();
            base.Clear();
        }
       
    }
}
