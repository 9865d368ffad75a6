/*
 * Base class for server-side business-flow plug-ins. It stores the context, business metadata and
 * link entity given through SetContext, plus the data packages, operation number and operate
 * option that callers may assign, and provides an empty virtual handler for every write-back,
 * articulation-row, high-limit and row-close event. A subclass overrides only the events it needs
 * and reads the inherited properties to reach the current bill and operation. Context,
 * BusinessInfo and LinkEntity have private setters, so SetContext is the only way to fill them,
 * and they stay null until it is called.
 */
using Kingdee.BOS.Core.BusinessFlow.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn
{
    /// <summary>
    /// 业务流程服务端插件基类：每个事件的默认实现什么也不做，插件按需重载。
    /// </summary>
    public class AbstractBusinessFlowServicePlugIn : IBusinessFlowServicePlugIn
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 业务元数据
        /// </summary>
        public BusinessInfo BusinessInfo { get; private set; }

        /// <summary>
        /// 关联实体
        /// </summary>
        public LinkEntity LinkEntity { get; private set; }

        /// <summary>
        /// 当前处理的单据数据包
        /// </summary>
        public DynamicObject[] DynamicObjects { get; set; }

        /// <summary>
        /// 当前操作代码
        /// </summary>
        public string OperationNumber { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        public OperateOption OperateOption { get; set; }

        /// <summary>
        /// 设置上下文，须在任何事件之前调用
        /// </summary>
        public void SetContext(Context ctx, BusinessInfo businessInfo, LinkEntity linkEntity)
        {
            // The three values are replaced together; calling SetContext again rebinds the plug-in
            // to the new context and metadata.
            this.Context = ctx;
            this.BusinessInfo = businessInfo;
            this.LinkEntity = linkEntity;
        }

        /// <summary>
        /// Empty default, as are all handlers below; overriding a Before handler does not require
        /// overriding its After partner.
        /// </summary>
        public virtual void BeforeTrackBusinessFlow(BeforeTrackBusinessFlowEventArgs e)
        {
        }

        public virtual void BeforeCreateArticulationRow(BeforeCreateArticulationRowEventArgs e)
        {
        }

        public virtual void BeforeWriteBack(BeforeWriteBackEventArgs e)
        {
        }

        public virtual void AfterCustomReadFields(AfterCustomReadFieldsEventArgs e)
        {
        }

        public virtual void RuleFirstRunning(RuleFirstRunningEventArgs e)
        {
        }

        public virtual void AfterCommitAmount(AfterCommitAmountEventArgs e)
        {
        }

        public virtual void BeforeCheckHighLimit(BeforeCheckHighLimitEventArgs e)
        {
        }

        public virtual void AfterCheckHighLimit(AfterCheckHighLimitEventArgs e)
        {
        }

        public virtual void BeforeCloseRow(BeforeCloseRowEventArgs e)
        {
        }

        public virtual void AfterCloseRow(AfterCloseRowEventArgs e)
        {
        }

        public virtual void BeforeSaveWriteBackData(BeforeSaveWriteBackDataEventArgs e)
        {
        }

        public virtual void AfterSaveWriteBackData(AfterSaveWriteBackDataEventArgs e)
        {
        }

        public virtual void FinishWriteBack(FinishWriteBackEventArgs e)
        {
        }

        public virtual void CancelWriteBackValuePrecision(WriteBackValuePrecisionEventArgs e)
        {
        }
    }
}
