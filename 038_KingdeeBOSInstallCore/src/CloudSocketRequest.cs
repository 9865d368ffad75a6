/*
 * Client request record. The constructor stamps a fresh request token, marks the record as a
 * request, and records the creation time and this machine's name as the source.
 */
using System;

namespace Kingdee.BOS.Install.Core
{
	/// <summary>
	/// 客户端请求
	/// </summary>
	public class CloudSocketRequest : CloudSocketTask
	{
		public CloudSocketRequest()
		{
			// The token is 32 hex characters: a GUID with its dashes removed.
			this.RequestToken = Guid.NewGuid().ToString().Replace("-", "");
			this.IsRequest = true;
			this.CreateTime = DateTime.Now;
			this.Source = Environment.MachineName;
		}

		/// <summary>
		///任务是否已经完成，
		/// </summary>
		public bool IsComplete { get; set; }

		public int SuccessState { get; set; }
		/// <summary>
		/// 返回信息
		/// </summary>
		public string RetMsg { get; set; }
		/// <summary>
		/// 服务器端创建时间
		/// </summary>
		public DateTime ResponseCreateTime { get; set; }
		/// <summary>
		/// 响应时间
		/// </summary>
		public DateTime ResponseTime { get; set; }
	}
}
