namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 部署信息
    /// </summary>
    public interface IDeployInfo
    {
    }

    /// <summary>
    /// 子功能的视图类型（与菜单明细功能的 Type 对应）
    /// </summary>
    public enum SubFuncViewType
    {
        FormView,
        ListView,
        SimpleReport,
        MoveReport,
        TreeReport,
        SQLReport,
        WNReport
    }
}
