/*
 * Builds SQL fragments for credit checks from the rule entries in t_cre_checkruleentry. One method
 * reports whether the rules referenced by the caller's temporary archive table include an entry
 * for a given form at checkpoint '1'. The other two read the bill types named by rules attached to
 * customer archives of status 'C', one for the receivable form and one for the other-receivable
 * form. Each turns those bill types into an IN filter on T1's bill type column, which callers
 * append to their own queries.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        private bool IsSubmitDcArForUpdateOverDayAndAmount(Context ctx, UpdateCreditArgs args, string formId)
        {
            // The temp table name from args is formatted straight into the SQL, so it must be set
            // before this is called; the form id is passed as a parameter, and any matching row
            // makes the method return true.
            string sqlCount = string.Format(@"select   1 dbval  from t_cre_checkruleentry a 
join {0} b on b.FCHECKRULEID=a.FID
where a.fbillformid = @FormId and a.fcheckpoint='1'",
                 args.creditArcheiveTmpTable);

            DynamicObjectCollection dos = DBUtils.ExecuteDynamicObject(ctx, sqlCount, null, null, System.Data.CommandType.Text,
                new SqlParam("@FormId", KDDbType.String, formId));

            return dos.Count > 0;
        }

        private string GetARBillTypeFilter(Context ctx)
        {
            string filters = "";
            string getBillType = @"select distinct FBillTypeId from t_cre_checkruleentry a 
join (
select distinct t2.fcheckruleid from t_cre_custarchives t1
join t_cre_custarchivesentry t2 on t1.fid = t2.fid
where t1.fdocumentstatus = 'C') b on a.fid = b.fcheckruleid
where a.fbillformid = 'AR_receivable'";
            var sqlBillType = DBUtils.ExecuteDynamicObject(ctx, getBillType);

            // When no rule rows come back, the method returns ' AND 1=0', so the caller's query
            // matches nothing; rows whose ids are all blank instead yield an empty filter, which
            // restricts nothing.
            if (!ObjectUtils.IsNullOrEmpty(sqlBillType)
                && sqlBillType.Count > 0)
            {
                var billtypeList = new List<string>();
                foreach (var billtype in sqlBillType)
                {
                    var billtypeid = Convert.ToString(billtype["FBillTypeId"]);
                    // If this one id appears among the rule bill types, the method stops and
                    // returns an empty filter, so no bill-type restriction applies, whatever the
                    // other rows hold.
                    if (StringUtils.EqualsIgnoreCase(billtypeid, "8F7BFAF1AB0A4DCFBCE09A540F19C5C3"))
                    {
                        return "";
                    }
                    else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billtypeid))
                    {
                        billtypeList.Add(billtypeid);
                    }
                }
                if (billtypeList.Count > 0)
                {
                    string typeStr = ListUtils.JoinEx(billtypeList, ",", true);
                    // The leading and trailing spaces let the text go straight after the caller's
                    // where clause, and that query must alias the bill table as T1.
                    filters = $" AND T1.FBILLTYPEID IN ({typeStr}) ";
                }
            }
            else
            {
                return " AND 1=0";
            }

            return filters;
        }

        /// <summary>
        /// Follows the same steps as GetARBillTypeFilter, but for rules on AR_OtherRecAble.
        /// </summary>
        private string GetOtherARBillTypeFilter(Context ctx)
        {
            string filters = "";
            string getBillType = @"select distinct FBillTypeId from t_cre_checkruleentry a 
join (
select distinct t2.fcheckruleid from t_cre_custarchives t1
join t_cre_custarchivesentry t2 on t1.fid = t2.fid
where t1.fdocumentstatus = 'C') b on a.fid = b.fcheckruleid
where a.fbillformid = 'AR_OtherRecAble'";
            var sqlBillType = DBUtils.ExecuteDynamicObject(ctx, getBillType);

            if (!ObjectUtils.IsNullOrEmpty(sqlBillType)
                && sqlBillType.Count > 0)
            {
                var billtypeList = new List<string>();
                foreach (var billtype in sqlBillType)
                {
                    var billtypeid = Convert.ToString(billtype["FBillTypeId"]);
                    if (StringUtils.EqualsIgnoreCase(billtypeid, "8F7BFAF1AB0A4DCFBCE09A540F19C5C3"))
                    {
                        return "";
                    }
                    else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billtypeid))
                    {
                        billtypeList.Add(billtypeid);
                    }
                }
                if (billtypeList.Count > 0)
                {
                    string typeStr = ListUtils.JoinEx(billtypeList, ",", true);
                    filters = $" and t1.fbilltypeId in ({typeStr}) ";
                }
            }
            else
            {
                return " and 1=0";
            }

            return filters;
        }
    }
}
