/*
 * Wraps a DynamicObjectCollection as a cached row set with a single cursor that starts before the
 * first row. The constructors read column names and types into an upper-cased name-to-index map.
 * They then either copy each row's values into an ArrayList or adopt a prebuilt list of such rows.
 * Field reads use that map against the current, next or previous cached row, and the positions
 * just before the first and just after the last row read as null. Merged column values, one-row
 * DataTable snapshots, filter checks and optional permission callbacks all build on this cache and
 * cursor.
 */
using System;
 using System.Collections;
 using System.Collections.Generic;
 using System.Data;
 using System.Linq;
 using Kingdee.BOS.Core.Util;
 using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
 using Kingdee.BOS.Orm.DataEntity;
 using Kingdee.BOS.Scripting;
 using Kingdee.BOS.Util;

 namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data
 {
     /// <summary>
     /// 多游标数据集合
     /// </summary>
     [Serializable]
     public class MultiCursorRowSet
     {
         private Cursor _currentCursor; // 当前游标

         private Type[] _colTypes; // 记录字段的类型
         internal DynamicObjectCollection Data; // 储存执行sql后获得的数据集合
         internal DynamicObjectCollection BeforeFormatData; // 储存为查询表头操作列的值而查询得到的数据
         /// <summary>
         /// Maps each upper-cased column name to its zero-based position and is filled by InitMeta
         /// in metadata order.
         /// </summary>
         private System.Collections.Hashtable _fieldIndexMapping = new System.Collections.Hashtable();
         /// <summary>
         /// Each element is one row's values in column order, and GetRow casts every element to
         /// ArrayList.
         /// </summary>
         private IList _cacheRows = new ArrayList();


         /// <summary>
         /// Permission callbacks are not serialized, so a deserialized row set has none, and
         /// HasPermission and HasWorkflowPermission then return true.
         /// </summary>
         [NonSerialized]
         private Func<MultiCursorRowSet, string, bool> GetFieldPermission;
         [NonSerialized]
         private Func<MultiCursorRowSet, string, bool> GetWorkflowFieldPermission;

         public IList CacheRows
         {
             get { return _cacheRows; }
         }

         internal Cursor CurrentCursor
         {
             get
             {
                 // The cursor is created on first use, so a set whose cursor was never touched
                 // starts at row -1.
                 if (_currentCursor == null)
                 {
                     _currentCursor = new Cursor();
                 }
                 return _currentCursor;
             }
         }

         public System.Collections.Hashtable FieldIndexMapping
         {
             get { return _fieldIndexMapping; }
         }


         #region Class Cursor

         [Serializable]
         internal class Cursor
         {
             /// <summary>
             /// -1 means before the first row, and Next only increments without checking the row
             /// count.
             /// </summary>
             internal int _rowIndex = -1;

             public int RowIndex
             {
                 get { return _rowIndex; }
                 set { _rowIndex = value; }
             }


             public void Next()
             {
                 _rowIndex++;
             }
         }

         #endregion


         public MultiCursorRowSet(DynamicObjectCollection rowSet)
         {
             this.Data = rowSet;
             InitMeta(rowSet);

             // 把行数据缓存到数组中
             CacheData(rowSet);
         }

         /// <summary>
         /// Takes datas as the cache as-is instead of reading rowSet's rows, so each element must
         /// already be an ArrayList in rowSet's column order. A null datas leaves the cache empty.
         /// </summary>
         public MultiCursorRowSet(DynamicObjectCollection rowSet,IList datas)
         {
             this.Data = rowSet;
             InitMeta(rowSet);

             //只执行一次sql，缓存下来
             CacheData(datas);
         }


        /// <summary>
        /// AfterFormatData supplies the metadata, AfterFormatDataArrayList supplies the cached
        /// rows, and BeforeFormatData is kept for GetOriginalFieldData.
        /// </summary>
        internal MultiCursorRowSet(AbstractPrintDataProvider.DataProviderResult result)
            : this(result.AfterFormatData, result.AfterFormatDataArrayList)
        {
            BeforeFormatData = result.BeforeFormatData;
        }
        

         private void InitMeta(DynamicObjectCollection rowSet)
         {
             // With no collection there are no columns, so every field lookup misses.
             if (rowSet == null)
             {
                 _colTypes = new Type[0];
                 return;
             }
             try
             {
                 int cols = rowSet.DynamicCollectionItemPropertyType.Properties.Count;
                 _colTypes = new Type[cols];
                 for (int i = 0; i < cols; i++)
                 {
                     string colName = rowSet.DynamicCollectionItemPropertyType.Properties[i].Name.ToUpperInvariant();
                     _colTypes[i] = rowSet.DynamicCollectionItemPropertyType.Properties[i].PropertyType;
                     // Hashtable.Add throws on a repeated key, so two columns whose names differ
                     // only in case make construction fail.
                     _fieldIndexMapping.Add(colName, i);
                 }
                 
             }
             catch (Exception ex)
             {
                 throw ex;
             }
         }

         private void CacheData(IList datas)
         {
             if (datas == null)
                 return;
             _cacheRows = datas;
         }

         private void CacheData(DynamicObjectCollection rowSet)
         {
             if (rowSet == null)
             {
                 return;
             }
             try
             {
                 foreach (DynamicObject row in rowSet)
                 {
                     ArrayList tempRow = GetRecordOfRow(row);
                     _cacheRows.Add(tempRow);
                 }
             }
             catch (Exception ex)
             {
                 throw ex;
             }
         }

         /// <summary>
         /// Reads values by position from 0 to the column count - 1, which matches the indexes
         /// stored in _fieldIndexMapping.
         /// </summary>
         private ArrayList GetRecordOfRow(DynamicObject rowSet)
         {
             ArrayList result = new ArrayList();
             for (int i = 0; i < _colTypes.Length; i++)
             {
                 result.Add(rowSet[i]);
             }
             return result;
         }

        /// <summary>
        /// Shared sentinel for the rows just outside the cache, which readers compare by reference
        /// and treat as null.
        /// </summary>
        private static ArrayList EmptyRow = new ArrayList(); 

         private ArrayList GetRow(int rowIdx)
         {
             // Only -1 and Count are tolerated out of range: with 3 rows, index 3 yields EmptyRow
             // while index 4 or -2 throws.
             if (rowIdx < 0 || rowIdx >= _cacheRows.Count)
             {
                 if (rowIdx == -1 || rowIdx == _cacheRows.Count)
                 {
                     return EmptyRow;
                 }
                 throw new Exception("Row index out of range. " + rowIdx);
             }
             return (ArrayList)_cacheRows[rowIdx];
         }

         private int GetFieldIndex(string field)
         {
             // Lookups are case-insensitive because both stored and requested names are
             // upper-cased with the invariant culture.
             object tempObj = _fieldIndexMapping[field.ToUpperInvariant()];
             if (tempObj != null)
                 return (int)tempObj;
             return -1;
         }

         public Type GetFieldType(string field)
         {
             int fieldIndex = GetFieldIndex(field);
             if (fieldIndex >= 0 && fieldIndex < _colTypes.Length)
             {
                 return _colTypes[fieldIndex];
             }
             return null;
         }

         public bool IsBOF()
         {
             return CurrentCursor.RowIndex == -1;
         }

         public bool IsEOF()
         {
             // With no cached rows the set is EOF even at -1, but with rows -1 is not EOF. For 2
             // rows, indexes -1 and 1 give false and index 2 gives true.
             if (IsBOF() && !HasNext())
             {
                 return true;
             }
             return CurrentCursor.RowIndex >= _cacheRows.Count;
         }

         public bool HasNext()
         {
             int rowCount = _cacheRows.Count;
             if (rowCount <= 0)
                 return false;
             // True while the cursor is before the last row: with 3 rows, index 1 gives true and
             // index 2 gives false.
             return CurrentCursor.RowIndex < rowCount - 1;
         }

         public void Next()
         {
             CurrentCursor.Next();
         }

         public object GetFieldData(string field)
         {
             ArrayList currentRow = GetRow(CurrentCursor.RowIndex);
             return GetRowFieldData(currentRow, field);
         }


         public object GetMergedFieldData(string field)
         {
             return GetRealMergedFieldData(field);
         }

         /// <summary>
         /// Scans every cached row regardless of the cursor, returning a plain list of values
         /// unless some value is a List&lt;LocaleValue&gt;. From the first such list on, the result
         /// becomes a LocaleValue list. Empty placeholders are inserted for earlier rows, the
         /// list's items are appended, and each later plain row adds one placeholder. Rows "a", [x,
         /// y], "b" give [empty, x, y, empty].
         /// </summary>
         internal object GetRealMergedFieldData(string field)
         {
             List<object> returnValue = new List<object>();
             int mergedNum = 0;
             bool merged = false;
             List<LocaleValue> localeValueList = new List<LocaleValue>();
             foreach (IList row in _cacheRows)
             {
                 object data = GetRowFieldData(row, field);
                 if (data is List<LocaleValue>)
                 {
                     foreach (LocaleValue localeValue in data as List<LocaleValue>)
                     {
                         if (localeValueList.Count == 0)
                             ExpandLocaleValue(localeValueList, mergedNum);
                         localeValueList.Add(localeValue);
                     }
                     merged = true;
                 }
                 else
                 {
                     if (merged == true)
                         localeValueList.Add(new LocaleValue());
                     else
                         returnValue.Add(data);
                 }
                 mergedNum++;
             }

             if (merged == true)
                 return localeValueList;
             else
                 return returnValue;
         }

         private void ExpandLocaleValue(List<LocaleValue> localeValueList, int times)
         {
             if (times == 0)
                 return;
             for (int i = 0; i < times; i++)
             {
                 localeValueList.Add(new LocaleValue());
             }
         }

         /// <summary>
         /// Gives the same result as GetFieldNextData: the row after the cursor, or null when the
         /// cursor is on the last row.
         /// </summary>
         public object GetPropheticRowFieldData(string field)
         {
             // 行
             ArrayList nextRow = GetRow(CurrentCursor.RowIndex + 1);
             return GetRowFieldData(nextRow, field);
         }

         private object GetRowFieldData(IList row, string field)
         {
             if (row == null || row == EmptyRow)
                 return null;
             int fieldIndex = GetFieldIndex(field);
             if (fieldIndex < 0)
             {
                 return null;
             }
             return row[fieldIndex];
         }

         public object GetPreviousRowFieldData(string field)
         {
             // At row 0 this reads index -1 and gives null, while at -1 it asks for index -2 and
             // throws.
             ArrayList priorRow = GetRow(CurrentCursor.RowIndex - 1);
             return GetRowFieldData(priorRow, field);

         }

         public void SecondSpring()
         {
             // Puts the cursor back before the first row so a new Next loop starts again at row 0.
             CurrentCursor.RowIndex = -1;
         }

         public object GetFieldNextData(string field)
         {
             ArrayList nextRow = GetRow(CurrentCursor.RowIndex + 1);

             return GetRowFieldData(nextRow, field);
         }

         /// <summary>
         /// Moves to the first row whose value in field, as text, equals value exactly, and leaves
         /// the cursor unchanged when nothing matches. field must name a known column whenever rows
         /// are cached, because the index is used directly.
         /// </summary>
         public void SetCurrorIndex(string value,string field)
         {
             int fieldIndex = GetFieldIndex(field);
             for (int i = 0; i < _cacheRows.Count; i++)
             {
                 if (((ArrayList)_cacheRows[i])[fieldIndex] != null && ((ArrayList)_cacheRows[i])[fieldIndex].ToString().Equals(value))
                 {
                     CurrentCursor.RowIndex = i;
                     break;
                 }
             }
         }

         /// <summary>
         /// 设置当前指针索引为最后一个
         /// </summary>
         public void SetEndCurrorIndex()
         {
             // With no rows this sets -1, the same as before-first.
             CurrentCursor.RowIndex = _cacheRows.Count - 1;
         }

         public System.Data.DataTable GetCurrentRowData()
         {
             // A count mismatch between the name map and the column types gives no snapshot, and
             // so does a cursor before the first or after the last row.
             if (_fieldIndexMapping == null || _colTypes == null ||
                 _fieldIndexMapping.Count != _colTypes.Count()) return null;
             var row = this.GetRow(this.CurrentCursor.RowIndex);
             if (row == null || row == MultiCursorRowSet.EmptyRow) return null;
             System.Data.DataTable table = new System.Data.DataTable();

             int index = -1;
             // Columns are added under their upper-cased names in Hashtable enumeration order,
             // which need not match the source column order.
             foreach (DictionaryEntry de in this._fieldIndexMapping)
             {
                 string key = de.Key.ToString();
                 index = this.GetFieldIndex(key);
                 if (index < 0) continue;
                 table.Columns.Add(key, _colTypes[index]);
             }

             DataRow newRow = table.NewRow();
             foreach (DictionaryEntry de in this._fieldIndexMapping)
             {
                 string key = de.Key.ToString();
                 object field = this.GetRowFieldData(row, key);
                 // Values are stored as text, and null becomes an empty string in text columns and DBNull in others.
                 if (newRow.Table.Columns.Contains(key)) newRow[key] = field == null ? (table.Columns[key].DataType == typeof(string) ? (object)string.Empty : DBNull.Value) : field.ToString();
             }

             table.Rows.Add(newRow);

             return table;
         }

         public bool ValidateCurRow(string filterExpression)
         {
             // An empty or whitespace filter accepts every row.
             if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterExpression))
                 return true;
             // The context captures the current row at this point, so the expression sees the row
             // under the cursor at the time of this call.
             var context = new CursorRowExpressionContext(this);
             BOSExpression exp = new BOSExpression(filterExpression, ExpressionKind.Common);
             object rlt = CalcExprParser.DefaultEvaluator.Run(exp, context);
             return rlt.Object2Bool();
         }

         /// <summary>
         /// 带参数列的扩展报表设计器使用
         /// </summary>
         /// <param name="cursorIndex"></param>
         internal void SetCursorIndex(int cursorIndex)
         {
             // Indexes outside 0 to Count - 1 are ignored, so this can never set -1 or Count.
             if (cursorIndex >= 0 && cursorIndex <= _cacheRows.Count - 1)
                 CurrentCursor.RowIndex = cursorIndex;
         }

         internal bool HasPermission(string field)
         {
             // With no callback set, every field is allowed.
             if (GetFieldPermission == null)
                 return true;
             return GetFieldPermission(this, field);
         }

         internal void SetPermissionPara(Func<MultiCursorRowSet, string, bool> billPermissionFunc, Func<MultiCursorRowSet, string, bool> workflowPermissionFunc)
         {
             GetFieldPermission = billPermissionFunc;
             GetWorkflowFieldPermission = workflowPermissionFunc;
         }

         internal void SetPermissionPara(MultiCursorRowSet rowSet)
         {
             // Shares the other set's callbacks, which are then invoked with this set as their
             // first argument.
             this.GetFieldPermission = rowSet.GetFieldPermission;
             this.GetWorkflowFieldPermission = rowSet.GetWorkflowFieldPermission;
         }

         internal bool HasWorkflowPermission(string field)
         {
             if (GetWorkflowFieldPermission == null)
             {
                 return true;
             }
             return GetWorkflowFieldPermission(this, field);
         }

         /// <summary>
         /// Reads from Data at the cursor index rather than from the cache, giving null outside
         /// Data's bounds or when Data is null.
         /// </summary>
         internal DynamicObject GetCurRowData()
         {
             if (this.Data == null)
                 return null;
             if (this.Data.Count <= this.CurrentCursor.RowIndex || this.CurrentCursor.RowIndex < 0)
             {
                 return null;
             }
             return this.Data[this.CurrentCursor.RowIndex];
         }

         internal object GetOriginalFieldData(string field, int rowDiff)
         {
             // rowDiff is relative to the cursor, for example -1 for the previous row, and it
             // indexes the pre-format values in BeforeFormatData.
             int requestRowIndex = this.CurrentCursor.RowIndex + rowDiff;
             if (this.BeforeFormatData == null) return null;
             if (this.BeforeFormatData.Count <= requestRowIndex || requestRowIndex < 0)
                 return null;
             DynamicObject tmpRecord = this.BeforeFormatData[requestRowIndex];
             // Unlike cached reads, field is checked against the property names as given, without
             // upper-casing.
             if (tmpRecord == null || !tmpRecord.DynamicObjectType.Properties.ContainsKey(field))
                 return null;
             return tmpRecord[field];
         }

        #region Class RowDataExpressionContext

        /// <summary>
        /// Serves variable reads for ValidateCurRow from one fixed row and refuses writes.
        /// </summary>
        internal class CursorRowExpressionContext : ExpressionContext
        {
            private readonly MultiCursorRowSet RowSet;
            private readonly IList CurRowData;

            public CursorRowExpressionContext(MultiCursorRowSet rowSet)
            {
                RowSet = rowSet;

                CurRowData = RowSet.GetRow(RowSet.CurrentCursor.RowIndex);

                this.BindGetField(TryGetValueHandler);
                this.BindSetField(TrySetValueHandler);
            }

            private bool TrySetValueHandler(string key, object newValue)
            {
                //do nothing;
                return false;
            }

            private bool TryGetValueHandler(string key, out object value)
            {
                value = null;

                // Dotted names map to underscored columns, so "A.B" is looked up as column A_B,
                // case-insensitively.
                string field = key.Replace(".", "_");

                // A cursor before the first or after the last row leaves every variable
                // unresolved.
                if (CurRowData == null || CurRowData == MultiCursorRowSet.EmptyRow)
                    return false;

                int fieldIndex = RowSet.GetFieldIndex(field);
                if (fieldIndex < 0)
                {
                    return false;
                }

                value = CurRowData[fieldIndex];
                return true;
            }
        }

        #endregion

    }
 }
