/*
 * Designer property bag for an element type. Values live in a dictionary keyed by property name,
 * seeded from the type's property list and extended by AddProperty. The property grid sees only
 * visible business properties, sorted. Reads return the stored value or null. Writes store its
 * string form, optionally raising a cancellable changing event before and a changed event after.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Designer;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.SyveDor.Model
{
	[Serializable]
	public class FormulaFieldAdapter : AbstractElementAdapter
	{
		private Dictionary<string, object> dctValue;
		public readonly Dictionary<string, object> CustomParameters = new Dictionary<string, object>();
		public FormulaFieldAdapter(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType elementType) : base(elementType, null)
		{
			this.dctValue = new Dictionary<string, object>();
			// Duplicate property names keep the first entry. Value type 11 seeds the default text,
			// or int 0 when it is empty; type 16 seeds the default text or ""; any other type
			// seeds "".
			for (int i = 0; i < elementType.ElementPropertys.Count; i++)
			{
				if (!this.dctValue.ContainsKey(elementType.ElementPropertys[i].PropertyName))
				{
					int valueType = elementType.ElementPropertys[i].ValueType;
					if (valueType != 11)
					{
						if (valueType != 16)
						{
							this.dctValue[elementType.ElementPropertys[i].PropertyName] = string.Empty;
						}
						else
						{
							this.dctValue[elementType.ElementPropertys[i].PropertyName] = ((string)(!string.IsNullOrEmpty(elementType.ElementPropertys[i].DefaultValue) ? elementType.ElementPropertys[i].DefaultValue : ""));
						}
					}
					else
					{
						this.dctValue[elementType.ElementPropertys[i].PropertyName] = (!string.IsNullOrEmpty(elementType.ElementPropertys[i].DefaultValue) ? (object)elementType.ElementPropertys[i].DefaultValue : 0);
					}
				}
			}
		}
		public string GetElementTypeName()
		{
			return (string)base.ElementType.Name;
		}
		public int GetElementType()
		{
			if (base.ElementType != null)
			{
				return base.ElementType.Id;
			}
			return 0;
		}
		/// <summary>
		/// A property is listed only with a nonzero Visible on its metadata and a visible
		/// descriptor; the collection is read-only and ordered by PropertyComparer.
		/// </summary>
		protected override PropertyDescriptorCollection CreateDynamicPropertyDescs()
		{
			List<PropertyDescriptor> list = new List<PropertyDescriptor>();
			if (this._elementType != null)
			{
				IEnumerator<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty> enumerator = this._elementType.GetBusinessPropertys().GetEnumerator();
				while (enumerator.MoveNext())
				{
					Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty current = enumerator.Current;
					if (current.Visible != 0)
					{
						DynamicPropertyDescriptor dynamicPropertyDescriptor = base.CreateDynamicPropertyDesc(current);
						if (dynamicPropertyDescriptor != null && dynamicPropertyDescriptor.Visible)
						{
							list.Add(dynamicPropertyDescriptor);
						}
					}
				}
			}
			PropertyDescriptorCollection propertyDescriptorCollection = new PropertyDescriptorCollection(list.ToArray(), true);
			return propertyDescriptorCollection.Sort(new PropertyComparer());
		}
		/// <summary>
		/// Writes are ignored without an element type, or for a name not yet in the dictionary.
		/// Null, empty or whitespace values become "" and others their ToString, so a key seeded
		/// with int 0 reads back as a string after any write. The old value is read first for both
		/// event args, and a cancelled changing event leaves the value untouched.
		/// </summary>
		public override void SetPropertyValue(string propertyName, object value, bool bFireChangeEvents)
		{
			if (base.ElementType == null)
			{
				return;
			}
			if (this.dctValue.ContainsKey(propertyName))
			{
				object propertyValue = this.GetPropertyValue(propertyName);
				if (bFireChangeEvents)
				{
					Kingdee.BOS.Core.Designer.PropertyChangingEventArgs propertyChangingEventArgs = new Kingdee.BOS.Core.Designer.PropertyChangingEventArgs(propertyName, value, propertyValue);
					this.OnPropertyChanging(propertyChangingEventArgs);
					if (propertyChangingEventArgs.Cancel)
					{
						return;
					}
				}
				this.dctValue[propertyName] = (string)(ObjectUtils.IsNullOrEmptyOrWhiteSpace(value) ? "" : value.ToString());
				if (bFireChangeEvents)
				{
					this.OnPropertyChanged(new Kingdee.BOS.Core.Designer.PropertyChangedEventArgs(base.ElementType.GetProperty(propertyName), value, propertyValue));
				}
			}
		}
		public override object GetPropertyValue(string propertyName)
		{
			if (this.dctValue.ContainsKey(propertyName))
			{
				return this.dctValue[propertyName];
			}
			return null;
		}
		/// <summary>
		/// A name already present keeps its value. A new type 11 entry starts at 0 and any other at
		/// "", without the default text the constructor uses. Propertys is cleared and reassigned
		/// from GetProperties in either case.
		/// </summary>
		public void AddProperty(string sId)
		{
			if (!this.dctValue.ContainsKey(sId))
			{
				int valueType = base.ElementType.GetProperty(sId).ValueType;
				if (valueType != 11)
				{
					if (valueType != 16)
					{
						this.dctValue[sId] = string.Empty;
					}
					else
					{
						this.dctValue[sId] = string.Empty;
					}
				}
				else
				{
					this.dctValue[sId] = 0;
				}
			}
			base.Propertys = null;
			base.Propertys = base.GetProperties();
		}
	}
}
