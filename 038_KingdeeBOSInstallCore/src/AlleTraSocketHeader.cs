namespace Kingdee.BOS.Install.Core
{
	/// <summary>
	/// 云接口Socket定义的包头是固定的，<see cref="ISocketMessageHandler"/>
	/// </summary>
	public class AlleTraSocketHeader
	{
		/// <summary>
		/// 正文长度，正文长度 = 整个长度 - 16 - 包头长度
		/// </summary>
		public int DZ { get; set; }
		/// <summary>
		/// 正文Hash
		/// </summary>
		public string HA { get; set; }
		/// <summary>
		/// 是否心跳，如果是心跳，就不需要<see cref="SG"/>了
		/// </summary>
		public bool HB { get; set; }
		/// <summary>
		/// 是否正在做任务
		/// </summary>
		public bool WK { get; set; }
		/// <summary>
		/// 正文签名
		/// </summary>
		public string SG { get; set; }
	}
}
