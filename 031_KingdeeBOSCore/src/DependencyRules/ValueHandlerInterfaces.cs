/*
 * Two internal value-access contracts. The first reads and writes a value it is already bound to;
 * the second works on a data entity passed in on each call.
 */
using System.Dynamic;

using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.DependencyRules
{
	internal interface IValueHandler
	{
		// Methods
		object GetValue();
		void SetValue(object value);

		// Properties
		bool IsReadonly { get; }
	}

	internal interface IMemberValueHandler
	{
		// Methods
		object GetValue(object dataEntity);
		/// <summary>
		/// Only the setter takes a row index; GetValue reads from the entity alone.
		/// </summary>
		void SetValue(object dataEntity, int rowIndex, object value);

		// Properties
		bool IsReadonly { get; }
	}
}
