/*
 * Runs a note-print template check for the current bill, list or report. It first loads this
 * user's note-print parameters for the form. It then builds a list of template id and optional
 * paper-setting pairs, following rules that differ by view type and by whether advanced settings
 * are on. Any missing selection, template or permission stops it with a notice. Otherwise it marks
 * a list model busy, resets the progress value in the session and opens the BOS_PrintDetection
 * form with the list. That form's result is shown as a batch operation report.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// Print operation whose only product is the template list handed to the detection form;
    /// nothing is printed here.
    /// </summary>
    public class NotePrintDetection : AbstractPrintOperation
    {
        /// <summary>
        /// Each run gets a fresh instance, so SettingInfo and other base-class state do not carry
        /// over between runs.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new NotePrintDetection();
        }

        /// <summary>
        /// Always returns null: every outcome reaches the user through messages or through the
        /// detection form's callback.
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = null;
            List<Tuple<string, ParameterSetting>> templeList = new List<Tuple<string, ParameterSetting>>();
            // SettingInfo must be loaded before any branch, because IsAdvancedSetting and the
            // template lookups in the base class are read after this point.
            this.SettingInfo = new JSONArray(GetSetupInfo(((Kingdee.BOS.Core.Metadata.AbstractElement)(this.View.BillBusinessInfo.GetForm())).Id));
            if (this.View is IBillView)
            {
                IBillModel billModel = this.View.Model as IBillModel;
                // An unsaved bill has no primary key, so pk is empty; then nothing is added and
                // the detection form still opens, with an empty list.
                string pk = billModel.GetPKValue() == null ? string.Empty : billModel.GetPKValue().ToString();
                NotePrintSettingBase settingInfo = this.JSONArray2SettingInfo(this.SettingInfo);
                if (!pk.IsNullOrEmpty())
                {
                    // Advanced mode lets one bill match several rules; normal mode uses the single
                    // template chosen for the bill.
                    if (this.IsAdvancedSetting)
                    {
                        // Rows are checked in order and each passing row adds its own entry, so
                        // two passing rows naming one template give two entries.
                        List<AdvantageSetting> advantageSettingsList = GetAdvantageSetting();
                        foreach (AdvantageSetting setting in advantageSettingsList)
                        {
                            // Checks this one primary key against the row's filter string; the row
                            // counts only if the bill passes.
                            bool pass = this.ValidateByFilter(pk, setting.FilterString);
                            if (pass)
                            {
                                // Only rows flagged UsePaperInfo carry the shared paper
                                // parameters; this value is null when the stored settings had no
                                // notePrintParameterSetting entry.
                                if (setting.UsePaperInfo)
                                {
                                    templeList.Add(new Tuple<string, ParameterSetting>(setting.TemplateId, settingInfo.NotePrintParameterSetting));
                                }
                                else
                                {
                                    templeList.Add(new Tuple<string, ParameterSetting>(setting.TemplateId, null));
                                }
                            }
                        }
                    }
                    else
                    {
                        // A blank id means no template is chosen; an id whose template cannot be
                        // found gets its own message.
                        string templateId = GetSingleTemplateID();
                        if (string.IsNullOrWhiteSpace(templateId))
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先选择一个套打模板, 然后再进行套打检测。", "00215177030033562", SubSystemType.FORM, new object[0]), "", MessageBoxType.Notice);
                            return result;
                        }
                        if (!this.IsNoteTemplateExist(templateId))
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("当前模板不存在, 请重新选择模板, 然后再进行套打检测。", "00215177030033563", SubSystemType.FORM, new object[0]), "", MessageBoxType.Notice);
                            return result;
                        }
                        templeList.Add(new Tuple<string, ParameterSetting>(templateId, null));
                    }
                }
            }
            else if (this.View is IListView)
            {
                // The empty-selection check comes before the permission filter, so the user sees
                // which of the two conditions failed.
                if (this.ListView.SelectedRowsInfo.Count <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要套打检测的记录。", "00215177030033564", SubSystemType.FORM, new object[0]), "", MessageBoxType.Notice);
                    return result;
                }
                // Only records the user may print are kept; a selection where every row is
                // filtered out stops with a permission notice.
                string[] pks = this.GetSelectedAllowPKs();
                if (pks.Length == 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("没有可以套打检测的数据, 请您确认拥有该数据的打印权限。", "00215177030033565", SubSystemType.FORM, new object[0]), "", MessageBoxType.Notice);
                    return result;
                }
                NotePrintSettingBase settingInfo = this.JSONArray2SettingInfo(this.SettingInfo);
                if (this.IsAdvancedSetting)
                {
                    // The list overload of ValidateByFilter returns the ids that pass; a row
                    // counts if at least one selected record passes, not all of them.
                    List<string> ids = pks.ToList<string>();
                    List<AdvantageSetting> advantageSettingsList = GetAdvantageSetting();
                    foreach (AdvantageSetting setting in advantageSettingsList)
                    {
                        string[] fiterIds = this.ValidateByFilter(ids, setting.FilterString);
                        if (fiterIds != null && fiterIds.Length != 0)
                        {
                            if (setting.UsePaperInfo)
                            {
                                templeList.Add(new Tuple<string, ParameterSetting>(setting.TemplateId, settingInfo.NotePrintParameterSetting));
                            }
                            else
                            {
                                templeList.Add(new Tuple<string, ParameterSetting>(setting.TemplateId, null));
                            }
                        }
                    }
                }
                else
                {
                    List<ValidationResult> validationResults = null;
                    // Resolves a template per record and reports per-record problems through
                    // validationResults.
                    string[] templateIDs = this.GetBatchTemplateIDs(pks.ToArray<string>(), out validationResults);
                    List<string> templateList = templateIDs.ToList<string>();
                    // Example: one selected record that fails validation gives one template entry
                    // and one validation result, so its own message is shown instead of the
                    // generic ones below.
                    if (validationResults != null && templateList.Count == 1 && validationResults.Count == 1)
                    {
                        this.View.ShowErrMessage(validationResults.FirstOrDefault().Message, "", MessageBoxType.Notice);
                        return result;
                    }
                    if (templateList.Count == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请选择一个套打模板,请设置后再进行套打检测。", "00215177030033566", SubSystemType.FORM, new object[0]), "", MessageBoxType.Notice);
                        return result;
                    }
                    // At least one non-blank id is required; blank ids are still added by the loop
                    // below, and the same id may appear more than once.
                    bool templateResult = templateList.Any((string o) => { return !string.IsNullOrWhiteSpace(o); });
                    if (!templateResult)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("您选择的数据都没有设置套打模板,请设置后再进行套打检测。", "00215177030033567", SubSystemType.FORM, new object[0]), "", MessageBoxType.Notice);
                        return result;
                    }
                    foreach (string t in templateList)
                    {
                        templeList.Add(new Tuple<string, ParameterSetting>(t, null));
                    }
                }
            }
            else if (this.View is ISysReportView || this.View is ISQLReportView)
            {
                // Reports have no records to match, so the one template currently chosen in the
                // report is checked directly.
                string currentTemplateID = this.GetSingleNoteID();
                if (string.IsNullOrWhiteSpace(currentTemplateID))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请先选择一个套打模板, 然后再进行套打检测。", "00215177030033562", SubSystemType.FORM, new object[0]), "", MessageBoxType.Notice);
                    return result;
                }
                if (!this.IsNoteTemplateExist(currentTemplateID))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("当前模板不存在, 请重新选择模板, 然后再进行套打检测。", "00215177030033563", SubSystemType.FORM, new object[0]), "", MessageBoxType.Notice);
                    return result;
                }
                templeList.Add(new Tuple<string, ParameterSetting>(currentTemplateID, null));
            }
            else if (this.View != null && ((Kingdee.BOS.Core.Metadata.AbstractElement)(this.View.BillBusinessInfo.GetForm())).ElementType == 500)
            {
                // Forms of element type 500 are handled the same way as reports: one chosen
                // template, checked for existence.
                string currentTemplateID = this.GetSingleNoteID();
                if (string.IsNullOrWhiteSpace(currentTemplateID))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请先选择一个套打模板, 然后再进行套打检测。", "00215177030033562", SubSystemType.FORM, new object[0]), "", MessageBoxType.Notice);
                    return result;
                }
                if (!this.IsNoteTemplateExist(currentTemplateID))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("当前模板不存在, 请重新选择模板, 然后再进行套打检测。", "00215177030033563", SubSystemType.FORM, new object[0]), "", MessageBoxType.Notice);
                    return result;
                }
                templeList.Add(new Tuple<string, ParameterSetting>(currentTemplateID, null));
            }
            // The list stays busy until the detection form returns; the callback below clears the
            // flag.
            if (this.View.Model is IListModelService)
            {
                (this.View.Model as IListModelService).IsBusy = true;
            }
            // Starts the shared progress value at zero so the progress form does not show a value
            // left in the session by an earlier run.
            this.View.Session["ProcessRateValue"] = 0;
            // The callback runs with the detection form's result; it clears the busy flag first,
            // so a missing result does not leave the list locked.
            this.ShowProcessFormDefault((FormResult r1) =>
            {
                if (this.View.Model is IListModelService)
                {
                    (this.View.Model as IListModelService).IsBusy = false;
                }
                // A result that is not an OperateResultCollection is treated like an empty one and
                // produces the "detection information empty" notice.
                OperateResultCollection result1 = r1.ReturnData as OperateResultCollection;
                if (result1 != null)
                {
                    this.View.ShowOperateResult(result1, "BOS_BillBatchTips");
                }
                else
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("检测信息为空", "00215177030033568", SubSystemType.FORM, new object[0]), "", MessageBoxType.Notice);
                }
            }, templeList, ResManager.LoadKDString("正在进行套打检测", "00215177030033569", SubSystemType.FORM, new object[0]));
            return result;
        }

        /// <summary>
        /// Returns the parameters it used; the calls in this class ignore that return value.
        /// </summary>
        private DynamicFormShowParameter ShowProcessFormDefault(Action<FormResult> action, List<Tuple<string, ParameterSetting>> templateList, string caption = "")
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            // A new GUID page id makes each run open a separate detection page.
            showParameter.PageId = Guid.NewGuid().ToString();
            showParameter.FormId = "BOS_PrintDetection";
            showParameter.OpenStyle.ShowType = ShowType.Default;
            showParameter.Caption = caption;
            // Hiding the close button leaves the form to close by itself, so the callback receives
            // its result instead of a user-closed form.
            showParameter.HiddenCloseButton = true;
            showParameter.CustomParams.Add("UseTruePro", "true");
            // The template list is passed by reference under the key "NotePrintDetection", which
            // the detection form reads.
            showParameter.CustomComplexParams["NotePrintDetection"] = templateList;
            this.View.ShowForm(showParameter, action);
            return showParameter;
        }

        /// <summary>
        /// Returns the stored parameter text after FixedOrcalXMLString, in the form the JSONArray
        /// constructor in ExecuteOperation parses.
        /// </summary>
        private string GetSetupInfo(string formId)
        {
            // Settings are stored per form and per user, so two users of one form can get
            // different templates.
            string strSetting = PrintServiceHelper.LoadNotePrintPara(this.View.Context, formId, this.View.Context.UserId);
            strSetting = strSetting.FixedOrcalXMLString();
            return strSetting;
        }

        /// <summary>
        /// Turns the flat array of entries into one settings object; each entry's "key" value picks
        /// which part of the object it fills.
        /// </summary>
        private NotePrintSettingInfo JSONArray2SettingInfo(JSONArray jsonArray)
        {
            NotePrintSettingInfo settingInfo = new NotePrintSettingInfo();
            string kw = "key";
            string vw = "value";
            // Each array element is expected to be a dictionary; entries without a "key" member
            // are skipped.
            foreach (Dictionary<string, object> dict in jsonArray)
            {
                if (dict.Keys.Contains(kw))
                {
                    #region PrintType
                    if ("printtype".Equals(dict[kw]))
                    {
                        // A missing or non-numeric value becomes 0 through Object2Int's default,
                        // which is then cast to PrintType.
                        object value = dict[vw].Object2Int(0);
                        settingInfo.PrintType = (PrintType)Enum.ToObject(typeof(PrintType), value);
                    }
                    #endregion
                    #region IsNotShowDefault
                    else if ("isnotshowdefault".Equals(dict[kw]))
                    {
                        object value = dict.Keys.Contains(vw) ? dict[vw] : null;
                        // True only for text equal to "true" ignoring case; any other value gives
                        // false.
                        settingInfo.IsNotShowDefault = value.Object2String().Equals("true", StringComparison.OrdinalIgnoreCase) ? true : false;
                    }
                    #endregion
                    #region AdvantageSetting
                    else if ("advantageSetting".Equals(dict[kw]))
                    {
                        // A row is kept only when enableadvantage is the text "true" and a
                        // template is set; disabled or template-less rows are dropped.
                        if (dict.ContainsKey("enableadvantage")
                            && StringUtils.EqualsIgnoreCase(dict["enableadvantage"].ToString(), "true")
                            && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(dict["templateValue"]))
                        {
                            AdvantageSetting row = new AdvantageSetting();
                            if (dict.ContainsKey("sortsqlString"))
                            {
                                row.EtySortSql = Convert.ToString(dict["sortsqlString"]);
                            }
                            if (dict.ContainsKey("filter"))
                            {
                                row.FilterString = Convert.ToString(dict["filter"]);
                            }
                            if (dict.ContainsKey("printerFID"))
                            {
                                row.Printer = Convert.ToString(dict["printerFID"]);
                            }
                            if (dict.ContainsKey("templateValue"))
                            {
                                row.TemplateId = Convert.ToString(dict["templateValue"]);
                            }
                            if (dict.ContainsKey("economizePaper"))
                            {
                                // Convert.ToBoolean accepts bool values or the text "true"/"false"
                                // in any case; other text throws a FormatException.
                                row.IsEconomizePaper = Convert.ToBoolean(dict["economizePaper"]);
                            }
                            if (dict.ContainsKey("usePaperInfo"))
                            {
                                row.UsePaperInfo = Convert.ToBoolean(dict["usePaperInfo"]);
                            }
                            // The list is created on the first kept row, so it stays null when no
                            // advanced row qualifies.
                            if (settingInfo.NotePrintAdvancedSetting == null)
                            {
                                settingInfo.NotePrintAdvancedSetting = new List<AdvantageSetting>();
                            }
                            settingInfo.NotePrintAdvancedSetting.Add(row);
                        }
                    }
                    #endregion
                    #region NotePrintParameterSetting
                    else if ("notePrintParameterSetting".Equals(dict[kw]))
                    {
                        // For the int and bool fields filled by TryParse, text that fails to parse
                        // resets the field to 0 or false; for example, "abc" for marginTop leaves
                        // MarginTop at 0.
                        ParameterSetting row = new ParameterSetting();
                        bool value;
                        // This key and showSelectTemplate go through a local, so a value that
                        // fails to parse leaves the property's default in place.
                        if (dict.ContainsKey("listSetPrintNumber") && bool.TryParse(dict["listSetPrintNumber"].ToString(), out value))
                        {
                            row.ListSetPrintNumber = value;
                        }
                        if (dict.ContainsKey("singleBillPrint") && dict["singleBillPrint"] != null)
                        {
                            bool.TryParse(dict["singleBillPrint"].ToString(), out row.IsSingleBillPrint);
                        }
                        if (dict.ContainsKey("multTemplatePrintByBill") && dict["multTemplatePrintByBill"] != null)
                        {
                            bool.TryParse(dict["multTemplatePrintByBill"].ToString(), out row.MultTemplatePrintByBill);
                        }
                        if (dict.ContainsKey("printFirstFilter") && dict["printFirstFilter"] != null)
                        {
                            bool.TryParse(dict["printFirstFilter"].ToString(), out row.PrintFirstFilter);
                        }
                        if (dict.ContainsKey("showSelectTemplate") && bool.TryParse(dict["showSelectTemplate"].ToString(), out value))
                        {
                            row.ShowSelectTemplate = value;
                        }
                        if (dict.ContainsKey("batchPrintPageCount"))
                        {
                            int.TryParse(dict["batchPrintPageCount"].ToString(), out row.BatchPrintPageCount);
                        }
                        if (dict.ContainsKey("marginTop"))
                        {
                            int.TryParse(dict["marginTop"].ToString(), out row.MarginTop);
                        }
                        if (dict.ContainsKey("marginBottom"))
                        {
                            int.TryParse(dict["marginBottom"].ToString(), out row.MarginBottom);
                        }
                        if (dict.ContainsKey("MarginLeft"))
                        {
                            int.TryParse(dict["MarginLeft"].ToString(), out row.MarginLeft);
                        }
                        if (dict.ContainsKey("MarginRight"))
                        {
                            int.TryParse(dict["MarginRight"].ToString(), out row.MarginRight);
                        }
                        if (dict.ContainsKey("paperOrientation"))
                        {
                            row.PaperOrientation = dict["paperOrientation"].ToString();
                        }
                        if (dict.ContainsKey("paperType"))
                        {
                            row.PaperType = dict["paperType"].ToString();
                        }
                        if (dict.ContainsKey("paperWidth"))
                        {
                            int.TryParse(dict["paperWidth"].ToString(), out row.PaperWidth);
                        }
                        if (dict.ContainsKey("paperHeight"))
                        {
                            int.TryParse(dict["paperHeight"].ToString(), out row.PaperHeight);
                        }
                        // Only the first notePrintParameterSetting entry is kept; later ones are
                        // parsed and then discarded.
                        if (settingInfo.NotePrintParameterSetting == null)
                        {
                            settingInfo.NotePrintParameterSetting = row;
                        }
                    }
                    #endregion
                    #region DefaultSetting
                    else if ("key".Equals(kw))
                    {
                        // kw always holds "key", so this branch takes every entry whose key
                        // matched none of the names above and treats it as a bill type to template
                        // mapping.
                        BillTypeSetting row = new BillTypeSetting();
                        row.BillTypeId = Convert.ToString(dict["key"]);
                        if (dict.ContainsKey("value"))
                        {
                            row.NotePrintTemplateId = Convert.ToString(dict["value"]);
                        }
                        if (dict.ContainsKey("rptvalue"))
                        {
                            row.WNReportTemplateId = Convert.ToString(dict["rptvalue"]);
                        }
                        if (settingInfo.DefaultSetting == null)
                        {
                            settingInfo.DefaultSetting = new List<BillTypeSetting>();
                        }
                        settingInfo.DefaultSetting.Add(row);
                    }
                    #endregion
                }
            }
            return settingInfo;
        }

        /// <summary>
        /// Empty text and an empty "&lt;Root /&gt;" document both give a default settings object
        /// instead of being parsed.
        /// </summary>
        private NotePrintSettingInfo String2SettingInfo(string strSetting)
        {
            NotePrintSettingInfo settingInfo = new NotePrintSettingInfo();
            if (string.IsNullOrWhiteSpace(strSetting) || strSetting == "<Root />")
            {
                return settingInfo;
            }
            JSONArray jsonArray = new JSONArray(strSetting);
            return this.JSONArray2SettingInfo(jsonArray);
        }
        private NotePrintMetadata GetNotePrintMetaDataByTemplateId(string strTemplateId)
        {
            NotePrintMetadata metadata = null;
            // The as cast yields null when the loaded metadata is not note-print metadata.
            metadata = ServiceHelper.MetaDataServiceHelper.Load(this.View.Context, strTemplateId, true) as NotePrintMetadata;
            return metadata;
        }
    }
}
