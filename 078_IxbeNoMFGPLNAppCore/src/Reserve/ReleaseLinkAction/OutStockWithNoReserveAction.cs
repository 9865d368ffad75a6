/*
 * Releases reservations for out-stock records that carry no reservation of their own, as a reserve
 * logic unit whose inputs and outputs are the properties below. Do reads a system parameter once,
 * then handles each out-stock row in turn. Free inventory for the row's key is consumed first and
 * released through ReserveLinkExtend.ReleaseLink, and any quantity still left is released through
 * ReleaseByGrapLessLink. Each batch of changed links goes through GetSaveLinks, which drops entry
 * rows whose base supply quantity is zero or less, records them as Available in
 * ReserveBillEntryStatus, and moves emptied links to DeleteLinks. A final pass over
 * ReservelinkData repeats that cleanup.
 */
using BusinessPolicyModel = Kingdee.BOS.Core.BusinessPolicyModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    /// <summary>
    /// 无预留数出库记录释放记录
    /// </summary>
    public class OutStockWithNoReserveAction : IxbeNo.Core.MFG.PLN.Reserved.ReserveLogicaUnit<IxbeNo.Core.MFG.PLN.Reserved.ReserveDefaultPolicyElement>
    {
        #region Properties

        /// <summary>
        /// 自定义插件接口
        /// </summary>       
        [BusinessPolicyModel.InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 操作参数
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 关联数据实体元数据
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 预留关系数据服务
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 所有无预留的出库记录
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        public List<IxbeNo.Core.MFG.PLN.Reserved.OutStockReleaseRow> OutStockWhthNoReserve { get; set; }

        /// <summary>
        /// 所有自由库存可用数据集合
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        public Dictionary<string, IxbeNo.Core.MFG.PLN.Reserved.InvStockQty> FreeInventoryInfo { get; set; }

        /// <summary>
        /// 当前操作中涉及到的预留关系数据（数据库）
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 预留关系数据(数据库对象)
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        [BusinessPolicyModel.OutputProperty]
        public List<ReserveWarningViewWithDb> WarningLinks { get; set; }

        /// <summary>
        /// 预留关系数据(数据库对象)
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        [BusinessPolicyModel.OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// 预留关系数据(数据库对象)，控制预留数大于0的行
        /// </summary>
        [BusinessPolicyModel.OutputProperty]
        [BusinessPolicyModel.InputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// 记录需要预留的单据新增状态
        /// </summary>
        [BusinessPolicyModel.OutputProperty]
        [BusinessPolicyModel.InputProperty]
        public List<IxbeNo.Core.MFG.PLN.Reserved.ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

        /// <summary>
        /// 预留缓存管理
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        /// <summary>
        /// True when the MFG_PLNParam setting ReserveControlLevel is anything other than "1"; set
        /// in Do and read in ReleaseSupplyWithNoReserve to decide whether WarningLinks is passed
        /// on.
        /// </summary>
        private bool ReserveControlLevel { get; set; }
        #endregion

        #region Method
        public override string Name
        {
            get { return "OutStockWithNoReserveAction"; }

        }

        public override void Do()
        {
            // With no out-stock rows there is nothing to release, so the parameter lookup and the
            // final cleanup pass are skipped as well.
            if (ListUtils.IsEmpty(OutStockWhthNoReserve))
            {
                return;
            }
            // Reads the parameter for the current organization, or for organization 0 when there
            // is none, with "1" as the default value.
            object paramSeeting = IxbeNo.MFG.App.AppServiceContext.CommonService.GetSystemProfile(Context, Context.CurrentOrganizationInfo.IsNullOrEmpty() ? 0 : Context.CurrentOrganizationInfo.ID, "MFG_PLNParam", "ReserveControlLevel", "1");
            // The text "1" gives false; any other value, for example "2", gives true.
            this.ReserveControlLevel = Convert.ToString(paramSeeting).Equals("1") ? false : true;
            // Rows run in list order and share FreeInventoryInfo, so an earlier row with the same
            // InterID consumes the free stock before a later one sees it.
            foreach (var item in this.OutStockWhthNoReserve)
            {
                ReleaseSupplyWithNoReserve(item);
            }
            // Runs after every row has been handled, so links collected in ReservelinkData by all
            // rows get one last check for zero-quantity entry rows.
            GetNeedDeleteLinks();
        }


        /// <summary>
        /// 释放单笔出库记录数据上的预留数
        /// </summary>
        /// <param name="outStockRow"></param>
        protected void ReleaseSupplyWithNoReserve(IxbeNo.Core.MFG.PLN.Reserved.OutStockReleaseRow outStockRow)
        {
            ReserveLinkView reserveLinkInterModel = new ReserveLinkView(outStockRow.ReleaseLink);
            bool isUserOldData = false;
            // Besides returning the usable free quantities, this call lowers
            // outStockRow.ReleaseQty and SecInvQty and the matching FreeInventoryInfo entry by the
            // amount taken.
            IxbeNo.Core.MFG.PLN.Reserved.InvStockQty canUseFreeInvQty = GetCanUseFreeInvQty(outStockRow);
            // A zero base quantity means no free stock applied, so the free-stock release is
            // skipped.
            if (canUseFreeInvQty.BaseStockQty > 0)
            {
                decimal secReleaseQty = canUseFreeInvQty.SecStockQty;
                // The result is a dictionary read by key below (ReserveLinkData, RemoveSupplyRows,
                // RoUpdateRecord); the secondary quantity is passed by reference, so the call may
                // change it.
                Dictionary<string, object> rels1 = ReserveLinkExtend.ReleaseLink(reserveLinkInterModel,
                                                                                 canUseFreeInvQty.BaseStockQty,
                                                                                 ref secReleaseQty,
                                                                                 outStockRow.SupplyOrgId,
                                                                                 this.ReserveLinkDataInDb,
                                                                                 this.DataService,
                                                                                 this.ReserveLinkViewDicCache,
                                                                                 false);
                canUseFreeInvQty.SecStockQty = secReleaseQty;
                {
                    List<ReserveLinkView> reserveLinkData = (List<ReserveLinkView>)rels1["ReserveLinkData"];
                    {
                        List<ReserveLinkView.Entity> removeSupplyRows = (List<ReserveLinkView.Entity>)rels1["RemoveSupplyRows"];
                        {
                            Dictionary<long, decimal> roUpdateRecord = (Dictionary<long, decimal>)rels1["RoUpdateRecord"];
                            if (!ListUtils.IsEmpty(roUpdateRecord))
                            {
                                // Hands the record to later steps through the operation option
                                // under the name ReserveUpdateRoRecord; it is set only when the
                                // record is non-empty.
                                this.Option.SetVariableValue("ReserveUpdateRoRecord", roUpdateRecord);
                            }
                            {
                                if ((!ListUtils.IsEmpty<ReserveLinkView.Entity>(removeSupplyRows)))
                                {
                                    // Supply rows taken off by the release are recorded with
                                    // Available status.
                                    this.ReserveBillEntryStatus.AddRange(this.DataService.GetReserveBillSatatusInfo(removeSupplyRows.Select(p => p.DataEntity).ToList(), Enums.PLN_ReserveModel.Enu_ReserveStatus.Available));
                                }
                            }
                        }
                    }
                    this.GetSaveLinks(reserveLinkData);
                }
            }
            // ReleaseQty now holds only what free stock did not cover: 5 to release with 3 free
            // leaves 2 for the link-based release below, while 5 with 10 free leaves 0 and the
            // method ends.
            if (outStockRow.ReleaseQty <= 0)
                return;
            List<ReserveLinkView> rels;
            // WarningLinks goes to ReleaseByGrapLessLink only when ReserveControlLevel is true;
            // otherwise null is passed in its place.
            if (this.ReserveControlLevel)
            {
                rels = ReserveLinkExtend.ReleaseByGrapLessLink(reserveLinkInterModel, outStockRow, ReserveLinkDataInDb, this.WarningLinks, DataService, ReserveLinkViewDicCache, isUserOldData);
            }
            else
            {
                rels = ReserveLinkExtend.ReleaseByGrapLessLink(reserveLinkInterModel, outStockRow, ReserveLinkDataInDb, null, DataService, ReserveLinkViewDicCache, isUserOldData);
            }
            this.GetSaveLinks(rels);
        }

        /// <summary>
        /// 逐个将关联关系数据集合插入保存队列
        /// </summary>
        /// <param name="links"></param>
        private void GetSaveLinks(List<ReserveLinkView> links)
        {
            if (ListUtils.IsEmpty(links))
            {
                return;
            }
            //复应商净需求数为零则直接删除预留行
            var tempLinkRows = links.SelectMany(p => p.EntityList, (p, c) => new { p, c }).Where(a => a.c.BaseSupplyQty <= 0).Select(a => new { link = a.p, entryRow = a.c }).ToList();
            //记录预留为零的单据行的新增状态
            if (!ListUtils.IsEmpty(tempLinkRows))
            {
                // Statuses are fetched while the rows are still attached, and only then are the
                // rows taken out of their links.
                this.ReserveBillEntryStatus.AddRange(this.DataService.GetReserveBillSatatusInfo(tempLinkRows.Select(p => p.entryRow.DataEntity).ToList(), Enums.PLN_ReserveModel.Enu_ReserveStatus.Available));
                foreach (var item in tempLinkRows)
                {
                    item.link.EntityList.Remove(item.entryRow);
                }
            }
            // Links left with no entry rows are deleted and the rest are kept. For example, a link
            // whose two rows were both zero lands here, while a link with one row left goes to
            // addLinks.
            List<ReserveLinkView> tempRemoveLinks= links.Where(p => p.EntityList.Count <= 0).ToList();
            List<ReserveLinkView> addLinks = links.Except(tempRemoveLinks).ToList();
            if (!ListUtils.IsEmpty(tempRemoveLinks))
            {
                tempRemoveLinks.ForEach(p =>
                {
                    if (p.EntityList.Count <= 0)
                    {
                        this.DeleteLinks.Add(p.DataEntity);
                        // Taken out of ReservelinkData so that a deleted link is not also kept for
                        // saving.
                        if (this.ReservelinkData.Contains(p.DataEntity))
                        { this.ReservelinkData.Remove(p.DataEntity); }
                    }
                });
            }
            if (!ListUtils.IsEmpty(addLinks))
            {
                foreach (var item in addLinks)
                {
                    // The Contains check stops a data entity from being added twice when it comes
                    // back from more than one release call.
                    if (!this.ReservelinkData.Contains(item.DataEntity))
                    {
                        this.ReservelinkData.Add(item.DataEntity);
                    }
                }
            }
        }
        /// <summary>
        /// 获得需要删除的预留关系
        /// </summary>
        private void GetNeedDeleteLinks()
        {
            // Nothing was collected, so there is nothing to clean up.
            if (ListUtils.IsEmpty(this.ReservelinkData))
            {
                return;
            }
            // Builds fresh views over every entity in ReservelinkData, including the ones added by
            // earlier out-stock rows.
            List<ReserveLinkView> allLinks = ReservelinkData.Select(p => new ReserveLinkView(p)).ToList();
            var tempLinkRows = allLinks.SelectMany(p => p.EntityList, (p, c) => new { p, c }).Where(a => a.c.BaseSupplyQty <= 0).Select(a => new { link = a.p, entryRow = a.c }).ToList();
            //记录预留为零的单据行的新增状态
            if (!ListUtils.IsEmpty(tempLinkRows))
            {
                this.ReserveBillEntryStatus.AddRange(this.DataService.GetReserveBillSatatusInfo(tempLinkRows.Select(p => p.entryRow.DataEntity).ToList(), Enums.PLN_ReserveModel.Enu_ReserveStatus.Available));
                foreach (var item in tempLinkRows)
                {
                    item.link.EntityList.Remove(item.entryRow);
                }
            }
            // Only links that lost at least one row in this pass are checked for emptiness; a link
            // that was already empty with no zero row stays in ReservelinkData.
            tempLinkRows.ForEach(p =>
             {
                 if (p.link.EntityList.Count <= 0)
                 {
                     this.DeleteLinks.Add(p.link.DataEntity);
                     if (this.ReservelinkData.Contains(p.link.DataEntity))
                     { this.ReservelinkData.Remove(p.link.DataEntity); }
                 }
             });
        }
        /// <summary>
        /// 获取可用自由库存数量
        /// </summary>
        /// <param name="outStockRow"></param>
        /// <returns></returns>
        private IxbeNo.Core.MFG.PLN.Reserved.InvStockQty GetCanUseFreeInvQty(IxbeNo.Core.MFG.PLN.Reserved.OutStockReleaseRow outStockRow)
        {
            decimal canUseBaseQty = 0;
            decimal canUseSecQty = 0;
            // Looks up free stock by the out-stock row's InterID; the Dictionary indexer throws
            // KeyNotFoundException if that key is absent.
            IxbeNo.Core.MFG.PLN.Reserved.InvStockQty freeInv = this.FreeInventoryInfo[outStockRow.OutStockRowInfo.InterID];
            // With no free base stock the method returns zero for both quantities and changes
            // nothing, even when secondary free stock exists.
            if (freeInv.BaseStockQty > 0)
            {
                // Free 10 and release 4: returns 4, leaves 6 free and sets ReleaseQty to 0.
                if (freeInv.BaseStockQty >= outStockRow.ReleaseQty)
                {
                    canUseBaseQty = outStockRow.ReleaseQty;
                    this.FreeInventoryInfo[outStockRow.OutStockRowInfo.InterID].BaseStockQty = freeInv.BaseStockQty - outStockRow.ReleaseQty;
                    outStockRow.ReleaseQty = 0;
                }
                else
                {
                    // Free 3 and release 5: returns 3, leaves ReleaseQty at 2 and free stock at 0.
                    canUseBaseQty = freeInv.BaseStockQty;
                    outStockRow.ReleaseQty = outStockRow.ReleaseQty - freeInv.BaseStockQty;
                    this.FreeInventoryInfo[outStockRow.OutStockRowInfo.InterID].BaseStockQty = 0;
                }
                // The secondary unit is consumed the same way against SecInvQty, separately from
                // how the base quantities split.
                if (freeInv.SecStockQty > 0)
                {
                    if (freeInv.SecStockQty >= outStockRow.SecInvQty)
                    {
                        canUseSecQty = outStockRow.SecInvQty;
                        this.FreeInventoryInfo[outStockRow.OutStockRowInfo.InterID].SecStockQty = freeInv.SecStockQty - outStockRow.SecInvQty;
                        outStockRow.SecInvQty = 0;
                    }
                    else
                    {
                        canUseSecQty = freeInv.SecStockQty;
                        outStockRow.SecInvQty = outStockRow.SecInvQty - freeInv.SecStockQty;
                        this.FreeInventoryInfo[outStockRow.OutStockRowInfo.InterID].SecStockQty = 0;
                    }
                }
            }
            // The returned object holds only the amounts taken; the remainders stay on outStockRow
            // and in FreeInventoryInfo.
            return new IxbeNo.Core.MFG.PLN.Reserved.InvStockQty(canUseBaseQty, canUseSecQty);
        }
        #endregion
    }

}
