/*
 * Validation rule that only names the validator type in Kingdee.BOS.App.Core that CreateValidator
 * instantiates.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
	[Serializable]
	public class MoveInstToCurrTableValidation : AbstractValidation
	{
		public override string ValidatorClass
		{
			get
			{
				return "Kingdee.BOS.App.Core.Validation.MoveInstToCurrTableValidator,Kingdee.BOS.App.Core";
			}
		}
	}
}
