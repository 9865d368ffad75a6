using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.QM
{
    /// <summary>
    /// 不良品评审接口
    /// </summary>
    public interface IMRBReviewService
    {
        #region 仅使用数量下传检验
        /// <summary>
        /// 根据仅使用数量计算且保存检验单策略下值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrbDatas">不良品评审单集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetPolicyQty(Context ctx, DynamicObject[] mrbDatas);
        #endregion

        #region 非检验单
        /// <summary>
        /// 不良品评审写入源头策略下值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrbDatas">不良品评审单集合</param>
        /// <param name="businessType">业务类型</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetWriteBackQty(Context ctx, DynamicObject[] mrbDatas, string businessType);

        /// <summary>
        /// 不良品评审写入源头策略下值(优先是否有领料单，其次是生产订单继续，返工单，采购订单)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrbDatas">不良品评审单集合</param>
        /// <param name="businessType">业务类型</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetWriteBackQtyByTopToDown(Context ctx, DynamicObject[] mrbDatas, string businessType);
        #endregion

        #region 处理IB检验策略数据
        /// <summary>
        /// 写入IB检验策略
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrbDatas"></param>
        /// <param name="delMrbEntryIds">删除的IB策略下的评审单ids</param>
        /// <param name="value">状态值</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void AddIBPolicysByMRB(Context ctx, DynamicObject[] mrbDatas, List<long> delMrbEntryIds, object value);

        /// <summary>
        /// 删除IB检验策略
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrbIds"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DelIBPolicysByMRB(Context ctx, object[] mrbIds);

        /// <summary>
        /// 更新源头策略评审状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrbIds">明细Id集合</param>
        /// <param name="value">状态值</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetSrcMRBStatus(Context ctx, object[] mrbIds, object value);
        #endregion

        #region 非检验单
        /// <param name="ctx"></param>
        /// <param name="btMrbIds">源头单据类型=》评审单ds_materialreviewentry的ids</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, List<DynamicObject>> GetSourceQtyByMrbId(Context ctx, Dictionary<string, List<long>> btMrbIds);

        /// <param name="ctx"></param>
        /// <param name="BillFormId">目标单单据ID</param>
        /// <param name="selRow">源单的各种信息</param>
        /// <param name="businessType"></param>
        /// <param name="mrbEntryId">评审单明细</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Tuple<List<DynamicObject>, long> GetTargetBillData(Context ctx, string BillFormId, ListSelectedRow selRow, string businessType, long mrbEntryId);
        /// <summary>
        /// 生产入库转倒粒创建倒冲领料
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntitys">数据实体</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult CreateBackFlushEntrysForMrbReviewBill(Context ctx,List<DynamicObject> dataEntitys);

        /// <summary>
        /// 清空序列号明细的关联缺陷数量，bos根据特定条件处理
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrbDatas">不良品评审单集合</param>
        /// <param name="businessType">业务类型</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ClearLinkDefectQtyForSerialEntry(Context ctx, DynamicObject[] mrbDatas, string businessType);
        #endregion

        /// <summary>
        /// 检验单检验方式明细检验
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryInfo">位置为检验业务类型，值为检验单明细ids</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, Dictionary<long, IGrouping<long, DynamicObject>>> GetInspectUsePolicyDetail(Context ctx, Dictionary<string, List<long>> entryInfo);

        /// <summary>
        /// 检验入库单明细存在审核的不良品评审单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrbBillIds">评审单ids</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsAudit(Context ctx, List<long> mrbBillIds);

        /// <summary>
        /// 创建缺陷作业单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntitys">评审单实体</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult AutoPushDefectProcessBill(Context ctx, List<DynamicObject> dataEntitys);

        /// <summary>
        /// 获取系统自定义策略对应的写回策略
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="policy">系统自定义策略</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="customPolicys">系统自定义写回策略基础资料数据</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetWriteBackPolicyByCustomPolicy(Context ctx, string policy, string businessType, DynamicObjectCollection customPolicys);

        /// <summary>
        /// 获取检验单数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ibEntryIds">检验单明细Id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetInspectBillInfo(Context ctx, List<long> ibEntryIds);

        /// <summary>
        /// 获取当前检验单明细下的的评审单数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="instockIds">检验单明细内码</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, IGrouping<long, DynamicObject>> GetMRBBillInfoByInstockIds(Context ctx, List<long> instockIds);
    }
}
