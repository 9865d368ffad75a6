using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.ExcelPrint
{
    /// <summary>
    /// Excel打印服务
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IExcelPrintService
    {
        /// <summary>
        ///读取Excel模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstExcelID"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetExcelTemplate(Context ctx, List<string> lstExcelID);

        /// <summary>
        /// 保存Excel模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strExcelID"></param>
        /// <param name="btData"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int SaveExcelTemplate(Context ctx, string strExcelID, byte[] btData);

        /// <summary>
        /// 导入ExcelPrint模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">单据标识</param>
        /// <param name="name">模板名称</param>
        /// <param name="fileData">模板数据</param>
        /// <returns></returns>
        int ImportExcelTemplate(Context ctx, string formId, string name, byte[] fileData);
    }
}
