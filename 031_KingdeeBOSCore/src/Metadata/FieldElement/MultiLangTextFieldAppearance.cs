/*
 * Describes how a multi-language text field is drawn and bound. When the bound MultiLangTextField
 * has IsMultiInput set, the control gets the kdlangtextarea editor, an optional row limit and a
 * minimum height; otherwise it gets kdlangtextfield. Filter editors use the base's plain text
 * editor. GetBindValue sends an empty string in place of values that are null or must be masked.
 */
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    using System;
    using System.Data;
    using System.ComponentModel;
    using Kingdee.BOS;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Core.DynamicForm;

    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.Const;
    using Kingdee.BOS.Core.DependencyRules;

    [Serializable]
    public class MultiLangTextFieldAppearance : TextFieldAppearance
    {

        public MultiLangTextFieldAppearance()
            : this("")
        {
        }

        public MultiLangTextFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = 36;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(36)]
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
        /// 多文本框显示的最大行数
        /// </summary>
        [SimpleProperty]
        public int MaxDisplayRow
        {
            get;
            set;
        }

        /// <summary>
        /// 获取控件所需属性集（数据绑定、高度、宽度、是否隐藏）
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            JSONObject ctlRet = base.CreateControl();
            MultiLangTextField m = this.Field as MultiLangTextField;
            // Only a multi-line field shorter than 46 is raised, and only the current culture's
            // height entry is set. For example, 30 becomes 46 while 60 is left alone, and the
            // height written to the control is read back from that property.
            if (m != null && m.IsMultiInput && (int)this.Height < 46)
            {
                // 默认高度调整为2行
                this.Height[System.Globalization.CultureInfo.CurrentCulture.LCID] = "46";
                ctlRet.Put("height", (int)this.Height);
            }

            return ctlRet;
        }

        /// <summary>
        /// 获取控件类型
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            MultiLangTextField m = this.Field as MultiLangTextField;

            JSONObject ctlRet = base.CreateEditorControl();
            if (m != null && m.IsMultiInput)
            {
                ctlRet.Put("xtype", "kdlangtextarea");
                // Zero or a negative value sends no row limit.
                if (this.MaxDisplayRow > 0)
                {
                    ctlRet.Put("maxDisplayRow", this.MaxDisplayRow);
                }
            }
            else
            {
                ctlRet.Put("xtype", "kdlangtextfield");
            }

            // fireUpdate is set for both editor types.
            ctlRet.Put("fireUpdate", 1);
            return ctlRet;
        }

        public override string GetEditorXType()
        {
            MultiLangTextField m = this.Field as MultiLangTextField;//多行输入
            if (m != null && m.IsMultiInput)
            {
                return "kdlangtextarea";
            }
            else
            {
                return "kdlangtextfield";
            }
        }

        public override JSONObject CreateFilterEditorControl()
        {
            // Returns the base editor, not this class's, so filter conditions do not use the
            // multi-language editors.
            return base.CreateEditorControl();
        }

        /// <summary>
        /// 获取控件绑定的属性
        /// </summary>
        /// <returns></returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject ctlRet = base.GetBindValue(arg);
            object value = Field.GetFieldValue(arg.RowData);

            // Because && binds tighter than ||, the value is blanked in three cases. It is blanked
            // when it is null, or when masked data is not shown and the field needs masking on
            // forms. It is also blanked when masked data is shown, masking is not ignored and the
            // mask type matches "1".
            if (value == null || !arg.ShowMskData && this.Field.IsNeedMk(Core.Cvp.Mk.CvpMkShowType.IsMkForm)
                || arg.ShowMskData && !arg.IgnoreMsking && this.IsSameMkType("1"))
            {
                ctlRet[FS_VALUE] = "";
            }
            else
            {
                ctlRet[FS_VALUE] = value;
            }

            return ctlRet;
        }

    }
}
