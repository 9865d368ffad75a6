/*
 * Appearance for bill-number fields: a text field appearance whose ElementType is set to
 * ELEMENTTYPE_BILLNOFIELD on construction and whose declared default is that same code.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using System.ComponentModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class BillNoFieldAppearance : TextFieldAppearance
    {
        #region 构造函数
        public BillNoFieldAppearance()
            : this("")
        {
        }
        public BillNoFieldAppearance(string key)
            : base(key)
        {
            // Uses the base setter, so the value is stored where base.ElementType keeps it.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BILLNOFIELD;
        }
        #endregion

        #region 属性

        /// <summary>
        /// 单据编号
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BILLNOFIELD)]
        public override int ElementType
        {
            // This override exists only to attach the DefaultValue attribute; reading and writing
            // still go to the base property.
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }
        #endregion
    }
}
