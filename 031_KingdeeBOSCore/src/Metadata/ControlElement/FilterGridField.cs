/*
 * Pairs a field with its appearance for one filter grid entry. It keeps the appearance's Field in
 * step with Field whichever of the two is assigned first, and gives each entry a lazily created
 * GUID id.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[DataEntityType]
	[Serializable]
	public class FilterGridField
	{
		protected string id;

		private Field _field;

		private FieldAppearance _fieldAppearance;

		[SimpleProperty(true)]
		public virtual string Id
		{
			get
			{
				// A null or empty id is replaced by a new GUID and stored, so later reads return
				// the same value.
				id = ((!string.IsNullOrEmpty(id)) ? id : Guid.NewGuid().ToString());
				return id;
			}
			set
			{
				id = value;
			}
		}

		public LocaleValue Name
		{
			get
			{
				if (Field != null)
				{
					return Field.Name;
				}
				return null;
			}
		}

		[ComplexProperty]
		public Field Field
		{
			get
			{
				return _field;
			}
			set
			{
				_field = value;
				if (FieldAppearance != null)
				{
					FieldAppearance.Field = Field;
				}
			}
		}

		[ComplexProperty]
		public FieldAppearance FieldAppearance
		{
			get
			{
				return _fieldAppearance;
			}
			set
			{
				_fieldAppearance = value;
				if (_field != null && _fieldAppearance != null)
				{
					_fieldAppearance.Field = _field;
				}
			}
		}
	}
}
