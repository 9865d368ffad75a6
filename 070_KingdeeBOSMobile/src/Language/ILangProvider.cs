using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Language
{
	/// <summary>
	/// 移动端语言信息提供者接口
	/// </summary>
	public interface ILangProvider
	{
		/// <summary>
		/// 获取语言信息
		/// </summary>
		/// <returns></returns>
		Dictionary<string, string> GetLanguage();
	}
}
