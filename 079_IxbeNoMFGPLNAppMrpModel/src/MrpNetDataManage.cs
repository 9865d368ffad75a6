/*
 * Holds the demand contexts of one MRP calculation dimension and buffers the writes that
 * calculation produces until they are saved together. It keeps three lazily built bill loaders,
 * for plan orders, production material lists and subcontract material lists, plus lists of pending
 * demand, supply, reserve-link and new-demand rows. GetBillData routes a form id to one loader,
 * and each loader preloads its bills the first time it is touched, using ids picked from the
 * current demands. CommitData saves whichever loaders were created, then the pending demand,
 * reserve-link and supply rows, and attaches new demands to the first current context. Dispose
 * releases created loaders and nulls the buffers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;
using IxbeNo.Core.MFG.ENG;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.List;
using Enu_MrpDemandExtendControl = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    public class MrpNetDataManage : IDisposable
    {
        /// <summary>
        /// 计划订单单据元数据缓存
        /// </summary>
        private Lazy<MrpBillDataLoader> _PlanOrderLoader;
        public Lazy<MrpBillDataLoader> PlanOrderLoader
        {
            get => _PlanOrderLoader;
            set => _PlanOrderLoader = value;
        }

        /// <summary>
        /// 生产订单单据元数据缓存
        /// </summary>
        private Lazy<MrpBillDataLoader> _PrdPPBomLoader;
        public Lazy<MrpBillDataLoader> PrdPPBomLoader
        {
            get => _PrdPPBomLoader;
            set => _PrdPPBomLoader = value;
        }

        /// <summary>
        /// 委外订单单据元数据缓存
        /// </summary>
        private Lazy<MrpBillDataLoader> _SubPPBomLoader;
        public Lazy<MrpBillDataLoader> SubPPBomLoader
        {
            get => _SubPPBomLoader;
            set => _SubPPBomLoader = value;
        }

        /// <summary>
        /// Resolved from the service provider in the constructor and used for every database call
        /// and loader below.
        /// </summary>
        private Context Ctx { get; set; }

        /// <summary>
        /// Never null after construction; it holds its own list copied from the caller, or an empty
        /// list.
        /// </summary>
        private List<MrpDemandContext> LstCurrentDimDemandData { get; set; }

        /// <summary>
        /// Demand rows saved by CommitData in one batch, typed by the first row's
        /// DynamicObjectType.
        /// </summary>
        public List<DynamicObject> LstDelayDemandDynamicObjectData { get; set; }

        public List<DynamicObject> LstDelaySupplyDynamicObjectData { get; set; }

        /// <summary>
        /// New demand contexts held back until CommitData or AppendCurrentDimDemandData adds them
        /// to the first current context's OtherDemandDataEntities.
        /// </summary>
        public List<MrpDemandContext> LstDelayNewMrpDemand { get; set; }

        /// <summary>
        /// Reserve-link rows; CommitReserveLinkData removes duplicate positive Ids, saves the rest
        /// and then empties the list.
        /// </summary>
        public List<DynamicObject> LstReserveLinkData { get; set; }

        private Dictionary<string, List<DynamicObject>> _BomEntrySubInfoGroups;

        public Dictionary<string, List<DynamicObject>> BomEntrySubInfoGroups
        {
            // Built once on first read and cached, so later changes to the current demands are not
            // reflected; with no current demands an empty dictionary is cached.
            get
            {
                if (_BomEntrySubInfoGroups == null)
                {
                    _BomEntrySubInfoGroups = new Dictionary<string, List<DynamicObject>>();
                    if (ListUtils.IsEmpty(LstCurrentDimDemandData))
                    {
                        return _BomEntrySubInfoGroups;
                    }

                    foreach (var item in LstCurrentDimDemandData)
                    {
                        // SubstitutionDataObjects is a nested dictionary; this flattens every
                        // inner value into one list of substitute BOM entries.
                        var subBomEntrys = item.SubstitutionDataObjects.SelectMany(p => p.Value.Values).ToList();
                        foreach (var subBomEntry in subBomEntrys)
                        {
                            var isKeyItem = subBomEntry.GetDynamicValue<bool>("IskeyItem", false) ? "1" : "0";
                            // Key is ParentRowId|ReplaceGroup|MRPPriority|key-item flag, e.g.
                            // parent row "A1", group 2, priority 1, key item gives "A1|2|1|1".
                            var key = string.Format("{0}|{1}|{2}|{3}",
                                subBomEntry.GetDynamicValue<string>("ParentRowId"),
                                subBomEntry.GetDynamicValue<long>("ReplaceGroup", 0),
                                subBomEntry.GetDynamicValue<long>("MRPPriority", 0),
                                isKeyItem);

                            // Entries sharing a key are appended in the order they are met across
                            // all demands.
                            if (_BomEntrySubInfoGroups.Keys.Contains(key))
                            {
                                _BomEntrySubInfoGroups[key].Add(subBomEntry);
                                continue;
                            }

                            _BomEntrySubInfoGroups.Add(key, new List<DynamicObject>() { subBomEntry });
                        }
                    }
                }
                return _BomEntrySubInfoGroups;
            }
        }

        /// <summary>
        /// 数据管理
        /// </summary>
        /// <param name="lstMrpDemandData">当前维度的需求数据</param>
        /// <param name="serviceProvider">服务提供者</param>
        public MrpNetDataManage(List<MrpDemandContext> lstMrpDemandData, IExtendServiceProvider serviceProvider)
        {
            // Services are resolved now, but the metadata they carry is read only when a loader's
            // Value is first requested.
            MrpGlobalDataContext globalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            var provider = serviceProvider.GetService<SubStrategyProvider>();

            Ctx = serviceProvider.GetService<Context>();
            // ToList gives this instance its own list, so appends here never change the caller's
            // list.
            LstCurrentDimDemandData = lstMrpDemandData.IsEmpty() ? new List<MrpDemandContext>() : lstMrpDemandData.ToList();
            LstDelayDemandDynamicObjectData = new List<DynamicObject>();
            LstDelayNewMrpDemand = new List<MrpDemandContext>();
            LstReserveLinkData = new List<DynamicObject>();
            LstDelaySupplyDynamicObjectData = new List<DynamicObject>();

            // Non-thread-safe Lazy: first access to Value builds the loader and runs InitBillCache
            // over the current demands, so the instance is meant for one thread.
            PlanOrderLoader = new Lazy<MrpBillDataLoader>(() =>
            {
                return CreatePlanOrderLoader(Ctx, globalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata);
            }, isThreadSafe: false);

            PrdPPBomLoader = new Lazy<MrpBillDataLoader>(() =>
            {
                return CreatePrdPPBomLoader(Ctx, provider.PrdPPBomSubStrategy.TargetFormMetaData);
            }, isThreadSafe: false);

            SubPPBomLoader = new Lazy<MrpBillDataLoader>(() =>
            {
                return CreateSubPPBomLoader(Ctx, provider.SubPPBomSubStrategy.TargetFormMetaData);
            }, isThreadSafe: false);
        }

        /// <summary>
        /// 获取单据详细数据
        /// </summary>
        public DynamicObject GetBillData(string billId, string formId)
        {
            DynamicObject value = null;
            // Matching ignores case; any other form id, including null or an unknown id, falls
            // through to the plan order loader.
            if (StringUtils.EqualsIgnoreCase(formId, "PRD_PPBOM"))
            {
                value = PrdPPBomLoader.Value.GetBillData(billId);
            }
            else if (StringUtils.EqualsIgnoreCase(formId, "SUB_PPBOM"))
            {
                value = SubPPBomLoader.Value.GetBillData(billId);
            }
            else
            {
                value = PlanOrderLoader.Value.GetBillData(billId);
            }
            return value;
        }

        /// <summary>
        /// 生成计划订单的提取载入器
        /// </summary>
        private MrpBillDataLoader CreatePlanOrderLoader(Context ctx, FormMetadata planOrderMetaData)
        {
            var billDataLoader = new MrpBillDataLoader(ctx, planOrderMetaData);
            // InitBillCache is given a selector that turns the current demands into the distinct
            // bill ids to preload.
            billDataLoader.InitBillCache(LstCurrentDimDemandData, p =>
            {
                var ids = new List<string>();
                foreach (var item in p)
                {
                    var demandData = (DemandData)item.DemandDataEntity;
                    // Only demands whose parent form is one of the two plan order form ids are
                    // considered.
                    if (demandData.ParentFormId_Id != "PLN_PLANORDER" &&
                        demandData.ParentFormId_Id != "MRP_PLANORDER")
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(demandData.ParentInterId))
                    {
                        continue;
                    }

                    // A demand is kept when it has at least one of the three extend attributes:
                    // plan to produce, modifiable demand type or modifiable demand quantity.
                    if (!MrpNetCalcUtil.HasDemandExtendAttribute(demandData, Enu_MrpDemandExtendControl.PlanToProduce) &&
                        !MrpNetCalcUtil.HasDemandExtendAttribute(demandData, Enu_MrpDemandExtendControl.AllowModifyDemandType) && 
                        !MrpNetCalcUtil.HasDemandExtendAttribute(demandData, Enu_MrpDemandExtendControl.AllowModifyDemandQty))
                    {
                        continue;
                    }

                    // Keeps each parent id once, in first-seen order.
                    if (!ids.Contains(demandData.ParentInterId))
                    {
                        ids.Add(demandData.ParentInterId);
                    }
                }
                return ids;
            });
            return billDataLoader;
        }

        /// <summary>
        /// 生成生产物料清单(生产投料)的的提取载入器
        /// </summary>
        private MrpBillDataLoader CreatePrdPPBomLoader(Context ctx, FormMetadata prdPPBomMetaData)
        {
            var billDataLoader = new MrpBillDataLoader(Ctx, prdPPBomMetaData);
            billDataLoader.InitBillCache(LstCurrentDimDemandData, p =>
            {
                var ids = new List<string>();
                foreach (var item in p)
                {
                    var demandData = (DemandData)item.DemandDataEntity;
                    // Unlike the plan order selector, this one filters on RelationFormId and needs
                    // only the plan-to-produce attribute.
                    if (demandData.RelationFormId_Id != "PRD_PPBOM")
                    {
                        continue;
                    }

                    if (!MrpNetCalcUtil.HasDemandExtendAttribute(demandData, Enu_MrpDemandExtendControl.PlanToProduce))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(demandData.ParentInterId))
                    {
                        continue;
                    }
                    if (!ids.Contains(demandData.ParentInterId))
                    {
                        ids.Add(demandData.ParentInterId);
                    }
                }
                return ids;
            });
            return billDataLoader;
        }

        /// <summary>
        /// 生成委外物料清单(委外投料)的的提取载入器
        /// </summary>
        private MrpBillDataLoader CreateSubPPBomLoader(Context ctx, FormMetadata subPPBomMetaData)
        {
            var billDataLoader = new MrpBillDataLoader(Ctx, subPPBomMetaData);
            billDataLoader.InitBillCache(LstCurrentDimDemandData, p =>
            {
                var ids = new List<string>();
                foreach (var item in p)
                {
                    var demandData = (DemandData)item.DemandDataEntity;
                    // Same filter as the production list loader, but for demands related to
                    // "SUB_PPBOM".
                    if (demandData.RelationFormId_Id != "SUB_PPBOM")
                    {
                        continue;
                    }

                    if (!MrpNetCalcUtil.HasDemandExtendAttribute(demandData, Enu_MrpDemandExtendControl.PlanToProduce))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(demandData.ParentInterId))
                    {
                        continue;
                    }
                    if (!ids.Contains(demandData.ParentInterId))
                    {
                        ids.Add(demandData.ParentInterId);
                    }
                }
                return ids;
            });
            return billDataLoader;
        }

        /// <summary>
        /// 提交数据至数据库
        /// </summary>
        public void CommitData()
        {
            // IsValueCreated avoids building a loader, and loading its bills, just to save
            // nothing.
            if (PlanOrderLoader.IsValueCreated)
            {
                PlanOrderLoader.Value.SaveBillDataToDB();
            }

            if (PrdPPBomLoader.IsValueCreated)
            {
                PrdPPBomLoader.Value.SaveBillDataToDB();
            }

            if (SubPPBomLoader.IsValueCreated)
            {
                SubPPBomLoader.Value.SaveBillDataToDB();
            }

            // 保存需求
            if (!ListUtils.IsEmpty(LstDelayDemandDynamicObjectData))
            {
                // Primary keys are assigned before saving; all rows are taken to share the first
                // row's DynamicObjectType.
                AppServiceContext.DBService.AutoSetPrimaryKey(Ctx, LstDelayDemandDynamicObjectData.ToArray(), LstDelayDemandDynamicObjectData.First().DynamicObjectType);
                MFGDataManagerUtil.SaveData(Ctx, LstDelayDemandDynamicObjectData, LstDelayDemandDynamicObjectData.First().DynamicObjectType, false, true);
            }

            // 保存预留
            CommitReserveLinkData();

            // 保存供应
            if (!ListUtils.IsEmpty(LstDelaySupplyDynamicObjectData))
            {
                AppServiceContext.DBService.AutoSetPrimaryKey(Ctx, LstDelaySupplyDynamicObjectData.ToArray(), LstDelaySupplyDynamicObjectData.First().DynamicObjectType);
                MFGDataManagerUtil.SaveData(Ctx, LstDelaySupplyDynamicObjectData, LstDelaySupplyDynamicObjectData.First().DynamicObjectType, false, true);
            }

            if (!ListUtils.IsEmpty(LstDelayNewMrpDemand) && !ListUtils.IsEmpty(LstCurrentDimDemandData))
            {
                // New demands join the first current context's OtherDemandDataEntities after
                // everything else is saved.
                LstCurrentDimDemandData.FirstOrDefault().OtherDemandDataEntities.AddRange(LstDelayNewMrpDemand);
            }
        }

        public void CommitReserveLinkData()
        {
            if (!ListUtils.IsEmpty(LstReserveLinkData)) 
            {
                // Keys are assigned first so the Id values read in the loop below are filled in.
                AppServiceContext.DBService.AutoSetPrimaryKey(Ctx, LstReserveLinkData.ToArray(), LstReserveLinkData.First().DynamicObjectType);

                // 预留关系需要再进行一次过滤检查
                var tempReserveLinkData = new List<DynamicObject>();
                var idCheckSet = new HashSet<long>();

                foreach (var reserveData in LstReserveLinkData)
                {
                    var curId = reserveData.GetDynamicValue<long>("Id");
                    // Rows with Id zero or below are always kept, and a positive Id is kept only
                    // on its first appearance, e.g. Ids 5, 5, 0, 0 leave 5, 0, 0.
                    if (curId <= 0 || !idCheckSet.Contains(curId))
                    {
                        idCheckSet.Add(curId);
                        tempReserveLinkData.Add(reserveData);
                    }
                }
                LstReserveLinkData = tempReserveLinkData;

                // 保存预留关系
                if (!ListUtils.IsEmpty(LstReserveLinkData))
                {
                    MFGDataManagerUtil.SaveData(Ctx, LstReserveLinkData, LstReserveLinkData.First().DynamicObjectType, false, true);
                    // Clearing after the save keeps a later call, such as from CommitData after
                    // AppendCurrentDimDemandData, from saving the same rows again.
                    LstReserveLinkData.Clear();
                }
            }
        }

        /// <summary>
        /// 附加当前维度数据
        /// </summary>
        public void AppendCurrentDimDemandData()
        {
            // Nothing happens unless there are new demands and at least one current context to
            // attach them to.
            if (LstDelayNewMrpDemand.IsEmpty() || LstCurrentDimDemandData.IsEmpty())
            {
                return;
            }

            // Reserve links are saved before the new demands are attached; the buffer is then
            // cleared so they are attached only once.
            CommitReserveLinkData();
            LstCurrentDimDemandData.FirstOrDefault().OtherDemandDataEntities.AddRange(LstDelayNewMrpDemand);
            LstDelayNewMrpDemand.Clear();
        }

        public void Dispose()
        {
            // Only loaders whose value was created are disposed, so unused loaders are never built
            // here.
            if (PlanOrderLoader.IsValueCreated)
            {
                PlanOrderLoader.Value.Dispose();
            }

            if (PrdPPBomLoader.IsValueCreated)
            {
                PrdPPBomLoader.Value.Dispose();
            }

            if (SubPPBomLoader.IsValueCreated)
            {
                SubPPBomLoader.Value.Dispose();
            }

            // After these assignments, GetBillData, CommitData or another Dispose would
            // dereference null, so the instance must not be used again.
            PlanOrderLoader = null;
            PrdPPBomLoader = null;
            SubPPBomLoader = null;
            LstDelayDemandDynamicObjectData = null;
            LstReserveLinkData = null;
            LstDelayNewMrpDemand = null;
            LstDelaySupplyDynamicObjectData = null;
            _BomEntrySubInfoGroups = null;
        }
    }
}
