/*
 * Two interfaces that each expose one settable bool flag, which implementers store and callers
 * read or assign.
 */
namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// 继承元素属性接口
    /// </summary>
    public interface IInheritProperty
    {
        bool IsInheritElement { get; set; }
    }

    /// <summary>
    /// 标准产品元素属性接口
    /// </summary>
    public interface IKingdeeProperty
    {
        bool IsKingdeeElement { get; set; }
    }
}
