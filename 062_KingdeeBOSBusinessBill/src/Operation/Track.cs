/*
 * Opens the business flow diagram viewer for the current bill, or for the rows selected in a list.
 * ExecuteOperation first sets the track mode and the link entities from the view, then validates,
 * then BuildViewBusinessFlowParameter gathers the selected row IDs for each entity through
 * TrackHelper. For each entity it queries the entity's own flow ID field or its link entity's
 * FFlowId, and collects the distinct flow IDs plus one row record per queried row.
 * ShowBusinessFlow passes the result through the view session to BOS_TrackResultForm.
 * _errorMessage is shared state: validation and the row-ID lookup write it, and callers show it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 查看业务流程图
    /// </summary>
    public class Track : AbstractDynamicFormOperationExt
    {
        /// <summary>
        /// 业务流程图是否按单据整体进行查看
        /// </summary>
        protected bool _isTrackWholeBill = true;

        /// <summary>
        /// 错误信息
        /// </summary>
        protected string _errorMessage = "";

        /// <summary>
        /// 列表或单据状态下要查看业务流程的分录对象
        /// </summary>
        protected List<Entity> _linkEntities = new List<Entity>();

        /// <summary>
        /// IFormOperation.[In]GetNewInstance
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            // A fresh instance starts with the field initializers again, so no _errorMessage or
            // _linkEntities value carries over from an earlier run on another instance.
            return new Track();
        }

        /// <summary>
        /// IFormOperation.[In]ExecuteOperation
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            // The steps below must stay in this order, because PreValidate reads _isTrackWholeBill
            // and _linkEntities, which PreSetPrivateVariables fills.
            IOperationResult operationResult = new OperationResult();
            // 设置相关私有变量
            PreSetPrivateVariables();
            // 预校验
            if (!PreValidate())
            {
                // A message is shown only when a validator put text into _errorMessage; otherwise
                // the operation ends without output.
                if (!string.IsNullOrWhiteSpace(_errorMessage))
                {
                    View.ShowMessage(_errorMessage);
                }
                return null;
            }
            // 执行单据业务流程查看
            ExecuteBusinessFlowView();
            return null;
        }

        /// <summary>
        /// 执行业务流程图查看单据
        /// </summary>
        /// <returns></returns>
        protected virtual bool ExecuteBusinessFlowView()
        {
            bool result = true;
            // 构造查看业务流程参数
            ViewBusinessFlowParameter viewBfParameter = BuildViewBusinessFlowParameter();
            // A null parameter means BuildViewBusinessFlowParameter has already shown its own
            // message, so no second message is shown here.
            if (viewBfParameter == null)
            {
                return false;
            }
            // No flow IDs remain when every entity was skipped for having neither a flow field nor
            // a link entity, or when every queried row had a blank flow ID.
            if (viewBfParameter.FlowIds.Count == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("没有采用业务流程图", "002012030003520",
                    SubSystemType.BOS, new object[] {}));
                return false; // 没有采用业务流程图的单据
            }
            // 显示业务流程界面
            ShowBusinessFlow(viewBfParameter);
            return result;
        }

        /// <summary>
        /// 构造业务流程查看参数
        /// </summary>
        /// <returns></returns>
        private ViewBusinessFlowParameter BuildViewBusinessFlowParameter()
        {
            // 根据单据查看方式、列表ID、列表选择的行标识信息，构造查看业务流程参数
            // 读取各个实体选定的行ID
            Dictionary<string, List<Tuple<long, long>>> dctEntityRowIds = TrackHelper.GetLinkIds(View, FormOperation,
                _isTrackWholeBill, out _errorMessage);
            // GetLinkIds reports failures through its out parameter, which overwrites
            // _errorMessage, so any text here ends the build.
            if (!string.IsNullOrWhiteSpace(_errorMessage))
            {
                View.ShowMessage(_errorMessage);
                return null;
            }
            // The dictionary maps each entity key to pairs of IDs; below, Item1 of the head
            // entity's pairs is used as the bill ID and Item2 of other entities' pairs as the
            // entry ID.
            if (dctEntityRowIds == null || dctEntityRowIds.Count == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("没有选择要查看业务流程图的数据！", "002012030003523",
                    SubSystemType.BOS, new object[] {}));
                return null;
            }
            // 读取单据头选定的行ID
            Entity headEntity =
                View.BillBusinessInfo.Entrys.FirstOrDefault(entity => entity is HeadEntity);
            List<Tuple<long, long>> headRowIds = null;
            // The lookup uses the upper-invariant head key. Without head rows nothing is shown,
            // even when entry rows were found.
            if (!dctEntityRowIds.TryGetValue(headEntity.Key.ToUpperInvariant(), out headRowIds))
            {
                View.ShowMessage(ResManager.LoadKDString("没有选择要查看业务流程图的数据！", "002012030003523",
                    SubSystemType.BOS, new object[] {}));
                return null;
            }
            // 读取 FLinkFlowId 关联实体ID
            TrackHelper.GetAllLinkEntityIds(View, headEntity, _linkEntities, dctEntityRowIds);
            // 构造参数
            ViewBusinessFlowParameter viewParameter = new ViewBusinessFlowParameter();
            viewParameter.BillInfo = new ViewBusinessFlowBillInfo(View.BillBusinessInfo.GetForm().Id);
            // These bill IDs are reused for every head or sub-head entity in the loop, because
            // those entities are filtered by the bill primary key and not by their own row IDs.
            List<long> headDataIds = headRowIds.Select(p => p.Item1).ToList();
            foreach (KeyValuePair<string, List<Tuple<long, long>>> entityPair in dctEntityRowIds)
            {
                string entityKey = entityPair.Key;
                Entity entity = View.BillBusinessInfo.GetEntity(entityKey);
                bool isHeadEntity = IsHeadEntity(entity);
                // Only the first BusinessFlowField of the entity is used. A head or sub-head
                // entity without one falls back to the first such field found on any head entity
                // of the bill.
                BusinessFlowField bfField = entity.Fields.FirstOrDefault(t => t is BusinessFlowField) as BusinessFlowField;
                if (isHeadEntity && bfField == null)
                {
                    // BillLinkEntity 单据头实体的FlowId字段可能不存在，要查询第一个单据头实体的的FlowId字段
                    bfField = View.BillBusinessInfo.GetFieldList().FirstOrDefault(t =>
                        t is BusinessFlowField && IsHeadEntity(t.Entity)) as BusinessFlowField;
                }
                // The link entity is matched on ParentEntityKey ignoring case. Its FFlowId column
                // serves as the flow ID when the entity's own flow field is absent or blank.
                LinkEntity linkEntity = View.BillBusinessInfo.GetForm().LinkSet.LinkEntitys.FirstOrDefault(
                    t => StringUtils.EqualsIgnoreCase(t.ParentEntityKey, entityKey));
                // An entity with no source for a flow ID is skipped, but the other entities are
                // still processed.
                if (bfField == null && linkEntity == null)
                {
                    // 实体流转到下游单据，单据上无流程流程字段，也没有下游关联FlowId字段，不能查看业务流程
                    continue;
                }
                List<Tuple<long, long>> dataRowIds = entityPair.Value;
                List<long> entityIds = new List<long>();  // 要查找的实体数据ID列表
                if (isHeadEntity)
                {
                    //Entry：Row.Presered[1]:EntryPKID   Row.Presered[0]：HeadEntryPKID   DataRowID:单据PKID
                    //Head：Row.Presered[1]:HeadEntryPKID   Row.Presered[0]：单据PKID   DataRowID:0
                    entityIds.AddRange(headDataIds);
                }
                else
                {
                    // For example, pairs (100, 501) and (100, 502) give entity IDs [501, 502], so
                    // only those entry rows are queried.
                    entityIds = dataRowIds.Select(p => p.Item2).ToList();
                }
                QueryBuilderParemeter queryPara = new QueryBuilderParemeter();
                queryPara.FormId = View.BillBusinessInfo.GetForm().Id;
                // The filter and the selected columns both use the same head-versus-entry test, so
                // the key column being filtered matches the key column that is read back.
                queryPara.FilterClauseWihtKey = BuildEntityFilter(View.BillBusinessInfo, entity, entityIds);
                queryPara.BusinessInfo = View.BillBusinessInfo;
                Dictionary<string, int> dctFieldIndex = new Dictionary<string, int>();
                // The index map records which result column holds which value, so
                // ReadEntityRowFlowId can read each row by position.
                BuildSelectItems(entity, bfField, linkEntity, ref queryPara, ref dctFieldIndex);
                // 读取数据
                DynamicObjectCollection rowsFlowId = QueryServiceHelper.GetDynamicObjectCollection(View.Context, queryPara);
                foreach (var row in rowsFlowId)
                {
                    long entityId = 0;
                    string flowId = "";
                    ReadEntityRowFlowId(row, dctFieldIndex, out entityId, out flowId);
                    // Rows with a blank flow ID are left out of both the flow ID list and the row
                    // list.
                    if (string.IsNullOrWhiteSpace(flowId))
                    {
                        continue;   // 该行数据没有采用业务流程图
                    }
                    // 保存流程ID
                    if (!viewParameter.FlowIds.Contains(flowId))
                    {
                        viewParameter.FlowIds.Add(flowId);
                    }
                    viewParameter.BillInfo.Rows.Add(
                        new ViewBusinessFlowRowInfo(entityKey, entityId, flowId));
                }
            }
            return viewParameter;
        }

        /// <summary>
        /// 构造实体查询过滤器
        /// </summary>
        /// <param name="businessInfo"></param>
        /// <param name="entity"></param>
        /// <param name="entityIds"></param>
        /// <returns></returns>
        protected string BuildEntityFilter(BusinessInfo businessInfo, Entity entity, List<long> entityIds)
        {
            string pkFieldName = "";
            if (IsHeadEntity(entity))
            {
                // Head and sub-head entities filter on the bill primary key, which is why
                // headDataIds is passed for them.
                pkFieldName = businessInfo.GetForm().PkFieldName;
            }
            else
            {
                // Entry keys are addressed as entityKey_EntryPkFieldName, the same form that
                // BuildSelectItems uses for the entry column.
                pkFieldName = entity.Key + "_" + entity.EntryPkFieldName;
            }
            // Example: key FEntity, entry key field FEntryID and IDs [501, 502] give "
            // FEntity_FEntryID IN (501,502) ".
            string filterStr = string.Format(" {0} IN ({1}) ", pkFieldName, String.Join(",", entityIds));
            return filterStr;
        }

        /// <summary>
        /// 构建查询字段列表
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="bfField"></param>
        /// <param name="linkEntity"></param>
        /// <param name="queryPara"></param>
        /// <param name="dctFieldIndex"></param>
        protected void BuildSelectItems(Entity entity, BusinessFlowField bfField, LinkEntity linkEntity,
            ref QueryBuilderParemeter queryPara, ref Dictionary<string, int> dctFieldIndex)
        {
            // All four keys start at -1, so ReadEntityRowFlowId can tell a column that was not
            // selected (index below 0) from a real one.
            dctFieldIndex["FId"] = -1;
            dctFieldIndex["FEntityId"] = -1;
            dctFieldIndex["FFlowId"] = -1;
            dctFieldIndex["FLinkFlowId"] = -1;
            int idx = 0;
            queryPara.SelectItems = new List<SelectorItemInfo>();
            // The bill primary key is always column 0. The other columns are added only when they
            // apply, so their indexes shift.
            queryPara.SelectItems.Add(new SelectorItemInfo(View.BillBusinessInfo.GetForm().PkFieldName));
            dctFieldIndex["FId"] = idx++;
            // Example: an entry entity with both a flow field and a link entity gives FId=0,
            // FEntityId=1, FFlowId=2, FLinkFlowId=3. A head entity with only a flow field gives
            // FId=0, FFlowId=1.
            if (!IsHeadEntity(entity))
            {
                // 分录
                var entryPkSelector = new SelectorItemInfo(string.Format("{0}_{1}", entity.Key, entity.EntryPkFieldName));
                entryPkSelector.PropertyName = "FEntryId";
                queryPara.SelectItems.Add(entryPkSelector);
                dctFieldIndex["FEntityId"] = idx++;
            }
            if (bfField != null)
            {
                queryPara.SelectItems.Add(new SelectorItemInfo(bfField.Key));
                dctFieldIndex["FFlowId"] = idx++;
            }
            if (linkEntity != null)
            {
                // The link table's flow column is addressed as linkEntityKey_FFlowId and aliased
                // FLinkFlowId, which keeps it separate from the entity's own flow field.
                var linkFlowIdSelector = new SelectorItemInfo(string.Format("{0}_{1}", linkEntity.Key, "FFlowId"));
                linkFlowIdSelector.PropertyName = "FLinkFlowId";
                queryPara.SelectItems.Add(linkFlowIdSelector);
                dctFieldIndex["FLinkFlowId"] = idx++;
            }
        }

        /// <summary>
        /// 读取数据行的实体行ID、流程ID
        /// </summary>
        /// <param name="row"></param>
        /// <param name="dctFieldIndex"></param>
        /// <param name="entityId"></param>
        /// <param name="flowId"></param>
        protected void ReadEntityRowFlowId(DynamicObject row, Dictionary<string, int> dctFieldIndex, out long entityId, out string flowId)
        {
            entityId = 0;
            flowId = "";
            int idxEntityId = -1;  
            // The entry ID is preferred. When no entry column was selected, or its value is 0, the
            // bill primary key becomes the row ID, as happens for head entities.
            if (dctFieldIndex.TryGetValue("FEntityId", out idxEntityId) && idxEntityId >= 0)
            {
                entityId = Convert.ToInt64(row[idxEntityId]);
            }
            int idxId = -1;
            if (entityId == 0 && dctFieldIndex.TryGetValue("FId", out idxId) && idxId >= 0)
            {
                entityId = Convert.ToInt64(row[idxId]);
            }
            int idxFlowId = -1;
            if (dctFieldIndex.TryGetValue("FFlowId", out idxFlowId) && idxFlowId >= 0)
            {
                flowId = Convert.ToString(row[(idxFlowId)]);
            }
            int idxLinkFlowId = -1;
            // The entity's own flow field takes precedence, and the link FFlowId is read only when
            // that field is missing or blank. Example: own value "" with link value "F1" gives
            // "F1".
            if (string.IsNullOrWhiteSpace(flowId) && dctFieldIndex.TryGetValue("FLinkFlowId", out idxLinkFlowId)
                && idxLinkFlowId >= 0)
            {
                flowId = Convert.ToString(row[(idxLinkFlowId)]);
            }
        }

        /// <summary>
        /// 指定实体对象是否是单据头实体
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        protected bool IsHeadEntity(Entity entity)
        {
            // Sub-head entities count as head entities here, so they are filtered and read by the
            // bill primary key like the main head.
            bool isHeadEntity = (entity is HeadEntity) || (entity is SubHeadEntity);
            return isHeadEntity;
        }

        /// <summary>
        /// 打开业务流程图界面
        /// </summary>
        /// <param name="viewParameter"></param>
        protected void ShowBusinessFlow(ViewBusinessFlowParameter viewParameter)
        {
            // The opened form gets its input only through these session entries, so they must be
            // set before ShowForm is called.
            View.Session["ViewBusinessFlowParameter"] = viewParameter;
            View.Session["FormOperation"] = FormOperation;
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "BOS_TrackResultForm";
            showParameter.ParentPageId = View.PageId;
            // TrackHelper decides from the current view how the result form is opened.
            showParameter.OpenStyle.ShowType = TrackHelper.GetShowType(View);
            View.ShowForm(showParameter);
        }

        /// <summary>
        /// 操作执行前预校验
        /// </summary>
        /// <returns></returns>
        private bool PreValidate()
        {
            bool result = true;
            // List views need at least one selected row. Bill views need saved data and, when
            // tracking by entry, a selected entry row.
            if (View is IListView)
            {
                // 列表界面点击业务流程图按钮
                result = ValidateForList();
            }
            else
            {
                // 单据界面点击业务流程图
                result = ValidateForBill();
            }
            return result;
        }

        /// <summary>
        /// 单据界面校验
        /// </summary>
        /// <returns></returns>
        private bool ValidateForBill()
        {
            bool result = true;
            // An unsaved bill has no database rows for the flow queries to find, so the check
            // stops before any query runs.
            if (!BillView.Model.DataObject.DataEntityState.FromDatabase)
            {
                _errorMessage = ResManager.LoadKDString("请先保存单据，再进行业务流程图查看！", "002012030003529",
                    SubSystemType.BOS, new object[] {});
                result = false;
                return result;
            }
            if (!_isTrackWholeBill)
            {
                result = ValidateBillEntry();
            }
            return result;
        }

        /// <summary>
        /// 按分录查看业务流程图，进行分录校验
        /// </summary>
        /// <returns></returns>
        private bool ValidateBillEntry()
        {
            bool result = true;
            // 选定要打开的实体对象
            Entity entity = null;
            if (_linkEntities != null && _linkEntities.Count > 0)
            {
                // 一次只查看一个分录的业务流程图
                entity = _linkEntities.FirstOrDefault();
            }
            // Head and sub-head entities need no grid selection; only an entry entity must have at
            // least one selected row in its grid.
            if (entity != null && !(entity is HeadEntity) && !(entity is SubHeadEntity))
            {
                int[] selectedRows = null;
                selectedRows = BillView.GetControl<EntryGrid>(entity.Key).GetSelectedRows();
                if (selectedRows == null || selectedRows.Count() <= 0)
                {
                    _errorMessage = ResManager.LoadKDString("请选择分录进行业务流程图查看！", "002012030003532",
                        SubSystemType.BOS, new object[] {});
                    result = false;
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// 列表界面校验
        /// </summary>
        /// <returns></returns>
        private bool ValidateForList()
        {
            bool result = true;
            // A null selection is treated the same as an empty one, and both set the message that
            // ExecuteOperation shows.
            if (ListView.SelectedRowsInfo == null || ListView.SelectedRowsInfo.Count == 0)
            {
                _errorMessage = ResManager.LoadKDString("未选定任何行！", "002012030003190", SubSystemType.BOS, new object[] {});
                result = false;
                return result;
            }
            return result;
        }

        /// <summary>
        /// 设置相关的私有变量
        /// </summary>
        private void PreSetPrivateVariables()
        {
            // _isTrackWholeBill
            if (View is IListView)
            {
                // 列表界面点击业务流程图按钮
                _isTrackWholeBill = false;
                // Lists default to tracking by entry. A FTrackQueryType value in the list
                // parameter data overrides this, with true meaning the whole bill. Bill views
                // always track the whole bill, and _linkEntities is refreshed from TrackHelper in
                // both cases.
                IListModel model = (IListModel)View.Model;
                if (model.ParameterData != null && model.ParameterData.DynamicObjectType.Properties.ContainsKey("FTrackQueryType"))
                {
                    // 按单据整单查看/按列表分录查看
                    _isTrackWholeBill = Convert.ToBoolean(model.ParameterData["FTrackQueryType"]);
                }
            }
            else
            {
                // 单据界面点击业务流程图
                _isTrackWholeBill = true;
            }
            // _linkEntities
            _linkEntities = TrackHelper.GetLinkEntitys(View);
        }
    }
}
