/*
 * Handles toolbar clicks on the entry grids of the multi-line production order scheduling form and
 * sends each button to a scheduling operation of this partial class. Most branches read the
 * "MoSchedulingEntity" rows and act only on those with IsselectMo ticked, returning silently when
 * none are. The delete and get-line branches rebuild the shared allRelationLineIds field from the
 * rows' material and workshop ids, then redraw the line schedule tab with
 * BindLineScheduleInfoTab(true). MoShelduleFun validates first, then picks and orders the rows
 * that can be scheduled, resets their remaining quantity, and passes them to
 * GetScheduleDetailData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 多产线生产订单排产
    /// </summary>
    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        /// <summary>  
        /// 当BarButton点击时触发，包括系统按钮和插件中增加的工具栏按钮    
        /// </summary> 
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // The base handler runs before any button logic.
            base.EntryBarItemClick(e);
            //正在排产Tab当前行
            int index = Model.GetEntryCurrentRowIndex(e.ParentKey);
            // index is the current row of the grid that raised the click, read once before the
            // switch; only the move up and move down branches use it.
            switch (e.BarItemKey)
            {
                case "tbScheduling":
                    {
                        MoShelduleFun();
                        break;
                    }
                case "tbReSchedule": //重新排产
                    {
                        //1、计算基准日期（基准日期=日期设置+排产日期）
                        //日期设置
                        int scheduleDays = View.Model.ParameterData.GetDynamicObjectItemValue("ReScheduleParam", 0);
                        // A ReScheduleParam of 2 means the offset is read from RestarDays; any
                        // other value is itself the day offset. For example, with ReScheduleParam
                        // 2 and RestarDays 3 the base date is currentDate plus 3 days, and with
                        // ReScheduleParam 0 it is currentDate.
                        if (scheduleDays == 2) //指定排产日期
                        {
                            //指定天数
                            scheduleDays = View.Model.ParameterData.GetDynamicObjectItemValue("RestarDays", 0);
                        }
                        var scheduleBaseDate = currentDate.AddDays(scheduleDays);
                        //2、判断【已排产Tab页】 表体是否有勾选行
                        var scheduledEntryRows = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoSchedulingEntity").ToList();
                        // With no rows in the grid, the click does nothing and shows no message.
                        if (scheduledEntryRows.IsEmpty())
                        {
                            return;
                        }
                        //3、将这些行插入到【未排产Tab页】对应产品的排产计划表体，并删除【已排产Tab页】选择的行
                        var hasSelectedRows = scheduledEntryRows.Where(x => x.GetDynamicObjectItemValue<bool>("IsselectMo", false)).ToList();
                        // Only ticked rows are rescheduled; when none are ticked the click
                        // silently does nothing.
                        if (hasSelectedRows.IsEmpty())
                        {
                            return;
                        }
                        // ReSchedule receives only the ticked rows, together with the base date
                        // computed above.
                        ReSchedule(hasSelectedRows, scheduleBaseDate);
                        break;
                    }
                case "tbMoveUp": //上移
                    {
                        // Both move branches pass the grid key and the row index taken before the
                        // switch.
                        MoveUp(e.ParentKey, index);
                        break;
                    }
                case "tbMoveDown": //下移
                    {
                        MoveDown(e.ParentKey, index);
                        break;
                    }
                case "tbDeleteIngEntry":
                    {
                        //1、获取正在排产页面的所有行数据（ListView控件中排产列勾选的行）
                        var schEntity = View.BusinessInfo.GetEntity("FMoSchedulingEntity");
                        // The rows are copied into a List before any deletion, so the later
                        // queries still see the values of the rows removed below.
                        var allSchedulingEntryRows = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoSchedulingEntity").ToList();
                        if (allSchedulingEntryRows.IsEmpty())
                        {
                            return;
                        }
                        //2、过滤出排产打钩的行Entry
                        var hasSelectedRows = allSchedulingEntryRows.Where(x => x.GetDynamicObjectItemValue<bool>("IsselectMo", false)).ToList();
                        if (hasSelectedRows.IsEmpty()) //至少要选择一条才能删除
                        {
                            return;
                        }
                        var delList = new List<string>();
                        var moEnrtyIds = new List<long>();
                        //3、删除这些行
                        foreach (var detailRow in hasSelectedRows)
                        {
                            // The row index is looked up again for each row, because every
                            // deletion shifts the indexes of the rows after it.
                            int rowIndex = Model.GetRowIndex(schEntity, detailRow);
                            View.Model.DeleteEntryRow("FMoSchedulingEntity", rowIndex);
                        }
                        //4、处理正在排产数据，产线其他内容绑定到【未排产Tab页】的生产订单排产表体的各行
                        delList = hasSelectedRows.Select(x => x.GetDynamicObjectItemValue<string>("MoId", null)).Distinct().ToList();
                        // Order ids that still appear on an unticked row are dropped, so
                        // ClearNetWorkControl only gets orders with no rows left. For example,
                        // rows A ticked, A unticked and B ticked leave delList as [B].
                        var notSelectRows = allSchedulingEntryRows.Where(x => !x.GetDynamicObjectItemValue<bool>("IsselectMo", false)).Select(x => x.GetDynamicObjectItemValue<string>("MoId", null)).ToList();
                        delList.RemoveAll(x => notSelectRows.Contains(x));
                        ClearNetWorkControl(delList);
                        // Distinct order entry ids of the deleted rows go to
                        // DeleteDetailRelateInfo.
                        moEnrtyIds = hasSelectedRows.Select(x => x.GetDynamicObjectItemValue<long>("MoEntryId")).Distinct().ToList();
                        DeleteDetailRelateInfo(moEnrtyIds);
                        // Material and workshop ids are taken only from the rows that were not
                        // deleted.
                        var mtrlIds = allSchedulingEntryRows.Where(x => !x.GetDynamicObjectItemValue<bool>("IsselectMo", false)).Select(x => x.GetDynamicObjectItemValue<long>("MaterialId_Id")).Distinct().ToList();
                        var deptIds = allSchedulingEntryRows.Where(x => !x.GetDynamicObjectItemValue<bool>("IsselectMo", false)).Select(x => x.GetDynamicObjectItemValue<long>("WorkShopID1_Id")).Distinct().ToList();
                        // mtrlIds is empty only when every row was ticked. In that case the line
                        // entity is cleared and redrawn, and the branch returns without looking up
                        // lines.
                        if (mtrlIds.IsEmpty())
                        {
                            //清空【产线折叠标题】 
                            var lineEntity = View.BusinessInfo.GetEntity("FLineEntity");
                            var dyLines = View.Model.GetEntityDataObject(lineEntity);
                            dyLines.Clear();
                            View.UpdateView("FLineEntity");
                            return;
                        }
                        // The shared allRelationLineIds field is replaced with the lines for the
                        // remaining materials and workshops, and the tab rebuild below reads it.
                        allRelationLineIds = IxbeNo.MFG.ServiceHelper.PRD.MultiLineMoScheduleServiceHelper.GetLinesByMainMtrlId(mtrlIds, deptIds, this.Context);
                        //5、刷新【排产Tab页】界面表格
                        BindLineScheduleInfoTab(true); //带着今天看今日状态
                        break;
                    }
                case "tbScheduleConfirm": //确认排产
                    {
                        bool IsOrderDeferral = View.Model.DataObject.GetDynamicValue<bool>("IsOrderDeferral", false);
                        // These are the detail rows whose RowIdOld is not blank.
                        var delRow = View.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("EntityScheduleDetail").Where(x => !x.GetDynamicObjectItemValue<string>("RowIdOld", null).IsNullOrEmptyOrWhiteSpace()).ToList();
                        // DeleteScheduledData runs only when deferral is ticked and such rows
                        // exist. Otherwise ScheduleConfirm runs, and it can still get true when
                        // deferral is ticked but no row has RowIdOld.
                        if (IsOrderDeferral && !delRow.IsEmpty())
                        {
                            DeleteScheduledData(delRow, IsOrderDeferral);
                        }
                        else
                        {
                            ScheduleConfirm(IsOrderDeferral);//勾过延期 
                        }
                        break;
                    }
                case "tbCancleSchedule": //取消排产
                    {
                        // ScheduleCancel runs only inside the callback when the user answers Yes;
                        // the break is reached without waiting for the answer.
                        View.ShowMessage(ResManager.LoadKDString("是否取消排产？", "0151515153530000012875", SubSystemType.PRD), MessageBoxOptions.YesNo, ret =>
                        {
                            if (ret == MessageBoxResult.Yes)
                            {
                                ScheduleCancel();
                            }
                        });
                        break;
                    }
                // This branch clears the ticked detail rows, then redraws the line schedule tab
                // with the current allRelationLineIds.
                case "tbDeleteDetailEntry":
                    {
                        //清空打钩的行
                        DeleteSelectRows();
                        //刷新【排产Tab页】界面表格
                        BindLineScheduleInfoTab(true);//带着今天看今日状态
                        break;
                    }
                case "tbCancleScheduleAll": //取消全部排产
                    {
                        // This uses the same prompt text as the single cancel, but on Yes it
                        // cancels all scheduling.
                        View.ShowMessage(ResManager.LoadKDString("是否取消排产？", "0151515153530000012875", SubSystemType.PRD), MessageBoxOptions.YesNo, ret =>
                        {
                            if (ret == MessageBoxResult.Yes)
                            {
                                ScheduleCancelAll(); //全部取消排产
                            }
                        });
                        break;
                    }
                case "tbRefresh": //刷新
                    {
                        var schEntity = View.BusinessInfo.GetEntity("FMoSchedulingEntity");

                        var dyMoList = View.Model.GetEntityDataObject(schEntity);

                        // Refresh needs at least one row in FMoSchedulingEntity; with none, a
                        // message is shown and the scheduled tab is not rebuilt.
                        if (ListUtils.IsEmpty(dyMoList))
                        {
                            View.ShowMessage(ResManager.LoadKDString("生产订单页签表体数据为空,找不到对应的主产品信息，无法获取产线对应已排信息！", "0151515153530000013102", Kingdee.BOS.Resource.SubSystemType.PRD));
                            return;
                        }
                        //刷新【已排产】tab页面
                        BindScheduledTab();
                        break;
                    }
                case "tbLock": //锁定明细
                    {
                        // View-only users stop here. The lock and unlock branches differ only in
                        // the flag passed to ScheduledDetailLock.
                        if (MFGBillUtil.IsViewOnlyUser(View, e))
                        {
                            return;
                        }
                        ScheduledDetailLock(true);
                        break;
                    }
                case "tbLockCancel": //取消锁定
                    {
                        if (MFGBillUtil.IsViewOnlyUser(View, e))
                        {
                            return;
                        }
                        ScheduledDetailLock(false);
                        break;
                    }
                case "tbGetPrdLine": //获取生产线数据
                    {
                        var schEntity = View.BusinessInfo.GetEntity("FMoSchedulingEntity");
                        //1、获取正在排产页面的所有行数据
                        var allSchedulingEntryRows = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoSchedulingEntity").ToList();
                        // Unlike the delete branch, this uses every row whether or not it is
                        // ticked.
                        var mtrlIds = allSchedulingEntryRows.Select(x => x.GetDynamicObjectItemValue<long>("MaterialId_Id")).Distinct().ToList();
                        var deptIds = allSchedulingEntryRows.Select(x => x.GetDynamicObjectItemValue<long>("WorkShopID1_Id")).Distinct().ToList();
                        allRelationLineIds = IxbeNo.MFG.ServiceHelper.PRD.MultiLineMoScheduleServiceHelper.GetLinesByMainMtrlId(mtrlIds, deptIds, this.Context);
                        BindLineScheduleInfoTab(true); //带着今天看今日状态
                        break;
                    }
                // Any other button key returns without action.
                default:
                    return;
            }
        }
        /// <summary>
        /// 排产
        /// </summary>
        private void MoShelduleFun()
        {
            // When ValidatePush returns false, nothing is scheduled.
            if (!ValidatePush())
            {
                return;
            }
            // 取勾选且产线、日产量、排产数量都有值的行，按计划开始日期和序号排序
            var scheduleRows = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoSchedulingEntity")
                .Where(x => x.GetDynamicObjectItemValue<decimal>("BaseSchedulingQty") > 0m
                    && x.GetDynamicObjectItemValue<decimal>("BaseDailyOutPutQty") > 0m
                    && x.GetDynamicObjectItemValue<bool>("IsselectMo", false)
                    && x.GetDynamicObjectItemValue<long>("ProductLine_Id", 0) > 0)
                .OrderBy(x => x.GetDynamicObjectItemValue<DateTime>("PlanStartDatenew"))
                .ThenBy(x => x.GetDynamicObjectItemValue<int>("Seq", 0))
                .ToList();
            // A row qualifies only when its scheduling quantity and daily output are above zero,
            // it is ticked, and it has a line id above zero.
            if (scheduleRows.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("请先维护生产订单表体数据对应的产线、产线日产量或排产数量", "0151515153530000013103", Kingdee.BOS.Resource.SubSystemType.PRD));
                return;
            }
            // Because the list is sorted by planned start, this is the earliest planned start date
            // among the chosen rows. The list is non-empty here, so FirstOrDefault returns a row.
            var startDate = scheduleRows.FirstOrDefault().GetDynamicObjectItemValue<DateTime>("PlanStartDatenew");
            foreach (var row in scheduleRows)
            {
                // Each chosen row's remaining quantity is reset to its full scheduling quantity
                // before the detail is built. For example, a row with BaseSchedulingQty 500 starts
                // with BaseRemainQty 500.
                row.SetDynamicObjectItemValue("BaseRemainQty", row.GetDynamicObjectItemValue<decimal>("BaseSchedulingQty"));
            }
            // The ordered rows and the earliest start date go to GetScheduleDetailData.
            GetScheduleDetailData(scheduleRows, startDate);
        }
    }
}
