/*
 * Merges selected plan orders in two phases that share state through the option and the fields
 * OperationResult, ActionItems and ActionDicItems. MergeAction loads the chosen orders, checks
 * their status and groups them by a nine-field merge key. It can stop with a confirmation prompt,
 * and it places the result and the items to merge into the option. ExecuteMerge must then receive
 * an option filled by MergeAction; it restores those items, takes network control and pushes each
 * group in batches through a plan-order-to-plan-order convert rule. It saves all targets in one
 * call, then releases reserve links on the source orders, marks their release status, deletes
 * their workflow and collects the new order IDs into FuncResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.Core;
using IxbeNo.MFG.PLN.App.Core.PlanOrder;
using IxbeNo.MFG.PLN.App.Core.PlanOrder.Merge;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Interaction;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// Plan-order action for the merge operation; MergeAction prepares and checks, ExecuteMerge
    /// performs the work and reports progress through a task item.
    /// </summary>
    public class MergeService:AbstractPlanOrderAction,IMergeService
    {
        /// <summary>
        /// 转换规则内码
        /// </summary>
        private const string CONVERTRULE_KEY = "PlanOrderMerge";

        #region 属性
        /// <summary>
        /// 操作名称关键字
        /// </summary>
        protected override string FormOperation
        {
            get { return "MergeBill"; }
        }

        protected override string OperationName
        {
            get { return ResManager.LoadKDString("合并", "015094000003129", SubSystemType.MFG); }
        }

        /// <summary>
        /// 选中记录行集合
        /// </summary>
        public ListSelectedRowCollection SelectedRows { get; set; }
        /// <summary>
        /// 操作参数集合
        /// </summary>
        public Dictionary<long, DynamicObject> ActionDicItems { get; set; }

        /// <summary>
        /// 操作结果
        /// </summary>
        public AbstractInteractionResult InteractionResult { get { return OperationResult as AbstractInteractionResult; } }
        #endregion


        #region 方法
        /// <summary>
        /// First phase. It fails early on validation errors, on a pending confirmation prompt, or
        /// when no group holds two or more orders. On success it returns a result whose FuncResult
        /// is the option carrying the data ExecuteMerge needs.
        /// </summary>
        public IOperationResult MergeAction(Context ctx, ListSelectedRowCollection selectedRows, OperateOption option)
        {
            Option = option;
            //获取表单元数据（加载到内存）
            FormMetadata bizObject = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDER", true);
            // Selected list rows give string primary keys, which are used both to load the orders
            // and to detect rows that could not be loaded.
            List<string> primaryKeyValues = selectedRows.Select(e => e.PrimaryKeyValue).ToList();
            //获取选中的计划订单
            DynamicObject[] etnityObjects = AppServiceContext.ViewService.Load(ctx, primaryKeyValues.ToArray(), bizObject.BusinessInfo.GetDynamicObjectType());
            //取得后续操作结果
            OperationResult = new OperationResult(etnityObjects);
            // A fresh error list lets ValidationMerge and GroupMergeItems both append to it.
            OperationResult.ValidationErrors = new List<ValidationErrorInfo>();
            //验证合并计划订单
            ValidationMerge(ctx, etnityObjects);
            // 选择计划订单提示
            if (primaryKeyValues.Any(p => p == "0") && primaryKeyValues.Count > etnityObjects.Count())
            {
                // Reached when a selected key is "0" and fewer orders loaded than keys were
                // selected, so some selected rows did not come back from the load.
                OperationResult.ValidationErrors.Add(new ValidationErrorInfo(
                    "FDocumentStatus",//（FormId，验证的标志属性名）
                    "0",//编码
                    0, 0, "0",
                    ResManager.LoadKDString("只能对单据状态为创建和重新审核的计划订单合并！", "015094000003137", SubSystemType.MFG),
                    "", ErrorLevel.Warning));
            }
            // 当校验不通过时将校验结果设置为失败
            if (!OperationResult.ValidationErrors.IsEmpty())
            {
                // Any entry stops the merge, warnings included, so a single bad order blocks the
                // whole selection.
                OperationResult.IsSuccess = false;
                return OperationResult;
            }
            // Starts empty so the variable holds a value if the grouping call throws.
            var groupMergeItems = Enumerable.Empty<IGrouping<DynamicObjectGroupKey.Key, DynamicObject>>();
            try
            {
                // May throw KDInteractionException when the groups differ in department, supplier,
                // planner or buyer, asking the user to confirm.
                groupMergeItems = GroupMergeItems(etnityObjects);
            }
            catch (KDInteractionException kdex)
            {
                // The interaction context and sponsor are copied onto the result so the caller can
                // show the prompt. Once the option carries the sponsor's interaction flag, a
                // repeated call skips the prompt.
                InteractionResult.InteractionContext = kdex.InteractionContext;
                InteractionResult.Sponsor = kdex.Sponsor;
                OperationResult.IsSuccess = false;
                CommitNetworkCtrl(ctx);
                return OperationResult;
            }
            // Flattens the groups back into one sequence of orders; single-order groups were
            // already dropped with a warning.
            ActionItems = groupMergeItems.SelectMany(o => o);
            // Empty when every merge group held only one order; the warnings from grouping stay in
            // the result.
            if (ActionItems.IsEmpty())
            {
                OperationResult.IsSuccess = false;
                return OperationResult;
            }
            // These two option variables are read back by name in ExecuteMerge, so the names must
            // stay in step.
            option.SetVariableValue(nameof(OperationResult), OperationResult);
            option.SetVariableValue(nameof(ActionItems), ActionItems);
            // The caller gets the option back through FuncResult and is expected to pass it to
            // ExecuteMerge.
            OperationResult.FuncResult = option;
            return OperationResult;
        }

        /// <summary>
        /// Second phase, run with the option from MergeAction. Progress on the task item moves from
        /// 5, to 10 at the start of Excute, up by each batch's share, and ends at 99.
        /// </summary>
        public IOperationResult ExecuteMerge(Context ctx, OperateOption option, string taskId)
        {
            Option = option;
            OperationResult = new OperationResult();
            TaskProgressItem item = AppServiceContext.GetService<IxbeNo.Core.MFG.Common.ITaskProgressService>().GetTaskProgress(ctx, taskId);
            // A missing task item is replaced by a local one so progress writes below still
            // succeed.
            if (item.IsNullOrEmpty()) { item = new TaskProgressItem(); }
            item.ProgressValue = 5;
            if (option != null)
            {
                IOperationResult operaResult;
                // Restores the result from MergeAction so its warnings carry on into the final
                // result.
                if (option.TryGetVariableValue(nameof(OperationResult), out operaResult)) OperationResult = operaResult;
                IEnumerable<DynamicObject> actionItems;
                if (option.TryGetVariableValue(nameof(ActionItems), out actionItems))
                {
                    ActionItems = actionItems;
                    // Keyed by the Int64 primary key so FinalSaveData can map each link's source
                    // ID back to its source order; ToDictionary throws on a duplicate key.
                    ActionDicItems = ActionItems.ToDictionary(o => Convert.ToInt64(o.GetPrimaryKeyValue(true)));
                }
            }
            // Nothing restored means nothing to merge, and the restored result is returned
            // unchanged.
            if (ActionItems.IsEmpty()) return OperationResult;

            // If any network-control start reports failure, the controls are committed and the
            // merge stops without changing data.
            StartNetworkCtrl(ctx);
            if (NetworkCtrlResults != null)
            {
                if (NetworkCtrlResults.FirstOrDefault(e => !e.StartSuccess) != null)
                {
                    CommitNetworkCtrl(ctx);
                    OperationResult.IsSuccess = false;
                    return OperationResult;
                }
            }
            try
            {
                // Any exception replaces the whole result with one failed entry holding the
                // exception message, dropping earlier entries and warnings.
                Excute(ctx, item);
            }
            catch (Exception ex)
            {
                OperationResult = new OperationResult();
                OperationResult.OperateResult.Add(new OperateResult());
                OperationResult.OperateResult[0].Name = "MFG_PLN_JHDDHB_ExecuteMerge";
                OperationResult.OperateResult[0].SuccessStatus = false;
                OperationResult.OperateResult[0].Message = ex.Message;
                item.Result = OperationResult;
            }
            finally
            {
                // Runs on both success and failure so network control is always committed.
                CommitNetworkCtrl(ctx);
            }
            // 99 rather than 100 is what this method sets as its final progress value.
            item.ProgressValue = 99;
            item.Result = OperationResult;

            return OperationResult;
        }
        /// <summary>
        /// Groups twice: by the nine merge fields, and by those nine plus production department,
        /// purchase department, supplier, planner and buyer. If the counts differ, some merge group
        /// holds orders that differ in the extra fields. For example, two orders equal in the nine
        /// fields but with different buyers give one group against two, which triggers the prompt.
        /// The input must not be empty, because First throws on an empty sequence.
        /// </summary>
        private IEnumerable<IGrouping<DynamicObjectGroupKey.Key, DynamicObject>> GroupMergeItems(IEnumerable<DynamicObject> mergeItems)
        {
            // The type of the first order builds both keys, so every order must share that dynamic
            // object type.
            DynamicObjectType dt = mergeItems.First().DynamicObjectType;
            IEnumerable<IGrouping<DynamicObjectGroupKey.Key, DynamicObject>> checkUniqueGroup =
                mergeItems.GroupBy(o => new DynamicObjectGroupKey(new string[]
                {
                    "DemandOrgId_Id",
                    "SupplyOrgId_Id",
                    "InStockOrgId_Id",
                    "ReleaseType",
                    "MaterialId_Id",
                    "BomId_Id",
                    "AuxPropId_Id",
                    "OwnerId_Id",
                    "MtoNo"
                }, dt).GetKey(o));


            IEnumerable<IGrouping<DynamicObjectGroupKey.Key, DynamicObject>> normalGroup =
                mergeItems.GroupBy(o => new DynamicObjectGroupKey(new string[]
                {
                    "DemandOrgId_Id",
                    "SupplyOrgId_Id",
                    "InStockOrgId_Id",
                    "ReleaseType",
                    "MaterialId_Id",
                    "BomId_Id",
                    "AuxPropId_Id",
                    "OwnerId_Id",
                    "MtoNo",
                    "PrdDeptId_Id",
                    "PurDeptId_Id",
                    "SupplierId_Id",
                    "PlanerId_Id",
                    "BuyerId_Id"
                }, dt).GetKey(o));

            // The assembly-qualified type name identifies this prompt; the option flag under the
            // same name records that the user already confirmed.
            string sponsor = GetType().AssemblyQualifiedName;
            if (!Option.HasInteractionFlag(sponsor) && checkUniqueGroup.Count() != normalGroup.Count())
            {
                throw new KDInteractionException(sponsor)
                {
                    InteractionContext =
                    {
                        SimpleMessage = ResManager.LoadKDString("计划订单的采购申请部门、生产部门、供应商、采购员、计划员不相同，合并后将清空字段，是否确认合并？",
                            "015094000003136", SubSystemType.MFG),
                    }
                };
            }
            List<IGrouping<DynamicObjectGroupKey.Key, DynamicObject>> result = new List<IGrouping<DynamicObjectGroupKey.Key, DynamicObject>>();
            foreach (var eachUniqueGroup in checkUniqueGroup)
            {
                // A group of one order has nothing to merge with, so it gets a warning naming its
                // Id and BillNo and is left out.
                if (!eachUniqueGroup.IsCountGreaterThan(1))
                {
                    PlanOrderBillView invalidMerge = (PlanOrderBillView)eachUniqueGroup.First();
                    OperationResult.ValidationErrors.Add(new ValidationErrorInfo("",
                        invalidMerge.Id.ToString(), 0, 0, invalidMerge.Id.ToString(),
                        ResManager.LoadKDString("未找到符合条件的计划订单！", "015094000014525",SubSystemType.MFG),invalidMerge.BillNo, ErrorLevel.Warning));
                    continue;
                }
                result.Add(eachUniqueGroup);
            }
            // Holds only groups with at least two orders, keyed by the nine merge fields.
            return result;
        }
        /// <summary>
        /// Regroups ActionItems by a pipe-joined string of the same nine fields and pushes each
        /// group in batches of up to 10000 rows. Progress gets 80 points split evenly over the
        /// groups, and each group's share is split over its batches using integer division. With 3
        /// groups, step is 26; a group of 25000 orders gives 3 batches of 8 points each.
        /// </summary>
        private void Excute(Context ctx, TaskProgressItem tpItem)
        {
            // Takes the first convert rule returned for PLN_PLANORDER to PLN_PLANORDER.
            ConvertRuleElement rule = AppServiceContext.ConvertService.GetConvertRules(ctx, "PLN_PLANORDER", "PLN_PLANORDER").FirstOrDefault();
            List<IGrouping<string, DynamicObject>> groups = ActionItems.GroupBy(g => string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}", g.GetDynamicValue<long>("DemandOrgId_Id", 0), g.GetDynamicValue<long>("SupplyOrgId_Id", 0), g.GetDynamicValue<long>("InStockOrgId_Id", 0), g.GetDynamicValue<string>("ReleaseType", null), g.GetDynamicValue<long>("MaterialId_Id", 0), g.GetDynamicValue<long>("BomId_Id", 0), g.GetDynamicValue<long>("AuxPropId_Id", 0), g.GetDynamicValue<long>("OwnerId_Id", 0), g.GetDynamicValue<string>("MtoNo", null))).ToList();
            int count = 10000;
            tpItem.ProgressValue = 10;
            string message = ResManager.LoadKDString("正在合并第【{0}/{1}】组，第【{2}/{3}】批。。。", "015094000012506", SubSystemType.MFG);

            int groupIndex = 1;
            int steps = groups.Count();
            // Keeps the division below from dividing by zero when there are no groups.
            if (steps == 0) steps = 1;
            int step = 80 / steps;
            List<DynamicObject> NextDataEntities = new List<DynamicObject>();
            foreach (IGrouping<string, DynamicObject> group in groups)
            {
                List<ListSelectedRow> rows = new List<ListSelectedRow>();
                int index = 1;
                // Ceiling of the group size over 10000; a group from GroupBy has at least one
                // order, so this is at least 1. For example, 10001 orders give 2 batches.
                int batchCount = Math.Ceiling(Convert.ToDecimal(group.Count()) / count).ConvertTo<int>(0);
                int batcheStep = step / batchCount;
                List<DynamicObject> PurOrders = group.ToList();
                List<DynamicObject> nextItems = new List<DynamicObject>();
                for (int i = 0; i < PurOrders.Count; i++)
                {
                    ListSelectedRow listRow = new ListSelectedRow(Convert.ToString(PurOrders[i].GetPrimaryKeyValue(true)), "", 0, "PLN_PLANORDER");
                    listRow.BillNo = PurOrders[i].GetDynamicValue<string>("BillNo",null);
                    // The bill type is kept on each row because MergeData uses the first row's
                    // type as the target bill type of the whole batch.
                    listRow.BillTypeID = PurOrders[i]["FBillTypeID_Id"].ToString();
                    rows.Add(listRow);
                    // A full batch of 10000 rows is pushed at once, then the row and target lists
                    // start over.
                    if (rows.Count == count)
                    {
                        tpItem.Message = string.Format(message, groupIndex, steps, index, batchCount);
                        MergeData(ctx, rule, rows, nextItems);
                        tpItem.ProgressValue += batcheStep;
                        NextDataEntities.AddRange(nextItems);
                        nextItems = new List<DynamicObject>();
                        rows = new List<ListSelectedRow>();
                        index++;
                    }
                }
                if (!rows.IsEmpty())
                {
                    // The leftover rows form the last batch, so the message shows it as batchCount
                    // of batchCount.
                    tpItem.Message = string.Format(message, groupIndex, steps, batchCount, batchCount);
                    MergeData(ctx, rule, rows, nextItems);
                    NextDataEntities.AddRange(nextItems);
                    tpItem.ProgressValue += batcheStep;
                    nextItems = new List<DynamicObject>();
                    rows = new List<ListSelectedRow>();
                }
                groupIndex++;
            }
            // Targets from all groups and batches are saved together in a single save call after
            // every push has finished.
            if (!NextDataEntities.IsEmpty())
            {
                FinalSaveData(ctx, NextDataEntities);
            }
        }
        /// <summary>
        /// Left empty; the merge work is done by the overload that takes a task progress item.
        /// </summary>
        protected override void Excute(Context ctx)
        {

        }
        /// <summary>
        /// Pushes the rows through the convert rule, with permission validation requested in the
        /// option, and adjusts each target order. It then appends the targets to nextItems, which
        /// the caller collects for the single save.
        /// </summary>
        private void MergeData(Context ctx, ConvertRuleElement convertRule, List<ListSelectedRow> selectedRows,
            List<DynamicObject> nextItems)
        {
            PushArgs pushArgs = new PushArgs(convertRule, selectedRows.ToArray());
            OperateOption op = OperateOption.Create();
            op.SetVariableValue("ValidatePermission", true);
            // The whole batch takes the bill type of its first row.
            pushArgs.TargetBillTypeId = selectedRows.FirstOrDefault().BillTypeID;
            ConvertOperationResult result = AppServiceContext.ConvertService.Push(ctx, pushArgs, op, true);
            foreach (ExtendedDataEntity exDy in result.TargetDataEntities)
            {
                PlanOrderBillView targetView = (PlanOrderBillView)exDy.DataEntity;
                // Base yield quantity is base firm quantity times yield rate percent, e.g. 200 ×
                // 95 / 100 = 190.
                PlanOrderBillView.PLSubHead plSubheadView = targetView.PLSubHeadList.FirstOrDefault();
                // 计划订单规则计算基本生产用量
                plSubheadView.BaseYieldQty = targetView.BaseFirmQty * plSubheadView.YieldRate / 100;
                // The release bill type is filled in only when the push left it blank.
                if (plSubheadView.ReleaseBillType_Id.IsNullOrEmptyOrWhiteSpace())
                {
                    setReleaseBillType(ctx, targetView, plSubheadView);
                }

                //转储完成后，同时清空计划订单的后续单据转储条目(转储后再清空，复制带条目的情形)
                targetView.PLBOMENTRYList.Clear();

            }

            // The targets already have their BOM entry lists cleared at this point.
            nextItems.AddRange(result.TargetDataEntities.Select(s => s.DataEntity));
        }
        /// <summary>
        /// Saves the merged orders and, only if at least one saved, maps their link rows back to
        /// the source orders. It adds a success entry per link, releases the sources' reserve links
        /// once per source, and marks the sources released.
        /// </summary>
        private void FinalSaveData(Context ctx, IEnumerable<DynamicObject> saveDatas)
        {
            IOperationResult save = SaveData(ctx, saveDatas);

            //后续操作：如果保存计划订单成功，则需要更新来源ID
            HashSet<long> sourceBillPkIds = new HashSet<long>();
            HashSet<object> newPkIds = new HashSet<object>();

            // When nothing saved, the save result with its errors is merged in and the source
            // orders are left untouched.
            if (save.SuccessDataEnity.IsEmpty())
            {
                OperationResult.MergeResult(save);
                return;
            }
            List<DynamicObject> lstClearReserved = new List<DynamicObject>();
            foreach (DynamicObject obj in save.SuccessDataEnity)
            {
                PlanOrderBillView planOrder = (PlanOrderBillView)obj;
                // Each link row points at one source order, so a target made from three sources
                // adds three result entries, all with the new bill number in the message.
                foreach (PlanOrderBillView.FBillHead_Link links in planOrder.FBillHead_LinkList)
                {
                    string msg = string.Format(ResManager.LoadKDString("合并生成计划订单：{0}", "015094000014526", SubSystemType.MFG), planOrder.BillNo);
                    string billNo = string.Empty;
                    long sourceBillPkId = Convert.ToInt64(links.SBillId);
                    DynamicObject actionItem;
                    if (ActionDicItems.TryGetValue(sourceBillPkId, out actionItem))
                    {
                        billNo = actionItem.GetDynamicValue<string>("BillNo", null);
                        // The set keeps each source order to one reserve release and one status
                        // update, even if several links name it.
                        if (!sourceBillPkIds.Contains(sourceBillPkId))
                        {
                            lstClearReserved.Add(actionItem);
                            sourceBillPkIds.Add(sourceBillPkId);
                        }
                    }
                    OperationResult.OperateResult.Add(new OperateResult()
                    {
                        Message = msg,
                        SuccessStatus = true,
                        Name = billNo,
                        PKValue = links.SBillId
                    });
                    // A set, so the new order's Id is stored once however many links it has.
                    newPkIds.Add(planOrder.Id);
                }
            }
            if (!lstClearReserved.IsEmpty())
            {
                ClearReserveLink(ctx, lstClearReserved);
            }
            // IDs already held in FuncResult as a HashSet<object> are added to the new set. The
            // OperateOption placed there by MergeAction is not such a set, and the cast gives null
            // for it.
            var funcResult = OperationResult.FuncResult as HashSet<object>;
            if (!funcResult.IsEmpty())
            {
                funcResult.ToList().ForEach(i => newPkIds.Add(i));
            }
            OperationResult.FuncResult = newPkIds;
            // The distinct source IDs collected above go to the status update and workflow
            // removal.
            SourceAction(ctx, sourceBillPkIds);
        }
        //计划订单规划依据清空预留关系
        private void ClearReserveLink(Context ctx, IEnumerable<DynamicObject> actionItems)
        {
            // Builds one release row per BOM entry (FEntity) and per co-product entry
            // (FEntityCoby) of each source order, then releases their reserve links in one service
            // call.
            ReserveArgs<ReleaseRowInfo> unLinkArgs = new ReserveArgs<ReleaseRowInfo>();
            List<ReleaseRowInfo> selectRow = new List<ReleaseRowInfo>();
            foreach (DynamicObject dy in actionItems)
            {
                PlanOrderBillView plan = (PlanOrderBillView)dy;
                foreach (PlanOrderBillView.PLBOMENTRY childrenBomEntry in plan.PLBOMENTRYList)
                {
                    ReleaseRowInfo rowInfo = new ReleaseRowInfo("PLN_PLANORDER", plan.Id.ToString(), childrenBomEntry.Id.ToString(),"FEntity");
                    selectRow.Add(rowInfo);
                }
                foreach (PlanOrderBillView.PLCOBYENTRY cobyEntry in plan.PLCOBYENTRYList)
                {
                    ReleaseRowInfo rowInfo = new ReleaseRowInfo("PLN_PLANORDER", plan.Id.ToString(), cobyEntry.Id.ToString(), "FEntityCoby");
                    selectRow.Add(rowInfo);
                }
            }
            unLinkArgs.SelectRows = selectRow;
            IReserveLinkService service = AppServiceContext.GetMFGService<IReserveLinkService>();
            service.ReleaseReserveLink(ctx, unLinkArgs, OperateOption.Create());
        }

        /// <summary>
        /// Runs a single status check on the header, even for orders that would otherwise skip it;
        /// MergeAction then reads OperationResult.ValidationErrors.
        /// </summary>
        private void ValidationMerge(Context ctx, DynamicObject[] planOrderItems)
        {
            Validators = new List<AbstractValidator>();
            Validators.Add(new StatusValidator
            {
                AlwaysValidate = true,
                EntityKey = "FBillHead"
            });
            Validation(ctx, planOrderItems, "Merge");
        }

        /// <summary>
        /// 根据货主和行不一致的原则创建副产品单据体行
        /// </summary>
        /// <param name="ctx">当前上下文UserSession</param>
        /// <param name="planOrderItems">计划订单列表</param>
        /// <param name="convertResult">转储结果</param>
        private void CreateLFProduct(Context ctx, DynamicObject[] planOrderItems, ConvertOperationResult convertResult)
        {
            // Folds co-product entries from every given order into the first target order. An
            // entry matching on copy type, material and auxiliary property adds its base
            // quantities to the match; e.g. base firm 5 plus 3 gives 8. Other entries are moved
            // over as new rows. All target entries then get their unit quantities recomputed from
            // the base quantities.
            IEnumerable<DynamicObject> newTargetData = convertResult.TargetDataEntities.Select(e => e.DataEntity);
            PlanOrderBillView newTarget = (PlanOrderBillView)newTargetData.FirstOrDefault();
            foreach (DynamicObject planOrder in planOrderItems)
            {
                PlanOrderBillView currentView = (PlanOrderBillView)planOrder;
                // 将其它合并的计划订单行加载到新的条目
                DynamicObjectViewCollection<PlanOrderBillView.PLCOBYENTRY> plCobyEntryView = currentView.PLCOBYENTRYList;
                foreach (PlanOrderBillView.PLCOBYENTRY plCobyItem in plCobyEntryView)
                {
                    PlanOrderBillView.PLCOBYENTRY newPLCoby = newTarget.PLCOBYENTRYList
                        .Where(e =>
                            {
                                if (!e.CopyType.Equals(plCobyItem.CopyType)
                                    || e.MaterialId_Id != plCobyItem.MaterialId_Id
                                    || e.AuxPropId_Id != plCobyItem.AuxPropId_Id)
                                    return false;

                                return true;
                            }).FirstOrDefault();
                    if (newPLCoby == null)
                    {
                        // Id 0 together with the dirty flag makes the moved row count as a new row
                        // of the target.
                        plCobyItem.Id = 0;
                        newTarget.PLCOBYENTRYList.Add(plCobyItem);
                        plCobyItem.DataEntity.DataEntityState.SetDirty(true);
                    }
                    else
                    {
                        newPLCoby.BaseFirmQty += plCobyItem.BaseFirmQty;
                        newPLCoby.BaseOrderQty += plCobyItem.BaseOrderQty;
                        newPLCoby.BaseDemandQty += plCobyItem.BaseDemandQty;
                    }
                }
            }
            foreach (PlanOrderBillView.PLCOBYENTRY plCobyItem in newTarget.PLCOBYENTRYList)
            {
                // 根据最新的基本用量，计算其他单位下的用量和标准重量
                // 1.计算单位换算
                GetUnitConvertRateArgs GetUnitConvertRateArgs = new GetUnitConvertRateArgs();
                // 来源单位
                GetUnitConvertRateArgs.SourceUnitId = plCobyItem.BaseUnitID_Id;

                // 目标单位
                GetUnitConvertRateArgs.DestUnitId = plCobyItem.UnitID_Id;
                GetUnitConvertRateArgs.MaterialId = plCobyItem.MaterialId_Id;
                GetUnitConvertRateArgs.MasterId = plCobyItem.MaterialId.MsterID;
                // Converts from each entry's base unit to its own unit, for that entry's material.
                UnitConvert convertRate = AppServiceContext.BDService.GetUnitConvertRate(ctx, GetUnitConvertRateArgs);

                plCobyItem.FirmQty = convertRate.ConvertQty(plCobyItem.BaseFirmQty, "");
                plCobyItem.OrderQty = convertRate.ConvertQty(plCobyItem.BaseOrderQty, "");
                plCobyItem.DemandQty = convertRate.ConvertQty(plCobyItem.BaseDemandQty, "");
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="saveDatas">保存的数据</param>
        private IOperationResult SaveData(Context ctx, IEnumerable<DynamicObject> saveDatas)
        {
            // An empty input returns an empty result without loading metadata.
            if (saveDatas.IsEmpty())
            {
                return new OperationResult();
            }
            FormMetadata meta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDER", true);
            foreach (var each in saveDatas)
            {
                // The source's bill number is blanked on every order before saving, and DataSource
                // is set to "4".
                each["BillNo"] = string.Empty;
                each["DataSource"] = "4";
            }
            //只保存计划订单
            return AppServiceContext.SaveService.Save(ctx, meta.BusinessInfo, saveDatas.ToArray(), null, "Save");
        }

        //重置计划订单BOM明细用量
        private void ResetPPBomFields(Context ctx, IEnumerable<DynamicObject> planOrderItems)
        {
            // Recomputes, for each order's BOM entries, the numerator and denominator pairs from
            // standard quantity over the order quantity, then the needed and must quantities.
            // Entries with DosageType "1" use 1 as the order quantity.
            CommonService commonOption = new CommonService();
            foreach (DynamicObject item in planOrderItems)
            {
                PlanOrderBillView targetView = (PlanOrderBillView)item;
                decimal firmQty = targetView.BaseFirmQty;
                decimal OrderQty = targetView.FirmQty;
                foreach (PlanOrderBillView.PLBOMENTRY bomEntry in targetView.PLBOMENTRYList)
                {
                    GetUnitConvertRateArgs GetUnitConvertRateArgs = new GetUnitConvertRateArgs();
                    GetUnitConvertRateArgs.MaterialId = bomEntry.MaterialIdChild_Id;
                    GetUnitConvertRateArgs.MasterId = bomEntry.MaterialIdChild.MsterID;
                    GetUnitConvertRateArgs.SourceUnitId = bomEntry.BaseUnitId_Id;
                    GetUnitConvertRateArgs.DestUnitId = bomEntry.UnitIDChild_Id;
                    UnitConvert convertRate = AppServiceContext.BDService.GetUnitConvertRate(ctx, GetUnitConvertRateArgs);
                    if (bomEntry.DosageType.Equals("1"))
                    {
                        firmQty = 1;
                        OrderQty = 1;
                    }
                    long numerator = 0, denominator = 0;
                    commonOption.GetDecimalGcb(bomEntry.BaseStdQty, firmQty, out numerator, out denominator);
                    bomEntry.BaseNumerator = numerator;
                    bomEntry.BASEDENOMINATOR = denominator;
                    bomEntry.STDQty = convertRate.ConvertQty(bomEntry.BaseStdQty, "");
                    commonOption.GetDecimalGcb(bomEntry.STDQty, OrderQty, out numerator, out denominator);
                    bomEntry.Numerator = numerator;
                    bomEntry.Denominator = denominator;
                    // For MaterialType "2" all four quantities are zeroed; other types are
                    // computed from the loss formula.
                    if (bomEntry.MaterialType.Equals("2"))
                    {
                        bomEntry.BaseNeedQty = 0;
                        bomEntry.NeedQty = 0;
                        bomEntry.BaseMustQty = 0;
                        bomEntry.MustQty = 0;
                    }
                    else
                    {
                        decimal scrapRateCalc = 0;
                        // The loss formula is read per supply organisation from MFG_EngParameter,
                        // with 1 as default.
                        Enu_SysParaLossFormula lossFormula = (Enu_SysParaLossFormula)commonOption.GetSystemProfile<int>(ctx, targetView.SupplyOrgId_Id, "MFG_EngParameter", "LossFormula", 1);
                        if (lossFormula == Enu_SysParaLossFormula.OLDSCRAPRATE)
                        {
                            // 报损率计算用量 (基本用量/基本分子)* (1+废品率)
                            scrapRateCalc = bomEntry.BaseNumerator / bomEntry.BASEDENOMINATOR * (1 + bomEntry.ScrapRate / 100);
                        }
                        else
                        {
                            // With ratio 2/1 and scrap 5%, the old formula gives 2 × 1.05 = 2.1,
                            // and this one gives 2 / 0.95 ≈ 2.105.
                            scrapRateCalc = bomEntry.BaseNumerator / bomEntry.BASEDENOMINATOR / (1 - (bomEntry.ScrapRate / 100));
                        }
                        // For example, firmQty 10, use rate 100, scrap-rate result 2.1 and fixed
                        // scrap 0 give a base need of 10 × 1 × 2.1 = 21.
                        bomEntry.BaseNeedQty = bomEntry.DosageType.Equals("1") ? (bomEntry.UseRate / 100 * scrapRateCalc) + (bomEntry.BaseFixScrapQTY) : (firmQty * bomEntry.UseRate / 100 * scrapRateCalc) + bomEntry.BaseFixScrapQTY;
                        bomEntry.NeedQty = convertRate.ConvertQty(bomEntry.BaseNeedQty, "");
                        // The must quantity follows the need quantity only when IsGetScrap is set;
                        // otherwise it is the base standard quantity.
                        bomEntry.BaseMustQty = bomEntry.IsGetScrap ? bomEntry.BaseNeedQty : bomEntry.BaseStdQty;
                        bomEntry.MustQty = convertRate.ConvertQty(bomEntry.BaseMustQty, "");
                    }
                }
            }

        }

        /// <summary>
        /// Sets FRELEASESTATUS to '6' on every given source order in one MERGE over an Int64 array
        /// parameter, then deletes those orders' workflow data. An empty input does nothing.
        /// </summary>
        private void SourceAction(Context ctx, IEnumerable<long> pkIds)
        {
            if (pkIds.IsEmpty()) return;
            long[] pkIdAry = pkIds.Distinct().ToArray();
            // Builds the table expression that expands the @FID array parameter into FID rows.
            string sql = pkIdAry.Length.GetSqlWithCardinality("@FID");
            List<SqlParam> parameters = new List<SqlParam>
            {
                new SqlParam("@FID",KDDbType.Int64Array,pkIdAry)
            };
            string updataSql = $@"
MERGE INTO T_PLN_PLANORDER U1 USING ( 
    SELECT FID FROM {sql} TT 
) U2 ON U2.FID=U1.FID 
WHEN MATCHED THEN UPDATE SET 
    FRELEASESTATUS='6' 
";
            AppServiceContext.DbUtils.Execute(ctx, updataSql, parameters);

            MFGDataManagerUtil.DeleteBillWorkFlow(ctx, "PLN_PLANORDER", pkIdAry.Select(p => (object)p).ToList());
        }

        /// <summary>
        /// 设置放行单类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="targetView"></param>
        private void setReleaseBillType(Context ctx, PlanOrderBillView targetView, PlanOrderBillView.PLSubHead plSubheadView)
        {
            // Fills the sub-head's release bill type from the material's first production or
            // subcontract record, chosen by release type. Purchase uses the default requisition
            // bill type, and any other case leaves it empty.
            string releaseType = targetView.ReleaseType;
            Enu_ReleaseType enUmRelease;
            // If parsing fails, enUmRelease keeps its default enum value and the switch uses that.
            Enum.TryParse(releaseType, out enUmRelease);
            // With no material there is nothing to look up, so the type is set to empty.
            if (targetView.MaterialId_Id == 0)
            {
                plSubheadView.ReleaseBillType_Id = string.Empty;
                return;
            }
            DynamicObject materialObj = (DynamicObject)targetView.MaterialId;
            DynamicObjectCollection produceCollection = materialObj["MaterialProduce"] as DynamicObjectCollection;
            DynamicObjectCollection subconCollection = materialObj["MaterialSubcon"] as DynamicObjectCollection;
            DynamicObject materailProduce = produceCollection.FirstOrDefault();
            DynamicObject materailSubcon = subconCollection.FirstOrDefault();
            string releaseBillType = "";
            switch (enUmRelease)
            {
                case Enu_ReleaseType.INPRODUCE:
                    //由物料生产信息自动获取
                    if (!ObjectUtils.IsNullOrEmpty(materailProduce))
                    {
                        releaseBillType = materailProduce["ProduceBillType_Id"].ToString();
                    }
                    break;
                case Enu_ReleaseType.INTRUSTPRODUCE:
                    if (!ObjectUtils.IsNullOrEmpty(materailProduce))
                    {
                        releaseBillType = materailProduce["OrgTrustBillType_Id"].ToString();
                    }
                    break;
                case Enu_ReleaseType.INSUBCON:
                    if (!ObjectUtils.IsNullOrEmpty(materailSubcon))
                    {
                        releaseBillType = materailSubcon["SubBillType_Id"].ToString();
                    }
                    break;
                case Enu_ReleaseType.PurChase:
                    //请购申请单采用系统默认的单据类型
                    releaseBillType = GetDefaultReleaseBillType(ctx, "PUR_Requisition");
                    break;
                // This release type gets no bill type and keeps the empty string.
                case Enu_ReleaseType.INPRODUCEBYECN:
                    break;
            }
            plSubheadView.ReleaseBillType_Id = releaseBillType;
        }
        /// <summary>
        /// Returns the FBILLTYPEID of a row flagged FISDEFAULT '1' for the form. The last row read
        /// wins if there are several, and an empty string comes back if none matches.
        /// </summary>
        public string GetDefaultReleaseBillType(Context ctx, string billFormId)
        {
            string sql = "SELECT FBILLTYPEID FROM T_BAS_BILLTYPE WHERE FBILLFORMID = @FBILLFORMID AND FISDEFAULT = '1'";
            List<SqlParam> sqlParameter = new List<SqlParam>();
            sqlParameter.Add(new SqlParam("@FBILLFORMID", KDDbType.AnsiString, billFormId));
            string typeId = string.Empty;
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, sql, sqlParameter))
            {
                while (reader.Read())
                {
                    typeId = reader["FBILLTYPEID"].ToString();
                }
            }
            return typeId;
        }
        #endregion
    }
}
