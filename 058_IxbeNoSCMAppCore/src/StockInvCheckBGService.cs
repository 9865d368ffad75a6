/*
 * Scheduled job that finds stock organizations flagged as having finished stock initialization and
 * passes all their ids to StockCheckService.StockCheck in one call. The work runs under a
 * process-wide static lock, and no check is made when no organization matches.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.Contracts;


namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 库存期初结束初始化成功后，如果库存启用负库存控制，则进行库存的负库存检查
    /// </summary>
    public class StockInvCheckBGService :IScheduleService
    {
        private static readonly Object ExecuteObject = new Object();

        #region IScheduleService 成员

        public void Run(Context ctx, Schedule schedule)
        {
            lock (ExecuteObject)
            {
                // Selects distinct org ids whose STK system profile row has FKEY IsInvEndInitial
                // with FVALUE '1' and account book, policy and system ids of 0, and whose
                // FORGFUNCTIONS text contains '103'.
                string strSql = "SELECT DISTINCT T1.FORGID FROM T_ORG_ORGANIZATIONS T1 \r\n" +
"INNER JOIN T_BAS_SYSTEMPROFILE T2 ON T1.FORGID = T2.FORGID \r\n" +
"WHERE T2.FCATEGORY = 'STK' AND T2.FACCOUNTBOOKID = 0 AND T2.FKEY = 'IsInvEndInitial' AND T2.FACCTPOLICYID = 0 \r\n" +
"AND T2.FACCTSYSTEMID = 0 AND T2.FVALUE = '1' AND T1.FORGFUNCTIONS LIKE  '%103%'";
                var l_OrgIds = new List<Int64>();
                using (var sqlReader = DBUtils.ExecuteReader(ctx, strSql))
                {
                    while (sqlReader.Read())
                    {
                        l_OrgIds.Add(Convert.ToInt64(sqlReader[0]));
                    }
                    sqlReader.Close();
                }
                if (l_OrgIds.Count <= 0)
                {
                    return;
                }

                var stockChecker = new StockCheckService();
                stockChecker.StockCheck(ctx, l_OrgIds, null, false);
            }
        }

        #endregion
    }
}
