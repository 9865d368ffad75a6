/*
 * Renders a radio field as a kdradio control. Buttons whose fields share a ControlFieldKey get
 * that key as their group name, and the field's EnumValue becomes the input value. When a form is
 * bound, a button is checked only if the control field's value in that row equals its EnumValue.
 * List cells show the localized Yes or No by the same comparison.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 按钮组件字段特征
    /// </summary>
    [Serializable]
    public class RadioFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// 默认的按钮组名称
        /// </summary>
        public const string DEFAULT_BUTTONGROUP_NAME = "1default";

        /// <summary>
        /// 构造函数
        /// </summary>
        public RadioFieldAppearance() : this("")
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public RadioFieldAppearance(string key) : base(key)
        {
            this.Style = (int)ControlStyle.RadioBox;
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_RADIOBUTTON;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_RADIOBUTTON)]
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
        /// 创建编辑态控件元数据，客户端动态生成用的
        /// </summary>
        /// <returns></returns>
        public override string GetEditorXType()
        {
            return "kdradio";
        }

        /// <summary>
        /// 创建编辑态控件元数据，客户端动态生成用的
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject info = base.CreateEditorControl();
            info.Put("xtype", "kdradio");
            info.Put("boxLabel", Caption.ToString());
            // A direct cast: a field of another type throws here, while a null field skips the
            // group and value entries.
            var radiofield = (RadioField)this.Field;
            if (radiofield != null)
            {
                var group = default(string);
                group = radiofield.ControlFieldKey;
                if (StringUtils.IsEmpty(group))
                {
                    group = DEFAULT_BUTTONGROUP_NAME;
                }

                info.Put(FS_NAME, group);
                info.Put("inputValue", radiofield.EnumValue);
            }

            return info;
        }

        /// <summary>
        /// 获取控件绑定时控件初始值
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            var state = base.GetBindValue(arg);
            object value = arg.View.Model.GetValue(this.Field.ControlFieldKey, arg.RowIndex);
            if (value != null)
            {
                // object.Equals needs a matching type: a string value "1" matches EnumValue "1",
                // but a numeric 1 does not.
                if (value.Equals(((RadioField)this.Field).EnumValue))
                {
                    state[FS_VALUE] = true;
                }
                else
                {
                    state[FS_VALUE] = false;
                }
            }
            else
            {
                state[FS_VALUE] = false;
            }
            return state;
        }

        /// <summary>
        /// 格式化列表单元格的值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="view"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            string formatValue = "";
            // Null and DBNull are compared as an empty string.
            if (value != null && !(value is DBNull))
            {
                formatValue = value.ToString();
            }
            if (formatValue == ((RadioField)this.Field).EnumValue)
            {
                return ResCacheManager.Yes;
            }
            else
            {
                return ResCacheManager.No;
            }
        }

        /// <summary>
        /// 获取格式化列表单元格值的处理方法
        /// </summary>
        /// <returns></returns>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            // The handler ignores lh and listRow and uses the captured view on every call.
            return (IDataRow dr, object value) =>
            {
                return this.FormatListCellValue(value, view, dr);
            };
        }
    }
}
