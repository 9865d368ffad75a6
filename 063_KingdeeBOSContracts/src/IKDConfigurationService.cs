namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// KDConfiguration服务接口
    /// </summary>
    public interface IKDConfigurationService
    {
        /// <summary>
        /// 获取文件上传名单
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        string GetUploadWhiteList(Context ctx);

        /// <summary>
        /// 判断是否启用辅助属性批控
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        bool GetIsEnableBatchControlFlex(Context ctx);

        /// <summary>
        /// 获取移动端是否可做地图坐标点拾取
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        bool GetIsEnableMapOnMobile(Context ctx);
    }
}
