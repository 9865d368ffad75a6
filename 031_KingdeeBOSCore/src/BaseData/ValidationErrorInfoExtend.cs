/*
 * Pairs one validation error with the data entity it refers to, which may be null.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BaseData
{
	public class ValidationErrorInfoExtend
	{
		public ValidationErrorInfo ValidationErrorInfo { get; set; }

		public DynamicObject DataEntity { get; set; }
	}
}
