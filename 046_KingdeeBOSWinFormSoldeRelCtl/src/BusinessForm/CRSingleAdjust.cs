/*
 * Opens the single-adjustment management form for the current report workbook and passes a
 * positive result back to the caller as an event. ShowSingleAdjust copies the workbook's report,
 * currency, organization, date, period and scope values into a parameter dictionary and opens the
 * form as a non-modal window. When that form closes, DialogReturnHandler reads its return value
 * and raises CRSingleAdjustReturnHanlder only if an adjustment was made.
 */
using Kingdee.BOS.Client.Core;
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessForm
{
    public class CRSingleAdjust
    {
        /// <summary>
        /// This event is only ever raised with NeedRecalculate set to true. A subscriber must be
        /// attached before the form returns, because the handler invokes the event directly.
        /// </summary>
        public event EventHandler<CRSingleAdjustReturnEventArgs> CRSingleAdjustReturnHanlder;

        private Context context;
        private CRReportCtl currWorkBook;

        public CRSingleAdjust(Context ctx,ReportCtl rptCtl)
        {
            this.context = ctx;
            // The as cast yields null for any ReportCtl that is not a CRReportCtl, and
            // ShowSingleAdjust reads currWorkBook without a check, so callers must pass a
            // CRReportCtl.
            this.currWorkBook = rptCtl as CRReportCtl;
        }

        public void ShowSingleAdjust()
        {
            Dictionary<String, Object> customParams = new Dictionary<string, object>();
            // The report, currency and organization ids are passed as strings, while the day,
            // period, year and scope values are passed in their own types.
            customParams.Add("FRptID", currWorkBook.FRptID.ToString());
            customParams.Add("FCurrencyID", currWorkBook.FCurrencyID.ToString());
            customParams.Add("FCompanyID", currWorkBook.FOrgId.ToString());
            // AdjustDate and ReportDate both take the same FDay value.
            customParams.Add("AdjustDate", currWorkBook.FDay);
            customParams.Add("CurrentPeriod", currWorkBook.FPeriod);
            customParams.Add("CurrentYear", currWorkBook.FYear);
            // FCycleID is cast to int, so the form receives the cycle as a plain number.
            customParams.Add("ReportCycle", (int)currWorkBook.FCycleID);
            customParams.Add("ReportDate", currWorkBook.FDay);
            customParams.Add("ScopeTypeID", currWorkBook.FScopeTypeId);
            customParams.Add("ScopeID", currWorkBook.FScopeId);
            customParams.Add("IsShowFromGUI", true);

            XPFClientAppProxy proxy = new XPFClientAppProxy(this.context);
            // The form is shown as a non-modal window, so this method returns at once and the
            // result arrives later through DialogReturnHandler.
            proxy.ShowClientDynamicForm("CR_CRSingleAdjManage", new DialogReturnHandler(DialogReturnHandler), customParams, ShowFormType.NonModalWindow, "");
        }

        private void DialogReturnHandler(KDDialogReturnArgs dialogReturnArgs)
        {
            // A cancelled dialog or a null return value ends here without raising the event.
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK && dialogReturnArgs.ReturnValue != null)
            {
                // The return value is read as JSON text holding a bool. A false result also raises
                // nothing.
                bool isAdjusted = KDObjectConverter.DeserializeObject<bool>(dialogReturnArgs.ReturnValue.ToString());
                if (isAdjusted)
                {
                    this.CRSingleAdjustReturnHanlder(this, new CRSingleAdjustReturnEventArgs(isAdjusted));
                }
            }
        }
    }

    public class CRSingleAdjustReturnEventArgs : EventArgs
    {
        public bool NeedRecalculate{ get; set;}

        public CRSingleAdjustReturnEventArgs(bool needRecalculate)
        {
            NeedRecalculate = needRecalculate;
        }
    }
}
