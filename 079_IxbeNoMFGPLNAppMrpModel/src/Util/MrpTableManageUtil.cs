/*
 * Keeps a pool of numbered copies of the MRP calculation tables, with one row per copy in
 * T_MRP_MRPTABLEMANAGE recording whether it is in use, the metadata version and the owning compute
 * id. CreateMrpCalcMetadata copies the PLN_MRPCALCBILL metadata and picks the lowest free slot, or
 * appends a new one. It renames five entity tables with the slot number, then either creates the
 * tables, column defaults and indexes or reuses existing tables by truncating them. A stored
 * version that differs from the current one makes it drop and rebuild the reused tables.
 * CloseMetadataTable returns a slot to the pool, and GetMrpCalcMetadataTableNames supplies the
 * table list that resets, drops and column changes all iterate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel.Util
{
    /// <summary>
    /// MRP运算数据表管理
    /// </summary>
    public class MrpTableManageUtil
    {
        /// <summary>
        /// Static lock held while a slot is read, chosen and marked used, so callers in this
        /// process cannot claim the same slot concurrently.
        /// </summary>
        private static object formMetaRoot = new object();
        /// <summary>
        /// 创建并返回MRP运算临时表结构
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static FormMetadata CreateMrpCalcMetadata(Context ctx, string computeId, ref long index)
        {
            FormMetadata metadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MRPCALCBILL");
            // Table renames below are applied to the object returned by CreateCopy, not to the
            // metadata just loaded.
            FormMetadata newMetadata = (FormMetadata)Kingdee.BOS.Util.ObjectUtils.CreateCopy(metadata);

            lock (formMetaRoot)
            {
                string sqlStr = "SELECT FID,FISUSED,FMETAVERSION FROM T_MRP_MRPTABLEMANAGE ";
                // Reads every slot row; FISUSED '0' marks a free slot.
                DynamicObjectCollection lstData = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlStr, null, null, CommandType.Text);

                // Lazy LINQ query, evaluated again at IsEmpty, Min and FirstOrDefault; results
                // stay the same because lstData is not modified.
                IEnumerable<DynamicObject> freeTables = lstData.Where(o => o["FISUSED"].ToString().Equals("0"));
                bool bNewCreated = false;
                bool bExistsButUpgrade = false;
                //当前数据表已经被占用，则创建新的元数据表单
                if (ListUtils.IsEmpty(freeTables))
                {
                    // Next slot is the highest FID plus one, e.g. used FIDs 1, 2 and 3 give 4; an
                    // empty pool gives 1.
                    index = ListUtils.IsEmpty(lstData) ? 1 : lstData.Max(o => Convert.ToInt64(o["FID"])) + 1;
                    AlterMrpCalcMetadataTableName(newMetadata, index);

                    // Registers the new slot as used, with the current form version and the
                    // compute id escaped for quotes.
                    sqlStr = string.Format("INSERT INTO T_MRP_MRPTABLEMANAGE(FID,FISUSED,FMETAVERSION,FCOMPUTEID) VALUES({0},'{1}','{2}','{3}')",
                              index,
                              "1",
                              newMetadata.GetFormVersion(),
                              EscapeSqlLiteral(computeId));
                    AppServiceContext.DBService.Execute(ctx, sqlStr);
                    bNewCreated = true;
                }
                //利用已有之前没有用到的数据表
                else
                {
                    // tmpindex keeps the chosen FID for the lookup below; e.g. free FIDs 2 and 5
                    // give slot 2.
                    var tmpindex = index = freeTables.Min(o => Convert.ToInt64(o["FID"]));
                    AlterMrpCalcMetadataTableName(newMetadata, index);

                    sqlStr = string.Format("UPDATE T_MRP_MRPTABLEMANAGE SET FISUSED = '1', FCOMPUTEID = '{1}' WHERE FID = {0} ",
                              index, EscapeSqlLiteral(computeId));
                    AppServiceContext.DBService.Execute(ctx, sqlStr);

                    //修改约束
                    AlterMrpCalcTableConstaint(ctx, newMetadata, computeId);
                    
                    //清理数据表里面的数据
                    ResetMrpCalcMetadataTable(ctx, newMetadata);

                    // Compares the stored FMETAVERSION of the chosen slot with the current form
                    // version; any difference triggers the rebuild below.
                    if (!string.Equals(Convert.ToString(freeTables.FirstOrDefault(f => Convert.ToInt64(f["FID"]) == tmpindex)["FMETAVERSION"]), newMetadata.GetFormVersion()))
                    {
                        bExistsButUpgrade = true;
                    }
                }

                // Tables are created only after the name suffix is applied, then the FID default
                // is set and the indexes are added.
                if (bNewCreated)
                {
                    //创建数据表
                    AppServiceContext.CreatFormMetadataTable(ctx, newMetadata);
                    //修改约束
                    AlterMrpCalcTableConstaint(ctx, newMetadata, computeId);
                    //创建索引
                    CreateMrpCalcTableIndex(ctx, index);
                }

                //如果是升级的模型，清理原数据表，重建新元数据表单
                if (bExistsButUpgrade)
                {
                    // Drops and recreates the slot's tables, which also redoes the column default
                    // set on the reuse path.
                    UpgradeMrpCalcMetadataTable(ctx, index, newMetadata, computeId);
                }
            }

            // The out index identifies the slot to pass to CloseMetadataTable when the run ends.
            return newMetadata;
        }

        /// <summary>
        /// 释放元数据临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="index"></param>
        public static void CloseMetadataTable(Context ctx, long index)
        {
            // Only frees the slot row; tables and their data remain until the next reuse truncates
            // them. FCOMPUTEID becomes a single space.
            string sqlStr = string.Format("UPDATE T_MRP_MRPTABLEMANAGE SET FISUSED = '0', FCOMPUTEID = ' ' WHERE FID = {0}", index);
            AppServiceContext.DBService.Execute(ctx, sqlStr);
        }

        /// <summary>
        /// 重置元数据临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="newMrpCalcMetadata"></param>
        private static void ResetMrpCalcMetadataTable(Context ctx, FormMetadata newMrpCalcMetadata)
        {
            //正常的重置数据
            List<string> lstMrpCalcMetadataTableNames = GetMrpCalcMetadataTableNames(newMrpCalcMetadata);
            // One TRUNCATE per main and split table, all sent in one batch.
            var resetData = new List<string>();

            foreach (var table in lstMrpCalcMetadataTableNames)
            {
                resetData.Add(string.Format("TRUNCATE TABLE {0};", table));
            }

            AppServiceContext.DbUtils.ExecuteBatch(ctx, resetData, resetData.Count);
        }

        /// <summary>
        /// 升级数据表
        /// </summary>
        /// <param name="newMrpCalcMetadata"></param>
        public static void UpgradeMrpCalcMetadataTable(Context ctx, long index, FormMetadata newMrpCalcMetadata, string computeId)
        {
            // Drops every main and split table, rebuilds them as for a new slot, then stores the
            // new version so later reuse skips the rebuild.
            List<string> lstMrpCalcMetadataTableNames = GetMrpCalcMetadataTableNames(newMrpCalcMetadata);

            ITemporaryTableService service = AppServiceContext.GetService<ITemporaryTableService>();
            service.DropTable(ctx, new HashSet<string>(lstMrpCalcMetadataTableNames));

            //创建数据表
            AppServiceContext.CreatFormMetadataTable(ctx, newMrpCalcMetadata);
            //修改约束
            AlterMrpCalcTableConstaint(ctx, newMrpCalcMetadata, computeId);
            //创建索引
            CreateMrpCalcTableIndex(ctx, index);

            string sqlStr = string.Format("UPDATE T_MRP_MRPTABLEMANAGE SET FMETAVERSION = '{1}' WHERE FID = {0} ",
                        index, newMrpCalcMetadata.GetFormVersion());
            AppServiceContext.DbUtils.Execute(ctx, sqlStr);
        }
 
        /// <summary>
        /// Sets FID on every table to VARCHAR(36), nullable, with the compute id as default,
        /// through the p_AlterColumn stored procedure.
        /// </summary>
        public static void AlterMrpCalcTableConstaint(Context ctx, FormMetadata newMrpCalcMetadata, string computeId= "")
        {
            List<string> lstSqls = new List<string>();
            string sql = string.Empty;

            List<string> lstMrpCalcMetadataTableNames = GetMrpCalcMetadataTableNames(newMrpCalcMetadata);

            //默认值嵌套在字符串参数中，需两次转义
            string escapedComputeId = EscapeSqlLiteral(EscapeSqlLiteral(computeId));
            // The Oracle and other templates differ only in the trailing semicolon.
            var tempSql_ORACLE = " EXEC p_AlterColumn '{0}', 'FID', 'VARCHAR(36)', 'NULL', '0011', '''{1}'''; ";
            var tempSql_MSSQL = " EXEC p_AlterColumn '{0}', 'FID', 'VARCHAR(36)', 'NULL', '0011', '''{1}''' ";
            if (ctx.DatabaseType == DatabaseType.Oracle)
            {
                foreach (var tableName in lstMrpCalcMetadataTableNames)
                {
                    sql = string.Format(tempSql_ORACLE, tableName, escapedComputeId);
                    lstSqls.Add(sql);
                }
            }
            else
            {
                foreach (var tableName in lstMrpCalcMetadataTableNames)
                {
                    sql = string.Format(tempSql_MSSQL, tableName, escapedComputeId);
                    lstSqls.Add(sql);
                }
            }
            // Batch size 1 sends each ALTER separately.
            AppServiceContext.DbUtils.ExecuteBatch(ctx, lstSqls, 1);
        }

        /// <summary>
        /// 创建索引
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="index"></param>
        public static void CreateMrpCalcTableIndex(Context ctx, long index)
        {
            // Table and index names are built from the slot number here, not read from metadata;
            // the number in each index name keeps names distinct across slots.
            List<string> lstSql = new List<string>();

            lstSql.Add(string.Format("create index IDX_MRP_MD{0}_MTRLID on T_MRP_MATERIALDATA{0}(FMATERIALID);", index));
            lstSql.Add(string.Format("create index IDX_MRP_MD{0}_MTRLIDORG on T_MRP_MATERIALDATA{0}(FMASTERID, FUSEORGID);", index));
            lstSql.Add(string.Format("create index IDX_MRP_SD{0}_MTRLID ON T_MRP_SUPPLYDATA{0}(FMATERIALID);", index));
            lstSql.Add(string.Format("create index IDX_MRP_SD{0}_RELATION ON T_MRP_SUPPLYDATA{0}(FRELATIONFORMID, FRELATIONINTERID, FRELATIONENTRYID);", index));
            lstSql.Add(string.Format("create index IDX_MRP_DD{0}_MTRLID ON T_MRP_DEMANDDATA{0}(FMATERIALID)", index));
            lstSql.Add(string.Format("create index IDX_MRP_DD{0}_PARENT ON T_MRP_DEMANDDATA{0}(FPARENTFORMID, FPARENTINTERID, FPARENTENTRYID)", index));
            lstSql.Add(string.Format("create index IDX_MRP_DD{0}_RELATION ON T_MRP_DEMANDDATA{0}(FRELATIONFORMID, FRELATIONINTERID, FRELATIONENTRYID)", index));
            lstSql.Add(string.Format("create index IDX_MRP_DD{0}_ROWID ON T_MRP_DEMANDDATA{0}(FROWID)", index));
            lstSql.Add(string.Format("create index IDX_MRP_DD{0}_SOURCE ON T_MRP_DEMANDDATA{0}(FSRCFORMID, FSRCINTERID, FSRCENTRYID)", index));
            lstSql.Add(string.Format("create index IDX_MRP_CPD{0}_MTRLID ON T_MRP_COMPUTEDATA{0}(FRELATIONMATERIALID)", index));
            lstSql.Add(string.Format("create index IDX_MRP_CPD{0}_RELATION ON T_MRP_COMPUTEDATA{0}(FRELATIONFORMID, FRELATIONINTERID, FRELATIONENTRYID)", index));

            AppServiceContext.DbUtils.ExecuteBatch(ctx, lstSql, lstSql.Count);
        }


        /// <summary>
        /// 修改元数据表名称，增加指定的后缀
        /// </summary>
        /// <param name="mrpCalcMetadata"></param>
        /// <param name="index"></param>
        private static void AlterMrpCalcMetadataTableName(FormMetadata mrpCalcMetadata, long index)
        {
            // The same five keys appear in GetMrpCalcMetadataTableNames; both lists must match, or
            // renamed tables would be missed by reset and drop.
            List<string> lstMrpCalcTableKeys = new List<string>();
            lstMrpCalcTableKeys.Add("FMaterialEntity");
            lstMrpCalcTableKeys.Add("FDemandEntity");
            lstMrpCalcTableKeys.Add("FSupplyEntity");
            lstMrpCalcTableKeys.Add("FComputeEntity");
            lstMrpCalcTableKeys.Add("FWtiteOffEntity");
            var entitys = mrpCalcMetadata.BusinessInfo.Entrys;
            foreach (var item in entitys)
            {
                if (lstMrpCalcTableKeys.Contains(item.Key))
                {
                    // Appends the slot number with no separator, e.g. a table T_X in slot 3
                    // becomes T_X3.
                    item.TableName = string.Format("{0}{1}", item.TableName, index);
                }
            }

            // The dynamic object type is requested again with true after the renames have been
            // applied.
            mrpCalcMetadata.BusinessInfo.GetDynamicObjectType(true);
        }

        /// <summary>
        /// 获取MRP运算数据表名称
        /// </summary>
        /// <param name="mrpCalcMetadata"></param>
        /// <returns></returns>
        public static List<string> GetMrpCalcMetadataTableNames(FormMetadata mrpCalcMetadata)
        {
            List<string> lstTables = new List<string>();
            List<string> lstMrpCalcTableKeys = new List<string>();
            lstMrpCalcTableKeys.Add("FMaterialEntity");
            lstMrpCalcTableKeys.Add("FDemandEntity");
            lstMrpCalcTableKeys.Add("FSupplyEntity");
            lstMrpCalcTableKeys.Add("FComputeEntity");
            lstMrpCalcTableKeys.Add("FWtiteOffEntity");
            var entitys = mrpCalcMetadata.BusinessInfo.Entrys;
            foreach (var item in entitys)
            {
                if (lstMrpCalcTableKeys.Contains(item.Key))
                {
                    // Adds the main table, then one name per split table as main_suffix, e.g. T_X3
                    // with suffix A gives T_X3_A.
                    lstTables.Add(item.TableName);
                    foreach (var splitTable in item.SplitTables)
                    {
                        lstTables.Add(string.Format("{0}_{1}", item.TableName, splitTable.Suffix));
                    }
                }
            }
            return lstTables;
        }

        /// <summary>
        /// SQL字符串常量转义
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote; null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
