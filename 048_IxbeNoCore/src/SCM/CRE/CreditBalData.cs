/*
 * Flat record for one credit balance row: ids and names of organization, department, currency and
 * check rule, plus object type, status and four amounts. CreditBal is not derived here from the
 * other amounts.
 */
namespace IxbeNo.Core.SCM.CRE
{
    public class CreditBalData
    {
        public long OrgId;
        public string OrgName;
        public long DeptId;
        public string DeptName;
        public string ObjectType;
        public string ObjectName;
        public long CurrencyId;
        public string CurrencyName;
        public string CreditStatus;
        public long CheckRuleId;
        public string CheckRuleName;
        public decimal CreditAmount;
        public decimal TempCreditAmount;
        public decimal UseAmount;
        public decimal CreditBal;
    }
}
