using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using Xunit;

namespace Enterprise.Tests
{
    public class P022_MFGAppTests
    {
        [Fact]
        public void TheBackgroundProgressServiceRecordsTheStatusOfOneComputeRun()
        {
            // The MFG service table (IBGProgressService -> IxbeNo.MFG.App.BGProgressService) as 022's AppServiceContext reads it.
            // Own domain: the service container touches System.Web, after which Mono's configuration no longer reads App.config.
            FreshDomain.Run(TheTableNamesTheService);
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(ProgressOfOneRun);
        }

        static void TheTableNamesTheService()
        {
            Assert.IsType<BGProgressService>(AppServiceContext.GetMFGService<IBGProgressService>());
        }

        static void ProgressOfOneRun()
        {
            var ctx = new Context();
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_MFG_PROGRESSMSG");
            DBUtils.Execute(ctx, "CREATE TABLE T_MFG_PROGRESSMSG (FID INT NOT NULL, FBILLNO VARCHAR(80), FSTATUS VARCHAR(10), FPROGRESSVALUE INT, FDATETIME TIMESTAMP)");
            try
            {
                DBUtils.Execute(ctx, "INSERT INTO T_MFG_PROGRESSMSG (FID, FBILLNO, FSTATUS, FPROGRESSVALUE) VALUES (1, 'MRP0001', 'A', 0)");
                DBUtils.Execute(ctx, "INSERT INTO T_MFG_PROGRESSMSG (FID, FBILLNO, FSTATUS, FPROGRESSVALUE) VALUES (2, 'MRP0002', 'A', 0)");
                IBGProgressService service = new BGProgressService();

                service.SetProgressStatus(ctx, "MRP0001", "B", 60);

                Assert.Equal(60, service.GetProgressValue(ctx, "MRP0001"));
                Assert.Equal("B", service.GetProgressStatus(ctx, "MRP0001"));
                // The other run is untouched; an unknown run reads as no progress.
                Assert.Equal(0, service.GetProgressValue(ctx, "MRP0002"));
                Assert.Equal("A", service.GetProgressStatus(ctx, "MRP0002"));
                Assert.Equal(0, service.GetProgressValue(ctx, "NOSUCHRUN"));
                Assert.Equal("", service.GetProgressStatus(ctx, "NOSUCHRUN"));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_MFG_PROGRESSMSG");
            }
        }
    }
}
