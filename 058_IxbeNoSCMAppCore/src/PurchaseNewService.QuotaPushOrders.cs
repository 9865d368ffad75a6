/*
 * Turns quota-assigned requisition rows into purchase orders. Each supplier in the request has its
 * quota rows grouped by target bill type, and each group is pushed through the
 * requisition-to-order conversion rule in quota mode. Every pushed order is then rewritten from
 * the quota records: entry and link quantities, parties, pay condition, price list and prices,
 * discounts, settle currency and exchange rate, missing tax rates, and header and local-currency
 * totals. Orders from all groups go into one shared list, which is numbered, drafted and saved as
 * a single batch at the end. The outer catch drafts whatever that list already holds before it
 * reports the error.
 */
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
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core;
using IxbeNo.SCM.Core.PUR;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 配额下达订单新服务
    /// </summary> 
    public partial class PurchaseNewService : IPurchaseNewService
    {
        /// <summary>
        /// 配额下达订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="quotaOrderInfo"></param>
        /// <returns></returns>
        public PurQuotaResult QuotaPushOrders(Context ctx, PurQuotaOrderInfo quotaOrderInfo)
        {
            #region 变量
            {
                // Quota rows are looked up later by a key made from the link's source entry id, an
                // underscore and the supplier id, such as "1001_55". The values are also filtered
                // by SupplierId and grouped by TargetBillTypeId to decide which rows are pushed
                // together.
                Dictionary<string, PurQuotaReqDataInfo> dicPurQuotaReqData = quotaOrderInfo.DicPurQuotaReqData;
                // Declared outside the try so the catch block can still draft the orders built
                // before a failure. It gathers orders from every supplier and bill type group, and
                // the numbering, draft and save at the end all act on the whole list at once.
                List<DynamicObject> lstTargetData = new List<DynamicObject>();
                //元数据服务
                IMetaDataService meta = ServiceHelper.GetService<IMetaDataService>();
                //采购订单
                FormMetadata targetFormMeta = (FormMetadata)meta.Load(ctx, "PUR_PurchaseOrder", true);
                //付款条件
                FormMetadata payConditionMeta = (FormMetadata)meta.Load(ctx, "BD_PaymentCondition", true);
                //目标单业务实体
                BusinessInfo targetBusinessInfo = targetFormMeta.BusinessInfo;
                //草稿服务
                IDraftService draftService = Kingdee.BOS.App.ServiceHelper.GetService<IDraftService>();
                //页面缓存
                IViewService viewService = Kingdee.BOS.Contracts.ServiceFactory.GetViewService(ctx);
                // The same helper instance serves two purposes: it loads the custom price
                // configuration here, and it reads each entry's custom price dimension values in
                // the pricing loop.
                PurCustomPriceCom com = new PurCustomPriceCom();
                // Read once against the order's business info with "FQty" and reused for every
                // entry of every order in this call. A null result is allowed and is checked
                // before the custom dimension values are read.
                PurCustomPriceCfg priceCfg = com.GetPurCustomPriceCfg(targetBusinessInfo, "FQty");
                #region 取得自定义模型传入的字段键值对数据
                // Each mapping pairs a quota result field with an order entry field key. Only the
                // order field object is resolved here, so QuotaField must already be set on every
                // mapping that should survive the filter below.
                List<QuotaCustomFields> mapFields = quotaOrderInfo.QuotaCustomMapFields;
                // With a null or empty list, mapFields stays as passed and the per-entry copy step
                // is skipped, because it checks the same condition.
                if (mapFields != null && mapFields.Count > 0)
                {
                    // Resolving every order field once, before any push, keeps the per-entry copy
                    // loop free of metadata lookups.
                    foreach (QuotaCustomFields mapField in mapFields)
                    {
                        // A key that does not resolve to a Field leaves POField null. POField is
                        // assigned on the caller's mapping objects, so the resolved field stays on
                        // quotaOrderInfo after the call.
                        mapField.POField = (targetBusinessInfo.GetField(mapField.POFieldKey) as Field);
                    }
                    // Mappings whose quota field or order field key does not resolve are dropped,
                    // so the copy loop below can use both fields.
                    mapFields = mapFields.Where(p => p.QuotaField != null && p.POField != null).Select(p => p).ToList();
                }
                #endregion

                #endregion

                // Everything from reading the conversion rule to saving runs inside this block. An
                // exception that the inner save handler does not catch ends the whole call with
                // the code 001 result, including a throw from a quota key lookup or from the draft
                // itself.
                try
                {
                    // The conversion service is used both to load the rule and to run each push.
                    var convertService = ServiceHelper.GetService<IConvertService>();
                    // Used only in the discount step, to convert a discount amount from the
                    // discount list's unit into the order entry's unit.
                    var unitConvertService = IxbeNo.BD.Contracts.ServiceFactory.GetUnitConvertService(ctx);
                    // The tax service is called only for entries that still have no positive tax
                    // rate after pricing.
                    ITaxService iTaxService = ServiceHelper.GetService<ITaxService>();
                    TaxRuleConditionParam param = new TaxRuleConditionParam();
                    // Loaded discount packages are kept by discount list id for the whole call, so
                    // suppliers that share a list load it only once.
                    Dictionary<long, DiscountListPackage> dicDiscountListPackage = new Dictionary<long, DiscountListPackage>();
                    #region 取得请购单转采购订单的转换规则
                    ITimeService timeService = Kingdee.BOS.Contracts.ServiceFactory.GetTimeService(ctx);
                    IPriceService priceService = IxbeNo.SCM.Contracts.ServiceFactory.GetPriceService(ctx);
                    // One system timestamp is shared by every order in this call. It serves as
                    // both date arguments of the exchange-rate lookup, and it is the price date
                    // when the price time point is "1".
                    DateTime time = timeService.GetSystemDateTime(ctx);

                    // The common service reads the purchase organisation's system parameter and
                    // the exchange rates below.
                    var _commonService = new CommonService();
                    // Price list parameters are cached by purchase organisation id. Orders of
                    // several suppliers under the same organisation therefore share one profile
                    // read.
                    Dictionary<long, string> dicPriceBills = new Dictionary<long, string>();

                    // All conversion rules between the requisition and purchase order forms are
                    // loaded, and then one of them is chosen by id.
                    var convertRules = convertService.GetConvertRules(ctx, "PUR_Requisition", "PUR_PurchaseOrder");
                    // Only the rule whose id matches exactly is used, and the other rules between
                    // these two forms are ignored. The same rule instance is reused for every push
                    // in the call.
                    var convertRule = convertRules.FirstOrDefault(t => t.Id == "PUR_Requisition-PUR_PurchaseOrder");
                    // Runs on the quota rows before any grouping. The grouping below reads
                    // TargetBillTypeId from these same row objects, so this call must come first.
                    SetQuotaBillType(ctx, convertRule, dicPurQuotaReqData);

                    // Holds only the current group's pushed orders and is overwritten on each
                    // push. Orders from earlier groups live on only through lstTargetData.
                    DynamicObject[] targetDatas = null;
                    //按供应商分组生成采购订单
                    foreach (long supplierId in quotaOrderInfo.LstSupplierIds)
                    {
                        // Orders are built per supplier, and within a supplier per target bill
                        // type. Each group becomes one push.
                        IEnumerable<IGrouping<string, PurQuotaReqDataInfo>> groupByTargets = dicPurQuotaReqData.Values
                            .Where(p => p.SupplierId == supplierId)//按供应商筛选
                            .GroupBy(g => g.TargetBillTypeId);
                        // GroupBy never returns null, so the null check never matters. A supplier
                        // with no quota rows yields no groups and therefore no orders.
                        if (groupByTargets != null && groupByTargets.Count() > 0)
                        {
                            // The group key is the target bill type id. Rows with the same
                            // supplier and bill type become one push, which may yield one or
                            // several orders depending on the rule's own grouping.
                            foreach (var grp in groupByTargets)
                            {
                                // The selected rows as PurchaseService pushes the same requisition rows (bill id, entry id, seq).
                                ListSelectedRow[] listSelectedRow = grp.Select(p => new ListSelectedRow(p.BillId, Convert.ToString(p.Entryid), p.Seq, "2de921dd84b441de9ae64b7afba4ee72")).ToArray();
                                // The selected rows all come from one supplier and one bill type,
                                // so every order produced by this push belongs to that supplier.
                                PushArgs pushArgs = new PushArgs(convertRule, listSelectedRow);
                                // A blank bill type key leaves the target bill type to the
                                // conversion rule.
                                if (!string.IsNullOrWhiteSpace(grp.Key))
                                {
                                    // Set only for a non-blank key. That value is later also
                                    // passed to the tax rule lookup as the bill type.
                                    pushArgs.TargetBillTypeId = grp.Key;
                                }
                                // This option object belongs to the push only. The save at the end
                                // builds its own option carrying the same flag.
                                OperateOption option = OperateOption.Create();
                                // The IsQuota flag is passed to both the push and the save, so
                                // both operations run in quota mode.
                                option.SetVariableValue("IsQuota", true);
                                // The push returns unsaved order objects built by the conversion
                                // rule. Quantities, parties and prices on them are then
                                // overwritten from the quota data below.
                                ConvertOperationResult result = convertService.Push(ctx, pushArgs, option, true);
                                // targetDatas is replaced on each push, so only the current
                                // group's orders are processed below.
                                targetDatas = result.TargetDataEntities.Select(p => p.DataEntity).ToArray();

                                #region 获取税务分类（公司级）

                                // Rebuilt for each push group. It maps every material id in the
                                // group's orders to a tax category, and the tax rule lookup at the
                                // end of each order reads from it.
                                Dictionary<long, string> m_dicMetarialTaxType = new Dictionary<long, string>();
                                // The scan covers all orders of the group, so one query serves
                                // them all. A material that appears on several entries is added
                                // only once.
                                foreach (var dataEntity in targetDatas)
                                {
                                    var entrys = dataEntity["POOrderEntry"] as DynamicObjectCollection;
                                    foreach (var item in entrys)
                                    {
                                        // The key is the entry's material id, read through the
                                        // lower-case property name. The tax section reads it the
                                        // same way.
                                        long entrySourceMatrialId = Convert.ToInt64(item["materialid_id"]);
                                        // Every material starts at the default tax category. The
                                        // query below only overrides materials whose stored
                                        // category differs from it.
                                        if (!m_dicMetarialTaxType.ContainsKey(entrySourceMatrialId))
                                        {
                                            //若无该物料税务分类id，初始化为默认税务分类
                                            m_dicMetarialTaxType.Add(entrySourceMatrialId, "63489f1e86944c989c58d97893a2aec2");
                                        }
                                    }
                                }

                                // The material ids are sent as one table-valued parameter and
                                // split through fn_StrSplit. The id count is written into the
                                // optimizer cardinality hint, and only materials with a
                                // non-default tax type come back.
                                string sql1 = String.Format(@"select distinct fmaterialid,ftaxtype from t_bd_materialbase t
                               inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))tmp) b on t.fmaterialid=b.fid 
                                where ftaxtype<>'63489f1e86944c989c58d97893a2aec2' ", m_dicMetarialTaxType.Keys.Count);
                                // Passes the material ids as an integer table. An order group with
                                // no entries sends an empty list and reads no rows.
                                List<SqlParam> pars = new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, m_dicMetarialTaxType.Keys.ToArray()) };
                                // The reader is disposed when the block ends, before any entry is
                                // changed, so no database cursor stays open during pricing.
                                using (var reader = DBUtils.ExecuteReader(ctx, sql1, pars))
                                {
                                    while (reader.Read())
                                    {
                                        // Because the query is distinct on the pair of material
                                        // and tax type, one material can return several rows. The
                                        // last row read for it wins.
                                        long fmaterialid = Convert.ToInt64(reader["fmaterialid"]);
                                        // Only materials already collected from this group are
                                        // updated, so a returned id not in the map is ignored.
                                        if (m_dicMetarialTaxType.ContainsKey(fmaterialid))
                                        {
                                            m_dicMetarialTaxType[fmaterialid] = Convert.ToString(reader["ftaxtype"]);
                                        }
                                    }
                                }
                                #endregion

                                // Each order of the current group is finished on its own: entries,
                                // then header parties, pricing, discount, tax and totals. The
                                // order is then appended to the batch list.
                                foreach (DynamicObject targetData in targetDatas)
                                {
                                    // Reset for each order, so header values are read through the
                                    // key left by this order's own last link, never a previous
                                    // order's.
                                    string key = string.Empty;
                                    // This entry collection is walked several times for the same
                                    // order: quantities, delivery address, discounts, tax rates
                                    // and totals. Each pass sees the changes made by the earlier
                                    // ones.
                                    var order_entrys = targetData["POOrderEntry"] as DynamicObjectCollection;
                                    // The purchase organisation is read once for the order. It
                                    // keys the price list parameter cache and is the main business
                                    // organisation in the tax rule lookup.
                                    long purchaseOrgId = Convert.ToInt64(targetData["PurchaseOrgId_id"]);
                                    #region 配额数量和最小采购总量

                                    //累加该订单行的配额工单行数量
                                    foreach (var item in order_entrys)
                                    {
                                        // Both sums start at zero for each entry. totalAssociQty
                                        // is derived from baseAssociQty only after all links are
                                        // read.
                                        decimal totalAssociQty = 0;
                                        decimal baseAssociQty = 0;

                                        // One order entry can merge several requisition entries,
                                        // and each shows up as one link row. For example, links
                                        // with quota base quantities 40 and 60 give an entry base
                                        // quantity of 100.
                                        var links = item["FPOOrderEntry_Link"] as DynamicObjectCollection;
                                        foreach (var ass in links)
                                        {
                                            // Sid is the requisition entry the link points to,
                                            // which is the first half of the quota dictionary key.
                                            long sId = Convert.ToInt64(ass["Sid"]);
                                            // After this loop, key is left on the last link of the
                                            // last entry. All header-level values below (supplier,
                                            // provider, settle, charge, pay condition, settle
                                            // type) are read through that key. Every key in this
                                            // batch carries the same supplierId, so they all
                                            // resolve to this supplier's quota rows.
                                            key = sId.ToString() + "_" + supplierId;
                                            // The indexer throws if the requisition entry has no
                                            // quota record for this supplier. That exception ends
                                            // the whole run in the outer catch.
                                            decimal quoteQty = dicPurQuotaReqData[key].BaseQty;
                                            // The link's base quantity is overwritten with the
                                            // quota quantity, and the old value is set to the same
                                            // figure.
                                            ass["BaseUnitQty"] = quoteQty;
                                            ass["BaseUnitQtyOLD"] = quoteQty;
                                            // The running total becomes the entry's BaseUnitQty
                                            // and the source of every quantity derived below.
                                            baseAssociQty += quoteQty;
                                        }

                                        #region 取得自定义模型传入的字段键值对数据
                                        // Runs once for each order entry, after the link loop has
                                        // fixed key. With several links, the values copied come
                                        // from the last link's quota row.
                                        if (mapFields != null && mapFields.Count > 0)
                                        {
                                            foreach (QuotaCustomFields mapField in mapFields)
                                            {
                                                // The property names are used on both sides because
                                                // the values are read and written through the data
                                                // objects, not through field metadata.
                                                string quoteKey = mapField.QuotaField.PropertyName;
                                                string poKey = mapField.POField.PropertyName;
                                                // The quota result row is taken from the same quota
                                                // record as the quantities, so the custom values
                                                // match the record whose quantity was used.
                                                var quoteResultRow = dicPurQuotaReqData[key].QuoteResulRow;
                                                // Base data fields need both the id and the object
                                                // copied, otherwise only the reference would change.
                                                if (mapField.QuotaField is BaseDataField)
                                                {
                                                    // The "_id" property holds the base data id and the
                                                    // plain property holds the loaded object. Both are
                                                    // copied so they point to the same record.
                                                    item[poKey + "_id"] = quoteResultRow[quoteKey + "_id"];
                                                    item[poKey] = quoteResultRow[quoteKey];
                                                }
                                                else
                                                {
                                                    // Non-base-data fields hold a plain value, so a
                                                    // single assignment is enough.
                                                    item[poKey] = quoteResultRow[quoteKey];
                                                }
                                            }
                                        }
                                        #endregion

                                        //配额订单数量
                                        decimal purQty = dicPurQuotaReqData[key].Pururnum;
                                        decimal purQty1 = dicPurQuotaReqData[key].Pururnom;
                                        // Order quantity is the summed base quantity scaled by the
                                        // quota conversion fraction Pururnom / Pururnum. For
                                        // example, base 120 with Pururnum 12 and Pururnom 1 gives
                                        // 10. A zero Pururnum throws here, and the outer catch
                                        // reports it as code 001.
                                        totalAssociQty = baseAssociQty * (decimal)purQty1 / purQty;
                                        // Qty and PriceUnitQty are still the values produced by
                                        // the conversion here, so their ratio is the price unit
                                        // factor the rule applied.
                                        decimal billQty = Convert.ToDecimal(item["Qty"]);
                                        decimal priceQty = Convert.ToDecimal(item["PriceUnitQty"]);
                                        decimal priceRate = 1m;
                                        // These unit ratios must be taken from the converted row
                                        // before Qty and BaseUnitQty are overwritten below,
                                        // otherwise they would be computed against the new
                                        // quantities. A zero denominator falls back to the raw
                                        // numerator instead of dividing.
                                        if (billQty != 0m)
                                        {
                                            // For example, Qty 10 with PriceUnitQty 20 gives a
                                            // rate of 2. When the quota later sets Qty to 15, the
                                            // price unit quantity becomes 30.
                                            priceRate = priceQty / billQty;
                                        }
                                        else
                                        {
                                            // When the converted Qty is zero, the raw price
                                            // quantity serves as the rate, so the later product
                                            // becomes the quota quantity times that value.
                                            priceRate = priceQty;
                                        }
                                        // The link loop changed only the link rows, not the entry,
                                        // so BaseUnitQty here is still the converted value and the
                                        // ratio stays in the old units.
                                        decimal baseQty = Convert.ToDecimal(item["BaseUnitQty"]);
                                        decimal priceBaseQty = Convert.ToDecimal(item["PriceBaseQty"]);
                                        decimal priceBaseRate = 1m;
                                        if (baseQty != 0m)
                                        {
                                            // For example, base 100 with price base 200 gives 2. A
                                            // quota base of 50 then yields a price base quantity
                                            // of 100.
                                            priceBaseRate = priceBaseQty / baseQty;
                                        }
                                        else
                                        {
                                            priceBaseRate = priceBaseQty;
                                        }
                                        // The stock quantity ratio is measured against Qty, not
                                        // against the base quantity, and it is applied to the new
                                        // order quantity below.
                                        decimal stockQty = Convert.ToDecimal(item["StockQty"]);
                                        decimal stockQtyRate = 1m;
                                        if (billQty != 0m)
                                        {
                                            // For example, Qty 10 with StockQty 1000 gives 100. A
                                            // new Qty of 12 then makes StockQty 1200.
                                            stockQtyRate = stockQty / billQty;
                                        }
                                        else
                                        {
                                            stockQtyRate = stockQty;
                                        }
                                        // From here on, the quota figures replace the converted
                                        // ones. All later derived fields read these new values.
                                        item["Qty"] = totalAssociQty;
                                        // The entry's base quantity becomes the sum of its links'
                                        // quota base quantities, matching what was written onto
                                        // the links.
                                        item["BaseUnitQty"] = baseAssociQty;
                                        // Only the order unit id is replaced. The price and stock
                                        // unit ids keep the values from the conversion, and their
                                        // quantities follow the ratios taken above.
                                        item["UnitId_ID"] = dicPurQuotaReqData[key].UnitId;
                                        // The required, earliest and latest delivery dates all get
                                        // the same quota delivery date, so the delivery window has
                                        // no spread.
                                        item["DeliveryDate"] = dicPurQuotaReqData[key].DeliveryDate;
                                        item["DeliveryEarlyDate"] = dicPurQuotaReqData[key].DeliveryDate;
                                        item["DeliveryLastDate"] = dicPurQuotaReqData[key].DeliveryDate;
                                        // Nothing has been received or stocked yet, so both
                                        // remaining quantities equal the full order quantity.
                                        item["RemainStockInQty"] = totalAssociQty;
                                        item["RemainReceiveQty"] = totalAssociQty;

                                        // The supplier's material number and name come from the
                                        // quota record, not from the material master.
                                        item["SupMatId"] = dicPurQuotaReqData[key].SupMatNo;
                                        item["SupMatName"] = dicPurQuotaReqData[key].SupMatName;
                                        // Marks the entry as quota-generated. The quota flag is
                                        // also passed to the push and the save options.
                                        item["IsQuota"] = true;

                                        decimal purBase = 1m;
                                        // PurBaseNum is read twice, once for the zero test and
                                        // once as the divisor, so both must see the same value.
                                        decimal purCurrBase = Convert.ToDecimal(item["PurBaseNum"]);
                                        if (purCurrBase != 0m)
                                        {
                                            purBase = Convert.ToDecimal(item["StockBaseDen"]) / Convert.ToDecimal(item["PurBaseNum"]);
                                        }
                                        else
                                        {
                                            // When PurBaseNum is zero, StockBaseDen alone serves
                                            // as the factor and no division takes place.
                                            purBase = Convert.ToDecimal(item["StockBaseDen"]);
                                        }
                                        // Stock base quantity follows the base quantity through
                                        // StockBaseDen / PurBaseNum. For example, base 10 with den
                                        // 1000 and num 1 gives 10000.
                                        item["StockBaseQty"] = baseAssociQty * purBase;
                                        // Uses the ratio captured before Qty changed, so the stock
                                        // quantity scales by the same factor the conversion rule
                                        // applied.
                                        item["StockQty"] = totalAssociQty * stockQtyRate;
                                        #region 转单带出计量单位精度和折扣、拆分规则
                                        DynamicObject materialDy = item["MaterialID"] as DynamicObject;
                                        // Only the first purchase settings row of the material is
                                        // read. With no row, the price unit quantities and receive
                                        // scales keep their defaults.
                                        var purlogSet = materialDy["MaterialPurchase"] as DynamicObjectCollection;
                                        decimal receiveMaxScale = 0.0m;
                                        decimal receiveMinScale = 0.0m;
                                        // Receive scales start at zero, so a material without
                                        // purchase settings gets delivery limits equal to the
                                        // order quantity.
                                        if (purlogSet != null && purlogSet.Count > 0)
                                        {
                                            int PurPriceURNum = Convert.ToInt32(purlogSet[0]["PurPriceURNum"]);
                                            int PurPriceURNom = Convert.ToInt32(purlogSet[0]["PurPriceURNom"]);
                                            // Price unit quantities are only rescaled when the
                                            // material has purchase settings. Otherwise the values
                                            // produced by the conversion rule are kept.
                                            item["PriceUnitQty"] = totalAssociQty * priceRate;
                                            // The price base quantity follows the new base
                                            // quantity through the ratio taken before BaseUnitQty
                                            // was overwritten.
                                            item["PriceBaseQty"] = baseAssociQty * priceBaseRate;
                                            // The receive scales are percentages added to or taken
                                            // from the quantity in the tolerance formulas below.
                                            receiveMaxScale = Convert.ToDecimal(purlogSet[0]["ReceiveMaxScale"]);
                                            receiveMinScale = Convert.ToDecimal(purlogSet[0]["ReceiveMinScale"]);
                                        }
                                        // Delivery tolerances come from the receive scale
                                        // percentages, which stay 0 when there are no purchase
                                        // settings. For example, qty 100 with max 10 and min 5
                                        // gives a max of 110 and a min of 95.
                                        item["DeliveryMaxQty"] = totalAssociQty * (new decimal(100) + receiveMaxScale) / new decimal(100);
                                        // Applies the same percentage in the other direction. For
                                        // example, qty 100 with min 5 gives 95, matching the
                                        // order-unit example above.
                                        item["DeliveryMinQty"] = totalAssociQty * (new decimal(100) - receiveMinScale) / 100;
                                        // The base-unit tolerances reuse the same percentages on
                                        // the base quantity. For example, base 200 with max 10
                                        // gives a maximum of 220.
                                        item["BaseDeliveryMinQty"] = baseAssociQty * (100 - receiveMinScale) / 100;
                                        item["BaseDeliveryMaxQty"] = baseAssociQty * (100 + receiveMaxScale) / 100;
                                        // Delivery plan rows are read from each order entry, and
                                        // every row receives the full quantities, not a share of
                                        // them.
                                        var delivery_entrys = item["POOrderEntryDeliPlan"] as DynamicObjectCollection;
                                        foreach (var dp in delivery_entrys)
                                        {
                                            // Plan and remaining quantities are equal, because
                                            // nothing has been delivered on a new order.
                                            dp["PlanQty"] = totalAssociQty;
                                            dp["BasePlanQty"] = baseAssociQty;
                                            dp["BaseDeliRemainQty"] = baseAssociQty;
                                            dp["DeliRemainQty"] = totalAssociQty;
                                        }
                                        #endregion
                                    }
                                    #endregion
                                    #region 供应商
                                    // All header-level quota values below are read through the key
                                    // left by this order's last link, so they come from that
                                    // link's quota record.
                                    DynamicObject dySupplier = dicPurQuotaReqData[key].Supplier;
                                    // The id and the loaded supplier object are both set, so the
                                    // "_Id" property and the reference agree.
                                    targetData["SupplierId_Id"] = dicPurQuotaReqData[key].SupplierId;
                                    targetData["SupplierId"] = dicPurQuotaReqData[key].Supplier;
                                    // The supplier master id is used for price lookup, while
                                    // SupplierId carries the organisation-level record.
                                    long supplierMasterId = Convert.ToInt64(dicPurQuotaReqData[key].Supplier["msterid"]);
                                    #endregion
                                    #region 供方
                                    // Only the ids of the provider, the invoice party and the
                                    // payee are set here. Their loaded objects keep whatever the
                                    // conversion produced.
                                    targetData["ProviderId_Id"] = dicPurQuotaReqData[key].ProviderId;
                                    #endregion
                                    #region 收票方
                                    // The invoice party id comes from the same quota record as the
                                    // supplier.
                                    targetData["SettleId_Id"] = dicPurQuotaReqData[key].SettleId;
                                    #endregion
                                    #region 收款方
                                    // The payee id likewise comes from that quota record.
                                    targetData["ChargeId_Id"] = dicPurQuotaReqData[key].ChargeId;
                                    #endregion
                                    #region 付款条件
                                    // The first finance row is written several times below: pay
                                    // condition, price list, discount list, settle mode, currency,
                                    // exchange rate and header totals.
                                    var order_finances = targetData["POOrderFinance"] as DynamicObjectCollection;
                                    // Only the first finance row is used, so the order is expected
                                    // to have exactly one.
                                    order_finances[0]["PayConditionId_ID"] = dicPurQuotaReqData[key].PayConditionId;
                                    #endregion

                                    // A null supplier object skips the corresponding organisation
                                    // and the contact and address step.
                                    if (dySupplier != null)
                                    {
                                        #region 对应组织
                                        // The corresponding organisation is copied only when the
                                        // supplier has one loaded. Otherwise the order keeps the
                                        // value from the conversion.
                                        DynamicObject dyCorrespondOrg = dySupplier["CorrespondOrgId"] as DynamicObject;
                                        if (dyCorrespondOrg != null)
                                        {
                                            // The id is read from the supplier's own "_Id"
                                            // property, so it matches the object copied on the
                                            // next lines.
                                            long correspondOrgId = Convert.ToInt64(dySupplier["CorrespondOrgId_Id"]);
                                            targetData["CorrespondOrgId_Id"] = correspondOrgId;
                                            targetData["CorrespondOrgId"] = dyCorrespondOrg;
                                        }
                                        #endregion

                                        #region 联系人地址和发货地
                                        // Both values start empty and are filled by the helper
                                        // only when it finds data. Empty results leave the
                                        // delivery plans untouched.
                                        String Id = string.Empty;
                                        String ELocationAddress = string.Empty;
                                        // Contact and address come back by ref. They are pushed to
                                        // delivery plans only when at least one is non-blank.
                                        SetSupContactAndAddress(targetBusinessInfo, targetData, dySupplier, ctx, dicPurQuotaReqData[key].ProviderId, ref Id, ref ELocationAddress);
                                        // Either value alone is enough, so a plan may receive a
                                        // contact id with a blank address, or the other way round.
                                        if (!string.IsNullOrWhiteSpace(Id) || !string.IsNullOrWhiteSpace(ELocationAddress))
                                        {
                                            foreach (var item in order_entrys)
                                            {
                                                var delivery_entrys = item["POOrderEntryDeliPlan"] as DynamicObjectCollection;
                                                if (delivery_entrys != null && delivery_entrys.Count >= 1)
                                                {
                                                    foreach (var dp in delivery_entrys)
                                                    {
                                                        // Every delivery plan row of every entry in the
                                                        // order gets the same delivery location and address.
                                                        dp["ELocation"] = Id;
                                                        dp["ELocationAddress"] = ELocationAddress;
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                    }

                                    #region 获取采购组织的价目表参数：优先用供应商采购组织默认的价目表，若价目表为【采购订单】，则将采购价目表修改带入主单【采购价目表】,否则以【采购价目表】为准
                                    // The parameter text decides whether the order keeps a head
                                    // price list, and it is read from cache or profile once per
                                    // purchase organisation.
                                    string priceBill = string.Empty;
                                    // The price list parameter is cached per purchase org for the
                                    // whole call, so the system profile is read once per org.
                                    if (dicPriceBills.ContainsKey(purchaseOrgId))
                                    {
                                        priceBill = dicPriceBills[purchaseOrgId];
                                    }
                                    else
                                    {
                                        // A missing profile value is returned as an empty string.
                                        // It then does not contain the order form id, so the
                                        // supplier's price list is used.
                                        priceBill = Convert.ToString(_commonService.GetSystemProfile(ctx, purchaseOrgId, "PUR_SystemParameter", "PriceBills", string.Empty));
                                        dicPriceBills.Add(purchaseOrgId, priceBill);
                                    }
                                    // A substring test, so the parameter may name several bill
                                    // forms and any occurrence of the order form id counts.
                                    bool priceBillIsOrder = priceBill.Contains("PUR_PurchaseOrder");//价目表单据类型是否采购订单

                                    // All three ids stay zero when the supplier has no business
                                    // row. Pricing then runs only if the price bill parameter
                                    // names the order, and the discount step is skipped.
                                    long priceListId = 0;
                                    long discountListId = 0;
                                    long settlleModeId = 0;
                                    // Only the first business row of the supplier is used for the
                                    // price list, the discount list and the default settle mode.
                                    var suppbuissSetSet = dySupplier["SupplierBusiness"] as DynamicObjectCollection;
                                    if (suppbuissSetSet != null && suppbuissSetSet.Count > 0)
                                    {
                                        DynamicObject suppbuissSet = suppbuissSetSet[0];
                                        // When the price list bill type includes the purchase
                                        // order, the head price list is left unset. Pricing then
                                        // runs with HeadPriceListId 0.
                                        if (!priceBillIsOrder)//价目表单据类型不是采购订单时
                                        {
                                            // The head price list is set only in this branch. Its
                                            // value also gates pricing, since pricing needs either
                                            // this id or the order-type parameter.
                                            priceListId = Convert.ToInt64(suppbuissSet["PriceListId_id"]);
                                            order_finances[0]["PriceListtId_id"] = priceListId;
                                        }
                                        // The discount list id is copied even when zero. A zero id
                                        // makes the discount step below do nothing.
                                        discountListId = Convert.ToInt64(suppbuissSet["discountlistid_id"]);
                                        order_finances[0]["discountlistid_id"] = discountListId;
                                        // The supplier's settle type is written first, so a
                                        // positive quota settle type applied next can replace it.
                                        settlleModeId = Convert.ToInt64(suppbuissSet["SettleTypeId_Id"]);
                                        order_finances[0]["SettleModeId_Id"] = settlleModeId;
                                    }
                                    // A positive quota settle type overrides the supplier's
                                    // default settle mode.
                                    if (dicPurQuotaReqData[key].SettleTypeId > 0)
                                    {
                                        // The quota's settle type wins over the supplier business
                                        // default whenever it is set.
                                        order_finances[0]["SettleModeId_Id"] = dicPurQuotaReqData[key].SettleTypeId;
                                    }
                                    #endregion

                                    #region 结算币别和结算方式
                                    // Stays zero when the supplier has no finance row. That zero
                                    // is then passed as the currency in the price arguments.
                                    long payCurrencyId = 0;
                                    var supbuissFinanceSet = dySupplier["SupplierFinance"] as DynamicObjectCollection;
                                    if (supbuissFinanceSet != null && supbuissFinanceSet.Count > 0)
                                    {
                                        // Only the first finance row supplies the pay currency and
                                        // the fallback pay condition.
                                        DynamicObject supbuissFinance = supbuissFinanceSet[0];
                                        payCurrencyId = Convert.ToInt64(supbuissFinance["PayCurrencyId_Id"]);
                                        // The exchange rate is only recalculated when the settle
                                        // currency actually changes. If the new currency is the
                                        // local one, the rate is 1.
                                        if (Convert.ToInt64(order_finances[0]["SettleCurrId_Id"]) != payCurrencyId)
                                        {
                                            // The settle currency is written only when it differs
                                            // from the order's current one. An unchanged currency
                                            // keeps the rate set by the conversion.
                                            order_finances[0]["SettleCurrId_Id"] = payCurrencyId;    //结算币别
                                            long localCurrId = Convert.ToInt64(order_finances[0]["LocalCurrId_Id"]);
                                            if (localCurrId == payCurrencyId)
                                            {
                                                // Settle and local currency are the same here, so
                                                // amounts are not converted.
                                                order_finances[0]["ExchangeRate"] = 1;
                                            }
                                            else
                                            {
                                                // The exchange rate type comes from the order's
                                                // finance row, not from the supplier.
                                                int exChangeTypeId = Convert.ToInt32(order_finances[0]["ExchangeTypeId_Id"]);
                                                // The rate is taken at the system time for both date
                                                // arguments, not at the bill date.
                                                var exChangeRate = _commonService.GetExchangeRateAndDecimal(ctx, payCurrencyId, localCurrId, exChangeTypeId, time, time);
                                                // Only the rate, the key of the returned pair, is
                                                // stored. The other part of the result is not used
                                                // here.
                                                order_finances[0]["ExchangeRate"] = exChangeRate.Key;   //折本汇率
                                            }
                                        }
                                        // The supplier's finance pay condition is only a fallback
                                        // when the quota record left none on the order.
                                        if (Convert.ToInt64(order_finances[0]["PayConditionId_ID"]) == 0)
                                        {
                                            // A quota pay condition set earlier survives, because
                                            // only a zero id is replaced by the supplier's finance
                                            // default.
                                            order_finances[0]["PayConditionId_ID"] = Convert.ToInt64(supbuissFinance["PayCondition_id"]);
                                        }
                                    }
                                    #endregion
                                    #region 取得小数位数（结算币别、本位币别的小数位）
                                    // Two decimal places are assumed when the currency object is
                                    // not loaded.
                                    int amountDigits = 2;
                                    // The digit counts are read after the currency may have
                                    // changed. The loaded currency object is still the one from
                                    // the conversion, since only its id was written above.
                                    var settleCurrIdDy = order_finances[0]["SettleCurrId"] as DynamicObject;
                                    if (settleCurrIdDy != null)
                                    {
                                        // These digits round the line amounts in pricing and the
                                        // header totals in settle currency.
                                        amountDigits = Convert.ToInt32(settleCurrIdDy["amountdigits"]);
                                    }
                                    int amountDigits_LC = 2;
                                    var localCurrIdDy = order_finances[0]["LocalCurrId"] as DynamicObject;
                                    if (localCurrIdDy != null)
                                    {
                                        // The local digits round every local-currency amount, both
                                        // on lines and in the header.
                                        amountDigits_LC = Convert.ToInt32(localCurrIdDy["amountdigits"]);
                                    }
                                    #endregion
                                    #region 价格资料
                                    // Pricing only runs when there is a price list to use.
                                    // Otherwise the prices from the conversion stay as they are.
                                    if (priceBillIsOrder || priceListId > 0)//价目表单据类型为采购订单或者采订单主单有携带出价目表
                                    {
                                        #region 价格参数
                                        // One package holds a price request for each entry of the
                                        // order, and the price service answers them together.
                                        PurPriceArgsPackage pkg = new PurPriceArgsPackage();
                                        //单据体和主单价格互相取价
                                        pkg.IsSumQtyByGroupData = true;
                                        // Business type, bill date, price time point and tax flags
                                        // are read once per order and shared by all entry
                                        // requests.
                                        pkg.BusinessType = Convert.ToString(targetData["BusinessType"]);
                                        pkg.HeadPriceListId = priceListId;
                                        long pOOrgId = Convert.ToInt64(targetData["PurchaseOrgId_id"]);
                                        // Read back from the order after the supplier object was
                                        // written above. It is not passed on in the price
                                        // arguments.
                                        DynamicObject headSuppDy = targetData["SupplierId"] as DynamicObject;
                                        DateTime bizDate = Convert.ToDateTime(targetData["Date"]);
                                        // Compared as a string with "1" when each entry's price
                                        // date is chosen.
                                        string priceTimePoint = Convert.ToString(order_finances[0]["PriceTimePoint"]);
                                        bool fisPriceExcludeTax = Convert.ToBoolean(order_finances[0]["FISPRICEEXCLUDETAX"]);
                                        // Decides whether amounts are worked back from the tax
                                        // price or built up from the net price when results are
                                        // written.
                                        bool isIncludedTax = Convert.ToBoolean(order_finances[0]["IsIncludedTax"]);
                                        // The same collection as order_entrys. Results are matched
                                        // to it by SEQ position when they come back.
                                        var pOOrderEntryS = targetData["POOrderEntry"] as DynamicObjectCollection;
                                        foreach (var pOOrderEntry in pOOrderEntryS)
                                        {
                                            PurPriceArgs args = new PurPriceArgs();
                                            // SEQ goes out with each request and comes back on
                                            // each result. That is how results are placed, so the
                                            // results' order does not matter.
                                            args.Row = Convert.ToInt32(pOOrderEntry["SEQ"]);
                                            args.CurrentBill = "PUR_PurchaseOrder";
                                            args.PurchaseOrgId = pOOrgId;
                                            // The settle currency found above, or zero when the
                                            // supplier has no finance row.
                                            args.CurrencyId = payCurrencyId;
                                            args.MaterialId = Convert.ToInt64(pOOrderEntry["MaterialId_id"]);
                                            var materialDataDy = pOOrderEntry["MaterialId"] as DynamicObject;
                                            // Material master id falls back to 0 when the material
                                            // object is not loaded.
                                            args.MaterialMasterId = materialDataDy == null ? 0 : Convert.ToInt64(materialDataDy[FormConst.MASTER_ID]);
                                            // Price time point "1" prices at the current system
                                            // time. Any other value prices at the bill date.
                                            args.Date = priceTimePoint == "1" ? time : bizDate;
                                            // The price unit and its quantity are sent, and the
                                            // quantity is already rescaled from the quota, so
                                            // quantity-based price steps see the new amount.
                                            args.UnitId = Convert.ToInt64(pOOrderEntry["PriceUnitId_id"]);
                                            args.Qty = Convert.ToDecimal(pOOrderEntry["PriceUnitQty"]);
                                            args.RequireOrgId = Convert.ToInt64(pOOrderEntry["RequireOrgId_id"]);
                                            // The supplier master id from the quota supplier, so
                                            // price lists kept at master level still match.
                                            args.SupplierMasterId = supplierMasterId;
                                            args.AuxProp = pOOrderEntry["AuxPropId"] as DynamicObject;
                                            args.AuxPropId = Convert.ToInt64(pOOrderEntry["AuxPropId_id"]);
                                            // The tax-exclusive flag comes from the finance row
                                            // and is the same for every entry of the order.
                                            args.IsPriceExcludeTax = fisPriceExcludeTax;
                                            if (priceCfg != null)
                                            {
                                                // Custom dimension values are read from each entry
                                                // through the configured fields, with
                                                // "FPOOrderEntry" as the entity key.
                                                args.DefBaseDataOId = com.GetCustomGetPriceFieldValues_BaseData(targetData, null, pOOrderEntry, priceCfg.DefBaseDataOId_Field, null, "FPOOrderEntry");
                                                args.DefBaseDataTId = com.GetCustomGetPriceFieldValues_BaseData(targetData, null, pOOrderEntry, priceCfg.DefBaseDataTId_Field, null, "FPOOrderEntry");
                                                args.DefAssistantOId = com.GetCustomGetPriceFieldValues_Assistant(targetData, null, pOOrderEntry, priceCfg.DefAssistantOId_Field, null, "FPOOrderEntry");
                                                args.DefAssistantTId = com.GetCustomGetPriceFieldValues_Assistant(targetData, null, pOOrderEntry, priceCfg.DefAssistantTId_Field, null, "FPOOrderEntry");
                                                args.DefTextO = com.GetCustomGetPriceFieldValues_Text(targetData, null, pOOrderEntry, priceCfg.DefTextO_Field, null, "FPOOrderEntry");
                                                args.DefTextT = com.GetCustomGetPriceFieldValues_Text(targetData, null, pOOrderEntry, priceCfg.DefTextT_Field, null, "FPOOrderEntry");
                                            }
                                            else
                                            {
                                                // Without a custom price configuration, the custom
                                                // price dimensions are passed as empty values.
                                                args.DefBaseDataOId = 0;
                                                // The same empty defaults apply to every entry when
                                                // no custom price configuration exists.
                                                args.DefBaseDataTId = 0;
                                                args.DefAssistantOId = string.Empty;
                                                args.DefAssistantTId = string.Empty;
                                                args.DefTextO = string.Empty;
                                                args.DefTextT = string.Empty;
                                            }

                                            // Requests are added in entry order, one per entry,
                                            // whatever their SEQ.
                                            pkg.PriceArgs.Add(args);
                                        }
                                        #endregion

                                        // A null or empty result leaves the converted prices and
                                        // amounts in place. The discount and totals steps then
                                        // work from those values.
                                        var priceResult = priceService.GetNewPurchasePriceFromPriceList(ctx, pkg);
                                        if (priceResult != null && priceResult.Count > 0)
                                        {
                                            #region 回写价格返回结果
                                            for (int i = 0; i < priceResult.Count; i++)
                                            {
                                                var priceRow = priceResult[i];
                                                // Taken from the result itself, so a result that
                                                // names a SEQ beyond the entry count is skipped by
                                                // the bounds check.
                                                int row = priceRow.Row;
                                                // Price results refer to rows by SEQ, which starts
                                                // at 1. The row is reached by position, so this
                                                // relies on SEQ matching the entry's position, and
                                                // results outside the collection are ignored.
                                                int index = row - 1;
                                                if (pOOrderEntryS.Count > index)
                                                {
                                                    var pOOrderEntry = pOOrderEntryS[index];
                                                    // The net price is set to the tax price here, and a
                                                    // matching discount later lowers it.
                                                    pOOrderEntry["Price"] = priceRow.Price;
                                                    pOOrderEntry["TaxPrice"] = priceRow.TaxPrice;
                                                    pOOrderEntry["TaxNetPrice"] = priceRow.TaxPrice;
                                                    // The system price is set to the tax price as well,
                                                    // so it records the list price before any discount.
                                                    pOOrderEntry["SysPrice"] = priceRow.TaxPrice;
                                                    pOOrderEntry["TaxRate"] = priceRow.TaxRate;
                                                    pOOrderEntry["UpPrice"] = priceRow.UpperPrice;
                                                    pOOrderEntry["DownPrice"] = priceRow.LowerPrice;
                                                    // The matched price list id and its entry id are
                                                    // stored, so the order records which price entry
                                                    // supplied the price.
                                                    pOOrderEntry["PriceListEntry_ID"] = priceRow.PriceListId;
                                                    pOOrderEntry["PriLstEntryId"] = priceRow.PriLstEntryId;
                                                    //金额和税额 
                                                    decimal priceQty2 = Convert.ToDecimal(pOOrderEntry["PriceUnitQty"]);
                                                    decimal entryAmount = 0m;
                                                    decimal entryTaxAmount = 0m;
                                                    if (isIncludedTax)
                                                    {
                                                        // With tax-inclusive pricing the tax is backed out
                                                        // of the tax price. For example, tax price 113, qty
                                                        // 2 and rate 13 give an amount of 200 and a tax of
                                                        // 26. The exclusive branch instead builds up from
                                                        // Price, for example 100 × 2 gives 200 plus 26 tax.
                                                        entryAmount = priceRow.TaxPrice * priceQty2 / (priceRow.TaxRate / 100m + 1m);
                                                        entryTaxAmount = priceRow.TaxPrice * priceQty2 / (priceRow.TaxRate / 100m + 1m) * (priceRow.TaxRate / 100m);
                                                    }
                                                    else
                                                    {
                                                        // Net price times quantity. For example, 100 × 2
                                                        // gives 200, and tax at 13 gives 26.
                                                        entryAmount = priceRow.Price * priceQty2;
                                                        entryTaxAmount = priceRow.Price * priceQty2 * (priceRow.TaxRate / 100m);
                                                    }
                                                    // Both parts are rounded to the settle currency's
                                                    // digits before AllAmount is summed from them.
                                                    pOOrderEntry["Amount"] = MathUtil.Round(entryAmount, amountDigits);
                                                    pOOrderEntry["TaxAmount"] = MathUtil.Round(entryTaxAmount, amountDigits);
                                                    // AllAmount is summed from the already rounded
                                                    // parts, so it always equals Amount + TaxAmount
                                                    // exactly.
                                                    pOOrderEntry["AllAmount"] = Convert.ToDecimal(pOOrderEntry["Amount"]) + Convert.ToDecimal(pOOrderEntry["TaxAmount"]);
                                                }
                                            }
                                            #endregion
                                        }
                                    }
                                    #endregion

                                    #region 折扣资料
                                    // A zero or missing discount list id leaves amounts as they
                                    // came from pricing.
                                    if (discountListId > 0)
                                    {
                                        DiscountListPackage package = null;
                                        // Discount packages are cached by id across all suppliers
                                        // and batches.
                                        if (!dicDiscountListPackage.ContainsKey(discountListId))
                                        {
                                            package = GetDiscountListPackage(ctx, discountListId);
                                            // The loaded package is cached even when null, so a
                                            // missing list is not loaded again for later orders in
                                            // this call.
                                            dicDiscountListPackage.Add(discountListId, package);
                                        }
                                        else
                                        {
                                            package = dicDiscountListPackage[discountListId];
                                        }
                                        #region 设置折扣
                                        // A package with no rows changes nothing. Every entry
                                        // keeps its priced amounts.
                                        if (package != null && package.DataCount > 0)
                                        {
                                            foreach (var item in order_entrys)
                                            {
                                                // Material, unit and auxiliary property are read
                                                // from each entry. The unit is the order unit id set
                                                // from the quota earlier.
                                                long val_MaterialId = Convert.ToInt64(item["MaterialId_id"]);
                                                long val_UnitId = Convert.ToInt64(item["UnitId_id"]);
                                                long val_AuxPropId = Convert.ToInt64(item["AUXPROPID_ID"]);
                                                // The first lookup uses the organisation-level
                                                // material id with the auxiliary property.
                                                var discountEntry = package.FindEntry(val_MaterialId, val_AuxPropId);
                                                if (discountEntry == null)
                                                {
                                                    var materialDataDy = item["MaterialId"] as DynamicObject;
                                                    long val_MaterialMasterId = materialDataDy == null ? 0 : Convert.ToInt64(materialDataDy["msterID"]);
                                                    // When no discount entry matches the material id,
                                                    // the lookup is retried with the material master id.
                                                    discountEntry = package.FindEntry(val_MaterialMasterId, val_AuxPropId);
                                                }
                                                // Entries with no matching discount keep their
                                                // priced amounts unchanged.
                                                if (discountEntry != null)
                                                {
                                                    decimal discEntryAmount = discountEntry.DiscountAmount;
                                                    //折扣单位与订单单位不同时换算
                                                    if (discountEntry.UnitId != val_UnitId)
                                                    {
                                                        // The conversion is built from the discount list's
                                                        // unit to the entry's unit for this material.
                                                        GetUnitConvertRateArgs convertArgs = new GetUnitConvertRateArgs()
                                                        {
                                                            SourceUnitId = discountEntry.UnitId,
                                                            DestUnitId = val_UnitId,
                                                            MaterialId = val_MaterialId
                                                        };
                                                        var unitConvert = unitConvertService.GetUnitConvertRate(ctx, convertArgs);
                                                        // Only amount-type discounts use the converted
                                                        // value. Rate discounts read DiscountRate directly
                                                        // and ignore it.
                                                        discEntryAmount = unitConvert.ConvertQty(discountEntry.DiscountAmount, "");
                                                    }
                                                    // Quantity, net price and tax price are read after
                                                    // pricing, so the discount works on the priced
                                                    // values.
                                                    decimal entryQty = Convert.ToDecimal(item["Qty"]);
                                                    decimal entryPrice = Convert.ToDecimal(item["Price"]);
                                                    decimal entryTaxPrice = Convert.ToDecimal(item["TaxPrice"]);
                                                    decimal discRate = 0m;
                                                    decimal discAmount = 0m;
                                                    decimal discAllAmount = 0m;
                                                    decimal discTaxAmount = 0m;
                                                    // Rate discounts apply to the tax-inclusive line
                                                    // total. Amount discounts start from the stored
                                                    // AllAmount instead.
                                                    if (discountEntry.DiscountCountType == DiscountCountType.Rate)
                                                    {
                                                        if (discountEntry.DiscountDirection == DiscountDirection.Down)
                                                        {
                                                            // DiscountRate is stored as a percentage, while
                                                            // discRate is the fraction used in the formulas, so
                                                            // 10 becomes 0.1.
                                                            discRate = discountEntry.DiscountRate / 100m;
                                                            item["DiscountRate"] = discountEntry.DiscountRate;
                                                        }
                                                        else
                                                        {
                                                            // Any direction other than Down is stored as a
                                                            // negative discount, so the same (1 − rate) formula
                                                            // raises the totals.
                                                            discRate = 0m - discountEntry.DiscountRate / 100m;
                                                            item["DiscountRate"] = 0m - discountEntry.DiscountRate;
                                                        }
                                                        // The discounted total is the tax price times
                                                        // quantity times (1 − rate), and it replaces
                                                        // AllAmount below.
                                                        discAllAmount = entryTaxPrice * entryQty * (1m - discRate);
                                                        // Rate discount example: tax price 113, qty 2 and
                                                        // rate 10 give a discount of 22.6 and an all-amount
                                                        // of 203.4.
                                                        item["Discount"] = entryTaxPrice * entryQty * discRate;
                                                    }
                                                    else if (discountEntry.DiscountDirection == DiscountDirection.Down)
                                                    {
                                                        // An amount discount is turned into a rate against
                                                        // the tax-inclusive line total. For example, a 20
                                                        // discount on 113 × 2 gives about 0.0885, shown as
                                                        // 8.85. A zero tax price or quantity makes this
                                                        // divide by zero.
                                                        discRate = discEntryAmount / (entryTaxPrice * entryQty);
                                                        // The stored rate is the same ratio as a percentage,
                                                        // computed directly and not from the rounded
                                                        // fraction.
                                                        item["DiscountRate"] = discEntryAmount * 100m / (entryTaxPrice * entryQty);
                                                        // The discounted total subtracts the discount amount
                                                        // from the existing AllAmount. That is the priced
                                                        // value when pricing ran, or the converted value
                                                        // when it did not.
                                                        discAllAmount = Convert.ToDecimal(item["AllAmount"]) - discEntryAmount;
                                                        // The discount field holds the converted amount,
                                                        // which is positive for a downward discount.
                                                        item["Discount"] = discEntryAmount;
                                                    }
                                                    else
                                                    {
                                                        // Same formulas with the sign flipped, so the amount
                                                        // is added and the stored rate and discount are
                                                        // negative.
                                                        discRate = 0m - discEntryAmount / (entryTaxPrice * entryQty);
                                                        item["DiscountRate"] = 0m - discEntryAmount * 100m / (entryTaxPrice * entryQty);
                                                        discAllAmount = Convert.ToDecimal(item["AllAmount"]) + discEntryAmount;
                                                        item["Discount"] = 0m - discEntryAmount;
                                                    }
                                                    // Amounts here are not rounded, unlike in the
                                                    // pricing step above. The tax is taken as the
                                                    // difference between the two totals.
                                                    discAmount = entryPrice * entryQty * (1m - discRate);
                                                    // For example, an all-amount of 203.4 and an amount
                                                    // of 180 give tax 23.4, so the three fields stay
                                                    // consistent with each other.
                                                    discTaxAmount = discAllAmount - discAmount;
                                                    item["Amount"] = discAmount;
                                                    item["AllAmount"] = discAllAmount;
                                                    item["TaxAmount"] = discTaxAmount;
                                                    // The discounted tax net price follows the same
                                                    // fraction. For example, 113 at 10 percent gives
                                                    // 101.7.
                                                    item["TaxNetPrice"] = entryTaxPrice * (1m - discRate);
                                                }
                                            }
                                        }
                                        #endregion
                                    }
                                    #endregion

                                    #region 取得物料税率
                                    // Runs after pricing and discounts, so only rows that pricing
                                    // gave no positive rate are looked up.
                                    foreach (var entity in order_entrys)
                                    {
                                        decimal taxRate = Convert.ToDecimal(entity["TaxRate"]);
                                        // Only rows that still have no positive rate after pricing
                                        // are looked up from the tax rules.
                                        if (taxRate <= 0)
                                        {
                                            // A fresh parameter object is built for each row, so
                                            // one row's material and tax category never carry over
                                            // to the next.
                                            param = new TaxRuleConditionParam();
                                            param.MainBusinessOrg = Convert.ToInt32(purchaseOrgId);       //主营业务组织
                                            param.TaxType = TaxType.Material;          //税率类别
                                            param.Bill = "PUR_PurchaseOrder";                   //单据标识
                                            param.PartnerType = Kingdee.BOS.Core.Globalization.Tax.PartnerType.None;        //往来单位类型
                                            // The bill type comes from the push arguments, so it
                                            // is the group's key, or whatever PushArgs held when
                                            // the key was blank.
                                            param.BillType = pushArgs.TargetBillTypeId;                     //单据类型
                                            // The partner is the loop's supplier id, not the
                                            // master id used for pricing.
                                            param.SupplierOrCustomer = Convert.ToString(supplierId);          //往来单位
                                            // The first supplier finance row is indexed directly,
                                            // so this lookup requires the supplier to have one.
                                            param.TaxCategoryForSupplierOrCustomer = Convert.ToString(supbuissFinanceSet[0]["FTaxType_Id"]);//往来单位税务类别
                                            // The material is passed as its id in string form,
                                            // read from the same property used when the tax
                                            // category map was built.
                                            param.Material = Convert.ToString(entity["materialid_id"]);                          //物料标识
                                            long sourceMaterilaid = Convert.ToInt64(entity["materialid_id"]);
                                            if (m_dicMetarialTaxType.ContainsKey(sourceMaterilaid))
                                            {
                                                // The material's tax category comes from the map
                                                // built per batch. It is either the default id or
                                                // the value read from the material base.
                                                param.TaxCategoryForMaterial = m_dicMetarialTaxType[sourceMaterilaid];//物料税务类别
                                            }
                                            // Only the rule result's default value is used. When
                                            // it yields no object, the row keeps its non-positive
                                            // rate.
                                            var result_tax = iTaxService.GetResult(ctx, param);
                                            var resultTax = result_tax.DefaultValue as DynamicObject;
                                            if (resultTax != null)
                                            {
                                                // A rate found here is stored but not applied to
                                                // this row's amounts. The totals below use the
                                                // existing Amount and TaxAmount.
                                                entity["TaxRate"] = Convert.ToDecimal(resultTax["TaxRate"]);//采购税率
                                            }
                                        }
                                    }
                                    #endregion

                                    #region 余额表头汇总金额字段
                                    // The exchange rate is read after the currency step may have
                                    // changed it.
                                    decimal val_ExchangeRate = Convert.ToDecimal(order_finances[0]["ExchangeRate"]);
                                    // A zero exchange rate is treated as 1, so local currency
                                    // amounts copy the settle currency amounts instead of becoming
                                    // zero.
                                    if (val_ExchangeRate == 0)
                                    {
                                        val_ExchangeRate = 1m;
                                    }
                                    // The header sums start at zero for each order and add up the
                                    // entry amounts after discounts and tax lookups.
                                    decimal sum_BillAmount = 0m;//表头金额
                                    decimal sum_BillTaxAmount = 0m;//表头税额
                                    decimal sum_BillAllAmount = 0m;//单据金额   
                                    foreach (var entry in order_entrys)
                                    {
                                        decimal amount = Convert.ToDecimal(entry["Amount"]);
                                        decimal allAmount = Convert.ToDecimal(entry["AllAmount"]);
                                        decimal taxAmount = Convert.ToDecimal(entry["TaxAmount"]);

                                        // The sums are taken from the stored line values, which
                                        // may be rounded from pricing or unrounded from discounts.
                                        sum_BillAmount += amount;
                                        sum_BillAllAmount += allAmount;
                                        sum_BillTaxAmount += taxAmount;

                                        // Line local currency amounts are rounded one by one,
                                        // while the header local totals are rounded from the
                                        // unrounded sums. The header therefore need not equal the
                                        // sum of the lines.
                                        entry["Amount_LC"] = MathUtil.Round(amount * val_ExchangeRate, amountDigits_LC);
                                        entry["AllAmount_LC"] = MathUtil.Round(allAmount * val_ExchangeRate, amountDigits_LC);
                                        entry["TaxAmount_LC"] = MathUtil.Round(taxAmount * val_ExchangeRate, amountDigits_LC);
                                    }
                                    DynamicObject headFinance = order_finances[0];
                                    // The header settle amounts are the line sums rounded to the
                                    // settle currency's digits.
                                    headFinance["BillAmount"] = MathUtil.Round(sum_BillAmount, amountDigits);
                                    headFinance["BillTaxAmount"] = MathUtil.Round(sum_BillTaxAmount, amountDigits);
                                    headFinance["BillAllAmount"] = MathUtil.Round(sum_BillAllAmount, amountDigits);
                                    // The local header totals multiply the unrounded settle sums
                                    // by the rate, then round to the local digits.
                                    headFinance["BillAmount_LC"] = MathUtil.Round(sum_BillAmount * val_ExchangeRate, amountDigits_LC);
                                    headFinance["BillTaxAmount_LC"] = MathUtil.Round(sum_BillTaxAmount * val_ExchangeRate, amountDigits_LC);
                                    headFinance["BillAllAmount_LC"] = MathUtil.Round(sum_BillAllAmount * val_ExchangeRate, amountDigits_LC);
                                    #endregion

                                    // Pay condition details are filled last, after the final pay
                                    // condition id is settled above.
                                    SetBillPayConditionInfo(ctx, viewService, payConditionMeta, targetData, targetFormMeta.BusinessInfo);
                                    // Added only after every step for this order has finished, so
                                    // a throw partway leaves this order out of the list drafted in
                                    // the catch.
                                    lstTargetData.Add(targetData);
                                }
                            }
                        }

                    }
                    #endregion
                    #region 后续处理
                    // Numbering, drafting and saving run only when at least one order was built.
                    // Otherwise execution falls through to the final return.
                    if (lstTargetData.Count > 0)
                    {
                        // These two option values go to the number service unchanged. They are the
                        // only numbering options set.
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic["CodeTime"] = 0;
                        dic["UpdateMaxNum"] = 1;
                        // One call numbers all orders in the batch, whatever their supplier or
                        // bill type.
                        IBusinessDataService server = Kingdee.BOS.App.ServiceHelper.GetService<IBusinessDataService>();
                        // Bill numbers are assigned by position, so lstBill must come back in the
                        // same order and count as lstTargetData.
                        List<BillNoInfo> lstBill = server.GetBillNo(ctx, targetBusinessInfo, lstTargetData.ToArray(), dic, "");
                        #region 设置单据编码
                        for (int i = 0; i < lstTargetData.Count; i++)
                        {
                            // Each order's BillNo is set from the number at its own position
                            // before the draft, so the drafts already carry their numbers.
                            lstTargetData[i]["BillNo"] = lstBill[i].BillNo;
                        }
                        #endregion

                        // Resolved only after numbering succeeds, so a numbering failure is
                        // reported through the outer catch.
                        ISaveService saveService = Kingdee.BOS.App.ServiceHelper.GetService<ISaveService>();

                        #region 保存单据
                        // The same result object receives the draft result first and then the save
                        // outcome, so both are returned together.
                        PurQuotaResult result = new PurQuotaResult();
                        // The orders are stored as drafts before saving, so the built orders exist
                        // even if the save fails.
                        var draftResult = draftService.Draft(ctx, targetBusinessInfo, lstTargetData.ToArray(), null, "");
                        // The draft result stays attached whether the save later succeeds or
                        // fails.
                        result.DraftResult = draftResult;
                        #region Save
                        try
                        {
                            // A fresh option carries the quota flag into the save, matching the
                            // flag given to each push.
                            OperateOption option = OperateOption.Create();
                            option.SetVariableValue("IsQuota", true);
                            // All orders are saved in one call, with the same array contents that
                            // were drafted.
                            var saveResult = saveService.Save(ctx, targetBusinessInfo, lstTargetData.ToArray(), option, "");
                            // On success the result carries both the draft and save results, with
                            // no exception code set.
                            result.HasException = false;
                            result.SaveResult = saveResult;

                            return result;
                        }
                        catch (Exception ex)
                        {

                            // A failed save returns code 000 with the draft result still attached.
                            result.HasException = true;
                            // The message here has no stack trace, unlike the outer handler.
                            result.ExceptionCode = "000";
                            result.ExceptionMessage = ex.Message;
                            return result;
                        }
                        #endregion
                        #endregion
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // This result is built fresh, since the inner result exists only when the
                    // failure came after the draft step began.
                    PurQuotaResult result = new PurQuotaResult();
                    // Only orders that finished every step were added, so a failure in the middle
                    // of an order drafts only the earlier orders.
                    if (lstTargetData.Count > 0)
                    {
                        // On any earlier failure, the orders already built are still drafted
                        // before the error is returned.
                        var draftResult = draftService.Draft(ctx, targetBusinessInfo, lstTargetData.ToArray(), null, "");
                        result.DraftResult = draftResult;
                    }
                    result.HasException = true;
                    // Any failure in conversion, order building, numbering or drafting in the
                    // success path lands here under code 001.
                    result.ExceptionCode = "001";
                    // Code 001 marks failures outside the save, and the stack trace is appended to
                    // the message.
                    result.ExceptionMessage = ex.Message + ":[" + ex.StackTrace + "]";
                    // Returned even when nothing was drafted. DraftResult is then left unset.
                    return result;
                }
                // Reached only when no orders were produced, so the caller gets null rather than a
                // result.
                return null;
            }
        }
    }
}
