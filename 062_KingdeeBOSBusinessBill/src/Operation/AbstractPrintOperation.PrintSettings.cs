/*
 * Reads print options from SettingInfo, a sequence of string-keyed dictionaries, and starts note
 * and report print jobs from them. Most flag, paper and margin accessors scan the dictionaries in
 * order and use the first one that holds their key. They return a default when SettingInfo is null
 * or no entry has the key, and two of them fall back to the view model's ParameterData instead.
 * The three Get*AdvantageSetting methods turn each enabled entry into an AdvantageSetting.
 * DoInteractiveAction and DoNormalAction build one PrintJob carrying the merge, batch page count
 * and single-bill flags read here, and pass it through CreateBeforeNoePrintEventArgs to
 * PreparePageNumber. DoInteractiveReportAction maps the chosen report templates to bill ids and
 * either prints directly or opens a list form.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 套打、标准标签打印操作基类
    /// </summary>
    public abstract partial class AbstractPrintOperation : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 是否开启高级套打
        /// </summary>
        public bool IsAdvancedSetting
        {
            // True as soon as any entry holds "enableadvantage" whose text, lowercased, is "true".
            // An entry with the key set to "false" does not end the scan, so a later enabled entry
            // still wins. Returns false when SettingInfo is null or empty.
            get
            {
                bool result = false;
                if (this.SettingInfo != null)
                {
                    foreach (Dictionary<string, object> item in this.SettingInfo)
                    {
                        if (item.ContainsKey("enableadvantage") && item["enableadvantage"].ToString().ToLower() == "true")
                        {
                            result = true;
                            break;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 是否开启标准标签高级套打
        /// </summary>
        public bool IsStandardAdvancedSetting
        {
            // Same scan as IsAdvancedSetting, but on the "standardEnableadvantage" key used for
            // standard label printing. Any entry set to "TRUE" or "True" counts, because the text
            // is lowercased before the comparison.
            get
            {
                bool result = false;
                if (this.SettingInfo != null)
                {
                    foreach (Dictionary<string, object> item in this.SettingInfo)
                    {
                        if (item.ContainsKey("standardEnableadvantage") && item["standardEnableadvantage"].ToString().ToLower() == "true")
                        {
                            result = true; break;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 是否便签打印
        /// </summary>
        protected bool IsNotePrint
        {
            // Starts as true, so a null SettingInfo or a missing "printtype" entry means note
            // printing. Unlike the flag accessors, this one finds the entry whose "key" value is
            // "printtype" and reads its "value". Entries are indexed and cast, so each one is
            // expected to hold a "key" entry.
            get
            {
                bool result = true;

                if (this.SettingInfo != null)
                {
                    string printType = null;
                    for (int i = 0; i < this.SettingInfo.Count; i++)
                    {
                        Dictionary<string, object> dictionary = this.SettingInfo[i] as Dictionary<string, object>;
                        if (dictionary["key"] != null && dictionary["key"].ToString() == "printtype")
                        {
                            printType = ObjectUtils.Object2String(dictionary["value"]);
                            break;
                        }
                    }

                    // Only an empty value or "0" keeps note printing. For example, "1" or "2"
                    // gives false here.
                    if (!ObjectUtils.IsNullOrEmpty(printType) && printType != "0")
                    {
                        result = false;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 是便签还是小条打印
        /// </summary>
        protected PrintType GetPrintType
        {
            // Uses the same "printtype" lookup as IsNotePrint, but maps its value to a PrintType
            // and defaults to Note.
            get
            {
                PrintType result = PrintType.Note;
                if (this.SettingInfo != null)
                {
                    string printType = null;
                    for (int i = 0; i < this.SettingInfo.Count; i++)
                    {
                        Dictionary<string, object> dictionary = this.SettingInfo[i] as Dictionary<string, object>;
                        if (dictionary["key"] != null && dictionary["key"].ToString() == "printtype")
                        {
                            printType = ObjectUtils.Object2String(dictionary["value"]);
                            break;
                        }
                    }

                    // "1" maps to Badge and "2" maps to Tag. Any other non-empty value, "0"
                    // included, maps to Note, and an empty or absent value also leaves Note.
                    if (!ObjectUtils.IsNullOrEmpty(printType))
                    {
                        if (printType == "1")
                        {
                            result = PrintType.Badge;
                        }
                        else if (printType == "2")
                        {
                            result = PrintType.Tag;
                        }
                        else
                        {
                            result = PrintType.Note;
                        }
                    }
                }
                return result;
            }
        }
        

        /// <summary>
        /// 是否开启Excel套打
        /// </summary>
        public bool IsExcelAdvancedSetting
        {
            // Same enable-flag scan as IsAdvancedSetting, on "excelEnableadvantage". It tells
            // whether Excel template entries exist for GetExcelAdvantageSetting to collect.
            get
            {
                bool result = false;
                if (this.SettingInfo != null)
                {
                    foreach (Dictionary<string, object> item in this.SettingInfo)
                    {
                        if (item.ContainsKey("excelEnableadvantage") && item["excelEnableadvantage"].ToString().ToLower() == "true")
                        {
                            result = true;
                            break;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 使用过滤条件后直接套打
        /// </summary>
        public bool IsExcelPrintFirstFilter
        {
            // The first entry whose "excelPrintFirstFilter" is non-null ends the scan, and entries
            // with a null value are skipped. Boolean.TryParse accepts "true" or "false" in any
            // case, so text such as "yes" leaves the result false.
            get
            {
                bool isPrintFirstFilter = false;
                if (this.SettingInfo != null)
                {
                    foreach (Dictionary<string, object> item in this.SettingInfo)
                    {
                        if (item.ContainsKey("excelPrintFirstFilter") && item["excelPrintFirstFilter"] != null)
                        {
                            Boolean.TryParse(item["excelPrintFirstFilter"].ToString(), out isPrintFirstFilter);
                            break;
                        }
                    }
                }
                return isPrintFirstFilter;
            }
        }

        /// <summary>
        /// 是否支持选择Excel模板
        /// </summary>
        public bool IsShowSelectionTemplate
        {
            // Same pattern as IsExcelPrintFirstFilter, on "excelShowSelectionTemp". It defaults to
            // false when the key is absent or its value cannot be parsed.
            get
            {
                bool isShowSelectionTemplate = false;
                if (this.SettingInfo != null)
                {
                    foreach (Dictionary<string, object> item in this.SettingInfo)
                    {
                        if (item.ContainsKey("excelShowSelectionTemp") && item["excelShowSelectionTemp"] != null)
                        {
                            Boolean.TryParse(item["excelShowSelectionTemp"].ToString(), out isShowSelectionTemplate);
                            break;
                        }
                    }
                }
                return isShowSelectionTemplate;
            }
        }

        /// <summary>
        /// 批量打印时每次打印页数
        /// </summary>
        public int BatchPrintPageCount
        {
            // The getter writes the parsed value into the _patchPrintPage field rather than a
            // local. A failed parse stores 0, for example for "abc" or "10.5". When no entry has
            // the key, the field keeps whatever it last held. DoInteractiveAction and
            // DoNormalAction copy this value onto each PrintJob.
            get
            {
                if (this.SettingInfo != null)
                {
                    foreach (Dictionary<string, object> item in this.SettingInfo)
                    {
                        if (item.ContainsKey("batchPrintPageCount"))
                        {
                            int.TryParse(item["batchPrintPageCount"].ToString(), out this._patchPrintPage);
                            break;
                        }
                    }
                }
                return this._patchPrintPage;
            }
        }

        /// <summary>
        /// 取是否选择套打模板
        /// </summary>
        /// <returns></returns>
        public bool SelectTemplateParm()
        {
            // isHave records whether SettingInfo had the key at all. Once the key is found, even
            // an unparseable value (read as false) stops the fallback to the form parameters.
            bool isShowSelectTemplate = false;
            bool isHave = false;
            if (this.SettingInfo != null)
            {
                foreach (Dictionary<string, object> item in this.SettingInfo)
                {
                    if (item.ContainsKey("showSelectTemplate"))
                    {
                        isHave = true; 
                        Boolean.TryParse(item["showSelectTemplate"].ToString(), out isShowSelectTemplate);
                        break;
                    }
                }
            }
            if (!isHave)
            {
                // Without a setting, the view model's ParameterData decides. List views read
                // "FListShowSelectTemplate" and other views read "FShowSelectTemplate". The
                // parameter must both exist on the object type and be non-null before
                // Convert.ToBoolean runs.
                var paraName = "FShowSelectTemplate";
                if (this.View is IListView)
                {
                    paraName = "FListShowSelectTemplate";
                }
                if (this.View.Model.ParameterData != null && this.View.Model.ParameterData.DynamicObjectType.Properties.ContainsKey(paraName)
                            && this.View.Model.ParameterData[paraName] != null)
                {
                    isShowSelectTemplate = Convert.ToBoolean(this.View.Model.ParameterData[paraName]);
                }
            }
            return isShowSelectTemplate;
        }

        /// <summary>
        /// 列表打印设置时列表序号
        /// </summary>
        /// <returns></returns>
        public bool ListSetPrintNumber()
        {
            // Same two-step lookup as SelectTemplateParm: first the "listSetPrintNumber" setting,
            // then the "FListSetPrintNumber" form parameter. This one does not check the parameter
            // value for null; Convert.ToBoolean turns a null object into false.
            bool isSet = false;
            bool isHave = false;
            if (this.SettingInfo != null)
            {
                foreach (Dictionary<string, object> item in this.SettingInfo)
                {
                    if (item.ContainsKey("listSetPrintNumber"))
                    {
                        isHave = true;
                        Boolean.TryParse(item["listSetPrintNumber"].ToString(), out isSet);
                        break;
                    }
                }
            }
            if (!isHave)
            {
                if (this.View.Model.ParameterData != null && this.View.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FListSetPrintNumber"))
                {
                    isSet = Convert.ToBoolean(this.View.Model.ParameterData["FListSetPrintNumber"]);
                }
            }
            return isSet;
        }

        /// <summary>
        /// 高级选项中的纸张规格
        /// </summary>
        public string PaperName()
        { 
            // Returns the "paperType" text of the first entry that has it, or string.Empty when
            // none does.
            string paperName=string.Empty;
            if (this.SettingInfo != null)
            {
                foreach (Dictionary<string, object> item in this.SettingInfo)
                {
                    if (item.ContainsKey("paperType"))
                    {
                        paperName = item["paperType"].ToString();
                        break;
                    }
                }
            }
            return paperName;
        }  
       
        /// <summary>
        /// 纸张高度
        /// </summary>
        /// <returns></returns>
        public int  PaperHeight()
        {
            // Convert.ToInt32 handles numbers and numeric strings, such as "297" giving 297, and a
            // null value gives 0. Text that is not a number throws rather than falling back to 0,
            // unlike the margin accessors.
            int  paperHeight = 0;
            if (this.SettingInfo != null)
            {
                foreach (Dictionary<string, object> item in this.SettingInfo)
                {
                    if (item.ContainsKey("paperHeight"))
                    {
                        paperHeight = Convert.ToInt32(item["paperHeight"]);
                        break;
                    }
                }
            }
            return paperHeight;
        }

        /// <summary>
        /// 纸张宽度
        /// </summary>
        /// <returns></returns>
        public int PaperWidth()
        {
            // Same conversion rules as PaperHeight, applied to "paperWidth". It returns 0 when no
            // entry has the key.
            int paperWidth = 0;
            if (this.SettingInfo != null)
            {
                foreach (Dictionary<string, object> item in this.SettingInfo)
                {
                    if (item.ContainsKey("paperWidth"))
                    {
                        paperWidth =Convert.ToInt32(item["paperWidth"]);
                        break;
                    }
                }
            }
            return paperWidth;
        }

        /// <summary>
        /// Returns the raw "paperOrientation" text of the first entry holding it, or string.Empty.
        /// </summary>
        public string PapaerOrientation()
        {
            string paperOrientation=string.Empty;
            if (this.SettingInfo != null)
            {
                foreach (Dictionary<string, object> item in this.SettingInfo)
                {
                    if (item.ContainsKey("paperOrientation"))
                    {
                        paperOrientation = item["paperOrientation"].ToString();
                        break;
                    }
                }
            }
            return paperOrientation;
        }

        /// <summary>
        /// int.TryParse turns "10" into 10, but any non-integer text such as "10.5" or "" into 0,
        /// which also covers the case where no entry has the key.
        /// </summary>
        public int MarginTop()
        {
            int marginTop = 0;
            if (this.SettingInfo != null)
            {

                foreach (Dictionary<string, object> item in this.SettingInfo)
                {
                    if (item.ContainsKey("marginTop"))
                    {
                        int.TryParse(item["marginTop"].ToString(), out marginTop);
                        break;
                    }
                }
            }
            return marginTop;
        }

        /// <summary>
        /// Same parsing as MarginTop, on "marginBottom".
        /// </summary>
        public int MarginBottom()
        {
            int marginBottom=0;
            if (this.SettingInfo != null)
            {

                foreach (Dictionary<string, object> item in this.SettingInfo)
                {
                    if (item.ContainsKey("marginBottom"))
                    {
                        int.TryParse(item["marginBottom"].ToString(), out marginBottom);
                        break;
                    }
                }
            }
            return marginBottom;
        }

        /// <summary>
        /// Same parsing as MarginTop, on "marginLeft".
        /// </summary>
        public int MarginLeft()
        {
            int marginLeft = 0;
            if (this.SettingInfo != null)
            {

                foreach (Dictionary<string, object> item in this.SettingInfo)
                {
                    if (item.ContainsKey("marginLeft"))
                    {
                        int.TryParse(item["marginLeft"].ToString(), out marginLeft);
                        break;
                    }
                }
            }
            return marginLeft;
        }

        /// <summary>
        /// Same parsing as MarginTop, on "marginRight".
        /// </summary>
        public int MarginRight()
        {
            int marginRight = 0;
            if (this.SettingInfo != null)
            {

                foreach (Dictionary<string, object> item in this.SettingInfo)
                {
                    if (item.ContainsKey("marginRight"))
                    {
                        int.TryParse(item["marginRight"].ToString(), out marginRight);
                        break;
                    }
                }
            }
            return marginRight;
        }

        /// <summary>
        /// 是否逐单打印。
        /// </summary>
        public bool IsSingleBillPrint
        {
            // Read when a job is built and copied to PrintJob.IsSingleBillPrint. The first
            // non-null "singleBillPrint" entry decides, and it defaults to false.
            get
            {
                bool isSingleBillPrint = false;
                if (this.SettingInfo != null)
                {
                    foreach (Dictionary<string, object> item in this.SettingInfo)
                    {
                        if (item.ContainsKey("singleBillPrint") && item["singleBillPrint"] != null)
                        {
                            Boolean.TryParse(item["singleBillPrint"].ToString(), out isSingleBillPrint);
                            break;
                        }
                    }
                }
                return isSingleBillPrint;
            }
        }

        /// <summary>
        ///是否支持根据单据设置的多模本打印
        /// </summary>
        public bool IsMultTemplatePrintByBill
        {
            // The first non-null "multTemplatePrintByBill" entry decides, parsed with
            // Boolean.TryParse. It defaults to false.
            get
            {
                bool isMultTblPrintByBill = false;
                if (this.SettingInfo != null)
                {
                    foreach (Dictionary<string, object> item in this.SettingInfo)
                    {
                        if (item.ContainsKey("multTemplatePrintByBill") && item["multTemplatePrintByBill"] != null)
                        {
                            Boolean.TryParse(item["multTemplatePrintByBill"].ToString(), out isMultTblPrintByBill);
                            break;
                        }
                    }
                }
                return isMultTblPrintByBill;
            }
        }

        /// <summary>
        /// 使用过滤条件后直接套打
        /// </summary>
        public bool IsPrintFirstFilter
        {
            // Counterpart of IsExcelPrintFirstFilter for the ordinary template settings, on
            // "printFirstFilter".
            get
            {
                bool isPrintFirstFilter = false;
                if (this.SettingInfo != null)
                {
                    foreach (Dictionary<string, object> item in this.SettingInfo)
                    {
                        if (item.ContainsKey("printFirstFilter") && item["printFirstFilter"] != null)
                        {
                            Boolean.TryParse(item["printFirstFilter"].ToString(), out isPrintFirstFilter);
                            break;
                        }
                    }
                }
                return isPrintFirstFilter;
            }
        }

        /// <summary>
        /// 获取打印作业高级设置
        /// </summary>
        public List<AdvantageSetting> GetAdvantageSetting()
        {
            // Each entry that is enabled and has a non-blank "templateValue" yields one
            // AdvantageSetting, in SettingInfo order. So two such entries give a list of two, and
            // none gives an empty list. Unlike the flag accessors, SettingInfo is iterated without
            // a null check.
            List<AdvantageSetting> advantageSetting = new List<AdvantageSetting>();
            foreach (Dictionary<string, object> item in this.SettingInfo)
            {
                if (item.ContainsKey("enableadvantage")
                    && StringUtils.EqualsIgnoreCase(item["enableadvantage"].ToString(), "true")
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(item["templateValue"]))
                {
                    AdvantageSetting setting = new AdvantageSetting();
                    // A null sort SQL, filter or printer value becomes "". "sortsqlString",
                    // "filter" and "printerFID" are indexed directly, so enabled entries are
                    // expected to hold them.
                    setting.EtySortSql = item["sortsqlString"] == null ? "" : item["sortsqlString"].ToString();
                    setting.FilterString = item["filter"] == null ? "" : item["filter"].ToString();
                    setting.Printer = item["printerFID"] == null ? "" : item["printerFID"].ToString();
                    setting.TemplateId = item["templateValue"].ToString();
                    // The optional keys are only copied when present; otherwise the
                    // AdvantageSetting keeps its own defaults. A null economizePaper or
                    // usePaperInfo value reads as false, and any other value is cast to bool.
                    if (item.ContainsKey("economizePaper"))
                    {
                        setting.IsEconomizePaper = item["economizePaper"] != null && (bool)item["economizePaper"];
                    }
                    if (item.ContainsKey("usePaperInfo"))
                    {
                        setting.UsePaperInfo = item["usePaperInfo"] != null && (bool)item["usePaperInfo"];
                    }
                    if (item.ContainsKey("groupString"))
                    {
                        setting.GroupString = item["groupString"] == null ? "" : item["groupString"].ToString();
                    }
                    if (item.ContainsKey("GroupSortString"))
                    {
                        setting.GroupSortString = item["GroupSortString"] == null ? string.Empty : item["GroupSortString"].ToString();
                    }
                    advantageSetting.Add(setting);
                }
            }
            return advantageSetting;
        }

        /// <summary>
        /// 获取标准标签打印高级设置
        /// </summary>
        public List<AdvantageSetting> GetStandardAdvantageSetting()
        {
            // A reduced form of GetAdvantageSetting for standard label entries. It copies only the
            // filter and the template id from the standard-prefixed keys.
            List<AdvantageSetting> _advantageSetting = new List<AdvantageSetting>();
            foreach (Dictionary<string, object> item in this.SettingInfo)
            {
                if (item.ContainsKey("standardEnableadvantage")
                    && StringUtils.EqualsIgnoreCase(item["standardEnableadvantage"].ToString(), "true")
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(item["standardTemplateValue"]))
                {
                    AdvantageSetting setting = new AdvantageSetting();
                    setting.FilterString = item["standardFilter"] == null ? "" : item["standardFilter"].ToString();
                    setting.TemplateId = item["standardTemplateValue"].ToString();
                    _advantageSetting.Add(setting);
                }
            }
            return _advantageSetting;
        }

        /// <summary>
        /// 获取Excel模板高级设置
        /// </summary>
        public List<AdvantageSetting> GetExcelAdvantageSetting()
        {
            // Same reduced form for Excel entries, read from the excel-prefixed keys.
            List<AdvantageSetting> _advantageSetting = new List<AdvantageSetting>();
            foreach (Dictionary<string, object> item in this.SettingInfo)
            {
                if (item.ContainsKey("excelEnableadvantage")
                    && StringUtils.EqualsIgnoreCase(item["excelEnableadvantage"].ToString(), "true")
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(item["excelTemplateValue"]))
                {
                    AdvantageSetting setting = new AdvantageSetting();
                    setting.FilterString = item["excelFilter"] == null ? "" : item["excelFilter"].ToString();
                    setting.TemplateId = item["excelTemplateValue"].ToString();
                    _advantageSetting.Add(setting);
                }
            }
            return _advantageSetting;
        }

        /// <summary>
        /// 执行套打
        /// </summary>
        public virtual void DoInteractiveAction(string[] billIDs, string printType, bool isSelectedEtyId = false)
        {
            // Opens the BOS_SelectNoteTemplate form as a child of this page and passes it the bill
            // form id. All printing happens in the callback after that form closes, so this method
            // returns before any job exists.
            DynamicFormShowParameter formParam = new DynamicFormShowParameter();
            formParam.FormId = "BOS_SelectNoteTemplate";
            formParam.ParentPageId = this.View.PageId;
            formParam.CustomParams.Add("formId", this.View.BillBusinessInfo.GetForm().Id);
            this.View.ShowForm(formParam, res =>
            {
                // ReturnData that is not a List<string>, for example when the form closes without
                // a choice, ends the callback without printing.
                var templateId = res.ReturnData as List<string>;
                if (templateId != null)
                {
                    List<ValidationResult> checkResults;
                    // checkResults reports why bills were rejected. With no job items left, each
                    // result is shown as bill number plus message, and nothing is printed.
                    var printItems = GetInteractiveJobItems(billIDs, templateId, isSelectedEtyId, out checkResults);

                    if (printItems.Count == 0)
                    {
                        if (checkResults != null)
                        {
                            var msg = new StringBuilder();

                            foreach (var checkResult in checkResults)
                            {
                                msg.AppendLine(string.Format(ResManager.LoadKDString("编号为{0}的单据,{1}", "002012030033541", Resource.SubSystemType.CORE), checkResult.BillNo, checkResult.Message));
                            }
                            this.View.ShowWarnningMessage(msg.ToString());
                        }
                        return;
                    }

                    // One job gets a fresh GUID and all the items. The merge flag is set only for
                    // "PrintMerge" or "PrintMergePreview", compared case-insensitively. The batch
                    // page count and single-bill flag are read from the settings at the time of
                    // the callback.
                    var job = new PrintJob();
                    job.Id = Guid.NewGuid().ToString();
                    job.FormId = this.View.BillBusinessInfo.GetForm().Id;
                    job.PrintJobItems = printItems;
                    if (StringUtils.EqualsIgnoreCase(printType, "PrintMerge") || StringUtils.EqualsIgnoreCase(printType, "PrintMergePreview"))
                    {
                        job.IsMergedPrint = true;
                    }
                    job.BatchPrintPageCount = BatchPrintPageCount;
                    job.IsSingleBillPrint = IsSingleBillPrint;

                    var jobs = new List<PrintJob>();
                    jobs.Add(job);
                    // The job list goes through CreateBeforeNoePrintEventArgs and then
                    // PreparePageNumber, which take over the rest of the print flow.
                    var args = CreateBeforeNoePrintEventArgs(jobs, printType);

                    PreparePageNumber(args);
                }
            });
        }

        /// <summary>
        /// Report-template counterpart of DoInteractiveAction. The same selection form is opened
        /// with "isReport" set to "1", and the returned list holds the chosen report template ids.
        /// </summary>
        internal virtual void DoInteractiveReportAction(string[] billIDs, string printType, bool isSelectedEtyId)
        {
            var param = new DynamicFormShowParameter();
            param.FormId = "BOS_SelectNoteTemplate";
            param.ParentPageId = this.View.PageId;
            param.CustomParams.Add("formId", this.View.BillBusinessInfo.GetForm().Id);
            param.CustomParams.Add("isReport", "1");
            this.View.ShowForm(param, res =>
            {
                var reportList = res.ReturnData as List<string>;
                if (reportList == null)
                {
                    return;
                }
                // CheckBatchPrint2 validates every bill. Only successful results go on, but when
                // none succeed, every result, failures included, is listed in the warning.
                var checkResults = CheckBatchPrint2(billIDs);
                var checkSuccessResults = checkResults.FindAll(p => p.IsSuccess);
                if (checkSuccessResults.Count <= 0)
                {
                    var msg = new StringBuilder();
                    foreach (var checkResult in checkResults)
                    {
                        msg.AppendLine(string.Format(ResManager.LoadKDString("编号为{0}的单据,{1}", "002012030033541", Resource.SubSystemType.CORE), checkResult.BillNo, checkResult.Message));
                    }
                    this.View.ShowWarnningMessage(msg.ToString());
                    return;
                }
                #region 收集报表列表下需要打印的单据内码

                Dictionary<string, string> printItems = new Dictionary<string, string>();
                // Each chosen report gets a comma-joined list of bill ids. A bill with controlled
                // print counts is skipped once its printed count equals its maximum. Each time a
                // bill is included, its count goes up by one. For example, with MaxPrintCount 2,
                // PrintedCount 1 and three reports, the first report takes the bill and the other
                // two skip it.
                foreach (var item in reportList)
                {
                    var values = new StringBuilder();
                    foreach (var checkResult in checkSuccessResults)
                    {
                        if (checkResult.IsControlPrintCount && checkResult.MaxPrintCount == checkResult.PrintedCount)
                        {
                            continue;
                        }
                        else
                        {
                            values.Append(checkResult.BillId);
                            values.Append(",");
                            checkResult.PrintedCount += 1;
                        }
                    }
                    if (values.Length > 0)
                    {
                        // A report id that appears twice in the returned list gets its second
                        // batch appended to the first, for example "1,2" plus "3" becomes "1,2,3".
                        if (printItems.ContainsKey(item))
                        {
                            printItems[item] = string.Format("{0},{1}", printItems[item], values.ToString().TrimEnd(','));
                        }
                        else
                        {
                            printItems[item] = values.ToString().TrimEnd(',');
                        }
                    }
                }
                if (printItems.Count == 0)
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("没有符合条件的数据", "002012030026833", Resource.SubSystemType.CORE));
                    return;
                }
                #endregion
                // isPrint compares against the Print member exactly. Any other type, such as a
                // preview, goes on as a non-print request.
                var isPrint = printType == Print;

                // With a single report, its bill ids are passed straight to
                // ReportTemplateOperation, or to the entry-based variant when selected entries are
                // wanted. The loop runs exactly once.
                if (printItems.Count == 1)
                {
                    foreach (var printItem in printItems)
                    {
                        if (isSelectedEtyId)
                        {
                            this.ReportTemplateOperationBySelectedEtys(printItem.Value, printItem.Key, false, isPrint);
                        }
                        else
                        {
                            this.ReportTemplateOperation(printItem.Value, printItem.Key, false, isPrint);
                        }
                    }
                }
                else
                {
                    // Several reports reuse the same parameter object, which still carries formId
                    // and isReport, but switch it to the floating BOS_StandardPrintList form under
                    // a new page id. The form receives the report-to-bills map and the print flag.
                    param.FormId = "BOS_StandardPrintList";
                    param.OpenStyle.ShowType = ShowType.Floating;
                    param.PageId = Guid.NewGuid().ToString();
                    param.CustomComplexParams.Add("data", printItems);
                    param.CustomComplexParams.Add("isPrint", isPrint);
                    param.CustomComplexParams.Add("isGetSelectedEtyId", isSelectedEtyId);
                    if (isSelectedEtyId)
                    {
                        string entryEntityKey = string.Empty;
                        // The entry ids are gathered over all reports' bill ids joined together,
                        // and the entry entity key comes back through the out parameter.
                        var selectedEtyIds = SetSelectedEtyIds(string.Join(",", printItems.Values.ToArray()), out entryEntityKey);
                        param.CustomComplexParams.Add("entryEntityKey", entryEntityKey);
                        param.CustomComplexParams.Add("selectedEtyIds", selectedEtyIds);
                    }
                    this.View.ShowForm(param);
                }
            });
        }

        /// <summary>
        /// 执行普通单据打印
        /// </summary>
        public virtual void DoNormalAction(string[] billIDs, string printType, bool isGetSelectedEtyId = false)
        {
            List<ValidationResult> checkResults;
            // Builds job items without any template choice. Rejected bills are reported through
            // checkResults.
            var printItems = GetNormalPrintJobItems(billIDs, isGetSelectedEtyId, out checkResults);

            // Only when bills were given and all of them were rejected is an error shown, with one
            // message per line. An empty billIDs array with no items just does nothing.
            if (billIDs.Length > 0 && printItems.Count == 0)
            {
                var errMsg = string.Empty;
                foreach (var checkResult in checkResults)
                {
                    errMsg += checkResult.Message + "\r\n";
                }
                this.View.ShowErrMessage(errMsg);
                return;
            }

            // The job is built as in DoInteractiveAction: merge flag from the print type, then the
            // batch and single-bill settings, and then the same event-args and page-number steps.
            PrintJob job = null;
            if (printItems.Count > 0)
            {
                job = new PrintJob();
                job.Id = Guid.NewGuid().ToString();
                job.FormId = this.View.BillBusinessInfo.GetForm().Id;
                job.PrintJobItems = printItems;
                if (StringUtils.EqualsIgnoreCase(printType, "PrintMerge") || StringUtils.EqualsIgnoreCase(printType, "PrintMergePreview"))
                {
                    job.IsMergedPrint = true;
                }
                job.BatchPrintPageCount = BatchPrintPageCount;
                job.IsSingleBillPrint = IsSingleBillPrint;
                var jobs = new List<PrintJob>();
                jobs.Add(job);
                var args = CreateBeforeNoePrintEventArgs(jobs, printType);

                PreparePageNumber(args);
            }
        }

        /// <summary>
        /// 获取组织对应的模板
        /// </summary>
        /// <param name="billTypeSetting"></param>
        /// <param name="billTypeId"></param>
        /// <param name="existBillType"></param>
        /// <returns></returns>
        private string GetWNTemplateIdBySetting(Dictionary<string, BillTypeSetting> billTypeSetting, string billTypeId, bool existBillType)
        {
            // Picks the WN report template for a bill type and returns null when billTypeSetting
            // is null.
            if (billTypeSetting == null)
            {
                return null;
            }
            // A non-blank bill type with its own non-blank template always wins.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypeId)
                                && billTypeSetting.ContainsKey(billTypeId)
                                && billTypeSetting[billTypeId] != null
                                && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypeSetting[billTypeId].WNReportTemplateId))
            {
                //为当前单据类型的模板
                return billTypeSetting[billTypeId].WNReportTemplateId;
            }
            // The generic template, stored under the empty-string key, is used only when the bill
            // type is blank or existBillType is false. For example, bill type "A" with no own
            // template returns null when existBillType is true, but returns the generic template
            // when it is false.
            if (!existBillType || ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypeId))
            {
                if (billTypeSetting.ContainsKey(string.Empty)
                    && billTypeSetting[string.Empty] != null
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypeSetting[string.Empty].WNReportTemplateId))
                {
                    //为通用模板
                    return billTypeSetting[string.Empty].WNReportTemplateId;
                }
            }
            return null;
        }
    }
}
