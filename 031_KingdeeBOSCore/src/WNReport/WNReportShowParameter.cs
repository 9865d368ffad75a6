/*
 * Carries the options for opening a report form and turns them into the JSON parameters sent to
 * the web client. The constructor sets defaults, the properties can then be changed, and
 * CreateWebParams adds the report keys to the base form parameters.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.JSON;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.WNReport
{
    public class WNReportShowParameter : DynamicFormShowParameter
    {
        /// <summary>
        /// Defaults: an empty list filter parameter, filter shown, connection detail and print off,
        /// and list report type; BillID and SelectedEtyIds stay null.
        /// </summary>
        public WNReportShowParameter()
        {
            this.ReportFilterParameter = new ListRegularFilterParameter();
            this.IsShowFilter = true;
            this.IsConnDetail = false;
            this.IsPrint = false;
            this.ReporType = BOSEnums.Enu_DevReportType.List;
        }

        /// <summary>
        /// <para>用途：报表权限控制相关</para>
        /// <para>作用：报表权限控制时，指定组织编码。</para>
        /// <para>此字段不需要手动赋值，自动调用报表权限控制时，从UI层传过来。</para>
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// <para>用途：动态权限控制相关。</para>
        /// <para>作用：根据方案指定的隔离组织从哪个数据列取值。</para>
        /// </summary>
        public string IsolationOrgFieldKey { get; set; }

        /// <summary>
        /// 参与序列化JSON
        /// 标志是否显示Filter
        /// </summary>
        public bool IsShowFilter { get; set; }

        /// <summary>
        /// 参与序列化JSON
        /// 标志是否显示连接明细
        /// </summary>
        public bool IsConnDetail { get; set; }

        /// <summary>
        /// 参与序列化JSON
        /// 自定义过滤通用自定义项
        /// </summary>
        public IRegularFilterParameter ReportFilterParameter { get; set; }

        /// <summary>
        /// 参与序列化JSON
        /// WNReport的FormType
        /// </summary>
        private string formType = FormConst.FORMTYPE_WNREPORT;
        /// <summary>
        /// 参与序列化JSON
        /// WNReport的FormType
        /// </summary>
        public string FormType { get { return formType; } set { formType = value; } }

        /// <summary>
        /// Written to the JSON as its integer enum value under WNReportType.
        /// </summary>
        public BOSEnums.Enu_DevReportType ReporType {get; set; }

        /// <summary>
        /// 虚拟列表报表的单据Id
        /// </summary>
        public string BillID { get; set; }

        /// <summary>
        /// 是否打印
        /// </summary>
        public bool IsPrint { get; set; }

        /// <summary>
        /// 基础资料分录Id
        /// </summary>
        public bool IsSelectedEtyId { get; set; }

        /// <summary>
        /// 基础资料分录ID的分录Key
        /// </summary>
        public string EntryEntityKey { get; set; }

        /// <summary>
        /// 基础资料分录ID
        /// </summary>
        public List<string> SelectedEtyIds { get; set; }

        public override JSONObject CreateWebParams()
        {
            // 调用基类取得基础参数
            JSONObject jsonParameters = base.CreateWebParams();
            // Writes the backing field, which equals FormType because the property only wraps it.
            jsonParameters.Put(FormConst.FORM_Type, this.formType);
            jsonParameters.Put("wnreportfilterparameter", this.ReportFilterParameter);
            // UseOrgId is written as is, so it is 0 unless it was set.
            jsonParameters.Put("useorgid", UseOrgId);
            jsonParameters.Put("isolationorgkey", IsolationOrgFieldKey);
            // These two flags are written only when true, as the string "true"; when false the key
            // is absent. IsPrint and IsSelectedEtyId, by contrast, are always written as booleans.
            if (IsShowFilter) { jsonParameters.Put("IsShowFilter", "true"); }
            if (IsConnDetail) { jsonParameters.Put(KeyConst.OP_REPORTCONNDETAIL_KEY, "true"); }
            jsonParameters.Put("WNReportType", (int)this.ReporType);
            // BillID, EntryEntityKey, SelectedEtyIds and IsolationOrgFieldKey are passed to Put
            // even when they are null.
            jsonParameters.Put("WNBillID", BillID);
            jsonParameters.Put("IsPrint", IsPrint);
            jsonParameters.Put("IsSelectedEtyId", IsSelectedEtyId);
            jsonParameters.Put("EntryEntityKey", EntryEntityKey);
            // 基础资料分录Id
            jsonParameters.Put("SelectedEtyIds", SelectedEtyIds);
            return jsonParameters;
        }
    }
}
