/*
 * Prefills a test-mail form from an EmailMessageInfo passed in as JSON, then sends a test message
 * built from what is on the form when the user clicks the send button. OnInitialize parses the
 * custom parameter "SendMailInfoJson" into the _info field, and BeforeBindData, which runs later,
 * copies it into the form fields. The server field is filled by GetSmtpHost, which finds the
 * BOS_MAILSERVER record whose host matches and loads it as reference data. SendMail ignores _info
 * and reads every value back from the form and the chosen server record, so user edits take
 * effect.
 */
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Msg;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 流程日志发送邮件插件
    /// </summary>
    [Description("流程日志发送邮件插件"), HotUpdate]
    public class WfSendMailTest : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Set only in OnInitialize; it stays null when the parameter is blank or fails to parse,
        /// and BeforeBindData then leaves the form unfilled.
        /// </summary>
        EmailMessageInfo _info;
        public override void OnInitialize(InitializeEventArgs e)
        {
            try
            {
                base.OnInitialize(e);
                var json = ObjectUtils.Object2String(e.Paramter.GetCustomParameter("SendMailInfoJson"));
                if(!ObjectUtils.IsNullOrEmptyOrWhiteSpace(json))
                {
                    _info = KDObjectConverter.DeserializeObject<EmailMessageInfo>(json);
                }
            }
            catch (Exception ex)
            {
                // Parse errors are logged rather than thrown, so the form still opens, just
                // without prefilled values.
                LoggerWithContext.Error(Context, "WfSendMailTest", ex.Message, ex);
            }
        }

        public override void CreateNewData(BizDataEventArgs e)
        {
            base.CreateNewData(e);
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            if(_info != null)
            {
                this.Model.SetValue("FAccount", _info.FromName);
                this.Model.SetValue("FEmailAddress", _info.From);
                this.Model.SetValue("FMAILSERVER", GetSmtpHost(_info.SmtpHost));
                this.Model.SetValue("FUserName", _info.UserName);
                // Recipients are joined with ';', one of the separators that SendMail splits on,
                // so a prefilled list survives the round trip.
                this.Model.SetValue("FReceiver", string.Join(";", _info.To));
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbSendMail"))
            {
                SendMail();
            }
        }

        private DynamicObject GetSmtpHost(string host)
        {
            var mailServerMeta = FormMetaDataCache.GetCachedFormMetaData(Context, "BOS_MAILSERVER");
            QueryBuilderParemeter qbParam = new QueryBuilderParemeter();
            qbParam.FormId = "BOS_MAILSERVER";
            // Quotes in the host are doubled so the value stays a single string literal inside the
            // filter; a null host is turned into an empty string first.
            qbParam.FilterClauseWihtKey = $" FMailServer = '{(host ?? string.Empty).Replace("'", "''")}' ";

            DynamicObject[] data = BusinessDataServiceHelper.Load(Context, mailServerMeta.BusinessInfo.GetDynamicObjectType(), qbParam);
            if (ListUtils.IsEmpty(data))
            {
                return null;
            }

            // The server rows are loaded again through the FMAILSERVER field's reference type, so
            // the object set on the form has the shape that field expects.
            var f = View.BillBusinessInfo.GetField("FMAILSERVER") as BaseDataField;
            // The value at property index 0 of each loaded server row is passed as the key set;
            // when several servers share the host, only the first result is used.
            DynamicObject[] dynamics = this.Model.LoadReferenceDataBatch(f.RefFormDynamicObjectType, data.Select(m => m[0]).ToArray());

            if (!ListUtils.IsEmpty(dynamics))
            {
                return dynamics.FirstOrDefault();
            }

            return null;
        }

        private void SendMail()
        {
            var fromName = ObjectUtils.Object2String(View.Model.GetValue("FAccount"));
            var from = ObjectUtils.Object2String(this.Model.GetValue("FEmailAddress"));
            // The sender address is checked before anything else, so an invalid address stops the
            // send before the server record is even read.
            if (!RegexUtil.IsEmail(from))
            {
                View.ShowErrMessage(ResManager.LoadKDString("电子邮件地址不合法！", "002014030024531", SubSystemType.BOS));
                return;
            }
            var dataObject = (DynamicObject)View.Model.GetValue("FMailServer");

            if (dataObject == null)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请设置邮件服务器！", "002014000001341", SubSystemType.BOS));
                return;
            }
            string smtpHost = ObjectUtils.Object2String(dataObject["FMailServer"]);
            int smtpServerPort = ObjectUtils.Object2Int(dataObject["FSMTPPort"], 0);
            EmailSendType emailSendType = EmailSendType.Synchronization;
            // The send type and protocol are read only if the server record has those properties;
            // otherwise they stay at Synchronization and SMTP.
            if ((dataObject.DynamicObjectType != null) && dataObject.DynamicObjectType.Properties.ContainsKey("FEmailSendType"))
            {
                emailSendType = (EmailSendType)ObjectUtils.Object2Int(dataObject["FEmailSendType"], 0);
            }
            EmailProtocol emailProtocol = EmailProtocol.SMTP;
            if ((dataObject.DynamicObjectType != null) && dataObject.DynamicObjectType.Properties.ContainsKey("FMessageType"))
            {
                emailProtocol = (EmailProtocol)ObjectUtils.Object2Int(dataObject["FMessageType"], 0);
            }
            string smtpAccountName = ObjectUtils.Object2String(View.Model.GetValue("FUserName"));
            string smtpAccountPassword = ObjectUtils.Object2String(View.Model.GetValue("FPassword"));
            // Both the old and new SSL flags are read, and SSL is turned on if either one is set.
            bool isEnableSSL_OLD = ObjectUtils.Object2Bool(dataObject["FSSL"], false);
            bool isEnableSSL_NEW = ObjectUtils.Object2Bool(dataObject["FStdSSL"], false);
            string emailTo = string.Empty;
            // emailTo stays empty when the form has no FReceiver property, so the next check
            // reports a missing receiver instead of failing on an absent field.
            if ((View.Model.DataObject != null) && (View.Model.DataObject.DynamicObjectType != null) && View.Model.DataObject.DynamicObjectType.Properties.ContainsKey("FReceiver"))
            {
                emailTo = ObjectUtils.Object2String(View.Model.GetValue("FReceiver"));
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(emailTo))
            {
                View.ShowErrMessage(ResManager.LoadKDString("请设置接收邮箱地址！", "002014000013378", SubSystemType.BOS));
                return;
            }
            try
            {
                var email = new EmailMessageInfo
                {
                    SendType = emailSendType,
                    Protocol = emailProtocol,
                    SmtpHost = smtpHost,
                    SmtpPort = smtpServerPort,
                    EnableSSL = isEnableSSL_NEW || isEnableSSL_OLD,
                    From = from,
                    FromName = fromName,
                    UserName = smtpAccountName,
                    Password = smtpAccountPassword,
                    PwdDecode = true,
                    To = emailTo.Split(new string[] { ",", ";", "，", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList(),
                    Subject = ResManager.LoadKDString("邮件帐户设置测试邮件", "002014030024409", SubSystemType.BOS),
                    Body = ResManager.LoadKDString("邮件发送成功！", "002014030024408", SubSystemType.BOS),
                    Parameters = ObjectUtils.Object2String(dataObject["FParameters"])
                };
                // Success is reported only if Sendmail returns without throwing; any exception
                // from building or sending the message is logged and its message shown to the
                // user.
                MailUtils.Sendmail(email);
                View.ShowMessage(ResManager.LoadKDString("检测成功", "002426000004209", SubSystemType.BOS));
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(Context, "WfSendMailTest", ex.Message, ex);
                View.ShowErrMessage(ex.Message);
            }
        }
    }
}
