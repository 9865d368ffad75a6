/*
 * Applies cascade adjustment rows to purchase requisitions that are open in form views, which are
 * looked up by the bill id as a string. Quantity and arrival date are changed through the view's
 * UpdateValue, while the entry note and suggested purchase date are set directly on the entry
 * object. Rows of type "C" are only collected as (bill id, entry id) pairs for SetBillStatus,
 * which runs the "Terminate" status operation on them.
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
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    public class PurReqEditViewAction : AbstractCascadeToEditView
    {
        public PurReqEditViewAction(Context ctx) : base(ctx, "PUR_Requisition") { }

        public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, Dictionary<string, IDynamicFormView> lstBillEditView)
        {
            List<KeyValuePair<object, object>> lstFailInfo = new List<KeyValuePair<object, object>>();
            // With no views, nothing is edited and an empty list is returned.
            if (ListUtils.IsEmpty(lstBillEditView)) return lstFailInfo;
            foreach (DynamicObject lstAjdRow in lstAjdRows)
            {
                #region 获取单据信息

                long interid = lstAjdRow.GetDynamicValue<long>("ARelationInterId");
                // A bill id with no matching view throws KeyNotFoundException.
                var view = lstBillEditView[interid.ToString()];
                var data = view.Model.DataObject;
                var billView = view as IBillViewService;
                var entity = data["ReqEntry"] as DynamicObjectCollection;
                var dicEntity = entity.ToDictionary(p => p.GetDynamicValue<long>("Id", 0));
                string adjust = lstAjdRow.GetDynamicValue<string>("AdjType");
                long entryid = lstAjdRow.GetDynamicValue<long>("ARelationEntryId");
                var dataEntry = dicEntity[entryid];
                // The note is appended before the type check, so "C" rows are tagged as well.
                dataEntry.SetDynamicObjectItemValue("EntryNote", dataEntry.GetDynamicValue<string>("EntryNote") + ResManager.LoadKDString("级联调整", "015094000026827", SubSystemType.MFG));

                #endregion

                if (adjust == "C")
                {
                    lstFailInfo.Add(new KeyValuePair<object, object>(interid, entryid));
                    continue;
                }
                // UpdateValue addresses an entry by its position in the collection rather than by
                // its Id, so the index is looked up here.
                int rowIndex = entity.IndexOf(dataEntry);

                decimal basefromVIDQty = lstAjdRow.GetDynamicValue<decimal>("ABaseQty");
                decimal frombaseAdjustedQty = lstAjdRow.GetDynamicValue<decimal>("AAdjustQty");
                decimal frombaseAdjustedBaseQty = lstAjdRow.GetDynamicValue<decimal>("ABaseAdjustQty");
                // As in the data-object variant, only a positive adjusted quantity that differs
                // from the base quantity is written; e.g. base 100 and adjusted 80 sets FReqQty to
                // 80.
                if (frombaseAdjustedQty > 0 && basefromVIDQty != frombaseAdjustedQty)
                {
                    billView.UpdateValue("FReqQty", rowIndex, frombaseAdjustedQty); //数量     

                }
                DateTime dsadjust = lstAjdRow.GetDynamicValue<DateTime>("ADsAdjDate");
                DateTime basedate = lstAjdRow.GetDynamicValue<DateTime>("ADate");
                if (dsadjust > DateTime.MinValue && dsadjust != basedate)
                {
                    //更新建议采购日期，下达到期日
                    long purchaseOrgId = dataEntry.GetDynamicValue<long>("PurchaseOrgId_Id");
                    long workCalid = MFGCalendarHelperUtil.GetWorkCalId(_context, purchaseOrgId, 1);
                    var leadTime = dataEntry.GetDynamicValue<long>("LeadTime") * -1;
                    billView.UpdateValue("FArrivalDate", rowIndex, dsadjust); //到货日期     
                    // The suggested purchase date is set on the entry object rather than through
                    // the view, from the new arrival date and the negated lead time on the work
                    // calendar.
                    dataEntry["SuggestPurDate"] = MFGCalendarHelperUtil.GetWorkDate(_context, dsadjust, leadTime, workCalid, null, false); ;
                }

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
            // Runs "Terminate" on the collected (bill id, entry id) pairs using this form's
            // business info.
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

    }
}
