/*
 * Selects stock bill entries whose base unit or secondary unit differs from the material's own
 * units into a temporary table. It then writes the material's units next to the bill's units. The
 * overrides supply the table, filter, two extra selected settings, insert text and an entry id
 * index. After the base GetStockBillErrorData returns the table name, a merge fills FMATBASEUNITID
 * and FMATSECUNITID by material id. BuildInsertSqlModel hands ten constant columns to
 * BuildInsertSql through fixFieldValue, so those calls run in that order for each setting.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.Core.SCM.STK;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace IxbeNo.SCM.App.Core.PAT
{
    /// <summary>
    /// 检查物料数据是否正确
    /// </summary>
    internal class StockBillUnitChecker : AbstractStockBillDataChecker
    {
        public StockBillUnitChecker(Context ctx, List<OrgDate> stockOrgDates)
            : base(ctx, stockOrgDates)
        {
        }

        public override string GetStockBillErrorData(string tranId)
        {
            // A blank name from the base means there is no table, and "" is returned. An empty
            // table is returned without running the merge.
            string strTableName = base.GetStockBillErrorData(tranId);
            if (string.IsNullOrWhiteSpace(strTableName))
            {
                return "";
            }
            string querySql = string.Format(@"SELECT COUNT(*) FCNT FROM {0}", strTableName);
            long intCount = DBUtils.ExecuteScalar<long>(m_Context, querySql, 0L, new SqlParam[0]);
            if (intCount == 0)
            {
                return strTableName;
            }
            // For each distinct material in the table, the base unit comes from T_BD_MATERIALBASE
            // and the auxiliary unit from T_BD_MATERIALSTOCK. Because both joins are inner, a
            // material missing from either table leaves both columns null. Example: a row with
            // material 100 and FBASEUNITID 10, whose material's base unit is 11, gets
            // FMATBASEUNITID 11.
            querySql = string.Format(@"MERGE /*+ cardinality(IT {0})*/ INTO {1} IT 
USING (SELECT TM.FMATERIALID,TB.FBASEUNITID,TMS.FAUXUNITID FROM T_BD_MATERIAL TM 
        INNER JOIN T_BD_MATERIALBASE TB ON TM.FMATERIALID = TB.FMATERIALID INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID
        WHERE TM.FMATERIALID IN (SELECT /*+ cardinality(T1 {0})*/ DISTINCT T1.FMATERIALID FROM {1} T1)
    ) IT1
ON (IT.FMATERIALID = IT1.FMATERIALID)
WHEN MATCHED THEN UPDATE
SET IT.FMATBASEUNITID = IT1.FBASEUNITID,IT.FMATSECUNITID = IT1.FAUXUNITID", intCount, strTableName);
            List<SqlParam> para = new List<SqlParam>();
            para.Add(new SqlParam("@LocaleId", Kingdee.BOS.KDDbType.Int32, m_Context.UserLocale.LCID));
            Kingdee.BOS.App.Data.DBUtils.Execute(m_Context, querySql, para);
            return strTableName;
        }
        protected override string GetCommonFilter()
        {
            // One mismatch, in either the base unit or the secondary unit, is enough to select the
            // entry.
            return " SETTING[FBASEUNITID] <> SETTING[FMATERIALID].FBaseUnitId.Id OR SETTING[FSECUNITID] <> SETTING[FMATERIALID].FAuxUnitID.Id ";
        }

        protected override string BuildTempTableName()
        {
            IDBService service = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            string tempTableName = service.CreateTemporaryTableName(m_Context);
            // The four unit columns are nullable. The insert fills the bill's two, and the merge
            // fills the material's two.
            string createSql = string.Format(@"CREATE TABLE {0} (
FTRANID VARCHAR(36) NOT NULL DEFAULT '',
FFORMID VARCHAR(36) NOT NULL DEFAULT '',
FENTRYIDNAME VARCHAR(36) NOT NULL DEFAULT '',
FSTOCKFLAGKEY VARCHAR(36) NOT NULL DEFAULT '',
FMATTABLENAME VARCHAR(36) NOT NULL DEFAULT '',
FMATFIELDNAME VARCHAR(36) NOT NULL DEFAULT '',
FBASEUNITTABLENAME VARCHAR(36) NOT NULL DEFAULT '',
FBASEUNITFIELDNAME VARCHAR(36) NOT NULL DEFAULT '',
FSECUNITTABLENAME VARCHAR(36) NOT NULL DEFAULT '',
FSECUNITFIELDNAME VARCHAR(36) NOT NULL DEFAULT '',
FBILLNO VARCHAR(255) NOT NULL DEFAULT '',
FBILLID INT NOT NULL DEFAULT 0,
FENTRYID INT NOT NULL DEFAULT 0,
FENTRYSEQ INT NOT NULL DEFAULT 0,
FMATERIALID INT NOT NULL DEFAULT 0,
FSTOCKORGID INT NOT NULL DEFAULT 0,
FBASEUNITID INT ,
FSECUNITID INT ,
FMATBASEUNITID INT ,
FMATSECUNITID INT 
)", tempTableName);
            List<string> items = new List<string>();
            items.Add(createSql);
            using (KDTransactionScope kDTransactionScope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.ExecuteBatch(m_Context, items, items.Count);
                kDTransactionScope.Complete();
            }

            return tempTableName;
        }

        /// <summary>
        /// BuildInsertSqlModel writes this field and BuildInsertSql reads it.
        /// </summary>
        string fixFieldValue = "";
        protected override string BuildInsertSqlModel(BusinessInfo info, string tranId, UpdateStockSetting setting, string tempTable)
        {
            Field fdMatField = info.GetField(setting.MaterialIdFieldKey);
            Field fdBaseUnitField = info.GetField(setting.BaseUnitIdFieldKey);
            Field fdSecUnitField = info.GetField(setting.SecUnitIdFieldKey);

            // Ten quoted constants in the order of the first ten INSERT columns. They record the
            // table and column names of the material, base unit and secondary unit fields, plus
            // the entry key name.
            fixFieldValue = string.Format(@" '{0}' AS FTRANID, '{1}' AS FFORMID,'{2}' AS FSTOCKFLAGKEY,'{3}' AS FMATTABLENAME, '{4}' AS FMATFIELDNAME,
'{5}' AS FBASEUNITTABLENAME,'{6}' AS FBASEUNITFIELDNAME, '{7}' AS FSECUNITTABLENAME,'{8}' AS FSECUNITFIELDNAME,'{9}' AS FENTRYIDNAME,  ", tranId, setting.FormId, setting.UpdateFlagFieldKey, fdMatField.TableName, fdMatField.FieldName, fdBaseUnitField.TableName, fdBaseUnitField.FieldName, fdSecUnitField.TableName, fdSecUnitField.FieldName, fdMatField.Entity.EntryPkFieldName);
            // The last two columns are FBASEUNITID and FSECUNITID, so the query must return those
            // two values after FSTOCKORGID.
            return string.Format(@"INSERT INTO {0} (FTRANID,FFORMID,FSTOCKFLAGKEY,FMATTABLENAME,FMATFIELDNAME,FBASEUNITTABLENAME,FBASEUNITFIELDNAME,
FSECUNITTABLENAME,FSECUNITFIELDNAME,FENTRYIDNAME,FBILLNO,FBILLID,FENTRYID,FENTRYSEQ,FMATERIALID,FSTOCKORGID,FBASEUNITID,FSECUNITID)", tempTable);
        }

        /// <summary>
        /// Names the base unit and secondary unit settings, which match the last two columns of the
        /// INSERT list.
        /// </summary>
        protected override List<KeyValuePair<string,string>> GetNeedSelectFieldSetKeys()
        {
            return new List<KeyValuePair<string,string>>() { new KeyValuePair<string,string>("FBASEUNITID","FBASEUNITID"),new KeyValuePair<string,string>("FSECUNITID","FSECUNITID") };
        }

        protected override string BuildInsertSql(BusinessInfo info, string tranId, UpdateStockSetting setting, string querySql, string insertModelSql)
        {
            int insertSelectPosition = 0;
            // Inserts the constants just past "SELECT " and prepends the INSERT header. Columns
            // are matched by position.
            insertSelectPosition = querySql.IndexOf("SELECT", StringComparison.InvariantCultureIgnoreCase);
            querySql = querySql.Insert(insertSelectPosition + 7, fixFieldValue);
            querySql = querySql.Insert(0, insertModelSql);

            return querySql;
        }

        protected override List<string> GetTempTableIndexSqls(string strTableName)
        {
            List<string> IndexSQLs = base.GetTempTableIndexSqls(strTableName);

            // Adds one index on FENTRYID, named from 22 hex digits of a new GUID so that names
            // differ between tables.
            Guid gsd = Guid.NewGuid();
            string uniqueRandomString = gsd.ToString("N").Substring(0, 22);
            IndexSQLs.Add(string.Format(" CREATE INDEX IDX_EID{0} ON {1} (FENTRYID) ", uniqueRandomString, strTableName));
            return IndexSQLs;
        }
    }
}
