/*
 * Builds purchase reference prices from past approved purchase documents for a set of requested
 * detail lines. GetPurReferPrice picks one history reader by SourceBill: purchase orders, purchase
 * inbound entries or purchase invoices. Each reader runs one batched query over the detail lines'
 * organization, material master, pricing unit and currency, limited by a date window. The rows are
 * then matched back to each detail line, either by plain key matching or also by auxiliary
 * properties when any side uses them. The matched rows go to SummaryPriceHistory. Every step
 * returns an empty list instead of null when nothing is found.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 参考价格包
    /// </summary>
    public partial class PriceService : IPriceService
    {
        /// <summary>
        /// 参考价格包
        /// 根据参考价格设置，返回历史单据中的参考价格
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="priceArg">参考价格包</param>
        /// <returns></returns>
        public List<PurReferPriceResult> GetPurReferPrice(Context ctx, PurReferPriceArg priceArg)
        {
            // Both lists start empty, so an unknown SourceBill or an empty match still flows into
            // the empty-result checks below instead of a null.
            List<PurReferPriceTmpResult> results = new List<PurReferPriceTmpResult>();
            List<PurReferPriceTmpResult> passResults = new List<PurReferPriceTmpResult>();

            // Only the exact upper-case codes ORDER, INSTOCK and INVOICE pick a reader. Any other
            // value, including null, falls through to default.
            switch (priceArg.SourceBill)
            {
                case "ORDER":   //采购订单
                    results = this.GetOrderPriceHistory(ctx, priceArg);
                    break;
                case "INSTOCK": //采购入库单
                    results = this.GetInstockPriceHistory(ctx, priceArg);
                    break;
                case "INVOICE": //采购发票
                    results = this.GetInvoicePriceHistory(ctx, priceArg);
                    break;
                // An unrecognized source leaves results empty, and the check below returns an
                // empty list without querying anything.
                default:
                    break;
            }

            // Returns before any matching, so the auxiliary-property loaders are not run when
            // there is no history.
            if (results == null || results.Count == 0)
            {
                return new List<PurReferPriceResult>();
            }
            // The auxiliary path loads extra data per record. It is taken only when at least one
            // requested line or one fetched record has a nonzero AuxPropId. Otherwise the cheaper
            // key-only matching is used.
            if (!this.CheckIsUsingAuxProConfig(priceArg, results))
            {

                passResults = this.GetMatchedReferPriceItemsWithNoAuxPro(ctx, priceArg, results);
            }
            else
            {

                // Records are kept only when their auxiliary property values agree with the
                // requested line's, for the properties the material marks as affecting price.
                passResults = this.GetMatchedReferPriceItemsWithAuxPro(ctx, priceArg, results);
            }

            // Filtering can drop every fetched record, for example when all auxiliary values
            // differ. SummaryPriceHistory is then skipped and an empty list is returned.
            if (passResults == null || passResults.Count == 0)
            {
                return new List<PurReferPriceResult>();
            }

            // Receives only records already tied to a requested line, through the row passed to
            // ConvertReferPriceResult, together with the original argument package.
            return this.SummaryPriceHistory(passResults, priceArg);

        }


        ///// <summary>
        ///// 获取采购订单记录的价格历史
        ///// </summary>
        ///// <param name="priceArg">价格参数包</param>
        ///// <returns></returns>
        private List<PurReferPriceTmpResult> GetOrderPriceHistory(Context ctx, PurReferPriceArg priceArg)
        {
            // Reads purchase order lines that pass the header filters into flat records. The
            // records are not yet tied to a requested detail line.
            List<PurReferPriceTmpResult> results = new List<PurReferPriceTmpResult>();

            DataTable pTable = new DataTable();
            // The batch parameter takes the entry table, aliased TE, as its base. The joined
            // aliases TEF, T, TF, TBM and TBS are the ones named in the where expressions and the
            // select list below.
            BatchSqlParam sqlParam = new BatchSqlParam("t_PUR_POOrderEntry", pTable, "");
            sqlParam.TableAliases = "TE";
            sqlParam.AddJoinExpression(" INNER JOIN t_PUR_POOrderEntry_F TEF ON TEF.FENTRYID=TE.FENTRYID ");
            sqlParam.AddJoinExpression(" INNER JOIN t_PUR_POOrder T ON T.FID=TE.FID ");
            sqlParam.AddJoinExpression(" INNER JOIN T_PUR_POORDERFIN TF ON TF.FID=T.FID ");
            sqlParam.AddJoinExpression(" LEFT JOIN T_BD_MATERIAL TBM ON TBM.FMATERIALID=TE.FMATERIALID ");
            sqlParam.AddJoinExpression(" LEFT JOIN T_BD_SUPPLIER TBS ON TBS.FSUPPLIERID=T.FSUPPLIERID ");
            // The parameter table's column names are the first argument of each AddWhereExpression
            // below, so renaming a column here needs the matching change there.
            pTable.Columns.Add("FPurchaseOrgId");
            pTable.Columns.Add("FMaterialMasterId");
            pTable.Columns.Add("FPriceUnitId");
            pTable.Columns.Add("FCurrencyId");
            DataRow row;
            // Adds one row per requested detail line, with the four values in column order.
            // Duplicate detail lines add duplicate rows.
            foreach (PurReferPriceDetail detail in priceArg.PurReferPriceDetails)
            {
                row = pTable.NewRow();
                row[0] = detail.PurchaseOrgId;
                row[1] = detail.MaterialMasterId;
                row[2] = detail.UnitId;
                row[3] = detail.CurrencyId;
                pTable.Rows.Add(row);
            }

            //1、匹配表头上的条件
            sqlParam.AddWhereExpression("FPurchaseOrgId", KDDbType.Int64, "FPurchaseOrgId", "T");//采购组织
            // The material filter compares against TBM.FMasterId, the material master, so records
            // for any material sharing that master qualify. Their own MaterialId is kept for the
            // auxiliary lookup later.
            sqlParam.AddWhereExpression("FMaterialMasterId", KDDbType.Int64, "FMasterId", "TBM");//物料辅助属性物料
            sqlParam.AddWhereExpression("FPriceUnitId", KDDbType.Int64, "FPriceUnitId", "TEF");//计价单位
            sqlParam.AddWhereExpression("FCurrencyId", KDDbType.Int64, "FSettleCurrid", "TF");//币别

            // The reader below reads columns by position, so this order (three dates, org,
            // currency, supplier, material, unit, aux property, five amounts, two master ids, lot)
            // must stay aligned with the reader indexes 0 to 16.
            sqlParam.SelectFields = @" T.FDATE,T.FCREATEDATE,T.FAPPROVEDATE,T.FPURCHASEORGID,TF.FSETTLECURRID
                                        ,T.FSUPPLIERID,TE.FMATERIALID,TEF.FPRICEUNITID,TE.FAUXPROPID
                                        ,TEF.FPRICE,TEF.FTAXPRICE,TEF.FPRICEUNITQTY,TEF.FAMOUNT,TEF.FALLAMOUNT,TBM.FMASTERID,TBS.FMASTERID,TE.flot_text ";

            // Only documents whose status equals 'C' are read. The date clause is appended right
            // after, which works only because this string ends with a space before AND.
            string strWhere = " T.FDOCUMENTSTATUS='C' ";
            // The cutoff is midnight today minus DateScope days. With DateScope 30 it is 00:00:00
            // thirty days before today. Oracle needs to_date to read the text, and other databases
            // take the quoted literal.
            string dateStr = String.Format(
                ctx.DatabaseType== DatabaseType.Oracle ? "to_date('{0}','yyyy-mm-dd hh24:mi:ss')" : "'{0}'"
                                , System.DateTime.Today.AddDays(-priceArg.DateScope).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));//ORACLE数据库支持查询
            // DateType picks the header date the cutoff applies to. BillDate and CreateDate are
            // checked by exact match, and any other value, including null, filters on the approval
            // date.
            if (priceArg.DateType == "BillDate")
            {
                strWhere += string.Format("AND T.FDATE>={0}", dateStr);
            }
            else if (priceArg.DateType == "CreateDate")
            {
                strWhere += string.Format("AND T.fcreatedate>={0}", dateStr);
            }
            else
            {
                strWhere += string.Format("AND T.fapprovedate>={0}", dateStr);
            }
            // Runs the batched query with the combined header filter. The using block closes the
            // reader even if a conversion in the loop throws.
            using (IDataReader reader = Kingdee.BOS.App.Data.DBUtils.ExecuteReader(ctx, sqlParam, sqlParam.SelectFields, strWhere))
            {
                while (reader.Read())
                {
                    PurReferPriceTmpResult item = new PurReferPriceTmpResult();
                    // The three dates are always read, whichever one DateType filtered on, so
                    // later steps can use any of them.
                    item.BillDate = Convert.ToDateTime(reader[0]);
                    item.CreateDate = Convert.ToDateTime(reader[1]);
                    item.ApproveDate = Convert.ToDateTime(reader[2]);
                    item.PurchaseOrgId = Convert.ToInt64(reader[3]);
                    item.CurrencyId = Convert.ToInt64(reader[4]);
                    item.SupplieId = Convert.ToInt64(reader[5]);
                    item.MaterialId = Convert.ToInt64(reader[6]);
                    item.UnitId = Convert.ToInt64(reader[7]);
                    // AuxPropId 0 means the entry has no auxiliary property. The later choice
                    // between the plain and auxiliary matching paths relies on this.
                    item.AuxPropId = Convert.ToInt64(reader[8]);
                    item.Price = Convert.ToDecimal(reader[9]);
                    item.TaxPrice = Convert.ToDecimal(reader[10]);
                    item.Qty = Convert.ToDecimal(reader[11]);
                    item.Amount = Convert.ToDecimal(reader[12]);
                    item.AllAmount = Convert.ToDecimal(reader[13]);
                    item.MaterialMasterId = Convert.ToInt64(reader[14]);
                    item.SupplierMasterId = Convert.ToInt64(reader[15]);

                    // The lot text is trimmed so that values padded with spaces compare equal
                    // later.
                    item.Lot = Convert.ToString(reader[16]);    //批号
                    if (item.Lot != null) item.Lot = item.Lot.Trim();
                    results.Add(item);
                }
            }
            return results;
        }

        ///// <summary>
        ///// 获取采购入库单的价格历史
        ///// </summary>
        ///// <param name="priceArg">价格参数包</param>
        ///// <returns></returns>
        private List<PurReferPriceTmpResult> GetInstockPriceHistory(Context ctx, PurReferPriceArg priceArg)
        {
            List<PurReferPriceTmpResult> results = new List<PurReferPriceTmpResult>();

            DataTable pTable = new DataTable();
            // Same query shape as the order reader, run on the inbound entry tables. The
            // settlement currency again comes from the FIN table aliased TF.
            BatchSqlParam sqlParam = new BatchSqlParam("T_STK_INSTOCKENTRY", pTable, "");
            sqlParam.TableAliases = "TE";
            sqlParam.AddJoinExpression(" INNER JOIN T_STK_INSTOCKENTRY_F TEF ON TEF.FENTRYID=TE.FENTRYID ");
            sqlParam.AddJoinExpression(" INNER JOIN T_STK_INSTOCK T ON T.FID=TE.FID ");
            sqlParam.AddJoinExpression(" INNER JOIN T_STK_INSTOCKFIN TF ON TF.FID=T.FID ");
            sqlParam.AddJoinExpression(" LEFT JOIN T_BD_MATERIAL TBM ON TBM.FMATERIALID=TE.FMATERIALID ");
            sqlParam.AddJoinExpression(" LEFT JOIN T_BD_SUPPLIER TBS ON TBS.FSUPPLIERID=T.FSUPPLIERID ");
            pTable.Columns.Add("FPurchaseOrgId");
            pTable.Columns.Add("FMaterialMasterId");
            pTable.Columns.Add("FPriceUnitId");
            pTable.Columns.Add("FCurrencyId");
            DataRow row;
            foreach (PurReferPriceDetail detail in priceArg.PurReferPriceDetails)
            {
                row = pTable.NewRow();
                row[0] = detail.PurchaseOrgId;
                row[1] = detail.MaterialMasterId;
                row[2] = detail.UnitId;
                row[3] = detail.CurrencyId;
                pTable.Rows.Add(row);
            }

            //1、匹配表头上的条件
            sqlParam.AddWhereExpression("FPurchaseOrgId", KDDbType.Int64, "FPurchaseOrgId", "T");//采购组织
            sqlParam.AddWhereExpression("FMaterialMasterId", KDDbType.Int64, "FMasterId", "TBM");//物料辅助属性物料
            sqlParam.AddWhereExpression("FPriceUnitId", KDDbType.Int64, "FPriceUnitId", "TEF");//计价单位
            sqlParam.AddWhereExpression("FCurrencyId", KDDbType.Int64, "FSettleCurrid", "TF");//币别

            sqlParam.SelectFields = @" T.FDATE,T.FCREATEDATE,T.FAPPROVEDATE,T.FPURCHASEORGID,TF.FSETTLECURRID
                                        ,T.FSUPPLIERID,TE.FMATERIALID,TEF.FPRICEUNITID,TE.FAUXPROPID
                                        ,TEF.FPRICE,TEF.FTAXPRICE,TEF.FPRICEUNITQTY,TEF.FAMOUNT,TEF.FALLAMOUNT,TBM.FMASTERID,TBS.FMASTERID,TE.flot_text ";

            // The status and date window rules are the same as for purchase orders: status 'C',
            // the cutoff from DateScope, and the column chosen by DateType.
            string strWhere = " T.FDOCUMENTSTATUS='C' ";
            string dateStr = String.Format(
                ctx.DatabaseType == DatabaseType.Oracle ? "to_date('{0}','yyyy-mm-dd hh24:mi:ss')" : "'{0}'"
                                , System.DateTime.Today.AddDays(-priceArg.DateScope).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));//ORACLE数据库支持查询
            if (priceArg.DateType == "BillDate")
            {
                strWhere += string.Format("AND T.FDATE>={0}", dateStr);
            }
            else if (priceArg.DateType == "CreateDate")
            {
                strWhere += string.Format("AND T.fcreatedate>={0}", dateStr);
            }
            else
            {
                strWhere += string.Format("AND T.fapprovedate>={0}", dateStr);
            }
            // Result columns are read by the same positions as in the order reader, so the two
            // select lists must keep the same order.
            using (IDataReader reader = Kingdee.BOS.App.Data.DBUtils.ExecuteReader(ctx, sqlParam, sqlParam.SelectFields, strWhere))
            {
                while (reader.Read())
                {
                    PurReferPriceTmpResult item = new PurReferPriceTmpResult();
                    item.BillDate = Convert.ToDateTime(reader[0]);
                    item.CreateDate = Convert.ToDateTime(reader[1]);
                    item.ApproveDate = Convert.ToDateTime(reader[2]);
                    item.PurchaseOrgId = Convert.ToInt64(reader[3]);
                    item.CurrencyId = Convert.ToInt64(reader[4]);
                    item.SupplieId = Convert.ToInt64(reader[5]);
                    item.MaterialId = Convert.ToInt64(reader[6]);
                    item.UnitId = Convert.ToInt64(reader[7]);
                    item.AuxPropId = Convert.ToInt64(reader[8]);
                    item.Price = Convert.ToDecimal(reader[9]);
                    item.TaxPrice = Convert.ToDecimal(reader[10]);
                    item.Qty = Convert.ToDecimal(reader[11]);
                    item.Amount = Convert.ToDecimal(reader[12]);
                    item.AllAmount = Convert.ToDecimal(reader[13]);
                    item.MaterialMasterId = Convert.ToInt64(reader[14]);
                    item.SupplierMasterId = Convert.ToInt64(reader[15]);

                    item.Lot = Convert.ToString(reader[16]);    //批号
                    if (item.Lot != null) item.Lot = item.Lot.Trim();
                    results.Add(item);
                }
            }
            return results;
        }

        ///// <summary>
        ///// 获取采购发票的价格历史
        ///// </summary>
        ///// <param name="priceArg">价格参数包</param>
        ///// <returns></returns>
        private List<PurReferPriceTmpResult> GetInvoicePriceHistory(Context ctx, PurReferPriceArg priceArg)
        {
            List<PurReferPriceTmpResult> results = new List<PurReferPriceTmpResult>();

            DataTable pTable = new DataTable();
            // Invoice version of the reader. There is no FIN table join: the currency is the
            // header's FCurrencyId, and the joined _O table supplies the aux property and lot.
            BatchSqlParam sqlParam = new BatchSqlParam("T_IV_PURCHASEICENTRY", pTable, "");
            sqlParam.TableAliases = "TE";
            sqlParam.AddJoinExpression(" INNER JOIN T_IV_PURCHASEICENTRY_O TEF ON TEF.FENTRYID=TE.FENTRYID ");
            sqlParam.AddJoinExpression(" INNER JOIN T_IV_PURCHASEIC T ON T.FID=TE.FID ");
            sqlParam.AddJoinExpression(" LEFT JOIN T_BD_MATERIAL TBM ON TBM.FMATERIALID=TE.FMATERIALID ");
            sqlParam.AddJoinExpression(" LEFT JOIN T_BD_SUPPLIER TBS ON TBS.FSUPPLIERID=T.FSUPPLIERID ");
            pTable.Columns.Add("FPurchaseOrgId");
            pTable.Columns.Add("FMaterialMasterId");
            pTable.Columns.Add("FPriceUnitId");
            pTable.Columns.Add("FCurrencyId");
            DataRow row;
            foreach (PurReferPriceDetail detail in priceArg.PurReferPriceDetails)
            {
                row = pTable.NewRow();
                row[0] = detail.PurchaseOrgId;
                row[1] = detail.MaterialMasterId;
                row[2] = detail.UnitId;
                row[3] = detail.CurrencyId;
                pTable.Rows.Add(row);
            }

            //1、匹配表头上的条件
            sqlParam.AddWhereExpression("FPurchaseOrgId", KDDbType.Int64, "FPurchaseOrgId", "T");//采购组织
            sqlParam.AddWhereExpression("FMaterialMasterId", KDDbType.Int64, "FMasterId", "TBM");//物料辅助属性物料
            // Unlike the other two readers, the pricing unit is filtered on the entry alias TE and
            // not on TEF.
            sqlParam.AddWhereExpression("FPriceUnitId", KDDbType.Int64, "FPriceUnitId", "TE");//计价单位
            sqlParam.AddWhereExpression("FCurrencyId", KDDbType.Int64, "FCurrencyId", "T");//币别

            // The price, tax price, quantity and amount columns differ from the other readers
            // (FAUXPRICE, FAUXTAXPRICE, FPRICEQTY, FAMOUNTFOR, FALLAMOUNTFOR). They still land at
            // positions 9 to 13, so the same mapping into Price, TaxPrice, Qty, Amount and
            // AllAmount applies.
            sqlParam.SelectFields = @" T.FDATE,T.FCREATEDATE,T.FAPPROVEDATE,T.FPURCHASEORGID,T.FCURRENCYID
                                        ,T.FSUPPLIERID,TE.FMATERIALID,te.FPRICEUNITID,TEf.FAUXPROPID
                                        ,TE.FAUXPRICE,TE.FAUXTAXPRICE,TE.FPRICEQTY,TE.FAMOUNTFOR,TE.FALLAMOUNTFOR,TBM.FMASTERID,TBS.FMASTERID,TEF.flot_text  ";

            // Besides the status filter, invoices are limited to rows whose FFORMID equals the
            // literal 'IV_PURCHASEOC'.
            string strWhere = "  T.FFORMID='IV_PURCHASEOC' and T.FDOCUMENTSTATUS='C' ";
            string dateStr = String.Format(
                ctx.DatabaseType == DatabaseType.Oracle ? "to_date('{0}','yyyy-mm-dd hh24:mi:ss')" : "'{0}'"
                                , System.DateTime.Today.AddDays(-priceArg.DateScope).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));//ORACLE数据库支持查询
            if (priceArg.DateType == "BillDate")
            {
                strWhere += string.Format("AND T.FDATE>={0}", dateStr);
            }
            else if (priceArg.DateType == "CreateDate")
            {
                strWhere += string.Format("AND T.fcreatedate>={0}", dateStr);
            }
            else
            {
                // As in the other readers, any DateType other than BillDate or CreateDate filters
                // on the approval date.
                strWhere += string.Format("AND T.fapprovedate>={0}", dateStr);
            }
            using (IDataReader reader = Kingdee.BOS.App.Data.DBUtils.ExecuteReader(ctx, sqlParam, sqlParam.SelectFields, strWhere))
            {
                while (reader.Read())
                {
                    PurReferPriceTmpResult item = new PurReferPriceTmpResult();
                    item.BillDate = Convert.ToDateTime(reader[0]);
                    item.CreateDate = Convert.ToDateTime(reader[1]);
                    item.ApproveDate = Convert.ToDateTime(reader[2]);
                    item.PurchaseOrgId = Convert.ToInt64(reader[3]);
                    item.CurrencyId = Convert.ToInt64(reader[4]);
                    item.SupplieId = Convert.ToInt64(reader[5]);
                    item.MaterialId = Convert.ToInt64(reader[6]);
                    item.UnitId = Convert.ToInt64(reader[7]);
                    // Position 8 here comes from TEF.FAUXPROPID, because the aux property is read
                    // from the joined _O table.
                    item.AuxPropId = Convert.ToInt64(reader[8]);
                    item.Price = Convert.ToDecimal(reader[9]);
                    item.TaxPrice = Convert.ToDecimal(reader[10]);
                    item.Qty = Convert.ToDecimal(reader[11]);
                    item.Amount = Convert.ToDecimal(reader[12]);
                    item.AllAmount = Convert.ToDecimal(reader[13]);
                    item.MaterialMasterId = Convert.ToInt64(reader[14]);
                    item.SupplierMasterId = Convert.ToInt64(reader[15]);

                    item.Lot = Convert.ToString(reader[16]);    //批号
                    if (item.Lot != null) item.Lot = item.Lot.Trim();
                    results.Add(item);
                }
            }
            return results;
        }


        /// <summary>
        /// 检查参考价格明细或查询结果中是否有使用辅助属性
        /// </summary>
        /// <param name="priceArgsge">参考价格包</param>
        /// <param name="firstSqlResults">第一次SQL结果集</param>
        /// <returns></returns>
        private bool CheckIsUsingAuxProConfig(PurReferPriceArg priceArgsge, List<PurReferPriceTmpResult> firstSqlResults)
        {
            // The requested lines are checked first. The first positive AuxPropId on either side
            // returns true without scanning further.
            foreach (PurReferPriceDetail refer in priceArgsge.PurReferPriceDetails)
            {
                if (refer.AuxPropId > 0)
                {
                    return true;
                }
            }
            // Fetched history is checked as well, so the auxiliary path runs even when no
            // requested line has an aux property but some past record does.
            foreach (PurReferPriceTmpResult refer in firstSqlResults)
            {
                if (refer.AuxPropId > 0)
                {
                    return true;
                }
            }

            // Reached only when every AuxPropId on both sides is zero or negative, including when
            // both lists are empty.
            return false;
        }

        /// <summary>
        /// 不使用辅助属性记录的匹配方式
        /// </summary>
        /// <param name="priceArgsPackage">参考价格包</param>
        /// <param name="tempSqlResults">临时SQL结果集</param>
        /// <returns></returns> 
        private List<PurReferPriceTmpResult> GetMatchedReferPriceItemsWithNoAuxPro(Context ctx, PurReferPriceArg priceArgsPackage, List<PurReferPriceTmpResult> tempSqlResults)
        {
            // Output records are appended line by line in the order of PurReferPriceDetails. A
            // history record that matches several lines is added once per line.
            List<PurReferPriceTmpResult> results = new List<PurReferPriceTmpResult>();

            List<PurReferPriceTmpResult> simpleMatchedResults;
            foreach (PurReferPriceDetail refer in priceArgsPackage.PurReferPriceDetails)
            {
                // The candidate records for this line are picked by GetSimpleMatchedTempResults.
                // Auxiliary properties are not consulted on this path.
                simpleMatchedResults = this.GetSimpleMatchedTempResults(tempSqlResults, refer);

                foreach (PurReferPriceTmpResult tmpResults in simpleMatchedResults)
                {
                    // Each candidate is converted together with refer.Row, which keeps the link to
                    // the requested line for the summary step.
                    results.Add(this.ConvertReferPriceResult(refer.Row, tmpResults));
                }
            }

            return results;
        }

        /// <summary>
        /// 使用辅助属性记录的匹配方式
        /// 辅助属性证实是多选，不分次序，需要进行多对多的判定。逻辑为双方只有均不填辅助属性，和设置了并且相等，才证实满足
        /// </summary>
        /// <param name="priceArgsPackage">参考价格包</param>
        /// <param name="tempSqlResults">临时SQL结果集</param>
        /// <returns></returns>
        private List<PurReferPriceTmpResult> GetMatchedReferPriceItemsWithAuxPro(Context ctx, PurReferPriceArg priceArgsPackage, List<PurReferPriceTmpResult> tempSqlResults)
        {
            List<PurReferPriceTmpResult> results = new List<PurReferPriceTmpResult>();
            // Loaded once for all fetched records and keyed by the record AuxPropId. Records whose
            // id is missing from the dictionary are treated as having no auxiliary value object.
            Dictionary<long, DynamicObject> priceListAuxProValueObjs = this.LoadPriceListAuxProObject(ctx, tempSqlResults);
            // Also loaded once for all fetched records. GetArgs(materialId) below returns the
            // auxiliary properties configured on that material.
            MaterialAffectPriceAuxProArgPackage args = this.LoadMaterialAffectPriceAuxProArgs(ctx, tempSqlResults);

            List<PurReferPriceTmpResult> simpleMatchedResults;

            foreach (PurReferPriceDetail refer in priceArgsPackage.PurReferPriceDetails)
            {
                simpleMatchedResults = this.GetSimpleMatchedTempResults(tempSqlResults, refer);

                // Lines with no key-matched history are skipped, so they add nothing to results.
                if (simpleMatchedResults == null || simpleMatchedResults.Count() == 0)
                {
                    continue;
                }

                // Despite the variable name, this is the requested line's own auxiliary object.
                // The history record's object is looked up separately below.
                DynamicObject priceListAuxPropValueObj = refer.AuxProp;
                long refferAuxPropId = refer.AuxPropId;

                List<PurReferPriceTmpResult> siftedResults = new List<PurReferPriceTmpResult>();
                foreach (PurReferPriceTmpResult simpleMatchedResult in simpleMatchedResults)
                {
                    long auxPropId = simpleMatchedResult.AuxPropId;
                    long materialId = simpleMatchedResult.MaterialId;

                    //如果两者辅助属性都为零，则无需与辅助属性配置对比,直接添加
                    if (refferAuxPropId == 0 && auxPropId == 0)
                    {
                        // Neither side uses auxiliary properties, so the record is accepted as it
                        // is.
                        siftedResults.Add(simpleMatchedResult);
                        continue;
                    }

                    // The configuration is taken from the history record's MaterialId, not from
                    // the material master used in the query filter.
                    List<MaterialAffectPriceAuxProArg> arg = args.GetArgs(materialId);
                    //如果物料上没有配置对价格相关的辅助属性，则无需与辅助属性配置对比,直接添加
                    if (arg == null || arg.Count() == 0)
                    {
                        // No price-affecting auxiliary properties on this material means any
                        // auxiliary difference is ignored and the record is accepted.
                        siftedResults.Add(simpleMatchedResult);
                        continue;
                    }

                    // Stays null when the record's AuxPropId has no entry in the loaded
                    // dictionary, for example when the id is 0.
                    DynamicObject invoicAuxPropValueObj = null;
                    // The containment check guards the indexer, which would throw for a missing
                    // key.
                    if (priceListAuxProValueObjs.ContainsKey(simpleMatchedResult.AuxPropId))
                    {
                        invoicAuxPropValueObj = priceListAuxProValueObjs[auxPropId];
                    }
                    // Accepted when neither the line nor the record has an auxiliary object, even
                    // if one of the ids was nonzero.
                    if (priceListAuxPropValueObj == null && invoicAuxPropValueObj == null)
                    {
                        siftedResults.Add(simpleMatchedResult);
                        continue;
                    }

                    //新的业务逻辑关键点
                    bool isMatched = true;
                    // All configured properties must agree. The first disagreement sets isMatched
                    // to false and stops the loop, while properties that agree or are blank move
                    // on to the next one.
                    foreach (MaterialAffectPriceAuxProArg arg1 in arg)
                    {
                        string fieldName = string.Empty;

                        //如果是文本要取直接取值
                        if (arg1.AuxPropertyValueType == 2)
                        {
                            // Text-type properties (value type 2) are read from field F plus the
                            // property id. For property id 100001 that is F100001. Other types are
                            // read from the _Id field, F100001_Id, so base-data references are
                            // compared by id.
                            fieldName = "F" + arg1.AuxPropertyId;
                        }
                        else
                        {
                            fieldName = "F" + arg1.AuxPropertyId + "_Id";
                        }
                        // Only the requested line has an object. The record matches on this
                        // property only if the line leaves it blank or whitespace.
                        if (priceListAuxPropValueObj != null && invoicAuxPropValueObj == null)
                        {
                            if (string.IsNullOrWhiteSpace(Convert.ToString(priceListAuxPropValueObj[fieldName])))
                            {
                                continue;
                            }
                            else
                            {
                                isMatched = false;
                                break;
                            }
                        }
                        else if (priceListAuxPropValueObj == null && invoicAuxPropValueObj != null)
                        {
                            // Only the history record has an object. The record matches on this
                            // property only if its own value is blank or whitespace.
                            if (string.IsNullOrWhiteSpace(Convert.ToString(invoicAuxPropValueObj[fieldName])))
                            {
                                continue;
                            }
                            else
                            {
                                isMatched = false;
                                break;
                            }
                        }
                        else if (priceListAuxPropValueObj != null && invoicAuxPropValueObj != null)
                        {
                            // Both objects exist. Values are compared as trimmed strings, so "A "
                            // equals "A". A blank value on one side and a filled value on the
                            // other counts as a mismatch.
                            if (Convert.ToString(priceListAuxPropValueObj[fieldName]).Trim() !=
                                Convert.ToString(invoicAuxPropValueObj[fieldName]).Trim())
                            {
                                isMatched = false;
                                break;
                            }
                        }

                    }
                    // Kept only if no configured property set isMatched to false. If the material
                    // has configured properties, the record is accepted.
                    if (isMatched) siftedResults.Add(simpleMatchedResult);


                }

                // Converted with this line's Row, in the order the records passed filtering.
                foreach (PurReferPriceTmpResult temp in siftedResults)
                {
                    results.Add(this.ConvertReferPriceResult(refer.Row, temp));
                }
            }

            // May be empty when every candidate failed the auxiliary comparison. The caller then
            // returns an empty list.
            return results;
        }

    }
}
