/*
 * Defines the metadata object for simple reports, a SysReportForm that carries an
 * EasyReportSettingInfo marked as a complex property, and three serializable subclasses for cross,
 * detail and summary reports that add nothing but a parameterless constructor.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Report.EasyReport;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 简单报表元数据对象
    /// </summary>
    [Serializable]
    public class EasyReportFormBase : SysReportForm
    {
        /// <summary>
        /// 报表配置信息
        /// </summary>
        [ComplexProperty]
        public EasyReportSettingInfo SettingInfo { get; set; }
        
        /// <summary>
        /// Passes an empty string as the key to the keyed constructor, which hands it on to
        /// SysReportForm.
        /// </summary>
        public EasyReportFormBase() : this("") { }

        public EasyReportFormBase(string key) : base(key) 
        {
        }
    }
    /// <summary>
    /// 简单交叉报表元数据对象
    /// </summary>
    [global::System.Serializable]
    public class EasyCrossReportForm : EasyReportFormBase
    {
        /// <summary>
        /// This subclass, like the detail and summary ones, only chains to the parameterless base
        /// constructor, so all three always start with an empty key.
        /// </summary>
        public EasyCrossReportForm():base() 
        {
            
        }
    }
    /// <summary>
    /// 简单明细报表/账表元数据对象
    /// </summary>
    [global::System.Serializable]
    public class EasyDetailReportForm : EasyReportFormBase
    {
        public EasyDetailReportForm()
            : base()
        {
        }
    }
    /// <summary>
    /// 简单汇总报表元数据对象
    /// </summary>
    [global::System.Serializable]
    public class EasySummaryReportForm : EasyReportFormBase
    {
        public EasySummaryReportForm()
            : base()
        {
        }
    }
}
