using Kingdee.BOS.DataEntity.KDTheme;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.MainConsole
{
    /// <summary>
    /// User theme solutions. GetCurrentUserThemeList also returns the default theme through its out
    /// parameter, so callers get both the list and the default from one call.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IMainThemeSolutionService
    {
        /// <summary>
        /// 创建系统默认桌面的主题
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        KDUserTheme CreateSysDefaultTheme(Context ctx);

        /// <summary>
        /// 获取当前用户的主题方案列表
        /// </summary>
        /// <param name="ctx"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<KDUserTheme> GetCurrentUserThemeList(Context ctx, out KDUserTheme defaluttheme);

        /// <summary>
        /// 获取用户当前登录界面的主题方案
        /// </summary>
        /// <param name="ctx"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        long GetUserCurrentLoginTheme(Context ctx, long userid);

        /// <summary>
        /// 保存用户当前登录界面的主题方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userid"></param>
        /// <param name="usertheme"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void SetUserCurrentLoginTheme(Context ctx, long userid, KDUserTheme usertheme);

        /// <summary>
        /// 获取方案的配色详情
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<KDThemeCategroy> CreateKDThemeCategroys(Context ctx, long solutionId);

        /// <summary>
        /// 获取过滤后配色详情
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<KDThemeCategroy> GetCurrentUserKDTheme(Context ctx);
    }
}
