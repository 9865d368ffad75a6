using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.FileCompress.GZip;
using IxbeNo.Core.MFG.SFS.CloudMQ.Client;
using IxbeNo.Core.MFG.SFS.CloudMQ.Factory;
using IxbeNo.Core.Mobile;
using IxbeNo.Core.Mobile.Utils;
using Xunit;

namespace Enterprise.Tests
{
    public class P048_IxbeNoCoreTests
    {
        /// <summary>Unit conversion 10 x 2/3 at 2 decimals under the unit's round types (0 none, 1 round, 2 round up, 3 round down).</summary>
        [Fact]
        public void UnitConversionRoundsByTheUnitsRoundType()
        {
            UnitConvert convert = new UnitConvert { ConvertNumerator = 2, ConvertDenominator = 3, DestUnitPrecision = 2 };
            Assert.Equal(6.67m, convert.ConvertQty(10m, "1"));
            Assert.Equal(6.66m, convert.ConvertQty(10m, "0"));
            Assert.Equal(6.66m, convert.ConvertQty(10m, "3"));
            Assert.Equal(-6.67m, convert.ConvertQty(-10m, "3"));
            // 2.37 bags of 25 pieces: 59.25 pieces, rounded up to 60.
            UnitConvert bags = new UnitConvert { ConvertNumerator = 25, ConvertDenominator = 1, DestUnitPrecision = 0 };
            Assert.Equal(60m, bags.ConvertQty(2.37m, "2"));
            Assert.Equal(60m, bags.ConvertQtyByGivenPrecision(2.37m, 0, "2"));
        }

        /// <summary>Files packed into one .gz archive come back with their sub folders and contents.</summary>
        [Fact]
        public void GZipArchiveRoundTrips()
        {
            string root = Path.Combine(Path.GetTempPath(), "p048_" + Guid.NewGuid().ToString("N"));
            string src = Path.Combine(root, "src");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "物料清单 BOM", Encoding.UTF8);
            File.WriteAllBytes(Path.Combine(src, "sub", "b.bin"), Enumerable.Range(0, 5000).Select(i => (byte)(i % 7)).ToArray());
            try
            {
                GZipResult packed = GZipCompressHelper.Compress(src, Path.Combine(root, "zip"), "pack.gz");
                Assert.False(packed.HasErr, packed.ErrorMessages);
                Assert.Equal(2, packed.FileCount);
                Assert.True(packed.ZipFileSize < packed.TempFileSize);
                Assert.True(packed.TempFileDeleted);

                GZipResult unpacked = GZipCompressHelper.Decompress(Path.Combine(root, "zip"), Path.Combine(root, "out"), "pack.gz");
                Assert.False(unpacked.HasErr, unpacked.ErrorMessages);
                Assert.Equal("物料清单 BOM", File.ReadAllText(Path.Combine(root, "out", "a.txt"), Encoding.UTF8));
                Assert.Equal(File.ReadAllBytes(Path.Combine(src, "sub", "b.bin")), File.ReadAllBytes(Path.Combine(root, "out", "sub", "b.bin")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>The from clause of a statement: the master table first, each other table joined with its condition.</summary>
        [Fact]
        public void SqlTablesRenderAFromClause()
        {
            SqlTableItemCollection tables = new SqlTableItemCollection
            {
                new SqlTableItem { Name = "T_ENG_BOMCHILD", AliasName = "c", JoinTypeString = "left join", JoinOnString = "on c.FID = b.FID" },
                new SqlTableItem { Name = "T_ENG_BOM", AliasName = "b", IsMasterTable = true },
            };
            string from = string.Join(" ", tables.ToFromSqlString().Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            Assert.Equal("from T_ENG_BOM b left join T_ENG_BOMCHILD c on c.FID = b.FID", from);

            SqlVarItemCollection vars = new SqlVarItemCollection { new SqlVarItem(Kingdee.BOS.DatabaseType.MS_SQL_Server) { Name = "FSeqId" } };
            Assert.Equal("@FSeqId", vars["fseqid"].VarName);
        }

        /// <summary>More integer ids than the IN limit, with no parameter list to carry a table parameter, are written into the IN list.</summary>
        [Fact]
        public void ManyIdsWithoutAParameterListStayInTheInList()
        {
            string sql = Enumerable.Range(1, 150).ToList().GetMFGStringSqlWithCardinality(null, "t.FID");
            Assert.Equal(" AND  t.FID IN (" + string.Join(",", Enumerable.Range(1, 150)) + ")", sql);
        }

        /// <summary>A print message is sent by the print client, which addresses the print receiver; others by the ordinary client.</summary>
        [Fact]
        public void PrintMessagesUseThePrintSendClient()
        {
            Assert.IsType<SFSMQPrintSendClient>(SFSCloudMQFactory.GetSFSMQSendClient(true));
            Assert.IsNotType<SFSMQPrintSendClient>(SFSCloudMQFactory.GetSFSMQSendClient());
        }

        /// <summary>A mobile login failure is answered with code 101, next to the failure codes 102 to 108.</summary>
        [Fact]
        public void MobileLoginFailureAnswersCode101()
        {
            StringWriter writer = new StringWriter();
            HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(writer));
            HttpUtil.HandlerFailRespone(context, MobileEnums.HttpHandlerFailCode.LoginFail, "login");
            context.Response.Flush();
            Assert.Contains("\"Code\":101,", writer.ToString());
        }

        /// <summary>Numerals that start with the tens unit, and DataRow cells read as nullable or enum types.</summary>
        [Fact]
        public void NumeralsAndCellValuesConvert()
        {
            Assert.Equal(15, ConvertToNumber.Convert("十五"));
            Assert.Equal(100000, ConvertToNumber.Convert("十万"));
            Assert.Equal(321, ConvertToNumber.Convert("三百二十一"));

            System.Data.DataTable table = new System.Data.DataTable();
            table.Columns.Add("Q", typeof(int));
            System.Data.DataRow row = table.Rows.Add(3);
            Assert.Equal(3, IxbeNo.Core.MFG.EntityHelper.SysBclExtend.GetValue<int?>(row, "Q"));
            Assert.Equal(DayOfWeek.Wednesday, IxbeNo.Core.MFG.EntityHelper.SysBclExtend.GetValue(row, "Q", DayOfWeek.Monday));
        }

        /// <summary>A point without the last series value and a trailing point without a category still give valid JSON.</summary>
        [Fact]
        public void PointLineFileIsValidJson()
        {
            string dir = Path.Combine(Path.GetTempPath(), "p048_" + Guid.NewGuid().ToString("N"));
            var chart = new IxbeNo.Core.MFG.Chart.PointLineDescription { Title = "Load", CategoryAxis = "day" };
            chart.Series.Add(new IxbeNo.Core.MFG.Chart.PointLineSeries { Filed = "a", Name = "A", Color = "red" });
            chart.Series.Add(new IxbeNo.Core.MFG.Chart.PointLineSeries { Filed = "b", Name = "B", Color = "blue" });
            chart.Points.Add(new System.Collections.Generic.Dictionary<string, object> { { "day", "Mon" }, { "a", 1 }, { "b", 2 } });
            chart.Points.Add(new System.Collections.Generic.Dictionary<string, object> { { "day", "Tue" }, { "a", 3 } });
            chart.Points.Add(new System.Collections.Generic.Dictionary<string, object> { { "a", 9 } });
            try
            {
                IxbeNo.Core.MFG.Chart.ChartTool.GeneratePointLineFile(null, dir, "chart.json", chart);
                var json = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(dir, "chart.json")));
                Assert.Equal(2, json["dataSource"].Count());
                Assert.Equal(3, (int)json["dataSource"][1]["a"]);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private class OutQtyPlugIn : IxbeNo.Core.ExpectQty.AbstractExpectQtyPlugIn
        {
            public OutQtyPlugIn() : base("OUT", "SAL_SaleOrder") { }

            protected override string PrepareExpectQtyQuerySql() { return "SELECT * FROM T_SAL_ORDERENTRY"; }
        }

        /// <summary>Write-back fields from two tables, both without an alias, join under different aliases.</summary>
        [Fact]
        public void ExpectQtyWriteBackTablesGetOwnAliases()
        {
            var parameter = (IxbeNo.Core.ExpectQty.ExpectQtySystemParameter)Activator.CreateInstance(typeof(IxbeNo.Core.ExpectQty.ExpectQtySystemParameter), true);
            parameter.ExpectOutQtyBillSettings.Add(new IxbeNo.Core.ExpectQty.ExpectQtySystemParameter.ExpectQtyBillSetting
            {
                Bill = "SAL_SaleOrder", ExpectType = "OUT", BillStatus = "AUDIT",
                WriteBackField1 = new IxbeNo.Core.ExpectQty.ExpectQtySystemParameter.DbFieldTableSuffixPKey("FSTOCKOUTQTY", "T_SAL_ORDERENTRY_R", "", "FENTRYID", "FStockOutQty"),
                WriteBackField2 = new IxbeNo.Core.ExpectQty.ExpectQtySystemParameter.DbFieldTableSuffixPKey("FDELIQTY", "T_SAL_ORDERENTRY_D", "", "FENTRYID", "FDeliQty"),
            });
            string sql = new OutQtyPlugIn { ExpectSystemParameter = parameter }.GetQueryExpectQtySql();
            Assert.Contains("INNER JOIN T_SAL_ORDERENTRY_R AS T9 ON T9.FENTRYID", sql);
            Assert.Contains("INNER JOIN T_SAL_ORDERENTRY_D AS T91 ON T91.FENTRYID", sql);
            Assert.Contains("T9.FSTOCKOUTQTY AS FWriteBackField1,T91.FDELIQTY AS FWriteBackField2", sql);
        }
    }
}
