/*
 * Shows the check-result summary for one accounting run, identified by _acctgId. The header fields
 * (accounting system, organization, policy, start and end dates, year and period) and the FEntity
 * grid of check items are filled for that run. The run id comes from the "AcctgId" open parameter.
 * When that id is 0, the filter path picks the run instead: first a saved next-entry scheme,
 * otherwise the CB_CHECKRESULT filter form, whose ids are resolved through the current year and
 * period. Toolbar buttons clear the run's task flag, start a statistics update as a background
 * task, find and kill abnormal Oracle sessions, or reopen the filter. A row button opens the
 * detail form for one check item, and an entry button exports the details. _dy and _schemeID carry
 * the last confirmed filter into the next opening of the filter form.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.OutStockAcctg
{
    [Description("合法性检查报告插件")]
    public class AcctgErrorLogSumEdit : AbstractDynamicFormPlugIn
    {
        private const string FACCTSYSTEMID = "FACCTSYSTEMID";

        private const string FACCTORGID = "FACCTORGID";

        private const string FACCTPOLICYID = "FACCTPOLICYID";

        private const string FSTARTDATE = "FSTARTDATE";

        private const string FENDDATE = "FENDDATE";

        private const string FYEARPERIOD = "FYearPeriod";

        private const string FCHECKITEM = "FCheckItemId";

        private const string FCHECKITEMNAME = "FCheckItemName";

        private const string FCHECKRESULT = "FCheckResult";

        private const string FDETAIL = "FDetail";

        private const string FEntity = "FEntity";

        /// <summary>
        /// Custom filter object returned by the filter form the last time it was confirmed. It is
        /// passed back as "default" so the form reopens with those choices, and it stays null until
        /// the first confirm.
        /// </summary>
        private DynamicObject _dy;

        /// <summary>
        /// Id of the accounting table whose check results are shown. A value of 0 means no run is
        /// selected. The row button, clear, export and repair calls all read it, and each filter
        /// path overwrites it.
        /// </summary>
        private long _acctgId;

        /// <summary>
        /// Scheme id of the last confirmed filter, handed back to the filter form under "SchemeID".
        /// </summary>
        private string _schemeID;

        /// <summary>
        /// Captured in OnInitializeService because OpenFilterByNextEntryScheme needs it to look up
        /// a saved scheme.
        /// </summary>
        private IResourceServiceProvider _serviceProvider;

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Convert.ToInt64 turns a null object into 0, and a 0 id sends AfterCreateModelData
            // down the filter path instead of binding directly.
            _acctgId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("AcctgId", true));
        }

        public override void AfterCreateModelData(EventArgs e)
        {
            base.AfterCreateModelData(e);
            if (_acctgId == 0L)
            {
                // fromClickBar false lets a saved next-entry scheme choose the run without showing
                // the filter form.
                ShowFilter(fromClickBar: false);
            }
            else
            {
                BindErrorLog();
            }
        }

        public override void OnInitializeService(InitializeServiceEventArgs e)
        {
            base.OnInitializeService(e);
            _serviceProvider = e.ServiceProvider;
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // A negative row means no entry row is behind the click, so there is no check item id
            // to read.
            if (e.Row < 0)
            {
                return;
            }
            // Reads the clicked row's check item id, falling back to 0, as text for both the
            // parameter and the filter.
            string value = View.Model.GetValue<long>("FCheckItemId", e.Row, 0L).ToString();
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "HS_AcctgErrorDetail";
            dynamicFormShowParameter.CustomParams.Add("AcctgId", _acctgId.ToString());
            dynamicFormShowParameter.CustomParams.Add("CheckItem", value);
            // Limits the detail form to this run and this item. For example, _acctgId 1001 and
            // item 5 give "acctgcheck.FID=1001 and acctgcheck.FBILLCHECKITEM='5'".
            dynamicFormShowParameter.CustomParams.Add("Filter", string.Format("acctgcheck.FID={0} and acctgcheck.FBILLCHECKITEM='{1}'", _acctgId, value));
            // Ties the floating detail form to this page as its parent.
            dynamicFormShowParameter.ParentPageId = View.PageId;
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Floating;
            View.ShowForm(dynamicFormShowParameter);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Keys are upper-cased first, so the case of the toolbar keys does not matter.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBCLEARACCTG":
                    {
                        // Runs the license check for this operation before anything is cleared.
                        LicenseVerifier.CheckViewOnlyOperation(base.Context, ResManager.LoadKDString("合法性检查报告-清除冲突", "003043000022400", SubSystemType.FINHSC));
                        // With no run selected (_acctgId 0), the button does nothing and shows no
                        // message.
                        if (_acctgId > 0L)
                        {
                            string clearMessage = ResManager.LoadKDString("是否确认清除？清除之前请确认其他人已经没有正在计算了，否则会打断别人正在进行的计算！", "003043000025161", SubSystemType.FINHSC);
                            // Clearing happens only in the Yes callback. The prompt warns that
                            // clearing interrupts calculations other users may be running.
                            View.ShowMessage(clearMessage, MessageBoxOptions.YesNo, delegate (MessageBoxResult answer)
                            {
                                if (answer == MessageBoxResult.Yes)
                                {
                                    AcctgErrorLogServiceHelper.ClearAcctgStatus(Context, _acctgId);
                                    View.ShowMessage(ResManager.LoadKDString("清除当前维度的计算任务标志完成！", "003043000025162", SubSystemType.FINHSC), MessageBoxType.Notice);
                                }
                            });
                        }
                        break;
                    }
                case "TBANALYZETABLE":
                    {
                        string analyzeMessage = ResManager.LoadKDString("进行统计更新耗时较长，并且会影响正在使用的用户体验，确认是否继续?", "003043000025163", SubSystemType.FINHSC);
                        View.ShowMessage(analyzeMessage, MessageBoxOptions.YesNo, delegate (MessageBoxResult answer)
                        {
                            if (answer == MessageBoxResult.Yes)
                            {
                                // The task id is stored in the option under "__TASKID__", so the
                                // server method and the loading form refer to the same task.
                                OperateOption operateOption = OperateOption.Create();
                                TaskProxyItem taskProxyItem = new TaskProxyItem();
                                operateOption.SetVariableValue("__TASKID__", taskProxyItem.TaskId);
                                // The server method named by ClassName and MethodName is called
                                // with these parameters in this order: context, then option.
                                List<object> list = new List<object>();
                                list.Add(Context);
                                list.Add(operateOption);
                                taskProxyItem.Title = ResManager.LoadKDString("正在进行统计信息更新...", "003043000025164", SubSystemType.FINHSC);
                                taskProxyItem.Parameters = list.ToArray();
                                taskProxyItem.ClassName = "IxbeNo.FIN.HS.App.Core.AcctgCheck.AcctgErrorLogService,IxbeNo.FIN.HS.App.Core";
                                taskProxyItem.MethodName = "AnalyzeAcctgTableOption";
                                // The loading form is modal (true). The notice shows
                                // once the loading form calls back.
                                FormUtils.ShowLoadingForm(View, taskProxyItem, null, true, delegate
                                {
                                    View.ShowMessage(ResManager.LoadKDString("统计信息更新完成！", "003043000025165", SubSystemType.FINHSC), MessageBoxType.Notice);
                                });
                            }
                        });
                        break;
                    }
                case "TBCHECKCALSTATUS":
                    // Only the three Oracle database types are handled; any other database gets a
                    // notice and nothing runs.
                    if (Context.DatabaseType == DatabaseType.Oracle9 || Context.DatabaseType == DatabaseType.Oracle || Context.DatabaseType == DatabaseType.Oracle10)
                    {
                        // Asks the service for session ids it reports as abnormal.
                        List<string> sessionIds = AcctgErrorLogServiceHelper.CheckCostCalStatus(base.Context);
                        if (ListUtils.IsEmpty(sessionIds))
                        {
                            View.ShowMessage(ResManager.LoadKDString("当前不存在后台异常的会话！", "003043000025153", SubSystemType.FINHSC), MessageBoxType.Notice);
                            // This break leaves the whole switch, so no prompt is shown when the
                            // list is empty.
                            break;
                        }
                        // Session ids are joined with ";" into the prompt, for example "12;34".
                        string message = string.Format(ResManager.LoadKDString("当前进程存在后台异常的会话{0}，请确认是否及时进行清除？", "003043000025166", SubSystemType.FINHSC), string.Join(";", sessionIds));
                        View.ShowMessage(message, MessageBoxOptions.YesNo, delegate (MessageBoxResult answer)
                        {
                            if (answer == MessageBoxResult.Yes)
                            {
                                // Sessions are killed only on Yes, and the notice reports the list
                                // size, for example 2 for "12;34".
                                AcctgErrorLogServiceHelper.KillSession(Context, sessionIds);
                                View.ShowMessage(string.Format(ResManager.LoadKDString("已经清理了{0}个异常进程！", "003043000025155", SubSystemType.FINHSC), sessionIds.Count), MessageBoxType.Notice);
                            }
                        });
                    }
                    else
                    {
                        View.ShowMessage(ResManager.LoadKDString("此操作只针对ORACLE数据库！", "003043000025156", SubSystemType.FINHSC), MessageBoxType.Notice);
                    }
                    break;
                case "TBFILTER":
                    // Passing true skips the saved-scheme lookup, so the filter form always opens
                    // when the user clicks the filter button.
                    ShowFilter(fromClickBar: true);
                    break;
            }
        }

        public override void BeforeF1Click(F1ClickArgs e)
        {
            // The help id is set before the base call so the base handler sees it.
            e.HelpContextId = "CB_CostCall";
            base.BeforeF1Click(e);
        }

        private void BindErrorLog()
        {
            // Only the first header row is used. If there is none, the header fields keep their
            // old values, but the grid is still rebuilt below.
            DynamicObject dynamicObject = AcctgErrorLogServiceHelper.GetAcctgTableInfo(View.Context, _acctgId).FirstOrDefault();
            if (dynamicObject != null)
            {
                View.Model.SetValue("FACCTSYSTEMID", dynamicObject["FACCTSYSTEMID"]);
                View.Model.SetValue("FACCTORGID", dynamicObject["FFINORGID"]);
                View.Model.SetValue("FACCTPOLICYID", dynamicObject["FACCTPOLICYID"]);
                View.Model.SetValue("FSTARTDATE", dynamicObject["FACCTGSTARTDATE"]);
                View.Model.SetValue("FENDDATE", dynamicObject["FACCTGENDDATE"]);
                // FYEAR and FPERIOD fill the {0} and {1} slots of the localized year-period
                // template.
                View.Model.SetValue("FYearPeriod", string.Format(ResManager.LoadKDString("{0}年{1}期", "003043000009758", SubSystemType.FINHSC), dynamicObject["FYEAR"], dynamicObject["FPERIOD"]));
            }
            BindErrorLogDetail();
        }

        private void BindErrorLogDetail()
        {
            DynamicObjectCollection acctgCheckResultSum = AcctgErrorLogServiceHelper.GetAcctgCheckResultSum(View.Context, _acctgId);
            // Old rows are deleted first, so rebinding after a new filter replaces the previous
            // run's rows instead of appending to them.
            View.Model.DeleteEntryData("FEntity");
            // Rows are added straight into the entity's data collection between BeginIniti and
            // EndIniti rather than set cell by cell through the model.
            View.Model.BeginIniti();
            Entity entity = View.Model.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection value = entity.DynamicProperty.GetValue<DynamicObjectCollection>(View.Model.DataObject);
            foreach (DynamicObject item in acctgCheckResultSum)
            {
                // Each summary row becomes a new entry object. Only the raw id CheckItemId_Id is
                // set here, and the referenced item is filled by LoadReferenceObject afterwards.
                DynamicObject dynamicObject = new DynamicObject(entity.DynamicObjectType);
                dynamicObject["Seq"] = item.GetValue("FSEQ", 0);
                dynamicObject["CheckItemId_Id"] = item.GetValue("FCHECKITEMID", 0);
                // The result is cast to OutAcctgCheckResult only to decide whether the row gets
                // detail text.
                OutAcctgCheckResult checkResult = (OutAcctgCheckResult)item.GetValue("FBILLCHECKRESULT", 0);
                dynamicObject["CheckResult"] = item.GetValue("FBILLCHECKRESULT", 0);
                // Results No and ExceptionNoDetail leave Detail empty. Every other result value
                // gets the localized detail label.
                switch (checkResult)
                {
                    default:
                        dynamicObject["Detail"] = ResManager.LoadKDString("明细", "003043000009759", SubSystemType.FINHSC);
                        break;
                    case OutAcctgCheckResult.No:
                    case OutAcctgCheckResult.ExceptionNoDetail:
                        break;
                }
                value.Add(dynamicObject);
            }
            // Loads the objects referenced by the new rows. DoExportAllInfo reads the check item's
            // Name from them.
            DBServiceHelper.LoadReferenceObject(base.Context, value.ToArray(), entity.DynamicObjectType);
            View.Model.EndIniti();
            // Refreshes the grid after EndIniti so the rows added directly become visible.
            View.UpdateView("FEntity");
        }

        private bool OpenFilterByNextEntryScheme()
        {
            // Looks for a next-entry scheme saved for the CB_CHECKRESULT filter on this form. It
            // returns true as soon as one is found and passed to SetDataByFilter, and the caller
            // then skips the filter form.
            FilterParameter nextEntrySchemeFilter = BaseFunction.GetNextEntrySchemeFilter(base.Context, _serviceProvider, "CB_CHECKRESULT", "HS_AcctgErrorLogSum");
            if (nextEntrySchemeFilter != null)
            {
                SetDataByFilter(nextEntrySchemeFilter);
                return true;
            }
            return false;
        }

        private void SetDataByFilter(FilterParameter param)
        {
            if (param != null)
            {
                // Each *_Id key is read with a default of 0.
                DynamicObject customFilter = param.CustomFilter;
                OutStockAcctgParameters outStockAcctgParameters = new OutStockAcctgParameters
                {
                    AcctgSys = new NumberNameId
                    {
                        Id = customFilter.GetValue("ACCTGSYSTEMID_Id", 0L)
                    },
                    AcctgOrg = new NumberNameId
                    {
                        Id = customFilter.GetValue("ACCTGORGID_Id", 0L)
                    },
                    AcctPolicy = new NumberNameId
                    {
                        Id = customFilter.GetValue("ACCTPOLICYID_Id", 0L)
                    }
                };
                // All three ids must be non-zero. Otherwise nothing is bound and _acctgId keeps
                // its previous value.
                if (outStockAcctgParameters.AcctgSys.Id != 0L && outStockAcctgParameters.AcctgOrg.Id != 0L && outStockAcctgParameters.AcctPolicy.Id != 0L)
                {
                    // Gets the current year and period for this system, organization and policy.
                    // The run table is then looked up for that period.
                    CommonBusinessUtils.GetSystemCurYearPeriod(base.Context, outStockAcctgParameters.AcctgSys.Id, outStockAcctgParameters.AcctgOrg.Id, outStockAcctgParameters.AcctPolicy.Id, out int curYear, out int curPeriod);
                    outStockAcctgParameters.YearPeriodInfo = new YearPeriod
                    {
                        Year = curYear,
                        Period = curPeriod
                    };
                    Hs_OutAcctgTable outAcctgTable = AcctgStencilServiceHelper.GetOutAcctgTable(View.Context, outStockAcctgParameters);
                    // Later buttons, row clicks and exports act on the run found here.
                    _acctgId = outAcctgTable.AcctgId;
                    View.Model.SetValue("FACCTSYSTEMID", outStockAcctgParameters.AcctgSys.Id);
                    View.Model.SetValue("FACCTORGID", outStockAcctgParameters.AcctgOrg.Id);
                    View.Model.SetValue("FACCTPOLICYID", outStockAcctgParameters.AcctPolicy.Id);
                    View.Model.SetValue("FSTARTDATE", outAcctgTable.AcctgStartDate);
                    View.Model.SetValue("FENDDATE", outAcctgTable.AcctgEndDate);
                    // Same year-period template as BindErrorLog, filled from the computed current
                    // year and period.
                    View.Model.SetValue("FYearPeriod", string.Format(ResManager.LoadKDString("{0}年{1}期", "003043000009758", SubSystemType.FINHSC), outStockAcctgParameters.YearPeriodInfo.Year, outStockAcctgParameters.YearPeriodInfo.Period));
                    BindErrorLogDetail();
                }
            }
        }

        private void ShowFilter(bool fromClickBar = false)
        {
            // Short-circuit evaluation skips the scheme lookup when fromClickBar is true.
            if (!fromClickBar && OpenFilterByNextEntryScheme())
            {
                return;
            }
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "CB_CHECKRESULT";
            // Both values are null on the first open, before any filter has been confirmed.
            dynamicFormShowParameter.CustomComplexParams.Add("default", _dy);
            dynamicFormShowParameter.CustomComplexParams.Add("SchemeID", _schemeID);
            View.ShowForm(dynamicFormShowParameter, delegate (FormResult result)
            {
                // A cancel or any return that is not a FilterParameter leaves the page and the
                // stored filter unchanged.
                if (result.ReturnData is FilterParameter)
                {
                    FilterParameter filterParameter = result.ReturnData as FilterParameter;
                    // The scheme and filter are remembered so the next opening of the filter form
                    // starts from them.
                    _schemeID = filterParameter.SchemeEntity.SchemeID;
                    OutStockAcctgParameters outStockAcctgParameters = new OutStockAcctgParameters();
                    _dy = filterParameter.CustomFilter;
                    outStockAcctgParameters.AcctgSys = new NumberNameId
                    {
                        Id = _dy.GetValue("ACCTGSYSTEMID_Id", 0L)
                    };
                    outStockAcctgParameters.AcctgOrg = new NumberNameId
                    {
                        Id = _dy.GetValue("ACCTGORGID_Id", 0L)
                    };
                    outStockAcctgParameters.AcctPolicy = new NumberNameId
                    {
                        Id = _dy.GetValue("ACCTPOLICYID_Id", 0L)
                    };
                    // From here on, the steps mirror SetDataByFilter: find the current period,
                    // fetch the run table, set the header, and rebuild the grid.
                    CommonBusinessUtils.GetSystemCurYearPeriod(base.Context, outStockAcctgParameters.AcctgSys.Id, outStockAcctgParameters.AcctgOrg.Id, outStockAcctgParameters.AcctPolicy.Id, out int curYear, out int curPeriod);
                    outStockAcctgParameters.YearPeriodInfo = new YearPeriod
                    {
                        Year = curYear,
                        Period = curPeriod
                    };
                    Hs_OutAcctgTable outAcctgTable = AcctgStencilServiceHelper.GetOutAcctgTable(View.Context, outStockAcctgParameters);
                    _acctgId = outAcctgTable.AcctgId;
                    View.Model.SetValue("FACCTSYSTEMID", outStockAcctgParameters.AcctgSys.Id);
                    View.Model.SetValue("FACCTORGID", outStockAcctgParameters.AcctgOrg.Id);
                    View.Model.SetValue("FACCTPOLICYID", outStockAcctgParameters.AcctPolicy.Id);
                    View.Model.SetValue("FSTARTDATE", outAcctgTable.AcctgStartDate);
                    View.Model.SetValue("FENDDATE", outAcctgTable.AcctgEndDate);
                    View.Model.SetValue("FYearPeriod", string.Format(ResManager.LoadKDString("{0}年{1}期", "003043000009758", SubSystemType.FINHSC), outStockAcctgParameters.YearPeriodInfo.Year, outStockAcctgParameters.YearPeriodInfo.Period));
                    BindErrorLogDetail();
                }
            });
        }

        /// <summary>
        /// Runs the server method ExecuteCheckRepair as a background task with a loading form. Its
        /// parameters are, in order: context, check number, _acctgId, option. A notice asking the
        /// user to recalculate appears only when the result is successful.
        /// </summary>
        private void RepairData(string checkNumber)
        {
            OperateOption operateOption = OperateOption.Create();
            TaskProxyItem taskProxyItem = new TaskProxyItem();
            operateOption.SetVariableValue("__TASKID__", taskProxyItem.TaskId);
            List<object> list = new List<object>();
            list.Add(Context);
            list.Add(checkNumber);
            list.Add(_acctgId);
            list.Add(operateOption);
            taskProxyItem.Title = ResManager.LoadKDString("正在执行数据修复", "003043000021031", SubSystemType.FINHSC);
            taskProxyItem.Parameters = list.ToArray();
            taskProxyItem.ClassName = "IxbeNo.FIN.HS.App.Core.AcctgCheck.AcctgErrorLogService,IxbeNo.FIN.HS.App.Core";
            taskProxyItem.MethodName = "ExecuteCheckRepair";
            FormUtils.ShowLoadingForm(View, taskProxyItem, null, true, delegate (IOperationResult result)
            {
                if (result.IsSuccess)
                {
                    View.ShowMessage(ResManager.LoadKDString("修复完成，请重新核算！", "003043000021032", SubSystemType.FINHSC), MessageBoxType.Notice);
                }
            });
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // The field key is upper-cased before it is compared with "FACCTORGID".
            if (e.BaseDataFieldKey.ToUpperInvariant() == "FACCTORGID")
            {
                e.IsShowUsed = false;
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // TBEXPORTALL is the only entry toolbar key handled; any other key does nothing here.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBEXPORTALL":
                    DoExportAllInfo();
                    break;
            }
        }

        private void DoExportAllInfo()
        {
            Entity entity = View.BusinessInfo.GetEntity("FEntity");
            // Takes the current grid rows as they are shown, not a fresh read from the service.
            List<DynamicObject> list = View.Model.GetEntityDataObject(entity).ToList();
            Dictionary<long, string> dictionary = new Dictionary<long, string>();
            foreach (DynamicObject item in list)
            {
                // Rows whose CheckResult does not equal the string "0" are collected.
                if (!item["CheckResult"].Equals("0"))
                {
                    // The key is the check item id and the value is its name from the loaded
                    // reference. Dictionary.Add throws if two rows share an item id.
                    dictionary.Add(Convert.ToInt64(item["CheckItemId_Id"]), (item["CheckItemId"] as DynamicObject)["Name"].ToString());
                }
            }
            // The service writes the export files for the collected items using the
            // HS_AcctgErrorDetail layout and returns their locations.
            List<string> exportFiles = AcctgErrorLogServiceHelper.DoOutPutCheckDetail(base.Context, dictionary, "HS_AcctgErrorDetail", _acctgId);
            if (ListUtils.IsEmpty(exportFiles))
            {
                View.ShowMessage(ResManager.LoadKDString("没有需要引出的数据！", "003043000010733", SubSystemType.FINHSC), MessageBoxType.Notice);
            }
            else
            {
                // Only the first returned file is offered for download.
                DownLoadFile(exportFiles[0]);
            }
        }

        private void DownLoadFile(string url)
        {
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "BOS_FileDownLoad";
            // Opens the download form modally, with the file location passed as "url".
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
            dynamicFormShowParameter.CustomParams.Add("IsExportData", "true");
            dynamicFormShowParameter.CustomParams.Add("url", url);
            View.ShowForm(dynamicFormShowParameter);
        }
    }
}
