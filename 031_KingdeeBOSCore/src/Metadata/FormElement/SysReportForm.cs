using System;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 系统报表的表单元数据
    /// </summary>
    [Serializable]
    public class SysReportForm : Form
    {
        public SysReportForm()
            : base()
        {
        }

        public SysReportForm(string key)
            : base(key)
        {
        }

        /// <summary>按组织隔离取数时所用的字段标识</summary>
        [SimpleProperty]
        public string OrgIsolationKey { get; set; }

        /// <summary>报表取数 SQL</summary>
        [SimpleProperty]
        public string ReportSQL { get; set; }

        /// <summary>SQL报表数据源：列与 SQL 关键字（导出、套打按它取列）</summary>
        [ComplexProperty]
        public SQLDataSource SQLDataSource { get; set; }
    }
}
