namespace Kingdee.BOS.Mobile
{
	/// <summary>
	/// 弹出层类型
	/// </summary>
	public enum LayerTpye
	{
		/// <summary>
		/// Numbering starts at 1, so default(LayerTpye), which is 0, is not a named member.
		/// </summary>
		Html = 1,
		Url = 2,
		Vue = 3,
		Control = 4,
		/// <summary>
		/// 真实页面层（内容为页面模板）
		/// </summary>
		REALURLLAYER = 5,
	}
}
