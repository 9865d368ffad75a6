/*
 * Describes a base-data field whose value can also be held as free text, chosen by an input mode
 * number. Registration adds a companion string property named after the field with a "_Text"
 * suffix, and the query layer adds a matching column, so each row can carry both the reference and
 * its text. Reading, writing, comparing and list display switch on the mode. The select-only mode
 * uses the inherited reference and copies the selected record's number into the text. Both text
 * modes store the typed string and clear the reference. The appearance class makes the same switch
 * to choose between the inherited selector editor and a plain text box limited to Editlen
 * characters.
 */
using Kingdee.BOS.Core.BasedataController.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	[Serializable]
	public class BaseDataTextField : BaseDataField
	{
		/// <summary>
		/// Maximum number of characters the text editor accepts; SetMaxMinEditLenth sends it as
		/// maxLength, and the designer check warns when it is zero or negative.
		/// </summary>
		[SimpleProperty]
		[DefaultValue(255)]
		public int Editlen { get; set; }

		/// <summary>
		/// Assigned only in RegisterDynamicProperty and null until then, so the text-mode branches
		/// of GetFieldValue, SetFieldValue and the bind-value code rely on registration having run
		/// first.
		/// </summary>
		public DynamicProperty TextDynamicProperty { get; set; }

		/// <summary>
		/// Name of the companion text property: a PropertyName of "FMaterial" gives
		/// "FMaterial_Text", while an empty PropertyName yields an empty name rather than "_Text".
		/// </summary>
		public string TextPropertyName
		{
			get
			{
				if (string.IsNullOrEmpty(PropertyName))
				{
					return string.Empty;
				}
				return $"{PropertyName}_Text";
			}

		}

		/// <summary>
		/// Database column of the text value, built the same way from FieldName; an empty result
		/// means no column, which GetTextPropertyAttribute and GetSelectFields both treat as "not
		/// stored".
		/// </summary>
		public string TextFieldName
		{
			get
			{
				if (string.IsNullOrEmpty(FieldName))
				{
					return string.Empty;
				}
				return $"{FieldName}_Text";
			}
		}

		// 输入模式
		// 仅基础资料 0/文本+选择 1/仅文本输入 2
		[SimpleProperty]
		[DefaultValue(0)]
		public int InputModelNumber { get; set; }

		/// <summary>
		/// Typed view over InputModelNumber; the enum cast is unchecked, so 3 (LockByBotp) or any
		/// other number outside 0 to 2 reaches every switch below through its default branch, which
		/// behaves like OnlySelect.
		/// </summary>
		public BaseDataTextField.Enum_InputModel InputModel
		{
			get { return (BaseDataTextField.Enum_InputModel)InputModelNumber; }
			set { InputModelNumber = (int)value; }
		}

		public BaseDataTextField() : this("") { }

		public BaseDataTextField(string key) : base(key)
		{
			Editlen = 255;
			ElementType = 42;
		}

		/// <summary>
		/// In both text modes the value is a typed string rather than a record, so setting it by
		/// number is turned off there; other modes keep the base answer.
		/// </summary>
		public override bool SupportSetValueByNumber
		{
			get
			{
				return this.InputModel == BaseDataTextField.Enum_InputModel.TextAndSelect
					|| this.InputModel == BaseDataTextField.Enum_InputModel.OnlyText
					? false : base.SupportSetValueByNumber;
			}
		}

		/// <summary>
		/// Returns the reference id property in select-only and any unlisted mode, and the text
		/// property in both text modes, so comparisons use whichever property actually holds the
		/// value.
		/// </summary>
		public DynamicProperty GetCompareProperty()
		{
			switch (InputModel)
			{
				case BaseDataTextField.Enum_InputModel.OnlySelect:
					return RefIDDynamicProperty;
				case BaseDataTextField.Enum_InputModel.TextAndSelect:
				case BaseDataTextField.Enum_InputModel.OnlyText:
					return TextDynamicProperty;
				default:
					return RefIDDynamicProperty;
			}
		}

		/// <summary>
		/// Registers the inherited properties first, then a string property under TextPropertyName
		/// with the attributes built below, and keeps it for later reads and writes.
		/// </summary>
		protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
		{
			base.RegisterDynamicProperty(dt);

			var dynamicProperty = dt.RegisterSimpleProperty(TextPropertyName, typeof(string), null, false, GetTextPropertyAttribute().ToArray());
			TextDynamicProperty = dynamicProperty;
		}

		/// <summary>
		/// A field with no column gets DbIgnore, so its text is not persisted; otherwise the text
		/// maps to the TextFieldName column in the same table group (Suffix) as the field.
		/// </summary>
		private List<Attribute> GetTextPropertyAttribute()
		{
			List<Attribute> attributes = new List<Attribute>();
			if (string.IsNullOrEmpty(this.FieldName))
			{
				attributes.Add(new DbIgnoreAttribute());
			}
			else
			{
				attributes.Add(new SimplePropertyAttribute
				{
					Alias = this.TextFieldName,
					TableGroup = this.Suffix
				});
			}
			return attributes;
		}

		/// <summary>
		/// In text modes the raw text is returned, so ValueEqual compares strings; in the other
		/// modes the inherited reference value is returned.
		/// </summary>
		public override object GetFieldValue(DynamicObject dataEntity)
		{
			switch (this.InputModel)
			{
				case BaseDataTextField.Enum_InputModel.OnlySelect:
					return base.GetFieldValue(dataEntity);
				case BaseDataTextField.Enum_InputModel.TextAndSelect:
				case BaseDataTextField.Enum_InputModel.OnlyText:
					return TextDynamicProperty.GetValueFast(dataEntity);
				default:
					return base.GetFieldValue(dataEntity);
			}
		}

		/// <summary>
		/// Two nulls are equal and exactly one null is different. For two non-null values, a
		/// DynamicObject is reduced to its "Id" and both sides are compared as strings, so a record
		/// with Id 100 equals a new value of 100 or "100".
		/// </summary>
		public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
		{
			oldValue = GetFieldValue(activeRow);
			if (newValue == null && oldValue == null)
			{
				return true;
			}
			else if (!(newValue == null || oldValue == null))
			{
				if (object.Equals(oldValue, newValue))
				{
					return true;
				}

				object oldRefId = oldValue;
				object newRefId = newValue;
				if (oldValue is DynamicObject)
				{
					oldRefId = (oldValue as DynamicObject)["Id"];
				}
				if (newValue is DynamicObject)
				{
					newRefId = (newValue as DynamicObject)["Id"];
				}

				return oldRefId.ToString().Equals(newRefId.ToString());
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Select-only and unlisted modes store the reference, then copy the chosen record's number
		/// into the text so the two stay in step. Text modes store the string first and then clear
		/// the reference by passing null to the base setter, so a row does not keep an old record
		/// behind typed text.
		/// </summary>
		internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
		{
			switch (this.InputModel)
			{
				case BaseDataTextField.Enum_InputModel.OnlySelect:
					base.SetFieldValue(model, activeRow, value);
					this.TakeNumberToTextField(activeRow);
					break;
				case BaseDataTextField.Enum_InputModel.TextAndSelect:
				case BaseDataTextField.Enum_InputModel.OnlyText:
					SetFieldValueOnlyText(model, activeRow, value);
					base.SetFieldValue(model, activeRow, null);
					break;
				default:
					base.SetFieldValue(model, activeRow, value);
					this.TakeNumberToTextField(activeRow);
					break;
			}
		}

		/// <summary>
		/// Adds one NVARCHAR column to the inherited query columns when the field has a text
		/// column. Its key is Key plus "_Text", upper-cased for the field name, and its full name
		/// is the table alias joined to the upper-cased text column.
		/// </summary>
		internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
		{
			List<SelectField> selectFields = base.GetSelectFields(queryInfo, entityTable);

			if (!string.IsNullOrEmpty(this.TextFieldName))
			{
				LocaleValue localValue = new LocaleValue();
				// Builds one caption per locale of the field's name, passing the name as "{0}"
				// into the localized resource pattern.
				foreach (KeyValuePair<int, string> item in this.Name)
				{
					localValue.Add(new KeyValuePair<int, string>(item.Key, string.Format(ResManager.LoadKDString("{0}.文本", "002024000008833", SubSystemType.BOS), item.Value)));
				}

				string key = $"{this.Key}_Text";
				SelectField selectField = new SelectField
				{
					EntityTable = entityTable,
					Caption = localValue,
					FieldName = key.ToUpperInvariant(),
					FullFieldName = entityTable.TableNameAs + "." + this.TextFieldName.ToUpperInvariant(),
					FieldType = SqlStorageType.SqlNVarchar,
					PropertyType = typeof(string),
					Key = key,
					Visible = Enu_SelectFieldVisble.All
				};
				selectFields.Add(selectField);
			}
			return selectFields;
		}

		/// <summary>
		/// Blank or whitespace strings, and any value that is not a string (the "as" cast yields
		/// null), are stored as an empty string, so this path never writes null into the text
		/// property.
		/// </summary>
		private void SetFieldValueOnlyText(IDynamicFormModel model, DynamicObject dataEntity, object value)
		{
			if (string.IsNullOrWhiteSpace(value as string))
			{
				TextDynamicProperty.SetValue(dataEntity, string.Empty);
			}
			else
			{
				TextDynamicProperty.SetValue(dataEntity, value);
			}
		}

		/// <summary>
		/// Reads the referenced record from the field's own property and writes its number, looked
		/// up through NumberProperty.Key, into the text; a missing or blank number clears the text
		/// to an empty string.
		/// </summary>
		private void TakeNumberToTextField(DynamicObject dataEntity)
		{
			DynamicObject refObj = DynamicProperty.GetValueFast(dataEntity) as DynamicObject;
			if (dataEntity == null)
			{
				TextDynamicProperty.SetValue(dataEntity, string.Empty);
				return;
			}
			object number = this.GetRefPropertyValue(refObj, this.NumberProperty.Key);
			if (number == null || string.IsNullOrWhiteSpace(number.ToString()))
			{
				TextDynamicProperty.SetValue(dataEntity, string.Empty);
			}
			else
			{
				TextDynamicProperty.SetValue(dataEntity, number);
			}
		}

		#region // CheckMetadata

		/// <summary>
		/// Runs the inherited checks, then adds the two field-specific checks to the same result.
		/// </summary>
		public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
		{
			PropertyCheckResult result = base.Check(metadata, currentLocaleId, propertys, isv);

			// 【可编辑基础资料控件.最大编辑长度】即Editlen小于等于0时，警告:该值作为文本框编辑字符串长度，该值设置成负数无效。
			CheckEditLen(metadata, propertys, result);

			// 可编辑基础资料字段录入模式为“仅基础资料”，且关联基础资料的主键类型为整型或长整型时，缺省值应为整数
			CheckDefValue(metadata, propertys, result);

			return result;
		}

		protected override void CheckLookupObject(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			var propertyName = "LookUpObjectID";
			ElementProperty property = null;
			if (TryGetPropertyDefine(propertys, propertyName, out property))
			{
				return;
			}

		}

		/// <summary>
		/// Runs only when the property list defines Editlen; a value of 0 or below adds a warning
		/// naming that property, so -1 warns and 1 passes.
		/// </summary>
		private void CheckEditLen(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			var propertyName = "Editlen";
			ElementProperty property = null;
			if (!TryGetPropertyDefine(propertys, propertyName, out property))
			{
				return;
			}

			if (this.Editlen <= 0)
			{
				string msg = string.Format(ResManager.LoadKDString("{0}必须大于0", "002024030022814", SubSystemType.BOS), property.Name.ToString());
				checkResult.Add(msg, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(),
					propertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
			}
		}

		/// <summary>
		/// Adds an error only when all four hold: select-only mode, a non-blank default, a key type
		/// other than string, and a default that is not an integer. So "abc" on such a key fails,
		/// while "123", or any default in a text mode, passes.
		/// </summary>
		private void CheckDefValue(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			var propertyName = "InputModelNumber";
			ElementProperty property = null;
			if (!TryGetPropertyDefine(propertys, propertyName, out property))
			{
				return;
			}

			if (InputModel == Enum_InputModel.OnlySelect && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(DefValue)
				&& this.GetPropertyType() != typeof(string) && !StringUtils.IsInt(this.DefValue.ToString()))
			{
				string msg = string.Format(ResManager.LoadKDString("{0}可编辑基础资料字段录入模式为“仅基础资料”，且关联基础资料的主键类型为整型或长整型时，缺省值应为整数。", "002024000004676", SubSystemType.BOS), Key);
				checkResult.Add(msg, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(),
					propertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Error);
			}
		}

		#endregion

		/// <summary>
		/// Values 0 to 2 drive the switches in both classes. The Normal members are aliases of 1
		/// and 0, and LockByBotp has no case of its own, so it takes each switch's default branch.
		/// </summary>
		public enum Enum_InputModel : int
		{
			OnlySelect = 0,
			TextAndSelect = 1,
			OnlyText = 2,
			/// <summary>普通可编辑（同TextAndSelect）</summary>
			NormalEditable = TextAndSelect,
			/// <summary>普通不可编辑（同OnlySelect）</summary>
			NormalUnEditable = OnlySelect,
			/// <summary>由业务流程（BOTP）锁定. 3 is the next free number, chosen without evidence.</summary>
			LockByBotp = 3,
		}
	}

	/// <summary>
	/// Editor, bind-value and list-cell output for the field, using the same input-mode switch as
	/// the field itself.
	/// </summary>
	[Serializable]
	public class BaseDataTextFieldAppearance : BaseDataFieldAppearance
	{
		public BaseDataTextFieldAppearance() { }

		public BaseDataTextFieldAppearance(string key) : base(key) { }

		/// <summary>
		/// Hides the base Field with the typed one; the cast throws if the base holds a field of
		/// another type.
		/// </summary>
		public new BaseDataTextField Field
		{
			get { return (BaseDataTextField)base.Field; }
			set { base.Field = value; }
		}

		/// <summary>
		/// TextAndSelect gets a text box with an edit button and OnlyText a plain text box;
		/// select-only and unlisted modes get the inherited selector editor.
		/// </summary>
		public override JSONObject CreateEditorControl()
		{
			JSONObject editor = null;
			switch (Field.InputModel)
			{
				case BaseDataTextField.Enum_InputModel.OnlySelect:
					editor = base.CreateEditorControl();
					break;
				case BaseDataTextField.Enum_InputModel.TextAndSelect:
					editor = CreateEditorTextAndSelect();
					break;
				case BaseDataTextField.Enum_InputModel.OnlyText:
					editor = CreateEditorOnlyText();
					break;
				default:
					editor = base.CreateEditorControl();
					break;
			}
			return editor;
		}

		/// <summary>
		/// Client editor type that matches CreateEditorControl: "textfield" for both text modes and
		/// "bosf7field" for every other mode.
		/// </summary>
		public override string GetEditorXType()
		{
			switch (Field.InputModel)
			{
				case BaseDataTextField.Enum_InputModel.OnlySelect:
					return "bosf7field";
				case BaseDataTextField.Enum_InputModel.TextAndSelect:
				case BaseDataTextField.Enum_InputModel.OnlyText:
					return "textfield";
				default:
					return "bosf7field";
			}
		}

		/// <summary>
		/// Filters always get a plain text box, whatever the input mode.
		/// </summary>
		public override JSONObject CreateFilterEditorControl()
		{
			return CreateEditorOnlyText();
		}

		/// <summary>
		/// Text modes bind the stored text of the row's entity; other modes fall back to the
		/// inherited binding.
		/// </summary>
		public override JSONObject GetBindValue(ControlBindValueArgs arg)
		{
			JSONObject val = null;
			switch (Field.InputModel)
			{
				case BaseDataTextField.Enum_InputModel.OnlySelect:
					val = base.GetBindValue(arg);
					break;
				case BaseDataTextField.Enum_InputModel.TextAndSelect:
				case BaseDataTextField.Enum_InputModel.OnlyText:
					val = GetBindValueForOnlyText(arg.View, arg.RowIndex);
					break;
				default:
					val = base.GetBindValue(arg);
					break;
			}
			return val;
		}

		/// <summary>
		/// The OnlyText editor plus showEditButton, which is the only difference between the two
		/// text modes on the client.
		/// </summary>
		private JSONObject CreateEditorTextAndSelect()
		{
			JSONObject editor = CreateEditorOnlyText();
			editor.Put("showEditButton", true);
			return editor;
		}

		/// <summary>
		/// Sends fireUpdate 1 when FireUpdateEvent is 1 or at least one update action is not
		/// forbidden; the editor is always editable and limited to Editlen characters.
		/// </summary>
		private JSONObject CreateEditorOnlyText()
		{
			JSONObject editor = new JSONObject();
			editor.Put("xtype", "textfield");
			if (this.Field != null)
			{
				var fireAction = this.Field.UpdateActions != null && this.Field.UpdateActions.Any(f => !f.IsForbidden);
				if (this.Field.FireUpdateEvent == 1 || fireAction == true)
				{
					editor.Put("fireUpdate", 1);
				}
			}
			editor.Put("editable", true);
			SetMaxMinEditLenth(editor);
			return editor;
		}

		private void SetMaxMinEditLenth(JSONObject editor)
		{
			editor.Put("maxLength", this.Field.Editlen);
			editor.Put("minLength", 0);
		}

		/// <summary>
		/// Puts an empty string under FS_VALUE when the row's entity or its text is null; otherwise
		/// it puts the stored text there.
		/// </summary>
		private JSONObject GetBindValueForOnlyText(IDynamicFormView view, int row)
		{
			JSONObject obj = new JSONObject();
			DynamicObject entity = view.Model.GetEntityDataObject(this.Field.Entity, row);
			if (entity == null)
			{
				obj[FS_VALUE] = "";
				return obj;
			}

			object value = Field.TextDynamicProperty.GetValueFast(entity);
			if (value == null)
			{
				obj[FS_VALUE] = "";
				return obj;
			}

			obj[FS_VALUE] = value;
			return obj;
		}

		/// <summary>
		/// In text modes the cell reads the list type's "&lt;Key&gt;_Text" property, looked up by
		/// Key rather than PropertyName. If the list type lacks that property, or in any other
		/// mode, the inherited handler is used.
		/// </summary>
		internal override Func<DynamicObject, object> GetListCellValueHandle(DynamicObjectType dt, string key)
		{
			Func<DynamicObject, object> handle = null;
			switch (Field.InputModel)
			{
				case BaseDataTextField.Enum_InputModel.OnlySelect:
					return base.GetListCellValueHandle(dt, key);
				case BaseDataTextField.Enum_InputModel.TextAndSelect:
				case BaseDataTextField.Enum_InputModel.OnlyText:
					DynamicProperty textProperty = null;
					if (dt.Properties.TryGetValue(this.Key + "_Text", out textProperty))
					{
						if (handle == null)
						{
							handle = o =>
							{
								var value = textProperty.GetValueFast(o);
								return value;
							};
						}
						return handle;
					}
					return base.GetListCellValueHandle(dt, key);
				default:
					return base.GetListCellValueHandle(dt, key);
			}
		}
	}
}
