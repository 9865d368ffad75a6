/*
 * Backs the MRP run-log form. It guards the delete and maintenance toolbar actions, colors and
 * focuses the log detail rows, and turns a double-click on a detail cell into a drill-down list of
 * the bills that the logged calculation touched. OnInitialize fills a dictionary that maps each
 * row's detail-class code to one EntityClick_* handler, and EntityRowDoubleClick dispatches
 * through it. Handlers with a body start by calling GetMrpBill, which loads the calculation bill
 * matching the log's FNumber once and caches it until OnLoad clears it. They then gather relation
 * ids from that bill's lists, or from a query, and pass them as a table-valued SQL parameter to a
 * ShowFormList overload, which opens the list after a permission check that one overload lets
 * callers skip. Three maintenance actions run through FormUtils.ShowLoadingForm, which is given a
 * server class and method name.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
	/// 3.2. 运算日志插件
	/// </summary>
	[Description("运算日志插件")]
    public class MrpLogEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// 运算日志查看权限项
        /// </summary>
        private const string PermItemId_MrpLog = "6e44119a58cb4a8e86f6c385e14a17ad";

        /// <summary>
        /// Calculation bill for the log on screen. GetMrpBill fills it lazily and OnLoad resets it
        /// to null. While it holds a value, GetMrpBill returns at once, so all drill-down handlers
        /// share one load per form load.
        /// </summary>
        MrpCalcBillView _mrpBillData = null;

        /// <summary>
        /// 运算业务对象
        /// </summary>
        Kingdee.BOS.Core.Metadata.BusinessInfo _mrpCalBillSubBusinessInfo = null;
        /// <summary>
        /// Built once per plugin instance and then returned from the cache without reading metadata
        /// again. It loads the PLN_MRPCALCBILL form metadata and keeps only the field keys listed
        /// below. GetMrpBill uses the result both for the dynamic object type and as the query's
        /// business info.
        /// </summary>
        private Kingdee.BOS.Core.Metadata.BusinessInfo MrpCalBillSubBusinessInfo
        {
            get
            {
                if (null != _mrpCalBillSubBusinessInfo)
                {
                    return _mrpCalBillSubBusinessInfo;
                }
                // The metadata load goes through the view's context, so it uses the same user and
                // data center as the rest of this form.
                FormMetadata metaData = MetaDataServiceHelper.Load(this.View.Context, "PLN_MRPCALCBILL", true) as FormMetadata;
                // GetSubBusinessInfo restricts the metadata to these keys. Adding or removing a
                // key changes which fields the loaded bill objects carry, and with it what the
                // drill-down handlers can read from _mrpBillData.
                List<string> keyList = new List<string>();
                keyList.Add("FID");
                keyList.Add("FBillNo");
                keyList.Add("FPlanSchemaId");
                keyList.Add("FRelationFormId");
                keyList.Add("FRelationInterId");
                keyList.Add("FRelationEntryId");
                keyList.Add("FDRelationFormId");
                keyList.Add("FDRelationInterId");
                keyList.Add("FDRelationEntryId");
                keyList.Add("FDDataSource");
                keyList.Add("FSRelationFormId");
                keyList.Add("FSRelationInterId");
                keyList.Add("FSRelationEntryId");
                keyList.Add("FSDataSource");
                keyList.Add("FPlanAreaId");
                _mrpCalBillSubBusinessInfo = metaData.BusinessInfo.GetSubBusinessInfo(keyList);
                return _mrpCalBillSubBusinessInfo;
            }
        }

        private void GetMrpBill()
        {
            // Returns early when a bill is already cached, so repeated double-clicks on detail
            // rows reuse one load. OnLoad clears the cache so that a reloaded log reads again.
            if (!ObjectUtils.IsNullOrEmpty(_mrpBillData))
            {
                return;
            }
            string strFilter = String.Empty;
            // Filters on bill number equal to the log's FNumber, with quotes doubled by
            // EscapeSqlValue. FNumber MRP'01 gives (FBillNo ='MRP''01'). A null FNumber formats as
            // an empty string, which gives (FBillNo ='').
            strFilter = string.Format(" ({0} ='{1}')",
                "FBillNo",
                EscapeSqlValue(this.View.Model.GetValue<string>("FNumber")));
            // The reduced business info supplies both the object type and the query schema for
            // this cached load.
            DynamicObject[] dyobj = BusinessDataServiceHelper.LoadFromCache(
                this.View.Context, MrpCalBillSubBusinessInfo.GetDynamicObjectType(),
                new QueryBuilderParemeter()
                {
                    BusinessInfo = MrpCalBillSubBusinessInfo,
                    FilterClauseWihtKey = strFilter
                });
            // When no bill matches, _mrpBillData stays null and every handler that checks it
            // returns without opening anything. When several bills match, only the first is kept.
            if (!ObjectUtils.IsNullOrEmpty(dyobj))
            {
                _mrpBillData = (MrpCalcBillView)dyobj.FirstOrDefault();
            }
        }

        /// <summary>
        /// 过滤条件;
        /// </summary>
        private string MasterDataFilter { get; set; }

        public override void OnInitialize(InitializeEventArgs e)
        {
            // The base initialization runs first. The double-click handlers are then registered
            // once, before any row can be clicked, so EntityRowDoubleClick always finds the table
            // filled.
            base.OnInitialize(e);
            AddEntityClickEventsHandler();
        }

        /// <summary>
		/// 打开界面前事件
		/// </summary>
		/// <param name="e"></param>
		public override void OnLoad(EventArgs e)
        {
            // After the base load, the cached bill is cleared so the next drill-down reloads it
            // for the FNumber of the record now shown, not for a record loaded earlier into the
            // same view.
            base.OnLoad(e);
            //作废数据;
            _mrpBillData = null;

            object objMasterDataFilter;
            // Reads BD_MasterDataFilter from the open parameters. ShowFilter and ShowList pass the
            // same key on, and the batch-delete list uses the value as its filter. When the key is
            // absent, MasterDataFilter keeps the value it already had, which is null on the first
            // load.
            Dictionary<string, object> customParams = this.View.OpenParameter.GetCustomParameters();
            if (!ListUtils.IsEmpty(customParams) && customParams.TryGetValue("BD_MasterDataFilter", out objMasterDataFilter))
            {
                // 获取过滤条件
                this.MasterDataFilter = Convert.ToString(objMasterDataFilter);
            }
        }

        /// <summary>
        /// 3.2.1. 工具栏按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Base handling runs first, then each toolbar key below is handled on its own. Keys
            // not listed here have no effect in this method.
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                // Two guards run before a delete goes ahead. First, when IsViewOnlyUser returns
                // true the handler returns. Second, the log whose FID equals the id from
                // GetLastestMrpLogId is refused with e.Cancel and an error message. Only when both
                // pass does the switch break and let the delete continue.
                case "tbDelete":
                    // 非管理员组织内用户进入单据后不允许删除单据
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    {
                        // 最新一次的MRP日志,不允许删除;
                        long lastMrpLogId = MRPLogServiceHelper.GetLastestMrpLogId(Context);
                        // Example: if the newest log id is 1005 and this log's FID is 1005, the
                        // delete is cancelled. For FID 1004 it proceeds.
                        if (lastMrpLogId == this.View.Model.GetValue<long>("FID"))
                        {
                            e.Cancel = true;
                            this.View.ShowErrMessage(ResManager.LoadKDString("最新一次MRP日志不允许删除。", "015098000003279", SubSystemType.MFG));
                            return;
                        }
                    }
                    break;
                // Query-only licence users are refused with a message that names them, and the
                // click is cancelled. Other users get the schedule settings form.
                case "tbScheduleDelete":
                    // 仅查询用户不允许执行删除操作
                    if (MFGCommonUtil.IsOnlyQueryUser(Context))
                    {
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “调度删除” 操作，请联系系统管理员！", "015098000016592", SubSystemType.MFG), Context.UserName));
                        e.Cancel = true;
                        return;
                    }

                    // 进入打开调度删除设置表单；
                    var param = new DynamicFormShowParameter();
                    // The three custom parameters give the schedule form a caption, an empty
                    // description and the assembly-qualified name of the background class for the
                    // job. This handler itself only opens the settings form and deletes nothing.
                    param.FormId = "MFG_PLNScheduleParam";
                    param.ParentPageId = this.View.PageId;
                    param.CustomParams.Add("MFG_ScheduleParams_Name", ResManager.LoadKDString("计划运算日志数据清理", "015098000025379", SubSystemType.MFG));
                    param.CustomParams.Add("MFG_ScheduleParams_Description", string.Empty);
                    param.CustomParams.Add("MFG_ScheduleParams_PluginClass", "IxbeNo.MFG.PLN.App.Core.BacksageSchedule.MrpLogBatchDelSchedule,IxbeNo.MFG.PLN.App.Core");
                    this.View.ShowForm(param);
                    break;
                // Follows the same query-only refusal as the other maintenance keys. Then it asks
                // for confirmation before any conflict data is touched.
                case "tbClearConflict":
                    // 仅查询用户不允许执行清除冲突操作
                    if (MFGCommonUtil.IsOnlyQueryUser(Context))
                    {
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “清除冲突” 操作，请联系系统管理员！", "015098000016593", SubSystemType.MFG), Context.UserName));
                        e.Cancel = true;
                        return;
                    }

                    string barItemName = ResManager.LoadKDString("清除冲突", "015098000012560", SubSystemType.MFG);
                    // The caption, form id, subsystem id and context are read before the dialog
                    // and captured by the callback. The callback runs later, when the user
                    // answers, and writes them to the system operation log.
                    string fromName = this.View.BillBusinessInfo.GetForm().Id;
                    string subsysId = this.View.BillBusinessInfo.GetForm().SubsysId;
                    Context ctx = this.View.Context;
                    // Nothing happens on No. On Yes, ClearConflict starts the server call and the
                    // log entry is written straight after, in the same branch.
                    this.View.ShowMessage(ResManager.LoadKDString("请先确认当前无正在运行的计划运算,是否继续此操作?", "015098000003389", SubSystemType.MFG), MessageBoxOptions.YesNo, (r) =>
                    {
                        if (r == MessageBoxResult.Yes)
                        {
                            this.ClearConflict();
                            // The logged result is built here with SuccessStatus true and a fixed
                            // message, independent of what ClearConflict's loading form later
                            // reports.
                            OperateResultCollection returnParameters = new OperateResultCollection();
                            string strMessage = ResManager.LoadKDString("己执行MRP运算清除冲突功能!", "015098000012561", SubSystemType.MFG);
                            OperateResult oprResult = new OperateResult() { Message = strMessage, SuccessStatus = true };
                            returnParameters.Add(oprResult);
                            MFGCommonUtil.WriteSystemOperateLog(ctx, subsysId, fromName, barItemName, returnParameters);
                        }
                    });
                    break;
                // After the query-only check, the batch list opens filtered by the current
                // MasterDataFilter, the same value that ShowList applies to the log list.
                case "tbBatchDelete":
                    // 仅查询用户不允许执行批量删除操作
                    if (MFGCommonUtil.IsOnlyQueryUser(Context))
                    {
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “批量删除” 操作，请联系系统管理员！", "015098000016594", SubSystemType.MFG), Context.UserName));
                        e.Cancel = true;
                        return;
                    }

                    ShowLogList("PLN_MRPLOG", MasterDataFilter);
                    break;
                case "tbClose":
                    // Closes the parent view only when it was opened with the
                    // MFG_TreeDFormTemplate user parameter key, compared ignoring case. With no
                    // parent, or with another key, the button does nothing here.
                    var dynamicView = this.View.ParentFormView;
                    if (dynamicView != null && StringUtils.EqualsIgnoreCase(dynamicView.UserParameterKey, "MFG_TreeDFormTemplate"))
                    {
                        dynamicView.Close();
                    }
                    break;
                case "tbDelMtrlDSData":
                    {
                        // 物料供需删除;
                        string computeNo = MFGBillUtil.GetValue<string>(this.View.Model as IDynamicFormModel, "FNumber");
                        this.View.ShowMessage(ResManager.LoadKDString("请确认是否删除本次运算对应的物料供需数据？", "015098000038114", SubSystemType.MFG),
                         MessageBoxOptions.YesNo, (result) =>
                         {
                             if (result == MessageBoxResult.Yes)
                             {
                                 string computeId = MFGBillUtil.GetValue<string>(this.Model, "FComputeId");
                                 // On Yes, deletes the supply and demand data for this compute id
                                 // through the service helper, then confirms with the compute
                                 // number. No does nothing.
                                 MtrlDSDataSumCalcServiceHelper.DeleteMtrlDSDataByComputeId(this.Context, computeId);

                                 string strMessage = string.Format(ResManager.LoadKDString("运算编码为“{0}”对应的物料供需数据，删除成功！", "015098000038115", SubSystemType.MFG), computeNo);
                                 this.View.ShowMessage(strMessage, MessageBoxType.Notice);
                             }
                         });
                    }
                    break;
                // Query-only users are refused here. Others go on to ClearOutCtrlData, which asks
                // its own confirmation.
                case "tbClearOutCtrlData":
                    // 仅查询用户不允许执行清除残存操作
                    if (MFGCommonUtil.IsOnlyQueryUser(Context))
                    {
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “清除残存” 操作，请联系系统管理员！", "015098000016595", SubSystemType.MFG), Context.UserName));
                        e.Cancel = true;
                        return;
                    }

                    this.ClearOutCtrlData();
                    break;
                // Opens the filter form, and the current filter travels with it.
                case "tbBillFilter":
                    ShowFilter();
                    break;
                // Opens the run-log list in a new tab with the current filter.
                case "tbShowList":
                    ShowList();
                    break;
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Reacts after an operation finishes. SumDSDetail starts the summary job. Delete
            // raises the parent's tbRefresh custom event, when a parent view exists; without a
            // parent, the delete finishes with no refresh call.
            switch (e.Operation.Operation)
            {
                case "SumDSDetail":
                    {
                        CallSumDSDetail();
                        break;
                    }
                case "Delete":
                    {
                        var formView = this.View.ParentFormView;
                        if (formView != null)
                        {
                            (formView as IDynamicFormViewService).CustomEvents("tbRefresh", "AfterBarItemClick", "tbRefresh");
                        }
                        break;
                    }
            }
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // The operation code is upper-cased so that any casing of Delete reaches the same
            // case. For a delete, the view-only check runs with this operation's event args.
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "DELETE":
                    {
                        // 非管理员组织内用户进入单据后不允许删除单据
                        MFGBillUtil.IsViewOnlyUser(this.View, e);
                        break;
                    }
            }
        }

        /// <summary>
        /// 3.2.4. 绑定完成后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Walks each FLogEntity row once. Each row index is queued for the FDetail fore color,
            // and the row's FLogGroup value is copied into FText. The color is then applied in one
            // SetCellsForecolor call. For example, 3 rows give the pairs (0,#0000FF), (1,#0000FF)
            // and (2,#0000FF).
            var row = this.View.Model.GetEntryRowCount("FLogEntity");
            var rows = new List<KeyValuePair<int, string>>();
            for (int indexRow = 0; indexRow < row; indexRow++)
            {
                rows.Add(new KeyValuePair<int, string>(indexRow, "#0000FF"));
                this.View.Model.SetValue("FText", this.View.Model.GetValue("FLogGroup", indexRow).ToString(), indexRow);
            }
            // Coloring is done after the loop so the grid is updated once for all rows rather than
            // once per row.
            this.View.GetControl<EntryGrid>("FLogEntity").SetCellsForecolor("FDetail", rows);

            // ShowErrorDetail is an optional open parameter. Only a value that converts to the
            // text true, in any case, turns on the jump to the error row.
            object showErrorDetailObj = this.View.OpenParameter.GetCustomParameter("ShowErrorDetail");
            if (showErrorDetailObj != null && StringUtils.EqualsIgnoreCase("true", showErrorDetailObj.ConvertTo<string>(null)))
            {
                DynamicObjectCollection entryData = this.View.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FLogEntity"));
                // Rows with LogClass "1" are collected and the focus goes to the last one. With
                // classes 0, 1, 0, 1 in rows 0 to 3, rows 1 and 3 match and row 3 gets the focus.
                // The FTab control then switches to its second page (index 1). With no matching
                // row, nothing changes.
                var logList = entryData.Where(g => g.GetDynamicValue<string>("LogClass", null) == "1");
                if (!ListUtils.IsEmpty(logList))
                {
                    var focusRow = entryData.IndexOf(logList.Last());
                    this.View.SetEntityFocusRow("FLogEntity", focusRow);
                    this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.TabControl>("FTab").SelectedIndex = 1;
                }
            }
        }
        /// <summary>
        /// 3.2.25. 表格行双击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // Only double-clicks in the FDetail column count, compared case-insensitively by
            // upper-casing both names. The row's FLogDetailClass code selects the handler from
            // _entityRowClickEventHandler. The handler runs only when FIsSuperLink is true for
            // that row; an unknown code or a false flag leaves the click without effect.
            if (e.ColKey.ToUpper() == "FDetail".ToUpper())
            {
                Action<EntityRowClickEventArgs> action = null;
                string strActionKey = this.View.Model.GetValue<string>("FLogDetailClass", e.Row);
                bool isShowSuperLink = this.View.Model.GetValue<bool>("FIsSuperLink", e.Row);

                if (_entityRowClickEventHandler.TryGetValue(strActionKey, out action) && action != null)
                {
                    if (isShowSuperLink)
                    {
                        action(e);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a one-character detail-class code to its drill-down handler. Codes are
        /// case-sensitive, so o and O, or p and P, reach different handlers.
        /// AddEntityClickEventsHandler fills it from OnInitialize. Each AddOrUpdate passes an
        /// update function that returns the existing value, so registering a code a second time
        /// keeps the first handler.
        /// </summary>
        ConcurrentDictionary<string, Action<EntityRowClickEventArgs>> _entityRowClickEventHandler = new ConcurrentDictionary<string, Action<EntityRowClickEventArgs>>();

        /// <summary>
        /// 添加行单击的事件-超级链接各功能点
        /// </summary>
        private void AddEntityClickEventsHandler()
        {
            //基础资料检查-BOM完整性检查
            _entityRowClickEventHandler.AddOrUpdate("Q",
                EntityClick_ShowBOMInterCheck,
                (key, instance) => { return instance; });

            //基础资料检查-重复的计划区间界面
            _entityRowClickEventHandler.AddOrUpdate("o",
                EntityClick_ShowPlanArea,
                 (key, instance) => { return instance; });

            //需求运算-销售订单
            _entityRowClickEventHandler.AddOrUpdate("A",
                  EntityClick_ShowCalcIndSoInfo,
                (key, instance) => { return instance; });

            //需求运算-仿真需求
            _entityRowClickEventHandler.AddOrUpdate("z",
                EntityClick_ShowCalcIndSimInfo,
                 (key, instance) => { return instance; });

            //需求运算-计划订单需求预测
            _entityRowClickEventHandler.AddOrUpdate("B",
                    EntityClick_ShowCalcIndFoInfo,
                 (key, instance) => { return instance; });

            //需求运算-生成订单
            _entityRowClickEventHandler.AddOrUpdate("C",
                    EntityClick_ShowCalcIndMoInfo,
                 (key, instance) => { return instance; });

            //需求运算-物料清单
            _entityRowClickEventHandler.AddOrUpdate("D",
                    EntityClick_ShowCalcDemPPBomInfo,
                 (key, instance) => { return instance; });

            //需求运算-委外加工单
            _entityRowClickEventHandler.AddOrUpdate("E",
                    EntityClick_ShowCalcDemSubPPBomInfo,
                 (key, instance) => { return instance; });

            //需求运算-计划订单
            _entityRowClickEventHandler.AddOrUpdate("F",
                    EntityClick_ShowCalcDemPL,
                 (key, instance) => { return instance; });

            //需求运算-需求订单	
            _entityRowClickEventHandler.AddOrUpdate("G",
                    EntityClick_ShowCalcDemRO,
                 (key, instance) => { return instance; });

            //需求运算-生产任务单-生产用料明细
            _entityRowClickEventHandler.AddOrUpdate("H",
                    EntityClick_ShowCalcDemPrdFM,
                 (key, instance) => { return instance; });

            //需求运算-委外加工单-委外用料明细
            _entityRowClickEventHandler.AddOrUpdate("I",
                    EntityClick_ShowCalcDemSubFM,
                 (key, instance) => { return instance; });

            //需求运算-生产任务单-生产退料明细
            _entityRowClickEventHandler.AddOrUpdate("J",
                    EntityClick_ShowCalcDemPrdRM,
                 (key, instance) => { return instance; });

            //需求运算-委外加工单-委外退料明细
            _entityRowClickEventHandler.AddOrUpdate("K",
                    EntityClick_ShowCalcDemSubRM,
                 (key, instance) => { return instance; });

            //需求运算-杂项出库单
            _entityRowClickEventHandler.AddOrUpdate("L",
                    EntityClick_ShowCalcDemOOS,
                 (key, instance) => { return instance; });

            //需求运算-库存（安全库存）
            _entityRowClickEventHandler.AddOrUpdate("M",
                    EntityClick_ShowCalcDemSafeStock,
                 (key, instance) => { return instance; });

            //需求运算-库存（负库存）
            _entityRowClickEventHandler.AddOrUpdate("N",
                    EntityClick_ShowCalcDemMinusStock,
                 (key, instance) => { return instance; });

            //需求运算-直接调拨单
            _entityRowClickEventHandler.AddOrUpdate("O",
                    EntityClick_ShowCalcDemTD,
                 (key, instance) => { return instance; });

            //需求运算-调拨出库单
            _entityRowClickEventHandler.AddOrUpdate("P",
                    EntityClick_ShowCalcDemTO,
                 (key, instance) => { return instance; });

            //需求运算-拆卸残料
            _entityRowClickEventHandler.AddOrUpdate("p",
                    EntityClick_ShowCalcDemREMPPBOM,
                 (key, instance) => { return instance; });

            //需求运算-调拨申请单
            _entityRowClickEventHandler.AddOrUpdate("v",
                    EntityClick_ShowCalcDemTFA,
                 (key, instance) => { return instance; });

            //需求运算-出库申请单
            _entityRowClickEventHandler.AddOrUpdate("w",
                    EntityClick_ShowCalcDemOSA,
                 (key, instance) => { return instance; });

            //需求运算-设备消耗单
            _entityRowClickEventHandler.AddOrUpdate("x",
                    EntityClick_ShowCalcDemECS,
                 (key, instance) => { return instance; });


            //供给运算-库存
            _entityRowClickEventHandler.AddOrUpdate("a",
                    EntityClick_ShowCalcSupplyInv,
                 (key, instance) => { return instance; });

            //供给运算-生成订单
            _entityRowClickEventHandler.AddOrUpdate("b",
                    EntityClick_ShowCalcSupplyMO,
                 (key, instance) => { return instance; });

            //供给运算-委外加工单
            _entityRowClickEventHandler.AddOrUpdate("c",
                    EntityClick_ShowCalcSupplySubcon,
                 (key, instance) => { return instance; });

            //供给运算-采购订单
            _entityRowClickEventHandler.AddOrUpdate("d",
                    EntityClick_ShowCalcSupplyPO,
                 (key, instance) => { return instance; });

            //供给运算-请购单
            _entityRowClickEventHandler.AddOrUpdate("e",
                    EntityClick_ShowCalcSupplyPR,
                 (key, instance) => { return instance; });

            //供给运算-其他入库单
            _entityRowClickEventHandler.AddOrUpdate("f",
                    EntityClick_ShowSupplyOIS,
                 (key, instance) => { return instance; });

            //供给运算-计划订单供给-订单
            _entityRowClickEventHandler.AddOrUpdate("g",
                    EntityClick_ShowCalcSupplyPL,
                 (key, instance) => { return instance; });

            //供给运算-计划订单供给-需求订单
            _entityRowClickEventHandler.AddOrUpdate("h",
                    EntityClick_ShowCalcSupplyRO,
                 (key, instance) => { return instance; });

            //供给运算-计划订单供给-生成订单
            _entityRowClickEventHandler.AddOrUpdate("i",
                    EntityClick_ShowCalcSupplyPLBOM,
                 (key, instance) => { return instance; });

            //供给运算-计划订单供给-担保订单
            _entityRowClickEventHandler.AddOrUpdate("j",
                    EntityClick_ShowCalcSupplyPLCOBY,
                 (key, instance) => { return instance; });

            //供给运算-生产任务单
            _entityRowClickEventHandler.AddOrUpdate("k",
                    EntityClick_ShowCalcSupplyPPBOM,
                 (key, instance) => { return instance; });

            //供给运算-委外加工单
            _entityRowClickEventHandler.AddOrUpdate("l",
                    EntityClick_ShowCalcSupplySubPPBOM,
                 (key, instance) => { return instance; });

            //供给运算-直接调拨单
            _entityRowClickEventHandler.AddOrUpdate("m",
                    EntityClick_ShowCalcSupplyTD,
                 (key, instance) => { return instance; });

            //供给运算-调拨入库单
            _entityRowClickEventHandler.AddOrUpdate("n",
                    EntityClick_ShowCalcSupplyTI,
                 (key, instance) => { return instance; });

            //供给运算-独立需求计划单
            _entityRowClickEventHandler.AddOrUpdate("q",
                    EntityClick_ShowCalcSupplyINDRP,
                 (key, instance) => { return instance; });

            //供给运算-流水计划单
            _entityRowClickEventHandler.AddOrUpdate("r",
                    EntityClick_ShowCalcSupplyMIXFP,
                 (key, instance) => { return instance; });
            //供给运算-流水日计划单
            _entityRowClickEventHandler.AddOrUpdate("t",
                    EntityClick_ShowCalcSupplyPRDSUBDAYP,
                 (key, instance) => { return instance; });

            //影响明细-计划订单计划界面
            _entityRowClickEventHandler.AddOrUpdate("U",
                    EntityClick_ShowGerneratePlInfo,
                 (key, instance) => { return instance; });

            //影响明细-删除计划订单明细
            _entityRowClickEventHandler.AddOrUpdate("2",
                   EntityClick_ShowDeletePlInfo,
                 (key, instance) => { return instance; });

            //影响明细-删除需求订单明细
            _entityRowClickEventHandler.AddOrUpdate("3",
                    EntityClick_ShowDeleteROInfo,
                 (key, instance) => { return instance; });

            //影响明细-MTO/库存转换界面
            _entityRowClickEventHandler.AddOrUpdate("1",
                     EntityClick_ShowMtoInvConvertInfo,
                 (key, instance) => { return instance; });

            //影响明细-自动下达请购单
            _entityRowClickEventHandler.AddOrUpdate("V",
                    EntityClick_ShowReleasePrInfo,
                 (key, instance) => { return instance; });

            //影响明细-自动下达补料申请明细
            _entityRowClickEventHandler.AddOrUpdate("W",
                    EntityClick_ShowReleaseReProductMoInfo,
                 (key, instance) => { return instance; });

            //影响明细-自动下达生产任务单
            _entityRowClickEventHandler.AddOrUpdate("X",
                    EntityClick_ShowCalcReleaseMoInfo,
                 (key, instance) => { return instance; });

            //影响明细-未下达的计划订单
            _entityRowClickEventHandler.AddOrUpdate("Y",
                    EntityClick_ShowUnReleasePlInfo,
                 (key, instance) => { return instance; });

            //影响明细-生成的需求订单
            _entityRowClickEventHandler.AddOrUpdate("y",
                    EntityClick_ShowGernerateRO,
                 (key, instance) => { return instance; });
        }

        /// <summary>
        /// 清除物料冲突;
        /// </summary>
        private void ClearConflict()
        {
            //清除冲突;
            var parameter = new TaskProxyItem();
            // Packs the arguments for the server call. The TaskId of the new TaskProxyItem is also
            // stored in the option. Parameters is set to the array [Context, option] in that
            // order, and the class name ClearMrpCalcConflict's type plus the method name travel in
            // the same item to ShowLoadingForm.
            List<object> returnParameters = new List<object>();
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("TaskId", parameter.TaskId);
            returnParameters.Add(this.Context);
            returnParameters.Add(option);
            parameter.Parameters = returnParameters.ToArray();
            parameter.ClassName = "IxbeNo.MFG.PLN.App.Core.MrpLogToDbService,IxbeNo.MFG.PLN.App.Core";
            parameter.MethodName = "ClearMrpCalcConflict";
            // The callback shows the success message only when action.IsSuccess is true. A run
            // that does not succeed shows nothing from here.
            FormUtils.ShowLoadingForm(this.View, parameter, null, false, (action) =>
            {
                if (action.IsSuccess)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("清理成功！", "015098000021921", SubSystemType.MFG));
                }
            });
        }

        #region MRP日志列表
        /// <summary>
        /// 展示计划日志批量列表界面
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="filter"></param>
        private void ShowLogList(string formId, string filter)
        {
            // Opens the given list modally at 800 by 600 with multi-select on and filtered by the
            // caller's filter. The approved-only, used-only and organization isolation switches
            // are off. The permission item is the same log permission item used for every list
            // this plugin opens.
            ListShowParameter param = new ListShowParameter();
            param.IsLookUp = false;
            param.ListFilterParameter.Filter = filter;
            param.FormId = formId;
            param.Height = 600;
            param.Width = 800;
            param.PermissionItemId = PermItemId_MrpLog;
            param.IsShowApproved = false;
            param.IsShowUsed = false;
            param.IsIsolationOrg = false;
            param.ListType = 1;
            param.OpenStyle.ShowType = ShowType.Modal;
            param.ParentPageId = this.View.PageId;
            param.MultiSelect = true;
            param.SyncCallBackAction = true;

            // 列表关闭后通知父界面刷新
            this.View.ShowForm(param, (FormResult formResult) =>
            {
                // When the modal list closes, the parent view, if any, receives the custom event
                // tbBatchDelete / AfterBarItemClick / tbDelete. Without a parent, closing does
                // nothing further.
                var parentView = this.View.ParentFormView as IDynamicFormViewService;
                if (parentView != null)
                {
                    parentView.CustomEvents(
                        "tbBatchDelete",
                        "AfterBarItemClick",
                        "tbDelete");
                }
            });
        }
        #endregion

        #region 计划列表插件
        /// <summary>
        /// 汇总供需明细-菜单项的操作
        /// </summary>
        private void CallSumDSDetail()
        {
            // Uses the same packing as ClearConflict and adds ComputeId, taken from this log's
            // FComputeId, next to TaskId in the option. The server class is
            // MtrlDSDataSumCalcService and the method is Execute.
            var parameter = new TaskProxyItem();
            List<object> returnParameters = new List<object>();
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("ComputeId", this.Model.GetValue<string>("FComputeId"));
            option.SetVariableValue("TaskId", parameter.TaskId);
            returnParameters.Add(this.Context);
            returnParameters.Add(option);
            parameter.Parameters = returnParameters.ToArray();
            parameter.ClassName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalcService,IxbeNo.MFG.PLN.App.Core";
            parameter.MethodName = "Execute";
            // Unlike ClearConflict, both outcomes produce a message here: one for success and one
            // for failure of the summary.
            FormUtils.ShowLoadingForm(this.View, parameter, null, false, (action) =>
            {
                if (action.IsSuccess)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("汇总供需明细成功！", "015098000012526", SubSystemType.MFG));
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("汇总供需明细失败！", "015098000012527", SubSystemType.MFG));
                }
            });
        }
        #endregion

        #region 清除MRP残存数据;
        /// <summary>
        /// 清除MRP残存数据;
        /// </summary>
        private void ClearOutCtrlData()
        {
            // Asks for confirmation first. Only Yes builds the TaskProxyItem and starts
            // MrpLogService.ClearOutCtrlData through the loading form, with the same [Context,
            // option] parameter layout as ClearConflict.
            this.View.ShowMessage(ResManager.LoadKDString("本操作可能消耗较大数据库资源，请在较空闲时间操作。请确认是否清理计划运算残存数据？", "015098000038116", SubSystemType.MFG),
                    MessageBoxOptions.YesNo, (result) =>
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            var parameter = new TaskProxyItem();
                            List<object> returnParameters = new List<object>();
                            OperateOption option = OperateOption.Create();
                            option.SetVariableValue("TaskId", parameter.TaskId);
                            returnParameters.Add(this.Context);
                            returnParameters.Add(option);
                            parameter.Parameters = returnParameters.ToArray();
                            parameter.ClassName = "IxbeNo.MFG.PLN.App.Core.MrpLogService,IxbeNo.MFG.PLN.App.Core";
                            parameter.MethodName = "ClearOutCtrlData";
                            FormUtils.ShowLoadingForm(this.View, parameter, null, false, (action) =>
                            {
                            });
                        }
                    });
        }
        #endregion


        #region 运算日志过滤条件;
        /// <summary>
        /// 运算日志过滤条件;
        /// </summary>
        private void ShowFilter()
        {
            // Each open gets a fresh SequentialGuid page id, so repeated clicks open separate
            // filter pages. The current MasterDataFilter goes along under BD_MasterDataFilter, the
            // same key OnLoad reads.
            DynamicFormShowParameter pamater = new DynamicFormShowParameter();
            pamater.FormId = "PLN_MRPLOGFilter";
            pamater.PageId = SequentialGuid.NewGuid().ToString();
            pamater.ParentPageId = this.View.PageId;
            pamater.CustomParams.Add("BD_MasterDataFilter", this.MasterDataFilter);
            this.View.ShowForm(pamater);
        }
        #endregion

        #region 运算日志列表
        /// <summary>
        /// 显示运算日志列表
        /// </summary>
        private void ShowList()
        {
            // Opens the log list in a new main tab with a fresh page id. The filter is both
            // applied to the list and passed on under BD_MasterDataFilter.
            ListShowParameter param = new ListShowParameter();
            param.FormId = "PLN_MRPLOG";
            param.PermissionItemId = PermItemId_MrpLog;
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            param.PageId = SequentialGuid.NewGuid().ToString();
            param.ParentPageId = this.View.PageId;
            param.ListFilterParameter.Filter = this.MasterDataFilter;

            param.CustomParams.Add("BD_MasterDataFilter", this.MasterDataFilter);
            this.View.ShowForm(param);
        }
        #endregion

        #region 基础资料检查
        #region 【基础资料检查-BOM完整性检查】
        /// <summary>
        /// 基础资料检查-BOM完整性检查
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowBOMInterCheck(EntityRowClickEventArgs e)
        {
            // Drill-down for code Q. It needs the cached bill and returns without one. Unlike the
            // list handlers, it opens a bill-type form (PLN_MAINTAINLLC) and hands the calculation
            // bill id over through the view's Session rather than through custom parameters.
            this.GetMrpBill();
            if (null == _mrpBillData)
            {
                return;
            }

            #region//打开BOM完整性检查界面
            //获取BOM完整性检查执行信息
            string strMrpBillId = _mrpBillData.Id;

            Kingdee.BOS.Core.DynamicForm.DynamicFormShowParameter param
                = new Kingdee.BOS.Core.Bill.BillShowParameter();

            param.FormId = "PLN_MAINTAINLLC";
            param.ParentPageId = this.View.PageId;
            param.MultiSelect = false;
            param.Caption = ResManager.LoadKDString("BOM完整性检查", "015098000013661", SubSystemType.MFG);

            //使用会话数据通道传递
            if (this.View.Session.ContainsKey("BomIntegrityCheck_Mrp"))
            {
                // Each Session entry is overwritten when present and added otherwise, so
                // BomIntegrityCheck_Mrp and IsFromMrpLog hold the values from the latest click.
                this.View.Session["BomIntegrityCheck_Mrp"] = strMrpBillId;
            }
            else
            {
                this.View.Session.Add("BomIntegrityCheck_Mrp", strMrpBillId);
            }
            //新增判断用于标识来源于MRP运算日志列表
            if (this.View.Session.ContainsKey("IsFromMrpLog"))
            {
                this.View.Session["IsFromMrpLog"] = true;
            }
            else
            {
                this.View.Session.Add("IsFromMrpLog", true);
            }

            this.View.ShowForm(param);
            #endregion
        }
        #endregion

        #region 【基础资料检查-重复的计划区间】
        /// <summary>
        /// 基础资料检查-重复的计划区间界面
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowPlanArea(EntityRowClickEventArgs e)
        {
            // Drill-down for code o. It returns when the bill or its plan-area list is missing or
            // empty, so no 0 placeholder is needed here: the id array always holds at least one
            // element.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            if (ListUtils.IsEmpty(_mrpBillData.PlanAreaDataList))
                return;
            string formId = "PLN_PLANAREA";
            var lstPlanAreaId = from o in _mrpBillData.PlanAreaDataList select o.PlanAreaId_Id;

            ListShowParameter param = BuildShowParameter(formId);
            // The extra join splits @PkIds into a table aliased SP and matches its FID to each
            // list row's FPLANAREAID, so only plan areas recorded on the bill are listed.
            // Duplicates are removed first; ids 11, 11, 12 pass as 11, 12.
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FPLANAREAID"
            });
            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstPlanAreaId.Distinct().ToArray()));
            // Uses the parameter overload with its default permission check on PLN_PLANAREA.
            ShowFormList(formId, param);
        }
        #endregion
        #endregion

        #region 需求运算
        #region 【需求运算-销售订单】
        /// <summary>
        /// 需求运算-销售订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcIndSoInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code A: sales order entries that the compute list recorded under
            // SAL_SaleOrder. The form id comparison here is case-sensitive, whereas the
            // simulated-demand handler compares ignoring case.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "SAL_SaleOrder";
            var lstCompute = (from c in this._mrpBillData.ComputeDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            // Keeps list rows whose FSaleOrderEntry_FEntryId appears in the split id table;
            // formatted, the condition ends in tmp.FID = FSaleOrderEntry_FEntryId. Entry ids 501,
            // 501, 502 plus the added 0 are passed as 501, 502, 0 in an int table.
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FSaleOrderEntry");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            // Goes through the filter overload of ShowFormList, which checks view permission on
            // SAL_SaleOrder and then builds its own list parameter around this filter.
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-仿真需求】
        /// <summary>
        /// 需求运算-仿真需求
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcIndSimInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code z. It has the same shape as the sales order handler, but reads
            // PLN_SIMUMRPBILL rows and their FSimuMrpBillEntry entries, and matches the form id
            // ignoring case.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PLN_SIMUMRPBILL";
            var lstCompute = (from c in this._mrpBillData.ComputeDataList
                              where StringUtils.EqualsIgnoreCase(c.RelationFormId_Id, formId)
                              select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;

            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FSimuMrpBillEntry");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-计划订单需求预测】
        /// <summary>
        /// 需求运算-计划订单需求预测
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcIndFoInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code B: forecast entries in PLN_FORECAST taken from the compute list,
            // matched on FEntity_FEntryId.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PLN_FORECAST";
            var lstCompute = (from c in this._mrpBillData.ComputeDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-生成订单】
        /// <summary>
        /// 需求运算-生成订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcIndMoInfo(EntityRowClickEventArgs e)
        {
        }
        #endregion

        #region 【需求运算-委外加工单】
        /// <summary>
        /// 需求运算-委外加工单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemSubPPBomInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code E. Unlike the A, z and B handlers, this one and the demand
            // handlers after it read DemandDataList rather than ComputeDataList. Here the
            // SUB_PPBOM entries are matched on FEntity.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "SUB_PPBOM";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-物料清单】
        /// <summary>
        /// 需求运算-物料清单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemPPBomInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code D: PRD_PPBOM entries from the demand list, filtered through
            // FEntity_FEntryId. Supply code k opens the same form from the supply list.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;

            string formId = "PRD_PPBOM";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算计划订单】
        /// <summary>
        /// 需求运算计划订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemPL(EntityRowClickEventArgs e)
        {
            // Drill-down for code F: planned order entries that appear in the demand list. Supply
            // codes g, i and j open the same PLN_PLANORDER form, but from the supply list or with
            // other keys.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PLN_PLANORDER";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算需求订单】
        /// <summary>
        /// 需求运算需求订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemRO(EntityRowClickEventArgs e)
        {
            // Drill-down for code G. It collects RelationInterId, the header id, rather than the
            // entry id. The match is therefore on the requirement order's FID through an extra
            // join instead of an entry filter.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PLN_REQUIREMENTORDER";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationInterId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            ListShowParameter param = BuildShowParameter(formId);
            // FieldName FID names the split-table column and ScourceKey FID the list's own key.
            // Header ids 300, 300 plus the added 0 become 300, 0.
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });
            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray()));
            // The parameter overload runs its default permission check on PLN_REQUIREMENTORDER
            // before showing.
            ShowFormList(formId, param);
        }
        #endregion

        #region 【需求运算-生产任务单-生产用料明细】
        /// <summary>
        /// 需求运算-生产任务单-生产用料明细
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemPrdFM(EntityRowClickEventArgs e)
        {
            // Drill-down for code H: production feed entries in PRD_FeedMtrl recorded on the
            // demand side, matched on FEntity_FEntryId.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PRD_FeedMtrl";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-委外加工单-委外用料明细】
        /// <summary>
        /// 需求运算-委外加工单-委外用料明细
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemSubFM(EntityRowClickEventArgs e)
        {
            // Drill-down for code I: subcontract feed entries in SUB_FEEDMTRL from the demand
            // list. It has the same entry filter shape as code H.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "SUB_FEEDMTRL";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-生产任务单-生产退料明细】
        /// <summary>
        /// 需求运算-生产任务单-生产退料明细
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemPrdRM(EntityRowClickEventArgs e)
        {
            // Drill-down for code J: production return entries in PRD_ReturnMtrl from the demand
            // list, matched on FEntity.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PRD_ReturnMtrl";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-委外加工单-委外退料明细】
        /// <summary>
        /// 需求运算-委外加工单-委外退料明细
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemSubRM(EntityRowClickEventArgs e)
        {
            // Drill-down for code K: subcontract return entries in SUB_RETURNMTRL from the demand
            // list, matched on FEntity.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "SUB_RETURNMTRL";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-杂项出库单】
        /// <summary>
        /// 需求运算-杂项出库单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemOOS(EntityRowClickEventArgs e)
        {
            // Drill-down for code L: miscellaneous delivery entries in STK_MisDelivery recorded on
            // the demand side.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "STK_MisDelivery";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-库存（安全库存）】
        /// <summary>
        /// 需求运算-库存（安全库存）
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemSafeStock(EntityRowClickEventArgs e)
        {
        }
        #endregion

        #region 【需求运算-库存（负库存）】
        /// <summary>
        /// 需求运算-库存（负库存）
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemMinusStock(EntityRowClickEventArgs e)
        {
            // Drill-down for code N. Inventory rows are keyed by RelationInterId kept as text. The
            // ids therefore go in a varchar table, fn_StrSplit is called with 2 instead of 1, and
            // the filter is FID in (...) rather than an entry-level exists.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "STK_Inventory";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationInterId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            // Example: inter ids k1, k1 plus the added "0" pass as k1, 0, and the list keeps the
            // inventory rows whose FID is one of them.
            filter += " FID in (select tmp.FID from TABLE(fn_StrSplit(@PkIds,',',2)) tmp) ";
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@PkIds", KDDbType.udt_varchartable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-直接调拨单】
        /// <summary>
        /// 需求运算-直接调拨单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemTD(EntityRowClickEventArgs e)
        {
            // Drill-down for code O. Direct transfer entries live in FBillEntry, so the filter
            // compares FBillEntry_FEntryId. Supply code m reads the same form and entry from the
            // supply list.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "STK_TransferDirect";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FBillEntry");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-调拨出库单】
        /// <summary>
        /// 需求运算-调拨出库单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemTO(EntityRowClickEventArgs e)
        {
            // Drill-down for code P: transfer-out entries. This form's entry table is
            // FSTKTRSOUTENTRY, so the filter compares FSTKTRSOUTENTRY_FEntryId.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "STK_TRANSFEROUT";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FSTKTRSOUTENTRY");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【需求运算-拆卸残料】
        /// <summary>
        /// 需求运算-拆卸残料
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcDemREMPPBOM(EntityRowClickEventArgs e)
        {
            // Drill-down for code p: disassembly entries in REM_PPBOM from the demand list,
            // matched on FEntity.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "REM_PPBOM";
            var lstCompute = (from c in this._mrpBillData.DemandDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();

            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection, false);
        }
        #endregion

        #region 【需求运算-调拨申请单】
        /// <summary>
        /// 需求运算-调拨申请单
        /// </summary>
        /// <param name="obj"></param>
        private void EntityClick_ShowCalcDemTFA(EntityRowClickEventArgs obj)
        {
            // Drill-down for code v. Entry ids are converted to long before use. Convert.ToInt64
            // turns a null id into 0 and throws on text that is not a number. The join SQL comes
            // from GetSqlWithCardinality for the @PkEIds parameter and is matched to
            // FEntity_FEntryID.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "STK_TRANSFERAPPLY";
            var lstEntityKeys = (from c in this._mrpBillData.DemandDataList
                                 where c.RelationFormId_Id == formId
                                 select Convert.ToInt64(c.RelationEntryId)).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstEntityKeys.Add(0);

            ListShowParameter param = BuildShowParameter(formId);
            // Example: keys 7, 7, 9 plus the added 0 give a distinct count of 3 for the
            // cardinality and the array 7, 9, 0 for @PkEIds. Both come from the same Distinct, so
            // the count equals the array length.
            string combisSql = StringUtils.GetSqlWithCardinality(lstEntityKeys.Distinct().Count(), "@PkEIds", 1, true);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = combisSql,
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FEntity_FEntryID"
            });

            param.SqlParams.Add(new SqlParam("@PkEIds", KDDbType.udt_inttable, lstEntityKeys.Distinct().ToArray()));
            ShowFormList(formId, param);
        }
        #endregion

        #region 【需求运算-出库申请单】
        /// <summary>
        /// 需求运算-出库申请单
        /// </summary>
        /// <param name="obj"></param>
        private void EntityClick_ShowCalcDemOSA(EntityRowClickEventArgs obj)
        {
            // Drill-down for code w: out-stock apply entries in STK_OutStockApply. It uses the
            // same long-key, cardinality-sized join as code v.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "STK_OutStockApply";
            var lstEntityKeys = (from c in this._mrpBillData.DemandDataList
                                 where c.RelationFormId_Id == formId
                                 select Convert.ToInt64(c.RelationEntryId)).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstEntityKeys.Add(0);

            ListShowParameter param = BuildShowParameter(formId);
            string combisSql = StringUtils.GetSqlWithCardinality(lstEntityKeys.Distinct().Count(), "@PkEIds", 1, true);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = combisSql,
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FEntity_FEntryID"
            });

            param.SqlParams.Add(new SqlParam("@PkEIds", KDDbType.udt_inttable, lstEntityKeys.Distinct().ToArray()));
            ShowFormList(formId, param);
        }
        #endregion

        #region 【需求运算-设备消耗单】
        /// <summary>
        /// 需求运算-设备消耗单
        /// </summary>
        /// <param name="obj"></param>
        private void EntityClick_ShowCalcDemECS(EntityRowClickEventArgs obj)
        {
            // Drill-down for code x: entries of SUB_EXCONSUME. It uses the same long conversion
            // and cardinality join as codes v and w.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "SUB_EXCONSUME";
            var lstEntityKeys = (from c in this._mrpBillData.DemandDataList
                                 where c.RelationFormId_Id == formId
                                 select Convert.ToInt64(c.RelationEntryId)).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstEntityKeys.Add(0);
            ListShowParameter param = BuildShowParameter(formId);
            string combisSql = StringUtils.GetSqlWithCardinality(lstEntityKeys.Distinct().Count(), "@PkEIds", 1, true);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = combisSql,
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FEntity_FEntryID"
            });

            param.SqlParams.Add(new SqlParam("@PkEIds", KDDbType.udt_inttable, lstEntityKeys.Distinct().ToArray()));
            ShowFormList(formId, param);
        }
        #endregion
        #endregion

        #region 供给运算
        #region 【供给运算-库存】
        /// <summary>
        /// 供给运算-库存
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyInv(EntityRowClickEventArgs e)
        {
            // Drill-down for code a: the supply-side twin of code N. It reads SupplyDataList and
            // applies the same text-key FID in filter on STK_Inventory.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "STK_Inventory";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationInterId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += " FID in (select tmp.FID from TABLE(fn_StrSplit(@PkIds,',',2)) tmp) ";
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@PkIds", KDDbType.udt_varchartable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-生成订单】
        /// <summary>
        /// 供给运算-生成订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyMO(EntityRowClickEventArgs e)
        {
            // Drill-down for code b: PRD_MO entries from the supply list. The entries sit in
            // FTreeEntity, so the filter compares FTreeEntity_FEntryId.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PRD_MO";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FTreeEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-委外加工单】
        /// <summary>
        /// 供给运算-委外加工单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplySubcon(EntityRowClickEventArgs e)
        {
            // Drill-down for code c: SUB_SUBREQORDER entries from the supply list, also matched on
            // FTreeEntity. Code W opens the same form with ids from the auto-release service
            // instead.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "SUB_SUBREQORDER";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FTreeEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-采购订单】
        /// <summary>
        /// 供给运算-采购订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyPO(EntityRowClickEventArgs e)
        {
            // Drill-down for code d: purchase order entries from the supply list. The entry table
            // is FPOOrderEntry.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PUR_PurchaseOrder";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FPOOrderEntry");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-请购单】
        /// <summary>
        /// 供给运算-请购单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyPR(EntityRowClickEventArgs e)
        {
            // Drill-down for code e: requisition entries from the supply list, matched on FEntity.
            // Code V opens the same form with auto-released ids.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PUR_Requisition";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-其他入库单】
        /// <summary>
        /// 供给运算-其他入库单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowSupplyOIS(EntityRowClickEventArgs e)
        {
            // Drill-down for code f: other-receipt entries in STK_MISCELLANEOUS from the supply
            // list.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "STK_MISCELLANEOUS";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-计划订单供给-订单】
        /// <summary>
        /// 供给运算-计划订单供给-订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyPL(EntityRowClickEventArgs e)
        {
            // Drill-down for code g. Only supply rows with DataSource "O" are taken, and their
            // header ids (RelationInterId) are matched to the planned order FID through the extra
            // join. Code y follows the same pattern with DataSource "Q" on requirement orders.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PLN_PLANORDER";

            var lstCompute = (from c in this._mrpBillData.SupplyDataList
                              where c.RelationFormId_Id == formId
                              && c.DataSource.Equals("O")
                              select c.RelationInterId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            ListShowParameter param = BuildShowParameter(formId);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });
            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray()));
            ShowFormList(formId, param);
        }
        #endregion

        #region 【供给运算-计划订单供给-需求订单】
        /// <summary>
        /// 供给运算-计划订单供给-需求订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyRO(EntityRowClickEventArgs e)
        {
            // Drill-down for code h: the same DataSource "O" selection as code g, applied to
            // PLN_REQUIREMENTORDER headers.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PLN_REQUIREMENTORDER";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList
                              where c.RelationFormId_Id == formId
                              && c.DataSource.Equals("O")
                              select c.RelationInterId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            ListShowParameter param = BuildShowParameter(formId);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });
            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray()));
            ShowFormList(formId, param);
        }
        #endregion

        #region 【供给运算-计划订单供给-生成订单】
        /// <summary>
        /// 供给运算-计划订单供给-生成订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyPLBOM(EntityRowClickEventArgs e)
        {
            // Drill-down for code i. Supply rows with a blank or whitespace RelationEntryId are
            // skipped before the 0 is added. The remaining ids are matched to planned order
            // FEntity entries.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PLN_PLANORDER";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList
                              where c.RelationFormId_Id == formId && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(c.RelationEntryId)
                              select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-计划订单供给-担保订单】
        /// <summary>
        /// 供给运算-计划订单供给-担保订单 
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyPLCOBY(EntityRowClickEventArgs e)
        {
            // Drill-down for code j. It builds the same id list as code i but matches it against
            // the FEntityCoby entry table, so an id shows only when it belongs to that entry.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PLN_PLANORDER";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList
                              where c.RelationFormId_Id == formId && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(c.RelationEntryId)
                              select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntityCoby");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-生产任务单】
        /// <summary>
        /// 供给运算-生产任务单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyPPBOM(EntityRowClickEventArgs e)
        {
            // Drill-down for code k: PRD_PPBOM entries taken from the supply list, where code D
            // reads the demand list.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PRD_PPBOM";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-委外加工单】
        /// <summary>
        /// 供给运算-委外加工单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplySubPPBOM(EntityRowClickEventArgs e)
        {
            // Drill-down for code l: SUB_PPBOM entries from the supply list, the counterpart of
            // demand code E.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "SUB_PPBOM";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-直接调拨单】
        /// <summary>
        /// 供给运算-直接调拨单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyTD(EntityRowClickEventArgs e)
        {
            // Drill-down for code m: direct transfer entries from the supply list, matched on
            // FBillEntry as in code O.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "STK_TransferDirect";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FBillEntry");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-调拨入库单】
        /// <summary>
        /// 供给运算-调拨入库单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyTI(EntityRowClickEventArgs e)
        {
            // Drill-down for code n: transfer-in entries. The entry table is FSTKTRSINENTRY.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "STK_TRANSFERIN";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FSTKTRSINENTRY");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【供给运算-独立需求计划单】
        /// <summary>
        /// 供给运算-独立需求计划单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyINDRP(EntityRowClickEventArgs e)
        {
            // Drill-down for code q. Independent requirement plans are matched by header id
            // (RelationInterId) through the FID join rather than by entry.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "REM_IndepenReqPlan";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationInterId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            ListShowParameter param = this.BuildShowParameter(formId);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });
            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray()));

            ShowFormList(formId, param);
        }
        #endregion

        #region 【供给运算-特殊-流水计划单】
        /// <summary>
        /// 供给运算-流水计划单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyMIXFP(EntityRowClickEventArgs e)
        {
            // Drill-down for code r: REM_MixedFlowPlan headers, using the same header-id join as
            // code q.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "REM_MixedFlowPlan";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationInterId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            ListShowParameter param = this.BuildShowParameter(formId);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });
            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray()));
            ShowFormList(formId, param);
        }
        #endregion

        #region 【供给运算-特殊-流水日生产计划】
        /// <summary>
        /// 供给运算-流水日生产计划
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcSupplyPRDSUBDAYP(EntityRowClickEventArgs e)
        {
            // Drill-down for code t: REM_ProdSubDayPlan entries. Unlike codes q and r, it uses
            // entry ids and the FEntity filter.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "REM_ProdSubDayPlan";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList where c.RelationFormId_Id == formId select c.RelationEntryId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion
        #endregion

        #region 影响明细
        #region 【影响明细-计划订单计划界面】
        /// <summary>
        /// 影响明细-计划订单计划界面
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowGerneratePlInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code U. The planned orders are found by a query rather than from the
            // bill's lists. FIsSimuMrp on the log selects SIM_PLANORDER or PLN_PLANORDER, and
            // every order whose FComputerNo equals the bill number is fetched by FID.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            //是否模拟运算;
            bool isSimuBill = this.View.Model.GetValue<bool>("FIsSimuMrp");
            string planOrderFormId = isSimuBill ? "SIM_PLANORDER" : "PLN_PLANORDER";

            #region//查询内存中是否存在可用状态的数据
            #region//构建查询参数
            // The bill number is escaped before it is quoted, so a number such as R'1 is sent as
            // FComputerNo = 'R''1'.
            var parameterBuider = new Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter
            {
                FormId = planOrderFormId,
                SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems("FID"),
                FilterClauseWihtKey = string.Format(" {0}  = '{1}' ", "FComputerNo", EscapeSqlValue(this._mrpBillData.BillNo))
            };
            var resultDataCollection = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(
                this.Context, parameterBuider, null);
            #endregion

            // With no matching order, the click ends without a message, so no 0 placeholder is
            // used in this handler.
            if (null == resultDataCollection || resultDataCollection.Count < 1)
            {
                return;
            }
            #endregion
            #region 
            // FIDs are converted to long and deduplicated before the join. The permission check
            // runs against whichever of the two form ids was chosen.
            List<long> lstPlanOrderId = (from c in resultDataCollection select Convert.ToInt64(c["FID"])).ToList();

            ListShowParameter param = this.BuildShowParameter(planOrderFormId);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });

            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstPlanOrderId.Distinct().ToArray()));
            this.ShowFormList(planOrderFormId, param);
            #endregion
        }
        #endregion

        #region 【影响明细-删除计划订单明细】
        /// <summary>
        /// 影响明细-删除计划订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowDeletePlInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code 2. Deletion records in PLN_MRPDELPLORECORD are matched on
            // FCOMPUTEID equal to the bill id, not the bill number.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            //联查删除计划订单记录;
            string formId = "PLN_MRPDELPLORECORD";

            #region//构建查询参数
            var parameterBuider = new Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter
            {
                FormId = formId,
                SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems("FID"),
                FilterClauseWihtKey = string.Format(" FCOMPUTEID = '{0}' ", EscapeSqlValue(this._mrpBillData.Id))
            };
            var resultDataCollection = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(
                this.Context, parameterBuider, null);
            if (ListUtils.IsEmpty(resultDataCollection))
            {
                return;
            }
            #endregion

            #region 
            List<long> lstPlanOrderId = (from c in resultDataCollection select Convert.ToInt64(c["FID"])).ToList();
            ListShowParameter param = this.BuildShowParameter(formId);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });

            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstPlanOrderId.Distinct().ToArray()));
            // Passing false skips the permission check in this overload, so the deletion record
            // list opens for any user who reaches this row.
            this.ShowFormList(formId, param, false);
            #endregion
        }
        #endregion

        #region 【影响明细-删除需求订单明细】
        /// <summary>
        /// 影响明细-删除需求订单明细
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowDeleteROInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code 3. It works like code 2 but on requirement-order deletion
            // records in PLN_MRPDELRORECORD, and also opens without the permission check.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            //联查删除需求订单记录
            string formId = "PLN_MRPDELRORECORD";

            #region//构建查询参数
            var parameterBuider = new Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter
            {
                FormId = formId,
                SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems("FID"),
                FilterClauseWihtKey = string.Format(" FCOMPUTEID = '{0}' ", EscapeSqlValue(this._mrpBillData.Id))
            };
            var resultDataCollection = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(
                this.Context, parameterBuider, null);
            if (ListUtils.IsEmpty(resultDataCollection))
            {
                return;
            }
            #endregion

            #region 
            List<long> lstPlanOrderId = (from c in resultDataCollection
                                         select Convert.ToInt64(c["FID"])).ToList();

            ListShowParameter param = this.BuildShowParameter(formId);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });

            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstPlanOrderId.Distinct().ToArray()));
            this.ShowFormList(formId, param, false);
            #endregion
        }
        #endregion

        #region 【影响明细-MTO/库存转换界面】
        /// <summary>
        /// 影响明细-MTO与库存转换联查
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowMtoInvConvertInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code 1: conversion records in PLN_MTOINVConvert whose FComputerNo
            // equals the bill number. It opens with the default permission check.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            //MTO与库存转化联查
            string formId = "PLN_MTOINVConvert";
            #region//构建查询参数
            var parameterBuider = new Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter
            {
                FormId = formId,
                SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems("FID"),
                FilterClauseWihtKey = string.Format(" {0}  = '{1}' ", "FComputerNo", EscapeSqlValue(this._mrpBillData.BillNo))
            };
            var resultDataCollection = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(
                this.Context, parameterBuider, null);
            if (ListUtils.IsEmpty(resultDataCollection))
            {
                return;
            }
            #endregion

            #region 
            List<long> lstPlanOrderId = (from c in resultDataCollection
                                         select Convert.ToInt64(c["FID"])).ToList();
            ListShowParameter param = this.BuildShowParameter(formId);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });

            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstPlanOrderId.Distinct().ToArray()));
            this.ShowFormList(formId, param);
            #endregion
        }
        #endregion

        #region 【影响明细-自动下达请购单】
        /// <summary>
        /// 影响明细-自动下达请购单联查
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowReleasePrInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code V. The ids come from GetAutoReleaseTargetBillInfo for this bill
            // number and the KdReleasePrInfo class. A 0 is appended so the int table is never
            // empty, and the ids are matched to requisition FEntity entry ids.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            //视图上自动下达的请购单
            var formId = "PUR_Requisition";

            var requisitionIdList = MRPLogServiceHelper.GetAutoReleaseTargetBillInfo(this.Context, this._mrpBillData.BillNo, IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass.KdReleasePrInfo);
            requisitionIdList.Add(0);

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, requisitionIdList.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);

        }
        #endregion

        #region 【影响明细-自动下达补料申请明细】
        /// <summary>
        /// 影响明细-下达补料申请明细
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowReleaseReProductMoInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code W. It follows the same flow as code V, with the
            // KdReleaseReProductMoInfo class, and its ids are matched on SUB_SUBREQORDER's
            // FTreeEntity.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            //自动下达的委外订单
            var formId = "SUB_SUBREQORDER";
            var returnProduceMoIdList = MRPLogServiceHelper.GetAutoReleaseTargetBillInfo(this.Context, this._mrpBillData.BillNo, IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass.KdReleaseReProductMoInfo);
            returnProduceMoIdList.Add(0);

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FTreeEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, returnProduceMoIdList.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);

        }
        #endregion

        #region 【影响明细-自动下达生产任务单】
        /// <summary>
        /// 影响明细-自动下达生产任务单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowCalcReleaseMoInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code X. It follows the same flow as code V, with the KdReleaseMoInfo
            // class, and its ids are matched on PRD_MO's FTreeEntity.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            //自动下达生产任务单
            var formId = "PRD_MO";
            var moIdList = MRPLogServiceHelper.GetAutoReleaseTargetBillInfo(this.Context, this._mrpBillData.BillNo, IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass.KdReleaseMoInfo); //生成订单
            moIdList.Add(0);

            string filter = string.Empty;
            filter += string.Format(" exists (select 1 from TABLE(fn_StrSplit(@EntryIds,',',1)) tmp where tmp.FID = {0}_FEntryId ) ",
                "FTreeEntity");
            var sqlCollection = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, moIdList.Distinct().ToArray())
            };
            ShowFormList(formId, filter, sqlCollection);
        }
        #endregion

        #region 【影响明细-未下达的计划订单】
        /// <summary>
        /// 影响明细-未下达的计划订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowUnReleasePlInfo(EntityRowClickEventArgs e)
        {
            // Drill-down for code Y: planned orders of this bill number whose FReleaseStatus is
            // one of three statuses, KdPlan, KdDemandConfirm or KdSupplyConfirm.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PLN_PLANORDER";

            #region//查询内存中是否存在可用状态的数据
            #region//构建查询参数
            // Each status is cast to its integer value and written in quotes, giving FComputerNo =
            // 'bill' AND FReleaseStatus IN ('x','y','z') with the three enum values in place of x,
            // y and z.
            var parameterBuider = new Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter
            {
                FormId = formId,
                SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems("FID"),
                FilterClauseWihtKey = string.Format(" {0}  = '{1}' AND {2} IN ('{3}','{4}','{5}')", "FComputerNo", EscapeSqlValue(this._mrpBillData.BillNo), "FReleaseStatus", (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_PL_ReleaseStatus.KdPlan, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_PL_ReleaseStatus.KdDemandConfirm, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_PL_ReleaseStatus.KdSupplyConfirm)
            };
            var resultDataCollection = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(
                this.Context, parameterBuider, null);
            #endregion

            // When no order is in one of those statuses, the handler returns and opens nothing.
            if (null == resultDataCollection || resultDataCollection.Count < 1)
            {
                return;
            }
            #endregion

            #region 
            List<long> lstPlanOrderId = (from c in resultDataCollection select Convert.ToInt64(c["FID"])).ToList();
            ListShowParameter param = this.BuildShowParameter(formId);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });

            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstPlanOrderId.Distinct().ToArray()));
            this.ShowFormList(formId, param);
            #endregion
        }
        #endregion

        #region 【影响明细-生成的需求订单】
        /// <summary>
        /// 影响明细-生成的需求订单
        /// </summary>
        /// <param name="e"></param>
        protected void EntityClick_ShowGernerateRO(EntityRowClickEventArgs e)
        {
            // Drill-down for code y: requirement-order headers from supply rows whose DataSource
            // is "Q", joined on FID as in code h.
            this.GetMrpBill();
            if (null == _mrpBillData)
                return;
            string formId = "PLN_REQUIREMENTORDER";
            var lstCompute = (from c in this._mrpBillData.SupplyDataList
                              where c.RelationFormId_Id == formId && c.DataSource.Equals("Q")
                              select c.RelationInterId).ToList();
            //增加一个默认条件，从生成订单中也穿透了销售订单;这种情况分录Id可能为0;
            lstCompute.Add("0");

            ListShowParameter param = this.BuildShowParameter(formId);
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@PkIds,',',1))",
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });

            param.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, lstCompute.Distinct().ToArray()));
            this.ShowFormList(formId, param);
        }
        #endregion
        #endregion

        #region 通用负载

        /// <summary>
        /// 构建显示参数
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private ListShowParameter BuildShowParameter(string formId)
        {
            // Base list parameter for the extra-join drill-downs: list type 4, the log permission
            // item, and the approved-only, used-only and organization isolation switches off.
            // Callers add ExtJoinTables and SqlParams before passing it to ShowFormList. The
            // filter overload of ShowFormList sets the same values on its own parameter.
            ListShowParameter param = new ListShowParameter()
            {
                FormId = formId,
                PermissionItemId = PermItemId_MrpLog,
                ListType = 4,
                IsShowApproved = false,
                IsShowUsed = false,
                IsIsolationOrg = false,
            };
            return param;
        }

        /// <summary>
        /// 校验权限后显示列表
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="param"></param>
        /// <param name="isPermission"></param>
        private void ShowFormList(string formId, ListShowParameter param, bool isPermission = true)
        {
            // Checks the function permission of formId against the log permission item only when
            // isPermission is true. A failed check shows a warning and opens nothing. The caller's
            // parameter is shown as given.
            if (isPermission)
            {
                var authResult = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(this.Context,
                    new Kingdee.BOS.Core.Permission.BusinessObject() { Id = formId }, PermItemId_MrpLog);
                if (!authResult.Passed)
                {
                    this.View.ShowWarnningMessage(
                    Kingdee.BOS.Resource.ResManager.LoadKDString("当前用户没有此单据的查看权限！", "015098000002859", SubSystemType.MFG));
                    return;
                }
            }
            this.View.ShowForm(param);
        }

        /// <summary>
        /// 校验权限后按过滤条件显示列表
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="filter"></param>
        /// <param name="paramList"></param>
        /// <param name="isPermission"></param>
        private void ShowFormList(string formId, string filter, List<SqlParam> paramList, bool isPermission = true)
        {
            // Checks permission first, then builds a fresh list parameter from the caller's filter
            // string and SQL parameters. The filter text refers to @EntryIds or @PkIds, and
            // AddRange supplies their values, so the names in both must match.
            var authResult = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(this.Context,
                new Kingdee.BOS.Core.Permission.BusinessObject() { Id = formId }, PermItemId_MrpLog);
            if (!authResult.Passed)
            {
                this.View.ShowWarnningMessage(
                Kingdee.BOS.Resource.ResManager.LoadKDString("当前用户没有此单据的查看权限！", "015098000002859", SubSystemType.MFG));
                return;
            }
            ListShowParameter param = new ListShowParameter();
            param.FormId = formId;
            param.PermissionItemId = PermItemId_MrpLog;
            param.ListFilterParameter.Filter = filter;
            param.SqlParams.AddRange(paramList);
            param.ListType = 4;
            param.IsShowApproved = false;
            param.IsShowUsed = false;
            param.IsIsolationOrg = false;
            this.View.ShowForm(param);
        }

        /// <summary>
        /// 转义过滤条件中的字符串值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal: A'B
            // becomes A''B. Null is returned as null, which string.Format then writes as an empty
            // string.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
