/*
 * Describes an organisation chart panel, emitted as a borderless kdorgchart widget. The
 * constructor sets depth 4 and mode 1. CreateControl passes OrgChartXml, ShowDepth and ShowMode to
 * the client under keys of the same names.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class OrgChartPanelAppearance:PanelAppearance
    {
        public OrgChartPanelAppearance()
            : this("")
        { }

        public OrgChartPanelAppearance(string key)
            : base(key)
        {
            this.ElementType = 10010;
            this.ShowDepth = 4;
            this.ShowMode = 1;
        }

        [SimpleProperty, DefaultValue(10010)]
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
            var ctrl = base.CreateControl();
            ctrl.Put("xtype", "kdorgchart");
            ctrl.Put("border", false);
            // Neither constructor sets OrgChartXml, so it stays null until assigned. Depth and
            // mode are sent as plain integers with no range check.
            ctrl.Put("OrgChartXml", this.OrgChartXml);
            ctrl.Put("ShowDepth", this.ShowDepth);
            ctrl.Put("ShowMode", this.ShowMode);
            return ctrl;
        }

        /// <summary>
        /// The chart definition is passed through untouched; it is not parsed or validated here.
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public string OrgChartXml { get; set; }

        /// <summary>
        /// Default depth 4 and mode 1 are assigned by the constructor, matching these DefaultValue
        /// attributes.
        /// </summary>
        [SimpleProperty, DefaultValue(4)]
        public int ShowDepth { get; set; }

        [SimpleProperty, DefaultValue(1)]
        public int ShowMode { get; set; }
    }
}
