/*
 * Runs the wizard that enables material costing dimensions, after a license check when the form
 * opens. Pressing Next on the first step never advances the step. It stops silently if the HS
 * profile shows the feature already on, and stops with a message if any costing run started within
 * the last five hours. Otherwise it takes a global network-control lock and starts a server method
 * as a background task behind a loading form. The lock is committed and the parent view refreshed
 * in that task's completion callback. The wizard closes as soon as the task is shown; if the lock
 * is refused, only a warning appears.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace IxbeNo.FIN.HS.Business.PlugIn.MatDime
{
    [Description("启用物料核算维度向导插件")]
    public class StartMatDimeWizard : AbstractWizardFormPlugIn
    {
        private const string ONEWIZAID = "FWizard0";
        private const string TWOWIZAID = "FWizard1";
        private const string FFINISH = "FFINISH";
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            // With no previous step, as on first display, there is nothing to check.
            if (e.OldWizardStep == null)
            {
                return;
            }
            switch (e.OldWizardStep.Key)
            {
                case "FWizard0":
                    if (e.UpDownEnum == WizardPageUpDown.Next)
                    {
                        // Already enabled: the step change is cancelled with no message.
                        if (this.IsEnableMatDime())
                        {
                            e.Cancel = true;
                            return;
                        }
                        string msgInfo = string.Empty;
                        if (this.CheckIsNowAccounting(out msgInfo))
                        {
                            e.Cancel = true;
                            this.View.ShowMessage(msgInfo, MessageBoxType.Notice);
                            break;
                        }

                        this.DoActionUnderNetworkControl();
                        // The step change is cancelled even after work starts; on success Start
                        // has already closed the wizard, and on a refused lock the user stays here
                        // with the warning.
                        e.Cancel = true;
                    }
                    break;
                case "FWizard1":
                    break;
            }
        }

        protected virtual bool CheckIsNowAccounting(out string msgInfo)
        {
            DynamicObjectCollection isNowAccountingData = CommonServiceHelper.GetIsNowAccountingData(this.Context);
            DateTime systemTime = CommonServiceHelper.GetSystemTime(this.Context);
            // num starts at 1 and grows once per blocking run, so num > 1 means at least one was
            // found; each run adds its own line to the message.
            int num = 1;
            StringBuilder builder = new StringBuilder();
            bool flag = false;
            if (!isNowAccountingData.IsEmpty<DynamicObject>())
            {
                foreach (DynamicObject accountingRun in isNowAccountingData)
                {
                    DateTime time2 = Convert.ToDateTime(accountingRun["FACCTGSTARTDATE"]);
                    // A run blocks only if it began at most 5.0 hours before the system time, e.g.
                    // a start at 08:00 blocks until 13:00 inclusive and not at 13:01.
                    TimeSpan span = new TimeSpan(systemTime.Ticks - time2.Ticks);
                    if (span.TotalHours <= 5.0)
                    {
                        builder.AppendFormat(ResManager.LoadKDString("核算体系【{0}】核算组织【{1}】会计政策【{2}】正在进行核算，不能进行启用操作 \n", "0034861000028553", SubSystemType.FIN, new object[0]), accountingRun["FACCTSYSNAME"], accountingRun["FORGNAME"], accountingRun["FACCTPLICYNAME"]);
                        num++;
                    }
                }
            }
            if (num > 1)
            {
                flag = true;
            }
            msgInfo = builder.ToString();
            return flag;
        }

        protected bool IsEnableMatDime()
        {
            bool flag = false;
            // Only the value "2" counts as enabled; any other value, including the default "0",
            // lets the wizard go on.
            string systemProfile = CommonServiceHelper.GetSystemProfile(this.Context, 0L, "HS", "USEHSDIMESET", "0");
            if (systemProfile == "2")
            {
                flag = true;
            }
            return flag;
        }

        private void DoActionUnderNetworkControl()
        {
            try
            {
                this.Start();
            }
            catch (Exception exception)
            {
                // A failure is logged and rethrown as a KDException with the original message as
                // detail.
                this.WriteLog();
                throw new KDException(ResManager.LoadKDString("操作不成功!", "003006000001954", SubSystemType.FIN, new object[0]), exception.Message);
            }
        }

        private void Start()
        {
            NetworkCtrlResult netControl = this.GetNetMutex(ResManager.LoadKDString("启用", "003043000001000", SubSystemType.FIN, new object[0]));
            // If the lock is not obtained, only a warning is shown and no task is started.
            if (!netControl.StartSuccess)
            {
                this.View.ShowWarnningMessage(netControl.Message, "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
            }
            else
            {
                // The wizard buttons are disabled before the task begins.
                this.SetButtongEnable(false);
                OperateOption option = OperateOption.Create();
                TaskProxyItem proxyItem = new TaskProxyItem();
                // The task's own id is stored in the option, and the option is passed to the
                // server method alongside the context.
                option.SetVariableValue("__TASKID__", proxyItem.TaskId);

                List<object> list = new List<object>();
                list.Add(this.Context);
                list.Add(option);
                proxyItem.Title = ResManager.LoadKDString("正在同步生成物料核算维度数据...", "0034861000029968", SubSystemType.FIN, new object[0]);
                proxyItem.Parameters = list.ToArray();
                // The server method is named by assembly-qualified type and method name and
                // receives [Context, option] as its arguments.
                proxyItem.ClassName = "IxbeNo.FIN.HS.App.Core.MatDime.StartMatDimeService,IxbeNo.FIN.HS.App.Core";
                proxyItem.MethodName = "Start";

                FormUtils.ShowLoadingForm(this.View.ParentFormView, proxyItem, null, true, result =>
                {
                    // The lock from GetNetMutex is committed only here, when the task returns, not
                    // when this form closes.
                    NetworkCtrlServiceHelper.CommitNetCtrl(base.Context, netControl);
                    this.View.ParentFormView.Refresh();
                });

                
                // The wizard closes right after the loading form opens; the callback refers to
                // ParentFormView rather than this view.
                this.View.Close();
            }
        }

        private NetworkCtrlResult GetNetMutex(string operationName)
        {
            LocaleValue name = this.View.BusinessInfo.GetForm().Name;
            string str = string.Format("{0}", operationName);
            // The operation name is cut to 36 characters; 0x24 equals the 36 in the length check.
            LocaleValue lValue = new LocaleValue((str.Length > 36) ? str.Substring(0, 0x24) : str);
            // A Global control object is keyed by this form's name and this plugin's type name,
            // then registered as mutually exclusive with its own id before BeginNetCtrl is tried.
            NetworkCtrlObject netCtrlObject = NetworkCtrlServiceHelper.AddNetCtrlObj(this.Context, name, base.GetType().Name, lValue.ToString(), NetworkCtrlType.Global, null, " ", true, true);
            NetworkCtrlServiceHelper.AddMutexNetCtrlObj(this.Context, netCtrlObject.Id, netCtrlObject.Id);
            NetWorkRunTimeParam runtimeParam = new NetWorkRunTimeParam
            {
                BillName = name,
                OperationName = lValue,
                OperationDesc = ResManager.LoadKDString("启用物料核算维度","0034861000029969",SubSystemType.FIN,new object[0])
            };
            return NetworkCtrlServiceHelper.BeginNetCtrl(this.Context, netCtrlObject, runtimeParam);
        }

        private void WriteLog()
        {
            // The entry uses object type "HS_StartMatDime" and the subsystem the wizard was opened
            // with.
            LogObject logObject = new LogObject
            {
                Environment = OperatingEnvironment.BizOperate,
                OperateName = ResManager.LoadKDString("启用","003043000001000",SubSystemType.FIN,new object[0]),
                ObjectTypeId = "HS_StartMatDime",
                SubSystemId = this.View.OpenParameter.SubSystemId,
                Description = ResManager.LoadKDString("启用物料核算维度成功","0034861000028315", SubSystemType.FIN,new object[0])
            };
            LogServiceHelper.WriteLog(this.Context, logObject);
        }

        private void SetButtongEnable(bool enable)
        {
            // Toggles all four wizard buttons together; Start passes false to lock them while the
            // task runs.
            this.View.GetControl("FCancel").Enabled = enable;
            this.View.GetControl("FPrevious").Enabled = enable;
            this.View.GetControl("FNext").Enabled = enable;
            this.View.GetControl("FFinish").Enabled = enable;
        }
    }
}
