/*
 * Group field appearance that never offers the automatic list: the getter always returns false,
 * whatever the setter or either constructor stored.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement {
    [Serializable]
    public class GroupFieldAppearance : BaseDataFieldAppearance {
        public GroupFieldAppearance() {
        }

        /// <summary>
        /// The keyed constructor also stores false, though the getter ignores the stored value.
        /// </summary>
        public GroupFieldAppearance(string key) : base(key) {
            AllowAutoList = false;
        }

        [DefaultValue(false)]
        [SimpleProperty]
        public override bool AllowAutoList {
            get {
                return false;
            }
            set {
                base.AllowAutoList = value;
            }
        }
    }
}
