using System;
using System.Configuration;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.ServiceHelper;
using Xunit;

// Needs ProjectReferences to 162_KingdeeBOSAppLogService (063's ServiceFactory names it for ILogService) and 078 (the plan board).
namespace Enterprise.Tests
{
    public class P162_AppLogServiceTests
    {
        [Fact]
        public void AnOperationLogEntryIsCountedByThePlanBoardThatReadsTheOperationLog()
        {
            FreshDomain.Run(WriteAndCount);
        }

        static void WriteAndCount()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P010).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context { UserId = 162 };
            if (DBUtils.IsExistTable(ctx, "T_BAS_OperateLog"))
            {
                DBUtils.Execute(ctx, "DELETE FROM T_BAS_OperateLog WHERE FOBJECTTYPEID = 'PLN_ReserveDataAnalysis'");
            }

            // A reserve-data check as an operation writes it: through the platform's log helper.
            LogServiceHelper.WriteLog(ctx, new LogObject
            {
                ObjectTypeId = "PLN_ReserveDataAnalysis",
                OperateName = "check",
                SubSystemId = "PLN",
                Description = "reserve data checked",
                Environment = OperatingEnvironment.BizOperate
            });

            // The planning board counts today's checks from the operation log.
            IPlanPlatForgaldeRo board = MFGServiceFactory.GetService<IPlanPlatForgaldeRo>(ctx);
            Assert.Equal("1", board.GetAbnorReserveChkCount(ctx));
            Assert.True(board.isReserveChk(ctx));
            Assert.Equal(162L, DBUtils.ExecuteScalar<long>(ctx, "SELECT FUSERID FROM T_BAS_OperateLog WHERE FOBJECTTYPEID = 'PLN_ReserveDataAnalysis'", 0L));
        }
    }
}
