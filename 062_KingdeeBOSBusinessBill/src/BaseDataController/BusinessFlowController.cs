/*
 * Narrows the lookup list of a business-flow field on a bill to the flow ids that apply to the
 * current row, by adding an FId condition to the base filter. BuildCoreFilter first asks
 * GetLinkFlowId for the target flow reached through the row's link entity. Only when that gives
 * nothing does it fall back to GetStartFlowIds, which takes the default flows for the bill's bill
 * type. Flow metadata and default-flow lists are kept in per-instance caches. Each cache read goes
 * through CheckCacheValid, which empties all of them once the model's page id differs from the
 * last one seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.BasedataController;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.BasedataController.Args;
using System.Data;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DependencyRules;

namespace Kingdee.BOS.Business.Bill.BaseDataController
{
    public class BusinessFlowController : AbstractBasedataController
    {
        /// <summary>
        /// 业务流程配置界面的ID记录
        /// </summary>
        private string _cachePageId = string.Empty;

        /// <summary>
        /// 当前业务对应的业务流程缓存元数据(BusinessFlowVersionMetadata)
        /// Key值为：业务流程ID(FlowId)
        /// </summary>
        private Dictionary<string, BusinessFlowVersionMetadata> _dctFlowMetadata = new Dictionary<string, BusinessFlowVersionMetadata>();

        /// <summary>
        /// 业务流程的默认值缓存
        /// </summary>
        private Dictionary<string, List<string>> _dctDefaultBusinessFlow = new Dictionary<string, List<string>>();

        /// <summary>
        /// Single-slot cache of default flow ids used when the form has no bill type field; null
        /// means not loaded yet, so a null service result is fetched again on the next call.
        /// </summary>
        private List<string> _defaultFlowIds;

        /// <summary>
        /// 重载过滤条件处理逻辑
        /// 1、默认业务流程ID与状态表单的匹配性，及初始状态过滤
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override string BuildCoreFilter(BuildCoreFilterArgs e)
        {
            // The base filter is kept and later joined with AND, so the flow restriction only
            // narrows what the base controller allows.
            string orgFilter = base.BuildCoreFilter(e);

            IDynamicFormModel model = (IDynamicFormModel)e.Model;
            Form form = model.BillBusinessInfo.GetForm();
            DynamicObject row = e.ActiveRow as DynamicObject;
            BusinessFlowField bfField = e.Field as BusinessFlowField;
            // Only a BusinessFlowField gets flow narrowing; any other field returns the base
            // filter unchanged.
            if (bfField == null)
            {
                return orgFilter;
            }

            BOSDynamicRow dynamicRow = base.GetDynamicRow(model, row, bfField);
            
            #region 此段代码是利用系统自带的APT控件，开发业务流程控件时，在数据层过滤主业务ID的关键代码，不要删除或修改
            List<string> mappedFlowIds = new List<string>();
            // A flow id from the row's link entity takes priority; it yields at most one id, and
            // the default flows are then not consulted.
            string flowId = GetLinkFlowId(model, row, form, bfField);
            if (!string.IsNullOrWhiteSpace(flowId))
            {
                if (!mappedFlowIds.Contains(flowId))
                {
                    mappedFlowIds.Add(flowId);
                }
            }
            else
            {
                // With no linked flow, the candidates are the default flows of the bill type,
                // which may be several ids or none.
                List<string> defaultFlowIds = GetStartFlowIds(model, dynamicRow);
                mappedFlowIds.AddRange(defaultFlowIds);
            }
            #endregion
            
            string sqlStrings = string.Empty;
            // No candidate ids gives " 1 = 0 ", which matches no row, so the lookup shows nothing
            // rather than every flow.
            if (mappedFlowIds.Count == 0)
            {
                sqlStrings = " 1 = 0 ";
            }
            else if (mappedFlowIds.Count == 1)
            {
                sqlStrings = string.Format(" FId = '{0}'", EscapeSql(mappedFlowIds[0]));
            }
            else if (mappedFlowIds.Count > 1)
            {
                // Example: ids A and B give " FId IN ('A','B')"; each id has its quotes doubled
                // first.
                string ids = string.Join("','", mappedFlowIds.Select(id => EscapeSql(id)));
                sqlStrings = string.Format(" FId IN ('{0}')", ids);
            }

            // Joins the flow condition and the base filter with AND.
            return StringUtils.JoinFilterString(sqlStrings, orgFilter, "AND");
        }

        /// <summary>
        /// 单引号转义，避免流程ID破坏过滤条件
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps the value inside the quoted literal, e.g. a'b
            // becomes a''b; null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 从单据的单据类型，取默认业务流程（若是非单据类型，则单据类型参数传入空值）
        /// </summary>
        /// <param name="model">表单模型</param>
        /// <param name="dynamicRow">当前行</param>
        /// <returns></returns>
        private List<string> GetStartFlowIds(IDynamicFormModel model, BOSDynamicRow dynamicRow)
        {
            // Without a row there is no bill type to read, so no default flows are offered.
            if (dynamicRow == null)
            {
                return new List<string>();
            }
            // Takes the first field of type BillTypeField; when the form has none, billTypeId
            // stays empty and the form-wide default flows are used.
            BillTypeField billTypeField=model.BillBusinessInfo.GetFieldList().FirstOrDefault(field => field is BillTypeField) as BillTypeField;
            string billTypeId = string.Empty;//发起的单据类型ID
            if (billTypeField != null)
            {
                object billTypeObj = dynamicRow.GetFieldValue(billTypeField.Key);
                // The field value is read through dynamic, so it must expose an Id member; its Id
                // is then cast to string.
                if (billTypeObj != null && ((dynamic)billTypeObj).Id != null)
                {
                    billTypeId = (string)((dynamic)billTypeObj).Id; //取单据类型ID
                }
                // When the form has a bill type field but the row has no bill type chosen yet, no
                // default flows are returned, which makes the filter match nothing.
                if (ObjectUtils.IsNullOrEmpty(billTypeId))
                {
                    return new List<string>();
                }
            }

            string formId = model.BillBusinessInfo.GetForm().Id;
            // The service result may be null; that case is turned into an empty list below.
            List<string> defaultFlowIds = LoadDefaultBusinessFlow(model, formId, billTypeField, billTypeId);
            if (defaultFlowIds != null)
            {
                return defaultFlowIds;
            }
            return new List<string>();
        }

        /// <summary>
        /// 取当前单据体行中的“关联的业务流程”值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="activeRow"></param>
        /// <param name="form"></param>
        /// <param name="bfField"></param>
        /// <returns></returns>
        private string GetLinkFlowId(IDynamicFormModel model, DynamicObject activeRow, Form form, BusinessFlowField bfField)
        {
            #region 获取当前单据行中的“关联的业务流程”关联实体值

            // The link entity is the first one whose parent entity key matches the field's entity,
            // compared case-insensitively; with none, or with no active row, there is no linked
            // flow.
            LinkEntity linkEntity = form.LinkSet.LinkEntitys.FirstOrDefault(item =>
                item.ParentEntityKey.EqualsIgnoreCase(bfField.EntityKey));
            if (linkEntity == null || activeRow == null)
            {
                return string.Empty;
            }

            // The link rows are a child collection of the active row; a missing or empty
            // collection means the row was not created through a flow.
            DynamicObjectCollection linkEntityRows = activeRow[linkEntity.Key] as DynamicObjectCollection;
            if (linkEntityRows == null || linkEntityRows.Count == 0)
            {
                return string.Empty;
            }

            // Only the first link row is read, even when several exist.
            DynamicObject linkEntityRow = linkEntityRows[0];
            string flowId = linkEntityRow["FlowId"] as string;
            // Convert.ToInt32 turns a null FlowLineId into 0.
            int flowLineId = Convert.ToInt32(linkEntityRow["FlowLineId"]);
            if (string.IsNullOrWhiteSpace(flowId))
            {
                return string.Empty;
            }

            #endregion

            #region 利用获取的flowId,flowLineId缓存获取的流程业务元数据及其关联的源业务对象

            // Metadata is looked up by flow id through the page-scoped cache; a null result ends
            // the lookup with an empty string.
            BusinessFlowVersionMetadata flowMetadata = LoadFlowMetadata(model, flowId);
            if (flowMetadata == null)
            {
                return string.Empty;
            }
            FlowElement flow = flowMetadata.Flow;

            string targetBillFlowId = string.Empty;//要返回的计划流程列表中的计划流程FlowId

            //获取关联流程，当前流程行的目标单据来源流程ID（sourcebillflowid 。借助该ID，可以知道本业务对象可以流转到哪校类型的流程。
            LineElement flowLine = null;
            // When the line id is not found in the flow, targetBillFlowId stays empty and
            // BuildCoreFilter falls back to the default flows.
            if (flow.TryGetLine(flowLineId, out flowLine))
            {
                flow.TryGetTargetBillFlowId(flowLine, out targetBillFlowId);
            }
            #endregion

            return targetBillFlowId;
        }

        /// <summary>
        /// 从缓存中获取流程元数据，如果首次打开或切换组织时，重新加载流程
        /// </summary>
        /// <param name="model"></param>
        /// <param name="flowId"></param>
        /// <returns></returns>
        private BusinessFlowVersionMetadata LoadFlowMetadata(IDynamicFormModel model, string flowId)
        {
            // Must run before the dictionary read so that entries from an earlier page are not
            // returned.
            CheckCacheValid(model);

            BusinessFlowVersionMetadata flowMetadata = null;
            // A null result from the service is stored as well, so later calls for that flow id
            // return null without loading again until the cache is reset.
            if (!_dctFlowMetadata.TryGetValue(flowId, out flowMetadata))
            {
                flowMetadata = MetaDataServiceHelper.LoadByModelTypeId(model.Context, flowId, 760, true) as BusinessFlowVersionMetadata;
                _dctFlowMetadata[flowId] = flowMetadata;
            }
            return flowMetadata;
        }
        private List<string> LoadDefaultBusinessFlow(IDynamicFormModel model, string formId, BillTypeField billTypeField, string billTypeId)
        {
            CheckCacheValid(model);
            List<string> defaultFlowIds = new List<string>();
            // With no bill type field, results go to the single slot instead of the dictionary
            // keyed by bill type id.
            if (billTypeField == null)
            {
                if (_defaultFlowIds != null)
                {
                    defaultFlowIds = _defaultFlowIds;
                }
                else 
                {
                    defaultFlowIds = BusinessFlowServiceHelper.GetBusinessFlow(model.Context, formId, billTypeId, false);
                    _defaultFlowIds = defaultFlowIds;
                }
                return defaultFlowIds;

            }
            // Default flows are cached per bill type id, so each bill type is fetched from the
            // service once per page.
            if (!_dctDefaultBusinessFlow.TryGetValue(billTypeId, out defaultFlowIds))
            {
                defaultFlowIds = BusinessFlowServiceHelper.GetBusinessFlow(model.Context, formId, billTypeId, false);
                _dctDefaultBusinessFlow[billTypeId] = defaultFlowIds;
            }
            return defaultFlowIds;
        }
        /// <summary>
        /// Cache lifetime follows the page: a null OpenParameter, or the same page id as before,
        /// keeps every cached entry.
        /// </summary>
        private void CheckCacheValid(IDynamicFormModel model)
        {
            //清理缓存
            //OpenParameter页面无变化，不进行切换组织时才销毁缓存处理
            if (model.OpenParameter != null
                && !StringUtils.EqualsIgnoreCase(model.OpenParameter.PageId, _cachePageId))
            {
                // Records the new page id and replaces all three caches, so metadata and defaults
                // from the previous page are never reused.
                _cachePageId = model.OpenParameter.PageId;
                _dctFlowMetadata = new Dictionary<string, BusinessFlowVersionMetadata>();
                _defaultFlowIds = null;
                _dctDefaultBusinessFlow = new Dictionary<string, List<string>>();
            }
        }
    }
}
