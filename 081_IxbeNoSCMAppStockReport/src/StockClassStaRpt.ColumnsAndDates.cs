/*
 * Builds the SQL for the stock report's final stages, working over temporary tables held in shared
 * fields. GetUpdateExtDataDataSql returns a database-specific MERGE that copies codes, localized
 * names and unit precisions from master data onto each row of _tmpRptDataTb. SetRptDate copies
 * _tmpRptClassDataTb into a target table and adds an FIDENTITYID row number. It takes the sort for
 * that number from the filter, or else from GetOrderCol, and takes its column list from GetRptCol.
 * GetRptCol slots in the _intervalSelColStrRK and _intervalSelColStrCK column lists, and
 * GetOrderCol reads the isSplitPageByOrg and isSplitPageByOwner flags. GetFlexValues separately
 * loads flex numbers mapped to localized names.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.ENG;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using static IxbeNo.Core.SCM.Common;
using Kingdee.BOS.Contracts.Report;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class StockClassStaRpt : SysReportBaseService
    {
        /// <summary>
        /// Only builds the MERGE text and never runs it. Each row of _tmpRptDataTb is matched to
        /// itself on FGUID through a joined copy of the same table. Matched rows are only updated
        /// and no row is inserted. Material, material base, material stock, base unit and stock
        /// unit are inner-joined, so a row that lacks any of them drops out of IT2 and keeps its
        /// current values.
        /// </summary>
        protected string GetUpdateExtDataDataSql()
        {
            // The two branches differ in null functions (ISNULL against NVL) and in the blank
            // literals they use, so each database type gets its own text.
            bool isSqlServer = this.Context.DatabaseType == DatabaseType.MS_SQL_Server;
            // Bound as {10} into every _L join, so names and specifications come from the user's
            // language. A missing translation leaves that name NULL unless ISNULL/NVL wraps it.
            int lcid = this.Context.UserLocale.LCID;
            StringBuilder sqlBuilder = new StringBuilder();

            // On SQL Server the statement also writes FBASEUNITID, FUnitID and FSECUNITID from
            // material master data and ends with a semicolon.
            if (isSqlServer)
            {
                // Placeholders: {0} is the temp table, used as both target and source. {1} is the
                // literal written to FSTOCKLOC ('' here). {2}, {3} and {4} are localized labels
                // shared by owner and keeper: BD_Supplier gives {2}, BD_Customer gives {3}, and
                // any other type, NULL included, gives {4}. {5} is a single space after the joins.
                // {6}/{8} are the keeper views and {9}/{7} the owner views. {10} is the locale id.
                // Lot numbers only match when the lot's FUSEORGID equals the row's stock
                // organization.
                sqlBuilder.AppendFormat(@"/*dialect*/
                        MERGE INTO {0} IT USING (
                                    SELECT  T1.FGUID ,
                                             TORG.FNUMBER AS FSTOCKORGNUMBER, 
                                             TORGL.FNAME AS FSTOCKORGNAME,
                                             TM.FNUMBER AS FMATERIALNUMBER, 
                                             TML.FNAME AS FMATERIALNAME, 
                                             TML.FSPECIFICATION AS FMATERIALMODEL,
                                             TMB.FErpClsID AS FErpClsID,
                                             TMGL.FID AS FMATERIALGROUP, 
                                             ISNULL(TMG.FNUMBER, '') AS FMaterialGroup_FNumber,
                                             ISNULL(TMGL.FNAME,'') AS FMaterialGroupName ,  
                                             TMB.FCATEGORYID ,
                                             ISNULL(TMTL.FNAME,' ') AS FMATERIALTYPENAME,
                                             LT.FNUMBER AS FLotNo ,			
                                             TBS.FNUMBER AS FSTOCKNUMBER,
                                             TBSL.FNAME AS FSTOCKNAME,
                                             {1} AS FSTOCKLOC,
                                             TBSG.FID AS FGROUPId ,		          
                                             TBSGL.FNAME AS FGROUPNAME ,     
                                             TBSS.FNumber AS FSTOCKSTATUSNumber,
                                             TBSSL.FNAME AS FSTOCKSTATUSNAME,
                                             TB.FNUMBER AS FBOMNumber,
                                             CASE T1.FOWNERTYPEID WHEN 'BD_Supplier' THEN N'{2}' WHEN 'BD_Customer' THEN N'{3}' ELSE N'{4}' END AS FOWNERTYPENAME, 
                                             TOWNER.FNumber AS FOwnerNumber ,		--货主编码
                                             TOWNERL.FNAME AS FOWNERNAME, 
                                             CASE T1.FKEEPERTYPEID WHEN 'BD_Supplier' THEN N'{2}' WHEN 'BD_Customer' THEN N'{3}' ELSE N'{4}' END AS FKEEPERTYPENAME, 
                                             TKP.FNumber AS FKEEPERNumber ,		--保管者编码
                                             TKPL.FNAME AS FKEEPERNAME,
                                            TMS.FSTOREURNUM AS FSTOREURNUM,
                                            TMS.FSTOREURNOM AS FSTOREURNOM,	
                                            TMB.FBASEUNITID AS FBASEUNITID,		
                                            TULB.FNAME AS FBASEUNITNAME,
                                            TMS.FSTOREUNITID AS FUnitID,
                                            TULS.FNAME AS FUnitName,
                                            ISNULL(TUB.FPRECISION,0) AS FBASEUNITPRE, 
                                            ISNULL(TUS.FPRECISION,0) AS FSTOCKUNITPRE, 
                                            ISNULL(TUA.FPRECISION,0) AS FSECUNITPRE, 
                                            TMS.FAUXUNITID AS FSECUNITID,
                                            TULA.FNAME AS FSecUnitName
                                    FROM    {0} T1
                                    INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID=TM.FMATERIALID 
			                         LEFT JOIN T_BD_STOCK TBS ON T1.FSTOCKID=TBS.FSTOCKID 
			                         INNER JOIN T_BD_MATERIALBASE TMB ON T1.FMATERIALID=TMB.FMATERIALID 
			                         LEFT JOIN T_BD_MATERIAL_L TML ON T1.FMATERIALID=TML.FMATERIALID AND TML.FLOCALEID={10} 
			                         LEFT JOIN T_BD_MATERIALCATEGORY_L TMTL ON TMB.FCATEGORYID=TMTL.FCATEGORYID AND TMTL.FLOCALEID={10}        
                                     LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP=TMG.FID
			                         LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TM.FMATERIALGROUP=TMGL.FID AND TMGL.FLOCALEID= {10} 
			                         INNER JOIN T_BD_MATERIALSTOCK TMS ON T1.FMATERIALID=TMS.FMATERIALID
			                         LEFT JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSTOCKORGID=TORG.FORGID 
			                         LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID AND TORGL.FLOCALEID={10} 
			                         LEFT JOIN {7} TOWNERL ON T1.FOWNERID=TOWNERL.FITEMID AND TOWNERL.FLOCALEID={10} 
			                         LEFT JOIN {9} TOWNER ON T1.FOWNERID=TOWNER.FITEMID  
			                         LEFT JOIN T_BD_STOCK_L TBSL ON T1.FSTOCKID=TBSL.FSTOCKID AND TBSL.FLOCALEID={10} 
                                     LEFT JOIN T_BD_STOCKGROUP TBSG ON TBSG.FID=TBS.FGROUP
			                          LEFT JOIN T_BD_STOCKGROUP_L TBSGL ON TBSG.FID = TBSGL.FID AND TBSGL.FLOCALEID={10} 
			                         LEFT JOIN T_BD_STOCKSTATUS TBSS ON T1.FSTOCKSTATUSID=TBSS.FSTOCKSTATUSID 
			                         LEFT JOIN T_BD_STOCKSTATUS_L TBSSL ON TBSS.FSTOCKSTATUSID=TBSSL.FSTOCKSTATUSID AND TBSSL.FLOCALEID={10} 
			                         LEFT JOIN {8} TKPL ON T1.FKEEPERID=TKPL.FITEMID AND TKPL.FLOCALEID={10}
			                         LEFT JOIN {6} TKP ON T1.FKEEPERID=TKP.FITEMID 
			                         LEFT JOIN T_ENG_BOM TB ON T1.FBOMID=TB.FID 
			                        INNER JOIN T_BD_UNIT TUB ON TMB.FBASEUNITID=TUB.FUNITID 
			                        INNER JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID=TUS.FUNITID 
			                        LEFT JOIN T_BD_UNIT TUA ON TMS.FAUXUNITID=TUA.FUNITID 
			                        LEFT JOIN T_BD_UNIT_L TULB ON T1.FBASEUNITID=TULB.FUNITID AND TULB.FLOCALEID= {10}
			                        LEFT JOIN T_BD_UNIT_L TULS ON T1.FUNITID=TULS.FUNITID AND TULS.FLOCALEID={10}
			                        LEFT JOIN T_BD_UNIT_L TULA ON T1.FSECUNITID=TULA.FUNITID AND TULA.FLOCALEID= {10}
		                           LEFT JOIN T_BD_LOTMASTER LT ON T1.FLOTID=LT.FMASTERID AND LT.FUSEORGID=T1.FSTOCKORGID
		                           LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON T1.FSTOCKLOCID = FVD.FID  
                                   {5}
                        ) IT2 
                        ON (IT.FGUID = IT2.FGUID)
                        WHEN MATCHED THEN UPDATE 
                        SET IT.FStockOrgNumber = IT2.FStockOrgNumber,
                        IT.FStockOrgName = IT2.FStockOrgName,
                        IT.FMaterialNumber = IT2.FMaterialNumber,
                        IT.FMaterialName = IT2.FMaterialName,
                        IT.FErpClsID = IT2.FErpClsID,
                        IT.FMaterialGroup = IT2.FMaterialGroup,
                        IT.FMaterialModel = IT2.FMaterialModel,
                        IT.FMaterialGroup_FNumber = IT2.FMaterialGroup_FNumber,
                        IT.FMaterialGroupName = IT2.FMaterialGroupName,
                        IT.FCATEGORYID = IT2.FCATEGORYID,
                        IT.FMaterialTypeName = IT2.FMaterialTypeName,
                        IT.FLotNo = IT2.FLotNo,
                        IT.FStockNumber = IT2.FStockNumber,
                        IT.FStockName = IT2.FStockName,
                        IT.FSTOCKLOC = IT2.FSTOCKLOC,
                        IT.FGROUPId = IT2.FGROUPId,
                        IT.FGROUPNAME = IT2.FGROUPNAME,
                        IT.FSTOCKSTATUSNumber = IT2.FSTOCKSTATUSNumber,
                        IT.FSTOCKSTATUSNAME = IT2.FSTOCKSTATUSNAME,
                        IT.FBOMNumber = IT2.FBOMNumber,
                        IT.FOWNERTYPENAME = IT2.FOWNERTYPENAME,
                        IT.FOwnerNumber = IT2.FOwnerNumber,
                        IT.FOwnerName = IT2.FOwnerName,
                        IT.FKEEPERTYPENAME = IT2.FKEEPERTYPENAME,
                        IT.FKEEPERNumber = IT2.FKEEPERNumber,
                        IT.FKEEPERNAME = IT2.FKEEPERNAME,
                        IT.FSTOREURNUM = IT2.FSTOREURNUM,
                        IT.FSTOREURNOM = IT2.FSTOREURNOM,
                        IT.FBASEUNITID = IT2.FBASEUNITID,
                        IT.FBaseUnitName = IT2.FBaseUnitName,
                        IT.FUnitID = IT2.FUnitID,
                        IT.FUnitName = IT2.FUnitName,
                        IT.FBASEUNITPRE = IT2.FBASEUNITPRE,
                        IT.FSTOCKUNITPRE = IT2.FSTOCKUNITPRE,
                        IT.FSECUNITPRE = IT2.FSECUNITPRE,
                        IT.FSECUNITID = IT2.FSECUNITID,
                        IT.FSecUnitName = IT2.FSecUnitName ; ",
                    _tmpRptDataTb, "''",
                    ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
                    ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
                    ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM), " ",
                    "V_ITEMCLASS_KEEPER",
                    "V_ITEMCLASS_OWNER_L",
                    "V_ITEMCLASS_KEEPER_L",
                    "V_ITEMCLASS_OWNER",
                    lcid).AppendLine();
            }
            else
            {

                // Same MERGE for every non-SQL Server database. It uses NVL and a single-space
                // literal for FSTOCKLOC and for a missing group number or name. It neither selects
                // nor updates FBASEUNITID, FUnitID or FSECUNITID, so those columns keep whatever
                // values they already hold on these databases. The statement has no trailing
                // semicolon.
                sqlBuilder.AppendFormat(
                    @"/*dialect*/
                        MERGE INTO {0} IT USING (
                                    SELECT  T1.FGUID ,
                                             TORG.FNUMBER AS FSTOCKORGNUMBER, 
                                             TORGL.FNAME AS FSTOCKORGNAME,
                                             TM.FNUMBER AS FMATERIALNUMBER, 
                                             TML.FNAME AS FMATERIALNAME, 
                                             TML.FSPECIFICATION AS FMATERIALMODEL,
                                             TMB.FErpClsID AS FErpClsID,
                                             TMGL.FID AS FMATERIALGROUP, 
                                             NVL(TMG.FNUMBER, ' ') AS FMaterialGroup_FNumber,
                                             NVL(TMGL.FNAME,' ') AS FMaterialGroupName ,  
                                             TMB.FCATEGORYID ,
                                             NVL(TMTL.FNAME,' ') AS FMATERIALTYPENAME,
                                             LT.FNUMBER AS FLotNo ,			
                                             TBS.FNUMBER AS FSTOCKNUMBER,
                                             TBSL.FNAME AS FSTOCKNAME,
                                             {1} AS FSTOCKLOC,
                                             TBSG.FID AS FGROUPId ,		          
                                             TBSGL.FNAME AS FGROUPNAME ,     
                                             TBSS.FNumber AS FSTOCKSTATUSNumber,
                                             TBSSL.FNAME AS FSTOCKSTATUSNAME,
                                             TB.FNUMBER AS FBOMNumber,
                                             CASE T1.FOWNERTYPEID WHEN 'BD_Supplier' THEN N'{2}' WHEN 'BD_Customer' THEN N'{3}' ELSE N'{4}' END AS FOWNERTYPENAME, 
                                             TOWNER.FNumber AS FOwnerNumber ,		--货主编码
                                             TOWNERL.FNAME AS FOWNERNAME, 
                                             CASE T1.FKEEPERTYPEID WHEN 'BD_Supplier' THEN N'{2}' WHEN 'BD_Customer' THEN N'{3}' ELSE N'{4}' END AS FKEEPERTYPENAME, 
                                             TKP.FNumber AS FKEEPERNumber ,		--保管者编码
                                             TKPL.FNAME AS FKEEPERNAME,
                                            TMS.FSTOREURNUM AS FSTOREURNUM,
                                            TMS.FSTOREURNOM AS FSTOREURNOM,			
                                            TULB.FNAME AS FBASEUNITNAME,
                                            TULS.FNAME AS FUnitName,
                                            NVL(TUB.FPRECISION,0) AS FBASEUNITPRE, 
                                            NVL(TUS.FPRECISION,0) AS FSTOCKUNITPRE, 
                                            NVL(TUA.FPRECISION,0) AS FSECUNITPRE, 
                                            TULA.FNAME AS FSecUnitName
                                    FROM    {0} T1
                                    INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID=TM.FMATERIALID 
			                         LEFT JOIN T_BD_STOCK TBS ON T1.FSTOCKID=TBS.FSTOCKID 
			                         INNER JOIN T_BD_MATERIALBASE TMB ON T1.FMATERIALID=TMB.FMATERIALID 
			                         LEFT JOIN T_BD_MATERIAL_L TML ON T1.FMATERIALID=TML.FMATERIALID AND TML.FLOCALEID={10} 
			                         LEFT JOIN T_BD_MATERIALCATEGORY_L TMTL ON TMB.FCATEGORYID=TMTL.FCATEGORYID AND TMTL.FLOCALEID={10}        
                                     LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP=TMG.FID
			                         LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TM.FMATERIALGROUP=TMGL.FID AND TMGL.FLOCALEID= {10} 
			                         INNER JOIN T_BD_MATERIALSTOCK TMS ON T1.FMATERIALID=TMS.FMATERIALID
			                         LEFT JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSTOCKORGID=TORG.FORGID 
			                         LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID AND TORGL.FLOCALEID={10} 
			                         LEFT JOIN {7} TOWNERL ON T1.FOWNERID=TOWNERL.FITEMID AND TOWNERL.FLOCALEID={10} 
			                         LEFT JOIN {9} TOWNER ON T1.FOWNERID=TOWNER.FITEMID  
			                         LEFT JOIN T_BD_STOCK_L TBSL ON T1.FSTOCKID=TBSL.FSTOCKID AND TBSL.FLOCALEID={10} 
                                     LEFT JOIN T_BD_STOCKGROUP TBSG ON TBSG.FID=TBS.FGROUP
			                          LEFT JOIN T_BD_STOCKGROUP_L TBSGL ON TBSG.FID = TBSGL.FID AND TBSGL.FLOCALEID={10} 
			                         LEFT JOIN T_BD_STOCKSTATUS TBSS ON T1.FSTOCKSTATUSID=TBSS.FSTOCKSTATUSID 
			                         LEFT JOIN T_BD_STOCKSTATUS_L TBSSL ON TBSS.FSTOCKSTATUSID=TBSSL.FSTOCKSTATUSID AND TBSSL.FLOCALEID={10} 
			                         LEFT JOIN {8} TKPL ON T1.FKEEPERID=TKPL.FITEMID AND TKPL.FLOCALEID={10}
			                         LEFT JOIN {6} TKP ON T1.FKEEPERID=TKP.FITEMID 
			                         LEFT JOIN T_ENG_BOM TB ON T1.FBOMID=TB.FID 
			                        INNER JOIN T_BD_UNIT TUB ON TMB.FBASEUNITID=TUB.FUNITID 
			                        INNER JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID=TUS.FUNITID 
			                        LEFT JOIN T_BD_UNIT TUA ON TMS.FAUXUNITID=TUA.FUNITID 
			                        LEFT JOIN T_BD_UNIT_L TULB ON T1.FBASEUNITID=TULB.FUNITID AND TULB.FLOCALEID= {10}
			                        LEFT JOIN T_BD_UNIT_L TULS ON T1.FUNITID=TULS.FUNITID AND TULS.FLOCALEID={10}
			                        LEFT JOIN T_BD_UNIT_L TULA ON T1.FSECUNITID=TULA.FUNITID AND TULA.FLOCALEID= {10}
		                           LEFT JOIN T_BD_LOTMASTER LT ON T1.FLOTID=LT.FMASTERID AND LT.FUSEORGID=T1.FSTOCKORGID
		                           LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON T1.FSTOCKLOCID = FVD.FID  
                                   {5}
                        ) IT2 
                        ON (IT.FGUID = IT2.FGUID)
                        WHEN MATCHED THEN UPDATE 
                        SET IT.FStockOrgNumber = IT2.FStockOrgNumber,
                        IT.FStockOrgName = IT2.FStockOrgName,
                        IT.FMaterialNumber = IT2.FMaterialNumber,
                        IT.FMaterialName = IT2.FMaterialName,
                        IT.FErpClsID = IT2.FErpClsID,
                        IT.FMaterialGroup = IT2.FMaterialGroup,
                        IT.FMaterialModel = IT2.FMaterialModel,
                        IT.FMaterialGroup_FNumber = IT2.FMaterialGroup_FNumber,
                        IT.FMaterialGroupName = IT2.FMaterialGroupName,
                        IT.FCATEGORYID = IT2.FCATEGORYID,
                        IT.FMaterialTypeName = IT2.FMaterialTypeName,
                        IT.FLotNo = IT2.FLotNo,
                        IT.FStockNumber = IT2.FStockNumber,
                        IT.FStockName = IT2.FStockName,
                        IT.FSTOCKLOC = IT2.FSTOCKLOC,
                        IT.FGROUPId = IT2.FGROUPId,
                        IT.FGROUPNAME = IT2.FGROUPNAME,
                        IT.FSTOCKSTATUSNumber = IT2.FSTOCKSTATUSNumber,
                        IT.FSTOCKSTATUSNAME = IT2.FSTOCKSTATUSNAME,
                        IT.FBOMNumber = IT2.FBOMNumber,
                        IT.FOWNERTYPENAME = IT2.FOWNERTYPENAME,
                        IT.FOwnerNumber = IT2.FOwnerNumber,
                        IT.FOwnerName = IT2.FOwnerName,
                        IT.FKEEPERTYPENAME = IT2.FKEEPERTYPENAME,
                        IT.FKEEPERNumber = IT2.FKEEPERNumber,
                        IT.FKEEPERNAME = IT2.FKEEPERNAME,
                        IT.FSTOREURNUM = IT2.FSTOREURNUM,
                        IT.FSTOREURNOM = IT2.FSTOREURNOM,
                        IT.FBaseUnitName = IT2.FBaseUnitName,
                        IT.FUnitName = IT2.FUnitName,
                        IT.FBASEUNITPRE = IT2.FBASEUNITPRE,
                        IT.FSTOCKUNITPRE = IT2.FSTOCKUNITPRE,
                        IT.FSECUNITPRE = IT2.FSECUNITPRE,
                        IT.FSecUnitName = IT2.FSecUnitName ",
                     _tmpRptDataTb, "' '",
                     ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
                     ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
                     ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM), " ",
                     "V_ITEMCLASS_KEEPER",
                     "V_ITEMCLASS_OWNER_L",
                     "V_ITEMCLASS_KEEPER_L",
                     "V_ITEMCLASS_OWNER",
                     lcid).AppendLine();
            }
            // The result is one statement followed by a line break from AppendLine.
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// Returns flex numbers mapped to their names in the user's locale. type 0 reads
        /// T_BAS_FLEXVALUES, and any other value reads T_BD_FLEXAUXPROPERTY.
        /// </summary>
        public Dictionary<string, string> GetFlexValues(Context ctx, int type = 0)
        {
            Dictionary<string, string> FlexValues = new Dictionary<string, string>();
            // Both queries keep only rows with FDOCUMENTSTATUS 'C' and a non-blank FFLEXNUMBER.
            // The first sorts by FID and the second by FNUMBER. The LEFT JOIN on the _L table
            // keeps numbers that have no name in the current locale.
            string SQL = type == 0
                ? string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FID ", ctx.UserLocale.LCID)
                : string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BD_FLEXAUXPROPERTY LF
                                LEFT JOIN T_BD_FLEXAUXPROPERTY_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FNUMBER ", ctx.UserLocale.LCID);
            // The reader is disposed by the using block even if Add throws part way through the
            // rows.
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, SQL))
            {
                while (dr.Read())
                {
                    // Dictionary.Add throws ArgumentException when two rows share an FFLEXNUMBER.
                    // A missing localized name arrives as DBNull, whose ToString gives an empty
                    // string, so the key is still stored.
                    FlexValues.Add(dr["FKey"].ToString(), dr["FlexValue"].ToString());
                }
                dr.Close();
            }
            // When no row qualifies, an empty dictionary is returned rather than null.
            return FlexValues;
        }

        /// <summary>
        /// 处理报表显示数据
        /// </summary>
        private void SetRptDate(string strRptColFiled, string tableName, IRptParams filter)
        {
            // The batch holds exactly one statement, executed by ExecuteBatch at the end.
            List<SqlObject> sqlList = new List<SqlObject>();
            StringBuilder sqlBuilder = new StringBuilder();

            // A null FilterParameter is treated the same as an empty sort string, and both fall
            // through to the default ordering.
            var strOrderBy = filter.FilterParameter == null ? "" : filter.FilterParameter.SortString;
            if (!string.IsNullOrEmpty(strOrderBy))
            {
                // The user's sort string goes verbatim into OVER(ORDER BY ...). KSQL_SEQ is a
                // shared field, so each call overwrites the value left by the previous one.
                KSQL_SEQ = string.Format("ROW_NUMBER() OVER(ORDER BY {0} ) FIDENTITYID", strOrderBy);
            }
            else
            {
                // With no user sort, the row number follows GetOrderCol, which falls back to
                // FMATERIALID ASC when none of its candidate columns appear.
                KSQL_SEQ = string.Format("ROW_NUMBER() OVER(ORDER BY {0} ) FIDENTITYID", GetOrderCol(strRptColFiled));
            }

            // Final shape: SELECT <grouping and measure columns> , ROW_NUMBER() OVER(...)
            // FIDENTITYID INTO tableName FROM _tmpRptClassDataTb. GetRptCol ends its list without
            // a comma, so the leading comma here joins the row-number column correctly.
            sqlBuilder.AppendFormat(" SELECT ");
            sqlBuilder.AppendLine(GetRptCol(strRptColFiled));
            // Every row of _tmpRptClassDataTb is copied into tableName with no filter. tableName
            // receives the INTO, so it is the table the statement creates.
            sqlBuilder.AppendLine(string.Format(" , {0} INTO {1} FROM {2} ", KSQL_SEQ, tableName, _tmpRptClassDataTb));
            sqlList.Add(new SqlObject(sqlBuilder.ToString(), new List<SqlParam>()));
            sqlBuilder.Clear();

            // Runs on this.Context's connection. A failure, such as tableName already existing,
            // propagates to the caller.
            DBUtils.ExecuteBatch(this.Context, sqlList);
        }
        /// <summary>
        /// 获取排序字段
        /// </summary>
        private string GetOrderCol(string strRptColFiled)
        {
            // lstOrderBy collects the ORDER BY terms. lstGroupBy is the fixed candidate list, and
            // its order sets the priority of the terms.
            List<string> lstOrderBy = new List<string>();
            List<string> lstGroupBy = new List<string>();

            // The candidates are checked in this order, so the ORDER BY follows this sequence
            // whatever the order of columns in strRptColFiled.
            lstGroupBy.Add("FSTOCKORGID");
            lstGroupBy.Add("FMaterialNumber");
            lstGroupBy.Add("FMaterialName");
            lstGroupBy.Add("FStockName");
            lstGroupBy.Add("FLotNo");
            lstGroupBy.Add("FOWNERTYPEID");
            lstGroupBy.Add("FOWNERID");
            foreach (var item in lstGroupBy)
            {
                // A case-insensitive substring test, so any column text containing the candidate
                // name counts as present. For example "fmaterialnumber," matches FMaterialNumber.
                if (strRptColFiled.ToUpperInvariant().Contains(item.ToUpperInvariant()))
                {
                    switch (item)
                    {
                        case "FSTOCKORGID":
                            // continue moves the foreach to the next candidate, so FSTOCKORGID is
                            // left out of the sort when pages are already split by organization.
                            if (isSplitPageByOrg)
                            {
                                continue;
                            }
                            lstOrderBy.Add(item + " ASC");
                            break;
                        // When pages are split by owner, both FOWNERTYPEID and FOWNERID are left
                        // out, each through its own case below.
                        case "FOWNERTYPEID":
                            if (isSplitPageByOwner)
                            {
                                continue;
                            }
                            lstOrderBy.Add(item + " ASC");
                            break;
                        case "FOWNERID":
                            if (isSplitPageByOwner)
                            {
                                continue;
                            }
                            lstOrderBy.Add(item + " ASC");
                            break;
                        // FMaterialNumber, FMaterialName, FStockName and FLotNo are always added
                        // ascending when present.
                        default:
                            lstOrderBy.Add(item + " ASC");
                            break;
                    }

                }
            }
            // Example: for "FMaterialNumber,FMaterialName,FLotNo," the result is "FMaterialNumber
            // ASC,FMaterialName ASC,FLotNo ASC". If nothing matches or every match is skipped, the
            // result is "FMATERIALID ASC".
            if (lstOrderBy.Count > 0)
                return string.Join(",", lstOrderBy);
            else return "FMATERIALID ASC";
        }

        /// <summary>
        /// 获得最终报表结果字段
        /// </summary>
        private string GetRptCol(string strGroupby)
        {
            // Builds the SELECT list. It starts with the caller's grouping columns, then the three
            // precisions, then the _qc, _rk, _ck and _jc quantity groups. Stock quantities are
            // renamed Fstockqty_* and secondary quantities FAuxQty_*.
            StringBuilder sqlBuilder = new StringBuilder();
            // strGroupby ({2}) sits directly before FBASEUNITPRE, so it must be empty or end with
            // a comma. Each interval list is joined with commas and given a trailing comma so the
            // next fixed column follows. An empty list adds nothing. For example, RK columns
            // {"A","B"} become "A,B," between FSECQTY_qc and FBASEQTY_rk. FSECQTY_jc is last and
            // has no trailing comma.
            sqlBuilder.AppendFormat(
                @"       {2}
                                         FBASEUNITPRE, 
                                         FSTOCKUNITPRE, 
                                         FSECUNITPRE,
                                          FBASEQTY_qc  ,						--基本数量
                                          FQTY_qc  AS Fstockqty_qc ,			--库存数量
                                          FSECQTY_qc  AS FAuxQty_qc ,			--辅助单位数量
                                          {0}
                                          FBASEQTY_rk  ,						--基本数量
                                          FQTY_rk  AS Fstockqty_rk ,			--库存数量
                                          FSECQTY_rk  AS FAuxQty_rk ,			--辅助单位数量
                                          {1}
                                          FBASEQTY_ck ,						    --基本数量
                                          FQTY_ck AS Fstockqty_ck ,				--库存数量
                                          FSECQTY_ck AS FAuxQty_ck , 			--辅助单位数量
                                          FBASEQTY_jc  ,						--基本数量
                                          FQTY_jc  AS Fstockqty_jc ,			--库存数量
                                          FSECQTY_jc  AS FAuxQty_jc 			--辅助单位数量
                                         ",
                                         _intervalSelColStrRK.Count() > 0 ? string.Join(",", _intervalSelColStrRK) + "," : "",
                                         _intervalSelColStrCK.Count() > 0 ? string.Join(",", _intervalSelColStrCK) + "," : "",
                                         strGroupby
                ).AppendLine();
            // The returned text ends with a line break, so SetRptDate can append the row-number
            // column after it.
            return sqlBuilder.ToString();
        }
    }
}
