/*
 * Builds the client-side JSON for a text input. CreateEditorControl picks a plain or password box,
 * adds optional keys only when they differ from their defaults, and copies maxLength and minLength
 * from the field's data scopes. GetBindValue decides per row between a raw, empty or masked value
 * and applies the password stars last. List cells for password fields always show stars, and
 * GetFormatListCellValueHandle wraps FormatListCellValue in a callback bound to the view.
 */
using Kingdee.BOS.Core.DynamicForm;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Cvp.Mk;


namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 输入框值模型
	/// </summary>
	[Serializable]
	public class TextFieldAppearance : FieldAppearance
	{
        public TextFieldAppearance() : this("")
        { }
		/// <summary>
		/// 构造函数
		/// </summary>
		public TextFieldAppearance(string key) : base(key)
		{
			// Sets the text-field element type and turns speech input off. The other display
			// options start at their type defaults, such as 0 for IsPassword.
			this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TEXTFIELD;
		    this.SpeechInput = false;
		}

		/// <summary>
		/// 元素类型
		/// </summary>
		[SimpleProperty]
		[DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TEXTFIELD)]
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
        /// 是否为密码
        /// </summary>
		[SimpleProperty]
		public int IsPassword
		{
			get;
			set;
		}

		/// <summary>
		/// 输入框的空白提示
		/// </summary>
		[SimpleProperty]
		public LocaleValue EmptyText
		{
			get;
			set;
		}

        /// <summary>
        /// 字段名浮动提示显示或隐藏默认方式
        /// 默认false
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool ShowTooltip
        {
            get;
            set;
        }

        /// <summary>
        /// 编辑框样式类型
        /// 包括默认（无样式）和下划线
        /// 0->默认；1->下划线
        /// </summary>
        [SimpleProperty]
        public int CursorStyle
        {
            get;
            set;
        }

        /// <summary>
        /// 输入类型（文本、备注）
        /// 0->文本；1->备注
        /// </summary>
        [SimpleProperty]
        public int InputType
        {
            get;
            set;
        }
        /// <summary>
        /// 是否语音录入
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool SpeechInput
	    {
	        get;
	        set;
	    }
		/// <summary>
		///  生成编辑器控件
		/// </summary>
		public override JSONObject CreateEditorControl()
		{
			var control = base.CreateEditorControl();

            // Any nonzero IsPassword selects the password box. The star substitution in
            // GetBindValue and FormatListCellValue checks for exactly 1.
            if (this.IsPassword == 0)
			{
				control.Put("xtype", "textfield");
			}
			else
			{
				control.Put("xtype", "passwordbox");
			}
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace((this.EmptyText)))
			{
				control.Put(KeyConst.EMPTYTIP, this.EmptyText.ToString());
			}

            // These keys are written only for non-default settings, so a missing key stands for
            // the default.
            if (this.ShowTooltip)
            {
                control.Put("isShowToolip", this.ShowTooltip);
            }
            if (this.CursorStyle != 0)
            {
                control.Put("cursorStyle", this.CursorStyle);
            }
            if (this.InputType != 0)
            {
                control.Put("inputType", this.InputType);
            }
            if (this.SpeechInput)
            {
                control.Put("speechInput", this.SpeechInput);
            }

            // The length keys are added last, from the field's scope methods.
            SetMaxMinEditLenth(control);
			return control;
		}

		/// <summary>
		/// 得到控件类型
		/// </summary>
		public override string GetEditorXType()
		{
			if (this.IsPassword == 0)
			{
				return "textfield";
			}

			return "passwordbox";
		}

		public override JSONObject CreateFilterEditorControl()
		{
			JSONObject filterControl = base.CreateFilterEditorControl();
			// The filter editor always has its edit button hidden.
			filterControl["showEditButton"] = false;

			return filterControl;
		}

		public override string GetCompareType()
		{
			return "1";
		}

	    private void SetMaxMinEditLenth(JSONObject control)
        {
            if (this.Field != null)
            {
                // Each bound is sent only when the scope text parses as an integer. For a
                // TextField with Editlen 50 and no inherited scope, this yields maxLength 50 and
                // minLength 0. A null Field adds neither key.
                var maxScope = this.Field.GetMaxDataScope();
                {
                    int num = 0;
                    if (int.TryParse(maxScope, out num))
                    {
                        control.Put("maxLength", num);
                    }
                }
                var minScope = this.Field.GetMinDataScope();
                {
                    int num = 0;
                    if (int.TryParse(minScope, out num))
                    {
                        control.Put("minLength", num);
                    }
                }
            }
        }

        /// <summary>
        /// 获取绑定数据
        /// </summary>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject jsonObject = base.GetBindValue(arg);

            object fieldValue = this.Field.GetFieldValue(arg.RowData);
            // 初始化是否需要脱敏
            var isNeedMkInit = !arg.ShowMskData && GetIsNeedMk(fieldValue);

	        // 判断是否已经初始化需要初始化脱敏信息
            if (isNeedMkInit)
            {
                // The masked text is sent empty at first. FS_MKMODEL is read-only when
                // IsSameMkType("1") holds and edit-only otherwise.
                jsonObject[FS_ISMK] = true;
                // 初始化脱敏数据，避免数据量较大，先传输空进行缓存
                jsonObject[FS_MKVAL] = "";

                // 控制脱敏展示类型
                var mkScheme = this.Field.CvpMkScheme;
                // 普通类型下，强制在非脱敏视图下直接打开，，共享内存脱敏规则
                jsonObject[FS_MKMODEL] = IsSameMkType("1") ? (int)ControlMkModeEnum.Readonly : (int)ControlMkModeEnum.Editonly;
            }

            // 返回脱敏数据，仅脱敏状态下可配置
            if (arg.ShowMskData && !arg.IgnoreMsking && IsSameMkType("1"))
            {
                // When masked data is shown, masking is not ignored and IsSameMkType("1") holds,
                // the value is blanked so no plain text is sent.
                jsonObject[FS_VALUE] = "";
            }
            else
            {
                // 为空
                if (fieldValue == null)
                {
                    // Null values, blank strings and blank LocaleValues all become an empty
                    // string.
                    jsonObject[FS_VALUE] = "";
                }
                else
                {
                    // 判断是否空值
                    if (fieldValue is string && ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValue))
                    {
                        jsonObject[FS_VALUE] = "";
                    }
                    else if (fieldValue is LocaleValue && ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValue.ToString()))
                    {
                        jsonObject[FS_VALUE] = "";
                    }
                    // 如果需要脱敏
                    else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValue) && this.Field is TextField && isNeedMkInit != false)
                    {
                        // This branch needs isNeedMkInit, which already implies the caller is not
                        // showing masked data. A LocaleValue is turned into its string before the
                        // view computes the masked form.
                        object mskData = null;
                        if (fieldValue is LocaleValue)
                        {
                            var lValue = (LocaleValue)fieldValue;
                            mskData = arg.View.GetMkValue(lValue.ToString(), this.Field.Key, CvpMkShowType.IsMkForm);
                        }
                        else
                        {

                            mskData = arg.View.GetMkValue(fieldValue, this.Field.Key, CvpMkShowType.IsMkForm);
                        }
                        // 如果不是是基础资料显示Number的话，需要设值value为空值；避免出现，控件脱敏注册脱敏替换后value仍然脱敏信息；
                        // 导致再次获取value信息导致数据错误
                        if (!(this.Field.Entity is HeadEntity) && !(this.Field.Entity is SubHeadEntity))
                        {
                            // Outside head and sub-head entities the plain value is cleared, so
                            // only FS_MKVAL carries data. On head entities FS_VALUE is not touched
                            // in this branch.
                            jsonObject[FS_VALUE] = "";
                        }
                        jsonObject[FS_MKVAL] = mskData;
                    }
                    else
                    {
                        // Any other value, string or not, is sent unchanged.
                        jsonObject[FS_VALUE] = fieldValue;
                    }
                }

            }
            // 脱敏模式传参，传入为脱敏状态
            if (arg.ShowMskData)
            {
                // This overwrite never meets the earlier FS_MKMODEL assignment, which runs only
                // when ShowMskData is false.
                jsonObject[FS_MKMODEL] = 1;
            }

            // 密码框满足特定条件下，给与密码框字段特殊显示
            if (this.IsPassword == 1 && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValue))
            {
                // Applied last, so the stars override masked or blanked values. A blank value is
                // left as it is.
                jsonObject[FS_VALUE] = "********";
            }

            return jsonObject;
        }

        /// <summary>
        /// list格式化
        /// </summary>
        /// <param name="value">指定的列值</param>
        /// <param name="view">指定的页面</param>
        /// <param name="dr">当前的行对象数据引用</param>
        /// <returns>格式化后的结果</returns>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            if (this.IsPassword == 1)
            {
                // Every cell of a password field shows stars, including empty ones. GetBindValue,
                // by contrast, stars only non-blank values.
                return "********";
            }
            return base.FormatListCellValue(value, view, dr);
        }

        /// <summary>
        /// 获取格式化处理函数
        /// </summary>
        /// <param name="lh">List列头描述</param>
        /// <param name="listRow">List行描述</param>
        /// <param name="view">当前页面</param>
        /// <returns>一个回调，已经为每个具体对象打包了需要调用的具体上下文内容</returns>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            return (IDataRow dr, object value) =>
            {
                // The callback captures the view and calls the virtual FormatListCellValue for
                // each row, so subclass overrides apply.
                return FormatListCellValue(value, view, dr);
            };
        }
    }
}
