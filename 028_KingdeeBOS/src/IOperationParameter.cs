namespace Kingdee.BOS
{
    /// <summary>
    /// 操作的执行参数（随OperateOption传递给操作服务）
    /// </summary>
    public interface IOperationParameter
    {
    }
}
