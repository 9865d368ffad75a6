using Kingdee.BOS.Core.DataCenter.ServicePlugIn.Args;

namespace Kingdee.BOS.Core.DataCenter.ServicePlugIn
{
    /// <summary>
    /// 数据中心服务端插件接口
    /// </summary>
    public interface IDataCenterServicePlugIn
    {
        
        /// <summary>
        /// 加载扩展包前
        /// </summary>
        /// <param name="eventArgs"></param>
        void BeforeRunExtPackage(DataCenterServiceArgs eventArgs);

        /// <summary>
        /// 执行运维元数据程序集之后
        /// </summary>
        /// <param name="eventArgs"></param>
        void AfterRunMetaDataFiles(DataCenterServiceArgs eventArgs);

        /// <summary>
        /// 执行运维Sql程序集之后
        /// </summary>
        /// <param name="eventArgs"></param>
        void AfterRunSqlFiles(DataCenterServiceArgs eventArgs);

        /// <summary>
        /// 执行依赖数据包之后
        /// </summary>
        /// <param name="eventArgs"></param>
        void AfterRunDependencyData(DataCenterServiceArgs eventArgs);

        /// <summary>
        /// 执行扩展包之后
        /// </summary>
        /// <param name="eventArgs"></param>
        void AfterRunExtPackage(DataCenterServiceArgs eventArgs);

    }
}
