/*
 * Declares the standard wheel selector control. Beyond the base control, it only fixes its element
 * type to WheelSelecteor and tags its JSON with the client type "kdwheelselector".
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 标准滚轮选择器
    /// </summary>
    [Serializable]
    public class WheelSelectorAppearance : ControlAppearance
    {
        public WheelSelectorAppearance() : this("") { }
        public WheelSelectorAppearance(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.WheelSelecteor;
        }
        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.WheelSelecteor)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        #region 创建控件
        public override JSONObject CreateControl()
        {
            // The base JSON is extended, not replaced, so every base key stays and only xtype is
            // set here.
            JSONObject json = base.CreateControl();
            json.Put("xtype", "kdwheelselector");
            return json;
        }
        #endregion 创建控件
    }
}
