/*
 * Hands out numbered copies of a form's tables. They are tracked per form in T_PLN_PLNTABLEMANAGE
 * rows holding slot index, in-use flag and metadata version. CreateDynamicMetaData reuses the
 * lowest free slot, emptying its tables and rebuilding them when the stored version differs from
 * the form's; otherwise it appends a new slot and creates its tables. Either way it renames the
 * managed entry tables by appending the slot number and returns the renamed metadata, with the
 * slot in the out parameter. AddTableNameSuffix applies the same renaming to arbitrary SQL text.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DynamicMetaData
{
    /// <summary>
    /// 动态元数据管理
    /// </summary>
    public class DynamicMetaDataManager
    {
        /// <summary>
        /// 服务上下文
        /// </summary>
        private IExtendServiceProvider ExtendServiceProvider { get; set; }

        /// <summary>
        /// 当前上下文
        /// </summary>
        private Context Context { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="extendServiceProvider">服务上下文</param>
        public DynamicMetaDataManager(IExtendServiceProvider extendServiceProvider)
        {
            ExtendServiceProvider = extendServiceProvider;
            Context = ExtendServiceProvider.GetService<Context>();
        }

        /// <summary>
        /// 创建新的元数据
        /// </summary>
        public FormMetadata CreateDynamicMetaData(AbstractDynamicMetaData dynamicMetadata, out int dynamicTableIndex)
        {
            var metadataService = ExtendServiceProvider.GetService<IMetaDataService>();
            // Table names are rewritten on newMetadata below, and every later step reads names
            // from it.
            var newMetadata = ObjectUtils.CreateCopy(metadataService.Load(Context, dynamicMetadata.FormId, true)) as FormMetadata;

            int index = 0;
            bool createTableFlag = false;
            bool upgradeFlag = false;

            DynamicObjectCollection indexCollection;
            // Only this read of the slot rows is done under the lock.
            lock (locker)
            {
                var selectIndexSql = string.Format("SELECT FINDEX,FISUSED,FMETAVERSION FROM T_PLN_PLNTABLEMANAGE WHERE FBIZFORMID = '{0}'", dynamicMetadata.FormId);
                indexCollection = DBUtils.ExecuteDynamicObject(Context, selectIndexSql);
            }

            // FISUSED '0' marks a slot released for reuse; '1' marks one in use.
            var findUnusedIndex = from w in indexCollection
                                  where string.Equals("0", Convert.ToString(w["FISUSED"]))
                                  select w;

            if (ListUtils.IsEmpty(findUnusedIndex))//不存在未使用的索引位置
            {
                // With no rows the first slot is 1, otherwise one past the highest; e.g. slots 1
                // and 2 both in use give 3. The new row is written already marked in use, with the
                // current form version.
                index = ListUtils.IsEmpty(indexCollection) ? 1 : indexCollection.Max(o => Convert.ToInt32(o["FINDEX"])) + 1;
                var id = SequentialGuid.NewGuid().ToString();
                var insertIndex = string.Format("INSERT INTO T_PLN_PLNTABLEMANAGE(FID,FBIZFORMID,FINDEX,FISUSED,FMETAVERSION) VALUES('{0}','{1}',{2},'{3}','{4}')", id, dynamicMetadata.FormId, index, "1", newMetadata.GetFormVersion());
                DBUtils.Execute(Context, insertIndex);
                //第一次写入需要创建表
                createTableFlag = true;
            }
            else//存在未使用的索引位置
            {
                // Takes the lowest free slot; e.g. free slots 2 and 4 give 2.
                index = findUnusedIndex.Min(o => Convert.ToInt32(o["FINDEX"]));
                var updateTableManage = string.Format("UPDATE T_PLN_PLNTABLEMANAGE SET FISUSED = '1' WHERE FBIZFORMID = '{0}' AND FINDEX = {1}", dynamicMetadata.FormId, index);
                DBUtils.Execute(Context, updateTableManage);

                // Clears the reused slot's data and indexes before the caller fills it again.
                this.TruncateDynamicTable(dynamicMetadata, index);

                //数据表升级
                upgradeFlag = !string.Equals(Convert.ToString(findUnusedIndex.Where(f => Convert.ToInt32(f["FINDEX"]) == index).FirstOrDefault()["FMETAVERSION"]), newMetadata.GetFormVersion());
            }
            dynamicTableIndex = index;

            //修改动态表名称
            AlterDynamicTableName(newMetadata, dynamicMetadata, index);
            // Renaming has already happened, so a new slot gets its tables created under the
            // suffixed names.
            if (createTableFlag)
            {
                AppServiceContext.MetadataService.UpdateFormMetadataTable(Context, newMetadata);
            }
            if (upgradeFlag)
            {
                this.UpgradeDynamicTable(newMetadata, dynamicMetadata, index);
            }

            return newMetadata;
        }

        /// <summary>
        /// 清空动态表
        /// </summary>
        private void TruncateDynamicTable(AbstractDynamicMetaData dynamicMetadata, long index)
        {
            // Empties every managed table under its suffixed name, e.g. T_PLN_MTRLDSDETAILDATA3
            // for slot 3.
            var truncateTableSQL = "TRUNCATE TABLE {0}";
            //清空数据表
            List<string> sqlBatchForTruncateTable = new List<string>();
            foreach (var item in dynamicMetadata.ManageTables)
            {
                sqlBatchForTruncateTable.Add(string.Format(truncateTableSQL, this.AddTableNameSuffix(dynamicMetadata, index, item)));
            }
            // Drops, where present, the slot-numbered indexes on the detail, summary and
            // aux-property tables, named as the subclasses' AlterIndexAndConstaintSQLs create
            // them. All eight drops are added whichever form is being reused.
            sqlBatchForTruncateTable.Add(string.Format(" IF EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_PLN_MDSDD_DEID{0}') DROP INDEX T_PLN_MTRLDSDETAILDATA{0}.IDX_PLN_MDSDD_DEID{0}; ", index));
            sqlBatchForTruncateTable.Add(string.Format(" IF EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_PLN_MDSDD_SEID{0}') DROP INDEX T_PLN_MTRLDSDETAILDATA{0}.IDX_PLN_MDSDD_SEID{0}; ", index));
            sqlBatchForTruncateTable.Add(string.Format(" IF EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_PLN_MDSDD_GID{0}') DROP INDEX T_PLN_MTRLDSDETAILDATA{0}.IDX_PLN_MDSDD_GID{0}; ", index));
            sqlBatchForTruncateTable.Add(string.Format(" IF EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_PLN_MDSDD_MMBA{0}') DROP INDEX T_PLN_MTRLDSDETAILDATA{0}.IDX_PLN_MDSDD_MMBA{0}; ", index));
            sqlBatchForTruncateTable.Add(string.Format(" IF EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_PLN_MDSSD_GID{0}') DROP INDEX T_PLN_MTRLDSSUMMARYDATA{0}.IDX_PLN_MDSSD_GID{0}; ", index));
            sqlBatchForTruncateTable.Add(string.Format(" IF EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_PLN_MDSSD_MMBA{0}') DROP INDEX T_PLN_MTRLDSSUMMARYDATA{0}.IDX_PLN_MDSSD_MMBA{0}; ", index));
            sqlBatchForTruncateTable.Add(string.Format(" IF EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_PLN_MDSAPD_MA{0}') DROP INDEX T_PLN_MTRLDSAUXPROPDATA{0}.IDX_PLN_MDSAPD_MA{0}; ", index));
            sqlBatchForTruncateTable.Add(string.Format(" IF EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_PLN_MDSAPD_GID{0}') DROP INDEX T_PLN_MTRLDSAUXPROPDATA{0}.IDX_PLN_MDSAPD_GID{0}; ", index));
            DBUtils.ExecuteBatch(Context, sqlBatchForTruncateTable,sqlBatchForTruncateTable.Count);
        }

        /// <summary>
        /// 修改动态表名
        /// </summary>
        private void AlterDynamicTableName(FormMetadata newMetadata, AbstractDynamicMetaData dynamicMetadata, long index)
        {
            //修改新元数据的DB表
            var entrys = newMetadata.BusinessInfo.Entrys;
            foreach (var entry in entrys)
            {
                // Only entries whose table is managed get renamed; other entries keep their shared
                // tables.
                if (dynamicMetadata.ManageTables.Contains(entry.TableName))
                {
                    // Appends the slot number, e.g. T_PLN_MTRLDSSUMMARYDATA becomes
                    // T_PLN_MTRLDSSUMMARYDATA2.
                    entry.TableName += index.ToString();
                }
            }

            //重置动态类型
            newMetadata.BusinessInfo.GetDynamicObjectType(true);
        }

        /// <summary>
        /// 修改动态表的索引和约束
        /// </summary>
        private void AlterTableIndexAndConstaint(AbstractDynamicMetaData dynamicMetadata, long index)
        {
            //检查要修改的表中是否存在可用主键，不存在则无法参与创建索引
            if (dynamicMetadata.AlterIndexAndConstaintSQLs(index).Count == 0)
            {
                // No statements for this slot means there is nothing to alter.
                return;
            }

            //更新主键以支持索引
            List<string> sqlBatch = new List<string>();

            // Index names already carry the slot from the subclass; the suffix step adds it to the
            // table names in each statement.
            foreach (var sql in dynamicMetadata.AlterIndexAndConstaintSQLs(index))
            {
                sqlBatch.Add(this.AddTableNameSuffix(dynamicMetadata, index, sql));
            }
            DBUtils.ExecuteBatch(Context, sqlBatch,sqlBatch.Count);
        }

        /// <summary>
        /// 更新动态表
        /// </summary>
        private void UpgradeDynamicTable(FormMetadata newMetadata, AbstractDynamicMetaData dynamicMetadata, long index)
        {
            // Collects suffixed names, e.g. T_PLN_MTRLDSAUXPROPDATA4 for slot 4, so only this
            // slot's copies are dropped.
            HashSet<string> tableNames = new HashSet<string>();
            foreach (var tbName in dynamicMetadata.ManageTables)
            {
                tableNames.Add(this.AddTableNameSuffix(dynamicMetadata, index, tbName));
            }

            var tableService = AppServiceContext.GetService<ITemporaryTableService>();

            //先删除原始表
            tableService.DropTable(Context, tableNames);

            //重新创建表
            AppServiceContext.MetadataService.UpdateFormMetadataTable(Context, newMetadata);

            //更新元数据版本
            {
                // Storing the new version makes the next reuse of this slot skip the rebuild
                // unless the form changes again.
                var updateVersionSql = string.Format("UPDATE T_PLN_PLNTABLEMANAGE SET FMETAVERSION = '{0}' WHERE FBIZFORMID = '{1}' AND FINDEX = {2}", newMetadata.GetFormVersion(), dynamicMetadata.FormId, index);
                DBUtils.Execute(Context, updateVersionSql);
            }
        }

        /// <summary>
        /// 给表名增加后缀
        /// </summary>
        private string AddTableNameSuffix(AbstractDynamicMetaData dynamicMetadata, long index, string origString)
        {
            foreach (var item in dynamicMetadata.ManageTables)
            {
                // Replaces each occurrence of a managed table name anywhere in the text; e.g. with
                // slot 2, "ON T_PLN_MTRLDSDETAILDATA(FGROUPID)" becomes "ON
                // T_PLN_MTRLDSDETAILDATA2(FGROUPID)".
                origString = origString.Replace(item, item + index.ToString());
            }
            return origString;
        }

        //锁
        private static object locker = new object();
    }
}
