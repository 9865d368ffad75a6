/*
 * Builds MRP period plan data for the materials matched by an MRPPeriodPlanOption and reports
 * progress on a task item. Three policy actions, one each for reading, updating and building, are
 * resolved by type name. All three work on one shared BuildDataOption, so each step reads what
 * earlier steps stored there and the call order matters. Reading runs first, then updates, then
 * entry building, then post-processing. On success the finished ResultDatas become FuncResult; an
 * exception is not rethrown but turned into a failed OperateResult.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.DataPolicy;
using System;

namespace IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan
{
    /// <summary>
    /// 周期计划服务
    /// </summary>
    public class MRPPeriodPlanService : IMRPPeriodPlanService
    {
        /// <summary>
        /// 获取MRP周期计划数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mppOption"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public IOperationResult GetMRPPeriodPlanDatas(Context ctx, MRPPeriodPlanOption mppOption, OperateOption option)
        {
            IOperationResult result = new OperationResult();
            string rsTaskId = string.Empty;
            if (!ObjectUtils.IsNullOrEmpty(option))
            {
                option.TryGetVariableValue<string>("TaskId", out rsTaskId);
            }
            //接口服务并传入taskid
            TaskProgressItem progressItem = ObjectUtils.IsNullOrEmptyOrWhiteSpace(rsTaskId) ? new TaskProgressItem() : AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, rsTaskId);
            // If the progress service lookup yields null or empty, a fresh item is used, so the
            // later progress writes never target null.
            if (ObjectUtils.IsNullOrEmpty(progressItem))
            {
                progressItem = new TaskProgressItem();
            }
            // Progress moves through 5, 35, 65, 85 and finally 99 as the stages finish; 100 is
            // never set in this method.
            progressItem.ProgressValue = 5;
            BuildDataOption options = new BuildDataOption();
            try
            {
                #region 构建各种Action对象
                // Each action type is resolved from its assembly-qualified name through
                // TypesContainer and instantiated by MFGCommonUtil.CreateInstanceByApm rather than
                // constructed directly.
                Type currentType = TypesContainer.GetOrRegister("IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.DataPolicy.GetDataAction,IxbeNo.MFG.PLN.App.Core");
                GetDataAction getDataAction = MFGCommonUtil.CreateInstanceByApm<GetDataAction>(currentType);

                currentType = TypesContainer.GetOrRegister("IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.DataPolicy.BuildDataAction,IxbeNo.MFG.PLN.App.Core");
                BuildDataAction buildDataAction = MFGCommonUtil.CreateInstanceByApm<BuildDataAction>(currentType);

                currentType = TypesContainer.GetOrRegister("IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.DataPolicy.UpdDataAction,IxbeNo.MFG.PLN.App.Core");
                UpdDataAction updDataAction = MFGCommonUtil.CreateInstanceByApm<UpdDataAction>(currentType);
                #endregion 构建各种Action对象

                #region 获取数据
                progressItem.Message = ResManager.LoadKDString("正在获取数据。。。", "0151515153517000019733", SubSystemType.PLN);

                #region 获取匹配条件下的物料数据，以及构建匹配条件
                // This fills options.MaterialIds, which the emptiness check below depends on;
                // every later step builds on the materials found here plus the child materials
                // appended next.
                getDataAction.GetMaterialDatas(ctx, mppOption, options);
                // With no matching materials the result is returned with no FuncResult, and
                // progress is set to 99 with the result attached.
                if (ListUtils.IsEmpty(options.MaterialIds))
                {
                    progressItem.ProgressValue = 99;
                    progressItem.Result = result;
                    return result;
                }
                #endregion 获取匹配条件下的物料数据，以及构建匹配条件

                #region 获取替代替换料的物料数据
                getDataAction.AppendChildMaterialIds(ctx, mppOption, options);
                #endregion 获取替代替换料的物料数据

                #region 获取需求数据
                getDataAction.GetDemandDatas(ctx, mppOption, options);
                #endregion 获取需求数据

                #region 获取供应数据
                getDataAction.GetSupplyDatas(ctx, mppOption, options);
                // Supply maps are updated straight after the supply rows are read and before
                // reserve links are loaded, so every later step sees the updated maps.
                updDataAction.UpdateSupplyDataMaps(ctx, mppOption, options);
                #endregion 获取供应数据

                #region 获取预留关系数据
                getDataAction.GetReservelinkDatas(ctx, mppOption, options);
                #endregion 获取预留关系数据
                #endregion 获取数据

                #region 更新数据
                progressItem.Message = ResManager.LoadKDString("正在更新过程数据。。。", "0151515153517000019734", SubSystemType.PLN);
                progressItem.ProgressValue = 35;

                #region 更新计划供应信息相关
                updDataAction.UpdateMtoNoSupplyDatas(ctx, mppOption, options);
                updDataAction.UpdateRuleASupplyDatas(ctx, mppOption, options);
                #endregion 更新计划供应信息相关

                #region 判断物料时区上是否小有期间超期

                updDataAction.GetExpMsgKeys(ctx, mppOption, options);
                getDataAction.GetTimeZoneRows(ctx, mppOption, options);
                #endregion 判断物料时区上是否小有期间超期
                #endregion 更新数据

                #region 构建数据对象
                progressItem.Message = ResManager.LoadKDString("正在构建结果数据。。。", "0151515153517000019735", SubSystemType.PLN);
                progressItem.ProgressValue = 65;
                // Material entries are built from everything gathered into options above, so this
                // call must stay after all the read and update steps.
                buildDataAction.BuildMaterialEntrys(ctx, mppOption, options);
                #endregion 构建数据对象

                #region 后置处理
                progressItem.Message = ResManager.LoadKDString("正在处理临时数据。。。", "0151515153517000019736", SubSystemType.PLN);
                updDataAction.RemoveNoDSMtrlDatas(ctx, mppOption, options);
                updDataAction.ConvertQueryOrgMtrlIds(ctx, mppOption, options);
                updDataAction.LoadReferencePrepertys(ctx, mppOption, options);
                // Unit conversion runs only when DisBusUnitQty is set. Rounding follows it, so
                // converted quantities are rounded as well.
                if(mppOption.DisBusUnitQty)
                {
                    progressItem.Message = ResManager.LoadKDString("正在处理单位换算", "015094030035725", SubSystemType.PLN);
                    updDataAction.UnitConvertQtys(ctx, mppOption, options);
                }
                updDataAction.RoundCalQtys(ctx, mppOption, options);
                #endregion 后置处理
                progressItem.ProgressValue = 85;
                // On success the result carries ResultDatas as FuncResult, and no OperateResult
                // entries are added.
                result.FuncResult = options.ResultDatas;
            }
            catch (Exception ex)
            {
                // A new result replaces any partial one. It holds a single failed entry whose
                // message joins the exception message and the stack trace, and FuncResult is left
                // unset.
                result = new OperationResult();
                result.OperateResult.Add(new OperateResult());
                result.OperateResult[0].Name = "MFG_PLN_MRPZQJH_GetMRPPeriodPlanDatas";
                result.OperateResult[0].SuccessStatus = false;
                result.OperateResult[0].Message = ex.Message + ex.StackTrace;
                progressItem.Result = result;
            }
            // The success and failure paths both end here, and the early return sets the same
            // value, so every path leaves progress at 99 with the result attached.
            progressItem.ProgressValue = 99;
            progressItem.Result = result;
            return result;
        }
    }
}
