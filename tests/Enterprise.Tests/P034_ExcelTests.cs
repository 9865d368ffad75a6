/*
 * Tests Excel export and import by writing real workbooks and reading them back. ExcelBuilder2
 * builds each sheet from a header, fixed rows and a row-producing callback, and the saved xlsx is
 * reopened with NPOI's XSSFWorkbook or ExcelReader to check sheet names, cell types and values.
 * The import tests write workbooks either with NPOIExcelHelper.ExportExcelFile or with raw NPOI
 * through SaveWorkbook. They then read them with NPOIExcelHelper.ReadFromFile, including a loop
 * that reads in batches driven by one ImportBatchParameterBase. xUnit makes a new instance for
 * every test, so each test gets its own temporary directory, and Dispose removes it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Excel;
using Kingdee.BOS.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Enterprise.Tests
{
    public class P034_ExcelTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format gives a directory name that is unique per test instance, so runs
        /// cannot see each other's workbooks. The path is only computed here: the builder,
        /// SaveWorkbook and the batch test are what put files under it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "p034_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // A test may never create the directory, hence the existence check; the recursive flag
            // removes every workbook written inside it.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>
        /// Builds a row with one cell per argument, set by position, so Row("a", null) gives two
        /// cells with the second left null.
        /// </summary>
        private static ExcelRow2 Row(params object[] values)
        {
            var row = new ExcelRow2(values.Length);
            for (int i = 0; i < values.Length; i++) row[i] = values[i];
            return row;
        }

        /// <summary>
        /// Wraps fixed rows in the callback shape the builder expects: each call returns a new list
        /// over the same rows, with no break or remove flag set.
        /// </summary>
        private static Func<GetRowsResult2> Rows(params IExcelRow2[] rows)
        {
            return () => new GetRowsResult2 { Rows = rows.ToList() };
        }

        [Fact]
        public void AWorkbookIsWrittenSheetBySheetAndReadBack()
        {
            var header = new ExcelHeader2(3);
            header.Rows.Add(Row("Name", "Qty", "Note"));
            // The quantity is given as text but styled numeric just below, and the note looks like
            // a formula; the assertions expect a number and plain text back.
            var data = Row("bolt", "12.50", "=1+1");
            data.SetCellStyle(1, new CellStyle { CellType = ExcelCellType.Numeric, Format = "0.00" });
            var parameter = new ExcelBuildParameter();
            // This sheet has index 2, a name containing '/', a fixed "total" row and the bolt row
            // from its callback.
            parameter.AddSheetBuildParameter(2, "Stock/2024", header, new List<IExcelRow2> { Row("total", "12.5", null) }, Rows(data));
            // This sheet has index 1 and the same name without the '/', so after the '/' is
            // removed the two names collide.
            parameter.AddSheetBuildParameter(1, "Stock2024", header, null, Rows(Row("nut", "3", "")));
            var builder = ExcelBuilder2.GetNewInstance("book");
            builder.OutputDiretory = dir;

            BuildResult result = builder.Build(parameter);

            Assert.True(result.Success, result.Message);
            // The illegal '/' is dropped, the clashing name takes its index, and sheets follow their indexes.
            var wb = new XSSFWorkbook(Path.Combine(dir, "book.xlsx"));
            // Reads the sheet names in workbook order, from position 0 to NumberOfSheets - 1.
            Assert.Equal(new[] { "Stock2024_1", "Stock2024" }, Enumerable.Range(0, wb.NumberOfSheets).Select(i => wb.GetSheetName(i)));
            // The sheet now named "Stock2024" holds the bolt data, that is the index-2 sheet: row
            // 0 is its header and row 1 is the bolt row.
            ICell qty = wb.GetSheet("Stock2024").GetRow(1).GetCell(1);
            Assert.Equal(CellType.Numeric, qty.CellType);
            Assert.Equal("0.00", qty.CellStyle.GetDataFormatString());
            Assert.Equal(CellType.String, wb.GetSheet("Stock2024").GetRow(1).GetCell(2).CellType); // text, not a formula
            // The NPOI workbook is closed before ExcelReader opens the same file again.
            wb.Close();
            DataTable table = new ExcelReader(Path.Combine(dir, "book.xlsx")).ReadSheet("Stock2024", 0, 1);
            Assert.Equal(new[] { "Name", "Qty", "Note" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Callback rows come before the fixed "total" row. The numeric "12.50" reads back as
            // "12.5", and the null note reads back as an empty string.
            Assert.Equal(new[] { "bolt|12.5|=1+1", "total|12.5|" }, table.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
        }

        [Fact]
        public void ExportingAgainUnderTheSameNameReplacesTheWholeEarlierWorkbook()
        {
            var builder = ExcelBuilder2.GetNewInstance("again");
            builder.OutputDiretory = dir;
            // The first export writes 300 rows and the second writes 1. If the file were
            // overwritten in place, rows 1 to 299 would survive, so a single row read back shows
            // the whole workbook was replaced.
            foreach (int count in new[] { 300, 1 })
            {
                var parameter = new ExcelBuildParameter();
                // The random second column makes every export's contents differ.
                parameter.AddSheetBuildParameter(0, "S", null, null, Rows(Enumerable.Range(0, count).Select(i => (IExcelRow2)Row("row" + i, Guid.NewGuid().ToString())).ToArray()));
                Assert.True(builder.Build(parameter).Success);
            }

            DataTable table = new ExcelReader(Path.Combine(dir, "again.xlsx")).ReadSheet("S", 0, 0);
            Assert.Equal("row0", Assert.Single(table.Rows.Cast<DataRow>())[0]);
        }

        [Fact]
        public void ABrokenOffOrEmptiedExportWritesNoFile()
        {
            var broken = new ExcelBuildParameter();
            // The callback only sets IsBreak and returns no rows.
            broken.AddSheetBuildParameter(0, "A", null, null, () => new GetRowsResult2 { IsBreak = true });
            var removed = new ExcelBuildParameter();
            // The callback only sets RemoveSheet, which leaves the workbook with no sheet.
            removed.AddSheetBuildParameter(0, "A", null, null, () => new GetRowsResult2 { RemoveSheet = true });
            var builder = ExcelBuilder2.GetNewInstance("none");
            builder.OutputDiretory = dir;

            // Both builds use the same builder and file name; neither may leave "none.xlsx"
            // behind.
            BuildResult b = builder.Build(broken), r = builder.Build(removed);

            Assert.True(b.Success && b.IsBreak);
            Assert.True(r.Success && r.NoSheet);
            Assert.False(File.Exists(Path.Combine(dir, "none.xlsx")));
        }

        [Fact]
        public void AnImportIsReadInBatchesThatNeverSplitADocument()
        {
            var ds = new DataSet();
            // The read-back table name is expected to be the part after '#', "(FBillHead)", as the
            // final assertion shows.
            DataTable bill = ds.Tables.Add("Bill#(FBillHead)");
            DataTable other = ds.Tables.Add("Other");
            bill.Columns.Add(); bill.Columns.Add(); other.Columns.Add(); other.Columns.Add();
            // The first two rows are the field-key and caption rows. The row with an empty number
            // continues document A, and the two B rows share a number, so each pair must land in
            // the same batch.
            foreach (var r in new[] { "FNumber,FQty", "Number,Qty", "A,1", ",2", "B,3", "B,4", "C,5", "D,6" }) bill.Rows.Add(r.Split(','));
            // The blank row ends the read of this sheet, so "x2,y2" is never returned.
            foreach (var r in new[] { "FX,FY", "X,Y", "x1,y1", ",", "x2,y2" }) other.Rows.Add(r.Split(','));
            string file = Path.Combine(dir, "in.xlsx");
            Directory.CreateDirectory(dir);
            NPOIExcelHelper.ExportExcelFile(ds, file);

            // Six data rows exceed a MaxImportCount of 3, so the read is expected to throw instead
            // of returning a partial batch.
            Assert.Throws<KDException>(() => NPOIExcelHelper.ReadFromFile(new ImportBatchParameterBase(file, 2, 2, 0) { MaxImportCount = 3 }));

            var param = new ImportBatchParameterBase(file, 2, 2, 0);
            var batches = new List<string>();
            // Every ReadFromFile call moves this same parameter forward and clears IsContinue
            // after the last batch; a fresh parameter on each pass would start from the top again.
            while (param.IsContinue)
            {
                DataSet read = NPOIExcelHelper.ReadFromFile(param);
                batches.Add(string.Join(" ; ", read.Tables.Cast<DataTable>().Select(t => t.TableName + ":" + string.Join(" ", t.Rows.Cast<DataRow>().Select(r => string.Join("/", r.ItemArray))))));
            }
            // The other sheet is read once, up to its first blank row; the batch sheet in pieces of about two rows.
            Assert.Equal(new[] { "(FBillHead):A/1 /2 ; Other:x1/y1", "(FBillHead):B/3 B/4", "(FBillHead):C/5 D/6" }, batches);
        }

        /// <summary>
        /// Creates the directory, lets the caller fill a new workbook, writes it to the named file
        /// and returns the full path.
        /// </summary>
        private string SaveWorkbook(string name, Action<XSSFWorkbook> fill)
        {
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, name);
            var wb = new XSSFWorkbook();
            fill(wb);
            using (var fs = File.Create(file)) wb.Write(fs);
            return file;
        }

        [Fact]
        public void ASheetWithANumberAndARepeatedNameInItsHeaderIsRead()
        {
            string file = SaveWorkbook("header.xlsx", wb =>
            {
                ISheet sheet = wb.CreateSheet("S");
                IRow header = sheet.CreateRow(0), row = sheet.CreateRow(1);
                header.CreateCell(0).SetCellValue("Name");
                // A numeric header cell is expected to become the column name "2024".
                header.CreateCell(1).SetCellValue(2024);
                // The repeated "Name" cannot be a second column name in a DataTable, so the reader
                // is expected to fall back to "Column1".
                header.CreateCell(2).SetCellValue("Name");
                row.CreateCell(0).SetCellValue("bolt");
                row.CreateCell(1).SetCellValue(3);
                row.CreateCell(2).SetCellValue("x");
            });

            DataTable table = new ExcelReader(file).ReadSheet("S", 0, 1);

            Assert.Equal(new[] { "Name", "2024", "Column1" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("bolt|3|x", string.Join("|", Assert.Single(table.Rows.Cast<DataRow>()).ItemArray));
        }

        [Fact]
        public void AnImportWorkbookWithABlankSheetIsRead()
        {
            string file = SaveWorkbook("blank.xlsx", wb =>
            {
                ISheet sheet = wb.CreateSheet("Other");
                foreach (var r in new[] { "FX,FY", "X,Y", "x1,y1" })
                {
                    // Rows are created one after another from 0, so the physical row count is
                    // always the next free row index.
                    IRow row = sheet.CreateRow(sheet.PhysicalNumberOfRows);
                    string[] values = r.Split(',');
                    for (int i = 0; i < values.Length; i++) row.CreateCell(i).SetCellValue(values[i]);
                }
                // The empty sheet must neither fail the read nor add a table, as Assert.Single
                // below requires.
                wb.CreateSheet("Sheet2");
            });

            DataSet read = NPOIExcelHelper.ReadFromFile(new ImportBatchParameterBase(file, 2, 2, 0));

            DataTable other = Assert.Single(read.Tables.Cast<DataTable>());
            Assert.Equal("Other:x1/y1", other.TableName + ":" + string.Join(" ", other.Rows.Cast<DataRow>().Select(r => string.Join("/", r.ItemArray))));
        }
    }
}
