using System;

namespace Kingdee.BOS.Core.Objects.WeiXin {
    /// <summary>
    /// Result of a messaging call; a new result starts with code 0 and an empty message.
    /// </summary>
    [Serializable]
	public class KDWeiXinResult {

		public KDWeiXinResult() {
			this.Resultcode = 0;
			this.Message = "";
		}
		/// <summary>
		/// 结果代码
		/// </summary>
		public int Resultcode { get; set; }

		/// <summary>
		/// 结果消息
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// 返回对象 
		/// </summary>
		public string BackInfo { get; set; }
	}
}
