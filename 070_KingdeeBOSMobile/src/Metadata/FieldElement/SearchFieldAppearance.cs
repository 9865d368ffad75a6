/*
 * Builds the client control for the mobile search box, with element type 1225 to match
 * SearchField. It sets the kdsearchfield xtype and, when EmptyText holds text, adds it as the
 * placeholder shown in an empty box.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 移动搜索框字段
    /// </summary>
    [Serializable]
    public class SearchFieldAppearance : FieldAppearance
    {

        public SearchFieldAppearance() : this(string.Empty) { }

        public SearchFieldAppearance(string key) : base(key)
        {
            this.ElementType = 1225;
        }

        [SimpleProperty]
        [DefaultValue(1225)]
        public override Int32 ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 空值文本提示
        /// </summary>
        [SimpleProperty]
        public LocaleValue EmptyText { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject res = base.CreateControl();
            res.Put("xtype", "kdsearchfield");
            // An unset or blank EmptyText adds no placeholder key, so the client keeps its own
            // default rather than showing an empty hint.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(EmptyText))
            {
                // The LocaleValue is turned into plain text through ToString before it is sent.
                res.Put(KeyConst.EMPTYTIP, EmptyText.ToString());
            }

            return res;
        }

    }
}
