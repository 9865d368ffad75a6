/*
 * Reads supplier-related data from the Kingdee database for the supply-chain portal through the
 * platform's DBUtils helpers. Every method is stateless: it builds one fixed SQL statement, binds
 * typed SqlParam values, runs it against the caller's Context and maps the rows into longs,
 * strings, a price summary or a DynamicObjectCollection. The queries cover user-to-supplier links,
 * supplier ids by master id, default tax rate, supplier numbers for a purchaser, quote existence,
 * confirm-status checks, and detail rows for confirming purchase orders, order changes and receive
 * bills. No call order is required between methods.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 供应商服务
    /// </summary>
    public class SupplierService : ISupplierService
    {
        [Obsolete("wrong")]
        public long GetSupplierIdByUserId(Context ctx, long userId)
        {
            // Reads T_scp_userdata by user id; ExecuteScalar takes the first column of the first
            // row and falls back to default(long), so a user without a row yields 0.
            var sql = @"SELECT fsupplierid FROM T_scp_userdata where fuserid=@userId";
            SqlParam db1 = new SqlParam("@userId", KDDbType.Int64, userId);
            return DBUtils.ExecuteScalar<long>(ctx, sql, default(long),db1);
        }

        /// <summary>
        /// Summarises past purchase-order prices for one material: the rows kept are those with the
        /// given purchasing org, material and settlement currency, cancel status 'A', document
        /// status 'C' and a positive price.
        /// </summary>
        public POHistoryPriceResultsPackage GetPOHistoryPriceResults(Context ctx, POHistoryPriceArgsPackage argPackage)
        {
            // A null package or a null current row returns null instead of an empty package, so
            // callers must handle both outcomes.
            if (argPackage == null || argPackage.CurrentRowArg == null) return null;
            #region sql
            // row_number numbers the matches newest date first, with ties broken by the lower tax
            // price, and the outer filter keeps NUM 1 through TakePriceResultCount; that count is
            // formatted into the text, so a count of 0 returns no rows.
            string strSQL = string.Format(
                                    @"select XX.FBILLNO,XX.FDATE,XX.FSUPPLIERID,
                                XX.FSETTLEMODEID,XX.FPAYCONDITIONID,
                                XX.FPRICEUNITID,XX.FPRICEUNITQTY,XX.FPRICE,XX.FTAXPRICE
                           from (
                                SELECT T.FBILLNO,T.FDATE,T.FSUPPLIERID,
                                TF.FSETTLEMODEID,TF.FPAYCONDITIONID,
                                TRF.FPRICEUNITID,TRF.FPRICEUNITQTY,TRF.FPRICE,TRF.FTAXPRICE,
                                row_number() over(ORDER BY T.FDATE DESC,FTAXPRICE ASC ) AS NUM
                                FROM T_PUR_POORDERENTRY TR
                                INNER JOIN T_PUR_POORDERENTRY_F TRF ON TRF.FENTRYID=TR.FENTRYID
                                INNER JOIN T_PUR_POORDER T ON T.FID=TR.FID
                                INNER JOIN T_PUR_POORDERFIN TF ON TF.FID=T.FID
                                WHERE T.FCANCELSTATUS='A'  AND T.FDOCUMENTSTATUS='C' AND T.FPURCHASEORGID=@PURCHASEORGID 
                                AND TR.FMATERIALID=@MATERIALID AND TF.FSETTLECURRID=@SETTLECURRID AND TRF.FPRICE>0 
                           )XX WHERE NUM BETWEEN 1 AND {0} ", argPackage.TakePriceResultCount);
            #endregion
            var tmp = new List<SqlParam>{
                    new SqlParam("@PURCHASEORGID", KDDbType.Int64, argPackage.PurchaseOrgId),
                    new SqlParam("@MATERIALID", KDDbType.Int64, argPackage.CurrentRowArg.MaterialId),
                    new SqlParam("@SETTLECURRID", KDDbType.Int64, argPackage.CurrentRowArg.CurrencyId)
                };
            // Results holds one entry per row read; the summary prices stay at their defaults when
            // nothing matches.
            var result = new POHistoryPriceResultsPackage();
            // Running sum of tax prices, used only to compute the average after the loop.
            decimal counter = 0;
            using (var reader = DBUtils.ExecuteReader(ctx, strSQL, tmp))
            {
                POHistoryPriceResults img;
                while (reader.Read())
                {
                    img = new POHistoryPriceResults();
                    img.POBillNo = Convert.ToString(reader["FBILLNO"]);
                    img.Date = Convert.ToDateTime(reader["FDATE"]);
                    img.SupplierId = Convert.ToInt64(reader["FSUPPLIERID"]);
                    img.SettleModeId = Convert.ToInt64(reader["FSETTLEMODEID"]);
                    img.PayConditionId = Convert.ToInt64(reader["FPAYCONDITIONID"]);
                    img.UnitId = Convert.ToInt64(reader["FPRICEUNITID"]);
                    img.Qty = Convert.ToDecimal(reader["FPRICEUNITQTY"]);
                    img.Price = Convert.ToDecimal(reader["FPRICE"]);
                    img.TaxPrice = Convert.ToDecimal(reader["FTAXPRICE"]);
                    result.Results.Add(img);
                    counter += img.TaxPrice;
                }
            }
            if (result.Results.Count > 0)
            {
                // Example: tax prices 10, 12 and 14 give a counter of 36 and an average of 36 / 3
                // = 12, a maximum of 14 and a minimum of 10; the guard above keeps the division
                // from seeing a count of 0.
                result.AveragePrice = counter / result.Results.Count;
                // LatestPrice is the tax price of whichever row the reader returned first.
                result.LatestPrice = result.Results.FirstOrDefault().TaxPrice;
                result.MaxPrice = result.Results.Select(p => p.TaxPrice).Max();
                result.MinPrice = result.Results.Select(p => p.TaxPrice).Min();
            }
            return result;
        }

        /// <summary>
        /// Runs the same T_scp_userdata lookup as GetSupplierIdByUserId and returns 0 when the user
        /// has no row.
        /// </summary>
        public long GetSupplierMasterIdByUserId(Context ctx, long userId)
        {
            var sql = @"SELECT fsupplierid FROM T_scp_userdata where fuserid=@userId";
            SqlParam db1 = new SqlParam("@userId", KDDbType.Int64, userId);
            return DBUtils.ExecuteScalar<long>(ctx, sql, default(long), db1);
        }

        /// <summary>
        /// Finds the supplier's tax rate by joining its finance record to T_BD_TAXRATE through
        /// FTAXRATEID.
        /// </summary>
        public decimal  GetSupplierDefaultTeaRate(Context ctx, long supplierId)
        {
            var sql = @"SELECT A.FTAXRATE FROM T_BD_TAXRATE A INNER JOIN T_BD_SUPPLIERFINANCE B ON A.FID=B.FTAXRATEID 
                            WHERE B.FSUPPLIERID=@supplierId";
            SqlParam p = new SqlParam("@supplierId", KDDbType.Int64, supplierId);
            // Returns 0 when the supplier has no finance row or no matching tax rate, so 0 cannot
            // be told apart from a real zero rate.
            return DBUtils.ExecuteScalar<decimal>(ctx, sql, 0,p);
        }

        /// <summary>
        /// Resolves one supplier id for a master id inside a single use organisation, returning 0
        /// when none exists.
        /// </summary>
        public long GetSupplierIdByMasterId(Context ctx, long useorgid,long masterId)
        {
            var sql = @"SELECT fsupplierid FROM T_BD_SUPPLIER where fuseorgid=@useorgid and fmasterid=@masterId";
            SqlParam db0 = new SqlParam("@useorgid", KDDbType.Int64, useorgid);
            SqlParam db1 = new SqlParam("@masterId", KDDbType.Int64, masterId);
            return DBUtils.ExecuteScalar<long>(ctx, sql, default(long), db0,db1);
        }

        /// <summary>
        /// Returns every supplier id sharing the master id across all use organisations; the list
        /// is empty when none match.
        /// </summary>
        public List<long> GetSupplierIdsByMasterId(Context ctx, long masterId)
        {
            var result = new List<long>();
            var parameters = new List<SqlParam>();
            var sql = @"SELECT fsupplierid FROM T_BD_SUPPLIER where fmasterid=@masterId";
            parameters.Add(new SqlParam("@masterId", KDDbType.Int64, masterId));
            using (var reader = DBUtils.ExecuteReader(ctx, sql, parameters))
            {
                while (reader.Read())
                {
                    result.Add(Convert.ToInt64(reader["FSUPPLIERID"]));
                }
            }
            return result;
        }

        /// <summary>
        /// 获取当前采购员的所有供应商Id列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户本地id</param>
        /// <returns>当前采购员的所有供应商Id列表</returns>
        public List<long> GetSupplierIdsOfCurrentPurchaser(Context ctx, long userId)
        {
            // The query links supplier base → operator entry (type 'CGY', FISUSE '1') → staff →
            // user through the staff's person id and user type '1', filtered by the given user id.
            var result = new List<long>();
            var parameters = new List<SqlParam>();

            var sql = @"SELECT t0.FSUPPLIERID
                           FROM t_BD_SupplierBase t0 
                           join T_BD_OPERATORENTRY t1 ON t0.FSTAFFID = t1.FENTRYID  and t1.FOPERATORTYPE = 'CGY' and t1.FISUSE='1' 
                           join T_BD_STAFF t2 on t1.FSTAFFID=t2.FSTAFFID
                           JOIN T_SEC_USER t3 on t2.FPERSONID = t3.FLINKOBJECT  and t3.ftype='1'
                           WHERE  t3.FUSERID = @UserId ";
            parameters.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            using (var reader = DBUtils.ExecuteReader(ctx, sql, parameters))
            {
                while (reader.Read())
                {
                    // No DISTINCT is applied, so a supplier appears once per matching join row.
                    result.Add(Convert.ToInt64(reader["FSUPPLIERID"]));
                }
            }
            return result;
        }
        /// <summary>
        /// 获取当前采购员的所有供应商Id列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户id</param>
        /// <returns>当前采购员的所有供应商Id列表</returns>
        public List<string> GetSupplierbNumsOfCurrentPurchaser(Context ctx, long userId)
        {
            // Same join chain as GetSupplierIdsOfCurrentPurchaser, with t_BD_Supplier added to
            // read the supplier number instead of the id.
            var result = new List<string>();
            var parameters = new List<SqlParam>();

            var sql = @"SELECT ts.fnumber
                           FROM t_BD_SupplierBase t0 
                           join t_BD_Supplier ts on t0.FSUPPLIERID=ts.FSUPPLIERID
                           join T_BD_OPERATORENTRY t1 ON t0.FSTAFFID = t1.FENTRYID  and t1.FOPERATORTYPE = 'CGY' and t1.FISUSE='1' 
                           join T_BD_STAFF t2 on t1.FSTAFFID=t2.FSTAFFID
                           JOIN T_SEC_USER t3 on t2.FPERSONID = t3.FLINKOBJECT  and t3.ftype='1'
                           WHERE  t3.FUSERID = @UserId ";
            parameters.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            using (var reader = DBUtils.ExecuteReader(ctx, sql, parameters))
            {
                while (reader.Read())
                {
                    // Each number is wrapped in single quotes, so "S01" is stored as "'S01'";
                    // callers receive quoted strings, not raw numbers.
                    result.Add("'" + Convert.ToString(reader["fnumber"]) + "'");
                }
            }
            return result;
        }

        /// <summary>
        /// 判断是否推送报价单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inquiryBillId"></param>
        /// <returns>true已推送 false未推送</returns>
        public bool IsPushQuoteBill(Context ctx,long supplierId, long inquiryBillId)
        {          
            // Looks for any quote bill of this supplier whose entry link row has the inquiry bill
            // id as its source bill id; the select returns the constant 1 per matching row.
            var strSql = @"select 1 from T_SVM_Quote th
                            inner join T_SVM_QUOTEENTRY te on th.FID=te.FID
                            inner join T_SVM_QUOTEENTRY_lk tel on tel.FENTRYID=te.FENTRYID
                            where th.FSUPPLIERID=@supplierId and tel.FSBILLID=@inquiryBillId";
            var para = new List<SqlParam>();
            para.Add(new SqlParam("@supplierId", KDDbType.Int64, supplierId));
            para.Add(new SqlParam("@inquiryBillId", KDDbType.Int64, inquiryBillId));
            // ExecuteScalar yields 1 when at least one link exists and the default 0 when none
            // does, so any number of matches reads as pushed.
            int isExist = DBUtils.ExecuteScalar<int>(ctx, strSql, 0, para.ToArray());
            return isExist == 1;
        }

        /// <summary>
        /// 查找已经处于确认状态的单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="parentFormId">单据标识</param>
        /// <param name="Id">单据Id</param>
        /// <returns>已经处于确认状态的单据编号</returns>
        public List<string> CheckConfirmStatus(Context ctx, string parentFormId, List<long> Id)
        {
            // Each returned bill number is wrapped in single quotes, like the supplier numbers
            // above.
            var results = new List<string>();
            var tmp = new List<SqlParam>();
            string sql = null;
            // The form id picks the table: purchase order, order change or receive bill, each
            // matched by exact string comparison.
            if (parentFormId == "SCP_PurchaseOrder")
            {
                sql = @"select p.FBillNo from T_PUR_POORDER p
                        INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) T ON T.FID = P.FID
                        where p.FConfirmStatus = 'B'";
                // The distinct ids are bound as one list parameter that fn_StrSplit expands into
                // rows joined on FID, so duplicate ids in the input do not duplicate output rows.
                tmp.Add(new SqlParam("@FID", KDDbType.Int64_3, Id.Distinct().ToArray()));
            }

            if (parentFormId == "SCP_POChange")
            {
                sql = @"select p.FBillNo from T_PUR_POCHANGE p
                        INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) T ON T.FID = P.FID
                        where p.FConfirmStatus = 'B'";
                tmp.Add(new SqlParam("@FID", KDDbType.Int64_3, Id.Distinct().ToArray()));
            }

            if (parentFormId == "SCP_ReceiveBill")
            {
                // For receive bills a row qualifies when its confirm status is 'B' or its document
                // status is anything other than 'C'.
                sql = @"select r.FBillNo from T_PUR_RECEIVE r
                        INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) T ON T.FID = r.FID
                        where r.FConfirmStatus = 'B' or r.FDOCUMENTSTATUS != 'C'";
                tmp.Add(new SqlParam("@FID", KDDbType.Int64_3, Id.Distinct().ToArray()));
            }

            using (var reader = DBUtils.ExecuteReader(ctx, sql, tmp))
            {
                while (reader.Read())
                {
                    results.Add("'" + Convert.ToString(reader["FBillNo"]) + "'");
                }
            }
            return results;
        }

        /// <summary>
        /// 获取采购订单供应商确认相关信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="Id">采购订单Id</param>
        /// <returns></returns>
        public DynamicObjectCollection GetPOOrderRelevantInfoForConfirm(Context ctx, List<long> Id)
        {
            // Returns one row per delivery-plan line of each requested order, because the plan
            // table is the deepest level joined.
            var sParams = new List<SqlParam>();

            // Order, entry, plan, material, supplier, unit and currency come from inner joins, so
            // a line missing any of these rows is left out; FSEQ appears twice under the aliases
            // FENTRYSEQ and FCHILDENTRYSEQ.
            string sql = @"SELECT P.FBILLNO, P.FDATE, PE.FSEQ as FENTRYSEQ, M.FMATERIALID, PE.FQTY, PEF.FTAXPRICE, 
                                  PD.FDETAILID, PD.FSEQ as FCHILDENTRYSEQ, PD.FDELIVERYDATE, PD.FPLANQTY, TBC.FSYSMBOL, p.FCONFIRMSTATUS,
                                  PD.FCONFIRMDELIDATE, PD.FCONFIRMDELIQTY, PD.FCONFIRMINFO, S.FSUPPLIERID, U.FUNITID, P.FID AS FBILLID
                           FROM T_PUR_POORDER P 
                           INNER JOIN T_PUR_POORDERENTRY PE ON PE.FID = P.FID
                           INNER JOIN T_PUR_POORDERENTRY_F PEF ON PEF.FENTRYID = PE.FENTRYID
                           INNER JOIN T_PUR_POENTRYDELIPLAN PD ON PD.FENTRYID  = PE.FENTRYID
                           INNER JOIN T_PUR_POORDERFIN PF ON PF.FID = P.FID
                           INNER JOIN T_BD_MATERIAL M ON M.FMATERIALID = PE.FMATERIALID
                           LEFT JOIN T_BD_MATERIAL_L ML ON ML.FMATERIALID = M.FMATERIALID AND ML.FLOCALEID = @LocaleID
                           INNER JOIN T_BD_SUPPLIER S ON S.FSUPPLIERID = P.FSUPPLIERID
                           LEFT JOIN T_BD_SUPPLIER_L SL ON SL.FSUPPLIERID = S.FSUPPLIERID AND SL.FLOCALEID = @LocaleID
                           INNER JOIN T_BD_UNIT U ON U.FUNITID = PE.FUNITID
                           LEFT JOIN T_BD_UNIT_L UL ON UL.FUNITID = U.FUNITID AND UL.FLOCALEID = @LocaleID
                           INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) T ON T.FID = P.FID
                           INNER JOIN T_BD_CURRENCY TBC ON pf.fsettlecurrid = TBC.FCURRENCYID
                           LEFT JOIN T_BD_CURRENCY_L TBCL ON pf.fsettlecurrid = TBCL.FCURRENCYID AND TBCL.FLOCALEID = @LocaleID";
                                                                               
            // The locale comes from the current user's context and is bound to every localized
            // left join.
            sParams.Add(new SqlParam("@LocaleID", KDDbType.Int64, ctx.UserLocale.LCID));
            sParams.Add(new SqlParam("@FID", KDDbType.Int64_3, Id.Distinct().ToArray()));
            // ExecuteDynamicObject returns the rows as a DynamicObjectCollection whose property
            // names follow the selected column aliases, such as FBILLID for P.FID.
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sParams.ToArray());
        }

        /// <summary>
        /// 获取采购变更单供应商确认相关信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="Id">采购变更Id</param>
        /// <returns></returns>
        public DynamicObjectCollection GetPOChangeRelevantInfoForConfirm(Context ctx, List<long> Id)
        {
            // Returns one row per delivery-plan line of each requested order change, with paired
            // columns for quantity, price, delivery date and planned quantity.
            var sParams = new List<SqlParam>();

            // The currency symbol comes from the original purchase order, reached by matching
            // PE.FOFBILLNO to the order's bill number and then its finance row; a change line
            // whose order number has no match is dropped by the inner join.
            string sql = @"SELECT P.FBILLNO, P.FDATE, PE.FSEQ as FENTRYSEQ ,M.FMATERIALID, PE.FOQTY, PE.FNQTY, U.FUNITID,
                                  PE.FOPRICE, PE.FNPRICE, PD.FDETAILID, PD.FSEQ as FCHILDENTRYSEQ, PD.FODELIVERYDATE, PD.FNDELIVERYDATE,
                                  PD.FOPLANQTY, PD.FNPLANQTY, PD.FCONFIRMDELIDATE, PD.FCONFIRMDELIQTY, PD.FCONFIRMINFO,
                                  P.FCONFIRMSTATUS, TBC.FSYSMBOL, S.FSUPPLIERID, P.FID AS FBILLID
                           FROM T_PUR_POCHANGE P
                           INNER JOIN T_PUR_POCHANGEENTRY PE ON PE.FID = P.FID
                           INNER JOIN T_PUR_POCHANGEENTRYDELIPLAN PD ON PD.FENTRYID = PE.FENTRYID
                           INNER JOIN T_PUR_POORDER PO ON PO.FBILLNO = PE.FOFBILLNO
                           INNER JOIN T_PUR_POORDERFIN PF ON PF.FID = PO.FID
                           INNER JOIN T_BD_MATERIAL M ON M.FMATERIALID = PE.FMATERIALID 
                           LEFT JOIN T_BD_MATERIAL_L ML ON ML.FMATERIALID = M.FMATERIALID AND ML.FLOCALEID = @LocaleID
                           INNER JOIN T_BD_SUPPLIER S ON S.FSUPPLIERID = P.FSUPPLIERID
                           LEFT JOIN T_BD_SUPPLIER_L SL ON SL.FSUPPLIERID = S.FSUPPLIERID AND SL.FLOCALEID = @LocaleID
                           INNER JOIN T_BD_UNIT U ON U.FUNITID = PE.FUNITID 
                           LEFT  JOIN T_BD_UNIT_L UL ON UL.FUNITID = U.FUNITID AND UL.FLOCALEID = @LocaleID 
                           INNER JOIN T_BD_CURRENCY TBC ON PF.FSETTLECURRID = TBC.FCURRENCYID 
                           LEFT JOIN T_BD_CURRENCY_L TBCL ON PF.FSETTLECURRID = TBCL.FCURRENCYID AND TBCL.FLOCALEID = @LocaleID
                           INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) T ON T.FID = P.FID";
            sParams.Add(new SqlParam("@LocaleID", KDDbType.Int64, ctx.UserLocale.LCID));
            // Ids are de-duplicated and expanded through fn_StrSplit in the same way as for
            // purchase orders.
            sParams.Add(new SqlParam("@FID", KDDbType.Int64_3, Id.Distinct().ToArray()));
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sParams.ToArray());
        }

        /// <summary>
        /// 获取采购应收确认相关信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="Id">采购应收单Id</param>
        /// <returns></returns>
        public DynamicObjectCollection GetReceiveBillRelevantInfoForConfirm(Context ctx, List<long> Id)
        {
            // Returns one row per receive entry of each requested receive bill, with FENTRYID
            // selected so callers can address individual entries.
            var sParams = new List<SqlParam>();

            // The confirm date, quantity and info come from the entry's T_PUR_RECEIVEENTRY_R row;
            // entries without that row, a finance row, material, supplier or unit are excluded by
            // the inner joins.
            string sql = @"SELECT R.FBILLNO, R.FDATE, RE.FENTRYID, RE.FSEQ as FENTRYSEQ, M.FMATERIALID, RE.FACTRECEIVEQTY,
                                  U.FUNITID, RER.FCONFIRMDELIDATE, RER.FCONFIRMDELIQTY, RER.FCONFIRMINFO, R.FCONFIRMSTATUS, S.FSUPPLIERID, R.FID AS FBILLID
                           FROM T_PUR_RECEIVE R
                           INNER JOIN T_PUR_RECEIVEENTRY RE ON RE.FID = R.FID
                           INNER JOIN T_PUR_RECEIVEENTRY_R RER ON RER.FENTRYID = RE.FENTRYID
                           INNER JOIN T_PUR_RECEIVEFIN RF ON RF.FID = R.FID
                           INNER JOIN T_BD_MATERIAL M ON M.FMATERIALID = RE.FMATERIALID 
                           LEFT JOIN T_BD_MATERIAL_L ML ON ML.FMATERIALID = M.FMATERIALID AND ML.FLOCALEID = @LocaleID
                           INNER JOIN T_BD_SUPPLIER S ON S.FSUPPLIERID = R.FSUPPLIERID
                           LEFT JOIN T_BD_SUPPLIER_L SL ON SL.FSUPPLIERID = S.FSUPPLIERID AND SL.FLOCALEID = @LocaleID
                           INNER JOIN T_BD_UNIT U ON U.FUNITID = RE.FUNITID 
                           LEFT JOIN T_BD_UNIT_L UL ON UL.FUNITID = U.FUNITID AND UL.FLOCALEID = @LocaleID
                           INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) T ON T.FID = R.FID";
            sParams.Add(new SqlParam("@LocaleID", KDDbType.Int64, ctx.UserLocale.LCID));
            sParams.Add(new SqlParam("@FID", KDDbType.Int64_3, Id.Distinct().ToArray()));
            // Column aliases such as FENTRYSEQ and FBILLID become the property names on each
            // returned DynamicObject.
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sParams.ToArray());
        }
    }
}
