/*
 * Maps each field's Key to a FieldValueCollection holding the values read for that field.
 * AddFieldValue creates the collection on first use and appends to it after that; the getters
 * return null when the field is null or has no entry. Keys use the default string comparer, so
 * they are case-sensitive.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.FieldReader
{
    public class DynamicObjectFieldValue : Dictionary<string, FieldValueCollection>
    {
        public void AddFieldValue(Field field, DynamicObject dyObj, object val)
        {
            if (field == null)
                return;

            // 存在数据，则附加，不存在则增加

            string fieldKey = field.Key;
            
            FieldValueCollection fieldValues;
            // Values for the same key accumulate across calls, e.g. a field read from three entry
            // rows ends up with three values.
            if (!this.TryGetValue(fieldKey, out fieldValues))
            {
                fieldValues = new FieldValueCollection()
                {
                    Field = field,
                    FieldKey = fieldKey,
                };
                this.Add(fieldKey, fieldValues);
            }

            // Only Value is set on the wrapper; its Id stays null.
            var fieldDynamicObjectValue = new DynamicObjectValue()
            {
                Value = val,
            };

            fieldValues.AddValue(fieldDynamicObjectValue);
        }

        public void ClearFieldValue(Field field)
        {
            if (field == null)
                return;

            string fieldKey = field.Key;
            FieldValueCollection fieldValueCollection;
            if (this.TryGetValue(fieldKey, out fieldValueCollection))
            {
                // The key stays in the dictionary with an empty collection, so GetFieldValues then
                // returns an empty array rather than null.
                fieldValueCollection.Clear();
            }
        }

        public object[] GetFieldValues(Field field)
        {
            if (field == null)
                return null;

            string fieldKey = field.Key;
            FieldValueCollection fieldValueCollection;
            if (this.TryGetValue(fieldKey, out fieldValueCollection))
            {
                return fieldValueCollection.GetAllValues();
            }

            return null;
        }

        /// <summary>
        /// return主键，可以根据
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public string[] GetFieldStringValues(Field field)
        {
            if (field == null)
                return null;

            string fieldKey = field.Key;
            FieldValueCollection fieldValueCollection;
            if (this.TryGetValue(fieldKey, out fieldValueCollection))
            {
                return fieldValueCollection.GetAllStringValues();
            }

            return null;
        }

        /// <summary>
        /// Returns the live collection, so changes made through it show up in this dictionary.
        /// </summary>
        public FieldValueCollection GetFieldValueCollection(Field field)
        {
            if (field == null)
                return null;

            string fieldKey = field.Key;
            FieldValueCollection fieldValueCollection;
            if (this.TryGetValue(fieldKey, out fieldValueCollection))
            {
                return fieldValueCollection;
            }

            return null;
        }
    }


    
}
