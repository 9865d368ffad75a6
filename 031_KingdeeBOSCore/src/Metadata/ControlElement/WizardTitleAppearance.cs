/*
 * Describes the title panel of a wizard form: a panel appearance whose client object uses the
 * wizard-title xtype and never draws a border.
 */
using System;
using Kingdee.BOS.JSON;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class WizardTitleAppearance : PanelAppearance
    {
        public WizardTitleAppearance() : this("") { }

        /// <summary>
        /// 通过指定的Key创建面板外观的实例
        /// </summary>
        /// <param name="key"></param>
        public WizardTitleAppearance(string key) : base(key)
        {
            this.ElementType = 1039;
            // Clears the background image on every new instance, including those built by the
            // parameterless constructor.
            this.BackGroundImage = "";
        }

        /// <summary>
        /// 在开发系统中的类型id
        /// </summary>
        [DefaultValue(1039)]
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


        public override JSONObject CreateControl()
        {
            JSONObject jsonObject = base.CreateControl();
            // Both values are put after the base panel's object is built, so they are the last
            // written for these keys.
            jsonObject.Put("xtype", "kdwizardtitle");
            jsonObject.Put("border", false);
            return jsonObject;
        }


    }
}
