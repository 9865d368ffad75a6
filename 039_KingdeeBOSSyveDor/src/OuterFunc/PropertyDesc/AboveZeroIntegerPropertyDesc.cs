using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 大于0的整型参数描述
    /// </summary>
    public class AboveZeroIntegerPropertyDesc : IntegerPropertyDesc
    {
        /// <summary>
        /// 设置整型值要大于0
        /// </summary>
        public override void SetDataScope(IntegerField field)
        {
            // 设置整型值要大于0
            field.DataScope = "[1,max()]";
        }
    }
}
