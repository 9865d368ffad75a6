namespace Kingdee.BOS.SyveDor.Expressions
{
	// Token: 0x020000AC RID: 172
	public enum BinaryExpressionType
	{
		// Token: 0x04000234 RID: 564
		Concat,
		// Token: 0x04000235 RID: 565
		And,
		// Token: 0x04000236 RID: 566
		Or,
		// Token: 0x04000237 RID: 567
		NotEqual,
		// Token: 0x04000238 RID: 568
		LesserOrEqual,
		// Token: 0x04000239 RID: 569
		GreaterOrEqual,
		// Token: 0x0400023A RID: 570
		Lesser,
		// Token: 0x0400023B RID: 571
		Greater,
		// Token: 0x0400023C RID: 572
		Equal,
		// Token: 0x0400023D RID: 573
		Minus,
		// Token: 0x0400023E RID: 574
		Plus,
		// Token: 0x0400023F RID: 575
		Modulo,
		// Token: 0x04000240 RID: 576
		Div,
		// Token: 0x04000241 RID: 577
		Times,
		// Token: 0x04000242 RID: 578
		Pow,
		// Names the formula validators of Kingdee.BOS.WinForm.SoldeRelCtl use for the arithmetic operators.
		Add = Plus,
		Subtract = Minus,
		Multiply = Times,
		Multiple = Times,
		Divide = Div
	}
}
