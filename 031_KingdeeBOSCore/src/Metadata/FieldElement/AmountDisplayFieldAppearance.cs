/*
 * Provides the on-screen binding for the upper-case amount field. It reads the amount from the
 * field's ControlField for the current row and replaces the bound value with the converted text.
 * The style comes first from the MultiLangUpperStyle entry whose LanguageId equals the user's
 * locale LCID, and otherwise from the field's single UpperStyle.
 */
using System;
using System.ComponentModel;
using System.Text;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 描    述：大写金额元素
    /// </summary>
    [Serializable]
    public class AmountDisplayFieldAppearance : FieldAppearance
    {
        #region 构造方法

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public AmountDisplayFieldAppearance()
            : this("")
        {
        }

        /// <summary>
        /// 有参构造函数
        /// </summary>
        /// <param name="key">立档key</param>
        public AmountDisplayFieldAppearance(string key)
            : base(key)
        {
            ElementType = 1020;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(1020)]
        [SimplePropertyAttribute()]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 大小写样式
        /// </summary>
        [SimplePropertyAttribute]
        public string UpperStyle
        {
            get;
            set;
        }

        #endregion

        #region 方法

        /// <summary>
        /// 获取绑定控件的值
        /// </summary>
        /// <param name="arg">ctrl, row, path</param>
        /// <returns>绑定值</returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            // Starts from the base binding, so the other keys stay as the base set them; only
            // FS_VALUE is overwritten below.
            JSONObject bindValue = base.GetBindValue(arg);

            string rawValue = null;

            if (this.Field.ControlField != null)
                rawValue = Convert.ToString(this.Field.ControlField.GetFieldValue(arg.RowData));

            // When no ControlField is configured, rawValue stays null and the bound value is the
            // number 0 instead of converted text.
            if (rawValue != null)
                bindValue[FS_VALUE] = this.GetDisplayValue(rawValue, arg.View);
            else
                bindValue[FS_VALUE] = 0;

            return bindValue;
        }

        /// <summary>
        /// 获取显示值
        /// </summary>
        /// <param name="value">原始值</param>
        /// <param name="view">窗体视图</param>
        /// <returns>显示值</returns>
        private string GetDisplayValue(string value, IDynamicFormView view)
        {
            // Field is taken to be an AmountDisplayField; both the per-language styles and the
            // fallback style are read from it.
            AmountDisplayField ufield = this.Field as AmountDisplayField;
            string localStyle = null;
            
            if (ListUtils.IsEmpty<MultiUpperStyle>(ufield.MultiLangUpperStyle) == false)
            {
                MultiUpperStyle multiUpperStyle = ufield.MultiLangUpperStyle.Find(p => p.LanguageId == view.Context.UserLocale.LCID);
                if (multiUpperStyle != null)
                    localStyle = multiUpperStyle.UpperStyle;
            }

            // A missing or empty per-language style falls back to the field-wide UpperStyle. For
            // example, a user whose LCID has no entry gets UpperStyle.
            if (StringUtils.IsEmpty(localStyle))
                localStyle = ufield.UpperStyle;

            // Hands the view's context, the chosen style and the amount text to
            // FieldAmountConverterHelper, whose result is the displayed string.
            return FieldAmountConverterHelper.Convert(view.Context, localStyle, value);
        }


        #endregion
    }
}
