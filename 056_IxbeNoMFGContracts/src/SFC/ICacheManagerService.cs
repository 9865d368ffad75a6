using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// Shop-floor cache service contract, exposed over WCF: every member carries
    /// [OperationContract] and declares BOS.Rpc.ServiceFault as its fault type, so callers on the
    /// other side of the channel receive failures as that fault. Any member added without
    /// [OperationContract] is not part of the contract and cannot be called remotely. Optional
    /// parameters such as isQua and opSeqId are defaults only on the C# interface; a WCF proxy
    /// generated from the service metadata sees them as ordinary required parameters, so remote
    /// callers must always pass a value.
    /// </summary>
    [ServiceContract]
    public interface ICacheManagerService
    {
        /// <summary>
        /// The only operation that returns a single DynamicObject for all cached data, as opposed
        /// to the separate resource and task collections returned by LoadEQMCache and
        /// LoadMOTaskCache. Every operation takes the BOS Context as its first argument, so each
        /// call is resolved against the caller's own context.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        DynamicObject LoadAllCache(Context ctx);

        /// <summary>
        /// 获取所有资源Cache数据包
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        DynamicObjectCollection LoadEQMCache(Context ctx);

        /// <summary>
        /// 获取所有RPT任务的Cache数据包
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        DynamicObjectCollection LoadMOTaskCache(Context ctx);

        /// <summary>
        /// 清除指定的排产资源的Cache
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="eqmId">排产资源</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void ClearEQMCache(Context ctx, long wcId, long eqmId);
        /// <summary>
        /// 批量清除指定的排产资源的Cache
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstWcEqmTuple">需要清除的工作中心+排产资源内部标识的对应关系集</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void ClearEQMCacheBatch(Context ctx, List<Tuple<long, long>> lstWcEqmTuple);

        /// <summary>
        /// 清除指定的RPT派工任务Cache
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="moEntryId">生产订单分录内码</param>
        /// <param name="opSeqId">工序计划内码</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void ClearMOTaskCache(Context ctx, long wcId, long moEntryId, long opSeqId);
        /// <summary>
        /// 批量清除指定的RPT任务的Cache
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstWcOpSeqTuple">需要清除的工作中心+工序计划内部标识的对应关系集</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void ClearMOTaskCacheBatch(Context ctx, List<Tuple<long, long>> lstWcOpSeqTuple);
        /// <summary>
        /// 获取指定的排产资源Cache数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="eqmId">排产资源</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        IOperationResult GetEQMCacheObj(Context ctx, long wcId, long eqmId);

        /// <summary>
        /// 获取指定的RPT派工任务Cache数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="moEntryId">生产订单分录内码</param>
        /// <param name="opSeqId">工序计划内码</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        IOperationResult GetMOTaskCacheObj(Context ctx, long wcId, long moEntryId, long opSeqId);

        /// <summary>
        /// 重新从数据库加载指定的RPT派工任务Cache数据包，后续新增的排产资源均调用GetMOTaskCacheObj进行载入
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="moEntryId">生产订单分录内码</param>
        /// <param name="opSeqId">工序计划内码</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        IOperationResult ReLoadMOTaskCacheObj(Context ctx, long wcId, long moEntryId, long opSeqId);

        /// <summary>
        /// 重新从数据库加载制定的排产资源Cache数据包，后续新增的派工任务均调用GetEQMCacheObj进行载入
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="eqmId">排产资源</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        IOperationResult ReLoadEQMCacheObj(Context ctx, long wcId, long eqmId);

        /// <summary>
        /// 针对已经存在排产资源Cache的工作中心，逐出并重新初始化MO Task的Cache数据包，场景：工序计划变更重算
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void InitTaskCacheByWC(Context ctx,long wcId);

        /// <summary>
        /// 更改批次CacheMO Task缓存中的标识位
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="trackNo">批次号</param>
        /// <param name="isQua">是否需检验</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void SetRptTaskNextProcess(Context ctx,long wcId,string trackNo,bool isQua=true);

        /// <summary>
        /// 注册返修工序开工的片区的MOTask缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryId">生产订单分录内码</param>
        /// <param name="opSeqId">工序计划内码</param>
        /// <param name="trackNoEnum">批次号集合</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void RegisterReworkSeqTaskCache(Context ctx, long moEntryId,long opSeqId ,IEnumerable<string> trackNoEnum);

        /// <summary>
        /// 根据生产订单分录重新从数据库读取报工Task信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryIds">生产订单分录内码集合</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        IOperationResult LoadMOTaskCacheByMOEntryIds(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 根据生产订单分录重新从数据库读取报工Task信息(仅加载 不返回数据)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryIds">生产订单分录内码集合</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void LoadMOTaskCacheByMOEntryIdsNoRst(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 更新缓存中相应的属性(目前仅用于RPT保存审核时，同步缓存中状态；及同步批量拆分单的批次话动中，同步实际话动数量)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="seqId">工序计划内码</param>
        /// <param name="trackNo">批次</param>
        /// <param name="opNo">工序</param>
        /// <param name="isAudit">是否审批</param>
        /// <param name="isQua">是否需检验</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void UpdateWriteBackRptCache(Context ctx, long wcId, long seqId,int opNo, string trackNo, bool isAudit, bool isQua);

        /// <summary>
        /// 返修质检合格更新RPT缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="trackNo">批次号</param>
        /// <param name="isChangedMtrl">是否外购</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void UpdateReworkQuaRptCache(Context ctx,long wcId,string trackNo,bool isChangedMtrl);

        /// <summary>
        /// 首检功能更新Cache中的是否首检中
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="trackNo">批次号</param>
        /// <param name="psId">生产订单BOM</param>
        /// <param name="firstCheckStatus">首检状态</param>
        /// <param name="opSeqId">当前工序计划信息</param>
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        [OperationContract]
        void UpdateFirstCheckStatus(Context ctx, long wcId, string trackNo, long psId, string firstCheckStatus, long opSeqId);

        /// <summary>
        /// 反注册EQM
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="eqmId">排产资源</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void DeregisterEQMCache(Context ctx, long wcId, long eqmId);

        /// <summary>
        /// 批量清除指定的RPT任务的Cache
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryIds">拆分前的生产订单分录id集</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void ClearMOTaskCacheByMOEntryIds(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// Takes a work centre, a scheduled resource and a production-order BOM id and returns a
        /// string. It has the same three keys as the resource lookup in GetOpSeqId, but without the
        /// opSeqId argument, so the process step is not given by the caller.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        string ReportBill(Context ctx, long wcId,long eqmId,long psId);

        /// <summary>
        /// 获取相应工序计划的信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        /// <param name="eqmId">排产资源</param>
        /// <param name="psId">生产订单BOM</param>
        /// <param name="opSeqId">有值代表精确定位；没值代表根据资源后续的工序找最小</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        long GetOpSeqId(Context ctx, long wcId, long eqmId, long psId, long opSeqId=0);

        /// <summary>
        /// 根据工作中心获取相关排产资源缓存信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wcId">工作中心</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        IOperationResult GetMOTaskCacheByWC(Context ctx, long wcId);

        /// <summary>
        /// Accepts a list of production-order entry ids and returns one DynamicObject per result
        /// row as a List rather than an IOperationResult. Callers therefore get no operation-level
        /// messages or success flag from this call, only the objects, and should expect an empty or
        /// partial list when ids are not found.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        List<DynamicObject> GetMoInfos(Context ctx, List<long> moEntryIds);


        /// <summary>
        /// 根据RPT工序计划加载Cache
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rptEntryIds">工序报工内码集</param>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void InitRptTaskCacheByOptEntryId(Context ctx, List<long> rptEntryIds);
    }
}
