using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 基础平台专用的服务接口
    /// </summary>
    public interface IBasePlatService
    {
        /// <summary>
        /// 获取基础平台系统参数
        /// </summary>
        /// <returns></returns>
        BasePlatSystemParamInfo GetBasePlatSysParam(Context ctx);

        /// <summary>
        /// 看是否需要用户个性化设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        bool IsGetIndividuation(Context ctx);

        /// <summary>
        /// 调用系统参数表单中只允许管理员登录的方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isOnlyAdminLogin"></param>
        /// <returns></returns>
        ResultInfo SetOnlyAdminLogin(Context ctx, bool isOnlyAdminLogin);
    }
}
