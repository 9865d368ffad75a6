using Kingdee.BOS.Orm;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Performance.Common;
using System.ServiceModel;
using System.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 提供经营中心账套相关的获取公用服务
    /// </summary>
    [ServiceContract]
    public interface IAcctService
    {
        /// <summary>
        /// 获取引用的账套信息列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>xml结构结果集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetAcctList(PerformanceContext ctx);

        /// <summary>
        /// 根据DBID获取账套连接
        /// </summary>        
        /// <param name="ctx"></param>
        /// <param name="DBID"></param>
        /// <returns>xml结构结果集合</returns>        
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetConnectionString(PerformanceContext ctx, int DBID);

        /// <summary>
        /// 获取对应账套下启用的核算组织或核算单元（经营组织）信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sConnStr"></param>
        /// <param name="sCompanyNum"></param>
        /// <param name="sPassWord"></param>
        /// <returns>xml结构结果集合</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataTable GetCompanyAcctList(PerformanceContext ctx, string sConnStr, string sCompanyNum, string sPassWord);

        /// <summary>
        /// 获取对应账套下启用的核算组织或核算单元（经营组织）信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sConnStr"></param>
        /// <returns>xml结构结果集合</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataTable GetCompanyList(PerformanceContext ctx, string sConnStr);

        /// <summary>
        /// 取得软件中IOrganizationService的核算组织或核算单元列表
        /// </summary>
        /// <param name="ctx"></param>        
        /// <returns>xml结构结果集合</returns>        
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataTable GetOrgList(Context ctx);
    }
}
