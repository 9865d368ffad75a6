/*
 * Caches, per page model, the business-flow identifiers available to a form and the flow version
 * metadata, so repeated lookups avoid calls to the service helpers. LoadDefaultBusinessFlow keeps
 * one list for forms without a bill-type field and a dictionary keyed by bill type id otherwise.
 * LoadFlowMetadata caches metadata by flow id. Both read Model.Context, so the model given to the
 * constructor must stay usable for the cache's lifetime.
 */
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.ServiceHelper;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.BaseDataController {
    /// <summary>
    /// 业务流程缓存实体
    /// </summary>
    public class BusinessFlowPageCache {
        /// <summary>
        /// 单据模型
        /// </summary>
        public readonly IDynamicFormModel Model;

        /// <summary>
        /// 用来区分界面是否同一个
        /// </summary>
        public readonly string PageId;

        /// <summary>
        /// 【流程状态流转控制,解决并发新建单据未触发流程】
        /// </summary>
        private List<string> _defaultFlowIds;

        /// <summary>
        /// 流程标识，流程元数据
        /// </summary>
        private ConcurrentDictionary<string, BusinessFlowVersionMetadata> _dctFlowMetadata = new ConcurrentDictionary<string, BusinessFlowVersionMetadata>();

        /// <summary>
        /// 单据类型+默认流程标识
        /// </summary>
        private ConcurrentDictionary<string, List<string>> _dctDefaultBusinessFlow = new ConcurrentDictionary<string, List<string>>();

        public BusinessFlowPageCache(IDynamicFormModel model) {
            this.Model = model;
            // A null model or OpenParameter throws here.
            PageId = model.OpenParameter.PageId;
        }

        #region Internal
        /// <summary>
        /// 初始化某单据类型的可用流程标识
        /// </summary>
        internal List<string> LoadDefaultBusinessFlow(string formId, BillTypeField billTypeField, string billTypeId) {
            List<string> defaultFlowIds = new List<string>();
            // Without a bill-type field, the first list fetched is reused for every later call,
            // whatever billTypeId is passed. With one, each bill type id gets its own list,
            // fetched once, and a null billTypeId makes TryGetValue throw.
            if (billTypeField == null) {
                //不存在单据类型
                //从缓存中获取
                if (_defaultFlowIds != null) {
                    defaultFlowIds = _defaultFlowIds;
                } else {
                    //从数据库中获取
                    defaultFlowIds = BusinessFlowServiceHelper.GetBusinessFlow(Model.Context, formId, billTypeId, false);
                    //给缓存赋值
                    _defaultFlowIds = defaultFlowIds;
                }
            } else {
                //从缓存中获取
                if (!_dctDefaultBusinessFlow.TryGetValue(billTypeId, out defaultFlowIds)) {
                    //从数据库中获取默认的业务流程--单据可用
                    defaultFlowIds = BusinessFlowServiceHelper.GetBusinessFlow(Model.Context, formId, billTypeId, false);
                    //给缓存赋值
                    _dctDefaultBusinessFlow[billTypeId] = defaultFlowIds;
                }
            }
            // The cached list instance itself is returned, so a caller that changes it changes
            // what later calls receive.
            return defaultFlowIds;
        }

        /// <summary>
        /// 获取流程的元数据缓存
        /// </summary>
        internal BusinessFlowVersionMetadata LoadFlowMetadata(string flowId) {
            BusinessFlowVersionMetadata metadata = null;
            if (!_dctFlowMetadata.TryGetValue(flowId, out metadata)) {
                // The cast uses as, so a result of another type becomes null, and that null is
                // stored too, so the load is not retried for this flow id.
                metadata = MetaDataServiceHelper.LoadByModelTypeId(Model.Context, flowId, 760, true) as BusinessFlowVersionMetadata;
                _dctFlowMetadata[flowId] = metadata;
            }
            return metadata;
        }
        #endregion
    }
}
