/*
 * Collects the bill and row ids that a business-flow tracking starts from, and builds the queries
 * and filters that look up the linked rows. GetLinkIds sends list views to GetListLinkIds and bill
 * views to GetBillLinkIds. Every builder returns a dictionary keyed by the upper-cased entity key:
 * the head entity maps to (billId, billId) pairs and each entry entity maps to (billId, rowId)
 * pairs. Entities without rows are left out of that dictionary. GetAllLinkEntityIds can add
 * entities that are still missing by querying rows of the bills already listed under the head key.
 * BuildTrackFilter, ExistsTrackerDataExt and the data-permission helpers turn id lists into query
 * parameters, switching from an inline IN list to a joined table-valued parameter once the list
 * grows large.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 跟踪辅助DLL
    /// </summary>
    public static class TrackHelper
    {
        #region 初始化流程视图相关

        /// <summary>
        /// Resolves the plug-in proxy from the view's service container; the result is whatever the
        /// view has registered under that type.
        /// </summary>
        public static DynamicFormViewPlugInProxy GetDynamicFormViewProxy(IDynamicFormView view)
        {
            return view.GetService<DynamicFormViewPlugInProxy>();
        }

        /// <summary>
        /// 获取当前界面弹出界面模式
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static ShowType GetShowType(IDynamicFormView view)
        {
            // 参数nullable
            OpenStyle openStyle = view.OpenParameter.GetCustomParameter("openstyle") as OpenStyle;
            // The result stays Default unless the "openstyle" custom parameter is an OpenStyle
            // whose ShowType is FormPopWindow; a missing parameter or one of another type gives
            // null from the as-cast and so falls back to Default.
            ShowType showType = ShowType.Default;
            if (openStyle != null && openStyle.ShowType == ShowType.FormPopWindow)
            {
                showType = ShowType.FormPopWindow;
            }
            return showType;
        }

        /// <summary>
        /// 获取关联的实体集合
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static List<Entity> GetLinkEntitys(IDynamicFormView view)
        {
            // Each link entity declared in the form's LinkSet contributes the entity named by its
            // ParentEntityKey. Keys that do not resolve are skipped, and nothing is de-duplicated,
            // so two link entities with the same parent add that parent twice.
            List<Entity> linkEntities = new List<Entity>();

            // A form without a LinkSet, or with no LinkEntitys in it, yields an empty list.
            if (view.BillBusinessInfo.GetForm().LinkSet != null && view.BillBusinessInfo.GetForm().LinkSet.LinkEntitys != null)
            {
                // 获取关联实体标示集合
                view.BillBusinessInfo.GetForm().LinkSet.LinkEntitys.ForEach(linkEntity =>
                {
                    string entityKey = ""; // 实体关联
                    Entity linkEntity2 = null;
                    // The entity collected is the parent of the link entity, the entry that owns
                    // the link rows, not the link entity itself.
                    entityKey = linkEntity.ParentEntityKey;
                    linkEntity2 = view.BillBusinessInfo.GetEntity(entityKey);
                    if (linkEntity2 != null)
                    {
                        linkEntities.Add(linkEntity2);
                    }
                });
            }

            return linkEntities;
        }

        /// <summary>
        /// 根据主键和单据体分录主键获取关联ID，按单据体分别返回关联信息
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static Dictionary<string, List<Tuple<long, long>>> GetLinkIds(IDynamicFormView view, FormOperation operation, bool wholeBill, out string errorMessage)
        {
            // Only the bill-view branch can set a message; list views always leave it empty.
            errorMessage = string.Empty;
            Dictionary<string, List<Tuple<long, long>>> allEntityIds = new Dictionary<string, List<Tuple<long, long>>>();

            // Any view that is not a list view is cast to IBillView, so callers must pass one or
            // the other or the cast throws.
            if (view is IListView)
            {
                // 工作台--列表界面
                allEntityIds = GetListLinkIds((IListView)view, operation);
            }
            else
            {
                // 表单界面
                allEntityIds = GetBillLinkIds((IBillView)view, wholeBill, out errorMessage);
            }

            // An empty dictionary is turned into null, so callers test for null. For an unsaved
            // bill, GetBillLinkIds returns an empty dictionary, so that null comes with a
            // non-empty errorMessage.
            if (allEntityIds.Count == 0)
            {
                return null;
            }

            return allEntityIds;
        }

        /// <summary>
        /// 根据表头值查询过滤关联单据体数据
        /// </summary>
        /// <param name="view"></param>
        /// <param name="headEntity"></param>
        /// <param name="linkEntities"></param>
        /// <param name="allEntityIds"></param>
        public static void GetAllLinkEntityIds(IDynamicFormView view, Entity headEntity, List<Entity> linkEntities, Dictionary<string, List<Tuple<long, long>>> allEntityIds)
        {
            // 待获取的单据体id集合 待获取的单据体Ids继续往下查找，存在未取值完毕情况
            List<Tuple<long, long>> srcBillEntryIds = null;
            // The head key must already be present, as GetLinkIds adds it; without it nothing is
            // queried. Keys are upper-cased here because every builder stores them that way.
            if (!allEntityIds.TryGetValue(headEntity.Key.ToUpperInvariant(), out srcBillEntryIds))
            {
                return;
            }
            // Item1 of each head pair is the bill id, so srcList holds the bill ids that scope
            // every query below.
            List<long> srcList = new List<long>();
            foreach (var item in srcBillEntryIds)
            {
                srcList.Add(item.Item1);
            }
            foreach (Entity linkEntity in linkEntities)
            {
                if (linkEntity is HeadEntity || linkEntity is SubHeadEntity)
                {
                    continue;
                }
                string linkKey = linkEntity.Key.ToUpperInvariant();
                // An entity that already has pairs, taken from the selection or the model, is kept
                // as it is; Dictionary.Add below would also throw on a duplicate key.
                if (allEntityIds.Keys.Contains(linkKey))
                {
                    continue;
                }
                var entryIds = new List<Tuple<long, long>>();

                var parameter = new QueryBuilderParemeter();
                parameter.FormId = view.BillBusinessInfo.GetForm().Id;
                // Limits the query to the bills found under the head key; an empty srcList gives a
                // filter that matches nothing.
                parameter.FilterClauseWihtKey = BuildEntityFilter(view.BillBusinessInfo, srcList);
                parameter.BusinessInfo = view.BillBusinessInfo;
                parameter.SelectItems = new List<SelectorItemInfo>();
                parameter.SelectItems.Add(new SelectorItemInfo(view.BillBusinessInfo.GetForm().PkFieldName));     // 源单主键
                // Column 0 of each result row is the bill id and column 1 is this entity's entry
                // primary key, addressed as "<entity key>_<entry pk field>" through the query
                // builder.
                parameter.SelectItems.Add(new SelectorItemInfo($"{linkEntity.Key}_{linkEntity.EntryPkFieldName}")); // 关联单主键
                var collection = QueryServiceHelper.GetDynamicObjectCollection(view.Context, parameter);
                foreach (var dataObject in collection)
                {
                    long headId = Convert.ToInt64(dataObject[0]);
                    long entryId = Convert.ToInt64(dataObject[1]);
                    entryIds.Add(new Tuple<long, long>(headId, entryId));
                }
                // Only entities that returned rows are added, which keeps the no-empty-list rule
                // shared by the other builders.
                if (entryIds.Count > 0)
                {
                    allEntityIds.Add(linkKey, entryIds);
                }
            }
        }

        private static string BuildEntityFilter(BusinessInfo businessInfo, List<long> billIds)
        {
            // With pk field "FID" and ids [5, 9] the result is " FID IN (5,9) ". A missing pk
            // name, or a null or empty id list, gives " 1 != 1 ", which matches no rows, so the
            // query returns nothing instead of every bill.
            var pkFieldName = "";
            pkFieldName = businessInfo.GetForm().PkFieldName;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkFieldName) || billIds == null || billIds.Count < 1)
            {
                return " 1 != 1 ";
            }
            var strSql = string.Format(" {0} IN ({1}) ", pkFieldName, string.Join(",", billIds));
            return strSql;
        }

        /// <summary>
        /// 根据主键查询参照关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Dictionary<string, List<Tuple<long, long>>> GetLinkIds(Context ctx, BusinessInfo info, DynamicObject obj)
        {
            // Builds the same dictionary from a bill object that is already loaded, with no view:
            // the head maps to (id, id), and each entry and sub-entry row id is paired with the
            // bill id.
            Dictionary<string, List<Tuple<long, long>>> allEntityIds = new Dictionary<string, List<Tuple<long, long>>>();
            // The business info must contain a head entity, because its Key is read directly.
            Entity headEntity = info.Entrys.FirstOrDefault(entity => entity is HeadEntity);
            long headId = Convert.ToInt64(obj["Id"]);
            List<Tuple<long, long>> headEntityIds = new List<Tuple<long, long>>();
            headEntityIds.Add(new Tuple<long, long>(headId, headId));
            allEntityIds.Add(headEntity.Key.ToUpperInvariant(), headEntityIds);

            var srcBillEntryIds = new List<long>();
            var linkEntryIds = new List<Tuple<long, long>>();
            foreach (Entity linkEntity in info.Entrys)
            {
                if (linkEntity is HeadEntity || linkEntity is SubHeadEntity)
                {
                    continue;
                }
                // The pair list and the de-duplication list are reset for each entity, so ids are
                // only de-duplicated within one entity.
                linkEntryIds = new List<Tuple<long, long>>();
                srcBillEntryIds = new List<long>();

                bool isSubEntryEntity = false;
                string linkEntityName = linkEntity.DynamicProperty.Name;

                // A sub-entry's rows are not stored on the bill object itself. They sit inside
                // each row of its parent entry, so the outer collection read below is the parent's
                // and the inner loop reads the sub-entry property of each parent row.
                if (linkEntity is SubEntryEntity)
                {
                    // 单据体的单据体不能用
                    // 既是子单据体（SubEntryEntity），也是线索实体（LinkEntity）
                    isSubEntryEntity = true;
                    // For a sub-entry nested under another sub-entry, break ends the scan of all
                    // remaining entities in Entrys, not only this one.
                    if (((SubEntryEntity)linkEntity).ParentEntity is SubEntryEntity)
                    {
                        break;
                    }
                    linkEntityName = ((SubEntryEntity)linkEntity).ParentEntity.DynamicObjectType.Name;
                }

                DynamicObjectCollection parentEntityDataObject = obj[linkEntityName] as DynamicObjectCollection;
                if (parentEntityDataObject != null && parentEntityDataObject.Count > 0)
                {
                    foreach (var dataObject in parentEntityDataObject)
                    {
                        if (isSubEntryEntity)
                        {
                            // 遍历子单据体集合
                            DynamicObjectCollection entityDataCollection = dataObject[linkEntity.DynamicProperty.Name] as DynamicObjectCollection;
                            foreach (var entityObject in entityDataCollection)
                            {
                                object entryId = entityObject["Id"];
                                if (entryId != null)
                                {
                                    long id = Convert.ToInt64(entryId);
                                    // Zero ids and ids already collected for this entity are
                                    // skipped; srcBillEntryIds serves only as the duplicate check.
                                    if (id != 0 && !srcBillEntryIds.Contains(id))
                                    {
                                        srcBillEntryIds.Add(id);
                                        linkEntryIds.Add(new Tuple<long, long>(Convert.ToInt64(obj["Id"]), id));
                                    }
                                }
                            }
                            // Moves on to the next parent row; the direct row read below applies
                            // only to ordinary entry entities.
                            continue;
                        }

                        object objEntryId = dataObject["Id"];
                        if (objEntryId != null)
                        {
                            long entryId = Convert.ToInt64(objEntryId);
                            if (entryId != 0 && !srcBillEntryIds.Contains(entryId))
                            {
                                srcBillEntryIds.Add(entryId);
                                linkEntryIds.Add(new Tuple<long, long>(Convert.ToInt64(obj["Id"]), entryId));
                            }
                        }
                    }
                }
                // An entity without any non-zero row id gets no key in the dictionary.
                if (srcBillEntryIds.Count > 0)
                {
                    allEntityIds.Add(linkEntity.Key.ToUpperInvariant(), linkEntryIds);
                }
            }
            return allEntityIds;
        }

        /// <summary>
        /// 获取工作台单据行下推关系查看参数
        /// </summary>
        /// <param name="view"></param>
        private static Dictionary<string, List<Tuple<long, long>>> GetListLinkIds(IListView view, FormOperation operation)
        {
            // Reads the list selection, limited to the rows returned by
            // CommonUtils.GetPermissionRows for the operation's permission item.
            Dictionary<string, List<Tuple<long, long>>> allEntityIds = new Dictionary<string, List<Tuple<long, long>>>();
            var selectedRows = CommonUtils.GetPermissionRows(view, operation.PermissionItemId);

            List<long> srcBillEntryIds = new List<long>();
            List<object> headPrimaryKeys = new List<object>();
            List<Tuple<long, long>> headEntityIds = new List<Tuple<long, long>>();

            #region 表头实体信息

            // 表头关系
            foreach (var selectedRow in selectedRows)
            {
                var headId = Convert.ToInt64(selectedRow.PrimaryKeyValue);
                // A list may show one line per entry row, so the same bill can appear several
                // times. For example, rows (7,1), (7,2) and (8,3) give head pairs (7,7) and (8,8)
                // and headPrimaryKeys [7, 8]; a zero key is skipped.
                if (headId != 0 && !srcBillEntryIds.Contains(headId))
                {
                    srcBillEntryIds.Add(headId);
                    headPrimaryKeys.Add(headId);
                    headEntityIds.Add(new Tuple<long, long>(headId, headId));
                }
            }
            Entity headEntity = view.BillBusinessInfo.Entrys.FirstOrDefault(entity => entity is HeadEntity); // 获取表头实体

            // The head entry is added even when no bill id survived, so the dictionary is never
            // empty after this line and GetLinkIds does not return null for a list.
            allEntityIds.Add(headEntity.Key.ToUpperInvariant(), headEntityIds); // 添加表头实体 

            #endregion

            #region 表体实体信息 

            List<Tuple<long, long>> linkEntityIds = new List<Tuple<long, long>>();
            Entity linkEntity2 = null; // 行下推数据，单据体字典集合key为第一条数据的行实体KEY，后续数据直接添加到该字典里面
            // The head ids are discarded; from here on the list is the duplicate check for row
            // ids.
            srcBillEntryIds = new List<long>();
            // 每次关联关系都要循环关联实体集合，查询关联单据体，每一次循环需返回关联数据
            // 关联单据查询表头-行数据，“来源于关联关系”当前分录与上一单据表头之间关系
            bool isTrackQueryType = false;
            // The flag is read only when the parameter data's type declares FTrackQueryType. When
            // it is true, whole bills are loaded and every row of every entry entity is tracked;
            // otherwise only the entry rows the user selected are tracked.
            if (view.Model.ParameterData != null && view.Model.ParameterData.DynamicObjectType.Properties.Contains("FTrackQueryType") && Convert.ToBoolean(view.Model.ParameterData["FTrackQueryType"]))
            {
                isTrackQueryType = true;
            }
            if (isTrackQueryType)
            {
                // 关联单据--通过表头ID直接查询线索明细

                var bizObjs = BusinessDataServiceHelper.Load(view.Context, headPrimaryKeys.ToArray(), view.BillBusinessInfo.GetDynamicObjectType());
                if (bizObjs != null && bizObjs.Count() > 0)
                {
                    // Same traversal as the bill-object overload of GetLinkIds, but across all
                    // loaded bills. Pairs from every bill for one entity build up in one list
                    // before that list is added.
                    foreach (var linkEntity in view.BillBusinessInfo.Entrys)
                    {
                        if (linkEntity is HeadEntity || linkEntity is SubHeadEntity)
                        {
                            continue;
                        }
                        linkEntityIds = new List<Tuple<long, long>>();
                        srcBillEntryIds = new List<long>();
                        foreach (var bObj in bizObjs)
                        {
                            bool isSubEntryEntity = false;
                            string linkEntityName = linkEntity.DynamicProperty.Name;

                            if (linkEntity is SubEntryEntity)
                            {
                                // 单据体的单据体不能用
                                // 既是子单据体（SubEntryEntity），也是线索实体（LinkEntity）
                                isSubEntryEntity = true;
                                // Here break leaves only the loop over bills for this entity. The
                                // de-duplication list is still empty, so nothing is added and the
                                // loop continues with the next entity.
                                if (((SubEntryEntity)linkEntity).ParentEntity is SubEntryEntity)
                                {
                                    break;
                                }
                                linkEntityName = ((SubEntryEntity)linkEntity).ParentEntity.DynamicObjectType.Name;
                            }

                            DynamicObjectCollection parentEntityDataObject = bObj[linkEntityName] as DynamicObjectCollection;
                            if (parentEntityDataObject != null && parentEntityDataObject.Count > 0)
                            {
                                foreach (var dataObject in parentEntityDataObject)
                                {
                                    if (isSubEntryEntity)
                                    {
                                        // 遍历子单据体集合
                                        DynamicObjectCollection entityDataCollection = dataObject[linkEntity.DynamicProperty.Name] as DynamicObjectCollection;
                                        foreach (var entityObject in entityDataCollection)
                                        {
                                            object entryId = entityObject["Id"];
                                            if (entryId != null)
                                            {
                                                long id = Convert.ToInt64(entryId);
                                                if (id != 0 && !srcBillEntryIds.Contains(id))
                                                {
                                                    srcBillEntryIds.Add(id);
                                                    linkEntityIds.Add(new Tuple<long, long>(Convert.ToInt64(bObj["Id"]), id));
                                                }
                                            }
                                        }
                                        continue;
                                    }

                                    object objEntryId = dataObject["Id"];
                                    if (objEntryId != null)
                                    {
                                        long entryId = Convert.ToInt64(objEntryId);
                                        if (entryId != 0 && !srcBillEntryIds.Contains(entryId))
                                        {
                                            srcBillEntryIds.Add(entryId);
                                            linkEntityIds.Add(new Tuple<long, long>(Convert.ToInt64(bObj["Id"]), entryId));
                                        }
                                    }
                                }
                            }
                        }
                        if (srcBillEntryIds.Count > 0)
                        {
                            allEntityIds.Add(linkEntity.Key.ToUpperInvariant(), linkEntityIds);
                        }
                    }
                }
            }
            else
            {
                // Selected rows without an entry key value, such as head-only lines, add nothing
                // in this branch.
                foreach (var selectedRow in selectedRows)
                {
                    // 单据列表上下推
                    if (!string.IsNullOrWhiteSpace(selectedRow.EntryPrimaryKeyValue))
                    {
                        var headId = Convert.ToInt64(selectedRow.PrimaryKeyValue);
                        var linkEntityId = Convert.ToInt64(selectedRow.EntryPrimaryKeyValue);
                        // The entity is resolved once, from the first row that has an entry id; if
                        // that key does not resolve, the lookup is tried again on the next row.
                        if (linkEntity2 == null)
                        {
                            linkEntity2 = view.BillBusinessInfo.GetEntity(selectedRow.EntryEntityKey);
                        }
                        // Duplicates are checked on the row id alone, so one row selected twice
                        // adds a single pair.
                        if (!srcBillEntryIds.Contains(linkEntityId))
                        {
                            srcBillEntryIds.Add(linkEntityId);
                            linkEntityIds.Add(new Tuple<long, long>(headId, linkEntityId));
                        }
                    }
                }
                // If no entry entity was resolved, the collected pairs are dropped and only the
                // head entry remains.
                if (linkEntity2 != null && srcBillEntryIds.Count > 0)
                {
                    allEntityIds.Add(linkEntity2.Key.ToUpperInvariant(), linkEntityIds);
                }
            }

            #endregion

            return allEntityIds;
        }

        /// <summary>
        /// 获取表单单据体下推关系查看参数
        /// </summary>
        private static Dictionary<string, List<Tuple<long, long>>> GetBillLinkIds(IBillView view, bool wholeBill, out string errorMessage)
        {
            // Works from the bill open in the form rather than from a selection of bills, so every
            // pair carries the same bill id.
            errorMessage = string.Empty;
            Dictionary<string, List<Tuple<long, long>>> allEntityIds = new Dictionary<string, List<Tuple<long, long>>>();

            #region 表头实体信息

            List<Tuple<long, long>> headEntityIds = new List<Tuple<long, long>>();
            // An unsaved bill has a null or zero key. Both cases return the empty dictionary with
            // a prompt to save first, which GetLinkIds then turns into null.
            var pkObj = view.Model.GetPKValue();
            if (pkObj == null)
            {
                errorMessage = ResManager.LoadKDString("请先保存单据，再进行业务流程图查看！", "002012030003529", SubSystemType.BOS);
                return allEntityIds;
            }
            var billId = Convert.ToInt64(pkObj);
            if (billId == 0)
            {
                errorMessage = ResManager.LoadKDString("请先保存单据，再进行业务流程图查看！", "002012030003529", SubSystemType.BOS);
                return allEntityIds;
            }
            headEntityIds.Add(new Tuple<long, long>(billId, billId));
            Entity headEntity = view.BillBusinessInfo.Entrys.FirstOrDefault(entity => entity is HeadEntity); // 获取表头实体

            allEntityIds.Add(headEntity.Key.ToUpperInvariant(), headEntityIds); // 添加表头实体 

            #endregion

            #region 表体实体信息
            List<Tuple<long, long>> linkEntityIds = new List<Tuple<long, long>>();
            DynamicObjectCollection entityObjCollection;

            // 单据体查询
            foreach (var linkEntity in view.BillBusinessInfo.Entrys)
            {
                if (linkEntity is HeadEntity || linkEntity is SubHeadEntity)
                {
                    continue;
                }
                linkEntityIds = new List<Tuple<long, long>>();
                // With wholeBill, every row the model holds for the entity with a non-zero id is
                // taken, and no duplicate check is done. Otherwise only the rows selected in that
                // entity's grid are taken.
                bool isGlobe = wholeBill;
                if (isGlobe)
                {
                    entityObjCollection = view.Model.GetEntityDataObject(linkEntity);
                    foreach (var dataObject in entityObjCollection)
                    {
                        object objEntryId = dataObject["Id"];
                        if (objEntryId != null)
                        {
                            long entryId = Convert.ToInt64(objEntryId);
                            if (entryId != 0)
                            {
                                linkEntityIds.Add(new Tuple<long, long>(billId, entryId));
                            }
                        }
                    }
                }
                else
                {
                    linkEntityIds.AddRange(GetBillEntryIds(view, billId, linkEntity));
                }
                if (linkEntityIds.Count > 0)
                {
                    allEntityIds.Add(linkEntity.Key.ToUpperInvariant(), linkEntityIds);
                }
            }

            #endregion

            return allEntityIds;
        }

        /// <summary>
        /// 获取单据体的选分录
        /// </summary>
        /// <param name="view"></param>
        /// <param name="billId"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        private static List<Tuple<long, long>> GetBillEntryIds(IBillView view, long billId, Entity entity)
        {
            var entityIds = new List<Tuple<long, long>>();

            // The grid control is looked up by the entity key. Its selected indexes are used as
            // positions in the model's collection for the same entity, so grid rows and model rows
            // are expected to line up.
            EntryGrid entryGrid = view.GetControl<EntryGrid>(entity.Key);
            int[] arrRows = entryGrid.GetSelectedRows();
            List<int> listIndex = arrRows.ToList();
            // Sorting makes the pairs follow collection order whatever the selection order:
            // selected [3, 1] reads row 1 and then row 3.
            listIndex.Sort();
            var entryCollection = view.Model.GetEntityDataObject(entity);
            foreach (var index in listIndex)
            {
                // 选中行
                object entryId = entryCollection[index]["Id"];
                // Rows with a null or zero id, such as new unsaved rows, are skipped.
                if (entryId != null)
                {
                    long id = Convert.ToInt64(entryId);
                    if (id != 0)
                    {
                        entityIds.Add(new Tuple<long, long>(billId, id));
                    }
                }
            }
            return entityIds;
        }

        #endregion

        /// <summary>
        /// 加载实体业务流程状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">界面标识</param>
        /// <param name="entityKey">实体标识</param>
        /// <param name="entityIds">实体主键集合</param>
        /// <returns>业务流程状态集合</returns> 
        public static BusinessFlowInstanceCollection LoadInstances(Context ctx, string formId, string entityKey, long[] entityIds)
        {
            // Wraps form id, entity key and ids into the service arguments and returns the
            // service's instances unchanged.
            var args = new LoadInstancesByEntityIdArgs(formId, entityKey, entityIds);
            BusinessFlowInstanceCollection instances = BusinessFlowDataServiceHelper.LoadInstancesByEntityId(ctx, args);
            return instances;
        }

        /// <summary>
        /// 全流程跟踪数量限制的配置项: the most link ids one whole-flow tracking may load, summed over
        /// every form it reaches; unset or 0 means no limit.
        /// </summary>
        private const string BFTrackMaxCountKey = "BFTrackMaxCount";

        /// <summary>
        /// 检查全流程跟踪数量限制: adds the link ids of allEntityIds (one per bill/row pair of every
        /// entity) to the running count of this tracking. Item1 whether the new count is within the
        /// limit, Item2 the limit (0: none), Item3 the new running count, Item4 the message when over.
        /// </summary>
        public static Tuple<bool, int, int, string> CheckBFTrackLimit(Context ctx, string formId, Dictionary<string, List<Tuple<long, long>>> allEntityIds, int runningCount)
        {
            // Example: runningCount 120, a head list of 2 pairs and one entry list of 30 pairs
            // give count 152. With a limit of 150 the result is (false, 150, 152, message); with
            // no limit it is (true, 0, 152, ""). Callers pass Item3 back as runningCount for the
            // next form, so the count builds up across one tracking.
            int count = runningCount;
            if (allEntityIds != null)
            {
                // A null dictionary or null lists add nothing to the count.
                count += allEntityIds.Values.Where(ids => ids != null).Sum(ids => ids.Count);
            }
            int limit;
            // A failed lookup or a negative value is treated as 0, meaning no limit.
            if (!KDConfigurationExtend.TryGetAppSettingValue<int>(KDConfiguration.Current, BFTrackMaxCountKey, out limit) || limit < 0)
            {
                limit = 0;
            }
            // A count equal to the limit still passes; only a count above it fails.
            if (limit > 0 && count > limit)
            {
                string message = string.Format("全流程跟踪的数据量({0})超过了限制({1})，请减少要跟踪的数据后重试。", count, limit);
                return Tuple.Create(false, limit, count, message);
            }
            return Tuple.Create(true, limit, count, string.Empty);
        }

        /// <summary>
        /// 获取界面选中行数据
        /// </summary>
        /// <param name="view"></param>
        /// <param name="viewParameter"></param>
        /// <returns></returns>
        public static ListSelectedRow[] GetSelectedRows(IDynamicFormView view, ViewLinkDataParameter viewParameter)
        {

            // Turns a view-link parameter back into list selection rows for this form. Every
            // non-head row becomes a selection carrying its bill id, row id and entity key. Head
            // rows are used only when no other row exists, and then give one selection each with
            // entry id "0".
            List<ListSelectedRow> rows = new List<ListSelectedRow>();
            // 表头实体
            Entity headEntity = view.BillBusinessInfo.Entrys.FirstOrDefault(entity => entity is HeadEntity);

            //线索实体
            List<Entity> linkEntities = GetLinkEntitys(view);

            // 表头数据
            List<ViewLinkDataRowInfo> rowsInfo = viewParameter.BillInfo.Rows.Where(p => StringUtils.EqualsIgnoreCase(p.EntityKey, headEntity.Key)).ToList();

            foreach (var row in viewParameter.BillInfo.Rows)
            {
                // 非表头数据
                if (!StringUtils.EqualsIgnoreCase(row.EntityKey, headEntity.Key))
                {
                    long headId = row.BillId;
                    ListSelectedRow selectRow = new ListSelectedRow(headId.ToString(), row.EntityId.ToString(), 0, view.BillBusinessInfo.GetForm().Id);
                    // Setting the entry entity key tells the consumers of the selection which
                    // entry the row id belongs to.
                    selectRow.EntryEntityKey = row.EntityKey;
                    rows.Add(selectRow);
                }
            }
            // Only when no entry row was given does each head row become a bill-level selection.
            if (rows.Count == 0)
            {
                // 只有一条数据，并且是表头数据
                foreach (var row in rowsInfo)
                {
                    ListSelectedRow selectRow = new ListSelectedRow(row.BillId.ToString(), "0", 0, view.BillBusinessInfo.GetForm().Id);
                    rows.Add(selectRow);
                }
            }
            return rows.ToArray();
        }

        /// <summary>
        /// 创建业务流程状态查询参数
        /// </summary>
        /// <param name="businessInfo">业务对象元数据</param>
        /// <param name="selectEntity">查询单据体标识</param>
        /// <param name="linkIds">关联ID集合</param>
        /// <param name="bQuery">返回查询标志</param>
        /// <param name="selectEntityPKName">选择实体主键名</param>
        /// <returns></returns>
        public static QueryBuilderParemeter BuildTrackFilter(BusinessInfo businessInfo, string selectEntity, List<long> linkIds, ref bool bQuery, ref string selectEntityPKName)
        {
            // 创建QueryParameter
            if (businessInfo == null)
            {
                // A missing business info or an unknown entity returns null with bQuery false, and
                // selectEntityPKName is left unchanged.
                bQuery = false;
                return null;
            }

            Entity e = businessInfo.GetEntity(selectEntity);
            if (e == null)
            {
                bQuery = false;
                return null;
            }
            string entryPkFieldName;  // 在单据体关联表中的字段
            // A head entity is filtered on the bill primary key. An entry entity is filtered on
            // "<entity key>_<entry pk field>", the same form GetAllLinkEntityIds uses.
            if (e is HeadEntity || e is SubHeadEntity)
            {
                entryPkFieldName = businessInfo.GetForm().PkFieldName;
            }
            else
            {
                entryPkFieldName = e.Key + "_" + e.EntryPkFieldName;
            }
            string pkFieldName = businessInfo.GetForm().PkFieldName;

            QueryBuilderParemeter queryParameter = new QueryBuilderParemeter();
            SelectorItemInfo selectItem_pk = new SelectorItemInfo(pkFieldName);         // 单据体主键
            SelectorItemInfo selectItem_entryPk = new SelectorItemInfo(entryPkFieldName); // 关联表中长度
            queryParameter.FormId = businessInfo.GetForm().Id;
            // The bill primary key is selected first and the filtered column second, so column 0
            // of the results is the bill id and column 1 the link id.
            queryParameter.SelectItems.Add(selectItem_pk);
            queryParameter.SelectItems.Add(selectItem_entryPk);

            // Up to 50 ids go into an inline IN list. With 51 or more ids, no filter clause is
            // set; the ids travel as the table-valued parameter @TrackPKValue, joined as table
            // "sp" on its FID column against the filtered column, and that join does the
            // restricting.
            if (linkIds.Count <= 50)
            {
                queryParameter.FilterClauseWihtKey = string.Format(" {0} IN ({1}) ", entryPkFieldName, string.Join(",", linkIds));
            }
            else
            {
                string tmpTableName = StringUtils.GetSqlWithCardinality(linkIds.Count, "@TrackPKValue", 1, true);
                var extJoinTableDesc = new ExtJoinTableDescription
                {
                    TableName = tmpTableName,
                    TableNameAs = "sp",
                    FieldName = "FID",
                    ScourceKey = entryPkFieldName
                };
                queryParameter.ExtJoinTables.Add(extJoinTableDesc);
                queryParameter.SqlParams.Add(new SqlParam("@TrackPKValue", KDDbType.udt_inttable, linkIds.ToArray()));
            }

            // The filtered column name is handed back so the caller can use it later, for example
            // as entityPkFieldNameAlias in the data-permission helpers.
            selectEntityPKName = entryPkFieldName;
            bQuery = true;
            return queryParameter;
        }

        /// <summary>
        /// 校验追踪节点是否存在链接节点
        /// </summary>
        /// <param name="targetNode"></param>
        /// <returns></returns>
        public static bool ExistsTrackerData(BillNode targetNode)
        {
            // True only for a node that exists and carries at least one link id.
            if (targetNode == null)
            {
                return false;
            }

            if (targetNode.LinkIds == null || targetNode.LinkIds.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查追踪数据中是否有关联的下游单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bInfo"></param>
        /// <param name="queryParameter"></param>
        /// <param name="dynObjs"></param>
        /// <param name="dctFormIdDataMap">以逻辑性单据标识作为Key的数据存储字典 key:BillFormId</param>
        /// <returns></returns>
        public static bool ExistsTrackerDataExt(Context ctx, BusinessInfo bInfo, QueryBuilderParemeter queryParameter, ref DynamicObjectCollection dynObjs, Dictionary<string, Tuple<bool, DynamicObjectCollection>> dctFormIdDataMap = null)
        {
            // The caller's dictionary caches one result per form id. Once a form has been queried,
            // later calls for the same form return the stored flag and rows without running
            // queryParameter, even when that parameter differs. Without a dictionary the query
            // always runs.
            var bExisted = false;
            Tuple<bool, DynamicObjectCollection> exitedData;
            var billFormId = bInfo.GetForm().Id;
            if (dctFormIdDataMap != null && dctFormIdDataMap.TryGetValue(billFormId, out exitedData))
            {
                // 取出在宿主环境上下文中已存储的数据（成功/失败 + 数据）
                dynObjs = exitedData.Item2;
                return exitedData.Item1;
            }
            dynObjs = QueryServiceHelper.GetDynamicObjectCollection(ctx, queryParameter);
            // Null or empty results count as no linked data; dynObjs is still handed back as it
            // came from the query.
            if (dynObjs != null && dynObjs.Any())
            {
                bExisted = true;
            }
            if (dctFormIdDataMap != null)
            {
                // 单据ID key的缓存数据写入
                dctFormIdDataMap[billFormId] = Tuple.Create(bExisted, dynObjs);
            }
            return bExisted;
        }

        /// <summary>
        /// 追踪过滤-数据权限处理，生成新的Param查询内容
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bInfo"></param>
        /// <param name="dynObjs"></param>
        /// <param name="entityPkFieldNameAlias">绑定字段of关联表的别名</param>
        /// <returns>(NewFilterString,SqlParam)</returns>
        public static Tuple<string, SqlParam> TupleFilterByDataPermission(Context ctx, BusinessInfo bInfo, DynamicObjectCollection dynObjs, string entityPkFieldNameAlias)
        {
            // Keeps only the rows the data rules allow, then builds a filter over the ids that
            // survive. The SqlParam in the result is null unless more than 20 distinct ids remain.
            List<string> idsPermssion = FilterByDataPermission(ctx, bInfo, dynObjs, entityPkFieldNameAlias);

            return BuildNewTupleFilterParam(entityPkFieldNameAlias, idsPermssion);
        }

        /// <summary>
        /// 构造新的追踪Param过滤条件 Tuple(NewFilterString,SqlParam)
        /// <param name="pkKey"></param>
        /// <param name="ids"></param>
        /// </summary>
        private static Tuple<string, SqlParam> BuildNewTupleFilterParam(string pkKey, List<string> ids)
        {
            SqlParam newParam;
            string tempSql;
            var newStringFilter = BuildNewFilterParam(pkKey, ids, out newParam, out tempSql);

            return new Tuple<string, SqlParam>(newStringFilter, newParam);
        }

        /// <summary>
        /// 构造追踪Param过滤条件
        /// </summary>
        /// <param name="pkKey"></param>
        /// <param name="ids"></param>
        /// <param name="param"></param>
        /// <param name="tmpSql" ></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        private static string BuildNewFilterParam(string pkKey, List<string> ids, out SqlParam param, out string tmpSql, string paramName = "@FID" /* 保持旧方法的参数名一致 */)
        {
            // Examples with pkKey "FID": no ids give " 1 != 1 "; ["5"] gives " FID = 5 ";
            // ["5","9","5"] gives " FID IN (5,9) ". With 21 or more distinct ids the filter
            // becomes " FID IN " plus the cardinality SQL, and the ids go into a table-valued
            // parameter named paramName.
            ids = ids ?? new List<string>();
            var newStringFilter = string.Empty;
            param = null;
            tmpSql = null;
            // Duplicates are removed on the string form before conversion to Int64.
            var idParams = ids.Distinct().ToArray();
            var idArrs = new long[idParams.Length];
            for (var i = 0; i < idParams.Length; i++)
            {
                idArrs[i] = ObjectUtils.Object2Int64(idParams[i]);
            }
            if (idArrs.Length == 0)
            {
                // An empty list matches no rows, so a fully filtered-out set returns nothing
                // rather than everything.
                newStringFilter = @" 1 != 1 ";
            }
            else if (idArrs.Length == 1)
            {
                // With one element the join yields just that number, giving an equality test
                // instead of IN.
                newStringFilter = $@" {pkKey} = {string.Join(",", idArrs[0])} ";
            }
            else if (idArrs.Length <= 20)
            {
                newStringFilter = string.Format(@" {0} IN ({1}) ", pkKey, string.Join(",", idArrs.ToList()));
            }
            else
            {
                tmpSql = StringUtils.GetSqlWithCardinality(idArrs.Length, paramName, 1, true);
                newStringFilter = $@" {pkKey} IN {tmpSql}";
                param = new SqlParam(paramName, KDDbType.udt_inttable, idArrs);
            }

            return newStringFilter;
        }

        /// <summary>
        /// 追踪过滤-数据权限处理，生成新的Param查询内容
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bInfo"></param>
        /// <param name="dynObjs"></param>
        /// <param name="entityPkFieldNameAlias">绑定字段，此处为关联表中字段</param>
        /// <returns>(NewQueryBuilderParameter)</returns>
        public static QueryBuilderParemeter QueryFilterByDataPermission(Context ctx, BusinessInfo bInfo, DynamicObjectCollection dynObjs, string entityPkFieldNameAlias)
        {
            // Same permission filtering, but returns a new query parameter that holds only the
            // form id and the filter or join. Select items from the original query are not carried
            // over, so the caller adds them.
            List<string> idsPermssion = FilterByDataPermission(ctx, bInfo, dynObjs, entityPkFieldNameAlias);

            return BuildNewQueryFilterParam(bInfo, entityPkFieldNameAlias, idsPermssion);
        }

        /// <summary>
        /// 权限过滤数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bInfo"></param>
        /// <param name="dynObjs"></param>
        /// <param name="entityPkFieldNameAlias"></param>
        private static List<string> FilterByDataPermission(Context ctx, BusinessInfo bInfo, DynamicObjectCollection dynObjs, string entityPkFieldNameAlias)
        {
            // Every row's bill primary key is read as a string and sent to the permission service.
            // When the alias column differs from the primary key, the allowed bill ids are mapped
            // back to the alias values of their rows. For example, rows (bill 7, row 70), (7, 71)
            // and (8, 80) with only "7" allowed give ["70", "71"]. When the alias is the primary
            // key itself, the allowed bill ids are returned directly.
            var pkFieldName = bInfo.GetForm().PkFieldName;

            // 全量数据
            var allIds = dynObjs.Select(x => ObjectUtils.Object2String(x[pkFieldName])).ToList();

            // 过滤后的数据
            var filterParameter = new FilterObjectByDataRuleParamenter(bInfo, allIds);
            filterParameter.IsLookUp = false; // 根据现有的校验，以默认IsLookUp=false进行权限过滤
            filterParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad"; // 默认进行新单权限过滤

            List<string> idsPermssion = PermissionServiceHelper.FilterObjectByDataRule(ctx, filterParameter);

            // （若实体关联表中为关联主键，则使用关联主键的集合，否则需要转换为关联主键）
            if (!StringUtils.EqualsIgnoreCase(pkFieldName, entityPkFieldNameAlias) && idsPermssion != null && idsPermssion.Count > 0)
            {
                idsPermssion = dynObjs.Where(x => idsPermssion.Contains(ObjectUtils.Object2String(x[pkFieldName]))).Select(x => ObjectUtils.Object2String(x[entityPkFieldNameAlias])).ToList();
            }

            return idsPermssion;
        }

        /// <summary>
        /// 构造新的追踪查询Param过滤条件
        /// </summary>
        /// <param name="businessInfo"></param>
        /// <param name="pkKey"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static QueryBuilderParemeter BuildNewQueryFilterParam(BusinessInfo businessInfo, string pkKey, List<string> ids)
        {
            /* 重组查询QueryBuilderParemeter，过滤完毕ID集合，处理多ID情况From Formd.  tableName  as   视图名  （扩展字段：TmpTableName)*/
            var newQueryParem = new QueryBuilderParemeter();
            // Only the form id is set here; select items are left to the caller.
            newQueryParem.FormId = businessInfo.GetForm().Id;

            SqlParam param;
            string tempSql;
            var filter = BuildNewFilterParam(pkKey, ids, out param, out tempSql, "@TrackPKValue");
            // With more than 20 ids the restriction moves into a join on table "tsp", matching its
            // FID column against pkKey, and the filter string is cleared. With fewer ids the
            // inline filter from BuildNewFilterParam is used.
            if (param != null && !ObjectUtils.IsNullOrEmpty(tempSql))
            {
                var extJoinTableDesc = new ExtJoinTableDescription
                {
                    TableName = tempSql,
                    TableNameAs = "tsp",
                    FieldName = "FID",
                    ScourceKey = pkKey
                };
                newQueryParem.ExtJoinTables.Add(extJoinTableDesc);
                newQueryParem.SqlParams.Add(param);
                filter = string.Empty;
            }

            newQueryParem.FilterClauseWihtKey = filter;

            return newQueryParem;
        }
    }
}
