/*
 * Adjusts reservations when a demand row's base quantity changes and a reserve link names that
 * same row as both its source and its demand. Do pairs the stored link views with the change rows.
 * When the quantity drops, it releases supply through ReleaseLink; when it rises, it enlarges the
 * link's demand quantity. Released links go to deletions when no entries remain and to saves
 * otherwise, and force-released supply rows produce bill entry status records. Results build up in
 * DeleteLinks, ReservelinkData and ReserveBillEntryStatus, which must be non-null before Do runs.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UpdateAction
{
    /// <summary>
    /// 需求单据行数量变更动作(变更来源需求分配量)
    /// 缺料来源，数量增加不影响预留
    /// </summary>
    public class QtyUpdateBySrcDemandAtcion : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }
        [InputProperty]
        public Context Context { get; set; }
        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }
        /// <summary>
        /// 预留关系表元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }
        /// <summary>
        /// 服务数据
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }
        /// <summary>
        /// 单据体预留关系表数据
        /// </summary>
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }
        /// <summary>
        /// 目的修改前，后相关数据
        /// </summary>
        [InputProperty]
        public List<ReserveChangeRow> ChangeBySrcDemand { get; set; }
        /// <summary>
        /// 单据体状态
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }
        /// <summary>
        /// 需求反写修改相关信息
        /// </summary>
        [OutputProperty]
        public List<ReserveDemandChangeRow> ChangeByDemand { get; set; }
        /// <summary>
        /// 删除的关系数据
        /// </summary>
        [OutputProperty, InputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }
        /// <summary>
        /// 变更的关系数据
        /// </summary>
        [OutputProperty, InputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }
        /// <summary>
        /// 预留关系表view数据缓存
        /// </summary>
        [InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }
        public override string Name => "QtyUpdateBySrcDemandAtcion";

        public override void Do()
        {
            if (ListUtils.IsEmpty(this.ChangeBySrcDemand))
            {
                return;
            }
            // Output starts as a new empty list on every run that has change rows.
            this.ChangeByDemand = new List<ReserveDemandChangeRow>();
            // The link key is its source form, inter and entry IDs followed by its demand IDs,
            // while the change key repeats the row's own bill IDs in both halves. Only links whose
            // source and demand are that same bill row match, and a link matched by several change
            // rows yields one pair per row.
            var datas = ReserveLinkDataInDb
                .Join(this.ChangeBySrcDemand,
                    p => new kv<string, string, string, string, string, string>
                        (p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID, p.DemandFormID_Id, p.DemandInterID, p.DemandEntryID),
                    c => new kv<string, string, string, string, string, string>
                    (c.BillInfo.FormID, c.BillInfo.InterID, c.BillInfo.EntryID, c.BillInfo.FormID, c.BillInfo.InterID, c.BillInfo.EntryID), (p, c) => new pi<ReserveLinkView, ReserveChangeRow>(p, c)).ToList();
            if (ListUtils.IsEmpty(datas))
            {
                return;
            }
            //查找需求单据行
            //计算数量的变化
            foreach (var data in datas)
            {
                // A positive value means the row shrank: old 10 and new 6 gives 4 to release. Old
                // 6 and new 10 gives -4, which adds 4 to BaseDemandQty. Equal quantities give 0,
                // and the link is left untouched.
                decimal changeQty = data.srcDemandUpdateInfo.OldBillFieldInfo.BaseQty - data.srcDemandUpdateInfo.NewBillFieldInfo.BaseQty;
                if (changeQty > 0)
                {
                    //以旧值对比新值，分配准备数量减少，减少对应的分配数量
                    this.SubtractionSupplyQty(data.link, changeQty);
                }
                else if (changeQty < 0)
                {
                    //以旧值对比新值，分配准备数量增加，增加需求的预留量
                    data.link.BaseDemandQty += Math.Abs(changeQty);
                    // The Contains check queues a link only once, even when several change rows
                    // touch it or a release has already queued it.
                    if (!this.ReservelinkData.Contains(data.link.DataEntity))
                    {
                        this.ReservelinkData.Add(data.link.DataEntity);
                    }
                }
            }
        }
        /// <summary>
        /// 缺料来源单据需求量减小，释放预留资源量
        /// </summary>
        /// <param name="link"></param>
        /// <param name="subQty">确认减小的资源量</param>
        private void SubtractionSupplyQty(ReserveLinkView link, decimal subQty)
        {
            // The second quantity is passed as 0 and the last flag as false. The returned
            // dictionary must hold the two keys read below with exactly these list types, or the
            // lookups and casts throw.
            Dictionary<string, object> result = link.ReleaseLink(subQty, 0, this.ReserveLinkDataInDb, this.DataService, this.ReserveLinkViewDicCache, false);
            List<ReserveLinkView> saveLinks = (List<ReserveLinkView>)result["ReserveLinkData"];
            List<ReserveLinkView.Entity> removeSupplyRows = (List<ReserveLinkView.Entity>)result["RemoveSupplyRows"];
            //待移除的关系表插入列表,准备数据，统一处理
            this.GetSaveLinks(saveLinks);
            //待移除的单据体信息
            this.GetReserveStatus(removeSupplyRows);
        }

        private void GetReserveStatus(List<ReserveLinkView.Entity> removeRows)
        {
            if (ListUtils.IsEmpty(removeRows))
            {
                return;
            }
            // Only the underlying data objects of the removed supply rows are handed to the data
            // service.
            var group = removeRows.Select(p => p.DataEntity).ToList();
            // Every removed supply row is recorded with ForceRelease status and added to the
            // caller's status list.
            this.ReserveBillEntryStatus.AddRange(this.DataService.GetReserveBillSatatusInfo(group, Enums.PLN_ReserveModel.Enu_ReserveStatus.ForceRelease));
        }

        private void GetSaveLinks(List<ReserveLinkView> links)
        {
            // A link left with no entries after the release is deleted instead of saved. Except
            // then keeps only the links that still have entries.
            var remove = links.Where(p => p.EntityList.Count <= 0).ToList();
            var savelinks = links.Except(remove).ToList();
            if (!ListUtils.IsEmpty(remove))
            {
                this.DeleteLinks.AddRange(remove.Select(p => p.DataEntity));
            }
            if (!ListUtils.IsEmpty(savelinks))
            {
                foreach (var link in savelinks)
                {
                    // A link is skipped if it is already queued, for example by an earlier pair or
                    // by the demand-increase branch of Do.
                    if (!this.ReservelinkData.Contains(link.DataEntity)) { this.ReservelinkData.Add(link.DataEntity); }
                }
            }
        }
    }
}
