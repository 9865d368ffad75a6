/*
 * Declares the status-change operation used to audit and unaudit bills, adding a single
 * SetBillStatus call to IOperationService.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 设置状态服务实现【用于单据的审核、反审核】
    /// </summary>
    public interface ISetStatusService : IOperationService
    {
        /// <summary>
        /// The comments below speak of dictionaries, but the declared type is a list of
        /// KeyValuePair. The same primary key can therefore appear in several pairs, one per entry
        /// id. option arrives as null when omitted.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        //businessInfo：单据的元数据信息
        //pkEntryIds：待审核项的主键，形如(主键1,子项内码1), (主键2, 子项内码2), ... (主键n, 子项内码n)，最上级是List集合，List中存的是根据所有主键ID生成的字典（这个字典只有一个键值对，键是主键，值是子项内码）
        //paras: 操作参数,一些参数
        //operationNumber: 操作编码,如果是审核,那么传的就是:Audit
        //option: 自定义操作选项[这个选项一般就是扩展一些额外自定义参数用的]
        IOperationResult SetBillStatus(Context ctx, BusinessInfo businessInfo, List<KeyValuePair<object,object>> pkEntryIds, List<object> paras, string operationNumber, OperateOption option = null);

    }
}
