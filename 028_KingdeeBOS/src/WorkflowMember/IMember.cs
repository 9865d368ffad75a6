using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.WorkflowMember
{
    /// <summary>
    /// 流程参与者
    /// </summary>
    public interface IMember : IDataEntityBase
    {
        /// <summary>
        /// 参与者Id
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// 参与者名称
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 参与者类型Id
        /// </summary>
        string ParticipantTypeId { get; set; }

        /// <summary>
        /// 参与者类型的编码
        /// </summary>
        string MemberTypeId();

        /// <summary>
        /// 参与者类型的名称
        /// </summary>
        string MemberTypeName(Context ctx);
    }
}
