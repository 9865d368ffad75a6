/*
 * Entry validation that only supplies its validator class name, an assembly-qualified string
 * naming the type that carries out the check.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity
{
	/// <summary>
	/// 动态输入表单分录(子表)的动态对象字段为数值类字段，表头针对某字段设置了校验，考虑多行统一更改此值时是否维持不变
	/// </summary>
	[Serializable]
	public class MulRowSumValidation : EntryEntityValidationBase
	{
		public override string ValidatorClass
		{
			get { return "Kingdee.BOS.App.Core.Validation.EntryEntity.MulRowSumValidator,Kingdee.BOS.App.Core"; }
		}
	}
}
