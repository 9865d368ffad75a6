/*
 * Grid appearance element for this base data field kind; it sets its element type to 16 in the
 * constructor and otherwise keeps the base behaviour. Its overrides call straight through to the
 * base and add only serialization and default-value attributes, with defaults of 16 for
 * ElementType and true for AllowAutoList.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using System;
using Kingdee.BOS.JSON;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 辅助资料类型字段-表格设置
    /// </summary>
    [Serializable]
    public class ItemClassAppearance : BaseDataFieldAppearance
    {
        public ItemClassAppearance() : this("") { }
        public ItemClassAppearance(string key) : base(key)
        {
            this.ElementType = 16;
        }
        [DefaultValue(16)]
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

        /// <summary>
        /// The default of true applies to serialization only; the stored value still lives in the
        /// base.
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty()]
        public override bool AllowAutoList
        {
            get
            {
                return base.AllowAutoList;
            }
            set
            {
                base.AllowAutoList = value;
            }
        }
        public override JSONObject CreateFilterEditorControl()
        {
            // The filter editor is the base one, returned unchanged.
            var o = base.CreateFilterEditorControl();
            return o;
        }
    }
}
