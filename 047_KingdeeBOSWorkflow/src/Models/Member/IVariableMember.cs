namespace Kingdee.BOS.Workflow.Models.Member
{
    /// <summary>
    /// A participant whose identity is read from a field at run time.
    /// </summary>
    public interface IVariableMember
    {
        /// <summary>
        /// 动态人员的字段名称
        /// </summary>
        string RefBDFormId { get; set; }
        /// <summary>
        /// 参与人类型
        /// </summary>
        EnumStatus.ParticipantType ParticipantType { get; set; }
        /// <summary>
        /// 参与者ID
        /// </summary>
        string IdWarpper { get; set; }

        /// <summary>
        /// Returns the type id of this member.
        /// </summary>
        string MemberTypeId();
    }
}
