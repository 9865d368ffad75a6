using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 参与者
	/// </summary>
	public interface IMember : IDataEntityBase
	{
		/// <summary>
		/// Id and Name identify a participant; ParticipantTypeId records which participant kind it
		/// is.
		/// </summary>
		string Id { get; set; }
		string Name { get; set; }
		string ParticipantTypeId { get; set; }

		/// <summary>
		/// 类型标识
		/// </summary>
		/// <returns></returns>
		string MemberTypeId();

		/// <summary>
		/// 类型名称
		/// </summary>
		/// <returns></returns>
		string MemberTypeName(Context ctx);
	}
}
