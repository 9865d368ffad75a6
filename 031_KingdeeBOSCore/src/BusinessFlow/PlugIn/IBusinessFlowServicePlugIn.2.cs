using Kingdee.BOS.Core.BusinessFlow.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn
{
    /// <summary>
    /// 业务流程服务端插件接口
    /// </summary>
    public interface IBusinessFlowServicePlugIn
    {
        /// <summary>
        /// Filled in by SetContext; read it only after SetContext has been called.
        /// </summary>
        Context Context { get; }

        BusinessInfo BusinessInfo { get; }

        LinkEntity LinkEntity { get; }

        DynamicObject[] DynamicObjects { get; set; }

        string OperationNumber { get; set; }

        OperateOption OperateOption { get; set; }

        /// <summary>
        /// Must be called before any write-back event, because the other members read the context,
        /// business info and link entity it sets.
        /// </summary>
        void SetContext(Context ctx, BusinessInfo businessInfo, LinkEntity linkEntity);

        /// <summary>
        /// The events below follow the write-back in order: tracking, row linking, write-back,
        /// amount commit, limit checks, row close and saving.
        /// </summary>
        void BeforeTrackBusinessFlow(BeforeTrackBusinessFlowEventArgs e);

        void BeforeCreateArticulationRow(BeforeCreateArticulationRowEventArgs e);

        void BeforeWriteBack(BeforeWriteBackEventArgs e);

        void AfterCustomReadFields(AfterCustomReadFieldsEventArgs e);

        void RuleFirstRunning(RuleFirstRunningEventArgs e);

        void AfterCommitAmount(AfterCommitAmountEventArgs e);

        /// <summary>
        /// Called before and after the high-limit check so a plug-in can change or check the
        /// amounts being compared.
        /// </summary>
        void BeforeCheckHighLimit(BeforeCheckHighLimitEventArgs e);

        void AfterCheckHighLimit(AfterCheckHighLimitEventArgs e);

        void BeforeCloseRow(BeforeCloseRowEventArgs e);

        void AfterCloseRow(AfterCloseRowEventArgs e);

        void BeforeSaveWriteBackData(BeforeSaveWriteBackDataEventArgs e);

        void AfterSaveWriteBackData(AfterSaveWriteBackDataEventArgs e);

        void FinishWriteBack(FinishWriteBackEventArgs e);

        /// <summary>
        /// Lets a plug-in stop values from being rounded to field precision during write-back.
        /// </summary>
        void CancelWriteBackValuePrecision(WriteBackValuePrecisionEventArgs e);
    }
}
