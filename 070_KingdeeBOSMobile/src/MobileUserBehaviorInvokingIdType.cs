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
		// The four below are named by 071 MobileAnalyticsHelper; their numbers are the next free ones,
		// chosen without evidence.
		basesetting = 8,
		opendynamicform = 9,
		loginpc = 10,
		identify = 11,
	}
}
