/*
 * Builds print jobs for one or more bills and hands them to a modal print-processing form, along
 * three entry paths. The interactive path asks the user to pick entries in a selection form and
 * pairs every bill with every pick. The advanced path walks the configured advanced settings,
 * filtering and permission-checking the bills for each setting. The normal path makes one job per
 * printable item returned by the base class. Every path ends in DoPrintProcess. The interactive
 * and normal paths write a print log, while the advanced path writes a general log entry instead.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Business.Bill.Operation
{
    [Description("连续套打操作。")]
    public class PatchSelectedPrintQuick : AbstractListPrintOperation
    {
        public PatchSelectedPrintQuick() : base(PrintOperationType.Print, true, false) { }

        public override IFormOperation GetNewInstance()
        {
            return new PatchSelectedPrintQuick();
        }
        public override void DoInteractiveAction(string[] billIDs, string printType, bool isGetSelectedEtyId)
        {
            #region 打开连续套打选择表单
            // Opens the template selection form with the current form id as a parameter. All job
            // building happens in the callback after the user closes it, and nothing is printed
            // when the returned data is not a list of strings.
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "BOS_SelectNoteTemplate";
            param.ParentPageId = this.View.PageId;
            param.CustomParams.Add("formId", this.View.BillBusinessInfo.GetForm().Id);
            this.View.ShowForm(param, res =>
            {
                List<string> selectedEntrys = res.ReturnData as List<string>;
                if (selectedEntrys != null)
                {
                    //构造单据与连式套打的打印项明细
                    List<PrintJob> patchSelectedJobs = new List<PrintJob>();
                    Form billForm = this.View.Model.BillBusinessInfo.GetForm();
                    string pkFieldName = billForm.PkFieldName;

                    //获取单据的单据状态、单据类型
                    Field billNoField = this.View.BillBusinessInfo.GetBillNoField();
                    // Fetches status, bill type and bill number rows for all selected ids in one
                    // call, so the loop below only has to look each bill up by primary key.
                    DynamicObjectCollection billCollection = this.GetStatusBillTypeObjs(billIDs, null, null, billNoField);
                    for (int i = 0; i < billIDs.Length; i++)
                    {
                        string billNo = string.Empty;
                        // Matches rows by comparing the primary-key value, as a string, with the
                        // id. When no row matches, or the bill number field is absent or null,
                        // billNo stays empty and the log value is blank.
                        DynamicObject billInfo = billCollection == null ? null : (from p in billCollection where p[pkFieldName].ToString().Equals(billIDs[i]) select p).FirstOrDefault();
                        if (billInfo != null && billNoField != null && billInfo.DynamicObjectType.Properties.ContainsKey(billNoField.Key) && billInfo[billNoField.Key] != null)
                        {
                            billNo = billInfo[billNoField.Key].ToString();
                        }

                        // Builds one job per bill per selected entry, in bill order and then
                        // selection order, and each job holds a single item. For example, 2 bills
                        // and 3 picks give 6 jobs.
                        foreach (string patchedUrl in selectedEntrys)
                        {
                            List<PrintJobItem> jobItems = new List<PrintJobItem>();
                            PrintJobItem jobItem = new PrintJobItem(billIDs[i], patchedUrl);
                            jobItem.LogValue = billNo;
                            jobItems.Add(jobItem);
                            PrintJob job = new PrintJob();
                            job.Id = Guid.NewGuid().ToString();
                            job.FormId = this.View.BillBusinessInfo.GetForm().Id;
                            job.PrintJobItems = jobItems;
                            patchSelectedJobs.Add(job);
                        }
                    }
                    // Printing and logging happen only when at least one job was built. With no
                    // bill ids or no picks, the error message is shown instead.
                    if (patchSelectedJobs.Count > 0)
                    {
                        DoPrintProcess(patchSelectedJobs);
                        this.WritePrintLog(patchSelectedJobs);
                    }
                    else
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("没有符合条件的数据", "002012030026833", SubSystemType.BOS));
                    }
                }
            });
        }
        #endregion

        
        #region 根据筛选条件对连续套打
        public override void DoAdvancedAction(string[] billIDs, string printType, bool isGetSelectedEtyId, string printOptName = null)
        {
            List<PrintJob> printJobList = new List<PrintJob>();
            List<AdvantageSetting> lstAdvantageSetting = this.GetAdvantageSetting();
            // The sequence flag is read from the same advanced settings that drive the loop below,
            // and it decides whether the jobs are reordered after that loop.
            bool IsPrintBillBySeq = this.IsPrintBillBySequence(AbstractPrintOperation.Print, lstAdvantageSetting);
            bool IsPrintFirstFilters = this.IsPrintFirstFilter;
            List<string> firstFilterBillIds = new List<string>();  //已经执行第一次筛选方案的单据
            List<string> areaBillIds = billIDs.ToList();     //据部分高级条件筛选打印的的单据，比如:按区域进行筛选套打，那么就存在部分满足条件可以打印的，部分不满足条件不能打印的
            // Settings are processed in list order. areaBillIds shrinks as bills use up their
            // print allowance, so a later setting can see fewer bills than an earlier one.
            foreach (AdvantageSetting advanced in lstAdvantageSetting)
            {
                string[] normalBillIds = this.ValidateByFilter(areaBillIds, advanced.FilterString);
                if (IsPrintFirstFilters && normalBillIds != null && normalBillIds.Length > 0)
                {
                    // With the first-filter option, each bill prints only under the first setting
                    // whose filter it meets. If setting A matches bills 1 and 2 and setting B
                    // matches bills 2 and 3, B keeps only bill 3.
                    normalBillIds = normalBillIds.Where(p => !firstFilterBillIds.Contains(p)).ToArray();
                    firstFilterBillIds.AddRange(normalBillIds);
                }
                if (normalBillIds != null && normalBillIds.Length != 0)
                {
                    List<ValidationResult> lstResult = new List<ValidationResult>();
            #region 检查打印权限-包括启用套打和打印权限
                    //检查权限-经过此处检查的数据已经满足:1.存在套打; 2.能够打印权限; 3.已经启用套打模板
                    List<ValidationResult> lstValidResult = this.CheckBatchPrint2(normalBillIds);


                    if (lstValidResult != null && lstValidResult.Count > 0)
                    {
                        // Only successful validation results are used. When none succeed, the
                        // setting is skipped silently and its failure messages are not shown.
                        lstResult = lstValidResult.FindAll(p => p.IsSuccess);
                    }
                    if (lstResult.Count == 0)
                    {
                        continue;
                    }
            #endregion
                    // Economize-paper mode puts all passing bills of this setting into a single
                    // job that also carries the flag. Otherwise, each bill gets its own job.
                    if (advanced.IsEconomizePaper)
                    {
                        List<PrintJobItem> printJobItemList = new List<PrintJobItem>();
                        foreach (var result in lstResult)
                        {
                            PrintJobItem printJobItem = new PrintJobItem(result.BillId, advanced.TemplateId, result.BillTypeId) { EtySortSql = advanced.EtySortSql, UsePaperInfo = advanced.UsePaperInfo };
                            if (advanced.UsePaperInfo)
                            {
                                // Paper info is set on the item only when the setting asks for it.
                                // The item also carries the setting's entry sort SQL, printer
                                // choice and template.
                                this.SetRunTimePaperInfo(printJobItem);
                            }
                            printJobItem.DocStatus = result.DocStatus;
                            printJobItem.LogValue = result.BillNo;
                            printJobItemList.Add(printJobItem);
                            // When exactly one print remains in the allowance, this print uses it
                            // up. For example, a maximum of 3 with 2 already printed leaves 1. The
                            // bill is then removed from the candidates for later settings, while
                            // bills with more remaining prints stay and can print again under
                            // another setting.
                            if (result.MaxPrintCount - result.PrintedCount == 1)
                            {
                                areaBillIds.Remove(result.BillId);
                            }
                        }
                        if (printJobItemList.Count > 0)
                        {
                            PrintJob printJob = new PrintJob();
                            printJob.Id = Guid.NewGuid().ToString();
                            printJob.FormId = this.View.BillBusinessInfo.GetForm().Id;
                            printJob.Printer = advanced.Printer;
                            printJob.IsEconomizePaper = advanced.IsEconomizePaper;
                            printJob.PrintJobItems = printJobItemList;
                            printJobList.Add(printJob);
                        }
                    }
                    else
                    {
                        foreach (var result in lstResult)
                        {
                            List<PrintJobItem> printJobItemList = new List<PrintJobItem>();
                            PrintJobItem printJobItem = new PrintJobItem(result.BillId, advanced.TemplateId, result.BillTypeId) { EtySortSql = advanced.EtySortSql, UsePaperInfo = advanced.UsePaperInfo };
                            if (advanced.UsePaperInfo)
                            {
                                this.SetRunTimePaperInfo(printJobItem);
                            }
                            printJobItem.DocStatus = result.DocStatus;
                            printJobItem.LogValue = result.BillNo;
                            printJobItemList.Add(printJobItem);
                            PrintJob printJob = new PrintJob();
                            printJob.Id = Guid.NewGuid().ToString();
                            printJob.FormId = this.View.BillBusinessInfo.GetForm().Id;
                            printJob.Printer = advanced.Printer;
                            printJob.PrintJobItems = printJobItemList;
                            printJobList.Add(printJob);
                            if (result.MaxPrintCount - result.PrintedCount == 1)
                            {
                                areaBillIds.Remove(result.BillId);
                            }
                        }
                    }
                }
            }

            //根据输入框中单据ID的先后顺序打印
            if (IsPrintBillBySeq && printJobList.Count > 0)
            {
                // Rebuilds the job list in the order of the incoming ids. Each job is placed by
                // the bill of its first item, so an economize-paper job holding several bills
                // moves together with its first bill.
                List<PrintJob> printJobList2 = new List<PrintJob>();
                foreach (string billId in billIDs)
                {
                    List<PrintJob> tmpPrintJobList = printJobList.FindAll(p => p.PrintJobItems[0].BillId.Equals(billId));
                    if (tmpPrintJobList != null)
                    {
                        printJobList2.AddRange(tmpPrintJobList);
                    }
                }
                printJobList = printJobList2;
            }
            // Also reached when every setting was filtered out or failed its permission checks.
            if (printJobList.Count == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有符合条件的数据", "002012030026833", SubSystemType.BOS));
                return;
            }
            this.DoPrintProcess(printJobList);
            this.WriteLog(ResManager.LoadKDString("按照高级条件筛选连续套打所选单据", "002012030026836", SubSystemType.BOS, new object[0]));
        }
        #endregion

        #region 界面普通的打印操作
        public override void DoNormalAction(string[] billIDs, string printType, bool isGetSelectedEtyId)
        {
            List<ValidationResult> lstResult;
            // The base class returns the printable items together with the validation results, and
            // those results supply the error text below.
            List<PrintJobItem> jobItems = this.GetNormalPrintJobItems(billIDs, false, out lstResult);

            //如果列表中存在单据,而筛选出的打印项结果为空,说明几乎都不能打印.
            if (billIDs.Length > 0 && jobItems.Count == 0)
            {
                string message = string.Empty;
                // Messages from each validation result are joined one per line. The generic
                // no-template message is used only when no results came back.
                if (lstResult != null && lstResult.Count > 0)
                {
                    foreach (var result in lstResult)
                    {
                        message = message + result.Message + "\r\n";
                    }
                }
                else
                {
                    message = ResManager.LoadKDString("您选择的数据都没有设置套打模板,请设置后再打印.", "002012030003442", SubSystemType.BOS);
                }
                this.View.ShowErrMessage(message);
                return;
            }

            List<PrintJob> jobs = new List<PrintJob>();
            //如果列表上存在多个单据,则进行分批处理
            for (int i = 0; i < jobItems.Count(); i++)
            {
                // Each item becomes its own job, so N items give N single-item jobs in item order.
                List<PrintJobItem> printJobItems = new List<PrintJobItem>();
                printJobItems.Add(jobItems[i]);
                PrintJob printJob = new PrintJob();
                printJob.Id = Guid.NewGuid().ToString();
                printJob.FormId = this.View.BillBusinessInfo.GetForm().Id;
                printJob.PrintJobItems = printJobItems;
                jobs.Add(printJob);
            }
            DoPrintProcess(jobs);
            this.WritePrintLog(jobs);
        }
        #endregion

        /// <summary>
        /// 根据打印作业集合打印
        /// </summary>
        /// <param name="jobs"></param>
        private void DoPrintProcess(List<PrintJob> jobs)
        {
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.ParentPageId = this.View.PageId;
            // A fresh page id is generated here so that it can be recorded on the view after the
            // form is shown.
            param.PageId = Guid.NewGuid().ToString();
            param.FormId = "BOS_PrintProcessing";
            param.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.Modal;
            param.HiddenCloseButton = false;
            // The jobs reach the processing form through CustomComplexParams. The close callback
            // is empty, so no print outcome is read back here.
            param.CustomComplexParams.Add("PrintJobs", jobs);
            this.View.ShowForm(param, new Action<FormResult>(r1 => { }));

            //加入客户端单据引擎处理缓存 
            ((IDynamicFormViewService)this.View).ProcessViewPageId = param.PageId;
        }
    }
}
