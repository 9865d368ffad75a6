using Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.StateTracker;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn
{
    /// <summary>
    /// 状态跟踪插件接口
    /// </summary>
    public interface IStateTrackerPlugIn
    {
        /// <summary>
        /// 业务对象信息
        /// </summary>
        BusinessInfo BusinessInfo { get; }
        /// <summary>
        /// 动态数据包
        /// </summary>
        DynamicObject[] DynamicObjects { get; set; }
        /// <summary>
        /// 获取单据状态跟踪器
        /// </summary>
        /// <returns></returns>
        BillTrackerElement BillTrackerElement { get; }
        /// <summary>
        /// 上下文
        /// </summary>
        Context Context { get; }

        /// <summary>
        /// 自动下推前
        /// </summary>
        /// <param name="e"></param>
        void BeforeStateTrackerApply(BeforeStateTrackerApplyEventArgs e);
        /// <summary>
        /// 创建关联关系前
        /// </summary>
        /// <param name="e"></param>
        void BeforeCreateArticulationRow(BeforeCreateArticulationRowEventArgs e);
        /// <summary>
        /// 回写之前
        /// </summary>
        /// <param name="e"></param>
        void BeforeWriteback(WriteBackEventArgs e);
        /// <summary>
        /// 自定义读取字段之后
        /// </summary>
        /// <param name="e"></param>
        void AfterCustomReadFields(AfterCustomReadFieldsEventArgs e);
        /// <summary>
        /// 转换回写之后
        /// </summary>
        /// <param name="e"></param>
        void AfterConvertLinkWriteback(AfterConvertLinkWritebackEventArgs e);
        /// <summary>
        /// 上限回写检查之前
        /// </summary>
        /// <param name="e"></param>
        void BeforeCheckHighLimit(BeforeCanWritebackCheckEventArgs e);
        /// <summary>
        /// 上限回写之后
        /// </summary>
        /// <param name="e"></param>
        void AfterHighLimitEntityWriteback(AfterEntityWritebackEventArgs e);
        /// <summary>
        /// 自动关闭回写检查之前
        /// </summary>
        /// <param name="e"></param>
        void BeforeCheckAutoClose(BeforeCanWritebackCheckEventArgs e);
        /// <summary>
        /// 单位换算回写之后
        /// </summary>
        /// <param name="e"></param>
        void AfterUnitTransEntityWriteback(AfterEntityWritebackEventArgs e);
        /// <summary>
        /// 全行关闭回写之后
        /// </summary>
        /// <param name="e"></param>
        void AfterAutoCloseEntityWriteback(AfterEntityWritebackEventArgs e);
        /// <summary>
        /// 保存回写数据之后
        /// </summary>
        /// <param name="e"></param>
        void AfterSaveWritebackData(AfterSaveWritebackDataEventArgs e);
    }
}
