/*
 * For each selected material list (PPBOM) entry, the code allocates reservations against the
 * selected rows of the form's SupplyEntity and records the results in ReserveEntity and in the
 * supply rows' allocated quantities, while reporting task progress. AllocateReserve matches each
 * entry to supply rows by its plan key. It sends the entry to AllocateExistReserve when
 * ReserveEntity already holds PRD_PPBOM rows for it, and to AllocateNoReserve otherwise.
 * AllocateExistReserve works down the entry's required base quantity in stages and returns as soon
 * as nothing remains. It first uses reservations tied to the matched supply, then FirstStep,
 * TwoStep and TreeStep for its other reservations, and finally FourStep, FiveStep and SixStep. All
 * stages read and change the same data object, so lookups are regrouped from its current rows
 * between stages.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单创建预留
    /// </summary>
    public partial class MoReserve : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 单据预留事务分配
        /// </summary>
        /// <param name="taskProxyItem">任务代理项</param>
        /// <param name="isSelectPPBOMDatas">ppbom数据包</param>
        private int AllocateReserve(TaskProxyItem taskProxyItem, List<DynamicObject> isSelectPPBOMDatas)  
        {
            // Allocation progress occupies the window from 10 to 65 (10 + 55); the caller is
            // expected to continue from the returned value.
            const int startIndexPosition = 10, progressRange = 55;
            int progressCount = startIndexPosition;

            // 拿到待预留的供需、可预留的供需以及已预留分配数据包
            DynamicObjectCollection supplyDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SupplyEntity");
            // Deferred LINQ query: it is re-evaluated each time it is enumerated, so later filters
            // see the current SIsSelect values.
            var selectSupplyDatas = supplyDatas.Where(w => w.GetDynamicValue<bool>("SIsSelect", false));
            // Also deferred, so the LessReserveQty > 0 test runs again at each use and excludes
            // supply that earlier entries in this loop have already used up.
            var rangePReserveSupplyDatas = selectSupplyDatas.Where(w => w.GetDynamicValue<decimal>("LessReserveQty", 0M) > 0);
            // Keyed by SupplyMatchKey; the existing-reservation path uses it to find the supply
            // row whose BaseAllocateQty and LessReserveQty it updates.
            Dictionary<string, IGrouping<string, DynamicObject>> dicSupplyDatas = selectSupplyDatas.GroupBy(g => g.GetDynamicValue<string>("SupplyMatchKey")).ToDictionary(d => d.Key);
            // Keyed by SupplyPlanKey, which is the key a PPBOM entry's PSupplyPlanKey is matched
            // against.
            Dictionary<string, IGrouping<string, DynamicObject>> dicWeekSupplyDatas = selectSupplyDatas.GroupBy(g => g.GetDynamicValue<string>("SupplyPlanKey")).ToDictionary(d => d.Key);
            DynamicObjectCollection reserveDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("ReserveEntity");
            //以需求分录内码进行分组的用料清单预留字典
            Dictionary<string, IGrouping<string, DynamicObject>> dicMatchKeyReserveDatas = new Dictionary<string, IGrouping<string, DynamicObject>>();
            //以供给匹配键进行分组的预留字典
            Dictionary<string, IGrouping<string, DynamicObject>> dicPlanKeyReserveDatas = new Dictionary<string, IGrouping<string, DynamicObject>>();
            #region 遍历多组用料清单分录并进行预留分配

            int currentCount = 0;
            // Entries are handled in list order, and each one can change quantities that the
            // following entries then see.
            foreach (DynamicObject ppbomEntryData in isSelectPPBOMDatas)
            {
                long ppbomEntryId = ppbomEntryData.GetDynamicValue<long>("PPBOMENTRYID");
                string billNo = ppbomEntryData.GetDynamicValue<string>("PBillNo");
                DynamicObject materialId = ppbomEntryData.GetDynamicValue<DynamicObject>("PMtrlId");
                string materialNo = materialId.GetDynamicValue<string>("Number");

                // 记录信息, 当前正在进行分配的用料清单
                TaskProxyServiceHelper.SetTaskProgressMessage(base.Context, taskProxyItem.TaskId, string.Format(ResManager.LoadKDString("用料清单{0}下子项物料{1}正在进行预留分配操作", "0151515153530000016486", SubSystemType.MFG), billNo, materialNo));
                // Integer division; with 4 entries the values are 10, 23, 37 and 51 for the
                // 0-based positions 0 to 3.
                TaskProxyServiceHelper.SetTaskProgressValue(base.Context, taskProxyItem.TaskId, startIndexPosition + (progressRange * currentCount) / isSelectPPBOMDatas.Count);

                //预留类型
                string reserveType = ppbomEntryData.GetDynamicValue<string>("PReserveType");

                //获取对应匹配建的供给
                string supplyMatchKey = ppbomEntryData.GetDynamicValue<string>("PSupplyPlanKey");
                // An entry with no selected supply under its plan key gets no allocation, but it
                // still advances the progress count.
                if (dicWeekSupplyDatas.TryGetValue(supplyMatchKey, out var igSupplyMaterialDatas))
                {
                    #region 按是否存在现有预留进行分配

                    //按照需求分录内码分组用料清单的预留
                    dicMatchKeyReserveDatas = reserveDatas.Where(w => w.GetDynamicValue<string>("DemandFormID_Id") == "PRD_PPBOM").GroupBy(g => g.GetDynamicValue<string>("DemandEntryID")).ToDictionary(d => d.Key);
                    //取当前用料清单分录的现有预留
                    if (dicMatchKeyReserveDatas.TryGetValue(Convert.ToString(ppbomEntryId), out var igPPBOMReserveDatas))
                    {
                        // Restricts the candidates to supply rows under this plan key that still
                        // have unreserved quantity.
                        var rangePReserveDatas = rangePReserveSupplyDatas.Where(w => w.GetDynamicValue<string>("SupplyPlanKey") == supplyMatchKey);
                        AllocateExistReserve(ppbomEntryData, igSupplyMaterialDatas, rangePReserveDatas, dicSupplyDatas, igPPBOMReserveDatas, reserveDatas, dicPlanKeyReserveDatas);
                    }
                    else
                    {
                        // Groups every ReserveEntity row, not only PPBOM demand rows, by supply
                        // match key, built from the rows as they stand at this point of the loop.
                        dicPlanKeyReserveDatas = reserveDatas.GroupBy(g => g.GetDynamicValue<string>("RSupplyMatchKey")).ToDictionary(d => d.Key);
                        var rangePReserveDatas = rangePReserveSupplyDatas.Where(w => w.GetDynamicValue<string>("SupplyPlanKey") == supplyMatchKey);
                        AllocateNoReserve(ppbomEntryData, igSupplyMaterialDatas, rangePReserveDatas, dicPlanKeyReserveDatas);
                    }

                    #endregion
                }

                //分配进度 = 10(前面的进度) +  55 * 当前处理序号 / 需求数
                progressCount = startIndexPosition + (progressRange * currentCount) / isSelectPPBOMDatas.Count;
                // Incremented after progressCount is set, so the returned value reflects the last
                // processed position rather than a full 65.
                currentCount++;
            }
            // With an empty list the loop never divides and 10 is returned.
            return progressCount;


            #endregion
        }

        /// <summary>
        /// 现有预留分配（已经拿所有的需求与预留进行匹配）
        /// </summary>
        /// <param name="ppbomEntryData">BOM子项数据包</param>
        /// <param name="supplyDatas">可预留的供给数据包</param>
        /// <param name="weekSupplyDatas">可预留的供给数据包</param>
        /// <param name="dicSupplyDatas">供给数据字典</param>
        /// <param name="igPPBOMReserveDatas">当前用料清单分录的现有预留数据</param>
        /// <param name="reserveDatas">预留数据</param>
        /// <param name="dicMatchKeyReserveDatas">以供给匹配键分组的预留字典</param>
        private void AllocateExistReserve(DynamicObject ppbomEntryData, IEnumerable<DynamicObject> supplyDatas, IEnumerable<DynamicObject> weekSupplyDatas, Dictionary<string, IGrouping<string, DynamicObject>> dicSupplyDatas, IGrouping<string, DynamicObject> igPPBOMReserveDatas, DynamicObjectCollection reserveDatas, Dictionary<string, IGrouping<string, DynamicObject>> dicMatchKeyReserveDatas)
        {
            // 还存在物料需求的基本单位数量
            decimal remainBaseMasterQty = ppbomEntryData.GetDynamicValue<decimal>("BaseMustQty", 0);
            //预留类型
            string reserveType = ppbomEntryData.GetDynamicValue<string>("PReserveType");

            // 对于现有预留被当前需求(BQM) 进行分配
            #region 第一步: 拿对应需求的现有预留 与 被当前生产订单计划跟踪号对应的供给匹配
            //对应需求被预留的预留数据
            #region 第一步1:拿对应的供需

            List<string> supplyMatcheKeys = supplyDatas.Select(s => s.GetDynamicValue<string>("SupplyMatchKey")).ToList();
            //当前需求属于此订单的sin类型预留分录
            var rangePBomReserveDatas = igPPBOMReserveDatas.Where(w => supplyMatcheKeys.Contains(w.GetDynamicValue<string>("RSupplyMatchKey")));
            //按供给匹配键分组
            var dicMatchKeyBomReserveDatas = rangePBomReserveDatas.GroupBy(g => g.GetDynamicValue<string>("RSupplyMatchKey")).ToDictionary(d => d.Key);

            #endregion

            #region 第一步2: 拿现有预留的SIN与对应物料一致的进行匹配
            // Only the entry's existing reservations whose supply key belongs to the matched
            // supply are walked here.
            foreach (var pBomReserveData in rangePBomReserveDatas)
            {
                // Stops once the demand is covered; any later matched reservations keep their
                // current values.
                if (remainBaseMasterQty <= 0)
                {
                    break;
                }
                //变更类型
                string changeType = pBomReserveData.GetDynamicValue<string>("ChangeType");
                
                //预留关系分录的可预留基本单位数量
                decimal reservebaseQty = pBomReserveData.GetDynamicValue<decimal>("NBASERSUPPLYQTY");

                // Rows with ChangeType "4" are neither consumed nor counted against the demand.
                if (changeType == "4")
                    continue;
                // For type "1" the reservation is cut down to what is still needed; for any other
                // type its whole quantity is counted against the demand, which can take the
                // remainder below zero.
                if (reserveType == "1") //取消不足预留
                {
                    #region 取消调

                    decimal toBaseQty;
                    // Takes the smaller of the reservation and the remaining demand; e.g.
                    // reservation 50 and remaining 30 give 30.
                    toBaseQty = (reservebaseQty <= remainBaseMasterQty) ? reservebaseQty : remainBaseMasterQty;

                    //如果现有预留数量大于需求
                    if (remainBaseMasterQty < reservebaseQty)
                    {
                        //更新预留关系数量
                        long toReserveId = pBomReserveData.GetDynamicValue<long>("ReserveId");
                        decimal toReserveBaseQty = reservebaseQty - toBaseQty;
                        // The excess (50 − 30 = 20 in that example) is passed on as a separate
                        // reservation built from this row's ReserveId, so that quantity is kept
                        // rather than dropped.
                        CreateReserveDataByReserve(ppbomEntryData, pBomReserveData, toReserveBaseQty, toReserveId, "");
                    }
                    string currentWeekSupplyMatchKey = pBomReserveData.GetDynamicValue<string>("RSupplyMatchKey");
                    // After the split this row holds exactly the allocated quantity and is marked
                    // as a quantity update.
                    pBomReserveData.SetDynamicObjectItemValue("NRESERVETYPE", "3");
                    pBomReserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", toBaseQty);
                    pBomReserveData.SetDynamicObjectItemValue("ChangeType", "3");  //数量更新
                    // Only the first supply row under the key is adjusted; if the key is absent
                    // from the selected supply, the reservation is still changed but no supply
                    // totals move.
                    if (dicSupplyDatas.TryGetValue(currentWeekSupplyMatchKey, out var currentigWeekSupply))
                    {
                        decimal _baseAllocateQty = currentigWeekSupply.FirstOrDefault().GetDynamicValue<decimal>("BaseAllocateQty");
                        currentigWeekSupply.FirstOrDefault().SetDynamicObjectItemValue("BaseAllocateQty", _baseAllocateQty+ toBaseQty);

                        decimal _lessReserveQty = currentigWeekSupply.FirstOrDefault().GetDynamicValue<decimal>("LessReserveQty");
                        // Allocated quantity rises and the unreserved quantity falls by the same
                        // amount, which keeps the lazy LessReserveQty > 0 filter in the caller
                        // consistent.
                        currentigWeekSupply.FirstOrDefault().SetDynamicObjectItemValue("LessReserveQty", _lessReserveQty - toBaseQty);
                    }
                    //备注：分配的需求需要在保存环节将现有预留的数据更新
                    remainBaseMasterQty = remainBaseMasterQty - toBaseQty;
                    #endregion
                }
                else//替换逻辑
                {
                    //扣减需求量
                    remainBaseMasterQty = remainBaseMasterQty - reservebaseQty;
                }
            }

            #endregion
            #endregion

            // Collects rows across FirstStep, TwoStep and SixStep for this entry.
            List<DynamicObject> datas = new List<DynamicObject>();
            // 对于现有预留被其他需求预留的来自计划订单或删除的预留 现有预留被其他需求(生产订单计划需求)  名称描述(一、四) ，数据来源(现有预留)明细表→，数据去向 预留数据字典
            if (remainBaseMasterQty <= 0)
            {
                return;
            }
            else//第二步：拿对应物料不一致的SIP与对应物料一致的进行匹配
            {
                #region 拿对应父物料一致的供需
                // The complement of the first stage: the entry's reservations whose supply key is
                // outside the matched supply.
                var notInMatchKeyReserveDatas = igPPBOMReserveDatas.Where(w => !supplyMatcheKeys.Contains(w.GetDynamicValue<string>("RSupplyMatchKey")));

                List<string> rangePReserveMatchKeys = new List<string>();
                // Supply rows whose keys belong to the reservations already handled in the first
                // stage are the ones handed to FirstStep.
                rangePReserveMatchKeys = rangePBomReserveDatas.Select(s => s.GetDynamicValue<string>("RSupplyMatchKey")).ToList();
                //拿到父项物料一致的供需
                var rangePSupplyMatchKeys = supplyDatas.Where(w => rangePReserveMatchKeys.Contains(w.GetDynamicValue<string>("SupplyMatchKey")));
                //按供给匹配键分组
                dicMatchKeyReserveDatas = reserveDatas.GroupBy(g => g.GetDynamicValue<string>("RSupplyMatchKey")).ToDictionary(d => d.Key);
                #endregion
                #region 拿现有预留关系的SIN与对应父物料一致的进行匹配的处理

                // Each reservation is tried in turn against FirstStep, then TwoStep, then
                // TreeStep, stopping early as the ref quantities reach zero.
                foreach (DynamicObject pBomReserveData in notInMatchKeyReserveDatas)
                {
                    //预留关系分录的预留类型，结合预留类型一起用才是现有预留的数据
                    string _reserveType = pBomReserveData.GetDynamicValue<string>("NRESERVETYPE");
                    //预留关系分录的可预留基本单位数量
                    decimal reservebaseQty = pBomReserveData.GetDynamicValue<decimal>("NBASERSUPPLYQTY");

                    // The quantities are passed by ref. Each step lowers both the remaining demand
                    // and what is left of this reservation. The checks after each step move on to the
                    // next reservation when this one is used up, and stop when the demand is met.
                    FirstStep(ppbomEntryData, rangePSupplyMatchKeys, pBomReserveData, ref remainBaseMasterQty, ref reservebaseQty, dicMatchKeyBomReserveDatas, datas);

                    if (remainBaseMasterQty <= 0)//需求已满足则结束
                    {
                        break;
                    }
                    if (reservebaseQty <= 0)//预留数量用完则处理下一条
                    {
                        continue;
                    }

                    // Runs only when FirstStep left both demand and reservation quantity over.
                    TwoStep(ppbomEntryData, supplyDatas, pBomReserveData, ref remainBaseMasterQty, ref reservebaseQty, datas);

                    if (remainBaseMasterQty <= 0)//需求已满足则结束
                    {
                        break;
                    }
                    if (reservebaseQty <= 0)//预留数量用完则处理下一条
                    {
                        continue;
                    }

                    // Receives the grouping rebuilt just above; reassigning the parameter does not
                    // change the caller's dictionary.
                    TreeStep(ppbomEntryData, weekSupplyDatas, pBomReserveData, ref remainBaseMasterQty, ref reservebaseQty, dicMatchKeyReserveDatas);
                }
                #endregion
            }

            // Demand still open after both stages falls through to the adjustment steps below.
            if (remainBaseMasterQty <= 0)
            {
                return;
            }
            else
            {
                //matchkey 对应以生产订单计划需求
                string currentPPbomEntryID = ppbomEntryData.GetDynamicValue<string>("PPBOMENTRYID");
                // Regrouped from the current ReserveEntity rows so the lookup reflects changes
                // made by the stages above.
                var igtmpPPBOMReserves = reserveDatas.Where(w => w.GetDynamicValue<string>("DemandFormID_Id") == "PRD_PPBOM").GroupBy(g => g.GetDynamicValue<string>("DemandEntryID")).ToDictionary(d => d.Key);
                // On a miss TryGetValue sets the grouping to null, and that null is what FourStep,
                // FiveStep and SixStep receive.
                igtmpPPBOMReserves.TryGetValue(currentPPbomEntryID, out igPPBOMReserveDatas);

                /*现有预留修改为取消*/
                FourStep(ppbomEntryData, supplyDatas, weekSupplyDatas, ref remainBaseMasterQty, igPPBOMReserveDatas);
                // Each of the last three steps runs only while demand remains after the one before
                // it.
                if (remainBaseMasterQty <= 0)
                {
                    return;
                }

                /*生成变更的创建调整单*/
                FiveStep(ppbomEntryData, supplyDatas, weekSupplyDatas, ref remainBaseMasterQty, igPPBOMReserveDatas);
                if (remainBaseMasterQty <= 0)
                {
                    return;
                }

                /*新增预留分录*/
                dicMatchKeyReserveDatas = reserveDatas.GroupBy(g => g.GetDynamicValue<string>("RSupplyMatchKey")).ToDictionary(d => d.Key);

                // Given a grouping rebuilt after FourStep and FiveStep, so it includes the reserve
                // rows as they stand after those steps.
                SixStep(ppbomEntryData, supplyDatas, weekSupplyDatas,ref remainBaseMasterQty, dicMatchKeyReserveDatas, igPPBOMReserveDatas, datas);
            }
        }
    }
}
