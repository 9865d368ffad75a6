/*
 * Describes the picture slideshow container. The constructor fixes its element type, and
 * CreateControl takes the base container's object and marks it as the client slideshow type, drawn
 * without a border.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 图片幻灯片控件，客户端动态表单上展现的控件
    /// </summary>
    [Serializable]
    public class PictureScrollAppearance : ContainerAppearance
    {
        
        /// <summary>
        /// 图片滚动容器控件构造方法
        /// </summary>
        public PictureScrollAppearance() : this("") { }

        /// <summary>
        /// 图片滚动容器控件构造方法
        /// </summary>
        /// <param name="key">图片滚动控件外观Id</param>
        public PictureScrollAppearance(string key) : base(key)
        {
            // Runs after the base constructor, so 1022 is the element type a new instance keeps.
            ElementType = 1022;
        }

        [SimpleProperty]
        [DefaultValue(1022)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 生成客户端动态绑定的控件
        /// </summary>
        /// <returns>动态绑定客户端的控件</returns>
        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();
            control.Put("xtype", "kdpicturescroll");
            // The border is sent as a boolean false, not as the string "false" that some other
            // controls here use.
            control.Put("border", false);
            return control;
        }
    }
}
