/*
 * Forwards a backup file id lookup for log table cleanup to the log clear service, obtained per
 * call from Contracts.ServiceFactory for the given context.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 处理日志内部表清理的业务工具类
    /// </summary>
    public class LogClearServiceHelper
    {
        /// <summary>
        /// 查询备份文件ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetBackupFileId(Context ctx, string id)
        {
            var service = Contracts.ServiceFactory.GetLogClearService(ctx);
            try
            {
                return service.GetBackupFileId(ctx, id);
            }
            finally
            {
                // Runs after the return value has been computed, so the service is closed whether
                // the lookup returns or throws.
                Contracts.ServiceFactory.CloseService(service);
            }
        }

    }
}
