/*
 * Moves reserved supply quantity away from existing demand-supply reservation links and onto the
 * links that grab it, within a reserve logic unit fed by input and output properties. Do loads
 * every relation link touching the grabbing rows' source demands and target links, preferring the
 * caller's in-memory target objects over loaded copies. It then passes each group of rows sharing
 * a target to GrabpSupplyQty, which splits matching supply entries, appends clones to the target
 * and records each moved quantity as a demand change row. Do finally strips emptied entries and
 * sorts their links into DeleteLinks or ReservelinkData, which callers must supply non-null.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ExchangeAction
{
    public class GrabpSupplyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        #region Properties

        /// <summary>
        /// Filled from the MRPCOMPUTEID option in Do and stamped as GenerateId on every cloned
        /// entry when not blank.
        /// </summary>
        private string mrpComputeId = string.Empty;
        /// <summary>
        ///     事件驱动
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary> 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        ///     操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary> 独立需求关联关系元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary> MRP独立需求关联关系元数据
        /// </summary>
        [InputProperty]
        public FormMetadata MrpLinkMetaData { get; set; }

        /// <summary>
        ///     数据服务
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        ///     夺取的供给数据
        /// </summary>
        [InputProperty]
        public IEnumerable<SupplySplitRow> GrabpSupplyRow { get; set; }

        /// <summary>
        ///     内存中的独立需求关联关系数据
        /// </summary>
        [OutputProperty]
        public List<MrpReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        ///     需要计算的需求数据集
        /// </summary>
        [OutputProperty]
        public List<DemandSplictRow> ChangeSrcDemandRows { get; set; }

        /// <summary>
        ///     独立需求关联数据集
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        ///     独立需求关联数据集
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        ///     逻辑单元名称
        /// </summary>
        public override string Name
        {
            get { return "GrabpSupplyAction"; }
        }

        #endregion

        public override void Do()
        {
            // With nothing to grab the method exits before the output lists are created, so
            // ReserveLinkDataInDb and ChangeSrcDemandRows keep whatever values they already held.
            if (ListUtils.IsEmpty(this.GrabpSupplyRow))
            {
                return;
            }

            ReserveLinkDataInDb = new List<MrpReserveLinkView>();
            ChangeSrcDemandRows = new List<DemandSplictRow>();
            // A missing option falls back to an empty string, which makes GrabpSupplyQty skip the
            // GenerateId stamp.
            if (!Option.TryGetVariableValue<string>("MRPCOMPUTEID", out mrpComputeId))
            {
                mrpComputeId = string.Empty;
            }

            // 原需求源单
            List<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo> oriBillInfo = new List<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo>();
            // The lookup keys are each row's original demand plus, below, the source triple stored
            // on each target link, so both the links giving up supply and the links receiving it
            // are loaded.
            oriBillInfo.AddRange(this.GrabpSupplyRow.Select(p => p.SourceDemandInfo));

            // 夺取供给
            var ids = this.GrabpSupplyRow.Select(
                    p => new Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo(
                        DataEntityExtend.GetDynamicObjectItemValue<string>(p.TargetReserveLinkData, "SrcFormID_Id", ""),
                        DataEntityExtend.GetDynamicObjectItemValue<string>(p.TargetReserveLinkData, "SrcInterID", ""),
                        DataEntityExtend.GetDynamicObjectItemValue<string>(p.TargetReserveLinkData, "SrcEntryID", "")))
                .ToList();
            oriBillInfo.AddRange(ids);

            // Loads the relation links for every collected key using the business info of the MRP
            // link metadata.
            var grabpRows = DataService.GetAllRelationLinkForService(oriBillInfo, this.MrpLinkMetaData.BusinessInfo, false);
            foreach (var data in grabpRows)
            {
                // Links are matched by Id string; when a loaded link is also a grab target, the
                // caller's target objects are wrapped instead of the loaded copy, once per row
                // that names that target.
                var grabpIds = this.GrabpSupplyRow.Where(p => p.TargetReserveLinkData["Id"].ToString() == data["Id"].ToString()).Select(p => p.TargetReserveLinkData).ToList();
                if (!ListUtils.IsEmpty(grabpIds))
                {
                    grabpIds.ForEach(p =>
                    {
                        this.ReserveLinkDataInDb.Add(new MrpReserveLinkView(p));
                    });
                }
                else
                {
                    this.ReserveLinkDataInDb.Add(new MrpReserveLinkView(data));
                }
            }

            // Grouping by the target DynamicObject gathers all rows feeding one target link, so
            // each target is handled in a single GrabpSupplyQty call with all of its rows.
            var groupRows = GrabpSupplyRow.GroupBy(p => p.TargetReserveLinkData);
            foreach (var item in groupRows)
            {
                GrabpSupplyQty((MrpReserveLinkView)item.Key, item.ToList());
            }

            // 清除无效的数据
            var delSupply = this.ReserveLinkDataInDb.SelectMany(p => p.EntityList, (p, c) => new { p, c }).Where(a => a.c.BaseSupplyQty <= 0).Select(a => new { a.p, a.c }).ToList();
            // The pairs are materialized before any removal, so removing entries does not disturb
            // the query; entries fully taken during grabbing were already removed, so this sweep
            // catches entries still present with zero or negative quantity.
            if (!ListUtils.IsEmpty(delSupply))
            {
                foreach (var delItem in delSupply)
                {
                    delItem.p.EntityList.Remove(delItem.c);
                }
            }

            delSupply.ForEach(p =>
            {
                // A link left with no entries is queued for deletion and dropped from the save
                // set; any other affected link is added to the save set once.
                if (p.p.EntityList.Count <= 0)
                {
                    this.DeleteLinks.Add(p.p.DataEntity);
                    this.ReservelinkData.Remove(p.p.DataEntity);
                    return;
                }

                if (!this.ReservelinkData.Contains(p.p.DataEntity))
                {
                    this.ReservelinkData.Add(p.p.DataEntity);
                }
            });
        }

        /// <summary>
        /// Takes quantity for one target link: for each row, matching entries are drained in list
        /// order until the row's split quantity is used up. Example with a split of 30 and matching
        /// entries of 20 and 15: the first entry is taken whole (20, leaving 10) and removed, the
        /// second gives 10 and keeps 5, and two clones of 20 and 10 join the target.
        /// </summary>
        private void GrabpSupplyQty(MrpReserveLinkView mainView, List<SupplySplitRow> grabpSupplyInfo)
        {
            foreach (var supplyInfo in grabpSupplyInfo)
            {
                // An entry matches when its parent's source demand equals the row's source demand,
                // its parent's demand equals the relation demand and its own supply equals the
                // relation supply; ToList snapshots the pairs so entries can be removed while
                // looping.
                var grabpSuppys = this.ReserveLinkDataInDb.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                    .Where(a => (a.p.SrcFormID_Id == supplyInfo.SourceDemandInfo.FormID && a.p.SrcInterID == supplyInfo.SourceDemandInfo.InterID && a.p.SrcEntryID == supplyInfo.SourceDemandInfo.EntryID)
                        && (a.p.DemandFormID_Id == supplyInfo.RelationDemandInfo.FormID && a.p.DemandInterID == supplyInfo.RelationDemandInfo.InterID && a.p.DemandEntryID == supplyInfo.RelationDemandInfo.EntryID)
                        && (a.c.SupplyFormID_Id == supplyInfo.RelationSupplyInfo.FormID && a.c.SupplyInterID == supplyInfo.RelationSupplyInfo.InterID && a.c.SupplyEntryID == supplyInfo.RelationSupplyInfo.EntryID)).Select(a => new { a.p, a.c }).ToList();

                // Remaining quantity still to take for this row; each row starts over from its own
                // BaseSplitQty.
                decimal tempSplitQty = supplyInfo.BaseSplitQty;

                foreach (var grabpSupply in grabpSuppys)
                {
                    // The clone carries the entry's data over to the target, and only its quantity
                    // and GenerateId are set afterwards.
                    var newGrabpSupply = Kingdee.BOS.Orm.OrmUtils.Clone(grabpSupply.c.DataEntity, false, true) as DynamicObject;

                    MrpReserveLinkView.Entity newGrabpSupplyEntity = new MrpReserveLinkView.Entity(newGrabpSupply);
                    var changeSrcDemand = new DemandSplictRow();
                    changeSrcDemand.SrcDemandInfo = new Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo(grabpSupply.p.SrcFormID_Id, grabpSupply.p.SrcInterID, grabpSupply.p.SrcEntryID);
                    changeSrcDemand.OriDemandInfo = new Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo(grabpSupply.c.SupplyFormID_Id, grabpSupply.c.SupplyInterID, grabpSupply.c.SupplyEntryID);
                    // The new demand is the target link's source demand, with its bill number and
                    // priority, while the old side records the original source and the entry's
                    // supply.
                    changeSrcDemand.NewDemandInfo = new Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo(mainView.SrcFormID_Id, mainView.SrcInterID, mainView.SrcEntryID);
                    changeSrcDemand.NewDemandInfo.BillNo = mainView.SrcBillNo;
                    changeSrcDemand.newDemandPriority = mainView.Priority;
                    // An entry no larger than the remainder moves whole and leaves its parent;
                    // otherwise the remainder moves and the entry keeps the difference.
                    if (tempSplitQty >= grabpSupply.c.BaseSupplyQty)
                    {
                        newGrabpSupplyEntity.BaseSupplyQty = grabpSupply.c.BaseSupplyQty;
                        tempSplitQty -= newGrabpSupplyEntity.BaseSupplyQty;
                        grabpSupply.c.BaseSupplyQty = 0;
                        grabpSupply.p.EntityList.Remove(grabpSupply.c);
                    }
                    else
                    {
                        // A split quantity that starts at zero still yields one clone and one
                        // change row with quantity 0 before the loop breaks.
                        newGrabpSupplyEntity.BaseSupplyQty = tempSplitQty;
                        grabpSupply.c.BaseSupplyQty = grabpSupply.c.BaseSupplyQty - tempSplitQty;
                        tempSplitQty = 0;
                    }

                    if (!string.IsNullOrWhiteSpace(mrpComputeId))
                    {
                        newGrabpSupplyEntity.GenerateId = mrpComputeId;
                    }

                    mainView.EntityList.Add(newGrabpSupplyEntity);
                    // The change row's quantity equals exactly what the clone took from the entry.
                    changeSrcDemand.NewDemandQty = newGrabpSupplyEntity.BaseSupplyQty;
                    this.ChangeSrcDemandRows.Add(changeSrcDemand);
                    // The source link changed, so it is added once to the set passed back to the
                    // caller.
                    if (!this.ReservelinkData.Contains(grabpSupply.p.DataEntity))
                    {
                        ReservelinkData.Add(grabpSupply.p.DataEntity);
                    }

                    // Stops once the row's quantity is used up, leaving later matching entries
                    // untouched.
                    if (tempSplitQty <= 0)
                    {
                        break;
                    }
                }
            }
            // The target link joins the save set even when no entry matched and nothing was added
            // to it.
            if (!ReservelinkData.Contains(mainView.DataEntity))
            {
                this.ReservelinkData.Add(mainView.DataEntity);
            }
        }
    }
}
