/*
 * Turns a copy of the report's active sheet into an analysis sheet: the dialog picks structure,
 * comparison or trend analysis, a period type and the columns to analyse, and analysed columns get
 * new columns whose formulas and tags point at other years and periods. On load the accounting
 * calendar, when found, bounds the year and period spinners. The OK handler validates input,
 * clones and names the sheet, dispatches to DealConstruct, DealCompare or DealTrend, which share
 * UpdateFormula, IsCellDeal, DealItem and DeleteColumn, then starts a background recalculation.
 * That recalculation marshals locking and result copying to the UI thread and obeys the shared
 * _calState and _tokenSource fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.Resource;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.SyveDor.Expressions;
using ObjectUtils = Kingdee.BOS.Util.ObjectUtils;
using Tools = Kingdee.BOS.MeldaRo.Util.Tools;
using GARTEDORWorkBook = Kingdee.BOS.WinForm.GARTEDOR20Lib.GARTEDORWorkBook;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessForm
{
    using Expression = Kingdee.BOS.SyveDor.Expressions.Expression; // the namespace Kingdee.BOS.Expression would hide the imported class
    /// <summary>
    /// Depends on the ReportCtl given to the constructor for the current year and period, the
    /// accounting policy, the sheet collection and the calculation context; the form never replaces
    /// that reference.
    /// </summary>
    public class frmAnalysis : XtraForm
    {
        /// <summary>
        /// Function names checked case-insensitively by both UpdateFormula overloads: a call to REF
        /// or REF_F that has no mapped year, period or type argument makes the whole rewritten
        /// formula an empty string.
        /// </summary>
        private const string REF = "REF";
        private const string REF_F = "REF_F";
        private ReportCtl rptCtrl;

        /// <summary>
        /// Controls are created before the report is stored; the report is first read in the Load
        /// handler, not here.
        /// </summary>
        public frmAnalysis(ReportCtl reportCtrl)
        {
            InitializeComponent();
            rptCtrl = reportCtrl;
        }

        /// <summary>
        /// Init runs before SetYearPeriod; SetYearPeriod also fills dyColCalender, which
        /// rbtnReportQuarter_CheckedChanged reads to find the current quarter.
        /// </summary>
        private void frmAnalysis_Load(object sender, EventArgs e)
        {
            Init();
            SetYearPeriod();
        }

        /// <summary>
        /// Shows the option group of whichever method is checked (the designer checks
        /// rbtnConstruct) and then hides the base-period controls of the comparison group.
        /// </summary>
        private void Init()
        {
            if (rbtnConstruct.Checked)
            {
                ConstructCheck();
            }
            else if (rbtnCompare.Checked)
            {
                CompareCheck();
            }
            else if (rbtnTrend.Checked)
            {
                TrendCheck();
            }

            // The base year and period controls start hidden whatever the method;
            // rbtnCompareF_CheckedChanged shows them while fixed-base comparison is chosen.
            lbCompareBaseY.Visible = false;
            nudCompareBaseYear.Visible = false;
            lbCompareBaseYear.Visible = false;
            lbCompareBaseP.Visible = false;
            nudCompareBasePeriod.Visible = false;
            lbCompareBasePeriod.Visible = false;
        }

        /// <summary>
        /// The method buttons are wired to Click, so switching method only swaps which option group
        /// is visible; the period-type handlers set the controls of the group checked when they
        /// ran, and a group shown later keeps its earlier state.
        /// </summary>
        private void rbtnConstruct_Click(object sender, EventArgs e)
        {
            ConstructCheck();
        }

        private void rbtnCompare_Click(object sender, EventArgs e)
        {
            CompareCheck();
        }

        private void rbtnTrend_Click(object sender, EventArgs e)
        {
            TrendCheck();
        }

        /// <summary>
        /// The three option groups share one position on the form, so each Check method shows one
        /// and hides the other two.
        /// </summary>
        private void ConstructCheck()
        {
            gbConstruct.Visible = true;
            gbCompare.Visible = false;
            gbTrend.Visible = false;
        }

        private void CompareCheck()
        {
            gbConstruct.Visible = false;
            gbCompare.Visible = true;
            gbTrend.Visible = false;
        }

        private void TrendCheck()
        {
            gbConstruct.Visible = false;
            gbCompare.Visible = false;
            gbTrend.Visible = true;
        }

        /// <summary>
        /// Runs whenever rbtnReportPeriod changes, in either direction, and sets up the period
        /// controls of the checked method: spinners reset to the report's current period and unit
        /// labels switch to the period text.
        /// </summary>
        private void rbtnReportPeriod_CheckedChanged(object sender, EventArgs e)
        {
            // Setting a spinner Value outside its Minimum..Maximum throws, and SetYearPeriod
            // widened each period spinner's maximum to at least this period.
            int curPeriod = rptCtrl.FPeriod;

            if (rbtnConstruct.Checked)
            {
                lbConstructSPeriod.Text = ResManager.LoadKDString("开始期间：", "002417000006038", SubSystemType.FIN);
                lbConstructSPeriod.Visible = true;
                nudConstructSPeriod.Value = curPeriod;
                nudConstructSPeriod.Visible = true;
                lbConstructPeriodF.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
                lbConstructPeriodF.Visible = true;
                lbConstructEPeriod.Text = ResManager.LoadKDString("结束期间：", "002417000006039", SubSystemType.FIN);
                lbConstructEPeriod.Visible = true;
                nudConstructEPeriod.Value = curPeriod;
                nudConstructEPeriod.Visible = true;
                lbConstructPeriodS.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
                lbConstructPeriodS.Visible = true;
            }
            else if (rbtnCompare.Checked)
            {
                lbCompare.Visible = true;
                nudComparePeriod.Value = curPeriod;
                nudComparePeriod.Visible = true;
                lbComparePeriod.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN); 
                lbComparePeriod.Visible = true;
                // Base-period controls appear only for fixed-base comparison; the base year
                // spinner itself is left to rbtnCompareF_CheckedChanged.
                if (rbtnCompareF.Checked)
                {
                    lbCompareBaseP.Visible = true;
                    nudCompareBasePeriod.Value = curPeriod;
                    nudCompareBasePeriod.Visible = true;
                    lbCompareBasePeriod.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
                    lbCompareBasePeriod.Visible = true;
                }
                else
                {
                    lbCompareBaseP.Visible = false;
                    nudCompareBasePeriod.Visible = false;
                    lbCompareBasePeriod.Visible = false;
                }
            }
            else if (rbtnTrend.Checked)
            {
                lbTrendSPeriod.Visible = true;
                nudTrendStartPeriod.Value = curPeriod;
                nudTrendStartPeriod.Visible = true;
                lbTrendStartPeriod.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
                lbTrendStartPeriod.Visible = true;
                lbTrendEPeriod.Visible = true;
                nudTrendEndPeriod.Value = curPeriod;
                nudTrendEndPeriod.Visible = true;
                lbTrendEndPeriod.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
                lbTrendEndPeriod.Visible = true;
            }
        }

        /// <summary>
        /// Same layout as the period handler but in quarters: the current period is mapped to its
        /// quarter through the calendar, and DealConstruct and DealCompare later expand a quarter
        /// to its three periods via GetPeriodByQuarter.
        /// </summary>
        private void rbtnReportQuarter_CheckedChanged(object sender, EventArgs e)
        {
            int curYear = rptCtrl.FYear;
            int curPeriod = rptCtrl.FPeriod;
            // Reads the QUARTER field of the calendar row whose YEAR and PERIOD match the report;
            // First throws InvalidOperationException when no row matches. For example, if the row
            // for the current year and period 5 holds quarter 2, the spinners show 2.
            int curQuarter = dyColCalender.Where(p => Convert.ToInt32(p["YEAR"]) == curYear && Convert.ToInt32(p["PERIOD"]) == curPeriod).Select(w => Convert.ToInt32(w["QUARTER"])).First();

            // Structure analysis needs one quarter only, so the start spinner holds the quarter
            // and the end period controls are hidden.
            if (rbtnConstruct.Checked)
            {
                lbConstructSPeriod.Visible = false;
                nudConstructSPeriod.Value = curQuarter;
                nudConstructSPeriod.Visible = true;
                lbConstructPeriodF.Text = ResManager.LoadKDString("季", "002417000006040", SubSystemType.FIN);
                lbConstructPeriodF.Visible = true;
                lbConstructEPeriod.Visible = false;
                nudConstructEPeriod.Visible = false;
                lbConstructPeriodS.Visible = false;
            }
            else if (rbtnCompare.Checked)
            {
                lbCompare.Visible = true;
                nudComparePeriod.Value = curQuarter;
                nudComparePeriod.Visible = true;
                lbComparePeriod.Text = ResManager.LoadKDString("季", "002417000006040", SubSystemType.FIN);
                lbComparePeriod.Visible = true;
                if (rbtnCompareF.Checked)
                {
                    lbCompareBaseP.Visible = true;
                    nudCompareBasePeriod.Value = curQuarter;
                    nudCompareBasePeriod.Visible = true;
                    lbCompareBasePeriod.Text = ResManager.LoadKDString("季", "002417000006040", SubSystemType.FIN);
                    lbCompareBasePeriod.Visible = true;
                }
                else
                {
                    lbCompareBaseP.Visible = false;
                    nudCompareBasePeriod.Visible = false;
                    lbCompareBasePeriod.Visible = false;
                }
            }
            else if (rbtnTrend.Checked)
            {
                lbTrendSPeriod.Visible = true;
                nudTrendStartPeriod.Value = curQuarter;
                nudTrendStartPeriod.Visible = true;
                lbTrendStartPeriod.Text = ResManager.LoadKDString("季", "002417000006040", SubSystemType.FIN);
                lbTrendStartPeriod.Visible = true;
                lbTrendEPeriod.Visible = true;
                nudTrendEndPeriod.Value = curQuarter;
                nudTrendEndPeriod.Visible = true;
                lbTrendEndPeriod.Text = ResManager.LoadKDString("季", "002417000006040", SubSystemType.FIN);
                lbTrendEndPeriod.Visible = true;
            }
        }

        /// <summary>
        /// With the year type no period is chosen: DealConstruct and DealCompare take periods 1 to
        /// 12 from GetPeriodByYear, and DealTrend passes only the start and end years to the
        /// service.
        /// </summary>
        private void rbtnReportYear_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnConstruct.Checked)
            {
                lbConstructSPeriod.Visible = false;
                nudConstructSPeriod.Visible = false;
                lbConstructPeriodF.Visible = false;
                lbConstructEPeriod.Visible = false;
                nudConstructEPeriod.Visible = false;
                lbConstructPeriodS.Visible = false;
            }
            else if (rbtnCompare.Checked)
            {
                lbCompare.Visible = false;
                nudComparePeriod.Visible = false;
                lbComparePeriod.Visible = false;
                lbCompareBaseP.Visible = false;
                nudCompareBasePeriod.Visible = false;
                lbCompareBasePeriod.Visible = false;
            }
            else if (rbtnTrend.Checked)
            {
                lbTrendSPeriod.Visible = false;
                nudTrendStartPeriod.Visible = false;
                lbTrendStartPeriod.Visible = false;
                lbTrendEPeriod.Visible = false;
                nudTrendEndPeriod.Visible = false;
                lbTrendEndPeriod.Visible = false;
            }
        }

        /// <summary>
        /// Period rows of the accounting calendar, read through their YEAR, PERIOD and QUARTER
        /// fields; set only by SetYearPeriod, and left null when the accounting policy is not
        /// found.
        /// </summary>
        DynamicObjectCollection dyColCalender;
        /// <summary>
        /// Loads the accounting policy metadata and record, then the calendar the policy
        /// references, and sets the range and starting value of every year and period spinner from
        /// the calendar rows and the report's current year and period.
        /// </summary>
        private void SetYearPeriod()
        {
            MetadataServiceProxy srv = new MetadataServiceProxy();
            FormMetadata fMetadata = srv.Load("BD_ACCTPOLICY", true) as FormMetadata;
            BusinessDataServiceProxy bdsp = new BusinessDataServiceProxy();
            // A report whose FAcctPolicyId is 0 uses policy id 1; when the load returns null, the
            // spinners keep their designer ranges.
            DynamicObject dyAcctPolicy = bdsp.Load(rptCtrl.FAcctPolicyId == 0 ? 1 : rptCtrl.FAcctPolicyId, fMetadata.BusinessInfo.GetDynamicObjectType());
            if (dyAcctPolicy != null)
            {
                FormMetadata formCalendar = srv.Load("BD_ACCOUNTCALENDAR", true) as FormMetadata;
                // AcctCalendarID_Id on the policy record is the key used to load the calendar
                // record.
                DynamicObject dyCalendar = bdsp.Load(dyAcctPolicy["AcctCalendarID_Id"], formCalendar.BusinessInfo.GetDynamicObjectType());
                dyColCalender = dyCalendar["BD_ACCOUNTPERIOD"] as DynamicObjectCollection;
                // Max and Min throw InvalidOperationException on a calendar with no period rows.
                int maxYear = dyColCalender.Max(p => Convert.ToInt32(p["YEAR"]));

                int minYear = dyColCalender.Min(p => Convert.ToInt32(p["YEAR"]));
                // Period limits are taken across all years in the calendar; rows numbered 1 to 12
                // give minPeriod 1 and maxPeriod 12.
                int maxPeriod = dyColCalender.Max(p => Convert.ToInt32(p["PERIOD"]));
                int minPeriod = dyColCalender.Min(p => Convert.ToInt32(p["PERIOD"]));
                // The year is raised to the calendar minimum, and the maximum is raised to the
                // current year.
                int curYear = rptCtrl.FYear < minYear ? minYear : rptCtrl.FYear;
                maxYear = curYear > maxYear ? curYear : maxYear;
                // The same clamping applies to periods: with periods 1 to 12, an FPeriod of 0
                // becomes 1, and an FPeriod of 13 stays 13 and raises the maximum to 13, so the
                // Value assignments below never fall outside the range.
                int curPeriod = rptCtrl.FPeriod < minPeriod ? minPeriod : rptCtrl.FPeriod;
                maxPeriod = curPeriod > maxPeriod ? curPeriod : maxPeriod;

                // Maximum is set before Minimum and Value; because minYear is at most curYear and
                // curYear at most maxYear, and likewise for periods, every Value assignment stays
                // within range.
                nudConstructYear.Maximum = maxYear;
                nudConstructYear.Minimum = minYear;
                nudConstructYear.Value = curYear;
                nudConstructSPeriod.Maximum = maxPeriod;
                nudConstructSPeriod.Minimum = minPeriod;
                nudConstructSPeriod.Value = curPeriod;
                nudConstructEPeriod.Maximum = maxPeriod;
                nudConstructEPeriod.Minimum = minPeriod;
                nudConstructEPeriod.Value = curPeriod;

                // The comparison and its base start on the same year and period; in fixed-base
                // mode they stay equal until the user changes one.
                nudCompareYear.Maximum = maxYear;
                nudCompareYear.Minimum = minYear;
                nudCompareYear.Value = curYear;
                nudComparePeriod.Maximum = maxPeriod;
                nudComparePeriod.Minimum = minPeriod;
                nudComparePeriod.Value = curPeriod;
                nudCompareBaseYear.Maximum = maxYear;
                nudCompareBaseYear.Minimum = minYear;
                nudCompareBaseYear.Value = curYear;
                nudCompareBasePeriod.Maximum = maxPeriod;
                nudCompareBasePeriod.Minimum = minPeriod;
                nudCompareBasePeriod.Value = curPeriod;

                // Trend start and end both start on the current year and period, so an unchanged
                // trend asks the service for a range that starts and ends at the same period.
                nudTrendStartYear.Maximum = maxYear;
                nudTrendStartYear.Minimum = minYear;
                nudTrendStartYear.Value = curYear;
                nudTrendStartPeriod.Maximum = maxPeriod;
                nudTrendStartPeriod.Minimum = minPeriod;
                nudTrendStartPeriod.Value = curPeriod;
                nudTrendEndYear.Maximum = maxYear;
                nudTrendEndYear.Minimum = minYear;
                nudTrendEndYear.Value = curYear;
                nudTrendEndPeriod.Maximum = maxPeriod;
                nudTrendEndPeriod.Minimum = minPeriod;
                nudTrendEndPeriod.Value = curPeriod;
            }
        }

        /// <summary>
        /// Runs when rbtnCompareF becomes checked or is cleared; the six base controls show only
        /// while both the comparison method and the fixed-base option are checked, otherwise all
        /// six are hidden.
        /// </summary>
        private void rbtnCompareF_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnCompare.Checked && rbtnCompareF.Checked)
            {
                lbCompareBaseY.Visible = true;
                nudCompareBaseYear.Visible = true;
                lbCompareBaseYear.Visible = true;
                lbCompareBaseP.Visible = true;
                nudCompareBasePeriod.Visible = true;
                lbCompareBasePeriod.Visible = true;
            }
            else
            {
                lbCompareBaseY.Visible = false;
                nudCompareBaseYear.Visible = false;
                lbCompareBaseYear.Visible = false;
                lbCompareBaseP.Visible = false;
                nudCompareBasePeriod.Visible = false;
                lbCompareBasePeriod.Visible = false;
            }
        }

        /// <summary>
        /// Runs the whole analysis: validation, sheet copy, rewrite through DealCurSheet and, only
        /// when that succeeds, recalculation of the copy before closing.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // CheckData returns true for invalid input after showing a message, so the dialog
            // stays open for correction.
            bool needExit = CheckData();
            if (needExit){
                return;
            }

            // TryParse writes 0 when the text is not a number, replacing the defaults 3 and 4;
            // both values are zero-based sheet row indices used by the Deal methods.
            int.TryParse(tbStartRow.Text.Trim(), out startRowPosition);
            int.TryParse(tbStartFormulaRow.Text.Trim(), out startCalPosition);

            // The analysis is done on a copy so the active sheet keeps its layout; the copy is
            // inserted next to it and becomes active, and it stays in the workbook even when
            // DealCurSheet returns false.
            GARTEDORWorkSheet newSheet = rptCtrl.ActiveSheet.CopySheet();
            newSheet.FName = GetNewSheetName();
            newSheet.FSheetType = GARTEDOREnums.enuSheetType.NormalSheet;
            rptCtrl.Sheets.Add(rptCtrl.ActiveSheet, newSheet);
            rptCtrl.ActiveSheet = newSheet;

            // CalculateReport only starts the worker thread, so the dialog closes while the copy
            // is still being recalculated.
            bool isSuccess = DealCurSheet(newSheet);
            if (isSuccess)
            {
                CalculateReport(CommonHelper.GetGARTEDORRecalcType(rptCtrl.FRptType), newSheet.SheetIndex);
                this.Close();
            }
        }

        /// <summary>
        /// Prepares the copied sheet and dispatches to the Deal method of the checked analysis
        /// type; returns false when nothing should be recalculated.
        /// </summary>
        private bool DealCurSheet(GARTEDORWorkSheet curSheet)
        {
            // The last non-empty index plus one gives a count: data ending at row index 40 yields
            // 41 rows, and the row loops in the Deal methods stop at this bound.
            int noEmptyRowCount = curSheet.GARTEDORSheet.GetLastNonEmptyRow(FarPoint.Win.Spread.NonEmptyItemFlag.Data) + 1;
            int noEmptyColCount = curSheet.GARTEDORSheet.GetLastNonEmptyColumn(FarPoint.Win.Spread.NonEmptyItemFlag.Data) + 1;
            // Applied to every used cell that has a formula, a numeric string value or a tag, so
            // amounts and percentages carried from them show defaultDecimalPlaces digits.
            KDNumberFormat defaultFormat = new KDNumberFormat
            {
                DecimalPlaces = defaultDecimalPlaces
            };
            for (int i = 0; i < noEmptyRowCount; i++)
            {
                for (int j = 0; j < noEmptyColCount; j++)
                {
                    KDRange cell = curSheet.GetRange(i, j);
                    // A cell is skipped only when all three are missing: no formula, no numeric
                    // text in Value and no tag.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(cell.Formula) && 
                        !Tools.IsNumeric(cell.Value as string ?? string.Empty) && 
                        ObjectUtils.IsNullOrEmptyOrWhiteSpace(cell.Tag))
                    {
                        continue;
                    }
                    else
                    {
                        // Cells whose formula begins with RptInfo( keep their own format.
                        if (!cell.Formula.StartsWith("RptInfo("))
                        {
                            cell.Format = defaultFormat;
                        }
                    }
                }
            }
                
            // Letter names of all used columns, passed to the Deal methods as validColumns so
            // DeleteColumn can pick the ones to remove.
            List<string> numberColumns = new List<string>();            
            for(int i = 0; i < noEmptyColCount; i++)
            {
                numberColumns.Add(Tools.ConvertFrom26(i));
            }

            bool hasSetFixedColumn = false;
            // Commas and dashes both separate entries and the text is upper-cased, so entries
            // match the upper-case letters used elsewhere; empty pieces are dropped.
            string[] fixColumnArr = tbFixColumn.Text.Trim().ToUpper().Split(new char[]{',', '-'},StringSplitOptions.RemoveEmptyEntries);
            List<string> fixColumns = new List<string>();
            // Columns are deleted only when at least one fixed column is entered; with no fixed
            // columns every column stays on the analysis sheet.
            if (fixColumnArr.Length > 0)
            { 
                fixColumns = fixColumnArr.ToList();
                hasSetFixedColumn = true;
            }

            string[] analysisColumnArr = tbAnalysisColumn.Text.Trim().ToUpper().Split(new char[] { ',', '-' }, StringSplitOptions.RemoveEmptyEntries);
            // CheckData already rejects an empty analysis list, so this is a second guard that
            // returns false before any column is inserted.
            if (analysisColumnArr.Length == 0)
            {
                return false;
            }
            List<string> needDelCols = new List<string>(); 
            // Duplicates are removed because the Deal methods find each column's earlier entries
            // with IndexOf, which returns only the first occurrence; a repeated letter would also
            // be processed twice.
            List<string> analysisColumns = analysisColumnArr.Distinct().ToList();

            GARTEDORRptServiceProxy srv = new GARTEDORRptServiceProxy();
            // Parameter map of the report functions: each row ties a function name (FNUMBER) and a
            // parameter id (FPARAMETERID) to an argument position (FSEQ), which UpdateFormula uses
            // to find year and period arguments.
            DynamicObjectCollection dyFormulaList = srv.GetFormulaParaList();

            // Only the checked method runs; each returns true after rewriting and false when its
            // own input check fails.
            if (rbtnConstruct.Checked)
            {
                return DealConstruct(curSheet, numberColumns, fixColumns, analysisColumns, needDelCols, noEmptyRowCount, dyFormulaList, hasSetFixedColumn);
            }
            else if (rbtnCompare.Checked)
            {
                return DealCompare(curSheet, numberColumns, fixColumns, analysisColumns, needDelCols, noEmptyRowCount, dyFormulaList, hasSetFixedColumn);
            }
            else
            {
                // When no method is checked the result is true, so recalculation still runs on the
                // unchanged copy.
                return !rbtnTrend.Checked || DealTrend(curSheet, numberColumns, fixColumns, analysisColumns, needDelCols, noEmptyRowCount, dyFormulaList, hasSetFixedColumn);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Created at the start of each calculation and set to null when it ends; the worker loops
        /// test it for cancellation and wait on its handle while paused.
        /// </summary>
        private CancellationTokenSource _tokenSource;//多线程计算的时候，可以中断线程的计算。
        /// <summary>
        /// Calculation state shared by the UI and worker threads: 1 while a calculation runs, 2
        /// makes the workers wait in 500 ms steps, 3 makes them return without writing results, and
        /// 0 marks completion. A new calculation starts only from 0, 3 or 4.
        /// </summary>
        private int _calState;

        /// <summary>
        /// Starts CalculateReportSheet on a background thread so the caller stays responsive; calls
        /// made while the state is 1 or 2 are ignored.
        /// </summary>
        public void CalculateReport(GARTEDORRecalcType enuRecalcType, int sheetIndex)
        {
            EDalvaVia edalvaVia = rptCtrl.GetEDalvaVia();

            // The worker first applies the report context's language, then catches every exception
            // and passes it to ExceptionHandler, since an unhandled exception on a thread would
            // end the process.
            ThreadStart threadStart = () =>
            {
                CultureInfoUtils.SetCurrentLanguage(rptCtrl.Context);
                try
                {
                    CalculateReportSheet(edalvaVia, enuRecalcType, sheetIndex);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.HandlerErr(ex);
                }
            };
            //启动多线程计算
            if (_calState == 0 || _calState == 3 || _calState == 4)
            {
                // IsBackground lets the application exit without waiting for a long recalculation.
                Thread thread = new Thread(threadStart) { IsBackground = true };
                thread.Start();
                _calState = 1;
            }
        }

        /// <summary>
        /// Runs on the worker thread: a task calls the report service to recalculate one sheet,
        /// honours pause and stop, and queues the result for the UI thread; the worker blocks until
        /// the task ends, then registers function info and resets the shared state.
        /// </summary>
        private void CalculateReportSheet(EDalvaVia report, GARTEDORRecalcType enuRecalcType, int sheetIndex)
        {
            _tokenSource = new CancellationTokenSource();
            GARTEDORRptServiceProxy dataProxy = new GARTEDORRptServiceProxy();

            // The factory and StartNew both take the token, so a cancellation requested before the
            // task starts keeps it from running.
            TaskFactory taskFactory = new TaskFactory(_tokenSource.Token);
            Task task = taskFactory.StartNew(() =>
            {
                CultureInfoUtils.SetCurrentLanguage(rptCtrl.Context);
                // The sheets are locked through Invoke on the UI thread only when they were not
                // locked already, and the finally block unlocks only in that case, so an existing
                // lock is left as found.
                bool isLocked = rptCtrl.IsLock;
                if (!isLocked)
                {
                    rptCtrl.Invoke(new Action(() => { rptCtrl.LockSheets(); }));
                }

                // The calculation mode is switched to Manual for the service call and restored in
                // finally, even when the call throws.
                var enuCal = rptCtrl.CalculationMode;
                rptCtrl.CalculationMode = GARTEDOREnums.CalculationMode.Manual;
                try
                {
                    // The service recalculates the sheet at sheetIndex from the report model and
                    // returns it as an EKDSheet; a null result leaves the sheet untouched.
                    EKDSheet sheet = dataProxy.RecalculateSheet(rptCtrl.GARTEDORContext, rptCtrl.Context, enuRecalcType, report, sheetIndex);
                    //暂停
                    while (this._calState == 2)
                    {
                        // Waiting on the token's handle returns at once when cancellation is
                        // requested; otherwise it rechecks the state every 500 ms.
                        this._tokenSource.Token.WaitHandle.WaitOne(500);
                    }

                    //停止计算 
                    if (_calState == 3)
                    {
                        return;
                    }

                    // Results are applied only when the calculation was not cancelled and the
                    // service returned a sheet.
                    if ((_tokenSource != null) && !_tokenSource.Token.IsCancellationRequested && sheet != null)
                    {
                        // BeginInvoke queues UpdateSheetModel on the UI thread and returns without
                        // waiting, so the copy into the sheet may run after this method has
                        // finished.
                        rptCtrl.BeginInvoke(new Action<EKDSheet, GARTEDORWorkSheet>(this.UpdateSheetModel), sheet, rptCtrl.Sheets[sheetIndex]);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    rptCtrl.CalculationMode = enuCal;
                    if (!isLocked)
                    {
                        rptCtrl.Invoke(new Action(() => { rptCtrl.UnLockSheets(); }));
                    }
                }
            }, _tokenSource.Token);
            // Blocks the worker until the task ends; a failure inside the task surfaces here as
            // AggregateException and reaches the handler in CalculateReport.
            Task.WaitAll(task);
            rptCtrl.RegistGARTEDORFunctionInfo();
            // The state returns to 0 after the task ends, allowing CalculateReport to start
            // another run.
            _calState = 0;//--算完成 
            _tokenSource = null;
        }

        /// <summary>
        /// Runs on the UI thread and copies recalculated values into the local sheet: the service
        /// model's XML is parsed only to list its cells, and each Cell node's row and column
        /// attributes select the value copied.
        /// </summary>
        private void UpdateSheetModel(EKDSheet ekdSheet, GARTEDORWorkSheet sheet)
        {
            KDDefaultSheetDataModel sheetModel = ekdSheet.GetDefaultDataModel();
            XmlDocument xDoc = new XmlDocument();
            // A null XmlResolver keeps the parser from fetching external resources referenced in
            // the XML.
            xDoc.XmlResolver = null;
            xDoc.LoadXml(sheetModel.GetXml());
            // Every Cell element at any depth is visited, in document order.
            XmlNodeList cellNodes = xDoc.SelectNodes("//Cell");
            var enuCal = rptCtrl.CalculationMode;
            rptCtrl.CalculationMode = GARTEDOREnums.CalculationMode.Manual;

            foreach (XmlNode cellNode in cellNodes)
            {
                // Pause and stop are honoured per cell, so a stop or cancellation leaves the cells
                // already copied updated and the rest unchanged.
                while (_calState == 2)
                {
                    this._tokenSource.Token.WaitHandle.WaitOne(500);
                }
                if (_calState == 3)
                {
                    break;
                }

                if ((_tokenSource != null) && _tokenSource.Token.IsCancellationRequested)
                {
                    break;
                }
                // Row and column attributes are indices used directly on both models; a node
                // without them throws NullReferenceException.
                int rowIndex = Convert.ToInt32(cellNode.Attributes["row"].Value);
                int colIndex = Convert.ToInt32(cellNode.Attributes["column"].Value);
                object value = sheetModel.GetValue(rowIndex, colIndex);
                sheet.DataModel.SetValue(rowIndex, colIndex, value);
            }
            // The calculation mode saved before the copy is restored, then zero rows are hidden or
            // shown for this sheet and the workbook is marked changed.
            rptCtrl.CalculationMode = enuCal;
            rptCtrl.TryHideOrShowZeroRow(sheet.Name, false);
            rptCtrl.IsWorkBookChanged = true;
        }

        /// <summary>
        /// Parallel form of CalculateReportSheet for several sheets: one task per index, each
        /// locking and recalculating its own sheet, with a timeout reported as a message instead of
        /// an exception.
        /// </summary>
        private void CalculateSheets(EDalvaVia report, GARTEDORRecalcType enuRecalcType, int[] sheetIndexs)
        {
            _tokenSource = new CancellationTokenSource();
            GARTEDORRptServiceProxy dataProxy = new GARTEDORRptServiceProxy();

            TaskFactory taskFactory = new TaskFactory(_tokenSource.Token);
            Task[] tasks = new Task[sheetIndexs.Length];
            for(int tIndex = 0; tIndex < sheetIndexs.Length; tIndex ++)
            { 
                // Copies taken per iteration so each lambda captures its own index and sheet
                // instead of the loop variable, which would have moved on by the time the task
                // runs.
                int tempIndex = tIndex;
                GARTEDORWorkSheet tempSheet = rptCtrl.Sheets[sheetIndexs[tIndex]];
                tasks[tIndex] = taskFactory.StartNew(() =>
                {
                    CultureInfoUtils.SetCurrentLanguage(rptCtrl.Context);
                    bool isLocked = rptCtrl.IsLock;
                    if (!isLocked)
                    {
                        // Each task locks only its own sheet and restores that sheet's calculation
                        // mode, so tasks share no lock or mode state.
                        rptCtrl.Invoke(new Action(() => { tempSheet.LockSheet(); }));
                    }

                    var enuCal = tempSheet.CalculationMode;
                    tempSheet.CalculationMode = GARTEDOREnums.CalculationMode.Manual;
                    try
                    {
                        EKDSheet sheet = dataProxy.RecalculateSheet(rptCtrl.GARTEDORContext, rptCtrl.Context, enuRecalcType, report, sheetIndexs[tempIndex]);
                        //暂停
                        while (this._calState == 2)
                        {
                            this._tokenSource.Token.WaitHandle.WaitOne(500);
                        }

                        //停止计算 
                        if (_calState == 3)
                        {
                            return;
                        }

                        if ((_tokenSource != null) && !_tokenSource.Token.IsCancellationRequested && sheet != null)
                        {
                            rptCtrl.BeginInvoke(new Action<EKDSheet, GARTEDORWorkSheet>(this.UpdateSheetModelAfterCalculate), sheet, tempSheet);
                            // For a CalculateSheet run the report tags are also updated from the
                            // result, queued after the values.
                            if (enuRecalcType == GARTEDORRecalcType.CalculateSheet)
                            {
                                rptCtrl.BeginInvoke(new Action<EKDSheet, GARTEDORWorkBook>(rptCtrl.UpdateGARTEDORTag), sheet, rptCtrl);
                            }
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        tempSheet.CalculationMode = enuCal;
                        if (!isLocked)
                        {
                            rptCtrl.Invoke(new Action(() => { tempSheet.UnlockSheet(); }));
                        }
                    }
                }, _tokenSource.Token);
            }
            try
            {
                // Waits for all tasks; function info is registered only when none failed.
                Task.WaitAll(tasks);
                rptCtrl.RegistGARTEDORFunctionInfo();
            }
            catch (AggregateException ex)
            {
                // Only the first inner exception is inspected: a timeout message is shown unless
                // cancellation was requested, and any other failure is rethrown.
                if (ex.InnerException.Message.Contains("timed out"))
                {
                    if (!_tokenSource.Token.IsCancellationRequested)
                    {
                        ShowMsgHelper.ShowMessage(ResManager.LoadKDString("计算超时，请稍后再试...", "002411030020141", SubSystemType.FIN));
                    }
                }
                else
                {
                    throw ex;
                }
            }
            finally
            {
                // Runs whether or not the tasks failed, so a later calculation can start.
                _calState = 0;//--算完成 
            }
            _tokenSource = null;
        }

        /// <summary>
        /// Copies the values only when the service reports success; otherwise it shows the sheet
        /// name and the service message and leaves the sheet as it was.
        /// </summary>
        private void UpdateSheetModelAfterCalculate(EKDSheet ekdSheet, GARTEDORWorkSheet sheet)
        {
            if (!ekdSheet.SheetRecalulateResult.Scucess)
            {
                ShowMsgHelper.ShowMessage(string.Format(ResManager.LoadKDString("表页:{0}重算失败，详细信息：{1}", "002411030020142", SubSystemType.FIN), ekdSheet.FName, ekdSheet.SheetRecalulateResult.ResultMessage));
                return;
            }
            UpdateSheetModel(ekdSheet, sheet);
        }

        /// <summary>
        /// Returns where curCol would fall among lstDelCol when both are ordered by their first
        /// letter. An empty list gives 0 for every column; with lstDelCol C and A and curCol B, the
        /// order is A, B, C and the result is 1.
        /// </summary>
        private int GetCurIndexOfDel(IList<string> lstDelCol, string curCol)
        {
            IList<string> colsOrder = new List<string>(lstDelCol);
            colsOrder.Add(curCol);
            // OrderBy is stable, so columns sharing a first letter keep their list order, with
            // curCol last among them.
            return colsOrder.OrderBy(p => p[0].ToString()).ToList().IndexOf(curCol);
        }

        /// <summary>
        /// Returns true when the dialog must stay open; each failing check shows its message before
        /// returning.
        /// </summary>
        private bool CheckData()
        {
            // Only structure analysis needs a base cell: B9 passes, while B, 9B and B-9 fail.
            if (rbtnConstruct.Checked)
            {
                string sBaseCol = tbConstructAnalysis.Text.Trim();
                if (!IsCell(sBaseCol))
                {
                    KDMessageBox.Show(ResManager.LoadKDString("分析总体单元格不存在，请重新输入.", "002417000006042", SubSystemType.FIN));
                    return true;
                }
            }

            string sDelCols = tbAnalysisColumn.Text.Trim();
            string[] arrDelCols = sDelCols.Split(new char[] { ',', '-' }, StringSplitOptions.RemoveEmptyEntries);
            // Input made only of separators, such as ,-, splits to no entries and is rejected like
            // blank input.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sDelCols) || arrDelCols.Length == 0)
            {
                KDMessageBox.Show(ResManager.LoadKDString("分析列不能为空.", "002417000006043", SubSystemType.FIN));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts two or more characters made only of letters and digits that start with a letter
        /// and end with a digit.
        /// </summary>
        private bool IsCell(string cellCode)
        {
            int len = cellCode.Length;
            if (len < 2)
            {
                return false;
            }
            if (char.IsLetter(cellCode, 0) && char.IsDigit(cellCode, len - 1))
            {
                for (int i = 0; i < len; i++)
                {
                    if (!char.IsLetter(cellCode, i) && !char.IsDigit(cellCode, i))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disposes the designer container when it exists, then lets the base form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAnalysis));
            this.nameBox1 = new FarPoint.Win.Spread.NameBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbtnTrend = new System.Windows.Forms.RadioButton();
            this.rbtnCompare = new System.Windows.Forms.RadioButton();
            this.rbtnConstruct = new System.Windows.Forms.RadioButton();
            this.gbConstruct = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.tbConstructAnalysis = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.lbConstructPeriodS = new System.Windows.Forms.Label();
            this.lbConstructPeriodF = new System.Windows.Forms.Label();
            this.nudConstructEPeriod = new System.Windows.Forms.NumericUpDown();
            this.nudConstructSPeriod = new System.Windows.Forms.NumericUpDown();
            this.lbConstructEPeriod = new System.Windows.Forms.Label();
            this.lbConstructSPeriod = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.nudConstructYear = new System.Windows.Forms.NumericUpDown();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rbtnReportYear = new System.Windows.Forms.RadioButton();
            this.rbtnReportQuarter = new System.Windows.Forms.RadioButton();
            this.rbtnReportPeriod = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.tbAnalysisColumn = new System.Windows.Forms.TextBox();
            this.tbFixColumn = new System.Windows.Forms.TextBox();
            this.tbStartRow = new System.Windows.Forms.TextBox();
            this.tbStartFormulaRow = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbCompare = new System.Windows.Forms.GroupBox();
            this.lbCompareBasePeriod = new System.Windows.Forms.Label();
            this.lbCompareBaseP = new System.Windows.Forms.Label();
            this.lbCompareBaseYear = new System.Windows.Forms.Label();
            this.nudCompareBasePeriod = new System.Windows.Forms.NumericUpDown();
            this.nudCompareBaseYear = new System.Windows.Forms.NumericUpDown();
            this.lbCompareBaseY = new System.Windows.Forms.Label();
            this.rbtnCompareF = new System.Windows.Forms.RadioButton();
            this.rbtnCompareL = new System.Windows.Forms.RadioButton();
            this.rbtnCompareY = new System.Windows.Forms.RadioButton();
            this.rbtnCompareA = new System.Windows.Forms.RadioButton();
            this.lbComparePeriod = new System.Windows.Forms.Label();
            this.lbCompare = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.nudComparePeriod = new System.Windows.Forms.NumericUpDown();
            this.nudCompareYear = new System.Windows.Forms.NumericUpDown();
            this.gbTrend = new System.Windows.Forms.GroupBox();
            this.rbtnTrendH = new System.Windows.Forms.RadioButton();
            this.rbtnTrendD = new System.Windows.Forms.RadioButton();
            this.rbtnTrendJ = new System.Windows.Forms.RadioButton();
            this.label28 = new System.Windows.Forms.Label();
            this.lbTrendEndPeriod = new System.Windows.Forms.Label();
            this.lbTrendEPeriod = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.nudTrendEndPeriod = new System.Windows.Forms.NumericUpDown();
            this.nudTrendEndYear = new System.Windows.Forms.NumericUpDown();
            this.lbTrendStartPeriod = new System.Windows.Forms.Label();
            this.lbTrendSPeriod = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.nudTrendStartPeriod = new System.Windows.Forms.NumericUpDown();
            this.nudTrendStartYear = new System.Windows.Forms.NumericUpDown();
            this.groupBox1.SuspendLayout();
            this.gbConstruct.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudConstructEPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudConstructSPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudConstructYear)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.gbCompare.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudCompareBasePeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCompareBaseYear)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudComparePeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCompareYear)).BeginInit();
            this.gbTrend.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTrendEndPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTrendEndYear)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTrendStartPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTrendStartYear)).BeginInit();
            this.SuspendLayout();
            // 
            // nameBox1
            // 
            this.nameBox1.FormattingEnabled = true;
            this.nameBox1.Location = new System.Drawing.Point(32724, 32169);
            this.nameBox1.MaxLength = 255;
            this.nameBox1.Name = "nameBox1";
            this.nameBox1.Size = new System.Drawing.Size(121, 22);
            this.nameBox1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbtnTrend);
            this.groupBox1.Controls.Add(this.rbtnCompare);
            this.groupBox1.Controls.Add(this.rbtnConstruct);
            this.groupBox1.Location = new System.Drawing.Point(29, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(649, 72);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = ResManager.LoadKDString("分析方法", "002417000006045", SubSystemType.FIN);
            // 
            // rbtnTrend
            // 
            this.rbtnTrend.AutoSize = true;
            this.rbtnTrend.Location = new System.Drawing.Point(350, 30);
            this.rbtnTrend.Name = "rbtnTrend";
            this.rbtnTrend.Size = new System.Drawing.Size(73, 18);
            this.rbtnTrend.TabIndex = 2;
            this.rbtnTrend.Text = ResManager.LoadKDString("趋势分析", "002417000006046", SubSystemType.FIN);
            this.rbtnTrend.UseVisualStyleBackColor = true;
            this.rbtnTrend.Click += new System.EventHandler(this.rbtnTrend_Click);
            // 
            // rbtnCompare
            // 
            this.rbtnCompare.AutoSize = true;
            this.rbtnCompare.Location = new System.Drawing.Point(190, 30);
            this.rbtnCompare.Name = "rbtnCompare";
            this.rbtnCompare.Size = new System.Drawing.Size(73, 18);
            this.rbtnCompare.TabIndex = 1;
            this.rbtnCompare.Text = ResManager.LoadKDString("比较分析", "002417000006047", SubSystemType.FIN);
            this.rbtnCompare.UseVisualStyleBackColor = true;
            this.rbtnCompare.Click += new System.EventHandler(this.rbtnCompare_Click);
            // 
            // rbtnConstruct
            // 
            this.rbtnConstruct.AutoSize = true;
            this.rbtnConstruct.Checked = true;
            this.rbtnConstruct.Location = new System.Drawing.Point(46, 30);
            this.rbtnConstruct.Name = "rbtnConstruct";
            this.rbtnConstruct.Size = new System.Drawing.Size(73, 18);
            this.rbtnConstruct.TabIndex = 0;
            this.rbtnConstruct.TabStop = true;
            this.rbtnConstruct.Text = ResManager.LoadKDString("结构分析", "002417000006048", SubSystemType.FIN);
            this.rbtnConstruct.UseVisualStyleBackColor = true;
            this.rbtnConstruct.Click += new System.EventHandler(this.rbtnConstruct_Click);
            // 
            // gbConstruct
            // 
            this.gbConstruct.Controls.Add(this.label3);
            this.gbConstruct.Controls.Add(this.label7);
            this.gbConstruct.Controls.Add(this.tbConstructAnalysis);
            this.gbConstruct.Controls.Add(this.label6);
            this.gbConstruct.Controls.Add(this.lbConstructPeriodS);
            this.gbConstruct.Controls.Add(this.lbConstructPeriodF);
            this.gbConstruct.Controls.Add(this.nudConstructEPeriod);
            this.gbConstruct.Controls.Add(this.nudConstructSPeriod);
            this.gbConstruct.Controls.Add(this.lbConstructEPeriod);
            this.gbConstruct.Controls.Add(this.lbConstructSPeriod);
            this.gbConstruct.Controls.Add(this.label1);
            this.gbConstruct.Controls.Add(this.nudConstructYear);
            this.gbConstruct.Location = new System.Drawing.Point(29, 103);
            this.gbConstruct.Name = "gbConstruct";
            this.gbConstruct.Size = new System.Drawing.Size(361, 226);
            this.gbConstruct.TabIndex = 2;
            this.gbConstruct.TabStop = false;
            this.gbConstruct.Text = ResManager.LoadKDString("选项", "002417000006049", SubSystemType.FIN);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.Red;
            this.label3.Location = new System.Drawing.Point(314, 125);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(15, 14);
            this.label3.TabIndex = 19;
            this.label3.Text = "*";
            // 
            // label7
            // 
            this.label7.AutoSize = false;
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.label7.ForeColor = System.Drawing.Color.Blue;
            this.label7.Location = new System.Drawing.Point(20, 155);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(300, 14);
            this.label7.TabIndex = 10;
            this.label7.Text = ResManager.LoadKDString("注：分析总体指结构分析所参考的单元格，如B9", "002417000006050", SubSystemType.FIN);
            // 
            // tbConstructAnalysis
            // 
            this.tbConstructAnalysis.Location = new System.Drawing.Point(120, 122);
            this.tbConstructAnalysis.Name = "tbConstructAnalysis";
            this.tbConstructAnalysis.Size = new System.Drawing.Size(188, 22);
            this.tbConstructAnalysis.TabIndex = 9;
            // 
            // label6
            // 
            this.label6.AutoSize = false;
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.label6.Location = new System.Drawing.Point(10, 125);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(100, 14);
            this.label6.TabIndex = 8;
            this.label6.Text = ResManager.LoadKDString("分析总体：", "002417000006051", SubSystemType.FIN);
            // 
            // lbConstructPeriodS
            // 
            this.lbConstructPeriodS.AutoSize = true;
            this.lbConstructPeriodS.Location = new System.Drawing.Point(180, 95);
            this.lbConstructPeriodS.Name = "lbConstructPeriodS";
            this.lbConstructPeriodS.Size = new System.Drawing.Size(19, 14);
            this.lbConstructPeriodS.TabIndex = 7;
            this.lbConstructPeriodS.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
            // 
            // lbConstructPeriodF
            // 
            this.lbConstructPeriodF.AutoSize = true;
            this.lbConstructPeriodF.Location = new System.Drawing.Point(180, 65);
            this.lbConstructPeriodF.Name = "lbConstructPeriodF";
            this.lbConstructPeriodF.Size = new System.Drawing.Size(19, 14);
            this.lbConstructPeriodF.TabIndex = 6;
            this.lbConstructPeriodF.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
            // 
            // nudConstructEPeriod
            // 
            this.nudConstructEPeriod.Location = new System.Drawing.Point(120, 92);
            this.nudConstructEPeriod.Name = "nudConstructEPeriod";
            this.nudConstructEPeriod.Size = new System.Drawing.Size(55, 22);
            this.nudConstructEPeriod.TabIndex = 5;
            // 
            // nudConstructSPeriod
            // 
            this.nudConstructSPeriod.Location = new System.Drawing.Point(120, 62);
            this.nudConstructSPeriod.Name = "nudConstructSPeriod";
            this.nudConstructSPeriod.Size = new System.Drawing.Size(55, 22);
            this.nudConstructSPeriod.TabIndex = 4;
            // 
            // lbConstructEPeriod
            // 
            this.lbConstructEPeriod.AutoSize = true;
            this.lbConstructEPeriod.Location = new System.Drawing.Point(47, 95);
            this.lbConstructEPeriod.Name = "lbConstructEPeriod";
            this.lbConstructEPeriod.Size = new System.Drawing.Size(67, 14);
            this.lbConstructEPeriod.TabIndex = 3;
            this.lbConstructEPeriod.Text = ResManager.LoadKDString("结束期间：", "002417000006039", SubSystemType.FIN);
            // 
            // lbConstructSPeriod
            // 
            this.lbConstructSPeriod.AutoSize = true;
            this.lbConstructSPeriod.Location = new System.Drawing.Point(47, 65);
            this.lbConstructSPeriod.Name = "lbConstructSPeriod";
            this.lbConstructSPeriod.Size = new System.Drawing.Size(67, 14);
            this.lbConstructSPeriod.TabIndex = 2;
            this.lbConstructSPeriod.Text = ResManager.LoadKDString("开始期间：", "002417000006038", SubSystemType.FIN);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(180, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(19, 14);
            this.label1.TabIndex = 1;
            this.label1.Text = ResManager.LoadKDString("年", "002417030022521", SubSystemType.FIN);
            // 
            // nudConstructYear
            // 
            this.nudConstructYear.Location = new System.Drawing.Point(120, 32);
            this.nudConstructYear.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudConstructYear.Name = "nudConstructYear";
            this.nudConstructYear.Size = new System.Drawing.Size(55, 22);
            this.nudConstructYear.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbtnReportYear);
            this.groupBox3.Controls.Add(this.rbtnReportQuarter);
            this.groupBox3.Controls.Add(this.rbtnReportPeriod);
            this.groupBox3.Location = new System.Drawing.Point(440, 103);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(238, 263);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = ResManager.LoadKDString("报告期间类别", "002417000006052", SubSystemType.FIN);
            // 
            // rbtnReportYear
            // 
            this.rbtnReportYear.AutoSize = true;
            this.rbtnReportYear.Location = new System.Drawing.Point(69, 127);
            this.rbtnReportYear.Name = "rbtnReportYear";
            this.rbtnReportYear.Size = new System.Drawing.Size(37, 18);
            this.rbtnReportYear.TabIndex = 5;
            this.rbtnReportYear.Text = ResManager.LoadKDString("年", "002417030022521", SubSystemType.FIN);
            this.rbtnReportYear.UseVisualStyleBackColor = true;
            this.rbtnReportYear.CheckedChanged += new System.EventHandler(this.rbtnReportYear_CheckedChanged);
            // 
            // rbtnReportQuarter
            // 
            this.rbtnReportQuarter.AutoSize = true;
            this.rbtnReportQuarter.Location = new System.Drawing.Point(69, 87);
            this.rbtnReportQuarter.Name = "rbtnReportQuarter";
            this.rbtnReportQuarter.Size = new System.Drawing.Size(37, 18);
            this.rbtnReportQuarter.TabIndex = 4;
            this.rbtnReportQuarter.Text = ResManager.LoadKDString("季", "002417000006040", SubSystemType.FIN);
            this.rbtnReportQuarter.UseVisualStyleBackColor = true;
            this.rbtnReportQuarter.CheckedChanged += new System.EventHandler(this.rbtnReportQuarter_CheckedChanged);
            // 
            // rbtnReportPeriod
            // 
            this.rbtnReportPeriod.AutoSize = true;
            this.rbtnReportPeriod.Checked = true;
            this.rbtnReportPeriod.Location = new System.Drawing.Point(69, 47);
            this.rbtnReportPeriod.Name = "rbtnReportPeriod";
            this.rbtnReportPeriod.Size = new System.Drawing.Size(37, 18);
            this.rbtnReportPeriod.TabIndex = 3;
            this.rbtnReportPeriod.TabStop = true;
            this.rbtnReportPeriod.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
            this.rbtnReportPeriod.UseVisualStyleBackColor = true;
            this.rbtnReportPeriod.CheckedChanged += new System.EventHandler(this.rbtnReportPeriod_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Controls.Add(this.label14);
            this.groupBox4.Controls.Add(this.label16);
            this.groupBox4.Controls.Add(this.label17);
            this.groupBox4.Controls.Add(this.label13);
            this.groupBox4.Controls.Add(this.label12);
            this.groupBox4.Controls.Add(this.label11);
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.tbAnalysisColumn);
            this.groupBox4.Controls.Add(this.tbFixColumn);
            this.groupBox4.Controls.Add(this.tbStartRow);
            this.groupBox4.Controls.Add(this.tbStartFormulaRow);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Location = new System.Drawing.Point(29, 385);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(649, 170);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = ResManager.LoadKDString("分析范围", "002417000006053", SubSystemType.FIN);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(613, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(15, 14);
            this.label2.TabIndex = 18;
            this.label2.Text = "*";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.ForeColor = System.Drawing.Color.Blue;
            this.label14.Location = new System.Drawing.Point(59, 93);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(259, 14);
            this.label14.TabIndex = 17;
            this.label14.Text = ResManager.LoadKDString("注：固定列为空，表示所有列都显示在分析表中", "002417000006054", SubSystemType.FIN);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(10, 120);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(259, 14);
            this.label16.TabIndex = 18;
            this.label16.Text = ResManager.LoadKDString("起始行：", "002417000008859", SubSystemType.FIN);
            // 
            // tbStartRow
            // 
            this.tbStartRow.Location = new System.Drawing.Point(100, 120);
            this.tbStartRow.Name = "tbStartRow";
            this.tbStartRow.Size = new System.Drawing.Size(190, 22);
            this.tbStartRow.Text = "3";
            this.tbStartRow.TabIndex = 19;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(310, 120);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(259, 14);
            this.label17.TabIndex = 20;
            this.label17.Text = ResManager.LoadKDString("公式行：", "002417000008860", SubSystemType.FIN);
            // 
            // tbStartFormulaRow
            // 
            this.tbStartFormulaRow.Location = new System.Drawing.Point(415, 120);
            this.tbStartFormulaRow.Name = "tbStartFormulaRow";
            this.tbStartFormulaRow.Size = new System.Drawing.Size(190, 22);
            this.tbStartFormulaRow.Text = "4";
            this.tbStartFormulaRow.TabIndex = 21;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.ForeColor = System.Drawing.Color.Red;
            this.label13.Location = new System.Drawing.Point(341, 60);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(30, 14);
            this.label13.TabIndex = 16;
            this.label13.Text = "A-D";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(316, 60);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(19, 14);
            this.label12.TabIndex = 15;
            this.label12.Text = ResManager.LoadKDString("或", "002417000006055", SubSystemType.FIN);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.ForeColor = System.Drawing.Color.Red;
            this.label11.Location = new System.Drawing.Point(281, 60);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(29, 14);
            this.label11.TabIndex = 14;
            this.label11.Text = "A,D";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(59, 60);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(215, 14);
            this.label10.TabIndex = 13;
            this.label10.Text = ResManager.LoadKDString("请键入以逗号（,）或破折号（-）相隔的分析范围，例如", "002417000006069", SubSystemType.FIN);
            // 
            // tbAnalysisColumn
            // 
            this.tbAnalysisColumn.Location = new System.Drawing.Point(415, 24);
            this.tbAnalysisColumn.Name = "tbAnalysisColumn";
            this.tbAnalysisColumn.Size = new System.Drawing.Size(190, 22);
            this.tbAnalysisColumn.TabIndex = 12;
            // 
            // tbFixColumn
            // 
            this.tbFixColumn.Location = new System.Drawing.Point(100, 24);
            this.tbFixColumn.Name = "tbFixColumn";
            this.tbFixColumn.Size = new System.Drawing.Size(190, 22);
            this.tbFixColumn.TabIndex = 11;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.label9.Location = new System.Drawing.Point(310, 27);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(80, 14);
            this.label9.TabIndex = 10;
            this.label9.Text = ResManager.LoadKDString("分析列：", "002417000006056", SubSystemType.FIN);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.label8.Location = new System.Drawing.Point(10, 27);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(80, 14);
            this.label8.TabIndex = 9;
            this.label8.Text = ResManager.LoadKDString("固定列：", "002417000006057", SubSystemType.FIN);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(264, 565);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = ResManager.LoadKDString("确定", "002417030020242", SubSystemType.FIN);
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(373, 565);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = ResManager.LoadKDString("取消", "002417030020241", SubSystemType.FIN);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // gbCompare
            // 
            this.gbCompare.Controls.Add(this.lbCompareBasePeriod);
            this.gbCompare.Controls.Add(this.lbCompareBaseP);
            this.gbCompare.Controls.Add(this.lbCompareBaseYear);
            this.gbCompare.Controls.Add(this.nudCompareBasePeriod);
            this.gbCompare.Controls.Add(this.nudCompareBaseYear);
            this.gbCompare.Controls.Add(this.lbCompareBaseY);
            this.gbCompare.Controls.Add(this.rbtnCompareF);
            this.gbCompare.Controls.Add(this.rbtnCompareL);
            this.gbCompare.Controls.Add(this.rbtnCompareY);
            this.gbCompare.Controls.Add(this.rbtnCompareA);
            this.gbCompare.Controls.Add(this.lbComparePeriod);
            this.gbCompare.Controls.Add(this.lbCompare);
            this.gbCompare.Controls.Add(this.label15);
            this.gbCompare.Controls.Add(this.nudComparePeriod);
            this.gbCompare.Controls.Add(this.nudCompareYear);
            this.gbCompare.Location = new System.Drawing.Point(29, 103);
            this.gbCompare.Name = "gbCompare";
            this.gbCompare.Size = new System.Drawing.Size(392, 263);
            this.gbCompare.TabIndex = 11;
            this.gbCompare.TabStop = false;
            this.gbCompare.Text = ResManager.LoadKDString("选项", "002417000006049", SubSystemType.FIN);
            this.gbCompare.Visible = false;
            // 
            // lbCompareBasePeriod
            // 
            this.lbCompareBasePeriod.AutoSize = true;
            this.lbCompareBasePeriod.Location = new System.Drawing.Point(324, 173);
            this.lbCompareBasePeriod.Name = "lbCompareBasePeriod";
            this.lbCompareBasePeriod.Size = new System.Drawing.Size(19, 14);
            this.lbCompareBasePeriod.TabIndex = 14;
            this.lbCompareBasePeriod.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
            // 
            // lbCompareBaseP
            // 
            this.lbCompareBaseP.AutoSize = true;
            this.lbCompareBaseP.Location = new System.Drawing.Point(244, 173);
            this.lbCompareBaseP.Name = "lbCompareBaseP";
            this.lbCompareBaseP.Size = new System.Drawing.Size(19, 14);
            this.lbCompareBaseP.TabIndex = 13;
            this.lbCompareBaseP.Text = ResManager.LoadKDString("第", "002417000006058", SubSystemType.FIN);
            // 
            // lbCompareBaseYear
            // 
            this.lbCompareBaseYear.AutoSize = true;
            this.lbCompareBaseYear.Location = new System.Drawing.Point(195, 173);
            this.lbCompareBaseYear.Name = "lbCompareBaseYear";
            this.lbCompareBaseYear.Size = new System.Drawing.Size(19, 14);
            this.lbCompareBaseYear.TabIndex = 12;
            this.lbCompareBaseYear.Text = ResManager.LoadKDString("年", "002417030022521", SubSystemType.FIN);
            // 
            // nudCompareBasePeriod
            // 
            this.nudCompareBasePeriod.Location = new System.Drawing.Point(264, 170);
            this.nudCompareBasePeriod.Name = "nudCompareBasePeriod";
            this.nudCompareBasePeriod.Size = new System.Drawing.Size(55, 22);
            this.nudCompareBasePeriod.TabIndex = 11;
            // 
            // nudCompareBaseYear
            // 
            this.nudCompareBaseYear.Location = new System.Drawing.Point(135, 170);
            this.nudCompareBaseYear.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudCompareBaseYear.Name = "nudCompareBaseYear";
            this.nudCompareBaseYear.Size = new System.Drawing.Size(55, 22);
            this.nudCompareBaseYear.TabIndex = 10;
            // 
            // lbCompareBaseY
            // 
            this.lbCompareBaseY.AutoSize = true;
            this.lbCompareBaseY.Location = new System.Drawing.Point(100, 170);
            this.lbCompareBaseY.Name = "lbCompareBaseY";
            this.lbCompareBaseY.Size = new System.Drawing.Size(31, 14);
            this.lbCompareBaseY.TabIndex = 9;
            this.lbCompareBaseY.Text = ResManager.LoadKDString("基期", "002417000006059", SubSystemType.FIN);
            // 
            // rbtnCompareF
            // 
            this.rbtnCompareF.AutoSize = true;
            this.rbtnCompareF.Location = new System.Drawing.Point(100, 137);
            this.rbtnCompareF.Name = "rbtnCompareF";
            this.rbtnCompareF.Size = new System.Drawing.Size(125, 18);
            this.rbtnCompareF.TabIndex = 8;
            this.rbtnCompareF.Text = ResManager.LoadKDString("与指定基期比较(F)", "002417000006060", SubSystemType.FIN);
            this.rbtnCompareF.UseVisualStyleBackColor = true;
            this.rbtnCompareF.CheckedChanged += new System.EventHandler(this.rbtnCompareF_CheckedChanged);
            // 
            // rbtnCompareL
            // 
            this.rbtnCompareL.AutoSize = true;
            this.rbtnCompareL.Location = new System.Drawing.Point(100, 112);
            this.rbtnCompareL.Name = "rbtnCompareL";
            this.rbtnCompareL.Size = new System.Drawing.Size(137, 18);
            this.rbtnCompareL.TabIndex = 7;
            this.rbtnCompareL.Text = ResManager.LoadKDString("与最低预算数比较(L)", "002417000006061", SubSystemType.FIN);
            this.rbtnCompareL.UseVisualStyleBackColor = true;
            // 
            // rbtnCompareY
            // 
            this.rbtnCompareY.AutoSize = true;
            this.rbtnCompareY.Location = new System.Drawing.Point(100, 87);
            this.rbtnCompareY.Name = "rbtnCompareY";
            this.rbtnCompareY.Size = new System.Drawing.Size(139, 18);
            this.rbtnCompareY.TabIndex = 6;
            this.rbtnCompareY.Text = ResManager.LoadKDString("与最高预算数比较(Y)", "002417000006062", SubSystemType.FIN);
            this.rbtnCompareY.UseVisualStyleBackColor = true;
            // 
            // rbtnCompareA
            // 
            this.rbtnCompareA.AutoSize = true;
            this.rbtnCompareA.Checked = true;
            this.rbtnCompareA.Location = new System.Drawing.Point(100, 62);
            this.rbtnCompareA.Name = "rbtnCompareA";
            this.rbtnCompareA.Size = new System.Drawing.Size(103, 18);
            this.rbtnCompareA.TabIndex = 5;
            this.rbtnCompareA.TabStop = true;
            this.rbtnCompareA.Text = ResManager.LoadKDString("与年初比较(A)", "002417000006063", SubSystemType.FIN);
            this.rbtnCompareA.UseVisualStyleBackColor = true;
            // 
            // lbComparePeriod
            // 
            this.lbComparePeriod.AutoSize = true;
            this.lbComparePeriod.Location = new System.Drawing.Point(260, 35);
            this.lbComparePeriod.Name = "lbComparePeriod";
            this.lbComparePeriod.Size = new System.Drawing.Size(19, 14);
            this.lbComparePeriod.TabIndex = 4;
            this.lbComparePeriod.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
            // 
            // lbCompare
            // 
            this.lbCompare.AutoSize = true;
            this.lbCompare.Location = new System.Drawing.Point(180, 35);
            this.lbCompare.Name = "lbCompare";
            this.lbCompare.Size = new System.Drawing.Size(19, 14);
            this.lbCompare.TabIndex = 3;
            this.lbCompare.Text = ResManager.LoadKDString("第", "002417000006058", SubSystemType.FIN);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(135, 35);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(19, 14);
            this.label15.TabIndex = 2;
            this.label15.Text = ResManager.LoadKDString("年", "002417030022521", SubSystemType.FIN);
            // 
            // nudComparePeriod
            // 
            this.nudComparePeriod.Location = new System.Drawing.Point(200, 32);
            this.nudComparePeriod.Name = "nudComparePeriod";
            this.nudComparePeriod.Size = new System.Drawing.Size(55, 22);
            this.nudComparePeriod.TabIndex = 1;
            // 
            // nudCompareYear
            // 
            this.nudCompareYear.Location = new System.Drawing.Point(75, 32);
            this.nudCompareYear.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudCompareYear.Name = "nudCompareYear";
            this.nudCompareYear.Size = new System.Drawing.Size(55, 22);
            this.nudCompareYear.TabIndex = 0;
            // 
            // gbTrend
            // 
            this.gbTrend.Controls.Add(this.rbtnTrendH);
            this.gbTrend.Controls.Add(this.rbtnTrendD);
            this.gbTrend.Controls.Add(this.rbtnTrendJ);
            this.gbTrend.Controls.Add(this.label28);
            this.gbTrend.Controls.Add(this.lbTrendEndPeriod);
            this.gbTrend.Controls.Add(this.lbTrendEPeriod);
            this.gbTrend.Controls.Add(this.label27);
            this.gbTrend.Controls.Add(this.nudTrendEndPeriod);
            this.gbTrend.Controls.Add(this.nudTrendEndYear);
            this.gbTrend.Controls.Add(this.lbTrendStartPeriod);
            this.gbTrend.Controls.Add(this.lbTrendSPeriod);
            this.gbTrend.Controls.Add(this.label24);
            this.gbTrend.Controls.Add(this.nudTrendStartPeriod);
            this.gbTrend.Controls.Add(this.nudTrendStartYear);
            this.gbTrend.Location = new System.Drawing.Point(29, 103);
            this.gbTrend.Name = "gbTrend";
            this.gbTrend.Size = new System.Drawing.Size(361, 226);
            this.gbTrend.TabIndex = 15;
            this.gbTrend.TabStop = false;
            this.gbTrend.Text = ResManager.LoadKDString("选项", "002417000006049", SubSystemType.FIN);
            this.gbTrend.Visible = false;
            // 
            // rbtnTrendH
            // 
            this.rbtnTrendH.AutoSize = true;
            this.rbtnTrendH.Location = new System.Drawing.Point(100, 190);
            this.rbtnTrendH.Name = "rbtnTrendH";
            this.rbtnTrendH.Size = new System.Drawing.Size(91, 18);
            this.rbtnTrendH.TabIndex = 18;
            this.rbtnTrendH.Text = ResManager.LoadKDString("环比分析(H)", "002417000006064", SubSystemType.FIN);
            this.rbtnTrendH.UseVisualStyleBackColor = true;
            // 
            // rbtnTrendD
            // 
            this.rbtnTrendD.AutoSize = true;
            this.rbtnTrendD.Location = new System.Drawing.Point(100, 165);
            this.rbtnTrendD.Name = "rbtnTrendD";
            this.rbtnTrendD.Size = new System.Drawing.Size(91, 18);
            this.rbtnTrendD.TabIndex = 17;
            this.rbtnTrendD.Text = ResManager.LoadKDString("定基分析(D)", "002417000006065", SubSystemType.FIN);
            this.rbtnTrendD.UseVisualStyleBackColor = true;
            // 
            // rbtnTrendJ
            // 
            this.rbtnTrendJ.AutoSize = true;
            this.rbtnTrendJ.Checked = true;
            this.rbtnTrendJ.Location = new System.Drawing.Point(100, 140);
            this.rbtnTrendJ.Name = "rbtnTrendJ";
            this.rbtnTrendJ.Size = new System.Drawing.Size(100, 18);
            this.rbtnTrendJ.TabIndex = 16;
            this.rbtnTrendJ.TabStop = true;
            this.rbtnTrendJ.Text = ResManager.LoadKDString("绝对数分析(J)", "002417000006066", SubSystemType.FIN);
            this.rbtnTrendJ.UseVisualStyleBackColor = true;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(75, 62);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(19, 14);
            this.label28.TabIndex = 15;
            this.label28.Text = ResManager.LoadKDString("至", "002417000006067", SubSystemType.FIN);
            // 
            // lbTrendEndPeriod
            // 
            this.lbTrendEndPeriod.AutoSize = true;
            this.lbTrendEndPeriod.Location = new System.Drawing.Point(260, 95);
            this.lbTrendEndPeriod.Name = "lbTrendEndPeriod";
            this.lbTrendEndPeriod.Size = new System.Drawing.Size(19, 14);
            this.lbTrendEndPeriod.TabIndex = 14;
            this.lbTrendEndPeriod.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
            // 
            // lbTrendEPeriod
            // 
            this.lbTrendEPeriod.AutoSize = true;
            this.lbTrendEPeriod.Location = new System.Drawing.Point(180, 95);
            this.lbTrendEPeriod.Name = "lbTrendEPeriod";
            this.lbTrendEPeriod.Size = new System.Drawing.Size(19, 14);
            this.lbTrendEPeriod.TabIndex = 13;
            this.lbTrendEPeriod.Text = ResManager.LoadKDString("第", "002417000006058", SubSystemType.FIN);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(135, 95);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(19, 14);
            this.label27.TabIndex = 12;
            this.label27.Text = ResManager.LoadKDString("年", "002417030022521", SubSystemType.FIN);
            // 
            // nudTrendEndPeriod
            // 
            this.nudTrendEndPeriod.Location = new System.Drawing.Point(200, 92);
            this.nudTrendEndPeriod.Name = "nudTrendEndPeriod";
            this.nudTrendEndPeriod.Size = new System.Drawing.Size(55, 22);
            this.nudTrendEndPeriod.TabIndex = 11;
            // 
            // nudTrendEndYear
            // 
            this.nudTrendEndYear.Location = new System.Drawing.Point(75, 92);
            this.nudTrendEndYear.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudTrendEndYear.Name = "nudTrendEndYear";
            this.nudTrendEndYear.Size = new System.Drawing.Size(55, 22);
            this.nudTrendEndYear.TabIndex = 10;
            // 
            // lbTrendStartPeriod
            // 
            this.lbTrendStartPeriod.AutoSize = true;
            this.lbTrendStartPeriod.Location = new System.Drawing.Point(260, 35);
            this.lbTrendStartPeriod.Name = "lbTrendStartPeriod";
            this.lbTrendStartPeriod.Size = new System.Drawing.Size(19, 14);
            this.lbTrendStartPeriod.TabIndex = 9;
            this.lbTrendStartPeriod.Text = ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
            // 
            // lbTrendSPeriod
            // 
            this.lbTrendSPeriod.AutoSize = true;
            this.lbTrendSPeriod.Location = new System.Drawing.Point(180, 35);
            this.lbTrendSPeriod.Name = "lbTrendSPeriod";
            this.lbTrendSPeriod.Size = new System.Drawing.Size(19, 14);
            this.lbTrendSPeriod.TabIndex = 8;
            this.lbTrendSPeriod.Text = ResManager.LoadKDString("第", "002417000006058", SubSystemType.FIN);
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(135, 35);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(19, 14);
            this.label24.TabIndex = 7;
            this.label24.Text = ResManager.LoadKDString("年", "002417030022521", SubSystemType.FIN);
            // 
            // nudTrendStartPeriod
            // 
            this.nudTrendStartPeriod.Location = new System.Drawing.Point(200, 32);
            this.nudTrendStartPeriod.Name = "nudTrendStartPeriod";
            this.nudTrendStartPeriod.Size = new System.Drawing.Size(55, 22);
            this.nudTrendStartPeriod.TabIndex = 6;
            // 
            // nudTrendStartYear
            // 
            this.nudTrendStartYear.Location = new System.Drawing.Point(75, 32);
            this.nudTrendStartYear.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudTrendStartYear.Name = "nudTrendStartYear";
            this.nudTrendStartYear.Size = new System.Drawing.Size(55, 22);
            this.nudTrendStartYear.TabIndex = 5;
            // 
            // frmAnalysis
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(713, 587);
            this.Controls.Add(this.gbCompare);
            this.Controls.Add(this.gbTrend);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.gbConstruct);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.nameBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmAnalysis";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = ResManager.LoadKDString("报表分析", "002417000006068", SubSystemType.FIN);
            this.Load += new System.EventHandler(this.frmAnalysis_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbConstruct.ResumeLayout(false);
            this.gbConstruct.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudConstructEPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudConstructSPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudConstructYear)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.gbCompare.ResumeLayout(false);
            this.gbCompare.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudCompareBasePeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCompareBaseYear)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudComparePeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCompareYear)).EndInit();
            this.gbTrend.ResumeLayout(false);
            this.gbTrend.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTrendEndPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTrendEndYear)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTrendStartPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTrendStartYear)).EndInit();
            this.ResumeLayout(false);

        }
       
        #endregion

        private System.ComponentModel.IContainer components;
        private FarPoint.Win.Spread.NameBox nameBox1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbtnTrend;
        private System.Windows.Forms.RadioButton rbtnCompare;
        private System.Windows.Forms.RadioButton rbtnConstruct;
        private System.Windows.Forms.GroupBox gbConstruct;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label lbConstructPeriodS;
        private System.Windows.Forms.Label lbConstructPeriodF;
        private System.Windows.Forms.NumericUpDown nudConstructEPeriod;
        private System.Windows.Forms.NumericUpDown nudConstructSPeriod;
        private System.Windows.Forms.Label lbConstructEPeriod;
        private System.Windows.Forms.Label lbConstructSPeriod;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nudConstructYear;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbConstructAnalysis;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.RadioButton rbtnReportYear;
        private System.Windows.Forms.RadioButton rbtnReportQuarter;
        private System.Windows.Forms.RadioButton rbtnReportPeriod;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox tbAnalysisColumn;
        private System.Windows.Forms.TextBox tbFixColumn;
        private System.Windows.Forms.TextBox tbStartRow;
        private System.Windows.Forms.TextBox tbStartFormulaRow;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox gbCompare;
        private System.Windows.Forms.Label lbComparePeriod;
        private System.Windows.Forms.Label lbCompare;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.NumericUpDown nudComparePeriod;
        private System.Windows.Forms.NumericUpDown nudCompareYear;
        private System.Windows.Forms.RadioButton rbtnCompareF;
        private System.Windows.Forms.RadioButton rbtnCompareL;
        private System.Windows.Forms.RadioButton rbtnCompareY;
        private System.Windows.Forms.RadioButton rbtnCompareA;
        private System.Windows.Forms.Label lbCompareBaseP;
        private System.Windows.Forms.Label lbCompareBaseYear;
        private System.Windows.Forms.NumericUpDown nudCompareBaseYear;
        private System.Windows.Forms.Label lbCompareBaseY;
        private System.Windows.Forms.NumericUpDown nudCompareBasePeriod;
        private System.Windows.Forms.Label lbCompareBasePeriod;
        private System.Windows.Forms.GroupBox gbTrend;
        private System.Windows.Forms.Label lbTrendStartPeriod;
        private System.Windows.Forms.Label lbTrendSPeriod;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.NumericUpDown nudTrendStartPeriod;
        private System.Windows.Forms.NumericUpDown nudTrendStartYear;
        private System.Windows.Forms.Label lbTrendEndPeriod;
        private System.Windows.Forms.Label lbTrendEPeriod;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.NumericUpDown nudTrendEndPeriod;
        private System.Windows.Forms.NumericUpDown nudTrendEndYear;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.RadioButton rbtnTrendH;
        private System.Windows.Forms.RadioButton rbtnTrendD;
        private System.Windows.Forms.RadioButton rbtnTrendJ;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;

        /// <summary>
        /// Zero-based sheet row holding the headers of the analysed columns; the new columns take
        /// their captions and header style from this row.
        /// </summary>
        private int startRowPosition = 3;//起始行
        /// <summary>
        /// Zero-based first row whose formulas and tags are rewritten; rows from here up to the
        /// last used row are processed, and row index 4 appears as row 5 inside formula text.
        /// </summary>
        private int startCalPosition = 4;//开始计算取数的行索引.
        /// <summary>
        /// Decimal places of the number format DealCurSheet puts on the used cells before the
        /// rewrite.
        /// </summary>
        private int defaultDecimalPlaces = 2;//默认小数点后面保留的位数
        /// <summary>
        /// Prefix marking a SUM formula; such formulas are moved to the new column by replacing
        /// column letters instead of going through UpdateFormula. The comparison is case-sensitive.
        /// </summary>
        private string strSum = "SUM(";

        /// <summary>
        /// Structure analysis: after each analysis column it inserts an amount column for the
        /// chosen year and period range and a percentage column dividing that amount by the base
        /// cell, then, when fixed columns were given, deletes the columns that are neither fixed,
        /// analysed nor the base cell's column.
        /// </summary>
        private bool DealConstruct(GARTEDORWorkSheet curSheet, List<string> validColumns, List<string> fixColumns, List<string> analysisColumns, List<string> needDelCols, int noEmptyRowCount, DynamicObjectCollection dyFormulaList, bool isNeedDel)
        {
            string sYear = "0";
            string sSPeriod = "0";
            string sEPeriod = "0";
            // Resolves the year and a start and end period: the period type uses both spinners,
            // the quarter type expands one quarter and the year type spans the whole year.
            if (rbtnReportPeriod.Checked)
            {
                sYear = nudConstructYear.Value.ToString();
                sSPeriod = nudConstructSPeriod.Value.ToString();
                sEPeriod = nudConstructEPeriod.Value.ToString();
            }
            else if (rbtnReportQuarter.Checked)
            {
                sYear = nudConstructYear.Value.ToString();
                // The start spinner holds a quarter here; quarter 3 becomes periods 7 to 9.
                Tuple<string, string> iPeriod = GetPeriodByQuarter(Convert.ToInt16(nudConstructSPeriod.Value));
                sSPeriod = iPeriod.Item1;
                sEPeriod = iPeriod.Item2;
            }
            else if (rbtnReportYear.Checked)
            {
                sYear = nudConstructYear.Value.ToString();
                // GetPeriodByYear gives periods 1 to 12.
                Tuple<string, string> iPeriod = GetPeriodByYear(sYear);
                sSPeriod = iPeriod.Item1;
                sEPeriod = iPeriod.Item2;
            }

            //"分析总体"
            string sBaseCol = tbConstructAnalysis.Text.Trim().ToUpper();
            string baseColumn = string.Empty;
            string baseRow = string.Empty;
            // Splits the base cell into letters and digits, e.g. B9 gives column B and row 9; the
            // column is later kept by DeleteColumn, and the upper-cased text is used as entered in
            // the percentage formulas.
            if (!IsCell(sBaseCol, out baseRow, out baseColumn))
            {
                KDMessageBox.Show(ResManager.LoadKDString("分析总体单元格不存在，请重新输入.", "002417000006042", SubSystemType.FIN));
                return false;
            }
            else
            {
                // The base cell's row text and column letters are converted to numbers for the
                // value lookup below.
                int analysisTotalRow = Convert.ToInt32(baseRow);
                int analysisTotalCol = Tools.ConvertTo26(baseColumn);
              
                //判断分析总体类型
                object objValue = curSheet.GetValue(analysisTotalRow, analysisTotalCol);
                if (objValue != null && StringUtils.IsNumeric(objValue.ToString()))
                {
                    decimal.Parse(objValue.ToString());
                }
                
                //"分析列"
                int columnPosotion = 0;
                // Analysis columns are handled in list order, and an earlier entry lying to the
                // right of the current one does not move it.
                foreach (string sCol in analysisColumns)
                {
                    columnPosotion = Tools.ConvertTo26(sCol);
                    // Counts the analysis columns listed before this one that lie to its left.
                    int i = analysisColumns.Take(analysisColumns.IndexOf(sCol)).Count(c => Tools.ConvertTo26(c) < Tools.ConvertTo26(sCol));
                    // The zero-based index of the inserted columns. Each analysis column listed
                    // before this one and lying to its left has already added 2 columns, so the target moves right by i
                    // * 2. The needDelCols list passed in from DealCurSheet is always empty, so
                    // GetCurIndexOfDel returns 0 here.
                    columnPosotion = columnPosotion + i * 2 - 1 - GetCurIndexOfDel(needDelCols, sCol);
                    // Two columns go right after the source column. With analysis columns B then
                    // D, D is processed at ConvertTo26(D) + 2 - 1 because B's two inserted columns
                    // lie to its left.
                    curSheet.Columns.Insert(columnPosotion + 1, 2);

                    // Captions are the source header text plus the structure suffixes, and both
                    // new columns take the source header's style and a width 70 larger than the
                    // source column.
                    string columnText = curSheet.GetText(startRowPosition, columnPosotion);
                    FarPoint.Win.Spread.StyleInfo styleInfoS = curSheet.GetStyleInfo(startRowPosition, columnPosotion);
                    curSheet.SetText(startRowPosition, columnPosotion + 1, columnText + ResManager.LoadKDString("（结构分析)", "002417000006070", SubSystemType.FIN));
                    float colWidth = curSheet.GetCell(startRowPosition, columnPosotion).ColumnWidth + 70;
                    curSheet.GetCell(startRowPosition, columnPosotion + 1).ColumnWidth = colWidth;
                    curSheet.SetText(startRowPosition, columnPosotion + 2, columnText + ResManager.LoadKDString("（结构分析%)", "002417000006071", SubSystemType.FIN));
                    curSheet.GetCell(startRowPosition, columnPosotion + 2).ColumnWidth = colWidth;
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 1, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 2, styleInfoS);

                    // Each row from startCalPosition on copies the source cell's style to both new
                    // columns before its formula or tag is carried over.
                    for (int i1 = startCalPosition; i1 < noEmptyRowCount; i1++)
                    {
                        FarPoint.Win.Spread.StyleInfo styleInfo = curSheet.GetStyleInfo(i1, columnPosotion);
                        curSheet.SetStyleInfo(i1, columnPosotion + 1, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 2, styleInfo);

                        // Formulas take priority over tags; a row with neither gets no formulas in
                        // the new columns.
                        string sourFormula = curSheet.GARTEDORSheet.GetFormula(i1, columnPosotion);
                        if (!string.IsNullOrWhiteSpace(sourFormula))
                        {
                            string sFrom = Tools.ConvertFrom26(columnPosotion);
                            string sTo = Tools.ConvertFrom26(columnPosotion + 1);
                            string newFormula = string.Empty;

                            // A formula made only of cell references, such as B5+B6, is moved to
                            // the new column by replacing the source letter, giving C5+C6.
                            if (IsCellDeal(sourFormula, sFrom, sTo, out newFormula))
                            {
                                curSheet.SetFormula(i1, columnPosotion + 1, newFormula);
                            }
                            else if (sourFormula.StartsWith(strSum))
                            {
                                // SUM formulas are moved the same way, by letter replacement,
                                // without changing any year or period.
                                curSheet.SetFormula(i1, columnPosotion + 1, sourFormula.Replace(sFrom, sTo));
                            }
                            else
                            {
                                // Any other formula is treated as a report function call and gets
                                // the analysis year and periods in its mapped arguments.
                                sourFormula = UpdateFormula(sourFormula, dyFormulaList, sYear, sSPeriod, sEPeriod);
                                curSheet.SetFormula(i1, columnPosotion + 1, sourFormula);
                            }
                            string sToDyn = sTo + (i1 + 1).ToString();
                            // The percentage cell divides the amount cell by the base cell text;
                            // row index 4 with amount column C and base B9 gives C5/B9*100.
                            curSheet.SetFormula(i1, columnPosotion + 2, sToDyn + "/" + sBaseCol + "*100");
                        }
                        else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(curSheet.GARTEDORSheet.Cells[i1, columnPosotion].Tag))
                        {
                            object objTagValue = curSheet.GARTEDORSheet.Cells[i1, columnPosotion].Value;
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objTagValue))
                            {
                                // A tagged cell with a value gets a tag carrying the analysis year
                                // and start period in its second and third fields, plus the same
                                // percentage formula.
                                curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Tag = DealItem(curSheet.GARTEDORSheet.Cells[i1, columnPosotion].Tag.ToString(), sYear, sSPeriod);
                                curSheet.SetFormula(i1, columnPosotion + 2, Tools.ConvertFrom26(columnPosotion + 1) + (i1 + 1).ToString() + "/" + sBaseCol + "*100");
                            }
                        }
                    }
                }
            }

            if (isNeedDel)
            {
                // DeleteColumn keeps the base cell's column besides fixed and analysis columns,
                // and uses 2 as the number of columns added per analysis column.
                DeleteColumn(curSheet, validColumns, baseColumn, fixColumns, analysisColumns, 2);
            }

            return true;
        }

        /// <summary>
        /// Comparison analysis: around each analysis column it adds a baseline column before it and
        /// four after it (current amount, ratio percent, difference, difference percent); the
        /// checked option decides what the baseline holds.
        /// </summary>
        private bool DealCompare(GARTEDORWorkSheet curSheet, List<string> validColumns, List<string> fixColumns, List<string> analysisColumns, List<string> needDelCols, int noEmptyRowCount, DynamicObjectCollection dyFormulaList, bool isNeedDel)
        {
            var sYear = "0";
            var sPeriod = "0";
            var sPeriodR = "0";
            var sReportPeriod = string.Empty;

            // sPeriod and sPeriodR are the start and end periods of the current side, and
            // sReportPeriod is the caption shown in the current-amount header.
            if (rbtnReportPeriod.Checked)
            {
                sYear = nudCompareYear.Value.ToString();
                sPeriod = nudComparePeriod.Value.ToString();
                sPeriodR = sPeriod;
                sReportPeriod = sYear + ResManager.LoadKDString("年", "002417030022521", SubSystemType.FIN) + sPeriod + ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN);
            }
            else if (rbtnReportQuarter.Checked)
            {
                sYear = nudCompareYear.Value.ToString();
                var tmp = nudComparePeriod.Value.ToString();
                // For the quarter type the caption keeps the quarter number while the formulas get
                // its period range, e.g. quarter 2 gives periods 4 to 6.
                Tuple<string, string> iPeriod = GetPeriodByQuarter(Convert.ToInt16(tmp));
                sPeriod = iPeriod.Item1;
                sPeriodR = iPeriod.Item2;
                sReportPeriod = sYear + ResManager.LoadKDString("年", "002417030022521", SubSystemType.FIN) + tmp + ResManager.LoadKDString("季", "002417000006040", SubSystemType.FIN);
            }
            else if (rbtnReportYear.Checked)
            {
                sYear = nudCompareYear.Value.ToString();
                Tuple<string, string> iPeriod = GetPeriodByYear(sYear);
                sPeriod = iPeriod.Item1;
                sPeriodR = iPeriod.Item2;
                sReportPeriod = sYear + ResManager.LoadKDString("年", "002417030022521", SubSystemType.FIN);
            }

            var srv = new GARTEDORRptServiceProxy();
            // Parameter map used by the three-argument UpdateFormula to find the type argument
            // (parameter id 21) of each function.
            var qslxDynamic = srv.GetQSLXParaList();

            // Year-start option: the baseline formula gets year "0" and periods 1 to 1, and the
            // current column gets the chosen year and periods.
            if (rbtnCompareA.Checked)
            {
                //"与年初比较"
                int columnPosotion = 0;
                foreach (string sCol in analysisColumns)
                {
                    columnPosotion = Tools.ConvertTo26(sCol);
                    int i = analysisColumns.Take(analysisColumns.IndexOf(sCol)).Count(c => Tools.ConvertTo26(c) < Tools.ConvertTo26(sCol));
                    // Each analysis column listed before this one and lying to its left has already added 5 columns: 1
                    // inserted in front of it and 4 after it. That is why the shift is i * 5.
                    columnPosotion = columnPosotion + i * 5 - 1 - GetCurIndexOfDel(needDelCols, sCol);
                    // The empty column inserted here becomes the baseline and pushes the source to
                    // columnPosotion + 1; the four columns after the source are inserted next.
                    curSheet.Columns.Insert(columnPosotion, 1);

                    // The style of the source header, now one column to the right, is copied to
                    // the five new header cells.
                    var styleInfoS = curSheet.GetStyleInfo(startRowPosition, columnPosotion + 1);
                    curSheet.SetText(startRowPosition, columnPosotion, ResManager.LoadKDString("年初数", "002417000006072", SubSystemType.FIN));
                    curSheet.Columns.Insert(columnPosotion + 2, 4);
                    curSheet.SetText(startRowPosition, columnPosotion + 2, ResManager.LoadKDString("本期金额（", "002417000006073", SubSystemType.FIN) + sReportPeriod + "）");
                    curSheet.SetText(startRowPosition, columnPosotion + 3, ResManager.LoadKDString("趋势（%）", "002417000006074", SubSystemType.FIN));
                    curSheet.SetText(startRowPosition, columnPosotion + 4, ResManager.LoadKDString("增减额", "002417000006075", SubSystemType.FIN));
                    curSheet.SetText(startRowPosition, columnPosotion + 5, ResManager.LoadKDString("增减（%）", "002417000006076", SubSystemType.FIN));
                    // All new columns take the source width, the current-amount column 30 more for
                    // its longer caption.
                    float colWidth = curSheet.GetCell(startRowPosition, columnPosotion + 1).ColumnWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 2).ColumnWidth = colWidth + 30;
                    curSheet.GetCell(startRowPosition, columnPosotion + 3).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 4).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 5).ColumnWidth = colWidth;
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 2, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 3, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 4, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 5, styleInfoS);

                    // Per row, the source style goes to all five new cells; formulas are built
                    // only where the source has a formula or a tagged value.
                    for (int i1 = startCalPosition; i1 < noEmptyRowCount; i1++)
                    {
                        FarPoint.Win.Spread.StyleInfo styleInfo = curSheet.GetStyleInfo(i1, columnPosotion + 1);
                        curSheet.SetStyleInfo(i1, columnPosotion, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 2, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 3, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 4, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 5, styleInfo);

                        // The source formula is read from its shifted position.
                        string sourFormula = curSheet.GARTEDORSheet.GetFormula(i1, columnPosotion + 1);
                        if (!string.IsNullOrWhiteSpace(sourFormula))
                        {
                            string sFrom = Tools.ConvertFrom26(columnPosotion + 1);
                            string sTo = Tools.ConvertFrom26(columnPosotion);
                            string sToR = Tools.ConvertFrom26(columnPosotion + 2);
                            string newFormula = string.Empty;

                            // Baseline column: cell-reference and SUM formulas are moved by
                            // letter, other formulas are re-parameterised for the baseline.
                            if (IsCellDeal(sourFormula, sFrom, sTo, out newFormula))
                            {
                                curSheet.SetFormula(i1, columnPosotion, newFormula);
                            }
                            else if (sourFormula.StartsWith(strSum))
                            {
                                curSheet.SetFormula(i1, columnPosotion, sourFormula.Replace(sFrom, sTo));
                            }
                            else
                            {
                                // sourFormula now holds the baseline text, so the current-period
                                // pass below starts from it and overwrites the same year and
                                // period arguments.
                                sourFormula = UpdateFormula(sourFormula, dyFormulaList, "0", "1", "1");
                                curSheet.SetFormula(i1, columnPosotion, sourFormula);
                            }


                            // Current column: the same three cases, now with the chosen year and
                            // periods.
                            if (IsCellDeal(sourFormula, sFrom, sToR, out newFormula))
                            {
                                curSheet.SetFormula(i1, columnPosotion + 2, newFormula);
                            }
                            else if (sourFormula.StartsWith(strSum))
                            {
                                curSheet.SetFormula(i1, columnPosotion + 2, sourFormula.Replace(sFrom, sToR));
                            }
                            else
                            {
                                sourFormula = UpdateFormula(sourFormula, dyFormulaList, sYear, sPeriod, sPeriodR);
                                curSheet.SetFormula(i1, columnPosotion + 2, sourFormula);
                            }
                            string sToRDyn = sToR + (i1 + 1).ToString();
                            string sToDyn = sTo + (i1 + 1).ToString();

                            // With the baseline in C and the current amount in E at row index 4, F
                            // gets E5/C5*100, G gets E5-C5 and H gets G5/C5*100.
                            curSheet.SetFormula(i1, columnPosotion + 3, sToRDyn + "/" + sToDyn + "*100");
                            string sAim = sToRDyn + "-" + sToDyn;
                            curSheet.SetFormula(i1, columnPosotion + 4, sAim);
                            curSheet.SetFormula(i1, columnPosotion + 5, Tools.ConvertFrom26(columnPosotion + 4) + (i1 + 1).ToString() + "/" + sToDyn + "*100");
                        }
                        else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Tag))
                        {
                            // For a tagged source cell with a value, the three derived formulas
                            // are the same as in the formula case.
                            object objTagValue = curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Value;
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objTagValue))
                            {
                                // The tag is rewritten for the baseline column with the
                                // start-of-year period and for the current-period column.
                                curSheet.GARTEDORSheet.Cells[i1, columnPosotion].Tag = DealItem(curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Tag.ToString(), "0", "1");
                                curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 2].Tag = DealItem(curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Tag.ToString(), sYear, sPeriod);
                                string sToRDyn = Tools.ConvertFrom26(columnPosotion + 2) + (i1 + 1).ToString();
                                string sToDyn = Tools.ConvertFrom26(columnPosotion) + (i1 + 1).ToString();

                                curSheet.SetFormula(i1, columnPosotion + 3, sToRDyn + "/" + sToDyn + "*100");
                                string sAim = sToRDyn + "-" + sToDyn;
                                curSheet.SetFormula(i1, columnPosotion + 4, sAim);
                                curSheet.SetFormula(i1, columnPosotion + 5, Tools.ConvertFrom26(columnPosotion + 4) + (i1 + 1).ToString() + "/" + sToDyn + "*100");
                            }
                        }
                    }
                }

                #region 与年初比较步骤
                //1. 初始化这个界面的参数，比如说本期是哪年哪期。
                //2. 配置表格，分析列。内置增加6列，前面插入一列的步骤。
                //3. 设置表头信息。
                //4. 设置公式，调用取数函数。
                #endregion
            }
            else if (rbtnCompareY.Checked)
            {
                //"与最高预算数比较"
                int columnPosotion = 0;
                // Highest-budget option: same layout and current-side handling as year-start, but
                // the baseline keeps the source year and period and only gets a type argument
                // through the three-argument UpdateFormula.
                foreach (string sCol in analysisColumns)
                {
                    columnPosotion = Tools.ConvertTo26(sCol);
                    int i = analysisColumns.Take(analysisColumns.IndexOf(sCol)).Count(c => Tools.ConvertTo26(c) < Tools.ConvertTo26(sCol));
                    columnPosotion = columnPosotion + i * 5 - 1 - GetCurIndexOfDel(needDelCols, sCol);
                    curSheet.Columns.Insert(columnPosotion, 1);

                    var styleInfoS = curSheet.GetStyleInfo(startRowPosition, columnPosotion + 1);
                    curSheet.SetText(startRowPosition, columnPosotion, ResManager.LoadKDString("最高预算数", "002417000006077", SubSystemType.FIN));
                    curSheet.Columns.Insert(columnPosotion + 2, 4);
                    curSheet.SetText(startRowPosition, columnPosotion + 2, ResManager.LoadKDString("本期金额（", "002417000006073", SubSystemType.FIN) + sReportPeriod + "）");
                    curSheet.SetText(startRowPosition, columnPosotion + 3, ResManager.LoadKDString("趋势（%）", "002417000006074", SubSystemType.FIN));
                    curSheet.SetText(startRowPosition, columnPosotion + 4, ResManager.LoadKDString("增减额", "002417000006075", SubSystemType.FIN));
                    curSheet.SetText(startRowPosition, columnPosotion + 5, ResManager.LoadKDString("增减（%）", "002417000006076", SubSystemType.FIN));
                    float colWidth = curSheet.GetCell(startRowPosition, columnPosotion + 1).ColumnWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 2).ColumnWidth = colWidth + 30;
                    curSheet.GetCell(startRowPosition, columnPosotion + 3).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 4).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 5).ColumnWidth = colWidth;
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 2, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 3, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 4, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 5, styleInfoS);

                    for (int i1 = startCalPosition; i1 < noEmptyRowCount; i1++)
                    {
                        FarPoint.Win.Spread.StyleInfo styleInfo = curSheet.GetStyleInfo(i1, columnPosotion + 1);
                        curSheet.SetStyleInfo(i1, columnPosotion, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 2, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 3, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 4, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 5, styleInfo);

                        string sourFormula = curSheet.GARTEDORSheet.GetFormula(i1, columnPosotion + 1);
                        if (!string.IsNullOrWhiteSpace(sourFormula))
                        {
                            string sFrom = Tools.ConvertFrom26(columnPosotion + 1);
                            string sTo = Tools.ConvertFrom26(columnPosotion);
                            string sToR = Tools.ConvertFrom26(columnPosotion + 2);
                            string newFormula = string.Empty;

                            if (IsCellDeal(sourFormula, sFrom, sTo, out newFormula))
                            {
                                curSheet.SetFormula(i1, columnPosotion, newFormula);
                            }
                            else if (sourFormula.StartsWith(strSum))
                            {
                                curSheet.SetFormula(i1, columnPosotion, sourFormula.Replace(sFrom, sTo));
                            }
                            else
                            {
                                curSheet.SetFormula(i1, columnPosotion, UpdateFormula(sourFormula, qslxDynamic, "BG"));
                            }


                            // sourFormula still holds the original text, so the current-period
                            // formula keeps its own type argument. Only the year and period
                            // are replaced.
                            if (IsCellDeal(sourFormula, sFrom, sToR, out newFormula))
                            {
                                curSheet.SetFormula(i1, columnPosotion + 2, newFormula);
                            }
                            else if (sourFormula.StartsWith(strSum))
                            {
                                curSheet.SetFormula(i1, columnPosotion + 2, sourFormula.Replace(sFrom, sToR));
                            }
                            else
                            {
                                sourFormula = UpdateFormula(sourFormula, dyFormulaList, sYear, sPeriod, sPeriodR);
                                curSheet.SetFormula(i1, columnPosotion + 2, sourFormula);
                            }
                            string sToRDyn = sToR + (i1 + 1).ToString();
                            string sToDyn = sTo + (i1 + 1).ToString();

                            curSheet.SetFormula(i1, columnPosotion + 3, sToRDyn + "/" + sToDyn + "*100");
                            string sAim = sToRDyn + "-" + sToDyn;
                            curSheet.SetFormula(i1, columnPosotion + 4, sAim);
                            curSheet.SetFormula(i1, columnPosotion + 5, Tools.ConvertFrom26(columnPosotion + 4) + (i1 + 1).ToString() + "/" + sToDyn + "*100");
                        }
                        else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Tag))
                        {
                            object objTagValue = curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Value;
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objTagValue))
                            {
                                // Only the current column's tag is set here; the baseline column
                                // receives no tag, and the ratio formulas read whatever it holds.
                                curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 2].Tag = DealItem(curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Tag.ToString(), sYear, sPeriod);
                                string sToRDyn = Tools.ConvertFrom26(columnPosotion + 2) + (i1 + 1).ToString();
                                string sToDyn = Tools.ConvertFrom26(columnPosotion) + (i1 + 1).ToString();

                                curSheet.SetFormula(i1, columnPosotion + 3, sToRDyn + "/" + sToDyn + "*100");
                                string sAim = sToRDyn + "-" + sToDyn;
                                curSheet.SetFormula(i1, columnPosotion + 4, sAim);
                                curSheet.SetFormula(i1, columnPosotion + 5, Tools.ConvertFrom26(columnPosotion + 4) + (i1 + 1).ToString() + "/" + sToDyn + "*100");
                            }
                        }
                    }
                }
            }
            else if (rbtnCompareL.Checked)
            {
                //"与最低预算数比较"
                int columnPosotion = 0;
                // Lowest-budget option: identical to the highest-budget branch except for the type
                // value "BD" given to the baseline formula.
                foreach (string sCol in analysisColumns)
                {
                    columnPosotion = Tools.ConvertTo26(sCol);
                    int i = analysisColumns.Take(analysisColumns.IndexOf(sCol)).Count(c => Tools.ConvertTo26(c) < Tools.ConvertTo26(sCol));
                    columnPosotion = columnPosotion + i * 5 - 1 - GetCurIndexOfDel(needDelCols, sCol);
                    curSheet.Columns.Insert(columnPosotion, 1);

                    var styleInfoS = curSheet.GetStyleInfo(startRowPosition, columnPosotion + 1);
                    curSheet.SetText(startRowPosition, columnPosotion, ResManager.LoadKDString("最低预算数", "002417000006078", SubSystemType.FIN));
                    curSheet.Columns.Insert(columnPosotion + 2, 4);
                    curSheet.SetText(startRowPosition, columnPosotion + 2, ResManager.LoadKDString("本期金额（", "002417000006073", SubSystemType.FIN) + sReportPeriod + "）");
                    curSheet.SetText(startRowPosition, columnPosotion + 3, ResManager.LoadKDString("趋势（%）", "002417000006074", SubSystemType.FIN));
                    curSheet.SetText(startRowPosition, columnPosotion + 4, ResManager.LoadKDString("增减额", "002417000006075", SubSystemType.FIN));
                    curSheet.SetText(startRowPosition, columnPosotion + 5, ResManager.LoadKDString("增减（%）", "002417000006076", SubSystemType.FIN));
                    float colWidth = curSheet.GetCell(startRowPosition, columnPosotion + 1).ColumnWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 2).ColumnWidth = colWidth + 30;
                    curSheet.GetCell(startRowPosition, columnPosotion + 3).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 4).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 5).ColumnWidth = colWidth;
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 2, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 3, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 4, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 5, styleInfoS);

                    for (int i1 = startCalPosition; i1 < noEmptyRowCount; i1++)
                    {
                        FarPoint.Win.Spread.StyleInfo styleInfo = curSheet.GetStyleInfo(i1, columnPosotion + 1);
                        curSheet.SetStyleInfo(i1, columnPosotion, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 2, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 3, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 4, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 5, styleInfo);

                        string sourFormula = curSheet.GARTEDORSheet.GetFormula(i1, columnPosotion + 1);
                        if (!string.IsNullOrWhiteSpace(sourFormula))
                        {
                            string sFrom = Tools.ConvertFrom26(columnPosotion + 1);
                            string sTo = Tools.ConvertFrom26(columnPosotion);
                            string sToR = Tools.ConvertFrom26(columnPosotion + 2);
                            string newFormula = string.Empty;

                            if (IsCellDeal(sourFormula, sFrom, sTo, out newFormula))
                            {
                                curSheet.SetFormula(i1, columnPosotion, newFormula);
                            }
                            else if (sourFormula.StartsWith(strSum))
                            {
                                curSheet.SetFormula(i1, columnPosotion, sourFormula.Replace(sFrom, sTo));
                            }
                            else
                            {
                                // For the lowest-budget baseline, the type argument is set to
                                // "BD". As in the highest-budget case, the current-period formula
                                // below is built from the original text.
                                curSheet.SetFormula(i1, columnPosotion, UpdateFormula(sourFormula, qslxDynamic, "BD"));
                            }


                            if (IsCellDeal(sourFormula, sFrom, sToR, out newFormula))
                            {
                                curSheet.SetFormula(i1, columnPosotion + 2, newFormula);
                            }
                            else if (sourFormula.StartsWith(strSum))
                            {
                                curSheet.SetFormula(i1, columnPosotion + 2, sourFormula.Replace(sFrom, sToR));
                            }
                            else
                            {
                                sourFormula = UpdateFormula(sourFormula, dyFormulaList, sYear, sPeriod, sPeriodR);
                                curSheet.SetFormula(i1, columnPosotion + 2, sourFormula);
                            }

                            string sToRDyn = sToR + (i1 + 1).ToString();
                            string sToDyn = sTo + (i1 + 1).ToString();

                            curSheet.SetFormula(i1, columnPosotion + 3, sToRDyn + "/" + sToDyn + "*100");
                            string sAim = sToRDyn + "-" + sToDyn;
                            curSheet.SetFormula(i1, columnPosotion + 4, sAim);
                            curSheet.SetFormula(i1, columnPosotion + 5, Tools.ConvertFrom26(columnPosotion + 4) + (i1 + 1).ToString() + "/" + sToDyn + "*100");
                        }
                        else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Tag))
                        {
                            object objTagValue = curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Value;
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objTagValue))
                            {
                                curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 2].Tag = DealItem(curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Tag.ToString(), sYear, sPeriod);
                                string sToRDyn = Tools.ConvertFrom26(columnPosotion + 2) + (i1 + 1).ToString();
                                string sToDyn = Tools.ConvertFrom26(columnPosotion) + (i1 + 1).ToString();

                                curSheet.SetFormula(i1, columnPosotion + 3, sToRDyn + "/" + sToDyn + "*100");
                                string sAim = sToRDyn + "-" + sToDyn;
                                curSheet.SetFormula(i1, columnPosotion + 4, sAim);
                                curSheet.SetFormula(i1, columnPosotion + 5, Tools.ConvertFrom26(columnPosotion + 4) + (i1 + 1).ToString() + "/" + sToDyn + "*100");
                            }
                        }
                    }
                }
            }
            else if (rbtnCompareF.Checked)
            {
                // Fixed-base option: the base year and periods are resolved from the base spinners
                // with the same rules as the current side.
                string sBaseYear = "0";
                string sBasePeriod = "0";
                string sBasePeriodR = "0";
                if (rbtnReportPeriod.Checked)
                {
                    sBaseYear = nudCompareBaseYear.Value.ToString();
                    sBasePeriod = nudCompareBasePeriod.Value.ToString();
                    sBasePeriodR = sBasePeriod;
                }
                else if (rbtnReportQuarter.Checked)
                {
                    sBaseYear = nudCompareBaseYear.Value.ToString();
                    // Quarter type: the base spinner holds a quarter, expanded to its three
                    // periods.
                    Tuple<string, string> iPeriod = GetPeriodByQuarter(Convert.ToInt16(nudCompareBasePeriod.Value));
                    sBasePeriod = iPeriod.Item1;
                    sBasePeriodR = iPeriod.Item2;
                }
                else if (rbtnReportYear.Checked)
                {
                    sBaseYear = nudCompareBaseYear.Value.ToString();
                    Tuple<string, string> iPeriod = GetPeriodByYear(sBaseYear);
                    sBasePeriod = iPeriod.Item1;
                    sBasePeriodR = iPeriod.Item2;
                }

                //"与指定基期比较"
                int columnPosotion = 0;
                foreach (string sCol in analysisColumns)
                {
                    columnPosotion = Tools.ConvertTo26(sCol);
                    int i = analysisColumns.Take(analysisColumns.IndexOf(sCol)).Count(c => Tools.ConvertTo26(c) < Tools.ConvertTo26(sCol));
                    columnPosotion = columnPosotion + i * 5 - 1 - GetCurIndexOfDel(needDelCols, sCol);
                    // Both inserts happen before the headers are written, giving the same layout
                    // as the other options: baseline at columnPosotion, source at +1 and four
                    // columns from +2.
                    curSheet.Columns.Insert(columnPosotion, 1);
                    curSheet.Columns.Insert(columnPosotion + 2, 4);

                    var styleInfoS = curSheet.GetStyleInfo(startRowPosition, columnPosotion + 1);
                    curSheet.SetText(startRowPosition, columnPosotion, ResManager.LoadKDString("与指定基期比较", "002417000006079", SubSystemType.FIN));
                    curSheet.SetText(startRowPosition, columnPosotion + 2, ResManager.LoadKDString("本期金额（", "002417000006073", SubSystemType.FIN) + sReportPeriod + "）");
                    curSheet.SetText(startRowPosition, columnPosotion + 3, ResManager.LoadKDString("趋势（%）", "002417000006074", SubSystemType.FIN));
                    curSheet.SetText(startRowPosition, columnPosotion + 4, ResManager.LoadKDString("增减额", "002417000006075", SubSystemType.FIN));
                    curSheet.SetText(startRowPosition, columnPosotion + 5, ResManager.LoadKDString("增减（%）", "002417000006076", SubSystemType.FIN));
                    float colWidth = curSheet.GetCell(startRowPosition, columnPosotion + 1).ColumnWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 2).ColumnWidth = colWidth + 30;
                    curSheet.GetCell(startRowPosition, columnPosotion + 3).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 4).ColumnWidth = colWidth;
                    curSheet.GetCell(startRowPosition, columnPosotion + 5).ColumnWidth = colWidth;
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 2, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 3, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 4, styleInfoS);
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 5, styleInfoS);

                    for (int i1 = startCalPosition; i1 < noEmptyRowCount; i1++)
                    {
                        FarPoint.Win.Spread.StyleInfo styleInfo = curSheet.GetStyleInfo(i1, columnPosotion + 1);
                        curSheet.SetStyleInfo(i1, columnPosotion, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 2, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 3, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 4, styleInfo);
                        curSheet.SetStyleInfo(i1, columnPosotion + 5, styleInfo);

                        string sourFormula = curSheet.GARTEDORSheet.GetFormula(i1, columnPosotion + 1);
                        if (!string.IsNullOrWhiteSpace(sourFormula))
                        {
                            string sFrom = Tools.ConvertFrom26(columnPosotion + 1);
                            string sTo = Tools.ConvertFrom26(columnPosotion);
                            string sToR = Tools.ConvertFrom26(columnPosotion + 2);
                            string newFormula = string.Empty;

                            if (IsCellDeal(sourFormula, sFrom, sTo, out newFormula))
                            {
                                curSheet.SetFormula(i1, columnPosotion, newFormula);
                            }
                            else if (sourFormula.StartsWith(strSum))
                            {
                                curSheet.SetFormula(i1, columnPosotion, sourFormula.Replace(sFrom, sTo));
                            }
                            else
                            {
                                // The baseline gets the base year and periods; sourFormula then
                                // holds the baseline text, and the current pass below overwrites
                                // the same arguments.
                                sourFormula = UpdateFormula(sourFormula, dyFormulaList, sBaseYear, sBasePeriod, sBasePeriodR);
                                curSheet.SetFormula(i1, columnPosotion, sourFormula);
                            }

                            if (IsCellDeal(sourFormula, sFrom, sToR, out newFormula))
                            {
                                curSheet.SetFormula(i1, columnPosotion + 2, newFormula);
                            }
                            else if (sourFormula.StartsWith(strSum))
                            {
                                curSheet.SetFormula(i1, columnPosotion + 2, sourFormula.Replace(sFrom, sToR));
                            }
                            else
                            {
                                sourFormula = UpdateFormula(sourFormula, dyFormulaList, sYear, sPeriod, sPeriodR);
                                curSheet.SetFormula(i1, columnPosotion + 2, sourFormula);
                            }

                            string sToRDyn = sToR + (i1 + 1).ToString();
                            string sToDyn = sTo + (i1 + 1).ToString();

                            curSheet.SetFormula(i1, columnPosotion + 3, sToRDyn + "/" + sToDyn + "*100");
                            string sAim = sToRDyn + "-" + sToDyn;
                            curSheet.SetFormula(i1, columnPosotion + 4, sAim);
                            curSheet.SetFormula(i1, columnPosotion + 5, Tools.ConvertFrom26(columnPosotion + 4) + (i1 + 1).ToString() + "/" + sToDyn + "*100");
                        }
                        else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Tag))
                        {
                            object objTagValue = curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Value;
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objTagValue))
                            {
                                // As in the budget options, only the current column receives a
                                // tag.
                                curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 2].Tag = DealItem(curSheet.GARTEDORSheet.Cells[i1, columnPosotion + 1].Tag.ToString(), sYear, sPeriod);
                                string sToRDyn = Tools.ConvertFrom26(columnPosotion + 2) + (i1 + 1).ToString();
                                string sToDyn = Tools.ConvertFrom26(columnPosotion) + (i1 + 1).ToString();

                                curSheet.SetFormula(i1, columnPosotion + 3, sToRDyn + "/" + sToDyn + "*100");
                                string sAim = sToRDyn + "-" + sToDyn;
                                curSheet.SetFormula(i1, columnPosotion + 4, sAim);
                                curSheet.SetFormula(i1, columnPosotion + 5, Tools.ConvertFrom26(columnPosotion + 4) + (i1 + 1).ToString() + "/" + sToDyn + "*100");
                            }
                        }
                    }
                }
            }

            if (isNeedDel)
            {
                // Comparison adds five columns per analysis column, which DeleteColumn needs to
                // find the shifted positions; no base column is kept.
                DeleteColumn(curSheet, validColumns, string.Empty, fixColumns, analysisColumns, 5);
            }

            return true;
        }

        /// <summary>
        /// Trend analysis: asks the report service for the periods between the start and end
        /// selections and adds one column per period after each analysis column, holding absolute
        /// amounts, differences from the first period or differences from the previous period.
        /// </summary>
        private bool DealTrend(GARTEDORWorkSheet curSheet, List<string> validColumns, List<string> fixColumns, List<string> analysisColumns, List<string> needDelCols, int noEmptyRowCount, DynamicObjectCollection dyFormulaList, bool isNeedDel)
        {
            GARTEDORRptServiceProxy srv = new GARTEDORRptServiceProxy();

            // Each tuple is read here as year, quarter, start period and end period: captions use
            // Item1 with Item2 or Item3, and formulas use Item1, Item3 and Item4.
            List<Tuple<string, string, string, string>> periods = new List<Tuple<string, string, string, string>>();
            string reportFormat = string.Empty;
            bool isPeriodByQuarter = false;
            if (rbtnReportPeriod.Checked)
            {
                int sYear = Convert.ToInt16(nudTrendStartYear.Value);
                int sPeriod = Convert.ToInt16(nudTrendStartPeriod.Value);
                int eYear = Convert.ToInt16(nudTrendEndYear.Value);
                int ePeriod = Convert.ToInt16(nudTrendEndPeriod.Value);
                // Periods are fetched for this report between the start and end year-period pairs;
                // the caption format takes a year and a period.
                periods = srv.GetAccountPeriod(rptCtrl.FRptID.ToString(), sYear, sPeriod, eYear, ePeriod);
                reportFormat = ResManager.LoadKDString("{0}年{1}期", "002417000006080", SubSystemType.FIN);
            }
            else if (rbtnReportQuarter.Checked)
            {
                int sYear = Convert.ToInt16(nudTrendStartYear.Value);
                int sPeriod = Convert.ToInt16(nudTrendStartPeriod.Value);
                int eYear = Convert.ToInt16(nudTrendEndYear.Value);
                int ePeriod = Convert.ToInt16(nudTrendEndPeriod.Value);
                // In quarter mode the spinners hold quarters and captions show Item2.
                periods = srv.GetAccountQuarter(rptCtrl.FRptID.ToString(), sYear, sPeriod, eYear, ePeriod);
                reportFormat = ResManager.LoadKDString("{0}年{1}季", "002417000006081", SubSystemType.FIN);
                isPeriodByQuarter = true;
            }
            else if (rbtnReportYear.Checked)
            {
                int sYear = Convert.ToInt16(nudTrendStartYear.Value);
                int eYear = Convert.ToInt16(nudTrendEndYear.Value);
                // Year mode uses only the start and end years.
                periods = srv.GetAccountYear(rptCtrl.FRptID.ToString(), sYear, eYear);
                reportFormat = ResManager.LoadKDString("{0}年", "002417000006082", SubSystemType.FIN);
            }

            int perCount = periods.Count;
            // No periods means nothing to add; false skips recalculation, though the copied sheet
            // remains.
            if (perCount == 0)
            {
                return false;
            }

            // Absolute option: each new column repeats the source formula for one period.
            if (rbtnTrendJ.Checked)
            {
                //绝对数分析
                int columnPosotion = 0;
                foreach (string sCol in analysisColumns)
                {
                    columnPosotion = Tools.ConvertTo26(sCol);
                    int i = analysisColumns.Take(analysisColumns.IndexOf(sCol)).Count(c => Tools.ConvertTo26(c) < Tools.ConvertTo26(sCol));
                    // Each analysis column listed before this one and lying to its left has already added perCount
                    // columns, so the shift is i * perCount.
                    columnPosotion = columnPosotion + i * perCount - 1 - GetCurIndexOfDel(needDelCols, sCol);
                    // perCount columns go after the source; with three periods and source B, the
                    // new columns are C, D and E for the first to third list entries.
                    curSheet.Columns.Insert(columnPosotion + 1, perCount);

                    var styleInfoS = curSheet.GetStyleInfo(startRowPosition, columnPosotion);
                    var colWidth = curSheet.GetCell(startRowPosition, columnPosotion).ColumnWidth;
                    for (int i1 = 0; i1 < perCount; i1++)
                    {
                        // Captions are the formatted year and period, or quarter, of each list
                        // entry, with the source width and header style.
                        curSheet.SetText(startRowPosition, columnPosotion + i1 + 1, String.Format(reportFormat, periods[i1].Item1, isPeriodByQuarter ? periods[i1].Item2 : periods[i1].Item3));
                        curSheet.GetCell(startRowPosition, columnPosotion + i1 + 1).ColumnWidth = colWidth;
                        curSheet.SetStyleInfo(startRowPosition, columnPosotion + i1 + 1, styleInfoS);
                    }

                    for (int i2 = startCalPosition; i2 < noEmptyRowCount; i2++)
                    {
                        // For every row and period the source style is copied and the formula or
                        // tag is rewritten for period j.
                        for (int j = 0; j < perCount; j++)
                        {
                            FarPoint.Win.Spread.StyleInfo styleInfo = curSheet.GetStyleInfo(i2, columnPosotion);
                            curSheet.SetStyleInfo(i2, columnPosotion + j + 1, styleInfo);
                            // Read again each time because the previous pass may have replaced
                            // sourFormula with the text for the previous period.
                            string sourFormula = curSheet.GARTEDORSheet.GetFormula(i2, columnPosotion);
                            if (!string.IsNullOrWhiteSpace(sourFormula))
                            {
                                string sFrom = Tools.ConvertFrom26(columnPosotion);
                                string sTo = Tools.ConvertFrom26(columnPosotion + j + 1);
                                string newFormula = string.Empty;
                                if (IsCellDeal(sourFormula, sFrom, sTo, out newFormula))
                                {
                                    curSheet.SetFormula(i2, columnPosotion + j + 1, newFormula);
                                }
                                else if (sourFormula.StartsWith(strSum))
                                {
                                    curSheet.SetFormula(i2, columnPosotion + j + 1, sourFormula.Replace(sFrom, sTo));
                                }
                                else
                                {
                                    // UpdateFormula gets period j's year, start period and end
                                    // period.
                                    sourFormula = UpdateFormula(sourFormula, dyFormulaList, periods[j].Item1, periods[j].Item3, periods[j].Item4);
                                    curSheet.SetFormula(i2, columnPosotion + j + 1, sourFormula);
                                }
                            }
                            else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(curSheet.GARTEDORSheet.Cells[i2, columnPosotion].Tag))
                            {
                                object objTagValue = curSheet.GARTEDORSheet.Cells[i2, columnPosotion].Value;
                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objTagValue))
                                {
                                    // Tagged cells get period j's year and start period in their
                                    // tag.
                                    curSheet.GARTEDORSheet.Cells[i2, columnPosotion + j + 1].Tag = DealItem(curSheet.GARTEDORSheet.Cells[i2, columnPosotion].Tag.ToString(), periods[j].Item1, periods[j].Item3);
                                }
                            }
                        }
                    }

                    #region 绝对数分析步骤
                    //1. 初始化这个界面的参数，
                    //2. 取到分析期间。
                    //3. 动态实现列的插入。
                    //4. 设置表头信息。
                    //5. 设置公式，调用取数函数。
                    #endregion
                }
            }
            else if (rbtnTrendD.Checked)
            {
                //定基分析
                int columnPosotion = 0;
                // Fixed-base option: the first new column holds the first period's amount and each
                // later column that period's amount minus the first column.
                foreach (string sCol in analysisColumns)
                {
                    columnPosotion = Tools.ConvertTo26(sCol);
                    int i = analysisColumns.Take(analysisColumns.IndexOf(sCol)).Count(c => Tools.ConvertTo26(c) < Tools.ConvertTo26(sCol));
                    columnPosotion = columnPosotion + i * perCount - 1 - GetCurIndexOfDel(needDelCols, sCol);
                    curSheet.Columns.Insert(columnPosotion + 1, perCount);

                    var styleInfoS = curSheet.GetStyleInfo(startRowPosition, columnPosotion);
                    var colWidth = curSheet.GetCell(startRowPosition, columnPosotion).ColumnWidth + 30;
                    // First caption: source header text, the first period and the value suffix;
                    // its width is the source width plus 50 (30 + 20).
                    curSheet.SetText(startRowPosition, columnPosotion + 1, curSheet.GetText(startRowPosition, columnPosotion) + "（" + String.Format(reportFormat, periods[0].Item1, isPeriodByQuarter ? periods[0].Item2 : periods[0].Item3) + ResManager.LoadKDString("原值）", "002417000006083", SubSystemType.FIN));
                    curSheet.GetCell(startRowPosition, columnPosotion + 1).ColumnWidth = colWidth + 20;
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 1, styleInfoS);
                    // Later captions show each period with the fixed-base suffix, at the source
                    // width plus 30.
                    for (int i1 = 1; i1 < perCount; i1++)
                    {
                        curSheet.SetText(startRowPosition, columnPosotion + i1 + 1, String.Format(reportFormat, periods[i1].Item1, isPeriodByQuarter ? periods[i1].Item2 : periods[i1].Item3) + ResManager.LoadKDString("（定基差值）", "002417000006084", SubSystemType.FIN));
                        curSheet.GetCell(startRowPosition, columnPosotion + i1 + 1).ColumnWidth = colWidth;
                        curSheet.SetStyleInfo(startRowPosition, columnPosotion + i1 + 1, styleInfoS);
                    }

                    for (int i2 = startCalPosition; i2 < noEmptyRowCount; i2++)
                    {
                        FarPoint.Win.Spread.StyleInfo styleInfo = curSheet.GetStyleInfo(i2, columnPosotion);
                        curSheet.SetStyleInfo(i2, columnPosotion + 1, styleInfo);
                        string sourFormula = curSheet.GARTEDORSheet.GetFormula(i2, columnPosotion);
                        if (!string.IsNullOrWhiteSpace(sourFormula))
                        {
                            string sFrom = Tools.ConvertFrom26(columnPosotion);
                            string sTo = Tools.ConvertFrom26(columnPosotion + 1);
                            string newFormula = string.Empty;
                            if (IsCellDeal(sourFormula, sFrom, sTo, out newFormula))
                            {
                                curSheet.SetFormula(i2, columnPosotion + 1, newFormula);
                            }
                            else if (sourFormula.StartsWith(strSum))
                            {
                                curSheet.SetFormula(i2, columnPosotion + 1, sourFormula.Replace(sFrom, sTo));
                            }
                            else
                            {
                                // First column: the usual three cases, re-parameterised for the
                                // first period.
                                sourFormula = UpdateFormula(sourFormula, dyFormulaList, periods[0].Item1, periods[0].Item3, periods[0].Item4);
                                curSheet.SetFormula(i2, columnPosotion + 1, sourFormula);
                            }
                        }
                        else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(curSheet.GARTEDORSheet.Cells[i2, columnPosotion].Tag))
                        {
                            object objTagValue = curSheet.GARTEDORSheet.Cells[i2, columnPosotion].Value;
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objTagValue))
                            {
                                curSheet.GARTEDORSheet.Cells[i2, columnPosotion + 1].Tag = DealItem(curSheet.GARTEDORSheet.Cells[i2, columnPosotion].Tag.ToString(), periods[0].Item1, periods[0].Item3);
                            }
                        }

                        // Later columns: cell-reference formulas are moved as in the first column,
                        // while SUM formulas and tagged cells leave them empty.
                        for (int j = 1; j < perCount; j++)
                        {
                            curSheet.SetStyleInfo(i2, columnPosotion + j + 1, styleInfo);
                            sourFormula = curSheet.GARTEDORSheet.GetFormula(i2, columnPosotion);
                            if (!string.IsNullOrWhiteSpace(sourFormula) && !sourFormula.StartsWith(strSum))
                            {
                                string sFrom = Tools.ConvertFrom26(columnPosotion);
                                string sTo = Tools.ConvertFrom26(columnPosotion + j + 1);
                                string newFormula = string.Empty;
                                if (IsCellDeal(sourFormula, sFrom, sTo, out newFormula))
                                {
                                    curSheet.SetFormula(i2, columnPosotion + j + 1, newFormula);
                                }
                                else
                                {
                                    // Other formulas get period j's arguments minus the first new
                                    // column in the same row; with first column C and row index 4
                                    // the cell holds F(...period j...)-C5.
                                    string sourFormulaTemp = UpdateFormula(sourFormula, dyFormulaList, periods[j].Item1, periods[j].Item3, periods[j].Item4);
                                    var refCell = Tools.ConvertFrom26(columnPosotion + 1) + (i2 + 1).ToString();
                                    sourFormulaTemp = sourFormulaTemp + "-" + refCell;
                                    curSheet.SetFormula(i2, columnPosotion + j + 1, sourFormulaTemp);
                                }
                            }
                        }
                    }
                }
            }
            else if (rbtnTrendH.Checked)
            {
                //环比分析
                int columnPosotion = 0;
                // Chain option: the first new column holds the first period's amount and each
                // later column that period minus the previous one, both computed inline.
                foreach (string sCol in analysisColumns)
                {
                    columnPosotion = Tools.ConvertTo26(sCol);
                    int i = analysisColumns.Take(analysisColumns.IndexOf(sCol)).Count(c => Tools.ConvertTo26(c) < Tools.ConvertTo26(sCol));
                    columnPosotion = columnPosotion + i * perCount - 1 - GetCurIndexOfDel(needDelCols, sCol);
                    curSheet.Columns.Insert(columnPosotion + 1, perCount);

                    var styleInfoS = curSheet.GetStyleInfo(startRowPosition, columnPosotion);
                    // All new columns take the source width plus 60.
                    var colWidth = curSheet.GetCell(startRowPosition, columnPosotion).ColumnWidth + 60;
                    curSheet.SetText(startRowPosition, columnPosotion + 1, curSheet.GetText(startRowPosition, columnPosotion) + "（" + String.Format(reportFormat, periods[0].Item1, isPeriodByQuarter ? periods[0].Item2 : periods[0].Item3) + ResManager.LoadKDString("原值）", "002417000006083", SubSystemType.FIN));
                    curSheet.GetCell(startRowPosition, columnPosotion + 1).ColumnWidth = colWidth;
                    curSheet.SetStyleInfo(startRowPosition, columnPosotion + 1, styleInfoS);
                    for (int i1 = 1; i1 < perCount; i1++)
                    {
                        curSheet.SetText(startRowPosition, columnPosotion + i1 + 1, String.Format(reportFormat, periods[i1].Item1, isPeriodByQuarter ? periods[i1].Item2 : periods[i1].Item3) + ResManager.LoadKDString("（环比差值）", "002417000006085", SubSystemType.FIN));
                        curSheet.GetCell(startRowPosition, columnPosotion + i1 + 1).ColumnWidth = colWidth;
                        curSheet.SetStyleInfo(startRowPosition, columnPosotion + i1 + 1, styleInfoS);
                    }

                    for (int i2 = startCalPosition; i2 < noEmptyRowCount; i2++)
                    {
                        FarPoint.Win.Spread.StyleInfo styleInfo = curSheet.GetStyleInfo(i2, columnPosotion);
                        curSheet.SetStyleInfo(i2, columnPosotion + 1, styleInfo);
                        string sourFormula = curSheet.GARTEDORSheet.GetFormula(i2, columnPosotion);
                        if (!string.IsNullOrWhiteSpace(sourFormula))
                        {
                            string sFrom = Tools.ConvertFrom26(columnPosotion);
                            string sTo = Tools.ConvertFrom26(columnPosotion + 1);
                            string newFormula = string.Empty;
                            if (IsCellDeal(sourFormula, sFrom, sTo, out newFormula))
                            {
                                curSheet.SetFormula(i2, columnPosotion + 1, newFormula);
                            }
                            else if (sourFormula.StartsWith(strSum))
                            {
                                curSheet.SetFormula(i2, columnPosotion + 1, sourFormula.Replace(sFrom, sTo));
                            }
                            else
                            {
                                sourFormula = UpdateFormula(sourFormula, dyFormulaList, periods[0].Item1, periods[0].Item3, periods[0].Item4);
                                curSheet.SetFormula(i2, columnPosotion + 1, sourFormula);
                            }
                        }
                        else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(curSheet.GARTEDORSheet.Cells[i2, columnPosotion].Tag))
                        {
                            object objTagValue = curSheet.GARTEDORSheet.Cells[i2, columnPosotion].Value;
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objTagValue))
                            {
                                curSheet.GARTEDORSheet.Cells[i2, columnPosotion + 1].Tag = DealItem(curSheet.GARTEDORSheet.Cells[i2, columnPosotion].Tag.ToString(), periods[0].Item1, periods[0].Item3);
                            }
                        }

                        for (int j = 1; j < perCount; j++)
                        {
                            curSheet.SetStyleInfo(i2, columnPosotion + j + 1, styleInfo);
                            sourFormula = curSheet.GARTEDORSheet.GetFormula(i2, columnPosotion);
                            // SUM formulas and formulas made only of cell references are moved to
                            // the new column. Other formulas go through UpdateFormula. Tagged cells
                            // get no later-period columns.
                            if (!string.IsNullOrWhiteSpace(sourFormula))
                            {
                                string sFrom = Tools.ConvertFrom26(columnPosotion);
                                string sTo = Tools.ConvertFrom26(columnPosotion + j + 1);
                                string newFormula = string.Empty;
                                if (IsCellDeal(sourFormula, sFrom, sTo, out newFormula))
                                {
                                    curSheet.SetFormula(i2, columnPosotion + j + 1, newFormula);
                                    continue;
                                }
                                if (sourFormula.StartsWith(strSum))
                                {
                                    curSheet.SetFormula(i2, columnPosotion + j + 1, sourFormula.Replace(sFrom, sTo));
                                    continue;
                                }
                                // For period j the formula becomes its own call minus the call for
                                // period j-1: with three periods the third column holds the call
                                // for the third period minus, in parentheses, the call for the
                                // second.
                                var sBaseFormula = UpdateFormula(sourFormula, dyFormulaList, periods[j - 1].Item1, periods[j - 1].Item3, periods[j - 1].Item4);
                                sourFormula = UpdateFormula(sourFormula, dyFormulaList, periods[j].Item1, periods[j].Item3, periods[j].Item4);

                                sourFormula = sourFormula + "-(" + sBaseFormula + ")";
                                curSheet.SetFormula(i2, columnPosotion + j + 1, sourFormula);
                            }
                        }
                    }
                }
            }

            if (isNeedDel)
            {
                // Trend adds perCount columns per analysis column, the step DeleteColumn uses for
                // shifted positions.
                DeleteColumn(curSheet, validColumns, string.Empty, fixColumns, analysisColumns, perCount);
            }

            return true;
        }

        #region 公共函数

        /// <summary>
        /// Rewrites the year, start period and end period arguments of every report function in the
        /// formula whose name has those parameters mapped in dyFormulaList, and returns the new
        /// text.
        /// </summary>
        private string UpdateFormula(string formula, DynamicObjectCollection dyFormulaList, string year, string sPeriod, string ePeriod)
        {
            // Bare arguments are quoted first so the parser reads them as strings; see
            // DealFormula.
            string formulaNew = DealFormula(formula);

            Expression exp = null;
            try
            {
                // If the quoted text cannot be parsed, it is returned as quoted.
                exp = new Expression(formulaNew);
            }
            catch
            {
                return formulaNew;
            }

            var sb = new StringBuilder(256);
            var sb1 = new StringBuilder(256);
            foreach (FunctionExpression func in exp.ListFunctions)
            {
                int iYearPara = 0, iSPeriodPara = 0, iEPeriodPara = 0;
                
                // Parameter ids 3, 4 and 5 give the argument positions of year, start period and
                // end period; FirstOrDefault returns 0 when a function lacks that parameter, and 0
                // never matches since positions start at 1.
                iYearPara = dyFormulaList.Where(p => p["FNUMBER"].ToString() == func.Name && Convert.ToInt32(p["FPARAMETERID"]) == 3).Select(n => Convert.ToInt32(n["FSEQ"])).FirstOrDefault();
                iSPeriodPara = dyFormulaList.Where(p => p["FNUMBER"].ToString() == func.Name && Convert.ToInt32(p["FPARAMETERID"]) == 4).Select(n => Convert.ToInt32(n["FSEQ"])).FirstOrDefault();
                iEPeriodPara = dyFormulaList.Where(p => p["FNUMBER"].ToString() == func.Name && Convert.ToInt32(p["FPARAMETERID"]) == 5).Select(n => Convert.ToInt32(n["FSEQ"])).FirstOrDefault();

                // A function with none of the three is left as is, except REF and REF_F, which
                // make the whole result empty.
                if (iYearPara == 0 && iSPeriodPara == 0 && iEPeriodPara == 0)
                {
                    if (StringUtils.EqualsIgnoreCase(func.Name, REF) || StringUtils.EqualsIgnoreCase(func.Name, REF_F))
                    {
                        return string.Empty;
                    }
                    continue;
                }

                // sb rebuilds the call as written and sb1 the same call with the mapped arguments
                // replaced.
                sb.Append(func.Name + "(");
                sb1.Append(func.Name + "(");

                int index = 0;
                // For function F with positions 3, 4 and 5, F("a","b","x","y","z") with year Y and
                // periods 7 to 9 becomes F("a","b","Y","7","9").
                foreach (ValueExpression param in func.Expressions)
                {
                    index += 1;

                    sb.Append(param.Text + ",");
                    if (index == iYearPara)
                    {
                        sb1.Append("\"" + year + "\",");
                    }
                    else if (index == iSPeriodPara)
                    {
                        sb1.Append("\"" + sPeriod + "\",");
                    }
                    else if (index == iEPeriodPara)
                    {
                        sb1.Append("\"" + ePeriod + "\",");
                    }
                    else
                    {
                        sb1.Append(param.Text + ",");
                    }
                }

                // Every occurrence of the rebuilt call text is replaced in the formula; the
                // trailing comma is trimmed from both before the closing parenthesis is added.
                formulaNew = formulaNew.Replace(sb.ToString().TrimEnd(',') + ")", sb1.ToString().TrimEnd(',') + ")");
                sb.Clear();
                sb1.Clear();
            }

            return formulaNew;
        }

        /// <summary>
        /// Same rewriting for the type argument only (parameter id 21), without quoting bare
        /// arguments first; an unparsable formula comes back unchanged.
        /// </summary>
        private string UpdateFormula(string formula, DynamicObjectCollection dyFormulaList, string type)
        {
            string formulaNew = formula;

            Expression exp = null;
            try
            {
                exp = new Expression(formula);
            }
            catch
            {
                return formulaNew;
            }

            var sb = new StringBuilder(256);
            var sb1 = new StringBuilder(256);
            foreach (FunctionExpression func in exp.ListFunctions)
            {
                // Position of the type argument, or 0 when the function has none.
                int iTypePara = dyFormulaList.Where(p => p["FNUMBER"].ToString() == func.Name && Convert.ToInt32(p["FPARAMETERID"]) == 21).Select(n => Convert.ToInt32(n["FSEQ"])).FirstOrDefault();

                if (iTypePara == 0)
                {
                    if (StringUtils.EqualsIgnoreCase(func.Name, REF) || StringUtils.EqualsIgnoreCase(func.Name, REF_F))
                    {
                        return string.Empty;
                    }
                    continue;
                }

                sb.Append(func.Name + "(");
                sb1.Append(func.Name + "(");

                int index = 0;
                foreach (ValueExpression param in func.Expressions)
                {
                    index += 1;

                    sb.Append(param.Text + ",");
                    if (index == iTypePara)
                    {
                        sb1.Append("\"" + type + "\",");
                    }
                    else
                    {
                        sb1.Append(param.Text + ",");
                    }
                }

                formulaNew = formulaNew.Replace(sb.ToString().TrimEnd(',') + ")", sb1.ToString().TrimEnd(',') + ")");
                sb.Clear();
                sb1.Clear();
            }

            return formulaNew;
        }

        /// <summary>
        /// Splits on commas and quotes every piece that has neither a parenthesis nor a quote,
        /// keeping trailing closing parentheses outside the quotes: F(a,b,c) becomes F(a,"b","c").
        /// </summary>
        private string DealFormula(string formula)
        {
            string[] arrParam = formula.Split(',');
            StringBuilder sb = new StringBuilder();
            foreach (string param in arrParam)
            {
                // Pieces with an opening parenthesis or a quote are kept as written, so the first
                // argument of each call and already quoted values pass unchanged.
                if (param.Contains("(") || param.Contains("\""))
                {
                    sb.Append(param + ",");
                }
                else if (param.EndsWith(")"))
                {
                    // All trailing closing parentheses stay outside the quotes: b)) becomes "b")).
                    sb.Append("\"" + param.TrimEnd(')') + "\"" + param.Substring(param.TrimEnd(')').Length) + ",");
                }
                else
                {
                    sb.Append("\"" + param + "\",");
                }
            }

            return sb.ToString().TrimEnd(',');
        }

        /// <summary>
        /// Maps quarter q to periods 3q-2 to 3q as strings; any value outside 1 to 4 is treated as
        /// quarter 1.
        /// </summary>
        private Tuple<string, string> GetPeriodByQuarter(int quarter)
        {
            switch (quarter)
            {
                case 1:
                    return new Tuple<string, string>("1", "3");
                case 2:
                    return new Tuple<string, string>("4", "6");
                case 3:
                    return new Tuple<string, string>("7", "9");
                case 4:
                    return new Tuple<string, string>("10", "12");
                default:
                    return new Tuple<string, string>("1", "3");
            }
        }

        /// <summary>
        /// Returns periods 1 to 12 for any year.
        /// </summary>
        private Tuple<string, string> GetPeriodByYear(string year)
        {
            return new Tuple<string, string>("1", "12");
        }

        /// <summary>
        /// Builds a name for the copy from the active sheet name plus a bracketed number that no
        /// sheet uses yet, kept within 20 characters.
        /// </summary>
        private string GetNewSheetName()
        {
            string newSheetName = string.Empty;
            string activeSheetName = rptCtrl.ActiveSheet.Name;
            int num = 2;
            // A name ending in a bracketed number continues from it: for "Sales (3)" the base is
            // "Sales" and numbering starts at 3, while a name without brackets starts at 2. A
            // bracket at index 0 is not treated as a suffix.
            int iBracket = activeSheetName.LastIndexOf("(");
            int iBracketE = activeSheetName.LastIndexOf(")");
            if (iBracket > 0 && iBracketE > 0)
            {
                string sNum = activeSheetName.Substring(iBracket + 1, iBracketE - iBracket - 1);
                // Text in the brackets that is not a number sets num to 0, so numbering starts at
                // 0.
                int.TryParse(sNum, out num);
                activeSheetName = activeSheetName.Remove(iBracket, iBracketE - iBracket + 1).Trim();
            }
            else
            {
                num = 2;
            }

            // Numbers from num up to 30000 are tried; a start of 30000 or more returns an empty
            // name.
            if (num < 30000)
            {
                for (int i = num; i <= 30000; i++)
                {
                    newSheetName = activeSheetName + ' ' + '(' + i + ')';
                    // Over-long names keep the bracket suffix and cut the base: an 18-character
                    // base with (2) is 22 characters, so the first 16 are kept, then a space and
                    // (2), giving 20.
                    if (newSheetName.Length > 20)
                    {
                        iBracket = newSheetName.LastIndexOf("(");
                        iBracketE = newSheetName.LastIndexOf(")");
                        int len = iBracketE - iBracket + 1;
                        int index = 20 - len - 1;
                        string tail = string.Empty;
                        tail = newSheetName.Substring(iBracket, len);
                        newSheetName = newSheetName.Substring(0, index) + ' ' + tail;
                        // The indexer returning null means no sheet has that name, so the name is
                        // free.
                        if (rptCtrl.Sheets[newSheetName] == null)
                        {
                            return newSheetName;
                        }
                    }
                    else
                    {
                        if (rptCtrl.Sheets[newSheetName] == null)
                        {
                            return newSheetName;
                        }
                    }
                }
            }
            else
            {
                return newSheetName;
            }
            return newSheetName;
        }

        /// <summary>
        /// Replaces the second and third comma-separated fields of a tag with the year and period:
        /// a,b,c,d becomes a,Y,P,d. A tag with fewer than three fields throws
        /// IndexOutOfRangeException.
        /// </summary>
        private string DealItem(string item, string year, string period)
        {
            string[] arrItem = item.Split(',');
            arrItem[1] = year;
            arrItem[2] = period;
            return string.Join(",", arrItem);
        }

        //判断输入格式为列的坐标
        private bool IsCell(string cellCode, out string row, out string col)
        {
            // Both outputs start empty so they are set on every path; B12 gives col B and row 12,
            // and a rejected input leaves them empty or partly filled.
            row = string.Empty;
            col = string.Empty;
            int len = cellCode.Length;
            if (len < 2)
            {
                return false;
            }
            if (char.IsLetter(cellCode, 0) && char.IsDigit(cellCode, len - 1))
            {
                for (int i = 0; i < len; i++)
                {
                    if (char.IsLetter(cellCode, i))
                    {
                        col = col + cellCode.Substring(i, 1);
                    }
                    else if (char.IsDigit(cellCode, i))
                    {
                        row = row + cellCode.Substring(i, 1);
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes every used column that is not the kept base column, a fixed column or an
        /// analysis column, adjusting each letter for the columns inserted and deleted to its left.
        /// </summary>
        private void DeleteColumn(GARTEDORWorkSheet curSheet, List<string> validColumns, string pCol, List<string> fixColumns, List<string> analysisColumns, int perAddCount)
        {
            List<string> needDelCols = new List<string>();
            foreach (string col in validColumns)
            {
                if (pCol == col)
                {
                    continue;
                }
                if (fixColumns.Contains(col) || analysisColumns.Contains(col))
                {
                    continue;
                }
                needDelCols.Add(col);
            }

            int nPosition;
            foreach (string col in needDelCols)
            {
                // Columns are deleted in validColumns order, left to right, so DelPosition can
                // subtract the ones already removed.
                nPosition = DelPosition(analysisColumns, perAddCount, needDelCols, col);
                nPosition = Tools.ConvertTo26(col) + nPosition - 1;
                curSheet.DeleteCol(nPosition, 1);
            }
        }

        /// <summary>
        /// Returns the shift of curDelCol: the analysis columns left of it times perAddCount, minus
        /// the delete columns left of it. With analysis B, perAddCount 2 and deletions C and D, C
        /// shifts by 2 and D by 2 - 1 = 1.
        /// </summary>
        private int DelPosition(List<string> analysisCols, int perAddCount, List<string> delCols, string curDelCol)
        {
            IList<string> tmpCols = new List<string>(analysisCols);
            tmpCols.Add(curDelCol);

            // Ranking uses the column position, so "AA" ranks after "Z".
            int index = tmpCols.OrderBy(p => Tools.ConvertTo26(p)).ToList().IndexOf(curDelCol);
            int curIndex = delCols.OrderBy(w => Tools.ConvertTo26(w)).ToList().IndexOf(curDelCol);

            return index * perAddCount - curIndex;
        }

        //判断是否纯单元格公式
        private bool IsCellDeal(string formula, string oldCol, string curCol, out string newFormula)
        {
            // Treats the formula as pure cell arithmetic only when every piece between +, -, * and
            // / passes IsCell; otherwise the formula is returned unchanged. B5-B6 passes and B5*2
            // fails on 2.
            newFormula = formula;
            string[] arrColl = formula.Split(new char[] { '+', '-', '*', '/' }, StringSplitOptions.RemoveEmptyEntries);
            string tmpRow = string.Empty;
            string tmpCol = string.Empty;
            foreach (string temp in arrColl)
            {
                if (!IsCell(temp, out tmpRow, out tmpCol))
                {
                    return false;
                }
            }

            // Every occurrence of oldCol is replaced by curCol, so B5-B6 moved from B to C becomes
            // C5-C6.
            newFormula = formula.Replace(oldCol, curCol);
            return true;
        }
        #endregion
    }
}
