/*
 * Lists the hook methods a business-flow service plug-in implements, one per event stage, each
 * taking its own event-args type. BusinessFlowServicePlugInProxy calls each hook on every
 * registered plug-in.
 */
using Kingdee.BOS.Core.BusinessFlow.PlugIn.Args;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn
{
    public partial interface IBusinessFlowServicePlugIn
    {
        /// <summary>
        /// Every hook returns void, so a plug-in passes results back only through its event-args
        /// object.
        /// </summary>
        void BeforeTrackBusinessFlow(BeforeTrackBusinessFlowEventArgs e);
        void BeforeCreateArticulationRow(BeforeCreateArticulationRowEventArgs e);
        void BeforeWriteBack(BeforeWriteBackEventArgs e);
        void AfterCustomReadFields(AfterCustomReadFieldsEventArgs e);
        void RuleFirstRunning(RuleFirstRunningEventArgs e);
        void AfterCommitAmount(AfterCommitAmountEventArgs e);
        void BeforeCheckHighLimit(BeforeCheckHighLimitEventArgs e);
        void AfterCheckHighLimit(AfterCheckHighLimitEventArgs e);
        void BeforeCloseRow(BeforeCloseRowEventArgs e);
        void AfterCloseRow(AfterCloseRowEventArgs e);
        void AfterSaveWriteBackData(AfterSaveWriteBackDataEventArgs e);
        void BeforeSaveWriteBackData(BeforeSaveWriteBackDataEventArgs e);
        void FinishWriteBack(FinishWriteBackEventArgs e);
        void CancelWriteBackValuePrecision(WriteBackValuePrecisionEventArgs e);
    }
}
