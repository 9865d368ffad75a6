/*
 * Builds the session-scoped temporary tables that the credit check, month-end and recalculation
 * steps use to stage receivable data, credit archive rows, bill amounts, write-offs and source
 * relations, and adds a few small helpers for those steps. Each Create method passes a template
 * key and a column list to DBUtils.CreateSessionTemplateTable and returns the physical table name
 * it gets back; callers must build their later SQL on that returned name. Secondary indexes are
 * added only when the database is SQL Server. The helpers tell whether a form is a credit bill
 * (from metadata or from T_CRE_CREDITBILLSET), load the credit system parameters into a
 * CreditSystemParam, map a saler entry to a person id, find the entity tables and link table a
 * query needs, build a time-based id, and write recalculation log rows outside the caller's
 * transaction.
 */
#region<<引用命名空间>>
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Core.CRE;
using IxbeNo.SCM.Contracts;
using System.Linq;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using System.Transactions;

#endregion

namespace IxbeNo.SCM.App.Credit.Core
{
	/// <summary>
	/// Stateless static helpers: no method reads or writes shared fields, so every method is usable
	/// on its own with only the Context and arguments it is given.
	/// </summary>
	public class CreditUtils
    {
        /// <summary>
        /// 建立创建逻辑模型的临时表名
        /// </summary>
        public static string CreateCreditARTmpTable(Context ctx)
        {
            // Staging table for receivable amounts per archive entry and credit object, holding
            // both the original-currency amount (FAMOUNTFOR in FCURRENCYID) and the converted
            // amount (FDESTAMOUNTFOR in FDESTCURRENCYID). DECIMAL(23,10) allows 13 integer and 10
            // fractional digits. FID is a 36-character string that defaults to a single space, not
            // NULL.
            string tabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_ARDATA",
                @"(FID  varchar(36) DEFAULT(' '),
    FCTRLSCOPE CHAR(1), 
	FORGID INT, 
    FDEPTID INT,
    FSALERID   INT,
    FSALEPERSONID  INT,
    FSALEGROUPID  INT,
    FCUSTOMERID  INT,
    FBILLCUSTID INT,
	FOBJECTTYPE VARCHAR (36), 
	FOBJECTID INT, 
    FARCHIVEENTRYID INT,
	FCURRENCYID INT, 
	FDESTCURRENCYID INT,
	FAMOUNTFOR DECIMAL(23,10),
	FDESTAMOUNTFOR DECIMAL(23,10),
    FMAXOVERDAYS INT ,
    FENDDATE DATETIME 
)");
            // On other databases the table has no secondary index, so joins on FID or
            // FARCHIVEENTRYID work there but scan the table.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // Index statements must be built from the returned tabName, because that is the
                // physical name; the template key "TM_CRE_ARDATA" would not match the created
                // table.
                string createIndex = string.Format("CREATE INDEX IDX_TMCRE_ARDATAID ON {0} (FID)", tabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
                createIndex = string.Format("CREATE INDEX IDX_TMCRE_ARDATAARCETYID ON {0} (FARCHIVEENTRYID)", tabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
            }
            // The name returned here must be the one the caller uses for inserts and queries, and
            // for anything else it later does with the table.
            return tabName;
        }

        /// <summary>
        ///新建比对信用档案临时表
        /// </summary>
        public static string CreateArcheiveTmpTable(Context ctx)
        {
            // Wide result table for comparing bills against credit archives: one row per archive
            // entry and check rule, with descriptive names, check switches stored as one-character
            // flags (for example FCHECKCREDITAMOUNT, FCHECKOVERDAYS), their limits, and the
            // occupied, receivable, refund, bill and exchange-rate figures used to judge them. No
            // index is added on any database.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_ARCCHECKDATA",
            @"(FID  INT,
FARCHIVEENTRYID INT,
FCHECKRULEID INT,
FCHECKRULENAME NVARCHAR(255),
FORGID INT,
FDEPTID INT,
FCUSTOMERID INT,
FCUSTOMERNAME NVARCHAR(255),
FORGNAME NVARCHAR(255),
FDEPTNAME NVARCHAR(255),
FCTRLSCOPE VARCHAR(1),
FOBJECTTYPE VARCHAR(36),
FOBJECTID INT,
FOBJECTNUMBER  NVARCHAR(100),
FOBJECTNAME  NVARCHAR(255),
FCREDITSTATUS VARCHAR(20),
FCURRENCYID INT,
FCURRENCYNAME NVARCHAR(100),
FEFFECTIVEDATE DATETIME,
FCREDITGRADE INT,
FCREDITGRADENAME NVARCHAR(255),
FCHECKPERIOD INT,
FUPDATEDATE DATETIME,
FBILLFORMID VARCHAR(36),
FBILLTYPEID VARCHAR(36),
FCHECKPOINT VARCHAR(1),
FCHECKCREDITAMOUNT VARCHAR(1),
FUPDATECREDITAMOUNT VARCHAR(1),
FCREDITAMOUNT DECIMAL(23,10),
FCHECKCREDITRATE VARCHAR(1),
FCREDITRATE DECIMAL(23,10),
FCHECKLIMITAMOUNT VARCHAR(1),
FLIMITAMOUNT DECIMAL(23,10),
FCHECKOVERDAYS VARCHAR(1),
FOVERDAYS INT,
FCHECKOVERAMOUNT VARCHAR(1),
FOVERAMOUNT DECIMAL(23,10),
FCHECKOVERRATE VARCHAR(1),
FOVERARRATE DECIMAL(23,10),
FCONTROLLEVEL VARCHAR(10),
FJUDGETERM VARCHAR(10) ,
FADJUSTFACTOR DECIMAL(23,10),
FOCCUPYCREDIT DECIMAL(23,10) ,
FOCCUPYOVERDAYS INT,
FOCCUPYOVERCREDIT DECIMAL(23,10),
FARAMOUNT DECIMAL(23,10),
FRFAMOUNT DECIMAL(23,10),
FRBAMOUNT DECIMAL(23,10),
FBILLAMOUNT DECIMAL(23,10),
FEXCHANGERATE DECIMAL(23,10),
FAMOUNTDIGITS   INT,
FISCHECKDATE VARCHAR(1),
FSALERID   INT,
FSALEPERSONID  INT,
FSALEGROUPID  INT,
FSALERNAME NVARCHAR(255),
FSALEGROUPNAME NVARCHAR(255)
)");

        }


        /// <summary>
        /// Reduced form of the comparison table, keeping only the archive keys, status, limits and
        /// an extra FROWINVALIDDATE column next to FEFFECTIVEDATE, so an archive row's validity
        /// window can be staged before the full comparison rows are filled.
        /// </summary>
        public static string CreateTmpArcheiveTmpTable(Context ctx)
        {
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_TMPARCCHECKDATA",
            @"(FID  INT,
FARCHIVEENTRYID INT,
FCHECKRULEID INT,
FORGID INT,
FDEPTID INT,
FCUSTOMERID INT,
FCTRLSCOPE VARCHAR(1),
FOBJECTTYPE VARCHAR(36),
FOBJECTID INT,
FCREDITSTATUS VARCHAR(20),
FCURRENCYID INT,
FEFFECTIVEDATE DATETIME,
FROWINVALIDDATE DATETIME,
FCREDITAMOUNT DECIMAL(23,10),
FLIMITAMOUNT DECIMAL(23,10),
FOVERDAYS INT,
FOVERAMOUNT DECIMAL(23,10),
FSALERID   INT,
FSALEPERSONID  INT,
FSALEGROUPID  INT
)");

        }

        /// <summary>
        /// Dimension table listing which organisation, department, customer, control scope, object,
        /// currency, check rule and status each archive entry covers. Most columns have defaults (0
        /// or a single space) so partial inserts still leave non-NULL keys, but the three sales
        /// columns have no default and stay NULL when not supplied.
        /// </summary>
        public static string CreateDimensionTmpTable(Context ctx)
        {
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_ARCDIMENSION",
            @"(FID  varchar(36) DEFAULT(' '),
FARCHIVEENTRYID INT DEFAULT(0),
FORGID INT DEFAULT(0),
FCUSTOMERID INT DEFAULT(0),
FDEPTID INT DEFAULT(0),
FCTRLSCOPE VARCHAR(1) DEFAULT(' '),
FOBJECTTYPE VARCHAR(36) DEFAULT(' '),
FOBJECTID INT DEFAULT(0),
FCURRENCYID INT DEFAULT(0),
FCHECKRULEID INT DEFAULT(0),
FCREDITSTATUS VARCHAR(20) DEFAULT(' '),
FSALERID   INT,
FSALEPERSONID  INT,
FSALEGROUPID  INT
)");

        }

        /// <summary>
        /// Unlike the other creators, this runs a plain CREATE TABLE under a name the caller
        /// supplies instead of going through the session template helper, and returns nothing; the
        /// caller already holds the name it passed in.
        /// </summary>
        public static void CreateTMPDimensionTmpTable(Context ctx, string tableName)
        {

            // The same dimension columns as TM_CRE_ARCDIMENSION minus the check rule and status,
            // and here the sales columns also default to 0. The name is inserted by string.Format,
            // so it must be a valid table identifier, and the statement fails if a table of that
            // name already exists.
            string sqlDimen = String.Format(@"CREATE TABLE  {0} (FID  varchar(36) DEFAULT(' '),
FARCHIVEENTRYID INT DEFAULT(0),
FORGID INT DEFAULT(0),
FCUSTOMERID INT DEFAULT(0),
FDEPTID INT DEFAULT(0),
FCTRLSCOPE VARCHAR(1) DEFAULT(' '),
FOBJECTTYPE VARCHAR(36) DEFAULT(' '),
FOBJECTID INT DEFAULT(0),
FCURRENCYID INT DEFAULT(0),
FSALERID   INT DEFAULT(0),
FSALEPERSONID  INT DEFAULT(0),
FSALEGROUPID  INT DEFAULT(0)
)", tableName);
            // Executed directly through DBUtils.Execute with no index added, on any database type.
            DBUtils.Execute(ctx, sqlDimen);
        }

        /// <summary>
        /// 创建重算执行明细表
        /// </summary>
        public static string CreateReCalDetailTempTable(Context ctx)
        {
            // Detail rows written during a recalculation: each row ties a recalculation id
            // (FRECALID) and a row id to an archive entry, the bill form and bill id, a type and
            // an amount. Every key column is NOT NULL with a default, so inserts that omit them
            // get 0 or a single space instead of failing.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_CREDITDETAIL",
                    @"(FDETAILID varchar(36) NOT NULL DEFAULT(' '),
FRECALID varchar(36) NOT NULL DEFAULT(' '),
FORGID int NOT NULL DEFAULT(0),
FDEPTID int NOT NULL DEFAULT(0),
FCUSTOMERID INT DEFAULT(0),
FARCHIVEENTRYID int NOT NULL DEFAULT(0),
FCTRLSCOPE varchar(20) NOT NULL DEFAULT(' '),
FENTRYID int NOT NULL DEFAULT(0),
FOBJECTTYPE varchar(36) NOT NULL DEFAULT(' '),
FOBJECTID int NOT NULL DEFAULT(0),
FCURRENCYID int NOT NULL DEFAULT(0),
FCREDITAMOUNT decimal(23,10) NOT NULL DEFAULT(0),
FROWID  varchar(36) NOT NULL DEFAULT(' '),
FDATETIME datetime,
FTYPE varchar(20),
FFORMID varchar(36),
FBILLID int ) ");

        }

        /// <summary>
        /// 重算结果临时表
        /// </summary>
        public static string CreateReCalResultTempTable(Context ctx)
        {
            // Summary per bill form of one recalculation run: operation type (defaults to '1'),
            // how many rows were processed and how many succeeded, plus a note of up to 255
            // characters.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_RESULTDETAIL",
                    @"(FBILLFORMID varchar(36) NOT NULL DEFAULT(' '),
FOPERTYPE char(1) NOT NULL DEFAULT('1'),
FDEALCOUNT int NOT NULL DEFAULT(0),
FSUCCESSCOUNT int NOT NULL DEFAULT(0),
FNOTE nvarchar(255) NOT NULL DEFAULT(' ') )");

        }


        /// <summary>
        ///  重算下游单据关联关系处理临时表
        /// </summary>
        public static string CreateReCalRelationTempTable(Context ctx)
        {
            // Links each downstream bill entry to its source entry along with price and base-unit
            // quantities (own, source, allocated and summed), which lets a source amount be spread
            // over several downstream rows in proportion to quantity. FFlag is a one-character
            // marker whose values are set by callers.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_RELATION",
                   @"(FBillId int,
FEntryId int,
FBillFormId varchar(36),
FSrcBillId int,
FSrcEntryId int,
FSrcFormId varchar(36),
FPrice decimal(23,10),
FBaseUnitQty decimal(23,10),
FSrcBaseUnitQty decimal(23,10),
FAllocBaseUnitQty decimal(23,10),
FSumBaseUnitQty decimal(23,10),
FFlag char(1)
)");

        }

        public static string CreateReCalArchiveTempTable(Context ctx)
        {
            // Archive rows matched to the bill forms being recalculated: which form and bill type,
            // at which check point, falls under which archive entry, scope, organisation,
            // department, sales dimensions and object. Every column is NOT NULL with a default.
            string tempTabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_ARCHIVEDATA",
               @"(
   FBILLFORMID          varchar(36)          not null default(' '),
   FCTRLSCOPE           varchar(36)          not null default(' '),
   FARCHIVEENTRYID      int                  not null default(0),
   FORGID               int                  not null default(0),
   FDEPTID               int                  not null default(0),
   FCUSTOMERID          INT                  not null  DEFAULT(0),
   FSALERID          INT                  not null  DEFAULT(0),
   FSALEPERSONID          INT                  not null  DEFAULT(0),
   FSALEGROUPID          INT                  not null  DEFAULT(0),
   FOBJECTTYPE          varchar(36)          not null default(' '),
   FOBJECTID            int                  not null default(0),
   FCREDITSTATUS        varchar(20)          not null default(' '),
   FBILLTYPEID          varchar(36)          not null default(' '),
   FCHECKPOINT          varchar(20)          not null default(' ')
)");
            // The index leads with FOBJECTTYPE, FOBJECTID and FDEPTID, so lookups filtered by
            // object type and object id benefit; a filter on FDEPTID alone does not use it.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                string createIndex = string.Format("CREATE INDEX IDX_CRE_ARCHIVEDATAID ON {0} (FOBJECTTYPE,FOBJECTID,FDEPTID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
            }
            return tempTabName;
        }

        /// <summary>
        ///临时信用月结档案表
        /// </summary>
        public static string CreateCreMonthCtrlArchiveTempTable(Context ctx)
        {
            // Archive rows for month-end credit control, carrying the credit amount, a working
            // copy FTMPCREDITAMOUNT, and an effective/invalid date window. FISCHECKDATE defaults
            // to '0', so a row takes that value unless the inserting code sets it.
            string tempTabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_MONTHCTRLARCHIVE",
               @"(FCTRLSCOPE           varchar(36)          not null default(' '),
   FARCHIVEENTRYID      int                  not null default(0),
   FORGID               int                  not null default(0),
   FDEPTID               int                  not null default(0),
   FCUSTOMERID          INT                  not null  DEFAULT(0),
   FSALERID          INT                  not null  DEFAULT(0),
   FSALEPERSONID          INT                  not null  DEFAULT(0),
   FSALEGROUPID          INT                  not null  DEFAULT(0),
   FOBJECTTYPE          varchar(36)          not null default(' '),
   FOBJECTID            int                  not null default(0),
   FCREDITSTATUS        varchar(20)          not null default(' '),  
   FCURRENCYID          int                  not null default(0),
   FCREDITAMOUNT        decimal(23,10)          not null default(0),
   FTMPCREDITAMOUNT        decimal(23,10)         not null default(0),
   FISCHECKDATE          char(1)          not null default('0'),
   FEFFECTIVEDATE       datetime,
   FINVALIDDATE         datetime
)");

            // Indexed on FOBJECTID only; filters on other columns are not helped by it.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                string createIndex = string.Format("CREATE INDEX IDX_TMCRE_MONTHCTRLARCHIVE ON {0} (FOBJECTID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
            }

            return tempTabName;
        }

        /// <summary>
        /// 临时信用月结应收单据表
        /// </summary>
        public static string CreateCreMonthCtrlARDataTempTable(Context ctx)
        {
            // Receivable totals per organisation and archive entry for month-end control:
            // receivable, receipt and refund amounts in the bill currency, a combined FAMOUNTFOR,
            // and FDESTAMOUNTFOR in the destination currency FDESTCURRENCYID.
            string tempTabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_MONTHCTRLARDATA",
             @"(FORGID      int                  not null default(0),
   FARCHIVEENTRYID      int                  not null default(0),
   FDESTCURRENCYID          int                  not null default(0),
   FCURRENCYID          int                  not null default(0),
   FARAMOUNTFOR        decimal(23,10)          not null default(0),
   FRECEIVEAMOUNTFOR        decimal(23,10)          not null default(0),
   FREFUNDAMOUNTFOR        decimal(23,10)         not null default(0),
   FAMOUNTFOR        decimal(23,10)          not null default(0), 
   FDESTAMOUNTFOR     decimal(23,10)         not null default(0)
)");

            // Indexed on FARCHIVEENTRYID, the column these totals are grouped and joined on
            // against the archive table.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                string createIndex = string.Format("CREATE INDEX IDX_TMCRE_MONTHCTRLARDATA ON {0} (FARCHIVEENTRYID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
            }
            return tempTabName;
        }
        /// <summary>
        /// 创建重算单据临时表
        /// </summary>
        public static string CreateReCalBillDataTempTable(Context ctx)
        {
            // Bill entry amounts grouped under a recalculation batch id FID: per entry its base
            // quantity, the bill's own credit amount, the amount from its source, and a
            // one-character FORIENT direction that defaults to a single space.
            string tempTabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_CREDITBILLDATA",
                   @"(
   FID               varchar(36)             not null default(' '),
   FORGID               int                  not null default(0),
   FBILLID              int                  not null default(0),
   FENTRYID             int                  not null default(0),
   FARCHIVEENTRYID      int                  not null default(0),
   FCURRENCYID          int                  not null default(0),
   FBASEUNITQTY         decimal(23,10)       not null default(0),
   FBILLCREDITAMOUNT    decimal(23,10)       not null default(0),
   FSRCCREDITAMOUNT     decimal(23,10)       not null default(0),
   FORIENT              char(1)              not null default(' ')
)");

            // Two separate indexes, one on FID and one on FARCHIVEENTRYID, rather than one
            // composite index, so either column can be filtered on alone.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                string createIndex = string.Format("CREATE INDEX IDX_TMCRE_BILLDATAID ON {0} (FID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
                createIndex = string.Format("CREATE INDEX IDX_TMCRE_BILLDATAARCETYID ON {0} (FARCHIVEENTRYID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
            }
            return tempTabName;
        }

        /// <summary>
        /// 创建重算单据临时表
        /// </summary>
        public static string CreateReCalMidBillDataTempTable(Context ctx)
        {
            // Intermediate version of the bill-data table without FID, adding the bill and archive
            // bill types, document status, check point, archive and bill departments, and the bill
            // organisation and its parent. These columns let bills be matched to archives before
            // the rows are narrowed down. No index is created.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_MIDCREDITBILLDATA",
                   @"(
   FORGID               int                  not null default(0),
   FBILLID              int                  not null default(0),
   FENTRYID             int                  not null default(0),
   FARCHIVEENTRYID      int                  not null default(0),
   FCURRENCYID          int                  not null default(0),
   FBASEUNITQTY         decimal(23,10)       not null default(0),
   FBILLCREDITAMOUNT    decimal(23,10)       not null default(0),
   FSRCCREDITAMOUNT     decimal(23,10)       not null default(0),
   FORIENT              char(1)              not null default(' '),
   FBILLTYPEID          VARCHAR(36)   NOT NULL default(' '),
   FARCBILLTYPEID       VARCHAR(36) NOT NULL default(' '),
   FDOCUMENTSTATUS      CHAR(1) NOT NULL default(' '),
   FCHECKPOINT          CHAR(1) NOT NULL default(' '),
   FARCDEPTID           int  NOT NULL default(0),
   FBILLDEPTID          int NOT NULL default(0),
   FBILLORGPARENTID     int NOT NULL default(0),
   FBILLORGID           int NOT NULL default(0)  
)");

        }

        /// <summary>
        /// 创建信用额度调整单执行临时表
        /// </summary>
        public static string CreateTempWriteTable(Context ctx)
        {
            // Each row records an amount written off against a source bill entry, identified by
            // source form id, source bill id and source entry id, with a one-character FTYPE.
            string tempTabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_WRITETABLE",
                @"(FSOURCEFROMID          varchar(36),
                    FSRCBILLID              int,
                    FSRCENTRYID             int,
                    FTYPE                   char(1),
                    FCURWRITTENOFFAMOUNTFOR            decimal(23,10)  )");
            // The composite index on FSOURCEFROMID and FSRCBILLID serves lookups by form and bill;
            // a lookup by entry id alone does not use it.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                string createIndex = string.Format("CREATE INDEX IDX_TM_CRE_WRITEID ON {0} (FSOURCEFROMID,FSRCBILLID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
            }
            return tempTabName;
        }

        /// <summary>
        /// Write-off amounts pointed at the bills being recalculated, keyed by bill, entry and
        /// archive entry, with a FID column to group rows by batch. No column has a default and no
        /// index is created.
        /// </summary>
        public static string CreateTempBillWriteTable(Context ctx)
        {
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_BILLWRITETABLE",
                @"(FID          varchar(36),
                    FFROMID          varchar(36),
                    FBILLID              int,
                    FENTRYID              int,
                    FARCHIVEENTRYID             int,
                    FOBJECTTYPE          varchar(36),
                    FCURRENCYID         int,
                    FCURWRITTENOFFAMOUNTFOR            decimal(23,10)  )");
        }

        public static string CreateTempDistinctBillInfoTable(Context ctx)
        {
            // Distinct bill entries with their archive entry, object type and currency, indexed on
            // form and bill id on SQL Server, so each bill entry can be matched once instead of
            // once per write-off row.
            string tempTabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_DISTBILLINFO",
                @"(FBILLFORMID          varchar(36),
                    FBILLID              int,
                    FENTRYID              int,
                    FARCHIVEENTRYID             int,
                    FOBJECTTYPE          varchar(36),
                    FCURRENCYID   int ) ");
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                string createIndex = string.Format("CREATE INDEX IDX_TM_CRE_DISTWRITEID ON {0} (FBILLFORMID,FBILLID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
            }
            return tempTabName;
        }

        /// <summary>
        /// Written-off totals summed per organisation, object, department, customer, archive entry
        /// and currency; these are the grouped results of the per-bill write-off rows.
        /// </summary>
        public static string CreateTempSumWriteTable(Context ctx)
        {
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_SUMWRITETABLE",
                @"(FORGID                   int,
                    FOBJECTTYPE             varchar(36),
                    FOBJECTID              int,
                    FDEPTID                int,
                    FCUSTOMERID            int,
                    FARCHIVEENTRYID        int,
                    FCurrencyId             int,
                    FWRITTENOFFAMOUNT            decimal(23,10)  )");
        }

        public static string CreateTempNewEntryArchives(Context ctx)
        {
            // Maps a bill entry (within a form) to an archive entry, used when entries need to be
            // tied to newly assigned archive rows.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_NEWENTRYARCHIVE",
                @"(FENTRYID     int,
                    FARCHIVEENTRYID        int,
                    FFORMID   varchar(36) ) ");

        }

        /// <summary>
        /// 创建重算额度调整量临时表
        /// </summary>
        public static string CreateTempUpdateCreditTable(Context ctx)
        {
            // Per-entry credit adjustment amounts for recalculation: bill, executed, source and
            // closed credit amounts, with FDIRECT as an integer direction and FORIENT as a string.
            // FCREDITSRCFORMID and FCREDITTARGETFORMID record which form the credit comes from and
            // which it goes to.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_UPDATETEMP",
                 @"(FARCHIVEENTRYID INT,
FBILLID INT,
FENTRYID INT,
FORGID INT,
FCUSTOMERID INT,
FDEPTID INT,
FCTRLSCOPE VARCHAR(20),
FOBJECTTYPE VARCHAR(20),
FOBJECTID INT,
FBILLCREDITAMOUNT DECIMAL(23,10),
FEXECCREDITAMOUNT DECIMAL(23,10),
FSRCCREDITAMOUNT DECIMAL(23,10),
FCLOSECREDITAMOUNT DECIMAL(23,10),
FDIRECT INT,
FORIENT VARCHAR(20),
FCURRENCYID INT,
FBASEUNITQTY DECIMAL(23,10),
FCREDITSRCFORMID VARCHAR(36),
FCREDITTARGETFORMID VARCHAR(36)  )");

        }


        /// <summary>
        /// 创建重算额度调整量临时表
        /// </summary>
        public static string CreateUpdateTrackTempTable(Context ctx)
        {
            // Tracking rows for quantity and price changes per entry: FSRCFORMID and
            // FSRCFORMIDLAST hold source form ids of up to 255 characters, FSRCISPUSH a push
            // marker, and FTYPE a one-character category.
            string tempTabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_UPDATETRACK",
                 @"(
    FID                 varchar(36)          not null default(' '),
    FBASEUNITQTY        decimal(23,10)       not null default(0),
    FSRCISPUSH          varchar(255)         not null default(' '),
    FSRCFORMID          varchar(255)         not null default(' '),
    FENTRYID            int                  not null default(0),
    FSRCFORMIDLAST      varchar(255)         not null default(' '),
    FPRICE              decimal(23,10)       not null default(0) ,
    FTYPE               char(1)              not null default(' ')
)");
            // Indexed on FID, the batch id that rows are grouped under.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                string createIndex = string.Format("CREATE INDEX IDX_TM_CREUPDATETRACKID ON {0} (FID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
            }
            return tempTabName;
        }

        /// <summary>
        /// 信用额度调整结果临时表
        /// </summary>
        public static string CreateRecalResultTempTable(Context ctx)
        {
            // Final recalculated state per archive entry: credit amount and rate, used amount,
            // balance, status, check rule and period. FUSECREDITAMOUNT is the only amount column
            // that allows NULL, so sums over it need to handle NULL rows.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_RECALRESULT",
                @"(FCTRLSCOPE varchar(20) NOT NULL DEFAULT(''),
              FORGID int NOT NULL DEFAULT(0),
              FDEPTID int NOT NULL DEFAULT(0),
              FCUSTOMERID int NOT NULL DEFAULT(0),
              FSALERID int NOT NULL DEFAULT(0),
              FSALEPERSONID int NOT NULL DEFAULT(0),
              FSALEGROUPID int NOT NULL DEFAULT(0),
              FOBJECTTYPE varchar(36) NOT NULL DEFAULT('1'),
              FOBJECTID int NOT NULL DEFAULT(0),
              FARCHIVEENTRYID int NOT NULL DEFAULT(0),
              FCURRENCYID int NOT NULL DEFAULT(0),
              FCREDITAMOUNT decimal(23,10) NOT NULL DEFAULT(0),
              FCREDITRATE decimal(23,10) NOT NULL DEFAULT(0),
              FUSECREDITAMOUNT decimal(23,10) NULL DEFAULT(0),
              FCREDITBALANCE decimal(23,10) NOT NULL DEFAULT(0),
              FCREDITSTATUS varchar(20) NOT NULL DEFAULT(''),
              FCHECKRULEID int NOT NULL DEFAULT(0),
              FCHECKPERIOD int NOT NULL DEFAULT(0),
              FEFFECTIVEDATE datetime NULL )");

        }

        public static string CreateRecalBalanceTempTable(Context ctx)
        {
            // Credit amount per organisation, object, archive entry and currency, a reduced
            // balance table alongside the recalculation result.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_CREBALANCE",
                @"(FORGID int NOT NULL DEFAULT(0),
              FOBJECTTYPE varchar(36) NOT NULL DEFAULT('1'),
              FOBJECTID int NOT NULL DEFAULT(0),
              FARCHIVEENTRYID int NOT NULL DEFAULT(0),
              FCURRENCYID int NOT NULL DEFAULT(0),
              FCREDITAMOUNT decimal(23,10) NOT NULL DEFAULT(0) )");

        }

        /// <summary>
        /// 清理计算临时表
        /// </summary>
        public static string CreateClearCreditUseTbTempTable(Context ctx)
        {
            // Before/after snapshot for clearing credit usage: FBF* columns hold the occupied and
            // balance amounts before clearing and FAF* columns the amounts after, each defaulting
            // to 0. This keeps the change per archive entry visible as the difference of the two
            // pairs.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_CRECLEANTB",
                @"(FARCHIVEENTRYID int NOT NULL DEFAULT(0),
              FORGID int NOT NULL DEFAULT(0),
              FDEPTID int NOT NULL DEFAULT(0),
              FCUSTOMERID int NOT NULL DEFAULT(0),
              FSALERID int NOT NULL DEFAULT(0),
              FSALEGROUPID int NOT NULL DEFAULT(0),
              FOBJECTTYPE varchar(36) NOT NULL DEFAULT('1'),
              FOBJECTID int NOT NULL DEFAULT(0),
              FCREDITSTATUS varchar(20) NOT NULL DEFAULT(''),
              FCHECKRULEID INT NOT NULL DEFAULT(0),
              FCURRENCYID INT NOT NULL DEFAULT(0),
              FCREDITAMOUNT DECIMAL(23,10),
              FBFCROCUPPYCREAMOUNT DECIMAL(23,10) NOT NULL DEFAULT(0),
              FBFCRBALANCECREAMOUNT DECIMAL(23,10) NOT NULL DEFAULT(0),
              FAFCROCUPPYCREAMOUNT DECIMAL(23,10) NOT NULL DEFAULT(0),
              FAFCRBALANCECREAMOUNT DECIMAL(23,10) NOT NULL DEFAULT(0),
              FEFFECTIVEDATE DATETIME NULL,
              FROWINVALIDDATE DATETIME NULL)");

        }

        public static string CreateBfClearCreditUseTbTempTable(Context ctx)
        {
            // Summed credit amounts per archive entry, object, status, check rule and currency,
            // without the customer and sales columns of TM_CRE_CRECLEANTB.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_CRECLEANSUMTB",
                @"(FARCHIVEENTRYID int NOT NULL DEFAULT(0),
              FORGID int NOT NULL DEFAULT(0),
              FDEPTID int NOT NULL DEFAULT(0),
              FOBJECTTYPE varchar(36) NOT NULL DEFAULT('1'),
              FOBJECTID int NOT NULL DEFAULT(0),
              FCREDITSTATUS varchar(20) NOT NULL DEFAULT(''),
              FCHECKRULEID INT NOT NULL DEFAULT(0),
              FCURRENCYID INT NOT NULL DEFAULT(0),
              FCREDITAMOUNT DECIMAL(23,10) NOT NULL DEFAULT(0))");
        }

        /// <summary>
        /// 信用单据执行关系临时表
        /// </summary>
        public static string CreateCreditSourceRelationTable(Context ctx)
        {
            // Execution chain of credit bills: each row links a bill entry to its source entity
            // and entry, with quantities, price, a level number and a session id, so rows from
            // different runs can share the table and be filtered by FSESSIONID. FSRCENTRYID and
            // FSRCBILLID are VARCHAR(36) while FBILLID and FENTRYID are INT, so joining a source
            // id to an integer id needs a type conversion.
            string tempTabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_SOURCERELATION",
                @"(
    FID VARCHAR(36) DEFAULT ' ' NOT NULL,
    FBILLID INT DEFAULT 0 NOT NULL,
    FENTRYID INT DEFAULT 0 NOT NULL,
    FSRCFORMID VARCHAR(36) DEFAULT ' ' NOT NULL,
    FSRCENTITYKEY VARCHAR(36) DEFAULT ' ' NOT NULL,
    FSRCENTRYID VARCHAR(36) DEFAULT ' ' NOT NULL,
    FSRCBILLID VARCHAR(36) DEFAULT ' ' NOT NULL,
    FBASEUNITQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
    FBILLCREDITAMOUNT DECIMAL(23,10) DEFAULT 0 NOT NULL,
    FPRICE DECIMAL(23,10) DEFAULT 0 NOT NULL,
    FLEVEL INT DEFAULT 0 NOT NULL,
    FSRCBASEUNITQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
    FFLAG CHAR(1) DEFAULT ' ' NOT NULL,
    FTOTBASEUNITQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
    FROWID INT DEFAULT 0 NOT NULL,
    FSESSIONID VARCHAR(36) DEFAULT ' ' NOT NULL
)");
            // Separate indexes on FSRCENTRYID and FENTRYID allow the chain to be walked from
            // source to target and back.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                string createIndex = string.Format("CREATE INDEX IDX_TM_CRESRCEREL_SRCENTRY ON {0} (FSRCENTRYID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
                createIndex = string.Format("CREATE INDEX IDX_TM_CRESRCEREL_ENTRY ON {0} (FENTRYID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
            }
            return tempTabName;
        }

        #region 信用保存流程优化相关调整

        /// <summary>
        /// 该单据类型是否信用单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsCreditBill(Context ctx, BusinessInfo info)
        {
            // Every step of the path form → FuncInterfaces → Items is null-checked, so a missing
            // BusinessInfo or a form with no function interfaces gives false instead of an
            // exception.
            if (info != null && info.GetForm() != null && info.GetForm().FuncInterfaces != null
                && info.GetForm().FuncInterfaces.Items != null && info.GetForm().FuncInterfaces.Items.Count > 0)
            {
                foreach (ObjectFuncInterfaceItem item in info.GetForm().FuncInterfaces.Items)
                {
                    // The form counts as a credit bill as soon as any item has FuncId 2; the loop
                    // stops at the first such item.
                    if (item.FuncId == 2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 该单据类型是否信用单据（数据库实时判断）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static bool IsCreditBillByTable(Context ctx, string formId)
        {
            // Unlike IsCreditBill, this consults the current contents of T_CRE_CREDITBILLSET, so
            // it reflects changes to that setting table rather than the form metadata.
            string sql = "SELECT 1 FROM T_CRE_CREDITBILLSET WHERE FBillFormId = @formId";
            SqlParam[] parameters = new SqlParam[]
            {
                new SqlParam("@formId", KDDbType.String, formId)
            };
            // ExecuteScalar falls back to 0 when no row comes back, and a matching row yields 1
            // from SELECT 1, so the result is true exactly when the form id is present in the
            // table.
            int num = DBUtils.ExecuteScalar<int>(ctx, sql, 0, parameters);
            if (num == 0)
            {
                return false;
            }
            return true;
        }


        #region 信用系统参数

        /// <summary>
        /// 获取系统参数对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static CreditSystemParam LoadCreditSystemParamData(Context ctx)
        {
            // When no parameter object exists, this instance is returned with all properties at
            // their defaults.
            CreditSystemParam param = new CreditSystemParam();

            ICommonService service = ServiceHelper.GetService<ICommonService>();
            // Asks the common service for the "CRE_SystemParameter" object, passing 0 as the
            // second argument.
            DynamicObject obj = service.GetSystemParameterObject(ctx, 0, "CRE_SystemParameter");//T系统参数对象
            // Convert.ToBoolean maps a null value to false and Convert.ToString maps null to an
            // empty string; a DBNull value would make these conversions throw.
            if (obj != null)
            {
                param.StartCreditCtrl = Convert.ToBoolean(obj["StartCreditCtl"]);
                param.CtrlScopeOrg = Convert.ToBoolean(obj["CtrlScopeOrg"]);
                param.CtrlScopeArtificialPerson = Convert.ToBoolean(obj["CtrlScopeArtificialPerson"]);
                param.CtrlScopeGroup = Convert.ToBoolean(obj["CtrlScopeGroup"]);
                param.RangeCtlIntensity = Convert.ToString(obj["RangeCtlIntensity"]);
                param.CtrlObjectCustomer = Convert.ToBoolean(obj["CtrlObjectCustomer"]);
                param.CtrlObjectGroupCustomer = Convert.ToBoolean(obj["CtrlObjectGroup"]);
                param.CtrlObjectSaleDept = Convert.ToBoolean(obj["CtrlObjectSaleDept"]);
                param.CtrlObjectSaleGroup = Convert.ToBoolean(obj["CtrlObjectSaleGroup"]);
                param.CtrlObjectSaleOrg = Convert.ToBoolean(obj["CtrlObjectSaleOrg"]);
                param.CtrlObjectSaler = Convert.ToBoolean(obj["CtrlObjectSaler"]);
                param.ObjectCtlIntensity = Convert.ToString(obj["ObjectCtlIntensity"]);
                param.StartCreditAmountCtrl = Convert.ToBoolean(obj["StartCreditAmountCtrl"]);
                param.CtrlCreditLevelTip = Convert.ToString(obj["CtrlCreditLevelTip"]);
                param.ArWithoutNeg = Convert.ToBoolean(obj["ArWithoutNeg"]);
                // Convert.ToDateTime on a null value gives DateTime.MinValue, so an unset reset or
                // start date shows up as that value rather than as null.
                param.CreditResetDate = Convert.ToDateTime(obj["ResetDate"]);
                param.CreditStartDate = Convert.ToDateTime(obj["StartDate"]);
                param.OverSource = Convert.ToString(obj["FOverSource"]);
                param.RecUnAuditChkCredit = Convert.ToBoolean(obj["FRecUnAuditChkCredit"]);
                param.IsCreditPBAndMCBusinessTermination = Convert.ToBoolean(obj["CreditPBAndMCBusinessTermination"]);
                param.CtrlObjectCustMaterial = Convert.ToBoolean(obj["CustMaterial"]);
                param.CtrlObjectCustMaterialGroup = Convert.ToBoolean(obj["CustMaterialGroup"]);
                param.GetInitialNotWriteOffARData = Convert.ToBoolean(obj["FGetInitARData"]);
                param.RecNotCheckArchive = Convert.ToBoolean(obj["FRecNotCheckArchive"]);
                param.ReleaseARReltionByHX = Convert.ToBoolean(obj["FReleaseARReltionByHX"]);
                param.ShowNoCheck = Convert.ToBoolean(obj["FShowNoCheck"]);
            }
            return param;
        }

        /// <summary>
        /// 根据信用职员取个人身份
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="salerId"></param>
        /// <returns></returns>
        public static long GetStaffPersonIdFromSalerId(Context ctx, long salerId)
        {
            long pId = 0;
            // The saler id is the entry id of T_BD_OPERATORENTRY; joining its FSTAFFID to
            // T_BD_STAFF reaches the staff record whose FPERSONID is returned.
            string sql = " SELECT T2.FPERSONID FROM T_BD_OPERATORENTRY T1" + "\r\n" +
                         "JOIN T_BD_STAFF T2 ON T1.FSTAFFID = T2.FSTAFFID" + "\r\n" +
                         "WHERE T1.FENTRYID = @entryId";
            SqlParam[] parameters = new SqlParam[]
            {
                new SqlParam("@entryId", KDDbType.Int64, salerId)
            };
            // With no matching operator entry or staff record, ExecuteScalar returns the fallback
            // 0L, so callers receive 0 rather than an exception.
            pId = DBUtils.ExecuteScalar<long>(ctx, sql, 0L, parameters);
            return pId;
        }

        #endregion

        /// <summary>
        /// 构建获取默认值字段
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <param name="info"></param>
        /// <param name="selectedField"></param>
        /// <returns></returns>
        public static List<EntityTable> SelectFromTable(QueryInfo queryInfo, BusinessInfo info, List<string> selectedField)
        {
            // Gathers the distinct entity keys of the requested fields; field keys that are blank
            // or not found in info contribute nothing.
            List<string> listEntry = new List<string>();
            foreach (string key in selectedField)
            {
                SetEntry(listEntry, info, key);
            }
            // Keeps the query entity tables whose Key equals a collected entity key, ignoring
            // case. Example: fields on "FBillHead" and "FEntity" give listEntry
            // ["FBillHead","FEntity"], and only the tables with those keys are returned.
            // FirstOrDefault gives null when nothing matches, which IsNullOrWhiteSpace treats as
            // no match.
            return queryInfo.EntityTables.Where(p => !string.IsNullOrWhiteSpace(listEntry.FirstOrDefault(e => e.EqualsIgnoreCase(p.Key)))).ToList();
        }

        public static void SetEntry(List<string> listEntry, BusinessInfo info, String fieldKey)
        {
			string key = SelectEntity(info, fieldKey);
            // Contains here compares case-sensitively, so two keys that differ only in case could
            // both be added; the final filter ignores case, so the set of tables returned is the
            // same.
            if (!listEntry.Contains(key) && key != String.Empty)
            {
                listEntry.Add(key);
            }
        }

		/// <summary>
		/// Returns String.Empty when fieldKey is blank or names no field in info, and SetEntry
		/// relies on that empty value to skip such keys.
		/// </summary>
		public static string SelectEntity(BusinessInfo info, string fieldKey)
        {
            string entiky = String.Empty;
            if (!string.IsNullOrWhiteSpace(fieldKey))
            {
                // This lookup needs a non-null info; only fieldKey is checked for blank before it
                // is used.
                Field field = info.GetField(fieldKey);
                if (field != null)
                {
                    entiky = field.EntityKey;
                }
            }
            return entiky;
        }
		
		  /// <summary>
        /// 根据实体标识获取 分录表中的外键 数据库表名
        /// 从链接式子段中获取值
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctx"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        public static string GetLKTableName(BusinessInfo info, Context ctx, string entityKey)
        {
            string tableName = "";

            // No link set, or a link set with no link entities, gives the empty string, the same
            // result as finding no matching entity.
            if (ObjectUtils.IsNullOrEmpty(info.GetForm().LinkSet) || info.GetForm().LinkSet.LinkEntitys.Count == 0)
            {
                return tableName;
            }
            foreach (LinkEntity linkTable in info.GetForm().LinkSet.LinkEntitys)
            {
                // The first link entity whose parent entity key matches (case-insensitive) wins;
                // the loop returns its table name at once.
                if (linkTable.ParentEntityKey.EqualsIgnoreCase(entityKey))
                {
                    tableName = linkTable.TableName;
                    return tableName;
                }
            }
            return tableName;
        }

        /// <summary>
        /// 生成ID
        /// 毫秒级时间 + 随机数得到该ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetNextGID(Context ctx)
        {
            //获取系统时间
            ITimeService service = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            // The time comes from the system time service for this context rather than from the
            // local machine clock.
            DateTime dt = service.GetSystemDateTime(ctx);

            //随机数
            int guid = Guid.NewGuid().GetHashCode();
            // Seeding Random with a fresh Guid's hash keeps instances created in the same clock
            // tick from producing the same sequence.
            Random r = new Random(guid);
            // Next(9999) yields 0 to 9998 inclusive.
            int ran = r.Next(9999);
            // A 17-digit timestamp followed by the random number with no zero padding, so the
            // length varies: a random value of 7 gives 18 characters and 1234 gives 21. Callers
            // must not assume a fixed width.
            return dt.ToString("yyyyMMddHHmmssfff") + ran.ToString();
        }

        /// <summary>
        /// 过程记录
        /// </summary>
        public static void WriteProcessLog(Context ctx, string sessionId, string msg, string ftype)
        {
            // With TransactionScopeOption.Suppress the insert runs outside any surrounding
            // transaction, so the log row is written even if the caller's transaction later rolls
            // back.
            using (KDTransactionScope trans = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                ITimeService service = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
                DateTime dt = service.GetSystemDateTime(ctx);

                // NEWID() creates the row key on the database side; all the other values are
                // passed as parameters.
                string sql = string.Format(@"INSERT INTO T_CRE_RECALPROCLOG (FID,FSESSIONID,FEXECSTARTDATE,FUSERID,FMESSAGE,FTYPE)
VALUES(NEWID(),@fsessionid,@fstartdate,@userId,@fmsg,@ftype)"
                    );

                // Each call adds one row holding the session id, the system time, the current user
                // id, the message and the type.
                List<SqlParam> pars = new List<SqlParam>();
                pars.Add(new SqlParam("@fsessionid", KDDbType.String, sessionId));
                pars.Add(new SqlParam("@fstartdate", KDDbType.DateTime, dt));
                pars.Add(new SqlParam("@userId", KDDbType.Int64, ctx.UserId));
                pars.Add(new SqlParam("@fmsg", KDDbType.String, msg));
                pars.Add(new SqlParam("@ftype", KDDbType.String, ftype));

                // Runs inside the suppressed scope, so an error here is not tied to the caller's
                // transaction.
                DBUtils.Execute(ctx, sql, pars);
            }
        }
        #endregion
        #region 重算额度优化
        /// <summary>
        /// 创建重算单据临时表
        /// </summary>
        public static string CreateCreditReCalBillDataTable(Context ctx)
        {
            // One row per bill entry per session for recalculation: form, entry, material,
            // organisation, customer, department and sales dimensions, with source, bill, executed
            // and closed credit amounts. FORIENT defaults to '+' here, while the other bill tables
            // default it to a space, so rows inserted without it count in the positive direction.
            // FISINIT holds a one-character marker.
            string tempTabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_RECALBILLDATA",
                   @"(
FSESSIONID VARCHAR(36) DEFAULT ' ' NOT NULL,
FBILLFORMID VARCHAR(36) DEFAULT ' ' NOT NULL,
FENTRYID INT DEFAULT 0 NOT NULL,
FMATERIALID INT DEFAULT 0 NOT NULL,
FORGID INT DEFAULT 0 NOT NULL,
FCUSTID INT DEFAULT 0 NOT NULL,
FDEPTID INT DEFAULT 0 NOT NULL,
FSALERID INT DEFAULT 0 NOT NULL,
FSALEGROUPID INT DEFAULT 0 NOT NULL,
FCURRENCYID INT DEFAULT 0 NOT NULL,
FBASEUNITQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
FSRCTYPE VARCHAR(36) DEFAULT ' ',
FSRCCREDITAMOUNT DECIMAL(23,10) DEFAULT 0 NOT NULL,
FBILLCREDITAMOUNT DECIMAL(23,10) DEFAULT 0 NOT NULL,
FEXECCREDITAMOUNT DECIMAL(23,10) DEFAULT 0 NOT NULL,
FCLOSECREDITAMOUNT DECIMAL(23,10) DEFAULT 0 NOT NULL,
FDOCUMENTSTATUS CHAR(1) DEFAULT ' ' NOT NULL,
FBILLTYPEID VARCHAR(36) DEFAULT ' ' NOT NULL,
FBILLID INT DEFAULT 0 NOT NULL,
FORIENT CHAR(1) DEFAULT '+' NOT NULL,
FISINIT CHAR(1) DEFAULT ' ' NOT NULL
)");
            // Three indexes: (FBILLFORMID, FENTRYID) for entry lookups within a form, FBILLID for
            // whole-bill lookups and FCUSTID for customer grouping.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                string createIndex = string.Format("CREATE INDEX IDX_TMCRE_RECALBILL_ENTRYID ON {0} (FBILLFORMID ,FENTRYID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
                createIndex = string.Format("CREATE INDEX IDX_TMCRE_RECALBILL_BILLID ON {0} (FBILLID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
                createIndex = string.Format("CREATE INDEX IDX_TMCRE_RECALBILL_CUST ON {0} (FCUSTID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
            }
            return tempTabName;
        }


        /// <summary>
        /// 重算下游单据关联关系处理临时表
        /// </summary>
        public static string CreateCreditRecalRelationTable(Context ctx)
        {
            // Recalculation form of the source relation table with the same columns as
            // TM_CRE_SOURCERELATION. The source entry and bill ids are again VARCHAR(36) while
            // FBILLID and FENTRYID are INT, and FSESSIONID separates the rows of concurrent runs.
            string tempTabName = DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_RECALSRCRELATION",
                   @"(
FID VARCHAR(36) DEFAULT ' ' NOT NULL,
FBILLID INT DEFAULT 0 NOT NULL,
FENTRYID INT DEFAULT 0 NOT NULL,
FSRCFORMID VARCHAR(36) DEFAULT ' ' NOT NULL,
FSRCENTRYID VARCHAR(36) DEFAULT ' ' NOT NULL,
FSRCBILLID VARCHAR(36) DEFAULT ' ' NOT NULL,
FBASEUNITQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
FPRICE DECIMAL(23,10) DEFAULT 0 NOT NULL,
FLEVEL INT DEFAULT 0 NOT NULL,
FSRCBASEUNITQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
FFLAG CHAR(1) DEFAULT ' ' NOT NULL,
FTOTBASEUNITQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
FROWID INT DEFAULT 0 NOT NULL,
FSESSIONID VARCHAR(36) DEFAULT ' ' NOT NULL,
FSRCENTITYKEY VARCHAR(36) DEFAULT ' ' NOT NULL
)");
            // Four indexes: (FSRCENTRYID, FSRCBILLID), FROWID, FENTRYID and FSRCENTRYID alone. The
            // first index's name repeats the template key instead of following the IDX_ pattern
            // used elsewhere.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                string createIndex = string.Format("CREATE INDEX TM_CRE_RECALSRCRELATION ON {0} (FSRCENTRYID ,FSRCBILLID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
                createIndex = string.Format("CREATE INDEX IDX_TMCRE_SRCREL_ROWID ON {0} (FROWID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
                createIndex = string.Format("CREATE INDEX IDX_TMCRE_SRCREL_ETYID ON {0} (FENTRYID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
                createIndex = string.Format("CREATE INDEX IDX_TMCRE_SRCREL_SRCETYID ON {0} (FSRCENTRYID)", tempTabName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, createIndex);
            }
            return tempTabName;
        }
        #endregion
    }
}
