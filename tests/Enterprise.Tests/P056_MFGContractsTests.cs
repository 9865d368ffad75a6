/*
 * Checks that MFGServiceFactory turns the IOperationLogService contract into the server class
 * registered under a fixed full type name. It also checks that a call made through the result
 * reaches that class, and that GetService returns the very same instance afterwards. The test
 * assembly supplies a class with that full name, and that class records each WriteLog call in a
 * static list. The steps throw plain exceptions instead of asserting, because they run through
 * FreshDomain.Run as a separate static method.
 */
using System;
using System.Collections.Generic;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.SFC;
using Kingdee.BOS;
using Xunit;

namespace Enterprise.Tests
{
    public class P056_MFGContractsTests
    {
        [Fact]
        public void MFGServiceFactoryCreatesTheImplementationItsTableNamesForAContract()
        {
            FreshDomain.Run(GetOperationLogService);
        }

        private static void GetOperationLogService()
        {
            // IxbeNo.MFG.SFC.App.Core (the shop-floor server implementations) is not in this build: the test
            // assembly answers for it, holding the one implementation the factory's table names below.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => e.Name.StartsWith("IxbeNo.MFG.SFC.App.Core") ? typeof(P056_MFGContractsTests).Assembly : null;
            // A bare Context with only ServerUrl set; the factory is given nothing else to work
            // from.
            var ctx = new Context { ServerUrl = "http://127.0.0.1/" };

            // The type-name comparison that follows is what proves the factory resolved its
            // registered name to the class declared at the bottom of this file.
            IOperationLogService service = MFGServiceFactory.GetOperationLogService(ctx);
            if (service.GetType().FullName != "IxbeNo.MFG.SFC.App.Core.OperationLogService")
                throw new Exception("factory created " + service.GetType().FullName);
            service.WriteLog(ctx, "SFC_OperationPlanning", 1001L, "Save", "saved");
            // Written is static, so the exact count of one depends on nothing else having written
            // to it during this run.
            if (IxbeNo.MFG.SFC.App.Core.OperationLogService.Written.Count != 1 || IxbeNo.MFG.SFC.App.Core.OperationLogService.Written[0] != "SFC_OperationPlanning/1001/Save/saved")
                throw new Exception("the call did not reach the created service");
            // ReferenceEquals requires the same object, not merely another instance of the same
            // class.
            if (!ReferenceEquals(service, MFGServiceFactory.GetService<IOperationLogService>(ctx)))
                throw new Exception("the factory did not reuse the created service");
        }
    }
}

namespace IxbeNo.MFG.SFC.App.Core
{
    /// <summary>Test implementation under the name MFGServiceFactory registers for IOperationLogService.</summary>
    public class OperationLogService : IOperationLogService
    {
        /// <summary>
        /// Static, so the test can read what was written without keeping a typed reference to the
        /// instance the factory made.
        /// </summary>
        public static readonly List<string> Written = new List<string>();

        public void WriteLog(Context ctx, string formId, object billId, string type, string content)
        {
            // Joined with slashes, so a single string comparison checks all four arguments. With
            // billId 1001L the entry reads SFC_OperationPlanning/1001/Save/saved.
            Written.Add(formId + "/" + billId + "/" + type + "/" + content);
        }
    }
}
