/*
 * Prepares a data center's database for the package deployment service and drives package import,
 * start, stop and removal against it. InitializeKernalRunTime first repairs duplicate keys and
 * runs a few immediate schema upgrades through DBUtils. It then collects guarded CREATE and ALTER
 * statements from InitBOSTable, InitMCTable and the Get*Sql helpers into one list and executes
 * that list as a single batch. Import methods write manifest data into the package tables through
 * queued SqlObject delete and insert pairs. Start methods order data model packages into nested
 * linked lists and hand each one to dc.Depoyer in several element-type passes, sharing a list of
 * package ids that have already finished.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Core.DataCenter;
using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Package.ProductModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using IPackageService = Kingdee.BOS.MC.Contracts.IPackageService;
using MCServiceFactory = Kingdee.BOS.MC.Contracts.ServiceFactory;

namespace Kingdee.BOS.DeployService
{
    /// <summary>
    /// Every member is static and the class keeps no fields. State moves only through arguments,
    /// such as the SQL list being built, the StartArg result and the list of started package ids.
    /// </summary>
    public static class DataCenterInfoExt
    {
        /// <summary>
        /// Pairs one SQL statement with the parameters it binds. Import code can then queue delete
        /// and insert steps and execute them later, in list order, once it knows the package needs
        /// writing.
        /// </summary>
        private class SqlObject
        {
            public SqlObject(string sql, List<SqlParam> paramList)
            {
                this.Sql = sql;
                this.Param = paramList;
            }
            /// <summary>
            /// Overload for statements with a single parameter; it wraps the parameter in a new
            /// one-element list and defers to the list constructor.
            /// </summary>
            public SqlObject(string sql, SqlParam param)
                : this(sql, new List<SqlParam>{ param})
            {
            }
            public List<SqlParam> Param { get; set; }

            public string Sql { get; set; }
        }

        #region 初始化运行时数据库表
        /// <summary>
        /// Runs on every call, so every statement it queues checks for its table, column or
        /// constraint before creating it. The order of steps matters: duplicate keys are repaired
        /// first, immediate upgrades run next through DBUtils on ctx, and the collected batch runs
        /// last.
        /// </summary>
        internal static void InitializeKernalRunTime(this DataCenterInfo dc, Context ctx)
        {
            IDataCenterService dataCenterService = ServiceFactory.GetDataCenterService(ctx);
            // The DB service is resolved from the management data center's context, while the
            // calls made with it below still receive ctx as their context argument.
            Context mgrContext = dataCenterService.GetManagementDataCenterContext();
            IDBService mdbService = ServiceFactory.GetDBService(mgrContext);
            List<string> packageSqls = new List<string>();
            // Must come before the batch. The batch adds PK_BOS_INSTALLEDPACKAGE_L and
            // PK_BOS_InstalledItem, and adding a primary key over duplicate FPKID or FID values
            // would fail. The repair only touches tables that do not yet have those keys.
            FixDuplicateData(ctx, mdbService);
            // BOS runtime tables are queued for every data center type, and they form the start of
            // the batch.
            InitBOSTable(packageSqls);
            // The three string-split functions are PL/SQL, so they are queued only for the three
            // Oracle database type values. Other database types get none of them.
            if (ctx.DatabaseType == DatabaseType.Oracle || ctx.DatabaseType == DatabaseType.Oracle9 || ctx.DatabaseType == DatabaseType.Oracle10)
            {
                packageSqls.AddRange(GetSplitFuncSql());
            }
            // Executes straight away rather than joining the batch, so its columns exist before
            // ExecuteBatch runs. Failures inside it are logged and swallowed, so the batch still
            // runs.
            UpgradeDCToAvaliable(ctx);
            // Package-management tables are added only for Biz data centers, after the BOS and
            // Oracle statements.
            if (dc.DataCenter.DataCenterType == DataCenterType.Biz)
            {
                InitMCTable(packageSqls);
            }
            if (packageSqls.Count > 0)
            {
                // The whole list runs in the order it was built. InitBOSTable adds statements
                // unconditionally, so the list is never empty when this guard is reached.
                mdbService.ExecuteBatch(ctx, packageSqls);
            }
        }

        /// <summary>
        /// Appends statements to the list and does not execute them. Each statement pairs a guard
        /// on KSQL_USERTABLES, KSQL_USERCOLUMNS, KSQL_CONSTRAINTS or KSQL_INDEXES with its CREATE
        /// or ALTER, so the same list can run against both new and already upgraded databases.
        /// Columns added later go in separate guarded ALTERs, which lets older tables gain them
        /// too.
        /// </summary>
        private static void InitBOSTable(List<string> packageSqls)
        {
            // The table is created with only FPKGID and FDATE. FVERSION, FISVID, FDEVCODE and
            // FPKGTYPE come from later guarded ALTERs, so fresh and old databases end up with the
            // same columns.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_INSTALLEDPACKAGE') 
                 CREATE TABLE T_BOS_INSTALLEDPACKAGE (
                FPKGID VARCHAR(36) NOT NULL,
                FDATE DATETIME
                )");

            // The key is added in a separate statement guarded by constraint name. A table that
            // was created earlier without a key therefore gains one on the next run.
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_INSTALLEDPACKAGE') ALTER TABLE T_BOS_INSTALLEDPACKAGE  ADD CONSTRAINT PK_BOS_INSTALLEDPACKAGE PRIMARY KEY CLUSTERED  (FPKGID)");
            #region MetaData

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_META_FORMENUMITEM' AND KSQL_COL_NAME IN ('FINVALID')) ALTER TABLE T_META_FORMENUMITEM ADD (FINVALID CHAR(1) DEFAULT '0'  NOT NULL )");

            #endregion

            #region 打包版本管理统计信息
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLEDPACKAGE' AND KSQL_COL_NAME IN ('FVERSION')) 
                 ALTER TABLE T_BOS_INSTALLEDPACKAGE ADD (FVERSION VARCHAR(20) DEFAULT '0.0.0.0' NOT NULL )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLEDPACKAGE' AND KSQL_COL_NAME IN ('FISVID')) 
                 ALTER TABLE T_BOS_INSTALLEDPACKAGE ADD (FISVID VARCHAR(36) DEFAULT '' NOT NULL )");

            // The column is four characters wide. The updates at the end of this method copy
            // FISVID into it only when FISVID has three or four characters, so the copied value
            // always fits.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLEDPACKAGE' AND KSQL_COL_NAME IN ('FDEVCODE')) 
                 ALTER TABLE T_BOS_INSTALLEDPACKAGE ADD (FDEVCODE VARCHAR(4) DEFAULT '' NOT NULL )");

            // Holds per-locale names and descriptions for installed packages. It is keyed by
            // FPKID, and FPKGID links each row back to T_BOS_INSTALLEDPACKAGE.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_INSTALLEDPACKAGE_L') 
                CREATE TABLE T_BOS_INSTALLEDPACKAGE_L (
                FPKID VARCHAR(36) NOT NULL,
                FPKGID VARCHAR(36) NOT NULL,
                FLOCALEID INT NOT NULL,
                FNAME NVARCHAR(160),
                FDESCRIPTION NVARCHAR(510)
                )");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_INSTALLEDPACKAGE_L') ALTER TABLE T_BOS_INSTALLEDPACKAGE_L  ADD CONSTRAINT PK_BOS_INSTALLEDPACKAGE_L PRIMARY KEY CLUSTERED  (FPKID)");
            // Index and constraint statements follow the CREATE TABLE they depend on. Moving them
            // ahead of it would make the batch fail on a fresh database.
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_INSTALLEDPKG_L_FPKGID') CREATE INDEX IDX_BOS_INSTALLEDPKG_L_FPKGID ON  T_BOS_INSTALLEDPACKAGE_L  (FPKGID)");

            // Holds per-item install results, with FRESULT defaulting to '1'. The indexes that
            // follow cover FPKGID, FRESULT, FISVID, FNUMBER and FTYPE.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_InstalledItem') 
                CREATE TABLE T_BOS_INSTALLEDITEM (
                FID VARCHAR(36) NOT NULL,
                FPKGID VARCHAR(36) NOT NULL,
                FISVID VARCHAR(36) NOT NULL,
                FPKGVER VARCHAR(36) NOT NULL,
                FNUMBER NVARCHAR(100) NOT NULL,
                FTYPE  VARCHAR(10) NOT NULL,
                FNAME NVARCHAR(100),
                FVERSION VARCHAR(50),
                FHASHVALUE VARCHAR(100),
                FBATCHNUM VARCHAR(100),
                FDATE DATETIME,
                FRESULT CHAR(1) DEFAULT '1' NOT NULL,
                FRESULTDESC NVARCHAR(2000)
                )");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_InstalledItem') ALTER TABLE T_BOS_InstalledItem  ADD CONSTRAINT PK_BOS_InstalledItem PRIMARY KEY CLUSTERED  (FID)");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_InstalledItem_FPKGID') CREATE INDEX IDX_BOS_InstalledItem_FPKGID ON T_BOS_InstalledItem ( FPKGID );");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_InstalledItem_FRESULT') CREATE INDEX IDX_BOS_InstalledItem_FRESULT ON T_BOS_InstalledItem ( FRESULT );");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_InstalledItem_FISVID') CREATE INDEX IDX_BOS_InstalledItem_FISVID ON T_BOS_InstalledItem ( FISVID );");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_InstalledItem_FNumber') CREATE INDEX IDX_BOS_InstalledItem_FNumber ON T_BOS_InstalledItem ( FNUMBER );");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_InstalledItem_FTYPE') CREATE INDEX IDX_BOS_InstalledItem_FTYPE ON T_BOS_InstalledItem ( FTYPE );");

            #endregion

            // The default 2147483647 is Int32.MaxValue. When the column is added, existing
            // permission rows therefore get every bit except the sign bit set in FVISIBLE.
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_SEC_OBJECTTYPEPERMISSION' AND KSQL_COL_NAME IN ('FVISIBLE')) ALTER TABLE T_SEC_OBJECTTYPEPERMISSION ADD (FVISIBLE INT DEFAULT 2147483647 NOT NULL );");//权限操作权限

            // The same guarded ALTER is also issued by UpgradeDCToAvaliable and InitMCTable.
            // Whichever runs first adds the column, and the others find it already present and do
            // nothing.
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_META_FORMENUM' AND KSQL_COL_NAME IN ('FISSYSPRESET'))  ALTER TABLE T_META_FORMENUM ADD FISSYSPRESET CHAR(1) DEFAULT '1' NOT NULL;");

            #region 环境信息统计信息
            // FPRODUCTEDITION appears both in this CREATE and in the guarded ALTER after it. A
            // newly created table skips the ALTER, while an older table gains the column.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_REGISTER') 
                CREATE TABLE T_BOS_REGISTER (
                FDCID VARCHAR(36) NOT NULL,
                FDATACENTERID VARCHAR(36),
                FATTRIBUTECODE VARCHAR(100),
                FBOSVERSION NVARCHAR(30),
                FNUMBER NVARCHAR(50),
                FPTNO NVARCHAR(30),
                FDBSERVER NVARCHAR(255),
                FDBNAME NVARCHAR(50),
                FCREATEDATE DATETIME,
                FUPLOADDATE DATETIME,
                FPRODUCTEDITION CHAR(1) DEFAULT '0' NOT NULL
                )");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_REGISTER' AND KSQL_COL_NAME IN ('FPRODUCTEDITION')) 
                 ALTER TABLE T_BOS_REGISTER ADD (FPRODUCTEDITION CHAR(1) DEFAULT '0' NOT NULL )");

            packageSqls.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_REGISTER') ALTER TABLE T_BOS_REGISTER  ADD CONSTRAINT PK_BOS_REGISTER PRIMARY KEY CLUSTERED  (FDCID)");

            // Each of the two history tables holds only an id, one reference and a date, and is
            // keyed by FID through the constraint added right after it.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_REGISTERHISTORY') 
                CREATE TABLE T_BOS_REGISTERHISTORY (
                FID VARCHAR(36) NOT NULL,
                FDCID VARCHAR(36),
                FDATE DATETIME
                )");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_REGISTERHISTORY') ALTER TABLE T_BOS_REGISTERHISTORY  ADD CONSTRAINT PK_BOS_REGISTERHISTORY PRIMARY KEY CLUSTERED  (FID)");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_REGISTERPKGHISTORY') 
                CREATE TABLE T_BOS_REGISTERPKGHISTORY (
                FID VARCHAR(36) NOT NULL,
                FPTNO VARCHAR(36),
                FDATE DATETIME
                )");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_REGISTERPKGHISTORY') ALTER TABLE T_BOS_REGISTERPKGHISTORY  ADD CONSTRAINT PK_BOS_REGISTERPKGHISTORY PRIMARY KEY CLUSTERED  (FID)");


            #endregion

            #region 记录打包前安装历史和当时补丁集包信息
            // The default is a single space rather than an empty string, the same as the defaults
            // in the history table below.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLEDPACKAGE' AND KSQL_COL_NAME IN ('FPKGTYPE')) 
                 ALTER TABLE T_BOS_INSTALLEDPACKAGE ADD (FPKGTYPE VARCHAR(36) DEFAULT ' ' NOT NULL )");

            // Mirrors the columns of T_BOS_INSTALLEDPACKAGE but has its own FID key. A package id
            // can therefore appear many times here, while the main table keys rows by FPKGID.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_INSTALLEDPACKAGEHIS') 
                 CREATE TABLE T_BOS_INSTALLEDPACKAGEHIS (
                 FID VARCHAR(36) DEFAULT ' ' NOT NULL,
                 FPKGID VARCHAR(36) DEFAULT ' ' NOT NULL,
                 FDATE DATETIME,
                 FVERSION VARCHAR(20) DEFAULT '0.0.0.0' NOT NULL,
                 FISVID VARCHAR(36) DEFAULT ' ' NOT NULL,
                 FDEVCODE VARCHAR(4) DEFAULT ' ' NOT NULL,
                 FPKGTYPE VARCHAR(36) DEFAULT ' ' NOT NULL
                )");

            // FPATCHID is added by a guarded ALTER rather than in the CREATE, so history tables
            // created before this column existed gain it too.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLEDPACKAGEHIS' AND KSQL_COL_NAME IN ('FPATCHID')) 
                 ALTER TABLE T_BOS_INSTALLEDPACKAGEHIS ADD (FPATCHID VARCHAR(50) DEFAULT '' NOT NULL )");

            // The localized history rows carry FPKGID and their own FID, and use FPKID as the
            // primary key that is set below.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_INSTALLEDPACKAGEHIS_L') 
                CREATE TABLE T_BOS_INSTALLEDPACKAGEHIS_L (
                FID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FPKID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FPKGID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FLOCALEID INT DEFAULT 2052 NOT NULL,
                FNAME NVARCHAR(160),
                FDESCRIPTION NVARCHAR(510)
                )");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_INSTALLEDPACKAGEHIS') ALTER TABLE T_BOS_INSTALLEDPACKAGEHIS  ADD CONSTRAINT PK_BOS_INSTALLEDPACKAGEHIS PRIMARY KEY CLUSTERED  (FID)");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_INSTALLEDPACKAGEHIS_L') ALTER TABLE T_BOS_INSTALLEDPACKAGEHIS_L  ADD CONSTRAINT PK_BOS_INSTALLEDPACKAGEHIS_L PRIMARY KEY CLUSTERED  (FPKID)");
            #endregion

            #region 记录打包前本地补丁安装状态和当时补丁集包信息

            // Two state tables for package and component versions. Both primary keys are added
            // after both CREATE statements, at the end of this region.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_REQUAIRPACKAGESTATE') 
                CREATE TABLE T_BOS_REQUAIRPACKAGESTATE (
                FID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FLASTINSTALLTIME DATETIME,
                FVERSION VARCHAR(36),
                FPACKAGEINITDATETIME DATETIME,
                FCOMVERSION VARCHAR(36),
                FCOMINITDATETIME DATETIME
                )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_REQUAIRCOMPONENT') 
                CREATE TABLE T_BOS_REQUAIRCOMPONENT (
                FID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FDEPLOY VARCHAR(36),
                FOUTPUTPATH NVARCHAR(1000),
                FHASHCODE VARCHAR(100),
                FLASTWRITETIME DATETIME,
                FACTIONTYPE VARCHAR(36),
                FRESOURCETYPE VARCHAR(36),
                FDOWNLOADPATH NVARCHAR(1000),
                FRESOURCEID VARCHAR(36),
                FNAME NVARCHAR(255)
                )");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_REQUAIRCOMPONENT') ALTER TABLE T_BOS_REQUAIRCOMPONENT  ADD CONSTRAINT PK_BOS_REQUAIRCOMPONENT PRIMARY KEY CLUSTERED  (FID)");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_REQUAIRPACKAGESTATE') ALTER TABLE T_BOS_REQUAIRPACKAGESTATE  ADD CONSTRAINT PK_BOS_REQUAIRPACKAGESTATE PRIMARY KEY CLUSTERED  (FID)");

            #endregion

            #region 服务端插件、附加对象类型
            // These helpers return new lists and are also used by InitMCTable and
            // UpgradeDCToAvaliable, so the same guarded statements can appear more than once. Once
            // the objects exist, the repeated statements do nothing.
            packageSqls.AddRange(GetMetaServicePluginSql());
            packageSqls.AddRange(GetMetaObjectTypeExSql());
            packageSqls.AddRange(GetApmMonitorSql());
            // This update has no guard and runs on every call. Rows whose FDEVCODE is empty, a
            // single space or null take FISVID when its length is 3 or 4. For example, FISVID
            // 'ABC' fills FDEVCODE, while a 36-character id leaves it blank. This matches the
            // devCode rule in importSinglePackage.
            packageSqls.Add("update t_bos_installedpackage set fdevcode=fisvid where (fdevcode='' or fdevcode=' '  or fdevcode is null) and (LEN(fisvid)=3 or LEN(fisvid)=4)");
            // Same backfill for the history table. Its FDEVCODE default is a single space, which
            // the fdevcode=' ' test catches.
            packageSqls.Add("update t_bos_installedpackagehis set fdevcode=fisvid where (fdevcode='' or fdevcode=' '  or fdevcode is null) and (LEN(fisvid)=3 or LEN(fisvid)=4)");
            #endregion

            #region 密钥加密
            // The secret-key statements here are the same ones that UpgradeDCToAvaliable also
            // executes directly.
            packageSqls.AddRange(GetSecretKeySQL());
            #endregion

            #region 语义建模

            packageSqls.AddRange(GetNLPSql());
            #endregion

            #region 枚举可用性列表头特置字段

            packageSqls.AddRange(GetFormEnumAlterSQL());
            #endregion
            #region 测试账套管理
            // Both test-account helpers are queued only here, not from InitMCTable or
            // UpgradeDCToAvaliable.
            packageSqls.AddRange(GetCVPMJKISql());
            packageSqls.AddRange(GetCVPMkSql());
            #endregion

            #region 窗体验证类型本地化描述
            // GetFormValidationTypeSql returns a single string, so it is added with Add rather
            // than AddRange.
            packageSqls.Add(GetFormValidationTypeSql());
            #endregion

            #region 增加预置单据编码规则记录单据终值字段长度
            // Only adds columns to bill-code tables that already exist. When T_BAS_BILLCODERULE or
            // T_BAS_BILLCODES is absent, these statements change nothing.
            packageSqls.AddRange(GetBillCodeRuleSql());
            #endregion
        }

        /// <summary>
        /// Each call builds a new list, so callers can append it to a batch or execute it on its
        /// own. It is called from InitBOSTable, InitMCTable and UpgradeDCToAvaliable.
        /// </summary>
        private static List<string> GetMetaServicePluginSql()
        {
            List<string> moreSql = new List<string>();
            moreSql.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_META_FORMMETASERVICEPLUGIN') 
                 CREATE TABLE T_META_FORMMETASERVICEPLUGIN (
                FID VARCHAR(36) NOT NULL,
                FOBJECTID VARCHAR(40) NOT NULL,
                FCLASSNAME VARCHAR(300) NOT NULL,
                FSEQ INT DEFAULT 1
                )");
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_FORMMETASERVICEPLUGIN') ALTER TABLE T_META_FORMMETASERVICEPLUGIN  ADD CONSTRAINT PK_FORMMETASERVICEPLUGIN PRIMARY KEY CLUSTERED  (FID)");

            return moreSql;
        }
        /// <summary>
        /// Data-monitor map keyed by form id, with FENABLED defaulting to '0'.
        /// </summary>
        private static List<string> GetApmMonitorSql()
        {
            List<string> moreSql = new List<string>();
            //添加相关支持数据监控的SQL脚本
            moreSql.Add(@"
                 IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_APM_DATAMONITORMAP') 
                    CREATE TABLE T_APM_DATAMONITORMAP (
                    FFORMID VARCHAR(40) NOT NULL,
                    FWHOLETABLENAME VARCHAR(40) DEFAULT ' ' NOT NULL,
                    FDIFFTABLENAME VARCHAR(40) DEFAULT ' ' NOT NULL,
                    FENABLED CHAR(1) DEFAULT '0' NOT NULL)");

            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_APM_DATAMONITORMAP') ALTER TABLE T_APM_DATAMONITORMAP  ADD CONSTRAINT PK_APM_DATAMONITORMAP PRIMARY KEY CLUSTERED (FFORMID)");

            return moreSql;
        }

        /// <summary>
        /// Builds three object-type extension tables: T_META_OBJECTTYPE_E keyed by FID, a name
        /// table keyed by FENTRYID, and that table's localized rows keyed by FPKID.
        /// </summary>
        private static List<string> GetMetaObjectTypeExSql()
        {
            List<string> moreSql = new List<string>();

            moreSql.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_META_OBJECTTYPE_E') 
                CREATE TABLE T_META_OBJECTTYPE_E (
                FID VARCHAR(36) DEFAULT '' NOT NULL,
                FSEQ INT DEFAULT 0 NOT NULL
                )");

            moreSql.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_META_OBJECTTYPE_E')
                ALTER TABLE T_META_OBJECTTYPE_E ADD CONSTRAINT PK_META_OBJECTTYPE_E PRIMARY KEY CLUSTERED  (FID)");

            moreSql.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_META_OBJECTTYPENAMEEX') 
                CREATE TABLE T_META_OBJECTTYPENAMEEX (
                FENTRYID VARCHAR(36) DEFAULT '' NOT NULL,
                FID VARCHAR(36) DEFAULT '' NOT NULL
                )");

            moreSql.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_META_OBJECTTYPENAMEEX')
                ALTER TABLE T_META_OBJECTTYPENAMEEX ADD CONSTRAINT PK_META_OBJECTTYPENAMEEX PRIMARY KEY CLUSTERED  (FENTRYID)");

            // FPKID defaults to NEWID(), so rows inserted without a key still get a distinct
            // value.
            moreSql.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_META_OBJECTTYPENAMEEX_L') 
                CREATE TABLE T_META_OBJECTTYPENAMEEX_L (
                FPKID VARCHAR(36) DEFAULT NEWID() NOT NULL,
                FENTRYID VARCHAR(36) DEFAULT '' NOT NULL,
                FLOCALEID INT DEFAULT 0 NOT NULL,
                FNAMEEX NVARCHAR(255) DEFAULT ''
                )");

            moreSql.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_META_OBJECTTYPENAMEEX_L')
                ALTER TABLE T_META_OBJECTTYPENAMEEX_L ADD CONSTRAINT PK_META_OBJECTTYPENAMEEX_L PRIMARY KEY CLUSTERED  (FPKID)");

            return moreSql;
        }

        /// <summary>
        /// Builds one configuration table and its primary key; FISENABLE and FSYNSTATUS default to
        /// a single space.
        /// </summary>
        private static List<string> GetNLPSql()
        {
            List<string> moreSql = new List<string>();

            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_ESENTITYCFG') 
                               CREATE TABLE T_BOS_ESENTITYCFG (
                                   FID	VARCHAR(36) NOT NULL,
                                   FOBJECTTYPEID	VARCHAR(36) NOT NULL,
                                   FLOGTABLENAME	NVARCHAR(60) NOT NULL,
                                   FLASTSYNBEGINTIME	DATETIME,
                                   FLASTSYNENDTIME	DATETIME,
                                   FISENABLE	CHAR(1)  DEFAULT ' ',
                                   FSYNSTATUS	CHAR(1) DEFAULT ' ',
                                   FISSYSPRESET	CHAR(1) DEFAULT '0'
                              )");
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_ESENTITYCFG')
                      ALTER TABLE T_BOS_ESENTITYCFG ADD CONSTRAINT PK_BOS_ESENTITYCFG PRIMARY KEY CLUSTERED  (FID)");

            return moreSql;
        }

        /// <summary>
        /// FENABLEIV defaults to 1, and the string columns default to a single space so they can
        /// stay NOT NULL on existing rows.
        /// </summary>
        private static List<string> GetSecretKeySQL()
        {
            List<string> moreSql = new List<string>();

            moreSql.Add(@" IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_SECRETKEY') 
                     CREATE TABLE T_BOS_SECRETKEY (
                    FID VARCHAR(50) NOT NULL,
                    FSECRETKEY VARCHAR(1000) DEFAULT ' ' NOT NULL,
                    FCREATEDATE DATETIME,
                    FENCRYPTTYPE INT DEFAULT 0 NOT NULL,
                    FROOTSECRETKEY VARCHAR(1000) DEFAULT ' ' NOT NULL,
                    FSECRETFILE VARCHAR(1000) DEFAULT ' ' NOT NULL,
                    FENABLEIV CHAR(1) DEFAULT 1 NOT NULL
                    )");

            moreSql.Add(@" IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_SECRETKEY')
                    ALTER TABLE T_BOS_SECRETKEY ADD CONSTRAINT PK_BOS_SECRETKEY PRIMARY KEY CLUSTERED  (FID)");

            return moreSql;
        }

        /// <summary>
        /// Adds FISSYSPRESET to enum items with default '0'. The parent enum table gets the same
        /// column elsewhere with default '1'.
        /// </summary>
        private static List<string> GetFormEnumAlterSQL()
        {
            List<string> moreSql = new List<string>();
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_META_FORMENUMITEM' AND KSQL_COL_NAME IN ('FISSYSPRESET')) 
 ALTER TABLE T_META_FORMENUMITEM ADD (FISSYSPRESET CHAR(1) DEFAULT '0' NOT NULL ) ");
            return moreSql;
        }

        /// <summary>
        /// Queued by InitMCTable and executed directly by UpgradeDCToAvaliable; InitBOSTable does
        /// not include it.
        /// </summary>
        private static List<string> GetSingleTypeBaseSql()
        {
            List<string> moreSql = new List<string>();
            moreSql.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_SINGLETYPEBASE') 
                 CREATE TABLE T_BAS_SINGLETYPEBASE (
                FID VARCHAR(36) NOT NULL,
                FISSYSPRESET CHAR(1) DEFAULT '0' NOT NULL,
                FCREATORID INT DEFAULT 0 NOT NULL,
                FCREATEDATE DATETIME
                );");
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_T_BAS_SINGLETYPEBASE') ALTER TABLE T_BAS_SINGLETYPEBASE  ADD CONSTRAINT PK_T_BAS_SINGLETYPEBASE PRIMARY KEY CLUSTERED (FID)");

            return moreSql;
        }

        /// <summary>
        /// Three table CREATEs followed by their three primary keys. The keys are guarded by name,
        /// so each is added only once.
        /// </summary>
        private static List<string> GetCVPMkSql()
        {
            List<string> moreSql = new List<string>();
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_CVPMKFIELDS') 
                     CREATE TABLE T_BOS_CVPMKFIELDS (
                         FID VARCHAR(36) NOT NULL,
                         FOBJECTID nvarchar(36) NOT NULL,
                         FMKTYPE VARCHAR(36) NOT NULL,
                         FFIELDKEY VARCHAR(36) NOT NULL,
                         FISSYSPRESET VARCHAR(1)  DEFAULT '0' NOT NULL,
                         FCREATORID INT  DEFAULT 0  NOT NULL,	
                         FCREATEDATE DATETIME  DEFAULT GETDATE() NULL,
                         FUPDATEUSERID INT  DEFAULT 0  NOT NULL,	
                         FUPDATETIME DATETIME  DEFAULT GETDATE() NULL
                    );");
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_CVPMKSCHEME') 
                      CREATE TABLE T_BOS_CVPMKSCHEME (
                         FSCHEMEID VARCHAR(36) NOT NULL,
                         FID nvarchar(36) NOT NULL,
                         FMKFORM VARCHAR(1)  DEFAULT ' ',
                         FMKPRINT VARCHAR(1)  DEFAULT ' ',
                         FMKEXPORT VARCHAR(1) DEFAULT ' ',
                         FMKWEBAPI VARCHAR(1)  DEFAULT ' ',
                         FSYSPRESET VARCHAR(1)  DEFAULT '0' NOT NULL,
                         FMODIFIERID INT  DEFAULT 0  NOT NULL,	
                         FMODIFYDATE DATETIME  DEFAULT GETDATE() NULL
                     );");
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_CVPMKTYPE') 
                     CREATE TABLE T_BOS_CVPMKTYPE (
                         FID VARCHAR(36)  NOT NULL,
                         FDOCUMENTSTATUS VARCHAR(1) NOT NULL,
                         FDATATYPE VARCHAR(20) NOT NULL,
                         FISSYSPRESET VARCHAR(1) DEFAULT '0' NOT NULL,
                         FCREATORID INT DEFAULT 0 NOT NULL,
                         FCREATEDATE DATETIME DEFAULT GETDATE() NOT NULL,
                         FMODIFIERID INT DEFAULT 0 NOT NULL,
                         FMODIFYDATE DATETIME NULL,
                         FFORBIDUSERID INT DEFAULT 0 NOT NULL,
                         FFORBIDDATE DATETIME NULL,
                         FNUMBER nvarchar (100) NOT NULL
                    );");
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_CVPMKFIELDS') ALTER TABLE T_BOS_CVPMKFIELDS  ADD CONSTRAINT PK_BOS_CVPMKFIELDS PRIMARY KEY CLUSTERED (FID)");
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_CVPMKSCHEME') ALTER TABLE T_BOS_CVPMKSCHEME  ADD CONSTRAINT PK_BOS_CVPMKSCHEME PRIMARY KEY CLUSTERED (FSCHEMEID)");
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_CVPMKTYPE') ALTER TABLE T_BOS_CVPMKTYPE  ADD CONSTRAINT PK_BOS_CVPMKTYPE PRIMARY KEY CLUSTERED (FID)");

            return moreSql;
        }
        /// <summary>
        /// Same pattern as the helper above: three guarded CREATEs, then three guarded key
        /// constraints. The last constraint name is shorter than its table name.
        /// </summary>
        private static List<string> GetCVPMJKISql()
        {
            List<string> moreSql = new List<string>();
            moreSql.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_CVPMJKI') 
                 CREATE TABLE T_BOS_CVPMJKI (
                FID VARCHAR(50) NOT NULL,
                FNAME NVARCHAR(100) DEFAULT ' ' NOT NULL,
                FDATAINFO NVARCHAR(500) DEFAULT ' ' NOT NULL,
                FROOTINFO NVARCHAR(500) DEFAULT ' ' NOT NULL,
                FENABLEIV CHAR(1) DEFAULT 0 NOT NULL,
                FLOCATIONTYPE CHAR(1) DEFAULT 0 NOT NULL,
                FFILES NVARCHAR(1000) DEFAULT ' ' NOT NULL,
                FCLASSNAME NVARCHAR(400) DEFAULT ' ' NOT NULL,
                FCUSTOMPARA NVARCHAR(2000) DEFAULT ' ' NOT NULL,
                FREMARKS NVARCHAR(1000) DEFAULT ' ' NOT NULL,
                FCREATORID INT DEFAULT 0 NOT NULL,
                FCREATEDATE DATETIME DEFAULT GETDATE() NOT NULL,
                FMODIFIERID INT,
                FMODIFYDATE DATETIME,
                FISDEFAULT CHAR(1) DEFAULT '0' NOT NULL,
                FISSYSPRESET CHAR(1) DEFAULT 0 NOT NULL,
                FISVISIBLE CHAR(1) DEFAULT 1 NOT NULL
                );
                ");
            moreSql.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_CVPMJFORMSET') 
                 CREATE TABLE T_BOS_CVPMJFORMSET (
                FID VARCHAR(50) NOT NULL,
                FOBJECTTYPEID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FFIELDKEY VARCHAR(255) DEFAULT ' ' NOT NULL,
                FTABLENAME VARCHAR(64) DEFAULT ' ' NOT NULL,
                FFIELDNAME VARCHAR(64) DEFAULT ' ' NOT NULL,
                CVPKEYID VARCHAR(50) DEFAULT ' ' NOT NULL,
                FISENABLE CHAR(1) DEFAULT 0 NOT NULL,
                FCREATORID INT DEFAULT 0 NOT NULL,
                FCREATEDATE DATETIME DEFAULT GETDATE() NOT NULL,
                FMODIFIERID INT,
                FMODIFYTIME DATETIME
                );
                ");
            moreSql.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_CVPPRIVATEFIELDRELATION') 
                 CREATE TABLE T_BOS_CVPPRIVATEFIELDRELATION (
                FID VARCHAR(50) NOT NULL,
                FTABLENAME VARCHAR(64) DEFAULT ' ' NOT NULL,
                FCVPTABLENAME VARCHAR(64) DEFAULT ' ' NOT NULL
                );
                ");
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_T_BOS_CVPMJKI') ALTER TABLE T_BOS_CVPMJKI  ADD CONSTRAINT PK_T_BOS_CVPMJKI PRIMARY KEY CLUSTERED (FID)");
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_T_BOS_CVPMJFORMSET') ALTER TABLE T_BOS_CVPMJFORMSET  ADD CONSTRAINT PK_T_BOS_CVPMJFORMSET PRIMARY KEY CLUSTERED (FID)");
            moreSql.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_T_BOS_CVPPRIVATEFIELDREL') ALTER TABLE T_BOS_CVPPRIVATEFIELDRELATION  ADD CONSTRAINT PK_T_BOS_CVPPRIVATEFIELDREL PRIMARY KEY CLUSTERED (FID)");

            return moreSql;
        }

        /// <summary>
        /// Unlike the other helpers, every statement here first checks that its target table
        /// exists. This helper therefore never creates a table; it only adds columns to tables that
        /// already exist.
        /// </summary>
        private static List<string> GetBillCodeRuleSql()
        {
            List<string> moreSql = new List<string>();
            // The outer IF skips databases that lack the table, and the inner IF skips tables that
            // already have the column.
            moreSql.Add(@"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_BILLCODERULE')
IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BAS_BILLCODERULE' AND KSQL_COL_NAME IN ('FADDLENWITHCODEBY'))
ALTER TABLE T_BAS_BILLCODERULE ADD (FADDLENWITHCODEBY CHAR(1) DEFAULT '0' NOT NULL);");
            moreSql.Add(@"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_BILLCODERULE')
IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BAS_BILLCODERULE' AND KSQL_COL_NAME IN ('FINITIALFLOWLEN'))
ALTER TABLE T_BAS_BILLCODERULE ADD (FINITIALFLOWLEN INT DEFAULT 0 NOT NULL);");
            moreSql.Add(@"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_BILLCODERULE')
IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BAS_BILLCODERULE' AND KSQL_COL_NAME IN ('FISCLEARREPAIRPOOL'))
ALTER TABLE T_BAS_BILLCODERULE ADD (FISCLEARREPAIRPOOL CHAR(1) DEFAULT '0' NOT NULL);");
            // FCTRLTYPE defaults to 'BillType', so existing rules take that value when the column
            // is added.
            moreSql.Add(@"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_BILLCODERULE')
IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BAS_BILLCODERULE' AND KSQL_COL_NAME IN ('FCTRLTYPE'))
ALTER TABLE T_BAS_BILLCODERULE ADD (FCTRLTYPE VARCHAR(20) DEFAULT 'BillType' NOT NULL);");
            // FLENGTH defaults to 0 for existing bill-code rows.
            moreSql.Add(@"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_BILLCODES')
IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BAS_BILLCODES' AND KSQL_COL_NAME IN ('FLENGTH'))
ALTER TABLE T_BAS_BILLCODES ADD (FLENGTH INT DEFAULT 0 NOT NULL);");
            return moreSql;
        }

        /// <summary>
        /// 初始化包管理平台(企业管控中心(基础信息)、企业管理中心)的数据库表
        /// </summary>
        /// <param name="packageSqls">待执行的SQL集合</param>
        private static void InitMCTable(List<string> packageSqls)
        {
            #region 授权管理
            // Package-management tables. The two mapping tables in this region are created without
            // any primary key statement.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_DATACENTERFORAPPSVR') 
                 CREATE TABLE T_BAS_DATACENTERFORAPPSVR (
                FID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FAPPSERVERID VARCHAR(36),
                FDATACENTERID VARCHAR(36)
                )");
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_APPSERVER') 
                 CREATE TABLE T_BOS_APPSERVER (
                FID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FNUMBER NVARCHAR(30),
                FNAME NVARCHAR(30),
                FSERVERURL NVARCHAR(50),
                FCOMPUTER NVARCHAR(30),
                FIP VARCHAR(36),
                FDATE DATETIME,
                FDESCRIPTION NVARCHAR(100),
                FSITENAME NVARCHAR(100),
                FVDNAME NVARCHAR(100)
                )");
            #endregion

            #region 打包
            // Composite package header. ImportCompositePackage cuts FNAME to 50 characters and
            // FDESCRIPTION to 250 so they fit these column widths.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_COMPOSITEPACKAGE') 
                 CREATE TABLE T_BOS_COMPOSITEPACKAGE (
                FCPID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FNUMBER NVARCHAR(50),
                FNAME NVARCHAR(50),
                FVERSION VARCHAR(36),
                FISV VARCHAR(36),
                FDATE DATETIME,
                FCPTYPE VARCHAR(36),
                FPRDPKGID VARCHAR(36),
                FDESCRIPTION NVARCHAR(255),
                FLOCALEID INT
                )");

            // FDEPLOYTYPE is nullable and has no default, so existing rows keep null.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_COMPOSITEPACKAGE' AND KSQL_COL_NAME IN ('FDEPLOYTYPE')) 
                 ALTER TABLE T_BOS_COMPOSITEPACKAGE ADD (FDEPLOYTYPE VARCHAR(10) )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_COMPOSITEPACKAGEDETAIL') 
                 CREATE TABLE T_BOS_COMPOSITEPACKAGEDETAIL (
                FENTRYID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FCPID VARCHAR(36),
                FEXTPACKAGEID VARCHAR(36)
                )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_ISV') 
                 CREATE TABLE T_BOS_ISV (
                FISVID VARCHAR(36) NOT NULL,
                FLEVEL INT
                )");

            // Main package table, written by importSinglePackage and read by
            // GetAllImportedPackage. FPACKAGECATEGORY, FISREPLACE, FDEPLOYTYPE, FDEVCODE, FNUMBER,
            // FHIDDEN, FSEQ, FISSUPERPKG, FPATCHNUM and FPATCHID are added by separate guarded
            // ALTERs below. The INSERT in importSinglePackage needs all of these except FSEQ.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_PACKAGE') 
                 CREATE TABLE T_BOS_PACKAGE (
                FPKGID VARCHAR(36) NOT NULL,
                FPARENTPKGID VARCHAR(36),
                FPKGTYPE INT,
                FMASTERID VARCHAR(36),
                FISVID VARCHAR(36),
                FVERSION VARCHAR(20),
                FBOSVERSION VARCHAR(20),
                FCODEBASE NVARCHAR(250),
                FEXTENDEDPACKAGEID VARCHAR(36),
                FINCLUDEDEXTENDED CHAR(1),
                FCANBESTOPPED CHAR(1),
                FDATE DATETIME,
                FEXTENDEDPACKAGES XMLTYPE,
                PACKAGEDEFINATION XMLTYPE
                )");

            // Most columns are NOT NULL with defaults, so inserts that leave them out still
            // succeed.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_DATACENTER')
                CREATE TABLE T_BAS_DATACENTER(
                FDATACENTERID VARCHAR(36) NOT NULL,
                FGDCID VARCHAR(36) NULL,
                FNUMBER NVARCHAR(50) NOT NULL DEFAULT ' ',
                FDATABASESERVER NVARCHAR(255),
                FDATABASETYPE INT NOT NULL DEFAULT 0,
                FDATABASEUSER NVARCHAR(50) NOT NULL DEFAULT ' ',
                FDATABASEPWD NVARCHAR(50) NOT NULL DEFAULT ' ',
                FDATABASENAME NVARCHAR(255) DEFAULT ' ',
                FLANGUAGE INT NOT NULL DEFAULT 0,
                FDATABASEPATH NVARCHAR(255) NOT NULL DEFAULT '0',
                FDATABASELOGPATH NVARCHAR(255) NOT NULL DEFAULT '0',
                FVISION NVARCHAR(30) NOT NULL DEFAULT ' ',
                FPRODUCTTYPE NVARCHAR(50) NOT NULL DEFAULT ' ',
                FCREATEDATE DATETIME,
                FBACKUPTYPE VARCHAR(50) NOT NULL DEFAULT ' ',
                FBACKUPDATE DATETIME,
                FCONNECTSTRING NVARCHAR(500) NOT NULL DEFAULT ' ',
                FENABLEMETADATAMANAGER INT NOT NULL DEFAULT 0,
                FACCTTYPE VARCHAR(50) NOT NULL DEFAULT '1',
                FSYSTIMEZONE INT,
                FCREATEORUPGRADEDBLOG XMLTYPE,
                FDCSAFECONFIG XMLTYPE,
                FRUNTASK CHAR(1) DEFAULT '1'
                )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_DATACENTER_L')
                CREATE TABLE T_BAS_DATACENTER_L(
                FPKID VARCHAR(36) NOT NULL DEFAULT ' ',
                FDATACENTERID VARCHAR(36) NOT NULL DEFAULT ' ',
                FLOCALEID INT NOT NULL DEFAULT 0,
                FNAME NVARCHAR(50) NOT NULL DEFAULT ' '
                )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PACKAGE' AND KSQL_COL_NAME IN ('FPACKAGECATEGORY')) 
                 ALTER TABLE T_BOS_PACKAGE ADD (FPACKAGECATEGORY INT DEFAULT 0 NOT NULL )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PACKAGE' AND KSQL_COL_NAME IN ('FISREPLACE')) 
                 ALTER TABLE T_BOS_PACKAGE ADD (FISREPLACE INT DEFAULT 0 NOT NULL )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PACKAGE' AND KSQL_COL_NAME IN ('FDEPLOYTYPE')) 
                 ALTER TABLE T_BOS_PACKAGE ADD (FDEPLOYTYPE VARCHAR(10) )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PACKAGE' AND KSQL_COL_NAME IN ('FDEVCODE')) 
                 ALTER TABLE T_BOS_PACKAGE ADD (FDEVCODE VARCHAR(10) )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_PACKAGE_L') 
                 CREATE TABLE T_BOS_PACKAGE_L (
                FPKID VARCHAR(36) NOT NULL,
                FPKGID VARCHAR(36) NOT NULL,
                FLOCALEID INT NOT NULL,
                FNAME NVARCHAR(80),
                FDESCRIPTION NVARCHAR(255)
                )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_EXCLUSIVEPACKAGE') 
                 CREATE TABLE T_BOS_EXCLUSIVEPACKAGE (
                FID VARCHAR(36) NOT NULL,
                FPKGID VARCHAR(36),
                FEXCLUSIVE_PKGID VARCHAR(36)
                )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_DEPENDENTPACKAGE') 
                 CREATE TABLE T_BOS_DEPENDENTPACKAGE (
                FID VARCHAR(36) NOT NULL,
                FPKGID VARCHAR(36),
                FDEPENDENT_PKGID VARCHAR(36)
                )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_DEPENDENTPACKAGE' AND KSQL_COL_NAME IN ('FVISION')) 
                 ALTER TABLE T_BOS_DEPENDENTPACKAGE ADD (FVISION NVARCHAR(30) DEFAULT '0.0.0.0' )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_DEPENDENTPACKAGE' AND KSQL_COL_NAME IN ('FLESSTHENVERSION')) 
                 ALTER TABLE T_BOS_DEPENDENTPACKAGE ADD (FLESSTHENVERSION NVARCHAR(30) DEFAULT '100000.0.0.0' )");

            // On import, FAUTOINSTALL receives '1' or '0' from the manifest's AutoInstall flag.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_DEPENDENTPACKAGE' AND KSQL_COL_NAME IN ('FAUTOINSTALL')) 
                 ALTER TABLE T_BOS_DEPENDENTPACKAGE ADD (FAUTOINSTALL CHAR(1) DEFAULT 0 )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_ISV_L') 
                 CREATE TABLE T_BOS_ISV_L (
                FPKID VARCHAR(36) NOT NULL,
                FISVID VARCHAR(36) NOT NULL,
                FLOCALEID INT NOT NULL,
                FNAME NVARCHAR(80),
                FDESCRIPTION NVARCHAR(255)
                )");

            // Language table keyed by an integer FID. FMSNUMBER and FISLOGIN are added afterwards
            // for tables created before those columns existed.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BD_LANGUAGE')
                CREATE TABLE T_BD_LANGUAGE(
                FID INT NOT NULL,
                FNUMBER NVARCHAR(30) NOT NULL DEFAULT ' ',
                FCREATORID INT,
                FCREATEDATE DATETIME,
                FMODIFIERID INT,
                FMODIFYDATE DATETIME,
                FAPPROVERID INT,
                FAPPROVEDATE DATETIME,
                FFORBIDDERID INT,
                FFORBIDDATE DATETIME,
                FDOCUMENTSTATUS CHAR(1),
                FFORBIDSTATUS CHAR(1),
                FISSYSTEMSET CHAR(1)
                )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BD_LANGUAGE' AND KSQL_COL_NAME IN ('FMSNUMBER')) 
                 ALTER TABLE T_BD_LANGUAGE ADD (FMSNUMBER NVARCHAR(30) )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BD_LANGUAGE' AND KSQL_COL_NAME IN ('FISLOGIN')) 
                 ALTER TABLE T_BD_LANGUAGE ADD (FISLOGIN CHAR(1) )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BD_LANGUAGE_L')
                CREATE TABLE T_BD_LANGUAGE_L(
                FPKID INT NOT NULL,
                FID INT,
                FLOCALEID INT,
                FNAME NVARCHAR(100),
                FDESCRIPTION NVARCHAR(255)
                )");


            // The archive and live backup log tables share one column layout, and the archive adds
            // FBACKUPLOGID.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_DCBACKUPLOG_ARCHIVE')
                CREATE TABLE T_BAS_DCBACKUPLOG_ARCHIVE(
                FID INT NOT NULL,
                FBACKUPLOGID INT,
                FDATACENTERID INT,
                FBACKUPSPROPERTY INT,
                FSTATUS INT,
                FBACKUPFILENAME NVARCHAR(100),
                FBACKUPTYPE INT,
                FDBSERVERNAME NVARCHAR(100),
                FBACKUPFILEPATH NVARCHAR(1000),
                FBEGINTIME DATETIME,
                FENDTIME DATETIME,
                FDESCRIPTION NVARCHAR(1000)
                )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_DATACENTERBACKUPLOG')
                CREATE TABLE T_BAS_DATACENTERBACKUPLOG(
                FID INT NOT NULL,
                FDATACENTERID INT,
                FBACKUPSPROPERTY INT,
                FSTATUS INT,
                FBACKUPFILENAME NVARCHAR(100),
                FBACKUPTYPE INT,
                FDBSERVERNAME NVARCHAR(100),
                FBACKUPFILEPATH NVARCHAR(1000),
                FBEGINTIME DATETIME,
                FENDTIME DATETIME,
                FDESCRIPTION NVARCHAR(1000)
                )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_ISV' AND KSQL_COL_NAME IN ('FNUMBER')) 
                 ALTER TABLE T_BOS_ISV ADD (FNUMBER NVARCHAR(50) )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_ISV' AND KSQL_COL_NAME IN ('FDESCRIPTION')) 
                 ALTER TABLE T_BOS_ISV ADD (FDESCRIPTION NVARCHAR(255) )");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PACKAGE' AND KSQL_COL_NAME IN ('FPACKAGEDEFINATION')) 
                 ALTER TABLE T_BOS_PACKAGE ADD (FPACKAGEDEFINATION XMLTYPE )");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PACKAGE' AND KSQL_COL_NAME IN ('FNUMBER')) 
                 ALTER TABLE T_BOS_PACKAGE ADD (FNUMBER NVARCHAR(50) )");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PACKAGE' AND KSQL_COL_NAME IN ('FHIDDEN')) 
                 ALTER TABLE T_BOS_PACKAGE ADD (FHIDDEN CHAR(1) DEFAULT '0')");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PACKAGE' AND KSQL_COL_NAME IN ('FSEQ')) 
                 ALTER TABLE T_BOS_PACKAGE ADD (FSEQ INT DEFAULT 0)");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BAS_DATACENTER' AND KSQL_COL_NAME IN ('FDCSAFECONFIG')) 
                 ALTER TABLE T_BAS_DATACENTER ADD (FDCSAFECONFIG XMLTYPE )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_DATACENTERQUERYDBINFO') 
                 CREATE TABLE T_BAS_DATACENTERQUERYDBINFO (
                FQUERYDBID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FDATACENTERID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FQUERYDBSERVER NVARCHAR(255),
                FQUERYDBTYPE INT,
                FQYERYDBNAME NVARCHAR(50),
                FQUERYDBCREATEDATE DATETIME,
                FQUERYDBUSER NVARCHAR(50),
                FQUERYDBPWD NVARCHAR(50)
                )");

            #endregion

            #region 包发布历史记录

            // Package publishing log and its detail rows. FPKGVERSION is added for logs created
            // before that column existed.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_PRDPKGLOG') 
                 CREATE TABLE T_BOS_PRDPKGLOG (
                FID VARCHAR(36) NOT NULL,
                FPRDPKG VARCHAR(36),
                FOPERATION VARCHAR(36),
                FCOMPUTER NVARCHAR(50),
                FIP VARCHAR(36),
                FUSERID INT,
                FDATE DATETIME
                )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PRDPKGLOG' AND KSQL_COL_NAME IN ('FPKGVERSION')) 
                 ALTER TABLE T_BOS_PRDPKGLOG ADD (FPKGVERSION VARCHAR(50) )");

            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_PRDPKGLOGDETAIL') 
                 CREATE TABLE T_BOS_PRDPKGLOGDETAIL (
                FENTRYID VARCHAR(36) NOT NULL,
                FID VARCHAR(36),
                FDATETIME DATETIME,
                FDETAILLOG NVARCHAR(500),
                FDATACENTER VARCHAR(36)
                )");
            #endregion

            #region 支持租户
            // Site-to-data-center mapping. Unlike the mapping tables above, it gets a primary key
            // immediately.
            packageSqls.Add(@"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_DATACENTERFORSITE') 
                 CREATE TABLE T_BAS_DATACENTERFORSITE (
                FID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FSITEID VARCHAR(36),
                FDATACENTERID VARCHAR(36)
                )");
            packageSqls.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BAS_DATACENTERFORSITE') ALTER TABLE T_BAS_DATACENTERFORSITE  ADD CONSTRAINT PK_BAS_DATACENTERFORSITE PRIMARY KEY CLUSTERED  (FID)");

            // importSinglePackage fills FISSUPERPKG, FPATCHNUM and FPATCHID from CheckSupper(),
            // the composite's PatchNum and ImportArg.PatchID.
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PACKAGE' AND KSQL_COL_NAME IN ('FISSUPERPKG')) 
                 ALTER TABLE T_BOS_PACKAGE ADD (FISSUPERPKG char(1) DEFAULT '0')");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PACKAGE' AND KSQL_COL_NAME IN ('FPATCHNUM')) 
                 ALTER TABLE T_BOS_PACKAGE ADD (FPATCHNUM varchar(10) DEFAULT '')");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_PACKAGE' AND KSQL_COL_NAME IN ('FPATCHID')) 
                 ALTER TABLE T_BOS_PACKAGE ADD (FPATCHID varchar(50) DEFAULT '')");

            #endregion

            #region 枚举可用性列表头特置字段

            // Repeats the statement that InitBOSTable queues, minus the trailing semicolon.
            // Because of the guard, only the copy that runs first adds the column.
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_META_FORMENUM' AND KSQL_COL_NAME IN ('FISSYSPRESET')) ALTER TABLE T_META_FORMENUM ADD FISSYSPRESET CHAR(1) DEFAULT '1' NOT NULL");

            #endregion
            #region 登录环境信息
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_DATACENTERLOGINFO') 
             CREATE TABLE T_BAS_DATACENTERLOGINFO (
            FENTRYID VARCHAR(36) DEFAULT ' ' NOT NULL,
            FDATACENTERID VARCHAR(36) DEFAULT ' ' NOT NULL,
            FLOGDATACENTERID VARCHAR(36) DEFAULT ' ' NOT NULL,
            FLOGCREATEDATE DATETIME DEFAULT GETDATE() NOT NULL
            );");
            #endregion
            #region 包安装任务
            // FBEGINTIME is the only NOT NULL column without a default, so every insert into this
            // task table must supply it.
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_PACKAGEINSTALLTASK') 
             CREATE TABLE T_BOS_PACKAGEINSTALLTASK (
             FID VARCHAR(36) DEFAULT ' ' NOT NULL,
             FINSTALLID VARCHAR(36) DEFAULT ' ' NOT NULL,
             FBEGINTIME DATETIME NOT NULL,
	         FISCOMPLETED CHAR(1) DEFAULT '0' NULL,
	         FSUCCESSFULLY CHAR(1) DEFAULT '0' NULL,
	         FCOMPLETETIME DATETIME NULL,
             FISV NVARCHAR(256) NULL,
             FPKGID VARCHAR(36) NULL,
             FPKGVERSION VARCHAR(100) NULL,
             FISVCODE NVARCHAR(255) NULL,
             FPKGNAME NVARCHAR(255) NULL,
             FAUTORUN CHAR(1) DEFAULT '0' NULL,
             FNOTRUNMCPKG CHAR(1) DEFAULT '0' NULL,
             FFORERESTARTIIS CHAR(1) DEFAULT '0' NULL,
             FIMPORTSAMEPKG CHAR(1) DEFAULT '0' NULL,
             FRUNSAMEPKG CHAR(1) DEFAULT '0' NULL
            );");

            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_INSTALLDEPLOYSITEINFO')
                                CREATE TABLE T_BOS_INSTALLDEPLOYSITEINFO(
                                FENTRYID VARCHAR(36) DEFAULT ' ' NOT NULL,
                                FDEPLOYSITEID VARCHAR(36) DEFAULT ' ' NOT NULL,
                                FID VARCHAR(36) DEFAULT ' ' NOT NULL,
                                FTYPE VARCHAR(50) NULL,
                                FINSTALLPATH VARCHAR(50) NULL,
                                FHOSTNAME VARCHAR(50) NULL,
                                FREMOTEHOSTNAME VARCHAR(50) NULL,
                                FSITEURL VARCHAR(50) NULL,
                                FISCOMPLETED CHAR(1) DEFAULT '0' NULL,
	                            FSUCCESSFULLY CHAR(1) DEFAULT '0' NULL,
                                FBEGINTIME DATETIME NULL,
                                FCOMPLETETIME DATETIME NULL
                                );");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_INSTALLDEPLOYCENTER')
                                CREATE TABLE T_BOS_INSTALLDEPLOYCENTER(
                                FENTRYID VARCHAR(36) DEFAULT ' ' NOT NULL,
                                FDEPLOYCENTERID VARCHAR(36) DEFAULT ' ' NOT NULL,
                                FID VARCHAR(36) DEFAULT ' ' NOT NULL,
                                FNUMBER VARCHAR(50) NULL,
                                FNAME VARCHAR(50) NULL,
                                FACCTTYPE VARCHAR(50) NULL,
                                FDBTYPE VARCHAR(50) NULL,
                                FTENANTID VARCHAR(50) NULL,
                                FISCOMPLETED CHAR(1) DEFAULT '0' NULL,
	                            FSUCCESSFULLY CHAR(1) DEFAULT '0' NULL,
                                FBEGINTIME DATETIME NULL,
                                FCOMPLETETIME DATETIME NULL
                                );");

            // FMILLSTONE is NOT NULL and has no default, so every error-log insert must supply it.
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_INSTALLERRORLOG') 
                                CREATE TABLE T_BOS_INSTALLERRORLOG(
	                                FENTRYID VARCHAR(36) DEFAULT ' ' NOT NULL,
	                                FID VARCHAR(36) DEFAULT ' ' NOT NULL,
                                    FINSTALLID VARCHAR(36) DEFAULT ' ' NOT NULL,
	                                FMILLSTONE VARCHAR(100) NOT NULL,
	                                FTITLE NVARCHAR(50) NULL,
	                                FMESSAGE NVARCHAR(2000) NULL,
	                                FTYPE NVARCHAR(10) NULL,
                                    FOCCURTIME DATETIME NULL,
                                    FINVOKER NVARCHAR(200) NULL,
                                    FMACHINENAME NVARCHAR(200) NULL,
                                    FDEPLOYITEM NVARCHAR(200) NULL,
                                    FDCITEM NVARCHAR(200) NULL,
                                    FDCID VARCHAR(100) NULL,
                                    FSOURCENO VARCHAR(36) NULL
	                                );");
            // FISSTART is added to tables that already exist, and then all four primary keys are
            // added. A database that already had these tables therefore gains both the column and
            // the keys.
            packageSqls.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLDEPLOYCENTER' AND KSQL_COL_NAME IN ('FISSTART')) ALTER TABLE T_BOS_INSTALLDEPLOYCENTER ADD FISSTART CHAR(1) DEFAULT '0' NOT NULL");
            packageSqls.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLDEPLOYSITEINFO' AND KSQL_COL_NAME IN ('FISSTART')) ALTER TABLE T_BOS_INSTALLDEPLOYSITEINFO ADD FISSTART CHAR(1) DEFAULT '0' NOT NULL");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_PACKAGEINSTALLTASK') ALTER TABLE T_BOS_PACKAGEINSTALLTASK  ADD CONSTRAINT PK_BOS_PACKAGEINSTALLTASK PRIMARY KEY CLUSTERED  (FID)");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_INSTALLDEPLOYSITEINFO') ALTER TABLE T_BOS_INSTALLDEPLOYSITEINFO  ADD CONSTRAINT PK_BOS_INSTALLDEPLOYSITEINFO PRIMARY KEY CLUSTERED  (FENTRYID)");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_INSTALLDEPLOYCENTER') ALTER TABLE T_BOS_INSTALLDEPLOYCENTER  ADD CONSTRAINT PK_BOS_INSTALLDEPLOYCENTER PRIMARY KEY CLUSTERED  (FENTRYID)");
            packageSqls.Add(@"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_INSTALLERRORLOG') ALTER TABLE T_BOS_INSTALLERRORLOG  ADD CONSTRAINT PK_BOS_INSTALLERRORLOG PRIMARY KEY CLUSTERED  (FENTRYID)");


            #endregion

            // Same helper output as in InitBOSTable, so for Biz data centers these statements
            // appear twice in the batch. The guards make the second copy do nothing.
            packageSqls.AddRange(GetMetaServicePluginSql());
            packageSqls.AddRange(GetMetaObjectTypeExSql());
            //添加相关支持数据监控的SQL脚本
            packageSqls.AddRange(GetApmMonitorSql());
            packageSqls.Add("update t_bos_installedpackage set fdevcode=fisvid where (fdevcode='' or fdevcode=' '  or fdevcode is null) and (LEN(fisvid)=3 or LEN(fisvid)=4)");
            // Biz-only backfill of t_bos_package, using the same length-3-or-4 rule as for the
            // installed-package tables.
            packageSqls.Add("update t_bos_package set fdevcode=fisvid where (fdevcode='' or fdevcode=' '  or fdevcode is null) and (LEN(fisvid)=3 or LEN(fisvid)=4)");
            packageSqls.Add("update t_bos_installedpackagehis set fdevcode=fisvid where (fdevcode='' or fdevcode=' '  or fdevcode is null) and (LEN(fisvid)=3 or LEN(fisvid)=4)");
            //密钥加密
            packageSqls.AddRange(GetSecretKeySQL());

            //语义建模
            packageSqls.AddRange(GetNLPSql());

            //枚举可用性列表头特置字段
            packageSqls.AddRange(GetFormEnumAlterSQL());

            //引入基础中间表的SQL
            packageSqls.AddRange(GetSingleTypeBaseSql());
            // For Biz data centers this repeats the FormValidationType entry that InitBOSTable
            // already queued.
            packageSqls.Add(GetFormValidationTypeSql());
        }

        /// <summary>
        /// Guarded twice: nothing changes when T_MDL_FORMVALIDATIONTYPE_L is missing or already has
        /// FDESCRIPTION.
        /// </summary>
        private static string GetFormValidationTypeSql()
        {
            return @"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_MDL_FORMVALIDATIONTYPE_L') 
 IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_MDL_FORMVALIDATIONTYPE_L' AND KSQL_COL_NAME IN ('FDESCRIPTION')) 
 ALTER TABLE T_MDL_FORMVALIDATIONTYPE_L ADD (FDESCRIPTION VARCHAR(2000) DEFAULT ' ' NOT NULL );";
        }

        /// <summary>
        /// Widens the ISV id columns of five package tables to VARCHAR(100) through the
        /// p_AlterColumn procedure, passing each column's NULL or NOT NULL setting as written. The
        /// list is only built here, not executed.
        /// </summary>
        private static List<string> ModifyISVIDLen()
        {
            return new List<string>
            {
                "EXEC p_AlterColumn 'T_BOS_COMPOSITEPACKAGE', 'FISV', 'VARCHAR(100)', 'NULL', '1111', ''' ''';",
                "EXEC p_AlterColumn 'T_BOS_INSTALLEDPACKAGE', 'FISVID', 'VARCHAR(100)', 'NOT NULL', '1111', ''' ''';",
                "EXEC p_AlterColumn 'T_BOS_INSTALLEDPACKAGEHIS', 'FISVID', 'VARCHAR(100)', 'NOT NULL', '1111', ''' ''';",
                "EXEC p_AlterColumn 'T_BOS_PACKAGE', 'FISVID', 'VARCHAR(100)', 'NULL', '1111', ''' ''';",
                "EXEC p_AlterColumn 'T_BOS_ISV', 'FISVID', 'VARCHAR(100)', 'NOT NULL', '1111', ''' ''';"
            };
        }
        #endregion

        #region oracle tools

        /// <summary>
        /// Returns CREATE OR REPLACE statements, so the three functions are recreated every time an
        /// Oracle data center is initialized. The collection return types udt_varchartable,
        /// udt_inttable and udt_nvarchartable are used here but not created.
        /// </summary>
        private static List<string> GetSplitFuncSql()
        {
            var sqls = new List<string>();

            // Splits a CLOB into strings. The delimiter comes from the input: '※' if it is
            // present, otherwise '^' if present, otherwise p_del (default ','). For example,
            // 'a^b,c' yields 'a' and 'b,c'. Inputs longer than 32767 characters are cut at the
            // last delimiter within each 32767-character window. icurrentpos keeps the absolute
            // offset of that cut, so the next window starts just after it.
            sqls.Add(@"/*dialect*/
                    CREATE OR REPLACE FUNCTION fn_strsplitvarchar (
                        p_list CLOB,
                        p_del  NVARCHAR2 := ','
                    ) RETURN udt_varchartable AS
                        l_idx     PLS_INTEGER;
                        val       clob;
                        tmplist   CLOB;
                        tp_list   CLOB;
                        vret      udt_varchartable;
                        l_p_del   NVARCHAR2(2);
                        iposition INT := 0;
                        icurrentpos int:=0;   
                    BEGIN
                        vret := udt_varchartable();
                        tp_list := p_list;
	
	                    l_p_del := p_del;
                        if(instr(p_list,'※')>0) then
                         l_p_del:='※';
	                      else
		                    if (instr(p_list,'^')>0) then
			                    l_p_del:='^';
		                     end if;
	                    end if;
	
                        IF dbms_lob.getlength(tp_list) > 32767 THEN
                            val := dbms_lob.substr(tp_list, 32767);
                            iposition := instr(val, l_p_del, -1, 1);
                            val := dbms_lob.substr(tp_list, iposition - 1);
                            tmplist := dbms_lob.substr(tp_list, 32767, iposition + 1);
                            icurrentpos:=iposition;
                        ELSE
                            val := dbms_lob.substr(tp_list, 32767);
                        END IF;



                        LOOP
                            l_idx := instr(val, l_p_del);
                            IF l_idx > 0 THEN
                                vret.extend;
                                vret(vret.count) := ( substr(val, 1, l_idx - 1) );

                                val := substr(val, l_idx + length(l_p_del));
                            ELSE
                                BEGIN
                                    IF length(val) > 0 THEN
                                        vret.extend;
                                        vret(vret.count) := ( val );
                                    END IF;

                                    IF ( dbms_lob.getlength(tmplist) > 0 ) THEN  --judge has string not deal?
                                        val := dbms_lob.substr(tmplist, 32767);
                                        iposition := instr(val, l_p_del, -1, 1);
                                         icurrentpos:=icurrentpos+iposition;
                                        IF ( iposition ) > 0 THEN  --judge is the last string?
                                            val := dbms_lob.substr(tmplist, iposition - 1);
                                            tmplist := dbms_lob.substr(tp_list, 32767, icurrentpos + 1);
                                        ELSE
                                            val := dbms_lob.substr(tmplist, 32767);
                                            tmplist := '';
                                        END IF;

                                    ELSE
                                        EXIT;
                                    END IF;

                                END;
                            END IF;

                        END LOOP;

                        RETURN vret;
                    END fn_strsplitvarchar;
                    ");
            // Uses the same delimiter choice and windowing as fn_strsplitvarchar, but val is
            // VARCHAR2(32767) and each piece goes through TO_NUMBER. A non-numeric piece therefore
            // raises an Oracle error. Example: '1,2,3' returns 1, 2 and 3.
            sqls.Add(@"/*dialect*/
                    CREATE OR REPLACE FUNCTION fn_strsplitint (
                        p_list CLOB,
                        p_del  NVARCHAR2 := ','
                    ) RETURN udt_inttable AS
                        l_idx     PLS_INTEGER;
                        val       VARCHAR2(32767);
                        tmplist   CLOB;
                        tp_list   CLOB;
                        vret      udt_inttable;
                        l_p_del   NVARCHAR2(2);
                        iposition INT := 0;
                        icurrentpos int:=0;      
                    BEGIN
                        vret := udt_inttable();
                        tp_list := p_list;
    
                        l_p_del := p_del;
                        if(instr(p_list,'※')>0) then
                         l_p_del:='※';
	                      else
		                    if (instr(p_list,'^')>0) then
			                    l_p_del:='^';
		                     end if;
	                    end if;
    
                        IF dbms_lob.getlength(tp_list) > 32767 THEN
                            val := dbms_lob.substr(tp_list, 32767);
                            iposition := instr(val, l_p_del, -1, 1);
                            val := dbms_lob.substr(tp_list, iposition - 1);
                            tmplist := dbms_lob.substr(tp_list, 32767, iposition + 1);
                            icurrentpos:=iposition;
                        ELSE
                            val := dbms_lob.substr(tp_list, 32767);
                        END IF;


                        LOOP
                            l_idx := instr(val, l_p_del);
                            IF l_idx > 0 THEN
                                vret.extend;
                                vret(vret.count) := TO_NUMBER ( substr(val, 1, l_idx - 1) );

                                val := substr(val, l_idx + length(l_p_del));
                            ELSE
                                BEGIN
                                    IF length(val) > 0 THEN
                                        vret.extend;
                                        vret(vret.count) := TO_NUMBER ( val );
                                    END IF;

                                    IF ( dbms_lob.getlength(tmplist) > 0 ) THEN  --judge has string not deal?
                                        val := dbms_lob.substr(tmplist, 32767);
                                        iposition := instr(val, l_p_del, -1, 1);
                                        icurrentpos:=icurrentpos+iposition;
                                        IF ( iposition ) > 0 THEN  --judge is the last string?
                                            val := dbms_lob.substr(tmplist, iposition - 1);
                                            tmplist := dbms_lob.substr(tp_list, 32767, icurrentpos + 1);
                                        ELSE
                                            val := dbms_lob.substr(tmplist, 32767);
                                            tmplist := '';
                                        END IF;

                                    ELSE
                                        EXIT;
                                    END IF;

                                END;
                            END IF;

                        END LOOP;

                        RETURN vret;
                    END fn_strsplitint;
");
            // NCLOB variant of the splitter. It uses 10000-character windows instead of 32767 but
            // otherwise follows the same delimiter choice and cut-at-last-delimiter logic.
            sqls.Add(@"/*dialect*/
                    create or replace FUNCTION fn_strsplitnvarchar (
                        p_list nCLOB,
                        p_del  NVARCHAR2 := ','
                    ) RETURN udt_nvarchartable AS
                        l_idx     PLS_INTEGER;
                        val      nclob;
                        tmplist   nCLOB;
                        tp_list   nCLOB;
                        vret      udt_nvarchartable;
                        l_p_del   NVARCHAR2(2);
                        iposition INT := 0;
                      icurrentpos int:=0;    
                    BEGIN
                        vret := udt_nvarchartable();
                        tp_list := p_list;
    
                        l_p_del := p_del;
                        if(instr(p_list,'※')>0) then
                         l_p_del:='※';
	                      else
		                    if (instr(p_list,'^')>0) then
			                    l_p_del:='^';
		                     end if;
	                    end if;
    
                        IF dbms_lob.getlength(tp_list) > 10000 THEN
                            val := dbms_lob.substr(tp_list, 10000);
                            iposition := instr(val, l_p_del, -1, 1);
                            val := dbms_lob.substr(tp_list, iposition - 1);
                            tmplist := dbms_lob.substr(tp_list, 10000, iposition + 1);
                            icurrentpos:=iposition;
                        ELSE
                            val := dbms_lob.substr(tp_list, 10000);
                        END IF;
    
                        LOOP
                            l_idx := instr(val, l_p_del);
                            IF l_idx > 0 THEN
                                vret.extend;
                                vret(vret.count) := ( substr(val, 1, l_idx - 1) );
                                val := substr(val, l_idx + length(l_p_del));
                            ELSE
                                BEGIN
                                    IF length(val) > 0 THEN
                                        vret.extend;
                                        vret(vret.count) := ( val );
                                    END IF;

                                    IF ( dbms_lob.getlength(tmplist) > 0 ) THEN  --judge has string not deal?
                                        val := dbms_lob.substr(tmplist, 10000);
                                        iposition := instr(val, l_p_del, -1, 1);
                                        icurrentpos:=icurrentpos+iposition;
                                        IF ( iposition ) > 0 THEN  --judge is the last string?
                                            val := dbms_lob.substr(tmplist, iposition - 1);
                                            tmplist := dbms_lob.substr(tp_list, 10000, icurrentpos + 1);
                                        ELSE
                                            val := dbms_lob.substr(tmplist, 10000);
                                            tmplist := '';
                                        END IF;

                                    ELSE
                                        EXIT;
                                    END IF;

                                END;
                            END IF;

                        END LOOP;

                        RETURN vret;
                    END fn_strsplitnvarchar;
");
            return sqls;
        }

        #endregion

        #region 数据中心升级及重复数据修复
        /// <summary>
        /// Applies schema upgrades immediately on ctx through DBUtils, outside the batch. The first
        /// three columns are added only when DBUtils reports the table present and the column
        /// absent. The helper lists then run through ExecuteBatch in every case and rely on their
        /// own SQL guards.
        /// </summary>
        private static void UpgradeDCToAvaliable(Context ctx)
        {
            try
            {
                string objectTypeSql;
                if (DBUtils.IsExistTable(ctx, "T_META_OBJECTTYPE") && !DBUtils.IsExistTableField(ctx, "T_META_OBJECTTYPE", "FMAINVERSION"))
                {
                    objectTypeSql = @"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_META_OBJECTTYPE' AND KSQL_COL_NAME IN ('FMAINVERSION')) 
 ALTER TABLE T_META_OBJECTTYPE ADD (FMAINVERSION VARCHAR(100) );";
                    DBUtils.Execute(ctx, objectTypeSql);
                    // Runs only in the branch that just added FMAINVERSION, so existing object
                    // types are seeded from FVERSION once. Rows that already have a value are not
                    // touched.
                    objectTypeSql = "update t_meta_objecttype set fmainversion = fversion where fmainversion is null;";
                    DBUtils.Execute(ctx, objectTypeSql);
                }
                string formEnumSql;
                if (DBUtils.IsExistTable(ctx, "T_META_FORMENUM") && !DBUtils.IsExistTableField(ctx, "T_META_FORMENUM", "FISSYSPRESET"))
                {
                    formEnumSql = @"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_META_FORMENUM' AND KSQL_COL_NAME IN ('FISSYSPRESET')) 
ALTER TABLE T_META_FORMENUM ADD FISSYSPRESET CHAR(1) DEFAULT '1' NOT NULL;";
                    DBUtils.Execute(ctx, formEnumSql);
                }
                string notePrintSql;
                if (DBUtils.IsExistTable(ctx, "T_META_NOTEPRINTEXTEND") && !DBUtils.IsExistTableField(ctx, "T_META_NOTEPRINTEXTEND", "FDISABLED"))
                {
                    notePrintSql = @"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_META_NOTEPRINTEXTEND' AND KSQL_COL_NAME IN ('FDISABLED')) 
                                      ALTER TABLE T_META_NOTEPRINTEXTEND ADD (FDISABLED INT DEFAULT 0 NOT NULL );";
                    DBUtils.Execute(ctx, notePrintSql);
                }
                // Each helper list runs in its own ExecuteBatch call. An exception in one call
                // skips all the lists after it and goes to the catch below.
                List<string> sqls = GetMetaServicePluginSql();
                DBUtils.ExecuteBatch(ctx, sqls, 2);
                sqls = GetMetaObjectTypeExSql();
                DBUtils.ExecuteBatch(ctx, sqls, 2);
                sqls = GetSecretKeySQL();
                DBUtils.ExecuteBatch(ctx, sqls, 2);
                sqls = GetApmMonitorSql();
                DBUtils.ExecuteBatch(ctx, sqls, 2);
                sqls = GetNLPSql();
                DBUtils.ExecuteBatch(ctx, sqls, 2);
                sqls = GetFormEnumAlterSQL();
                DBUtils.ExecuteBatch(ctx, sqls, 2);
                sqls = GetSingleTypeBaseSql();
                DBUtils.ExecuteBatch(ctx, sqls, 2);
                // The FormValidationType column is checked in C# first and then again by the
                // guards inside the SQL.
                if (DBUtils.IsExistTable(ctx, "T_MDL_FORMVALIDATIONTYPE_L") && !DBUtils.IsExistTableField(ctx, "T_MDL_FORMVALIDATIONTYPE_L", "FDESCRIPTION"))
                {
                    DBUtils.Execute(ctx, GetFormValidationTypeSql());
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at Info level with only the message and are not rethrown.
                // InitializeKernalRunTime therefore goes on to queue the MC tables and run the
                // batch.
                Logger.Info("BOS", string.Format("Init DB Connectionstring:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Repairs duplicate primary-key values in two install tables before the batch adds their
        /// keys. A table is fixed only while it exists and still lacks its key constraint. Once the
        /// key exists the table cannot hold duplicates, so the scan is skipped.
        /// </summary>
        private static void FixDuplicateData(Context ctx, IDBService dbSvr)
        {
            try
            {
                // Looks the constraint name up in KSQL_CONSTRAINTS with a bound parameter; zero
                // rows means the key has not been added yet.
                Func<string, bool> notExistPK = (string pkName) =>
                    dbSvr.ExecuteDynamicObject(ctx, "SELECT KSQL_CONS_NAME FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = @PKName", null, null, CommandType.Text,
                        new SqlParam("@PKName", KDDbType.String, pkName)).Count == 0;
                string table = "T_BOS_INSTALLEDPACKAGE_L";
                string pkCol = "FPKID";
                // If the localized table is missing, the whole repair ends here, so
                // T_BOS_INSTALLEDITEM is not examined either.
                if (!dbSvr.IsExistTable(ctx, table))
                {
                    return;
                }
                if (notExistPK("PK_BOS_INSTALLEDPACKAGE_L"))
                {
                    InternalFixInstalledPkgL(ctx, dbSvr, table, pkCol);
                }
                table = "T_BOS_INSTALLEDITEM";
                pkCol = "FID";
                if (!dbSvr.IsExistTable(ctx, table))
                {
                    return;
                }
                // Uses the same name that the batch uses when adding the key, so after one
                // successful initialization this branch is skipped.
                if (notExistPK("PK_BOS_InstalledItem"))
                {
                    InternalFixInstallItem(ctx, dbSvr, table, pkCol);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the stack trace and swallowed, so initialization
                // continues to the batch.
                Logger.Error("", "Fail to FixDuplicateData:" + ex.Message + ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Supplies the install-item insert statement and row mapper to InternalFixDuData. Every
        /// column of T_BOS_INSTALLEDITEM is copied from the old row except FID.
        /// </summary>
        private static void InternalFixInstallItem(Context ctx, IDBService dbSvr, string table, string pkCol)
        {
            string insertSql = string.Format(@"Insert into {0}(FID,FPKGID,FISVID,FPKGVER,FNUMBER,FTYPE,FNAME,FVERSION,FHASHVALUE,FBATCHNUM,FDATE,FRESULT,FRESULTDESC) 
                                                    values(@FID,@FPKGID,@FISVID,@FPKGVER,@FNUMBER,@FTYPE,@FNAME,@FVERSION,@FHASHVALUE,@FBATCHNUM,@FDATE,@FRESULT,@FRESULTDESC)", table);
            // Called once for each row being reinserted, so every call draws a new GUID for FID.
            // All other values come straight from the row read before the delete.
            Func<DynamicObject, List<SqlParam>> getParams = (DynamicObject o) => new List<SqlParam>
            {
                new SqlParam("@FID", KDDbType.AnsiString, Guid.NewGuid().ToString()),
                new SqlParam("@FPKGID", KDDbType.AnsiString, o["FPKGID"]),
                new SqlParam("@FISVID", KDDbType.AnsiString, o["FISVID"]),
                new SqlParam("@FPKGVER", KDDbType.AnsiString, o["FPKGVER"]),
                new SqlParam("@FNUMBER", KDDbType.String, o["FNUMBER"]),
                new SqlParam("@FTYPE", KDDbType.AnsiString, o["FTYPE"]),
                new SqlParam("@FNAME", KDDbType.String, o["FNAME"]),
                new SqlParam("@FVERSION", KDDbType.AnsiString, o["FVERSION"]),
                new SqlParam("@FHASHVALUE", KDDbType.AnsiString, o["FHASHVALUE"]),
                new SqlParam("@FBATCHNUM", KDDbType.AnsiString, o["FBATCHNUM"]),
                new SqlParam("@FDATE", KDDbType.DateTime, o["FDATE"]),
                new SqlParam("@FRESULT", KDDbType.AnsiString, o["FRESULT"]),
                new SqlParam("@FRESULTDESC", KDDbType.String, o["FRESULTDESC"])
            };
            InternalFixDuData(ctx, dbSvr, table, pkCol, insertSql, getParams);
        }

        /// <summary>
        /// Same role for the localized package table: FPKID is regenerated, and FPKGID, FLOCALEID,
        /// FNAME and FDESCRIPTION are copied.
        /// </summary>
        private static void InternalFixInstalledPkgL(Context ctx, IDBService dbSvr, string table, string pkCol)
        {
            string insertSql = string.Format("Insert into {0}(FPKID,FPKGID,FLOCALEID,FNAME,FDESCRIPTION) values(@FPKID,@FPKGID,@FLOCALEID,@FNAME,@FDESCRIPTION)", table);
            Func<DynamicObject, List<SqlParam>> getParams = (DynamicObject o) => new List<SqlParam>
            {
                new SqlParam("@FPKID", KDDbType.AnsiString, Guid.NewGuid().ToString()),
                new SqlParam("@FPKGID", KDDbType.AnsiString, o["FPKGID"]),
                new SqlParam("@FLOCALEID", KDDbType.Int32, o["FLOCALEID"]),
                new SqlParam("@FNAME", KDDbType.String, o["FNAME"]),
                new SqlParam("@FDESCRIPTION", KDDbType.String, o["FDESCRIPTION"])
            };
            InternalFixDuData(ctx, dbSvr, table, pkCol, insertSql, getParams);
        }

        /// <summary>
        /// 修复主键重复的数据：重复主键的记录先删除，再以新主键重新插入
        /// </summary>
        internal static void InternalFixDuData(Context ctx, IDBService dbSvr, string table, string pkCol, string insertSql, Func<DynamicObject, List<SqlParam>> func)
        {
            // Reads every key value of the table into memory, in the order the database returns
            // them.
            List<string> pkValues = dbSvr.ExecuteDynamicObject(ctx, string.Format("Select {0} from {1}", pkCol, table))
                .Select(item => item[pkCol].ToString()).ToList();
            List<string> checkedValues = new List<string>();
            foreach (string pkValue in pkValues)
            {
                // This case-insensitive lookup scans a list, so the work grows with the square of
                // the row count. Trace for keys 'x','x','y': the first 'x' is recorded. The second
                // 'x' matches it, so both rows with key 'x' are read, deleted and reinserted with
                // two new GUID keys. Then 'y' is recorded. A third 'x' would find no rows left
                // with that key.
                if (checkedValues.Contains(pkValue, StringComparer.CurrentCultureIgnoreCase))
                {
                    SqlParam pkParam = new SqlParam("@PKVALUE", KDDbType.AnsiString, pkValue);
                    // Rows are read before the delete because the delete removes every row sharing
                    // the key, including the first occurrence. The saved copies are what get
                    // reinserted.
                    DynamicObjectCollection rows = dbSvr.ExecuteDynamicObject(ctx, string.Format("select * from {0} where {1}=@PKVALUE", table, pkCol), null, null, CommandType.Text, pkParam);
                    string deleteSql = string.Format("Delete {0} where {1}=@PKVALUE", table, pkCol);
                    dbSvr.Execute(ctx, deleteSql, new List<SqlParam> { new SqlParam("@PKVALUE", KDDbType.AnsiString, pkValue) });
                    foreach (DynamicObject row in rows)
                    {
                        // For each saved row, func builds a new parameter list with a fresh GUID
                        // key, so the reinserted rows no longer collide.
                        dbSvr.Execute(ctx, insertSql, func(row));
                    }
                    // The duplicate value is not added to checkedValues, and later repeats still
                    // match the first entry.
                    continue;
                }
                checkedValues.Add(pkValue);
            }
        }
        #endregion

        #region 更新社区版
        /// <summary>
        /// Maps package id to Version for rows in the management database's T_BOS_Package whose id
        /// PackageRepository.Current also holds. The result is null when the table is missing or
        /// the query returns null. It is an empty dictionary when anything throws, for example a
        /// duplicate id in ToDictionary or an FVERSION that System.Version cannot parse.
        /// </summary>
        internal static Dictionary<string, Version> GetAllImportedPackage(this DataCenterInfo dc)
        {
            Dictionary<string, Version> result = null;
            try
            {
                // Always uses the management data center's context; dc is only the extension
                // target and is not read.
                IDataCenterService dataCenterService = ServiceFactory.GetDataCenterService("");
                Context mgrContext = dataCenterService.GetManagementDataCenterContext();
                IDBService dbService = ServiceFactory.GetDBService(mgrContext);
                var tableName = "T_BOS_Package";
                var isExistTable = dbService.IsExistTable(mgrContext, tableName);
                if (isExistTable)
                {
                    string sql = @"SELECT FPkgId,FVERSION FROM T_BOS_Package";
                    var pkgObjs = dbService.ExecuteDynamicObject(mgrContext, sql);
                    if (pkgObjs != null)
                    {
                        result =
                            pkgObjs.Where(
                                (obj) => PackageRepository.Current.CheckExistPackage(obj["FPkgId"] as string))
                                .ToDictionary((obj) => obj["FPkgId"] as string,
                                    (obj) => new Version(obj["FVERSION"] as string));
                    }
                }
            }
            catch
            {
                result = new Dictionary<string, Version>();
            }
            return result;
        }
        /// <summary>
        /// Works like GetAllImportedPackage but over composite ids. It returns an empty list rather
        /// than null when the table is missing, and it swallows every exception.
        /// </summary>
        internal static List<string> GetAllImportedCompositePackage(this DataCenterInfo dc)
        {
            List<string> result = new List<string>();
            try
            {
                IDataCenterService dataCenterService = ServiceFactory.GetDataCenterService("");
                Context mgrContext = dataCenterService.GetManagementDataCenterContext();
                IDBService dbService = ServiceFactory.GetDBService(mgrContext);
                var tableName = "T_BOS_COMPOSITEPACKAGE";
                var isExistTable = dbService.IsExistTable(mgrContext, tableName);
                if (isExistTable)
                {
                    string sql = @"SELECT FCPID FROM T_BOS_COMPOSITEPACKAGE";
                    var pkgObjs = dbService.ExecuteDynamicObject(mgrContext, sql);
                    if (pkgObjs != null)
                    {
                        // Same repository filter as GetAllImportedPackage, keeping only ids that
                        // the repository holds.
                        result = pkgObjs.Where(
                            (obj) => PackageRepository.Current.CheckExistPackage(obj["FCPID"] as string))
                            .Select((obj) => obj["FCPID"] as string).ToList();
                    }
                }
            }
            catch
            { }
            return result;
        }

        /// <summary>
        /// Reads every T_BOS_Package row left-joined to its localized row for locale 2052. Packages
        /// without such a row still appear, with null FNAME and FDESCRIPTION. Unlike the two
        /// methods above, failures are logged and rethrown wrapped with a message.
        /// </summary>
        internal static DynamicObjectCollection GetAllImportedPackageObj(this DataCenterInfo dc)
        {
            try
            {
                IDataCenterService dataCenterService = ServiceFactory.GetDataCenterService("");
                Context mgrContext = dataCenterService.GetManagementDataCenterContext();
                IDBService dbService = ServiceFactory.GetDBService(mgrContext);
                string fetchLicense = string.Format("Select t.FPKGID,t.FNUMBER,l.FNAME,t.FVersion,t.FDATE,t.FPackageCategory,l.FDESCRIPTION,t.FISREPLACE from T_BOS_Package t left join T_BOS_Package_L l  on t.FPKGID=l.FPKGID and l.FLOCALEID=2052");
                return dbService.ExecuteDynamicObject(mgrContext, fetchLicense);
            }
            catch (Exception ex)
            {
                var msg = string.Format("Fail to load imported pakcage obj：{0}", ex.Message);
                Logger.Error("Install", msg, ex);
                throw new Exception(msg, ex);
            }
        }

        /// <summary>
        /// Delegates to the deployer on dc and passes the candidate ids through unchanged.
        /// </summary>
        internal static List<string> GetAllNeedStartedPackages(this DataCenterInfo dc, Context ctx, List<string> pkgIdCollection)
        {
            return dc.Depoyer.GetAllNeedStartedPackages(ctx, pkgIdCollection);
        }

        #endregion
        #region 升级成DataModel
        /// <summary>
        /// 请使用StartPkg
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="ctx"></param>
        /// <param name="ipsvr"></param>
        /// <param name="prdPkgId"></param>
        /// <param name="pkgIdCollection"></param>
        /// <param name="actionType"></param>
        [Obsolete("请使用StartPkg")]
        internal static void Start(this DataCenterInfo dc, Context ctx, IPackageService ipsvr, string prdPkgId,
            List<string> pkgIdCollection, int actionType = 0)
        {
            // Every call throws NotImplementedException; StartPkg is the start path in this class
            // that does the work.
            throw new NotImplementedException("Start is Obsolete");
        }

        /// <summary>
        /// Delegates to the deployer with its third argument fixed to false. StartPkg calls this
        /// once for each started package that is not composite.
        /// </summary>
        internal static bool UpdateVerPkg(this DataCenterInfo dc, Context ctx, StartPkgInfo pkg)
        {
            return dc.Depoyer.UpdateVerPkg(ctx, pkg, false);
        }

        /// <summary>
        /// 更新已安装包信息
        /// </summary>
        /// <param name="dc">数据中心</param>
        /// <param name="ctx">上下文</param>
        /// <param name="pkgId">包Id</param>
        /// <returns></returns>
        [Obsolete("UpdateVerPkg")]
        internal static ResultInfo UpdateInstalledPackageInfo(this DataCenterInfo dc, Context ctx,
            string pkgId)
        {
            // Delegates directly to the deployer's UpdateInstalledPackageInfo.
            return dc.Depoyer.UpdateInstalledPackageInfo(ctx, pkgId);
        }

        #region 导入
        /// <summary>
        /// 业务打包导入
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="manifest"></param>
        /// <param name="package"></param>
        /// <param name="arg"></param>
        internal static void ImportCompositePackage(this Context ctx, Manifest manifest, CompositePackage package, ImportArg arg = null)
        {
            // Writes one composite package's header and child list, then always passes the same
            // manifest to importSinglePackage so the package also gets its T_BOS_Package rows.
            // Statements are queued as SqlObject entries and executed only when this id and
            // version are not already recorded.
            string result = "";
            IDBService dbService = ServiceFactory.GetDBService(ctx);
            //业务包检查是否已导入,有则进行更新，没有则导入
            string sql = @"select count(1) from T_BOS_COMPOSITEPACKAGE where FCPID = @FCPID and FVERSION=@FVERSION";
            SqlParam cpIdParam = new SqlParam("@FCPID", KDDbType.AnsiString, manifest.PackageId);
            SqlParam cpVersionParam = new SqlParam("@FVERSION", KDDbType.AnsiString, "0.0".Equals(manifest.Version) ? "0.0.0.0" : manifest.Version);
            // Decided once, before any write. When the id and version pair already exists, nothing
            // in T_BOS_COMPOSITEPACKAGE or its detail table changes, even if the child list
            // differs.
            bool needInst = (dbService.ExecuteScalar<int>(ctx, sql, 0, cpIdParam, cpVersionParam) == 0);

            //操作SQL
            List<SqlObject> sqlCollection = new List<SqlObject>();
            // 删除业务打包清单表
            string deleteSql = @"DELETE FROM T_BOS_COMPOSITEPACKAGE WHERE FCPID = @FCPID";
            // 插入业务打包清单表
            string insertSql = @"INSERT INTO T_BOS_COMPOSITEPACKAGE(FCPID,FNUMBER,FNAME,FVERSION,FISV,FDATE,FCPTYPE,FPRDPKGID,FDESCRIPTION,FLOCALEID,FDEPLOYTYPE)
                                     VALUES(@FCPID,@FNUMBER,@FNAME,@FVERSION,@FISV,@FDATE,@FCPTYPE,@FPRDPKGID,@FDESCRIPTION,@FLOCALEID,@FDEPLOYTYPE)";
            //删除业务打包详细表
            string delDetailSql = @"DELETE FROM T_BOS_COMPOSITEPACKAGEDETAIL WHERE FCPID=@FCPID";

            //插入业务打包详细表
            string insDetailSql = @"INSERT INTO T_BOS_COMPOSITEPACKAGEDETAIL(FENTRYID,FCPID,FEXTPACKAGEID)
                                       VALUES(@FENTRYID,@FCPID,@FEXTPACKAGEID)";

            // p1 is shared by the delete, the insert and every detail insert, and FNUMBER also
            // receives the package id.
            SqlParam p1 = new SqlParam("@FCPID", KDDbType.AnsiString, manifest.PackageId);
            SqlParam p2 = new SqlParam("@FNUMBER", KDDbType.AnsiString, manifest.PackageId);
            // The name text for locale 2052 is cut to 50 characters to fit FNAME, and the
            // description to 250.
            SqlParam p3 = new SqlParam("@FNAME", KDDbType.String, Utility.CutStr(Utility.GetLanText(2052, manifest.PackageName, null), 50));
            SqlParam p4 = new SqlParam("@FVERSION", KDDbType.AnsiString, "0.0".Equals(manifest.Version) ? "0.0.0.0" : manifest.Version);
            SqlParam p5 = new SqlParam("@FISV", KDDbType.String, manifest.ISVId);
            SqlParam p6 = new SqlParam("@FDATE", KDDbType.DateTime, System.DateTime.Now);
            SqlParam p7 = new SqlParam("@FCPTYPE", KDDbType.AnsiString, manifest.PackageCategory);
            SqlParam p8 = new SqlParam("@FPRDPKGID", KDDbType.AnsiString, package.ProductPkgId);
            SqlParam p9 = new SqlParam("@FDESCRIPTION", KDDbType.String, Utility.CutStr(package.Description, 250));
            SqlParam p10 = new SqlParam("@FLOCALEID", KDDbType.Int32, package.LocaleId);
            SqlParam p11 = new SqlParam("@FDEPLOYTYPE", KDDbType.AnsiString, package.Deploy);

            // The delete comes before the insert, so a row left by an older version of the same
            // FCPID is replaced rather than duplicated.
            sqlCollection.Add(new SqlObject(deleteSql, new List<SqlParam> { p1 }));
            sqlCollection.Add(new SqlObject(insertSql, new List<SqlParam> { p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11 }));

            sqlCollection.Add(new SqlObject(delDetailSql, new List<SqlParam> { p1 }));
            // Child rows are written only for composites that are not super packages. For super
            // packages the old detail rows are still deleted, so none remain.
            if (!package.CheckSupper())
            {
                IEnumerable<Manifest> list = PackageRepository.Current.GetChildrenForCompositePackage(manifest.PackageId);
                foreach (Manifest childMani in list)
                {
                    SqlParam p12 = new SqlParam("@FENTRYID", KDDbType.AnsiString, Guid.NewGuid().ToString());
                    SqlParam p13 = new SqlParam("@FEXTPACKAGEID", KDDbType.AnsiString, childMani.PackageId);

                    sqlCollection.Add(new SqlObject(insDetailSql, new List<SqlParam> { p12, p1, p13 }));
                }
            }


            // ImportArg is optional. Without it nothing is logged, but the writes happen in the
            // same way.
            if (arg != null)
            {
                result = string.Format("Start Insert CompositePackage Package {0} into mc!", manifest.PackageName);
                arg.Result.AddInfor(result);

            }

            // Statements run one at a time in queue order: header delete, header insert, detail
            // delete, then one insert per child with a new GUID FENTRYID.
            if (needInst)
            {

                foreach (var item in sqlCollection)
                {
                    dbService.Execute(ctx, item.Sql, item.Param);
                }

                if (arg != null)
                {
                    result = string.Format("End Insert CompositePackage Package {0} into mc!", manifest.PackageName);
                    arg.Result.AddInfor(result);

                }


            }
            else if (arg != null)
            {
                result = string.Format("No Need To Insert CompositePackage Package {0} into mc,Same package and version is Exist!", manifest.PackageName);
                arg.Result.AddWarning(result);

            }

            //单体包插入
            importSinglePackage(ctx, manifest, package, arg);

        }
        /// <summary>
        /// 重载的导入方法，导入清单文件的业务打包信息和涉及的所有包的信息，并根据信息设置包管理平台的依赖、互斥关系
        /// </summary>
        /// <param name="dc">数据中心信息</param>
        /// <param name="ctx">包管理平台数据中心上下文</param>
        /// <param name="arg">导入参数</param>
        /// <param name="manifestCollection">需要导入的清单文件</param>
        /// <returns>导入结果</returns>
        internal static ImportResult ImportPkg(this DataCenterInfo dc, Context ctx, ImportArg arg, IEnumerable<Manifest> manifestCollection)
        {
            // Imports manifests into the management tables. A missing Result is created first so
            // every later AddInfor or AddError call has a target, and that same object is
            // returned.
            if (arg.Result == null)
            {
                arg.Result = new ImportResult();
            }

            string result = "";

            // Any data center type other than Biz is rejected. An error is added to the result and
            // KDExceptionValidate is thrown, so the caller gets the exception rather than the
            // result.
            if (dc.DataCenter.DataCenterType != DataCenterType.Biz)
            {
                result = "Can't import a package to the Biz Datacenter!";
                arg.Result.AddError(result);
                throw new KDExceptionValidate("","","Can't import a package to the Biz Datacenter!");
            }

            // A null collection returns the result unchanged, with no messages added.
            if (manifestCollection == null)
            {
                return arg.Result as ImportResult;
            }

            result = "Start Read import package ExtInfo from ImportConfig!";
            arg.Result.AddInfor(result);
            // Every manifest is extended from the import configuration before any is written, so
            // each import below sees the extended information.
            foreach (Manifest manifest in manifestCollection)
            {
                PackageRepository.Current.ExtManifestInfo(manifest);
            }
            result = "End Read import package ExtInfo from ImportConfig!";
            arg.Result.AddInfor(result);

            foreach (Manifest manifest in manifestCollection)
            {
                // Composite manifests go through ImportCompositePackage, which itself calls
                // importSinglePackage. Other manifests go directly to importSinglePackage. The
                // definition is cast with as, so a definition of another type arrives as null.
                if (manifest.EnumPackageType == PackageType.CompositePackage)
                {
                    var package = PackageRepository.Current.GetPackageDefination(manifest.PackageId) as CompositePackage;
                    DataCenterInfoExt.ImportCompositePackage(ctx, manifest, package, arg);
                }
                else
                {
                    var package = PackageRepository.Current.GetPackageDefination(manifest.PackageId) as BasePackage;
                    importSinglePackage(ctx, manifest, package, arg);
                }


            }
            // The result is returned even when packages were skipped because they were already
            // present; those only add warnings.
            return arg.Result as ImportResult;
        }
        /// <summary>
        ///重载的导入方法，导入清单文件的业务打包信息和涉及的所有包的信息，并根据信息设置包管理平台的依赖、互斥关系
        /// </summary>
        /// <param name="dc">数据中心信息</param>
        /// <param name="ctx">包管理平台数据中心上下文</param>
        /// <param name="manifestCollection">需要导入的清单文件</param>
        /// <returns>成功返回true, 出异常返回false</returns>
        [Obsolete("此请使用方法ImportPkg来导入包")]
        internal static bool Import(this DataCenterInfo dc, Context ctx, IEnumerable<Manifest> manifestCollection)
        {
            // Boolean import without a result object. It returns false for a non-Biz data center,
            // a null collection or any exception. Otherwise it returns true, including when
            // T_BOS_Package does not exist, in which case nothing is imported.
            bool result = true;
            if (dc.DataCenter.DataCenterType != DataCenterType.Biz)
            {
                return false;
            }

            if (manifestCollection == null)
            {
                return false;
            }

            try
            {
                IDBService dbService = ServiceFactory.GetDBService(ctx);

                var isExistTable = dbService.IsExistTable(ctx, "T_BOS_Package");

                if (!isExistTable)
                {
                    return true;
                }

                foreach (Manifest manifest in manifestCollection)
                {
                    if (manifest.EnumPackageType == PackageType.CompositePackage)
                    {
                        var package = PackageRepository.Current.GetPackageDefination(manifest.PackageId) as CompositePackage;
                        DataCenterInfoExt.ImportCompositePackage(ctx, manifest, package);
                    }
                    else
                    {
                        var package = PackageRepository.Current.GetPackageDefination(manifest.PackageId) as BasePackage;
                        importSinglePackage(ctx, manifest, package);
                    }

                }
            }
            catch (Exception)
            {
                // An exception from any manifest ends the loop and turns the result into false.
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 业务打包导入，包含体包和复合包导入
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="manifest">安装包记录文件</param>
        /// <param name="package">安装包</param>
        /// <param name="arg">ImportArg</param>
        private static void importSinglePackage(Context ctx, Manifest manifest, BasePackage package, ImportArg arg = null)
        {
            // Queues a delete and insert for T_BOS_Package, a delete and insert per locale for
            // T_BOS_Package_L, replacement dependency and exclusion rows when the manifest lists
            // any, and ISV rows for an ISV not yet recorded. All of them run only when this id and
            // version are not already stored.
            IDBService dbService = ServiceFactory.GetDBService(ctx);
            //主包检查是否已导入,有则进行更新，没有则导入
            string result = "";

            string sql = @"select count(1) from T_BOS_Package where FPkgId = @FPkgId and FVersion=@FVersion";
            SqlParam pkgIdParam = new SqlParam("@FPkgId", KDDbType.AnsiString, manifest.PackageId);
            SqlParam pkgVersionParam = new SqlParam("@FVersion", KDDbType.AnsiString, "0.0".Equals(manifest.Version) ? "0.0.0.0" : manifest.Version);

            // Checked before anything is built. The ISV lookup further down still queries the
            // database even when this is false.
            bool needInst = (dbService.ExecuteScalar<int>(ctx, sql, 0, pkgIdParam, pkgVersionParam) == 0);

            //操作SQL
            List<SqlObject> sqlCollection = new List<SqlObject>();
            // 删除安装包表
            string deleteSql = @"DELETE FROM T_BOS_Package WHERE FPkgId = @FPkgId";
            // The column list depends on the ALTERs in InitMCTable: FDEPLOYTYPE, FHIDDEN,
            // FISSUPERPKG, FPATCHNUM, FPATCHID and FDEVCODE exist only after those have run.
            string insertSql = @"INSERT INTO T_BOS_Package(FPkgId,FParentPkgId,FPkgType,FMasterId,FISVId,FVersion,FBOSVersion,FCodeBase,FExtendedPackageId,FIncludedExtended,FCanBeStopped,FDate,FExtendedPackages,FISREPLACE,FPackageCategory,FNumber,FDEPLOYTYPE,FHIDDEN,FISSUPERPKG,FPATCHNUM,FPATCHID,FDEVCODE) 
                                     VALUES(@FPkgId,@FParentPkgId,@FPkgType,@FMasterId,@FISVId,@FVersion,@FBOSVersion,@FCodeBase,@FExtendedPackageId,@FIncludedExtended,@FCanBeStopped,@FDate,@FExtendedPackages,@FISREPLACE,@FPackageCategory,@FNumber,@FDEPLOYTYPE,@FHIDDEN,@FISSUPERPKG,@FPATCHNUM,@FPATCHID,@FDEVCODE)";

            // 删除包信息语言定义表
            string langDelSql = @"DELETE FROM T_BOS_Package_L WHERE FPkgId=@FPkgId AND FLOCALEID=@FLOCALEID";
            // 插入包信息语言定义表
            string langInsSql = @"INSERT INTO T_BOS_Package_L(FPKID,FPkgId,FLOCALEID,FNAME,FDESCRIPTION)
                                       VALUES(@FPKID,@FPkgId,@FLOCALEID,@FNAME,@FDESCRIPTION)";

            SqlParam p1 = new SqlParam("@FPkgId", KDDbType.AnsiString, manifest.PackageId);
            // FParentPkgId and FCodeBase are always written as database null, and FCanBeStopped is
            // always '0'.
            SqlParam p2 = new SqlParam("@FParentPkgId", KDDbType.AnsiString, System.DBNull.Value);
            SqlParam p3 = new SqlParam("@FPkgType", KDDbType.Int32, Convert.ToInt32(manifest.EnumPackageType));
            SqlParam p4 = new SqlParam("@FMasterId", KDDbType.AnsiString, manifest.MasterId);
            SqlParam p5 = new SqlParam("@FISVId", KDDbType.AnsiString, manifest.ISVId);
            // Developer code rule: a non-blank DevCode wins; otherwise a developer Id of exactly 3
            // or 4 characters is used; otherwise the code is empty. Example: DevCode null and Id
            // 'XYZ' give 'XYZ', while a 36-character Id gives ''. This matches the fdevcode
            // backfill updates in the schema code.
            string devCode = "";
            if (package.Developer != null && !string.IsNullOrWhiteSpace(package.Developer.DevCode))
            {
                devCode = package.Developer.DevCode;
            }
            if (package.Developer != null && package.Developer.Id != null && string.IsNullOrWhiteSpace(devCode))
            {
                if (package.Developer.Id.Length == 3 || package.Developer.Id.Length == 4)
                {
                    devCode = package.Developer.Id;
                }
            }
            SqlParam p12 = new SqlParam("@FDEVCODE", KDDbType.AnsiString, devCode);
            SqlParam p6 = new SqlParam("@FVersion", KDDbType.AnsiString, "0.0".Equals(manifest.Version) ? "0.0.0.0" : manifest.Version);
            SqlParam p7 = new SqlParam("@FBOSVersion", KDDbType.AnsiString, manifest.BOSVersion);
            SqlParam p8 = new SqlParam("@FCodeBase", KDDbType.AnsiString, System.DBNull.Value);
            SqlParam p9 = new SqlParam("@FExtendedPackageId", KDDbType.AnsiString, manifest.ExtendedPackageId);
            SqlParam p10 = new SqlParam("@FIncludedExtended", KDDbType.AnsiString, manifest.IncludedExtended == true ? "1" : "0");
            SqlParam p11 = new SqlParam("@FCanBeStopped", KDDbType.AnsiString, "0");
            SqlParam p13 = new SqlParam("@FDate", KDDbType.DateTime, System.DateTime.Now);
            // Extended package ids are stored as XML. A null or empty list is stored as database
            // null rather than as an empty XML document.
            SqlParam p14 = new SqlParam("@FExtendedPackages", KDDbType.Xml,
                manifest.ExtendedPackageList == null || manifest.ExtendedPackageList.Count == 0
                    ? (object)System.DBNull.Value
                    : Serializer.SerializeToXml(manifest.ExtendedPackageList.ToList()));
            SqlParam p15 = new SqlParam("@FISREPLACE", KDDbType.AnsiString, manifest.IsReplace == true ? "1" : "0");
            SqlParam p16 = new SqlParam("@FPackageCategory", KDDbType.Int32, Convert.ToInt32(manifest.PackageCategory));
            SqlParam p17 = new SqlParam("@FNumber", KDDbType.AnsiString, manifest.PackageId);
            SqlParam p18 = new SqlParam("@FDEPLOYTYPE", KDDbType.AnsiString, package.Deploy.ToString());
            SqlParam p19 = new SqlParam("@FHIDDEN", KDDbType.AnsiString, manifest.Hidden ? "1" : "0");
            // Boolean flags are stored as the strings '1' or '0'.
            SqlParam p20 = new SqlParam("@FISSUPERPKG", KDDbType.AnsiString, manifest.CheckSupper() ? "1" : "0");
            // Only composite packages carry a patch number; other packages store a single space.
            string pathch = package is CompositePackage ? (package as CompositePackage).PatchNum : " ";
            SqlParam p21 = new SqlParam("@FPATCHNUM", KDDbType.AnsiString, pathch);
            string localPatchId = " ";
            // A missing or blank PatchID also falls back to a single space.
            if (arg != null && !string.IsNullOrWhiteSpace(arg.PatchID))
                localPatchId = arg.PatchID;
            SqlParam p22 = new SqlParam("@FPATCHID", KDDbType.AnsiString, localPatchId);
            // Delete then insert, so a row left by an older version under the same FPkgId is
            // replaced.
            sqlCollection.Add(new SqlObject(deleteSql, new List<SqlParam> { p1 }));
            sqlCollection.Add(new SqlObject(insertSql, new List<SqlParam>
            {
                p1,
                p2,
                p3,
                p4,
                p5,
                p6,
                p7,
                p8,
                p9,
                p10,
                p11,
                p13,
                p14,
                p15,
                p16,
                p17,
                p18,
                p19,
                p20,
                p21,
                p22,
                p12
            }));

            // Writes one localized row for each locale id in this fixed set, each with its own
            // GUID FPKID. The name is cut to 80 characters and the description to 250 to fit
            // T_BOS_Package_L.
            int[] locales = new int[] { 2052, 1033, 3076 };
            foreach (var lcid in locales)
            {
                string langName = Utility.CutStr(Utility.GetLanText(lcid, package.Name, manifest.Names), 80);
                string langDesc = Utility.CutStr(Utility.GetLanText(lcid, package.Description, manifest.Descriptions), 250);
                // For super packages the description is replaced by a patch code. The composite's
                // PatchNum is used when set; otherwise the first 'PT' followed by six digits found
                // in the description; otherwise the normal text stays.
                if (manifest.CheckSupper())
                {
                    if (string.IsNullOrWhiteSpace((package as CompositePackage).PatchNum))
                    {
                        var patchDesc = package.Description == null ? "" : package.Description;
                        // Example: the description 'Patch PT123456 notes' yields 'PT123456', while
                        // 'PT12345' has only five digits and does not match.
                        var m = Regex.Match(patchDesc, @"(?<val>PT\d{6})");
                        if (m.Success)
                        {
                            langDesc = m.Groups["val"].Value;
                        }
                    }
                    else
                    {
                        langDesc = pathch;
                    }
                }
                SqlParam langp0 = new SqlParam("@FPKID", KDDbType.AnsiString, Guid.NewGuid().ToString());
                SqlParam langp1 = new SqlParam("@FLOCALEID", KDDbType.AnsiString, lcid);
                SqlParam langp2 = new SqlParam("@FNAME", KDDbType.String, langName);
                SqlParam langp3 = new SqlParam("@FDESCRIPTION", KDDbType.String, langDesc);

                // Deletes only this locale's row for the package before inserting the new one, so
                // rows for other locales are left alone.
                sqlCollection.Add(new SqlObject(langDelSql, new List<SqlParam> { p1, langp1 }));
                sqlCollection.Add(new SqlObject(langInsSql, new List<SqlParam> { langp0, p1, langp1, langp2, langp3 }));

            }
            #region 依赖
            // Dependency rows are replaced only when the manifest lists some. When it lists none,
            // existing rows for this package stay in place.
            if (manifest.RequiredPackages != null && manifest.RequiredPackages.Count > 0)
            {
                string sqlDelDepend = @"DELETE FROM  T_BOS_DependentPackage WHERE FPkgId = @FPkgId";
                sqlCollection.Add(new SqlObject(sqlDelDepend, p1));
                foreach (var item in manifest.RequiredPackages)
                {
                    string sqlDepend = @"INSERT INTO T_BOS_DependentPackage(FId,FPkgId,FDependent_PkgId,FVISION,FAUTOINSTALL,FLESSTHENVERSION) VALUES(@FId,@FPkgId,@FDependent_PkgId,@FVISION,@FAUTOINSTALL,@FLESSTHENVERSION)";
                    SqlParam p51 = new SqlParam("@FId", KDDbType.AnsiString, Guid.NewGuid().ToString());
                    // Each row records the dependent id, the FVISION version, the FLESSTHENVERSION
                    // bound and AutoInstall as '1' or '0'.
                    SqlParam p52 = new SqlParam("@FDependent_PkgId", KDDbType.AnsiString, item.Id);
                    SqlParam p53 = new SqlParam("@FVISION", KDDbType.AnsiString, item.Version);
                    SqlParam p54 = new SqlParam("@FAUTOINSTALL", KDDbType.AnsiString, item.AutoInstall ? "1" : "0");
                    SqlParam p55 = new SqlParam("@FLESSTHENVERSION", KDDbType.AnsiString, item.LessThenVersion);
                    sqlCollection.Add(new SqlObject(sqlDepend, new List<SqlParam> { p51, p1, p52, p53, p54, p55 }));

                }

            }
            #endregion
            #region 互斥包
            // Exclusion rows follow the same rule: they are replaced when the manifest lists some
            // and otherwise left as they are.
            if (manifest.ExclusivePackageIds != null && manifest.ExclusivePackageIds.Count > 0)
            {
                string sqlDelExclu = @"DELETE FROM  T_BOS_ExclusivePackage WHERE FPkgId = @FPkgId";
                sqlCollection.Add(new SqlObject(sqlDelExclu, p1));
                foreach (var item in manifest.ExclusivePackageIds)
                {
                    string sqlExclusive = @"INSERT INTO T_BOS_ExclusivePackage(FId,FPkgId,FExclusive_PkgId) VALUES(@FId,@FPkgId,@FExclusive_PkgId)";
                    SqlParam p61 = new SqlParam("@FId", KDDbType.AnsiString, Guid.NewGuid().ToString());
                    SqlParam p62 = new SqlParam("@FExclusive_PkgId", KDDbType.AnsiString, item);
                    sqlCollection.Add(new SqlObject(sqlExclusive, new List<SqlParam> { p61, p1, p62 }));
                }

            }
            #endregion

            #region ISV


            // ISV rows are written only when the manifest names an ISV and the package has
            // developer data.
            if (!string.IsNullOrWhiteSpace(manifest.ISVId) && package.Developer != null)
            {

                SqlParam p30 = new SqlParam("@FLEVEL", KDDbType.Int32, package.Developer.Level);

                string sqlInsert = @"INSERT INTO T_BOS_ISV(FISVID,FLEVEL,FNUMBER,FDESCRIPTION,FDEVCODE) VALUES(@FISVID,@FLEVEL,@FNUMBER,@FDESCRIPTION,@FDEVCODE)";



                string langIsvp0 = @"INSERT INTO T_BOS_ISV_L(FPKID,FISVID,FLOCALEID,FNAME)
                                       VALUES(@FPKID,@FISVID,@FLOCALEID,@FNAME)";

                SqlParam isvp0 = new SqlParam("@FPKID", KDDbType.AnsiString, Guid.NewGuid().ToString());
                SqlParam isvp1 = new SqlParam("@FLOCALEID", KDDbType.Int32, ctx.UserLocale.LCID);
                SqlParam isvp2 = new SqlParam("@FNAME", KDDbType.String, Utility.CutStr(package.Developer.Name, 80));
                // A null DevCode is stored as a single space in both FNUMBER and FDEVCODE.
                SqlParam p33 = new SqlParam("@FNUMBER", KDDbType.String, package.Developer.DevCode == null ? " " : package.Developer.DevCode);
                SqlParam p34 = new SqlParam("@FDEVCODE", KDDbType.AnsiString, package.Developer.DevCode == null ? " " : package.Developer.DevCode);
                SqlParam p35 = new SqlParam("@FDESCRIPTION", KDDbType.String, Utility.CutStr(package.Developer.Description, 250));
                // Existing ISVs are never updated. The insert pair is queued only when no row has
                // this FISVID, and the name row uses the caller's UserLocale LCID.
                var isvTable = dbService.ExecuteDynamicObject(ctx, "SELECT FISVID FROM T_BOS_ISV WHERE FISVId = @FISVId", null, null, CommandType.Text, p5);
                if (isvTable != null && isvTable.Count == 0)
                {
                    sqlCollection.Add(new SqlObject(sqlInsert, new List<SqlParam> { p5, p30, p33, p35, p34 }));
                    sqlCollection.Add(new SqlObject(langIsvp0, new List<SqlParam> { isvp0, p5, isvp1, isvp2 }));
                }

            }
            #endregion
            if (arg != null)
            {
                result = string.Format("Start Insert Single Package {0} into mc!", manifest.PackageName);
                arg.Result.AddInfor(result);

            }


            // Same gate as the composite path: either every queued statement runs in order, or
            // none runs and a warning is added.
            if (needInst)
            {
                foreach (var item in sqlCollection)
                {
                    dbService.Execute(ctx, item.Sql, item.Param);
                }
                if (arg != null)
                {
                    result = string.Format("End Insert Single Package {0} into mc!", manifest.PackageName);
                    arg.Result.AddInfor(result);

                }

            }
            else if (arg != null)
            {
                result = string.Format("No Need To Insert Single Package {0} into mc,Same package and version is Exist!", manifest.PackageName);
                arg.Result.AddWarning(result);

            }
        }
        #endregion
        #endregion

        #region 升级数据模型
        /// <summary>
        /// 启用包
        /// </summary>
        /// <param name="dc">数据中心</param>
        ///  <param name="ctx">上下文</param>
        /// <param name="arg">启用参数</param>
        /// <returns>启动结果</returns>
        internal static StartResult StartPkg(this DataCenterInfo dc, Context ctx, StartArg arg)
        {
            IEnumerable<string> nameCollection = arg.NeedStartPkgs.Select(item => string.Format("{0}({1})", item.PkgName, item.Version));
            try
            {
                // The lock is taken inside try, so the finally below calls UnLockDbServer even
                // when locking itself throws.
                dc.Depoyer.LockDbServer(ctx);
                var result = string.Format("Follow DataModel ({0}) will be applied in {1}",
                    string.Join(",", nameCollection), dc.DataCenter.DataCenterName);
                arg.Result.AddInfor(result, "LogToFile", "SN100045", 1);//跟随DataModel{0}将应用到{1}


                // This call always passes OverridePolicy.Replace.
                var startResult = StartDataModelPkg(dc, ctx, arg, OverridePolicy.Replace);
                // Version records are updated only when the combined result is Successfull.
                // Packages whose DepType is Composite are skipped.
                if (startResult.Result == OpeResult.Successfull)
                {
                    foreach (var pkgInfo in arg.NeedStartPkgs)
                    {
                        if (pkgInfo.DepType != DepType.Composite)
                        {
                            result = string.Format("UpdateVerPkg DataModel ({0})  in {1}",
                       pkgInfo.PkgName, dc.DataCenter.DataCenterName);
                            arg.Result.AddInfor(result, "LogToFile", "SN100044", 1);//更新DataModel{0}已应用到{1}
                            UpdateVerPkg(dc, ctx, pkgInfo);
                        }
                    }

                    result = string.Format("Follow DataModel ({0}) is applied in {1}",
      string.Join(",", nameCollection), dc.DataCenter.DataCenterName);
                    arg.Result.AddInfor(result, "LogToFile", "SN100045", 2);//跟随DataModel{0}应用成功到{1}
                }

                // Returns arg.Result cast with as, so a Result of another type comes back as null.
                return arg.Result as StartResult;
            }
            catch (Exception ex)
            {
                // Any exception is logged and rethrown wrapped with the package names, with the
                // original as the inner exception.
                var msg = string.Format("Fail to apply DataModel {0},Error-{1}", string.Join(",", nameCollection),
                    ex.Message);
                Logger.Error("Install", msg, ex);
                throw new Exception(msg, ex);
            }
            finally
            {
                dc.Depoyer.UnLockDbServer(ctx);
            }
        }

        /// <summary>
        /// 获取待启用包所属的业务打包信息
        /// </summary>
        /// <param name="arg">启用参数</param>
        private static void GetParentPkgInfo(StartArg arg)
        {
            // Fills ParentPkgInfo for start packages that lack one, using the latest composite
            // whose detail rows list the package. Errors only add a warning and log an error;
            // starting continues without parent information.
            try
            {
                if (arg.NeedStartPkgs != null && arg.NeedStartPkgs.Where(t => t.Parent == null).Count() > 0)
                {
                    // 'top 1' with ORDER BY pkg.FDATE desc picks the most recently dated composite
                    // when a package is listed by several.
                    string sql = "select top 1 dt.FCPID,pkg.FDEPLOYTYPE,pkg.FVERSION,l.FNAME from T_BOS_COMPOSITEPACKAGEDETAIL dt inner join T_BOS_PACKAGE pkg on dt.FCPID=pkg.FPKGID left join T_BOS_PACKAGE_L l on pkg.FPKGID=l.FPKGID and l.FLOCALEID=2052 where FEXTPACKAGEID=@FEXTPACKAGEID  order by pkg.FDATE desc";
                    IDataCenterService dataCenterService = ServiceFactory.GetDataCenterService("");
                    Context mgrContext = dataCenterService.GetManagementDataCenterContext();
                    IDBService dbService = ServiceFactory.GetDBService(mgrContext);
                    ParentPkgInfo parent = null;
                    // After the first successful lookup, every later package without a parent
                    // receives that same ParentPkgInfo object and no further query runs. When a
                    // lookup finds nothing, that package stays without a parent and the next
                    // package is looked up.
                    foreach (var pkgInfo in arg.NeedStartPkgs.Where(t => t.Parent == null))
                    {
                        if (parent != null)
                        {
                            pkgInfo.Parent = parent;
                        }
                        else
                        {
                            var parentObj = dbService.ExecuteDynamicObject(mgrContext, sql, null, null, CommandType.Text,
                                new SqlParam("@FEXTPACKAGEID", KDDbType.AnsiString, pkgInfo.PkgId)).FirstOrDefault();
                            if (parentObj != null)
                            {
                                // FDEPLOYTYPE must hold a DepType name, or Enum.Parse throws. The
                                // catch then turns the exception into a warning, and the remaining
                                // packages are not processed.
                                pkgInfo.Parent = new ParentPkgInfo
                                {
                                    PkgId = parentObj["FCPID"].ToString(),
                                    DepType = (DepType)Enum.Parse(typeof(DepType), parentObj["FDEPLOYTYPE"].ToString()),
                                    Version = parentObj["FVERSION"] as string
                                };
                                parent = pkgInfo.Parent;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The warning carries the exception source and stack trace, and the same exception
                // is also logged under "MC".
                string msg = "Fail to  ge paren PKG Infor:" + ex.Message;
                arg.Result.AddWarning(msg + string.Format("-{0}-{1}", ex.Source, ex.StackTrace), "LogToFile", "SN100048", 0);
                Logger.Error("MC", msg, ex);
            }
        }

        /// <summary>
        /// 启用数据模型包
        /// </summary>
        /// <param name="dc">数据中心</param>
        /// <param name="ctx">上下文</param>
        /// <param name="arg">启用参数</param>
        /// <param name="policy">覆写枚举值</param>
        /// <returns>启动结果</returns>
        private static StartResult StartDataModelPkg(DataCenterInfo dc, Context ctx, StartArg arg, OverridePolicy policy)
        {
            // Runs one start request: it loads the definitions, fills parent information, upgrades
            // base packages (those without BasedBOSPackageId) immediately, and runs every other
            // data model through three element-type passes. All passes share
            // lstStartedPackageSuccessful, so a package finished earlier is not started again.
            string msg = "";
            string pkgNames = string.Join(",", arg.NeedStartPkgs.Select(c => c.PkgName));
            msg = string.Format("Start To StartDataModelPkg {0} in {1}", pkgNames, ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100048", 1);
            List<string> lstStartedPackageSuccessful = new List<string>();
            List<string> needStartedPackages = arg.NeedStartPkgs.Select(item => item.PkgId).ToList();
            msg = string.Format("GetNeedStartedPackage {0} in {1}", pkgNames, ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100048", 0);
            // Definitions are loaded in the order of NeedStartPkgs, and that order becomes the
            // start order for the passes.
            List<BasePackage> packages = needStartedPackages.Select(pkgId => PackageRepository.Current.GetPackageDefination(pkgId)).ToList();
            msg = string.Format("GetParentPkgInfo {0} in {1}", pkgNames, ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100048", 0);
            GetParentPkgInfo(arg);

            // Three-level structure read by StartDataModelElementTypePkg: a list of groups, each
            // group a list of chains, each chain a list of package ids. Here there is one group,
            // and each package is its own one-element chain.
            var linkedSequences = new LinkedList<LinkedList<LinkedList<string>>>();
            var sameGrp = new LinkedList<LinkedList<string>>();
            linkedSequences.AddLast(sameGrp);
            foreach (var package in packages)
            {
                DataModel dm = package as DataModel;
                // Definitions that are not DataModel are skipped entirely.
                if (dm != null)
                {
                    if (string.IsNullOrEmpty(dm.BasedBOSPackageId))
                    {
                        msg = string.Format("dm {0} have no BasedBOSPackageId,Start UpgradeBOSRumTimePkg in {1}", dm.Name, ctx.DataCenterName);
                        arg.Result.AddInfor(msg, "LogToFile", "SN100049", 1);
                        var bosPkgIds = new LinkedList<string>();
                        bosPkgIds.AddLast(dm.Id);
                        // Base packages are upgraded one at a time as the loop reaches them,
                        // before the passes for dependent models. They go through the four passes
                        // of UpgradeBOSRumTimePkg instead of the three below.
                        UpgradeBOSRumTimePkg(dc, arg, ctx, bosPkgIds, new List<string> { dm.Id }, ref lstStartedPackageSuccessful);
                        msg = string.Format("dm {0} have no BasedBOSPackageId,End UpgradeBOSRumTimePkg in {1}", dm.Name, ctx.DataCenterName);
                        arg.Result.AddInfor(msg, "LogToFile", "SN100049", 2);
                    }
                    else
                    {
                        var dmLink = new LinkedList<string>();
                        dmLink.AddLast(dm.Id);
                        sameGrp.AddLast(dmLink);
                    }
                }
            }

            msg = string.Format("Start Business DataModel StartDataModelElementTypePkg in {0}", ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100050", 1);
            // Schema and scripts run first, then metadata and preset inserts, then dependent data.
            // Only the last pass adds ids to the finished list, so the first two passes do not
            // make later passes skip a package.
            StartDataModelElementTypePkg(arg, lstStartedPackageSuccessful, linkedSequences,
                DataModelElementType.DBScheme | DataModelElementType.Script, dc, ctx, policy, false);
            StartDataModelElementTypePkg(arg, lstStartedPackageSuccessful, linkedSequences,
                DataModelElementType.MetaAndPerInsert, dc, ctx, policy, false);
            StartDataModelElementTypePkg(arg, lstStartedPackageSuccessful, linkedSequences,
                DataModelElementType.DependentData, dc, ctx, policy, true);
            msg = string.Format("End Start Business DataModel StartDataModelElementTypePkg in {0}", ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100050", 2);
            msg = string.Format("End To StartDataModelPkg {0} in {1}", pkgNames, ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100048", 2);
            // Returns arg.Result cast with as; the caller reads the outcome from its Result field.
            return arg.Result as StartResult;
        }

        /// <summary>
        /// 启用包
        /// </summary>
        /// <param name="dc">数据中心</param>
        /// <param name="ipsvr">包管理服务</param>
        /// <param name="ctx">上下文</param>
        /// <param name="needStartedPackages">需要启用包的PkgId集合</param>
        /// <param name="policy">覆写枚举值</param>
        [Obsolete("请使用StartDataModelPkg")]
        private static ResultInfo<List<string>> startDataModel(DataCenterInfo dc, IPackageService ipsvr, Context ctx,
            List<string> needStartedPackages, OverridePolicy policy)
        {
            // Every call throws NotImplementedException.
            throw new NotImplementedException("startDataModel is Obsolete");
        }

        /// <summary>
        /// 启用数据包的数据库、包含关系、数据、元数据
        /// </summary>
        /// <param name="ipsvr">IPackageService 接口</param>
        /// <param name="lstStartedPackageSuccessful">存储PkgId的已启动列表</param>
        /// <param name="linkedSequences">启动包的队列</param>
        /// <param name="types">启动包的数据模型元素类型</param>
        /// <param name="dc">DataCenterInfo对象</param>
        /// <param name="ctx">上下文</param>
        /// <param name="policy">覆写枚举值</param>
        /// <param name="addToSuccessfulList">是否将启动成功的PkgId添加到已启动列表</param>
        [Obsolete("请使用StartDataModelElementTypePkg")]
        private static void StartDataModelElementType(IPackageService ipsvr, List<string> lstStartedPackageSuccessful, LinkedList<LinkedList<LinkedList<string>>> linkedSequences, DataModelElementType types,
                                                     DataCenterInfo dc, Context ctx, OverridePolicy policy, bool addToSuccessfulList)
        {

            // Walks groups, then chains, then ids, calling the deployer's Start with the
            // IPackageService for each id that is not yet in the finished list.
            for (LinkedListNode<LinkedList<LinkedList<string>>> node = linkedSequences.First; node != null; node = node.Next)
            {
                LinkedList<LinkedList<string>> nodeLink = node.Value;
                for (LinkedListNode<LinkedList<string>> levelNode = nodeLink.First; levelNode != null; levelNode = levelNode.Next)
                {
                    // The inner loop ends at the first null or empty id, so any ids after it in
                    // the same chain are not visited.
                    for (LinkedListNode<string> strNode = levelNode.Value.First; strNode != null && !string.IsNullOrEmpty(strNode.Value); strNode = strNode.Next)
                    {
                        if (!lstStartedPackageSuccessful.Contains(strNode.Value))
                        {
                            string pkgFullPath = PackageRepository.Current.ExtractePackage(strNode.Value);

                            DataModel dm = PackageRepository.Current.GetPackageDefination(strNode.Value) as DataModel;
                            dc.Depoyer.Start(ctx, ipsvr, dc.DataCenter, strNode.Value, dm, pkgFullPath, policy, types, 0);
                            // Ids join the finished list only when addToSuccessfulList is set,
                            // whatever Start returned.
                            if (addToSuccessfulList)
                            {
                                lstStartedPackageSuccessful.Add(strNode.Value);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 启用数据包的数据库、包含关系、数据、元数据
        /// </summary>
        /// <param name="dc">DataCenterInfo对象</param>
        /// <param name="ctx">上下文</param>
        /// <param name="bosPkgIds">启动包的队列</param>
        /// <param name="lstStartedPackageSuccessful">存储PkgId的已启动列表</param>
        /// <param name="needStartedPackages"></param>
        private static void UpgradeBOSRumTimePkg(DataCenterInfo dc, StartArg arg, Context ctx, LinkedList<string> bosPkgIds,
                    List<string> needStartedPackages, ref List<string> lstStartedPackageSuccessful, string milestone=null)
        {

            // Runs four passes over the base packages: DBScheme with BOSMDLData, Script,
            // MetaAndPerInsert, then DependentData. Only the last pass records finished ids and
            // updates product info. Null or empty input returns before anything is logged.
            if (bosPkgIds == null || bosPkgIds.Count == 0)
            {
                return;
            }
            string msg="";
            //升级解决方案数据启用关联关系DBScheme和BOSModelData
            msg =string.Format("Start Pkg {0} StartBosDMElementTypePkg DbScheme/BOSMDLData in {1}", string.Join(",", needStartedPackages), ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100049", 0);
            // needStartedPackages limits which ids in bosPkgIds are started; StartDataModelPkg
            // passes the same single id in both.
            StartBosDMElementTypePkg(arg, dc, ctx, bosPkgIds, needStartedPackages, lstStartedPackageSuccessful,
                DataModelElementType.DBScheme | DataModelElementType.BOSMDLData, false);
            msg = string.Format("End Pkg {0} StartBosDMElementTypePkg DbScheme/BOSMDLData in {1}", string.Join(",", needStartedPackages), ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100049", 0);

            //升级解决方案Script数据
            msg = string.Format("Start Pkg {0} StartBosDMElementTypePkg Script in {1}", string.Join(",", needStartedPackages), ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100049", 0);
            StartBosDMElementTypePkg(arg, dc, ctx, bosPkgIds, needStartedPackages, lstStartedPackageSuccessful,
                DataModelElementType.Script, false);
            msg = string.Format("End Pkg {0} StartBosDMElementTypePkg Script in {1}", string.Join(",", needStartedPackages), ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100049", 0);
            //升级解决方案元数据和其他设计器数据
            msg = string.Format("Start Pkg {0} StartBosDMElementTypePkg MetaAndPerInsert in {1}", string.Join(",", needStartedPackages), ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100049", 0);
            StartBosDMElementTypePkg(arg, dc, ctx, bosPkgIds, needStartedPackages, lstStartedPackageSuccessful,
                DataModelElementType.MetaAndPerInsert, false);
            msg = string.Format("End Pkg {0} StartBosDMElementTypePkg MetaAndPerInsert in {1}", string.Join(",", needStartedPackages), ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100049", 0);
            msg = string.Format("Start Pkg {0} DependentData in {1}", string.Join(",", needStartedPackages), ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100049", 0);
            StartBosDMElementTypePkg(arg, dc, ctx, bosPkgIds, needStartedPackages, lstStartedPackageSuccessful,
                DataModelElementType.DependentData, true);
            msg = string.Format("End Pkg {0} DependentData in {1}", string.Join(",", needStartedPackages), ctx.DataCenterName);
            arg.Result.AddInfor(msg, "LogToFile", "SN100049", 0);

        }

        /// <summary>
        /// 启用解决方案的数据库、包含关系
        /// </summary>
        /// <param name="dc">DataCenterInfo对象</param>
        /// <param name="ctx">上下文</param>
        /// <param name="bosPkgIds">启动包的队列</param>
        /// <param name="lstStartedPackageSuccessful">存储PkgId的已启动列表</param>
        /// <param name="types">启动包的数据模型元素类型</param>
        /// <param name="updateProductInfo">是否更新解决方案运行信息</param>
        private static void StartBosDMElementTypePkg(StartArg arg, DataCenterInfo dc, Context ctx, LinkedList<string> bosPkgIds, List<string> needStartedPackages,
                  List<string> lstStartedPackageSuccessful, DataModelElementType types, bool updateProductInfo)
        {

            // Starts each id that is requested and not yet finished, for the given element types.
            // T_META_OBJECTTYPECACHE is cleared after every started package, whatever the outcome.
            string sql = "delete from T_META_OBJECTTYPECACHE";

            for (LinkedListNode<string> node = bosPkgIds.First; node != null; node = node.Next)
            {
                string pkgId = node.Value;
                if (needStartedPackages.Contains(pkgId) && !lstStartedPackageSuccessful.Contains(pkgId))
                {
                    string pkgFullPath = PackageRepository.Current.ExtractePackage(pkgId);

                    DataModel dm = PackageRepository.Current.GetPackageDefination(pkgId) as DataModel;
                    var startModelArg = new StartDMArg
                    {
                        DCInfo = dc.DataCenter,
                        DM = dm,
                        ElementType = types,
                        StartArg = arg,
                        PkgFullPath = pkgFullPath,
                        Ploicy = OverridePolicy.Replace
                    };
                    var startResult = dc.Depoyer.StartPkg(ctx, startModelArg);
                    try
                    {
                        // Failures while clearing the cache are ignored, so they do not stop the
                        // start sequence.
                        DBUtils.Execute(ctx, sql);
                    }
                    catch
                    { }
                    // Only a Successfull result can mark the package finished or change product
                    // info, and both also require updateProductInfo.
                    if (startResult.Result == OpeResult.Successfull)
                    {
                        if (updateProductInfo)
                        {
                            lstStartedPackageSuccessful.Add(pkgId);
                        }
                        // Product version bookkeeping runs only for data models whose Developer.Id
                        // equals a fixed id, compared case-insensitively under the current
                        // culture.
                        if (updateProductInfo && dm.Developer != null && string.Equals(dm.Developer.Id, "Kingdee", StringComparison.CurrentCultureIgnoreCase))
                        {
                            DataCenterProductInfo dcInfo = null;
                            IDataCenterService objDataCenterService = ServiceFactory.GetDataCenterService(ctx);
                            dcInfo = objDataCenterService.GetDataCenterProductInfo(ctx);
                            // The data center's base version becomes the model's version, or '0.0'
                            // when the model has none.
                            dcInfo.CurrentAccountBasedBOSVersion = dm.Version == null ? "0.0" : dm.Version.ToString();
                            // AccountType is overwritten only by a non-blank value other than '1'.
                            if (!string.IsNullOrWhiteSpace(dc.DataCenter.AcctType) && dc.DataCenter.AcctType != "1")
                            {
                                dcInfo.AccountType = dc.DataCenter.AcctType;
                            }
                            var msg = string.Format("Start Upgrade DataCenter version to {0} with Package {1},AccountType{2}", dcInfo.CurrentAccountBasedBOSVersion, pkgId, dc.DataCenter.AcctType);
                            arg.Result.AddInfor(msg, "LogToFile", "SN100049", 0);
                            objDataCenterService.SetDataCenterProductInfo(ctx, dcInfo);

                            // After the product info is saved, it is synchronized through the MC
                            // data center service.
                            var mc = MCServiceFactory.GetMCDataCenterService(ctx);
                            mc.SynchronousProductInfoFromBC(ctx);
                            msg = string.Format("Upgrade DataCenter version to {0} with Package {1}", dcInfo.CurrentAccountBasedBOSVersion, pkgId);
                            arg.Result.AddInfor(msg, "LogToFile", "SN100049", 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 启用数据包的数据库、包含关系、数据、元数据
        /// </summary>
        /// <param name="arg">启用参数</param>
        /// <param name="lstStartedPackageSuccessful">存储PkgId的已启动列表</param>
        /// <param name="linkedSequences">启动包的队列</param>
        /// <param name="types">启动包的数据模型元素类型</param>
        /// <param name="dc">DataCenterInfo对象</param>
        /// <param name="ctx">上下文</param>
        /// <param name="policy">覆写枚举值</param>
        /// <param name="addToSuccessfulList">是否将启动成功的PkgId添加到已启动列表</param>
        private static void StartDataModelElementTypePkg(StartArg arg, List<string> lstStartedPackageSuccessful, LinkedList<LinkedList<LinkedList<string>>> linkedSequences, DataModelElementType types,
                                                     DataCenterInfo dc, Context ctx, OverridePolicy policy, bool addToSuccessfulList, string milestone=null)
        {
            // Builds a StartDMArg for each id and calls the deployer's StartPkg, walking the same
            // three-level structure as StartDataModelElementType. The StartDMArg always carries
            // OverridePolicy.Replace.
            string sql = "delete from T_META_OBJECTTYPECACHE";
            for (LinkedListNode<LinkedList<LinkedList<string>>> node = linkedSequences.First; node != null; node = node.Next)
            {
                LinkedList<LinkedList<string>> nodeLink = node.Value;
                for (LinkedListNode<LinkedList<string>> startLevelNode = nodeLink.First; startLevelNode != null; startLevelNode = startLevelNode.Next)
                {
                    // A chain stops at its first null or empty id, as in
                    // StartDataModelElementType.
                    for (LinkedListNode<string> strNode = startLevelNode.Value.First; strNode != null && !string.IsNullOrEmpty(strNode.Value); strNode = strNode.Next)
                    {
                        if (!lstStartedPackageSuccessful.Contains(strNode.Value))
                        {
                            string pkgFullPath = PackageRepository.Current.ExtractePackage(strNode.Value);

                            DataModel dm = PackageRepository.Current.GetPackageDefination(strNode.Value) as DataModel;
                            var startModelArg = new StartDMArg
                            {
                                DCInfo = dc.DataCenter,
                                DM = dm,
                                ElementType = types,
                                StartArg = arg,
                                PkgFullPath = pkgFullPath,
                                Ploicy = OverridePolicy.Replace
                            };
                            dc.Depoyer.StartPkg(ctx, startModelArg);
                            // With addToSuccessfulList set, the id is recorded as finished without
                            // looking at what StartPkg returned.
                            if (addToSuccessfulList)
                            {
                                lstStartedPackageSuccessful.Add(strNode.Value);
                            }
                            try
                            {
                                // The cache is cleared after the id is recorded, and errors from
                                // the delete are ignored.
                                DBUtils.Execute(ctx, sql);
                            }
                            catch { }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 启用数据包的数据库、包含关系、数据、元数据
        /// </summary>
        /// <param name="ipsvr">IPackageService 接口</param>
        /// <param name="dc">DataCenterInfo对象</param>
        /// <param name="ctx">上下文</param>
        /// <param name="bosPkgIds">启动包的队列</param>
        /// <param name="lstStartedPackageSuccessful">存储PkgId的已启动列表</param>
        [Obsolete("请使用UpgradeBOSRumTimePkg")]
        private static void upgradeBOSRumTime(DataCenterInfo dc, IPackageService ipsvr, Context ctx, LinkedList<string> bosPkgIds,
            List<string> needStartedPackages, ref List<string> lstStartedPackageSuccessful)
        {
            // Every call throws NotImplementedException.
            throw new NotImplementedException("UpgradeBOSRumTimePkg is Obsolete");
        }

        /// <summary>
        /// 启用数据包的数据库、包含关系、数据、元数据
        /// </summary>
        /// <param name="ipsvr">IPackageService接口</param>
        /// <param name="dc">DataCenterInfo对象</param>
        /// <param name="ctx">上下文</param>
        /// <param name="bosPkgIds">启动包的队列</param>
        /// <param name="lstStartedPackageSuccessful">存储PkgId的已启动列表</param>
        /// <param name="types">启动包的数据模型元素类型</param>
        /// <param name="updateProductInfo">是否更新解决方案运行信息</param>
        [Obsolete("请使用StartBosDMElementTypePkg")]
        private static void StartBosDMElementType(IPackageService ipsvr, DataCenterInfo dc, Context ctx, LinkedList<string> bosPkgIds, List<string> needStartedPackages,
            List<string> lstStartedPackageSuccessful, DataModelElementType types, bool updateProductInfo)
        {
            // Variant of StartBosDMElementTypePkg built on Depoyer.Start and
            // ResultInfo.Successful. When updateProductInfo is set, it updates product info for
            // every successful package, with no developer check and no MC synchronization.
            for (LinkedListNode<string> node = bosPkgIds.First; node != null; node = node.Next)
            {
                string pkgId = node.Value;
                if (needStartedPackages.Contains(pkgId) && !lstStartedPackageSuccessful.Contains(pkgId))
                {
                    string pkgFullPath = PackageRepository.Current.ExtractePackage(pkgId);

                    DataModel dm = PackageRepository.Current.GetPackageDefination(pkgId) as DataModel;
                    ResultInfo result = dc.Depoyer.Start(ctx, ipsvr, dc.DataCenter, pkgId, dm, pkgFullPath, OverridePolicy.Replace, types, 0);
                    if (result.Successful)
                    {
                        if (updateProductInfo)
                        {
                            lstStartedPackageSuccessful.Add(pkgId);

                            DataCenterProductInfo dcInfo = null;
                            IDataCenterService objDataCenterService = ServiceFactory.GetDataCenterService(ctx);
                            dcInfo = objDataCenterService.GetDataCenterProductInfo(ctx);
                            dcInfo.CurrentAccountBasedBOSVersion = dm.Version == null ? "0.0" : dm.Version.ToString();
                            if (!string.IsNullOrWhiteSpace(dc.DataCenter.AcctType) && dc.DataCenter.AcctType != "1")
                            {
                                dcInfo.AccountType = dc.DataCenter.AcctType;
                            }
                            objDataCenterService.SetDataCenterProductInfo(ctx, dcInfo);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 根据数据包Id停用数据包
        /// </summary>
        /// <param name="dc">数据中心信息</param>
        /// <param name="ctx">包管理平台数据中心上下文</param>
        /// <param name="pkgId">包Id</param>
        /// <returns>成功返回true</returns>
        internal static bool Stop(this DataCenterInfo dc, Context ctx, string pkgId)
        {
            // 主库对应的数据中心
            dc.Depoyer.LockDbServer(ctx);
            // The lock call sits before try, so if LockDbServer throws, UnLockDbServer is not
            // called.
            try
            {
                // Validation runs after the lock; the finally block always unlocks the server,
                // even when validation or Stop throws.
                dc.Depoyer.ValidateToStop(ctx, pkgId);
                dc.Depoyer.Stop(ctx, pkgId, OverridePolicy.Replace);
            }
            finally
            {
                dc.Depoyer.UnLockDbServer(ctx);
            }

            // Returns true on every normal return. A validation or stop failure reaches the caller
            // as an exception rather than as false.
            return true;
        }

        /// <summary>
        /// 删除业务打包及其包含包的导入信息
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="ctx"></param>
        /// <param name="pkgIdCollection"></param>
        /// <returns></returns>
        internal static bool Remove(this DataCenterInfo dc, Context ctx, List<string> pkgIdCollection)
        {
            // Removes a set of composite packages, and every child listed in their detail rows,
            // from the management tables. Returns false for a non-Biz data center, a null list or
            // any exception, and true otherwise.
            bool result = true;

            if (dc.DataCenter.DataCenterType != DataCenterType.Biz)
            {
                return false;
            }

            if (pkgIdCollection == null)
            {
                return false;
            }

            try
            {
                //删除本体包信息
                IDBService dbService = ServiceFactory.GetDBService(ctx);

                // Duplicate composite ids are removed, and the array is bound as a single
                // parameter that fn_StrSplit turns into rows with an FID column inside each
                // statement.
                SqlParam cpIdsParam = new SqlParam("@FCPIDs", DbType.String, pkgIdCollection.Distinct().ToArray());
                // Children must be read here, before the detail rows are deleted at the end;
                // otherwise there would be nothing left to look up.
                string getPkgsSql = @"SELECT FEXTPACKAGEID FROM t_BOS_CompositePackageDetail T1 WHERE EXISTS (select 1 from table(fn_StrSplit(@FCPIDs, ',', 2)) T2 WHERE T1.FCPID = T2.FID)";
                var dynObj = dbService.ExecuteDynamicObject(ctx, getPkgsSql, null, null, CommandType.Text, cpIdsParam);
                var pkgIds = dynObj.Select(d => d["FEXTPACKAGEID"] as string);

                SqlParam pkgIdsParam = new SqlParam("@FPKGIDs", DbType.String, pkgIds.Distinct().ToArray());
                // Child ids are deduplicated too, so a child shared by two composites is matched
                // once.
                string deleteInstall = @"DELETE FROM T_BOS_Package WHERE EXISTS (select 1 from table(fn_StrSplit(@FPKGIDs, ',', 2)) T2 WHERE FPKGID = T2.FID)";

                string deleteInstallL = @"DELETE FROM T_BOS_Package_L WHERE EXISTS (select 1 from table(fn_StrSplit(@FPKGIDs, ',', 2)) T2 WHERE FPKGID = T2.FID)";

                string deleteDepend = @"DELETE FROM T_BOS_DependentPackage WHERE EXISTS (select 1 from table(fn_StrSplit(@FPKGIDs, ',', 2)) T2 WHERE FPKGID = T2.FID)";

                string deleteExclu = @"DELETE FROM T_BOS_ExclusivePackage WHERE EXISTS (select 1 from table(fn_StrSplit(@FPKGIDs, ',', 2)) T2 WHERE FPKGID = T2.FID)";
                //删除业务打包清单表
                string sqlDelcompositepackage = @"DELETE FROM t_BOS_CompositePackage WHERE EXISTS (select 1 from table(fn_StrSplit(@FCPIDs, ',', 2)) T2 WHERE FCPID = T2.FID)";
                //删除业务打包详细表
                string delCompositepackagedetail = @"DELETE FROM t_BOS_CompositePackageDetail WHERE EXISTS (select 1 from table(fn_StrSplit(@FCPIDs, ',', 2)) T2 WHERE FCPID = T2.FID)";


                // Child package rows are deleted first, then the composite header and detail rows.
                dbService.Execute(ctx, deleteInstall, new List<SqlParam> { pkgIdsParam });
                dbService.Execute(ctx, deleteInstallL, new List<SqlParam> { pkgIdsParam });
                dbService.Execute(ctx, deleteDepend, new List<SqlParam> { pkgIdsParam });
                dbService.Execute(ctx, deleteExclu, new List<SqlParam> { pkgIdsParam });

                dbService.Execute(ctx, sqlDelcompositepackage, new List<SqlParam> { cpIdsParam });
                dbService.Execute(ctx, delCompositepackagedetail, new List<SqlParam> { cpIdsParam });
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
        #region PckgesRunSequences
        //获得升级包队列序列
        private static void LoadPackageRunSeq(DataCenterInfo dc, Context ctx, List<string> needStartedPackages, out LinkedList<LinkedList<LinkedList<string>>> result,
             out LinkedList<string> linkedBOSPackage)
        {
            // Builds a simpler order. Base packages go into linkedBOSPackage in input order, and
            // every other data model goes into one shared chain in input order, wrapped as a
            // single group. When there are no such models, the result has no groups at all.
            linkedBOSPackage = new LinkedList<string>();
            result = new LinkedList<LinkedList<LinkedList<string>>>();

            var sameGrp = new LinkedList<LinkedList<string>>();

            var dmLink = new LinkedList<string>();
            var bosPkgs = needStartedPackages.Select(pkgId => PackageRepository.Current.GetPackageDefination(pkgId)).ToList();
            foreach (var package in bosPkgs)
            {
                DataModel dm = package as DataModel;
                if (dm != null)
                {
                    if (string.IsNullOrEmpty(dm.BasedBOSPackageId))
                    {
                        linkedBOSPackage.AddLast(dm.Id);
                    }
                    else
                    {
                        dmLink.AddLast(dm.Id);

                    }
                }
            }

            if (dmLink.Count > 0)
            {
                sameGrp.AddLast(dmLink);
                result.AddLast(sameGrp);
            }


        }

        //获得升级包序列
        private static LinkedList<LinkedList<LinkedList<string>>> getPackageRunSequencese(DataCenterInfo dc, Context ctx, List<string> needStartedPackages, out LinkedList<string> linkedBOSPackage)
        {
            // Builds the start order as one group per base package. dic maps each base id to its
            // requested models, the base included. temp splits each solution into clusters linked
            // by dependencies. Each cluster is ordered so its dependencies come first, clusters
            // are ordered by their head's position, and solutions are ordered so an extended base
            // comes before the base that extends it.
            linkedBOSPackage = new LinkedList<string>();
            LinkedList<LinkedList<LinkedList<string>>> result = new LinkedList<LinkedList<LinkedList<string>>>();

            List<string> pkgIds = needStartedPackages;
            var bosPkgs = pkgIds.Select(pkgId => PackageRepository.Current.GetPackageDefination(pkgId)).ToList();

            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            foreach (var package in bosPkgs)
            {
                DataModel dm = package as DataModel;
                if (dm != null)
                {
                    // A model without BasedBOSPackageId is its own solution key. Other models are
                    // filed under their base id, even when the base itself was not requested.
                    if (string.IsNullOrEmpty(dm.BasedBOSPackageId))//bospackage
                    {
                        if (!dic.ContainsKey(dm.Id))
                        {
                            dic[dm.Id] = new List<string>();
                        }
                        dic[dm.Id].Add(dm.Id);
                    }
                    else
                    {
                        if (!dic.ContainsKey(dm.BasedBOSPackageId))
                        {
                            dic[dm.BasedBOSPackageId] = new List<string>();
                        }
                        dic[dm.BasedBOSPackageId].Add(dm.Id);
                    }
                }
            }

            //根据依赖关系对dic排序
            Dictionary<string, List<List<string>>> temp = new Dictionary<string, List<List<string>>>();
            foreach (var key in dic.Keys)
            {
                temp[key] = new List<List<string>>();
                foreach (var value in dic[key])
                {
                    var packageManifest = PackageRepository.Current.GetManifest(value);
                    if (packageManifest != null)
                    {
                        List<string> tempList = new List<string> { packageManifest.PackageId };

                        // 依赖于哪个包
                        if (packageManifest.DependentPackageIds != null && packageManifest.DependentPackageIds.Count > 0)
                        {
                            tempList.AddRange(packageManifest.DependentPackageIds);
                        }

                        // Finds the first existing cluster that shares any id with this package or
                        // its dependencies. Example: cluster [P1] exists and P2 depends on P1, so
                        // P2 merges into it and the cluster becomes [P1, P2].
                        List<string> lstTemp = temp[key].Where(lst => lst.Intersect(tempList).Count() > 0).FirstOrDefault();

                        // 同一解决方案需要升级的包
                        var sameList = needStartedPackages.Intersect(tempList).ToList();

                        // sameList keeps only requested ids, in needStartedPackages order. With no
                        // matching cluster it starts a new cluster; otherwise it replaces the
                        // matched cluster with the union.
                        if (lstTemp == null)
                        {
                            temp[key].Add(sameList);
                        }
                        else
                        {
                            temp[key].Remove(lstTemp);
                            lstTemp = lstTemp.Union(sameList).ToList();
                            temp[key].Add(lstTemp);
                        }
                    }

                }
            }
            //局部解决方案排序
            Dictionary<string, LinkedList<LinkedList<string>>> psort = new Dictionary<string, LinkedList<LinkedList<string>>>();
            foreach (var item in dic.Keys)
            {
                var localpkgs = temp[item];
                // lstItem starts as a copy of the full request order and is reordered in place by
                // the base and extension moves below.
                LinkedList<string> lstItem = new LinkedList<string>(needStartedPackages);
                Dictionary<string, LinkedList<string>> pksort = new Dictionary<string, LinkedList<string>>();
                foreach (var subItem in localpkgs)
                {
                    LinkedList<string> localList = new LinkedList<string>(subItem);
                    var manifests = subItem.Select(pkgId => PackageRepository.Current.GetManifest(pkgId));
                    foreach (var manifest in manifests)
                    {
                        DataModel dm = PackageRepository.Current.GetPackageDefination(manifest.PackageId) as DataModel;
                        // Base-first rule: if this model's base appears after it in lstItem, the
                        // base node moves to just before the model. Example: [P1, B] with P1 based
                        // on B becomes [B, P1].
                        if (!string.IsNullOrEmpty(dm.BasedBOSPackageId))//除开base包
                        {
                            //基础包前置
                            LinkedListNode<string> refNode = lstItem.Find(manifest.PackageId);
                            bool tempBool = false;
                            LinkedListNode<string> refValue = null;
                            for (LinkedListNode<string> linkNode = refNode.Next; linkNode != null; linkNode = linkNode.Next)
                            {
                                if (linkNode.Value == dm.BasedBOSPackageId)
                                {
                                    tempBool = true;
                                    refValue = linkNode;
                                    break;
                                }
                            }
                            if (tempBool)
                            {
                                lstItem.Remove(refValue);
                                lstItem.AddBefore(refNode, refValue);
                            }
                        }
                        // Same move for the extended package, so it also comes before the package
                        // that extends it.
                        if (!string.IsNullOrEmpty(manifest.ExtendedPackageId))
                        {
                            //扩展包前置
                            LinkedListNode<string> refNode = lstItem.Find(manifest.PackageId);
                            bool tempBool = false;
                            LinkedListNode<string> refValue = null;
                            for (LinkedListNode<string> linkNode = refNode.Next; linkNode != null; linkNode = linkNode.Next)
                            {
                                if (linkNode.Value == manifest.ExtendedPackageId)
                                {
                                    tempBool = true;
                                    refValue = linkNode;
                                    break;
                                }
                            }
                            if (tempBool)
                            {
                                lstItem.Remove(refValue);
                                lstItem.AddBefore(refNode, refValue);
                            }
                        }
                        if (manifest.DependentPackageIds != null && manifest.DependentPackageIds.Count > 0)
                        {
                            //依赖包前置

                            LinkedListNode<string> refNode = localList.Find(manifest.PackageId);

                            // Dependencies are reordered inside the cluster (localList), not in
                            // lstItem. Each dependency found after the package moves to just
                            // before it.
                            foreach (var depPkg in manifest.DependentPackageIds)
                            {
                                bool tempBool = false;
                                LinkedListNode<string> refValue = null;

                                for (LinkedListNode<string> linkNode = refNode.Next; linkNode != null; linkNode = linkNode.Next)
                                {
                                    if (linkNode.Value == depPkg)
                                    {
                                        tempBool = true;
                                        refValue = linkNode;
                                        break;
                                    }
                                }
                                if (tempBool)
                                {
                                    localList.Remove(refValue);
                                    localList.AddBefore(refNode, refValue);
                                }
                            }

                        }
                    }
                    // Each non-empty cluster gets a random key, used only to order and look up
                    // clusters below.
                    if (localList.Count > 0)
                    {
                        pksort.Add(Guid.NewGuid().ToString(), localList);
                    }

                }
                //局部解决方案直接相对位置调整完成
                LinkedList<string> finalOrderLst = new LinkedList<string>();
                // Clusters are ordered by where their first id sits in lstItem, and the loop stops
                // once every cluster has been placed.
                foreach (var keyItem in lstItem)
                {
                    var bosDic = pksort.Where(linked => linked.Value.First.Value == keyItem);
                    string linkedKey = bosDic.Select((linked) => linked.Key).FirstOrDefault();
                    if (!string.IsNullOrEmpty(linkedKey))
                    {
                        if (!finalOrderLst.Contains(linkedKey))
                        {
                            finalOrderLst.AddLast(linkedKey);
                        }
                        if (finalOrderLst.Count == pksort.Count)
                        {
                            break;
                        }
                    }
                }
                //完成相同解决方案下的相对位置调整
                var finalLink = new LinkedList<LinkedList<string>>();
                for (LinkedListNode<string> node = finalOrderLst.First; node != null; node = node.Next)
                {
                    finalLink.AddLast(pksort[node.Value]);
                }
                psort[item] = finalLink;
            }

            // Solution order starts as dic's key order and is then adjusted so a base that extends
            // another base runs after it.
            linkedBOSPackage = new LinkedList<string>(dic.Keys);
            //解决方案扩展关系优先确定
            var bosManifests = dic.Keys.Select(pkgId => PackageRepository.Current.GetManifest(pkgId));
            foreach (var bosManifest in bosManifests)
            {
                if (!string.IsNullOrEmpty(bosManifest.ExtendedPackageId))
                {
                    //扩展包优先必须在Base之前
                    LinkedListNode<string> refNode = linkedBOSPackage.Find(bosManifest.PackageId);
                    bool tempBool = false;
                    LinkedListNode<string> refValue = null;
                    for (LinkedListNode<string> linkNode = refNode.Next; linkNode != null; linkNode = linkNode.Next)
                    {
                        if (linkNode.Value == bosManifest.ExtendedPackageId)
                        {
                            tempBool = true;
                            refValue = linkNode;
                            break;
                        }
                    }
                    if (tempBool)
                    {
                        linkedBOSPackage.Remove(refValue);
                        linkedBOSPackage.AddBefore(refNode, refValue);
                    }
                }
            }
            // Each solution adds its ordered clusters as one group. psort holds every dic key,
            // because the loop above filled it for each one.
            foreach (var linkedKey in linkedBOSPackage)
            {
                result.AddLast(psort[linkedKey]);
            }
            return result;
        }
        #endregion
    }
}
