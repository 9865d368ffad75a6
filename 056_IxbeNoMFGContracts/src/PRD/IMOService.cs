/*
 * Declares the remote contract for production-order work. It covers state transfers, copying BOM
 * data into PPBOM and simulated-PPBOM entities, id-based lookups that return untyped DynamicObject
 * rows, and void updates to order-entry fields and quantities. Each member takes a Context as its
 * first argument, and most accept lists of header or entry ids so that one call covers a batch.
 * Members carrying OperationContract and FaultContract(ServiceFault) declare their failures as
 * ServiceFault faults. Three members carry neither attribute. Many names are overloaded, so C#
 * overload resolution on the argument types decides which signature a call binds to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PRD.ParamOption;

namespace IxbeNo.MFG.Contracts.PRD
{
    /// <summary>
    /// 个人代码分离-1023： MOServices
    /// </summary>
    public interface IMOService
    {
        /// <summary>
        /// This is the first of three MOStateTransfer overloads and the only one taking bare entry
        /// ids. The other two take ExtendedDataEntity instances and differ only in whether the
        /// operation is a FormOperation or a string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult MOStateTransfer(Context ctx, IEnumerable<long> moEntryIds, string operation, OperateOption option);
        /// <summary>
        /// The caller supplies loaded entry entities instead of ids, and the operation comes as a
        /// FormOperation object. Passing a string instead binds to the next overload.
        /// </summary>
        [OperationContract]
		[FaultContract(typeof(ServiceFault))]
        IOperationResult MOStateTransfer(Context ctx, IEnumerable<ExtendedDataEntity> moEntryDataEntities, FormOperation formOperation, OperateOption option);
        /// <summary>
        /// This overload has the same entity input as the one above. The third argument's type
        /// alone, string versus FormOperation, picks between them.
        /// </summary>
        [OperationContract]
		[FaultContract(typeof(ServiceFault))]
        IOperationResult MOStateTransfer(Context ctx, IEnumerable<ExtendedDataEntity> moEntryDataEntities, string operation, OperateOption option);
        /// <summary>
        /// This is the base SynsBomToPPBOM overload. It takes entry data plus a dictionary from
        /// string keys to lists of long ids and reports the outcome through the returned
        /// IOperationResult.
        /// </summary>
        [OperationContract]
		[FaultContract(typeof(ServiceFault))]
        IOperationResult SynsBomToPPBOM(Context ctx, List<DynamicObject> lstMoEntryDatas, Dictionary<string, List<long>> dicMoentryId);
        /// <summary>
        /// A literal true or false as the fourth argument binds here rather than to the
        /// OperateOption overload, because bool and OperateOption do not convert to each other.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SynsBomToPPBOM(Context ctx, List<DynamicObject> lstMoEntryDatas, Dictionary<string, List<long>> dicMoentryId, bool ignoreReserveLinkChangeService);
        /// <summary>
        /// A null fourth argument cannot convert to bool, so a call such as SynsBomToPPBOM(ctx,
        /// rows, dict, null) resolves to this overload rather than the bool one.
        /// </summary>
        [OperationContract]
		[FaultContract(typeof(ServiceFault))]
        IOperationResult SynsBomToPPBOM(Context ctx, List<DynamicObject> lstMoEntryDatas, Dictionary<string, List<long>> dicMoentryId, OperateOption option);
        /// <summary>
        /// This lookup takes entry ids and returns a DynamicObjectCollection. Callers read the
        /// returned columns by name, so their shape is fixed by the implementation and not by this
        /// signature.
        /// </summary>
        [OperationContract]
		[FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMaterialInfo(Context context, List<long> moEntryId);
        /// <summary>
        /// This lookup is keyed by the header id list MOId, unlike the entry-id lookups around it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection MOBillEntryStateByMOId(Context context, List<long> MOId);
        /// <summary>
        /// The Obsolete attribute makes callers compiling against this member get a warning
        /// pointing them to the same-named overload. Its ids arrive as one string whose format the
        /// signature does not fix.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [Obsolete("该方法已过期，请使用同名的重载方法。")]
        DynamicObjectCollection GetMoEntitysByPPBOMEntityIDs(Context ctx, string strPPBOMEntryIds);
        /// <summary>
        /// This overload takes ids as List&lt;long&gt;, so callers pass ids directly instead of
        /// composing a string. Its List&lt;long&gt; argument type distinguishes it from the
        /// obsolete string overload.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoEntitysByPPBOMEntityIDs(Context ctx, List<long> ppbomEntryIds);
        /// <summary>
        /// This single-id GetMoEntryStatus returns one DynamicObject. The next overload handles a
        /// list, and a third further down adds an isEntryId switch and a status filter.
        /// </summary>
        [OperationContract]
		[FaultContract(typeof(ServiceFault))]
        DynamicObject GetMoEntryStatus(Context ctx, long lMoEntryId);
        /// <summary>
        /// This is the batch form of the lookup above. A List&lt;long&gt; argument binds here,
        /// while a single long binds to the previous overload.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoEntryStatus(Context ctx, List<long> lMoEntryId);
        /// <summary>
        /// This batch lookup takes entry ids and returns one DynamicObjectCollection for the whole
        /// list.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoEntryRelatedBillNo(Context ctx, List<long> lMoEntryId);
        /// <summary>
        /// This single header-id lookup returns one DynamicObject. The overload that follows takes
        /// a list instead.
        /// </summary>
        [OperationContract]
		[FaultContract(typeof(ServiceFault))]
        DynamicObject GetMoStatus(Context ctx, long lMoId);
        /// <summary>
        /// This is the list form of GetMoStatus, chosen over the single-id form purely by argument
        /// type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoStatus(Context ctx, List<long> lMoId);
        /// <summary>
        /// isSuspend defaults to 0. A call passing only ctx and entryIdList therefore sends 0, and
        /// the result for the whole list comes back as one bool.
        /// </summary>
        [OperationContract]
		[FaultContract(typeof(ServiceFault))]
        bool SuspendMoEntryByEntryId(Context ctx, List<long> entryIdList, int isSuspend = 0);
        /// <summary>
        /// This takes entry ids plus a backFlushType string and answers with a List&lt;long&gt;
        /// rather than a bool, so the batch's outcome is reported as ids.
        /// </summary>
        [OperationContract]
		[FaultContract(typeof(ServiceFault))]
        List<long> IsFitBackFlush(Context ctx, List<long> MoEntryIds, string backFlushType);
        /// <summary>
        /// Entry ids for the given header ids come back as one flat List&lt;long&gt;, so the result
        /// alone does not show which header each entry belongs to.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<long> GetMoEntryIdsByMoIds(Context ctx, List<long> lMoIds);
        /// <summary>
        /// This lookup is keyed by PPBOM header ids. The next member is its counterpart keyed by
        /// PPBOM entry ids.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoInfoByPPBomId(Context ctx, List<long> lstPPBomId);
        /// <summary>
        /// This is the entry-level counterpart of the PPBOM-id lookup above.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoEntityIdsByPPBomEntityId(Context ctx, List<long> lstPPBomEntityId);
        /// <summary>
        /// Unlike its neighbours, this member carries neither OperationContract nor FaultContract,
        /// and it returns a single bool for the whole id list.
        /// </summary>
        bool IsSamePrdOrg(Context ctx, List<long> Ids);
        /// <summary>
        /// This lookup takes entry ids. The next member runs a similar lookup keyed by header ids
        /// (lMoId).
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoEntryStockLimit(Context ctx, List<long> lMoEntryId);
        /// <summary>
        /// This is the header-id variant of the entry-id lookup just above.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoEntryStockLimitById(Context ctx, List<long> lMoId);
        /// <summary>
        /// This lookup takes two separate id lists, MoEntryIdList and PRDReprotBill, and returns
        /// their data as one row collection.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoEntryStockandRPTSelectBill(Context ctx, List<long> MoEntryIdList, List<long> PRDReprotBill);

        /// <summary>
        /// This lookup takes entry ids and returns rows as a DynamicObjectCollection.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoLotAuxPropInfo(Context ctx, List<long> lstMoEntryId);
        /// <summary>
        ///  校验是否可以进行某种单据操作[单据状态]
        /// </summary>
        /// <param name="allowDocStatus">允许单据状态</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoDocStatus(Context ctx, bool isEntryId, List<long> lsKeyId, List<Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus> allowDocStatus = null);
        /// <summary>
        ///  校验是否可以进行某种单据操作[作废状态]
        /// </summary>
        /// <param name="allowCancelStatus">允许作废状态</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoCancelStatus(Context ctx, bool isEntryId, List<long> lsKeyId, List<Kingdee.BOS.Core.Enums.BOSEnums.Enu_CancelStatus> allowCancelStatus = null);
        /// <summary>
        ///  校验是否可以进行某种单据操作[调度状态]
        /// </summary>
        /// <param name="allowStatus">允许单据状态</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoEntryStatus(Context ctx, bool isEntryId, List<long> lsKeyId, List<Enu_MOREQ_Status> allowStatus = null);
        /// <summary>
        ///  校验是否可以进行某种单据操作[调度状态]
        /// </summary>
        /// <param name="isSuspend">暂停状态</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoEntrySuspend(Context ctx, bool isEntryId, List<long> lsKeyId, int isSuspend = -1);
        /// <summary>
        /// This takes both a header id and an entry id and returns a single DynamicObject rather
        /// than a collection.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetSampleMoe(Context ctx, long lMoId, long lMoEntryId);
        /// <summary>
        /// This method is void and receives an array of ExtendedDataEntity header entities, so any
        /// effect shows up on those entities or in storage rather than in a return value.
        /// </summary>
        [OperationContract]
		[FaultContract(typeof(ServiceFault))]
        void SetDefWorkShop(Context ctx, ExtendedDataEntity[] headEntityDataes);
        /// <summary>
        /// This member lacks OperationContract. It returns a Dictionary keyed by long, so if moIds
        /// holds the same id twice the result still has at most one entry for it.
        /// </summary>
        Dictionary<long, String> GetMoTypeByMoId(Context ctx, List<long> moIds);
        /// <summary>
        /// This member also lacks OperationContract. It returns a plain List&lt;string&gt;, so
        /// unlike the dictionary above, the type does not tie each string to its id.
        /// </summary>
        List<string> GetMoBillNOByMoId(Context ctx, List<long> moIds);
        /// <summary>
        /// This is a void update over entry ids controlled by the isAdd flag. The next member uses
        /// the same flag shape with a different id list.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void PrepareUpdateMoPrepareMtrlQy(Context ctx, List<long> lstPrepareMtrlMoEntryIds, bool isAdd);
        /// <summary>
        /// This has the same bool isAdd shape as the member above but is keyed by maeIds instead of
        /// order-entry ids.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateMatchQtyByMA(Context ctx, List<long> maeIds, bool isAdd);
        /// <summary>
        /// Although it takes a single entry id, it returns a collection, so one entry can yield
        /// several rows.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoEntrySelQty(Context ctx, long moEntryId);
        /// <summary>
        /// This lookup is keyed by lstMoKey and returns its rows as a DynamicObjectCollection.
        /// </summary>
        [OperationContract]
		[FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoPlanEntity(Context ctx, List<long> lstMoKey);
        /// <summary>
        /// 拆分生产订单
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SplitMoBill(Context ctx, long moBillId, long rowId, DynamicObject moBillSplitRow);
        /// <summary>
        /// 获取生产订单新行实体集合数据，用于产品聚合页面新增产品时初始化数据使用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moMeta">生产订单元数据</param>
        /// <param name="count">新增行数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMORowDataObject(Context ctx, FormMetadata moMeta, int count);

        /// <summary>
        /// 根据生产订单单据体同步到模拟BOM单据体
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryData">生产订单单据体实体数据集</param>
        /// <param name="dicMoentryId">传入的LstMo单据体Id字典，Key为子单据体id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SyncBomToSimulatedPPBOM(Context ctx, List<DynamicObject> moEntryData, Dictionary<string, List<long>> dicMoentryId);
        /// <summary>
        /// 根据生产订单计算模拟bom
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryData">生产订单单据体实体数据集</param>
        /// <param name="dicMoentryId">传入的LstMo单据体Id字典，Key为子单据体id</param>
        /// <param name="option">操作参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetSimulatedPPBOM(Context ctx, List<DynamicObject> moEntryData, Dictionary<string, List<long>> dicMoentryId, OperateOption option = null);
        /// <summary>
        /// 根据生产订单单据体同步到模拟BOM单据体
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryData">生产订单单据体实体数据集</param>
        /// <param name="dicMoentryId">传入的LstMo单据体Id字典，Key为子单据体id</param>
        /// <param name="isSkip">若生产订单替代BOM被跳过后同步跳过变更单(不存在于模拟BOM中，且跳过替代BOM case)，默认为true同步跳过</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SyncBomToSimulatedPPBOM(Context ctx, List<DynamicObject> moEntryData, Dictionary<string, List<long>> dicMoentryId, bool isSkip = true);

        /// <summary>
        /// This five-parameter overload is reached only when deleteSkipRow is supplied explicitly,
        /// for example by name. C# prefers a candidate that fills no defaults, so a three-argument
        /// call binds to the overload without optional parameters. A call that also gives isSkip
        /// binds to the four-parameter overload.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SyncBomToSimulatedPPBOM(Context ctx, List<DynamicObject> moEntryData, Dictionary<string, List<long>> dicMoentryId, bool isSkip = true, bool deleteSkipRow = false);

        /// <summary>
        /// 根据副产品获取主产品行Id
        /// </summary>
        /// <returns>Dictionary key 副产品行Id Value 主产品行Id</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, long> GetMainProductEntryIdByCoby(Context ctx, List<long> cobyMoEntryIds);

        /// <summary>
        /// This void update works on in-memory DynamicObject entries. The next member takes only
        /// ids, so callers holding loaded entry objects use this one.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateNoStockInQty(Context ctx, List<DynamicObject> moEntryDatas);

        /// <summary>
        /// This is the id-only counterpart of UpdateNoStockInQty. Because no objects are passed in,
        /// everything it updates must be located from moEntryIds alone.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateNoStockInQtyInDB(Context ctx, List<long> moEntryIds);
        /// <summary>
        /// 获取生产订单行绑定的日历实体数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moeIds">生产订单ID或者生产订单下行Id的列表</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, DynamicObject> GetMoEntryLinkCalendarData(Context ctx, object[] moeIds);
        /// <summary>
        /// 根据生产订单Id或者生产订单下行Id批量更新生产订单行下某个表中的某个字段，并更新表中时间戳字段
        /// </summary>
        /// <param name="ctx">执行上下文</param>
        /// <param name="moeIds">生产订单Id或者生产订单下行Id的列表</param>
        /// <param name="tableName">表名</param>
        /// <param name="fieldName">字段名</param>
        /// <param name="objValue">字段新值</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetMoentryFieldInfo(Context ctx, List<long> moeIds, string tableName, string fieldName, object objValue);
        /// <summary>
        /// This takes a single production-org id and returns a List&lt;DynamicObject&gt; rather
        /// than a DynamicObjectCollection, unlike most lookups here.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetFlexProductLines(Context ctx, long prdOrgId);
        /// <summary>
        /// This has the same argument and return shape as GetFlexProductLines above: one org id in,
        /// a List&lt;DynamicObject&gt; out.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetLatestSelLines(Context ctx, long prdOrgId);

        /// <summary>
        /// 用于更新生产订单领料数量字段
        /// </summary>
        /// <param name="ctx">文本信息</param>
        /// <param name="moEntryId">生产订单分录Id</param>
        /// <param name="isCount">是否重新计算</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateMoPickQty(Context ctx, List<long> moEntryId, bool isCount = false);

        /// <summary>
        /// 根据生产订单Id获取生产汇报信息
        /// </summary>
        /// <param name="ctx">文本信息</param>
        /// <param name="moEntryid">生产订单分录Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoRptInfoByEntryId(Context ctx, List<long> moEntryid);

        /// <summary>
        /// 生产统计：工作台调用清单
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMOAnalysisData(Context ctx, string userName, DateTime dtNow);

        /// <summary>
        /// 生产统计：工作台图表调用清单
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMOQtyOfThisWeek(Context ctx, string userName, DateTime dtNow);

        /// <summary>
        /// 根据生产订单Id获取一级子项域二级子项
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoInfoByMoEntryId(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 根据生产订单模拟bom计划需求日期到系统模拟bom
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="roeData">生产订单实体集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult UpdatePPBOMNeedDateFromMO(Context ctx, IEnumerable<DynamicObject> roeData, bool cantainChanged = false);

        /// <summary>
        /// 客户端状态--工单强制关闭，解决平台报错问题
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ClearForceCloseReason(Context ctx, List<long> moEntryid);

        /// <summary>
        /// 删除生产订单联产品
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult DeleteLCProdcut(Context ctx, List<long> moIds, List<long> moEntryIds);

        /// <summary>
        /// 根据生产订单分录Id获取预计入库时间
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetConveryDateByMoEntryIds(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// This takes nothing but the Context and returns a string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string MoInit(Context ctx);

        /// <summary>
        /// 根据生产订单分录Id获取生产订单明细数据
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetDetailMoInfoByMoEntryId(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 根据生产订单分录Id获取生产订单副产品采购订单数据
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetCobyEntityBySelectEntryIds(Context ctx, List<long> lstMoEntryIds);

        /// <summary>
        /// 根据生产订单分录Id获去是否启用了序列号管理
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection HaveSerialNumberByEntryIds(Context ctx, List<long> entryIds);

        /// <summary>
        /// 根据生产订单分录ID拿到互检数据与入库物料进行 非同一物料，互检物料 的抛出异常
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, IGrouping<long, DynamicObject>> GetMoChNotAuditDatas(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// This lookup is keyed by a formId string rather than by ids and returns rows.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetBillTypeUnAudit(Context ctx, string formId);

        /// <summary>
        /// 更新计划开工日期
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ModifyMoConveyDate(Context ctx, UpdateMoConveyDateOption option, IOperationResult result);

        /// <summary>
        /// The values are IGrouping&lt;long, DynamicObject&gt;, the shape LINQ GroupBy produces, so
        /// each key maps to one group of rows. GetMoChNotAuditDatas above returns the same shape.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, IGrouping<long, DynamicObject>> GetOperationPlanningByMoEntryId(Context ctx, List<long> moEntryIdLst);
    }
}
