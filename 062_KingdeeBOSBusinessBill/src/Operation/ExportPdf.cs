/*
 * Exports the current mobile bill as a PDF and sends it to the client as a download.
 * ExecuteOperation needs an ExportPdfItem parameter and rejects mobile lists and other mobile
 * forms with a message. For a saved mobile bill, it reads the print templates the user is allowed
 * to use. When template choice is enabled and there is more than one template, SelectTemplate
 * opens a picker whose result feeds PrintBill. Otherwise PrintBill gets "-1", which lets the print
 * service choose templates. PrintBill exports files through the base class against a bill view
 * built by GetBillView, then turns the first file into a relative download URL.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 导出pdf操作
    /// </summary>
    public class ExportPdf : AbstractListPrintOperation
    {
        public ExportPdf() : base(PrintOperationType.Print, true, true)
        {
        }
        public override IFormOperation GetNewInstance()
        {
            return new ExportPdf();
        }
        protected override IOperationResult ExecuteOperation()
        {
            // Without an ExportPdfItem parameter nothing is shown and null is returned.
            ExportPdfItem operationParameter = base.FormOperation.Parmeter as ExportPdfItem;
            if (operationParameter == null)
            {
                return null;
            }
            //移动端
            if (this.View is IMobileListView)
            {
                View.ShowMessage(ResManager.LoadKDString("导出pdf操作暂不支持在移动单据列表中使用！",
                    "00215177030033659", SubSystemType.BOS), MessageBoxType.Advise);
            }
            else if (this.View is IMobileBillView)
            {
                string formId = ViewUtils.GetFormId(View as IMobileBillView);
                if (StringUtils.IsEmpty(formId))
                {//未知FormId
                    return null;
                }
                IMobileBillView mobiBillView = this.View as IMobileBillView;
                IBillModel billModel = mobiBillView.BillModel;
                // An unsaved bill has a null key, which becomes an empty string and is stopped
                // below.
                string billId = billModel.GetPKValue() == null ? string.Empty : (string)(billModel.GetPKValue()).ToString();
                if (StringUtils.IsEmpty(billId))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("当前单据需保存后，才能执行导出pdf的操作",
                        "00215177030033719", SubSystemType.BOS));
                    return null;
                }
                // The templates the current user has permission for on this form. An empty or null
                // result stops the export before any view is built.
                Dictionary<string, string> dictTemplate = PrintServiceHelper.GetPermissionTemplates(this.View.Context, formId, this.View.Context.UserId);
                if (dictTemplate == null || dictTemplate.Count == 0)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("没有找到可用打印模板，请先在客户端中配置打印模板！",
                        "00215177030033749", SubSystemType.BOS));
                    return null;
                }
                FormMetadata meta = FormMetaDataCache.GetCachedFormMetaData(this.View.Context, formId);
                // pkValue is null, so this view opens as a new bill. The saved bill's id travels
                // separately to PrintBill.
                IDynamicFormView activeView = GetBillView(this.View.Context, meta, null);
                //如果设置的开启模板选择，且模板不只一个，显示模板选择框
                if (operationParameter.IsEnablePrintTemplate && dictTemplate.Count > 1)
                {
                    SelectTemplate(activeView, dictTemplate, formId, billId);
                }
                else
                {//不显示模板选择框 采用默认模板
                    PrintBill(activeView, formId, billId, "-1");
                }
            }
            else if (this.View is IMobileView)
            {
                View.ShowMessage(ResManager.LoadKDString("导出pdf操作暂不支持在移动表单中使用！",
                    "00215177030033661", SubSystemType.BOS), MessageBoxType.Advise);
            }

            return null;
        }
        /// <summary>
        /// 单据视图: a server-side bill view of the form (no client) that the print export runs
        /// against, created as the platform's import bill view (resolved by name from
        /// Kingdee.BOS.Web) and initialised with the form's plug-ins; pkValue null opens it as a
        /// new bill, otherwise that bill is opened for viewing.
        /// </summary>
        private static IDynamicFormView GetBillView(Context ctx, FormMetadata meta, object pkValue)
        {
            Kingdee.BOS.Core.Metadata.FormElement.Form form = meta.BusinessInfo.GetForm();
            BillOpenParameter openParam = new BillOpenParameter(form.Id, meta.GetLayoutInfo().Id);
            openParam.Context = ctx;
            openParam.ServiceName = form.ForgaldeRoName;
            // Each call gets a new GUID page id, so every export builds its own separate view.
            openParam.PageId = Guid.NewGuid().ToString();
            openParam.FormMetaData = meta;
            openParam.Status = pkValue == null ? OperationStatus.ADDNEW : OperationStatus.VIEW;
            openParam.PkValue = pkValue;
            openParam.CreateFrom = CreateFrom.Default;
            openParam.SetCustomParameter(FormConst.PlugIns, form.CreateFormPlugIns());
            // With throwOnError set to true, a missing type or assembly throws here instead of
            // returning null.
            Type type = Type.GetType("Kingdee.BOS.Web.Import.ImportBillView,Kingdee.BOS.Web", true);
            IDynamicFormViewService view = (IDynamicFormViewService)Activator.CreateInstance(type);
            view.Initialize(openParam, form.GetForgaldeRoProvider(false));
            return view as IDynamicFormView;
        }

        /// <summary>
        /// 打印单据
        /// </summary>
        /// <param name="iBillView"></param>
        /// <param name="formId">formId</param>
        /// <param name="billId">单据Id</param>
        /// <param name="templateId">模板Id</param>
        private void PrintBill(IDynamicFormView iBillView, string formId, string billId, string templateId = "-1")
        {
            List<string> lstBillId = new List<string>();
            lstBillId.Add(billId);
            List<PrintOperationItem> lstPrintOperationItem = new List<PrintOperationItem>();
            // An explicit template id builds one print item for this bill. "-1" asks the print
            // service for a smart-print result and uses whatever items it returns.
            if (templateId != "-1")
            {
                lstPrintOperationItem.Add(new PrintOperationItem()
                {
                    BillIds = lstBillId,
                    TemplateId = templateId
                });
            }
            else
            {//通过套打方案决定使用哪个模板
                PrintRequest printArgs = new PrintRequest()
                {
                    FormId = formId,
                    BillIds = lstBillId,
                    PrintOperation = PrintOperation.PrintSmart
                };
                //获取套打方案
                PrintOperationResult printResult = PrintServiceHelper.GetPrintOperationResult(this.View.Context, printArgs);
                if (printResult == null || !printResult.Success)
                {
                    // A null result is reported as an unknown error, and a failed result shows the
                    // service's ErrMessage.
                    this.View.ShowErrMessage(string.Format("异常：{0}", printResult == null ? "未知" : printResult.ErrMessage));
                    return;
                }
                if (printResult.PrintItems == null || printResult.PrintItems.Count == 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("您选择的数据都没有设置套打模板,请设置后再导出.",
                        "002012030026869", SubSystemType.BOS));
                    return;
                }
                //赋值
                lstPrintOperationItem = printResult.PrintItems;
            }
            try
            {
                // Only the first exported file is downloaded, even if several print items produce
                // several files.
                List<string> lstFiles = GetExportFiles(iBillView, lstPrintOperationItem, ExportFileType.PDF, ExportType.Export);
                if (lstFiles != null && lstFiles.Count > 0)
                {
                    //绝对路径
                    string relativeUrl = lstFiles[0];
                    // The path is URL-decoded as UTF-8 and then prefixed with "../", so
                    // "temp/a.pdf" becomes "../temp/a.pdf". The extension is taken from that final
                    // URL.
                    relativeUrl = HttpUtility.UrlDecode(relativeUrl, Encoding.UTF8);
                    //移动端浏览器不支持文件下载开打等操作，所以后台控制打开下载文件操作
                    //浏览器无法使用 本地路径c://  e://   files
                    //转换为相对路径
                    string url = string.Format("../{0}", relativeUrl);
                    DownLoadFile(url, System.IO.Path.GetExtension(url));
                }
                else
                {
                    View.ShowMessage(ResManager.LoadKDString("未能成功导出，请稍后再试。",
                        "00215177030033662", SubSystemType.BOS), MessageBoxType.Advise);
                    return;
                }



            }
            catch (Exception ex)
            {
                View.ShowMessage(ResManager.LoadKDString("未能成功导出，请稍后再试。",
                    "00215177030033662", SubSystemType.BOS), MessageBoxType.Advise);
                Logger.Error("Kingdee.BOS.Business.Bill.Operation", "导出PDF文档异常！", ex);
            }

        }





        /// <summary>
        /// 选择模板
        /// </summary>
        /// <param name="iBillView"></param>
        /// <param name="dictTemplate"></param>
        /// <param name="formId"></param>
        /// <param name="billId"></param>
        private void SelectTemplate(IDynamicFormView iBillView, Dictionary<string, string> dictTemplate, string formId, string billId)
        {
            // The list starts with "-1", labelled as the default template setting, so picking it
            // takes the service-chosen path in PrintBill.
            List<KeyValuePair<string, string>> templateList = new List<KeyValuePair<string, string>>();
            string defaultText = ResManager.LoadKDString("默认套打模板设置",
                       "00215177030033748", SubSystemType.BOS);
            templateList.Add(new KeyValuePair<string, string>("-1", defaultText));
            foreach (KeyValuePair<string, string> tempTemplate in dictTemplate)
            {
                templateList.Add(new KeyValuePair<string, string>(tempTemplate.Key, tempTemplate.Value));
            }
            MobileShowParameter mobileParam = new MobileShowParameter();
            // The options reach the MOB_PrintTemplate picker as the complex custom parameter
            // "TemplateList", followed by every permitted template's key and value.
            mobileParam.CustomComplexParams.Add("TemplateList", templateList);
            string dlgPageId = Convert.ToString(Guid.NewGuid());
            mobileParam.FormId = "MOB_PrintTemplate";
            mobileParam.PageId = dlgPageId;
            mobileParam.ParentPageId = this.View.PageId;
            mobileParam.OpenStyle.ShowType = ShowType.MobileWindow;
            // endFunOption carries the MobileViewClose key with this dialog's page id, and
            // useCancelCallback is turned on for the layer.
            mobileParam.LayerOptions = new JSONObject();
            JSONObject endFunOption = new JSONObject();
            endFunOption.Put("key", "MobileViewClose");
            endFunOption.Put("value", dlgPageId);
            mobileParam.LayerOptions.Put("endFunOption", endFunOption);
            mobileParam.LayerOptions.Put("useCancelCallback", true);
            mobileParam.OffsetStyle = "b";
            // The dialog size is copied from the "_Bill" appearance of the picker's first layout.
            // With no layouts or no such appearance, Width and Height keep their defaults.
            FormMetadata meta = FormMetaDataCache.GetCachedFormMetaData(this.View.Context, mobileParam.FormId);
            var layouts1 = meta.GetLayoutInfos();
            if (layouts1 != null && layouts1.Count > 0)
            {
                var layout = layouts1.FirstOrDefault();
                var appPanel = layout.Appearances.FirstOrDefault(x => x.Key == "_Bill");
                if (appPanel != null)
                {
                    // The int casts drop any fractional part of the appearance size.
                    mobileParam.Width = (int)appPanel.Width;
                    mobileParam.Height = (int)appPanel.Height;
                }
            }
            View.ShowForm(mobileParam, x =>
            {
                // An empty or whitespace return, such as a cancel, prints nothing. Otherwise the
                // returned value, as a string, becomes the template id, and "-1" means
                // service-chosen.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.ReturnData))
                {
                    //单据视图窗口
                    PrintBill(iBillView, formId, billId, Convert.ToString(x.ReturnData));
                }
            });
        }

        /// <summary>
        /// Queues a "DownLoadFile" client action carrying the URL and extension. The client
        /// performs the download after this request returns, not here.
        /// </summary>
        private void DownLoadFile(string url, string extdoc = "")
        {
            JSONArray param = new JSONArray();
            param.Add(url);
            param.Add(extdoc);
            this.View.AddAction("DownLoadFile", param);
        }


    }
}
