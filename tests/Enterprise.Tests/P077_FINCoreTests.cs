using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Match.Object;
using IxbeNo.FIN.Core.Expressions.Data;
using IxbeNo.FIN.Core.Expressions.Filter;
using IxbeNo.FIN.Core.Extensions;
using IxbeNo.FIN.Core.OrmEntity;
using IxbeNo.FIN.Core.Voucher;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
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

        /// <summary>A head entity with the given fields, for the formula and filter interpreters.</summary>
        private static BusinessInfo P077Head(params Field[] fields)
        {
            BusinessInfo info = new BusinessInfo();
            info.Add(new Kingdee.BOS.Core.Metadata.FormElement.Form(Appearance.FORM_KEY) { Id = "P077_BILL", ElementType = 100 });
            info.Add(new HeadEntity("FBillHead"));
            foreach (Field field in fields)
            {
                field.EntityKey = "FBillHead";
                info.Add(field);
            }
            return info;
        }

        /// <summary>A data formula multiplies before it adds, subtracts left to right, and keeps a field added to a bracketed sum.</summary>
        [Fact]
        public void DataFormulaKeepsPrecedenceOrderAndOuterFields()
        {
            BusinessInfo info = P077Head(new DecimalField { Key = "FA", PropertyName = "A" }, new DecimalField { Key = "FB", PropertyName = "B" }, new DecimalField { Key = "FC", PropertyName = "C" });
            DynamicObjectType type = new DynamicObjectType("P077Amounts");
            foreach (string name in new[] { "A", "B", "C" })
            {
                type.RegisterSimpleProperty(name, typeof(decimal));
            }
            DynamicObject row = new DynamicObject(type);
            row["A"] = 10m;
            row["B"] = 3m;
            row["C"] = 2m;

            Assert.Equal(32m, DataInterpreter.GetDataExpressions("FA*FB+FC", info).GetData(row, 0));
            Assert.Equal(5m, DataInterpreter.GetDataExpressions("FA-FB-FC", info).GetData(row, 0));
            Assert.Equal(17m, DataInterpreter.GetDataExpressions("FC+(FA+FB+FC)", info).GetData(row, 0));
        }

        /// <summary>Brackets and connectives inside a quoted value are text, and an empty date compares as empty text.</summary>
        [Fact]
        public void FilterReadsQuotedTextAsTextAndComparesAnEmptyField()
        {
            BusinessInfo info = P077Head(new TextField { Key = "FName", PropertyName = "Name" }, new DateField { Key = "FDate", PropertyName = "Date" });
            DynamicObjectType type = new DynamicObjectType("P077Names");
            type.RegisterSimpleProperty("Name", typeof(string));
            type.RegisterSimpleProperty("Date", typeof(DateTime?));
            DynamicObject row = new DynamicObject(type);
            row["Name"] = "a(b";

            Assert.True(FilterInterpreter.GetFilterExpressions("FName = 'a(b'", info).Result(row, 0));
            row["Name"] = "x and y and z";
            Assert.True(FilterInterpreter.GetFilterExpressions("(FName = 'x and y and z')", info).Result(row, 0));
            Assert.False(FilterInterpreter.GetFilterExpressions("FDate > '2024-01-01'", info).Result(row, 0));
        }

        /// <summary>Wrapping the compared fields in IsNull leaves an escaped quote inside its literal.</summary>
        [Fact]
        public void NotEqualCriteriaKeepsAnEscapedQuote()
        {
            Assert.Equal(" IsNull(FName ,' ')<> 'O''Neil'", "FName <> 'O''Neil'".HandleNotEqualCreteria());
        }

        /// <summary>An account range with only one bound set keeps that bound when the other is null.</summary>
        [Fact]
        public void AccountRangeKeepsTheBoundThatIsSet()
        {
            Assert.Equal(" AND FNUMBER >= '1002'", FilterString.GetFilterStringByAccountNumber("1002", null));
            Assert.Equal(" AND (FNUMBER <= '1002' OR FNUMBER like '1002.%')", FilterString.GetFilterStringByAccountNumber(null, "1002"));
        }

        /// <summary>Check entries whose descriptions differ only in case are one member of a set.</summary>
        [Fact]
        public void CheckEntriesEqualButForCaseAreOneSetMember()
        {
            var entries = new HashSet<CheckEntry>();
            foreach (string description in new[] { "Cost Diff", "cost diff" })
            {
                entries.Add(new CheckEntry(new DynamicObject(CheckEntry.CheckEntityType)) { Description = description });
            }
            Assert.Single(entries);
        }

        /// <summary>A match configuration is keyed by FID, not by its max match count.</summary>
        [Fact]
        public void MatchConfigurationIsKeyedById()
        {
            DynamicObject config = new DynamicObject(AP_MatchConfig.IdProperty.ReflectedType);
            AP_MatchConfig.IdProperty.SetValue(config, 5L);
            AP_MatchConfig.FMatchMaxCountProperty.SetValue(config, 3L);
            Assert.Equal(5L, OrmUtils.GetPrimaryKeyValue(config));
        }

        /// <summary>Setting the write-off name and sequence marks them changed, so a save writes them.</summary>
        [Fact]
        public void WriteOffSettingsAreMarkedChangedWhenSet()
        {
            var locale = new MatchFieldConfigLocale { ShowWriteOffName = "Paid" };
            var config = new IxbeNo.FIN.Core.Object.MatchFieldConfig { ShowSeqWriteOff = 2 };
            Assert.Contains(locale.DataEntityState.GetDirtyProperties(), p => p.Name == "ShowWriteOffName");
            Assert.Contains(config.DataEntityState.GetDirtyProperties(), p => p.Name == "ShowSeqWriteOff");
        }

        /// <summary>A factor key with a "$" in it is replaced by its value in the account filter.</summary>
        [Fact]
        public void AFactorKeyIsReplacedByItsValueInTheAccountFilter()
        {
            var map = new IxbeNo.FIN.Core.VchTemplateAcctMapInfor { AccountFilter = "FNUMBER = $700" };
            map.Factor = new List<IxbeNo.FIN.Core.VchTemplateAcctFactorInfor> { new IxbeNo.FIN.Core.VchTemplateAcctFactorInfor { FactorKey = "$700", FactorValue = "'1002'" } };
            Assert.Equal("FNUMBER = '1002'", map.AccountFilterExt.Trim());
        }
    }
}
