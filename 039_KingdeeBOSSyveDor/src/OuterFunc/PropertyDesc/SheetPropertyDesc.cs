/*
 * Marks the sheet combo as required input and changes nothing else about ComboxPropertyDesc.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 表页属性
    /// </summary>
    public class SheetPropertyDesc : ComboxPropertyDesc
    {
        public override bool IsMustInput
        {
            get
            {
                return true;
            }
        }
    }
}
