/*
 * Checks that InfoCenterServiceHelper gets its IInfoCenterService from the workflow factory, hands
 * back the service's answer, and disposes the service after every call. An AssemblyResolve handler
 * answers the workflow server assembly name with this test assembly. That assembly's
 * InfoCenterService answers true only for user 7 and counts its Dispose calls in a static field.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.ServiceHelper;
using Xunit;

namespace Enterprise.Tests
{
    public class P076_WorkflowServiceHelperTests
    {
        [Fact]
        public void InfoCenterHelperReachesTheServiceItsFactoryNamesAndClosesIt()
        {
            FreshDomain.Run(AskReminderSettings);
        }

        private static void AskReminderSettings()
        {
            // The workflow server assembly (Kingdee.BOS.Workflow.App.Core) is not in this build: the test assembly
            // answers for it with the message-centre implementation the workflow ServiceFactory names.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => e.Name.StartsWith("Kingdee.BOS.Workflow.App.Core") ? typeof(P076_WorkflowServiceHelperTests).Assembly : null;
            var ctx = new Context { ServerUrl = "http://127.0.0.1/" };

            // Asking for 7 must give true and asking for 8 must give false, so a helper that
            // ignored the user id would fail one of the two.
            if (!InfoCenterServiceHelper.GetIsAssignWindowRemind(ctx, 7) || InfoCenterServiceHelper.GetIsAssignWindowRemind(ctx, 8))
                throw new Exception("the helper did not hand back the service's answer for the user asked about");
            // Two helper calls were made above, so exactly two Dispose calls are expected.
            if (Kingdee.BOS.Workflow.App.Core.InfoCenterService.Closed != 2)
                throw new Exception("the helper did not close the service after each call: " + Kingdee.BOS.Workflow.App.Core.InfoCenterService.Closed);
        }
    }
}

namespace Kingdee.BOS.Workflow.App.Core
{
    /// <summary>Test implementation under the name the workflow ServiceFactory registers for IInfoCenterService.</summary>
    public class InfoCenterService : IInfoCenterService, IDisposable
    {
        /// <summary>
        /// Static because the helper creates and disposes its own instances; each Dispose adds one.
        /// </summary>
        public static int Closed;
        /// <summary>
        /// True for user 7 only; the default id of 0 gives false.
        /// </summary>
        public bool GetIsAssignWindowRemind(Context ctx, long userId = 0) { return userId == 7; }
        public bool GetIsAssignSoundRemind(Context ctx, long userId = 0) { return false; }
        public bool GetIsProMsgWindowRemind(Context ctx, long userId = 0) { return false; }
        public bool GetIsCommonMsgWindowRemind(Context ctx, long userId = 0) { return false; }
        public bool GetIsScheduleExceptionMsgWindowRemind(Context ctx, long userId = 0) { return false; }
        public void UpdateAllHisSetingFromAdmin(Context ctx) { }
        public bool IsExistUserSetting(Context ctx, long userId = 0) { return false; }
        public void Dispose() { Closed++; }
    }
}
