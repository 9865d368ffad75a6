/*
 * Builds SQL scripts and runs package, site and logging operations for deployment. The Get...Sql
 * helpers return ordered lists of DDL statements for a caller to run. Each statement is guarded by
 * an existence check against KSQL_USERTABLES, KSQL_CONSTRAINTS or KSQL_USERCOLUMNS, so running a
 * list again changes nothing already in place. The public members build the startup package list
 * from PackageRepository manifests, read file-server and web-server settings from KDEnvironment,
 * and start or stop those web servers. Installation log calls are passed through to
 * PackageDeployerLogHelper. Initialize sets up KDEnvironment from the context's database host,
 * which StopSite and StartSite rely on because they read KDEnvironment.Current without loading it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Data;
using Kingdee.BOS.Package.ProductModel;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App;
using Kingdee.BOS.DeployService.Contract;

namespace Kingdee.BOS.DeployService
{
    public partial class DeployerService : Kingdee.BOS.Contracts.IPackageService, Kingdee.BOS.MC.Contracts.IPackageService
    {
        /// <summary>
        /// Returns two statements: the first creates T_BAS_SINGLETYPEBASE when it is absent, and
        /// the second adds its clustered primary key on FID when the constraint is absent.
        /// </summary>
        private static List<string> GetSingleTypeBaseSql()
        {
            // The key statement alters the table, so it only works after the create statement; the
            // list order keeps creation first, and whoever runs the list must keep that order.
            List<string> result = new List<string> { 
                @"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_SINGLETYPEBASE') 
                 CREATE TABLE T_BAS_SINGLETYPEBASE (
                FID VARCHAR(36) NOT NULL,
                FISSYSPRESET CHAR(1) DEFAULT '0' NOT NULL,
                FCREATORID INT DEFAULT 0 NOT NULL,
                FCREATEDATE DATETIME
                );",
                @"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_T_BAS_SINGLETYPEBASE') ALTER TABLE T_BAS_SINGLETYPEBASE  ADD CONSTRAINT PK_T_BAS_SINGLETYPEBASE PRIMARY KEY CLUSTERED (FID)"
            };

            return result;
        }

        /// <summary>
        /// Creates three tables when they are absent and gives each a clustered primary key:
        /// T_META_OBJECTTYPE_E on FID, T_META_OBJECTTYPENAMEEX on FENTRYID, and
        /// T_META_OBJECTTYPENAMEEX_L on FPKID.
        /// </summary>
        private List<string> GetMetaObjectTypeExSql()
        {
            // Each CREATE is followed at once by the ALTER for the same table, so the statements
            // must run in list order. FPKID defaults to NEWID(), so rows inserted into the _L
            // table without a key still receive one.
            return new List<string> {
                @"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_META_OBJECTTYPE_E') 
                CREATE TABLE T_META_OBJECTTYPE_E (
                FID VARCHAR(36) DEFAULT '' NOT NULL,
                FSEQ INT DEFAULT 0 NOT NULL
                )",
                @"
                IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_META_OBJECTTYPE_E')
                ALTER TABLE T_META_OBJECTTYPE_E ADD CONSTRAINT PK_META_OBJECTTYPE_E PRIMARY KEY CLUSTERED  (FID)",
                @"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_META_OBJECTTYPENAMEEX') 
                CREATE TABLE T_META_OBJECTTYPENAMEEX (
                FENTRYID VARCHAR(36) DEFAULT ' ' NOT NULL,
                FID VARCHAR(36) DEFAULT ' ' NOT NULL
                )",
                @"
                IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_META_OBJECTTYPENAMEEX')
                ALTER TABLE T_META_OBJECTTYPENAMEEX ADD CONSTRAINT PK_META_OBJECTTYPENAMEEX PRIMARY KEY CLUSTERED  (FENTRYID)",
                @"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_META_OBJECTTYPENAMEEX_L') 
                CREATE TABLE T_META_OBJECTTYPENAMEEX_L (
                FPKID VARCHAR(36) DEFAULT NEWID() NOT NULL,
                FENTRYID VARCHAR(36) DEFAULT '' NOT NULL,
                FLOCALEID INT DEFAULT 0 NOT NULL,
                FNAMEEX NVARCHAR(255) DEFAULT ''
                )",
                @"
                IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_META_OBJECTTYPENAMEEX_L')
                ALTER TABLE T_META_OBJECTTYPENAMEEX_L ADD CONSTRAINT PK_META_OBJECTTYPENAMEEX_L PRIMARY KEY CLUSTERED  (FPKID)"
            };
        }

        /// <summary>
        /// Creates T_BOS_CVPMKFIELDS, T_BOS_CVPMKSCHEME and T_BOS_CVPMKTYPE when they are absent,
        /// then adds one clustered primary key to each when that constraint is absent.
        /// </summary>
        private static List<string> GetCVPMkSql()
        {
            // The three creates come first and the three key statements follow, so every table
            // exists before any ALTER refers to it. T_BOS_CVPMKSCHEME is keyed on FSCHEMEID rather
            // than FID, and its FID column carries no key here.
            List<string> result = new List<string> {
                    @"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_CVPMKFIELDS') 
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
                    );",
                    @"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_CVPMKSCHEME') 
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
                     );",
                    @"IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_CVPMKTYPE') 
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
                    );",
                    @"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_CVPMKFIELDS') ALTER TABLE T_BOS_CVPMKFIELDS  ADD CONSTRAINT PK_BOS_CVPMKFIELDS PRIMARY KEY CLUSTERED (FID)",
                    @"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_CVPMKSCHEME') ALTER TABLE T_BOS_CVPMKSCHEME  ADD CONSTRAINT PK_BOS_CVPMKSCHEME PRIMARY KEY CLUSTERED (FSCHEMEID)",
                    @"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_BOS_CVPMKTYPE') ALTER TABLE T_BOS_CVPMKTYPE  ADD CONSTRAINT PK_BOS_CVPMKTYPE PRIMARY KEY CLUSTERED (FID)"
            };

            return result;
        }
        /// <summary>
        /// Creates T_BOS_CVPMJKI, T_BOS_CVPMJFORMSET and T_BOS_CVPPRIVATEFIELDRELATION when they
        /// are absent and keys each on FID. All creates run before the key statements.
        /// </summary>
        private static List<string> GetCVPMJKISql()
        {
            // The key for T_BOS_CVPPRIVATEFIELDRELATION is named PK_T_BOS_CVPPRIVATEFIELDREL. The
            // existence check and the ADD CONSTRAINT use that same name, so a second run finds it
            // and skips the statement.
            List<string> result = new List<string> {
                @"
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
                ",
                
                @"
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
                ",
                @"
                IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BOS_CVPPRIVATEFIELDRELATION') 
                 CREATE TABLE T_BOS_CVPPRIVATEFIELDRELATION (
                FID VARCHAR(50) NOT NULL,
                FTABLENAME VARCHAR(64) DEFAULT ' ' NOT NULL,
                FCVPTABLENAME VARCHAR(64) DEFAULT ' ' NOT NULL
                );
                ",
                @"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_T_BOS_CVPMJKI') ALTER TABLE T_BOS_CVPMJKI  ADD CONSTRAINT PK_T_BOS_CVPMJKI PRIMARY KEY CLUSTERED (FID)",
                @"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_T_BOS_CVPMJFORMSET') ALTER TABLE T_BOS_CVPMJFORMSET  ADD CONSTRAINT PK_T_BOS_CVPMJFORMSET PRIMARY KEY CLUSTERED (FID)",
                @"IF NOT EXISTS (SELECT 1 FROM KSQL_CONSTRAINTS WHERE KSQL_CONS_NAME = 'PK_T_BOS_CVPPRIVATEFIELDREL') ALTER TABLE T_BOS_CVPPRIVATEFIELDRELATION  ADD CONSTRAINT PK_T_BOS_CVPPRIVATEFIELDREL PRIMARY KEY CLUSTERED (FID)"
            };

            return result;
        }
        private static List<string> GetSplitFuncSql()
        {
            // The delimiter is chosen from the data: '※' wins if it appears anywhere in the list,
            // otherwise '^', otherwise p_del (default ','). Example: '1,2,3' fits in one chunk.
            // The loop adds '1' and then '2', each time cutting after the delimiter, and then adds
            // the remaining '3'. tmplist was never set, so the length test fails and the loop
            // exits. A trailing delimiter adds nothing, because the leftover empty string has no
            // positive length.
            List<string> result = new List<string> {
                @"/*dialect*/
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
                    ",
                @"/*dialect*/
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
",
                 @"/*dialect*/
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
"
            };

            // CREATE OR REPLACE redefines each function on every run instead of skipping existing
            // ones. The functions return udt_varchartable, udt_inttable and udt_nvarchartable,
            // which must already exist in the database.
            return result;
        }
        /// <summary>
        /// Adds columns to bill code rule tables. Each statement runs only when its table exists
        /// and the column is not yet present, so a database without the table is left untouched and
        /// a second run adds nothing.
        /// </summary>
        private static List<string> GetBillCodeRuleSql() {
            // Every literal joins the table check, the column check and the ALTER with CRLF. The
            // first four extend T_BAS_BILLCODERULE with FADDLENWITHCODEBY, FINITIALFLOWLEN,
            // FISCLEARREPAIRPOOL and FCTRLTYPE. The last adds FLENGTH to T_BAS_BILLCODES. NOT NULL
            // is paired with a default, so existing rows receive '0', 0 or 'BillType'.
            List<string> result = new List<string>(){
"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_BILLCODERULE')\r\nIF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BAS_BILLCODERULE' AND KSQL_COL_NAME IN ('FADDLENWITHCODEBY'))\r\nALTER TABLE T_BAS_BILLCODERULE ADD (FADDLENWITHCODEBY CHAR(1) DEFAULT '0' NOT NULL);",    
"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_BILLCODERULE')\r\nIF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BAS_BILLCODERULE' AND KSQL_COL_NAME IN ('FINITIALFLOWLEN'))\r\nALTER TABLE T_BAS_BILLCODERULE ADD (FINITIALFLOWLEN INT DEFAULT 0 NOT NULL);",    
"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_BILLCODERULE')\r\nIF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BAS_BILLCODERULE' AND KSQL_COL_NAME IN ('FISCLEARREPAIRPOOL'))\r\nALTER TABLE T_BAS_BILLCODERULE ADD (FISCLEARREPAIRPOOL CHAR(1) DEFAULT '0' NOT NULL);",    
"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_BILLCODERULE')\r\nIF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BAS_BILLCODERULE' AND KSQL_COL_NAME IN ('FCTRLTYPE'))\r\nALTER TABLE T_BAS_BILLCODERULE ADD (FCTRLTYPE VARCHAR(20) DEFAULT 'BillType' NOT NULL);",    
"IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = 'T_BAS_BILLCODES')\r\nIF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = 'T_BAS_BILLCODES' AND KSQL_COL_NAME IN ('FLENGTH'))\r\nALTER TABLE T_BAS_BILLCODES ADD (FLENGTH INT DEFAULT 0 NOT NULL);" 
            };
            return result;
        }


        /// <summary>
        /// Builds the startup package list from a fixed list of package ids. For each id it reads
        /// the manifest from PackageRepository.Current and the deployer file URI, and produces one
        /// StartPkgInfo per list entry, in list order.
        /// </summary>
        public List<Kingdee.BOS.Install.Core.StartPkgInfo> GetSitePkgSets(Context mgmt, SiteInfoType siteType)
        {
            // Fixed package ids. Their order determines RunSeq.
            List<string> pkgIdLst = new List<string>() { "03CF9A77-8AFC-46F8-860D-F2EA4ACF0819",
                                                        "80ED4A10-041D-4BEE-B9BB-6F887E05DF8D",
                                                        "F3A400D2-FC71-4F38-B433-6126A376A5A1" ,
                                                        "F3A400D2-FC71-4F38-B433-6126A376A5A1"
                                                        
            };
            List<StartPkgInfo> pkgs = new List<StartPkgInfo>();

            // Post-increment numbers the entries 0, 1, 2, 3 in the order of pkgIdLst.
            int runSeq = 0 ;
            foreach(string pkgId in pkgIdLst)
            {
                // The manifest is used without a null check, so an id the repository cannot
                // resolve stops the whole call.
                Manifest manifest =  PackageRepository.Current.GetManifest(pkgId);
                // DepType is found by parsing the name of manifest.Deploy into DepType. Enum.Parse
                // throws ArgumentException if that name has no matching DepType member. PkgType
                // keeps the package type enum as its name string.
                StartPkgInfo pkg = new StartPkgInfo(){
                    DepType = (DepType)Enum.Parse(typeof(DepType),manifest.Deploy.ToString()),
                    MasterId=manifest.MasterId,
                    PkgId=manifest.PackageId,
                    PkgName=manifest.PackageName,
                    RunSeq=runSeq ++,
                    Version =manifest.Version,
                    PkgType = manifest.EnumPackageType.ToString(),
                    Uri = PackageRepository.Current.GetFileUriForDeployer(pkgId)
                };

                pkgs.Add(pkg);
            }

            return pkgs;
        }

        /// <summary>
        /// Reloads KDEnvironment and copies the HTTP file server's Ip, HostName, AbsolutePath, Port
        /// and LocalMapDirectory into a new HTTPFileServer.
        /// </summary>
        public Kingdee.BOS.BusinessEntity.HTTPFileServer GetHttpCommonFileServer()
        {
            Kingdee.BOS.BusinessEntity.HTTPFileServer server = null;
            // Load runs on every call, so the returned settings reflect the environment as loaded
            // at the time of the call.
            KDEnvironment.Load();
            // Both the FTP and the HTTP server must be configured. If either is missing, the
            // method returns null even when HTTP settings exist.
            if (KDEnvironment.Current.FTPFileServer != null && KDEnvironment.Current.HTTPFileServer != null)
            {
                server = new Kingdee.BOS.BusinessEntity.HTTPFileServer();
                server.IP = KDEnvironment.Current.HTTPFileServer.Ip;
                server.HostName = KDEnvironment.Current.HTTPFileServer.HostName;
                server.AbsolutePath = KDEnvironment.Current.HTTPFileServer.AbsolutePath;
                server.Port = KDEnvironment.Current.HTTPFileServer.Port;
                server.LocalMapDirectory = KDEnvironment.Current.HTTPFileServer.LocalMapDirectory;
            }

            return server;
        }

        /// <summary>
        /// Stops each web server that hosts at least one of the requested sites and returns the ids
        /// of the servers it stopped. Stopping is done per host through StopWebServer, not per
        /// site, so every site on that host stops.
        /// </summary>
        public List<string> StopSite(Context mcCtx, List<string> siteIds)
        {
            var result = new List<string>();

            // Reads KDEnvironment.Current without loading it first, so Initialize must have run
            // before this call.
            foreach (var webHost in KDEnvironment.Current.WebServers)
            {
                List<SiteInfo> sites = webHost.ManagementService.GetAllSites();

                // Selects the host's sites whose Id appears in siteIds. A host with no match is
                // skipped and left running.
                List<SiteInfo> prsSite = sites.Where((s) => siteIds.Contains(s.Id)).ToList();
                if (prsSite.Count == 0)
                    continue;

                // A false result from StopWebServer leaves that host out of the result.
                if (webHost.ManagementService.StopWebServer())
                {
                    // Only the first matching site id is reported per host. Example: if a stopped
                    // host holds requested sites A and B, the result gains only A.
                    result.Add(prsSite.FirstOrDefault().Id);
                }
            }

            // An empty list means no host matched or no stop succeeded; the two cases are not told
            // apart.
            return result;
        }

        /// <summary>
        /// Mirrors StopSite. It starts every web server hosting a requested site and reports one
        /// matching site id per host that started.
        /// </summary>
        public List<string> StartSite(Context mcCtx, List<string> siteIds)
        {
            var result = new List<string>();

            foreach (var webHost in KDEnvironment.Current.WebServers)
            {
                List<SiteInfo> sites = webHost.ManagementService.GetAllSites();
                
                // Hosts with none of the requested sites are skipped and not started.
                List<SiteInfo> prsSite = sites.Where((s) => siteIds.Contains(s.Id)).ToList();
                if (prsSite.Count == 0)
                    continue;

                // StartWebServer starts the whole host, so sites that were not requested also
                // start. A false result leaves the host out of the result.
                if (webHost.ManagementService.StartWebServer())
                {
                    result.Add(prsSite.FirstOrDefault().Id);
                }
            }

            return result;
        }


        /// <summary>
        /// 安装预操作
        /// </summary>
        public string LogPreInstallPkg(Context mgCtx, string argObj)
        {
            // Hands the context and the argument string unchanged to PackageDeployerLogHelper and
            // returns its string reply.
            return PackageDeployerLogHelper.PreInstallPkg(mgCtx, argObj);
        }

        /// <summary>
        /// Logs the start of a package install through PackageDeployerLogHelper.BeginInstallPkg,
        /// passing the arguments through and returning its reply.
        /// </summary>
        public string LogBeginInstallPkg(Context mgCtx, string argObj)
        {
            return PackageDeployerLogHelper.BeginInstallPkg(mgCtx, argObj);
        }

        /// <summary>
        /// Passes an install progress report to PackageDeployerLogHelper.ReportInstall and returns
        /// whatever string it gives back.
        /// </summary>
        public string LogReportInstall(Context mgCtx, string argObj)
        {
            return PackageDeployerLogHelper.ReportInstall(mgCtx, argObj);
        }

        /// <summary>
        /// 安装后操作
        /// </summary>
        public string LogCompleteInstallPkg(Context mgctx, string argObj)
        {
            // Same pass-through pattern as the other Log methods, here to CompleteInstallPkg.
            return PackageDeployerLogHelper.CompleteInstallPkg(mgctx, argObj);
        }




        /// <summary>
        /// Lazily created queue of cache update entries. It is built on first access, so callers
        /// never see null from this getter.
        /// </summary>
        protected ConcurrentQueue<string> UpdateCacheQueue
        {
            get
            {
                // The null check and the assignment are separate steps, so the queue is created
                // only when the field is still empty.
                if (updateCacheQueue == null)
                {
                    updateCacheQueue = new ConcurrentQueue<string>();
                }

                return updateCacheQueue;
            }
        }

        /// <summary>
        /// True when updateCacheQueueEnable is false, that is, when queue processing is reported as
        /// finished.
        /// </summary>
        public static bool IsFinishQueue
        {
            get { return !updateCacheQueueEnable; }
        }

        /// <summary>
        /// Sets up KDEnvironment for the database host of the given context. StopSite and StartSite
        /// read KDEnvironment.Current, so this call comes before them.
        /// </summary>
        public void Initialize(Context ctx)
        {
            // The host is resolved from the context first, because KDEnvironment.Initialize needs
            // it.
            DBHost dbHost = GetDBHost(ctx);
            // After this, KDEnvironment.Current is available to the site and file server methods
            // in this class.
            KDEnvironment.Initialize(dbHost);
        }
    }
}
