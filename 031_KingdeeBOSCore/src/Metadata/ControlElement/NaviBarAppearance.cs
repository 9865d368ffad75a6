/*
 * Describes a navigation bar container, emitted as a borderless navibar widget whose page size
 * comes from PageRows.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class NaviBarAppearance : ContainerAppearance
    {
        public NaviBarAppearance()
            : this("")
        { }

        public NaviBarAppearance(string key)
            : base(key)
        {
            this.ElementType = 1037;
        }

        [SimpleProperty, DefaultValue(1037)]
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
        /// Number of rows per page, sent as pageSize. It is 0 by default and is sent unchanged,
        /// with no range check.
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int PageRows { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject ctrl = base.CreateControl();
            // Each key is written after the base container config is built, so these values are
            // the final ones.
            ctrl.Put("xtype", "navibar");
            ctrl.Put("border", false);
            ctrl.Put("pageSize", this.PageRows);
            return ctrl;
        }
    }
}
