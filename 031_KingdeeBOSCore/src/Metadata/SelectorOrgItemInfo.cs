/*
 * Describes a referenced item that selects the organization of a base data or bill field, and
 * carries the related bill org field name and the use org id.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 注意：基础资料、单据等的组织字段
    /// 不是[组织]这种内置对象
    /// </summary>
    public class SelectorOrgItemInfo : SelectorRefItemInfo
    {
        public SelectorOrgItemInfo(string key) : base(key)
        {
        }

        public SelectorOrgItemInfo() : base()
        {
        }

        //关联单据组织Id的字段名
        public string BillOrgFieldName { get; set; }

        /// <summary>
        /// 作用组织
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 得到选择项的关键名(包含关联与引用关系)
        /// </summary>
        public override string GetSelectFieldKey()
        {
            // Example: Key A and RefPropertyKey B give A.B.Org.
            return string.Format("{0}.{1}.Org", Key, RefPropertyKey);
        }
    }
}
