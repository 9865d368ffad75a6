/*
 * Applies cascade adjustments directly to forecast bills. EditBillData matches each adjustment row
 * to its loaded bill and forecast entry by id and marks the bill description. It then either
 * records the entry for closing or writes the new quantity and start date onto it. Excute in the
 * base class saves the edited bills and, if the save is clean, passes the recorded bill and entry
 * pairs to SetBillStatus. SetBillStatus runs the BillClose status operation on them.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;


namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    public class FOEditAction : AbstractCascadeToEdit
    {
        public FOEditAction(Context ctx) : base(ctx, "PLN_FORECAST")
        {
        }
        public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData)
        {
            var lstEditRecord = new List<KeyValuePair<object, object>>();
            // With no loaded bills nothing is edited, and the empty record list means no status is
            // set later.
            if (ListUtils.IsEmpty(lstBillData))
            {
                return lstEditRecord;
            }

            // Each row must refer to a loaded bill and an existing entry of it, since the
            // dictionary indexers throw KeyNotFoundException for a missing key.
            var dicSO = lstBillData.ToDictionary(p => p.GetDynamicValue<long>("Id"));

            foreach (var rowAData in lstAjdRows)
            {
             

                //单据内码
                var ARelationInterID = rowAData.GetDynamicValue<long>("ARelationInterId");

                var FObillData = dicSO[ARelationInterID];

                #region 头部描述
                // Appends the localized cascade-adjust text to the description in the user's
                // locale; this runs once per row, so a bill reached by two rows gets the text
                // twice.
                DataEntityExtend.SetDynamicObjectItemValue(FObillData, "Description", FObillData.GetDynamicValue<LocaleValue>("Description")[this._context.UserLocale.LCID] + ResManager.LoadKDString("级联调整", "015094000026827", SubSystemType.PLN));
              
                #endregion
                #region 明细
                var entryrows = FObillData["PLN_FORECASTENTRY"] as DynamicObjectCollection;

                var dicEntrytrows = entryrows.ToDictionary(p => p.GetDynamicValue<long>("Id"));

                string AdjType = rowAData.GetDynamicValue<string>("AdjType");

                long ARelationEntryID = rowAData.GetDynamicValue<long>("ARelationEntryId");

                var SoEntry = dicEntrytrows[ARelationEntryID];

                // Type C rows only record the bill id and entry id for SetBillStatus and leave the
                // entry's quantity and dates unchanged.
                if (AdjType == "C")
                {
                    lstEditRecord.Add(new KeyValuePair<object, object>(ARelationInterID, ARelationEntryID));
                    continue;
                }

                #region 数量
                decimal ABaseQty = rowAData.GetDynamicValue<decimal>("ABaseQty");
                decimal AAdjustQty = rowAData.GetDynamicValue<decimal>("AAdjustQty");
                decimal ABaseAdjustQty = rowAData.GetDynamicValue<decimal>("ABaseAdjustQty");

                // Quantity is written only for a positive adjusted value that differs from the
                // row's base quantity; example: base 100 adjusted to 80 sets Qty to 80 and BaseQty
                // to the base adjusted value, while 0 or 100 leaves the entry alone.
                if (AAdjustQty > 0 && ABaseQty != AAdjustQty)
                {
                    SoEntry["Qty"] = AAdjustQty;
                    SoEntry["BaseQty"] = ABaseAdjustQty;
                }
                #endregion

                #region 日期
                DateTime AStartDate = rowAData.GetDynamicValue<DateTime>("ADsAdjDate");
                DateTime AEndDate = rowAData.GetDynamicValue<DateTime>("ADate");

                // An unset date (MinValue) or one equal to ADate leaves both entry dates
                // untouched.
                if (AStartDate > DateTime.MinValue && AStartDate != AEndDate)
                {
                    SoEntry["StartDate"] = AStartDate;

                    // Keeps start no later than end; example: old end on the 5th and new start on
                    // the 10th moves the end to the 10th.
                    var EndDateOld = SoEntry.GetDynamicValue<DateTime>("EndDate");

                    //新的开始日期大于老结束日期，需要调整结束日期
                    if (AStartDate > EndDateOld)
                    {
                        SoEntry["EndDate"] = AStartDate;
                    }
                }

                #endregion
                #endregion


            }

            return lstEditRecord;

        }

        /// <summary>
        /// 设置单据状态
        /// </summary>
        public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {

          // Runs BillClose on the recorded bill and entry pairs with a fresh operation option; the
          // result is returned so Excute can merge its errors.
          var  result = AppServiceContext.SetStatusService.SetBillStatus( this._context, this.billMetaData.BusinessInfo,kvp, null, "BillClose", OperateOption.Create());

           return result;

        }
    }
}
