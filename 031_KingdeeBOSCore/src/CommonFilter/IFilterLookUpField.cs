/*
 * Couples a filter entry with a lookup-field definition and a source field name; both are
 * read-write, so they can be replaced after construction.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.CommonFilter
{
    public interface IFilterLookUpField
    {
        /// <summary>
        /// 基础资料建模
        /// </summary>
        Kingdee.BOS.Core.Metadata.FieldElement.ILookUpField LookUpField { get; set; }
        /// <summary>
        /// 前缀字段
        /// </summary>
        string SrcFieldName { get; set; }
    }
}
