/*
 * Fills the order grid of the production-control platform form inside a background task that shows
 * a loading form with progress. There are two entry points. One loads production and subcontract
 * orders only when the matching filter flags are set. The other first optionally adds lower-level
 * materials through a BOM expansion and then always loads both order sets. Both pass rows through
 * FillEntryDatasByMoOrSubDatas with a shared ref sequence counter, then load PPBOM data, custom
 * properties and the confirm-use-rate, refresh the grid, and run SetFieldControl to enable or
 * disable each row's editors from its source form, status and the authMoResult and authSubResult
 * fields. CalPlanFinishDate separately recomputes one row's planned finish date from its start
 * date through a calendar-based date service.
 */
using System;
using System.Linq;
using Kingdee.BOS.Log;
using System.Collections.Generic;

using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Bill;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS.Core.Metadata.FormElement;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.BizService.ServiceExpr;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        //过滤结果弹出界面
        private void FillEntrysFromMoOrSubDatas()
        {
            // The TaskProxyItem describes the background job shown by the loading form; every
            // progress call inside the callback reports against its TaskId.
            var param = new TaskProxyItem();
            List<object> ps = new List<object> { this.Context};
            //设置进程等待的刷新的时长（秒）
            param.ProgressQueryInterval = 1;
            param.Title = ResManager.LoadKDString("生管平台过滤....", "0151515153521030045567", SubSystemType.MFG);
            //定义后台业务执行体，该委托方法即为后台业务执行体。
            param.BizActionCallback = o =>
            {
                // The whole load runs inside this try, so a failure at any stage is logged under
                // "PLN" and shown as an error message instead of leaving the callback; rows
                // cleared earlier stay cleared, and rows already appended stay in the grid.
                try
                {


                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在获取生产订单数据", "0151515153521000022734", SubSystemType.MFG));
                    // Progress steps through 10, 40, 60, 80, 90 and 95 as the stages finish; the
                    // values only drive the loading display and gate nothing.
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 10);

                    // seq starts at 1 and is passed by ref to both fill calls, so with three
                    // production rows they get Seq 1 to 3 and the first subcontract row gets 4.
                    var seq = 1;
                    // sysDate is the start of the system day, and the fill method compares it with
                    // the end of each order's planned finish day, so an order finishing today is
                    // not counted as overdue but one that finished yesterday is.
                    var sysDate = DateTimeFormatUtils.BeginDateTimeOfDay(MFGServiceHelper.GetSysDate(this.Context));
                    var entity = View.BusinessInfo.GetEntity("FOrderEntity");
                    DynamicObjectCollection entrys = View.Model.GetEntityDataObject(entity);
                    // The collection is cleared in place, so the previous filter's rows are
                    // dropped before new ones are appended to the same collection.
                    entrys.Clear();
                    var entityPP = View.BusinessInfo.GetEntity("FPPBOMEntity");
                    DynamicObjectCollection entrysPP = View.Model.GetEntityDataObject(entityPP);
                    List<DynamicObject> moDatas = new List<DynamicObject>();
                    // When MOFilter is false, moDatas stays an empty list, the fill call below
                    // adds nothing, and seq keeps its value for the subcontract rows.
                    bool moFilter = filterParam.CustomFilter.GetDynamicValue<bool>("MOFilter");
                    if (moFilter == true)
                    {
                        IOperationResult moload = PCPlatForgaldeRoHelper.GetMoDatas(Context, queryOption);
                        // FuncResult is cast directly; a result that is not a List<DynamicObject>
                        // throws InvalidCastException, which the catch below reports.
                        moDatas = (List<DynamicObject>)moload.FuncResult;
                    }
                    //表体赋值生产订单数据
                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在根据生产订单数据构建表体", "0151515153521000022735", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 40);
                    // Production rows are appended before subcontract rows, so they always take
                    // the lower Seq numbers.
                    this.FillEntryDatasByMoOrSubDatas(entrys, sysDate, ref seq, moDatas);

                    //根据过滤参数获取对应的委外订单
                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在获取委外订单数据", "0151515153521000022736", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 60);
                    List<DynamicObject> subDatas = new List<DynamicObject>();
                    // Same rule as MOFilter: with SubFilter false no subcontract rows are added.
                    bool subFilter = filterParam.CustomFilter.GetDynamicValue<bool>("SubFilter");
                    if (subFilter == true)
                    {
                        IOperationResult subload = PCPlatForgaldeRoHelper.GetSubDatas(Context, queryOption);
                        subDatas = (List<DynamicObject>)subload.FuncResult;
                    }
                    //表体赋值委外订单数据
                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在根据委外订单数据构建表体", "0151515153521000022737", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 80);
                    this.FillEntryDatasByMoOrSubDatas(entrys, sysDate, ref seq, subDatas);

                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在根据订单数据构建材料信息、预计入信息、缺料明细、缺料汇总", "0151515153521000022730", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 90);
                    //表头赋值PPBOM数据
                    this.GetPPBOMDatasByOrderData(entrys);
                    //载入自定义属性
                    this.LoadCustProperty();
                    // Runs only after every row has been appended; ToList passes a new list
                    // holding the same row objects, so changes made to the rows show in the grid.
                    SetOrderConfirmUseRate(entrys.ToList());

                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在设置进行生管平台界面渲染", "0151515153521030042755", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 95);

                    // The grid is refreshed once, after all rows are in place. SetFieldControl
                    // must come after this because it addresses editors by each row's index in the
                    // final collection.
                    View.UpdateView("FOrderEntity");
                    this.SetFieldControl();
                }
                catch (Exception e)
                {

                    LoggerWithContext.Error(Context, "PLN", ResManager.LoadKDString("生管平台结果过滤操作异常","0151515153521030042756", SubSystemType.MFG), e);
                    View.ShowErrMessage(ResManager.LoadKDString("生管平台结果过滤操作异常", "0151515153521030042756", SubSystemType.MFG) + e.Message.ToString());
                    return;
                }
            };
            // The completion callback does nothing when View is null; otherwise it sets order
            // focus and calls DoEmptyFunction after the background work.
            FormUtils.ShowLoadingForm(View, param, callBack: (op) =>
            {
                if ((object)View == null)
                {
                    return;
                }
                this.SetOrderForcus();
                this.DoEmptyFunction();
            });
        }

        /// <summary>
        /// Appends each given order row to entrys in descending PlanStartDate order, sets
        /// EXECUTESTATUS on overdue orders, and stamps a running Seq and a combined OrderBillNo.
        /// The source DynamicObjects themselves are added, so the values set here are written onto
        /// the fetched rows. BeginIniti and EndIniti bracket the batch of assignments.
        /// </summary>
        private void FillEntryDatasByMoOrSubDatas(DynamicObjectCollection entrys, DateTime sysDate, ref int seq , List<DynamicObject> moDatas)
        {
            //批量赋值数据开启
            this.Model.BeginIniti();
            // OrderByDescending is stable, so rows with equal start dates keep their fetched
            // order. For example, start dates of the 3rd, 5th and 1st are appended as 5th, 3rd,
            // 1st and, if seq enters at 1, get Seq 1, 2, 3.
            var moDatasOrderByDate = moDatas.OrderByDescending(o => o.GetDynamicValue<DateTime>("PlanStartDate"));//根据开工日期降序排序
            //表体赋值生产订单数据
            foreach (DynamicObject item in moDatasOrderByDate)
            {
                var planFinishDate = item.GetDynamicValue<DateTime>("PlanFinishDate");
                var moOrderStatus = item.GetDynamicValue<string>("OrderStatus");
                // Overdue means the end of the planned finish day is before the start of today.
                // Status 1 to 4 then gets EXECUTESTATUS "1" and status 5 or 6 gets "2"; any other
                // status, or a row that is not overdue, keeps its loaded value.
                if (DateTimeFormatUtils.EndDateTimeOfDay(planFinishDate) < sysDate)
                {
                    if (moOrderStatus == "1" || moOrderStatus == "2" || moOrderStatus == "3" || moOrderStatus == "4")//计划、已审核、已下达、已开工
                    {
                        item.SetDynamicObjectItemValue("EXECUTESTATUS", "1");//预警状态
                    }
                }
                if (DateTimeFormatUtils.EndDateTimeOfDay(planFinishDate) < sysDate)
                {
                    if (moOrderStatus == "5" || moOrderStatus == "6")//完工、结案
                    {
                        item.SetDynamicObjectItemValue("EXECUTESTATUS", "2");//预警状态
                    }
                }
                // Seq comes from the caller's ref counter, which is advanced after each add, so
                // numbering continues across calls.
                item.SetDynamicObjectItemValue("Seq", seq);
                var billNo = item.GetDynamicValue<string>("BILLNO");//单据编号
                var orderSeq = item.GetDynamicValue<int>("ORDERSEQ");//订单行号
                // For example, BILLNO "MO001" with ORDERSEQ 2 becomes "MO001-2".
                item.SetDynamicObjectItemValue("OrderBillNo", $"{billNo}-{orderSeq}");//订单编号
                entrys.Add(item);
                seq = seq + 1;
            }
            //批量赋值数据结束
            this.Model.EndIniti();
        }

        //过滤结果弹出界面
        private void FillEntrysFromMtrlDatas()
        {
            // Unlike FillEntrysFromMoOrSubDatas, this path ignores the MOFilter and SubFilter
            // flags and always queries both production and subcontract orders.
            var param = new TaskProxyItem();
            List<object> ps = new List<object> { this.Context };
            //设置进程等待的刷新的时长（秒）
            param.ProgressQueryInterval = 1;
            param.Title = ResManager.LoadKDString("生管平台过滤....", "0151515153521030045567", SubSystemType.MFG);
            //定义后台业务执行体，该委托方法即为后台业务执行体。
            param.BizActionCallback = o =>
            {
                try
                {
                    //物料不为空且物料不超过1万行 且展开BOM 先做BOM展开
                    if (!queryOption.mtrlIds.IsEmpty() && queryOption.mtrlIds.Count() <= 10000 && queryOption.isExpandMtrl)
                    {
                        TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在进行BOM展开获取下级物料", "0151515153521000022738", SubSystemType.MFG));
                        TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 10);
                        //得到下级物料
                        List<long> mtrlIdNexts = PCPlatForgaldeRoHelper.GetMtrlDatas(Context, queryOption);
                        if (!mtrlIdNexts.IsEmpty())
                        {
                            // The lower-level ids are appended to queryOption.mtrlIds in place, so
                            // the order queries below see them and they remain on the shared
                            // queryOption afterwards; AddRange does not remove duplicates.
                            queryOption.mtrlIds.AddRange(mtrlIdNexts);
                        }
                    }

                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在获取生产订单数据", "0151515153521000022734", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 20);

                    var seq = 1;
                    var sysDate = DateTimeFormatUtils.BeginDateTimeOfDay(MFGServiceHelper.GetSysDate(this.Context));
                    var entity = View.BusinessInfo.GetEntity("FOrderEntity");
                    DynamicObjectCollection entrys = View.Model.GetEntityDataObject(entity);
                    entrys.Clear();
                    var entityPP = View.BusinessInfo.GetEntity("FPPBOMEntity");
                    DynamicObjectCollection entrysPP = View.Model.GetEntityDataObject(entityPP);

                    //根据过滤参数获取对应的生产订单
                    IOperationResult moload = PCPlatForgaldeRoHelper.GetMoDatas(Context, queryOption);
                    // The result is cast directly as in the other path; a non-list result ends in
                    // the catch.
                    List<DynamicObject> moDatas = (List<DynamicObject>)moload.FuncResult;
                    //表体赋值生产订单数据
                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在根据生产订单数据构建表体", "0151515153521000022735", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 40);
                    this.FillEntryDatasByMoOrSubDatas(entrys, sysDate, ref seq, moDatas);


                    //根据过滤参数获取对应的委外订单
                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在获取委外订单数据", "0151515153521000022736", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 60);
                    // Subcontract orders are queried with the same queryOption, which now includes
                    // any expanded material ids.
                    IOperationResult subload = PCPlatForgaldeRoHelper.GetSubDatas(Context, queryOption);
                    List<DynamicObject> subDatas = (List<DynamicObject>)subload.FuncResult;
                    //表体赋值委外订单数据
                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在根据委外订单数据构建表体", "0151515153521000022737", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 80);
                    this.FillEntryDatasByMoOrSubDatas(entrys, sysDate, ref seq, subDatas);

                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在根据订单数据构建材料信息、预计入信息、缺料明细、缺料汇总", "0151515153521000022730", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 90);
                    //表头赋值PPBOM数据
                    this.GetPPBOMDatasByOrderData(entrys);
                    //载入自定义属性
                    this.LoadCustProperty();
                    SetOrderConfirmUseRate(entrys.ToList());

                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, param.TaskId, ResManager.LoadKDString("正在设置进行生管平台界面渲染", "0151515153521030042755", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, param.TaskId, 95);

                    View.UpdateView("FOrderEntity");
                    this.SetFieldControl();
                }
                catch (Exception e)
                {

                    LoggerWithContext.Error(Context, "PLN", ResManager.LoadKDString("生管平台结果过滤操作异常", "0151515153521030042756", SubSystemType.MFG), e);
                    View.ShowErrMessage(ResManager.LoadKDString("生管平台结果过滤操作异常", "0151515153521030042756", SubSystemType.MFG) + e.Message.ToString());
                    return;
                }
            };
            FormUtils.ShowLoadingForm(View, param, callBack: (op) =>
            {
                if ((object)View == null)
                {
                    return;
                }
                this.SetOrderForcus();
                this.DoEmptyFunction();
            });
        }

        /// <summary>
        /// Sets per-row editor states on the order grid from each row's source form, order status,
        /// document status and the permission results. Each disable block for a field is paired
        /// with an enable block under the opposite condition, so every covered editor ends
        /// explicitly enabled or disabled, whatever state an earlier filter left it in.
        /// </summary>
        private void SetFieldControl()
        {
            Entity entity = View.BusinessInfo.GetEntity("FOrderEntity");
            DynamicObjectCollection entrys = View.Model.GetEntityDataObject(entity);

            //销售订单和预测单设置行
            if (FilterDimenSion == "1")
            {

                var saleOrderEntrys = entrys.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id") == "SAL_SaleOrder" || w.GetDynamicValue<string>("ORDERFORMID_Id") == "PLN_FORECAST");
                foreach (var item in saleOrderEntrys)
                {
                    // IndexOf gives the row's position in the collection, which is the index the
                    // grid editors use.
                    var row = entrys.IndexOf(item);
                    View.GetControl<EntryGrid>("FOrderEntity").SetCellTextAlign("FOrderBillNo", "Left", row);
                    View.GetFieldEditor("FPlanStartDate", row).Enabled = false;
                    View.GetFieldEditor("FPlanFinishDate", row).Enabled = false;
                    View.GetFieldEditor("FORDERWORKSHOPID", row).Enabled = false;
                    View.GetFieldEditor("FORDERQTY", row).Enabled = false;
                    View.GetFieldEditor("FPURORGID", row).Enabled = false;
                    View.GetFieldEditor("FORDERSUPPLIER", row).Enabled = false;
                    View.GetFieldEditor("FFOLLOWMEMO", row).Enabled = false;
                    View.GetFieldEditor("FOrderConfirmUseRate", row).Enabled = false;
                }
            }
            //生产订单和委外订单
            var otherOrderEntrys = entrys.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id") != "SAL_SaleOrder" && w.GetDynamicValue<string>("ORDERFORMID_Id") != "PLN_FORECAST");
            foreach (var item in otherOrderEntrys)
            {
                var row = entrys.IndexOf(item);

                //订单状态
                var orderStatus = item.GetDynamicValue<string>("OrderStatus");
                //订单来源单据
                var orderFormId = item.GetDynamicValue<string>("ORDERFORMID_Id");
                //表头状态
                var orderDocumentStatus = item.GetDynamicValue<string>("DOCUMENTSTATUS");


                if (orderFormId == "PRD_MO")
                {
                    // For example, a PRD_MO row with permission passed and status "2" gets start,
                    // finish and workshop enabled by the next block, while status "3" or a failed
                    // permission leaves them disabled here.
                    if (!authMoResult.Passed || (orderStatus != "1" && orderStatus != "2"))
                    {
                        View.GetFieldEditor("FPlanStartDate", row).Enabled = false;//计划开始
                        View.GetFieldEditor("FPlanFinishDate", row).Enabled = false;//计划完工
                        View.GetFieldEditor("FORDERWORKSHOPID", row).Enabled = false;//生产车间/委外供应商
                    }
                }

                if (orderFormId == "PRD_MO" && authMoResult.Passed)
                {
                    if (orderStatus == "1" || orderStatus == "2")
                    {
                        View.GetFieldEditor("FPlanStartDate", row).Enabled = true;//计划开始
                        View.GetFieldEditor("FPlanFinishDate", row).Enabled = true;//计划完工
                        View.GetFieldEditor("FORDERWORKSHOPID", row).Enabled = true;//生产车间/委外供应商
                    }
                }

                if (orderFormId == "PRD_MO")
                {
                    // Quantity also requires DOCUMENTSTATUS other than "C" and "B". For example,
                    // status "1" with DOCUMENTSTATUS "C" disables quantity while the dates stay
                    // enabled.
                    if (!authMoResult.Passed || (orderStatus != "1" && orderStatus != "2") || (orderDocumentStatus == "C" || orderDocumentStatus == "B"))
                    {
                        View.GetFieldEditor("FORDERQTY", row).Enabled = false;//生产数量
                    }
                }

                if (orderFormId == "PRD_MO" && authMoResult.Passed)
                {
                    if (orderStatus == "1" || orderStatus == "2")
                    {
                        if (orderDocumentStatus != "C" && orderDocumentStatus != "B")
                        {
                            View.GetFieldEditor("FORDERQTY", row).Enabled = true;//生产数量
                        }
                    }
                }

                if (orderFormId == "PRD_MO")
                {
                    // Production-order rows never get purchase organization or supplier editing.
                    View.GetFieldEditor("FPURORGID", row).Enabled = false;//采购组织
                    View.GetFieldEditor("FORDERSUPPLIER", row).Enabled = false;//供应商
                }

                if (orderFormId == "SUB_SUBREQORDER")
                {
                    if (!authSubResult.Passed || (orderStatus != "1" && orderStatus != "2"))
                    {
                        View.GetFieldEditor("FPlanStartDate", row).Enabled = false;//计划开始
                        View.GetFieldEditor("FPlanFinishDate", row).Enabled = false;//计划完工
                    }
                }

                if (orderFormId == "SUB_SUBREQORDER" && authSubResult.Passed)
                {
                    if (orderStatus == "1" || orderStatus == "2")
                    {
                        View.GetFieldEditor("FPlanStartDate", row).Enabled = true;//计划开始
                        View.GetFieldEditor("FPlanFinishDate", row).Enabled = true;//计划完工
                    }
                }

                if (orderFormId == "SUB_SUBREQORDER")
                {
                    // Subcontract rows also accept status "3" for purchase organization and
                    // supplier, one status wider than their dates and quantity.
                    if (!authSubResult.Passed || (orderStatus != "1" && orderStatus != "2" && orderStatus != "3"))
                    {
                        View.GetFieldEditor("FPURORGID", row).Enabled = false;//采购组织
                        View.GetFieldEditor("FORDERSUPPLIER", row).Enabled = false;//供应商
                    }
                }

                if (orderFormId == "SUB_SUBREQORDER" && authSubResult.Passed)
                {
                    if (orderStatus == "1" || orderStatus == "2" || orderStatus == "3")
                    {
                        View.GetFieldEditor("FPURORGID", row).Enabled = true;//采购组织
                        View.GetFieldEditor("FORDERSUPPLIER", row).Enabled = true;//供应商
                    }
                }

                if (orderFormId == "SUB_SUBREQORDER")
                {
                    if (!authSubResult.Passed || ((orderStatus != "1" && orderStatus != "2") || (orderDocumentStatus == "C" || orderDocumentStatus == "B")))
                    {
                        View.GetFieldEditor("FORDERQTY", row).Enabled = false;//生产数量
                    }
                }

                if (orderFormId == "SUB_SUBREQORDER" && authSubResult.Passed)
                {
                    if (orderStatus == "1" || orderStatus == "2")
                    {
                        if (orderDocumentStatus != "C" && orderDocumentStatus != "B")
                        {
                            View.GetFieldEditor("FORDERQTY", row).Enabled = true;//生产数量
                        }
                    }
                }

                if (orderFormId == "SUB_SUBREQORDER")
                {
                    // The workshop editor is always disabled for subcontract rows.
                    View.GetFieldEditor("FORDERWORKSHOPID", row).Enabled = false;//生产车间/委外供应商
                }

                var OrderConfirmUseRate = item.GetDynamicValue<string>("OrderConfirmUseRate");
                // Only the values "1" and "2" keep this editor as it is; this block only disables
                // it and never enables it.
                if (OrderConfirmUseRate != "1" && OrderConfirmUseRate != "2")
                {
                    View.GetFieldEditor("FOrderConfirmUseRate", row).Enabled = false;
                }


            }
        }

        /// <summary>
        /// Recomputes FPlanFinishDate forward from FPlanStartDate for one row through a
        /// calendar-based date service. The calendar reference is the workshop for PRD_MO rows and
        /// the order organization for any other form.
        /// </summary>
        private void CalPlanFinishDate(int row)
        {
            // row indexes OrderEntity directly, so it must be a valid row index or the indexer
            // throws.
            DynamicObjectCollection entrys = this.View.Model.DataObject["OrderEntity"] as DynamicObjectCollection;
            DynamicObject orderData = entrys[row];
            // A missing form id reads as null and falls to the FORDERORGID calendar reference.
            string orderForm = orderData.GetDynamicValue<string>("ORDERFORMID_Id", null);
            FormBusinessService bService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(this.Context, new DateCalcByCalendarExpr()
            {
                DstDateFieldKey = "FPlanFinishDate",
                SrcDateFieldKey = "FPlanStartDate",
                IsForwardCalc = true,
                CalRefIdFieldKey = orderForm == "PRD_MO" ? "FORDERWORKSHOPID" : "FORDERORGID",
                MainOrgFieldKey = "FORDERORGID",
                MaterialFieldKey = "FORDERMTRLID",
                BaseQtyFieldKey = "FBASEUNITQTY",
                IsUseCurrentDateWhenEarly = true,
            });
            // The service writes its result into that row's FPlanFinishDate through the view,
            // using the same row object as source and target.
            FormBusinessServiceUtil.InvokeService(View, orderData, bService, "OrderEntity", orderData, row);
        }
    }
}
