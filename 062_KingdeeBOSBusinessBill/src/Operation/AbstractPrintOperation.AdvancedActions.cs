/*
 * Turns a set of selected bill ids into printing work along several routes: WN report templates
 * (DoWNReportAction chooses the interactive, standard-advanced or normal path), advanced-condition
 * print jobs built from per-setting filters, a coded note-print client action, and Excel print or
 * export. Every route first runs the bills through CheckBatchPrint2 and keeps only those whose
 * ValidationResult reports success. The routes then group the surviving bill ids, either by WN
 * template id into comma-joined strings or by advanced setting into PrintJob objects. With a
 * single group the report opens directly in a new main tab. With several groups the grouped data
 * goes to the modal BOS_StandardPrintList form. Excel routes may first open selection or
 * export-setting forms and continue only inside those forms' callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.WNReport;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 打印类操作的抽象类
    /// </summary>
    public abstract partial class AbstractPrintOperation : AbstractDynamicFormOperation
    {
        #region  专业版 Word打印

        #region DoNormalReportActionWN

        /// <summary>
        /// Picks a WN template for each printable bill from its bill type settings and groups the
        /// bills by template. It either opens the one report directly or hands all groups to a list
        /// form.
        /// </summary>
        protected internal void DoNormalReportAction(string[] billIds, string printType, bool isGetSelectedEtyId)
        {
            /*为批量套打过滤单据标识*/
            List<ValidationResult> successList = CheckBatchPrint2(billIds);
            // A null validation list ends the method silently, with no message shown to the user.
            if (successList == null)
            {
                return;
            }
            List<ValidationResult> allSuccess = successList.FindAll(p => p.IsSuccess);
            // When no bill passed validation, every result is listed with its bill number and
            // message in one warning, including results for bills that failed for different
            // reasons.
            if (allSuccess.Count <= 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (ValidationResult item in successList)
                {
                    sb.AppendLine(string.Format(ResManager.LoadKDString("编号为{0}的单据,{1}", "002012030033541", SubSystemType.BOS, new object[0]), item.BillNo, item.Message));
                }
                View.ShowWarnningMessage(sb.ToString(), "", MessageBoxOptions.Default, null, MessageBoxType.NormalMessage);
                return;
            }

            // Maps a template id to a comma-terminated id list. For example, bills A and B on
            // template T1 and bill C on T2 give {T1: "A,B,", T2: "C,"}.
            Dictionary<string, StringBuilder> ht = new Dictionary<string, StringBuilder>();
            BillTypeField billTypeField = this.View.BillBusinessInfo.GetBillTypeField();

            // The settings dictionary is loaded once here and reused for every bill in the loop
            // below.
            Dictionary<string, BillTypeSetting> billTypeSettingsDic = GetBillTypeSetting();

            foreach (ValidationResult item in allSuccess)
            {
                DynamicObject btp = null;
                if ((billTypeField != null) && (billTypeField.BillTypeInfo != null))
                {
                    // Finds the bill type entry whose Id string equals the bill's type id. Whether
                    // one was found is passed on to the template lookup.
                    btp = billTypeField.BillTypeInfo.Find(p => (p["Id"]).ToString().Equals(item.BillTypeId));
                }
                var reportTplStr = GetWNTemplateIdBySetting(billTypeSettingsDic, item.BillTypeId, btp != null);//获取套打模板

                // A bill whose bill type yields no WN template is skipped without any per-bill
                // message. Only the case where every bill is skipped produces the warning below.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(reportTplStr))
                {
                    if (!ht.ContainsKey(reportTplStr))
                    {
                        ht[reportTplStr] = new StringBuilder();
                    }
                    // Every id is followed by a comma, so the built string always ends with one.
                    // ReportTemplateOperation trims it, and the multi-template branch trims it
                    // before building the list data.
                    ht[reportTplStr].Append(item.BillId).Append(',');
                }
            }

            if (ht.Count == 0)
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("无法进行套打，检查对应单据的单据类型模板设置是否没有设置套打模板", "002012030033542", SubSystemType.BOS, new object[0]), "", MessageBoxOptions.Default, null, MessageBoxType.NormalMessage);
                return;
            }
            // An exact, case-sensitive match on the Print constant. Any other printType, preview
            // included, opens the report without the print button.
            bool isPrint = printType == AbstractPrintOperation.Print;
            // With only one template there is nothing to choose, so the report opens straight
            // away. The loop runs exactly once.
            if (ht.Count == 1)
            {
                foreach (KeyValuePair<string, StringBuilder> item in ht)
                {
                    if (isGetSelectedEtyId)
                    {
                        ReportTemplateOperationBySelectedEtys(item.Value.ToString(), item.Key, false, isPrint, null);
                    }
                    else
                    {
                        ReportTemplateOperation(item.Value.ToString(), item.Key, false, isPrint, null);
                    }
                }

                return;
            }

            // The trailing commas are removed here because the list form receives the raw strings.
            // In the example above the data becomes {T1: "A,B", T2: "C"}.
            Dictionary<string, string> data = ht.ToDictionary(x => x.Key, x => x.Value.ToString().TrimEnd(','));
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "BOS_StandardPrintList";
            param.OpenStyle.ShowType = ShowType.Modal;
            param.PageId = Guid.NewGuid().ToString();
            param.CustomComplexParams.Add("data", data);
            param.CustomComplexParams.Add("isPrint", isPrint);
            param.CustomComplexParams.Add("isGetSelectedEtyId", isGetSelectedEtyId);

            // Selected entry rows are resolved once over the ids of all templates joined with
            // commas. The resulting entity key and ids go to the list form alongside the grouped
            // data.
            if (isGetSelectedEtyId)
            {
                string entryEntityKey = string.Empty;
                var selectedEtyIds = SetSelectedEtyIds(string.Join(",", data.Values.ToArray()), out entryEntityKey);

                param.CustomComplexParams.Add("entryEntityKey", entryEntityKey);
                param.CustomComplexParams.Add("selectedEtyIds", selectedEtyIds);
            }
            View.ShowForm(param);
        }
        #endregion

        /// <summary>
        /// 套打高级设置方式
        /// </summary>
        public virtual void DoAdvancedAction(string[] billIDs, string printType, bool isGetSelectedEtyId, string printOptName = null)
        {

            // Collects the PrintJobs built per setting or per group. The sequence-mode job is kept
            // apart in fistPrintJob and appended only after reordering.
            List<PrintJob> list = new List<PrintJob>();
            PrintJob fistPrintJob = null;//存储排序的打印任务
            /*高级条件设置*/
            List<AdvantageSetting> advantageSettingList = GetAdvantageSetting();

            // In sequence mode every setting's items are merged into one job and later put back in
            // input order, instead of producing one job per setting.
            bool isPrintBillBySequence = IsPrintBillBySequence(printType, advantageSettingList);

            bool isPrintFirstFilter = this.IsPrintFirstFilter;
            /*使用方案要打印的单据标识*/
            List<string> firstFilterBillIds = new List<string>();
            List<string> billIdList = billIDs.ToList();
            List<ValidationResult> successList = CheckBatchPrint2(billIDs);
            // Only the first ValidationResult per bill id is kept. canPrint becomes true as soon
            // as any of those kept results succeeded.
            Dictionary<string, ValidationResult> billIdKeyDict = new Dictionary<string, ValidationResult>();
            bool canPrint = false;

            foreach (ValidationResult item in successList)
            {
                if (!billIdKeyDict.ContainsKey(item.BillId))
                {
                    canPrint |= item.IsSuccess;
                    billIdKeyDict[item.BillId] = item;
                }
            }

            // No kept result succeeded, so the warning lists every validation result, including
            // duplicates that were not kept.
            if (!canPrint)
            {
                StringBuilder sb = new StringBuilder();
                foreach (ValidationResult item in successList)
                {
                    sb.AppendLine(string.Format(ResManager.LoadKDString("编号为{0}的单据,{1}", "002012030033541", SubSystemType.BOS, new object[0]), item.BillNo, item.Message));
                }
                View.ShowWarnningMessage(sb.ToString(), "", MessageBoxOptions.Default, null, MessageBoxType.NormalMessage);
                return;
            }
            foreach (AdvantageSetting item in advantageSettingList)
            {
                // Filters against billIdList, which shrinks as bills reach their print limit.
                // Later settings therefore do not see bills that were exhausted by earlier ones.
                string[] partBillIds = ValidateByFilter(billIdList, item.FilterString);
                //判断该打印方案是否开启了先查询设置
                if (isPrintFirstFilter && partBillIds != null && partBillIds.Length > 0)
                {
                    partBillIds = partBillIds.Where(p => !firstFilterBillIds.Contains(p)).ToArray();
                    firstFilterBillIds.AddRange(partBillIds);
                }
                if (partBillIds == null || partBillIds.Length == 0)
                {
                    continue;
                }
                List<ValidationResult> resultList = new List<ValidationResult>();
                foreach (string partId in partBillIds)
                {
                    // Bills with no kept validation result, or with a failed one, are dropped from
                    // this setting.
                    if (!billIdKeyDict.ContainsKey(partId) || !billIdKeyDict[partId].IsSuccess)
                    {
                        continue;
                    }

                    resultList.Add(billIdKeyDict[partId]);
                }
                if (resultList.Count == 0)
                {
                    continue;
                }
                List<PrintJobItem> jobItemList = new List<PrintJobItem>();
                foreach (ValidationResult result in resultList)
                {
                    // An item is created unless the print count is controlled, the maximum is
                    // nonzero and the maximum has already been reached. A maximum of 0 means
                    // unlimited.
                    if (!result.IsControlPrintCount || result.MaxPrintCount == 0 || result.PrintedCount != result.MaxPrintCount)
                    {
                        PrintJobItem jobItem = new PrintJobItem(result.BillId, item.TemplateId, result.BillTypeId);
                        jobItem.EtySortSql = item.EtySortSql;
                        if (isGetSelectedEtyId)
                        {
                            SetSelectEntry(jobItem);
                        }

                        jobItem.UsePaperInfo = item.UsePaperInfo;
                        if (item.UsePaperInfo)
                        {
                            SetRunTimePaperInfo(jobItem);
                        }

                        jobItem.IgnoreVerification = result.ValidateIgnoreType;
                        jobItem.DocStatus = result.DocStatus;
                        jobItem.LogValue = result.BillNo;
                        jobItemList.Add(jobItem);
                        // This print uses the last allowed copy, so the bill is taken out of the
                        // filter input for later settings. For example, max 3 and printed 2 gives
                        // 3 - 2 = 1, so the bill is removed and printed becomes 3.
                        if (result.IsControlPrintCount && result.MaxPrintCount - result.PrintedCount == 1)
                        {
                            billIdList.Remove(result.BillId);
                        }
                        // The count is raised on the shared ValidationResult held in
                        // billIdKeyDict, so later settings in this loop see the updated count.
                        result.PrintedCount += 1;
                    }
                }

                if (isPrintBillBySequence)
                {
                    if (fistPrintJob == null)
                    {
                        // The first setting that contributes items supplies the template and job
                        // options for the merged job. Later settings only add their items to it.
                        fistPrintJob = CreatPrintJob(item, printType, jobItemList);
                    }
                    else
                    {
                        fistPrintJob.PrintJobItems.AddRange(jobItemList);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(item.GroupString))
                {
                    // BillGroupBy returns one comma-joined id string per group. Each group becomes
                    // its own job, built from this setting's items whose bill id is in the group.
                    List<string> groupbyList = this.BillGroupBy(item.GroupString, resultList.Select(p => p.BillId).ToArray(), item.GroupSortString);
                    if (groupbyList != null && groupbyList.Count > 0)
                    {
                        foreach (string keyValue in groupbyList)
                        {
                            string[] ids = keyValue.Split(',');
                            List<PrintJobItem> printItemList = jobItemList.Where(p => ids.Contains(p.BillId)).ToList();
                            if (printItemList != null)
                            {
                                PrintJob job = CreatPrintJob(item, printType, printItemList);

                                // A job that holds more than one bill is marked for merged
                                // printing.
                                if (printItemList.Count > 1)
                                {
                                    job.IsMergedPrint = true;
                                }

                                if (job != null)
                                {
                                    list.Add(job);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Grouping produced no groups, so all of this setting's items fall back
                        // into a single job.
                        if (jobItemList.Count > 0)
                        {
                            PrintJob job1 = CreatPrintJob(item, printType, jobItemList);
                            list.Add(job1);
                        }
                    }

                }
                else if (jobItemList.Count > 0)
                {
                    PrintJob job2 = CreatPrintJob(item, printType, jobItemList);
                    list.Add(job2);
                }
            }

            // Items in the merged job are reordered to follow billIDs. For example, input [B1, B2]
            // with setting 1 yielding B2 and setting 2 yielding B1 gives items [B2, B1], which
            // become [B1, B2].
            if (isPrintBillBySequence && fistPrintJob != null)
            {
                List<PrintJobItem> sortJobItem = new List<PrintJobItem>();

                foreach (string billId in billIDs)
                {

                    List<PrintJobItem> tmpList = fistPrintJob.PrintJobItems.FindAll(p => billId.Equals(p.BillId));

                    if (tmpList != null && tmpList.Count > 0)
                    {
                        sortJobItem.AddRange(tmpList);
                    }
                }

                fistPrintJob.PrintJobItems = sortJobItem;
                list.Add(fistPrintJob);
            }
            // Nothing survived the filters and print limits, so an error is shown instead of
            // printing.
            if (list.Count == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("没有符合条件的数据", "002012030026833", SubSystemType.BOS, new object[0]), "", MessageBoxType.Notice);
                return;
            }
            // The event args wrap every collected job. Page totals are computed on them before the
            // log entry is written.
            BeforeNotePrintEventArgs beforeNotePrintEventArgs = CreateBeforeNoePrintEventArgs(list, printType, null, null);
            //将单据总页数事先做掉
            PreparePageNumber(beforeNotePrintEventArgs);
            WriteLog(ResManager.LoadKDString("按照高级条件筛选连续套打所有单据.",
                                             "002012030026835", SubSystemType.BOS, new object[] { }), "");
        }
        /// <summary>
        /// 编码内置打印模板的操作
        /// </summary>
        /// <param name="printJobId">PrintJob的Id</param>
        /// <param name="printType">打印类型：“Print”或“Preview”</param>
        /// <param name="printer">打印机地址</param>
        /// <param name="printBarName">打印条名称</param>
        [Obsolete]
        public void NoteTemplateOperation(string printJobId, string printType, object printer = null, string printBarName = null)
        {
            // Builds the client action payload with the page id, print job id and the raw
            // printType as the action.
            JSONObject arg = new JSONObject();
            arg.Put("pageID", View.PageId);
            arg.Put("printJobId", printJobId);
            arg.Put("action", printType);

            string callBackAction = string.Empty;
            // Preview and PrintMergePreview map to the printPreview client action and also carry
            // the print bar name. The comparison ignores case.
            if (StringUtils.EqualsIgnoreCase(printType, AbstractPrintOperation.Preview) || StringUtils.EqualsIgnoreCase(printType, "PrintMergePreview"))
            {
                callBackAction = "printPreview";
                arg.Put("printBarName", printBarName);
            }
            else if (StringUtils.EqualsIgnoreCase(printType, AbstractPrintOperation.Print) || StringUtils.EqualsIgnoreCase(printType, "PrintMerge"))
            {
                callBackAction = AbstractPrintOperation.Print;
            }
            // A null or empty printer becomes an empty address string. Otherwise the printer value
            // is converted to a string.
            arg.Put("printerAddress", ObjectUtils.IsNullOrEmpty(printer) ? string.Empty : Convert.ToString(printer));

            View.AddAction(callBackAction, arg);
        }

        /// <summary>
        /// 显示专业版SSRS套打模板
        /// </summary>
        /// <param name="billID">单据ID</param>
        /// <param name="rptValue">套打模板标识</param>
        /// <param name="isShowFilter">是否显示报表的过滤器</param> 
        /// <param name="isPrint">是否显示报表窗口的打印按钮</param>
        /// <param name="showType">打开方式</param>
        public void ReportTemplateOperation(string billID, string rptValue, bool isShowFilter, bool isPrint = false, Enum showType = null)
        {
            // Opens the WN preview report in a new main tab, whatever showType is passed.
            WNReportShowParameter showParam = new WNReportShowParameter();
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // Both strings are stripped of trailing commas, so callers may pass a comma-terminated
            // id list such as "A,B,".
            showParam.FormId = rptValue.TrimEnd(',');
            showParam.BillID = billID.TrimEnd(',');
            showParam.ReporType = BOSEnums.Enu_DevReportType.WNPreview;
            showParam.IsShowFilter = isShowFilter;
            showParam.IsPrint = isPrint;

            View.ShowForm(showParam);
        }

        /// <summary>
        /// 显示专业版SSRS套打模板
        /// </summary>
        /// <param name="billID">单据ID</param>
        /// <param name="isPrint">是否显示报表窗口的打印按钮</param>
        /// <param name="showType">打开方式</param>
        /// <param name="isShowFilter">是否显示报表的过滤器</param>
        /// <param name="rptValue">套打模板标识</param>
        public void ReportTemplateOperationBySelectedEtys(string billID, string rptValue, bool isShowFilter, bool isPrint = false, Enum showType = null)
        {
            // Same report setup as ReportTemplateOperation, but flagged to print only the selected
            // entry rows.
            WNReportShowParameter showParam = new WNReportShowParameter();
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            showParam.FormId = rptValue.TrimEnd(',');
            showParam.BillID = billID.TrimEnd(',');
            showParam.ReporType = BOSEnums.Enu_DevReportType.WNPreview;
            showParam.IsShowFilter = isShowFilter;
            showParam.IsPrint = isPrint;
            showParam.IsSelectedEtyId = true;

            string entryEntityKey = string.Empty;
            // Entry selection is resolved from the untrimmed id string. It yields the entry entity
            // key and the selected entry ids given to the report.
            var selectedEtyIds = SetSelectedEtyIds(billID, out entryEntityKey);

            showParam.EntryEntityKey = entryEntityKey;
            showParam.SelectedEtyIds = selectedEtyIds;

            View.ShowForm(showParam);
        }

        #region  执行WN套打操作
        /// <summary>
        /// 执行WN套打操作
        /// </summary>
        /// <param name="billIDs">单据</param>
        /// <param name="printType">打印类型(preview，print)</param>
        protected internal void DoWNReportAction(string[] billIDs, string printType, bool isGetSelectedEtyId = false)
        {
            //选择已有报表的相关设置：
            bool advanceSetting = GetSelectTemplateParm();
            // Interactive template selection takes precedence. Otherwise the standard advanced
            // setting is used if enabled, and the per-bill-type normal route is the fallback.
            if (advanceSetting)
            {
                DoInteractiveReportAction(billIDs, printType, isGetSelectedEtyId);
            }
            else
            {
                if (IsStandardAdvancedSetting)
                {
                    DoStandardAdvancedAction(billIDs, printType, isGetSelectedEtyId);
                }
                else
                {
                    DoNormalReportAction(billIDs, printType, isGetSelectedEtyId);
                }
            }
        }
        #endregion
        #endregion

        #region  标准的连续套打操作
        /// <summary>
        /// 标准的连续套打设置
        /// </summary>
        public virtual void DoStandardAdvancedAction(string[] billIDs, string printType, bool isGetSelectedEtyId = false, string printOptName = null)
        {
            /*高级条件设置*/
            List<AdvantageSetting> advantageSettingList = GetStandardAdvantageSetting();
            // Like DoAdvancedAction, this filters bills per setting, but its output is a template
            // id mapped to a comma-joined id string rather than PrintJobs.
            List<string> billIdList = billIDs.ToList();
            List<PrintJobItem> jobItemList = new List<PrintJobItem>();
            Dictionary<string, string> printTemplateAndBills = new Dictionary<string, string>();
            // The validation list is not checked for all-failed here. In that case no bill passes
            // the per-setting checks, and the method ends with the no-data error.
            List<ValidationResult> successList = CheckBatchPrint2(billIDs);
            Dictionary<string, ValidationResult> billIdKeyDict = new Dictionary<string, ValidationResult>();
            foreach (ValidationResult item in successList)
            {
                if (!billIdKeyDict.ContainsKey(item.BillId))
                {
                    billIdKeyDict[item.BillId] = item;
                }
            }
            foreach (AdvantageSetting item in advantageSettingList)
            {
                // Bills are not claimed by the first matching setting here. A bill that matches
                // two settings is listed under both templates.
                string[] partBillIds = ValidateByFilter(billIdList, item.FilterString);
                if (partBillIds == null || partBillIds.Length == 0)
                {
                    continue;
                }

                List<ValidationResult> resultList = new List<ValidationResult>();
                foreach (string partId in partBillIds)
                {
                    if (!billIdKeyDict.ContainsKey(partId) || !billIdKeyDict[partId].IsSuccess)
                    {
                        continue;
                    }

                    resultList.Add(billIdKeyDict[partId]);
                }
                if (resultList.Count == 0)
                {
                    continue;
                }

                StringBuilder canPrintIds = new StringBuilder();
                foreach (ValidationResult result in resultList)
                {
                    // Every successful bill gets an item. Unlike the advanced route, there is no
                    // check that skips bills already at their print maximum.
                    PrintJobItem jobItem = new PrintJobItem(result.BillId, item.TemplateId, result.BillTypeId);
                    jobItem.EtySortSql = item.EtySortSql;
                    if (isGetSelectedEtyId)
                    {
                        SetSelectEntry(jobItem);
                    }
                    jobItem.DocStatus = result.DocStatus;
                    jobItem.LogValue = result.BillNo;
                    jobItemList.Add(jobItem);
                    // Removes a bill from the filter input once this print uses its last allowed
                    // copy. The shared PrintedCount is then raised for later settings.
                    if (result.IsControlPrintCount && result.MaxPrintCount - result.PrintedCount == 1)
                    {
                        billIdList.Remove(result.BillId);
                    }
                    result.PrintedCount += 1;
                    canPrintIds.Append(jobItem.BillId);
                    canPrintIds.Append(",");
                }

                if (canPrintIds.Length > 0)
                {
                    // Settings that share a template append to its entry. Setting 1 on T1 with A,B
                    // and setting 2 on T1 with C give "A,B,C", and a bill matched by both appears
                    // twice.
                    if (printTemplateAndBills.ContainsKey(item.TemplateId))
                    {
                        printTemplateAndBills[item.TemplateId] = string.Format("{0},{1}",
                                printTemplateAndBills[item.TemplateId], canPrintIds.ToString().TrimEnd(','));
                    }
                    else
                    {
                        printTemplateAndBills[item.TemplateId] = canPrintIds.ToString().TrimEnd(',');
                    }
                }
            }

            if (printTemplateAndBills.Count == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("没有符合条件的数据", "002012030026833", SubSystemType.BOS, new object[0]), "", MessageBoxType.Notice);
                return;
            }

            bool isPrint = printType == AbstractPrintOperation.Print;
            // A single template opens the report directly. Several templates go to the list form,
            // exactly as in DoNormalReportAction.
            if (printTemplateAndBills.Count == 1)
            {
                foreach (KeyValuePair<string, string> item in printTemplateAndBills)
                {
                    if (isGetSelectedEtyId)
                    {
                        ReportTemplateOperationBySelectedEtys(item.Value, item.Key, false, isPrint, null);
                    }
                    else
                    {
                        ReportTemplateOperation(item.Value, item.Key, false, isPrint, null);
                    }
                }

                return;
            }

            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "BOS_StandardPrintList";
            param.OpenStyle.ShowType = ShowType.Modal;
            param.PageId = Guid.NewGuid().ToString();
            param.CustomComplexParams.Add("data", printTemplateAndBills);
            param.CustomComplexParams.Add("isPrint", isPrint);
            param.CustomComplexParams.Add("isGetSelectedEtyId", isGetSelectedEtyId);

            if (isGetSelectedEtyId)
            {
                string entryEntityKey = string.Empty;
                // Entry selection is computed over the ids of all templates joined with commas and
                // passed to the list form.
                var selectedEtyIds = SetSelectedEtyIds(string.Join(",", printTemplateAndBills.Values.ToArray()), out entryEntityKey);

                param.CustomComplexParams.Add("entryEntityKey", entryEntityKey);
                param.CustomComplexParams.Add("selectedEtyIds", selectedEtyIds);
            }
            View.ShowForm(param);
        }
        #endregion

        #region excel打印

        /// <summary>
        /// 执行excel打印操作
        /// </summary>
        /// <param name="action">执行操作类型</param>
        /// <param name="billIDs">单据标识</param>
        protected internal void DoExcelPrintAction(ExcelPrintAction action, string[] billIDs)
        {
            Action<FormResult> actionFun = null;
            bool isExport = false;
            // Exporting the structure applies only when the view is a list view. On other views,
            // ExportStruMode follows the non-export path.
            isExport = (action == ExcelPrintAction.ExportStruMode
                        && this.View is IListView);

            //Excel打印设置是否支持选择模板
            if (this.IsShowSelectionTemplate)
            {
                // 是否支持选择模板
                DoSelectExcelPrintAction(action, billIDs, isExport);
            }
            else
            {
                if (isExport)
                {
                    string formKey = "BOS_ExcelExportSetting";
                    // The export-setting form returns the fields to export as a JSONObject. Any
                    // other or null return, such as closing the form, ends the flow without
                    // printing.
                    actionFun = (FormResult exportRes) =>
                    {
                        // 回传数据，是需要导出的字段标识
                        JSONObject objData = exportRes.ReturnData as JSONObject;
                        if (objData != null)
                        {
                            DoExcelPrintActionEx(action, billIDs, objData);
                        }
                    };
                    DoShowDynamicForm(formKey, actionFun);
                }
                else
                {
                    DoExcelPrintActionEx(action, billIDs);
                }
            }
        }

        /// <summary>
        /// 按是否启用Excel高级设置执行打印
        /// </summary>
        /// <param name="action">执行操作类型</param>
        /// <param name="billIDs">单据标识</param>
        /// <param name="objData">需要导出的字段标识</param>
        private void DoExcelPrintActionEx(ExcelPrintAction action, string[] billIDs, JSONObject objData = null)
        {
            // IsExcelAdvancedSetting alone picks the route. objData stays null for plain printing
            // and carries the chosen fields when exporting.
            if (this.IsExcelAdvancedSetting)
            {
                DoAdvancedExcelPrintAction(action, billIDs, objData);
            }
            else
            {
                DoNormalExcelPrintAction(action, billIDs, objData);
            }
        }

        /// <summary>
        /// 弹出窗口
        /// </summary>
        /// <param name="formKey">窗口标识</param>
        /// <param name="actionFun">回传方法</param>
        private void DoShowDynamicForm(string formKey, Action<FormResult> actionFun)
        {
            // Opens the form in a new main tab under the current page and passes the current
            // form's id as formId. The callback receives the form's result when it closes.
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = formKey;
            param.ParentPageId = this.View.PageId;
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            param.CustomParams.Add("formId", this.View.BillBusinessInfo.GetForm().Id);
            this.View.ShowForm(param, actionFun);
        }

        /// <summary>
        /// 确认选择的模板后导出
        /// </summary>
        /// <param name="action">打印或导出</param>
        /// <param name="billIDs">单据ｉｄ</param>
        /// <param name="isExport">是否执行导出操作</param>
        private void DoSelectExcelPrintAction(ExcelPrintAction action,
                                                    string[] billIDs, bool isExport = false)
        {
            string formKey = "BOS_SelectExcelTemplate";
            // Everything after the template choice runs in this callback. If no template list is
            // returned, or it is empty, nothing is validated or printed.
            this.DoShowDynamicForm(formKey, (FormResult res) =>
            {
                // 选择的模板
                List<string> templatesIdList = res.ReturnData as List<string>;

                if (templatesIdList != null && templatesIdList.Count > 0)
                {
                    // Bills are validated only after templates are chosen. A null validation list
                    // ends the flow silently.
                    List<ValidationResult> validList = CheckBatchPrint2(billIDs);
                    if (validList == null)
                    {
                        return;
                    }
                    List<ValidationResult> successList = validList.FindAll(p => p.IsSuccess);
                    if (successList.Count <= 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (ValidationResult item in validList)
                        {
                            sb.AppendLine(string.Format(ResManager.LoadKDString("编号为{0}的单据,{1}", "002012030033541",
                                SubSystemType.BOS, new object[0]), item.BillNo, item.Message));
                        }
                        View.ShowWarnningMessage(sb.ToString(), "", MessageBoxOptions.Default, null, MessageBoxType.NormalMessage);
                        return;
                    }
                    //构造打印模板和单据映射
                    Dictionary<string, List<string>> printMaps = new Dictionary<string, List<string>>();
                    List<string> billList = successList.Select(p => p.BillId).ToList();
                    // Every chosen template maps to the same list instance holding the ids that
                    // passed the validation above.
                    templatesIdList.ForEach(key => printMaps[key] = billList);

                    // Exporting needs a second dialog for the field choice. Printing goes straight
                    // to DoBaseExcelPrintAction with the template-to-bills map.
                    if (isExport)
                    {
                        string exportFormKey = "BOS_ExcelExportSetting";
                        Action<FormResult> actionFun = (FormResult exportRes) =>
                        {
                            JSONObject objData = exportRes.ReturnData as JSONObject;
                            if (objData != null)
                            {
                                DoBaseExcelPrintAction(action, printMaps, objData);
                            }
                        };
                        DoShowDynamicForm(exportFormKey, actionFun);                        
                    }
                    else
                    {
                        DoBaseExcelPrintAction(action, printMaps);
                    }

                }
            });
        }
        #endregion
    }
}
