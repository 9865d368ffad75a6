/*
 * Tests ExcelHelper by writing an xlsx to a temp file and reading it back with ReadFromFile, then
 * looking up values by column name. Every export follows BeginExport, AddSheet, the data-writing
 * calls, then EndExport with the target path. ExportAndReadBack shares that sequence, the
 * read-back and the cleanup, and takes only the data-writing step as a callback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Kingdee.BOS.ExcelToolHelper;
using Xunit;

namespace Enterprise.Tests
{
    public class P035_ExcelToolHelperTests
    {
        [Fact]
        public void ATableExportedToXlsxIsReadBackUnderItsColumnNames()
        {
            DataTable table = new DataTable("Orders");
            table.Columns.Add("FBillNo", typeof(string));
            table.Columns.Add("FQty", typeof(string));
            table.Rows.Add("SO-001", "12");
            table.Rows.Add("SO-002", "7");
            // A GUID-based temp name keeps runs apart; the finally block deletes the file even
            // when an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), "p035_" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                using (ExcelHelper writer = new ExcelHelper())
                {
                    writer.BeginExport();
                    writer.AddSheet("Orders");
                    writer.FillColumnName(new List<string> { "FBillNo", "FQty" });
                    writer.ExportToFile(table);
                    writer.EndExport(path, ExcelSaveFileType.XLSX);
                }

                DataSet read;
                using (ExcelHelper reader = new ExcelHelper())
                {
                    // The rows come back keyed by the names FillColumnName wrote, and only two
                    // rows are counted, so the header row is not returned as data.
                    read = reader.ReadFromFile(path, 1, 0);
                }
                DataTable sheet = read.Tables[0];
                Assert.Equal(2, sheet.Rows.Count);
                Assert.Equal("SO-001", Convert.ToString(sheet.Rows[0]["FBillNo"]));
                Assert.Equal("7", Convert.ToString(sheet.Rows[1]["FQty"]));
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static DataTable ExportAndReadBack(Action<ExcelHelper> export)
        {
            string path = Path.Combine(Path.GetTempPath(), "p035_" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                using (ExcelHelper writer = new ExcelHelper())
                {
                    writer.BeginExport();
                    writer.AddSheet("Orders");
                    export(writer);
                    writer.EndExport(path, ExcelSaveFileType.XLSX);
                }
                using (ExcelHelper reader = new ExcelHelper())
                {
                    // The table is already loaded in memory when it is returned, so disposing the
                    // reader and deleting the file afterwards leave it intact.
                    return reader.ReadFromFile(path, 1, 0).Tables[0];
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ADecimalColumnIsExportedWithoutAFormView()
        {
            DataTable table = new DataTable("Orders");
            table.Columns.Add("FBillNo", typeof(string));
            table.Columns.Add("FAmount", typeof(decimal));
            table.Rows.Add("SO-001", 12.5m);
            table.Rows.Add("SO-002", 3m);
            // Only FAmount carries a column type, decimal; FBillNo is left without one.
            var fields = new List<Kingdee.BOS.Core.Report.ExcelField>
            {
                new Kingdee.BOS.Core.Report.ExcelField { FieldName = "FBillNo", Caption = "FBillNo" },
                new Kingdee.BOS.Core.Report.ExcelField { FieldName = "FAmount", Caption = "FAmount", ColumnType = typeof(decimal) }
            };

            DataTable sheet = ExportAndReadBack(writer =>
            {
                writer.FillColumnName(new List<string> { "FBillNo", "FAmount" });
                writer.ExportToFile(fields, table);
            });

            Assert.Equal(2, sheet.Rows.Count);
            // The decimal 12.5m is expected to read back as the text "12.5".
            Assert.Equal("12.5", Convert.ToString(sheet.Rows[0]["FAmount"]));
        }

        [Fact]
        public void ATableWrittenFromAStartColumnHasItsHeaderAboveItsData()
        {
            DataTable table = new DataTable("Orders");
            table.Columns.Add("FBillNo", typeof(string));
            table.Columns.Add("FQty", typeof(string));
            table.Rows.Add("SO-001", "12");
            table.Rows.Add("SO-002", "7");

            // No FillColumnName call is made here, so the header the reader names its columns from
            // must be written by TableToExcel itself.
            DataTable sheet = ExportAndReadBack(writer => writer.TableToExcel(table, true, 0, 1));

            Assert.Equal(2, sheet.Rows.Count);
            Assert.Equal("SO-001", Convert.ToString(sheet.Rows[0]["FBillNo"]));
            Assert.Equal("7", Convert.ToString(sheet.Rows[1]["FQty"]));
        }
    }
}
