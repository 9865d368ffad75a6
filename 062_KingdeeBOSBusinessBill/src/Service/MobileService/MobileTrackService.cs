/*
 * Turns one document's link entries into business-flow route trees, sorts the tree nodes into
 * upstream, downstream and current-document groups keyed by target form, and then opens either a
 * single related bill or a tracking list on a mobile view. GetTrackListByPkValue must run first:
 * it clears and refills Nodes, UpLookupNodeDict, DownLookupNodeDict, CurrNodeDict, BillNodeDict
 * and the private entry map, and ShowTrackForm reads only those groups. Business models and flow
 * table definitions are cached per instance in concurrent dictionaries. Before a bill is opened, a
 * data-rule check and function permission checks run, and failures are reported through the view.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Business.Bill.Operation;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Model.DynamicForm;
using Enum_LookUpType = Kingdee.BOS.BusinessEntity.BillTrack.ViewLinkDataParameter.Enum_LookUpType;

namespace Kingdee.BOS.Business.Bill.Service.MobileService
{
    /// <summary>
    /// Holds state for a single view; the lookup groups always describe the document passed to the
    /// most recent GetTrackListByPkValue call.
    /// </summary>
    public class MobileTrackService
    {
        private readonly IDynamicFormView _view;
        /// <summary>
        /// 当前单据的FormId
        /// </summary>
        private string _formId;
        /// <summary>
        /// 当前业务主键
        /// </summary>
        private string _pkValue;

        /// <summary>
        /// 查询类型,上查/下查...
        /// </summary>
        private Enum_LookUpType? _lookUpType = null;
        /// <summary>
        /// 是否启用单据查询权限控制
        /// </summary>
        private bool? _isEnableBFPermission = null;

        /// <summary>
        /// 动态表单
        /// </summary>
        public IDynamicFormView View { get { return _view; } }
        /// <summary>
        /// 当前线程上下文
        /// </summary>
        public Context Ctx { get { return View?.Context; } }

        /// <summary>
        /// 是否启用单据查询权限控制
        /// </summary>
        public bool IsEnableBFPermission
        {
            get
            {
                // The system parameter is read at most once per instance while it has a value, and
                // later reads reuse the stored result.
                if (!_isEnableBFPermission.HasValue)
                {
                    _isEnableBFPermission = SystemParameterServiceHelper.IsEnableBFPermission(Ctx);
                }
                // An unset value counts as disabled, so the permission filtering in
                // GetTrackQueryParameter and the check in CheckListViewPermission are skipped.
                if (!_isEnableBFPermission.HasValue)
                {
                    return false;
                }
                return _isEnableBFPermission.Value;
            }
        }

        /// <summary>
        /// 已下载表单定义
        /// </summary>
        private ConcurrentDictionary<string, TableDefine> _tableDefineDict = new ConcurrentDictionary<string, TableDefine>();
        /// <summary>
        /// 业务模型缓存
        /// </summary>
        private ConcurrentDictionary<string, BusinessInfo> _businessInfoDict = new ConcurrentDictionary<string, BusinessInfo>();

        /// <summary>
        /// Every route node whose table definition loaded, in depth-first visit order, gathered
        /// across all flow instances of all link entities.
        /// </summary>
        public List<RouteTreeNodeWithTableDefine> Nodes = new List<RouteTreeNodeWithTableDefine>();
        /// <summary>
        /// 上查单据Dict
        /// </summary>
        public readonly ConcurrentDictionary<string, List<RouteTreeNodeWithTableDefine>> UpLookupNodeDict = new ConcurrentDictionary<string, List<RouteTreeNodeWithTableDefine>>();
        /// <summary>
        /// 下查单据Dict
        /// </summary>
        public readonly ConcurrentDictionary<string, List<RouteTreeNodeWithTableDefine>> DownLookupNodeDict = new ConcurrentDictionary<string, List<RouteTreeNodeWithTableDefine>>();
        /// <summary>
        /// 当前单据dict
        /// </summary>
        public readonly ConcurrentDictionary<string, RouteTreeNodeWithTableDefine> CurrNodeDict = new ConcurrentDictionary<string, RouteTreeNodeWithTableDefine>();
        /// <summary>
        /// 非分录表关系
        /// </summary>
        public readonly ConcurrentDictionary<string, RouteTreeNodeWithTableDefine> BillNodeDict = new ConcurrentDictionary<string, RouteTreeNodeWithTableDefine>();
        /// <summary>
        /// 当前业务流节点的关联的分录ID
        /// CId:EntityKey, Id: EntityId
        /// </summary>
        private readonly ConcurrentDictionary<string, Tuple<long, long>> _currEntityDict = new ConcurrentDictionary<string, Tuple<long, long>>();

        /// <summary>
        /// Nearly every member needs the view for its context, messages and navigation; Ctx returns
        /// null when the view is null.
        /// </summary>
        public MobileTrackService(IDynamicFormView view)
        {
            _view = view;
        }

        #region ---Business
        /// <summary>
        /// 获取BusinessInfo
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <returns></returns>
        public BusinessInfo LoadBusinessInfo(string formId)
        {
            BusinessInfo businessInfo;
            // Entries are never evicted, so a form's business model is fetched once for the
            // lifetime of this instance.
            if (_businessInfoDict.TryGetValue(formId, out businessInfo))
            {
                return businessInfo;
            }
            var metaData = GetFormMetadata(formId);
            businessInfo = metaData.BusinessInfo;
            _businessInfoDict[formId] = businessInfo;
            return businessInfo;
        }

        public FormMetadata GetFormMetadata(string formId)
        {
            // Nothing is stored here, so GetNodeBillDataCount and LoadBusinessInfo each go to the
            // platform metadata cache.
            var metaData = FormMetaDataCache.GetCachedFormMetaData(Ctx, formId);
            return metaData;
        }
        #endregion

        #region ---业务流关系下载
        public void GetTrackListByPkValue(string formId, string pkValue)
        {
            // With a blank key the method returns before the clears below, so the groups from the
            // previous document stay in place.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkValue))
            {
                return;
            }
            // Kept so that ShowTrackList can pass the source document, rather than the target, to
            // the list form.
            _formId = formId;
            _pkValue = pkValue;
            //关联节点
            Nodes.Clear();
            //下查
            DownLookupNodeDict.Clear();
            //上查
            UpLookupNodeDict.Clear();
            // Every group is reset so that nodes found for an earlier document never mix with this
            // one.
            CurrNodeDict.Clear();
            BillNodeDict.Clear();
            _currEntityDict.Clear();

            BusinessInfo businessInfo = LoadBusinessInfo(formId);
            var linkEntities = GetLinkEntitys(businessInfo);
            var headEntity = businessInfo.Entrys.FirstOrDefault((entity) => { return entity is HeadEntity; });
            DynamicObject headObj = BusinessDataServiceHelper.LoadSingle(Ctx, pkValue, businessInfo.GetDynamicObjectType());
            // The map is keyed by upper-case entity key and holds tuples whose second item is the
            // entry id used below.
            var entityLinkIds = TrackHelper.GetLinkIds(Ctx, businessInfo, headObj);
            // Receives the same map before the loop reads it.
            TrackHelper.GetAllLinkEntityIds(View, headEntity, linkEntities, entityLinkIds);
            foreach (var entity in linkEntities)
            {
                List<long> linkIds = new List<long>();
                // Only entry-level link entities are queried; header and sub-header entities have
                // no per-entry flow rows.
                if (entity is HeadEntity || entity is SubHeadEntity)
                {
                    continue;
                }
                // The upper-cased key is used both for the table lookup and for the map lookup, so
                // the map keys must also be upper case to match.
                var entityKey = entity.Key.ToUpperInvariant();
                //查询单据类型
                var tableDefine = BusinessFlowDataServiceHelper.GetExistTableDefinition(Ctx, formId, entityKey);
                // Without a registered flow table there is no table number to build node keys, and
                // no instances can be looked up, so the entity is skipped.
                if (tableDefine == null || tableDefine.TableNumber.IsNullOrEmpty())
                {
                    continue;
                }
                var tableNumber = tableDefine.TableNumber;

                //获取分录内码
                entityLinkIds.TryGetValue(entityKey, out List<Tuple<long, long>> entityIds);
                if (entityIds == null || entityIds.Count < 1)
                {
                    continue;
                }
                foreach (var linkId in entityIds)
                {
                    // The key takes the form table number, comma, entry id; table T100 with entry
                    // 5 gives "T100,5". SerarchTargetFormNodes compares each route node's Id.CId
                    // with these keys to spot nodes that belong to the current document.
                    string nodeCId = string.Format("{0},{1}", tableNumber, linkId.Item2);
                    _currEntityDict[nodeCId] = linkId;
                    linkIds.Add(linkId.Item2);
                }
                // Duplicate entry ids are dropped before the flow query.
                var eIds = linkIds.Distinct().ToArray();
                //根据分录内码查询业务流
                var loadArgs = new LoadInstancesByEntityIdArgs(formId, entityKey, eIds);
                loadArgs.LoadByMasterId = true;
                var flowInstanceCollection = BusinessFlowDataServiceHelper.LoadInstancesByEntityId(Ctx, loadArgs);
                //解析数据
                foreach (var item in flowInstanceCollection)
                {
                    // Each instance's tree is walked from its first node, and the results of every
                    // entity and instance build up in the same groups.
                    SerarchTargetFormNodes(item.FirstNode);
                }
            }
        }

        /// <summary>
        /// 寻找业务流追踪的路由节点
        /// </summary>
        /// <param name="parentNode"></param>
        private void SerarchTargetFormNodes(RouteTreeNode parentNode)
        {
            // Pre-order walk: a node is put into BillNodeDict before its children are visited, so
            // when a child belongs to the current document its parent is already there to be added
            // as an upstream node. A node whose table definition fails to load is not recorded,
            // and no up or down link is made through it, but its children are still visited.
            TableDefine tableDefine = LoadTableDefine(parentNode.Id.Tbl);
            if (tableDefine != null)
            {
                RouteTreeNodeWithTableDefine targetNode = new RouteTreeNodeWithTableDefine(parentNode, tableDefine);
                Nodes.Add(targetNode);
                BillNodeDict[targetNode.RouteTreeNode.Id.CId] = targetNode;
                if (_currEntityDict.ContainsKey(parentNode.Id.CId))
                {
                    CurrNodeDict[parentNode.Id.CId] = targetNode;
                    if (parentNode.ParentNode != null && parentNode.ParentNode.Id != null && BillNodeDict.ContainsKey(parentNode.ParentNode.Id.CId))
                    {
                        var upNodeWithTableDefine = BillNodeDict[parentNode.ParentNode.Id.CId];
                        AddNodeToNodeDict(UpLookupNodeDict, upNodeWithTableDefine);
                    }
                }
                // A node whose parent belongs to the current document is a downstream target; with
                // parent "T100,5" held in CurrNodeDict, this child joins DownLookupNodeDict under
                // its own FormId.
                if (parentNode.ParentNode != null && parentNode.ParentNode.Id != null && CurrNodeDict.ContainsKey(parentNode.ParentNode.Id.CId))
                {
                    AddNodeToNodeDict(DownLookupNodeDict, targetNode);
                }
            }

            if (parentNode.ChildNodes.Count == 0)
            {
                return;
            }
            foreach (var childNode in parentNode.ChildNodes)
            {
                SerarchTargetFormNodes(childNode);
            }
        }

        /// <summary>
        /// Groups nodes by target FormId, appending without removing duplicates; adding two nodes
        /// of form X leaves one key X with a list of two. A parent with several current-document
        /// children is therefore listed more than once, and counts later go through distinct entry
        /// ids.
        /// </summary>
        private void AddNodeToNodeDict(ConcurrentDictionary<string, List<RouteTreeNodeWithTableDefine>> dict, RouteTreeNodeWithTableDefine node)
        {
            if (dict == null || node == null || node.TableDefine == null)
            {
                return;
            }

            dict.TryGetValue(node.TableDefine.FormId, out List<RouteTreeNodeWithTableDefine> list);
            if (list == null)
            {
                list = new List<RouteTreeNodeWithTableDefine>();
            }
            list.Add(node);
            dict[node.TableDefine.FormId] = list;
        }
        #endregion ---业务流关系处理
        /// <summary>
        /// Collects the parent entity of each link entity defined in the form's link set; keys that
        /// do not resolve are skipped and shared parents are added again. Returns an empty list
        /// when the form has no link set.
        /// </summary>
        public static List<Entity> GetLinkEntitys(BusinessInfo info)
        {
            Form form = info.GetForm();
            List<Entity> linkEntities = new List<Entity>();
            if (form.LinkSet != null && form.LinkSet.LinkEntitys != null)
                info.GetForm().LinkSet.LinkEntitys
                    .ForEach(linkEntity => {
                        string parentEntityKey = "";
                        Entity parentEntity = null;

                        parentEntityKey = linkEntity.ParentEntityKey;
                        parentEntity = info.GetEntity(parentEntityKey);
                        if (parentEntity != null)
                            linkEntities.Add(parentEntity);
                    });
            return linkEntities;
        }

        /// <summary>
        /// Only loaded definitions are cached, so a table number with no definition is queried
        /// again every time it is met.
        /// </summary>
        private TableDefine LoadTableDefine(string tableNumber)
        {
            TableDefine def = null;
            if (_tableDefineDict.TryGetValue(tableNumber, out def))
            {
                return def;
            }
            def = BusinessFlowServiceHelper.LoadTableDefine(Ctx, tableNumber);
            if (def != null)
            {
                _tableDefineDict[tableNumber] = def;
                return def;
            }
            return null;
        }

        /// <summary>
        /// 跳转追踪列表
        /// </summary>
        /// <param name="type">
        /// Enum_LookUpType.UpSearch:上查
        /// Enum_LookUpType.DownSearch:下查
        /// 其他:不处理
        /// </param>
        public void ShowTrackForm(Enum_LookUpType? type)
        {
            // The type is stored even when it is neither up nor down; in that case, and for null,
            // nothing is shown.
            _lookUpType = type;
            switch (type)
            {
                case Enum_LookUpType.UpSearch:
                    ShowUpTrackForm();
                    break;
                case Enum_LookUpType.DownSearch:
                    ShowDownTrackForm();
                    break;
            }
        }

        /// <summary>
        /// 上查操作
        /// </summary>
        public void ShowUpTrackForm()
        {
            _lookUpType = Enum_LookUpType.UpSearch;
            ShowTrackForm(UpLookupNodeDict);
        }

        /// <summary>
        /// 显示追踪单据
        /// </summary>
        /// <param name="nodeDict"></param>
        private void ShowTrackForm(ConcurrentDictionary<string, List<RouteTreeNodeWithTableDefine>> nodeDict)
        {
            // Chooses between opening one bill and opening the list. When exactly one target form
            // is linked, a single node opens directly. With several nodes, the distinct bills
            // behind their entry ids are counted in the database; three nodes whose entries all
            // belong to one bill give a count of 1, and the first usable node is opened. Any other
            // count, including 0, falls through to the list.
            if (nodeDict == null || nodeDict.Count < 1)
            {
                View.ShowMessage(ResManager.LoadKDString("没有关联业务数据!", "002012030021061", SubSystemType.BOS), MessageBoxType.Notice);
                return;
            }
            if (nodeDict.Count == 1 && nodeDict.Values.Count == 1)//表名只关联一个，但关联的节点可能有多个，是否进行进一步判断需要根据实际进行处理
            {
                var kv = nodeDict.FirstOrDefault();
                //表关联的节点数
                var tbNodeCount = kv.Value.Count;
                var rtNode = GetFirstNode(kv.Value);
                if (tbNodeCount > 1 && rtNode != null && rtNode.TableDefine != null)
                {
                    string aimFormId = GetNodeFormId(rtNode);//获取目的表单标识
                    if (tbNodeCount > 1)
                    {
                        var aimEntityKey = (rtNode).TableDefine.EntityKey;
                        tbNodeCount = GetNodeBillDataCount(aimFormId, aimEntityKey, kv.Value);
                    }
                }

                // If no node has a usable table definition, rtNode is null, and ShowBillForm(node)
                // returns without showing anything.
                if (tbNodeCount == 1)
                {
                    ShowBillForm(rtNode);
                    return;
                }
            }

            ShowTrackList();
        }

        /// <summary>
        /// 获取节点关联的单据个数
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="entityKey"></param>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        public int GetNodeBillDataCount(string formId, string entityKey, List<RouteTreeNodeWithTableDefine> nodeList)
        {
            // Any missing input or metadata gives 0, which makes ShowTrackForm open the list
            // instead of a bill.
            int count = 0;
            if (formId.IsEmpty() || entityKey.IsNullOrEmpty() || nodeList == null || nodeList.Count < 1)
            {
                return count;
            }
            FormMetadata formMetadata = GetFormMetadata(formId);
            if (formMetadata == null)
            {
                return count;
            }
            BusinessInfo businessInfo = formMetadata.BusinessInfo;
            if (businessInfo == null)
            {
                return count;
            }
            List<long> entryIds = GetEntryIds(nodeList);
            if (entryIds == null || entryIds.Count < 1)
            {
                return count;
            }

            count = GetBillDataCountByEntity(businessInfo, entityKey, entryIds);
            return count;
        }

        /// <summary>
        /// 下查操作
        /// </summary>
        public void ShowDownTrackForm()
        {
            _lookUpType = Enum_LookUpType.DownSearch;
            //业务流可能存在多条路径
            ShowTrackForm(DownLookupNodeDict);
        }

        /// <summary>
        /// 跳转单据界面
        /// </summary>
        /// <param name="node"></param>
        public void ShowBillForm(RouteTreeNodeWithTableDefine node)
        {
            // The node's EId is an entry id, not a bill key, so the tracking query resolves it to
            // its bill; the bill's own primary key is then read from the result.
            if (node == null || node.RouteTreeNode == null || node.RouteTreeNode.Id == null)
            {
                return;
            }
            var pkValue = node.RouteTreeNode.Id.EId;
            var formId = node.TableDefine.FormId;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkValue))
            {
                return;
            }
            BusinessInfo businessInfo = LoadBusinessInfo(formId);
            var pkIds = new List<long>() { pkValue };
            string entityKey = node.TableDefine.EntityKey;
            DynamicObjectType objectType = businessInfo.GetDynamicObjectType();
            var billData = GetBillDataByEntity(businessInfo, entityKey, pkIds);
            if (billData == null || billData.Length == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("单据不存在，可能已经被清理！", "002546000003783", SubSystemType.BOS), MessageBoxType.Notice);
                return;
            }
            var bill = billData.FirstOrDefault();
            if (bill == null)
            {
                return;
            }
            // The header primary key is taken from the object type, so the form opened later
            // receives the bill key, not the entry id.
            string primaryKey = Convert.ToString(bill[objectType.PrimaryKey]);
            // This check runs on the record from the tracking query; ShowBillForm(formId,
            // primaryKey) reloads the bill and checks again before opening it.
            if (!CheckBillViewPermission(Ctx, View, businessInfo, bill))
            {
                return;
            }
            ShowBillForm(formId, primaryKey);
        }

        /// <summary>
        /// Builds the filter straight from the entity and the ids through QueryUtil, with no
        /// flow-table existence check and no permission filtering, unlike the overload without
        /// formId.
        /// </summary>
        public DynamicObject[] GetBillDataByEntity(BusinessInfo businessInfo, string entityKey, List<long> pkIds, string formId, BusinessInfo queryBusiness = null)
        {
            Entity aimEntity = businessInfo.GetEntity(entityKey);
            Tuple<string, SqlParam> filterByEntity = QueryUtil.GetFilterByEntity(aimEntity, pkIds, false);
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter
            {
                FormId = formId,
                FilterClauseWihtKey = filterByEntity.Item1
            };
            if (filterByEntity.Item2 != null)
            {
                queryParam.SqlParams.Add(filterByEntity.Item2);
            }
            //load
            return GetBillData(businessInfo, queryParam, queryBusiness);
        }

        /// <summary>
        /// 普通单据读取的方式
        /// </summary>
        /// <param name="businessInfo"></param>
        /// <param name="searchParam"></param>
        /// <param name="queryBusiness"></param>
        /// <returns></returns>
        private DynamicObject[] GetBillData(BusinessInfo businessInfo, QueryBuilderParemeter searchParam, BusinessInfo queryBusiness
            )
        {
            // When queryBusiness is given, its object type decides which fields are loaded;
            // otherwise the full type of businessInfo is used.
            DynamicObjectType objectType = queryBusiness == null
                ? businessInfo.GetDynamicObjectType()
                : queryBusiness.GetDynamicObjectType();
            DynamicObject[] billData = BusinessDataServiceHelper.Load(View.Context, objectType, searchParam);
            return billData;
        }

        /// <summary>
        /// 先查询台账，如存在则按照台账产生的ID进行查询
        /// </summary>
        /// <param name="businessInfo">BusinessInfo</param>
        /// <param name="entityKey">分录标识</param>
        /// <param name="entityIds">分录内部标识</param>
        /// <returns></returns>
        public DynamicObject[] GetBillDataByEntity(BusinessInfo businessInfo, string entityKey, List<long> entityIds, BusinessInfo queryBusiness = null)
        {
            // The flags are filled by GetTrackQueryParameter, but only its null result is tested,
            // which already covers a filter that could not be built and the case with no tracked
            // data; an empty array is returned then.
            bool bQuery = true;
            bool isExist = false;
            string selectEntityPKName = string.Empty;
            var queryParam = GetTrackQueryParameter(businessInfo, entityKey, entityIds, ref selectEntityPKName, ref bQuery, ref isExist);
            if (queryParam == null)
            {
                return new DynamicObject[0];
            }
            //load
            return GetBillData(businessInfo, queryParam, queryBusiness);
        }

        /// <summary>
        /// 查询符合条件的单据数量
        /// </summary>
        /// <param name="businessInfo">BusinessInfo</param>
        /// <param name="entityKey">分录标识</param>
        /// <param name="entityIds">分录内部标识</param>
        /// <returns></returns>
        private int GetBillDataCountByEntity(BusinessInfo businessInfo, string entityKey, List<long> entityIds)
        {
            // Runs the tracking query as raw SQL and counts the bills. When the primary key is
            // among the selected columns, distinct keys are counted: rows with keys 10, 10 and 11
            // give 2. Otherwise every row counts, so the same rows give 3.
            int count = 0;
            bool bProcess = true;
            bool isExist = false;
            string selectEntityPKName = string.Empty;
            var queryParam = GetTrackQueryParameter(businessInfo, entityKey, entityIds, ref selectEntityPKName, ref bProcess, ref isExist);

            if (queryParam == null || businessInfo == null || !bProcess || !isExist)
            {
                return count;
            }
            var form = businessInfo.GetForm();
            if (form == null)
            {
                return count;
            }

            bool requirePKField = queryParam.SelectItems.Any((item) => { return item.Key.Equals(form.PkFieldName); });
            var queryObject = QueryServiceHelper.GetQueryObject(Ctx, queryParam);
            var sqlInner = queryObject.ToSqlQueryString();
            // The generated SQL is passed through the platform optimizer, using the parameter's
            // parallel-query flag, before it is executed.
            sqlInner = DbQueryUtils.OptimizeSelectSQL(Ctx, sqlInner, queryParam.IsParallelQeury);
            Dictionary<string, bool> billDict = new Dictionary<string, bool>();
            using (IDataReader reader = DBServiceHelper.ExecuteReader(Ctx, sqlInner, queryParam.SqlParams))
            {
                while (reader.Read())
                {
                    if (requirePKField)
                    {
                        string pk = Convert.ToString(reader[form.PkFieldName]);
                        billDict[pk] = true;
                    }
                    count++;
                }
            }
            // An empty key set means either that no key column was selected or that no rows came
            // back; in both cases the raw row count is returned.
            count = billDict.Count == 0 ? count : billDict.Count;
            return count;
        }

        /// <summary>
        /// 获取追踪查询的参数
        /// </summary>
        /// <param name="businessInfo"></param>
        /// <param name="entityKey"></param>
        /// <param name="entityIds"></param>
        /// <param name="selectEntityPKName"></param>
        /// <param name="bQuery"></param>
        /// <param name="isExist"></param>
        /// <returns></returns>
        private QueryBuilderParemeter GetTrackQueryParameter(BusinessInfo businessInfo, string entityKey, List<long> entityIds, ref string selectEntityPKName, ref bool bQuery, ref bool isExist)
        {
            // Flags are reset first so that callers see false for any stage not reached. The order
            // is: build the filter, check that tracked data exists (which also fills
            // resultCollection), then, if enabled, replace the whole parameter with one filtered
            // by data permission from those results. Null means the filter could not be built or
            // nothing exists.
            bQuery = false;
            isExist = false;
            //构造查询参数
            var queryParam = TrackHelper.BuildTrackFilter(businessInfo, entityKey, entityIds, ref bQuery, ref selectEntityPKName);
            if (!bQuery)
            {
                return null;
            }
            //是否存在
            DynamicObjectCollection resultCollection = null;
            isExist = TrackHelper.ExistsTrackerDataExt(Ctx, businessInfo, queryParam, ref resultCollection, null);
            if (!isExist)
            {
                return null;
            }
            //权限
            if (IsEnableBFPermission)
            {
                queryParam = TrackHelper.QueryFilterByDataPermission(Ctx, businessInfo, resultCollection, selectEntityPKName);
            }

            return queryParam;
        }

        /// <summary>
        /// 显示并修改单据
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <param name="pKey">数据主键</param>
        public void ShowBillForm(string formId, string pKey)
        {
            // The bill is loaded in full by primary key so the permission check runs on the
            // complete record before the detail form opens.
            BusinessInfo formInfo = LoadBusinessInfo(formId);
            DynamicObjectType objectType = formInfo.GetDynamicObjectType();
            DynamicObject billData = BusinessDataServiceHelper.LoadSingle(Ctx, pKey, objectType, null);
            if (!CheckBillViewPermission(Ctx, View, formInfo, billData))
            {
                return;
            }
            ShowBillDetail(formId, pKey);
        }

        private void ShowBillDetail(string formId, string pKey)
        {
            // Opens the mobile detail form with the bill key as PKey and the target form id as a
            // custom parameter; the callback does nothing and is not synchronous.
            var para = new MobileShowParameter();
            para.ParentPageId = View.PageId;
            para.PKey = pKey;
            para.FormId = "MOB_TrackBillDetail";
            para.SyncCallBackAction = false;
            para.CustomParams.Add("formId", formId);
            View.ShowForm(para, res => { });
        }

        /// <summary>
        /// 显示追踪列表
        /// </summary>
        private void ShowTrackList()
        {
            // The list form receives the source form id and key plus the lookup direction, from
            // which it can rebuild the same track data.
            var para = new MobileShowParameter();
            para.ParentPageId = View.PageId;
            para.PKey = _pkValue;
            para.FormId = "MOB_Track";
            para.SyncCallBackAction = false;
            para.CustomParams.Add("formId", _formId);
            para.CustomParams.Add("fid", _pkValue);
            para.CustomComplexParams.Add("lookupType", _lookUpType);
            View.ShowForm(para, (res) =>
            {
            });
        }

        /// <summary>
        /// With flow permission control off every form may be listed; otherwise only the form-level
        /// view right is checked, with no record-level check.
        /// </summary>
        public bool CheckListViewPermission(string formId)
        {
            if (!IsEnableBFPermission)
            {
                return true;
            }
            BusinessInfo formInfo = LoadBusinessInfo(formId);
            return CheckViewPermission(Ctx, View, formInfo);
        }

        /// <summary>
        /// 检查指定数据主键的查询权限，包括字段，数据范围等
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="businessInfo"></param>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        public static bool CheckBillViewPermission(Context ctx, IDynamicFormView view, BusinessInfo businessInfo, DynamicObject dataObject)
        {
            // Three stages run in turn: the detail data rule on this primary key, the form's view
            // operation, then the function permission on the record itself. Only the last stage
            // shows a message here; the first two return false as they are reached.
            DynamicObjectType objectType = businessInfo.GetDynamicObjectType();
            string pKey = Convert.ToString(dataObject[objectType.PrimaryKey]);
            //先验证数据权限，如果未通过，直接返回
            List<string> primaryKeys = new List<string>() { pKey };
            if (!MobileBillService.GetAuthDetailDataRulePassed(ctx, businessInfo, primaryKeys))
            {
                return false;
            }
            //验证表单级查看权限
            FormOperation viewOp;
            Form form = businessInfo.GetForm();
            if (!CheckViewPermission(form, out viewOp))
            {
                return false;
            }
            DynamicFormModel model = new DynamicFormModel();
            model.SetContext(ctx, businessInfo, new ForgaldeRoProvider());
            model.DataObject = dataObject;
            List<DynamicObject> detailData = new List<DynamicObject>() { dataObject };
            var permResult = model.FuncPermissionAuth(detailData, viewOp.PermissionItemId, viewOp.Operation, true);
            // Results are matched to the key ignoring case; if no result matches, the record
            // counts as passed.
            var authResult = permResult.FirstOrDefault((item) => { return item.Id.EqualsIgnoreCase(pKey); });
            if (authResult != null && !authResult.Passed)
            {
                if (view != null)
                {
                    view.ShowMessage(authResult.Message, MessageBoxType.Notice);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查业务对象级查看权
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static bool CheckViewPermission(Context ctx, IDynamicFormView view, BusinessInfo businessInfo)
        {
            //验证表单级查看权限
            FormOperation viewOp;
            // Form-level only, with no record. A failed precheck returns false silently; a failed
            // function permission shows a message on the view or, with no view, throws
            // KDException.
            Form form = businessInfo.GetForm();
            if (!CheckViewPermission(form, out viewOp))
            {
                return false;
            }

            BusinessObject boObj = new BusinessObject();
            boObj.Id = form.Id;
            boObj.PermissionControl = form.SupportPermissionControl;
            //动态表单校验
            var authResult = PermissionServiceHelper.FuncPermissionAuth(ctx, boObj, viewOp.PermissionItemId);
            if (!authResult.Passed)
            {
                // The form's display name is put into the localized message so the user sees which
                // form is denied.
                var message = $"{string.Format(ResManager.LoadKDString("您没有{0}的查看权限。", "002013000004728", SubSystemType.BOS), form.Name)}";
                if (view != null)
                {
                    view.ShowMessage(message, MessageBoxType.Notice);
                }
                else
                {
                    throw new KDException("BOS MOBILE MobileTrackService", message);
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// viewOp is assigned before any test, so the out value is set even when false is returned.
        /// False comes back when SupportPermissionControl is not 1 or when the view operation or
        /// its permission item is missing.
        /// </summary>
        private static bool CheckViewPermission(Form form, out FormOperation viewOp)
        {
            viewOp = form.GetOperation(FormOperationEnum.View.ToString());
            if (form.SupportPermissionControl != 1)
            {
                return false;
            }
            if (viewOp == null || viewOp.PermissionItemId.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据节点获取表单标识
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public string GetNodeFormId(RouteTreeNodeWithTableDefine node)
        {
            // An empty string rather than null is returned, so callers can test the result with
            // IsEmpty.
            if (node == null || node.TableDefine == null)
            {
                return string.Empty;
            }
            return node.TableDefine.FormId;
        }

        /// <summary>
        /// 获取第一个节点
        /// </summary>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        public RouteTreeNodeWithTableDefine GetFirstNode(List<RouteTreeNodeWithTableDefine> nodeList)
        {
            // Skips null nodes and nodes without a target form id; returns null when the list is
            // null or no node qualifies.
            if (nodeList != null)
            {
                return nodeList.FirstOrDefault(val => val != null && val.TableDefine != null && !val.TableDefine.FormId.IsEmpty());
            }

            return null;
        }

        /// <summary>
        /// Returns the distinct positive entry ids from the nodes, null for a null list, and an
        /// empty list when none qualify; list items themselves are expected to be non-null.
        /// </summary>
        protected List<long> GetEntryIds(List<RouteTreeNodeWithTableDefine> billNodes)
        {
            if (billNodes == null)
            {
                return null;
            }

            var entryIds = billNodes
                .Where(item => item.RouteTreeNode != null && item.RouteTreeNode.Id != null && item.RouteTreeNode.Id.EId > 0)
                .Select(item => item.RouteTreeNode.Id.EId)
                .Distinct()
                .ToList();
            return entryIds;
        }
    }
}
