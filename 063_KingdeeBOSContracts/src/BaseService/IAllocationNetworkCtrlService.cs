using System.Collections.Generic;
using Kingdee.BOS.Core.BaseData.NetworkCtrl;

namespace Kingdee.BOS.Contracts.BaseService
{
    /// <summary>
    /// 分配控制服务
    /// </summary>
    public interface IAllocationNetworkCtrlService
    {
        /// <summary>
        ///  判断分配控制参数开关是否开启
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strBaseDataFormId">基础资料Id</param>
        /// <returns></returns>
        bool IsEnabledNetworkCtrl(Context ctx, string strBaseDataFormId);
        /// <summary>
        /// 开始分配控制，返回分配控制对象信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="networkCtrlObject"></param>
        /// <returns></returns>
        AllocationNetworkCtrlResult BeginNetCtrl(Context ctx, AllocationNetworkCtrlObject networkCtrlObject);
        /// <summary>
        /// 批量开始分配控制，返回分配控制对象信息集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="networkCtrlObjectCollection"></param>
        /// <returns></returns>
        AllocationNetworkCtrlResultCollection BatchBeginNetCtrl(Context ctx, BatchAllocationNetworkCtrlObjectCollection networkCtrlObjectCollection);

        /// <summary>
        /// 根据分配控制唯一标识提交
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="networkCtrlId">控制标识</param>
        /// <returns></returns>
        bool CommitNetCtrlByNetworkCtrlId(Context ctx,string networkCtrlId);
        /// <summary>
        /// 根据分配控制唯一标识集合，批量提交
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="networkCtrlIds"></param>
        /// <returns></returns>
        bool CommitNetCtrlByNetworkCtrlIds(Context ctx,List<string> networkCtrlIds);
        /// <summary>
        /// 根据分配控制唯一内码提交
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="allctionNetworkCtrlId">唯一内码</param>
        /// <returns></returns>
        bool CommitNetCtrlById(Context ctx, string allctionNetworkCtrlId);
        /// <summary>
        /// 根据分配控制内码集合，批量提交
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="allctionNetworkCtrlIds">唯一内码</param>
        /// <returns></returns>
        bool CommitNetCtrlByIds(Context ctx, List<string> allctionNetworkCtrlIds);

        /// <summary>
        /// 提交数据控制释放
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="networkCtrlResult">分配控制返回对象</param>
        /// <returns></returns>
        bool CommitNetCtrl(Context ctx, AllocationNetworkCtrlResult networkCtrlResult);
        /// <summary>
        /// 批量提交数据控制释放
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="networkCtrlResultCollection">分配控制返回对象集合</param>
        /// <returns></returns>
        bool BatchCommitNetCtrlByResults(Context ctx, AllocationNetworkCtrlResultCollection networkCtrlResultCollection);
        /// <summary>
        /// 根据控制标识Token提交
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="token">控制标识</param>
        void CommitNetCtrlByToken(Context ctx, string token);
        /// <summary>
        /// 根据登录用户提交
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        void CommitNetCtrByUserID(Context ctx, long userId);
    }
}
