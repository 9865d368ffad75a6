/*
 * Exposes a single localized Name property, stored under alias FNAME, on a DynamicObject. It uses
 * a shared NameView type and property that the static constructor builds once for all instances.
 * Both constructors pass the data entity, and optionally a form model, to the base view. The Name
 * getter and setter go straight through NameProperty rather than through the model.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Util
{
	[Serializable]
	public class NameView : DynamicObjectView4Model
	{
		public static readonly DynamicObjectType NameViewType;

		public static readonly DynamicProperty NameProperty;

		public LocaleValue Name
		{
			get
			{
				return (LocaleValue)NameProperty.GetValue(base.DataEntity);
			}
			set
			{
				NameProperty.SetValue(base.DataEntity, value);
			}
		}

		public NameView(DynamicObject obj)
			: base(obj)
		{
		}

		public NameView(IDynamicFormModel model, DynamicObject dataEntity)
			: base(model, dataEntity)
		{
		}

		static NameView()
		{
			NameViewType = new DynamicObjectType("NameView");
			NameProperty = LocaleHelper.RegisterLocaleProperty(NameViewType, "Name", typeof(string), new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FNAME"
				}
			}, null);
		}
	}
}
