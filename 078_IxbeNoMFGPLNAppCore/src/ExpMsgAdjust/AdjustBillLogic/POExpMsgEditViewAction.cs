/*
 * Adjusts purchase orders from exception-message adjustment rows, building on the base class's
 * bill editing flow. GetBillAdjustRow narrows the rows the base class returns. It keeps closing
 * rows (suggested base quantity zero) of one fixed bill type, and filters all other rows by each
 * organisation's POChangeType purchase parameter. EditBillData applies each kept row in its open
 * bill view. Zero-quantity rows come back as bill/entry ID pairs, the shape SetBillStatus hands to
 * the set-status service with the Terminate operation. Other rows get their quantity and delivery
 * date changed and their bill queued for saving. RasieBillDataForAuditWriteBack audits bills whose
 * status is C through the business flow tracker service.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{
    /// <summary>
    /// 采购订单打开后的修改预测状态和更新信息的界面操作
    /// </summary>
    
    
    public class POExpMsgEditViewAction : AbstractExpMsgAdjToEditView
    {
        /// <summary>
        /// Key layout shared by EditBillData and GetUnitRate for unit conversion lookups: material
        /// master ID, base unit ID, order unit ID. For example, 100, 10 and 20 give "100_10_20".
        /// Both methods must build the key the same way, or the dictionary lookup in EditBillData
        /// will not match.
        /// </summary>
        private string keyStringFormat = "{0}_{1}_{2}";

        public POExpMsgEditViewAction(Context ctx) : base(ctx, "PUR_PurchaseOrder")
        {
        }

        /// <summary>
        /// Returns the base class's adjustment rows minus those the organisation settings exclude.
        /// Empty input, or an empty base result, gives an empty list rather than null.
        /// </summary>
        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            List<DynamicObject> lstBillReturn = new List<DynamicObject>();
            if (ListUtils.IsEmpty(adjEntryData))
            {
                return lstBillReturn;
            }

            List<DynamicObject> lstBill = base.GetBillAdjustRow(adjEntryData);
            if (ListUtils.IsEmpty(lstBill))
            {
                return lstBillReturn;
            }
            //关单的分录
            List<DynamicObject> lstCloseRow = lstBill.Where(p => p.GetDynamicValue("BaseSuggestQty",0m) == 0m).ToList();
            
            if (!ListUtils.IsEmpty(lstCloseRow))
            {
                //找出单据信息
                List<long> lstBillId = lstBill.Select(p => p.GetDynamicValue<long>("BillId", 0)).Distinct().ToList();
                // Loads only a reduced field set that includes the bill type, rather than whole
                // bills, to choose which rule applies to each closing row.
                BusinessInfo subBusinessInfo = this.GetFormMetadataByFormId(BillFormId).BusinessInfo.GetSubBusinessInfo(new List<string>() { "FBillTypeID" });
                DynamicObject[] billCollection = AppServiceContext.ViewService.Load(this._context,
                                        lstBillId.Select(p => (object)p).ToArray(), subBusinessInfo.GetDynamicObjectType());
                //单据按照ID进行索引
                Dictionary<long, DynamicObject> billIndex = billCollection.ToDictionary(p => Convert.ToInt64(p["Id"]), p => p);
                // Closing rows whose bill type matches the fixed ID are kept whatever the
                // organisation setting. Other closing rows go through the same POChangeType test
                // as the adjustment rows below.
                foreach (DynamicObject rowDyn in lstCloseRow)
                {
                    long billId = rowDyn.GetDynamicValue<long>("BillId", 0);
                    DynamicObject bill = billIndex[billId];
                    string billTypeId = bill.GetDynamicValue<string>("BillTypeId_Id", null);
                    //采购订单.超计划订单类型
                    if (StringUtils.EqualsIgnoreCase(billTypeId, "6d01d059713d42a28bb976c90a121142"))
                    {
                        lstBillReturn.Add(rowDyn);
                    }
                    else
                    {
                        // For other order types, the organisation's POChangeType purchase
                        // parameter decides. Values "A" and "C" drop the row, and a null setting
                        // keeps it.
                        long orgID = rowDyn.GetDynamicValue<long>("OrgId_Id", 0);
                        string poChangeType = AppServiceContext.CommonService
                            .GetSystemProfile<string>(this._context, orgID,
                            "PUR_SystemParameter", "POChangeType", null);
                        //跳过补充单，创建单
                        if (!"A".Equals(poChangeType) && !"C".Equals(poChangeType))
                        {
                            lstBillReturn.Add(rowDyn);
                        }
                    }
                }
            }
            //跳过补充单，创建单
            List<DynamicObject> lstAdj = lstBill.Except(lstCloseRow).ToList();
            // Rows with a nonzero suggested quantity use the same POChangeType rule. The parameter
            // is read again for every row from that row's organisation, with no caching.
            foreach (DynamicObject rowDyn in lstAdj)
            {
                long orgID = rowDyn.GetDynamicValue<long>("OrgId_Id", 0);
                string poChangeType = AppServiceContext.CommonService
                    .GetSystemProfile<string>(this._context, orgID,
                    "PUR_SystemParameter", "POChangeType", null);
                //跳过补充单，创建单
                if (!"A".Equals(poChangeType) && !"C".Equals(poChangeType))
                {
                    lstBillReturn.Add(rowDyn);
                }
            }

            return lstBillReturn;
        }
        
        /// <summary>
        /// Applies each adjustment row to the bill view found under the bill ID's string form in
        /// lstBillEditView. Every row has the adjustment text appended to its entry note.
        /// Zero-quantity rows then only add a (bill ID, entry ID) pair to the returned list. Other
        /// rows change values through the view and add the bill's data object to lstNeedSaveData
        /// once. An empty view dictionary returns an empty list without touching any row.
        /// </summary>
        public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows,
            Dictionary<string, IDynamicFormView> lstBillEditView,
            List<DynamicObject> lstNeedSaveData)
        {
            List<KeyValuePair<object, object>> lstKeyBill = new List<KeyValuePair<object, object>>();
            if (ListUtils.IsEmpty(lstBillEditView))
            {
                return lstKeyBill;
            }
            foreach (DynamicObject rowDyn in lstAjdRows)
            {
                long billId = rowDyn.GetDynamicValue<long>("BillId", 0);
                
                IDynamicFormView billEditView = lstBillEditView[billId.ToString()]; 
                
                DynamicObject billDyn = billEditView.Model.DataObject;
                IBillViewService billService = billEditView as IBillViewService;
                DynamicObjectCollection entry = billDyn["POOrderEntry"] as DynamicObjectCollection;

                //分录的行ID做索引，方便取单行分录 
                Dictionary<long, DynamicObject> index = entry.ToDictionary(p => p.GetDynamicValue<long>("Id", 0), p => p);

                //取单位换算 
                Dictionary<string, UnitConvert> unitrates = this.GetUnitRate(entry.ToList());

                // The entry index and unit rates above are rebuilt on every row, even when several
                // rows share one bill.
                decimal baseSuggestQty = rowDyn.GetDynamicValue<decimal>("BaseSuggestQty", 0);
                long billEntryId = rowDyn.GetDynamicValue<long>("BillEId", 0);
                //BaseSuggestQty 当值等于0时，说明是无效物料 需要关单
                DynamicObject billEntry = index[billEntryId];
                //修改单据内容 
                billEntry.SetDynamicObjectItemValue("Note",
                    billEntry.GetDynamicValue<string>("Note", null) + "例外信息调整");
                // A bill reached only through zero-quantity rows is not added to lstNeedSaveData
                // here. It joins that list only if another row of the same bill reaches the branch
                // below.
                if (baseSuggestQty == 0)
                {
                    lstKeyBill.Add(new KeyValuePair<object, object>(billId, billEntryId));
                    continue;
                }
                else
                {
                    // Contains stops a bill with several adjusted rows from being added twice.
                    if (!lstNeedSaveData.Contains(billDyn))
                    {
                        lstNeedSaveData.Add(billDyn);
                    }
                    // UpdateValue addresses entries by position, so the entry's index in the
                    // collection is needed alongside its ID.
                    int rowIndex = entry.IndexOf(billEntry);
                    DynamicObject tempMaterial = billEntry.GetDynamicValue<DynamicObject>("MaterialId", null);
                    long mstID = tempMaterial.GetDynamicValue<long>("msterID",0);
                    string pOKeyString = string.Format(this.keyStringFormat,
                        mstID,
                        //主库存单位
                        billEntry.GetDynamicValue<long>("BaseUnitId_Id", 0),
                        //购货单单位
                        billEntry.GetDynamicValue<long>("UnitId_Id", 0));
                    // This key, built the same way as in GetUnitRate, selects the conversion
                    // between the base unit and the order unit, which ConvertQty applies to the
                    // base-unit suggestion.
                    UnitConvert sugUnitRate = unitrates[pOKeyString];//主库存单位与建议单据单位的项转换率
                    decimal oldBaseBusinessQty = rowDyn.GetDynamicValue<decimal>("BaseBusinessQty", 0);
                    decimal sugBusinessQty = sugUnitRate.ConvertQty(baseSuggestQty, "");

                    //生成订货量的修改
                    if (baseSuggestQty > 0 && oldBaseBusinessQty != baseSuggestQty)
                    {
                        // The comparison is made in base units, but the value written is the
                        // converted order-unit quantity. For example, old 80 and suggested 100
                        // write the conversion of 100, while old 100 and suggested 100 leave FQty
                        // unchanged.
                        billService.UpdateValue("FQty", rowIndex, sugBusinessQty);
                    }

                    //生成交货日期的修改
                    DateTime suggestFinishDate = rowDyn.GetDynamicValue<DateTime>("AdjPlanFinishDate");
                    // DateTime.MinValue means the row has no suggested finish date, and the
                    // delivery date is then left as is. It is also left alone when the suggestion
                    // equals the planned finish date.
                    if (!suggestFinishDate.Equals(DateTime.MinValue))
                    {
                        DateTime planFinishDate = rowDyn.GetDynamicValue<DateTime>("PlanFinishDate");
                        if (suggestFinishDate > DateTime.MinValue && suggestFinishDate != planFinishDate)
                        {
                            billService.UpdateValue("FDeliveryDate", rowIndex, suggestFinishDate);
                        }
                    }
                }
            }
            return lstKeyBill;
        }

        /// <summary>
        /// Only bills whose DocumentStatus equals C, ignoring case, are passed to Audit together
        /// with this form's business info. A null or empty list, or a list with no matching bill,
        /// returns without calling the service.
        /// </summary>
        public override void RasieBillDataForAuditWriteBack(List<DynamicObject> billData)
        {
            if (ListUtils.IsEmpty(billData))
            { return; }
            List<DynamicObject> lstData = billData.Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("DocumentStatus", null), "C")).ToList();
            if (ListUtils.IsEmpty(lstData))
            { return; }

            IBusinessFlowTrackerService service = Kingdee.BOS.App.ServiceHelper.GetService<IBusinessFlowTrackerService>();
            service.Audit(this._context, lstData.ToArray(), this.billMetaData.BusinessInfo, OperateOption.Create());
        } 

        /// <summary>
        /// Sends the given (bill ID, entry ID) pairs, as EditBillData produces for zero-quantity
        /// rows, to the set-status service with the Terminate operation. The service result is
        /// returned unchanged.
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
                long mstID = tempMaterial.GetDynamicValue<long>("msterID", 0);
                string pOKeyString = string.Format(this.keyStringFormat,
                    mstID,
                    //主库存单位
                    rowDyn.GetDynamicValue<long>("BaseUnitId_Id", 0),
                    //采购单位
                    rowDyn.GetDynamicValue<long>("UnitId_Id", 0));
                // Each key is kept only once, so entries sharing material and units request a
                // single conversion.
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
