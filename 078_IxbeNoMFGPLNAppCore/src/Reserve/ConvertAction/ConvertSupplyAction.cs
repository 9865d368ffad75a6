/*
 * Rewrites reservation entries cached under a converted row's source bill so that they point at
 * that row's supply, splitting entries when the converted quantity is smaller than an entry's
 * quantity. Do hands each row in LinkDataHasSupply to ConvertSupplyBill, which looks up the cached
 * entries under the source bill key and fills them in priority order. Requirement-order entries
 * reserved to stock for another organization only receive what is left, through
 * ConvertSupplyInRoLink, which also edits the matching entries of links in ReserveLinkDataInDb.
 * Each moved quantity is recorded by SaveConvertLog in linkConvertLogs. Touched links are gathered
 * in ReservelinkData and emptied ones in DeleteLinks, so all three lists must be non-null on
 * entry.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction
{
    /// <summary>
    /// 转化供给（引用源单供给）
    /// </summary>
    public class ConvertSupplyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 响应插件对象，所有查询请务必用其提供的接口，不得直接查询db，否则节点间数据不一致会导致数据错误
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文信息
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 运行时选项：用于执行环境参数数据传递
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 预留关系单元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 预留关系视图
        /// </summary>
        [InputProperty]
        public DynamicFormModelProxy LinkModelProxy { get; set; }

        /// <summary>
        /// 预留关系db数据
        /// </summary>
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 预留关系视图缓存管理
        /// </summary>
        [InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        /// <summary>
        /// 执行成功的需求行
        /// </summary>
        [InputProperty]
        public IEnumerable<ConvertSelectRow> LinkDataHasSupply { get; set; }

        /// <summary>
        /// 转换信息
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveLinkConvertLogView> linkConvertLogs { get; set; }


        /// <summary>
        /// 预留关系单数据
        /// </summary>
        [OutputProperty, InputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// 预留关系删除
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// 预留服务
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// Fixed identifier of this reserve logic unit.
        /// </summary>
        public override string Name
        {
            get { return "ConvertSupplyAction"; }
        }

        /// <summary>
        /// Rows are converted one after another against the shared cache and output lists, so a
        /// later row sees the entries an earlier row split or re-indexed; with no rows nothing
        /// changes.
        /// </summary>
        public override void Do()
        {
            if (ListUtils.IsEmpty(this.LinkDataHasSupply))
            {
                return;
            }

            foreach (ConvertSelectRow convertRow in this.LinkDataHasSupply)
            {
                ConvertSupplyBill(convertRow);
            }
        }

        #region 执行转化供给

        /// <summary>
        /// 执行转化供给
        /// </summary>
        /// <param name="convertRow"></param>
        private void ConvertSupplyBill(ConvertSelectRow convertRow)
        {
            // Quantity still to place: each entry consumed reduces it, and after a partial split
            // it goes negative, which ends the loop.
            decimal convertQty = convertRow.BaseSupplyQty;
            // A blank or "0" entry id becomes empty, so both forms produce the same key.
            string entryID = convertRow.SrcBillInfo.EntryID.IsNullOrEmptyOrWhiteSpace()
                || convertRow.SrcBillInfo.EntryID == "0" ? string.Empty : convertRow.SrcBillInfo.EntryID;

            // Example: form A, inter id 100, entry "0" gives "A||100||"; lookups only hit if the
            // cache dictionaries were keyed the same way.
            string supplyKey = string.Format(
                "{0}||{1}||{2}", convertRow.SrcBillInfo.FormID, convertRow.SrcBillInfo.InterID, entryID);

            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> pairs = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();

            // Supply-keyed entries win; the stock dictionary is read only when the key is absent
            // from the supply dictionary.
            if (!this.ReserveLinkViewDicCache.ReserveDataGbSupplyInfos.TryGetValue(supplyKey, out pairs))
            {
                this.ReserveLinkViewDicCache.ReserveDataGbStockInfos.TryGetValue(supplyKey, out pairs);
            }

            // Nothing cached for this source bill means nothing to convert.
            if (ListUtils.IsEmpty(pairs))
            {
                return;
            }

            // Fill order is higher Priority first, then earlier DemandDate, then higher
            // SrcFomIdPriority, so a short converted quantity reaches the most urgent demands.
            pairs = pairs.OrderByDescending(p => p.Value.Priority)
                .ThenBy(p => p.Value.DemandDate).ThenByDescending(p => p.Value.SrcFomIdPriority).ToList();

            // 其他组织的需求单预留到库存的行，单独转换
            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> rolinks =
                pairs.Where(p => StringUtils.EqualsIgnoreCase(p.Value.DemandFormID_Id, "PLN_REQUIREMENTORDER")
                    && StringUtils.EqualsIgnoreCase(convertRow.InventoryInfo.FormID, "STK_Inventory")
                    && p.Value.DemandOrgID_Id != convertRow.SupplyOrgID).ToList();
            // Entries matched by rolinks are set aside so the other entries are filled first;
            // rolinks only get the remainder.
            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> linkpairs = pairs.Except(rolinks).ToList();

            foreach (KeyValuePair<ReserveLinkView.Entity, ReserveLinkView> item in linkpairs)
            {
                decimal originalQty = 0.0M;
                ReserveLinkView link = item.Value;
                decimal supplyQty = item.Key.BaseSupplyQty;

                // Whole entry fits: the existing entry itself takes the new supply instead of
                // being split.
                if (convertQty >= supplyQty)
                {
                    OriBillInfo originalBillInfo = new OriBillInfo();
                    originalBillInfo.BillNo = item.Key.ReserveBillNO;
                    originalBillInfo.InterID = item.Key.ReserveBillInterID;
                    originalBillInfo.EntryID = item.Key.ReserveBillEntryID;

                    // 全部转供给
                    // 引用到预留供方
                    convertRow.ToReserveLinkSupplyRow(item.Key.DataEntity, false);
                    // Quantity and reserve bill number, inter id and entry id are written back
                    // after ToReserveLinkSupplyRow, so the entry keeps its own values for these
                    // whatever that call sets.
                    item.Key.BaseSupplyQty = supplyQty;
                    originalQty = supplyQty;

                    item.Key.ReserveBillNO = originalBillInfo.BillNo;
                    item.Key.ReserveBillInterID = originalBillInfo.InterID;
                    item.Key.ReserveBillEntryID = originalBillInfo.EntryID;

                    // The entry now carries the new supply, so its cache position under supplyKey
                    // is removed and rebuilt.
                    this.ReserveLinkViewDicCache.RemoveAndRebulidSupplyInDicWithKey(supplyKey, item, true);
                }
                else
                {
                    // 部分转供给
                    // 生成新的预留行
                    DynamicObject dyClone = OrmUtils.Clone((IDataEntityBase)item.Key.DataEntity, false, true) as DynamicObject;
                    // The clone takes the new supply while the original stays on the old supply
                    // with the remainder; example: supplyQty 8 and convertQty 6 give a new entry
                    // of 6 and leave 2.
                    convertRow.ToReserveLinkSupplyRow(dyClone, false);
                    ReserveLinkView.Entity entry = new ReserveLinkView.Entity(dyClone);
                    entry.BaseSupplyQty = convertQty;
                    item.Key.BaseSupplyQty = supplyQty - convertQty;
                    originalQty = convertQty;

                    // The split entry joins the same link and is registered in the cache so later
                    // lookups find it under its new supply.
                    link.EntityList.Add(entry);

                    this.ReserveLinkViewDicCache.CreateSupplydic(
                        link, entry, false);
                }

                // Trace: convertQty 10 over entries of 4 and 8 moves 4 whole (6 left), then splits
                // off 6 (6 - 8 = -2), and the loop stops.
                convertQty -= supplyQty;
                // Logged quantity is what actually moved, not the entry's original quantity.
                this.SaveConvertLog(link, item.Key, convertRow, originalQty);

                // 不要重复添加
                if (!this.ReservelinkData.Contains(link.DataEntity))
                {
                    // A link can own several converted entries, so it is queued for saving only
                    // once.
                    this.ReservelinkData.Add(link.DataEntity);
                }

                if (convertQty <= 0.0M)
                {
                    break;
                }
            }

            // The ordinary entries absorbed everything, so the rolinks entries are left unchanged.
            if (convertQty <= 0.0M)
            {
                return;
            }

            foreach (KeyValuePair<ReserveLinkView.Entity, ReserveLinkView> item in rolinks)
            {
                // convertQty is passed by ref and reduced inside the call.
                ConvertSupplyInRoLink(convertRow, item, supplyKey, ref convertQty);

                // A full move removes the entry from its link; a link left with no entries is
                // queued for deletion and dropped from the save list.
                if (ListUtils.IsEmpty(item.Value.EntityList))
                {
                    this.DeleteLinks.Add(item.Value.DataEntity);
                    this.ReservelinkData.Remove(item.Value.DataEntity);
                }
                else if (!this.ReservelinkData.Contains(item.Value.DataEntity))
                {
                    this.ReservelinkData.Add(item.Value.DataEntity);
                }

                // Stop once the converted quantity is used up.
                if (convertQty <= 0.0M)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 预留行转需预留行
        /// </summary>
        /// <param name="convertRow"></param>
        ///  <param name="supplyRow"></param>
        ///  <param name="supplyKey"></param>
        private void ConvertSupplyInRoLink(ConvertSelectRow convertRow, KeyValuePair<ReserveLinkView.Entity, ReserveLinkView> supplyRow, string supplyKey, ref decimal convertQty)
        {
            // Moves this requirement order's share onto the new supply with a clone of the entry;
            // pairOriLinks then finds the database-loaded links with the same source as this link
            // whose entries are supplied by this link's demand bill, so those entries can be
            // repointed too.
            ReserveLinkView link = supplyRow.Value;
            ReserveLinkView.Entity supplyEntry = supplyRow.Key;

            // 供给数量可能会分份修改供给，需要把链接行对应修改
            var pairOriLinks = (from p in this.ReserveLinkDataInDb
                                from c in p.EntityList
                                where p.SrcFormID_Id == link.SrcFormID_Id
                                    && p.SrcInterID == link.SrcInterID
                                    && p.SrcEntryID == link.SrcEntryID
                                    && c.SupplyFormID_Id == link.DemandFormID_Id
                                    && c.SupplyInterID == link.DemandInterID
                                    && c.SupplyEntryID == link.DemandEntryID
                                select new { link = p, entryRow = c }).ToList();
            // 执行数量
            decimal originalExeQty = 0.0M;
            // 当前供给行的供给基本单位数量
            decimal supplyQty = supplyEntry.BaseSupplyQty;
            // 克隆新的
            ReserveLinkView.Entity newEntityRow = supplyEntry.CloneEntryView();

            // 全部转供给
            if (convertQty >= supplyQty)
            {
                // 更换供给
                convertRow.ToReserveLinkSupplyRow(newEntityRow.DataEntity, false);
                // Whole move: the demand the entry covered is removed from link.BaseDemandQty and
                // the entry leaves the link; the clone is not added back here but to the matching
                // links below.
                newEntityRow.BaseSupplyQty = supplyQty;
                link.BaseDemandQty = link.BaseDemandQty - supplyQty;

                originalExeQty = supplyQty;

                link.EntityList.Remove(supplyEntry);
                // The removed entry's cache position under supplyKey is dropped and rebuilt.
                this.ReserveLinkViewDicCache.RemoveAndRebulidSupplyInDicWithKey(supplyKey, supplyRow, false);
            }
            else
            {
                // 部分供给
                // 生成新的预留行
                convertRow.ToReserveLinkSupplyRow(newEntityRow.DataEntity, false);

                // Partial move, example: supplyQty 8 and convertQty 3 give a clone of 3, leave the
                // entry at 5 and lower the link's demand by 3.
                newEntityRow.BaseSupplyQty = convertQty;
                supplyEntry.BaseSupplyQty = supplyQty - convertQty;
                link.BaseDemandQty = link.BaseDemandQty - convertQty;
                originalExeQty = convertQty;
            }

            // Goes negative after a partial move, which makes the caller stop.
            convertQty = convertQty - supplyQty;
            // The log records the original entry's reserve bill entry id, not the clone's.
            this.SaveConvertLog(link, supplyEntry, convertRow, originalExeQty);

            // Amount to shift from the matching links' entries onto the clone.
            decimal changeNum = newEntityRow.BaseSupplyQty;

            foreach (var link2 in pairOriLinks)
            {
                // Example: changeNum 5 over entries of 3 and 4 removes the 3 (2 left), then cuts
                // the 4 to 2 and stops; the clone is added to both links.
                if (link2.entryRow.BaseSupplyQty <= changeNum)
                {
                    changeNum -= link2.entryRow.BaseSupplyQty;
                    link2.link.EntityList.Remove(link2.entryRow);
                    link2.link.EntityList.Add(newEntityRow);
                }
                else
                {
                    // Only part of this entry is covered, so it keeps the difference and nothing
                    // is left to shift.
                    link2.entryRow.BaseSupplyQty = link2.entryRow.BaseSupplyQty - changeNum;
                    link2.link.EntityList.Add(newEntityRow);
                    changeNum = 0.0M;
                }

                // 不要重复添加
                if (!this.ReservelinkData.Contains(link2.link.DataEntity))
                {
                    // Each changed link is queued for saving once.
                    this.ReservelinkData.Add(link2.link.DataEntity);
                }

                // Later matching links stay unchanged once the shifted amount is used up.
                if (changeNum <= 0.0M)
                {
                    break;
                }
            }
        }
        #endregion

        #region 保存转化记录

        /// <summary>
        /// Builds one conversion record: demand, source-demand and parent-demand ids come from the
        /// link, source bill ids from SrcBillInfo, target ids from SupplyBillInfo, plus the entry's
        /// reserve bill entry id and the moved quantity, then appends it to linkConvertLogs.
        /// </summary>
        private void SaveConvertLog(ReserveLinkView billData, ReserveLinkView.Entity supplyRow, ConvertSelectRow convertRow, decimal convertQty)
        {
            // 组预留转化记录
            DynamicObject entity = new DynamicObject(ReserveLinkConvertLogView.DynamicObjectType);
            ReserveLinkConvertLogView logEntity = new ReserveLinkConvertLogView(entity);
            logEntity.SrcDemandFormId = billData.SrcFormID_Id;
            logEntity.SrcDemandInterId = billData.SrcInterID;
            logEntity.SrcDemandEntryId = billData.SrcEntryID;
            logEntity.DemandFormId = billData.DemandFormID_Id;
            logEntity.DemandInterId = billData.DemandInterID;
            logEntity.DemandEntryId = billData.DemandEntryID;
            logEntity.ParentDemandFormId = billData.ParentFormID_Id;
            logEntity.ParentDemandInterId = billData.ParentInterID;
            logEntity.ParentDemandEntryId = billData.ParentEntryID;

            logEntity.SrcFormId = convertRow.SrcBillInfo.FormID;
            logEntity.SrcInterId = convertRow.SrcBillInfo.InterID;
            logEntity.srcEntryId = convertRow.SrcBillInfo.EntryID;
            logEntity.SrcBillNo = convertRow.SrcBillInfo.BillNo;

            logEntity.TargetFormId = convertRow.SupplyBillInfo.FormID;
            logEntity.TargetInterId = convertRow.SupplyBillInfo.InterID;
            logEntity.TargetEntryId = convertRow.SupplyBillInfo.EntryID;
            // The conversion type is stored as the enum's integer value in string form.
            logEntity.ConvertType = ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveLinkConverType.KdSupply).ToString();
            logEntity.ReserveBillEntryId = supplyRow.ReserveBillEntryID;
            logEntity.ConvertQty = convertQty;
            this.linkConvertLogs.Add(logEntity);
        }
        #endregion
    }
}
