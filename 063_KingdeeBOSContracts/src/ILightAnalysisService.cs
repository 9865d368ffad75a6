using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 轻分析服务
    /// </summary>
    public interface ILightAnalysisService
    {
        /// <summary>
        /// 保存轻分析地址及参数设置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="data">设置数据缓存</param>
        /// <returns></returns>
        IOperationResult SaveQingConfig(Context ctx, DynamicObject data);

        /// <summary>
        /// 保存轻分析地址
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="urlHttp">http网址</param>
        /// <param name="urlHttps">https网址</param>
        /// <returns></returns>
        IOperationResult SaveQingHostUrl(Context ctx, string urlHttp, string urlHttps = "");

        /// <summary>
        /// 取轻分析地址
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        [Obsolete("已废弃，请使用 GetQingHostUrlConvert")]
        string GetQingHostUrl(Context ctx);

        /// <summary>
        /// 取轻分析配置参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        DynamicObject GetQingConfig(Context ctx);

        /// <summary>
        /// 取轻分析地址
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        string GetQingHostUrlConvert(Context ctx);
        /// <summary>
        /// 取云系统地址
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        string GetCloudHostUrl(Context ctx);
        /// <summary>
        ///根据UserId取看板 
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        List<string> GetQingBoardByUserId(Context ctx, long userId);
        /// <summary>
        ///获取userMail和TokenMap映射关系字符串 
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        string GetUserTokenMap(Context ctx);   
        /// <summary>
        ///获取菜单栏看板排列方式
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        int GetMenuSortModel(Context ctx);

        /// <summary>
        /// 获取邮箱集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="data">当前已输入</param>
        /// <returns></returns>
        List<string> GetQingMailUrls(Context ctx, string data);
        /// <summary>
        /// 通过类型取数据中心地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataCenterType"></param>
        /// <returns></returns>
        string GetQingDataUrl(Context ctx);
        /// <summary>
        /// 通过类型取云系统地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataCenterType"></param>
        /// <returns></returns>
        string GetCloudDataUrl(Context ctx);

        /// <summary>
        /// Sibling of GetCloudHostUrl and GetCloudDataUrl. All three read their address from the
        /// context only.
        /// </summary>
        string GetCloudInternetUrl(Context ctx);

        /// <summary>
        /// Validates a board against a version string for the given board ID. Both arguments are
        /// passed as strings.
        /// </summary>
        bool QingBoardVerVaild(Context ctx, string ver, string boardId);
    }
}
