/*
 * Validates the user's selection on the production-order reservation form and then either
 * simulates allocation of selected supply to material demand (action "1") or simulates it and
 * creates reservations (action "2"). Checks run in order: supply rows, order rows, selected
 * orders, and picking-list rows with positive demand that are not already in an MRP run. The work
 * then runs as a background task with progress messages, and a callback reloads and recalculates
 * the grid after the loading form closes. CalSupplyDatas re-queries supply for the material and
 * organisation id lists held by the class, refreshes quantities on selected supply rows, drops
 * rows the query no longer returns and renumbers the rest.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Data;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单创建预留
    /// </summary>
    public partial class MoReserve : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 各种模拟分配或直接创建预留
        /// </summary>
        private void SimAllocateAndCrateReserve(string actionType)
        {
            #region 获取供应数据
            // Only supply rows ticked in SIsSelect take part, and with none ticked the method
            // stops before any other check.
            var supplyEntitys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SupplyEntity")
                .Where(w => w.GetDynamicValue<bool>("SIsSelect")).ToList();
            if (supplyEntitys.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("无供应数据或未勾选供应数据，无法进行操作，请检查！", "0151515153530000016478", SubSystemType.MFG));
                return;
            }
            #endregion

            #region 获取生产订单数据
            DynamicObjectCollection prds = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PrdEntity"); ;
            if (prds.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("无生产订单数据，请检查", "0151515153530000016474", SubSystemType.MFG));
                return;
            }
            #endregion

            #region 获取选中的生产订单数据
            // Orders are matched to picking-list rows through PrdEntryId, so the entry ids are
            // collected once for the filter below.
            var isSelectMos = prds.Where(w => w.GetDynamicValue<bool>("IsSelect")).ToList();
            if (isSelectMos.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("未勾选生产订单数据，请先选择勾选生产订单数据", "0151515153530000016475", SubSystemType.MFG));
                return;
            }
            var isSelectMoEntryIds = isSelectMos.Select(s => s.GetDynamicValue<long>("PrdEntryId")).ToList();
            #endregion

            #region 根据选择的生产订单数据 获取相应的生产用料清单数据
            // A picking-list row counts only if it is ticked, belongs to a selected order entry
            // and has a demand quantity above zero. A row with MustQty of 0 is dropped even when
            // ticked.
            var isSelectPPBOMDatas = ppbomDatas.Where(w => w.GetDynamicValue<bool>("PPISSELECT")
            && isSelectMoEntryIds.Contains(w.GetDynamicValue<long>("PPrdEntryId"))
            && w.GetDynamicValue<decimal>("MustQty")>0).ToList();
            if (isSelectPPBOMDatas.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("选择的生产订单对应的生产用料清单数据需求数量小于等于零", "0151515153530000016479", SubSystemType.MFG));
                return;
            }

            //根据PPID&PPENTRYID 获取MRP运算数据 并判断是否进行运算
            var Moentries = MoReserveServiceHelper.GetMrpPPBomDatas(this.Context, isSelectPPBOMDatas);
            // The MRP rows found for these picking-list entries are keyed so each selected row can
            // be looked up without a nested loop.
            if (!Moentries.IsEmpty())// 已经在MRP运算中的不允许进行重复操作
            {
                var lstRunBills = Moentries.GroupBy(g => g.GetDynamicValue<string>("FRELATIONFORMID") + "&" +
                g.GetDynamicValue<string>("FRELATIONINTERID") + g.GetDynamicValue<string>("FRELATIONENTRYID")).ToDictionary(d=>d.Key);
                // Bill numbers of every blocked picking list are gathered so one message names
                // them all, not just the first.
                StringBuilder sbnums = new StringBuilder();
                foreach (var item in isSelectPPBOMDatas)
                {
                    string pBillNo = item.GetDynamicValue<string>("PBillNo");
                    // The form id is fixed because every row checked here is a production picking
                    // list, and it must equal the FRELATIONFORMID stored on the MRP rows.
                    string ppid = "PRD_PPBOM";
                    string ppbomid = item.GetDynamicValue<string>("PPBOMID");
                    string ppbomEntryId = item.GetDynamicValue<string>("PPBOMENTRYID");
                    string ppkey = ppid + "&" + ppbomid + ppbomEntryId;//本方生产用料清单
                    if (lstRunBills.TryGetValue(ppkey, out var ppvalue))
                    {
                        sbnums.Append(pBillNo + ",");
                    }
                }
                if (!sbnums.ToString().IsNullOrEmptyOrWhiteSpace())
                {
                    // The trailing comma left by the loop is trimmed before display, and the whole
                    // operation is refused if any one row is blocked.
                    this.View.ShowMessage(string.Format("选择的生产订单对应的生产用料清单编号{0}正在进行MRP运算，不允许进行创建预留的操作", sbnums.ToString().TrimEnd(',')));
                    return;
                }
            }
            
            #endregion

            //执行模拟分配或创建预留的操作
            var parms = new TaskProxyItem();
            {
                List<object> args = new List<object> { this.Context };
                parms.ProgressQueryInterval = 1;
                parms.Title = ResManager.LoadKDString("模拟分配或创建预留....", "0151515153530000016480", SubSystemType.MFG);
                // This callback runs as the background task, and progress moves from 10 through
                // the value AllocateReserve returns to 99 for reservation creation.
                parms.BizActionCallback = new Action<object[]>(o =>
                {
                    TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, parms.TaskId,
                        ResManager.LoadKDString("正在进行数据准备操作", "0151515153530000016481", SubSystemType.MFG));
                    TaskProxyServiceHelper.SetTaskProgressValue(this.Context, parms.TaskId, 10);
                    try
                    {                        
                        // IsRefresh comes from the parameters the form was opened with and
                        // defaults to false, so demand and supply are recalculated first only when
                        // the caller asks for it.
                        var parm = this.View.Model.ParameterData;
                        bool isRefresh = false;
                        if (!parm.IsNullOrEmpty())
                        {
                            isRefresh = parm.GetDynamicValue<bool>("IsRefresh", false);
                        }
                        //操作前数据准备  查询最新的供需关系等数据
                        if (isRefresh)
                        {
                            //执行供需计算
                            this.CalNeedData();

                            //计算供应
                            this.CalSupplyDatas(true);
                        }

                        //根据执行动作  重新获取供应数据
                        if (actionType == "2")
                        {
                            // For reservation creation the selected supply rows start from zero
                            // allocation, so quantities left by an earlier simulation are not
                            // counted twice.
                            var suppData = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SupplyEntity");
                            var isSelectData = suppData.Where(w => w.GetDynamicValue<bool>("SIsSelect"));
                            foreach (var item in isSelectData)
                            {
                                // SetValue needs the row's position in the whole supply
                                // collection, not in the filtered sequence, so the index is looked
                                // up in suppData.
                                int rowIndex = suppData.IndexOf(item);
                                this.View.Model.SetValue("FBaseAllocateQty", 0, rowIndex);
                            }
                        }

                        //获取预留关系数据
                        this.GetReserveLinkData(isSelectPPBOMDatas);
                        //模拟分配或是直接创建预留数据 
                        var queryProgress = this.AllocateReserve(parms, isSelectPPBOMDatas);
                        //缓存一份预留数据
                        this.SumReserveDatas();
                        TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, parms.TaskId,
                            actionType == "1"?
                            ResManager.LoadKDString("模拟分配完成", "0151515153530000016482", SubSystemType.MFG):
                            ResManager.LoadKDString("模拟分配完成，进行创建预留操作", "0151515153530000016483", SubSystemType.MFG));
                        TaskProxyServiceHelper.SetTaskProgressValue(this.Context, parms.TaskId, queryProgress);
                        //如果是创建预留操作需要进一步生成预留关系表数据 
                        if (actionType == "2")
                        {
                            // Only action "2" writes reservation link data, and it runs after the
                            // allocation so it works from the allocated quantities.
                            this.CreateReserveLinkData();
                            TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, parms.TaskId,
                            ResManager.LoadKDString("创建预留完成", "0151515153530000016484", SubSystemType.MFG));
                            TaskProxyServiceHelper.SetTaskProgressValue(this.Context, parms.TaskId, 99);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure is logged with the exception and also shown to the user with
                        // its message. The task body ends there, and the completion callback below
                        // still runs.
                        LoggerWithContext.Error(this.Context, "SUB", ResManager.LoadKDString("模拟分配或创建预留操作异常", "0151515153530000016485", SubSystemType.MFG), ex);
                        this.View.ShowErrMessage(ResManager.LoadKDString("模拟分配或创建预留操作异常", "0151515153530000016485", SubSystemType.MFG) + ex.Message.ToString());
                    }
                });
                // The completion callback reloads reference fields on the source reservation rows
                // so the refreshed grid shows linked data rather than bare ids.
                FormUtils.ShowLoadingForm(this.View, parms, null, true, new Action<IOperationResult>(op =>
                {
                    #region 刷新数据
                    var srcReserveEntitys = this.View.Model.GetEntityDataObject(this.srcReserveEntity);
                    DBServiceHelper.LoadReferenceObject(this.View.Context, srcReserveEntitys.ToArray(), this.srcReserveEntity.DynamicObjectType, false);
                    this.View.UpdateView("FSrcReserveEntity");
                    if (actionType == "1") //模拟分配
                    {
                        // After a simulation only picking-list allocation totals are recalculated,
                        // and supply is not re-queried.
                        this.CalPPBOMAllocateQty();
                    }
                    if (actionType == "2")//创建预留
                    {
                        // After reservations are created, demand and supply are recalculated from
                        // the database. Allocated quantities are not cleared this time, because
                        // false is passed.
                        this.CalNeedData();
                        //计算供应
                        this.CalSupplyDatas(false);
                    }
                    this.View.UpdateView("FSupplyEntity");
                    #endregion
                }));
            }
        }

        /// <summary>
        /// 刷新供应数据
        /// </summary>
        private void CalSupplyDatas(bool isClearAllocateQty)
        {
            var supplyOption = new GetSupplyBillListOption();
            List<object> args = new List<object>();
            args.Add(Context);
            args.Add(lstChildMtrlIds);
            args.Add(lstDemandOrgIds);
            args.Add(lstSupplyOrgIds);
            args.Add(supplyOption);
            // The supply query is limited to the child material, demand organisation and supply
            // organisation id lists, which must already be filled by other code in the class.
            var result = PLNCommonServiceHelper.GetSupplyData(Context,
                            this.lstChildMtrlIds,
                            this.lstDemandOrgIds,
                            this.lstSupplyOrgIds, supplyOption);
            if (!result.FuncResult.IsNullOrEmpty())
            {
                // A result that is not a DynamicObject, or an empty one, ends the refresh without
                // touching the grid.
                var ret = result.FuncResult as DynamicObject;
                if (ret.IsNullOrEmpty()) return;
                var mrpCalcBillView = new MrpCalcBillView(ret);
                var supplyDatas = mrpCalcBillView.SupplyDataList.Select(c => c).ToList();
                var supplyEntitys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SupplyEntity");
                var isSelectData = supplyEntitys.Where(w => w.GetDynamicValue<bool>("SIsSelect"));
                //删除不存在的供应数据
                var lstNotExistKeys = new HashSet<string>();
                // When the query returns no supply at all, every selected row is marked for
                // removal. Unselected rows are never updated or removed by this method.
                if (supplyDatas.IsEmpty())
                {
                    //如果没有找到对应的供应   需要将对应的供应数据移除
                    foreach (var item in isSelectData)
                    {
                        string formid = item.GetDynamicValue<string>("SupplyFormID_Id");
                        string interid = item.GetDynamicValue<string>("SUPPLYINTERID");
                        string entryid = item.GetDynamicValue<string>("SupplyEntryId");
                        string key = formid + "&" + interid + "&" + entryid;
                        lstNotExistKeys.Add(key);
                    }
                }
                else
                {
                    // Supply lines are grouped by form, inter id and entry id joined with "&", the
                    // same key format used for the grid rows. When several lines share a key, only
                    // the first one's quantities are applied.
                    var refrenceBills = supplyDatas.GroupBy(g => g.RelationFormId_Id + "&" +
                    g.RelationInterId + "&" + g.RelationEntryId).ToDictionary(d => d.Key);
                    foreach (var item in isSelectData)
                    {
                        string formid = item.GetDynamicValue<string>("SupplyFormID_Id");
                        string interid = item.GetDynamicValue<string>("SUPPLYINTERID");
                        string entryid = item.GetDynamicValue<string>("SupplyEntryId");
                        string key = formid + "&" + interid + "&" + entryid;
                        if (refrenceBills.TryGetValue(key, out var value))
                        {
                            // The quantities are derived from one supply line. For example, with a
                            // total of 100, Qty 30 and BaseSupplyQty 20, both BaseSupplyQty and
                            // BaseOriSupplyQty become 70, LessReserveQty becomes 50, and
                            // BaseSupplyTotalQty becomes 70.
                            item.SetDynamicObjectItemValue("BaseTotalQty", value.FirstOrDefault().BaseTotalQty);
                            item.SetDynamicObjectItemValue("BaseActSupplyQty", value.FirstOrDefault().Qty);
                            item.SetDynamicObjectItemValue("BaseSupplyQty", value.FirstOrDefault().BaseTotalQty - value.FirstOrDefault().Qty);
                            item.SetDynamicObjectItemValue("BaseOriSupplyQty", value.FirstOrDefault().BaseTotalQty - value.FirstOrDefault().Qty);
                            item.SetDynamicObjectItemValue("LessReserveQty", value.FirstOrDefault().BaseTotalQty -
                                    value.FirstOrDefault().BaseSupplyQty - value.FirstOrDefault().Qty);
                            item.SetDynamicObjectItemValue("BaseSupplyTotalQty", value.FirstOrDefault().BaseTotalQty -
                                    value.FirstOrDefault().Qty);
                        }
                        else
                        {
                            // A selected row with no matching supply line is queued for removal
                            // instead of keeping stale quantities.
                            lstNotExistKeys.Add(key);
                        }
                        if(isClearAllocateQty) item.SetDynamicObjectItemValue("BaseAllocateQty", 0);
                    }
                }
                // Rows are removed by walking backwards, so each RemoveAt leaves the indexes of
                // the rows still to be checked unchanged.
                if (!lstNotExistKeys.IsEmpty())
                {
                    //如果没有找到对应的供应   需要将对应的供应数据移除
                    for (int i = supplyEntitys.Count() - 1; i >= 0; --i)
                    {
                        string formid = supplyEntitys[i].GetDynamicValue<string>("SupplyFormID_Id");
                        string interid = supplyEntitys[i].GetDynamicValue<string>("SUPPLYINTERID");
                        string entryid = supplyEntitys[i].GetDynamicValue<string>("SupplyEntryId");
                        string key = formid + "&" + interid + "&" + entryid;
                        if (lstNotExistKeys.Contains(key))
                        {
                            supplyEntitys.RemoveAt(i);
                        }
                    }
                    this.Model.BeginIniti();
                    // Seq is rebuilt from 1 so the remaining rows stay consecutive. For example,
                    // if rows 1, 2 and 3 remain after row 2 of four was removed, they become 1, 2
                    // and 3.
                    int index = 1;
                    foreach (var item in supplyEntitys)
                    {
                        item.SetDynamicObjectItemValue("Seq", index);
                        ++index;
                    }
                    this.Model.EndIniti();
                }
                this.View.UpdateView("FSupplyEntity");
            }
        }
    }
}
