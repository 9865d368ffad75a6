/*
 * Provides the inventory-accounting enable and disable form. It sets the subsystem key and two
 * permission ids, then handles the toolbar buttons. Enabling calls the server method
 * EnableHSForReflect by reflection behind a loading form, then passes the keyed results to
 * HsCallBack, or calls WriteLog when nothing usable comes back. Disabling is guarded in two ways:
 * a per-row check rejects rows whose accounting policy already has cost accounting enabled, and
 * the stop button asks for confirmation first. The split-table button checks the initialization
 * state, takes a network mutex held in networkCtrl, checks again, enables table splitting, clears
 * two caches and releases the mutex.
 */
using Kingdee.BOS;
using Kingdee.BOS.Business.PlugIn;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.FIN.Business.PlugIn.CostRelated;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 存货核算启用
    /// </summary>
    public class StartEnableHS : AbstractStartEnableEdit
    {
        /// <summary>
        /// Mutex result shared between GetNetMutex and DeleteNetCtrl. It is assigned only inside
        /// the split-table confirmation callback, and DeleteNetCtrl skips the release while it is
        /// null or empty.
        /// </summary>
        private NetworkCtrlResult networkCtrl;

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            //演示模式检查
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            // The view-only license check runs before the base class continues opening the form.
            base.PreOpenForm(e);
        }
        protected override void Init()
        {
            // Sets the subsystem key and the enable and disable permission ids for this form.
            this.EnableSystemKey = EnableSystem.HS;
            this.EnablePermissionId = "c09cacb5b2034c1a8f7b17264e94f657";   //启用存货核算权限点
            this.DisablePermissionId = "1fd00d5546f04e9987e79caa656e2d85";  //反启用存货核算权限点
        }

        #region 启用
        /// <summary>
        /// 启用
        /// </summary>
        /// <param name="rowSelected">选中行</param>
        /// <param name="startObjs">启用对象</param>
        protected override void EnableHS(List<int> rowSelected, List<HSStartObject> startObjs)
        {
            // Starts as an empty list so the variable is non-null until the callback assigns the
            // real result.
            IEnumerable<KeyValuePair<int, IOperationResult>> results = new List<KeyValuePair<int, IOperationResult>>();
            TaskProxyItem tpi = new TaskProxyItem();
            // The array order (context, start objects, task id) must match the parameter order of
            // the server method named below, because the call is made by reflection.
            tpi.Parameters = new List<object>()
            {
                this.Context,
                startObjs,
                tpi.TaskId
            }.ToArray();   //传入上下文、启用对象、任务ID
            // Assembly-qualified type name resolved at run time, so renaming the service or its
            // assembly breaks enabling without a build error.
            tpi.ClassName = "IxbeNo.FIN.HS.App.Core.StartEnableHSService,IxbeNo.FIN.HS.App.Core";
            tpi.MethodName = "EnableHSForReflect";
            // Shows a loading form while the task runs; the delegate runs when the task's result
            // comes back.
            FormUtils.ShowLoadingForm(this.View, tpi, null, true, 
                delegate(IOperationResult result)
                {
                    // The "as" cast yields null when FuncResult is null or of another type, which
                    // sends control to the WriteLog branch.
                    results = result.FuncResult 
                        as IEnumerable<KeyValuePair<int, IOperationResult>>;  //回调
                    
                    if (results != null)
                    {
                        // The selected rows and the keyed operation results are passed to
                        // HsCallBack together.
                        this.HsCallBack(rowSelected, results);   //回调处理
                    }
                    else
                    {
                        this.WriteLog(false, true);
                    }
                }
            );
        }
        #endregion

        #region 反启用
        /// <summary>
        /// 反启用
        /// </summary>
        /// <param name="startObj">启用对象</param>
        /// <returns>操作结果</returns>
        protected override IOperationResult DisableHS(HSStartObject startObj)
        {
            // The whole disable of one start object is delegated to the helper, and its result is
            // returned unchanged.
            return StartEnableHSHelper.DisableHS(this.Context, startObj);
        }
        #endregion

        /// <summary>
        /// 检查单行启用/反启用数据的特殊检查
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="isStart">true：启用 false：反启用</param>
        protected override void CheckRowDataForSpecial(int row, bool isStart)
        {
            // Enabling skips this check; only disabling looks at cost accounting.
            if (!isStart)  //反启用才需要检查
            {
                // Empty cells read as 0.
                long policyId = this.View.Model.GetValue<long>("FAcctPolicyId", row, 0L);
                long acctSysID = this.View.Model.GetValue<long>("FACCTGSYSID", row, 0L);
                long orgId = this.View.Model.GetValue<long>("FFinOrgID",row, 0L);
                // Fetches the policies already enabled under "CB" for this row's accounting system
                // and organization.
                var enabledPolicy = CommonServiceHelper.GetEnabledPolicy(
                    this.Context,
                    acctSysID,
                    orgId,
                    "CB");   //已启用会计政策
                // If there are no enabled policies for this system and organization pair, nothing
                // blocks the row.
                if (enabledPolicy == null || enabledPolicy.Count == 0)  
                {
                    return;  //跳过，继续下一行检查
                }
                // For example, a row policy of 100 against enabled ids {100, 200} matches, so the
                // row is rejected.
                bool item = enabledPolicy.Any(p => Convert.ToInt64(p["FAcctPolicyID"]) == policyId); //启用成本
                if (item)
                {
                    this.AddErrMessage(row, 
                        ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN),
                        ErrorLevel.Error,
                        string.Format(ResManager.LoadKDString("第{0}行会计政策已经启用了产品成本核算，不能反启用存货核算！", "003043000010487", SubSystemType.FIN), row + 1));
                }
            }
        }

        /// <summary>
        /// 重写AfterBarItemClick 处理启用成本分表，反启用前先确认
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            // Keys are compared in upper case, so a key matches regardless of its case.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBENABLESPLITETABLE":
                    // The split-table button is handled entirely here and is not passed to the
                    // base class.
                    AddSpliteTableTag(e);
                    break;
                case "TBSTOP":
                    string message = string.Format(ResManager.LoadKDString("反启用后，系统将删除初始核算数据录入的数据，请问是否继续？", "003043000026012", SubSystemType.FIN), new object[0]);
                    // The base stop handling runs only if the user answers Yes; on No nothing
                    // happens.
                    this.View.ShowWarnningMessage(message, "", MessageBoxOptions.YesNo, opResult => {
                        if (opResult == MessageBoxResult.Yes)
                        {
                            // Runs the base class's stop handling with the original event
                            // arguments.
                            this.CallBaseAfterBarItemClick(e);
                        }
                    }, MessageBoxType.Advise);
                    break;
                default:
                    // All other buttons keep the base behaviour.
                    base.AfterBarItemClick(e);
                    break;
            }
        }

        /// <summary>
        /// 成本分表启用事务处理
        /// </summary>
        /// <param name="e">事件参数</param>
        /// <returns>无</returns>
        private void AddSpliteTableTag(AfterBarItemClickEventArgs e)
        {
            //启用前增加启用检查
            var checkRet = StartEnableHSHelper.CheckExitInit(this.Context);
            // First check, made before any prompt: Item1 false blocks the action, and Item2 is the
            // message shown.
            if (!checkRet.Item1)
            {
                this.View.ShowErrMessage(checkRet.Item2, "", MessageBoxType.Notice);
                return;
            }

            string message = ResManager.LoadKDString("启用成本分表，是将成本数据存储结构，按“核算体系+核算组织+会计政策+年度+期间”来进行分割，独立存储数据。启用分表对大数量的账套的核算、报表查询性能有提升作用，请问是否继续？", "003043000026983", SubSystemType.FIN);

            // All of the work below runs only if the user answers Yes.
            this.View.ShowWarnningMessage(message, "", MessageBoxOptions.YesNo, opResult => {
                if (opResult == MessageBoxResult.Yes)
                {
                    // The mutex is taken before the second check so that initialization cannot
                    // start between the check and the enable.
                    networkCtrl = GetNetMutex();

                    //开分表前，再判断是否允许启用（主要防止初始化和启用分表冲突运行）
                    var chkResult = StartEnableHSHelper.CheckExitInit(this.Context);
                    if (!chkResult.Item1)
                    {
                        // The mutex is released before the early return, because the release at
                        // the end of the callback is not reached on this path.
                        DeleteNetCtrl();
                        this.View.ShowErrMessage(chkResult.Item2, "", MessageBoxType.Notice);
                        return;
                    }
                    // If StartSuccess is false, the mutex was not granted: its message is shown
                    // and nothing is changed.
                    if (networkCtrl.StartSuccess)
                    {
                        StartEnableHSHelper.EnableTableSplit(this.Context);
                        StartEnableHSHelper.StartHSEnableTableSplit(this.Context);
                        // Both cache entries are cleared after the split is enabled, so later
                        // reads do not use flags from before the change.
                        FINCacheCoreManager.ClearCache(this.Context, "_CostUseSplitTable");
                        FINCacheCoreManager.ClearCache(this.Context, "STARTHSSPLITTABLE");
                        this.View.ShowMessage(ResManager.LoadKDString("启用成本分表成功！", "003043000026984", SubSystemType.FIN), MessageBoxType.Notice);
                    }
                    else
                    {
                        this.View.ShowErrMessage(networkCtrl.Message, "", MessageBoxType.Notice);
                    }

                    //删除互斥
                    DeleteNetCtrl();
                }
            }, MessageBoxType.Advise);    
        }

        /// <summary>
        /// Builds the mutex request from HS_EndOrAntiInit as the main form plus a list of related
        /// forms.
        /// </summary>
        private NetworkCtrlResult GetNetMutex()
        {
            List<FormMetadata> formarg1 = new List<FormMetadata>();   //互斥表单列表
            FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "HS_EndOrAntiInit", true);
#pragma warning disable
            // The list holds the initial-calculation form and the end/anti-initialization form.
            formarg1.Add((FormMetadata)MetaDataServiceHelper.Load(this.Context, "HS_INITCALCULATE", true));   
#pragma warning disable
            formarg1.Add((FormMetadata)MetaDataServiceHelper.Load(this.Context, "HS_EndOrAntiInit", true));
#pragma warning disable
            formarg1.Add((FormMetadata)MetaDataServiceHelper.Load(this.Context, "HS_EndOrAntiInit", true));
                  
            //构造互斥参数，防止存货核算初始化/反初始化与启用成本分表同时运行
            var networkRunTimeParam = new NetWorkRunTimeParam();
            LocaleValue operationName = new LocaleValue(ResManager.LoadKDString("正在存货核算初始化/反初始化", "003043000026981", SubSystemType.FIN));
            // This form's name becomes the bill name, and one localized text serves as both the
            // operation name and its description.
            networkRunTimeParam.BillName = this.View.BusinessInfo.GetForm().Name;
            networkRunTimeParam.OperationName = operationName;
            networkRunTimeParam.OperationDesc = operationName.ToString();

            // The result's StartSuccess and Message are read by AddSpliteTableTag.
            NetworkCtrlResult ret = NetControlServiceHelper.GetMutexFormNetCtlResult(this.Context, formMetadata, formarg1, networkRunTimeParam);

            return ret;
        }

        /// <summary>
        /// 释放互斥
        /// </summary>
        private void DeleteNetCtrl()
        {
            //删除互斥
            if (!ObjectUtils.IsNullOrEmpty(networkCtrl))
            {
                // Commits the control record, which releases the mutex taken in GetNetMutex.
                NetworkCtrlServiceHelper.CommitNetCtrl(this.Context, networkCtrl);
            }
        }

        /// <summary>
        /// Lets the confirmation lambda in AfterBarItemClick reach the base implementation
        /// directly, bypassing the switch in the override.
        /// </summary>
        private void CallBaseAfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
        }
    }
}
