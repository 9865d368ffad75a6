/*
 * Builds the web parameters sent when a system report is shown: the form type, the report filter,
 * the data-permission organization id and isolation field key, and two optional flags. By default
 * the filter area is shown and the connection-detail page is not opened. MoveReportShowParameter,
 * TreeReportShowParameter and CrossReportShowParameter reuse all of this and only change the form
 * type in their constructors.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using System;
using System.Linq;

namespace Kingdee.BOS.Core.Report
{
    [Serializable]
    public class SysReportShowParameter : DynamicFormShowParameter
    {
        public SysReportShowParameter()
        {
            // Defaults are a list-style regular filter, the filter area shown and the
            // connection-detail page not opened.
            this.ReportFilterParameter = new ListRegularFilterParameter();
            this.IsShowFilter = true;
            this.IsConnDetail = false;
        }

        /// <summary>
        /// 数据权限的使用组织ID
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 数据权限的控制下级组织使用数据的字段Key
        /// </summary>
        public string IsolationOrgFieldKey { get; set; }

        /// <summary>
        /// 是否显示过滤区
        /// </summary>
        public bool IsShowFilter { get; set; }

        /// <summary>
        /// 是否打开数据连接详情页面
        /// </summary>
        public bool IsConnDetail { get; set; }

        public IRegularFilterParameter ReportFilterParameter { get; set; }

        /// <summary>
        /// Starts as the system report type; subclasses replace it in their constructors, which run
        /// after this initializer.
        /// </summary>
        private string formType = FormConst.FORMTYPE_SYSREPORT;

        public string FormType
        {
            get
            {
                return this.formType;
            }
            set
            {
                this.formType = value;
            }
        }

        public override JSONObject CreateWebParams()
        {
            JSONObject webParams =  base.CreateWebParams();
            webParams.Put(FormConst.FORM_Type, this.formType);
            webParams.Put("sysreportfilterparameter", this.ReportFilterParameter);
            webParams.Put("useorgid", this.UseOrgId);
            webParams.Put("isolationorgkey", this.IsolationOrgFieldKey);
            // When IsShowFilter is false, no IsShowFilter entry is put at all; when it is true, a
            // CustomParams value under the same key replaces the default "true" with its string
            // form.
            if (this.IsShowFilter)
            {
                webParams.Put("IsShowFilter", "true");
                if (this.CustomParams.Keys.Contains("IsShowFilter"))
                {
                    object objIsShowFilter = this.CustomParams["IsShowFilter"];
                    webParams.Put("IsShowFilter", objIsShowFilter.ToString());
                }
            }
            // The connection-detail flag is only put when true, so a false value leaves the key
            // absent.
            if (this.IsConnDetail)
            {
                webParams.Put(KeyConst.OP_REPORTCONNDETAIL_KEY, "true");
            }
            return webParams;
        }
    }

    /// <summary>
    /// 流动性结构分析报表打开参数
    /// </summary>
    public class MoveReportShowParameter : SysReportShowParameter
    {
        public MoveReportShowParameter()
        {
            this.FormType = FormConst.FORMTYPE_MOVEREPORT;
        }
    }

    /// <summary>
    /// 树型报表打开参数
    /// </summary>
    public class TreeReportShowParameter : SysReportShowParameter
    {
        public TreeReportShowParameter()
        {
            this.FormType = FormConst.FORMTYPE_TREEREPORT;
        }
    }

    /// <summary>
    /// 交叉报表打开参数
    /// </summary>
    public class CrossReportShowParameter : SysReportShowParameter
    {
        public CrossReportShowParameter()
        {
            this.FormType = FormConst.FORMTYPE_PIVOTGRIDREPORT;
        }
    }
}
