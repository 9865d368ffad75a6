/*
 * Turns the custom filter of an accounting-bill filter form into a SQL WHERE fragment.
 * GetFilterFormSql reads ids, bill numbers, material bounds and amount bounds from the filter's
 * CustomFilter object. It appends one condition for each value that is set. Every condition starts
 * with " and ", so the caller must join the result after an existing condition. The amount
 * conditions name the alias entryFin, so the surrounding query must define that alias.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.ComponentModel;
using System.Text;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 核算单-表单插件
    /// </summary>
    [Description("核算单-列表插件")]
    public class HS_HSBillEdit : AbstractDynamicFormPlugIn
    {

        /// <summary>
        /// 根据过滤条件产生过滤fitter
        /// </summary>
        /// <param name="filterdata"></param>
        /// <returns></returns>
        private string GetFilterFormSql(FilterParameter filterdata)
        {
            // The fragment stays empty when the filter or its CustomFilter is null, and the method
            // then returns an empty string.
            StringBuilder sbWhere = new StringBuilder();
            if (filterdata != null && filterdata.CustomFilter != null)
            {
                DynamicObject dyData = filterdata.CustomFilter;
                // Convert.ToInt64 and Convert.ToInt32 turn a null value into 0, so a missing
                // system, organisation, year or period reaches GetPeriodDate as 0.
                long acctSystemId = Convert.ToInt64(dyData["ACCTGSYSTEMID_Id"]);
                long acctOrgId = Convert.ToInt64(dyData["ACCTGORGID_Id"]);
                int year = Convert.ToInt32(dyData["Year"]);
                int period = Convert.ToInt32(dyData["Period"]);
                DateTime beginDate = new DateTime();
                DateTime endDate = new DateTime();
                // Fills beginDate and endDate through the ref arguments with the dates of the
                // given year and period.
                CommonServiceHelper.GetPeriodDate(this.View.Context, acctSystemId, acctOrgId, year, period, ref beginDate, ref endDate);

                // An id of 0 counts as "not chosen" and adds no condition. For an id of 100 this
                // appends " and FACCTGRANGEID=100 ".
                if (dyData["ACCTGRANGEID_Id"] != null && Convert.ToInt64(dyData["ACCTGRANGEID_Id"]) != 0)
                {
                    sbWhere.AppendFormat(" and FACCTGRANGEID={0} ", dyData["ACCTGRANGEID_Id"]);
                }
                if (dyData["STOCKORGID_Id"] != null && Convert.ToInt64(dyData["STOCKORGID_Id"]) != 0)
                {
                    // The stock organisation id is compared with the stock organisation column.
                    sbWhere.AppendFormat(" and FStockOrgID={0} ", dyData["STOCKORGID_Id"]);
                }
                if (dyData["STOCKID_Id"] != null && Convert.ToInt64(dyData["STOCKID_Id"]) != 0)
                {
                    sbWhere.AppendFormat(" and FStockID={0} ", dyData["STOCKID_Id"]);
                }
                // Bill numbers are compared as text and single quotes are doubled so the value
                // stays inside the literal. For example, A'1 becomes " and FBILLNO>='A''1' ".
                if (dyData["BILLNO"] != null && !string.IsNullOrEmpty(dyData["BILLNO"].ToString()))
                {
                    sbWhere.AppendFormat(" and FBILLNO>='{0}' ", dyData["BILLNO"].ToString().Replace("'", "''"));
                }
                if (dyData["ENDBILLNO"] != null && !string.IsNullOrEmpty(dyData["ENDBILLNO"].ToString()))
                {
                    sbWhere.AppendFormat(" and FBILLNO<='{0}' ", dyData["ENDBILLNO"].ToString().Replace("'", "''"));
                }
                // The material bounds compare internal material ids as numbers, not material
                // codes. Setting only one bound gives an open-ended range.
                if (dyData["MATERIALID_Id"] != null && Convert.ToInt64(dyData["MATERIALID_Id"]) != 0)
                {
                    sbWhere.AppendFormat(" and FMATERIALID>={0} ", dyData["MATERIALID_Id"]);
                }
                if (dyData["ENDMATERIALID_Id"] != null && Convert.ToInt64(dyData["ENDMATERIALID_Id"]) != 0)
                {
                    sbWhere.AppendFormat(" and FMATERIALID<={0} ", dyData["ENDMATERIALID_Id"]);
                }
                // An amount of 0 is treated as no bound, so a lower or upper bound of exactly zero
                // cannot be expressed. The condition reads FAMOUNT_LC through the entryFin alias.
                if (dyData["Amount"] != null && Convert.ToDecimal(dyData["Amount"]) != 0)
                {
                    sbWhere.AppendFormat(" and entryFin.FAMOUNT_LC>={0} ", dyData["Amount"]);
                }
                if (dyData["EndAmount"] != null && Convert.ToDecimal(dyData["EndAmount"]) != 0)
                {
                    sbWhere.AppendFormat(" and entryFin.FAMOUNT_LC<={0} ", dyData["EndAmount"]);
                }
            }
            // The conditions come back in a fixed order: range, stock org, stock, bill numbers,
            // materials, amounts.
            return sbWhere.ToString();
        }
    }
}
