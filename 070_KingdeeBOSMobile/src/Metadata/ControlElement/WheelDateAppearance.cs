/*
 * Declares a wheel date picker control. Beyond the base control, it only fixes its element type to
 * WheelDate and tags its JSON with the client type "kdwheeldate".
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    [Serializable]
    public class WheelDateAppearance : ControlAppearance
    {
        public WheelDateAppearance() : this("") { }
        public WheelDateAppearance(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.WheelDate;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.WheelDate)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        #region 创建控件
        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();
            // The base JSON is extended, not replaced, so every base key stays and only xtype is
            // set here.
            json.Put("xtype", "kdwheeldate");
            return json;
        }
        #endregion 创建控件
    }
}
