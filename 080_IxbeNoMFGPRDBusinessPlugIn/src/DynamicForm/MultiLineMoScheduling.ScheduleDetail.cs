/*
 * Implements part of the multi-line production order scheduling form. GetScheduleDetailData
 * collects the handed-in order rows, the header settings and the daily line loads into a
 * MoSchedulingOption. It passes that to the scheduling service and rebuilds the schedule detail
 * grid from the result. ShowMoListForm opens a production order lookup after a permission check
 * and binds the scheduling tabs from the chosen entries. It then starts network control on each
 * distinct order and accumulates the results in networkCtrlResults. GetFinishedQtyByEntryId totals
 * finished quantities from each order's scheduled rows for the requested tree entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.AccessControl;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using static IxbeNo.Core.MFG.EnumConst.Enums;
namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 多产线生产订单排产
    /// </summary>
    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 获取日负荷信息
        /// </summary>
        /// <param name="handInObjs">排产订单数据包</param>
        /// <param name="earDate">最早排产结束日期</param>
        private void GetScheduleDetailData(List<DynamicObject> handInObjs, DateTime earDate)
        {
            // 获取排产明细数据
            Entity entitySchedulDetail = this.View.BusinessInfo.GetEntity("FEntityScheduleDetail");
            // This is the model's live entry collection, so the Clear and Add calls below change
            // the form's rows directly.
            DynamicObjectCollection entrysSchedulDetail = this.View.Model.GetEntityDataObject(entitySchedulDetail);
          
            // Falls back to -1 when the header has no production organisation.
            long prdOrgId = this.View.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id", -1L);
            // Holds one id per handed-in row, taken from WorkShopID1_Id, and keeps duplicates; the
            // daily-load lookup uses ProductLine_Id instead.
            List<long> prdLineIds = handInObjs.Select(x => x.GetDynamicObjectItemValue<long>("WorkShopID1_Id")).ToList();
            // 是否按顺延日排产
            var IsOrderDeferral = this.View.Model.DataObject.GetDynamicValue<bool>("IsOrderDeferral");
            List<long> processLineIds = handInObjs.Select(x => x.GetDynamicObjectItemValue<long>("ProductLine_Id")).ToList();

            // 获得指定时间段内产线内的所有产线日负荷数据
            var dailyLoadDic = MultiLineMoScheduleServiceHelper.GetDailyLoad(this.Context,earDate, processLineIds)
                                .GroupBy(o => o.GetDynamicObjectItemValue<long>("FLineId", 0) + "_" + o.GetDynamicObjectItemValue<DateTime>("FdateTime") + "_" + o.GetDynamicObjectItemValue<int>("FISLOCKED", 0)).ToDictionary(d =>d.Key);

            // This empty list is replaced by the service result once scheduling succeeds.
            List < DynamicObject > sourceObjs = new List<DynamicObject>();

            // 参数准备
            MoSchedulingOption option = new MoSchedulingOption();
            option.eDateTime = earDate;
            option.scheduleDetailEntity = entitySchedulDetail;
            option.schedulingEntrys = handInObjs;
            option.workShopIds = prdLineIds;
            option.prdOrgId = prdOrgId;
            option.IsOrderDeferral = IsOrderDeferral;

            option.dailyLoadDic = dailyLoadDic;

            // The result carries IsSuccess, the scheduled rows in FuncResult, and ValidationErrors
            // for orders that were only partly handled.
            var result = MultiLineMoScheduleServiceHelper.DoMoScheduling(option, this.Context);
            // 清空原有排产明细
            entrysSchedulDetail.Clear();
            // On failure the detail grid stays empty, the line tab is rebound with false, and the
            // service's reasons are shown.
            if (!result.IsSuccess)
            {
                this.BindLineScheduleInfoTab(false);
                this.View.UpdateView("FEntityScheduleDetail");
                // 提示排产失败原因
                this.View.ShowOperationResult(result);
                return;
            }

            // The explicit cast requires FuncResult to be a List<DynamicObject>; any other type
            // throws InvalidCastException.
            sourceObjs = (List<DynamicObject>)result.FuncResult;
            entrysSchedulDetail.Clear();
            // Drops rows whose base scheduled quantity is not above 1e-11, so zero, negative and
            // rounding-residue rows such as 0.000000000001 never reach the grid.
            sourceObjs = sourceObjs.Where(x => x.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2") > Convert.ToDecimal(1e-11)).ToList();
            // 赋值给清空的表单实体
            foreach (DynamicObject dyO in sourceObjs)
            {
                // The service's own objects become the grid rows. LoadReferenceObject then fills
                // their referenced base data for display.
                entrysSchedulDetail.Add(dyO);
            }
            // 格式化表单实体
            DBServiceHelper.LoadReferenceObject(this.View.Context, entrysSchedulDetail.ToArray(), entitySchedulDetail.DynamicObjectType, false);
           
            // 重置排产明细行顺序
            var scheduleEntity = View.BusinessInfo.GetEntryEntity("FEntityScheduleDetail");
            // Renumbers the rows after filtering and before UpdateView, so the grid shows a
            // continuous sequence.
            ReSetSeq(scheduleEntity);
            this.View.UpdateView("FEntityScheduleDetail");

            // Skipped for an empty grid; with deferral on, each row's select box is locked.
            if (IsOrderDeferral && !entrysSchedulDetail.IsEmpty())
            {
                // 如果是按顺延日排产，勾选列不可使用
                IsDeferralSetIsSelectEnable(entrysSchedulDetail);
            }

            // 排产生成完成后，绑定单据的线边库，按线边库物料、日期汇总
            this.BindLineScheduleInfoTab(true);
            
            // Only the first validation message is shown, even when several orders failed.
            if (!ListUtils.IsEmpty(result.ValidationErrors))
            {
                // 按单排产时有多个排产单进行排产，向视图弹出排产完成但有部分单据未自动排产完成的提示信息
                this.View.ShowErrMessage(result.ValidationErrors.First().Message);
            }    
        }
        /// <summary>
        /// Returns null when none of the orders load, and an empty dictionary when orders load but
        /// no tree entry matches. Each key is a tree entry id; the value pairs the entry with
        /// "baseFinished_finished", e.g. "12.5_25".
        /// </summary>
        private Dictionary<long, Tuple<DynamicObject, string>> GetFinishedQtyByEntryId(List<long> moNeedUpdateEntryIds, List<long> needControlMoIds)
        {
            // 返回值，values 为分录数据包及"基本单位完工数量_完工数量"
            Dictionary<long, Tuple<DynamicObject, string>> moUpdateEntryData = new Dictionary<long, Tuple<DynamicObject, string>>();
            // 获取单据元数据
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MO", true);

            // 查询对应的单据包
            List<string> needControlMoIdsString = needControlMoIds.Select(x => x.ToString()).ToList();
            // Distinct ensures that repeated order ids load each order only once.
            List<DynamicObject> moObjs = BusinessDataServiceHelper.Load(this.Context, needControlMoIdsString.Distinct().ToArray(), meta.BusinessInfo.GetDynamicObjectType()).ToList();
            if (moObjs.IsEmpty())
            {
                return null;
            }

            // 按单据分录汇总完工数量
            foreach (DynamicObject moObj in moObjs)
            {
                var treeEntity = moObj.GetDynamicObjectItemValue<DynamicObjectCollection>("TreeEntity");
                // Keeps only the tree entries whose ids were requested; entries of other orders
                // never match.
                var needUpdateEntrys = treeEntity.Where(x => moNeedUpdateEntryIds.Contains(x.GetDynamicObjectItemValue<long>("Id", 0))).ToList();
                foreach (var iEntity in needUpdateEntrys)
                {
                    var scheduledEntity = moObj.GetDynamicObjectItemValue<DynamicObjectCollection>("ScheduledEntity");
                    // Scheduled rows are linked to a tree entry through MOENTRYID.
                    var entryScheduled = scheduledEntity.Where(x => x.GetDynamicObjectItemValue<long>("MOENTRYID", 0) == iEntity.GetDynamicObjectItemValue<long>("Id", 0)).ToList();
                    decimal baseFinishedQty = 0;
                    decimal finishedQty = 0;
                    // An entry with no scheduled rows keeps both totals at zero, giving "0_0".
                    if (!entryScheduled.IsEmpty())
                    {
                        baseFinishedQty = entryScheduled.Sum(x => x.GetDynamicObjectItemValue<decimal>("BASEFINISHEDQTY"));
                        finishedQty = entryScheduled.Sum(x => x.GetDynamicObjectItemValue<decimal>("FINISHEDQTY"));
                    }

                    // If the same entry id comes up again, the first value added is kept.
                    if (!moUpdateEntryData.ContainsKey(iEntity.GetDynamicObjectItemValue<long>("id", 0)))
                    {
                        moUpdateEntryData.Add(iEntity.GetDynamicObjectItemValue<long>("id", 0),
                            new Tuple<DynamicObject, string>(iEntity, baseFinishedQty + "_" + finishedQty));
                    }
                }
            }
            return moUpdateEntryData;
        }
        private void IsDeferralSetIsSelectEnable(DynamicObjectCollection entrysSchedulDetail)
        {
            foreach (var dyO in entrysSchedulDetail)
            {
                // Disables FIsSelect row by row, so only rows present now are affected.
                MFGBillUtil.SetEnabled(this.View, "FIsSelect", dyO, false);
            }
        }
        private void ShowMoListForm()
        {
            // Returns without opening the list when the permission check fails.
            if (!ValidatePermission())
            {
                return;
            }
            // Opens an approved-only lookup of PRD_MO filtered by GetMoFilter, newest bill number
            // first.
            ListSelBillShowParameter listParam = new ListSelBillShowParameter()
            {
                FormId = "PRD_MO",
                IsShowApproved = true,
                IsLookUp = true,
                ListFilterParameter = new ListRegularFilterParameter()
                {
                    Filter = GetMoFilter(),
                    OrderBy = "FBILLNO DESC "
                }
            };
            View.ShowForm(listParam, delegate (FormResult result)
            {
                // Runs after the list closes; a cancelled or empty selection does nothing.
                if (result != null && result.ReturnData != null && ((result.ReturnData as ListSelectedRowCollection).Count > 0))
                {
                    var dataRows = (ListSelectedRowCollection)result.ReturnData;
                    // Entry-level primary keys are required; a header-only selection yields none
                    // and shows the message below.
                    List<string> strPks = dataRows.GetEntryPrimaryKeyValues().ToList();
                    if (ListUtils.IsEmpty(strPks))
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("选单界面过滤请勾选明细！", "015078000036405", Kingdee.BOS.Resource.SubSystemType.MFG));
                        return;
                    }
                    // 绑定排产订单
                    this.BindSchedulingTab(strPks);
                    // 获取关联产线
                    this.allRelationLineIds = this.BindScheduledTab();
                    // 绑定产线排产
                    this.BindLineScheduleInfoTab(false);
                
                    // After binding, the scheduling rows are read back to collect the orders that
                    // now take part in scheduling.
                    Entity entitySch = this.View.BusinessInfo.GetEntity("FMoSchedulingEntity");
                    DynamicObjectCollection entitySchedulObjs = this.View.Model.GetEntityDataObject(entitySch);
                    FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "PRD_MO", true);
                    Dictionary<object, string> moKeys = new Dictionary<object, string>();
                    foreach (var entry in entitySchedulObjs)
                    {
                        var moEntryPK = entry.GetDynamicValue<object>("MoId");
                        var moNumber = entry.GetDynamicValue<string>("MONumber");
                        // Each order id is added once with the first bill number seen, since
                        // several entries can share one order.
                        if (!moKeys.Keys.Contains(moEntryPK))
                            moKeys.Add(moEntryPK, moNumber);
                    }
                    var operation = meta.BusinessInfo.GetForm().GetOperation("MOScheduleingOp");
                    // Starts network control for the MOScheduleingOp operation on every collected
                    // order.
                    var moworkflows = MFGServiceHelper.DoStartNetworkCtrlAll(this.Context, meta.BusinessInfo, operation, moKeys);
                    if (!moworkflows.IsEmpty())
                    {
                        // The list is created on first use and appended to on later selections, so
                        // earlier results are not replaced.
                        if (this.networkCtrlResults == null)
                        {
                            this.networkCtrlResults = new List<NetworkCtrlResult>();
                        }
                        this.networkCtrlResults.AddRange(moworkflows);
                    }
                }

            });
        }
    }
}
