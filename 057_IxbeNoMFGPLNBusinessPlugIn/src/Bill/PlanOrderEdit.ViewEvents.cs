/*
 * Handles toolbar, button, tab and operation events for the plan order edit form, as one part of
 * the PlanOrderEdit plug-in. BarItemClick routes each toolbar key to its own flow: splitting;
 * changing the supply organization, which first saves the bill and then opens a modal picker whose
 * callback checks that the material exists in the new org; opening the two supply-demand reports
 * keyed by the MRP compute id; launching the MRP calculation wizard; and the reserve-link query.
 * After binding data and after view-state updates it expands the BOM when both the material and
 * the BOM are set, using the bomMaterialIds field shared with the rest of the class. After a
 * successful audit or release it may release the order, and after an audit it reloads the bill
 * from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// 计划订单编辑界面插件
    /// </summary>
    public partial class PlanOrderEdit : IxbeNo.MFG.BusinessCommon.BillPlugIn.AbstractMFGBillPlugIn
    {
        #region 重载方法
        /// <summary>
        /// BarItemClick后处理
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Compute id and compute number are read once before the switch; the two report cases
            // use both, while the reserve query case reads the number again itself.
            string computerId = MFGBillUtil.GetValue<string>(this.View.Model, "FComputeId");
            string computerNo = MFGBillUtil.GetValue<string>(this.View.Model, "FComputerNo");
            switch (e.BarItemKey)
            {
                case "tbSplit":
                    // Query-only licensed users are stopped before the split form opens, and
                    // cancelling the event ends the click there.
                    if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
                    {
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString(
                            "用户“{0}”为仅查询许可用户，不能执行 “拆分” 操作，请联系系统管理员！", "015098000016601", SubSystemType.MFG
                            ), this.Context.UserName));
                        e.Cancel = true;
                        return;
                    }
                    this.ShowSplitForm();
                    break;
                case "tbAlterOrg":

                    // 变更组织前，先保存单据
                    OperateOption option = OperateOption.Create();
                    // Ignoring warnings means only errors can make the save fail; the two named
                    // variables travel with the option into the save operation.
                    OperateOptionUtils.SetIgnoreWarning(option, true);
                    option.SetVariableValue("IgnoreReserveLinkChangeService", true);
                    option.SetVariableValue("IgnoreSetPlanOrder", true);
                    // The current data object is saved through the service before the org picker
                    // opens, so the org change starts from a saved bill.
                    IOperationResult saveResult = BusinessDataServiceHelper.Save(
                        this.Context, this.View.BusinessInfo, new DynamicObject[] { this.View.Model.DataObject },
                        option, "");
                    // A failed save shows a headline plus each validation error on its own line,
                    // and the org picker is never opened.
                    if (!saveResult.IsSuccess)
                    {
                        StringBuilder message = new StringBuilder();
                        message.AppendLine(ResManager.LoadKDString("请先调整单据数据再更改组织！", "015099000029335", SubSystemType.MFG));
                        if (!ListUtils.IsEmpty(saveResult.ValidationErrors))
                        {
                            foreach (var item in saveResult.ValidationErrors)
                            {
                                message.AppendLine(item.Message);
                            }
                        }
                        this.View.ShowErrMessage(message.ToString());
                        return;
                    }
                    // The current supply org reaches the picker form through the view session, so
                    // it has to be stored before ShowForm is called.
                    this.View.Session["CURRENTORGID"] = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId");
                    DynamicFormShowParameter parameter = new DynamicFormShowParameter
                    {
                        FormId = "PLN_AlterProductOrg",
                        ParentPageId = this.View.PageId,
                        PageId = SequentialGuid.NewGuid().ToString(),
                        OpenStyle =
                        {
                            ShowType = ShowType.Modal
                        }
                    };
                    // The callback runs when the modal closes; any return value that is null or
                    // not a DynamicObject is ignored, so nothing changes.
                    this.View.ShowForm(parameter, result =>
                    {
                        if(result.ReturnData != null && result.ReturnData is DynamicObject)
                        {
                            DynamicObject newOrg = result.ReturnData as DynamicObject;
                            long curMtrId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId");
                            long supplyOrgId = newOrg.GetDynamicValue<long>("Id", 0L);
                            // Looks up the current material under the new supply org; a result of
                            // zero or less means it is missing, and the change is refused.
                            long validMtrlId = PlanOrderServiceHelper.GetMtrl(this.Context, supplyOrgId, curMtrId);
                            if (validMtrlId <= 0L)
                            {
                                DynamicObject useOrgIdObj = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId");
                                // The material name falls back to an empty string when no material
                                // is set; both names are taken from locale values by the user's
                                // LCID.
                                string mtrName = ObjectUtils.IsNullOrEmpty(useOrgIdObj) ? string.Empty : useOrgIdObj.GetDynamicValue<LocaleValue>("Name", null)[this.Context.UserLocale.LCID];
                                string orgName = newOrg.GetDynamicValue<LocaleValue>("Name", null)[this.Context.UserLocale.LCID];
                                string validInfo = string.Format(ResManager.LoadKDString("变更组织失败，物料{0}在组织{1}下不存在！", "015098000013522", SubSystemType.MFG), mtrName, orgName);
                                this.View.ShowErrMessage(validInfo);
                                return;
                            }
                            // The flag is set before HandleSupplyOrgChange runs, so anything that
                            // reads supplyOrgIsChanged while the new org is applied already sees
                            // true.
                            this.supplyOrgIsChanged = true;
                            this.HandleSupplyOrgChange(newOrg);
                        }
                    });
                    break;
                // Both report cases first require a compute id that is not blank and that
                // MRPLogServiceHelper still reports as valid; otherwise the click is cancelled
                // with an error.
                case "tbnMtrlSupplyDemandRpt":
                    // 需求跟踪表，根据物料+计算版本号查询
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(computerId) || !MRPLogServiceHelper.IsValidComputeId(this.Context, computerId))
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("运算编号为空或运算编号已删除！", "015098000012770", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    // The material id is read as a string and wrapped in a one-item list, because
                    // the report takes its materials as a list through CustomComplexParams.
                    string materialId = MFGBillUtil.GetValue<string>(this.View.Model, "FMaterialId");
                    List<string> lstMaterialId = new List<string>
                    {
                        materialId
                    };
                    SysReportShowParameter srsparam = new SysReportShowParameter
                    {
                        FormId = "PLN_MtrlSupplyDemandRpt",
                        ParentPageId = this.View.PageId,
                        PageId = SequentialGuid.NewGuid().ToString(),
                        OpenStyle =
                        {
                            ShowType = ShowType.Default
                        },
                        IsShowFilter = false,
                    };
                    // Parent form id, compute id and compute number go in as simple parameters,
                    // while the material list goes in as a complex parameter.
                    srsparam.CustomParams.Add("ParentFormId", ViewUtils.GetFormId(this.View));
                    srsparam.CustomParams.Add("ComputeId", computerId);
                    srsparam.CustomParams.Add("ComputerNo", computerNo);
                    srsparam.CustomComplexParams.Add("LstMaterialId", lstMaterialId);
                    this.View.ShowForm(srsparam);
                    break;
                // Follows the same steps as the tracking report above; only the target FormId
                // differs.
                case "tbnMtrlSupplyDemandDetailRpt":
                    // 需求分析报告，根据物料+计算版本号查询
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(computerId) || !MRPLogServiceHelper.IsValidComputeId(this.Context, computerId))
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("运算编号为空或运算编号已删除！", "015098000012770", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    string mtrId = MFGBillUtil.GetValue<string>(this.View.Model, "FMaterialId");
                    List<string> lstMtrId = new List<string>
                    {
                        mtrId
                    };
                    SysReportShowParameter param = new SysReportShowParameter
                    {
                        FormId = "PLN_MtrlSupplyDemandDetailRpt",
                        ParentPageId = this.View.PageId,
                        PageId = SequentialGuid.NewGuid().ToString(),
                        OpenStyle =
                        {
                            ShowType = ShowType.Default
                        },
                        IsShowFilter = false,
                    };
                    param.CustomParams.Add("ParentFormId", ViewUtils.GetFormId(this.View));
                    param.CustomParams.Add("ComputeId", computerId);
                    param.CustomParams.Add("ComputerNo", computerNo);
                    param.CustomComplexParams.Add("LstMaterialId", lstMtrId);
                    this.View.ShowForm(param);
                    break;
                case "tbMrpCalcBill":
                    // Checks the user's function permission on the MRP wizard object with a fixed
                    // permission item id; a failure shows a plain message, not an error, and
                    // cancels the click.
                    if (!Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new BusinessObject { Id = "PLN_MRPCALCWIZARD" }, "6e44119a58cb4a8e86f6c385e14a17ad").Passed)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("没有计划运算向导查询权限！", "015098000013207", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    string documentStatus = this.Model.DataObject.GetDynamicValue<string>("DocumentStatus");
                    // Gets the plan order bill types whose PlanStrategy parameter equals "0"; if
                    // there are none, the click is cancelled without any message.
                    var billTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PLN_PLANORDER", "PlanStrategy", "0", "PLN_PlanOrderBillTypeParam");
                    if (ListUtils.IsEmpty(billTypes))
                    {
                        e.Cancel = true;
                        return;
                    }
                    var fidtypes = billTypes.Select(s => s.Id).ToList();
                    var fbillType = this.Model.DataObject.GetDynamicValue<string>("FBillTypeID_Id");
                    // Refuses the wizard when the document status is "Z" or when this bill's type
                    // id is not in that list; for example, a bill of some other type gets the
                    // error even if its status is fine.
                    if (StringUtils.EqualsIgnoreCase("Z", documentStatus) || !fidtypes.Contains(fbillType))
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请选择“业务状态”为“计划/需求确认/供应确认”的MPS计划订单进行计划运算！", "015098000020927", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }

                    // The wizard receives exactly one source bill, this one, described by form id,
                    // bill number and internal id, and the scene key is this form's id.
                    ShowMRPWizardOption showMRPWizzardOption = new ShowMRPWizardOption();
                    showMRPWizzardOption.BillInfos = new List<OriBillInfo>();
                    showMRPWizzardOption.BillInfos.Add(new OriBillInfo
                    {
                        FormID = this.View.BusinessInfo.GetForm().Id,
                        BillNo = this.Model.DataObject.GetDynamicValue<string>("BillNo"),
                        InterID = this.Model.DataObject.GetDynamicValue<string>("Id"),
                    });
                    showMRPWizzardOption.SceneKey = this.View.BusinessInfo.GetForm().Id;
                    DynamicFormShowParameter showFormParameter = new DynamicFormShowParameter();
                    showFormParameter.ParentPageId = this.View.PageId;
                    showFormParameter.FormId = "PLN_MRPCALCWIZARD";
                    // The wizard option goes through the session key FormInputParam, stored before
                    // ShowForm so that it is there when the wizard opens.
                    this.View.Session["FormInputParam"] = showMRPWizzardOption;
                    this.View.ShowForm(showFormParameter);
                    break;
                case "tbMrpReserveQuery":
                    // The reserve-link query is driven by the compute number and a single source
                    // entry for this plan order's Id, with an empty third value.
                    var showMrpReserveLinkNumber = MFGBillUtil.GetValue<string>(this.View.Model, "FComputerNo");
                    var showList = new List<OriBillInfo>();
                    showList.Add(new OriBillInfo("PLN_PLANORDER", this.Model.DataObject["Id"].ToString(), string.Empty));
                    MFGBillUtil.ShowMrpReserveLinkByComNumber(this.View, showList, showMrpReserveLinkNumber);
                    break;
            }
        }

        /// <summary>
        /// ButtonClick后处理
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The button key is compared case-insensitively; any other button does nothing here
            // beyond the base handling.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnViewDemandBill"))
            {
                this.ShowSaleOrderBill();
            }
        }

        /// <summary>
        /// 视图状态更新后接事件
        /// </summary>
        public override void AfterUpdateViewState(EventArgs e)
        {
            base.AfterUpdateViewState(e);

            long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId");
            long bomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId");
            // Expands only when bomMaterialIds is still empty and both ids are non-zero, so later
            // view-state updates do not expand again once it has been filled.
            if (ListUtils.IsEmpty(bomMaterialIds) && materialId != 0 && bomId != 0)
            {
                this.ExpandBom(materialId, bomId);
            }
        }

        /// <summary>
        /// 绑定界面数据完成后触发的事件
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // The org-change button is enabled only while the view is in edit or new status, and
            // disabled while just browsing.
            bool alterOrgStatus = true;
            if (this.IsViewEditStatus())
            {
                alterOrgStatus = true; // 正在编辑或者是单据在新增状态 
            }
            else
            {
                alterOrgStatus = false; // 正在浏览状态
            }
            this.View.GetMainBarItem("tbAlterOrg").Enabled = alterOrgStatus;
            // The split-business query button is made visible only if the toolbar has it, which
            // the null check guards.
            var bar = this.View.GetMainBarItem("tbSplitBussinessQuery");
            if (bar != null)
                bar.Visible = true;

            var materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId");
            var bomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId");
            // Unlike AfterUpdateViewState, this expands whenever both ids are non-zero, whatever
            // bomMaterialIds holds, so each bind rebuilds the expansion.
            if (materialId != 0 && bomId != 0)
            {
                this.ExpandBom(materialId, bomId);
            }
            
            TabControl tabCtrl = this.View.GetControl<TabControl>("FTab");
            // Tab selection events are switched on here so that TabItemSelectedChange fires when
            // the user changes tabs.
            tabCtrl.SetFireSelChanged(true);
        }

        /// <summary>
        /// TabItemSelectedChange
        /// </summary>
        /// <param name="e"></param>
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            // The watermark is hidden on every tab except FTab_P0; on FTab_P0 it is shown when the
            // status is "C" and otherwise left as it was.
            string docStatus = MFGBillUtil.GetValue<string>(this.View.Model, "FDocumentStatus");
            // P0表单处理
            if (!StringUtils.EqualsIgnoreCase(e.TabKey, "FTab_P0"))
            {
                this.View.GetControl("FWaterMark").Visible = false;
                return;
            }
            if (docStatus.Equals("C"))
            {
                this.View.GetControl("FWaterMark").Visible = true;
            }
        }

        /// <summary>
        /// AfterDoOperation后处理
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // If the operation did not execute, none of the follow-up steps below run.
            if (!e.ExecuteResult)
            {
                return;
            }

            switch (e.Operation.Operation)
            {
                case "Save":
                    if (!e.OperationResult.IsSuccess)
                    {
                        return;
                    }
                    // A successful save redraws the FEntity entry so that it shows the saved rows.
                    this.View.UpdateView("FEntity");
                    break;
                case "Audit":
                    if (e.OperationResult.IsSuccess)
                    {
                        // After a successful audit, the user's plan order parameters are loaded;
                        // when AuditAndRelease is present and true, the order is also released,
                        // and the bill is reloaded either way.
                        FormMetadata fMetadata = MetaDataServiceHelper.Load(this.Context, "PLN_PlanOrderParam", true) as FormMetadata;
                        DynamicObject paramObject = UserParamterServiceHelper.Load(this.Context, fMetadata.BusinessInfo, this.Context.UserId, "PLN_PLANORDER", "UserParameter");
                        if (!ObjectUtils.IsNullOrEmpty(paramObject) && paramObject.Contains("AuditAndRelease") && Convert.ToBoolean(paramObject["AuditAndRelease"]))
                        {
                            this.BillRelease();
                        }
                        this.ReBindDataBill();
                    }
                    break;
                // Both expand operations share one branch: on success only the FEntity entry is
                // redrawn.
                case "ExpandLevel":
                case "ExpandAll":
                    if (!e.OperationResult.IsSuccess)
                    {
                        return;
                    }
                    this.View.UpdateView("FEntity");
                    break;
                case "ResetExpand":
                    if (!e.OperationResult.IsSuccess)
                    {
                        return;
                    }
                    this.View.UpdateView("FEntity");
                    // A successful reset also tells the user the bill number that was restored and
                    // saved.
                    string BillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo");
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("计划订单{0}还原保存成功！", "015098000017265", SubSystemType.MFG), BillNo));
                    break;
                case "Release":
                    // For Release, view-only users return here, before any release or error
                    // message.
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    if (e.OperationResult.IsSuccess)
                    {
                        this.BillRelease();
                    }
                    else
                    {
                        // A failed release joins all validation messages with ";\t\n" into one
                        // error dialog; if there are none, nothing is shown.
                        if (!ListUtils.IsEmpty(e.OperationResult.ValidationErrors))
                        {
                            this.View.ShowErrMessage(string.Join(";\t\n", e.OperationResult.ValidationErrors.Select(s => s.Message)));
                        }
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 重新把当前页面数据重新绑定一下
        /// </summary>
        private void ReBindDataBill()
        {
            // Loads the bill again by primary key and replaces the model's data object, so any
            // unsaved edits in memory are lost, and then redraws the whole view.
            DynamicObject obj = BusinessDataServiceHelper.LoadSingle(this.Context, this.View.Model.GetPKValue(),
                this.View.BusinessInfo.GetDynamicObjectType());
            this.View.Model.DataObject = obj;
            this.View.UpdateView();
        }
    }
}
