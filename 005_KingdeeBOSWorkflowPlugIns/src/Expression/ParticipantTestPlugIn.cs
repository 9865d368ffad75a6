/*
 * Serves a form that tests whom a workflow participant definition resolves to. It reads the target
 * form id, the participant XML and the variables from the open parameters, then sizes the bill
 * panel. It fills the variable grid from the tree data source and opens the target bill in that
 * panel. A background task waits for the bill view and then runs the test: the participant is
 * deserialized, its members are chosen by scheme type, and each is resolved through the user
 * repository and reported in one message. Toolbar items rerun the test or pick an existing bill,
 * which closes the embedded bill view and reopens it under a fresh page id.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Contracts.Repositories;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Members;
using WorkflowMember = Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.PlugIns.Participant;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.Workflow.Extends.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.Expression
{
    /// <summary>
    ///		[功能说明]工作流参与人测试
	/// </summary>
	[Description("工作流参与人测试"), HotUpdate]
    public partial class ParticipantTestPlugIn : AbstractDynamicFormPlugIn
    {
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // Missing parameters become an empty string or an empty dictionary, so later checks
            // see blank values instead of null.
            FormId = (this.View.OpenParameter.GetCustomParameter("FormId") ?? "").ToString();
            ParticipantXml = (this.View.OpenParameter.GetCustomParameter("ParticipantXml") ?? "").ToString();
            Variables = this.View.OpenParameter.GetCustomParameter("Variables") as Dictionary<string, object> ?? new Dictionary<string, object>();

            // Without the panel, the parameters above are still stored and only the sizing is
            // skipped.
            Panel control_FPanelBill = this.View.GetControl<Panel>(KEY_PanelBill);
            if (control_FPanelBill == null)
                return;

            #region 动态设置弹窗大小
            // These defaults stay in effect when the client reports no available area; only the
            // vertical offset differs between mobile and other clients.
            int width = 1914;
            int xoffset = 90;
            int height = 1200;
            int yoffset = Context.ClientType == ClientType.Mobile ? 180 : 110;
            int aoffset = 15;

            if (Context.ClientInfo != null && Context.ClientInfo.AvailableAreaSize != null)
            {
                var formMeta = FormMetaDataCache.GetCachedFormMetaData(Context, FormId);
                if (formMeta != null)
                {
                    // The needed size is the form's designed size plus the offsets; a designed
                    // width of 1000 gives formWidth 1090.
                    int formWidth = (Convert.ToInt32(formMeta.GetLayoutInfo().GetFormAppearance().Width.ToString()) + xoffset);
                    int formHeight = (Convert.ToInt32(formMeta.GetLayoutInfo().GetFormAppearance().Height.ToString()) + yoffset + aoffset);
                    
                    // Taking the larger value keeps the panel at least as big as the designed
                    // form. For example, with formWidth 1090 and an available width of 1500, width
                    // becomes 1500 and the panel gets 1410.
                    width = Context.ClientInfo.AvailableAreaSize.Width > formWidth ? Context.ClientInfo.AvailableAreaSize.Width : formWidth;
                    height = Context.ClientInfo.AvailableAreaSize.Height > formHeight ? Context.ClientInfo.AvailableAreaSize.Height : formHeight;
                }
                else
                {
                    // With no cached metadata for FormId, the panel simply fills the available
                    // area minus the offsets.
                    width = Context.ClientInfo.AvailableAreaSize.Width;
                    height = Context.ClientInfo.AvailableAreaSize.Height;
                }
            }

            control_FPanelBill.SetWidth(width - xoffset);
            control_FPanelBill.SetHeight(height - yoffset);
            #endregion
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            // The parameter is a JSON array of arrays, where element 1 is the variable id and
            // element 2 its display text. Any array entry needs at least three elements, and
            // entries that are not arrays are dropped.
            var tree = (this.View.OpenParameter.GetCustomParameter("TreeDataSource") ?? "").ToString();
            var variables = JsonConvert.DeserializeObject<JSONArray>(tree.ToString()) ?? new JSONArray();
            // Only the originator, previous approver, user name and approval-action-executor
            // function variables are listed in the grid.
            var vs = variables.Select(r => r as JArray).Where(r => r != null).Select(r => new { id = r[1].ToString(), text = r[2].ToString() }).Where(r => r.id == "WF.Originator" ||
                                                                                                                                           r.id == "WF.PreviousApprover" ||
                                                                                                                                           r.id == "WF_UserName" ||
                                                                                                                                           r.id.StartsWith("WF.GetApprovalActionExecutor(") ||
                                                                                                                                           r.id.StartsWith("WF.GetApprovalActionExecutors("))
                .ToList();

            var entity = this.View.BusinessInfo.GetEntity("F_KD_Entity");
            var rows = this.Model.GetEntityDataObject(entity);
            // Existing rows are removed first so that binding again does not duplicate the list.
            rows.Clear();
            vs.ForEach(variable =>
            {
                var r = new DynamicObject(entity.DynamicObjectType);
                r["FId"] = variable.id;
                // The localized approval-action-executor label is stripped out of the text,
                // leaving the activity part as the shown name.
                r["FActivityName"] = variable.text.Replace(ResManager.LoadKDString("审批动作执行人", "014007000001413"), "");
                rows.Add(r);
            });
        }

        private Dictionary<string, object> Variables = new Dictionary<string, object>();
        private string FormId { get; set; }
        private string ParticipantXml { get; set; }
        /// <summary>
        /// Page id of the embedded bill view; it is used to find, close and reopen that view, and
        /// is replaced each time the view is closed.
        /// </summary>
        private string _billFormPageId = Guid.NewGuid().ToString();
        private const String KEY_PanelBill = "FPanelBill";

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            ShowBillForm();

            // The view is polled up to 20 times at 500 ms intervals, about 10 seconds in total.
            // The test then runs whether or not the bill view appeared, and the completion
            // callback does nothing.
            MainWorker.QuequeTask(Context, () => {
                for (int i = 0; i < 20; i++)
                {
                    var view = this.View.GetView(_billFormPageId);
                    if (view != null)
                        break;
                    Thread.Sleep(500);
                }

                DoTestParticipant();
            }, (asyncResult) => {
            });
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbTest"))
            {
                DoTestParticipant();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbSelectBill"))
            {
                SeleteBill();
            }
        }

        private void ShowBillForm(string pkValue = null)
        {
            // With no target form there is nothing to show, so the panel stays empty.
            if (string.IsNullOrWhiteSpace(FormId))
                return;

            var view = this.View.GetView(_billFormPageId);
            if (view != null)
            {
                // The existing bill view is closed and the close is sent to the client before a
                // new page id is made, so the new form does not reuse the closed view's id.
                view.Model.DataChanged = false;
                view.Close();
                this.View.SendDynamicFormAction(view);
                this._billFormPageId = Guid.NewGuid().ToString();
            }

            var parameter = new BillShowParameter();
            parameter.PageId = _billFormPageId;
            // A null or empty key opens a new bill; otherwise the selected record opens in edit
            // mode.
            parameter.Status = string.IsNullOrEmpty(pkValue) ? OperationStatus.ADDNEW : OperationStatus.EDIT;
            parameter.FormId = FormId;
            parameter.OpenStyle.ShowType = ShowType.Floating;
            // The bill floats inside the panel sized in OnSetLayoutInfo.
            parameter.OpenStyle.TagetKey = KEY_PanelBill;
            parameter.PKey = pkValue;
            parameter.CustomParams.Add("ControlType", "0");
            parameter.CustomParams.Add("workflowHandled", "1");
            parameter.CustomParams.Add("orgId", this.Context.CurrentOrganizationInfo.ID.ToString());
            this.View.ShowForm(parameter);
        }

        private void SeleteBill()
        {
            // Single-select lookup list over the same form, with the quick filter shown.
            var parameter = new ListShowParameter();
            parameter.FormId = FormId;
            parameter.IsShowQuickFilter = true;
            parameter.IsLookUp = true;
            parameter.MultiSelect = false;
            this.View.ShowForm(parameter, (result => 
            {
                // If the list returns nothing or something other than a row collection,
                // selectPkValue stays null and a blank new bill is opened. Otherwise the first
                // selected row's key is opened for editing.
                var data = result.ReturnData;
                string selectPkValue = null;
                if (data != null && data is ListSelectedRowCollection)
                {
                    var s = data as ListSelectedRowCollection;
                    if (s != null && s.Count > 0)
                    {
                        selectPkValue = s[0].PrimaryKeyValue;
                    }
                }

                ShowBillForm(selectPkValue);
            }));
        }
        
        /// <summary>
        /// 测试参与人：解析打开参数里的参与人方案，逐个解析参与人，把每个参与人的测试结果提示出来
        /// </summary>
        private void DoTestParticipant()
        {
            // No message is shown when the XML is blank or does not deserialize.
            if (string.IsNullOrWhiteSpace(ParticipantXml))
                return;
            var participant = new Kingdee.BOS.Workflow.WorkflowSerializer().Deserialize<ActionParticipant>(ParticipantXml);
            if (participant == null)
                return;
            var sb = new System.Text.StringBuilder();
            // Each member gives one line in the form "type value: remark", and all lines are shown
            // together in a single message.
            foreach (var result in GetMembersBySchemeType(participant).Select(TestMember))
            {
                sb.AppendLine(string.Format("{0} {1}: {2}", result.TypeName, result.Value, result.Remark));
            }
            this.View.ShowMessage(sb.ToString());
        }

        /// <summary>
        /// A resolution failure is caught and recorded in the remark, and the helper's test report
        /// is appended in both the success and failure cases.
        /// </summary>
        private ParticipantTestResult TestMember(WorkflowMember.IMember member)
        {
            //通过工作流接口获取参与人列表，收集相关信息，比如找不到的原因
            var userRepository = RepositoryFactory.GetService<IUserRepository>(Context);
            var sb = new System.Text.StringBuilder();
            try
            {
                // Only this one member is passed in, so the returned list holds just the users it
                // resolves to; user names are filled in by the following call.
                var members = userRepository.GetUserListNoUpdateUserName(Context, new List<WorkflowMember.IMember> { member });
                userRepository.SetUserName(Context, members);

                // An empty result reports that no participant was resolved.
                if (!members.Any())
                {
                    sb.Append(ResManager.LoadKDString("未解析出参与人", "00215573030043793", SubSystemType.BOS, new object[0]));
                }
                else
                {
                    sb.Append(ResManager.LoadKDString("参与人：", "00215573030043794", SubSystemType.BOS, new object[0]));
                    // Names are sorted, blanks are dropped, and the rest are joined with " , ";
                    // the names "B", "" and "A" give "A , B".
                    sb.Append(String.Join(" , ", members.OrderBy(r => r.Name).Where(r => !String.IsNullOrEmpty(r.Name)).Select(r => r.Name)));
                }
            }
            catch (Exception ex)
            {
                // The localized failure prefix is followed by the exception message, and the
                // method still goes on to build the result.
                sb.Append(ResManager.LoadKDString("解析失败：", "00215573030041383", SubSystemType.BOS, new object[0]) + ex.Message);
            }

            //收集参与人的测试报告
            var partticipantTestHelper = new ParticipantTestHelper();
            sb.Append(partticipantTestHelper.GetParticipantTestReport(Context, member));

            // TypeName and Value come from the member itself, and Remark collects everything
            // appended above.
            var testResult = new ParticipantTestResult
            {
                TypeName = member.MemberTypeName(Context),
                Value = member.Name,
                Remark = sb.ToString()
            };
            return testResult;
        }

        /// <summary>
        /// 获取参与人
        /// </summary>
        /// <returns></returns>
        internal static List<WorkflowMember.IMember> GetMembersBySchemeType(ActionParticipant participant)
        {
            // For example, receivers [user, combination, role] give [combination] under the
            // Formula scheme and [user, role] under any other scheme.
            var users = new List<WorkflowMember.IMember>();
            if (participant.SchemeType == ParticipantSchemeType.Formula)
            {
                // Under the Formula scheme, only the first combination member is taken and any
                // other receivers are ignored. If there is none, the list stays empty and the test
                // reports nothing.
                var members = participant.Receivers.FirstOrDefault(t => t is CombinationMember);
                if (members != null)
                    users.Add(ObjectUtils.CreateCopy(members) as WorkflowMember.IMember);
            }
            else
            {
                // Every other scheme takes each receiver except combination members, and each kept
                // receiver is passed through ObjectUtils.CreateCopy before being added.
                foreach (var receiver in participant.Receivers)
                {
                    if (receiver is CombinationMember)
                        continue;
                    users.Add(ObjectUtils.CreateCopy(receiver) as WorkflowMember.IMember);
                }
            }
            return users;
        }
    }

    /// <summary>
    /// 工作流参与人测试结果
    /// </summary>
    public class ParticipantTestResult 
    {
        /// <summary>
        /// 参与人类型
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 参与人值编码
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// 参与人说明
        /// </summary>
        public string Remark { get; set; }
    }
}
