/*
 * Wraps the data rule permission operations as static methods. Each method obtains an
 * IPermissionDataRuleService from ServiceFactory for the context, forwards the call, and closes
 * the service in finally. The reads return the field keys a data rule may use, the default key, a
 * stored rule by id, and the permission item ids that allow data rules. The writes save a rule and
 * switch the rule master switch, either for listed objects or for all of them. Each call is
 * independent, and no state is held between calls.
 */
namespace Kingdee.BOS.ServiceHelper.Permission
{
    /// <summary>
    /// <para>功能描述: 权限规则ServiceHelper</para>
    /// </summary>
    public class PermissionDataRuleServiceHelper
    {
        /// <summary>
        /// [Get]根据业务对象模型获得数据规则可用的字段唯一标识Key,供BmAnalysis中数据规则实现字段设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo">元数据对象</param>
        /// <param name="IsContainsEntry">是否包含分录，主要是为了兼容业务对象动态表单只包含主实体的场景（工作流查询）</param>
        /// <returns></returns>
        public static System.Collections.Generic.HashSet<string> GetDataRuleValidEntityKeys(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Metadata.BusinessInfo businessInfo, bool IsContainsEntry) {
            // As in every method of this class, a new service instance is acquired for this single
            // call and released in the finally block below.
            Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService>(ctx);
            try {
                // Unlike most calls here, ctx is not forwarded to the service method; it only
                // resolves the service, and the keys are derived from businessInfo and
                // IsContainsEntry alone.
                return service.GetDataRuleValidEntityKeys(businessInfo, IsContainsEntry);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// [Get]根据业务对象模型获得数据规则默认选中的字段唯一标识Key,供BmAnalysis中数据规则实现字段设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo">元数据对象</param>
        /// <returns></returns>
        public static string GetDataRuleValidFrirstEntityKey(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Metadata.BusinessInfo businessInfo) {
            Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService>(ctx);
            try {
                // As with GetDataRuleValidEntityKeys, the context only selects the service and is
                // not passed into the lookup; the method name's spelling has to stay as written to
                // match the service contract.
                return service.GetDataRuleValidFrirstEntityKey(businessInfo);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 对象分配权限策略单据启用/停用 单据和数据规则总开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectIds">单据标识;</param>
        /// <param name="isEnabled">是否启用;false:停用,true:启用</param>
        /// <returns></returns>
        public static Kingdee.BOS.BusinessEntity.ResultInfo SetDetailDataRuleForObjectStatus(Kingdee.BOS.Context ctx, System.Collections.Generic.List<string> objectIds, bool isEnabled) {
            Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService>(ctx);
            try {
                // The list of object ids is forwarded as given, so a null or empty list reaches
                // the service unchanged; the returned ResultInfo reports the outcome and is not
                // checked here.
                return service.SetDetailDataRuleForObjectStatus(ctx, objectIds, isEnabled);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 所有对象分配权限策略单据启用/停用 单据和数据规则总开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isEnabled">是否启用;false:停用,true:启用</param>
        /// <returns></returns>
        public static Kingdee.BOS.BusinessEntity.ResultInfo SetDetailDataRuleForAllObjectStatus(Kingdee.BOS.Context ctx, bool isEnabled) {
            Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService>(ctx);
            try {
                // This variant takes no object ids and asks the service to apply the same switch
                // across all objects in one call.
                return service.SetDetailDataRuleForAllObjectStatus(ctx, isEnabled);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存数据规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataRule">用于保存的数据规则(批量保存)</param>
        public static void SaveDetailDataRule(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Permission.DataRule dataRule) {
            Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService>(ctx);
            try {
                // Nothing is returned, so a failure while saving shows up only as an exception,
                // which propagates after the finally block has closed the service.
                service.SaveDetailDataRule(ctx, dataRule);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// [Get]获得详细权限数据规则--基础权限数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ruleId">数据规则标识</param>
        /// <returns></returns>
        public static Kingdee.BOS.Core.Permission.DataRule GetDetailDataRule(Kingdee.BOS.Context ctx, string ruleId) {
            Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService>(ctx);
            try {
                // The rule is fetched by its id string and returned exactly as the service
                // produces it, including a null if the service returns one.
                return service.GetDetailDataRule(ctx, ruleId);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取有全局限制的业务单据标识并集（策略限制+数据规则限制）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<string> GetAllowSetDataRulePermissionItemIds(Kingdee.BOS.Context ctx) {
            Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService>(ctx);
            try {
                // The union described above is computed by the service; this wrapper only passes
                // the list through without sorting or removing duplicates.
                return service.GetAllowSetDataRulePermissionItemIds(ctx);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }
    }
}
