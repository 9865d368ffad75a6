/*
 * Saves a batch of bills for one form from a JSON request and returns a dictionary shaped as
 * {"Result": {...}}. SaveBills reads the request options into instance fields, then saves every
 * record in one call to Save, or splits them in ParallelSave2 into thread-pool work items that
 * each run Save on one slice. Save builds one import view per call, turns each record into a
 * DynamicObject through BuilderBillData, and passes them together to
 * BusinessDataServiceHelper.Save. CreateResult then merges the per-batch results held in the
 * results field and resolves the requested return fields for each saved entity. The options live
 * in fields that every worker thread reads, so they are all set before any saving starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicService;
using Kingdee.BOS.Orm;
using Kingdee.BOS.JSON;


namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    public class BatchSaveService
    {
        /// <summary>
        /// Form metadata, read once from the metadata cache in the constructor; its BusinessInfo is
        /// used for the licence check, view creation and the final save.
        /// </summary>
        private FormMetadata _metadata;

        private Context _ctx;

        /// <summary>
        /// Per-batch save results that CreateResult merges; the parallel path replaces this list,
        /// while the single path clears and refills it.
        /// </summary>
        private List<IOperationResult> results;

        /// <summary>
        /// Field keys from the request's NeedUpDateFields, compared case-insensitively and handed
        /// to every BuilderBillData.
        /// </summary>
        private HashSet<string> _needUpDateFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Stays null until a request supplies NeedReturnFields; it is then passed to the resolver
        /// in CreateResult.
        /// </summary>
        private HashSet<string> _needReturnFields;

        /// <summary>
        /// Reset to null at the start of SaveBills, so CreateResult builds a new resolver with the
        /// current return fields and BillBusinessInfo.
        /// </summary>
        private ResolveParamHelper _resolveParamHelper;

        /// <summary>
        /// Read from IgnoreSingleError, default true; when set, a record that fails to build is
        /// reported with its row index instead of aborting its whole batch.
        /// </summary>
        private bool _ignoreSingleError;

        /// <summary>
        /// 删除单据体记录。
        /// 可选参数，默认值为 true。如操作对象无单据体，可不配置此参数。
        /// </summary>
        private bool _isDeleteEntry = true;

        /// <summary>
        /// 批量保存的线程数。
        /// </summary>
        private int _threadCount = 1;

        /// <summary>
        /// 批量保存的最大线程数。WaitHandle.WaitAll 最多等待 64 个句柄，有余数时会多开一个线程。
        /// </summary>
        private const int MaxThreadCount = 63;

        /// <summary>
        /// 当前保存操作使用的BusinessInfo。
        /// </summary>
        public BusinessInfo BillBusinessInfo { get; set; }

        /// <summary>
        /// Marks the context as an API call before any service helper receives it.
        /// </summary>
        public BatchSaveService(Context ctx, string formId)
        {
            _metadata = FormMetaDataCache.GetCachedFormMetaData(ctx, formId);
            _ctx = ctx;
            _ctx.ServiceType = WebType.Api;
            results = new List<IOperationResult>();
        }

        /// <summary>
        /// Both the early error path and the normal path return rd, whose "Result" entry is the
        /// responseData dictionary filled below.
        /// </summary>
        public Dictionary<string, object> SaveBills(string data)
        {
            Dictionary<string, object> responseData = new Dictionary<string, object>();
            Dictionary<string, object> rd = new Dictionary<string, object>
            {
                { "Result", responseData }
            };
            try
            {

                _resolveParamHelper = null;

                JSONObject jsonDataJsonObject = JSONObject.Parse(Convert.ToString(data));
                string subSystemId = string.Empty;
                // The licence check runs before any record is read; when the key is absent an
                // empty SubSystemId is passed, and any exception it throws is handled by the catch
                // below.
                jsonDataJsonObject.TryGetValue("SubSystemId", string.Empty, out subSystemId);
                PermissionInnerServiceHelper.LicenseValidate4WebService(_ctx, _metadata.BusinessInfo, subSystemId);

                bool numberSearch = true;
                bool validateFlag = true;

                // NumberSearch and ValidateFlag both default to true when absent.
                jsonDataJsonObject.TryGetValue<bool>("NumberSearch", true, out numberSearch);
                jsonDataJsonObject.TryGetValue<bool>("ValidateFlag", true, out validateFlag);
                jsonDataJsonObject.TryGetValue<bool>("IgnoreSingleError", true, out _ignoreSingleError);

                object updateFieldValues;
                jsonDataJsonObject.TryGetValue("NeedUpDateFields", out updateFieldValues, true);
                if (updateFieldValues != null)
                {
                    foreach (object value in (IEnumerable)updateFieldValues)
                    {
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                        {
                            _needUpDateFields.Add(value.ToString());
                        }
                    }
                }

                // Model must be a JSON array of record objects; a value of another type fails the
                // cast and reaches the catch, while a null value gets the fixed error message
                // below.
                List<object> dataObjects = ((List<object>)jsonDataJsonObject["Model"]);
                if (dataObjects == null)
                {
                    IOperationResult errorResult = new SaveOperationResult();
                    errorResult.IsSuccess = false;
                    errorResult.OperateResult.Add(new OperateResult() { SuccessStatus = false, Message = "Model参数没有正确提供，请提供正确格式的Model数据包。格式例如\"Model\":[{\"FID\":\"0\"},{\"FID\":\"0\"}]" });

                    responseData.Add("ResponseStatus", ResultConvertor.ResultConvert(errorResult));
                    return rd;
                }

                // IsDeleteEntry defaults to true and is copied into every BuilderBillData.
                jsonDataJsonObject.TryGetValue<bool>("IsDeleteEntry", true, out _isDeleteEntry);

                object needReturnFields;
                jsonDataJsonObject.TryGetValue("NeedReturnFields", out needReturnFields, true);
                if (needReturnFields != null)
                {
                    if (_needReturnFields == null)
                    {
                        _needReturnFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    }

                    foreach (object field in (IEnumerable)needReturnFields)
                    {
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field))
                        {
                            _needReturnFields.Add(field.ToString());
                        }
                    }
                }

                // BatchCount is capped at MaxThreadCount, so that even with the extra remainder
                // batch at most 64 wait handles reach WaitHandle.WaitAll.
                jsonDataJsonObject.TryGetValue<int>("BatchCount", 1, out _threadCount);
                if (_threadCount > MaxThreadCount)
                {
                    _threadCount = MaxThreadCount;
                }

                // The parallel path runs only when more than one thread is requested and there are
                // more records than threads. For example, BatchCount 5 with 3 records goes through
                // a single Save that starts at row 0.
                if (_threadCount > 1 && dataObjects.Count > _threadCount)
                {
                    results = ParallelSave2(numberSearch, validateFlag, dataObjects, _threadCount);
                }
                else
                {
                    results.Clear();
                    results.Add(Save(dataObjects, numberSearch, validateFlag, 0));
                }

                CreateResult(responseData);
            }
            catch (Exception ex)
            {
                IOperationResult errorResult = new SaveOperationResult();
                errorResult.IsSuccess = false;
                errorResult.OperateResult.Add(new OperateResult() { SuccessStatus = false, Name = ex.Message, Message = ex.StackTrace });
                responseData.Add("ResponseStatus", ResultConvertor.ResultConvert(errorResult));
            }

            return rd;
        }

        /// <summary>
        /// 并发调用保存，将会将数据集datacObjects分成计量的子集，并发调用保存方法，最后合并结果。
        /// 例如，一共1000条数据，计算在10个线程中保存，那么结果每个线程执行100条数据的保存，返回10个结果集，最后将结果合并成1个结果集返回。
        /// 如果余数大于0，则会在产生多一个线程保存余数数据。
        /// </summary>
        /// <param name="dataObjects">数据集（集合元素为字典类型，如果保存子单据体，那么[单据体]属性的格式应为[{xx},{xx},...]的列表形式，而不是{xxx}的字典格式）。</param>
        /// <param name="numberSearch">是否启用自动搜索补全编码，true为启用。</param>
        /// <param name="validateFlag">是否启用验证，如果有错误数据时，此参数为是更好的选择，不然会由SAVE操作计算每个属性的值并且验证，造成数据的重复计算，影响性能。建议自行实现客户端验证。</param>
        /// <param name="threadCount">开启的线程数。</param>
        /// <returns></returns>
        private List<IOperationResult> ParallelSave2(bool numberSearch, bool validateFlag, List<object> dataObjects, int threadCount)
        {
            // Worked example: 10 records and 3 threads give dataObjectCount 3 and remainder 1, so
            // threadCount becomes 4 and the batches hold 3, 3, 3 and 1 records. The caller
            // guarantees more records than threads, so dataObjectCount is at least 1.
            int dataObjectCount = dataObjects.Count / threadCount;
            int remainderDataObjectCount = dataObjects.Count % threadCount;
            if (remainderDataObjectCount > 0)
            {
                threadCount++;
            }

            Dictionary<int, List<object>> batchObjects = new Dictionary<int, List<object>>();

            // There is one event per batch; each worker sets its own event, and WaitAll waits on
            // all of them.
            AutoResetEvent[] autoResetEvennts = new AutoResetEvent[threadCount];
            List<IOperationResult> operationResults = new List<IOperationResult>();

            int batchIndex = 0;
            for (int index = 0; index < dataObjects.Count; index++)
            {
                List<object> batchDataObjects;
                if (batchObjects.ContainsKey(batchIndex))
                {
                    batchDataObjects = batchObjects[batchIndex];
                }
                else
                {
                    batchDataObjects = new List<object>();
                    batchObjects[batchIndex] = batchDataObjects;
                }

                // A record stays in the current batch while its 1-based position is within
                // (batchIndex + 1) * dataObjectCount. The last batch takes everything that is
                // left; otherwise a new batch starts with this record. Tracing 10 records by 3:
                // positions 1-3, 4-6 and 7-9 fill batches 0-2, and position 10 opens batch 3.
                if (index + 1 <= (batchIndex + 1) * dataObjectCount)
                {
                    batchDataObjects.Add(dataObjects[index]);
                }
                else if (batchIndex + 1 == threadCount)
                {
                    batchDataObjects.Add(dataObjects[index]);
                }
                else
                {
                    batchIndex++;
                    batchDataObjects = new List<object>();
                    batchDataObjects.Add(dataObjects[index]);
                    batchObjects[batchIndex] = batchDataObjects;
                }
            }

            for (int index = 0; index < threadCount; index++)
            {
                autoResetEvennts[index] = new AutoResetEvent(false);
                // The null placeholder gives the list one slot per batch, so each worker can
                // assign its result by its own index.
                operationResults.Add(null);

                // The last item is the batch's start row in the whole Model array (0, 3, 6 and 9
                // in the example above), so that row indexes in error results refer to the full
                // request.
                Tuple<AutoResetEvent, List<object>, bool, bool, List<IOperationResult>, int, int> inPara = new Tuple<AutoResetEvent, List<object>, bool, bool, List<IOperationResult>, int, int>(autoResetEvennts[index], batchObjects[index], numberSearch, validateFlag, operationResults, index, dataObjectCount * index);
                ThreadPool.QueueUserWorkItem(new WaitCallback(Save2), inPara);
            }

            // Blocks the calling thread until every batch has set its event; the list then holds
            // one result per batch, in batch order.
            WaitHandle.WaitAll(autoResetEvennts);

            return operationResults;
        }

        /// <summary>
        /// Thread-pool entry point. It unpacks the tuple, stores the batch result in that batch's
        /// slot, then signals the batch's event. Save reports its own exceptions as results, so the
        /// result is stored before the event is set.
        /// </summary>
        private void Save2(object obj)
        {
            Tuple<AutoResetEvent, List<object>, bool, bool, List<IOperationResult>, int, int> tuple = obj as Tuple<AutoResetEvent, List<object>, bool, bool, List<IOperationResult>, int, int>;

            //给列表赋值
            tuple.Item5[tuple.Item6] = Save(tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item7);
            //释放该对象
            tuple.Item1.Set();
        }

        /// <summary>
        /// Merges every batch result into one SaveOperationResult. For each entity that was saved
        /// successfully, it asks the resolver for the requested return fields. NeedReturnData is an
        /// empty list when nothing succeeded.
        /// </summary>
        private void CreateResult(Dictionary<string, object> ret)
        {
            IOperationResult result = new SaveOperationResult();

            List<JSONObject> rd = new List<JSONObject>();

            if (_resolveParamHelper == null)
            {
                _resolveParamHelper = new ResolveParamHelper();
                _resolveParamHelper.NeedReturnFields = _needReturnFields;
                _resolveParamHelper.BillBusinessInfo = BillBusinessInfo;
            }

            foreach (IOperationResult item in results)
            {
                result.MergeResult(item);
                if (item.SuccessDataEnity != null)
                {
                    foreach (var successObject in item.SuccessDataEnity)
                    {
                        // The single resolver is reused by overwriting DynObject, so entities are
                        // resolved one after another.
                        _resolveParamHelper.DynObject = successObject;
                        JSONObject jObject = _resolveParamHelper.ResolveNeedReturnFields();
                        rd.Add(jObject);
                    }
                }
            }

            ret.Add("ResponseStatus", ResultConvertor.ResultConvert(result));
            ret.Add("NeedReturnData", rd);
        }

        /// <summary>
        /// 内部保存方法，使用最原始的API接口。
        /// </summary>
        /// <param name="dataObjects">数据集</param>
        /// <param name="numberSearch">是否启用自动搜索补全编码，true为启用。</param>
        /// <param name="validateFlag">是否启用验证，true为启用。</param>
        /// <returns>结果集</returns>
        private IOperationResult Save(List<object> dataObjects, bool numberSearch, bool validateFlag, int entityStartIndex)
        {
            // Collects per-record build errors when IgnoreSingleError is on; they are appended to
            // the save result so they appear beside the save messages.
            IOperationResult errorResults = new SaveOperationResult();
            try
            {
                // One view serves every record in this call; in the parallel path each worker
                // therefore builds its own view.
                IDynamicFormView view = CreateView();

                OperateOption option = OperateOption.Create();

                // Warnings, confirmation messages and interaction prompts are all suppressed,
                // since no interactive user answers them in an API call.
                OperateOptionUtils.SetValidateFlag(option, validateFlag);
                OperateOptionUtils.SetIgnoreWarning(option, true);
                OperateOptionUtils.SetNotShowConfirmInfo(option, true);
                option.SetIgnoreInteractionFlag(true);

                // Passes the batch's start row in the whole request, the same base that rowIndex
                // uses below.
                option.SetEntityListStartIndex(entityStartIndex);

                List<DynamicObject> saveObjs = new List<DynamicObject>();

                int rowIndex = 0;
                int index = 0;
                foreach (object item in dataObjects)
                {
                    // rowIndex is the record's position in the full Model array; for example, the
                    // second record of a batch starting at 3 gets 4.
                    rowIndex = entityStartIndex + (index++);

                    BuilderBillData(view, numberSearch, saveObjs, item, errorResults, rowIndex);
                }

                // 释放前端缓存的资源
                view = null;

                // Records that failed to build were never added to saveObjs, so only the records
                // that built are saved.
                IOperationResult operationResult = BusinessDataServiceHelper.Save(_ctx, _metadata.BusinessInfo, saveObjs.ToArray(), option, "");
                if (errorResults.OperateResult.Count > 0)
                {
                    foreach (OperateResult result in errorResults.OperateResult)
                    {
                        operationResult.OperateResult.Add(result);
                    }
                }

                return operationResult;
            }
            catch (Exception ex)
            {
                errorResults.IsSuccess = false;
                errorResults.OperateResult.Add(new OperateResult() { SuccessStatus = false, Name = ex.Message, Message = ex.StackTrace });
                return errorResults;
            }
        }

        /// <summary>
        /// 创建虚拟表单HTML，加载相应数据，以便构建成DynamicObject对象，或返回html。
        /// </summary>
        /// <returns>虚拟表单控件。</returns>
        private IDynamicFormView CreateView()
        {
            // The view type is loaded by its assembly-qualified name. If the type cannot be found,
            // Type.GetType returns null and Activator.CreateInstance throws, which Save reports as
            // a failed batch.
            BillOpenParameter formOpenParameter = CreateOpenParameter();

            IResourceServiceProvider forgaldeRoProvider = _metadata.BusinessInfo.GetForm().GetForgaldeRoProvider(true);

            string viewString = "Kingdee.BOS.Web.Import.ImportBillView,Kingdee.BOS.Web";
            Type type = Type.GetType(viewString);
            IDynamicFormView view = (IDynamicFormView)Activator.CreateInstance(type);

            ((IDynamicFormViewService)view).Initialize(formOpenParameter, forgaldeRoProvider);
            return view;
        }

        /// <summary>
        /// Fills the shared view from one record, then adds the view's model data object to
        /// saveObjs. The object is added only when Execute and InitBatchSaveParam both finish
        /// without an exception.
        /// </summary>
        private void BuilderBillData(IDynamicFormView view, bool numberSearch, List<DynamicObject> saveObjs, object obj, IOperationResult result, int rowIndex)
        {
            try
            {
                DynamicServiceModel serviceModel = new DynamicServiceModel();

                BuilderBillData data = new BuilderBillData();
                data.NeedUpDateFields = _needUpDateFields;
                data.IsDeleteEntry = _isDeleteEntry;

                WebServiceContext context = new WebServiceContext(view, serviceModel, obj, null);
                context.ResponseDTO = string.Empty;

                data.Initialize(context);
                data.SetIsNumberSearch(numberSearch);
                data.Execute();

                data.InitBatchSaveParam(this);

                saveObjs.Add(view.Model.DataObject);
            }
            catch (Exception ex)
            {
                if (_ignoreSingleError)
                {
                    result.OperateResult.Add(new OperateResult() { SuccessStatus = false, DataEntityIndex = rowIndex, Name = ex.Message, Message = ex.StackTrace });
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// 创建单据虚拟表单OpenParameter。
        /// </summary>
        /// <returns>虚拟表单参数。</returns>
        private BillOpenParameter CreateOpenParameter()
        {
            // Opens the form in ADDNEW status with a new page id on every call. The form's
            // plug-ins and a false ShowConfirmDialogWhenChangeOrg flag are passed as custom
            // parameters.
            Form form = _metadata.BusinessInfo.GetForm();
            BillOpenParameter parameter = new BillOpenParameter(form.Id, _metadata.GetLayoutInfo().Id);

            parameter = new BillOpenParameter(form.Id, string.Empty);

            parameter.Context = _ctx;
            parameter.ServiceName = form.ForgaldeRoName;
            parameter.PageId = Guid.NewGuid().ToString();
            parameter.FormMetaData = _metadata;
            parameter.LayoutId = _metadata.GetLayoutInfo().Id;
            parameter.Status = OperationStatus.ADDNEW;
            parameter.PkValue = null;

            parameter.CreateFrom = CreateFrom.Default;
            parameter.ParentId = 0;
            parameter.GroupId = "";
            parameter.DefaultBillTypeId = null;
            parameter.DefaultBusinessFlowId = null;

            parameter.SetCustomParameter("ShowConfirmDialogWhenChangeOrg", false);
            List<AbstractDynamicFormPlugIn> plugIns = form.CreateFormPlugIns();
            parameter.SetCustomParameter(FormConst.PlugIns, plugIns);
            return parameter;
        }
    }
}
