/*
 * Gives callers a static entry point to the bill conversion service: pushing and drawing source
 * bills into target bills, finding downstream bills, picking target organisations, converting
 * quantities between units, and reading, saving and deleting conversion rules. Each method either
 * asks ServiceFactory for a new IConvertService bound to the given context, or delegates to
 * another method here that does. When a method calls the service itself, it makes the call and
 * then hands the same instance to ServiceFactory.CloseService. Arguments are forwarded as given,
 * at times with a fixed flag or option added. No state is kept between calls, so the methods need
 * no particular call order.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.StateTracker;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

//路径: Kingdee.BOS.ServiceHelper/ConvertServiceHelper.cs

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 单据转换服务助手
    /// </summary>
    public static class ConvertServiceHelper
    {

        /// <summary>
        /// 下推单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="pushByRuleKeyArgs">下推服务参数</param>
        /// <returns>下推生成的目标单据</returns>
        public static ConvertOperationResult PushByRuleKey(Context ctx, PushByRuleKeyArgs pushByRuleKeyArgs)
        {
            // A new service instance is fetched for this call and bound to ctx. The finally block
            // below hands that same instance back to ServiceFactory.CloseService, whether the push
            // returns or throws.
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            ConvertOperationResult ret = null;
            try
            {
                // The push result is computed before the finally block runs. The service is closed
                // after the push has finished, and the result is then returned to the caller.
                ret = convertService.PushByRuleKey(ctx, pushByRuleKeyArgs);
                return ret;
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }
        /// <summary>
        /// 下推单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="serviceArgs">下推服务参数</param>
        /// <param name="option">操作选项</param>
        /// <returns>下推生成的目标单据</returns>
        public static ConvertOperationResult Push(Context ctx, PushArgs serviceArgs, OperateOption option = null)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            ConvertOperationResult ret = null;
            try
            {
                // This overload always asks the service to check permissions, because the last
                // argument is fixed at true. The option is passed through as given and is null
                // when the caller leaves it out.
                ret = convertService.Push(ctx, serviceArgs, option, true);
                return ret;
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }


        /// <summary>
        /// 下推单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="serviceArgs">下推服务参数</param>
        /// <param name="validPermission">是否校验权限</param>
        /// <returns>下推生成的目标单据</returns>
        public static ConvertOperationResult Push(Context ctx, PushArgs serviceArgs, bool validPermission)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            ConvertOperationResult ret = null;
            try
            {
                // Here the caller decides whether permissions are checked, but no operate option
                // can be supplied: null is always passed in its place. Use PushWithOutPermission
                // when you need both an option and a skipped check.
                ret = convertService.Push(ctx, serviceArgs, null, validPermission);
                return ret;
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }
        /// <summary>
        /// 无权限下推单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="serviceArgs">下推服务参数</param>
        /// <param name="option">操作选项</param>
        /// <returns>下推生成的目标单据</returns>
        public static ConvertOperationResult PushWithOutPermission(Context ctx, PushArgs serviceArgs, OperateOption option = null)
        {
            // A null option is replaced with a fresh one from OperateOption.Create, so the
            // permission variable below can be set on it.
            if (option == null)
            {
                option = OperateOption.Create();
            }
            // Setting ValidatePermission to false on the option goes together with the explicit
            // false argument in the call below. Both the option and the flag then say not to check
            // permissions.
            option.SetVariableValue("ValidatePermission", false);
            // This calls the service directly with false as its last argument, since the option
            // overload of Push always passes true. The variable set above travels inside the option.
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            try
            {
                return convertService.Push(ctx, serviceArgs, option, false);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }
        /// <summary>
        /// 下拉操作前的服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="beforeDrawArgs">下拉操作前服务参数</param>
        /// <returns>下拉单据列表页面初始化后需要设置的内容</returns>
        public static ConvertBeforeDrawResult BeforeDraw(Context ctx, BeforeDrawArgs beforeDrawArgs)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            ConvertBeforeDrawResult ret = null;
            try
            {
                // The result type differs from Draw's. This call returns what the draw list page
                // sets up after it loads, while Draw returns a ConvertOperationResult with the
                // target bills.
                ret = convertService.BeforeDraw(ctx, beforeDrawArgs);
                return ret;
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }

        /// <summary>
        /// 下拉数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="drawArgs">下拉操作参数</param>
        /// <param name="option">操作选项</param>
        /// <returns>下推生成的目标单据</returns>
        public static ConvertOperationResult Draw(Context ctx, DrawArgs drawArgs, OperateOption option = null)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            ConvertOperationResult ret = null;
            try
            {
                // Unlike the Push overloads, Draw takes no permission flag here. The option goes
                // to the service as given and may be null.
                ret = convertService.Draw(ctx, drawArgs, option);
                return ret;
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }
        /// <summary>
        /// 获取各个单据下游单据
        /// </summary>
        public static DynamicObject[] GetTrackerData(Context ctx, DynamicObject[] linkObjs, BillTrackerElement billTracker, string targetId)
        {
            DynamicObject[] ret;
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            try
            {
                // ret is assigned only inside try. If the service throws, the exception leaves
                // after the finally block and the return below is never reached, so ret needs no
                // starting value.
                ret = convertService.GetTrackerData(ctx, linkObjs, billTracker, targetId);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
            return ret;
        }





        /// <summary>
        /// 获取转换默认的组织
        /// </summary>
        public static long GetDefaultOrgId(Context ctx, ConvertRuleElement rule, ListSelectedRowCollection selectedRows)
        {
            long ret;
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            try
            {
                // Uses the same assign-in-try, return-after-finally shape as GetTrackerData. The
                // organisation id that the service picks for this rule and these selected list
                // rows is passed back unchanged.
                ret = convertService.GetDefaultOrgId(ctx, rule,selectedRows);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
            return ret;
        }
        /// <summary>
        /// 获取转换可选组织
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="args">获取转换可选组织服务参数</param>
        /// <returns>获取转换可选组织服务结果</returns>
        public static GetTargetOptionalOrgsResult GetTargetOptionalOrgs(Context ctx, GetTargetOptionalOrgsArgs args)
        {

            GetTargetOptionalOrgsResult ret;
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            try
            {
                // args carries the request, and the service builds the result object. This wrapper
                // only manages the service's lifetime around the call.
                ret = convertService.GetTargetOptionalOrgs(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
            return ret;
        }
        /// <summary>
        /// 是否有组织映射
        /// </summary>
        public static bool IsOrgMapValueEmpty(Context ctx, ConvertRuleElement rule, ListSelectedRowCollection selectedRows)
        {

            bool ret=false;
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            try
            {
                // Returns the service's IsOrgMapValueEmpty answer for rule and selectedRows as is.
                // No check is done in this method.
                ret = convertService.IsOrgMapValueEmpty(ctx, rule, selectedRows);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
            return ret;
        }

        /// <summary>
        /// 获取单据编码
        /// </summary>
        public static DynamicObject[] GetBillNos(Context ctx, DynamicObject[] linkObjs)
        {
            DynamicObject[] ret;
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            try
            {
                // linkObjs goes to the service unchanged, and the DynamicObject array it returns
                // is handed back as the bill numbers.
                ret = convertService.GetBillNos(ctx,linkObjs);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
            return ret;
        }
        /// <summary>
        /// 单位数量转换(开始单位转换为目标单位)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialId">物料ID</param>
        /// <param name="sourceUnitId">开始单位ID</param>
        /// <param name="destUnitId">目标单位ID</param>
        /// <param name="baseqty">开始数量</param>
        /// <returns>目标数量</returns>
        public static decimal GetUnitTransQty(Context ctx, long materialId, long sourceUnitId, long destUnitId, decimal baseqty)
        {
            decimal ret = new decimal(0);
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            try
            {
                // baseqty is the quantity in sourceUnitId, as the parameter docs say, and the
                // result is that quantity in destUnitId for materialId. This method converts
                // between any two given units. The next two methods fix one side to the base unit:
                // GetDestUnitQtyByBaseQty converts from the base unit to destUnitId, and
                // GetBaseUnitQty converts from unitId to the base unit.
                ret = convertService.GetUnitTransQty(ctx, materialId, sourceUnitId, destUnitId, baseqty);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
            return ret;
        }
        /// <summary>
        /// 基本单位数量转换具体单位数量(基本单位数量转目标单位数量)
        /// </summary>
        public static decimal GetDestUnitQtyByBaseQty(Context ctx, long materialId, long destUnitId, decimal baseqty)
        {
            decimal ret = new decimal(0);
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            try
            {
                // The service receives no source unit id, so the caller does not choose the unit
                // that baseqty is in. The summary names it the base unit.
                ret = convertService.GetDestUnitQtyByBaseQty(ctx, materialId, destUnitId, baseqty);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
            return ret;
        }

        /// <summary>
        /// 具体单位数量转换基本单位数量(非基本单位数量转基本单位数量)
        /// </summary>
        public static decimal GetBaseUnitQty(Context ctx, long materialId, long unitId, decimal qty)
        {
            decimal ret = new decimal(0);
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            try
            {
                // Works in the opposite direction to the method above: qty is in unitId, and the
                // result is in the base unit of materialId.
                ret = convertService.GetBaseUnitQty(ctx, materialId, unitId, qty);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
            return ret;
        }

        /// <summary>
        /// 获取转换规则
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sourceFormID">源单表单ID（可为空）</param>
        /// <param name="targetFormID">目标单表单ID（可为空）</param>
        /// <returns>转换规则</returns>
        public static List<ConvertRuleElement> GetConvertRules(Context ctx, string sourceFormID, string targetFormID)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            // The parameter docs say either form id may be empty. Both ids are passed on
            // unchanged, so any narrowing of the rule list happens in the service.
            var convertRules = convertService.GetConvertRules(ctx, sourceFormID, targetFormID);
            ServiceFactory.CloseService(convertService);
            return convertRules;
        }

        /// <summary>
        /// 获取转换单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="op">操作类型</param>
        /// <param name="formID">操作单据form</param>
        /// <returns>转换单据</returns>
        public static List<ConvertBillElement> GetConvertBills(Context ctx, FormOperationEnum op, string formID, bool notIncludeInvisible = false)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            // notIncludeInvisible defaults to false here but to true in GetTargetForms. The two
            // methods therefore send different values when callers leave the flag out.
            var convertBills = convertService.GetConvertBills(ctx, op, formID, notIncludeInvisible);
            ServiceFactory.CloseService(convertService);
            return convertBills;
        }

        /// <summary>
        /// 获取转换单据包含不可用来源单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="op">操作类型</param>
        /// <param name="formID">操作单据form</param>
        /// <returns>转换单据</returns>
        public static List<ConvertBillElement> GetConvertBillsWithDisable(Context ctx, FormOperationEnum op, string formID)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            // Takes the same op and formID as GetConvertBills but calls the service's WithDisable
            // method, and it has no notIncludeInvisible flag.
            var convertBills = convertService.GetConvertBillsWithDisable(ctx, op, formID);
            ServiceFactory.CloseService(convertService);
            return convertBills;
        }

        /// <summary>
        /// 获取转换业务流
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="serviceArgs">获取转换业务流服务参数</param>
        /// <returns>转换业务流</returns>
        public static GetConvertBusinessFlowsResult GetConvertBusinessFlows(Context ctx, GetConvertBusinessFlowsArgs serviceArgs)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            // serviceArgs goes in, and the business-flow result from the service comes back
            // unchanged.
            var args = convertService.GetConvertBusinessFlows(ctx, serviceArgs);
            ServiceFactory.CloseService(convertService);
            return args;
        }

        /// <summary>
        /// 拆分转换规则
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="flowId">业务流Id</param>
        public static void SplitConvertRule(Context ctx, string flowId = null)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            // flowId defaults to null and is passed on as null when left out. Nothing is returned,
            // so the split shows only through what the service does.
            convertService.SplitConvertRule(ctx, flowId);
            ServiceFactory.CloseService(convertService);
        }

        /// <summary>
        /// 获取所有路径
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static List<ConvertRulePath> GetAllPaths(Context ctx)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            // Takes only the context; the list of ConvertRulePath comes straight from the service.
            var paths = convertService.GetAllPaths(ctx);
            ServiceFactory.CloseService(convertService);
            return paths;
        }
        /// <summary>
        /// 根据ID获取单据转换规则
        /// </summary>
        public static ConvertRuleMetaData GetConvertRule(Context ctx,string Id)
        {
            // runTime defaults to true here. Call the three-argument overload to pass false.
            return GetConvertRule(ctx, Id, true);
        }

        /// <summary>
        /// Loads rule metadata by Id, with runTime passed through to the service unchanged.
        /// </summary>
        public static ConvertRuleMetaData GetConvertRule(Context ctx, string Id, bool runTime)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            var rule = convertService.GetConvertRule(ctx, Id, runTime);
            ServiceFactory.CloseService(convertService);
            return rule;
        }

        /// <summary>
        /// 获取目标单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sourceFormId">源单单据form</param>
        /// <returns>目标单据</returns>
        public static List<ConvertBillElement> GetTargetForms(Context ctx, string sourceFormId, bool notIncludeInvisible = true)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            // sourceFormId and the flag go to the service unchanged, and the list of
            // ConvertBillElement it returns is handed back as is.
            var targetForms = convertService.GetTargetForms(ctx, sourceFormId, notIncludeInvisible);
            ServiceFactory.CloseService(convertService);
            return targetForms;
        }

        /// <summary>
        /// 根据源单Id和目标单Id去获取转换规则
        /// </summary>
        public static List<ConvertRuleMetaData> GetRulesByFormId(Context ctx, string sourceFormId, string targetFormId)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            // Returns full ConvertRuleMetaData objects for the form pair. GetRuleDatas further
            // down returns rule rows as a DynamicObjectCollection instead.
            var rule = convertService.GetRulesByFormId(ctx, sourceFormId, targetFormId);
            ServiceFactory.CloseService(convertService);
            return rule;
        }

        /// <summary>
        /// Takes only the context and returns the service's rule rows without filtering them.
        /// </summary>
        public static DynamicObjectCollection GetRules(Context ctx)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            var rule = convertService.GetRules(ctx);
            ServiceFactory.CloseService(convertService);
            return rule;
        }

        /// <summary>
        /// rules, oldIds and isv go to the service in a single call. This overload sends no operate
        /// option; the next one adds one.
        /// </summary>
        public static void SaveRules(Context ctx, List<Core.Metadata.ConvertElement.ConvertRuleMetaData> rules, string[] oldIds, ISV isv)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            convertService.SaveRules(ctx, rules, oldIds, isv);
            ServiceFactory.CloseService(convertService);
        }

        /// <summary>
        /// Same as the overload above, with option forwarded as the fifth argument.
        /// </summary>
        public static void SaveRules(Context ctx, List<Core.Metadata.ConvertElement.ConvertRuleMetaData> rules, string[] oldIds, ISV isv, OperateOption option)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            convertService.SaveRules(ctx, rules, oldIds, isv, option);
            ServiceFactory.CloseService(convertService);
        }

        /// <summary>
        /// Deletes rules by source and target form pair, whereas DeleteRule further down removes
        /// one rule by its id.
        /// </summary>
        public static void DeleteRules(Context ctx, string sourceFormId, string targetFormId)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            convertService.DeleteRules(ctx, sourceFormId, targetFormId);
            ServiceFactory.CloseService(convertService);
        }

        /// <summary>
        /// Checks by id through the service's IsConvertRuleExist. IsExistConvertRuleID further down
        /// takes a convertRuleId and calls a different service method.
        /// </summary>
        public static bool IsConvertRuleExist(Context ctx, string id)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            var isExist = convertService.IsConvertRuleExist(ctx, id);
            ServiceFactory.CloseService(convertService);
            return isExist;
        }

        /// <summary>
        /// 获取转换的formid
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="op">操作类型</param>
        /// <param name="formId">操作单据form</param>
        /// <returns>转换单据</returns>
        public static ConvertFrom[] GetConvertFormIds(Context ctx, FormOperationEnum op, string formId)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            // The ConvertFrom array for op and formId comes back from the service unchanged.
            var convertFormIds = convertService.GetConvertFormIds(ctx, op, formId);
            ServiceFactory.CloseService(convertService);
            return convertFormIds;
        }

        /// <summary>
        /// 获取转换规则列表
        /// </summary>
        public static DynamicObjectCollection GetRuleDatas(Context ctx, string sourceFormId, string targetFormId)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);

            try
            {
                // Returning from inside try still runs the finally block first, so the service is
                // closed before the collection reaches the caller.
                return convertService.GetRuleDatas(ctx, sourceFormId, targetFormId);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }

        /// <summary>
        /// 删除Metadata转换规则
        /// </summary>
        public static void DeleteRule(Context ctx, string ruleId)
        {
            // Removes one rule by ruleId and returns nothing.
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);
            convertService.DeleteRule(ctx, ruleId);
            ServiceFactory.CloseService(convertService);
        }

        /// <summary>
        /// The finally block closes the service whether the lookup returns a value or the catch
        /// block throws again.
        /// </summary>
        public static bool IsExistConvertRuleID(Context ctx, string convertRuleId)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);

            try
            {
                return convertService.IsExistConvertRuleID(ctx, convertRuleId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }

        /// <summary>
        /// ctx is used only to get the service. The service's IsPush receives businessInfo and
        /// dyRow but no context.
        /// </summary>
        public static bool IsPush(Context ctx, BusinessInfo businessInfo, BOSDynamicRow dyRow)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);

            try
            {
                return convertService.IsPush(businessInfo, dyRow);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }

        /// <summary>
        /// Works like IsPush but for draw links, with the same arguments and no context passed to
        /// the service.
        /// </summary>
        public static bool IsDraw(Context ctx, BusinessInfo businessInfo, BOSDynamicRow dyRow)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);

            try
            {
                return convertService.IsDraw(businessInfo, dyRow);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }

        /// <summary>
        /// Returns true when the row is linked by either a draw or a push. Each check opens and
        /// closes its own service instance.
        /// </summary>
        public static bool IsConvertLink(Context ctx, BusinessInfo businessInfo, BOSDynamicRow dyRow)
        {
            // Draw is checked first, and a true result returns at once. IsPush runs only when
            // IsDraw is false, so a row that is not linked costs two service round trips.
            if (IsDraw(ctx, businessInfo, dyRow))
            {
                return true;
            }

            if (IsPush(ctx, businessInfo, dyRow))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes isv and packageId to the service's IsSameIsv and returns its answer unchanged.
        /// </summary>
        public static bool IsSameIsv(Context ctx, ISV isv, string packageId)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);

            try
            {
                return convertService.IsSameIsv(ctx, isv, packageId);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }


        /// <summary>
        /// This overload takes no ISV. It sends only packageId, to a different service method than
        /// the overload above.
        /// </summary>
        public static bool IsSameIsv(Context ctx, string packageId)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);

            try
            {
                return convertService.IsKingdeeIsv(ctx, packageId);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }

        /// <summary>
        /// 更新转换规则版本
        /// </summary>
        public static void UpdateConvertRuleVersion(Context ctx, ConvertRuleMetaData baseMeta)
        {
            // baseMeta is handed to the service for the version update, and nothing is returned.
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);

            try
            {
                convertService.UpdateConvertRuleVersion(ctx, baseMeta);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }

        /// <summary>
        /// 尾差更正
        /// </summary>
        public static IOperationResult CorrectTailDiff(Context ctx, TailDiffType diffType, DynamicObject[] dataEntitis,BusinessInfo bInfo)
        {
            // diffType, the entities and bInfo go to the service in one call. The IOperationResult
            // it returns is passed back for the caller to inspect.
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);

            try
            {
                return convertService.CorrectTailDiff(ctx, diffType, dataEntitis, bInfo);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }

        /// <summary>
        /// Reads a single flag from the service using only the context, and closes the service in
        /// the finally block.
        /// </summary>
        public static bool GetEnableWhyNoData(Context ctx)
        {
            IConvertService convertService = ServiceFactory.GetConvertService(ctx);

            try
            {
                return convertService.GetEnableWhyNoData(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(convertService);
            }
        }
    }
}
