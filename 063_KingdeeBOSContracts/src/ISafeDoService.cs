/*
 * Declares WCF calls keyed by a string id. They return an int (SafeDo, SafeDoDynamic), a DataSet
 * (SafeDoDataSet, SafeDoDataSetDynamic) or a bool (SafeXTDoDynamic). The overloads take no extra
 * input, a SqlParam list, a params object array, or both together. AddDynamicContent takes a
 * content string and returns a string.
 */
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{ 
    [ServiceContract]
    [RpcServiceError]
    public interface ISafeDoService
    {
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        int SafeDo(Context ctx, string id);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        int SafeDo(Context ctx, string id, List<SqlParam> paramList);

        /// <summary>
        /// A single List&lt;SqlParam&gt; argument binds to the SqlParam overload rather than this
        /// one, because C# prefers the exact parameter match over params expansion.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        int SafeDo(Context ctx, string id, params object[] args);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataSet SafeDoDataSet(Context ctx, string id);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataSet SafeDoDataSet(Context ctx, string id, List<SqlParam> paramList);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataSet SafeDoDataSet(Context ctx, string id, params object[] args);

        /// <summary>
        /// Only this overload accepts a SqlParam list and loose args together.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataSet SafeDoDataSet(Context ctx, string id, List<SqlParam> paramList, params object[] args);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string AddDynamicContent(Context ctx, string dynContent);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        int SafeDoDynamic(Context ctx, string id);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataSet SafeDoDataSetDynamic(Context ctx, string id);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool SafeXTDoDynamic(Context ctx, string id, string strScriptName, string strAssertion, bool bDialect);
    }
}
