using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.WeiXin {
    [Serializable]
	public class WeiXinOfficialAccount {
		/// <summary>
		/// The agent list starts empty rather than null so callers can add to it at once.
		/// </summary>
		public WeiXinOfficialAccount() {
			QyAgents = new List<WeiXinQyAgent>();
		}
		/// <summary>
		/// 公众号编码
		/// </summary>
		public string Number { get; set; }
		/// <summary>
		/// 公众号名称
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// 账号类型
		/// </summary>
		public WeiXinOfficialAccountType OfficialAccType { get; set; }
		/// <summary>
		/// AppId
		/// </summary>
		public string AppId { get; set; }
		/// <summary>
		/// 公众号Token，企业端为CropSecret；
		/// </summary>
		public string AppSecret { get; set; }
		/// <summary>
		/// 企业微信号和写入的绑定值一致
		/// </summary>
		public List<WeiXinQyAgent> QyAgents { get; set; }

        /// <summary>
        /// 用微信文件服务器
        /// </summary>
        public bool UseWeiXinFile { get; set; }

	}
}
