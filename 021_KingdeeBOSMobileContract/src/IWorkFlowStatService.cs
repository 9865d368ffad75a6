namespace Kingdee.BOS.Mobile.Contract
{
    using global::Kingdee.BOS.Mobile.Stat;
    using global::Kingdee.BOS.Orm.DataEntity;

    /// <summary>
    /// 代办统计服务接口
    /// </summary>
    public interface IWorkFlowStatService
    {
        /// <summary>
        /// 获取总体审批状态统计情况
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="timeType">统计时间类型</param>
        /// <returns>审批状态统计情况</returns>
        WorkFlowStat GetWorkFlowStat(Context ctx, StatTimeType timeType);

        /// <summary>
        /// 获取审批耗时最多的流程
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="timeType">统计时间类型</param>
        /// <param name="count">取的数目</param>
        /// <returns>流程列表</returns>
        DynamicObjectCollection GetMaxCostProcs(Context ctx, StatTimeType timeType, int count);

        /// <summary>
        /// 根据客户端和统计时间类型来获取审批人耗时
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="timeType">统计时间类型</param>
        /// <param name="clientType">客户端类型</param>
        /// <param name="count">取的数目</param>
        /// <returns>审批人列表</returns>
        DynamicObjectCollection GetMaxCostUsers(Context ctx, StatTimeType timeType, StatClientType clientType, int count);
    }
}
