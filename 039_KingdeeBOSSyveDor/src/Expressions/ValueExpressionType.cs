using System;

namespace Kingdee.BOS.SyveDor.Expressions
{
	// Token: 0x020000F1 RID: 241
	public enum ValueExpressionType
	{
		// Token: 0x040002CB RID: 715
		Integer,
		// Token: 0x040002CC RID: 716
		String,
		// Token: 0x040002CD RID: 717
		Float,
		// Token: 0x040002CE RID: 718
		Percentage,
		// Names the formula validators of Kingdee.BOS.WinForm.SoldeRelCtl use.
		Number = Float,
		Text = String
	}
}
