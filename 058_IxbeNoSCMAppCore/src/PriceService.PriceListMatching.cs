/*
 * Matches purchase price-list entries to a batch of purchase price requests and turns the matches
 * into price results. Price-list rows are read in slices through a batch parameter table keyed by
 * material master, unit, currency and, optionally, price type. Each row becomes a temporary result
 * whose prices are divided by the entry's price coefficient. The auxiliary-property check reports
 * whether any request or row has an auxiliary property id above zero, which separates the plain
 * matching path from the auxiliary one. Both paths can merge requests with equal keys by summing
 * quantities, narrow the temporary rows for each request, and pass them with a configured or
 * default sorter to AddPriceResult. The auxiliary path also compares the auxiliary fields that the
 * material marks as affecting price.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.SCM.Common.BusinessEntity;
using IxbeNo.Core.SCM;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using IxbeNo.SCM.Contracts;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.Args.Sorter;
using IxbeNo.Core.MFG;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 价格服务实现
    /// </summary>
    public partial class PriceService : IPriceService
    {
        #region 私有方法
        /// <summary>
        /// 按分段取价目表信息。
        /// 采购模块的取价接口，使用的表结构是：价目表+价目表分录+价目表-发布        
        /// </summary>
        private List<PurPriceTempSqlResult> LoadMatchedPricelistInfoByStep(Context ctx, PurPriceArgsPackage priceArgsPackage, List<PurSimplePriceArgs> purSimplePriceArgs, DataTable dt, int startIndex, int endIndex, string priceType)
        {
            // Collects one temporary result per matching price-list entry row, and is returned
            // empty when the slice holds no requests.
            List<PurPriceTempSqlResult> matchedTempResults = new List<PurPriceTempSqlResult>();
            //把本段取价参数写入批量查询表
            dt.Rows.Clear();
            // endIndex is exclusive, so a slice from 0 to 500 writes requests 0 through 499. Both
            // bounds must lie within purSimplePriceArgs.
            for (int index = startIndex; index < endIndex; index++)
            {
                PurSimplePriceArgs item = purSimplePriceArgs[index];
                var row = dt.NewRow();
                // Values are written by column position, so positions 0 to 3 must match the layout
                // of the dt passed in.
                row[0] = item.MaterialMasterId;
                row[1] = item.UnitId;
                row[2] = item.CurrencyId;
                // When business type is ignored, column 3 keeps its default value, which matches
                // the FPRICETYPE where expression that is left out below.
                if (!priceArgsPackage.IsIgnoreBusinessType)
                {
                    row[3] = priceType;
                }
                dt.Rows.Add(row);
            }
            //没有参数时不需要到数据库里查询记录
            if (dt.Rows.Count == 0)
            {
                // An empty slice, such as startIndex equal to endIndex, skips the database round
                // trip.
                return matchedTempResults;
            }
            // Parameter rows are joined to the entry table aliased TR. Entries are inner-joined to
            // their head T, and the issue table TC is left-joined, so a head without an issue
            // record still matches.
            BatchSqlParam batch = new BatchSqlParam("T_PUR_PRICELISTENTRY", dt, "");
            batch.TableAliases = "TR";
            batch.AddJoinExpression(" INNER JOIN T_PUR_PRICELIST T ON T.FID=TR.FID ");
            batch.AddJoinExpression(" LEFT JOIN T_PUR_PRICELIST_ISSUE TC ON TC.FID=T.FID ");
            // Each where expression ties a parameter column to the field on the named alias:
            // material master and unit come from the entry, currency from the head.
            batch.AddWhereExpression("FMMASTERID", KDDbType.Int64, "FMMASTERID", "TR");
            batch.AddWhereExpression("FUnitId", KDDbType.Int64, "FUnitId", "TR");
            batch.AddWhereExpression("FCURRENCYID", KDDbType.Int64, "FCURRENCYID", "T");
            if (!priceArgsPackage.IsIgnoreBusinessType)
            {
                // Price type is a head field and is compared only when business type is not
                // ignored.
                batch.AddWhereExpression("FPRICETYPE", KDDbType.String, "FPRICETYPE", "T");
            }
            // The reader below reads these columns by position, so adding, removing or reordering
            // a field here means shifting every index in the loop.
            string selectFiled = @" T.FID,TR.FPriceCoefficient,TR.FPrice,TR.FTaxPrice,
                                       TR.FUpPrice,TR.FDownPrice,TR.FTaxRate,T.FISINCLUDEDTAX,
                                       TR.FToQty,TR.FAuxPropId,
                                       TR.FMMASTERID,TR.FUnitId,T.FCURRENCYID,
                                       T.FCREATEORGID,TC.FISSUEORGID,T.FSupplierMasterId,TR.FPROCESSORGID,
                                       TR.FMaterialId,TR.FEFFECTIVEDATE,TR.FEXPIRYDATE ,TR.FFromQty,
                                       TR.FDEFBASEDATAO,TR.FDEFBASEDATAT,TR.FDEFASSISTANTO ,TR.FDEFASSISTANTT,TR.FDEFTEXTO ,TR.FDEFTEXTT,
                                       TR.FDEFAULTPRICEO ,TR.FDEFAULTPRICET,T.FIsPriceExcludeTax,TR.FENTRYID";
            // Only rows whose head document, head forbid, entry disable and entry row-audit status
            // codes equal these literal values are returned.
            string whereCaluse = " T.FDOCUMENTSTATUS='C' AND T.FFORBIDSTATUS='A' AND TR.FDISABLESTATUS='B' AND TR.FROWAUDITSTATUS='A'  ";
            // A positive HeadPriceListId narrows the search to that one price list; zero or a
            // negative value searches all lists.
            if (priceArgsPackage.HeadPriceListId > 0)
            {
                whereCaluse += string.Format(" AND T.FID ={0} ", priceArgsPackage.HeadPriceListId);
            }

            // The using block disposes of the reader even if a conversion in the loop throws.
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, batch, selectFiled, whereCaluse))
            {
                while (dataReader.Read())
                {
                    PurPriceTempSqlResult sqlResult = new PurPriceTempSqlResult();
                    sqlResult.PriceListId = Convert.ToInt64(dataReader[0]);
                    // A zero coefficient is treated as 1, so the two divisions below never divide
                    // by zero.
                    sqlResult.PriceRatio = Convert.ToDecimal(dataReader[1]) == 0 ? 1 : Convert.ToDecimal(dataReader[1]);//优先返回价格换算系数。如果为0则直接返回1
                    // Example: FPrice 120 with coefficient 12 gives Price 10; with coefficient 0
                    // the ratio becomes 1 and Price stays 120.
                    sqlResult.Price = Convert.ToDecimal(dataReader[2]) / sqlResult.PriceRatio;//用返回价格除以价格换算系数，返回无税价。
                    sqlResult.TaxPrice = Convert.ToDecimal(dataReader[3]) / sqlResult.PriceRatio;//用返回价税价格除以价格换算系数，返回含税价。
                    // The upper and lower limits are taken as stored and are not divided by the
                    // coefficient, unlike the two prices above.
                    sqlResult.UpperPrice = Convert.ToDecimal(dataReader[4]);
                    sqlResult.LowerPrice = Convert.ToDecimal(dataReader[5]);
                    sqlResult.TaxRate = Convert.ToDecimal(dataReader[6]);
                    // Flag columns are compared with the character '1', and any other value reads
                    // as false.
                    sqlResult.IsIncludedTax = Convert.ToChar(dataReader[7]) == '1';
                    sqlResult.ToQty = Convert.ToDecimal(dataReader[8]);
                    sqlResult.AuxPropId = Convert.ToInt64(dataReader[9]);
                    sqlResult.MaterialMasterId = Convert.ToInt64(dataReader[10]);
                    sqlResult.UnitId = Convert.ToInt64(dataReader[11]);
                    sqlResult.CurrencyId = Convert.ToInt64(dataReader[12]);
                    // The head's creation org is exposed as PurchaseOrgId, and a few lines down
                    // the entry's process org is exposed as RequireOrgId.
                    sqlResult.PurchaseOrgId = Convert.ToInt64(dataReader[13]);
                    // TC comes from a left join, so a head without an issue row yields DBNull
                    // here, which is mapped to 0.
                    sqlResult.IssueOrgId = dataReader[14] == DBNull.Value ? 0 : Convert.ToInt64(dataReader[14]);
                    sqlResult.SupplierMasterId = Convert.ToInt64(dataReader[15]);
                    sqlResult.RequireOrgId = Convert.ToInt64(dataReader[16]);
                    sqlResult.MaterialId = Convert.ToInt64(dataReader[17]);
                    sqlResult.EffectiveDate = Convert.ToDateTime(dataReader[18]);
                    sqlResult.ExpiryDate = Convert.ToDateTime(dataReader[19]);
                    sqlResult.FromQty = Convert.ToDecimal(dataReader[20]);
                    sqlResult.DefBaseDataOId = Convert.ToInt64(dataReader[21]);
                    sqlResult.DefBaseDataTId = Convert.ToInt64(dataReader[22]);
                    // Assistant and text values are trimmed so that padding stored in the database
                    // does not reach the results.
                    sqlResult.DefAssistantOId = Convert.ToString(dataReader[23]).Trim();
                    sqlResult.DefAssistantTId = Convert.ToString(dataReader[24]).Trim();
                    sqlResult.DefTextO = Convert.ToString(dataReader[25]).Trim();
                    sqlResult.DefTextT = Convert.ToString(dataReader[26]).Trim();
                    sqlResult.DefaultPriceO = Convert.ToDecimal(dataReader[27]); ;
                    sqlResult.DefaultPriceT = Convert.ToDecimal(dataReader[28]); ;
                    sqlResult.IsPriceExcludeTax = Convert.ToChar(dataReader[29]) == '1';
                    // The entry id identifies the exact price-list row behind this result.
                    sqlResult.PriLstEntryId = Convert.ToInt64(dataReader[30]);
                    matchedTempResults.Add(sqlResult);
                }
            }
            return matchedTempResults;
        }

        /// <summary>
        /// 检查是否使用了辅助属性价格单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="priceArgsPackage">参数</param>
        /// <param name="tempSqlResults">符合条件的取价临时结果集合</param>
        /// <returns>取价参数或价格单中存在辅助属性时返回true</returns>
        private bool CheckIsUsingAuxProConfig(Context ctx, PurPriceArgsPackage priceArgsPackage, List<PurPriceTempSqlResult> tempSqlResults)
        {
            //如果取价参数中有辅助属性信息
            foreach (var item in priceArgsPackage.PriceArgs)
            {
                // Requests are checked first. The first request with a positive auxiliary property
                // id returns true without scanning the price-list rows.
                if (item.AuxPropId > 0)
                {
                    return true;
                }
            }
            //如果找到的价格单中有辅助属性信息
            foreach (var item in tempSqlResults)
            {
                // A price-list row with a positive auxiliary property id also gives true, even
                // when no request carries one.
                if (item.AuxPropId > 0)
                {
                    return true;
                }
            }
            // The result is false when both lists are empty or hold only ids of zero or below.
            return false;
        }

        /// <summary>
        /// 获取指定参数的取价结果（无辅助属性）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="priceArgsPackage">参数</param>
        /// <param name="tempSqlResults">符合条件的取价临时结果集合</param>
        private List<PurPriceResult> GetMatchPriceItemsWithNoAuxPro(Context ctx, PurPriceArgsPackage priceArgsPackage, List<PurPriceTempSqlResult> tempSqlResults)
        {
            List<PurPriceResult> priceResults = new List<PurPriceResult>();

            //如果启用了合并称重数据
            if (priceArgsPackage.IsSumQtyByGroupData)
            {
                //合并报价单参数
                priceArgsPackage.PriceArgs = MergePurPriceArgsWithNoAuxPro(priceArgsPackage.PriceArgs);
            }

            //排序插件
            AbstractPurPriceSorter sortPlugin = GetPurPriceSorter(ctx);
            // When IsSumQtyByGroupData is set, PriceArgs on the caller's package has already been
            // replaced by the merged list, so this loop and any later reader of the package see
            // merged requests. The sorter is resolved once per call, with one configuration read,
            // and is shared by every request.
            foreach (var priceArg in priceArgsPackage.PriceArgs)
            {
                //根据参数筛选
                List<PurPriceTempSqlResult> simpleMatchedResults = GetSimpleMatchTempResults(tempSqlResults, priceArg);
                //添加结果
                AddPriceResult(priceResults, simpleMatchedResults, priceArg, sortPlugin);
            }
            // A request with no candidate rows is still passed to AddPriceResult with an empty
            // list. No default result is added here, unlike the auxiliary path.
            return priceResults;
        }

        /// <summary>
        /// 获取指定参数的取价结果（有辅助属性）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="priceArgsPackage">参数</param>
        /// <param name="tempSqlResults">符合条件的取价临时结果集合</param>
        /// <returns>取价结果</returns>
        private List<PurPriceResult> GetMatchPriceItemsWithAuxPro(Context ctx, PurPriceArgsPackage priceArgsPackage, List<PurPriceTempSqlResult> tempSqlResults)
        {
            List<PurPriceResult> priceResults = new List<PurPriceResult>();

            //获取价目表辅助属性
            var priceListAuxPros = LoadPriceListAuxProObject(ctx, tempSqlResults);
            //获取物料参考辅助属性
            MaterialAffectPriceAuxProArgPackage mtrAffectAuxArgPackage = LoadMaterialAffectPriceAuxProArgs(ctx, tempSqlResults.Select(p => p.MaterialId).ToList());
            //如果启用了合并称重数据
            if (priceArgsPackage.IsSumQtyByGroupData)
            {
                //合并报价单参数
                priceArgsPackage.PriceArgs = MergePurPriceArgsWithAuxPro(ctx, priceArgsPackage);
            }
            //排序插件
            AbstractPurPriceSorter sortPlugin = GetPurPriceSorter(ctx);
            // Auxiliary objects and material reference settings are loaded from tempSqlResults
            // before merging, so they cover every candidate row however the requests are grouped.
            // When merging is enabled it replaces PriceArgs on the caller's package, as in the
            // plain path.
            foreach (var priceArg in priceArgsPackage.PriceArgs)
            {
                //根据参数筛选
                List<PurPriceTempSqlResult> simpleMatchedResults = GetSimpleMatchTempResults(tempSqlResults, priceArg);

                // With no candidate rows, one empty default result is added per entry in
                // MergeRows, so every source row merged into this request still gets a result.
                // MergeRows must therefore be non-null for each request that reaches this branch.
                if (simpleMatchedResults == null || simpleMatchedResults.Count() == 0)
                {
                    foreach (var row in priceArg.MergeRows)
                    {
                        priceResults.Add(GetEmptyDefaultPriceResult(row));

                    }
                    continue;
                }
                DynamicObject priceArgAuxProObject = priceArg.AuxProp;
                long priceArgAuxPropID = priceArg.AuxPropId;

                // Holds the candidates that pass the auxiliary check. It may end up empty and is
                // still passed to AddPriceResult.
                List<PurPriceTempSqlResult> refAffectMatchedResults = new List<PurPriceTempSqlResult>();
                //继续根据物料参考辅助属性筛选
                foreach (PurPriceTempSqlResult tempSqlResult in simpleMatchedResults)
                {
                    long tmpPriceListAuxPropID = tempSqlResult.AuxPropId;
                    long tmpMaterialID = tempSqlResult.MaterialId;
                    // Neither side has an auxiliary property id, so there is nothing to compare.
                    if (priceArgAuxPropID == 0 && tmpPriceListAuxPropID == 0)
                    {
                        refAffectMatchedResults.Add(tempSqlResult);//直接添加，不需校验有没参考
                        continue;
                    }
                    // Reference settings are looked up by the candidate's material, not the
                    // request's.
                    List<MaterialAffectPriceAuxProArg> mtrAffectAuxProArgs = mtrAffectAuxArgPackage.GetArgs(tmpMaterialID);
                    //没参考则直接添加
                    if (mtrAffectAuxProArgs == null || mtrAffectAuxProArgs.Count() == 0)
                    {
                        // A material with no price-affecting auxiliary properties accepts the
                        // candidate whatever its auxiliary values.
                        refAffectMatchedResults.Add(tempSqlResult);
                        continue;
                    }

                    DynamicObject priceListAuxProObject = null;
                    // If the row's auxiliary id is not among the loaded objects, the object stays
                    // null and the row is treated as having no auxiliary values.
                    if (priceListAuxPros.ContainsKey(tempSqlResult.AuxPropId))
                    {
                        priceListAuxProObject = priceListAuxPros[tmpPriceListAuxPropID];
                    }
                    //两边都无辅助属性
                    if (priceArgAuxProObject == null && priceListAuxProObject == null)
                    {
                        // Ids may be nonzero while both objects are null; the row is then accepted
                        // without comparing fields.
                        refAffectMatchedResults.Add(tempSqlResult);
                        continue;
                    }
                    //存在参考，则需要逐项校验辅助属性是否匹配
                    bool result = true;
                    // Every price-affecting property must pass. The first failure sets result to
                    // false and stops the loop.
                    foreach (MaterialAffectPriceAuxProArg mtrAffectAuxProArg in mtrAffectAuxProArgs)
                    {
                        string propFIeldKey = string.Empty;
                        //根据值类型重新组建辅助属性字段名，2为文本类型
                        if (mtrAffectAuxProArg.AuxPropertyValueType == 2)
                        {
                            // Example: property id 1001 with value type 2 is read from field
                            // F1001, and any other value type from F1001_Id.
                            propFIeldKey = string.Format("F{0}", mtrAffectAuxProArg.AuxPropertyId);
                        }
                        else
                        {
                            propFIeldKey = string.Format("F{0}_Id", mtrAffectAuxProArg.AuxPropertyId);
                        }
                        // Only the request has auxiliary values. A blank value for this property
                        // is ignored, while a filled one rejects the row because the price list
                        // has nothing to match it.
                        if (priceArgAuxProObject != null && priceListAuxProObject == null)
                        {
                            if (string.IsNullOrWhiteSpace(Convert.ToString(priceArgAuxProObject[propFIeldKey])))
                            {
                                continue;//辅助属性为空，则不校验
                            }
                            result = false;
                            break;
                        }
                        // Only the price list has auxiliary values; the rule mirrors the case
                        // above.
                        if (priceArgAuxProObject == null && priceListAuxProObject != null)
                        {
                            if (string.IsNullOrWhiteSpace(Convert.ToString(priceListAuxProObject[propFIeldKey])))
                            {
                                continue;
                            }
                            result = false;
                            break;
                        }
                        if (priceArgAuxProObject != null && priceListAuxProObject != null)
                        {
                            // When both sides are present, values are compared as trimmed strings.
                            // So "5" and " 5" match, but a blank on one side and a value on the
                            // other do not.
                            if (Convert.ToString(priceArgAuxProObject[propFIeldKey]).Trim() != Convert.ToString(priceListAuxProObject[propFIeldKey]).Trim())
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                    if (result)
                    {
                        // Only rows that passed every price-affecting property are kept.
                        refAffectMatchedResults.Add(tempSqlResult);
                    }
                }
                AddPriceResult(priceResults, refAffectMatchedResults, priceArg, sortPlugin);
            }
            return priceResults;
        }

        /// <summary>
        /// 获取取价排序插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>排序插件</returns>
        private AbstractPurPriceSorter GetPurPriceSorter(Context ctx)
        {
            // Every path returns a sorter. A blank setting, a plugin that cannot be created, or
            // any exception all fall back to KDDefPurPriceSorter.
            try
            {
                string sql = "SELECT FVALUE from T_PUR_CONFIG WHERE FCODE=@fcode;";
                List<SqlParam> args = new List<SqlParam>();
                // The configuration code is passed as a SQL parameter, not concatenated into the
                // statement.
                args.Add(new SqlParam("@fcode", KDDbType.String, "PurPriceSorter"));
                //获取取价插件参数，如果为空则取系统默认的排序插件
                string plugType = DBUtils.ExecuteScalar<string>(ctx, sql, string.Empty, args.ToArray());
                if (!string.IsNullOrWhiteSpace(plugType))
                {   //插件名字格式为：类型名,程序集名
                    // The stored value is trimmed before it is resolved as a plugin type.
                    AbstractPurPriceSorter instance = CommonService.GetPlugIn<AbstractPurPriceSorter>(plugType.Trim());
                    if (instance == null)
                    {
                        return new KDDefPurPriceSorter();//插件对象为空，则使用系统默认的排序插件
                    }
                    else
                    {
                        return instance;
                    }
                }
                else
                {
                    return new KDDefPurPriceSorter();
                }
            }
            catch (Exception ex)
            {
                // The error is logged at Info level with only its message and does not reach the
                // caller.
                Kingdee.BOS.Log.Logger.Info("PUR", "GetPurPriceSorter:" + ex.Message);
                return new KDDefPurPriceSorter();
            }
        }

        /// <summary>
        /// 无辅助属性引用场景，合并相同物料、单位、币别的记录到一行记录
        /// </summary>
        /// <param name="oldArgs">原取价参数</param>
        /// <returns>合并后的取价参数</returns>
        private List<PurPriceArgs> MergePurPriceArgsWithNoAuxPro(List<PurPriceArgs> oldArgs)
        {
            List<PurPriceArgs> newArgs = new List<PurPriceArgs>();
            // Null or empty input returns a new empty list, never null.
            if (oldArgs == null || oldArgs.Count <= 0)
            {
                return newArgs;
            }
            // Requests are grouped on fifteen key fields, so requests that differ only in
            // quantity, row or auxiliary properties fall into one group. Date is part of the key,
            // so the same material on two dates stays separate.
            var results = oldArgs.GroupBy(p => new { p.CurrencyId, p.MaterialId, p.MaterialMasterId, p.PurchaseOrgId, p.RequireOrgId, p.SupplierMasterId, p.UnitId, p.Date, p.IsPriceExcludeTax, p.DefAssistantOId, p.DefAssistantTId, p.DefBaseDataOId, p.DefBaseDataTId, p.DefTextO, p.DefTextT });
            // Groups come out in the order their first member appears in oldArgs.
            foreach (var item in results)
            {
                // Each group becomes a new object. Fields outside the key, such as the auxiliary
                // property, are not copied and keep their defaults. Example: three requests with
                // quantities 2, 3 and 5 become one request with Qty 10, MergeRows listing the
                // three rows, and Row set to the first.
                newArgs.Add(new PurPriceArgs()
                {
                    CurrencyId = item.Key.CurrencyId,
                    MaterialId = item.Key.MaterialId,
                    PurchaseOrgId = item.Key.PurchaseOrgId,
                    RequireOrgId = item.Key.RequireOrgId,
                    SupplierMasterId = item.Key.SupplierMasterId,
                    UnitId = item.Key.UnitId,
                    MaterialMasterId = item.Key.MaterialMasterId,
                    Date = item.Key.Date,
                    IsPriceExcludeTax = item.Key.IsPriceExcludeTax,
                    DefAssistantOId = item.Key.DefAssistantOId,
                    DefAssistantTId = item.Key.DefAssistantTId,
                    DefBaseDataOId = item.Key.DefBaseDataOId,
                    DefBaseDataTId = item.Key.DefBaseDataTId,
                    DefTextO = item.Key.DefTextO,
                    DefTextT = item.Key.DefTextT,
                    Qty = item.Sum(p => p.Qty),
                    MergeRows = item.Select(p => p.Row).ToList(),
                    Row = item.FirstOrDefault().Row
                });
            }
            return newArgs;
        }

        /// <summary>
        /// 有辅助属性引用场景，合并相同物料、单位、币别且辅助属性引用相同的记录到一行记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="priceArgsPackage">参数</param>
        /// <returns>合并后的取价参数</returns>
        private List<PurPriceArgs> MergePurPriceArgsWithAuxPro(Context ctx, PurPriceArgsPackage priceArgsPackage)
        {
            List<PurPriceArgs> newArgs = new List<PurPriceArgs>();
            if (priceArgsPackage.PriceArgs == null || priceArgsPackage.PriceArgs.Count <= 0)
            {
                return newArgs;
            }
            // Requests without an auxiliary object are merged on the plain key alone and are
            // placed first in the result.
            List<PurPriceArgs> cacheArgs1 = MergePurPriceArgsWithNoAuxPro(priceArgsPackage.PriceArgs.Where(p => p.AuxProp == null).ToList());
            newArgs.AddRange(cacheArgs1);
            List<PurPriceArgs> cacheArgs2 = new List<PurPriceArgs>();
            // Requests that carry an auxiliary object are grouped on the same fifteen fields, then
            // split further below.
            List<PurPriceArgs> filterCacheArgs2 = priceArgsPackage.PriceArgs.Where(p => p.AuxProp != null).ToList();
            // Reference settings are loaded in one call for every request's material, including
            // the requests already merged above.
            MaterialAffectPriceAuxProArgPackage mtrAffectArgsPackage = LoadMaterialAffectPriceAuxProArgs(ctx, priceArgsPackage.PriceArgs.Select(p => p.MaterialId).ToList());
            var results = filterCacheArgs2.GroupBy(p => new { p.CurrencyId, p.MaterialId, p.MaterialMasterId, p.PurchaseOrgId, p.RequireOrgId, p.SupplierMasterId, p.UnitId, p.Date, p.IsPriceExcludeTax, p.DefAssistantOId, p.DefAssistantTId, p.DefBaseDataOId, p.DefBaseDataTId, p.DefTextO, p.DefTextT });
            foreach (var item in results)
            {
                int count = item.Count();
                // A group with a single member keeps the original object unmerged.
                if (count == 1)
                {
                    cacheArgs2.Add(item.FirstOrDefault());
                    continue;
                }
                long tmpMtrId = item.Key.MaterialId;
                List<MaterialAffectPriceAuxProArg> mtrAffectAuxProArgs = mtrAffectArgsPackage.GetArgs(tmpMtrId);
                // Without price-affecting properties, the whole group merges into its first
                // member.
                if (mtrAffectAuxProArgs == null || mtrAffectAuxProArgs.Count() == 0)
                {
                    var tmpItem = MergePurPriceArgItems(item.ToList());
                    if (tmpItem != null)
                    {
                        cacheArgs2.Add(tmpItem);
                    }
                }
                else
                {
                    //按参考辅助属性值组合成键进行合并
                    Dictionary<string, PurPriceArgs> subItems = new Dictionary<string, PurPriceArgs>();
                    // Within a group, members are bucketed only by the values of the
                    // price-affecting auxiliary fields, so other auxiliary fields may differ
                    // inside a bucket.
                    foreach (PurPriceArgs child in item)
                    {
                        string subKey = string.Empty;
                        foreach (MaterialAffectPriceAuxProArg mtrAffectAuxProArg in mtrAffectAuxProArgs)
                        {
                            string propFIeldKey = string.Empty;
                            //根据值类型重新组建辅助属性字段名，2为文本类型
                            if (mtrAffectAuxProArg.AuxPropertyValueType == 2)
                            {
                                propFIeldKey = string.Format("F{0}", mtrAffectAuxProArg.AuxPropertyId);
                            }
                            else
                            {
                                propFIeldKey = string.Format("F{0}_Id", mtrAffectAuxProArg.AuxPropertyId);
                            }
                            // Example: affecting properties 1001 (text type) and 1002 give a key
                            // such as F1001:red;F1002_Id:7; built from this member's values.
                            subKey += string.Format("{0}:{1};", propFIeldKey, child.AuxProp[propFIeldKey]);
                        }
                        // The first member seen for a key becomes the merged object and is changed
                        // in place. Later members add their Qty to it and append their Row to its
                        // existing MergeRows, which must already be non-null.
                        if (subItems.ContainsKey(subKey))
                        {
                            subItems[subKey].Qty += child.Qty;
                            subItems[subKey].MergeRows.Add(child.Row);
                            continue;
                        }
                        subItems.Add(subKey, child);
                    }
                    // Only the bucket representatives are returned; later members remain only
                    // through MergeRows.
                    cacheArgs2.AddRange(subItems.Values);
                }
            }
            newArgs.AddRange(cacheArgs2);
            return newArgs;
        }

        /// <summary>
        /// 合并报价单明细信息
        /// </summary>
        /// <param name="itemArgs">待合并的取价参数</param>
        /// <returns>合并后的取价参数</returns>
        private PurPriceArgs MergePurPriceArgItems(List<PurPriceArgs> itemArgs)
        {
            if (itemArgs == null || itemArgs.Count <= 0)
            {
                // Null or empty input returns null, and the caller above skips that value.
                return null;
            }
            // The first item is reused and changed in place rather than copied, so the caller's
            // object changes. Example: quantities 4 and 6 leave the first item with Qty 10 and
            // MergeRows holding both rows.
            PurPriceArgs newArg = itemArgs.FirstOrDefault();
            newArg.Qty = itemArgs.Sum(p => p.Qty);
            newArg.MergeRows = itemArgs.Select(p => p.Row).ToList();
            return newArg;
        }
        #endregion
    }
}
