using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.SFC.ParamOption;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG.SFC.ReworkConsole;
using IxbeNo.MFG.SFS.Common.Core.ReturnValue;
using IxbeNo.MFG.SFS.Common.Core.ParamValue;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// The three GenReworkSeq overloads need distinct WCF operation names before they can be
    /// hosted. The ref-free CheckDataAcOrder reports its errors by writing into the result object
    /// the caller passes in, so the caller must supply a non-null result.
    /// </summary>
    public interface IReworkSeqService
    {
        #region 生成返工序列
        /// <summary>
        /// 生成返工序列
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reworkSeqObj">返工序列对象</param>
        /// <param name="isBatchOperation">是否批量</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GenReworkSeq(Context ctx, DynamicObject reworkSeqObj, bool isBatchOperation = false);
        /// <summary>
        /// 生成返工序列
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reworkSeqObj">返工序列对象</param>
        /// <param name="isBatchOperation">是否批量</param>
        /// <param name="isPad">是否pad操作</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GenReworkSeq(Context ctx, DynamicObject reworkSeqObj, bool isPad, List<SFSGetBadItemsResult> lstTypeSelectItems, bool isBatchOperation = false);

        /// <summary>
        /// 生成返工序列（本位序列）
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GenReworkSeq(Context ctx, GenReworkSeqParam reworkSeqParam);
        #endregion

        #region 取消返工序列
        /// <summary>
        /// 取消返工序列
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reworkSeqObj">返工序列对象</param>
        /// <param name="isBatchOperation">是否批量</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult CancelReworkSeq(Context ctx, DynamicObject reworkSeqObj, bool isBatchOperation = false);
        #endregion
        #region 复合返工
        /// <summary>
        /// 复合返工
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reworkSeqObj"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GenReworkSeq4Complex(Context ctx, ComplexReworkData reworkSeqObj);
        #endregion

        /// <summary>
        /// 判断返工操作顺序
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reworkSeqObj">返工序列对象</param>
        /// <param name="optPlanObj">生产任务对象</param>
        /// <param name="rptEntry">上次返工上报单分录</param>
        /// <param name="result">错误信息</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool CheckDataAcOrder(Context ctx, DynamicObject reworkSeqObj, DynamicObject optPlanObj, DynamicObject rptEntry, IOperationResult result);
    }
}
