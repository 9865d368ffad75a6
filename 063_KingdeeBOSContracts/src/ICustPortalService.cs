using Kingdee.BOS.BusinessEntity.CustPortal;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Not a ServiceContract, so it is used in process only.
    /// </summary>
    public interface ICustPortalService
    {
        #region ICustPortalService
        /// <summary>
        /// 获取个性化桌面信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        CustPortalInfo GetPersonalCustPortalInfo(Context ctx, long userId);
        #endregion
    }
}
