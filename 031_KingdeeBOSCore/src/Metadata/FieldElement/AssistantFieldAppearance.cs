/*
 * Builds the client JSON for the assistant-data field: the bosf7field editor, its filter-screen
 * variant, a three-column lookup grid, and the bound value as a name/number pair from the
 * referenced record. The Field property casts the base field to AssistantField. The filter editor
 * and bind-value paths go through that cast. For the filter editor, a header filter string is
 * added only when the lookup form is the assistant-data select form.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
	/// 辅助资料字段外观
	/// </summary>
	[Serializable]
	public class AssistantFieldAppearance : BaseDataFieldAppearance
	{
		#region 构造方法
		/// <summary>
		/// 构造方法
		/// </summary>
		public AssistantFieldAppearance() : this("")
		{
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		public AssistantFieldAppearance(string key) : base(key)
		{
            // Keeps the element type code in step with the DefaultValue(30) on ElementType.
            ElementType = 30;
        }
		#endregion

		#region 属性值

	    /// <summary>
	    /// 元素类型
	    /// </summary>
        [DefaultValue(30)]
        [SimpleProperty]
	    public override int ElementType
	    {
	        get
	        {
	            return base.ElementType;
	        }
	        set
	        {
	            base.ElementType = value;
	        }
	    }

        /// <summary>
		/// 标签字段
		/// </summary>
		public new AssistantField Field
		{
			get
			{
                // Direct cast: a base field of another non-null type throws InvalidCastException
                // when read.
                return (AssistantField)base.Field;
			}
			set
			{
				base.Field = value;
			}
		}

		/// <summary>
		/// 显示类型
		/// </summary>
		[SimpleProperty]
		[DefaultValue(0)]
		[Obsolete("该属性已废弃")]
		public int SelectStyle
		{
			get;
			set;
		}
	    #endregion

        #region 方法
        /// <summary>
		/// 获取控件xtype
		/// </summary>
        public override string GetEditorXType()
		{
			return "bosf7field";
		}

		/// <summary>
		/// 创建过滤编辑时控件属性
		/// </summary>
		public override JSONObject CreateFilterEditorControl()
		{
			// Starts from the normal editor JSON and marks it as text input. It then adds the
			// lookup grid and the filter-screen lookup keys written by
			// BuildIDEFilterEditorControl.
			JSONObject ctlRet = base.CreateEditorControl();

			// 设置组件类型
			ctlRet.Put("xtype", "bosf7field");
			// 标识为是否需要显示编码名称组合超链接
			ctlRet.Put("IsLableHyperlink", LableHyperlink);
            ctlRet.Put("istext", true);
            BuildLookupConfig(ctlRet);
            BuildIDEFilterEditorControl(ctlRet);//配置过滤界面的辅助资料分类参数
			return ctlRet;
		}

		/// <summary>
		/// 创建字段外观控件属性
		/// </summary>
		public override JSONObject CreateEditorControl()
		{
			// Editor JSON is the base control plus the F7 xtype, the hyperlink flag and the lookup
			// grid.
			JSONObject ctlRet = base.CreateEditorControl();

			// 设置组件类型
			ctlRet.Put("xtype", "bosf7field");
			// 标识为是否需要显示编码名称组合超链接
			ctlRet.Put("IsLableHyperlink", LableHyperlink);

			#region 通过基础资料查找窗口配置进行查找
			BuildLookupConfig(ctlRet);
			#endregion

			ctlRet.Put("IsLableHyperlink", LableHyperlink);
			return ctlRet;
		}

		/// <summary>
		/// 构建基础控件查找配置
		/// </summary>
		protected override void BuildLookupConfig(JSONObject ctlRet)
		{
			// The lookup popup is not editable and sized 600 by 500. Its columns are FNumber (150
			// wide), FName (300) and FDescription (200), in column order 0 to 2, with headers from
			// the shared resource captions.
			JSONObject lookupObject = new JSONObject();
			ctlRet.Put("lookup", lookupObject);
			lookupObject.Put("editable", false);
			JSONArray columns = new JSONArray();
			lookupObject.Put("columns", columns);
			lookupObject.Put("width", 600);
			lookupObject.Put("height", 500);

            JSONObject tempJSINfo = new JSONObject();
            tempJSINfo.Put("dataIndex", "FNumber");
            tempJSINfo.Put("header", ResCacheManager.NUMBER);
            tempJSINfo.Put("colIndex", 0);
            tempJSINfo.Put("width", 150);
            columns.Add(tempJSINfo);

            tempJSINfo = new JSONObject();
            tempJSINfo.Put("dataIndex", "FName");
            tempJSINfo.Put("colIndex", 1);
            tempJSINfo.Put("header", ResCacheManager.NAME);
            tempJSINfo.Put("width", 300);
            columns.Add(tempJSINfo);

            tempJSINfo = new JSONObject();
            tempJSINfo.Put("dataIndex", "FDescription");
            tempJSINfo.Put("colIndex", 2);
            tempJSINfo.Put("header", ResCacheManager.REMARKS);
            tempJSINfo.Put("width", 200);
            columns.Add(tempJSINfo);
        }

        private void BuildIDEFilterEditorControl(JSONObject ctlRet)
        {
            // Stays empty, so HFilter is sent as an empty string unless the lookup form is the
            // assistant-data select form.
            string Filter = string.Empty;
            // Each lookup key falls back to an empty string when its source is missing, so the
            // client always receives all four keys.
            ctlRet.Put("LookUpObjectFormID", (this.Field.LookUpObject == null ? "" : this.Field.LookUpObject.FormId));
            ctlRet.Put("SrcDisplayFieldName", (this.Field.SrcDisplayFieldName == null ? "" : this.Field.GetRefPropertyNameByKey(this.Field.SrcDisplayFieldName)));
            ctlRet.Put("NumberPropertyName", (this.Field.NumberProperty == null ? "" : this.Field.NumberProperty.PropertyName));
            ctlRet.Put("NamePropertyName", (this.Field.NameProperty == null ? "" : this.Field.NameProperty.PropertyName));
            if (this.Field.LookUpObject != null)
            {
                if (this.Field.LookUpObject.FormId == "BOS_ASSISTANTDATA_SELECT") //辅助资料分类
                {
                    // Filters by the field's lookup object id, with single quotes doubled so an id
                    // a'b becomes a''b inside the SQL literal. A null id becomes empty. Forbid
                    // status must differ from 'B' and document status must equal 'C'.
                    Filter = string.Format("FID = '{0}' AND FForbidStatus <>'{1}' and FDOCUMENTSTATUS='{2}'", (this.Field.LookUpObjectID ?? "").Replace("'", "''"), 'B'.ToString(), 'C'.ToString());
                }
            }
            ctlRet.Put("HFilter", Filter);
        }

		/// <summary>
		/// 绑定字段值进行呈现
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		public override JSONObject GetBindValue(ControlBindValueArgs arg)
		{
			_ = this.Field.Entity;

			return GetF7ControlValue(arg);
		}

        /// <summary>
		/// 基础资料/辅助控件呈现外观初始化
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		private JSONObject GetF7ControlValue(ControlBindValueArgs arg)
        {
            // Starts from the base bind value and replaces its value entry with a new object
            // holding only name and number.
            JSONObject ret = base.GetBindValue(arg);
            DynamicObject entityObj = this.Field.GetFieldValue(arg.RowData) as DynamicObject;
            JSONObject valueJson = new JSONObject();
            ret.Put(FS_VALUE, valueJson);
            // 填充对应的编码名称
            if (entityObj != null)
            {
                object objVal = string.Empty;
                // Name and number are read through the property names the field maps from the
                // lookup object's name and number field names. LocaleValue results are flattened
                // to their string form.
                objVal = entityObj[this.Field.GetRefPropertyNameByKey(this.Field.LookUpObject.NameFieldName)];
                if (objVal is LocaleValue)
                {
                    objVal = objVal.ToString();
                }
                valueJson[FS_NAME] = objVal;

                objVal = string.Empty;
                objVal = entityObj[this.Field.GetRefPropertyNameByKey(this.Field.LookUpObject.NumberFieldName)];
                if (objVal is LocaleValue)
                {
                    objVal = objVal.ToString();
                }
                valueJson[FS_NUMBER] = objVal;
            }
            else
            {
                // With no referenced record both entries are empty strings, so the client still
                // gets both keys.
                valueJson[FS_NAME] = "";
                valueJson[FS_NUMBER] = "";
            }

            return ret;
        }

        #endregion
    }
}
