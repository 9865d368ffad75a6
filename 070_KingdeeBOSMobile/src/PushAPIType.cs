/*
 * Push interface kinds numbered 1 to 5; a default 0 matches none of them.
 */
namespace Kingdee.BOS.Mobile
{
	/// <summary>
	/// 推送接口类型
	/// </summary>
	public enum PushAPIType
	{
		Topic = 1,
		RegId = 2,
		Alias = 3,
		Broadcast = 4,
		Select = 5,
	}
}
