/*
 * Show parameter for a SQL report: it starts with a list-style regular filter and the SQL report
 * form type, and adds both to the web parameters built by the base class.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.Report
{
    [Serializable]
    public class SQLReportShowParameter : DynamicFormShowParameter
    {
        public SQLReportShowParameter()
        {
            this.ReportFilterParameter = new ListRegularFilterParameter();
        }

        public IRegularFilterParameter ReportFilterParameter { get; set; }

        private string formType = FormConst.FORMTYPE_SQLREPORT;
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
            JSONObject webParams = base.CreateWebParams();
            webParams.Put(FormConst.FORM_Type, this.formType);
            // Both entries are added after the base call, so they go into the base's JSON object,
            // and whatever FormType holds at call time is what is sent.
            webParams.Put("sqlreportfilterparameter", this.ReportFilterParameter);
            return webParams;
        }
    }
}
