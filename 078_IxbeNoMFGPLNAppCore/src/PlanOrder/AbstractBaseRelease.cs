/*
 * Releases plan orders into target bills, with the target form chosen by a subclass.
 * PlanOrderRelease drives the steps in a fixed order. It runs the validators against the plan
 * orders, then adjusts firm dates and substitute rates and saves the plan orders back. Next the
 * subclass converts them to target bills, which are numbered and saved together with any PPBOM
 * data inside one new transaction. That transaction commits only if every plan order's release
 * status can still be switched in the database. Subclasses plug in through the virtual members
 * (TargetFormId, ConvertTarget, ConvertPpbomDatas, SavePpbomItems, GetTargetBillNo and the
 * validator switches). Per-instance caches of form metadata and conversion rules are shared by all
 * steps.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core.Validation;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    /// <summary>
    /// 计划订单基础投放类
    /// </summary>
    public abstract class AbstractBaseRelease
    {
        /// <summary>
        /// Created anew on each PlanOrderRelease call from the incoming items. Its Rows decide
        /// which plan orders go on to conversion. Its ValidationErrors decide which plan orders get
        /// a success entry in the final result list.
        /// </summary>
        protected IOperationResult OperationResult { get; set; }

        protected IOperationResult TargetOperationResult { get; set; }

        protected const string KEY_BackFlushTime = "BackFlushTime";

        protected const string KEY_BackFlushMode = "BackFlushMode";

        /// <summary>
        /// Holds every plan order passed in, including any that failed validation.
        /// GetFormatResultCollection and GetDataEntityIndex walk this full set, so row indexes
        /// match the caller's order.
        /// </summary>
        protected IEnumerable<DynamicObject> ReleaseItems { get; set; }

        /// <summary>
        /// The plan order objects taken from OperationResult.Rows after validation. Everything from
        /// BeforeReleaseAction onward works on this set rather than on ReleaseItems.
        /// </summary>
        protected IEnumerable<DynamicObject> ValidatedReleaseItems { get; set; }

        /// <summary>
        /// Set first thing in PlanOrderRelease. Helpers that read this._context (metadata,
        /// calendars, parameters, SQL) need it set, so calling them outside a release means
        /// assigning it first.
        /// </summary>
        public Context _context { get; set; }

        protected string FormId
        {
            get
            {
                // Fixed plan order form id. Validation loads its metadata, and BeforeReleaseAction
                // saves the plan orders back under it.
                return "PLN_PLANORDER";
            }
        }

        /// <summary>
        /// Empty in the base class. Subclasses return the form they generate, and that id selects
        /// the metadata, numbering, save, result message text and DoSaveAfterRelease handling.
        /// </summary>
        protected virtual string TargetFormId
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 投放配置对象
        /// </summary>
        protected ReleaseOption ReleaseOption { get; set; }

        /// <summary>
        /// 投放时的验证器集合
        /// </summary>
        protected List<AbstractValidator> ReleaseItemsValidator { get; set; }

        /// <summary>
        /// Caches the IsEnableReserve system profile value on the first read of EnabledReserve.
        /// Later reads reuse it for the life of the instance, so a change to the profile is not
        /// seen by this object.
        /// </summary>
        private object objParm;
        /// <summary>
        /// 是否预留
        /// </summary>
        protected bool EnabledReserve
        {
            get
            {
                if (objParm == null)
                {
                    objParm = MFGServiceFactory.GetService<ICommonService>(_context).GetSystemProfile<int>(_context, 0L, "MFG_PLNParam", "IsEnableReserve", 0);
                    // Any value above zero counts as enabled: 1 gives true, 0 gives false.
                    return Convert.ToInt32(objParm) > 0;
                }
                else
                {
                    return Convert.ToInt32(objParm) > 0;
                }
            }
        }


        /// <summary>
        /// 计划订单投放方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="releaseItems"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public IOperationResult PlanOrderRelease(Context ctx, IEnumerable<DynamicObject> releaseItems, ReleaseOption option)
        {
            // The order matters. Context, result and option must be in place before the validators
            // run, and ReleaseOption must be set before GetConvertRuleByFormId reads its
            // ActionOption.
            this._context = ctx;
            this.OperationResult = new OperationResult(releaseItems);
            // Starts as an empty list, so if no validators exist every item is treated as valid
            // and GetFormatResultCollection finds no errors.
            this.OperationResult.ValidationErrors = new List<ValidationErrorInfo>();
            this.OperationResult.OperateResult = new OperateResultCollection();
            this.ReleaseItems = releaseItems;
            this.ReleaseOption = option;
            // The validator list is built here, before ValidationBeforeConvert runs, because that
            // method returns without checking anything when the list is empty.
            this.AddReleaseItemValidation();
            this.ValidationBeforeConvert(this.ReleaseItems);
            // ReleaseOption.AddActionRecord is called once after each major stage: validation,
            // pre-processing, conversion and saving.
            this.ReleaseOption.AddActionRecord();
            this.ValidatedReleaseItems = this.OperationResult.Rows.Select(e => e.DataEntity);
            if (this.ValidatedReleaseItems.IsEmpty())
            {
                // With nothing left to release, the result list is built without target bills and
                // returned before any save, numbering or transaction.
                OperateResultCollection resultCollection = this.GetFormatResultCollection(null);
                this.OperationResult.OperateResult = resultCollection;
                return this.OperationResult;
            }

            // BeforeReleaseAction saves the adjusted plan orders itself, so those changes are
            // written before, and outside, the transaction opened below.
            this.BeforeReleaseAction(this.ValidatedReleaseItems);
            this.ReleaseOption.AddActionRecord();

            // 目标单据转换
            IEnumerable<DynamicObject> resultTargetItems = this.ConvertTarget(this.ValidatedReleaseItems);
            // 目标单据填充
            this.FillTargetBill(resultTargetItems, this.TargetFormId);
            // PPBOM data is derived from target bills that already carry primary keys and bill
            // numbers, which is why FillTargetBill must run first.
            IEnumerable<DynamicObject> ppbomBillItems = this.ConvertPpbomDatas(resultTargetItems);
            this.ReleaseOption.AddActionRecord();

            //单据保存、事务提交
            using (KDTransactionScope tran = new KDTransactionScope(System.Transactions.TransactionScopeOption.RequiresNew))
            {
                // RequiresNew means these saves commit or roll back together, independent of any
                // outer transaction. Leaving the using block without Complete rolls everything in
                // it back, including the target bills and PPBOM data.
                SaveTarget(resultTargetItems, TargetFormId);
                this.SavePpbomItems(resultTargetItems, ppbomBillItems);
                this.ReleaseOption.AddActionRecord();
                this.AfterReleaseAction(resultTargetItems);
                // The status update is the last step inside the scope. When it returns false, the
                // target bills, PPBOM data and status changes are rolled back, and a business
                // exception tells the user to refresh and retry.
                if (this.UpdateReleaseStatus())
                {
                    tran.Complete();
                }
                else
                {
                    string message = string.Format(ResManager.LoadKDString("本次投放存在重复异常，请刷新界面后重新操作！", "015099030050628", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]), new object[0]);
                    throw new KDBusinessException("MFG_PLN_ReleaseExp001", message);
                }
            }

            //单据保存后，增加操作
            this.DoSaveAfterRelease(resultTargetItems, TargetFormId);

            return this.OperationResult;
        }

        /// <summary>
        /// The base version returns null. Subclasses that generate PPBOM data override this
        /// together with SavePpbomItems, which receives both the target bills and this result
        /// inside the transaction.
        /// </summary>
        protected virtual IEnumerable<DynamicObject> ConvertPpbomDatas(IEnumerable<DynamicObject> resultTargetItems)
        {
            return null;
        }

        /// <summary>
        /// No-op by default. Any override runs inside the release transaction, so an exception it
        /// throws rolls back the target bills as well.
        /// </summary>
        protected virtual void SavePpbomItems(IEnumerable<DynamicObject> resultTargetItems, IEnumerable<DynamicObject> ppbomBillItems)
        {

        }

        /// <summary>
        /// 投放时的数据验证器
        /// </summary>
        protected virtual void AddReleaseItemValidation()
        {
            // The list is rebuilt on every call, and every validator is set to check the bill head
            // and to always run.
            this.ReleaseItemsValidator = new List<AbstractValidator>();
            if (this.IsValidatorRoute())
            {
                // The route check is added unless a subclass overrides IsValidatorRoute to return
                // false.
                this.ReleaseItemsValidator.Add(new RouteValidator { AlwaysValidate = true, EntityKey = "FBillHead" });
            }

            // The switch is inverted: the bill type validator is added only when
            // TargetBillTypeValidator returns false. The base version returns true, so by default
            // it is skipped.
            if (!this.TargetBillTypeValidator())
            {
                this.ReleaseItemsValidator.Add(new ReleaseBillTypeValidator { AlwaysValidate = true, EntityKey = "FBillHead" });
            }

            if (!this.TargetOrgFunValidator())
            {
                this.ReleaseItemsValidator.Add(new ReleaseOrgFunValidator { AlwaysValidate = true, EntityKey = "FBillHead" });
            }

            this.ReleaseItemsValidator.Add(new BillStatusValidator { AlwaysValidate = true, EntityKey = "FBillHead" });
            this.ReleaseItemsValidator.Add(new BillDataValidator { AlwaysValidate = true, EntityKey = "FBillHead" });
            this.ReleaseItemsValidator.Add(new PlBomValidator { AlwaysValidate = true, EntityKey = "FBillHead" });
            this.ReleaseItemsValidator.Add(new BillOwnerValidator { AlwaysValidate = true, EntityKey = "FBillHead" });
            //转换有效性检查
            this.ReleaseItemsValidator.Add(new TargetBillTypeValidValidator { AlwaysValidate = true, EntityKey = "FBillHead" });
            //物料有效性验证
            this.ReleaseItemsValidator.Add(new PlMaterialValidator { AlwaysValidate = true, EntityKey = "FBillHead" });
            //带三性判断
            this.ReleaseItemsValidator.Add(new MtoInvConertStatusValidator { AlwaysValidate = true, EntityKey = "FBillHead" });
        }

        /// <summary>
        /// 投放时是否显示路线验证器
        /// </summary>
        /// <returns></returns>
        public virtual bool IsValidatorRoute()
        {
            return true;
        }

        /// <summary>
        /// 投放操作前的处理
        /// </summary>
        /// <returns></returns>
        protected virtual void BeforeReleaseAction(IEnumerable<DynamicObject> releaseItems)
        {
            // The system date is read once, with the time removed, and shared by every plan
            // order's firm date reset.
            DateTime sysDate = AppServiceContext.GetSysDate(this._context).Date;
            // The foreach casts each DynamicObject to PlanOrderBillView, so the items must be plan
            // order data.
            foreach (PlanOrderBillView billView in releaseItems)
            {
                // 计划订单固定日期重置
                this.ResetFirmDate(billView, sysDate);
                // 多能抉择组处理
                MFGBomHelperUtil.SetReplaceGroupValue(_context, billView.PLBOMENTRYList.Select(s => s.DataEntity));
                // 获得按照多能抉择组对分录进行分组
                var groups = billView.PLBOMENTRYList.GroupBy(e => e.ReplaceGroup);

                // Only groups with more than one BOM entry are rebalanced. A single entry keeps
                // its stored UseRate.
                foreach (var item in groups)
                {
                    // 存在多能抉择组的才参与处理
                    if (item.Count() > 1)
                    {
                        // 替代物料需求比例
                        var etcReplace = item.Where(e => !e.ReplacePolicy.IsNullOrEmptyOrWhiteSpace() && !e.IsKeyItem);
                        // etcReplace holds the substitute rows: those with a non-blank policy that
                        // are not key items. replaceTemp holds the rest, including key rows and
                        // rows without a policy. Each replaceTemp row passes its UseRate to the
                        // substitutes with the same priority and policy. etcReplace is a lazy
                        // query and is re-run on each use.
                        var replaceTemp = item.Except(etcReplace).ToList();
                        int index = 0;
                        decimal count = 0;
                        // 循环组中所有关键物料
                        foreach (var keyItem in replaceTemp)
                        {
                            // 最后一个关键物料取剩余比例
                            if (index + 1 == replaceTemp.Count)
                            {
                                // The last row absorbs the remainder so the group totals 100. For
                                // example, rates 30, 50 and 40 give count 80 after two rows, and
                                // the last row becomes 20 no matter what it held.
                                keyItem.UseRate = 100 - count;
                                etcReplace.Where(e => e.ReplacePriority == keyItem.ReplacePriority && e.ReplacePolicy.Equals(keyItem.ReplacePolicy)).ToList().ForEach(e =>
                                {
                                    e.UseRate = keyItem.UseRate;
                                });
                                // The break ends the loop after the last row, so count is never
                                // increased by the remainder.
                                break;
                            }
                            etcReplace.Where(e => e.ReplacePriority == keyItem.ReplacePriority && e.ReplacePolicy.Equals(keyItem.ReplacePolicy)).ToList().ForEach(e =>
                            {
                                e.UseRate = keyItem.UseRate;
                            });
                            // Only rows before the last add to count.
                            count += keyItem.UseRate;
                            index++;
                        }
                    }
                }
            }

            //保存产品信息
            SaveTarget(releaseItems, this.FormId);
        }

        /// <summary>
        /// 获取下一个工作日的日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public DateTime GetNextWorkDate(Context ctx, long orgId, DateTime date)
        {
            // The date is returned unchanged when the organisation's calendar marks it as a
            // working day. Otherwise it is replaced by the calendar's GetWorkDate result with the
            // time removed.
            DateTime workDate = date;
            ICalendarService calendarService = AppServiceContext.GetMFGService<ICalendarService>();
            // The calendar is loaded and parsed on every call with no caching. ResetFirmDate calls
            // this twice per plan order.
            DynamicObject calendarData = calendarService.GetWorkCalendarData(ctx, orgId, IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan);
            CalendarCacheObject cacheObject = new CalendarCacheObject();
            cacheObject.ParseCalendarData(calendarData);
            if (!this.CheckWorkDate(cacheObject, date))
            {
                workDate = cacheObject.GetWorkDate(date, 0, false).Value.Date;
            }

            return workDate;
        }

        private bool CheckWorkDate(CalendarCacheObject calendarCacheObject, DateTime? dateTime)
        {
            DynamicObject calendarRow;
            // A date missing from the parsed calendar returns false, so GetNextWorkDate treats it
            // as a non-working day.
            bool result = calendarCacheObject.TryGetDateEntityRow(dateTime, out calendarRow);
            if (!result)
            {
                return result;
            }

            WorkCalDataView.WorkCalData workCalDataInstance = (WorkCalDataView.WorkCalData)calendarRow;
            // A calendar row with a nonzero InterId counts as a working day. A zero InterId does
            // not.
            if (workCalDataInstance.InterId != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 目标转换
        /// </summary>
        /// <param name="releaseItems">传入投放数据包</param>
        /// <returns>返回目标单据数据包</returns>
        protected virtual IEnumerable<DynamicObject> ConvertTarget(IEnumerable<DynamicObject> releaseItems)
        {
            // The base version returns null. Subclasses must override it to build target bills.
            // The returned objects then flow into FillTargetBill, ConvertPpbomDatas, SaveTarget,
            // AfterReleaseAction and GetTargetBillNo.
            return null;
        }

        /// <summary>
        /// 保存后的处理
        /// </summary>
        protected virtual void AfterReleaseAction(IEnumerable<DynamicObject> sucessDataEntity)
        {
            // The base version only rebuilds the result list. An override that skips the base call
            // leaves OperateResult as the empty collection created at the start of the release.
            MergeTargetOperation(sucessDataEntity);
        }

        /// <summary>
        /// 目标单据生成前的验证
        /// </summary>
        protected virtual IOperationResult ValidationBeforeSave(IEnumerable<DynamicObject> releaseItems)
        {
            // The base version reports success with every item as successful data and changes
            // nothing.
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;
            result.SuccessDataEnity = releaseItems;
            return result;
        }

        /// <summary>
        /// 融合投放结果集
        /// </summary>
        /// <param name="targetEntity"></param>
        protected virtual void MergeTargetOperation(IEnumerable<DynamicObject> targetEntity)
        {
            // Replaces the result collection rather than appending to it.
            OperateResultCollection resultCollection = this.GetFormatResultCollection(targetEntity);
            this.OperationResult.OperateResult = resultCollection;
        }

        /// <summary>
        /// 获取投放的单据类型
        /// </summary>
        /// <param name="releaseType"></param>
        /// <returns></returns>
        public List<SimpleBillType> GetRightBillTypes(Enums.Enu_ReleaseType releaseType)
        {
            // Both branches intersect two bill type lists with a Join on Id, so a type is kept
            // only if it appears in both. Any other release type returns null.
            if (releaseType == Enums.Enu_ReleaseType.COMMISSION)
            {
                //委外生产订单收集条件：产品类型为成品且受托加工为true
                List<SimpleBillType> moBillTypeTemp1 = AppServiceContext.BusinessDataService.GetBillTypeInfos(this._context, "PRD_MO", "ProductType", "1", "MoBillTypeParaSetting");
                List<SimpleBillType> moBillTypeTemp2 = AppServiceContext.BusinessDataService.GetBillTypeInfos(this._context, "PRD_MO", "IsEntrust", "true", "MoBillTypeParaSetting");
                IEnumerable<SimpleBillType> billTypes = moBillTypeTemp1.Join(moBillTypeTemp2, p => p.Id, o => o.Id, (p, o) => p);
                return billTypes.ToList();
            }
            else if (releaseType == Enums.Enu_ReleaseType.PRODUCT)
            {
                //生产订单收集条件：产品类型为成品且受托加工为false
                List<SimpleBillType> moBillTypeTemp1 = AppServiceContext.BusinessDataService.GetBillTypeInfos(this._context, "PRD_MO", "ProductType", "1", "MoBillTypeParaSetting");
                List<SimpleBillType> moBillTypeTemp2 = AppServiceContext.BusinessDataService.GetBillTypeInfos(this._context, "PRD_MO", "IsEntrust", "false", "MoBillTypeParaSetting");
                IEnumerable<SimpleBillType> billTypes = moBillTypeTemp1.Join(moBillTypeTemp2, p => p.Id, o => o.Id, (p, o) => p);
                return billTypes.ToList();
            }

            return null;
        }

        private Dictionary<string, FormMetadata> formMetaDataCache = new Dictionary<string, FormMetadata>();

        /// <summary>
        /// 根据单据ID获取单据元数据
        /// </summary>
        /// <param name="billFromId"></param>
        /// <returns></returns>
        protected FormMetadata GetFormMetadataByFormId(string billFromId)
        {
            FormMetadata formMetadata = null;
            // Per-instance cache: each form id is loaded from the metadata service once, then
            // reused for as long as this object lives.
            if (!this.formMetaDataCache.TryGetValue(billFromId, out formMetadata))
            {
                formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(this._context, billFromId, true);
                this.formMetaDataCache[billFromId] = formMetadata;
            }

            return formMetadata;
        }

        private Dictionary<string, List<ConvertRuleElement>> convertRuleCache = new Dictionary<string, List<ConvertRuleElement>>();

        /// <summary>
        /// 根据单据ID获取转换规则
        /// </summary>
        /// <param name="srcFormdId"></param>
        /// <param name="targetFormid"></param>
        /// <returns></returns>
        protected List<ConvertRuleElement> GetConvertRuleByFormId(string srcFormdId, string targetFormid)
        {
            List<ConvertRuleElement> convertRules = new List<ConvertRuleElement>();
            // Rules are cached under the source id joined with the target id.
            if (!this.convertRuleCache.TryGetValue(srcFormdId + targetFormid, out convertRules))
            {
                convertRules = AppServiceContext.ConvertService.GetConvertRules(this._context, srcFormdId, targetFormid);
                this.convertRuleCache[srcFormdId + targetFormid] = convertRules;
            }

            // 生产订单,委外提料单单据转换规则选择用户参数BOM对应规则
            if (StringUtils.EqualsIgnoreCase(targetFormid, "PRD_MO") || StringUtils.EqualsIgnoreCase(targetFormid, "SUB_SUBREQORDER") || StringUtils.EqualsIgnoreCase(targetFormid, "PUR_Requisition"))
            {
                string convertRuleId = string.Empty;
                Dictionary<string, string> formIdConvertRuleIdMaps;
                if (ReleaseOption.ActionOption.TryGetVariableValue("FormIdConvertRuleIdMaps", out formIdConvertRuleIdMaps) && !ListUtils.IsEmpty(formIdConvertRuleIdMaps) &&
                    formIdConvertRuleIdMaps.TryGetValue(targetFormid, out convertRuleId))
                {
                    var found = convertRules.FirstOrDefault(w => StringUtils.EqualsIgnoreCase(w.Id, convertRuleId));
                    if (!ObjectUtils.IsNullOrEmpty(found))
                    {
                        // A new one-element list is returned, leaving the cached list of all rules
                        // untouched.
                        return new List<ConvertRuleElement> { found };
                    }
                }
            }

            return convertRules;
        }

        /// <summary>
        /// 获取原单对象
        /// </summary>
        /// <param name="dicPlanOrder"></param>
        /// <param name="pkId"></param>
        /// <returns></returns>
        protected PlanOrderBillView FindSrcBillView(Dictionary<string, DynamicObject> dicPlanOrder, string pkId)
        {
            PlanOrderBillView billView = null;
            DynamicObject view = null;
            // Returns null when the dictionary has no entry for pkId.
            if (dicPlanOrder.TryGetValue(pkId, out view))
            {
                billView = (PlanOrderBillView)view;
            }
            return billView;
        }

        protected long GetGroupNo(IEnumerable<DynamicObjectView> entryDatas)
        {
            long Group = 0;
            // Takes the highest Group value and adds one. For example, groups 1, 3 and 2 give 4.
            // An empty sequence makes Max throw.
            Group = entryDatas.Max(e => Convert.ToInt64(e.DataEntity["Group"]));
            Group++;
            return Group;
        }

        protected string GetSrcBillType(PlanOrderBillView planOrderBillView)
        {
            // Loads the plan order bill type parameter for the bill's type and returns its
            // PlanStrategy value as text.
            DynamicObject srcBillType = AppServiceContext.BusinessDataService.LoadBillTypePara(this._context, "PLN_PlanOrderBillTypeParam", planOrderBillView.FBillTypeID_Id, true);
            return srcBillType["PlanStrategy"].ToString();
        }

        protected int GetDataEntityIndex(long pkId)
        {
            // Returns the zero-based position of the plan order in ReleaseItems (the full input,
            // not the validated set), or -1 when no item has that id.
            int index = -1, result = -1;
            foreach (DynamicObject view in this.ReleaseItems)
            {
                index++;
                PlanOrderBillView billView = (PlanOrderBillView)view;
                if (pkId == billView.Id)
                {
                    result = index;
                    break;
                }
            }
            return result;
        }

        protected virtual void FillTargetBill(IEnumerable<DynamicObject> releaseItems, string formId)
        {
            if (ListUtils.IsEmpty(releaseItems))
            {
                return;
            }

            FormMetadata formMetadata = this.GetFormMetadataByFormId(formId);
            Field billNoField = formMetadata.BusinessInfo.GetBillNoField();
            DynamicObjectType dynamicObjectType = formMetadata.BusinessInfo.GetDynamicObjectType();
            // Primary keys are assigned before numbering, so the target bills have ids before they
            // are saved and before GetTargetBillNo matches them to their sources.
            AppServiceContext.DBService.AutoSetPrimaryKey(_context, releaseItems.ToArray(), dynamicObjectType);
            Dictionary<string, object> optionVariablesDic = new Dictionary<string, object>();
            optionVariablesDic.Add("CodeTime", 0);
            BillTypeField billTypeField = formMetadata.BusinessInfo.GetBillTypeField();
            // 分组获取单据编码
            if (billTypeField != null && billTypeField.BillTypeInfo.Count > 0)
            {
                var releaseItemsGroup = releaseItems.GroupBy(g => g.GetDynamicValue<string>(billTypeField.PropertyName + "_Id", null)).ToList();
                foreach (var releaseItemGroup in releaseItemsGroup)
                {
                    // 获取分组行
                    var groupItems = releaseItemGroup.Where(w => billNoField.DynamicProperty.GetValue<string>(w).IsNullOrEmptyOrWhiteSpace()).ToList();
                    if (!groupItems.IsEmpty())
                    {
                        string billRuleId = string.Empty;
                        // UpdateMaxNum is set to how many numbers this group needs. The dictionary
                        // is shared across groups, so each group overwrites the previous count.
                        optionVariablesDic["UpdateMaxNum"] = groupItems.Count;
                        // 获取编码规则ID
                        var billType = billTypeField.BillTypeInfo.FirstOrDefault(p => Convert.ToString(p["Id"]).Equals(releaseItemGroup.Key));

                        // The rule id stays empty when the group's bill type is not in the field's
                        // list or has no code rule.
                        if (billType != null)
                        {
                            var billTypes = (BillType)billType;
                            if (billTypes.BillCodeRuleID != null && billTypes.BillCodeRuleID["Id"] != null)
                            {
                                billRuleId = billTypes.BillCodeRuleID["Id"].ToString();
                            }
                        }

                        // 按照页面上的单据类型的分组获取单据编码
                        List<BillNoInfo> billNoInfos = AppServiceContext.BusinessDataService.GetBillNo(
                            _context,
                            formId,
                            groupItems.ToArray(),
                            optionVariablesDic,
                            billRuleId);

                        int indexNo = 0;
                        // Numbers are assigned by position, the i-th BillNoInfo to the i-th row,
                        // so the service must return one entry per row in the same order.
                        foreach (var item in groupItems)
                        {
                            // 单据编号赋值
                            billNoField.DynamicProperty.SetValue(item, billNoInfos[indexNo].BillNo);
                            indexNo++;
                        }
                    }
                }
            }
            else
            {
                // This branch applies the same blank-number filter to all rows at once, with no
                // code rule.
                var groupItems = releaseItems.Where(w =>
                            billNoField.DynamicProperty.GetValue<string>(w).IsNullOrEmptyOrWhiteSpace()).ToList();
                if (!groupItems.IsEmpty())
                {
                    optionVariablesDic["UpdateMaxNum"] = groupItems.Count;
                    // 若未定义单据类型，则根据当前单据获取单据编码
                    List<BillNoInfo> billNoInfos = AppServiceContext.BusinessDataService.GetBillNo(
                        _context,
                        formId,
                        groupItems.ToArray(),
                        optionVariablesDic,
                        string.Empty);
                    int indexNo = 0;
                    foreach (var item in groupItems)
                    {
                        // 单据编号赋值
                        billNoField.DynamicProperty.SetValue(item, billNoInfos[indexNo].BillNo);
                        indexNo++;
                    }
                }
            }
        }

        /// <summary>
        /// Numbers and then saves in one call. PlanOrderRelease instead calls FillTargetBill and
        /// SaveTarget separately so that numbering happens outside the transaction.
        /// </summary>
        [Obsolete("本方法废弃，请使用SaveTarget")]
        protected virtual void SaveTargetBill(IEnumerable<DynamicObject> releaseItems, string formId)
        {
            if (ListUtils.IsEmpty(releaseItems))
            {
                return;
            }

            this.FillTargetBill(releaseItems, formId);
            SaveTarget(releaseItems, formId);
        }

        /// <summary>
        /// 保存目标单据
        /// </summary>
        /// <param name="releaseItems"></param>
        /// <param name="formId"></param>
        protected void SaveTarget(IEnumerable<DynamicObject> releaseItems, string formId, bool isSaveBf = true)
        {
            // An empty sequence saves nothing and records no business flow.
            if (ListUtils.IsEmpty(releaseItems))
            {
                return;
            }

            FormMetadata formMetadata = this.GetFormMetadataByFormId(formId);
            // With isSaveBf true (the default), business flow links are recorded through
            // SaveConvertData before the data itself is written. Passing false writes only the
            // data.
            if (isSaveBf)
            {
                this.SaveConvertData(releaseItems.ToArray(), formMetadata.BusinessInfo);
            }

            DynamicObjectType dynamicObjectType = formMetadata.BusinessInfo.GetDynamicObjectType();
            MFGDataManagerUtil.SaveData(this._context, releaseItems, dynamicObjectType, false, true);
        }

        private void DoSaveAfterRelease(IEnumerable<DynamicObject> releaseItems, string targetFormId)
        {
            if (ListUtils.IsEmpty(releaseItems))
            {
                return;
            }
            // Requisition targets get the follow-up save only when ReleaseOption.PurchaseStatus
            // equals "A".
            if (StringUtils.EqualsIgnoreCase(targetFormId, "PUR_Requisition") && !this.ReleaseOption.PurchaseStatus.Equals("A"))
            {
                return;
            }
            // The whole follow-up is also gated by the DoSaveAfterRelease common parameter, which
            // defaults to false.
            if (!AppServiceContext.Utils.GetMfgCommonParamByMeta(this._context, "MFG_COMMONPARAMSET", "POReaBatchSize", "DoSaveAfterRelease", false))
            {
                return;
            }

            //保存单据后的，再配置处理
            Dictionary<string, string> formIdParameterIdMaps = new Dictionary<string, string>();
            // Maps each supported target to the user parameter form whose FSaveAndSubmit and
            // FSubmitAndAudit flags are read below. Targets not in the map stop here.
            formIdParameterIdMaps.Add("PRD_MO", "PRD_MO_BILLPARAM");
            formIdParameterIdMaps.Add("SUB_SUBREQORDER", "SUB_RO_UserBillParameter");
            formIdParameterIdMaps.Add("PUR_Requisition", "PUR_UserReqParam");

            string builderparameterId = string.Empty;
            if (!formIdParameterIdMaps.TryGetValue(targetFormId, out builderparameterId))
            {
                return;
            }

            FormMetadata targetFormMetadata = this.GetFormMetadataByFormId(targetFormId);
            // The save skips warnings, scope checks, platform validation and normal validation. It
            // also sets a DoSaveAfterRelease variable so the target's save logic can tell this
            // save apart. The same option is reused for the submit and the audit.
            OperateOption saveOption = OperateOption.Create();
            saveOption.SetIgnoreWarning(true);
            saveOption.SetIgnoreScopeValidateFlag(true);
            saveOption.SetBOSValidateFlag(false);
            saveOption.SetValidateFlag(false);
            saveOption.SetVariableValue("DoSaveAfterRelease", true);//当前是单据投放后保存

            IOperationResult saveResult = AppServiceContext.SaveService.Save(_context, targetFormMetadata.BusinessInfo, releaseItems.ToArray(), saveOption);

            // On failure, validation messages and failed operate results are joined into one info
            // log entry, and the method returns without throwing or touching OperationResult.
            if (!saveResult.IsSuccess)
            {
                StringBuilder sbMessage = new StringBuilder();
                foreach (var validateError in saveResult.ValidationErrors)
                {
                    sbMessage.AppendLine(validateError.Message);
                }

                foreach (var operat in saveResult.OperateResult)
                {
                    if (!operat.SuccessStatus)
                    {
                        sbMessage.AppendLine(operat.Message);
                    }
                }

                LoggerWithContext.Info(_context, "PLN_DoSaveAfterRelease", sbMessage.ToString());
                return;
            }

            var lstPkIds = new List<object>();
            var lstKvPkIds = new List<KeyValuePair<object, object>>();
            // Ids are collected twice: as a plain list for Submit and as pairs with an empty value
            // for SetBillStatus.
            releaseItems.ToList().ForEach(item =>
            {
                var pkId = item.GetDynamicValue<long>("Id");
                lstPkIds.Add(pkId);
                lstKvPkIds.Add(new KeyValuePair<object, object>(pkId, ""));
            });

            DynamicObject formDynamicObj = AppServiceContext.ParagaldeRo.TryGetUserParam(this._context, targetFormId, builderparameterId);
            // Without this user parameter the bills stay saved and are neither submitted nor
            // audited.
            if (ObjectUtils.IsNullOrEmpty(formDynamicObj))
            {
                return;
            }

            // 是否保存并提交
            if (formDynamicObj.GetDynamicObjectItemValue<bool>("FSaveAndSubmit", false))
            {
                IOperationResult submitResult = AppServiceContext.SubmitService.Submit(_context, targetFormMetadata.BusinessInfo, lstPkIds.ToArray(), "Submit", saveOption);
                // 若提交成功，继续审核
                if (submitResult.IsSuccess && formDynamicObj.GetDynamicObjectItemValue<bool>("FSubmitAndAudit", false))
                {
                    var setStatusPara = new List<object>();
                    setStatusPara.Add("1");
                    setStatusPara.Add("");
                    AppServiceContext.SetStatusService.SetBillStatus(_context, targetFormMetadata.BusinessInfo, lstKvPkIds, setStatusPara, "Audit", saveOption);
                }
            }
        }

        /// <summary>
        /// 转换成品出库生产订单去除替代物料
        /// </summary>
        /// <param name="ppbomBill"></param>
        protected void ClearPPBOMSubstitution(IEnumerable<DynamicObject> ppbomBill)
        {
            if (ListUtils.IsEmpty(ppbomBill))
            {
                return;
            }
            foreach (DynamicObject item in ppbomBill)
            {
                // Each PPBOM's entries are grouped by REPLACEGROUP, with 0 used when the value is
                // missing.
                var replaceGroups = item.GetDynamicValue<DynamicObjectCollection>("PPBomEntry").GroupBy(x => x.GetDynamicObjectItemValue<long>("REPLACEGROUP", 0));
                foreach (var replaceGroup in replaceGroups)
                {
                    // A group with a single entry has no other row to substitute with. If that
                    // entry has MATERIALTYPE 1 and a non-blank replace policy, its key-item flag,
                    // policy, priority and replace type are cleared.
                    if (replaceGroup.Count() == 1)
                    {
                        var mainMaterial = replaceGroup.Where(p => p.GetDynamicObjectItemValue<int>("MATERIALTYPE", 0) == 1 && !p.GetDynamicObjectItemValue<string>("REPLACEPOLICY", null).IsNullOrEmptyOrWhiteSpace()).FirstOrDefault();
                        if (!mainMaterial.IsNullOrEmpty())
                        {
                            mainMaterial.SetDynamicObjectItemValue("ISKEYITEM", false);
                            mainMaterial.SetDynamicObjectItemValue("REPLACEPOLICY", string.Empty);
                            mainMaterial.SetDynamicObjectItemValue("REPLACEPRIORITY", 0);
                            mainMaterial.SetDynamicObjectItemValue("REPLACETYPE", string.Empty);
                        }
                    }
                }
            }
        }

        private void SaveConvertData(DynamicObject[] dataObject, BusinessInfo targetBusinessInfo)
        {
            IBusinessFlowTrackerService service = MFGServiceFactory.GetService<IBusinessFlowTrackerService>(_context);
            // Records business flow data for the given objects with a fresh default option.
            // SaveTarget calls this before writing the objects themselves.
            service.Save(this._context, dataObject, targetBusinessInfo, OperateOption.Create());
        }

        private OperateResultCollection GetFormatResultCollection(IEnumerable<DynamicObject> targetItems)
        {
            OperateResultCollection resultCollection = new OperateResultCollection();
            int index = 0;
            string formName = string.Empty;
            FormMetadata targetFormMetadata = this.GetFormMetadataByFormId(this.TargetFormId);
            // Gets the target form's name in the user's locale, which prefixes each success
            // message.
            targetFormMetadata.Name.TryGetValue(_context.UserLocale.LCID, out formName);
            // Walks the full ReleaseItems list and increments index for skipped items too, so
            // RowIndex equals the plan order's position in the original input.
            foreach (DynamicObject view in this.ReleaseItems)
            {
                OperateResult result = new OperateResult();
                PlanOrderBillView billView = (PlanOrderBillView)view;
                result.Name = ResManager.LoadKDString("投放:", "015094000003140", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]) + billView.BillNo;
                result.PKValue = billView.Id;
                result.RowIndex = index;
                // A plan order with any remaining validation error, matched by BillPKID against
                // its Id as text, gets no entry. Warnings were already dropped in
                // ValidationBeforeConvert.
                ValidationErrorInfo verifyResult = this.OperationResult.ValidationErrors.Where(e => e.BillPKID.Equals(billView.Id.ToString())).FirstOrDefault();
                if (verifyResult == null)
                {
                    result.SuccessStatus = true;
                    result.MessageType = MessageType.ReleaseSucceed;
                    string description = GetTargetBillNo(billView.Id.ToString(), targetItems);
                    // GetTargetBillNo's result is read as comma-separated parts. The first two
                    // fill the message placeholders, and a third is used for PRD_MO and
                    // SUB_SUBREQORDER targets.
                    string[] descriptions = description.Split(',');
                    result.Message = formName + ":" + string.Format(ResManager.LoadKDString("{0}，第{1}条分录！", "015094000003141", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]), descriptions[0], descriptions[1]);
                    if (StringUtils.EqualsIgnoreCase(this.TargetFormId, "PRD_MO") || StringUtils.EqualsIgnoreCase(this.TargetFormId, "SUB_SUBREQORDER"))
                    {
                        // 生产订单描述投放结果的时候需要记录扣减备料信息
                        if (!descriptions[2].IsNullOrEmptyOrWhiteSpace())
                        {
                            // The third part, when not blank, is appended as the related material
                            // list.
                            result.Message = result.Message + string.Format("对应用料清单:{0}!", descriptions[2]);
                        }
                    }
                    resultCollection.Add(result);
                }
                index++;
            }

            return resultCollection;
        }

        protected virtual string GetTargetBillNo(string sourceBillId, IEnumerable<DynamicObject> targetItems)
        {
            return string.Empty;
        }

        /// <summary>
        /// 更新各计划订单投放状态
        /// </summary>
        private bool UpdateReleaseStatus()
        {
            // An empty result counts as a failed update, so the caller rolls back and throws.
            if (this.OperationResult == null || this.OperationResult.Rows.IsEmpty())
            {
                return false;
            }

            // 自动投放与否决定更新后的状态
            string status = this.ReleaseOption.AutoRelease ? "5" : "3";
            // Distinct plan order ids are passed as an integer table parameter.
            // GetSqlWithCardinality builds the table expression used by both statements.
            long[] bill = this.OperationResult.Rows.Select(s => s.DataEntity.GetDynamicValue<long>("Id")).Distinct().ToArray();
            // 拼接动态表 用于在判断后更新状态 防止误伤
            string dytable = StringUtils.GetSqlWithCardinality(bill.Length, "@PlanOrderIds");
            var param = new SqlParam("@PlanOrderIds", KDDbType.udt_inttable, bill);
            // Counts listed plan orders whose stored FRELEASESTATUS is not '2'. This runs in the
            // caller's transaction after the targets are saved, so if another release or edit
            // changed any of them, the whole release rolls back.
            string lockBill = $" SELECT 1 FROM T_PLN_PLANORDER T0 INNER JOIN {dytable} TT ON TT.FID=T0.FID WHERE T0.FRELEASESTATUS<>'2' ";
            long lockcount = DBUtils.ExecuteScalar<long>(this._context, lockBill, 0, param);
            // 存在状态不符的 直接返回不更新
            if (lockcount > 0)
            {
                return false;
            }

            // One MERGE sets the new status on every listed plan order.
            string updateSql = $@" 
MERGE INTO T_PLN_PLANORDER U1 USING ( 
    SELECT TT.FID FROM {dytable} TT 
) U2 ON U2.FID=U1.FID 
WHEN MATCHED THEN UPDATE SET FRELEASESTATUS='{status}' 
";
            DBUtils.Execute(this._context, updateSql, param);

            return true;
        }

        /// <summary>
        /// 计划订单固定日期重置 大于当前日期的 保持固定日期不变
        /// </summary>
        protected void ResetFirmDate(PlanOrderBillView billView)
        {
            DynamicObject parameter = AppServiceContext.ParagaldeRo.TryGetUserParam(this._context, "PLN_PLANORDER", 
                "PLN_PlanOrderParam");
            // Automatic date shifting needs the AuOverduePlanOrder user parameter to be set. A
            // missing parameter leaves the dates unchanged.
            bool isauto = !parameter.IsNullOrEmpty() && Convert.ToBoolean(parameter["AuOverduePlanOrder"]);
            DateTime currDate = AppServiceContext.GetSysDate(this._context).Date;
            DateTime endDate = Convert.ToDateTime(billView.FirmFinishDate);
            DateTime startDate = Convert.ToDateTime(billView.FirmStartDate);
            // The span is measured before shifting so the firm duration is kept in whole days. For
            // example, start the 3rd and finish the 7th, with today the 10th, give a 4-day span,
            // so the new start is the 10th and the new finish the 14th, each moved forward to a
            // working day if needed.
            TimeSpan span = endDate.Subtract(startDate);
            long supplyOrg = billView.SupplyOrgId_Id;
            // 自动更新固定日期的日期为当前时间
            if (isauto && startDate < currDate)
            {
                billView.FirmFinishDate = GetNextWorkDate(this._context, supplyOrg, currDate.AddDays(span.Days));
                billView.FirmStartDate = GetNextWorkDate(this._context, supplyOrg, currDate);
            }
        }

        /// <summary>
        /// Same logic as the public overload, but the current date comes from the caller so
        /// BeforeReleaseAction reads the system date once for all plan orders. The user parameter
        /// is still read on each call.
        /// </summary>
        private void ResetFirmDate(PlanOrderBillView billView, DateTime currDate)
        {
            DynamicObject parameter = AppServiceContext.ParagaldeRo.TryGetUserParam(this._context, "PLN_PLANORDER",
                "PLN_PlanOrderParam");
            bool isauto = !parameter.IsNullOrEmpty() && Convert.ToBoolean(parameter["AuOverduePlanOrder"]);
            DateTime endDate = Convert.ToDateTime(billView.FirmFinishDate);
            DateTime startDate = Convert.ToDateTime(billView.FirmStartDate);
            TimeSpan span = endDate.Subtract(startDate);
            long supplyOrg = billView.SupplyOrgId_Id;
            // 自动更新固定日期的日期为当前时间
            if (isauto && startDate < currDate)
            {
                billView.FirmFinishDate = GetNextWorkDate(this._context, supplyOrg, currDate.AddDays(span.Days));
                billView.FirmStartDate = GetNextWorkDate(this._context, supplyOrg, currDate);
            }
        }

        /// <summary>
        /// 执行前的验证
        /// </summary>
        /// <param name="releaseItems"></param>
        private void ValidationBeforeConvert(IEnumerable<DynamicObject> releaseItems)
        {
            // With no validators, ValidationErrors stays the empty list created in
            // PlanOrderRelease.
            if (this.ReleaseItemsValidator == null || this.ReleaseItemsValidator.Count <= 0)
            {
                return;
            }

            List<ValidationErrorInfo> validateResults;
            FunctionManage functionLib = AppServiceContext.GetFunctionLib(_context);
            FormMetadata meta = this.GetFormMetadataByFormId(this.FormId);
            // Validation runs at server timing against the plan order form's business info, under
            // the operation name "Release".
            ValidateContext validateContext = new ValidateContext(TimingPoint.Server, meta.BusinessInfo, functionLib, "Release", true);
            ValidationService validationService = new ValidationService(this._context) { Validators = this.ReleaseItemsValidator.ToArray() };
            validationService.TryValidate(releaseItems, validateContext, out validateResults);

            // ValidationErrors is replaced by the context's errors minus warnings. Warnings
            // neither block a plan order nor appear in the result.
            this.OperationResult.ValidationErrors = validateContext.Error().Where(p => p.Level != ErrorLevel.WARMING).ToList();
        }

        /// <summary>
        /// 目标单据类型验证
        /// </summary>
        protected virtual bool TargetBillTypeValidator()
        {
            // Returning true keeps ReleaseBillTypeValidator out of the list. A subclass returns
            // false to turn it on.
            return true;
        }

        /// <summary>
        /// 目标单据供应关系验证
        /// </summary>
        protected virtual bool TargetOrgFunValidator()
        {
            // Returning true keeps ReleaseOrgFunValidator out of the list. A subclass returns
            // false to turn it on.
            return true;
        }

        public DynamicObjectCollection GetUserOperatorId(Context ctx, long userId, List<long> orgIds, string opertype)
        {
            // Finds the user's operator entries in the given business organisations by joining
            // operator entries to their details, staff and the user linked through the staff's
            // person. Only rows for the given operator type with FISUSE '1' are kept. It returns
            // the entry id, operator group, default flag and organisation, one row per matching
            // detail.
            string sql = $@"SELECT t0.FENTRYID,t2.Foperatorgroupid,t2.fisdefault,t0.FBIZORGID
FROM T_BD_OPERATORENTRY t0
join T_BD_OPERATORDETAILS T2 ON T0.FENTRYID =T2.FENTRYID
join T_BD_STAFF t1 on t0.FSTAFFID=t1.FSTAFFID
JOIN T_SEC_USER t3 on t1.FPERSONID = t3.FLINKOBJECT
INNER JOIN TABLE(fn_StrSplit(@FOrgIds, ',',1)) PP1 ON PP1.FID=t0.FBIZORGID
WHERE t3.FUSERID = @UserId and t0.FOPERATORTYPE = @OpType and t0.FISUSE='1'";
            List<SqlParam> plist = new List<SqlParam>();
            // Organisation ids are de-duplicated before being passed as an integer table
            // parameter. A null list would make Distinct throw.
            plist.Add(new SqlParam("@FOrgIds", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            plist.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            plist.Add(new SqlParam("@OpType", KDDbType.String, opertype));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, plist.ToArray());
        }
    }
}
