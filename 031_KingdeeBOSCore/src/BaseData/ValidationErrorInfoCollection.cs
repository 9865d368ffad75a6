/*
 * Names an AllocationDataDict of ValidationErrorInfo items. It adds no members.
 */
using Kingdee.BOS.Core.Validation;

namespace Kingdee.BOS.Core.BaseData
{
	public class ValidationErrorInfoCollection : AllocationDataDict<ValidationErrorInfo>
	{
		public ValidationErrorInfoCollection()
		{
		}
	}
}
