using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 终止流程实例
    /// </summary>
    public interface IAbortProcInstService: IOperationService
    {
        /// <summary>
        /// 终止流程实例
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="Ids"></param>
        /// <param name="operationNumber"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        IOperationResult Abort(Context ctx, BusinessInfo info, object[] Ids, string operationNumber, OperateOption option= null);
    }
}
