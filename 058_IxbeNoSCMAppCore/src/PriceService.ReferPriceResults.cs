/*
 * Turns rows from a reference-price query into per-line reference prices for a purchase pricing
 * request, as part of the PriceService class. GetSimpleMatchedTempResults narrows candidate rows
 * to those matching one request detail, and ConvertReferPriceResult copies a row while stamping it
 * with the request line's row number. SummaryPriceHistory relies on that Row value: it groups rows
 * by Row and, depending on PriceType, takes the last, average, lowest or highest price for each
 * request detail. A detail with no rows gets a zero price in its own currency.
 * LoadPriceListAuxProObject separately loads auxiliary-property objects for the rows' AuxPropId
 * values, keyed by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Bill;

using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PRD;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.Args;

using IxbeNo.SCM.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    ///  价格服务类
    /// </summary>
    public partial class PriceService : IPriceService
    {
        /// <summary>
        /// 获取简易价目表匹配结果
        /// </summary>
        /// <param name="tempSqlResults"></param>
        /// <param name="priceArgItem"></param>
        /// <returns></returns>
        private List<PurReferPriceTmpResult> GetSimpleMatchedTempResults(List<PurReferPriceTmpResult> tempSqlResults, PurReferPriceDetail priceArgItem)
        {
            // A SupplierId of zero means the supplier is not filtered on. For a nonzero SupplierId
            // the filter compares SupplierMasterId, not SupplierId, so the detail's
            // SupplierMasterId must be filled in.
            if (priceArgItem.SupplierId == 0)
            {
                // When IsMatchLot is false, lots are ignored. When it is true, the row's Lot must
                // equal the detail's Lot exactly.
                if (!priceArgItem.IsMatchLot)
                {
                    // Each branch returns a new list that is empty when nothing matches. The input
                    // list is not changed.
                    return tempSqlResults.Where(p =>
                           p.CurrencyId == priceArgItem.CurrencyId
                        && p.MaterialMasterId == priceArgItem.MaterialMasterId
                        && p.UnitId == priceArgItem.UnitId
                        && p.PurchaseOrgId == priceArgItem.PurchaseOrgId).ToList();
                }
                else
                {
                    return tempSqlResults.Where(p =>
                           p.CurrencyId == priceArgItem.CurrencyId
                        && p.MaterialMasterId == priceArgItem.MaterialMasterId
                        && p.UnitId == priceArgItem.UnitId
                        && p.Lot == priceArgItem.Lot
                        && p.PurchaseOrgId == priceArgItem.PurchaseOrgId).ToList();
                }
            }
            else
            {
                if (!priceArgItem.IsMatchLot)
                {
                    return tempSqlResults.Where(p =>
                           p.CurrencyId == priceArgItem.CurrencyId
                        && p.MaterialMasterId == priceArgItem.MaterialMasterId
                        && p.UnitId == priceArgItem.UnitId
                        && p.PurchaseOrgId == priceArgItem.PurchaseOrgId
                        && p.SupplierMasterId == priceArgItem.SupplierMasterId).ToList();
                }
                else
                {
                    return tempSqlResults.Where(p =>
                           p.CurrencyId == priceArgItem.CurrencyId
                        && p.MaterialMasterId == priceArgItem.MaterialMasterId
                        && p.UnitId == priceArgItem.UnitId
                        && p.PurchaseOrgId == priceArgItem.PurchaseOrgId
                        && p.Lot == priceArgItem.Lot
                        && p.SupplierMasterId == priceArgItem.SupplierMasterId).ToList();
                }
            }
        }

        /// <summary>
        /// 转换参考价sql获取结果
        /// </summary>
        /// <param name="row"></param>
        /// <param name="sqlResult"></param>
        /// <returns></returns>
        private PurReferPriceTmpResult ConvertReferPriceResult(int row, PurReferPriceTmpResult sqlResult)
        {
            // The copy carries the caller's row index, so SummaryPriceHistory can group fetched
            // rows back to their request line by Row. Properties not assigned here keep their
            // default values in the copy.
            return new PurReferPriceTmpResult()
            {
                Row = row,
                BillDate = sqlResult.BillDate,
                CreateDate = sqlResult.CreateDate,
                ApproveDate = sqlResult.ApproveDate,
                PurchaseOrgId = sqlResult.PurchaseOrgId,
                CurrencyId = sqlResult.CurrencyId,
                SupplieId = sqlResult.SupplieId,
                MaterialId = sqlResult.MaterialId,
                UnitId = sqlResult.UnitId,
                AuxPropId = sqlResult.AuxPropId,
                Price = sqlResult.Price,
                TaxPrice = sqlResult.TaxPrice,
                Qty = sqlResult.Qty,
                Amount = sqlResult.Amount,
                AllAmount = sqlResult.AllAmount,
                SupplierMasterId = sqlResult.SupplierMasterId,
                MaterialMasterId = sqlResult.MaterialMasterId
            };
        } 
        
        /// <summary>
        /// 历史价汇总计算
        /// </summary>
        /// <param name="tempSqlResults"></param>
        /// <param name="priceArg"></param>
        /// <returns></returns>
        public List<PurReferPriceResult> SummaryPriceHistory(List<PurReferPriceTmpResult> tempSqlResults, PurReferPriceArg priceArg)
        {
            // Each recognised PriceType adds exactly one result per request detail, in detail
            // order. An unrecognised PriceType leaves the list empty.
            List<PurReferPriceResult> priceResults = new List<PurReferPriceResult>();

            // 获取历史参考价
            switch (priceArg.PriceType)
            {
                // LastPrice takes the most recent matching row for each detail. DateType chooses
                // which date decides what "most recent" means.
                case "LastPrice":
                    foreach (var priceArgItem in priceArg.PurReferPriceDetails)
                    {
                        PurReferPriceResult priceItem = new PurReferPriceResult();
                        PurReferPriceTmpResult tempSqlResult = new PurReferPriceTmpResult();
                        // With BillDate, rows on the same bill date are ordered by newest
                        // CreateDate. The other date types have no tie-breaker, so the stable LINQ
                        // sort keeps the first tied row in input order.
                        if (priceArg.DateType == "BillDate")
                        {
                            tempSqlResult = tempSqlResults.Where(p => p.Row == priceArgItem.Row).OrderByDescending(p => p.BillDate).ThenByDescending(p => p.CreateDate).FirstOrDefault();
                        }
                        else if (priceArg.DateType == "CreateDate")
                        {
                            tempSqlResult = tempSqlResults.Where(p => p.Row == priceArgItem.Row).OrderByDescending(p => p.CreateDate).FirstOrDefault();
                        }
                        else
                        {
                            // Any DateType other than "BillDate" or "CreateDate", including null,
                            // falls back to ApproveDate.
                            tempSqlResult = tempSqlResults.Where(p => p.Row == priceArgItem.Row).OrderByDescending(p => p.ApproveDate).FirstOrDefault();
                        }

                        if (tempSqlResult != null)
                        {
                            priceItem.Row = priceArgItem.Row;
                            priceItem.ReferCurrencyId = tempSqlResult.CurrencyId;
                            // A PriceField of "TaxPrice" selects the tax-inclusive price. Any
                            // other value, including null, selects Price.
                            priceItem.ReferPrice = priceArg.PriceField == "TaxPrice" ? tempSqlResult.TaxPrice : tempSqlResult.Price;
                        }
                        else
                        {
                            // When no row matched this detail, the result is a zero price in the
                            // detail's own currency, so callers still get an entry for every row.
                            priceItem.Row = priceArgItem.Row;
                            priceItem.ReferCurrencyId = priceArgItem.CurrencyId;
                            priceItem.ReferPrice = 0;
                        }

                        priceResults.Add(priceItem);
                    }
                    break;
                // AvgPrice is weighted by quantity. For example, rows with Amount 100 and Qty 10
                // and with Amount 60 and Qty 2 give 160 / 12 ≈ 13.33, not 20, which would be the
                // plain mean of unit prices 10 and 30. With PriceField "TaxPrice" the sum uses
                // AllAmount instead of Amount.
                case "AvgPrice":
                    foreach (var priceArgItem in priceArg.PurReferPriceDetails)
                {
                    PurReferPriceResult priceItem = new PurReferPriceResult();

                    //计算时间段内参考单据的总金额
                    decimal sumAmount = priceArg.PriceField == "TaxPrice"
                            ? tempSqlResults.Where(p => p.Row == priceArgItem.Row).Sum(p => p.AllAmount)
                            : tempSqlResults.Where(p => p.Row == priceArgItem.Row).Sum(p => p.Amount);

                    //计算时间段内参考单据的总数量
                    decimal sumQty = tempSqlResults.Where(p => p.Row == priceArgItem.Row).Sum(p => p.Qty);

                    //根据时间段内的参考单据总金额和数量，计算出采购平均价
                    decimal avgPrice = sumQty != 0 ? sumAmount / sumQty : 0;

                    // A total quantity of zero, whether from no rows or from quantities that
                    // cancel out, yields 0 instead of throwing DivideByZeroException. That price
                    // is then stored like any other.
                    priceItem.Row = priceArgItem.Row;
                    // Unlike the other price types, the currency here always comes from the
                    // request detail, not from a matched row, even when rows were found.
                    priceItem.ReferCurrencyId = priceArgItem.CurrencyId;
                    priceItem.ReferPrice = avgPrice;

                    priceResults.Add(priceItem);
                }
                    break;
                // In LowPrice and HightPrice only the exact value "Price" selects the net price,
                // and every other value selects TaxPrice. LastPrice works the other way round: a
                // null PriceField gives Price there but TaxPrice here.
                case "LowPrice":
                    if (priceArg.PriceField == "Price")
                    {
                        foreach (var priceArgItem in priceArg.PurReferPriceDetails)
                        {
                            PurReferPriceResult priceItem = new PurReferPriceResult();
                            // Ascending order puts the cheapest row first. Rows with equal prices
                            // keep their input order, so the earliest one supplies the currency.
                            var tempSqlItem = tempSqlResults.Where(p => p.Row == priceArgItem.Row).OrderBy(p => p.Price).FirstOrDefault();
                            if (tempSqlItem != null)
                            {
                                priceItem.Row = priceArgItem.Row;
                                priceItem.ReferCurrencyId = tempSqlItem.CurrencyId;
                                priceItem.ReferPrice = tempSqlItem.Price;

                            }
                            else
                            {
                                priceItem.Row = priceArgItem.Row;
                                priceItem.ReferCurrencyId = priceArgItem.CurrencyId;
                                priceItem.ReferPrice = 0;
                            }

                            priceResults.Add(priceItem);
                        }
                    }
                    else
                    {
                        foreach (var priceArgItem in priceArg.PurReferPriceDetails)
                        {
                            PurReferPriceResult priceItem = new PurReferPriceResult();
                            var tempSqlItem = tempSqlResults.Where(p => p.Row == priceArgItem.Row).OrderBy(p => p.TaxPrice).FirstOrDefault();

                            if (tempSqlItem != null)
                            {
                                priceItem.Row = priceArgItem.Row;
                                priceItem.ReferCurrencyId = tempSqlItem.CurrencyId;
                                priceItem.ReferPrice = tempSqlItem.TaxPrice;

                            }
                            else
                            {
                                priceItem.Row = priceArgItem.Row;
                                priceItem.ReferCurrencyId = priceArgItem.CurrencyId;
                                priceItem.ReferPrice = 0;
                            }

                            priceResults.Add(priceItem);
                        }
                    }
                    break;
                // HightPrice mirrors LowPrice but orders descending, so the most expensive row
                // wins. An empty match still gives zero in the detail's currency.
                case "HightPrice":
                    if (priceArg.PriceField == "Price")
                    {
                        foreach (var priceArgItem in priceArg.PurReferPriceDetails)
                        {
                            PurReferPriceResult priceItem = new PurReferPriceResult();
                            var tempSqlItem = tempSqlResults.Where(p => p.Row == priceArgItem.Row).OrderByDescending(p => p.Price).FirstOrDefault();
                            if (tempSqlItem != null)
                            {
                                priceItem.Row = priceArgItem.Row;
                                priceItem.ReferCurrencyId = tempSqlItem.CurrencyId;
                                priceItem.ReferPrice = tempSqlItem.Price;

                            }
                            else
                            {
                                priceItem.Row = priceArgItem.Row;
                                priceItem.ReferCurrencyId = priceArgItem.CurrencyId;
                                priceItem.ReferPrice = 0;
                            }

                            priceResults.Add(priceItem);
                        }
                    }
                    else
                    {
                        foreach (var priceArgItem in priceArg.PurReferPriceDetails)
                        {
                            PurReferPriceResult priceItem = new PurReferPriceResult();
                            var tempSqlItem = tempSqlResults.Where(p => p.Row == priceArgItem.Row).OrderByDescending(p => p.TaxPrice).FirstOrDefault();

                            if (tempSqlItem != null)
                            {
                                priceItem.Row = priceArgItem.Row;
                                priceItem.ReferCurrencyId = tempSqlItem.CurrencyId;
                                priceItem.ReferPrice = tempSqlItem.TaxPrice;

                            }
                            else
                            {
                                priceItem.Row = priceArgItem.Row;
                                priceItem.ReferCurrencyId = priceArgItem.CurrencyId;
                                priceItem.ReferPrice = 0;
                            }

                            priceResults.Add(priceItem);
                        }
                    }
                    break;
                // An unknown PriceType is ignored without error, and the caller receives an empty
                // list.
                default:
                    break;
            }

            return priceResults;
        }

        /// <summary>
        /// 统一读取辅助属性
        /// </summary>
        /// <returns></returns>
        private Dictionary<long, DynamicObject> LoadPriceListAuxProObject(Context ctx, List<PurReferPriceTmpResult> tempSqlResults)
        {
            // 找到业务对象
            IMetaDataService metaSrv = ServiceFactory.GetService<IMetaDataService>(ctx);
            // Form metadata for "BD_FLEXSITEMDETAILV" is loaded only to obtain its dynamic object
            // type, which tells LoadFromCache how to build the returned objects.
            IViewService viewSrv = ServiceFactory.GetService<IViewService>(ctx);
            FormMetadata meta = (FormMetadata)metaSrv.Load(ctx, "BD_FLEXSITEMDETAILV", true);
            // This is an initial key array. It is replaced when there are ids to load and is never
            // passed to the load when there are none.
            object[] lstObjPKId = new object[] { 0 };
            DynamicObject[] objs = null;
            Dictionary<long, DynamicObject> priceResults = new Dictionary<long, DynamicObject>();

            // 装载物料辅助属性信息
            var lstMaterialAuxProId = tempSqlResults.Where(p => p.AuxPropId > 0).Select(p=>p.AuxPropId).Distinct().ToList();
            if (lstMaterialAuxProId != null && lstMaterialAuxProId.Count() > 0)
            {
                // 将数据装入PK集合
                lstObjPKId = new object[lstMaterialAuxProId.Count];
                // The ids are copied into an object array because LoadFromCache takes primary keys
                // as objects.
                for (int index = 0; index < lstObjPKId.Length; index++)
                {
                    lstObjPKId[index] = lstMaterialAuxProId[index];
                }

                // 获取辅助属性数据信息
                objs = viewSrv.LoadFromCache(ctx, lstObjPKId, meta.BusinessInfo.GetDynamicObjectType());
                if (objs != null && objs.Count() > 0)
                {
                    foreach (var item in objs)
                    {
                        var materialAuxProId = Convert.ToInt64(item["id"]);
                        // If the same id comes back more than once, the first object is kept and
                        // later ones are ignored instead of throwing on Add.
                        if (!priceResults.ContainsKey(materialAuxProId))
                        {
                            priceResults.Add(materialAuxProId, item);
                        }
                    }                    
                }
            }
            // The dictionary is empty when no row has an auxiliary property or nothing was loaded.
            // Ids that could not be loaded are simply absent, so callers should use TryGetValue or
            // ContainsKey.
            return priceResults;
        }
    }
}
