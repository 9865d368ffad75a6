// Kingdee.BOS.Model (part 106): the filter model of a system report. Besides the common filter
// model it knows the report's business info and hands the report the fields its filter uses
// (FilterFieldInfo). Written from its callers (059 CreditService.ApiCreditInfo.cs) and 031's
// ISysReportFilterModel/ISysReportFilterModelService; only the members callers use.
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.ReportFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Model.CommonFilter;

namespace Kingdee.BOS.Model.ReportFilter
{
    public class SysReportFilterModel : FilterModel, ISysReportFilterModelService
    {
        public SysReportFilterModel()
        {
            this.FilterFieldInfo = new FilterFieldInfo();
        }

        /// <summary>
        /// The report's business info (set by InitFieldList).
        /// </summary>
        public BusinessInfo ReportBusinessInfo { get; private set; }

        /// <summary>The voucher information of the report (none unless set by the report's caller).</summary>
        public ReportVchInfo VchInfo { get; set; }

        /// <summary>The organisations the current user may use (permission service).</summary>
        public virtual List<Organization> GetUserOrg()
        {
            IPermissionService service = ServiceFactory.GetPermissionService(this.Context);
            try
            {
                return service.GetUserOrg(this.Context);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The report fields the current filter uses and the columns it shows; filled by
        /// GetFilterParameter.
        /// </summary>
        public FilterFieldInfo FilterFieldInfo { get; set; }

        public override void InitFieldList(FormMetadata formmetadata, FormMetadata filterMetadata = null)
        {
            this.ReportBusinessInfo = formmetadata == null ? null : formmetadata.BusinessInfo;
            base.InitFieldList(formmetadata, filterMetadata);
        }

        public override FilterParameter GetFilterParameter()
        {
            FilterParameter parameter = base.GetFilterParameter();
            this.FilterFieldInfo.FilterFieldList = new List<Field>();
            this.FilterFieldInfo.DspColumnFieldList = new List<Field>();
            if (this.ReportBusinessInfo != null)
            {
                foreach (FilterRow row in parameter.FilterRows)
                {
                    Field field = row.FilterField == null ? null : this.ReportBusinessInfo.GetField(row.FilterField.Key ?? row.FilterField.FieldName);
                    if (field != null && !this.FilterFieldInfo.FilterFieldList.Contains(field))
                    {
                        this.FilterFieldInfo.FilterFieldList.Add(field);
                    }
                }
                if (parameter.ColumnInfo != null)
                {
                    foreach (ColumnField column in parameter.ColumnInfo)
                    {
                        Field field = this.ReportBusinessInfo.GetField(column.Key ?? column.FieldName);
                        if (field != null && !this.FilterFieldInfo.DspColumnFieldList.Contains(field))
                        {
                            this.FilterFieldInfo.DspColumnFieldList.Add(field);
                        }
                    }
                }
            }
            return parameter;
        }
    }
}
