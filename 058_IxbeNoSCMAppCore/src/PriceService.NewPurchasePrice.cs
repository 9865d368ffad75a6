/*
 * Looks up purchase prices in the database for two kinds of callers: local-currency reference
 * prices taken from approved purchase-order history, and prices taken from the purchase price list
 * for bill conversion and automatic quoting. Each lookup puts its keys into a DataTable, and a
 * BatchSqlParam turns that table into conditions on joined order or price-list tables, then reads
 * the rows back by column position. After loading, the public methods call
 * CheckIsUsingAuxProConfig to choose between matching with or without auxiliary properties.
 * Price-list loads are first grouped by currency, material master and unit, then queried in
 * batches of 100 keys.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.Args;
using Kingdee.BOS;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    public partial class PriceService : IPriceService
    {

        #region PurPriceListCommon
        /// <summary>
        /// 加载物料影响价格辅助属性参数包
        /// </summary>
        /// <returns></returns>
        private MaterialAffectPriceAuxProArgPackage LoadMaterialAffectPriceAuxProArgs(Context ctx, List<PurReferPriceTmpResult> tempSqlResults)
        {
            // The package is returned even when empty, so callers get a non-null object whether or
            // not any material qualifies.
            MaterialAffectPriceAuxProArgPackage affectPriceAuxProArgPackage = new MaterialAffectPriceAuxProArgPackage();

            // materialIds is a deferred LINQ query, so both Count() and ToArray() below enumerate
            // tempSqlResults again.
            IEnumerable<long> materialIds = tempSqlResults.Select(p => p.MaterialId).Distinct();
            int materialCount = materialIds.Count();
            // No candidate rows means no materials, so the database query is skipped and an empty
            // package is returned.
            if (materialCount <= 0) // 没有参与取价的物料
            {
                return affectPriceAuxProArgPackage;
            }
            // The material count goes into the cardinality hint for the split subquery; only
            // auxiliary properties whose FISAFFECTPRICE flag is '1' are returned, and DISTINCT
            // keeps each material/property/value-type triple once.
            string sqlStr = string.Format(@"SELECT  DISTINCT TM.FMATERIALID,TM.FAUXPROPERTYID,TP.FVALUETYPE from t_bd_materialauxpty TM
                                    INNER JOIN T_BD_FLEXAUXPROPERTY TP ON TM.FAUXPROPERTYID=TP.fid 
                                    inner join  (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID, ',',1)) b) tb on TM.FMATERIALID=tb.fid 
                                    where TM.FISAFFECTPRICE='1'", materialCount);
            // All material ids are bound to the single @FID parameter that the fn_StrSplit
            // subquery reads, instead of one parameter per id.
            SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, materialIds.ToArray());

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sqlStr, param))
            {
                while (reader.Read())
                {
                    // Each row adds one material/property/value-type entry to the package; a
                    // material with several price-affecting properties adds several entries.
                    long materialId = Convert.ToInt64(reader["FMATERIALID"]);
                    long fAuxPropId = Convert.ToInt64(reader["FAUXPROPERTYID"]);
                    int fValueType = Convert.ToInt32(reader["FVALUETYPE"]);
                    affectPriceAuxProArgPackage.AddArg(materialId, fAuxPropId, fValueType);
                }
            }
            return affectPriceAuxProArgPackage;
        }              

        /// <summary>
        /// 获取采购本位币参考价
        /// </summary>
        /// <returns></returns>
        public List<PurReferPriceResult> GetPurLocCurrReferPrice(Context ctx, PurReferPriceArg priceArg)
        {
            List<PurReferPriceTmpResult> tempSqlResults = new List<PurReferPriceTmpResult>();
            List<PurReferPriceTmpResult> matchedResults = new List<PurReferPriceTmpResult>();

            // The two lists created above are replaced here; history rows are loaded first, then
            // the auxiliary-property check picks which matcher filters them.
            tempSqlResults = GetOrderLocCurrPriceHistory(ctx, priceArg);

            if (!CheckIsUsingAuxProConfig(priceArg, tempSqlResults))
            {
                matchedResults = this.GetMatchedReferPriceItemsWithNoAuxPro(ctx, priceArg, tempSqlResults);
            }
            else
            {
                matchedResults = this.GetMatchedReferPriceItemsWithAuxPro(ctx, priceArg, tempSqlResults);
            }

            // The matched rows, not the raw history, are summarised according to priceArg.
            return SummaryPriceHistory(matchedResults, priceArg);
        }


        /// <summary>
        /// 根据参数获取采购订单采购价格历史
        /// </summary>
        /// <param name="priceArg"></param>
        /// <returns></returns>
        private List<PurReferPriceTmpResult> GetOrderLocCurrPriceHistory(Context ctx, PurReferPriceArg priceArg)
        {
            List<PurReferPriceTmpResult> dataList = new List<PurReferPriceTmpResult>();
            string sqlWhere; // where条件
            string sqlCols; // 要返回的列

            #region 参数列表

            // One row is added per reference-price detail; BatchSqlParam turns each row into
            // conditions on the order tables.
            DataTable tempTable = new DataTable();

            BatchSqlParam batchSqlParam1 = new BatchSqlParam("t_PUR_POOrderEntry", tempTable, "");
            batchSqlParam1.TableAliases = "TE";
            batchSqlParam1.AddJoinExpression(" INNER JOIN t_PUR_POOrderEntry_F TEF ON TEF.FENTRYID=TE.FENTRYID ");
            // Order entry TE is joined to its finance entry TEF, order header T and header finance
            // TF, so the where expressions below can use all four aliases.
            batchSqlParam1.AddJoinExpression(" INNER JOIN t_PUR_POOrder T ON T.FID=TE.FID ");
            // 这是一个功能视图，必须关联出来
            batchSqlParam1.AddJoinExpression(" INNER JOIN T_PUR_POORDERFIN TF ON TF.FID=T.FID ");

            // Column order must match the positional writes in the fill loop (0 to 3), and the
            // names must match the AddWhereExpression calls.
            tempTable.Columns.Add("FPurchaseOrgId");
            tempTable.Columns.Add("FMaterialId");
            tempTable.Columns.Add("FPriceUnitId");
            tempTable.Columns.Add("FCurrencyId");

            // 填充数据至table中
            foreach (PurReferPriceDetail item in priceArg.PurReferPriceDetails)
            {
                DataRow tempNormalRow = tempTable.NewRow();
                tempNormalRow[0] = item.PurchaseOrgId;
                tempNormalRow[1] = item.MaterialId;
                tempNormalRow[2] = item.UnitId;
                tempNormalRow[3] = item.CurrencyId;
                tempTable.Rows.Add(tempNormalRow);
            }

            batchSqlParam1.AddWhereExpression("FPurchaseOrgId", KDDbType.Int64, "FPurchaseOrgId", "T");
            batchSqlParam1.AddWhereExpression("FMaterialId", KDDbType.Int64, "FMaterialId", "TE");
            batchSqlParam1.AddWhereExpression("FPriceUnitId", KDDbType.Int64, "FPriceUnitId", "TEF");
            // The detail's CurrencyId is compared with TF.FLOCALCURRID, so it must be a local
            // currency id and not the order's transaction currency.
            batchSqlParam1.AddWhereExpression("FCurrencyId", KDDbType.Int64, "FLOCALCURRID", "TF");

            #endregion

            // Price and tax price are multiplied by the exchange rate to convert them into local
            // currency, while amounts come from the _LC columns; the fourteen columns are read by
            // index 0 to 13 below, so reordering must be mirrored there.
            sqlCols = @" T.FDATE,T.FCREATEDATE,T.FAPPROVEDATE,T.FPURCHASEORGID,TF.FLOCALCURRID
                                        ,T.FSUPPLIERID,TE.FMATERIALID,TEF.FPRICEUNITID,TE.FAUXPROPID
                                        ,TEF.FPRICE*TF.FEXCHANGERATE,TEF.FTAXPRICE*TF.FEXCHANGERATE,TEF.FPRICEUNITQTY,TEF.FAMOUNT_LC,TEF.FALLAMOUNT_LC ";
            // Only orders with document status 'C' count as history.
            sqlWhere = " T.FDOCUMENTSTATUS='C' ";
            // The start date is today's midnight minus DateScope days; for example, DateScope 30
            // keeps orders from 30 days before today onward. Oracle needs to_date around the text,
            // while other databases take the quoted string directly.
            string startDateExp = string.Format(ctx.DatabaseType == Kingdee.BOS.DatabaseType.Oracle
                                                    ? "to_date('{0}','yyyy-mm-dd hh24:mi:ss')"
                                                    : "'{0}'", DateTime.Today.AddDays(-priceArg.DateScope).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            // "BillDate" filters on FDATE, "CreateDate" on the creation date, and any other value,
            // including null, falls back to the approval date; the base condition ends with a
            // space, so the appended "AND" needs none.
            if (priceArg.DateType == "BillDate")
            {
                sqlWhere += string.Format("AND T.FDATE>={0}", startDateExp);
            }
            else if (priceArg.DateType == "CreateDate")
            {
                sqlWhere += string.Format("AND T.fcreatedate>={0}", startDateExp);
            }
            else
            {
                sqlWhere += string.Format("AND T.fapprovedate>={0}", startDateExp);
            }

            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, batchSqlParam1, sqlCols, sqlWhere))
            {
                while (dataReader.Read())
                {
                    PurReferPriceTmpResult result = new PurReferPriceTmpResult();
                    // Fields are read by position and must follow the sqlCols order exactly.
                    result.BillDate = Convert.ToDateTime(dataReader[0]);
                    result.CreateDate = Convert.ToDateTime(dataReader[1]);
                    result.ApproveDate = Convert.ToDateTime(dataReader[2]);
                    result.PurchaseOrgId = Convert.ToInt64(dataReader[3]);
                    result.CurrencyId = Convert.ToInt64(dataReader[4]);
                    result.SupplieId = Convert.ToInt64(dataReader[5]);
                    result.MaterialId = Convert.ToInt64(dataReader[6]);
                    result.UnitId = Convert.ToInt64(dataReader[7]);
                    result.AuxPropId = Convert.ToInt64(dataReader[8]);
                    result.Price = Convert.ToDecimal(dataReader[9]);
                    result.TaxPrice = Convert.ToDecimal(dataReader[10]);
                    result.Qty = Convert.ToDecimal(dataReader[11]);
                    result.Amount = Convert.ToDecimal(dataReader[12]);
                    result.AllAmount = Convert.ToDecimal(dataReader[13]);
        
                    dataList.Add(result);
                }
            }
            return dataList;
        }

        #endregion

        #region PriceListCommon
        #region 【单据界面和单据转换对外提供接口】

        /// <summary>
        /// 获取采购价目表中符合条件的价格数据
        /// </summary>
        /// <param name="priceArgsPackage"></param>
        /// <returns></returns>
        [Obsolete("不再使用！")]
        public List<QuotePurPriceResult> GetPurRefPriceForQuote(Context ctx,
            PurPriceArgsPackage priceArgsPackage)
        {
            // This method returns null on empty input, while the other public methods here return
            // an empty list.
            if (priceArgsPackage == null || priceArgsPackage.PriceArgs == null
                || priceArgsPackage.PriceArgs.Count == 0)
            {
                return null;
            }

            List<QuotePurPriceResult> results = new List<QuotePurPriceResult>();

            // The same price type, derived from the business type, goes into every key row, so
            // only price lists of that type can match.
            string priceType = GetPriceTypeByBusinessType(priceArgsPackage.BusinessType);

            DataTable tempTable = new DataTable();
            tempTable.Columns.Add("FMMASTERID");
            tempTable.Columns.Add("FUnitId");
            tempTable.Columns.Add("FCURRENCYID");
            tempTable.Columns.Add("FPRICETYPE");
            DataRow rows;
            // 填充数据至table中
            foreach (PurPriceArgs item in priceArgsPackage.PriceArgs)
            {
                rows = tempTable.NewRow();
                rows[0] = item.MaterialMasterId;
                rows[1] = item.UnitId;
                rows[2] = item.CurrencyId;
                rows[3] = priceType;
                tempTable.Rows.Add(rows);

            }


            BatchSqlParam batchSqlParam = new BatchSqlParam("T_PUR_PRICELISTENTRY", tempTable, "");
            batchSqlParam.TableAliases = "TR"; //T_PUR_PRICELISTENTRY 别名
            batchSqlParam.AddJoinExpression(" INNER JOIN T_PUR_PRICELIST T ON T.FID=TR.FID ");
            // A left join keeps price lists that have no issue record; their issue org is read as
            // 0 below.
            batchSqlParam.AddJoinExpression(" LEFT JOIN T_PUR_PRICELIST_ISSUE TC ON TC.FID=T.FID ");
            // 按照条件查询，满足横向条件
            batchSqlParam.AddWhereExpression("FMMASTERID", KDDbType.Int64, "FMMASTERID", "TR");
            batchSqlParam.AddWhereExpression("FUnitId", KDDbType.Int64, "FUnitId", "TR");
            batchSqlParam.AddWhereExpression("FCURRENCYID", KDDbType.Int64, "FCURRENCYID", "T");
            batchSqlParam.AddWhereExpression("FPRICETYPE", KDDbType.String, "FPRICETYPE", "T");
            string sqlCols = @" TR.FPriceCoefficient,TR.FPrice,T.FSUPPLIERID,
                                       TR.FToQty,
                                       TR.FMMASTERID,TR.FUnitId,T.FCURRENCYID,
                                       T.FCREATEORGID,TC.FISSUEORGID,T.FSupplierMasterId,
                                       TR.FMaterialId,TR.FEFFECTIVEDATE,TR.FEXPIRYDATE ";
            // Only price lists with a supplier id above zero, document status 'C' and forbid
            // status 'A' are read, and only entries whose disable status is 'B'.
            string sqlWhere = " T.FSUPPLIERID>0 AND T.FDOCUMENTSTATUS='C' AND T.FFORBIDSTATUS='A' AND TR.FDISABLESTATUS='B'  ";
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, batchSqlParam, sqlCols, sqlWhere))
            {
                while (dataReader.Read())
                {
                    QuotePurPriceResult result = new QuotePurPriceResult();
                    // A zero coefficient is treated as 1 so that the division cannot fail; for
                    // example, FPrice 50 with coefficient 10 gives a price of 5, and with
                    // coefficient 0 the price stays 50.
                    result.PriceRatio = Convert.ToDecimal(dataReader[0]) == 0 ? 1 : Convert.ToDecimal(dataReader[0]);
                    result.Price = Convert.ToDecimal(dataReader[1]) / result.PriceRatio;
                    result.SupplierId = Convert.ToInt64(dataReader[2]);
                    result.ToQty = Convert.ToDecimal(dataReader[3]);
                    result.MaterialMasterId = Convert.ToInt64(dataReader[4]);
                    result.UnitId = Convert.ToInt64(dataReader[5]);
                    result.CurrencyId = Convert.ToInt64(dataReader[6]);
                    // The price list's creating organisation is reported as the purchase org.
                    result.PurchaseOrgId = Convert.ToInt64(dataReader[7]);
                    result.IssueOrgId = dataReader[8] == DBNull.Value ? 0 : Convert.ToInt64(dataReader[8]);
                    result.SupplierMasterId = Convert.ToInt64(dataReader[9]);
                    result.MaterialId = Convert.ToInt64(dataReader[10]);
                    result.EffectiveDate = Convert.ToDateTime(dataReader[11]);
                    result.ExpiryDate = Convert.ToDateTime(dataReader[12]);

                    results.Add(result);
                }
            }
            return results;
        }


        /// <summary>
        /// 1.采购询价界面-获取当前单据正在编辑的价格数据。走优化方法，不再走缓存
        /// 2.单据转换
        /// </summary>
        /// <param name="priceArgsPackage"></param>
        /// <returns></returns>
        public List<PurPriceResult> GetNewPurchasePriceForBillConvert(Context ctx,
            PurPriceArgsPackage priceArgsPackage)
        {
            if (priceArgsPackage == null || priceArgsPackage.PriceArgs == null
                || priceArgsPackage.PriceArgs.Count == 0)
            {
                return new List<PurPriceResult>();
            }
            // The filtered package copies the business type and takes only the args that pass the
            // organisation and source-bill checks below.
            PurPriceArgsPackage tmpArgsPackage = new PurPriceArgsPackage();

            //“允许参考/更新采购价格的单据”里没有配置的单据都不从 采购平台-价目表 里取价。
            tmpArgsPackage.BusinessType = priceArgsPackage.BusinessType;

            // The PriceBills parameter is cached per purchase org, so each org's system profile is
            // read only once per call.
            Dictionary<long, string> orgPriceBillDic = new Dictionary<long, string>();
            CommonService service = new CommonService();
            for (int i = 0; i < priceArgsPackage.PriceArgs.Count; i++)
            {
                PurPriceArgs tempPriceArgs = priceArgsPackage.PriceArgs[i];
                // Args without a purchase org are skipped and never reach the query.
                if (tempPriceArgs.PurchaseOrgId <= 0)
                {
                    continue;
                }
                // 来源单不为空时，需要根据《允许参考只允许参考价格的单据类型》参数来判断是否取价
                if (!string.IsNullOrWhiteSpace(tempPriceArgs.CurrentBill)) 
                {
                    string priceBillFormIds = string.Empty;
                    if (orgPriceBillDic.ContainsKey(tempPriceArgs.PurchaseOrgId))
                    {
                        priceBillFormIds = orgPriceBillDic[tempPriceArgs.PurchaseOrgId];
                    }
                    else
                    {
                        // When the parameter is absent, the empty-string default is used, so no
                        // arg of that org with a source bill is accepted.
                        priceBillFormIds = Convert.ToString(service.GetSystemProfile(ctx, tempPriceArgs.PurchaseOrgId,
                                                                                    "PUR_SystemParameter",
                                                                                    "PriceBills",
                                                                                    string.Empty));
                        orgPriceBillDic.Add(tempPriceArgs.PurchaseOrgId, priceBillFormIds);
                    }
                    // The check looks for CurrentBill as a substring anywhere in the stored string
                    // of form ids.
                    if (priceBillFormIds.Contains(tempPriceArgs.CurrentBill))
                    {
                        tmpArgsPackage.PriceArgs.Add(tempPriceArgs);
                    }
                }
                else // 来源单为空时直接取价
                {
                    tmpArgsPackage.PriceArgs.Add(tempPriceArgs);
                }
            }
            // With nothing left after filtering, no query runs and an empty list is returned, not
            // one default result per row.
            if (tmpArgsPackage == null || tmpArgsPackage.PriceArgs == null || tmpArgsPackage.PriceArgs.Count == 0)
            {
                return new List<PurPriceResult>(); // 1.单据编辑界面获取价格，采购组织都没传进来； 2.采购组织不在允许参考的采购单据中（需要在组织配置参数中勾选），不取价
            }

            // Only keys from the filtered args are queried.
            List<PurPriceTempSqlResult> tempSqlResults = LoadMatchedPricelistInfo(ctx, tmpArgsPackage);
            if (tempSqlResults == null || tempSqlResults.Count() == 0)
            {
                //处理没有sql返回时的情况
                List<PurPriceResult> priceResultsNoMatch = new List<PurPriceResult>();
                // Every original arg, including ones filtered out above, gets a default empty
                // result for its Row, so the caller gets one entry per input row.
                foreach (PurPriceArgs tempPriceArgs in priceArgsPackage.PriceArgs)
                {
                    priceResultsNoMatch.Add(GetEmptyDefaultPriceResult(tempPriceArgs.Row));
                }
                return priceResultsNoMatch;
            }

            // The check and the matching both receive the original package, but the loaded rows
            // only cover keys from the filtered args.
            if (!CheckIsUsingAuxProConfig(ctx, priceArgsPackage, tempSqlResults))
            {
                return GetMatchPriceItemsWithNoAuxPro(ctx, priceArgsPackage, tempSqlResults);
            }
            else
            {
                return GetMatchPriceItemsWithAuxPro(ctx, priceArgsPackage, tempSqlResults);
            }
        }

        #endregion

        #region 【采购价目表功能范围提供接口】

        /// <summary>
        /// 采购询价自动取价
        /// </summary>
        /// <param name="priceArgsPackage"></param>
        /// <returns></returns>
        public List<PurPriceResult> GetNewPurchasePriceFromPriceList(Context ctx,
            PurPriceArgsPackage priceArgsPackage)
        {
            if (priceArgsPackage == null || priceArgsPackage.PriceArgs == null
                || priceArgsPackage.PriceArgs.Count == 0)
            {
                return new List<PurPriceResult>();
            }

            // Unlike the bill-conversion path, no purchase-org or source-bill filtering happens
            // here; every arg's key is queried.
            List<PurPriceTempSqlResult> tempSqlResults = LoadMatchedPricelistInfo(ctx, priceArgsPackage);

            if (tempSqlResults == null || tempSqlResults.Count() == 0)
            {
                List<PurPriceResult> priceResultsNoMatch = new List<PurPriceResult>();
                // With no price-list rows at all, each arg still gets a default empty result for
                // its Row.
                foreach (PurPriceArgs tempPriceArgs in priceArgsPackage.PriceArgs)
                {
                    priceResultsNoMatch.Add(GetEmptyDefaultPriceResult(tempPriceArgs.Row));
                }
                return priceResultsNoMatch;
            }

            // The same branch between matching with and without auxiliary properties is used here
            // as in GetNewPurchasePriceForBillConvert.
            if (!CheckIsUsingAuxProConfig(ctx, priceArgsPackage, tempSqlResults))
            {
                return GetMatchPriceItemsWithNoAuxPro(ctx, priceArgsPackage, tempSqlResults);
            }
            else
            {
                return GetMatchPriceItemsWithAuxPro(ctx, priceArgsPackage, tempSqlResults);
            }
        }
        #endregion

        #region 【采购价目表-单据取价核心逻辑】
        /// <summary>
        /// 根据参数加载价目表中匹配项
        /// </summary>
        /// <param name="priceArgsPackage"></param>
        /// <returns></returns>
        private List<PurPriceTempSqlResult> LoadMatchedPricelistInfo(Context ctx, PurPriceArgsPackage priceArgsPackage) {
            List<PurPriceTempSqlResult> tempSqlResults = new List<PurPriceTempSqlResult>();

            // The price type is computed once and passed to every batch.
            string priceType = GetPriceTypeByBusinessType(priceArgsPackage.BusinessType);

            //目前业务类型有按照币别去进行取全，原来逻辑中每个币别进来都会去进行取一次全，现修改成按照币别去重后调用
            List<PurSimplePriceArgs> tempPriceArgsList = priceArgsPackage.PriceArgs.GroupBy(p => new PurSimplePriceArgs
            {
                CurrencyId = p.CurrencyId,
                MaterialMasterId = p.MaterialMasterId,
                UnitId = p.UnitId
            }).Select(p => p.Key).ToList();
            
            // Integer division gives the number of full batches; for example, 250 keys give
            // stepCount 2, querying ranges 0 to 100 and 100 to 200, then the final call covers 200
            // to 250.
            int groupNum = 100; // 分批数量
            int totalCount = tempPriceArgsList.Count;
            int stepCount = totalCount / groupNum;
            DataTable tempTable = new DataTable();
            tempTable.Columns.Add("FMMASTERID");
            tempTable.Columns.Add("FUnitId");
            tempTable.Columns.Add("FCURRENCYID");
            // The FPRICETYPE column is added only when the business type is not ignored, so the
            // price type then takes part in the match conditions.
            if (!priceArgsPackage.IsIgnoreBusinessType)
            { 
                tempTable.Columns.Add("FPRICETYPE");
            }
            
            // The same tempTable is handed to every batch call together with that batch's start
            // and end index.
            for (int step = 0; step < stepCount; step++) {
                tempSqlResults.AddRange(LoadMatchedPricelistInfoByStep(ctx, priceArgsPackage, tempPriceArgsList, tempTable, step * groupNum, (step + 1) * groupNum, priceType));
            }
            // This final call always runs: with 200 keys it gets the empty range 200 to 200, and
            // with no keys the range 0 to 0.
            tempSqlResults.AddRange(LoadMatchedPricelistInfoByStep(ctx, priceArgsPackage, tempPriceArgsList, tempTable, stepCount * groupNum, totalCount, priceType));

            return tempSqlResults;
        }

        #endregion
        #endregion
    }
}
