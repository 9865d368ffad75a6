/*
 * Carries the amounts for one controlled credit object on a bill, keyed by organization, customer,
 * department, salesperson, sales group, control scope, object type and ID, along with its
 * currency. Two amounts are computed on each read instead of being stored: the amount still to
 * post to credit and the amount not yet executed.
 */
using System;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit
{
    public class BillCreditObjectAmount
    {
        private Boolean haveSourceData;

        /// <summary>
        /// 档案表内码
        /// </summary>
        public Int64 FArchiveEntryId { get; set; }

        /// <summary>
        /// 单据组织内码
        /// </summary>
        public Int64 FOrgId { get; set; }

        /// <summary>
        /// 受控对象部门
        /// </summary>
        public Int64 FDeptId { get; set; }

        /// <summary>
        /// 受控对象客户
        /// </summary>
        public Int64 FCustomerId { get; set; }

        /// <summary>
        /// 受控对象业务员
        /// </summary>
        public Int64 FSalePersonId { get; set; }

        /// <summary>
        /// 业务员组
        /// </summary>
        public Int64 FSaleGroupId { get; set; }


        /// <summary>
        /// 受控对象控制范围
        /// </summary>
        public String FCtrlScope { get; set; }


        /// <summary>
        /// 受控对象类型
        /// </summary>
        public String FObjectType { get; set; }

        /// <summary>
        /// 受控对象内码
        /// </summary>
        public Int64 FObjectId { get; set; }

        /// <summary>
        /// 授信对象内码
        /// </summary>
        public Int64 SrcObjectId { get; set; }

        /// <summary>
        /// 授信对象策略内所存储的币别内码
        /// </summary>
        public Int64 FCurrencyId { get; set; }

        /// <summary>
        /// 是否有源单关联单据对应的授信金额
        /// </summary>
        public Boolean HaveSourceData
        {
            get
            {
                return haveSourceData;
            }
            set
            {
                haveSourceData = value;
            }

        }

        /// <summary>
        /// 待更新的授信金额 单据金额 - 源单金额
        /// </summary>
        public decimal FUpdateAmount
        {
            // Bill amount minus source amount, recomputed on every read. Example: a bill of 1000
            // with 400 already carried from the source bill gives 600. No floor is applied, so a
            // source amount above the bill amount gives a negative result.
            get
            {
                return this.FBillAmount - FSourceAmount;
            }
        }

        /// <summary>
        /// 单据金额
        /// </summary>
        public decimal FBillAmount { get; set; }

        /// <summary>
        /// 源单金额  
        /// </summary>
        public decimal FSourceAmount { get; set; }

        /// <summary>
        /// 执行金额  
        /// </summary>
        public decimal FExcecuteAmount { get; set; }

        /// <summary>
        /// 关闭金额  
        /// </summary>
        public decimal FCloseAmount { get; set; }

        /// <summary>
        /// 变更授信金额
        /// </summary>
        public decimal FOldChangeBillAmount { get; set; }

        /// <summary>
        /// 剩余执行金额
        /// </summary>
        public decimal FNotExecuteAmount
        {

            // Bill amount less the executed and closed amounts, for example 1000 - 300 - 200 =
            // 500; nothing clamps it, so it can also go negative.
            get
            {

                return this.FBillAmount - this.FExcecuteAmount - this.FCloseAmount;
            }

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BillCreditObjectAmount(long fOrgId, long fCustomerId, long fDeptId, String fCtrlScope, String fObjectType, Int64 FObjectId, Int64 fCurrencyId, Int64 srcObjectId,
            long salepersonId, long salegroupId)
        {
            // Note the argument order: currency comes before the source object ID, and salesperson
            // and sales group come last. FArchiveEntryId, HaveSourceData and FOldChangeBillAmount
            // are not set here and keep their defaults of 0, false and 0.
            this.FOrgId = fOrgId;
            this.FCustomerId = fCustomerId;
            this.FDeptId = fDeptId;
            this.FCtrlScope = fCtrlScope;
            this.FObjectType = fObjectType;
            this.FObjectId = FObjectId;
            this.SrcObjectId = srcObjectId;
            this.FCurrencyId = fCurrencyId;
            this.FSalePersonId = salepersonId;
            this.FSaleGroupId = salegroupId;
            // All four stored amounts start at zero, so both computed amounts read 0 until callers
            // fill them in.
            this.FBillAmount = 0;
            this.FSourceAmount = 0;
            this.FExcecuteAmount = 0;
            this.FCloseAmount = 0;
        }
    }
}
