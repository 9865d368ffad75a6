/*
 * Saves reservation warning rows unless the reserve control level parameter is "1". Do reads that
 * parameter and has GetNeedSaveRow collapse WarningLinks into one row per material, unit, demand
 * and supply combination with summed supply quantity. Each row is then stamped with the system
 * time, the operation ID and a generated ID where blank. SetBillSeqNo fills in demand entry
 * sequence numbers before DataService saves the rows.
 */
using BusinessPolicyModel = Kingdee.BOS.Core.BusinessPolicyModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Contracts;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.WarningAction
{
    public class WarningRowSaveAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [BusinessPolicyModel.InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        [BusinessPolicyModel.InputProperty]
        public Context Context { get; set; }

        [BusinessPolicyModel.InputProperty]
        public OperateOption Option { get; set; }

        [BusinessPolicyModel.InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        [BusinessPolicyModel.InputProperty]
        public ReserveDataService DataService { get; set; }
        [BusinessPolicyModel.InputProperty]
        public List<ReserveWarningViewWithDb> WarningLinks { get; set; }
        [BusinessPolicyModel.InputProperty]
        public DateTime SysDateTime { get; set; }

        /// <summary>
        /// 动作名称
        /// </summary>
        public override string Name
        {
            get { return "WarningRowSaveAction"; }
        }


        /// <summary>
        /// 动作处理
        /// </summary>
        public override void Do()
        {
            if (ListUtils.IsEmpty(WarningLinks))
            {
                return;
            }
            var commonService = new CommonService();
            // The parameter is read for the current organization, or for organization 0 when no
            // organization info is present, with "1" as the default; at "1" nothing is saved.
            var level = commonService.GetSystemProfile<string>(Context, Context.CurrentOrganizationInfo.IsNullOrEmpty() ? 0L : Context.CurrentOrganizationInfo.ID, "MFG_PLNParam", "ReserveControlLevel", "1");
            if (level.ToString().Equals("1"))
            {
                return;
            }
            var dateNow = SysDateTime;
            var operationId = "";
            Option.TryGetVariableValue<string>("OperationId", out operationId);
            var needSaveRow = GetNeedSaveRow();
            foreach (var row in needSaveRow)
            {
                row.CreateTime = dateNow;
                row.TranId = operationId;

                // When either side of the row is on-hand inventory (STK_Inventory), that side's
                // date is overwritten with the same system time used for CreateTime.
                if (row.DemandFormId.EqualsIgnoreCase("STK_Inventory"))
                {
                    row.DemandDate = dateNow;
                }
                if (row.SupplyFormId.EqualsIgnoreCase("STK_Inventory"))
                {
                    row.SupplyDate = dateNow;
                }
                // GetNeedSaveRow does not copy ID from the input links, and a blank ID gets a new
                // sequential GUID written as 32 hex digits without hyphens.
                if (string.IsNullOrWhiteSpace(row.ID))
                {
                    row.ID = SequentialGuid.NewGuid().ToString("N");
                }
            }
            SetBillSeqNo(needSaveRow);
            DataService.SaveReserveWarningRow(needSaveRow);
        }


        /// <summary>
        /// 设置需求单据分录行号
        /// </summary>
        private void SetBillSeqNo(List<ReserveWarningViewWithDb> warningInfo)
        {
            var queryService = new ReserveLinkQueryService();
            // Rows without a demand entry ID are skipped and keep the sequence number 0 set by
            // GetNeedSaveRow. The rest are grouped by demand form, so each form needs one query.
            var group = warningInfo.Where(p => !string.IsNullOrWhiteSpace(p.DemandEntryId)).GroupBy(p => p.DemandFormId).ToList();
            foreach (var form in group)
            {
                var rows = form.ToList();
                // Several aggregated rows can share one demand entry with different supplies, so
                // duplicate entry IDs are dropped before querying.
                var entryIds = rows.Select(p => p.DemandEntryId).Distinct().ToList();
                var query = queryService.GetBillSeqNo(Context, form.Key, entryIds, true);
                if (query == null)
                {
                    // A null result leaves every row of this form at sequence number 0.
                    continue;
                }
                foreach (var item in rows)
                {
                    // Each row takes the seqNo of the first returned record whose entryId equals
                    // its DemandEntryId, falling back to 0 when seqNo is absent.
                    var dyRow = query.Where(p => p.GetDynamicObjectItemValue<string>("entryId", "") == item.DemandEntryId).FirstOrDefault();
                    item.DemandEntrySeqNo = dyRow.GetDynamicObjectItemValue("seqNo", 0);
                }
            }
        }


        /// <summary>
        /// Links that agree on all twelve key fields merge into one row whose SupplyQty is their
        /// total. For example, two links for the same material, demand and supply with quantities 3
        /// and 5 become one row with 8. Fields outside the key, such as ID, are not carried over,
        /// and both sequence numbers start at 0.
        /// </summary>
        private List<ReserveWarningViewWithDb> GetNeedSaveRow()
        {
            //分组求和
            var list = WarningLinks.GroupBy(
                p => new { materialId = p.MaterialId, deamdFormId = p.DemandFormId, deamdnInterId = p.DemandInterId, demandEntryId = p.DemandEntryId, demandBillNo = p.DemandBillNo, demandDate = p.DemandDate, supplyFormId = p.SupplyFormId, supplyInterId = p.SupplyInterId, supplyEntryId = p.SupplyEntryId, supplyBillNo = p.SupplyBillNo, supplyDate = p.SupplyDate, unitId = p.UnitId })
                .Select(c => new ReserveWarningViewWithDb()
                {
                    MaterialId = c.Key.materialId,
                    DemandFormId = c.Key.deamdFormId,
                    DemandInterId = c.Key.deamdnInterId,
                    DemandBillNo = c.Key.demandBillNo,
                    DemandEntryId = c.Key.demandEntryId,
                    DemandEntrySeqNo = 0,
                    DemandDate = c.Key.demandDate,
                    SupplyFormId = c.Key.supplyFormId,
                    SupplyInterId = c.Key.supplyInterId,
                    SupplyBillNo = c.Key.supplyBillNo,
                    SupplyEntryId = c.Key.supplyEntryId,
                    SupplyEntrySeqNo = 0,
                    SupplyDate = c.Key.supplyDate,
                    UnitId = c.Key.unitId,
                    SupplyQty = c.Sum(d => d.SupplyQty)
                }).ToList();
            return list;
        }
    }
}
