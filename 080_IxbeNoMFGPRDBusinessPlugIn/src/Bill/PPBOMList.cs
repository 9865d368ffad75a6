/*
 * Adds toolbar buttons and operation hooks to the production material list, acting on the selected
 * bills and their material entries. Most actions first check that the current row has a positive
 * primary key, then reload the selected bills from the server before acting. Modifying required
 * quantities opens a modal form with the qualifying bills and writes one business log record per
 * modified entry on success. Getting and re-getting replacements lock the bills through network
 * control, filter the selected entries, run a background task and commit the lock results when the
 * task ends. Recomputing in-process quantities and replacement consumption adjustment pass the
 * selected ids to server-side helpers, and clicking the order number cell opens the linked
 * production order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.ServiceHelper.PRD;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产用料清单列表插件
    /// </summary>
    public class PPBOMList : BaseControlList
    {
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
        }

    public override void BarItemClick(BarItemClickEventArgs e)
    {
        // The base handler runs first, then the button key picks one of four custom actions; any
        // other key is left to the base class alone.
        base.BarItemClick(e);
        switch (e.BarItemKey)
        {
            // 修改应领
            case "tbLMustModify":
            {
                // The parsed key is only used for this check: a null current row, a non-numeric
                // key or a key of zero or less stops the action before any data is loaded.
                long primayKey = 0;
                if (this.ListView.CurrentSelectedRowInfo == null ||
                    !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out primayKey) ||
                    primayKey <= 0)
                {
                    this.View.ShowErrMessage(
                        ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015078000013547", SubSystemType.PRD));
                    return;
                }

                // 过滤方案中没有显示子项物料，不可以应发修改
                var entryPkValues = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().ToList();
                // An entry key is empty when the filter scheme hides the entry body, so list rows
                // are whole bills and no entry can be targeted; the action stops in that case.
                if (entryPkValues.Any(a => ObjectUtils.IsNullOrEmptyOrWhiteSpace(a)))
                {
                    this.View.ShowErrMessage(
                        ResManager.LoadKDString("当前列表未显示子项明细，过滤方案先勾选显示子项明细表体",
                            "015078000038981", SubSystemType.PRD));
                    return;
                }

                // The same entry keys are read again and converted to long; empty values were
                // already rejected by the check above.
                var entryIds = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues()
                    .Select(s => Convert.ToInt64(s)).ToList();
                // Header keys repeat once per selected entry row, so Distinct keeps one load per
                // bill; the full bill type is loaded so that status, the mirrored order entry and
                // all entries are available to the filter.
                var primaryKeys = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => (object)s).Distinct();
                var ppbomDatas = BusinessDataServiceHelper.Load(
                    this.Context,
                    primaryKeys.ToArray(),
                    this.View.Model.BillBusinessInfo.GetDynamicObjectType()).ToList();
                // 单据状态是创建或重新审核 且 对应的订单的状态是计划、计划确认、下达、开工、完工 的用料清单都本次待应发修改的用料清单        
                var ppbomTwoDatas = QueryPpBomDatas(ppbomDatas);
               
                // When no loaded bill passes the status filter the click is cancelled and the
                // modify form is not opened.
                if (ListUtils.IsEmpty(ppbomTwoDatas))
                {
                    this.View.ShowMessage(
                        ResManager.LoadKDString(
                            "用料清单单据状态是创建或重新审核且对应的生产订单的状态是计划、计划确认、下达、开工、完工,才允许应发修改！",
                            "015078000038982", SubSystemType.PRD));
                    e.Cancel = true;
                    return;
                }

                // 打开应发修改界面
                var ppbomIds = new List<long>();
                var ppbomEntryIds = new List<long>();
                var dicPpbom = new Dictionary<long, List<long>>();
                // Builds three views of the same selection for the modify form: the bill ids, a
                // flat list of entry ids and a map from bill id to its entry ids; the map's keys
                // come from the distinct keys loaded above.
                foreach (var dynamic in ppbomTwoDatas)
                {
                    var ppbomId = dynamic.GetDynamicValue<long>("Id", 0);
                    var ppbomEntityDataObjects = dynamic.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null);
                    var filtEntryIds = ppbomEntityDataObjects.Select(s => s.GetDynamicValue<long>("Id", 0)).ToList();
                    // Intersecting assigns each selected entry only to the bill that owns it:
                    // selected entries {11, 12, 21} and a bill holding entries {11, 12, 13} give
                    // that bill the list [11, 12].
                    var rightEntryIds = entryIds.Intersect(filtEntryIds).ToList();
                
                    ppbomIds.Add(ppbomId);
                    // 本次待应发修改的pk集合
                    ppbomEntryIds.AddRange(rightEntryIds);
                    // 单据数据包分录容器
                    dicPpbom.Add(ppbomId,rightEntryIds);
                }

                // The use-rate range parameter is read with a default of 0 and passed on unchanged
                // to the modify form.
                var useRateRange =
                    this.View.Model.ParameterData.GetDynamicObjectItemValue<decimal>("UseRateRange", 0);
                // The modify form receives the bill ids, the flat entry ids, the per-bill entry
                // map, the use-rate range and the loaded bill packages through the parameter
                // collections filled below.
                var showFormParam = new DynamicFormShowParameter
                {
                    OpenStyle = { ShowType = ShowType.Modal },
                    // 应发修改界面标识
                    FormId = "PRD_PPBPOMMQMODIFY"
                };
                // 传入待应发修改的生产用料清单ids
                showFormParam.CustomComplexParams.Add("PPBOMIDS", ppbomIds);
                showFormParam.CustomComplexParams.Add("PPBOMENTRYIDS", ppbomEntryIds);
                showFormParam.CustomComplexParams.Add("UseRateRange", useRateRange);
            
                // 单据数据包分录容器
                showFormParam.CustomComplexParams.Add("DICPPBOMIDS", dicPpbom);
                // 单据数据包
                showFormParam.CustomComplexParams.Add("PPBOMDATAS", ppbomTwoDatas);
                showFormParam.CustomParams.Add("FORMID", "PRD_PPBOM"); // 单据界面标识
                // The form is shown modally; what it returns is handled in the callback that
                // follows.
                this.View.ShowForm(showFormParam,  result =>
                {
                    #region 保存回调

                    // An empty return ends the callback with no message, no log and no refresh.
                    if (ObjectUtils.IsNullOrEmpty(result.ReturnData))
                    {
                        return;
                    }
                
                    // The return data is read as an operation result; only its success flag
                    // decides which branch runs.
                    var operationResult = result.ReturnData as IOperationResult;

                    // Only a successful result writes the log and refreshes the list; the log uses
                    // the bill data loaded before the form opened, so bill numbers and row
                    // sequence numbers come from that snapshot.
                    if (!operationResult.IsSuccess)
                    {
                        // Messages from both the operation results and the validation errors are
                        // gathered into one text, one line each.
                        var builder = new StringBuilder();

                        if (!ListUtils.IsEmpty(operationResult.OperateResult))
                        {
                            foreach (var operateRes in operationResult.OperateResult)
                            {
                                // 保存回调出现的异常信息    
                                builder.AppendLine(operateRes.Message);
                            }
                        }

                        if (!ListUtils.IsEmpty(operationResult.ValidationErrors))
                        {
                            foreach (var errorInfo in operationResult.ValidationErrors)
                            {
                                // 保存回调出现的异常信息
                                builder.AppendLine(errorInfo.Message);
                            }
                        }

                        // If the result failed but carried no messages, nothing is shown and the
                        // list is not refreshed.
                        if (builder.Length > 0)
                        {
                            this.View.ShowErrMessage(builder.ToString());
                            return;
                        }
                    }
                    else
                    {
                        // 保存成功，打印日志
                        this.WriteLog(ppbomTwoDatas, ppbomEntryIds);

                        // 刷新列表
                        this.View.Refresh();
                    }
                    #endregion
                });
                break;
            }
            // 获取父项物料
            case "tbLGetParentMtrl":
            {
                this.GetParentMtrl();
                break;
            }

            case "tbRecomputeQty":
            {
                // 增加提示框
                this.View.ShowMessage(
                    ResManager.LoadKDString(
                        "将根据下游关联单据的数量重新计算订单的入库、汇报、退库以及用料清单的领、退、补、消耗、在制等数量，请谨慎执行！请确认是否执行？",
                        "015078000028462", SubSystemType.PRD), MessageBoxOptions.YesNo, result =>
                    {
                        // Recompute runs only after the user answers Yes to both prompts; a No at
                        // either prompt ends without any action. The click args are captured and
                        // handed to RecomputeQty when the second answer arrives.
                        if (result == MessageBoxResult.Yes)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请再次确认是否立即执行：进行重算在制材料数量操作？",
                                "015078000028463", SubSystemType.PRD), MessageBoxOptions.YesNo, oResult =>
                            {
                                if (oResult == MessageBoxResult.Yes)
                                {
                                    this.RecomputeQty(e);
                                }
                            });
                        }
                    });
                break;
            }

            case "tbLTdConsume":
            {
                // A view-only user stops here and TdConsume is not called.
                if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                {
                    return;
                }

                TdConsume(e);
                break;
            }
        }
    }

    /// <summary>
    /// 查找应发修改数据包的数据
    /// </summary>
    /// <param name="ppbomDatas"></param>
    /// <returns></returns>
    protected virtual List<DynamicObject> QueryPpBomDatas(List<DynamicObject> ppbomDatas)
    {
        // Keeps bills whose document status is A or D, then drops those whose mirrored order entry
        // has status 6 or 7, so every other order status passes. For example, bills with status A
        // and order 4, D and order 7, and C and order 3 leave only the first. Being virtual, a
        // subclass can change which bills reach the modify form.
        List<DynamicObject> ppbomTempDatas = ppbomDatas.Where(w => w.GetDynamicValue<string>("DocumentStatus") == "A" || w.GetDynamicValue<string>("DocumentStatus") == "D").ToList();

        // 对应的订单的状态是计划、计划确认、下达、开工、完工
        return ppbomTempDatas.Where(w => w.GetDynamicValue<DynamicObject>("MoEntryMirror").GetDynamicValue<string>("FMOStatus") != "6" && w.GetDynamicValue<DynamicObject>("MoEntryMirror").GetDynamicValue<string>("FMOStatus") != "7").ToList();
    }

    /// <summary>
    /// 解析应发修改字段信息，单据体应发修改写入“修改日志列表里面”
    /// </summary>
    /// <param name="ppbomDatas">已勾选的生产用料清单数据包</param>
    /// <param name="ppbomEntryIds">勾选后，子项物料行号</param>
    private void WriteLog(List<DynamicObject> ppbomDatas, List<long> ppbomEntryIds)
    {
        // Walks every entry of every passed bill and adds one log record per entry whose id is in
        // the modified list, so a bill with three entries of which two were modified yields two
        // records. Records are written in one batch call, and nothing is written when no entry
        // matched.
        var logObjectLst = new List<LogObject>();
        foreach (var dataObject in ppbomDatas)
        {
            var ppbomEntity = dataObject.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
            var billNo = dataObject.GetDynamicValue<string>("BillNo");
            foreach (var entryObject in ppbomEntity)
            {
                var ppentryId = entryObject.GetDynamicValue<long>("Id");
                // 存在当前字段已应发修改已操作，则记录
                if (ppbomEntryIds.Contains(ppentryId))
                {
                    // 记录日志
                    var seq = entryObject.GetDynamicValue<int>("Seq");
                    // The message combines the bill number with the entry sequence number, not the
                    // entry id, so the log names the row as users see it in the bill.
                    var logRes = string.Format(ResManager.LoadKDString(
                            "生产用料清单{0}第{1}行分录应发修改成功",
                            "015078000038980", SubSystemType.PRD),
                        billNo, seq);
                    logObjectLst.Add(new LogObject()
                    {
                        Description = logRes,
                        // 业务操作环境
                        Environment = OperatingEnvironment.BizOperate,
                        OperateName = ResManager.LoadKDString(
                            "应发修改",
                            "015078000038975", SubSystemType.PRD),
                        ObjectTypeId = "PRD_PPBOM",
                        SubSystemId = "47"
                    });
                }
            }
        }

        // 写入日志
        if (logObjectLst.Count > 0)
        {
            LogServiceHelper.BatchWriteLog(this.Context, logObjectLst);
        }
    }

    /// <summary>
    /// 工具栏操作，在执行操作之前触发。
    /// </summary>
    /// <param name="e">事件参数，用于在操作执行前动态的决定是否继续执行操作。</param>
    /// <remarks>
    /// 限制操作相关接口和数据请使用操作事件触发
    /// </remarks>
    public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
    {
        // The key is upper-cased so that matching does not depend on the casing used in the
        // operation metadata.
        base.BeforeDoOperation(e);
        string operationKey = e.Operation.FormOperation.Operation.ToString().ToUpper();
        switch (operationKey)
        {
            // 刷新物料可用量
            case "INVENTORYREFRESH":
            {
                // The availability refresh is cancelled before it runs when no valid row is
                // selected; the data work itself happens in AfterDoOperation.
                long primayKey = 0;
                if (this.ListView.CurrentSelectedRowInfo == null ||
                    !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out primayKey) ||
                    primayKey <= 0)
                {
                    this.View.ShowErrMessage(
                        ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015078000013547", SubSystemType.PRD));
                    e.Cancel = true;
                    return;
                }
                break;
            }
            case "GETREPLACE":
            {
                // The plug-in's replacement flow runs here and the standard operation is then
                // cancelled, so only this flow takes effect.
                GetReplaceLst();
                e.Cancel = true;
                break;
            }
            case "REGETREPLACE":
            {
                // Cancelled first, with the same effect as above: the standard operation never
                // runs and the re-get flow takes its place.
                e.Cancel = true;
                ReGetReplaceLst();
                break;
            }
            case "MANUALRELEASERESERVE":
            {
                MFGBillUtil.IsViewOnlyUser(this.View, e);
                break;
            }
        }
    }

    /// <summary>
    /// 工具栏操作，在执行操作之后触发。
    /// </summary>
    /// <param name="e">事件参数，用于在操作执行后完成批量更新、提示、关闭等二次业务处理。</param>
    /// <remarks>
    /// 限制操作相关接口和数据请使用操作事件触发
    /// </remarks>
    public override void AfterDoOperation(AfterDoOperationEventArgs e)
    {
        base.AfterDoOperation(e);
        switch (e.Operation.Operation.ToString().ToUpper())
        {
            // 刷新物料可用量
            case "INVENTORYREFRESH":
            {
                // Runs after the standard refresh operation: reloads the full selected bills,
                // passes them to the inventory refresh helper and then reloads the list so the new
                // figures appear.
                var primaryKeys = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => (object)s).Distinct();
                var ppbomDatas = BusinessDataServiceHelper.Load(
                    this.Context,
                    primaryKeys.ToArray(),
                    this.View.Model.BillBusinessInfo.GetDynamicObjectType()).ToList();
                PPBOGaldeRoHelper.RefreshInvetoryDatas(this.Context, ppbomDatas);
                this.ListView.Refresh();
                break;
            }
        }
    }

    /// <summary>
    /// 当点击了动态列表上的动态按钮时触发的方法。
    /// </summary>
    /// <param name="e">事件参数，动态按钮所在行、列信息。</param>
    /// <remarks>
    /// 订单号是动态按钮
    /// </remarks>
    public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
    {
        base.EntryButtonCellClick(e);
        // Only the order number column is handled; clicks on any other button cell end here.
        if (!StringUtils.EqualsIgnoreCase(e.FieldKey, "FMOBillNO"))
        {
            return;
        }

        // 由于行号乱序存放，获取所有行
        ListSelectedRowCollection rowCollection = this.ListView.CurrentPageRowsInfo;
        // 由于存在分页，需要获取开始数据行号
        int intStartRow = this.ListModel.StartRow; // 如果是第二页，开始行为6
        // A row value of -1 is not turned into a list position, so nothing opens for it.
        if (-1 != e.Row)
        {
            // 根据主键ID，打开生产订单
            int intIndexInCur = e.Row - intStartRow; // 如果是第二页，8则为第3行        
            // The clicked row becomes an offset on the current page and then a zero-based index:
            // with StartRow 6 and e.Row 8 the offset is 2 and rowCollection[1] is read.
            ListSelectedRow listRow = rowCollection[intIndexInCur - 1];
            if (null == listRow)
            {
                return;
            }

            // The bill key from the clicked row is used to query that bill's production order id
            // straight from the bill table, selecting only the order id column.
            long ppbomId = System.Convert.ToInt64(listRow.PrimaryKeyValue);
            QueryBuilderParemeter qbParmemeter = new QueryBuilderParemeter();
            qbParmemeter.SelectItems.Add(new SelectorItemInfo("FMOID AS MOID"));
            qbParmemeter.FilterClauseWihtKey = string.Format(" FID = {0} ", ppbomId);

            // bomId holds the production order form id, so the whitespace check below always
            // passes and the query always runs.
            string bomId = "PRD_MO";
            string strMoBillType = ResManager.LoadKDString("生产订单", "015078000012568", SubSystemType.PRD);
            qbParmemeter.FormId = "PRD_PPBOM";
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bomId))
            {
                var cmoIds = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qbParmemeter);
                if (null != cmoIds && cmoIds.Count > 0)
                {
                    // Only the first returned row is used; when the bill has no order row nothing
                    // opens and no message is shown.
                    long moId = System.Convert.ToInt64(cmoIds[0][0]);
                    PermissionAuthResult result = null;
                    PermissionAuthResult authResult = null;
                    var bo = new BusinessObject { Id = bomId };
                    // 权限判断功能权限
                    result = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, bo,
                        "f323992d896745fbaab4a2717c79ce2e");
                    authResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, bo,
                        "6e44119a58cb4a8e86f6c385e14a17ad");
                    // Two function permissions on the order form are checked: the first allows
                    // opening in edit mode; without it the second allows view mode; without either
                    // the user gets a no-permission message naming the production order.
                    if (!result.Passed)
                    {
                        if (!authResult.Passed)
                        {
                            this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的权限！", "015078000021011",
                                SubSystemType.PRD), strMoBillType));
                            return;
                        }

                        MFGBillUtil.ShowBillForm(this.View, bomId, moId,
                            OperationStatus.VIEW);
                        return;
                    }

                    MFGBillUtil.ShowBillForm(this.View, bomId, moId,
                        OperationStatus.EDIT);
                }
            }
        }
    }

    /// <summary>
    /// 获取替代
    /// </summary>
    private void GetReplaceLst()
    {
        // Shows an error and returns when no valid row is selected; the calling operation event
        // cancels the standard operation itself in either case.
        long primayKey = 0;
        if (this.ListView.CurrentSelectedRowInfo == null ||
            !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out primayKey) || primayKey <= 0)
        {
            this.View.ShowErrMessage(
                ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015078000013547", SubSystemType.PRD));
            return;
        }

        // One bill id per selected row is passed to network control, and each id gets its own lock
        // request.
        var ppbomIds = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => Convert.ToInt64(s)).ToList();
        
        //调用网控组件 开始
        List<NetworkCtrlResult> networkCtrlResults;
        // Locks the selected bills for the given operation key before any data is read; every exit
        // after this call commits the lock results again, whether the flow stops early or the
        // background task ends.
        this.StartNetworkCtrl(
            "fae2446c-66e3-4cfe-83ab-5c7c1409d177",
            ResManager.LoadKDString("修改", "015078000018585", SubSystemType.PRD),
            ppbomIds, out networkCtrlResults);
        IOperationResult underCtrlResult;
        // Only ids whose lock started go on; failed locks become fatal-error entries in
        // underCtrlResult. When no lock could be taken, the results are committed and those
        // failures are shown.
        var netWorkIds = this.ValidateNetWorkCtrl(networkCtrlResults, out underCtrlResult);
        if (netWorkIds.Count == 0)
        {
            this.CommitNetworkCtrl(networkCtrlResults);
            FormUtils.ShowOperationResult(this.View, underCtrlResult, null);
            return;
        }

        var dicPkEntryIds = new Dictionary<long, List<long>>();
        // Groups the selected entry ids by bill id, keeping only bills that were locked. For
        // example, pairs (1, 11), (1, 12), (2, 21) with only bill 1 locked give {1: [11, 12]}.
        foreach (var entryPk in this.ListView.SelectedRowsInfo.GetPKEntryIdValues())
        {
            var pk = Convert.ToInt64(entryPk.Key);
            if (netWorkIds.Contains(pk))
            {
                List<long> entryPks;
                if (dicPkEntryIds.TryGetValue(pk, out entryPks))
                {
                    entryPks.Add(Convert.ToInt64(entryPk.Value));
                }
                else
                {
                    dicPkEntryIds.Add(pk, new List<long>() { Convert.ToInt64(entryPk.Value) });
                }
            }
        }

        // underCtrlResult is replaced here by the result IsCanGetReplace creates new and never
        // fills, so when the map comes back empty the plain no-matching-entries message is the
        // branch taken.
        dicPkEntryIds = this.IsCanGetReplace(dicPkEntryIds, out underCtrlResult);
        if (ListUtils.IsEmpty(dicPkEntryIds))
        {
            this.CommitNetworkCtrl(networkCtrlResults);
            if (ListUtils.IsEmpty(underCtrlResult.OperateResult))
            {
                this.View.ShowMessage(
                    ResManager.LoadKDString("没有符合条件的分录需要获取替代", "015078000021402", SubSystemType.PRD));
                return;
            }

            FormUtils.ShowOperationResult(this.View, underCtrlResult, null);
            return;
        }

        // 交给异步执行
        var proxy = new TaskProxyItem();
        // The background task receives the context, its own task id, the filtered bill-to-entries
        // map and the operation result; the server class and method are resolved by name at run
        // time, so renaming them breaks this call without a build error.
        proxy.Parameters = new List<object> { this.Context, proxy.TaskId, dicPkEntryIds, underCtrlResult }.ToArray();
        proxy.ClassName = "IxbeNo.MFG.PRD.App.Core.PPBOGaldeRo,IxbeNo.MFG.PRD.App.Core";
        proxy.MethodName = "GetReplaceLst";
        proxy.ProgressQueryInterval = 1;
        proxy.Title = ResManager.LoadKDString("获取替代-[生产用料清单列表]", "015078030041536", SubSystemType.PRD);

        // The loading form polls progress at the interval set above; when the task ends, the
        // callback commits the lock results and reloads the list.
        FormUtils.ShowLoadingForm(this.View, proxy, null, true, op =>
        {
            this.CommitNetworkCtrl(networkCtrlResults);
            //刷新列表
            this.ListView.Refresh();
        });
    }

    /// <summary>
    /// 重新获取替代
    /// </summary>
    private void ReGetReplaceLst()
    {
        // Follows the same selection, lock, filter and background steps as GetReplaceLst, with
        // IsCanReGetReplace as the filter.
        long primayKey = 0;
        if (this.ListView.CurrentSelectedRowInfo == null ||
            !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out primayKey) || primayKey <= 0)
        {
            this.View.ShowErrMessage(
                ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015078000013547", SubSystemType.PRD));
            return;
        }

        var ppbomIds = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => Convert.ToInt64(s)).ToList();
        
        //调用网控组件 开始
        List<NetworkCtrlResult> networkCtrlResults;
        this.StartNetworkCtrl(
            "fae2446c-66e3-4cfe-83ab-5c7c1409d177",
            ResManager.LoadKDString("修改", "015078000018585", SubSystemType.PRD),
            ppbomIds, out networkCtrlResults);
        IOperationResult underCtrlResult;
        var netWorkIds = this.ValidateNetWorkCtrl(networkCtrlResults, out underCtrlResult);
        if (netWorkIds.Count == 0)
        {
            this.CommitNetworkCtrl(networkCtrlResults);
            FormUtils.ShowOperationResult(this.View, underCtrlResult, null);
            return;
        }

        var dicPkEntryIds = new Dictionary<long, List<long>>();
        foreach (var entryPk in this.ListView.SelectedRowsInfo.GetPKEntryIdValues())
        {
            var pk = Convert.ToInt64(entryPk.Key);
            if (netWorkIds.Contains(pk))
            {
                List<long> entryPks;
                if (dicPkEntryIds.TryGetValue(pk, out entryPks))
                {
                    entryPks.Add(Convert.ToInt64(entryPk.Value));
                }
                else
                {
                    dicPkEntryIds.Add(pk, new List<long>() { Convert.ToInt64(entryPk.Value) });
                }
            }
        }

        // The stricter filter can drop whole bills; when nothing is left, the message lists the
        // conditions under which a selection does not qualify.
        dicPkEntryIds = this.IsCanReGetReplace(dicPkEntryIds, out underCtrlResult);
        if (ListUtils.IsEmpty(dicPkEntryIds))
        {
            this.CommitNetworkCtrl(networkCtrlResults);
            if (ListUtils.IsEmpty(underCtrlResult.OperateResult))
            {
                this.View.ShowMessage(
                    ResManager.LoadKDString(
                        "选择的物料已存在下游领、退、补、调拨单或所选子项物料为返还件或跳层件或选择的物料对应替代件由BOM生成，不允许进行重新获取替代",
                        "015078000028464", SubSystemType.PRD));
                return;
            }

            FormUtils.ShowOperationResult(this.View, underCtrlResult, null);
            return;
        }

        // 交给异步执行
        var proxy = new TaskProxyItem();
        // Calls the same server method as GetReplaceLst with an extra true as fifth argument,
        // which is the only difference in what the task receives.
        proxy.Parameters = new List<object> { this.Context, proxy.TaskId, dicPkEntryIds, underCtrlResult, true }.ToArray();
        proxy.ClassName = "IxbeNo.MFG.PRD.App.Core.PPBOGaldeRo,IxbeNo.MFG.PRD.App.Core";
        proxy.MethodName = "GetReplaceLst";
        proxy.ProgressQueryInterval = 1;
        proxy.Title = ResManager.LoadKDString("重新获取替代-[生产用料清单列表]", "015078000028465", SubSystemType.PRD);

        FormUtils.ShowLoadingForm(this.View, proxy, null, true, op =>
        {
            this.CommitNetworkCtrl(networkCtrlResults);
            // The lock results are committed before the list view check, so they are released even
            // when no refresh happens.
            if (!ObjectUtils.IsNullOrEmpty(this.ListView))
            {
                //刷新列表
                this.ListView.Refresh();
            }
        });
    }

    #region 网络控制相关

    /// <summary>
    /// 开始网络控制
    /// </summary>
    /// <param name="operationKey"></param>
    /// <param name="operationName"></param>
    /// <param name="ppbomIds"></param>
    /// <param name="networkCtrlResults"></param>
    private void StartNetworkCtrl(string operationKey,
        string operationName,
        List<long> ppbomIds,
        out List<NetworkCtrlResult> networkCtrlResults)
    {
        // Finds the network control definitions for the material list bill with this operation
        // key, the business-object mutex type and a start flag of 1; only the first match is used.
        var strWhere = string.Format(
            " FMetaObjectID = '{0}' and FoperationID = '{1}'  and ftype={2}  and FStart = '1'  ",
            "PRD_PPBOM", operationKey, (int)NetworkCtrlType.BusinessObjOperateMutex);
        var networkCtrlObjs = NetworkCtrlServiceHelper.GetNetCtrlList(this.Context, strWhere);
        var networkCtrlObj = networkCtrlObjs.FirstOrDefault();

        var networkCtrlParams = new List<NetWorkRunTimeParam>();
        // One runtime parameter is built per bill id, carrying the bill name, the bill id as text
        // and the operation name.
        foreach (var interId in ppbomIds)
        {
            NetWorkRunTimeParam runParam = new NetWorkRunTimeParam();
            runParam.BillName = new LocaleValue(ResManager.LoadKDString("生产用料清单", "015078000002364", SubSystemType.PRD));
            runParam.InterID = interId.ToString();
            runParam.OperationDesc = ResManager.LoadKDString("生产用料清单", "015078000002364", SubSystemType.PRD) + "-BillNo-" + operationName;
            runParam.OperationName = new LocaleValue(operationName, 2052);
            networkCtrlParams.Add(runParam);
        }

        // The returned results are passed to ValidateNetWorkCtrl and later, unchanged, to
        // CommitNetworkCtrl.
        networkCtrlResults = NetworkCtrlServiceHelper.BatchBeginNetCtrl(this.Context, networkCtrlObj, networkCtrlParams, false);
    }

    /// <summary>
    /// 验证网控结果
    /// </summary>
    /// <param name="networkCtrlResults"></param>
    /// <param name="operationResult"></param>
    /// <returns></returns>
    private List<long> ValidateNetWorkCtrl(List<NetworkCtrlResult> networkCtrlResults,
        out IOperationResult operationResult)
    {
        // Splits the lock results: the InterID of each started lock is converted back to a bill
        // id, and each failed lock becomes a fatal-error operate result with its object name,
        // message and key. A new operation result is always created, with no entries when every
        // lock started.
        var netWorkIds = networkCtrlResults.Where(w => w.StartSuccess).Select(s => Convert.ToInt64(s.InterID))
            .ToList();
        var failedDatas = networkCtrlResults.Where(w => !w.StartSuccess).ToList();
        operationResult = new OperationResult();
        foreach (var result in failedDatas)
        {
            var operateResult = new OperateResult();
            operateResult.Name = result.ObjectName;
            operateResult.Message = result.Message;
            operateResult.SuccessStatus = false;
            operateResult.PKValue = result.InterID;
            operateResult.MessageType = MessageType.FatalError;
            operationResult.OperateResult.Add(operateResult);
        }

        return netWorkIds;
    }

    /// <summary>
    /// 提交网控锁
    /// </summary>
    /// <param name="networkCtrlResults"></param>
    protected void CommitNetworkCtrl(List<NetworkCtrlResult> networkCtrlResults)
    {
        // Called on every exit of both replacement flows, including after the background task,
        // with the results that StartNetworkCtrl returned.
        NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, networkCtrlResults);
    }
    #endregion

    /// <summary>
    /// 判断是否可以获取替代
    /// </summary>
    /// <param name="dicPkEntryIds"></param>
    /// <param name="operationResult"></param>
    /// <returns></returns>
    private Dictionary<long, List<long>> IsCanGetReplace(Dictionary<long, List<long>> dicPkEntryIds,
        out IOperationResult operationResult)
    {
        // Returns a new map holding only the bills and entries that may get replacements; the out
        // result is always a new operation result that nothing here adds to. An empty input
        // returns an empty map without loading anything.
        var result = new Dictionary<long, List<long>>();
        operationResult = new OperationResult();
        if (ListUtils.IsEmpty(dicPkEntryIds))
        {
            return result;
        }

        var primaryKeys = dicPkEntryIds.Keys.Select(x => (object)x);
        var ppbomDatas = BusinessDataServiceHelper.Load(
            this.Context,
            primaryKeys.ToArray(),
            this.View.Model.BillBusinessInfo.GetDynamicObjectType()).ToList();

        // 加载数据包的主数据
        var view = MetaDataServiceHelper.Load(this.Context, "PRD_PPBOM", true) as FormMetadata;
        // Reference objects are loaded into the bills using the bill metadata type, so referenced
        // data on the entries is filled in before filtering.
        DBServiceHelper.LoadReferenceObject(this.View.Context, ppbomDatas.ToArray(),
            view.BusinessInfo.GetDynamicObjectType(), false);
        foreach (var ppbom in ppbomDatas)
        {
            var ppbomId = ppbom.GetDynamicObjectItemValue<long>("Id", 0);
            List<long> ppbomEntryIds;
            if (dicPkEntryIds.TryGetValue(ppbomId, out ppbomEntryIds))
            {
                // 符合以下条件的子项物料： 
                // 行类型 = 标准件 ， 并且 替代策略 为空
                // 物料的子项分录
                var ppenrtyLst = ppbom.GetDynamicObjectItemValue<DynamicObjectCollection>("PPBomEntry", null).ToList();
                // An entry qualifies when it has a material, MaterialType is 1, it has no
                // replacement policy, it is not skipped and it was selected. For example, selected
                // entries 1, 2 and 3 of bill 100, where 2 has a policy and 3 is skipped, give
                // {100: [1]}; a bill with no qualifying entry is left out.
                var rightEntrys = ppenrtyLst.Where(w => w.GetDynamicValue<long>("MaterialID_Id") > 0
                                                        && w.GetDynamicValue<string>("MaterialType") == "1"
                                                        && ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicValue<string>("ReplacePolicy"))
                                                        // 分录勾选按照作废
                                                        && !w.GetDynamicValue<bool>("IsSkip")
                                                        && ppbomEntryIds.Contains(w.GetDynamicValue<long>("Id")))
                    .ToList();
                if (!ListUtils.IsEmpty(rightEntrys))
                {
                    var entryPks = rightEntrys.Select(x => x.GetDynamicObjectItemValue<long>("Id", 0)).ToList();
                    if (!ListUtils.IsEmpty(entryPks))
                    {
                        result.Add(ppbomId, entryPks);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 判断是否可以重新获取替代
    /// </summary>
    /// <param name="dicPkEntryIds"></param>
    /// <param name="operationResult"></param>
    /// <returns></returns>
    private Dictionary<long, List<long>> IsCanReGetReplace(Dictionary<long, List<long>> dicPkEntryIds,
        out IOperationResult operationResult)
    {
        // Same contract as IsCanGetReplace: a filtered map, and an out result that is always new
        // and that nothing here fills.
        var result = new Dictionary<long, List<long>>();
        operationResult = new OperationResult();
        if (ListUtils.IsEmpty(dicPkEntryIds))
        {
            return result;
        }

        var primaryKeys = dicPkEntryIds.Keys.Select(x => (object)x);
        var ppbomDatas = BusinessDataServiceHelper.Load(
            this.Context,
            primaryKeys.ToArray(),
            this.View.Model.BillBusinessInfo.GetDynamicObjectType()).ToList();

        // 加载数据包的主数据
        var view = MetaDataServiceHelper.Load(this.Context, "PRD_PPBOM", true) as FormMetadata;
        DBServiceHelper.LoadReferenceObject(this.View.Context, ppbomDatas.ToArray(),
            view.BusinessInfo.GetDynamicObjectType(), false);

        foreach (var ppbom in ppbomDatas)
        {
            var ppbomId = ppbom.GetDynamicObjectItemValue<long>("Id", 0);
            List<long> ppbomEntryIds;
            if (dicPkEntryIds.TryGetValue(ppbomId, out ppbomEntryIds))
            {
                // 符合以下条件的子项物料： 
                // 行类型 = 标准件 ， 并且 已选加工件返回数量 为0，已选发料数量  为0，已选超发数量  为0，已选替代转入数量 为0；
                // 并且选择的物料对应的替代件不是由物料清单生成的
                var ppenrtyLst = ppbom.GetDynamicObjectItemValue<DynamicObjectCollection>("PPBomEntry", null).ToList();
                // An entry qualifies when it has a material, MaterialType is 1, the four selected
                // quantities for returned, picked, re-picked and translated are all exactly zero,
                // it was selected and it is not skipped.
                var matchSelEntrys =
                    ppenrtyLst.Where(w => w.GetDynamicValue<long>("MaterialID_Id") > 0
                                          && w.GetDynamicValue<string>("MaterialType") == "1"
                                          && w.GetDynamicValue<decimal>("SelPrcdReturnQty") == 0
                                          && w.GetDynamicValue<decimal>("SelPickedQty") == 0
                                          && w.GetDynamicValue<decimal>("SelRePickedQty") == 0
                                          && w.GetDynamicValue<decimal>("SelTranslateQty") == 0
                                          && ppbomEntryIds.Contains(w.GetDynamicValue<long>("Id"))
                                          // 分录勾选按照作废
                                          && !w.GetDynamicValue<bool>("IsSkip"))
                        .ToList();
                if (!ListUtils.IsEmpty(matchSelEntrys))
                {
                    // 选择的物料对应的替代分录，不能是由物料清单生成的
                    var mtrlReplaceGrp = matchSelEntrys.Select(x => x.GetDynamicValue<string>("ReplaceGroup")).ToList();
                    // The bill is then checked as a whole: if any MaterialType 3 entry shares a
                    // replace group with a qualifying entry and has a BOM entry id, all of that
                    // bill's qualifying entries are dropped, not only those in that group. For
                    // example, qualifying entries in groups 1 and 2 with a BOM-made type 3 entry
                    // in group 2 leave the bill out entirely.
                    var isExistReplace =
                        ppenrtyLst.Where(x =>
                                mtrlReplaceGrp.Contains(x.GetDynamicValue<string>("ReplaceGroup"))
                                && x.GetDynamicValue<string>("MaterialType") == "3")
                            .Any(k => k.GetDynamicValue<long>("BOMEntryID") > 0);
                    if (!isExistReplace)
                    {
                        var entryPks = matchSelEntrys.Select(x => x.GetDynamicObjectItemValue<long>("Id", 0)).ToList();
                        if (!ListUtils.IsEmpty(entryPks))
                        {
                            result.Add(ppbomId, entryPks);
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 获取父项物料
    /// </summary>
    private void GetParentMtrl()
    {
        // Unlike most actions here, an empty selection is reported with a plain message rather
        // than an error message.
        long primayKey = 0;
        if (this.ListView.CurrentSelectedRowInfo == null ||
            !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out primayKey) || primayKey <= 0)
        {
            this.View.ShowMessage(
                ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015078000013547", SubSystemType.PRD));
            return;
        }

        // 根据选中的分录获取选中的行体数据
        var primaryKeys = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => (object)s).Distinct();
        // Only the listed fields are loaded, so the entries carry just the BOM entry id, the path
        // and the top and parent material fields that the steps below read and write.
        var ppbomDatas = BusinessDataServiceHelper.Load(
            this.Context,
            primaryKeys.ToArray(),
            this.View.Model.BillBusinessInfo.GetSubBusinessInfo(new List<string>{"FBOMEntryID","FPathEntryID","FTOPMATERIALID","FPARENTMATERIALID"}).GetDynamicObjectType()).ToList();
        // Entries of all selected bills are flattened into one sequence to test whether there is
        // anything to process.
        var ppbomEntrys = ppbomDatas.SelectMany(data => data.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null), (data, row) => row);
        if (ListUtils.IsEmpty(ppbomEntrys))
        {
            this.View.ShowMessage(
                ResManager.LoadKDString("选择的数据无子项明细表体，无需获取父项物料操作！", "015078000028466", SubSystemType.PRD));
            return;
        }

        // 过滤出由物料清单带出的分录
        var ppbomEntryDatas = ppbomEntrys.Where(w => w.GetDynamicValue<long>("BOMEntryID") != 0).ToList();
        // Only entries with a non-zero BOM entry id are considered; when there are none, there is
        // nothing to resolve.
        if (ListUtils.IsEmpty(ppbomEntryDatas))
        {
            this.View.ShowMessage(
                ResManager.LoadKDString("表体子项明细不存在由物料清单携带过来的分录，无需获取父项物料", "015078000027149", SubSystemType.PRD));
            return;
        }

        // 获取路径id
        List<long> firstPathIds = new List<long>();
        List<long> lastPathIds = new List<long>();
        foreach (var dynamicObject in ppbomEntryDatas)
        {
            // PathEntryID is a comma-separated list of ids; a single id is skipped. With more, the
            // first id is used for the top material and the second-to-last for the parent
            // material: "11,22,33" gives 11 and 22, and "11,22" gives 11 for both.
            var pathIds = dynamicObject.GetDynamicValue<string>("PathEntryID");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(pathIds))
            {
                var pathIdLst = pathIds.Split(',').ToList();
                if (pathIdLst.Count() != 1)
                {
                    firstPathIds.Add(Convert.ToInt64(pathIdLst[0]));
                    var pathLastIds = pathIdLst.Count;
                    lastPathIds.Add(Convert.ToInt64(pathIdLst[pathLastIds - 2]));  
                }
            }
        }

        // The two lists are always filled together, so both are empty or neither is; empty means
        // no entry had a path with more than one id.
        if (ListUtils.IsEmpty(firstPathIds) && ListUtils.IsEmpty(lastPathIds))
        {
            this.View.ShowMessage(
                ResManager.LoadKDString("表体子项明细分录都不是其他物料展开的子项，无需获取父项物料", "015078000027150", SubSystemType.PRD));
            return;
        }

        // 根据路径获取bom id，循环判断是否物料相同，相同则保存会用料清单
        var dicTopPathData = new Dictionary<long, IGrouping<long,DynamicObject>>();
        // Each id list is deduplicated and sent to the BOM data helper; rows are grouped by BOM
        // entry id so a path id can be looked up directly, and an id with no rows is simply absent
        // from the map.
        var firstBomDatas = PPBOGaldeRoHelper.GetBomDatas(this.Context,
            firstPathIds.Distinct().ToList());
        if (!ListUtils.IsEmpty(firstBomDatas))
        {
            dicTopPathData = firstBomDatas.GroupBy(g => g.GetDynamicValue<long>("BOMENTRYID")).ToDictionary(d => d.Key);
        }

        var dicPpPathData = new Dictionary<long, IGrouping<long,DynamicObject>>();
        var lastBomDatas = PPBOGaldeRoHelper.GetBomDatas(this.Context,
            lastPathIds.Distinct().ToList());
        if (!ListUtils.IsEmpty(lastBomDatas))
        {
            dicPpPathData = lastBomDatas.GroupBy(g => g.GetDynamicValue<long>("BOMENTRYID")).ToDictionary(d => d.Key);
        }

        // 处理数据包
        List<DynamicObject> preHandleObjs = new List<DynamicObject>();
        foreach (var dataObject in ppbomDatas)
        {
            // isAddData marks a bill as changed once any of its entries gets a top or parent
            // material, so only changed bills are saved.
            var isAddData = false;
            var ppbomEntity = dataObject.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
            var bomPlusEntry = ppbomEntity.Where(w => w.GetDynamicValue<long>("BOMEntryID") != 0).ToList();

            foreach (var bomDataObject in bomPlusEntry)
            {
                var firstPathId = bomDataObject.GetDynamicValue<string>("PathEntryID");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(firstPathId))
                {
                    var pathIdLst = firstPathId.Split(',').ToList();
                    if (pathIdLst.Count() != 1)
                    {
                        long firstId = Convert.ToInt64(pathIdLst[0]);
                        // The top material comes from the first BOM row for the path's first id
                        // and the parent material from the first row for the second-to-last id.
                        // Each is set on its own, so an entry can get one without the other.
                        if (dicTopPathData.TryGetValue(firstId, out var topData))
                        {
                            isAddData = true;
                            // 处理为父项物料
                            long fristMtrlId = topData.FirstOrDefault().GetDynamicValue<long>("MTRLID");
                            bomDataObject.SetDynamicObjectItemValue("TOPMATERIALID_Id", fristMtrlId);
                        }
                    
                        // 获取是展开的子项物料，则存在父项id，直接取父项id，不存在则取父项bom的状态
                        var pathIdCount = pathIdLst.Count;
                        var lastId = Convert.ToInt64(pathIdLst[pathIdCount - 2]);
                        if (dicPpPathData.TryGetValue(lastId, out var ppData))
                        {
                            isAddData = true;
                            // 处理为父项物料
                            long lastMtrlId = ppData.FirstOrDefault().GetDynamicValue<long>("MTRLID");
                            bomDataObject.SetDynamicObjectItemValue("PARENTMATERIALID_Id", lastMtrlId);
                        }
                    }
                }
            }
            
            if (isAddData)
            {
                preHandleObjs.Add(dataObject);
            }
        }
        
        // 保存
        if (!ListUtils.IsEmpty(preHandleObjs))
        {
            // All changed bills are saved together in one call.
            BusinessDataServiceHelper.Save(this.Context, preHandleObjs.ToArray());
        }

        // The success message is shown even when no path id matched any BOM row and nothing was
        // saved.
        this.View.ShowMessage(
            ResManager.LoadKDString("获取父项物料成功", "015078000028461", SubSystemType.PRD));
    }

    /// <summary>
    /// 重算在制材料数量
    /// </summary>
    /// <param name="e"></param>
    private void RecomputeQty(BarItemClickEventArgs e)
    {
        // Runs only after both confirmations; an empty selection sets Cancel on the click args and
        // stops.
        long primayKey = 0;
        if (this.ListView.CurrentSelectedRowInfo == null ||
            !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out primayKey) || primayKey <= 0)
        {
            this.View.ShowErrMessage(
                ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015078000013547", SubSystemType.PRD));
            e.Cancel = true;
            return;
        }

        var ppbomIds = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => Convert.ToInt64(s)).ToList();
        IOperationResult operationResult = new OperationResult();
        // 异步执行后台服务
        var proxy = new TaskProxyItem();
        // The option object carries the bill ids, the task id as computerId and the task-progress
        // flag; the server method RecomputePPBOMQty receives it together with a new operation
        // result.
        var reComputeOption = new RecomputeQtyOption();
        reComputeOption.ppbomIds = ppbomIds;
        reComputeOption.computerId = proxy.TaskId;
        reComputeOption.isTaskProgressItem = true;
        proxy.Parameters = new List<object> { this.Context, reComputeOption, operationResult }.ToArray();
        proxy.ClassName = "IxbeNo.MFG.PRD.App.Core.PPBOGaldeRo,IxbeNo.MFG.PRD.App.Core";
        proxy.MethodName = "RecomputePPBOMQty";
        proxy.ProgressQueryInterval = 1;
        proxy.Title = ResManager.LoadKDString("生产用料清单重算在制材料数量", "015078000028467", SubSystemType.PRD);

        // When the task ends, the callback does nothing if the view is gone and otherwise calls
        // the DoEmptyFunction hook; the list itself is not refreshed here.
        FormUtils.ShowLoadingForm(this.View, proxy, null, true, op =>
        {
            if (this.View == null)
            {
                return;
            }
            this.DoEmptyFunction();
        });
    }

    /// <summary>
    /// 如果不重写，则默认空函数
    /// </summary>
    protected virtual void DoEmptyFunction()
    {
    }

    /// <summary>
    /// 替代消耗调整
    /// </summary>
    private void TdConsume(BarItemClickEventArgs e)
    {
        // Reached only after the view-only check in BarItemClick; an empty selection cancels the
        // click and stops.
        long primayKey = 0;
        if (this.ListView.CurrentSelectedRowInfo == null ||
            !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out primayKey) || primayKey <= 0)
        {
            this.View.ShowErrMessage(
                "没有选择任何数据，请先选择数据！");
            e.Cancel = true;
            return;
        }

        // 根据选中的分录获取选中的行体数据
        var primaryKeys = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => (object)s).Distinct();
        // Only the order entry id and order type fields are loaded for the selected bills.
        var ppbomDatas = BusinessDataServiceHelper.Load(
            this.Context,
            primaryKeys.ToArray(),
            this.View.Model.BillBusinessInfo.GetSubBusinessInfo(new List<string>{ "FMOEntryID","FMOType" }).GetDynamicObjectType()).ToList();
        // 当前生产任务单数据包
        var moEntryInfo = new Dictionary<long, string>();
        
        // Builds a map from order entry id to order type id; when several bills point to the same
        // order entry, the first bill's type is kept. For example, bills with (500, T1), (500, T2)
        // and (501, T1) give {500: T1, 501: T1}.
        foreach (var dynamicObject in ppbomDatas)
        {
            var moEntryId = dynamicObject.GetDynamicValue<long>("MOEntryID");
            var moTypeId = dynamicObject.GetDynamicValue<string>("MOType_Id");
            
            // 生产任务单id
            if (!moEntryInfo.Keys.Contains(moEntryId))
            {
                moEntryInfo.Add(moEntryId, moTypeId);
            }
        }

        // The helper is called once with the whole map, then a success message is shown and the
        // list refreshed; with no bills loaded nothing is called and no message appears.
        if (!ListUtils.IsEmpty(moEntryInfo))
        {
            MFGServiceHelper.UpdateConsumeAndNoInStockQty(this.Context, moEntryInfo);
            this.View.ShowMessage("替代消耗调整成功");
            this.View.Refresh();            
        }
    }
}
}
