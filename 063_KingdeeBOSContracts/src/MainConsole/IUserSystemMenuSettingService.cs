/*
 * Declares a ServiceContract for per-user system menu settings held as MenuSettingStatusInfo
 * lists. It reads them for one MenuLevelType, several types or all types, reads invalid entries,
 * saves and deletes them by user id, and checks whether menu settings are enabled.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.MainConsole;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.MainConsole
{
    [ServiceContract]
    [RpcServiceError]
    public interface IUserSystemMenuSettingService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<MenuSettingStatusInfo> GetUserSettingMenuStatusByType(Context ctx, long userId, MenuLevelType menuLevelType);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<MenuSettingStatusInfo> GetUserSettingMenuStatusByTypes(Context ctx, long userId, MenuLevelType[] menuLevelTypes);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<MenuSettingStatusInfo> GetUserSettingMenuStatus(Context ctx, long userId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo DeleteUserSettingMenuStatus(Context ctx, long userId);

        /// <summary>
        /// Writes return ResultInfo, while the reads return bare lists.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SaveUserMenuSettingStatus(Context ctx, long userId, List<MenuSettingStatusInfo> menuSettingStatus);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<MenuSettingStatusInfo> GetUserInvalidMenuStatus(Context ctx, long userId);

        /// <summary>
        /// This is the only operation without a userId, so it answers for the context as a whole
        /// rather than for one user.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsEnabledUserMenuSetting(Context ctx);
    }
}
