/*
 * Appearance for post fields that keeps the base-data editor behaviour, turns ShowEditButton on by
 * default, and builds the quick-filter control from the editor control with the edit button forced
 * on.
 */
using System;
using System.ComponentModel;

using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// Kingdee.BOS.Core.Metadata.FieldElement.PostFieldAppearance
    /// 岗位类型字段外观
    /// </summary>
    /// <remarks>岗位类型字段外观</remarks>
    [Serializable]
    public class PostFieldAppearance : BaseDataFieldAppearance
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PostFieldAppearance() : this("") {}

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">字段标识</param>
        public PostFieldAppearance(string key) : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_POSTFIELD;
            ShowEditButton = true;
        }

        /// <summary>
        /// 岗位类型字段外观元素
        /// </summary>
        [SimplePropertyAttribute]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_POSTFIELD)]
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

        public override JSONObject CreateFilterEditorControl()
        {
            // Uses the full editor definition rather than the base filter control, so the filter
            // carries the editor's lookup config and cache flags but not "istext" or the IDE
            // filter keys.
            JSONObject ctlRet = CreateEditorControl();
            // An existing key is overwritten and a missing one is added, so the filter control
            // always shows the button.
            if (ctlRet.ContainsKey("showEditButton"))
            {
                ctlRet["showEditButton"] = true;
            }
            else
            {
                ctlRet.Put("showEditButton", true);
            }
            return ctlRet;
        }
    }
}
