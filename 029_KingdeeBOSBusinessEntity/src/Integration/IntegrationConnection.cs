namespace Kingdee.BOS.BusinessEntity.Integration
{
	/// <summary>
	/// Port is kept as a string, so any numeric check is left to the consumer; Password is held in
	/// plain text in this object.
	/// </summary>
	public class IntegrationConnection
	{
		/// <summary>
		/// 数据库类型
		/// </summary>
		public string DBType { get; set; }

		/// <summary>
		/// 数据库IP
		/// </summary>
		public string Ip { get; set; }

		/// <summary>
		/// 数据库端口
		/// </summary>
		public string Port { get; set; }

		/// <summary>
		/// 数据库实例
		/// </summary>
		public string Instance { get; set; }

		/// <summary>
		/// 数据库用户名
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// 数据库密码
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// 数据库编码
		/// </summary>
		public string DataBaseInstance { get; set; }
	}
}
