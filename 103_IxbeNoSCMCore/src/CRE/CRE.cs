// Assembly IxbeNo.SCM.Core, namespace IxbeNo.SCM.Core.CRE: the credit data classes 059 fills and reads (members: those 059 uses).
// CreditAmountPermitReturnInfo of this namespace stands in IxbeNo.SCM.Common.BusinessEntity (its SpecialApproveArgs holds a list of them; that assembly is below this one).
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.DynamicForm.Business;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Common.BusinessEntity.Credit.Update;

namespace IxbeNo.SCM.Core.CRE
{
    /// <summary>
    /// Credit system settings held as plain flags and strings. Every bool is false and each
    /// DateTime is DateTime.MinValue until assigned.
    /// </summary>
    public class CreditSystemParam
    {
        public bool ArWithoutNeg { get; set; }
        public DateTime CreditResetDate { get; set; }
        public DateTime CreditStartDate { get; set; }
        public string CtrlCreditLevelTip { get; set; }
        public bool CtrlObjectCustMaterial { get; set; }
        public bool CtrlObjectCustMaterialGroup { get; set; }
        public bool CtrlObjectCustomer { get; set; }
        public bool CtrlObjectGroupCustomer { get; set; }
        public bool CtrlObjectSaleDept { get; set; }
        public bool CtrlObjectSaleGroup { get; set; }
        public bool CtrlObjectSaleOrg { get; set; }
        public bool CtrlObjectSaler { get; set; }
        public bool CtrlScopeArtificialPerson { get; set; }
        public bool CtrlScopeGroup { get; set; }
        public bool CtrlScopeOrg { get; set; }
        public bool GetInitialNotWriteOffARData { get; set; }
        public bool IsCreditPBAndMCBusinessTermination { get; set; }
        /// <summary>
        /// ObjectCtlIntensity, OverSource and RangeCtlIntensity are strings, not enums, so any
        /// comparison against them is by text.
        /// </summary>
        public string ObjectCtlIntensity { get; set; }
        public string OverSource { get; set; }
        public string RangeCtlIntensity { get; set; }
        public bool RecNotCheckArchive { get; set; }
        public bool RecUnAuditChkCredit { get; set; }
        public bool ReleaseARReltionByHX { get; set; }
        public bool ShowNoCheck { get; set; }
        public bool StartCreditAmountCtrl { get; set; }
        public bool StartCreditCtrl { get; set; }
    }

    /// <summary>
    /// Carries one credit update: the two receivable bill layouts, the system settings, flags for
    /// which dimensions have data, the setting list and three temporary table names. The list and
    /// string members stay null until set.
    /// </summary>
    public class UpdateCreditArgs
    {
        public BusinessInfo ARBillInfo { get; set; }
        public BusinessInfo AROtherBillInfo { get; set; }
        public CreditSystemParam CRESysParam { get; set; }
        public bool HaveMainDeptData { get; set; }
        public bool HaveMainSaleGroupData { get; set; }
        public bool HaveMainSalerData { get; set; }
        public bool HaveMaterialData { get; set; }
        public bool HaveObjectCustomerData { get; set; }
        public bool HaveObjectDeptData { get; set; }
        public bool HaveObjectGroupCustomerData { get; set; }
        public bool HaveObjectOrgData { get; set; }
        public bool HaveObjectSaleGroupData { get; set; }
        public bool HaveObjectSalerData { get; set; }
        public List<CreditSetting> ListCreditSetting { get; set; }
        public string creditARTmpTable { get; set; }
        public string creditArcheiveTmpTable { get; set; }
        public long defaultAccountSystemId { get; set; }
        public string dimensionTmpTable { get; set; }
    }

    /// <summary>
    /// Each key member pairs with a value member of the same stem: EntryIdKey with EntryId,
    /// IsPushedKey with IsPushed, PriceKey with Price, and SrcTypeKey with SrcType. The key members
    /// repeat those of BillCreditSet.
    /// </summary>
    public class CreditTrackRow
    {
        public decimal BaseUnitQty { get; set; }
        public string BillFormId { get; set; }
        public string CreCreditDetailTable { get; set; }
        /// <summary>
        /// DetailRowData is null until it is set; it does not start as an empty list.
        /// </summary>
        public List<DynamicObject> DetailRowData { get; set; }
        public long EntryId { get; set; }
        public string EntryIdKey { get; set; }
        /// <summary>
        /// FId is a string while EntryId is a long, so the two ids are held in different types.
        /// </summary>
        public string FId { get; set; }
        public string IsPushed { get; set; }
        public string IsPushedKey { get; set; }
        public decimal Price { get; set; }
        public string PriceKey { get; set; }
        public string SrcType { get; set; }
        public string SrcTypeKey { get; set; }
    }

    /// <summary>
    /// Holds the same form id, detail table and key names as CreditTrackRow, but none of the values
    /// that CreditTrackRow adds.
    /// </summary>
    public class BillCreditSet
    {
        public string BillFormId { get; set; }
        public string CreCreditDetailTable { get; set; }
        public string EntryIdKey { get; set; }
        public string IsPushedKey { get; set; }
        public string PriceKey { get; set; }
        public string SrcTypeKey { get; set; }
    }

    /// <summary>
    /// Joins a permit entry id with both its permit detail and its remaining-amount detail.
    /// IsMonthlyRoll here and the one on CreditAmountPermitDetail are separate properties, so
    /// setting one does not change the other.
    /// </summary>
    public class AmountPermitInfo
    {
        public CreditAmountPermitDetail AmountPermitDetail { get; set; }
        public bool ExistsDetailData { get; set; }
        public bool IsMonthlyRoll { get; set; }
        public long PermitEntryId { get; set; }
        public RestAmountPermitDetail RestPermitDetail { get; set; }
    }

    public class CreditAmountPermitBillInfo
    {
        public DateTime BillDate { get; set; }
        public string BillFormId { get; set; }
        public long BillId { get; set; }
        public string BillNo { get; set; }
        public long BillOrgId { get; set; }
        public long ObjectId { get; set; }
        public string ObjectType { get; set; }
        public long ParentOrgId { get; set; }
    }

    /// <summary>
    /// The two dictionaries are keyed by string and, like ResultDetailData, start null. IsPass is
    /// false until set.
    /// </summary>
    public class CreCheckResult
    {
        public Dictionary<string, DateTime> DictErrorBillDate { get; set; }
        public Dictionary<string, List<string>> DictErrorBillNo { get; set; }
        public bool IsPass { get; set; }
        public List<CRECheckResultDetail> ResultDetailData { get; set; }
    }

    /// <summary>
    /// Carries its own Context as a property. OrgIds is a single string, while DeptId, GId and
    /// ObjectId are single longs. AllObjectId is a string that sits beside the isCheckAllObjectId
    /// flag.
    /// </summary>
    public class CreCheckParam
    {
        public string AllObjectId { get; set; }
        public DynamicObjectCollection ArchivesDatas { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public long DeptId { get; set; }
        public Dictionary<int, bool> DictCheckItem { get; set; }
        public long GId { get; set; }
        public bool IsWriteDatabase { get; set; }
        public long ObjectId { get; set; }
        public string ObjectType { get; set; }
        public string OrgIds { get; set; }
        public Context ctx { get; set; }
        public bool isCheckAllObjectId { get; set; }
        public List<CreditSetting> lstSrcSettings { get; set; }
    }

    /// <summary>
    /// BaseUnitQty, SrcBaseUnitQty, AllocBaseUnitQty and SumBaseUnitQty are separate decimals, none
    /// computed from the others here, so a writer must set each one.
    /// </summary>
    public class CreditRelation
    {
        public decimal AllocBaseUnitQty { get; set; }
        public decimal BaseUnitQty { get; set; }
        public long EntryId { get; set; }
        public decimal Price { get; set; }
        public decimal SrcBaseUnitQty { get; set; }
        public long SrcEntryId { get; set; }
        public string SrcFormId { get; set; }
        public decimal SumBaseUnitQty { get; set; }
    }

    /// <summary>
    /// Holds four amounts for one entry of one bill, plus AmountDigits as an int. Nothing in this
    /// class rounds the amounts.
    /// </summary>
    public class CREPartionRow
    {
        public int AmountDigits { get; set; }
        public long BillId { get; set; }
        public long EntryId { get; set; }
        public string FormId { get; set; }
        public decimal appAmount { get; set; }
        public decimal billAmount { get; set; }
        public decimal entryAmount { get; set; }
        public decimal preAmount { get; set; }
    }

    /// <summary>
    /// clearMidresults is typed object, so a reader must cast it back to whatever type the writer
    /// stored.
    /// </summary>
    public class CreditUseCleanMidResult
    {
        public object clearMidresults { get; set; }
        public Context ctx { get; set; }
    }

    /// <summary>
    /// Ties a form id and a filter string to an ICreditRecalServicePlugIn instance.
    /// </summary>
    public class ReCalClass
    {
        public string FFilter { get; set; }
        public string FormId { get; set; }
        public ICreditRecalServicePlugIn ReCalClassObj { get; set; }
    }

    /// <summary>
    /// Gathers, for one bill, the customer, group customer, org, parent org, dept, sale group and
    /// saler ids, along with the bill's form, type, date and materials. Each id is 0 until set, and
    /// LstMaterialInfo is null until set.
    /// </summary>
    public class BillCreditItem
    {
        public long BillCustMasterId { get; set; }
        public string BillFormId { get; set; }
        public string BillTypeId { get; set; }
        public long CustId { get; set; }
        public DateTime Date { get; set; }
        public long DeptId { get; set; }
        public long GroupCustId { get; set; }
        public List<CreditMaterialInfo> LstMaterialInfo { get; set; }
        public long OrgId { get; set; }
        public long ParentOrgId { get; set; }
        public long SaleGroupId { get; set; }
        public long SalerId { get; set; }
    }

    /// <summary>
    /// year and month are strings and overProof is typed object, so a reader converts them itself.
    /// The decimals start at 0.
    /// </summary>
    public class MonthControl
    {
        public decimal arReceivable { get; set; }
        public decimal creditAmount { get; set; }
        public string creditStatus { get; set; }
        public long currencyId { get; set; }
        public long fid { get; set; }
        public string month { get; set; }
        public long objectID { get; set; }
        public long orgID { get; set; }
        public object overProof { get; set; }
        public decimal tmpCreditAmount { get; set; }
        public string year { get; set; }
    }

    public class CreditMaterialInfo
    {
        public long MaterialGroup { get; set; }
        public long MaterialId { get; set; }
    }

    public class CRECheckResultDetail
    {
        public DateTime BillDate { get; set; }
        public string BillFormId { get; set; }
        public long BillId { get; set; }
        public string BillNo { get; set; }
        public long OrgId { get; set; }
    }

    /// <summary>
    /// Salt and StrJmmm are stored as given. StartYear and StartPeriod are separate ints, and
    /// RestAmountPermitDetail repeats them along with CreditOrgId.
    /// </summary>
    public class CreditAmountPermitDetail
    {
        public long CreditOrgId { get; set; }
        public long CurrencyId { get; set; }
        public long EntryId { get; set; }
        public bool IsMonthlyRoll { get; set; }
        public bool IsNeedInputMM { get; set; }
        public decimal PermissionOverAmount { get; set; }
        public decimal PermissionOverDays { get; set; }
        public decimal PermissionOverDueAmount { get; set; }
        public string Salt { get; set; }
        public int StartPeriod { get; set; }
        public int StartYear { get; set; }
        public string StrJmmm { get; set; }
    }

    public class RestAmountPermitDetail
    {
        public string BillFormId { get; set; }
        public long BillId { get; set; }
        public string BillNo { get; set; }
        public long CreditOrgId { get; set; }
        /// <summary>
        /// PermitEntryId carries the same name as on AmountPermitInfo. RestAmount and RestDueAmount
        /// are separate decimals.
        /// </summary>
        public long OrderNumber { get; set; }
        public long PermitEntryId { get; set; }
        public decimal RestAmount { get; set; }
        public decimal RestDueAmount { get; set; }
        public int StartPeriod { get; set; }
        public int StartYear { get; set; }
    }

}

namespace IxbeNo.SCM.Core.CRE
{
    /// <summary>A credit-index formula plug-in, created by class name from the evaluation scheme.</summary>
    public interface ICreditIndexCalculate
    {
        /// <summary>
        /// Returns a decimal for the org and customer given in args, which carries nothing else.
        /// </summary>
        decimal GetCalResult(Context ctx, CalCreditIndexArgs args);
    }

    public class CalCreditIndexArgs
    {
        /// <summary>
        /// OrgId and CustId have private setters, so once the object is built its values cannot be
        /// changed from outside.
        /// </summary>
        public CalCreditIndexArgs(long orgId, long custId) { this.OrgId = orgId; this.CustId = custId; }
        public long OrgId { get; private set; }
        public long CustId { get; private set; }
    }
}
