/*
 * Keeps the working state that links MRP demand rows with their supply data and reservation links
 * between the summary step and net-requirement calculation. Demand rows enter through Attach,
 * AttachAll or the collection-changed handler. Each attached row is indexed by material ID, and
 * its relation link data is indexed by a "src||parent||demand" key so FindReserveLinkDataBySrcInfo
 * can look it up. Rows that arrive through the handler are also grouped into SortedDataQueue by
 * master ID or material ID plus plan dimension key. GetSupplyItems loads supply data lazily per
 * master ID and caches it in SupplyDataRows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.Utils;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// MRP数据源上下文，调汇总算之后，净需求计算之前，需要用供需数据联动。
    /// </summary>
    [Serializable]
    public class MrpDemandDataContext : IComparer<MrpDemandContext>
    {
        #region ctor

        /// <summary>
        /// Resolves the reservation service and session context from the provider and creates empty
        /// containers; the sort comparer is built only when the static field is still null, so the
        /// first instance builds it and later instances reuse it.
        /// </summary>
        public MrpDemandDataContext(IExtendServiceProvider serviceProvider)
        {
            this._serviceProvider = serviceProvider;
            ReserveLinkService = this._serviceProvider.GetService<IReserveLinkService>();
            Context = this._serviceProvider.GetService<Context>();
            SupplyDataRows = new Dictionary<long, Dictionary<long, List<DynamicObject>>>();
            MasterIdForDemandRow = new Dictionary<long, List<long>>();
            SortedDataQueue = new Queue<List<MrpDemandContext>>();
            // Returning here is safe because every instance field is already set; only the shared
            // comparer setup is skipped.
            if (_computeOrderComparer != null)
            {
                return;
            }
            MrpGlobalDataContext globalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            EntryEntity demandEntity = globalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FDemandEntity");
            // Sort order: Priority descending, then DemandDate, RelationBillNo, RelationEntryId
            // and RelationInterId ascending, then SrcEntryId descending, all read from the
            // FDemandEntity entry type.
            _computeOrderComparer = ComparerBuilderBase.CreateDynamicObjectComparer<DynamicObject>(demandEntity.DynamicObjectType, string.Format("{0} DESC,{1} ASC,{2} ASC,{3} ASC,{4} ASC,{5} DESC", "Priority", "DemandDate", "RelationBillNo", "RelationEntryId", "RelationInterId", "SrcEntryId"));
        }

        #endregion

        #region property

        /// <summary>
        /// 服务提供者
        /// </summary>
        private IExtendServiceProvider _serviceProvider;

        /// <summary>
        /// 会话上下文
        /// </summary>
        protected Context Context { get; set; }

        /// <summary>
        /// 引用管理服务
        /// </summary>
        protected IReserveLinkService ReserveLinkService { get; set; }

        /// <summary>
        /// 最大低层码
        /// </summary>
        public long LLC { get; set; }

        public long RunOverCount { get; set; }

        /// <summary>
        /// Incremented once for each demand row that arrives through OnDemandDataCollectionChanged.
        /// </summary>
        public long Count { get; set; }

        /// <summary>
        /// Each list is one group of demand rows that share a master ID or material ID and a plan
        /// dimension key, queued in the order their first row arrived.
        /// </summary>
        public Queue<List<MrpDemandContext>> SortedDataQueue { get; set; }

        /// <summary>
        /// 物料ID->计划策略行ID
        /// 由于以物料主ID为维度，所以MasterIdForDemandRow.Count <= 需求行
        /// </summary>
        public Dictionary<long, List<long>> MasterIdForDemandRow { get; set; }

        /// <summary>
        /// 物料ID->补货通知单、计划订单等供给信息
        /// </summary>
        public Dictionary<long, Dictionary<long, List<DynamicObject>>> SupplyDataRows { get; set; }

        /// <summary>
        /// 合并供给数据
        /// 不需要加载旧版的供需数据，所以搞了个映射表，主ID -> 物料ID
        /// 由于以物料主ID为维度，所以SupplyDataRows.Count <= 需求行
        /// </summary>
        public void AddSupplyRows(long masterId, IEnumerable<DynamicObject> supplyItems)
        {
            // 动态加载物料主ID的数据字典已存在
            if (!SupplyDataRows.TryGetValue(masterId, out var dict))
            {
                // Supply rows are merged only into a master ID entry that already exists, such as
                // one created by GetSupplyItems; otherwise the whole batch is ignored.
                return;
            }

            // 供給が物料別に取得された後、物料主ID別のカテゴリーに変更する
            foreach (var supplyItemObj in supplyItems)
            {
                var supplyitem = (SupplyData)supplyItemObj;
                // Items are bucketed by their own material's master ID, which may differ from the
                // outer masterId key, and each new bucket is created on first sight.
                if (dict.TryGetValue(((NameNumberMasterIdView)supplyitem.MaterialId).MsterID, out var lstSupplyMasterRows))
                {
                    lstSupplyMasterRows.Add(supplyItemObj);
                }
                else
                {
                    lstSupplyMasterRows = new List<DynamicObject>();
                    lstSupplyMasterRows.Add(supplyItemObj);

                    dict.Add(((NameNumberMasterIdView)supplyitem.MaterialId).MsterID, lstSupplyMasterRows);
                }
            }
        }

        /// <summary>
        /// 加载需求行的供给数据
        /// </summary>
        /// <param name="masterId">物料主ID</param>
        /// <returns></returns>
        public Dictionary<long, List<DynamicObject>> GetSupplyItems(long masterId)
        {
            // This empty dictionary is what callers get when masterId was never registered by
            // FindOrCreateDemandCollection; it is not cached.
            Dictionary<long, List<DynamicObject>> dictSW = new Dictionary<long, List<DynamicObject>>();

            // MasterIdForDemandRow是演算行的物料主ID集合，如果MasterIdForDemandRow 不包含masterId，即物料，SupplyData.DesignOrganizationSplitGroup对物料进行了拆分
            if (!MasterIdForDemandRow.TryGetValue(masterId, out var ids))
            {
                //出现这个情况说明SupplyData.DesignOrganizationSplitGroup对物料进行了拆分，需要单据上下文处理下DesignOrganizationSplitGroup数据
                return dictSW;
            }

            //加载供给数据
            if (!SupplyDataRows.TryGetValue(masterId, out dictSW))
            {
                //在这里加载供给数据，加载之后需要保存记录以便下次取出
                dictSW = this._serviceProvider.GetService<IMrpDSDataService>().GetMrpSupplyData( Context, ids, this._serviceProvider);
                // Caching here means the data service is called at most once per master ID; later
                // calls return the stored dictionary.
                SupplyDataRows.Add(masterId, dictSW);
            }

            return dictSW;
        }

        /// <summary>
        /// 静态字段， 仅用于Sort
        /// </summary>
        private static IComparer<DynamicObject> _computeOrderComparer;

        #endregion

        #region public method

        #region relation link data

        /// <summary>
        /// Material ID to the demand rows attached for that material; FindReserveLinkDataBySrcInfo
        /// checks it before using the key map.
        /// </summary>
        private readonly ConcurrentDictionary<long, List<MrpDemandContext>> _mrpRelationLinkDataByMtrl =
            new ConcurrentDictionary<long, List<MrpDemandContext>>();

        /// <summary>
        /// Link data keyed by "srcKey||parentKey||demandKey"; when keys repeat, the first entry
        /// added is kept.
        /// </summary>
        private readonly ConcurrentDictionary<string, MrpRelationLinkData> dicRelationLinkDataByDemandKey =
            new ConcurrentDictionary<string, MrpRelationLinkData>();

        /// <summary>
        /// 链接demand和parent来匹配，
        /// </summary>
        /// <param name="lMaterialId"></param>
        /// <param name="demandBillInfo"></param>
        /// <param name="parentBillInfo"></param>
        /// <param name="srcBillInfo"></param>
        /// <returns></returns>
        public MrpRelationLinkData FindReserveLinkDataBySrcInfo(long lMaterialId, OriBillInfo demandBillInfo,
            OriBillInfo parentBillInfo, OriBillInfo srcBillInfo)
        {
            List<MrpDemandContext> supplyRows = null;
            // A material with no attached rows returns null, even if a matching key exists from
            // earlier data.
            if (this._mrpRelationLinkDataByMtrl.TryGetValue(lMaterialId, out supplyRows))
            {
                // Must match the key layout built in AddLinkDataToDic exactly, or lookups miss.
                string keyparent = srcBillInfo.GetPkKey() + "||" + parentBillInfo.GetPkKey() + "||" +
                                   demandBillInfo.GetPkKey();
                MrpRelationLinkData mrpRelationLinkData = null;
                dicRelationLinkDataByDemandKey.TryGetValue(keyparent, out mrpRelationLinkData);

                return mrpRelationLinkData;
            }

            return null;
        }

        #endregion

        #region 演算行

        /// <summary>
        /// Null rows are ignored; otherwise the row gets this context as owner, is subscribed so
        /// its later additions reach OnDemandDataCollectionChanged, is appended to its material's
        /// list, and has its link data indexed.
        /// </summary>
        public void Attach(MrpDemandContext mrpDemandContext)
        {
            if (mrpDemandContext == null)
            {
                return;
            }

            mrpDemandContext.OwnerDataContext = this;
            mrpDemandContext.OtherDemandDataEntities.CollectionChanged += OnDemandDataCollectionChanged;

            List<MrpDemandContext> supplyRows = new List<MrpDemandContext>();
            long materialId = ((MaterialData)mrpDemandContext.MaterialDataEntity).MaterialId;
            if (!_mrpRelationLinkDataByMtrl.TryGetValue(materialId, out supplyRows))
            {
                supplyRows = new List<MrpDemandContext>();
                // The new list is stored before the row is added, so the row lands in the list
                // held by the dictionary.
                this._mrpRelationLinkDataByMtrl[materialId] = supplyRows;
            }
            supplyRows.Add(mrpDemandContext);

            AddLinkDataToDic(new List<MrpDemandContext> { mrpDemandContext });
        }

        /// <summary>
        /// Skips null rows and indexes every relation link of each remaining row.
        /// </summary>
        private void AddLinkDataToDic(IEnumerable<MrpDemandContext> lstMrpDemandContext)
        {
            if (ListUtils.IsEmpty(lstMrpDemandContext))
            {
                return;
            }
            foreach (var mrpDemandContext in lstMrpDemandContext)
            {
                if (mrpDemandContext == null)
                {
                    continue;
                }

                foreach (var mrpLinkData in mrpDemandContext.MrpRelationLinkDataList)
                {
                    OriBillInfo srcBillInfo = MrpNetCalcUtil.ToSrcOriBillInfo(mrpLinkData);
                    OriBillInfo parentBillInfo = MrpNetCalcUtil.ToParentOriBillInfo(mrpLinkData);
                    OriBillInfo demandBillInfo = MrpNetCalcUtil.ToDemandOriBillInfo(mrpLinkData);
                    var key = srcBillInfo.GetPkKey() + "||" + parentBillInfo.GetPkKey() + "||" + demandBillInfo.GetPkKey();

                    // The update delegate returns the existing value, so a duplicate key never
                    // replaces the first link data stored.
                    dicRelationLinkDataByDemandKey.AddOrUpdate(key, mrpLinkData, (k, v) => v);
                }
            }
        }

        /// <summary>
        /// 动态加载需求跳转类型的演算行与联动源的关系
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnDemandDataCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are handled; removals, replacements and resets change nothing here.
            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                return;
            }

            List<MrpDemandContext> lstMrpDemandContext = new List<MrpDemandContext>();

            List<MrpDemandContext> lstMrpDemandRows = new List<MrpDemandContext>();
            // An added item is either a single demand row or a List of rows; both are flattened
            // into lstMrpDemandRows.
            foreach (var item in e.NewItems)
            {
                lstMrpDemandRows.Clear();
                //获取需求的演算行
                if (item is MrpDemandContext)
                {
                    lstMrpDemandRows.Add(item as MrpDemandContext);
                }
                else
                {
                    lstMrpDemandRows.AddRange(item as List<MrpDemandContext>);
                }

                // lstMrpDemandRows is cleared for each new item, so only the rows of the current
                // item are handled, counted and attached here.
                foreach (var mrpDemandContext in lstMrpDemandRows)
                {
                    List<MrpDemandContext> lstDemandRows = null;

                    var demandRowData = (DemandData)mrpDemandContext.DemandDataEntity;
                    // Runs before the group lookup, which compares DPlanDimKey values.
                    MrpDSDataUtil.FillDemandRowPlanDim(demandRowData, _serviceProvider);
                    FindOrCreateDemandCollection(mrpDemandContext, out lstDemandRows);

                    // Attaching also subscribes the new row, so its own later additions are
                    // handled recursively.
                    Attach(mrpDemandContext);

                    Count++;
                    lstMrpDemandContext.Add(mrpDemandContext);

                    lstDemandRows.Add(mrpDemandContext);
                }
            }

            //执行下查询操作
            if (!ListUtils.IsEmpty(lstMrpDemandContext))
            {
                // One reservation-link query covers every row added by this event rather than one
                // query per row.
                this.ReserveLinkService.GetMrpReserveLinkData(this.Context, lstMrpDemandContext, _serviceProvider);
            }
        }

        /// <summary>
        /// Calls the single-row Attach for each row, so null rows are skipped.
        /// </summary>
        public void Attach(IEnumerable<MrpDemandContext> mrpDemandContextRows)
        {
            foreach (var mrpDemandContext in mrpDemandContextRows)
            {
                Attach(mrpDemandContext);
            }
        }

        /// <summary>
        /// Replaces the material's whole row list with the given list instead of appending, and
        /// subscribes each row; null rows are not filtered out here.
        /// </summary>
        public void AttachAll(long lMaterialId, List<MrpDemandContext> mrpDemandContextRows)
        {
            foreach (MrpDemandContext current in mrpDemandContextRows)
            {
                current.OwnerDataContext = this;
                current.OtherDemandDataEntities.CollectionChanged += OnDemandDataCollectionChanged;
            }

            // Any list previously stored for lMaterialId is dropped from the index.
            this._mrpRelationLinkDataByMtrl[lMaterialId] = mrpDemandContextRows;

            this.AddLinkDataToDic(mrpDemandContextRows);
        }

        /// <summary>
        /// Reverses the per-row parts of Attach: clears the owner, unsubscribes, and removes the
        /// row from its material list; link entries in the key map are cleared only by DetachAll.
        /// </summary>
        public void Detach(MrpDemandContext mrpDemandContext)
        {
            if (mrpDemandContext == null)
            {
                return;
            }

            mrpDemandContext.OwnerDataContext = null;
            mrpDemandContext.OtherDemandDataEntities.CollectionChanged -= OnDemandDataCollectionChanged;

            List<MrpDemandContext> supplyRows = null;
            long materialId = ((MaterialData)mrpDemandContext.MaterialDataEntity).MaterialId;
            if (_mrpRelationLinkDataByMtrl.TryGetValue(materialId, out supplyRows))
            {
                // IndexOf returns -1 for a row that is not in the list, and the check then skips
                // removal.
                int sourceIndex = supplyRows.IndexOf(mrpDemandContext);
                if (sourceIndex >= 0 && sourceIndex < supplyRows.Count)
                {
                    supplyRows.RemoveAt(sourceIndex);
                }
                // An emptied list is removed so FindReserveLinkDataBySrcInfo returns null for that
                // material.
                if (supplyRows.Count <= 0)
                {
                    _mrpRelationLinkDataByMtrl.TryRemove(materialId, out supplyRows);
                }
            }
        }

        public void Detach(IEnumerable<MrpDemandContext> mrpDemandContextRows)
        {
            foreach (var mrpDemandContext in mrpDemandContextRows)
            {
                Detach(mrpDemandContext);
            }
        }



        /// <summary>
        /// Unsubscribes every indexed row and empties both indexes; OwnerDataContext on the rows is
        /// not reset.
        /// </summary>
        public void DetachAll()
        {
            foreach (var mrpRelationLinkData in _mrpRelationLinkDataByMtrl)
                foreach (var item in mrpRelationLinkData.Value)
                {
                    item.OtherDemandDataEntities.CollectionChanged -= OnDemandDataCollectionChanged;
                }

            this._mrpRelationLinkDataByMtrl.Clear();
            dicRelationLinkDataByDemandKey.Clear();
        }

        #endregion

        #region 独立需求

        /// <summary>
        /// 找到已经存在的，且和需求具有相同核算维度的演算行集合（需求符类型都一样）
        /// </summary>
        /// <param name="mrpDemandContext"></param>
        /// <param name="lstDemandRows"></param>
        private void FindOrCreateDemandCollection(MrpDemandContext mrpDemandContext, out List<MrpDemandContext> lstDemandRows)
        {
            DemandData demandRowData = (DemandData)mrpDemandContext.DemandDataEntity;

            lstDemandRows = null;
            // Linear scan; a group is identified by its first row, and empty groups are skipped.
            foreach (var mrpDemandContexts in SortedDataQueue)
            {
                if (mrpDemandContexts.Count > 0)
                {
                    DemandData row = (DemandData)mrpDemandContexts.First().DemandDataEntity;

                    // Example: a new row with master ID 100 and plan key "A" joins a group whose
                    // first row has master ID 100 and key "A", but not a group with key "B". In
                    // that case a new group is queued at the end.
                    if (((NameNumberMasterIdView)row.MaterialId).MsterID == ((NameNumberMasterIdView)demandRowData.MaterialId).MsterID ||
                        (Convert.ToInt64(row.MaterialId_Id.ToString()) ==
                         Convert.ToInt64(demandRowData.MaterialId_Id.ToString())))
                    {
                        if (row.DPlanDimKey.Equals(demandRowData.DPlanDimKey))
                        {
                            lstDemandRows = mrpDemandContexts;
                            break;
                        }
                    }
                }

            }

            if (lstDemandRows == null) //不存在的话创建新的
            {
                lstDemandRows = new List<MrpDemandContext>();
                SortedDataQueue.Enqueue(lstDemandRows);
            }

            {
                // Registers the row's master ID so that GetSupplyItems will load supply data for
                // it; the stored list holds just that master ID.
                List<long> idieserer = null;
                long masterIndex = ((NameNumberMasterIdView)demandRowData.MaterialId).MsterID;
                //按主ID分组
                if (!MasterIdForDemandRow.TryGetValue(masterIndex, out idieserer))
                {
                    idieserer = new List<long>();
                    idieserer.Add(masterIndex);
                    MasterIdForDemandRow.Add(masterIndex, idieserer);
                }
            }

        }

        #endregion

        #endregion
        #region IComparer<DemandData> 成员

        /// <summary>
        /// Orders rows by their demand entity using the shared comparer, so it requires that a
        /// constructor has run first.
        /// </summary>
        public int Compare(MrpDemandContext x, MrpDemandContext y)
        {
            return _computeOrderComparer.Compare(x.DemandDataEntity, y.DemandDataEntity);
        }

        #endregion
    }
}
