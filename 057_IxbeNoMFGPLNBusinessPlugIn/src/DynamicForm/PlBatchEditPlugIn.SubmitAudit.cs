/*
 * Runs the batch submit → audit → release chain for planned orders, and sets lookup filters on the
 * batch edit grid. Submit sends the given bills through workflow and picks the successful ones. If
 * the FSubmitAndAudit setting is on, Audit receives them and picks its own successes. If
 * AuditAndRelease is on, BillRelease hands those to a background release task. Every stage appends
 * its rows to the shared optResults list, so whichever stage ends the chain shows the combined
 * results and refreshes the affected rows through UpdateViewAfterOperater. BeforeF7Select and
 * BeforeSetItemValueByNumber build matching filters for picking a value from a list and for typing
 * a code.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划订单批量维护
    /// </summary>
    public partial class PlBatchEditPlugIn : AbstractBatchEditPlugin
    {
        /// <summary>
        /// 提交操作(含审核)
        /// </summary>
        /// <param name="pkIdBillNos"> 需修改单据的内码与单据编码的对应值 </param>
        /// <param name="mapData"> 视图模型与实体集合对应模型 </param>
        private void Submit(Dictionary<string, string> pkIdBillNos, Dictionary<DynamicObject, DynamicObject> mapData)
        {
            // 工作流支持(改用工作流支持之后，直接用工作流)
            List<IOperationResult> iOperationResults = new List<IOperationResult>();
            // One option object with warnings ignored is used for the whole batch submit.
            OperateOption batchEditOption = OperateOption.Create();
            OperateOptionUtils.SetIgnoreWarning(batchEditOption, true);
            // Submits with workflow under the form key PLN_PLANORDER; each returned result is
            // gathered for the scan below.
            iOperationResults.AddRange(MFGCommonUtil.SubmitWithWorkFlow(this.Context, "PLN_PLANORDER", pkIdBillNos, batchEditOption));

            // 投放成功了需要审核的单据/没有提示投放失败的单据
            Dictionary<string, string> auditPkIdBillNos = new Dictionary<string, string>();
            // A row is passed to audit only when it succeeded, has a PK and carries a non-blank
            // message; all rows are reported either way. For example, a row with PK 1001,
            // SuccessStatus true and a message sets auditPkIdBillNos["1001"] to its number. A
            // repeated PK overwrites the earlier entry.
            foreach (OperationResult operationResult in iOperationResults)
            {
                if (!ListUtils.IsEmpty(operationResult.OperateResult) && operationResult.OperateResult != null)
                {
                    foreach (OperateResult operate in operationResult.OperateResult)
                    {
                        if (operate.PKValue != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(operate.Message)&& operate.SuccessStatus)
                        {
                            var pkId = Convert.ToString(operate.PKValue);
                            var billNo = Convert.ToString(operate.Number);
                            auditPkIdBillNos[pkId] = billNo;
                        }
                        optResults.Add(operate);
                    }
                }

                // Validation errors become failed result rows with the bill PK, message and title,
                // so they appear in the same tips dialog.
                if (!ListUtils.IsEmpty(operationResult.ValidationErrors))
                {
                    foreach (var valError in operationResult.ValidationErrors)
                    {
                        optResults.Add(new OperateResult
                        {
                            PKValue = valError.BillPKID,
                            SuccessStatus = false,
                            Message = valError.Message,
                            Name = valError.Title
                        });
                    }
                }                
            }

            // The chain continues to audit only when poSetting is present, has FSubmitAndAudit and
            // that value converts to true; otherwise this is submit only.
            if (!ObjectUtils.IsNullOrEmpty(poSetting) && DynamicObjectUtils.Contains(poSetting, "FSubmitAndAudit") && Convert.ToBoolean(poSetting["FSubmitAndAudit"]))
            {
                //计划订单投放并审核
                if (!ListUtils.IsEmpty(auditPkIdBillNos))
                {
                    // 审核
                    this.Audit(auditPkIdBillNos, mapData);
                }
                else
                {
                    // Nothing was submitted successfully, so the chain ends here: the results are
                    // shown and every requested row is refreshed, not just the successful ones.
                    this.View.ShowOperateResult(optResults, "BOS_BatchTips");
                    var updatePkIds = pkIdBillNos.Keys.ToArray();
                    this.UpdateViewAfterOperater(updatePkIds, mapData);
                }
            }
            else//计划订单投放
            {
                // In submit-only mode only the successful bills are refreshed; if none succeeded,
                // no row is refreshed.
                this.View.ShowOperateResult(optResults, "BOS_BatchTips");
                if (!ListUtils.IsEmpty(auditPkIdBillNos))
                {
                    // 刷新单据状态
                    var updatePkIds = auditPkIdBillNos.Keys.ToArray();
                    this.UpdateViewAfterOperater(updatePkIds, mapData);
                }
            }
        }

        /// <summary>
        /// 2019.7.30 当审核工作流的单据时，打回的时候会卡住；修改方案先走工作流，提示不允许，然后走审核
        /// </summary>
        /// <param name="pkIdBillNos"> 需修改单据的内码与单据编码的对应值 </param>
        /// <param name="mapData"> 视图模型与实体集合对应模型 </param>
        private void Audit(Dictionary<string, string> pkIdBillNos, Dictionary<DynamicObject, DynamicObject> mapData)
        {
            // Localized operation name, used both as the result row name and inside the workflow
            // message.
            string operateName = ResManager.LoadKDString("审核", "015065000012548", SubSystemType.MFG);
            // Passed unchanged to SetBillStatus as its variable list.
            List<object> optionVar = new List<object>();
            optionVar.Add("1");
            optionVar.Add("");
            List<KeyValuePair<object, object>> auditPKIDs = new List<KeyValuePair<object, object>>();
            #region 提示已关联工作流，不允许审核

            Dictionary<string, string> hsMatchAudit = new Dictionary<string, string>();
            foreach (var item in pkIdBillNos)
            {
                var pkId = Convert.ToString(item.Key);
                // A bill with an uncompleted workflow instance is not audited here. It gets a
                // failed row naming the form in the user's locale, the bill number and the
                // operation, and the loop moves to the next bill.
                var exists = ProcManageServiceHelper.CheckUnCompletePrcInstExsit(Context, "PLN_PLANORDER", pkId);
                if (exists)
                {
                    var billNo = Convert.ToString(item.Value);
                    var message = string.Format(ResManager.LoadKDString("{0}{1}已关联工作流实例。不允许在批量维护中{2}！", "015065000018260", SubSystemType.MFG), this.TargetBusinessInfo.GetForm().Name[this.Context.UserLocale.LCID], billNo, operateName);
                    optResults.Add(new OperateResult
                    {
                        PKValue = pkId,
                        SuccessStatus = false,
                        Message = message,
                        Name = operateName
                    });
                    continue;
                }
                // Only bills without a pending workflow reach the audit list, each paired with an
                // empty value.
                auditPKIDs.Add(new KeyValuePair<object, object>(pkId, ""));
            }
            #endregion

            Dictionary<string, string> releasePkIdBillNos = new Dictionary<string, string>();
            // If every bill was blocked by workflow, no audit call is made and releasePkIdBillNos
            // stays empty.
            if (!ListUtils.IsEmpty(auditPKIDs))
            {
                IOperationResult auditResult = new OperationResult();
                OperateOption option = OperateOption.Create();
                OperateOptionUtils.SetIgnoreWarning(option, true);
                // Sets the status through the original target form's business info with the Audit
                // operation, again ignoring warnings.
                auditResult = BusinessDataServiceHelper.SetBillStatus(base.Context, this._oriTargetFormMetadata.BusinessInfo, auditPKIDs, optionVar, "Audit", option);
                // Uses the same rule as Submit: only successful rows with a PK and a non-blank
                // message move on to release, and all rows are reported.
                foreach (OperateResult operate in auditResult.OperateResult)
                {
                    if (operate.PKValue != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(operate.Message)&& operate.SuccessStatus)
                    {
                        var pkId = Convert.ToString(operate.PKValue);
                        var billNo = Convert.ToString(operate.Number);
                        releasePkIdBillNos[pkId] = billNo;
                    }
                    optResults.Add(operate);
                }

                if (!ListUtils.IsEmpty(auditResult.ValidationErrors))
                {
                    foreach (var valError in auditResult.ValidationErrors)
                    {
                        optResults.Add(new OperateResult
                        {
                            PKValue = valError.BillPKID,
                            SuccessStatus = false,
                            Message = valError.Message,
                            Name = valError.Title
                        });
                    }
                }
            }

            // Release follows audit only when poSetting has AuditAndRelease set to true.
            if (!ObjectUtils.IsNullOrEmpty(poSetting) && DynamicObjectUtils.Contains(poSetting, "AuditAndRelease") && Convert.ToBoolean(poSetting["AuditAndRelease"]))
            {
                // 审核后投放
                if (!ListUtils.IsEmpty(releasePkIdBillNos))
                {
                    // BillRelease shows the accumulated results itself, so nothing is shown here.
                    this.BillRelease(releasePkIdBillNos, mapData);
                }
                else
                {
                    // Nothing was audited successfully: the results are shown and all rows passed
                    // to Audit are refreshed.
                    this.View.ShowOperateResult(optResults, "BOS_BatchTips");
                    var updatePkIds = pkIdBillNos.Keys.ToArray();
                    this.UpdateViewAfterOperater(updatePkIds, mapData);
                }
            }
            else
            {
                // 仅审核
                this.View.ShowOperateResult(optResults, "BOS_BatchTips");
                // In audit-only mode just the successfully audited bills are refreshed.
                if (!ListUtils.IsEmpty(releasePkIdBillNos))
                {
                    var updatePkIds = releasePkIdBillNos.Keys.ToArray();
                    this.UpdateViewAfterOperater(updatePkIds, mapData);
                }
            }
        }
        /// <summary>
        /// 投放
        /// </summary>
        /// <param name="auditPkIdBillNos">审核的单据</param>
        /// <param name="mapData"></param>
        private void BillRelease(Dictionary<string, string> auditPkIdBillNos, Dictionary<DynamicObject, DynamicObject> mapData)
        {
            // An empty input returns at once, with no message and no refresh.
            if (ListUtils.IsEmpty(auditPkIdBillNos))
            {
                return;
            }

            // While planning calculation is running, release is refused with an error. No id is
            // recorded as released, so the same bills can be tried again.
            bool isRunning = PLNCommonServiceHelper.IsMrpRunning(this.Context);
            if (isRunning)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("正在计划运算，不允许执行本操作！", "015098000020955", SubSystemType.MFG), "");
                return;
            }

            // Loads the current user's planned-order parameters, which supply bill types, purchase
            // status and entry limits for release.
            FormMetadata paramMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PLN_PlanOrderParam", true);
            DynamicObject SettingData = UserParamterServiceHelper.Load(base.Context, paramMeta.BusinessInfo, base.Context.UserId, "PLN_PLANORDER", "UserParameter");
            ReleaseOption releaseOption = new ReleaseOption();
            // With no saved parameters, fixed bill type ids are used, purchase status is "A",
            // entry limits are 500 for purchase and 50 for production and sub requests, and carry
            // replace is off.
            if (SettingData == null)
            {
                releaseOption.MOBillType = "123f39178eb2424c8449f992e1fff1ee";
                releaseOption.EntrustBillType = "00505694499eb16411e3cd16dc62e287";
                releaseOption.SubRequestBillType = "93904bf745d84ae0ad08da30949754e0";
                releaseOption.PurchaseBillType = "93591469feb54ca2b08eb635f8b79de3";
                releaseOption.PurchaseStatus = "A";
                releaseOption.MaxPurEntryCount = 500;
                releaseOption.MaxProEntryCount = 50;
                releaseOption.MaxSubEntryCount = 50;
                releaseOption.IsCarryReplace = false;
            }
            else
            {
                // A blank bill type id falls back to the same fixed id used when no parameters
                // exist.
                releaseOption.MOBillType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(SettingData["MOBillTypeId_Id"]) ? "123f39178eb2424c8449f992e1fff1ee" : SettingData["MOBillTypeId_Id"].ToString();
                releaseOption.EntrustBillType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(SettingData["TrustTypeId_Id"]) ? "00505694499eb16411e3cd16dc62e287" : SettingData["TrustTypeId_Id"].ToString();
                releaseOption.SubRequestBillType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(SettingData["SubBillTypeId_Id"]) ? "93904bf745d84ae0ad08da30949754e0" : SettingData["SubBillTypeId_Id"].ToString();
                releaseOption.PurchaseBillType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(SettingData["POBillTypeId_Id"]) ? "93591469feb54ca2b08eb635f8b79de3" : SettingData["POBillTypeId_Id"].ToString();
                releaseOption.PurchaseStatus = SettingData["POReleaseStatus"].ToString();
                // Purchase status and the three entry limits are taken straight from the saved
                // parameters, without a fallback.
                releaseOption.MaxPurEntryCount = Convert.ToInt32(SettingData["PrMaxEntryNo"]);
                releaseOption.MaxPurEntryCount = Convert.ToInt32(SettingData["PrMaxEntryNo"]);
                releaseOption.MaxProEntryCount = Convert.ToInt32(SettingData["ProMaxEntryNo"]);
                releaseOption.MaxSubEntryCount = Convert.ToInt32(SettingData["SubMaxEntryNo"]);
                // Carry replace is on only when the stored value is non-empty and converts to
                // true.
                releaseOption.IsCarryReplace = !ObjectUtils.IsNullOrEmpty(SettingData["IsCarryReplace"]) && Convert.ToBoolean(SettingData["IsCarryReplace"]);
            }
            // Every release is sent with auto release off and a new action option whose
            // StartNetCtrl is false.
            releaseOption.AutoRelease = false;
            releaseOption.ActionOption = OperateOption.Create();
            releaseOption.ActionOption.SetVariableValue("StartNetCtrl", false);

            // 防重复触发投放
            var releaseIds = new List<string>();
            // HsReleaseIds holds ids already sent, so a bill is sent at most once per plug-in
            // instance. With {1001} recorded and input 1001, 1002, only 1002 is sent and the set
            // becomes {1001, 1002}. A PK that doesn't parse as a long is always sent, and 0 is
            // recorded for it.
            foreach (var paramPkId in auditPkIdBillNos.Keys)
            {
                long key = 0;
                if (!long.TryParse(paramPkId, out key) || !this.HsReleaseIds.Contains(key))
                {
                    releaseIds.Add(paramPkId);
                    this.HsReleaseIds.Add(key);
                }
            }
            // If every bill was sent before, the user is told not to repeat the release and
            // nothing runs.
            if (ListUtils.IsEmpty(releaseIds))
            {
                var hltip = ResManager.LoadKDString("所选单据已执行过投放操作，请勿重复执行！", "015099000029294", SubSystemType.MFG);
                this.View.ShowMessage(hltip);
                return;
            }
            // 异步操作
            var lNetworkCtrl = new TaskProxyItem();
            releaseOption.ActionOption.SetVariableValue("__TASKID__", lNetworkCtrl.TaskId);
            lNetworkCtrl.Parameters = new object[] { this.Context, releaseIds, releaseOption };
            lNetworkCtrl.ClassName = "IxbeNo.MFG.PLN.App.Core.ReleaseService,IxbeNo.MFG.PLN.App.Core";
            lNetworkCtrl.MethodName = "Release";
            // When the loading form finishes, the callback refreshes every id that was sent,
            // whatever its outcome.
            FormUtils.ShowLoadingForm(this.View, lNetworkCtrl, null, true, (result) =>
            {
                // 仅刷新状态
                if (!ListUtils.IsEmpty(result.OperateResult))
                {
                    var validationErrors = result.OperateResult.GetSuccessResult();
                    var successPKIds = validationErrors.ToDictionary(v => Convert.ToInt64(v.PKValue));
                }
                var updatePkIds = releaseIds.ToArray();
                this.UpdateViewAfterOperater(updatePkIds, mapData);
            });
            // These rows come from the earlier submit and audit stages. They are shown right after
            // the loading form is opened, not after the release result comes back.
            if (!ListUtils.IsEmpty(this.optResults))
            {
                // 可能在运行时有一些错误信息
                this.View.ShowOperateResult(optResults, "BOS_BatchTips");
            }
            // Called with the same ids that were passed to the release task.
            this.StopNetworkCtrl(releaseIds);
        }
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
	    // The operation number is cleared after every operation, once the base handling has run.
	    OperationNumber = string.Empty;
        }

        /// <summary>
        /// 绑定数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {            
            // After binding, the second panel of the FSpliteContainer_BC02 splitter is hidden.
            base.AfterBindData(e);
            SplitContainer spliteContainer = this.View.GetControl<SplitContainer>("FSpliteContainer_BC02");
            spliteContainer.HideSecondPanel(true);
        }

        /// <summary>
        /// F7选择前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // The demand org of the current row is read once and used by the material and in-stock
            // org cases.
            long demandOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", e.Row);
            switch (e.BaseDataField.Key)
            {
                case "FDemandOrgId":
                    // The demand org lookup replaces any existing filter instead of adding to it.
                    e.ListFilterParameter.Filter = this.GetDemandOrgIdSql();
                    break;
                case "FMaterialId":
                    // A material can't be picked until the row has a demand org; the lookup is
                    // cancelled with an error.
                    if (demandOrgId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入需求组织！", "015098000002885", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    e.ListFilterParameter.Filter = this.GetMaterialFilterSql(e.ListFilterParameter.Filter, e.Row);
                    break;
                case "FSupplierId":
                    // The existing filter is passed in, so the supplier filter can build on it.
                    e.ListFilterParameter.Filter = this.GetSupplierFilter(e.ListFilterParameter.Filter, e.Row);
                    break;
                case "FBomId":
                    long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", e.Row);
                    // Picking a BOM needs the material, the supply org and the material under the
                    // supply org, checked in that order; the first one missing cancels the lookup
                    // with its own message.
                    if (materialId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", e.Row);
                    if (supplyOrgId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }

                    long supplyMaterialId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyMaterialId", e.Row);
                    if (supplyMaterialId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("供应组织下不存在对应的物料，无法查找对应的BOM！", "015098000002896",SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    string bomFilterSql = this.GetBomFilterSql(e.Row);
                    // The BOM filter is joined to the existing filter, and then the
                    // auxiliary-property BOM filter is joined to the result.
                    e.ListFilterParameter.Filter =  StringUtils.JoinFilterString(e.ListFilterParameter.Filter, bomFilterSql);

                    var bomIdFilterForAux = GetBomIdFilterForAux(e.Row);
                    e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, bomIdFilterForAux);
                    break;
                case "FInStockOrgId":
                    DynamicObject supplyOrgIdDataObj = this.View.Model.GetValue("FSupplyOrgId", e.Row) as DynamicObject;
                    // The in-stock org lookup needs a supply org object on the row, since its Id
                    // is passed to the filter builder.
                    if (supplyOrgIdDataObj == null)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    // 需求组织不为空，全部显示。需求组织为空，需要限定在使用组织下（供应组织）
                    if (!string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                    {
                        // An existing filter is kept and AND-joined with the in-stock org
                        // condition; otherwise the condition becomes the whole filter.
                        e.ListFilterParameter.Filter = e.ListFilterParameter.Filter +
                            " AND " + this.GetInStockOrgFilter(demandOrgId, Convert.ToInt64(supplyOrgIdDataObj["Id"]));
                        break;
                    }
                    e.ListFilterParameter.Filter = this.GetInStockOrgFilter(demandOrgId, Convert.ToInt64(supplyOrgIdDataObj["Id"]));
                    break;
                case "FReleaseBillType":
                    // The release bill type lookup replaces any existing filter with the row's own
                    // filter.
                    e.ListFilterParameter.Filter = this.GetFilterForReleaseBillType(e.Row);
                    break;
            }
        }

        /// <summary>
        /// 通过编码设置前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // Applies the same filters when a value is typed as a code instead of picked from a
            // list, so a code can't get past the list filters.
            long demandOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", e.Row);
            switch (e.BaseDataField.Key)
            {
                case "FDemandOrgId":
                    e.Filter = this.GetDemandOrgIdSql();
                    break;
                case "FMaterialId":
                    // Unlike the list lookup, a typed material code is not refused when the demand
                    // org is empty.
                    e.Filter = this.GetMaterialFilterSql(e.Filter, e.Row);
                    break;
                case "FSupplierId":
                    e.Filter = this.GetSupplierFilter(e.Filter, e.Row);
                    break;
                case "FBomId":
                    long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", e.Row);
                    if (materialId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", e.Row);
                    if (supplyOrgId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    long supplyMaterialId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyMaterialId", e.Row);
                    if (supplyMaterialId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("供应组织下不存在对应的物料，无法查找对应的BOM！", "015098000002896", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    // The BOM filter is joined to the existing one; no auxiliary-property filter
                    // is added on this path.
                    string bomFilterSql = this.GetBomFilterSql(e.Row);
                    e.Filter = StringUtils.JoinFilterString(e.Filter, bomFilterSql);
                    break;
                case "FInStockOrgId":
                    DynamicObject supplyOrgIdDataObj = this.View.Model.GetValue("FSupplyOrgId", e.Row) as DynamicObject;
                    if (supplyOrgIdDataObj == null)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    // 需求组织不为空，全部显示。需求组织为空，需要限定在使用组织下（供应组织）
                    if (!string.IsNullOrWhiteSpace(e.Filter))
                    {
                        // Same rule as the list lookup: an existing filter is AND-joined,
                        // otherwise the in-stock org condition stands alone.
                        e.Filter = e.Filter + " AND " + this.GetInStockOrgFilter(demandOrgId, Convert.ToInt64(supplyOrgIdDataObj["Id"]));
                        break;
                    }
                    e.Filter = this.GetInStockOrgFilter(demandOrgId, Convert.ToInt64(supplyOrgIdDataObj["Id"]));
                    break;
                case "FReleaseBillType":
                    // The typed release bill type is checked against the row's own filter, which
                    // replaces any existing one.
                    e.Filter = this.GetFilterForReleaseBillType(e.Row);
                    break;
            }
        }
    }
}
