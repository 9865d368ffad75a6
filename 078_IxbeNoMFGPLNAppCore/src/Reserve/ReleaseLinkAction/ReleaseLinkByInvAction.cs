/*
 * Releases reservation links held on supply rows, drawing down each ReleaseRowInfo's base quantity
 * in a fixed order. Do first closes links to reserve-plan bills whose user object and date window
 * match the row. Free stock in FreeInventoryInfo then absorbs what remains, and only after that
 * are ordinary links cut, then strong ones if IsReleaseStrongReserve is set. Each pass changes the
 * row's BaseQty, the entries' BaseSupplyQty and the shared output lists in place, so the order of
 * the passes decides which demands lose supply. Emptied links go to DeleteLinks, links that still
 * have entries go to ReservelinkData, and shortage warnings go to WarningLinks when the warning
 * profile is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    /// <summary>
    /// 按库存类型更新占用关系
    /// </summary>
    public class ReleaseLinkByInvAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// Link entries removed while releasing reserve-plan bills; at the end Do turns them into
        /// bill-entry status records. Entries removed by ReleaseLinkInv are not added here.
        /// </summary>
        List<ReserveLinkView.Entity> lstRemoveRows = new List<ReserveLinkView.Entity>();

        /// <summary>
        /// 当前日期
        /// </summary>
        private DateTime currentDate;

        /// <summary>
        /// 需求单
        /// </summary>
        private List<ReserveBillView> lstReserveBills;
        /// <summary>
        /// 库存释放
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 关系元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 数据服务器
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 数据库取出的占用关系（需要善后处理）
        /// </summary>
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 行对应的释放数量信息
        /// </summary>
        [InputProperty]
        public IEnumerable<ReleaseRowInfo> ReleaseByInv { get; set; }

        /// <summary>
        /// 现货数量信息
        /// </summary>
        [InputProperty]
        public Dictionary<string, InvStockQty> FreeInventoryInfo { get; set; }

        /// <summary>
        /// 强制释放强预留
        /// </summary>
        [InputProperty]
        public bool IsReleaseStrongReserve { get; set; }

        /// <summary>
        /// V8.13 对控制等级为预留短缺额报警时的短缺数据；在释放库存时，更新该数据集合
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveWarningViewWithDb> WarningLinks { get; set; }

        /// <summary>
        /// 需要删除的关系行
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// 待保存到数据库的删除分录信息【需要进行物料供应关系的提示信息构造】
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

        /// <summary>
        /// 动态对象的物料供应关系集合【已按规则排序，需要保持啊】：强预留，弱预留，计算释放
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// 系统的统一日期
        /// </summary>
        [InputProperty]
        public DateTime SysDateTime { get; set; }

        /// <summary>
        /// 物料供应关系的业务数据缓存
        /// </summary>
        [InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        /// <summary>
        /// 是否预留短缺额报警
        /// </summary>
        private bool ReserveControlLevel { get; set; }

        /// <summary>
        /// 缓存的键的格式
        /// </summary>
        private string keyFormat = "{0}||{1}||{2}";

        /// <summary>
        /// 逻辑单元名称
        /// </summary>
        public override string Name => "ReleaseLinkByInvAction";

        /// <summary>
        /// 逻辑执行
        /// </summary>
        public override void Do()
        {
            // With nothing to release, return before reading the profile or loading bills, leaving
            // every output list untouched.
            if (ListUtils.IsEmpty(ReleaseByInv))
            {
                // 为空,则不需要函数【现货占用单审核时,就不会存在强制预留】
                return;
            }
            // Only the date part is kept, so the reserve-bill window checks compare whole days.
            this.currentDate = SysDateTime.Date;
            // 是否预留短缺额报警
            object control = AppServiceContext.CommonService.GetSystemProfile<string>(this.Context, this.Context.CurrentOrganizationInfo.IsNullOrEmpty() ? 0 : this.Context.CurrentOrganizationInfo.ID,
                                        "MFG_PLNParam", "ReserveControlLevel", "1");
            // The profile is read for the current organization, or organization 0 when none is
            // set, and defaults to "1". Any other value turns on shortage warnings, so each link
            // entry cut in ReleaseLinkInv also yields a WarningLinks row.
            this.ReserveControlLevel = Convert.ToString(control).Equals("1") ? false : true;

            // Must run before ReleaseReserveBill, which returns at once when this list is empty.
            this.lstReserveBills = GetReserveBill();
            // 1.1释放预留计划和销售发货通知单对现货的占用
            ReleaseReserveBill(this.ReleaseByInv);

            // 1.2 进行现货占用
            List<ReleaseRowInfo> releaseByFree = this.ReleaseByInv.Where(p => p.BaseQty > 0).ToList();
            // Free stock covers the row first, so only the quantity it cannot cover goes on to cut
            // links. Rows already brought to zero by the reserve-bill pass are skipped.
            this.ReleaseFreeInv(releaseByFree);

            // 过滤需要释放数量大于0的信息【过滤了现货数量可以满足的】
            List<ReleaseRowInfo> releaseByInv = this.ReleaseByInv.Where(p => p.BaseQty > 0).ToList();
            // The filter is run again because ReleaseFreeInv lowered BaseQty in place, so rows
            // fully covered by free stock drop out here. Ordinary links are cut before strong
            // ones, and strong ones only when the flag is set and quantity remains.
            if (!ListUtils.IsEmpty(releaseByInv))
            {
                //1.3 进行销售发货通知单与计划订单强制、普通预留的释放，直到库存数量耗尽为止
                foreach (ReleaseRowInfo row in releaseByInv)
                {
                    // 释放普通预留【包括 普通预留，计算预留】
                    this.ReleaseLinkInv(row, Enums.PLN_ReserveModel.Enu_ReserveType.LessReserve);

                    // 释放强预留【包括撤预留和发货时的强预留反处理】
                    if (row.BaseQty > 0 && this.IsReleaseStrongReserve)
                    {
                        // 是否还存在库存数量
                        this.ReleaseLinkInv(row, Enums.PLN_ReserveModel.Enu_ReserveType.KdStrong);
                    }
                }
            }
            if (!ListUtils.IsEmpty(this.lstRemoveRows))
            {
                // Only entries removed in the reserve-bill pass are reported, with status
                // SKAllocated, and they are appended to the caller's list.
                this.ReserveBillEntryStatus.AddRange(this.DataService.
                    GetReserveBillSatatusInfo(this.lstRemoveRows.Select(p => p.DataEntity), Enums.PLN_ReserveModel.Enu_ReserveStatus.SKAllocated));
            }
        }

        /// <summary>
        /// 将占用关系按照类型归类
        /// </summary>
        /// <param name="lessLink">优先级靠前的关系</param>
        /// <param name="strongLink">优先级靠后的关系；和lessLink是有序的,越往前查询越靠后</param>
        private void GetReserveLinkByType(ref List<ReserveLinkView> lessLink, ref List<ReserveLinkView> strongLink)
        {
            // Sort keys: Priority ascending, then later demand dates first, then SrcFomIdPriority
            // ascending. This order carries into both output lists.
            string order = "Priority ASC,DemandDate DESC,SrcFomIdPriority ASC";
            // Sorting a copy leaves ReserveLinkDataInDb in its original order.
            List<ReserveLinkView> reserves = this.ReserveLinkDataInDb.ToList();
            reserves.Sort(order);
            foreach (ReserveLinkView item in reserves)
            {
                // ReserveType holds the enum's integer as text, so the enum is cast and turned
                // into a string for comparison. Links of any other type go to neither list.
                if (item.ReserveType == ((int)Enums.PLN_ReserveModel.Enu_ReserveType.LessReserve).ToString())
                {
                    // Both lists are appended to, not replaced, so callers must pass lists that
                    // already exist.
                    lessLink.Add(item);
                }
                else if (item.ReserveType == ((int)Enums.PLN_ReserveModel.Enu_ReserveType.KdStrong).ToString())
                {
                    strongLink.Add(item);
                }
            }
        }

        /// <summary>
        /// 获取需求单
        /// </summary>
        /// <returns></returns>
        private List<ReserveBillView> GetReserveBill()
        {
            List<ReserveBillView> lstBillView = new List<ReserveBillView>();
            // V8.2 销售预留计划的反写方式由原来的无需求关系反写改为有关系反写
            if (!this.ReserveLinkDataInDb.Any(p => StringUtils.EqualsIgnoreCase(p.DemandFormID_Id, "PLN_RESERVE")))
            {
                // No link has a reserve-plan demand (case-insensitive match), so no bill is loaded
                // and ReleaseReserveBill later does nothing.
                return lstBillView;
            }
            // Ids are taken from every reserve-plan link and may repeat when several links share a
            // bill.
            List<string> billIds = this.ReserveLinkDataInDb.Where(p => StringUtils.EqualsIgnoreCase(p.DemandFormID_Id, "PLN_RESERVE")).Select(p => p.DemandInterID).ToList();
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "PLN_RESERVE", true);
            // All bills are loaded in one call with the form's full dynamic object type, then
            // wrapped as ReserveBillView so their entries and user object can be queried.
            DynamicObject[] result = AppServiceContext.ViewService.Load(this.Context, billIds.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType());
            foreach (var item in result)
            {
                lstBillView.Add(new ReserveBillView(item));
            }
            return lstBillView;
        }

        /// <summary>
        /// 释放订单,预留计划中的订单
        /// </summary>
        /// <param name="lstRleaseRow"></param>
        private void ReleaseReserveBill(IEnumerable<ReleaseRowInfo> lstRleaseRow)
        {
            if (ListUtils.IsEmpty(lstReserveBills))
            {
                return;
            }
            // Only rows tied to a customer, department or employee can match, since bills are
            // matched by their user object below.
            List<ReleaseRowInfo> lstReleaseRow = lstRleaseRow.Where(P => P.CustomerId > 0 || P.DepartmentId > 0 || P.EmployeesId > 0).ToList();
            List<ReserveBillView> lstBillView;
            // A bill qualifies when its user object type and id match the row, its demand date is
            // on or before today plus its EarlyDay, and today is on or before its ReserveEndDate.
            // One of its entries must also point at the row's supply form, bill and entry
            // (trimmed). Example: demand date the 10th, EarlyDay 3, today the 7th: 10th <= 10th,
            // so it qualifies. A bill is listed once per matching entry.
            foreach (ReleaseRowInfo releaseRow in lstReleaseRow)
            {
                // 释放预留订单
                lstBillView = lstReserveBills.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                                        .Where(a =>
                                              (StringUtils.EqualsIgnoreCase(a.p.UseObjTypeId, "BD_Customer") && a.p.UseObjId_Id == releaseRow.CustomerId)
                                              || (StringUtils.EqualsIgnoreCase(a.p.UseObjTypeId, "BD_Department") && a.p.UseObjId_Id == releaseRow.DepartmentId)
                                              || (StringUtils.EqualsIgnoreCase(a.p.UseObjTypeId, "BD_Empinfo") && a.p.UseObjId_Id == releaseRow.EmployeesId))
                                        .Where(a => Convert.ToDateTime(a.p.DemandDate).Date <= this.currentDate.AddDays(System.Convert.ToInt32(a.p.EarlyDay)))//当前时间加上抢新天数要大于等于需求日期
                                        .Where(a => currentDate <= System.Convert.ToDateTime(a.p.ReserveEndDate).Date
                                                   && a.c.SupplyInterID.Trim() == releaseRow.InterID.Trim()
                                                   && a.c.SupplyEntryID.Trim() == releaseRow.EntryID.Trim()
                                                   && a.c.SupplyFormID_Id.Trim() == releaseRow.FormID.Trim())
                                         .Select(a => a.p)
                                         .ToList();
                // Each qualifying bill draws on the same row quantity in turn, so later bills may
                // find it already at zero.
                if (!ListUtils.IsEmpty(lstBillView))
                {
                    foreach (ReserveBillView bill in lstBillView)
                    {
                        // 关闭销售预留计划关系
                        this.ReleaseLinkByReserveBillEntry(releaseRow, bill);
                    }
                }
            }
        }

        /// <summary>
        /// 按照预留计划/销售发货通知的维度进行关系释放
        /// </summary>
        /// <param name="releaseRow"></param>
        /// <param name="bill"></param>
        private void ReleaseLinkByReserveBillEntry(ReleaseRowInfo releaseRow, ReserveBillView bill)
        {
            // 供应维度的需求数据
            var lstlink = this.ReserveLinkDataInDb
                                                                                    .SelectMany(p => p.EntityList, (p, c) => new { p, c })
                                                                                    .Where(a =>
                                                                                                a.p.DemandFormID_Id == "PLN_RESERVE"
                                                                                                && a.p.DemandInterID == bill.Id.ToString()
                                                                                                && a.c.SupplyFormID_Id == releaseRow.FormID
                                                                                                && a.c.SupplyInterID == releaseRow.InterID
                                                                                                && a.c.SupplyEntryID == releaseRow.EntryID
                                                                                                )
                                                                                    .Select(a => new { link = a.p, entryRow = a.c }).ToList();
            // Links are matched here by exact, untrimmed ids and a case-sensitive "PLN_RESERVE".
            // Entries are used up in list order. Example: row 50, entries of 30 and 40: the first
            // is removed and the row drops to 20, then the second falls to 20 and the row to 0.
            foreach (var linkRow in lstlink)
            {
                if (releaseRow.BaseQty >= linkRow.entryRow.BaseSupplyQty)
                {
                    // 减去占用数量
                    releaseRow.BaseQty = releaseRow.BaseQty - linkRow.entryRow.BaseSupplyQty;
                    // 需求数已经满足完，供应数应该为0
                    linkRow.entryRow.BaseSupplyQty = 0;
                    // A fully released entry is zeroed, taken out of its link, and kept in
                    // lstRemoveRows so Do can report its bill-entry status.
                    linkRow.link.EntityList.Remove(linkRow.entryRow);
                    lstRemoveRows.Add(linkRow.entryRow);
                }
                else
                {
                    // A partial release keeps the entry with its reduced supply quantity.
                    linkRow.entryRow.BaseSupplyQty = linkRow.entryRow.BaseSupplyQty - releaseRow.BaseQty;
                    // 剩余可用数量为0
                    releaseRow.BaseQty = 0;
                }
                // A link left with no entries goes to DeleteLinks. Otherwise it is appended once
                // to ReservelinkData, after the entries already there.
                if (linkRow.link.EntityList.Count <= 0)
                {
                    this.DeleteLinks.Add(linkRow.link.DataEntity);
                }
                else if (!this.ReservelinkData.Contains(linkRow.link.DataEntity))
                {
                    this.ReservelinkData.Add(linkRow.link.DataEntity);
                }
                // 如果已经释放完数量，则跳出循环
                if (releaseRow.BaseQty <= 0)
                {
                    // Stops at the first link that absorbs the rest of the row's quantity.
                    break;
                }
            }
        }

        /// <summary>
        /// 根据库存数量释放相应的占用
        /// </summary>
        /// <param name="lstRleaseRow"></param>
        private void ReleaseFreeInv(IEnumerable<ReleaseRowInfo> lstRleaseRow)
        {
            decimal stockQty;
            // Free stock is looked up by the row's InterID alone, and the indexer throws when that
            // key is absent. The remaining stock is written back, so rows sharing an InterID draw
            // on one pool. Example: stock 80, two rows of 50: the first leaves 30 in stock, then
            // the second drops to 20 and the stock to 0.
            foreach (ReleaseRowInfo releaseRow in lstRleaseRow)
            {
                //有可能是lot.stocklot.inv
                stockQty = FreeInventoryInfo[releaseRow.InterID].BaseStockQty;
                // No stock is left for this InterID, so the row keeps its full quantity for link
                // release.
                if (stockQty <= 0)
                {
                    continue;
                }
                // When stock equals the row quantity, the else branch runs and both end at zero.
                if (stockQty > releaseRow.BaseQty)
                {
                    // 还有剩余的可用的现货数量
                    stockQty -= releaseRow.BaseQty;
                    releaseRow.BaseQty = 0;
                }
                else
                {
                    releaseRow.BaseQty = releaseRow.BaseQty - stockQty;
                    // 可用库存数量没有剩余
                    stockQty = 0;
                }
                FreeInventoryInfo[releaseRow.InterID].BaseStockQty = stockQty;
            }
        }

        /// <summary>
        /// 根据需求类型进行释放
        /// </summary>
        /// <param name="releaseRow"></param>
        /// <param name="reserveType"></param>
        private void ReleaseLinkInv(ReleaseRowInfo releaseRow, Enums.PLN_ReserveModel.Enu_ReserveType reserveType)
        {
            // 获取对应供应的启用状态的关系
            string demandKey = String.Format(this.keyFormat, releaseRow.FormID, releaseRow.InterID, releaseRow.EntryID);
            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> lstSupply = null;
            // The key is built from the row's supply form, bill and entry ids and looked up in the
            // supply-grouped cache. With no cached links the row is left unchanged.
            if (this.ReserveLinkViewDicCache.ReserveDataGbSupplyInfos.TryGetValue(demandKey, out lstSupply))
            {
                foreach (KeyValuePair<ReserveLinkView.Entity, ReserveLinkView> item in lstSupply)
                {
                    ReserveLinkView link = item.Value;
                    // Each cached pair is an entry and its owning link. Pairs of other reservation
                    // types are skipped, so one cache list serves both passes from Do.
                    if (!link.ReserveType.Equals(((int)reserveType).ToString()))
                    {
                        // 非指定类型的关系，跳过
                        continue;
                    }
                    ReserveLinkView.Entity linkEntry = item.Key;

                    ReserveWarningViewWithDb warning = null;
                    // 构造报警行
                    if (this.ReserveControlLevel)
                    {
                        // The warning copies demand and supply ids before any quantity changes.
                        // Sequence numbers stay 0, and missing dates become DateTime.MinValue.
                        warning = new ReserveWarningViewWithDb();
                        warning.DemandFormId = link.DemandFormID_Id;
                        warning.DemandInterId = link.DemandInterID;
                        warning.DemandEntryId = link.DemandEntryID;
                        warning.DemandEntrySeqNo = 0;
                        warning.DemandBillNo = link.DemandBillNO;
                        warning.DemandDate = link.DemandDate == null ? DateTime.MinValue : link.DemandDate.Value;
                        warning.SupplyFormId = linkEntry.SupplyFormID_Id;
                        warning.SupplyInterId = linkEntry.SupplyInterID;
                        warning.SupplyBillNo = linkEntry.SupplyBillNO;
                        warning.SupplyEntryId = linkEntry.SupplyEntryID;
                        warning.SupplyEntrySeqNo = 0;
                        warning.SupplyDate = linkEntry.SupplyDate == null ? DateTime.MinValue : linkEntry.SupplyDate.Value;
                        warning.UnitId = linkEntry.BaseSupplyUnitID_Id;
                        warning.MaterialId = linkEntry.SupplyMaterialID_Id;
                    }
                    // Example: row 50, entry 30: the entry is removed, the row drops to 20 and the
                    // warning records 30. Next entry 40: the entry is kept with 20, the warning
                    // records 20, the row drops to 0 and the loop ends.
                    if (releaseRow.BaseQty >= linkEntry.BaseSupplyQty)
                    {
                        // 释放的数量大于对应的数量,则可以去掉该行
                        releaseRow.BaseQty = releaseRow.BaseQty - linkEntry.BaseSupplyQty;
                        if (this.ReserveControlLevel)
                        {
                            warning.SupplyQty = linkEntry.BaseSupplyQty;
                        }
                        linkEntry.BaseSupplyQty = 0;
                        link.EntityList.Remove(linkEntry);
                    }
                    else
                    {
                        // 供应数量剩余，剩余数量为大于0
                        linkEntry.BaseSupplyQty = linkEntry.BaseSupplyQty - releaseRow.BaseQty;
                        if (this.ReserveControlLevel)
                        {
                            // Read before the row is zeroed below, so the warning records the
                            // quantity actually taken.
                            warning.SupplyQty = releaseRow.BaseQty;
                        }
                        // 剩余可用数量为0
                        releaseRow.BaseQty = 0;
                    }
                    // 添加到报警集合里面去
                    if (this.ReserveControlLevel)
                    {
                        // One warning row is added for each link entry touched, whether fully or
                        // partly released.
                        this.WarningLinks.Add(warning);
                    }
                    // Same bookkeeping as the reserve-bill pass: empty links go to DeleteLinks,
                    // and any other link is added once to ReservelinkData.
                    if (link.EntityList.Count <= 0)
                    {
                        this.DeleteLinks.Add(link.DataEntity);
                    }
                    else if (!this.ReservelinkData.Contains(link.DataEntity))
                    {
                        this.ReservelinkData.Add(link.DataEntity);
                    }
                    // 如果已经释放完数量，则跳出循环
                    if (releaseRow.BaseQty <= 0)
                    {
                        // Once the row reaches zero, the strong pass in Do is skipped for it.
                        break;
                    }
                }
            }
        }

    }
}
