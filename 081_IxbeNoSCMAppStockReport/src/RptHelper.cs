/*
 * Helpers for report code that manage temporary tables and check one function permission. Temp
 * table names come from the database service and are added to a list the caller owns; the
 * DropTmpTable overloads later take that list and either drop the tables in one batch or, when the
 * busy flag is set, only clear their data through RptCommon. Other helpers run SQL, truncate a
 * table, and ask the permission service whether a check passes for a form.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Core;
using System.Collections.Generic;

namespace IxbeNo.SCM.App.Stock.Report
{
    public static class RptHelper
    {
        /// <summary>
        /// 创建统一格式的临时表名
        /// </summary>
        /// <param name="tbNameList"></param>
        public static string CreateTmpTableName(Context ctx, List<string> tbNameList)
        {
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            string tbName = dbService.CreateTemporaryTableName(ctx);
            // The name is added to the caller's list so the same list can later be passed to
            // DropTmpTable and every table created this way is dropped together.
            tbNameList.Add(tbName);
            return tbName;
        }
        /// <summary>
        /// 批量删除表名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tbNameList"></param>
        public static void DropTmpTable(Context ctx, List<string> tbNameList)
        {
            List<string> tblist = new List<string>();
            foreach (var item in tbNameList)
            {
                // Null, empty and whitespace entries are skipped before the service call.
                if (!string.IsNullOrWhiteSpace(item))
                {
                    tblist.Add(item);
                }
            }

            // A list with no usable names makes no service call at all.
            if (tblist.Count > 0)
            {
                ITemporaryTableService service = ServiceHelper.GetService<ITemporaryTableService>();
                // The HashSet removes duplicates; for example, a list of A, A and a blank entry
                // drops A once.
                service.DropTable(ctx, new HashSet<string>(tblist));
            }
        }

        /// <summary>
        /// 当历史线程临时表没有删除干净时，清表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isBusy"></param>
        /// <param name="tbNameList"></param>
        public static void DropTmpTable(Context ctx, bool isBusy, List<string> tbNameList)
        {
            // When busy, the tables are kept and only their rows are cleared, and blank names are
            // not filtered on this path.
            if (isBusy)
            {
                RptCommon.ClearTableData(ctx, tbNameList.ToArray());
            }
            else
            {
                DropTmpTable(ctx, tbNameList);
            }
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        /// <param name="tmpTbName"></param>
        public static void DropTmpTable(Context ctx, string tmpTbName)
        {
            ITemporaryTableService service = ServiceHelper.GetService<ITemporaryTableService>();
            service.DropTable(ctx, new HashSet<string>(new string[] { tmpTbName }));
        }

        /// <summary>
        /// 临时表添加数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmp"></param>
        /// <param name="sqlStr"></param>
        public static void FillTable(Context ctx, string tmp, string sqlStr)
        {
            DBUtils.Execute(ctx, sqlStr);
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmp"></param>
        public static void ClearnTable(Context ctx, string tmp)
        {
            // TRUNCATE removes every row but keeps the table, unlike DropTmpTable.
            string sqlStr = string.Format("TRUNCATE TABLE {0}", tmp);
            DBUtils.Execute(ctx, sqlStr);
        }

        /// <summary>
        /// 查看金额
        /// </summary>
        public static bool CheckViewAmount(Context ctx, string fromId)
        {

            IPermissionService service = ServiceFactory.GetPermissionService(ctx);
            // The check runs a fixed permission item against the form whose id is fromId.
            PermissionAuthResult result = service.FuncPermissionAuth(ctx,
                    new BusinessObject() { Id = fromId }, "1ff7fbd3148440809820b8f039a228a9");
            // The service is closed before the result is read, so only the returned result is used
            // after this point.
            ServiceFactory.CloseService(service);
            return result.Passed;
        }
    }
}
