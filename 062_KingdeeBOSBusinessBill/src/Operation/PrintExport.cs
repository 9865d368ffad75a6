/*
 * Exports bills, list rows or reports through note-print (套打) templates, or through Excel print,
 * and hands the result to the user as a download. ExecuteOperation branches on the print type. For
 * template exports it fills three parallel lists of bill ids, template ids and entry sort strings
 * from the bill view, list view, report view or a form of element type 500; under advanced
 * settings it also builds grouped PrintExportItem entries. ShowExportForm then asks for file
 * format and export type and fires the BeforePrintExport plug-in event. Process runs Export on a
 * background worker with a progress form, or inline, and Export waits for a print-queue slot,
 * renders the file and opens the download form. The session keys ProcessRateValue and ProcessTips
 * pass progress and status text to the progress form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Report.CrossReport;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// Print operation that turns the current bill, list selection or report into note-print export
    /// files; template lookup, permission checks and advanced settings come from
    /// AbstractPrintOperation.
    /// </summary>
    public class PrintExport : AbstractPrintOperation
    {
        public PrintExport()
        {
        }

        /// <summary>
        /// isSelectedEntity: export only the entry rows selected in the list (所选分录套打导出).
        /// </summary>
        public PrintExport(bool isSelectedEntity)
        {
            // Read only by ShowExportForm, and only on a list view, where it limits the export to
            // the selected entry rows.
            this.IsSelectedEntity = isSelectedEntity;
        }

        /// <summary>
        /// 是否只引出列表所选分录
        /// </summary>
        protected bool IsSelectedEntity { get; private set; }

        /// <summary>
        /// Uses the parameterless constructor, so IsSelectedEntity is false on the returned
        /// instance.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new PrintExport();
        }
        /// <summary>
        /// Resets the progress value to 0 before each export; Process later sets it to 100 on
        /// success, failure or the synchronous path. The jo argument is not read.
        /// </summary>
        protected void InitVariable(JSONObject jo)
        {
            this.View.Session["ProcessRateValue"] = 0;
        }

        /// <summary>
        /// 初始化路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="outServicePath"></param>
        [Obsolete("废弃，优化套打导出的路径指定代码")]
        protected void InitializePath(out string filePath, out string outServicePath)
        {
            // Both outputs are always empty strings.
            outServicePath = string.Empty;
            filePath = string.Empty;
        }

        /// <summary>
        /// Opens BOS_FileDownLoad for the given url. customDir is passed only when non-blank, which
        /// Export arranges only when the file lies outside the default temp directory.
        /// </summary>
        protected void DownLoadFile(string url, string customDir)
        {
            DynamicFormShowParameter downLoadParameter = new DynamicFormShowParameter();
            downLoadParameter.FormId = "BOS_FileDownLoad";
            downLoadParameter.OpenStyle.ShowType = ShowType.Default;
            downLoadParameter.CustomParams.Add("IsExportData", "true");
            downLoadParameter.CustomParams.Add("url", url);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customDir))
            {
                downLoadParameter.CustomParams.Add("customDir", customDir);
            }
            this.View.ShowForm(downLoadParameter);
        }

        /// <summary>
        /// Picks the check by view type: list views validate list data, bill views need both valid
        /// bill data and print-export permission, and any other view falls back to the base check.
        /// </summary>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            if (this.View is IListView)
            {
                return ValidateListData(true);
            }
            if (this.View is IBillView)
            {
                return ValidateBillData() && DoPrintExportAuthPermission(result);
            }
            return base.DoAuthPermission(result);
        }
        /// <summary>
        /// Id is ignored; the whole operation reads its selection from the view, so each call
        /// exports the current bill or the full list selection.
        /// </summary>
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            return this.ExecuteOperation();
        }

        
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = null;
            // Guard for unsaved bills: true when the model has no Id property, the Id is blank, or
            // the form has a non-string key and Id converts to 0. For example, a new bill with an
            // int64 key and Id 0 gets the "save first" notice and a null result. String-key forms
            // skip the zero test.
            if (this.View is IBillViewService && (!BillView.Model.DataObject.DynamicObjectType.Properties.ContainsKey("Id") ||
                    BillView.Model.DataObject["Id"].IsNullOrEmptyOrWhiteSpace() ||
                    BillView.Model.BusinessInfo != null && BillView.Model.BusinessInfo.GetForm().PkFieldType != EnumPkFieldType.STRING && BillView.Model.DataObject["Id"].Object2Int64(0) == 0))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先保存单据！", "002012030003220", SubSystemType.BOS), MessageBoxType.Notice);
                return result;
            }

            // strBillIDs, strTemplateIDs and strSorts are filled in step, so index i of each
            // describes one export unit; exportItems carries the same data grouped per template
            // for advanced settings.
            List<string> strBillIDs = new List<string>();
            List<string> strTemplateIDs = new List<string>();

            List<PrintExportItem> exportItems = new List<PrintExportItem>();

            List<string> strSorts = new List<string>();
            //增加是否选择套打模板参数
            bool isSelectTemplate = this.GetSelectTemplateParm();

            PrintType printType = this.GetPrintType;
            // Select-template mode: the ids are captured now and the templates come from the modal
            // BOS_SelectNoteTemplate dialog. ShowExportForm runs in its callback with
            // isSelectedTemplates true, and only when the dialog returns a list. The method itself
            // goes on to log and return without waiting.
            if (printType == PrintType.Report && isSelectTemplate)
            {
                strBillIDs = GetSelectedIDs();
                //实例化【选择模板】动态表单并赋值
                DynamicFormShowParameter parameter = new DynamicFormShowParameter();
                parameter.FormId = "BOS_SelectNoteTemplate";
                parameter.ParentPageId = this.View.PageId;
                parameter.CustomParams.Add("formId", this.View.BillBusinessInfo.GetForm().Id);
                //显示动态表单，因为【选择模板】动态表单是模态，所以必须指定回调函数
                this.View.ShowForm(parameter, delegate(FormResult res)
                {
                    List<string> strs = res.ReturnData as List<string>;
                    if (strs != null)
                    {
                        strTemplateIDs = strs;
                        this.ShowExportForm(strBillIDs, strTemplateIDs, strSorts,true);
                    }
                });
            }
            // 导出Excel,套打模板导出
            else if (printType == PrintType.Report)
            {
                if (this.View is IBillViewService)
                {
                    IBillModel bm = this.View.Model as IBillModel;
                    // A null key becomes an empty string, which skips FillSingleExportArgs and
                    // leaves the lists empty, so ShowExportForm reports that there is no data.
                    string billID = bm.GetPKValue() == null ? string.Empty : bm.GetPKValue().ToString();

                    //获取符合条件的打印模板列表
                    if (!ObjectUtils.IsNullOrEmpty(billID) && (!this.FillSingleExportArgs(strBillIDs, strTemplateIDs, strSorts, billID)))
                    {
                        return result;
                    }
                }
                else if (this.View is IListView)
                {
                    if (this.ListView.SelectedRowsInfo.Count <= 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要导出的记录.", "002012030026866", SubSystemType.BOS, new object[0]), "");
                        return result;
                    }

                    //获取被选中的行的主键集合
                    string[] selectedPKs = this.GetSelectedAllowPKs();
                    // An empty array means none of the selected rows passed the print-permission
                    // filter in GetSelectedAllowPKs.
                    if (selectedPKs.Length == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("没有可以导出的数据, 请您确认拥有该数据的打印权限。", "002012030026867", SubSystemType.BOS, new object[0]), "");
                        return result;
                    }

                    if (this.IsAdvancedSetting)
                    {
                        List<string> billids = selectedPKs.ToList();

                        // With first-filter printing on, a bill matched by an earlier setting is
                        // skipped by every later one. The set below is shared by the grouped and
                        // ungrouped branches across all settings.
                        bool isPrintFirstFilter = this.IsPrintFirstFilter;
                        // 优先过滤器在多个优先过滤器中，其中是否包含重复的单据标识，存储或取用包含的标识，主要用在合并打印的情况
                        //("优先过滤器在多个优先过滤器中，如果包含相同的单据标识，则针对相同标识，只取第一个找到过滤器打印，以后再出现相同标识，再取到，则忽略打印处理。")
                        HashSet<string> firstFilterBillIds = new HashSet<string>();

                        List<AdvantageSetting> advantageSettings = this.GetAdvantageSetting();

                        // Settings are handled in the order GetAdvantageSetting returns them, and
                        // that order decides which template wins. Example: settings A and B both
                        // match bill 1001. With first-filter on, 1001 is exported once with A;
                        // with it off, it is exported twice, once per template.
                        foreach (AdvantageSetting settingTemp in advantageSettings)
                        {
                            //依次验证符合打印设置高级设置条件的单据的标识
                            string[] matchBillPk = this.ValidateByFilter(billids, settingTemp.FilterString);
                            if (matchBillPk != null && matchBillPk.Length > 0)
                            {
                                PrintExportItem printExportItem = new PrintExportItem()
                                {
                                    TemplateId = settingTemp.TemplateId,
                                    SortString = settingTemp.EtySortSql
                                };
                                if (!string.IsNullOrWhiteSpace(settingTemp.GroupString))
                                {
                                    // GetBillGroupByGroups splits the matched bills by GroupString
                                    // and orders them with GroupSortString. Each group that still
                                    // has bills after the first-filter check becomes one merged
                                    // item, and all groups of this setting share the groupId made
                                    // below.
                                    List<List<string>> billGroups = this.GetBillGroupByGroups(settingTemp.GroupString, matchBillPk, settingTemp.GroupSortString);
                                    if (billGroups != null)
                                    {
                                        string groupId = Guid.NewGuid().ToString();
                                        foreach (var billGroup in billGroups)
                                        {
                                            List<string> newBillList = new List<string>();
                                            // Inside this lambda, return skips only the current
                                            // bill, not the rest of the group.
                                            billGroup.ForEach(billId =>
                                            {
                                                if (isPrintFirstFilter && firstFilterBillIds.Contains(billId))
                                                {
                                                    return;
                                                }
                                                if (isPrintFirstFilter)
                                                {
                                                    firstFilterBillIds.Add(billId);
                                                }
                                                newBillList.Add(billId);
                                            });
                                            if (newBillList.Count > 0)
                                            {
                                                // A merged group takes a single slot in the parallel
                                                // lists with its ids joined by commas. For example,
                                                // group [11, 12] with template T adds "11,12" / T /
                                                // the setting's sort string.
                                                string strBillID = string.Join(",", newBillList);
                                                PrintExportItem billGroupItem = new PrintExportItem()
                                                {
                                                    Id = groupId,
                                                    TemplateId = settingTemp.TemplateId,
                                                    BillIds = new List<string>(newBillList.AsEnumerable()),
                                                    SortString = settingTemp.EtySortSql,
                                                    Merge = true
                                                };
                                                strBillIDs.Add(strBillID);
                                                strTemplateIDs.Add(settingTemp.TemplateId);
                                                strSorts.Add(settingTemp.EtySortSql);
                                                if (billGroupItem.BillIds.Count > 0)
                                                {
                                                    exportItems.Add(billGroupItem);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Ungrouped case: each matched bill gets its own slot in the
                                    // parallel lists and is added to this setting's single
                                    // printExportItem. That item is kept only if at least one bill
                                    // survived the first-filter check.
                                    foreach (string billId in matchBillPk)
                                    {
                                        if (isPrintFirstFilter && firstFilterBillIds.Contains(billId))
                                        {
                                            continue;
                                        }
                                        if (isPrintFirstFilter)
                                        {
                                            firstFilterBillIds.Add(billId);
                                        }
                                        strBillIDs.Add(billId);
                                        strTemplateIDs.Add(settingTemp.TemplateId);
                                        strSorts.Add(settingTemp.EtySortSql);
                                        printExportItem.BillIds.Add(billId);
                                    }
                                    if (printExportItem.BillIds.Count > 0)
                                    {
                                        exportItems.Add(printExportItem);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Standard mode: every permitted key is exported, and GetBatchTemplateIDs
                        // resolves a template per bill.
                        strBillIDs = selectedPKs.ToList();

                        //根据单据标识（注意：选中的标识必须为有权限打印的标识）获取套打模板标识列表
                        List<ValidationResult> valList = null;
                        string[] templateIDs = this.GetBatchTemplateIDs(selectedPKs.ToArray(), out valList);
                        strTemplateIDs = templateIDs.ToList();

                        // When exactly one template slot and exactly one validation result come
                        // back, the validation message is shown instead of exporting.
                        if (valList != null && strTemplateIDs.Count == 1 && valList.Count == 1)
                        {
                            View.ShowErrMessage(valList.FirstOrDefault().Message);
                            return result;
                        }

                        //套打模板标识列表不能为空
                        if (strTemplateIDs.Count == 0)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请选择一个套打模板,请设置后再导出.", "002012030026868", SubSystemType.BOS, new object[0]), "");
                            return result;
                        }
                        //如果用户选择的模板都不存在，那么长度都为0
                        bool hasTemp = strTemplateIDs.Any(o => { return !string.IsNullOrWhiteSpace(o); });
                        if (!hasTemp)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("您选择的数据都没有设置套打模板,请设置后再导出.", "002012030026869", SubSystemType.BOS, new object[0]), "");
                            return result;
                        }


                    }
                }
                else if (this.View is ISysReportView || this.View is ISQLReportView)
                {
                    //报表套打
                    var rptDatas = this.GetRptPrintArgs();
                    // Report views collect template ids only. Bill ids and sorts stay empty, which
                    // ShowExportForm accepts for report views.
                    if(rptDatas == null || rptDatas. RptAdvantageSettings == null)
                    {
                        return result;
                    }
                    foreach(var item in rptDatas.RptAdvantageSettings)
                    {
                        if(item != null)
                        { 
                            strTemplateIDs.Add(item.TemplateId);
                        }
                    }
                    // Null entries are skipped, so a settings list holding only nulls ends the
                    // operation here.
                    if(strTemplateIDs.Count == 0)
                    {
                        return result;
                    }
                }
                    
                else if (this.View != null && this.View.BillBusinessInfo.GetForm().ElementType == 500)
                {
                    //智能表单导出
                    if (!FillSingleExportArgs(strBillIDs, strTemplateIDs, strSorts, NotePrint_DynamicForm))
                    {
                        return result;
                    }
                }
                // Reached by every template branch that did not return early; the empty-data check
                // lives in ShowExportForm.
                ShowExportForm(strBillIDs, strTemplateIDs, strSorts, false, exportItems);
            }
            else if (printType == PrintType.Excel)
            {
                // The Excel path returns here, so it writes no log entry in this method.
                ExecuteExcelExportOperation();
                return result;
            }
            else
            {
                // Any other print type only shows a notice to export from the preview page; the
                // log entry below is still written.
                this.View.ShowNotificationMessage(ResManager.LoadKDString("标准报表模板请在预览页面导出文件", "002012030035622", SubSystemType.BOS, new object[0]));
            }
            // Written once the dialogs are opened, so the log does not record whether the
            // asynchronous export later succeeds.
            base.WriteLog(ResManager.LoadKDString("执行套打导出操作", "002012030025361", SubSystemType.BOS, new object[0]), string.Empty);
            
            return result;
        }

        /// <summary>
        /// A bill view always yields a one-element array with its current key; a list view yields
        /// the permitted selected keys. The keys are passed to DoExcelPrintAction in Download mode.
        /// </summary>
        private void ExecuteExcelExportOperation()
        {
            string[] selectPKs = null;
            if (this.View is IBillViewService)
            {
                IBillModel bm = this.View.Model as IBillModel;
                string billID = bm.GetPKValue() == null ? string.Empty : bm.GetPKValue().ToString();
                selectPKs = new string[] { billID };
            }
            else if (this.View is IListView)
            {
                selectPKs = GetSelectedAllowPKs();
            }

            if (selectPKs == null || selectPKs.Length <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要导出的记录.", "002012030026866", SubSystemType.BOS, new object[0]), "");
                return;
            }


            this.DoExcelPrintAction(ExcelPrintAction.Download, selectPKs);
        }

        /// <summary>
        /// 填充单张套打导出参数
        /// </summary>
        /// <param name="strBillIDs"></param>
        /// <param name="strTemplateIDs"></param>
        /// <param name="strSorts"></param>
        /// <param name="billId"></param>
        /// <returns></returns>
        private bool FillSingleExportArgs(List<string> strBillIDs, List<string> strTemplateIDs, List<string> strSorts, string billId)
        {
            // Advanced mode adds one slot for each setting whose filter matches the bill, so the
            // bill can appear with several templates unless first-filter is on. Otherwise exactly
            // one template is used; it must be non-blank and must exist, and on failure an error
            // is shown and false tells the caller to stop.
            if (this.IsAdvancedSetting)
            {
                List<AdvantageSetting> advantageSettings = this.GetAdvantageSetting();

                bool isPrintFirstFilter = this.IsPrintFirstFilter;
                // 优先过滤器在多个优先过滤器中，其中是否包含重复的单据标识，存储或取用包含的标识
                //("优先过滤器在多个优先过滤器中，如果包含相同的单据标识，则针对相同标识，只取第一个找到过滤器打印，以后再出现相同标识，再取到，则忽略打印处理。")
                HashSet<string> firstFilterBillIds = new HashSet<string>();
                foreach (AdvantageSetting settingTemp in advantageSettings)
                {
                    bool isValidated = this.ValidateByFilter(billId, settingTemp.FilterString);
                    if (isValidated)
                    {
                        // Adds the slot unless first-filter is on and the bill was already added.
                        // With a single bill, first-filter keeps only the first matching setting.
                        if (!isPrintFirstFilter || !firstFilterBillIds.Contains(billId))
                        {
                            if (isPrintFirstFilter)
                            {
                                firstFilterBillIds.Add(billId);
                            }
                            strBillIDs.Add(billId);
                            strTemplateIDs.Add(settingTemp.TemplateId);
                            strSorts.Add(settingTemp.EtySortSql);
                        }
                    }
                }
            }
            else
            {
                //获取当前套打模板，且判断是否存在此模版
                string templateID = this.GetSingleTemplateID();
                // A blank template id means no template has been chosen for this form.
                if (string.IsNullOrWhiteSpace(templateID))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("请先选择一个套打模板, 然后再导出.", "002012030025324", SubSystemType.BOS, new object[0]));
                    return false;
                }

                if (!this.IsNoteTemplateExist(templateID))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("当前模板不存在, 请重新选择模板, 然后再导出.", "002012030025325", SubSystemType.BOS, new object[0]));
                    return false;
                }
                // This branch adds no sort string, so strSorts stays shorter than the other two
                // lists.
                strTemplateIDs.Add(templateID);
                strBillIDs.Add(billId);
            }
            // Also true when no advanced setting matched; the lists are then empty and
            // ShowExportForm shows "no data".
            return true;
        }

        /// <summary>
        /// 显示套打导出动态表单
        /// </summary>
        /// <param name="strBillIDs">单据标识列表</param>
        /// <param name="strTemplateIDs">模板标识列表</param>
        /// <param name="strSorts">排序条件列表</param>
        /// <param name="isSelectedTemplates">是否为多个模板场景A</param>
        /// <param name="exportItems"></param>
        private void ShowExportForm(List<string> strBillIDs, List<string> strTemplateIDs, List<string> strSorts, bool isSelectedTemplates, List<PrintExportItem> exportItems = null)
        {
            // Stops when there are no bill ids and no export items, unless the view is a system or
            // SQL report, whose exports carry only template ids.
            if ((strBillIDs.Count == 0) && (exportItems == null || exportItems.Count <= 0) && (!(this.View is ISysReportView) && !(this.View is ISQLReportView)))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有符合条件的数据", "002012030026833", SubSystemType.BOS, new object[0]));
                return;
            }

            // Identity, lists and options are set now; file type and export type are filled in the
            // format dialog's callback.
            PrintExportInfo pExInfo = new PrintExportInfo();

            pExInfo.PageId = this.View.PageId;
            pExInfo.FormId = this.View.BillBusinessInfo.GetForm().Id;
            pExInfo.BillIds = strBillIDs;
            pExInfo.TemplateIds = strTemplateIDs;
            pExInfo.SortStrs = strSorts;
            pExInfo.IsSelectedTemplates = isSelectedTemplates;
            // Keeps rows that have both an entry key and an entry key value, grouped by bill key,
            // giving each bill the set of selected entry rows. Example: rows (B1, FEntity, 5),
            // (B1, FEntity, 6) and (B2, blank, blank) give {B1: {FEntity/5, FEntity/6}}, and B2
            // has no dictionary entry.
            if (this.IsSelectedEntity && this.View is IListView)
            {
                // 所选分录: per bill, the selected entry rows; the note print data reads only these.
                pExInfo.ExportSelectNodeDic = this.ListView.SelectedRowsInfo
                    .Where(row => !string.IsNullOrWhiteSpace(row.EntryEntityKey) && !string.IsNullOrWhiteSpace(row.EntryPrimaryKeyValue))
                    .GroupBy(row => row.PrimaryKeyValue)
                    .ToDictionary(g => g.Key, g => new HashSet<ExportSelectNode>(g.Select(row => new ExportSelectNode { EntityKey = row.EntryEntityKey, EntityValue = row.EntryPrimaryKeyValue })));
            }
            // AutoZip is set for every export.
            pExInfo.AutoZip = true;

            if (isSelectedTemplates)
            {
                pExInfo.OperationType = PrintOperationType.SelectTempate;
            }
            // Advanced-setting data applies only when the user did not pick templates. Export
            // items are attached when given, and the sequence flag comes from
            // IsPrintBillBySequence.
            if (!isSelectedTemplates && this.IsAdvancedSetting)
            {
                if (exportItems != null)
                {
                    pExInfo.ExportItems = exportItems;
                }
                pExInfo.OperationType = PrintOperationType.AdvancedSetting;

                List<AdvantageSetting> advantageSettings = this.GetAdvantageSetting();
                if (advantageSettings != null)
                {
                    bool isPrintBillBySequence = this.IsPrintBillBySequence(AbstractPrintOperation.Print, advantageSettings);
                    pExInfo.IsExportBillBySequence = isPrintBillBySequence;
                }

            }

            //选择导出文件类型
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "BOS_SELECTEXPORTFORMATE";
            showParameter.ParentPageId = this.View.PageId;

            // The export runs only when the dialog returns data; closing it without a result does
            // nothing.
            this.View.ShowForm(showParameter, delegate(FormResult res)
            {
                if (res.ReturnData != null)
                {
                    JSONObject jo = res.ReturnData as JSONObject;
                    //文件格式
                    var fileType = (ExportFileType)(Enum.Parse(typeof(ExportFileType), jo.Get("fileType").ToString()));
                    //导出方式
                    var exportType = (ExportType)Convert.ToInt32(jo.Get("exportType"));
                    pExInfo.FileType = fileType;
                    pExInfo.ExportType = exportType;
                    // Resets progress to 0 before the background export starts.
                    InitVariable(jo);
                    //增加操作插件BeforePrintExport()
                    var pluginProxy = this.View.GetService<DynamicFormViewPlugInProxy>();
                    var args = new BeforePrintExportEventArgs();
                    args.ExportInfo = pExInfo;
                    // A plug-in may replace ExportInfo or set it to null. Null cancels the export;
                    // otherwise the object the plug-in left is what gets processed.
                    pluginProxy.FireBeforePrintExport(args);
                    if (args.ExportInfo == null)
                    {
                        return;
                    }
                    Process(args.ExportInfo);
                }
            });
        }

        /// <summary>
        /// Bill view: the current key as a string; list view: the selected keys that passed the
        /// print-permission filter.
        /// </summary>
        private List<string> GetSelectedIDs()
        {
            List<string> strBillIDs = new List<string>();
            if (this.View is IBillViewService)
            {
                IBillModel bm = this.View.Model as IBillModel;
                string billID = bm.GetPKValue().ToString();
                strBillIDs.Add(billID);
            }
            else if (this.View is IListView)
            {
                string[] pkArr = GetSelectedAllowPKs();
                strBillIDs.AddRange(pkArr.ToList());
            }
            return strBillIDs;
        }

        /// <summary>
        /// Opens the same template-selection dialog as ExecuteOperation for this form; the callback
        /// assigns the returned list to the parameter variable.
        /// </summary>
        private List<string> GetSelectedTemplates(List<string> strTemplateIDs)
        {
            //实例化【选择模板】动态表单并赋值
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "BOS_SelectNoteTemplate";
            parameter.ParentPageId = this.View.PageId;
            parameter.CustomParams.Add("formId", this.View.BillBusinessInfo.GetForm().Id);
            //显示动态表单，因为【选择模板】动态表单是模态，所以必须指定回调函数
            this.View.ShowForm(parameter, delegate(FormResult res) { List<string> strs = res.ReturnData as List<string>; if (strs != null) strTemplateIDs = strs; });
            return strTemplateIDs;
        }

        private void Process(PrintExportInfo pExInfo)
        {
            // When the layout has an FProgressBar element, a progress form is shown and the export
            // runs in the background. Without it, Export runs synchronously on the request.
            var processBar = this.View.LayoutInfo.GetAppearance("FProgressBar");
            if (processBar != null)
            {
                DynamicFormShowParameter progressFormParameter = null;

                // A system report, cross report or list model is marked busy, and the progress
                // form's close callback clears the flag. Any other model gets ShowProcessForm with
                // an empty callback.
                if (this.View.Model is ISysReportModelService)
                {
                    var modelTmp = (ISysReportModelService)this.View.Model;
                    modelTmp.IsBusy = true;
                    progressFormParameter = ViewUtils.ShowProcessFormDefault
                        (
                            this.View,
                            delegate(FormResult r1)
                            {
                                modelTmp.IsBusy = false;
                            },
                            true,
                            ResManager.LoadKDString("正在导出文件", "002012030025360", SubSystemType.BOS)
                        );
                }
                else if (this.View.Model is ICrossReportModelService)
                {
                    var modelTmp = (ICrossReportModelService)this.View.Model;
                    modelTmp.IsBusy = true;
                    progressFormParameter = ViewUtils.ShowProcessFormDefault
                        (
                            this.View,
                            delegate(FormResult r1)
                            {
                                modelTmp.IsBusy = false;
                            },
                            true,
                            ResManager.LoadKDString("正在导出文件", "002012030025360", SubSystemType.BOS)
                        );
                }

                else if (this.View.Model is IListModelService)
                {
                    var modelTmp = (IListModelService)this.View.Model;
                    modelTmp.IsBusy = true;
                    progressFormParameter = ViewUtils.ShowProcessFormDefault
                        (
                            this.View,
                            delegate(FormResult r1)
                            {
                                modelTmp.IsBusy = false;
                            },
                            true,
                            ResManager.LoadKDString("正在导出文件", "002012030025360", SubSystemType.BOS
                        )
                    );
                }
                else
                {
                    progressFormParameter = ViewUtils.ShowProcessForm
                        (
                            this.View,
                            delegate(FormResult r1)
                            {
                            },
                            true,
                            ResManager.LoadKDString("正在导出文件", "002012030025360", SubSystemType.BOS)
                        );
                }
                var progressBar = this.View.GetControl<ProgressBar>("FProgressBar");
                if (progressBar != null)
                {
                    progressBar.Start(1);
                   
                    // HttpContext.Current is bound to the request thread, so it is captured here
                    // and set again on the worker, because Export calls
                    // HttpContext.Current.Server.MapPath.
                    var ctx = System.Web.HttpContext.Current;
                    KDThread.MainWorker.QuequeTask(this.View.Context,
                        () =>
                        {
                            System.Web.HttpContext.Current = ctx;
                            try
                            {
                                Export(pExInfo);
                                // Setting the rate to 100 and sending the view's actions pushes
                                // completion to the client; the failure path does the same.
                                this.View.Session["ProcessRateValue"] = 100;
                                this.View.SendDynamicFormAction(this.View);
                            }
                            catch (Exception e1)
                            {
                                this.View.Session["ProcessRateValue"] = 100;
                                this.View.ShowErrMessage(e1.StackTrace, e1.Message, MessageBoxType.Advise);
                                // On failure, the progress form is found by its PageId and closed,
                                // and the close is sent to the client.
                                IDynamicFormView view = this.View.GetView(progressFormParameter.PageId);
                                if (view != null)
                                {
                                    view.Close();
                                    this.View.SendDynamicFormAction(view);
                                }
                            }
                        },
                        ar =>
                        {
                            // Logs only exceptions that escape the task body. Exceptions inside
                            // Export are caught there and never reach this callback.
                            if (!ar.Success && ar.Exception != null)
                            {
                                Logger.Error("PrintExport", "执行导出操作出错。", ar.Exception);
                            }
                        });
                }
                else
                {
                    // With no progress-bar control, the rate is set to 100 first and the export
                    // runs synchronously.
                    this.View.Session["ProcessRateValue"] = 100;
                    Export(pExInfo);
                }
            }
            else
            {
                Export(pExInfo);
            }

        }
        
        private void Export(PrintExportInfo pExInfo)
        {
            // ProcessTips first reports waiting in the print queue and is switched to "generating
            // file" once a slot is obtained.
            this.View.Session["ProcessTips"] = ResManager.LoadKDString("正在进行套打导出排队，请耐心等待。", "002012030034580", SubSystemType.BOS);
            PrintUtil.PrintTask task = null;
            // Waits up to 5000 ms for a print-queue slot. On timeout it shows the current queue
            // size and returns without creating any file or task to release.
            if (!PrintUtil.CreatePrintTaskWithTimeOut(this.View, (int)TimeSpan.FromSeconds(5).TotalMilliseconds, out task))
            {
                string errorMsg = string.Format("{0}\r\n{1}", ResManager.LoadKDString("等待排队超时，请稍后重试", "002012030034581", SubSystemType.BOS), $"当前排队个数:{PrintUtil.GetQueueSize(this.View.Context)}");
                this.View.ShowMessage(errorMsg);
                return;
            }
            this.View.Session["ProcessTips"] = ResManager.LoadKDString("正在生成套打导出文件，请耐心等待。", "002012030034579", SubSystemType.BOS);
            try
            {
                var physicalFilePath = "~" + PathUtils.GetServerPath(KeyConst.TEMPFILEPATH);
                System.Web.HttpContext.Current.Server.MapPath(physicalFilePath);
                // The file name is the localized "套打" label, the form name with "+" removed, and a
                // yyyyMMddHHmmssff timestamp joined by underscores. The extension is the FileType
                // enum value's name, and the whole name is then made valid by GetValidFileName.
                string fileName = string.Format("{0}_{1}_{2}", ResManager.LoadKDString("套打", "002012030025359", SubSystemType.BOS), 
                        this.View.BillBusinessInfo.GetForm().Name.ToString().Replace("+", string.Empty),
                        DateTime.Now.ToString("yyyyMMddHHmmssff"));
                fileName = fileName + "." + pExInfo.FileType;
                fileName = PathUtils.GetValidFileName(fileName);

                string filePath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName);
                string downloadDir = string.Empty;
                pExInfo.FilePath = filePath;
                // The export's own Id is used as its dynamic output directory.
                pExInfo.ExportDynamicDirectory = pExInfo.Id;
                var exportableView = this.View as IDynamicFormViewService;
                if(exportableView != null)
                {
                    // Rendering runs only for views implementing IDynamicFormViewService; the
                    // results are read back from ExportFileInfos.
                    exportableView.ExportNotePrint(pExInfo);
                }

                if (pExInfo.ExportFileInfos == null || pExInfo.ExportFileInfos.Count <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("没有生成文件", "002012030033919", SubSystemType.BOS, new object[0]), "");
                    return;
                }
                // Only the first generated file is offered for download.
                var fileInfo = pExInfo.ExportFileInfos[0];
                // The directory is passed to the download form only when the file's service
                // directory is set and differs from the default temp path.
                if (fileInfo.FileServiceDirectory != null && fileInfo.FileServiceDirectory != KeyConst.TEMPFILEPATH)
                {
                    downloadDir = fileInfo.FileServiceDirectory;
                }
                DownLoadFile(fileInfo.FileServicePath, downloadDir);
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and logged; the finally block then releases the
                // queue slot.
                this.View.ShowErrMessage(ex.StackTrace, ex.Message, MessageBoxType.Advise);
                Logger.Error("PrintExport", "执行导出操作出错。", ex);
            }
            finally
            {
                if (task != null)
                {
                    // The print task is released through SetComplete(false) after both success and
                    // failure.
                    task.SetComplete(false);
                }
            }
        }
    }
}
