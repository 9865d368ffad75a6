/*
 * Creates, finds and renames lot master records for bill entry rows, and reads production and
 * expiry dates for a lot. Each generation method first gathers each entry's lot text, org and
 * material into a session temp table. It then matches those rows against T_BD_LOTMASTER in SQL.
 * Lots that are not found are created, either through the save service or by bulk inserting rows
 * that take ids from database sequences. The expiry methods query the lot master or inventory
 * tables and return the dates. The numbering methods find numbers that clash only by letter case
 * or edge spaces, rename them, update bill text columns and write operation logs.
 * ValidateExpression decides each entry's business type and keeps parsed filters in dictionaries
 * that the calling method owns for one call.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Core.ConvertBusinessService;
using IxbeNo.SCM.App.Core.RuleCode;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Holds no fields, so each call works only on its arguments and on database state. The session
    /// temp tables live only inside the calling method.
    /// </summary>
    public class LotService : ILotService
    {
        /// <summary>
        /// Produces lot numbers from the bill's coding rule by handing the bill metadata, lot field
        /// and entries to BillRuleLotCoder. It returns whatever that coder yields for the argument
        /// false.
        /// </summary>
        public CodeAppResult GenerateLotMasterByCodeRule(Context ctx, BusinessInfo billInfo, LotField lotField, ExtendedDataEntity[] entitys)
        {
            // The coder is typed as AbstractRuleCoder, so GenerateResultByCodeRule may run logic
            // from the base class as well as from BillRuleLotCoder.
            AbstractRuleCoder coder = new BillRuleLotCoder(ctx, billInfo, lotField, entitys);
            return coder.GenerateResultByCodeRule(false);
        }

        /// <summary>
        /// Returns null when no entry has a lot text with both an org and a material. Otherwise it
        /// returns one lot master object per distinct lot number, org, material and business type.
        /// Objects for lots that already exist carry their database ids. New lots are saved and
        /// then appended after them.
        /// </summary>
        public IEnumerable<DynamicObject> GeneratrLotMasterByNumber(Context ctx, BusinessInfo billInfo, LotField lotField, ExtendedDataEntity[] entitys)
        {
            // The session temp table is created, filled, queried and dropped inside this scope.
            using (new SessionScope())
            {
                // On SQL Server the FLOT default is an empty string. On other databases it is a
                // single space. The same value is the default of both the SQL column and the
                // DataColumn below.
                string tabPre = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";
                // FBIZTYPE is '1' for rows that update stock and '2' otherwise. FLOTID and
                // FLOTMASTERID stay 0 until the MERGE below fills them from existing lot masters.
                string sqlFormat = string.Format(@" ( FLOT NVARCHAR(255) NOT NULL DEFAULT('{0}') ,
FUSEORGID INT NOT NULL DEFAULT(0) ,
FMATERIALID INT NOT NULL DEFAULT(0),
FBIZTYPE CHAR(1),
FLOTID INT NOT NULL DEFAULT (0),
FSRCMASTERID INT NOT NULL DEFAULT (0),
FLOTSTATUS CHAR(1) NOT NULL DEFAULT ('1'),
FPRODUCEDATE DATETIME NULL,
FEXPIRYDATE DATETIME NULL,
FLOTMASTERID INT NOT NULL DEFAULT(0)) ", tabPre);
                // The real table name is returned here and used from here on. The DataTable
                // carries that name so BulkInserts targets it.
                string tabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_GENLOTBYNUMBER1", sqlFormat);
                // Each DataColumn below mirrors one column of the SQL definition above, with the
                // same name, type and default. The bulk insert relies on this match.
                DataTable tabSchema = new DataTable(tabName);

                DataColumn col;
                col = new DataColumn("FLOT");
                col.DataType = typeof(string);
                col.MaxLength = 255;
                col.AllowDBNull = false;
                col.DefaultValue = tabPre;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FUSEORGID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FMATERIALID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FBIZTYPE");
                col.DataType = typeof(string);
                col.MaxLength = 1;
                col.AllowDBNull = true;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FLOTID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FSRCMASTERID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FLOTSTATUS");
                col.DataType = typeof(string);
                col.MaxLength = 1;
                col.AllowDBNull = false;
                col.DefaultValue = "1";
                tabSchema.Columns.Add(col);

                col = new DataColumn("FPRODUCEDATE");
                col.DataType = typeof(DateTime);
                col.AllowDBNull = true;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FEXPIRYDATE");
                col.DataType = typeof(DateTime);
                col.AllowDBNull = true;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FLOTMASTERID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                // isFilter is true only when the bill form has at least one update-stock filter.
                // When it is false, every row gets business type '2', except rows of the two
                // opening-balance forms checked below.
                bool isFilter = true;
                var billFormId = billInfo.GetForm().Id;
                var updateStockFilters = CommonService.GetBillUpdateStockFilters(ctx, billFormId);
                if (updateStockFilters == null || updateStockFilters.Count < 1)
                {
                    isFilter = false;
                }
                FunctionManage funcLib = null;
                if (isFilter)
                {
                    // The function library is loaded only when filters exist, because
                    // ValidateExpression needs it to evaluate them.
                    IFunctionService svr = ServiceHelper.GetService<IFunctionService>();
                    funcLib = svr.GetFunctionLib(ctx);
                }

                long curLotOrgId = 0;
                long curLotMasterId = 0;
                long matMasterId = 0;
                bool hasData = false;
                // The org and control fields are looked up by the keys the lot field names. The
                // entity reader is then primed for those two keys on the lot field's entity, so it
                // can read them from each entry row.
                Field orgField = billInfo.GetField(lotField.OrgFieldKey);
                Field controlField = billInfo.GetField(lotField.ControlFieldKey);
                List<SqlObject> sqlList = new List<SqlObject>();
                var entityRdr = new EntityFieldValueReader() { BillInfo = billInfo, Context = ctx };
                entityRdr.Initilize();
                List<string> allLoadKeys = new List<string>();
                allLoadKeys.Add(lotField.OrgFieldKey);
                allLoadKeys.Add(lotField.ControlFieldKey);
                entityRdr.GetReadValueFuncs(allLoadKeys, lotField.Entity);

                // These caches pass to ValidateExpression so that each filter text is parsed once
                // per call, however many entries there are.
                Dictionary<string, VerifyExpressionParameter> dictParas = new Dictionary<string,VerifyExpressionParameter>();
                Dictionary<string, DynamicRowModel> dictDyRowModels = new Dictionary<string, DynamicRowModel>();
                // existRows holds one composite key per row already written to the temp table. It
                // drops repeated lot, org, material and stock-flag combinations within one call.
                List<string> existRows = new List<string>();
                string strRow = "";
                bool isUpdateStock = isFilter;
                foreach (ExtendedDataEntity entity in entitys)
                {
                    strRow = "";
                    string lotNo = "";
                    // Each entry starts again from isFilter. The stock decision of the previous
                    // entry never carries over.
                    isUpdateStock = isFilter;
                    // The STK_InitInStock and SAL_INITOUTSTOCK forms always count as updating
                    // stock, whatever filters are set.
                    if (billFormId == "STK_InitInStock" || billFormId == "SAL_INITOUTSTOCK")
                    {
                        isUpdateStock = true;
                    }
                    else if (isUpdateStock)
                    {
                        isUpdateStock = false;
                        // The first filter that is blank or that the row meets sets the flag and
                        // stops the loop. If no filter matches, the row keeps false and gets
                        // business type '2'.
                        foreach (string strFilter in updateStockFilters)
                        {
                            if (string.IsNullOrWhiteSpace(strFilter))
                            {
                                isUpdateStock = true;
                                break;
                            }
                            if (ValidateExpression(ctx, dictParas, dictDyRowModels, funcLib,
                                billInfo, entity.DataEntity, strFilter.ToString(), lotField.Entity.Key))
                            {
                                isUpdateStock = true;
                                break;
                            }
                        }
                    }
                    // The lot field's text property holds the typed lot number. Rows whose text is
                    // null or whitespace add nothing.
                    object obj = lotField.TextDynamicProperty.GetValue(entity.DataEntity);
                    if (obj != null)
                        lotNo = obj.ToString();
                    if (!string.IsNullOrWhiteSpace(lotNo))
                    {
                        curLotOrgId = 0;
                        curLotMasterId = 0;
                        matMasterId = 0;
                        // If the entry already points at a lot master, its master id is kept as
                        // FSRCMASTERID. Otherwise that column stays 0.
                        DynamicObject lotMasterDyObj = lotField.DynamicProperty.GetValue(entity.DataEntity) as DynamicObject;
                        if (lotMasterDyObj != null)
                            curLotMasterId = (long)lotMasterDyObj[FormConst.MASTER_ID];
                        // The same variable is reused to hold the org object and then the material
                        // object. It is not a lot master in these later reads.
                        lotMasterDyObj = entityRdr.ReadFieldValue<DynamicObject>(entity.DataEntity, orgField, lotField.Entity);
                        if (lotMasterDyObj != null)
                            curLotOrgId = Convert.ToInt64(lotMasterDyObj["Id"]);
                        // Rows without an org or without a material master id are skipped. A lot
                        // master needs both.
                        if (curLotOrgId == 0)
                            continue;
                        lotMasterDyObj = entityRdr.ReadFieldValue<DynamicObject>(entity.DataEntity, controlField, lotField.Entity);
                        if (lotMasterDyObj != null)
                            matMasterId = Convert.ToInt64(lotMasterDyObj[FormConst.MASTER_ID]);
                        if (matMasterId == 0)
                            continue;

                        // Key example: lot "A01", org 100, material 200 and a stock-updating row
                        // give "N:A01O:100M:200S:True". Entries with "a01" in the same org and
                        // material then match it, because the check ignores case.
                        strRow = string.Concat(new object[] { "N:", lotNo, "O:", curLotOrgId.ToString(), "M:", matMasterId.ToString(), "S:", isUpdateStock });
                        // Contains scans the whole list, so time grows with the square of the
                        // number of distinct rows.
                        if (existRows.Contains(strRow, StringComparer.CurrentCultureIgnoreCase))
                            continue;

                        DataRow newRow = tabSchema.NewRow();
                        newRow["FLOT"] = lotNo;
                        newRow["FUSEORGID"] = curLotOrgId;
                        newRow["FMATERIALID"] = matMasterId;
                        // '1' marks a row that updates stock and '2' one that does not. The MERGE
                        // and the new lot masters keep this value as BizType.
                        newRow["FBIZTYPE"] = isUpdateStock ? "1" : "2";
                        newRow["FSRCMASTERID"] = curLotMasterId;
                        tabSchema.Rows.Add(newRow);
                        existRows.Add(strRow);
                        hasData = true;
                    }
                }
                // When no row was added, the temp table is dropped and null is returned. The MERGE
                // and the save step never run.
                if (hasData)
                {
                    DBUtils.BulkInserts(ctx, tabSchema);
                }
                else
                {
                    DBUtils.DropSessionTemplateTable(ctx, tabName);
                    return null;
                }

                // sqlList gets no items anywhere in this method.
                if (sqlList.Count > 0)
                {
                    DBUtils.ExecuteBatch(ctx, sqlList);
                    sqlList.Clear();
                }

                // The MERGE copies FLOTID and FMASTERID onto temp rows whose material, org, number
                // and business type equal a lot master row. Temp rows without a match keep 0 in
                // both columns. The row count is passed as a cardinality hint. Number equality
                // here follows the database collation, not the ignore-case check used above.
                sqlFormat = string.Format(@"MERGE /*+ cardinality(T0 {0})*/ INTO {1} T0
USING {2} T1
ON (T0.FMATERIALID = T1.FMATERIALID AND T0.FUSEORGID = T1.FUSEORGID AND T0.FLOT = T1.FNUMBER AND T0.FBIZTYPE = T1.FBIZTYPE)
WHEN MATCHED THEN UPDATE
SET T0.FLOTID = T1.FLOTID,T0.FLOTMASTERID = T1.FMASTERID", tabSchema.Rows.Count, tabName, "T_BD_LOTMASTER");
                DBUtils.Execute(ctx, sqlFormat);
                var metaSvr = ServiceHelper.GetService<IMetaDataService>();
                // The lot master form metadata supplies the dynamic object type that both existing
                // and new lots are built with.
                FormMetadata lotMasterMeta = metaSvr.Load(ctx, "BD_BatchMainFile", true) as FormMetadata;
                List<DynamicObject> results = new List<DynamicObject>();
                List<DynamicObject> saveObjs = new List<DynamicObject>();
                DynamicObjectType dyType = lotMasterMeta.BusinessInfo.GetDynamicObjectType();
                ISaveService saver = null;
                long lotIdCol = 0;
                // A single server time serves as both create and modify date for every lot created
                // in this call.
                DateTime opDate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                sqlFormat = string.Format("SELECT * FROM {0} ", tabName);
                using (IDataReader rdr = DBUtils.ExecuteReader(ctx, sqlFormat))
                {
                    while (rdr.Read())
                    {
                        DynamicObject existDy = null;
                        // An FLOTID of 0 means the MERGE found no lot master for this row.
                        lotIdCol = Convert.ToInt64(rdr["FLOTID"]);
                        if (lotIdCol == 0)
                        {
                            // For a new lot, an object already queued with the same material, org,
                            // number (ignoring case) and business type is reused rather than built
                            // again.
                            existDy = saveObjs.FirstOrDefault(
                                p => Convert.ToInt64(p["MaterialID_Id"]) == Convert.ToInt64(rdr["FMATERIALID"]) &&
                                    Convert.ToInt64(p["UseOrgId_Id"]) == Convert.ToInt64(rdr["FUSEORGID"]) &&
                                    p["Number"].ToString().Equals(rdr["FLOT"].ToString(), StringComparison.CurrentCultureIgnoreCase) &&
                                    p["BizType"].ToString().Equals(rdr["FBIZTYPE"].ToString()));
                        }
                        if (existDy == null)
                            existDy = new DynamicObject(dyType);
                        // For an existing lot the master id comes from the temp table. For a
                        // new lot both are zero, so the save service assigns them.
                        existDy["Id"] = lotIdCol;
                        // FLOTMASTERID is copied into the master id for both existing and new
                        // lots. For new lots it is 0.
                        existDy[FormConst.MASTER_ID] = Convert.ToInt64(rdr["FLOTMASTERID"]);
                        existDy["Number"] = rdr["FLOT"];
                        existDy["Name"] = new LocaleValue(rdr["FLOT"].ToString(), ctx.UserLocale.LCID);
                        existDy["UseOrgId_Id"] = rdr["FUSEORGID"];
                        existDy["MaterialID_Id"] = rdr["FMATERIALID"];
                        // Every object returned is given document status "C", whether it is new or
                        // existing.
                        existDy["DocumentStatus"] = "C";
                        existDy["LotStatus"] = rdr["FLOTSTATUS"];
                        existDy["BizType"] = rdr["FBIZTYPE"];
                        // New lots also get create and modify fields, forbid status "A" and id 0,
                        // and are queued for saving. Existing lots go straight to the results and
                        // are not written back.
                        if (lotIdCol == 0)
                        {
                            existDy["Id"] = 0;
                            existDy["CreateOrgId_Id"] = rdr["FUSEORGID"];
                            existDy["CreatorId_Id"] = ctx.UserId;
                            existDy["CreateDate"] = opDate;
                            existDy["ForbidStatus"] = "A";
                            existDy["ModifierId_Id"] = ctx.UserId;
                            existDy["ModifyDate"] = opDate;
                            saveObjs.Add(existDy);
                        }
                        else
                        {
                            results.Add(existDy);
                        }
                    }
                    rdr.Close();
                }
                // The save service returns the saved objects, which hold the assigned ids. They
                // are appended after the existing lots, so results list existing lots first.
                if (saveObjs.Count > 0)
                {
                    saver = ServiceHelper.GetService<ISaveService>();
                    results.AddRange(saver.Save(ctx, saveObjs.ToArray()));
                }

                // The temp table is dropped only after the reader is closed and the save has
                // finished.
                DBUtils.DropSessionTemplateTable(ctx, tabName);

                return results;
            }
        }

        /// <summary>
        /// This overload has no business-type filter. A lot number is matched first against lot
        /// masters of the entry's own org. If the number has no master there, it is matched against
        /// lot masters of stockSrcOrgId. A lot found only in the source org is created again in the
        /// entry's org under the same master id. Returns null when no row was written.
        /// </summary>
        public IEnumerable<DynamicObject> GeneratrLotMasterByNumber(Context ctx, BusinessInfo billInfo, LotField lotField, ExtendedDataEntity[] entitys, long stockSrcOrgId)
        {
            using (new SessionScope())
            {
                string tabPre = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";
                // Each row keeps the entry's stock org and the source org passed in, so the query
                // can join on either.
                string sqlFormat = string.Format(@" ( FLOT NVARCHAR(255) NOT NULL DEFAULT('{0}') ,
FSTOCKORGID INT NOT NULL DEFAULT(0) ,
FMATERIALID INT NOT NULL DEFAULT(0),
FSTOCKSRCORGID INT NOT NULL DEFAULT (0)) ", tabPre);
                // The template name differs from the first overload's, so the two overloads create
                // differently shaped temp tables.
                string tabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_GENLOTBYNUMBER2", sqlFormat);
                DataTable tabSchema = new DataTable(tabName);

                DataColumn col;
                col = new DataColumn("FLOT");
                col.DataType = typeof(string);
                col.MaxLength = 255;
                col.AllowDBNull = false;
                col.DefaultValue = tabPre;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FSTOCKORGID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FMATERIALID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FSTOCKSRCORGID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                long curLotOrgId = 0;
                long matMasterId = 0;
                bool hasData = false;
                Field orgField = billInfo.GetField(lotField.OrgFieldKey);
                Field controlField = billInfo.GetField(lotField.ControlFieldKey);
                var entityRdr = new EntityFieldValueReader() { BillInfo = billInfo, Context = ctx };
                entityRdr.Initilize();
                List<string> allLoadKeys = new List<string>();
                allLoadKeys.Add(lotField.OrgFieldKey);
                allLoadKeys.Add(lotField.ControlFieldKey);
                entityRdr.GetReadValueFuncs(allLoadKeys, lotField.Entity);
                // Unlike the first overload, repeated entries are not dropped here. The UNION in
                // the query below merges identical result rows.
                foreach (ExtendedDataEntity entity in entitys)
                {
                    string lotNo = "";
                    object obj = lotField.TextDynamicProperty.GetValue(entity.DataEntity);
                    if (obj != null)
                        lotNo = obj.ToString();
                    if (!string.IsNullOrWhiteSpace(lotNo))
                    {
                        curLotOrgId = 0;
                        matMasterId = 0;
                        // A row without an org is still written, with FSTOCKORGID 0. Only a
                        // missing material master id stops the row.
                        DynamicObject lotMasterDyObj = entityRdr.ReadFieldValue<DynamicObject>(entity.DataEntity, orgField, lotField.Entity);
                        if (lotMasterDyObj != null)
                            curLotOrgId = Convert.ToInt64(lotMasterDyObj["Id"]);
                        if (!string.IsNullOrWhiteSpace(lotNo))
                        {
                            lotMasterDyObj = entityRdr.ReadFieldValue<DynamicObject>(entity.DataEntity, controlField, lotField.Entity);
                            if (lotMasterDyObj != null)
                                matMasterId = Convert.ToInt64(lotMasterDyObj[FormConst.MASTER_ID]);
                            // Only rows whose material resolves to a non-zero master id reach the
                            // temp table.
                            if (matMasterId != 0)
                            {
                                DataRow newRow = tabSchema.NewRow();
                                newRow["FLOT"] = lotNo;
                                newRow["FSTOCKORGID"] = curLotOrgId;
                                newRow["FMATERIALID"] = matMasterId;
                                // Every row carries the same source org, taken from the method
                                // argument.
                                newRow["FSTOCKSRCORGID"] = stockSrcOrgId;
                                tabSchema.Rows.Add(newRow);
                                hasData = true;
                            }
                        }
                    }
                }
                // With no usable rows, the table is dropped and null is returned, as in the first
                // overload.
                if (hasData)
                {
                    DBUtils.BulkInserts(ctx, tabSchema);
                }
                else
                {
                    DBUtils.DropSessionTemplateTable(ctx, tabName);
                    return null;
                }

                // The first half returns lot masters owned by the entry's org. The second half
                // returns lot masters owned by the source org, but only for lot numbers with no
                // match in the entry's org. That NOT EXISTS test compares FLOT alone, so a match
                // for any material in the entry's org hides source-org rows with the same number.
                // Both halves use INNER JOIN, so a number with no master in either org yields no
                // row at all.
                sqlFormat = string.Format(@"SELECT /*+ cardinality(T0 {0})*/ T0.*, T2.FLOTID, T2.FUSEORGID,T2.FLOTSTATUS, T2.FMASTERID FROM {1} T0 
                 INNER JOIN {2} T2 ON T0.FLOT = T2.FNUMBER AND T0.FMATERIALID = T2.FMATERIALID AND T0.FSTOCKORGID = T2.FUSEORGID
                 UNION 
                SELECT /*+ cardinality(T0 {0})*/ T0.*, T2.FLOTID, T2.FUSEORGID,T2.FLOTSTATUS, T2.FMASTERID FROM {1} T0 
                 INNER JOIN {2} T2 ON T0.FLOT = T2.FNUMBER AND T0.FMATERIALID = T2.FMATERIALID AND T0.FSTOCKSRCORGID = T2.FUSEORGID 
                 WHERE NOT EXISTS (SELECT 1 FROM (SELECT /*+ cardinality(T00 {0})*/ T00.FLOT FROM {1} T00 INNER JOIN {2} T2 
                            ON T00.FLOT = T2.FNUMBER AND T00.FMATERIALID = T2.FMATERIALID AND T00.FSTOCKORGID = T2.FUSEORGID ) T6
                WHERE T6.FLOT=T0.FLOT ) ", tabSchema.Rows.Count, tabName, "T_BD_LOTMASTER");

                var metaSvr = ServiceHelper.GetService<IMetaDataService>();
                FormMetadata lotMasterMeta = metaSvr.Load(ctx, "BD_BatchMainFile", true) as FormMetadata;
                List<DynamicObject> results = new List<DynamicObject>();
                List<DynamicObject> saveObjs = new List<DynamicObject>();
                DynamicObjectType dyType = lotMasterMeta.BusinessInfo.GetDynamicObjectType();
                long lotIdCol = 0;
                // These hold the org that owns the lot master found, the source org and the
                // entry's org, read for each result row.
                long curLotMasterOrgId = 0;
                long srcStockOrgId = 0;
                long curStockOrgId = 0;
                DateTime opDate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                // The read, the save and the table drop all run in one transaction. If the save
                // throws, Complete is never reached and the new lots are rolled back.
                using (KDTransactionScope changeScope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                {
                    using (IDataReader rdr = DBUtils.ExecuteReader(ctx, sqlFormat))
                    {
                        while (rdr.Read())
                        {
                            // A fresh object is built for each result row. Its use org and create
                            // org are always the entry's stock org, even when the matched lot
                            // belongs to the source org.
                            DynamicObject dyObj = new DynamicObject(dyType);
                            dyObj["Number"] = rdr["FLOT"];
                            dyObj["Name"] = new LocaleValue(rdr["FLOT"].ToString(), ctx.UserLocale.LCID);
                            dyObj["UseOrgId_Id"] = rdr["FSTOCKORGID"];
                            dyObj["MaterialID_Id"] = rdr["FMATERIALID"];
                            dyObj["DocumentStatus"] = "C";
                            // Each column is tested for DBNull before conversion and read as 0
                            // when it is null.
                            lotIdCol = rdr["FLOTID"] is DBNull ? 0 : Convert.ToInt64(rdr["FLOTID"]);
                            curLotMasterOrgId = rdr["FUSEORGID"] is DBNull ? 0 : Convert.ToInt64(rdr["FUSEORGID"]);
                            srcStockOrgId = rdr["FSTOCKSRCORGID"] is DBNull ? 0 : Convert.ToInt64(rdr["FSTOCKSRCORGID"]);
                            curStockOrgId = rdr["FSTOCKORGID"] is DBNull ? 0 : Convert.ToInt64(rdr["FSTOCKORGID"]);
                            // An FLOTID of 0 produces a completely new lot with master id 0 and
                            // lot status "N".
                            if (lotIdCol == 0)
                            {
                                dyObj["Id"] = 0;
                                dyObj[FormConst.MASTER_ID] = 0;
                                dyObj["LotStatus"] = "N";
                                dyObj["CreateOrgId_Id"] = rdr["FSTOCKORGID"];
                                dyObj["CreatorId_Id"] = ctx.UserId;
                                dyObj["CreateDate"] = opDate;
                                dyObj["ForbidStatus"] = "A";
                                dyObj["ModifierId_Id"] = ctx.UserId;
                                dyObj["ModifyDate"] = opDate;
                                saveObjs.Add(dyObj);
                            }
                            else if (curStockOrgId != curLotMasterOrgId && curLotMasterOrgId == srcStockOrgId)
                            {
                                dyObj["Id"] = 0;
                                dyObj[FormConst.MASTER_ID] = rdr["FMASTERID"];
                                dyObj["LotStatus"] = "N";
                                dyObj["CreateOrgId_Id"] = rdr["FSTOCKORGID"];
                                dyObj["CreatorId_Id"] = ctx.UserId;
                                dyObj["CreateDate"] = opDate;
                                dyObj["ForbidStatus"] = "A";
                                dyObj["ModifierId_Id"] = ctx.UserId;
                                dyObj["ModifyDate"] = opDate;
                                saveObjs.Add(dyObj);
                            }
                            else
                            {
                                // Here the lot already exists in the entry's org, or has no
                                // source-org link. It is returned with its own id, master id and
                                // status, and is not saved.
                                dyObj["LotStatus"] = rdr["FLOTSTATUS"];
                                dyObj["Id"] = lotIdCol;
                                dyObj[FormConst.MASTER_ID] = rdr["FMASTERID"];
                                results.Add(dyObj);
                            }
                        }
                        rdr.Close();
                    }
                    // Saved objects come back with their new ids and are appended after the
                    // existing lots.
                    if (saveObjs.Count > 0)
                    {
                        var saver = ServiceHelper.GetService<ISaveService>();
                        results.AddRange(saver.Save(ctx, saveObjs.ToArray()));
                    }
                    DBUtils.DropSessionTemplateTable(ctx, tabName);
                    changeScope.Complete();
                }
                // Returns an empty list, not null, when rows were written but the query matched
                // nothing.
                return results;
            }
        }

        /// <summary>
        /// Works like the first overload, but creates missing lot masters by bulk inserting rows
        /// into T_BD_LOTMASTER and T_BD_LOTMASTER_L with sequence ids. It returns the loaded lots
        /// grouped under the key "org:material:bizType". Ids of matched and new lots are appended
        /// to lotIds, which is created when null and never cleared. Returns null when no row
        /// qualifies or no id was gathered.
        /// </summary>
        public Dictionary<string, List<DynamicObject>> GenerateDictLotMasterByNumber(Context ctx, BusinessInfo billInfo, LotField lotField, ExtendedDataEntity[] entitys, ref List<long> lotIds)
        {
            if (lotIds == null)
                lotIds = new List<long>();
            // results is keyed by the "org:material:bizType" string built in the read loop.
            // dictKeyLotIdObjs maps each lot id back to that key, so loaded objects can be
            // grouped.
            Dictionary<string, List<DynamicObject>> results = new Dictionary<string, List<DynamicObject>>();
            Dictionary<long, string> dictKeyLotIdObjs = new Dictionary<long, string>();
            // The session scope closes before the lot masters are loaded. Only the loading happens
            // after the temp table is dropped.
            using (new SessionScope())
            {
                string tabPre = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";
                string sqlFormat = string.Format(@" ( FLOT NVARCHAR(255) NOT NULL DEFAULT('{0}') ,
FUSEORGID INT NOT NULL DEFAULT(0) ,
FMATERIALID INT NOT NULL DEFAULT(0),
FBIZTYPE CHAR(1),
FLOTID INT NOT NULL DEFAULT (0),
FSRCMASTERID INT NOT NULL DEFAULT (0),
FLOTSTATUS CHAR(1) NOT NULL DEFAULT ('1'),
FPRODUCEDATE DATETIME NULL,
FEXPIRYDATE DATETIME NULL,
FLOTMASTERID INT NOT NULL DEFAULT(0)) ", tabPre);
                string tabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_GENLOTBYNUMBER1", sqlFormat);
                DataTable tabSchema = new DataTable(tabName);

                DataColumn col;
                col = new DataColumn("FLOT");
                col.DataType = typeof(string);
                col.MaxLength = 255;
                col.AllowDBNull = false;
                col.DefaultValue = tabPre;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FUSEORGID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FMATERIALID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FBIZTYPE");
                col.DataType = typeof(string);
                col.MaxLength = 1;
                col.AllowDBNull = true;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FLOTID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FSRCMASTERID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FLOTSTATUS");
                col.DataType = typeof(string);
                col.MaxLength = 1;
                col.AllowDBNull = false;
                col.DefaultValue = "1";
                tabSchema.Columns.Add(col);

                col = new DataColumn("FPRODUCEDATE");
                col.DataType = typeof(DateTime);
                col.AllowDBNull = true;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FEXPIRYDATE");
                col.DataType = typeof(DateTime);
                col.AllowDBNull = true;
                tabSchema.Columns.Add(col);

                col = new DataColumn("FLOTMASTERID");
                col.DataType = typeof(long);
                col.AllowDBNull = false;
                col.DefaultValue = 0;
                tabSchema.Columns.Add(col);

                // The update-stock filter handling matches the first overload: no filters means
                // business type '2', except for the two opening-balance forms.
                bool isFilter = true;
                var billFormId = billInfo.GetForm().Id;
                var updateStockFilters = CommonService.GetBillUpdateStockFilters(ctx, billFormId);
                if (updateStockFilters == null || updateStockFilters.Count < 1)
                {
                    isFilter = false;
                }
                FunctionManage funcLib = null;
                if (isFilter)
                {
                    IFunctionService svr = ServiceHelper.GetService<IFunctionService>();
                    funcLib = svr.GetFunctionLib(ctx);
                }

                long curLotOrgId = 0;
                long curLotMasterId = 0;
                long matMasterId = 0;
                bool hasData = false;
                Field orgField = billInfo.GetField(lotField.OrgFieldKey);
                Field controlField = billInfo.GetField(lotField.ControlFieldKey);
                List<SqlObject> sqlList = new List<SqlObject>();
                var entityRdr = new EntityFieldValueReader() { BillInfo = billInfo, Context = ctx };
                entityRdr.Initilize();
                List<string> allLoadKeys = new List<string>();
                allLoadKeys.Add(lotField.OrgFieldKey);
                allLoadKeys.Add(lotField.ControlFieldKey);
                entityRdr.GetReadValueFuncs(allLoadKeys, lotField.Entity);

                Dictionary<string, VerifyExpressionParameter> dictParas = new Dictionary<string, VerifyExpressionParameter>();
                Dictionary<string, DynamicRowModel> dictDyRowModels = new Dictionary<string, DynamicRowModel>();
                // existRowByKey groups the lot numbers already written by org, material and stock
                // flag. A repeat costs a search of one small list rather than of all rows.
                Dictionary<string, List<string>> existRowByKey = new Dictionary<string, List<string>>();
                List<string> existRows = new List<string>();
                string rowKey = "";
                bool isUpdateStock = isFilter;
                // iNew is reset to 0 before it serves as the index into the sequence id lists
                // below.
                int iNew = 1;
                // The entry count is logged only for batches of more than 1000.
                if (entitys.Length >1000)
                {
                    Logger.Info("STK", string.Format(" SCM.App.Core.LotService  GenerateDictLotMasterByNumber 需处理单据分录：{0}个", entitys.Length));
                }
                foreach (ExtendedDataEntity entity in entitys)
                {
                    rowKey = "";
                    string lotNo = "";
                    // curLotMasterId is reset for each entry here, so a row without a linked lot
                    // gets 0 rather than the previous entry's id.
                    curLotMasterId = 0;
                    isUpdateStock = isFilter;
                    if (billFormId == "STK_InitInStock" || billFormId == "SAL_INITOUTSTOCK")
                    {
                        isUpdateStock = true;
                    }
                    else if (isUpdateStock)
                    {
                        isUpdateStock = false;
                        foreach (string strFilter in updateStockFilters)
                        {
                            if (string.IsNullOrWhiteSpace(strFilter))
                            {
                                isUpdateStock = true;
                                break;
                            }
                            if (ValidateExpression(ctx, dictParas, dictDyRowModels, funcLib,
                                billInfo, entity.DataEntity, strFilter.ToString(), lotField.Entity.Key))
                            {
                                isUpdateStock = true;
                                break;
                            }
                        }
                    }
                    // GetValueFast reads the same lot text property as GetValue in the first
                    // overload.
                    object obj = lotField.TextDynamicProperty.GetValueFast(entity.DataEntity);
                    if (obj != null)
                        lotNo = obj.ToString();
                    if (!string.IsNullOrWhiteSpace(lotNo))
                    {
                        curLotOrgId = 0;
                        matMasterId = 0;
                        DynamicObject lotMasterDyObj = lotField.DynamicProperty.GetValueFast(entity.DataEntity) as DynamicObject;
                        if (lotMasterDyObj != null)
                            curLotMasterId = (long)lotMasterDyObj[FormConst.MASTER_ID];
                        lotMasterDyObj = entityRdr.ReadFieldValue<DynamicObject>(entity.DataEntity, orgField, lotField.Entity);
                        if (lotMasterDyObj != null)
                            curLotOrgId = Convert.ToInt64(lotMasterDyObj["Id"]);
                        // As in the first overload, rows without an org or a material master id
                        // are skipped.
                        if (curLotOrgId == 0)
                            continue;
                        lotMasterDyObj = entityRdr.ReadFieldValue<DynamicObject>(entity.DataEntity, controlField, lotField.Entity);
                        if (lotMasterDyObj != null)
                            matMasterId = Convert.ToInt64(lotMasterDyObj[FormConst.MASTER_ID]);
                        if (matMasterId == 0)
                            continue;
                        var isExitFlag = false;
                        // Example: org 100, material 200, stock-updating row give key
                        // "O:100M:200S:1". Lot "A01" is stored in its list. A later "a01" under
                        // that key is skipped, because the comparison ignores case. "A02" is
                        // appended and gets its own temp row.
                        rowKey = "O:" + curLotOrgId.ToString() + "M:" + matMasterId.ToString() + "S:" + (isUpdateStock ? "1" : "2");
                        // TryGetValue sets existRows to null when the key is missing, which the
                        // null test below relies on.
                        existRowByKey.TryGetValue(rowKey, out existRows);
                        if (existRows != null)
                        {
                            if (existRows.Contains(lotNo, StringComparer.CurrentCultureIgnoreCase))
                                continue;
                            else
                            {
                                isExitFlag = true;
                                existRows.Add(lotNo);
                            }
                        }
                        else
                        {
                            isExitFlag = true;
                            existRows = new List<string>();
                            existRowByKey[rowKey] = existRows;
                            existRows.Add(lotNo);
                        }

                        // isExitFlag is true exactly when the lot number was newly added to its
                        // key's list, so each row is written once.
                        if (isExitFlag)
                        {
                            DataRow newRow = tabSchema.NewRow();
                            newRow["FLOT"] = lotNo;
                            newRow["FUSEORGID"] = curLotOrgId;
                            newRow["FMATERIALID"] = matMasterId;
                            newRow["FBIZTYPE"] = isUpdateStock ? "1" : "2";
                            newRow["FSRCMASTERID"] = curLotMasterId;
                            tabSchema.Rows.Add(newRow);
                            hasData = true;
                        }
                    }
                }
                if (hasData)
                {
                    if (iNew >1000)
                    {
                        Logger.Info("STK", string.Format(" SCM.App.Core.LotService  GenerateDictLotMasterByNumber 单据分录包含批号：{0}个", iNew));
                    }
                    DBUtils.BulkInserts(ctx, tabSchema);
                }
                else
                {
                    DBUtils.DropSessionTemplateTable(ctx, tabName);
                    return null;
                }

                if (sqlList.Count > 0)
                {
                    DBUtils.ExecuteBatch(ctx, sqlList);
                    sqlList.Clear();
                }

                // Same MERGE as in the first overload. Rows without an existing lot master keep
                // FLOTID 0, and the sequence count below is based on them.
                sqlFormat = string.Format(@"MERGE /*+ cardinality(T0 {0})*/ INTO {1} T0
USING {2} T1
ON (T0.FMATERIALID = T1.FMATERIALID AND T0.FUSEORGID = T1.FUSEORGID AND T0.FLOT = T1.FNUMBER AND T0.FBIZTYPE = T1.FBIZTYPE)
WHEN MATCHED THEN UPDATE
SET T0.FLOTID = T1.FLOTID,T0.FLOTMASTERID = T1.FMASTERID", tabSchema.Rows.Count, tabName, "T_BD_LOTMASTER");
                DBUtils.Execute(ctx, sqlFormat);

                DataTable tabLotMaster = null;
                DataTable tabLotMasterL = null;
                var idbsvr = ServiceHelper.GetService<IDBService>();
                // Counts the distinct org, material, business type and number combinations still
                // without a lot id. Example: temp rows (100,200,'1',A01,0), (100,200,'1',A02,0)
                // and (100,201,'1',A01,900) give 2, so two ids are taken from each sequence.
                int iNewId = DBUtils.ExecuteScalar<int>(ctx,
                    string.Format("SELECT COUNT(1) FROM (SELECT DISTINCT FUSEORGID,FMATERIALID,FBIZTYPE,FLOT FROM {0} WHERE FLOTID = 0 ) T2 ",tabName),0);

                List<long> ltIds = new List<long>();
                List<long> ltLIds = new List<long>();
                // The empty schema tables and the sequence ids are prepared only when at least one
                // new lot is needed. Otherwise tabLotMaster and tabLotMasterL stay null.
                if (iNewId >0)
                {
                    // The condition 1 <> 1 returns no rows but the full column schema of the real
                    // table. Renaming the DataTable to the real table then lets BulkInserts write
                    // new rows straight into it.
                    string sql = "SELECT * FROM T_BD_LOTMASTER WHERE 1 <> 1";
                    tabLotMaster = DBUtils.ExecuteDataSet(ctx, sql).Tables[0];
                    tabLotMaster.TableName = "T_BD_LOTMASTER";
                    sql = "SELECT * FROM T_BD_LOTMASTER_L WHERE 1 <> 1";
                    tabLotMasterL = DBUtils.ExecuteDataSet(ctx, sql).Tables[0];
                    tabLotMasterL.TableName = "T_BD_LOTMASTER_L";
                    // Lot ids come from the T_BAS_ITEM sequence and locale row ids from the
                    // T_BD_LOTMASTER_L sequence, iNewId of each. Index iNew walks both lists
                    // together.
                    ltIds = idbsvr.GetSequenceInt64(ctx, "T_BAS_ITEM", iNewId).ToList();
                    ltLIds = idbsvr.GetSequenceInt64(ctx, "T_BD_LOTMASTER_L", iNewId).ToList();
                    if (iNewId > 1000)
                    {
                        Logger.Info("STK", string.Format(" SCM.App.Core.LotService  GenerateDictLotMasterByNumber 需要生成新批号主档：{0}个", iNewId));
                    }
                }

                long lotId = 0;
                long lotLId = 0;
                // The dictionaries are rebuilt because the read loop groups by a key in a
                // different format.
                existRowByKey = new Dictionary<string, List<string>>();
                existRows = new List<string>();
                DateTime opDate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                // The columns are read by position below (0 org, 1 material, 2 business type, 3
                // number, 4 lot id), so this column order must stay as written.
                sqlFormat = string.Format("SELECT DISTINCT FUSEORGID,FMATERIALID,FBIZTYPE,FLOT,FLOTID FROM {0} ", tabName);
                using (IDataReader rdr = DBUtils.ExecuteReader(ctx, sqlFormat))
                {
                    iNew = 0;
                    while (rdr.Read())
                    {
                        List<DynamicObject> lstDys = null;
                        bool isExists = false;
                        lotLId = 0;
                        lotId = Convert.ToInt64(rdr[4]);
                        long useOrgId = Convert.ToInt64(rdr[0]);
                        long matId = Convert.ToInt64(rdr[1]);
                        string bizType = rdr[2].ToString();
                        // Key example: org 100, material 200, business type '1' give "100:200:1".
                        // This is the key callers see in the returned dictionary.
                        rowKey = string.Format("{0}:{1}:{2}", useOrgId, matId, bizType);
                        string lotNum = rdr[3].ToString();

                        // The first row for a key creates its empty result list. Every key read
                        // here is therefore present in results, even if no lot object is later
                        // loaded for it.
                        existRowByKey.TryGetValue(rowKey, out existRows);
                        if (existRows == null)
                        {
                            existRows = new List<string>();
                            existRowByKey[rowKey] = existRows;
                            lstDys = new List<DynamicObject>();
                            results[rowKey] = lstDys;
                        }
                        else
                            isExists = existRows.Exists(p => p.Equals(lotNum, StringComparison.CurrentCultureIgnoreCase));
                        if (!isExists)
                        {
                            // A row without a lot id takes the next pair of sequence ids. The new
                            // lot uses the same id for FLOTID and FMASTERID, status "1", document
                            // status "C", and zeros for the supplier, department, customer and
                            // auxiliary property columns.
                            if (lotId == 0)
                            {
                                lotId = ltIds[iNew];
                                lotLId = ltLIds[iNew];
                                iNew++;
                                lotIds.Add(lotId);
                                DataRow updRow = tabLotMaster.NewRow();
                                updRow.BeginEdit();
                                updRow["FLOTID"] = lotId;
                                updRow["FMASTERID"] = lotId;
                                updRow["FMATERIALID"] = matId;
                                updRow["FAUXPROPERTYID"] = 0;
                                updRow["FNUMBER"] = lotNum;
                                updRow["FLOTSTATUS"] = "1";
                                updRow["FDOCUMENTSTATUS"] = "C";
                                updRow["FSUPPLYID"] = 0;
                                updRow["FSUPPLYLOT"] = 0;
                                updRow["FPRODUCEDEPTID"] = 0;
                                updRow["FCREATEORGID"] = useOrgId;
                                updRow["FUSEORGID"] = useOrgId;
                                updRow["FCREATORID"] = ctx.UserId;
                                updRow["FCREATEDATE"] = opDate;
                                updRow["FMODIFIERID"] = ctx.UserId;
                                updRow["FMODIFYDATE"] = opDate;
                                updRow["FFORBIDSTATUS"] = "A";
                                updRow["FBIZTYPE"] = bizType;
                                updRow["FCUSTID"] = 0;
                                updRow["FCANCELSTATUS"] = "A";
                                updRow.EndEdit();
                                tabLotMaster.Rows.Add(updRow);
                                // Each new lot also gets a name row in the user's locale, with the
                                // lot number as its name.
                                updRow = tabLotMasterL.NewRow();
                                updRow.BeginEdit();
                                updRow["FPKID"] = lotLId;
                                updRow["FLOTID"] = lotId;
                                updRow["FLOCALEID"] = ctx.UserLocale.LCID;
                                updRow["FNAME"] = lotNum;
                                updRow.EndEdit();
                                tabLotMasterL.Rows.Add(updRow);
                            }
                            else
                            {
                                // Existing lots only add their id, so the load below fetches them
                                // with the new ones.
                                lotIds.Add(lotId);
                            }
                            // Records which result key the lot belongs to, so the loaded object
                            // can be placed in the right list.
                            dictKeyLotIdObjs[lotId] = rowKey;
                        }
                    }
                    rdr.Close();
                }
                // New rows are written only when ids were fetched. The two bulk inserts are not
                // wrapped in a transaction in this method.
                if (iNewId > 0)
                {
                    DBUtils.BulkInserts(ctx, tabLotMaster);
                    DBUtils.BulkInserts(ctx, tabLotMasterL);
                }
                DBUtils.DropSessionTemplateTable(ctx, tabName);
            }
            // Runs outside the session scope. When no id was gathered the method returns null,
            // even though rows were merged.
            if (lotIds.Count >0)
            {
                //加载批号主档
                var metaSvr = ServiceHelper.GetService<IMetaDataService>();
                FormMetadata lotMasterMeta = metaSvr.Load(ctx, "BD_BatchMainFile", true) as FormMetadata;
                // Only these lot master fields are loaded, through a sub business info built from
                // them.
                var queryItems = new List<string>() { "FNumber", "FName", "FUseOrgId", "FMaterialID", "FBizType","FHProduceDate", "FHExpiryDate", "FCreateOrgId" };
                var objArgs = lotIds.Select(p => (object)p).ToArray();
                
                // One load call fetches every collected id.
                DynamicObject[] dyObjs = ServiceHelper.GetService<IViewService>().Load(ctx, objArgs, 
                    lotMasterMeta.BusinessInfo.GetSubBusinessInfo(queryItems).GetDynamicObjectType());
                if (lotIds.Count > 1000)
                {
                    Logger.Info("STK", string.Format(" SCM.App.Core.LotService  GenerateDictLotMasterByNumber 加载批号主档：{0} 个", lotIds.Count));
                }
                if (dyObjs != null)
                {
                    for (var iLot = 0; iLot < dyObjs.Length; iLot++)
                    {
                        // Each loaded object is added to the list of the key recorded for its id.
                        results[dictKeyLotIdObjs[(long)dyObjs[iLot]["Id"]]].Add(dyObjs[iLot]);
                    }
                }
                // The load and grouping counts are logged only when more than 1000 ids were
                // processed.
                if (lotIds.Count >1000)
                {
                    Logger.Info("STK", string.Format(" SCM.App.Core.LotService  GenerateDictLotMasterByNumber 完成分组，{0} 个", dyObjs.Length));
                }
                return results;
            }

            return null;
        }

        /// <summary>
        /// Returns null when either id is below 1. Otherwise it returns a table of production and
        /// expiry dates, read from the lot master when the material's stock settings have
        /// FISEXPPARTOFLOT set to '1', and from effective inventory rows when they do not.
        /// </summary>
        public System.Data.DataTable GetLotExpiryInfo(Context ctx, long lotMasterId, long stockOrgId)
        {
            if (lotMasterId < 1 || stockOrgId < 1)
            {
                return null;
            }
            // The table names are fixed and built into the SQL text. Only the ids and the flag go
            // in as parameters.
            string tabName = "T_BD_MATERIALSTOCK";
            string tabName1 = "T_BD_LOTMASTER";
            string tabName2 = "T_BD_MATERIAL";

            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // 物料属性是否启用批号
            sbSql.AppendFormat("SELECT 1 FROM {0} T1 ", tabName2);
            // The join with the stock table lets the query read each material's FISEXPPARTOFLOT
            // setting.
            sbSql.AppendFormat(" INNER JOIN {0} T2 ON T1.FMATERIALID = T2.FMATERIALID", tabName);
            // The join from the lot master to the material comes from CommonService for the
            // BD_MATERIAL item, with T3 as the lot master alias.
            sbSql.AppendFormat(" INNER JOIN {0} T3 ON {1} ", tabName1, CommonService.GetItemJoinConditionSql(ctx, "T3", "T1", "BD_MATERIAL", "FMATERIALID", "FUSEORGID"));
            // A lot master is matched by master id and use org, so one master id gives at most the
            // row for this org.
            sbSql.AppendLine(" WHERE T3.FMASTERID = @LotId AND T3.FUSEORGID = @OrgId");
            sbSql.Append(" AND T2.FISEXPPARTOFLOT = @Str1Value ");
            var argParas = new List<SqlParam>();
            argParas.Add(new SqlParam("@LotId", KDDbType.Int64, lotMasterId));
            argParas.Add(new SqlParam("@OrgId", KDDbType.Int64, stockOrgId));
            argParas.Add(new SqlParam("@Str1Value", KDDbType.String, "1"));
            // The first reader must be closed before the second statement runs, so the next SQL is
            // only built here and run after the using block.
            using (IDataReader rdr = DBUtils.ExecuteReader(ctx, sbSql.ToString(), argParas))
            {
                if (rdr.Read())
                {
                    sbSql.Clear();
                    sbSql.AppendFormat("SELECT FPRODUCEDATE,FEXPIRYDATE FROM {0} ", tabName1);
                    sbSql.AppendLine("WHERE FMASTERID = @LotId AND FUSEORGID = @OrgId ");
                    // The lot master query has no @Str1Value, so that third parameter is removed
                    // and the parameter list matches the new SQL.
                    argParas.RemoveAt(2);
                }
                else
                {
                    // No row means the lot's expiry dates are not kept on the lot master. Distinct
                    // dates are read instead from effective inventory of this org, where FLOT
                    // holds the lot master id. All three parameters stay in use.
                    sbSql.Clear();
                    sbSql.AppendFormat("SELECT DISTINCT T1.FPRODUCEDATE AS FPRODUCEDATE,T1.FEXPIRYDATE AS FEXPIRYDATE FROM {0} T1 ", "T_STK_INVENTORY");
                    sbSql.AppendLine(" WHERE T1.FLOT = @LotId AND T1.FSTOCKORGID = @OrgId AND FISEFFECTIVED = @Str1Value ");
                }
                rdr.Close();
            }

            // Runs whichever of the two queries was chosen. The table can hold several date pairs
            // in the inventory case.
            return DBUtils.ExecuteDataSet(ctx, sbSql.ToString(), argParas).Tables[0];
        }

        /// <summary>
        /// Returns the dates only when exactly one effective inventory row with a positive base
        /// quantity exists for the lot in the org. Zero rows, two or more rows, or a null date give
        /// null.
        /// </summary>
        public Dictionary<string, DateTime> GetLotSingleInvExpiryInfo(Context ctx, long lotMasterId, long stockOrgId)
        {
            if (lotMasterId < 1 || stockOrgId < 1)
            {
                return null;
            }

            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // TOP 2 is enough to tell one row from several without reading them all.
            sbSql.AppendFormat("SELECT TOP 2 T1.FPRODUCEDATE AS FPRODUCEDATE,T1.FEXPIRYDATE AS FEXPIRYDATE FROM {0} T1 ", "T_STK_INVENTORY");
            sbSql.AppendLine(" WHERE T1.FLOT = @LotId AND T1.FSTOCKORGID = @OrgId AND FBASEQTY > @MinQty AND FISEFFECTIVED = @Effective ");
            var argParas = new List<SqlParam>();
            argParas.Add(new SqlParam("@LotId", KDDbType.Int64, lotMasterId));
            argParas.Add(new SqlParam("@OrgId", KDDbType.Int64, stockOrgId));
            argParas.Add(new SqlParam("@MinQty", KDDbType.Decimal, 0));
            argParas.Add(new SqlParam("@Effective", KDDbType.String, "1"));
            var tabRes = DBUtils.ExecuteDataSet(ctx, sbSql.ToString(), argParas).Tables[0];
            // A count of 2 means the lot has stock rows with possibly different dates, so no
            // single answer is returned.
            if (tabRes != null && tabRes.Rows.Count == 1)
            {
                if (tabRes.Rows[0]["FPRODUCEDATE"] is DBNull || tabRes.Rows[0]["FEXPIRYDATE"] is DBNull)
                {
                    return null;
                }
                var dict = new Dictionary<string, DateTime>();
                dict["ProduceDate"] = Convert.ToDateTime(tabRes.Rows[0]["FPRODUCEDATE"]);
                dict["ExpiryDate"] = Convert.ToDateTime(tabRes.Rows[0]["FEXPIRYDATE"]);
                return dict;
            }
            return null;
        }

        /// <summary>
        /// A three-argument call binds here rather than to the next overload, because C# prefers
        /// the candidate that needs no default arguments. Rows with zero or negative quantity are
        /// then left out.
        /// </summary>
        public Dictionary<string, DateTime> GetLotInvExpiryInfoByFilter(Context ctx, GetInvStockDetailArg arg, string returnRule)
        {
            return GetLotInvExpiryInfo(ctx, arg, returnRule, false);
        }

        /// <summary>
        /// 根据传入的条件获取某个库存组织的有效期信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// returnRule:Empty/1-->库存数量优先，2-->生产日期优先，3-->失效日期优先
        /// <returns></returns>
        public Dictionary<string, DateTime> GetLotInvExpiryInfoByFilter(Context ctx, GetInvStockDetailArg arg, string returnRule, bool containNeInv = false)
        {
            // Passes containNeInv through. When it is true, inventory rows with no positive
            // quantity are also considered.
            return GetLotInvExpiryInfo(ctx, arg, returnRule, containNeInv);
        }

        /// <summary>
        /// Returns null when arg is null or no inventory row matches. Otherwise it returns the
        /// production and expiry dates of the first row in the chosen order, keyed "ProduceDate"
        /// and "ExpiryDate". Material, lot, org and effective flag always filter the rows. The
        /// other arg fields add a condition only when they are non-zero or non-blank.
        /// </summary>
        public Dictionary<string, DateTime> GetLotInvExpiryInfo(Context ctx, GetInvStockDetailArg arg, string returnRule, bool containNeInv = false)
        {
            if (arg == null)
            {
                return null;
            }
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // TOP 1 means only the first row after sorting is read.
            sbSql.AppendFormat("SELECT TOP 1 T1.FPRODUCEDATE AS FPRODUCEDATE,T1.FEXPIRYDATE AS FEXPIRYDATE FROM {0} T1 ", "T_STK_INVENTORY");
            sbSql.AppendLine(" WHERE T1.FMATERIALID = @MaterialId AND T1.FLOT = @LotId AND T1.FSTOCKORGID = @OrgId AND FISEFFECTIVED = @Effective ");
            var argParas = new List<SqlParam>();
            argParas.Add(new SqlParam("@MaterialId", KDDbType.Int64, arg.MaterialMasterId));
            argParas.Add(new SqlParam("@LotId", KDDbType.Int64, arg.LotId));
            argParas.Add(new SqlParam("@OrgId", KDDbType.Int64, arg.StockOrgId));
            argParas.Add(new SqlParam("@Effective", KDDbType.String, "1"));
            // Unless rows without stock are wanted, only rows with a base quantity above 0 count.
            if (!containNeInv)
            {
                sbSql.Append(" AND FBASEQTY > @MinQty ");
                argParas.Add(new SqlParam("@MinQty", KDDbType.Decimal, 0));
            }
            // Each optional filter is appended with its own parameter, so an empty or zero field
            // leaves that column unfiltered.
            if (!string.IsNullOrWhiteSpace(arg.OwnerTypeId))
            {
                sbSql.Append(" AND T1.FOWNERTYPEID = @OwnerTypeId");
                argParas.Add(new SqlParam("@OwnerTypeId", KDDbType.String, arg.OwnerTypeId));
            }
            if (arg.OwnerId != 0)
            {
                sbSql.Append(" AND T1.FOWNERID = @OwnerId");
                argParas.Add(new SqlParam("@OwnerId", KDDbType.Int64, arg.OwnerId));
            }
            if (!string.IsNullOrWhiteSpace(arg.KeeperTypeId))
            {
                sbSql.Append(" AND T1.FKEEPERTYPEID = @KeeperTypeId");
                argParas.Add(new SqlParam("@KeeperTypeId", KDDbType.String, arg.KeeperTypeId));
            }
            if (arg.KeeperId != 0)
            {
                sbSql.Append(" AND T1.FKEEPERID = @KeeperId");
                argParas.Add(new SqlParam("@KeeperId", KDDbType.Int64, arg.KeeperId));
            }
            if (arg.AuxPropId != 0)
            {
                sbSql.Append(" AND T1.FAUXPROPID = @AuxPropId");
                argParas.Add(new SqlParam("@AuxPropId", KDDbType.Int64, arg.AuxPropId));
            }
            if (arg.StockId != 0)
            {
                sbSql.Append(" AND T1.FSTOCKID = @StockId");
                argParas.Add(new SqlParam("@StockId", KDDbType.Int64, arg.StockId));
            }
            if (arg.StockLocId != 0)
            {
                sbSql.Append(" AND T1.FSTOCKLOCID = @StockLocId");
                argParas.Add(new SqlParam("@StockLocId", KDDbType.Int64, arg.StockLocId));
            }
            if (arg.StockStatusId != 0)
            {
                sbSql.Append(" AND T1.FSTOCKSTATUSID = @StockStatusId");
                argParas.Add(new SqlParam("@StockStatusId", KDDbType.Int64, arg.StockStatusId));
            }
            if (arg.BomId != 0)
            {
                sbSql.Append(" AND T1.FBOMID = @BomId");
                argParas.Add(new SqlParam("@BomId", KDDbType.Int64, arg.BomId));
            }
            if (!string.IsNullOrWhiteSpace(arg.MtoNo))
            {
                sbSql.Append(" AND T1.FMTONO = @MtoNo");
                argParas.Add(new SqlParam("@MtoNo", KDDbType.String, arg.MtoNo));
            }
            if (!string.IsNullOrWhiteSpace(arg.ProjectNo))
            {
                sbSql.Append(" AND T1.FPROJECTNO = @ProjectNo");
                argParas.Add(new SqlParam("@ProjectNo", KDDbType.String, arg.ProjectNo));
            }

            // 排序方案
            returnRule = string.IsNullOrWhiteSpace(returnRule) ? "" : returnRule;
            if (returnRule != null)
            {
                var sortStr = "";
                // Blank or "1" sorts by base quantity, largest first. "2" sorts by production date
                // and "3" by expiry date, both oldest first. Any other value adds no ORDER BY, so
                // the database decides which row comes first.
                switch (returnRule)
                {
                    case "":
                    case "1":
                        sortStr = " ORDER BY T1.FBASEQTY DESC ";
                        break;
                    case "2":
                        sortStr = " ORDER BY T1.FPRODUCEDATE ";
                        break;
                    case "3":
                        sortStr = " ORDER BY T1.FEXPIRYDATE ";
                        break;
                }
                if (!string.IsNullOrWhiteSpace(sortStr))
                {
                    sbSql.Append(sortStr);
                }
            }
            var tabRes = DBUtils.ExecuteDataSet(ctx, sbSql.ToString(), argParas).Tables[0];
            // If the top row lacks either date, the method returns null rather than half the pair.
            if (tabRes != null && tabRes.Rows.Count > 0)
            {
                if (tabRes.Rows[0]["FPRODUCEDATE"] is DBNull || tabRes.Rows[0]["FEXPIRYDATE"] is DBNull)
                {
                    return null;
                }
                var dict = new Dictionary<string, DateTime>();
                dict["ProduceDate"] = Convert.ToDateTime(tabRes.Rows[0]["FPRODUCEDATE"]);
                dict["ExpiryDate"] = Convert.ToDateTime(tabRes.Rows[0]["FEXPIRYDATE"]);
                return dict;
            }
            return null;
        }

        /// <summary>
        /// Builds a BillLotPicker from the bill metadata and the pick settings, and returns its
        /// picked inventory records. A single entry uses the single-entity overload. Any other
        /// count, zero included, uses the array overload.
        /// </summary>
        public InvQueryRetRecord[] SingleLotPicking(Context ctx, BusinessInfo billInfo, ExtendedDataEntity[] entitys,
            LotPickingBusinessServiceMeta pickSet)
        {
            // The pivotal field object parses the pick field list to find the material key, which
            // also decides the picker's entity.
            LotPickPivotalField field = new LotPickPivotalField();
            field.ParseLotPickSet(pickSet.FieldList);

            var picker = new BillLotPicker();
            picker.BillInfo = billInfo;
            picker.Ctx = ctx;
            picker.FieldSets = pickSet.FieldList;
            // The picker works on the entity that holds the material field.
            picker.Entity = billInfo.GetField(field.MaterialKey).Entity;
            picker.PivotalField = field;
            picker.BaseDemandQtyField = pickSet.DemandBaseQtyField;

            picker.PickSortRule = pickSet.SortRule;
            picker.SortFields = pickSet.SortFieldList;

            // The remaining flags, reserve settings and plug-in class name are copied from the
            // pick settings unchanged.
            picker.AlwaysDoPicking = pickSet.AlwaysPickLot;
            picker.PickRetFlagField = pickSet.PickRetFlagField;
            picker.ReserveUseObjList = pickSet.ReserveObjSet;
            picker.PlugInClassFullName = pickSet.PlugInClassFullName;
            picker.ConsiderPickingByStock = pickSet.ConsiderPickingByStock;
            picker.FilterBlankMto = pickSet.FilterBlankMto;
            if (entitys.Length == 1)
            {
                return picker.DoSingleLotPicking(entitys[0]);
            }
            else
            {
                return picker.DoSingleLotPicking(entitys);
            }
        }

        /// <summary>
        /// Lists business-type '1' lot masters whose numbers clash with another lot master of the
        /// same material and business type. diffType 1 and 2 cover numbers that differ only in
        /// case. diffType 3 covers numbers that differ only by leading or trailing spaces. Any
        /// other diffType returns null. Rows are ordered by material number, lot number and org
        /// number.
        /// </summary>
        public DynamicObjectCollection GetDiffLotmasters(Context ctx, int diffType)
        {
            if (diffType != 1 && diffType != 2 && diffType != 3)
            {
                return null;
            }
            string sqlWhere = "";
            // Each database gets its own SQL, because case-sensitive comparison on SQL Server uses
            // a collation clause while the other branch uses UPPER.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // Type 1 keeps the numbers that are not all upper case, and type 2 the ones that
                // are not all lower case. Example: "a01" and "A01" for one material both enter TS.
                // Type 1 keeps "a01" and type 2 keeps "A01".
                if (diffType == 1 || diffType == 2) //大小写，不区分
                {
                    var condt = string.Format(" AND T1.FNUMBER collate Chinese_PRC_CS_AS <> {0}(T1.FNUMBER) collate Chinese_PRC_CS_AS",
                        diffType == 1 ? "UPPER" : "LOWER");
                    // TS pairs lot masters whose numbers are equal under the column's default
                    // collation but unequal under the case-sensitive Chinese_PRC_CS_AS collation.
                    // The pair does not need to share a use org.
                    sqlWhere = string.Format(
                    @"/*dialect*/
WITH TS AS (SELECT T1.FLOTID FLOTID1,T2.FLOTID FLOTID2 FROM T_BD_LOTMASTER T1 
			 INNER JOIN T_BD_LOTMASTER T2 ON T1.FMATERIALID = T2.FMATERIALID AND T1.FNUMBER = T2.FNUMBER AND T1.FBIZTYPE = T2.FBIZTYPE 
               AND T1.FNUMBER collate Chinese_PRC_CS_AS  <> T2.FNUMBER collate Chinese_PRC_CS_AS
			 WHERE T1.FBIZTYPE = '1' AND T2.FBIZTYPE = '1'  )
SELECT T1.FNUMBER,T1.FLOTID,T1.FMATERIALID,T1.FUSEORGID FROM T_BD_LOTMASTER T1 
 INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID INNER JOIN T_ORG_ORGANIZATIONS TG ON T1.FUSEORGID = TG.FORGID
 WHERE T1.FBIZTYPE = '1' AND T1.FLOTID IN ( SELECT TS.FLOTID1 FROM TS UNION ALL SELECT TS.FLOTID2 FROM TS ) {0} 
 ORDER BY TM.FNUMBER,T1.FNUMBER,TG.FNUMBER ", condt);
                }
                else if (diffType == 3)
                {
                    // TS pairs numbers that are equal after trimming but unequal as stored. The
                    // outer filter keeps only numbers that carry edge spaces. Example: " A01" and
                    // "A01" pair up, and only " A01" is returned.
                    sqlWhere = @"/*dialect*/
WITH TS AS (SELECT T1.FLOTID FLOTID1,T2.FLOTID FLOTID2 FROM T_BD_LOTMASTER T1 
			 INNER JOIN T_BD_LOTMASTER T2 ON T1.FMATERIALID = T2.FMATERIALID AND LTRIM(RTRIM(T1.FNUMBER)) = LTRIM(RTRIM(T2.FNUMBER))
               AND T1.FBIZTYPE = T2.FBIZTYPE AND T1.FNUMBER <> T2.FNUMBER
			 WHERE T1.FBIZTYPE = '1' AND T2.FBIZTYPE = '1' )
SELECT T1.FNUMBER,T1.FLOTID,T1.FMATERIALID,T1.FUSEORGID FROM T_BD_LOTMASTER T1 
 INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID INNER JOIN T_ORG_ORGANIZATIONS TG ON T1.FUSEORGID = TG.FORGID
 WHERE T1.FBIZTYPE = '1' AND T1.FLOTID IN ( SELECT TS.FLOTID1 FROM TS UNION ALL SELECT TS.FLOTID2 FROM TS ) AND T1.FNUMBER <> LTRIM(RTRIM(T1.FNUMBER))
 ORDER BY TM.FNUMBER,T1.FNUMBER,TG.FNUMBER ";
                }
            }
            else
            {
                if (diffType == 1 || diffType == 2) //大小写，不区分
                {
                    // Without a collation clause, a pair is found when the numbers differ as
                    // stored but match after UPPER.
                    var condt = string.Format(" AND T1.FNUMBER <> {0}(T1.FNUMBER)", diffType == 1 ? "UPPER" : "LOWER");
                    sqlWhere = string.Format(
@"/*dialect*/
WITH TS AS (SELECT T1.FLOTID FLOTID1,T2.FLOTID FLOTID2 FROM T_BD_LOTMASTER T1 
			 INNER JOIN T_BD_LOTMASTER T2 ON T1.FMATERIALID = T2.FMATERIALID AND T1.FNUMBER <> T2.FNUMBER
               AND T1.FBIZTYPE = T2.FBIZTYPE AND UPPER(T1.FNUMBER) = UPPER(T2.FNUMBER)
			 WHERE T1.FBIZTYPE = '1' AND T2.FBIZTYPE = '1' )
SELECT T1.FNUMBER,T1.FLOTID,T1.FMATERIALID,T1.FUSEORGID FROM T_BD_LOTMASTER T1 
 INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID INNER JOIN T_ORG_ORGANIZATIONS TG ON T1.FUSEORGID = TG.FORGID
 WHERE T1.FBIZTYPE = '1' AND T1.FLOTID IN ( SELECT TS.FLOTID1 FROM TS UNION ALL SELECT TS.FLOTID2 FROM TS ) {0}
 ORDER BY TM.FNUMBER,T1.FNUMBER,TG.FNUMBER ",condt);
                }
                else if (diffType ==3)
                {
                    // Same trimming logic as the SQL Server branch, written with TRIM for the
                    // outer test.
                    sqlWhere =  @"/*dialect*/
WITH TS AS (SELECT T1.FLOTID FLOTID1,T2.FLOTID FLOTID2 FROM T_BD_LOTMASTER T1 
			 INNER JOIN T_BD_LOTMASTER T2 ON T1.FMATERIALID = T2.FMATERIALID AND T1.FNUMBER <> T2.FNUMBER
               AND T1.FBIZTYPE = T2.FBIZTYPE AND LTRIM(RTRIM(T1.FNUMBER)) = LTRIM(RTRIM(T2.FNUMBER))
			 WHERE T1.FBIZTYPE = '1' AND T2.FBIZTYPE = '1'  )
SELECT T1.FNUMBER,T1.FLOTID,T1.FMATERIALID,T1.FUSEORGID FROM T_BD_LOTMASTER T1 
 INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID INNER JOIN T_ORG_ORGANIZATIONS TG ON T1.FUSEORGID = TG.FORGID
 WHERE T1.FBIZTYPE = '1' AND T1.FLOTID IN ( SELECT TS.FLOTID1 FROM TS UNION ALL SELECT TS.FLOTID2 FROM TS ) AND T1.FNUMBER <> TRIM(T1.FNUMBER)
 ORDER BY TM.FNUMBER,T1.FNUMBER,TG.FNUMBER ";
                }
            }
            if (string.IsNullOrEmpty(sqlWhere))
            {
                return null;
            }
            // Returns the lot number, lot id, material id and use org of each lot found.
            return DBUtils.ExecuteDynamicObject(ctx, sqlWhere);
        }

        /// <summary>
        /// Renames lot masters. Each key of adjustLots splits into exactly two parts, the first
        /// being the new number. Each id in its list becomes a rename candidate. A candidate is
        /// refused when two candidates would share the new number in one org and material, or when
        /// another lot master already has it. The result holds refused ids with the value "1", or a
        /// message under key -1 when input is invalid or anything throws.
        /// </summary>
        public Dictionary<long, string> AdjustLotMasterNumber(Context ctx, Dictionary<string, List<long>> adjustLots, int diffType)
        {
            Dictionary<long, string> retDic = new Dictionary<long, string>();
            // An unknown diffType or empty input returns a message under -1 straight away, and no
            // table is created.
            if (diffType != 1 && diffType != 2 && diffType != 3)
            {
                retDic.Add(-1, ResManager.LoadKDString("传入的调整类型错误", "004001030009615", Kingdee.BOS.Resource.SubSystemType.SCM));
                return retDic;
            }
            if (adjustLots == null || adjustLots.Count < 1)
            {
                retDic.Add(-1, ResManager.LoadKDString("未传入需要调整的数据！", "004001030009595", Kingdee.BOS.Resource.SubSystemType.SCM));
                return retDic;
            }
            // This name is only the template. The real session table name replaces it once the
            // table is created.
            string tabName = "TM_BD_ADJUSTLOTDATAS";
            // FVALIDTYPE starts at '0' for every candidate, and the checks below set it to '1' for
            // refused rows.
            string sqlCols = "(FLOTID INT,FLOTNO NVARCHAR(255),FVALIDTYPE VARCHAR(1))";
            DataTable tabSchema = new DataTable(tabName);
            var col = new DataColumn("FLOTID");
            col.DataType = typeof(long);
            tabSchema.Columns.Add(col);

            col = new DataColumn("FLOTNO");
            col.DataType = typeof(string);
            tabSchema.Columns.Add(col);

            col = new DataColumn("FVALIDTYPE");
            col.DataType = typeof(string);
            tabSchema.Columns.Add(col);

            // Keys with null or empty id lists add nothing.
            foreach (string key in adjustLots.Keys)
            {
                if (adjustLots[key] == null || adjustLots[key].Count < 1)
                {
                    continue;
                }
                // Empty parts are removed, so a key must hold exactly two non-empty parts around
                // the separator. Example: "A01" + separator + "x" gives ["A01","x"], and every
                // listed id is renamed to "A01". A key without the separator gives one part and is
                // skipped. The second part is never read.
                var words = key.Split(new string[] { "&_(_@" }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 2)
                {
                    var lotNo = words[0];
                    foreach (long lotId in adjustLots[key])
                    {
                        var newRow = tabSchema.NewRow();
                        newRow.BeginEdit();
                        newRow["FLOTID"] = lotId;
                        newRow["FLOTNO"] = lotNo;
                        newRow["FVALIDTYPE"] = "0";
                        newRow.EndEdit();
                        tabSchema.Rows.Add(newRow);
                    }
                }
            }
            // If no key produced a row, the same "no data" message is returned and no database
            // work runs.
            if (tabSchema.Rows.Count < 1)
            {
                retDic.Add(-1, ResManager.LoadKDString("未传入需要调整的数据！", "004001030009595", Kingdee.BOS.Resource.SubSystemType.SCM));
                return retDic;
            }
            // The session scope holds the temp table. The try block turns any failure in the
            // database steps into a -1 entry.
            using (new SessionScope())
            {
                try
                {
                    tabName = DBUtils.CreateSessionTemplateTable(ctx, tabName, sqlCols);
                    // The DataTable must carry the real name returned by
                    // CreateSessionTemplateTable for the bulk insert to reach it.
                    tabSchema.TableName = tabName;
                    DBUtils.BulkInserts(ctx, tabSchema);
                    string sqlFormat = string.Format(
@"CREATE INDEX IDX_TM_BD_ADJUSTLOTDATAS_ID ON {0} (FLOTID) ", tabName);
                    // The index on FLOTID serves the many joins by lot id that follow.
                    DBUtils.CreateSessionTemplateTableIndex(ctx, sqlFormat);

                    //检查是否存在相同组织物料下批号编码相同的
                    sqlFormat = string.Format(
@"MERGE /*+ cardinality(IT {0})*/ INTO {1} IT
USING (SELECT /*+ cardinality(T0 {0})*/ DISTINCT T0.FLOTID FROM T_BD_LOTMASTER T1 INNER JOIN {1} T0 ON T1.FLOTID = T0.FLOTID
        INNER JOIN (SELECT /*+ cardinality(T0 {0})*/ T1.FUSEORGID,T0.FLOTNO,T1.FMATERIALID FROM {1} T0 
                     INNER JOIN T_BD_LOTMASTER T1 ON T0.FLOTID = T1.FLOTID 
                     GROUP BY T1.FUSEORGID,T0.FLOTNO,T1.FMATERIALID HAVING COUNT(1) > 1) T2 
           ON T1.FUSEORGID = T2.FUSEORGID AND T0.FLOTNO = T2.FLOTNO AND T1.FMATERIALID = T2.FMATERIALID
        WHERE T1.FBIZTYPE = '1') IT2
ON (IT.FLOTID = IT2.FLOTID)
WHEN MATCHED THEN UPDATE
SET FVALIDTYPE = '1'", tabSchema.Rows.Count, tabName);
                    // Marks candidates whose org, new number and material occur more than once
                    // among the candidates and whose lot has business type '1'. Example: ids 11
                    // and 12, both org 100 and material 200, both renamed to "A01", are both
                    // marked '1'.
                    DBUtils.Execute(ctx, sqlFormat);
                    //相同的更改为不可用
                    sqlFormat = "";
                    // The second pass refuses a candidate when another business-type '1' lot
                    // master of the same material and org already carries the new number.
                    if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        // For case-only clashes the number is compared with a case-sensitive
                        // collation. An existing "a01" does not block a rename to "A01", but an
                        // existing "A01" does.
                        if (diffType == 1 || diffType == 2)
                        {
                            sqlFormat = string.Format(
@"/*dialect*/
UPDATE {0} SET FVALIDTYPE = '1' WHERE FLOTID IN (
SELECT T1.FLOTID FROM T_BD_LOTMASTER T1 INNER JOIN {0} T0 ON T1.FLOTID = T0.FLOTID
   AND EXISTS (SELECT 1 FROM T_BD_LOTMASTER T2 WHERE T2.FBIZTYPE = '1' AND T2.FMATERIALID = T1.FMATERIALID AND T2.FUSEORGID = T1.FUSEORGID
                  AND T2.FNUMBER collate Chinese_PRC_CS_AS = T0.FLOTNO collate Chinese_PRC_CS_AS AND T2.FLOTID <> T1.FLOTID)) ", tabName);
                        }
                        else if (diffType == 3)
                        {
                            sqlFormat = string.Format(
@"/*dialect*/
UPDATE {0} SET FVALIDTYPE = '1' WHERE FLOTID IN (
SELECT T1.FLOTID FROM T_BD_LOTMASTER T1 INNER JOIN {0} T0 ON T1.FLOTID = T0.FLOTID
   AND EXISTS (SELECT 1 FROM T_BD_LOTMASTER T2 WHERE T2.FBIZTYPE = '1' AND T2.FMATERIALID = T1.FMATERIALID AND T2.FUSEORGID = T1.FUSEORGID
                  AND T2.FNUMBER = T0.FLOTNO AND T2.FLOTID <> T1.FLOTID)) ", tabName);
                        }
                    }
                    else
                    {
                        // The MERGE form performs the same marking as the SQL Server UPDATE, with
                        // plain equality on the number.
                        sqlFormat = string.Format(
@"MERGE /*+ cardinality(IT {0})*/ INTO {1} IT
USING (SELECT /*+ cardinality(T0 {0})*/ T1.FLOTID FROM T_BD_LOTMASTER T1 INNER JOIN {1} T0 ON T1.FLOTID = T0.FLOTID
          AND EXISTS (SELECT 1 FROM T_BD_LOTMASTER T2 WHERE T2.FBIZTYPE = '1' AND T2.FMATERIALID = T1.FMATERIALID AND T2.FUSEORGID = T1.FUSEORGID
                         AND T2.FNUMBER = T0.FLOTNO AND T2.FLOTID <> T1.FLOTID)) T1
ON (IT.FLOTID = T1.FLOTID)
WHEN MATCHED THEN UPDATE
SET IT.FVALIDTYPE = '1'", tabSchema.Rows.Count, tabName);
                    }
                    if (!string.IsNullOrWhiteSpace(sqlFormat))
                    {
                        DBUtils.Execute(ctx, sqlFormat);
                    }
                    //为真正可用
                    sqlFormat = string.Format(
@"SELECT /*+ cardinality(T1 {0})*/ DISTINCT T0.FNUMBER FOLDNO,T1.FLOTNO,TOL.FNAME FORGNAME,TM.FNUMBER FMATNO,TML.FNAME FMATNAME 
FROM T_BD_LOTMASTER T0 INNER JOIN {1} T1 ON T0.FLOTID = T1.FLOTID INNER JOIN T_BD_MATERIAL TM ON T0.FMATERIALID = TM.FMATERIALID 
LEFT JOIN T_BD_MATERIAL_L TML ON T0.FMATERIALID = TML.FMATERIALID AND TML.FLOCALEID = {2}
LEFT JOIN T_ORG_ORGANIZATIONS_L TOL ON T0.FUSEORGID = TOL.FORGID AND TOL.FLOCALEID = {2}
WHERE T1.FVALIDTYPE = '0' ", tabSchema.Rows.Count, tabName, ctx.UserLocale.LCID);
                    //修改批号主档
                    List<LogObject> logs = new List<LogObject>();
                    // Log lines are built before the MERGE that renames the lots, so FOLDNO still
                    // holds the old number. Moving this read after the update would log the new
                    // number twice.
                    var addLogFormat = ResManager.LoadKDString("库存组织[{0}]中 [{1}] [{2}]的批号 [{3}]调整为[{4}]。", "004001030009596", Kingdee.BOS.Resource.SubSystemType.SCM);
                    var ctrlName = ResManager.LoadKDString("批号调整", "004001030009597", Kingdee.BOS.Resource.SubSystemType.SCM);
                    // One log object is made for each remaining candidate row. Missing org or
                    // material names become empty strings.
                    using (IDataReader rdr = DBUtils.ExecuteReader(ctx, sqlFormat))
                    {
                        while (rdr.Read())
                        {
                            LogObject logObject = new LogObject();
                            logObject.Description = string.Format(addLogFormat, rdr["FORGNAME"] is DBNull ? "" : rdr["FORGNAME"].ToString(), rdr["FMATNO"],
                                rdr["FMATNAME"] is DBNull ? "" : rdr["FMATNAME"].ToString(), rdr["FOLDNO"], rdr["FLOTNO"]);
                            logObject.ObjectTypeId = "BD_BatchMainFile";
                            logObject.OperateName = ctrlName;
                            logObject.SubSystemId = "21";
                            logObject.Environment = OperatingEnvironment.Server;
                            logs.Add(logObject);
                        }
                        rdr.Close();
                    }
                    // The number change, the name change, the bill text update and the log write
                    // commit together or not at all.
                    using (KDTransactionScope scope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                    {
                        // Both statements share one empty parameter list, since the SQL holds no
                        // parameters.
                        List<SqlObject> updObjs = new List<SqlObject>();
                        List<SqlParam> paras = new List<SqlParam>();
                        // Only rows still marked '0' change their FNUMBER. The locale table's
                        // FNAME is then set to the same number.
                        sqlFormat = string.Format(
@"MERGE INTO T_BD_LOTMASTER T1 
USING (SELECT /*+ cardinality(T0 {0})*/ T0.* FROM {1} T0 WHERE T0.FVALIDTYPE = '0') T2 
ON (T1.FLOTID = T2.FLOTID)
WHEN MATCHED THEN UPDATE 
SET T1.FNUMBER = T2.FLOTNO ", tabSchema.Rows.Count, tabName);
                        updObjs.Add(new SqlObject(sqlFormat, paras));
                        sqlFormat = string.Format(
@"MERGE INTO T_BD_LOTMASTER_L T1 
USING (SELECT /*+ cardinality(T0 {0})*/ T0.* FROM {1} T0 WHERE T0.FVALIDTYPE = '0') T2 
ON (T1.FLOTID = T2.FLOTID)
WHEN MATCHED THEN UPDATE 
SET T1.FNAME = T2.FLOTNO ", tabSchema.Rows.Count, tabName);
                        updObjs.Add(new SqlObject(sqlFormat, paras));
                        // The bill text update that follows reads the same temp table, so it must
                        // run before the table is dropped.
                        DBUtils.ExecuteBatch(ctx, updObjs);
                        //修改单据批号字段名称缓存
                        this.UpdateBillLotText(ctx, tabName, adjustLots, tabSchema.Rows.Count);
                        //记录日志
                        var logSvr = ServiceHelper.GetService<ILogService>();
                        logSvr.BatchWriteLog(ctx, logs);

                        scope.Complete();
                    }
                    // After the commit, every refused candidate is reported with its lot id and
                    // FVALIDTYPE value.
                    sqlFormat = string.Format("SELECT /*+ cardinality(T0 {0})*/ T0.FLOTID,T0.FVALIDTYPE FROM {1} T0 WHERE T0.FVALIDTYPE <> '0'",
                        tabSchema.Rows.Count, tabName);
                    using (IDataReader rdr = DBUtils.ExecuteReader(ctx, sqlFormat))
                    {
                        while (rdr.Read())
                        {
                            // Add throws if the same lot id was listed under two keys and refused
                            // twice. The catch below then records the error under -1.
                            retDic.Add(Convert.ToInt64(rdr[0]), Convert.ToString(rdr[1]));
                        }
                        rdr.Close();
                    }
                    //删除临时表
                    DBUtils.DropSessionTemplateTable(ctx, tabName);
                }
                catch (Exception ex)
                {
                    // The exception text goes under key -1 together with any entries added before
                    // the failure.
                    retDic.Add(-1, ex.ToString());
                    return retDic;
                }
                return retDic;
            }
        }

        /// <summary>
        /// 修改使用的单据批号字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpName"></param>
        /// <param name="adjustLots"></param>
        /// <param name="dataCount"></param>
        private void UpdateBillLotText(Context ctx, string tmpName, Dictionary<string, List<long>> adjustLots, int dataCount)
        {
            // Copies the new numbers into the lot text columns of bill entries. For each bill form
            // and lot field found in the lot trace table for the renamed lots, it builds a MERGE
            // on the entry table matching the entry id and lot id. All statements run in one batch
            // inside the caller's transaction.
            string sqlFormat = string.Format(
@"SELECT DISTINCT FBILLFORMID,FLOTFIELDKEY FROM T_BD_LOTMASTERBILLTRACE 
WHERE FLOTID IN (SELECT /*+ cardinality(T0 {0})*/ T0.FLOTID FROM {1} T0 WHERE T0.FVALIDTYPE = '0' ) ", dataCount, tmpName);
            DataTable tabBillCols = DBUtils.ExecuteDataSet(ctx, sqlFormat).Tables[0];
            // If no bill traces one of the renamed lots, nothing is run.
            if (tabBillCols.Rows.Count < 1)
            {
                return;
            }
            var metaSvr = ServiceHelper.GetService<IMetaDataService>();
            // Rows whose form id is null are dropped before the form ids are collected.
            DataRow[] drs = tabBillCols.Select("ISNULL(FBILLFORMID, ' ') <> ' ' ");
            var billFormIds = drs.Select(p => p["FBILLFORMID"].ToString()).Distinct().ToList();
            var updObjs = new List<SqlObject>();
            foreach (string formId in billFormIds)
            {
                FormMetadata formMeta = metaSvr.Load(ctx, formId, true) as FormMetadata;
                // For each form, only rows with a lot field key are used. The form id is placed
                // directly into the DataTable filter text.
                drs = tabBillCols.Select(string.Format("FBILLFORMID = '{0}' AND ISNULL(FLOTFIELDKEY, ' ') <> ' ' ", formId));
                foreach (DataRow dr in drs)
                {
                    string fieldKey = (string)dr["FLOTFIELDKEY"];
                    LotField field = formMeta.BusinessInfo.GetField(fieldKey) as LotField;
                    // The target is the lot field's entity table, with the field's suffix appended
                    // when it has one. Example: table T_X with suffix "L" becomes T_X_L.
                    string tabNameInner = field.Entity.TableName;
                    if (!string.IsNullOrWhiteSpace(field.Suffix))
                    {
                        tabNameInner = string.Format("{0}_{1}", tabNameInner, field.Suffix);
                    }

                    // The text column is the lot field's column name followed by "_TEXT". Entry
                    // rows are matched on the entity's entry key column and on the lot id column.
                    sqlFormat = string.Format(
@"MERGE INTO {0} T0 
USING (SELECT /*+ cardinality(T1 {1})*/ T1.FLOTID,T1.FLOTNO,T2.FBILLENTRYID 
         FROM {2} T1 INNER JOIN T_BD_LOTMASTERBILLTRACE T2 ON T1.FLOTID = T2.FLOTID 
        WHERE T1.FVALIDTYPE = '0' AND T2.FBILLFORMID = @FormId AND T2.FLOTFIELDKEY = @FieldKey ) TT
ON (T0.{3} = TT.FBILLENTRYID AND T0.{4} = TT.FLOTID )
WHEN MATCHED THEN UPDATE 
SET T0.{4}_TEXT = TT.FLOTNO", tabNameInner, dataCount, tmpName,
field.Entity.EntryPkFieldName, field.FieldName);

                    // Each statement gets its own form id and field key parameters, so one trace
                    // table serves every form.
                    var paras = new List<SqlParam>();
                    paras.Add(new SqlParam("@FormId", KDDbType.String, formId));
                    paras.Add(new SqlParam("@FieldKey", KDDbType.String, fieldKey));
                    updObjs.Add(new SqlObject(sqlFormat, paras));
                }
            }
            DBUtils.ExecuteBatch(ctx, updObjs);
        }

        #region 私有方法
        /// <summary>
        /// Returns true when the formula is blank. Otherwise it evaluates the formula against one
        /// entry row. Parsed expressions are cached per formula text and row models per entity key
        /// in the dictionaries the caller passes in, so repeated entries reuse them. The cached
        /// parameter is pointed at the new row on each call, so a result belongs to the row of that
        /// call alone.
        /// </summary>
        private bool ValidateExpression(Context ctx, Dictionary<string, VerifyExpressionParameter> expressParas,
            Dictionary<string, DynamicRowModel> dyRowModels, FunctionManage funcLib,
            BusinessInfo billInfo, DynamicObject activeRowData, string sFormula, string entityKey)
        {
            bool formulaHolds = true;
            if (sFormula == null || string.IsNullOrWhiteSpace(sFormula)) return true;

            VerifyExpressionParameter expressPara = null;
            if (!expressParas.TryGetValue(sFormula, out expressPara))
            {
                DynamicRowModel rowModel = null;
                // A row model is created only the first time an entity key is seen, over a model
                // proxy built from the bill metadata.
                if (!dyRowModels.TryGetValue(entityKey, out rowModel))
                {
                    DynamicFormModelProxy mProxy = DynamicFormModelHelper.CreateModelProxy(ctx, billInfo, null);
                    rowModel = new DynamicRowModel(entityKey, mProxy);
                    dyRowModels[entityKey] = rowModel;
                }
                expressPara = new VerifyExpressionParameter(rowModel, ConditionParser.PrepareExpression(sFormula), funcLib);
                expressPara.RowModel = rowModel;
                expressParas[sFormula] = expressPara;
            }
            expressPara.ActiveRow = activeRowData;
            // The model's data object is set to the head object that holds this row, so the
            // formula can refer to header fields as well as row fields.
            expressPara.RowModel.Model.DataObject = DynamicFormModelHelper.GetHeadDataObject(activeRowData);
            formulaHolds = ConditionParser.VerifyExpression(expressPara);
            return formulaHolds;
        }
        #endregion

        /// <summary>
        /// Deletes lot masters whose material no longer exists in T_BD_MATERIAL, along with their
        /// trace, trace backup, locale and expiry-info rows. Nothing runs unless the first count is
        /// above 0.
        /// </summary>
        public static void ClearNoMaterialLotMaster(Context ctx)
        {
            string sqlFormat = @"SELECT COUNT(*) FROM T_BD_LOTMASTER T0 
WHERE NOT EXISTS (SELECT 1 FROM T_BD_MATERIAL T1 WHERE T0.FMATERIALID = T1.FMATERIALID)";
            long row = DBUtils.ExecuteScalar<long>(ctx, sqlFormat, 0);
            if (row > 0)
            {
                var idSvr = ServiceHelper.GetService<IDBService>();
                // The orphan lot ids are copied into a temporary table first, so every delete
                // works on the same fixed id set.
                var tmpName = idSvr.CreateTemporaryTableName(ctx);
                sqlFormat = string.Format(
@"SELECT T0.FLOTID INTO {0} FROM T_BD_LOTMASTER T0 
    WHERE NOT EXISTS (SELECT 1 FROM T_BD_MATERIAL T1 WHERE T0.FMATERIALID = T1.FMATERIALID) ", tmpName);
                DBUtils.Execute(ctx, sqlFormat);
                List<string> sqlObjs = new List<string>();
                // The batch also deletes rows from T_BD_LOTCODEVALUE, guarded by a NOT EXISTS test
                // on T_BD_MATERIAL.
                sqlObjs.Add(string.Format("DELETE FROM T_BD_LOTMASTERBILLTRACE WHERE FLOTID IN (SELECT FLOTID FROM {0} )", tmpName));
                sqlObjs.Add(string.Format("DELETE FROM T_BD_LOTMASTERBILLTRACEBAK WHERE FLOTID IN (SELECT FLOTID FROM {0} )", tmpName));
                sqlObjs.Add(string.Format("DELETE FROM T_BD_LOTMASTER_L WHERE FLOTID IN (SELECT FLOTID FROM {0} )", tmpName));
                sqlObjs.Add(string.Format("DELETE FROM T_BD_LOTMASTEREXPINFO WHERE FLOTID IN (SELECT FLOTID FROM {0} )", tmpName));
                sqlObjs.Add(string.Format("DELETE FROM T_BD_LOTMASTER WHERE FLOTID IN (SELECT FLOTID FROM {0} )", tmpName));
                sqlObjs.Add("DELETE FROM T_BD_LOTCODEVALUE WHERE NOT EXISTS (SELECT 1 FROM T_BD_MATERIAL T0 WHERE FMATERIALID = T0.FMATERIALID)");
                // All deletes run in one transaction, so a failure leaves every table unchanged.
                using (KDTransactionScope scope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                {
                    DBUtils.ExecuteBatch(ctx, sqlObjs, sqlObjs.Count);
                    scope.Complete();
                }
                // The temporary table name is released after the transaction has committed.
                idSvr.DeleteTemporaryTableName(ctx, new string[] { tmpName });
            }
        }
    }
}
