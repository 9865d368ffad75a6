/*
 * Pairs validation errors with the data entities they refer to, wrapping each pair in a
 * ValidationErrorInfoExtend.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.BaseData
{
	public class ValidationErrorCollection : List<ValidationErrorInfoExtend>
	{
		public ValidationErrorCollection()
		{
		}

		public void Add(ValidationErrorInfo validationErrorInfo, DynamicObject dataEntity)
		{
			base.Add(new ValidationErrorInfoExtend
			{
				DataEntity = dataEntity,
				ValidationErrorInfo = validationErrorInfo
			});
		}

		/// <summary>
		/// Empty or null errors give an empty collection. With no entities, every error is paired
		/// with null. Otherwise each error takes the entity at its DataEntityIndex, and errors keep
		/// their input order.
		/// </summary>
		public static ValidationErrorCollection Convert(IEnumerable<ValidationErrorInfo> validationErrorInfos, DynamicObject[] dataEntitys)
		{
			ValidationErrorCollection result = new ValidationErrorCollection();
			if (ListUtils.IsEmpty<ValidationErrorInfo>(validationErrorInfos))
			{
				return result;
			}
			if (ListUtils.IsEmpty<DynamicObject>(dataEntitys))
			{
				foreach (ValidationErrorInfo validationErrorInfo in validationErrorInfos)
				{
					result.Add(validationErrorInfo, null);
				}
			}
			else
			{
				int count = dataEntitys.Length;
				foreach (ValidationErrorInfo validationErrorInfo in validationErrorInfos)
				{
					DynamicObject dataEntity = null;
					int index = validationErrorInfo.DataEntityIndex;
					// An index past the end pairs the error with null. For example, with 3
					// entities, index 2 gets the third entity and index 3 gets null.
					if (index < count)
					{
						dataEntity = dataEntitys[index];
					}
					result.Add(validationErrorInfo, dataEntity);
				}
			}
			return result;
		}
	}
}
