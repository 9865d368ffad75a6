/*
 * Workflow log bill that offers two mail actions driven by the log text. On binding, it hides the
 * send-mail button unless FDescription contains the SendMailInfoJson= marker. It hides the resend
 * button unless the log is a workflow-module SendMail entry whose resend flag is neither 0 nor 2.
 * Send-mail cuts the JSON after the marker and opens it in WF_SendMailTest. Resend parses the
 * sender, recipients, subject, body and attachments, asks for confirmation, mails with the
 * sender's SMTP settings and saves a result flag.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("流程日志单据插件")]
    [HotUpdate]
    public class WfLogBillPlugin : AbstractBillPlugIn
    {
        /// <summary>
        /// Marker in FDescription that precedes the JSON. It is matched ignoring case both here and
        /// in BarItemClick, and it is 17 characters long.
        /// </summary>
        private const string SendMailInfoJson = "SendMailInfoJson=";

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            //验证是否包含邮件发送信息
            string desc = ObjectUtils.Object2String(this.Model.GetValue("FDescription"));
            var fIndex = desc.IndexOf(SendMailInfoJson, StringComparison.OrdinalIgnoreCase);
            if (fIndex < 0)
            {
                this.View.GetBarItem("", "tbSendMail").Visible = false;
            }

            string module = ObjectUtils.Object2String(this.Model.GetValue("FModule"));
            string logType = ObjectUtils.Object2String(this.Model.GetValue("FLogType"));
            // The resend flag is compared as text. This file writes 2 after a successful resend
            // and 3 after a failed one.
            var emailResend = ObjectUtils.Object2String(this.Model.GetValue("FEmailResend"));
            //验证模块是工作流2，并且日志类型为发送邮件
            if (!StringUtils.EqualsIgnoreCase(module, WorkflowModule.Workflow.ToString())
                || !StringUtils.EqualsIgnoreCase(logType, LogType.SendMail.ToString()))
            {
                View.GetBarItem("", "tbResendEmail").Visible = false;
                View.GetControl("FEmailResend").Visible = false;
            }
            //邮件补发标识是2时，面板按钮不可用
            else if (emailResend == 2.ToString() || emailResend == 0.ToString())
            {
                View.GetBarItem("", "tbResendEmail").Visible = false;
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbSendMail"))
            {
                //从描述中获取记录的发送json
                string desc = ObjectUtils.Object2String(this.Model.GetValue("FDescription"));
                var fIndex = desc.IndexOf(SendMailInfoJson, StringComparison.OrdinalIgnoreCase);
                if (fIndex < 0)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("该日志不包含邮箱发送信息。", "00215573030035896", SubSystemType.BOS, new object[0]), "");
                    return;
                }

                //截取json
                string jsonValue = StringUtils.SubStr(desc, fIndex + SendMailInfoJson.Length, desc.Length - fIndex - SendMailInfoJson.Length);
                //json中为了与其它信息分割，拼了一个分号在json末尾，现在获取最后一个大括号，再后面的分号去掉
                var bracketIndex = jsonValue.LastIndexOf("}") + 1;
                // The text is cut only when something follows the last brace. For example,
                // '{"a":1};' has length 8 with the brace at index 6, so it is cut to its first 7
                // characters.
                if (bracketIndex < jsonValue.Length)
                {
                    jsonValue = StringUtils.SubStr(jsonValue, 0, bracketIndex);
                }

                //显示单据
                ShowWfSendMailTest(jsonValue);
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbResendEmail"))
            {
                ReSendEmail();
            }
        }

        /// <summary>
        /// 发送邮件测试显示界面
        /// </summary>
        private void ShowWfSendMailTest(string json)
        {
            DynamicFormShowParameter param = new DynamicFormShowParameter
            {
                FormId = "WF_SendMailTest"
            };
            // Opens in a new main tab and passes the JSON under the custom parameter
            // SendMailInfoJson.
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            param.CustomParams.Add("SendMailInfoJson", json);
            View.ShowForm(param);
        }

        //补发邮件
        private void ReSendEmail()
        {
            // A null result means validation has already shown a warning, so nothing more is done.
            var verRes = VerifyAndReturnParam();
            if (verRes == null)
            {
                return;
            }
            var paramMsg = verRes.Item1;
            var paramEmails = verRes.Item2;
            var isConfirmReSend = ResManager.LoadKDString("是否确定补发？", "00215573030044763", SubSystemType.BOS, new object[0]);
            // Sending happens only inside this callback after OK. Cancel leaves the record
            // untouched.
            View.ShowMessage(isConfirmReSend, MessageBoxOptions.OKCancel, result =>
            {
                if (result == MessageBoxResult.OK)
                {
                    try
                    {
                        var message = paramMsg;
                        //发送人信息
                        var sender = SendMailServiceHelper.GetUserContacts(this.Context, new List<long> { message.SenderId })[0];
                        //发送人的邮件设置信息
                        var emailInfo = SendMailServiceHelper.GetEmailMessageInfoByWfVirtual(Context, message.SenderId);
                        // Missing SMTP settings end the callback at this return, before any flag
                        // is set or the record is saved.
                        if (emailInfo == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(emailInfo.SmtpHost))
                        {
                            //发送人未配置邮件服务器信息
                            var msg = ResManager.LoadKDString("发送人未配置邮件服务器信息", "002529000005649", SubSystemType.BOS, new object[0]);
                            this.View.ShowWarnningMessage(msg);
                            return;
                        }
                        emailInfo.To = paramEmails;
                        emailInfo.Subject = GetFlowMsgTitlePre(Context, message.Title, sender.UserName);
                        emailInfo.Body = message.Content;

                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(message.FFilePath))
                        {
                            // Attachment paths are split on ';' and empty entries are dropped.
                            emailInfo.Attachments = message.FFilePath.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
                        }

                        //发送邮件
                        MailUtils.Sendmail(emailInfo);

                        View.ShowMessage(ResManager.LoadKDString("补发邮件成功！", "00215573030044765", SubSystemType.BOS));

                        //补发成功之后，设置FResendEmail
                        View.GetBarItem("", "tbResendEmail").Visible = false;
                        // A flag of 2 makes AfterBindData hide the resend button. The catch below
                        // sets 3 instead, which keeps resend available.
                        Model.SetValue("FEmailResend", 2.ToString());
                    }
                    catch (Exception ex1)
                    {
                        var msg = string.Format(ResManager.LoadKDString("补发邮件失败，具体原因：{0}", "00215573030044766", SubSystemType.BOS), ex1.Message);
                        View.ShowErrMessage(msg);
                        Model.SetValue("FEmailResend", 3.ToString());
                    }
                    // Runs after either outcome of the send, so the flag is stored whether the
                    // mail went out or threw.
                    BusinessDataServiceHelper.Save(this.Context, Model.DataObject);
                    this.View.Refresh();
                }
            });
        }

        /// <summary>
        /// 验证必要信息，从描述中解析邮件消息
        /// </summary>
        /// <returns>left:发送消息，right:收件人</returns>
        private Tuple<Message, List<string>> VerifyAndReturnParam()
        {
            //优先用描述里的信息，补发邮件
            var desc = ObjectUtils.Object2String(this.Model.GetValue("FResendEmailInfo"));
            // FResendEmailInfo takes priority, and FDescription is used only when it is blank.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(desc))
            {
                desc = ObjectUtils.Object2String(this.Model.GetValue("FDescription"));
            }

            // All six keys are always written, as empty text when their segment is missing, so the
            // lookups below never miss.
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

            #region 获取senderId
            string sendId = string.Empty;
            // Each field is the text between its own label and the next label, in this order:
            // senderId=, receiverIds=, emails=, toList=, Subject=, Body=, Attachments=. Both
            // labels must exist with the end after the start. For example,
            // "senderId=100;receiverIds=" yields "senderId=100;", then the label and the trailing
            // ';' are stripped, leaving "100".
            var ind = desc.IndexOf("senderId=");
            var senderIdEnd = desc.IndexOf("receiverIds=");
            if (ind > -1 && senderIdEnd > -1 && senderIdEnd > ind)
            {
                sendId = StringUtils.SubStr(desc, ind, senderIdEnd - ind);
                sendId = sendId.Replace("senderId=", "").TrimEnd().TrimEnd(';');
            }
            keyValuePairs["senderId"] = sendId;
            #endregion

            #region 获取receiverIds
            string receiverIds = string.Empty;
            var receiverIdsStart = desc.IndexOf("receiverIds=");
            var receiverIdsEnd = desc.IndexOf("emails=");
            if (receiverIdsStart > -1 && receiverIdsEnd > -1 && receiverIdsEnd > receiverIdsStart)
            {
                receiverIds = StringUtils.SubStr(desc, receiverIdsStart, receiverIdsEnd - receiverIdsStart);
                receiverIds = receiverIds.Replace("receiverIds=", "").TrimEnd().TrimEnd(';');
            }
            keyValuePairs["receiverIds"] = receiverIds;
            #endregion

            #region 获取emails
            string emails = string.Empty;
            var emailsStart = desc.IndexOf("emails=");
            // The emails segment ends at toList=, a label whose own content is never read.
            var emailsEnd = desc.IndexOf("toList=");
            if (emailsStart > -1 && emailsEnd > -1 && emailsEnd > emailsStart)
            {
                emails = StringUtils.SubStr(desc, emailsStart, emailsEnd - emailsStart);
                emails = emails.Replace("emails=", "").TrimEnd().TrimEnd(';');
            }
            keyValuePairs["emails"] = emails;
            #endregion

            #region 获取Subject
            string Subject = string.Empty;
            var subjectStart = desc.IndexOf("Subject=");
            var subjectEnd = desc.IndexOf("Body=");
            // The subject is whatever lies between Subject= and Body=, so a subject that contains
            // "Body=" is cut short.
            if (subjectStart > -1 && subjectEnd > -1 && subjectEnd > subjectStart)
            {
                Subject = StringUtils.SubStr(desc, subjectStart, subjectEnd - subjectStart);
                Subject = Subject.Replace("Subject=", "").TrimEnd().TrimEnd(';');
            }
            keyValuePairs["Subject"] = Subject;
            #endregion

            #region 获取Body
            string Body = string.Empty;
            var bodyStart = desc.IndexOf("Body=");
            var bodyEnd = desc.IndexOf("Attachments=");
            if (bodyStart > -1 && bodyEnd > -1 && bodyEnd > bodyStart)
            {
                Body = StringUtils.SubStr(desc, bodyStart, bodyEnd - bodyStart);
                Body = Body.Replace("Body=", "").TrimEnd().TrimEnd(';');
            }
            keyValuePairs["Body"] = Body;
            #endregion

            #region 获取Attachments
            string Attachments = string.Empty;
            var attachmentsStart = desc.IndexOf("Attachments=");
            if (attachmentsStart > -1)
            {
                // Attachments run only as far as the first ';' after the label and are not
                // trimmed. If no ';' follows, the value stays empty.
                var attachmentsEnd = desc.IndexOf(";", attachmentsStart);
                if (attachmentsEnd > attachmentsStart)
                {
                    Attachments = StringUtils.SubStr(desc, attachmentsStart, attachmentsEnd - attachmentsStart);
                    Attachments = Attachments.Replace("Attachments=", "");
                }
            }
            keyValuePairs["Attachments"] = Attachments;
            #endregion

            //先重新组织发送邮件要参数
            long senderId = ObjectUtils.Object2Int64(keyValuePairs["senderId"]);
            if (senderId == 0)
                senderId = this.Context.UserId;

            List<string> emailLst = new List<string>();
            var receiverIdStr = keyValuePairs["receiverIds"];
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(receiverIdStr))
            {
                List<long> lstReceIds = new List<long>();
                // Receiver ids are comma-separated, and each is converted to Int64.
                receiverIdStr.Split(',').ToList().ForEach(x =>
                {
                    lstReceIds.Add(ObjectUtils.Object2Int64(x));
                });
                //收件人信息
                var receiverLst = SendMailServiceHelper.GetUserContacts(this.Context, lstReceIds);
                //收件人的邮件地址，-由于需要解决细粒度权限的权限问题，所以看不到收件人工号。若有该属性则直接发送邮件，若无则使用界面输入的邮件地址;
                emailLst = receiverLst.Where(m => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(m.Email)).Select(m => m.Email).ToList();
            }

            var emailStr = keyValuePairs["emails"];
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(emailStr))
            {
                // Addresses from the emails segment are appended after the contacts' addresses,
                // without trimming or removing duplicates.
                var otherEmailLst = emailStr.Split(',').ToList();
                emailLst.AddRange(otherEmailLst);
            }

            //邮件接收人为空
            if (emailLst.Count == 0)
            {
                var msg = ResManager.LoadKDString("根据日志描述解析出的邮件接收人为空，无法补发。",
                    "00215573030048885", SubSystemType.BOS, new object[0]);
                this.View.ShowWarnningMessage(msg);
                return null;
            }

            var subject = keyValuePairs["Subject"];
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(subject))
            {
                var msg = ResManager.LoadKDString("根据日志描述解析出的邮件主题为空，无法补发。",
                    "00215573030048886", SubSystemType.BOS, new object[0]);
                this.View.ShowWarnningMessage(msg);
                return null;
            }

            var body = keyValuePairs["Body"];
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(body))
            {
                var msg = ResManager.LoadKDString("根据日志描述解析出的邮件内容为空，无法补发。",
                    "00215573030048887", SubSystemType.BOS, new object[0]);
                this.View.ShowWarnningMessage(msg);
                return null;
            }

            var attachments = keyValuePairs["Attachments"];

            //发送消息
            Message message = (Message)new DynamicObject(Message.MessageDynamicObjectType);
            message.SenderId = senderId;
            message.Title = subject;
            message.Content = body;
            message.FFilePath = attachments;
            return Tuple.Create(message, emailLst);
        }
        private string GetFlowMsgTitlePre(Context ctx, string title, string sender)
        {
            // Reads the workflow system parameters. A missing object or property counts as false
            // for both flags.
            DynamicObject workflowSystemParameter = SystemParameterServiceHelper.Load(ctx, 0, 0, "WF_SystemParameter", 0, true);
            bool flowMsgTitlePre = workflowSystemParameter != null && workflowSystemParameter.DynamicObjectType.Properties.ContainsKey("FFlowMsgTitlePre") ? ObjectUtils.Object2Bool(workflowSystemParameter["FFlowMsgTitlePre"]) : false;
            bool isShowSender = workflowSystemParameter != null && workflowSystemParameter.DynamicObjectType.Properties.ContainsKey("FSenderTitlePre") ? ObjectUtils.Object2Bool(workflowSystemParameter["FSenderTitlePre"]) : false;
            // When FFlowMsgTitlePre is false, the localized workflow-message tag is prepended.
            // When FSenderTitlePre is false, a localized sender suffix is appended below. With
            // both flags false, title T from user U becomes the tag, then T, then the suffix
            // naming U.
            string prefix = (!flowMsgTitlePre) ? (ResManager.LoadKDString("[工作流消息]", "002529030024450", SubSystemType.BOS, new object[0]) + title) : title;
            if (!isShowSender)
            {
                return prefix + string.Format(ResManager.LoadKDString("(发送人：{0})", "002529030027109", SubSystemType.BOS, new object[0]), sender);
            }
            return prefix;
        }
    }
}
