/*
 * Stores the attachment settings of a conversion rule. Each SimpleProperty switch turns on header,
 * entry or sub-entry attachments, or deduplication. The element names its runtime policy by an
 * assembly-qualified type string and returns 8 as its order number.
 */
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    [Serializable]
    [DataEntityType]
    public class ConvertAttachmentPolicyElement : ConvertPolicyElement
	{
        /// <summary>
        /// 启用表头
        /// </summary>
        [SimpleProperty]
        public bool EnabledHeader { get; set; }
        /// <summary>
        /// 附件去重
        /// </summary>
        [SimpleProperty]
        public bool Deduplication { get; set; }
        /// <summary>
        /// 启用表体
        /// </summary>
        [SimpleProperty]
        public bool EnabledEntry { get; set; }
        /// <summary>
        /// 启用子表体
        /// </summary>
        [SimpleProperty]
        public bool EnabledSubEntry { get; set; }

        public ConvertAttachmentPolicyElement() : base()
        {
        }

        public ConvertAttachmentPolicyElement(string key) : base(key)
        {
        }

        public ConvertAttachmentPolicyElement(ConvertRuleElement rule) : base(rule)
		{
		}

        /// <summary>
        /// The string has the form "full type name,assembly name" and the compiler cannot check it,
        /// so renaming or moving that type breaks the link silently.
        /// </summary>
        public override string ConvertPolicyTypeName
        {
            get { return "Kingdee.BOS.App.Core.Convertible.ConvertAttachmentPolicy,Kingdee.BOS.App.Core"; }
        }

        /// <summary>
        /// A constant, so where this policy falls among others depends on the OrderNo values of the
        /// other ConvertPolicyElement subclasses.
        /// </summary>
        public override int OrderNo
        {
            get { return 8; }
        }
    }
}
