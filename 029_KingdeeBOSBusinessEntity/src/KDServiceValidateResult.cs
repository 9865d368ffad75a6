namespace Kingdee.BOS.BusinessEntity
{
	/// <summary>
	/// IsValidPatch carries the 0 to 5 codes listed below, with 0 meaning success; FailedType is a
	/// separate code.
	/// </summary>
	public class KDServiceValidateResult
	{
		public bool OnlineSuccess { get; set;}

		/// <summary>
		/// '0：成功1：序列号不存在2：产品注册号不存在3：产品ID不匹配
		/// '4：服务平台：线上产品许可信息无效
		/// '5：服务平台：服务区域无效 
		/// </summary>
		public int IsValidPatch { get; set; }

		/// <summary>
		/// 序列号验证失败的类型代码，1，2，3
		/// </summary>
		public int FailedType { get; set; }

		/// <summary>
		/// Free text with no fixed range defined here.
		/// </summary>
		public string LicenseType { get; set; }

		/// <summary>
		/// 服务已过期
		/// </summary>
		public string ServiceEndDate { get; set; }
	}
}
