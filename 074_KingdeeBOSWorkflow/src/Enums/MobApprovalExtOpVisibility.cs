/*
 * Places where an extra mobile approval operation can be shown. Values run 0 to 13 without the
 * Flags attribute, so ALL is a value of its own, not a combination of the others.
 */
namespace Kingdee.BOS.Workflow.Enums
{
    public enum MobApprovalExtOpVisibility
    {
        None,
        Todo,
        Done,
        Originator,
        WorkflowMsg,
        ThirdParty,
        // Named by 005's callers; the next free numbers, chosen without evidence.
        PendingApp = 6,
        PendingAppDone = 7,
        PendingAppProcessed = 8,
        RouterPathBtn = 9,
        BillView = 10,
        TRACK = 11,
        BL = 12,
        ALL = 13
    }
}
