/*
 * Reads planning-platform data from the database: material rows flagged as affecting planning,
 * confirmed flexible auxiliary property definitions, pick-list and BOM entries grouped by
 * production or subcontract order entry, and a filtered list of open sales order lines. The
 * id-list queries deduplicate their input and join it as a table-valued parameter, then run
 * through AppServiceContext.DbUtils.ExecuteDynamicObject. The public list and dictionary methods
 * return a fresh empty result when ListUtils.IsEmpty reports no rows. GetBaseToUnitPrecisionQty
 * only delegates to MFGQtyConvertUtil. The methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.App;
namespace IxbeNo.MFG.PLN.App.Core.PCPlatForm
{
	public partial class PCPlatForgaldeRo : IPCPlatForgaldeRo
	{	
		#region 单据显示字段查询
		/// <summary>
		/// 获取物料计划属性数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="queryOption">物料参数</param>
		/// <returns>物料计划属性数据</returns>
        public List<DynamicObject> GetMtrlInvDatas(Context ctx, PCPlatQueryPPBOMOption queryOption)
		{
			// Returned in place of the query result when ListUtils.IsEmpty reports no rows, so
			// callers get an empty list to iterate.
			var result = new List<DynamicObject>();
			List<SqlParam> parameters = new List<SqlParam>();

			// 条件查询SQL
			string sql = string.Format(" SELECT T.FMATERIALID,T.FINVPTYID FROM T_BD_MATERIALINVPTY T " +
									   " INNER JOIN {0} TT ON T.FMATERIALID=TT.FID " +
									   "WHERE T.FINVPTYID IN(10003,10006) " +
									   "AND T.FISAFFECTPLAN='1' ", 
				                       StringUtils.GetSqlWithCardinality(queryOption.materialIds.Distinct().Count(), "@MTRLIDS", 1, true));
			// The distinct count given to GetSqlWithCardinality and the distinct array bound here
			// come from the same deduplication. The joined table {0} and @MTRLIDS therefore
			// describe one set: ids [5,5,7] give count 2 and array [5,7]. Only rows with FINVPTYID
			// 10003 or 10006 and FISAFFECTPLAN '1' are kept.
			parameters.Add(new SqlParam("@MTRLIDS", KDDbType.udt_inttable, queryOption.materialIds.Distinct().ToArray()));
			
			// 查询数据
			var materInvDatas = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, parameters.ToArray());
			if (ListUtils.IsEmpty(materInvDatas))
			{
				return result;
			}
			
			return materInvDatas.ToList();
		}

		/// <summary>
		/// 物料辅助属性数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="queryOption">物料参数</param>
		/// <returns>物料辅助属性数据</returns>
        public List<DynamicObject> GetMtrlAuxDatas(Context ctx, PCPlatQueryPPBOMOption queryOption)
		{
			var result = new List<DynamicObject>();
			List<SqlParam> parameters = new List<SqlParam>();
			
			// 条件查询SQL
			string sql = string.Format(" SELECT T.FMATERIALID,T.FAUXPROPERTYID FROM T_BD_MATERIALAUXPTY T " +
									   " INNER JOIN {0} TT ON T.FMATERIALID=TT.FID " +
									   "WHERE T.FISAFFECTPLAN='1' ",
				                       StringUtils.GetSqlWithCardinality(queryOption.materialIds.Distinct().Count(), "@MTRLIDS", 1, true));
			// Same binding as the inventory property query, but with no property-id filter: every
			// auxiliary property row of the listed materials with FISAFFECTPLAN '1' is returned.
			parameters.Add(new SqlParam("@MTRLIDS", KDDbType.udt_inttable, queryOption.materialIds.Distinct().ToArray()));
			
			// 查询数据
			var materAuxDatas = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, parameters.ToArray());
			if (ListUtils.IsEmpty(materAuxDatas))
			{
				return result;
			}
			
			return materAuxDatas.ToList();
		}
		
		/// <summary>
		/// 获取辅助属性类别的辅助类型
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>辅助属性数据</returns>
        public List<DynamicObject> GetAuxFlexDatas(Context ctx)
		{
			var result = new List<DynamicObject>();
			// Takes no parameters, so all auxiliary property definitions with FDOCUMENTSTATUS 'C'
			// are read, whatever materials the caller works with.
			var sql = "SELECT FID,FVALUETYPE,FFLEXNUMBER FROM T_BD_FLEXAUXPROPERTY WHERE FDOCUMENTSTATUS='C'";
			var auxPropDatas = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql);
			if (ListUtils.IsEmpty(auxPropDatas))
			{
				return result;
			}
			
			return auxPropDatas.ToList();
		}
		
		/// <summary>
		/// 转化为与单位精度相同的数量
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="materialId">物料的内码</param>
		/// <param name="unitInfo">目标单位的数据包</param>
		/// <param name="baseUnitInfo">基本单位的信息数据包</param>
		/// <param name="qty">要转换的数量</param>
		/// <returns>与单位精度相同的数量</returns>
		public decimal GetBaseToUnitPrecisionQty(Context ctx, long materialId, DynamicObject unitInfo, DynamicObject baseUnitInfo, decimal qty)
		{
			// Pure pass-through: the context, material id, both unit packages and the quantity
			// reach MFGQtyConvertUtil unchanged, and its result is returned as is.
			return MFGQtyConvertUtil.getBaseToUnitPrecisionQty(ctx, materialId, unitInfo, baseUnitInfo, qty);
		}

		/// <summary>
		/// 获取已下推的生产领料单数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="moEntryIds">生产订单分录内码集合</param>
		/// <returns>已下推的生产领料单数据</returns>
		public Dictionary<long, IGrouping<long, DynamicObject>> GetPrdPickQtyDatas(Context ctx, List<long> moEntryIds)
        {
			var result = new Dictionary<long, IGrouping<long, DynamicObject>>();
			
			// Keeps only pick bills whose header has FCANCELSTATUS 'A' and matches detail rows to
			// the entry ids through fn_StrSplit on @FENTRYID.
			var sql = "SELECT TPD.FMOENTRYID,TPD.FID FROM T_PRD_PICKMTRL TP INNER JOIN T_PRD_PICKMTRLDATA TPD ON TP.FID=TPD.FID AND TP.FCANCELSTATUS='A'\r\n" +
				"INNER JOIN TABLE(fn_StrSplit(@FENTRYID,',',1)) TPD0 ON TPD.FMOENTRYID=TPD0.FID ";
			List<SqlParam> parameters = new List<SqlParam>();
			parameters.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray()));
			
			// 查询数据
			var datas = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, parameters.ToArray());
			if (!ListUtils.IsEmpty(datas))
			{
				// One key per FMOENTRYID, each group holding every matching pick detail row. Rows
				// (101,9),(101,9),(102,9) give key 101 with two rows and key 102 with one. Entries
				// with no pick rows have no key at all.
				result = datas.GroupBy(g => g.GetDynamicValue<long>("FMOENTRYID"))
					.ToDictionary(d => d.Key);
            }
			return result;
		}
		
		/// <summary>
		/// 获取用料清单数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="moEntryIds">生产订单分录内码集合</param>
		/// <returns>用料清单数据</returns>
		public Dictionary<long, IGrouping<long, DynamicObject>> GetPrdPPBOMPickDatas(Context ctx, List<long> moEntryIds)
		{
			var result = new Dictionary<long, IGrouping<long, DynamicObject>>();
			
			// Keeps BOM entries with FMATERIALTYPE '1' or '3', FISSUETYPE '1' to '5' and
			// FPPBOMENTRYTYPE '0' or '2'. Each row pairs the entry's FMUSTQTY with FNOPICKEDQTY
			// from the _Q table.
			var sql = string.Format("SELECT TP.FMOENTRYID,TP.FENTRYID,TP.FMUSTQTY,TQ.FNOPICKEDQTY " +
				" FROM T_PRD_PPBOMENTRY TP\r\nINNER JOIN T_PRD_PPBOMENTRY_Q TQ ON TP.FENTRYID=TQ.FENTRYID AND TP.FMATERIALTYPE IN ('1','3') \r\n" +
				"INNER JOIN T_PRD_PPBOMENTRY_C TC ON TP.FENTRYID=TC.FENTRYID AND TC.FISSUETYPE IN ('1','2','3','4','5') AND TC.FPPBOMENTRYTYPE IN('0','2')\r\n" +
				"                INNER JOIN {0} TP0 ON TP.FMOENTRYID=TP0.FID ",
                StringUtils.GetSqlWithCardinality(moEntryIds.Distinct().Count(), "@FENTRYID", 1, true));
			List<SqlParam> parameters = new List<SqlParam>();
			parameters.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray()));
			
			// 查询数据
			var datas = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, parameters.ToArray());
			if (!ListUtils.IsEmpty(datas))
			{
				// Grouped by production order entry, so one order entry maps to all of its
				// qualifying BOM entries. Order entries without such BOM entries are absent from
				// the dictionary.
				result = datas.GroupBy(g => g.GetDynamicValue<long>("FMOENTRYID"))
					.ToDictionary(d => d.Key);
            }
			return result;
		}
		
		/// <summary>
		/// 获取已下推的委外领料单数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="subEntryIds">委外订单分录内码集合</param>
		/// <returns>已下推的委外领料单数据</returns>
        public Dictionary<long, IGrouping<long, DynamicObject>> GetSubPickQtyDatas(Context ctx, List<long> subEntryIds)
        {
			var result = new Dictionary<long, IGrouping<long, DynamicObject>>();
			// The subcontract counterpart of the production pick query: detail rows are linked by
			// FSUBREQENTRYID, and only header rows with FCANCELSTATUS 'A' are kept.
			var sql = "SELECT TPD.FSUBREQENTRYID,TPD.FID FROM T_SUB_PICKMTRL TP INNER JOIN T_SUB_PICKMTRLDATA TPD ON TP.FID=TPD.FID AND TP.FCANCELSTATUS='A'\r\n" +
				"INNER JOIN TABLE(fn_StrSplit(@FENTRYID,',',1)) TPD0 ON TPD.FSUBREQENTRYID=TPD0.FID ";
			List<SqlParam> parameters = new List<SqlParam>();
			parameters.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, subEntryIds.Distinct().ToArray()));
			
			// 查询数据
			var datas = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, parameters.ToArray());
			if (!ListUtils.IsEmpty(datas))
			{
				// Keys are FSUBREQENTRYID values; each group lists the subcontract pick detail
				// rows for that entry.
				result = datas.GroupBy(g => g.GetDynamicValue<long>("FSUBREQENTRYID"))
					.ToDictionary(d => d.Key);
            }
			
			return result;
		}

		/// <summary>
		/// 获取委外用料清单数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="subEntryIds">委外订单分录内码集合</param>
		/// <returns>委外用料清单数据</returns>
        public Dictionary<long, IGrouping<long, DynamicObject>> GetSubPPBOMPickDatas(Context ctx, List<long> subEntryIds)
		{
			var result = new Dictionary<long, IGrouping<long, DynamicObject>>();
			
			// Uses the same material-type, issue-type and entry-type filters as the production BOM
			// query, joined on FSUBREQENTRYID instead of FMOENTRYID.
			var sql = string.Format("SELECT TP.FSUBREQENTRYID,TP.FENTRYID,TP.FENTRYID,TP.FMUSTQTY,TQ.FNOPICKEDQTY " +
				" FROM T_SUB_PPBOMENTRY TP\r\nINNER JOIN T_SUB_PPBOMENTRY_Q TQ ON TP.FENTRYID=TQ.FENTRYID AND TP.FMATERIALTYPE IN ('1','3') \r\n" +
				"INNER JOIN T_SUB_PPBOMENTRY_C TC ON TP.FENTRYID=TC.FENTRYID AND TC.FISSUETYPE IN ('1','2','3','4','5') AND TC.FPPBOMENTRYTYPE IN('0','2')\r\n" +
				"INNER JOIN {0} TP0 ON TP.FSUBREQENTRYID=TP0.FID ",
				StringUtils.GetSqlWithCardinality(subEntryIds.Distinct().Count(), "@FENTRYID", 1, true));
			List<SqlParam> parameters = new List<SqlParam>();
			parameters.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, subEntryIds.Distinct().ToArray()));
			
			// 查询数据
			var datas = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, parameters.ToArray());
			if (!ListUtils.IsEmpty(datas))
			{
				// Groups BOM entries by subcontract requisition entry; entries without qualifying
				// BOM rows get no key.
				result = datas.GroupBy(g => g.GetDynamicValue<long>("FSUBREQENTRYID"))
					.ToDictionary(d => d.Key);
			}
			return result;
		}
		#endregion
		
		#region 查询函数
		/// <summary>
		/// 查询销售订单源单
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="queryOption">物料查询参数</param>
		/// <returns>销售订单源单</returns>
		private IEnumerable<DynamicObject> QuerySalBillListData(Context ctx, PCPlatQueryOption queryOption)
		{	
			StringBuilder sql = new StringBuilder();
			List<SqlParam> parameters = new List<SqlParam>();
			sql.AppendLine(" SELECT ");
			// SEQ numbers rows by latest delivery date first, then bill number ascending, then
			// entry sequence descending within a bill.
			sql.AppendLine(" ROW_NUMBER() OVER(ORDER BY SOED.FDELIVERYDATE DESC,SO.FBILLNO,SOE.FSEQ DESC) AS SEQ, ");
			// ISSELECT, ORDERLEVEL, the status strings, quantity columns and workshop,
			// purchase-org and supplier ids are constants. Only the fields read from T_SAL_ORDER,
			// its entries and delivery detail carry sales data.
			sql.AppendLine(" 0 AS ISSELECT, ");
			sql.AppendLine(" SO.FBILLNO ORDERBILLNO, ");
			sql.AppendLine(" 0 AS ORDERLEVEL, ");
			sql.AppendLine(" '' AS COMPLETECON, ");
			sql.AppendLine(" 0.0 AS INVCOMQTY, ");
			sql.AppendLine(" 0.0 AS EXPCOMQTY, ");
			// Every row is tagged with the literal form id 'SAL_SaleOrder' as its source.
			sql.AppendLine(" 'SAL_SaleOrder' AS ORDERFORMID_ID, ");
			sql.AppendLine(" SO.FBILLTYPEID AS ORDERBILLTYPE_ID, ");
			sql.AppendLine(" '' AS ORDERSTATUS, ");
			sql.AppendLine(" '' AS PICKMTRLSTATUS, ");
			sql.AppendLine(" SOE.FMATERIALID AS ORDERMTRLID_ID, ");
			sql.AppendLine(" SOE.FAUXPROPID AS ORDERAUXPROPID_ID, ");
			sql.AppendLine(" SOE.FBOMID AS ORDERBOMID_ID, ");
			sql.AppendLine(" SOE.FMTONO AS ORDERMTONO, ");
			sql.AppendLine(" SO.FCUSTID AS ORDERCUSTID_ID, ");
			sql.AppendLine(" 0 AS ORDERWORKSHOPID_ID, ");
			sql.AppendLine(" 0 AS PURORGID_ID, ");
			sql.AppendLine(" 0 AS ORDERSUPPLIER_ID, ");
			sql.AppendLine(" SOE.FUNITID AS ORDERUNITID_ID, ");
			sql.AppendLine(" SOE.FQTY AS ORDERQTY, ");
			sql.AppendLine(" SOE.FPRIORITY AS ORDERPRIORITY, ");
			sql.AppendLine(" SOED.FDELIVERYDATE AS DELIVERYDATE, ");
			sql.AppendLine(" 0 AS PICKMTLQTY, ");
			sql.AppendLine(" 0 AS REPORTQTY, ");
			sql.AppendLine(" 0 AS INSTOCKQTY, ");
			sql.AppendLine(" 0 AS NOINSTOCKQTY, ");
			sql.AppendLine(" SO.FBILLNO AS BILLNO, ");
			sql.AppendLine(" SOE.FSEQ AS ORDERSEQ, ");
			sql.AppendLine(" SO.FID AS ORDERID, ");
			sql.AppendLine(" SOE.FENTRYID AS ORDERENTRYID, ");
			sql.AppendLine(" SOE.FBASEUNITID AS BASEUNITID_ID, ");
			sql.AppendLine(" SOE.FBASEUNITQTY AS BASEUNITQTY, ");
			sql.AppendLine(" SO.FSALEORGID AS ORDERORGID_ID ");
			sql.AppendLine(" FROM T_SAL_ORDER SO ");

			// 销售订单号
			if (!ListUtils.IsEmpty(queryOption.salBillNos))
			{
				// Bill numbers are strings, so they are bound as an nvarchar table; an empty list
				// adds no join and leaves bill numbers unfiltered.
				sql.AppendFormat(" INNER JOIN {0} SO1 ON SO.FBILLNO=SO1.FID ", StringUtils.GetSqlWithCardinality(queryOption.salBillNos.Distinct().Count(), "@SALBILLNOS", 3, true));
				parameters.Add(new SqlParam("@SALBILLNOS", KDDbType.udt_nvarchartable, queryOption.salBillNos.Distinct().ToArray()));				
			}
			
			// 客户
			if (!ListUtils.IsEmpty(queryOption.custIds))
			{
				sql.AppendFormat(" INNER JOIN {0} TT ON SO.FCUSTID=TT.FID ", StringUtils.GetSqlWithCardinality(queryOption.custIds.Distinct().Count(), "@CUSTIDS", 1, true));
				parameters.Add(new SqlParam("@CUSTIDS", KDDbType.udt_inttable, queryOption.custIds.Distinct().ToArray()));
			}
			
			// Header-level filter joins on SO come first; the entry-id filter must follow this
			// join because it references SOE.
			sql.AppendLine(" INNER JOIN T_SAL_ORDERENTRY SOE ON SO.FID=SOE.FID ");
			
			// 指定销售订单分录
			if (!ListUtils.IsEmpty(queryOption.salRangeEntryIds))
			{
				sql.AppendFormat(" INNER JOIN {0} SOE1 ON SOE.FENTRYID=SOE1.FID ", StringUtils.GetSqlWithCardinality(queryOption.salRangeEntryIds.Distinct().Count(), "@SALENTRYIDS", 1, true)).AppendLine();
				parameters.Add(new SqlParam("@SALENTRYIDS", KDDbType.udt_inttable, queryOption.salRangeEntryIds.Distinct().ToArray()));
			}
			
			// An inner join, so sales entries without a T_SAL_ORDERENTRY_D row drop out. It also
			// supplies FDELIVERYDATE for the SEQ ordering.
			sql.AppendLine(" INNER JOIN T_SAL_ORDERENTRY_D SOED ON SOE.FENTRYID=SOED.FENTRYID ");
			
			// 已审核
			// 未作废
			// 未关闭
			// 业务未关闭
			// 未冻结
			// 未终止
			sql.AppendLine(" WHERE SO.FDOCUMENTSTATUS ='C' AND SO.FCANCELSTATUS='A' AND  SO.FCLOSESTATUS ='A' AND SOE.FMRPCLOSESTATUS='A' AND SOE.FMRPFREEZESTATUS='A' AND SOE.FMRPTERMINATESTATUS='A' ");
			
			// 销售组织
			if (!queryOption.salOrgId.IsNullOrEmptyOrWhiteSpace())
			{
				// Splits the comma list, trims each part and keeps only parts that parse as long.
				// These ids are inlined as quoted literals rather than bound: "100, 200,abc"
				// becomes IN ('100','200').
				var saleOrgIds = queryOption.salOrgId.Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out long orgId));
				sql.AppendFormat(" AND SO.FSALEORGID IN ('{0}')", string.Join("','", saleOrgIds)).AppendLine();
			}
			
			// 销售订单起始范围
			if (!queryOption.salBillFrom.IsNullOrEmptyOrWhiteSpace())
			{
				// An inclusive bound compared as text, not as a number, so the order follows the
				// database's string ordering of bill numbers.
				sql.AppendLine(" AND SO.FBILLNO>=@SALBILLFROM");
				parameters.Add(new SqlParam("@SALBILLFROM", KDDbType.String, queryOption.salBillFrom));
			}
			
			//销售订单结束范围
			if (!queryOption.salBillTo.IsNullOrEmptyOrWhiteSpace())
			{
				// Inclusive upper bound; with only this set, every bill number up to it passes.
				sql.AppendLine(" AND SO.FBILLNO<=@SALBILLTO");
				parameters.Add(new SqlParam("@SALBILLTO", KDDbType.String, queryOption.salBillTo));
			}
			
			// Returns ExecuteDynamicObject's result directly; unlike the public methods, there is
			// no empty-list substitution here.
			return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql.ToString(), parameters.ToArray());
		}
		#endregion
	}
}
