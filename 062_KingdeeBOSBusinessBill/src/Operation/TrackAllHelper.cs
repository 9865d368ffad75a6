/*
 * Builds the whole-flow tracking data for the rows selected in the current form view. It collects
 * their (bill id, entry id) pairs, loads the business flow instances that contain them, prunes
 * each route tree to the branches that reach those rows, and returns the instances in a
 * ViewBusinessFlowParameter. BuildViewBusinessFlowParameter drives the work: LoadAllInstances
 * loads and merges instances per entity, ChangeEntityQuery optionally widens the result to other
 * entities of forms already reached, and FireTrackAllService lets registered service classes
 * attach further forms. Every load goes through CheckTrackLimit, which keeps a running count in
 * _allTrackCount. Several fields hold state that is set in one step and read in later ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Resource;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Bill.PlugIn.Args;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// The two switch fields are assigned only inside BuildViewBusinessFlowParameter and
    /// ParseServiceResult. Calling the public ChangeEntityQuery or FireTrackAllService on a fresh
    /// helper therefore runs with both switches false.
    /// </summary>
    public class TrackAllHelper
    {
        /// <summary>
        /// Holds the nodes cut off by RemoveJointlessChildNodes for the instance currently being
        /// pruned. It is cleared before each instance, and HandlerLeftNodes uses it to drop the
        /// same node objects from any other child lists that still hold them.
        /// </summary>
        private HashSet<RouteTreeNode> _removeedNodes = new HashSet<RouteTreeNode>();
        /// <summary>
        /// Holds the nodes that lie on a kept path, meaning the matching node and every entry of
        /// its AllChildNodes. RemoveJointlessNodes subtracts these from _removeedNodes, so a node
        /// cut on one branch but reached again on another survives.
        /// </summary>
        private HashSet<RouteTreeNode> _reservedNodes = new HashSet<RouteTreeNode>();
        private IDynamicFormView _view;
        /// <summary>
        /// Holds the table numbers whose entities have already been queried. ChangeEntityQuery adds
        /// to it, and GetInstances skips any entity whose table is in it, so the widening loop does
        /// not fetch a table twice. ParseServiceResult replaces the whole set with the tables of
        /// the current result.
        /// </summary>
        private HashSet<string> _hasQueryTbNumbers = new HashSet<string>();
        // 要隐藏中断(短路)的结点线路
        private bool _hideBreakNode;
        /// <summary>
        /// Set from the system parameter FQueryChangeEntity, but only when the first load returned
        /// instances. ParseServiceResult reads it again for the results added by services.
        /// </summary>
        private bool _isEnableCrossEntityQuery;
        // 已经跟踪的数据包数
        private int _allTrackCount;

        /// <summary>
        /// The view supplies the context, the bill metadata and the selection. Only
        /// FireTrackAllService checks it for null.
        /// </summary>
        public TrackAllHelper(IDynamicFormView view)
        {
            this._view = view;
        }


        /// <summary>
        /// Returns null with errorMessage set in three cases: GetLinkIds reports an error, the head
        /// entity has no selected ids, or the tracking limit fails. Any other exception propagates.
        /// The switches are read before the matching steps use them: _hideBreakNode before
        /// LoadAllInstances, and the cross-entity switch before ChangeEntityQuery.
        /// </summary>
        public ViewBusinessFlowParameter BuildViewBusinessFlowParameter(FormOperation formOperation, bool isTrackWholeBill, List<Entity> linkEntities, out string errorMessage)
        {
            // The try exists so that a LimitCheckFail thrown from CheckTrackLimit, at any depth of
            // loading, widening or service calls, becomes an error message for the caller instead
            // of an exception.
            try
            {
                // 先获取选中的数据 把表单的下级字段进行转换，格式是 表单ID=>List<字段ID>
                Dictionary<string, List<Tuple<long, long>>> allEntityIds = TrackHelper.GetLinkIds(_view, formOperation, isTrackWholeBill, out errorMessage);
                // An error reported by GetLinkIds takes precedence over the empty-selection
                // message below.
                if (!String.IsNullOrWhiteSpace(errorMessage))
                {
                    return null;
                }
                if (allEntityIds == null || allEntityIds.Count == 0)
                {
                    errorMessage = ResManager.LoadKDString("没有选择要进行全流程跟踪的数据", "002012030024496", SubSystemType.MULTIORG);
                    return null;
                }
                // 表头
                Entity headEntity = _view.BillBusinessInfo.Entrys.FirstOrDefault((entity) =>
                {
                    return entity is HeadEntity;
                });
                List<Tuple<long, long>> linkIds = null;
                // The dictionary is looked up with the upper-cased head key, so GetLinkIds must
                // key it that way. If only body rows were selected and the head has no entry,
                // tracking stops here.
                if (!allEntityIds.TryGetValue(headEntity.Key.ToUpperInvariant(), out linkIds))
                {
                    errorMessage = ResManager.LoadKDString("没有选择要进行全流程跟踪的数据", "002012030024496", SubSystemType.MULTIORG);
                    return null;
                }
                // 递归获取所有的下游实体
                TrackHelper.GetAllLinkEntityIds(this._view, headEntity, linkEntities, allEntityIds);

                // The first tuple item is the bill id. For example, head pairs (1001, x) and
                // (1002, y) give [1001, 1002], which LoadAllInstances uses for every head-type
                // entity.
                List<long> billIds = linkIds.Select(p => p.Item1).ToList();
                // The bill info carries the current form id. Instances are appended only after the
                // service step below has grafted its nodes onto them.
                ViewBusinessFlowParameter viewParam = new ViewBusinessFlowParameter()
                {
                    BillInfo = new ViewBusinessFlowBillInfo(_view.BillBusinessInfo.GetForm().Id)
                };

                // Company and organisation ids are passed as 0, so the switch is read at the
                // system level rather than per organisation.
                object hideBreakNodeResult = SystemParameterServiceHelper.GetParamter(_view.Context, 0L, 0L, "BF_SystemParameter", "FQueryHideBreakNode");
                _hideBreakNode = ObjectUtils.Object2Bool(hideBreakNodeResult, false);

                List<BusinessFlowInstance> instances = LoadAllInstances(allEntityIds, headEntity, billIds);

                // Cross-entity widening is only considered when there is something to widen.
                // Otherwise the switch keeps its previous value.
                if (!ListUtils.IsEmpty(instances))
                {
                    // 跨实体查询
                    object isEnableCrossEntityQueryResult = SystemParameterServiceHelper.GetParamter(_view.Context, 0L, 0L, "BF_SystemParameter", "FQueryChangeEntity");
                    _isEnableCrossEntityQuery = ObjectUtils.Object2Bool(isEnableCrossEntityQueryResult, false);
                    if (_isEnableCrossEntityQuery)
                    {
                        // Passed by ref because ChangeEntityQuery appends the instances it finds
                        // to this same list.
                        ChangeEntityQuery(viewParam, ref instances);
                    }
                }
                // Services see the result after loading and widening, and attach their forms
                // beneath the nodes already present in these instances.
                FireTrackAllService(viewParam, instances);
                viewParam.Instances.AddRange(instances);
                return viewParam;
            }
            catch (Exception ex)
            {
                // Only the limit failure, identified by the code string that CheckTrackLimit
                // throws with, is turned into a message. Every other exception is rethrown.
                if (ex is KDException && (ex as KDException).Code == "LimitCheckFail")
                {
                    errorMessage = ex.Message;
                    return null;
                }
                throw ex;
            }
        }

        /// <summary>
        /// 检查是否满足全流程跟踪数量的限制，如果不满足 将抛出KDException
        /// </summary>
        /// <param name="formId">表单</param>
        /// <param name="allEntityIds">表单内的多个单据体</param>
        /// <returns></returns>
        private void CheckTrackLimit(string formId, Dictionary<string, List<Tuple<long, long>>> allEntityIds)
        {
            // The returned tuple is read as: Item1, whether the check passed; Item3, the updated
            // running count; Item4, the failure message. Item2 is not read here. The count is
            // stored before the pass flag is tested.
            Tuple<bool, int, int, string> checkResult = TrackHelper.CheckBFTrackLimit(_view.Context, formId, allEntityIds, _allTrackCount);
            _allTrackCount = checkResult.Item3;
            if (!checkResult.Item1)
            {
                // The code string "LimitCheckFail" is what the catch in
                // BuildViewBusinessFlowParameter compares against.
                throw new KDException("LimitCheckFail", checkResult.Item4);
            }
        }

        /// <summary>
        /// 加载流程实体
        /// </summary>
        /// <param name="allEntityIds"></param>
        /// <param name="headEntity"></param>
        /// <param name="billIds"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private List<BusinessFlowInstance> LoadAllInstances(Dictionary<string, List<Tuple<long, long>>> allEntityIds, Entity headEntity, List<long> billIds, BusinessInfo info = null)
        {
            // A null info means the current view's bill. GetInstances passes another form's
            // metadata so that its entity keys resolve against that form.
            String formId = info == null ? _view.BillBusinessInfo.GetForm().Id : info.GetForm().Id;
            // The limit is checked once for the whole dictionary, before any instance is loaded.
            CheckTrackLimit(formId, allEntityIds);

            List<BusinessFlowInstance> instances = new List<BusinessFlowInstance>();
            foreach (var es in allEntityIds)
            {
                Entity entity = info == null ? _view.BillBusinessInfo.GetEntity(es.Key) : info.GetEntity(es.Key);

                List<long> entryIds = new List<long>();
                // Head and sub-head entities are loaded by bill id, other entities by the second
                // tuple item. For example, a body entry with pairs (1001, 55) and (1001, 56) loads
                // by [55, 56].
                if (IsHeadEntity(entity))
                {
                    // 表头实体
                    entryIds.AddRange(billIds);
                }
                else
                {
                    es.Value.ForEach(t => { entryIds.Add(t.Item2); });
                }
                List<BusinessFlowInstance> tableInstances = LoadInstancesByEntryIds(formId, entity.Key, entryIds.ToArray());
                // Pruning runs before break removal, so break nodes are only looked for in
                // branches that already reach the requested rows.
                List<BusinessFlowInstance> useableTableInstances = RemoveJointlessNodes(formId, entity.Key, entryIds.ToArray(), tableInstances);
                if (_hideBreakNode)
                {
                    RemoveBreakNodes(useableTableInstances);
                }
                instances.AddRange(useableTableInstances);
            }
            return instances;
        }

        /// <summary>
        /// Detaches break branches below each instance's first node, then drops instances whose
        /// first node is left with no children. Removal is collected and done after the loop
        /// because the list cannot change while it is being enumerated.
        /// </summary>
        private void RemoveBreakNodes(List<BusinessFlowInstance> instances)
        {
            if (ListUtils.IsEmpty(instances))
            {
                return;
            }
            List<BusinessFlowInstance> removeInstaces = new List<BusinessFlowInstance>();
            foreach (var instance in instances)
            {
                // Copies the child list because RemoveBreakNode removes from the live list.
                List<RouteTreeNode> childNodes = new List<RouteTreeNode>(instance.FirstNode.ChildNodes);
                foreach (var childNode in childNodes)
                {
                    RemoveBreakNode(instance.FirstNode, childNode);
                }
                if (ListUtils.IsEmpty(instance.FirstNode.ChildNodes))
                {
                    removeInstaces.Add(instance);
                }
            }
            foreach (var removeInstance in removeInstaces)
            {
                instances.Remove(removeInstance);
            }
        }

        /// <summary>
        /// A break child is taken out of its parent's ChildNodes, and the child and its whole
        /// AllChildNodes list are taken out of the parent's AllChildNodes. A child that is not a
        /// break is walked further, so a break at any depth cuts its subtree.
        /// </summary>
        private void RemoveBreakNode(RouteTreeNode parentNode, RouteTreeNode childNode, int parentDepth = 0)
        {
            if (childNode.IsBreak)
            {
                parentNode.ChildNodes.Remove(childNode);
                foreach (RouteTreeNode item in childNode.AllChildNodes)
                {
                    parentNode.AllChildNodes.Remove(item);
                }
                parentNode.AllChildNodes.Remove(childNode);
            }
            else
            {
                List<RouteTreeNode> allChildNodes = new List<RouteTreeNode>(childNode.ChildNodes);
                foreach (var item in allChildNodes)
                {
                    int depth = parentDepth;
                    // RecursionLimitUtils.Run guards the descent with a limit of 200 under the
                    // given name.
                    RecursionLimitUtils.Run(ref depth, 200, "TrackAllFlows->RemoveBreakNode");
                    RemoveBreakNode(childNode, item);
                }
            }
        }


        /// <summary>
        /// Widens the result breadth-first. Each round takes the newly found instances, groups the
        /// entry ids of all their nodes by table number, queries the other entities of those forms
        /// through GetInstances, and keeps only instances whose Id has not been seen. The loop ends
        /// when a round finds nothing new. New instances are appended to entityInstances and set
        /// IsRootForceFormId.
        /// </summary>
        public void ChangeEntityQuery(ViewBusinessFlowParameter viewParam, ref List<BusinessFlowInstance> entityInstances)
        {
            if (ListUtils.IsEmpty(entityInstances))
            {
                return;
            }
            List<BusinessFlowInstance> instances = new List<BusinessFlowInstance>();
            // Records the ids of every instance already processed. Without it, an instance found
            // again would be re-added and the loop could repeat.
            HashSet<string> cIds = new HashSet<string>();
            // Despite its name, this set stores node CIds, so each node contributes its entry id
            // at most once across all rounds.
            HashSet<string> reachedTableName = new HashSet<string>();
            foreach (var entityInstance in entityInstances)
            {
                instances.Add(entityInstance);
            }
            while (instances.Count > 0)
            {
                Dictionary<string, List<long>> crossTableEntity = new Dictionary<string, List<long>>();
                foreach (var instance in instances)
                {
                    cIds.Add(instance.Id);
                    List<RouteTreeNode> allNodes = GetAllNodes(instance.FirstNode);
                    foreach (var node in allNodes)
                    {
                        // Nodes without an Id, and nodes already counted, add nothing to this
                        // round's query.
                        if (node.Id == null || reachedTableName.Contains(node.Id.CId))
                        {
                            continue;
                        }
                        List<long> nodeIds = new List<long>();
                        // Entry ids are grouped by table. For example, nodes (T1, 5), (T1, 7) and
                        // (T2, 9) give {T1: [5, 7], T2: [9]}.
                        if (crossTableEntity.ContainsKey(node.Id.Tbl))
                        {
                            nodeIds = crossTableEntity[node.Id.Tbl];
                        }
                        else
                        {
                            crossTableEntity[node.Id.Tbl] = nodeIds;
                        }
                        nodeIds.Add(node.Id.EId);
                        reachedTableName.Add(node.Id.CId);
                    }
                }
                // The list is emptied so that it collects only this round's new instances, which
                // drive the next round.
                instances.Clear();
                Dictionary<TableDefine, List<long>> tbInstances = new Dictionary<TableDefine, List<long>>();
                foreach (var item in crossTableEntity)
                {
                    TableDefine tbDefine = BusinessFlowServiceHelper.LoadTableDefine(_view.Context, item.Key);
                    tbInstances[tbDefine] = item.Value;
                    // The table is marked as queried before GetInstances runs, so its own entity
                    // is not selected again as a "new" entity of the form.
                    _hasQueryTbNumbers.Add(item.Key);
                }

                foreach (var item in tbInstances)
                {
                    var insts = GetInstances(item, _hasQueryTbNumbers);
                    foreach (var nIns in insts)
                    {
                        if (cIds.Contains(nIns.Id))
                        {
                            continue;
                        }
                        instances.Add(nIns);
                    }
                }
                if (instances.Count > 0)
                {
                    viewParam.IsRootForceFormId = true;
                    entityInstances.AddRange(instances);
                }
            }
        }

        /// <summary>
        /// Returns the node followed by all its descendants in pre-order, following ChildNodes
        /// only. For example, a root with children A and B, where A has child C, gives [root, A, C,
        /// B].
        /// </summary>
        private List<RouteTreeNode> GetAllNodes(RouteTreeNode parentNote, int parentDepth = 0)
        {
            List<RouteTreeNode> allNodes = new List<RouteTreeNode>();
            allNodes.Add(parentNote);
            foreach (var item in parentNote.ChildNodes)
            {
                int depth = parentDepth;
                RecursionLimitUtils.Run(ref depth, 200, "TrackAllFlows->GetAllNodes");
                var childNodes = GetAllNodes(item, depth);
                allNodes.AddRange(childNodes);
            }
            return allNodes;
        }
        /// <summary>
        /// For one table and its entry ids, loads the owning form's metadata, filters that entity
        /// by the ids, and selects the bill key plus the key of every other entity of the form
        /// whose table has not been queried yet. It then turns the rows into per-entity (bill id,
        /// entry id) pairs and loads their instances through LoadAllInstances with that form's
        /// metadata. It returns an empty list when no new entity remains.
        /// </summary>
        private List<BusinessFlowInstance> GetInstances(KeyValuePair<TableDefine, List<long>> item, HashSet<string> reachedTableName)
        {
            TableDefine tableDefine = item.Key;
            Dictionary<string, string> newEntity = new Dictionary<string, string>();
            BusinessInfo businessInfo = FormMetaDataCache.GetCachedFormMetaData(_view.Context, tableDefine.FormId).BusinessInfo;

            var entity = businessInfo.GetEntity(tableDefine.EntityKey);
            var filter = GetFilterCondition(businessInfo, entity, item.Value);
            var formIdPk = businessInfo.GetForm().PkFieldName;

            // The first entity of the form is treated as the head. It is included, keyed by the
            // bill primary key, only when its table has not been queried.
            TableDefine tb = BusinessFlowServiceHelper.LoadTableDefine(_view.Context, tableDefine.FormId, businessInfo.Entrys[0].Key);
            if (tb != null && !reachedTableName.Contains(tb.TableNumber))
            {
                newEntity[businessInfo.Entrys[0].Key] = formIdPk;
            }

            QueryBuilderParemeter parameters = new QueryBuilderParemeter();
            parameters.FormId = businessInfo.GetForm().Id;
            parameters.FilterClauseWihtKey = filter.Item1;
            parameters.SelectItems.Add(new Kingdee.BOS.Core.Metadata.SelectorItemInfo(formIdPk));

            // 单据体
            foreach (Entity entrys in businessInfo.Entrys)
            {
                // Only entry entities other than the filtered one are added. The filtered entity's
                // own rows are already in the result.
                if (entrys is EntryEntity && entrys.Key != entity.Key)
                {
                    var tb2 = BusinessFlowServiceHelper.LoadTableDefine(_view.Context, tableDefine.FormId, entrys.Key);
                    if (tb2 != null && !reachedTableName.Contains(tb2.TableNumber))
                    {
                        // Query fields for entry keys follow the pattern entity key, underscore,
                        // entry primary key name. For example, entity "E" with key "P" becomes
                        // "E_P".
                        string pkField = $"{entrys.Key}_{entrys.EntryPkFieldName}";
                        newEntity[entrys.Key] = pkField;
                        parameters.SelectItems.Add(new SelectorItemInfo(pkField));
                    }
                }
            }

            List<BusinessFlowInstance> instances = new List<BusinessFlowInstance>();
            if (newEntity.Count > 0)
            {
                DynamicObjectCollection objs;
                // A SqlParam exists only when GetFilterCondition chose the table-valued form for
                // more than 20 ids.
                if (filter.Item2 == null)
                {
                    objs = QueryServiceHelper.GetDynamicObjectCollection(_view.Context, parameters);
                }
                else
                {
                    objs = QueryServiceHelper.GetDynamicObjectCollection(_view.Context, parameters, new List<SqlParam>() { filter.Item2 });
                }
                Dictionary<string, List<Tuple<long, long>>> allEntityIds = new Dictionary<string, List<Tuple<long, long>>>();
                foreach (var newEntry in newEntity)
                {
                    Dictionary<long, HashSet<long>> billHasEntryRelation = new Dictionary<long, HashSet<long>>();
                    List<Tuple<long, long>> linkIds = new List<Tuple<long, long>>();
                    allEntityIds[newEntry.Key] = linkIds;
                    // For the head entity the entry id read is the bill key itself. A row whose
                    // value is 0, or cannot be converted and so defaults to 0, adds no pair for
                    // that entity.
                    foreach (var obj in objs)
                    {
                        long billId = ObjectUtils.Object2Int64(obj[formIdPk], 0);
                        long entryId = ObjectUtils.Object2Int64(obj[newEntry.Value], 0);
                        if (entryId == 0)
                        {
                            continue;
                        }
                        // The query returns one row per combination of selected entries, so the
                        // same pair can appear many times. The per-bill set keeps each entry id
                        // once per bill.
                        if (!billHasEntryRelation.ContainsKey(billId))
                        {
                            HashSet<long> eIds = new HashSet<long>();
                            eIds.Add(entryId);
                            billHasEntryRelation[billId] = eIds;
                        }
                        else
                        {
                            HashSet<long> eIds = billHasEntryRelation[billId];
                            if (eIds.Contains(entryId))
                            {
                                continue;
                            }
                            eIds.Add(entryId);
                        }
                        linkIds.Add(Tuple.Create<long, long>(billId, entryId));
                    }
                }
                // The bill ids come from the pairs of whichever entity was added to newEntity
                // first. LoadAllInstances uses them for head-type entities of this form.
                var billIds = allEntityIds.First().Value.Select(x => x.Item1).ToList();
                // This nested load also runs the limit check, pruning and break removal for the
                // other form.
                instances = LoadAllInstances(allEntityIds, businessInfo.Entrys[0], billIds, businessInfo);
            }
            return instances;
        }

        /// <summary>
        /// 获取单据体过滤条件
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="entityIds"></param>
        /// <returns></returns>
        private Tuple<string, SqlParam> GetFilterCondition(BusinessInfo businessInfo, Entity entity, List<long> entityIds)
        {
            // Returns a filter clause on the entity's key field, plus an optional parameter. One
            // distinct id gives "= id"; up to 20 give an IN list; more give an EXISTS over a
            // table-valued parameter. For example, ids [5, 5, 9] become the distinct [5, 9] and "
            // F IN (5,9) ".
            string field = "";
            // 过滤条件
            SqlParam newFilterParam = null;
            if (IsHeadEntity(entity))
            {
                // Head and sub-head entities are filtered on the bill primary key. Other entities
                // use the entity-prefixed entry key field.
                field = businessInfo.GetForm().PkFieldName;
            }
            else
            {
                field = $"{entity.Key}_{entity.EntryPkFieldName}";
            }

            long[] ids = entityIds.Distinct().ToArray();
            int count = ids.Count();
            string queryClauseWhitKey = string.Empty;
            if (count == 1)
            {
                queryClauseWhitKey = string.Format(" {0} = {1} ", field, ids[0]);
            }
            else if (count <= 20)
            {
                queryClauseWhitKey = string.Format(" {0} IN ({1}) ", field, string.Join(",", ids));
            }
            else
            {
                string pName = "@FID";
                // Beyond 20 ids, the values go to the database as a udt_inttable parameter named
                // @FID instead of being written into the SQL text.
                string init = StringUtils.GetSqlWithCardinality(count, pName, 1);
                queryClauseWhitKey = string.Format(" EXISTS ( {0} WHERE b.FID = {1} ))", init, field); // b 是init中的别名
                newFilterParam = new SqlParam(pName, KDDbType.udt_inttable, ids);
            }
            return Tuple.Create(queryClauseWhitKey, newFilterParam);
        }

        /// <summary>
        /// 获取流程实例
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="entityKey"></param>
        /// <param name="entityIds"></param>
        /// <returns></returns>
        private List<BusinessFlowInstance> LoadInstancesByEntryIds(string formId, string entityKey, long[] entityIds)
        {
            // Instances are requested for the given entity ids with LoadByMasterId and
            // OnlyAmountScheme both set on the arguments passed to the service.
            LoadInstancesByEntityIdArgs args = new LoadInstancesByEntityIdArgs(formId, entityKey, entityIds);
            args.LoadByMasterId = true;
            args.OnlyAmountScheme = true;
            // A null or empty collection yields an empty list. Otherwise the loaded master and
            // slave instances are merged.
            BusinessFlowInstanceCollection instances = BusinessFlowDataServiceHelper.LoadInstancesByEntityId(_view.Context, args);
            if (instances == null || instances.Count == 0)
            {
                return new List<BusinessFlowInstance>();
            }

            // 合并master和slave数据为一个businessflow
            List<BusinessFlowInstance> unify = MergeInstances(instances);
            return unify;
        }

        /// <summary>
        /// 合并master和slave数据为一个businessflow
        /// </summary>
        /// <param name="instances"></param>
        /// <returns></returns>
        private List<BusinessFlowInstance> MergeInstances(BusinessFlowInstanceCollection instances)
        {
            // Groups instances by MasterId, then reduces each group to its master instance with
            // the other members' branches grafted onto it. When a group yields no master, each
            // member in turn is given MasterId equal to its own Id and the group is joined again.
            // JoinGroupRouteTree keeps the last marked member that has a first node, so a group
            // [A, B] adds A and then B.
            List<BusinessFlowInstance> mergeInstances = new List<BusinessFlowInstance>();
            Dictionary<string, List<BusinessFlowInstance>> dict = new Dictionary<string, List<BusinessFlowInstance>>();
            foreach (BusinessFlowInstance instance in instances)
            {
                // MasterId为空,也是媾和数据标识
                List<BusinessFlowInstance> groupInstances = null; // 同组的实例
                if (!dict.TryGetValue(instance.MasterId, out groupInstances))
                {
                    groupInstances = new List<BusinessFlowInstance>();
                    dict[instance.MasterId] = groupInstances;
                }
                groupInstances.Add(instance); // 将同组的实例分到一组中
            }
            // 让业务流程实例加入同一组中能共享的子节点
            foreach (var item in dict)
            {
                List<BusinessFlowInstance> groups = item.Value;
                BusinessFlowInstance mergeInstance = JoinGroupRouteTree(groups);
                if (mergeInstance != null)
                {
                    mergeInstances.Add(mergeInstance);
                }
                else
                {
                    // 有可能没有找到主键,转换为新的溯源关系
                    foreach (BusinessFlowInstance single in groups)
                    {
                        single.MasterId = single.Id;
                        mergeInstance = JoinGroupRouteTree(groups);
                        mergeInstances.Add(mergeInstance);
                    }
                }
            }
            return mergeInstances;
        }

        /// <summary>
        /// 让业务流程实例加入同一组中能共享的子节点，能共享的意思是：不同业务流程实例的节点，其单据内码和单据体内码相同时
        /// </summary>
        /// <param name="groupInstances"></param>
        private BusinessFlowInstance JoinGroupRouteTree(List<BusinessFlowInstance> groupInstances)
        {
            // The master is the member whose Id equals its MasterId, ignoring case; if several do,
            // the last one wins. For each other member, its first node is matched inside every
            // other member's tree, and its children are grafted there. The grafted nodes and their
            // AllChildNodes are then appended to the master's AllChildNodes. The method returns
            // null when no member qualifies as master.
            List<RouteTreeNode> joinChildNodes = new List<RouteTreeNode>(); // 回溯过程中，记录总共加入了多少个节点
            BusinessFlowInstance masterInstance = null;
            RouteTreeNode masterNode = null;
            for (int i = 0; i < groupInstances.Count; i++)
            {
                BusinessFlowInstance parentInstance = groupInstances[i];
                RouteTreeNode parentInstanceNode = parentInstance.FirstNode;
                if (parentInstanceNode == null)
                {
                    continue;
                }
                if (StringUtils.EqualsIgnoreCase(parentInstance.Id, parentInstance.MasterId))
                {
                    masterInstance = parentInstance;
                    masterNode = parentInstanceNode;
                    continue;
                }

                for (int j = 0; j < groupInstances.Count; j++)
                {
                    if (j != i)
                    {
                        BusinessFlowInstance childInstance = groupInstances[j];
                        RouteTreeNode childInstanceNode = childInstance.FirstNode;
                        if (childInstanceNode == null)
                        {
                            continue;
                        }
                        // The first argument is this member's root and the second is the other
                        // member's tree. Inside JoinRouteTreeNode, the parameter names are the
                        // other way round.
                        JoinRouteTreeNode(parentInstanceNode, childInstanceNode, ref joinChildNodes);
                    }
                }
            }
            if (joinChildNodes.Count > 0 && masterNode != null)
            {
                foreach (RouteTreeNode item in joinChildNodes)
                {
                    masterNode.AllChildNodes.Add(item);
                    if (item.AllChildNodes != null && item.AllChildNodes.Count > 0)
                    {
                        masterNode.AllChildNodes.AddRange(item.AllChildNodes);
                    }
                }
            }

            return masterInstance;
        }

        /// <summary>
        /// 归并子节点到父节点
        /// </summary>
        /// <param name="childInstanceNode"></param>
        /// <param name="parentInstanceNode"></param>
        private void JoinRouteTreeNode(RouteTreeNode childInstanceNode, RouteTreeNode parentInstanceNode, ref List<RouteTreeNode> joinChildNodes)
        {
            // Finds, through SearchChildNodes, the nodes of the second argument's tree that carry
            // the first argument's Id. Under each of them it adds every child of the first
            // argument whose CId is not already among that node's children. For example, if the
            // existing child CIds are {X} and the incoming children are {X, Y}, only Y is added.
            List<RouteTreeNode> pnodeList = new List<RouteTreeNode>();
            parentInstanceNode.SearchChildNodes(childInstanceNode.Id, ref pnodeList);
            foreach (RouteTreeNode pnode in pnodeList)// 寻找对应的当前已记录的父节点
            {
                foreach (var childInstNode in childInstanceNode.ChildNodes)
                {
                    RouteTreeNode cnode = pnode.ChildNodes.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.Id.CId, childInstNode.Id.CId));
                    if (cnode == null)
                    {
                        pnode.ChildNodes.Add(childInstNode);
                        // The same node object is attached rather than a copy, so its ParentNode
                        // ends up pointing at the last node it was attached to.
                        childInstNode.ParentNode = pnode;
                        joinChildNodes.Add(childInstNode);
                    }
                }
            }
        }

        /// <summary>
        /// 移除没有用的节点
        /// </summary>
        /// <param name="instances"></param>
        /// <returns></returns>
        private List<BusinessFlowInstance> RemoveJointlessNodes(string formId, string entityKey, long[] entityIds, List<BusinessFlowInstance> instances)
        {
            // Keeps only instances that contain a node for the requested table with one of the
            // given entry ids, and cuts the branches that do not lead to such a node. Instances
            // without a first node, or with no children under it, are dropped before pruning. The
            // shared node sets are cleared for each instance.
            List<BusinessFlowInstance> useableInstances = new List<BusinessFlowInstance>();
            if (instances == null || instances.Count == 0)
            {
                return useableInstances;
            }

            // LoadTableNumber returns "" when no table definition is found.
            string tableNumber = LoadTableNumber(formId, entityKey);
            foreach (BusinessFlowInstance instance in instances)
            {
                if (instance.FirstNode == null || instance.FirstNode.ChildNodes.Count == 0)
                {
                    continue;
                }
                this._removeedNodes.Clear();
                this._reservedNodes.Clear();
                bool retaionRoute = RemoveJointlessChildNodes(instance.FirstNode, tableNumber, entityIds);
                if (retaionRoute)
                {
                    // Reserved nodes are subtracted from the removed set first, so a node kept on
                    // any path is never stripped by HandlerLeftNodes.
                    if (_removeedNodes.Count() > 0)
                    {
                        foreach (var rNode in _reservedNodes)
                        {
                            if (_removeedNodes.Contains(rNode))
                            {
                                _removeedNodes.Remove(rNode);
                            }
                        }
                        // Cleans the remaining removed nodes out of other nodes' lists. This
                        // matters when merging attached the same node object under several
                        // parents.
                        HandlerLeftNodes(instance.FirstNode);
                    }
                    useableInstances.Add(instance);
                }
            }

            return useableInstances;
        }
        /// <summary>
        /// Recurses through children that are not in the removed set and drops those that are.
        /// AllChildNodes is filtered only at the nodes this walk visits; it is not walked itself.
        /// </summary>
        private void HandlerLeftNodes(RouteTreeNode parendNode, int parentDepth = 0)
        {
            if (parendNode.ChildNodes != null && parendNode.ChildNodes.Count > 0)
            {
                List<RouteTreeNode> childNodes = new List<RouteTreeNode>(parendNode.ChildNodes);
                foreach (RouteTreeNode childNode in childNodes)
                {
                    if (_removeedNodes.Contains(childNode))
                    {
                        parendNode.ChildNodes.Remove(childNode);
                    }
                    else
                    {
                        int depth = parentDepth;
                        RecursionLimitUtils.Run(ref depth, 200, "TrackAllFlows->HandlerLeftNodes");
                        HandlerLeftNodes(childNode, depth);
                    }
                }
            }
            if (parendNode.AllChildNodes != null && parendNode.AllChildNodes.Count > 0)
            {
                List<RouteTreeNode> childNodes = new List<RouteTreeNode>(parendNode.AllChildNodes);
                foreach (RouteTreeNode childNode in childNodes)
                {
                    if (_removeedNodes.Contains(childNode))
                    {
                        parendNode.AllChildNodes.Remove(childNode);
                    }
                }
            }
        }

        /// <summary>
        /// 剔除无用节点
        /// </summary>
        /// <param name="parendNode"></param>
        /// <param name="parentDepth"></param>
        /// <returns></returns>
        private bool RemoveJointlessChildNodes(RouteTreeNode parendNode, string tableNumber, long[] entityIds, int parentDepth = 0)
        {
            // A node counts as a target when its table matches, ignoring case, and its entry id is
            // among the requested ids. The target and everything in its AllChildNodes are
            // reserved, and its subtree is kept without being inspected further.
            if (StringUtils.EqualsIgnoreCase(parendNode.Id.Tbl, tableNumber) && entityIds.Contains(parendNode.Id.EId)) // 此节点为需要保留的末级节点
            {
                _reservedNodes.Add(parendNode);
                foreach (var cNode in parendNode.AllChildNodes)
                {
                    _reservedNodes.Add(cNode);
                }
                return true;
            }

            // A leaf that is not a target ends a branch that leads nowhere, so the caller cuts it.
            if (parendNode.ChildNodes == null || parendNode.ChildNodes.Count == 0)
            {
                return false;
            }

            // Each child is tested on its own. For example, with root→A→B(target) and
            // root→C(leaf), C is detached, A is kept because B matches, and the root returns true.
            List<RouteTreeNode> childNodes = new List<RouteTreeNode>(parendNode.ChildNodes);
            foreach (var childNode in childNodes)
            {
                int depth = parentDepth;
                RecursionLimitUtils.Run(ref depth, 200, "TrackAllFlows->RemoveJointlessChildNodes");
                bool retation = RemoveJointlessChildNodes(childNode, tableNumber, entityIds, depth);
                if (!retation)
                {
                    parendNode.ChildNodes.Remove(childNode);
                    parendNode.AllChildNodes.Remove(childNode);
                    if (!_reservedNodes.Contains(childNode))
                    {
                        _removeedNodes.Add(childNode);
                    }
                }
            }
            // A node whose children were all cut reports false, so the cut propagates upward until
            // a node with a surviving branch is reached.
            if (parendNode.ChildNodes.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取表名
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        private string LoadTableNumber(string formId, string entityKey)
        {
            var tableInfo = BusinessFlowServiceHelper.LoadTableDefine(_view.Context, formId, entityKey);
            if (tableInfo == null)
            {
                return "";
            }
            return tableInfo.TableNumber;
        }

        /// <summary>
        /// 是否表头
        /// </summary>
        /// <param name="entity"></param>
        /// <returns>true:表头，false:非表头</returns>
        private bool IsHeadEntity(Entity entity)
        {
            // Sub-head entities are treated like the head, so LoadAllInstances loads them by bill
            // id and GetFilterCondition filters them on the bill key.
            bool isHeadEntity = (entity is HeadEntity || entity is SubHeadEntity);
            return isHeadEntity;
        }

        /// <summary>
        /// Collects the table definitions of the current result and asks for the service class
        /// names registered for those forms. It then builds, for each service form, a map of entity
        /// key to entry ids from the current nodes, creates each class by name, and invokes its Run
        /// with the context and a TrackAllServiceParam. Only params that produced output go on to
        /// ParseServiceResult. Any exception is logged and swallowed, so the main result is still
        /// returned, without further service additions.
        /// </summary>
        public void FireTrackAllService(ViewBusinessFlowParameter viewParam, List<BusinessFlowInstance> trackInstances)
        {
            if (_view == null || _view.Context == null || ListUtils.IsEmpty(trackInstances))
            {
                return;
            }
            try
            {
                Dictionary<TableDefine, RouteTreeNode> trackTbDefineMap = GetAllTrackTbDefineMap(trackInstances);
                List<string> formIds = trackTbDefineMap.Select(x => x.Key.FormId).Distinct().ToList();

                Dictionary<string, List<string>> reflectServiceTrackInfo = BusinessFlowTrackerServiceHelper.GetTrackAllServices(_view.Context, formIds);
                if (ListUtils.IsEmpty(reflectServiceTrackInfo))
                {
                    return;
                }

                List<string> serviceFormIds = reflectServiceTrackInfo.Keys.ToList();
                // Only forms that have registered services are included in the input map. An empty
                // map means no node of the result belongs to such a form.
                Dictionary<string, Dictionary<string, HashSet<long>>> cparam = ParseTrackInstance(trackInstances, serviceFormIds);
                if (cparam.Count == 0)
                {
                    return;
                }
                List<TrackAllServiceParam> trackServiceParams = new List<TrackAllServiceParam>();
                foreach (var item in reflectServiceTrackInfo)
                {
                    if (!cparam.ContainsKey(item.Key))
                    {
                        continue;
                    }
                    var inputParam = cparam[item.Key];
                    foreach (var fName in item.Value)
                    {
                        TrackAllServiceParam trackParam = new TrackAllServiceParam(inputParam, item.Key);
                        // 按照表单ID反射对应的插件类
                        Type entityClazz = TypesContainer.GetOrRegister(fName);
                        if (entityClazz != null)
                        {
                            // 实例化插件
                            var clazzInstance = Activator.CreateInstance(entityClazz);
                            var customMethodInfo = entityClazz.GetMethod("Run");
                            customMethodInfo.Invoke(clazzInstance, new object[] { _view.Context, trackParam });
                        }
                        // A service that returned no output contributes nothing.
                        if (!ListUtils.IsEmpty(trackParam.OutputNodeData))
                        {
                            trackServiceParams.Add(trackParam);
                        }
                    }
                }
                ParseServiceResult(viewParam, trackServiceParams, trackTbDefineMap, trackInstances);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(_view.Context, "FireTrackAllService", ex.Message, ex);
            }
        }

        /// <summary>
        /// 解析全流程跟踪服务返回的结果
        /// </summary>
        /// <param name="trackServiceParams"></param>
        /// <param name="trackInstances"></param>
        private void ParseServiceResult(ViewBusinessFlowParameter viewParam, List<TrackAllServiceParam> trackServiceParams, Dictionary<TableDefine, RouteTreeNode> trackTbDefineMap, List<BusinessFlowInstance> trackInstances)
        {
            // Replaces the queried-table set with the tables already present in the result, so the
            // cross-entity widening run afterwards does not query them again.
            _hasQueryTbNumbers = trackTbDefineMap.Keys.Select(x => x.TableNumber).ToHashSet();
            Dictionary<string, RouteTreeNode> formIdToRootNode = new Dictionary<string, RouteTreeNode>();
            foreach (var rtn in trackTbDefineMap)
            {
                // Each form maps to a node of one of its tables. When a form has several tables,
                // the later map entry overwrites the earlier one.
                formIdToRootNode[rtn.Key.FormId] = rtn.Value;
            }
            foreach (var item in trackServiceParams)
            {
                // 用来合并不同单据体id的子跟踪关系
                List<BusinessFlowInstance> trackAllInstances = new List<BusinessFlowInstance>();

                foreach (var kv in item.OutputNodeData)
                {
                    string formId = kv.Key;
                    // Forms already present in the tracking result are skipped, so services can
                    // only add forms that are not yet shown.
                    if (formIdToRootNode.ContainsKey(formId))
                    {
                        continue;
                    }

                    // 补写 FID，各实体共用同一列表，传表单全部实体的所有单据ID
                    Dictionary<string, List<Tuple<long, long>>> allEntityIds = new Dictionary<string, List<Tuple<long, long>>>();
                    List<Tuple<long, long>> linkIds = new List<Tuple<long, long>>();
                    foreach (var subEtb in kv.Value)
                    {
                        // Every entity key of the form points to one shared list. For example,
                        // {E1: {3}, E2: {4}} maps both keys to [(3, 3), (4, 4)].
                        allEntityIds[subEtb.Key] = linkIds;
                        foreach (var fid in subEtb.Value)
                        {
                            linkIds.Add(Tuple.Create(fid, fid));
                        }
                    }

                    // The service's additions count toward the same running limit as the main
                    // load, and a failure here ends the whole build with the limit message.
                    CheckTrackLimit(formId, allEntityIds);

                    foreach (var actId in kv.Value)
                    {
                        // Instances are loaded and pruned by the entity ids the service reported
                        // for that entity.
                        List<BusinessFlowInstance> instances = LoadInstancesByEntryIds(formId, actId.Key, actId.Value.ToArray());
                        List<BusinessFlowInstance> userInstances = RemoveJointlessNodes(formId, actId.Key, actId.Value.ToArray(), instances);
                        if (_hideBreakNode)
                        {
                            RemoveBreakNodes(userInstances);
                        }
                        trackAllInstances.AddRange(userInstances);
                    }
                }
                // 存在没有返回表单节点的插件，如采购计划关联质检计划
                if (!ListUtils.IsEmpty(trackAllInstances) && formIdToRootNode.ContainsKey(item.FormId))
                {
                    // Each loaded instance's first node becomes a child of the node for the
                    // service's own form. This attaches the added forms beneath the form that
                    // triggered the service.
                    var childRootNode = formIdToRootNode[item.FormId];
                    foreach (var instance in trackAllInstances)
                    {
                        childRootNode.ChildNodes.Add(instance.FirstNode);
                    }
                    // 台账跨实体查询
                    if (_isEnableCrossEntityQuery && !ListUtils.IsEmpty(trackAllInstances))
                    {
                        // Widening extends trackAllInstances and sets IsRootForceFormId on the
                        // view parameter when it finds new instances.
                        ChangeEntityQuery(viewParam, ref trackAllInstances);
                    }
                }
            }
        }

        /// <summary>
        /// 解析各服务插件返回的结果
        /// </summary>
        /// <param name="outputNodeData"></param>
        /// <param name="allOutputNodeDatas"></param>
        private void ParseResult(Dictionary<string, Dictionary<string, HashSet<long>>> outputNodeData, ref Dictionary<string, Dictionary<string, HashSet<long>>> allOutputNodeDatas)
        {
            // Merges one service's output into an accumulated map by taking the union of ids per
            // form and entity. For example, merging {F: {E: {1, 2}}} into {F: {E: {2, 3}}} gives
            // {F: {E: {1, 2, 3}}}.
            if (ListUtils.IsEmpty(outputNodeData))
            {
                return;
            }
            foreach (var item in outputNodeData)
            {
                Dictionary<string, HashSet<long>> ids = null;
                if (!allOutputNodeDatas.TryGetValue(item.Key, out ids))
                {
                    ids = new Dictionary<string, HashSet<long>>();
                    allOutputNodeDatas[item.Key] = ids;
                }
                foreach (var left in item.Value)
                {
                    HashSet<long> uids = null;
                    if (!ids.TryGetValue(left.Key, out uids))
                    {
                        uids = new HashSet<long>();
                        ids[left.Key] = uids;
                    }
                    foreach (var sid in left.Value)
                    {
                        uids.Add(sid);
                    }
                }
            }
        }

        /// <summary>
        /// Maps one TableDefine per distinct table number to the first node found for that table,
        /// scanning instances in order and nodes in pre-order. Each table definition is loaded
        /// once.
        /// </summary>
        private Dictionary<TableDefine, RouteTreeNode> GetAllTrackTbDefineMap(List<BusinessFlowInstance> trackInstances)
        {
            // 先解析当前的跟踪结果
            Dictionary<TableDefine, RouteTreeNode> trackTbDefineMap = new Dictionary<TableDefine, RouteTreeNode>();
            HashSet<string> tbNumber = new HashSet<string>();
            foreach (var instance in trackInstances)
            {
                List<RouteTreeNode> nodes = GetAllNodes(instance.FirstNode);
                foreach (var node in nodes)
                {
                    string tb = node.Id.Tbl;
                    if (!tbNumber.Contains(tb))
                    {
                        tbNumber.Add(tb);
                        TableDefine tbDefine = BusinessFlowServiceHelper.LoadTableDefine(_view.Context, tb);
                        trackTbDefineMap[tbDefine] = node;
                    }
                }
            }
            return trackTbDefineMap;
        }

        /// <summary>
        /// Builds a map of form id to entity key to entry ids, covering only nodes whose form has a
        /// registered service. Table definitions are cached per table number, so each is loaded
        /// once. For example, nodes (T1, 5) and (T1, 7), where T1 belongs to form F and entity E,
        /// give {F: {E: {5, 7}}}.
        /// </summary>
        private Dictionary<string, Dictionary<string, HashSet<long>>> ParseTrackInstance(List<BusinessFlowInstance> trackInstances, List<string> serviceFormIds)
        {
            // 先解析当前的跟踪结果
            Dictionary<string, Dictionary<string, HashSet<long>>> trackTbDefineMap = new Dictionary<string, Dictionary<string, HashSet<long>>>();
            Dictionary<string, TableDefine> tbDefines = new Dictionary<string, TableDefine>();
            foreach (var instance in trackInstances)
            {
                List<RouteTreeNode> nodes = GetAllNodes(instance.FirstNode);
                foreach (var node in nodes)
                {
                    string tb = node.Id.Tbl;
                    TableDefine tbDefine = null;
                    if (!tbDefines.TryGetValue(tb, out tbDefine))
                    {
                        tbDefine = BusinessFlowServiceHelper.LoadTableDefine(_view.Context, tb);
                        tbDefines[tb] = tbDefine;
                    }
                    if (serviceFormIds.Contains(tbDefine.FormId))
                    {
                        Dictionary<string, HashSet<long>> formMap = null;
                        if (!trackTbDefineMap.TryGetValue(tbDefine.FormId, out formMap))
                        {
                            formMap = new Dictionary<string, HashSet<long>>();
                            trackTbDefineMap[tbDefine.FormId] = formMap;
                        }
                        HashSet<long> entryIds = null;
                        if (!formMap.TryGetValue(tbDefine.EntityKey, out entryIds))
                        {
                            entryIds = new HashSet<long>();
                            formMap[tbDefine.EntityKey] = entryIds;
                        }
                        entryIds.Add(node.Id.EId);
                    }
                }
            }
            return trackTbDefineMap;
        }
    }
}
