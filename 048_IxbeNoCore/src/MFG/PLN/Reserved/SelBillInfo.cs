/*
 * Bundles what one reserve release carries: the selected rows, the stored and the unsaved
 * reserve-link entities, the links to delete, the source-bill occupation states, and the demand
 * and supply identities.
 */
namespace IxbeNo.Core.MFG.PLN.Reserved
{
    using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
    using Kingdee.BOS.Orm.DataEntity;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 预留操作携带的值
    /// </summary>
    [Serializable]
    public class SelBillInfo
    {
        /// <summary>
        /// This is the only place any property is set, since every setter is private. The
        /// references are stored as given, without copying or null checks, so later changes to a
        /// passed list show through this object, and a null argument stays null.
        /// </summary>
        public SelBillInfo(IEnumerable<ReleaseRowInfo> selBill, List<DynamicObject> reserveLinkDataInDb, List<DynamicObject> deleteLinks, List<DynamicObject> reservelinkData, List<ReserveBillStatusInfo> reserveBillEntryStatus, List<OriBillInfo> demand, List<OriBillInfo> supply)
        {
            // SelBill is an IEnumerable, so a lazy query passed in runs again every time it is
            // enumerated.
            this.SelBill = selBill;
            this.ReserveLinkDataInDb = reserveLinkDataInDb;
            this.DeleteLinks = deleteLinks;
            this.ReservelinkData = reservelinkData;
            this.ReserveBillEntryStatus = reserveBillEntryStatus;
            this.Demand = demand;
            this.Supply = supply;
        }

        /// <summary>
        /// 取消列表中需取消的行的信息(FormID,InterID,EntryID,LinkEntryId)
        /// </summary>
        public IEnumerable<ReleaseRowInfo> SelBill { get; private set; }

        /// <summary>
        /// 库里存在的预留关系数据(未按单据体拆分的,有LinkEntryId)
        /// </summary>
        public List<DynamicObject> ReserveLinkDataInDb { get; private set; }

        /// <summary>
        /// 存库中选中需取消的预留关系数据(如果数据库中没有记录此次预留(无论是按单据体拆分的还是未按单据体拆分的,ReserveLinkFormId + 预留行标识--为了判断本次预留简单易实现),
        /// 那这些行需要删除,为对每张单据需求维度的数据库合并策略做准备)
        /// </summary>
        public List<DynamicObject> DeleteLinks { get; private set; }

        /// <summary>
        /// 未保存没有内码的预留关系数据
        /// </summary>
        public List<DynamicObject> ReservelinkData { get; private set; }

        /// <summary>
        /// 源单占用类型(都做占用状态判断)
        /// </summary>
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; private set; }

        /// <summary>
        /// 需求单信息对象
        /// </summary>
        public List<OriBillInfo> Demand { get; private set; }

        /// <summary>
        /// 供应单信息对象
        /// </summary>
        public List<OriBillInfo> Supply { get; private set; }
    }
}
