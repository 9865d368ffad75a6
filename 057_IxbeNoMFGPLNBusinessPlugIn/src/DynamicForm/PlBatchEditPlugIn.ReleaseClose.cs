/*
 * Runs four batch actions on the plan-order rows selected in the batch-edit grid: release, close,
 * unclose and merge. Release turns the user's planning parameters into a ReleaseOption and packs
 * the context, the distinct row ids and that option into an asynchronous task. It can first ask
 * the user for conversion rules, then runs the task behind a loading form and writes status and
 * firm dates back into the grid rows. Close and unclose convert the selected view rows to bill
 * data, change their status through SetBillStatus, then report and refresh. Merge checks a
 * permission, calls the merge service, saves the grid's bill data and hands off to Merge, passing
 * through an interaction dialog when the merge result carries one.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划订单批量维护功能插件
    /// </summary>
    public partial class PlBatchEditPlugIn : AbstractBatchEditPlugin
    {
        #region 投放

        /// <summary>
        /// 投放
        /// </summary>
        private void BillRelease()
        {
            //参数设置
            FormMetadata param = (FormMetadata)MetaDataServiceHelper.Load(Context, "PLN_PlanOrderParam", true);
            // Loads this user's saved plan-order parameters; a null result means none are saved
            // and selects the default branch below.
            DynamicObject dyParam = UserParamterServiceHelper.Load(Context, param.BusinessInfo, Context.UserId, "PLN_PLANORDER", "UserParameter");

            //投放参数
            ReleaseOption release = new ReleaseOption();
            var showConvertRule = false;
            // Without saved parameters, fixed bill type ids are used, along with limits of 500
            // purchase rows and 50 production and 50 subcontract rows per target form. Purchase
            // status is "A", replacements are not carried, and the conversion-rule form stays
            // hidden.
            if (dyParam == null)
            {
                release.MOBillType = "123f39178eb2424c8449f992e1fff1ee";//生产订单类型
                release.EntrustBillType = "00505694499eb16411e3cd16dc62e287"; //委外订单类型
                release.SubRequestBillType = "93904bf745d84ae0ad08da30949754e0"; //委外申请单类型
                release.PurchaseBillType = "93591469feb54ca2b08eb635f8b79de3"; //采购订单类型
                release.PurchaseStatus = "A";
                //限制单个FormId最大转换行数
                release.MaxPurEntryCount = 500;
                release.MaxProEntryCount = 50;
                release.MaxSubEntryCount = 50;
                release.IsCarryReplace = false;
            }
            else
            {
                //投放参数设置（单据类型）
                release.MOBillType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyParam["MOBillTypeId_Id"]) ? "123f39178eb2424c8449f992e1fff1ee" : dyParam["MOBillTypeId_Id"].ToString();
                release.EntrustBillType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyParam["TrustTypeId_Id"]) ? "00505694499eb16411e3cd16dc62e287" : dyParam["TrustTypeId_Id"].ToString();
                release.SubRequestBillType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyParam["SubBillTypeId_Id"]) ? "93904bf745d84ae0ad08da30949754e0" : dyParam["SubBillTypeId_Id"].ToString();
                release.PurchaseBillType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyParam["POBillTypeId_Id"]) ? "93591469feb54ca2b08eb635f8b79de3" : dyParam["POBillTypeId_Id"].ToString();
                // Unlike the bill types, purchase status and the three row limits have no default
                // here and take whatever the parameter object holds; Convert.ToInt32 turns a null
                // value into 0.
                release.PurchaseStatus = dyParam["POReleaseStatus"].ToString();
                //限制单个FormId最大转换行数
                release.MaxPurEntryCount = Convert.ToInt32(dyParam["PrMaxEntryNo"]);
                release.MaxProEntryCount = Convert.ToInt32(dyParam["ProMaxEntryNo"]);
                release.MaxSubEntryCount = Convert.ToInt32(dyParam["SubMaxEntryNo"]);
                // True only when the field is non-empty and converts to true; an empty value gives
                // false instead of reaching Convert.ToBoolean.
                release.IsCarryReplace = !ObjectUtils.IsNullOrEmpty(dyParam["IsCarryReplace"]) && Convert.ToBoolean(dyParam["IsCarryReplace"]);
                showConvertRule = dyParam.GetDynamicObjectItemValue<bool>("SelReleaseConvertRule", false);
            }
            // Releases started here are always manual, and network control is switched on in the
            // operation option that travels with the task.
            release.AutoRelease = false;  //是否自动投放的
            release.ActionOption = OperateOption.Create();
            release.ActionOption.SetVariableValue("StartNetCtrl", true);

            List<DynamicObject> lstChooseEntryRow = GetSelectedItems();
            // An empty selection stops with an error before any task is built.
            if (ListUtils.IsEmpty(lstChooseEntryRow))
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择需要投放的数据！", "015098000013666", SubSystemType.MFG));
                return;
            }

            var currDataObjects = ConvertViewDataToBillData(lstChooseEntryRow);
            DynamicObject[] cdo = currDataObjects.Keys.ToArray();

            //异步任务处理参数
            TaskProxyItem asyncTaskItem = new TaskProxyItem();
            // The task id is put into the option so the release running on the server can be tied
            // to this asynchronous task.
            release.ActionOption.SetVariableValue("__TASKID__", asyncTaskItem.TaskId);
            List<object> lstParameters = new List<object>();
            lstParameters.Add(Context);
            // The order of these three parameters must match the Release method that the task
            // invokes by class and method name: context, distinct row ids, then the option.
            lstParameters.Add(lstChooseEntryRow.Select(p => p.GetDynamicObjectItemValue<string>("Id")).Distinct());
            lstParameters.Add(release);
            asyncTaskItem.Parameters = lstParameters.ToArray();
            asyncTaskItem.ClassName = "IxbeNo.MFG.PLN.App.Core.ReleaseService,IxbeNo.MFG.PLN.App.Core";
            asyncTaskItem.MethodName = "Release";

            // When the user parameter asks for it, a rule-selection form opens first, and the
            // release starts only in its callback and only if the form returns data. Closing it
            // without a result releases nothing.
            if (showConvertRule)
            {
                var showFormParameter = new DynamicFormShowParameter();
                showFormParameter.FormId = "PLN_ReleaseConvertRules";
                showFormParameter.ParentPageId = View.PageId;
                View.ShowForm(showFormParameter, (formResult) =>
                {
                    if (formResult.ReturnData != null)
                    {
                        var dynamicObj = formResult.ReturnData as DynamicObject;
                        var targetFormIdConvertRuleIdMaps = new Dictionary<string, string>();
                        // Each of the three rules is added only when non-blank, keyed by target
                        // form id; choosing only a production rule gives a map with the single key
                        // "PRD_MO".
                        var mo = dynamicObj.GetDynamicValue<string>("ReleaseMOConvertRule");
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mo))
                        {
                            targetFormIdConvertRuleIdMaps.Add("PRD_MO", mo);
                        }
                        var subreqorder = dynamicObj.GetDynamicValue<string>("ReleaseROConvertRule");
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(subreqorder))
                        {
                            targetFormIdConvertRuleIdMaps.Add("SUB_SUBREQORDER", subreqorder);
                        }
                        var pur_requisition = dynamicObj.GetDynamicValue<string>("ReleasePRConvertRule");
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(pur_requisition))
                        {
                            targetFormIdConvertRuleIdMaps.Add("PUR_Requisition", pur_requisition);
                        }
                        // Setting the map here reaches the task because the release option inside
                        // its parameter array is this same object.
                        release.ActionOption.SetVariableValue("FormIdConvertRuleIdMaps", targetFormIdConvertRuleIdMaps);
                        ShowLoadingFormForRelease(asyncTaskItem, lstChooseEntryRow);
                    }
                });
            }
            else
            {
                ShowLoadingFormForRelease(asyncTaskItem, lstChooseEntryRow);
            }

            // Uses the same distinct ids that were handed to the release task.
            StopNetworkCtrl(lstChooseEntryRow.Select(p => p.GetDynamicObjectItemValue<string>("Id")).Distinct());
        }

        /// <summary>
        /// 展示投放
        /// </summary>
        /// <param name="taskProxyItem"></param>
        /// <param name="lstChooseEntryRow"></param>
        private void ShowLoadingFormForRelease(TaskProxyItem taskProxyItem, List<DynamicObject> lstChooseEntryRow)
        {
            // Nothing to show for an empty list.
            if (ListUtils.IsEmpty(lstChooseEntryRow))
            {
                return;
            }
            //避免重复投放（重复投放没有意义）
            var releaseDatas = new List<DynamicObject>();
            // Rows whose id is already in HsReleaseIds are dropped. Ids are recorded here, before
            // the task result is known, so a row stays excluded later even if its release does not
            // succeed.
            foreach (var entry in lstChooseEntryRow)
            {
                var id = entry.GetDynamicValue<long>("Id");
                if (!HsReleaseIds.Contains(id))
                {
                    releaseDatas.Add(entry);
                    HsReleaseIds.Add(id);
                }
            }
            // When every selected row was already released, only a notice is shown and the loading
            // form is not opened.
            if (ListUtils.IsEmpty(releaseDatas))
            {
                var info = ResManager.LoadKDString("所选单据已执行过投放操作，请勿重复执行！", "015099000029294", SubSystemType.MFG);
                View.ShowMessage(info, MessageBoxType.Notice);
                return;
            }
            // The task parameters were built from all selected ids. The filtered list only decides
            // whether the task starts and which grid rows are updated in this callback, which runs
            // when the task finishes.
            FormUtils.ShowLoadingForm(View, taskProxyItem, null, true, (result) =>
            {
                if (!ListUtils.IsEmpty(result.OperateResult))
                {
                    OperateResult first = null;
                    var opsr = result.OperateResult.GetSuccessResult();
                    // Successful results are indexed by primary key, so a row counts as released
                    // only if its id appears among them.
                    var tempDict = opsr.ToDictionary(p => Convert.ToInt64(p.PKValue));
                    var currIDs = releaseDatas.Select(p => p.GetDynamicObjectItemValue<object>("Id", null)).Distinct().ToArray();
                    // Reloads only the firm start and finish dates for the released ids, using a
                    // business info cut down to those two fields.
                    var dos = BusinessDataServiceHelper.Load(Context, currIDs, _oriTargetFormMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>() { "FFirmStartDate", "FFirmFinishDate" }).GetDynamicObjectType());

                    // Grouping by id before building the dictionary keeps the lookup keyed by id;
                    // the first object of each group supplies the dates.
                    var dosDict = dos.GroupBy(g => g.GetDynamicValue<long>("Id")).ToDictionary(d => d.Key);

                    foreach (var row in releaseDatas)
                    {
                        var pkValue = Convert.ToInt64(row["Id"]);
                        if (tempDict.TryGetValue(pkValue, out first))
                        {
                            // Only rows with a success result get status "3". Rows without one
                            // keep their status but still receive the reloaded dates below.
                            row["ReleaseStatus"] = "3";
                        }

                        //更新计划开工日期
                        if (dosDict.TryGetValue(pkValue, out var dosTemp))
                        {
                            row["FirmStartDate"] = dosTemp.First().GetDynamicValue<DateTime>("FirmStartDate");
                            row["FirmFinishDate"] = dosTemp.First().GetDynamicValue<DateTime>("FirmFinishDate");
                        }
                    }
                }

                // The grid is refreshed in every case, including when the task returned no operate
                // results.
                View.UpdateView("FBatchEntity");
            });
        }
        #endregion

        #region 关闭
        /// <summary>
        /// 关闭
        /// </summary>
        private void BillClose()
        {
            List<DynamicObject> lstChoose = GetSelectedItems();
            // Nothing is sent to the status service for an empty selection.
            if (ListUtils.IsEmpty(lstChoose))
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择需要关闭的数据！", "015098000012609", SubSystemType.MFG));
                return;
            }

            // Maps each converted bill object to its grid row; the keys supply the ids sent below,
            // and the whole map lets the results be written back to the right rows.
            Dictionary<DynamicObject, DynamicObject> originSourceToTargetResultRowData = ConvertViewDataToBillData(lstChoose);
            DynamicObject[] cDataObjects = originSourceToTargetResultRowData.Keys.ToArray();

            List<KeyValuePair<object, object>> lstSelectedIDs = new List<KeyValuePair<object, object>>();
            foreach (var entry in cDataObjects)
            {
                // SetBillStatus takes id and value pairs; each id is paired with an empty string.
                lstSelectedIDs.Add(new KeyValuePair<object, object>(entry["Id"], ""));
            }

            // Closes the bills through the "HandClose" operation of the original target form's
            // business info.
            IOperationResult result = BusinessDataServiceHelper.SetBillStatus(
             Context, this._oriTargetFormMetadata.BusinessInfo, lstSelectedIDs, null, "HandClose", null);

            ShowOperateResult(result, ResManager.LoadKDString("关闭", "015098000012610", SubSystemType.MFG));
            // Refreshes only after the result has been shown, using the map to find the grid rows
            // each result belongs to.
            UpdateViewAfterOperater(result, originSourceToTargetResultRowData);
        }
        #endregion

        #region 反关闭
        /// <summary>
        /// 反关闭
        /// </summary>
        private void BillUnClose()
        {
            List<DynamicObject> lstChoose = GetSelectedItems();
            // Mirrors closing, differing only in the message texts and the "HandUnClose" operation
            // below.
            if (ListUtils.IsEmpty(lstChoose))
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择需要反关闭的数据！", "015098000012611", SubSystemType.MFG));
                return;
            }

            Dictionary<DynamicObject, DynamicObject> originSourceToTargetResultRowData = ConvertViewDataToBillData(lstChoose);
            DynamicObject[] cDataObjects = originSourceToTargetResultRowData.Keys.ToArray();

            List<KeyValuePair<object, object>> lstSelectedIDs = new List<KeyValuePair<object, object>>();
            foreach (var entry in cDataObjects)
            {
                lstSelectedIDs.Add(new KeyValuePair<object, object>(entry["Id"], ""));
            }

            // Reopens the bills through the "HandUnClose" operation of the same business info.
            IOperationResult result = BusinessDataServiceHelper.SetBillStatus(
             Context, this._oriTargetFormMetadata.BusinessInfo, lstSelectedIDs, null, "HandUnClose", null);

            ShowOperateResult(result, ResManager.LoadKDString("反关闭", "015098000012612", SubSystemType.MFG));
            UpdateViewAfterOperater(result, originSourceToTargetResultRowData);
        }
        #endregion

        #region 合并
        /// <summary>
        /// 合并
        /// </summary>
        private void BillMerge()
        {
            //权限控制
            PermissionAuthResult result = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(
                this.Context,
            new BusinessObject
            {
                Id = "PLN_PLANORDER"
            },
            "fce8b1aca2144beeb3c6655eaf78bc34");

            // The permission checked on the plan-order object is the one the message calls add
            // permission; without it merging stops before anything is read.
            if (!result.Passed)
            {
                View.ShowErrMessage(ResManager.LoadKDString("当前用户没有计划订单的新增权限，不能进行合并！", "015098000002906", SubSystemType.MFG));
                return;
            }
            ListSelectedRowCollection selectedRow = new ListSelectedRowCollection();
            List<DynamicObject> selectedRows = GetSelectedItems();
            foreach (DynamicObject row in selectedRows)
            {
                // Each grid row becomes a list-selected row carrying its id, bill number and bill
                // type, as the merge service expects.
                selectedRow.Add(new ListSelectedRow(row["Id"].ToString(), "", 1, "PLN_PLANORDER")
                {
                    BillNo = Convert.ToString(row["BillNo"]),
                    BillTypeID = Convert.ToString(row["FBillTypeID_Id"])
                });
            }

            // The option carries the merge list and keeps network control off, both for the merge
            // call and for a later interaction.
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("StartNetCtrl", false);
            option.SetVariableValue("MergeList", selectedRow);
            // This count check also covers an empty selection, since no earlier check exists here;
            // merging needs at least two rows.
            if (selectedRow.Count <= 1)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择需要合并的多行数据！", "015098000002907", SubSystemType.MFG));
                return;
            }

            IOperationResult mergeResult = PlanOrderServiceHelper.MergeAction(Context, selectedRow, option);
            // A failed merge call shows its result and stops before anything is saved.
            if (!mergeResult.IsSuccess)
            {
                FormUtils.ShowOperationResult(View, mergeResult);
                return;
            }

            // A true return from BeforeSave cancels the remaining steps, even though the merge
            // service call above has already run.
            bool mergeCancelled = BeforeSave(selectedRows);
            if (mergeCancelled)
            {
                return;
            }

            Dictionary<DynamicObject, DynamicObject> originSourceToTargetResultRowData = ConvertViewDataToBillData(selectedRows);
            DynamicObject[] cDataObjects = originSourceToTargetResultRowData.Keys.ToArray();
            // Saves the grid's converted bill data with a fresh default option. On failure the
            // result is shown, AfterSave runs with the row map, and Merge is never called.
            IOperationResult updateResult = BusinessDataServiceHelper.Save(this.View.Context, _oriTargetFormMetadata.BusinessInfo, cDataObjects, OperateOption.Create(), "");
            if (!updateResult.IsSuccess)
            {
                ShowOperateResult(updateResult, ResManager.LoadKDString("保存", "015065000012536", SubSystemType.MFG));
                AfterSave(updateResult, originSourceToTargetResultRowData);
                return;
            }
            //MergeAction本身会产生交互，因此这里需要做处理
            var interactionResult = mergeResult;
            // When the merge result carries an interaction context, the dialog is shown first and
            // Merge runs only if the user confirms with OK; any other answer ends the merge here.
            if (interactionResult != null && interactionResult.InteractionContext != null)
            {
                option.SetVariableValue("StartNetCtrl", false);
                View.DoInteraction(interactionResult, option, (O, Result, Option) =>
                {
                    if (O is InteractionFormResult && ((O as InteractionFormResult).IsOK))
                    {
                        Merge(mergeResult, option);
                    }
                });
                return;
            }

            if (!mergeResult.IsSuccess)
            {
                FormUtils.ShowOperationResult(View, mergeResult);
                return;
            }

            // With no interaction pending, Merge runs directly with the same merge result and
            // option.
            Merge(mergeResult, option);
        }
        #endregion
    }
}
