using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.DataEnties
{
	/// <summary>
	/// 消息状态
	/// </summary>
	public enum MsgStatus
	{
		/// <summary>
		/// 其它状态
		/// </summary>
		none = 0,
		/// <summary>
		/// 待办状态
		/// </summary>
		todo = 1,
		/// <summary>
		/// 已办已阅状态
		/// </summary>
		done = 2,
	}
}
