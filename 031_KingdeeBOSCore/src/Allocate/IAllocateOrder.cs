/*
 * Contract for supplying primary keys in parent-before-child allocation order.
 */
namespace Kingdee.BOS.Core.Allocate
{
    /// <summary>
    /// 分配顺序：按父在前、子在后的次序给出主键
    /// </summary>
    public interface IAllocateOrder
    {
        object[] Order();
    }
}
