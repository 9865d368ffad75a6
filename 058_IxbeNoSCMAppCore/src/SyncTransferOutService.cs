/*
 * Updates the sync status of transfer-out bills and finds goods-file records (bill number and
 * goods name) for a material number or for each entry of one transfer-out bill. For the per-entry
 * lookup, GetSKUNumberByBillId gathers the bill's distinct auxiliary property ids. It creates a
 * temporary table with CreateFlexTmpTable and fills it with rows built by GetAuxPropValues.
 * GetAuxPropValues depends on GetFlexNumber and on a cache of aux prop id to joined flex values
 * that is shared across calls. The entries are then joined to the goods file by material and flex
 * value. Without flex values, they are joined by material only. The temporary table is dropped
 * before the result is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public class SyncTransferOutService: ISyncTransferOutService
    {
        /// <summary>
        /// 根据单据FID，更新调出单的同步状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fId"></param>
        /// <param name="syncStatus"></param>
        public bool UpdateStkTransferOutSyncStatus(Context ctx, string fId, string syncStatus)
        {
            
            string sWsql = @"UPDATE T_STK_STKTRANSFEROUT SET FSYNCSTATUS=@FSYNCSTATUS WHERE FID=@FID ";
            List<SqlParam> pWparams = new List<SqlParam>() { new SqlParam("@FSYNCSTATUS", KDDbType.String, syncStatus), new SqlParam("@FID", KDDbType.Int32, fId) };

            var wRslt = DBUtils.ExecuteWithTime(ctx, sWsql, pWparams, 120);
            // Returns true when at least one row matched the given FID, and false when none did.
            return wRslt > 0;
        }

        /// <summary>
        /// 根据物料编码，获取对应的SKU
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialNumber"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetSKUNumberByMaterialNumber(Context ctx, string materialNumber)
        {
            // Holds at most one pair: the goods-file bill number as key and the goods name as
            // value.
            Dictionary<string, string> findSKUNumber = new Dictionary<string, string>();
            
            string sql1 = @"SELECT T1.FBILLNO,T1.FGOODNAME FROM T_ECC_GOODFILE T1
                        LEFT JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID
                            WHERE TM.FNUMBER = @materialNumber ";
            SqlParam param = new SqlParam("@materialNumber", KDDbType.String, materialNumber);
            // The WHERE on TM.FNUMBER only keeps rows whose material matched, so the LEFT JOIN
            // behaves as an inner join here.
            DynamicObjectCollection dynamicObjects = DBUtils.ExecuteDynamicObject(ctx, sql1, null, null, CommandType.Text, param);
            if (dynamicObjects != null && dynamicObjects.Count>0)
            {
                // Only the first returned row is used even if several goods-file records share the
                // material. With no rows, the empty dictionary is returned.
                findSKUNumber.Add(Convert.ToString(dynamicObjects[0]["FBILLNO"]), Convert.ToString(dynamicObjects[0]["FGOODNAME"]));
            }
            return findSKUNumber;
        }

         /// <summary>
         /// 根据调出单FID，获取各分录对应的商品档案
         /// </summary>
         /// <param name="ctx"></param>
         /// <param name="billId"></param>
         /// <returns></returns>
        public Dictionary<long, KeyValuePair<string, string>> GetSKUNumberByBillId(Context ctx, long billId)
        {
            Dictionary<long, KeyValuePair<string, string>> dicEX = new Dictionary<long, KeyValuePair<string, string>>();

            // billId is a long, so formatting it into the SQL only inserts digits.
            string query = string.Format(@"SELECT DISTINCT B.FAUXPROPID FROM T_STK_STKTRANSFEROUT A 
                                        INNER JOIN  T_STK_STKTRANSFEROUTENTRY B ON A.FID = B.FID WHERE A.FID = {0} ", billId);

            List<Int64> auxPropIds = new List<Int64>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, query))
            {
                while (dr.Read())
                {
                    auxPropIds.Add(Convert.ToInt64(dr[0]));
                }
                dr.Close();
            }

            IDBService dbservice = ServiceHelper.GetService<IDBService>();
            DataTable dtAuxPropValue = null;
            string tableNameFlexs = "";

            // The temporary table is only created when the bill has at least one entry row.
            if (auxPropIds.Count > 0)
            {
                tableNameFlexs = CreateFlexTmpTable(ctx, dbservice);
                // Returns null when there are no active flex items, which sends the code to the
                // material-only query below.
                dtAuxPropValue = GetAuxPropValues(ctx, tableNameFlexs, auxPropIds, dbservice);
            }
            if (dtAuxPropValue != null && dtAuxPropValue.Rows.Count > 0)
            {
                // The DataTable's TableName was set to the temporary table name, which is how
                // these rows land in that table.
                DBUtils.BulkInserts(ctx, dtAuxPropValue);
                // The goods file is matched on the master material id and on FAUXPROPVALUE, the
                // comma-joined flex values built by GetAuxPropValues, so the match depends on the
                // exact same value order and separator.
                query = string.Format(@"SELECT DISTINCT B.FENTRYID,EC.FBILLNO,EC.FGOODNAME FROM T_STK_STKTRANSFEROUT A 
                                        INNER JOIN  T_STK_STKTRANSFEROUTENTRY B ON A.FID = B.FID 
                                        LEFT JOIN T_BD_MATERIAL TM ON B.FMATERIALID = TM.FMATERIALID
                                        LEFT JOIN {1} FLEXS ON B.FAUXPROPID=FLEXS.FAUXPROPID 
                                        LEFT JOIN T_ECC_GOODFILE EC ON EC.FMATERIALID=TM.FMASTERID  AND EC.FAUXPROPID=FLEXS.FAUXPROPVALUE
                                        WHERE A.FID = {0} ", billId, tableNameFlexs);
            }
            else
            {
                //单据体ID有重复            
                query = string.Format(@"SELECT DISTINCT B.FENTRYID,EC.FBILLNO,EC.FGOODNAME FROM T_STK_STKTRANSFEROUT A 
                                        INNER JOIN  T_STK_STKTRANSFEROUTENTRY B ON A.FID = B.FID 
                                        LEFT JOIN T_BD_MATERIAL TM ON B.FMATERIALID = TM.FMATERIALID
                                        LEFT JOIN T_ECC_GOODFILE EC ON EC.FMATERIALID=TM.FMASTERID 
                                        WHERE A.FID = {0} ", billId);
            }

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, query))
            {
                while (reader.Read())
                {
                    // The joins can return several goods-file rows for one entry. Only the first
                    // row read per entry id is kept.
                    if (!dicEX.Keys.Contains(Convert.ToInt64(reader[0])))
                    {
                        // An entry with no matching goods file gets empty strings, because
                        // Convert.ToString turns a database null into "".
                        dicEX.Add(Convert.ToInt64(reader[0]), new KeyValuePair<string, string>(Convert.ToString(reader[1]), Convert.ToString(reader[2])));
                    }
                }
                reader.Close();
            }

            // Drops the temporary table once the reader is done with it.
            dbservice.DeleteTemporaryTableName(ctx, new string[] { tableNameFlexs });
            return dicEX;
        }

        /// <summary>
        /// 获取辅助属性信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="auxPropIds"></param>
        /// <param name="dbservice"></param>
        /// <returns></returns>
        public static DataTable GetAuxPropValues(Context ctx, string tableName, List<Int64> auxPropIds, IDBService dbservice)
        {
            // No ids means no rows to build, and null tells the caller to skip the temporary-table
            // join.
            if (null == auxPropIds || auxPropIds.Count < 1)
            {
                return null;
            }

            // 获取自由项名称
            List<string> flexNumbers = GetFlexNumber(ctx, dbservice);
            // With no active flex items there are no columns to read, so null is returned.
            if (null == flexNumbers || flexNumbers.Count <= 0)
            {
                return null;
            }

            // The table name must equal the temporary table name so that the bulk insert in
            // GetSKUNumberByBillId targets it.
            DataTable rtnTable = new DataTable(tableName);

            DataColumn ddc = new DataColumn() { DataType = typeof(Int64), AllowDBNull = false, ColumnName = "FAUXPROPID" };
            rtnTable.Columns.Add(ddc);
            // The empty default is "" on SQL Server and a single space elsewhere, matching the NOT
            // NULL default in CreateFlexTmpTable.
            ddc = new DataColumn() { DataType = typeof(string), AllowDBNull = false, DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ", ColumnName = "FAUXPROPVALUE" };
            rtnTable.Columns.Add(ddc);

            // A seed row maps aux prop id 0 to the empty value, so entries whose aux prop id is 0
            // also find a row in the join.
            DataRow ddr = rtnTable.NewRow();
            ddr[0] = 0;
            ddr[1] = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";
            rtnTable.Rows.Add(ddr);

            List<Int64> toQueryAuxPropIds = new List<Int64>();
            foreach (Int64 prop in auxPropIds)
            {
                // Values computed by earlier calls are reused from the area cache keyed by aux
                // prop id. Ids missing from the cache, or cached as blank, are queried again.
                string ext = Convert.ToString(CacheUtil.GetCache(ctx.GetAreaCacheKey(), "AuxPropID_ExtValue", prop.ToString()));
                if (!string.IsNullOrWhiteSpace(ext))
                {
                    ddr = rtnTable.NewRow();
                    ddr[0] = prop;
                    ddr[1] = ext;

                    rtnTable.Rows.Add(ddr);
                }
                else
                {
                    toQueryAuxPropIds.Add(prop);
                }
            }
            // If every id came from the cache, no database query is needed.
            if (toQueryAuxPropIds.Count < 1)
            {
                return rtnTable;
            }

            // Example: flex columns F1,F2 and ids 5,7,5 give "SELECT FID,F1,F2 FROM
            // T_BD_FLEXSITEMDETAILV WHERE FID IN (5,7)", because Distinct drops the repeated id.
            string sql = string.Format("SELECT FID,{0} FROM T_BD_FLEXSITEMDETAILV WHERE FID IN ({1})",
                string.Join(",", flexNumbers), string.Join(",", toQueryAuxPropIds.Distinct()));
            DynamicObjectCollection dycFlexValue = dbservice.ExecuteDynamicObject(ctx, sql);
            if (ObjectUtils.IsNullOrEmpty(dycFlexValue) || dycFlexValue.Count <= 0)
            {
                return rtnTable;
            }

            foreach (DynamicObject obj in dycFlexValue)
            {
                List<string> flexValues = new List<string>();
                foreach (string name in flexNumbers)
                {
                    string fx = Convert.ToString(obj[name]);
                    // Blank and "0" values are skipped. Example: F1 = "101", F2 = "0", F3 = "205"
                    // gives the value "101,205".
                    if (!string.IsNullOrWhiteSpace(fx) && fx != "0")
                    {
                        flexValues.Add(fx);
                    }
                }
                string extValue = string.Join(",", flexValues);

                ddr = rtnTable.NewRow();
                ddr[0] = Convert.ToInt64(obj["FID"]);
                ddr[1] = extValue;
                rtnTable.Rows.Add(ddr);

                // Stores the value so later calls for the same id skip the query. An empty value
                // is stored too, but step 164 treats it as missing.
                CacheUtil.SetCache(ctx.GetAreaCacheKey(), "AuxPropID_ExtValue", obj["FID"].ToString(), extValue);
            }

            return rtnTable;
        }

        /// <summary>
        /// 获取自由项名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dbservice"></param>
        /// <returns></returns>
        public static List<string> GetFlexNumber(Context ctx, IDBService dbservice)
        {
            List<string> result = new List<string>();

            // Reads the active flex column names: rows with FDOCUMENTSTATUS 'C' and FFORBIDSTATUS
            // 'A'.
            DynamicObjectCollection dycFlexNumber = dbservice.ExecuteDynamicObject(ctx, "SELECT FFLEXNUMBER FROM T_BD_FLEXAUXPROPERTY where FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'");
            if (ObjectUtils.IsNullOrEmpty(dycFlexNumber) || dycFlexNumber.Count <= 0)
            {
                // Returns null, not an empty list, when no flex item qualifies. Callers check for
                // both.
                return null;
            }
            foreach (DynamicObject obj in dycFlexNumber)
            {
                result.Add((obj["FFLEXNUMBER"]).ToString());
            }
            return result;
        }

        /// <summary>
        /// 建立临时表(仿行)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dbservice"></param>
        /// <returns></returns>
        public string CreateFlexTmpTable(Context ctx, IDBService dbservice)
        {
            // The name comes from the DB service, and the caller drops it through the same
            // service's DeleteTemporaryTableName.
            string tableName = dbservice.CreateTemporaryTableName(ctx);
            string empty = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";

            // The column names and defaults match the DataTable built in GetAuxPropValues, so the
            // bulk insert can map them.
            string dropSql = $@"
                                        CREATE TABLE {tableName}
                                        (FAUXPROPID INT NOT NULL DEFAULT(0), FAUXPROPVALUE VARCHAR(2000) NOT NULL DEFAULT('{empty}'))
                                        ";

            CommonService.ExecuteDDLSqlInTrans(ctx, dropSql);
            return tableName;
        }

    }
}
