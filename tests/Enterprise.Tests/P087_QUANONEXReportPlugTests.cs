/*
 * Drives the calendar bill plug-in through a bill view proxy whose view and model are Castle
 * interface proxies backed by one BillViewRecorder. Each fact fills the recorder's status, year
 * and data, opens the plug-in with Open, fires the button and reads back the errors. The first
 * fact checks the two refusals; the second checks that a year of entry rows replaces what the grid
 * held.
 */
using System;
using System.Collections.Generic;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P087_QUANONEXReportPlugTests
    {
        // A bill view as the plug-in sees it: open status, the year field, the bill's data and the messages it shows.
        private sealed class BillViewRecorder : IInterceptor
        {
            /// <summary>
            /// Left at the constructor's status, this parameter passes the add-new check: the
            /// second fact, which sets no status, gets the year message instead.
            /// </summary>
            public BillOpenParameter OpenParameter = new BillOpenParameter("SYNEVO_Cust_Calendar", null);
            public object Year;
            public DynamicObject DataObject;
            public readonly List<string> Errors = new List<string>();
            public readonly List<string> Updated = new List<string>();
            public object Model;

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "get_OpenParameter": invocation.ReturnValue = this.OpenParameter; break;
                    case "get_Model": invocation.ReturnValue = this.Model; break;
                    // Only FYear is answered; any other field reads null.
                    case "GetValue": invocation.ReturnValue = "FYear".Equals(invocation.Arguments[0]) ? this.Year : null; break;
                    case "get_DataObject": invocation.ReturnValue = this.DataObject; break;
                    case "ShowErrMessage": this.Errors.Add((string)invocation.Arguments[0]); break;
                    case "UpdateView": this.Updated.Add((string)invocation.Arguments[0]); break;
                    default:
                        Type t = invocation.Method.ReturnType;
                        // Castle needs a value for a value-type return, so those get their type's
                        // default; void methods and reference returns get null.
                        invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
                        break;
                }
            }
        }

        private static BillViewPlugInProxy Open(BillViewRecorder recorder)
        {
            ProxyGenerator generator = new ProxyGenerator();
            // Model and view share this recorder, so the view's Model getter returns the model
            // proxy, and its GetValue calls land in the same switch.
            recorder.Model = generator.CreateInterfaceProxyWithoutTarget<IBillModel>(recorder);
            IBillView view = generator.CreateInterfaceProxyWithoutTarget<IBillView>(recorder);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "SYNEVO.QUANONEX.ReportPlug.CalendarInsetReportPlug, SYNEVO.QUANONEX.ReportPlug");
            Assert.IsType<Kingdee.BOS.Core.Bill.PlugIn.AbstractBillPlugIn>(plugIn, exactMatch: false);
            plugIn.SetContext(new Context(), view);
            BillViewPlugInProxy proxy = new BillViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });
            return proxy;
        }

        [Fact]
        public void TheCalendarButtonRefusesOutsideAddNewAndWithoutAYear()
        {
            BillViewRecorder viewing = new BillViewRecorder();
            viewing.OpenParameter.Status = OperationStatus.VIEW;
            viewing.Year = "2024";
            // The facts use both FBUTTON and FButton and both reach the handler, so the key is
            // compared without regard to case.
            Open(viewing).FireButtonClick(new ButtonClickEventArgs("FBUTTON", ""));
            Assert.Equal(new[] { "仅新增状态下可用！" }, viewing.Errors);

            BillViewRecorder noYear = new BillViewRecorder();
            // A year of one space counts as empty.
            noYear.Year = " ";
            Open(noYear).FireButtonClick(new ButtonClickEventArgs("FButton", ""));
            Assert.Equal(new[] { "年份不能为空！" }, noYear.Errors);
        }

        [Fact]
        public void TheCalendarButtonFillsOneRowPerDayOfTheYearWithWeekendsAsRestDays()
        {
            DynamicObjectType entryType = new DynamicObjectType("CalendarEntry");
            entryType.RegisterSimpleProperty("FDate", typeof(string));
            entryType.RegisterSimpleProperty("FDateType", typeof(int));
            DynamicObjectType billType = new DynamicObjectType("Calendar");
            billType.RegisterCollectionProperty("SYNEVO_Cust_CalendarEntry", entryType);
            // The year is given as a date; only its year, 2024, drives the rows.
            BillViewRecorder adding = new BillViewRecorder { Year = "2024-06-01", DataObject = new DynamicObject(billType) };
            DynamicObjectCollection rows = (DynamicObjectCollection)adding.DataObject["SYNEVO_Cust_CalendarEntry"];
            // This row is gone afterwards, because exactly 366 rows remain for a 366-day year.
            rows.Add(new DynamicObject(entryType));

            try
            {
                // The rows are filled before the later call fails, so the exception is swallowed
                // and the rows are still checked.
                Open(adding).FireButtonClick(new ButtonClickEventArgs("FButton", ""));
            }
            catch (Exception)
            {
                // The reference data load goes to the application server, which is not there in a test.
            }

            Assert.Empty(adding.Errors);
            Assert.Equal(366, rows.Count);
            Assert.Equal("2024-01-01", rows[0]["FDate"]);
            Assert.Equal("2024-12-31", rows[365]["FDate"]);
            // 1 marks a weekday and 2 a weekend day. 1 January 2024 is a Monday, so rows 5 and 6
            // are Saturday the 6th and Sunday the 7th.
            Assert.Equal(1, rows[0]["FDateType"]);   // Monday
            Assert.Equal(2, rows[5]["FDateType"]);   // Saturday 6 January
            Assert.Equal(2, rows[6]["FDateType"]);   // Sunday 7 January
        }
    }
}
