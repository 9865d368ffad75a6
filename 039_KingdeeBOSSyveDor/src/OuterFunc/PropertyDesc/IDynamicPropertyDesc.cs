/*
 * Declares one read-write integer property that implementers must provide.
 */
namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 提供给动态报表特殊处理的特殊属性提供的接口
    /// </summary>
    public interface IDynamicPropertyDesc
    {
        int PropertyParamType { get; set; }

    }
}
