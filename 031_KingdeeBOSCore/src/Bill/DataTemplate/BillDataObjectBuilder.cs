/*
 * Fills a form model's data object from nested template data. The constructor makes sure the model
 * has a DataObject. BuildDynamicObject then starts at the first entity in the business info, and
 * FillEntityData writes that level's field values. For each child entity whose key appears among
 * those values, it deserializes the value as a list of child templates and recurses once per child
 * row. Values are routed by field kind: multi-language text is parsed from JSON, bill status is
 * written only when the field has a default, base data is set by ID, and everything else goes
 * through SetValue.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Bill.DataTemplate
{
	public class BillDataObjectBuilder
	{
		private IDynamicFormModel model;

		private BusinessInfo businessInfo;

		private Dictionary<string, List<Entity>> dctSubEntitys;

		public BillDataObjectBuilder(IDynamicFormModel model, BusinessInfo businessInfo)
		{
			this.model = model;
			this.businessInfo = businessInfo;
			if (this.model.DataObject == null)
			{
				this.model.DataObject = new DynamicObject(businessInfo.GetDynamicObjectType());
			}
		}

		public DynamicObject BuildDynamicObject(TemplateData templateData)
		{
			if (templateData == null)
			{
				return null;
			}
			// The parent-to-child entity map is rebuilt on every call and is read throughout the
			// recursion.
			dctSubEntitys = DataTemplateHelper.FindSubEntitys(businessInfo);
			Entity entity = businessInfo.Entrys[0];
			FillEntityData(entity, templateData);
			return model.DataObject;
		}

		private void FillEntityData(Entity entity, TemplateData templateData, int rowIndex = 0)
		{
			FillMyFieldValue(templateData, rowIndex);
			if (!dctSubEntitys.ContainsKey(entity.Key))
			{
				return;
			}
			List<Entity> list = dctSubEntitys[entity.Key];
			foreach (Entity item in list)
			{
				if (!templateData.FieldValues.ContainsKey(item.Key))
				{
					continue;
				}
				// A child entity's value holds its serialized child collection as text, and a null
				// or empty collection skips that entity.
				string text = Convert.ToString(templateData.FieldValues[item.Key]);
				TemplateDataCollection templateDataCollection = KDObjectConverter.DeserializeObject<TemplateDataCollection>(text);
				if (ListUtils.IsEmpty(templateDataCollection))
				{
					continue;
				}
				int num = 0;
				foreach (TemplateData childTemplateData in templateDataCollection)
				{
					// For entry entities, the row at the child's position is deleted and recreated
					// so the template fills a fresh row: the third child template (num 2) replaces
					// row 2. Other entity kinds reuse row num as it is.
					if (item is EntryEntity)
					{
						model.DeleteEntryRow(item.Key, num);
						model.CreateNewEntryRow(item, num);
					}
					FillEntityData(item, childTemplateData, num);
					num++;
				}
			}
		}

		private void FillMyFieldValue(TemplateData tempData, int rowIndex = 0)
		{
			foreach (KeyValuePair<string, object> fieldValue in tempData.FieldValues)
			{
				// Keys that match no field are skipped.
				Field field = businessInfo.GetField(fieldValue.Key);
				if (field != null)
				{
					if (field is MultiLangTextField)
					{
						SetMulLangTextField(fieldValue, rowIndex);
					}
					else if (field is BillStatusField)
					{
						SetBillStatusField(rowIndex, fieldValue, field);
					}
					else if (field is BaseDataField)
					{
						model.SetItemValueByID(field.Key, fieldValue.Value, rowIndex);
					}
					else
					{
						model.SetValue(field.Key, fieldValue.Value, rowIndex);
					}
				}
			}
		}

		private void SetMulLangTextField(KeyValuePair<string, object> dctFieldValue)
		{
			SetMulLangTextField(dctFieldValue, 0);
		}

		private void SetMulLangTextField(KeyValuePair<string, object> dctFieldValue, int rowIndex)
		{
			// The value is a JSON array of Key/Value objects, where Key is converted to an integer
			// locale ID and Value to text. For example, {Key:1033, Value:"Name"} stores "Name"
			// under locale 1033. A null parse leaves the field unchanged.
			JSONArray jSONArray = JSONArray.Parse(Convert.ToString(dctFieldValue.Value));
			if (jSONArray != null)
			{
				LocaleValue localeValue = new LocaleValue();
				foreach (Dictionary<string, object> item in jSONArray)
				{
					int lCID = Convert.ToInt32(item["Key"]);
					string value = Convert.ToString(item["Value"]);
					localeValue[lCID] = value;
				}
				// The value is set on the given row of the field's entity.
				model.SetValue(dctFieldValue.Key, localeValue, rowIndex);
			}
		}

		private void SetBillStatusField(int rowIndex, KeyValuePair<string, object> dctFieldValue, Field field)
		{
			BillStatusField billStatusField = field as BillStatusField;
			// A bill status field with no default value is never written from the template.
			if (billStatusField.DefValue != null)
			{
				model.SetValue(field.Key, dctFieldValue.Value, rowIndex);
			}
		}
	}
}
