/*
 * Describes one controlled credit object as it applies to a single bill entry row: organization,
 * customer, department and salesperson keys, object type and ID, and the bill, executed, closed
 * and source credit amounts. BillCreditInfoEntryRow.BuildCreditObjectDetail creates these details
 * and its lookup methods find them again, while SrcBillEntry collects the linked source-bill
 * entries.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit
{
    public class BillCreditInfoEntryRowDetail
    {
        /// <summary>
        /// 是否已有授信行
        /// </summary>
        public Boolean IsHaveCreditRow { get; set; }

        /// <summary>
        /// 档案内码(策略内码)
        /// </summary>
        public Int64 ArchiveEntryId { get; set; }

        /// <summary>
        /// 组织内码
        /// </summary>
        public Int64 OrgId { get; set; }

        /// <summary>
        /// 客户内码
        /// </summary>
        public Int64 CustomerId { get; set; }

        /// <summary>
        /// 部门内码
        /// </summary>
        public Int64 DeptId { get; set; }

        /// <summary>
        /// 业务员内码
        /// </summary>
        public Int64 FSalePersonId { get; set; }

        /// <summary>
        /// 业务员组
        /// </summary>
        public Int64 FSaleGroupId { get; set; }

        /// <summary>
        /// 受控对象控制范围
        /// </summary>
        public String CtrlScope { get; set; }

        /// <summary>
        /// 受控对象类型
        /// </summary>
        public String ObjectType { get; set; }

        /// <summary>
        /// 受控对象内码
        /// </summary>
        public Int64 ObjectId { get; set; }

        /// <summary>
        /// 授信对象内码
        /// </summary>
        public Int64 SrcObjectId { get; set; }

        /// <summary>
        /// 单据金额
        /// </summary>
        public decimal BillCreditAmount { get; set; }

        public decimal ExecCreditAmount { get; set; }

        public decimal CloseCreditAmount { get; set; }

        /// <summary>
        /// 源单授信金额
        /// </summary>
        public decimal SrcCreditAmount { get; set; }

        /// <summary>
        /// 授信来源单据类型
        /// </summary>
        public String CreditSrcFormId { get; set; }

        /// <summary>
        /// 授信目标单据类型
        /// </summary>
        public String CreditTargetFormId { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add to SrcBillEntry without a null check.
        /// </summary>
        private List<BillCreditSrcEntry> srcBillEntry = new List<BillCreditSrcEntry>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public BillCreditInfoEntryRowDetail(long orgId, long customerId, long deptId, string ctrlScope, long archiveEntryId, string objectType, long objectId, long srcobjectId, long salepersonId, long salegroupId)
        {
            // A new detail starts with no credit row and all amounts at their default of 0. The
            // two form ID strings start empty rather than null.
            this.IsHaveCreditRow = false;
            this.OrgId = orgId;
            this.CustomerId = customerId;
            this.DeptId = deptId;
            FSalePersonId = salepersonId;
            FSaleGroupId = salegroupId;
            this.CtrlScope = ctrlScope;
            this.ArchiveEntryId = archiveEntryId;
            this.ObjectType = objectType;
            this.ObjectId = objectId;
            this.SrcObjectId = srcobjectId;
            CreditSrcFormId = "";
            CreditTargetFormId = "";
        }

        /// <summary>
        /// The setter replaces the whole list reference. Assigning null discards the empty default,
        /// and later adds through this property would then throw.
        /// </summary>
        public List<BillCreditSrcEntry> SrcBillEntry
        {
            get { return srcBillEntry; }
            set { srcBillEntry = value; }
        }
    }
}
