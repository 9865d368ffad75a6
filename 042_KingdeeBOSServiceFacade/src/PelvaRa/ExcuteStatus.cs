namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 轮询式异步调用的执行状态（QueryResultInfo.Status 的取值）
    /// </summary>
    public static class ExcuteStatus
    {
        /// <summary>
        /// 服务方法已执行完毕，结果或异常已可取
        /// </summary>
        public const int Finished = 2;
    }
}
