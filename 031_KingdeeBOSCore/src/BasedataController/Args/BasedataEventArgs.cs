/*
 * Event argument types that carry the form model, base data field and active row into a core
 * filter build. The subclass adds an array of ids. ControlKey is set only by the four-argument
 * constructor and stays null otherwise.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BasedataController.Args
{
	public class BuildCoreFilterArgs : EventArgs
	{
		public IDynamicFormModel Model { get; set; }

		public BaseDataField Field { get; set; }

		public DynamicObject ActiveRow { get; set; }

		public string ControlKey { get; set; }

		public BuildCoreFilterArgs(IDynamicFormModel model, BaseDataField field, DynamicObject activeRow)
		{
			this.Model = model;
			this.Field = field;
			this.ActiveRow = activeRow;
		}

		/// <summary>
		/// Same as the three-argument constructor, plus ControlKey.
		/// </summary>
		public BuildCoreFilterArgs(IDynamicFormModel model, BaseDataField field, DynamicObject activeRow, string controlKey)
		{
			this.Model = model;
			this.Field = field;
			this.ActiveRow = activeRow;
			this.ControlKey = controlKey;
		}
	}
	/// <summary>
	/// The ids are chained through the three-argument base constructor, so ControlKey is always
	/// null here unless set afterwards.
	/// </summary>
	public class BuildCoreFilterWithIdsArgs : BuildCoreFilterArgs
	{
		public object[] Ids { get; set; }

		public BuildCoreFilterWithIdsArgs(IDynamicFormModel model, BaseDataField field, object[] ids, DynamicObject activeRow)
			: base(model, field, activeRow)
		{
			this.Ids = ids;
		}
	}
}
