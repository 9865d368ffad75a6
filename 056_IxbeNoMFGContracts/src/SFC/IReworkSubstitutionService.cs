using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.SFC.ReworkManage;
using System.ServiceModel;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 物料替换服务
    /// </summary>
    public interface IReworkSubstitutionService
    {
        /// <summary>
        /// 获取物料替换所需数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="initSubData"></param>
        /// <param name="isOriginMtrl">是否是被替换物料</param>
        /// <returns>物料替换对象</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        SubstitutionData GetSubstitutionData(Context ctx, SubstitutionData initSubData, bool isOriginMtrl = true);
        /// <summary>
        /// 物料替换
        /// </summary>
        /// <param name="subData">物料替换对象</param>
        /// <returns>操作结果</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult Substitution(Context ctx, SubstitutionData subData);
        /// <summary>
        /// 取消物料替换
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inputMaterialEntry">投入物料分录</param>
        /// <returns>操作结果</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult CancelSubstitution(Context ctx, DynamicObject inputMaterialEntry);
        /// <summary>
        /// 生成投料单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="obj">生成投料所需的对象上下文</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult CreateFeedMtrlBill(Context ctx, DynamicObject obj);
        /// <summary>
        /// 生成退料单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="obj">生成投料所需的对象上下文</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult CreateReturnMtrlBill(Context ctx, DynamicObject obj);
        /// <summary>
        /// 获取投入物料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptEntryId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject GetInputMaterial(Context ctx, long optRptEntryId);

        /// <summary>
        /// 关联投入物料单子单据体Id查投入物料单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inputMaterialEntryId">投入物料单子单据体Id</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject GetInputMaterialByEntry(Context ctx, long inputMaterialEntryId);

        /// <summary>
        /// 获取工序报工单对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptEntryId">工序报工内部工序Id</param>
        /// <returns>工序报工单对象</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject GetRptEntry(Context ctx, long optRptEntryId);

        /// <summary>
        /// 更新上报内部工序待检投入物料（反写）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptEntryId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult UpdateRptInputMaterial(Context ctx, long rptEntryId);

        /// <summary>
        /// 获取当前工序返工成品
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptEntryId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        long GetProductMaterialId(Context ctx, long rptEntryId);
    }
}
