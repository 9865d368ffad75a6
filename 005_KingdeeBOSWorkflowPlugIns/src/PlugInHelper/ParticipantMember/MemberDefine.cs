/*
 * Holds the string keys of the participant member page's fields and entries (variables,
 * departments, organizations, workflow roles and role groups), mostly as key/name or single/plural
 * pairs, so plug-ins refer to them by constant instead of by literal.
 */
namespace Kingdee.BOS.Workflow.PlugIns.PlugInHelper.ParticipantMember
{
    /// <summary>
    /// 参与人成员页的字段（分录）标识
    /// </summary>
    public static class MemberDefine
    {
        public const string FVariableKey = "FVariableKey";
        public const string FVariableName = "FVariableName";
        public const string FDepartmentKey = "FDepartmentKey";
        public const string FDepartmentName = "FDepartmentName";
        public const string FOrgKey = "FOrgKey";
        public const string FOrgName = "FOrgName";
        public const string FWFRole = "FWFRole";
        public const string FWFRoles = "FWFRoles";
        public const string FWFRoleGroup = "FWFRoleGroup";
        public const string FWFRoleGroups = "FWFRoleGroups";
    }
}
