/*
 * Wraps a DynamicObject in a view that can optionally carry a form model, so derived views can
 * write values either directly or through that model. When a model is attached, SetValue looks up
 * the field by key in the model's business info and lets the model set the value on the row.
 * Otherwise it writes the property straight onto the row.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Util
{
	[Serializable]
	public class DynamicObjectView4Model : DynamicObjectView
	{
		private IDynamicFormModel _model;

		public IDynamicFormModel Model
		{
			get
			{
				return _model;
			}
			internal set
			{
				_model = value;
			}
		}

		public DynamicObjectView4Model(DynamicObject dataEntity)
			: base(dataEntity)
		{
		}

		public DynamicObjectView4Model(IDynamicFormModel model, DynamicObject dataEntity)
			: base(dataEntity)
		{
			_model = model;
		}

		protected DynamicObjectView4Model()
		{
		}

		protected void SetValue(DynamicProperty property, string fieldKey, DynamicObject row, object newValue)
		{
			if (_model == null)
			{
				property.SetValue(row, newValue);
				return;
			}
			Field field = _model.BusinessInfo.GetField(fieldKey);
			_model.SetValue(field, row, newValue);
		}
	}
}
