/*
 * Declares the current user's frequently used functions and cloud app entries. It covers
 * initializing the list from roles or the app platform, reading it, filtering it by permitted
 * object types, creating, deleting and editing entries, and finding sequence numbers. Lists come
 * back as DataTable. VerficationFunctionList takes such a table together with a set of permitted
 * object types and returns a table.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.SystemElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 当前用户的常用功能服务
    /// </summary>
    public interface IUserOftenFuncService
    {
        /// <summary>
        /// 获取已有效（已审批）的最小序号（多租户模式下该序号没有意义，取而代之的是按使用次数排序）
        /// </summary>
        int GetMinUnUsedSeq(Context ctx);
        /// <summary>
        /// 获取已有效（已审批）的最大序号（多租户模式下该序号没有意义，取而代之的是按使用次数排序）
        /// </summary>
        int GetMaxUnUsedSeq(Context ctx);

        /// <summary>
        /// 根据Role获取初始化“常用功能项”列表
        /// </summary>
        void InitCurUserOftenFuncListFromRole(Context ctx);
        /// <summary>
        /// 根据单据查询列表初始化常用数据
        /// </summary>
        void InitCurUserOftenListFromAppPlatForm(Context ctx);

        /// <summary>
        /// 过滤无权限的常用功能
        /// </summary>
        /// <param name="allHasPermissionObjectTypes">有权限的对象类型</param>
        DataTable VerficationFunctionList(Context ctx, DataTable funcList, HashSet<string> allHasPermissionObjectTypes);

        /// <summary>
        /// 获取当前用户“常用功能项”列表
        /// </summary>
        DataTable GetCurrentUserOftenFuncList(Context ctx);

        /// <summary>
        /// 获取标准控制台下当前用户“常用功能项”列表
        /// </summary>
        /// <param name="subsystemId">子系统ID</param>
        DataTable GetCurrentUserOftenFuncListForStdConsole(Context ctx, string subsystemId);
        /// <summary>
        /// Deletes entries by an array of ids. The next method instead takes detail function ids
        /// packed into one string.
        /// </summary>
        void DeleteOftenFunc(Context ctx, object[] Ids);
        /// <summary>
        /// Detail function ids arrive as a single string rather than an array.
        /// </summary>
        void DeleteCurUserOftenByDetailFucId(Context ctx, string detailfunids);

        /// <summary>
        /// 根据详细功能项的Id获取相当的"常用功能项"
        /// 没有则创建
        /// </summary>
        OftenFuncDetail NewOftenFunc(Context ctx, string detailFuncId, int seq = 0);
        /// <summary>
        /// 获取当前用户“云应用项”列表
        /// </summary>
        /// <param name="CloudAppType">desktop->桌面新的合作伙伴云，</param>
        DataTable GetCurrentCloudAppList(Context ctx, string CloudAppType);
        /// <summary>
        /// Cloud counterpart of GetMinUnUsedSeq, scoped by the same CloudAppType string that
        /// GetCurrentCloudAppList takes.
        /// </summary>
        int GetMinUnUsedSeqForCloud(Context ctx, string CloudAppType);
        /// <summary>
        /// 删除云应用
        /// </summary>
        void DeleteCloudApp(Context ctx, object[] Ids);
        /// <summary>
        /// 编辑云应用
        /// </summary>
        void EditCloudApp(Context ctx, string Name, string Path, string id);
    }
}
