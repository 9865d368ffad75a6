/*
 * Response record: marks itself as not a request and stamps the creation time and machine name.
 * RequestToken is left unset.
 */
using System;

namespace Kingdee.BOS.Install.Core
{
	/// <summary>
	/// 响应
	/// </summary>
	public class CloudSocketResponse : CloudSocketTask
	{
		public CloudSocketResponse()
		{
			this.IsRequest = false;
			this.CreateTime = DateTime.Now;
			this.Source = Environment.MachineName;
		}

		/// <summary>
		/// 是否成功
		/// </summary>
		public bool IsSuccess { get; set; }

		/// <summary>
		/// 错误信息
		/// </summary>
		public string ErrorMessage { get; set; }
	}
}
