/*
 * Splits the rows of a DataKeyValueCollection into GroupingResult buckets by the string values of
 * the configured group fields. Group walks the rows and calls TryGroupByFields for each row. In
 * separate mode it calls it once per field, and in joint mode it calls it once with all fields.
 * TryGroupByFields builds the row's field-to-value map, turns it into a lookup key and a display
 * value, and appends the row to the matching bucket, creating the bucket on first sight. The field
 * list is fixed at construction and must hold at least one entry.
 */
using Kingdee.BOS.MessageCenter.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Group
{
    public class GroupingArithmetic
    {
        /// <summary>
        /// Rejects a null or empty list with ArgumentException, so every later grouping has at
        /// least one field to key on.
        /// </summary>
        public GroupingArithmetic(List<string> groupFields)
        {
            if (groupFields == null || groupFields.Count < 1)
            {
                throw new ArgumentException("groupItems is null or count is zeor.");
            }

            this.GroupFields = groupFields;
        }

        public List<string> GroupFields
        {
            get;
            private set;
        }

        /// <summary>
        /// Joins a field id and its value, so "Dept" and "A" give "Dept_A", and a null value leaves
        /// "Dept_".
        /// </summary>
        private string GetGroupKeyValueString(string fileId, string value)
        {
            return string.Format("{0}_{1}", fileId, value);
        }

        /// <summary>
        /// 分组算法
        /// </summary>
        /// <param name="dataKeyValueCollection"></param>
        /// <param name="isJointGroup"></param>
        /// <returns></returns>
        public List<GroupingResult> Group(DataKeyValueCollection dataKeyValueCollection, bool isJointGroup = false)
        {
            // Maps each lookup key to its bucket. In separate mode a row with N group fields lands
            // in N buckets, one per field, so the same row appears in several results.
            Dictionary<string, GroupingResult> keyGroups = new Dictionary<string, GroupingResult>();

            if (!isJointGroup)
            {
                foreach (DataRowKeyValue row in dataKeyValueCollection)
                {
                    foreach (var groupFiled in GroupFields)
                    {
                        // Groups from different fields share one dictionary keyed by field and value,
                        // so field A value "x" and field B value "x" stay in separate groups.
                        TryGroupByFields(keyGroups, row, new List<string>() { groupFiled });
                    }
                }
            }
            else
            {
                // Joint mode: fields ["Dept","Type"] and a row with Dept "A" and Type "X" yield
                // one bucket keyed "Dept_A_Type_X" whose GroupFieldValue is "A_X".
                foreach (DataRowKeyValue row in dataKeyValueCollection)
                {
                    TryGroupByFields(keyGroups, row, this.GroupFields);
                }
            }

            return keyGroups.Values.ToList();
        }

        /// <summary>
        /// A missing field gives an empty string. A present value that is not a string gives null
        /// through the as cast, and both key builders render that null as empty text.
        /// </summary>
        private string GetFieldValueString(string field, DataRowKeyValue dataRowKeyValue)
        {
            string result = string.Empty;

            if (dataRowKeyValue.ContainsKey(field))
            {
                result = dataRowKeyValue[field] as string;
            }

            return result;
        }

        private Dictionary<string, string> GetGroupKeyValues(DataRowKeyValue dataRowKeyValue, List<string> groupFieldIds)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();

            foreach (var groupFieleId in groupFieldIds)
            {
                string val = GetFieldValueString(groupFieleId, dataRowKeyValue);

                // Skips repeated field ids, so a list like ["Dept","Dept"] contributes one entry
                // and one value to the key.
                if (!dic.ContainsKey(groupFieleId))
                {
                    dic.Add(groupFieleId, val);
                }
            }

            return dic;
        }

        private string GetGroupKeyString(Dictionary<string, string> keyValues)
        {
            var keyList = keyValues.Select(c => c.Value).ToList();
            return string.Join("_", keyList);
        }

        private void TryGroupByFields(Dictionary<string, GroupingResult> keyGroups, DataRowKeyValue dataRowKeyValue, List<string> groupFileds)
        {
            var keyValues = GetGroupKeyValues(dataRowKeyValue, groupFileds);

            var groupKey = GetGroupKeyString(keyValues);
            // groupKey holds only the values and becomes GroupFieldValue and the collection's
            // PrimaryValue. lookupKey also carries the field names and is used only as the
            // dictionary key.
            var lookupKey = string.Join("_", keyValues.Select(c => GetGroupKeyValueString(c.Key, c.Value)));

            GroupingResult groupResult = null;
            if (keyGroups.ContainsKey(lookupKey))
            {
                groupResult = keyGroups[lookupKey];
            }
            else
            {
                groupResult = new GroupingResult();
                // In joint mode this is the arithmetic's own GroupFields list, shared by every
                // result. In separate mode each result gets its own one-field list.
                groupResult.GroupFields = groupFileds;
                groupResult.GroupFieldValue = groupKey;
                groupResult.DataKeyValueCollection.PrimaryValue = groupKey;

                keyGroups[lookupKey] = groupResult;
            }

            groupResult.DataKeyValueCollection.Add(dataRowKeyValue);
        }
    }
}
