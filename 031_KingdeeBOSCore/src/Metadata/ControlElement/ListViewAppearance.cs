/*
 * Describes a list view control whose client widget kind depends on IsExpandList; everything else
 * comes from the base control config.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// ListView控件元素
    /// </summary>
    [Serializable]
    public class ListViewAppearance : ControlAppearance
    {
        public ListViewAppearance()
            : this("")
        {
        }

        public ListViewAppearance(string key) :
            base(key)
        {
            // VIS_DEFAULT is inherited, and it becomes the element type of every new instance.
            this.ElementType = VIS_DEFAULT;
        }

        [DefaultValue(1024), SimpleProperty]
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

        [SimpleProperty, DefaultValue(0)]
        public int IsExpandList { get; set; }

        public override JSONObject CreateControl()
        {
            var ctrl = base.CreateControl();
            // Only 0 selects the plain list; any other value, such as 1 or -1, selects the
            // expandable list.
            if (this.IsExpandList == 0)
            {
                ctrl.Put("xtype", "kdlistview");
            }
            else
            {
                ctrl.Put("xtype", "kdexpandablelistview");
            }
            return ctrl;
        }
    }
}
