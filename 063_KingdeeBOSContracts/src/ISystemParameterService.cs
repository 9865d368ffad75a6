/*
 * Declares loading, saving, copying, deleting and initializing of parameter objects scoped by
 * organization, account book and, in some calls, accounting policy. It also covers cached global
 * bill parameters and the organizations a user may use. Load, GetParamter and IsParamterXMLExist
 * address one parameter set by orgId, acctBookId and parameterObjId together. Where acctpolicyID
 * is optional it defaults to 0. Every operation declares ServiceFault as its fault contract.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Organizations;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System.ServiceModel;
using Kingdee.BOS.Rpc;
 

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 定义了参数方案的接口方法
    /// </summary>
    public interface ISystemParameterService {
        /// <summary>
        /// Saves one parameter object described by BusinessInfo. acctpolicyID, operationNumber and
        /// notWriteOperationLogFlag are optional, and ignoreWarning must always be given.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Save(Context ctx, BusinessInfo info, DynamicObject obj, long orgId, long acctBookId, 
            bool ignoreWarning, long acctpolicyID = 0, string operationNumber = "", bool notWriteOperationLogFlag=false);

        /// <summary>
        /// Copies from one source organization to many targets in one call, with no result
        /// returned.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void CopyTo(Context ctx, long sourceOrgId, List<long> targetOrgIds);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        EnterpriseMB GetEnterpriseMBPara(Context ctx);

        /// <summary>
        /// Identifies the parameter object by string id. bIsRunTime defaults to true and
        /// acctpolicyID to 0.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObject Load(Context ctx, long orgId, long acctBookId, string parameterObjId, long acctpolicyID = 0, bool bIsRunTime = true);

        /// <summary>
        /// Unlike Load and GetParamter, acctpolicyID has no default here.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsParamterXMLExist(Context ctx, long orgId, long acctBookId, string parameterObjId, long acctpolicyID);

        /// <summary>
        /// Returns one named value typed as object, so callers must cast it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        object GetParamter(Context ctx, long orgId, long acctBookId, string parameterObjId, string parameterName, long acctpolicyID = 0);

        /// <summary>
        /// Batch form over several organizations, keyed by organization id in the result. It takes
        /// no accounting policy.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<long, object> GetParamter(Context ctx, List<long> orgIds, long acctBookId, string parameterObjId, string parameterName);

        /// <summary>
        /// Takes a map from string to string alongside the usual scope arguments, and returns
        /// values keyed by string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, object> GetParamterWithConfig(Context ctx, long orgId, long acctBookId, string parameterObjId, 
            Dictionary<string, string> paramNameConfigKeyMapList, long acctpolicyID = 0);

        /// <summary>
        /// 按用户授权取有权限组织
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Organization> GetAllowUseOrgList(Context ctx, string formid , 
            bool IsAcctBook, string strOrgFilter=null);

        /// <summary>
        /// The delete and init calls report success as a bool rather than through a result object.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool DeleteParametersByOrg(Context ctx, long orgId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool DeleteParametersByAcctBook(Context ctx, long acctBookId);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool InitParametersByAcctBook(Context ctx, long orgId, long acctBookId);

        /// <summary>
        /// Takes an array of form ids, the same shape that ClearCacheOfBillGlobalParameter below
        /// accepts.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObject[] LoadBillGlobalParameterWithCache(Context ctx, string[] formIds);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void ClearCacheOfBillGlobalParameter(Context ctx, string[] formIds);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string[] GetCloudContactsBaseField(Context ctx, string MetaDataId);

        /// <summary>
        /// Returns organization ids as strings, unlike the long ids used elsewhere in this
        /// contract.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<string> GetExistOrgIds(Context ctx, string parameterObjId);

        /// <summary>
        /// Second Save identifies the parameter object by string id instead of BusinessInfo, and
        /// has no ignoreWarning flag.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult Save(Context ctx, string parameterObjId, DynamicObject obj, long orgId, long acctBookId, long acctpolicyId = 0L);
    }


    
}
