using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG.SFC.ParamOption;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 报工单
    /// </summary>
    [ServiceContract]
    public interface IOperationReportService
    {


        #region 公共业务
        /// <summary>
        /// 根据工单工序计划ID批量获取工单工序计划
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOptPlanOptId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetOptPlanOptInfo(Context ctx, List<long> lstOptPlanOptId);

        /// <summary>
        /// 根据工单工序计划ID获取工单工序计划
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optPlanOptId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetOptPlanOptInfo(Context ctx, long optPlanOptId);

        /// <summary>
        /// 获取工单工序对应的单据体数据字典
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="optPlanId">工单内码</param>
        /// <param name="seqNumber">工序号</param>
        /// <param name="operNumber">加工顺序</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, DynamicObject> GetOptPlanOptDict(Context ctx, long optPlanId, string seqNumber = null, int operNumber = 0);

        /// <summary>
        /// 反（非首序工序）向读取（工序计划）工序报工类型的实际完工数量（必须是同一个工单的）
        /// Func(当前工序,当前工序前一序的工序的实际完工数量)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="OptRptOptInfo">由工序计划构造的假报工单的工序明细</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, decimal> CalcOptRptActQty(Context ctx, DynamicObject OptRptOptInfo);

        /// <summary>
        /// (已下推的生产订单) 反（非首序工序）向读取（工序计划）工序报工类型的实际完工数量（必须是同一个工单的）
        /// Func(当前工序,当前工序前一序的工序的实际完工数量)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="OptRptOptInfo">由工序计划构造的假报工单的工序明细</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, decimal> CalcOptRptActQty4Pushed(Context ctx, DynamicObject OptRptOptInfo);
  
        /// <summary>
        /// 根据工序计划ID与加工顺序号与工序Code获取列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="OptPlanId"></param>
        /// <param name="seqNumber"></param>
        /// <param name="operNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetOptPlanRelName(Context ctx, long OptPlanId, string seqNumber, int operNumber);
        #endregion 公共业务

        /// <summary>
        /// 根据条件获取工单工序计划
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optPlanId"></param>
        /// <param name="seqNumber"></param>
        /// <param name="operNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetOptPlanOptInfo(Context ctx, long optPlanId, string seqNumber, int operNumber);

        /// <summary>
        /// 获取工序的累计合格数
        /// </summary>
        /// <param name="optPlanId"></param>
        /// <param name="seqNumber"></param>
        /// <param name="operNumber"></param>
        /// <param name="optRptInfo">报工数据包</param>
        /// <param name="isOperUnit">是否按照工序数量单位</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        decimal GetRptPassQty(long optPlanId, string seqNumber, long operNumber, DynamicObject optRptInfo, bool isOperUnit = true);

        /// <summary>
        /// 获取工序的累计完工数
        /// </summary>
        /// <param name="optPlanId"></param>
        /// <param name="seqNumber"></param>
        /// <param name="operNumber"></param>
        /// <param name="optRptInfo">报工数据包</param>
        /// <param name="isOperUnit">是否按照工序数量单位</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        decimal GetRptQty(long optPlanId, string seqNumber, long operNumber, DynamicObject optRptInfo, bool isOperUnit = true);

        /// <summary>
        /// 根据生产订单分录内码取得工单工序计划内码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="MoId"></param>
        /// <param name="MoEntryId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        long GetOptPlanByMoEntry(Context ctx, long MoId, long MoEntryId);

        /// <summary>
        /// 更新生产订单分录状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="MoEntryId">分录内码(FMOENTRYID)</param>
        /// <param name="status">要设置的状态</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool SetMoEntryStatusById(Context ctx, long MoEntryId, string status);

        /// <summary>
        /// 根据生产订单标识获取生产订单分录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstMoEntryId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoEntryCol(Context ctx, List<long> lstMoEntryId);

        /// <summary>
        /// 根据生产订单分录标识获取生产订单分录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="MoEntryId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetMoEntryInfo(Context ctx, long MoEntryId);

        /// <summary>
        /// 关联生产订单副产品完工状态为已完工
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="MoEntryId">生产订单分录标识</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool SetMoCoPrdStatus(Context ctx, long MoId, long MoEntryId, string status);
 
        /// <summary>
        /// 根据条件获取工序特性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optPlanId"></param>
        /// <param name="seqNumber"></param>
        /// <param name="operNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperCharacteristic GetOperCharacteristic(Context ctx, long optPlanId, string seqNumber, int operNumber);

        /// <summary>
        /// 根据工序ID更新工序编码信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="seqIdList">工序ID列表</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Int64> SetOptFCodeBySeq(Context ctx, List<Int64> seqIdList);

        /// <summary>
        /// 根据报工单更新工序编码信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="optRptModel">报工单实体</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Int64> SetOptFCodeByRpt(Context ctx, DynamicObject optRptModel);

        #region 消息队列对应的
        /// <summary>
        /// 取得某个工单工序的工序名称
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moId">工单id</param>
        /// <param name="seqNumber">工序号</param>
        /// <param name="operNumber">加工顺序</param>
        /// <returns></returns>
        DynamicObject GetOperNameByMOId(Context ctx, Int64 moId, String seqNumber, int operNumber);

        /// <summary>
        /// 通过生产订单分录表获取主序工序计划工单ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moId"></param>
        /// <param name="moEntryId"></param>
        /// <returns></returns>
        long GetMainSeqMOIDByMoEntry(Context ctx, Int64 moId, Int64 moEntryId);

        /// <summary>
        /// 判断是否自动产生工序计划转移
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="curOper">当前工序</param>
        /// <param name="billTypePara">生产任务单参数</param>
        /// <returns></returns>
        Tuple<bool, bool> IsAutoGenTransfer(Context ctx, DynamicObject curOper, DynamicObject billTypePara, DynamicObject optPlan);
       
        /// <summary>
        /// 是否存在入库上报工序汇报单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optPlanOptId"></param>
        /// <returns></returns>
        bool GetOperInstockOperReportEntrys(Context ctx, Int64 optPlanOptId);

        #endregion

        #region 业务接口
        /// <summary>
        /// 获取上道工序不良处理数据
        /// </summary>
        /// <param name="soEntryId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetOperProcessQuality(Context ctx, long soEntryId);

        /// <summary>
        /// 获取缺陷品缺陷类型分析
        /// </summary>
        /// <param name="soEntryId">源单分录ID</param>
        /// <returns>缺陷类型分析</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetDefectTypeAnalysis(Context ctx, long soEntryId);

        /// <summary>
        /// 根据工序ID获取工序计划单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moEntryId"></param>
        /// <param name="seqNumber"></param>
        /// <param name="operNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetOptPlanOptInfoByMOEntryId(Context ctx, long moEntryId, string seqNumber, int operNumber);

        /// <summary>
        /// 根据工单工序计划ID获取工单工序计划
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetOptPlanOptInfoById(Context ctx, long id);

        /// <summary>
        /// 计算报工活动数量
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="entityData">已缓存待设置的数据源（有可能是前端数据包，也有可能是后端从数据库加载出来的完整的合并的数据包）</param>
        /// <param name="isPushed">是否已下推</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetActivityQty(Context ctx, ExtendedDataEntity entityData, bool isPushed);

        /// <summary>
        /// 计算报工活动数量（已下推的生产订单）
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="entityData">已缓存待设置的数据源（有可能是前端数据包，也有可能是后端从数据库加载出来的完整的合并的数据包）</param>
        /// <param name="isPushed">是否已下推</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetActivityQty4Pushed(Context ctx, ExtendedDataEntity entityData, bool isPushed);

        /// <summary>
        /// 计算报工活动数量
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="operEntry">已缓存待设置的数据源（有可能是前端数据包，也有可能是后端从数据库加载出来的完整的合并的数据包）</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void CalcActivityQty(Context ctx, DynamicObject operEntry);

        /// <summary>
        /// 获取报工类型的检验类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billNo">工单单号</param>
        /// <param name="seqNumber">工序行号</param>
        /// <param name="operNumber">当前工序顺序号</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetCheckType(Context ctx, string billNo, long seqNumber, long operNumber);

        /// <summary>
        /// 根据报工单分录ID获取工序计划单调度分录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryId">分录内码</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetDispatchData(Context ctx, long entryId);

        /// <summary>
        /// 判断报检分录实体是否需要做检验，限数量、合格数、不合格数判断
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rptEntry">需要判断数据实体</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsNeedValidate(Context ctx, DynamicObject rptEntry);

        /// <summary>
        /// 获取报工单下推的上报工序报工单分录ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstMoEntryId">生产订单分录或工序计划单分录ID</param>
        /// <param name="isMoeId">对传入的ID类型做设置，true：FMOEntryId，false：FOptPlanOptID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<long> GetOptRptEntryIdsByMOEntryID(Context ctx, List<long> lstMoEntryId, bool isMoeId = true);

        /// <summary>
        /// 批量自动生成报工单缺陷登记
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="optRptObjs">报工单</param>
        /// <param name="option">参数选项</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult AutoCreateOptDefects(Context ctx, DynamicObject[] optRptObjs, OperateOption option);

        /// <summary>
        /// 反写流转卡的工单上报日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="curTime">上报日期</param>
        /// <param name="srcRptId">源单ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateSrcRptDate(Context ctx, DateTime curTime, long srcRptId);

        /// <summary>
        /// 生成报工单条码信息
        /// </summary>
        /// <param name="optRptIds">报工单内码列表</param>
        /// <param name="snIdAndTrackNumberProcessDic">序列ID和追踪号加工字典</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GenOptRptBarCode(Context ctx, object[] optRptIds, Dictionary<long, string> snIdAndTrackNumberProcessDic);

        /// <summary>
        /// 批量保存生产订单的套件包装规则关系，以及追踪对象对应的包装
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptObjects">报工单数据包</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GenPackaging(Context ctx, DynamicObject[] optRptObjects);

        /// <summary>
        /// 删除该报工单已上传的条码信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="optRptIds">报工单内码列表</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteBarCodeAndPackaging(Context ctx, IEnumerable<object> optRptIds);

        /// <summary>
        /// 判断是否不生产工序计划转移
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="curOper">当前工序</param>
        /// <param name="billTypePara">生产任务单参数</param>
        /// <param name="optPlan">工序计划</param>
        /// <param name="nextOperDic">下道工序字典集合</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsNotGenTransfer(Context ctx, DynamicObject curOper, DynamicObject billTypePara, DynamicObject optPlan, ref Dictionary<long, DynamicObjectCollection> nextOperDic);

        /// <summary>
        /// 根据生产任务单分录ID获取报工单对应ID集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstOptRptEntryId">生产任务单分录对应的报工类型工序单分录ID集合</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<long> GetOptRptIds(Context ctx, List<long> lstOptRptEntryId);

        /// <summary>
        /// 上报工序反冲消耗
        /// </summary>
        /// <param name="lstOptRptId">报工单ID集合</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<IOperationResult> CreateFeedMtrl(Context ctx, List<long> lstOptRptId);

        /// <summary>
        /// 删除上报工序反冲消耗和上报工序退料单
        /// </summary>
        /// <param name="pkIds">主键ID数组</param>
        /// <param name="srcBizBillType">来源类型</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult DeleteFeedMtrl(Context ctx, List<object> pkIds, string srcBizBillType);

        /// <summary>
        /// 删除工序倒冲退料单
        /// </summary>
        /// <param name="pkIds">主键ID数组</param>
        /// <param name="srcBizBillType">来源类型</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult DeleteReturnMtrl(Context ctx, List<object> pkIds, string srcBizBillType);

        /// <summary>
        /// 入库类型汇报后工序反冲消耗
        /// </summary>
        /// <param name="lstInStockId">缺陷处理单ID集合</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<IOperationResult> CreateFeedMtrlByInStock(Context ctx, List<long> lstInStockId);

        /// <summary>
        /// 处理工序反冲
        /// </summary>
        /// <param name="dicSiteWips">反冲物料字典</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void HandleFeedingMtrl(Context ctx, Dictionary<string, Tuple<decimal, decimal>> dicSiteWips);

        /// <summary>
        /// 根据入库类型汇报单生成工序反冲消耗单
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="dataEntitys">入库类型汇报单动态集合</param>
        void CreateFeedMaterialByInstock(Context ctx, DynamicObject[] dataEntitys);
        /// <summary>
        /// 检查序列号占用，以便后续可以添加强制占用和释放
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOptRptOnbjs"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ExecuteUpdateLotMasterService(Context ctx, List<DynamicObject> lstOptRptOnbjs);

        /// <summary>
        /// 更新条码生产序列
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstOptRpt">报工动态对象数组</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdatePrdSerialId(Context ctx, List<DynamicObject> lstOptRpt);

        /// <summary>
        /// 获取报工超划参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstRptIds">报工单据内码</param>
        /// <param name="lstRptEntryIds">报工单据明细内码</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ReportDelayAuditParam GetRptDelayAuditData(Context ctx, List<long> lstRptIds, List<long> lstRptEntryIds);
        /// <summary>
        /// Pushes inspection bills for a batch of operation report data packages and is exposed
        /// over WCF; service failures reach the caller as ServiceFault. Callers pass the full
        /// loaded DynamicObject packages, not bill IDs. The whole batch reports back through one
        /// IOperationResult, unlike CreateFeedMtrl, which returns one result per call in a list.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult AutoPushInspectBill(Context ctx, DynamicObject[] dataEntitys);
        #endregion
    }
}
