namespace Kingdee.BOS.Mobile
{
	/// <summary>
	/// 移动端用户行为调用来源类型
	/// </summary>
	public enum MobileUserBehaviorInvokingIdType
	{
		/// <summary>
		/// Values are explicit and have gaps, so 0, 1, 5 and 6 are not named members.
		/// </summary>
		MobileBos = 2,
		MobileApp = 3,
		MobileBosApi = 4,
		XMobileBos = 7,
	}
}
