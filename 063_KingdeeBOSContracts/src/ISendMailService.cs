/*
 * Declares the remote contract for sending mail and for looking up what sending needs: sender
 * accounts, server settings, contacts and OAuth data. Sending can also attach printed or exported
 * copies of records. The Send overloads form two groups. One group takes an IDynamicFormView plus
 * record ids, and describes attachments with sendPdf/sendExcel flags. The other takes a Context
 * and prepared message objects. The naming helpers expose the attachment steps on their own, and
 * the GetEmailMessageInfo lookups return the same EmailMessageInfo type that the Context-based
 * Send consumes. Every operation declares ServiceFault as its fault contract, so WCF clients
 * receive failures as that typed fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Mail.OAuth;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 发送邮件接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface ISendMailService
    {
        /// <summary>
        /// senderUserId picks the sending user. address lists the recipients, and ids names the
        /// records whose output is attached when sendPdf or sendExcel is true.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo Send(IDynamicFormView view, long senderUserId, string title, string message,
                        string[] address, string[] ids, bool sendPdf, bool sendExcel);

        /// <summary>
        /// Differs from the overload above only by leaving out the sender user id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo Send(IDynamicFormView view, string title, string message,
                string[] address, string[] ids, bool sendPdf, bool sendExcel);

        /// <summary>
        /// Adds explicit SMTP settings ahead of the message arguments: host, port, STARTTLS switch,
        /// from address, login user and password. Several adjacent parameters are strings, so
        /// arguments given in the wrong order still compile.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo Send(IDynamicFormView view, long fromUserId, string smtpHost, int port, bool isSTARTTLS, string fromMail, string fromMailUser, string pwd,
                        string title, string message, string[] address, string[] ids, bool sendPdf, bool sendExcel);

        /// <summary>
        /// 保存附件
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo Send(IDynamicFormView view, long fromUserId, string smtpHost, int port, bool isSTARTTLS, string fromMail, string fromMailUser, string pwd,
                        string title, string message, string[] address, string[] ids, bool sendPdf, string pdfFilePath, bool sendExcel, string excelFilePath);

        /// <summary>
        /// Goes beyond the file-path overload above in two ways: it adds an isSSL flag separate
        /// from isSTARTTLS, and a cc array between address and ids. cc and ids are both string[],
        /// so swapping them compiles without error.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo Send(IDynamicFormView view, long fromUserId, string smtpHost, int port, bool isSSL, bool isSTARTTLS, string fromMail, string fromMailUser, string pwd,
                        string title, string message, string[] address, string[] cc, string[] ids, bool sendPdf, string pdfFilePath, bool sendExcel, string excelFilePath);

        /// <summary>
        /// 保存附件
        /// </summary>
        /// <param name="exportFileName">只针对单张单据导出附件的邮件附件名称参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo Send(IDynamicFormView view, long fromUserId, string smtpHost, int port, bool isSSL, bool isSTARTTLS, string fromMail, string fromMailUser, string pwd,
                        string title, string message, string[] address, string[] cc, string[] ids, bool sendPdf, string pdfFilePath, bool sendExcel, string excelFilePath, string exportFileName);


        /// <summary>
        /// Context-based form. Sender, recipients, subject and body travel inside an
        /// EmailMessageInfo, and a PrintExportForEmailInfo describes what to print or export,
        /// instead of a view and id array.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo Send(Context ctx, EmailMessageInfo emailInfo, PrintExportForEmailInfo attachInfo);

        /// <summary>
        /// Takes the same PrintExportForEmailInfo as the Send above but sends nothing. It returns a
        /// map from each string key to the ExportFileType of that attachment.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<Dictionary<string, ExportFileType>> GetAttachments(Context ctx,
            PrintExportForEmailInfo attachInfo);

        /// <summary>
        /// Plain-message form with no view, ids or attachment flags. Only sender user, subject,
        /// body and recipients are passed.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo Send(Context ctx, long senderUserId, string title, string message, string[] address);

        /// <summary>
        /// Returns two string arrays for the given records. The tuple items are positional (Item1,
        /// Item2), so callers must keep their order straight.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Tuple<string[], string[]> GetPrintBill(IDynamicFormView view, long userId, string[] ids);

        /// <summary>
        /// Same lookup as above without the user id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Tuple<string[], string[]> GetPrintBill(IDynamicFormView view, string[] ids);

        /// <summary>
        /// Takes template ids, an ExportFileType, an ExportType and an exportFileName, and returns
        /// an array of names. The Pdf and Excel variants below each return a single string instead.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string[] GetExportFileName(IDynamicFormView view, string[] ids, string[] templateIds, ExportFileType fileType,
            ExportType exportType, string exportFileName);

        /// <summary>
        /// Takes a single templateId but returns an array of template ids for the given user and
        /// records.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string[] GetExportFileNoteTemplateIds(IDynamicFormView view, long userId, string[] ids, string templateId);

        /// <summary>
        /// GetPdfExportFileName has four overloads that differ only in which of userId, noteTempId
        /// and exportFileName they take. Each returns one string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetPdfExportFileName(IDynamicFormView view, long userId, string[] ids);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetPdfExportFileName(IDynamicFormView view, long userId, string[] ids, string noteTempId,
                                    string exportFileName);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetPdfExportFileName(IDynamicFormView view, long userId, string[] ids, string noteTempId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetPdfExportFileName(IDynamicFormView view, string[] ids);

        /// <summary>
        /// Mirrors the four GetPdfExportFileName shapes for Excel output, with the same parameter
        /// lists.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetExcelExportFileName(IDynamicFormView view, long userId, string[] ids);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetExcelExportFileName(IDynamicFormView view, long userId, string[] ids, string noteTempId,
                                      string exportFileName);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetExcelExportFileName(IDynamicFormView view, long userId, string[] ids, string noteTempId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetExcelExportFileName(IDynamicFormView view, string[] ids);

        /// <summary>
        /// Takes a batch of user ids and returns the matching virtual sending accounts as
        /// DynamicObject rows rather than a typed class.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetUserSendMailVirtualAccount(Context ctx,List<long> userIds);

        /// <summary>
        /// Answers for one sender user with a bare bool, so it gives no detail beyond yes or no.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckMailServerSet(Context ctx, long senderUserId);

        /// <summary>
        /// Takes no sender argument, only recipients, subject and body.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SendMailFromVirtualAcount(Context ctx, List<string> toList, string subject, string body);

        /// <summary>
        /// MailWarnMessageInfo is written with its full namespace because no using directive covers
        /// the Warn namespace.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SendMailMessage(Context ctx, Kingdee.BOS.BusinessEntity.Warn.MailWarnMessageInfo mailMsgInfo);


        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        EmailMessageInfo GetEmailMessageInfoByUserId(Context ctx, long userId);

        /// <summary>
        /// userId defaults to 0. Defaults declared on an interface are applied at the call site, so
        /// callers going through this interface pass 0 when they leave it out.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        EmailMessageInfo GetEmailMessageInfoByWfVirtual(Context ctx,long userId=0);


        /// <summary>
        /// Same default of 0 for userId as the WfVirtual lookup above.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        EmailMessageInfo GetEmailMessageInfoByBosVirtual(Context ctx, long userId = 0);

        /// <summary>
        /// Returns contact entries for many user ids in one call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<UserContactInfo> GetUserContacts(Context ctx, List<Int64> userIds);

        /// <summary>
        /// ids is object[], so primary key values of any type can be passed for the form named by
        /// formId.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        BOSDynamicRow[] GetBOSDynamicRow(Context ctx, string formId, object[] ids);

        /// <summary>
        /// Looks up OAuth settings by the mail server name string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        EmailOAuth GetOAuthInfoByEmailServer(Context ctx, string emailServer);


    }
}
