using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.SFC;
using IxbeNo.Core.MFG.SFC.ReworkConsole;
using IxbeNo.Core.MFG.SFS.ParamOption;
using IxbeNo.MFG.SFS.Common.Core;
using IxbeNo.MFG.SFS.Common.Core.ReturnValue;
using System.ServiceModel;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// GenRejectsBatch and ForceComplete have no OperationContract attribute, so they are not
    /// exposed as remote operations and can only be called in-process. Several other names here are
    /// overloaded, such as Receive, GetReworkConsoleData, InitCache4Seq and
    /// GetProductInputMaterial. WCF needs a distinct operation name for each overload before this
    /// contract can be hosted.
    /// </summary>
    [ServiceContract]
    public interface IReworkConsoleService
    {
        #region 工序收工

        /// <summary>
        /// 工序收工
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptEntryIdLst">工序回车报工id集合</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult Receive(Context ctx, List<long> optRptEntryIdLst, bool isBatchOperation = false);

        /// <summary>
        /// 工序收工
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptEntryIdLst">工序回车报工id集合</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult Receive(Context ctx, bool isPad, List<long> optRptEntryIdLst, bool isBatchOperation = false);
        #endregion

        #region

        /// <summary>
        /// 生成不良品
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcOptRptEntryIds">工序回车报工id集合</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void GenRejects(Context ctx, List<long> srcOptRptEntryIds, List<long> reworkRptIds, List<SFSGetBadItemsResult> lstTypeSelectItems);

        /// <summary>
        /// 批量生成不良品
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reworkRptIds"></param>
        /// <param name="srcRptEntryIds"></param>
        /// <returns></returns>
        IOperationResult GenRejectsBatch(Context ctx, object[] reworkRptIds, IEnumerable<long> srcRptEntryIds);

        #endregion

        #region 复制

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="oldReworkRptEntryId">原返工上报内部工序id</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult Copy(Context ctx, long oldReworkRptEntryId);

        #endregion

        #region 获取返工上报内部工序 

        /// <summary>
        /// 获取返工上报内部工序数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptEntryId">返工、工序回车报工上报内部工序</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ReworkConsoleData GetReworkConsoleData(Context ctx, long optRptEntryId, bool isBatchOperation = false);
        #endregion

        #region 获取返工上报内部工序完工入库数据
        /// <summary>
        /// 获取返工上报内部工序数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptEntryId">返工、工序回车报工上报内部工序</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ReworkConsoleData GetReworkConsoleData(Context ctx, bool isPad, long optRptEntryId, bool isBatchOperation = false, bool isPrdResetOper = false);
        #endregion

        #region 返工手机登记合格品

        /// <summary>
        /// 返工手机登记合格品
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult QualifiedRpt(Context ctx, List<long> optRptEntryIdLst, bool isBatchOperation = false);
        #endregion

        #region 返工完工
        /// <summary>
        /// 获取返工完工数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptEntryIdLst">返工上报内部工序id</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ReworkCompleteData GetReworkCompleteData(Context ctx, List<long> optRptEntryIdLst, bool isBatchOperation = false);

        /// <summary>
        /// 调返工上报内部工序完工服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reworkCompleteData">返工完工数据</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult ReworkComplete(Context ctx, ReworkCompleteData reworkCompleteData, bool isBatchOperation = false);

        #endregion

        #region 解返工上报内部工序完工

        /// <summary>
        /// 调解返工上报内部工序完工服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptEntryIdLst">返工上报内部工序集合</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult UnComplete(Context ctx, List<long> optRptEntryIdLst, bool isBatchOperation = false);

        /// <summary>
        /// Forced completion takes the same id list and batch flag as UnComplete, but it is not
        /// marked as an operation, so remote clients cannot reach it.
        /// </summary>
        IOperationResult ForceComplete(Context ctx, List<long> optRptEntryIdLst, bool isBatchOperation = false);

        #endregion

        #region 获取返工上报内部工序id集合

        /// <summary>
        /// 获取返工上报内部工序id集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="codeLst">编码集合</param>
        /// <param name="reworkStatus">返工状态</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<Tuple<long, string>> GetRptEntryIdLst(Context ctx, List<string> codeLst, string reworkStatus);

        /// <summary>
        /// 获取返工上报内部工序id集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="codeLst">编码集合</param>
        /// <param name="reworkStatus">返工状态</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<Tuple<long, string, string>> GetRptEntryDataLst(Context ctx, List<string> codeLst, string reworkStatus = null);

        /// <summary>
        /// 获取返工上报单ids
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="codeLst"></param>
        /// <param name="snId"></param>
        /// <param name="rptEntryId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<long> GetRptIdLst(Context ctx, List<string> codeLst, ref long snId, ref long rptEntryId);
        #endregion

        #region 手持机返工接收
        /// <summary>
        /// 手持机返工接收
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="codeLst">编码集合</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult CodeReceive(Context ctx, List<string> codeLst);
        #endregion

        #region 获取物料信息
        /// <summary>
        /// 获取物料信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="code">编码</param>
        /// <param name="orgId">组织</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ScanMaterialInfo GetMaterialInfo(Context ctx, string code, long orgId);
        #endregion

        #region 获取批量返工数据
        /// <summary>
        /// 获取批量返工数据
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<Tuple<long, long>> GetBatchRptIdTupleLst(Context ctx, List<long> optRptEntryIdLst, string reworkStatus);
        #endregion

        /// <summary>
        /// 获取返工上报单集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptEntryIdLst"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<long> GetReworkRptIds(Context ctx, List<long> optRptEntryIdLst);

        /// <summary>
        /// 获取不良记录集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptEntryIdLst"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<long> GetRejectIds(Context ctx, List<long> rptEntryIdLst);

        /// <summary>
        /// 获取返工上报单Ids
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptEntryIdLst"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<long, List<long>> GetReworkRptIdDics(Context ctx, List<long> optRptEntryIdLst);

        /// <summary>
        /// 批量提交不良品数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rejectsBatchObj"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult BatchCommitRejects(Context ctx, DynamicObject rejectsBatchObj);

        /// <summary>
        /// 初始化cache数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reworkEntryLst"></param>
        /// <param name="isNewSeq"></param>
        /// <param name="isForward"></param>
        /// <returns></returns>
        [Obsolete("请使用InitCache4Seq(Context ctx,DynamicObject optPlanObj,List<DynamicObject> reworkEntryLst,bool isNewSeq, bool isForward)，用于解决序列任务配置了并行机器")]
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void InitCache4Seq(Context ctx, List<DynamicObject> reworkEntryLst, bool isNewSeq, bool isForward);

        /// <summary>
        /// 初始化cache数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optPlanObj"></param>
        /// <param name="reworkEntryLst"></param>
        /// <param name="isNewSeq"></param>
        /// <param name="isForward"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void InitCache4Seq(Context ctx, DynamicObject optPlanObj, List<DynamicObject> reworkEntryLst, bool isNewSeq, bool isForward);

        /// <summary>
        /// 当前工序是否最后一道工序
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool IsLastOperFinish(Context ctx, long entryId);
        #region 生产令号、生产令号
        /// <summary>
        /// 获取生产令号、生产令号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptId">返工、工序回车报工</param>
        /// <param name="optRptEntryId">返工、工序回车报工上报内部工序</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<NetworkCtrlResult> GetOptPlanNoAndStartNetCtrl(Context ctx, long optRptId, long optRptEntryId);
        #endregion
        /// <summary>
        /// 扫码返工上报
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="scanCode">扫码内容</param>
        /// <param name="scanTaskObj">扫码任务对象</param>
        /// <param name="equipmentId">设备</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        SFSReturnInfo<SFSDefaultResult> ScanReport(Context ctx, string scanCode, RPTTaskCacheVO4ReworkConsole scanTaskObj, long equipmentId);
        /// <summary>
        /// 返工回退
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tupObjs"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void RollBack(Context ctx, Tuple<DynamicObject, DynamicObject> tupObjs);
        /// <summary>
        /// 关联投入序列号查询返工上报单
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetReworkOptRpt(Context ctx, RPTTaskCacheVO4ReworkConsole scanTaskObj);
        /// <summary>
        /// 获取不良记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optId"></param>
        /// <param name="optEntryId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetRejectInfo(Context ctx, long optId, long optEntryId);
        /// <summary>
        /// This overload looks up the input material by report entry id. Its sibling below does the
        /// same lookup from a serial number and a routing id.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        long GetProductInputMaterial(Context ctx, long rptEntryId);

        /// <summary>
        /// 获取当前工序返工成品对应的投入序列号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="trackNum">序列号</param>
        /// <param name="processId">工艺路线ID</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        long GetProductInputMaterial(Context ctx, String trackNum, long processId);
        /// <summary>
        /// 获取返工序列号以及待检序列号的投入物料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="snId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetInputMaterialsBySn(Context ctx, long snId, bool isReworkMOBill);
    }
}
