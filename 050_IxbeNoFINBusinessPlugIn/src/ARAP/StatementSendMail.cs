/*
 * Emails account statements to contact units chosen in a dialog. Send opens that dialog as a modal
 * form, passing it the settlement org, the end date, the contact-unit type and the contact rows.
 * When the dialog returns selected rows, DoSendEmail first builds per-currency receivable,
 * received and outstanding totals for every selected contact through the overridable
 * GetSourceDataByContact. It then exports one PDF per contact by switching the view's FCombo
 * value, and sends each contact an HTML summary with its PDF attached. PrintTemplateId starts
 * empty, so GetDefaultPrintTemplateId or the caller must set it before Send for the export to get
 * a template id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.JSON;
using System.IO;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Log;

namespace IxbeNo.FIN.Business.PlugIn.ARAP
{
    /// <summary>
    /// 发送邮件帮助类
    /// </summary>
    public class StatementSendMail
    {
        /// <summary>
        /// 界面
        /// </summary>
        protected IDynamicFormView View
        {
            get;
            set;
        }
        /// <summary>
        /// Filter of the hosting view; Send reads only its CONTACTUNITTYPE custom filter entry.
        /// </summary>
        protected FilterParameter FilterPara { get; set; }
        /// <summary>
        /// Read once from FDate_H in the constructor, so a date changed on the form afterwards does
        /// not reach the dialog, the subject or the mail body.
        /// </summary>
        protected string EndDate { get; set; }

        /// <summary>
        /// Contact rows handed unchanged to the dialog under the "contactInfo" key.
        /// </summary>
        protected DynamicObjectCollection ContactInfo { get; set; }

        /// <summary>
        /// 源单表数据名称
        /// </summary>
        protected string DataTableName { get; set; }
        /// <summary>
        /// 对账单标题
        /// </summary>
        protected string headCaption { get; set; }
        /// <summary>
        /// 明细
        /// </summary>
        protected string detailCaption { get; set; }
        /// <summary>
        /// 附件
        /// </summary>
        protected string attaCaption { get; set; }
        /// <summary>
        /// 应收金额
        /// </summary>
        protected string bodyText1 { get; set; }
        /// <summary>
        /// 已收金额
        /// </summary>
        protected string bodyText2 { get; set; }
        /// <summary>
        /// 尚未收款金额
        /// </summary>
        protected string bodyText3 { get; set; }
        /// <summary>
        /// 标记单据类型,应付或应收对账单
        /// </summary>
        protected string SendFormID { get; set; }


        /// <summary>
        /// 打印模板ID
        /// </summary>
        public string PrintTemplateId { get; set; }



        /// <summary>
        /// 构造发送邮件函数
        /// </summary>
        /// <param name="view1">View祖先类，不是界面特有的属性或方法不封装</param>
        public StatementSendMail(IDynamicFormView view1, string dataTable, FilterParameter filterPara, DynamicObjectCollection contactData)
        {
            //封装界面对象
            View = view1;
            FilterPara = filterPara;
            ContactInfo = contactData;
            //设置源单表名
            DataTableName = dataTable;
            //设置打印模板ID
            PrintTemplateId = string.Empty;
            //设置截至日期
            EndDate = View.Model.GetValue<string>("FDate_H");//动态表单对象

            //明细
            detailCaption = ResManager.LoadKDString("明细", "003192000009337", SubSystemType.FIN);
            //附件
            attaCaption = ResManager.LoadKDString("附件", "0032904030036968", SubSystemType.FIN);
            //客户对账单
            headCaption = ResManager.LoadKDString("客户对账单", "0032904030036969", SubSystemType.FIN);
            //应收金额
            bodyText1 = ResManager.LoadKDString("应收金额", "0032904030036970", SubSystemType.FIN);
            //已收款金额
            bodyText2 = ResManager.LoadKDString("已收款金额", "0032904030036971", SubSystemType.FIN);
            //尚未收款金额
            bodyText3 = ResManager.LoadKDString("尚未收款金额", "0032904030036972", SubSystemType.FIN);
            // The dialog form id and headCaption are fixed here, whichever statement form hosts
            // the view; subclasses can overwrite these protected properties.
            SendFormID = "AR_STATEMENSTMAIL";
        }



        /// <summary>
        /// 发送邮件
        /// </summary>
        public void Send()
        {
            //打开发对账单邮件对话框页面
            DynamicFormShowParameter showParam1 = new DynamicFormShowParameter();
            // The dialog receives its initial values through CustomComplexParams; the keys must
            // match what that form reads.
            showParam1.FormId = SendFormID;
            showParam1.CustomComplexParams.Add("FHeadSettleOrg", View.Model.GetValue<string>("FSettleOrg_H"));
            showParam1.CustomComplexParams.Add("FEndDate", EndDate);
            showParam1.CustomComplexParams.Add("FHeadContactUnitType", Convert.ToString(FilterPara.CustomFilter["CONTACTUNITTYPE"]));
            showParam1.CustomComplexParams.Add("contactInfo", ContactInfo);
            showParam1.OpenStyle.ShowType = ShowType.Modal;
            // The callback runs when the modal form closes; closing it without return data sends
            // nothing.
            View.ShowForm(showParam1, (result) =>
            {
                if (result.ReturnData != null)
                {
                    DoSendEmail(result.ReturnData as Dictionary<string, object>);
                }
            });
        }

        /// <summary>
        /// 发送邮件动作
        /// </summary>
        private void DoSendEmail(Dictionary<string, object> sendMailInfo)
        {
            // Rows the user ticked in the dialog; each must carry CONTACTUNITID, CONTACTUNITNAME
            // and Mail.
            List<DynamicObject> sendMail = sendMailInfo["selectedRows"] as List<DynamicObject>; //邮箱收件人信息
            List<string> attachments = new List<string>();
            List<string> address = new List<string>();
            OperateResultCollection OperateResults = new OperateResultCollection();

            //构建分币别的应收、已收、未收金额.
            Dictionary<long, Dictionary<string, AmountForEmail>> dicAmounts = this.BuildCurAmounts(sendMail);
            //生成Pdf对账单
            Dictionary<long, string> dicPdfFiles = new Dictionary<long, string>();
            dicPdfFiles = this.BuildPdfs(sendMail);

            foreach (DynamicObject contact in sendMail)
            {

                long contactId = Convert.ToInt64(contact["CONTACTUNITID"]);
                // A contact with no exported PDF gets no mail and no entry in the result list.
                if (dicPdfFiles.Keys.Contains(contactId) == false)
                {
                    continue;
                }

                //Pdf格式对账单也放到附件中
                attachments.Add(dicPdfFiles[contactId]);
                address.Add(Convert.ToString(contact["Mail"]));
                Dictionary<string, AmountForEmail> curAmounts;
                // A contact whose source table had no rows has no totals entry; the empty
                // dictionary then yields a body with only the header and the closing line.
                dicAmounts.TryGetValue(contactId, out curAmounts);
                string fContent = AppendMailContent(curAmounts ?? new Dictionary<string, AmountForEmail>());
                // Subject is the statement caption, then the contact name and the end date in
                // brackets, e.g. a caption, "X" and "2020-01-31" give "caption(X)(2020-01-31)".
                OperateResult result = FINCommonFunc.SendMail2(View.Context, string.Format("{0}({1})({2})", this.headCaption, contact["CONTACTUNITNAME"], EndDate), fContent, attachments, address);

                if (result.SuccessStatus)
                {
                    // Only a successful send is written to the operation log; failures still reach
                    // the result list below.
                    WriteOpLog(Convert.ToString(contact["CONTACTUNITNAME"]), string.Join(";", address.ToArray()));
                }
                // Naming each result after its contact lets the batch tips list show which contact
                // each status belongs to.
                result.Name = Convert.ToString(contact["CONTACTUNITNAME"]);
                OperateResults.Add(result);
                attachments.Clear();
                address.Clear();
            }
            View.ShowOperateResult(OperateResults, "BOS_BatchTips");
        }

        /// <summary>
        /// 写操作日志
        /// </summary>
        private void WriteOpLog(string contactName, string emails)
        {
            // Picks the log text and subsystem from the hosting form: AR_STATEMENT, compared in
            // upper case, logs as a customer statement under AR, and any other form logs as a
            // supplier statement under AP.
            string logSubSystemId, tmplate;
            string OperateName = ResManager.LoadKDString("发送邮件", "003227000038276", SubSystemType.FIN);
            if (View.BusinessInfo.GetForm().Id.ToUpperInvariant() == "AR_STATEMENT")
            {
                tmplate = ResManager.LoadKDString("客户对账单发送邮件完成,往来单位:[{0}],邮件地址:[{1}]", "0032904030037591", SubSystemType.FIN);
                logSubSystemId = Enum.GetName(typeof(LogSubSystem), LogSubSystem.AR);
            }
            else
            {
                tmplate = ResManager.LoadKDString("供应商对账单发送邮件完成,往来单位:[{0}],邮件地址:[{1}]", "0032904030037592", SubSystemType.FIN);
                logSubSystemId = Enum.GetName(typeof(LogSubSystem), LogSubSystem.AP);
            }
            // The message lists the contact name and the ";"-joined addresses of that mail.
            ARAPCommonFunction.WriteLog(View.Context, logSubSystemId, View.BusinessInfo.GetForm().Id, OperateName, string.Format(tmplate, contactName, emails));
        }

        /// <summary>
        /// 生成Pdf格式的对账单
        /// </summary>
        private Dictionary<long, string> BuildPdfs(List<DynamicObject> contactInfo)
        {
            // Maps each contact unit id to the path of its exported PDF; a repeated id keeps the
            // last path written.
            Dictionary<long, string> dicPdfFiles = new Dictionary<long, string>();
            PrintExportInfo exportInfo = new PrintExportInfo();
            List<string> billIds = new List<string>() { "dynamicformpreview" };

            IDynamicFormViewService formView = View as IDynamicFormViewService;
            // The current FCombo value is saved so that the view can be put back after the loop
            // switches it to each contact in turn.
            object preContactId = View.Model.GetValue("FCombo");
            foreach (DynamicObject contact in contactInfo)
            {
                // The file name joins the contact name with the server time to hundredths of a
                // second, e.g. "X_2020013114302512.pdf", inside the temp file folder.
                string fileName = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, string.Format("{0}_{1}.pdf", contact["CONTACTUNITNAME"], CommonServiceHelper.GetSystemTime(View.Context).ToString("yyyyMMddHHmmssff")));
                if (File.Exists(fileName))
                {
                    // Any older file at the same path is removed before export.
                    File.Delete(fileName);
                }
                // Setting FCombo to the contact's id before exporting is what makes each PDF show
                // that contact's data, since the export prints the current view by PageId.
                View.Model.SetValue("FCombo", contact["CONTACTUNITID"]);
                exportInfo = new PrintExportInfo();
                exportInfo.PageId = View.PageId;
                exportInfo.FormId = View.BusinessInfo.GetForm().Id;
                exportInfo.BillIds = billIds;

                //如果注册的打印方案与默认方案都没取到值,会进的打印模板管理页面去设置;
                exportInfo.TemplateIds = new List<string>() { this.PrintTemplateId };
                exportInfo.FileType = ExportFileType.PDF;
                exportInfo.ExportType = ExportType.File;
                exportInfo.FilePath = fileName;
                formView.ExportNotePrint(exportInfo);

                // Stored as Int64 so the key matches the lookup in DoSendEmail, which converts
                // CONTACTUNITID the same way.
                dicPdfFiles[Convert.ToInt64(contact["CONTACTUNITID"])] = fileName;
            }
            // Restores the contact shown before the loop; an exception in an export skips this
            // step.
            View.Model.SetValue("FCombo", preContactId);

            return dicPdfFiles;
        }

        /// <summary>
        /// 获取默认打印方案
        /// </summary>
        public void GetDefaultPrintTemplateId()
        {
            #region 获取默认打印方案

            // Looks up the saved print settings for this form and stores the chosen template id in
            // PrintTemplateId, leaving it empty when nothing usable is found.
            JSONArray arraySet = null;
            string strTemplateId = string.Empty;
            string themeSet = "NotePrintSetup";
            string formId = View.BusinessInfo.GetForm().Id;
            string strMark = " ";
            // The settings key is the string "NotePrintSetup" followed by the hash code of the
            // upper-cased form id.
            string appKey = themeSet + formId.ToUpperInvariant().GetHashCode().ToString();
            // The current user's setting is tried first, and the user id -1 is used when that is
            // blank.
            string strJsonValue = Kingdee.BOS.App.ServiceHelper.GetService<IUserParameterService>().Load(View.Context, appKey, View.Context.UserId);
            if (string.IsNullOrWhiteSpace(strJsonValue))
            {
                strJsonValue = Kingdee.BOS.App.ServiceHelper.GetService<IUserParameterService>().Load(View.Context, appKey, -1);
            }

            //note:旧数据可能定义StartNotePrintSetup404014，在完成DB升级后，应该能保证输出大小写一致的formid
            //small range
            if (string.IsNullOrWhiteSpace(strJsonValue))
            {
                // Last fallback uses the hash of the form id as stored, without upper-casing.
                strJsonValue = Kingdee.BOS.App.ServiceHelper.GetService<IUserParameterService>().Load(View.Context, themeSet + formId.GetHashCode().ToString(), View.Context.UserId);
            }
            strJsonValue = strJsonValue.FixedOrcalXMLString();

            // Blank text and an empty "<Root />" document are not parsed, so arraySet stays null
            // and the id stays empty.
            if (!string.IsNullOrWhiteSpace(strJsonValue) && strJsonValue != "<Root />")//空，不需要反序列号/
            {
                arraySet = new JSONArray(strJsonValue);
            }
            if (arraySet != null)
            {
                object key, value;
                // Each entry is a key/value pair; a matching non-blank key ends the scan, while
                // entries with a blank key only record a candidate.
                foreach (Dictionary<string, object> item in arraySet)
                {
                    if (item.TryGetValue("key", out key) && item.TryGetValue("value", out value))
                    {
                        //大范围：存按界面的，需要增加按列表的
                        if (!key.IsNullOrEmptyOrWhiteSpace())//控制点存在
                        {
                            // With strMark set to a single space, a non-blank key matches through
                            // the "reportNote" branch when strMark itself counts as blank.
                            if (key.Equals(strMark) || ((strMark.IsNullOrEmptyOrWhiteSpace()) && key.Equals("reportNote")))
                            {
                                // A value that is blank or "empty" is passed over, and continue
                                // also skips the blank-key check below for that entry.
                                if (!value.IsNullOrEmptyOrWhiteSpace() && !value.Equals("empty"))
                                {
                                    strTemplateId = value.Object2String();
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }
                        //小范围
                        if ((key.IsNullOrEmptyOrWhiteSpace()) && (!value.IsNullOrEmptyOrWhiteSpace()) && !value.Equals("empty"))
                        {
                            // A later blank-key entry overwrites an earlier one, so the last such
                            // value wins unless a matching key breaks out first.
                            strTemplateId = value.Object2String();
                        }
                    }
                }
            }
            this.PrintTemplateId = strTemplateId;
            #endregion
        }

        /// <summary>
        /// 构建各往来单位按币别汇总金额
        /// </summary>
        private Dictionary<long, Dictionary<string, AmountForEmail>> BuildCurAmounts(List<DynamicObject> contactInfo)
        {
            // Keyed by contact unit id, then by currency name; Add throws if the same id is
            // selected twice.
            Dictionary<long, Dictionary<string, AmountForEmail>> dicAmount = new Dictionary<long, Dictionary<string, AmountForEmail>>();
            foreach (DynamicObject contact in contactInfo)
            {
                // The source rows are looked up by contact name, though the result is keyed by id.
                DataTable tblMsg = this.GetSourceDataByContact(Convert.ToString(contact["CONTACTUNITNAME"]));
                // Contacts with no rows get no entry at all rather than an empty dictionary.
                if (tblMsg != null && tblMsg.Rows.Count > 0)
                {
                    Dictionary<string, AmountForEmail> amounts = this.BuildSumAmount(tblMsg);
                    dicAmount.Add(Convert.ToInt64(contact["CONTACTUNITID"]), amounts);
                }
            }
            return dicAmount;
        }

        /// <summary>
        /// 获取某往来单位对应的源数据
        /// </summary>
        public virtual DataTable GetSourceDataByContact(string contactUnitName)
        {
            // Overridable so a derived class can fetch source rows some other way; the base
            // version queries the table named in DataTableName.
            return StatementServiceHelper.GetDataByContactUnit(this.View.Context, this.DataTableName, contactUnitName);
        }

        /// <summary>
        /// 按币别构建应收、已收、未收账款合计
        /// </summary>
        private Dictionary<string, AmountForEmail> BuildSumAmount(DataTable sourceData)
        {
            Dictionary<string, AmountForEmail> dicResult = new Dictionary<string, AmountForEmail>();
            // Groups the rows by FCurrencyName so each currency gets its own totals; a null name
            // becomes an empty-string key through Convert.ToString.
            Dictionary<string, List<DataRow>> dicCurSort = (from p in sourceData.AsEnumerable() select p).GroupBy(x => Convert.ToString(x["FCurrencyName"])).ToDictionary(x => x.Key, y => y.ToList());
            foreach (var item in dicCurSort)
            {
                AmountForEmail amounts = new AmountForEmail();
                // Convert.ToDecimal throws on DBNull, so these three columns must hold values in
                // every row.
                amounts.FAmountFor = item.Value.Sum(x => Convert.ToDecimal(x["FAmountFor"]));
                amounts.FHadAmountFor = item.Value.Sum(x => Convert.ToDecimal(x["FHadAmountFor"]));
                amounts.FBalanceAmtFor = item.Value.Sum(x => Convert.ToDecimal(x["FBalanceAmtFor"]));
                dicResult[item.Key] = amounts;
            }
            return dicResult;
        }

        /// <summary>
        /// 去小数点后面多余的"0"
        /// </summary>
        private string TrimEndZero(string value)
        {
            // Only strings with a "." are trimmed, so "1200" keeps its zeros while "1200.500"
            // becomes "1200.5" and "1200.000" becomes "1200".
            if (value.Contains("."))
            {
                string v = value.TrimEnd('0');
                value = v.TrimEnd('.');
            }
            return value;
        }

        /// <summary>
        /// 拼接邮件内容
        /// </summary>
        /// <param name="currencyAmount">按币别汇总的金额</param>
        private string AppendMailContent(Dictionary<string, AmountForEmail> currencyAmount)
        {
            // Builds the HTML body: a header block with the caption and end date, one three-row
            // table per currency, then a closing line pointing to the attachment.
            string headText1 = ResManager.LoadKDString("截至日期", "0032904030037433", SubSystemType.FIN);
            string bodyText4 = ResManager.LoadKDString("具体对账明细详情数据，请见邮件附件", "003227000022622", SubSystemType.FIN);

            string headStyle = @"<font style='color:#ea6005;' size=5><strong>{0}</strong></font>
                            <br>
                            <hr align='left' size = '2' color = '#ea6005'  style='width:600px'>
                            <table style='border:0; width:600px; cellspacing:1; cellpadding:5;'>
                            <tr>
                            <td style='width:200px; height:30px' align='center'><font size = '4'><strong>{1}</strong></font></td>
                            <td style='width:400px'>{2}</td>
                            </tr>
                            </table>
                            <hr style='width:600px' align='left'>";
            string bodyStyle = @"<table style='border:0; width:600px; cellspacing:1; cellpadding:5;'>
                            <tr>
                            <td style='width:200px; height:30px' align='center'><strong>{0}</strong></td>
                            <td style='width:200px; height:30px' align='left'><strong>{1}</strong></td>
                            <td style='width:200px; height:30px' align='left'>{2}</td>
                            </tr>
                            <tr>
                            <td style='width:200px; height:30px'></td>
                            <td style='width:200px; height:30px' align='left'><strong>{3}</strong></td>
                            <td style='width:200px; height:30px' align='left'>{4}</td>
                            </tr>
                            <tr>
                            <td style='width:200px; height:30px'></td>
                            <td style='width:200px; height:30px' align='left'><strong>{5}</strong></td>
                            <td style='width:200px; height:30px' align='left'>{6}</td>
                            </tr>
                            </table>
                            <hr style='width:600px' align='left'>";
            string tawery = @"<p>{0}</p>";
            StringBuilder context = new StringBuilder();
            // Header placeholders: {0} caption, {1} the end-date label, {2} the end date.
            context.AppendLine(string.Format(headStyle, headCaption, headText1, EndDate));
            foreach (var item in currencyAmount)
            {
                // Each amount is trimmed and then grouped, e.g. 1234567.500 gives "1234567.5" and
                // then "1,234,567.5".
                context.AppendLine(string.Format(bodyStyle,
                    item.Key,
                    bodyText1, FormatAmount(this.TrimEndZero(Convert.ToString(item.Value.FAmountFor))),
                    bodyText2, FormatAmount(this.TrimEndZero(Convert.ToString(item.Value.FHadAmountFor))),
                    bodyText3, FormatAmount(this.TrimEndZero(Convert.ToString(item.Value.FBalanceAmtFor)))));
            }
            // Closing paragraph telling the reader that the details are in the attachment.
            context.AppendLine(string.Format(tawery, bodyText4));

            return context.ToString();
        }

        /// <summary>
        /// 格式化采用千位分隔符
        /// </summary>
        private string FormatAmount(string amount)
        {
            // Adds group separators to the integer part only and keeps the fraction as it is.
            if (string.IsNullOrWhiteSpace(amount))
            {
                return amount;
            }
            string[] arr = amount.Split('.');
            Int64 leftVal = 0;
            // A zero integer part is left alone because "###,###" would turn 0 into an empty
            // string; "-1234.5" parses "-1234" and becomes "-1,234.5".
            if (Int64.TryParse(arr[0], out leftVal) && leftVal != 0)
            {
                // The separator follows the current culture's number format.
                arr[0] = leftVal.ToString("###,###");
            }
            return string.Join(".", arr);
        }

        /// <summary>
        /// 邮件发送金额
        /// </summary>
        public class AmountForEmail
        {
            /// <summary>
            /// 应收金额
            /// </summary>
            public decimal FAmountFor { get; set; }
            /// <summary>
            /// 已收金额
            /// </summary>
            public decimal FHadAmountFor { get; set; }
            /// <summary>
            /// 未收金额
            /// </summary>
            public decimal FBalanceAmtFor { get; set; }
        }
    }
}
