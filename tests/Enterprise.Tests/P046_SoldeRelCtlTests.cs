using System;
using System.Reflection;
using System.Runtime.Serialization;
using Kingdee.BOS;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.SoldeRelCtl;
using Kingdee.BOS.WinForm.SoldeRelCtl.BusinessForm;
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

        static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        [Fact]
        public void WorkbookSearchWrapsBackToEarlierSheetsAndRows()
        {
            using (var ctl = new ReportCtl(new Context(), new GARTEDORContext()))
            {
                GARTEDORWorkSheet first = ctl.Sheets.Add("Sheet1");
                ctl.Sheets.Add("Sheet2");
                first.SetValue(1, 1, "Cash");
                ctl.ActiveSheet = first;
                // The cursor stands below the only match, on a sheet that is not the last.
                var find = (frmFind)FormatterServices.GetUninitializedObject(typeof(frmFind));
                typeof(frmFind).GetField("currWorkBook", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(find, ctl);
                typeof(frmFind).GetField("includeCellText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(find, true);
                typeof(frmFind).GetField("rowNavigate", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(find, 3);
                object[] args = { "Cash", false, -1, -1, -1 };
                Assert.Equal("Cash", Call(find, "SearchInWorkBook", args));
                Assert.Equal(new object[] { 0, 1, 1 }, new[] { args[2], args[3], args[4] });
            }
        }

        [Fact]
        public void AnalysisQuotesNestedAndLastArguments()
        {
            var form = FormatterServices.GetUninitializedObject(typeof(frmAnalysis));
            Assert.Equal("F(a,G(b,\"x\"),\"c\")", Call(form, "DealFormula", "F(a,G(b,x),c)"));
            Assert.Equal("F(G(a,\"b\"))", Call(form, "DealFormula", "F(G(a,b))"));
            Assert.Equal("F(a,\"b\",\"c\")", Call(form, "DealFormula", "F(a,b,c)"));
        }

        [Fact]
        public void ABorderColourChangeStaysMarkedAfterAnotherLineStyleIsPicked()
        {
            var form = FormatterServices.GetUninitializedObject(typeof(frmCellFormate));
            var lines = new KDListView();
            typeof(frmCellFormate).GetField("lstBorderLine", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, lines);
            typeof(frmCellFormate).GetField("borderLineColor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, new KDColor { EditValue = System.Drawing.Color.Red });
            Call(form, "InitLineType");
            // The user picks a colour, then the dashed style.
            Call(form, "borderLineColor_ColorChanged", null, EventArgs.Empty);
            lines.SelectedIndex = 4;
            Call(form, "lstBorderLine_SelectedIndexChanged", null, EventArgs.Empty);
            Assert.True((bool)typeof(frmCellFormate).GetField("IsBorderTabChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
        }

        [Fact]
        public void AdjustCacheGivesAnItemCellWithoutDataZero()
        {
            string xml = "<Spread><Data><Sheets><Sheet><DataArea rows=\"2\" columns=\"1\"><Cells>"
                + "<Cell row=\"0\" column=\"0\"><Data>5</Data><Tag>Item(a)</Tag></Cell>"
                + "<Cell row=\"1\" column=\"0\"><Tag>Item(b)</Tag></Cell></Cells></DataArea></Sheet></Sheets></Data></Spread>";
            var sheet = new EKDSheet { FRptContent = new KDZipLib().Zip(System.Text.Encoding.UTF8.GetBytes(xml)) };
            var items = new ManualAdjustOriginalItemCollection();
            using (var ctl = new ReportCtl(new Context(), new GARTEDORContext()))
            {
                ctl.GetAdjustRptOriginalItemGroup(sheet, items);
            }
            Assert.Equal(2, items.Count);
            Assert.Equal(5m, items[0].FAmount);
            Assert.Equal("Item(b)", items[1].ItemKey);
            Assert.Equal(0m, items[1].FAmount);
        }
    }
}
