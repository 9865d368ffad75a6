using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.ManageCenter;
using Kingdee.BOS.ProductModel;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa.Interface
{
    /// <summary>
    /// In-Use用户服务接口
    /// </summary>
    public interface IUserMangerServiceProxy
    {
        /// <summary>
        /// 获得在线用户信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="treaneId">租户唯一编码</param>
        /// <returns></returns>
        List<LoggedOnUserInfo> GetOnlineUsers(Context ctx, string treaneId = null);

        /// <summary>
        /// 获得平台下所有用户列表
        /// </summary>
        /// <param name="mgtCtx"></param>
        /// <returns></returns>
        List<LoggedOnUserInfo> GetAllOnlineUsers(Context mgtCtx);


        /// <summary>
        /// 获得平台下所有用户列表
        /// </summary>
        /// <param name="queryPara">查询条件</param>
        /// <returns></returns>
        List<LoggedOnUserInfo> GetLoggedOnUsersByQueryPara(LoggedOnUserQueryPara queryPara);

        /// <summary>
        /// 获得平台下所有用户列表
        /// </summary>
        /// <param name="queryPara">查询条件</param>
        /// <returns>返回一个字典：&lt;租户ID,用户列表></returns>
        Dictionary<long, List<LoggedOnUserInfo>> GetLoggedOnUserListByQueryPara(LoggedOnUserQueryPara queryPara);



    }
}
