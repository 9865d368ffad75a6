using System.Collections.Generic;
using System.Linq;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Match.Object;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P077_FINCoreTests
    {
        /// <summary>
        /// AR/AP matching over the rows of the match query: rows are grouped by bill (FId) into amount-match
        /// objects; an expense bill of 100 matched 60 and then 60 again takes only the 40 still open, and its
        /// state, open amount and "can still be matched" flag are written back into the row.
        /// </summary>
        [Fact]
        public void AmountMatchCapsAtTheOpenAmountAndClosesTheBill()
        {
            DynamicObjectType rowType = new DynamicObjectType("MatchRow");
            rowType.RegisterSimpleProperty("FId", typeof(long));
            rowType.RegisterSimpleProperty("FMatchFieldName", typeof(string));
            rowType.RegisterSimpleProperty("FIsExpenseBill", typeof(string));
            rowType.RegisterSimpleProperty("FFromId", typeof(string));
            foreach (string key in new[] { "FMatchAmount", "FMaxMatchAmount", "FJOINAMOUNT", "FWriteMatchAmount", "FNOTMatchAmount", "FTheMatchAmount", "FHadMatchAmountFor", "FMatchNoTaxAmount" })
            {
                rowType.RegisterSimpleProperty(key, typeof(decimal));
            }
            rowType.RegisterSimpleProperty("FWRITTENOFFSTATUS", typeof(string));
            rowType.RegisterSimpleProperty("FTheIsMatch", typeof(string));

            DynamicObjectCollection rows = new DynamicObjectCollection(rowType);
            foreach (long id in new long[] { 7, 7, 9 })
            {
                DynamicObject row = new DynamicObject(rowType);
                row["FId"] = id;
                row["FMatchFieldName"] = "FMatchAmount";
                row["FIsExpenseBill"] = "1";
                row["FFromId"] = "AP_Payable";
                row["FMatchAmount"] = 100m;
                row["FMaxMatchAmount"] = 100m;
                row["FWRITTENOFFSTATUS"] = "A";
                row["FTheIsMatch"] = "1";
                rows.Add(row);
            }

            Dictionary<long, List<MatchBillData>> bills = MatchBillData.Create(rows);
            Assert.Equal(new long[] { 7, 9 }, bills.Keys.OrderBy(k => k).ToArray());
            Assert.Equal(2, bills[7].Count);
            MatchBillData bill = bills[9].Single();
            Assert.IsType<AmountMatchBillData>(bill);
            bill.IsWriteAmount = true;

            bill.AddTheMatchAmount(60m);
            Assert.Equal("B", bill.MatchState);
            Assert.Equal(40m, bill.NoWriteMatchAmount);
            Assert.True(bill.TheIsMatch);

            bill.AddTheMatchAmount(60m);
            Assert.Equal(40m, bill.TheMatchAmount);
            Assert.Equal(100m, bill.JoinAmount);
            Assert.Equal(100m, bill.WriteMatchAmount);
            Assert.Equal(0m, bill.NoWriteMatchAmount);
            Assert.Equal("C", rows[2]["FWRITTENOFFSTATUS"]);
            Assert.Equal("0", rows[2]["FTheIsMatch"]);

            // Undoing the second match reopens the bill.
            bill.IsMatch = false;
            bill.AddTheMatchAmount(40m);
            Assert.Equal(60m, bill.JoinAmount);
            Assert.Equal("B", bill.MatchState);
            Assert.True(bill.TheIsMatch);
        }
    }
}
