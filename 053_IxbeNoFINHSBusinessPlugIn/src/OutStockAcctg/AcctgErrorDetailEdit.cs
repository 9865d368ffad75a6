/*
 * Shows the detail of one accounting-check error log and lets the user drill from each error row
 * into the related business data. When the form is created, BindHead fills the header from the
 * accounting summary, and a BindErrorLog overload fills the entry grid. The grid rows come either
 * from AcctgCheckResult objects passed as the "ErrorInfo" open parameter or from a query run with
 * the "Filter" open parameter. Double-clicking a row is routed first by the check item's number
 * and then by the row's show mode, through the two dispatch dictionaries built in the constructor.
 * Both the drill-through methods and the entry toolbar button read the header values that BindHead
 * stored, and they do nothing when those values are missing.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.OrmEntity;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.OutStockAcctg
{
    [Description("核算错误日志明细插件")]
    public class AcctgErrorDetailEdit : AbstractDynamicFormPlugIn
    {
        #region propertyname const
        /// <summary>
        /// Some keys are used both as model field keys and as property names on the entry row
        /// DynamicObject; for example FSRCBILLNO is written in BindErrorLog and read back in
        /// ToHsBillReport.
        /// </summary>
        private const string FACCTSYSTEMID = "FACCTSYSTEMID";
        private const string FACCTORGID = "FACCTORGID";
        private const string FACCTPOLICYID = "FACCTPOLICYID";
        private const string FSTARTDATE = "FSTARTDATE";
        private const string FENDDATE = "FENDDATE";
        private const string FYEARPERIOD = "FYearPeriod";
        private const string FSRCBILLNO = "FSrcBillNo";
        private const string FBILLCHECKRESULT = "FBillCheckResult";
        private const string FHELPMSG = "FHelpMsg";
        private const string FDESCRIPTION = "FDescription";
        private const string FERRORDESC = "FErrorDesc";
        /// <summary>
        /// Entries with the ORM_ prefix are ORM property names on the entry row object, not field
        /// keys, and are only used when building rows.
        /// </summary>
        private const string ORM_BillType = "BillType_Id";
        private const string ORM_CheckItemId = "CheckItemId_Id";
        private const string ORM_HelpMsg = "HelpMsg";
        private const string FBILLSEQ = "FBillSeq";
        private const string FEntity = "FEntity";
        private const string FBILLFROMID = "FBillFromId";
        private const string FBILLID = "FBillId";
        private const string FPROCESSENTRYID = "FProcessEntryId";
        private const string FSHOWMODE = "FSHOWMODE";


        #endregion
        #region other parms
        /// <summary>
        /// Maps a check item Number to a row double-click handler. EntityRowDoubleClick looks this
        /// up before it checks FBillFromId, so these items can drill through even when the row has
        /// no source form id.
        /// </summary>
        private Dictionary<string, Action<EntityRowClickEventArgs>> _checkItemAction;
        /// <summary>
        /// Maps a row's show mode to the method that opens the target form. If a row's mode has no
        /// entry here, double-clicking that row does nothing.
        /// </summary>
        private Dictionary<OutAcctgCheckShowMode, ShowModel> _showModelAction;
        #endregion
        /// <summary>
        /// Both dispatch tables are built once for each plugin instance; because Dictionary.Add is
        /// used, registering the same key twice would throw ArgumentException.
        /// </summary>
        public AcctgErrorDetailEdit()
        {
            _checkItemAction = new Dictionary<string, Action<EntityRowClickEventArgs>>();
            _checkItemAction.Add("StockQTYErr", OpenStockDimension);
            _checkItemAction.Add("PriceErr", OpenStockDimension);
            _showModelAction = new Dictionary<OutAcctgCheckShowMode, ShowModel>();
            _showModelAction.Add(OutAcctgCheckShowMode.BillFrom, ShowBill);
            _showModelAction.Add(OutAcctgCheckShowMode.List, ShowList);
            _showModelAction.Add(OutAcctgCheckShowMode.InStockEstimate, ShowOutSrcInStockCal);
            _showModelAction.Add(OutAcctgCheckShowMode.AcctgBillQuery, ShowAcctgBillQuiry);
            _showModelAction.Add(OutAcctgCheckShowMode.InStockEstReport, ShowInStockEstimate);
            _showModelAction.Add(OutAcctgCheckShowMode.CommonFromShow, ShowDynamicForm);
            _showModelAction.Add(OutAcctgCheckShowMode.SysReport, ShowSysReport);
            _showModelAction.Add(OutAcctgCheckShowMode.WizardBillForm, ShowWizardForm);
            _showModelAction.Add(OutAcctgCheckShowMode.MoveReport, ShowMoveReport);
        }
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            //设置异常类型监听
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.LoadData, new Action<DynamicObject, object>(LoadCheckItem), new string[]
                        {
                "FCheckItemId"
                        });
        }

        /// <summary>
        /// Adjusts the header to suit the current check item. The help link control is hidden when
        /// NetHelpLink is blank and is otherwise pointed at that URL. The in-stock estimate toolbar
        /// button stays visible only for "AmountAbnormal". The item's operation suggestion is shown
        /// in the user's locale. It returns early when no check item is set.
        /// </summary>
        private void LoadCheckItem(DynamicObject dyObject, object dy)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyObject["CheckItemId"]))
            {
                return;
            }
            var helpLink = Convert.ToString((dyObject["CheckItemId"] as DynamicObject)["NetHelpLink"]);
            if (string.IsNullOrWhiteSpace(helpLink))
            {
                View.GetControl("FNetHelpLink").Visible = false;
            }
            else
            {
                View.GetControl("FNetHelpLink").SetCustomPropertyValue("Url", helpLink);
            }
            if (Convert.ToString((dyObject["CheckItemId"] as DynamicObject)["Number"]) != "AmountAbnormal")
            {
                View.GetBarItem(FEntity, "TBTOINSTOCKESTRPT").Visible = false;
            }
            LocaleValue suggest = ((dyObject["CheckItemId"] as DynamicObject)["OperSuggest"]) as LocaleValue;
            View.Model.SetValue("FHeadSuggest", suggest.ToString(Context.UserLocale));
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // AcctgId selects the accounting summary row that BindHead reads, and CheckItem is
            // stored in FCheckItemId. Both are read here whichever bind path runs below.
            var acctgId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("AcctgId", true));
            var checkItemId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("CheckItem", true));

            // When "ErrorInfo" is present it takes precedence over "Filter". When neither is
            // present the method returns without binding, so even the header stays empty.
            if (View.OpenParameter.GetCustomParameter("ErrorInfo", false) == null)
            {

                if (View.OpenParameter.GetCustomParameter("Filter", false) == null)
                {
                    return;
                }
                var filter = View.OpenParameter.GetCustomParameter("Filter", true).ToString();
                // Rows returned by this query are read in BindErrorLog by upper-case column names
                // such as BILLNO and SHOWMODE.
                var entryErrs = AcctgErrorLogServiceHelper.GetAcctgCheckResultDetail(View.Context, filter);
                BindErrorLog(acctgId, checkItemId, entryErrs);
            }
            else
            {
                // Check results passed in memory are expected as a List<AcctgCheckResult>; each
                // result holds its own CheckEntryList, which the matching overload flattens.
                var checkResultRows = View.OpenParameter.GetCustomParameter("ErrorInfo", true) as List<AcctgCheckResult>;
                BindErrorLog(acctgId, checkItemId, checkResultRows);
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            // EntityRowDoubleClick is only raised for the entry grid once double-click events are
            // switched on here, after the data is bound.
            View.GetControl<EntryGrid>(FEntity).SetFireDoubleClickEvent(true);
        }

        /// <summary>
        /// Chooses the drill-through for the double-clicked row in a fixed order. Check items in
        /// _checkItemAction win first. Rows without FBillFromId are then ignored. "AmountAbnormal"
        /// goes to the bill report. Anything else is routed by the row's show mode. Because of this
        /// order, an AmountAbnormal row with no FBillFromId does nothing.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            var checkItemId = View.Model.GetValue("FCheckItemId");
            if (checkItemId == null)
            {
                return;
            }
            Action<EntityRowClickEventArgs> checkAction = null;
            if (_checkItemAction.TryGetValue(Convert.ToString((checkItemId as DynamicObject)["Number"]), out checkAction))
            {
                checkAction(e);
                return;
            }
            var entryEntity = this.View.BusinessInfo.GetEntity(FEntity);
            // e.Row is used as an index into the entry collection of the data object to get the
            // clicked row.
            DynamicObject entryData = entryEntity.DynamicProperty.GetValue<DynamicObjectCollection>(this.View.Model.DataObject)[e.Row];
            if (entryData == null || entryData[FBILLFROMID] == null || string.IsNullOrWhiteSpace(entryData[FBILLFROMID].ToString()))
            {
                return;
            }
            var checkItemNumber = Convert.ToString((checkItemId as DynamicObject)["Number"]);
            if (checkItemNumber == "AmountAbnormal")
            {
                ToHsBillReport(e);
                return;
            }
            // The show mode is stored as an integer and cast to the enum. A value that matches no
            // dictionary key falls through at the end without any message.
            var showMode = (OutAcctgCheckShowMode)Convert.ToInt32(entryData[FSHOWMODE]);
            // The header's accounting system, organization and policy, plus the "FromErrorLog"
            // marker, are stored on this form's open parameter before the chosen handler runs.
            View.OpenParameter.SetCustomParameter("acctSystemID", View.Model.GetValue(FACCTSYSTEMID));
            View.OpenParameter.SetCustomParameter("finOrgID", View.Model.GetValue(FACCTORGID));
            View.OpenParameter.SetCustomParameter("acctPolicyId", View.Model.GetValue(FACCTPOLICYID));
            View.OpenParameter.SetCustomParameter("FromErrorLog", "1");
            ShowModel showAction = null;
            if (_showModelAction.TryGetValue(showMode, out showAction))
            {
                showAction(entryData);
                return;
            }
        }

        /// <summary>
        /// Opens the HS_HSBillList report without its filter dialog, limited to the header's
        /// system, organization, policy, year and period. It uses the grid's current row rather
        /// than e.Row. It returns when any header value or the current row is missing.
        /// </summary>
        private void ToHsBillReport(EntityRowClickEventArgs e)
        {
            var entryRow = this.View.Model.GetEntryCurrentRow(FEntity);
            var acctSystem = View.Model.GetValue(FACCTSYSTEMID) as DynamicObject;
            var finOrg = View.Model.GetValue(FACCTORGID) as DynamicObject;
            var accPolicy = View.Model.GetValue(FACCTPOLICYID) as DynamicObject;
            if (ObjectUtils.IsNullOrEmpty(acctSystem) || ObjectUtils.IsNullOrEmpty(finOrg) || ObjectUtils.IsNullOrEmpty(accPolicy)
                || ObjectUtils.IsNullOrEmpty(entryRow))
            {
                return;
            }
            // FYEAR and FPERIOD are header values that BindHead copies from the accounting
            // summary.
            var year = Convert.ToInt64(View.Model.GetValue("FYEAR"));
            var period = Convert.ToInt64(View.Model.GetValue("FPERIOD"));
            var para = new SysReportShowParameter();
            para.IsShowFilter = false;
            para.FormId = "HS_HSBillList";
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // Ids are passed as complex parameters with their original types, while numbers and
            // names are passed as strings.
            para.CustomComplexParams.Add("FAcctgSysId", acctSystem["Id"]);
            para.CustomParams.Add("FAcctgSysNumber", acctSystem["Number"].ToString());
            para.CustomParams.Add("FAcctgSysName", acctSystem["Name"].ToString());

            para.CustomComplexParams.Add("FAcctgOrgId", finOrg["Id"]);
            para.CustomParams.Add("FAcctgOrgNumber", finOrg["Number"].ToString());
            para.CustomParams.Add("FAcctgOrgName", finOrg["Name"].ToString());

            para.CustomComplexParams.Add("FAcctPolicyId", accPolicy["Id"]);
            para.CustomParams.Add("FAcctPolicyNumber", accPolicy["Number"].ToString());
            para.CustomParams.Add("FAcctPolicyName", accPolicy["Name"].ToString());
            para.CustomParams.Add("FYear", year.ToString());
            para.CustomParams.Add("FPeriod", period.ToString());
            // Both amount bounds are set to "0".
            para.CustomParams.Add("FAmount", "0");
            para.CustomParams.Add("FEndAmount", "0");
            // The start and end bill numbers are both set to the row's source bill number, so the
            // report range starts and ends at the same bill.
            para.CustomParams.Add("FBILLNO", Convert.ToString(entryRow[FSRCBILLNO]));
            para.CustomParams.Add("FENDBILLNO", Convert.ToString(entryRow[FSRCBILLNO]));
            View.ShowForm(para);
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // The key is upper-cased first, so the comparison with "TBTOINSTOCKESTRPT" does not
            // depend on how the key is cased.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBTOINSTOCKESTRPT":
                    ToInstockEstRpt();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 跳转至发出暂估在途余额表
        /// </summary>
        private void ToInstockEstRpt()
        {
            // Opens the HS_InStockEstimateRPT report for the header's accounting context, adding
            // the local currency of the accounting policy. Unlike ToHsBillReport, it passes year
            // and period as long complex parameters. It returns when any of the three header
            // objects is missing.
            var acctSystem = View.Model.GetValue(FACCTSYSTEMID) as DynamicObject;
            var finOrg = View.Model.GetValue(FACCTORGID) as DynamicObject;
            var accPolicy = View.Model.GetValue(FACCTPOLICYID) as DynamicObject;
            if (ObjectUtils.IsNullOrEmpty(acctSystem) || ObjectUtils.IsNullOrEmpty(finOrg) || ObjectUtils.IsNullOrEmpty(accPolicy))
            {
                return;
            }
            long localCurrid = CommonServiceHelper.GetCurrencyIDByAcctPolicy(Context, Convert.ToInt64(accPolicy["Id"]));
            var year = Convert.ToInt64(View.Model.GetValue("FYEAR"));
            var period = Convert.ToInt64(View.Model.GetValue("FPERIOD"));
            var para = new SysReportShowParameter();
            para.IsShowFilter = false;
            para.FormId = "HS_InStockEstimateRPT";
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            para.CustomComplexParams.Add("FAcctgSysId", acctSystem["Id"]);
            para.CustomParams.Add("FAcctgSysNumber", acctSystem["Number"].ToString());
            para.CustomParams.Add("FAcctgSysName", acctSystem["Name"].ToString());

            para.CustomComplexParams.Add("FAcctgOrgId", finOrg["Id"]);
            para.CustomParams.Add("FAcctgOrgNumber", finOrg["Number"].ToString());
            para.CustomParams.Add("FAcctgOrgName", finOrg["Name"].ToString());

            para.CustomComplexParams.Add("FAcctPolicyId", accPolicy["Id"]);
            para.CustomParams.Add("FAcctPolicyNumber", accPolicy["Number"].ToString());
            para.CustomParams.Add("FAcctPolicyName", accPolicy["Name"].ToString());

            para.CustomComplexParams.Add("LocalCurrId", localCurrid);
            para.CustomComplexParams.Add("FYear", year);
            para.CustomComplexParams.Add("FPeriod", period);
            para.CustomParams.Add("FStartAmount", "0");
            para.CustomParams.Add("FEndAmount", "0");
            //只取权责发生制的单据单据类型
            string formIds = "STK_InStock,PUR_MRB,STK_StockCountGain,STK_MISCELLANEOUS,PUR_PropertyConvert";
            // When IsEndInit returns false for this organization, system and policy with "CB",
            // SP_InStock and PRD_INSTOCK are appended to the form-id list.
            if (!CommonServiceHelper.IsEndInit(Context, Convert.ToInt64(finOrg["Id"]), Convert.ToInt64(acctSystem["Id"]), Convert.ToInt64(accPolicy["Id"]), "CB"))
            {
                formIds += ",SP_InStock,PRD_INSTOCK";
            }
            // When the organization's AllowDifferentPriceTransfer parameter converts to true, the
            // transfer-out and transfer-in forms are added too. With both conditions met the list
            // holds 9 form ids: the 5 base ids, plus 2, plus 2.
            if (Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(Context, Convert.ToInt64(finOrg["Id"]), 0, "HS_SystemParameter", "AllowDifferentPriceTransfer", 0)))
            {
                formIds += ",STK_TRANSFEROUT,STK_TRANSFERIN";
            }
            para.CustomParams.Add("FBILLFORMID", formIds);
            View.ShowForm(para);
        }

        /// <summary>
        /// Ignores the row and opens HS_HSBillList with none of the header context passed in.
        /// </summary>
        private void ShowAcctgBillQuiry(DynamicObject entryData)
        {
            var para = new SysReportShowParameter();
            para.FormId = "HS_HSBillList";
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            View.ShowForm(para);
        }
        /// <summary>
        /// Ignores the row and opens HS_INSTOCKESTIMATE as a plain dynamic form.
        /// </summary>
        private void ShowInStockEstimate(DynamicObject entryData)
        {
            var para = new DynamicFormShowParameter();
            para.FormId = "HS_INSTOCKESTIMATE";
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            View.ShowForm(para);
        }

        /// <summary>
        /// Ignores the row and opens HS_OutSrcInStockCal as a plain dynamic form.
        /// </summary>
        private void ShowOutSrcInStockCal(DynamicObject entryData)
        {
            var para = new DynamicFormShowParameter();
            para.FormId = "HS_OutSrcInStockCal";
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            View.ShowForm(para);
        }

        /// <summary>
        /// 跳转到列表界面
        /// </summary>
        /// <param name="entryData"></param>
        private void ShowList(DynamicObject entryData)
        {
            var para = new ListShowParameter();
            // The row's FBillFromId is used as the form id of the list to open.
            para.FormId = entryData[FBILLFROMID].ToString();
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            View.ShowForm(para);
        }
        /// <summary>
        /// 跳转到源单界面
        /// </summary>
        private void ShowBill(DynamicObject entryData)
        {
            var para = new BillShowParameter();
            // The row's FBillId becomes the primary key and its FBillFromId the form id, so the
            // source bill opens read-only in view status.
            para.PKey = entryData[FBILLID].ToString();
            para.FormId = entryData[FBILLFROMID].ToString();
            para.Status = OperationStatus.VIEW;
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            View.ShowForm(para);
        }
        /// <summary>
        /// 跳转到普通显示单据界面
        /// </summary>
        /// <param name="entryData"></param>
        private void ShowDynamicForm(DynamicObject entryData)
        {
            var para = new DynamicFormShowParameter();
            // Opens the form named by the row's FBillFromId as a plain dynamic form with no key or
            // extra parameters.
            para.FormId = entryData[FBILLFROMID].ToString();
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            View.ShowForm(para);
        }
        /// <summary>
        /// 跳转到系统报表
        /// </summary>
        /// <param name="entryData"></param>
        private void ShowSysReport(DynamicObject entryData)
        {
            var para = new SysReportShowParameter();
            // No filter values are passed to the report, so its filter dialog is shown for the
            // user to choose conditions.
            para.FormId = entryData[FBILLFROMID].ToString();
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            para.IsShowFilter = true;
            View.ShowForm(para);
        }
        /// <summary>
        /// 跳转到向导单据显示界面
        /// </summary>
        /// <param name="entryData"></param>
        private void ShowWizardForm(DynamicObject entryData)
        {
            var para = new DynamicFormShowParameter();
            // Has the same body as ShowDynamicForm; it differs only in the show mode that selects
            // it.
            para.FormId = entryData[FBILLFROMID].ToString();
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            View.ShowForm(para);
        }
        /// <summary>
        /// 穿透多维度分析表
        /// </summary>
        /// <param name="entryData"></param>
        private void ShowMoveReport(DynamicObject entryData)
        {
            var para = new MoveReportShowParameter();
            // Opens the form named by FBillFromId as a move report, again with its filter dialog
            // shown.
            para.FormId = entryData[FBILLFROMID].ToString();
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;
            para.IsShowFilter = true;
            View.ShowForm(para);
        }
        /// <summary>
        /// 穿透库存维度表
        /// </summary>
        /// <param name="e"></param>
        private void OpenStockDimension(EntityRowClickEventArgs e)
        {
            // Reads FProcessEntryId from the double-clicked row and opens it as the key of
            // HS_StockDimension in edit status. Nothing opens when the row has no value.
            var dimensionId = View.Model.GetValue(FPROCESSENTRYID, e.Row);
            if (dimensionId == null)
            {
                return;
            }
            var para = new BillShowParameter();
            para.PKey = dimensionId.ToString();
            para.FormId = "HS_StockDimension";
            para.Status = OperationStatus.EDIT;
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;

            View.ShowForm(para);
        }

        /// <summary>
        /// Signature shared by every handler stored in _showModelAction; each handler receives the
        /// clicked entry row.
        /// </summary>
        private delegate void ShowModel(DynamicObject entryData);
        /// <summary>
        /// 绑定错误日志
        /// </summary>
        /// <param name="entryErrs"></param>
        private void BindErrorLog(long acctgId, long checkItemId, IEnumerable<DynamicObject> entryErrs)
        {
            // Rows are added straight into the data object's entry collection between BeginIniti
            // and EndIniti, and the view is refreshed only at the end. The header is bound first,
            // inside the same bracket.
            View.Model.BeginIniti();
            BindHead(acctgId, checkItemId);
            var entryEntity = this.View.BusinessInfo.GetEntity(FEntity);
            DynamicObjectCollection allRows = entryEntity.DynamicProperty.GetValue<DynamicObjectCollection>(View.Model.DataObject);
            var seq = 1;
            foreach (var item in entryErrs)
            {
                var dyObject = new DynamicObject(entryEntity.DynamicObjectType);
                // Seq is numbered from 1 in the order the query returned the rows.
                dyObject["Seq"] = seq++;
                dyObject[ORM_BillType] = item["BILLTYPE"];
                dyObject[FSRCBILLNO] = item["BILLNO"];
                dyObject[FBILLSEQ] = item["BILLSEQ"];
                dyObject[FDESCRIPTION] = item["DESCRIPTION"];
                dyObject[ORM_HelpMsg] = item["HELPMSG"];
                dyObject[FPROCESSENTRYID] = item["PROCESSENTRYID"];
                // The check result is stored as a string, whatever type the query column has.
                dyObject[FBILLCHECKRESULT] = Convert.ToString(item["BILLCHECKRESULT"]);
                dyObject[FBILLID] = item["BILLID"];
                dyObject[FBILLFROMID] = item["BILLFROMID"];
                dyObject[FSHOWMODE] = item["SHOWMODE"];
                allRows.Add(dyObject);
            }
            // Resolves the reference fields on the new rows, such as the bill type id, into full
            // objects before EndIniti, so the grid can show them after UpdateView.
            DBServiceHelper.LoadReferenceObject(this.Context, allRows.ToArray(), entryEntity.DynamicObjectType, false);
            View.Model.EndIniti();
            View.UpdateView();
        }


        /// <summary>
        /// 绑定错误日志
        /// </summary>
        /// <param name="checkResultRows"></param>
        private void BindErrorLog(long acctgId, long checkItemId, IEnumerable<AcctgCheckResult> checkResultRows)
        {
            // Flattens each result's CheckEntryList into grid rows and copies the parent result's
            // BillCheckResult onto every one of its entries. For example, two results with 3 and 2
            // entries give rows with Seq 1 to 5, and rows 1 to 3 share the first result's value.
            View.Model.BeginIniti();
            BindHead(acctgId, checkItemId);
            var entryEntity = this.View.BusinessInfo.GetEntity(FEntity);
            DynamicObjectCollection allRows = entryEntity.DynamicProperty.GetValue<DynamicObjectCollection>(View.Model.DataObject);
            var seq = 1;
            foreach (var item in checkResultRows)
            {
                foreach (var everyCheckEntry in item.CheckEntryList)
                {
                    var dyObject = new DynamicObject(entryEntity.DynamicObjectType);
                    dyObject["Seq"] = seq++;
                    dyObject[ORM_BillType] = everyCheckEntry.BillType;
                    dyObject[FSRCBILLNO] = everyCheckEntry.BillNo;
                    dyObject[FBILLSEQ] = everyCheckEntry.BillSeq;
                    dyObject[FDESCRIPTION] = everyCheckEntry.Description;
                    dyObject[ORM_HelpMsg] = everyCheckEntry.HelpMsg;
                    dyObject[FPROCESSENTRYID] = everyCheckEntry.ProcessEntryId;
                    dyObject[FBILLCHECKRESULT] = item.BillCheckResult;
                    dyObject[FBILLID] = everyCheckEntry.BILLID;
                    dyObject[FBILLFROMID] = everyCheckEntry.BillFormId;
                    dyObject[FSHOWMODE] = everyCheckEntry.ShowModel;
                    allRows.Add(dyObject);
                }
            }
            DBServiceHelper.LoadReferenceObject(this.Context, allRows.ToArray(), entryEntity.DynamicObjectType, false);
            View.Model.EndIniti();
            View.UpdateView();
        }

        private void BindHead(long acctgId, long checkItemId)
        {
            // Only the first summary row for acctgId is used. If no row comes back, the header
            // stays blank, including FCheckItemId, and then a row double-click returns at once.
            var sumarry = AcctgErrorLogServiceHelper.GetAcctgTableInfo(View.Context, acctgId).FirstOrDefault();
            if (sumarry != null)
            {
                View.Model.SetValue(FACCTSYSTEMID, sumarry[FACCTSYSTEMID]);
                // Summary columns and header fields do not always share names: FFINORGID fills
                // FACCTORGID, and FACCTGSTARTDATE and FACCTGENDDATE fill the start and end dates.
                View.Model.SetValue(FACCTORGID, sumarry["FFINORGID"]);
                View.Model.SetValue(FACCTPOLICYID, sumarry[FACCTPOLICYID]);
                View.Model.SetValue(FSTARTDATE, sumarry["FACCTGSTARTDATE"]);
                View.Model.SetValue(FENDDATE, sumarry["FACCTGENDDATE"]);
                // The year-period text is built by inserting the summary's FYEAR and FPERIOD into
                // a localized "{0}年{1}期" template.
                View.Model.SetValue(FYEARPERIOD, string.Format(ResManager.LoadKDString("{0}年{1}期", "003043000009758", SubSystemType.GL), sumarry["FYEAR"], sumarry["FPERIOD"]));
                View.Model.SetValue("FCheckItemId", checkItemId);
                View.Model.SetValue("FYEAR", sumarry["FYEAR"]);
                View.Model.SetValue("FPERIOD", sumarry["FPERIOD"]);
            }
        }

        /// <summary>
        /// Queries BD_Currency for one currency by id and returns its id, price and amount digits,
        /// name, symbol and number.
        /// </summary>
        private DynamicObjectCollection GetCurrencyDetail(Context ctx, long currencyId)
        {
            List<SelectorItemInfo> fieldKeys = new List<SelectorItemInfo>();
            fieldKeys.Add(new SelectorItemInfo("FCURRENCYID"));
            fieldKeys.Add(new SelectorItemInfo("FPRICEDIGITS"));
            fieldKeys.Add(new SelectorItemInfo("FAMOUNTDIGITS"));
            fieldKeys.Add(new SelectorItemInfo("FName"));
            fieldKeys.Add(new SelectorItemInfo("FSYSMBOL"));
            fieldKeys.Add(new SelectorItemInfo("FNUMBER"));
            QueryBuilderParemeter parameter = new QueryBuilderParemeter
            {
                FormId = "BD_Currency",
                SelectItems = fieldKeys,
                FilterClauseWihtKey = string.Format("FCURRENCYID = {0}", currencyId)
            };
            return Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(ctx, parameter, null);
        }
    }
}
