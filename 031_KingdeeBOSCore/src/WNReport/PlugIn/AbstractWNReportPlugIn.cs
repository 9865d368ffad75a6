/*
 * Gives report plug-ins a base class whose report hooks all do nothing until overridden:
 * initialize, before and after button clicks, after data load, filter preparation and DevReport
 * setup. WNReportView and WNReportModel expose the inherited View and Model as report interfaces
 * when they implement them. A derived plug-in can therefore reach report members without casting,
 * but must check for null.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.WNReport.PlugIn
{
    /// <summary>
    /// 【插件】基于WNReport报表的插件类。<br />
    /// <br />
    /// 类名：AbstractWNReportPlugIn<br />
    /// 内容：静态及动态属性定义，静态行为实现，虚拟行为的缺省实现，抽象行为定义,事件定义<br />
    /// </summary>
    [Serializable]
    public abstract class AbstractWNReportPlugIn : AbstractDynamicFormPlugIn,
        IWNReportViewPlugIn, IWNReportModelPlugIn
    {
        /// <summary>
        /// 动态报表视图
        /// </summary>
        public virtual IWNReportView WNReportView
        {
            // Virtual, so a derived plug-in can override how the report view is obtained.
            get
            {
                // The is test is false for null, so this returns null both when no view is
                // attached and when the view is not a report view.
                if (View != null && View is IWNReportView)
                {
                    return (IWNReportView)View;
                }
                return null;
            }
        }

        /// <summary>
        /// 动态报表数据模型
        /// </summary>
        public virtual IWNReportModel WNReportModel
        {
            get
            {
                // Same rule as the view: the result is null when Model is absent or does not
                // implement IWNReportModel.
                if (Model != null && Model is IWNReportModel)
                {
                    return (IWNReportModel)Model;
                }

                return null;
            }
        }

        #region IWNReportViewPlugIn 成员
        /// <summary>
        /// [说明]初始化WNReportForm
        /// [描述]在WNReportForm打开时触发
        /// </summary>
        public virtual void ReportInitialize(WNReportInitializeEventArgs e)
        {
        }

        /// <summary>
        /// 报表按钮前触发,选择后处理前触发
        /// </summary>
        /// <param name="Args">报表参数MENUargs</param>
        public virtual void BeforeButtonClick(WNMenuArgs Args)
        {
        }

        /// <summary>
        /// 报表按钮后触发,选择后处理后触发
        /// </summary>
        /// <param name="Args">报表参数MENUargs</param>
        public virtual void AfterButtonClick(WNMenuArgs Args)
        {
        }

        /// <summary>
        /// 数据设置后触发
        /// </summary>
        public virtual void AfterGetData()
        {
        }
        #endregion

        #region IWNReportModelPlugIn 成员
        /// <summary>
        /// 执行SQL前触发
        /// </summary>
        /// <param name="e">插件参数对象</param>
        public virtual void PrepareFilterParameter(WNFilterArgs e)
        {
        }
        #endregion

        /// <summary>
        /// 配置DevReport
        /// </summary>
        public virtual void SetupDevReportConfig(WNDevRptConfigArgs e)
        {
        }
    }
}
