/*
 * Creates the localized operator-entry name rows that are missing for the locales in which each
 * operator's staff employee has a name. The query pairs every operator entry with every localized
 * name of its employee and keeps only the pairs whose locale has no row for that entry yet. One
 * key per pair is drawn from the table's sequence, and one row per pair is built with the
 * employee's name and description. All rows are then bulk-inserted in a single call.
 */
using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using System.Data;

using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow;
using IxbeNo.Core.SCM;

namespace IxbeNo.SCM.App.Core
{
    public partial class CommonService : ICommonService
    {
        /// <summary>
        /// 修复Bos 帐套切换，操作人名称没有跟随的问题
        /// </summary>
        /// <param name="ctx"></param>
        public void UpdateOperatorNameByLocaleId(Context ctx)
        {
            string strSql = string.Empty;
            // The NOT EXISTS filter makes repeated runs add nothing new. For example, an entry
            // whose employee has names in two locales and which already has a row for one of them
            // yields exactly one result row. That row is for the other locale.
            strSql = @"SELECT A.FENTRYID,C.FLOCALEID,C.FNAME,C.FDESCRIPTION
FROM T_BD_OPERATORENTRY A INNER JOIN T_BD_STAFF B ON A.FSTAFFID = B.FSTAFFID 
INNER JOIN T_HR_EMPINFO_L C ON B.FEMPINFOID = C.FID
WHERE NOT EXISTS (SELECT 1 FROM T_BD_OPERATORENTRY_L L WHERE L.FENTRYID=A.FENTRYID AND L.FLOCALEID=C.FLOCALEID)";

            DynamicObjectCollection dbOperators = DBUtils.ExecuteDynamicObject(ctx, strSql);
            // With no missing pairs the method returns before requesting any sequence values, so
            // no keys are consumed.
            if (dbOperators != null && dbOperators.Count > 0)
            {
                IDBService dbService = Kingdee.BOS.Contracts.ServiceFactory.GetDBService(ctx);
                // Exactly one key is requested per result row, so pkids[i] belongs to
                // dbOperators[i] in the loop below. The array form allows that indexing.
                long[] pkids = dbService.GetSequenceInt64(ctx, "T_BD_OPERATORENTRY_L", dbOperators.Count).ToArray<long>();
                if (pkids != null && pkids.Count() > 0)
                {
                    // The table carries the target table's name, and its columns are named like
                    // the selected columns plus the key column FPKID.
                    DataTable data = new DataTable("T_BD_OPERATORENTRY_L");
                    data.Columns.Add("FPKID", typeof(long));
                    data.Columns.Add("FENTRYID", typeof(long));
                    data.Columns.Add("FLOCALEID", typeof(long));
                    data.Columns.Add("FNAME", typeof(string));
                    data.Columns.Add("FDESCRIPTION", typeof(string));

                    for (int i = 0; i < dbOperators.Count; i++)
                    {
                        DynamicObject operatorItem = dbOperators[i];

                        long pkid = pkids[i];
                        long entryid = Convert.ToInt64(operatorItem["FENTRYID"]);
                        // The locale id is read as an int and stored in a column typed as long.
                        int localeId = Convert.ToInt32(operatorItem["FLOCALEID"]);
                        string name = Convert.ToString(operatorItem["FNAME"]);
                        string des = Convert.ToString(operatorItem["FDESCRIPTION"]);

                        DataRow newRow = data.NewRow();
                        newRow["FPKID"] = pkid;
                        newRow["FENTRYID"] = entryid;
                        newRow["FLOCALEID"] = localeId;
                        newRow["FNAME"] = name;
                        newRow["FDESCRIPTION"] = des;

                        data.Rows.Add(newRow);
                    }

                    // The table has one row per query result, and that count was checked above to
                    // be positive.
                    if (data.Rows.Count > 0)
                    {
                        using (SessionScope scope=new SessionScope ())
                        {
                            DBUtils.BulkInserts(ctx, data);
                        }
                    }
                }
            }
        }
    }
}
