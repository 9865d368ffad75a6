/*
 * Describes a flex layout panel for mobile forms: layout settings stored as integer codes, divider
 * images for both axes, and three divider flag strings that record, one character per position,
 * whether a divider is shown at the beginning, middle and end. The get, set and is-set helpers
 * reach a flag string through reflection, using the property name in a designer ElementProperty,
 * so one code path serves all three strings. CreateControl then serializes the panel and leaves
 * out most settings that are zero or empty.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    [Serializable]
    public class FlexLayoutPanelAppearance : PanelAppearance
    {
        /// <summary>
        /// Don't show anything as a divider
        /// </summary>
        public const int DIV_NONE = 0;

        /// <summary>
        /// Show a divider at the beginning of the group
        /// </summary>
        public const int DIV_BEGINNING = 1;

        /// <summary>
        /// Show dividers between each item in the group
        /// </summary>
        public const int DIV_MIDDLE = 2;

        /// <summary>
        /// Show a divider at the end of the group
        /// </summary>
        public const int DIV_END = 4;
        
        public FlexLayoutPanelAppearance() : this("") { }
        public FlexLayoutPanelAppearance(string key)
            : base(key)
        {
            // These defaults match the DefaultValue attributes on the properties, and zero codes
            // mean CreateControl omits the matching JSON fields.
            this.ElementType = 1242;
            this.FlexDirection = 0;
            this.FlexWrap = 0;
            this.JustifyContent =0;
            this.AlignItems = 0;
            this.AlignContent = 0;
            // Divider images start empty, and empty ones are left out of the JSON.
            this.DividerDrawable = String.Empty;
            this.DividerDrawableHorizontal = String.Empty;
            this.DividerDrawableVertical = String.Empty;
            this.IsFill = 0;
        }
        /// <summary>
        /// 是否平铺子控件
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int IsFill { get; set; }

        /// <summary>
        /// 单形容器组件上下排列方向，默认为垂直布局
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int FlexDirection { get; set; }

        /// <summary>
        /// 换行控制，flex弹性布局默认单行展示，横向容器组件默认如此
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int FlexWrap { get; set; }

        /// <summary>
        /// 约束组件在主轴方向的排列方式
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int JustifyContent { get; set; }

        /// <summary>
        /// 约束组件在次轴方向的排列方式
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int AlignItems { get; set; }

        /// <summary>
        /// 单个轴单独约束组件在次轴方向的排列方式
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int AlignContent { get; set; }

        /// <summary>
        /// 水平、垂直方向分隔线符号
        /// </summary>
        [SimpleProperty]
        public string DividerDrawable { get; set; }

        /// <summary>
        /// 水平方向分隔线符号
        /// </summary>
        [SimpleProperty]
        public string DividerDrawableHorizontal { get; set; }

        /// <summary>
        /// 垂直方向分隔符
        /// </summary>
        [SimpleProperty]
        public string DividerDrawableVertical { get; set; }

        /// <summary>
        /// Backing field for ShowDivider; the getter turns a null back into an empty string, so
        /// callers can use ToString and Length on it.
        /// </summary>
        private string showDivider = "";
        /// <summary>
        /// 水平、垂直方向分隔线标记，从低到高 1 << 0 是开始 1 << 1 是 中间、 1 << 2是结尾
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string ShowDivider
        {
            get { return showDivider ?? (showDivider = ""); }
            set { showDivider = value; }
        }

        /// <summary>
        /// Horizontal-axis flag string, read and written by the same reflection helpers when the
        /// designer names ShowDividerHorizontal.
        /// </summary>
        private string showDividerHorizontal = "";
        /// <summary>
        /// 水平方向分隔线标记
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string ShowDividerHorizontal
        {
            get { return showDividerHorizontal ?? (showDividerHorizontal = ""); }
            set { showDividerHorizontal = value; }
        }

        /// <summary>
        /// Vertical-axis flag string, handled the same way as the horizontal one.
        /// </summary>
        private string showDividerVertical = "";
        /// <summary>
        /// 垂直方向分隔符标记
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string ShowDividerVertical
        {
            get { return showDividerVertical ?? (showDividerVertical = ""); }
            set { showDividerVertical = value; }
        }

        /// <summary>
        /// 样式 
        /// </summary>
        [SimpleProperty]
        public string CSSStyle { get; set; }

        /// <summary>
        /// 边框圆角半径
        /// </summary>
        [SimpleProperty]
        public string BorderRadius { get; set; }

        /// <summary>
        /// 获取分割符值
        /// </summary>
        /// <param name="position"></param>
        /// <param name="prop"></param>
        /// <returns></returns>
        public bool GetFlexDividerValue(BOSEnums.Enu_FlexDividerIndex position, ElementProperty prop)
        {
            // Reflection resolves the property named by the designer, so this works for
            // ShowDivider, ShowDividerHorizontal or ShowDividerVertical; an unknown name reports
            // false.
            var entProp = this.GetType().GetProperty(prop.PropertyName);
            if (entProp == null) return false;

            //获取表达式
            var config = entProp.GetValue(this, null).ToString();
            int index = (int)position;
            // An empty flag string means nothing has been chosen yet, and every position counts as
            // shown.
            if (StringUtils.IsEmpty(config)) return true;
            var indexs = config.ToCharArray();
            // Positions past the end of the string, or negative ones, also default to shown;
            // otherwise only a '1' counts. With "010", index 1 gives true, index 0 false and index
            // 5 true.
            return index >= indexs.Length || index < 0 || indexs[index] == '1';
        }

        /// <summary>
        /// 设置分割符值
        /// </summary>
        /// <param name="position"></param>
        /// <param name="value"></param>
        /// <param name="prop"></param>
        public void SetFlexDividerValue(BOSEnums.Enu_FlexDividerIndex position, bool value, ElementProperty prop)
        {
            // Returns without any change when the designer's property name does not resolve on
            // this type.
            var entProp = this.GetType().GetProperty(prop.PropertyName);
            if (entProp == null) return;

            //获取表达式
            var config = entProp.GetValue(this, null).ToString();
            var index = (int)position;
            // Missing positions are padded with '1', matching the default that GetFlexDividerValue
            // assumes, so setting one position leaves the earlier ones shown. Example: "" with
            // index 2 becomes "111" before the write.
            if (config.Length < index + 1)
            {
                for (var i = config.Length; i <= index; i++)
                    config += "1";
            }
            var indexs = config.ToCharArray();
            // Continuing the example, value false gives "110", which is written back through the
            // same reflected property.
            indexs[index] = value ? '1' : '0';
            //赋值
            entProp.SetValue(this, string.Join("", indexs), null);
        }

        /// <summary>
        /// 是否设置了值
        /// </summary>
        /// <param name="position"></param>
        /// <param name="prop"></param>
        /// <returns></returns>
        public bool IsSetFlexDividerValue(BOSEnums.Enu_FlexDividerIndex position, ElementProperty prop)
        {
            var entProp = this.GetType().GetProperty(prop.PropertyName);
            if (entProp == null) return false;

            //获取表达式
            var config = entProp.GetValue(this, null).ToString();
            var index = (int)position;

            // Unlike the getter, this treats an empty string as not set, even though the getter
            // reports every position of an empty string as shown.
            if (StringUtils.IsEmpty(config)) return false;
            var indexs = config.ToCharArray();
            // A position counts as set only when the string is long enough to hold it: "10" counts
            // indexes 0 and 1 as set and index 2 as not set.
            if (index < indexs.Length && index >= 0)
                return true;

            return false;
        }

        public override JSONObject CreateControl()
        {
            JSONObject jsonObj = base.CreateControl();
            jsonObj.Put("xtype", "kdflexlayoutpanel");
            // isFill is always written, whereas the five layout codes below are only written when
            // above zero.
            jsonObj.Put("isFill", this.IsFill);
            if (this.FlexDirection > 0)
            {
                jsonObj.Put("flexDirection", this.FlexDirection);
            }
            if (this.FlexWrap > 0)
            {
                jsonObj.Put("flexWrap", this.FlexWrap);
            }
            if (this.JustifyContent > 0)
            {
                jsonObj.Put("justifyContent", this.JustifyContent);
            }
            if (this.AlignItems > 0)
            {
                jsonObj.Put("alignItems", this.AlignItems);
            }
            if (this.AlignContent > 0)
            {
                jsonObj.Put("alignContent", this.AlignContent);
            }
            if (!string.IsNullOrEmpty(this.CSSStyle))
            {
                jsonObj.Put("cssStyle", this.CSSStyle);
            }
            if (!StringUtils.IsEmpty(this.DividerDrawable))
            {
                jsonObj.Put("dividerDrawable", this.DividerDrawable);
            }
            if (!StringUtils.IsEmpty(this.DividerDrawableHorizontal))
            {
                jsonObj.Put("dividerDrawableHorizontal", this.DividerDrawableHorizontal);
            }
            if (!StringUtils.IsEmpty(this.DividerDrawableVertical))
            {
                jsonObj.Put("dividerDrawableVertical", this.DividerDrawableVertical);
            }
            // The flag string is parsed as a base-ten integer, so "110" is sent as 110 and "011"
            // as 11; a string with any non-digit character makes Convert.ToInt32 throw a
            // FormatException.
            if (!StringUtils.IsEmpty(this.ShowDivider))
            {
                jsonObj.Put("showDivider", Convert.ToInt32(this.ShowDivider));
            }
            if (!StringUtils.IsEmpty(this.ShowDividerHorizontal))
            {
                jsonObj.Put("showDividerHorizontal", Convert.ToInt32(this.ShowDividerHorizontal));
            }
            if (!StringUtils.IsEmpty(this.ShowDividerVertical))
            {
                jsonObj.Put("showDividerVertical", Convert.ToInt32(this.ShowDividerVertical));
            }
            if (!StringUtils.IsEmpty(this.BorderRadius))
            {
                jsonObj.Put("borderRadius", this.BorderRadius);
            }
            return jsonObj;
        }
    }
}
