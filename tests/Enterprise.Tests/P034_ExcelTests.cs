using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Kingdee.BOS.Excel;
using Xunit;

namespace Enterprise.Tests
{
    public class P034_ExcelTests
    {
        [Fact]
        public void Explore()
        {
            var dir = Path.Combine(Path.GetTempPath(), "p034_" + Guid.NewGuid().ToString("N"));
            var p = new ExcelBuildParameter();
            var h = new ExcelHeader2(3); var hr = new ExcelRow2(3); hr[0]="Name"; hr[1]="Qty"; hr[2]="Note"; h.Rows.Add(hr);
            var r1 = new ExcelRow2(3); r1[0]="a"; r1[1]="12.50"; r1[2]="=1+1"; r1.SetCellStyle(1, new CellStyle{CellType=ExcelCellType.Numeric, Format="0.00"});
            p.AddSheetBuildParameter(2, "Data/2024", h, null, () => new GetRowsResult2{ Rows = new List<IExcelRow2>{ r1 }, HasNext = false});
            p.AddSheetBuildParameter(1, "Data2024", h, null, () => new GetRowsResult2{ Rows = new List<IExcelRow2>{ r1 }, HasNext=false });
            var b = ExcelBuilder2.GetNewInstance("book"); b.OutputDiretory = dir;
            var br = b.Build(p);
            var o = new List<string>{ br.Success + " " + br.Message + " nosheet=" + br.NoSheet };
            var dt = new ExcelReader(dir + "/book.xlsx").ReadSheet("Data2024_1", 0, 1);
            o.Add(dt.TableName + " cols=" + string.Join("|", dt.Columns.Cast<DataColumn>().Select(c=>c.ColumnName)));
            foreach (DataRow r in dt.Rows) o.Add(string.Join("|", r.ItemArray.Select(x => x + ":" + x.GetType().Name)));
            File.WriteAllLines("/tmp/scratch/p34.txt", o);
        }
    }
}
