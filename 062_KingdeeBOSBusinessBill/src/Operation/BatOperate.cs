using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation {
    /// <summary>
    /// 批量操作代理
    /// </summary>
    /// <param name="ids">ID</param>
    /// <param name="option">操作选项</param>
    /// <param name="paras">参数</param>
    /// <returns>Exec结果</returns>
    public delegate IOperationResult BatOperate(string[] ids, OperateOption option, List<object> paras);
}
