/*
 * Adjusts purchase requisitions from exception-message adjustment rows, on the same base-class
 * flow as the purchase order variant but without narrowing the adjustment rows. EditBillData
 * applies each row in its open requisition view. Zero-quantity rows become bill/entry ID pairs
 * that SetBillStatus terminates through the set-status service. Other rows change the requested
 * quantity, the arrival date and the suggested purchase date, with their bill queued for saving.
 * GetUnitRate supplies the unit conversions keyed by material master and unit IDs.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{
    /// <summary>
    /// 请购单单据的调整逻辑
    /// </summary>
    public class PurReqExpMsgEditViewAction : AbstractExpMsgAdjToEditView
    {
        /// <summary>
        /// Key layout shared by EditBillData and GetUnitRate: material master ID, base unit ID and
        /// requisition unit ID, read here from the UnitID_Id field.
        /// </summary>
        private string keyStringFormat = "{0}_{1}_{2}";

        public PurReqExpMsgEditViewAction(Context ctx) : base(ctx, "PUR_Requisition")
        {
        }

        /// <summary>
        /// Works on ReqEntry and EntryNote and returns (bill ID, entry ID) pairs for zero-quantity
        /// rows. An empty view dictionary returns an empty list without touching any row.
        /// </summary>
        public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, Dictionary<string, IDynamicFormView> lstBillEditView, List<DynamicObject> lstNeedSaveData)
        {
            List<KeyValuePair<object, object>> lstKeyBill = new List<KeyValuePair<object, object>>();
            if (ListUtils.IsEmpty(lstBillEditView))
            {
                return lstKeyBill;
            }
            foreach (DynamicObject rowDyn in lstAjdRows)
            {
                long billId = rowDyn.GetDynamicValue<long>("BillId", 0);
                IDynamicFormView pOBillEditView = lstBillEditView[billId.ToString()]; //通过单据ID找到对应单据的单据体视图
                DynamicObject billDyn = pOBillEditView.Model.DataObject;
                IBillViewService billService = pOBillEditView as IBillViewService;
                DynamicObjectCollection entry = billDyn["ReqEntry"] as DynamicObjectCollection;

                //取单位换算 
                Dictionary<string, UnitConvert> unitrates = this.GetUnitRate(entry.ToList());

                //分录的行ID做索引，方便取单行分录 
                Dictionary<long, DynamicObject> index = entry.ToDictionary(p => p.GetDynamicValue<long>("Id", 0), p => p);

                decimal baseSuggestQty = rowDyn.GetDynamicValue<decimal>("BaseSuggestQty", 0);
                long billEntryId = rowDyn.GetDynamicValue<long>("BillEId", 0);
                //BaseSuggestQty 当值等于0时，说明是无效物料 需要关单
                DynamicObject billEntry = index[billEntryId];
                //修改单据内容
                billEntry.SetDynamicObjectItemValue("EntryNote",
                    billEntry.GetDynamicValue<string>("EntryNote", null) + "例外信息调整");
                // Zero-quantity rows skip the save list and all value changes. Only the note edit
                // above applies to them.
                if (baseSuggestQty == 0)
                {
                    lstKeyBill.Add(new KeyValuePair<object, object>(billId, billEntryId));
                    continue;
                }
                else
                {
                    // Contains keeps a bill with several adjusted rows in the save list once.
                    if (!lstNeedSaveData.Contains(billDyn))
                    {
                        lstNeedSaveData.Add(billDyn);
                    }
                    int rowIndex = entry.IndexOf(billEntry);
                    DynamicObject tempMaterial = billEntry.GetDynamicValue<DynamicObject>("MaterialId", null);
                    long mstID = tempMaterial.GetDynamicValue<long>("msterID", 0);
                    string pOKeyString = string.Format(this.keyStringFormat,
                        mstID,
                        //主库存单位
                        billEntry.GetDynamicValue<long>("BaseUnitId_Id", 0),
                        //采购单位
                        billEntry.GetDynamicValue<long>("UnitID_Id", 0));
                    // The key must match one built in GetUnitRate for this bill's entries. It
                    // selects the base-to-requisition unit conversion applied by ConvertQty.
                    UnitConvert sugUnitRate = unitrates[pOKeyString];
                    decimal oldBaseRequireQty = rowDyn.GetDynamicValue<decimal>("BaseBusinessQty", 0);
                    decimal sugBusinessQty = sugUnitRate.ConvertQty(baseSuggestQty, "");

                    //生成订货量的修改
                    if (baseSuggestQty > 0 && oldBaseRequireQty != baseSuggestQty)
                    {
                        // FReqQty changes only when the base-unit suggestion differs from the
                        // row's old base quantity. The value written is the converted
                        // requisition-unit quantity.
                        billService.UpdateValue("FReqQty", rowIndex, sugBusinessQty);
                    }

                    //生成交货日期的修改
                    DateTime suggestFinishDate = rowDyn.GetDynamicValue<DateTime>("AdjPlanFinishDate");
                    // DateTime.MinValue marks a row with no suggested finish date, and neither
                    // date is changed then. Both dates are also left alone when the suggestion
                    // equals the planned finish date.
                    if (!suggestFinishDate.Equals(DateTime.MinValue))
                    {
                        DateTime planFinishDate = rowDyn.GetDynamicValue<DateTime>("PlanFinishDate");
                        if (suggestFinishDate > DateTime.MinValue && suggestFinishDate != planFinishDate)
                        {
                            //同时修改日期和订货时间
                            long OrgID = billEntry.GetDynamicValue<long>("PurchaseOrgId_Id", 0);
                            // The work calendar is taken from the entry's purchase organisation
                            // and is used to offset the suggested purchase date by the lead time.
                            long timeCalendarId = MFGCalendarHelperUtil.GetWorkCalId(this._context, OrgID, 1);
                            // The lead time is negated before being used as the day offset. For
                            // example, a lead time of 5 passes -5 together with the new arrival
                            // date.
                            long subDay = billEntry.GetDynamicValue<long>("LeadTime", 0) * -1;

                            // The arrival date goes through the view's UpdateValue, while
                            // SuggestPurDate is written straight into the entry data object.
                            billService.UpdateValue("FArrivalDate", rowIndex, suggestFinishDate);
                            billEntry["SuggestPurDate"] = MFGCalendarHelperUtil.GetWorkDate(this._context,
                        suggestFinishDate, subDay, timeCalendarId);
                        }
                    }
                }
            }
            return lstKeyBill;
        } 

        /// <summary>
        /// Passes the zero-quantity (bill ID, entry ID) pairs to the set-status service with the
        /// Terminate operation and returns its result as is.
        /// </summary>
        public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            IOperationResult opResult = AppServiceContext.SetStatusService
                            .SetBillStatus(this._context,
                            this.billMetaData.BusinessInfo,
                            kvp,
                            null,
                            "Terminate",
                            OperateOption.Create());
            return opResult;
        }

        public override string GetPushPrimaryEntityKey()
        {
            return "FEntity";
        }

        /// <summary>
        /// 根据物料获取单位换算汇率
        /// </summary>
        /// <param name="lstEntryData"></param>
        /// <returns></returns>
        public Dictionary<string, UnitConvert> GetUnitRate(List<DynamicObject> lstEntryData)
        {
            Dictionary<string, UnitConvert> result = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstEntryData))
                return result;

            List<string> lstKeyString = new List<string>();
            foreach (DynamicObject rowDyn in lstEntryData)
            {
                DynamicObject tempMaterial = rowDyn.GetDynamicValue<DynamicObject>("MaterialId", null);
                long mstID = tempMaterial.GetDynamicValue<long>("msterID",0);
                string pOKeyString = string.Format(this.keyStringFormat,
                    mstID,
                    //主库存单位
                    rowDyn.GetDynamicValue<long>("BaseUnitId_Id", 0),
                    //请购单单位
                    rowDyn.GetDynamicValue<long>("UnitID_Id", 0));
                // Entries sharing material and units add their key only once.
                if (!lstKeyString.Contains(pOKeyString))
                {
                    lstKeyString.Add(pOKeyString);
                }
            }

            result = AppServiceContext.CommonService.GetUnitConvertRates(this._context, lstKeyString);
            return result;
        }
    }
}
