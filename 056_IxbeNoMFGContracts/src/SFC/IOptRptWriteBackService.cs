/*
 * Declares the write-back service contract for operation plan, production order, dispatch,
 * transfer and stock-in quantities and statuses. Every method takes a Kingdee BOS Context first,
 * then ids, DynamicObject rows or id-keyed dictionaries. Most methods return void, and the
 * Instock, OutSrcInStock and AutoInstock families return operation results. Most members carry
 * OperationContract and FaultContract(ServiceFault), so under WCF they are exposed as operations
 * whose failures can travel as ServiceFault. WriteOptPlanQty4NoTransBill,
 * WriteOptPlanQty4NoTransBillByInspect and one OutSrcInStock overload carry neither attribute. The
 * interface holds no state and sets no order of calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.SFC.ParamOption;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 工序计划 数量更新接口
    /// </summary>
    public interface IOptRptWriteBackService
    {
        /// <summary>
        /// 回写工序计划 累计合格数量 根据 手工数
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanQuaQtyByVal(Context ctx, List<long> lstOptPlanOptld, List<decimal> baseVals);

        /// <summary>
        /// 回写工序计划 不良数量 根据 手工数
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanFailQtyByVal(Context ctx, List<long> lstOptPlanOptld, List<decimal> baseVals);

        /// <summary>
        /// 回写工序计划 报废数量 根据 手工数
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanScrapQtyByVal(Context ctx, List<long> lstOptPlanOptld, List<decimal> baseVals);

        /// <summary>
        /// 回写工序计划 物料报废数量 根据手工数
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanMatScrapQtyByVal(Context ctx, List<long> lstOptPlanOptld, List<decimal> baseVals);

        /// <summary>
        /// 更新工序计划汇报数量 根据手工数
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanReportQtyByVal(Context ctx, List<long> lstOptPlanOptld, List<decimal> baseVals);


        /// <summary>
        /// 回写工序计划合格数量 根据单据字段
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanQuaQtyByField(Context ctx, DynamicObject[] OptEntryObjs, List<long> lstOptPlanOptld, string tgtBaseField, string tgtBaseUnitField, bool isForward);

        /// <summary>
        /// 回写工序计划不良数量 根据单据字段
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanFailQtyByField(Context ctx, DynamicObject[] OptEntryObjs, List<long> lstOptPlanOptld,List<string> lstTgtBaseField, string tgtBaseUnitField, bool isForward);

        /// <summary>
        /// 回写工序计划报废数量 根据单据字段
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanScrapQtyByField(Context ctx, DynamicObject[] OptEntryObjs, List<long> lstOptPlanOptld,  string tgtBaseField, string tgtBaseUnitField, bool isForward);

        /// <summary>
        /// 回写工序计划物料报废数量 根据单据字段
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanMatScrapQtyByField(Context ctx, DynamicObject[] OptEntryObjs, List<long> lstOptPlanOptld, string tgtBaseField, string tgtBaseUnitField, bool isForward);

        /// <summary>
        /// 回写工序计划汇报数量 根据单据字段
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanReportQtyByField(Context ctx, DynamicObject[] OptEntryObjs, List<long> lstOptPlanOptld, string tgtBaseField, string tgtBaseUnitField, bool isForward);

        /// <summary>
        /// 更新工序计划数据，通用
        /// </summary>
        /// <param name="tableName">默认T_SFC_OPERPLANNINGDETAIL_B</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanQty(Context ctx, Dictionary<string, string> dictUptField, List<long> lstOptPlanOptld, List<decimal> baseVals, string tableName = "T_SFC_OPERPLANNINGDETAIL_B");

        /// <summary>
        /// 工序汇报 -> 工序计划，转换出工序转移单
        /// </summary>
        /// <param name="tgtSrcMapping">预先转换的工序转移单 key: 工序计划ID, value: 工序转移单Id</param>
        /// <param name="optRptEntryIds">明细单据体ID集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void OptPlan2TransBill(Context ctx, DynamicObject[] optRptObjs, Dictionary<long, long> tgtSrcMapping = null,List<long> optRptEntryIds=null);

        /// <summary>
        /// 工序转移单   （手工生成[上工序为工序计划]）
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DelteOptTransfers(Context ctx, DynamicObject[] optRptObjs, Dictionary<long, long> tgtSrcMapping = null);

        /// <summary>
        /// 更新工序计划统计字段
        /// </summary>
        void WriteOptPlanQty4NoTransBill(Context ctx, DynamicObject[] optRptObjs);

        /// <summary>
        /// 更新工序计划统计字段（检验单操作）
        /// </summary>
        void WriteOptPlanQty4NoTransBillByInspect(Context ctx, DynamicObject[] inspectBills, string operationName);

        #region ---生产订单/行更新----

        /// <summary>
        /// 回写生产订单累计合格数量
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteMoQuaQtyByVal(Context ctx, List<long> lstMoEntryId, List<decimal> baseVals);

        /// <summary>
        /// 回写生产订单累计合格数量 根据单据字段
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteMoQuaQtyByField(Context ctx, DynamicObject[] optEntryObjs, List<long> lstMoEntryId, string baseField, bool isForward);

        /// <summary>
        /// 回写生产订单累计不良品数量
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteMoFailQtyByVal(Context ctx, List<long> lstMoEntryId, List<decimal> baseVals);


        /// <summary>
        ///回写生产订单累计不良品数量 根据单据字段
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteMoFailQtyByField(Context ctx, DynamicObject[] optEntryObjs, List<long> lstMoEntryId,List<string> lstBaseFields, bool isForward);


        /// <summary>
        ///回写生产订单累计不良品数量（质检用）
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteMoFailQty4Qc(Context ctx, DynamicObject[] optEntryObjs, List<long> lstMoEntryId, List<string> lstBaseFields, bool isForward);

        #endregion

        /// <summary>
        /// 更新工序计划活动完成数量（工序汇报单审核时需求   更新不良品数量、报废数量、合格接收数量、物料报废数量）
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanActivitiesQty(Context ctx, DynamicObject[] optEntryObjs, List<long> lstOptPlanOptld, bool isForwad);

        #region ---   工序计划、生产订单 状态管理   ---
        /// <summary>
        /// The two field-name strings are passed in rather than fixed, so the same operation can
        /// read the linked ids from any document rows in optEntryObjs that expose those fields.
        /// operationName is forwarded as a plain string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanMoStatus(Context ctx, DynamicObject[] optEntryObjs, string moEntryField, string optPlanOptField, string operationName);
        /// <summary>
        /// It takes only the plan operation field name, not an order entry field. A second method
        /// with the same quantity name ends in Auto and takes plan operation ids directly instead
        /// of document rows.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanFirstTransInQtyManual(Context ctx, DynamicObject[] optEntryObjs, string optPlanOptField, string operationName);

        /// <summary>
        /// （按数量方式管理接收状态）传入转移单/工序汇报单
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanMoStatusByQty(Context ctx, DynamicObject[] targetObjs, string moEntryField, string optPlanOptField, string operationName);

        /// <summary>
        /// It works from plan operation ids already collected by the caller. tgtForm is a form
        /// identifier string passed alongside operationName.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanStatusByQty(Context ctx, List<long> lstOptPlanOptId, string operationName, string tgtForm);

        /// <summary>
        /// This overload takes order entry ids and an operation name. A second WriteMOStatus
        /// further down takes a dictionary from entry id to a string value instead, so callers pick
        /// the overload by argument type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteMOStatus(Context ctx, List<long> lstMoEntryId, string operationName);

        /// <summary>
        /// Entry ids plus two free strings, operationName and type. The next method takes the same
        /// string pair but reads its rows from targetObjs.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOperOutGroupStatus(Context ctx, List<long> lstEntryId, string operationName,string type);

        /// <summary>
        /// This is the document-object counterpart of WriteOperOutGroupStatus. The caller passes
        /// whole transfer objects rather than a prepared id list.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOperOutGroupByOptTran(Context ctx, DynamicObject[] targetObjs, string operationName, string type);
        // 转移单反审 使用
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteMOStatus(Context ctx, Dictionary<long, string> lstMoEntryAndBillDate);

        // 工序接收 使用，  上工序为  外协工序/工序计划 工序接收单  审核/反审核 通用
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanFirstTransInQtyAuto(Context ctx, List<long> lstOptPlanOptld, string operationName);

        #endregion

        #region ---更新生产订单汇报数量----

        /// <summary>
        /// 更新生产单据体汇报数量 （委外订单下推委外用料清单）
        /// </summary>
        /// <param name="isForward">正向更新 操作</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteMoEntryReportQtyByField(Context ctx, DynamicObject[] tgtEntryObjs, List<long> lstMoEntryld, string tgtBaseField, string tgtBaseUnitField, bool isForward);

        #endregion

        #region -- 更新生产订单/行数量 --

        /// <summary>
        /// 回写生产订单基本单位 的汇报 数量
        /// </summary>
        /// <param name="tgtSrcMapping">key: 工序汇报Entity主键, value: 生产订单Entity主键</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanMoBaseRpt(Context ctx, Dictionary<long, long> tgtSrcMapping, DynamicObject[] tgtObjects, string operationName);

        /// <summary>
        /// 回写生产订单基本单位 的汇报 数量
        /// </summary>
        /// <param name="tgtSrcMapping">key: 工序转移Id, value: 工序计划Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanMoBaseTrans(Context ctx, Dictionary<long, DynamicObject> tgtSrcMapping, DynamicObject[] tgtObjects, string operationName);


        /// <summary>
        /// 更新工序汇报 接口人实绩 实际完工数量
        /// </summary>
        /// <param name="dicRptEntrys">key:  工序汇报单据体ID,value: 工序汇报对象</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptRptOperUnitQty(Context ctx, Dictionary<long, DynamicObject> dicRptEntrys, string operationName);

        /// <summary>
        /// 录入生产汇报单后，自动新建入库  键：工序汇报Entity主键， 值：DynamicObject dr  ,单据体对象
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void OptRptAutoCheckInStorage(Context ctx, Dictionary<long, DynamicObject> dicRptEntrys);

        /// <summary>
        /// This overload works from report entry ids instead of a dictionary of entry objects.
        /// judgeBillType is optional and is true when the caller omits it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void OptRptAutoCheckInStorage(Context ctx, List<long> lstOptRptEntrys, bool judgeBillType = true);

        /// <summary>
        /// Unlike the List&lt;long&gt; parameters elsewhere in this contract, the ids are typed as
        /// object. Any id type compiles at the call site, and converting them is left to the
        /// implementation.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void OptTransAutoCheckInStorage(Context ctx, List<object> transListIds);

        /// <summary>
        /// 录入生产汇报单后，自动新建质检 键：工序汇报Entity主键， 值：DynamicObject dr  ,单据体对象
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void OptRptAutoCheckInspectionSheet(Context ctx, Dictionary<long, DynamicObject> dicRptEntrys);

        /// <summary>
        /// 工序汇报时间更新生产订单工序
        /// </summary>
        /// <param name="lstRptEntryId"> 工序汇报单据体ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanRptActTime(Context ctx, List<long> lstRptEntryId, string operationName, OperateOption option = null);

        /// <summary>
        /// 生产汇报过账回写调用生产订单工序排产
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void CallOperScheduling(Context ctx, List<long> lstRptEntryIds, OperateOption option = null);

        /// <summary>
        /// 工序汇报 -> 回写  共用方法  按钮级、非按钮级通用
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteBackOptPlanMoCommon(Context ctx, Dictionary<long, OptRptWriteBackParam> srcQtyMapping, bool isForward);
        #endregion

        #region --- 派工管理业务数量 ---

        /// <summary>
        /// 根据生产汇报单 -> 更新派工单业务数量
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteDispatchDetail4Rpt(Context ctx, DynamicObject[] optRptObjs, int direction);
        /// <summary>
        /// The reject entries come as a List&lt;DynamicObject&gt;, whereas WriteDispatchDetail4Rpt
        /// takes an array. The int direction argument has the same shape as in that method.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteDispatchDetail4Rejects(Context ctx, List<DynamicObject> optRejectEntries, int direction);

        /// <summary>
        /// 更新派工单业务数量 （根据业务数，其他单据反审核回写，一下字段传反向数据：T_MFG_DispatchDetail_R）
        /// </summary>
        /// <param name="optRptEntryIdQty">//生业务数,key: 生产汇报单据体ID， value: 业务数（单位为基本单位）</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteDispatchDetailByBaseQty(Context ctx, Dictionary<long, decimal> optRptEntryIdQty, int direction);
        #endregion

        #region  ---工序转移单---

        /// <summary>
        /// 根据工序汇报单明细（B）生成工序转移单
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GenOperTransBillsByRptEntry(Context ctx, List<long> lstRptEntryIds);

        /// <summary>
        /// 根据工序汇报单明细（B）生成工序转移单
        /// </summary>
        /// <param name="lstRptEntryIds">工序汇报单明细ID</param>
        /// <param name="tgtSrcMapping"> 工序汇报单与工序转移单映射表</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GenOperTransBillsByRptEntry(Context ctx, List<long> lstRptEntryIds, List<Tuple<long, long>> tgtSrcMapping, string sourceId);

        /// <summary>
        /// This overload differs from the Tuple list overload only in the mapping type. Dictionary
        /// keys are unique, so each key here maps to one value, while the tuple list can repeat a
        /// key with several values.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GenOperTransBillsByRptEntry(Context ctx, List<long> lstRptEntryIds, Dictionary<long, long> tgtSrcMapping, string sourceId);

        /// <summary>
        /// 根据工序汇报单明细（B）删除工序转移单
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DelOperTransBillsByRptEntry(Context ctx, List<long> lstRptEntryIds);
        #endregion

        #region ---暂时无用---
        /// <summary>
        /// 正向/反向更新工序活动完成数量
        /// </summary>
        /// <param name="lstRptEntryIds">工序汇报EntryIds</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteBackActivityQtyByRptEntry(Context ctx, string operationName, List<long> lstRptEntryIds);
        #endregion

        #region ---外协工序---

        /// <summary>
        /// 更新委外订单 实际耗时
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void CalcWorkHourByOptRptId(Context ctx, string operationName, List<long> lstOptRptIds);

        #endregion

        #region ---不良记录处理单---
        /// <summary>
        /// 不良记录处理单 - 写数量
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteBack4DefProcess(Context ctx, DynamicObject[] defProcessObjs, string operationName);

        /// <summary>
        /// The review bill objects and an operation name are the only inputs. Which rows and
        /// quantities are affected is decided by the implementation from those objects.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteBackByMRBReViewBill(Context ctx, DynamicObject[] MRBReViewObjs, string operationName);

        /// <summary>
        /// It has the same parameter list as WriteBackByMRBReViewBill. The method name is spelled
        /// MRBeView here, and callers must use it exactly as declared.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteBackTransByMRBeViewBill(Context ctx, DynamicObject[] MRBReViewObjs, string operationName);

        #endregion

        #region ---不良记录处理单 写工序转移单---
        /// <summary>
        /// 工序返修 / 超领 /余料回入 ->写DefProcess表
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteBack4DefProcessToTrans(Context ctx, DynamicObject[] defProcessObjs, string operationName);
        #endregion

        // 返修领料单/调拨单/销售出库单/生产投料单
        #region 更新工序转移单返修领料

        /// <summary>
        /// 更新工序转移单返修领料
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanReWorkQtyByVal(Context ctx, List<long> lstOptPlanOptld, List<decimal> baseVals);
        #endregion

        #region 更新生产派工返修领料
        /// <summary>
        /// It takes the same id list and decimal list shape as WriteOptPlanReWorkQtyByVal. The two
        /// methods are distinguished only by name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanReSelQtyByVal(Context ctx, List<long> lstOptPlanOptld, List<decimal> baseVals);
        #endregion

        #region 返修完工入库更新生产订单下工序
        /// <summary>
        /// It has the same id list and decimal list signature as the two methods above it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOptPlanReFinishQtyByVal(Context ctx, List<long> lstOptPlanOptld, List<decimal> baseVals);
        #endregion

        #region 合格确认生成生产入库单
        /// <summary>
        ///  合格确认生成生产入库单
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Instock(Context ctx, List<long> lstOptRptEntrys, List<long> matchedEntryIds);

        /// <summary>
        /// This overload adds convertRuleId, a string naming the conversion rule, on top of the
        /// report entry and matched entry lists.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Instock(Context ctx, List<long> lstOptRptEntrys, List<long> matchedEntryIds, string convertRuleId);
        #endregion

        // 返修完工入库
        #region 返修完工入库 合格确认生成生产入库单
        /// <summary>
        ///  合格确认生成生产入库单
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Instock(Context ctx, List<long> lstOptRptEntrys, List<long> matchedEntryIds,
            Dictionary<long, long> FailInstockStockId);

        /// <summary>
        /// This overload extends the FailInstockStockId overload with a second long-to-long
        /// dictionary, FailInstockStockLocId. Callers can then supply a location id as well as a
        /// stock id per key.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Instock(Context ctx, List<long> lstOptRptEntrys, List<long> matchedEntryIds,
            Dictionary<long, long> FailInstockStockId,
            Dictionary<long, long> FailInstockStockLocId);
        #endregion

        // 工序接收单（外协工序）,合格确认生成generateStockInAll 
        #region  工序接收单（外协工序）: 审核-生成销售发货单-下推销售出库单
        /// <summary>
        /// 审核自动生成销售订单-下推销售出库单
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult OutSrcInStock(Context ctx, List<long> lstTransEntrys, List<long> matchedEntryIds, string convertRuleId);

        /// <summary>
        /// allStockName pairs two longs per key through a Tuple, so each key carries two ids in one
        /// entry instead of two parallel dictionaries.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult OutSrcInStock(Context ctx, List<long> lstTransEntrys, List<long> matchedEntryIds, string convertRuleId,
            Dictionary<long, Tuple<long, long>> allStockName);

        /// <summary>
        /// Unlike the other two OutSrcInStock overloads, it has no matchedEntryIds parameter and
        /// carries no OperationContract or FaultContract attribute. The stock and location ids
        /// arrive as two separate dictionaries.
        /// </summary>
        IOperationResult OutSrcInStock(Context ctx, List<long> lstTransEntrys, string convertRuleId,
            Dictionary<long, long> failInstockStockId,
            Dictionary<long, long> failInstockStockLocId);

        #endregion

        // 返修单/返工单 反写工序接受 下工序返修选择数量字段
        #region  返修单/返工单 反写工序接受 下工序返修选择数量字段
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteDispathDetailsReworkSelQtyByVal(Context ctx, List<long> lstDispEntryId, List<decimal> baseVals);
        #endregion

        // 返修单/返工单 反写工序接受 下工序完工选择数量字段
        #region  返修单/返工单 反写工序接受 下工序完工选择数量字段
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteDispathDetailsFinishSelQtyByVal(Context ctx, List<long> lstDispEntryId, List<decimal> baseVals, bool isBaseQty);
        #endregion

        #region 修复工序转移单的质检数量
        /// <summary>
        /// It takes transfer bill ids only and returns nothing. Any outcome is left to side effects
        /// or exceptions raised by the implementation.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void RepairTransWriteBackQty4QM(Context ctx, List<long> lstTransIds);
        #endregion

        #region 按入库规则提交
        /// <summary>
        /// It returns a list of operation results instead of the single IOperationResult that
        /// Instock returns.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<IOperationResult> AutoInstock(Context ctx, List<long> lstOptRptEntrys, List<long> matchedEntryIds);

        /// <summary>
        /// It reports success as a bool and returns error text through a ref string. Because of
        /// ref, the caller must pass an already assigned variable, which the implementation may
        /// overwrite.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool AutoInstockBySchedule(Context ctx, Dictionary<long,string> dicRptEntryIdAndBillNoSeq, ref string ErrorMessage);
        #endregion

        /// <summary>
        /// isForward has the same shape as the ByField methods' flag and is passed with the
        /// documents being processed.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateOptPlanWastageQty(Context ctx, DynamicObject[] DataEntitys, bool isForward);

        /// <summary>
        /// It takes only the report objects, with no direction flag or operation name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateOptPlanOtherFields(Context ctx, DynamicObject[] optRptObjs);

        #region --锁机列表取流程
        /// <summary>
        /// It returns void and has no out parameter, so a failed check can only surface as an
        /// exception. Under the declared FaultContract, that exception can be carried as
        /// ServiceFault. The table names are passed in as strings.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void CheckExistInStock(Context ctx, string sTableName, string sBillTableName, List<long> sIdLst);

        /// <summary>
        /// This overload adds entryLst, a list of entry ids, alongside the header ids in sIdLst.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void CheckExistInStock(Context ctx, string sTableName, string sBillTableName, List<long> sIdLst, List<long> entryLst);

        #endregion
    }
}
