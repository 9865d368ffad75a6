/*
 * Describes a two-pane split container. CreateControl sends the split position, orientation, panel
 * visibility and collapse direction, then builds an items array of exactly two borderless kdlayout
 * panels whose ids come from the container key. Locking is disabled: Locked always reads 0 and
 * IsLocked always returns false.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class SplitContainerAppearance : ControlAppearance
    {
        public SplitContainerAppearance()
            : this("")
        { }

        public SplitContainerAppearance(string key) : base(key)
        {
            this.ElementType = 1026;
        }

        [SimpleProperty, DefaultValue(1026)]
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
            JSONObject ctrl = base.CreateControl();
            ctrl.Put("xtype", "kdsplitcontainer");
            ctrl.Put("splitposition", this.SplitPosition);
            ctrl.Put("orientstyle", this.SplitStyle);
            ctrl.Put("panelVisibility", this.PanelVisibility);
            ctrl.Put("collaspedDirection", this.CollaspedDirection);
            JSONArray items = new JSONArray();
            ctrl.Put("items", items);
            JSONObject panel1 = new JSONObject();
            panel1.Put("xtype", "panel");
            // For example, key "split1" gives the id "SPLIT1~PANEL1" here and "SPLIT1~PANEL2" for
            // the second panel.
            panel1.Put("id",this.Panel1Id.ToUpperInvariant());
            panel1.Put("border", false);
            panel1.Put("layout", "kdlayout");
            items.Add(panel1);
            JSONObject panel2 = new JSONObject();
            panel2.Put("xtype", "panel");
            panel2.Put("id", this.Panel2Id.ToUpperInvariant());
            panel2.Put("border", false);
            panel2.Put("layout", "kdlayout");
            items.Add(panel2);
            return ctrl;
        }

        /// <summary>
        /// This is worked out on each read as Key plus "~Panel1", so changing Key changes the pane
        /// id.
        /// </summary>
        public string Panel1Id
        {
            get
            {
                return this.Key + "~" + "Panel1";
            }
        }

        public string Panel2Id
        {
            get
            {
                return this.Key + "~" + "Panel2";
            }
        }

        /// <summary>
        /// These layout settings are sent as orientstyle, collaspedDirection, panelVisibility and
        /// splitposition, and their numeric codes pass through unchecked.
        /// </summary>
        [SimpleProperty]
        public int SplitStyle { get; set; }
        [SimpleProperty]
        public int CollaspedDirection { get; set; }
        [SimpleProperty]
        public int PanelVisibility { get; set; }
        [SimpleProperty]
        public int SplitPosition { get; set; }

        [SimpleProperty]
        public override int Locked
        {
            // Always reads 0, whatever was assigned; the setter still stores the value in the
            // base.
            get
            {
                return 0;
            }
            set
            {
                base.Locked = value;
            }
        }

        /// <summary>
        /// Returns false for every operation status, so the container never reports itself as
        /// locked.
        /// </summary>
        public override bool IsLocked(OperationStatus operationStatus)
        {
            return false;
        }
    }
}
