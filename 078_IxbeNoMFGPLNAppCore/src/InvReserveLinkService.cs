/*
 * Reads stock and inventory details in bulk and returns each result as a plus-joined string. Four
 * lookups take reserve-link ids and join T_PLN_RESERVELINK to one demand entry table on
 * FINTDEMANDID and FINTDEMANDENTRYID. They map each link FID to organization, stock and stock
 * location. GetInvDateInfo does the same for string inventory ids from T_STK_INVENTORY, returning
 * produce date, expiry date, owner and MtoNo. Each query filters through a table-valued parameter
 * built from the distinct input ids, and ids with no matching row are absent from the result.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core
{
	public class InvReserveLinkService : IInvReserveLinkService
	{
		/// <summary>
		/// Reads sales order entries, where the value is FSTOCKORGID+FSOSTOCKID+FSOSTOCKLOCALID.
		/// For example, 100, 200 and 300 give "100+200+300". A null column becomes an empty part,
		/// because Convert.ToString returns an empty string for DBNull.
		/// </summary>
		public Dictionary<long, string> GetSalStockInfo(Context ctx, List<long> lisSalReserve)
		{
			Dictionary<long, string> dictionary = new Dictionary<long, string>();
			// The cardinality placeholder is sized from the distinct count, which matches the
			// distinct array bound to @FRESERVELINKID below.
			string sql = string.Format(" SELECT RL.FID, SALE.FSTOCKORGID, SALE.FSOSTOCKID, SALE.FSOSTOCKLOCALID\r\n                            FROM T_SAL_ORDERENTRY SALE \r\n                            INNER JOIN T_PLN_RESERVELINK RL ON SALE.FID = RL.FINTDEMANDID AND SALE.FENTRYID = RL.FINTDEMANDENTRYID\r\n                            INNER JOIN {0} B ON RL.FID = B.FID ", StringUtils.GetSqlWithCardinality(lisSalReserve.Distinct<long>().Count<long>(), "@FRESERVELINKID", 1, true));
			List<SqlParam> list = new List<SqlParam>();
			list.Add(new SqlParam("@FRESERVELINKID", KDDbType.udt_inttable, lisSalReserve.Distinct<long>().ToArray<long>()));
			DynamicObjectCollection dynamicObjectCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, list.ToArray());
			foreach (DynamicObject dynamicObject in dynamicObjectCollection)
			{
				string value = Convert.ToString(dynamicObject["FSTOCKORGID"]) + "+" + Convert.ToString(dynamicObject["FSOSTOCKID"]) + "+" + Convert.ToString(dynamicObject["FSOSTOCKLOCALID"]);
				// Dictionary.Add throws if the join returns the same link FID twice, so each
				// reserve link must match at most one entry row.
				dictionary.Add(Convert.ToInt64(dynamicObject["FID"]), value);
			}
			return dictionary;
		}

		/// <summary>
		/// Reads plan entries. The issue organization comes from the T_PLN_PLBOMENTRY_C row joined
		/// on FENTRYID, while stock and location come from the main entry row.
		/// </summary>
		public Dictionary<long, string> GetPlanStockInfo(Context ctx, List<long> lisPlanReserve)
		{
			Dictionary<long, string> dictionary = new Dictionary<long, string>();
			string sql = string.Format(" SELECT RL.FID, PLBOMC.FISSUEORGID, PLBOM.FSTOCKID, PLBOM.FSTOCKLOCID\r\n                            FROM T_PLN_PLBOMENTRY PLBOM \r\n                            INNER JOIN T_PLN_PLBOMENTRY_C PLBOMC ON PLBOM.FENTRYID = PLBOMC.FENTRYID \r\n                            INNER JOIN T_PLN_RESERVELINK RL ON PLBOM.FID = RL.FINTDEMANDID AND PLBOM.FENTRYID = RL.FINTDEMANDENTRYID \r\n                            INNER JOIN {0} B ON RL.FID = B.FID ", StringUtils.GetSqlWithCardinality(lisPlanReserve.Distinct<long>().Count<long>(), "@FRESERVELINKID", 1, true));
			List<SqlParam> list = new List<SqlParam>();
			list.Add(new SqlParam("@FRESERVELINKID", KDDbType.udt_inttable, lisPlanReserve.Distinct<long>().ToArray<long>()));
			DynamicObjectCollection dynamicObjectCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, list.ToArray());
			foreach (DynamicObject dynamicObject in dynamicObjectCollection)
			{
				string value = Convert.ToString(dynamicObject["FISSUEORGID"]) + "+" + Convert.ToString(dynamicObject["FSTOCKID"]) + "+" + Convert.ToString(dynamicObject["FSTOCKLOCID"]);
				dictionary.Add(Convert.ToInt64(dynamicObject["FID"]), value);
			}
			return dictionary;
		}

		/// <summary>
		/// Reads supply organization, stock and location from T_PRD_PPBOMENTRY_C alone, with the
		/// same key and string format as the other lookups.
		/// </summary>
		public Dictionary<long, string> GetPbomStockInfo(Context ctx, List<long> lisPbomReserve)
		{
			Dictionary<long, string> dictionary = new Dictionary<long, string>();
			string sql = string.Format(" SELECT RL.FID, PPBOMC.FSUPPLYORG, PPBOMC.FSTOCKID, PPBOMC.FSTOCKLOCID\r\n                            FROM T_PRD_PPBOMENTRY_C PPBOMC \r\n                            INNER JOIN T_PLN_RESERVELINK RL ON PPBOMC.FID = RL.FINTDEMANDID AND PPBOMC.FENTRYID = RL.FINTDEMANDENTRYID \r\n                            INNER JOIN {0} B ON RL.FID = B.FID ", StringUtils.GetSqlWithCardinality(lisPbomReserve.Distinct<long>().Count<long>(), "@FRESERVELINKID", 1, true));
			List<SqlParam> list = new List<SqlParam>();
			list.Add(new SqlParam("@FRESERVELINKID", KDDbType.udt_inttable, lisPbomReserve.Distinct<long>().ToArray<long>()));
			DynamicObjectCollection dynamicObjectCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, list.ToArray());
			foreach (DynamicObject dynamicObject in dynamicObjectCollection)
			{
				string value = Convert.ToString(dynamicObject["FSUPPLYORG"]) + "+" + Convert.ToString(dynamicObject["FSTOCKID"]) + "+" + Convert.ToString(dynamicObject["FSTOCKLOCID"]);
				dictionary.Add(Convert.ToInt64(dynamicObject["FID"]), value);
			}
			return dictionary;
		}

		/// <summary>
		/// Same shape as GetPbomStockInfo, but reading T_SUB_PPBOMENTRY_C.
		/// </summary>
		public Dictionary<long, string> GetSubPStockInfo(Context ctx, List<long> lisSubPReserve)
		{
			Dictionary<long, string> dictionary = new Dictionary<long, string>();
			string sql = string.Format(" SELECT RL.FID, SPBOMC.FSUPPLYORG, SPBOMC.FSTOCKID, SPBOMC.FSTOCKLOCID\r\n                            FROM T_SUB_PPBOMENTRY_C SPBOMC\r\n                            INNER JOIN T_PLN_RESERVELINK RL ON SPBOMC.FID = RL.FINTDEMANDID AND SPBOMC.FENTRYID = RL.FINTDEMANDENTRYID \r\n                            INNER JOIN {0} B ON RL.FID = B.FID ", StringUtils.GetSqlWithCardinality(lisSubPReserve.Distinct<long>().Count<long>(), "@FRESERVELINKID", 1, true));
			List<SqlParam> list = new List<SqlParam>();
			list.Add(new SqlParam("@FRESERVELINKID", KDDbType.udt_inttable, lisSubPReserve.Distinct<long>().ToArray<long>()));
			DynamicObjectCollection dynamicObjectCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, list.ToArray());
			foreach (DynamicObject dynamicObject in dynamicObjectCollection)
			{
				string value = Convert.ToString(dynamicObject["FSUPPLYORG"]) + "+" + Convert.ToString(dynamicObject["FSTOCKID"]) + "+" + Convert.ToString(dynamicObject["FSTOCKLOCID"]);
				dictionary.Add(Convert.ToInt64(dynamicObject["FID"]), value);
			}
			return dictionary;
		}

		/// <summary>
		/// Keys are string inventory ids, passed as a varchar table parameter. Dates are rendered
		/// by Convert.ToString in the current culture, and null dates give empty parts.
		/// </summary>
		public Dictionary<string, string> GetInvDateInfo(Context ctx, List<string> lisInvIds)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			string sql = string.Format(" SELECT INV.FID, INV.FPRODUCEDATE, INV.FEXPIRYDATE, INV.FOWNERID, INV.FMTONO\r\n                            FROM T_STK_INVENTORY INV\r\n                            INNER JOIN {0} B ON INV.FID = B.FID ", StringUtils.GetSqlWithCardinality(lisInvIds.Distinct<string>().Count<string>(), "@FINVID", 2, true));
			List<SqlParam> list = new List<SqlParam>();
			list.Add(new SqlParam("@FINVID", KDDbType.udt_varchartable, lisInvIds.Distinct<string>().ToArray<string>()));
			DynamicObjectCollection dynamicObjectCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, list.ToArray());
			foreach (DynamicObject dynamicObject in dynamicObjectCollection)
			{
				// The part order is fixed, so splitting on + yields produce date, expiry date,
				// owner and MtoNo in that order.
				string value = Convert.ToString(dynamicObject["FPRODUCEDATE"]) + "+" + Convert.ToString(dynamicObject["FEXPIRYDATE"]) + "+" + Convert.ToString(dynamicObject["FOWNERID"]) + "+" + Convert.ToString(dynamicObject["FMTONO"]);
				dictionary.Add(Convert.ToString(dynamicObject["FID"]), value);
			}
			return dictionary;
		}
	}
}
