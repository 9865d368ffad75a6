/*
 * Copies and merges DataTable contents, and lets an object list be filtered with DataTable
 * expressions. CopyDataTable clones a schema, adds extra object columns and copies values by
 * column name. The two FillDataTableSpecColumnByTable overloads write chosen columns from one
 * table into another. They pair rows by position, or by the text of an identity field when the
 * view's report model names one that both tables have. ListToTable turns each item's public
 * properties into a row. FilterListByTable passes it a uniquely named row-index column, so the
 * rows a DataView RowFilter keeps can be mapped back to the original items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Framework.Common
{
	/// <summary>
	///     DataTable处理工具；原基础部分代码
	/// </summary>
	internal static class DataTableUtil
	{
		/// <summary>
		/// 拷贝原表信息til新的表中
		/// </summary>
		/// <remarks></remarks>
		public static DataTable CopyDataTable(DataTable srcTable, List<string> appendFieldList)
		{
			// Clone gives the same columns and constraints but no rows, so the data is filled in
			// below.
			DataTable tgtTable = srcTable.Clone();
			// Load mode is held until EndLoadData, so the many single-cell writes below don't
			// check constraints or update indexes one by one.
			tgtTable.BeginLoadData();

			// 添加要追加的字段
			foreach (string fieldName in appendFieldList)
			{
				// A name already in the source schema is skipped, since adding it again would
				// throw; e.g. appending ["B","C"] to columns A,B gives A,B,C.
				if (tgtTable.Columns.Contains(fieldName))
				{
					continue;
				}
				tgtTable.Columns.Add(new DataColumn(fieldName, typeof (object)));
			}

			// 先追加行
			int i = 0;
			DataRow tgtRow;
			// All rows are created empty first, so the column-by-column pass can address them by
			// index; appended columns stay DBNull.
			for (; i < srcTable.Rows.Count; i++)
			{
				tgtRow = tgtTable.NewRow();
				tgtTable.Rows.Add(tgtRow);
			}
			// 逐字段填充到这些空行里面，列名相同时填充
			foreach (DataColumn tgtColumn in tgtTable.Columns)
			{
				if (!srcTable.Columns.Contains(tgtColumn.ColumnName))
				{
					continue;
				}
				for (i = 0; i < srcTable.Rows.Count; i++)
				{
					// The source cell is read by column name because tgtColumn belongs to the
					// target table, not the source.
					tgtTable.Rows[i][tgtColumn] = srcTable.Rows[i][tgtColumn.ColumnName];
				}
			}
			tgtTable.EndLoadData();

			return tgtTable;
		}

		/// <summary>
		/// 使用另外一个表指定列填充本表
		/// 不做列名匹配，按顺序填充，采用循环的方式向填充目标表大写，如果行数不在匹配则有问题
		/// </summary>
		/// <param name="tgtTable">填充数据的目标表，被填充表</param>
		/// <param name="srcTable">填充数据的来源表</param>
		/// <param name="copyColumnList">要填充的列</param>
		public static void FillDataTableSpecColumnByTable(DataTable tgtTable, DataTable srcTable,
			List<string> copyColumnList)
		{
			if (tgtTable == null || srcTable == null || copyColumnList == null
			)
			{
				return;
			}

			// Rows are paired by position up to the shorter table, so with 5 target rows and 3
			// source rows, target rows 3 and 4 keep their values.
			int rowCount = Math.Min(tgtTable.Rows.Count, srcTable.Rows.Count);
			foreach (string columnName in copyColumnList)
			{
				DataColumn srcColumn = null, tgtColumn = null;
				try
				{
					// A column missing from either table is left out rather than failing the whole
					// copy.
					srcColumn = srcTable.Columns[columnName];
					tgtColumn = tgtTable.Columns[columnName];
				}
				catch (Exception)
				{
					continue;
				}
				if (srcColumn == null || tgtColumn == null)
				{
					continue;
				}
				for (int i = 0; i < rowCount; i++)
				{
					tgtTable.Rows[i][tgtColumn] = srcTable.Rows[i][srcColumn];
				}
			}
		}

		/// <summary>
		/// 根据唯一标识将数值从源表填充到目标表
		/// </summary>
		/// <param name="tgtTable">目标表</param>
		/// <param name="srcTable">原表</param>
		/// <param name="copyColumnList">要填充的值</param>
		/// <param name="view"></param>
		public static void FillDataTableSpecColumnByTable(DataTable tgtTable, DataTable srcTable,
			List<string> copyColumnList, IDynamicFormView view)
		{
			if (tgtTable == null || srcTable == null || copyColumnList == null
			)
			{
				return;
			}

			// Stays empty, and so leads to positional copying, unless the view's model is a report
			// model that gives an identity field name.
			string identityColumName = string.Empty;
			// 取所有对象的唯一标识
			if (view != null && view.Model is ISysReportModel)
			{
				ISysReportModel taskModel = view.Model as ISysReportModel;
				if (taskModel != null)
				{
					identityColumName = taskModel.ReportProperty.IdentityFieldName;
				}
			}
			// In identity mode every target row is visited; matching rows are searched
			// across the whole source table.
			int rowCount = Math.Min(tgtTable.Rows.Count, srcTable.Rows.Count);


			bool useIdentityColumn = false;
			// Identity matching needs the field in both tables; otherwise the positional copy
			// below is used.
			if (!StringUtils.IsEmpty(identityColumName)
			    && tgtTable.Columns.Contains(identityColumName)
			    && srcTable.Columns.Contains(identityColumName))
			{
				useIdentityColumn = true;
			}
			foreach (string columnName in copyColumnList)
			{
				DataColumn srcColumn = null, tgtColumn = null;
				if (srcTable != null && srcTable.Columns.Contains(columnName))
				{
					srcColumn = srcTable.Columns[columnName];
				}
				if (tgtTable != null && tgtTable.Columns.Contains(columnName))
				{
					tgtColumn = tgtTable.Columns[columnName];
				}
				if (srcColumn == null || tgtColumn == null)
				{
					continue;
				}
				if (useIdentityColumn)
				{
					for (int i = 0; i < tgtTable.Rows.Count; i++)
					{
						// Ids are compared as strings, so a target id 7 stored as an int matches a
						// source id "7" stored as text.
						string tgId = Convert.ToString(tgtTable.Rows[i][identityColumName]);
						int j;
						for (j = 0; j < srcTable.Rows.Count; j++)
						{
							// Only the first matching source row is used; a target row with no
							// match keeps its current value.
							if (Convert.ToString(srcTable.Rows[j][identityColumName]) == tgId)
							{
								tgtTable.Rows[i][tgtColumn] = srcTable.Rows[j][srcColumn];
								break;
							}
						}
					}
				}else
				{
					for (int i = 0; i < rowCount; i++)
					{
						tgtTable.Rows[i][tgtColumn] = srcTable.Rows[i][srcColumn];
					}
				}	
			}
		}

		/// <summary>
		/// 使用选择器[func类型的委托],将一个泛型集合[如:IList类型的 List<string>]转换为DataTable
		/// </summary>
		/// <example>
		/// 如集合类型为结构体,可能直接转换成DataTble,type选择IEnumerator<string>.Current,协变返回object
		///	selectFunc (t) => t.Current,源码更现意
		/// </example>
		internal static DataTable ListToTable<T, U>(IList<T> collection, Func<T, U> selectFunc = null
			, string rowIdxKey = null
			)
		{
			bool hasRowIDIndex = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(rowIdxKey);
			var table = new DataTable();
			// The optional index column comes first, is typed int and holds each item's position;
			// a property with the same name would make Columns.Add throw.
			if (hasRowIDIndex) table.Columns.Add(rowIdxKey, typeof (int));
			// With a selector, columns come from the selector's result type U, not from T.
			Type type = selectFunc != null ? typeof (U) : typeof (T);
			PropertyInfo[] propertyInfoArray = type.GetProperties();
			foreach (PropertyInfo propertyInfo in propertyInfoArray)
			{
				// A DataColumn cannot be typed as Nullable<T>, hence the unwrapping.
				table.Columns.Add(propertyInfo.Name,
					Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType);
			}

			int i = 0, cnt = collection.Count;
			for (; i < cnt; i++)
			{
				DataRow row = table.NewRow();
				if (hasRowIDIndex)
				{
					row[rowIdxKey] = i;
				}

				T ptc = collection[i];
				object ptcValue = ptc;
				// Values are read from the selector's result when one is given, matching the
				// column source chosen above.
				if (selectFunc != null) ptcValue = selectFunc(ptc);

				foreach (PropertyInfo propertyInfo in propertyInfoArray)
				{
					// Properties of a Nullable type use their underlying type as the column type,
					// and null values are stored as DBNull.
					row[propertyInfo.Name] = propertyInfo.GetValue(ptcValue, null) ?? DBNull.Value;
				}
				table.Rows.Add(row);
			}

			return table;
		}


		/// <summary>
		/// 借助DataView过滤器,过滤结构复杂集合
		/// </summary>
		/// <remarks> 如 filterString  eg: "Age>20 and Age<30 and Name <> 'King'"</remarks>
		/// <remarks> ObjKey.ToString like '123'</remarks>
		/// <remarks> ObjKey is null </remarks>
		/// <remarks> ObjKey = '814fb63d-f981-4412-b90f-940b73ea6bc8' </remarks>
		/// <remarks> ObjKey contains '814-f981'</remarks>
		/// <remarks> StateProperty.PromiseDeliveDate>#2018/6/7#</remarks>
		/// <remarks> StateProperty.PromiseDeliveDate<='2018/6/8'</remarks>
		/// <remarks> DataTime年月日转换, 如:StateProperty.OccurTime >= '2018/5/1' and StateProperty.OccurTime < convert(dateadd(month, 1, '2018/5/1'),'System.DateTime')</remarks>
		/// <remarks> if(Seq>20, '111','2222')</remarks>
		public static IList<T> FilterListByTable<T, U>(IList<T> collection, string filterString,
			Func<T, U> selectFunc = null
			)
		{
			// A blank filter returns the same collection instance, unfiltered.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterString))
				return collection;

			// A fresh GUID is used as the index column name so it won't clash with a column taken
			// from a property name.
			string uniqueKey = Guid.NewGuid().ToString();
			DataTable srcTable = ListToTable(collection, selectFunc, uniqueKey);

			DataView dataView = srcTable.DefaultView;
			// Setting RowFilter applies the expression at once; an invalid expression throws here.
			dataView.RowFilter = filterString;

			DataTable dstTable = dataView.ToTable();
			// No matching rows gives null, not an empty list, so callers must check for null.
			if (dstTable.Rows.Count <= 0) return null;

			var uniqueKeyId = new HashSet<int>();
			foreach (DataRow dataRow in dstTable.Rows)
				uniqueKeyId.Add(ObjectUtils.Object2Int(dataRow[uniqueKey]));

			IList<T> dstList = new List<T>();
			// Walking the original collection keeps the result in source order; e.g. if rows 1 and
			// 3 pass the filter, the result is [collection[1], collection[3]].
			int i = 0, iCnt = collection.Count;
			for (; i < iCnt; i++)
			{
				if (!uniqueKeyId.Contains(i)) continue;
				dstList.Add(collection[i]);
			}

			return dstList;
		}
	}
}
