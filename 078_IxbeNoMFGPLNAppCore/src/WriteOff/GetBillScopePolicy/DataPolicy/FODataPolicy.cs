/*
 * Narrows the write-off source query to forecast entries by appending joins and WHERE conditions
 * to the query object, then supplies the SQL parameters those joins need. OnPrepareQueryObject
 * keeps rows that are in the business-org scope and have a forecast bill type. It also keeps only
 * rows whose start and end dates overlap StartDate to EndDate and whose end date is not before
 * today, optionally limited to given entry IDs and customers. An ID list longer than 100 becomes
 * an INNER JOIN on a parameterized ID table instead of an IN list. OnPrepareSqlParameter binds the
 * matching @FENTRTYID and @FCUSID arrays using the same threshold of 100, so both methods must
 * change together.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy.DataPolicy
{
    /// <summary>
    /// 描述： 预测单核销策略
    /// </summary>
    public class FODataPolicy : AbstractWriteOffDataPolicy
    {
        /// <summary>
        /// 预留接口，调用方复写此方法，接口把查询语句的one部关键字传出来，供参考和扩展
        /// </summary>
        /// <param name="queryObj"></param>
        /// <param name="queryInfo"></param>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // Truncated to midnight so a forecast whose end date is today still passes the
            // end-date filter below.
            DateTime date = AppServiceContext.GetSysDate(Context).Date;
            Field field = this.DstFormMetadata.BusinessInfo.GetField("FStartDate");
            // Each field may sit in a different entity table; GetQueryTableInfo gives the alias
            // that qualifies its column, and the start-date table also supplies the entry key used
            // by the entry-ID filter.
            EntityTable queryTableInfo = GetQueryTableInfo(queryInfo, field);
            Field endField = this.DstFormMetadata.BusinessInfo.GetField("FEndDate");
            EntityTable endTable = GetQueryTableInfo(queryInfo, endField);
            Field orgField = this.DstFormMetadata.BusinessInfo.GetField("FForeOrgId");
            EntityTable orgTable = GetQueryTableInfo(queryInfo, orgField);
            Field billField = this.DstFormMetadata.BusinessInfo.GetField("FBillTypeID");
            EntityTable billTable = GetQueryTableInfo(queryInfo, billField);
            Field custFiled = this.DstFormMetadata.BusinessInfo.GetField("FCustID");
            EntityTable custTable = GetQueryTableInfo(queryInfo, custFiled);
            if (!ListUtils.IsEmpty(CustomerIds))
            {
                // CUST is joined only when customers are given, and the customer conditions below
                // refer to CUST.FMASTERID, so both non-empty checks must stay the same.
                queryObj.SQLFrom += string.Format(" LEFT JOIN T_BD_CUSTOMER CUST ON CUST.FCUSTID = {0}.{1}", custTable.TableNameAs, custFiled.FieldName);
            }

            StringBuilder sbRowFilter = new StringBuilder();
            sbRowFilter.AppendFormat(" AND {0}.{1} IN ({2}) ", orgTable.TableNameAs, orgField.FieldName, string.Join(",", BizOrgScope));
            sbRowFilter.AppendFormat(" AND {0}.{1} IN ('{2}') ", billTable.TableNameAs, billField.FieldName, string.Join("','", ForecastBilltype));
            // Overlap test: the forecast's start must be on or before EndDate and its end on or
            // after StartDate, e.g. a forecast running from the 1st to the 31st matches a query
            // window from the 20th to the 10th of the next month.
            sbRowFilter.AppendFormat(" AND {0}.{1} <= {3}  AND {0}.{2} >={4} ", queryTableInfo.TableNameAs, field.FieldName, endField.FieldName, DateTimeFormatUtils.ToKSQlFormat(this.EndDate), DateTimeFormatUtils.ToKSQlFormat(this.StartDate));
            // 预测单结束日期需大于等于系统当前日期
            sbRowFilter.AppendFormat(" AND {0}.{1} >= {2}  ", queryTableInfo.TableNameAs, endField.FieldName, DateTimeFormatUtils.ToKSQlFormat(date));
            if (!ListUtils.IsEmpty(FoEntryids))
            {
                // Filter form depends on the count: 1 ID gives '=', 2 to 100 give an IN list, and
                // more than 100 give a join to a table built from @FENTRTYID, so 150 IDs add no
                // WHERE text at all.
                if (FoEntryids.Count() == 1)
                {
                    sbRowFilter.AppendFormat(" AND {0}.{1} = {2}  ", queryTableInfo.TableNameAs, queryTableInfo.EntryPkFieldName, FoEntryids.FirstOrDefault());
                }
                else if (FoEntryids.Count() > 1 && FoEntryids.Count() <= 100)
                {
                    sbRowFilter.AppendFormat(" AND {0}.{1} IN ({2})  ", queryTableInfo.TableNameAs, queryTableInfo.EntryPkFieldName, string.Join(",", FoEntryids));
                }
                else
                {
                    // Cardinality uses the distinct count, matching the distinct array bound in
                    // OnPrepareSqlParameter.
                    string strCompeletTable = " INNER JOIN" + StringUtils.GetSqlWithCardinality(FoEntryids.Distinct().Count(), "@FENTRTYID", 1, true) + "TE ON TE.FID = {0}.{1} ";
                    queryObj.SQLFrom += string.Format(strCompeletTable, queryTableInfo.TableNameAs, queryTableInfo.EntryPkFieldName);
                }
            }

            if (!ListUtils.IsEmpty(CustomerIds))
            {
                if (CustomerIds.Count() == 1)
                {
                    sbRowFilter.AppendFormat(" AND CUST.FMASTERID = {0}  ", CustomerIds.FirstOrDefault());
                }
                else if (CustomerIds.Count() > 1 && CustomerIds.Count() <= 100)
                {
                    sbRowFilter.AppendFormat(" AND CUST.FMASTERID IN ({0})  ", string.Join(",", CustomerIds));
                }
                else
                {
                    string strCompeletTable = " INNER JOIN" + StringUtils.GetSqlWithCardinality(CustomerIds.Distinct().Count(), "@FCUSID", 1, true) + "TC ON TC.FID = CUST.FMASTERID ";
                    queryObj.SQLFrom = queryObj.SQLFrom + strCompeletTable;
                }
            }
            queryObj.SQLWhere += sbRowFilter.ToString();
        }

        /// <summary>
        /// 构造Sql参数，于OnPrepareQueryObject后构造
        /// </summary>
        protected override void OnPrepareSqlParameter(ref List<SqlParam> lstParam)
        {
            // These > 100 checks match the join branches in OnPrepareQueryObject; if they drift
            // apart, a joined parameter is left unbound or an unused one is added.
            if (!ListUtils.IsEmpty(CustomerIds) && CustomerIds.Count > 100)
            {
                lstParam.Add(new SqlParam("@FCUSID", KDDbType.Int64, CustomerIds.Distinct().ToArray()));
            }

            if (!ListUtils.IsEmpty(FoEntryids) && FoEntryids.Count() > 100)
            {
                lstParam.Add(new SqlParam("@FENTRTYID", KDDbType.Int64, FoEntryids.Distinct().ToArray()));
            }
            base.OnPrepareSqlParameter(ref lstParam);
        }
    }
}
