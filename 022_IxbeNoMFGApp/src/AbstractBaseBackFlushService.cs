/*
 * Shared base for back-flush services. It pushes upstream source rows into new target bills
 * through a configured conversion rule, then saves, submits and audits them, and can unaudit and
 * delete them again. A caller first clears the per-bill-type parameter cache with BackFlushInital,
 * fills it with GetBackFlushPara for each source bill type, and only then calls GetBackFlushData,
 * which reads the cached target bill type. Generated bills go through one of the SaveTarget
 * overloads. When they fail, DetailReturnInfo or DeleteTargetBills remove them and write reasons
 * into entry memos. The quantity helpers round, convert and batch need and flush quantities,
 * derive each row's flush status, and read the source, target, rule and bill-type keys that
 * derived classes supply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.BusinessEntity.BillType;
using IxbeNo.MFG.Contracts.SFC;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;



namespace IxbeNo.MFG.App { 

    /// <summary>
    /// 所有倒冲功能的基础服务
    /// </summary>
    public abstract class AbstractBaseBackFlushService
    {
        /// <summary>
        /// Key under which both the bill-type parameter object and the cached per-bill-type
        /// dictionary hold the back-flush time. GetBackFlushPara stores 3 when the configured value
        /// is zero or less.
        /// </summary>
        protected const string KEY_BackFlushTime = "BackFlushTime";
        /// <summary>
        /// Key for the back-flush mode in the same two places. GetBackFlushPara stores 1 when the
        /// configured value is zero or less.
        /// </summary>
        protected const string KEY_BackFlushMode = "BackFlushMode";

        /// <summary>
        /// Form id of the upstream bill. GetBackFlushData uses it with Key_TargetForm to look up
        /// conversion rules, so both must be set before that call.
        /// </summary>
        protected virtual string Key_SourceForm
        {
            set;
            get;
        }

        /// <summary>
        /// Form id of the generated bill. Every save, submit, audit, delete, metadata load and log
        /// entry in this class uses it, and IsFlushType picks its parameter form from it.
        /// </summary>
        protected virtual string Key_TargetForm
        {
            set;
            get;
        }

        /// <summary>
        /// Id of the conversion rule. GetBackFlushData uses the first rule between the two forms
        /// whose Id equals it, and returns an empty list when none matches.
        /// </summary>
        protected virtual string ConvertRule_Key
        {
            set;
            get;
        }

        /// <summary>
        /// Name of the bill-type parameter field that holds the target bill type. GetBackFlushPara
        /// reads that field's Id and caches it under this same string, which GetBackFlushData later
        /// reads back.
        /// </summary>
        protected virtual string KEY_BackFlushBillType
        {
            set;
            get;
        }

        /// <summary>
        /// Returns an empty string here; a derived class can override it.
        /// </summary>
        protected virtual string SysProp
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Cache of back-flush parameters keyed by source bill type id. Each entry maps
        /// KEY_BackFlushTime, KEY_BackFlushMode and the KEY_BackFlushBillType value to their
        /// settings.
        /// </summary>
        private Dictionary<string, Dictionary<string, object>> _billTypePara = null;
        protected Dictionary<string, Dictionary<string, object>> billTypePara
        {
            // Creates the dictionary on first read, so callers never see null, even before
            // BackFlushInital runs.
            get
            {
                return this._billTypePara ?? (this._billTypePara = new Dictionary<string, Dictionary<string, object>>());
            }
            private set
            {
                this._billTypePara = value;
            }
        }
        /// <summary>
        /// Discards all cached bill-type parameters. Call it before a new run so that values loaded
        /// earlier are not reused.
        /// </summary>
        protected void BackFlushInital(Context ctx)
        {
            this.billTypePara = new Dictionary<string, Dictionary<string, object>>();
        }

        /// <summary>
        /// Loads the parameters of one source bill type and caches them under billTypeId.
        /// GetBackFlushData indexes the cache directly, and the dictionary indexer throws
        /// KeyNotFoundException for an absent key, so this must run first for the same id.
        /// </summary>
        protected void GetBackFlushPara(Context ctx, string formId, string billTypeId)
        {
            DynamicObject billTypePara = AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, formId, billTypeId);
            var para = new Dictionary<string, object>();
            // A missing parameter object raises the bill-type error through ErrorIdUtil.
            if (billTypePara == null)
            {
                ErrorIdUtil.ThrowError(MFGErrorIdConst.MFGErrorId.WithoutBillTypeError, "BackFlush");
            }
            // A zero or negative time falls back to 3. For example, a stored 0 caches 3, while a
            // stored 2 caches the raw value 2.
            if (billTypePara.GetDynamicObjectItemValue<int>(KEY_BackFlushTime, 0) <= 0)
            {
                para.Add(KEY_BackFlushTime, 3);
            }
            else
            {
                para.Add(KEY_BackFlushTime, billTypePara.GetDynamicObjectItemValue<object>(KEY_BackFlushTime, null));
            }
            if (billTypePara.GetDynamicObjectItemValue<int>(KEY_BackFlushMode, 0) <= 0)
            {
                para.Add(KEY_BackFlushMode, 1);
            }
            else
            {
                para.Add(KEY_BackFlushMode, billTypePara.GetDynamicObjectItemValue<object>(KEY_BackFlushMode, null));
            }

            // Caches the Id of the referenced target bill type object, not the object itself,
            // because PushArgs.TargetBillTypeId later takes it as a string.
            para.Add(KEY_BackFlushBillType, billTypePara.GetDynamicObjectItemValue<DynamicObject>(KEY_BackFlushBillType, null).GetDynamicObjectItemValue<object>("Id", null));

            // The first load per bill type wins. A repeated call for an id already cached builds
            // the dictionary but does not store it, so only BackFlushInital refreshes the cache.
            if (!this.billTypePara.Keys.Contains(billTypeId))
            {
                this.billTypePara.Add(billTypeId, para);
            }
        }
        /// <summary>
        /// 调用上游单据的下推接口获取倒冲数据。倒冲数据参考上游单据的下推（适用于单据体转单据体）。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billTypeId"></param>
        /// <param name="selectedRows"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        protected List<DynamicObject> GetBackFlushData(Context ctx, string billTypeId, ListSelectedRow[] selectedRows, OperateOption option = null)
        {
            // Receives the cached target bill type id through TryGetValue below. The same value
            // later becomes both the push's target bill type and each bill's BillType_Id.
            object value = string.Empty;
            var isInstockBackFlush = false;
            this.billTypePara[billTypeId].TryGetValue(KEY_BackFlushBillType, out value);
            // A blank target bill type stops the push with BackFlushBillTypeError before any
            // conversion work.
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                ErrorIdUtil.ThrowError(MFGErrorIdConst.MFGErrorId.BackFlushBillTypeError, "BackFlush");
            }
            List<DynamicObject> backFlushData = new List<DynamicObject>();
            IConvertService convertService = AppServiceContext.ConvertService;
            var convertRules = convertService.GetConvertRules(ctx, this.Key_SourceForm, this.Key_TargetForm);
            // Only the rule whose Id equals ConvertRule_Key is used; other rules between the same
            // two forms are ignored.
            ConvertRuleElement rule = convertRules
                .Where(e => e.Id.Equals(this.ConvertRule_Key))
                .FirstOrDefault();
            FormMetadata targetFormMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, this.Key_TargetForm);

            // With no matching rule or no selected rows, an empty list is returned and nothing is
            // pushed.
            if (rule == null || selectedRows.Count() <= 0)
            {
                return backFlushData;
            }
            // The push converts the selected source rows into new target bills of the cached
            // target bill type.
            PushArgs args = new PushArgs(rule, selectedRows);
            args.TargetBillTypeId = value.ToString();
            // A new option is created only when none is passed. A caller's own option receives the
            // variables set below, so the caller can read InStockBackFlushErrorLog from it
            // afterwards.
            if (option == null)
            {
                option = OperateOption.Create();
            }
            // Passes the source bill type and a permission-validation request along with the push.
            // IsInstockBackFlush is only read here and stays false unless the caller set it.
            option.SetVariableValue("BackFlushOrderBillTypeId", billTypeId);
            option.SetVariableValue("ValidatePermission", true);
            option.TryGetVariableValue<bool>("IsInstockBackFlush", out isInstockBackFlush);
            ConvertOperationResult convertResult = convertService.Push(ctx, args, option);

            // For an in-stock back flush that failed with validation errors, the non-blank
            // messages are appended to the list already held under InStockBackFlushErrorLog, and
            // the list is stored back. Several pushes on one option therefore build up a single
            // log.
            if (isInstockBackFlush && !convertResult.IsSuccess && !convertResult.ValidationErrors.IsEmpty())
            {
                var oldLog = new List<string>();
                if (option.TryGetVariableValue("InStockBackFlushErrorLog", out oldLog))
                {
                    var log = convertResult.ValidationErrors.Where(i => !string.IsNullOrWhiteSpace(i.Message)).Select(i => i.Message).ToList();
                    if (!log.IsEmpty())
                    {
                        oldLog.AddRange(log);
                    }
                }
                option.SetVariableValue("InStockBackFlushErrorLog", oldLog);
            }
            // Bills the push produced are returned even when the push reported failure.
            DynamicObject[] targetBills = convertResult.TargetDataEntities.Select(p => p.DataEntity).ToArray();
            backFlushData.AddRange(targetBills);
            if (backFlushData.Count <= 0)
            {
                return backFlushData;
            }
            // Each bill is stamped with the target form id and the target bill type before
            // references are loaded, so the loaded data matches the target form.
            foreach (DynamicObject t in backFlushData)
            {
                t["FFORMID"] = Key_TargetForm;
                t["BillType_Id"] = value;
            }
            // Fills the bills' referenced objects in place using the target form's dynamic object
            // type, so later steps can read them without another load.
            AppServiceContext.DBService.LoadReferenceObject(ctx, backFlushData.ToArray(), targetFormMeta.BusinessInfo.GetDynamicObjectType(), false);
            return backFlushData;
        }

        /// <summary>
        /// Runs one target bill through save, submit and audit in that order. It stops at the first
        /// failed stage and returns that stage's result; on full success it returns the audit
        /// result. After each stage a performance counter is recorded under the form id plus a
        /// stage suffix, whether or not the stage succeeded. After each successful stage, a log
        /// entry with the bill number and form name is written. Submit and audit address the bill
        /// by targetBill["Id"].
        /// </summary>
        protected IOperationResult SaveTarget(Context ctx, DynamicObject targetBill, OperateOption operateOption)
        {
            FormMetadata targetFormMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, this.Key_TargetForm);
            // This initial failed result is replaced by the save result at once.
            IOperationResult oper = new OperationResult();
            oper.IsSuccess = false;
            string targetName = targetFormMeta.BusinessInfo.GetForm().Name;
            oper = AppServiceContext.SaveService.Save(ctx, targetFormMeta.BusinessInfo, new DynamicObject[] { targetBill }, operateOption);
            var cloudService = AppServiceContext.GetService<ICloudAnalyseDataService>();
            CounterInfo counterInfo = new CounterInfo
            {
                collectPerDataMode = CollectPerfDataMode.BusyCountOnly,
                FunctionKey = ((Form)targetFormMeta.BusinessInfo.GetForm()).Id + ".MBIClick.tbSplitSave",
                IsOnlyRecordTimeConst = false
            };
            counterInfo.BeginCount();
            cloudService.SaveCouterInfo(ctx, new List<CounterInfo>() { counterInfo });
            counterInfo.EndCount();
            if (!oper.IsSuccess)
            {
                return oper;
            }
            // The bill number comes from the first row of the save result, and the form name comes
            // from the metadata loaded above.
            string message = string.Format(
                ResManager.LoadKDString("单据编号为{0}的{1}，保存成功！", "015064000002235", SubSystemType.MFG, new object[0]),
                oper.Rows.FirstOrDefault()["BillNo"].ToString(), targetName);
            WriteLog(ctx, ResManager.LoadKDString("保存", "015064000002236", SubSystemType.MFG, new object[0]), this.Key_TargetForm, "47", message);

            // Submit takes the bill's primary key. Audit takes key and entry-id pairs, here one
            // pair with an empty entry id for this single bill.
            var pkIds = new List<object>();
            var pkEntryIds = new List<KeyValuePair<object, object>>();
            pkIds.Add(targetBill["Id"]);
            pkEntryIds.Add(new KeyValuePair<object, object>(targetBill["Id"], ""));
            oper = AppServiceContext.SubmitService.Submit(ctx, targetFormMeta.BusinessInfo, pkIds.ToArray(), "Submit", operateOption);
            counterInfo.FunctionKey = ((Form)targetFormMeta.BusinessInfo.GetForm()).Id + ".MBIClick.tbSplitSubmit";
            counterInfo.BeginCount();
            cloudService.SaveCouterInfo(ctx, new List<CounterInfo>() { counterInfo });
            counterInfo.EndCount();
            if (!oper.IsSuccess)
            {
                return oper;
            }
            message = string.Format(
                ResManager.LoadKDString("单据编号为{0}的{1}，提交成功！", "015064000002237", SubSystemType.MFG, new object[0]),
                oper.Rows.FirstOrDefault()["BillNo"].ToString(), targetName);
            WriteLog(ctx, ResManager.LoadKDString("提交", "015064000002238", SubSystemType.MFG, new object[0]), this.Key_TargetForm, "47", message);

            // Option list for the audit call. DeleteTargetBills passes a different first item when
            // it calls UnAudit.
            var options = new List<object>();
            options.Add("1");
            options.Add("");
            oper = AppServiceContext.SetStatusService.SetBillStatus(ctx, targetFormMeta.BusinessInfo, pkEntryIds, options, "Audit", operateOption);
            counterInfo.FunctionKey = ((Form)targetFormMeta.BusinessInfo.GetForm()).Id + ".MBIClick.tbSplitApprove";
            counterInfo.BeginCount();
            cloudService.SaveCouterInfo(ctx, new List<CounterInfo>() { counterInfo });
            counterInfo.EndCount();
            if (!oper.IsSuccess)
            {
                return oper;
            }
            message = string.Format(
                ResManager.LoadKDString("单据编号为{0}的{1}，审核成功！", "015064000002239", SubSystemType.MFG, new object[0]),
                oper.Rows.FirstOrDefault()["BillNo"].ToString(), targetName);
            WriteLog(ctx, ResManager.LoadKDString("审核", "015064000001237", SubSystemType.MFG, new object[0]), this.Key_TargetForm, "47", message);

            return oper;
        }

        /// <summary>
        /// 倒冲成功信息返回；
        /// 读取TargetDataEntities的数据作为目标单据的生成结果，处理是否成功、日志记录等信息。
        /// </summary>
        protected IOperationResult SaveTarget(Context ctx, IEnumerable<DynamicObject> targetBills, OperateOption operateOption)
        {
            // Batch form of the single-bill save. All bills are saved together, then submitted
            // together, then audited together, and each stage writes one log entry per returned
            // row. A failed save or submit is returned at once. The audit result is returned
            // whether or not it succeeded.
            FormMetadata targetFormMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, this.Key_TargetForm);
            IOperationResult oper = new OperationResult();
            oper.IsSuccess = false;
            string targetName = targetFormMeta.BusinessInfo.GetForm().Name;
            string message = string.Empty;
            oper = AppServiceContext.SaveService.Save(ctx, targetFormMeta.BusinessInfo, targetBills.ToArray(), operateOption);
            var cloudService = AppServiceContext.GetService<ICloudAnalyseDataService>();
            CounterInfo counterInfo = new CounterInfo
            {
                collectPerDataMode = CollectPerfDataMode.BusyCountOnly,
                FunctionKey = ((Form)targetFormMeta.BusinessInfo.GetForm()).Id + ".MBIClick.tbSplitSave",
                IsOnlyRecordTimeConst = false
            };
            counterInfo.BeginCount();
            cloudService.SaveCouterInfo(ctx, new List<CounterInfo>() { counterInfo });
            counterInfo.EndCount();

            if (oper.IsSuccess)
            {
                foreach (ExtendedDataEntity x in oper.Rows)
                {
                    message = string.Format(
                        ResManager.LoadKDString("单据编号为{0}的{1}，保存成功！", "015064000002235", SubSystemType.MFG, new object[0]), x["BillNo"].ToString(), targetName);
                    WriteLog(ctx, ResManager.LoadKDString("保存", "015064000002236", SubSystemType.MFG, new object[0]), this.Key_TargetForm, "47", message);
                }
            }
            else
            {
                return oper;
            }
            // Keys are read from the bills after the save. pkEntryIds pairs each key with an empty
            // entry id for the audit call.
            var pkIds = targetBills.Select(s => s.GetDynamicObjectItemValue<object>("Id", null)).ToList();

            var pkEntryIds = new List<KeyValuePair<object, object>>();
            pkIds.ForEach(f => pkEntryIds.Add(new KeyValuePair<object, object>(f, "")));

            oper = AppServiceContext.SubmitService.Submit(ctx, targetFormMeta.BusinessInfo, pkIds.ToArray(), "Submit", operateOption);
            counterInfo.FunctionKey = ((Form)targetFormMeta.BusinessInfo.GetForm()).Id + ".MBIClick.tbSplitSubmit";
            counterInfo.BeginCount();
            cloudService.SaveCouterInfo(ctx, new List<CounterInfo>() { counterInfo });
            counterInfo.EndCount();
            if (oper.IsSuccess)
            {
                foreach (ExtendedDataEntity y in oper.Rows)
                {
                    message = string.Format(
                        ResManager.LoadKDString("单据编号为{0}的{1}，提交成功！", "015064000002237", SubSystemType.MFG, new object[0]), y["BillNo"].ToString(), targetName);
                    WriteLog(ctx, ResManager.LoadKDString("提交", "015064000002238", SubSystemType.MFG, new object[0]), this.Key_TargetForm, "47", message);
                }
            }
            else
            {
                return oper;
            }

            var options = new List<object>();
            options.Add("1");
            options.Add("");
            oper = AppServiceContext.SetStatusService.SetBillStatus(ctx, targetFormMeta.BusinessInfo, pkEntryIds, options, "Audit", operateOption);
            counterInfo.FunctionKey = ((Form)targetFormMeta.BusinessInfo.GetForm()).Id + ".MBIClick.tbSplitApprove";
            counterInfo.BeginCount();
            cloudService.SaveCouterInfo(ctx, new List<CounterInfo>() { counterInfo });
            counterInfo.EndCount();
            if (oper.IsSuccess)
            {
                foreach (ExtendedDataEntity z in oper.Rows)
                {
                    message = string.Format(
                        ResManager.LoadKDString("单据编号为{0}的{1}，审核成功！", "015064000002239", SubSystemType.MFG, new object[0]), z["BillNo"].ToString(), targetName);
                    WriteLog(ctx, ResManager.LoadKDString("审核", "015064000001237", SubSystemType.MFG, new object[0]), this.Key_TargetForm, "47", message);
                }
            }
            return oper;
        }

        /// <summary>
        /// Deletes a failed target bill and returns its entries with a Memo explaining the failure,
        /// so callers can show a reason per row. If the delete fails, an empty list is returned and
        /// the memos are not touched. The returned entries are the bill's own entry objects.
        /// </summary>
        protected List<DynamicObject> DetailReturnInfo(Context ctx, IOperationResult errorResult, DynamicObject targetBill)
        {
            DynamicObjectCollection entrys = targetBill["Entity"] as DynamicObjectCollection;
            List<DynamicObject> returnResult = new List<DynamicObject>();
            IOperationResult deleteResult = DeleteTargetBills(ctx, new List<DynamicObject>() { targetBill });
            if (!deleteResult.IsSuccess)
            {
                return returnResult;
            }
            // An interaction result that carries an interaction context takes precedence. Every
            // entry gets the same fixed stock-shortage message, and the validation errors are
            // ignored.
            if (errorResult is AbstractInteractionResult && ((AbstractInteractionResult)errorResult).InteractionContext != null)
            {
                foreach (DynamicObject entry in entrys)
                {
                    entry["Memo"] = ResManager.LoadKDString("当前分录所在领料单领取的物料辅助库存数量不够！", "015064000002240", SubSystemType.MFG, new object[0]);
                }
                returnResult.AddRange(entrys);
                return returnResult;
            }

            // Every entry receives the same memo, built from all validation errors of the result.
            foreach (DynamicObject entry in entrys)
            {
                string memo = string.Empty;
                var error = errorResult.ValidationErrors;
                // A single error is copied as it is. Otherwise messages are numbered from 1 and
                // joined without a separator: errors "A" and "B" give "1.A2.B", and no errors give
                // an empty memo.
                if (error.Count == 1)
                {
                    entry["Memo"] = error.FirstOrDefault().Message;
                }
                else
                {
                    foreach (ValidationErrorInfo validationErrorInfo in error)
                    {

                        memo = memo + ((error.IndexOf(validationErrorInfo) + 1).ToString() + "." + validationErrorInfo.Message);
                    }
                    entry["Memo"] = memo;
                }
            }
            returnResult.AddRange(entrys);
            return returnResult;
        }

        /// <summary>
        /// Reloads only Id, DocumentStatus and BillNo of the given bills and passes them to the
        /// entity overload, which reads exactly those three fields.
        /// </summary>
        protected IOperationResult DeleteTargetBills(Context ctx, List<object> pkIds)
        {
            IMetaDataService metadataService = AppServiceContext.MetadataService;
            FormMetadata targetFormMeta = (FormMetadata)metadataService.Load(ctx, this.Key_TargetForm);
            IViewService viewService = AppServiceContext.ViewService;

            List<SelectorItemInfo> selectors = new List<SelectorItemInfo>() {
                new SelectorItemInfo("Id"),
                new SelectorItemInfo("DocumentStatus"),
                new SelectorItemInfo("BillNo")
            };
            DynamicObject[] targetBills = viewService.Load(ctx, this.Key_TargetForm, selectors, new OQLFilter()
            {
                new OQLFilterHeadEntityItem()
                {
                    // Each key goes through Convert.ToInt64, so keys 101 and "102" give "FID IN
                    // (101,102)". A key that cannot be converted throws.
                    FilterString = string.Format("FID IN ({0})", string.Join(",", pkIds.Select(id => Convert.ToInt64(id))))
                }
            });

            return this.DeleteTargetBills(ctx, targetBills.ToList());
        }

        /// <summary>
        /// Removes generated target bills. Bills with status B or C are unaudited first and then
        /// deleted together with the rest. Bills with status Z, and bills without a saved Id, are
        /// left alone. When nothing qualifies, success is returned without calling any service.
        /// </summary>
        protected IOperationResult DeleteTargetBills(Context ctx, IEnumerable<DynamicObject> targetItems)
        {
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;
            List<object> auditIds = new List<object>();
            List<object> deleteIds = new List<object>();
            List<string> customMessageFormIds = new List<string>();
            foreach (DynamicObject item in targetItems)
            {
                string documentStatus = item["DocumentStatus"].ToString();
                // An Id that is null or "0" marks a bill that was never saved, so it is skipped
                // before its bill number is recorded.
                if (item["Id"] == null ||
                    item["Id"].ToString().Equals("0"))
                {
                    continue;
                }
                object pkId = item["Id"];
                // The bill number is recorded even for status Z, so CustomMessageFormId lists
                // every bill that had an Id.
                customMessageFormIds.Add(item["BillNo"] == null ? string.Empty : item["BillNo"].ToString());
                if (documentStatus.Equals("Z"))
                {
                    continue;
                }
                // Example: bills with Id 5 (B), 6 (A) and 7 (Z) give auditIds [5] and deleteIds
                // [6]. Bill 7 only appears in the message.
                if (documentStatus.Equals("B") || documentStatus.Equals("C"))
                {
                    auditIds.Add(pkId);
                }
                else
                {
                    deleteIds.Add(pkId);
                }
            }
            if (auditIds.Count <= 0 && deleteIds.Count <= 0)
            {
                return result;
            }
            IMetaDataService metadataService = AppServiceContext.MetadataService;
            FormMetadata targetFormMeta = (FormMetadata)metadataService.Load(ctx, this.Key_TargetForm);
            string customMessageFormId = string.Join(",", customMessageFormIds.Distinct().ToList());
            object[] targetBillIDs = auditIds.Distinct().ToArray();
            List<object> options = new List<object>();
            options.Add("2");
            options.Add("");
            List<KeyValuePair<object, object>> pkEntryIds = new List<KeyValuePair<object, object>>();
            foreach (object pkId in targetBillIDs)
            {
                pkEntryIds.Add(new KeyValuePair<object, object>(pkId, ""));
            }
            // The unaudit runs with a new option that enables batch processing and carries the
            // back-flush marker.
            OperateOption operateOption = OperateOption.Create();
            operateOption.SetVariableValue("IsSupportBatch", true);
            operateOption.SetVariableValue("ISBACKFLUSH", true);
            if (pkEntryIds.Count > 0)
            {
                result = AppServiceContext.SetStatusService.SetBillStatus(ctx, targetFormMeta.BusinessInfo, pkEntryIds,
                    options, "UnAudit", operateOption);
            }

            // Rows returned by the unaudit join the delete list. When no unaudit ran, the initial
            // result is read here and only the directly deletable ids remain.
            foreach (ExtendedDataEntity row in result.Rows)
            {
                deleteIds.Add(row["Id"]);
            }

            // Deletion proceeds only if the unaudit, when there was one, succeeded. A failed
            // unaudit is returned as it is and nothing is deleted.
            if (result.IsSuccess && deleteIds.Count > 0)
            {
                result = AppServiceContext.DeleteService.Delete(ctx, this.Key_TargetForm, deleteIds.ToArray());
            }
            // Bill numbers are joined with commas, duplicates removed, and attached to whichever
            // result is returned.
            result.CustomMessageFormId = customMessageFormId;
            return result;
        }

        /// <summary>
        /// 领料专用方法
        /// </summary>
        /// <param name="pickData"></param>
        protected List<DynamicObject> PickMtrlData(List<DynamicObject> pickData)
        {
            // Runs only the picking-status check. No context is needed, because ctx is used only
            // by the operation consistency check, which this path skips.
            List<DynamicObject> failedMtrl = new List<DynamicObject>();
            failedMtrl = GetFailMtrlRowData(null, pickData, false);
            return failedMtrl;
        }

        /// <summary>
        /// 领料专用方法，isOpMtrl表示是否按工序检查领料分录
        /// </summary>
        protected List<DynamicObject> PickMtrlData(Context ctx, List<DynamicObject> pickData, bool isOpMtrl)
        {
            // When isOpMtrl is true, entries that pass the status check are also checked for
            // operation consistency through ctx.
            return GetFailMtrlRowData(ctx, pickData, isOpMtrl);
        }

        /// <summary>
        /// Splits generated picking bills into kept and failed entries. Failed entries get a Memo,
        /// are removed from their bill's Entity collection and are returned. Bills left with no
        /// entries are removed from pickData. Both pickData and its bills are changed in place.
        /// </summary>
        private List<DynamicObject> GetFailMtrlRowData(Context ctx, List<DynamicObject> pickData, bool isOpMtrl)
        {
            List<DynamicObject> failedMtrl = new List<DynamicObject>();
            var allOpMtrl = new List<DynamicObject>();

            foreach (var header in pickData)
            {
                List<DynamicObject> errMtrls = new List<DynamicObject>();

                var pickingStatus = string.Empty;
                var entrys = header["Entity"] as DynamicObjectCollection;

                // Iterates a copy so that entries can be removed from the live collection inside
                // the loop.
                var pickEntrys = entrys.ToList();
                // Collected before any removal, so the consistency check can see every entry;
                // failed ones are taken out later with Except.
                if (isOpMtrl)
                {
                    allOpMtrl.AddRange(pickEntrys);
                }

                foreach (var mtrlRow in pickEntrys)
                {
                    long status = Convert.ToInt32(mtrlRow["PickingStatus"]);

                    // Only picking status 4 counts as fully flushed, matching the success text in
                    // GetPickingError. For example, status 5 gets the partial-flush message and is
                    // removed.
                    if (status != 4)
                    {
                        errMtrls.Add(mtrlRow);
                        // A material id of zero or less gets a material-not-found memo instead of
                        // the stock-status message.
                        if (mtrlRow.GetDynamicObjectItemValue<long>("MaterialId_Id", 0) <= 0)
                        {
                            mtrlRow["Memo"] = ResManager.LoadKDString("物料未审核或未分配或被删除，目标单物料不存在！", "015064000014471", SubSystemType.MFG);
                        }
                        else
                        {
                            pickingStatus = mtrlRow["PickingStatus"].ToString();
                            mtrlRow["Memo"] = GetPickingError(pickingStatus);
                        }
                        entrys.Remove(mtrlRow);
                    }
                }
                failedMtrl.AddRange(errMtrls);
            }

            // Entries that already failed are kept out of the consistency check. Distinct removes
            // an entry that was added twice when several check results share its BOM entry.
            if (isOpMtrl)
            {
                if (!failedMtrl.IsEmpty())
                {
                    allOpMtrl = allOpMtrl.Except(failedMtrl).ToList();
                }
                failedMtrl.AddRange(GetFailMtrlRowDataByOPMtrl(ctx, allOpMtrl));
                failedMtrl = failedMtrl.Distinct().ToList();
            }


            // Runs after the consistency check, so bills emptied by that check are removed too.
            pickData.RemoveAll(e =>
                (e["Entity"] as DynamicObjectCollection).Count <= 0);
            return failedMtrl;
        }

        /// <summary>
        /// 按工序一致性检查领料单分录
        /// </summary>
        private List<DynamicObject> GetFailMtrlRowDataByOPMtrl(Context ctx, List<DynamicObject> pickEntryData)
        {
            // Asks the operation picking service whether the BOM entries behind these picking
            // entries are consistent with operations. Entries with a LogType 1 result fail and are
            // removed from their bill; other entries get the result's description appended to
            // their memo. Empty input, no positive BOM entry id, or an empty service result return
            // an empty list.
            var failed = new List<DynamicObject>();
            if (pickEntryData.IsEmpty())
            {
                return failed;
            }
            // Sends distinct, positive BOM entry ids only; entries whose id is 0 are not checked.
            var ppbomEntryIds = pickEntryData.Select(p => Convert.ToInt64(p["PPBomEntryId"])).Distinct().Where(d => d > 0).ToList();
            if (ppbomEntryIds.IsEmpty())
            {
                return failed;
            }

            // 根据ppbom分录检查工序一致性
            var svrService = AppServiceContext.GetMFGService<IOperationPickMtrlService>();
            var checkResult = svrService.CheckOptConsistency(ctx, ppbomEntryIds, true);
            var completeData = checkResult.FuncResult as DynamicObject;
            if (completeData == null)
            {
                return failed;
            }
            var entrys = completeData.GetDynamicObjectItemValue<DynamicObjectCollection>("Entity", null);
            if (entrys.IsEmpty())
            {
                return failed;
            }

            // 按ppbom分录分组
            var ppbomEntryInfo = pickEntryData.GroupBy(p => p.GetDynamicValue<long>("PPBomEntryId", 0)).ToDictionary(d => d.Key);

            long ppbomEntryId = 0;
            IGrouping<long, DynamicObject> pickEntrys = null;
            foreach (var entry in entrys)
            {
                ppbomEntryId = entry.GetDynamicValue<long>("PPBomEntryId", 0);
                if (ppbomEntryId == 0)
                {
                    continue;
                }
                if (!ppbomEntryInfo.TryGetValue(ppbomEntryId, out pickEntrys))
                {
                    continue;
                }
                // A missing LogType counts as 1, so such a result fails its entries.
                var status = entry.GetDynamicValue<int>("LogType", 1);
                var memo = entry["Description"];
                var memoText = memo == null ? "" : memo.ToString();
                foreach (var pickEntry in pickEntrys)
                {
                    if (status == 1)
                    {
                        pickEntry["Memo"] = memoText;
                        failed.Add(pickEntry);
                        // Removes the entry from its owning bill's Entity collection;
                        // GetFailMtrlRowData later drops bills that end up empty.
                        var parent = pickEntry.Parent as DynamicObject;
                        var pickEntrysCol = parent["Entity"] as DynamicObjectCollection;
                        pickEntrysCol.Remove(pickEntry);
                    }
                    else
                    {
                        // Appends with a semicolon: an existing memo "A" and description "X" give
                        // "A;X", while an empty memo gives just "X".
                        var oldMemo = pickEntry["Memo"].ToString();
                        oldMemo = string.IsNullOrWhiteSpace(oldMemo) ? memoText : oldMemo + ";" + memoText;
                        pickEntry["Memo"] = oldMemo;
                    }
                }
            }
            return failed;
        }



        /// <summary>
        /// Maps a picking status string to its message. Statuses 1, 2 and 3 share the no-stock
        /// message, 4 gets the success message and 5 the partial-flush message. Anything else,
        /// including an empty string, gets the unknown-error message.
        /// </summary>
        protected string GetPickingError(string status)
        {
            string pickError = string.Empty;
            switch (status)
            {
                case "1":
                case "2":
                case "3":
                    pickError = ResManager.LoadKDString("没有库存，未倒冲！", "015064000002241", SubSystemType.MFG);
                    break;
                case "4":
                    pickError = ResManager.LoadKDString("倒冲成功！", "015064000002242", SubSystemType.MFG);
                    break;
                case "5":
                    pickError = ResManager.LoadKDString("库存不足，部分倒冲！", "015064000002243", SubSystemType.MFG);
                    break;
                default:
                    pickError = ResManager.LoadKDString("倒冲单据保存出现未知错误，请联系系统管理员！", "015064000002244", SubSystemType.MFG);
                    break;
            }
            return pickError;
        }
        /// <summary>
        /// 根据传入的BillTypeID进行判断该BillType的是否可倒冲（满足相应的条件，如非工序计划的单据，则不可倒冲）
        /// </summary>
        /// <param name="billTypeId">为空表示所有单据类型</param>
        protected bool IsFlushType(Context ctx, string billTypeId)
        {
            // Returns true only when billTypeId exactly equals the Id of a target bill type whose
            // FCANBEBACKFLUSHPICK parameter is True. For target "PRD_PickMtrl" the parameters come
            // from PickMtrlBillTypeParaSetting; every other target form reads
            // SUBPickBillTypeParaSetting.
            string billTypeParaFormId = "";
            //1.根据带入的目标FormId，确定去查找哪个单据类型的基础资料参数，生产领料单还是委外领料单
            if (this.Key_TargetForm.Equals("PRD_PickMtrl"))
            {
                billTypeParaFormId = "PickMtrlBillTypeParaSetting";
            }
            else
            {
                billTypeParaFormId = "SUBPickBillTypeParaSetting";
            }

            //2.根据billTypeParaFormId确定的FormId，以及XPath（条件为FCanBeBackFlushPick字段的值为True）找出对应的单据类型信息

            List<SimpleBillType> billTypeInfos = AppServiceContext.BusinessDataService
                .GetBillTypeInfos(ctx, this.Key_TargetForm, "FCANBEBACKFLUSHPICK", "True",
                    billTypeParaFormId);

            //此处将所有可以发起倒冲的单据类型的值，与传过来的BillTypeID进行对比，如果为相同的则返回true,否则返回false
            return billTypeInfos.Any(e => e.Id.Equals(billTypeId));
        }

        /// <summary>
        /// Writes one operation log entry for formId with the given operation name, subsystem id
        /// and description, marked as a client-environment operation. The save helpers pass the
        /// target form and "47".
        /// </summary>
        protected void WriteLog(Context ctx, string operation, string formId, string subSysItemId, string description)
        {
            ILogService log = ServiceFactory.GetLogService(ctx);
            LogObject logObj = new LogObject
            {
                Description = description,
                Environment = OperatingEnvironment.Client,
                OperateName = operation,
                ObjectTypeId = formId,
                SubSystemId = subSysItemId
            };
            log.WriteLog(ctx, logObj);
        }

        /// <summary>
        /// Rounds each back-flush row's quantities and sets its flush status and selection flag. It
        /// then rebuilds bfItems with only the rows that have a nonzero need and match the status
        /// filter, renumbering Seq from 1. The status goes into FlushStatus when systemId is "SUB"
        /// and into FlushLabel otherwise.
        /// </summary>
        protected void BackFlushQtyRound(DynamicObjectCollection bfItems, string flushStatus, string systemId = "SUB")
        {
            List<DynamicObject> temp = new List<DynamicObject>();
            string flushPropKey = systemId.Equals("SUB") ? "FlushStatus" : "FlushLabel";
            int seq = 1;
            foreach (DynamicObject item in bfItems)
            {
                // Need and flush quantities are rounded with the CHPRECISION and CHROUNDTYPE pair,
                // while Qty uses the material pair read below.
                int precision = item.GetDynamicObjectItemValue<int>("CHPRECISION", 0);
                int roundType = item.GetDynamicObjectItemValue<int>("CHROUNDTYPE", 0);
                decimal needQty = item.GetDynamicObjectItemValue<decimal>("NeedQty", 0);
                needQty = needQty.QtyRound(precision, roundType);
                // A row whose need rounds to zero is never added to temp, so it disappears when
                // the collection is rebuilt.
                if (needQty == 0)
                {
                    continue;
                }
                item.SetDynamicObjectItemValue("NeedQty", needQty);


                decimal flushQty = item.GetDynamicObjectItemValue<decimal>("FlushQty", 0);
                flushQty = flushQty.QtyRound(precision, roundType);
                item.SetDynamicObjectItemValue("FlushQty", flushQty);


                char closeStatus = item.GetDynamicValue<char>("CloseStatus", 'A');
                int mtrlPrecision = item.GetDynamicObjectItemValue<int>("MTRLPRECISION", 0);
                int mtrlRoundType = item.GetDynamicObjectItemValue<int>("MTRLROUNDTYPE", 0);
                decimal qty = item.GetDynamicObjectItemValue<decimal>("Qty", 0);
                qty = qty.QtyRound(mtrlPrecision, mtrlRoundType);
                item.SetDynamicObjectItemValue("Qty", qty);

                // The SUB branch also writes the base quantity fields. Both branches then derive
                // the status the same way and differ only in the field that stores it.
                if (systemId.Equals("SUB"))
                {
                    var basePrecision = item.GetDynamicObjectItemValue<int>("BASECHPRECISION", 0);
                    var baseRoundType = item.GetDynamicObjectItemValue<int>("BASECHROUNDTYPE", 0);
                    var baseNeedQty = item.GetDynamicObjectItemValue<decimal>("BaseNeedQty", 0);
                    baseNeedQty = baseNeedQty.QtyRound(precision, roundType);
                    item.SetDynamicObjectItemValue("BaseNeedQty", needQty);

                    var baseFlushQty = item.GetDynamicObjectItemValue<decimal>("BaseFlushQty", 0);
                    baseFlushQty = baseFlushQty.QtyRound(precision, roundType);
                    item.SetDynamicObjectItemValue("BaseFlushQty", flushQty);

                    // Status rule: need above flush gives '0', equal gives '1', below gives '4',
                    // and a closed row (CloseStatus 'B') is forced to '3'. For example, need 10
                    // and flush 4 give '0'.
                    char flushStatusVal = needQty > flushQty ? '0' : '1';
                    if (flushStatusVal == '1' && needQty < flushQty)
                    {
                        flushStatusVal = '4';
                    }
                    // 关闭状态的倒冲状态为关闭
                    if (closeStatus == 'B')
                    {
                        flushStatusVal = '3';
                    }
                    item.SetDynamicObjectItemValue("FlushStatus", flushStatusVal);
                }
                else
                {
                    char flushStatusVal = needQty > flushQty ? '0' : '1';
                    if (flushStatusVal == '1' && needQty < flushQty)
                    {
                        flushStatusVal = '4';
                    }
                    // 关闭状态的倒冲状态为关闭
                    if (closeStatus == 'B')
                    {
                        flushStatusVal = '3';
                    }
                    item.SetDynamicObjectItemValue("FlushLabel", flushStatusVal);
                }

                // A row is selected ('1') only while its need exceeds the quantity already
                // flushed; need 10 and flush 10 give '0'.
                char isSelected = needQty > flushQty ? '1' : '0';
                item.SetDynamicObjectItemValue("IsSelected", isSelected);

                // A filter value other than "0", "1", "3" or "4" keeps every remaining row. One of
                // those values keeps only the rows whose stored status matches it.
                if ((flushStatus != "0"
                    && flushStatus != "1"
                    && flushStatus != "3"
                    && flushStatus != "4")
                    || item.GetDynamicObjectItemValue<int>(flushPropKey, 0).Equals(Convert.ToInt32(flushStatus)))
                {
                    item.SetDynamicObjectItemValue("Seq", seq++);
                    temp.Add(item);
                }
            }
            // The collection is cleared and refilled, so dropped rows leave the caller's own
            // collection.
            bfItems.Clear();
            temp.ForEach(e => bfItems.Add(e));
        }


        #region 新倒冲逻辑（按需转换单位）

        /// <summary>
        /// Same rounding, status and filter as the other overload. In addition, it can first
        /// recompute NeedQty from the secondary real quantity, then convert it from the BOM base
        /// unit into the child unit. Conversion rates and minimum-issue quantities are fetched once
        /// for the whole collection before the loop, not per row.
        /// </summary>
        protected void BackFlushQtyRound(Context ctx, string formId, DynamicObjectCollection bfItems, string flushStatus, string systemId = "SUB")
        {
            List<DynamicObject> temp = new List<DynamicObject>();
            string flushPropKey = systemId.Equals("SUB") ? "FlushStatus" : "FlushLabel";
            int seq = 1;
            // 获取分录id   
            string ppbomEntryKey = systemId == "SUB" ? "SUBPPBOMEntryId" : "PPBOMEntryId";
            var ppbomEntryIds = bfItems.Select(s => s.GetDynamicValue<long>(ppbomEntryKey, 0)).ToList();
            // Minimum-issue quantities per BOM entry, already converted to the base unit, which
            // UpdateNeedQtyByMinIssueQty uses inside the loop.
            var ppbomEntryInfo = GetPPBomIsMinIssueQty(ctx, ppbomEntryIds, systemId);

            // Secondary-to-unit and unit-to-base rates keyed by source entry, then BOM
            // base-unit-to-child-unit rates keyed by BOM entry.
            var sourcePrdSecConvertRates = GetUnitConvertRateList(ctx, bfItems, true, systemId);
            var sourcePrdConvertRates = GetUnitConvertRateList(ctx, bfItems, false, systemId);
            var prdConvertRates = GetBaseUnitConvertRateList(ctx, bfItems, systemId);
            foreach (DynamicObject item in bfItems)
            {
                int precision = item.GetDynamicObjectItemValue<int>("CHPRECISION", 0);
                int roundType = item.GetDynamicObjectItemValue<int>("CHROUNDTYPE", 0);
                decimal needQty = item.GetDynamicObjectItemValue<decimal>("NeedQty", 0);

                long sourceEntryId = systemId == "SUB" ? item.GetDynamicValue<long>("InStockEntryId", 0) : item.GetDynamicValue<long>("sourceEntryId", 0);
                var backFlushType = item.GetDynamicValue<string>("BackFlushType", null);
                decimal secRealQty = item.GetDynamicValue<decimal>("SECREALQTY", 0);
                // Only rows of back-flush type "2" with a nonzero secondary real quantity get a
                // recomputed need, which is then batched by the minimum issue quantity.
                if (backFlushType == "2" && secRealQty != 0)
                {
                    CalucateNeedQty(item, sourceEntryId, formId, sourcePrdSecConvertRates, sourcePrdConvertRates, ref needQty);
                    UpdateNeedQtyByMinIssueQty(ctx, item, systemId, ppbomEntryInfo, ref needQty);
                }


                string ppbomKey = systemId == "SUB" ? "SUBPPBOMEntryId" : "PPBOMEntryId";
                var ppbomEntryId = item.GetDynamicValue<long>(ppbomKey, 0);
                UnitConvert unitConvert;
                // 根据bom分录基本用量单位转换右边界
                if (prdConvertRates.TryGetValue(ppbomEntryId, out unitConvert))
                {
                    if (systemId != "SUB")
                    {
                        string productType = item.GetDynamicValue<string>("PRODUCTTYPE", null);
                        // 物料取基本用量单位
                        if (productType == "1")
                        {
                            needQty = unitConvert.ConvertQty(needQty);
                        }
                    }
                    else
                    {
                        needQty = unitConvert.ConvertQty(needQty);
                    }
                }

                // Rounding happens after the conversion, so the zero check sees the quantity in
                // its final unit.
                needQty = needQty.QtyRound(precision, roundType);
                if (needQty == 0)
                {
                    continue;
                }
                item.SetDynamicObjectItemValue("NeedQty", needQty);


                decimal flushQty = item.GetDynamicObjectItemValue<decimal>("FlushQty", 0);
                flushQty = flushQty.QtyRound(precision, roundType);
                item.SetDynamicObjectItemValue("FlushQty", flushQty);


                char closeStatus = item.GetDynamicValue<char>("CloseStatus", 'A');
                int mtrlPrecision = item.GetDynamicObjectItemValue<int>("MTRLPRECISION", 0);
                int mtrlRoundType = item.GetDynamicObjectItemValue<int>("MTRLROUNDTYPE", 0);
                decimal qty = item.GetDynamicObjectItemValue<decimal>("Qty", 0);
                qty = qty.QtyRound(mtrlPrecision, mtrlRoundType);
                item.SetDynamicObjectItemValue("Qty", qty);

                if (systemId.Equals("SUB"))
                {
                    var basePrecision = item.GetDynamicObjectItemValue<int>("BASECHPRECISION", 0);
                    var baseRoundType = item.GetDynamicObjectItemValue<int>("BASECHROUNDTYPE", 0);
                    var baseNeedQty = item.GetDynamicObjectItemValue<decimal>("BaseNeedQty", 0);
                    baseNeedQty = baseNeedQty.QtyRound(precision, roundType);
                    item.SetDynamicObjectItemValue("BaseNeedQty", baseNeedQty);

                    var baseFlushQty = item.GetDynamicObjectItemValue<decimal>("BaseFlushQty", 0);
                    baseFlushQty = baseFlushQty.QtyRound(precision, roundType);
                    item.SetDynamicObjectItemValue("BaseFlushQty", flushQty);

                    char flushStatusVal = needQty > flushQty ? '0' : '1';
                    if (flushStatusVal == '1' && needQty < flushQty)
                    {
                        flushStatusVal = '4';
                    }
                    // 关闭状态的倒冲状态为关闭
                    if (closeStatus == 'B')
                    {
                        flushStatusVal = '3';
                    }
                    item.SetDynamicObjectItemValue("FlushStatus", flushStatusVal);
                }
                else
                {
                    char flushStatusVal = needQty > flushQty ? '0' : '1';
                    if (flushStatusVal == '1' && needQty < flushQty)
                    {
                        flushStatusVal = '4';
                    }
                    // 关闭状态的倒冲状态为关闭
                    if (closeStatus == 'B')
                    {
                        flushStatusVal = '3';
                    }
                    item.SetDynamicObjectItemValue("FlushLabel", flushStatusVal);
                }

                char isSelected = needQty > flushQty ? '1' : '0';

                item.SetDynamicObjectItemValue("IsSelected", isSelected);

                if ((flushStatus != "0"
                    && flushStatus != "1"
                    && flushStatus != "3"
                    && flushStatus != "4")
                    || item.GetDynamicObjectItemValue<int>(flushPropKey, 0).Equals(Convert.ToInt32(flushStatus)))
                {
                    item.SetDynamicObjectItemValue("Seq", seq++);
                    temp.Add(item);
                }
            }
            bfItems.Clear();
            temp.ForEach(e => bfItems.Add(e));
        }

        /// <summary>
        /// Recomputes need from SECREALQTY. The secondary quantity is converted to the unit, then
        /// to the base unit, using the two rate maps keyed by sourceEntryId. If either rate is
        /// missing, or formId is none of the four handled forms, needQty is left unchanged.
        /// </summary>
        private void CalucateNeedQty(DynamicObject bfItem, long sourceEntryId, string formId, Dictionary<long, UnitConvert> secConvertRates, Dictionary<long, UnitConvert> convertRates, ref decimal needQty)
        {
            decimal secqty = bfItem.GetDynamicValue<decimal>("SECREALQTY", 0);
            if (formId == "PRD_INSTOCK" || formId == "PRD_RetStock")
            {
                UnitConvert secunitConvert;
                if (secConvertRates.TryGetValue(sourceEntryId, out secunitConvert))
                {
                    var secQty = secunitConvert.ConvertQty(secqty);
                    UnitConvert unitConvert;
                    if (convertRates.TryGetValue(sourceEntryId, out unitConvert))
                    {
                        decimal qty = unitConvert.ConvertQty(secQty);

                        decimal baseprdqty = bfItem.GetDynamicValue<decimal>("BASEPRDQTY", 0);
                        decimal basemustqty = bfItem.GetDynamicValue<decimal>("BASEMUSTQTY", 0);
                        decimal useRate = bfItem.GetDynamicValue<decimal>("USERATE", 0);
                        decimal numerator = bfItem.GetDynamicValue<decimal>("BASENUMERATOR", 0);
                        decimal denominator = bfItem.GetDynamicValue<decimal>("BASEDENOMINATOR", 0);
                        decimal basestdQty = bfItem.GetDynamicValue<decimal>("BASESTDQTY", 0);

                        // Example: qty 10, USERATE 100, numerator 2, denominator 1, BASEMUSTQTY
                        // 25, BASESTDQTY 20 and BASEPRDQTY 10 give 10*100/100*2/1 + (25-20)*10/10
                        // = 20 + 5 = 25. BASEDENOMINATOR and BASEPRDQTY must be nonzero, because
                        // decimal division by zero throws.
                        needQty = (qty * useRate / 100 * numerator / denominator) + ((basemustqty - basestdQty) * qty / baseprdqty);
                        //如果用量类型为定额，则实际需领量为根据标准用量计算的量
                        int dosageType = bfItem.GetDynamicValue<int>("DosageType", 0);
                        // Dosage type 1 ignores use rate and ratio; with the same numbers, need
                        // becomes 10*25/10 = 25.
                        if (dosageType == 1)
                        {
                            needQty = qty * basemustqty / baseprdqty;
                        }
                    }
                }
            }
            if (formId == "STK_InStock" || formId == "PUR_MRB")
            {
                UnitConvert secunitConvert;
                if (secConvertRates.TryGetValue(sourceEntryId, out secunitConvert))
                {
                    var secQty = secunitConvert.ConvertQty(secqty);
                    UnitConvert unitConvert;
                    if (convertRates.TryGetValue(sourceEntryId, out unitConvert))
                    {
                        decimal qty = unitConvert.ConvertQty(secQty);

                        decimal baseQty = bfItem.GetDynamicValue<decimal>("FBASEMUSTQTY", 0);
                        decimal baseMustQty = bfItem.GetDynamicValue<decimal>("FBASEQTY", 0);
                        // For STK_InStock, the sample-damage base quantity is added to qty before
                        // the formula, so it raises the need in proportion.
                        if (formId == "STK_InStock")
                        {
                            decimal sampleDamageBaseQty = bfItem.GetDynamicValue<decimal>("SampleDamageBaseQty", 0);
                            qty += sampleDamageBaseQty;
                        }
                        decimal useRate = bfItem.GetDynamicValue<decimal>("USERATE", 0);
                        decimal numerator = bfItem.GetDynamicValue<decimal>("BASENUMERATOR", 0);
                        decimal denominator = bfItem.GetDynamicValue<decimal>("BASEDENOMINATOR", 0);
                        decimal basestdQty = bfItem.GetDynamicValue<decimal>("BASESTDQTY", 0);

                        // Same formula shape as the production branch, with the FBASEQTY value as
                        // the divisor, which must be nonzero.
                        needQty = (qty * useRate / 100 * numerator / denominator) + ((baseQty - basestdQty) * qty / baseMustQty);
                        //如果用量类型为定额，则实际需领量为根据标准用量计算的量
                        int dosageType = bfItem.GetDynamicValue<int>("DosageType", 0);
                        if (dosageType == 1)
                        {
                            needQty = qty * baseQty / baseMustQty;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 获取物料单位间的换算率，key:单据体Id
        /// </summary>
        private Dictionary<long, UnitConvert> GetUnitConvertRateList(Context ctx, DynamicObjectCollection backFlushItems, bool isGetSec, string systemId)
        {
            // Builds one rate request per source entry key (InStockEntryId for SUB, sourceEntryId
            // otherwise) and fetches all rates in one BDService call. The returned map is keyed by
            // that entry id.
            var result = new Dictionary<long, UnitConvert>();
            var lstPriKey = new List<GetUnitConvertRateArgs>();
            var hasGetRatePriKeyCol = new HashSet<long>();
            foreach (var backFlushItem in backFlushItems)
            {
                long priKey = systemId == "SUB" ? backFlushItem.GetDynamicValue<long>("InStockEntryId", 0) : backFlushItem.GetDynamicValue<long>("sourceEntryId", 0);
                // The first row with usable units for a key decides its rate; later rows with the
                // same key are not sent.
                if (!hasGetRatePriKeyCol.Contains(priKey))
                {
                    long materId = systemId == "PRD" ? backFlushItem.GetDynamicValue<long>("ParentMtrl_Id", 0) : backFlushItem.GetDynamicValue<long>("MtrlNumber_Id", 0);

                    long masterId = backFlushItem.GetDynamicValue<long>("MASTERID", 0);
                    long sourceUnitId = 0;
                    long destUnitId = 0;
                    // For PRD the units are secondary to parent, or parent to base. Other systems
                    // pair the material unit fields the same way.
                    if (systemId == "PRD")
                    {
                        sourceUnitId = isGetSec ? backFlushItem.GetDynamicValue<long>("SECUNITID_ID", 0) : backFlushItem.GetDynamicValue<long>("ParentUnitID_Id", 0);
                        destUnitId = isGetSec ? backFlushItem.GetDynamicValue<long>("ParentUnitID_Id", 0) : backFlushItem.GetDynamicValue<long>("BASEUNITID_ID", 0);
                    }
                    else
                    {
                        sourceUnitId = isGetSec ? backFlushItem.GetDynamicValue<long>("SECUNITID_ID", 0) : backFlushItem.GetDynamicValue<long>("MtrlUnitID_Id", 0);
                        destUnitId = isGetSec ? backFlushItem.GetDynamicValue<long>("MtrlUnitID_Id", 0) : backFlushItem.GetDynamicValue<long>("MtrlBaseUnitID_Id", 0);
                    }
                    // A row missing either unit is skipped and its key is not marked, so a later
                    // row with the same key can still supply the rate. Keys left without a rate
                    // make the callers keep quantities unconverted.
                    if (sourceUnitId != 0 && destUnitId != 0)
                    {
                        lstPriKey.Add(new GetUnitConvertRateArgs()
                        {
                            PrimaryKey = priKey,
                            MaterialId = materId,
                            MasterId = masterId,
                            SourceUnitId = sourceUnitId,
                            DestUnitId = destUnitId,
                        });

                        hasGetRatePriKeyCol.Add(priKey);
                    }
                }
            }

            // With no requests, no service call is made and an empty map is returned.
            if (lstPriKey.Count > 0)
            {
                result = AppServiceContext.BDService.GetUnitConvertRateList(ctx, lstPriKey);
            }

            return result;
        }
        /// <summary>
        /// 获取物料基本单位换算率，key:BOM单据体Id
        /// </summary>
        private Dictionary<long, UnitConvert> GetBaseUnitConvertRateList(Context ctx, DynamicObjectCollection backFlushItems, string systemId)
        {
            // Builds one request per BOM entry, converting from the child base unit to the child
            // unit, and fetches all in one call. The result is keyed by SUBPPBOMEntryId for SUB
            // and by PPBOMEntryId otherwise.
            var result = new Dictionary<long, UnitConvert>();
            var lstPriKey = new List<GetUnitConvertRateArgs>();
            var ppbomEntryFlag = systemId == "SUB" ? "SUBPPBOMEntryId" : "PPBOMEntryId";
            var childFlag = systemId == "SUB" ? "ChildNumber_Id" : "ChildMtrl_Id";
            var ppbomEntryIds = backFlushItems.Where(w =>
                w.GetDynamicValue<string>("CHILDBASEUNITID_ID", null) != w.GetDynamicValue<string>("ChildUnitID_Id", null)).ToList();
            var hasGetRatePriKeyCol = new HashSet<long>();
            foreach (var backFlushItem in backFlushItems)
            {
                // The first row with both units set decides the rate for its BOM entry; rows
                // missing a unit leave the key free for a later row.
                long priKey = backFlushItem.GetDynamicValue<long>(ppbomEntryFlag, 0);
                if (!hasGetRatePriKeyCol.Contains(priKey))
                {
                    long materId = backFlushItem.GetDynamicValue<long>(childFlag, 0);

                    long masterId = backFlushItem.GetDynamicValue<long>("CHILDMASTERID", 0);
                    long sourceUnitId = backFlushItem.GetDynamicValue<long>("CHILDBASEUNITID_ID", 0);
                    long destUnitId = backFlushItem.GetDynamicValue<long>("ChildUnitID_Id", 0);
                    if (sourceUnitId != 0 && destUnitId != 0)
                    {
                        lstPriKey.Add(new GetUnitConvertRateArgs()
                        {
                            PrimaryKey = priKey,
                            MaterialId = materId,
                            MasterId = masterId,
                            SourceUnitId = sourceUnitId,
                            DestUnitId = destUnitId,
                        });

                        hasGetRatePriKeyCol.Add(priKey);
                    }
                }
            }

            if (lstPriKey.Count > 0)
            {
                result = AppServiceContext.BDService.GetUnitConvertRateList(ctx, lstPriKey);
            }

            return result;
        }

        /// <summary>
        /// Batches each flagged row's NeedQty by its BOM entry's minimum issue quantity. A row is
        /// left unchanged if ISMINISSUEQTY is "0" (also the default when the field is missing) or
        /// if its BOM entry has no map entry.
        /// </summary>
        protected void UpdateNeedQtyByMinIssueQty(Context ctx, DynamicObjectCollection bfItems, string systemId)
        {
            string ppbomEntryKey = systemId == "SUB" ? "SUBPPBOMEntryId" : "PPBOMEntryId";
            var ppbomEntryIds = bfItems.Select(s => s.GetDynamicValue<long>(ppbomEntryKey, 0)).ToList();
            var ppbomEntryInfo = GetPPBomIsMinIssueQty(ctx, ppbomEntryIds, systemId);
            foreach (var item in bfItems)
            {
                string isMinIssueQty = item.GetDynamicObjectItemValue<string>("ISMINISSUEQTY", "0");
                if (isMinIssueQty.Equals("0"))
                {
                    continue;
                }
                var minIssueQty = item.GetDynamicObjectItemValue<decimal>("MINISSUEQTY", 0);
                decimal needQty = item.GetDynamicObjectItemValue<decimal>("NeedQty", 0);
                long ppbomEntryId = item.GetDynamicValue<long>(ppbomEntryKey, 0);
                decimal convertQty = 0;
                if (ppbomEntryInfo.TryGetValue(ppbomEntryId, out convertQty))
                {
                    decimal result = MFGQtyConvertUtil.RoundQtyByMinBatchQty(needQty, convertQty);
                    item.SetDynamicObjectItemValue("NeedQty", result);

                    // 委外到料通知办理，倒冲数量按批量单位倒冲
                    if (systemId == "SUB")
                    {
                        // For SUB, the batched base need overwrites both BaseNeedQty and NeedQty,
                        // replacing the NeedQty just set above.
                        decimal baseNeedQty = item.GetDynamicObjectItemValue<decimal>("BaseNeedQty", 0);
                        decimal baseresult = MFGQtyConvertUtil.RoundQtyByMinBatchQty(baseNeedQty, convertQty);
                        item.SetDynamicObjectItemValue("BaseNeedQty", baseresult);
                        item.SetDynamicObjectItemValue("NeedQty", baseresult);
                    }
                }

            }
        }

        /// <summary>
        /// Single-row form used inside BackFlushQtyRound's loop. It changes only the ref needQty
        /// and leaves writing the row's fields to the caller, which rounds first.
        /// </summary>
        protected void UpdateNeedQtyByMinIssueQty(Context ctx,DynamicObject bfItem, string systemId, Dictionary<long, decimal> ppbomEntryInfo, ref decimal needQty)
        {
            string ppbomEntryKey = systemId == "SUB" ? "SUBPPBOMEntryId" : "PPBOMEntryId";
            string isMinIssueQty = bfItem.GetDynamicObjectItemValue<string>("ISMINISSUEQTY", "0");
            if (isMinIssueQty.Equals("0"))
            {
                return;
            }
            var minIssueQty = bfItem.GetDynamicObjectItemValue<decimal>("MINISSUEQTY", 0);
            long ppbomEntryId = bfItem.GetDynamicValue<long>(ppbomEntryKey, 0);
            decimal convertQty = 0;
            if (ppbomEntryInfo.TryGetValue(ppbomEntryId, out convertQty))
            {
                needQty = MFGQtyConvertUtil.RoundQtyByMinBatchQty(needQty, convertQty);
            }
        }

        #endregion

        /// <summary>
        /// 当领料单倒冲出来时，更新分录工作中心与工序计划单分录工作中心一致
        /// </summary>
        protected void UpdatePickMtrlWorkCenter(Context ctx, IEnumerable<DynamicObject> lstMtrl)
        {
            // Wraps the picking bills in an extended entity set parsed with the target form's
            // business info, and lets the operation picking service update them. An empty sequence
            // returns before any metadata load or service call.
            if (lstMtrl.IsEmpty())
                return;

            var svrService = AppServiceContext.GetMFGService<IOperationPickMtrlService>();
            ExtendedDataEntitySet set = new ExtendedDataEntitySet();
            FormMetadata targetformMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, this.Key_TargetForm);
            set.Parse(lstMtrl, targetformMeta.BusinessInfo);
            svrService.UpdatePickMtrl(ctx, set);
        }

        /// <summary>
        /// 生产订单上报时是否倒冲或倒冲
        /// </summary>
        protected void UpdateNeedQtyByBillType(Context ctx, string formType, DynamicObjectCollection bfItems)
        {
            // Form types "1" and "2" keep the computed need. Other types may have it reset per
            // production order.
            if (formType == "1" || formType == "2")
            {
                return;
            }
            if (bfItems.IsEmpty())
            {
                return;
            }
            var moIds = bfItems.Select(s => s.GetDynamicValue<long>("MOID", 0)).ToList();
            if (moIds.IsEmpty())
            {
                return;
            }
            // Maps each order id to its bill type. Rows whose MOID matches no order are left
            // unchanged.
            var moBillInfo = GetMoTypeByMoId(ctx, moIds);
            long moId = 0;
            string billTypeId = null;
            foreach (var item in bfItems)
            {
                moId = item.GetDynamicValue<long>("MOID", 0);
                if (moBillInfo.TryGetValue(moId, out billTypeId))
                {
                    // Parameters are loaded for each row, even when rows share a bill type.
                    // ReportBackFlush defaults to 1 when absent, and only 2 replaces NeedQty with
                    // bNeedQty.
                    DynamicObject billTypePara = AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, "MoBillTypeParaSetting", billTypeId);
                    var reportBackFlush = billTypePara.GetDynamicObjectItemValue<int>("ReportBackFlush", 1);
                    // 上报不倒冲
                    if (reportBackFlush == 2)
                    {
                        decimal reNeedQty = item.GetDynamicValue<decimal>("bNeedQty", 0);
                        item.SetDynamicObjectItemValue("NeedQty", reNeedQty);
                    }
                }
            }
        }

        /// <summary>
        /// 生产订单上报时是否倒冲或倒冲
        /// </summary>
        protected void UpdateFlushQtyByBillType(Context ctx, DynamicObjectCollection bfItems)
        {
            // Same per-order lookup as UpdateNeedQtyByBillType but with no form-type exit; it
            // restores FLUSHQTY from bFLUSHQTY when ReportBackFlush is 2.
            if (bfItems.IsEmpty())
            {
                return;
            }
            var moIds = bfItems.Select(s => s.GetDynamicValue<long>("MOID", 0)).ToList();
            if (moIds.IsEmpty())
            {
                return;
            }
            var moBillInfo = GetMoTypeByMoId(ctx, moIds);
            long moId = 0;
            string billTypeId = null;
            foreach (var item in bfItems)
            {
                moId = item.GetDynamicValue<long>("MOID", 0);
                if (moBillInfo.TryGetValue(moId, out billTypeId))
                {
                    DynamicObject billTypePara = AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, "MoBillTypeParaSetting", billTypeId);
                    var reportBackFlush = billTypePara.GetDynamicObjectItemValue<int>("ReportBackFlush", 1);
                    // 上报不倒冲
                    if (reportBackFlush == 2)
                    {
                        decimal reNeedQty = item.GetDynamicValue<decimal>("bFLUSHQTY", 0);
                        item.SetDynamicObjectItemValue("FLUSHQTY", reNeedQty);
                    }
                }
            }
        }

        protected Dictionary<long, string> GetMoTypeByMoId(Context ctx, List<long> moIds)
        {
            // Reads each production order's bill type together with its id.
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter
            {
                FormId = "PRD_MO",
                SelectItems = SelectorItemInfo.CreateItems("FBillType", "FID AS FID")
            };
            long[] ids = moIds.Distinct().ToArray();
            // Joins the order query to a split of the comma-separated id parameter, limiting it to
            // the distinct ids; the cardinality hint is set to the number of those ids.
            ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription()
            {
                TableName = string.Format("(select /*+ cardinality(b {0})*/fid from table(fn_StrSplit(@spPKValue, ',',1)) b)", ids.Length),
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = "FID"
            };
            queryParam.ExtJoinTables.Add(extJoinTable);
            queryParam.SqlParams.Add(new SqlParam("@spPKValue", KDDbType.ParameterCommon, ids));
            var moTypeInfo = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryParam);
            var result = new Dictionary<long, string>();
            long atId = 0;
            // Keeps the first bill type per order id if the query returns the same id more than
            // once.
            foreach (var item in moTypeInfo)
            {
                atId = item.GetDynamicObjectItemValue<long>("FID", 0);
                if (!result.Keys.Contains(atId))
                    result.Add(atId, item.GetDynamicObjectItemValue<string>("FBillType", null));
            }
            return result;
        }

        protected Dictionary<long, decimal> GetPPBomIsMinIssueQty(Context ctx, List<long> ppbomEntryIds, string systemId)
        {
            // For each BOM entry flagged for minimum issue, returns its material's minimum issue
            // quantity converted from the minimum-issue unit to the material base unit. Unflagged
            // entries, and entries without matching material rows, are absent from the map.
            var result = new Dictionary<long, decimal>();
            if (ppbomEntryIds.IsEmpty())
            {
                return result;
            }
            // 倒冲时需要判断最小领料批次，按最小领料批次换算到基本单位的数量
            StringBuilder sb = new StringBuilder();
            // The tables follow systemId: SUB reads the subcontract BOM entry tables, anything
            // else the production ones. The flag filter sits on the join to the companion _c
            // table.
            sb.AppendFormat(" select a.fentryid,c.fminissueqty,d.fmasterid,c.fminissueunitid,e.fbaseunitid,a.funitid from {0} a ", (systemId == "SUB" ? "t_sub_ppbomentry" : "t_prd_ppbomentry")).AppendLine();
            sb.AppendFormat("inner join  {0} b on a.fentryid=b.fentryid and b.fisminissueqty='1'", (systemId == "SUB" ? "t_sub_ppbomentry_c" : "t_prd_ppbomentry_c"));
            sb.AppendLine("inner join  t_bd_materialproduce c on  a.fmaterialid=c.fmaterialid");
            sb.AppendLine(" inner join t_bd_material d on c.fmaterialid=d.fmaterialid ");
            sb.AppendLine(" inner join t_bd_materialbase e on d.fmaterialid=e.fmaterialid ");

            // Restricts the rows to the requested entries by splitting the @FID parameter, which
            // carries the distinct ids.
            sb.AppendLine("inner join table(fn_StrSplit(@FID, ',', 1)) f on a.fentryid=f.FID");
            List<SqlParam> pars = new List<SqlParam> {
                new SqlParam("@FID", KDDbType.ParameterCommon, ppbomEntryIds.Distinct().ToArray())
            };
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sb.ToString(), pars))
            {
                while (reader.Read())
                {
                    long entryId = Convert.ToInt64(reader[0]);
                    decimal minIssue = Convert.ToDecimal(reader[1]);
                    long masterid = Convert.ToInt64(reader[2]);
                    long unitIdjhsl = Convert.ToInt64(reader[3]);
                    long unitIdjbhsl = Convert.ToInt64(reader[4]);
                    long baseUnitId = Convert.ToInt64(reader[5]);
                    GetUnitConvertRateArgs convertRateArgs = new GetUnitConvertRateArgs()
                    {
                        MasterId = masterid,
                        SourceUnitId = unitIdjhsl,
                        DestUnitId = unitIdjbhsl
                    };
                    // One rate lookup per returned row, identified by material master id. Add
                    // throws ArgumentException if the query returns the same entry id twice.
                    UnitConvert unitConvert = AppServiceContext.BDService.GetUnitConvertRate(ctx, convertRateArgs);
                    decimal convertQty = unitConvert.ConvertQty(minIssue);
                    result.Add(entryId, convertQty);
                }
            }
            return result;
        }
    }
}
