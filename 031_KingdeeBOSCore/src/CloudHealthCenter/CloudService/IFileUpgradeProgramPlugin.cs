using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Core.CloudHealthCenter.CloudService
{
    /// <summary>
    /// 升级程序插件接口
    /// </summary>
    public interface IFileUpgradeProgramPlugin
    {
        /// <summary>
        /// Set the context before Execute or Rollback; both need it.
        /// </summary>
        void SetContext(Context ctx);

        /// <summary>
        /// 开始升级
        /// </summary>
        /// <param name="upgradeFileInfo">指定版本和类型的数据</param>
        /// <returns>升级结果</returns>
        ResultInfo Execute(UpgradeFileInfo upgradeFileInfo);

        /// <summary>
        /// 回滚
        /// </summary>
        /// <returns>回滚结果</returns>
        ResultInfo Rollback();

    }
}
