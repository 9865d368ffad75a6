/*
 * Deletes MRP exception rows in T_MRP_EXCEPTIONDATA and net-adjust rows in T_MRP_NETADJUSTDATA,
 * and remaps their relation inter IDs. DeletePlExceptionInfo and DeleteExceptionInBySupply only
 * look up exception FENTRYIDs and hand them to ClearExceptionInfoRows. That method takes one of
 * two paths. It can delete adjust rows sharing those IDs and then every listed exception. Or it
 * can call ClearAllCancelAdjustRow for selective clean-up and bulk-delete only exceptions whose
 * type is not "10". ClearAdjustItems follows reserve links to net-adjust rows, and
 * UpdateExceptionInterId swaps old simulated-order IDs for new ones in both tables.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core
{
	public class MrpAdjustService : IMrpAdjustService
	{
		/// <summary>
		/// Finds exceptions related to the given plan-order inter IDs through FRELATIONINTERID and
		/// FRELATIONFORMID 'PLN_PLANORDER', then clears them with adjust rows included, so
		/// exceptions of every type go.
		/// </summary>
		public void DeletePlExceptionInfo(Context ctx, IEnumerable<string> interIds)
		{
			if (ListUtils.IsEmpty<string>(interIds))
			{
				return;
			}
			List<SqlParam> paramList = new List<SqlParam>();
			// All IDs travel in one table-valued parameter, so the lookup is a single query
			// however many IDs there are.
			SqlParam sqlParam = new SqlParam("@FID", KDDbType.udt_varchartable, interIds.ToArray<string>());
			paramList.Add(sqlParam);
			string text = string.Format("SELECT T0.FENTRYID FROM T_MRP_EXCEPTIONDATA T0 \r\n                            INNER JOIN table(fn_StrSplit(@FID, ',', 2)) T1 ON T0.FRELATIONINTERID = T1.FID AND T0.FRELATIONFORMID = '{0}' ", "PLN_PLANORDER");
			IEnumerable<string> pkIds = from o in AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, text, paramList.ToArray())
			select o[0].ToString();
			this.ClearExceptionInfoRows(ctx, pkIds, true);
		}

		/// <summary>
		/// Matches exceptions on the full form, inter and entry triple of each supply row.
		/// isIncludeAdjust defaults to false here, unlike ClearExceptionInfoRows, so type "10"
		/// exceptions go through the selective path.
		/// </summary>
		public void DeleteExceptionInBySupply(Context ctx, List<ReleaseRowInfo> deleteRows, bool isIncludeAdjust = false)
		{
			if (ListUtils.IsEmpty<ReleaseRowInfo>(deleteRows))
			{
				return;
			}
			IEnumerable<string> enumerable = null;
			// The session template table is created, filled, queried and dropped inside this
			// scope.
			using (new SessionScope())
			{
				string queryFileds = "(FFormId varchar(36),FInterId varchar(36),FEntryId varchar(36))";
				string text = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_RESERVEQUERY", queryFileds);
				DataTable dataTable = new DataTable(text);
				DataColumn column = new DataColumn("FFormId", typeof(string));
				dataTable.Columns.Add(column);
				column = new DataColumn("FInterId", typeof(string));
				dataTable.Columns.Add(column);
				column = new DataColumn("FEntryId", typeof(string));
				dataTable.Columns.Add(column);
				for (int i = 0; i < deleteRows.Count; i++)
				{
					ReleaseRowInfo releaseRowInfo = deleteRows[i];
					DataRow dataRow = dataTable.NewRow();
					dataRow.BeginEdit();
					dataRow["FFormId"] = releaseRowInfo.FormID;
					dataRow["FInterId"] = releaseRowInfo.InterID;
					dataRow["FEntryId"] = releaseRowInfo.EntryID;
					dataRow.EndEdit();
					dataTable.Rows.Add(dataRow);
				}
				DBUtils.BulkInserts(ctx, dataTable);
				// Indexes the three join columns after the bulk insert and before the join query.
				AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, text, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");
				string exceptionEntrySql = string.Format("SELECT T0.FENTRYID FROM T_MRP_EXCEPTIONDATA T0 INNER JOIN {0} T1 \r\n                                ON T0.FRELATIONFORMID = T1.FFormId and T0.FRELATIONINTERID = T1.FInterId and T0.FRELATIONENTRYID = T1.FEntryId ", text);
				// The query call runs at this line; only the projection to strings is deferred,
				// and it is re-run each time the IDs are enumerated later.
				enumerable = from o in AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, exceptionEntrySql, new SqlParam[0])
				select o[0].ToString();
				DBUtils.DropSessionTemplateTable(ctx, text);
			}
			if (ListUtils.IsEmpty<string>(enumerable))
			{
				return;
			}
			this.ClearExceptionInfoRows(ctx, enumerable, isIncludeAdjust);
		}

		/// <summary>
		/// pkIds are exception FENTRYIDs. With isIncludeAdjust true, adjust rows with the same
		/// FENTRYID are removed and the type filter is dropped. With false, only type "20" and "21"
		/// adjust rows on type "10" exceptions are removed, and the bulk delete skips type "10".
		/// </summary>
		public void ClearExceptionInfoRows(Context ctx, IEnumerable<string> pkIds, bool isIncludeAdjust = true)
		{
			if (ListUtils.IsEmpty<string>(pkIds))
			{
				return;
			}
			// "d2" pads to two digits, so 10 gives "10" and 5 would give "05"; the string matches
			// FEXCEPTIONTYPE values stored as two-digit codes.
			string condition = string.Format(" FEXCEPTIONTYPE <> '{0}' ", 10.ToString("d2"));
			if (isIncludeAdjust)
			{
				DataTable dataTable = new DataTable();
				dataTable.Columns.Add("FENTRYID");
				// Distinct keeps duplicate IDs out of the batch table.
				foreach (string text in pkIds.Distinct<string>())
				{
					DataRow dataRow = dataTable.NewRow();
					dataRow[0] = text;
					dataTable.Rows.Add(dataRow);
				}
				BatchSqlParam batchSqlParam = new BatchSqlParam("T_MRP_NETADJUSTDATA", dataTable, "");
				batchSqlParam.AddWhereExpression("FENTRYID", KDDbType.String, "FENTRYID", "");
				DBUtils.BatchDelete(ctx, batchSqlParam, "");
				// An empty condition lets the following batch delete remove every listed
				// exception, whatever its type.
				condition = string.Empty;
			}
			else
			{
				// Type "10" exceptions are handled in that call, and the type condition keeps the
				// bulk delete below from touching them.
				this.ClearAllCancelAdjustRow(ctx, pkIds);
			}
			DataTable exceptionIdTable = new DataTable();
			exceptionIdTable.Columns.Add("FENTRYID");
			foreach (string exceptionPkId in pkIds.Distinct<string>())
			{
				DataRow exceptionIdRow = exceptionIdTable.NewRow();
				exceptionIdRow[0] = exceptionPkId;
				exceptionIdTable.Rows.Add(exceptionIdRow);
			}
			BatchSqlParam exceptionDeleteParam = new BatchSqlParam("T_MRP_EXCEPTIONDATA", exceptionIdTable, "");
			exceptionDeleteParam.AddWhereExpression("FENTRYID", KDDbType.String, "FENTRYID", "");
			DBUtils.BatchDelete(ctx, exceptionDeleteParam, condition);
		}

		/// <summary>
		/// Deletes the given adjust entries by their IDs using the supplied entity type; an empty
		/// list does nothing.
		/// </summary>
		public void DeleteAdjustItems(Context ctx, IEnumerable<string> adjustIds, DynamicObjectType dt)
		{
			if (ListUtils.IsEmpty<string>(adjustIds))
			{
				return;
			}
			MFGDataManagerUtil.DeleteData(ctx, adjustIds, dt, null);
		}

		/// <summary>
		/// reservePkIds must parse as 64-bit integers, because Convert.ToInt64 throws on any other
		/// text. The IDs lead to link entry keys, then to net-adjust FDETAILIDs, then to the
		/// deleting statement.
		/// </summary>
		public void ClearAdjustItems(Context ctx, IEnumerable<string> reservePkIds)
		{
			if (ListUtils.IsEmpty<string>(reservePkIds))
			{
				return;
			}
			long[] fids = (from s in reservePkIds
			select Convert.ToInt64(s)).Distinct<long>().ToArray<long>();
			HashSet<string> hashSet = new HashSet<string>();
			string sqlPart = StringUtils.GetSqlWithCardinality(fids.Length, "@FID", 1, true);
			string sql = string.Format("SELECT T0.FENTRYPKID FROM T_PLN_RESERVELINKENTRY T0 INNER JOIN {0} T1 ON T0.FID =T1.FID ", sqlPart);
			List<SqlParam> parameters = new List<SqlParam>
			{
				new SqlParam("@FID", KDDbType.udt_inttable, fids)
			};
			using (IDataReader dataReader = AppServiceContext.DBService.ExecuteReader(ctx, sql, parameters))
			{
				while (dataReader.Read())
				{
					hashSet.Add(Convert.ToString(dataReader[0]));
				}
			}
			if (ListUtils.IsEmpty<string>(hashSet))
			{
				return;
			}
			List<string> list = new List<string>();
			// Reads every net-adjust row that has a non-blank link key and filters against the
			// hash set in memory.
			sql = " SELECT T0.FDETAILID, T0.FRLENTRYPKID FROM T_MRP_NETADJUSTDATA T0 WHERE T0.FRLENTRYPKID<>'' AND T0.FRLENTRYPKID<>' ' AND T0.FRLENTRYPKID IS NOT NULL ";
			DynamicObjectCollection dynamicObjectCollection = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam[0]);
			foreach (DynamicObject dynamicObject in dynamicObjectCollection)
			{
				string item = Convert.ToString(dynamicObject["FRLENTRYPKID"]);
				if (hashSet.Contains(item))
				{
					list.Add(Convert.ToString(dynamicObject["FDETAILID"]));
				}
			}
			if (ListUtils.IsEmpty<string>(list))
			{
				return;
			}
			string[] detailIds = list.Distinct<string>().ToArray<string>();
			sqlPart = StringUtils.GetSqlWithCardinality(detailIds.Length, "@FDETAILID", 2, true);
			// Deletes net-adjust rows whose FDETAILID appears in the parameter table.
			sql = string.Format("DELETE FROM T_MRP_NETADJUSTDATA WHERE EXISTS (SELECT 1 FROM {0} T1 WHERE T1.FID=FDETAILID) ", sqlPart);
			DBUtils.Execute(ctx, sql, new SqlParam("@FDETAILID", KDDbType.udt_varchartable, detailIds));
		}

		/// <summary>
		/// Loads the exception rows as PLN_MRPCALCBILL exception entities. For type "10" rows it
		/// drops adjust entries typed "20" or "21". An exception is deleted only when no adjust
		/// entries remain, including one that had none to begin with.
		/// </summary>
		private void ClearAllCancelAdjustRow(Context ctx, IEnumerable<string> pkIds)
		{
			FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_MRPCALCBILL", true);
			DynamicObjectType dynamicObjectType = formMetadata.BusinessInfo.GetEntity("FExceptionEntity").DynamicObjectType;
			DynamicObjectType adjustEntryType = formMetadata.BusinessInfo.GetEntity("FAdjustEntity").DynamicObjectType;
			IEnumerable<DynamicObject> enumerable = MFGDataManagerUtil.LoadDataWithCache(ctx, pkIds.ToArray<string>(), dynamicObjectType, false, null);
			List<string> items = new List<string>
			{
				20.ToString("d2"),
				21.ToString("d2")
			};
			List<string> deleteExRows = new List<string>();
			List<string> deleteAdRows = new List<string>();
			foreach (DynamicObject dynamicObject in enumerable)
			{
				ExceptionData exceptionRowView = (ExceptionData)dynamicObject;
				if (exceptionRowView.ExceptionType.Equals(10.ToString("d2")))
				{
					List<MrpAdjustData> list = new List<MrpAdjustData>();
					foreach (MrpAdjustData mrpAdjustData in exceptionRowView.MrpAdjustDataList)
					{
						if (items.Contains(mrpAdjustData.AdjType))
						{
							list.Add(mrpAdjustData);
							deleteAdRows.Add(mrpAdjustData.Id);
						}
					}
					// Matches are removed after the loop, because removing them inside the foreach
					// would break enumeration of the same collection.
					list.ForEach(delegate(MrpAdjustData o)
					{
						exceptionRowView.MrpAdjustDataList.Remove(o);
					});
					if (ListUtils.IsEmpty<MrpAdjustData>(exceptionRowView.MrpAdjustDataList))
					{
						deleteExRows.Add(exceptionRowView.Id);
					}
				}
			}
			// Adjust entries are deleted before their parent exception rows.
			if (!ListUtils.IsEmpty<string>(deleteAdRows))
			{
				MFGDataManagerUtil.DeleteData(ctx, deleteAdRows, adjustEntryType, null);
			}
			if (!ListUtils.IsEmpty<string>(deleteExRows))
			{
				MFGDataManagerUtil.DeleteData(ctx, deleteExRows, dynamicObjectType, null);
			}
		}

		/// <summary>
		/// For each old-to-new pair, sets FRELATIONINTERID to the new ID where it equals the old ID
		/// and FRELATIONFORMID matches. This runs in both the exception and the net-adjust tables,
		/// first for SIM_PLANORDER and then for SIM_REQUIREMENTORDER.
		/// </summary>
		public void UpdateExceptionInterId(Context ctx, Dictionary<long, long> oldSimPLIds, Dictionary<long, long> oldSimROIds)
		{
			DataTable dataTable = new DataTable();
			DataColumn column = new DataColumn("FOLDID", typeof(string));
			dataTable.Columns.Add(column);
			column = new DataColumn("FNEWID", typeof(string));
			dataTable.Columns.Add(column);
			column = new DataColumn("FFORMID", typeof(string));
			dataTable.Columns.Add(column);
			if (!ListUtils.IsEmpty<KeyValuePair<long, long>>(oldSimPLIds))
			{
				foreach (KeyValuePair<long, long> keyValuePair in oldSimPLIds)
				{
					DataRow dataRow = dataTable.NewRow();
					// The long IDs are stored in string columns, so the DataTable converts them to
					// text to match FRELATIONINTERID.
					dataRow["FOLDID"] = keyValuePair.Key;
					dataRow["FNEWID"] = keyValuePair.Value;
					dataRow["FFORMID"] = "SIM_PLANORDER";
					dataTable.Rows.Add(dataRow);
				}
				BatchSqlParam batchSqlParam = new BatchSqlParam("T_MRP_EXCEPTIONDATA", dataTable, "");
				batchSqlParam.TableAliases = "T0";
				batchSqlParam.AddSetExpression("FNEWID", KDDbType.AnsiString, "FRELATIONINTERID");
				batchSqlParam.AddWhereExpression("FOLDID", KDDbType.AnsiString, "FRELATIONINTERID", "T0");
				batchSqlParam.AddWhereExpression("FFORMID", KDDbType.AnsiString, "FRELATIONFORMID", "T0");
				DBUtils.BatchUpdate(ctx, batchSqlParam, "");
				batchSqlParam = new BatchSqlParam("T_MRP_NETADJUSTDATA", dataTable, "");
				batchSqlParam.TableAliases = "T0";
				batchSqlParam.AddSetExpression("FNEWID", KDDbType.AnsiString, "FRELATIONINTERID");
				batchSqlParam.AddWhereExpression("FOLDID", KDDbType.AnsiString, "FRELATIONINTERID", "T0");
				batchSqlParam.AddWhereExpression("FFORMID", KDDbType.AnsiString, "FRELATIONFORMID", "T0");
				DBUtils.BatchUpdate(ctx, batchSqlParam, "");
			}
			if (!ListUtils.IsEmpty<KeyValuePair<long, long>>(oldSimROIds))
			{
				// The columns are reused; clearing the rows keeps the plan-order pairs from being
				// applied again under SIM_REQUIREMENTORDER.
				dataTable.Rows.Clear();
				foreach (KeyValuePair<long, long> roIdPair in oldSimROIds)
				{
					DataRow roIdRow = dataTable.NewRow();
					roIdRow["FOLDID"] = roIdPair.Key;
					roIdRow["FNEWID"] = roIdPair.Value;
					roIdRow["FFORMID"] = "SIM_REQUIREMENTORDER";
					dataTable.Rows.Add(roIdRow);
				}
				BatchSqlParam roUpdateParam = new BatchSqlParam("T_MRP_EXCEPTIONDATA", dataTable, "");
				roUpdateParam.TableAliases = "T0";
				roUpdateParam.AddSetExpression("FNEWID", KDDbType.AnsiString, "FRELATIONINTERID");
				roUpdateParam.AddWhereExpression("FOLDID", KDDbType.AnsiString, "FRELATIONINTERID", "T0");
				roUpdateParam.AddWhereExpression("FFORMID", KDDbType.AnsiString, "FRELATIONFORMID", "T0");
				DBUtils.BatchUpdate(ctx, roUpdateParam, "");
				roUpdateParam = new BatchSqlParam("T_MRP_NETADJUSTDATA", dataTable, "");
				roUpdateParam.TableAliases = "T0";
				roUpdateParam.AddSetExpression("FNEWID", KDDbType.AnsiString, "FRELATIONINTERID");
				roUpdateParam.AddWhereExpression("FOLDID", KDDbType.AnsiString, "FRELATIONINTERID", "T0");
				roUpdateParam.AddWhereExpression("FFORMID", KDDbType.AnsiString, "FRELATIONFORMID", "T0");
				DBUtils.BatchUpdate(ctx, roUpdateParam, "");
			}
		}
	}
}
