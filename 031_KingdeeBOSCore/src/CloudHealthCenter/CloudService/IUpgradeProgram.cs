using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Core.CloudHealthCenter.CloudService
{
    /// <summary>
    /// 升级程序接口
    /// </summary>
    public interface IUpgradeProgram
    {
        /// <summary>
        /// 设置上下文
        /// </summary>
        /// <param name="ctx"></param>
        void SetContext(Context ctx);

        /// <summary>
        /// 开始升级
        /// </summary>
        /// <param name="upgradeData">指定版本和类型的数据</param>
        /// <returns>升级结果</returns>
        ResultInfo Execute(CloudServiceUpgradeData upgradeData);

        /// <summary>
        /// 回滚
        /// </summary>
        /// <returns>回滚结果</returns>
        ResultInfo Rollback();

    }
}
