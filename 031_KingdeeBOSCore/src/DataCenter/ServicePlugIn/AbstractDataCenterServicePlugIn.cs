using Kingdee.BOS.AppServer;
using Kingdee.BOS.Core.DataCenter.ServicePlugIn.Args;

namespace Kingdee.BOS.Core.DataCenter.ServicePlugIn
{
    /// <summary>
    /// 数据中心插件
    /// </summary>
    public abstract class AbstractDataCenterServicePlugIn : AppServerObject, IDataCenterServicePlugIn
    {
        /// <summary>
        /// Every hook below does nothing by default, so subclasses override only the stages they
        /// need during a data-center upgrade.
        /// </summary>
        public AbstractDataCenterServicePlugIn(Context ctx)
            : base(ctx)
        {
        }

        /// <summary>
        /// 运行扩展指令包之前
        /// </summary>
        /// <param name="eventArgs"></param>
        public virtual void BeforeRunExtPackage(DataCenterServiceArgs eventArgs)
        {
        }

        /// <summary>
        /// 运行扩展指令包之后
        /// </summary>
        /// <param name="eventArgs"></param>
        public virtual void AfterRunExtPackage(DataCenterServiceArgs eventArgs)
        {
        }

        /// <summary>
        /// 运行元数据文件集之后
        /// </summary>
        /// <param name="eventArgs"></param>
        public virtual void AfterRunMetaDataFiles(DataCenterServiceArgs eventArgs)
        {
        }

        /// <summary>
        /// 运行Sql文件集之后
        /// </summary>
        /// <param name="eventArgs"></param>
        public virtual void AfterRunSqlFiles(DataCenterServiceArgs eventArgs)
        {
        }

        /// <summary>
        /// 运行依赖的数据之后
        /// </summary>
        /// <param name="eventArgs"></param>
        public virtual void AfterRunDependencyData(DataCenterServiceArgs eventArgs)
        {
        }

    }
}
