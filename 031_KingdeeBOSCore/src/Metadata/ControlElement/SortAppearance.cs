/*
 * Describes a sort panel that holds a list of fields. CreateControl emits a kdsp widget with
 * string-valued border flags and does not include FieldList in the client config.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class SortAppearance : ControlAppearance
    {
        public SortAppearance()
            : this("")
        {
        }

        public SortAppearance(string key) :
            base(key)
        {
            // The list starts empty rather than null, so callers can add fields without creating
            // it first.
            this.FieldList = new List<Field>();
        }

        [CollectionProperty]
        public List<Field> FieldList { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject ctrl = base.CreateControl();
            ctrl.Put("xtype", "kdsp");
            ctrl.Put("bodyBorder", "false");
            ctrl.Put("border", "false");
            ctrl.Put("hideBorders", "true");
            return ctrl;
        }
    }
}
