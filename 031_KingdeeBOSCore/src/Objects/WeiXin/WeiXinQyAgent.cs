using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.WeiXin {
    /// <summary>
    /// An enterprise agent and the corps it serves; Crops is created empty in the constructor.
    /// </summary>
    [Serializable]
	public class WeiXinQyAgent {
	
        public WeiXinQyAgent () {
			Crops = new List<WeiXinQyCrop>();
		}

		/// <summary>
		/// Agent 名称
		/// </summary>
		public string AgentName { get; set; }

		/// <summary>
		/// AgendId,参考企业号的管理后台
		/// </summary>
		public int AgentId { get; set; }

		/// <summary>
		/// 企业号数据加密密钥
		/// </summary>
		public string AgentSecret { get; set; }

		public List<WeiXinQyCrop> Crops { get; set; }

	}

    /// <summary>
    /// A corp name with its own secret.
    /// </summary>
    [Serializable]
	public class WeiXinQyCrop {
		/// <summary>
		/// 名称
		/// </summary>
		public string CropName { get; set; }

		/// <summary>
		/// 数据加密密钥
		/// </summary>
		public string CorpSecret { get; set; }

	}
}
