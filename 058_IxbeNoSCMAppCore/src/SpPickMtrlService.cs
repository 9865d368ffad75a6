/*
 * Reads pick-material headers (T_SP_PICKMTRL) and entries (T_SP_PICKMTRLDATA) through DBUtils, and
 * checks status for any named bill table. Methods that take id lists first remove duplicates and
 * pass the ids as one udt_inttable parameter, which fn_StrSplit expands into rows. The distinct
 * count also goes into a cardinality hint. No state is kept between calls. On empty input, some
 * methods return null and others return an empty list.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.SCM.Contracts.SP;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Enu_BillStatus = Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus;

namespace IxbeNo.SCM.App.Core
{
	public class SpPickMtrlService : ISpPickMtrlService
	{
		/// <summary>
		/// Returns each document's number and status with the requested entries' quantity columns,
		/// in both entry and base units. Returns null when the id list is null or empty.
		/// </summary>
		public DynamicObjectCollection GetSpPickMtrlEntryDataInfo(Context ctx, List<long> lstPickMtrlEntryId, List<Enu_BillStatus> allowDocStatus = null)
		{
			if (lstPickMtrlEntryId == null || lstPickMtrlEntryId.Count() <= 0)
			{
				return null;
			}
			StringBuilder sql = new StringBuilder("SELECT DISTINCT M.FID,M.FBILLNO,M.FDOCUMENTSTATUS,D.FENTRYID,D.FAPPQTY,D.FACTUALQTY,D.FSELPRCDRETURNQTY,D.FBASEAPPQTY,D.FBASEACTUALQTY,D.FBASESELPRCDRETURNQTY FROM T_SP_PICKMTRL M INNER JOIN T_SP_PICKMTRLDATA D ON D.FID=M.FID");
			// The hint's count uses the same Distinct() as the parameter array built below. For
			// example, ids [5,5,7] give a hint of 2 and an array of {5,7}.
			sql.AppendLine().AppendFormat(" WHERE D.FENTRYID IN (SELECT /*+ cardinality(T2 {0})*/ t2.FID FROM table(fn_StrSplit(@FID, ',', 1)) T2)", lstPickMtrlEntryId.Distinct().Count());
			if (allowDocStatus != null && allowDocStatus.Count() > 0)
			{
				// Only documents whose status is in allowDocStatus are kept. Each enum value is cast
				// to its char and quoted, so C becomes 'C'.
				sql.Append(string.Format(" AND M.FDOCUMENTSTATUS IN ({0})", string.Join(",", from w in allowDocStatus select "'" + (char)w + "'")));
			}
			// `KDDbType.udt_inttable` carries the array as one value. Its element count should
			// match the number formatted into the hint above.
			SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, lstPickMtrlEntryId.Distinct().ToArray());
			return DBUtils.ExecuteDynamicObject(ctx, sql.ToString(), null, null, CommandType.Text, param);
		}
		public DynamicObject GetSpPickMtrlDyFromInStockEntry(Context ctx, long inStockEntryId)
		{
			DynamicObject model = null;
			// Ids of zero or less skip the query, so the method returns null.
			if (inStockEntryId > 0)
			{
				var sql = @"SELECT TP.FBILLNO, TPD.FSEQ    
FROM T_SP_PICKMTRLDATA TPD LEFT JOIN T_SP_PICKMTRL TP ON TP.FID = TPD.FID 
WHERE TPD.FSRCENTRYID = @SrcEntryId AND TPD.FSRCBILLTYPE = 'SP_InStock' ";
				var param = new SqlParam("@SrcEntryId", KDDbType.Int64, inStockEntryId);
				// Keeps only the first row, and null when nothing matches. Because of the LEFT
				// JOIN, FBILLNO can be null when an entry has no header row.
				model = DBUtils.ExecuteDynamicObject(ctx, sql.ToString(), null, null, CommandType.Text, param)?.FirstOrDefault();
			}

			return model;
		}

		public DynamicObjectCollection GetSpPickMtrlDysFromInStockEntry(Context ctx, List<long> lstInStockEntryId)
		{
			DynamicObjectCollection model = null;

			// Non-positive ids are dropped before the count check. For example, [0,12,-3,12]
			// becomes [12,12], which gives a hint of 1. When no id is left, the method returns
			// null.
			var inStockEntryIds = lstInStockEntryId.Where(w => w > 0).ToList();
			if (inStockEntryIds.Count() > 0)
			{
				var sql = string.Format(@"SELECT TP.FBILLNO, TPD.FSEQ     
FROM T_SP_PICKMTRLDATA TPD LEFT JOIN T_SP_PICKMTRL TP ON TP.FID = TPD.FID  
WHERE TPD.FSRCENTRYID IN (SELECT /*+ cardinality(T2 {0})*/ t2.FID FROM table(fn_StrSplit(@FID, ',', 1)) T2) AND TPD.FSRCBILLTYPE = 'SP_InStock'", inStockEntryIds.Distinct().Count());
				var param = new SqlParam("@FID", KDDbType.udt_inttable, inStockEntryIds.Distinct().ToArray());
				model = DBUtils.ExecuteDynamicObject(ctx, sql.ToString(), null, null, CommandType.Text, param);
			}

			return model;
		}
		/// <summary>
		/// Returns the ids from lstId whose document status is not the given status (approved by
		/// default). An empty result means every id found is in that status or was not found.
		/// </summary>
		public List<long> CheckBillDocStatus(Context ctx, string tablename, List<long> lstId, Enu_BillStatus status = Enu_BillStatus.KdApproved)
		{
			List<long> lst = new List<long>();
			// The table name is formatted into the SQL text rather than bound as a parameter. A
			// name with any character other than a letter, digit or underscore therefore returns
			// an empty list with no query. So does a null or empty id list.
			if (!string.IsNullOrWhiteSpace(tablename) && tablename.All(ch => char.IsLetterOrDigit(ch) || ch == '_') && lstId != null && lstId.Count > 0)
			{
				string sql = string.Format(@" select FID from {0} where fid in (SELECT /*+ cardinality(T2 {1})*/ t2.FID FROM table(fn_StrSplit(@FID, ',', 1)) T2)
    and fdocumentstatus != @Status ", tablename, lstId.Distinct().Count());

				var param = new List<SqlParam>();
				param.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstId.Distinct().ToArray()));
				// The status enum is sent as its single character value in a string.
				param.Add(new SqlParam("@Status", KDDbType.String, ((char)status).ToString()));

				using (var reader = DBUtils.ExecuteReader(ctx, sql, param))
				{
					while (reader.Read())
					{
						lst.Add(Convert.ToInt64(reader["FID"]));
					}
					reader.Close();
				}
			}
			return lst;
		}
		/// <summary>
		/// Lists every entry id of one pick-material document. A fid of zero or less yields an
		/// empty list.
		/// </summary>
		public List<long> GetSpPickMtrlEntryIds(Context ctx, long fid)
		{
			List<long> lst = new List<long>();
			if (fid > 0)
			{
				string sql = @"select FENTRYID from t_sp_pickmtrldata where fid = @FID ";
				var param = new SqlParam("@FID", KDDbType.Int64, fid);

				using (var reader = DBUtils.ExecuteReader(ctx, sql, param))
				{
					while (reader.Read())
					{
						lst.Add(Convert.ToInt64(reader["FENTRYID"]));
					}
					reader.Close();
				}
			}
			return lst;
		}

		/// <summary>
		/// 根据领料单ID判断分录是否存在
		/// </summary>
		/// <param name="lstsppickEntryId">领料单分录内码</param>
		public DynamicObjectCollection GetPickEntityExists(Context ctx, List<long> lstsppickEntryId)
		{
			if (lstsppickEntryId == null || lstsppickEntryId.Count <= 0) { return null; }

			// Selects the given entry ids that still exist, under the alias FSPPICKENTRYID. A
			// caller can compare them with its input to find missing entries.
			string sql = string.Format(@"SELECT DISTINCT FENTRYID FSPPICKENTRYID FROM T_SP_PICKMTRLDATA  
WHERE FENTRYID IN (SELECT /*+ cardinality(t {0})*/ t.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) t) ", lstsppickEntryId.Distinct().Count());
			List<SqlParam> param = new List<SqlParam>();
			param.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstsppickEntryId.Distinct().ToArray()));

			return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, param.ToArray());
		}
		/// <summary>得到生产领料单向上或向下关联的业务关系字段的值</summary>
		/// <param name="ids">领料单单据头内码或分录内码</param>
		/// <param name="isByEntryId">为真表示按照分录内码进行过滤，否则按照领料单单据内码进行过滤</param>
		/// <param name="isUp">为真表示向上调用，传入领料单内码查询上游的入库单分录内码；为假表示向下调用，传入入库单内码查询下游的领料单分录内码</param>
		public List<string> GetPickRelateInstockEntryIds(Context ctx, List<long> ids, bool isByEntryId, bool isUp)
		{
			if (ids == null || ids.Count <= 0) { return null; }
			string srcFromField = "";
			string srcWhereFiled = "";
			// Chooses the selected column and the filter column. Upward: select FSRCENTRYID,
			// filtered by FENTRYID or FID. Downward: select FENTRYID, filtered by FSRCENTRYID or
			// FSRCID. For example, isUp=false with isByEntryId=true takes in-stock entry ids and
			// returns pick entry ids.
			if (isUp)
			{
				srcFromField = "FSRCENTRYID";
				if (isByEntryId)
				{
					srcWhereFiled = "FENTRYID";
				}
				else
				{
					srcWhereFiled = "FID";
				}
			}
			else
			{
				srcFromField = "FENTRYID";
				if (isByEntryId)
				{
					srcWhereFiled = "FSRCENTRYID";
				}
				else
				{
					srcWhereFiled = "FSRCID";
				}
			}

			// Only rows sourced from SP_InStock with a positive FSRCENTRYID count in either
			// direction.
			string sql = string.Format(@"SELECT DISTINCT {0} FROM T_SP_PICKMTRLDATA  
WHERE FSRCBILLTYPE = 'SP_InStock' AND FSRCENTRYID > 0 AND {1} IN (SELECT /*+ cardinality(t {2})*/ t.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) t) ", srcFromField, srcWhereFiled, ids.Distinct().Count());

			List<SqlParam> param = new List<SqlParam>();
			param.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray()));

			List<string> lst = new List<string>();
			using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, param))
			{
				while (reader.Read())
				{
					// Values are returned as strings, not longs.
					lst.Add(reader[0].ToString());
				}
				reader.Close();
			}
			return lst;
		}
	}
}
