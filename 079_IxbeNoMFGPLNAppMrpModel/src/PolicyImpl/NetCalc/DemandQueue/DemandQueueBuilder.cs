/*
 * Builds, for the current low-level code, the ordered queue of demand groups that the
 * net-requirement calculation reads from MrpDemandDataContext.SortedDataQueue. Execute loads and
 * filters the demand rows, wraps each row in a context, and groups the contexts by material master
 * ID and then by PlanDimKey. When the first calc option enables substitute materials, demands from
 * planned orders and production or subcontract pick lists that carry the replace mark are walked
 * recursively through their substitution data. That walk yields a material order list and a map
 * from main-item demand to non-key BOM rows, and groups are enqueued by that order first, then
 * pulled-out non-key demands, then all remaining materials. The recursive walk shares _stackCount,
 * _initCallDemandInfo and _callStackInfo, which SortDemandGroupData resets before each starting
 * demand.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using static IxbeNo.Core.MFG.MFGErrorIdConst;
using IxbeNo.MFG;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DemandQueue
{
    /// <summary>
    /// 净需求计算的需求队列创建器，按照不同的计算优先排序。
    /// </summary>
    public class DemandQueueBuilder : AbstractDSQueueBuilder
    {
        #region Field

        /// <summary>
        /// 计算递归次数
        /// </summary>
        private int _stackCount;

        /// <summary>
        /// 主料物料需求详细数据
        /// </summary>
        private DemandData _initCallDemandInfo;

        /// <summary>
        /// 计划 BOM需求粒度项的双级替代调用关系栈
        /// </summary>
        private List<DemandData> _callStackInfo;

        #endregion Field

        /// <summary>
        /// 按照物料的物料清单的低层码产生计算队列
        /// </summary>
        public override void Execute()
        {
            //1、按照（物料+计划维度字段值）对需求单分组。
            ProcessDemandGroupByMtrl(out var dctDemandInfoGroupByMtrlMasterId, out var lstSubsDemandRows);

            //2、获取主料物料和物料清单替代料的最终计算需求顺序
            //替代料的不同替代顺序可能会存在矛盾，嵌套的情况，需根据规则重新整理替代顺序
            var lstMtrlGroupOrder = new List<long>();//物料队列：存放物料主键
            // Only SortDemandGroupData fills this map, so it stays empty when substitution is off
            // and GetNonKeyDemandBeforeMainDemand then finds nothing to pull out.
            var mainItemDemandNoKeyItemMap = new Dictionary<DynamicObject, List<DynamicObject>>();//主料需求->全部非关键件清单行
            // First() throws InvalidOperationException when CalcOptionList is empty; only the
            // first option row decides whether substitution ordering runs.
            if (this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdSubsMtrl)
            {
                // This must run before BuildSubsManualRLData, because FindLinkSubsDemandInfo
                // replaces each context's SubstitutionDataObjects, and FindSubsManualRLData then
                // iterates those replaced dictionaries.
                this.SortDemandGroupData(lstSubsDemandRows, ref mainItemDemandNoKeyItemMap, out lstMtrlGroupOrder);
                // lstSubsDemandRows holds the same context objects that sit in the grouped
                // dictionary, so reserve data built here is visible when those groups are
                // enqueued.
                BuildSubsManualRLData(lstSubsDemandRows);
            }

            // 3、按照物料队列的顺序组织需求队列
            var queMrpDemandContext = new Queue<List<MrpDemandContext>>();
            //3.1)将需求分组数据原始数据进主料替代料顺序处理
            this.EnqueueBySubstitation(lstMtrlGroupOrder, mainItemDemandNoKeyItemMap, dctDemandInfoGroupByMtrlMasterId, queMrpDemandContext);

            //3.2)将未进行主料替代料计算的数据添加进入队列
            this.EnqueueByNonSubstitation(dctDemandInfoGroupByMtrlMasterId, queMrpDemandContext);

            //4)将计算需求分组加入总需求队列
            foreach (var demandGrouping in queMrpDemandContext)
            {
                // Groups can be left empty after EnqueueBySubstitation removes pulled-out non-key
                // demands from them; they are skipped so the calculation never dequeues an empty
                // group.
                if (ListUtils.IsEmpty(demandGrouping))
                    continue;

                // Queue order is calculation order: substitution-ordered materials first, then
                // pulled-out non-key demands, then all other materials.
                this.MrpDemandDataContext.SortedDataQueue.Enqueue(demandGrouping);
            }
        }

        /// <summary>
        /// 重新设置物料需求计划维度
        /// 物料替代时由于相关组织可能发生了变化，所以分组维度时需要重置
        /// </summary>
        /// <param name="demandRowContexts"></param>
        private void ResetDemandRowPlanDimKey(IEnumerable<MrpDemandContext> demandRowContexts)
        {
            // Recomputes the plan-dimension fields on each demand row in place, through the same
            // utility ProcessDemandGroupByMtrl uses when it first builds the contexts.
            foreach (var drContext in demandRowContexts)
            {
                var demandRowView = (DemandData)drContext.DemandDataEntity;
                MFG.PLN.App.MrpModel.Util.MrpDSDataUtil.FillDemandRowPlanDim(demandRowView, this.ExtendServiceProvider);
            }
        }

        /// <summary>
        /// 将未进行主料替代料计算的数据添加进入队列
        /// </summary>
        /// <param name="dctDemandInfoGroupByMtrlMasterId"></param>
        /// <param name="queMrpDemandContext"></param>
        private void EnqueueByNonSubstitation(Dictionary<long, Queue<List<MrpDemandContext>>> dctDemandInfoGroupByMtrlMasterId, Queue<List<MrpDemandContext>> queMrpDemandContext)
        {
            // Only materials that EnqueueBySubstitation did not remove are left here; Dictionary
            // enumeration order is not defined, so these materials follow no particular order
            // among themselves.
            foreach (var groupQueuePair in dctDemandInfoGroupByMtrlMasterId)
            {
                foreach (var queue in groupQueuePair.Value)
                {
                    // Sets the bit with value 8 in ExtendControl on every demand in the group, the
                    // same flag the two substitution enqueue paths set.
                    queue.ForEach(o => ((DemandData)o.DemandDataEntity).ExtendControl |= 8L);
                    queMrpDemandContext.Enqueue(queue);
                }
            }
        }

        /// <summary>
        /// 将按照主料替代料顺序处理的数据加入队列
        /// </summary>
        /// <param name="lstMtrlGroupOrder"></param>
        /// <param name="mainItemDemandNoKeyItemMap"></param>
        /// <param name="dctDemandInfoGroupByMtrlMasterId"></param>
        /// <param name="queMrpDemandContext"></param>
        private void EnqueueBySubstitation(List<long> lstMtrlGroupOrder, Dictionary<DynamicObject, List<DynamicObject>> mainItemDemandNoKeyItemMap, Dictionary<long, Queue<List<MrpDemandContext>>> dctDemandInfoGroupByMtrlMasterId, Queue<List<MrpDemandContext>> queMrpDemandContext)
        {
            //1、记录主料需求之前的非关键件替代需求，需要单独重新计算。（主物料清单在其他物料清单之后，这种情况下非关键需求独立重算，否则不需要独立重算）
            //例如：B物料清单包含主料C和任意替代料C1，C物料清单包含非关键件D，除了主料C以外，D的替代料C1也会产生D需求，其需求共享。处理顺序时，通常会先计算主料的关键件需求B需求，再计算非关键件C需求。
            //但是由于BOM和主料的替代料优先级不同，会导致C物料清单的替代料先计算，从而产生D的替代料需求，该需求不会参与非关键件C需求计算时的共享，需求独立进行重新计算
            var lstNonKeyDemandBeforeMainDemand = this.GetNonKeyDemandBeforeMainDemand(lstMtrlGroupOrder, mainItemDemandNoKeyItemMap, dctDemandInfoGroupByMtrlMasterId);
            // The copy is consumed as matches are found, while the original list stays whole so
            // that step 2 can enqueue every pulled-out demand at the end.
            var lstNonKeyDemandBeforeMainDemandCopy = lstNonKeyDemandBeforeMainDemand.ToList();

            // Materials are visited in the order SortDemandGroupData produced; a master ID that
            // appears twice in that list is handled only at its first position, because the entry
            // is removed afterwards.
            for (var i = 0; i < lstMtrlGroupOrder.Count; i++)
            {
                Queue<List<MrpDemandContext>> demandContexts = null;
                // Ordered materials that have no demand rows at this low-level code are skipped.
                if (!dctDemandInfoGroupByMtrlMasterId.TryGetValue(lstMtrlGroupOrder[i], out demandContexts))
                    continue;

                // Each entry is one PlanDimKey group of this material, in the order
                // GroupDemandRowByPlanDim created them.
                foreach (var lstSingleDemandContext in demandContexts)
                {
                    #region ReqSRN-409278 AlleTra:同物料需求挤压问题

                    if (!ListUtils.IsEmpty(lstNonKeyDemandBeforeMainDemandCopy))
                    {
                        // Finds the contexts in this group that belong to the pulled-out non-key
                        // demands.
                        var findDemand = lstSingleDemandContext.Where(p => lstNonKeyDemandBeforeMainDemandCopy.Contains(p)).ToList();
                        if (!ListUtils.IsEmpty(findDemand))
                        {
                            // Removing them from the group keeps them out of this material's
                            // shared calculation; they come back as separate groups in step 2.
                            lstSingleDemandContext.RemoveAll(p => findDemand.Contains(p));

                            // Shrinking the copy means later groups do not re-check demands that
                            // were already matched.
                            lstNonKeyDemandBeforeMainDemandCopy.RemoveAll(p => findDemand.Contains(p));
                        }
                    }

                    #endregion ReqSRN-409278 AlleTra:同物料需求挤压问题

                    foreach (var d in lstSingleDemandContext)
                    {
                        ((DemandData)d.DemandDataEntity).ExtendControl |= 8L;
                    }
                    // The group is enqueued even if the removal above emptied it; Execute drops
                    // empty groups.
                    queMrpDemandContext.Enqueue(lstSingleDemandContext);
                }

                // Removing the material here stops EnqueueByNonSubstitation from enqueueing the
                // same groups a second time.
                dctDemandInfoGroupByMtrlMasterId.Remove(lstMtrlGroupOrder[i]);
            }

            //2、处理主料需求之前的非关键件需求
            if (!ListUtils.IsEmpty(lstNonKeyDemandBeforeMainDemand))
            {
                // Pulled-out demands are regrouped by PlanDimKey alone, so demands from different
                // materials with the same key would fall into one group.
                var queueOfdemandRowContexts = this.GroupDemandRowByPlanDim(lstNonKeyDemandBeforeMainDemand);
                foreach (var lstDemandRowContext in queueOfdemandRowContexts)
                {
                    lstDemandRowContext.ForEach(o => ((DemandData)o.DemandDataEntity).ExtendControl |= 8L);
                    queMrpDemandContext.Enqueue(lstDemandRowContext);
                }
            }
        }

        /// <summary>
        /// Collects the demand contexts of non-key BOM rows whose material is placed before their
        /// main item's material in lstMtrlGroupOrder. For example, with order [C1, D, C], main item
        /// C at index 2 and non-key child D at index 1 give 2 &gt; 1, so D's demands raised under
        /// C's source bill are pulled out. A non-key material that is missing from the list has
        /// index -1, so any main item that is present also qualifies.
        /// </summary>
        private List<MrpDemandContext> GetNonKeyDemandBeforeMainDemand(List<long> lstMtrlGroupOrder, Dictionary<DynamicObject, List<DynamicObject>> mainItemDemandNoKeyItemMap, Dictionary<long, Queue<List<MrpDemandContext>>> dctDemandInfoGroupByMtrlMasterId)
        {
            var lstNonKeyDemandBeforeMainDemand = new List<MrpDemandContext>();
            if (ListUtils.IsEmpty(mainItemDemandNoKeyItemMap))
            {
                return lstNonKeyDemandBeforeMainDemand;
            }

            var noKeyDemandCanCalHasBeenCal = new HashSet<string>();
            // Keys join relation form ID, relation bill ID and BOM row ID, so a main item's source
            // bill plus one BOM row matches the non-key demand raised from that exact row.
            var keyFormat = "{0}||{1}||{2}";
            foreach (var itemPair in mainItemDemandNoKeyItemMap)
            {
                var mainItemView = (DemandData)itemPair.Key;
                var mangerMainItemGroupId = mainItemView.MaterialId.MsterID;//组成编码
                var mainItemIndex = lstMtrlGroupOrder.IndexOf(mangerMainItemGroupId);//位置

                var subNonKeyItems = itemPair.Value;
                foreach (var subNonKeyItem in subNonKeyItems)
                {
                    var subsItemView = (TreeEntity)subNonKeyItem;
                    var mangerNoKeyItemGroupId = subsItemView.MATERIALIDCHILD.MsterID;
                    var noKeyItemIndex = lstMtrlGroupOrder.IndexOf(mangerNoKeyItemGroupId);
                    // A main item absent from the list has index -1, which is never greater than
                    // another index, so its non-key rows are never pulled out.
                    if (mainItemIndex > noKeyItemIndex)
                    {
                        // The bill part comes from the main-item demand and the row part from the
                        // non-key BOM row Id; the lookup side uses the non-key demand's own
                        // relation fields and BomEntryId.
                        var key = string.Format(keyFormat, mainItemView.RelationFormId_Id, mainItemView.RelationInterId, Convert.ToString(subsItemView.Id));
                        noKeyDemandCanCalHasBeenCal.Add(key);
                    }
                }
            }

            if (ListUtils.IsEmpty(noKeyDemandCanCalHasBeenCal))
            {
                return lstNonKeyDemandBeforeMainDemand;
            }

            // Flattens every context still in the grouped dictionary and keys it the same way,
            // with all three fields read as strings, so the keys compare as text.
            var demandContextDic = dctDemandInfoGroupByMtrlMasterId
                .SelectMany(p => p.Value.SelectMany(d => d))
                .GroupBy(f =>
                            string.Format(keyFormat,
                                       f.DemandDataEntity.GetDynamicValue<string>("RelationFormId_Id", null),
                                       f.DemandDataEntity.GetDynamicValue<string>("RelationInterId", null),
                                       f.DemandDataEntity.GetDynamicValue<string>("BomEntryId", null)
                                       ))
                .ToDictionary(e => e.Key);
            foreach (var subCalKeyItem in noKeyDemandCanCalHasBeenCal)
            {
                IGrouping<string, MrpDemandContext> lstDemandRowContext = null;
                if (demandContextDic.TryGetValue(subCalKeyItem, out lstDemandRowContext))
                {
                    // The key set holds each key only once, so a key's matching demands are added
                    // only once.
                    lstNonKeyDemandBeforeMainDemand.AddRange(lstDemandRowContext.ToList());
                }
            }

            return lstNonKeyDemandBeforeMainDemand;
        }

        #region process group demand data by material

        /// <summary>
        /// 处理分组需求数据-按物料用字符串拼接
        /// </summary>
        /// <param name="dctDemandInfoGroupByMtrlMasterId">需求物料引用信息按物料供应链ID分组</param>
        /// <param name="lstSubsDemandRows">参与替代计算的需求行信息</param>
        protected virtual void ProcessDemandGroupByMtrl
            (out Dictionary<long, Queue<List<MrpDemandContext>>> dctDemandInfoGroupByMtrlMasterId, out List<MrpDemandContext> lstSubsDemandRows)
        {
            // The capacity of 8 is only an initial size; the dictionary grows with the number of
            // materials.
            dctDemandInfoGroupByMtrlMasterId = new Dictionary<long, Queue<List<MrpDemandContext>>>(8);
            lstSubsDemandRows = new List<MrpDemandContext>();

            #region 计算需求查询

            //获取本低阶下要进行MRP需求的数据；
            IEnumerable<DynamicObject> allDemandRows = this.GetDemandDataEntitiesByLLC();

            //关联反查：查找这些需求行的关联单据
            var lstMrpBillInfo = this.GetMrpBillInfo(allDemandRows);

            //处理关联单据的类型，取其需要计算得相关单据。例如：销售发货单与销售订单存在关联关系，但是发货不需要参与下层物料计算，需要将其替换成销售订单。
            //这里的作用主要为了将关键件的发货保留量（替代）设置到准确的需求来源中
            Dictionary<long, OriBillInfo> dctSubOrderLinkPo = MrpNetCalcUtil.GetSubOrderLinkPo(this.Context, lstMrpBillInfo, this.ExtendServiceProvider);
            // Substituted source bills are only collected when the lookup found any.
            if (!ListUtils.IsEmpty(dctSubOrderLinkPo))
            {
                foreach (var keyValuePair in dctSubOrderLinkPo)
                {
                    // The replacement bills, such as the sales order behind a delivery, are added
                    // so that reserve links are also queried for them.
                    lstMrpBillInfo.Add(keyValuePair.Value);
                }
            }

            //反查关联单据的关联关系（用于MRP）
            var mrpReserveLinkItems = this.ExtendServiceProvider.GetService<IReserveLinkQueryService>().GetReserveLinkByLLCDemand(this.Context, lstMrpBillInfo, this.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo);
            // ReserveLinkDicOption has to be set before the loop below, because
            // InitializeMrpNetCalcContext and FindSubsManualRLData read it for every demand.
            this.ReserveLinkDicOption = AppServiceContext.CreateReserveOption(mrpReserveLinkItems.ToList());

            ////更新发货通知的来源单的关联关系->如果来源单是发货单 来源单替换为 销售订单
            MFG.PLN.App.MrpModel.Util.MrpNetCalcUtil.SetSubOrderLinkPoToOption(dctSubOrderLinkPo, this.ReserveLinkDicOption);

            //取PPBOM(生产计划清单)的计划开工取PPBOM中的开工日期 #181988
            if (this.MrpGlobalDataContext.IsSimulateAdjustWillInDate)
            {
                // Parent pick-list and date information is loaded only when simulated will-in date
                // adjustment is switched on, and is then stored in the same reserve option.
                var dctParentInfo = MrpNetCalcUtil.GetPPBomAndParentDateInfo(this.Context, allDemandRows, this.ExtendServiceProvider);
                MFG.PLN.App.MrpModel.Util.MrpNetCalcUtil.SetPPBomDateInfoToOption(dctParentInfo, this.ReserveLinkDicOption);
            }

            //按照物料拆分需求行信息
            var demandRowsGroupByMtrl = allDemandRows.GroupBy(o => ((DemandData)o).MaterialId.MsterID);
            #endregion

            // Each group holds every demand row of one material master ID at this low-level code.
            foreach (var demandRows in demandRowsGroupByMtrl)
            {
                List<MrpDemandContext> lstMrpNetCalcContext = new List<MrpDemandContext>();
                #region 构建计算上下文环境
                // Materialized so that the optional MTO sort can reorder the rows before contexts
                // are built.
                var tmpDemandRows = demandRows.ToList();

                // FirstOrDefault yields null on an empty OtherOptionList, and reading
                // MTOINVEmptyMapAny from null throws NullReferenceException.
                if (this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().MTOINVEmptyMapAny)
                {
                    //#ReqSRN-403350 当按配单匹配时，库存间的针对形成针对计划订单。恢复之前底层正序
                    tmpDemandRows = SortDemandRowsByMto(tmpDemandRows);
                }

                //遍历需求行，build计算上下文
                foreach (DynamicObject demandRow in tmpDemandRows)
                {
                    // The DemandData view wraps the same underlying row, so plan-dimension values
                    // filled through it are written to the row itself.
                    var demandRowView = (DemandData)demandRow;
                    // The material row is looked up by MaterialId_Id, not by the master ID used
                    // for grouping.
                    var materialRow = this.MrpGlobalDataContext.MaterialDataObject(demandRowView.MaterialId_Id);
                    //将需求行和物料行赋值到计算上下文中
                    var mrpNetCalcContext = this.InitializeMrpNetCalcContext(demandRowView.DataEntity, materialRow);
                    // PlanDimKey and DPlanDimKey must be filled before GroupDemandRowByPlanDim and
                    // SortDemandGroupData group on them.
                    MrpDSDataUtil.FillDemandRowPlanDim(demandRowView, this.ExtendServiceProvider);
                    // The plug-in may have replaced the context, and the replacement is the object
                    // that gets grouped and queued.
                    lstMrpNetCalcContext.Add(mrpNetCalcContext);

                    //收集带基层物料的需求进行替代数据加载，用于物料清单替代料调序
                    if (MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, Enu_MrpDemandExtendControl.HASREPLACEMARK))
                    {
                        // Only demands whose relation form is PLN_PLANORDER, PRD_PPBOM or
                        // SUB_PPBOM, compared without case, take part in substitution ordering.
                        if (StringUtils.EqualsIgnoreCase(demandRowView.RelationFormId_Id, "PLN_PLANORDER")
                            || StringUtils.EqualsIgnoreCase(demandRowView.RelationFormId_Id, "PRD_PPBOM")
                            || StringUtils.EqualsIgnoreCase(demandRowView.RelationFormId_Id, "SUB_PPBOM"))
                        {
                            // The same context object is also added to the material group, so
                            // later changes to its SubstitutionDataObjects are seen in both
                            // places.
                            lstSubsDemandRows.Add(mrpNetCalcContext);
                        }
                    }
                }

                // Grouping by master ID makes each key unique, so this indexer never overwrites
                // another material's queue.
                dctDemandInfoGroupByMtrlMasterId[demandRows.Key] = GroupDemandRowByPlanDim(lstMrpNetCalcContext);
                #endregion
            }
        }

        /// <summary>
        /// 按计划跟踪号对需求行排序：无计划跟踪号的需求在前，有计划跟踪号的需求按需求日期排序在后，安全库存需求排在最后 #ReqSRN-403350
        /// </summary>
        /// <param name="tmpDemandRows"></param>
        /// <returns></returns>
        private List<DynamicObject> SortDemandRowsByMto(List<DynamicObject> tmpDemandRows)
        {
            // Lists with zero or one row come back unchanged, as the same list instance.
            if (ListUtils.IsEmpty(tmpDemandRows) || tmpDemandRows.Count <= 1)
            {
                return tmpDemandRows;
            }

            var result = new List<DynamicObject>();
            var filterRows = new List<DynamicObject>();
            var supplyRows = new List<DynamicObject>();

            // Rows go into three buckets: no MTO number first, MTO rows by demand date next,
            // safe-stock rows last. For example, [A no MTO, S safe stock, B MTO dated the 5th, C
            // MTO dated the 2nd] becomes [A, C, B, S].
            foreach (var demandRow in tmpDemandRows)
            {
                var mtoNo = demandRow.GetDynamicValue<string>("MtoNo", null);

                var relationFormId = demandRow.GetDynamicValue<string>("RelationFormId_Id", null);
                // The safe-stock check comes before the MTO check, so a safe-stock row with an MTO
                // number still goes last.
                if (StringUtils.EqualsIgnoreCase(relationFormId, "BD_SAFESTOCKBILL"))
                {
                    supplyRows.Add(demandRow);
                    continue;
                }

                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNo))
                {
                    result.Add(demandRow);
                    continue;
                }

                filterRows.Add(demandRow);
            }

            // OrderBy is stable, so rows with equal dates keep their input order; a
            // default(DateTime) value sorts ahead of real dates.
            result.AddRange(filterRows.OrderBy(o => o.GetDynamicValue<DateTime>("DemandDate", default(DateTime))));

            result.AddRange(supplyRows);

            return result;
        }
        /// <summary>
        /// 获取单据关联反查对象
        /// </summary>
        /// <param name="demandRows"></param>
        /// <returns></returns>
        private List<OriBillInfo> GetMrpBillInfo(IEnumerable<DynamicObject> demandRows)
        {
            // Each demand row adds its own relation bill and, when present, its parent bill, so
            // the list can hold up to twice as many entries as there are rows.
            List<OriBillInfo> lstMrpBillInfo = new List<OriBillInfo>();
            foreach (var p in demandRows)
            {
                lstMrpBillInfo.Add(new OriBillInfo(p["RelationFormId_Id"].ToString(), p["RelationInterId"].ToString(), p["RelationEntryId"].ToString()));
                var parentItemFormId = p["ParentFormId_Id"].ToString();
                // The parent bill is added only when ParentFormId_Id is not blank.
                if (!string.IsNullOrWhiteSpace(parentItemFormId))
                {
                    lstMrpBillInfo.Add(new OriBillInfo(p["ParentFormId_Id"].ToString(), p["ParentInterId"].ToString(), p["ParentEntryId"].ToString()));
                }
            }
            return lstMrpBillInfo;
        }

        /// <summary>
        /// 对需求行分组-按计划维度分组将物料需求分组
        /// 每次计算MRP循环中，只能有一个需求组合参与MRP计算
        /// </summary>
        /// <param name="lstMrpNetCalcContext"></param>
        /// <returns></returns>
        private Queue<List<MrpDemandContext>> GroupDemandRowByPlanDim(List<MrpDemandContext> lstMrpNetCalcContext)
        {
            // FormIdIndex is reached through the type name and is filled only while empty, so the
            // ranks are set once and shared by later builds.
            if (ListUtils.IsEmpty(MrpDynamicRow.FormIdIndex))
            {
                #region 同需求日期下的排序模式预设
                // Form IDs get descending rank strings in list order, from "99" for STK_Inventory
                // down to "86"; only these preset values are written here.
                MrpDynamicRow.FormIdIndex.Add("STK_Inventory", "99");
                MrpDynamicRow.FormIdIndex.Add("BD_SAFESTOCKBILL", "98");
                MrpDynamicRow.FormIdIndex.Add("SAL_SaleOrder", "97");
                MrpDynamicRow.FormIdIndex.Add("PRD_PPBOM", "96");
                MrpDynamicRow.FormIdIndex.Add("SUB_PPBOM", "95");
                MrpDynamicRow.FormIdIndex.Add("PLN_PLANORDER", "94");
                MrpDynamicRow.FormIdIndex.Add("PLN_FORECAST", "93");
                MrpDynamicRow.FormIdIndex.Add("PRD_FeedMtrl", "92");
                MrpDynamicRow.FormIdIndex.Add("PRD_ReturnMtrl", "91");
                MrpDynamicRow.FormIdIndex.Add("SUB_FEEDMTRL", "90");
                MrpDynamicRow.FormIdIndex.Add("SUB_RETURNMTRL", "89");
                MrpDynamicRow.FormIdIndex.Add("STK_TRANSFEROUT", "88");
                MrpDynamicRow.FormIdIndex.Add("STK_MisDelivery", "87");
                MrpDynamicRow.FormIdIndex.Add("PLN_REQUIREMENTORDER", "86");
                #endregion
            }

            var lstDemandRowsQueue = new Queue<List<MrpDemandContext>>();
            // GroupBy keeps groups in the order of their first element and keeps input order
            // inside each group, so the MTO sort from SortDemandRowsByMto survives grouping.
            var lstMrpNetCalcContextGroup = (from o in lstMrpNetCalcContext
                                             group o by ((DemandData)o.DemandDataEntity).PlanDimKey);

            foreach (var singleMrpNetCalcContext in lstMrpNetCalcContextGroup)
            {
                List<MrpDemandContext> planGroupContexts = new List<MrpDemandContext>();
                planGroupContexts.AddRange(singleMrpNetCalcContext.ToList());
                lstDemandRowsQueue.Enqueue(planGroupContexts);
            }
            return lstDemandRowsQueue;
        }


        /// <summary>
        /// 构造获取需求的排序语句
        /// </summary>
        /// <returns>需求排序SQL语句</returns>
        private string GetSortExpression()
        {
            // Delegates wholly to MrpNetCalcUtil, which derives the expression from the global
            // context.
            return MrpNetCalcUtil.GetDemandSortExpression(this.MrpGlobalDataContext);
        }

        /// <summary>
        /// 读取本低阶物料需求信息
        /// </summary>
        /// <returns></returns>
        private IEnumerable<DynamicObject> GetDemandDataEntitiesByLLC()
        {
            // All demand queries below load rows of the FDemandEntity entry of the calc metadata.
            EntryEntity demandEntity = this.MrpGlobalDataContext
                .MrpDynamicMetaContainer
                .MrpCalcMetadata.BusinessInfo
                .GetEntryEntity("FDemandEntity");

            IEnumerable<DynamicObject> allDemandRows = null;

            //是否按供需配单
            if (this.MrpGlobalDataContext.IsPreciseSelBill)
            {
                //-- 常规需求
                List<object> demandEntryIDs = GetDemandEntryIdsByComputeData(demandEntity);
                //-- 安全库存/上层物料分割
                demandEntryIDs.AddRange(GetDemandEntryIdsByPreLevelSupply(demandEntity, this.MrpGlobalDataContext.SupplyOfHasNextLevelDemand));

                // Entry IDs returned by both lookups are loaded only once.
                demandEntryIDs = demandEntryIDs.Distinct().ToList();
                // In this branch only rows whose IDs the two policy lookups returned are loaded;
                // no low-level-code SQL filter is applied.
                allDemandRows = GetDemandRows(demandEntity, demandEntryIDs);

                //-- 安全库存/非上层物料分割
                allDemandRows = PreciseSelSSDemandRows(allDemandRows);
            }
            else
            {
                // Without precise bill matching, every demand whose material has the current
                // low-level code is loaded.
                allDemandRows = GetDemandRows(demandEntity);
            }

            //需求行处理
            allDemandRows = this.FilterDemandRows(allDemandRows);

            // IDs are recorded only after filtering, so rows dropped by FilterDemandRows are not
            // marked as used.
            this.MrpGlobalDataContext.UsedDemandEntryIds.AddRange(allDemandRows.Select(c => ((DemandData)c).Id));

            //采用自定义方法缓存需求行行数
            this.MrpDemandDataContext.Count = allDemandRows.Count();

            // Referenced objects are loaded in one batch for all kept rows before callers read
            // reference properties such as MaterialId.MsterID.
            AppServiceContext.DBService.LoadReferenceObject(this.Context, allDemandRows.ToArray(), demandEntity.DynamicObjectType, true);
            return allDemandRows;
        }

        /// <summary>
        /// 将满足下述条件的需求行过滤掉
        /// 1、销售订单终止关闭行
        /// </summary>
        /// <param name="demandRows"></param>
        /// <returns></returns>
        protected List<DynamicObject> FilterDemandRows(IEnumerable<DynamicObject> demandRows)
        {
            // A new list is always returned, even for empty or null-checked input.
            List<DynamicObject> result = new List<DynamicObject>();

            if (ListUtils.IsEmpty(demandRows))
            {
                return result;
            }

            foreach (var demandRow in demandRows)
            {
                #region 行过滤

                // Rows rejected by the ATO check are dropped before the MPS/MRP check runs.
                if (!this.ValidatorAtoCloeseDemand(demandRow))
                    continue;

                // The MPS/MRP calculability check runs only when IsMpsIncludeMrp is false;
                // otherwise every row that passed the ATO check is kept.
                if (!this.MrpGlobalDataContext.IsMpsIncludeMrp)
                {
                    if (!this.ValidatorMpsMrpDemandCanCal(demandRow))
                    {
                        continue;
                    }
                }
                result.Add(demandRow);
                #endregion

            }

            return result;
        }

        /// <summary>
        /// 供应产需求合并，由于向上层依次计算需求，向下层独立计算供应，
        /// 会存在上层物料到下层物料计算时的供应联动，此时，某些供应会
        /// 无法精细化匹配。此时，应调整下层物料，重新计算其依赖的新需求。
        /// </summary>
        /// <param name="demandRows"></param>
        /// <returns></returns>
        protected IEnumerable<DynamicObject> PreciseSelSSDemandRows(IEnumerable<DynamicObject> demandRows)
        {
            // Rows pass through unchanged when there are none or when PreciseSelSSRelatDemand is
            // off.
            if (ListUtils.IsEmpty(demandRows)
                || !this.MrpMetadataContext.PreciseSelSSRelatDemand)
            {
                return demandRows;
            }

            // Without any BD_SAFESTOCKBILL row there is nothing to split, so the same sequence is
            // returned.
            if (!demandRows.Any(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id", null), "BD_SAFESTOCKBILL")))
            {
                return demandRows;
            }

            List<DynamicObject> computeDemands = new List<DynamicObject>();
            List<long> lstExistsSupplyMaterialId = new List<long>();

            // First pass: collect the material IDs of every row that has a non-blank relation form
            // other than safe stock.
            foreach (var demandRow in demandRows)
            {
                string relationFormId = demandRow.GetDynamicValue<string>("RelationFormId_Id", null);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(relationFormId)
                    || StringUtils.EqualsIgnoreCase(relationFormId, "BD_SAFESTOCKBILL"))
                {
                    continue;
                }

                long materialId = demandRow.GetDynamicValue<long>("MaterialId_Id", 0);

                lstExistsSupplyMaterialId.Add(materialId);
            }

            // When no such material exists an empty list is returned, so every row is dropped,
            // including rows with a blank relation form.
            if (ListUtils.IsEmpty(lstExistsSupplyMaterialId))
            {
                return computeDemands;
            }

            HashSet<long> existsSupplyMaterialId = new HashSet<long>(lstExistsSupplyMaterialId);

            // Second pass: every non-safe-stock row is kept, and a safe-stock row is kept only if
            // its material also has another demand. For example, M1 with a sales order and a
            // safe-stock row keeps both, while M2 with only a safe-stock row loses it.
            foreach (var demandRow in demandRows)
            {
                string relationFormId = demandRow.GetDynamicValue<string>("RelationFormId_Id", null);
                if (!StringUtils.EqualsIgnoreCase(relationFormId, "BD_SAFESTOCKBILL"))
                {
                    computeDemands.Add(demandRow);
                    continue;
                }

                long materialId = demandRow.GetDynamicValue<long>("MaterialId_Id", 0);

                if (existsSupplyMaterialId.Contains(materialId))
                {
                    computeDemands.Add(demandRow);
                }
            }

            return computeDemands;
        }

        /// <summary>
        /// 验证是否是关闭的MTO需求,存在一个需求满足下述条件，即判断为关闭
        /// 1、来源销售订单为已关闭状态
        /// 2、销售订单行为终止行
        /// </summary>
        /// <param name="demandRow"></param>
        /// <returns>true：订单可以拉，false 订单不拉</returns>
        private bool ValidatorAtoCloeseDemand(DynamicObject demandRow)
        {
            // True keeps the row, false drops it.
            bool result = true;

            // The ATO check applies only when the global context reports ATO materials, and a null
            // row is kept.
            if (!this.MrpGlobalDataContext.IsHasAtoMaterial || demandRow == null)
            {
                return result;
            }

            //是否存在ATO物料
            var isdemandEntryAto = demandRow.GetDynamicValue<string>("DemandType", null).Equals("9");

            //只有在存在ATO物料时处理ATO订单关闭逻辑
            if (isdemandEntryAto)
            {
                // Rows whose DemandType string equals "9" are excluded.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// #103597 [MRP/MPS]在计算时，:不计划行是不用计算的
        /// </summary>
        /// <param name="demandRow"></param>
        /// <returns></returns>
        private bool ValidatorMpsMrpDemandCanCal(DynamicObject demandRow)
        {
            // A null row is treated as calculable and kept.
            bool result = true;

            if (demandRow == null)
                return result;

            // A fresh DemandData view is created here because the filter runs before contexts
            // exist.
            var tmpDemandRowView = new DemandData(demandRow);
            var tmpMaterialRowView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(tmpDemandRowView.MaterialId_Id);

            result = MFG.PLN.App.MrpModel.Util.MrpDSDataUtil.IsMrpMpsDemandCanCal(this.MrpGlobalDataContext, tmpDemandRowView, tmpMaterialRowView);

            return result;
        }

        /// <summary>
        /// 从指定需求实体中取行（先从数据源中抽取符合低阶条件的需求RowID的实体标识，然后加载全部）
        /// </summary>
        /// <param name="demandEntryEntity">需求实体</param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> GetDemandRows(EntryEntity demandEntryEntity)
        {
            //获取得符合条件的需求行FID
            var result = new StringBuilder();
            // Selects the entry primary keys of demand rows joined to the material data table on
            // fmaterialid; both table names come from the global context.
            result.AppendFormat(" select t0.{0} from {1} t0 \r\n", demandEntryEntity.EntryPkFieldName, this.MrpGlobalDataContext.T_MRP_DEMANDDATA);
            result.AppendFormat(" inner join {0} t1 on t0.fmaterialid=t1.fmaterialid \r\n", this.MrpGlobalDataContext.T_MRP_MATERIALDATA);

            // Only materials whose FLowLevelCode equals the current LLC are selected, with the
            // number formatted straight into the SQL.
            result.AppendFormat(" where t1.FLowLevelCode={0} \r\n", this.MrpDemandDataContext.LLC);

            // The selected keys are loaded as full demand entry objects of the entry's
            // DynamicObjectType.
            IEnumerable<DynamicObject> tmp = MFGDataManagerUtil.LoadData(
                this.Context,
                demandEntryEntity.DynamicObjectType,
                result.ToString(),
                true).OfType<DynamicObject>();

            return tmp;
        }

        /// <summary>
        /// 根据传入的需求Ids获取需求行实体
        /// </summary>
        /// <param name="demandEntryEntity">需求分录实体</param>
        /// <param name="lstPks">需求Ids</param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> GetDemandRows(EntryEntity demandEntryEntity, List<object> lstPks)
        {
            // Loads the demand entry objects for exactly the given primary keys.
            return MFGDataManagerUtil.LoadData(this.Context, lstPks, demandEntryEntity.DynamicObjectType).OfType<DynamicObject>();
        }

        /// <summary>
        /// 取得各需求对应需求ID中需要按安全库存供应分割的需求行ID
        /// </summary>
        /// <param name="demandEntryEntity">需求实体</param>
        /// <param name="supplyOfHasNextLevelDemand">具有上层物料需求的供应</param>
        /// <returns></returns>
        private List<object> GetDemandEntryIdsByPreLevelSupply(EntryEntity demandEntryEntity, List<OriBillInfo> supplyOfHasNextLevelDemand)
        {
            // Delegates to the IMRPCustomizePolicy service, which receives the supplies that have
            // next-level demand and returns entry IDs to add to the load.
            return this.ExtendServiceProvider.GetService<IMRPCustomizePolicy>().GetDemandEntryIdsByPreLevelSupply(
                 this.Context,
                 this.MrpDemandDataContext,
                 supplyOfHasNextLevelDemand,
                 demandEntryEntity,
                 this.ExtendServiceProvider);
        }

        /// <summary>
        /// 根据需求计算数据集中在读取某个物料低阶码时批量取到的多个物料BOM和客户要求生成的需求获取需求分录FID
        /// </summary>
        /// <param name="demandEntryEntity"></param>
        /// <returns></returns>
        private List<object> GetDemandEntryIdsByComputeData(EntryEntity demandEntryEntity)
        {
            // Delegates to the same IMRPCustomizePolicy service for the regular demand entry IDs
            // of the current demand data context.
            return this.ExtendServiceProvider.GetService<IMRPCustomizePolicy>().GetDemandEntryIdsByComputeData(
                 this.Context,
                 this.MrpDemandDataContext,
                 demandEntryEntity,
                 this.ExtendServiceProvider);
        }
        #endregion

        #region Initialize MrpNetCalcContext
        /// <summary>
        /// 初始化净需求计算上下文数据
        /// </summary>
        /// <param name="demandRow">需求行</param>
        /// <param name="materialRow">需求物料行</param>
        /// <returns>返回一个MRP净需求计算上下文对象,此时还额外获取了:BOM信息、工单信息、工单下达数量等信息</returns>
        protected virtual MrpDemandContext InitializeMrpNetCalcContext(DynamicObject demandRow, DynamicObject materialRow)
        {
            // SubstitutionDataObjects starts empty and is only replaced when
            // FindLinkSubsDemandInfo finds substitution data for the demand.
            MrpDemandContext mrpNetCalcContext = new MrpDemandContext(this.MrpDemandDataContext.LLC)
            {
                DemandDataEntity = demandRow,
                MaterialDataEntity = materialRow,
                SubstitutionDataObjects = new Dictionary<string, Dictionary<string, DynamicObject>>()
            };

            #region ReqSRN-313590 AlleTra:生产财务:损耗公式
            // The loss formula is read per demand organization from the engineering parameters and
            // falls back to BasicQuantity.
            mrpNetCalcContext.ScrapRateType = MrpGlobalDataContext.GetSystemProfile<Enu_ScrapRateType>(
                "MFG_EngParameter",
                ((DemandData)demandRow).DemandOrgId_Id,
                "LossFormula",
                Enu_ScrapRateType.BasicQuantity);
            #endregion ReqSRN-313590 AlleTra:生产财务:损耗公式

            // 将需求对象和各需求的相对应替代料 放到 创建出来的上下文对象中。
            this.MrpDemandDataContext.Attach(mrpNetCalcContext);

            // 将需求对象 和供应的关联关系（参与MRP的）放到 创建出来的上下文对象中。
            this.ReserveLinkService.GetMrpReserveLinkData(this.Context, mrpNetCalcContext, this.ReserveLinkDicOption, this.ExtendServiceProvider);

            //以下为MRP插件类代码区
            NCContextCreatedEventArgs ncCtxCreatedEvntArgs;
            // A plug-in may return its own context; the original context has already been attached
            // and given reserve links, yet the replacement is what the caller groups and queues.
            if (this.PlugInProxy != null)
            {
                ncCtxCreatedEvntArgs = new NCContextCreatedEventArgs(mrpNetCalcContext);
                PlugInProxy.FireOnCreateMrpNetCalcContext(ncCtxCreatedEvntArgs);
                if (null != ncCtxCreatedEvntArgs.CustomMrpDemandContext)
                {
                    return ncCtxCreatedEvntArgs.CustomMrpDemandContext;
                }
            }

            return mrpNetCalcContext;
        }

        /// <summary>
        /// 组织计划BOM的替代调整需求-筛选参与调整的替代料
        /// </summary>
        /// <param name="subsDemandRows"></param>
        protected virtual void BuildSubsManualRLData(IEnumerable<MrpDemandContext> subsDemandRows)
        {
            // Each demand that took part in substitution ordering gets manual reserve-link data
            // built for the BOM rows of its other plan-dimension groups.
            foreach (var subsDemandRow in subsDemandRows)
            {
                FindSubsManualRLData(subsDemandRow);
            }
        }

        /// <summary>
        /// 查找替代调整的需求
        /// </summary>
        /// <param name="subsDemandRow"></param>
        private void FindSubsManualRLData(MrpDemandContext subsDemandRow)
        {
            var dRowView = (DemandData)subsDemandRow.DemandDataEntity;
            foreach (var kv in subsDemandRow.SubstitutionDataObjects)
            {
                //获取非主料主料BOM中替代料物料组合非主料清单行
                //由于SubstitutionDataObjects是被多个主料需求引用。所以这些替代主料主料需求引用SubstitutionDataObjects时根据当前主料的DPlanDimKey 主料计划维度KEY 过滤掉 自己本身的PlanDimKey,从而过滤自己主材BOM下的替代料需求
                if (kv.Key == dRowView.DPlanDimKey)
                    continue;
                // Each BOM row of another group builds manual reserve-link data against this
                // demand, using the reserve option set up in ProcessDemandGroupByMtrl.
                foreach (var replaceBomRow in kv.Value)
                {
                    var subBomRowView = (TreeEntity)replaceBomRow.Value;
                    this.ReserveLinkService.BuildSubsManualReserveLinkData(this.Context, subsDemandRow, subBomRowView, this.ReserveLinkDicOption, this.ExtendServiceProvider);
                }
            }
        }
        #endregion Initialize MrpNetCalcContext

        #region SortDemandGroupData

        /// <summary>
        /// 为了保证替代调整处理的正确，现在对主料的清单的顺序进行排序。
        /// </summary>
        /// <param name="subsDemandRows">需按计划BOM调整替代料的需求行，已按计划维度分组（不同计划维度的替代料需求不同，这里要正确处理计划维度）</param>
        /// <param name="mainItemDemandNoKeyItemMap"></param>
        /// <param name="lstMtrlGroupOrder"></param>
        /// <remarks>
        ///   只存在物料之间的替代关系
        /// 处理逻辑（反范式化）：按找替代料的优先级，将替代料有序的添加进队列中。
        /// </remarks>
        protected virtual void SortDemandGroupData(IEnumerable<MrpDemandContext> subsDemandRows, ref Dictionary<DynamicObject, List<DynamicObject>> mainItemDemandNoKeyItemMap, out List<long> lstMtrlGroupOrder)
        {
            // The out list is always created, so callers get an empty list instead of null when
            // there are no substitution demands.
            lstMtrlGroupOrder = new List<long>();//物料队列：存放物料主键
            if (ListUtils.IsEmpty(subsDemandRows))
            {
                return;
            }

            //2、当前的需求物料的物料清单替代料判断
            var dicDemandContext = (from o in subsDemandRows
                                    group o by ((DemandData)o.DemandDataEntity).DPlanDimKey
                                        into lstContextGroup
                                        select lstContextGroup)
                                        .ToDictionary(o => o.Key);

            // Every substitution demand starts its own walk; materials already placed in
            // lstMtrlGroupOrder by earlier walks are not walked again from inside a later walk.
            foreach (var drContext in subsDemandRows)
            {
                var demandRowView = (DemandData)drContext.DemandDataEntity;
                // The depth counter is reset so that the loop check in FindLinkSubsDemandInfo
                // treats this demand as the start of a fresh walk.
                _stackCount = 0;

                // The starting demand is kept so the walk can tell when it arrives back at it.
                _initCallDemandInfo = demandRowView;
                // A fresh list per start means the nesting log shows only demands visited in this
                // walk.
                _callStackInfo = new List<DemandData>();
                //3、设立主料物料库存：防止替代料的重新调整后，直接跳过主料产生的依赖需求
                FindLinkSubsDemandInfo(drContext, dicDemandContext, ref lstMtrlGroupOrder, ref mainItemDemandNoKeyItemMap);
            }
        }

        /// <summary>
        /// 查找存在替代的需求信息
        /// </summary>
        /// <param name="subsDemandRow"></param>
        /// <param name="dicDemandContext"></param>
        /// <param name="lstMtrlGroupOrder"></param>
        /// <param name="mainItemDemandNoKeyItemMap">主料需求->全部非关键件清单行</param>
        private void FindLinkSubsDemandInfo(MrpDemandContext subsDemandRow, Dictionary<string, IGrouping<string, MrpDemandContext>> dicDemandContext, ref List<long> lstMtrlGroupOrder, ref Dictionary<DynamicObject, List<DynamicObject>> mainItemDemandNoKeyItemMap)
        {
            // Empty input returns before the try, so _stackCount is not changed on this path.
            if (subsDemandRow == null || ListUtils.IsEmpty(dicDemandContext))
            {
                return;
            }

            var mainItemDemandView = (DemandData)subsDemandRow.DemandDataEntity;

            try
            {
                // Coming back to the demand that started this walk means the substitution chain
                // loops. The loop is logged and this branch of the walk stops here.
                if (_stackCount > 0 && (mainItemDemandView.Id == this._initCallDemandInfo.Id))
                {
                    WriteNestedErrorMessage();
                    // The finally block decrements the depth, so it is raised here to stay balanced.
                    _stackCount++;
                    return;
                }

                // Visited demands are only ever appended here, so the logged chain lists every
                // demand visited since the start, not just the current branch.
                _callStackInfo.Add(mainItemDemandView);
                _stackCount++;

                List<DynamicObject> mainItemNoKeyItems = new List<DynamicObject>();

                // The substitution strategy service returns BOM rows keyed by plan-dimension key,
                // then by BOM row Id.
                var subsStrategyAtom = this.ExtendServiceProvider.GetService<SubStrategyProvider>();
                var subsJudgeDic = subsStrategyAtom.GetDemandSubstitutionDataObjects(mainItemDemandView);
                // A demand without substitution data stops this branch; the finally block still
                // decrements the depth.
                if (ListUtils.IsEmpty(subsJudgeDic))
                {
                    return;
                }
                // The context's substitution data is replaced here, which is what
                // FindSubsManualRLData later iterates.
                subsDemandRow.SubstitutionDataObjects = subsJudgeDic;

                // The indexer throws KeyNotFoundException if the demand's own DPlanDimKey is
                // missing; the first BOM row of that group is taken as the main item.
                var mainItemView = (TreeEntity)subsDemandRow.SubstitutionDataObjects[mainItemDemandView.DPlanDimKey].Values.FirstOrDefault();

                subsDemandRow.MainMtrlSubsDataInfo = new MrpBomEntryExtInfo(mainItemView, mainItemDemandView.BaseParentDemandQty);

                //根据物料清单创建顺序，取出主料BOM，
                var dbItemsGroupByType = (from o in subsDemandRow.SubstitutionDataObjects.SelectMany(p => p.Value.Values)
                                          group o by ((TreeEntity)o).MATERIALTYPE
                                              into lstContextGroup
                                              select lstContextGroup)
                                              .ToDictionary(o => o.Key, o => o);

                // Substitution rows are grouped by MATERIALTYPE as strings, and the group whose
                // type equals the KEEPPART value as text is taken; other types are ignored here.
                if (dbItemsGroupByType.TryGetValue(((int)(Enu_BOMMaterialType.KEEPPART)).ToString(), out var subsItems))
                {
                    mainItemNoKeyItems = subsItems.ToList();
                }

                var tmpSubsItems = from o in mainItemNoKeyItems
                                   select o;

                // Sorts by MRPPriority ascending and then IskeyItem descending, so within one
                // priority the key row comes before the non-key rows.
                tmpSubsItems = tmpSubsItems.OrderBy2(string.Format("{0} asc,{1} desc", "MRPPriority", "IskeyItem"));

                var subsItemGroupByPriority = (from o in mainItemNoKeyItems
                                               group o by new BomEntryStruct((TreeEntity)o)
                                                   into lstContextGroup
                                                   select lstContextGroup)
                                               .ToDictionary(o => o.Key, o => o);

                //替代料-计划BOM
                var replaceBomInfo = new Dictionary<long, string>();
                // Maps each BOM row Id to its plan-dimension group key; if an Id appears in
                // several groups, the last group wins.
                foreach (var p in subsDemandRow.SubstitutionDataObjects)
                {
                    foreach (var k in p.Value)
                    {
                        replaceBomInfo[Convert.ToInt64(k.Key)] = p.Key;
                    }
                }

                //3、**主料是关键件**时,按照优先级找替代料，将替代料加入组合替代物料队列；
                foreach (var d in tmpSubsItems)
                {
                    var tmpSubItemView = (TreeEntity)d;

                    // 5. 主料是关键件
                    if (tmpSubItemView.IskeyItem)
                    {
                        //1、如果按照优先级没有找替代料，直接将主料放入组合替代队列中，主料是关键件;
                        var bomRows = new List<DynamicObject>();
                        // When nothing is stored under that priority, bomRows stays empty and only
                        // the two materials themselves are placed.
                        if (subsItemGroupByPriority.TryGetValue
                            (new BomEntryStruct(false, tmpSubItemView.MRPPriority), out var subTempBomRows))
                        {
                            bomRows = subTempBomRows.ToList();
                        }

                        // AddOrInsertMainMtrlToList returns true on every path shown, so the
                        // continue below is not reached.
                        if (!this.AddOrInsertMainMtrlToList(mainItemView, tmpSubItemView, bomRows, ref lstMtrlGroupOrder))
                        {
                            continue;
                        }
                    }

                    // 2.按照优先级找主料，一个物料可能存在多个组织的需求行
                    var SubDemandContexts = new List<MrpDemandContext>();
                    // The row came from SubstitutionDataObjects, so its Id is in replaceBomInfo,
                    // and the group key then picks every substitution demand with that
                    // DPlanDimKey.
                    if (dicDemandContext.TryGetValue(replaceBomInfo[tmpSubItemView.Id], out var subDemandContext))
                    {
                        SubDemandContexts = subDemandContext.ToList();
                    }

                    foreach (var subDemandRow in SubDemandContexts)
                    {
                        var subDemandRowView = (DemandData)subDemandRow.DemandDataEntity;
                        //3、 已经判断过的主料的替代料物料不需要再次判断
                        if (!lstMtrlGroupOrder.Contains(Convert.ToInt64(subDemandRow.MaterialDataEntity["MasterId"])))
                        {
                            FindLinkSubsDemandInfo(subDemandRow, dicDemandContext, ref lstMtrlGroupOrder, ref mainItemDemandNoKeyItemMap);
                        }
                    }
                }

                if (mainItemView != null)
                {
                    // All substitution rows are regrouped by BomEntryStruct to find the rows
                    // stored under the main item's priority.
                    var validSubstiutionItems = subsDemandRow.SubstitutionDataObjects.SelectMany(p => p.Value.Values)
                                                                                    .GroupBy(o => new BomEntryStruct((TreeEntity)o))
                                                                                    .ToDictionary(o => o.Key, o => o);

                    mainItemNoKeyItems = new List<DynamicObject>();
                    // The rows stored under (false, main item priority) become this demand's
                    // non-key rows and are recorded against its data entity for
                    // GetNonKeyDemandBeforeMainDemand.
                    if (validSubstiutionItems.TryGetValue(new BomEntryStruct(false, mainItemView.MRPPriority), out var validsubsItems))
                    {
                        mainItemNoKeyItems = validsubsItems.ToList();
                        mainItemDemandNoKeyItemMap[mainItemDemandView.DataEntity] = mainItemNoKeyItems;
                    }

                    //判断非关键件材料组合替代物料的替代组合关系
                    foreach (var d in mainItemNoKeyItems)
                    {
                        var mainItemNoKeyItemView = (TreeEntity)d;
                        // These master IDs are appended without a duplicate check, so a material
                        // can appear more than once; IndexOf then finds its earliest position.
                        lstMtrlGroupOrder.Add(mainItemNoKeyItemView.MATERIALIDCHILD.MsterID);
                    }
                }
            }
            finally
            {
                // Decrementing in finally balances the increment on every exit path, including
                // exceptions and the early returns.
                _stackCount--;
            }
        }

        /// <summary>
        /// 查找将替代料主料的BOM放入相应的队列
        /// </summary>
        /// <param name="mainItemView">主料的BOM对应行</param>
        /// <param name="subsItemView">替代料的BOM对应行关联的上下文</param>
        /// <param name="subsNonKeyItems">替代料对应BOM清单非关键件</param>
        /// <param name="lstMtrlGroupOrder"></param>
        /// <returns></returns>
        private bool AddOrInsertMainMtrlToList(TreeEntity mainItemView, TreeEntity subsItemView, IEnumerable<DynamicObject> subsNonKeyItems, ref List<long> lstMtrlGroupOrder)
        {
            // With SubsResFirstSupply equal to "1", the roles swap so that the substitute material
            // is placed ahead of the main material.
            var isEarlierSupply = this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.FirstOrDefault().SubsResFirstSupply == "1";
            // masterMaterialId is the material that must come first, and subsMaterialId is the one
            // that must follow it.
            var masterMaterialId = isEarlierSupply ? subsItemView.MATERIALIDCHILD.MsterID : mainItemView.MATERIALIDCHILD.MsterID;
            var subsMaterialId = isEarlierSupply ? mainItemView.MATERIALIDCHILD.MsterID : subsItemView.MATERIALIDCHILD.MsterID;

            var mainItemIndex = isEarlierSupply ? lstMtrlGroupOrder.IndexOf(subsItemView.MATERIALIDCHILD.MsterID) : lstMtrlGroupOrder.IndexOf(mainItemView.MATERIALIDCHILD.MsterID);
            var noKeyItemIndex = isEarlierSupply ? lstMtrlGroupOrder.IndexOf(mainItemView.MATERIALIDCHILD.MsterID) : lstMtrlGroupOrder.IndexOf(subsItemView.MATERIALIDCHILD.MsterID);

            // Cases, traced with list [X], first material M and second S: neither present gives
            // [X, M, S]; only S present at index i inserts M at i, just before S; only M present
            // appends S; M after S moves M to S's old index; M already before S leaves the list
            // unchanged.
            if (mainItemIndex == -1 && noKeyItemIndex == -1)
            {
                lstMtrlGroupOrder.Add(masterMaterialId);
                lstMtrlGroupOrder.Add(subsMaterialId);
            }
            else if (mainItemIndex == -1 && noKeyItemIndex > -1)
            {
                lstMtrlGroupOrder.Insert(noKeyItemIndex, masterMaterialId);
            }
            else if (mainItemIndex > -1 && noKeyItemIndex == -1)
            {
                lstMtrlGroupOrder.Add(subsMaterialId);
            }
            else if (mainItemIndex > noKeyItemIndex)
            {
                //2.插入到最上面
                lstMtrlGroupOrder.RemoveAt(mainItemIndex);
                // Removing M at the larger index leaves S's index unchanged, so inserting at that
                // index puts M directly before S.
                lstMtrlGroupOrder.Insert(noKeyItemIndex, masterMaterialId);
            }

            // Non-key rows of the substitute are appended after the pair, each only if its
            // material is not already listed.
            foreach (var sv in subsNonKeyItems)
            {
                var tmpSubItemView = (TreeEntity)sv;
                if (!lstMtrlGroupOrder.Contains(tmpSubItemView.MATERIALIDCHILD.MsterID))
                {
                    lstMtrlGroupOrder.Add(tmpSubItemView.MATERIALIDCHILD.MsterID);
                }
            }
            // True is returned on every path.
            return true;
        }

        /// <summary>
        /// 写入替代料依赖引起的嵌套错误信息
        /// </summary>
        private void WriteNestedErrorMessage()
        {
            // The message lists each visited demand's material number, joined by "-->" from the
            // second entry on, and is written as a record-class log entry rather than raised as an
            // error.
            var writeInfo = new StringBuilder();
            writeInfo.Append(ResManager.LoadKDString("创建计算队列时出现例外：在决断主料和替代料的计算顺序时出现嵌套或矛盾，明细信息如下：", "015095000003320", SubSystemType.MFG));
            for (int i = 0; i < _callStackInfo.Count; i++)
            {
                var demandRow = _callStackInfo[i];
                writeInfo.AppendFormat(ResManager.LoadKDString("{0}物料({1})", "015095000003321", SubSystemType.MFG), i > 0 ? "-->" : "", demandRow.MaterialId.Number);
            }
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(writeInfo.ToString(), Enu_MrpLogClass.Record, Enu_MrpLogDetailClass.DemandReplaceNested, false);
        }
        #endregion SortDemandGroupData

        #region bomRow DateCondition
        /// <summary>
        /// 考虑父项料的开工日期对BOM行进行有效日期条件，对替代料分组，求低阶码
        /// </summary>
        /// <param name="bomRowDics"></param>
        /// <param name="demandRowView"></param>
        /// <returns></returns>
        /// <remarks>主料分组和替代料分组可能会存在重叠，需要处理</remarks>
        private Dictionary<string, Dictionary<string, DynamicObject>> BomEntryDateCondition(Dictionary<string, Dictionary<string, DynamicObject>> bomRowDics, DemandData demandRowView)
        {
            // Returns plan-dimension key to BOM row Id to row, holding only the rows valid on the
            // parent's start date.
            Dictionary<string, Dictionary<string, DynamicObject>> dicResult = new Dictionary<string, Dictionary<string, DynamicObject>>();
            if (ListUtils.IsEmpty(bomRowDics))
                return dicResult;

            // The message text is built before any check, whether or not the abort below is
            // reached.
            var masterItemNotExistsInfo = string.Format(ResManager.LoadKDString(
                "计划BOM与其对应的物料清单分录的计划维度信息己不一致，计划维度信息包含物料，影响计划的辅助属性等，"
                + "计划BOM信息：{0}-{1}，对应的BOM分录内码:{2},请及时修正!", "015095000013375", SubSystemType.MFG),
                demandRowView.RelationBillNo,
                demandRowView.RelationEntrySeq,
                demandRowView.BomEntryId);

            //没 有找到与计划维度匹配的物料清单
            if (!bomRowDics.Keys.Contains(demandRowView.DPlanDimKey))
            {
                // If the demand's DPlanDimKey has no BOM group, an empty result is returned
                // without raising an error.
                return dicResult;
            }

            var masterItemBomRows = bomRowDics[demandRowView.DPlanDimKey];
            //BOM中没有这个物料清单分录，提示用户
            if (!masterItemBomRows.Keys.Contains(demandRowView.BomEntryId.ToString()))
            {
                // A missing BOM entry ID reports an abort; if no exception is thrown, the indexer
                // on the next line throws KeyNotFoundException.
                MFG.PLN.App.MrpModel.Util.MrpServiceContainerUtil.ThrowAbortedMessageException(this.ExtendServiceProvider, PLNErrorId.MrpUnknownError, masterItemNotExistsInfo);
            }

            var masterItemBomRow = (TreeEntity)masterItemBomRows[demandRowView.BomEntryId.ToString()];
            // The parent start date is derived from the demand and the main BOM row's OFFSETTIME,
            // and may be null.
            DateTime? parentStartDate = MrpNetCalcUtil.GetParentStartDate(this.Context, demandRowView, masterItemBomRow.OFFSETTIME, this.ExtendServiceProvider);

            List<long[]> lstReplaceGroupPriority = new List<long[]>();

            // First pass: key rows whose validity range contains the parent start date are kept,
            // and their replace group and priority pair is recorded.
            foreach (var bomRow in bomRowDics)
            {
                foreach (var bomEntry in bomRow.Value)
                {
                    TreeEntity bomRowView = (TreeEntity)bomEntry.Value;
                    if (bomRowView.IskeyItem)
                    {
                        // Comparisons with a null DateTime? are false, so a null parent start date
                        // keeps no rows.
                        if (parentStartDate >= bomRowView.EFFECTDATE && parentStartDate <= bomRowView.EXPIREDATE)
                        {
                            if (!dicResult.TryGetValue(bomRow.Key, out Dictionary<string, DynamicObject> lstResultRows))
                            {
                                lstResultRows = new Dictionary<string, DynamicObject>();
                                dicResult.Add(bomRow.Key, lstResultRows);
                            }
                            lstResultRows.Add(bomRowView.Id.ToString(), bomRowView.DataEntity);
                            long[] replaceGouplPriority = new long[] { bomRowView.ReplaceGroup, bomRowView.ReplacePriority };
                            if (!lstReplaceGroupPriority.Contains(replaceGouplPriority)) { lstReplaceGroupPriority.Add(replaceGouplPriority); }
                        }
                    }
                }
            }

            // Second pass: non-key rows are kept only if a kept key row has the same ReplaceGroup
            // and ReplacePriority and the date range matches. For example, key row (group 1,
            // priority 2) kept makes non-key rows in group 1 with priority 2 eligible, while rows
            // with group 1 and priority 3 are dropped.
            foreach (var bomRow in bomRowDics)
            {
                foreach (var bomEntry in bomRow.Value)
                {
                    TreeEntity noKeyBomRow = (TreeEntity)bomEntry.Value;
                    if (!noKeyBomRow.IskeyItem)
                    {
                        bool dateIsExist = lstReplaceGroupPriority.Exists(key => key[0] == noKeyBomRow.ReplaceGroup && key[1] == noKeyBomRow.ReplacePriority);
                        if (dateIsExist)
                        {
                            if (parentStartDate >= noKeyBomRow.EFFECTDATE && parentStartDate <= noKeyBomRow.EXPIREDATE)
                            {
                                if (!dicResult.TryGetValue(bomRow.Key, out Dictionary<string, DynamicObject> lstResultRows))
                                {
                                    lstResultRows = new Dictionary<string, DynamicObject>();
                                    dicResult.Add(bomRow.Key, lstResultRows);
                                }
                                lstResultRows.Add(noKeyBomRow.Id.ToString(), noKeyBomRow.DataEntity);
                            }
                        }
                    }
                }
            }

            // Groups in which no row passed are absent from the result.
            return dicResult;
        }
        #endregion

    }
}
