using IxbeNo.BD.Contracts.MFG;
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts.SUB;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.QM;
using Kingdee.BOS.Log;
using IxbeNo.MFG.Common.BusinessEntity;
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Core.Metadata.PreInsertData.DataType;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 面向基础资料的接口实现类
    /// </summary>
    public class MFGServiceImplForBD : IMFGServiceForBD
    {
        #region 序列号相关接口
        /// <summary>
        /// 返回物料产品入库单的序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds">入库单id</param>
        /// <param name="instockType">入库类型</param>
        /// <returns></returns>
        public DynamicObjectCollection GetMoRptToInStkSNInfo(Context ctx, List<long> entryIds, string instockType)
        {
            // The single instock type is wrapped in a one-element list so this overload reuses the
            // list-based call on IInStockService; passing null yields a list holding one null
            // entry, not an empty list.
            return AppServiceContext.GetService<IInStockService>().GetMoRptToInStkSNInfo(ctx, entryIds, new List<string>() { instockType });
        }

        /// <summary>
        /// 返回物料产品入库单的序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds">入库单id</param>
        /// <returns></returns>
        public DynamicObjectCollection GetMoRptToInStkSNInfo(Context ctx, List<long> entryIds)
        {
            // No instock type is passed here, so any filtering by type is left to
            // IInStockService's own overload rather than to this class.
            return AppServiceContext.GetService<IInStockService>().GetMoRptToInStkSNInfo(ctx, entryIds);
        }

        /// <summary>
        /// 取得生产任务单序列号信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">生产任务单明细ID集合</param>
        /// <returns>生产任务单序列号信息</returns>
        public DynamicObjectCollection GetMoToInStkSNInfo(Context ctx, List<long> entryIds)
        {
            // Reads serial numbers keyed by production-order entry IDs, not by instock entry IDs
            // as the two methods above do.
            return AppServiceContext.GetService<IInStockService>().GetMoToInStkSNInfo(ctx, entryIds);
        }

        /// <summary>
        /// 返回生产汇报单序列号的信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId">物料id</param>
        /// <param name="orgId">组织id</param>
        /// <param name="stackStatus">库存状态</param>
        /// <returns></returns>
        public DynamicObjectCollection GetSerialNosByMtrl(Context ctx, List<long> materialId, List<long> orgId, List<string> stackStatus)
        {
            // All three filters are lists, so a caller can query several materials, organizations
            // and stock statuses in one round trip.
            return AppServiceContext.GetService<IMoRptService>().GetSerialNosByMtrl(ctx, materialId, orgId, stackStatus);
        }
        /// <summary>
        /// 通过MoId返回生产订单的生产类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moIds"></param>
        /// <returns></returns>
        public Dictionary<long, string> GetMoTypeByMoId(Context ctx, List<long> moIds)
        {
            // The result is keyed by order ID; an ID absent from the dictionary cannot be told
            // apart from an order with no type unless the caller checks ContainsKey.
            return AppServiceContext.GetService<IMOService>().GetMoTypeByMoId(ctx, moIds);
        }
        /// <summary>
        /// 通过物料Id返回生产汇报单的序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId">物料</param>
        /// <returns></returns>
        public DynamicObjectCollection GetMoRptSerialNosByMtrl(Context ctx, long materialId)
        {
            // Takes one material ID, unlike GetSerialNosByMtrl, which takes lists plus
            // organization and status filters.
            return AppServiceContext.GetService<IMoRptService>().GetMoRptSerialNosByMtrl(ctx, materialId);
        }

        /// <summary>
        /// 获取生产订单序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds">生产订单分录ID集合</param>
        /// <returns></returns>
        public DynamicObjectCollection GetMoSNInfo(Context ctx, List<long> entryIds)
        {
            // Serial data for production orders comes from IMoSNService, not from IMOService,
            // which serves the order type lookup above.
            return AppServiceContext.GetService<IMoSNService>().GetMoSNInfo(ctx, entryIds);
        }

        #endregion

        #region 进度条相关接口
        /// <summary>
        /// 获取后台任务的执行状态等
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public IxbeNo.Core.MFG.Common.TaskProgressItem GetTaskProgressItemById(Context ctx, string taskId)
        {
            // The task ID is passed through as given; what comes back for an unknown ID is decided
            // by ITaskProgressService.
            return AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId);
        }
        #endregion
        #region 表单注册了父子标识
        /// <summary>
        /// 生产领料单 - 批号、序列号信息，不含表头
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="entryId">生产领料单分录内码</param>
        /// <returns></returns>
        public DynamicObjectCollection GetPickMtrlSerialInfo(Context ctx, List<long> entryId)
        {
            // Each call resolves the service from AppServiceContext, so this class holds no state
            // and keeps no service reference between calls.
            return AppServiceContext.GetService<IPickMtrlService>().GetPickMtrlSerialInfo(ctx, entryId);
        }

        /// <summary>
        /// 生产用料清单-批号、序列号信息(不含表头)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetFeedMtrlSerialInfo(Context ctx, List<long> entryId)
        {
            return AppServiceContext.GetService<IFeedMtrlService>().GetFeedMtrlSerialInfo(ctx, entryId);
        }
        /// <summary>
        /// 委外补料单 - 批号、序列号信息，不含表头
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="entryId">委外补料单分录内码</param>
        /// <returns></returns>
        public DynamicObjectCollection GetSubFeedMtrlSerialInfo(Context ctx, List<long> entryId)
        {
            return AppServiceContext.GetService<ISUBFeedMtrlService>().GetSubFeedMtrlSerialInfo(ctx, entryId);
        }
        /// <summary>
        /// 委外领料单-批号、序列号信息(不含表头)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetSubPickMtrlSerialInfo(Context ctx, List<long> entryId)
        {
            return AppServiceContext.GetService<ISUBPickMtrlService>().GetSubPickMtrlSerialInfo(ctx, entryId);
        }
        /// <summary>
        /// 生产退料单 - 批号、序列号信息，不含表头
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="entryId">生产退料单分录内码</param>
        /// <returns></returns>
        public DynamicObjectCollection GetReturnMtrlSerialInfo(Context ctx, List<long> entryId)
        {
            // Return documents use IReturnMtrService for three methods in this region; all take
            // entry IDs rather than material IDs.
            return AppServiceContext.GetService<IReturnMtrService>().GetReturnMtrlSerialInfo(ctx, entryId);
        }

        /// <summary>
        /// 委外退料单 - 批号、序列号信息，不含表头
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="entryId">委外退料单分录内码</param>
        /// <returns></returns>
        public DynamicObjectCollection GetSubReturnMtrlSerialInfo(Context ctx, List<long> entryId)
        {
            return AppServiceContext.GetService<ISUBReturnMtrService>().GetSubReturnMtrlSerialInfo(ctx, entryId);
        }

        /// <summary>
        /// 获取生产退料单序列号
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="entryId">生产退料单序列内码</param>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerable<DynamicObject> GetReturnMtrlStkAppSNInfo(Context ctx, List<long> entryId)
        {
            // Returns IEnumerable rather than DynamicObjectCollection, so callers that need a
            // count or indexing must materialize it first.
            return AppServiceContext.GetService<IReturnMtrService>().GetReturnMtrlStkAppSNInfo(ctx, entryId);
        }

        /// <summary>
        /// 获取生产退料单序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetReturnMtrlStkAppValidateSnInfo(Context ctx, List<long> entryId)
        {
            return AppServiceContext.GetService<IReturnMtrService>().GetReturnMtrlStkAppValidateSnInfo(ctx, entryId);
        }

        /// <summary>
        /// 返回生产订单序列号的信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId">物料id</param>
        /// <returns></returns>
        public DynamicObjectCollection GetMoSerialNosByMtrl(Context ctx, long materialId)
        {
            return AppServiceContext.GetService<IMoSNService>().GetMoSerialNosByMtrl(ctx, materialId);
        }
        #endregion

        #region 杂项

        #region 没有在主控台注册为父子标识、BaseData调用
        /// <summary>
        /// 由源单Id集合、验证数据、验证数据类型返回验证比第一次多出的数据内容
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="baseDataFromId">要验证的基础资料FormId</param>
        /// <param name="datas">要验证的比对数据</param>
        /// <param name="id">指定内码</param>
        /// <param name="pkType">主键类型</param>
        /// <param name="resultCount">返回结果数</param>
        /// <returns>未被验证的数据集合</returns>
        public List<BaseDataRefResult> GetExitsDataRefResults(Context ctx, string baseDataFromId, List<BaseDataRefItem> datas, object id, Type pkType, int resultCount)
        {
            // The single-id overload also passes resultCount, which the generic overload below
            // does not take.
            return AppServiceContext.GetService<ICommonService>().GetExitsDataRefResults(ctx, baseDataFromId, datas, id, pkType, resultCount);
        }

        /// <summary>
        /// 由源单Id集合、验证数据、验证数据类型返回验证比第一次多出的数据内容
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId"></param>
        /// <param name="datas"></param>
        /// <param name="ids"></param>
        /// <param name="pkType"></param>
        /// <returns></returns>
        public List<BaseDataRefResult> GetExitsDataRefResults<T>(Context ctx, string baseDataFromId, List<BaseDataRefItem> datas, IEnumerable<T> ids, Type pkType)
        {
            // The type parameter T flows through unchanged to ICommonService, so the element type
            // of ids must match what that service expects for pkType.
            return AppServiceContext.GetService<ICommonService>().GetExitsDataRefResults<T>(ctx, baseDataFromId, datas, ids, pkType);
        }

        #endregion
        /// <summary>
        /// 判断单据是否需要检查预警
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billName"></param>
        /// <param name="materialId"></param>
        /// <returns></returns>
        public bool CheckRefItemsIsNeedWarm(Context ctx, string billName, long materialId)
        {
            // The answer depends on both the bill name and the material, so one bill name can give
            // different results per material.
            return AppServiceContext.GetService<ICommonService>().CheckRefItemsIsNeedWarm(ctx, billName, materialId);
        }

        /// <summary>
        /// 由源单Id集合、验证数据、验证数据类型返回验证比第一次多出的数据内容
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="baseDataFromId">要验证的基础资料FormId</param>
        /// <param name="datas">要验证的比对数据</param>
        /// <param name="id">基础资料内码</param>
        /// <param name="pkType">主键类型</param>
        /// <returns>未被验证的数据集合</returns>
        public List<BaseDataRefResult> GetAllExitsDataRefResults(Context ctx, string baseDataFromId,
            List<BaseDataRefItem> datas, object id, Type pkType)
        {
            // Differs from GetExitsDataRefResults by having no resultCount argument.
            return AppServiceContext.GetService<ICommonService>().GetAllExitsDataRefResults(ctx, baseDataFromId, datas, id, pkType);
        }

        /// <summary>
        /// 依据基础资料表单Id、指定参数返回验证数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId">要验证的基础资料FormId</param>
        /// <param name="datas"></param>
        /// <returns></returns>
        public List<BaseDataRefItem> GetBaseDataRefItem(Context ctx, string baseDataFromId,
            List<ObjectTypeRef> datas)
        {
            return AppServiceContext.GetService<ICommonService>().GetBaseDataRefItem(ctx, baseDataFromId, datas);
        }

        /// <summary>
        /// 更新物料的跳批（物料BOM）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="virMtrlIds"></param>
        /// <param name="nonVirMtrlIds"></param>
        public void UpdateSkipBatch(Context ctx, List<long> virMtrlIds, List<long> nonVirMtrlIds)
        {
            // Virtual and non-virtual materials arrive in separate lists, and both are handed to
            // IBOGaldeRo in a single call.
            AppServiceContext.GetService<IBOGaldeRo>().UpdateSkipBatch(ctx, virMtrlIds, nonVirMtrlIds);
        }

        #region 杂项
        /// <summary>
        /// 获取退料申请序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId">物料</param>
        /// <returns></returns>
        public DynamicObjectCollection GetReturnMtrlAppSerialNosByMtrl(Context ctx, long materialId)
        {
            return AppServiceContext.GetService<IReturnMtrlAppQcService>().GetReturnMtrlAppSerialNosByMtrl(ctx, materialId);
        }

        /// <summary>
        ///  获取领料单分录未检验的序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcEntryId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetPickMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId)
        {
            return AppServiceContext.GetService<IPickMtrlService>().GetPickMtrlUnAppSerialInfo(ctx, srcEntryId);
        }
        /// <summary>
        /// 依据物料ID、使用组织ID返回BOMID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dicMtrlAndUseOrgIds">物料、使用组织键值对集合</param>
        /// <returns>根据逻辑返回对应的BOMID</returns>
        public List<long> GetBomIdByMtrlAndUseOrgIds(Context ctx, Dictionary<long, long> dicMtrlAndUseOrgIds)
        {
            // A dictionary allows one use organization per material ID, so a material cannot be
            // asked for under two organizations in one call.
            return AppServiceContext.GetService<IBOGaldeRo>().GetBomIdByMtrlAndUseOrgIds(ctx, dicMtrlAndUseOrgIds);
        }

        /// <summary>
        /// 获取生产补料单未检验的序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcEntryId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetFeedMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId)
        {
            return AppServiceContext.GetService<IFeedMtrlService>().GetFeedMtrlUnAppSerialInfo(ctx, srcEntryId);
        }

        /// <summary>
        /// 获取委外退料单序列号
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="entryId">委外退料单序列内码</param>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerable<DynamicObject> GetSubRtnMtrlAppSNInfo(Context ctx, List<long> entryId)
        {
            // This calls GetSubReturnMtrlSerialInfo, the same method GetSubReturnMtrlSerialInfo
            // above uses, so both return the same rows for the same entry IDs.
            return AppServiceContext.GetService<ISUBReturnMtrService>().GetSubReturnMtrlSerialInfo(ctx, entryId);
        }
        /// <summary>
        /// 获取委外退料申请序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId">物料</param>
        /// <returns></returns>
        public DynamicObjectCollection GetSubRtnMtrlAppSerialNosByMtrl(Context ctx, long materialId)
        {
            // Subcontract return-application serials come from ISubRtnMtrlAppService, while the
            // production counterpart uses IReturnMtrlAppQcService.
            return AppServiceContext.GetService<ISubRtnMtrlAppService>().GetReturnMtrlAppSerialNosByMtrl(ctx, materialId);
        }

        /// <summary>
        ///  获取委外领料单分录未检验的序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcEntryId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetSubPickMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId)
        {
            // The unchecked subcontract pick serials are served by
            // ISubRtnMtrlAppService.GetPickMtrlSnInfo, not by ISUBPickMtrlService.
            return AppServiceContext.GetService<ISubRtnMtrlAppService>().GetPickMtrlSnInfo(ctx, srcEntryId);
        }

        /// <summary>
        /// 获取委外补料单序列号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcEntryId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetSubFeedMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId)
        {
            // Likewise served by ISubRtnMtrlAppService.GetFeedMtrlSnInfo rather than
            // ISUBFeedMtrlService.
            return AppServiceContext.GetService<ISubRtnMtrlAppService>().GetFeedMtrlSnInfo(ctx, srcEntryId);
        }

        /// <summary>
        /// 获取批量换算关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRateKeys"></param>
        /// <returns></returns>
        public Dictionary<string, IxbeNo.Core.BD.UnitConvert> GetUnitConvertRates(Context ctx, List<string> lstRateKeys)
        {
            // ICommonService is fully qualified here because more than one ICommonService can be
            // in scope through the imported namespaces.
            return AppServiceContext.GetService<IxbeNo.MFG.Contracts.ICommonService>().GetUnitConvertRates(ctx, lstRateKeys);
        }
        #endregion
        #endregion
    }
}
