using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Contracts.BaseService
{
    /// <summary>
    /// Switches that decide whether allocation applies. allocationVerType is a plain int whose
    /// meaning is defined elsewhere. BaseDataIsEnabledAllocation has two overloads: one takes a
    /// form id and the other already-loaded BusinessInfo metadata, and they are otherwise the same
    /// check.
    /// </summary>
    public interface IAllocationSettingService
    {
        /// <summary>
        /// 检测版本分配功能是否开启
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <returns>是否开启</returns>
        bool IsEnabledVerAllocation(Context ctx);

        /// <summary>
        /// 检测是否开启分配功能，默认检测已分配数据库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="allocationVerType"></param>
        /// <returns></returns>
        bool IsEnabledAllocation(Context ctx, int allocationVerType);

        /// <summary>
        /// 基础资料是否启动了已分配数据库（明细数据）
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="baseDataFormId">基础资料业务对象表单标识</param>
        /// <param name="allocationVerType">版本类型</param>
        /// <returns>是否开启</returns>
        bool BaseDataIsEnabledAllocation(Context ctx, string baseDataFormId, int allocationVerType);

        /// <summary>
        /// 基础资料是否启动了已分配数据版本管理（检测强制开启）
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="baseDataFormId">基础资料业务对象表单标识</param>
        /// <returns>是否开启</returns>
        bool BaseDataIsEnabledVerAllocation(Context ctx, string baseDataFormId);

        /// <summary>
        /// 基础资料是否启动了已分配数据库（明细数据）
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="baseDataBusinessInfo">基础资料业务对象元数据</param>
        /// <param name="allocationVerType">版本类型</param>
        /// <returns>是否开启</returns>
        bool BaseDataIsEnabledAllocation(Context ctx, BusinessInfo baseDataBusinessInfo, int allocationVerType);
    }
}
