/*
 * Builds draft purchase orders from requisition lines that have already been assigned to
 * suppliers. For each supplier in the list, the method groups that supplier's line records by
 * requisition bill type and pushes each group through the requisition-to-purchase-order conversion
 * rule. It then rewrites every generated order's quantities, delivery tolerances, supplier and
 * finance fields, prices, discounts, tax rates and totals from the per-line records. Before that
 * loop it loads supplier master IDs, each requisition entry's bill type, and the rule's
 * source-to-target bill type map. Once every supplier is done, the collected orders get bill
 * numbers and are saved as drafts in a single call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Globalization.Tax;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Globalization.Tax;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.PUR;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 采购公共服务实现类
    /// </summary>
    public partial class PurchaseService : IPurchaseService
    {

        #region 采购供应链定制

        /// <summary>
        /// 采购订单最终下推
        /// </summary>
        public bool FinalPushOrders(Context ctx, Dictionary<string, PurQuotaReqDataInfo> dicPurQuotaReqData, List<long> lstSupplierIds)
        {
            // Collects every rewritten order from all suppliers and bill-type groups, so numbering
            // and draft saving happen once at the end rather than once per push.
            List<DynamicObject> dyPoOrders = new List<DynamicObject>();

            //数据操作相关服务
            //单据转换服务
            IConvertService convertService = ServiceHelper.GetService<IConvertService>();

            //单位换算服务
            IUnitConvertService unitConvertService = IxbeNo.BD.Contracts.ServiceFactory.GetUnitConvertService(ctx);

            //税率服务
            ITaxService taxService = ServiceHelper.GetService<ITaxService>();

            // This first instance is only a placeholder; a fresh parameter object is built for
            // each entry that needs its tax rate matched again.
            TaxRuleConditionParam taxRuleConParam = new TaxRuleConditionParam();

            //折扣列表表缓存
            Dictionary<long, DiscountListPackage> dicDiscountList = new Dictionary<long, DiscountListPackage>();

            // The time service supplies the server's system date, not the client clock.
            ITimeService iTimeService = Kingdee.BOS.Contracts.ServiceFactory.GetTimeService(ctx);

            IPriceService priceService = IxbeNo.SCM.Contracts.ServiceFactory.GetPriceService(ctx);

            // Serves as both dates of the exchange-rate lookup, and as the pricing date when the
            // order's price time point is "1".
            DateTime today = iTimeService.GetSystemDateTime(ctx);

            // Shared helper used for the organisation system profile and for exchange rates; one
            // instance serves the whole run.
            CommonService commonObj = new CommonService();

            // Keyed by purchase organisation ID, not supplier ID: it caches each organisation's
            // "PriceBills" profile value so the profile is read once per organisation across all
            // orders.
            Dictionary<long, string> supplier_PurOrg = new Dictionary<long, string>();

            // Supplier ID to supplier master ID, passed to the price lookup; a supplier missing
            // from this map is priced with master ID 0.
            Dictionary<long, long> supplierID_MasterId = new Dictionary<long, long>();

            // With a null or empty list the query is skipped and the map stays empty.
            if (lstSupplierIds != null && lstSupplierIds.Count > 0)
            {
                // All IDs travel in one table-valued parameter split by a database function; the
                // formatted count only feeds the cardinality hint, not the filter.
                string sqlSql = string.Format(@"select distinct t.fsupplierid,t.fmasterid from t_bd_supplier t
                               inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp )b on t.fsupplierid=b.fid ",
                               lstSupplierIds.Count);
                List<SqlParam> sqlParams = new List<SqlParam>()
                {
                    new SqlParam("@FID", KDDbType.udt_inttable, lstSupplierIds.ToArray())
                };
                // The using block disposes the reader even if a conversion inside the loop throws.
                using (IDataReader rd = DBUtils.ExecuteReader(ctx, sqlSql, sqlParams))
                {
                    while (rd.Read())
                    {
                        long supId = Convert.ToInt64(rd["fsupplierid"]);
                        // Keeps the first master ID returned for a supplier, so a repeated row
                        // cannot throw on Add.
                        if (!supplierID_MasterId.ContainsKey(supId))
                        {
                            supplierID_MasterId.Add(supId, Convert.ToInt64(rd["fmasterid"]));
                        }
                    }
                }
            }

            //转换规则ID
            List<ConvertRuleElement> rules = convertService.GetConvertRules(ctx, "PUR_Requisition", "PUR_PurchaseOrder");
            // Picks the conversion rule by its exact ID from the rules defined between the two
            // forms.
            var rule = rules.FirstOrDefault(t => t.Id == "PUR_Requisition-PUR_PurchaseOrder");

            //目标单据新建策略
            ConvertPolicyElement newPolicy = rule.Policies[6];
            // Casts the policy at index 6 to the bill-type map policy, so this relies on that
            // position in the rule's policy list holding the bill-type mapping.
            var newPolicyCollection = ((BillTypeMapPolicyElement)newPolicy).BillTypeMaps;

            // Source bill type ID to target bill type ID; if a source type is mapped more than
            // once, the first mapping seen is kept.
            Dictionary<string, string> dicTargetBillTypeIds = new Dictionary<string, string>();
            foreach (var item in newPolicyCollection)
            {
                if (!dicTargetBillTypeIds.ContainsKey(item.SourceBillTypeId))
                {
                    dicTargetBillTypeIds.Add(item.SourceBillTypeId, item.TargetBillTypeId);
                }
            }

            Dictionary<long, string> reqid_billtype = new Dictionary<long, string>();
            // Reads the bill type of each requisition entry in the input, excluding one fixed bill
            // type ID; entries of that type get no map entry and their records keep the BillTypeId
            // they arrived with.
            string selectSql = string.Format(@"SELECT tR.fentryid ,t.FBillTypeId
                           from T_PUR_ReqENTRY tR
                           INNER JOIN T_PUR_Requisition T ON tR.FID=t.FID
                           INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp ) b ON tR.fentryid = b.FID 
                           WHERE t.FBillTypeId<>'93591469feb54ca2b08eb635f8b79de3' ", dicPurQuotaReqData.Select(p => p.Value.Entryid).Distinct().Count());

            List<SqlParam> reqParams = new List<SqlParam>();
            // Entry IDs are de-duplicated because one requisition entry can appear under several
            // suppliers in the input.
            reqParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, dicPurQuotaReqData.Select(p => p.Value.Entryid).Distinct().ToArray()));
            using (IDataReader rd = DBUtils.ExecuteReader(ctx, selectSql, reqParams))
            {
                while (rd.Read())
                {
                    long entryid = Convert.ToInt64(rd["fentryid"]);
                    if (!reqid_billtype.ContainsKey(entryid))
                    {
                        reqid_billtype.Add(entryid, Convert.ToString(rd["FBillTypeId"]));
                    }
                }
            }
            // Writes the bill type back onto the caller's record objects, and the grouping below
            // depends on it; every supplier's record for the same entry gets the same value.
            foreach (PurQuotaReqDataInfo item in dicPurQuotaReqData.Values)
            {
                if (reqid_billtype.ContainsKey(item.Entryid))
                {
                    item.BillTypeId = reqid_billtype[item.Entryid];
                }
            }

            // Each supplier is handled on its own, so one order never mixes lines from different
            // suppliers.
            foreach (long supplierId in lstSupplierIds)
            {
                //单据转换
                var result1 = dicPurQuotaReqData.Values
                            .Where(p => p.SupplierId == supplierId)
                            .GroupBy(g => g.BillTypeId);
                // GroupBy never returns null, so only the Count check matters; a supplier with no
                // records in the input produces no push.
                if (result1 != null && result1.Count() > 0)
                {
                    // One push per requisition bill type, so lines from requisitions of different
                    // bill types go into separate orders.
                    foreach (var keyValue in result1)
                    {
                        // Each selected row is built from the record's requisition bill ID, entry
                        // ID (as text), sequence and a fixed form identifier string.
                        ListSelectedRow[] ss = keyValue.Select(p => new ListSelectedRow(p.BillId, Convert.ToString(p.Entryid), p.Seq, "2de921dd84b441de9ae64b7afba4ee72")).ToArray();
                        PushArgs pushArgs = new PushArgs(rule, ss);
                        // When the source bill type has no mapping, TargetBillTypeId is left unset
                        // and the conversion rule picks the target type.
                        if (dicTargetBillTypeIds.ContainsKey(keyValue.Key))
                        {
                            pushArgs.TargetBillTypeId = dicTargetBillTypeIds[keyValue.Key];
                        }

                        OperateOption option = OperateOption.Create();
                        // The flag travels with the push as an operation option variable.
                        option.SetVariableValue("IsQuota", true);

                        ConvertOperationResult pushResult = convertService.Push(ctx, pushArgs, option, true);

                        // The converted orders exist only in memory here; nothing is saved until
                        // the draft call at the end.
                        var targetObjs = pushResult.TargetDataEntities.Select(p => p.DataEntity).ToArray();

                        // Material ID to tax category for the materials on this push's orders,
                        // filled with a fixed default value and overwritten below from the
                        // material master.
                        Dictionary<long, string> materialid_status = new Dictionary<long, string>();
                        foreach (DynamicObject dyPOOrder in targetObjs)
                        {
                            DynamicObjectCollection dycPoOrderEntry = dyPOOrder["POOrderEntry"] as DynamicObjectCollection;
                            foreach (DynamicObject dyPoOrderEntry in dycPoOrderEntry)
                            {
                                long lin = Convert.ToInt64(dyPoOrderEntry["materialid_id"]);
                                // A material that appears on several entries or orders is recorded
                                // once.
                                if (materialid_status.ContainsKey(lin))
                                {
                                    continue;
                                }
                                else
                                {
                                    materialid_status.Add(lin, "63489f1e86944c989c58d97893a2aec2");
                                }
                            }
                        }
                        // The query skips materials whose tax type equals the default value, so
                        // those materials, and materials not found at all, keep the default.
                        string sqlSqlmat = string.Format(@"select distinct fmaterialid,ftaxtype from t_bd_materialbase t
                               inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp)b on t.fmaterialid=b.fid 
                                where ftaxtype<>'63489f1e86944c989c58d97893a2aec2' ",
                                    materialid_status.Keys.Distinct().Count());
                        List<SqlParam> sqlParams = new List<SqlParam>()
                        {
                            new SqlParam("@FID", KDDbType.udt_inttable, materialid_status.Keys.ToArray())
                        };
                        using (IDataReader rd = DBUtils.ExecuteReader(ctx, sqlSqlmat, sqlParams))
                        {
                            while (rd.Read())
                            {
                                long materialid = Convert.ToInt64(rd["fmaterialid"]);
                                // Only materials already collected are updated; the dictionary is
                                // not extended here.
                                if (materialid_status.ContainsKey(materialid))
                                {
                                    materialid_status[materialid] = Convert.ToString(rd["ftaxtype"]);
                                }
                            }
                        }

                        //循环赋值
                        foreach (DynamicObject dyPOOrder in targetObjs)
                        {
                            // Ends up holding the record key of the last link row read, so the
                            // quantity lines and the header fields further down read from the
                            // record of the last link of the last entry.
                            string supId = string.Empty; 
                            DynamicObjectCollection dycPoOrderEntry = dyPOOrder["POOrderEntry"] as DynamicObjectCollection;
                            // The purchase organisation drives both the price-profile cache and
                            // the tax rule lookup for this order.
                            long purOrgId = Convert.ToInt64(dyPOOrder["PurchaseOrgId_id"]);
                            foreach (DynamicObject dyPoOrderEntry in dycPoOrderEntry)
                            {
                                decimal inStockQty = new decimal();
                                decimal baseQty = new decimal();
                                // Link rows point back to the requisition entries this order entry
                                // came from; their quantities are summed.
                                DynamicObjectCollection dycLinkDatarow = dyPoOrderEntry["FPOOrderEntry_Link"] as DynamicObjectCollection;
                                foreach (DynamicObject dyLinkRow in dycLinkDatarow)
                                {

                                    //需求行ID
                                    long sId = Convert.ToInt64(dyLinkRow["Sid"]);
                                    // The record key format is "entryId_supplierId"; for example,
                                    // Sid 1001 with supplier 55 gives "1001_55". A key missing
                                    // from the dictionary makes the indexer below throw
                                    // KeyNotFoundException.
                                    supId = sId.ToString() + "_" + supplierId;
                                    //通过采购员行ID获取基本单位数量
                                    decimal baseUnitQty = dicPurQuotaReqData[supId].BaseQty;
                                    // Both the link's base quantity and its old base quantity are
                                    // replaced by the assigned base quantity, in place of the
                                    // converted values.
                                    dyLinkRow["BaseUnitQty"] = baseUnitQty;
                                    dyLinkRow["BaseUnitQtyOLD"] = baseUnitQty;
                                    // The order entry's base quantity becomes the sum of its link
                                    // rows' assigned base quantities.
                                    baseQty += baseUnitQty;
                                }

                                decimal num = dicPurQuotaReqData[supId].Pururnum;
                                decimal nom = dicPurQuotaReqData[supId].Pururnom;
                                // Converts base quantity to purchase-unit quantity as baseQty *
                                // Pururnom / Pururnum; for example, base 120 with Pururnom 1 and
                                // Pururnum 12 gives 10. A Pururnum of zero makes the decimal
                                // division throw.
                                inStockQty = baseQty * nom / num;

                                // The converted values are read before Qty is overwritten, so the
                                // price-to-purchase unit ratio comes from the converted order.
                                decimal oldqty = Convert.ToDecimal(dyPoOrderEntry["Qty"]);
                                decimal olpriceqty = Convert.ToDecimal(dyPoOrderEntry["PriceUnitQty"]);
                                decimal sclae = 1;
                                if (oldqty != 0)
                                {
                                    // For example, Qty 10 and PriceUnitQty 20 give a ratio of 2;
                                    // when Qty is 0 the ratio falls back to PriceUnitQty itself.
                                    sclae = Convert.ToDecimal(olpriceqty) / Convert.ToDecimal(oldqty);
                                }
                                else { sclae = Convert.ToDecimal(olpriceqty); }


                                // Purchase quantity and the remaining stock-in and receive
                                // quantities all start at the newly computed quantity.
                                dyPoOrderEntry["Qty"] = inStockQty;
                                dyPoOrderEntry["BaseUnitQty"] = baseQty;
                                dyPoOrderEntry["UnitId_ID"] = dicPurQuotaReqData[supId].UnitId;
                                dyPoOrderEntry["DeliveryDate"] = dicPurQuotaReqData[supId].DeliveryDate;
                                dyPoOrderEntry["DeliveryEarlyDate"] = dicPurQuotaReqData[supId].DeliveryDate;
                                dyPoOrderEntry["DeliveryLastDate"] = dicPurQuotaReqData[supId].DeliveryDate;
                                dyPoOrderEntry["RemainStockInQty"] = inStockQty;
                                dyPoOrderEntry["RemainReceiveQty"] = inStockQty;
                                dyPoOrderEntry["IsQuota"] = true;
                                decimal stockBaseDen = 1;
                                decimal purBaseNum = Convert.ToDecimal(dyPoOrderEntry["PurBaseNum"]);
                                if (purBaseNum != 0)
                                {
                                    // Ratio of the stock base denominator to the purchase base
                                    // numerator; for example, StockBaseDen 6 with PurBaseNum 3
                                    // gives 2, so base 120 becomes stock base 240. With PurBaseNum
                                    // 0 the raw denominator is used.
                                    stockBaseDen = Convert.ToDecimal(dyPoOrderEntry["StockBaseDen"]) / Convert.ToDecimal(dyPoOrderEntry["PurBaseNum"]);
                                }
                                else { stockBaseDen = Convert.ToDecimal(dyPoOrderEntry["StockBaseDen"]); }

                                dyPoOrderEntry["StockBaseQty"] = baseQty * stockBaseDen;
                                dyPoOrderEntry["StockQty"] = inStockQty * stockBaseDen;

                                // 收料上下限
                                var dyMaterial = dyPoOrderEntry["MaterialID"] as DynamicObject;
                                // The first row of the material's purchase settings supplies the
                                // receive tolerance percentages.
                                var dycPurConfig= dyMaterial["MaterialPurchase"] as DynamicObjectCollection;
                                decimal recieveMax = 0.0m;
                                decimal receiveMin = 0.0m;
                                // Price-unit quantities are rescaled by the earlier ratio only
                                // when the material has purchase settings; otherwise they keep the
                                // converted values.
                                if (dycPurConfig != null && dycPurConfig.Count > 0)
                                {
                                    dyPoOrderEntry["PriceUnitQty"] = inStockQty * sclae;
                                    dyPoOrderEntry["PriceBaseQty"] = baseQty * sclae;
                                    recieveMax = Convert.ToDecimal(dycPurConfig[0]["ReceiveMaxScale"]);
                                    receiveMin = Convert.ToDecimal(dycPurConfig[0]["ReceiveMinScale"]);
                                }
                                // Tolerances are percentages: quantity 10 with max 5 and min 3
                                // gives a delivery range of 9.7 to 10.5. Without purchase settings
                                // both are 0, so the range collapses to the quantity.
                                dyPoOrderEntry["DeliveryMaxQty"] = inStockQty * (100 + recieveMax) / 100;
                                dyPoOrderEntry["DeliveryMinQty"] = inStockQty * (100 - receiveMin) / 100;
                                dyPoOrderEntry["BaseDeliveryMinQty"] = baseQty * (100 - receiveMin) / 100;
                                dyPoOrderEntry["BaseDeliveryMaxQty"] = baseQty * (100 + recieveMax) / 100;
                                // Every delivery plan row receives the entry's full quantity, so
                                // the plan is not split across rows.
                                var dycDelivPlan = dyPoOrderEntry["POOrderEntryDeliPlan"] as DynamicObjectCollection;
                                foreach (var dyDeliv in dycDelivPlan)
                                {
                                    dyDeliv["PlanQty"] = inStockQty;
                                    dyDeliv["BasePlanQty"] = baseQty;
                                    dyDeliv["BaseDeliRemainQty"] = baseQty; 
                                    dyDeliv["DeliRemainQty"] = inStockQty;
                                }
                            }

                            // Header supplier, provider, settlement and charge parties come from
                            // the record that supId points at after the entry loop.
                            dyPOOrder["SupplierId_Id"] = dicPurQuotaReqData[supId].SupplierId;
                            dyPOOrder["ProviderId_Id"] = dicPurQuotaReqData[supId].ProviderId;
                            dyPOOrder["SettleId_Id"] = dicPurQuotaReqData[supId].SettleId;
                            dyPOOrder["ChargeId_Id"] = dicPurQuotaReqData[supId].ChargeId;
                            var dycPoFinance = dyPOOrder["POOrderFinance"] as DynamicObjectCollection;

                            // Finance data sits in the first row of the finance sub-entity; the
                            // payment condition from the record may be replaced below when it is
                            // 0.
                            dycPoFinance[0]["PayConditionId_ID"] = dicPurQuotaReqData[supId].PayConditionId;

                            //初始化一些价格、核算币别等
                            string value = string.Empty;
                            // Reads the organisation's PriceBills parameter once and reuses it for
                            // later orders of the same organisation.
                            if (supplier_PurOrg.ContainsKey(purOrgId))
                            {
                                value = supplier_PurOrg[purOrgId];
                            }
                            else
                            {
                                value = Convert.ToString(commonObj.GetSystemProfile(ctx, purOrgId, "PUR_SystemParameter", "PriceBills", string.Empty));
                                supplier_PurOrg.Add(purOrgId, value);
                            }
                            // When the profile lists the purchase order form, the supplier's price
                            // list is not copied to the header, but the price lookup below still
                            // runs with header price list 0.
                            bool priceBillsIsNotEmpty = value.Contains("PUR_PurchaseOrder");

                            // Zero means "not found", and the pricing and discount steps below are
                            // skipped on zero.
                            long priceListId = 0;
                            long discountListId = 0;
                            long settlemodeId = 0;
                            var supplierObj = dicPurQuotaReqData[supId].Supplier;
                            DynamicObjectCollection dycSupplierBusiness = supplierObj["SupplierBusiness"] as DynamicObjectCollection;
                            // Only the supplier's first business row is used for price list,
                            // discount list and settlement mode.
                            if (dycSupplierBusiness != null && dycSupplierBusiness.Count > 0)
                            {
                                DynamicObject dySupplierBusiness = dycSupplierBusiness[0];
                                if (!priceBillsIsNotEmpty)
                                {
                                    priceListId = Convert.ToInt64(dySupplierBusiness["PriceListId_id"]);
                                    // The field name "PriceListtId_id" is used exactly as it
                                    // stands.
                                    dycPoFinance[0]["PriceListtId_id"] = priceListId;
                                }
                                discountListId = Convert.ToInt64(dySupplierBusiness["discountlistid_id"]);
                                dycPoFinance[0]["discountlistid_id"] = discountListId;

                                settlemodeId = Convert.ToInt64(dySupplierBusiness["SettleTypeId_Id"]);
                                dycPoFinance[0]["SettleModeId_Id"] = settlemodeId;
                            }

                            long payCurrencyId = 0;
                            DynamicObjectCollection dycSupplierFinance = supplierObj["SupplierFinance"] as DynamicObjectCollection;
                            if (dycSupplierFinance != null && dycSupplierFinance.Count > 0)
                            {
                                DynamicObject dySupplierFinance = dycSupplierFinance[0];
                                payCurrencyId = Convert.ToInt64(dySupplierFinance["PayCurrencyId_Id"]);
                                // The settle currency and exchange rate change only when the
                                // order's settle currency differs from the supplier's pay
                                // currency.
                                if (Convert.ToInt64(dycPoFinance[0]["SettleCurrId_Id"]) != payCurrencyId)
                                {
                                    dycPoFinance[0]["SettleCurrId_Id"] = payCurrencyId;
                                    long localCurrencyId = Convert.ToInt64(dycPoFinance[0]["LocalCurrId_Id"]);
                                    if (localCurrencyId == payCurrencyId)
                                    {
                                        // Same settle and local currency means a rate of 1 without
                                        // a lookup.
                                        dycPoFinance[0]["ExchangeRate"] = 1;
                                    }
                                    else
                                    {
                                        int exchangeTypeId = Convert.ToInt32(dycPoFinance[0]["ExchangeTypeId_Id"]);
                                        // Today is used as both dates of the rate lookup; only the
                                        // rate (the pair's Key) is written, and the decimal part
                                        // of the result is ignored.
                                        var exchangeRateAndDecimal = commonObj.GetExchangeRateAndDecimal(ctx, payCurrencyId, localCurrencyId, exchangeTypeId, today, today);
                                        dycPoFinance[0]["ExchangeRate"] = exchangeRateAndDecimal.Key;
                                    }
                                }
                                // A payment condition of 0 falls back to the one in the supplier's
                                // finance row.
                                if (Convert.ToInt64(dycPoFinance[0]["PayConditionId_ID"]) == 0)
                                {
                                    dycPoFinance[0]["PayConditionId_ID"] = Convert.ToInt64(dySupplierFinance["PayCondition_id"]);
                                }
                            }

                            // Price lookup runs when the organisation's profile lists purchase
                            // orders or the supplier has its own price list.
                            if (priceBillsIsNotEmpty || priceListId > 0)
                            {
                                PurPriceArgsPackage purPriceArgisPackage = new PurPriceArgsPackage();
                                purPriceArgisPackage.BusinessType = Convert.ToString(dyPOOrder["BusinessType"]);
                                purPriceArgisPackage.HeadPriceListId = priceListId;
                                long orgId = Convert.ToInt64(dyPOOrder["PurchaseOrgId_id"]);
                                long supplierMasterId = 0;
                                if (supplierID_MasterId.ContainsKey(supplierId))
                                {
                                    supplierMasterId = supplierID_MasterId[supplierId];
                                }

                                // The order date is the pricing date unless the price time point
                                // says to use the system date.
                                DateTime currentDate = Convert.ToDateTime(dyPOOrder["Date"]);

                                string priceTimePoint = Convert.ToString(dycPoFinance[0]["PriceTimePoint"]);

                                foreach (DynamicObject dyPoOrderEntry in dycPoOrderEntry)
                                {
                                    PurPriceArgs args = new PurPriceArgs();
                                    // Each entry's SEQ becomes the request row; the results below
                                    // are matched back by treating that row as a 1-based position
                                    // in the entry collection.
                                    args.Row = Convert.ToInt32(dyPoOrderEntry["SEQ"]);
                                    args.CurrentBill = "PUR_PurchaseOrder";
                                    args.PurchaseOrgId = orgId;
                                    args.CurrencyId = payCurrencyId;
                                    args.MaterialId = Convert.ToInt64(dyPoOrderEntry["MaterialId_id"]);
                                    var material = dyPoOrderEntry["MaterialId"] as DynamicObject;
                                    args.MaterialMasterId = material == null ? 0 : Convert.ToInt64(material[FormConst.MASTER_ID]);
                                    // Price time point "1" prices at the system date; any other
                                    // value uses the order's own date.
                                    args.Date = (priceTimePoint == "1") ? today : currentDate;
                                    args.UnitId = Convert.ToInt64(dyPoOrderEntry["PriceUnitId_id"]);
                                    // The quantity sent is the price-unit quantity, which was
                                    // already rescaled above when the material has purchase
                                    // settings.
                                    args.Qty = Convert.ToDecimal(dyPoOrderEntry["PriceUnitQty"]);
                                    args.RequireOrgId = Convert.ToInt64(dyPoOrderEntry["RequireOrgId_id"]);
                                    args.SupplierMasterId = supplierMasterId;
                                    args.AuxProp = dyPoOrderEntry["AuxPropId"] as DynamicObject;
                                    args.AuxPropId = Convert.ToInt64(dyPoOrderEntry["AuxPropId_id"]);
                                    purPriceArgisPackage.PriceArgs.Add(args);
                                }

                                var dyPrices = priceService.GetNewPurchasePriceFromPriceList(ctx, purPriceArgisPackage);
                                if (dyPrices != null && dyPrices.Count > 0)
                                {
                                    for (int i = 0; i < dyPrices.Count; i++)
                                    {
                                        var dyPrice = dyPrices[i];
                                        int row = dyPrice.Row;
                                        int index = row - 1;
                                        // A returned row past the end of the entry collection is
                                        // ignored.
                                        if (dycPoOrderEntry.Count > index)
                                        {
                                            DynamicObject dyPoOrderEntry = dycPoOrderEntry[index];
                                            dyPoOrderEntry["Price"] = dyPrice.Price;
                                            dyPoOrderEntry["TaxPrice"] = dyPrice.TaxPrice;
                                            // Net and system prices start equal to the
                                            // tax-inclusive list price; a discount below adjusts
                                            // the net price.
                                            dyPoOrderEntry["TaxNetPrice"] = dyPrice.TaxPrice;
                                            dyPoOrderEntry["SysPrice"] = dyPrice.TaxPrice;
                                            dyPoOrderEntry["TaxRate"] = dyPrice.TaxRate;
                                            dyPoOrderEntry["UpPrice"] = dyPrice.UpperPrice;
                                            dyPoOrderEntry["DownPrice"] = dyPrice.LowerPrice;
                                            dyPoOrderEntry["PriceListEntry_ID"] = dyPrice.PriceListId;

                                            // Despite its name, this holds the price-unit
                                            // quantity: price 8 and tax price 9.04 with 20 units
                                            // give amount 160, all amount 180.8 and tax 20.8.
                                            decimal baseQty = Convert.ToDecimal(dyPoOrderEntry["PriceUnitQty"]);
                                            decimal amount = dyPrice.Price * baseQty;
                                            decimal allAmount = dyPrice.TaxPrice * baseQty;
                                            decimal taxAmount = allAmount - amount;

                                            dyPoOrderEntry["Amount"] = amount;
                                            dyPoOrderEntry["AllAmount"] = allAmount;
                                            dyPoOrderEntry["TaxAmount"] = taxAmount;
                                        }
                                    }
                                }
                            }

                            // The discount list comes from the supplier's first business row; 0
                            // skips discounting.
                            if (discountListId > 0)
                            {
                                DiscountListPackage dlPackage = null;
                                // Packages are cached by list ID across all orders and suppliers,
                                // including null results, so each list is loaded at most once.
                                if (!dicDiscountList.ContainsKey(discountListId))
                                {
                                    dlPackage = GetDiscountListPackage(ctx, discountListId);
                                    dicDiscountList.Add(discountListId, dlPackage);
                                }
                                else
                                {
                                    dlPackage = dicDiscountList[discountListId];
                                }

                                if (dlPackage != null && dlPackage.DataCount > 0)
                                {
                                    foreach (DynamicObject dyPoOrderEntry in dycPoOrderEntry)
                                    {
                                        long materialId = Convert.ToInt64(dyPoOrderEntry["MaterialId_id"]);
                                        long unitId = Convert.ToInt64(dyPoOrderEntry["UnitId_id"]);
                                        long auxPropId = Convert.ToInt64(dyPoOrderEntry["AUXPROPID_ID"]);
                                        // Looks up by material ID first and, if nothing matches,
                                        // by the material's "msterID" value with the same
                                        // auxiliary property.
                                        DiscountListEntry dlEntry = dlPackage.FindEntry(materialId, auxPropId);
                                        if (dlEntry == null)
                                        {
                                            var dyMaterial = dyPoOrderEntry["MaterialId"] as DynamicObject;
                                            long combineNumber = (dyMaterial == null ? 0 : Convert.ToInt64(dyMaterial["msterID"]));
                                            dlEntry = dlPackage.FindEntry(combineNumber, auxPropId);
                                        }
                                        if (dlEntry != null)
                                        {
                                            decimal dlDiscountAmount = dlEntry.DiscountAmount;
                                            //把折扣列表表的数据转换成当前单位
                                            if (dlEntry.UnitId != unitId)
                                            {
                                                GetUnitConvertRateArgs convertRateArgs = new GetUnitConvertRateArgs
                                                {
                                                    SourceUnitId = dlEntry.UnitId,
                                                    DestUnitId = unitId,
                                                    MaterialId = materialId
                                                };
                                                UnitConvert unitConvert = unitConvertService.GetUnitConvertRate(ctx, convertRateArgs);
                                                dlDiscountAmount = unitConvert.ConvertQty(dlEntry.DiscountAmount, "");
                                            }
                                            // Discount math uses the purchase quantity Qty, while
                                            // the list pricing above used the price-unit quantity.
                                            decimal qty = Convert.ToDecimal(dyPoOrderEntry["Qty"]);
                                            decimal price = Convert.ToDecimal(dyPoOrderEntry["Price"]);
                                            decimal tPrice = Convert.ToDecimal(dyPoOrderEntry["TaxPrice"]);
                                            decimal rate = 0;
                                            decimal amount = 0;
                                            decimal amountAll = 0;
                                            decimal tax = 0;
                                            // By rate, e.g. 5% with tax price 10 and quantity 4:
                                            // the UP direction gives rate 0.05, all amount 38 and
                                            // discount 2; the other direction gives rate -0.05,
                                            // all amount 42 and discount -2.
                                            if (dlEntry.DiscountCountType == DiscountCountType.BYRATE)
                                            {
                                                if (dlEntry.DiscountDirection == DiscountDirection.UP)
                                                {
                                                    rate = dlEntry.DiscountRate / 100;
                                                    dyPoOrderEntry["DiscountRate"] = dlEntry.DiscountRate;
                                                }
                                                else
                                                {
                                                    rate = 0 - dlEntry.DiscountRate / 100;
                                                    dyPoOrderEntry["DiscountRate"] = 0 - dlEntry.DiscountRate;
                                                }
                                                amountAll = tPrice * qty * (1 - rate);
                                                dyPoOrderEntry["Discount"] = tPrice * qty * rate;//折扣
                                            }
                                            else
                                            {
                                                // By amount, e.g. amount 4 with tax price 10 and
                                                // quantity 4: the UP direction gives rate 0.1 and
                                                // DiscountRate 10, and subtracts 4 from AllAmount. A
                                                // zero tax price or quantity makes these divisions
                                                // throw.
                                                if (dlEntry.DiscountDirection == DiscountDirection.UP)
                                                {
                                                    rate = dlDiscountAmount / (tPrice * qty);
                                                    dyPoOrderEntry["DiscountRate"] = (dlDiscountAmount * 100) / (tPrice * qty);
                                                    amountAll = Convert.ToDecimal(dyPoOrderEntry["AllAmount"]) - dlDiscountAmount;
                                                    dyPoOrderEntry["Discount"] = dlDiscountAmount;
                                                }
                                                else
                                                {
                                                    rate = 0 - dlDiscountAmount / (tPrice * qty);
                                                    dyPoOrderEntry["DiscountRate"] = 0 - (dlDiscountAmount * 100) / (tPrice * qty);
                                                    amountAll = Convert.ToDecimal(dyPoOrderEntry["AllAmount"]) + dlDiscountAmount;
                                                    dyPoOrderEntry["Discount"] = 0 - dlDiscountAmount;
                                                }
                                            }

                                            // The tax-exclusive amount uses the same rate on the
                                            // tax-exclusive price, and tax is the difference; in
                                            // the by-rate case this also sets the net price per
                                            // unit.
                                            amount = price * qty * (1 - rate);
                                            tax = amountAll - amount;
                                            dyPoOrderEntry["Amount"] = amount;
                                            dyPoOrderEntry["AllAmount"] = amountAll;
                                            dyPoOrderEntry["TaxAmount"] = tax;
                                            dyPoOrderEntry["TaxNetPrice"] = tPrice * (1 - rate);
                                        }
                                    }
                                }
                            }


                            //计算税率
                            DynamicObjectCollection dycPoOrderEntryTax = dyPOOrder["POOrderEntry"] as DynamicObjectCollection;
                            // Only entries whose tax rate is still 0 or below after pricing are
                            // matched against the tax rules again; their amounts are not
                            // recomputed here.
                            foreach (DynamicObject dyPoOrderEntry in dycPoOrderEntryTax)
                            {
                                //税率为0进行重新匹配
                                if (Convert.ToDecimal(dyPoOrderEntry["TaxRate"]) <= 0)
                                {
                                    taxRuleConParam = new TaxRuleConditionParam();
                                    taxRuleConParam.MainBusinessOrg = Convert.ToInt32(purOrgId);
                                    // The tax type value is Sales, as it stands.
                                    taxRuleConParam.TaxType = TaxType.Sales;
                                    taxRuleConParam.Bill = "PUR_PurchaseOrder";
                                    taxRuleConParam.PartnerType = PartnerType.Supplier;
                                    // This is the target bill type set on the push, which stays
                                    // unset when the source bill type had no mapping.
                                    taxRuleConParam.BillType = pushArgs.TargetBillTypeId;
                                    taxRuleConParam.SupplierOrCustomer = Convert.ToString(supplierId);
                                    // The supplier-side tax category comes from the supplier's
                                    // first finance row.
                                    taxRuleConParam.TaxCategoryForSupplierOrCustomer = Convert.ToString(dycSupplierFinance[0]["FTaxType_Id"]);
                                    taxRuleConParam.Material = Convert.ToString(dyPoOrderEntry["materialid_id"]);
                                    long materialId = Convert.ToInt64(dyPoOrderEntry["materialid_id"]);

                                    if (materialid_status.ContainsKey(materialId))
                                    {
                                        // The material-side category is the value found in the
                                        // material master, or the default value kept earlier.
                                        taxRuleConParam.TaxCategoryForMaterial = materialid_status[materialId];
                                    }
                                    var v = taxService.GetResult(ctx, taxRuleConParam);
                                    // The rate is written only when the rule result's default
                                    // value is a data object.
                                    var result = v.DefaultValue as DynamicObject;
                                    if (result != null)
                                    {
                                        dyPoOrderEntry["TaxRate"] = Convert.ToDecimal(result["TaxRate"]);
                                    }
                                }
                            }

                            decimal exchangeRate = Convert.ToDecimal(dycPoFinance[0]["ExchangeRate"]);
                            // A zero rate is treated as 1 so the local-currency divisions below
                            // cannot divide by zero.
                            if (exchangeRate == 0)
                            {
                                exchangeRate = 1;
                            }

                            decimal poOrderAmount = 0;
                            decimal poOrderAmountTax = 0;

                            decimal poOrderAmountAll = 0;
                            // Header totals are sums of the entry amounts after pricing and
                            // discounts.
                            foreach (DynamicObject dyPoOrderEntry in dycPoOrderEntry)
                            {
                                decimal amount = Convert.ToDecimal(dyPoOrderEntry["Amount"]);
                                decimal amountAll = Convert.ToDecimal(dyPoOrderEntry["AllAmount"]);
                                decimal tax = Convert.ToDecimal(dyPoOrderEntry["TaxAmount"]);
                                poOrderAmount += amount;

                                poOrderAmountAll += amountAll;
                                poOrderAmountTax += tax;

                                // Local-currency amounts are computed as amount / exchangeRate;
                                // for example, 700 at rate 7 gives 100.
                                dyPoOrderEntry["Amount_LC"] = amount / exchangeRate;
                                dyPoOrderEntry["AllAmount_LC"] = amountAll / exchangeRate;
                                dyPoOrderEntry["TaxAmount_LC"] = tax / exchangeRate;
                            }

                            // Bill totals live on the first finance row, not on the order head
                            // object.
                            DynamicObject poOrderHead = dycPoFinance[0];
                            poOrderHead["BillAmount"] = poOrderAmount;
                            poOrderHead["BillTaxAmount"] = poOrderAmountTax;
                            poOrderHead["BillAllAmount"] = poOrderAmountAll;

                            poOrderHead["BillAmount_LC"] = poOrderAmount / exchangeRate;
                            poOrderHead["BillTaxAmount_LC"] = poOrderAmountTax / exchangeRate;
                            poOrderHead["BillAllAmount_LC"] = poOrderAmountAll / exchangeRate;

                            // The order is kept for the numbering and draft steps below.
                            dyPoOrders.Add(dyPOOrder);
                        }
                    }
                }
            }

            // If no order was built for any supplier, nothing is numbered or saved and the result
            // is false.
            if (dyPoOrders.Count > 0)
            {
                IMetaDataService service = ServiceHelper.GetService<IMetaDataService>();
                // Metadata for the purchase order form is needed both for bill numbering and for
                // the draft save.
                FormMetadata metadata = (FormMetadata)service.Load(ctx, "PUR_PurchaseOrder", true);
                BusinessInfo businessInfo = metadata.BusinessInfo;
                Dictionary<string, object> paramter = new Dictionary<string, object>();
                paramter["CodeTime"] = 0;
                paramter["UpdateMaxNum"] = 1;

                IBusinessDataService iBusinessDataService = ServiceHelper.GetService<IBusinessDataService>();
                // Numbers are requested for all orders in one call with the given parameter
                // dictionary.
                List<BillNoInfo> lstBillNoInfo = iBusinessDataService.GetBillNo(ctx, metadata.BusinessInfo, dyPoOrders.ToArray(), paramter);

                for (int i = 0; i < dyPoOrders.Count; i++)
                {
                    // Numbers are assigned by position, so the returned list has to match the
                    // order list in length and order.
                    dyPoOrders[i]["BillNo"] = lstBillNoInfo[i].BillNo;
                }

                IDraftService iDraftService = ServiceHelper.GetService<IDraftService>();
                // All orders are saved as drafts in one call, and the method reports only whether
                // that call succeeded.
                IOperationResult draftResult = iDraftService.Draft(ctx, businessInfo, dyPoOrders.ToArray());

                return draftResult.IsSuccess;
            }
            return false;
        }

        #endregion
    }
}
