/*
 * Each fact builds customer plug-ins by class name and attaches them to a new list, bill or
 * dynamic-form proxy. It then fires one event and expects the exact exception that
 * AssertLicenceRefused checks. Every fact shares Create and AssertLicenceRefused, so a renamed
 * class or a changed message breaks them all at once.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    // Customer DANGAN (082 SYNEVO.DANGAN.ReportPlugIN, 083 SYNEVO.DANGAN.ServicePlugIN): each plug-in is
    // created by class name through the platform's loader and one of its events runs through the
    // platform's proxy, up to the customer licence check, whose stand-in always refuses.
    public class P082_SYNEVODANGANTests
    {
        /// <summary>
        /// The name is built from namespace, class and assembly, so every class passed here must be
        /// in the SYNEVO.DANGAN.ReportPlugIN namespace of the assembly with that name. A class that
        /// cannot be made fails at the NotNull check rather than later inside a proxy.
        /// </summary>
        private static AbstractDynamicFormPlugIn Create(string className)
        {
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "SYNEVO.DANGAN.ReportPlugIN." + className + ", SYNEVO.DANGAN.ReportPlugIN");
            Assert.NotNull(plugIn);
            return plugIn;
        }

        private static void AssertLicenceRefused(Action fire)
        {
            // Assert.Throws matches the exact type, so a subclass of Exception, or a
            // NullReferenceException raised before the licence check, fails the test.
            Exception ex = Assert.Throws<Exception>(fire);
            Assert.Equal("lic过期", ex.Message);
        }

        [Fact]
        public void ListPlugInsStopAtTheCustomerLicence()
        {
            ListViewPlugInProxy generating = new ListViewPlugInProxy();
            generating.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { Create("GeneratingDocuments") });
            AssertLicenceRefused(() => generating.FireBarItemClick(new BarItemClickEventArgs("", "", "SYNEVO_tbGenerate")));

            ListViewPlugInProxy visits = new ListViewPlugInProxy();
            visits.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { Create("NumberVisitsListPlugIN") });
            // Null initialize arguments pass only because the refusal comes first; any earlier use
            // of them would raise a different exception type.
            AssertLicenceRefused(() => visits.FireOnInitialize(new InitializeEventArgs(null)));

            ListViewPlugInProxy print = new ListViewPlugInProxy();
            print.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { Create("IntervenePrintListPlugin") });
            AssertLicenceRefused(() => print.FirePrepareNotePrintData(new PreparePrintDataEventArgs("", new DynamicObject[0])));
        }

        [Fact]
        public void BillPlugInsStopAtTheCustomerLicence()
        {
            BillViewPlugInProxy report = new BillViewPlugInProxy();
            // With both plug-ins registered, the assertion only proves that one of them refuses,
            // so the next proxy fires the rules plug-in on its own.
            report.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { Create("Report"), Create("YuYueGuiZeReportPlugIN") });
            AssertLicenceRefused(() => report.FireAfterBindData(EventArgs.Empty));

            BillViewPlugInProxy rules = new BillViewPlugInProxy();
            rules.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { Create("YuYueGuiZeReportPlugIN") });
            AssertLicenceRefused(() => rules.FireAfterBindData(EventArgs.Empty));

            BillViewPlugInProxy print = new BillViewPlugInProxy();
            print.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { Create("IntervenePrintPlugin") });
            AssertLicenceRefused(() => print.FirePrepareNotePrintData(new PreparePrintDataEventArgs("", new DynamicObject[0])));

            // This plug-in is called directly, without a proxy; the cast throws
            // InvalidCastException if the class is not a bill plug-in.
            AbstractBillPlugIn check = (AbstractBillPlugIn)Create("CheckAppointments");
            AssertLicenceRefused(() => check.AfterSave(new Kingdee.BOS.Core.Bill.PlugIn.Args.AfterSaveEventArgs()));
        }

        [Fact]
        public void TheSettlementFormStopsAtTheCustomerLicenceWhenItLoads()
        {
            // DynamicReport reads its Web API login settings when it is created; the server is this machine.
            System.Configuration.KeyValueConfigurationCollection settings = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings;
            // Only missing keys are added, so values already in the configuration are kept. The
            // url is a loopback address, so no outside server can answer.
            foreach (string key in new[] { "Dbid", "username", "password", "url" })
            {
                if (settings[key] == null)
                {
                    settings.Add(key, key == "url" ? "http://127.0.0.1:1/" : "test");
                }
            }
            DynamicFormViewPlugInProxy form = new DynamicFormViewPlugInProxy();
            form.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { Create("DynamicReport") });
            AssertLicenceRefused(() => form.FireOnLoad());
        }

        [Fact]
        public void TheAppointmentSummaryReportStopsAtTheCustomerLicenceBeforeItsColumns()
        {
            SysReportBaseService report = TypesContainer.CreateInstance<SysReportBaseService>(
                "SYNEVO.DANGAN.ServicePlugIN.SummaryAppointments, SYNEVO.DANGAN.ServicePlugIN");
            Assert.NotNull(report);
            // The filter passed in is null, and the exact-message check shows that nothing reads
            // it before the refusal.
            AssertLicenceRefused(() => report.GetReportHeaders(null));
        }
    }
}
