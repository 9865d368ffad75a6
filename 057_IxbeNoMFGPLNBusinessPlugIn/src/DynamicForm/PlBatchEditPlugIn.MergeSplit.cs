/*
 * Batch-maintenance actions on the plan-order grid "FBatchEntity": merge, split,
 * supply-organization change, and demand confirm or its reverse. Merge runs a server task behind a
 * loading form. Split loads one bill and hands it to a modal split form through the view session.
 * In both cases the callback rebinds rows, re-sorts them by `filterParam.SortString` when a filter
 * is set, then renumbers Seq from 1 and redraws the grid. Organization change first saves the
 * selected bills, then applies the chosen organization row by row through `HandleSupplyOrgChange`.
 * Confirm and reverse-confirm set bill status through `SetBillStatus` and refresh the affected
 * rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EQ = IxbeNo.MFG.Common.BusinessEntity;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划订单批量维护插件
    /// </summary>
    public partial class PlBatchEditPlugIn : AbstractBatchEditPlugin
    {
        #region 行为(计划订单)

        /// <summary>
        /// 合并计划订单
        /// </summary>
        /// <param name="result"></param>
        private void Merge(IOperationResult result, OperateOption option)
        {
            // The rows to merge come from the "ActionItems" variable on the option. If it is
            // missing or empty, the user is advised and no task is started.
            IEnumerable<DynamicObject> actionItems;
            if (!option.TryGetVariableValue<IEnumerable<DynamicObject>>("ActionItems", out actionItems)
                || ListUtils.IsEmpty(actionItems))
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择需要合并的多行数据！", "015098000002907", SubSystemType.MFG), "", MessageBoxType.Advise);
                return;
            }
            // The flag is set on the same option object that is put into the task parameters
            // below, so the server method receives it.
            option.SetVariableValue("StartNetCtrl", true);

            #region 调用执行合并任务

            // The server method gets its arguments in this order: context, option, task id. The
            // class name is assembly-qualified as "Type,Assembly".
            TaskProxyItem taskProxyItem = new TaskProxyItem();
            List<object> parameters = new List<object>();
            parameters.Add(this.Context);
            parameters.Add(option);
            parameters.Add(taskProxyItem.TaskId);

            taskProxyItem.Parameters = parameters.ToArray();
            taskProxyItem.ClassName = "IxbeNo.MFG.PLN.App.Core.MergeService,IxbeNo.MFG.PLN.App.Core";
            taskProxyItem.MethodName = "ExecuteMerge";

            // The callback runs when the task finishes and receives its operation result.
            // Everything below happens inside it.
            IxbeNo.Core.MFG.Utils.FormUtils.ShowLoadingForm(this.View, taskProxyItem, null, false, (operationResult) =>
            {
                // The `as` cast gives null for any result that is not a `HashSet<object>` of
                // plan-order ids, and `IsEmpty` then skips binding.
                var plList = operationResult.FuncResult as HashSet<object>;
                if (!ListUtils.IsEmpty(plList))
                {
                    var plDyList = BuildPoItemsByIds(plList.ToArray());
                    // Returning here skips the removal, sorting, renumbering and `UpdateView`
                    // steps below, not only the binding.
                    if (ListUtils.IsEmpty(plDyList))
                    {
                        return;
                    }
                    base.BindItemsToView(plDyList, false);
                }

                #region 已合并内容不为焦点数据

                // Each merged source bill in `OperateResult` is matched to a grid row by comparing
                // its `PKValue` as a string with the row's "Id", ignoring case. The first matching
                // row is removed.
                var poEntity = this.MyBusinessInfo.GetEntity("FBatchEntity");
                var entryData = View.Model.GetEntityDataObject(poEntity);
                foreach (var mPoRes in operationResult.OperateResult)
                {
                    entryData.Remove(
                        entryData.Where(e => StringUtils.EqualsIgnoreCase(e.GetDynamicValue<string>("Id", null), Convert.ToString(mPoRes.PKValue))).FirstOrDefault());
                }

                #endregion

                #region 排序优化

                // When a filter is active, the ids of all remaining rows are sorted on the server
                // with the filter's sort string, and the grid is rebound with `true`.
                if (!ObjectUtils.IsNullOrEmpty(filterParam))
                {
                    var ids = entryData.Select(p => OrmUtils.GetPrimaryKeyValue(p)).ToList();
                    var sortedItems = PlanOrderBatchServiceHelper.SortPoOrder(Context, filterParam.SortString, ids).ToList();
                    base.BindItemsToView(sortedItems, true);
                }

                #endregion

                #region 重排序号

                // Renumbering closes the gaps left by removed or inserted rows. For example, with
                // three rows left, row indexes 0, 1 and 2 get Seq 1, 2 and 3.
                for (int i = 1; i <= View.Model.GetEntryRowCount("FBatchEntity"); i++)
                {
                    var poDynamicObject = View.Model.GetEntityDataObject(poEntity)[i-1];
                    poEntity.SeqDynamicProperty.SetValue(poDynamicObject, i);
                }

                #endregion

                // The grid is redrawn only after the rows and Seq values are final.
                View.UpdateView("FBatchEntity");
            });

            #endregion
        }

        /// <summary>
        /// 拆分计划订单
        /// </summary>
        private void BillSplit()
        {
            #region 权限校验
            // 权限校验
            Context ctx = this.Context;
            // The check runs against business object "PLN_PLANORDER" with a fixed permission item
            // id. The message shown on failure refers to the add permission.
            BusinessObject busObj = new BusinessObject();
            busObj.Id = "PLN_PLANORDER";
            PermissionAuthResult permissionResult = PermissionServiceHelper.FuncPermissionAuth(ctx, busObj, "fce8b1aca2144beeb3c6655eaf78bc34");
            if (!permissionResult.Passed)
            {
                View.ShowErrMessage(ResManager.LoadKDString("当前用户没有计划订单的新增权限，不能进行拆分！", "015098000002901", SubSystemType.MFG), "", MessageBoxType.Advise);
                return;
            }
            #endregion

            // Exactly one selected row is accepted. Zero rows and several rows are both rejected.
            var selectRow = this.GetSelectedItems();
            if (selectRow.Count != 1)
            {
                View.ShowErrMessage(ResManager.LoadKDString("计划订单的拆分只支持一张计划订单。", "015098000002908", SubSystemType.MFG), "", MessageBoxType.Advise);
                return;
            }
            // With one selected row, `Distinct`/`FirstOrDefault` simply yield that row's "Id".
            string pKValue = selectRow.Select(p => p.GetDynamicObjectItemValue<string>("Id", null)).Distinct().FirstOrDefault();
            // The whole bill is loaded with the target form's object type, so later checks and the
            // split form work on stored bill data rather than on the grid row.
            DynamicObject poBillDynamic = BusinessDataServiceHelper.LoadSingle(
                Context,
                pKValue,
                TargetBusinessInfo.GetDynamicObjectType());

            DynamicObject billDataDynamic = poBillDynamic;
            var billView = (EQ.PLN.PlanOrderBillView)billDataDynamic;

            #region 单据状态 --暂存状态 不允许拆分

            string docStatus = billView.DocumentStatus;
            // The status is compared with "Z" ignoring case.
            if (StringUtils.EqualsIgnoreCase(docStatus, "Z"))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("单据状态为暂存，不能进行拆分操作。", "015098030041072", SubSystemType.MFG), "", MessageBoxType.Advise);
                return;
            }

            #endregion

            #region 业务状态 非计划、需求确认、供应确认 不允许拆分

            string releaseStatus = billView.ReleaseStatus;
            // Only release status "0", "1" or "2" lets the split go ahead. `Equals` here is
            // case-sensitive.
            if (!releaseStatus.Equals("0")
                 && !releaseStatus.Equals("1")
                 && !releaseStatus.Equals("2"))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("业务状态不为计划、需求确认、供应确认，不能进行拆分操作。", "015098030041073", SubSystemType.MFG), "", MessageBoxType.Advise);
                return;
            }

            #endregion

            #region 打开拆分界面

            // Any earlier value under the key is removed before the loaded bill is added, so the
            // key holds only the current bill.
            this.View.Session.Remove("PlanOrder_SessionKey");
            this.View.Session.Add("PlanOrder_SessionKey", billDataDynamic);

            // 打开动态表单
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "PLN_PLANORDERSPLIT";
            // The split form receives the session key name, not the bill itself, and reads the
            // bill from the session.
            showParameter.CustomParams.Add("SPLITFORM_PARAMETER", "PlanOrder_SessionKey");
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            showParameter.ParentPageId = this.View.PageId;
            // The form opens modally, and the callback runs when it closes.
            this.View.ShowForm(showParameter, (resultData) =>
            {
                // `CreateSplitPlanOrder` turns the form result into new plan-order ids. When it
                // returns null, the grid is left untouched.
                object[] zIds = CreateSplitPlanOrder(resultData);

                if (zIds != null)
                {
                    #region 新加计划订单

                    var poEntity = this.MyBusinessInfo.GetEntity("FBatchEntity");
                    // Without a filter, only the new bills are loaded and bound with `false`. With
                    // a filter, the new ids are appended to the existing ones and the whole list
                    // is sorted and rebound with `true`.
                    if (ObjectUtils.IsNullOrEmpty(filterParam))
                    {
                        var dyList = BuildPoItemsByIds(zIds);
                        if (ListUtils.IsEmpty(dyList))
                        {
                            return;
                        }
                        base.BindItemsToView(dyList, false);
                    }
                    else
                    {
                        var entryData = View.Model.GetEntityDataObject(poEntity);
                        var ids = entryData.Select(p => OrmUtils.GetPrimaryKeyValue(p)).ToList();
                        foreach (var zId in zIds)
                        {
                            ids.Add(zId);
                        }
                        var sortedItems = PlanOrderBatchServiceHelper.SortPoOrder(Context, filterParam.SortString, ids).ToList();
                        base.BindItemsToView(sortedItems, true);
                    }

                    #endregion

                    #region 重排序号

                    // Renumbering gives every row, including newly added ones, a Seq from 1 to the
                    // row count.
                    for (int i = 1; i <= View.Model.GetEntryRowCount("FBatchEntity"); i++)
                    {
                        var poDynamicObject = View.Model.GetEntityDataObject(poEntity)[i-1];
                        poEntity.SeqDynamicProperty.SetValue(poDynamicObject, i);
                    }

                    #endregion

                    View.UpdateView("FBatchEntity");
                }
            });

            #endregion
        }

        /// <summary>
        /// 变更组织
        /// </summary>
        private void SupplyOrgChange()
        {
            // Nothing happens beyond an advice message when no row is selected.
            List<DynamicObject> lstChooseEntryRow = this.GetSelectedItems();
            if (ListUtils.IsEmpty(lstChooseEntryRow))
            {
                View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015098000017213", SubSystemType.MFG), "", MessageBoxType.Advise);
                return;
            }

            #region 校验数据

            // The selected grid rows are converted to bill objects, and the dictionary keys are
            // the objects that get saved.
            Dictionary<DynamicObject, DynamicObject> viewDataBillDataDic = ConvertViewDataToBillData(lstChooseEntryRow);
            var poNos = viewDataBillDataDic.Keys.ToArray();

            // The bills are saved with warnings ignored before the dialog opens. A failed save
            // lists every validation error and stops, so an organization change only starts from
            // data that saved successfully.
            OperateOption updateOption = OperateOption.Create();
            OperateOptionUtils.SetIgnoreWarning(updateOption, true);
            IOperationResult updateResult = BusinessDataServiceHelper.Save(this.View.Context, _oriTargetFormMetadata.BusinessInfo, poNos, updateOption);
            if (!updateResult.IsSuccess)
            {
                StringBuilder errInfos = new StringBuilder();
                errInfos.AppendLine(ResManager.LoadKDString("请先调整单据数据再更改组织！", "015099000029335", SubSystemType.MFG));
                if (!ListUtils.IsEmpty(updateResult.ValidationErrors))
                {
                    foreach (var tmpErrInfo in updateResult.ValidationErrors)
                    {
                        errInfos.AppendLine(tmpErrInfo.Message);
                    }
                }
                View.ShowErrMessage(errInfos.ToString(), "", MessageBoxType.Advise);
                return;
            }

            #endregion

            // The current value of "FSupplyOrgId" is placed in the session under "CURRENTORGID"
            // before the dialog opens.
            View.Session["CURRENTORGID"] = MFGBillUtil.GetValue<long>(View.Model, "FSupplyOrgId");

            #region 打开更改组织界面

            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "PLN_AlterProductOrg";
            showParameter.ParentPageId = View.PageId;
            // A new sequential GUID gives each opening of the dialog its own page id.
            showParameter.PageId = SequentialGuid.NewGuid().ToString();
            showParameter.OpenStyle.ShowType = ShowType.InContainer;

            this.View.ShowForm(showParameter, (result) =>
            {
                // Any return value that is not a `DynamicObject`, including null, leaves the grid
                // unchanged.
                if (null != result.ReturnData && result.ReturnData is DynamicObject)
                {
                    StringBuilder notMtrlIdSb = new StringBuilder();
                    var newSupplyOrgInfo = result.ReturnData as DynamicObject;
                    foreach (var dynamicObject in lstChooseEntryRow)
                    {
                        // For each row, `GetMtrl` looks up the row's material under the new
                        // organization. A value of 0 or less means it does not exist there.
                        var mtrlId = dynamicObject.GetDynamicValue<long>("MaterialId_Id");
                        var newSupplyOrgId = newSupplyOrgInfo.GetDynamicValue<long>("Id");
                        var newMtrlId = IxbeNo.MFG.ServiceHelper.PLN.PlanOrderServiceHelper.GetMtrl(Context, newSupplyOrgId, mtrlId);
                        if (newMtrlId <= 0)
                        {
                            int seqOne = dynamicObject.GetDynamicValue<int>("Seq");
                            var materialInfo = dynamicObject.GetDynamicValue<DynamicObject>("MaterialId");
                            // The material name falls back to an empty string when the row has no
                            // material object. Both names are taken in the user's locale.
                            var mtrlName = ObjectUtils.IsNullOrEmpty(materialInfo) ? string.Empty : materialInfo.GetDynamicValue<LocaleValue>("Name")[Context.UserLocale.LCID];
                            string newSupplyOrgName = newSupplyOrgInfo.GetDynamicValue<LocaleValue>("Name")[Context.UserLocale.LCID];
                            notMtrlIdSb.AppendFormat(ResManager.LoadKDString("第{0}行变更组织失败，物料{1}在组织{2}下不存在！", "015098000013526", SubSystemType.MFG), seqOne, mtrlName, newSupplyOrgName);
                            notMtrlIdSb.AppendLine();
                            // Rows whose material is missing are only reported, and the loop moves
                            // on to the next row.
                            continue;
                        }
                        var lEvaluate = this.HandleSupplyOrgChange(dynamicObject, newSupplyOrgInfo);
                        // `false` means a save failed and the handler has already shown a message
                        // and refreshed the view. The remaining rows are not processed.
                        if (!lEvaluate)
                        {
                            break;
                        }
                    }

                    // When any row was reported, the messages are shown and the final `Refresh` is
                    // skipped.
                    if (notMtrlIdSb.Length > 0)
                    {
                        View.ShowErrMessage(notMtrlIdSb.ToString(), "", MessageBoxType.Advise);
                        return;
                    }

                    this.View.Refresh();
                }
            });

            #endregion
        }

        /// <summary>
        /// 变更组织
        /// </summary>
        /// <param name="dynamicObject">计划订单</param>
        /// <param name="newSupplyOrgInfo">组织</param>
        /// <returns></returns>
        protected virtual bool HandleSupplyOrgChange(DynamicObject dynamicObject, DynamicObject newSupplyOrgInfo)
        {
            // The method returns `true` unless a save fails. Rows whose DocumentStatus is neither
            // "A" nor "D", or whose organization already equals the new one, are left as they are.
            bool res = true;
            string docStatus = dynamicObject.GetDynamicValue<string>("DocumentStatus");
            long orgId = dynamicObject.GetDynamicValue<long>("SupplyOrgId_Id");
            if (docStatus.Equals("A") || docStatus.Equals("D"))
            {
                // The new organization's Id is converted to `Int32` before being compared with the
                // row's `long` organization id.
                if (orgId != Convert.ToInt32(newSupplyOrgInfo["Id"]))
                {
                    Field field = MyBusinessInfo.GetField("FSupplyOrgId");
                    // The organization field is set on this specific row object through the view
                    // model.
                    View.Model.SetValue(field, dynamicObject, newSupplyOrgInfo["Id"]);

                    //清空物料关联属性
                    SetSupplyMaterialId(dynamicObject, null);
                    //更新默认供应类型
                    SetReleaseType(dynamicObject);

                    // Only this one row is converted and saved, so each row succeeds or fails on
                    // its own.
                    Dictionary<DynamicObject, DynamicObject> viewDataBillDataDic = ConvertViewDataToBillData(new List<DynamicObject> { dynamicObject });
                    var bomId = dynamicObject.GetDynamicValue<long>("BomId_Id");
                    // Rows with a BOM go through `SetPLBomReserveConvert`. Rows without one get a
                    // plain save.
                    if (bomId > 0)
                    {
                        var plBomReserveResult = IxbeNo.MFG.ServiceHelper.PLN.PlanOrderServiceHelper.SetPLBomReserveConvert(Context, viewDataBillDataDic.Keys.ToList());
                        if (!plBomReserveResult.IsSuccess)
                        {
                            var strErrSb = new StringBuilder();
                            strErrSb.AppendLine(ResManager.LoadKDString("变更组织后目标单保存失败，当前界面将退回至变更组织前状态！", "015099000029336", SubSystemType.MFG));
                            if (!ListUtils.IsEmpty(plBomReserveResult.ValidationErrors))
                            {
                                foreach (var tmpErrInfo in plBomReserveResult.ValidationErrors)
                                {
                                    strErrSb.AppendLine(tmpErrInfo.Message);
                                }
                            }

                            // The message says the view returns to its state before the change,
                            // and the following `Refresh` reloads the view.
                            View.ShowMessage(strErrSb.ToString());
                            View.Refresh();

                            res = false;
                        }
                    }
                    else
                    {
                        #region 不存在BomId时

                        // A new option is made for each save, with warnings ignored.
                        OperateOption saveOption = OperateOption.Create();
                        OperateOptionUtils.SetIgnoreWarning(saveOption, true);
                        //忽略预留关联变更及计划订单设置
                        saveOption.SetVariableValue("IgnoreReserveLinkChangeService", true);
                        saveOption.SetVariableValue("IgnoreSetPlanOrder", true);
                        // The row's bills are saved with the original target form's business info,
                        // as in the pre-check save.
                        IOperationResult updateResult = BusinessDataServiceHelper.Save(this.View.Context, _oriTargetFormMetadata.BusinessInfo, viewDataBillDataDic.Keys.ToArray(), saveOption);
                        if (!updateResult.IsSuccess)
                        {
                            var strErrSb = new StringBuilder();
                            strErrSb.AppendLine(ResManager.LoadKDString("变更组织后目标单保存失败，当前界面将退回至变更组织前状态！", "015099000029336", SubSystemType.MFG));
                            if (!ListUtils.IsEmpty(updateResult.ValidationErrors))
                            {
                                foreach (var tmpErrInfo in updateResult.ValidationErrors)
                                {
                                    strErrSb.AppendLine(tmpErrInfo.Message);
                                }
                            }

                            // This failure handling matches the BOM branch: the message lists the
                            // validation errors, then the view is refreshed and `false` is
                            // returned.
                            View.ShowMessage(strErrSb.ToString());
                            View.Refresh();

                            res = false;
                        }

                        #endregion
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// 需求确认
        /// </summary>
        private void BillDemandConfirm()
        {
            // Without any selected row, the operation stops with an advice message.
            List<DynamicObject> lstChooseEntryRow = this.GetSelectedItems();
            if (ListUtils.IsEmpty(lstChooseEntryRow))
            {
                View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015098000017213", SubSystemType.MFG), "", MessageBoxType.Advise);
                return;
            }

            #region 执行业务操作
            Dictionary<DynamicObject, DynamicObject> viewDataBillDataDic = ConvertViewDataToBillData(lstChooseEntryRow);
            DynamicObject[] poNos = viewDataBillDataDic.Keys.ToArray();

            // Each bill becomes a pair of its "Id" and an empty string, which is the shape
            // `SetBillStatus` receives here along with null and the operation name
            // "DemandConfirm".
            List<KeyValuePair<object, object>> lEObjects = new List<KeyValuePair<object, object>>();
            foreach (var tmpDynamic in poNos)
            {
                lEObjects.Add(new KeyValuePair<object, object>(tmpDynamic["Id"], ""));
            }

            IOperationResult operResult = BusinessDataServiceHelper.SetBillStatus(
                Context,
                _oriTargetFormMetadata.BusinessInfo,
                lEObjects,
                null,
                "DemandConfirm");
            // The result is shown under the localized operation name, then
            // `UpdateViewAfterOperater` uses the result and the row-to-bill dictionary to refresh
            // the grid.
            ShowOperateResult(operResult, ResManager.LoadKDString("需求确认", "015098000017214", SubSystemType.MFG));
            #endregion

            UpdateViewAfterOperater(operResult, viewDataBillDataDic);
        }

        /// <summary>
        /// 反需求确认
        /// </summary>
        private void BillReDemandConfirm()
        {
            // This method matches `BillDemandConfirm` except for the operation name
            // "ReDemandConfirm" and its title.
            List<DynamicObject> lstChooseEntryRow = this.GetSelectedItems();
            if (ListUtils.IsEmpty(lstChooseEntryRow))
            {
                View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015098000017213", SubSystemType.MFG), "", MessageBoxType.Advise);
                return;
            }

            #region 执行业务操作

            Dictionary<DynamicObject, DynamicObject> viewDataBillDataDic = ConvertViewDataToBillData(lstChooseEntryRow);
            DynamicObject[] poNos = viewDataBillDataDic.Keys.ToArray();

            List<KeyValuePair<object, object>> lEObjects = new List<KeyValuePair<object, object>>();
            foreach (var tmpDynamic in poNos)
            {
                lEObjects.Add(new KeyValuePair<object, object>(tmpDynamic["Id"], ""));
            }

            // The status is reversed for every selected bill in one call, and its result drives
            // both the message and the grid refresh.
            IOperationResult operResult = BusinessDataServiceHelper.SetBillStatus(
                Context,
                _oriTargetFormMetadata.BusinessInfo,
                lEObjects,
                null,
                "ReDemandConfirm");
            ShowOperateResult(operResult, ResManager.LoadKDString("反需求确认", "015098000017215", SubSystemType.MFG));
            #endregion

            UpdateViewAfterOperater(operResult, viewDataBillDataDic);
        }

        #endregion
    }
}
