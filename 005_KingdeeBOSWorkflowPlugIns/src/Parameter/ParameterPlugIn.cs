/*
 * Drives the workflow parameter form. On bind it sets which controls are hidden, shown or enabled
 * from the loaded values. On a change to one of the listed fields it re-applies that field's rule.
 * On save it validates the virtual mailbox, mail approval and archive settings and pushes the mail
 * approval and prediction schedule state to the server. AfterBindData, DataChanged and
 * BeforeDoOperation share the private helpers, so changing a helper changes both the initial and
 * the on-change behaviour. Checkbox values are read through Convert.ToString and compared with
 * "True", which is what a boxed true bool converts to. DoProclaimText is a static byte-level
 * string transform that uses no form state.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;


namespace Kingdee.BOS.Workflow.PlugIns.Parameter
{
    /// <summary>
    ///工作流参数设置界面的插件
    /// </summary>
    [HotUpdate]
    public class ParameterPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// These keys name the archive checkbox and the archive month count, and are shared by
        /// SetFMonthToHisEnabled and the save check so both read the same fields.
        /// </summary>
        private const string ConstFBackUp = "FBackUp";
        private const string ConstFMonthToHis = "FMonthToHis";

        /// <summary>
        /// Runs after the model is bound. The mailbox login fields are always hidden, and the
        /// standard edition also hides the client-type and mail approval label controls. Then the
        /// state of each remaining control is derived from the bound values. Some later steps write
        /// model values (organisation, role copy, login flag), so they need the data already bound.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            View.StyleManager.SetVisible("FVirtualMailbox", "", false);
            View.StyleManager.SetVisible("FUserName", "", false);
            View.StyleManager.SetVisible("FPassword", "", false);
            View.StyleManager.SetVisible("FLabel", "", false);
            if (Context.IsStandardEdition())
            {
                View.StyleManager.SetVisible("FSilverLight", "", false);
                View.StyleManager.SetVisible("FHTML5", "", false);
                View.StyleManager.SetVisible("FMailApprovalLabel1", "", false);
            }
            base.AfterBindData(e);

            // This part runs only when the form is opened inside a parent form. The parent's
            // FOrgId combo is given a single item with value "0", so the only choice is that
            // entry, and its caption and tooltip depend on the user type.
            var parentView = View.ParentFormView;
            if (parentView != null)
            {
                var comboFieldEditor = parentView.GetControl<ComboFieldEditor>("FOrgId");
                var items = new List<EnumItem>();
                var item = new EnumItem(new Orm.DataEntity.DynamicObject(EnumItem.EnumItemType));
                //增加一个数据中心账套的下拉选项
                items.Add(item);
                item.Value = "0";
                // Only the first entry of UserTypes is checked. Any value other than SystemUser
                // takes this branch, which keeps FOrgId enabled but hides the FbtnOrgChoose
                // button.
                if (this.Model.UserTypes[0] != UserType.SystemUser)
                {
                    var strTip = ResManager.LoadKDString("请以Administrator用户设置本系统参数", "002406000004077",
                        SubSystemType.WF);

                    item.Caption = new LocaleValue(strTip, Context.UserLocale.LCID);
                    comboFieldEditor.SetToolTip(strTip);
                    //增加权限，当操作员不是以Administrator身份登录时，允许他修改组织架构参数，但组织架构按钮不可以点击
                    parentView.GetControl("FOrgId").Enabled = true;
                    var parentViewButton = parentView.GetControl<Core.DynamicForm.PlugIn.ControlModel.Button>("FbtnOrgChoose");
                    parentViewButton.Visible = false;
                }
                else
                {
                    // For a system user the single item gets the resource caption, and the combo
                    // is disabled because there is nothing else to pick.
                    item.Caption = new LocaleValue(ResManager.LoadKDString("【数据中心】", "002014030005656", SubSystemType.WF), Context.UserLocale.LCID);
                    parentView.GetControl("FOrgId").Enabled = false;
                }
                comboFieldEditor.SetComboItems(items);
                parentView.Model.SetValue("FOrgId", "0");//默认为“数据中心”账套
                // Sets the single item as the value and sends the parent view's pending actions,
                // so its client receives the new combo items, value and control states.
                View.SendAynDynamicFormAction(parentView);
            }

            //控制虚拟账号相关控件状态
            var useVirtualMail = Convert.ToString(View.Model.GetValue("FUseVirtualMail"));
            // FVirtualAccountSet is editable only while FUseVirtualMail is on. An empty or "1"
            // account set shows FVirtualAccount and hides FLabelAdvanced, and any other value does
            // the reverse. With virtual mail off, the account is always left hidden.
            if ("True".Equals(useVirtualMail))
            {
                View.StyleManager.SetEnabled("FVirtualAccountSet", "", true);

                var strAccountSet = Convert.ToString(Model.GetValue("FVirtualAccountSet"));
                if (String.IsNullOrEmpty(strAccountSet) || strAccountSet == "1") //标准版
                {
                    UseVirtualMailSetVisible(true);
                }
                else
                {
                    UseVirtualMailSetVisible(false);
                }
            }
            else
            {
                View.StyleManager.SetEnabled("FVirtualAccountSet", "", false);
                UseVirtualMailSetVisible(false);
            }

            UpdateMailApprovalControlStates();

            // Each of the four mobile options below enables its value control only when its "use"
            // checkbox reads "True". DataChanged repeats the same rule for each field when it
            // changes.
            string strUseMobWfVersion = Convert.ToString(View.Model.GetValue("FUseMobWfVersion"));
            if ("True".Equals(strUseMobWfVersion))
            {
                View.StyleManager.SetEnabled("FMobWfVersion", "", true);
            }
            else
            {
                View.StyleManager.SetEnabled("FMobWfVersion", "", false);

            }
            string strUseMobWfSort = Convert.ToString(View.Model.GetValue("FUseMobWfSort"));
            if ("True".Equals(strUseMobWfSort))
            {
                View.StyleManager.SetEnabled("FMobWfSortType", "", true);
            }
            else
            {
                View.StyleManager.SetEnabled("FMobWfSortType", "", false);

            }
            string strUseMobWfShowType = Convert.ToString(View.Model.GetValue("FUseMobWfShowType"));
            if ("True".Equals(strUseMobWfShowType))
            {
                View.StyleManager.SetEnabled("FMobWfShowType", "", true);
            }
            else
            {
                View.StyleManager.SetEnabled("FMobWfShowType", "", false);

            }
            string strUseMobWfSignDirection = Convert.ToString(View.Model.GetValue("FUseMobWfSignDirection"));
            if ("True".Equals(strUseMobWfSignDirection))
            {
                View.StyleManager.SetEnabled("FMobWfSignDirection", "", true);
            }
            else
            {
                View.StyleManager.SetEnabled("FMobWfSignDirection", "", false);

            }

            //月份小于3个月打开归档
            SetFMonthToHisEnabled();

            // This is a one-time copy. While FIsUpdatedRoleId is false, the send role is copied
            // into the failed-mail role and the flag is set, so later binds keep whatever the
            // failed-mail role has been changed to since. The two UpdateView calls refresh both
            // fields on the client.
            var isUpdatedRoleId = ObjectUtils.Object2Bool(Model.GetValue("FIsUpdatedRoleId"), false);
            if (!isUpdatedRoleId)
            {
                var sendRoleObj = Model.GetValue("FSendRoleId");
                Model.SetValue("FMailFailedSendRoleId", sendRoleObj);
                Model.SetValue("FIsUpdatedRoleId", true);
                View.UpdateView("FIsUpdatedRoleId");
                View.UpdateView("FMailFailedSendRoleId");
            }

            // These notice labels are hidden through a custom property rather than StyleManager,
            // and this is repeated on every bind.
            View.GetControl("FLbAbortNotice").SetCustomPropertyValue("visible", false);
            View.GetControl("FLbCancelNotice").SetCustomPropertyValue("visible", false);
            View.GetControl("FLbFailedNotice").SetCustomPropertyValue("visible", false);
            View.GetControl("FLbCancelNotice1").SetCustomPropertyValue("visible", false);
            View.GetControl("FLbWfDiscussNotice").SetCustomPropertyValue("visible", false);

            // This runs last and can only switch FIsMailLoginAthen on from the server setting,
            // never off.
            SetMailLoginAthen();
        }

        /// <summary>
        /// Dispatches on the key of the changed field, and only the first matching branch runs.
        /// FBackUp and FNextHandlerControl are matched case-insensitively, while the other keys use
        /// exact ==.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            // Unlike AfterBindData, this branch also toggles FVirtualAccount itself. It
            // re-evaluates the account-set visibility even when virtual mail was just turned off.
            if (e.Field.Key == "FUseVirtualMail")
            {
                var useVirtualMail = Convert.ToString(View.Model.GetValue("FUseVirtualMail"));
                if ("True".Equals(useVirtualMail))
                {
                    View.StyleManager.SetEnabled("FVirtualAccount", "", true);
                    View.StyleManager.SetEnabled("FVirtualAccountSet", "", true);
                }
                else
                {
                    View.StyleManager.SetEnabled("FVirtualAccount", "", false);
                    View.StyleManager.SetEnabled("FVirtualAccountSet", "", false);
                }

                //标准版
                var strAccountSet = Convert.ToString(Model.GetValue("FVirtualAccountSet"));
                if (String.IsNullOrEmpty(strAccountSet) || strAccountSet == "1")
                {
                    UseVirtualMailSetVisible(true);
                }
                else
                {
                    UseVirtualMailSetVisible(false);

                    // An account-set value other than empty or "1" hides the account and also
                    // clears it, so the account entered for the other setting does not stay in the
                    // model.
                    View.Model.SetValue("FVirtualAccount", "");
                }
            }
            else if (e.Field.Key == "FVirtualAccountSet")
            {
                var strAccountSet = Convert.ToString(Model.GetValue("FVirtualAccountSet"));
                if (String.IsNullOrEmpty(strAccountSet) || strAccountSet == "1")
                {
                    UseVirtualMailSetVisible(true);
                }
                else
                {
                    UseVirtualMailSetVisible(false);

                    View.Model.SetValue("FVirtualAccount", "");
                }
            }
            else if (e.Field.Key == "FMailApprovalEnable")
            {
                UpdateMailApprovalControlStates();
            }
            else if (e.Field.Key == "FUseMobWfVersion")
            {
                var strUseMobWfSort = Convert.ToString(View.Model.GetValue("FUseMobWfVersion"));
                if ("True".Equals(strUseMobWfSort))
                {
                    View.StyleManager.SetEnabled("FMobWfVersion", "", true);
                }
                else
                {
                    View.StyleManager.SetEnabled("FMobWfVersion", "", false);

                }
            }
            else if (e.Field.Key == "FUseMobWfSort")
            {
                var strUseMobWfSort = Convert.ToString(View.Model.GetValue("FUseMobWfSort"));
                if ("True".Equals(strUseMobWfSort))
                {
                    View.StyleManager.SetEnabled("FMobWfSortType", "", true);
                }
                else
                {
                    View.StyleManager.SetEnabled("FMobWfSortType", "", false);

                }
            }
            else if (e.Field.Key == "FUseMobWfShowType")
            {
                var strUseMobWfShowType = Convert.ToString(View.Model.GetValue("FUseMobWfShowType"));
                if ("True".Equals(strUseMobWfShowType))
                {
                    View.StyleManager.SetEnabled("FMobWfShowType", "", true);
                }
                else
                {
                    View.StyleManager.SetEnabled("FMobWfShowType", "", false);

                }
            }
            else if (e.Field.Key == "FUseMobWfSignDirection")
            {
                var strUseMobWfSignDirection = Convert.ToString(View.Model.GetValue("FUseMobWfSignDirection"));
                if ("True".Equals(strUseMobWfSignDirection))
                {
                    View.StyleManager.SetEnabled("FMobWfSignDirection", "", true);
                }
                else
                {
                    View.StyleManager.SetEnabled("FMobWfSignDirection", "", false);

                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, ConstFBackUp))
            {
                // Re-applies the archive rule. SetFMonthToHisEnabled sets FBackUp back to true
                // whatever the user chose.
                SetFMonthToHisEnabled();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FNextHandlerControl"))
            {
                // FExcludeReject is updated only here, when FNextHandlerControl changes;
                // AfterBindData does not call this helper.
                UpdateFExcludeRejectEnabled();
            }
          
        }

        /// <summary>
        /// Save checks run in order and stop at the first failure by cancelling the operation. The
        /// prediction schedule update below runs only for save.
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // Every check in this block applies only to Save. Each failure shows a message, sets
            // Cancel and returns before base.BeforeDoOperation is reached.
            if (e.Operation.FormOperation.OperationId == FormOperation.Operation_Save)
            {
                var useVirtualMail = Convert.ToString(View.Model.GetValue("FUseVirtualMail"));
                var strAccountSet = Convert.ToString(Model.GetValue("FVirtualAccountSet"));
                var account = Convert.ToString(Model.GetValue("FVirtualAccount"));
                // Account set "2" needs no account. Any other value, including an empty one,
                // requires FVirtualAccount whenever virtual mail is on.
                if ("True".Equals(useVirtualMail) && !"2".Equals(strAccountSet) && string.IsNullOrEmpty(account))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("请设置虚拟账户！", "002406030027352", SubSystemType.WF));
                    e.Cancel = true;
                    return;
                }

                var service = ServiceFactory.GetService<IAssignmentService>(Context);
                var mailApprovalEnable = Convert.ToString(View.Model.GetValue("FMailApprovalEnable"));
                if ("True".Equals(mailApprovalEnable))//开启链接审批功能时设定链接有效时间,
                {
                    double mailApprovalUrlValidityDays;
                    // The validity days must parse as a double above zero. An empty field fails
                    // TryParse, and values such as 0 or -1 fail the range test.
                    if (!double.TryParse(Convert.ToString(Model.GetValue("FMailApprovalUrlValidityDays")), out mailApprovalUrlValidityDays)
                        || mailApprovalUrlValidityDays <= 0)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("请设置邮件审批链接有效时间", "002406000007691", SubSystemType.WF));
                        e.Cancel = true;
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(Convert.ToString(Model.GetValue("FMailApprovalServerUrl"))))
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("请设置邮件审批服务器地址", "002406000007692", SubSystemType.WF));
                        e.Cancel = true;
                        return;
                    }
                    // The mail approval service is switched on or off here, before the archive
                    // check further down. A save that the archive check later cancels has
                    // therefore already called EnableMailApproval or DisableMailApproval.
                    service.EnableMailApproval(View.Context, mailApprovalUrlValidityDays);
                }
                else
                {
                    service.DisableMailApproval(View.Context);
                }

                //校验月份时间
                bool isBackUp = ObjectUtils.Object2Bool(View.Model.GetValue(ConstFBackUp), false);
                // Archive months above 3 cancel the save: 4 fails while 3 passes. With FBackUp
                // false the month count is not checked, though SetFMonthToHisEnabled normally
                // leaves FBackUp set to true.
                if (isBackUp)
                {
                    int monthToHis = ObjectUtils.Object2Int(View.Model.GetValue(ConstFMonthToHis), 0);
                    if (monthToHis > 3)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString($"请您将【基本参数】->【流程运行】下的参数：允许归档已完成的流程实例设置小于3个月，否则因为流程历史数据过多将会影响信息中心、流程管理中心查询的性能！",
                            "002406030048661", SubSystemType.WF));
                        e.Cancel = true;
                        return;
                    }
                }
            }
            base.BeforeDoOperation(e);

            // Non-save operations stop here after the base handler. A save cancelled above never
            // reaches this point because of the early returns.
            if (e.Operation.FormOperation.OperationId != FormOperation.Operation_Save)
            {
                return;
            }

            // Writes the status of the BOS_WorkflowPrediction schedule row directly: 0 when
            // prediction is enabled and 1 when it is disabled. This happens on every save, whether
            // or not the checkbox changed.
            bool isWorkflowPrediction = ObjectUtils.Object2Bool(Model.GetValue("FWorkflowPredictionEnable"), false);
            if (isWorkflowPrediction)
            {
                DBServiceHelper.Execute(Context, "UPDATE T_BAS_SCHEDULEINFO SET FSTATUS = 0 WHERE FSCHEDULEID='BOS_WorkflowPrediction'");
            }
            else
            {
                DBServiceHelper.Execute(Context, "UPDATE T_BAS_SCHEDULEINFO SET FSTATUS = 1 WHERE FSCHEDULEID='BOS_WorkflowPrediction'");

            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);

            // Blanks FPassword after every operation, not only Save, by writing the DynamicObject
            // property directly rather than through Model.SetValue.
            this.Model.DataObject["FPassword"] = "";
        }

        #region 静态方法

        /// <summary>
        /// 把字符串进行简单的加密(加密解密方法相同)
        /// 算法：以2位为一个单位进行交换
        /// </summary>
        /// <param name="cipherText">密文</param>
        /// <returns>替换后的字符</returns>
        public static string DoProclaimText(string cipherText)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }

            // Works on the big-endian UTF-16 bytes, two per character, and takes the characters in
            // pairs. Only the low byte of each character (buf[i + 1] and buf[i + 3]) is read, and
            // the two low bytes are recombined nibble by nibble.
            byte[] buf = System.Text.Encoding.BigEndianUnicode.GetBytes(cipherText);
            int intLen = buf.Length;

            // The output has one byte per input character, so half the byte count. Index i / 2
            // maps each 4-byte input pair to 2 output bytes, so the result has half as many
            // characters as the input.
            byte[] retBuf = new byte[intLen / 2];

            for (int i = 0; i < intLen; i = i + 4)
            {
                byte b1 = buf[i + 1];
                byte b2 = buf[i + 3];

                // For the input "AB" (bytes 00 41 00 42): b1 = 0x41 and b2 = 0x42, so i1 = 0x10,
                // i2 = 0x40, i3 = 0x02 and i4 = 0x04. That gives output bytes 0x14 and 0x42, which
                // is the single character U+1442.
                int i1 = (b1 & 0x0f) << 4;
                int i2 = b1 & 0xf0;
                int i3 = b2 & 0x0f;
                int i4 = (b2 & 0xf0) >> 4;

                retBuf[i / 2] = Convert.ToByte(i1 | i4);
                retBuf[i / 2 + 1] = Convert.ToByte(i2 | i3);
            }

            // The bytes are read back as big-endian UTF-16, so each pair of output bytes becomes
            // one character.
            return System.Text.Encoding.BigEndianUnicode.GetString(retBuf, 0, retBuf.Length);
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// FVirtualAccount and FLabelAdvanced are always set to opposite visibility.
        /// </summary>
        private void UseVirtualMailSetVisible(bool visible)
        {
            View.StyleManager.SetVisible("FVirtualAccount", "", visible);
            View.StyleManager.SetVisible("FLabelAdvanced", "", !visible);
        }

        /// <summary>
        /// Enables the URL type, validity days, server URL and login-authentication controls
        /// together from FMailApprovalEnable. When approval is on and the server URL is blank, it
        /// fills in a default derived from the current web request.
        /// </summary>
        private void UpdateMailApprovalControlStates()
        {
            bool mailApprovalEnable = "True".Equals(Convert.ToString(View.Model.GetValue("FMailApprovalEnable")));
            View.GetControl("FMailApprovalUrlType").Enabled = mailApprovalEnable;
            View.GetControl("FMailApprovalUrlValidityDays").Enabled = mailApprovalEnable;
            View.GetControl("FMailApprovalServerUrl").Enabled = mailApprovalEnable;
            if (mailApprovalEnable)//开启功能时给默认地址
            {
                if (string.IsNullOrWhiteSpace((View.Model.GetValue("FMailApprovalServerUrl")??"").ToString()))
                {
                    // The default address is the request URL cut before the last occurrence of its
                    // RawUrl, which leaves the scheme, host and port. A trailing slash is removed,
                    // then "/" and the application's virtual path with its slashes trimmed are
                    // appended. This reads System.Web.HttpContext.Current, so it needs to run
                    // inside an ASP.NET request.
                    var serverraw =System.Web.HttpContext.Current.Request.Url.ToString().Substring(0, System.Web.HttpContext.Current.Request.Url.ToString().LastIndexOf(System.Web.HttpContext.Current.Request.RawUrl));
                    serverraw = serverraw.TrimEnd('/');
                    serverraw = serverraw + "/" + System.Web.HttpRuntime.AppDomainAppVirtualPath.Trim('/');
                    View.Model.SetValue("FMailApprovalServerUrl", serverraw);
                }
            }
            View.GetControl("FIsMailLoginAthen").Enabled = mailApprovalEnable;
        }

        /// <summary>
        /// 月份小于3个月打开归档
        /// </summary>
        private void SetFMonthToHisEnabled()
        {
            //无需设置
            View.StyleManager.SetEnabled(ConstFBackUp, "", false);

            // FBackUp is disabled above and is always forced to true below. Before that, if backup
            // was off and the month count is 0 or less, the count is set to 1. For example,
            // FBackUp false with 0 months ends as FBackUp true with 1 month. FBackUp false with 5
            // months keeps 5, which the save check then rejects as above 3.
            bool isBackUp = ObjectUtils.Object2Bool(View.Model.GetValue(ConstFBackUp), false);
            int monthToHis = ObjectUtils.Object2Int(View.Model.GetValue(ConstFMonthToHis), 0);
            if (!isBackUp && monthToHis <= 0)
            {
                View.Model.SetValue(ConstFMonthToHis, 1);
            }

            View.Model.SetValue(ConstFBackUp, true);
            View.UpdateView(ConstFBackUp);
            View.UpdateView(ConstFMonthToHis);
        }

        /// <summary>
        /// Mirrors FNextHandlerControl into the enabled state of FExcludeReject, and a value that
        /// does not convert falls back to false.
        /// </summary>
        private void UpdateFExcludeRejectEnabled()
        {
            if (ObjectUtils.Object2Bool(this.Model.GetValue("FNextHandlerControl"), false))
            {
                View.GetControl("FExcludeReject").Enabled = true;
            }
            else
            {
                View.GetControl("FExcludeReject").Enabled = false;
            }
        }
        /// <summary>
        /// Only ever switches FIsMailLoginAthen on. When the field is false, it asks
        /// AssignmentServiceHelper.GetMailIsLoginAthen and sets the field to true if that returns
        /// true. A field that is already true is never cleared here.
        /// </summary>
        private void SetMailLoginAthen()
        {
            var FIsMailLoginAthen = ObjectUtils.Object2Bool(Model.GetValue("FIsMailLoginAthen"), false);
            if (!FIsMailLoginAthen)
            {
                bool isMailAthen = Workflow.ServiceHelper.AssignmentServiceHelper.GetMailIsLoginAthen(View.Context);
                if (isMailAthen)
                {
                    this.Model.SetValue("FIsMailLoginAthen", true);
                    View.UpdateView("FIsMailLoginAthen");
                }
            }
        }
        #endregion
    }
}
