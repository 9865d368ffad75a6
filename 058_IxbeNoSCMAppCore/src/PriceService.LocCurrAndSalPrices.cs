/*
 * Looks up purchase prices from price lists and converts them to local currency, and looks up sale
 * prices and discounts. GetPurchaseLocCurrPriceList loads the matching price-list rows once for
 * the whole package. It filters them for each argument row by material, unit, quantity band, date
 * window, organisation and supplier, and can narrow them further by comparing price-affecting
 * auxiliary property values. A sorter then picks one row, which becomes a PurPriceResult, and
 * GetLocalCurPrice converts the chosen results into the local currency in place, caching each
 * exchange rate. Every input row yields exactly one result, in input order: a matched price or an
 * empty default. Sale price arrays and discount arrays are delegated to SalePriceService, while
 * the fast sale price and discount detail methods query their tables directly.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using static IxbeNo.Core.BD.Enums;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.Args.Sorter;
using IxbeNo.SCM.App.Core.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.SAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    public partial class PriceService : IPriceService
    {
        private void AddVMIPriceResult(List<PurPriceResult> results, List<PurPriceTempSqlResult> matchResults, PurPriceArgs priceArgItem, AbstractPurPriceSorter sorter)
        {
            // The sorter picks the one candidate that wins by its rule; a null pick falls through
            // to an empty default, so this still adds exactly one result per argument row.
            var matchItem = sorter.GetPriceResultItemByRule(matchResults, priceArgItem);
            if (matchItem != null)
            {
                results.Add(ConvertVMIPriceResult(priceArgItem.Row, matchItem));
            }
            else
            {
                results.Add(GetEmptyDefaultPriceResult(priceArgItem.Row));
            }
        }

        /// <summary>
        /// 库存组织、供应商寄售入库取寄售价目表VMI寄售价格
        /// </summary>
        /// <param name="row">行号</param>
        /// <param name="sqlResult">原查到的价目表信息</param>
        /// <returns>取定VMI价格后放置于PurPriceResult中的价目表信息</returns>
        private PurPriceResult ConvertVMIPriceResult(int row, PurPriceTempSqlResult sqlResult)
        {
            PurPriceResult result = new PurPriceResult();
            result.Row = row;
            result.PriceListId = sqlResult.PriceListId;
            result.PriceRatio = sqlResult.PriceRatio;
            result.Price = sqlResult.Price;
            result.TaxPrice = sqlResult.TaxPrice;
            result.UpperPrice = sqlResult.UpperPrice;
            result.LowerPrice = sqlResult.LowerPrice;
            result.TaxRate = sqlResult.TaxRate;
            result.IsIncludedTax = sqlResult.IsIncludedTax;
            result.IsPriceExcludeTax = sqlResult.IsPriceExcludeTax;
            result.ToQty = sqlResult.ToQty;
            result.FromQty = sqlResult.FromQty;
            result.AuxPropId = sqlResult.AuxPropId;
            result.CurrencyId = sqlResult.CurrencyId;
            result.BillNO = sqlResult.BillNO;
            result.BillRowNO = sqlResult.BillRowNO;
            // Marks the result as coming from a price list, unlike the empty defaults built by
            // GetEmptyDefaultPriceResult.
            result.IsTakePriceList = true;
            // CoreFieldKey names the price field callers should treat as leading, and DefaultPrice
            // mirrors it: a tax-inclusive list leads with TaxPrice, otherwise with the
            // tax-exclusive Price.
            if (result.IsIncludedTax)
            {
                result.CoreFieldKey = "FTaxPriceKey";
                result.DefaultPrice = result.TaxPrice;

            }
            else
            {
                result.CoreFieldKey = "FPriceKey";
                result.DefaultPrice = result.Price;
            }
            return result;
        }

        /// <summary>
        /// Returns one PurPriceResult per entry of PriceArgs, in the same order. Matching and
        /// selection use the price list's own currency, and only the chosen results are converted
        /// to each row's local currency.
        /// </summary>
        public List<PurPriceResult> GetPurchaseLocCurrPriceList(Context ctx, PurPriceArgsPackage priceArgsPackage)
        {
            // A null or empty package yields an empty list rather than null.
            if (priceArgsPackage == null || priceArgsPackage.PriceArgs == null || priceArgsPackage.PriceArgs.Count == 0)
                return new List<PurPriceResult>();
            // A single load serves every argument row. The per-row filtering below works only on
            // this in-memory list.
            List<PurPriceTempSqlResult> matchedPriceItems = LoadMatchedVMIPricelistInfo(ctx, priceArgsPackage);
            List<PurPriceResult> results = new List<PurPriceResult>();
            // With no candidates at all, each row still gets an empty default keyed by its Row, so
            // callers can rely on one result per row. The currency conversion step is skipped on
            // this path.
            if (matchedPriceItems == null || matchedPriceItems.Count() == 0)
            {
                List<PurPriceResult> emptyResults = new List<PurPriceResult>();
                foreach (PurPriceArgs priceArgItem in priceArgsPackage.PriceArgs)
                {
                    emptyResults.Add(GetEmptyDefaultPriceResult(priceArgItem.Row));
                }
                return emptyResults;
            }

            // The auxiliary-property path adds a second filter that compares property values. The
            // simple path matches on material, unit, quantity, dates, organisation and supplier
            // only.
            if (!CheckIsUsingAuxProConfig(ctx, priceArgsPackage, matchedPriceItems))
            {
                results = GetLocCurrMatchPriceItemsWithNoAuxPro(ctx, priceArgsPackage, matchedPriceItems);
            }
            else
            {
                results = GetLocCurrMatchPriceItemsWithAuxPro(ctx, priceArgsPackage, matchedPriceItems);
            }
            // Conversion runs after selection and edits the result objects in place. Results whose
            // currency already equals LocalCurrId keep their original values.
            GetLocalCurPrice(ctx, results);
            return results;
        }

        #region Helper Methods

        /// <summary>
        /// Builds the sorter once per call and reuses it for every row. Each row's candidates come
        /// from the simple filter alone.
        /// </summary>
        private List<PurPriceResult> GetLocCurrMatchPriceItemsWithNoAuxPro(Context ctx, PurPriceArgsPackage priceArgsPackage, List<PurPriceTempSqlResult> tempSqlResults)
        {
            List<PurPriceResult> results = new List<PurPriceResult>();
            AbstractPurPriceSorter sorter = GetPurPriceSorter(ctx);
            foreach (PurPriceArgs priceArgItem in priceArgsPackage.PriceArgs)
            {
                var matchTempResults = GetLocCurrSimpleMatchTempResults(tempSqlResults, priceArgItem);
                AddPriceResultForMFG(results, matchTempResults, priceArgItem, sorter);
            }
            return results;
        }

        private List<PurPriceResult> GetLocCurrMatchPriceItemsWithAuxPro(Context ctx, PurPriceArgsPackage priceArgsPackage, List<PurPriceTempSqlResult> tempSqlResults)
        {
            List<PurPriceResult> results = new List<PurPriceResult>();
            // Holds the auxiliary property objects of the loaded price-list rows, keyed by
            // AuxPropId, so each candidate's values can be looked up without another query.
            var priceListAuxProObjDict = LoadPriceListAuxProObject(ctx, tempSqlResults);
            // Loaded for all materials in the candidate set at once. It tells, per material, which
            // auxiliary properties affect price.
            MaterialAffectPriceAuxProArgPackage matAffectPriceAuxProArgs = LoadMaterialAffectPriceAuxProArgs(ctx, tempSqlResults.Select(p => p.MaterialId).ToList());
            AbstractPurPriceSorter sorter = GetPurPriceSorter(ctx);
            foreach (PurPriceArgs priceArgItem in priceArgsPackage.PriceArgs)
            {
                var matchTempResults = GetLocCurrSimpleMatchTempResults(tempSqlResults, priceArgItem);
                // No basic match means no aux comparison is needed, so the row gets an empty
                // default and the loop moves on.
                if (matchTempResults == null || matchTempResults.Count() == 0)
                {
                    results.Add(GetEmptyDefaultPriceResult(priceArgItem.Row));
                    continue;
                }
                var desAuxPro = priceArgItem.AuxProp;
                var desAuxProId = priceArgItem.AuxPropId;
                List<PurPriceTempSqlResult> subMatchTempResults = new List<PurPriceTempSqlResult>();
                foreach (var sourceItem in matchTempResults)
                {
                    var sourceAuxPropId = sourceItem.AuxPropId;
                    var sourceMatId = sourceItem.MaterialId;
                    // Neither the document row nor the price-list row carries an auxiliary
                    // property, so the candidate is kept as it is.
                    if (desAuxProId == 0 && sourceAuxPropId == 0)
                    {
                        subMatchTempResults.Add(sourceItem);
                        continue;
                    }
                    // When the material has no price-affecting auxiliary properties, any
                    // difference in auxiliary values is ignored and the candidate is kept.
                    var args = matAffectPriceAuxProArgs.GetArgs(sourceMatId);
                    if (args == null || args.Count() == 0)
                    {
                        subMatchTempResults.Add(sourceItem);
                        continue;
                    }
                    DynamicObject premierSouAuxPro = null;
                    // A price-list row whose AuxPropId has no loaded object is treated as having
                    // no auxiliary values.
                    if (priceListAuxProObjDict.ContainsKey(sourceItem.AuxPropId))
                    {
                        premierSouAuxPro = priceListAuxProObjDict[sourceAuxPropId];
                    }
                    // Both sides lack an auxiliary object, so there is nothing to compare and the
                    // candidate is kept.
                    if (desAuxPro == null && premierSouAuxPro == null)
                    {
                        subMatchTempResults.Add(sourceItem);
                        continue;
                    }
                    bool isMatch = true;
                    // Every price-affecting property must agree, and the first mismatch rejects
                    // the candidate. A missing object on one side counts as a match only while the
                    // other side's value for that property is blank.
                    foreach (var argItem in args)
                    {
                        string premierKey = string.Empty;
                        // The field key depends on the property's value type. For property id
                        // 1001, value type 2 gives "F1001", and any other type gives "F1001_Id".
                        if (argItem.AuxPropertyValueType == 2)
                        {
                            premierKey = "F" + argItem.AuxPropertyId;
                        }
                        else
                        {
                            premierKey = "F" + argItem.AuxPropertyId + "_Id";
                        }
                        // Only the document row has auxiliary values. A filled value here cannot
                        // be matched by a price-list row without them, so the candidate is
                        // rejected.
                        if (desAuxPro != null && premierSouAuxPro == null)
                        {
                            if (string.IsNullOrWhiteSpace(Convert.ToString(desAuxPro[premierKey])))
                            {
                                continue;
                            }
                            isMatch = false;
                            break;
                        }
                        else if (desAuxPro == null && premierSouAuxPro != null)
                        {
                            if (string.IsNullOrWhiteSpace(Convert.ToString(premierSouAuxPro[premierKey])))
                            {
                                continue;
                            }
                            isMatch = false;
                            break;
                        }
                        else if (desAuxPro != null && premierSouAuxPro != null)
                        {
                            // Both sides are compared as trimmed strings, so two blank values
                            // match, and "A " against "A" also matches.
                            if (Convert.ToString(desAuxPro[premierKey]).Trim() != Convert.ToString(premierSouAuxPro[premierKey]).Trim())
                            {
                                isMatch = false;
                                break;
                            }
                            continue;
                        }
                    }
                    if (isMatch)
                    {
                        subMatchTempResults.Add(sourceItem);
                    }
                }

                // The sorter chooses among the surviving candidates. If it returns null, for
                // example because every candidate was rejected, the row gets an empty default.
                AddPriceResultForMFG(results, subMatchTempResults, priceArgItem, sorter);
            }

            return results;
        }

        /// <summary>
        /// Keeps candidates whose validity window and quantity band cover the row. Examples: a band
        /// of FromQty 0 and ToQty 100 accepts Qty 100 but not Qty 0, because the lower bound is
        /// strict. ToQty 0 means no upper bound.
        /// </summary>
        private List<PurPriceTempSqlResult> GetLocCurrSimpleMatchTempResults(List<PurPriceTempSqlResult> tempSqlResults, PurPriceArgs priceArgItem)
        {
            return tempSqlResults.Where(p =>
                       {
                           // The effective date is inclusive and the expiry date is exclusive.
                           // Material and supplier are compared by master id.
                           if (p.MaterialMasterId == priceArgItem.MaterialMasterId && p.UnitId == priceArgItem.UnitId
                               && p.FromQty < priceArgItem.Qty && p.EffectiveDate <= priceArgItem.Date && p.ExpiryDate > priceArgItem.Date)
                           {
                               // A price list applies when the row's purchase organisation is
                               // either its purchase organisation or its issue organisation.
                               if (p.PurchaseOrgId == priceArgItem.PurchaseOrgId || p.IssueOrgId == priceArgItem.PurchaseOrgId)
                               {
                                   // SupplierMasterId 0 on the price-list row means it applies to
                                   // any supplier.
                                   if (p.SupplierMasterId == priceArgItem.SupplierMasterId || p.SupplierMasterId == 0)
                                   {
                                       return (p.ToQty >= priceArgItem.Qty) || (p.ToQty == 0);
                                   }

                               }
                           }
                           return false;
                       }).ToList();
        }

        /// <summary>
        /// 根据输入的单据行和价目表简化数据结果生成输出结果放置于输出结果集中
        /// </summary>
        /// <param name="results">输出结果集</param>
        /// <param name="matchResults">价目表简化数据结果</param>
        /// <param name="priceArgItem">单据输入行</param>
        /// <param name="sorter">排序器</param>
        private void AddPriceResultForMFG(List<PurPriceResult> results, List<PurPriceTempSqlResult> matchResults, PurPriceArgs priceArgItem, AbstractPurPriceSorter sorter)
        {
            var matchItem = sorter.GetPriceResultItemByRule(matchResults, priceArgItem);
            if (matchItem != null)
            {
                // The row's LocalCurrId is copied into the result because GetLocalCurPrice later
                // reads it as the conversion target.
                results.Add(ConvertLocCurrPriceResult(priceArgItem.Row, priceArgItem.LocalCurrId, matchItem));
            }
            else
            {
                results.Add(GetEmptyDefaultPriceResult(priceArgItem.Row));
            }
        }

        /// <summary>
        /// Uses the same mapping as ConvertVMIPriceResult, except that it records LocalCurrId and
        /// does not copy IsPriceExcludeTax.
        /// </summary>
        private PurPriceResult ConvertLocCurrPriceResult(int row, long localCurrId, PurPriceTempSqlResult sqlResult)
        {
            PurPriceResult result = new PurPriceResult();
            result.Row = row;
            result.LocalCurrId = localCurrId;
            result.PriceListId = sqlResult.PriceListId;
            result.PriceRatio = sqlResult.PriceRatio;
            result.Price = sqlResult.Price;
            result.TaxPrice = sqlResult.TaxPrice;
            result.UpperPrice = sqlResult.UpperPrice;
            result.LowerPrice = sqlResult.LowerPrice;
            result.TaxRate = sqlResult.TaxRate;
            result.IsIncludedTax = sqlResult.IsIncludedTax;
            result.ToQty = sqlResult.ToQty;
            result.FromQty = sqlResult.FromQty;
            result.AuxPropId = sqlResult.AuxPropId;
            result.CurrencyId = sqlResult.CurrencyId;
            result.BillNO = sqlResult.BillNO;
            result.BillRowNO = sqlResult.BillRowNO;
            result.IsTakePriceList = true;
            if (result.IsIncludedTax)
            {
                result.CoreFieldKey = "FTaxPriceKey";
                result.DefaultPrice = result.TaxPrice;
            }
            else
            {
                result.CoreFieldKey = "FPriceKey";
                result.DefaultPrice = result.Price;
            }
            return result;
        }

        /// <summary>
        /// Converts every result whose price currency differs from its LocalCurrId by changing the
        /// objects in place. All rates use the current system time rather than each row's document
        /// date.
        /// </summary>
        private void GetLocalCurPrice(Context ctx, List<PurPriceResult> tempSqlResults)
        {
            // The cache key is "source_target", for example "7_1" for currency 7 into local
            // currency 1. Each currency pair is therefore requested only once per call.
            Dictionary<string, KeyValuePair<decimal, int>> exchangeRate = new Dictionary<string, KeyValuePair<decimal, int>>();
            ITimeService timeservice = ServiceFactory.GetTimeService(ctx);
            DateTime now = timeservice.GetSystemDateTime(ctx);
            foreach (var item in tempSqlResults)
            {
                if(item.LocalCurrId != item.CurrencyId)
                {
                    string key = item.CurrencyId + "_" + item.LocalCurrId;
                    if (!exchangeRate.ContainsKey(key))
                    {
                        // Gets both the exchange rate and the rounding precision used for the
                        // converted prices.
                        KeyValuePair<decimal, int> kvExchangeRate = new CommonService().GetExchangeRateAndDecimal(ctx, item.CurrencyId, item.LocalCurrId, 2, now, now);
                        exchangeRate.Add(key, kvExchangeRate);
                    }
                    var kv = exchangeRate[key];
                    decimal rate = kv.Key;
                    int dacemial = exchangeRate[key].Value;//进位精度
                    // TaxPrice, Price, UpperPrice and LowerPrice are each multiplied and rounded
                    // separately to the target precision. DefaultPrice then follows the converted leading price.
                    item.TaxPrice = MathUtil.Round(item.TaxPrice * rate, dacemial);
                    item.Price = MathUtil.Round(item.Price * rate, dacemial);
                    item.UpperPrice = MathUtil.Round(item.UpperPrice * rate, dacemial);
                    item.LowerPrice = MathUtil.Round(item.LowerPrice * rate, dacemial);
                    // Example: TaxPrice 10.005, rate 6.5 and precision 2 give 65.0325, which
                    // rounds to 65.03. For a tax-inclusive result, DefaultPrice then becomes
                    // 65.03.
                    item.DefaultPrice = item.IsIncludedTax ? item.TaxPrice : item.Price;
                }
            }
        }

        public List<PriceResult> GetSalPriceArray(Context ctx, PriceArgs priceArg)
        {
            // Passes the call straight to SalePriceService; no filtering is done here.
            return new SalePriceService().GetSalPriceArray(ctx, priceArg);
        }

        /// <summary>
        /// Returns null, not an empty dictionary, when no material numbers are given. Otherwise the
        /// results are keyed by material id, not by the numbers passed in.
        /// </summary>
        public Dictionary<long, FastPriceResult> GetSalPriceFastByMaterial(Kingdee.BOS.Context ctx, List<string> lstMatNumbers)
        {
            if (lstMatNumbers == null || lstMatNumbers.Count < 1)
            {
                return null;
            }
            // Only entries valid at the current system time are read, and both the effective and
            // expiry dates are inclusive here.
            DateTime now = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            Dictionary<long, FastPriceResult> dictFastPriceResult = new Dictionary<long, FastPriceResult>();
            // The material numbers travel as one table-valued parameter that is split on commas in
            // SQL. The cardinality hint is built from the list size.
            string sql = string.Format(@"select PE.FMATERIALID,PE.FPRICE,PE.FDownPrice,PE.FId From T_SAL_PRICELISTENTRY PE
                            inner join t_BD_Material Mat On Mat.FMaterialId=PE.FMaterialId
                            inner join (SELECT {0} FID FROM TABLE(fn_StrSplit(@FMatNumbers,',',2))SS) B ON B.FID=Mat.FNumber 
                            Where PE.FEFFECTIVEDATE<=@FNow And PE.FEXPRIYDATE>=@FNow", SCMCommonUtil.GetCardinalityString(ctx, "SS", lstMatNumbers.Count));
            List<Kingdee.BOS.SqlParam> para = new List<Kingdee.BOS.SqlParam>()
            {
                new Kingdee.BOS.SqlParam("@FMatNumbers",Kingdee.BOS.KDDbType.udt_varchartable,lstMatNumbers.ToArray()),
                new Kingdee.BOS.SqlParam("@FNow",Kingdee.BOS.KDDbType.DateTime,now)
            };
            using (IDataReader reader = Kingdee.BOS.App.Data.DBUtils.ExecuteReader(ctx, sql, para))
            {
                long matId = 0;
                while (reader.Read())
                {
                    FastPriceResult pr = new FastPriceResult();
                    matId = Convert.ToInt64(reader["FMATERIALID"]);
                    pr.Price = Convert.ToDecimal(reader["FPRICE"]);
                    pr.DownPrice = Convert.ToDecimal(reader["FDownPrice"]);
                    pr.MaterialId = matId;
                    pr.PriceListId = Convert.ToInt64(reader["FId"]);
                    //价目表明细未启用辅助属性，不会出现重复，但是有可能一个物料在当前查询条件下存在多行价格，由于不涉及数量条件
                    //所以默认取第一行，业务考虑由BD_MATERIAL字段缓存价格

                    if (!dictFastPriceResult.Keys.Contains(matId))
                    {
                        dictFastPriceResult.Add(matId, pr);
                    }
                }
            }
            return dictFastPriceResult;
        }

        /// <summary>
        /// True when the material's inventory properties include the BOM property and it is both
        /// enabled and marked as affecting price. The loop stops at the first such entry.
        /// </summary>
        private bool CheckMaterialIsEnableBomAndAffactPrice(DynamicObject materialObj)
        {
            bool isResult = false;
            DynamicObjectCollection materialInvPtys = materialObj["MaterialInvPty"] as DynamicObjectCollection;
            foreach (DynamicObject item in materialInvPtys)
            {
                if ((Convert.ToInt32(item["InvPtyId_Id"]) == (int)Enu_MtrlInvpty.BomInvpty) && (Convert.ToBoolean(item["IsEnable"])) && (Convert.ToBoolean(item["IsAffectPrice"])))
                {
                    isResult = true;
                    break;
                }
            }
            return isResult;
        }

        /// <summary>
        /// Works the same way as the BOM check, but for the lot inventory property.
        /// </summary>
        private bool CheckMaterialIsEnableLotAndAffactPrice(DynamicObject materialObj)
        {
            bool isResult = false;
            DynamicObjectCollection materialInvPtys = materialObj["MaterialInvPty"] as DynamicObjectCollection;
            foreach (DynamicObject item in materialInvPtys)
            {
                if ((Convert.ToInt32(item["InvPtyId_Id"]) == (int)Enu_MtrlInvpty.LotInvPty) && (Convert.ToBoolean(item["IsEnable"])) && (Convert.ToBoolean(item["IsAffectPrice"])))
                {
                    isResult = true;
                    break;
                }
            }
            return isResult;
        }

        /// <summary>
        /// Wraps the three ids into the argument object the unit conversion service expects, and
        /// returns the service's result unchanged.
        /// </summary>
        private UnitConvert GetConvertRate(Context ctx, IUnitConvertService unitConvertService, long srcUnitId, long destUnitId, long materialId)
        {
            GetUnitConvertRateArgs convertArgs = new GetUnitConvertRateArgs();
            convertArgs.SourceUnitId = srcUnitId;
            convertArgs.DestUnitId = destUnitId;
            convertArgs.MaterialId = materialId;
            return unitConvertService.GetUnitConvertRate(ctx, convertArgs);
        }

        /// <summary>
        /// A null or empty array gives null, and a single item is returned as it is. With two or
        /// more items, the second is returned when the first has ToQty 0; otherwise the first is
        /// returned.
        /// </summary>
        private DynamicObject GetDefaultItem(DynamicObject[] priceitems)
        {
            DynamicObject result = null;
            if (!ObjectUtils.IsNullOrEmpty(priceitems) && priceitems.Length > 0)
            {
                if (priceitems.Length == 1)
                {
                    result = priceitems[0];
                }
                else if (Convert.ToDecimal(priceitems[0]["ToQty"]) == 0m)
                {
                    result = priceitems[1];
                }
                else
                {
                    result = priceitems[0];
                }
            }
            return result;
        }
        #endregion

        public List<DiscountResult> GetSalDiscountArray(Context ctx, DiscountArgs discountArg)
        {
            return new SalePriceService().GetSalDiscountArray(ctx, discountArg);
        }

        public DiscountDetailResult GetSalDiscountDetail(Context ctx, long entryId)
        {
            // Reads a single discount entry by its entry id.
            string sql = @"SELECT FCOMPUTEMODE,FDISCOUNTTYPE,FDISCOUNTRATE,FDISCOUNT,FDESCRIPTION FROM T_SAL_DISCOUNTLISTENTRY WHERE FENTRYID=@entryId";
            SqlParam[] paras ={new SqlParam("@entryId",DbType.Int64,entryId)};
            DynamicObjectCollection dycResult = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, paras);
            // An unknown entry id gives null rather than an empty result.
            if (dycResult == null || dycResult.Count == 0)
            {
                return null;
            }
            DiscountDetailResult discountDetail = new DiscountDetailResult();
            discountDetail.DiscountEntryId = entryId;
            // The fields are read by column position, so they rely on the order of the SELECT list
            // above. Reordering those columns would shift the values into the wrong properties.
            discountDetail.ComputeMode = dycResult[0][0].ToString();
            discountDetail.DiscountType = dycResult[0][1].ToString();
            discountDetail.DiscountRate = Convert.ToDecimal(dycResult[0][2]);
            discountDetail.Discount = Convert.ToDecimal(dycResult[0][3]);
            discountDetail.Description = dycResult[0][4].ToString();
            return discountDetail;
        }

        /// <summary>
        /// Basis "A" checks the band against the quantity, and basis "B" checks it against the
        /// amount. Both bounds are inclusive, and 0 leaves a bound open. Example: FromQty 10 and
        /// ToQty 0 accept qty 15 under "A". Any other basis is invalid.
        /// </summary>
        private bool IsValidPurDiscountItem(DynamicObject discountitem, decimal qty, decimal amount)
        {
            decimal fromQty = Convert.ToDecimal(discountitem["FromQty"]);
            decimal toQty = Convert.ToDecimal(discountitem["ToQty"]);
            if ((discountitem["DISCOUNTACCORDING"].ToString() == "A" && ((fromQty <= qty || fromQty == 0) && (toQty >= qty || toQty == 0))
                || (discountitem["DISCOUNTACCORDING"].ToString() == "B" && ((fromQty <= amount || fromQty == 0) && (toQty >= amount || toQty == 0)))))
                return true;
            return false;
        }

        private bool IsValidSalDiscountItem(DynamicObject discountitem, decimal qty, decimal amount)
        {
            decimal fromQty = Convert.ToDecimal(discountitem["FromQty"]);
            decimal toQty = Convert.ToDecimal(discountitem["ToQty"]);
            // Unlike the purchase check, a sale discount entry qualifies only if it is set to
            // apply automatically. Otherwise it is rejected before any bound is tested.
            bool isAutoApplicationDiscount = Convert.ToBoolean(discountitem["AutoApplicationDiscount"]);
            if (!isAutoApplicationDiscount)
            {
                return false;
            }
            if (discountitem["DISCOUNTACCORDING"].ToString() == "A")
            {
                if (fromQty <= qty || fromQty == 0)
                {
                    if (toQty >= qty || toQty == 0)
                    {
                        return true;
                    }
                }
            }
            // This block is reached when basis "A" fails or the basis is not "A". It passes only
            // for basis "B" with the amount inside the band.
            if (discountitem["DISCOUNTACCORDING"].ToString() == "B")
            {
                if (fromQty <= amount || fromQty == 0)
                {
                    if (toQty >= amount || toQty == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Queries only the material's category field, filtering by the material id. It returns
        /// null when no material matches.
        /// </summary>
        private DynamicObject GetMaterial(Context ctx, long materialId)
        {
            List<SelectorItemInfo> selector = new List<SelectorItemInfo>();
            selector.Add(new SelectorItemInfo("FCategoryID"));
            string whereStr = " FMATERIALID=@materialId";
            QueryBuilderParemeter para = new QueryBuilderParemeter();
            para.FormId = "BD_MATERIAL";
            para.SelectItems = selector;
            para.FilterClauseWihtKey = whereStr;
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@materialId", DbType.Int64, materialId));
            IQueryService queryService = ServiceHelper.GetService<IQueryService>();
            DynamicObjectCollection materialObjs = queryService.GetDynamicObjectCollection(ctx, para, parameters);
            return materialObjs.FirstOrDefault();
        }
    }
}
