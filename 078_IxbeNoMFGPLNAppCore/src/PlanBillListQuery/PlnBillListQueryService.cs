/*
 * Serves the planning order list for a set of BOMs and pushes BOM changes into the planning BOM
 * entries of those planning orders. GetPlnBillListData runs one SQL query over planning orders,
 * limited by supply organisations and BOM ids. It narrows the rows by the production-order data
 * rules, renumbers them and returns them as list-display entry objects. The two sync methods share
 * one flow: read the BOM bill parameter, reload the full planning orders and build a virtual copy
 * of each. They then run the insert, delete and update actions over a shared option object and
 * change map, save orders whose entries pass the duplicate-path check, and report per-row results.
 * SynsUpDatePLBom reports progress; BgSynsUpDatePLBom does not, and it also raises use rates just
 * under 100 to 100 before saving.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.PlanBillListQuery.BomSynsUpdatePLBomAction;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.BD.Contracts;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel;

namespace IxbeNo.MFG.PLN.App.Core.PlanBillListQuery
{
    // 计划清单查询接口实现类
    public class PlnBillListQueryService : IPlnBillListQueryService
    {
        // 计划清单查询主方法
        public IOperationResult GetPlnBillListData(Context ctx, List<long> bomIds, List<long> userOrgIds)
        {
            // IsSuccess is set to true only at the end, after the rows have been built and their
            // references loaded.
            IOperationResult operationResult = new OperationResult();
            operationResult.IsSuccess = false;
            // 查询符合条件的数据
            IEnumerable<DynamicObject> dyPLNOrders = QueryPlnBillListData(ctx, bomIds, userOrgIds);
            // 根据当前组织的角色查询和生产订单相关的权限过滤对象
            DataRuleFilterObject dataRuleFilterObject = GetBomFilterByPermisson(ctx);
            // 需要进行权限过滤时的计划订单
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dataRuleFilterObject))
            {
                // Runs the data-rule filter string against the planning order form and selects
                // only FID, so the query yields the ids of planning orders the current user may
                // see under those rules.
                var queryBuilderParam = new QueryBuilderParemeter
                {
                    FormId = FormIdConst.PLN_PLANORDER,
                    FilterClauseWihtKey = $"{dataRuleFilterObject.FilterString}",
                    SelectItems = SelectorItemInfo.CreateItems("FID")
                };
                var queryParams = new List<SqlParam>();
                // Parameters that the filter string refers to are passed along with it; when the
                // rule uses none, the parameter list stays empty.
                if (dataRuleFilterObject.SQLFilterParams.Count > 0)
                {
                    queryParams.AddRange(dataRuleFilterObject.SQLFilterParams);
                }
                var dyPermissonPLNOrders = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryBuilderParam, queryParams);
                var plnOrderIds = dyPermissonPLNOrders.Select(s => Convert.ToInt64(s["FID"])).ToList();
                // Intersects the SQL result with the permitted ids; for example, queried orders
                // 10, 11 and 12 with permitted ids 10 and 12 leave two rows. When the filter
                // object is null or empty this block is skipped and every queried row is kept.
                dyPLNOrders = dyPLNOrders.Where(w => plnOrderIds.Contains(w.GetDynamicValue("PLNORDERID", 0L))).ToList();
            }
            // 重设序号
            int intSeq = 1;
            // The SQL numbers rows by bill number before the permission filter runs, so dropped
            // rows leave gaps; renumbering from 1 closes them, e.g. SEQ 1, 2, 3, 4 with 2 removed
            // becomes 1, 2, 3.
            foreach (DynamicObject dyPLNOrder in dyPLNOrders)
            {
                dyPLNOrder.SetDynamicObjectItemValue("SEQ", intSeq);
                intSeq++;
            }
            // 参照生产订单运算的字段过滤元数据
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_OrderListShow", true);
            // Rows are shaped by the FEntity entry of the list-display form, not the planning
            // order form, and the query's column aliases are read into this entry's object type.
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FEntity");
            // 新建一个动态对象集合
            DynamicObjectCollection plnOrders = new DynamicObjectCollection(entryEntity.DynamicObjectType, null);
            // The form metadata travels to FromDataSource inside the operate option, together with
            // the query rows.
            OperateOption operateOption = OperateOption.Create();
            operateOption.SetVariableValue("FormMetadata", formMetadata);
            // 将查询结果存储进动态对象集合
            plnOrders.FromDataSource(dyPLNOrders, true, null, null, operateOption);
            // Fills the referenced objects on the new rows from the loaded id columns, such as
            // MATERIALID_ID and UNITID_ID.
            AppServiceContext.DBService.LoadReferenceObject(ctx, plnOrders.ToArray(), entryEntity.DynamicObjectType, false);
            // FuncResult carries a List<DynamicObject> of list-display entries.
            operationResult.FuncResult = plnOrders.ToList();
            operationResult.IsSuccess = true;
            return operationResult;
        }

        /// <summary>
        /// 根据单据关联关系同步计划BOM
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="updatePPBomOption"></param>
        /// <param name="result"></param>
        public void SynsUpDatePLBom(Context ctx, SynsUpdatePPBomOption updatePPBomOption, IOperationResult result)
        {
            // When the caller passes a result, every success and failure message is added to it;
            // with null, a local result is used and nothing reaches the caller, since the method
            // returns nothing.
            IOperationResult operationResult = result ?? new OperationResult();
            // 获取进度条
            TaskProgressItem taskProgressItem = updatePPBomOption.taskProgressItem == null ? AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, updatePPBomOption.computerID) : updatePPBomOption.taskProgressItem;
            // The progress item comes from the option when set, otherwise it is looked up by
            // computerID; each stage below sets a message and adds Increment, and the last step
            // adds a fixed 5.
            taskProgressItem.Message = ResManager.LoadKDString("正在获取虚拟的计划订单数据,请勿关闭进度条", "0151515153517030036840");
            taskProgressItem.ProgressValue += updatePPBomOption.Increment;

            //获取用户参数:计划BOM单据参数-展示时过滤字段类型
            DynamicObject userParam = AppServiceContext.ParagaldeRo.TryGetUserParam(ctx, FormIdConst.ENG_BOM, "ENG_BOM_BILLPARAM");
            // When the BOM bill parameter cannot be read, isExceptField and dicExceptFields keep
            // whatever the caller set on the option.
            if (!ObjectUtils.IsNullOrEmpty(userParam))
            {
                updatePPBomOption.isExceptField = userParam.GetDynamicValue<bool>("IsExceptField", false);
                if (updatePPBomOption.isExceptField)
                {
                    // The except-field map is built only when the parameter asks for it, since
                    // GetCustomField runs a metadata query and loads two form metadata objects.
                    updatePPBomOption.dicExceptFields = GetCustomField(ctx);
                }
            }

            // 需要重新虚拟计划订单时
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, FormIdConst.PLN_PLANORDER, true);

            // 计划订单IDs
            var prodOrderIds = updatePPBomOption.PlnDatas.Select(s => s.GetDynamicValue<object>("PLNORDERID", null)).ToList();
            // 计划订单
            var dyProdOrders = AppServiceContext.ViewService.Load(ctx, prodOrderIds.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType())
                .OfType<DynamicObject>().ToList();
            // 虚拟计划订单键名为计划订单内码列,值为虚拟计划订单
            var dicVirPlDatas = new Dictionary<long, DynamicObject>();
            // Each planning order is cloned before SetPlanOrder, so that call works on a copy
            // while the loaded order stays the object that is checked and saved later.
            var planOrderService = AppServiceContext.GetMFGService<IPlanOrderService>();
            // 可能会出现键已存在,则直接报异常
            foreach (var dyProdOrder in dyProdOrders)
            {
                // The order's Id keys the virtual order, so each virtual order is found by the
                // same id as its loaded order.
                long ppId = dyProdOrder.GetDynamicValue<long>("Id", 0);
                // 克隆计划订单
                DynamicObject tempDyObj = OrmUtils.Clone(dyProdOrder, false, true) as DynamicObject;
                // 虚拟计划订单(updatePPBomOption.isSkipExpand为True时,不需要执行计划订单的展开操作)
                var planOrders = planOrderService.SetPlanOrder(ctx, new List<DynamicObject> { tempDyObj },updatePPBomOption.isSkipExpand);
                if (!ListUtils.IsEmpty(planOrders))
                {
                    // An order for which SetPlanOrder returns nothing gets no virtual entry;
                    // otherwise only the first returned object is kept.
                    dicVirPlDatas.Add(ppId, planOrders.FirstOrDefault());
                }
            }
            // PlnDatas is replaced by the fully loaded orders, so the actions below get complete
            // planning orders rather than the rows the caller passed in, which were read here only
            // for PLNORDERID.
            updatePPBomOption.PlnDatas = dyProdOrders;
            updatePPBomOption.dicVirPlDatas = dicVirPlDatas;
            // Shared change map filled by the three actions; its keys are matched against the
            // BillNo of saved orders below, and each value holds the row labels that the success
            // messages print.
            Dictionary<string, List<string>> dicSuccDatas = new Dictionary<string, List<string>>();
            taskProgressItem.Message = ResManager.LoadKDString("获取BOM新增数据更新至计划BOM,请勿关闭进度条", "0151515153517030036841");
            taskProgressItem.ProgressValue += updatePPBomOption.Increment;
            // 更新BOM数据至计划BOM (新增行)
            BomSynsUpdatePLBomAction.AbstractUpdatePLBomAction synsInsertPLBomAction = new BomSynsUpdatePLBomAction.SynsInsertPLBomAction(ctx, updatePPBomOption);
            // The three actions run in this order, insert, delete and update, against one option
            // object and one change map.
            synsInsertPLBomAction.DoAction(dicSuccDatas, operationResult);
            taskProgressItem.Message = ResManager.LoadKDString("获取BOM删除数据更新至计划BOM,请勿关闭进度条", "0151515153517030036842");
            taskProgressItem.ProgressValue += updatePPBomOption.Increment;

            // 更新BOM数据至计划BOM (删除行)
            BomSynsUpdatePLBomAction.AbstractUpdatePLBomAction synsDelPLBomAction = new BomSynsUpdatePLBomAction.SynsDeletePLBomAction(ctx, updatePPBomOption);
            synsDelPLBomAction.DoAction(dicSuccDatas, operationResult);
            taskProgressItem.Message = ResManager.LoadKDString("获取BOM修改数据更新至计划BOM,请勿关闭进度条", "0151515153517030036843");
            taskProgressItem.ProgressValue += updatePPBomOption.Increment;

            // 更新BOM数据至计划BOM (修改行)
            BomSynsUpdatePLBomAction.AbstractUpdatePLBomAction synsUpPLBomAction = new BomSynsUpdatePLBomAction.SynsUpdatePLBomAction(ctx, updatePPBomOption);
            synsUpPLBomAction.DoAction(dicSuccDatas, operationResult);

            taskProgressItem.Message = ResManager.LoadKDString("更新计划BOM的数据完成,进行收尾数据处理工作,请勿关闭进度条", "0151515153517030036844");
            taskProgressItem.ProgressValue += updatePPBomOption.Increment;
            // Without any recorded change, nothing is saved or reported, and the progress item
            // keeps the wrap-up message without the final increment.
            if(ListUtils.IsEmpty(dicSuccDatas))
            {
                return;
            }
            // Only orders whose planning BOM has no two positive-numerator entries on the same
            // path entry are saved; the rest stay unsaved and get no message here.
            var needSavedEntrys = ValidateRepEntryDatas(dyProdOrders);
            // 参数更新后的数据需要保存
            if (!ListUtils.IsEmpty(needSavedEntrys))
            {
                // ResetSeqValue also recomputes replace group values on the entries before the
                // save.
                ResetSeqValue(ctx, needSavedEntrys); // 后面排序是按照SEQ做的,需重新调整SEQ的值
                OperateOption saveOption = OperateOption.Create();
                // The IsValidateDate variable is set to false for this save through the operate
                // option.
                saveOption.SetVariableValue("IsValidateDate", false);
                // Saved through the planning order form's business info with the "Save" operation;
                // orders rejected by validators appear in ValidationErrors instead of
                // SuccessDataEnity.
                IOperationResult saveResult = AppServiceContext.SaveService.Save(ctx, formMetadata.BusinessInfo, needSavedEntrys.ToArray(), saveOption, "Save");
                var successDatas = new Dictionary<string, List<string>>();
                if (!ListUtils.IsEmpty(saveResult.SuccessDataEnity))
                {
                    // Bill numbers of the orders that the save returned as successful.
                    List<string> billNos = saveResult.SuccessDataEnity.Select(s => s.GetDynamicValue<string>("BillNo", null)).ToList();
                    // Keeps only change entries whose bill number was saved; for example, changes
                    // for B1 and B2 with only B1 saved yield success messages for B1 alone.
                    var handleTops = dicSuccDatas.Where(w => billNos.Contains(w.Key)).ToList();
                    if (!ListUtils.IsEmpty(handleTops))
                    {
                        foreach (var top in handleTops)
                        {
                            successDatas.Add(top.Key, top.Value);
                        }
                    }
                }

                // 失败的计划订单显示,和校验器的显示是一致的
                foreach (var validationError in saveResult.ValidationErrors)
                {
                    // Maps a failure back to its order by comparing the order's Id, read as a
                    // string, with BillPKID, then reports it by bill number.
                    var entrys = dyProdOrders.Where(w => w.GetDynamicValue<string>("Id", null) == validationError.BillPKID).ToList();
                    if (!ListUtils.IsEmpty(entrys))
                    {
                        var billNo = entrys.FirstOrDefault().GetDynamicValue<string>("BillNo", null);
                        // 暂定当失败时不再处理其他状态
                        OperateResult failResult = new OperateResult();
                        failResult.Name = ResManager.LoadKDString("计划订单", "015094000003127");
                        failResult.Message = string.Format(ResManager.LoadKDString("单据编号为{0}的计划订单,{1}", "0151515153517030036845"), billNo, validationError.Message);
                        failResult.SuccessStatus = false;
                        failResult.MessageType = MessageType.Normal;
                        operationResult.OperateResult.Add(failResult);
                    }
                }
                // Success messages cover only saved orders, while the log below is written from
                // the full change map.
                SetOperationResult(operationResult, successDatas);
                WriteLog(ctx, dicSuccDatas);
            }
            taskProgressItem.Message = ResManager.LoadKDString("更新计划BOM的数据完成", "0151515153517030036846");
            // The fixed 5 is added on top of the per-stage Increment steps, so the bar's total
            // depends on the caller's Increment.
            taskProgressItem.ProgressValue += 5;
        }

        /// <summary>
        /// 后台根据单据关联关系同步计划BOM(不更新进度条)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="updatePPBomOption"></param>
        /// <param name="result"></param>
        public void BgSynsUpDatePLBom(Context ctx, SynsUpdatePPBomOption updatePPBomOption, IOperationResult result)
        {
            // Same flow as SynsUpDatePLBom without a progress item; with a null result, messages
            // are collected locally and not returned.
            IOperationResult operationResult = result ?? new OperationResult();

            // 计划BOM单据参数:是否过滤扩展字段
            DynamicObject bomBillParam = AppServiceContext.ParagaldeRo.TryGetUserParam(ctx, FormIdConst.ENG_BOM, "ENG_BOM_BILLPARAM");
            if (!ObjectUtils.IsNullOrEmpty(bomBillParam))
            {
                bool isExceptField = bomBillParam.GetDynamicValue<bool>("IsExceptField", false);
                // When the parameter reads false, the dicExceptFields already on the option is
                // left unchanged.
                updatePPBomOption.isExceptField = isExceptField;
                if (isExceptField)
                {
                    updatePPBomOption.dicExceptFields = GetCustomField(ctx);
                }
            }

            FormMetadata planOrderMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, FormIdConst.PLN_PLANORDER, true);
            // 重新加载完整的计划订单
            var planOrderIds = updatePPBomOption.PlnDatas.Select(s => s.GetDynamicValue<object>("PLNORDERID", null)).ToList();
            // Loads full planning orders by the PLNORDERID values of the incoming rows.
            var dyPlanOrders = AppServiceContext.ViewService.Load(ctx, planOrderIds.ToArray(), planOrderMetadata.BusinessInfo.GetDynamicObjectType())
                .OfType<DynamicObject>().ToList();

            // 按计划订单内码生成虚拟计划订单
            var dicVirtualOrders = new Dictionary<long, DynamicObject>();
            var planOrderService = AppServiceContext.GetMFGService<IPlanOrderService>();
            foreach (var dyPlanOrder in dyPlanOrders)
            {
                long planOrderId = dyPlanOrder.GetDynamicValue<long>("Id", 0);
                // Clone so SetPlanOrder receives a copy; the loaded orders remain the ones checked
                // and saved below.
                DynamicObject cloneOrder = OrmUtils.Clone(dyPlanOrder, false, true) as DynamicObject;
                var virtualOrders = planOrderService.SetPlanOrder(ctx, new List<DynamicObject> { cloneOrder }, updatePPBomOption.isSkipExpand);
                if (!ListUtils.IsEmpty(virtualOrders))
                {
                    // Dictionary.Add throws ArgumentException if two loaded orders share an Id.
                    dicVirtualOrders.Add(planOrderId, virtualOrders.FirstOrDefault());
                }
            }
            // PlnDatas now holds the complete orders and dicVirPlDatas their virtual counterparts;
            // the three actions are built on this option.
            updatePPBomOption.PlnDatas = dyPlanOrders;
            updatePPBomOption.dicVirPlDatas = dicVirtualOrders;

            // 依次处理新增行、删除行和修改行
            var dicUpdatedRows = new Dictionary<string, List<string>>();
            BomSynsUpdatePLBomAction.AbstractUpdatePLBomAction insertAction = new BomSynsUpdatePLBomAction.SynsInsertPLBomAction(ctx, updatePPBomOption);
            // Insert, delete and update run in that order and share dicUpdatedRows as the record
            // of changed rows keyed by bill number.
            insertAction.DoAction(dicUpdatedRows, operationResult);
            BomSynsUpdatePLBomAction.AbstractUpdatePLBomAction deleteAction = new BomSynsUpdatePLBomAction.SynsDeletePLBomAction(ctx, updatePPBomOption);
            deleteAction.DoAction(dicUpdatedRows, operationResult);
            BomSynsUpdatePLBomAction.AbstractUpdatePLBomAction updateAction = new BomSynsUpdatePLBomAction.SynsUpdatePLBomAction(ctx, updatePPBomOption);
            updateAction.DoAction(dicUpdatedRows, operationResult);
            if (ListUtils.IsEmpty(dicUpdatedRows))
            {
                // No recorded change means there is nothing to save and no message to add.
                return;
            }

            var ordersToSave = ValidateRepEntryDatas(dyPlanOrders);
            if (ListUtils.IsEmpty(ordersToSave))
            {
                // Every order failed the duplicate path check, so nothing is saved and no failure
                // message is added for them.
                return;
            }
            ResetSeqValue(ctx, ordersToSave);
            // Unlike the progress-reporting method, this path raises use rates just under 100 to
            // 100 before saving; see ResetUseRate.
            ResetUseRate(ordersToSave);
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("IsValidateDate", false);
            IOperationResult saveResult = AppServiceContext.SaveService.Save(ctx, planOrderMetadata.BusinessInfo, ordersToSave.ToArray(), option, "Save");

            // 只汇报保存成功的计划订单
            var savedRows = new Dictionary<string, List<string>>();
            if (!ListUtils.IsEmpty(saveResult.SuccessDataEnity))
            {
                List<string> savedBillNos = saveResult.SuccessDataEnity.Select(s => s.GetDynamicValue<string>("BillNo", null)).ToList();
                // Only change entries whose key matches a saved bill number become success
                // messages.
                foreach (var updatedRow in dicUpdatedRows.Where(w => savedBillNos.Contains(w.Key)).ToList())
                {
                    savedRows.Add(updatedRow.Key, updatedRow.Value);
                }
            }

            // 保存失败的计划订单
            foreach (var error in saveResult.ValidationErrors)
            {
                // Orders are matched by Id read as a string against BillPKID; a validation error
                // whose id matches no loaded order is skipped.
                var failedOrders = dyPlanOrders.Where(w => w.GetDynamicValue<string>("Id", null) == error.BillPKID).ToList();
                if (ListUtils.IsEmpty(failedOrders))
                {
                    continue;
                }
                OperateResult failResult = new OperateResult();
                failResult.Name = ResManager.LoadKDString("计划订单", "015094000003127");
                failResult.Message = string.Format(ResManager.LoadKDString("单据编号为{0}的计划订单,{1}", "0151515153517030036845"),
                    failedOrders.FirstOrDefault().GetDynamicValue<string>("BillNo", null), error.Message);
                failResult.SuccessStatus = false;
                failResult.MessageType = MessageType.Normal;
                operationResult.OperateResult.Add(failResult);
            }
            SetOperationResult(operationResult, savedRows);
            // The log uses every recorded change, not only the changes of saved orders.
            WriteLog(ctx, dicUpdatedRows);
        }

        /// <summary>
        /// 查询计划订单集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bomIds"></param>
        /// <param name="userOrgIds"></param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> QueryPlnBillListData(Context ctx, List<long> bomIds, List<long> userOrgIds)
        {
            // Builds one SELECT over planning orders with their release and demand data; the
            // column aliases become the property names of the returned rows.
            StringBuilder sbSql = new StringBuilder();
            List<SqlParam> sqlParams = new List<SqlParam>();
            sbSql.AppendLine(" SELECT ");
            // SEQ numbers rows by bill number in descending order; GetPlnBillListData renumbers
            // them after permission filtering.
            sbSql.AppendLine(" ROW_NUMBER() OVER(ORDER BY PO.FBILLNO DESC) AS SEQ, ");
            sbSql.AppendLine(" PO.FSUPPLYORGID AS SUPPLYORGID_ID, ");
            sbSql.AppendLine(" PO.FBILLNO AS BILLNO, ");
            sbSql.AppendLine(" BTL.FNAME AS BILLTYPE, ");
            sbSql.AppendLine(" PO.FDOCUMENTSTATUS AS DOCUMENTSTATUS, ");
            sbSql.AppendLine(" PO.FMATERIALID AS MATERIALID_ID, ");
            sbSql.AppendLine(" PO.FUNITID AS UNITID_ID, ");
            sbSql.AppendLine(" PO.FFIRMQTY AS QTY, ");
            sbSql.AppendLine(" PO.FFIRMSTARTDATE AS FIRMSTARTDATE, ");
            sbSql.AppendLine(" PO.FFIRMFINISHDATE AS FIRMFINISHDATE,");
            // 计划订单需要取内码因为后续查询和生产订单相关的权限规则需要
            sbSql.AppendLine(" PO.FID AS PLNORDERID, ");
            sbSql.AppendLine(" POA.FRELEASEBILLTYPE AS BILLTYPEID, ");
            sbSql.AppendLine(" PO.FDEMANDORGID AS DEMANDORGID_ID, ");
            sbSql.AppendLine(" POB.FDEMANDTYPE AS DEMANDTYPE, ");
            sbSql.AppendLine(" POB.FSALEORDERNO AS SALEORDERNO, ");
            sbSql.AppendLine(" POB.FSALEORDERENTRYSEQ AS SALEORDERENTRYSEQ ");
            sbSql.AppendLine(" FROM T_PLN_PLANORDER PO ");
            // 供应组织
            sbSql.AppendFormat(" INNER JOIN {0} PO0 ON PO0.FID=PO.FSUPPLYORGID ", StringUtils.GetSqlWithCardinality(userOrgIds.Distinct().Count(), "@FSUPPLYORGID", 1, true)).AppendLine();
            // The release status, release type and firm quantity conditions appended next become
            // part of this join's ON clause, so they act as row filters of the inner join.
            sqlParams.Add(new SqlParam("@FSUPPLYORGID", KDDbType.udt_inttable, userOrgIds.Distinct().ToArray()));
            // 下达状态、下达类型和确认数量的过滤条件
            sbSql.AppendLine(" AND PO.FRELEASESTATUS IN('0','1','2') AND PO.FRELEASETYPE IN('1','2','4','5') AND PO.FFIRMQTY>0 ");
            // 下达信息
            sbSql.AppendLine(" INNER JOIN T_PLN_PLANORDER_A POA ON PO.FID=POA.FID ");
            // 需求信息
            sbSql.AppendLine(" INNER JOIN T_PLN_PLANORDER_B POB ON PO.FID=POB.FID ");
            // 下达单据类型
            sbSql.AppendLine(" LEFT JOIN T_BAS_BILLTYPE BT ON POA.FRELEASEBILLTYPE=BT.FBILLTYPEID ");
            // The bill type name is taken in the user's locale through LCID, an integer written
            // into the SQL text; an order whose release bill type has no name row for that locale
            // is left out by the inner join.
            sbSql.AppendFormat(" INNER JOIN T_BAS_BILLTYPE_L BTL ON BT.FBILLTYPEID=BTL.FBILLTYPEID AND BTL.FLOCALEID={0}", ctx.UserLocale.LCID);
            // 物料清单
            sbSql.AppendLine(" INNER JOIN T_ENG_BOM EB ON PO.FBOMID=EB.FID ");
            // 物料清单IDs
            sbSql.AppendFormat(" INNER JOIN {0} EB0 ON EB0.FID=EB.FID ", StringUtils.GetSqlWithCardinality(bomIds.Distinct().Count(), "@FBOMID", 1, true)).AppendLine();
            // Same int table pattern as for the supply organisations: only orders whose BOM id is
            // among the distinct bomIds are returned.
            sqlParams.Add(new SqlParam("@FBOMID", KDDbType.udt_inttable, bomIds.Distinct().ToArray()));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), sqlParams.ToArray());
        }

        /// <summary>
        /// 根据当前用户查询BOM相关的权限过滤对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DataRuleFilterObject GetBomFilterByPermisson(Context ctx)
        {
            var formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, FormIdConst.PLN_PLANORDER, true);
            // The rule set is requested for the production order form but paired with the planning
            // order's business info, and the returned filter string is then run as a planning
            // order query.
            var filterParam = new DataRuleFilterParamenter(FormIdConst.PRD_MO);
            // 这个PermissionItemId用ENG_BOM参考的PRD_PPBOM内码,当有权限点维护后需要相关替换这个PermissionItemId的值
            filterParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            filterParam.BusinessInfo = formMetadata.BusinessInfo;
            // The permission service builds the filter for the current user from ctx; the caller
            // treats a null or empty object as no restriction.
            DataRuleFilterObject dataRuleFilterObject = AppServiceContext.GetService<IPermissionService>()
                .LoadDataRuleFilter(ctx, filterParam);
            return dataRuleFilterObject;
        }

        /// <summary>
        /// 获取开发类型为零售业,流程应用扩展的字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private Dictionary<string, List<Field>> GetCustomField(Context ctx)
        {
            // The result maps the innermost extension form id to the extra FEntity fields of that
            // form; an empty map means there is nothing to exclude.
            Dictionary<string, List<Field>> dicExceptFields = new Dictionary<string, List<Field>>();
            // 将流程应用和零售业开发类型相关的字段放在前端需要过滤的字段
            // 查询流程应用和零售业相关的对象内码
            string sqlExpand = "SELECT T.FID,T.FBASEOBJECTID FROM T_META_OBJECTTYPE T WHERE T.FINHERITPATH LIKE '%PLN_PLANORDER%' AND T.FDEVTYPE=2 ";
            // Reads metadata object types whose inherit path mentions PLN_PLANORDER and whose
            // FDEVTYPE is 2; the extension chain is followed within this set.
            DynamicObjectCollection dySChemas = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlExpand);
            if (ListUtils.IsEmpty(dySChemas))
            {
                return dicExceptFields;
            }
            string originselectFid = FormIdConst.PLN_PLANORDER;
            // Groups rows by the object they extend, so each base id leads to the objects built on
            // it.
            var dyExpandGroups = dySChemas.GroupBy(g => g.GetDynamicValue<string>("FBASEOBJECTID", null)).ToDictionary(d => d.Key, d => d);
            // 流程应用和零售业开发类型的内码
            string expandSelectFid = ExpandSelectFid(originselectFid, dyExpandGroups);
            // ExpandSelectFid follows the chain starting from PLN_PLANORDER; an empty id ends with
            // no fields to exclude.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(expandSelectFid))
            {
                return dicExceptFields;
            }
            // 基础元数据(产品分录不包含流程应用零售业字段)
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, FormIdConst.PLN_PLANORDER, false);
            // Metadata is loaded with false here; its FEntity fields form the baseline that
            // extension fields are compared with by Key.
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FEntity");
            var baseFields = entryEntity.Fields;

            FormMetadata expandformMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, expandSelectFid, false);
            var expandFields = ((EntryEntity)expandformMetadata.BusinessInfo.GetEntryEntity("FEntity")).Fields;
            List<Field> expandRealFields = new List<Field>();
            // A field counts as added by the extension only when no baseline field shares its Key
            // and it is not a BasePropertyField; for example, an extension FEntity holding the
            // base fields plus one custom text field yields just that field.
            foreach (Field field in expandFields)
            {
                var containsField = baseFields.ToList().Where(w => w.Key == field.Key).Count();
                if (containsField <= 0 && !(field is BasePropertyField))
                {
                    expandRealFields.Add(field);
                }
            }
            // The map holds a single entry, keyed by the innermost form id found.
            dicExceptFields.Add(expandSelectFid, expandRealFields);
            return dicExceptFields;
        }

        /// <summary>
        /// 获取流程应用和零售业的堆叠内码,应为有几层的关系
        /// </summary>
        /// <param name="baseObjectId"></param>
        /// <param name="dyExpandGroups"></param>
        /// <returns></returns>
        private string ExpandSelectFid(string baseObjectId, Dictionary<string, IGrouping<string, DynamicObject>> dyExpandGroups)
        {
            IGrouping<string, DynamicObject> group;
            // Walks the extension chain by recursion: each step looks for objects whose base is
            // the current id and moves to the FID of the first one. If X extends PLN_PLANORDER and
            // Y extends X, the calls go PLN_PLANORDER, X, Y and return Y, because nothing extends
            // Y. With no extension of the starting id, that id itself comes back.
            if (!dyExpandGroups.TryGetValue(baseObjectId, out group))
            {
                return baseObjectId;
            }
            // When several objects extend the same id, only the first row of the group is
            // followed.
            baseObjectId = group.First().GetDynamicValue<string>("FID", null);
            return ExpandSelectFid(baseObjectId, dyExpandGroups);
        }

        /// <summary>
        /// 后续保存前重新定义分录序号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="plDatas"></param>
        private void ResetSeqValue(Context ctx, List<DynamicObject> plDatas)
        {
            // Each order's planning BOM entries are renumbered from 1 in their current SEQ order,
            // e.g. SEQ 2, 5, 9 become 1, 2, 3.
            foreach (var plData in plDatas)
            {
                var plBomEntrys = plData.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY", null);
                int intSeq = 1;
                var sortEntrys = plBomEntrys.OrderBy(o => o["SEQ"]).ToList();
                foreach (var dyEntry in sortEntrys)
                {
                    dyEntry.SetDynamicObjectItemValue("SEQ", intSeq);
                    intSeq++;
                }
                // The order is converted to the PlanOrderBillView wrapper to reach its typed entry
                // list, whose data entities go to SetReplaceGroupValue after the SEQ values are
                // final.
                var planBillEntry = (PlanOrderBillView)plData;
                MFGBomHelperUtil.SetReplaceGroupValue(ctx, planBillEntry.PLBOMENTRYList.Select(s => s.DataEntity));
            }
        }

        /// <summary>
        /// 校验处理好后的计划BOM单据体,按路径分录分组,不存在重复分组的计划订单才需要保存
        /// </summary>
        /// <param name="plDatas"></param>
        /// <returns></returns>
        private List<DynamicObject> ValidateRepEntryDatas(List<DynamicObject> plDatas)
        {
            // An order passes when no two of its counted entries share a PATHENTRYID; entries with
            // a blank path or a numerator of zero or less are left out of the count. Entries on
            // paths P1, P1 and P2, each with numerator 1, drop the order, while the same entries
            // with the second P1 at numerator 0 keep it.
            List<DynamicObject> needSavedEntrys = new List<DynamicObject>();
            foreach (var plData in plDatas)
            {
                var plBomEntrys = plData.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY", null);
                // 分组的时候排除路径分录为空或分子不大于零的分录
                var dicRepBomEntrys = plBomEntrys.Where(g => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(g.GetDynamicValue<string>("PATHENTRYID", null)) &&
                                                             g.GetDynamicValue<decimal>("Numerator", 0) > 0).GroupBy(g => g.GetDynamicValue<string>("PATHENTRYID", null)).ToDictionary(d => d.Key, d => d);
                bool hadDupReplace = false;
                // 验证是否存在相同路径分录的分组
                foreach (KeyValuePair<string, IGrouping<string, DynamicObject>> repGroup in dicRepBomEntrys)
                {
                    // One group with more than one entry is enough to skip the order, so the loop
                    // stops there.
                    if (repGroup.Value.Count() > 1)
                    {
                        hadDupReplace = true;
                        break;
                    }
                }
                if (!hadDupReplace)
                {
                    needSavedEntrys.Add(plData);
                }
            }
            return needSavedEntrys;
        }

        /// <summary>
        /// 设置操作结果集
        /// </summary>
        /// <param name="result"></param>
        /// <param name="dicSuccDatas"></param>
        private void SetOperationResult(IOperationResult result, Dictionary<string, List<string>> dicSuccDatas)
        {
            // One success message is added for each distinct row label under each bill number; a
            // label repeated in one list gives a single message.
            foreach (KeyValuePair<string, List<string>> entryData in dicSuccDatas)
            {
                foreach (string strRow in entryData.Value.Distinct())
                {
                    OperateResult successResult = new OperateResult();
                    successResult.Name = ResManager.LoadKDString("计划订单", "015094000003127");
                    successResult.Message = string.Format(ResManager.LoadKDString("单据编号为{0}的计划订单对应的计划BOM分录{1}更新成功", "0151515153517030036847"), entryData.Key, strRow);
                    successResult.SuccessStatus = true;
                    successResult.MessageType = MessageType.Normal;
                    result.OperateResult.Add(successResult);
                }
            }
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dicSuccDatas"></param>
        private void WriteLog(Context ctx, Dictionary<string, List<string>> dicSuccDatas)
        {
            // Log entries mirror the success messages and are written for every entry in the map
            // given; they are sent in one batch, and no call is made when the map produced none.
            ILogService logService = Kingdee.BOS.Contracts.ServiceFactory.GetLogService(ctx);
            List<LogObject> logObject = new List<LogObject>();
            foreach (KeyValuePair<string, List<string>> entryData in dicSuccDatas)
            {
                foreach (string strRow in entryData.Value.Distinct())
                {
                    logObject.Add(new LogObject()
                    {
                        Description = string.Format(ResManager.LoadKDString("单据编号为{0}的计划订单对应的计划BOM分录{1}更新成功！", "0151515153517030036848"), entryData.Key, strRow),
                        Environment = OperatingEnvironment.PlatForm,
                        OperateName = ResManager.LoadKDString("BOM更新计划BOM", "0151515153517030036849"),
                        ObjectTypeId = "PLN_PLANORDER",
                        SubSystemId = ""
                    });
                }
            }

            if (logObject.Count > 0)
            {
                logService.BatchWriteLog(ctx, logObject);
            }
        }

        /// <summary>
        /// 替代组唯一,用量类型为原料,已BOM的分录中的用量只有99%,则更新计划BOM时手工表的用量自动调整为100%.
        /// </summary>
        /// <param name="plDatas"></param>
        private void ResetUseRate(List<DynamicObject> plDatas)
        {
            // Only entries with MaterialType "1" whose ReplaceGroup holds no other entry are
            // adjusted, and only when UseRate lies strictly between 99 and 100; e.g. 99.5 becomes
            // 100, while 99, or any rate in a shared group, stays as is.
            foreach (var plData in plDatas)
            {
                var plBomEntrys = plData.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY", null);
                // Entries are counted per ReplaceGroup once per order; an entry without a group
                // value reads as 0 and shares that group with the others like it.
                var dicRepBomEntrys = plBomEntrys.GroupBy(g => g.GetDynamicValue<int>("ReplaceGroup", 0)).ToDictionary(d => d.Key, d => d);
                foreach (var plBomEntry in plBomEntrys)
                {
                    var materialType = plBomEntry.GetDynamicValue<string>("MaterialType", null);

                    // 仅处理物料类型为"1"的分录
                    if (materialType == "1")
                    {
                        int repGroup = plBomEntry.GetDynamicValue<int>("ReplaceGroup", 0);
                        IGrouping<int, DynamicObject> repBomEntrys;
                        if (dicRepBomEntrys.TryGetValue(repGroup, out repBomEntrys) && repBomEntrys.Count() == 1)
                        {
                            decimal useRate = plBomEntry.GetDynamicValue<decimal>("UseRate", 0);
                            if (useRate < 100 && useRate > (decimal)99.00)
                            {
                                plBomEntry.SetDynamicObjectItemValue("UseRate", 100);
                            }
                        }
                    }
                }
            }
        }
    }
}
