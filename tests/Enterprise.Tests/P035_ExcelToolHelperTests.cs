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
    }
}
