/*
 * Gives callers static, one-call access to the business flow service. Each method asks
 * ServiceFactory.GetBusinessFlowService for a proxy bound to the given Context and forwards its
 * arguments unchanged, along with that same Context. It then passes the proxy to
 * ServiceFactory.CloseService in a finally block, so the proxy is released whether the call
 * returns or throws. No state is kept between calls, so methods can run in any order and each one
 * opens and closes its own proxy. The calls cover flow definitions and versions, bill-type default
 * flows, favourites, flow models and generated table definitions.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.Extend;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// The class has no fields, so every member depends only on its arguments and on what the
    /// service behind the proxy returns.
    /// </summary>
    public static class BusinessFlowServiceHelper
    {
        #region Flow相关
        /// <summary>
        /// The result starts as null and is overwritten only inside try. The value returned after
        /// the finally block is therefore the service's answer. If SaveFlow throws, the exception
        /// leaves once the proxy is closed, and null is not returned.
        /// </summary>
        private static string SaveFlow(Context ctx, FlowElement flow)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            string result = null;
            try {
                result = service.SaveFlow(ctx, flow);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// Uses the same capture-then-close pattern as SaveFlow, here loading a FlowElement by id.
        /// </summary>
        private static FlowElement LoadFlow(Context ctx, string id)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            FlowElement result = null;
            try {
                result = service.LoadFlow(ctx, id);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// Differs from LoadFlow only in its key: a version id, forwarded to the service's
        /// LoadVersionFlow.
        /// </summary>
        private static FlowElement LoadVersionFlow(Context ctx, string versionId)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            FlowElement result = null;
            try {
                result = service.LoadVersionFlow(ctx, versionId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// Returning from inside try still closes the proxy, because C# evaluates the return value
        /// first, then runs the finally block, then leaves the method.
        /// </summary>
        public static string GetVersionSerialNumber(Context ctx, string procDefId)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            try {
                return service.GetVersionSerialNumber(ctx, procDefId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The bool is the service's verdict on version for procDefId. This helper adds no checks
        /// of its own, so null or empty strings reach the service as given.
        /// </summary>
        public static bool ValidateVersionNo(Context ctx, string procDefId, string version)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            try {
                return service.ValidateVersionNo(ctx, procDefId, version);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Single-definition counterpart of GetUsedFlowIds.
        /// </summary>
        public static bool IsFlowUsed(Context ctx, string procDefId)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            try {
                return service.IsFlowUsed(ctx, procDefId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The whole flowIds array goes over in one call. Checking many ids this way opens and
        /// closes one proxy, whereas repeated IsFlowUsed calls open and close one proxy per id.
        /// </summary>
        public static DynamicObjectCollection GetUsedFlowIds(Context ctx, string[] flowIds)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            try {
                return service.GetUsedFlowIds(ctx, flowIds);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 转换校验
        /// </summary>
        /// <param name="ctx">上下文</param>        
        /// <param name="bfModel">业务转换模型</param>
        /// <returns>校验后的错误信息</returns>
        public static string[] ValidateConvert(Context ctx, BusinessflowModel bfModel)
        {
            // The messages come back exactly as the service builds them. The helper neither
            // filters them nor throws on them, so callers decide what a non-empty array means.
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            try {
                return service.ValidateConvert(ctx, bfModel);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取表单单据类型对应的业务流程
        /// </summary>
        /// <param name="onlyDefault">仅获取默认业务流程</param>
        /// <returns>流程版本的FID集合。</returns>
        public static List<string> GetBusinessFlow(Context ctx, string formId, string billTypeId, bool onlyDefault = false)
        {
            // Omitting onlyDefault forwards false. formId and billTypeId go to the service
            // unchecked.
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            try {
                return service.GetBusinessFlow(ctx, formId, billTypeId, onlyDefault);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// versionIds and status go over in a single call. What the status number means is left to
        /// the service.
        /// </summary>
        public static void SetVersionsStatus(Context ctx, string[] versionIds, int status)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            try {
                service.SetVersionsStatus(ctx, versionIds, status);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Both ids are forwarded together in one call. Nothing here checks that versionId belongs
        /// to procDefId.
        /// </summary>
        public static void SetDefaultVersion(Context ctx, string procDefId, string versionId)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            try {
                service.SetDefaultVersion(ctx, procDefId, versionId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取版本流程库对应第一个数据行模型的单据类型名
        /// </summary>
        /// <param name="flowVersoionId">版本流程库内码</param>
        public static string GetFlowVersionEntryFormId(Context ctx, string flowVersoionId)
        {
            // flowVersoionId is handed through unchanged, and the service's string is returned
            // directly from the try block.
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            try {
                return service.GetFlowVersionEntryFormId(ctx, flowVersoionId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Uses the local-result pattern: null until the service answers, then returned after the
        /// proxy is closed.
        /// </summary>
        public static BusinessFlowVersionMetadata LoadFlowVersionMetadata(Context ctx, string versionId)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            BusinessFlowVersionMetadata result = null;
            try {
                result = service.LoadFlowVersionMetadata(ctx, versionId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// The three LoadTableDefine overloads map one-to-one onto service overloads: by form and
        /// entity key, by the same plus addForNotExist, or by table number. This one passes no
        /// addForNotExist flag, so the service's two-key overload alone decides what happens when
        /// no table exists.
        /// </summary>
        public static TableDefine LoadTableDefine(Context ctx, string formId, string entityKey)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            TableDefine result = null;
            try {
                result = service.LoadTableDefine(ctx, formId, entityKey);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// addForNotExist is forwarded to the service's four-argument overload, which decides its
        /// effect.
        /// </summary>
        public static TableDefine LoadTableDefine(Context ctx, string formId, string entityKey, bool addForNotExist)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            TableDefine result = null;
            try {
                result = service.LoadTableDefine(ctx, formId, entityKey, addForNotExist);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// Looks up by table number alone, without a form id or entity key.
        /// </summary>
        public static TableDefine LoadTableDefine(Context ctx, string tableNumber)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            TableDefine result = null;
            try {
                result = service.LoadTableDefine(ctx, tableNumber);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// publishEntryIds go over in one call. The result starts as false and is replaced by the
        /// service's bool. An exception from the service skips the return entirely, so a false
        /// result can only come from the service.
        /// </summary>
        public static bool AddFavouriteBFlow(Context ctx, long[] publishEntryIds)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            bool result = false;
            try {
                result = service.AddFavouriteBFlow(ctx, publishEntryIds);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// Mirrors AddFavouriteBFlow with the same false-then-overwrite pattern; ids are passed
        /// unchanged.
        /// </summary>
        public static bool DelFavouriteBFlow(Context ctx, long[] ids)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            bool result = false;
            try {
                result = service.DelFavouriteBFlow(ctx, ids);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// The empty dictionary created here is replaced by the service's return value. The caller
        /// therefore gets exactly what the service's LoadALinkToBFlows produced: each FlowElement
        /// mapped to its list of LineElement items.
        /// </summary>
        public static Dictionary<FlowElement, List<LineElement>> LoadALinkToBFlows(Context ctx, string sourceFormId, string targetFormId)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            Dictionary<FlowElement, List<LineElement>> result = new Dictionary<FlowElement, List<LineElement>>();
            try {
                result = service.LoadALinkToBFlows(ctx, sourceFormId, targetFormId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// rowPKId is forwarded alone, and the service resolves what it refers to.
        /// </summary>
        public static void SetBillTypeDefaultFlow(Context ctx, string rowPKId)
        {
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            try {
                service.SetBillTypeDefaultFlow(ctx, rowPKId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取指定单据类型相关的版本流程库行数据
        /// </summary>
        public static DynamicObjectCollection GetBFPublishEntryByBillType(Context ctx, string billTypeId)
        {
            // Returns the service's collection directly from the try block.
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            try {
                return service.GetBFPublishEntryByBillType(ctx, billTypeId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存模型（版本流程定义模型）
        /// </summary>
        /// <returns>流程模型对应的内码</returns>
        public static string SaveModel(Context ctx, BusinessflowModel model)
        {
            // Returns the id string produced by the service. The initial null is overwritten by
            // that answer before the proxy closes.
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            string result = null;
            try {
                result = service.SaveModel(ctx, model);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 保存模型（json zip之后再进行base64，解决wcf跨语言调用乱码问题）
        /// </summary>
        /// <returns>流程模型对应的内码</returns>
        public static string SaveModelBase64(Context ctx, BusinessflowModel model)
        {
            // Same shape as SaveModel but routed to the service's SaveModelBase64. The model is
            // passed unchanged, so any encoding happens on the service side, not in this helper.
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            string result = null;
            try {
                result = service.SaveModelBase64(ctx, model);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 获取模型，在状态为已发布的时候，返回版本流程的模型
        /// </summary>
        public static BusinessflowModel GetModelById(Context ctx, string modelId)
        {
            // modelId alone selects the model; the published-or-not choice is made by the service.
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            BusinessflowModel result = null;
            try {
                result = service.GetModelById(ctx, modelId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 获取临时的模型，不进行新增，用于表单控件获取数据
        /// </summary>
        public static BusinessflowModel GetDummyModel(Context ctx, string modelId,
            string versionId)
        {
            // Forwards both modelId and versionId, so unlike GetModelById the caller names the
            // version explicitly.
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            BusinessflowModel result = null;
            try {
                result = service.GetDummyModel(ctx, modelId, versionId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 根据单据类型查询生成的表定义
        /// </summary>
        public static TableDefine GetTabelDefineByFormId(Context ctx, string formId)
        {
            // Single-key lookup by formId, alongside the LoadTableDefine overloads that take an
            // entity key or a table number.
            IBusinessFlowService service = ServiceFactory.GetBusinessFlowService(ctx);
            TableDefine result = null;
            try {
                result = service.GetTabelDefineByFormId(ctx, formId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
    }
}
