/*
 * Implements IPurchaseNewService as standalone database helpers for purchasing: VMI and
 * payment-link checks, a check for linked stock bills, supplier and price write-back on
 * requisition entries, valid price list lookup, and id-to-master-id and currency-precision maps.
 * The methods shown keep no fields. Each one runs its own parameterized SQL through DBUtils with
 * the caller's Context. Id lists travel as udt_inttable parameters that fn_StrSplit expands into
 * rows, and the list length is written into the cardinality hints. Call order matters only inside
 * UpdateEntrySupplier, where the entry update has to come before the header total merge.
 */
namespace IxbeNo.SCM.App.Core
{
	using Kingdee.BOS;
	using Kingdee.BOS.App.Data;
	using Kingdee.BOS.Contracts;
	using Kingdee.BOS.Core.DynamicForm.PlugIn;
	using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
	using Kingdee.BOS.Core.Metadata;
	using Kingdee.BOS.Core.Metadata.ConvertElement;
	using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
	using Kingdee.BOS.DataEntity;
	using Kingdee.BOS.Orm.DataEntity;
	using Kingdee.BOS.Orm.Metadata.DataEntity;
	using IxbeNo.Core.BD;
	using IxbeNo.Core.MFG.Common;
	using IxbeNo.Core.MFG.EntityHelper;
	using IxbeNo.Core.SCM.PUR;
	using IxbeNo.SCM.Contracts;
	using Kingdee.BOS.App;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Text;
	using System.Data.Common;


	public partial class PurchaseNewService : IPurchaseNewService
	{
		/// <summary>

		/// 根据采购组织ID、物料主ID获取是否VMI业务

		/// </summary>

		/// <param name="ctx"></param>

		/// <param name="purOrgId"></param>

		/// <param name="materialMasterId">物料主ID</param>

		/// <returns></returns>

		public bool GetVmiIdentifyFromPurOrgMaterial(Context ctx, long purOrgId, long materialMasterId)

		{
			// Selects a constant 1 for each material record used by the purchasing org with this
			// master id whose purchase settings mark VMI business, so any match makes the scalar
			// 1.
			string strSql = @"select 1 from t_bd_material t
             inner join t_bd_materialpurchase tp on t.fmaterialid=tp.fmaterialid  
             where t.fuseorgid=@useorgid and t.fmasterid=@masterid and tp.fisvmibusiness='1'";

			KDDbType dbType = KDDbType.Int64;

			SqlParam para1 = new SqlParam("@useorgid", dbType, purOrgId);

			SqlParam para2 = new SqlParam("@masterid", dbType, materialMasterId);

			// ExecuteScalar falls back to the default 0 when no row comes back. Only an existing
			// match yields true; for example, a material not assigned to purOrgId gives 0 and
			// false.
			if (1 == DBUtils.ExecuteScalar<int>(ctx, strSql, 0, new[] { para1, para2 }))

			{

				return true;

			}

			return false;

		}


		/// <summary>

		/// 判断是否有反写付款关系

		/// </summary>

		/// <param name="ctx"></param>

		/// <param name="orderId"></param>

		/// <param name="payBillEntryid"></param>

		/// <returns></returns>

		public bool HasRelatePayBill(Context ctx, long orderId, long payBillEntryid)

		{
			// Links the order's association rows to the payment bill entry and its header, and
			// counts only payment bills whose cancel status is 'A'.
			string strSql = @" select 1 from  T_AP_ASSPURCHASEORDER a
                             inner join T_AP_PAYBILLENTRY b on a.fentryid=b.fentryid
                             inner join T_AP_PAYBILL c on b.fid=c.fid 
                             where  a.fassbillid=@orderId and a.fentryid=@payBillEntryid and c.Fcancelstatus='A' ";

			KDDbType dbType = KDDbType.Int64;

			SqlParam para1 = new SqlParam("@orderId", dbType, orderId);

			SqlParam para2 = new SqlParam("@payBillEntryid", dbType, payBillEntryid);

			// The same fallback applies here: no matching row gives the default 0 and false.
			if (1 == DBUtils.ExecuteScalar<int>(ctx, strSql, 0, new[] { para1, para2 }))

			{

				return true;

			}

			return false;

		}


		/// <summary>

		/// 检查是否有关联外部接口的出入库单

		/// </summary>

		/// <param name="ctx"></param>

		/// <param name="inStockFId">检查的目标单内码</param>

		/// <returns></returns>

		public bool CheckHasRelateInnerBill(Context ctx, long inStockFId)

		{
			// inStockFId is a long, so formatting it into the text yields a plain number. Four
			// branches check inbound, sales outbound, transfer-out and transfer-in entries whose
			// link rows name this bill as the source with table T_STK_INSTOCKENTRY, and whose
			// finance or header row has FISGENFORIOS set to '1'.
			string sql = string.Format(@"select 1 from t_stk_instockentry_lk lk 
                            inner join t_stk_instockentry e on lk.fentryid=e.fentryid
                            inner join t_stk_instockfin fin on e.fid=fin.fid
                            where lk.fsbillid={0} and fin.FISGENFORIOS='1' and lk.fstablename='T_STK_INSTOCKENTRY' 
                            Union all 
                            select 1 from t_sal_outstockentry_lk lk 
                            inner join t_sal_outstockentry e on lk.fentryid=e.fentryid
                            inner join t_sal_outstockfin fin on e.fid=fin.fid
                            where lk.fsbillid={0}  and fin.FISGENFORIOS='1' and lk.fstablename='T_STK_INSTOCKENTRY' 
                            Union all 
                            select 1 from T_STK_STKTRANSFEROUTENTRY_LK lk 
                            inner join T_STK_STKTRANSFEROUTENTRY e on lk.fentryid=e.fentryid
                            inner join T_STK_STKTRANSFEROUT h on e.fid=h.fid
                            where lk.fsbillid={0}  and  h.FISGENFORIOS='1' and lk.fstablename='T_STK_INSTOCKENTRY' 
                            Union all 
                            select 1 from T_STK_STKTRANSFERINENTRY_LK lk 
                            inner join T_STK_STKTRANSFERINENTRY e on lk.fentryid=e.fentryid
                            inner join T_STK_STKTRANSFERIN h on e.fid=h.fid
                            where lk.fsbillid={0}  and h.FISGENFORIOS='1' and lk.fstablename='T_STK_INSTOCKENTRY' 
                            ", inStockFId);

			int num = DBUtils.ExecuteScalar<int>(ctx, sql, 0, new SqlParam[0]);

			// The scalar is the first row's value, so any matching branch gives 1 and no match
			// gives the default 0.
			return num == 1;

		}


		/// <summary>

		/// 更新选中分录行的供应商数据,主要涉及采购申请单

		/// </summary>

		/// <param name="ctx"></param>

		/// <param name="entryIdList">行ID</param>

		/// <param name="selectedSupplier">选中的供应商行数据</param>

		/// <param name="purchaseOrgId">采购组织Id</param>

		/// <returns>成功返回true；否则返回false</returns>

		public bool UpdateEntrySupplier(Context ctx, StringBuilder entryIdList, DynamicObject selectedSupplier, long purchaseOrgId)
		{

			// The supplier id comes from the selected price row; its record may belong to another
			// organization than purchaseOrgId.
			long supplierId = Convert.ToInt64(selectedSupplier["SupplierID_Id"]); //供应商ID



			// 检查基础资料是否全局共享

			bool isShare = CommonService.IsBaseDataShare(ctx, "BD_Supplier");
			List<SqlParam> pars = new List<SqlParam>();

			long supplierFID = 0;

			// When supplier data is globally shared, one record serves every org, so the selected
			// id is used as is.
			if (isShare)

			{

				//供应商基础资料全局共享,便可以共享使用.

				supplierFID = supplierId;

			}

			else

			{

				// 单据行上的供应商需与当前组织一致，否则就不会更改其ID

				string sqlSupplier = @"select a.fsupplierid from t_bd_supplier a left join t_bd_supplier b on b.fmasterid = a.fmasterid where b.fsupplierid = @fsupplierid and a.fuseorgid = @fuseorgid";

				// Finds the supplier record that shares the selected supplier's master id and is
				// used by purchaseOrgId. The same pars list is cleared and reused for the update
				// below.
				pars.Add(new SqlParam("@fsupplierid", KDDbType.Int64, supplierId));

				pars.Add(new SqlParam("@fuseorgid", KDDbType.Int64, purchaseOrgId));

				// With no such record ExecuteScalar returns null, and Convert.ToInt64(null) gives
				// 0. The next check then returns false before any entry is touched.
				supplierFID = Convert.ToInt64(DBUtils.ExecuteScalar<object>(ctx, sqlSupplier, null, pars.ToArray()));

			}
			if (supplierFID == 0)
			{
				return false;
			}

			// ToQty is the upper bound of the price list quantity band. Together with the unit id
			// it limits which rows the update changes.
			decimal fpriceunitqty = Convert.ToDecimal(selectedSupplier["ToQty"]); ; //价目表数量

			int fpriceunitid = Convert.ToInt32(selectedSupplier["UnitID_Id"]);	//价目表单位ID

			// strAry only supplies the count for the cardinality hints; for example, "101,102,105"
			// gives 3.
			string[] strAry = entryIdList.ToString().Split(new char[] { ',' }).ToArray();

			pars.Clear();

			pars.Add(new SqlParam("@supplierId", KDDbType.Int64, supplierFID));

			pars.Add(new SqlParam("@price", KDDbType.Decimal, Convert.ToDecimal(selectedSupplier["Price"]))); //价目表无税单价

			pars.Add(new SqlParam("@taxrate", KDDbType.Decimal, Convert.ToDecimal(selectedSupplier["TaxRate"]))); //价目表税率

			pars.Add(new SqlParam("@taxprice", KDDbType.Decimal, Convert.ToDecimal(selectedSupplier["TaxPrice"]))); //价目表含税单价

			pars.Add(new SqlParam("@fentryid", KDDbType.Decimal, Convert.ToInt32(selectedSupplier["FID"])));  // 请购申请价目表

			// The comma-separated entry ids are bound as a table parameter, which fn_StrSplit
			// turns back into rows with an FID column.
			pars.Add(new SqlParam("@FID", KDDbType.udt_inttable, entryIdList.ToString().Split(',').ToArray()));

			StringBuilder updateEntrysql = new StringBuilder();

			updateEntrysql.AppendLine(" update t_pur_reqentry set ");
			// 建议供应商ID，供应商报价，税率，含税报价，请购申请价目表更新
			updateEntrysql.AppendLine(" fsuggestsupplierid=@supplierId,");

			// Both amounts use each row's own fpriceunitqty. For example, a row of 10 units with
			// tax price 11.3 and price 10 gets freqamount 113 and famount 100.
			updateEntrysql.AppendLine(" fevaluateprice=@price,");

			updateEntrysql.AppendLine(" ftaxrate=@taxrate,");

			updateEntrysql.AppendLine(" ftaxprice=@taxprice,");

			//行金额=含税单价*计价数量
			updateEntrysql.AppendLine(" freqamount=@taxprice * fpriceunitqty,");

			//无税的
			updateEntrysql.AppendLine(" famount=@price * fpriceunitqty,");
			// The price list link takes the value read from selectedSupplier "FID", bound as
			// @fentryid.
			updateEntrysql.AppendLine(" FPRICELISTENTRY=@fentryid");
			updateEntrysql.AppendLine(string.Format(" where exists (select /*+ cardinality(b {0})*/1 from TABLE(fn_StrSplit(@FID,',',1)) b where b.FID = fentryid) and", strAry.Length));

			// A row changes only when its pricing quantity does not exceed ToQty, and a ToQty of 0
			// means no upper bound. For example, with ToQty 100 a row of 80 is updated but a row
			// of 120 is skipped.
			updateEntrysql.AppendLine(string.Format(" (fpriceunitqty<={0} or {0}=0) and", fpriceunitqty));

			// Rows priced in another unit keep their old supplier and prices.
			updateEntrysql.AppendLine(string.Format(" fpriceunitid = {0} ;", fpriceunitid));


			#region 更新表头的总金额
			// Each requisition header with at least one listed entry gets ftotalamount re-summed
			// from the freqamount of all its entries, including entries the update skipped.
			string sqlUpdatemonery = string.Format(@"MERGE INTO T_PUR_Requisition TS USING(SELECT T1.fid,sum(T1.freqamount) as totalamount FROM t_pur_reqentry T1 
                                          where EXISTS (select 1 from t_pur_reqentry t2 where t2.fid = t1.fid and 
                                          exists (select /*+ cardinality(b {0})*/1 from TABLE(fn_StrSplit(@FID,',',1)) b where b.FID = fentryid)) group by T1.fid) TD ON (TD.fid=TS.fid) 
                                          WHEN MATCHED THEN UPDATE SET TS.ftotalamount=totalamount", strAry.Length);
			#endregion
			// The entry update has to run before the merge, or the header totals would be summed
			// from the old amounts. rowNum counts only the updated entry rows.
			int rowNum = DBUtils.Execute(ctx, updateEntrysql.ToString(), pars);
			// The merge gets its own parameter carrying only the split id array, since it uses no
			// other placeholder.
			SqlParam timespar = new SqlParam("@FID", KDDbType.udt_inttable, strAry);
			DBUtils.Execute(ctx, sqlUpdatemonery, timespar);
			// True means at least one entry passed all filters; the merge's row count is not
			// checked.
			return rowNum > 0;
		}

		/// <summary>

		/// 检索价目表价格类型

		/// </summary>

		/// <param name="ctx"></param>

		/// <param name="purchaseOrgId">采购组织ID</param>

		/// <param name="lstMaterialIds">物料ID列表</param>

		/// <param name="lstCurrencyId">币种ID列表</param>

		/// <param name="lstUnitId">单位ID列表</param>

		/// <returns></returns>

		public DynamicObjectCollection GetPriceCategoryList(Context ctx, long purchaseOrgId, List<long> lstMaterialIds, List<long> lstCurrencyId,List<long> lstUnitId)
		{

			ITimeService timeService = ServiceHelper.GetService<ITimeService>();

			DateTime date = timeService.GetSystemDateTime(ctx);
			// The server date is cut to midnight and written as an ODBC timestamp literal. Entries
			// that become effective today are included, and entries that expire today are excluded
			// by the strict less-than below.
			string systemdate = "{ts '" + date.ToString("yyyy-MM-dd") + " 00:00:00'}";

			// 检查基础资料是否全局共享
			bool isShare = CommonService.IsBaseDataShare(ctx, "BD_Supplier");

			string sqlAnd = string.Empty;
			// The extra filter applies only to the second branch, whose supplier is resolved per
			// use org.
			if (!isShare)
			{
				//供应商基础资料未全局共享，发布的价目表只取采购组织使用的供应商
				sqlAnd = string.Format(" AND T4.FUSEORGID = {0} ", purchaseOrgId);
			}

			// The first branch takes price lists created by the purchase org, with the supplier
			// from the header. The second takes price lists issued to the org and maps the
			// header's supplier master id to T_BD_SUPPLIER records. Both require audited 'C', not
			// forbidden, row audited, not disabled, a nonzero supplier, a listed currency, and
			// today within the effective window. Materials are matched through their master id.
			string sqlSelect = string.Format(@"
                            SELECT T1.FID,T1.FSUPPLIERID AS FSUPPLIERID,T1.FCURRENCYID AS FCURRENCYID,T0.FUNITID AS FUNITID,
                                   T0.FFROMQTY AS FFROMQTY,T0.FTOQTY AS FTOQTY,T0.FPRICE AS FPRICE,T0.FTAXRATE AS FTAXRATE,T0.FTAXPRICE AS FTAXPRICE,T0.FAUXPROPID,T0.FMaterialId
                            FROM T_PUR_PRICELISTENTRY T0  
                            LEFT JOIN T_BD_MATERIAL TT1 ON T0.FMMASTERID = TT1.FMASTERID 
                            INNER JOIN T_PUR_PRICELIST T1 ON  (T0.FID = T1.FID )  
                            INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))tmp) T2 ON TT1.FMATERIALID = T2.FID
                            INNER JOIN (select /*+ cardinality(tmp2 {1})*/fid from TABLE(fn_StrSplit(@FUNITID, ',', 1)) tmp2) T5 ON T0.FUNITID = T5.FID
                            WHERE T1.FDOCUMENTSTATUS = 'C'  AND T1.FFORBIDSTATUS = 'A' AND T0.FROWAUDITSTATUS='A' AND T0.FDISABLESTATUS='B' 
                            AND T1.FCREATEORGID = {2}
                            AND T1.FSUPPLIERID != 0 AND T1.FCurrencyId IN ({3})    AND {4}>=T0.FEFFECTIVEDATE AND {4}< T0.FEXPIRYDATE  
                            UNION ALL
                            SELECT T1.FID,T4.FSUPPLIERID AS FSUPPLIERID,T1.FCURRENCYID AS FCURRENCYID,T0.FUNITID AS FUNITID,
                                   T0.FFROMQTY AS FFROMQTY,T0.FTOQTY AS FTOQTY,T0.FPRICE AS FPRICE,T0.FTAXRATE AS FTAXRATE,T0.FTAXPRICE AS FTAXPRICE,T0.FAUXPROPID,TT1.FMaterialId
                            FROM T_PUR_PRICELISTENTRY T0  
                            LEFT JOIN T_BD_MATERIAL TT1 ON T0.FMMASTERID = TT1.FMASTERID 
                            INNER JOIN T_PUR_PRICELIST T1 ON  (T0.FID = T1.FID )  
                            INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))tmp) T2 ON TT1.FMATERIALID = T2.FID
                            LEFT JOIN T_PUR_PRICELIST_ISSUE T3 ON (T0.FID = T3.FID)
                            LEFT JOIN T_BD_SUPPLIER T4 ON T1.FSUPPLIERMASTERID = T4.FMASTERID
                            INNER JOIN (select /*+ cardinality(tmp2 {1})*/fid from TABLE(fn_StrSplit(@FUNITID, ',', 1)) tmp2) T5 ON T0.FUNITID = T5.FID
                            WHERE T1.FDOCUMENTSTATUS = 'C'  AND T1.FFORBIDSTATUS = 'A' AND T0.FROWAUDITSTATUS='A' AND T0.FDISABLESTATUS='B' 
                            AND T3.FISSUEORGID = {2} 
                            AND T1.FSUPPLIERID != 0 AND T1.FCurrencyId IN ({3}) {5} AND {4}>=T0.FEFFECTIVEDATE AND {4}< T0.FEXPIRYDATE   ",
			lstMaterialIds.Count, lstUnitId.Distinct().Count(), purchaseOrgId, string.Join(",", lstCurrencyId), systemdate, sqlAnd);

			List<SqlParam> pars = new List<SqlParam>();

			pars.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstMaterialIds.ToArray()));

			// Unit ids are deduplicated here and in the hint count, so the hint matches the rows
			// fn_StrSplit returns.
			pars.Add(new SqlParam("@FUNITID", KDDbType.udt_inttable, lstUnitId.Distinct().ToArray()));

			// Rows come back as dynamic objects whose property names follow the column aliases,
			// one list mixing both branches.
			return DBUtils.ExecuteDynamicObject(ctx, sqlSelect, null, null, CommandType.Text, pars.ToArray());

		}

		/// <summary>

		/// 取物料和供应商的主ID：两大类基础资料行上的字段都得更新成主ID

		/// </summary>

		/// <param name="ctx"></param>
		/// <param name="baseDataType"></param>
		/// <param name="ids"></param>

		/// <returns></returns>

		public Dictionary<long, long> GetMasterIds(Context ctx, string baseDataType, List<long> ids)
		{
			Dictionary<long, long> result = new Dictionary<long, long>();

			string strSql = string.Empty;

			// idCount only feeds the cardinality hint; a null list counts as 0.
			int idCount = ids == null ? 0 : ids.Count;

			// The type is compared upper-cased, so "material" also matches. Any other type leaves
			// strSql empty.
			if (baseDataType.ToUpper() == "MATERIAL")
			{
				strSql = string.Format(@"SELECT t.fMATERIALid as fid,t.fmasterid as fmasterid 
                           from t_bd_material t
                           INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp) b ON t.FMATERIALID = b.FID", idCount);
			}
			else if (baseDataType.ToUpper() == "SUPPLIER")
			{
				strSql = string.Format(@"SELECT t.fSUPPLIERid as fid,t.fmasterid as fmasterid 
                           from t_bd_supplier t
                           INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp) b ON t.fSUPPLIERid = b.FID", idCount);
			}

			// An unknown type, a null list or an empty list skips the query and returns an empty
			// dictionary.
			if (strSql.Length > 0 && ids != null && ids.Count > 0)
			{
				List<SqlParam> pars = new List<SqlParam> { new SqlParam("@FID", KDDbType.udt_inttable, ids.ToArray()) };

				using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, pars))
				{
					while (reader.Read())
					{
						long fid = Convert.ToInt64(reader["fid"]);

						// Ids that appear more than once in the result keep the master id read
						// first. Ids with no record get no key, so callers must check before
						// indexing.
						if (!result.ContainsKey(fid))
						{
							result.Add(fid, Convert.ToInt64(reader["fmasterid"]));
						}
					}
				}
			}

			return result;
		}

		/// <summary>

		/// 取币种的精度

		/// </summary>

		/// <param name="ctx"></param>

		/// <param name="currencyIds"></param>

		/// <returns></returns>

		public Dictionary<long, int> GetCurrAmountDigit(Context ctx, List<long> currencyIds)
		{
			Dictionary<long, int> result = new Dictionary<long, int>();

			string strSql = string.Format(@"SELECT FCURRENCYID,FAMOUNTDIGITS FROM T_BD_CURRENCY a 
                                            INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp) b ON a.FCURRENCYID = b.FID ", currencyIds == null ? 0 : currencyIds.Count);

			// A null or empty list returns an empty dictionary without querying.
			if (currencyIds != null && currencyIds.Count > 0)
			{
				List<SqlParam> pars = new List<SqlParam> { new SqlParam("@FID", KDDbType.udt_inttable, currencyIds.ToArray()) };

				using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, pars))
				{
					while (reader.Read())
					{
						// Currencies missing from T_BD_CURRENCY get no key, so callers must check
						// with ContainsKey or TryGetValue.
						long id = Convert.ToInt64(reader["FCURRENCYID"]);

						if (!result.ContainsKey(id))
						{
							// FAMOUNTDIGITS is stored as the currency's amount precision; repeated
							// ids keep the first value read.
							result.Add(id, Convert.ToInt32(reader["FAMOUNTDIGITS"]));
						}
					}
				}
			}

			return result;
		}
		/// <summary>
		/// 获取对应的微信公众号信息
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="WXPublicAcc"></param>
		/// <returns></returns>
		public DynamicObjectCollection GetWXPublicAcc(Context ctx, long WXPublicAcc)
		{
			StringBuilder sqlBuilder = new StringBuilder();
			// Reads FAGENTNAME and FAGENTID of the T_BAS_WXOFFICIALAGENT rows whose FID equals the
			// given id.
			sqlBuilder.AppendLine("SELECT FAGENTNAME,FAGENTID");
			sqlBuilder.AppendLine("FROM T_BAS_WXOFFICIALAGENT");
			sqlBuilder.AppendLine("WHERE FID = @WXPUBLICACC");
			SqlParam paramWXPublicAcc = new SqlParam("@WXPUBLICACC", KDDbType.Int64, WXPublicAcc);
			return DBUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString(), null, null, CommandType.Text, new SqlParam[] { paramWXPublicAcc });
		}

	}
}
