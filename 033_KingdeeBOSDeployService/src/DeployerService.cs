/*
 * Keeps the list of application server hosts held in KDEnvironment and prepares the
 * installed-package schema before packages are applied. GetAllAppServerHosts maps
 * KDEnvironment.Current.WebServers into new AppServerHost objects, loading the environment first
 * if none is in memory. SetAllAppServerHosts reloads, clears, refills and saves that same
 * WebServers list, so the two methods round-trip the same seven host fields through WebHost.
 * InitializeDCBeforeApplyPackage gathers DDL from CreateInstallPackageSqls and its helper lists
 * and runs it in one ExecuteBatch call. Each statement that CreateInstallPackageSqls adds directly
 * is guarded by an IF EXISTS or IF NOT EXISTS test against the KSQL catalog views, so rerunning it
 * on a prepared database skips work already done.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.MC.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Package.ProductModel;
using Kingdee.BOS.Util;
using ResultInfo = Kingdee.BOS.BusinessEntity.ResultInfo;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.DeployService
{
    public partial class DeployerService : Kingdee.BOS.Contracts.IPackageService, Kingdee.BOS.MC.Contracts.IPackageService
    {
        internal const int ACTIONTYPE_START = 0;
        internal const int ACTIONTYPE_UPGRADE = 1;

        /// <summary>
        /// Static, so one queue is shared by every DeployerService instance in the process, and
        /// ConcurrentQueue lets threads enqueue and dequeue without extra locking.
        /// </summary>
        private static ConcurrentQueue<string> updateCacheQueue = new ConcurrentQueue<string>();

        /// <summary>
        /// Builds a new list of new AppServerHost objects, so editing the returned hosts does not
        /// change KDEnvironment; call SetAllAppServerHosts to write changes back.
        /// </summary>
        public List<AppServerHost> GetAllAppServerHosts(Context mgCtx)
        {
            // Load runs only when Current is null, so an environment already in memory is read as
            // it stands rather than reloaded.
            if (KDEnvironment.Current == null)
            {
                KDEnvironment.Load();
            }
            // One AppServerHost is produced per WebHost, in WebServers order; WebHost.Type is
            // copied into HostType, which SetAllAppServerHosts maps back the other way.
            return (from c in KDEnvironment.Current.WebServers
                    select new AppServerHost
                    {
                        HostName = c.HostName,
                        HostType = c.Type,
                        Ip = c.Ip,
                        LocalAppDirectory = c.LocalAppDirectory,
                        ManagementServiceURL = c.ManagementServiceURL,
                        ProxyManagementServiceURL = c.ProxyManagementServiceURL,
                        BussinessSite = c.BussinessSite
                    }).ToList<AppServerHost>();
        }
        /// <summary>
        /// Passes only hostId on to PackageDeployer.GetSiteInfoInHost; the result is returned
        /// unchanged.
        /// </summary>
        public List<SiteInfo> GetAppServerHostSiteInfo(Context mgCtx, string hostId)
        {
            return PackageDeployer.GetSiteInfoInHost(hostId);
        }
        /// <summary>
        /// Must run before a package is applied, because the package tables and columns the SQL
        /// creates have to exist by then.
        /// </summary>
        public void InitializeDCBeforeApplyPackage(Context ctx)
        {
            IDataCenterService dataCenterService = ServiceFactory.GetDataCenterService(ctx);
            Context managementDataCenterContext = dataCenterService.GetManagementDataCenterContext();
            // The DB service is obtained for the management data center context, while
            // ExecuteBatch below receives the caller's ctx.
            IDBService dBService = ServiceFactory.GetDBService(managementDataCenterContext);
            // The order of this list matters: each table is created before the constraints,
            // indexes and added columns that refer to it.
            List<string> list = this.CreateInstallPackageSqls();
            // Split-function statements are added only when the database type value is 2, 7 or 8,
            // and they are appended last, after all install statements.
            if (ctx.DatabaseType == (DatabaseType)2 || ctx.DatabaseType == (DatabaseType)7 || ctx.DatabaseType == (DatabaseType)8)
            {
                list.AddRange(GetSplitFuncSql());
            }
            // Every statement goes to the database in a single batch call; any failure it raises
            // reaches the caller, since nothing here catches it.
            dBService.ExecuteBatch(ctx, list);
        }
        /// <summary>
        /// Replaces the whole host list rather than merging with it: hosts missing from appHosts
        /// are dropped, and an empty list clears every web server and saves that. Errors are logged
        /// and reported through the returned ResultInfo instead of being thrown.
        /// </summary>
        public ResultInfo SetAllAppServerHosts(List<AppServerHost> appHosts)
        {
            ResultInfo resultInfo = new ResultInfo();
            try
            {
                // The environment is loaded before Clear, so the list that gets cleared and
                // refilled is the freshly loaded one rather than stale in-memory state.
                KDEnvironment.Load(true);
                // If appHosts is null, GetEnumerator throws after this Clear; the catch below
                // handles it, Save is skipped, and only the in-memory list is left empty.
                KDEnvironment.Current.WebServers.Clear();
                using (List<AppServerHost>.Enumerator enumerator = appHosts.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        AppServerHost appServerHost = enumerator.Current;
                        // Ip is copied from AppServerHost, so a host written here is saved
                        // with the Ip that GetAllAppServerHosts reads back.
                        WebHost item = new WebHost
                        {
                            HostName = appServerHost.HostName,
                            Ip = appServerHost.Ip,
                            LocalAppDirectory = appServerHost.LocalAppDirectory,
                            ManagementServiceURL = appServerHost.ManagementServiceURL,
                            ProxyManagementServiceURL = appServerHost.ProxyManagementServiceURL,
                            Type = appServerHost.HostType,
                            BussinessSite = appServerHost.BussinessSite
                        };
                        KDEnvironment.Current.WebServers.Add(item);
                    }
                }
                // Save runs only after every host has been added, so an exception partway through
                // leaves the saved environment as it was, although the in-memory list has already
                // changed.
                KDEnvironment.Save();
                // This is the only place Successful is set, so any exception leaves it at its
                // default value.
                resultInfo.Successful = true;
            }
            catch (Exception ex)
            {
                // The exception itself is passed only to the log; callers receive just this fixed
                // message.
                resultInfo.Message = "KDEnvironment file set AppServerHosts is error.";
                Logger.Error("BOS", "KDEnvironment file set AppServerHosts is error.", ex);
            }
            return resultInfo;
        }
        /// <summary>
        /// Builds the schema statements in dependency order: installed-package tables, their
        /// localized and item tables, history tables and state tables, then helper lists and
        /// further tables. It returns a mutable list so that InitializeDCBeforeApplyPackage can
        /// append more statements.
        /// </summary>
        private List<string> CreateInstallPackageSqls()
        {
            List<string> list = new List<string>();
            // The table is created with only FPKGID and FDATE. The column checks that follow then
            // add FVERSION, FISVID and FDEVCODE, so a table created earlier with just these two
            // columns ends up with the same shape as a new one.
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_INSTALLEDPACKAGE') \r\n                 CREATE TABLE T_BOS_INSTALLEDPACKAGE (\r\n                FPKGID VARCHAR(36) NOT NULL,\r\n                FDATE DATETIME\r\n                )");
            // The primary key is added by its own guarded statement, so an existing table that has
            // no key still gets one, and a rerun skips it by constraint name.
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_INSTALLEDPACKAGE') ALTER TABLE T_BOS_INSTALLEDPACKAGE  ADD CONSTRAINT PK_BOS_INSTALLEDPACKAGE PRIMARY KEY CLUSTERED  (FPKGID)");
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLEDPACKAGE' AND KSQL_COL_NAME IN ('FVERSION')) \r\n                 ALTER TABLE T_BOS_INSTALLEDPACKAGE ADD (FVERSION VARCHAR(20) DEFAULT '0.0.0.0' NOT NULL )");
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLEDPACKAGE' AND KSQL_COL_NAME IN ('FISVID')) \r\n                 ALTER TABLE T_BOS_INSTALLEDPACKAGE ADD (FISVID VARCHAR(36) DEFAULT '' NOT NULL )");
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLEDPACKAGE' AND KSQL_COL_NAME IN ('FDEVCODE')) \r\n                 ALTER TABLE T_BOS_INSTALLEDPACKAGE ADD (FDEVCODE VARCHAR(4) DEFAULT '' NOT NULL )");
            // Localized rows are keyed by FPKID and point to their package through FPKGID, which
            // the index two statements below covers.
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_INSTALLEDPACKAGE_L') \r\n                CREATE TABLE T_BOS_INSTALLEDPACKAGE_L (\r\n                FPKID VARCHAR(36) NOT NULL,\r\n                FPKGID VARCHAR(36) NOT NULL,\r\n                FLOCALEID INT NOT NULL,\r\n                FNAME NVARCHAR(160),\r\n                FDESCRIPTION NVARCHAR(510)\r\n                )");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_INSTALLEDPACKAGE_L') ALTER TABLE T_BOS_INSTALLEDPACKAGE_L  ADD CONSTRAINT PK_BOS_INSTALLEDPACKAGE_L PRIMARY KEY CLUSTERED  (FPKID)");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_INSTALLEDPKG_L_FPKGID') CREATE INDEX IDX_BOS_INSTALLEDPKG_L_FPKGID ON  T_BOS_INSTALLEDPACKAGE_L  (FPKGID)");
            // Item rows record a result per installed item; FRESULT defaults to '1', and FPKGID,
            // FRESULT, FISVID, FNUMBER and FTYPE each get their own guarded index.
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_InstalledItem') \r\n                CREATE TABLE T_BOS_INSTALLEDITEM (\r\n                FID VARCHAR(36) NOT NULL,\r\n                FPKGID VARCHAR(36) NOT NULL,\r\n                FISVID VARCHAR(36) NOT NULL,\r\n                FPKGVER VARCHAR(36) NOT NULL,\r\n                FNUMBER NVARCHAR(100) NOT NULL,\r\n                FTYPE  VARCHAR(10) NOT NULL,\r\n                FNAME NVARCHAR(100),\r\n                FVERSION VARCHAR(50),\r\n                FHASHVALUE VARCHAR(100),\r\n                FBATCHNUM VARCHAR(100),\r\n                FDATE DATETIME,\r\n                FRESULT CHAR(1) DEFAULT '1' NOT NULL,\r\n                FRESULTDESC NVARCHAR(2000)\r\n                )");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_InstalledItem') ALTER TABLE T_BOS_InstalledItem  ADD CONSTRAINT PK_BOS_InstalledItem PRIMARY KEY CLUSTERED  (FID)");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_InstalledItem_FPKGID') CREATE INDEX IDX_BOS_InstalledItem_FPKGID ON T_BOS_InstalledItem ( FPKGID );");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_InstalledItem_FRESULT') CREATE INDEX IDX_BOS_InstalledItem_FRESULT ON T_BOS_InstalledItem ( FRESULT );");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_InstalledItem_FISVID') CREATE INDEX IDX_BOS_InstalledItem_FISVID ON T_BOS_InstalledItem ( FISVID );");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_InstalledItem_FNumber') CREATE INDEX IDX_BOS_InstalledItem_FNumber ON T_BOS_InstalledItem ( FNUMBER );");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_BOS_InstalledItem_FTYPE') CREATE INDEX IDX_BOS_InstalledItem_FTYPE ON T_BOS_InstalledItem ( FTYPE );");
            // FPKGTYPE is added after the item table's statements, but it runs against
            // T_BOS_INSTALLEDPACKAGE, which the first statement has already ensured exists.
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLEDPACKAGE' AND KSQL_COL_NAME IN ('FPKGTYPE')) \r\n                 ALTER TABLE T_BOS_INSTALLEDPACKAGE ADD (FPKGTYPE VARCHAR(36) DEFAULT ' ' NOT NULL )");
            // The history table is created with its full column set; only FPATCHID is added
            // afterwards by a separate column check.
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_INSTALLEDPACKAGEHIS') \r\n                 CREATE TABLE T_BOS_INSTALLEDPACKAGEHIS (\r\n                 FID VARCHAR(36) DEFAULT ' ' NOT NULL,\r\n                 FPKGID VARCHAR(36) DEFAULT ' ' NOT NULL,\r\n                 FDATE DATETIME,\r\n                 FVERSION VARCHAR(20) DEFAULT '0.0.0.0' NOT NULL,\r\n                 FISVID VARCHAR(36) DEFAULT ' ' NOT NULL,\r\n                 FDEVCODE VARCHAR(4) DEFAULT ' ' NOT NULL,\r\n                 FPKGTYPE VARCHAR(36) DEFAULT ' ' NOT NULL\r\n                )");
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BOS_INSTALLEDPACKAGEHIS' AND KSQL_COL_NAME IN ('FPATCHID')) \r\n                 ALTER TABLE T_BOS_INSTALLEDPACKAGEHIS ADD (FPATCHID VARCHAR(50) DEFAULT '' NOT NULL )");
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_INSTALLEDPACKAGEHIS_L') \r\n                CREATE TABLE T_BOS_INSTALLEDPACKAGEHIS_L (\r\n                FID VARCHAR(36) DEFAULT ' ' NOT NULL,\r\n                FPKID VARCHAR(36) DEFAULT ' ' NOT NULL,\r\n                FPKGID VARCHAR(36) DEFAULT ' ' NOT NULL,\r\n                FLOCALEID INT DEFAULT 2052 NOT NULL,\r\n                FNAME NVARCHAR(160),\r\n                FDESCRIPTION NVARCHAR(510)\r\n                )");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_INSTALLEDPACKAGEHIS') ALTER TABLE T_BOS_INSTALLEDPACKAGEHIS  ADD CONSTRAINT PK_BOS_INSTALLEDPACKAGEHIS PRIMARY KEY CLUSTERED  (FID)");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_INSTALLEDPACKAGEHIS_L') ALTER TABLE T_BOS_INSTALLEDPACKAGEHIS_L  ADD CONSTRAINT PK_BOS_INSTALLEDPACKAGEHIS_L PRIMARY KEY CLUSTERED  (FPKID)");
            // The next two tables are created first, and their primary keys are added afterwards,
            // each by a guarded ALTER statement.
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_REQUAIRPACKAGESTATE') \r\n                CREATE TABLE T_BOS_REQUAIRPACKAGESTATE (\r\n                FID VARCHAR(36) DEFAULT ' ' NOT NULL,\r\n                FLASTINSTALLTIME DATETIME,\r\n                FVERSION VARCHAR(36),\r\n                FPACKAGEINITDATETIME DATETIME,\r\n                FCOMVERSION VARCHAR(36),\r\n                FCOMINITDATETIME DATETIME\r\n                )");
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_REQUAIRCOMPONENT') \r\n                CREATE TABLE T_BOS_REQUAIRCOMPONENT (\r\n                FID VARCHAR(36) DEFAULT ' ' NOT NULL,\r\n                FDEPLOY VARCHAR(36),\r\n                FOUTPUTPATH NVARCHAR(1000),\r\n                FHASHCODE VARCHAR(100),\r\n                FLASTWRITETIME DATETIME,\r\n                FACTIONTYPE VARCHAR(36),\r\n                FRESOURCETYPE VARCHAR(36),\r\n                FDOWNLOADPATH NVARCHAR(1000),\r\n                FRESOURCEID VARCHAR(36),\r\n                FNAME NVARCHAR(255)\r\n                )");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_REQUAIRCOMPONENT') ALTER TABLE T_BOS_REQUAIRCOMPONENT  ADD CONSTRAINT PK_BOS_REQUAIRCOMPONENT PRIMARY KEY CLUSTERED  (FID)");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_REQUAIRPACKAGESTATE') ALTER TABLE T_BOS_REQUAIRPACKAGESTATE  ADD CONSTRAINT PK_BOS_REQUAIRPACKAGESTATE PRIMARY KEY CLUSTERED  (FID)");
            // The helper lists are spliced in at this point, so their statements run after all the
            // tables above and before the secret-key table below.
            list.AddRange(this.GetMetaServicePluginSql());
            list.AddRange(GetMetaObjectTypeExSql());
            list.AddRange(DeployerService.GetApmMonitorSql());
            list.AddRange(DeployerService.GetFormEnumAlterSQL());
            // The secret-key table gets its primary key from the next, separately guarded
            // statement, as in the other tables.
            list.Add("\r\n                 IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_SECRETKEY') \r\n                     CREATE TABLE T_BOS_SECRETKEY (\r\n                    FID VARCHAR(50) NOT NULL,\r\n                    FSECRETKEY VARCHAR(1000) DEFAULT ' ' NOT NULL,\r\n                    FCREATEDATE DATETIME,\r\n                    FENCRYPTTYPE INT DEFAULT 0 NOT NULL,\r\n                    FROOTSECRETKEY VARCHAR(1000) DEFAULT ' ' NOT NULL,\r\n                    FSECRETFILE VARCHAR(1000) DEFAULT ' ' NOT NULL,\r\n                    FENABLEIV CHAR(1) DEFAULT 1 NOT NULL\r\n                    );");
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_SECRETKEY')\r\n                ALTER TABLE T_BOS_SECRETKEY ADD CONSTRAINT PK_BOS_SECRETKEY PRIMARY KEY CLUSTERED  (FID)");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_ESENTITYCFG') \r\n                               CREATE TABLE T_BOS_ESENTITYCFG (\r\n                                   FID\tVARCHAR(36) NOT NULL,\r\n                                   FOBJECTTYPEID\tVARCHAR(36) NOT NULL,\r\n                                   FLOGTABLENAME\tNVARCHAR(60) NOT NULL,\r\n                                   FLASTSYNBEGINTIME\tDATETIME,\r\n                                   FLASTSYNENDTIME\tDATETIME,\r\n                                   FISENABLE\tCHAR(1)  DEFAULT ' ',\r\n                                   FSYNSTATUS\tCHAR(1) DEFAULT ' ',\r\n                                   FISSYSPRESET\tCHAR(1) DEFAULT '0'\r\n                              )");
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_ESENTITYCFG')\r\n                 ALTER TABLE T_BOS_ESENTITYCFG ADD CONSTRAINT PK_BOS_ESENTITYCFG PRIMARY KEY CLUSTERED  (FID)");
            // The nested checks change T_BD_PRODUCTMODEL only if that table already exists; FTYPE
            // is added as a nullable INT without a default, so existing rows get NULL.
            list.Add("\r\n          IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BD_PRODUCTMODEL') \r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BD_PRODUCTMODEL' AND KSQL_COL_NAME IN ('FTYPE')) \r\n                    ALTER TABLE T_BD_PRODUCTMODEL ADD (FTYPE INT );");
            list.AddRange(GetSingleTypeBaseSql());
            list.AddRange(GetCVPMJKISql());
            list.AddRange(GetCVPMkSql());
            // Like the product-model statement, this adds FDESCRIPTION only to an existing table;
            // the NOT NULL column gets a DEFAULT of ' ' to fill existing rows.
            list.Add("IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_MDL_FORMVALIDATIONTYPE_L') \r\n IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_MDL_FORMVALIDATIONTYPE_L' AND KSQL_COL_NAME IN ('FDESCRIPTION')) \r\n ALTER TABLE T_MDL_FORMVALIDATIONTYPE_L ADD (FDESCRIPTION VARCHAR(2000) DEFAULT ' ' NOT NULL );");
            // The bill-code-rule statements are the last ones added before the list is returned.
            list.AddRange(GetBillCodeRuleSql());
            return list;
        }
        /// <summary>
        /// Builds five p_AlterColumn calls that set ISV id columns across the package tables to
        /// VARCHAR(100), each with its own nullability. Unlike the install statements, these carry
        /// no existence check of their own.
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
        /// <summary>
        /// Adds the table for form meta-service plugin classes, with FSEQ defaulting to 1, together
        /// with its guarded primary key on FID.
        /// </summary>
        private List<string> GetMetaServicePluginSql()
        {
            List<string> list = new List<string>();
            list.Add("\r\n                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_META_FORMMETASERVICEPLUGIN') \r\n                 CREATE TABLE T_META_FORMMETASERVICEPLUGIN (\r\n                FID VARCHAR(36) NOT NULL,\r\n                FOBJECTID VARCHAR(40) NOT NULL,\r\n                FCLASSNAME VARCHAR(300) NOT NULL,\r\n                FSEQ INT DEFAULT 1\r\n                )");
            list.Add("IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_FORMMETASERVICEPLUGIN') ALTER TABLE T_META_FORMMETASERVICEPLUGIN  ADD CONSTRAINT PK_FORMMETASERVICEPLUGIN PRIMARY KEY CLUSTERED  (FID)");
            return list;
        }
        /// <summary>
        /// Creates the APM data-monitor map, keyed by FFORMID; its table-name columns default to '
        /// ' and FENABLED defaults to '0'.
        /// </summary>
        private static List<string> GetApmMonitorSql()
        {
            return new List<string>
            {
                "\r\n                 IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_APM_DATAMONITORMAP') \r\n                    CREATE TABLE T_APM_DATAMONITORMAP (\r\n                    FFORMID VARCHAR(40) NOT NULL,\r\n                    FWHOLETABLENAME VARCHAR(40) DEFAULT ' ' NOT NULL,\r\n                    FDIFFTABLENAME VARCHAR(40) DEFAULT ' ' NOT NULL,\r\n                    FENABLED CHAR(1) DEFAULT '0' NOT NULL)",
                "IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_APM_DATAMONITORMAP') ALTER TABLE T_APM_DATAMONITORMAP  ADD CONSTRAINT PK_APM_DATAMONITORMAP PRIMARY KEY CLUSTERED (FFORMID)"
            };
        }
        /// <summary>
        /// Adds FISSYSPRESET to the form enum item table, defaulting to '0' for existing rows, but
        /// only when that table already exists.
        /// </summary>
        private static List<string> GetFormEnumAlterSQL()
        {
            return new List<string>
            {
                "IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_META_FORMENUMITEM') \r\n                  IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_META_FORMENUMITEM' AND KSQL_COL_NAME IN ('FISSYSPRESET')) \r\n                    ALTER TABLE T_META_FORMENUMITEM ADD (FISSYSPRESET CHAR(1) DEFAULT '0' NOT NULL ) "
            };
        }
    }
}
