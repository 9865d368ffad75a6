/*
 * Proxy for the data synchronization service: it fetches pending metadata and data task lists and
 * sends such lists back for execution or a status update. Each method sends the caller's Context
 * first, then any task list, to ExecuteService under a fixed operation name, and returns the
 * result as is. The Get methods return the same task types that the Execute and Update methods
 * accept.
 */
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System.Collections.Generic;
using Kingdee.BOS.FullTextSearch.Model;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.AISearch
{
    /// <summary>
    /// 升腾引擎：数据数据同步服务-请求数据库
    /// </summary>
    public class DTSSearchServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// 获取服务名称
        /// </summary>
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.AISearch.DTSSearchService";
            }
        }

        public List<MetaDTSTask> GetMetaTasks(Context ctx)
        {
            return ExecuteService<List<MetaDTSTask>>("GetMetaTasks", ctx);
        }

        public List<DataDTSTask> GetDataTasks(Context ctx)
        {
            return ExecuteService<List<DataDTSTask>>("GetDataTasks", ctx);
        }

        /// <summary>
        /// The bool comes straight from the remote operation, and this proxy does not inspect the
        /// task list.
        /// </summary>
        public bool ExecuteMetaTasks(Context ctx, List<MetaDTSTask> tasks)
        {
            return ExecuteService<bool>("ExecuteMetaTasks", ctx, tasks);
        }

        public bool ExecuteDataTasks(Context ctx, List<DataDTSTask> tasks)
        {
            return ExecuteService<bool>("ExecuteDataTasks", ctx, tasks);
        }

        public bool UpdateMetaTasksStatus(Context ctx, List<MetaDTSTask> tasks)
        {
            return ExecuteService<bool>("UpdateMetaTasksStatus", ctx, tasks);
        }
    }
}
