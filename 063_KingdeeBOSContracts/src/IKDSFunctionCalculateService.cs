using System;
using System.Collections.Generic;
using System.Text;
using System.ServiceModel;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Rpc;
namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 快速报表取数公式计算。
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IKDSFunctionCalculateService
    {
        /// <summary>
        /// 计算取数公式
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="strExpression">取数公式</param>
        /// <returns>执行结果，可能为null</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Object CalculateFunctionExpression(Context ctx, String strExpression);

        /// <summary>
        /// 计算取数公式
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="lstStrExpression">要计算的表达式列表</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IDictionary<String, Object> BatchCalculateFunctionExpression(Context ctx, IList<String> lstStrExpression);

        /// <summary>
        /// 计算取数公式
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="dctFuncExpression">输入Key为流水席行FSEQ+计算行EvenRow-计算列EvenCell</param>
        /// <returns>key:同输入参数,value为输出参数对象</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [Obsolete("默认包含未过账凭证，不再适用")]
        IDictionary<String, GARTEDORFuncInfo> BatchCalculateFunctionExpression(Context ctx, IDictionary<String, GARTEDORFuncInfo> dctFuncExpression);

        /// <summary>
        /// 计算取数公式
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="dctFuncExpression">输入Key为流水席行FSEQ+计算行EvenRow-计算列EvenCell</param>
        /// <param name="includeUnPostVch">是否包括未过账凭证</param>
        /// <returns>key:同输入参数,value为输出参数对象</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IDictionary<String, GARTEDORFuncInfo> BatchCalculateFunctionExpression(Context ctx, IDictionary<String, GARTEDORFuncInfo> dctFuncExpression, bool includeUnPostVch);

        /// <summary>
        /// 获取取数公式中的WHere条件
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String GetBuilderFilter(Context ctx, StringBuilder sb, Object reportProperty, String[] args, String functionName, out String DataSourceFormId);
    }

}
