/*
 * Declares a mobile map control. Its element type is fixed to Map when it is built, and
 * CreateControl adds the client type "kdmap" and the IsFill flag to the base control JSON.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    [Serializable]
    public class MobileMapAppearance : ControlAppearance
    {
        #region Constructor
        public MobileMapAppearance() : this("") { }
        public MobileMapAppearance(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.Map;
            // IsFill starts at 0, which matches its DefaultValue. CreateControl always writes it,
            // whatever its value.
            IsFill = 0;
        }
        #endregion Constructor

        #region Attribute
        [DefaultValue((int)MobileMetaType.Map)]
        [SimpleProperty]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }


        [SimpleProperty]
        [DefaultValue(0)]
        public int IsFill { get; set; }
        #endregion Attribute

        #region 创建控件
        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();
            json.Put("xtype", "kdmap");
            // isFill is sent as the raw integer, not converted to a boolean.
            json.Put("isFill", IsFill);
            return json;
        }
        #endregion 创建控件
    }
}
