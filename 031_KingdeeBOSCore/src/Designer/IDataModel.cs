namespace Kingdee.BOS.Core.Designer
{
    /// <summary>
    /// 设计器中可数据绑定的模型（IElementAdapter 的基接口，标记用）
    /// </summary>
    public interface IDataModel
    {
    }
}
