/*
 * Builds the exception-message adjustment list and applies selected adjustments to the source
 * bills. GetExpMsgAdjustDatas runs a BuildDataAction through a fixed chain of steps that share one
 * BuildDataOption and two dictionaries, reporting progress on a task item, and hands the
 * dictionaries back as a tuple. AdjustBillByAdjustInfo keeps the selected, unadjusted entries,
 * validates them per object type through GetValidatorDic, and passes those that pass through a
 * fixed list of adjust actions, merging every result into one. SetExpMsgAdjustConflict writes
 * business-conflict rows for entries not already recorded there and rejects the rest;
 * DelExpMsgAdjustConflict removes rows by the ids it returned.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.SUB;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic;
using IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic.Validator;
using IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustEntry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust
{
    /// <summary>
    /// 例外信息调整
    /// </summary>
    public class ExpMsgAdjustService : IExpMsgAdjustService
    {
        /// <summary>
        /// 获取例外信息调整清单数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filterPara">过滤条件</param>
        /// <param name="option">是否校验</param>
        public IOperationResult GetExpMsgAdjustDatas(Context ctx, FilterParameter filterPara, ExpMsgAdjustOption emaOption, OperateOption option)
        {
            // The progress item comes from the task service only when the option carries a
            // non-blank TaskId; otherwise a new local item is used, so the progress and message
            // writes below always have a target.
            IOperationResult result;
            string taskId = string.Empty;
            option.TryGetVariableValue("TaskId", out taskId);
            TaskProgressItem prog = null;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(taskId))
            {
                prog = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId);
            }
            if (ObjectUtils.IsNullOrEmpty(prog))
            {
                prog = new TaskProgressItem();
            }
            // Progress moves through 5, 35, 65 and 85, and ends at 99 on both the success and the
            // error path.
            prog.ProgressValue = 5;
            //创建运算结果对象
            try
            {
                result = new OperationResult();

                // Keyed by string, one DynamicObject per bill key and a list per inventory key.
                // BuildEntryDatas fills both, and the later steps change them in place before they
                // are returned in FuncResult.
                Dictionary<string, DynamicObject> bizObjectForBillDic = new Dictionary<string, DynamicObject>();
                Dictionary<string, List<DynamicObject>> bizObjectForInventoryDic = new Dictionary<string, List<DynamicObject>>();

                //构建临时数据
                BuildDataOption buildOption = new BuildDataOption();
                // The action is created from its assembly-qualified type name through
                // CreateInstanceByApm, not with new.
                Type type = TypesContainer.GetOrRegister("IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustEntry.BuildDataAction,IxbeNo.MFG.PLN.App.Core");
                BuildDataAction action = MFGCommonUtil.CreateInstanceByApm<BuildDataAction>(type);
                prog.Message = ResManager.LoadKDString("正在获取数据。。。", "0151515153517000019733", SubSystemType.MFG);
                // GetExpDatas fills buildOption.ExpInfos. Every later step reads and writes the
                // same buildOption or the two dictionaries, so the calls depend on this order:
                // filtering and sorting come before entries are built, and units are converted
                // only after rows needing no adjustment are removed.
                action.GetExpDatas(ctx, filterPara, emaOption, buildOption);

                //如果无信息直接出去
                if (ListUtils.IsEmpty(buildOption.ExpInfos))
                {
                    // With no exception messages the result goes back with no FuncResult.
                    prog.ProgressValue = 99;
                    prog.Result = result;
                    return result;
                }
                prog.Message = ResManager.LoadKDString("正在更新过程数据。。。", "0151515153517000019734", SubSystemType.MFG);
                prog.ProgressValue = 35;
                // The entries are enriched with bill properties before the filters below, which
                // work on the same buildOption entries.
                action.LoadDEntityBillProperty(ctx, emaOption, buildOption);

                //如果订单是计划订单不需要展开
                action.FilterDEntryByPpbom(ctx, emaOption, buildOption);
                //过滤业务对象行
                action.FilterDEntryByBDId(ctx, emaOption, buildOption);

                //关联例外信息
                action.FillExceptionMsg(ctx, emaOption, buildOption);

                //排序
                action.SortDEntryDatas(ctx, filterPara, emaOption, buildOption);
                // After this point the work moves from buildOption to the two dictionaries.
                prog.Message = ResManager.LoadKDString("正在构建结果数据。。。", "0151515153517000019735", SubSystemType.MFG);
                prog.ProgressValue = 65;
                //构建调整单数据
                action.BuildEntryDatas(ctx, emaOption, buildOption, bizObjectForBillDic, bizObjectForInventoryDic);
                prog.Message = ResManager.LoadKDString("正在处理临时数据。。。", "0151515153517000019736", SubSystemType.MFG);
                //加载单据属性
                action.LoadEntityBillProperty(ctx, bizObjectForBillDic);

                //加载工单所有属性
                action.LoadEntityMoProperty(ctx, bizObjectForBillDic);

                //校正计划订单完工日期
                action.RepairAdjPlanFinishDate(ctx, bizObjectForBillDic, bizObjectForInventoryDic);

                //开始数据校正
                action.ReparirBusinessEntryDatas(ctx, bizObjectForBillDic, bizObjectForInventoryDic);

                //过滤掉无需调整的数据
                action.RemoveNoAdjEntryDatas(ctx, bizObjectForBillDic, bizObjectForInventoryDic);

                // Quantities are converted last, so only rows that survived RemoveNoAdjEntryDatas
                // are converted.
                action.ConvertBusinessUnitQtys(ctx, bizObjectForBillDic, bizObjectForInventoryDic);
                prog.ProgressValue = 85;
                // Callers read FuncResult as this exact tuple: bill dictionary first, inventory
                // dictionary second.
                result.FuncResult = new Tuple<Dictionary<string, DynamicObject>, Dictionary<string, List<DynamicObject>>>(bizObjectForBillDic, bizObjectForInventoryDic);
            }
            catch (Exception ex)
            {
                // A fresh result replaces any partial one, so on error FuncResult is null and a
                // single failed OperateResult carries the exception message followed by its stack
                // trace.
                result = new OperationResult();
                result.OperateResult.Add(new OperateResult());
                result.OperateResult[0].Name = "MFG_PLN_LWXXTZ_GetExpMsgAdjustDatas";
                result.OperateResult[0].SuccessStatus = false;
                result.OperateResult[0].Message = ex.Message + ex.StackTrace;
                prog.Result = result;
            }

            // Reached after both the try and the catch, so the progress item always ends at 99
            // holding the returned result.
            prog.ProgressValue = 99;
            prog.Result = result;
            return result;
        }

        /// <summary>
        /// 根据调整信息调整
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="adjustBill">调整单对象</param>
        /// <param name="option">操作option</param>
        public IOperationResult AdjustBillByAdjustInfo(Context ctx, DynamicObject adjustBill, OperateOption option)
        {
            // The same empty result is returned for a null bill, a missing or empty "Entity"
            // collection, or no row that is both selected and still unadjusted.
            IOperationResult operationResult = new OperationResult();

            if (ObjectUtils.IsNullOrEmpty(adjustBill))
            {
                return operationResult;
            }
            DynamicObjectCollection msgEntitys = adjustBill["Entity"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(msgEntitys))
            {
                return operationResult;
            }
            // A row passes only if Selected is true and AdjustStatus equals "N" ignoring case; a
            // row with status "n" passes, one with a null or other status does not.
            List<DynamicObject> lstSelectedAdjustBill = msgEntitys.Where(
                                                            p =>
                                                            p.GetDynamicValue<bool>("Selected", false) &&
                                                            StringUtils.EqualsIgnoreCase("N", p.GetDynamicValue<string>("AdjustStatus", null))).ToList();
            if (ListUtils.IsEmpty(lstSelectedAdjustBill))
            {
                return operationResult;
            }

            // Validation errors are copied into the returned result, and only the rows the
            // validators report as successful go on to the actions.
            IOperationResult result = this.ValidatorAdjustBill(ctx, adjustBill, lstSelectedAdjustBill, option);
            //校验有异常则直接增加错误信息
            if (!ListUtils.IsEmpty(result.ValidationErrors))
            {
                operationResult.ValidationErrors.AddRange(result.ValidationErrors);
            }
            List<DynamicObject> lstSuccessData = result.SuccessDataEnity.ToList();
            if (ListUtils.IsEmpty(lstSuccessData))
            {
                return operationResult;
            }
            List<DynamicObject> lstResultSuccessData = new List<DynamicObject>();
            //按单据类型走各自的逻辑
            List<AbstractExpMsgAdjustAction> lstAdjAction = this.GetExpMsgAdjustAction(ctx, option);
            try
            {
                // lstResultSuccessData is filled by every action in turn and becomes
                // SuccessDataEnity only when no action throws.
                this.ExcudeAdjAction(ctx, adjustBill, lstSuccessData, lstAdjAction, operationResult, lstResultSuccessData);
                operationResult.SuccessDataEnity = lstResultSuccessData;
            }
            catch (Exception ex)
            {
                // When an action throws, SuccessDataEnity is left unset, so rows already adjusted
                // by earlier actions are not reported, and one fatal error with the exception
                // message is added.
                operationResult.IsSuccess = false;
                operationResult.ValidationErrors.Add(new ValidationErrorInfo("FID", "FID", 0, 0, "FID",
                                                     ex.Message, "例外信息调整", ErrorLevel.FatalError));
            }

            return operationResult;
        }

        /// <summary>
        /// Every action receives the whole validated list, not a subset grouped by object type, and
        /// the actions run in the order GetExpMsgAdjustAction built them.
        /// </summary>
        private void ExcudeAdjAction(Context ctx, DynamicObject adjustBill, List<DynamicObject> lstAdjustEntry, List<AbstractExpMsgAdjustAction> lstAction,
            IOperationResult operationResult, List<DynamicObject> lstSuccessData)
        {
            foreach (AbstractExpMsgAdjustAction adjustAction in lstAction)
            {
                IOperationResult tempOperationResult = adjustAction.Excute(adjustBill, lstAdjustEntry);
                // operationResult already holds the validation errors copied in
                // AdjustBillByAdjustInfo, so after the first action IsSuccess is false whenever
                // validation rejected any row, even if every action succeeds.
                operationResult.MergeResult(tempOperationResult);
                if (!ListUtils.IsEmpty(operationResult.ValidationErrors))
                {
                    operationResult.IsSuccess = false;
                }
                if (!ListUtils.IsEmpty(tempOperationResult.SuccessDataEnity))
                {
                    // Success rows are appended as they are, so a row reported by two actions
                    // appears twice in the final list.
                    lstSuccessData.AddRange(tempOperationResult.SuccessDataEnity);
                }
            }
        }

        private List<AbstractExpMsgAdjustAction> GetExpMsgAdjustAction(Context ctx, OperateOption option)
        {
            // When the caller passes an option, that same object gets FCreateDate set to the
            // current system date before it is handed to every action.
            option = option ?? OperateOption.Create();
            option.SetVariableValue("FCreateDate", AppServiceContext.GetSysDate(ctx));
            // The order of this list is the order in which ExcudeAdjAction runs the actions.
            List<AbstractExpMsgAdjustAction> lstAction = new List<AbstractExpMsgAdjustAction>();
            //生产订单

            lstAction.Add(new MOExpMsgAdjustAction(ctx, "PRD_MOChange"));
            //下级需求单
            lstAction.Add(new SubReqOrderExpMsgAdjustAction(ctx, "SUB_ReqChange"));
            //生产订单信息修改
            lstAction.Add(new MOExpMsgEditViewAction(ctx));
            //下级需求单信息修改
            lstAction.Add(new SubReqOrderExpMsgEditViewAction(ctx));
            //采购申请信息修改
            lstAction.Add(new PurReqExpMsgEditViewAction(ctx));
            //采购订单信息修改
            lstAction.Add(new POExpMsgEditViewAction(ctx));
            //采购订单
            lstAction.Add(new POExpMsgAdjustAction(ctx, "PUR_POChange"));
            //计划订单信息调整
            lstAction.Add(new PlaobroBexpMsgEditAction(ctx));
            //需求申请信息调整
            lstAction.Add(new RequirementOrderExpMsgEditAction(ctx));
            foreach (var item in lstAction)
            {
                item.SetBizOperateOption(option);
            }

            return lstAction;
        }
        /// <summary>
        /// 校验单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="adjustBill">调整单</param>
        /// <param name="lstAdjustEntry">需调整的信息行</param>
        /// <returns></returns>
        private IOperationResult ValidatorAdjustBill(Context ctx, DynamicObject adjustBill, List<DynamicObject> lstAdjustEntry, OperateOption option)
        {
            IOperationResult operationResult = new OperationResult();
            if (ObjectUtils.IsNullOrEmpty(adjustBill))
            {
                return operationResult;
            }
            List<DynamicObject> lstSuccessAdjustEntry = new List<DynamicObject>();
            // Entries are grouped by ObjectTypeId_Id and each group goes to the validator
            // registered under that exact key.
            var groupByEntry = lstAdjustEntry.GroupBy(p => p.GetDynamicValue<string>("ObjectTypeId_Id", null));
            // The validators are built anew on every call with the caller's option.
            Dictionary<string, AbstractExpMsgValidator> validatorDic = this.GetValidatorDic(ctx, option);
            foreach (var item in groupByEntry)
            {
                AbstractExpMsgValidator validator = null;
                // A group whose key has no validator produces neither an error nor a success row,
                // so its entries quietly drop out of the adjustment.
                if (validatorDic.TryGetValue(item.Key, out validator))
                {
                    IOperationResult resultTemp = validator.Validator(adjustBill, item.ToList());
                    if (!ListUtils.IsEmpty(resultTemp.ValidationErrors))
                    {
                        operationResult.ValidationErrors.AddRange(resultTemp.ValidationErrors);
                    }
                    if (!ListUtils.IsEmpty(resultTemp.SuccessDataEnity))
                    {
                        lstSuccessAdjustEntry.AddRange(resultTemp.SuccessDataEnity);
                    }
                }
            }

            operationResult.SuccessDataEnity = lstSuccessAdjustEntry;
            return operationResult;
        }

        /// <summary>
        /// 获取单据类型处理字典
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>单据类型处理字典</returns>
        public Dictionary<string, AbstractExpMsgValidator> GetValidatorDic(Context ctx, OperateOption option)
        {
            // Six object types are registered, each with the entity key its validator is given;
            // the plan order and requirement order validators get an empty entity key. Keys are
            // compared with the default case-sensitive comparer.
            Dictionary<string, AbstractExpMsgValidator> dicValidators = new Dictionary<string, AbstractExpMsgValidator>();
            //生产订单改动
            dicValidators["PRD_MO"] = new MOExpMsgValidator(ctx, "PRD_MO", "FTreeEntity", option);
            dicValidators["SUB_SUBREQORDER"] = new SubReqOrderExpMsgValidator(ctx, "SUB_SUBREQORDER", "FTreeEntity", option);
            dicValidators["PLN_PLANORDER"] = new PlaobroBexpMsgValidator(ctx, "PLN_PLANORDER", String.Empty, option);
            dicValidators["PLN_REQUIREMENTORDER"] = new RequirementOrderExpMsgValidator(ctx, "PLN_REQUIREMENTORDER", String.Empty, option);
            dicValidators["PUR_PurchaseOrder"] = new POExpMsgValidator(ctx, "PUR_PurchaseOrder", "FPOOrderEntry", option);
            dicValidators["PUR_Requisition"] = new PurReqExpMsgValidator(ctx, "PUR_Requisition", "FEntity", option);
            return dicValidators;
        }


        /// <summary>
        /// 设置调整冲突
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="selEntrys">分录</param>
        public IOperationResult SetExpMsgAdjustConflict(Context ctx, List<DynamicObject> selEntrys)
        {
            IOperationResult result = new OperationResult();
            if (ListUtils.IsEmpty(selEntrys))
            {
                return result;
            }
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);


            // Existing conflict rows recorded for PLN_ExpMsgAdjust are read into keys of the form
            // "form|id|entryid", the same shape built for each selected entry below.
            DynamicObjectCollection confilctCollections = service.GetMFGBusinessConflict(ctx, "PLN_ExpMsgAdjust", "");
            HashSet<string> filterHashSet = new HashSet<string>();
            if (!ListUtils.IsEmpty(confilctCollections))
            {
                foreach (var item in confilctCollections)
                {
                    // A blank id or "0" becomes empty, so a lock stored as PRD_MO, 1001, 0 becomes
                    // "PRD_MO|1001|" and matches an entry whose BillEId is "0".
                    string conflictFormId = item.GetDynamicValue<string>("FCONFILCTFORMID", null);
                    string confilctId = item.GetDynamicValue<string>("FCONFILCTID", null);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(confilctId) || confilctId.Equals("0"))
                    {
                        confilctId = string.Empty;
                    }
                    string confilctEntryId = item.GetDynamicValue<string>("FCONFILCTENTRYID", null);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(confilctEntryId) || confilctEntryId.Equals("0"))
                    {
                        confilctEntryId = string.Empty;
                    }
                    string contion = string.Format("{0}|{1}|{2}", conflictFormId, confilctId, confilctEntryId);
                    filterHashSet.Add(contion);
                }
            }

            List<DynamicObject> lstConfilct = new List<DynamicObject>();

            // One system date is read once and used as StartTime for every row inserted by this
            // call.
            DateTime date = AppServiceContext.CommonService.GetSysDate(ctx);

            // The conflict form's metadata supplies the dynamic object type for the new rows and
            // for primary key assignment.
            var meta = AppServiceContext.MetadataService.Load(ctx, "MFG_BusinessConflict", true) as FormMetadata;
            HashSet<string> errorKeyHashSet = new HashSet<string>();

            // The loop runs backwards because conflicting entries are removed from the caller's
            // own list with RemoveAt, which leaves the indexes not yet visited valid.
            for (int i = selEntrys.Count - 1; i >= 0; i--)
            {
                var entry = selEntrys[i];

                var objObjectType = entry.GetDynamicValue<DynamicObject>("ObjectTypeId", null);
                // The object type's name is taken in the current user's locale and used only in
                // the error text.
                string strFieldType = ObjectUtils.IsNullOrEmpty(objObjectType) ? string.Empty : objObjectType.GetDynamicValue<LocaleValue>("Name", null)[ctx.UserLocale.LCID];
                string strBillNo = entry.GetDynamicValue<string>("BillNo", null);
                string strBillSeq = entry.GetDynamicValue<string>("BillSeq", null);

                string objectTypeKey = entry.GetDynamicValue<string>("ObjectTypeId_Id", null);
                string strBillKey = entry.GetDynamicValue<string>("BillId", null).Trim();
                string strEntryKey = entry.GetDynamicValue<string>("BillEId", null).Trim();
                // Same shape as the lock keys above. The ids are trimmed and reduced to empty
                // when they are "0", as the stored lock keys are.
                string strKey = string.Format("{0}|{1}|{2}", objectTypeKey,
                    strBillKey.Equals("0") ? string.Empty : strBillKey,
                    strEntryKey.Equals("0") ? string.Empty : strEntryKey);
                // An entry already locked is removed and reported, but only one message is added
                // per text key.
                if (filterHashSet.Contains(strKey))
                {
                    selEntrys.RemoveAt(i);
                    // A sequence of "3" adds "第3行" to the key; a blank or "0" sequence adds
                    // nothing, so every header-level conflict on one bill shares one message.
                    string strSeq = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strBillSeq) || strBillSeq.Equals("0"))
                                            ? string.Empty : string.Format("第{0}行", strBillSeq);
                    string errorKey = string.Format("{0}{1}{2}", strFieldType, strBillNo, strSeq);
                    if (!errorKeyHashSet.Contains(errorKey))
                    {
                        errorKeyHashSet.Add(errorKey);
                        string message = string.Format("{0}正在调整中，请稍后重试或清除对应冲突重试", errorKey);
                        // The row index passed is the entry's position in selEntrys before the
                        // removal above.
                        var error = new ValidationErrorInfo
                        ("", strBillKey, i, 0, strBillKey, message, strBillNo, ErrorLevel.FatalError);
                        result.ValidationErrors.Add(error);
                    }
                }
                else
                {
                    // TryParse leaves 0 for an id or sequence that does not parse, and that 0 is
                    // stored in the new row.
                    long parseEntryKey = 0;
                    long parseBillKey = 0;
                    long parseSeq = 0;
                    long.TryParse(strBillKey, out parseBillKey);
                    long.TryParse(strEntryKey, out parseEntryKey);
                    long.TryParse(strBillSeq, out parseSeq);
                    // Each new row records the entry's form, bill id, entry id, bill number and
                    // sequence as the locked target; BizInterId and BizEntryId stay 0.
                    var insertConfilct = new DynamicObject(meta.BusinessInfo.GetDynamicObjectType());
                    insertConfilct.SetDynamicObjectItemValue("BizFormId", "PLN_ExpMsgAdjust");
                    insertConfilct.SetDynamicObjectItemValue("BizInterId", 0);
                    insertConfilct.SetDynamicObjectItemValue("BizEntryId", 0);
                    insertConfilct.SetDynamicObjectItemValue("ConfilctFormId", objectTypeKey);
                    insertConfilct.SetDynamicObjectItemValue("ConfilctId", parseBillKey);
                    insertConfilct.SetDynamicObjectItemValue("ConfilctEntryId", parseEntryKey);
                    insertConfilct.SetDynamicObjectItemValue("ConfilctBillNo", strBillNo);
                    insertConfilct.SetDynamicObjectItemValue("ConfilctSeq", parseSeq);
                    insertConfilct.SetDynamicObjectItemValue("CreatorId_Id", ctx.UserId);
                    insertConfilct.SetDynamicObjectItemValue("StartTime", date);
                    lstConfilct.Add(insertConfilct);
                }
            }
            if (!ListUtils.IsEmpty(lstConfilct))
            {
                // Primary keys are assigned before the insert so their Ids can be returned in
                // FuncResult; these are the ids DelExpMsgAdjustConflict later takes.
                AppServiceContext.DbUtils.AutoSetPrimaryKey(ctx, lstConfilct.ToArray(), meta.BusinessInfo.GetDynamicObjectType());
                result.FuncResult = lstConfilct.Select(s => s.GetDynamicValue<long>("Id", 0)).ToList();
                AppServiceContext.GetMFGService<ICommonService>().InsertBusinessConflictData(ctx, lstConfilct);
            }
            // SuccessDataEnity is the caller's list itself, now without the entries that were
            // rejected for conflicts.
            result.SuccessDataEnity = selEntrys;
            return result;
        }
        /// <summary>
        /// 删除调整冲突
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="delCfIds">指定单据调整冲突</param>
        public void DelExpMsgAdjustConflict(Context ctx, List<long> delCfIds)
        {
            if (ListUtils.IsEmpty(delCfIds))
            {
                return;
            }
            // Duplicate ids are removed before the parameter list is built; an empty or null list
            // returns without touching the database.
            long[] arrIds = delCfIds.Distinct().ToArray();
            // GetSqlWithCardinality builds a select over the table-valued parameter @FID, and the
            // statement refers to that select with the alias b.
            string strInSqlParam = StringUtils.GetSqlWithCardinality(arrIds.Length, "@FID", 1, false);
            string strSql = string.Format(
                @" DELETE T_MFG_BUSINESSCONFLICT WHERE EXISTS ({0} WHERE b.FID=T_MFG_BUSINESSCONFLICT.FID) "
                , strInSqlParam);
            List<SqlParam> lstSqlParam = new List<SqlParam>();
            // The ids travel as a single udt_inttable parameter, so the SQL text stays the same
            // however many ids are passed.
            lstSqlParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, arrIds));
            AppServiceContext.DBService.Execute(ctx, strSql, lstSqlParam);
        }
    }
}
