using Kingdee.BOS;

namespace IxbeNo.Core.MFG.BizException
{
	/// <summary>
	/// 无须抛出的异常，用于给前端返回提示时使用
	/// </summary>
	public class MFGNoThrowException : KDBusinessException
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="sCode">错误编码</param>
		/// <param name="sMessage">错误信息</param>
		public MFGNoThrowException(string sCode, string sMessage) : base(sCode, sMessage)
		{
		}
	}
}
