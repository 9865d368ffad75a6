/*
 * Builds supply rows for a manual reservation form and computes reserved quantities from cached
 * reservation links. ConvertWillInBillToSupplyRows reads the supply list of a planning bill and
 * turns it into supply grid rows. It skips requirement-order supplies whose ids the approval
 * lookup did not return, gives inventory rows their lot production date or the system time as
 * supply date, and sorts the rows by form id and then by date. FixWillInBillCache merges fresh
 * rows into WillInBillDataCache by a form/inter/entry key and writes the cache back. The quantity
 * helpers sum BaseSupplyQty over reserveLinkCache entries, and UpdateQtyView refreshes the
 * quantity cells on every grid row.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 维护预留关系
    /// </summary>
    public partial class ReverseView : AbstractMFGDynamicFormPlugIn
    {
        #region 界面业务处理

        /// <summary>
        /// 将计划单转换为供给源数行
        /// </summary>
        /// <param name="mrpCalBill">计划单</param>
        /// <returns></returns>
        private List<ReserveViewDataView.BottomSubEntity> ConvertWillInBillToSupplyRows(DynamicObject mrpCalBill)
        {
            // A null bill or an empty supply list gives an empty list, so callers can loop over
            // the result without checks.
            var results = new List<ReserveViewDataView.BottomSubEntity>();

            if (mrpCalBill == null)
            {
                return results;
            }
            var mrpBillView = new MrpCalcBillView(mrpCalBill);

            // Copies the supplies into a separate list, which the loop below reads.
            var supplyList = mrpBillView.SupplyDataList.Select(c => c).ToList();

            if (supplyList.IsEmpty())
            {
                return results;
            }
            // Read once and used as the supply date for inventory rows that have no production
            // date.
            var sys = TimeServiceHelper.GetSystemDateTime(this.View.Context);

            // 获取供给的需求对应的生成单据
            var relationInterIds = supplyList.Where(p => p.RelationFormId_Id.EqualsIgnoreCase("PLN_REQUIREMENTORDER")).Select(d => Convert.ToInt64(d.RelationInterId)).ToList();
            // Stays empty when there are no requirement-order supplies or the service returns no
            // ids. In that case every requirement-order supply is dropped in the loop below.
            var denyBillRoIds = new HashSet<string>();
            if (!relationInterIds.IsEmpty())
            {
                // 获取已审核的需求单
                var relationBillRoIds = RequirementOrderServiceHelper.GetApproveRoId(this.View.Context, relationInterIds);
                if (!relationBillRoIds.IsEmpty())
                {
                    // The set removes duplicates and gives fast Contains checks against each
                    // supply's RelationInterId string.
                    denyBillRoIds = new HashSet<string>(relationBillRoIds);
                }
            }
            #region 获取生产日期
            // 生产日期 供给是库存的话，要将各供给的生产日期带出来，作为排序
            var produceDatelst = new Dictionary<string, DynamicObject>();
            // 批次ID
            object[] inventoryLotIdList = supplyList.Where(w => w.RelationFormId_Id.EqualsIgnoreCase("STK_Inventory")).Select(s => s.RelationInterId).Distinct().ToArray();
            // Only inventory supplies need a production date. Their ids are made distinct first so
            // each record is loaded once.
            if (!inventoryLotIdList.IsEmpty())
            {
                // 先需要将库存单的源单也带出来
                var targetFormBusinessInfo = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "STK_Inventory", true);
                // Restricting the metadata to FProduceDate means the load brings back only that
                // field.
                var targetBusinessInfo = targetFormBusinessInfo.BusinessInfo.GetSubBusinessInfo(new List<string> { "FProduceDate" });
                var produceDateDys = BusinessDataServiceHelper.Load(this.Context, inventoryLotIdList, targetBusinessInfo.GetDynamicObjectType());
                // Grouping by Id and keeping the first object stops ToDictionary from throwing
                // when the same id appears more than once.
                if (!produceDateDys.IsEmpty())
                {
                    // 获取生产日期
                    produceDatelst = produceDateDys.GroupBy(g => g.GetDynamicValue<string>("Id")).ToDictionary(d => d.Key, v => v.First());
                }
            }
            #endregion
            // 求所有单号

            var declareSup = new Dictionary<string, Dictionary<string, string>>();
            // The result maps a form id to a dictionary keyed "interId+entryId" whose value is the
            // demand bill number. It replaces the empty dictionary created on the line above.
            declareSup = ReserveViewServiceHelper.GetSupplyDemBillInfo(this.View.Context, mrpCalBill);
            foreach (var item in supplyList)
            {
                // 需求单未审核通过的，则需要将他的 生成单据排除掉
                if (item.RelationFormId_Id.EqualsIgnoreCase("PLN_REQUIREMENTORDER") && !denyBillRoIds.Contains(item.RelationInterId))
                {
                    // A requirement-order supply is skipped when its id is not among those
                    // returned by GetApproveRoId.
                    continue;
                }
                // The row is backed by an object of the supply entity's own type, so it matches
                // the grid schema.
                var dy = new DynamicObject(this.GetSupplyEntity.DynamicObjectType);
                var supplyRow = new ReserveViewDataView.BottomSubEntity(dy);

                // A positive in-stock org takes priority; otherwise the supply org is used.
                supplyRow.SupplyOrgID_Id = item.InStockOrgId > 0 ? item.InStockOrgId : item.SupplyOrgId_Id;
                supplyRow.SupplyFormID_Id = item.RelationFormId_Id;
                supplyRow.SupplyInterID = item.RelationInterId;
                supplyRow.SupplyEntryId = item.RelationEntryId;
                supplyRow.SupplyBillNO = item.RelationBillNo;
                supplyRow.SupplySeqNO = item.RelationEntrySeq;
                // 去快速查询，将供给的需求单号带出
                if (declareSup.Keys.Contains(item.RelationFormId_Id))
                {
                    // A blank entry id is normalised to "". Header-level supplies then build keys
                    // such as "1001+", which is the form the lookup dictionary expects.
                    if (item.RelationEntryId.IsNullOrEmptyOrWhiteSpace())
                    {
                        item.RelationEntryId = "";
                    }
                    if (declareSup[item.RelationFormId_Id].ContainsKey(item.RelationInterId + "+" + item.RelationEntryId))
                    {
                        supplyRow.SupplyDemBillNO = declareSup[item.RelationFormId_Id][item.RelationInterId + "+" + item.RelationEntryId];
                    }
                }

                supplyRow.SupplyMaterialID_Id = item.MaterialId_Id;
                supplyRow.BaseSupplyUnitID_Id = item.BaseUnitID_Id;
                // The available quantity is total minus Qty, for example 100 - 30 = 70.
                // BaseOriSupplyQty keeps this starting value.
                supplyRow.BaseSupplyQty = item.BaseTotalQty - (decimal)item.Qty;
                supplyRow.BaseActSupplyQty = 0m;
                supplyRow.BaseOriSupplyQty = supplyRow.BaseSupplyQty;

                supplyRow.SupplyDate = item.SupplyDate;
                supplyRow.SupplyStockID_Id = item.StockId_Id;
                supplyRow.SupplyStockLocID_Id = item.StockLocId_Id;
                supplyRow.SupplyBomID_Id = item.BomId_Id;
                supplyRow.SupplyLot_Id = item.Lot_Id;
                supplyRow.SupplyLot_Text = item.Lot_Text;
                supplyRow.SupplyAuxproID_Id = item.AuxPropId_Id;
                // The already supplied quantity is also subtracted, so a total of 100 with
                // BaseSupplyQty 20 and Qty 30 gives 50.
                supplyRow.LessReserveQty = item.BaseTotalQty - item.BaseSupplyQty - (decimal)item.Qty;
                supplyRow.BaseSupplyTotalQty = item.BaseTotalQty - (decimal)item.Qty;
                supplyRow.SupplyMtoNO = item.MtoNo;
                // 补充货主类型和货主
                supplyRow.DataEntity["OwnerTypeId"] = item.DataEntity["OwnerTypeId"];
                supplyRow.DataEntity["OwnerId_Id"] = item.DataEntity["OwnerId_Id"];
                // The form id is copied into the field named in the sort string at the end of the
                // method.
                supplyRow.SortSupplyFormId = supplyRow.SupplyFormID_Id;
                // The entry sequence is appended only when the bill number is non-blank and the
                // sequence is positive, for example "MO001" with sequence 2 becomes "MO001/2".
                if (!string.IsNullOrWhiteSpace(supplyRow.SupplyBillNO) && supplyRow.SupplySeqNO > 0)
                {
                    supplyRow.SupplyBillNO = supplyRow.SupplyBillNO + "/" + supplyRow.SupplySeqNO.ToString();
                }
                // Inventory rows replace the supply date with the lot production date when one is
                // present, and with the system time otherwise.
                if (supplyRow.SupplyFormID_Id.EqualsIgnoreCase("STK_Inventory"))
                {
                    if (produceDatelst.TryGetValue(supplyRow.SupplyInterID, out DynamicObject lotIds) && !Convert.ToString(lotIds["ProduceDate"]).IsNullOrEmptyOrWhiteSpace())
                    {
                        var makeProduceDate = lotIds.GetDynamicValue<DateTime>("ProduceDate");
                        supplyRow.SupplyDate = makeProduceDate;
                    }
                    else
                    {
                        supplyRow.SupplyDate = sys;
                    }
                }
                results.Add(supplyRow);
            }
            // Rows are sorted by form id and then by date, both ascending.
            results.Sort("SortSupplyFormId ASC,SupplyDate ASC");
            return results;
        }

        /// <summary>
        /// 重新修复本次可预留的待预留量，不然多次预留会出现预留数据与下单数据不符合的情况
        /// </summary>
        /// <param name="lstNewWillInBill"></param>
        public void FixWillInBillCache(List<ReserveViewDataView.BottomSubEntity> lstNewWillInBill)
        {
            // A null or empty list leaves the cache unchanged.
            if (lstNewWillInBill.IsEmpty())
            {
                return;
            }
            // Matches are collected first and removed afterwards, because removing from a list
            // while enumerating it throws.
            var removedItems = new List<BottomSubEntity>();
            // 先根据Key找出重复本次可预留量，然后需要修复成新的。
            var supplyToProcessKeys = lstNewWillInBill.Select(p => $"{p.SupplyFormID_Id}_{p.SupplyInterID}_{p.SupplyEntryId}").ToList();
            // 这里不能修改原始集合，
            foreach (var item in WillInBillDataCache)
            {
                // The key has the form "form_inter_entry", for example "PRD_MO_1001_5". It is
                // compared against the keys of the new rows.
                string key = $"{item.SupplyFormID_Id}_{item.SupplyInterID}_{item.SupplyEntryId}";
                if (supplyToProcessKeys.Contains(key))
                {
                    removedItems.Add(item);
                }
            }
            // 移除掉重复的已存在的预留关系
            foreach (var item in removedItems)
            {
                // Cached rows for the same supply are dropped so that only the new rows carry the
                // current reservable quantity.
                WillInBillDataCache.Remove(item);
            }
            // 添加上最新的预留关系
            foreach (var item in lstNewWillInBill)
            {
                // The new rows are added, the cache is sorted in the same order used by
                // ConvertWillInBillToSupplyRows, and then it is stored again.
                WillInBillDataCache.Add(item);
            }
            // 最后重排序
            WillInBillDataCache.Sort("SortSupplyFormId ASC,SupplyDate ASC");
            // 更新到缓存
            SetWillInBillDataCache(WillInBillDataCache);


        }

        /// <summary>
        /// 显示校验错误信息
        /// </summary>
        public void ShowValidationMessage(List<ValidationErrorInfo> errInfo)
        {
            // Nothing is shown when the list is null or empty.
            if (errInfo.IsEmpty())
            {
                return;
            }

            // All messages are joined one per line into a single notice dialog with a localized
            // title.
            var messageSb = new StringBuilder();

            foreach (var item in errInfo)
            {
                messageSb.AppendLine(item.Message);
            }
            this.View.ShowErrMessage(messageSb.ToString(), ResManager.LoadKDString("手工预留", "015098000003289", SubSystemType.MFG, new object[0]), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
        }


        #endregion

        #region 工具函数

        /// <summary>
        /// 获取子件需求已预留数量
        /// </summary>
        /// <param name="demandInfo"></param>
        /// <param name="srcDemandInfo"></param>
        /// <returns></returns>
        protected decimal GetDemandHasReserveQty(OriBillInfo demandInfo, OriBillInfo srcDemandInfo)
        {
            // Only link rows whose header matches both the source demand and the specific demand
            // bill are counted. The result is 0 when none match.
            decimal hasQty = 0;
            var entitys = this.reserveLinkCache
                .SelectMany(p => p.EntityList, (p, c) => new { p, c })
                .Where(a => a.p.SrcFormID_Id == srcDemandInfo.FormID && a.p.SrcInterID == srcDemandInfo.InterID && a.p.SrcEntryID == srcDemandInfo.EntryID &&
                         a.p.DemandFormID_Id == demandInfo.FormID && a.p.DemandInterID == demandInfo.InterID && a.p.DemandEntryID == demandInfo.EntryID)
                .Select(a => a.c)
                .ToList();

            if (!entitys.IsEmpty())
            {// 对应子件的Key和预留数量的和
                // The BaseSupplyQty values of all matched child rows are added together, for
                // example 10 + 15 gives 25.
                hasQty = entitys.Sum(p => p.BaseSupplyQty);
            }

            return hasQty;
        }

        /// <summary>
        /// This overload matches by BOM entry id and counts only links whose DemandInterID is
        /// blank.
        /// </summary>
        protected decimal GetDemandHasReserveQty(OriBillInfo srcDemandInfo, long bomEntryID)
        {
            decimal hasQty = 0;
            var entitys = this.reserveLinkCache
                .SelectMany(p => p.EntityList, (p, c) => new { p, c })
                .Where(a => a.p.SrcFormID_Id == srcDemandInfo.FormID && a.p.SrcInterID == srcDemandInfo.InterID && a.p.SrcEntryID == srcDemandInfo.EntryID &&
                            a.p.BomEntryId == bomEntryID && string.IsNullOrWhiteSpace(a.p.DemandInterID))
                .Select(a => a.c)
                .ToList();

            // When nothing matches, hasQty keeps its starting value of 0.
            if (!entitys.IsEmpty())
            {// 对应子件的Key和预留数量的和
                hasQty = entitys.Sum(p => p.BaseSupplyQty);
            }

            return hasQty;
        }

        /// <summary>
        /// 获取下级物料需求的已预留数量
        /// </summary>
        /// <param name="childBomRowView"></param>
        /// <param name="demandRow"></param>
        /// <returns></returns>
        protected decimal GetDemandAllReserveParentQty(BomEntity childBomRowView, TopEntity demandRow)
        {
            // Starts from the quantity reserved for this BOM entry, converted by ConvertParentQty.
            decimal totalQty = 0;
            // 获取已经预留的量
            var demandInfo = new OriBillInfo(demandRow.SrcDemandFormId_Id,
                                             demandRow.SrcDemandInterId,
                                             demandRow.SrcDemandEntryId);

            // The lookup uses the demand row's source demand and BOM entry, not a demand bill.
            var demandRowQty = this.GetDemandHasReserveQty(demandInfo, demandRow.BomEntryId);
            totalQty = this.ConvertParentQty(demandRow, demandRowQty, true, true);

            // 需剔除上下级物料有重复的前端子件数量(可能要做匹配子件的类型)
            if (!childBomRowView.BRowId.EqualsIgnoreCase(childBomRowView.SubRowId))
            {
                // When BRowId differs from SubRowId, SubRowId holds comma-separated row ids. Each
                // id's reserved quantity is added, so "r1,r2" gives two lookups added to the
                // total.
                var bRowIds = childBomRowView.SubRowId;
                var bRowIdList = bRowIds.Split(',').ToList();
                foreach (var bRowId in bRowIdList)
                {
                    var bSubRowQty = this.GetSubReserveQtyByRowId(bRowId);
                    totalQty += bSubRowQty;
                }
            }

            return totalQty;
        }

        /// <summary>
        /// 更新界面数量
        /// </summary>
        protected void UpdateQtyView()
        {
            // 更新需求和供给的数量
            var demandCount = this.View.Model.GetEntryRowCount(this.GetDemandEntity.Key);
            // Row counts are read from the model so that every current demand and supply row is
            // refreshed.
            var supplyCount = this.View.Model.GetEntryRowCount(this.GetSupplyEntity.Key);

            // Redraws the base quantity and reserved quantity cells of each demand row.
            for (int i = 0; i < demandCount; i++)
            {
                this.View.UpdateView("FBaseQty", i);
                this.View.UpdateView("FBASERESERVEDQTY", i);
            }

            // Redraws the supply quantity and actual supply quantity cells of each supply row.
            for (int i = 0; i < supplyCount; i++)
            {
                this.View.UpdateView("FBaseSupplyQty", i);
                this.View.UpdateView("FBASEACTSUPPLYQTY", i);
            }

        }

        protected void UpdateDemandShowQty(TopEntity demandRow)
        {
            // The signed value is kept in RealBaseQty before BaseQty is clamped for display. For
            // example, -5 gives RealBaseQty -5 and BaseQty 0.
            demandRow.RealBaseQty = demandRow.BaseQty;
            if (demandRow.BaseQty < 0m)
            {
                demandRow.BaseQty = 0m;
            }
        }
        #endregion


    }
}
