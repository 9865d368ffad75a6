/*
 * Prints many bills in sequence through three entry points that differ only in how templates are
 * chosen. The interactive path asks the user for templates. The advanced path applies filtered
 * template settings with print-count limits. The normal path uses each bill's template scheme.
 * Each path builds a list of PrintJob objects, usually one bill per job, and hands it to
 * DoPrintProcess. That opens the modal print-processing form and records its page id on the view.
 * Errors end with a message instead of a job list.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 连续打印所有单据
    /// (用于解决旧版本的连续打印所有,需要结合客户端控制处理的问题）
    /// </summary>
    public class PatchAllPrintQuick : AbstractListPrintOperation
    {
        public PatchAllPrintQuick()
            : base(PrintOperationType.Print, false, false)
        {
        }

        public override IFormOperation GetNewInstance()
        {
            return new PatchAllPrintQuick();
        }

        /// <summary>
        /// 执行快捷打印的按钮操作
        /// </summary>
        ///  <param name="billIDs">单据内码(编码），元素都没有重复的</param>
        ///  <param name="printType">打印方式：连续套打，还是单张物理打印</param>
        public override void DoInteractiveAction(string[] billIDs, string printType, bool isGetSelectedEtyId)
        {
            // The template picker gets the form id. All printing happens in the callback, and a
            // null return such as a cancel does nothing.
            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            showParam.FormId = "BOS_SelectNoteTemplate";
            showParam.ParentPageId = View.PageId;
            showParam.CustomParams.Add("formId", View.BillBusinessInfo.GetForm().Id);
            View.ShowForm(showParam, (formResult) =>
            {
                List<string> returnData = formResult.ReturnData as List<string>;
                if (returnData != null)
                {
                    var form = View.Model.BillBusinessInfo.GetForm();
                    string pkFieldName = form.PkFieldName;
                    Field bnf = View.BillBusinessInfo.GetBillNoField();
                    // Bill rows are loaded only to find bill numbers for the log; printing goes
                    // ahead even when they are not found.
                    DynamicObjectCollection dobjs = GetStatusBillTypeObjs(billIDs, null, null, bnf);
                    List<PrintJob> jobs = new List<PrintJob>();
                    for (int i = 0; i < billIDs.Length; i++)
                    {
                        string billNo = string.Empty;
                        DynamicObject dobj = null;
                        if (dobjs != null)
                        {
                            // 单据内码类型可能不一致，这里需要转化为字符串后比较
                            dobj = dobjs.Where(p => p[pkFieldName].ToString().Equals(billIDs[i])).FirstOrDefault();
                        }
                        // billNo stays empty when the bill is not found, there is no bill number
                        // field, or the row lacks that property.
                        if (dobj != null && bnf != null && dobj.DynamicObjectType.Properties.ContainsKey(bnf.Key) && dobj[bnf.Key] != null)
                        {
                            billNo = dobj[bnf.Key].ToString();
                        }

                        // One job per bill and template, grouped by bill: 3 bills and 2 templates
                        // give 6 jobs, bill 1's two first.
                        foreach (string noteId in returnData)
                        {
                            List<PrintJobItem> items = new List<PrintJobItem>();
                            PrintJobItem item = new PrintJobItem(billIDs[i], noteId);
                            item.LogValue = billNo;
                            items.Add(item);

                            PrintJob job = new PrintJob();
                            job.Id = Guid.NewGuid().ToString();
                            job.FormId = View.BillBusinessInfo.GetForm().Id;
                            job.PrintJobItems = items;
                            jobs.Add(job);
                        }
                    }
                    // Empty only when there are no ids or no templates were returned; printing and
                    // logging use the same list.
                    if (jobs.Count > 0)
                    {
                        this.DoPrintProcess(jobs);
                        this.WritePrintLog(jobs);
                    }
                    else
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("没有符合条件的数据", "002012030026833", SubSystemType.BOS));
                    }
                }
            });
        }

        /// <summary>
        /// Each advanced setting filters the bills still eligible and adds print jobs with that
        /// setting's template, printer and paper options. A bill can match several settings until
        /// its allowed print count is used up.
        /// </summary>
        public override void DoAdvancedAction(string[] billIDs, string printType, bool isGetSelectedEtyId, string printOptName = null)
        {
            //1.获得印模方案及其下的所有套打模板
            List<PrintJob> jobs = new List<PrintJob>();
            List<AdvantageSetting> advantageSettings = GetAdvantageSetting();

            //获得属性-是否按单据排序
            bool printByBill = IsPrintBillBySequence(AbstractPrintOperation.Print, advantageSettings);
            //属性-允许按条件优先级打印
            bool isPrintFirstFilter = IsPrintFirstFilter;
            List<string> firstFilterBillIds = new List<string>();

            //最后一个按条件过滤的可以使用所有billIds
            List<string> billIdsList = billIDs.ToList();
            foreach (var advantageSetting in advantageSettings)
            {
                //强制优先级打印,高级条件筛选以下条件的印模方案优先级最高
                string[] tempBillIdsArr = this.ValidateByFilter(billIdsList, advantageSetting.FilterString);
                // With priority printing on, a bill claimed by an earlier setting is dropped here,
                // so only the first matching setting prints it.
                if (isPrintFirstFilter && tempBillIdsArr != null && tempBillIdsArr.Length > 0)
                {
                    //存在billId已在前一打印方案中(需要过滤掉，否则会重复打印)
                    tempBillIdsArr = tempBillIdsArr.Where(p => !firstFilterBillIds.Contains(p)).ToArray();
                    firstFilterBillIds.AddRange(tempBillIdsArr);
                }

                if(tempBillIdsArr != null && tempBillIdsArr.Length > 0)
                {
                    var checkResultList = new List<ValidationResult>();
                    var result = this.CheckBatchPrint2(tempBillIdsArr);
                    if (result != null && result.Count > 0)
                    {
                        // Only bills that pass the batch print check are printed; failures are
                        // left out without a message.
                        checkResultList = result.FindAll(p => p.IsSuccess == true);
                    }
                    // 有符合条件的单据
                    if (checkResultList.Count > 0)
                    {
                        // 是否节约纸张
                        if (advantageSetting.IsEconomizePaper)
                        {
                            var items = new List<PrintJobItem>();
                            foreach (var checkResult in checkResultList)
                            {
                                PrintJobItem item = new PrintJobItem(checkResult.BillId, advantageSetting.TemplateId, checkResult.BillTypeId);
                                item.EtySortSql = advantageSetting.EtySortSql;
                                item.UsePaperInfo = advantageSetting.UsePaperInfo;
                                if (advantageSetting.UsePaperInfo)
                                {
                                    this.SetRunTimePaperInfo(item);
                                }
                                item.DocStatus = checkResult.DocStatus;
                                item.LogValue = checkResult.BillNo;
                                items.Add(item);
                                //从billIdsList中移除, 防止重复打印
                                //如果剩余可打印的次数>1,保留以便后续方案继续打印
                                if(checkResult.MaxPrintCount-checkResult.PrintedCount == 1)
                                    billIdsList.Remove(checkResult.BillId);
                            }
                            if (items.Count > 0)
                            {
                                PrintJob job = new PrintJob();
                                job.Id = Guid.NewGuid().ToString();
                                job.FormId = View.BillBusinessInfo.GetForm().Id;
                                job.Printer = advantageSetting.Printer;
                                job.IsEconomizePaper = advantageSetting.IsEconomizePaper;
                                job.PrintJobItems = items;
                                jobs.Add(job);
                            }
                        }
                        else
                        {
                            foreach (var checkResult in checkResultList)
                            {
                                List<PrintJobItem> items = new List<PrintJobItem>();
                                PrintJobItem item = new PrintJobItem(checkResult.BillId, advantageSetting.TemplateId, checkResult.BillTypeId);
                                item.EtySortSql = advantageSetting.EtySortSql;
                                item.UsePaperInfo = advantageSetting.UsePaperInfo;
                                if (advantageSetting.UsePaperInfo)
                                {
                                    this.SetRunTimePaperInfo(item);
                                }
                                item.DocStatus = checkResult.DocStatus;
                                item.LogValue = checkResult.BillNo;
                                items.Add(item);
                                PrintJob job = new PrintJob();
                                job.Id = Guid.NewGuid().ToString();
                                job.FormId = View.BillBusinessInfo.GetForm().Id;
                                job.Printer = advantageSetting.Printer;
                                job.PrintJobItems = items;
                                jobs.Add(job);
                                //从billIdsList中移除, 防止重复打印
                                if (checkResult.MaxPrintCount - checkResult.PrintedCount == 1)
                                    billIdsList.Remove(checkResult.BillId);
                            }
                        }
                    }
                }
            }

            // Regroups jobs into the order of the original ids, matching on each job's first item.
            // A paper-saving job with several bills is placed under its first bill.
            if (printByBill && jobs.Count > 0)
            {
                List<PrintJob> regroupJobs = new List<PrintJob>();
                foreach (string billId in billIDs)
                {
                    // FindAll returns an empty list rather than null when nothing matches.
                    List<PrintJob> jobList = jobs.FindAll(p => p.PrintJobItems[0].BillId.Equals(billId));
                    if (jobList != null)
                    {
                        regroupJobs.AddRange(jobList);
                    }
                }
                jobs = regroupJobs;
            }

            if (jobs.Count == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("没有符合条件的数据", "002012030026833", SubSystemType.BOS));
            }
            else
            {
                DoPrintProcess(jobs);
                // Logs one fixed message instead of per-job entries as in the other paths.
                WriteLog(ResManager.LoadKDString("按照高级条件筛选连续套打所有单据.", "002012030026835", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 执行普通套打(套打设计/一般打印)
        /// </summary>
        ///  <param name="billIDs">单据内码(编码），元素都没有重复的</param>
        ///  <param name="printType">打印方式：连续套打，还是单张物理打印</param>
        public override void DoNormalAction(string[] billIDs, string printType, bool isGetSelectedEtyId)
        {
            List<ValidationResult> checkResult;
            // 按套打方案执行套打（只一个套打单据）
            List<PrintJobItem> items = this.GetNormalPrintJobItems(billIDs, false, out checkResult);
            // 来自客户端交互操作归纳
            if (billIDs.Length > 0 && items.Count == 0)
            {
                string message = string.Empty;
                if (checkResult != null && checkResult.Count > 0)
                {
                    foreach (ValidationResult result in checkResult)
                    {
                        message += result.Message + "\r\n";
                    }
                }
                else
                {
                    message = ResManager.LoadKDString("您选择的数据都没有设置套打模板,请设置后再打印.", "002012030003442", SubSystemType.BOS);
                }
                View.ShowErrMessage(message);
                return;
            }

            // 连续打印所有单据先统一处理
            List<PrintJob> jobs = new List<PrintJob>();
            // Each item becomes its own single-item job, keeping the order returned by
            // GetNormalPrintJobItems.
            for (int i = 0; i < items.Count(); i++)
            {
                List<PrintJobItem> itemList = new List<PrintJobItem>();
                itemList.Add(items[i]);

                PrintJob job = new PrintJob();
                job.Id = Guid.NewGuid().ToString();
                job.FormId = View.BillBusinessInfo.GetForm().Id;
                job.PrintJobItems = itemList;
                jobs.Add(job);
            }
            // 打印过程支持持续打印控制
            this.DoPrintProcess(jobs);

            // 写入操作日志
            this.WritePrintLog(jobs);
        }

        /// <summary>
        /// 执行打印过程
        /// </summary>
        /// <param name="jobs">打印任务集</param>
        private void DoPrintProcess(List<PrintJob> jobs)
        {
            // The new page id is created before ShowForm and stored on the view afterwards, so the
            // print-processing page can be found later; the close callback does nothing.
            var showParameter = new DynamicFormShowParameter();
            showParameter.ParentPageId = View.PageId;
            showParameter.PageId = Guid.NewGuid().ToString();
            showParameter.FormId = "BOS_PrintProcessing";
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            showParameter.HiddenCloseButton = false;
            showParameter.CustomComplexParams.Add("PrintJobs", jobs);
            this.View.ShowForm(showParameter, r1 => { return; });
            ((IDynamicFormViewService)View).ProcessViewPageId = showParameter.PageId;
        }
    }
}
