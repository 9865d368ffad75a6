/*
 * Forwards collaborative-cloud requests to ICollaborativeCloudService: updating stored form
 * versions, checking whether the tenant has the feature on, and adapting a result string. Each
 * method borrows the service from Contracts.ServiceFactory for a single call and closes it in a
 * finally block, so the service is released even if the call throws. None of the methods adds
 * logic of its own.
 */
using System.Collections.Generic;

using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.CollaborativeCloud;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper.CollaborativeCloud
{
    /// <summary>
    /// 协同云服务Helper
    /// </summary>
    public class CollaborativeCloudServiceHelper
    {
        /// <summary>
        /// 比对表单的存量版本和本次更新的版本，仅当本次表单大于存量表单的版本时才进行更新，否则不进行任何处理
        /// </summary>
        /// <param name="formids">表单的FormId列表</param>
        /// <param name="version">表单小版本</param>
        /// <param name="ctx">上下文</param>
        /// <param name="modelTypeId">模块类型，当为新增操作时，需要根据模块类型更新表单修改日志</param>
        public static void UpdateFormTypeVersion(IEnumerable<string> formids, long version, Context ctx, int modelTypeId)
        {
            // The version comparison and any modification-log update happen in the service. This
            // helper passes the arguments through in the interface's order, with the context
            // third.
            ICollaborativeCloudService collaborativeCloudService = Contracts.ServiceFactory.GetService<ICollaborativeCloudService>(ctx);

            try
            {
                collaborativeCloudService.UpdateFormTypeVersion(formids, version, ctx, modelTypeId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(collaborativeCloudService);
            }
        }

        /// <summary>
        /// 是否启用协同云根据租户开关判断
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool EnableCollaborativeCloud(Context ctx)
        {
            // The tenant switch is read by the service; the bool is returned unchanged.
            ICollaborativeCloudService collaborativeCloudService = Contracts.ServiceFactory.GetService<ICollaborativeCloudService>(ctx);

            try
            {
                return collaborativeCloudService.EnableCollaborativeCloud(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(collaborativeCloudService);
            }
        }

        /// <summary>
        /// 适配协同云结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="quavovanStr">原始返回结果</param>
        /// <returns>修改后的返回结果</returns>
        public static string AdaptCollaborativeCloud(Context ctx, string quavovanStr)
        {
            // The string is handed to the service unchanged, and its adapted form is returned as
            // is.
            ICollaborativeCloudService collaborativeCloudService = Contracts.ServiceFactory.GetService<ICollaborativeCloudService>(ctx);

            try
            {
                return collaborativeCloudService.AdaptCollaborativeCloud(ctx, quavovanStr);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(collaborativeCloudService);
            }
        }
    }
}
