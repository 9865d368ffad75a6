/*
 * Shows up to 20 step panels for an intelligent closing run from data passed in the open
 * parameters, and opens the business object behind a step when its name label is clicked. After
 * data binding, BindStetData reads the step dictionary and the last-run state tuple, colours each
 * panel by where it falls relative to the step named in that tuple, records which label belongs to
 * which step, and hides the unused panels. ButtonClick finds the clicked label in that map and
 * passes the step to ShowForm. ShowForm checks an optional permission item, then opens a list,
 * dynamic form or report in a new main tab according to the step's open mode. The accounting ids
 * read during binding are kept in fields and passed on to the opened form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Core;


namespace IxbeNo.FIN.HS.Business.PlugIn.Workbench
{
    /// <summary>
    /// 编辑界面 智能结账执行步骤
    /// </summary>
    [Description("智能结账展示执行步骤")]
    public class WorkbenchShowStepEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Number of step panels the layout provides. Control keys are the prefixes below plus a
        /// suffix from 1 to 20, for example "FPanel3", "FLABELBUSNAME3" or "FBtlImage3".
        /// </summary>
        private const Int32 panleCount = 20;
        private const string panelkey = "FPanel" ;
        private const string panelbkKey = "FPanelbk";
        private const string busNameKey = "FLABELBUSNAME";
        private const string statusKey = "FLabelStatus";
        private const string imageKey = "FBtlImage";

        /// <summary>
        /// Steps as supplied by the caller. The dictionary's enumeration order decides which panel
        /// number each step gets.
        /// </summary>
        private Dictionary<string, DynamicObject> busInfoDic;
        /// <summary>
        /// Maps a name label key such as "FLABELBUSNAME2" to the step entry shown in that panel.
        /// Only BindStetData fills it.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, DynamicObject>> linkKeyToBus;

        /// <summary>
        /// Accounting context taken from the open parameters and forwarded to the forms opened from
        /// a step.
        /// </summary>
        private long acctgSysId, acctgOrgId, acctPolicyId,dimensionId,acctgId;

        private int year, period;

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // Panels are coloured only after the base binding, so the settings here are applied
            // last.
            this.BindStetData();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The prefix test ignores case, and the lookup upper-cases the key. This works because
            // busNameKey is already upper case, so the stored keys have the form "FLABELBUSNAME1".
            if (e.Key.StartsWith(WorkbenchShowStepEdit.busNameKey, System.StringComparison.OrdinalIgnoreCase)
            && linkKeyToBus.ContainsKey(e.Key.ToUpperInvariant()))
            {
                this.ShowForm(this.linkKeyToBus[e.Key.ToUpperInvariant()].Value);
            }
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindStetData()
        {
            // Item1 is a business object id, Item2 a step name and Item3 a status code for the
            // step where the last run stopped. If this tuple or busInfoDic is missing, nothing is
            // bound and the panels keep their designed state.
            Tuple<string, string, string> lastState = this.View.OpenParameter.GetCustomParameter("busIdName")
                    as Tuple<string, string, string>;
            this.busInfoDic = this.View.OpenParameter.GetCustomParameter("busInfoDic")
                    as Dictionary<string, DynamicObject>;
            if (lastState == null || this.busInfoDic == null)
            {
                return;
            }
            this.linkKeyToBus = new Dictionary<string, KeyValuePair<string, DynamicObject>>();

            this.acctgSysId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctSystemID"));

            this.acctgOrgId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("finOrgID"));

            this.acctPolicyId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctPolicyId"));

            this.year = Convert.ToInt32(this.View.OpenParameter.GetCustomParameter("year"));

            this.period = Convert.ToInt32(this.View.OpenParameter.GetCustomParameter("Period"));
            this.dimensionId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("dimensionId"));
            this.acctgId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctgId"));

            // i numbers the panels from 1. isn becomes true at the step that matches lastState, so
            // every step after it shows as not started.
            Int32 i = 1;
            Boolean isn = false;
            foreach (var item in this.busInfoDic)
            {
                // Steps beyond the 20th have no panel and are skipped.
                if (i > WorkbenchShowStepEdit.panleCount)
                {
                    break;
                }
                String panelbkctrl = String.Concat(WorkbenchShowStepEdit.panelbkKey, i);
                String lableBusName = String.Concat(WorkbenchShowStepEdit.busNameKey, i);
                String panelctrl = String.Concat(WorkbenchShowStepEdit.panelkey, i);
                String lableStatus = String.Concat(WorkbenchShowStepEdit.statusKey, i);
                String imageBtl = String.Concat(WorkbenchShowStepEdit.imageKey, i);
                ++i;
                String busName; 
                // Every used panel gets the same style and white background and is made visible,
                // whatever its status.
                var panleCtrl = this.View.GetControl<Panel>(panelctrl);
                panleCtrl.InvokeControlMethod("setStylekey", "kd-infoflow-item");
                panleCtrl.SetBackGroundColor("#FFFFFF");
                panleCtrl.Visible = true;

                // The caption prefers the step's own BusinessObjectName and falls back to the
                // business object's Name when that is blank.
                DynamicObject boitem = item.Value["BusinessObjectId"] as DynamicObject;
                String busId = Convert.ToString(boitem["ID"]);
                busName = Convert.ToString(item.Value["BusinessObjectName"]);
                if (String.IsNullOrWhiteSpace(busName))
                {
                    busName = Convert.ToString(boitem["Name"]);
                }
                // Records which step this label opens, for ButtonClick.
                this.linkKeyToBus[lableBusName] = item;
                this.View.GetControl(lableBusName).Text = busName;
                // Not started applies to steps after the matched one. It also applies to every
                // step when the last state has neither an id nor a name, meaning no run has been
                // recorded.
                if (isn || (String.IsNullOrWhiteSpace(lastState.Item1) && String.IsNullOrWhiteSpace(lastState.Item2)))
                {
                    this.View.GetControl(lableStatus).Text = ResManager.LoadKDString("未开始",
                    "0034861000024172",
                    SubSystemType.FIN);
                    this.View.GetControl(lableStatus).SetCustomPropertyValue("ForeColor", "#D7D7D7");
                    this.View.GetControl<Panel>(imageBtl).SetBackGroundImage("images/biz/default/AdImages/hs_intelligentnostart.png");
                    this.View.GetControl<Panel>(panelbkctrl).SetBackGroundColor("#D7D7D7");
                }
                else
                {
                    this.View.GetControl(lableBusName).Text = busName;
                    // A match needs both the id and the displayed name to be equal, so two steps
                    // on the same business object with different names are told apart.
                    if (busId == lastState.Item1 && busName == lastState.Item2)
                    {
                        isn = true;
                        // Item3 is compared with the Running enum value written as its number ("D"
                        // format). Any other status at the matched step shows as not passed.
                        if (lastState.Item3 == WorkbenchAutoMateStatus.Running.ToString("D"))
                        {
                            this.View.GetControl(lableStatus).Text = ResManager.LoadKDString("进行中",
                                    "0034861000022420",
                                    SubSystemType.FIN);
                            this.View.GetControl(lableStatus).SetCustomPropertyValue("ForeColor", "#45DAD1");
                            this.View.GetControl<Panel>(imageBtl).SetBackGroundImage("images/biz/default/AdImages/hs_intelligentrunning.png");
                            this.View.GetControl<Panel>(panelbkctrl).SetBackGroundColor("#45DAD1");
                        }
                        else
                        {
                            this.View.GetControl(lableStatus).Text = ResManager.LoadKDString("未通过",
                                "0034861000024174",
                                SubSystemType.FIN);
                            this.View.GetControl(lableStatus).SetCustomPropertyValue("ForeColor", "#F57582");
                            this.View.GetControl<Panel>(imageBtl).SetBackGroundImage("images/biz/default/AdImages/hs_intelligentnopass.png");
                            this.View.GetControl<Panel>(panelbkctrl).SetBackGroundColor("#F57582");
                        }
                    }
                    else
                    {
                        // Steps before the matched one show as completed. If no step matches the
                        // last state, every step shows as completed.
                        this.View.GetControl(lableStatus).Text = ResManager.LoadKDString("已完成",
                                    "0034861000024175",
                                    SubSystemType.FIN);
                        this.View.GetControl(lableStatus).SetCustomPropertyValue("ForeColor", "#73D13D");
                        this.View.GetControl<Panel>(imageBtl).SetBackGroundImage("images/biz/default/AdImages/hs_intelligentpass.png");
                        this.View.GetControl<Panel>(panelbkctrl).SetBackGroundColor("#73D13D");
                    }
                }
            }
            // Hides panels Count+1 through 20. For example, 5 steps hide FPanel6 to FPanel20. With
            // 20 or more steps, nothing is hidden.
            if (this.busInfoDic.Count < WorkbenchShowStepEdit.panleCount)
            {
                for (Int32 j = this.busInfoDic.Count + 1; j <= WorkbenchShowStepEdit.panleCount; j++)
                {
                    String panelctrl = String.Concat(WorkbenchShowStepEdit.panelkey, j);
                    this.View.GetControl<Panel>(panelctrl).Visible = false;
                }
            }
        }

        /// <summary>
        /// 打开界面
        /// </summary>
        /// <param name="currDy"></param>
        private void ShowForm(DynamicObject currDy)
        {
            // The target form id is the business object's Id. When it is blank, the click does
            // nothing.
            DynamicObject currBusDy = currDy["BusinessObjectId"] as DynamicObject;
            string busName = Convert.ToString(currBusDy["NAME"]);
            string formId = Convert.ToString(currBusDy["Id"]);
            if (String.IsNullOrWhiteSpace(formId))
            {
                return;
            }
            string openMode = Convert.ToString(currDy["OpenMode"]);
            string perMode = Convert.ToString(currDy["OpenPermission_Id"]);
            string paramStr = Convert.ToString(currDy["Params"]);

            // Permission is checked only when the step names a permission item. A refused check
            // stops the open after the notice message.
            if (!String.IsNullOrWhiteSpace(perMode)
                && !this.IsPermissionAuthored(formId, busName, perMode))
            {
                return;
            }
            // Uses the parent view's page as the new tab's parent when this form is hosted inside
            // another view.
            var nowView = this.View.ParentFormView == null ? this.View : this.View.ParentFormView;
            // Open mode codes: "0" opens nothing, "1" a bill list, "2" a dynamic form, "3" a
            // report. Any other value returns.
            switch (openMode)
            {
                case "0":
                    break;
                case "1":
                    OpenBillList(formId, nowView);
                    break;
                case "2":
                    OpenDynamicForm(formId, paramStr, nowView);
                    break;
                case "3":
                    OpenReportForm(formId, nowView);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Writes the three ids into the host view's open parameters and also passes them to the
        /// new form with AcctgId and an isFromWorkBench flag.
        /// </summary>
        private void OpenDynamicForm(string formId, string otherParam, IDynamicFormView view)
        {
            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            showParam.FormId = formId;
            showParam.ParentPageId = view.PageId;
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            view.OpenParameter.SetCustomParameter("acctSystemID", this.acctgSysId);
            view.OpenParameter.SetCustomParameter("finOrgID", this.acctgOrgId);
            view.OpenParameter.SetCustomParameter("acctPolicyId", this.acctPolicyId);
            showParam.CustomComplexParams.Add("acctSystemID", this.acctgSysId);
            showParam.CustomComplexParams.Add("finOrgID", this.acctgOrgId);
            showParam.CustomComplexParams.Add("acctPolicyId", this.acctPolicyId);
            showParam.CustomComplexParams.Add("isFromWorkBench", true);
            showParam.CustomComplexParams.Add("AcctgId", this.acctgId);
            // For the patrol service form, the step's Params text goes inside an id filter. For
            // example, "101,102" gives " and A.FID in (101,102) ". The dimension id is passed as
            // "DimensionId:<id>".
            if (formId == "HS_PatrolServiceSeting")
            {
                showParam.CustomComplexParams.Add("PATCustomParameter", "HS");
                showParam.CustomComplexParams.Add("OtherFilter", String.Format(" and A.FID in ({0}) ", otherParam));
                showParam.CustomComplexParams.Add("OtherParameters", String.Format("DimensionId:{0}",dimensionId));
            }
            // The form is shown through this view, while ParentPageId ties the new tab to the host
            // view chosen in ShowForm.
            this.View.ShowForm(showParam);
        }

        private void OpenReportForm(string formId, IDynamicFormView view)
        {
            // A report parameter is created so the filter dialog can be shown first. It carries
            // the three ids and the workbench flag, but not AcctgId or the dimension.
            DynamicFormShowParameter showParam = new SysReportShowParameter();
            (showParam as SysReportShowParameter).IsShowFilter = true;
            showParam.FormId = formId;
            showParam.ParentPageId = view.PageId;
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            showParam.CustomComplexParams.Add("acctSystemID", this.acctgSysId);
            showParam.CustomComplexParams.Add("finOrgID", this.acctgOrgId);
            showParam.CustomComplexParams.Add("acctPolicyId", this.acctPolicyId);
            showParam.CustomComplexParams.Add("isFromWorkBench", true);
            this.View.ShowForm(showParam);
        }

        private void OpenBillList(string formId, IDynamicFormView view)
        {
            // A bill list opens with only the form id and parent page, so no accounting context
            // reaches it.
            ListShowParameter showParam = new ListShowParameter();
            showParam.ParentPageId = view.PageId;
            showParam.FormId = formId;
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            this.View.ShowForm(showParam);
        }

        /// <summary>
        /// 判断当前用户是否拥有某个单据的操作权限
        /// </summary>
        /// <param name="strFormId"></param>
        /// <param name="formName"></param>
        /// <param name="strPerItem"></param>
        /// <returns></returns>
        private Boolean IsPermissionAuthored(string strFormId, string formName, String strPerItem)
        {
            // Asks the permission service for the organisations where the current user holds
            // strPerItem on the form. The result is limited to permitted organisations. Access is
            // granted only if the accounting organisation is among them.
            var ctx = this.Context;
            // 检查权限
            var permissionObj = new BusinessObject();
            permissionObj.SubSystemId = this.View.OpenParameter.SubSystemId;
            permissionObj.PermissionControl = 1; //只找有权限的组织
            permissionObj.Id = strFormId;
            var orgList = PermissionServiceHelper.GetPermissionOrg(ctx, permissionObj, strPerItem);
            var isInclude = orgList.Contains(this.acctgOrgId);
             
            // On refusal, the user sees a notice naming the step's business object, and the caller
            // aborts the open.
            if (!isInclude)
            {
                var formMetaData = MetaDataServiceHelper.GetFormMetaData(this.Context, strFormId);
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("当前用户没有{0}的权限！"
                , "003043000000952"
                , SubSystemType.FIN)
                , formName)
                , MessageBoxType.Notice);
                return false;
            }
            return true;
        }
    }
}
