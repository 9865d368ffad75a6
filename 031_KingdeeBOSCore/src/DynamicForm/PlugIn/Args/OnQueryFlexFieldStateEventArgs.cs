/*
 * Lets a handler decide how one flex sub-field of a related flex group field is shown for a given
 * row. The constructor fixes the field, row, flex key, field name and the flex business and layout
 * info, all read-only afterwards. The values a handler may change start with Visible and Enabled
 * true, LabelWidth 0 and DefaultFocus false. A handler that changes nothing therefore leaves the
 * sub-field visible and enabled.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args {
    public class OnQueryFlexFieldStateEventArgs {
        public OnQueryFlexFieldStateEventArgs(RelatedFlexGroupField field, int row, string flexFieldKey, string fieldName, BusinessInfo info, LayoutInfo layout) {
            this.Field = field;
            this.Row = row;
            this.FlexFieldKey = flexFieldKey;
            this.FieldName = fieldName;
            this.FlexBusinessInfo = info;
            this.FlexLayoutInfo = layout;
            this.Visible = true;
            this.Enabled = true;
        }
        public RelatedFlexGroupField Field {
            get;
            private set;
        }
        public int Row {
            get;
            private set;
        }
        public string FlexFieldKey {
            get;
            private set;
        }
        public string FieldName {
            get;
            private set;
        }
        public BusinessInfo FlexBusinessInfo {
            get;
            private set;
        }
        public LayoutInfo FlexLayoutInfo {
            get;
            private set;
        }
        public bool Visible {
            get;
            set;
        }
        public bool Enabled {
            get;
            set;
        }
        public int LabelWidth {
            get;
            set;
        }
        public bool DefaultFocus {
            get;
            set;
        }
    }
}
