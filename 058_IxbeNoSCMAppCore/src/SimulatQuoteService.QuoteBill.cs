/*
 * Builds and saves trial quotation bills of form Sal_SimulateQuotation from two temporary tables
 * filled earlier in the simulation: one holds a row per quoted product, the other holds detail
 * rows that are grouped by FGID. For each product, CreateSimulateQuoteBill reads the co-product
 * and by-product entries of the product's BOM. With no entries it writes a single product line.
 * Otherwise it splits the cost between the product and those entries and adds one line per entry.
 * Surcharge rows from args.CustomFeeInfo and the product's detail rows are attached to every bill.
 * All bills are collected in one list, their references are loaded, and they are saved in a single
 * call whose outcome is recorded into the returned SimulateResult.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core;
using IxbeNo.SCM.Core.SAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core {
    public partial class SimulatQuoteService : ISimulateQuoteService {
        #region 创建试算报价单数据包
        /// <summary>
        /// Reads its inputs from the temp table names in args and from args.ProductInfo,
        /// args.CustomFeeInfo and the currency, organisation and accounting ids; it writes nothing
        /// back to args. Besides the saved bills, its only output is the SimulateResult filled from
        /// the save outcome.
        /// </summary>
        private SimulateResult CreateSimulateQuoteBill(Context ctx, SimulateParameter args) {
            // Created before any work so the save outcome can be recorded into it at the end;
            // nothing else in the method touches it.
            SimulateResult result = new SimulateResult();

            //产品信息
            string strSql = string.Format("SELECT * FROM {0}", args.TmpSimulateProductTableName);
            // Every row of the product temp table is read with SELECT *, so the columns used below
            // must exist in that table: FPRODUCTID, FBOMID, FQTY, the cost columns, FGID and the
            // unit ids. Each row becomes one quote bill.
            DynamicObjectCollection simulateProd = DBUtils.ExecuteDynamicObject(ctx, strSql);

            strSql = string.Format("SELECT * FROM {0} ORDER BY FREPLACEGROUP,FMATERIALTYPE ", args.TmpSimulateResultTableName);
            // All detail rows for all products are loaded once and filtered per product by FGID in
            // memory. The ORDER BY on replace group, then material type, fixes the order in which
            // detail rows receive their Seq values below.
            DynamicObjectCollection cobyData = DBUtils.ExecuteDynamicObject(ctx, strSql);

            IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(ctx);
            // Metadata for the trial quotation form supplies the entry types used to build
            // product, surcharge and detail rows. It also supplies the business info passed to
            // reference loading and to save.
            var quoteFormMetadata = metaDataService.Load(ctx, "Sal_SimulateQuotation", true) as FormMetadata;

            IUnitConvertService unitService = ServiceHelper.GetService<IUnitConvertService>();//转换单位信息
            ITimeService timeService = ServiceHelper.GetService<ITimeService>();
            // One server timestamp is taken before the loop, so every bill built in this call
            // carries the same FDATE and uses the same date for the exchange-rate lookup.
            DateTime currDate = timeService.GetSystemDateTime(ctx);
            quoteFormMetadata.BusinessInfo.GetField("FCMatAmount");
            //报价币别
            strSql = string.Format("SELECT FAMOUNTDIGITS,FPRICEDIGITS  FROM T_BD_CURRENCY  WHERE FCURRENCYID = {0}", args.QuoteCurrencyId);
            // The quote currency's precision drives the rounding. Cost inputs and surcharge
            // amounts use FAMOUNTDIGITS, while several unit prices in the co-product branch use
            // FPRICEDIGITS.
            DynamicObject currdyn = DBUtils.ExecuteDynamicObject(ctx, strSql).FirstOrDefault();
            int digitsAmount = Convert.ToInt32(currdyn["FAMOUNTDIGITS"]);
            int digitsPrice = Convert.ToInt32(currdyn["FPRICEDIGITS"]);
            // Collects the finished bills. They are saved only after the loop, so no bill is
            // stored until every product row has been processed.
            List<DynamicObject> lst = new List<DynamicObject>();
            foreach (DynamicObject simulateItem in simulateProd) { //t1: Sal_SimulateProduct
                // Creates a fresh object for the quotation form per product; its entry collections
                // are cleared below before rows are added.
                var report = SQPUtil.GetNewDynamicObject(ctx, "Sal_SimulateQuotation");
                long prodId = Convert.ToInt64(simulateItem["FPRODUCTID"]);//产品的主键
                long bomId = Convert.ToInt64(simulateItem["FBOMID"]);//BOM的主键
                long auxPropId = Convert.ToInt64(simulateItem["FAUXPROPID"]);
                string thissubSource = Convert.ToString(simulateItem["FTHISSUBEXPSOURCE"]);
                // Derives the product's own outsourcing price source with the SUB kind. It is
                // written to the product line and, in the co-product branch, to every entry line
                // as well.
                string assitPriceSource = SQPUtil.GetAssitPriceSource("SUB", thissubSource);
                // Loads every co-product or by-product entry of this product's BOM. The entries
                // are joined to the material for its master id, to the material sale data for the
                // sale pricing unit, and to the BOM header for the parent quantity and base
                // quantity that child quantities are scaled against. Because these are inner
                // joins, an entry whose material has no sale record is not returned.
                strSql = string.Format(
#region SQL：引用到“T_ENG_BOMCOBY”表
 @"SELECT T1.FENTRYID,T1.FCOBYTYPE,T1.FMATERIALID,TM.FMASTERID AS FMATERIALMASTERID,T1.FCOSTRATE,TBOM.FUNITID AS FBOMUNITID,TBOM.FQTY AS FBOMQTY,TBOM.FBASEUNITID AS FBOMBASEUNITID,
	TBOM.FBASEQTY AS FBOMBASEQTY , T1.FUNITID,T1.FQTY,T1.FAUXPROPID,T1.FBASEQTY,T1.FBASEUNITID,T1.FBOMID ,TMS.FSALEPRICEUNITID 
FROM T_ENG_BOMCOBY T1
JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID
JOIN T_BD_MATERIALSALE TMS ON T1.FMATERIALID = TMS.FMATERIALID
JOIN T_ENG_BOM TBOM ON T1.FID = TBOM.FID
WHERE T1.FID = {0}", bomId);
                #endregion
                DynamicObjectCollection cobyRow = DBUtils.ExecuteDynamicObject(ctx, strSql);
                
                // With no such entries, the whole cost stays on the product and the bill gets one
                // product line. Otherwise the else branch spreads the cost over the product and
                // its entries.
                if (null == cobyRow || cobyRow.Count == 0) {
                    // Matches the simulation input on both product and BOM, so the same product
                    // quoted with two BOMs resolves to separate entries. On duplicates, the first
                    // match wins.
                    var prodInfo = args.ProductInfo.Where(p => p.ProductId == prodId && p.BomId == bomId).FirstOrDefault();
                    var prodAuxPropId = prodInfo.AuxPropId;
                    var gId = Convert.ToString(simulateItem["FGID"]);

                    //报价单：单据头
                    report["FBillTypeID_Id"] = "59f186400055a3";
                    report["FDATE"] = currDate;
                    report["FQuoteOrgId_Id"] = args.QuoteOrgId;//報價組織ID
                    report["FQuoteCurrID_Id"] = args.QuoteCurrencyId;//報價幣別
                    report["FCustomerID_Id"] = args.CustId;//客戶
                    report["FLocalCurrID_Id"] = args.BaseCurrencyId;//本位幣
                    // The exchange type is fixed at 1, and the same id is passed to
                    // GetExchangeRate, so the stored rate and the stored type agree.
                    long exchagneTypeId = 1;
                    report["FExchangeTypeID_Id"] = exchagneTypeId;
                    decimal exchangeRate = SQPUtil.GetExchangeRate(ctx, args.QuoteCurrencyId, args.BaseCurrencyId, exchagneTypeId, currDate);
                    report["FExchangeRate"] = exchangeRate;//汇率
                    report["FGetTaxPrice"] = args.GetTaxPrice;

                    //取表单元数据
                    EntryEntity productEntity = quoteFormMetadata.BusinessInfo.GetEntryEntity("FEntity");//产品明细
                    // Cleared so that the bill holds only the product line built here; the
                    // surcharge collection below is cleared for the same reason.
                    DynamicObjectCollection entityPointer = report["FEntity"] as DynamicObjectCollection;
                    entityPointer.Clear();
                    EntryEntity feeEntity = quoteFormMetadata.BusinessInfo.GetEntryEntity("FQuoteFeeDetail");//报价附加费
                    DynamicObjectCollection feeEntityPointer = report["QuoteFeeDetail"] as DynamicObjectCollection;//报价附加费
                    feeEntityPointer.Clear();
                    //t2 分录:产品行
                    DynamicObject row = new DynamicObject(productEntity.DynamicObjectType);
                    decimal qty = Convert.ToDecimal(simulateItem["FQTY"]);
                    // A zero quantity is treated as 1 so that the price division below never
                    // divides by zero; with FQTY 0, the whole quote cost is priced as one unit.
                    if (qty == 0) {
                        qty = 1;
                    }
                    // FUNITID is the unit the quantity is given in; both the base quantity and the
                    // pricing quantity are converted from it.
                    long unitID = Convert.ToInt64(simulateItem["FUNITID"]);
                    row["FMType"] = "0";//表示产品
                    row["FMaterialId_Id"] = prodId;//產品ID
                    row["FAuxPropId_Id"] = auxPropId;//產品輔助屬性ID
                    row["FAuxPropId"] = prodAuxPropId;//産品輔助屬性明細
                    row["FUnitID_Id"] = unitID;
                    row["FQty"] = qty;
                    row["FBomId_Id"] = bomId;//物料清单
                    //報出數量：1   成本的表頭的数据绑定
                    decimal materialCost = decimal.Round(Convert.ToDecimal(simulateItem["FRAWCOST"]), digitsAmount);//發生的定额成本
                    decimal subCost = decimal.Round(Convert.ToDecimal(simulateItem["FSUBEXPENSE"]), digitsAmount);//委外加工费
                    decimal produceCost = decimal.Round(Convert.ToDecimal(simulateItem["FMANUFACTUREEXPENSE"]), digitsAmount);//制造费用
                    decimal personCost = decimal.Round(Convert.ToDecimal(simulateItem["FLABOREXPENSE"]), digitsAmount);//人工费用
                    decimal customCost = decimal.Round(Convert.ToDecimal(simulateItem["FCUSTOMEXPENSE"]), digitsAmount);//自制件制造费
                    decimal priceAmount = decimal.Round(Convert.ToDecimal(simulateItem["FPRICEAMOUNT"]), digitsAmount);//成本价
                    // The no-cost expense stays out of the quote cost and only reaches
                    // FCustomUnCountCost.
                    decimal noCostAmt = decimal.Round(Convert.ToDecimal(simulateItem["FNOCOSTEXPENSE"]), digitsAmount);
                    row["FMaterialCost"] = materialCost;//材料费
                    row["FSubCost"] = subCost;//委外加工费
                    row["FProduceCost"] = produceCost;//制造费用
                    row["FPersonCost"] = personCost;//工资及附加费
                    row["FPriceAmount"] = priceAmount;//总金额
                    // This is the base for surcharges. Worked example: material 50, outsourcing
                    // 10, manufacturing 20, labour 15 and price amount 5 give quoteCost 100.
                    decimal quoteCost = materialCost + subCost + produceCost + personCost + priceAmount;//附加费前报价成本：材料费+委外加工费+制造费用+折旧费+工资及附加费
                    decimal beforeCost = 0;//附加费分录影响报价成本为增项的金额之和
                    decimal afterCost = 0;//附加费分录影响报价成本为减项的金额之和
                    {
                        foreach (CustomFeeSet item in args.CustomFeeInfo) {//t4：Sal_CustomFeeSet报价附加费
                            // Each surcharge is its rate in percent of the base before customCost
                            // is added, rounded per fee: a 10% fee on 100 gives 10. Type A fees
                            // raise the quote cost and type B fees only go into
                            // FCustomUnCountCost. Any other type is recorded as a row without
                            // affecting either sum.
                            var custCostUpAmt = decimal.Round(quoteCost * item.CustCostUpRate / 100, digitsAmount);
                            if (StringUtils.EqualsIgnoreCase(item.PriceType, "A")) {
                                beforeCost = beforeCost + custCostUpAmt;
                            } else if (StringUtils.EqualsIgnoreCase(item.PriceType, "B")) {
                                afterCost = afterCost + custCostUpAmt;
                            }
                            // One surcharge row is written per configured fee, whatever its type.
                            // It carries the configured amount, quantity and rate next to the
                            // computed up-amount.
                            DynamicObject feeRow = new DynamicObject(feeEntity.DynamicObjectType);
                            feeRow["FCustPriceType"] = item.PriceType;//价格类型
                            feeRow["FCustCostName"] = item.FeeItemId;//费用项目
                            feeRow["FPrePaidCost"] = item.FeeAmount;//预计发生金额
                            feeRow["FPrePaidQty"] = item.FeeQty;//数量
                            feeRow["FCustCostUpRate"] = item.CustCostUpRate;//上浮额比率
                            feeRow["FCustCostUpAmount"] = custCostUpAmt;//上浮额度
                            feeEntityPointer.Add(feeRow);
                        }
                        // Continuing the example, customCost 8 plus a type A fee of 10 turns 100
                        // into 118, which is stored as the quote cost before profit.
                        quoteCost += customCost + beforeCost;//附加费前报价成本：材料费+委外加工费+制造费用+折旧费+工资及附加费+不计报价附加费的加工费+附加费分录影响报价成本为增项的金额之和
                        row["FQuoteCost"] = quoteCost;
                    }
                    //报价＝报价成本×（1+利潤率/100）/数量
                    decimal costUpRate = Convert.ToDecimal(simulateItem["FCOSTUPRATE"]);//利潤率(單位是%)
                    decimal taxRate = Convert.ToDecimal(simulateItem["FTAXRATE"]);//稅率
                    // Price per unit of FQTY, not rounded. With profit 20% and quantity 2: 118 ×
                    // 1.2 / 2 = 70.8, and tax 13% then gives 80.004. Both values are replaced
                    // below when the pricing unit differs from the unit.
                    decimal price = quoteCost * (1 + costUpRate / 100) / qty;
                    decimal taxPrice = price * (1 + taxRate / 100);
                    row["FPrice"] = price;
                    row["FTaxPrice"] = taxPrice;
                    row["FTaxRate"] = taxRate;
                    row["FCostUpRate"] = costUpRate;
                    // The customCost + beforeCost amount already folded into FQuoteCost is also
                    // kept separately here. FCustomUnCountCost gathers the amounts left out of the
                    // cost: FNOCOSTEXPENSE and type B fees.
                    row["FCustomUnSharedCost"] = customCost + beforeCost;//不计报价附加费的加工费（行上）
                    row["FCustomUnCountCost"] = noCostAmt + afterCost;//不计成本附加费-总报价
                    row["FSubPriceFrom_Id"] = assitPriceSource;//委外加工单价来源（报价产品）


                    long masterId = Convert.ToInt64(simulateItem["FPRODUCTMASTERID"]);
                    long baseUnitId = Convert.ToInt64(simulateItem["FBASEUNITID"]);
                    row["FBaseUnitId_Id"] = baseUnitId;
                    // The base quantity needs no conversion when the units match. Otherwise the
                    // unit service's rate for this product master converts FQTY into base units.
                    if (unitID == baseUnitId) {
                        row["FBaseUnitQty"] = qty;
                    } else {
                        var rateArg = new GetUnitConvertRateArgs {
                            MasterId = masterId,
                            SourceUnitId = unitID,
                            DestUnitId = baseUnitId
                        };

                        UnitConvert unitConvert = unitService.GetUnitConvertRate(ctx, rateArg);
                        decimal diQty = unitConvert.ConvertQty(qty, "");
                        row["FBaseUnitQty"] = diQty;
                    }

                    long rpriceUnitId = Convert.ToInt64(simulateItem["FPRICEUNITID"]);
                    row["FPriceUnitId_Id"] = rpriceUnitId;
                    // When the pricing unit differs, the quantity is converted and the price is
                    // recomputed over the converted quantity. For example, 2 boxes at 12 pieces
                    // each give 24, and 118 × 1.2 / 24 = 5.9 per piece, overwriting the per-box
                    // price set above.
                    if (unitID == rpriceUnitId) {
                        row["FPriceUnitQty"] = qty;
                    } else {
                        var rateArg = new GetUnitConvertRateArgs {
                            MasterId = masterId,
                            SourceUnitId = unitID,
                            DestUnitId = rpriceUnitId
                        };

                        UnitConvert unitConvert = unitService.GetUnitConvertRate(ctx, rateArg);
                        decimal diQty = unitConvert.ConvertQty(qty, "");
                        row["FPriceUnitQty"] = diQty;
                        //報價單
                        //報价＝报价成本×（1+利潤率/100）/计价数量
                        price = quoteCost * (1 + costUpRate / 100) / diQty;
                        taxPrice = price * (1 + taxRate / 100);
                        row["FPrice"] = price;
                        row["FTaxPrice"] = taxPrice;
                    }
                    // Supply org and map id are only set when a matching product entry exists; a
                    // blank map id is stored as the string "0".
                    if (prodInfo != null) {
                        row["FSupplyOrgId_Id"] = prodInfo.SuppleOrgId;
                        row["FMapId_Id"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(prodInfo.MapId) ? "0" : prodInfo.MapId;
                    }
                    entityPointer.Add(row);
                    //分录明细

                    EntryEntity childEntryEntity = quoteFormMetadata.BusinessInfo.GetEntryEntity("FDetailEntity");
                    DynamicObjectCollection childBill = report["FDetailEntity"] as DynamicObjectCollection;
                    childBill.Clear();

                    // Detail rows belong to this product through FGID, compared as strings. The
                    // filter keeps the query's order, so Seq numbers start at 1 in replace-group,
                    // then material-type order.
                    IEnumerable<DynamicObject> childSouce = cobyData.Where<DynamicObject>(p => Convert.ToString(p["FGID"]) == gId);
                    int seq = 1;
                    foreach (DynamicObject bomItem in childSouce) { //t3；Sal_SimulateProductDetail
                        // Each detail row copies one result-table row. Price sources are mapped
                        // through GetAssitPriceSource; all other fields are copied with type
                        // conversion only.
                        var childRow = new DynamicObject(childEntryEntity.DynamicObjectType);
                        childRow["Seq"] = seq++;//序号
                        childRow["ROWID"] = Convert.ToString(bomItem["FENTRYID"]);//物料明细行ID（YYYMMDD-01）.
                        childRow["PARENTROWID"] = Convert.ToString(bomItem["FPARENTENTRYID"]);//父项物料的父行ID
                        childRow["FCMatlId_Id"] = Convert.ToInt64(bomItem["FMATERIALID"]);//產品ID
                        childRow["FCAuxPropId_Id"] = Convert.ToInt64(bomItem["FAUXPROPID"]);//产品辅助属性ID
                        childRow["FCUnitID_Id"] = Convert.ToInt64(bomItem["FUNITID"]);
                        childRow["FCQty"] = Convert.ToDecimal(bomItem["FQTY"]);
                        childRow["FCMatPrice"] = Convert.ToDecimal(bomItem["FPRICEUNITRAWPRICE"]);
                        string assitPriceSourceRaw = Convert.ToString(bomItem["FRAWPRICESOURCE"]);
                        string assitPriceSourceRef = Convert.ToString(bomItem["FREFPRICESOURCE"]);
                        string assitPriceSourceRawEx = assitPriceSourceRaw;
                        string assitPriceSourceRefEx = assitPriceSourceRef;
                        string erpClsId = Convert.ToString(bomItem["FERPCLSID"]);
                        // FERPCLSID "2" selects the SELF kind for both the actual and the
                        // reference material price sources; every other value, including empty,
                        // uses RAW.
                        if (erpClsId == "2") {
                            assitPriceSourceRawEx = SQPUtil.GetAssitPriceSource("SELF", assitPriceSourceRaw);
                            assitPriceSourceRefEx = SQPUtil.GetAssitPriceSource("SELF", assitPriceSourceRef);
                        } else {
                            assitPriceSourceRawEx = SQPUtil.GetAssitPriceSource("RAW", assitPriceSourceRaw);
                            assitPriceSourceRefEx = SQPUtil.GetAssitPriceSource("RAW", assitPriceSourceRef);
                        }
                        childRow["FCMatPriceFrom_Id"] = assitPriceSourceRawEx;
                        childRow["FCMatAmount"] = Convert.ToDecimal(bomItem["FRAWAMOUNT"]);
                        childRow["FCMatReferPrice"] = Convert.ToDecimal(bomItem["FPRICEUNITREFPRICE"]);
                        childRow["FCMatReferPriceFrom_Id"] = assitPriceSourceRefEx;
                        /***************发生_委外加工费(每）及相关参考价格************/
                        var assitPriceSourceSub = Convert.ToString(bomItem["FSUBEXPSOURCE"]);
                        var assitPriceSourceSubRef = Convert.ToString(bomItem["FSUBREFEXPSOURCE"]);
                        // Outsourcing price sources always use the SUB kind, whatever the
                        // material's FERPCLSID.
                        var assitSourceSub = SQPUtil.GetAssitPriceSource("SUB", assitPriceSourceSub);
                        var assitSourceSubRef = SQPUtil.GetAssitPriceSource("SUB", assitPriceSourceSubRef);
                        childRow["FCSubPrice"] = Convert.ToDecimal(bomItem["FSUBPRICEUNITEXPENSE"]);
                        childRow["FCSubPriceFrom_Id"] = assitSourceSub;
                        childRow["FCSubReferPriceFrom_Id"] = assitSourceSubRef;
                        childRow["FCSubReferPrice"] = Convert.ToDecimal(bomItem["FSUBPRICEUNITREFEXPENSE"]);
                        childRow["FCSubAmount"] = Convert.ToDecimal(bomItem["FSUBAMOUNT"]);
                        /***************标准工时（单件）、工资率、FVFO（工资率变化）***********/
                        childRow["FCHour"] = Convert.ToDecimal(bomItem["FSTDLABORTIME"]);
                        childRow["FCPayRate"] = Convert.ToDecimal(bomItem["FSTDWAGE"]);
                        childRow["FChangeRate"] = Convert.ToDecimal(bomItem["FVFO"]);
                        childRow["FCPerPrice"] = Convert.ToDecimal(bomItem["FPCSPRICE"]);
                        /***************发生_加工费（单件）、工资及附加费（单件）***********/
                        childRow["FCPersonCost"] = Convert.ToDecimal(bomItem["FLABOREXPENSE"]);
                        childRow["FCProduceCost"] = Convert.ToDecimal(bomItem["FMANUFACTUREEXPENSE"]);
                        childRow["FCPerAmount"] = Convert.ToDecimal(bomItem["FPCSAMOUNT"]);
                        // Detail rows built here are flagged as coming from the guided simulation,
                        // with FEntryDataSrc set to "0" below.
                        childRow["FIsFromGuide"] = true;
                        childRow["FCSupplyOrgId_Id"] = Convert.ToInt64(bomItem["FSUPPLYORGID"]);
                        childRow["FBOMLevel"] = Convert.ToInt64(bomItem["FLEVEL"]);//BOM 层级
                        // Flag columns are read as text, and only "1" counts as true; null, empty
                        // or any other value gives false.
                        childRow["FIsEndLevel"] = (Convert.ToString(bomItem["FISENDLEVEL"]) == "1");
                        childRow["FBOMEntryId"] = Convert.ToInt64(bomItem["FBOMENTRYID"]);
                        var rootType = Convert.ToString(bomItem["FMATERIALTYPE"]);
                         childRow["FMATERIALTYPE"] = rootType;
                        childRow["FIsCalc"] = (Convert.ToString(bomItem["FISCALC"]) == "1");
                        /***************销售单位相关***********/
                        childRow["FCPriceUnitID_Id"] = Convert.ToInt64(bomItem["FMPRICEUNITID"]);
                        childRow["FCPriceUnitQty"] = Convert.ToDecimal(bomItem["FPRICEUNITQTY"]);
                        /***************可替换标识***********/
                        childRow["FReplaceGroup"] = Convert.ToInt64(bomItem["FREPLACEGROUP"]);
                        childRow["FISSKIP"] = Convert.ToString(bomItem["FISSKIP"]) == "1" ? true : false;
                        childRow["FEntryDataSrc"] = "0";
                        childBill.Add(childRow);
                    }
                    // Renumbering is left to SetDetailSeq once every detail row is in the
                    // collection; the bill then joins the list to be saved.
                    SetDetailSeq(childBill);
                    lst.Add(report);

                }
                else {
                    // Starts at 100 for the product itself. Each entry that is not a by-product
                    // adds its cost rate below, so the result is the total of all cost shares:
                    // entries at 20 and 30 give 150.
                    decimal fprice = 100;//定批价格
                    decimal qty = Convert.ToDecimal(simulateItem["FQTY"]);//数量
                    if (qty == 0) {
                        qty = 1;
                    }
                    long unitID = Convert.ToInt64(simulateItem["FUNITID"]);//单位
                    decimal materialCost = decimal.Round(Convert.ToDecimal(simulateItem["FRAWCOST"]), digitsAmount);//發生的定额成本
                    decimal subCost = decimal.Round(Convert.ToDecimal(simulateItem["FSUBEXPENSE"]), digitsAmount);//委外加工费
                    decimal produceCost = decimal.Round(Convert.ToDecimal(simulateItem["FMANUFACTUREEXPENSE"]), digitsAmount);//制造费用
                    decimal personCost = decimal.Round(Convert.ToDecimal(simulateItem["FLABOREXPENSE"]), digitsAmount);//人工费用
                    decimal customCost = decimal.Round(Convert.ToDecimal(simulateItem["FCUSTOMEXPENSE"]), digitsAmount);//自制件制造费
                    decimal priceAmount = decimal.Round(Convert.ToDecimal(simulateItem["FPRICEAMOUNT"]), digitsAmount);//成本价
                    decimal noCostAmt = decimal.Round(Convert.ToDecimal(simulateItem["FNOCOSTEXPENSE"]), digitsAmount);

                    EntryEntity feeEntity = quoteFormMetadata.BusinessInfo.GetEntryEntity("FQuoteFeeDetail");//报价附加费
                    DynamicObjectCollection feeEntityPointer = report["QuoteFeeDetail"] as DynamicObjectCollection;//报价附加费
                    feeEntityPointer.Clear();
                    // Same surcharge base as the first branch: the five rounded cost parts,
                    // without customCost.
                    decimal sale = materialCost + subCost + produceCost + personCost + priceAmount;//附加费前报价成本：材料费+委外加工费+制造费用+折旧费+工资及附加费
                    decimal beforeCost = 0;//附加费分录影响报价成本为增项的金额之和
                    decimal afterCost = 0;//附加费分录影响报价成本为减项的金额之和
                    foreach (CustomFeeSet item in args.CustomFeeInfo) {//t4：Sal_CustomFeeSet报价附加费
                        decimal custCostUpAmt = decimal.Round(sale * item.CustCostUpRate / 100, digitsAmount);
                        if (StringUtils.EqualsIgnoreCase(item.PriceType, "A")) {
                            beforeCost = beforeCost + custCostUpAmt;
                        } else if (StringUtils.EqualsIgnoreCase(item.PriceType, "B")) {
                            afterCost = afterCost + custCostUpAmt;
                        }
                        DynamicObject feeRow = new DynamicObject(feeEntity.DynamicObjectType);
                        feeRow["FCustPriceType"] = item.PriceType;//价格类型
                        feeRow["FCustCostName"] = item.FeeItemId;//费用项目
                        feeRow["FPrePaidCost"] = item.FeeAmount;//预计发生金额
                        feeRow["FPrePaidQty"] = item.FeeQty;//数量
                        feeRow["FCustCostUpRate"] = item.CustCostUpRate;//上浮额比率
                        feeRow["FCustCostUpAmount"] = custCostUpAmt;//上浮额度

                        feeEntityPointer.Add(feeRow);
                    }
                    // customCost now includes the type A fees, so amount is the full quote cost
                    // before co-products are deducted. With the first branch's numbers it is 118.
                    customCost = customCost + beforeCost;
                    decimal amount = materialCost + subCost + produceCost + personCost + priceAmount + customCost;
                    decimal costUpRate = Convert.ToDecimal(simulateItem["FCOSTUPRATE"]);//利潤率
                    decimal taxRate = Convert.ToDecimal(simulateItem["FTAXRATE"]);//稅率
                    // This unrounded per-unit price is not read again; price is reassigned from
                    // the co-product split below.
                    decimal price = amount * (1 + costUpRate / 100) / qty;
                    //报价＝报价成本×（1+利潤率/100）/数量
                    //報出數量：1

                    long masterId = Convert.ToInt64(simulateItem["FPRODUCTMASTERID"]);
                    long baseUnitId = Convert.ToInt64(simulateItem["FBASEUNITID"]);
                    decimal baseQty = qty;
                    // baseQty starts as FQTY and is converted only when the unit differs from the
                    // base unit. It scales every entry quantity and by-product cost below.
                    if (unitID != baseUnitId) {
                        var rateArg = new GetUnitConvertRateArgs {
                            MasterId = masterId,
                            SourceUnitId = unitID,
                            DestUnitId = baseUnitId
                        };

                        UnitConvert unitConvert = unitService.GetUnitConvertRate(ctx, rateArg);
                        baseQty = unitConvert.ConvertQty(qty, "");
                    }

                    long priceUnitId = Convert.ToInt64(simulateItem["FPRICEUNITID"]);
                    decimal priceQty = qty;
                    // The pricing quantity comes from FQTY if the pricing unit is the unit, and
                    // reuses baseQty if it is the base unit. Only otherwise is it converted from
                    // the unit.
                    if (unitID == priceUnitId) {
                        priceQty = qty;
                    } else if (baseUnitId == priceUnitId) {
                        priceQty = baseQty;
                    } else {
                        var rateArg = new GetUnitConvertRateArgs {
                            MasterId = masterId,
                            SourceUnitId = unitID,
                            DestUnitId = priceUnitId
                        };

                        UnitConvert unitConvert = unitService.GetUnitConvertRate(ctx, rateArg);
                        priceQty = unitConvert.ConvertQty(qty, "");
                    }

                    //--获取供应组织，计价方案
                    var prodInfo = args.ProductInfo.Where(p => p.ProductId == prodId && p.BomId == bomId).FirstOrDefault();
                    // Here a non-blank map id is converted to a number and a blank one becomes 0.
                    // The supply org is also copied to every entry line.
                    long supplyOrgId = prodInfo.SuppleOrgId;
                    long mapId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(prodInfo.MapId) ? 0 : Convert.ToInt64(prodInfo.MapId);
                    decimal subEntAmt = 0;
                    // First pass over the entries: by-products (FCOBYTYPE "2") contribute a
                    // planned cost that is taken out of the product's total, while all other
                    // entries only add their cost rate to fprice.
                    foreach (DynamicObject bomItem in cobyRow) {
                        string cobyType = Convert.ToString(bomItem["FCOBYTYPE"]);
                        long partId = Convert.ToInt64(bomItem["FMATERIALID"]);
                        long partMasterId = Convert.ToInt64(bomItem["FMATERIALMASTERID"]);
                        decimal cobyPer = Convert.ToDecimal(bomItem["FCOSTRATE"]);
                        decimal childBaseQty = Convert.ToDecimal(bomItem["FBASEQTY"]);
                        decimal bomBaseQty = Convert.ToDecimal(bomItem["FBOMBASEQTY"]);
                        if (cobyType == "2") {
                            strSql = string.Format(
#region SQL：引用到“T_CB_BYPRODUCTCOST；T_CB_BYPROCOSTENTRY；T_BD_MATERIAL”表
@"SELECT T2.FALLPLANAMOUNT
FROM T_CB_BYPRODUCTCOST T1
JOIN T_CB_BYPROCOSTENTRY T2 ON T1.FID = T2.FID
JOIN T_BD_MATERIAL TM ON T2.FPRODUCTID = TM.FMATERIALID
WHERE T1.FACCTGSYSTEMID={0} AND T1.FACCTGORGID={1} AND TM.FMASTERID = {2}", args.AcctSystemId, args.AcctOrgId, partMasterId);
                            #endregion
                            // Reads the planned amount for the by-product's material master under
                            // the accounting system and organisation in args; the 0 argument is
                            // the value returned when no row is found.
                            decimal itemBaseQty = DBUtils.ExecuteScalar<decimal>(ctx, strSql, 0);
                            // Scales the planned amount to the quoted quantity: baseQty 10, BOM
                            // base quantity 5, entry base quantity 2 and planned amount 3 give 10
                            // / 5 × 2 × 3 = 12.
                            var itemQuoteCost = decimal.Round(baseQty / bomBaseQty * childBaseQty * itemBaseQty, digitsAmount);
                            subEntAmt += itemQuoteCost;
                            SQProdInfo totalProd = new SQProdInfo();
                            totalProd.ProdType = "2";
                            totalProd.ProductId = partId;
                        } else {
                            fprice += cobyPer;
                        }
                    }
                    // Cost left to share after by-products: noCobyQuoteCost for the whole quote
                    // and noCobyCost for material alone. With amount 118, material 50 and
                    // subEntAmt 12, these are 106 and 38.
                    decimal noCobyQuoteCost = amount - subEntAmt;
                    decimal noCobyCost = materialCost - subEntAmt;
                    // Quote cost per 100 of cost share: 106 × 100 / 150 ≈ 70.67 with rates 20 and
                    // 30. It is stored on the product line and used for a rounded price, but both
                    // are overwritten after the entry lines are built.
                    decimal cobyPerRate = decimal.Round(noCobyQuoteCost * 100 / fprice, digitsAmount);

                    var desProd = args.ProductInfo.Where(p => p.ProductId == prodId && p.BomId == bomId).FirstOrDefault();
                    var prodAuxPropId = desProd.AuxPropId;
                    var gId = Convert.ToString(simulateItem["FGID"]);
                    //报价单：单据头
                    report["FBillTypeID_Id"] = "59f186400055a3";
                    report["FDATE"] = currDate;
                    report["FQuoteOrgId_Id"] = args.QuoteOrgId;//報價組織ID
                    report["FQuoteCurrID_Id"] = args.QuoteCurrencyId;//報價幣別
                    report["FCustomerID_Id"] = args.CustId;//客戶
                    report["FLocalCurrID_Id"] = args.BaseCurrencyId;//本位幣
                    long exchagneTypeId = 1;
                    report["FExchangeTypeID_Id"] = exchagneTypeId;
                    decimal exchangeRate = SQPUtil.GetExchangeRate(ctx, args.QuoteCurrencyId, args.BaseCurrencyId, exchagneTypeId, currDate);
                    report["FExchangeRate"] = exchangeRate;//汇率
                    report["FGetTaxPrice"] = args.GetTaxPrice;

                    EntryEntity entryEntity = quoteFormMetadata.BusinessInfo.GetEntryEntity("FEntity");//产品明细
                    DynamicObjectCollection entityPointer = report["FEntity"] as DynamicObjectCollection;
                    entityPointer.Clear();//FEntity 产品明细
                    //FEntity 上的成本在循环中处理
                    var row = new DynamicObject(entryEntity.DynamicObjectType);
                    row["FMType"] = "0";//表示产品
                    row["FMaterialId_Id"] = prodId;//產品ID
                    row["FAuxPropId"] = prodAuxPropId;//輔助屬性ID
                    row["FUnitID_Id"] = unitID;
                    row["FQty"] = qty;
                    row["FBomId_Id"] = bomId;//物料清单
                    row["FMaterialCost"] = materialCost;
                    row["FSubCost"] = subCost;
                    row["FProduceCost"] = produceCost;//制造费用
                    row["FPersonCost"] = personCost;//工资及附加费
                    //报价＝报价成本×（1+利潤率/100）/数量
                    //報出數量：1
                    row["FPriceAmount"] = priceAmount;
                    row["FCustomUnSharedCost"] = customCost;
                    row["FQuoteCost"] = cobyPerRate;
                    // Rounded to price digits and divided by the pricing quantity. This is a
                    // temporary value, replaced after the entry loop.
                    price = decimal.Round(cobyPerRate * (1 + costUpRate / 100) / priceQty, digitsPrice);
                    decimal taxPrice = decimal.Round(price * (1 + taxRate / 100), digitsPrice);
                    row["FPrice"] = price;
                    row["FTaxPrice"] = taxPrice;
                    row["FTaxRate"] = taxRate;
                    row["FCostUpRate"] = costUpRate;
                    // Amounts kept out of the cost: the rounded no-cost expense plus type B fees,
                    // as in the first branch.
                    row["FCustomUnCountCost"] = noCostAmt + afterCost;//不计成本附加费-总报价

                    row["FBaseUnitId_Id"] = baseUnitId;
                    row["FBaseUnitQty"] = baseQty;
                    row["FPriceUnitId_Id"] = priceUnitId;
                    row["FPriceUnitQty"] = priceQty;
                    row["FSupplyOrgId_Id"] = supplyOrgId;
                    row["FMapId_Id"] = mapId;
                    row["FSubPriceFrom_Id"] = assitPriceSource;//委外加工单价来源（报价产品）

                    entityPointer.Add(row);
                    // Running totals of what the entry lines take. allamt sums only the quote
                    // costs of entries that are not by-products, while allMat and the other totals
                    // include by-products and are subtracted from the product line's matching
                    // fields.
                    decimal allamt = 0;
                    decimal fRealCost = 0;
                    decimal subCost1 = 0;
                    decimal produceCost1 = 0;
                    decimal personCost1 = 0;
                    decimal custCost = 0;
                    decimal priceAmount1 = 0;
                    decimal allMat = 0;
                    decimal allSub = 0;
                    decimal allprodc = 0;
                    decimal allper = 0;
                    decimal allcust = 0;
                    decimal allamtt = 0;
                    // Second pass: one quotation line per entry, in the order the BOM query
                    // returned them.
                    foreach (DynamicObject itemRow in cobyRow) {
                        string cobyType = Convert.ToString(itemRow["FCOBYTYPE"]);
                        long partId = Convert.ToInt64(itemRow["FMATERIALID"]);
                        long partMasterId = Convert.ToInt64(itemRow["FMATERIALMASTERID"]);
                        decimal cobyPer = Convert.ToDecimal(itemRow["FCOSTRATE"]);
                        long entryId = Convert.ToInt64(itemRow["FENTRYID"]);
                        long unitId = Convert.ToInt64(itemRow["FUNITID"]);
                        decimal itemQty = Convert.ToDecimal(itemRow["FQTY"]);
                        long baseUnitId1 = Convert.ToInt64(itemRow["FBASEUNITID"]);
                        decimal childBaseQty = Convert.ToDecimal(itemRow["FBASEQTY"]);
                        decimal bomBaseQty1 = Convert.ToDecimal(itemRow["FBOMBASEQTY"]);
                        long partAuxPropId = Convert.ToInt64(itemRow["FAUXPROPID"]);
                        long salePriceUnitId = Convert.ToInt64(itemRow["FSALEPRICEUNITID"]);

                        decimal itemQty1 = itemQty;
                        // Entry quantities are scaled from the BOM's parent quantity to the quoted
                        // base quantity, once in the entry unit and once in its base unit; a zero
                        // BOM base quantity gives 0. Example: baseQty 10, parent base 5 and entry
                        // quantity 2 give 4.
                        decimal childBaseQty1 = bomBaseQty1 == 0 ? 0 : baseQty * itemQty / bomBaseQty1;
                        decimal childBaseQty2 = bomBaseQty1 == 0 ? 0 : baseQty * childBaseQty / bomBaseQty1;
                        //组件单位转化为计价单位数量
                        if (salePriceUnitId == unitId) {
                            itemQty1 = childBaseQty1;
                        } else if (salePriceUnitId == baseUnitId1) {
                            itemQty1 = childBaseQty2;
                        } else {
                            itemQty1 = UnitConvertQty(ctx, partMasterId, baseUnitId1, childBaseQty2, salePriceUnitId);
                        }
                        decimal itemBaseQty = 0;
                        decimal itemQuoteCost = 0;
                        decimal fquoteCost = 0;
                        // A by-product's cost is its scaled planned amount, the same figure
                        // removed from the product's total in the first pass. It therefore counts
                        // in allMat but not in allamt.
                        if (cobyType == "2") {
                            strSql = string.Format(
#region SQL：引用到“T_CB_BYPRODUCTCOST；T_CB_BYPROCOSTENTRY；T_BD_MATERIAL”表
@"SELECT T2.FALLPLANAMOUNT
FROM T_CB_BYPRODUCTCOST T1
JOIN T_CB_BYPROCOSTENTRY T2 ON T1.FID = T2.FID
JOIN T_BD_MATERIAL TM ON T2.FPRODUCTID = TM.FMATERIALID
WHERE T1.FACCTGSYSTEMID={0} AND T1.FACCTGORGID={1} AND TM.FMASTERID = {2}", args.AcctSystemId, args.AcctOrgId, partMasterId);
#endregion
                            itemBaseQty = DBUtils.ExecuteScalar<decimal>(ctx, strSql, 0);
                            //子项基本数量
                            itemQuoteCost = bomBaseQty1 == 0 ? 0 : decimal.Round(baseQty / bomBaseQty1 * childBaseQty * itemBaseQty, digitsAmount);
                            fquoteCost = itemQuoteCost;
                            fRealCost = fquoteCost;
                            subCost1 = 0;
                            produceCost1 = 0;
                            personCost1 = 0;
                            custCost = 0;
                            priceAmount1 = 0;
                        } else {
                            //分摊的报价成本 = （料品净总成本/毛总成本）×料品标准单价
                            fquoteCost = amount == 0 ? 0 : decimal.Round(noCobyCost * cobyPer / fprice, digitsAmount);
                            fRealCost = fquoteCost;
                            subCost1 = 0;
                            produceCost1 = 0;
                            personCost1 = 0;
                            custCost = 0;
                            priceAmount1 = 0;
                            //报价成本 = 发生_料品
                            //        + 发生_委外加工费
                            //        + 发生_制造费用
                            //        + 发生_折旧费
                            //        + 发生_工资及附加费
                            //        + 发生_预付费用
                            fquoteCost = fRealCost + subCost1 + produceCost1 + personCost1 + priceAmount1 + custCost;
                            // With the other parts zero, the sum equals the material share, and
                            // only this share is added to allamt.
                            allamt = allamt + fquoteCost;
                        }
                        var itemBaseQty1 = itemQty1;

                        // Entry lines use the product entry type, so they sit in FEntity beside
                        // the product line, marked by FMType with the entry's FCOBYTYPE instead of
                        // "0".
                        DynamicObject childRow = new DynamicObject(entryEntity.DynamicObjectType);
                        childRow["FMType"] = cobyType;
                        childRow["FMaterialId_Id"] = partId;
                        childRow["FAuxPropId_Id"] = partAuxPropId;
                        childRow["FUnitID_Id"] = unitId;
                        // FQty is the scaled entry quantity in the entry unit; the base and
                        // pricing quantities below follow the same scaling.
                        childRow["FQty"] = childBaseQty1;
                        childRow["FBomId_Id"] = bomId;//物料清单
                        childRow["FMaterialCost"] = fRealCost;
                        childRow["FSubCost"] = subCost1;
                        childRow["FProduceCost"] = produceCost1;
                        childRow["FPersonCost"] = personCost1;
                        childRow["FPriceAmount"] = priceAmount1;
                        childRow["FCustomUnSharedCost"] = custCost;
                        // Links the line back to its BOM entry row and keeps that entry's cost
                        // rate.
                        childRow["FCobyEntryId"] = entryId;
                        childRow["FCobyCostRate"] = cobyPer;

                        // allcust collects priceAmount1 and allamtt collects custCost, matching
                        // the product fields they are subtracted from at the end.
                        allMat += (fRealCost);
                        allSub += (subCost1);
                        allprodc += (produceCost1);
                        allper += (personCost1);
                        allcust += (priceAmount1);
                        allamtt += (custCost);

                        childRow["FQuoteCost"] = fquoteCost;
                        // The entry price is the quote cost plus profit, divided by the
                        // pricing-unit quantity and rounded to price digits, using the product's
                        // profit and tax rates.
                        price = decimal.Round(fquoteCost * (1 + costUpRate / 100) / itemBaseQty1, digitsPrice);
                        taxPrice = decimal.Round(price * (1 + taxRate / 100), digitsPrice);
                        childRow["FPrice"] = price;
                        childRow["FTaxPrice"] = taxPrice;
                        childRow["FTaxRate"] = taxRate;
                        childRow["FCostUpRate"] = costUpRate;
                        // The product's FNOCOSTEXPENSE is copied unrounded to each entry line,
                        // while the product line uses the rounded value plus type B fees.
                        childRow["FCustomUnCountCost"] = Convert.ToDecimal(simulateItem["FNOCOSTEXPENSE"]);//不计成本附加费-总报价
                        childRow["FBaseUnitId_Id"] = baseUnitId1;
                        childRow["FBaseUnitQty"] = childBaseQty2;
                        childRow["FPriceUnitId_Id"] = salePriceUnitId;
                        childRow["FPriceUnitQty"] = itemBaseQty1;
                        childRow["FSupplyOrgId_Id"] = supplyOrgId;
                        childRow["FSubPriceFrom_Id"] = assitPriceSource;//委外加工单价来源（报价产品）
                        entityPointer.Add(childRow);
                    }
                    // The product line keeps what the entries did not take; since only material is
                    // shared, only FMaterialCost actually changes.
                    row["FMaterialCost"] = materialCost - allMat;
                    row["FSubCost"] = subCost - allSub;
                    row["FProduceCost"] = produceCost - allprodc;
                    row["FPersonCost"] = personCost - allper;
                    row["FPriceAmount"] = priceAmount - allcust;
                    row["FCustomUnSharedCost"] = customCost - allamtt;
                    //报价成本 = 发生_料品
                    //        + 发生_委外加工费
                    //        + 发生_制造费用
                    //        + 发生_折旧费
                    //        + 发生_工资及附加费
                    //        + 发生_预付费用
                    //        + 发生_不计成本附加费
                    row["FQuoteCost"] = noCobyQuoteCost - allamt;
                    // The final product quote cost is what remains after by-products and the other
                    // entries' shares: 106 − 12.67 = 93.33 in the example. Its price is recomputed
                    // over the pricing quantity, unrounded, replacing the rounded values set
                    // before the entry loop.
                    price = (noCobyQuoteCost - allamt) * (1 + costUpRate / 100) / priceQty;
                    taxPrice = price * (1 + taxRate / 100);
                    row["FPrice"] = price;
                    row["FTaxPrice"] = taxPrice;
                    // The product line carries a cost rate of 100 beside the entries' own
                    // FCOSTRATE values, matching the 100 that fprice starts from.
                    row["FCobyCostRate"] = 100;
                    //报价明细
                    EntryEntity childEntryEntity1 = quoteFormMetadata.BusinessInfo.GetEntryEntity("FDetailEntity");
                    //子项分录行
                    DynamicObjectCollection childBill = report["FDetailEntity"] as DynamicObjectCollection;
                    childBill.Clear();//FDetailEntity 报价明细
                    // Detail rows are built exactly as in the branch without entries: filtered by
                    // FGID and numbered in query order before SetDetailSeq.
                    IEnumerable<DynamicObject> childSouce = cobyData.Where<DynamicObject>(p => Convert.ToString(p["FGID"]) == gId);
                    int seq = 1;
                    foreach (DynamicObject bomItem in childSouce) {
                        var childRow = new DynamicObject(childEntryEntity1.DynamicObjectType);
                        childRow["Seq"] = seq++;//序号
                        childRow["ROWID"] = Convert.ToString(bomItem["FENTRYID"]);//物料明细行ID（YYYMMDD-01）.
                        childRow["PARENTROWID"] = Convert.ToString(bomItem["FPARENTENTRYID"]);//父项物料的父行ID
                        childRow["FCMatlId_Id"] = Convert.ToInt64(bomItem["FMATERIALID"]);//產品ID
                        childRow["FCAuxPropId_Id"] = Convert.ToInt64(bomItem["FAUXPROPID"]);//产品辅助ID
                        childRow["FCUnitID_Id"] = Convert.ToInt64(bomItem["FUNITID"]);
                        childRow["FCQty"] = Convert.ToDecimal(bomItem["FQTY"]);
                        childRow["FCMatPrice"] = Convert.ToDecimal(bomItem["FPRICEUNITRAWPRICE"]);
                        string assitPriceSourceRaw = Convert.ToString(bomItem["FRAWPRICESOURCE"]);
                        string assitPriceSourceRef = Convert.ToString(bomItem["FREFPRICESOURCE"]);
                        string assitPriceSourceRawEx = assitPriceSourceRaw;
                        string assitPriceSourceRefEx = assitPriceSourceRef;
                        string erpClsId = Convert.ToString(bomItem["FERPCLSID"]);
                        // Same price source rule as above: FERPCLSID "2" uses SELF, anything else
                        // uses RAW.
                        if (erpClsId == "2") {
                            assitPriceSourceRawEx = SQPUtil.GetAssitPriceSource("SELF", assitPriceSourceRaw);
                            assitPriceSourceRefEx = SQPUtil.GetAssitPriceSource("SELF", assitPriceSourceRef);
                        } else {
                            assitPriceSourceRawEx = SQPUtil.GetAssitPriceSource("RAW", assitPriceSourceRaw);
                            assitPriceSourceRefEx = SQPUtil.GetAssitPriceSource("RAW", assitPriceSourceRef);
                        }
                        childRow["FCMatPriceFrom_Id"] = assitPriceSourceRawEx;
                        childRow["FCMatAmount"] = Convert.ToDecimal(bomItem["FRAWAMOUNT"]);
                        childRow["FCMatReferPrice"] = Convert.ToDecimal(bomItem["FPRICEUNITREFPRICE"]);
                        childRow["FCMatReferPriceFrom_Id"] = assitPriceSourceRefEx;
                        /***************发生_委外加工费(每）及相关参考价格************/
                        var assitPriceSourceSub = Convert.ToString(bomItem["FSUBEXPSOURCE"]);
                        var assitPriceSourceSubRef = Convert.ToString(bomItem["FSUBREFEXPSOURCE"]);
                        var assitSourceSub = SQPUtil.GetAssitPriceSource("SUB", assitPriceSourceSub);
                        var assitSourceSubRef = SQPUtil.GetAssitPriceSource("SUB", assitPriceSourceSubRef);
                        childRow["FCSubPrice"] = Convert.ToDecimal(bomItem["FSUBPRICEUNITEXPENSE"]);
                        childRow["FCSubPriceFrom_Id"] = assitSourceSub;
                        childRow["FCSubReferPriceFrom_Id"] = assitSourceSubRef;
                        childRow["FCSubReferPrice"] = Convert.ToDecimal(bomItem["FSUBPRICEUNITREFEXPENSE"]);
                        childRow["FCSubAmount"] = Convert.ToDecimal(bomItem["FSUBAMOUNT"]);
                        /***************标准工时（单件）、工资率、FVFO（工资率变化）***********/
                        childRow["FCHour"] = Convert.ToDecimal(bomItem["FSTDLABORTIME"]);
                        childRow["FCPayRate"] = Convert.ToDecimal(bomItem["FSTDWAGE"]);
                        childRow["FChangeRate"] = Convert.ToDecimal(bomItem["FVFO"]);
                        childRow["FCPerPrice"] = Convert.ToDecimal(bomItem["FPCSPRICE"]);
                        /***************发生_加工费（单件）、工资及附加费（单件）***********/
                        childRow["FCPersonCost"] = Convert.ToDecimal(bomItem["FLABOREXPENSE"]);
                        childRow["FCProduceCost"] = Convert.ToDecimal(bomItem["FMANUFACTUREEXPENSE"]);
                        childRow["FCPerAmount"] = Convert.ToDecimal(bomItem["FPCSAMOUNT"]);
                        childRow["FIsFromGuide"] = true;
                        childRow["FCSupplyOrgId_Id"] = Convert.ToInt64(bomItem["FSUPPLYORGID"]);
                        childRow["FBOMLevel"] = Convert.ToInt64(bomItem["FLEVEL"]);//BOM 层级
                        childRow["FIsEndLevel"] = (Convert.ToString(bomItem["FISENDLEVEL"]) == "1");
                        childRow["FBOMEntryId"] = Convert.ToInt64(bomItem["FBOMENTRYID"]);//行上的bom行内码
                        var rootType = Convert.ToString(bomItem["FMATERIALTYPE"]);
                        childRow["FMATERIALTYPE"] = rootType;
                        childRow["FIsCalc"] = (Convert.ToString(bomItem["FISCALC"]) == "1");
                        /***************销售单位相关***********/
                        childRow["FCPriceUnitID_Id"] = Convert.ToInt64(bomItem["FMPRICEUNITID"]);
                        childRow["FCPriceUnitQty"] = Convert.ToDecimal(bomItem["FPRICEUNITQTY"]);
                        /***************可替换标识***********/
                        childRow["FReplaceGroup"] = Convert.ToInt64(bomItem["FREPLACEGROUP"]);
                        childRow["FISSKIP"] = Convert.ToString(bomItem["FISSKIP"]) == "1" ? true : false;
                        childRow["FEntryDataSrc"] = "0";
                        childBill.Add(childRow);
                    }
                    // The bill is complete and joins the list; nothing is saved yet.
                    SetDetailSeq(childBill);
                    lst.Add(report);
                }
            }

            IDBService dbService = ServiceHelper.GetService<IDBService>();
            // Loads the objects referenced by the *_Id fields set above, for all bills at once and
            // using the form's object type, before the bills are passed to save.
            dbService.LoadReferenceObject(ctx, lst.ToArray(), quoteFormMetadata.BusinessInfo.GetDynamicObjectType(), false);

            // The save service comes from the Kingdee.BOS.Contracts ServiceFactory selected by the
            // alias at the top; every bill in the list is saved in this one call.
            ISaveService saveops = ServiceFactory.GetService<ISaveService>(ctx);
            //保存试算报价单
            IOperationResult oprets = saveops.Save(ctx, quoteFormMetadata.BusinessInfo, lst.ToArray(), null, "");

            // The outcome of the whole batch goes to AnalyseOperationResult together with result;
            // whatever it records there is what the caller receives.
            AnalyseOperationResult(oprets, result);

            return result;
        }
        #endregion 创建试算报价单数据包
    }
}
