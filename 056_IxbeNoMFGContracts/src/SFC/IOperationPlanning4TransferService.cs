using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using System.ServiceModel;
using Kingdee.BOS.Rpc;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 工序转入转出接口
    /// </summary>
    public interface IOperationPlanning4TransferService
    {
        /// <summary>
        /// 获取转入工序（直接获取组织间关系）
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="operId">操作工序Id</param>
        /// <returns>转入工序DynamicObject集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetTransInOper(Context ctx, long operId);

        /// <summary>
        /// 获取转入工序（直接获取组织间关系，限定只能获取相同工艺路线工序）
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="operId">操作工序Id</param>
        /// <returns>转入工序DynamicObject集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetTransInOper4OutSrc(Context ctx, long operId);

        /// <summary>
        /// 获取转入工序（推送下游工序所属组织获取组织间关系，限定只能获取相同工艺路线工序）
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="operId">操作工序Id</param>
        /// <returns>转入工序DynamicObject集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetTransInOper4OutSrcReceive(Context ctx, long operId);

        /// <summary>
        /// 获取当前操作工序的数据
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="operId">操作工序Id</param>
        /// <returns>当前操作工序DynamicObject</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetOperData(Context ctx, long operId);

        /// <summary>
        /// 获取转入工序（指定工单编号）
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="optPlan">部分工序计划</param>
        /// <param name="seqNumber">同工序计划工单号</param>
        /// <param name="transOutOperNumber">转出工序号</param>
        /// <returns>转入工序DynamicObject集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetTransInOper(Context ctx, DynamicObject optPlan, string seqNumber, int transOutOperNumber);

        /// <summary>
        /// 获取转移类型
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="transOutOperId">转出工序ID</param>
        /// <param name="transInOperId">转入工序ID</param>
        /// <returns>转移类型</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetTransferType(Context ctx, long transOutOperId, long transInOperId);

        /// <summary>
        /// 获取转移类型
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="transOutOper">转出工序DynamicObject</param>
        /// <param name="transInOper">转入工序DynamicObject</param>
        /// <returns>转移类型</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetTransferType(Context ctx, DynamicObject transOutOper, DynamicObject transInOper);

        /// <summary>
        /// 获取工序所属的组织类型
        /// </summary>
        /// <param name="operData">工序DynamicObject</param>
        /// <returns>组织类型</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetOrgType(DynamicObject operData);

        /// <summary>
        /// 转入源头工序计划和工序到转入工序按基准价格表获取加工工序计划
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="optPlan">源头工序计划</param>
        /// <param name="operData">源头工序</param>
        /// <param name="priceType">转移类型</param>
        /// <param name="isFilterByOperUnit">是否过滤操作组织</param>
        /// <returns>加工工序计划DynamicObject</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetOutSrcDataByPriceList(Context ctx, DynamicObject optPlan, DynamicObject operData, string priceType = null, bool isFilterByOperUnit = false);

        /// <summary>
        /// 转入源头工序计划和工序到转入工序按基准价格表获取加工工序计划
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="optPlan">源头工序计划</param>
        /// <param name="operData">源头工序</param>
        /// <param name="billDate">单据日期</param>
        /// <param name="priceType">转移类型</param>
        /// <param name="isFilterByOperUnit">是否过滤操作组织</param>
        /// <returns>加工工序计划DynamicObject</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetOutSrcDataByPriceList(Context ctx, DynamicObject optPlan, DynamicObject operData, DateTime billDate, string priceType = null, bool isFilterByOperUnit = false);

        /// <summary>
        /// 批量修改工序转移执行供应商
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="supplierId">供应商</param>
        /// <param name="lstIds">待修改的转移工序Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void BulkUpdateSupplier(Context ctx, long supplierId, List<long> lstIds);

        /// <summary>
        /// 根据转入工序获取转出工序
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="operEntity">转入工序</param>
        /// <returns>转出工序DynamicObjectCollection</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetOutOperListByCurrInOp(Context ctx, DynamicObject operEntity);

        /// <summary>
        /// 校验基本单位下的辅助属性是否匹配
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="doInputAuxprop">工单标明辅助属性</param>
        /// <param name="doMaterial">物料信息</param>
        /// <param name="auxPropIdOfPrice">价格表辅助属性</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckAuxProp(Context ctx, DynamicObject doInputAuxprop, DynamicObject doMaterial, long auxPropIdOfPrice);

        /// <summary>
        /// 工序计划删除转移单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstOperPlan">工序计划集合</param>
        /// <returns>操作结果集</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult DeleteInOperTransferBill(Context ctx, List<DynamicObject> lstOperPlan);

        /// <summary>
        /// 工序计划删除转移单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstValidateOperObj">工序计划集合（其中operObj[0]指的该工单下的转入工序集合inOperObjs， operObj[1]指的该工单下的转出工序集合outOperObjs）</param>
        /// <returns>操作结果集</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult DeleteInOperTransferBillByOper(Context ctx, List<DynamicObject> lstValidateOperObj);
    }
}
