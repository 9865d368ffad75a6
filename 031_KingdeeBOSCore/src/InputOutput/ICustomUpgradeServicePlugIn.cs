using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.InputOutput
{
    /// <summary>
    /// 自定义数据迁移前插件
    /// </summary>
    public interface ICustomUpgradeServicePlugIn
    {
        /// <summary>
        /// 升级，不可调用Master
        /// </summary>
        /// <param name="ctx">目标数据库上下文</param>
        /// <param name="sourceCtx">源数据库上下文</param>
        /// <param name="globalVariable">全局变量</param>
        /// <param name="result">
        /// 结果，当升级的结果为成功时，操作不可回滚
        /// </param>
        void Upgrade(Context ctx, Context sourceCtx, IDictionary<string, object> globalVariable, ref IOperationResult result);
    }

}
