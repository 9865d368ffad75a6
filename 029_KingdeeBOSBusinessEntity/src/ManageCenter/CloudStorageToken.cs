using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    /// <summary>
    /// Type 0 and 1 as listed below; AppSecrt keeps its spelling for serialized compatibility.
    /// </summary>
    public class CloudStorageToken
    {
        /// <summary>
        /// token
        /// </summary>
        public string Token { get; set; }
        /// <summary>
        /// 团队ID
        /// </summary>
        public string TeamId { get; set; }

		public string AppID { get; set; }

		public string AppSecrt { get; set; }

		/// <summary>
		/// 【0】自有云存储 【1】阿里云存储
		/// </summary>
		public int Type { get; set; }
    }
}
