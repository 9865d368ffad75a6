/*
 * Shows a radio-group field on forms as a borderless panel with absolute layout, placed at the
 * appearance's position and size, while CreateMobileControl returns the combo control built by the
 * base class.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.ComponentModel;
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 单选按钮组字段特征
    /// </summary>
    [Serializable]
    public class RadioGroupFieldAppearance : ComboFieldAppearance
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RadioGroupFieldAppearance() : this("")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">关键字</param>
        public RadioGroupFieldAppearance(string key) : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_OPTIONGROUP;
            this.Tabindex = DfVisible;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_OPTIONGROUP)]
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
        /// 创建表单状态下控件
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            JSONObject state = new JSONObject();

            // The id is upper-cased, and position and size are cast to int, dropping any fraction.
            state.Put("id", this.Key.ToUpperInvariant());
            state.Put("x", (int)this.Left);
            state.Put("y", (int)this.Top);
            state.Put("width", (int)this.Width);
            state.Put("height", (int)this.Height);
            state.Put("caption", this.Caption.ToString());
            state.Put("xtype", "panel");
            state.Put("layout", "absolute");
            state.Put("border", false);

            return state;
        }

        /// <summary>
        /// 创建表单状态下控件
        /// </summary>
        /// <returns></returns>
        public JSONObject CreateMobileControl()
        {
            // Returns the base combo control rather than the panel built by CreateControl above.
            return base.CreateControl();
        }
    }
}
