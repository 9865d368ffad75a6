/*
 * Reads common values from base-data DynamicObjects, using property names and dynamic properties
 * resolved once from a BusinessInfo's form metadata. The constructor looks up the form's number,
 * name, create-org and use-org field keys. Any key that is empty, or has no matching field, leaves
 * its member null. The virtual getters then fall back to an empty string or 0 for a member that
 * was not resolved. Id reads go through DynamicObjectReaderExtend.GetDynamicObjectId, and
 * subclasses can override any getter.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.FieldReader;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.BaseData
{
	public class BaseFormDynamicObjectReader
	{
		public Form BaseForm { get; set; }

		public BusinessInfo BaseBusinessInfo { get; set; }

		public string UseOrgFieldIdProperty { get; set; }

		public string CreateOrgFieldIdProperty { get; set; }

		public DynamicProperty CreateOrgProperty { get; set; }

		public DynamicProperty UseOrgProperty { get; set; }

		public string NumberPropertyName { get; set; }

		public string NamePropertyName { get; set; }

		public DynamicProperty PrimaryKey { get; set; }

		public DynamicProperty MasterIdDynamicProperty { get; set; }

		/// <summary>
		/// Each lookup is guarded separately, so a form without, say, a use-org field still gets
		/// its number, name and create-org members resolved.
		/// </summary>
		public BaseFormDynamicObjectReader(BusinessInfo baseBusinessInfo)
		{
			this.BaseBusinessInfo = baseBusinessInfo;
			Form form = baseBusinessInfo.GetForm();
			this.BaseForm = form;
			if (!StringUtils.IsEmpty(form.NumberFieldKey))
			{
				Field numberField = baseBusinessInfo.GetField(form.NumberFieldKey);
				if (numberField != null)
				{
					this.NumberPropertyName = numberField.PropertyName;
				}
			}
			if (!StringUtils.IsEmpty(form.NameFieldKey))
			{
				Field nameField = baseBusinessInfo.GetField(form.NameFieldKey);
				if (nameField != null)
				{
					this.NamePropertyName = nameField.PropertyName;
				}
			}
			this.PrimaryKey = baseBusinessInfo.GetDynamicObjectType().PrimaryKey;
			string createOrgFieldKey = form.CreateOrgFieldKey;
			if (!StringUtils.IsEmpty(createOrgFieldKey))
			{
				Field createOrgField = baseBusinessInfo.GetField(createOrgFieldKey);
				if (createOrgField != null)
				{
					// The org field stores a referenced object, and its plain id sits in a sibling
					// property named with an "_Id" suffix. For example, "CreateOrgId" gives
					// "CreateOrgId_Id".
					this.CreateOrgFieldIdProperty = createOrgField.PropertyName + "_Id";
					this.CreateOrgProperty = createOrgField.DynamicProperty;
				}
			}
			string useOrgFieldKey = form.UseOrgFieldKey;
			if (!StringUtils.IsEmpty(useOrgFieldKey))
			{
				Field useOrgField = baseBusinessInfo.GetField(useOrgFieldKey);
				if (useOrgField != null)
				{
					this.UseOrgFieldIdProperty = useOrgField.PropertyName + "_Id";
					this.UseOrgProperty = useOrgField.DynamicProperty;
				}
			}
			this.MasterIdDynamicProperty = form.MasterIdDynamicProperty;
		}

		public virtual string GetNumber(DynamicObject dyObj)
		{
			if (!StringUtils.IsEmpty(this.NumberPropertyName))
			{
				return dyObj[this.NumberPropertyName].ToString();
			}
			return string.Empty;
		}

		public virtual string GetName(DynamicObject dyObj)
		{
			if (!StringUtils.IsEmpty(this.NamePropertyName))
			{
				return dyObj[this.NamePropertyName].ToString();
			}
			return string.Empty;
		}

		public virtual string GetDynamicObjectId(DynamicObject dyObj)
		{
			return DynamicObjectReaderExtend.GetDynamicObjectId(dyObj);
		}

		public virtual string GetMasterId(DynamicObject dyObj)
		{
			return this.MasterIdDynamicProperty.GetValue(dyObj).ToString();
		}

		/// <summary>
		/// Returns 0 when the form has no create-org field. Otherwise it parses the stored id, and
		/// long.Parse throws if that text is not a whole number.
		/// </summary>
		public virtual long GetCreateOrgId(DynamicObject dyObj)
		{
			if (StringUtils.IsEmpty(this.CreateOrgFieldIdProperty))
			{
				return 0L;
			}
			string value = dyObj[this.CreateOrgFieldIdProperty].ToString();
			return long.Parse(value);
		}

		public virtual string GetCreateOrgName(DynamicObject dyObj)
		{
			if (this.CreateOrgProperty == null)
			{
				return string.Empty;
			}
			DynamicObject createOrg = this.CreateOrgProperty.GetValue(dyObj) as DynamicObject;
			if (createOrg == null)
			{
				return string.Empty;
			}
			// Reads the "Name" property of the referenced organization object. A missing reference
			// or a null name both yield an empty string.
			object name = createOrg["Name"];
			if (name != null)
			{
				return name.ToString();
			}
			return string.Empty;
		}

		public virtual long GetUseOrgId(DynamicObject dyObj)
		{
			if (StringUtils.IsEmpty(this.UseOrgFieldIdProperty))
			{
				return 0L;
			}
			string value = dyObj[this.UseOrgFieldIdProperty].ToString();
			return long.Parse(value);
		}

		public virtual string GetUseOrgName(DynamicObject dyObj)
		{
			if (this.UseOrgProperty == null)
			{
				return string.Empty;
			}
			DynamicObject useOrg = this.UseOrgProperty.GetValue(dyObj) as DynamicObject;
			if (useOrg == null)
			{
				return string.Empty;
			}
			object name = useOrg["Name"];
			if (name != null)
			{
				return name.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Gives an empty list for null or empty input. Otherwise it gives one string id per
		/// object, in input order.
		/// </summary>
		public virtual List<string> GetDynamicObjectStringIds(IEnumerable<DynamicObject> dyObjs)
		{
			List<string> ids = new List<string>();
			if (ListUtils.IsEmpty<DynamicObject>(dyObjs))
			{
				return ids;
			}
			foreach (DynamicObject dyObj in dyObjs)
			{
				string id = DynamicObjectReaderExtend.GetDynamicObjectId(dyObj);
				ids.Add(id);
			}
			return ids;
		}

		/// <summary>
		/// Builds the same ids as GetDynamicObjectStringIds, but each is boxed as an object in an
		/// array, and empty input gives a zero-length array.
		/// </summary>
		public virtual object[] GetDynamicObjectIdArray(IEnumerable<DynamicObject> dyObjs)
		{
			List<object> ids = new List<object>();
			if (ListUtils.IsEmpty<DynamicObject>(dyObjs))
			{
				return new object[0];
			}
			foreach (DynamicObject dyObj in dyObjs)
			{
				string id = DynamicObjectReaderExtend.GetDynamicObjectId(dyObj);
				ids.Add(id);
			}
			return ids.ToArray();
		}
	}
}
