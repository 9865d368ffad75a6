namespace Kingdee.BOS.Core.DynamicForm.DiffCompare
{
    /// <summary>
    /// 一个属性的差异项：简单属性的新旧值，或集合属性的行差异
    /// </summary>
    public interface IChangeItem
    {
    }
}
