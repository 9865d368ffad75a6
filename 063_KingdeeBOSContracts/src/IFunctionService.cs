using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm.Operation;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 函数服务器接口
    /// </summary>
    public interface IFunctionService
    {

        /// <summary>
        ///取得函数库
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <returns></returns>
        FunctionManage GetFunctionLib(Context ctx);

        /// <summary>
        /// 获取表达式公式中引用到的字段的key
        /// 如果表达式中引用的字段存在子引用例：CreatorId.MobilePhone，那么只返回CreatorId
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="businessInfo">业务信息</param>
        /// <param name="express">表达式公式</param>
        /// <param name="fieldKeys">字段标识集合</param>
        void GetReferenceFields(Context ctx, BusinessInfo businessInfo, string express, ref List<string> fieldKeys);
    }
  
}
