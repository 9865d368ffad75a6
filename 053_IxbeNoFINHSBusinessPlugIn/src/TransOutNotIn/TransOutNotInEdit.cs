/*
 * Runs a list form that shows the accounting system, organization and policy combinations where
 * step costing is started and initialization is finished, and lets the user switch each one on or
 * off. After data binding, BindEntryData fills the main entry and marks each row enabled from the
 * stored parameters. A START or STOP operation runs CheckData over the checked rows, then
 * StartOrClose sends the accepted system, organization and policy ids to a server service behind a
 * loading form. The result is added to the message entry, and the list is reloaded.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.TransOutNotIn
{
    /// <summary>
    /// 分步式调拨出未调入表单插件
    /// </summary>
    [Description("分步式调拨出未调入表单插件")]
    public class TransOutNotInEdit : AbstractDynamicFormPlugIn
    {
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The license check runs before the base handler opens the form.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);  
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // 清空状态分录
            this.Model.DeleteEntryData("FErrEntity");
            this.View.GetControl<SplitContainer>("FSpliteContainer").HideSecondPanel(true);
            BindEntryData();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void BindEntryData()
        {
            // 取所有分步式核算支持的维度
            var stepFeaturesIds = new List<string>() {
                "c09cacb5b2034c1a8f7b17264e94f657",
                "1fd00d5546f04e9987e79caa656e2d85"
            };
            // The two ids above are passed as the required features. An empty result returns
            // before FEntity is cleared, so any rows already there stay.
            List<CalDimension> startHSList = CommonServiceHelper.GetAllMatchCalDimesion(base.Context, "HS", "HS_STARTHS", stepFeaturesIds);
            if (startHSList.Count == 0)
            {
                return;
            }

            // Sorting by system, then organization, then policy gives a stable row order, so row
            // numbers in CheckData messages match what the user sees.
            List<CalDimension> list = (from o in startHSList
                                       orderby o.AcctSystemId, o.AcctOrgId, o.AcctPolicyId
                                       select o).ToList();
            // i counts only the rows actually written, so it is the entry index for SetValue even
            // when dimensions are skipped.
            int i = 0;
            this.Model.DeleteEntryData("FEntity");
            // BeginIniti and EndIniti are paired around the whole fill; a new exit inside the loop
            // would leave them unbalanced.
            View.Model.BeginIniti();
            string flag = "";
            var transOutNotInParas = TransOutNotInServiceHelper.GetAllTransOutNotInPara(this.Context);
            // 写入 分录          
            foreach (var dime in list)
            {
                // Only dimensions that are both started and finished with initialization get a
                // row.
                if (!dime.IsStarted || !dime.IsEndInit)
                {
                    continue;
                }

                this.Model.CreateNewEntryRow("FEntity");
     
                // Every dimension reaching this line has IsStarted true, so flag takes the first
                // branch.
                flag = dime.IsStarted ? ResManager.LoadKDString("是", "003043000000571", SubSystemType.FIN, new object[0])
                            : ResManager.LoadKDString("否", "003043000000574", SubSystemType.FIN, new object[0]);

                base.Model.SetValue("FACCTGSYSID", dime.AcctSystemId, i);
                base.Model.SetValue("FFinOrgID", dime.AcctOrgId, i);
                base.Model.SetValue("FAcctPolicyId", dime.AcctPolicyId, i);
                // This FISENABLE value is replaced further down by the stored parameter, so the
                // final check state comes from the parameters and not from IsStarted.
                base.View.Model.SetValue("FISENABLE", dime.IsStarted, i);
                base.View.Model.SetValue("FFlag", flag, i);
                base.View.Model.SetValue("FStartYear", dime.StartYear, i);
                base.View.Model.SetValue("FStartPeriod", dime.StartPeriod, i);
                base.View.Model.SetValue("FCurYear", dime.CurYear, i);
                base.View.Model.SetValue("FCurPeriod", dime.CurPeriod, i);
                // 是否已初始化
                base.View.Model.SetValue("FISENDINIT", ResManager.LoadKDString("是", "003043000000571", SubSystemType.FIN, new object[0]), i);
                // A parameter matches when its first three items equal the system, organization
                // and policy ids; its fourth item holds the enabled state.
                var chosenItem = transOutNotInParas.FirstOrDefault(p => p.Item1 == dime.AcctSystemId && p.Item2 == dime.AcctOrgId && p.Item3 == dime.AcctPolicyId);
                // No matching parameter gives false. For example, a parameter for the same system
                // and organization but a different policy leaves the row unchecked.
                bool ischose = chosenItem != null && chosenItem.Item4 ? true : false;
                // 初始化选中状态
                View.Model.SetValue("FISENABLE", ischose, i);
                i++;
            }
            this.View.Model.EndIniti();
            //刷新
            View.UpdateView("FEntity");
        }

        /// <summary>
        /// The base handler runs first. Operation codes are compared after upper-casing, so "start"
        /// and "Start" both match.
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if (e.Operation.Operation.ToUpperInvariant() == "START")
            {
                List<Tuple<long, long, long>> selItems = null;
                // The service is called only when every checked row passes validation; otherwise
                // the messages CheckData wrote stay on screen.
                if (CheckData(true, out selItems))
                {
                    StartOrClose(true, selItems);
                }
                return;
            }
            if (e.Operation.Operation.ToUpperInvariant() == "STOP")
            {
                List<Tuple<long, long, long>> selItems = null;
                if (CheckData(false, out selItems))
                {
                    StartOrClose(false, selItems);
                }
                return;
            }
        }

        /// <summary>
        /// 启用或反启用
        /// </summary>
        /// <param name="start"></param>
        /// <param name="startData"></param>
        private void StartOrClose(bool start, List<Tuple<long, long, long>> startData)
        {
            //不允许界面操作按钮
            SetEnable(false);

            // The parameter order is Context, start flag, id list, task id. The server method
            // reads them by position, so the order must not change.
            TaskProxyItem taskObj = new TaskProxyItem();
            List<object> startParms = new List<object>();
            startParms.Add(base.Context);
            startParms.Add(start);
            startParms.Add(startData);
            startParms.Add(taskObj.TaskId);

            taskObj.Parameters = startParms.ToArray();
            // 执行启用反启用服务
            taskObj.ClassName = "IxbeNo.FIN.HS.App.Core.TransOutNotIn.TransOutNotInService,IxbeNo.FIN.HS.App.Core";
            taskObj.MethodName = "UpgradeHistoryDataByReflex";
            // The delegate runs when the loading form ends and gets the service's
            // IOperationResult.
            FormUtils.ShowLoadingForm(base.View, taskObj, null, true, delegate (IOperationResult result)
            {
                string oper = start ? ResManager.LoadKDString("启用", "003043000001000", SubSystemType.FIN, new object[0])
                                : ResManager.LoadKDString("反启用", "003043000001003", SubSystemType.FIN, new object[0]);
                // FuncResult is expected to be a flag and a message. If it is anything else, no
                // message is shown, the buttons stay disabled and the list is not reloaded.
                Tuple<bool, string> createRes = result.FuncResult as Tuple<bool, string>;
                if (createRes != null)
                {
                    if (createRes.Item1)
                    {
                        // clearMsg is false, so the service message is added under any rows
                        // already in the message entry.
                        this.ShowErrMessage(oper, ResManager.LoadKDString("成功", "003043000000562", SubSystemType.FIN, new object[0]),
                             createRes.Item2, false);
                        //启用状态
                        SetEnable(true);
                    }
                    else
                    {
                        this.ShowErrMessage(oper,
                             ResManager.LoadKDString("失败", "003043000000565", SubSystemType.FIN, new object[0]), createRes.Item2, false);
                        //启用状态
                        SetEnable(true);
                    }
                    // Reloading reads the parameters again, so the check states show what the
                    // service stored.
                    BindEntryData();
                }
            });
        }
       
        /// <summary>
        /// 设置按钮状态
        /// </summary>
        /// <param name="enable"></param>
        private void SetEnable(bool enable)
        {
            // The toolbar items are referred to by key; the three are always switched together, so
            // nothing can be started again while the task runs.
            this.View.GetMainBarItem("tbStart").Enabled = enable;
            this.View.GetMainBarItem("tbStop").Enabled = enable;
            this.View.GetMainBarItem("tbRefresh").Enabled = enable;
        }

        /// <summary>
        /// 显示错误信息
        /// </summary>
        /// <param name="title"></param>
        /// <param name="status"></param>
        /// <param name="message"></param>
        /// <param name="clearMsg"></param>
       protected void ShowErrMessage(string title, string status, string message, bool clearMsg = true)
        {
            // num is the index of the row about to be written. When clearing it stays 0; when
            // appending it is the current count. For example, with 2 rows the new row is index 2.
            int num = 0;
            if (clearMsg)
            {
                this.View.Model.DeleteEntryData("FErrEntity");
            }
            else
            {
                num = this.Model.GetEntryRowCount("FErrEntity");
            }

            // Showing the second panel makes sure the message is visible even after AfterBindData
            // hid it.
            this.View.GetControl<SplitContainer>("FSpliteContainer").HideSecondPanel(false);

            this.View.Model.BeginIniti();
            this.Model.CreateNewEntryRow("FErrEntity");

            this.Model.SetValue("FErrTitle", title, num);
            this.Model.SetValue("FErrStatus", status, num);
            this.Model.SetValue("FErrMsg", message, num++);
            this.View.Model.EndIniti();
            this.View.UpdateView("FErrEntity");
        }

        /// <summary>
        /// 前端校验
        /// </summary>
        /// <param name="isStart">true启用 false反启用</param>
        /// <returns></returns>
        protected bool CheckData(bool isStart, out List<Tuple<long, long, long>> startData)
        {
            //清空状态分录
            this.Model.DeleteEntryData("FErrEntity");
            // oper is the localized start or stop word used inside the "please select" message.
            string oper = isStart ? ResManager.LoadKDString("启用", "003043000001000", SubSystemType.FIN, new object[0])
                                : ResManager.LoadKDString("反启用", "003043000001003", SubSystemType.FIN, new object[0]);
            // 判断待初始化的会计政策
            DynamicObjectCollection entityData = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FENTITY"));
            // Only rows whose check box is ticked are considered; FISENABLE is a separate field
            // used as the current enabled state.
            List<DynamicObject> selData = entityData.Where(o => o.GetValue<bool>("CHECKBOX")).ToList();
            startData = new List<Tuple<long, long, long>>();

            if (selData.Count == 0)
            {
                // 请选择需要【启用】的会计政策
                this.ShowErrMessage(ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN, new object[0]),
                            ResManager.LoadKDString("失败", "003043000000565", SubSystemType.FIN, new object[0]), string.Format(ResManager.LoadKDString("请选择需要{0}的会计政策！", "003192000011313", SubSystemType.FIN, new object[0]), oper));
                // This message uses the default clearMsg, so it replaces all earlier messages.
                return false;
            }

            int i = 0;
            bool isEnable;
            foreach (DynamicObject selectedRow in selData)
            {
                // The index comes from the full entry, not the selection, so i + 1 is the row
                // number shown on screen.
                i = entityData.IndexOf(selectedRow);
                isEnable = Convert.ToBoolean(selectedRow["FISENABLE"]);
                // Starting a row that is already enabled, or stopping one that is not, adds a
                // message and skips the row; each check appends, so one message is added per
                // rejected row.
                if (isEnable && isStart == true)
                {
                    ShowErrMessage(ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN, new object[0]),
                           ResManager.LoadKDString("失败", "003043000000565", SubSystemType.FIN, new object[0]), string.Format(ResManager.LoadKDString("第{0}行已启用！", "003192000010391", SubSystemType.FIN, new object[0]), i + 1), false);
                    continue;
                }
                if (!isEnable && isStart == false)
                {
                    ShowErrMessage(ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN, new object[0]),
                      ResManager.LoadKDString("失败", "003043000000565", SubSystemType.FIN, new object[0]), string.Format(ResManager.LoadKDString("第{0}行未启用！", "003192000010392", SubSystemType.FIN, new object[0]), i + 1), false);
                    continue;
                }
                // The tuple holds the system, organization and policy ids from the base data
                // fields, in the same order the service receives them.
                startData.Add(new Tuple<long, long, long>(Convert.ToInt64(selectedRow["ACCTGSYSID_ID"]), Convert.ToInt64(selectedRow["FinOrgID_ID"]), Convert.ToInt64(selectedRow["AcctPolicyId_ID"])));
            }
            // True only when no selected row was rejected. For example, 3 checked rows with 1
            // rejected gives 2 against 3, so false and nothing is sent.
            return startData.Count == selData.Count;
        }
    }
}
