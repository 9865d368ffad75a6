/*
 * Describes the client editor for the multi-select base data field. It reuses the single-select
 * appearance, marks the editor control as multi-select, and turns F7 UI caching off by default.
 * Its display logic joins the selected base data rows into one text.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using System.ComponentModel;
using System.Text;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    using System;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Orm.DataEntity;

    /// <summary>
    /// 多选的基础资料字段外观定义
    /// </summary>
    [Serializable]
    public class MulBaseDataFieldAppearance : BaseDataFieldAppearance
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MulBaseDataFieldAppearance() : this("")
        { }

        /// <summary>
        /// 带字段键构造函数
        /// </summary>
        /// <param name="key">字段键</param>
        public MulBaseDataFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = 24;
            // Caching is off by default here, matching the DefaultValue(false) on F8EnableUICache
            // below.
            this.F8EnableUICache = false;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty, DefaultValue(24)]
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
        /// 对应的字段实体
        /// </summary>
        public MulBaseDataField Field
        {
            get
            {
                // This is an explicit cast, so reading the property throws InvalidCastException if
                // the base Field holds another field type.
                return (MulBaseDataField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }

        /// <summary>
        /// 是否启用F7列表和树形缓存策略
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public override bool F8EnableUICache { get; set; }

        /// <summary>
        /// 获取客户端UI控件的定义
        /// </summary>
        /// <returns></returns>
        override public JSONObject CreateEditorControl()
        {
            // The single-select editor definition is reused and only IsMultiSelect is added, so
            // the client control accepts several values.
            JSONObject controlObj = base.CreateEditorControl();

            // 多选下拉盒子控件

            controlObj.Put("IsMultiSelect", true);

            return controlObj;
        }

        /// <summary>
        /// 获取基础资料的显示文本
        /// </summary>
        /// <param name="basedataObject"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected override object GetDisplayString(object basedataObject, string propertyName)
        {
            // basedataObject is expected to be the field's child collection; any other type, null
            // or an empty collection gives an empty string.
            var bdColl = basedataObject as DynamicObjectCollection;
            if (bdColl == null || bdColl.Count == 0)
            {
                return string.Empty;
            }

            var result = new StringBuilder();
            foreach (var item in bdColl)
            {
                // Each child row's referenced object is read through the field's DynamicProperty;
                // rows without an object add neither text nor separator.
                var obj = this.Field.DynamicProperty.GetValueFast(item) as DynamicObject;
                if (obj != null)
                {
                    // A separator goes before each later object once text exists, even if that
                    // object's text is blank: names A, blank, C yield A;;C, while blank, A yields
                    // A.
                    if (!string.IsNullOrEmpty(result.ToString()))
                    {
                        result.Append(";");
                    }
                    var displayObj = obj[propertyName];
                    // Localized values are turned into text with ToString before the blank check.
                    if (displayObj is LocaleValue)
                    {
                        displayObj = displayObj.ToString();
                    }
                    string displayString = string.Empty;
                    if (displayObj != null)
                    {
                        displayString = displayObj.ToString();
                    }
                    if (!string.IsNullOrWhiteSpace(displayString))
                    {
                        result.Append(displayString);
                    }
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// 绑定基础资料控件值
        /// </summary>
        /// <param name="arg">控件绑定参数</param>
        /// <param name="bindObject">客户端界面控件对象定义</param>
        /// <param name="valueObject">基础资料对象</param>
        protected override void BindBaseController(ControlBindValueArgs arg, JSONObject bindObject, object valueObject)
        {
            
        }
    }
}
