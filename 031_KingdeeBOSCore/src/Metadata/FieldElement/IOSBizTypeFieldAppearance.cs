/*
 * Describes the appearance side of the cross-organisation business type field. The keyed
 * constructor fixes ElementType to the same element type that IOSBizTypeField uses, and the Field
 * property narrows the base field to IOSBizTypeField.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using Kingdee.BOS.Orm.DataEntity;


using Kingdee.BOS.Core.Metadata.ElementMetadata;


namespace Kingdee.BOS.Core.Metadata.FieldElement
{    
    /// <summary>
    /// 跨组织业务类型字段外观描述
    /// </summary>
    [Serializable]
    public class IOSBizTypeFieldAppearance : BaseDataFieldAppearance
    {
        public IOSBizTypeFieldAppearance() : this("") { }

        public IOSBizTypeFieldAppearance(string key) : base(key) 
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_IOSBIZTYPEFIELD;
        }

        public new IOSBizTypeField Field
        {
            get
            {
                // This is an explicit cast: reading it throws InvalidCastException when the base
                // field is some other type, and returns null when the base field is null.
                return (IOSBizTypeField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }

        /// <summary>
        /// 控件类型
        /// </summary>
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_IOSBIZTYPEFIELD)]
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


    }    
}
