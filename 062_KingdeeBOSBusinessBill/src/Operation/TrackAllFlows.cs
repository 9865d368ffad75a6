/*
 * Runs a whole-flow trace for the bills selected in the current view. It collects the selected
 * head and entry ids and loads the business flow instances that reference them. It trims each
 * route tree down to the branches that reach the selected rows, then shows the result in the flow
 * view. Instances loaded for one master are grouped, and the non-master route trees are grafted
 * onto the master's tree before pruning. When the FQueryChangeEntity system parameter is on,
 * ChangeEntityQuery keeps re-querying related bills by the table names and entity ids found in the
 * loaded trees, and appends instances until no new ones appear. The fields _removeedNodes and
 * lstEntityKey carry state between the pruning and re-query helpers, so when they are cleared
 * matters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 全流程跟踪
    /// </summary>
    [Description("全流程跟踪")]
    public class TrackAllFlows : Track
    {
        /// <summary>
        /// 获取新实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            // Returns a fresh object, so the instance fields used during a trace (the pruned-node
            // list and the seen entity keys) start empty.
            return new TrackAllFlows();
        }

        /// <summary>
        /// 打开流程视图
        /// </summary>
        /// <returns></returns>
        protected override bool ExecuteBusinessFlowView()
        {
            bool flag = true;
            // 构建参数
            var viewParam = BuildViewBusinessFlowParameter();
            // A null parameter means BuildViewBusinessFlowParameter has already shown its own
            // message, so this only reports failure.
            if (viewParam == null)
            {
                return false;
            }
            // A selection can load yet have no instance left after pruning; that case is reported
            // here instead of opening an empty view.
            if (viewParam.Instances.Count == 0)
            {
                _errorMessage = ResManager.LoadKDString("没有关联业务数据!", "002012030021061", SubSystemType.ENG);
                View.ShowMessage(_errorMessage);
                return false;
            }
            // 显示视图
            ShowBusinessFlow(viewParam);
            return flag;

        }

        /// <summary>
        /// 构建查看业务参数值
        /// </summary>
        /// <returns></returns>
        private ViewBusinessFlowParameter BuildViewBusinessFlowParameter()
        {
            // 获取要进行全流程跟踪的数据信息（以实体标识为KEY，内码为值）
            var allEntityIds = TrackHelper.GetLinkIds(View, this.FormOperation, this._isTrackWholeBill, out _errorMessage);
            // GetLinkIds reports problems through _errorMessage rather than by throwing, and any
            // non-blank text stops the trace.
            if (!string.IsNullOrWhiteSpace(_errorMessage))
            {
                View.ShowMessage(_errorMessage);
                return null;
            }

            if (allEntityIds == null || allEntityIds.Count == 0)
            {
                _errorMessage = ResManager.LoadKDString("没有选择要进行全流程跟踪的数据", "002012030024496", SubSystemType.ENG);
                View.ShowMessage(_errorMessage);
                return null;
            }
            // 获取头实体
            var headEntity = View.BillBusinessInfo.Entrys.FirstOrDefault(entity => entity is HeadEntity);
            List<Tuple<long, long>> billIds;//要进行全流程跟踪的单据内码列表
            // The lookup upper-cases the head key, so it only succeeds when the link dictionary
            // holds the head entity under its upper-case key. Without that entry there is no bill
            // to start the trace from.
            if (!allEntityIds.TryGetValue(headEntity.Key.ToUpperInvariant(), out billIds))
            {
                _errorMessage = ResManager.LoadKDString("没有选择要进行全流程跟踪的数据", "002012030024496", SubSystemType.ENG);
                View.ShowMessage(_errorMessage);
                return null;
            }

            // 获取所有关联信息
            TrackHelper.GetAllLinkEntityIds(View, headEntity, this._linkEntities, allEntityIds);

            // Each tuple is (bill id, row id), and only Item1 is used as the id set for the head
            // entity: [(100, x), (101, y)] gives [100, 101].
            List<long> headEntityIds = billIds.Select(p => p.Item1).ToList(); // 要进行全流程跟踪的单据内码列表
            ViewBusinessFlowParameter viewParam = new ViewBusinessFlowParameter();
            // BillInfo tells the flow view which form the trace starts from.
            viewParam.BillInfo = new ViewBusinessFlowBillInfo(View.BillBusinessInfo.GetForm().Id);
            // 加载所有实例
            List<BusinessFlowInstance> instances = LoadAllInstances(allEntityIds, headEntity, headEntityIds);
            // Runs after the initial load because it seeds its re-query from the node ids of these
            // instances, and it appends its finds to this same list.
            ChangeEntityQuery(ref instances);

            viewParam.Instances.AddRange(instances);

            return viewParam;

        }

        /// <summary>
        /// 加载所有实例
        /// </summary>
        /// <param name="allEntityIds"></param>
        /// <param name="headEntity"></param>
        /// <param name="billIds"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private List<BusinessFlowInstance> LoadAllInstances(
            Dictionary<string, List<Tuple<long, long>>> allEntityIds, Entity headEntity, List<long> billIds
            , BusinessInfo info = null)
        {
            List<BusinessFlowInstance> allInstances = new List<BusinessFlowInstance>();
            // With no BusinessInfo the current view's form is used. GetInstances passes another
            // form's metadata, so bills found by re-query are loaded the same way.
            string formId = info == null ? View.BillBusinessInfo.GetForm().Id : info.GetForm().Id;
            foreach (KeyValuePair<string, List<Tuple<long, long>>> item in allEntityIds)
            {
                Entity entity = info == null ? View.BillBusinessInfo.GetEntity(item.Key)
                    : info.GetEntity(item.Key);

                var entryIds = new List<long>();
                // Head rows are loaded by the separately passed bill ids, and every other entity
                // by the row id in Item2 of each tuple.
                if (IsHeadEntity(entity))
                {
                    entryIds.AddRange(billIds);
                }
                else
                {
                    item.Value.ForEach(t => entryIds.Add(t.Item2));
                }

                var entityInstances = LoadInstancesByEntryIds(formId, entity.Key, entryIds.ToArray());
                // 根据当前单据对于其他单据的关联信息，剔除与本单无实际关联关系的节点
                var instances = RemoveJointlessNodes(formId, entity.Key, entryIds.ToArray(), entityInstances);
                allInstances.AddRange(instances);
            }

            return allInstances;
        }


        /// <summary>
        /// 调整业务流程数据
        /// </summary>
        /// <param name="entityInstances"></param>
        private void ChangeEntityQuery(ref List<BusinessFlowInstance> entityInstances)
        {
            // With nothing loaded there are no node ids to expand from.
            if (entityInstances.Count == 0)
            {
                return;
            }

            //    参数控制是否查询变式明细关系：以已加载实例中各节点的表名和实体内码重新查询相关单据，
            //    加载对应的流程实例，并追加到结果中，直到没有新的实例为止。
            object isChange = SystemParameterServiceHelper.GetParamter(View.Context, 0, 0, "BF_SystemParameter", "FQueryChangeEntity");
            // Object2Bool with a default of false leaves the expansion off when the parameter is
            // missing or not convertible.
            if (!ObjectUtils.Object2Bool(isChange, false))
            {

                return;
            }

            // Works on a copy, so the first round walks the original instances while
            // entityInstances grows.
            List<BusinessFlowInstance> lstCurrentInstance = new List<BusinessFlowInstance>();
            // reachedInstIds stops an instance from being walked twice, and currentSelectIds stops
            // a node CId from being queried twice. Together they let the loop end once a round
            // finds no unseen instance.
            HashSet<string> reachedInstIds = new HashSet<string>();//已到达过的实例ID
            HashSet<string> currentSelectIds = new HashSet<string>();//已选择过的ID
            foreach (var item in entityInstances)
            {
                lstCurrentInstance.Add(item);
            }

            // Each round turns the current instances' nodes into a table name → entity ids map,
            // queries matching bills, and keeps only instances not walked before as the next
            // round's input. Example: round 1 walks I1, whose nodes lie in tables T1 and T2, and
            // the query returns I1 and I2; only I2 goes on to round 2.
            while (lstCurrentInstance.Count > 0)
            {
                // 构造ID列表
                Dictionary<string, List<long>> dicTbNameIds = new Dictionary<string, List<long>>();

                foreach (var instanceItem in lstCurrentInstance)
                {
                    if (reachedInstIds.Contains(instanceItem.Id))
                    {
                        continue;
                    }

                    reachedInstIds.Add(instanceItem.Id);
                    // 以所有末尾节点进行查询
                    var endNodes = new List<RouteTreeNode>(); //实例中的末尾节点列表
                    endNodes.Add(instanceItem.FirstNode);
                    // Starts from FirstNode plus whatever SearchLastNodes adds. Every descendant
                    // from GetAllChilds is then appended if not already present, so the whole tree
                    // is considered.
                    instanceItem.FirstNode.SearchLastNodes(ref endNodes);

                    // 查询这个节点下面的子节点
                    List<RouteTreeNode> allChildNodes = GetAllChilds(instanceItem.FirstNode);

                    foreach (RouteTreeNode item in allChildNodes)
                    {
                        if (!endNodes.Contains(item))
                        {
                            endNodes.Add(item);
                        }
                    }

                    foreach (RouteTreeNode node in endNodes)
                    {
                        // Nodes without a table name cannot be queried, and a CId already queried
                        // in this call is skipped.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(node.Id.Tbl)
                            && !currentSelectIds.Contains(node.Id.CId))
                        {
                            List<long> lstEntityIds;
                            if (dicTbNameIds.ContainsKey(node.Id.Tbl))
                            {
                                lstEntityIds = dicTbNameIds[node.Id.Tbl];
                            }
                            else
                            {
                                lstEntityIds = new List<long>();
                            }
                            lstEntityIds.Add(node.Id.EId);
                            // Writing back is needed for the case where the list was newly created
                            // above.
                            dicTbNameIds[node.Id.Tbl] = lstEntityIds;
                            currentSelectIds.Add(node.Id.CId);
                        }
                    }
                }

                //根据表名、实体内码列表，查询符合条件的实例，如果查询到，加到当前实例里，并且循环这个过程，最后核实收集集合 

                lstCurrentInstance.Clear();

                // An empty map makes GetInstances return nothing, which ends the loop.
                var lstInstance = GetInstances(dicTbNameIds);
                // Distinct by Id because several tables can return the same instance in one round.
                lstCurrentInstance = lstInstance.Where(p => !reachedInstIds.Contains(p.Id)).DistinctBy(x => x.Id).ToList();
                // Appending to the caller's list is how the expanded results reach
                // BuildViewBusinessFlowParameter.
                entityInstances.AddRange(lstCurrentInstance);
            }

        }

        /// <summary>
        /// 取得当前节点下面的所有子节点
        /// </summary>
        /// <param name="rootNode"></param>
        /// <returns></returns>
        private List<RouteTreeNode> GetAllChilds(RouteTreeNode rootNode)
        {
            List<RouteTreeNode> lstNodes = new List<RouteTreeNode>();

            // Depth-first pre-order over ChildNodes that leaves out rootNode itself: A→(B→C, D)
            // gives [B, C, D].
            foreach (RouteTreeNode node in rootNode.ChildNodes)
            {
                lstNodes.Add(node);
                var lstChildNode = GetAllChilds(node);
                lstNodes.AddRange(lstChildNode);
            }

            return lstNodes;
        }

        /// <summary>
        /// 获取当前流程实例
        /// </summary>
        /// <param name="dicTbNameIds"></param>
        /// <returns></returns>
        private List<BusinessFlowInstance> GetInstances(Dictionary<string, List<long>> dicTbNameIds)
        {
            List<BusinessFlowInstance> lstInstance = new List<BusinessFlowInstance>();
            Dictionary<string, string> entityDic = new Dictionary<string, string>();
            string headKey = string.Empty;

            // One query is issued per table name.
            foreach (var item in dicTbNameIds)
            {
                // Reset for each table so one form's columns do not leak into the next form's
                // query.
                entityDic.Clear();
                // The table name is resolved to its form and entity, and tables without a
                // definition are skipped.
                TableDefine tbDefine = BusinessFlowServiceHelper.LoadTableDefine(View.Context, item.Key);
                if (tbDefine == null)
                {
                    continue;
                }

                BusinessInfo businessInfo = FormMetaDataCache.GetCachedFormMetaData(View.Context, tbDefine.FormId).BusinessInfo;
                Entity entity = businessInfo.GetEntity(tbDefine.EntityKey);
                // lstEntityKey is a field that is not cleared here, so an entity recorded for an
                // earlier table or round stays recorded for later ones.
                lstEntityKey.Add(tbDefine.FormId + "_" + entity.Key);

                Tuple<string, SqlParam> filterCondition = GetFilterCondition(businessInfo, entity, item.Value);
                string strHeadPk = businessInfo.GetForm().PkFieldName;
                // Entrys[0] is treated as the head entity. Its key maps to the form's primary-key
                // field, which also supplies the bill id of every returned row.
                entityDic[businessInfo.Entrys[0].Key] = strHeadPk;

                QueryBuilderParemeter paramter = new QueryBuilderParemeter();
                paramter.FormId = businessInfo.GetForm().Id;
                paramter.FilterClauseWihtKey = filterCondition.Item1;
                paramter.SelectItems.Add(new SelectorItemInfo(strHeadPk));

                TableDefine mainTableDefine = BusinessFlowServiceHelper.LoadTableDefine(View.Context, tbDefine.FormId, businessInfo.Entrys[0].Key, false);
                // Other entry entities are added to the select so the same query also yields their
                // row ids. The filtered entity is excluded by key, and one already recorded in
                // lstEntityKey is not selected again.
                foreach (Entity earchItem in businessInfo.Entrys)
                {
                    if (earchItem is EntryEntity && earchItem.Key != entity.Key)
                    {
                        TableDefine childTableDefine = BusinessFlowServiceHelper.LoadTableDefine(View.Context, tbDefine.FormId, earchItem.Key, false);
                        if (childTableDefine == null)
                        {
                            continue;
                        }

                        if (!lstEntityKey.Contains(tbDefine.FormId + "_" + earchItem.Key))
                        {
                            string strEntryPk = string.Format("{0}_{1}", earchItem.Key, earchItem.EntryPkFieldName);
                            entityDic[earchItem.Key] = (strEntryPk);
                            paramter.SelectItems.Add(new SelectorItemInfo(strEntryPk));
                            lstEntityKey.Add(tbDefine.FormId + "_" + earchItem.Key);
                        }
                    }
                }

                DynamicObjectCollection retDynamicObjects;
                // A SqlParam exists only when more than 20 ids went into the table-valued
                // parameter.
                if (filterCondition.Item2 == null)
                {
                    retDynamicObjects = QueryServiceHelper.GetDynamicObjectCollection(View.Context, paramter);
                }
                else
                {
                    retDynamicObjects = QueryServiceHelper.GetDynamicObjectCollection(View.Context, paramter,
                        new List<SqlParam> { filterCondition.Item2 });
                }
                // Rebuilds the shape LoadAllInstances expects: entity key → list of (bill id, row
                // id).
                Dictionary<string, List<Tuple<long, long>>> allEntityIds = new Dictionary<string, List<Tuple<long, long>>>();
                foreach (KeyValuePair<string, string> kv in entityDic)
                {
                    List<Tuple<long, long>> billIds = new List<Tuple<long, long>>();
                    allEntityIds[kv.Key] = billIds;

                    foreach (DynamicObject dataRow in retDynamicObjects)
                    {
                        long billId = ObjectUtils.Object2Int64(dataRow[strHeadPk]);
                        long entityId = ObjectUtils.Object2Int64(dataRow[kv.Value]);
                        // Rows whose column converts to 0 are skipped. Tuple equality is by value,
                        // so duplicates from joined rows drop out: (100,5), (100,5), (100,6) give
                        // [(100,5), (100,6)].
                        if (entityId != 0)
                        {
                            Tuple<long, long> tmpBillId = Tuple.Create(billId, entityId);
                            if (!billIds.Contains(tmpBillId))
                            {
                                billIds.Add(tmpBillId);
                            }
                        }
                    }
                }

                // This key always exists because entityDic always holds Entrys[0]. For it, both
                // tuple items come from the head primary key.
                List<long> billIds1 = allEntityIds[businessInfo.Entrys[0].Key].Select(x => x.Item1).ToList();

                // 加载所有实例
                List<BusinessFlowInstance> instances = LoadAllInstances(allEntityIds, businessInfo.Entrys[0], billIds1, businessInfo);

                lstInstance.AddRange(instances);
            }

            return lstInstance;
        }

        /// <summary>
        /// 获取过滤条件
        /// </summary>
        /// <param name="businessInfo">业务对象</param>
        /// <param name="entity">实体内码</param>
        /// <param name="entityIds">实体数据包标示</param>
        /// <returns></returns>
        private Tuple<string, SqlParam> GetFilterCondition(BusinessInfo businessInfo, Entity entity, List<long> entityIds)
        {
            string strFilterClause = "";
            SqlParam sqlParam = null;
            // The head entity filters on the form's primary-key field, and an entry filters on
            // "{entityKey}_{EntryPkFieldName}", the same alias form GetInstances selects.
            if (IsHeadEntity(entity))
            {
                strFilterClause = businessInfo.GetForm().PkFieldName;
            }
            else
            {
                strFilterClause = entity.Key + "_" + entity.EntryPkFieldName;
            }

            // Duplicates are removed first, so count is the number of distinct ids.
            long[] entityIdArr = entityIds.Distinct().ToArray();
            int count = entityIdArr.Count();
            string filter = string.Empty;
            // With column FID, one id 5 gives " FID = 5 ", and ids 5, 6, 7 give " FID IN (5,6,7)
            // ".
            if (count == 1)
            {
                filter = string.Format(" {0} = {1} ", strFilterClause, entityIdArr[0]);
            }
            else if (count <= 20)
            {
                filter = string.Format(" {0} IN ({1}) ", strFilterClause, string.Join<long>(",", entityIdArr));
            }
            else//大于20
            {
                // Above 20 ids, the ids are not inlined but passed as the udt_inttable parameter
                // @FID and matched through an EXISTS subquery from
                // StringUtils.GetSqlWithCardinality.
                var columnName = "@FID";
                var sql = StringUtils.GetSqlWithCardinality(count, columnName, 1, false);
                filter = string.Format(" EXISTS ( {0} WHERE b.FID = {1} ))", sql, strFilterClause);
                sqlParam = new SqlParam(columnName, KDDbType.udt_inttable, entityIdArr);
            }

            // Item2 is null except on the table-valued path, and GetInstances uses that to pick
            // the query overload.
            return Tuple.Create(filter, sqlParam);

        }


        /// <summary>
        /// 搜索节点树这个节点的所有末尾节点，如果当前节点已经为末尾节点，返回当前节点
        /// </summary>
        /// <param name="lstEndNotes"></param>
        /// <param name="parentNode"></param>
        private void CollectEndNode(ref List<RouteTreeNode> lstEndNotes, RouteTreeNode parentNode)
        {
            // Appends the leaves under each child of parentNode. parentNode itself is never added,
            // even when it has no children.
            foreach (var item in parentNode.ChildNodes)
            {
                lstEndNotes.AddRange(SearchEndNode(item));
            }
        }

        /// <summary>
        /// 查找末尾节点
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private List<RouteTreeNode> SearchEndNode(RouteTreeNode item)
        {
            // A node with null or empty ChildNodes is its own leaf. Otherwise the leaves of each
            // child are concatenated in order, so A→(B, C→D) yields [B, D].
            if (item.ChildNodes == null || item.ChildNodes.Count == 0)
            {
                return new List<RouteTreeNode> { item };
            }

            List<RouteTreeNode> retList = new List<RouteTreeNode>();
            foreach (var child in item.ChildNodes)
            {
                retList.AddRange(SearchEndNode(child));
            }

            return retList;
        }

        /// <summary>
        /// 根据实体内码加载实例（以实体头内码为驱动）
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="entityKey"></param>
        /// <param name="entityIds"></param>
        /// <returns></returns>
        private List<BusinessFlowInstance> LoadInstancesByEntryIds(string formId, string entityKey, long[] entityIds)
        {
            // 根据实体内码加载实例
            var serviceArgs = new LoadInstancesByEntityIdArgs(formId, entityKey, entityIds);
            // With LoadByMasterId set, the returned instances are grouped by MasterId in
            // MergeInstances, one result per master.
            serviceArgs.LoadByMasterId = true;
            BusinessFlowInstanceCollection instances = BusinessFlowDataServiceHelper.LoadInstancesByEntityId(
                View.Context, serviceArgs);
            if (instances == null || instances.Count == 0)
            {
                return new List<BusinessFlowInstance>();
            }
            // 将查询出来的实例按MasterId 合并
            return MergeInstances(instances);
        }

        /// <summary>
        /// 将查询出来的实例按MasterId 合并，主实例与合并的实例之间什么也不做
        /// </summary>
        /// <param name="instances"></param>
        /// <returns></returns>
        private List<BusinessFlowInstance> MergeInstances(BusinessFlowInstanceCollection instances)
        {
            var retInstances = new List<BusinessFlowInstance>();
            var dicInstances = new Dictionary<string, List<BusinessFlowInstance>>();
            foreach (var instance in instances)
            {
                List<BusinessFlowInstance> groupInstances = null;
                // Groups instances by MasterId, creating the group list the first time a MasterId
                // is seen.
                if (!dicInstances.TryGetValue(instance.MasterId, out groupInstances))
                {
                    groupInstances = new List<BusinessFlowInstance>();
                    dicInstances[instance.MasterId] = groupInstances;
                }
                groupInstances.Add(instance);
            }

            foreach (var item in dicInstances)
            {
                var groupInstances = item.Value;
                // A group returns null, and contributes nothing, when it has no master instance
                // with a FirstNode.
                var instance = JoinGroupRouteTree(groupInstances);
                if (instance != null)
                {
                    retInstances.Add(instance);
                }
            }

            return retInstances;
        }

        /// <summary>
        /// 将一组相关的实例连接成一个整体，目前各实例之间是孤立的
        /// </summary>
        /// <param name="groupInstances"></param>
        /// <returns></returns>
        private BusinessFlowInstance JoinGroupRouteTree(List<BusinessFlowInstance> groupInstances)
        {
            BusinessFlowInstance retInstance = null;
            for (int i = 0; i < groupInstances.Count; i++)
            {
                BusinessFlowInstance childInstance = groupInstances[i];
                RouteTreeNode childInstanceNode = childInstance.FirstNode;//当前节点
                if (childInstanceNode == null)
                {
                    continue;
                }
                // The master is the instance whose Id equals its MasterId, compared
                // case-insensitively. If several match, the last one wins.
                if (StringUtils.EqualsIgnoreCase(childInstance.Id, childInstance.MasterId))
                {//当前实例是主实例，其他的实例都挂到这个上面去                    
                    retInstance = childInstance;
                }
                else
                {
                    // The inner loop scans the whole group, not just the master, so a non-master
                    // tree is grafted wherever its first node's Id appears, and the master's
                    // position in the list does not matter.
                    for (int j = 0; j < groupInstances.Count; j++)
                    {
                        if (i == j)
                        {//自己不挂自己       
                            continue;
                        }

                        BusinessFlowInstance parentInstance = groupInstances[j];
                        RouteTreeNode parentInstanceNode = parentInstance.FirstNode;//当前节点
                        if (parentInstanceNode == null)
                        {
                            continue;
                        }

                        JoinRouteTreeNode(childInstanceNode, parentInstanceNode);
                    }
                }
            }
            return retInstance;
        }

        /// <summary>
        /// 合并路由树，只是在最后一个节点挂上另外一路由树的第一个节点，不操作最最后一个节点的父子关系
        /// </summary>
        /// <param name="childInstanceNode"></param>
        /// <param name="parentInstanceNode"></param>
        private void JoinRouteTreeNode(RouteTreeNode childInstanceNode, RouteTreeNode parentInstanceNode)
        {
            List<RouteTreeNode> lstNode = new List<RouteTreeNode>();
            // Collects every node in the parent tree whose Id matches the child tree's first node.
            parentInstanceNode.SearchChildNodes(childInstanceNode.Id, ref lstNode);
            foreach (var item in lstNode)
            {
                // Only the children of childInstanceNode are attached, because the matched node
                // already stands for it. Example: master A→B and other tree B→C: B is found in the
                // master, and C goes under the master's B unless that B already has a child with
                // C's CId.
                foreach (var childInstNode in childInstanceNode.ChildNodes)
                {
                    //路由节点的实例ID、ID、CID可能会不同，所以谁只在路由挂节点的时候，不能简单判断ID是否相等，而是判断业务
                    //主键是否相同
                    var childNode = item.ChildNodes.FirstOrDefault(y => y.Id.CId.EqualsIgnoreCase(childInstNode.Id.CId));

                    if (childNode == null)
                    {
                        // The same node object is attached, and its ParentNode is repointed to the
                        // latest node it was hung under.
                        item.ChildNodes.Add(childInstNode);
                        childInstNode.ParentNode = item;
                    }
                }
            }
        }

        /// <summary>
        /// 剔除与本单无实际关联关系的节点
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="entityKey"></param>
        /// <param name="entityIds"></param>
        /// <param name="instances"></param>
        /// <returns></returns>
        private List<BusinessFlowInstance> RemoveJointlessNodes(string formId, string entityKey, long[] entityIds, List<BusinessFlowInstance> instances)
        {
            var retInstances = new List<BusinessFlowInstance>();

            if (instances == null || instances.Count == 0)
            {
                return retInstances;
            }

            // Node ids carry a table name, so the form and entity are turned into a table name
            // once for the whole batch. An unknown pair gives an empty name.
            string tableNumber = LoadTableNumber(formId, entityKey);

            foreach (var instance in instances)
            {
                // Instances with no FirstNode or no children are dropped rather than returned.
                if (instance.FirstNode == null || instance.FirstNode.ChildNodes.Count == 0)
                {
                    continue;
                }
                // Cleared for each instance so HandlerLeftNodes sweeps only the nodes pruned from
                // this tree.
                _removeedNodes.Clear();
                var success = RemoveJointlessChildNodes(instance.FirstNode, tableNumber, entityIds);
                // False means no branch reaches a selected row of this table, so the whole
                // instance is dropped.
                if (!success)
                {
                    continue;
                }

                if (_removeedNodes.Count() > 0)
                {
                    HandlerLeftNodes(instance.FirstNode);
                }

                retInstances.Add(instance);

            }

            return retInstances;
        }

        /// <summary>
        /// 修复删除节点后，对应的父子关系
        /// </summary>
        /// <param name="parendNode"></param>
        private void HandlerLeftNodes(RouteTreeNode parendNode)
        {
            // Pruning unlinks a node only from the parent it was reached through. Grafting can
            // hang one node object under several parents, and AllChildNodes is kept alongside
            // ChildNodes. This walk therefore removes any remaining link to a pruned node from
            // both lists and recurses into the nodes that stay, iterating over copies because it
            // removes as it goes.
            if (parendNode.ChildNodes != null && parendNode.ChildNodes.Count > 0)
            {
                List<RouteTreeNode> lstChild = new List<RouteTreeNode>(parendNode.ChildNodes);
                foreach (RouteTreeNode node in lstChild)
                {
                    if (_removeedNodes.Contains(node))
                    {
                        parendNode.ChildNodes.Remove(node);
                    }
                    else
                    {
                        HandlerLeftNodes(node);
                    }
                }
            }

            if (parendNode.AllChildNodes != null && parendNode.AllChildNodes.Count > 0)
            {
                List<RouteTreeNode> lstChild = new List<RouteTreeNode>(parendNode.AllChildNodes);
                foreach (RouteTreeNode node in lstChild)
                {
                    if (_removeedNodes.Contains(node))
                    {
                        parendNode.AllChildNodes.Remove(node);
                    }
                    else
                    {
                        HandlerLeftNodes(node);
                    }
                }
            }
        }

        /// <summary>
        /// Receives each node at which RemoveJointlessChildNodes found a selected row.
        /// </summary>
        private List<RouteTreeNode> _researchedNodes = new List<RouteTreeNode>();

        /// <summary>
        /// Holds "FormId_entityKey" strings for entities already handled in GetInstances. It is
        /// shared by every GetInstances call on this object.
        /// </summary>
        private List<string> lstEntityKey = new List<string>();

        /// <summary>
        ///递归搜索这个节点下的所有子节点，如果其中包含指定表的指定实体内码数据包，说明这些数据是关联，如果没有，删除此打分支
        /// </summary>
        /// <param name="parendNode"></param>
        /// <param name="tableNumber"></param>
        /// <param name="entityIds"></param>
        private bool RemoveJointlessChildNodes(RouteTreeNode parendNode, string tableNumber, long[] entityIds)
        {
            // A node in the target table holding one of the ids keeps its whole subtree without
            // further descent. The table name compares case-insensitively.
            if (parendNode.Id.Tbl.EqualsIgnoreCase(tableNumber) && entityIds.Contains(parendNode.Id.EId))
            {
                _researchedNodes.Add(parendNode);
                return true;
            }
            // A leaf that is not a match does not lead to a selected row.
            if (parendNode.ChildNodes == null || parendNode.ChildNodes.Count == 0)
            {
                return false;
            }
            // Copied because failed children are removed from ChildNodes inside the loop.
            List<RouteTreeNode> lstChild = new List<RouteTreeNode>(parendNode.ChildNodes);
            foreach (var item in lstChild)
            {
                // Example: R→(X→Y, Z) with only Y matching: Z returns false and is removed from R,
                // while X returns true through Y, so R is kept as R→X→Y.
                var success = RemoveJointlessChildNodes(item, tableNumber, entityIds);
                if (!success)
                {
                    parendNode.ChildNodes.Remove(item);
                    // Both child lists are updated, and the node is recorded so HandlerLeftNodes
                    // can remove any other links to it.
                    parendNode.AllChildNodes.Remove(item);
                    _removeedNodes.Add(item);
                }
            }

            // A parent whose children were all pruned is itself unrelated, which lets pruning
            // propagate upward.
            if (parendNode.ChildNodes.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Nodes pruned from the current instance: cleared in RemoveJointlessNodes, filled by
        /// RemoveJointlessChildNodes, read by HandlerLeftNodes.
        /// </summary>
        private List<RouteTreeNode> _removeedNodes = new List<RouteTreeNode>();

        /// <summary>
        /// 根据表单标识和实体内码获取相应表名
        /// </summary>
        /// <param name="formId">表单内码</param>
        /// <param name="entityKey">实体内码</param>
        /// <returns></returns>
        private string LoadTableNumber(string formId, string entityKey)
        {
            var tableDefine = BusinessFlowServiceHelper.LoadTableDefine(View.Context, formId, entityKey);
            if (tableDefine == null)
            {
                // An empty name is returned when the form and entity have no table definition.
                return "";
            }

            return tableDefine.TableNumber;
        }
    }
}
