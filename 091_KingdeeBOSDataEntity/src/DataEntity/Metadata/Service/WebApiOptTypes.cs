namespace Kingdee.BOS.DataEntity.Metadata.Service
{
    /// <summary>
    /// WebAPI common operations (not bound to one form's operations). A member's value is its WebAPI operation number;
    /// only the members that callers name stand here.
    /// </summary>
    public enum EWebAPiCommonOptType
    {
        TransRuleQuery,
        ApprovalDataFilter,
        AdvDataRetrieval,
        ApprovalOrgNUmberUpGrade,
        ApprovalInstanceFlowDesign
    }

    /// <summary>
    /// WebAPI condition (group) operations. A member's value is its WebAPI operation number.
    /// </summary>
    public enum EWebApiConditionOpType
    {
        CreateGroup,
        QueryFieldGroup,
        DeleteGroup
    }

    /// <summary>
    /// WebAPI report operations. A member's value is its WebAPI operation number.
    /// </summary>
    public enum EWebApiReportOpType
    {
        ComExecuteBillQuery
    }

    /// <summary>
    /// WebAPI form operations. A member's value is its WebAPI operation number; no caller names a member.
    /// </summary>
    public enum EWebApiOptType
    {
    }
}
