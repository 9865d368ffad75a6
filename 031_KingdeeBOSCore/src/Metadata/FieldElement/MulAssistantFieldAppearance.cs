/*
 * Shows a multi-select lookup editor for a multi-value assistant field and binds its value as
 * joined names and numbers. GetBindValue reads the child collection from the field. It builds one
 * object holding every referenced record's name and number, each followed by a semicolon.
 */
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;


namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	[Serializable]
	public class MulAssistantFieldAppearance : AssistantFieldAppearance
	{
		public MulAssistantFieldAppearance()
			: this(Constants.EmptyString)
		{

		}

		public MulAssistantFieldAppearance(string key)
			: base(key)
		{
			// Turns off F8 UI caching for this editor, matching the [DefaultValue(false)] on the
			// property.
			this.F8EnableUICache = false;
		}

		[SimpleProperty]
		[DefaultValue(false)]
		public override bool F8EnableUICache
		{
			get;
			set;
		}
		/// <summary>
		/// 控件初始化数据
		/// </summary>
		public override JSONObject CreateEditorControl()
		{
			JSONObject editor = base.CreateEditorControl();
			// isMulti marks the inherited editor as multi-select.
			editor.Put("isMulti", true);
			return editor;
		}

		protected override void BindBaseController(ControlBindValueArgs arg, JSONObject bindObject, object valueObject)
		{
			//需要达到“选择框与输入框一致”的效果，所以不能插入ID值赋值
		}

		public override JSONObject GetBindValue(ControlBindValueArgs arg)
		{
			JSONObject value = GetF7ControlValue(arg);
			return value;
		}

		private JSONObject GetF7ControlValue(ControlBindValueArgs arg)
		{
			JSONObject value = new JSONObject();
			DynamicObjectCollection collection = (DynamicObjectCollection)this.Field.GetFieldValue(arg.RowData);

			JSONObject fieldValue = new JSONObject();
			value.Put(FS_VALUE, fieldValue);
			string sNumber = "";
			string sName = "";
			string propertyName = this.Field.PropertyName;
			// Children whose referenced record is missing are skipped; e.g. records named A and B
			// give the name "A;B;", and an empty collection gives empty name and number strings.
			if (collection != null && collection.Count > 0)
			{
				foreach (DynamicObject dyv in collection)
				{
					DynamicObject obj = dyv[propertyName] as DynamicObject;
					if (obj != null)
					{
						sName = sName + ObjectUtils.GetString(obj[this.Field.LookUpObject.NameFieldName]) + ";";//名称
						sNumber = sNumber + ObjectUtils.GetString(obj[this.Field.LookUpObject.NumberFieldName]) + ";";//代码
					}

				}
			}
			fieldValue.Put(FS_NAME, sName);
			fieldValue.Put(FS_NUMBER, sNumber);
			return value;
		}
	}
}
