/*
 * Serves as the base for workflow state-tracker plug-ins: every hook is an empty virtual method,
 * so a subclass overrides only what it needs. SetContext stores the user context, the bill
 * metadata and the bill tracker element, and DynamicObjects is assigned separately through its
 * public setter. The hooks cover the step before a state-tracker apply, articulation-row creation,
 * and the chain writeback from reading source fields through limit checks, unit conversion and row
 * closing to saving the writeback data. Unlike the bill service base, this class is not abstract,
 * and its Context has a private setter.
 */
using Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.StateTracker;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn
{
    /// <summary>
    /// 工作流状态跟踪器插件
    /// </summary>
    public class AbstractStateTrackerPlugIn : IStateTrackerPlugIn
    {
        /// <summary>
        /// 单据元数据
        /// </summary>
        public BusinessInfo BusinessInfo { get; private set; }

        /// <summary>
        /// 动态表单对象包
        /// </summary>
        public DynamicObject[] DynamicObjects { get; set; }

        /// <summary>
        /// 状态跟踪器
        /// </summary>
        public BillTrackerElement BillTrackerElement { get; private set; }

        /// <summary>
        /// 框架在调用前会传入Context、BusinessInfo
        /// </summary>
        public void SetContext(Context ctx, BusinessInfo businessInfo, BillTrackerElement billTrackerElement)
        {
            // Context, BusinessInfo and BillTrackerElement all have private setters, so they stay
            // null until this runs and change only when it is called again.
            BusinessInfo = businessInfo;
            Context = ctx;
            BillTrackerElement = billTrackerElement;
        }

        public Context Context { get; private set; }

        /// <summary>
        /// 本次操作Key
        /// </summary>
        public string OperationNumber { get; private set; }

        #region 状态跟踪器相关API

        /// <summary>
        /// 状态关联写回之前
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeStateTrackerApply(BeforeStateTrackerApplyEventArgs e)
        {
        }

        #region 制单上游状态跟踪/链式星状状态跟踪

        /// <summary>
        /// 创建状态关联数据之前
        /// </summary>
        public virtual void BeforeCreateArticulationRow(BeforeCreateArticulationRowEventArgs e)
        {
        }

        #endregion

        #region 链式单据状态跟踪相关API介绍
        /// <summary>
        /// 状态跟踪之前（数量写回之前）
        /// </summary>
        public virtual void BeforeWriteback(WriteBackEventArgs e)
        {
        }
        /// <summary>
        /// 写回源单据之前自定义要读取的字段
        /// </summary>
        public virtual void AfterCustomReadFields(AfterCustomReadFieldsEventArgs e)
        {
        }
        /// <summary>
        /// 写回源单据前自定义不满足写回的字段
        /// </summary>
        public virtual void AfterConvertLinkWriteback(AfterConvertLinkWritebackEventArgs e)
        {
        }
        /// <summary>
        /// 高级限制检查之前
        /// </summary>
        public virtual void BeforeCheckHighLimit(BeforeCanWritebackCheckEventArgs e)
        {
        }
        /// <summary>
        /// 全量行写回之前上游镜像取值
        /// </summary>
        public virtual void BeforeCheckAutoClose(BeforeCanWritebackCheckEventArgs e)
        {
        }
        /// <summary>
        /// 高级限制检查后数量处理之后上游镜像取值
        /// </summary>
        public virtual void AfterHighLimitEntityWriteback(AfterEntityWritebackEventArgs e)
        {
        }
        /// <summary>
        /// 单位换算后数量处理之后上游镜像取值
        /// </summary>
        public virtual void AfterUnitTransEntityWriteback(AfterEntityWritebackEventArgs e)
        {
        }
        /// <summary>
        /// 源单行关闭后根据状态处理写回上游的数量之后
        /// </summary>
        public virtual void AfterAutoCloseEntityWriteback(AfterEntityWritebackEventArgs e)
        {
        }
        /// <summary>
        /// 保存写回数据之后
        /// </summary>
        public virtual void AfterSaveWritebackData(AfterSaveWritebackDataEventArgs e)
        {         
        }
        #endregion
        #endregion
    }
}
