/*
 * Refills the order grid of this dynamic form from sales orders and forecast orders, running the
 * whole job as a background task behind a loading form that shows staged progress. For each kind
 * of demand order, reservation rows are fetched and grouped by source entry. Rows whose supply is
 * a production order or a subcontract order are then resolved into those orders' header and entry
 * data through the shared queryOption. Both passes feed FillEntryDatasBySupplyDatas with one
 * shared sequence counter, so forecast rows follow sales rows. Material and shortage rows, custom
 * properties and confirm rates are built afterwards, and the completion callback sets focus and
 * handles an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Resource;

using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    ///  生管平台过滤
    /// </summary>
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 填充生管平台表体数据
        /// 销售订单与预测订单数据构建
        /// 需求追溯下层,分为领料、生产订单、委外订单
        /// </summary>
        private void FillEntrysFromReserve()
        {
            // The task item carries the work delegate, title and progress settings to the loading
            // form that runs it.
            TaskProxyItem taskItem = new TaskProxyItem();//构建任务实体

            taskItem.ProgressQueryInterval = 1;//进度查询间隔
            taskItem.Title = ResManager.LoadKDString("生管平台过滤....", "0151515153521030045567", Kingdee.BOS.Resource.SubSystemType.MFG);//任务标题
            // Every step runs inside one try block, so a failed query or cast stops all later
            // steps and leaves only the rows built so far in the cleared grids.
            taskItem.BizActionCallback = delegate (object[] o)
            {
                try
                {
                    //开始获取销售订单数据
                    TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskItem.TaskId, ResManager.LoadKDString("正在获取销售订单数据", "0151515153521000022722", Kingdee.BOS.Resource.SubSystemType.MFG));
                    // Progress climbs 10, 20, 30, 40 for sales orders, 50 to 80 for forecasts,
                    // then 90 and 95; each value is set right after the message for the stage it
                    // starts.
                    TaskProxyServiceHelper.SetTaskProgressValue(Context, taskItem.TaskId, 10);
                    PCPlatForgaldeRoHelper.GetSalOrderDatas(Context, queryOption);
                    // The counter goes by ref to both fill calls, so the forecast pass starts from
                    // whatever number the sales-order pass left.
                    int seq = 1;
                    // The start of the server system date is computed once, so both passes judge
                    // rows against the same day.
                    DateTime today = DateTimeFormatUtils.BeginDateTimeOfDay(MFGServiceHelper.GetSysDate(this.Context));
                    Entity mainEntity = this.View.BusinessInfo.GetEntity("FOrderEntity");
                    DynamicObjectCollection mainObjs = this.View.Model.GetEntityDataObject(mainEntity);
                    // Clearing replaces the rows of an earlier filter run instead of appending to
                    // them.
                    mainObjs.Clear();
                    Entity materialEntity = this.View.BusinessInfo.GetEntity("FPPBOMEntity");
                    DynamicObjectCollection materialObjs = this.View.Model.GetEntityDataObject(materialEntity);
                    // Material rows are cleared too, so materials of orders that no longer match
                    // are not left behind when they are rebuilt from the new order rows.
                    materialObjs.Clear();
                    // Starting with an empty list means that, with the sales-order flag off, the
                    // emptiness check below skips the whole sales pass.
                    List<DynamicObject> salOrders = new List<DynamicObject>();
                    // The flag comes from the custom filter and counts as false when it is absent.
                    var salOrderFilter = filterParam.CustomFilter.GetDynamicValue<bool>("SOFilter", false);
                    if (salOrderFilter)
                    {
                        IOperationResult operationResult = PCPlatForgaldeRoHelper.GetSalOrderDatas(Context, queryOption);//获得销售订单数据
                        // FuncResult is cast directly; a result of another type raises an
                        // exception that the catch below reports.
                        salOrders = (List<DynamicObject>)operationResult.FuncResult;
                    }

                    if (!ListUtils.IsEmpty(salOrders))
                    {
                        TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskItem.TaskId, ResManager.LoadKDString("正在根据销售订单获取预留数据", "0151515153521030042747", Kingdee.BOS.Resource.SubSystemType.MFG));
                        TaskProxyServiceHelper.SetTaskProgressValue(Context, taskItem.TaskId, 20);
                        var supplyTreeDatas = PCPlatForgaldeRoHelper.GetRLSupplyTreeDatas(Context, salOrders);//获取预留数据：领料
                        Dictionary<string, IGrouping<string, DynamicObject>> bomResvEntryToRLInfo = new Dictionary<string, IGrouping<string, DynamicObject>>();
                        if (!ListUtils.IsEmpty(supplyTreeDatas))
                        {
                            // Keys come from GroupBy and are therefore unique, so ToDictionary
                            // cannot meet a duplicate key; each entry holds all reservation rows
                            // of one demand entry.
                            bomResvEntryToRLInfo = supplyTreeDatas.GroupBy(g => g.GetDynamicValue<string>("FSRCENTRYID")).ToDictionary(d => d.Key);
                        }
                        //需求数据为销售订单时
                        //获取生产订单
                        TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskItem.TaskId, ResManager.LoadKDString("正在根据销售订单获取生产、委外订单数据", "0151515153521000022724", Kingdee.BOS.Resource.SubSystemType.MFG));
                        TaskProxyServiceHelper.SetTaskProgressValue(Context, taskItem.TaskId, 30);
                        // Only reservation rows supplied by production orders are kept; their
                        // FSUPPLYENTRYID points at the production order entry.
                        List<DynamicObject> moSupplyTreeInfos = supplyTreeDatas.Where(w => w.GetDynamicValue<string>("FSUPPLYFORMID") == "PRD_MO").ToList();
                        // The lookup stays an empty dictionary, not null, when nothing matches, so
                        // the fill step can always search it.
                        Dictionary<long, IGrouping<long, DynamicObject>> moOrderInfos = new Dictionary<long, IGrouping<long, DynamicObject>>();
                        if (!ListUtils.IsEmpty(moSupplyTreeInfos))
                        {
                            // Distinct queries each entry once, e.g. three reservation rows
                            // pointing at entries 501, 501 and 502 yield the ids 501 and 502.
                            List<long> moEntryIds = moSupplyTreeInfos.Select(s => s.GetDynamicValue<long>("FSUPPLYENTRYID")).Distinct().ToList();
                            // The ids are written to the shared queryOption that the helper reads,
                            // replacing any list set earlier, including one left by the sales
                            // pass.
                            this.queryOption.moEntryIds = moEntryIds;
                            IOperationResult operationResult = PCPlatForgaldeRoHelper.GetMoDatas(Context, queryOption);//查询生产订单表头表体数据
                            List<DynamicObject> moOrders = (List<DynamicObject>)operationResult.FuncResult;//生产表头表体数据
                            if (!ListUtils.IsEmpty(moOrders))
                            {
                                // Grouping by ORDERENTRYID lets the fill step find every header
                                // and entry row for one supply entry id.
                                moOrderInfos = moOrders.GroupBy(g => g.GetDynamicValue<long>("ORDERENTRYID")).ToDictionary(d => d.Key);
                            }
                        }

                        // Same split as for production orders, but for rows supplied by
                        // subcontract requisitions.
                        var subSupplyTreeInfos = supplyTreeDatas.Where(w => w.GetDynamicValue<string>("FSUPPLYFORMID") == "SUB_SUBREQORDER").ToList();
                        Dictionary<long, IGrouping<long, DynamicObject>> subOrderInfos = new Dictionary<long, IGrouping<long, DynamicObject>>();
                        if (!ListUtils.IsEmpty(subSupplyTreeInfos))
                        {
                            List<long> subEntryIds = subSupplyTreeInfos.Select(s => s.GetDynamicValue<long>("FSUPPLYENTRYID")).Distinct().ToList();
                            // As with moEntryIds, this overwrites the subcontract id list held on
                            // queryOption.
                            this.queryOption.subEntryIds = subEntryIds;
                            IOperationResult operationResult = PCPlatForgaldeRoHelper.GetSubDatas(Context, queryOption);//查询委外订单表头表体数据
                            List<DynamicObject> subOrders = (List<DynamicObject>)operationResult.FuncResult;//委外表头表体数据
                            if (!ListUtils.IsEmpty(subOrders))
                            {
                                subOrderInfos = subOrders.GroupBy(g => g.GetDynamicValue<long>("ORDERENTRYID")).ToDictionary(d => d.Key);
                            }
                        }
                        //填充表体数据
                        TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskItem.TaskId, ResManager.LoadKDString("正在根据销售订单、生产、委外订单数据构建表体", "0151515153521000022725", Kingdee.BOS.Resource.SubSystemType.MFG));
                        TaskProxyServiceHelper.SetTaskProgressValue(Context, taskItem.TaskId, 40);
                        // Builds grid rows from the sales orders and the three lookups, advancing
                        // seq as rows are added.
                        FillEntryDatasBySupplyDatas(mainObjs, today, ref seq, salOrders, bomResvEntryToRLInfo, moOrderInfos, subOrderInfos);
                    }

                    //开始获取预测单数据
                    TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskItem.TaskId, ResManager.LoadKDString("正在获取预测单数据", "0151515153521030042750", Kingdee.BOS.Resource.SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(Context, taskItem.TaskId, 50);
                    // Same pattern as the sales pass: an empty list skips the forecast pass when
                    // its flag is off.
                    List<DynamicObject> fCOrders = new List<DynamicObject>();
                    var fcFilter = filterParam.CustomFilter.GetDynamicValue<bool>("FOFilter", false);
                    if (fcFilter)
                    {
                        // Reads the same queryOption, which still holds the entry ids set during
                        // the sales pass.
                        IOperationResult operationResult = PCPlatForgaldeRoHelper.GetFCOrderDatas(Context, queryOption);//获得预测订单数据
                        fCOrders = (List<DynamicObject>)operationResult.FuncResult;
                    }

                    if (!ListUtils.IsEmpty(fCOrders))
                    {
                        TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskItem.TaskId, ResManager.LoadKDString("正在根据预测订单获取预留数据", "0151515153521000022727", Kingdee.BOS.Resource.SubSystemType.MFG));
                        TaskProxyServiceHelper.SetTaskProgressValue(Context, taskItem.TaskId, 60);
                        // From here the forecast pass repeats the sales pass step for step, with
                        // its own local lookups.
                        var supplyTreeDatas = PCPlatForgaldeRoHelper.GetRLSupplyTreeDatas(Context, fCOrders);//获取预留数据：领料
                        Dictionary<string, IGrouping<string, DynamicObject>> bomResvEntryToRLInfo = new Dictionary<string, IGrouping<string, DynamicObject>>();
                        if (!ListUtils.IsEmpty(supplyTreeDatas))
                        {
                            bomResvEntryToRLInfo = supplyTreeDatas.GroupBy(g => g.GetDynamicValue<string>("FSRCENTRYID")).ToDictionary(d => d.Key);
                        }
                        //需求数据为预测订单时
                        //获取生产订单
                        TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskItem.TaskId, ResManager.LoadKDString("正在根据预测订单获取生产、委外订单数据", "0151515153521030042752", Kingdee.BOS.Resource.SubSystemType.MFG));
                        TaskProxyServiceHelper.SetTaskProgressValue(Context, taskItem.TaskId, 70);
                        List<DynamicObject> moSupplyTreeInfos = supplyTreeDatas.Where(w => w.GetDynamicValue<string>("FSUPPLYFORMID") == "PRD_MO").ToList();
                        Dictionary<long, IGrouping<long, DynamicObject>> moOrderInfos = new Dictionary<long, IGrouping<long, DynamicObject>>();
                        if (!ListUtils.IsEmpty(moSupplyTreeInfos))
                        {
                            List<long> moEntryIds = moSupplyTreeInfos.Select(s => s.GetDynamicValue<long>("FSUPPLYENTRYID")).Distinct().ToList();
                            // Replaces the production order ids left by the sales pass, so this
                            // query covers only forecast supply.
                            this.queryOption.moEntryIds = moEntryIds;
                            IOperationResult operationResult = PCPlatForgaldeRoHelper.GetMoDatas(Context, queryOption);//查询生产订单表头表体数据
                            List<DynamicObject> moOrders = (List<DynamicObject>)operationResult.FuncResult;//生产表头表体数据
                            if (!ListUtils.IsEmpty(moOrders))
                            {
                                moOrderInfos = moOrders.GroupBy(g => g.GetDynamicValue<long>("ORDERENTRYID")).ToDictionary(d => d.Key);
                            }
                        }

                        var subSupplyTreeInfos = supplyTreeDatas.Where(w => w.GetDynamicValue<string>("FSUPPLYFORMID") == "SUB_SUBREQORDER").ToList();
                        Dictionary<long, IGrouping<long, DynamicObject>> subOrderInfos = new Dictionary<long, IGrouping<long, DynamicObject>>();
                        if (!ListUtils.IsEmpty(subSupplyTreeInfos))
                        {
                            List<long> subEntryIds = subSupplyTreeInfos.Select(s => s.GetDynamicValue<long>("FSUPPLYENTRYID")).Distinct().ToList();
                            // Replaces the subcontract ids left by the sales pass in the same way.
                            this.queryOption.subEntryIds = subEntryIds;
                            IOperationResult operationResult = PCPlatForgaldeRoHelper.GetSubDatas(Context, queryOption);//查询委外订单表头表体数据
                            List<DynamicObject> subOrders = (List<DynamicObject>)operationResult.FuncResult;//委外表头表体数据
                            if (!ListUtils.IsEmpty(subOrders))
                            {
                                subOrderInfos = subOrders.GroupBy(g => g.GetDynamicValue<long>("ORDERENTRYID")).ToDictionary(d => d.Key);
                            }
                        }
                        //填充表体数据
                        TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskItem.TaskId, ResManager.LoadKDString("正在根据预测订单、生产、委外订单数据构建表体", "0151515153521000022729", Kingdee.BOS.Resource.SubSystemType.MFG));
                        TaskProxyServiceHelper.SetTaskProgressValue(Context, taskItem.TaskId, 80);
                        // Rows go into the same mainObjs after the sales rows, numbered on from
                        // the shared counter.
                        FillEntryDatasBySupplyDatas(mainObjs, today, ref seq, fCOrders, bomResvEntryToRLInfo, moOrderInfos, subOrderInfos);
                    }

                    //构建订单的材料信息、预计入信息，缺料明细、缺料汇总
                    TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskItem.TaskId, ResManager.LoadKDString("正在根据订单数据构建材料信息、预计入信息、缺料明细、缺料汇总", "0151515153521000022730", Kingdee.BOS.Resource.SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(Context, taskItem.TaskId, 90);
                    // Runs once, after both passes, over every row now in the order grid.
                    GetPPBOMDatasByOrderData(mainObjs);
                    //加载个性化属性
                    LoadCustProperty();
                    //设置订单确认率
                    SetOrderConfirmUseRate(mainObjs.ToList());
                    //设置界面渲染
                    TaskProxyServiceHelper.SetTaskProgressMessage(Context, taskItem.TaskId, ResManager.LoadKDString("正在设置进行生管平台界面渲染", "0151515153521030042755", Kingdee.BOS.Resource.SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(Context, taskItem.TaskId, 95);
                    // The rows were added to the data collection directly, so the grid is
                    // refreshed before field control is applied to them.
                    this.View.UpdateView("FOrderEntity");
                    SetFieldControl();
                }
                catch (Exception ex)
                {
                    // The error is logged under PLN with the full exception, then shown to the
                    // user with its message appended.
                    LoggerWithContext.Error(Context, "PLN", ResManager.LoadKDString("生管平台结果过滤操作异常", "0151515153521030042756", Kingdee.BOS.Resource.SubSystemType.MFG), ex);
                    this.View.ShowErrMessage(ResManager.LoadKDString("生管平台结果过滤操作异常", "0151515153521030042756", Kingdee.BOS.Resource.SubSystemType.MFG) + ex.Message.ToString());
                }
            };

            //创建任务
            FormUtils.ShowLoadingForm(this.View, taskItem, null, true, delegate (IOperationResult op)
            {
                // The form may have been closed while the task ran; returning avoids using a view
                // that is no longer there.
                if (this.View == null)
                    return;
                //设置订单表头焦点行
                SetOrderForcus();
                //无匹配数据时，执行的相关设置
                DoEmptyFunction();
            });
        }

    }
}
