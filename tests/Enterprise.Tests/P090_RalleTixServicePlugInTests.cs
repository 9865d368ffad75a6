using System;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    // Customer RalleTix operation service plug-ins (090): created by class name through the platform's
    // loader; their save-transaction events stop at the customer licence check (its stand-in refuses).
    public class P090_RalleTixServicePlugInTests
    {
        private static AbstractOperationServicePlugIn Create(string className)
        {
            AbstractOperationServicePlugIn plugIn = TypesContainer.CreateInstance<AbstractOperationServicePlugIn>(
                "SYNEVO.RalleTix.ServicePlugIN." + className + ", SYNEVO.RalleTix.ServicePlugIN");
            Assert.NotNull(plugIn);
            return plugIn;
        }

        [Fact]
        public void SaveTransactionsStopAtTheCustomerLicenceBeforeAnyWrite()
        {
            // CourseServicePlugIn reads its Web API login settings when it is created; the server is this machine.
            System.Configuration.KeyValueConfigurationCollection settings = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings;
            foreach (string key in new[] { "Dbid", "username", "password", "url" })
            {
                if (settings[key] == null)
                {
                    settings.Add(key, key == "url" ? "http://127.0.0.1:1/" : "test");
                }
            }

            Exception course = Assert.Throws<Exception>(() => Create("CourseServicePlugIn").EndOperationTransaction(new EndOperationTransactionArgs(new DynamicObject[0])));
            Assert.Equal("lic过期", course.Message);

            Exception submit = Assert.Throws<Exception>(() => Create("SubmitAudit").AfterExecuteOperationTransaction(new AfterExecuteOperationTransaction(new ExtendedDataEntity[0])));
            Assert.Equal("lic过期", submit.Message);
        }
    }
}
