/*
 * Runs a dynamic form that analyses reservation relationships. On load and on refresh it sends a
 * task to a server-side service behind a loading form, optionally limited to the materials chosen
 * in MaterialIds, and binds the returned parent rows and their detail rows into the FEntity and
 * FDetail grids. Those grid rows then drive the operations: repairing one-to-one rows, releasing
 * selected parent or detail rows, and opening the reservation link query. Every server call
 * follows one pattern: create a TaskProxyItem, put its TaskId in an OperateOption, pass the
 * Context and the options as parameters, name the service class and method as strings, and on
 * success update the local rows and renumber them. Clicks on bill-number cells open the referenced
 * bill read-only after a permission check.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 预留数据分析 - 表单
    /// </summary>
    [Description("预留关系数据分析 - 表单")]
    public class ReserveDataAnalysisEdit : AbstractMFGDynamicFormPlugIn
    {
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // Runs after the base handler, using the context of the form being opened and before
            // any data is loaded.
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }
        public override void OnLoad(EventArgs e)
        {
            // The analysis runs as soon as the form loads, so the grids are filled with whatever
            // MaterialIds holds at that moment.
            base.OnLoad(e);
            // 刷新
            RefreshClick();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Only the refresh button is handled here; any other bar item key does nothing beyond
            // the base handler.
            switch (e.BarItemKey)
            {
                case "tbRefresh":   // 刷新
                    RefreshClick();
                    break;
            }
        }

        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            // Compares the key case-insensitively, so only row clicks on the parent grid reach
            // SetReserveQtyTitle, which gets the clicked row index.
            if (e.Key.ToUpperInvariant().Equals("FEntity".ToUpperInvariant()))
            {
                SetReserveQtyTitle(e.Row);
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Both values start empty, and ShowFormBill returns without opening anything when
            // either stays blank or the key is "0", so an unmatched field key or missing data is
            // harmless.
            string formId = string.Empty;
            string pkValue = string.Empty;
            if (StringUtils.EqualsIgnoreCase(e.EntryKey, "FEntity"))
            {
                var entrys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
                // Guards the index: a negative row, an empty collection or an index past the end
                // returns without action.
                if (e.Row < 0 || ListUtils.IsEmpty(entrys) || entrys.Count <= e.Row)
                {
                    return;
                }
                DynamicObject data = entrys[e.Row];
                switch (e.FieldKey.ToUpperInvariant())
                {
                    // The parent row stores the bill's form id and inner id as a pair, and the
                    // bill-number cell opens that bill.
                    case "FBILLNO":
                        formId = data.GetDynamicValue<string>("FormId_Id", null);
                        pkValue = data.GetDynamicValue<string>("BillId", null);
                        this.ShowFormBill(formId, pkValue);
                        break;
                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.EntryKey, "FDetail"))
            {
                var entity = this.View.BusinessInfo.GetEntity("FDetail");
                // Detail rows are read through the model's data for the FDetail entity, and the
                // clicked row index is checked against that collection.
                var details = this.View.Model.GetEntityDataObject(entity);
                if (e.Row < 0 || ListUtils.IsEmpty(details) || details.Count <= e.Row)
                {
                    return;
                }
                DynamicObject data = details[e.Row];
                switch (e.FieldKey.ToUpperInvariant())
                {
                    // Each bill-number column on a detail row has its own form-id and id field
                    // pair (D, S, Parent and Src prefixes), and the case label picks which pair is
                    // opened.
                    case "FDBILLNO":
                        formId = data.GetDynamicValue<string>("DFormId_Id", null);
                        pkValue = data.GetDynamicValue<string>("DBillId", null);
                        this.ShowFormBill(formId, pkValue);
                        break;
                    case "FSBILLNO":
                        formId = data.GetDynamicValue<string>("SFormId_Id", null);
                        pkValue = data.GetDynamicValue<string>("SBillId", null);
                        this.ShowFormBill(formId, pkValue);
                        break;
                    case "FPARENTBILLNO":
                        formId = data.GetDynamicValue<string>("ParentFormId_Id", null);
                        pkValue = data.GetDynamicValue<string>("ParentInterId", null);
                        this.ShowFormBill(formId, pkValue);
                        break;
                    case "FSRCBILLNO":
                        formId = data.GetDynamicValue<string>("SrcFormId_Id", null);
                        pkValue = data.GetDynamicValue<string>("SrcInterId", null);
                        this.ShowFormBill(formId, pkValue);
                        break;
                }
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Follow-up work runs only after the platform operation succeeds; a null, empty or
            // failed OperationResult skips every case.
            if (ObjectUtils.IsNullOrEmpty(e.OperationResult) || !e.OperationResult.IsSuccess)
            {
                return;
            }
            switch (e.Operation.Operation)
            {
                // The operation itself only triggers the action; the real work, confirmations and
                // server calls happen in the private methods below.
                case "ReserveLinkQuery":    // 预留综合查询
                    this.ReserveLinkQuery();
                    break;
                case "RepairReserveData":   // 修复预留数据
                    this.RepairReserveData();
                    break;
                case "ReleaseEntryReserveData": // 释放主表预留
                    this.ReleaseEntryReserveData();
                    break;
                case "ReleaseDetailReserveData": // 释放子表预留
                    this.ReleaseDetailReserveData();
                    break;
            }
        }
        #region 事件处理
        /// <summary>
        /// 刷新点击
        /// </summary>
        private void RefreshClick()
        {
            // Analysis is refused while a plan run is in progress: an error message is shown and
            // the grids keep their current rows.
            bool isMRPRunning = PLNCommonServiceHelper.IsMrpRunning(this.Context);
            if (isMRPRunning)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("正在计划运算，不允许检查预留关系！", "0151515153521000020945", SubSystemType.MFG));
                return;
            }
            // The proxy item is created first so that its TaskId can be written into the
            // OperateOption before the task starts.
            var proxyItem = new TaskProxyItem();
            List<object> parameters = new List<object>();

            // When no material is selected, the option is sent with MaterialIds left unset.
            ReserveDataAnalysisOption option = new ReserveDataAnalysisOption();
            // 预留关系异常物料
            var materialIds = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MaterialIds");
            // MaterialIds is a multi-value field whose elements hold the material object under the
            // same key. Null elements are skipped, and each material contributes its master id.
            if (!ListUtils.IsEmpty(materialIds))
            {
                List<long> materialMsterIds = new List<long>();
                foreach (var data in materialIds)
                {
                    var materialObj = data.GetDynamicValue<DynamicObject>("MaterialIds");
                    if (ObjectUtils.IsNullOrEmpty(materialObj))
                    {
                        continue;
                    }

                    long masterId = materialObj.GetDynamicValue<long>("MsterId");
                    materialMsterIds.Add(masterId);
                }

                if (!ListUtils.IsEmpty(materialMsterIds))
                {
                    // Master ids are deduplicated and passed as a table-valued int parameter.
                    // GetSqlWithCardinality builds the table expression that is joined as TT on
                    // FMASTERID, so every BD_MATERIAL row sharing a listed master id is returned.
                    // For example, one master id with rows in two use organisations yields two
                    // FMATERIALID values.
                    var idArray = materialMsterIds.Distinct().ToArray();
                    var sqlText = StringUtils.GetSqlWithCardinality(idArray.Length, "@FMtrlMastID");
                    var queryParam = new QueryBuilderParemeter
                    {
                        FormId = "BD_MATERIAL",
                        SelectItems = SelectorItemInfo.CreateItems("FMATERIALID,FMASTERID,FUSEORGID"),
                        ExtJoinTables =
                        {
                            new ExtJoinTableDescription {FieldName ="FID",ScourceKey = "FMASTERID",TableName = sqlText,TableNameAs ="TT"},
                        }
                    };
                    var paramList = new List<SqlParam>();
                    paramList.Add(new SqlParam("@FMtrlMastID", KDDbType.udt_inttable, idArray));
                    var materialDatas = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam, paramList);
                    // The material ids actually sent to the service are the FMATERIALID values,
                    // deduplicated again.
                    option.MaterialIds = materialDatas.Select(s => s.GetDynamicValue<long>("FMATERIALID")).Distinct().ToList();
                }
            }

            // 检查预留异常
            OperateOption opOption = OperateOption.Create();
            opOption.SetVariableValue("TaskId", proxyItem.TaskId);

            // The order Context, option, opOption must match the parameter list of
            // GetReserveExceptData. The class is resolved from an assembly-qualified name string,
            // so a rename or signature change is not caught at compile time.
            parameters.Add(this.Context);
            parameters.Add(option);
            parameters.Add(opOption);

            proxyItem.Parameters = parameters.ToArray();
            proxyItem.ClassName = "IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.ReserveDataAnalysisService,IxbeNo.MFG.PLN.App.Core";
            proxyItem.MethodName = "GetReserveExceptData";
            // ShowLoadingForm runs the proxy task behind a loading form and calls back with its
            // result. The success message depends on IsSuccess, but binding always happens, so a
            // failed run clears the grids.
            FormUtils.ShowLoadingForm(this.View, proxyItem, null, true, (result) =>
            {
                if (result.IsSuccess)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("预留数据分析完成！", "0151515153521000019752", SubSystemType.MFG));
                }
                // The expected result is a list of tuples: Item1 is a parent row and Item2 is its
                // detail rows. Any other type or a null result becomes an empty list through the
                // as-cast and the check below.
                var dataList = result.FuncResult as List<Tuple<DynamicObject, DynamicObjectCollection>>;
                if (ListUtils.IsEmpty(dataList))
                {
                    dataList = new List<Tuple<DynamicObject, DynamicObjectCollection>>();
                }
                this.BindEntitys(dataList);
            });
        }

        /// <summary>
        /// Replaces all FEntity rows with the returned parent rows, numbered from 1 in the order
        /// returned, and renumbers each one's details. Reference data is loaded between BeginIniti
        /// and EndIniti, then the grid is redrawn and focused on the first row. It is protected
        /// virtual, so a derived form can change how results are bound.
        /// </summary>
        protected virtual void BindEntitys(List<Tuple<DynamicObject, DynamicObjectCollection>> infos)
        {
            var entity = this.View.BusinessInfo.GetEntity("FEntity");
            var detailEntity = this.View.BusinessInfo.GetEntity("FDetail");
            var data = this.View.Model.GetEntityDataObject(entity);
            // Existing rows are discarded on every refresh, so nothing from a previous analysis
            // survives.
            data.Clear();
            this.Model.BeginIniti();
            int seq = 1;
            foreach (var info in infos)
            {
                info.Item1.SetDynamicObjectItemValue("Seq", seq++);
                data.Add(info.Item1);
                // Numbers this parent's detail rows from 1, independently of every other parent.
                this.RefreshSeq("FDetail", info.Item2);
            }
            // Fills referenced objects on all parent rows using the FEntity type, so their
            // reference fields are populated before the view is redrawn.
            DBServiceHelper.LoadReferenceObject(this.Context, data.ToArray(), entity.DynamicObjectType, false);
            this.Model.EndIniti();
            this.View.UpdateView("FEntity");
            this.View.SetEntityFocusRow("FEntity", 0);
        }

        /// <summary>
        /// Numbers rows 1..n in collection order and redraws only each row's sequence cell, using
        /// the grid key "{entityKey}_FSeq", for example "FEntity_FSeq". A null or empty collection
        /// instead redraws the whole entity. The callers that remove rows also call UpdateView on
        /// the entity afterwards.
        /// </summary>
        private void RefreshSeq(string entityKey, DynamicObjectCollection details)
        {
            if (ListUtils.IsEmpty(details))
            {
                this.View.UpdateView(entityKey);
                return;
            }
            int seq = 1;
            var gridKey = $"{entityKey}_FSeq";
            foreach (var detail in details)
            {
                // The row index comes from IndexOf, so row i receives sequence i+1; for example,
                // the third row gets index 2 and Seq 3.
                var row = details.IndexOf(detail);
                detail.SetDynamicObjectItemValue("Seq", seq++);
                this.View.UpdateView(gridKey, row);
            }
        }
        /// <summary>
        /// Selects parent rows to repair. Rows with a positive BusinessQty and more than one detail
        /// are skipped; the rest are kept when BusinessQty is below ReserveQty. Example:
        /// BusinessQty 10, one detail, ReserveQty 12 is repaired; BusinessQty 10 with three details
        /// is skipped; BusinessQty 0 with three details passes the first test and is kept if
        /// ReserveQty exceeds 0.
        /// </summary>
        private void RepairReserveData()
        {
            var entity = this.View.BusinessInfo.GetEntity("FEntity");
            var entrys = this.View.Model.GetEntityDataObject(entity);
            List<DynamicObject> repairEntrys = new List<DynamicObject>();
            foreach (var entry in entrys)
            {
                var businessQty = entry.GetDynamicValue<decimal>("BusinessQty");
                var details = entry.GetDynamicValue < DynamicObjectCollection>("Detail");
                // 单条
                if (businessQty > 0 && details.Count > 1)
                {
                    continue;
                }
                var resQty = entry.GetDynamicValue<decimal>("ReserveQty");
                if (businessQty < resQty)
                {
                    repairEntrys.Add(entry);
                }
            }
            // With no candidates, only an informational message is shown and no confirmation is
            // asked.
            if (ListUtils.IsEmpty(repairEntrys))
            {
                this.View.ShowMessage(ResManager.LoadKDString("无预留数据需修复！", "0151515153521000019753", SubSystemType.MFG));
                return;
            }
            // The candidate list is built before the Yes/No prompt and captured by the callback,
            // so the server call works on rows chosen at that moment. Nothing happens on No.
            this.View.ShowMessage(ResManager.LoadKDString("将修复单例（即业务单据与预留是一对一关系）预留异常数据。是否执行？", "0151515153521000019754", SubSystemType.MFG),
                MessageBoxOptions.YesNo,
                (answerResult) =>
                {
                    if (answerResult == MessageBoxResult.Yes)
                    {
                        TaskProxyItem proxyItem = new TaskProxyItem();
                        List<object> parameters = new List<object>();
                        OperateOption option = OperateOption.Create();
                        option.SetVariableValue("TaskId", proxyItem.TaskId);
                        // The rows travel as the OperateOption variable ReserveExceptDatas; both
                        // release methods use the same key.
                        option.SetVariableValue("ReserveExceptDatas", repairEntrys); // 修复预留数据

                        // Only Context and the option are passed here, two parameters against the
                        // three used by the analysis call, to match RepairReserveExceptData.
                        parameters.Add(this.Context);
                        parameters.Add(option);

                        proxyItem.Parameters = parameters.ToArray();
                        proxyItem.ClassName = "IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.ReserveDataAnalysisService,IxbeNo.MFG.PLN.App.Core";
                        proxyItem.MethodName = "RepairReserveExceptData";
                        FormUtils.ShowLoadingForm(this.View, proxyItem, null, true, (result) =>
                        {
                            if (result.IsSuccess)
                            {
                                // On success the repaired rows are removed locally instead of
                                // re-running the analysis, then both grids are renumbered and
                                // redrawn. On failure the rows stay as they were.
                                foreach (var repair in repairEntrys)
                                {
                                    entrys.Remove(repair);
                                }
                                this.RefreshSeq("FEntity", entrys);
                                this.View.UpdateView("FEntity");
                                this.View.UpdateView("FDetail");
                                this.View.ShowMessage(ResManager.LoadKDString("预留数据修复成功！", "0151515153521000019755", SubSystemType.MFG));
                            }
                        });
                    }
                }, "", MessageBoxType.Notice);
        }

        /// <summary>
        /// 释放主表预留
        /// </summary>
        private void ReleaseEntryReserveData()
        {
            // Releases the selected parent rows. An empty selection or any negative index aborts
            // with a prompt; otherwise the selected indexes map directly to positions in the
            // FEntity collection.
            var entity = this.View.BusinessInfo.GetEntity("FEntity");
            var entrys = this.View.Model.GetEntityDataObject(entity);
            List<DynamicObject> removeEntrys = new List<DynamicObject>();
            int[] selRows = this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows();
            if (ListUtils.IsEmpty(selRows) || selRows.Any(w => w < 0))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择需要释放的预留数据！", "0151515153521000019756", SubSystemType.MFG));
                return;
            }
            foreach (var row in selRows)
            {
                removeEntrys.Add(entrys[row]);
            }
            this.View.ShowMessage(ResManager.LoadKDString("将释放主表体选中行预留数据。是否执行？", "0151515153521000019757", SubSystemType.MFG),
                MessageBoxOptions.YesNo,
                (answerResult) =>
                {
                    if (answerResult == MessageBoxResult.Yes)
                    {
                        TaskProxyItem proxyItem = new TaskProxyItem();
                        List<object> parameters = new List<object>();
                        OperateOption option = OperateOption.Create();
                        option.SetVariableValue("TaskId", proxyItem.TaskId);
                        // ClearReserveExceptData receives parent rows here, while
                        // ReleaseDetailReserveData sends detail rows to the same method under the
                        // same key.
                        option.SetVariableValue("ReserveExceptDatas", removeEntrys);

                        parameters.Add(this.Context);
                        parameters.Add(option);

                        proxyItem.Parameters = parameters.ToArray();
                        proxyItem.ClassName = "IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.ReserveDataAnalysisService,IxbeNo.MFG.PLN.App.Core";
                        proxyItem.MethodName = "ClearReserveExceptData";
                        FormUtils.ShowLoadingForm(this.View, proxyItem, null, true, (result) =>
                        {
                            if (result.IsSuccess)
                            {
                                // Released rows are removed from the local collection only after
                                // the server reports success; the message shown is the same
                                // success text that repair uses.
                                foreach (var repair in removeEntrys)
                                {
                                    entrys.Remove(repair);
                                }
                                this.RefreshSeq("FEntity", entrys);
                                this.View.UpdateView("FEntity");
                                this.View.UpdateView("FDetail");
                                this.View.ShowMessage(ResManager.LoadKDString("预留数据修复成功！", "0151515153521000019755", SubSystemType.MFG));
                            }
                        });
                    }
                }, "", MessageBoxType.Notice);
        }

        /// <summary>
        /// 释放子表预留
        /// </summary>
        private void ReleaseDetailReserveData()
        {
            // Releases the selected detail rows. The selected indexes are resolved against the
            // model's current FDetail collection, with the same selection guard as the parent
            // release.
            var entity = this.View.BusinessInfo.GetEntity("FDetail");
            var details = this.View.Model.GetEntityDataObject(entity);
            List<DynamicObject> removeEntrys = new List<DynamicObject>();
            int[] selRows = this.View.GetControl<EntryGrid>("FDetail").GetSelectedRows();
            if (ListUtils.IsEmpty(selRows) || selRows.Any(w => w < 0))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择需要释放的预留数据！", "0151515153521000019756", SubSystemType.MFG));
                return;
            }
            foreach (var row in selRows)
            {
                removeEntrys.Add(details[row]);
            }
            this.View.ShowMessage(ResManager.LoadKDString("将释放子表体选中行预留数据。是否执行？", "0151515153521000019758", SubSystemType.MFG),
                MessageBoxOptions.YesNo,
                (answerResult) =>
                {
                    if (answerResult == MessageBoxResult.Yes)
                    {
                        TaskProxyItem proxyItem = new TaskProxyItem();
                        List<object> parameters = new List<object>();
                        OperateOption option = OperateOption.Create();
                        option.SetVariableValue("TaskId", proxyItem.TaskId);
                        option.SetVariableValue("ReserveExceptDatas", removeEntrys);

                        parameters.Add(this.Context);
                        parameters.Add(option);

                        proxyItem.Parameters = parameters.ToArray();
                        proxyItem.ClassName = "IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.ReserveDataAnalysisService,IxbeNo.MFG.PLN.App.Core";
                        proxyItem.MethodName = "ClearReserveExceptData";
                        FormUtils.ShowLoadingForm(this.View, proxyItem, null, true, (result) =>
                        {
                            if (result.IsSuccess)
                            {
                                foreach (var repair in removeEntrys)
                                {
                                    details.Remove(repair);
                                }
                                this.RefreshSeq("FDetail", details);
                                this.View.UpdateView("FDetail");
                                // If releasing leaves no detail rows and a current FEntity row
                                // exists, that parent row is removed and the parent grid is
                                // renumbered, so no parent stays in the grid without details.
                                if (ListUtils.IsEmpty(details) && this.View.Model.TryGetEntryCurrentRow("FEntity", out DynamicObject parentRow, out int ri))
                                {
                                    var entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
                                    var entrys = this.View.Model.GetEntityDataObject(entryEntity);
                                    entrys.Remove(parentRow);
                                    this.RefreshSeq("FEntity", entrys);
                                    this.View.UpdateView("FEntity");
                                }
                                this.View.ShowMessage(ResManager.LoadKDString("预留数据修复成功！", "0151515153521000019755", SubSystemType.MFG));
                            }
                        });
                    }
                }, "", MessageBoxType.Notice);
        }

        #endregion

        /// <summary>
        /// Opens a bill read-only in a floating window that is a child of this page. Nothing opens
        /// when the form id or key is blank or the key is "0". With isPermission (true by default
        /// and for every caller here), the user's function permission on formId is checked against
        /// a fixed permission item id first, and a failed check only shows a warning. The action
        /// runs as the callback of ShowForm.
        /// </summary>
        protected void ShowFormBill(string formId, string pkValue, bool isPermission = true, Action<FormResult> action = null)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkValue) || StringUtils.EqualsIgnoreCase(pkValue, "0"))
            {
                return;
            }
            if (isPermission)
            {
                PermissionAuthResult result = PermissionServiceHelper.FuncPermissionAuth(base.Context, new Kingdee.BOS.Core.Permission.BusinessObject
                {
                    Id = formId
                }, "6e44119a58cb4a8e86f6c385e14a17ad");
                if (!result.Passed)
                {
                    base.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有此单据的查看权限！", "015098000002859", SubSystemType.MFG));
                    return;
                }
            }
            BillShowParameter billShowParameter = new BillShowParameter();
            billShowParameter.FormId = formId;
            billShowParameter.OpenStyle.ShowType = ShowType.Floating;
            billShowParameter.Status = OperationStatus.VIEW;
            billShowParameter.ParentPageId = base.View.PageId;
            billShowParameter.PKey = pkValue.ToString();
            base.View.ShowForm(billShowParameter, action);
        }

        /// <summary>
        /// 预留综合查询
        /// </summary>
        private void ReserveLinkQuery()
        {
            // 校验查看权限
            var permission = PermissionServiceHelper.FuncPermissionAuth(base.Context, new Kingdee.BOS.Core.Permission.BusinessObject
            {
                Id = "PLN_RESERVELINKQUERY"
            }, "6e44119a58cb4a8e86f6c385e14a17ad");
            // Permission is checked on the PLN_RESERVELINKQUERY form itself, using the same
            // permission item id as ShowFormBill, before any selection is read.
            if (!permission.Passed)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有预留综合查询的查看权限！", "015098000012604", SubSystemType.MFG));
                return;
            }
            // Only rows selected in the parent grid are queried, and a missing selection or any
            // negative index stops with a prompt.
            int[] selRows = this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows();
            if (ListUtils.IsEmpty(selRows) || selRows.Any(w => w < 0))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择需要查询的数据！", "015098000012603", SubSystemType.MFG));
                return;
            }
            var entity = this.View.BusinessInfo.GetEntity("FEntity");
            var entrys = this.View.Model.GetEntityDataObject(entity);

            ReserveQueryOption option = new ReserveQueryOption();
            // 不显示左侧树
            option.IsShowLeftTree = false;
            // 不显示菜单栏
            option.IsShowMenu = false;

            List<ReserveQueryBillInfo> queryBillInfos = new List<ReserveQueryBillInfo>();
            HashSet<string> hs = new HashSet<string>();
            foreach (var row in selRows)
            {
                DynamicObject data = entrys[row];
                var formId = data.GetDynamicValue<string>("FormId_Id");//FormId
                var interId = data.GetDynamicValue<string>("BillId");//BillId
                var entryId = data.GetDynamicValue<string>("BillEId");//BillEId
                // A blank or "0" entry id becomes an empty string, so both forms produce the same
                // key and the same EntryID.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryId) || entryId.Equals("0"))
                {
                    entryId = string.Empty;
                }
                // Only DSType "S" marks the row as not a demand; any other value, null included,
                // sets demand to true.
                var demand = data.GetDynamicValue<string>("DSType") == "S" ? false : true;
                // Joins form, bill, entry and the demand flag, for example "PRD_PPBOM|1001||True",
                // so several selected rows for the same bill and side produce only one query
                // entry.
                var key = $"{formId}|{interId}|{entryId}|{demand}";
                if (!hs.Contains(key))
                {
                    hs.Add(key);
                    ReserveQueryBillInfo tmp = new ReserveQueryBillInfo();
                    tmp.BillInfo.FormID = formId;
                    tmp.BillInfo.InterID = interId;
                    tmp.BillInfo.EntryID = entryId;
                    tmp.IsDemand = demand;
                    // These three form ids get "FEntity" as their entry key; any other form keeps
                    // the Entrykey its new BillInfo already carries, and DstControlEntity copies
                    // whichever applies.
                    if (StringUtils.EqualsIgnoreCase(tmp.BillInfo.FormID, "PLN_PLANORDER") ||
                        StringUtils.EqualsIgnoreCase(tmp.BillInfo.FormID, "PRD_PPBOM") ||
                        StringUtils.EqualsIgnoreCase(tmp.BillInfo.FormID, "SUB_PPBOM"))
                    {
                        tmp.BillInfo.Entrykey = "FEntity";
                    }
                    tmp.DstControlEntity = tmp.BillInfo.Entrykey;
                    queryBillInfos.Add(tmp);
                }
            }
            if (!ListUtils.IsEmpty(queryBillInfos))
            {
                // A second pass removes duplicates according to ReserveQueryBillInfoCompare, whose
                // equality rules may differ from the string key above.
                queryBillInfos = queryBillInfos.Distinct(new ReserveQueryBillInfoCompare()).ToList();
            }
            option.BillInfos = queryBillInfos;
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.ParentPageId = this.View.PageId;
            showParameter.FormId = "PLN_RESERVELINKQUERY";
            if (option != null)
            {
                // The query option is handed over through the session key FormInputParam rather
                // than the show parameter, and the close callback removes it once the opened form
                // closes.
                this.View.Session["FormInputParam"] = option;
            }
            this.View.ShowForm(showParameter, results =>
            {
                //清除session数据
                if (option != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }

        private void SetReserveQtyTitle(int row)
        {
        }
    }
}
