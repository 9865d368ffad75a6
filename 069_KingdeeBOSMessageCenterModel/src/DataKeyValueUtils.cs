/*
 * Combines two DataKeyValueCollection tables into a new table whose RowKeys are the first table's
 * keys followed by the second table's new keys. The extension overload handles empty inputs and
 * walks the first table. The row overload pairs one left row with the second table: with every row
 * in general, or, when isPrimaryValue is true and the left row has both PrimaryValue and FKValue,
 * only with the first row whose FKValue matches. Each pair is merged into a copy of the left row,
 * so on a shared key the left value wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;

namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// DataKeyValue工具类
    /// </summary>
    public static class DataKeyValueUtils
    {
        /// <summary>
        /// 叉积
        /// 将自表（包含父表PrimaryValue/FKValue子表）与DataKeyValueCollection dataKeyValueCollection2进行叉积（有关联关系）
        /// </summary>
        public static DataKeyValueCollection CrossJoin(this DataKeyValueCollection dataKeyValueCollection1, DataKeyValueCollection dataKeyValueCollection2, bool isPrimaryValue)
        {
            // If both inputs are null or empty the result is a new empty table; if only one is,
            // the result is a clone of the other, so an input is never returned itself.
            if ((dataKeyValueCollection1 == null || dataKeyValueCollection1.Count < 1) && (dataKeyValueCollection2 == null || dataKeyValueCollection2.Count < 1))
            {
                return new DataKeyValueCollection();
            }
            if (dataKeyValueCollection1 == null || dataKeyValueCollection1.Count < 1)
            {
                return dataKeyValueCollection2.Clone();
            }
            if (dataKeyValueCollection2 == null || dataKeyValueCollection2.Count < 1)
            {
                return dataKeyValueCollection1.Clone();
            }
            DataKeyValueCollection retDataKeyValueCollection = new DataKeyValueCollection();
            // Column order example: {A,B} joined with {B,C} gives A,B,C.
            List<string> rowKeyList = dataKeyValueCollection1.RowKeys.ToList();
            foreach (var rowKeyItem in dataKeyValueCollection2.RowKeys)
            {
                if (!rowKeyList.Contains(rowKeyItem))
                {
                    rowKeyList.Add(rowKeyItem);
                }
            }
            retDataKeyValueCollection.InitializeRowKeys(rowKeyList);
            List<DataRowKeyValue> dataRowKeyValueList;
            foreach (var dataRowKeyValue in dataKeyValueCollection1)
            {
                // Without the FKValue filter, 2 left rows and 3 right rows give 6 result rows.
                dataRowKeyValueList = CrossJoin(dataRowKeyValue, dataKeyValueCollection2, isPrimaryValue);
                retDataKeyValueCollection.AddRange(dataRowKeyValueList);
            }
            return retDataKeyValueCollection;
        }

        /// <summary>
        /// DataRowKeyValue与DataKeyValueCollection进行叉集
        /// </summary>
        public static List<DataRowKeyValue> CrossJoin(DataRowKeyValue dataRowKeyValue, DataKeyValueCollection dataKeyValueCollection, bool isPrimaryValue)
        {
            List<DataRowKeyValue> retDataRowKeyValueList = new List<DataRowKeyValue>();
            if (!string.IsNullOrEmpty(dataRowKeyValue.PrimaryValue) && isPrimaryValue != false)//自表
            {
                DataRowKeyValue joinDataRowKeyValue;
                DataRowKeyValue retDataRowKeyValue;
                foreach (var dataRow in dataKeyValueCollection)
                {
                    // FKValue is read from the left row, so this test gives the same answer on
                    // every pass: either all right rows are filtered or none are.
                    if (!string.IsNullOrEmpty(dataRowKeyValue.FKValue))//自表且是单据体时，需要关联查询父表
                    {
                        // The left PrimaryValue is compared with each right FKValue, ignoring
                        // case. The break keeps at most one joined row, and with no match this
                        // left row contributes nothing.
                        if (!string.Equals(dataRowKeyValue.PrimaryValue, dataRow.FKValue, StringComparison.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }
                        retDataRowKeyValue = dataRowKeyValue.Clone();
                        retDataRowKeyValue.Merge(dataRow);
                        retDataRowKeyValueList.Add(retDataRowKeyValue);
                        break;
                    }
                    joinDataRowKeyValue = dataRowKeyValue.Clone();
                    joinDataRowKeyValue.Merge(dataRow);
                    retDataRowKeyValueList.Add(joinDataRowKeyValue);
                }

            }
            else
            {
                DataRowKeyValue joinDataRowKeyValue;
                foreach (var dataRow in dataKeyValueCollection)
                {
                    joinDataRowKeyValue = dataRowKeyValue.Clone();
                    joinDataRowKeyValue.Merge(dataRow);
                    retDataRowKeyValueList.Add(joinDataRowKeyValue);
                }
            }
            return retDataRowKeyValueList;
        }
    }
}
