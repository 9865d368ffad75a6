// Assembly IxbeNo.SCM.Common.BusinessEntity, namespace IxbeNo.SCM.Common.BusinessEntity.Credit.Update: the credit over-limit classes 059 fills and reads (members: those 059 uses).
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.DynamicForm.Business;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.SCM.Core.CRE;
using IxbeNo.SCM.Common.BusinessEntity.Credit.Update;

namespace IxbeNo.SCM.Common.BusinessEntity.Credit.Update
{
    /// <summary>
    /// Carries the result of a credit over-limit check on one bill. CreditExcessive holds the
    /// bill's header values (id, form, type, number, date, sale organisation, settlement currency
    /// and its precision) and one entry per control object in DictCreditCtrlScope. Those entries
    /// are ExcessiveArgs, which extend CreditCtrlScopeExcessive with the object's limits, usages
    /// and check flags, and each may list CreditObjectCheckItemExcessive items. SpecialApproveArgs
    /// gathers several CreditExcessive results with the user, organisation and currency of a
    /// special approval, and CreditAmountPermitReturnInfo rows record per object what was
    /// permitted. CreditExceptionInfo is the flat row type for reporting an exception per object.
    /// </summary>
    public class CreditExcessive
    {
        /// <summary>
        /// Creates the scope dictionary up front, so AddCtrlScopeObject can be called on any
        /// instance, including one built through the parameterised constructor, which chains here.
        /// </summary>
        public CreditExcessive() { this.DictCreditCtrlScope = new Dictionary<string, CreditCtrlScopeExcessive>(); }
        // judgeTerm (the range-control intensity) and totalUpdateAmount have no member that 059 reads: kept here for the writer of GetExceptionInfo.
        private string judgeTerm; private decimal totalUpdateAmount;
        /// <summary>
        /// Copies the bill header straight into the properties: saleOrgId becomes BillOrgId, and
        /// settleCurrId and settleCurrPrecision become BillCurrencyId and BillCurrencyPercision.
        /// The flags and amounts (IsExcessive, AlarmType, TmpCreditAmount and the like) keep their
        /// defaults until the caller sets them.
        /// </summary>
        public CreditExcessive(long billId, string billFormId, string billTypeId, string billNo, DateTime date, long saleOrgId, long settleCurrId, int settleCurrPrecision, string judgeTerm, decimal totalUpdateAmount) : this()
        { this.BillFId = billId; this.BillFormId = billFormId; this.BillTypeId = billTypeId; this.BillNo = billNo; this.BillDate = date; this.BillOrgId = saleOrgId; this.BillCurrencyId = settleCurrId; this.BillCurrencyPercision = settleCurrPrecision; this.judgeTerm = judgeTerm; this.totalUpdateAmount = totalUpdateAmount; }
        /// <summary>
        /// Keys the entry as ObjectType, an underscore, then ObjectId: type "C" with id 100 gives
        /// "C_100", and a null ObjectType gives "_100". A second scope with the same key replaces
        /// the first through the indexer instead of throwing. The key is not written back into the
        /// scope's Key property.
        /// </summary>
        public void AddCtrlScopeObject(ExcessiveArgs scope) { this.DictCreditCtrlScope[scope.ObjectType + "_" + scope.ObjectId] = scope; }
        public string AlarmType { get; set; }
        public long BillCurrencyId { get; set; }
        public int BillCurrencyPercision { get; set; }
        public DateTime BillDate { get; set; }
        public long BillFId { get; set; }
        public string BillFormId { get; set; }
        public string BillNo { get; set; }
        public long BillOrgId { get; set; }
        public string BillTypeId { get; set; }
        public decimal CreditOverDays { get; set; }
        public decimal CreditOverDueAmount { get; set; }
        /// <summary>
        /// The setter is public, and assigning null here makes a later AddCtrlScopeObject throw.
        /// </summary>
        public Dictionary<string, CreditCtrlScopeExcessive> DictCreditCtrlScope { get; set; }
        public List<CreditExceptionInfo> GetExceptionInfo(string controlLevel) { throw new NotImplementedException("draft: the over-limit rows per control scope (DictCreditCtrlScope) filtered by control level are still to be written"); }
        public bool IsExcessive { get; set; }
        public bool IsOnlySpecialApproveItemExcessive { get; set; }
        public bool IsSpecialExcessive { get; set; }
        public decimal TmpCreditAmount { get; set; }
    }

    /// <summary>
    /// Derives from CreditCtrlScopeExcessive, so an instance can be stored in
    /// CreditExcessive.DictCreditCtrlScope, and the inherited Key, IsExcessive, AlarmType and
    /// LstCheckItemObject travel with it. ObjectType and ObjectId must be set before it is added,
    /// since they form its dictionary key.
    /// </summary>
    public class ExcessiveArgs : CreditCtrlScopeExcessive
    {
        public decimal AROverCredit { get; set; }
        public long ArchiveEntryId { get; set; }
        public decimal BillAmount { get; set; }
        public bool CheckCreditAmount { get; set; }
        public bool CheckCreditRate { get; set; }
        public bool CheckLimitAmount { get; set; }
        public bool CheckOverARRate { get; set; }
        public bool CheckOverAmount { get; set; }
        public bool CheckOverDays { get; set; }
        public int CheckPeriod { get; set; }
        public long CheckRuleId { get; set; }
        public string ControlLevel { get; set; }
        public decimal CreditAmount { get; set; }
        public decimal CreditRate { get; set; }
        public string CreditStatus { get; set; }
        public string CtrlScope { get; set; }
        public long CurrencyId { get; set; }
        public long CustomerId { get; set; }
        public long DeptId { get; set; }
        public DateTime EffectiveDate { get; set; }
        public decimal ExchangeRate { get; set; }
        public bool IsCheckPoint { get; set; }
        public bool IsCtrlCreditBySrcBill { get; set; }
        public bool IsQuery { get; set; }
        public bool IsStartCreditAmoutCtrl { get; set; }
        public decimal LimitAmount { get; set; }
        public string ObjectCtrlIntensity { get; set; }
        public long ObjectId { get; set; }
        public string ObjectType { get; set; }
        public string ObjectTypeIntensity { get; set; }
        public decimal OccupyCredit { get; set; }
        public decimal OccupyOverDays { get; set; }
        public long OrgId { get; set; }
        public decimal OverARRate { get; set; }
        public decimal OverAmount { get; set; }
        public decimal OverDays { get; set; }
        public long SaleGroupId { get; set; }
        public long SalePersonId { get; set; }
        public long SalerId { get; set; }
        public decimal SpecialAmount { get; set; }
        public decimal SpecialOverAmount { get; set; }
        public decimal SpecialOverDays { get; set; }
        public decimal TmpCreditAmount { get; set; }
        public decimal TmpLimitAmount { get; set; }
        public decimal TmpOverAmount { get; set; }
        public decimal TmpOverDays { get; set; }
        public decimal TotalArCredit { get; set; }
        public bool UpdateCredit { get; set; }
        public DateTime UpdateDate { get; set; }
    }

    /// <summary>
    /// The row type GetExceptionInfo returns. BillTypeId is a long and OverDays an int here, while
    /// CreditExcessive holds BillTypeId as a string and its day values as decimals, so filling one
    /// from the other needs an explicit conversion.
    /// </summary>
    public class CreditExceptionInfo
    {
        public long ArchiveEntryId { get; set; }
        public decimal BillAmount { get; set; }
        public DateTime BillDate { get; set; }
        public string BillFormId { get; set; }
        public string BillNo { get; set; }
        public decimal BillSpecialApproveAmount { get; set; }
        public long BillTypeId { get; set; }
        public string ControlLevel { get; set; }
        public decimal CreditAmount { get; set; }
        public decimal CreditOverAmount { get; set; }
        public decimal CreditOverDays { get; set; }
        public decimal CreditOverDueAmount { get; set; }
        public long CurrencyId { get; set; }
        public long DeptId { get; set; }
        public string Note { get; set; }
        public long ObjectId { get; set; }
        public string ObjectType { get; set; }
        public long OrgId { get; set; }
        public decimal OverCreditAmount { get; set; }
        public int OverDays { get; set; }
        public decimal OverDueCreditAmount { get; set; }
        public long Processor { get; set; }
        public decimal TmpCreditAmount { get; set; }
    }

    public class SpecialApproveResult
    {
        public SpecialApproveResult(bool isSuccess, string message, InteractionFormResult result) { }
    }

    /// <summary>
    /// Property names are lower-case and are read as they stand. lstExcessiveObj and lstReturnInfo
    /// start out null and have to be assigned before items are added.
    /// </summary>
    public class SpecialApproveArgs
    {
        public DateTime billDate { get; set; }
        public long currencyId { get; set; }
        public int currencyPercision { get; set; }
        public bool haveBeenWritten { get; set; }
        public List<CreditExcessive> lstExcessiveObj { get; set; }
        public List<CreditAmountPermitReturnInfo> lstReturnInfo { get; set; }
        public long orgId { get; set; }
        public int overDays { get; set; }
        public decimal overDueCreditAmount { get; set; }
        public long parentOrgId { get; set; }
        public string password { get; set; }
        public bool startCreditAmountCtrl { get; set; }
        public long userId { get; set; }
    }

    public class CreditCtrlScopeExcessive
    {
        public string AlarmType { get; set; }
        public bool IsExcessive { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// Not initialised: it stays null until a caller assigns a list.
        /// </summary>
        public List<CreditObjectCheckItemExcessive> LstCheckItemObject { get; set; }
    }

    public class CreditObjectCheckItemExcessive
    {
        public long ArchiveEntryId { get; set; }
        public decimal BillAmount { get; set; }
        public decimal CreditAmount { get; set; }
        public decimal CreditOverAmount { get; set; }
        public long CurrencyId { get; set; }
        public decimal ExchangeRate { get; set; }
        public bool IsCheckPoint { get; set; }
        public long ObjectId { get; set; }
        public string ObjectType { get; set; }
        public decimal SpecialAmount { get; set; }
        public decimal SpecialOverAmount { get; set; }
        public decimal SpecialOverDays { get; set; }
        public bool UpdateCredit { get; set; }
    }

}

namespace IxbeNo.SCM.Core.CRE
{
    // Stands here, not in IxbeNo.SCM.Core: SpecialApproveArgs (above) holds a list of them.
    public class CreditAmountPermitReturnInfo
    {
        public CreditAmountPermitReturnInfo() { }
        /// <summary>
        /// Every value except CreditAmount comes from the arguments; CreditAmount stays 0 until it
        /// is set. The parameterless constructor leaves all of them at their defaults.
        /// </summary>
        public CreditAmountPermitReturnInfo(long billCurrencyId, long specialApproveId, decimal overCreditAmount, decimal overDueCreditAmount, int overDays, decimal updateAmount, string objectType, long objectId)
        { this.BillCurrencyId = billCurrencyId; this.SpecialApproveId = specialApproveId; this.OverCreditAmount = overCreditAmount; this.OverDueCreditAmount = overDueCreditAmount; this.OverDays = overDays; this.UpdateAmount = updateAmount; this.ObjectType = objectType; this.ObjectId = objectId; }
        public long BillCurrencyId { get; set; }
        public decimal CreditAmount { get; set; }
        public long ObjectId { get; set; }
        public string ObjectType { get; set; }
        public decimal OverCreditAmount { get; set; }
        public int OverDays { get; set; }
        public decimal OverDueCreditAmount { get; set; }
        public long SpecialApproveId { get; set; }
        public decimal UpdateAmount { get; set; }
    }
}
