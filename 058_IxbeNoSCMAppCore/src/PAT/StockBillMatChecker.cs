/*
 * Selects stock bill entries whose material's use org differs from the entry's stock org into a
 * temporary table. It then finds the material that this stock org uses for the same master. The
 * overrides supply the table, filter, insert text and extra indexes. After the base
 * GetStockBillErrorData returns the table name, a merge writes the org's material id, number and
 * name onto each row. BuildInsertSqlModel hands the constant columns to BuildInsertSql through
 * fixFieldValue, so those two calls run in that order for each setting.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.Core.SCM.STK;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.SCM.App.Core.PAT
{
    /// <summary>
    /// 检查物料数据是否正确
    /// </summary>
    internal class StockBillMatChecker : AbstractStockBillDataChecker
    {
        public StockBillMatChecker(Context ctx, List<OrgDate> stockOrgDates)
            : base(ctx, stockOrgDates)
        {
        }

        public override string GetStockBillErrorData(string tranId)
        {
            // If the base returns a blank name there is no table, and "" is returned.
            string strTableName = base.GetStockBillErrorData(tranId);
            if (string.IsNullOrWhiteSpace(strTableName))
            {
                return "";
            }
            string querySql = string.Format(@"SELECT COUNT(*) FCNT FROM {0}", strTableName);
            // An empty table is returned without the merge, and the row count also feeds the
            // cardinality hints.
            long intCount = DBUtils.ExecuteScalar<long>(m_Context, querySql, 0L, new SqlParam[0]);
            if (intCount == 0)
            {
                return strTableName;
            }
            // T21 pairs each row's material master id with its stock org. A second join to
            // T_BD_MATERIAL on master id and use org finds the copy of that material used by the
            // org. Example: a row has material 100 with master 50 in stock org 2, and material 120
            // has master 50 and use org 2. FORGMATERIALID becomes 120, with that material's number
            // and name. With no such copy the row is unmatched and keeps 0 and null values. The
            // LEFT JOIN yields a null name when the user's locale has no text.
            querySql = string.Format(@"MERGE /*+ cardinality(IT {0})*/ INTO {1} IT 
USING (SELECT TM.FMATERIALID,T21.FENTRYID,T21.FMATTABLENAME,T21.FMATFIELDNAME,TM.FNUMBER FMATNUMBER,TM_L.FNAME FMATNAME
    FROM (SELECT /*+ cardinality(T11 {0})*/ DISTINCT TM1.FMASTERID,T11.FSTOCKORGID,T11.FENTRYID,T11.FMATTABLENAME,T11.FMATFIELDNAME FROM T_BD_MATERIAL TM1 
           INNER JOIN {1} T11 ON TM1.FMATERIALID = T11.FMATERIALID) T21 
           INNER JOIN T_BD_MATERIAL TM ON T21.FMASTERID = TM.FMASTERID AND T21.FSTOCKORGID = TM.FUSEORGID
           LEFT JOIN T_BD_MATERIAL_L TM_L ON TM.FMATERIALID = TM_L.FMATERIALID AND TM_L.FLOCALEID = @LocaleId
    ) IT1
ON (IT.FENTRYID = IT1.FENTRYID AND IT.FMATTABLENAME = IT1.FMATTABLENAME AND IT.FMATFIELDNAME = IT1.FMATFIELDNAME)
WHEN MATCHED THEN UPDATE
SET IT.FORGMATERIALID = IT1.FMATERIALID,IT.FMATNUMBER = IT1.FMATNUMBER,IT.FMATNAME = IT1.FMATNAME", intCount, strTableName);
            List<SqlParam> para = new List<SqlParam>();
            // The user locale's LCID selects the language of the material name.
            para.Add(new SqlParam("@LocaleId", Kingdee.BOS.KDDbType.Int32, m_Context.UserLocale.LCID));
            Kingdee.BOS.App.Data.DBUtils.Execute(m_Context, querySql, para);
            return strTableName;
        }

        protected override string BuildTempTableName()
        {
            IDBService service = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            string tempTableName = service.CreateTemporaryTableName(m_Context);
            // The insert leaves FORGMATERIALID, FMATNUMBER and FMATNAME at their defaults; only
            // the merge fills them.
            string createSql = string.Format(@"CREATE TABLE {0} (
FTRANID VARCHAR(36) NOT NULL DEFAULT '',
FFORMID VARCHAR(36) NOT NULL DEFAULT '',
FENTRYIDNAME VARCHAR(36) NOT NULL DEFAULT '',
FSTOCKFLAGKEY VARCHAR(36) NOT NULL DEFAULT '',
FMATTABLENAME VARCHAR(36) NOT NULL DEFAULT '',
FMATFIELDNAME VARCHAR(36) NOT NULL DEFAULT '',
FBILLNO VARCHAR(255) NOT NULL DEFAULT '',
FBILLID INT NOT NULL DEFAULT 0,
FENTRYID INT NOT NULL DEFAULT 0,
FENTRYSEQ INT NOT NULL DEFAULT 0,
FMATERIALID INT NOT NULL DEFAULT 0,
FSTOCKORGID INT NOT NULL DEFAULT 0,
FORGMATERIALID INT NOT NULL DEFAULT 0,
FMATNUMBER NVARCHAR(255),
FMATNAME NVARCHAR(255)
)", tempTableName);
            List<string> items = new List<string>();
            items.Add(createSql);
            // The table is created outside any ambient transaction.
            using (KDTransactionScope kDTransactionScope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.ExecuteBatch(m_Context, items, items.Count);
                kDTransactionScope.Complete();
            }

            return tempTableName;
        }

        protected override List<string> GetExcludeFormIds()
        {
            return new List<string>() { "PUR_ReceiveBill" };
        }

        protected override string GetCommonFilter()
        {
            // The base checker puts this text in brackets of its own when it combines the filter
            // parts.
            return " SETTING[FMATERIALID].FUseOrgId.Id <> SETTING[FSTOCKORGID]";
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

            // Six quoted constants, ordered like the first six INSERT columns. FMATTABLENAME and
            // FMATFIELDNAME record where the material field is stored, and the merge matches rows
            // on them.
            fixFieldValue = string.Format(@" '{0}' AS FTRANID, '{1}' AS FFORMID,'{2}' AS FSTOCKFLAGKEY,'{3}' AS FMATTABLENAME, '{4}' AS FMATFIELDNAME,'{5}' AS FENTRYIDNAME,  ", tranId, setting.FormId, setting.UpdateFlagFieldKey, fdMatField.TableName, fdMatField.FieldName, fdMatField.Entity.EntryPkFieldName);
            return string.Format(@"INSERT INTO {0} (FTRANID,FFORMID,FSTOCKFLAGKEY,FMATTABLENAME,FMATFIELDNAME,FENTRYIDNAME,FBILLNO,
FBILLID,FENTRYID,FENTRYSEQ,FMATERIALID,FSTOCKORGID)", tempTable);
        }

        protected override string BuildInsertSql(BusinessInfo info, string tranId, UpdateStockSetting setting, string querySql, string insertModelSql)
        {
            int insertSelectPosition = 0;
            // Inserts the constants just past "SELECT " and prepends the INSERT header. The
            // query's own columns must then follow in the order FBILLNO through FSTOCKORGID.
            insertSelectPosition = querySql.IndexOf("SELECT", StringComparison.InvariantCultureIgnoreCase);
            querySql = querySql.Insert(insertSelectPosition + 7, fixFieldValue);
            querySql = querySql.Insert(0, insertModelSql);

            return querySql;
        }

        protected override List<string> GetTempTableIndexSqls(string strTableName)
        {
            List<string> IndexSQLs = base.GetTempTableIndexSqls(strTableName);

            // Each index name takes 22 of the 32 hex digits of a new GUID, which keeps names at 29
            // characters and distinct across tables. The three indexes cover the material id and
            // the two columns in the merge's ON clause.
            Guid gsd = Guid.NewGuid();
            string uniqueRandomString = gsd.ToString("N").Substring(0, 22);
            IndexSQLs.Add(string.Format(" CREATE INDEX IDX_MID{0} ON {1} (FMATERIALID) ", uniqueRandomString, strTableName));
            gsd = Guid.NewGuid();
            uniqueRandomString = gsd.ToString("N").Substring(0, 22);
            IndexSQLs.Add(string.Format(" CREATE INDEX IDX_MTN{0} ON {1} (FMATTABLENAME) ", uniqueRandomString, strTableName));
            gsd = Guid.NewGuid();
            uniqueRandomString = gsd.ToString("N").Substring(0, 22);
            IndexSQLs.Add(string.Format(" CREATE INDEX IDX_MFN{0} ON {1} (FMATFIELDNAME) ", uniqueRandomString, strTableName));
            return IndexSQLs;
        }
    }
}
