/*
 * Reads incoming-supply quantities for a batch of document rows, with one private reader per kind
 * of source document. Each reader takes a list of row or header ids, drops duplicates, passes them
 * as an integer table-valued parameter joined to the document tables, and returns the matching
 * rows as DynamicObjects. Every reader returns the same aliases, INCONSUPPLYUNITID for the unit,
 * INCOMSUPPLYQTY for the supply quantity and INCOMNOEXEQTY for the quantity still open, so rows
 * from different documents can be handled alike; the purchase order reader adds INCOMRECEIVEQTY.
 * Empty input and empty query results both give a new empty list rather than null, and no reader
 * touches shared state.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.SCM.STK;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;

namespace IxbeNo.MFG.PLN.App.Core.PCPlatForm
{
    /// <summary>
    /// 生产计划-平台服务
    /// </summary>
	public partial class PCPlatForgaldeRo : IPCPlatForgaldeRo
	{
		#region 供应数据读取
		/// <summary>
		/// 获取生产任务供应数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyEntryIds">生产任务明细集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetMoINCOMDatas(Context ctx, List<long> supplyEntryIds)
		{
			// Returns one row per matched manufacturing order entry, keyed by FENTRYID. A null or
			// empty id list returns this empty list before any SQL runs.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyEntryIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			// INCOMNOEXEQTY takes the produced quantity, subtracts the qualified, failed and scrap
			// stock-in quantities, then adds FRESTKQTY and subtracts FSTOCKINREMADEQTY; for
			// example 100 - 60 - 5 - 5 + 10 - 0 = 40. The inner joins drop any entry that lacks a
			// row in T_PRD_MOENTRY_A or T_PRD_MOENTRY_Q, and an id that matches no entry yields no
			// row.
			string sqlString = string.Format(@"SELECT T.FENTRYID,T.FUNITID AS INCONSUPPLYUNITID,T.FQTY AS INCOMSUPPLYQTY,
T1.FYIELDQTY-T1.FSTOCKINQUAAUXQTY-T1.FSTOCKINFAILAUXQTY-T1.FSTOCKINSCRAPQTY+T2.FRESTKQTY-T2.FSTOCKINREMADEQTY AS INCOMNOEXEQTY
FROM T_PRD_MOENTRY T
INNER JOIN T_PRD_MOENTRY_A T1 ON T.FENTRYID=T1.FENTRYID
INNER JOIN T_PRD_MOENTRY_Q T2 ON T.FENTRYID=T2.FENTRYID
INNER JOIN {0} TT ON T.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(supplyEntryIds.Distinct().Count(), "@SUPPLYENTRYIDS", 1, true));
			// The ids are deduplicated both here and in the cardinality hint, so [5, 5, 7] becomes
			// the table {5, 7} with a hint of 2. This parameter name must match the one given to
			// GetSqlWithCardinality, or the joined table has no bound value.
			parameters.Add(new SqlParam("@SUPPLYENTRYIDS", KDDbType.udt_inttable, supplyEntryIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			// A query with no rows returns the fresh list, so callers never receive null.
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		/// <summary>
		/// 获取委外任务单供应数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyEntryIds">委外任务单明细集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetSubINCOMDatas(Context ctx, List<long> supplyEntryIds)
		{
			// Same flow as GetMoINCOMDatas, for subcontract order entries keyed by FENTRYID.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyEntryIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			// The open quantity is FYIELDQTY minus FPURSELQTY, for example 100 - 30 = 70.
			// T_SUB_REQORDERENTRY_C contributes no column, but its inner join still drops entries
			// that have no row there.
			string sqlString = string.Format(@"SELECT T.FENTRYID,T.FUNITID AS INCONSUPPLYUNITID,T.FQTY AS INCOMSUPPLYQTY,T1.FYIELDQTY-T.FPURSELQTY AS INCOMNOEXEQTY
FROM T_SUB_REQORDERENTRY T
INNER JOIN T_SUB_REQORDERENTRY_A T1 ON T.FENTRYID=T1.FENTRYID
INNER JOIN T_SUB_REQORDERENTRY_C T2 ON T.FENTRYID=T2.FENTRYID
INNER JOIN {0} TT ON T.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(supplyEntryIds.Distinct().Count(), "@SUPPLYENTRYIDS", 1, true));
			parameters.Add(new SqlParam("@SUPPLYENTRYIDS", KDDbType.udt_inttable, supplyEntryIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		/// <summary>
		/// 获取计划订单供应数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyIds">计划订单集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetPlOrderINCOMDatas(Context ctx, List<long> supplyIds)
		{
			// Plan orders are keyed by header FID rather than an entry id, so both the input list
			// and the returned key column hold header ids.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			// The supply and open quantities both come from FBASEYIELDQTY, so a plan order's whole
			// yield counts as still open.
			string sqlString = string.Format(@"SELECT T.FID,T.FUNITID AS INCONSUPPLYUNITID,T1.FBASEYIELDQTY AS INCOMSUPPLYQTY,
T1.FBASEYIELDQTY AS INCOMNOEXEQTY
FROM T_PLN_PLANORDER T
INNER JOIN T_PLN_PLANORDER_A T1 ON T.FID=T1.FID
INNER JOIN {0} TT ON T.FID=TT.FID", StringUtils.GetSqlWithCardinality(supplyIds.Distinct().Count(), "@SUPPLYIDS", 1, true));
			parameters.Add(new SqlParam("@SUPPLYIDS", KDDbType.udt_inttable, supplyIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		/// <summary>
		/// 采购订单供应数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyEntryIds">采购订单明细集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetPOINCOMDatas(Context ctx, List<long> supplyEntryIds)
		{
			// Reads purchase order entries keyed by FENTRYID. This is the only reader that also
			// returns INCOMRECEIVEQTY, taken from FRECEIVEQTY.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyEntryIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			// The open quantity uses stock base columns: FStockBaseQty minus FSTOCKBASESTOCKINQTY
			// minus FBASECHECKCUTPAYQTY, for example 50 - 20 - 5 = 25. INCOMSUPPLYQTY still comes
			// from FQTY on the entry.
			string sqlString = string.Format(@"SELECT T.FENTRYID,T.FUNITID AS INCONSUPPLYUNITID,T.FQTY AS INCOMSUPPLYQTY,T1.FRECEIVEQTY AS INCOMRECEIVEQTY,
T.FStockBaseQty - T1.FSTOCKBASESTOCKINQTY-T1.FBASECHECKCUTPAYQTY AS INCOMNOEXEQTY
FROM t_PUR_POOrderEntry T
INNER JOIN t_PUR_POOrderEntry_R T1 ON T.FENTRYID=T1.FENTRYID
INNER JOIN {0} TT ON T.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(supplyEntryIds.Distinct().Count(), "@SUPPLYENTRYIDS", 1, true));
			parameters.Add(new SqlParam("@SUPPLYENTRYIDS", KDDbType.udt_inttable, supplyEntryIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		/// <summary>
		/// 获取请购单
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyEntryIds">请购单单明细集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetPORINCOMDatas(Context ctx, List<long> supplyEntryIds)
		{
			// Reads purchase requisition entries keyed by FENTRYID.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyEntryIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			// The supply quantity is FREQQTY. The open quantity is FREQSTOCKBASEQTY minus
			// FORDERSTOCKJNBASEQTY, for example 80 - 30 = 50.
			string sqlString = string.Format(@"SELECT T.FENTRYID,T.FUNITID AS INCONSUPPLYUNITID,T.FREQQTY AS INCOMSUPPLYQTY,
T.FREQSTOCKBASEQTY - T1.FORDERSTOCKJNBASEQTY AS INCOMNOEXEQTY
FROM T_PUR_ReqEntry T
INNER JOIN T_PUR_ReqEntry_R T1 ON T.FENTRYID=T1.FENTRYID
INNER JOIN {0} TT ON T.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(supplyEntryIds.Distinct().Count(), "@SUPPLYENTRYIDS", 1, true));
			parameters.Add(new SqlParam("@SUPPLYENTRYIDS", KDDbType.udt_inttable, supplyEntryIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		/// <summary>
		/// 获取采购申请单单据体供应数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyIds">采购申请单集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetPREQINCOMDatas(Context ctx, List<long> supplyIds)
		{
			// Reads header rows from T_PLN_REQUIREMENTORDER, keyed by FID, with no joined detail
			// table.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			// The supply quantity is FFIRMQTY. The open quantity is read as stored in FREMAINQTY,
			// with no arithmetic.
			string sqlString = string.Format(@"SELECT T.FID,T.FUNITID AS INCONSUPPLYUNITID,T.FFIRMQTY AS INCOMSUPPLYQTY,T.FREMAINQTY  AS INCOMNOEXEQTY
FROM T_PLN_REQUIREMENTORDER T
INNER JOIN {0} TT ON T.FID=TT.FID ", StringUtils.GetSqlWithCardinality(supplyIds.Distinct().Count(), "@SUPPLYIDS", 1, true));
			parameters.Add(new SqlParam("@SUPPLYIDS", KDDbType.udt_inttable, supplyIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		/// <summary>
		/// 获取调拨订单数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyEntryIds">调拨订单单明细集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetTRANSFERININCOMDatas(Context ctx, List<long> supplyEntryIds)
		{
			// Reads transfer-in entries keyed by FENTRYID.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyEntryIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			// The supply and open quantities are both FQTY, so each matched entry counts as fully
			// open.
			string sqlString = string.Format(@"SELECT T.FENTRYID,T.FUNITID AS INCONSUPPLYUNITID,T.FQTY AS INCOMSUPPLYQTY,T.FQTY  AS INCOMNOEXEQTY
FROM T_STK_STKTRANSFERINENTRY T
INNER JOIN {0} TT ON T.FENTRYID=TT.FID  ", StringUtils.GetSqlWithCardinality(supplyEntryIds.Distinct().Count(), "@SUPPLYENTRYIDS", 1, true));
			parameters.Add(new SqlParam("@SUPPLYENTRYIDS", KDDbType.udt_inttable, supplyEntryIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		/// <summary>
		/// 获取杂发数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyEntryIds">杂发单单据体ID集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetSTKINCOMDatas(Context ctx, List<long> supplyEntryIds)
		{
			// Reads miscellaneous document entries keyed by FENTRYID, using the same single-table
			// shape as the transfer reader.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyEntryIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			// Both quantities come from FQTY, as in the transfer readers.
			string sqlString = string.Format(@"SELECT T.FENTRYID,T.FUNITID AS INCONSUPPLYUNITID,T.FQTY AS INCOMSUPPLYQTY,T.FQTY  AS INCOMNOEXEQTY
FROM T_STK_MISCELLANEOUSENTRY T
INNER JOIN {0} TT ON T.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(supplyEntryIds.Distinct().Count(), "@SUPPLYENTRYIDS", 1, true));
			parameters.Add(new SqlParam("@SUPPLYENTRYIDS", KDDbType.udt_inttable, supplyEntryIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		/// <summary>
		/// 获取移库数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyEntryIds">移库单单据体ID集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetTransferDirectINCOMDatas(Context ctx, List<long> supplyEntryIds)
		{
			// Queries T_STK_STKTRANSFERINENTRY with the same statement text as
			// GetTRANSFERININCOMDatas, so both readers return identical rows for the same ids.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyEntryIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			string sqlString = string.Format(@"SELECT T.FENTRYID,T.FUNITID AS INCONSUPPLYUNITID,T.FQTY AS INCOMSUPPLYQTY,T.FQTY  AS INCOMNOEXEQTY
FROM T_STK_STKTRANSFERINENTRY T
INNER JOIN {0} TT ON T.FENTRYID=TT.FID  ", StringUtils.GetSqlWithCardinality(supplyEntryIds.Distinct().Count(), "@SUPPLYENTRYIDS", 1, true));
			parameters.Add(new SqlParam("@SUPPLYENTRYIDS", KDDbType.udt_inttable, supplyEntryIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		/// <summary>
		/// 获取生产投料单供应数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyEntryIds">生产投料单明细集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetPRDPPBOMINCOMDatas(Context ctx, List<long> supplyEntryIds)
		{
			// Reads production material list entries keyed by FENTRYID.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyEntryIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			// Only entries with FMATERIALTYPE '2' pass the join, so any other id returns no row.
			// The supply quantity is FMUSTQTY. The open quantity is picked minus good,
			// incoming-defect and process-defect returns, for example 30 - 2 - 1 - 1 = 26.
			string sqlString = string.Format(@"SELECT T.FENTRYID,T.FUNITID AS INCONSUPPLYUNITID,T.FMUSTQTY AS INCOMSUPPLYQTY,
T1.FPickedQty-T1.FGoodReturnQty-T1.FIncDefectReturnQty-T1.FPrcDefectReturnQty AS INCOMNOEXEQTY
FROM T_PRD_PPBOMENTRY T
INNER JOIN T_PRD_PPBOMENTRY_Q T1 ON T.FENTRYID=T1.FENTRYID AND T.FMATERIALTYPE='2'
INNER JOIN {0} TT ON T.FENTRYID=TT.FID  ", StringUtils.GetSqlWithCardinality(supplyEntryIds.Distinct().Count(), "@SUPPLYENTRYIDS", 1, true));
			parameters.Add(new SqlParam("@SUPPLYENTRYIDS", KDDbType.udt_inttable, supplyEntryIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		/// <summary>
		/// 获取委外投料单供应数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyEntryIds">委外投料单明细集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetSUBPPBOMINCOMDatas(Context ctx, List<long> supplyEntryIds)
		{
			// Same logic as GetPRDPPBOMINCOMDatas, run against the subcontract tables
			// T_SUB_PPBOMENTRY and T_SUB_PPBOMENTRY_Q.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyEntryIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			// Applies the same material type '2' filter and the same picked-minus-returns formula
			// as the production version.
			string sqlString = string.Format(@"SELECT T.FENTRYID,T.FUNITID AS INCONSUPPLYUNITID,T.FMUSTQTY AS INCOMSUPPLYQTY,
T1.FPickedQty-T1.FGoodReturnQty-T1.FIncDefectReturnQty-T1.FPrcDefectReturnQty AS INCOMNOEXEQTY
FROM T_SUB_PPBOMENTRY T
INNER JOIN T_SUB_PPBOMENTRY_Q T1 ON T.FENTRYID=T1.FENTRYID AND T.FMATERIALTYPE='2'
INNER JOIN {0} TT ON T.FENTRYID=TT.FID   ", StringUtils.GetSqlWithCardinality(supplyEntryIds.Distinct().Count(), "@SUPPLYENTRYIDS", 1, true));
			parameters.Add(new SqlParam("@SUPPLYENTRYIDS", KDDbType.udt_inttable, supplyEntryIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		/// <summary>
		/// 获取收货通知单供应数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="supplyEntryIds">收货通知单明细集合</param>
		/// <returns></returns>
		private List<DynamicObject> GetReceiveINCOMDatas(Context ctx, List<long> supplyEntryIds)
		{
			// Reads receiving notice entries keyed by FENTRYID.
			List<DynamicObject> result = new List<DynamicObject>();
			if (ListUtils.IsEmpty(supplyEntryIds))
			{
				return result;
			}
			List<SqlParam> parameters = new List<SqlParam>();
			// The supply quantity is FACTRECEIVEQTY and INCOMNOEXEQTY is the literal 0.0, so every
			// row returned here reports no open quantity.
			string sqlString = string.Format(@"SELECT T.FENTRYID,T.FUNITID AS INCONSUPPLYUNITID,T.FACTRECEIVEQTY AS INCOMSUPPLYQTY,
0.0 AS INCOMNOEXEQTY FROM T_PUR_ReceiveEntry T
INNER JOIN {0} TT ON T.FENTRYID=TT.FID   ", StringUtils.GetSqlWithCardinality(supplyEntryIds.Distinct().Count(), "@SUPPLYENTRYIDS", 1, true));
			parameters.Add(new SqlParam("@SUPPLYENTRYIDS", KDDbType.udt_inttable, supplyEntryIds.Distinct().ToArray()));
			DynamicObjectCollection entryIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlString, parameters.ToArray());
			if (ListUtils.IsEmpty(entryIds))
			{
				return result;
			}
			return entryIds.ToList();
		}
		#endregion
	}
}
