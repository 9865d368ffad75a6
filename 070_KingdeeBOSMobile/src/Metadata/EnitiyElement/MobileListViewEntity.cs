/*
 * Entry entity for the mobile list that differs from its base only by element type 1066, set by
 * the keyed constructor that the empty one reaches with an empty key and mirrored in ElementType's
 * DefaultValue.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.EnitiyElement
{
    /// <summary>
    /// 移动端FList元素
    /// </summary>
    [Serializable]
    public class MobileListViewEntity : EntryEntity
    {
        public MobileListViewEntity() : this("")
        {
        }

        public MobileListViewEntity(String key) : base(key)
        {
            this.ElementType = 1066;
        }

        [SimpleProperty]
        [DefaultValue(1066)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }
    }
}
