/*
 * Declares a WCF contract that serves main-console menu data. It provides a detail menu item
 * looked up by function detail id, the plugin info linked to menu models, and the subsystem ids
 * for the administrator's organization.
 */
using System.ServiceModel;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Core.MainConsole;
using Kingdee.BOS.DataEntity;


namespace Kingdee.BOS.Contracts.MainConsole
{
    /// <summary>
    /// Each of the three operations takes the context first and declares ServiceFault as its fault
    /// contract.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IConsoleMeunService
    {
        /// <summary>
        /// 获取应用菜单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="funcDetailId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ConsoleDetailMenuItem GetConsoleDetailMenuItem(Context ctx, string funcDetailId);
        /// <summary>
        /// 获取菜单模型关联插件
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        KDDictionaryIgnoreCase<MenuPuginInfo> GetMenuPuginInfos(Context ctx);
        /// <summary>
        /// 获取管理员对应组织，对应最终的系统类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        KDHashSetIgnoreCase GetAdminSubSystemIds(Context ctx);
    }
}
