/*
 * Applies cascade adjustment rows to purchase requisition entries held as data objects, with no
 * form view involved. EditBillData finds each adjusted entry by bill id and entry id and appends a
 * note to it. Rows of type "C" are only recorded as (bill id, entry id) pairs, in the shape
 * SetBillStatus takes to run the "Terminate" status change. Other rows overwrite quantities and
 * dates, and entries whose quantities changed are then passed together to ConvertUnitQty.
 * ConvertUnitQty relies on GetUnitRate, which gathers "material_fromUnit_toUnit" keys from
 * GetUnitKey and fetches every rate in one service call, so the keys built in both places must
 * match exactly.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    public class PurReqEditAction : AbstractCascadeToEdit
    {
        /// <summary>
        /// The form key is passed to the base constructor, which supplies the metadata used by
        /// SetBillStatus.
        /// </summary>
        public PurReqEditAction(Context ctx) : base(ctx, "PUR_Requisition") { }

        /// <summary>
        /// 前-后台调整数据不一致情况处理（以前台为主）
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="lstBillData"></param>
        public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData)
        {
            // Holds (bill id, entry id) pairs only for rows of type "C"; all other matched rows
            // are edited in place and are not reported.
            List<KeyValuePair<object, object>> lstFailInfo = new List<KeyValuePair<object, object>>();
            // With no loaded bills, nothing is edited and an empty list is returned, even when
            // adjustment rows exist.
            if (ListUtils.IsEmpty(lstBillData)) return lstFailInfo;
            // ToDictionary throws on a duplicate bill Id, and the lookup below throws
            // KeyNotFoundException when an adjustment row names a bill that is not in lstBillData.
            var dic = lstBillData.ToDictionary(p=>p.GetDynamicValue<long>("Id",0));
            List<DynamicObject> lstBill = new List<DynamicObject>();
            foreach (DynamicObject lstAjdRow in lstAjdRows)
            {
                //获取单据信息
                long interid = lstAjdRow.GetDynamicValue<long>("ARelationInterId");
                var data = dic[interid];
                var entity = data["ReqEntry"] as DynamicObjectCollection;
                // Entries are indexed by their own Id so that the adjustment row's entry id
                // selects the entry to change; an unknown entry id throws.
                var dicEntity = entity.ToDictionary(p=>p.GetDynamicValue<long>("Id",0));
                //解析级联策略
                string adjust = lstAjdRow.GetDynamicValue<string>("AdjType");
                long entryid = lstAjdRow.GetDynamicValue<long>("ARelationEntryId");
                var dataEntry = dicEntity[entryid];   
                // The suffix is appended before the type check, so every matched entry gets it,
                // including "C" rows, and two rows for the same entry append it twice.
                dataEntry.SetDynamicObjectItemValue("EntryNote", dataEntry.GetDynamicValue<string>("EntryNote") + ResManager.LoadKDString("级联调整", "015094000026827", SubSystemType.MFG));
                // A "C" row skips the quantity and date edits and is only queued for the status
                // change.
                if (adjust == "C")
                {
                    lstFailInfo.Add(new KeyValuePair<object, object>(interid, entryid));
                    continue;
                }
                decimal basefromVIDQty = lstAjdRow.GetDynamicValue<decimal>("ABaseQty");
                decimal frombaseAdjustedQty = lstAjdRow.GetDynamicValue<decimal>("AAdjustQty");
                decimal frombaseAdjustedBaseQty = lstAjdRow.GetDynamicValue<decimal>("ABaseAdjustQty");
                // Quantities change only when a positive adjusted quantity differs from the base
                // quantity. For example, base 100 and adjusted 80 writes 80, while an adjusted
                // value of 0 or 100 leaves the entry as it is.
                if (frombaseAdjustedQty > 0 && basefromVIDQty != frombaseAdjustedQty)
                {
                    dataEntry["ReqQty"] = frombaseAdjustedQty;
                    dataEntry["BaseReqQty"] = frombaseAdjustedBaseQty;
                    dataEntry["ApproveQty"] = frombaseAdjustedQty;                    
                    dataEntry["FBaseUnitQty"] = frombaseAdjustedQty;
                    // Only entries with changed quantities are queued for unit recalculation, so a
                    // date-only change keeps the stock, price and sales quantities it already had.
                    lstBill.Add(dataEntry);
                }
                DateTime dsadjust = lstAjdRow.GetDynamicValue<DateTime>("ADsAdjDate");
                DateTime basedate = lstAjdRow.GetDynamicValue<DateTime>("ADate");
                // DateTime.MinValue means no date adjustment was supplied, and a date equal to the
                // current one is skipped as well.
                if (dsadjust > DateTime.MinValue && dsadjust != basedate)
                {
                    //更新建议采购日期，下达到期日
                    long purchaseOrgId = dataEntry.GetDynamicValue<long>("PurchaseOrgId_Id");
                    long workCalid = MFGCalendarHelperUtil.GetWorkCalId(_context, purchaseOrgId, 1);
                    // The lead time is negated before it is passed to GetWorkDate with the new
                    // arrival date as the start; for example, a lead time of 5 is passed as -5.
                    var leadTime = dataEntry.GetDynamicValue<long>("LeadTime") * -1;
                    dataEntry["ArrivalDate"] = dsadjust;
                    dataEntry["SuggestPurDate"] = MFGCalendarHelperUtil.GetWorkDate(_context, dsadjust, leadTime, workCalid, null, false);;
                }
            }
            // Conversion runs once for all changed entries so that their rates are fetched in a
            // single batch.
            if (!ListUtils.IsEmpty(lstBill))
            {
                ConvertUnitQty(lstBill);
                SetPrice(lstBill);
            }
            return lstFailInfo;
        }

        /// <summary>
        /// 暂时不考虑状态
        /// </summary>
        /// <param name="kvp"></param>
        /// <returns></returns>
        public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            // Runs the "Terminate" status operation on the given (bill id, entry id) pairs through
            // the shared status service, using this form's business info.
            IOperationResult result = AppServiceContext.SetStatusService.SetBillStatus(_context,
                billMetaData.BusinessInfo, kvp, null, "Terminate", OperateOption.Create());
            return result;
        }

        /// <summary>
        /// 获取生成下游单据时的默认关系
        /// </summary>
        /// <returns></returns>
        public override string GetPushPrimaryEntityKey()
        {
            return "FEntity";
        }

        public void SetPrice(List<DynamicObject> lstChangeRow)
        {
        }

        #region 计算换算数量

        /// <summary>
        ///所有数量字段换算
        /// </summary>
        /// <param name="lstChangeRow">须计算要更改的行  </param>
        public void ConvertUnitQty(List<DynamicObject> lstChangeRow)
        {
            // An empty or null list leaves every entry unchanged.
            if (ListUtils.IsEmpty(lstChangeRow))
                return;
            #region 计算换算率

            // Rates for all changed entries are fetched before the loop. The keys below must use
            // the same format and unit order as GetUnitKey, or the dictionary indexer throws on a
            // missing key.
            var dicUnitKey = GetUnitRate(lstChangeRow);
            const string strFormat = "{0}_{1}_{2}";
            foreach (var changeEntryRow in lstChangeRow)
            {
                var material = changeEntryRow.GetDynamicValue<DynamicObject>("MaterialId");
                var materialId = material.GetDynamicValue<long>("msterID");
                // Each key is material_fromUnit_toUnit; for example, "12_3_4" is the rate that
                // converts unit 3 into unit 4 for material 12.
                var UnitKeyUseUnitSTOCK = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("UnitID_Id"), changeEntryRow.GetDynamicValue<long>("REQSTOCKUNITID_Id"));
                var UnitKeySTOCKUseUnitBase = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("REQSTOCKUNITID_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id"));
                var UnitKeyBaseUseUnitSTOCK = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id"), changeEntryRow.GetDynamicValue<long>("REQSTOCKUNITID_Id"));

                var UnitKeyUseUnitPRICE = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("UnitID_Id"), changeEntryRow.GetDynamicValue<long>("PriceUnitId_Id"));
                var UnitKeySTOCKUsePRICE = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("REQSTOCKUNITID_Id"), changeEntryRow.GetDynamicValue<long>("PriceUnitId_Id"));
                var UnitKeyPRICEUseUnitBase = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("PriceUnitId_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id"));

                var UnitKeyUseUnitSALE = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("UnitID_Id"), changeEntryRow.GetDynamicValue<long>("SalUnitID_Id"));
                var UnitKeySTOCKUseSALE = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("REQSTOCKUNITID_Id"), changeEntryRow.GetDynamicValue<long>("SalUnitID_Id"));
                var UnitKeySALEUseUnitBase = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("SalUnitID_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id"));

                #endregion

                #region 计算数量

                // The rate table is used when the requisition unit differs from the source unit or
                // either stored ratio part is not positive. Otherwise the base quantity is scaled
                // by the stored ratio, e.g. BaseReqQty 100 × STOCKBASEDEN 2 / PURBASENUM 5 = 40.
                if (changeEntryRow.GetDynamicValue<long>("UnitID_Id")!= changeEntryRow.GetDynamicValue<long>("SRCBIZUNITID_Id") ||
                    changeEntryRow.GetDynamicValue<decimal>("PURBASENUM") <= 0 ||
                    changeEntryRow.GetDynamicValue<decimal>("STOCKBASEDEN") <= 0)
                { 

                    //计算库存单位数量
                    var UNITCONCVERTUSETOCK = dicUnitKey[UnitKeyUseUnitSTOCK];
                    // The stock quantity is set first because the next conversion reads
                    // REQSTOCKQTY back from the entry.
                    changeEntryRow["REQSTOCKQTY"] = UNITCONCVERTUSETOCK.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("ReqQty"));

                    //计算库存单位对应基本单位数量
                    var UnitSTOCKUseUnitBase = dicUnitKey[UnitKeySTOCKUseUnitBase];
                    changeEntryRow["REQSTOCKBASEQTY"] = UnitSTOCKUseUnitBase.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("REQSTOCKQTY"));

                }
                else
                {
                    //计算库存单位对应基本单位数量
                    changeEntryRow["REQSTOCKBASEQTY"] = changeEntryRow.GetDynamicValue<decimal>("BaseReqQty")* changeEntryRow.GetDynamicValue<decimal>("STOCKBASEDEN") / changeEntryRow.GetDynamicValue<decimal>("PURBASENUM") ;

                    //计算库存单位数量
                    var UnitBaseUseUnitSTOCK = dicUnitKey[UnitKeyBaseUseUnitSTOCK];
                    // Here the stock quantity is derived from the base-side value just written,
                    // which is the reverse of the order used in the first branch.
                    changeEntryRow["REQSTOCKQTY"] = UnitBaseUseUnitSTOCK.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("REQSTOCKBASEQTY"));
                }


                //计算计价单位数量
                var unitPriceUseStockUnit = dicUnitKey[UnitKeySTOCKUsePRICE];
                // The pricing quantity follows the stock quantity only when the stock-to-price
                // rate exists and is of Depend type. Otherwise it is converted from ReqQty through
                // the requisition-to-price rate, which is dereferenced without a null check.
                if (unitPriceUseStockUnit != null &&
                    unitPriceUseStockUnit.ConvertType == UnitConvert.EnumConvertType.Depend)
                {
                    changeEntryRow["PriceUnitQty"] = unitPriceUseStockUnit.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("REQSTOCKQTY"));
                }
                else
                {
                    var unitPriceUseReqUnit = dicUnitKey[UnitKeyUseUnitPRICE];
                    changeEntryRow["PriceUnitQty"] = unitPriceUseReqUnit.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("ReqQty"));
                }

                //计算计价单位折换后数量
                var UnitPriceCalBasicQty = dicUnitKey[UnitKeyPRICEUseUnitBase];
                // This reads the PriceUnitQty written just above, so it must stay after the
                // pricing-quantity branch.
                changeEntryRow["PRICEBASEQTY"] = UnitPriceCalBasicQty.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("PriceUnitQty"));


                //计算销售单位数量
                var unitPurUseReqUnit = dicUnitKey[UnitKeyUseUnitSALE];
                var unitPurUseStockUnit = dicUnitKey[UnitKeySTOCKUseSALE];
                var unitSALEUseUnitBase = dicUnitKey[UnitKeySALEUseUnitBase];
                // The sales quantity is chosen in order. A Depend requisition-to-sales rate copies
                // ApproveQty, which EditBillData set to the adjusted quantity; failing that, a
                // Depend stock-to-sales rate copies REQSTOCKQTY. In both cases SalBaseQty comes
                // from the sales-to-base rate.
                if (unitPurUseReqUnit != null &&
                    unitPurUseReqUnit.ConvertType == UnitConvert.EnumConvertType.Depend)
                {
                    changeEntryRow["SalQty"] = changeEntryRow["ApproveQty"];
                    //计算销售单位折换后数量
                    changeEntryRow["SalBaseQty"] = unitSALEUseUnitBase.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("SalQty"));
                }
                else if (unitPurUseStockUnit != null &&
                    unitPurUseStockUnit.ConvertType == UnitConvert.EnumConvertType.Depend)
                {
                    changeEntryRow["SalQty"] = changeEntryRow["REQSTOCKQTY"];
                    //计算销售单位折换后数量
                    changeEntryRow["SalBaseQty"] = unitSALEUseUnitBase.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("SalQty"));
                }
                else
                { 
                    // With no dependent sales conversion, SalQty is left unchanged and only
                    // SalBaseQty is derived by the inverse of the stock ratio when its denominator
                    // is set, e.g. 40 × 5 / 2 = 100; otherwise from SalQty through the rate table.
                    if (changeEntryRow.GetDynamicValue<decimal>("STOCKBASEDEN") != 0)
                        changeEntryRow["SalBaseQty"] = changeEntryRow.GetDynamicValue<decimal>("REQSTOCKBASEQTY") * changeEntryRow.GetDynamicValue<decimal>("PURBASENUM") / changeEntryRow.GetDynamicValue<decimal>("STOCKBASEDEN");
                    else
                        changeEntryRow["SalBaseQty"] = unitSALEUseUnitBase.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("SalQty"));
                }

                #endregion
            }
        }

        /// <summary>
        /// 获取换算率
        /// </summary>
        /// <param name="lstChangeEntryData"></param>
        /// <returns></returns>
        public Dictionary<string, UnitConvert> GetUnitRate(IEnumerable<DynamicObject> lstChangeEntryData)
        {
            // Empty input returns an empty dictionary without calling the rate service.
            var dicUnitKey = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstChangeEntryData))
                return dicUnitKey;
            //计算换算率key
            var lstUnitKey = new List<string>();
            var lstOneBill = new List<string>();
            // Keys from all entries are merged with duplicates dropped, so entries sharing a
            // material and units request each rate only once.
            foreach (var changeEntryRow in lstChangeEntryData)
            {
                lstOneBill = GetUnitKey(changeEntryRow);
                foreach (var unitKey in lstOneBill)
                {
                    if (lstUnitKey.Contains(unitKey))
                        continue;
                    lstUnitKey.Add(unitKey);
                }
            }
            // A single service call resolves every collected key, and ConvertUnitQty indexes the
            // returned dictionary with keys rebuilt in the same format.
            dicUnitKey = AppServiceContext.CommonService.GetUnitConvertRates(_context, lstUnitKey);
            return dicUnitKey;

        }

        /// <summary>
        /// Builds the nine keys for one entry, pairing the requisition, stock, price and sales
        /// units with each other and with the base unit. A null MaterialId throws when msterID is
        /// read.
        /// </summary>
        private List<string> GetUnitKey(DynamicObject changeEntryRow)
        {
            const string strFormat = "{0}_{1}_{2}";
            List<string> lstUnitKey = new List<string>();
            var material = changeEntryRow.GetDynamicValue<DynamicObject>("MaterialId");
            var materialId = material.GetDynamicValue<long>("msterID");
            string UnitKeyUseUnitSTOCK = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("UnitID_Id"), changeEntryRow.GetDynamicValue<long>("REQSTOCKUNITID_Id"));
            string UnitKeySTOCKUseUnitBase = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("REQSTOCKUNITID_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id"));
            string UnitKeyBaseUseUnitSTOCK = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id"), changeEntryRow.GetDynamicValue<long>("REQSTOCKUNITID_Id"));

            var UnitKeyUseUnitPRICE = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("UnitID_Id"), changeEntryRow.GetDynamicValue<long>("PriceUnitId_Id"));
            string UnitKeySTOCKUsePRICE = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("REQSTOCKUNITID_Id"), changeEntryRow.GetDynamicValue<long>("PriceUnitId_Id"));
            string UnitKeyPRICEUseUnitBase = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("PriceUnitId_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id"));

            var UnitKeyUseUnitSALE = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("UnitID_Id"), changeEntryRow.GetDynamicValue<long>("SalUnitID_Id"));
            string UnitKeySTOCKUseSALE = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("REQSTOCKUNITID_Id"), changeEntryRow.GetDynamicValue<long>("SalUnitID_Id"));
            string UnitKeySALEUseUnitBase = string.Format(strFormat, materialId, changeEntryRow.GetDynamicValue<long>("SalUnitID_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id"));

            lstUnitKey.Add(UnitKeyUseUnitSTOCK);
            lstUnitKey.Add(UnitKeySTOCKUseUnitBase);
            lstUnitKey.Add(UnitKeyBaseUseUnitSTOCK);
            lstUnitKey.Add(UnitKeyUseUnitPRICE);
            lstUnitKey.Add(UnitKeySTOCKUsePRICE);
            lstUnitKey.Add(UnitKeyPRICEUseUnitBase);
            lstUnitKey.Add(UnitKeyUseUnitSALE);
            lstUnitKey.Add(UnitKeySTOCKUseSALE);
            lstUnitKey.Add(UnitKeySALEUseUnitBase);
            return lstUnitKey;
        }
        #endregion

    }
}
