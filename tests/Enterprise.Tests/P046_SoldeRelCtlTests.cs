using System;
using Kingdee.BOS;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.SoldeRelCtl;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>046 Kingdee.BOS.WinForm.SoldeRelCtl: the report control's sheet filled, cleared and read back through its
    /// own commands (needs a display: run under xvfb-run).</summary>
    public class P046_SoldeRelCtlTests
    {
        [Fact]
        public void ReportSheetIsFilledClearedAndReadBack()
        {
            using (var ctl = new ReportCtl(new Context(), new GARTEDORContext()))
            {
                // The report's own fields live in the workbook's defined names.
                ctl.FNumber = "R001";
                ctl.FName = "Balance";
                Assert.Equal("R001", ctl.Names["FNumber"].RefersTo);
                Assert.Equal("Balance", ctl.FName);
                Assert.NotEqual(Guid.Empty, ctl.FRptID);

                GARTEDORWorkSheet sheet = ctl.Sheets.Add("Sheet1");
                ctl.ActiveSheet = sheet;
                sheet.SetValue(0, 0, "Cash");
                sheet.SetValue(0, 1, 100.5m);
                sheet.SetItemFormula(0, 1, "Acct(\"1001\")");
                sheet.SetFormula(1, 1, "B1*2");
                sheet.GetCell(0, 1).Format = new KDNumberFormat { DecimalPlaces = 2 };

                // Clearing the item formula of the selection keeps value and format.
                sheet.AddSelection(0, 1, 0, 1);
                ctl.DoClear(CellRangeClearType.ItemFormulaOnly);
                Assert.Equal("", sheet.GetItemFormula(0, 1));
                Assert.Equal(100.5m, Convert.ToDecimal(sheet.GetValue(0, 1)));
                Assert.Equal(2, ((KDNumberFormat)sheet.GetCell(0, 1).Format).DecimalPlaces);

                // Clearing the data keeps the format; a formula still reads its cell.
                Assert.Equal("B1*2", sheet.GetFormula(1, 1));
                ctl.DoClear(CellRangeClearType.DATAONLY);
                Assert.Null(sheet.GetValue(0, 1));
                Assert.IsType<KDNumberFormat>(sheet.GetCell(0, 1).Format);
                Assert.Equal("Cash", sheet.GetText(0, 0));

                // Rows hidden through the control, and shown again.
                ctl.HideRow(sheet, 2, 3);
                Assert.False(sheet.GARTEDORSheet.Rows[2].Visible);
                Assert.False(sheet.GARTEDORSheet.Rows[3].Visible);
                ctl.CancelRowHidden(sheet, 2, 3);
                Assert.True(sheet.GARTEDORSheet.Rows[3].Visible);
            }
        }
    }
}
