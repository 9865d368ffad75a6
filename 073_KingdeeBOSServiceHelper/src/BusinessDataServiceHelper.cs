/*
 * Provides static wrappers around the platform's operation, view, save, draft, submit, status,
 * delete, audit, track, allocate and business-data services, each bound to the Context passed in.
 * Most methods follow one pattern: obtain a service from ServiceFactory, forward the arguments
 * unchanged, and close the service in a finally block so it is released whether the call returns
 * or throws. Write helpers such as Save, Draft, Submit, Delete, Audit, Disassembly and Merge
 * create an OperateOption when the caller passes null, and some force IgnoreWarning off when a
 * batch holds more than one record. A few methods carry their own logic: the save overloads that
 * choose SaveAndAudit from an option flag, the Fluid layout check, filter-scheme loading, and SQL
 * report keyword deletion, which reuses this class's own Delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Core.Metadata.SystemElement;
using Kingdee.BOS.Core.Objects.Group;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.BusinessEntity.BillType;

using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.BusinessFlow;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 单据相关服务帮助类 (BusinessDataService)
    /// </summary>
    /// <remarks>
    /// 此类为静态类,其下含多个与单据相关的服务帮助方法
    /// 其中,服务构造方法有一个是公共BOS的运行时上下文变量Context做为参数. 为了使用方便,某些方法提供了无Context参数的方法.
    /// 此类方法的参数ctx得通过运行时上下文获得,为一个公共BOS运行时上下文的单例,名字叫Context.
    /// </remarks>
    public static class BusinessDataServiceHelper
    {
        /// <summary>
        /// Forwards the entities to IOperationService.TryValidate for the named operation and
        /// returns the ValidateContext that service builds. The timing point defaults to Client,
        /// and the option may stay null because it is passed through unchanged rather than
        /// defaulted as in the save and audit helpers.
        /// </summary>
        public static ValidateContext TryValidate(
            Context ctx
            , BusinessInfo info
            , IEnumerable<DynamicObject> dataEntities
            , string operationNumber
            , Enum_TimingPoint timingPoint = Enum_TimingPoint.Client
            , OperateOption option = null
           )
        {
            // The service is acquired before the try block, so if acquisition itself throws, the
            // finally block never runs CloseService on a reference that was never assigned.
            IOperationService op = ServiceFactory.GetOperationService(ctx);
            try
            {
                return op.TryValidate(ctx, info, dataEntities, operationNumber, timingPoint, option);
            }
            finally
            {
                // Runs on both a normal return and an exception from the service call, so each
                // helper releases the service it opened; the class has no fields, so no service
                // instance outlives a single call.
                ServiceFactory.CloseService(op);
            }
        }

        /// <summary>
        /// Validates in-memory DynamicObjects for the named operation and returns the service's
        /// IOperationResult as is; this helper does not inspect the result, so callers must check
        /// it themselves.
        /// </summary>
        public static IOperationResult Validate(
            Context ctx
            , BusinessInfo info
            , DynamicObject[] obj
            , string operationNumber
            , Enum_TimingPoint timingPoint = Enum_TimingPoint.Client
            , OperateOption option = null
           )
        {
            IOperationService op = ServiceFactory.GetOperationService(ctx);
            try
            {
                var result = op.Validate(ctx, info, obj, operationNumber, timingPoint, option);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(op);
            }
        }

        /// <summary>
        /// Key-based counterpart of the entity overload: primary keys go to the operation service
        /// instead of loaded objects, and the option is forwarded even when null.
        /// </summary>
        public static IOperationResult Validate(Context ctx,
                       BusinessInfo info,
                       Object[] pkArray,
                       string operationNumber,
                       Enum_TimingPoint timingPoint = Enum_TimingPoint.Client,
                       OperateOption option = null)
        {
            IOperationService op = ServiceFactory.GetOperationService(ctx);
            try
            {
                return op.Validate(ctx, info, pkArray, operationNumber, timingPoint, option);
            }
            finally
            {
                ServiceFactory.CloseService(op);
            }
        }

        /// <summary>
        /// Runs the named operation through IDoNothingService for the given primary keys; the
        /// option, including null, is passed through without defaulting.
        /// </summary>
        public static IOperationResult DoNothing(Context ctx, BusinessInfo info, object[] objID, string operationNumber, OperateOption option = null)
        {
            IDoNothingService svc = ServiceFactory.GetDoNothingService(ctx);
            try
            {
                var result = svc.DoNothing(ctx, info, objID, operationNumber, option);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Entity-based counterpart of DoNothing, handing already loaded DynamicObjects to the same
        /// service instead of keys.
        /// </summary>
        public static IOperationResult DoNothingWithDataEntity(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string operationNumber, OperateOption option = null)
        {
            IDoNothingService svc = ServiceFactory.GetDoNothingService(ctx);
            try
            {
                var result = svc.DoNothingWithDataEntity(ctx, info, dataEntities, operationNumber, option);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Reads one record by primary key into the given DynamicObjectType through the view
        /// service's no-dirty load; here the option is a required parameter, whereas LoadSingle
        /// lets it default to null.
        /// </summary>
        public static DynamicObject LoadSingleNoDirty(Context ctx,
                                         Object pk,
                                         DynamicObjectType type,
                                         OperateOption option)
        {
            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                return viewService.LoadSingleNoDirty(ctx, pk, type, option);
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Reads one record by primary key into the given type; the value is captured in a local,
        /// the finally block closes the view service, and only then does the caller receive it.
        /// </summary>
        public static DynamicObject LoadSingle(
                      Context ctx,
                      Object pk,
                      DynamicObjectType type,
                      OperateOption option = null)
        {
            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                var result = viewService.LoadSingle(ctx, pk, type, option);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Reads one record by key using the form's BusinessInfo together with an OQLFilter, both
        /// handed unchanged to IViewService.LoadSingle.
        /// </summary>
        public static DynamicObject LoadSingle(
             Context ctx,
             Object pk,
             BusinessInfo businessInfo,
             OQLFilter ofilter
            )
        {
            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                var result = viewService.LoadSingle(ctx, pk, businessInfo, ofilter);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Key-array read routed to IViewService.LoadFromCache rather than Load; apart from that
        /// choice of service method, arguments and service lifetime match the Load overload below.
        /// </summary>
        public static DynamicObject[] LoadFromCache(
                      Context ctx,
                      Object[] pkArray,
                      DynamicObjectType type
                      )
        {
            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                var result = viewService.LoadFromCache(ctx, pkArray, type);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Reads the records for an array of primary keys into the given DynamicObjectType through
        /// IViewService.Load.
        /// </summary>
        public static DynamicObject[] Load(
                      Context ctx,
                      Object[] pkArray,
                      DynamicObjectType type
                      )
        {

            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                var result = viewService.Load(ctx, pkArray, type);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Same arguments as the key-array Load but routed to IViewService.Load4Private.
        /// </summary>
        public static DynamicObject[] Load4Private(
                Context ctx,
                Object[] pkArray,
                DynamicObjectType type
            )
        {

            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                var result = viewService.Load4Private(ctx, pkArray, type);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Cache-routed read by form id with a selector and filter; unlike the Load overload with
        /// the same shape, selector and filter have no defaults here.
        /// </summary>
        public static DynamicObject[] LoadFromCache(
                    Context ctx,
                    string formid,
                    List<SelectorItemInfo> selector,
                    OQLFilter ofilter
            )
        {

            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                var result = viewService.LoadFromCache(ctx, formid, selector, ofilter);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Form-id read where both selector and filter default to null; LoadSchemeList in this
        /// class uses this overload to read BOS_FilterScheme rows.
        /// </summary>
        public static DynamicObject[] Load(
                    Context ctx,
                    string formid,
                    List<SelectorItemInfo> selector = null,
                    OQLFilter ofilter = null
            )
        {

            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                var result = viewService.Load(ctx, formid, selector, ofilter);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Same query shape as the form-id Load, but the caller passes the BusinessInfo itself
        /// instead of a form id.
        /// </summary>
        public static DynamicObject[] Load(
                    Context ctx,
                    BusinessInfo businessInfo,
                    List<SelectorItemInfo> selector,
                    OQLFilter ofilter
            )
        {

            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                var result = viewService.Load(ctx, businessInfo, selector, ofilter);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Reads records of the given type using a QueryBuilderParemeter, forwarded as is to
        /// IViewService.Load.
        /// </summary>
        public static DynamicObject[] Load(
                    Context ctx,
                    DynamicObjectType type,
                    QueryBuilderParemeter queryParemeter
            )
        {
            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                var result = viewService.Load(ctx, type, queryParemeter);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Cache-routed counterpart of the QueryBuilderParemeter Load, calling
        /// IViewService.LoadFromCache with the same two arguments.
        /// </summary>
        public static DynamicObject[] LoadFromCache(
            Context ctx,
                    DynamicObjectType type,
                    QueryBuilderParemeter queryParemeter
            )
        {
            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                var result = viewService.LoadFromCache(ctx, type, queryParemeter);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Validates one object through IViewService rather than IOperationService, wrapping it in
        /// a one-element array for the batch-style call; note the argument order here puts the
        /// object before the BusinessInfo.
        /// </summary>
        public static void Validate(Context ctx,
                      DynamicObject obj,
                      BusinessInfo businessInfo,
                      string operationNumber)
        {
            IViewService viewService = ServiceFactory.GetViewService(ctx);
            try
            {
                var result = viewService.Validate(ctx, businessInfo, new DynamicObject[] { obj }, operationNumber);
            }
            finally
            {
                ServiceFactory.CloseService(viewService);
            }
        }

        /// <summary>
        /// Saves a batch with an option built inside the method, so the caller cannot influence
        /// warnings or validation reporting, and returns only the DataObject array of the save
        /// result rather than the whole IOperationResult.
        /// </summary>
        public static DynamicObject[] Save(
                      Context ctx,
                      BusinessInfo businessInfo,
                      DynamicObject[] dataObject,
                      string operationNumber
            )
        {
            ISaveService saveService = ServiceFactory.GetSaveService(ctx);
            try
            {
                // A fresh option is created on each call, so no settings carry over between calls
                // through it.
                OperateOption option = OperateOption.Create();
                OperateOptionUtils.SetIgnoreWarning(option, false);
                // This is the only helper in the class that turns on IsThrowValidationInfo; the
                // other save overloads leave that flag as the caller or default sets it.
                OperateOptionUtils.SetIsThrowValidationInfo(option, true);
                // The explicit cast requires the service to return a SaveOperationResult; any
                // other IOperationResult type raises InvalidCastException here, and the finally
                // block still closes the service before the exception leaves.
                var result = (SaveOperationResult)saveService.Save(ctx, businessInfo, dataObject, option, operationNumber);
                return result.DataObject;

            }
            finally
            {
                ServiceFactory.CloseService(saveService);
            }
        }

        /// <summary>
        /// Saves a batch and returns the full IOperationResult; the operation number defaults to an
        /// empty string and is forwarded as given.
        /// </summary>
        public static IOperationResult Save(
                      Context ctx,
                      BusinessInfo businessInfo,
                      DynamicObject[] dataObject,
                      OperateOption option = null,
                      string operationNumber = ""
            )
        {
            ISaveService saveService = ServiceFactory.GetSaveService(ctx);
            try
            {
                // Only a null option is replaced; a caller's option keeps its own IgnoreWarning
                // setting even for large batches, unlike Delete by form id and Audit, which force
                // it off when more than one record is involved.
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                bool IsAutoSubmitAndAudit = false;
                // The option variable IsAutoSubmitAndAudit chooses the path: when it is present
                // and true, the batch goes to SaveAndAudit; otherwise the plain Save call below
                // runs. Example: an option created by this method never holds the variable, so a
                // null option always leads to plain Save.
                if (option.TryGetVariableValue<bool>("IsAutoSubmitAndAudit", out IsAutoSubmitAndAudit))
                {
                    if (IsAutoSubmitAndAudit == true)
                    {
                        // Returning from inside the try still runs the finally block, so the save
                        // service is closed after SaveAndAudit finishes or throws.
                        return saveService.SaveAndAudit(ctx, businessInfo, dataObject, option, operationNumber);
                    }
                }
                return saveService.Save(ctx, businessInfo, dataObject, option, operationNumber);
            }
            finally
            {
                ServiceFactory.CloseService(saveService);
            }
        }

        /// <summary>
        /// Single-object form of the overload above: the same null-option defaulting and
        /// IsAutoSubmitAndAudit branch, with the object wrapped in a one-element array for
        /// whichever service method runs.
        /// </summary>
        public static IOperationResult Save(
                    Context ctx,
                    BusinessInfo businessInfo,
                    DynamicObject dataObject,
                    OperateOption option = null,
                    string operationNumber = ""
           )
        {
            ISaveService saveService = ServiceFactory.GetSaveService(ctx);
            try
            {
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                bool IsAutoSubmitAndAudit = false;
                if (option.TryGetVariableValue<bool>("IsAutoSubmitAndAudit", out IsAutoSubmitAndAudit))
                {
                    if (IsAutoSubmitAndAudit == true)
                    {
                        return saveService.SaveAndAudit(ctx, businessInfo, new DynamicObject[] { dataObject }, option, operationNumber);
                    }
                }
                return saveService.Save(ctx, businessInfo, new DynamicObject[] { dataObject }, option, operationNumber);
            }
            finally
            {
                ServiceFactory.CloseService(saveService);
            }
        }

        /// <summary>
        /// Saves one object with no BusinessInfo, option or operation number and returns the first
        /// element of the service's array; this relies on the service returning at least one
        /// element, since an empty array makes result[0] throw IndexOutOfRangeException.
        /// </summary>
        public static DynamicObject Save(
          Context ctx,
          DynamicObject dataObject
         )
        {
            ISaveService saveService = ServiceFactory.GetSaveService(ctx);
            try
            {
                var result = saveService.Save(ctx, new DynamicObject[] { dataObject });
                return result[0];
            }
            finally

            {
                ServiceFactory.CloseService(saveService);
            }
        }

        /// <summary>
        /// Array save with no BusinessInfo, option or operation number; the service's array is
        /// returned as is.
        /// </summary>
        public static DynamicObject[] Save(
              Context ctx,
              DynamicObject[] dataObject
          )
        {
            ISaveService saveService = ServiceFactory.GetSaveService(ctx);
            try
            {
                var result = saveService.Save(ctx, dataObject);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(saveService);
            }
        }

        /// <summary>
        /// 保存单据
        /// </summary>
        /// <param name="ctx">程序执行的上下文</param>
        /// <param name="dataObject">动态对象</param>
        /// <param name="option">操作选项</param>
        /// <returns>更新后的动态对象</returns>
        public static DynamicObject Save(
                      Context ctx,
                      DynamicObject dataObject,
                      OperateOption option
                      )
        {
            // Unlike the BusinessInfo overloads, this one forwards the option unchanged even when
            // null and does not consult IsAutoSubmitAndAudit.
            ISaveService saveService = ServiceFactory.GetSaveService(ctx);
            try
            {
                var result = saveService.Save(ctx, new DynamicObject[] { dataObject }, option);
                // Takes the first element of the returned array as the single saved object, which
                // requires the service to return a non-empty array.
                return result[0];
            }
            finally
            {
                ServiceFactory.CloseService(saveService);
            }
        }

        /// <summary>
        /// 保存单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataObject">动态对象数组</param>
        /// <param name="option">操作选项</param>
        /// <returns>更新后的动态对象数组</returns>
        public static DynamicObject[] Save(
                      Context ctx,
                      DynamicObject[] dataObject,
                      OperateOption option
                      )
        {
            // Array counterpart of the previous overload: the option is forwarded unchanged,
            // including null, and no auto-audit check takes place.
            ISaveService saveService = ServiceFactory.GetSaveService(ctx);
            try
            {
                var result = saveService.Save(ctx, dataObject, option);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(saveService);
            }
        }

        /// <summary>
        /// Asks the business-data service for the level table name tied to a group table; this
        /// two-argument form sends no temporary table name.
        /// </summary>
        public static string GetFormGroupLevelTableName(Context ctx, string groupTableName)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetFormGroupLevelTableName(ctx, groupTableName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Same request as the overload above, additionally passing a temporary table name to the
        /// service.
        /// </summary>
        public static string GetFormGroupLevelTableName(Context ctx, string groupTableName, string tempTableName)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetFormGroupLevelTableName(ctx, groupTableName, tempTableName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The Job and non-Job forms in this group take identical arguments and differ only in
        /// which IBusinessDataService method they call.
        /// </summary>
        public static void AddFormGroupLevelJob(Context ctx, string groupTableName, string groupId)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.AddFormGroupLevelJob(ctx, groupTableName, groupId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Non-Job counterpart of AddFormGroupLevelJob, with the same table name and group id.
        /// </summary>
        public static void AddFormGroupLevel(Context ctx, string groupTableName, string groupId)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.AddFormGroupLevel(ctx, groupTableName, groupId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Acts on a whole group table with no group id, unlike the ByGroupId variants that follow.
        /// </summary>
        public static void UpdateFormGroupLevel(Context ctx, string groupTableName)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.UpdateFormGroupLevel(ctx, groupTableName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Job variant of the per-group update, forwarding the table name and one group id.
        /// </summary>
        public static void UpdateFormGroupLevelByGroupIdJob(Context ctx, string groupTableName, string groupId)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.UpdateFormGroupLevelByGroupIdJob(ctx, groupTableName, groupId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Non-Job variant of the per-group update with the same arguments.
        /// </summary>
        public static void UpdateFormGroupLevelByGroupId(Context ctx, string groupTableName, string groupId)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.UpdateFormGroupLevelByGroupId(ctx, groupTableName, groupId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Takes an array of ids rather than one group id and passes it through to the service's
        /// Job method.
        /// </summary>
        public static void DeleteFormGroupLevelByGroupIdJob(Context ctx, string groupTableName, object[] objID)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.DeleteFormGroupLevelByGroupIdJob(ctx, groupTableName, objID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Non-Job counterpart of the method above, with the same table name and id array.
        /// </summary>
        public static void DeleteFormGroupLevelByGroupId(Context ctx, string groupTableName, object[] objID)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.DeleteFormGroupLevelByGroupId(ctx, groupTableName, objID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 当单据包含结构树类型时，获取所有结构树的列表。
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <returns>结构树列表</returns>
        public static DataRowCollection GetFormGroups(Context ctx)
        {
            // Returns the service's DataRowCollection directly; a DataRowCollection always belongs
            // to a DataTable, so its rows carry that table's columns.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetFormGroups(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 单据暂存
        /// </summary>
        /// <param name="ctx">程序执行的上下文</param>
        /// <param name="businessInfo">业务对象</param>
        /// <param name="dataObject">单据对象</param>
        /// <param name="option">操作选项</param>
        /// <param name="operationNumber">操作编码</param>
        /// <returns>操作结果</returns>
        public static IOperationResult Draft(
                      Context ctx,
                      BusinessInfo businessInfo,
                      DynamicObject dataObject,
                      OperateOption option = null,
                      string operationNumber = ""
                      )
        {
            // Wraps the single object in an array for IDraftService.Draft after the same
            // null-option defaulting used by Save.
            IDraftService draftService = ServiceFactory.GetDraftService(ctx);
            try
            {
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                return draftService.Draft(ctx, businessInfo, new DynamicObject[] { dataObject }, option, operationNumber);
            }
            finally
            {
                ServiceFactory.CloseService(draftService);
            }
        }

        /// <summary>
        /// 单据暂存
        /// </summary>
        public static IOperationResult Draft(
                      Context ctx,
                      BusinessInfo businessInfo,
                      DynamicObject[] dataObjects,
                      OperateOption option = null,
                      string operationNumber = ""
                      )
        {
            // Array form of Draft with identical option handling; the operation number defaults to
            // an empty string.
            IDraftService draftService = ServiceFactory.GetDraftService(ctx);
            try
            {
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                return draftService.Draft(ctx, businessInfo, dataObjects, option, operationNumber);
            }
            finally
            {
                ServiceFactory.CloseService(draftService);
            }
        }

        /// <summary>
        /// 单据提交
        /// </summary>
        /// <param name="ctx">程序执行的上下文</param>
        /// <param name="businessInfo">业务对象</param>
        /// <param name="Ids">单据主键Id</param>
        /// <param name="operationNumber">操作编码</param>
        /// <param name="option">操作选项</param>
        /// <returns>操作结果</returns>
        public static IOperationResult Submit(
                      Context ctx,
                      BusinessInfo businessInfo,
                      Object[] Ids,
                      string operationNumber,
                      OperateOption option = null
            )
        {
            // Submits by primary keys; the argument order here is keys, operation number, then
            // option, unlike Save and Delete where the option comes before the operation number.
            ISubmitService submitService = ServiceFactory.GetSubmitService(ctx);
            try
            {
                // Only a null option is replaced; a caller's option reaches the submit service
                // unchanged regardless of how many keys are given.
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                return submitService.Submit(ctx, businessInfo, Ids, operationNumber, option);
            }
            finally
            {
                ServiceFactory.CloseService(submitService);
            }

        }

        /// <summary>
        /// 改变单据状态
        /// </summary>
        /// <param name="ctx">程序执行的上下文</param>
        /// <param name="businessInfo">业务对象</param>
        /// <param name="pkEntryIds">单据主键与分录主键对</param>
        /// <param name="paras">
        /// 参数对象
        /// <para>0 状态值：A 创建、B 审核中、C 已审核、D重新审核</para>
        /// <para>1 审核人ID</para>
        /// <para>2 审核日期</para>
        /// </param>
        /// <param name="operationNumber">操作编码</param>
        /// <param name="option">操作选项</param>
        /// <returns>操作结果</returns>
        public static IOperationResult SetBillStatus(
                       Context ctx,
                       BusinessInfo businessInfo,
                       List<KeyValuePair<object, object>> pkEntryIds,
                       List<Object> paras,
                       string operationNumber,
                       OperateOption option = null
            )
        {
            // Changes bill status through ISetStatusService; the paras list carries the values
            // described in the documentation above, passed through without checks here.
            ISetStatusService setStatusService = ServiceFactory.GetSetStatusService(ctx);
            try
            {
                // With a null option a new one is created; otherwise the caller's IsList flag
                // decides whether a multi-bill request forces warnings to be shown.
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                else
                {
                    bool isList = false;
                    option.TryGetVariableValue<bool>("IsList", out isList);
                    if (isList)
                    {
                        // The keys are the bill primary keys of the bill/entry pairs, so several
                        // entries of one bill repeat the same key. Example: pairs (1001, 5) and
                        // (1001, 6) give one distinct key and leave the option as is, while (1001,
                        // 5) and (1002, 7) give two and set IgnoreWarning to false.
                        var ids = pkEntryIds.Select(p => p.Key).ToArray();
                        // An empty pkEntryIds list gives zero distinct keys, so the caller's
                        // option stays unchanged; pkEntryIds must not be null when IsList is true,
                        // because Select runs on it.
                        if (ids.Distinct().Count() > 1)
                        {
                            OperateOptionUtils.SetIgnoreWarning(option, false);
                        }
                    }
                }
                return setStatusService.SetBillStatus(ctx, businessInfo, pkEntryIds, paras, operationNumber, option);
            }
            finally
            {
                ServiceFactory.CloseService(setStatusService);
            }
        }

        /// <summary>
        /// Deletes records by key using only the DynamicObjectType, with no BusinessInfo, option or
        /// returned result; CheckAndDelSqlReportKeyword relies on this overload.
        /// </summary>
        public static void Delete(Context ctx, object[] Ids, DynamicObjectType dynamicObjectType)
        {
            var service = ServiceFactory.GetDeleteService(ctx);
            try
            {
                service.Delete(ctx, Ids, dynamicObjectType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 单据删除
        /// </summary>
        public static IOperationResult Delete(Context ctx, BusinessInfo businessInfo, object[] Ids, OperateOption option = null, string operationNumber = "")
        {
            // Deletes by keys with a BusinessInfo; a caller's option is left untouched even for
            // multi-key deletes, unlike the form-id overload below.
            IDeleteService service = ServiceFactory.GetDeleteService(ctx);
            try
            {
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                return service.Delete(ctx, businessInfo, Ids, option, operationNumber);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Form-id overload; here the option and operation number have no defaults and must be
        /// passed.
        /// </summary>
        public static IOperationResult Delete(Context ctx, string formid, object[] Ids, OperateOption option, string operationNumber)
        {
            IDeleteService service = ServiceFactory.GetDeleteService(ctx);
            try
            {
                // Three cases: a null option gets a new one; a caller option with two or more keys
                // has IgnoreWarning forced to false; a caller option with one key or none is
                // passed as given. Example: Ids {7, 8} with a caller option whose IgnoreWarning is
                // true reach the service with it false. Ids must not be null when an option is
                // given, since its Length is read.
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                else if (Ids.Length > 1)
                {
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                return service.Delete(ctx, formid, Ids, option, operationNumber);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Passes a group id together with an array of ids to IDeleteService.DeleteFormGroup and
        /// returns its OperateResultCollection.
        /// </summary>
        public static OperateResultCollection DeleteFormGroup(
            Context ctx,
            BusinessInfo businessInfo,
            string groupId,
            object[] Ids
        )
        {
            IDeleteService service = ServiceFactory.GetDeleteService(ctx);
            try
            {
                return service.DeleteFormGroup(ctx, businessInfo, groupId, Ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Recursive variant that takes one id instead of an array, forwarded with the group id to
        /// DeleteFormGroupRecursive.
        /// </summary>
        public static OperateResultCollection DeleteFormGroupRecursive(
            Context ctx,
            BusinessInfo businessInfo,
            string groupId,
            Object id
        )
        {
            IDeleteService service = ServiceFactory.GetDeleteService(ctx);
            try
            {
                return service.DeleteFormGroupRecursive(ctx, businessInfo, groupId, id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Unlike most helpers, the result is held in a local initialised to null and returned
        /// after the finally block; if Track throws, the exception propagates after the service
        /// closes and the null is never returned.
        /// </summary>
        public static IOperationResult Track(Context ctx, DynamicObject expandNode, string operationNumber, BusinessInfo info = null, bool isFindAll = false, bool isCrossSameState = true)
        {
            ITrackService service = ServiceFactory.GetTrackService(ctx);
            IOperationResult result = null;
            try
            {
                // isFindAll defaults to false and isCrossSameState to true; both go to the track
                // service unchanged.
                result = service.Track(ctx, expandNode, operationNumber, info, isFindAll, isCrossSameState);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

            return result;
        }

        /// <summary>
        /// Link-copy tracking from one node; onlyDirectLinkBill defaults to true and is forwarded
        /// as is, using the same store-then-return pattern as Track.
        /// </summary>
        public static IOperationResult TrackLinkCopy(Context ctx, DynamicObject expandNode, string operationNumber, BusinessInfo info = null, bool onlyDirectLinkBill = true)
        {
            ITrackService service = ServiceFactory.GetTrackService(ctx);
            IOperationResult result = null;
            try
            {
                result = service.TrackLinkCopy(ctx, expandNode, operationNumber, info, onlyDirectLinkBill);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

            return result;
        }

        /// <summary>
        /// Overload that supplies an explicit target node in place of the onlyDirectLinkBill flag.
        /// </summary>
        public static IOperationResult TrackLinkCopy(Context ctx, DynamicObject expandNode, DynamicObject targetNode, string operationNumber, BusinessInfo info = null)
        {
            ITrackService service = ServiceFactory.GetTrackService(ctx);
            IOperationResult result = null;
            try
            {
                result = service.TrackLinkCopy(ctx, expandNode, targetNode, operationNumber, info);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

            return result;
        }

        /// <summary>
        /// Hands the whole AllocateParameter to IAllocateService and returns its result without
        /// inspection.
        /// </summary>
        public static IOperationResult Allocate(Context ctx, AllocateParameter allocateParameter)
        {
            IAllocateService service = ServiceFactory.GetAllocateService(ctx);
            try
            {
                return service.Allocate(ctx, allocateParameter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Uses the same allocate service to check fields, returning the service's list of check
        /// results.
        /// </summary>
        public static List<AllocateCheckResult> CheckDistriBDFields(Context ctx, AllocateCheckParameter para)
        {
            IAllocateService service = ServiceFactory.GetAllocateService(ctx);
            try
            {
                return service.CheckDistriBDFields(ctx, para);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 订阅数据下推
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public static DataTable Issue(Context ctx, JSONObject json)
        {
            // Passes the JSON payload to the business-data service and returns the DataTable it
            // produces.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.Issue(ctx, json);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 订阅数据反订阅
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public static DataTable CancelIssue(Context ctx, JSONObject json)
        {
            // Counterpart of Issue with the same JSON-in, DataTable-out shape.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.CancelIssue(ctx, json);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Audits by primary key with the same option rule as Delete by form id: a null option is
        /// replaced, and a caller option used for two or more keys gets IgnoreWarning set to false.
        /// </summary>
        public static IOperationResult Audit(
                      Context ctx,
                      BusinessInfo billInfo,
                      Object[] PKIds,
                      OperateOption option
            )
        {
            IAuditService svc = ServiceFactory.GetAuditService(ctx);
            try
            {
                // PKIds is read only when an option is supplied, so a null key array with a null
                // option reaches the audit service instead of failing here.
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                else if (PKIds.Length > 1)
                {
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                return svc.Audit(ctx, billInfo, PKIds, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Entity-based Audit; Count() from System.Linq returns the array's length, so a single
        /// entity leaves the caller's option as given.
        /// </summary>
        public static IOperationResult Audit(
                      Context ctx,
                      BusinessInfo billInfo,
                      DynamicObject[] dataEntities,
                      OperateOption option
            )
        {
            IAuditService svc = ServiceFactory.GetAuditService(ctx);
            try
            {
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                else if (dataEntities.Count() > 1)
                {
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                return svc.Audit(ctx, billInfo, dataEntities, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Reverses audit for loaded entities with the same option rule: null replaced, and two or
        /// more entities force IgnoreWarning off on a caller's option.
        /// </summary>
        public static IOperationResult UnAudit(
                      Context ctx,
                      BusinessInfo billInfo,
                      DynamicObject[] dataEntities,
                      OperateOption option
            )
        {
            IAuditService svc = ServiceFactory.GetAuditService(ctx);
            try
            {
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                else if (dataEntities.Count() > 1)
                {
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                return svc.UnAudit(ctx, billInfo, dataEntities, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Key-based UnAudit; the option rule matches the key-based Audit, with PKIds.Length
        /// deciding whether a caller's option is changed.
        /// </summary>
        public static IOperationResult UnAudit(
                      Context ctx,
                      BusinessInfo billInfo,
                      Object[] PKIds,
                      OperateOption option
            )
        {
            IAuditService svc = ServiceFactory.GetAuditService(ctx);
            try
            {
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                else if (PKIds.Length > 1)
                {
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                return svc.UnAudit(ctx, billInfo, PKIds, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Obtained through the generic ServiceFactory.GetService rather than a dedicated getter;
        /// the option is passed through with no null defaulting, unlike Audit.
        /// </summary>
        public static IOperationResult AbortProcInst(Context ctx, BusinessInfo billInfo, Object[] PKIds, string operationNumber, OperateOption option)
        {
            var svc = ServiceFactory.GetService<IAbortProcInstService>(ctx);
            try
            {
                return svc.Abort(ctx, billInfo, PKIds, operationNumber, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Same generic-service pattern as AbortProcInst, calling AbortWithUnAudit with unchanged
        /// arguments.
        /// </summary>
        public static IOperationResult AbortWithUnAudit(Context ctx, BusinessInfo billInfo, Object[] PKIds, string operationNumber, OperateOption option)
        {
            var svc = ServiceFactory.GetService<IAbortWithUnAuditProcInstService>(ctx);
            try
            {
                return svc.AbortWithUnAudit(ctx, billInfo, PKIds, operationNumber, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Same pattern again for ICancelAssignService; the option may be null and is forwarded as
        /// is.
        /// </summary>
        public static IOperationResult CancelAssign(Context ctx, BusinessInfo billInfo, Object[] PKIds, string operationNumber, OperateOption option)
        {
            var svc = ServiceFactory.GetService<ICancelAssignService>(ctx);
            try
            {
                return svc.CancelAssign(ctx, billInfo, PKIds, operationNumber, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Forwards the JSON payload to the business-data service; nothing is returned to the
        /// caller.
        /// </summary>
        public static void AddAssistData(Context ctx, JSONObject json)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.AddAssistData(ctx, json);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 数据库修改对象状态字段值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tableName">表名</param>
        /// <param name="fieldName">字段名</param>
        /// <param name="fieldValue">字段值</param>
        /// <param name="pkFieldName">主键名</param>
        /// <param name="pkFieldValues">主键值</param>
        public static void SetState(Context ctx, string tableName, string fieldName, string fieldValue, string pkFieldName, object[] pkFieldValues)
        {
            // The table, column and key-column names go to the service as plain strings with the
            // key values, so they must name columns that exist in the given table.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.SetState(ctx, tableName, fieldName, fieldValue, pkFieldName, pkFieldValues);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 从编码服务器上取单据编号
        /// </summary> 
        /// <param name="ctx">上下文</param>
        /// <param name="info">表结构</param>
        /// <param name="dataEntities">数据</param>
        /// <param name="specifiedCodeRule">指定编码规则</param>
        /// <returns></returns>
        public static List<BillNoInfo> GetBillNo(Context ctx,
            BusinessInfo info,
                                            DynamicObject[] dataEntities,
                                            Dictionary<string, object> options = null,
                                            string specifiedCodeRule = "")
        {
            // options defaults to null and specifiedCodeRule to an empty string; both are
            // forwarded as given and the service's BillNoInfo list is returned.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetBillNo(ctx, info, dataEntities, options, specifiedCodeRule);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Overload that replaces the options dictionary with the isUpdateMaxNum flag.
        /// </summary>
        public static List<BillNoInfo> GetBillNo(Context ctx,
            BusinessInfo info,
                                            DynamicObject[] dataEntities,
                                            bool isUpdateMaxNum,
                                            string specifiedCodeRule = "")
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetBillNo(ctx, info, dataEntities, isUpdateMaxNum, specifiedCodeRule);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量从编码服务器上取单据编号
        /// </summary> 
        /// <param name="ctx">上下文</param>
        /// <param name="info">表结构</param>
        /// <param name="dataEntities">数据</param>
        /// <returns></returns>
        public static List<string> BatchGetBillNo(Context ctx,
            BusinessInfo info,
                                            DynamicObject[] dataEntities)
        {
            // Returns plain strings rather than BillNoInfo objects for the given entities.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.BatchGetBillNo(ctx, info, dataEntities);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 从编码服务器上取单据编号
        /// </summary> 
        /// <param name="ctx">上下文</param>
        /// <param name="info">表结构</param>
        /// <param name="dataEntities">数据</param>
        /// <param name="isUpdateMaxNum">是否更新最大的流水号</param>
        /// <param name="specifiedCodeRule">指定编码规则</param>
        /// <param name="specifiedField">指定要取得编号的字段</param>
        /// <param name="lstOriBillNo">单据原始编号</param>
        /// <returns></returns>
        public static List<BillNoInfo> GetBillNoByField(Context ctx,
            BusinessInfo info,
                                DynamicObject[] dataEntities,
                                bool isUpdateMaxNum,
                                string specifiedCodeRule,
                                Field specifiedField,
                                List<string> lstOriBillNo)
        {
            // Adds a specific field and the original numbers to the request; every argument is
            // required here.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetBillNoByField(ctx, info, dataEntities, isUpdateMaxNum, specifiedCodeRule, specifiedField, lstOriBillNo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 从编码服务器上取单据编号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formid">fromid</param>
        /// <param name="dataEntities">数据</param>
        /// <param name="specifiedCodeRule">指定编码规则</param>
        /// <returns></returns>
        public static List<BillNoInfo> GetBillNo(Context ctx,
                string formid,
                                                DynamicObject[] dataEntities,
                                                Dictionary<string, object> options = null,
                                                string specifiedCodeRule = "")
        {
            // Form-id variant of GetBillNo with the same optional options and code-rule arguments.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetBillNo(ctx, formid, dataEntities, options, specifiedCodeRule);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量取得编码
        /// </summary>
        /// <param name="formId">编码对象</param>
        /// <param name="listCount">需要的编码总数</param>
        /// <param name="sRuleID"></param>
        /// <returns></returns>
        public static List<string> GetListBillNO(Context ctx, string formId, int listCount, String sRuleID = "", object oBillTypeValue = null)
        {
            // Requests listCount numbers for a form; the rule id defaults to an empty string and
            // the bill type value to null.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetListBillNO(ctx, formId, listCount, sRuleID, oBillTypeValue);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static string GetNextBillNoByRepair(Context ctx,
            BusinessInfo info,
                                DynamicObject[] dataEntities,
                                string ruleID, List<string> lstOriBillNo)
        {
            // Passes the rule id and the original numbers to the service's repair-based numbering
            // and returns one string.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetNextBillNoByRepair(ctx, info, dataEntities, ruleID, lstOriBillNo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static string GetNextBillNoByRepair(Context ctx,
            BusinessInfo info,
                                DynamicObject[] dataEntities,
                                string ruleID, List<string> lstOriBillNo,
                                                    string billNoFieldName,
                                                    string tableName)
        {
            // Overload that also names the bill number column and the table to the service.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetNextBillNoByRepair(ctx, info, dataEntities, ruleID, lstOriBillNo, billNoFieldName, tableName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清除缓存中的编号
        /// </summary> 
        /// <param name="ctx">上下文</param>
        /// <param name="info">表结构</param>
        /// <param name="dataEntities">数据</param>
        [Obsolete]
        public static void DeleteBillNoInCache(Context ctx, BusinessInfo info, DynamicObject[] dataEntities)
        {
            // Carries the Obsolete attribute, yet the body still forwards to the service like the
            // others.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.DeleteBillNoInCache(ctx, info, dataEntities);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 将除流水号外的所有条件相同的资料的号码修复池中的最大流水号更新为当前检查器生成的最大流水号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ruleId">编码规则Id</param>
        public static void UpdateRepairePool(Context ctx, string ruleId)
        {
            // Only the rule id is sent; the helper returns nothing.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.UpdateRepairePool(ctx, ruleId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void UpdateMaxSerialNO(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleID)
        {
            // Forwards the entities with the rule id; the helper returns nothing.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.UpdateMaxSerialNO(ctx, info, dataEntities, ruleID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<Core.Objects.BillCodeRule.BillCodeMaxNo> GetUpdateMaxNoList(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleID)
        {
            // Returns the service's list of BillCodeMaxNo entries for the given entities and rule.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetUpdateMaxNoList(ctx, info, dataEntities, ruleID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static Core.Objects.BillCodeRule.BillCodeMaxNo GetBillcodeUpdateMaxNo(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleId, int codeId, string codeByValue)
        {
            // Single-entry counterpart, adding a numeric code id and a code-by value to the
            // request.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetBillcodeUpdateMaxNo(ctx, info, dataEntities, ruleId, codeId, codeByValue);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<string> GetCodeRuleFieldList(Context ctx, BusinessInfo info, string ruleID)
        {
            // Returns the service's list of field names for the given BusinessInfo and rule id.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetCodeRuleFieldList(ctx, info, ruleID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #region 获取与单据类型相关信息

        /// <summary>
        /// 读取某个单据类型所属的单据单据类型参数页面。
        /// </summary>
        /// <param name="ctx">当前用户上下文.</param>
        /// <param name="businessInfo">业务对象信息</param>
        /// <param name="billTypeId">单据类型标识</param> 
        /// <returns>单据单据类型参数页面</returns>
        public static DynamicObject LoadBillTypePara(Context ctx, BusinessInfo businessInfo, string billTypeId, bool bRunTime = true)
        {
            // bRunTime defaults to true and is forwarded with the bill type id to the service.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.LoadBillTypePara(ctx, businessInfo, billTypeId, bRunTime);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 读取某个单据类型所属的单据单据类型参数页面。
        /// </summary>
        /// <param name="ctx">当前用户上下文.</param>
        /// <param name="FormId">业务对象标识</param>
        /// <param name="billTypeId">单据类型标识</param>         
        /// <returns>单据单据类型参数页面</returns>
        public static DynamicObject LoadBillTypePara(Context ctx, String FormId, string billTypeId, bool bRunTime = true)
        {
            // Form-id counterpart of the overload above with the same bRunTime default.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.LoadBillTypePara(ctx, FormId, billTypeId, bRunTime);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取单据类型列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">窗体Id</param>
        /// <param name="fieldName">单据类型对应的字段名（功能权限过滤用）</param>
        /// <param name="fieldvalue">单据类型对应的字段值（功能权限过滤用）</param>
        /// <param name="paraFormID">单据类型参数FormId</param>
        /// <returns>单据类型列表</returns>
        public static List<SimpleBillType> GetBillTypeInfos(Context ctx, string formId, string fieldName, string fieldvalue, string paraFormID)
        {
            // The field name and value are forwarded unchanged with the two form ids; the service
            // returns the list.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetBillTypeInfos(ctx, formId, fieldName, fieldvalue, paraFormID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存单据类型参数
        /// </summary>
        /// <param name="ctx">程序运行上下文</param>
        /// <param name="businessInfo">业务对象信息</param>
        /// <param name="billTypeId">单据类型ID，内置单据可为空</param>
        /// <param name="obj">单据类型参数值</param>
        public static bool SaveBillTypePara(Context ctx, BusinessInfo businessInfo, string billTypeId, DynamicObject obj)
        {
            // Returns the service's boolean result directly; this helper adds no check of its own.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.SaveBillTypePara(ctx, businessInfo, billTypeId, obj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        /// <summary>
        /// 清空缓存中对应动态对象类型的缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dt">动态对象类型</param>
        /// <param name="oids">主键Id</param>
        public static void ClearCache(Context ctx, DynamicObjectType dt, IEnumerable<object> oids)
        {
            // Forwards the type and the key sequence unchanged to the service.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.ClearCache(ctx, dt, oids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取子系统
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <returns>子系统列表</returns>
        public static List<SubSystem> GetConsoleSubSystem(Context ctx)
        {
            // Returns the service's list of SubSystem objects; there are no arguments besides the
            // context.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetConsoleSubSystem(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 取得某个单据在系统里面的记录总数
        /// </summary>        
        /// <param name="ctx">当前用户上下文.</param> 
        /// <param name="formId">业务对象标识</param>  
        /// <returns>TotalRow</returns>
        public static long GetFormRecordsCount(Context ctx, string formId)
        {
            // The count comes back as a long from the service unchanged.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetFormRecordsCount(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 得到文件服务器的设置
        /// </summary>        
        /// <param name="ctx">当前用户上下文.</param>  
        /// <returns>读取ofsUrl</returns>
        public static string GetFileServerUrl(Context ctx)
        {
            // Returns the service's string without any processing here.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetFileServerUrl(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 拆分
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="dataObject"></param>
        /// <param name="option"></param>
        /// <param name="operationNumber"></param>
        /// <returns></returns>
        public static IOperationResult Disassembly(Context ctx, BusinessInfo businessInfo, DynamicObject dataObject, OperateOption option = null, string operationNumber = "")
        {
            // Unlike Save and Draft, the single object is passed to the service directly, not
            // wrapped in an array; a null option is replaced as in Save.
            IDisassemblyService service = ServiceFactory.GetService<IDisassemblyService>(ctx);
            try
            {
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                return service.Disassembly(ctx, businessInfo, dataObject, option, operationNumber);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 合并
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="dataObjects"></param>
        /// <param name="option"></param>
        /// <param name="operationNumber"></param>
        public static IOperationResult Merge(Context ctx, BusinessInfo businessInfo, List<DynamicObject> dataObjects, OperateOption option = null, string operationNumber = "")
        {
            // Takes a List rather than an array and passes it on as is after the usual null-option
            // defaulting.
            IMergeService service = ServiceFactory.GetService<IMergeService>(ctx);
            try
            {
                if (option == null)
                {
                    option = OperateOption.Create();
                    // 不允许传null进去,IgnoreWarning默认为true可能会对后续过程产生问题
                    OperateOptionUtils.SetIgnoreWarning(option, false);
                }
                return service.Merge(ctx, businessInfo, dataObjects, option, operationNumber);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 取当前pc上，单据的Fluid配置Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string GetFluidSettingsId(Context ctx, FluidSettingArgs args)
        {
            // Forwards the FluidSettingArgs unchanged and returns the service's id string.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetFluidSettingsId(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        
        /// <summary>
        /// 获取当前PC上的单据是否支持Fluid方式展现
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static bool GetIsEnableFluidSettings(Context ctx, DynamicFormShowParameter param)
        {
            // Starts false and turns true only through the single path below, so a null context, a
            // non-Winform client, an unmet condition or a caught exception all give false. The
            // ClientInfo check runs outside the try, so it is not covered by the catch.
            bool isEnable = false;
            //1.当前端是 pc时
            //2.Web.config中开启 FluidSetting配置
            //3.用户界面管理系统参数，控件配置“是否在PC端支持Fluid布局”
            //4.打开的是单据编辑页面 查看、修改、新增。
            if (ctx != null && ctx.ClientInfo.ClientType == ClientType.Winform)
            {
                // The try covers the show-type check, the configuration read and the
                // system-parameter read, so a failure in any of them is turned into false.
                try
                {
                    bool formType = false;
                    if (param != null && param.OpenStyle != null)
                    {
                        // Only Modal, NewWindow and Popup count; any other ShowType, or a null
                        // param or OpenStyle, leaves formType false.
                        switch (param.OpenStyle.ShowType)
                        {
                            case ShowType.Modal:
                            case ShowType.NewWindow:
                            case ShowType.Popup:
                                formType = true;
                                break;
                            default:
                                formType = false;
                                break;
                        }

                    }
                    // KDConfiguration.Current.FluidSeting is read only after formType is true,
                    // because the && operator short-circuits.
                    if (formType
                        && KDConfiguration.Current.FluidSeting)
                    {
                        //检查是否禁用了FluidSetting

                        bool isFluidDisabled = false;
                        // Reads FIsDisableFluid from the BD_BasePlatform system parameter; a null
                        // result leaves isFluidDisabled false, so Fluid stays enabled when the
                        // parameter has no value.
                        object obj = SystemParameterServiceHelper.GetParamter(ctx, 0, 0, "BD_BasePlatform", "FIsDisableFluid", 0);
                        if (obj != null)
                        {
                            // bool.TryParse accepts True or False in any letter case and leaves
                            // false on failure. Example: a value of True disables Fluid, while 1
                            // fails to parse and leaves it enabled.
                            bool.TryParse(obj.ToString(), out isFluidDisabled);
                        }

                        isEnable = !isFluidDisabled;
                    }
                    else
                    {
                        isEnable = false;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the checks above ends in false, and only an Info-level
                    // log entry records the message together with the form constant.
                    isEnable = false;
                    Logger.Info("BOS", string.Format("{0} is missing! {1}", FormConst.BOS_FLUIDFORMSETTINGS_ID, ex.Message));
                }
            }
            return isEnable;
        }

        /// <summary>
        /// 获取窗体支持的所有布局布局
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static List<EnumItem> GetFormAllLayoutView(Context ctx, FluidFormArgs args)
        {
            // Returns the service's EnumItem list for the given FluidFormArgs.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetFormAllLayoutView(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取单据的分录对应的主键ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bInfo"></param>
        /// <param name="entryKey"></param>
        /// <param name="entryId"></param>
        /// <returns></returns>
        public static string GetMasterId(Context ctx, BusinessInfo bInfo, string entryKey, string entryId)
        {
            // Entry key and entry id travel as strings, and the service's string result is
            // returned directly.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetMasterId(ctx, bInfo, entryKey, entryId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 加载结构树类型表单的表单模型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="groupTableName">结构树表名</param>        
        /// <returns>表单模型列表</returns>
        public static DynamicObject[] LoadFormGroupList(Context ctx, string groupTableName)
        {
            // Returns the service's object array for the named group table.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.LoadFormGroupList(ctx, groupTableName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清除编码号码修复池里条件相同资料的最大流水号(考虑到性能,当删除获 撤销了使用了修复池的单据,可以调用此方法清除修复池里该编码规则最大流水号,从而使得下一个单据可以以 去除号码断裂的方式取得最大流水号)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ruleId">编码规则</param>
        public static void ClearRepairNoPool(Context ctx, string ruleId)
        {
            // Only the rule id is sent; the description above gives its intended use.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                service.ClearRepairNoPool(ctx, ruleId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取附件服务器上的实际的附件列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="attachmentKey"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static string GetAttachmentListFilter(Context ctx, AttachmentKey attachmentKey, BusinessInfo info)
        {
            // Returns a string built by the service from the attachment key and BusinessInfo.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.GetAttachmentListFilter(ctx, attachmentKey, info);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #region 获取过滤方案

        /// <summary>
        /// Loads the filter-scheme rows a user may see for a form, wraps each row in a
        /// FilterScheme, and lets FilterSchemeUtil.GetSchemeList shape the final list from the two
        /// flags.
        /// </summary>
        public static List<FilterScheme> LoadSchemeList(Context ctx, string formID, bool bGetCustomDefaultScheme, bool enablePresetDefaultScheme)
        {
            // 默认方案（系统默认,自定义）、共享方案(创建人自己),个人方案
            // 查询当前formid的方案是否有个人方案，若存在则应用
            // 取出共享方案、个人方案
            var selectItems = new List<SelectorItemInfo>();
            // These selector items name the columns read from BOS_FilterScheme for each scheme row
            // passed to the FilterScheme constructor.
            selectItems.Add(new SelectorItemInfo("FSchemeName"));
            selectItems.Add(new SelectorItemInfo("FSchemeDescription"));
            selectItems.Add(new SelectorItemInfo("FIsDefault"));
            selectItems.Add(new SelectorItemInfo("FUserID"));
            selectItems.Add(new SelectorItemInfo("FIsShare"));
            selectItems.Add(new SelectorItemInfo("FNextEntryScheme"));
            selectItems.Add(new SelectorItemInfo("FSeq"));//步骤

            // Doubles single quotes so the form id can sit inside the quoted literal of the filter
            // text, and turns null into an empty string. Example: A'B becomes A''B, giving FFormId
            // = 'A''B'.
            string safeFormId = (formID ?? string.Empty).Replace("'", "''");
            // A row matches when it belongs to the form and is a non-default scheme owned by
            // ctx.UserId, any default scheme, or a shared scheme; ctx.UserId is inserted into the
            // text without quotes.
            var objs = BusinessDataServiceHelper.Load(ctx, "BOS_FilterScheme", selectItems, OQLFilter.CreateHeadEntityFilter(string.Format(@"FFormId = '{0}' 
                    AND ((FIsDefault='0' and FUserId = {1}) or FIsDefault='1' or FIsShare=1)", safeFormId, ctx.UserId)));

            List<FilterScheme> scheneList = new List<FilterScheme>();
            // A null or empty result skips the loop, so an empty list reaches GetSchemeList.
            if (objs != null && objs.Length > 0)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    var schene = new FilterScheme(objs[i]);
                    scheneList.Add(schene);
                }
            }
            // The second argument is passed as null; the two flags go through as given by the
            // caller.
            return FilterSchemeUtil.GetSchemeList(scheneList, null, bGetCustomDefaultScheme, enablePresetDefaultScheme);
        }

        #endregion

        /// <summary>
        /// 获取数据权限的状态
        /// </summary>
        /// <param name="businessInfo"></param>
        /// <param name="pkId"></param>
        /// <returns></returns>
        public static bool TryGetStatusByFuncDataAuth(Context ctx, BusinessInfo businessInfo, string parentFormId, string pkId, out OperationStatus status)
        {
            // The out status is assigned by the service call; if that call throws, the exception
            // propagates after the service is closed.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.TryGetStatusByFuncDataAuth(ctx, businessInfo, parentFormId, pkId, out status);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #region 获取过滤符组

        public static DynamicObject[] LoadFilterGroupList(Context ctx, bool containPreset = false)
        {
            // containPreset defaults to false and is forwarded with the context.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.LoadFilterGroupList(ctx, containPreset);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region 获取过滤符

        public static DynamicObject[] LoadFilterSymbolList(Context ctx, int groupId)
        {
            // Forwards the integer group id and returns the service's object array.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.LoadFilterSymbolList(ctx, groupId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region 获取预设过滤符

        public static DynamicObject[] LoadPresetFilter(Context ctx)
        {
            // No arguments beyond the context; the service's array is returned directly.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.LoadPresetFilter(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region 过滤符分组相关

        public static bool InsertSymbolGroup(Context ctx, int[] insertIds, int groupId)
        {
            // Passes the id array and target group id; the boolean result comes straight from the
            // service.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.InsertSymbolGroup(ctx, insertIds, groupId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool UpdateSymbolGroup(Context ctx, int[] updateIds, int updateGroupId)
        {
            // Same shape as InsertSymbolGroup, calling the service's update method instead.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.UpdateSymbolGroup(ctx, updateIds, updateGroupId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool DeleteSymbolGroup(Context ctx, int groupId)
        {
            // Only the group id is sent; the boolean result comes from the service.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.DeleteSymbolGroup(ctx, groupId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool UpdateGroupTableScheme(Context ctx, List<GroupFieldUpdate> groupUpdateList)
        {
            // Passes the list of GroupFieldUpdate items unchanged and returns the service's
            // boolean.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.UpdateGroupTableScheme(ctx, groupUpdateList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool UpdateGroupFieldPathData(Context ctx, List<GroupFieldUpdate> groupUpdateList, EnumUpdateField updateField)
        {
            // Like the method above but also names which field to update through EnumUpdateField.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                return service.UpdateGroupFieldPathData(ctx, groupUpdateList, updateField);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        public static bool IsHaveChildGroup(Context context, BusinessInfo businessInfo, DynamicObject dataObject)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(context);
            try
            {
                // This helper and the two below take the context under the name context, but
                // follow the same acquire, call and close pattern.
                return service.IsHaveChildGroup(context, businessInfo, dataObject);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool IsUsedGroupFieldForFlex(Context context, BusinessInfo businessInfo, GroupField groupField, string groupId)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(context);
            try
            {
                // Checks a single group id and returns the service's boolean.
                return service.IsUsedGroupFieldForFlex(context, businessInfo, groupField, groupId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<long> GetUsedGroupFieldForFlex(Context context, BusinessInfo businessInfo, GroupField groupField, List<long> groupIds)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(context);
            try
            {
                // List counterpart of the method above, returning the ids the service reports.
                return service.GetUsedGroupFieldForFlex(context, businessInfo, groupField, groupIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static long GetDefaultBookInfo(Context ctx, long orgId)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                // Returns the service's long value for the organisation id.
                return service.GetDefaultBookInfo(ctx, orgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 是否是异构集市的
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static bool IsListQueryCtrlExcept(Context context, string formId)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(context);
            try
            {
                // Returns the service's boolean for the form id without any added logic.
                return service.IsListQueryCtrlExcept(context, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据表单ID获取表单对应的系统subsysId
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static HashSet<string> GetSubSysIdByObjectId(Context ctx, string formId)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                // Returns the service's HashSet of subsystem ids for the form.
                return service.GetSubSysIdByObjectId(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新基础资料的序列类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        public static int ChangeBaseDataSeqType(Context ctx, string formId)
        {
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                // Returns the service's integer result for the form id.
                return service.ChangeBaseDataSeqType(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static Tuple<bool, bool> CheckAndDelSqlReportKeyword(Context ctx, string keyword, String id, DynamicObjectType dynamicObjectType, bool confirmed)
        {
            // Returns a pair of flags: the first tells whether the keyword was found in use, the
            // second whether the record was deleted.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            try
            {
                // A confirmed request deletes without asking whether the keyword is used, so the
                // usage query is skipped and the result is (false, true).
                if (confirmed)//若确认删除关键字
                {
                    // Calls this class's three-argument Delete, which opens and closes its own
                    // delete service while the business-data service acquired above is still open.
                    Delete(ctx, new object[] { id }, dynamicObjectType);
                    return new Tuple<bool, bool>(false, true);
                }
                // Without confirmation the keyword's usage decides: an unused keyword is deleted
                // at once, while a used one is kept so the caller can confirm and call again.
                bool isUsed = service.GetSqlReportKeywordIsUsed(ctx, keyword);//查看关键字是否被使用
                bool isDelete = false;
                if (!isUsed)
                {
                    Delete(ctx, new object[] { id }, dynamicObjectType);
                    isDelete = true;
                }
                // Example outcomes: confirmed gives (false, true); unconfirmed and in use gives
                // (true, false); unconfirmed and unused gives (false, true).
                return new Tuple<bool, bool>(isUsed, isDelete);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
