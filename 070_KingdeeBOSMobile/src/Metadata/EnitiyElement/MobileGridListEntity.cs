/*
 * Defines the entry entity behind the mobile grid list. It behaves as an ordinary EntryEntity,
 * except that its element type is fixed to MGridList at construction, with a matching DefaultValue
 * on the ElementType override.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.EnitiyElement
{
    [Serializable]
    public class MobileGridListEntity : EntryEntity
    {
        #region Constructors
        public MobileGridListEntity() : this("")
        {

        }

        public MobileGridListEntity(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.MGridList;
        }
        #endregion Constructors

        #region Attributes
        [DefaultValue((int)MobileMetaType.MGridList)]
        [SimpleProperty]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }
        #endregion Attributes
    }
}
