using Kingdee.BOS.Scripting;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 成员包装器
	/// </summary>
	public interface ISetMemberWrapper
	{
		/// <summary>
		/// 设置成员句柄
		/// </summary>
		/// <returns></returns>
		void SetMemberWrapper(BOSExpressionContext expContext);

		/// <summary>
		/// 设置前参与者变量
		/// </summary>
		void SetPreMemberWrapper(BOSExpressionContext expContext, long previousUserId, long previousPostId, int previousActId);
	}
}
