/*
 * Defines the codes used in credit management: enums for credit object kinds, control scope and
 * credit status, plus string constants for object form ids, scopes, statuses, judge terms, control
 * levels and check results. Several string constants repeat enum values as text, so code can
 * convert between a stored string code and the matching enum.
 */
namespace IxbeNo.Core.SCM.CRE
{
    public enum CreditObjectTypeEnum
    {
        Client = 1,
        SaleOrg = 2,
        SaleDept = 3,
        /// <summary>
        /// SaleGroup has the value 5 and Saler has 4, so the numeric order differs from the
        /// declaration order. Match on names or explicit values, not on position.
        /// </summary>
        SaleGroup = 5,
        Saler = 4
    }
    public enum CreditCtrlScopeEnum
    {
        /// <summary>
        /// 集团，信用额度是集团级别，可以跨法人组织使用；
        /// </summary>
        Group = 1,
        /// <summary>
        /// 法人，信用额度只能在同一法人组织内使用
        /// </summary>
        LegalPerson = 2,
        /// <summary>
        /// 销售组织，信用额度只能在同一销售组织内使用
        /// </summary>
        Organization = 3
    }
    public enum CreditStatus
    {
        /// <summary>
        /// The char literals make each member's int value a character code. For example,
        /// (char)CreditStatus.Freeze is 'B', which matches the first character of
        /// CreditStatusFreeze.
        /// </summary>
        Inspection = 'A',
        Freeze = 'B',
        Exemption = 'C',
    }
    public static class CreditObjectTypeConst
    {
        public const string ORG_SaleOrg = "ORG_Organizations" ;
        public const string BD_Customer = "BD_Customer";
        public const string BD_Department = "BD_Department";
        public const string BD_Saler = "BD_Saler";
        public const string BD_SaleGroup = "BD_SaleGroup";
        public const string BD_GroupCustomer = "BD_GroupCustomer";
        public const string BD_MATERIAL = "BD_MATERIAL";
        public const string BD_MATERIALGROUP = "BD_MATERIALGROUP";
        /// <summary>
        /// 额度管控范围	 ["3" SaleOrg销售组织]
        /// </summary>
        public const string CtrlScopeOrg = "3";
        /// <summary>
        /// These codes equal the CreditCtrlScopeEnum values as text. For example,
        /// ((int)CreditCtrlScopeEnum.LegalPerson).ToString() gives "2".
        /// </summary>
        public const string CtrlScopePerson = "2";
        public const string CtrlScopeGroup = "1";

        /// <summary>
        /// 正常
        /// </summary>
        public const string CreditStatusNormal = "A";

        /// <summary>
        /// 冻结
        /// </summary>
        public const string CreditStatusFreeze = "B";
        /// <summary>
        /// 免检
        /// </summary>
        public const string CreditStatusExemption = "C";

        /// <summary>
        /// 判断条件
        /// </summary>
        public const string CreditJudgeTermSingleExcess = "0";
        public const string CreditJudgeTermAllExcess = "1";

        /// <summary>
        /// 控制水平
        /// </summary>
        public const string CreditControlLevelPrompt = "1";
        public const string CreditControlLevelSpecialApprove = "2";
        public const string CreditControlLevelCancelTransaction = "3";
        public const string CreditControlLevelFreeObject = "4";

        /// <summary>
        /// 检查结果
        /// </summary>
        public const string CreditCheckResultNonChecking = "0";
        /// <summary>
        /// Check result codes run one step ahead of the control level codes. Prompt is "1" as a
        /// level but "2" as a result, so a level code cannot be compared directly with a result
        /// code.
        /// </summary>
        public const string CreditCheckResultNormally = "1";
        public const string CreditCheckResultPrompt = "2";
        public const string CreditCheckResultSpecialApprove = "3";
        public const string CreditCheckResultCancelTransaction = "4";
    }
}
