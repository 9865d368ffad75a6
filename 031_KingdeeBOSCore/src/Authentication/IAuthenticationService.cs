using Kingdee.BOS.Orm;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Authentication
{
    /// <summary>
    /// 认证服务接口
    /// </summary>
    public interface IAuthenticationService
    {        
        /// <summary>
        /// 获取认证插件
        /// </summary>
        IList<IAuthPlugIn> PlugIns { get; }

        /// <summary>
        /// 获取访问数据库的组件
        /// </summary>
        IAuthDBUtil AuthDBUtil { get; }

        /// <summary>
        /// 获取加载上下文委托，供自定义插件加载上下文用
        /// </summary>
        LoadContextByAcctIDDelegate LoadCtxDelegate { get; }

        /// <summary>
        /// 验证结果事件
        /// </summary>
        event EventHandler<ValidateUserArg> AfterValidate;

        /// <summary>
        /// 加载上下文
        /// </summary>
        /// <param name="e"></param>
        void LoadContext(LoadContextArg e);

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="e"></param>
        void Validate(ValidateUserArg e);

        /// <summary>
        /// AlleTra用户匹配
        /// </summary>
        /// <param name="e"></param>
        void MapAlleTraUser(MapAlleTraUserArg e);

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ladCtx"></param>
        void Init(LoadContextByAcctIDDelegate ladCtx);

        /// <summary>
        /// 初始化数据库操作组件
        /// </summary>
        /// <param name="dbUtil"></param>
        void InitAuthDBUtil(IAuthDBUtil dbUtil);

        /// <summary>
        /// 初始化认证插件
        /// </summary>
        /// <param name="plugIns"></param>
        void InitPlugIns(IList<IAuthPlugIn> plugIns);
    }
}
