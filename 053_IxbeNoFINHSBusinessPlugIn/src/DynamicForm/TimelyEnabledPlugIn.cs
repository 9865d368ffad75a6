/*
 * Lists, for each combination of accounting system, organization and policy, whether immediate
 * cost is enabled, and lets the user enable or disable the selected rows. PreOpenForm checks
 * view-only licensing and the JSCBHS feature before the form opens. BarItemClick checks the JSCBHS
 * feature again, except on demo or unknown products, and only then runs the enable or disable
 * routine. AfterBindData loads the rows through BindTimelyRows. Each routine skips rows already in
 * the target state and calls TimelyAccountingServiceHelper.EnableTimelyCost for the others. It
 * then shows one result per selected row in a batch tip, and closing that tip reloads the rows
 * from the service.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.HS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// @description:即时成本的启用与反启用插件
    /// </summary>
    [Description("即时成本启用插件")]
    public class TimelyEnabledPlugIn : AbstractDynamicFormPlugIn
    {
        #region 重载
        /// <summary>
        /// 打开界面，禁止出现查看态。
        ///  /// 增加启用许可控制
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The view-only license check runs before the base handler, and the feature check runs
            // after it. A failing check stops the form from opening.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
            FeatureVerifier.CheckFeature(e.Context, "JSCBHS");
        }

        /// <summary>
        /// 界面工具栏的按钮点击之前触发，此时表单可编辑，表单数据可修改。
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // When KDProduct is null, or the product is a demo version, the feature check is
            // skipped and the click goes straight to dispatch.
            var container = ProductModelContainerFactory.TryGetCurrent(this.Context);
            //试用激活版进行越权控制。
            if (container.KDProduct != null && !container.KDProduct.BOS.IsDemoVersion)
            {
                try
                {
                    FeatureVerifier.CheckFeature(Context, "JSCBHS");
                }
                catch (KDExceptionLicense ex)
                {
                    // On a license failure the click is cancelled and the method returns early, so
                    // neither the base handler nor the enable and disable routines run.
                    e.Cancel = true;
                    View.ShowErrMessage(ex.Message, ResManager.LoadKDString("未获得许可授权", "003043000032000", SubSystemType.WASYSTEM,
                        new object[0]), MessageBoxType.Advise);
                    return;
                }
                catch (Exception ex)
                {
                    // Errors other than license errors are passed on to the caller, not shown as a
                    // message.
                    throw ex;
                }
            }


            base.BarItemClick(e);

            // Keys are matched ignoring case. Any other key gets only the base handling.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbEnabled"))
            {
                this.EnableTimelyCost();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbUnabled"))
            {
                this.UnableTimelyCost();
            }
           
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            BindTimelyRows();
        }
        #endregion



        /// <summary>
        /// The rows are read fresh from the service each time. This runs after binding and again
        /// when a batch tip closes, so the grid shows the current enabled state.
        /// </summary>
        private void BindTimelyRows()
        {
            //获取Entity实例
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");

            //读取即时成本启用情况数据
            IEnumerable<DynamicObject> rows = TimelyAccountingServiceHelper.GetTimelyEnabledInfo(this.Context, entity.DynamicObjectType);

            DynamicObjectCollection entryRows = View.Model.GetEntityDataObject(entity);

            View.Model.BeginIniti();

            // Clearing first makes a reload replace the grid contents instead of adding
            // duplicates.
            entryRows.Clear();

            foreach (var row in rows)
            {
                entryRows.Add(row);
            }

            View.Model.EndIniti();

            //更新单据体界面
            View.UpdateView("FEntity");
        }


        /// <summary>
        /// 启用即时成本
        /// </summary>
        private void EnableTimelyCost()
        {
            //获取Entity实例
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");

            //读取即时成本启用情况数据
            DynamicObjectCollection entryRows = View.Model.GetEntityDataObject(entity);

            // With no rows at all the method returns silently, with no message.
            if (ListUtils.IsEmpty(entryRows))
            {
                return;
            }

            //判断是否有一个行被选择
            if (!entryRows.Any(entityRow => Convert.ToInt32(entityRow["IsSelected"]) == 1))
            {
                View.ShowMessage(ResManager.LoadKDString("请选择要启用的行！", "003043000036222", SubSystemType.WASYSTEM, new object[0]), MessageBoxType.Notice);
                return;
            }

            // One OperateResult is collected for each selected row, so all outcomes appear
            // together in a single tip.
            IOperationResult operationResult = new OperationResult();
            foreach (var row in entryRows)
            {
                //是否选中
                int IsSelected = Convert.ToInt32(row["IsSelected"]);
                // Only rows whose IsSelected is 1 are processed. Rows with any other value are
                // ignored.
                if (IsSelected == 1)
                {
                    //核算体系Id
                    Int64 acctgsystem = Convert.ToInt64(row["AcctgSystemId_Id"]);
                    //核算组织Id
                    Int64 acctgorg = Convert.ToInt64(row["AcctgOrgId_Id"]);
                    //会计政策Id
                    Int64 acctgpolicy = Convert.ToInt64(row["AcctgPolicyId_Id"]);
                    //是否启用
                    int IsEnabled = Convert.ToInt32(row["IsEnabled"]);

                    string opResult = string.Empty;

                    // A row whose IsEnabled is already 1 is reported as not successful, and the
                    // service is not called. Any other value goes on to enabling.
                    if (IsEnabled == 1)
                    {
                        opResult = ResManager.LoadKDString("已经是启用状态", "003043000021584", SubSystemType.WASYSTEM, new object[0]);
                        operationResult.IsSuccess = false;
                    }
                    else
                    {
                        //启用
                        TimelyAccountingServiceHelper.EnableTimelyCost(this.Context, acctgsystem, acctgorg, acctgpolicy, true);
                        opResult = ResManager.LoadKDString("启用成功", "003043000021510", SubSystemType.WASYSTEM, new object[0]);
                        // IsSuccess serves as a per-row scratch flag that is copied into that
                        // row's SuccessStatus just below.
                        operationResult.IsSuccess = true;
                    }

                    operationResult.OperateResult.Add(new OperateResult
                    {
                        Message = opResult,
                        SuccessStatus = operationResult.IsSuccess,
                        Name = ResManager.LoadKDString("启用即时成本", "003043000021585", SubSystemType.WASYSTEM, new object[0])
                    });
                }
            }

            // The callback runs when the "BOS_BatchTips" window closes. It reloads the rows so the
            // grid reflects what the service changed.
            View.ShowOperateResult(operationResult.OperateResult, (Action<FormResult>)(o =>
            {
                this.BindTimelyRows();
            }), "BOS_BatchTips");
        }

        /// <summary>
        /// 反启用即时成本
        /// </summary>
        private void UnableTimelyCost()
        {
            //获取Entity实例
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");

            //读取即时成本启用情况数据
            DynamicObjectCollection entryRows = View.Model.GetEntityDataObject(entity);

            // As with enabling, an empty grid returns silently.
            if (ListUtils.IsEmpty(entryRows))
            {
                return;
            }

            //判断是否有一个行被选择
            if (!entryRows.Any(entityRow => Convert.ToInt32(entityRow["IsSelected"]) == 1))
            {
                // When no row is selected, a notice asks the user to pick rows to disable.
                View.ShowMessage(ResManager.LoadKDString("请选择要反启用的行！", "003043000036223", SubSystemType.WASYSTEM, new object[0]), MessageBoxType.Notice);
                return;
            }

            IOperationResult operationResult = new OperationResult();
            foreach (var row in entryRows)
            {
                //是否选中
                int IsSelected = Convert.ToInt32(row["IsSelected"]);
                // This mirrors EnableTimelyCost with the opposite state test and a false flag.
                if (IsSelected == 1)
                {
                    //核算体系Id
                    Int64 acctgsystem = Convert.ToInt64(row["AcctgSystemId_Id"]);
                    //核算组织Id
                    Int64 acctgorg = Convert.ToInt64(row["AcctgOrgId_Id"]);
                    //会计政策Id
                    Int64 acctgpolicy = Convert.ToInt64(row["AcctgPolicyId_Id"]);
                    //是否启用
                    int IsEnabled = Convert.ToInt32(row["IsEnabled"]);

                    string opResult = string.Empty;

                    // Only an IsEnabled of 0 counts as already disabled. For example, a row with 1
                    // is sent to the service with false.
                    if (IsEnabled == 0)
                    {
                        opResult = ResManager.LoadKDString("已经是反启用状态", "003043000021586", SubSystemType.WASYSTEM, new object[0]);
                        operationResult.IsSuccess = false;
                    }
                    else
                    {
                        //反启用
                        TimelyAccountingServiceHelper.EnableTimelyCost(this.Context, acctgsystem, acctgorg, acctgpolicy, false);
                        opResult = ResManager.LoadKDString("反启用成功", "003043000021511", SubSystemType.WASYSTEM, new object[0]);
                        // As in enabling, this row's outcome is copied into its own result entry.
                        operationResult.IsSuccess = true;
                    }

                    operationResult.OperateResult.Add(new OperateResult
                    {
                        Message = opResult,
                        SuccessStatus = operationResult.IsSuccess,
                        Name = ResManager.LoadKDString("反启用即时成本", "003043000021587", SubSystemType.WASYSTEM, new object[0])
                    });
                }
            }

            // The rows are reloaded once the tip closes, as after enabling.
            View.ShowOperateResult(operationResult.OperateResult, (Action<FormResult>)(o =>
            {
                this.BindTimelyRows();
            }), "BOS_BatchTips");
        }
    }

}
