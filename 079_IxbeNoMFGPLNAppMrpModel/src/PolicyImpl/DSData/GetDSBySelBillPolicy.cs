/*
 * Has the reserve link service gather demand for the bills selected in this calculation, then
 * publishes the resulting SelBillInfo to the global MRP option. The four branch overrides share
 * one helper and differ in two arguments. The first is the mode flag: IsReleaseWeekLinkOnly for
 * the weak-link branches and IsKeepManualReserve for the keep-manual branches. The second is a
 * relation form ID, PLN_FORECAST for the forecast variants and empty otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.Reserve;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DSData
{
    /// <summary>
    /// 主需求-追加需求来源：生成需求-调用PO获取需求没有关联的需求追加上来
    /// </summary>
    [MrpProgressItem("P0069", "10")]
    public class GetDSBySelBillPolicy : ReserveBranchControlPolicy
    {
        protected override bool BeforeExecuteDataPolicy()
        {
            // hasFree is true when links are of the Free type, when freeing by calculation bill is
            // off, when there are no compute data objects, or when bill selection is not precise;
            // First() throws on an empty CalcOptionList.
            bool hasFree = psDataView.CalcOptionList.First().LinkFreeType == Enums.PLN_MrpModel.Enu_ReserveLinkFreeType.Free.ToString("D") ||
                !psDataView.CalcOptionList.First().FreeLinkByCalBill || this.MrpGlobalDataContext.ComputeDataObjects.IsEmpty() || !this.MrpGlobalDataContext.IsPreciseSelBill;
            return hasFree;
        }


        protected override void DeleteAllWeakedByBillBran()
        {
            GetDSByBillByRelationFormId("IsReleaseWeekLinkOnly");
        }

        protected override void DeleteAllWeakedByBillByForecastBran()
        {
            GetDSByBillByRelationFormId("IsReleaseWeekLinkOnly", "PLN_FORECAST");
        }
        private void GetDSByBillByRelationFormId(string reserveModel, string relationFormId = "")
        {
            // The non-forecast branches pass the default empty relation form ID here.
            List<ReleaseRowInfo> calList = GetCalBillByRelationFormId(relationFormId);
            if (calList.IsEmpty())
            {
                return;
            }
            var args = new ReserveArgs<ReleaseRowInfo>()
            {
                SelectRows = calList
            };
            // A fresh option carries only the mode flag, so the flag is never set on the shared
            // MRP option.
            OperateOption option = OperateOption.Create();
            option.SetVariableValue(reserveModel, true);
            ExtendServiceProvider.GetService<IReserveLinkService>().GetDSBySelBill(base.Context, args, option);

            // SelBillInfo is read back from the local option after the call and copied into
            // MrpGlobalDataContext.Option, where later steps can reach it.
            this.MrpGlobalDataContext.Option.SetVariableValue("SelBillInfo", option.GetVariableValue<SelBillInfo>("SelBillInfo"));
        }

        protected override void DeleteAllExceptManualByBillBran()
        {
            GetDSByBillByRelationFormId("IsKeepManualReserve");
        }
        protected override void DeleteAllExceptManualByBillByForecastBran()
        {
            GetDSByBillByRelationFormId("IsKeepManualReserve", "PLN_FORECAST");
        }
    }
}
