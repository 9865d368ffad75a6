using System;

namespace Kingdee.BOS.AI
{
	/// <summary>
	/// Message and account fields for one chatbot request. Lcid defaults to "2052".
	/// </summary>
	[Serializable]
	public class AIParameter
	{
		/// <summary>
		/// 服务类型
		/// </summary>
		public string ServiceType { get; set; }

		/// <summary>
		/// 公众号Id
		/// </summary>
		public string PubAcctID { get; set; }

		/// <summary>
		/// 公众号key
		/// </summary>
		public string PubAcctKey { get; set; }


		/// <summary>
		/// 公众号名称
		/// </summary>
		public string PubName { get; set; }

		/// <summary>
		/// 系统用户
		/// </summary>
		public string FromUserName { get; set; }

		/// <summary>
		/// 本账套系统用户Id
		/// </summary>
		public string Uid { get; set; }

		/// <summary>
		/// 本账套系统用户名
		/// </summary>
		public string Uname { get; set; }


		/// <summary>
		/// 外部系统的用户Id
		/// </summary>
		public string Eid { get; set; }

		/// <summary>
		/// 消息类型
		/// </summary>
		public string MsgType { get; set; }

		/// <summary>
		/// 消息时间戳
		/// </summary>
		public string CreateTime { get; set; }

		/// <summary>
		/// 系统公众号与外部系统之间的Token[可以为空]
		/// </summary>
		public string PubToken { get; set; }

		/// <summary>
		/// 消息内容
		/// </summary>
		public string Content { get; set; }

		/// <summary>
		/// 内容Id
		/// </summary>
		public long ContentID { get; set; }

		private string slcid = "2052";
		public string Lcid 
		{
			get 
			{
				return this.slcid;
			}
			// Setting null, empty or whitespace restores "2052", so Lcid is never blank.
			set
			{
				this.slcid = value;
				if (string.IsNullOrWhiteSpace(this.slcid))
				{
					this.slcid = "2052";
				}
			}
		}


	}
}
