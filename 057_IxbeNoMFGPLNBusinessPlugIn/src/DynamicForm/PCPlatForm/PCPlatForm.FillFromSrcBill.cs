/*
 * Builds the rows of the order grid from source orders, sales orders and forecast orders, and from
 * the production or outsourcing orders linked to them, so that each source row is followed by its
 * child rows. FillEntrysFromSrcBillNo runs as a background task. It clears the order and material
 * collections, loads each enabled source type, and groups the child orders by SRCENTRYID. It then
 * calls FillEntryDatasBySrcDatas once per source type, passing one running seq by ref so numbering
 * carries on across calls. FillEntryDatasBySupplyDatas builds the same parent-then-children layout
 * by a different route: it looks up child links in a supply dictionary, then takes the child
 * record from a separate production or outsourcing dictionary. Both fill methods mark overdue and
 * finished children by comparing the plan finish day with the start of today.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EnumConst;

using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    public partial class PCPlatForm : Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn
    {

        /// <summary>
        /// 将各个表格区域的相关数据分录集合
        /// </summary>
        /// <param name="entrys">订单分录集</param>
        /// <param name="sysDate">当前日期</param>
        /// <param name="seq">排号</param>
        /// <param name="srcDatas">源单（订单）数据(销售订单/预测订单等数据源单)</param>
        /// <param name="dicSupplyDatas">该源单的下级数据(组表体字段GROUP)</param>
        /// <param name="dicMoDatas">字典表-mo数据(组表体字段经过补齐和判读是否滞后)</param>
        /// <param name="dicSubDatas">字典表-sub数据</param>
        private void FillEntryDatasBySupplyDatas(DynamicObjectCollection entrys, System.DateTime sysDate, ref int seq, List<DynamicObject> srcDatas
            , Dictionary<string, IGrouping<string, DynamicObject>> dicSupplyDatas
            , Dictionary<long, IGrouping<long, DynamicObject>> dicMoDatas
            , Dictionary<long, IGrouping<long, DynamicObject>> dicSubDatas
            )
        {
            #region 构建table1(GPC_FORDERENTRY)表体数据


            // BeginIniti here and EndIniti at the end bracket every row added in this method, so
            // the whole batch is added between the two calls.
            Model.BeginIniti();

            // 遍历本级源单数据
            foreach (var src in srcDatas)
            {
                // 保存单据号，订单单据号=源单单据号-订单行号
                string srcBillNo = src.GetDynamicValue<string>("BILLNO", null);
                // 源单订单行号
                int orderseq = src.GetDynamicValue<int>("ORDERSEQ", 0);
                // 排号
                src.SetDynamicObjectItemValue("Seq", seq); // 设置排号
                                                           // 设置源单号-订单号
                src.SetDynamicObjectItemValue("OrderBillNo", srcBillNo + "-" + orderseq);
                // 添加本级的源单订单数据
                entrys.Add(src);
                // seq is shared by reference with the caller, so children get the numbers right
                // after their parent. For example, source A with two children and source B with
                // none give A=1, children 2 and 3, and B=4.
                seq++; // 自增
                       // 获取该源单订单单据行上的父键值
                string orderentryid = src.GetDynamicValue<string>("ORDERENTRYID", null);

                // 找到字典表中的父单据行的所以下级数据
                if (dicSupplyDatas.TryGetValue(orderentryid, out var items))
                {
                    // 遍历当前单据行的下级数据
                    foreach (DynamicObject item in items)
                    {
                        // 获取字典表中该下级在第几层级中
                        int level = item.GetDynamicValue<int>("FLEVEL", 0);
                        // 获取订单单据在字典表中的订单类型
                        string orderType = item.GetDynamicValue<string>("FSUPPLYFORMID", null);
                        // 如果是生产订单
                        if (orderType == "PRD_MO")
                        {
                            // 获取该下级订单在生产表上的表体FEINTRYID值
                            long moEntryId = item.GetDynamicValue<long>("FSUPPLYENTRYID", 0);
                            // 找出在生产订单字典表中是否存在该数据
                            if (dicMoDatas.TryGetValue(moEntryId, out var moDatas))
                            {
                                // 获取一条数据克隆出来
                                DynamicObject moData = OrmUtils.Clone(moDatas.FirstOrDefault(), false, true) as DynamicObject;
                                // 设置订单阶次
                                moData.SetDynamicObjectItemValue("OrderLevel", level);


                                #region 处理执行状态
                                // A missing plan finish date gives default(DateTime). Its day end
                                // is earlier than any real sysDate, so such a row takes the
                                // overdue or finished status whenever its order status matches.
                                System.DateTime planfinishdate = moData.GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
                                string PlanOrderStatus = moData.GetDynamicValue<string>("OrderStatus", null);
                                // sysDate is the start of today, so only a plan finish day before
                                // today counts. Finishing yesterday makes yesterday's day end
                                // earlier than today's start; finishing today does not, and
                                // EXECUTESTATUS is then left unchanged.
                                if (DateTimeFormatUtils.EndDateTimeOfDay(planfinishdate) < sysDate)
                                {
                                    if (PlanOrderStatus == "1" || PlanOrderStatus == "2" || PlanOrderStatus == "3" || PlanOrderStatus == "4")
                                    {
                                        moData.SetDynamicObjectItemValue("EXECUTESTATUS", "1");//滞后：红色
                                    }
                                }
                                // Statuses 1 to 4 and 5 to 6 do not overlap, so at most one of the
                                // two assignments runs. A status outside both sets, or a finish
                                // day of today or later, leaves EXECUTESTATUS untouched.
                                if (DateTimeFormatUtils.EndDateTimeOfDay(planfinishdate) < sysDate)
                                {
                                    if (PlanOrderStatus == "5" || PlanOrderStatus == "6")
                                    {
                                        moData.SetDynamicObjectItemValue("EXECUTESTATUS", "2");//完成：灰色
                                    }
                                }

                                #endregion

                                // The clone, not the dictionary record, gets the numbering. If the
                                // same production entry is reached from several parents, each
                                // parent gets its own row with its own seq and Group.
                                moData.SetDynamicObjectItemValue("Seq", seq); // 排号
                                string moBillNo = moData.GetDynamicValue<string>("BILLNO", null);
                                int MoOrderSeq = moData.GetDynamicValue<int>("ORDERSEQ", 0);
                                // The six leading spaces indent child bill numbers under their
                                // parent row, which shows BILLNO-ORDERSEQ with no padding. For
                                // example, BILLNO X with ORDERSEQ 2 shows as "      X-2".
                                moData.SetDynamicObjectItemValue("OrderBillNo", $"      {moBillNo}-{MoOrderSeq}");
                                // Group ties the child row to its parent's ORDERENTRYID string,
                                // the same key used to find it in dicSupplyDatas.
                                moData.SetDynamicObjectItemValue("Group", orderentryid);
                                entrys.Add(moData); // 将该数据装载到表格中渲染
                                seq++; // 排号
                            }
                        }
                        // 委外订单
                        if (orderType == "SUB_SUBREQORDER")
                        {
                            // 获取在委外表中的表体FEINTRYID
                            long subEntryId = item.GetDynamicValue<long>("FSUPPLYENTRYID", 0);
                            // 是否在委外表中有该数据
                            if (dicSubDatas.TryGetValue(subEntryId, out var subDatas))
                            {
                                // Only the first record of the grouping is used, so any further
                                // records under the same outsourcing entry id are ignored. A
                                // supply item whose id is not in dicSubDatas adds no row.
                                DynamicObject subData = OrmUtils.Clone(subDatas.FirstOrDefault(), false, true) as DynamicObject;

                                subData.SetDynamicObjectItemValue("OrderLevel", level);

                                #region 处理执行状态
                                System.DateTime planfinishdate = subData.GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
                                string PlanOrderStatus = subData.GetDynamicValue<string>("OrderStatus", null);
                                if (DateTimeFormatUtils.EndDateTimeOfDay(planfinishdate) < sysDate)
                                {
                                    if (PlanOrderStatus == "1" || PlanOrderStatus == "2" || PlanOrderStatus == "3" || PlanOrderStatus == "4")
                                    {
                                        subData.SetDynamicObjectItemValue("EXECUTESTATUS", "1");//滞后：红色
                                    }
                                }
                                if (DateTimeFormatUtils.EndDateTimeOfDay(planfinishdate) < sysDate)
                                {
                                    if (PlanOrderStatus == "5" || PlanOrderStatus == "6")
                                    {
                                        subData.SetDynamicObjectItemValue("EXECUTESTATUS", "2");//完成：灰色
                                    }
                                }
                                #endregion


                                // 设置排序
                                subData.SetDynamicObjectItemValue("Seq", seq);
                                // The outsourcing row follows the same numbering, indentation and
                                // grouping rules as the production branch above. A supply item
                                // whose FSUPPLYFORMID is neither value adds nothing.
                                string subBillNo = subData.GetDynamicValue<string>("BILLNO", null);
                                int SubOrderSeq = subData.GetDynamicValue<int>("ORDERSEQ", 0);
                                subData.SetDynamicObjectItemValue("OrderBillNo", $"      {subBillNo}-{SubOrderSeq}");
                                // 设置组号=父键值
                                subData.SetDynamicObjectItemValue("Group", orderentryid);
                                // 将该数据装载到表格中渲染
                                entrys.Add(subData);
                                // 继续排号
                                seq++;
                            }
                        }
                    }
                }
            }
            #endregion

            // Closes the initialization begun at the top after all parent and child rows are in
            // entrys.
            Model.EndIniti();
        }

        /// <summary>
        /// 将要渲染的数据设置好
        /// </summary>
        private void FillEntrysFromSrcBillNo()
        {
            // 1.1.构建任务
            TaskProxyItem taskProxyItem = new TaskProxyItem();
            List<object> ctx = new List<object>()
            {
                this.Context
            };
            // The task is polled every interval for the progress message and value that the
            // callback below sets, at 10, 30, 50, 60, 70, 80, 90 and 95.
            taskProxyItem.ProgressQueryInterval = 1;
            taskProxyItem.Title = ResManager.LoadKDString("生管平台过滤....", "0151515153521030045567", SubSystemType.MFG, new object[0]);

            // 2.1.将线程的内容写到action里面，替换参数(该参数是在任务线程执行时传入的值)
            taskProxyItem.BizActionCallback = delegate (object[] o)
            {
                try
                {

                    // 3.1.设置进度提醒消息
                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProxyItem.TaskId, ResManager.LoadKDString("正在获取销售订单数据", "0151515153521000022722", SubSystemType.MFG, new object[0]));
                    //3.2.设置进度提醒值
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProxyItem.TaskId, 10);

                    // 排序
                    int seq = 1;
                    // 获取当天00点00分00秒，用于计算订单前滞后的数据
                    DateTime sysDate = DateTimeFormatUtils.BeginDateTimeOfDay(MFGServiceHelper.GetSysDate(this.Context));

                    // Both collections are cleared before refilling, so each run replaces the grid
                    // instead of appending to the previous result.
                    Entity orderEntity = View.BusinessInfo.GetEntity("FOrderEntity");
                    DynamicObjectCollection orderEntrys = View.Model.GetEntityDataObject(orderEntity);
                    orderEntrys.Clear(); // 清空原本订单领域数据

                    // The material collection is emptied here and refilled later from the finished
                    // order rows by GetPPBOMDatasByOrderData.
                    Entity ppbomEntity = View.BusinessInfo.GetEntity("FPPBOMEntity");
                    DynamicObjectCollection ppbomEntrys = View.Model.GetEntityDataObject(ppbomEntity);
                    ppbomEntrys.Clear(); // 清空原本物料需求领域数据

                    List<DynamicObject> saleOrderDatas = new List<DynamicObject>();
                    // Sales orders are loaded only when the SOFilter flag in the custom filter is
                    // true. Otherwise saleOrderDatas stays an empty list and the whole sales block
                    // is skipped.
                    bool SOfilter = filterParam.CustomFilter.GetDynamicValue<bool>("SOFilter", false);
                    if (SOfilter)
                    {
                        // 获取销售订单数据
                        IOperationResult srcSOSOrder = PCPlatForgaldeRoHelper.GetSalOrderDatas(this.Context, queryOption);

                        // FuncResult is cast straight to a list of DynamicObject, which is the
                        // shape the fill method iterates.
                        saleOrderDatas = (List<DynamicObject>)srcSOSOrder.FuncResult;
                    }
                    // An enabled filter that returns no sales orders also skips fetching children,
                    // so no production or outsourcing rows are added for sales.
                    if (!ListUtils.IsEmpty(saleOrderDatas))
                    {
                        // 3.1.设置进度提醒消息
                        TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProxyItem.TaskId, ResManager.LoadKDString("正在根据销售订单获取生产、委外订单数据", "0151515153521000022724", SubSystemType.MFG, new object[0]));
                        //3.2.设置进度提醒值
                        TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProxyItem.TaskId, 30);

                        // 获取根据销售订单获取对应的生产订单数据
                        IOperationResult moSOResult = PCPlatForgaldeRoHelper.GetMoOrSubDatasBySrcData(this.Context, saleOrderDatas, "1", queryOption);
                        // The "1" argument marks this as the sales-order call; the forecast call
                        // below passes "2" with the forecast data.
                        List<DynamicObject> moSODatas = (List<DynamicObject>)moSOResult.FuncResult;
                        // 构造生产和委外的字典数据结构(大字典-组织层级为销售订单, 生产订单数据:SRCENTRYID,List<生产订单数据>)
                        // 多生产订单数据合并
                        var dicSOMoDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
                        if (!ListUtils.IsEmpty(moSODatas))
                        {
                            // Children are keyed by SRCENTRYID, the value FillEntryDatasBySrcDatas
                            // matches against each source row's ORDERENTRYID. A child with no
                            // SRCENTRYID falls under key 0.
                            dicSOMoDatas = moSODatas.GroupBy(g => g.GetDynamicValue<long>("SRCENTRYID", 0)).ToDictionary(d => d.Key, d => d);
                        }
                        // 3.1.设置进度提醒消息
                        TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProxyItem.TaskId, ResManager.LoadKDString("正在根据销售订单、生产、委外订单数据构建表体", "0151515153521000022725", SubSystemType.MFG, new object[0]));
                        //3.2.设置进度提醒值
                        TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProxyItem.TaskId, 50);

                        // 将数据构建在订单表体并渲染
                        FillEntryDatasBySrcDatas(orderEntrys, sysDate, ref seq, saleOrderDatas, dicSOMoDatas);


                    }

                    // 3.1.设置进度提醒消息
                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProxyItem.TaskId, ResManager.LoadKDString("正在获取预测单数据", "0151515153521030042750", SubSystemType.MFG, new object[0]));
                    //3.2.设置进度提醒值
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProxyItem.TaskId, 60);
                    List<DynamicObject> forecastDatas = new List<DynamicObject>();
                    // Forecast orders use their own flag, FOFilter, so sales and forecast rows can
                    // be enabled separately.
                    bool FOFilter = filterParam.CustomFilter.GetDynamicValue<bool>("FOFilter", false);
                    if (FOFilter )
                    {
                        // 获取预测单数据
                        IOperationResult srcFSOrder = PCPlatForgaldeRoHelper.GetFCOrderDatas(this.Context, queryOption);

                        forecastDatas = (List<DynamicObject>)srcFSOrder.FuncResult;
                    }
                    if (!ListUtils.IsEmpty(forecastDatas))
                    {
                        // 3.1.设置进度提醒消息
                        TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProxyItem.TaskId, ResManager.LoadKDString("正在根据预测单获取生产、委外订单数据", "0151515153521000022733", SubSystemType.MFG, new object[0]));
                        //3.2.设置进度提醒值
                        TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProxyItem.TaskId, 70);

                        // 获取根据预测单获取对应的生产订单数据
                        IOperationResult moFCResult = PCPlatForgaldeRoHelper.GetMoOrSubDatasBySrcData(this.Context, forecastDatas, "2", queryOption);
                        List<DynamicObject> moFCDatas = (List<DynamicObject>)moFCResult.FuncResult;
                        // 构造生产和委外的字典数据结构(大字典-组织层级为预测订单, 生产订单数据:SRCENTRYID,List<生产订单数据>)
                        // 多生产订单数据合并
                        var dicFCMoDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
                        if (!ListUtils.IsEmpty(moFCDatas))
                        {
                            // Built the same way as the sales dictionary, but only from the
                            // children fetched for forecast orders, so forecast rows never pick up
                            // sales children.
                            dicFCMoDatas = moFCDatas.GroupBy(g => g.GetDynamicValue<long>("SRCENTRYID", 0)).ToDictionary(d => d.Key, d => d);
                        }
                        // 3.1.设置进度提醒消息
                        TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProxyItem.TaskId, ResManager.LoadKDString("正在根据预测订单、生产、委外订单数据构建表体", "0151515153521000022729", SubSystemType.MFG, new object[0]));
                        //3.2.设置进度提醒值
                        TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProxyItem.TaskId, 80);
                        // seq continues from the sales rows, so forecast rows are numbered after
                        // every sales row and its children.
                        FillEntryDatasBySrcDatas(orderEntrys, sysDate, ref seq, forecastDatas, dicFCMoDatas);
                    }

                    // 3.1.设置进度提醒消息
                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProxyItem.TaskId, ResManager.LoadKDString("正在根据订单数据构建材料信息、预计入信息、缺料明细、缺料汇总", "0151515153521000022730", SubSystemType.MFG, new object[0]));
                    //3.2.设置进度提醒值
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProxyItem.TaskId, 90);
                    // 数据都加载完毕后，将原始数据(订单)填充到原材料分录中
                    GetPPBOMDatasByOrderData(orderEntrys);


                    #region 构造引导客户属性面板

                    // Runs after both order sources have been appended, so the panel and the rate
                    // calculation below see the complete order collection.
                    LoadCustProperty();

                    #endregion
                    // 订单差异率
                    SetOrderConfirmUseRate(orderEntrys.ToList());
                    // 3.1.设置进度提醒消息
                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProxyItem.TaskId, ResManager.LoadKDString("正在设置进行生管平台界面渲染", "0151515153521030042755", SubSystemType.MFG, new object[0]));
                    //3.2.设置进度提醒值
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProxyItem.TaskId, 95);

                    // 将数据加载完后更新视图，渲染出来
                    View.UpdateView("FOrderEntity");

                    // Runs after UpdateView so the field settings apply to the grid as just
                    // rendered.
                    SetFieldControl();
                }
                catch (Exception ex)
                {
                    // 记录日志
                    LoggerWithContext.Error(this.Context, "PLN", ResManager.LoadKDString("生管平台结果过滤操作异常", "0151515153521030042756", SubSystemType.MFG, new object[0]), ex);
                    // 提示异常信息
                    View.ShowErrMessage(ResManager.LoadKDString("生管平台结果过滤操作异常", "0151515153521030042756", SubSystemType.MFG, new object[0]) + ex.Message.ToString());
                }
            };
            // 3.2.参数
            FormUtils.ShowLoadingForm(this.View, taskProxyItem, null, true, delegate (IOperationResult op)
            {
                // 访问当前页面的上下文及加载的数据源     
                if (this.View == null) // 判断上下文是否为空
                {
                    // The completion callback runs after the task, when the form may already be
                    // gone. Without this check SetOrderForcus would run on a missing view.
                    return;
                }
                // 设置订单焦点行
                SetOrderForcus();
                // Focus is set only after the loading form completes, once the rows built by the
                // task exist.
                DoEmptyFunction();
            });




        }




        /// <summary>
        /// Appends each source row, then its children from dicOrderDatas in descending
        /// PlanStartDate order, numbering every row from the shared seq. Unlike
        /// FillEntryDatasBySupplyDatas, children are the dictionary objects themselves, with no
        /// cloning, and Group holds a long key.
        /// </summary>
        private void FillEntryDatasBySrcDatas(DynamicObjectCollection entrys, System.DateTime sysDate, ref int seq, List<DynamicObject> srcDatas, Dictionary<long, IGrouping<long, DynamicObject>> dicOrderDatas)
        {
            Model.BeginIniti();

            // 遍历本级源单数据
            foreach (var src in srcDatas)
            {
                // 保存单据号，订单单据号=源单单据号-订单行号
                string srcBillNo = src.GetDynamicValue<string>("BILLNO", null);
                // 源单订单行号
                int orderseq = src.GetDynamicValue<int>("ORDERSEQ", 0);
                // 排号
                src.SetDynamicObjectItemValue("Seq", seq); // 设置排号
                                                           // 设置源单号-订单号
                src.SetDynamicObjectItemValue("OrderBillNo", srcBillNo + "-" + orderseq);
                // 添加本级的源单订单数据
                entrys.Add(src);
                seq++; // 排号
                // Read as long here, matching the SRCENTRYID keys of the dictionary. A source row
                // without ORDERENTRYID looks up key 0 and so collects any children grouped under
                // 0.
                long orderentryid = src.GetDynamicValue<long>("ORDERENTRYID", 0);

                // A source row with no matching children is still shown on its own and uses one
                // seq value.
                if (dicOrderDatas.TryGetValue(orderentryid, out var items))
                {
                    // The latest planned start comes first. For example, children starting on day
                    // 5 and day 2 are numbered parent+1 and parent+2 in that order.
                    var datas = items.OrderByDescending(o => o.GetDynamicValue<DateTime>("PlanStartDate", default(DateTime)));
                    foreach (DynamicObject item in datas)
                    {
                        // 处理执行状态
                        System.DateTime planfinishdate = item.GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
                        string PlanOrderStatus = item.GetDynamicValue<string>("OrderStatus", null);
                        // Same rule as the other fill method: only a plan finish day before
                        // today's start sets status 1 for statuses 1 to 4, or 2 for statuses 5 to
                        // 6.
                        if (DateTimeFormatUtils.EndDateTimeOfDay(planfinishdate) < sysDate)
                        {
                            if (PlanOrderStatus == "1" || PlanOrderStatus == "2" || PlanOrderStatus == "3" || PlanOrderStatus == "4")
                            {
                                item.SetDynamicObjectItemValue("EXECUTESTATUS", "1");//滞后：红色
                            }
                        }
                        if (DateTimeFormatUtils.EndDateTimeOfDay(planfinishdate) < sysDate)
                        {
                            if (PlanOrderStatus == "5" || PlanOrderStatus == "6")
                            {
                                item.SetDynamicObjectItemValue("EXECUTESTATUS", "2");//完成：灰色
                            }
                        }
                        // 排号
                        item.SetDynamicObjectItemValue("Seq", seq);
                        // The item is changed in place, so Seq, OrderBillNo and status written
                        // here stay on the objects returned by GetMoOrSubDatasBySrcData.
                        string orderBillNo = item.GetDynamicValue<string>("BILLNO", null);
                        int OrderSeq = item.GetDynamicValue<int>("ORDERSEQ", 0);
                        item.SetDynamicObjectItemValue("OrderBillNo", $"      {orderBillNo}-{OrderSeq}");
                        // Group stores the parent's ORDERENTRYID as a long. Every child row of one
                        // source row therefore shares the value its dictionary key came from.
                        item.SetDynamicObjectItemValue("Group", orderentryid);// 设置组号=订单父键值
                        // 将该数据装载到表格中渲染
                        entrys.Add(item);
                        seq++;

                    }
                }
            }

            // Ends the initialization started at the top of this method, after every source and
            // child row has been added to entrys.
            Model.EndIniti();

        }
    }
}
