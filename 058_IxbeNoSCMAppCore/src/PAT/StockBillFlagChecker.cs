/*
 * Builds the pieces that select stock bill entries whose update flag is not '1' and copy them into
 * a temporary table. The constructor loads each org's UpdateStockPoint profile, and GetFilterByOrg
 * reads it to choose the status condition. BuildInsertSqlModel stores this setting's constant
 * columns in fixFieldValue and returns the INSERT header, and BuildInsertSql then splices both
 * into the query. Because fixFieldValue is shared, those two calls must run in that order for each
 * setting. PUR_ReceiveBill is excluded.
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
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core.PAT
{
    /// <summary>
    /// 单据更新库存标志未正确更新校验
    /// </summary>
    internal class StockBillFlagChecker : AbstractStockBillDataChecker
    {
        /// <summary>
        /// Profile values keyed by org id as text. When no orgs are given this stays null, and
        /// every org then gets the default filter.
        /// </summary>
        private Dictionary<string, object> _updateStockPoints;

        public StockBillFlagChecker(Context ctx, List<OrgDate> stockOrgDates)
            : base(ctx, stockOrgDates)
        {
            if (stockOrgDates == null || stockOrgDates.Count < 1)
            {
                return;
            }
            CommonService service = new CommonService();
            // Duplicate org ids are removed so that each org is requested once in the batch call.
            long[] orgIds = stockOrgDates.Select(p => p.OrgId).Distinct().ToArray();
            _updateStockPoints = service.GetSystemProfileBatch(ctx, orgIds, "STK_StockParameter", "UpdateStockPoint");
        }

        protected override List<string> GetExcludeFormIds()
        {
            return new List<string>() { "PUR_ReceiveBill" };
        }

        protected override string GetFilterByOrg(OrgDate org)
        {
            // Default filter: status 'C' and an update flag other than '1'.
            string queryFilter = " SETTING[FDOCUMENTSTATUS] = 'C' AND SETTING[FUPDATEFLAG] <> '1' ";
            
            if (_updateStockPoints != null)
            {
                object updateStockPoint = null;
                _updateStockPoints.TryGetValue(org.OrgId.ToString(), out updateStockPoint);
                // Only a value whose text is exactly "1" widens the filter, and a missing org key
                // keeps the default. Example: for org 101 with value 1, the status test becomes !=
                // 'Z' instead of = 'C'.
                if (updateStockPoint != null && updateStockPoint.ToString() == "1")
                {
                    queryFilter = " SETTING[FDOCUMENTSTATUS] != 'Z' AND SETTING[FUPDATEFLAG] <> '1' ";
                }
            }

            return queryFilter;
        }

        protected override string BuildTempTableName()
        {
            IDBService service = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            string tempTableName = service.CreateTemporaryTableName(m_Context);
            string createSql = string.Format(@"CREATE TABLE {0} (
FTRANID VARCHAR(36) NOT NULL DEFAULT '',
FFORMID VARCHAR(36) NOT NULL DEFAULT '',
FENTRYIDNAME VARCHAR(36) NOT NULL DEFAULT '',
FSTOCKFLAGKEY VARCHAR(36) NOT NULL DEFAULT '',
FFLAGTABLENAME VARCHAR(36) NOT NULL DEFAULT '',
FFLAGFIELDNAME VARCHAR(36) NOT NULL DEFAULT '',
FBILLNO VARCHAR(255) NOT NULL DEFAULT '',
FBILLID INT NOT NULL DEFAULT 0,
FENTRYID INT NOT NULL DEFAULT 0,
FENTRYSEQ INT NOT NULL DEFAULT 0,
FMATERIALID INT NOT NULL DEFAULT 0,
FSTOCKORGID INT NOT NULL DEFAULT 0
)", tempTableName);
            List<string> items = new List<string>();
            items.Add(createSql);
            // Suppress runs the CREATE TABLE outside any ambient transaction.
            using (KDTransactionScope kDTransactionScope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.ExecuteBatch(m_Context, items, items.Count);
                kDTransactionScope.Complete();
            }

            return tempTableName;
        }

        /// <summary>
        /// BuildInsertSqlModel writes this field and BuildInsertSql reads it, so the model call for
        /// a setting must come first.
        /// </summary>
        string fixFieldValue = "";

        protected override string BuildInsertSqlModel(BusinessInfo info, string tranId, UpdateStockSetting setting, string tempTable)
        {
            Field fdMatField = info.GetField(setting.UpdateFlagFieldKey);

            // Six quoted constants, in the same order as the first six names of the INSERT list.
            // The trailing comma lets the query's own first column follow.
            fixFieldValue = string.Format(@" '{0}' AS FTRANID, '{1}' AS FFORMID,'{2}' AS FSTOCKFLAGKEY,'{3}' AS FFLAGTABLENAME, '{4}' AS FFLAGFIELDNAME,
'{5}' AS FENTRYIDNAME,  ", tranId, setting.FormId, setting.UpdateFlagFieldKey, fdMatField.TableName, fdMatField.FieldName, fdMatField.Entity.EntryPkFieldName);
            return string.Format(@"INSERT INTO {0} (FTRANID,FFORMID,FSTOCKFLAGKEY,FFLAGTABLENAME,FFLAGFIELDNAME,
FENTRYIDNAME,FBILLNO,FBILLID,FENTRYID,FENTRYSEQ,FMATERIALID,FSTOCKORGID)", tempTable);
        }

        protected override string BuildInsertSql(BusinessInfo info, string tranId, UpdateStockSetting setting, string querySql, string insertModelSql)
        {
            int insertSelectPosition = 0;
            // The text goes in 7 characters after the first SELECT, which is just past "SELECT ".
            // Example: "SELECT FBILLNO,..." becomes "SELECT  '…' AS FTRANID, … FBILLNO,...", and
            // the INSERT header is then prepended. INSERT ... SELECT maps columns by position, so
            // the query must return FBILLNO, FBILLID, FENTRYID, FENTRYSEQ, FMATERIALID and
            // FSTOCKORGID in that order.
            insertSelectPosition = querySql.IndexOf("SELECT", StringComparison.InvariantCultureIgnoreCase);
            querySql = querySql.Insert(insertSelectPosition + 7, fixFieldValue);
            querySql = querySql.Insert(0, insertModelSql);

            return querySql;
        }
    }
}
