/*
 * Drives the toolbar actions of the platform form: an Excel export of its order, material,
 * expected-receipt, shortage-detail and shortage-summary grids, and reserve create, release, edit
 * and relation-query actions on checked order rows. Export works in two phases. CreateExportDatas
 * queries and reshapes rows in a background task through SetOrderFiledValue and its helpers. Its
 * completion callback then fires EntityExport, and BeforeEntityExport hands five shared list
 * fields to the exporter. DataChanged and EntryBarItemClick keep two unsaved-edit flags that the
 * export button reads, and each reserve action validates the selection before it opens a reserve
 * form or calls the release service.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    /// 生管平台客户端预留、引出操作插件
    /// </summary>
    [Description("生管平台客户端预留、引出操作插件")]
    public class PCPlatFormExecute : AbstractDynamicFormPlugIn
    {
        public PCPlatFormExecute()
        {
        }

        /// <summary>
        /// These five lists are the export data sources, keyed by grid in BeforeEntityExport. The
        /// export button fills orderDatas. The background task rebuilds the other four, and the
        /// loading-form callback then replaces them with the form's own grid collections. The lists
        /// keep their contents between runs, so an export that skips the task writes whatever the
        /// previous run left in them, or empty lists on the first run.
        /// </summary>
        private List<DynamicObject> orderDatas = new List<DynamicObject>();
        private List<DynamicObject> ppbomDatas = new List<DynamicObject>();
        private List<DynamicObject> inComDatas = new List<DynamicObject>();
        private List<DynamicObject> shorDatas = new List<DynamicObject>();
        private List<DynamicObject> shorSumDatas = new List<DynamicObject>();

        /// <summary>
        /// 数据改变时
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            // Field changes feed two dirty flags. The five order-grid keys set isOrderModify and
            // FPPUseRate sets isPPBOMModify. Any other key leaves both flags as they were. Only
            // the matching entry save buttons clear them again.
            switch (e.Field.Key)
            {
                case "FORDERQTY":
                case "FPlanStartDate":
                case "FORDERWORKSHOPID":
                    //生产数量，计划开工日期，发料部门
                    isOrderModify = true;
                    break;
                case "FPURORGID":
                case "FORDERSUPPLIER":
                    //需求组织，供应商
                    isOrderModify = true;
                    break;
                case "FPPUseRate":
                    isPPBOMModify = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// These are the unsaved-edit flags for the order grid and the material grid. DataChanged
        /// sets them, EntryBarItemClick clears them, and tbExport reads them to decide whether to
        /// ask the user before exporting. Both start false, so a freshly opened form exports
        /// without a prompt.
        /// </summary>
        private bool isOrderModify = false;
        private bool isPPBOMModify = false;

        /// <summary>
        /// 分录栏位按钮，重写保存，标记是否存在已经修改的字段未保存
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // The flags are cleared on the save click itself, and this handler does not see the
            // outcome of the save. Saving one grid leaves the other grid's flag in place, so the
            // export prompt can still appear afterwards.
            switch (e.BarItemKey)
            {
                case "tbSaveOrder":
                    isOrderModify = false;
                    break;
                case "tbSavePPBOM":
                    isPPBOMModify = false;
                    break;
                default: break;
            }


        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbExport":
                    //订单信息选中行
                    orderDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity").ToList();
                    if (orderDatas.IsEmpty())
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("没有订单信息，无需引出", "0151515153521000022771", SubSystemType.MFG,
                                           new object[] {}));
                        e.Cancel = true;
                        return;
                    }
                    
                    // Only PRD_MO and SUB_SUBREQORDER rows have material, expected-receipt and
                    // shortage data to gather. If there are none, the export goes straight to
                    // EntityExport, which writes orderDatas together with whatever the other four
                    // lists still hold.
                    bool hasData = orderDatas.Any(a => a.GetDynamicValue<string>("ORDERFORMID_Id") == "PRD_MO"
                                       || a.GetDynamicValue<string>("ORDERFORMID_Id") == "SUB_SUBREQORDER");
                    if (hasData)
                    {
                        // With unsaved edits the user must confirm first. The background build
                        // runs only on Yes, and any other answer ends the click without exporting.
                        // Without edits the build starts at once.
                        if (isOrderModify || isPPBOMModify)
                        {
                            View.ShowMessage(ResManager.LoadKDString("订单信息或材料信息存在数据改变未保存,是否继续引出操作?", "0151515153521000022772", SubSystemType.MFG,
                                                   new object[] {}), MessageBoxOptions.YesNo, delegate (MessageBoxResult result) {
                                                                                                   if(result== MessageBoxResult.Yes)
                                                                                                    CreateExportDatas();
                                                                                               });
                        }
                        else
                        {
                            CreateExportDatas();
                        }
                      
                    }
                    else
                    {
                        View.InvokeFormOperation("EntityExport");
                    }
                    break;
                // Each reserve button validates the current selection inside its own handler and
                // sets e.Cancel when a check fails, stopping at the first failed check.
                case "tbCreateReserve":
                    this.CreateReserve(e);
                    break;
                case "tbReleaseReserve":
                    this.ReleaseReserve(e);
                    break;
                case "tbReserveEdit":
                    this.ReserveEdit(e);
                    break;
                case "tbReserveLinkQuery":
                    this.ReserveLinkQuery(e);
                    break;
             
            }
        }

        /// <summary>
        /// 引出前事件，设置用户写入Excel数据源
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            base.BeforeEntityExport(e);
            // The keys are the grid entity keys of this form, and the exporter writes each list
            // into the grid with the same key. This runs whenever EntityExport is invoked, so the
            // lists reflect the last CreateExportDatas callback if one has run.
            var dataSource = new Dictionary<string, List<DynamicObject>>();
            dataSource.Add("FOrderEntity", orderDatas);
            dataSource.Add("FPPBOMEntity", ppbomDatas);
            dataSource.Add("FINCOMEntity", inComDatas);
            dataSource.Add("FSHORTAGEEntity", shorDatas);
            dataSource.Add("FSHORSUMEntity", shorSumDatas);

            e.DataSource = dataSource;
        }
        /// <summary>
        /// 表格点击超链接事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Each hyperlink column opens the source bill behind the clicked row. The field key is
            // passed through so ShowSrcBill can pick the matching form-id and internal-id columns
            // of that row.
            switch (e.FieldKey)
            {
                case "FORDERBILLNO"://订单编码
                    this.ShowSrcBill("FOrderBillNo", e.Row);
                    break;
                case "FORDERNUMBER"://订单行号
                    this.ShowSrcBill("FORDERNUMBER", e.Row);
                    break;
                case "FPPBOMBILLNO"://BOM编码
                    this.ShowSrcBill("FPPBOMBILLNO", e.Row);
                    break; 
                case "FINCOMORDERNUMBER"://预计入订单编码
                    this.ShowSrcBill("FINCOMORDERNUMBER", e.Row);
                    break;
                case "FINCOMPPBOMNUMBER"://预计入BOM编码
                    this.ShowSrcBill("FINCOMPPBOMNUMBER", e.Row);
                    break;
                case "FINCOMSUPPLYNUMBER"://供应编码
                    this.ShowSrcBill("FINCOMSUPPLYNUMBER", e.Row);
                    break;
                case "FSHORORDERNUMBER"://缺料订单编码
                    this.ShowSrcBill("FSHORORDERNUMBER", e.Row);
                    break;
                case "FSHORPPNUMBER"://缺料BOM编码
                    this.ShowSrcBill("FSHORPPNUMBER", e.Row);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 用于展示当前订单或BOM的原始单据
        /// </summary>
        /// <param name="fieldKey"></param>
        private void ShowSrcBill(string fieldKey, int row)
        {
            // At most one of the following branches matches a given key. An unmatched key leaves
            // fomrId empty, so nothing is opened.
            string fomrId = string.Empty;
            long interId = 0;
            if (fieldKey == "FOrderBillNo")
            {
                fomrId = MFGBillUtil.GetValue<string>(this.Model, "FORDERFORMID", row, null, null);
                interId = MFGBillUtil.GetValue<long>(this.Model, "FORDERID", row, 0, null);
            }
            if (fieldKey == "FORDERNUMBER")
            {
                // Order-number cells store the material list's form id, so it is mapped to the
                // owning order form. PRD_PPBOM opens PRD_MO, and any other value, blank included,
                // opens SUB_SUBREQORDER. For example, FPPFORMID = PRD_PPBOM with FMOORSUBID = 1001
                // opens production order 1001. Because of this mapping, the blank check at the end
                // never stops the three order-number cases.
                fomrId = MFGBillUtil.GetValue<string>(this.Model, "FPPFORMID", row, null, null);
                fomrId = fomrId == "PRD_PPBOM" ? "PRD_MO" : "SUB_SUBREQORDER";
                interId = MFGBillUtil.GetValue<long>(this.Model, "FMOORSUBID", row, 0, null);
            }
            if (fieldKey == "FPPBOMBILLNO")
            {
                fomrId = MFGBillUtil.GetValue<string>(this.Model, "FPPFORMID", row, null, null);
                interId = MFGBillUtil.GetValue<long>(this.Model, "FPPID", row, 0, null);
            }
            if (fieldKey == "FINCOMORDERNUMBER")
            {
                fomrId = MFGBillUtil.GetValue<string>(this.Model, "FINCOMPPFORMID", row, null, null);
                fomrId = fomrId == "PRD_PPBOM" ? "PRD_MO" : "SUB_SUBREQORDER";
                interId = MFGBillUtil.GetValue<long>(this.Model, "FINCOMORDERID", row, 0, null);
            }
            if (fieldKey == "FINCOMPPBOMNUMBER")
            {
                fomrId = MFGBillUtil.GetValue<string>(this.Model, "FINCOMPPFORMID", row, null, null);
                interId = MFGBillUtil.GetValue<long>(this.Model, "FINCOMPPBOMID", row, 0, null);
            }
            if (fieldKey == "FINCOMSUPPLYNUMBER")
            {
                fomrId = MFGBillUtil.GetValue<string>(this.Model, "FINCOMFORMID", row, null, null);
                interId = MFGBillUtil.GetValue<long>(this.Model, "FINCOMSUPPLYID", row, 0, null);
            }
            if (fieldKey == "FSHORORDERNUMBER")
            {
                fomrId = MFGBillUtil.GetValue<string>(this.Model, "FSHORFORMID", row, null, null);
                fomrId = fomrId == "PRD_PPBOM" ? "PRD_MO" : "SUB_SUBREQORDER";
                interId = MFGBillUtil.GetValue<long>(this.Model, "FSHORORDERID", row, 0, null);
            }
            if (fieldKey == "FSHORPPNUMBER")
            {
                fomrId = MFGBillUtil.GetValue<string>(this.Model, "FSHORFORMID", row, null, null);
                interId = MFGBillUtil.GetValue<long>(this.Model, "FSHORPPBOMID", row, 0, null);
            }

            // The bill opens in edit status through MFGBillUtil. interId falls back to the default
            // 0 that was passed to GetValue when the row holds no id.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fomrId))
            {
                MFGBillUtil.ShowBillForm(this.View, fomrId, interId, OperationStatus.EDIT);
            }
        }

        /// <summary>
        /// 权限验证
        /// </summary>
        /// <returns></returns>
        private bool ValidatePermission()
        {
            bool auth = true;
            // 校验查看权限
            auth = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, this.View.BillBusinessInfo.GetForm().Id, "1ce1e2c39990476d900a34b07d664343");
            if (!auth)
            {
                this.View.ShowMessage(String.Format(ResManager.LoadKDString("当前用户没有生管平台的引出权限！", "0151515153521030042797", SubSystemType.MFG)),
                    MessageBoxType.Notice);
                return false;
            }
            return auth;
        }

        /// <summary>
        /// 构建引出数据源
        /// </summary>
        private void CreateExportDatas()
        {
            // The build runs as a task behind a loading form. BizActionCallback does the queries
            // and the reshaping, and the ShowLoadingForm callback at the end re-reads the grids
            // and starts EntityExport. ProgressQueryInterval sets how often the loading form picks
            // up the progress written through TaskProxyServiceHelper.
            TaskProxyItem progressItem = new TaskProxyItem();
            List<object> objParams = new List<object> { this.Context };
            progressItem.ProgressQueryInterval = 1;
            progressItem.Title = ResManager.LoadKDString("生管平台引出操作....", "0151515153521030042798", SubSystemType.MFG);
            progressItem.BizActionCallback = o =>
            {
                try
                {
                    // Progress is set to 10 here and to 30 after all queries. It then climbs per
                    // order row inside SetOrderFiledValue, staying at or below 90.
                    TaskProxyServiceHelper.SetTaskProgressMessage(Context, progressItem.TaskId,
                    string.Format(ResManager.LoadKDString("正在根据生产、委外订单数据获取材料信息与预计入信息", "0151515153521000022748", SubSystemType.MFG, new object[] { })));
                    TaskProxyServiceHelper.SetTaskProgressValue(Context, progressItem.TaskId, 10);

                    // The four derived lists are rebuilt from scratch on each run. orderDatas is
                    // kept because the export button has just refilled it.
                    ppbomDatas = new List<DynamicObject>();
                    inComDatas = new List<DynamicObject>();
                    shorDatas = new List<DynamicObject>();
                    shorSumDatas = new List<DynamicObject>();

                    //生产材料信息
                    var prdPPBOMDatas = new List<DynamicObject>();
                    //委外材料信息
                    var subPPBOMDatas = new List<DynamicObject>();
                    // These lookup tables map a parent key to grouped child rows: BOM rows by
                    // order entry id, and expected-receipt and shortage rows by BOM entry id. They
                    // start empty, so an order type with no rows still gives SetOrderFiledValue
                    // valid, empty dictionaries.
                    var dicPrdPPBomDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
                    var dicSubPPBomDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
                    //生产预计入
                    var prdINCOMDatas = new List<DynamicObject>();
                    var dicPrdINCOMDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
                    //委外预计入
                    var subINCOMDatas = new List<DynamicObject>();
                    var dicSubINCOMDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
                    //生产缺料
                    var prdShorDatas = new List<DynamicObject>();
                    var dicPrdShorDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
                    //委外缺料
                    var subShorDatas = new List<DynamicObject>();
                    var dicSubShorDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();


                    //生产BOMENtryId
                    var prdBomEntryIds = new List<long>();
                    //委外BOMENtryId
                    var subBomEntryIds = new List<long>();

                    // Order rows of other form ids are dropped here. They appear only in the order
                    // grid of the export and add no material, receipt or shortage rows.
                    var targerOrderData = orderDatas.Where(a => a.GetDynamicValue<string>("ORDERFORMID_Id") == "PRD_MO"
                                       || a.GetDynamicValue<string>("ORDERFORMID_Id") == "SUB_SUBREQORDER").ToList();
                    //订单分录Id
                    var prdOrderEntryIds = targerOrderData.Where(a => a.GetDynamicValue<string>("ORDERFORMID_Id") == "PRD_MO")
                                    .Select(s => s.GetDynamicValue<long>("ORDERENTRYID")).Distinct().ToList();
                    // In the production chain, order entry ids fetch BOM rows, and the distinct
                    // PPBOMENTRYID values of those rows then fetch expected-receipt and shortage
                    // rows. Each step runs only when the previous step returned rows.
                    var qryPrdOption = new PCPlatQueryPPBOMOption();
                    if (!prdOrderEntryIds.IsEmpty())
                    {
                        //生产
                        qryPrdOption.moEntryIds = prdOrderEntryIds;
                    //获取生产材料信息
                    var rstPrdQryPPBOM = PCPlatForgaldeRoHelper.GetPrdPPBOMDatas(this.Context, qryPrdOption);
                        // FuncResult is cast directly to List<DynamicObject>, so each helper's
                        // result must be of exactly that type.
                        prdPPBOMDatas = (List<DynamicObject>)rstPrdQryPPBOM.FuncResult;
                        if (!prdPPBOMDatas.IsEmpty())
                        {
                            prdBomEntryIds = prdPPBOMDatas.Select(s => s.GetDynamicValue<long>("PPBOMENTRYID")).Distinct().ToList();
                            // Grouping by MOORSUBENTRYID lets SetOrderFiledValue take all BOM rows
                            // of one order entry with a single lookup. GroupBy yields unique keys,
                            // so ToDictionary cannot meet a duplicate here.
                            dicPrdPPBomDatas = prdPPBOMDatas.GroupBy(g => g.GetDynamicValue<long>("MOORSUBENTRYID")).ToDictionary(d => d.Key);

                            //生产预计入
                            qryPrdOption = new PCPlatQueryPPBOMOption();
                            // The fresh option carries only prdPPBOMEntryIds. The same option
                            // object is then reused for the shortage query, so both queries filter
                            // on the same BOM entries.
                            qryPrdOption.prdPPBOMEntryIds = prdBomEntryIds;
                            //获取生产预计入信息
                            var rstPrdQryINCOM = PCPlatForgaldeRoHelper.GetPRDIMCOMDatas(this.Context, qryPrdOption);
                            prdINCOMDatas = (List<DynamicObject>)rstPrdQryINCOM.FuncResult;
                            if (!prdINCOMDatas.IsEmpty())
                                dicPrdINCOMDatas = prdINCOMDatas.GroupBy(g => g.GetDynamicValue<long>("INCOMPPBOMENTRYID")).ToDictionary(d => d.Key);

                            //生产缺料
                            //获取生产缺料信息
                            var rstPrdQryShor = PCPlatForgaldeRoHelper.GetPrdShorDatas(this.Context, qryPrdOption);
                            prdShorDatas = (List<DynamicObject>)rstPrdQryShor.FuncResult;
                            if (!prdShorDatas.IsEmpty())
                                dicPrdShorDatas = prdShorDatas.GroupBy(g => g.GetDynamicValue<long>("SHORPPBOMENTRYID")).ToDictionary(d => d.Key);

                        }
                    }

                    //委外
                    var subOrderEntryIds = targerOrderData.Where(a => a.GetDynamicValue<string>("ORDERFORMID_Id") == "SUB_SUBREQORDER")
                                   .Select(s => s.GetDynamicValue<long>("ORDERENTRYID")).Distinct().ToList();
                    // The outsourcing chain mirrors the production one, using subEntryIds and
                    // subPPBOMEntryIds and filling the Sub dictionaries. The two chains never read
                    // each other's dictionaries.
                    if (!subOrderEntryIds.IsEmpty())
                    {
                        var qryOption = new PCPlatQueryPPBOMOption();
                        qryOption.subEntryIds = subOrderEntryIds;
                        //获取委外材料信息
                        var rstQryPPBOM = PCPlatForgaldeRoHelper.GetSubPPBOMDatas(this.Context, qryOption);
                        subPPBOMDatas = (List<DynamicObject>)rstQryPPBOM.FuncResult;
                        if (!subPPBOMDatas.IsEmpty())
                        {
                            subBomEntryIds = subPPBOMDatas.Select(s => s.GetDynamicValue<long>("PPBOMENTRYID")).Distinct().ToList();
                            dicSubPPBomDatas = subPPBOMDatas.GroupBy(g => g.GetDynamicValue<long>("MOORSUBENTRYID")).ToDictionary(d => d.Key);

                            //委外预计入
                            qryOption = new PCPlatQueryPPBOMOption();
                            qryOption.subPPBOMEntryIds = subBomEntryIds;
                            //获取委外预计入信息
                            var rstSubQryINCOM = PCPlatForgaldeRoHelper.GetSUBIMCOMDatas(this.Context, qryOption);
                            subINCOMDatas = (List<DynamicObject>)rstSubQryINCOM.FuncResult;
                            if (!subINCOMDatas.IsEmpty())
                                dicSubINCOMDatas = subINCOMDatas.GroupBy(g => g.GetDynamicValue<long>("INCOMPPBOMENTRYID")).ToDictionary(d => d.Key);


                            //获取委外缺料信息
                            var rstSubQryShor = PCPlatForgaldeRoHelper.GetSubShorDatas(this.Context, qryOption);
                            subShorDatas = (List<DynamicObject>)rstSubQryShor.FuncResult;
                            if (!subShorDatas.IsEmpty())
                                dicSubShorDatas = subShorDatas.GroupBy(g => g.GetDynamicValue<long>("SHORPPBOMENTRYID")).ToDictionary(d => d.Key);
                        }
                    }



                    TaskProxyServiceHelper.SetTaskProgressMessage(Context, progressItem.TaskId,
                        string.Format(ResManager.LoadKDString("正在刷新生产、委外订单字段并构建材料信息、预计入信息、缺料明细、缺料汇总等", "0151515153521030042773", SubSystemType.MFG, new object[] { })));
                    TaskProxyServiceHelper.SetTaskProgressValue(Context, progressItem.TaskId, 30);


                    //给引出数据的订单字段赋值
                    SetOrderFiledValue(progressItem, targerOrderData, dicPrdPPBomDatas, dicSubPPBomDatas, dicPrdINCOMDatas, dicSubINCOMDatas, dicPrdShorDatas, dicSubShorDatas);
                    // This runs after SetOrderFiledValue has appended rows to ppbomDatas,
                    // inComDatas, shorDatas and shorSumDatas. Custom fields are then filled on the
                    // form's own grids through the extension field maps.
                    LoadCustProperty();


                }
                catch (Exception ex)
                {
                    // Any failure is logged and shown with the exception message, and the task
                    // body ends. Rows appended before the failure stay in the lists.
                    LoggerWithContext.Error(this.Context, "PLN", ResManager.LoadKDString("生管平台引出操作异常", "0151515153521030042799", SubSystemType.MFG, new object[] { }), ex);
                    View.ShowErrMessage(string.Format(ResManager.LoadKDString("生管平台引出操作异常", "0151515153521030042799", SubSystemType.MFG)) +
                        (ex.Message.ToString()), "", MessageBoxType.Notice);
                    return;
                }
            };


            // This runs when the loading form completes. The lists are finalised and the export is
            // triggered only when the operation result reports success.
            FormUtils.ShowLoadingForm(this.View, progressItem, null, true, delegate (IOperationResult op)
            {
                //当调用Loading显示服务操作成功，则调用后续处理逻辑
                if (op.IsSuccess)
                {
                    // The form may have been closed while the task ran. In that case the callback
                    // returns and nothing is exported.
                    if (View == null)
                    {
                        return;
                    }
                    Kingdee.BOS.Core.Metadata.EntityElement.Entity billEntrySummary = View.BusinessInfo.GetEntity("FSHORSUMEntity");
                    if (!shorSumDatas.IsEmpty())
                    {
                        // The summary rows were created with id fields only, so their referenced
                        // objects are loaded from those ids. This is done on the built list before
                        // the lists are replaced below.
                        DBServiceHelper.LoadReferenceObject(Context, shorSumDatas.ToArray(), billEntrySummary.DynamicObjectType, false);
                    }
                    // All four sources are now re-read from the form's grids, replacing the lists
                    // built in the task. The export therefore writes what the grids hold at this
                    // moment.
                    ppbomDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PPBOMEntity").ToList();
                    inComDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("INCOMEntity").ToList();
                    shorDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SHORTAGEEntity").ToList();
                    shorSumDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SHORSUMEntity").ToList();
                    this.View.InvokeFormOperation("EntityExport");
                }
            });

        }
        /// <summary>
        /// 给引出数据的订单字段赋值
        /// </summary>
        /// <param name="orderEntryData"></param>
        /// <param name="dicPPBOMDatas"></param>
        /// <param name="dicINCOMDatas"></param>
        /// <param name="dicShorDatas"></param>
        private void SetOrderFiledValue(TaskProxyItem taskProxyItem,
            List<DynamicObject> orderEntryDatas,
            Dictionary<long, IGrouping<long, DynamicObject>> dicPrdPPBOMDatas,
            Dictionary<long, IGrouping<long, DynamicObject>> dicSubPPBOMDatas,
            Dictionary<long, IGrouping<long, DynamicObject>> dicPrdINCOMDatas,
            Dictionary<long, IGrouping<long, DynamicObject>> dicSubINCOMDatas,
            Dictionary<long, IGrouping<long, DynamicObject>> dicPrdShorDatas,
            Dictionary<long, IGrouping<long, DynamicObject>> dicSubShorDatas)
        {
            int progressVal = 30;
            // Sixty progress points are spread over the order rows using integer division. Seven
            // rows give a step of 8 and the values 38, 46, up to 86. More than 60 rows give a step
            // of 0, so progress stays at 30.
            var sumStep = 60 / orderEntryDatas.Count;

            var sysDate = MFGServiceHelper.GetSysDate(this.Context);
            //预计入分录
            int seqPPBOM = 1;
            // The row numbers of the generated rows run across all orders instead of restarting
            // per order. For example, two orders with 3 and 2 BOM rows give Seq 1 to 5. The
            // summary counter is handed to SetShorSumDatas at the end.
            int seqINCOM = 1;
            int seqSHOR = 1;
            int seqSHORSUMM = 1;
            // These lists hold the order entry ids already processed, one list per order type. A
            // repeated entry id skips the BOM lookup, so its BOM rows, and the receipt and
            // shortage rows under them, are added once only.
            var lstPrdOrderEntryId = new List<long>();
            var lstSubOrderEntryId = new List<long>();
            foreach (var orderEntryData in orderEntryDatas)
            {
                progressVal = progressVal + sumStep;
                var targetOrderNumber = orderEntryData.GetDynamicValue<string>("OrderBillNo");
                TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskProxyItem.TaskId,
                string.Format(ResManager.LoadKDString("订单编码{0}正在获取材料信息、预计入信息、缺料明细、缺料汇总数据", "0151515153521030042800", SubSystemType.MFG, new object[] { }), targetOrderNumber.Trim()));
                TaskProxyServiceHelper.SetTaskProgressValue(Context, taskProxyItem.TaskId, progressVal);

                var orderEntryId = orderEntryData.GetDynamicValue<long>("ORDERENTRYID");
                var targetOrderFormId = orderEntryData.GetDynamicValue<string>("ORDERFORMID_Id");
                // This stays null for rows of other form ids, for repeated entry ids and for
                // entries with no BOM rows. Such rows add nothing below.
                IGrouping<long, DynamicObject> igPPBOMData = null;
                if (targetOrderFormId == "PRD_MO")
                {
                    if (!lstPrdOrderEntryId.Contains(orderEntryId))
                    {
                        lstPrdOrderEntryId.Add(orderEntryId);
                        // TryGetValue leaves igPPBOMData null when this order entry has no BOM
                        // rows.
                        dicPrdPPBOMDatas.TryGetValue(orderEntryId, out igPPBOMData);
                    }
                }
                else if (targetOrderFormId == "SUB_SUBREQORDER")
                {
                    if (!lstSubOrderEntryId.Contains(orderEntryId))
                    {
                        lstSubOrderEntryId.Add(orderEntryId);
                        dicSubPPBOMDatas.TryGetValue(orderEntryId, out igPPBOMData);
                    }
                }
                if (!igPPBOMData.IsEmpty())
                {
                    // The edits to the BOM row objects and the lookups for their child rows happen
                    // between BeginIniti and EndIniti of the model.
                    this.Model.BeginIniti();
                    foreach (var ppbomData in igPPBOMData)
                    {
                        //赋值BOM
                        var targetPPBOMId = ppbomData.GetDynamicValue<long>("PPBOMENTRYID");


                        //修改字段值
                        //订单行号：订单编号-订单行号
                        var targerOrderNum = ppbomData.GetDynamicValue<string>("ORDERNUMBER");
                        var targerOrderSeq = ppbomData.GetDynamicValue<int>("MOORSUBSEQ");
                        // The display number joins the bill number and the row sequence:
                        // ORDERNUMBER MO0001 with MOORSUBSEQ 2 becomes MO0001-2. The row object is
                        // changed in place, and that same object is added to ppbomDatas.
                        ppbomData.SetDynamicObjectItemValue("ORDERNUMBER", targerOrderNum + "-" + targerOrderSeq);
                        //BOM编码：BOM编号-BOM行号
                        var targerPPBOMNum = ppbomData.GetDynamicValue<string>("PPBOMNUMBER");
                        var targerPPBOMSeq = ppbomData.GetDynamicValue<int>("PPBOMSEQ");
                        ppbomData.SetDynamicObjectItemValue("PPBOMBILLNO", targerPPBOMNum + "-" + targerPPBOMSeq);
                        
                        // Seq is overwritten with the shared running counter, replacing the value
                        // returned by the query.
                        ppbomData.SetDynamicObjectItemValue("Seq", seqPPBOM);
                        ppbomDatas.Add(ppbomData);
                        seqPPBOM++;

                        // Receipt and shortage rows are looked up by this BOM row's PPBOMENTRYID
                        // in the dictionary of the matching order type. This keeps production and
                        // outsourcing data apart even when their entry ids coincide.
                        IGrouping<long, DynamicObject> igINCOMDatas = null;
                        //查询预计入数据
                        if (targetOrderFormId == "PRD_MO")
                        {
                            dicPrdINCOMDatas.TryGetValue(targetPPBOMId, out igINCOMDatas);
                        }
                        else if (targetOrderFormId == "SUB_SUBREQORDER")
                        {
                            dicSubINCOMDatas.TryGetValue(targetPPBOMId, out igINCOMDatas);
                        }
                        if (!igINCOMDatas.IsEmpty())
                        {
                            // seqINCOM is passed by ref, so its numbering continues across BOM
                            // rows and across orders.
                            this.SetInComDatas(igINCOMDatas, inComDatas, ref seqINCOM);
                        }

                        //查询缺料数据
                        IGrouping<long, DynamicObject> igShorDatas = null;
                        if (targetOrderFormId == "PRD_MO")
                        {
                            dicPrdShorDatas.TryGetValue(targetPPBOMId, out igShorDatas);
                        }
                        else if (targetOrderFormId == "SUB_SUBREQORDER")
                        {
                            dicSubShorDatas.TryGetValue(targetPPBOMId, out igShorDatas);
                        }
                        if (!igShorDatas.IsEmpty())
                        {
                            // SetShorDatas also writes SupplyPlanKey onto each shortage row, and
                            // SetShorSumDatas later groups on that key. Shortage details must
                            // therefore be built before the summary.
                            this.SetShorDatas(igShorDatas, shorDatas, ref seqSHOR);
                        }

                     }
                    this.Model.EndIniti();
                }
            }
            //赋值缺料汇总
            var entityShortageSummary = View.BusinessInfo.GetEntity("FSHORSUMEntity");
            // Summary rows are built once from the full shortage list after every order has been
            // processed, so one summary row can cover shortages from several orders.
            this.SetShorSumDatas(this.shorDatas,this.shorSumDatas, entityShortageSummary, seqSHORSUMM);
        }

        /// <summary>
        /// 预计入分录
        /// </summary>
        /// <param name="incomEntrys"></param>
        private void SetInComDatas(IGrouping<long, DynamicObject> igINCOMDatas, List<DynamicObject> incomEntrys,ref int incomSeq)
        {
            // Each row gets three display numbers joined as number-sequence. For example,
            // INCOMSUPPLYBILLNO S001 with INCOMSUPPLYSEQ 3 gives S001-3. The row then takes the
            // next running Seq, and the caller sees the advanced counter.
            foreach (var incomEntry in igINCOMDatas)
            {
                //修改字段值
                //订单行号：订单编号-订单行号
                var targerOrderNum = incomEntry.GetDynamicValue<string>("INCOMORDERBILLNO");
                var targerOrderSeq = incomEntry.GetDynamicValue<int>("INCOMORDERSEQ");
                incomEntry.SetDynamicObjectItemValue("INCOMORDERNUMBER", targerOrderNum + "-" + targerOrderSeq);

                //BOM编码：BOM编号-BOM行号
                var targerPPBOMNum = incomEntry.GetDynamicValue<string>("INCOMPPBOMBILLNO");
                var targerPPBOMSeq = incomEntry.GetDynamicValue<int>("INCOMPPBOMSEQ");
                incomEntry.SetDynamicObjectItemValue("INCOMPPBOMNUMBER", targerPPBOMNum + "-" + targerPPBOMSeq);

                //供应：供应编号-需求行号
                var targerSupplyNum = incomEntry.GetDynamicValue<string>("INCOMSUPPLYBILLNO");
                var targerSupplySeq = incomEntry.GetDynamicValue<int>("INCOMSUPPLYSEQ");
                incomEntry.SetDynamicObjectItemValue("INCOMSUPPLYNUMBER", targerSupplyNum + "-" + targerSupplySeq);

                incomEntry.SetDynamicObjectItemValue("Seq", incomSeq);
                incomEntrys.Add(incomEntry);
                incomSeq++;
            }

        }

        /// <summary>
        /// 缺料明细
        /// </summary>
        /// <param name="shorEntrys"></param>
        private void SetShorDatas(IGrouping<long, DynamicObject> igShorDatas, List<DynamicObject> shorEntrys,ref int shorSeq)
        {
            //赋值
            foreach (var shorEntry in igShorDatas)
            {
                //修改字段值
                //缺料订单行号：订单编号-订单行号
                var targerOrderNum = shorEntry.GetDynamicValue<string>("SHORORDERBILLNO");
                var targerOrderSeq = shorEntry.GetDynamicValue<int>("SHORORDERSEQ");
                shorEntry.SetDynamicObjectItemValue("SHORORDERNUMBER", targerOrderNum + "-" + targerOrderSeq);
                //缺料BOM编码：BOM编号-BOM行号
                var targerPPBOMNum = shorEntry.GetDynamicValue<string>("SHORPPBOMBILLNO");
                var targerPPBOMSeq = shorEntry.GetDynamicValue<int>("SHORPPBOMSEQ");
                shorEntry.SetDynamicObjectItemValue("SHORPPNUMBER", targerPPBOMNum + "-" + targerPPBOMSeq);

                // The running Seq is shared with the other shortage groups through ref, just as in
                // SetInComDatas.
                shorEntry.SetDynamicObjectItemValue("Seq", shorSeq);
                shorEntrys.Add(shorEntry);
                shorSeq++;
            }
            // A plan-dimension string is built for each row of this group from the material,
            // auxiliary property, BOM and MTO number fields, keyed by the row object. Each row
            // stores its string in SupplyPlanKey, which becomes part of the summary grouping key.
            Dictionary<DynamicObject, string> dicDemandDis = MFGServiceHelper.GetPlanDimensionString(this.View.Context, "SHORMATERIALID", "SHORAUXPROPID", "SHORBOMID", "SHORMTONO", igShorDatas.ToList());
            //更新缺料供应维度字符串
            foreach (var item in dicDemandDis)
            {
                item.Key["SupplyPlanKey"] = item.Value;
            }
        }

        /// <summary>
        /// 缺料汇总，构建后推式取值
        /// </summary>
        /// <param name="shorEntrys"></param>
        /// <param name="shorSumEntrys"></param>
        private void SetShorSumDatas(List<DynamicObject> shorEntrys, List<DynamicObject> shorSumEntrys, Kingdee.BOS.Core.Metadata.EntityElement.Entity shorSumEntity, int shorSumSeq)
        {
            // These are lookups for material inventory properties, material auxiliary properties
            // and flex dimension metadata. They stay empty when their queries return nothing, and
            // the matching sections below are then skipped.
            var dicMaterialInvInfos = new Dictionary<long, IGrouping<long, DynamicObject>>();
            var dicMaterialAuxInfos = new Dictionary<long, IGrouping<long, DynamicObject>>();
            var auxFlexDatas = new List<DynamicObject>();
            var dicAuxFlex = new Dictionary<long, IGrouping<long, DynamicObject>>();

            // No shortage rows means no summary rows and no material queries.
            if (shorEntrys.IsEmpty())
                return;

            // Each distinct combination of material, owner type, owner and SupplyPlanKey forms one
            // group, and each group becomes one summary row. The anonymous-type key compares by
            // value. For example, three rows for material 100 with the same owner and key and
            // BASESHORQTY values of 5, 3 and 2 form one group.
            var dicShorEntrys2 = shorEntrys.GroupBy(g => new
            {
                materialId = g.GetDynamicValue<long>("SHORMATERIALID_Id"),
                ownerTypeId = g.GetDynamicValue<string>("SHOROwnerTypeId"),
                ownerId = g.GetDynamicValue<long>("SHOROwnerID_Id"),
                supplyPlanKey = g.GetDynamicValue<string>("SupplyPlanKey")
            }).ToDictionary(d => d.Key);

        // The distinct material ids drive both material queries, one round each.
        var materials = shorEntrys.Select(s => s.GetDynamicValue<long>("SHORMATERIALID_Id")).Distinct().ToList();

            //物料库存信息
            var qryOption = new PCPlatQueryPPBOMOption();
            //物料Id
            qryOption.materialIds = materials;
            var materialInvInfosResult = PCPlatForgaldeRoHelper.GetMtrlInvDatas(this.Context, qryOption);
            //物料辅助属性信息
            var materialAuxInfosResult = PCPlatForgaldeRoHelper.GetMtrlAuxDatas(this.Context, qryOption);
            if (!materialInvInfosResult.IsEmpty())
            {
               dicMaterialInvInfos = materialInvInfosResult.GroupBy(g => g.GetDynamicValue<long>("FMATERIALID")).ToDictionary(d => d.Key);
            }
            if (!materialAuxInfosResult.IsEmpty())
            {
                dicMaterialAuxInfos = materialAuxInfosResult.GroupBy(g => g.GetDynamicValue<long>("FMATERIALID")).ToDictionary(d => d.Key);
            }
            //维度字段
            auxFlexDatas = PCPlatForgaldeRoHelper.GetAuxFlexDatas(Context);
            // Flex metadata is loaded without a filter and indexed by FID, which is matched
            // against the FAUXPROPERTYID values of the material auxiliary rows.
            if (!auxFlexDatas.IsEmpty())
            {
                dicAuxFlex = auxFlexDatas.GroupBy(g => g.GetDynamicValue<long>("FID")).ToDictionary(d => d.Key);
            }
            foreach (var data in dicShorEntrys2)
            {
                // A new sequential GUID per group is stamped on each detail row as GroupRowId and
                // on the summary row as SumGroupRowId. This is what links a summary row to its
                // detail rows.
                var groupRowIdInfo = SequentialGuid.NewGuid().ToString();
                var igdata = data.Value;
                foreach (var item in igdata)
                {
                    item.SetDynamicObjectItemValue("GroupRowId", groupRowIdInfo);
                }
                if (!igdata.IsEmpty())
                {
                    // Single-valued fields are taken from the group's first row. Material, owner
                    // type and owner are equal across the group by the grouping key. The unit, BOM
                    // and MTO number come from that first row only.
                    var shorSummData = new DynamicObject(shorSumEntity.DynamicObjectType);

                    // shorSumSeq is a by-value parameter, so numbering starts at the value passed
                    // in and rises by one per summary row.
                    shorSummData.SetDynamicObjectItemValue("Seq", shorSumSeq);
                    //物料编码
                    var targetMaterialId = igdata.FirstOrDefault().GetDynamicValue<long>("SHORMATERIALID_Id");
                    shorSummData.SetDynamicObjectItemValue("SHORSUMMTRLID_Id", targetMaterialId);

                    //辅助属性
                    if (dicMaterialAuxInfos.TryGetValue(targetMaterialId, out IGrouping<long, DynamicObject> igAuxInfos))
                    {
                        //属性类等字段取维度物料类，维度ID取维度ID，其他赋引用字段
                        var lstGroupAuxprop = igAuxInfos.Select(s => s.GetDynamicValue<long>("FAUXPROPERTYID")).Distinct().ToList();
                        // A new auxiliary property object of the same type as the first row's is
                        // built. Only the dimensions configured for this material are copied into
                        // it.
                        var demandAuxObj = igdata.FirstOrDefault().GetDynamicValue<DynamicObject>("SHORAUXPROPID");
                        var shorAuxObj = new DynamicObject(demandAuxObj.DynamicObjectType);
                        foreach (var groupAuxpropId in lstGroupAuxprop)
                        {
                            if (dicAuxFlex.TryGetValue(groupAuxpropId, out IGrouping<long, DynamicObject> igGroupAuxpropDatas))
                            {
                                var valueType = igGroupAuxpropDatas.FirstOrDefault().GetDynamicValue<string>("FVALUETYPE");
                                // The field names are derived from the dimension id. Id 100001
                                // gives the value field F100001_ID and the reference field
                                // F100001.
                                var valueField = "F" + groupAuxpropId + "_ID";
                                var refField = "F" + groupAuxpropId;

                                // When FVALUETYPE is "2", only the plain value under F{id} is
                                // copied. Otherwise both the id under F{id}_ID and the referenced
                                // object under F{id} are copied.
                                if (valueType == "2")
                                {
                                    valueField = "F" + groupAuxpropId;


                                    var dataIdOrValue = demandAuxObj.GetDynamicValue<string>(valueField);
                                    shorAuxObj.SetDynamicObjectItemValue(valueField, dataIdOrValue);
                                }
                                else
                                {
                                    var dataIdOrValue = demandAuxObj.GetDynamicValue<string>(valueField);
                                    shorAuxObj.SetDynamicObjectItemValue(valueField, dataIdOrValue);
                                    var dataObj = demandAuxObj.GetDynamicValue<DynamicObject>(refField);
                                    shorAuxObj.SetDynamicObjectItemValue(refField, dataObj);

                                }
                            }
                        }
                        shorSummData.SetDynamicObjectItemValue("SHORSUMAUXPROPID", shorAuxObj);
                    }

                    //库存属性
                    if (dicMaterialInvInfos.TryGetValue(targetMaterialId, out IGrouping<long, DynamicObject> igInvInfos))
                    {
                        // The inventory property ids 10003 and 10006 on the material decide
                        // whether the first row's BOM id and MTO number are carried to the
                        // summary. Without a match, those summary fields stay unset.
                        var lstGroupInvp = igInvInfos.Select(s => s.GetDynamicValue<long>("FINVPTYID")).Distinct().ToList();
                        if (lstGroupInvp.Contains(10003))
                        {
                            // BOMID
                            var targerBomId = igdata.FirstOrDefault().GetDynamicValue<long>("SHORBOMID_Id");
                            shorSummData.SetDynamicObjectItemValue("SHORSUMBOMID_Id", targerBomId);
                        }
                        if (lstGroupInvp.Contains(10006))
                        {
                            // MTONO
                            var targerMtoNo = igdata.FirstOrDefault().GetDynamicValue<string>("SHORMTONO");
                            shorSummData.SetDynamicObjectItemValue("SHORSUMMTONO", targerMtoNo);
                        }

                    }

                    var ownerTypeCode = igdata.FirstOrDefault().GetDynamicValue<string>("SHOROwnerTypeId");
                    shorSummData.SetDynamicObjectItemValue("SHORSUMOwnerTypeId", ownerTypeCode);

                    var ownerId = igdata.FirstOrDefault().GetDynamicValue<long>("SHOROwnerID_Id");
                    shorSummData.SetDynamicObjectItemValue("SHORSUMOwnerID_Id", ownerId);

                    var baseUnitId = igdata.FirstOrDefault().GetDynamicValue<long>("SHORBASEUNITID_Id");
                    shorSummData.SetDynamicObjectItemValue("SHORSUMBASEUnitID_Id", baseUnitId);

                    // Quantity is the only summed value. In the example above, 5 + 3 + 2 gives a
                    // BASESHORSUMQTY of 10.
                    var totalQty = igdata.Sum(s => s.GetDynamicValue<decimal>("BASESHORQTY"));
                    shorSummData.SetDynamicObjectItemValue("BASESHORSUMQTY", totalQty);

                    //供需状态行ID对应
                    shorSummData.SetDynamicObjectItemValue("SumGroupRowId", groupRowIdInfo);

                    shorSumEntrys.Add(shorSummData);
                    shorSumSeq++;
                }
            }
        }

        /// <summary>
        /// 生成预留数据
        /// </summary>
        /// <param name="e"></param>
        private void CreateReserve(BarItemClickEventArgs e)
        {
            // The checks run in this order, and each one cancels the click and stops at the first
            // failure: reserve parameter, empty order grid, nothing checked, no production or
            // outsourcing rows, mixed order types, zero kit quantity, and disallowed status. The
            // parameter is read from the MFG_PLNParam profile with false as the default, so a
            // missing setting blocks creation.
            bool param = MFGServiceHelper.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "IsEnableReserve", false);
            if (!param)
            {
                View.ShowErrMessage(ResManager.LoadKDString("计划管理参数未启用预留，无法使用预留创建", "0151515153521030042801", SubSystemType.MFG),  "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }

            DynamicObjectCollection entrys = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity");
            if (entrys.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体无数据，无法使用预留创建", "0151515153521030042802", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            // IsSelect marks the checked rows, and only those rows are considered.
            var selectedEntrys = entrys.Where(w => w.GetDynamicValue<bool>("IsSelect")).ToList();

            if (selectedEntrys.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体没有选择任何行，无法使用预留创建", "0151515153521030042803", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            var targetDatas = selectedEntrys.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id") == "PRD_MO"
                                       || w.GetDynamicValue<string>("ORDERFORMID_Id") == "SUB_SUBREQORDER").ToList();
            if (targetDatas.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体选中行不是生产、委外订单，无法使用预留创建", "0151515153521030042804", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            // Production and outsourcing rows open different reserve forms, so the selection may
            // contain only one of the two types.
            var lstOrderType = targetDatas.Select(s => s.GetDynamicValue<string>("ORDERFORMID_Id")).Distinct().ToList();
            if (lstOrderType.Count > 1)
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体选择行存在生产、委外订单，请分开对生产、委外订单进行预留创建", "0151515153521030042805", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            //库存齐套数量
            var filterData = targetDatas.Where(w => w.GetDynamicValue<decimal>("INVCOMQTY") > 0).ToList();
            if (filterData.IsEmpty())
            {
                this.View.ShowMessage("订单信息表体选择行的库存齐套数量等于零,无法使用预留创建");
                e.Cancel = true;
                return;
            }
            //排除状态为“计划”、“结案”、“挂起”的行
            var notAllowStatus = filterData.Where(w =>w.GetDynamicValue<string>("OrderStatus")!= "1"
                                                  && w.GetDynamicValue<string>("OrderStatus") != "6"
                                                  && w.GetDynamicValue<string>("OrderStatus") != "7").ToList();
            // notAllowStatus keeps the rows whose OrderStatus is none of "1", "6" and "7". These
            // are the rows actually passed on to the reserve form.
            if (notAllowStatus.IsEmpty())
            {
                View.ShowErrMessage(ResManager.LoadKDString("所选的订单分录是计划、结案、结算或挂起状态，无法使用预留创建", "0151515153521030042807", SubSystemType.MFG), "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            //订单
            if (lstOrderType.FirstOrDefault() == "PRD_MO")
            {
                // The reserve form receives the distinct order entry ids under MOENTRYIDS and the
                // filtered row objects under PCPLATDATAS. It opens inside this page's container.
                var moEntryIds = notAllowStatus.Select(s => s.GetDynamicValue<long>("ORDERENTRYID")).Distinct().ToList();
                var showParam = new DynamicFormShowParameter();
                showParam.OpenStyle.ShowType = ShowType.InContainer;

                showParam.FormId = "PRD_REQORDERRESERVE";

                showParam.CustomComplexParams.Add("MOENTRYIDS", moEntryIds.Distinct().ToList());
                //传递数据
                showParam.CustomComplexParams.Add("PCPLATDATAS", notAllowStatus);
                // 父容器标识（会影响弹出表单的大小及标题栏样式)
                showParam.ParentPageId = this.View.PageId;
                View.ShowForm(showParam);
            }
            //委外订单
            if (lstOrderType.FirstOrDefault() == "SUB_SUBREQORDER")
            {
                // Outsourcing rows go to SUB_REQORDERRESERVE with SUBENTRYIDS. At most one of the
                // two branches runs, because lstOrderType holds a single value.
                var SubEntryIds = notAllowStatus.Select(s => s.GetDynamicValue<long>("ORDERENTRYID")).Distinct().ToList();
                var showParam = new DynamicFormShowParameter();
                showParam.OpenStyle.ShowType = ShowType.InContainer;

                showParam.FormId = "SUB_REQORDERRESERVE";

                showParam.CustomComplexParams.Add("SUBENTRYIDS", SubEntryIds.Distinct().ToList());
                //传递数据
                showParam.CustomComplexParams.Add("PCPLATDATAS", notAllowStatus);
                // 父容器标识（会影响弹出表单的大小及标题栏样式)
                showParam.ParentPageId = this.View.PageId;
                View.ShowForm(showParam);
            }
        }

        /// <summary>
        /// 释放预留数据
        /// </summary>
        /// <param name="e"></param>
        private void ReleaseReserve(BarItemClickEventArgs e)
        {
            // Release shares the first four checks with creation but accepts mixed order types,
            // handling each type separately below.
            bool param = MFGServiceHelper.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "IsEnableReserve", false);
            if (!param)
            {
                View.ShowErrMessage(ResManager.LoadKDString("计划管理参数未启用预留，无法使用预留释放", "0151515153521030042808", SubSystemType.MFG), "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }

            DynamicObjectCollection entrys = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity");
            if (entrys.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体无数据，无法使用预留释放", "0151515153521000022785", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            var selectedEntrys = entrys.Where(w => w.GetDynamicValue<bool>("IsSelect")).ToList();

            if (selectedEntrys.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体没有选择任何行，无法使用预留释放", "0151515153521000022786", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            var targetDatas = selectedEntrys.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id") == "PRD_MO"
                                       || w.GetDynamicValue<string>("ORDERFORMID_Id") == "SUB_SUBREQORDER").ToList();
            if (targetDatas.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体选中行不是生产、委外订单，无法使用预留释放", "0151515153521000022787", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }

            var dataPrd = targetDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id") == "PRD_MO").ToList();
            var dataSub = targetDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id") == "SUB_SUBREQORDER").ToList();

            // Both permissions are checked whatever the selection holds. A type whose rows lack
            // permission gets one failed result, and its rows are not released. The other type
            // still proceeds.
            var context = View.Context;
            PermissionAuthResult resultPrd = PermissionServiceHelper.FuncPermissionAuth(context, new BusinessObject
            {
                Id = "PRD_MO"
            }, "c69b26423c8a4ceeb256d3bffe6e0344");

            PermissionAuthResult resultSub = PermissionServiceHelper.FuncPermissionAuth(View.Context, new BusinessObject
            {
                Id = "SUB_SUBREQORDER"
            }, "c69b26423c8a4ceeb256d3bffe6e0344");
            // operateResult collects the permission failures and every per-row message from
            // ReleaseReserveLink. It is shown once at the end.
            var operateResult = new OperateResultCollection();
            //无生产订单权限
            if (!dataPrd.IsEmpty()&&!resultPrd.Passed)
            {
                var operateResultPrd = new OperateResult
                {
                    Message = ResManager.LoadKDString("您没有“生产订单”的“预留释放”权限！",
                        "0151515153521000022788", SubSystemType.MFG)
                    ,
                    SuccessStatus = false
                };
                operateResult.Add(operateResultPrd);
            }
            //无委外订单权限
            if (!dataSub.IsEmpty() && !resultSub.Passed)
            {
                var operateResultSub = new OperateResult
                {
                    Message = ResManager.LoadKDString("您没有“委外订单”的“预留释放”权限！",
                        "0151515153521030042813", SubSystemType.MFG)
                    ,
                    SuccessStatus = false
                };
                operateResult.Add(operateResultSub);
            }
            //生产订单
            if (!dataPrd.IsEmpty() && resultPrd.Passed)
            {
                var lstPrdReleaseRow = new List<ReleaseRowInfo>();
                foreach (var prdData in dataPrd)
                {
                    // ORDERID and ORDERENTRYID are read as strings because the release row info
                    // identifies bills by string ids.
                    var interId = prdData.GetDynamicValue<string>("ORDERID");
                    var entryId = prdData.GetDynamicValue<string>("ORDERENTRYID");
                    var rowInfo = new ReleaseRowInfo("PRD_MO", interId, entryId);
                    lstPrdReleaseRow.Add(rowInfo);
                }
                // Production rows are released and logged under PRD_MO before outsourcing rows
                // under SUB_SUBREQORDER. Each call loads its own form metadata.
                this.ReleaseReserveLink(lstPrdReleaseRow, operateResult, "PRD_MO");

            }
            //委外订单
            if (!dataSub.IsEmpty() && resultSub.Passed)
            {
                var lstSubReleaseRow = new List<ReleaseRowInfo>();
                foreach (var subData in dataSub)
                {
                    var interId = subData.GetDynamicValue<string>("ORDERID");
                    var entryId = subData.GetDynamicValue<string>("ORDERENTRYID");
                    var rowInfo = new ReleaseRowInfo("SUB_SUBREQORDER", interId, entryId);
                    lstSubReleaseRow.Add(rowInfo);
                }
                this.ReleaseReserveLink(lstSubReleaseRow, operateResult,"SUB_SUBREQORDER");
            }
            // BOS_BatchTips shows all collected results together, successes and failures alike.
            this.View.ShowOperateResult(operateResult, "BOS_BatchTips");

        }
        /// <summary>
        /// 预留释放服务添加单个单据方法
        /// </summary>
        /// <param name="lstReleaseRow">需要释放的单据集合</param>
        /// <param name="resultCollection">操作结果，会将日志添加到结果</param>
        /// <param name="formId">单据对应的单据标识</param>
        public void ReleaseReserveLink(List<ReleaseRowInfo> lstReleaseRow, OperateResultCollection resultCollection, string formId)
        {
            // An empty list returns before any service call or log entry.
            if (lstReleaseRow.IsEmpty())
            {
                return;
            }

            //获取所有单据的所有关联信息
              List<OriBillInfo> allBillInfos = new List<OriBillInfo>();
             //提供单据信息
             /*提供单据为
                                    提供单据：上游、父级            需求单据：下游
                     SrcFormID       to    ParentFormID              DemandFormID    
                     SrcInterID      to    ParentInterID             DemandInterID 
                     SrcEntryID      to    ParentEntryID             DemandEntryID 
               */
              DynamicObject[] allReserveLinkByReleseRows = ReserveLinkServiceHelper.GetAllRelationLink(this.View.Context, lstReleaseRow.Cast<OriBillInfo>().ToList());
              // Every bill touched by any reserve link of these rows is collected: the source,
              // parent and demand sides of each link. A release row counts as reserved when its
              // key appears anywhere in this list.
              foreach (var linkInfo in allReserveLinkByReleseRows)
              {
                  allBillInfos.Add(new OriBillInfo(linkInfo.GetDynamicObjectItemValue<string>("SrcFormID_Id", ""), linkInfo.GetDynamicObjectItemValue<string>("SrcInterID", ""), linkInfo.GetDynamicObjectItemValue<string>("SrcEntryID", "")));
                  allBillInfos.Add(new OriBillInfo(linkInfo.GetDynamicObjectItemValue<string>("ParentFormID_Id", ""), linkInfo.GetDynamicObjectItemValue<string>("ParentInterID", ""), linkInfo.GetDynamicObjectItemValue<string>("ParentEntryID", "")));
                  allBillInfos.Add(new OriBillInfo(linkInfo.GetDynamicObjectItemValue<string>("DemandFormID_Id", ""), linkInfo.GetDynamicObjectItemValue<string>("DemandInterID", ""), linkInfo.GetDynamicObjectItemValue<string>("DemandEntryID", "")));
                  // Entity holds the supply rows of a link, and each supply bill is counted as
                  // related too.
                  var lstSupplyRowInfo = linkInfo["Entity"] as DynamicObjectCollection;
                  foreach (var supplyInfo in lstSupplyRowInfo)
                  {
                      allBillInfos.Add(new OriBillInfo(supplyInfo.GetDynamicObjectItemValue<string>("SupplyFormID_Id", ""), supplyInfo.GetDynamicObjectItemValue<string>("SupplyInterID", ""), supplyInfo.GetDynamicObjectItemValue<string>("SupplyEntryID", "")));
                  }
              }

              // The order form's metadata supplies the bill-number field and the entry used for
              // the messages, and the subsystem id used for the operation log.
              var metaData = (FormMetadata)MetaDataServiceHelper.Load(this.Context, formId, true);
              //设置单据实现的接口
              string strEntity = (formId == "PRD_MO") ? "FTreeEntity" : "FTreeEntity";
              // Both branches of the ternary yield FTreeEntity, so production and outsourcing
              // orders use the same entry.
              Kingdee.BOS.Core.Metadata.EntityElement.Entity opEntry = metaData.BusinessInfo.GetEntity(strEntity);

              // Each row key is mapped to text holding the bill number and entry sequence. A row
              // missing from the map shows an empty name in its message.
              Dictionary<string, string> reformFormIdAndEntryIds = GetBillNOAndSeqNo(opEntry, lstReleaseRow, metaData);
              foreach (var operateInfo in lstReleaseRow)
              {
                  // Key comparison against the collected related bills ignores case.
                  bool IsNotContains = ListUtils.IsEmpty(allBillInfos.Where(p => StringUtils.EqualsIgnoreCase(p.GetPkKey(), operateInfo.GetPkKey())));
                  string curName = operateInfo.GetPkKey();
                  string curValue = string.Empty;
                  if (reformFormIdAndEntryIds.Keys.Contains(curName))
                  {
                      curValue = reformFormIdAndEntryIds[curName];
                  }

                  // A row with no reserve relation yields a failed result. Every other row yields
                  // a success result at this point, before the release service call below.
                  if (IsNotContains)
                  {
                      //日志行ID
                      Guid LogEntryId = SequentialGuid.NewGuid();
                      var formId1 = LogEntryId.ToString();
                      //操作失败
                      var opSuccessInfo = new OperateResult
                      {
                          Message = string.Format(ResManager.LoadKDString("{0}不存在预留关系", "015065000003364", SubSystemType.MFG), curValue),
                          SuccessStatus = false
                      };
                      resultCollection.Add(opSuccessInfo);
                      continue;
                  }

                  //日志行ID
                  var logEntryId = SequentialGuid.NewGuid().ToString();
                  //操作成功
                  var opSuccessInfo2 = new OperateResult
                  {
                      Message = string.Format(ResManager.LoadKDString("{0}手工释放预留成功", "015065000003365", SubSystemType.MFG), curValue)
                  };
                  resultCollection.Add(opSuccessInfo2);
              }





              // All rows in lstReleaseRow are passed to the release, including those without a
              // relation. The collected results are then written to the system operate log under
              // this form's subsystem.
              var args = new ReserveArgs<ReleaseRowInfo>();
              args.SelectRows = lstReleaseRow;
              //释放预留
              ReserveLinkServiceHelper.ReleaseReserveLinkAndCleanLinkLog(this.View.Context, args, OperateOption.Create());
              //执行完记录操作日志
              //写操作日志
              MFGCommonUtil.WriteSystemOperateLog(View.Context, metaData.BusinessInfo.GetForm().SubsysId, formId, ResManager.LoadKDString("预留释放", "0151515153521030042814", SubSystemType.MFG), resultCollection);
        }


        /// <summary>
        /// 获取需求说明字符串
        /// </summary>
        /// <param name="lstReleaseRow"></param>
        /// <param name="metaData"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetBillNOAndSeqNo(Kingdee.BOS.Core.Metadata.EntityElement.Entity opEntry,  List<ReleaseRowInfo> lstReleaseRow, FormMetadata metaData)
        {
            Dictionary<string, string> rstValue = new Dictionary<string, string>();
            // InterIDs are boxed as objects so they can serve as primary keys for LoadFromCache.
            // Duplicates are removed before loading.
            var lstInterIds = lstReleaseRow.Select(p => p.InterID as object).ToList();
            Kingdee.BOS.Core.Metadata.FieldElement.Field billNoField = metaData.BusinessInfo.GetBillNoField();
            if (billNoField == null)
            {
                return rstValue;
            };// 获取编号字段  
            DynamicObject[] billColl = BusinessDataServiceHelper.LoadFromCache(this.View.Context, lstInterIds.Distinct().ToArray(), metaData.BusinessInfo.GetDynamicObjectType());
            // 根据主键引用加载加载业务对象集合
            if (ListUtils.IsEmpty(billColl))
            {
                return rstValue;
            }
            // Bills are indexed by their Id as text, matching the string InterID of each release
            // row.
            var dicBillColl = billColl.GroupBy(g => g["Id"].ToString()).ToDictionary(k => k.Key, v => v.ToList());
            foreach (var release in lstReleaseRow)
            {
                var targetKey = string.Empty;
                // A row whose bill is not found in the cache gets no entry in the map.
                if (dicBillColl.TryGetValue(release.InterID, out List<DynamicObject> lstTargetData))
                {
                  
                    var data = lstTargetData.FirstOrDefault();
                    // 获取当前业务对象记录  
                    if (data == null)
                    {
                        continue;
                    }
                    string strBillNo = string.Empty;
                    // 开始拼装
                    strBillNo = data[billNoField.PropertyName].ToString();
                    // A blank bill number also leaves the row out of the map. Otherwise the text
                    // starts with the bill number, for example MO0001 followed by ",2nd entry"
                    // style wording from the resource.
                    if (!string.IsNullOrWhiteSpace(strBillNo))
                    {
                        targetKey = string.Format(ResManager.LoadKDString("单据编号:{0}", "015065000003366", SubSystemType.MFG), strBillNo);
                        // The entry sequence is appended only when the operated entity is an entry
                        // entity. Without a matching entry, only the bill-number part is kept.
                        if ((object)opEntry is EntryEntity)
                        {//如果是分录格式
                            // The loaded bill's entries are indexed by Id text and matched with
                            // the EntryID of the release row.
                            DynamicObjectCollection entryColl = data[opEntry.DynamicProperty.Name] as DynamicObjectCollection;
                            //获取到fformid获取到这个的id
                            var dicEntryColl = entryColl.GroupBy(g => g["Id"].ToString()).ToDictionary(k => k.Key, v => v.ToList());
                            if (dicEntryColl.TryGetValue(release.EntryID, out List<DynamicObject> lstEntryColl))
                            {
                                var targetEntry = lstEntryColl.FirstOrDefault();
                                if (targetEntry == null)
                                {
                                    continue;
                                }
                                // The sequence is read through the entity's sequence property and
                                // converted to int for the message.
                                var curSeq = opEntry.SeqDynamicProperty.GetValue(targetEntry);
                                if (curSeq != null)
                                {
                                    int intSeq = Convert.ToInt32(curSeq);
                                    targetKey = targetKey + string.Format(ResManager.LoadKDString(",第{0}分录", "015065000003367", SubSystemType.MFG), intSeq);
                                };
                                // 添加行 
                            }
                   
                     }
                        rstValue[release.GetPkKey()] = targetKey;
                       
                    }
                }
            }
            return rstValue;
        }

        /// <summary>
        /// 预留修改
        /// </summary>
        /// <param name="e"></param>
        private void ReserveEdit(BarItemClickEventArgs e)
        {
            // Edit applies the same first checks as creation, including the single-type rule. It
            // then requires the reserve-edit permission for the selected order type only.
            bool param = MFGServiceHelper.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "IsEnableReserve", false);
            if (!param)
            {
                View.ShowErrMessage(ResManager.LoadKDString("计划管理参数未启用预留，无法使用预留修改", "0151515153521030042815", SubSystemType.MFG), "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }

            DynamicObjectCollection entrys = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity");
            if (entrys.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体无数据，无法使用预留修改", "0151515153521000022792", SubSystemType.MFG),MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            var selectedEntrys = entrys.Where(w => w.GetDynamicValue<bool>("IsSelect")).ToList();

            if (selectedEntrys.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体没有选择任何行，无法使用预留修改", "0151515153521000022793", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            var targetDatas = selectedEntrys.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id") == "PRD_MO"
                   || w.GetDynamicValue<string>("ORDERFORMID_Id") == "SUB_SUBREQORDER").ToList();
            if (targetDatas.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体选中行不是生产、委外订单，无法使用预留修改", "0151515153521030042818", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            var lstOrderType = targetDatas.Select(s => s.GetDynamicValue<string>("ORDERFORMID_Id")).Distinct().ToList();
            if (lstOrderType.Count > 1)
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体选择行存在生产、委外订单，请分开对生产、委外订单进行预留修改", "0151515153521030042819", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            var orderType = lstOrderType.FirstOrDefault();
            // Both permissions are queried, but only the one for the selected order type can block
            // the action.
            PermissionAuthResult resultPrd = PermissionServiceHelper.FuncPermissionAuth(View.Context, new BusinessObject
            {
                Id = "PRD_MO"
            }, "9926a6de14fb4dc2a533c2fbc2a33cf8");
            PermissionAuthResult resultSub = PermissionServiceHelper.FuncPermissionAuth(View.Context, new BusinessObject
            {
                Id = "SUB_SUBREQORDER"
            }, "9926a6de14fb4dc2a533c2fbc2a33cf8");
            if (orderType == "PRD_MO" && !resultPrd.Passed)
            {
                this.View.ShowMessage(ResManager.LoadKDString("您没有“生产订单”的“预留修改”权限！", "0151515153521030042820", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            if (orderType == "SUB_SUBREQORDER" && !resultSub.Passed)
            {
                this.View.ShowMessage(ResManager.LoadKDString("您没有“委外订单”的“预留修改”权限！", "0151515153521030042821", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }

            // The option object reaches PLN_RESERVEEDIT through the session. It carries the order
            // form's metadata, an empty reserve-type key, the FTreeEntity entry, and one bill info
            // per row.
            var lstReserveOption = new ReserveViewOpenOption();
            var metaData = (FormMetadata)MetaDataServiceHelper.Load(this.Context, orderType, true);
            lstReserveOption.OperationBillBusinessInfo = metaData.BusinessInfo;
            lstReserveOption.ReturnType = "2";//1,修改供需 2,修改状态
            lstReserveOption.ReserveTypeFieldKey = string.Empty;
            lstReserveOption.OperationEntryKey = orderType == "PRD_MO" ? "FTreeEntity" : "FTreeEntity";
            var lstRow = new List<OriBillInfo>();
            // All targetDatas rows are passed on, including rows that creation would drop for
            // quantity or status.
            foreach (var data in targetDatas)
            {
                var interid = data.GetDynamicValue<string>("ORDERID");
                var entryid = data.GetDynamicValue<string>("ORDERENTRYID");
                var oriBillInfo = new OriBillInfo(orderType, interid, entryid);
                lstRow.Add(oriBillInfo);
            }
            lstReserveOption.OperationBillInfo = lstRow;

            ShowReserveView(lstReserveOption);
        }
        /// <summary>
        /// 显示预留修改界面
        /// </summary>
        /// <param name="inputParam"></param>
        private void ShowReserveView(object inputParam)
        {
            // inputParam is handed to the opened form through View.Session under FormInputParam.
            // The entry is removed when that form closes, so a later open cannot pick up stale
            // input.
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            //设置父页面
            parameter.ParentPageId = this.View.PageId;
            //设置是否允许多选
            parameter.MultiSelect = false;
            // Multiple selection is off and no return value is read. The close callback only
            // clears the session entry.
            parameter.FormId = "PLN_RESERVEEDIT";
            if (inputParam != null)
            {
                this.View.Session["FormInputParam"] = inputParam;
            }
            this.View.ShowForm(parameter, delegate (FormResult result)
            {
                if (inputParam != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }
        private void ReserveLinkQuery(BarItemClickEventArgs e)
        {
            // The relation query needs no reserve parameter and no order-type filter. Every
            // checked row is passed on, whatever its form id.
            DynamicObjectCollection entrys = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity");
            if (entrys.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体无数据，无法使用预留关系综合查询", "0151515153521030042822", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            var selectedEntrys = entrys.Where(w => w.GetDynamicValue<bool>("IsSelect")).ToList();

            if (selectedEntrys.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息表体没有选择任何行，无法使用预留关系综合查询", "0151515153521030042823", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            // The query option carries one entry per checked row, holding its form id, internal
            // id, entry id and a control entity.
            ReserveQueryOption param = new ReserveQueryOption();
            List<ReserveQueryBillInfo> lstReserveQueryBillInfo = new List<ReserveQueryBillInfo>();
            
            foreach (var entryRow in selectedEntrys)
            {
                var formId = entryRow.GetDynamicValue<string>("ORDERFORMID_Id");
                var interId = entryRow.GetDynamicValue<string>("ORDERID");
                var entryId = entryRow.GetDynamicValue<string>("ORDERENTRYID");
                // Both branches give FTreeEntity as the control entity.
                var dstControlEntity = formId == "PRD_MO" ? "FTreeEntity" : "FTreeEntity";
                ReserveQueryBillInfo itemB = new ReserveQueryBillInfo
                {
                    BillInfo = new OriBillInfo
                    {
                        FormID = formId,
                        InterID = interId,
                        EntryID = entryId
                    },
                    DstControlEntity = dstControlEntity
                };
                lstReserveQueryBillInfo.Add(itemB);
            }
            param.BillInfos = lstReserveQueryBillInfo;


            if (param != null)
            {
                //显示预留综合查询界面
                ShowReserveLinkQuery(param);
            }
        }

        /// <summary> 预留关系综合查询
        /// 弹出预留综合查询界面
        /// </summary>
        /// <param name="inputParam"></param>
        private void ShowReserveLinkQuery(object inputParam)
        {
            PermissionAuthResult PermissionAuthResult = null;
            var businessObject = new BusinessObject();
            businessObject.Id = "PLN_RESERVELINKQUERY";
            // The query form needs its own permission. Without it a warning is shown and nothing
            // opens.
            PermissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!PermissionAuthResult.Passed)
            {
                // The warning callback does nothing, and the method returns without opening the
                // form.
                this.View.ShowWarnningMessage(string.Format(ResManager.LoadKDString("当前用户没有预留综合查询的查看权限！", "001003000000475", SubSystemType.BASE)), "", MessageBoxOptions.OK, delegate (MessageBoxResult msgResult)
                {
                }, MessageBoxType.Advise);
                return;
            }
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.ParentPageId = this.View.PageId;
           parameter.FormId = "PLN_RESERVELINKQUERY";
            if (inputParam != null)
            {
                this.View.Session["FormInputParam"] = inputParam;
            }
            this.View.ShowForm(parameter, delegate (FormResult results)
            {
                if (inputParam != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }
        /// <summary>
        /// 统一加载自定义字段 FI-425398
        /// </summary>
        private void LoadCustProperty()
        {
            // These loaders run inside the export task after the grids hold their data. Each one
            // works on this.View.Model.DataObject and is skipped when the form has no operation
            // with its map number.
            LoadOrderCustProperty();//订单的自定义字段
            LoadPPBOMCustProperty();//物料需求清单的自定义字段
            LoadInComPPBOMCustProperty();//物料需求的预计入的自定义字段
            LoadInComCustProperty();//预计入的自定义字段
            LoadShorPPBOMCustProperty();//物料需求的缺料清单的自定义字段
        }
        /// <summary>
        /// 自定义字段：订单  FI-425161
        /// </summary>
        protected virtual void LoadOrderCustProperty()
        {
            // The extension map operation must be configured on this form. The option then tells
            // the service which grid to fill and which of its columns hold the bill's form id,
            // internal id and entry id.
            var efm = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtOrderFieldMaps")).FirstOrDefault();
            if (efm.IsNullOrEmpty())
                return;

            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PLN_PCPLATFORM";
            option.EntryKey = "FOrderEntity";
            option.EntryProp = "OrderEntity";
            option.OperationNumber = "ExtOrderFieldMaps";
            option.BillFormIdKey = "FORDERFORMID";
            option.BillInterIdKey = "FORDERID";
            option.BillEntryIdKey = "FORDERENTRYID";
            option.Data = this.View.Model.DataObject;
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }
        /// <summary>
        /// 自定义字段：物料需求清单 FI-425161
        /// </summary>
        protected virtual void LoadPPBOMCustProperty()
        {
            // The material grid is keyed by its material-list form id, internal id and entry id
            // columns.
            var efm = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtPPBOMFieldMaps")).FirstOrDefault();
            if (efm.IsNullOrEmpty())
                return;

            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PLN_PCPLATFORM";
            option.EntryKey = "FPPBOMEntity";
            option.EntryProp = "PPBOMEntity";
            option.OperationNumber = "ExtPPBOMFieldMaps";
            option.BillFormIdKey = "FPPFORMID";
            option.BillInterIdKey = "FPPID";
            option.BillEntryIdKey = "FPPBOMENTRYID";
            option.Data = this.View.Model.DataObject;
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }
        /// <summary>
        /// 自定义字段：物料需求的预计入 FI-425161
        /// </summary>
        protected virtual void LoadInComPPBOMCustProperty()
        {
            // This fills the INCOMEntity grid using its material-list columns as the bill keys.
            // LoadInComCustProperty fills the same grid keyed by its supply columns.
            var efm = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtIMPPBOMFieldMaps")).FirstOrDefault();
            if (efm.IsNullOrEmpty())
                return;

            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PLN_PCPLATFORM";
            option.EntryKey = "FINCOMEntity";
            option.EntryProp = "INCOMEntity";
            option.OperationNumber = "ExtIMPPBOMFieldMaps";
            option.BillFormIdKey = "FINCOMPPFORMID";
            option.BillInterIdKey = "FINCOMPPBOMID";
            option.BillEntryIdKey = "FINCOMPPBOMENTRYID";
            option.Data = this.View.Model.DataObject;
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }
        /// <summary>
        /// 自定义字段：预计入 FI-425161
        /// </summary>
        protected virtual void LoadInComCustProperty()
        {
            // This is the receipt grid again, this time keyed by the supply bill columns, so
            // custom fields of the supplying bills are filled.
            var efm = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtInComFieldMaps")).FirstOrDefault();
            if (efm.IsNullOrEmpty())
                return;

            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PLN_PCPLATFORM";
            option.EntryKey = "FINCOMEntity";
            option.EntryProp = "INCOMEntity";
            option.OperationNumber = "ExtInComFieldMaps";
            option.BillFormIdKey = "FINCOMFORMID";
            option.BillInterIdKey = "FINCOMSUPPLYID";
            option.BillEntryIdKey = "FINCOMSUPPLYENTRYID";
            option.Data = this.View.Model.DataObject;
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }
        /// <summary>
        /// 自定义字段：物料需求的缺料 FI-425161
        /// </summary>
        protected virtual void LoadShorPPBOMCustProperty()
        {
            // The shortage grid is keyed by the shortage row's material-list form id, internal id
            // and entry id columns.
            var efm = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtShorFieldMaps")).FirstOrDefault();
            if (efm.IsNullOrEmpty())
                return;

            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PLN_PCPLATFORM";
            option.EntryKey = "FSHORTAGEEntity";
            option.EntryProp = "SHORTAGEEntity";
            option.OperationNumber = "ExtShorFieldMaps";
            option.BillFormIdKey = "FSHORFORMID";
            option.BillInterIdKey = "FSHORPPBOMID";
            option.BillEntryIdKey = "FSHORPPBOMENTRYID";
            option.Data = this.View.Model.DataObject;
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }

        protected virtual void DoEmptyFunction()
        {
        }
    }
}
