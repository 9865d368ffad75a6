namespace Kingdee.BOS.Core.CloudHealthCenter.ClearService
{
    /// <summary>
    /// A cleanup item. Validate, then Compute to estimate the size, then Run; Stop ends a run in
    /// progress.
    /// </summary>
    public interface IClearServiceItemPlugIn
    {
        /// <summary>
        /// 获取和设置清理分析服务项的信息
        /// </summary>
        ClearItemInfo ClearItemInfo { get; }
        /// <summary>
        /// 插件是否在运行
        /// </summary>
        bool IsRuning { get; }

        /// <summary>
        /// 设置服务的清理项
        /// </summary>
        /// <param name="clearItemInfo"></param>
        void SetClearItemInfo(ClearItemInfo clearItemInfo);

        /// <summary>
        /// 验证服务项是否可以执行
        /// </summary>
        /// <param name="clearContext"></param>
        /// <returns></returns>
        BOS.BusinessEntity.ResultInfo Validate(ClearContext clearContext);

        /// <summary>
        /// 预估服务清理文件的大小
        /// </summary>
        /// <param name="clearContext"></param>
        /// <returns></returns>
        ClearObjectSize Compute(ClearContext clearContext);

        /// <summary>
        /// 执行清理
        /// </summary>
        /// <param name="clearContext"></param>
        /// <returns></returns>
        ClearResult Run(ClearContext clearContext);

        /// <summary>
        /// 停止服务
        /// </summary>
        void Stop();
    }
}
