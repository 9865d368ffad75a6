/*
 * Finds which entry rows of a form already have business-flow records that take them as source.
 * ValidateIsPush asks IBusinessFlowDataService to load flow instance data, with history, for the
 * given entry ids into temporary tables. It then queries the entry table for rows whose source
 * table belongs to this form and entity, collects their source ids, and finally drops the four
 * temporary tables named in the load result.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Metadata.FormElement;
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;


namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 下推标记数据获取
    /// </summary>
    public static class MFGIsPushUtil
    {
        /// <summary>
        /// 下推标记情况获取
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="metaData"></param>
        /// <param name="entryKey"></param>
        /// <param name="entryIds"></param>
        /// <returns></returns>
        public static List<long> ValidateIsPush(Context ctx,FormMetadata metaData,string entryKey,List<long> entryIds)
        {
            List<long> lstRowID = new List<long>();
            using (new SessionScope())
            {
                // The form id and entry key identify which entity's rows the given ids belong to.
                // The returned object names the temporary tables that the query below reads and
                // the drops at the end remove.
                ReadInstDatasWithHisArgs args = new ReadInstDatasWithHisArgs(metaData.BusinessInfo.GetForm().Id, entryKey, entryIds.ToArray());
                IBusinessFlowDataService bizService = ServiceHelper.GetService<IBusinessFlowDataService>();
                var datas = bizService.LoadInstDatasWithHis(ctx, args);
                //获取数据
                string sql = @" select distinct a.FTTableName,a.FSID from {0} a 
inner join T_BF_TABLEDEFINE b on a.FSTABLENAME = b.FTABLENUMBER and b.FFORMID = @FFORMID and b.FENTITYKEY=@FENTITYKEY
where exists (select 1 from table(fn_StrSplit(@FID,',',1)) d where d.FID = a.FSID ) ";
                List<SqlParam> sqlParameters = new List<SqlParam>();
                sqlParameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, entryIds.ToArray()));
                sqlParameters.Add(new SqlParam("@FFORMID", KDDbType.String, metaData.BusinessInfo.GetForm().Id));
                sqlParameters.Add(new SqlParam("@FENTITYKEY", KDDbType.String, entryKey));
                // Only the temporary table name is written into the text; the ids, form id and
                // entry key go through parameters.
                sql = string.Format(sql, datas.TmpTableEntry);
                using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, sqlParameters))
                {
                    while (dataReader.Read())
                    {
                        // Only FSID is collected, so the result holds source entry ids and may
                        // repeat one for each target table.
                        lstRowID.Add(Convert.ToInt64(dataReader["FSID"]));
                    }
                    dataReader.Close();
                }
                //删除临时表
                DBUtils.DropSessionTemplateTable(ctx, datas.TmpTableMasterIds);
                // All four temporary tables from the load result are dropped, including those this
                // method never queries.
                DBUtils.DropSessionTemplateTable(ctx, datas.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, datas.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, datas.TmpTableAmount);

            }
            return lstRowID;
        }
    }
}
