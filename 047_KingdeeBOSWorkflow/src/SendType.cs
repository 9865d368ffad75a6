using System;

namespace Kingdee.BOS.Workflow
{
	/// <summary>
	/// 发送类型
	/// </summary>
	// Token: 0x0200035D RID: 861
	[Flags]
	public enum SendType
	{
		/// <summary>
		/// 无
		/// </summary>
		// Token: 0x04001366 RID: 4966
		None = 0,
		/// <summary>
		/// 短信
		/// </summary>
		// Token: 0x04001367 RID: 4967
		SMS = 1,
		/// <summary>
		/// 邮件
		/// </summary>
		// Token: 0x04001368 RID: 4968
		Mail = 2,
		/// <summary>
		/// IM(内信)
		/// </summary>
		// Token: 0x04001369 RID: 4969
		Message = 4,
		/// <summary>
		/// 微博
		/// </summary>
		// Token: 0x0400136A RID: 4970
		MicroBlog = 8,
		/// <summary>
		/// 讯通
		/// </summary>
		// Token: 0x0400136B RID: 4971
		XunTong = 16
	}
}
