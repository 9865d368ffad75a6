/*
 * Opens the PRD_DirectSending form modally from the current production order, but only after three
 * checks pass in order: function permission on that form, document status "C", and every
 * TreeEntity row carrying one fixed BFLowId_Id value. MenuMoSendClick runs the checks, stopping at
 * the first failure with an error message, then ShowMoSendForm reads header values and the first
 * entry row and passes them to the form as custom parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
public partial class MOBillEdit
{
private Enu_MoBillType moBillType = Enu_MoBillType.StdMoType;
private Dictionary<long, List<string>> orgExcludeFieldOnPlanFinishDate = new Dictionary<long, List<string>>();
private Dictionary<long, object[]> _bizRelationCache = new Dictionary<long, object[]>();
private Dictionary<string, DynamicObject> _stockAndLocCache = new Dictionary<string, DynamicObject>();
private DateTime? _executeDate = null;

protected virtual void DoEmptyFunction() { }

private void MenuMoSendClick()
        {
            Context ctx = this.View.Context;
            PermissionAuthResult oPermissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(ctx,
                new BusinessObject { Id = "PRD_DirectSending" }, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!oPermissionAuthResult.Passed)
            {
                this.View.ShowErrMessage("当前用户没有生产直送的查看权限！");
                return;
            }

            var status = this.View.Model.DataObject.GetDynamicValue<string>("DocumentStatus");
            if (status != "C")
            {
                this.View.ShowErrMessage("必须是已审核的单据才能生产直送！");
                return;
            }
            var dyc = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("TreeEntity");
// Result is true only when no row has a different flow id, so an empty entry collection also
// passes here; ShowMoSendForm then returns without opening anything.
var result = dyc.Where(o => o.GetDynamicValue<string>("BFLowId_Id") != "f11b462a-8733-40bd-8f29-0906afc6a201").IsEmpty();
            if (!result)
            {
                this.View.ShowErrMessage("只有直接入库业务流程的生产订单才可以调用生产直送！");
                return;
            }
            ShowMoSendForm();
        }

private void ShowMoSendForm()
        {
            var current = this.View.Model.DataObject;
            if (current.IsNullOrEmpty())
            {
                return;
            }
            var dyc = current.GetDynamicValue<DynamicObjectCollection>("TreeEntity");
            if (dyc.IsEmpty())
            {
                return;
            }
            var prdOrgId = current.GetDynamicValue<long>("PrdOrgId_Id");
            // Only the first entry row's workshop is sent, so orders whose rows span several
            // workshops still open with a single workshop.
            var workshopid = dyc.FirstOrDefault().GetDynamicValue<long>("WorkshopId_Id");
            var billNo = current.GetDynamicValue<string>("BillNo");
            var date = current.GetDynamicValue<DateTime>("Date");
            DynamicFormShowParameter para = new DynamicFormShowParameter
            {
                FormId = "PRD_DirectSending",
                OpenStyle = { ShowType = ShowType.Modal }
            };
            para.CustomComplexParams.Add("BillNo",billNo);
            para.CustomComplexParams.Add("PrdOrgId",prdOrgId);
            para.CustomComplexParams.Add("BillDate",date);
            // The same bill number goes under both BillNo and MoBillNo.
            para.CustomComplexParams.Add("MoBillNo",billNo);
            para.CustomComplexParams.Add("WorkShopId",workshopid);
            this.View.ShowForm(para);
        }
}
}
