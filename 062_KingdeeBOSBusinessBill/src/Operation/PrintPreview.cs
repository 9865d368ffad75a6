/*
 * Runs the print-preview operation and picks its route by the kind of view that raised it. Cross
 * reports and pivot system reports hand the whole preview to their grid control. Lists and other
 * reports first load the user's saved page and print settings, then pass them to the grid. Bill
 * views resolve a record key and go to note printing, Excel printing or report printing, while any
 * other form goes to note printing with NotePrint_DynamicForm as its key. Note printing may use an
 * interactive template choice, advanced settings or normal printing, and the advanced route can
 * open a page-number dialog before it prints.
 */
using Kingdee.BOS.Core.List;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.CrossReport;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 打印预览
    /// </summary>
    public class PrintPreview : AbstractPrintOperation
    {            
    
        #region 按钮校验

        /// <summary>
        /// Creates a new, separate PrintPreview instance, so its fields such as errorMessage start
        /// at their initial values.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new PrintPreview();
        }

        /// <summary>
        /// 根据服务端返回校验权限结果, 进行交互或者下一步操作
        /// </summary>
        /// <param name="result"></param>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // Only non-list views check the bill data on the server before the base permission
            // check. If that check fails, false is returned and the base check never runs.
            if (!(this.View is IListView))
            {
                // 请求服务端直接校验, 并作进行下一步操作
                bool valid = ValidateBillData();
                if (!valid)
                {
                    return false;
                }
            }
            return base.DoAuthPermission(result);
        }
        #endregion

        #region 重写按钮逻辑

        /// <summary>
        /// 执行操作
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            // Passing null makes the bill route read the key from the model's current record.
            return ExecutePrintPreviewOperation(null);
        }

        String errorMessage = string.Empty;

        /// <summary>
        /// idValue, when not null, overrides the model's key. The returned result is null on every
        /// path, so callers get no operation result from here.
        /// </summary>
        private IOperationResult ExecutePrintPreviewOperation(object idValue )
        {
            IOperationResult result = null;
            JSONObject otherData = new JSONObject();
            object pkValue = null;
            // A system report goes down this branch only when the parameter utilities report it as
            // a pivot control; other system reports fall through to the list/report branch.
            if (View is ICrossReportView || (View is ISysReportView && Core.Util.ParameterUtils.IsPivotControl(View as ISysReportView)))
            {
                // 打印预览交叉表也只支持模板打印
                View.GetControl(KeyConst.GRID_KEY).InvokeControlMethod("PrintPreview");
            }
            else if (View is IListView || View is ISysReportView || View is ISQLReportView)
            {
                // Nothing is previewed or logged when the view has no data loaded.
                if (!CommonUtils.IsDataLoaded(this.View))
                {
                    return result;
                }
                // 列表页面打印走新的窗体和流程
                if (this.View is IListView)
                {
                    View.Session["NewOpPrintPreview"] = true;
                }
                // The bill's form id is preferred; when BillBusinessInfo is null, for example on a
                // report, the view's own form id is used for settings lookup and the payload.
                var factId = View.BillBusinessInfo == null ? View.BusinessInfo.GetForm().Id : View.BillBusinessInfo.GetForm().Id;
                // Both settings are per user and per form, keyed by the page-setting and
                // print-setting keys. They travel with PageId in otherData to the grid's preview
                // method.
                var previewPageSetting = UserParamterServiceHelper.Load(View.Context, factId, View.Context.UserId, KeyConst.PRINTPAGESETTING_KEY);
                var printSetting = UserParamterServiceHelper.Load(View.Context, factId, View.Context.UserId, KeyConst.PRINTSETTING_KEY);
                otherData.Put(KeyConst.BUSINESSOBJECTID_KEY, factId);
                otherData.Put(KeyConst.PRINTPAGESETTING_KEY, previewPageSetting);
                otherData.Put(KeyConst.PRINTSETTING_KEY, printSetting);
                otherData.Put("PageId", View.PageId);
                View.GetControl<EntryGrid>(KeyConst.GRID_KEY).InvokeControlMethod(KeyConst.PRINTPREVIEW_KEY, otherData);
            }
            else if (View is IBillView)
            {
                IBillModel model = View.Model as IBillModel;
                // With no explicit id the key comes from the model. A null model gives a null key,
                // which ends in the warning below.
                if (idValue == null)
                {
                    pkValue = model?.GetPKValue();
                }
                else
                {
                    pkValue = idValue;
                }

                if (!ObjectUtils.IsNullOrEmpty(pkValue))
                {
                    var type = GetPrintType;
                    if (type == PrintType.NotePrint)
                    {
                        this.DoAction(pkValue, IsAdvancedSetting);
                    }
                    else
                    {
                        // Excel printing returns at once, so this branch never writes the operate
                        // log.
                        if (type == PrintType.ExcelPrint)
                        {
                            this.DoExcelPrintAction(ExcelPrintAction.PrintPreview, new[] { pkValue.ToString() });
                            return result;
                        }
                        DoWNReportAction(new[] { pkValue.ToString() }, Preview);
                    }
                }
                else
                {
                    // 单据内码不存在，无法打印
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("单据内码不存在，无法打印", "002012000013880", SubSystemType.BOS), "");
                }
            }
            else if (View != null)
            {
                // Forms that are not bills have no record key, so NotePrint_DynamicForm is what
                // DoAction receives and turns into the single print key.
                pkValue = NotePrint_DynamicForm;
                this.DoAction(pkValue, IsAdvancedSetting);
            }
            //record log
            if (FormOperation.WriteOperateLog)
            {
                // The log is written only when operation logging is switched on; the early returns
                // above skip it.
                WriteLog(ResManager.LoadKDString("执行预览操作", "002012030030999", SubSystemType.BOS), "");
            }
            return result;
        }

        /// <summary>
        /// pkValue must not be null, because it is converted with ToString into a one-element key
        /// array. When template selection is not interactive, isAdvanced picks between advanced and
        /// normal printing.
        /// </summary>
        private void DoAction(object pkValue, bool isAdvanced)
        {
            string[] billNos = new[] { pkValue.ToString() };
            var isInteractive = GetSelectTemplateParm();
            // 选择模板优先
            if (isInteractive)
            {
                DoInteractiveAction(billNos, Preview);
            }
            else if (isAdvanced)
            {
                DoAdvancedAction(pkValue);
            }
            else
            {
                DoNormalAction(billNos, Preview);
            }
        }

        /// <summary>
        /// 高级设置-打印
        /// </summary>
        private void DoAdvancedAction(object pkValue)
        {
            // Builds one print job for each advanced setting whose filter matches the record; each
            // job holds at most one item. With print-first-filter on, only the first matching
            // setting prints. For example, if settings A and B both match, only A's job is kept,
            // because the key is already in printedData when B is reached.
            List<PrintJob> jobs = new List<PrintJob>();
            List<AdvantageSetting> advStings = GetAdvantageSetting();
            var isPrintFirstFilter = IsPrintFirstFilter;
            var printedData = new List<object>();
            foreach (AdvantageSetting setting in advStings)
            {
                //创建任务
                PrintJob job = new PrintJob
                {
                    Id = Guid.NewGuid().ToString(),
                    FormId = View.BillBusinessInfo.GetForm().Id,
                    Printer = setting.Printer
                };
                var jobItems = new List<PrintJobItem>();
                // The record key is checked against this setting's filter string; a failed check
                // leaves the job empty, and it is dropped below.
                var validResult = this.ValidateByFilter(pkValue.ToString(), setting.FilterString);

                if (validResult)
                {
                    if (isPrintFirstFilter)
                    {
                        if (printedData.Contains(pkValue))
                        {
                            continue;
                        }
                        else
                        {
                            printedData.Add(pkValue);
                        }
                    }
                    // 创建传入元素
                    PrintJobItem jobItem = new PrintJobItem(pkValue.ToString(), setting.TemplateId);
                    jobItem.EtySortSql = setting.EtySortSql;
                    jobItem.UsePaperInfo = setting.UsePaperInfo;
                    // Runtime paper info is applied only to items whose setting asks for it.
                    if (setting.UsePaperInfo)
                    {
                        this.SetRunTimePaperInfo(jobItem);
                    }
                    // Bill type and status come from the model's current DataObject, not from a
                    // fresh load by pkValue. Each stays an empty string when its field or property
                    // is missing.
                    var billTypeField = View.BillBusinessInfo.GetBillTypeField();
                    var billStatusField = View.BillBusinessInfo.GetBillStatusField();

                    var typeId = string.Empty; ;
                    if (billTypeField != null && View.Model.DataObject != null && View.Model.DataObject.DynamicObjectType.Properties.ContainsKey(billTypeField.PropertyName))
                    {
                        var typeValue = View.Model.DataObject[billTypeField.PropertyName] as DynamicObject;
                        if (typeValue != null)
                        {
                            typeId = typeValue["Id"].ToString();
                        }
                    }

                    var docStatus = string.Empty;
                    if (billStatusField != null && View.Model.DataObject != null && View.Model.DataObject.DynamicObjectType.Properties.ContainsKey(billStatusField.PropertyName))
                    {
                        docStatus = View.Model.DataObject[billStatusField.PropertyName].ToString();
                    }

                    jobItem.BillTypeId = typeId;
                    jobItem.DocStatus = docStatus;
                    jobItems.Add(jobItem);
                }
                job.PrintJobItems = jobItems;
                // A job is created for every setting, but it is added only when its filter
                // produced an item.
                if (job.PrintJobItems.Count > 0)
                    jobs.Add(job);
            }
            // If no setting matched, the user gets a notice and nothing is printed.
            if (jobs.Count == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("没有符合条件的数据", "002012030026833", SubSystemType.BOS),
                 "", MessageBoxType.Notice);
                return;
            }
            JSONObject pageNumberSetting = null;
            bool isSetPrintNumber = false;
            // When page numbers are to be set, printing moves into the modal dialog's callback,
            // with whatever JSONObject it returns (null if none), and the method returns so
            // printing is not run twice.
            isSetPrintNumber = ListSetPrintNumber();
            if (isSetPrintNumber)
            {
                var parameter = new DynamicFormShowParameter();
                parameter.ParentPageId = View.PageId;
                parameter.PageId = Guid.NewGuid().ToString();
                parameter.FormId = "BOS_SetPrintPage";
                parameter.OpenStyle.ShowType = ShowType.Modal;
                parameter.HiddenCloseButton = false;
                View.ShowForm(parameter, r =>
                {
                    pageNumberSetting = r.ReturnData as JSONObject;
                    ExecuteNotePrint(jobs, pageNumberSetting);
                });
                return;
            }
            ExecuteNotePrint(jobs, null);
        }

        /// <summary>
        /// 执行打印
        /// </summary>
        /// <param name="printJobList"></param>
        private void ExecuteNotePrint(List<PrintJob> printJobList, JSONObject pageNumber)
        {
            // The event args carry the jobs, the preview mode and the optional page-number setting
            // into the shared note-print command.
            var e = CreateBeforeNoePrintEventArgs(printJobList, Preview, pageNumber);
            NotePrintCommand(e);
        }
        #endregion

        #region 虚方法的重载

        /// <summary>
        /// Shares the preview path with ExecuteOperation but passes the given Id, and sets
        /// ignore-warning on Option first.
        /// </summary>
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            // 显示个性化方案时，如果方案比模板上有更多的字段，此时提示警告问题，设置忽略警告不弹出
            OperateOptionUtils.SetIgnoreWarning(this.Option, true);
            return this.ExecutePrintPreviewOperation(Id);
        }
        #endregion
    }
}
