/*
 * Fills the temporary inventory table _tmpInvTable for the dull-material analysis report. In
 * history mode, it first collects per-org close dates and business start dates and builds the
 * gathered balance table, which then replaces T_STK_INVENTORY as the stock source. Next it records
 * the gathered table name, assembles the forbid-status and pre-filter condition, and formats and
 * runs one of three dialect texts of the same INSERT ... SELECT. The index is created last. Each
 * inserted row joins a stock row with names for org, material, units, lot, owner, keeper, BOM,
 * group, status and ERP class.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.ReportFilter;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core;
using IxbeNo.SCM.App.Core;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using System.Linq;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class DullMaterialAnalysisRpt : SysReportBaseService
    {

        /// <summary>
        /// 初始化库存表
        /// </summary>
        /// <remarks></remarks>
        private void InitInventory()
        {
            // strSQL first holds the close-date query and is then overwritten by the insert
            // statement.
            string strSQL = string.Empty;
            // 查询结果先保存到临时表里 
            using (new SessionScope())
            {
                // No catch here: an exception from the history build still propagates, and only
                // the registration in finally runs.
                try
                {
                    #region 历史结存
                    // Historical mode: the gathered balance table stands in for T_STK_INVENTORY as
                    // the stock source in the insert below. Without it, current stock is read.
                    if (this.historyStockQuery)
                    {

                        // _stkOrgIdCollect must be a comma-separated list of numeric org ids. An
                        // empty or non-numeric entry makes Convert.ToInt64 throw.
                        string[] sOrgIDs = _stkOrgIdCollect.Split(','); //取出权限组织编码
                        // The same id list feeds the close-date query, the start-date lookup and
                        // the balance build.
                        List<long> noCloseOrg = sOrgIDs.Select(p => System.Convert.ToInt64(p)).ToList();  //未结账库存组织ID

                        // The dictionary is recreated on each run, so close dates from a previous
                        // query never carry over.
                        this.StkCloseDate = new Dictionary<long, DateTime>();   //while循环中存储关账日期

                        // For each org, this takes the latest stock close strictly before endDate.
                        // An org with no earlier close has no entry in StkCloseDate.
                        strSQL = string.Format(@" SELECT FORGID,MAX(FCLOSEDATE) AS FCLOSEDATE 
                         FROM T_STK_CLOSEPROFILE 
                         WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' AND FCLOSEDATE<{1} 
                         GROUP BY FORGID ", string.Join(",", noCloseOrg), endDate.ToKSQlFormat());

                        var resultCloseInfo = DBUtils.ExecuteDynamicObject(this.Context, strSQL);
                        // When no org has an earlier close, StkCloseDate stays empty.
                        if (resultCloseInfo != null && resultCloseInfo.Count() > 0)
                        {
                            long org;
                            foreach (DynamicObject item in resultCloseInfo)
                            {
                                // FORGID is converted to long so it can key StkCloseDate.
                                org = Convert.ToInt64(item["FORGID"]);
                                // The query groups by FORGID, so each org should appear only once.
                                // The guard still stops a duplicate row from throwing on Add.
                                if (!this.StkCloseDate.ContainsKey(org))
                                {
                                    // FCLOSEDATE comes from MAX over rows already filtered by
                                    // FCLOSEDATE < endDate, so a grouped row always carries a
                                    // date.
                                    this.StkCloseDate.Add(org, Convert.ToDateTime(item["FCLOSEDATE"]));
                                }
                            }
                        }


                        StartStockService startStockService = new StartStockService();

                        // Business-start dates for each org are loaded before the detail is built,
                        // since both they and the close dates feed the balance roll-up.
                        this.dctStockParam = startStockService.GetBatchStockDate(this.Context, noCloseOrg);   //获取业务期初启用日期


                        // 将库存的收发数据汇总插入到 结存报表的指定库存表
                        BuildStockInvChangedDetail(this.Context, noCloseOrg);
                        
                    }
                    #endregion
                }
                finally
                {
                    // The gathered table name is recorded in finally, so it is registered even
                    // when the history build throws.
                    this.tbNameList.Add(this.GetherTableName);
                }

            }
           
                // bFilter is placed at the end of every dialect's statement as argument {11}, so
                // it must be either empty or a full WHERE clause.
                string bFilter = "";
                if (!this.showForbidMaterial)
                {
                    // Unless forbidden materials are requested, only rows whose material forbid
                    // status is 'A' are kept.
                    bFilter = " WHERE M.Fforbidstatus='A' ";
                }
                // The filter refers to aliases I, M and SK, which all three SQL texts must keep.
                string preFilter = GetPreFilter("I.FSTOCKORGID", "M.FNUMBER", "SK.FNUMBER");
                // A null, empty or whitespace-only pre-filter adds nothing to bFilter.
                if (!string.IsNullOrWhiteSpace(preFilter))
                {
                    // When the forbid-status WHERE clause already exists, preFilter is appended as
                    // is and its leading connector joins onto that WHERE.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bFilter))
                    {
                        bFilter = bFilter + preFilter;
                    }
                    else
                    {
                        // preFilter is assumed to begin with a five-character connector such as "
                        // AND " when no WHERE exists yet. The first five characters are dropped
                        // and " WHERE " goes in their place, so " AND I.FSTOCKORGID IN (1,2)"
                        // becomes " WHERE I.FSTOCKORGID IN (1,2)". If the prefix has a different
                        // length, the SQL is malformed.
                        int len = preFilter.Length - 5;
                        bFilter = " WHERE " + preFilter.Substring(5, len);
                    }
                }
                // There are three SQL texts for the same insert. Any column, join or filter change
                // must be made in all three, and the INSERT column list must stay in the same
                // order as the SELECT list.
                switch (this.Context.DatabaseType)
                {
                    // Format arguments: {0} the temp table; {1} the locale id; {2} a blank literal
                    // for the stock location; {3} and {4} the inner joins to material M and stock
                    // SK; {5} and {6} the optional owner VO and keeper VK joins; {7} the optional
                    // BOM join EM; {8} a blank appended to the flex-value join; {9} metarialErpcls
                    // as the enum id for ERP class captions; {10} the stock source table; {11}
                    // bFilter.
                    case Kingdee.BOS.DatabaseType.MS_SQL_Server:
                        // FGuid is numbered with ROW_NUMBER ordered by owner id. Ties among rows
                        // with the same owner get an arbitrary order, so a given FGuid is not
                        // stable between runs.
                        strSQL = string.Format(
                        @"/*dialect*/ INSERT INTO {0} (FGuid,FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,
                    FOwnerNumber,FOwnerName,FKEEPERTYPEID,FKEEPERTYPENAME,FKEEPERID,FKEEPERNumber,FKEEPERNAME,FMATERIALTYPEID,
                    FMaterialTypeName,FMATERIALID,FMaterialNumber,FMaterialName,FMaterialModel,FLotID,FLotNo,FBOMID,FBOMNumber,
                    FMTONO,FPROJECTNO,FAuxPropId,FAUXPROP,FSTOCKID,FPRODUCEDATE,FEXPIRYDATE,FErpClsID,FErpClsName,FMaterialGroup,FMaterialGroup_FNumber,
                    FMaterialGroupName,FStockNumber,FStockName,FSTOCKSTATUSID,FSTOCKSTATUSNumber,FSTOCKSTATUSNAME,FStockLocId,
                    FSTOCKLOC,FBASEUNITID,FBaseUnitName,FUnitID,FUnitName,FSECUNITID,FSecUnitName,FBASEQTY,FQTY,FSECQTY,
                    FPRECISION,FBASEPRECISION,FSECPRECISION)
                SELECT ROW_NUMBER() OVER(ORDER BY VO.FITEMID) AS FGuid,
                    I.FSTOCKORGID, O.FNUMBER AS FStockOrgNumber,OL.FNAME AS FStockOrgName,I.FOWNERTYPEID AS FOwnerTypeId,
                    TMOL.FNAME AS FOWNERTYPENAME,VO.FITEMID AS FOWNERID,VO.FNUMBER AS FOwnerNumber,VO_L.FNAME AS FOwnerName,
                    I.FKEEPERTYPEID,TKL.FNAME AS FKEEPERTYPENAME,VK.FITEMID AS FKEEPERID,VK.FNUMBER AS FKEEPERNumber, 
                    VK_L.FNAME AS FKEEPERNAME, MB.FCATEGORYID AS FMATERIALTYPEID,CL.FNAME AS FMaterialTypeName,
                    M.FMATERIALID,M.FNUMBER AS FMaterialNumber,	ML.FNAME AS FMaterialName,
                    ML.FSPECIFICATION AS FMaterialModel,I.FLOT AS FLotID,LT.FNUMBER AS FLotNo,	
                    ISNULL(EM.FID,0) AS FBOMID,EM.FNUMBER AS FBOMNumber,I.FMTONO, I.FPROJECTNO , 
                    I.FAUXPROPID  AS FAuxPropId, '' AS FAUXPROP,I.FSTOCKID,
                    --sql server 替换处
                    CONVERT(DATETIME, CASE  WHEN TMS.FISEXPPARTOFLOT = '1' THEN CONVERT(CHAR(20), LT.FPRODUCEDATE, 20) ELSE CONVERT(CHAR(20), I.FPRODUCEDATE, 20) END) fproducedate, 
                    CONVERT(DATETIME, CASE  WHEN TMS.FISEXPPARTOFLOT = '1' THEN CONVERT(CHAR(20), LT.FEXPIRYDATE, 20) ELSE CONVERT(CHAR(20), I.FEXPIRYDATE, 20) END) fexpirydate,
                    MB.FErpClsID, TENL.FCAPTION AS FERPCLSNAME, M.FMaterialGroup, G.FNumber AS FMaterialGroup_FNumber, GL.FNAME AS FMaterialGroupName,
                    SK.FNUMBER AS FStockNumber,SL.FNAME AS FStockName,I.FSTOCKSTATUSID,	ST.FNUMBER  AS FSTOCKSTATUSNUMBER,
                    STL.FNAME AS FSTOCKSTATUSNAME, I.FSTOCKLOCID AS FStockLocId, {2} AS  FSTOCKLOC, 
                    I.FBASEUNITID,	BUL.FNAME AS FBaseUnitName,	I.FSTOCKUNITID AS FUnitID,UL.FNAME AS FUnitName,	
                    I.FSECUNITID,	SUL.FNAME AS FSecUnitName, I.FBASEQTY,
                    CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN I.FBASEQTY ELSE CAST(CAST(I.FBASEQTY*TMS.FSTOREURNOM AS DECIMAL(23, 10))/TMS.FSTOREURNUM AS DECIMAL(23,10)) END AS FQTY,	
                    I.FSECQTY,ISNULL(UU.FPRECISION,2) AS FPRECISION,
                    ISNULL(BU.FPRECISION,2) AS FBASEPRECISION,ISNULL(SU.FPRECISION,2) AS FSECPRECISION
                    FROM {10} I	--即时库存
                    INNER JOIN T_ORG_ORGANIZATIONS O ON O.FORGID=I.FSTOCKORGID	--机构
                    LEFT JOIN T_ORG_ORGANIZATIONS_L OL ON O.FORGID=OL.FORGID AND OL.FLOCALEID={1} --机构名称
                    {3}
                    LEFT JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID={1}	--物料名称、规格型号
                    INNER JOIN T_BD_UNIT BU ON I.FBASEUNITID=BU.FUNITID                                 --基本单位
                    LEFT JOIN T_BD_UNIT_L BUL ON I.FBASEUNITID=BUL.FUNITID AND BUL.FLOCALEID={1}			--基本单位名称
                    LEFT JOIN T_BD_UNIT_L UL ON I.FSTOCKUNITID=UL.FUNITID  AND UL.FLOCALEID={1}		--库存单位名称
                    LEFT JOIN T_BD_UNIT_L SUL ON I.FSECUNITID=SUL.FUNITID  AND SUL.FLOCALEID={1}	--辅助单位名称
                    LEFT JOIN T_BD_UNIT UU ON I.FSTOCKUNITID=UU.FUNITID                     		--库存单位
                    LEFT JOIN T_BD_UNIT SU ON I.FSECUNITID=SU.FUNITID                           	--辅助单位
                    INNER JOIN T_BD_MATERIALBASE MB ON M.FMATERIALID=MB.FMATERIALID	--物料基本信息
                    INNER JOIN T_BD_MATERIALSTOCK TMS ON M.FMATERIALID=TMS.FMATERIALID--单位换算
                    LEFT JOIN T_BD_MATERIALCATEGORY_L CL ON MB.FCATEGORYID=CL.FCATEGORYID AND CL.FLOCALEID={1} --#存货类别名称
                    {4}
                    LEFT JOIN T_BD_STOCK_L SL ON SK.FSTOCKID=SL.FSTOCKID AND SL.FLOCALEID={1}	--#仓库名称
                    LEFT JOIN T_BD_LOTMASTER LT ON I.FLOT=LT.FMASTERID AND LT.FUSEORGID=I.FSTOCKORGID	--#批号
                    {5}--#货主
                    {6}--#保管者
                    LEFT JOIN T_META_OBJECTTYPE_L TMOL ON I.FOWNERTYPEID=TMOL.FID AND TMOL.FLOCALEID= {1}
                    LEFT JOIN T_META_OBJECTTYPE_L TKL ON I.FKEEPERTYPEID=TKL.FID AND  TKL.FLOCALEID= {1}
                    LEFT JOIN T_BD_MATERIALGROUP AS  G ON M.FMaterialGroup=G.FID        --物料分组
                    LEFT JOIN T_BD_MATERIALGROUP_L AS GL ON GL.FID=G.FID AND GL.FLOCALEID={1}--物料分组名
                    LEFT JOIN T_BD_STOCKSTATUS AS ST ON ST.FSTOCKSTATUSID=I.FSTOCKSTATUSID --#库存状态编码
                    LEFT JOIN T_BD_STOCKSTATUS_L AS STL ON STL.FSTOCKSTATUSID=I.FSTOCKSTATUSID AND STL.FLOCALEID={1}--#库存状态名称
                    --加强制索引 WITH(INDEX(IDX_META_FORMENUMITEM_FID))
                    INNER JOIN (SELECT T2.FVALUE,T1.FCAPTION FROM T_META_FORMENUMITEM_L T1 INNER JOIN T_META_FORMENUMITEM T2 WITH(INDEX(IDX_META_FORMENUMITEM_FID)) ON T1.FENUMID = T2.FENUMID  
                    WHERE T2.FID = '{9}' AND T1.FLOCALEID = {1}) TENL ON MB.FERPCLSID = TENL.FVALUE
                    {7}
                    LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON I.FSTOCKLOCID = FVD.FID {8}                                 
                    {11}
                    ",
                    this._tmpInvTable, //临时表
                    this._localeID,     //本地化字段
                    "' '", //仓位
                    CommonService.GetItemJoinSql(this.Context, "I", "T_BD_MATERIAL", "M", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID",
                                      "INNER"),//直接内部联接物料
                    CommonService.GetItemJoinSql(this.Context, "I", "T_BD_STOCK", "SK", "BD_STOCK", "FSTOCKID", "FSTOCKORGID", "INNER"),  //联接仓库
                    CommonService.GetMultiItemJoinSql(this.Context, "I", "V_ITEMCLASS_OWNER", "VO", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "LEFT", true),//可能为空，联接货主
                    CommonService.GetMultiItemJoinSql(this.Context, "I", "V_ITEMCLASS_KEEPER", "VK", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "LEFT", true),//可能为空，联接保管者

                    CommonService.GetItemJoinSql(this.Context, "I", "T_ENG_BOM", "EM", "ENG_BOM", "FBOMID", "FSTOCKORGID", "LEFT"),  //可能为空，联接BOM
                    " ",//商品信息                             
                    metarialErpcls,  //产品类别
                    this.historyStockQuery ? m_GetherTableName : "T_STK_INVENTORY", //即时库存表
                    bFilter   //here:前期库存表用到  where 过滤条件
                );
                // In the SQL Server text above, CONVERT style 20 renders yyyy-mm-dd hh:mi:ss, so
                // production and expiry dates keep their time part. The enum join there forces the
                // index IDX_META_FORMENUMITEM_FID with WITH(INDEX).
                break;
            // In Oracle, KingbaseR6 and DM, the owner and keeper joins ({5}, {6}) sit outside the
            // CTE and are built with alias "TI" rather than "I". The CTE therefore has to expose
            // FOWNERTYPEID, FOWNERID, FKEEPERTYPEID, FKEEPERID and FSTOCKORGID for those joins to
            // resolve.
            case Kingdee.BOS.DatabaseType.Oracle:
                    // Oracle, KingbaseR6 and DM share this text. It uses NVL and NUMBER, cuts both
                    // dates to the day through TO_CHAR and TO_DATE, and writes FAUXPROP as a
                    // single space (Oracle treats '' as NULL). bFilter sits inside the CTE, where
                    // the aliases I, M and SK exist.
                    case Kingdee.BOS.DatabaseType.KingbaseR6:
                    // In all three texts, a stock row is dropped when its org, material, stock,
                    // base unit, material base or material stock data is missing, or when its ERP
                    // class has no caption in this locale, because those are inner joins. Every
                    // other join is LEFT, FBOMID falls back to 0 and each precision falls back to
                    // 2.
                    case Kingdee.BOS.DatabaseType.DM:
            
                    // FQTY turns base quantity into stock-unit quantity as
                    // FBASEQTY*FSTOREURNOM/FSTOREURNUM, rounded to 10 decimals at each step. With
                    // base 12, NOM 1 and NUM 12 it gives 1. If either factor is 0, the base
                    // quantity is copied so nothing divides by zero.
                    strSQL = string.Format(
                @"/*dialect*/ INSERT INTO {0} (FGuid,FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,
                    FOwnerNumber,FOwnerName,FKEEPERTYPEID,FKEEPERTYPENAME,FKEEPERID,FKEEPERNumber,FKEEPERNAME,FMATERIALTYPEID,
                    FMaterialTypeName,FMATERIALID,FMaterialNumber,FMaterialName,FMaterialModel,FLotID,FLotNo,FBOMID,FBOMNumber,
                    FMTONO,FPROJECTNO,FAuxPropId,FAUXPROP,FSTOCKID,FPRODUCEDATE,FEXPIRYDATE,FErpClsID,FErpClsName,FMaterialGroup,FMaterialGroup_FNumber,
                    FMaterialGroupName,FStockNumber,FStockName,FSTOCKSTATUSID,FSTOCKSTATUSNumber,FSTOCKSTATUSNAME,FStockLocId,
                    FSTOCKLOC,FBASEUNITID,FBaseUnitName,FUnitID,FUnitName,FSECUNITID,FSecUnitName,FBASEQTY,FQTY,FSECQTY,
                    FPRECISION,FBASEPRECISION,FSECPRECISION)
               WITH TI AS (SELECT I.FSTOCKORGID, O.FNUMBER FStockOrgNumber,OL.FNAME FStockOrgName,I.FOWNERTYPEID FOwnerTypeId,
                    TMOL.FNAME FOWNERTYPENAME,I.FOWNERID,I.FKEEPERTYPEID,TKL.FNAME FKEEPERTYPENAME,I.FKEEPERID,
                    MB.FCATEGORYID FMATERIALTYPEID,CL.FNAME FMaterialTypeName,M.FMATERIALID,M.FNUMBER FMaterialNumber,	
                    ML.FNAME FMaterialName, ML.FSPECIFICATION FMaterialModel,I.FLOT FLotID,LT.FNUMBER FLotNo,	
                    NVL(EM.FID,0) FBOMID,EM.FNUMBER FBOMNumber,I.FMTONO, I.FPROJECTNO ,
                    I.FAUXPROPID  FAuxPropId, I.FSTOCKID,
                    TO_DATE(CASE  WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(LT.FPRODUCEDATE, 'YYYY-MM-DD') ELSE TO_CHAR(I.FPRODUCEDATE, 'YYYY-MM-DD') END, 'YYYY-MM-DD HH24:MI:SS') FPRODUCEDATE, 
                    TO_DATE(CASE  WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(LT.FEXPIRYDATE, 'YYYY-MM-DD') ELSE TO_CHAR(I.FEXPIRYDATE, 'YYYY-MM-DD') END, 'YYYY-MM-DD HH24:MI:SS') FEXPIRYDATE,
                    MB.FErpClsID, TENL.FCAPTION FERPCLSNAME, M.FMaterialGroup, G.FNumber AS FMaterialGroup_FNumber, GL.FNAME FMaterialGroupName,
                    SK.FNUMBER FStockNumber,SL.FNAME FStockName,I.FSTOCKSTATUSID,	ST.FNUMBER  FSTOCKSTATUSNUMBER,
                    STL.FNAME FSTOCKSTATUSNAME, I.FSTOCKLOCID FStockLocId, {2} FSTOCKLOC, 
                    I.FBASEUNITID,	BUL.FNAME FBaseUnitName,	I.FSTOCKUNITID FUnitID,UL.FNAME FUnitName,	
                    I.FSECUNITID,	SUL.FNAME FSecUnitName, I.FBASEQTY,
                    CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN I.FBASEQTY ELSE CAST(CAST(I.FBASEQTY*TMS.FSTOREURNOM AS NUMBER(23, 10))/TMS.FSTOREURNUM AS NUMBER(23,10)) END AS FQTY,	
                    I.FSECQTY,NVL(UU.FPRECISION,2) FPRECISION,
                    NVL(BU.FPRECISION,2) FBASEPRECISION,NVL(SU.FPRECISION,2) FSECPRECISION
                    FROM {10} I	--即时库存
                    INNER JOIN T_ORG_ORGANIZATIONS O ON O.FORGID=I.FSTOCKORGID	--机构
                    LEFT JOIN T_ORG_ORGANIZATIONS_L OL ON O.FORGID=OL.FORGID AND OL.FLOCALEID={1} --机构名称
                    {3}
                    LEFT JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID={1}	--物料名称、规格型号
                    INNER JOIN T_BD_UNIT BU ON I.FBASEUNITID=BU.FUNITID                                 --基本单位
                    LEFT JOIN T_BD_UNIT_L BUL ON I.FBASEUNITID=BUL.FUNITID AND BUL.FLOCALEID={1}			--基本单位名称
                    LEFT JOIN T_BD_UNIT_L UL ON I.FSTOCKUNITID=UL.FUNITID  AND UL.FLOCALEID={1}		--库存单位名称
                    LEFT JOIN T_BD_UNIT_L SUL ON I.FSECUNITID=SUL.FUNITID  AND SUL.FLOCALEID={1}	--辅助单位名称
                    LEFT JOIN T_BD_UNIT UU ON I.FSTOCKUNITID=UU.FUNITID                     		--库存单位
                    LEFT JOIN T_BD_UNIT SU ON I.FSECUNITID=SU.FUNITID                           	--辅助单位
                    INNER JOIN T_BD_MATERIALBASE MB ON M.FMATERIALID=MB.FMATERIALID	--物料基本信息
                    INNER JOIN T_BD_MATERIALSTOCK TMS ON M.FMATERIALID=TMS.FMATERIALID--单位换算
                    LEFT JOIN T_BD_MATERIALCATEGORY_L CL ON MB.FCATEGORYID=CL.FCATEGORYID AND CL.FLOCALEID={1} --#存货类别名称
                    {4}
                    LEFT JOIN T_BD_STOCK_L SL ON SK.FSTOCKID=SL.FSTOCKID AND SL.FLOCALEID={1}	--#仓库名称
                    LEFT JOIN T_BD_LOTMASTER LT ON I.FLOT=LT.FMASTERID AND LT.FUSEORGID=I.FSTOCKORGID	--#批号                                    
                    LEFT JOIN T_META_OBJECTTYPE_L TMOL ON I.FOWNERTYPEID=TMOL.FID AND TMOL.FLOCALEID= {1}
                    LEFT JOIN T_META_OBJECTTYPE_L TKL ON I.FKEEPERTYPEID=TKL.FID AND  TKL.FLOCALEID= {1}
                    LEFT JOIN T_BD_MATERIALGROUP G ON M.FMaterialGroup=G.FID        --物料分组
                    LEFT JOIN T_BD_MATERIALGROUP_L GL ON GL.FID=G.FID AND GL.FLOCALEID={1}--物料分组名
                    LEFT JOIN T_BD_STOCKSTATUS ST ON ST.FSTOCKSTATUSID=I.FSTOCKSTATUSID --#库存状态编码
                    LEFT JOIN T_BD_STOCKSTATUS_L STL ON STL.FSTOCKSTATUSID=I.FSTOCKSTATUSID AND STL.FLOCALEID={1}--#库存状态名称
                    --加强制索引 /*+INDEX(T2 IDX_META_FORMENUMITEM_FID)*/
                    INNER JOIN (SELECT /*+INDEX(T2 IDX_META_FORMENUMITEM_FID)*/ T2.FVALUE,T1.FCAPTION FROM T_META_FORMENUMITEM_L T1 INNER JOIN T_META_FORMENUMITEM T2 ON T1.FENUMID = T2.FENUMID  
                    WHERE T2.FID = '{9}' AND T1.FLOCALEID = {1}) TENL ON MB.FERPCLSID = TENL.FVALUE
                    {7}
                    LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON I.FSTOCKLOCID = FVD.FID {8}                                      
                    {11} )
             SELECT ROW_NUMBER() OVER(ORDER BY VO.FITEMID) FGUID, TI.FSTOCKORGID, TI.FStockOrgNumber,TI.FStockOrgName,TI.FOwnerTypeId,
                    TI.FOWNERTYPENAME,VO.FITEMID FOWNERID,VO.FNUMBER FOwnerNumber,VO_L.FNAME FOwnerName,
                    TI.FKEEPERTYPEID,TI.FKEEPERTYPENAME,VK.FITEMID FKEEPERID,VK.FNUMBER FKEEPERNumber, 
                    VK_L.FNAME FKEEPERNAME, TI.FMATERIALTYPEID,TI.FMaterialTypeName,
                    TI.FMATERIALID,TI.FMaterialNumber,TI.FMaterialName,
                    TI.FMaterialModel,TI.FLotID,TI.FLotNo,	
                    TI.FBOMID,TI.FBOMNumber,TI.FMTONO, TI.FPROJECTNO ,
                    TI.FAUXPROPID , ' ' FAUXPROP,TI.FSTOCKID,
                    TI.FPRODUCEDATE, TI.FEXPIRYDATE,TI.FErpClsID, TI.FERPCLSNAME, TI.FMaterialGroup, TI.FMaterialGroup_FNumber, TI.FMaterialGroupName,
                    TI.FStockNumber,TI.FStockName,TI.FSTOCKSTATUSID,TI.FSTOCKSTATUSNUMBER,
                    TI.FSTOCKSTATUSNAME, TI.FSTOCKLOCID, TI.FSTOCKLOC, 
                    TI.FBASEUNITID,	TI.FBaseUnitName,TI.FUnitID,TI.FUnitName,	
                    TI.FSECUNITID,	TI.FSecUnitName, TI.FBASEQTY,
                    TI.FQTY,TI.FSECQTY,TI.FPRECISION,TI.FBASEPRECISION,TI.FSECPRECISION
                    FROM TI	
                    {5}--#货主
                    {6}--#保管者                                    
                    ",
                this._tmpInvTable, //临时表
                this._localeID,     //本地化字段
                "' '", //仓位
                CommonService.GetItemJoinSql(this.Context, "I", "T_BD_MATERIAL", "M", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID",
                                  "INNER"),//直接内部联接物料
                CommonService.GetItemJoinSql(this.Context, "I", "T_BD_STOCK", "SK", "BD_STOCK", "FSTOCKID", "FSTOCKORGID", "INNER"),  //联接仓库
                CommonService.GetMultiItemJoinSql(this.Context, "TI", "V_ITEMCLASS_OWNER", "VO", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "LEFT", true),//可能为空，联接货主
                CommonService.GetMultiItemJoinSql(this.Context, "TI", "V_ITEMCLASS_KEEPER", "VK", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "LEFT", true),//可能为空，联接保管者

                CommonService.GetItemJoinSql(this.Context, "I", "T_ENG_BOM", "EM", "ENG_BOM", "FBOMID", "FSTOCKORGID", "LEFT"),  //可能为空，联接BOM
                " ",//商品信息                             
                metarialErpcls,  //产品类别
                this.historyStockQuery ? m_GetherTableName : "T_STK_INVENTORY", //即时库存表
                bFilter   //here:前期库存表用到  where 过滤条件
            );
            break;
            // The default text takes the same format arguments. It uses TO_CHAR and TO_DATE for
            // date-only values, TO_DECIMAL for the unit conversion and ISNULL for defaults, and
            // carries no index hint.
            default:
           
                    // Production and expiry dates come from the lot master when the material keeps
                    // them on the lot (FISEXPPARTOFLOT = '1'), and otherwise from the stock row.
                    // Both are reduced to the date only.
                    strSQL = string.Format(
                "INSERT INTO {0} (FGuid,FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,\r\n                    FOwnerNumber,FOwnerName,FKEEPERTYPEID,FKEEPERTYPENAME,FKEEPERID,FKEEPERNumber,FKEEPERNAME,FMATERIALTYPEID,\r\n                    FMaterialTypeName,FMATERIALID,FMaterialNumber,FMaterialName,FMaterialModel,FLotID,FLotNo,FBOMID,FBOMNumber,\r\n                    FMTONO,FPROJECTNO,FAuxPropId,FAUXPROP,FSTOCKID,FPRODUCEDATE,FEXPIRYDATE,FErpClsID,FErpClsName,FMaterialGroup,FMaterialGroup_FNumber,\r\n                    FMaterialGroupName,FStockNumber,FStockName,FSTOCKSTATUSID,FSTOCKSTATUSNumber,FSTOCKSTATUSNAME,FStockLocId,\r\n                    FSTOCKLOC,FBASEUNITID,FBaseUnitName,FUnitID,FUnitName,FSECUNITID,FSecUnitName,FBASEQTY,FQTY,FSECQTY,\r\n                    FPRECISION,FBASEPRECISION,FSECPRECISION)\r\n                SELECT ROW_NUMBER() OVER(ORDER BY VO.FITEMID) AS FGuid,\r\n                    I.FSTOCKORGID, O.FNUMBER AS FStockOrgNumber,OL.FNAME AS FStockOrgName,I.FOWNERTYPEID AS FOwnerTypeId,\r\n                    TMOL.FNAME AS FOWNERTYPENAME,VO.FITEMID AS FOWNERID,VO.FNUMBER AS FOwnerNumber,VO_L.FNAME AS FOwnerName,\r\n                    I.FKEEPERTYPEID,TKL.FNAME AS FKEEPERTYPENAME,VK.FITEMID AS FKEEPERID,VK.FNUMBER AS FKEEPERNumber, \r\n                    VK_L.FNAME AS FKEEPERNAME, MB.FCATEGORYID AS FMATERIALTYPEID,CL.FNAME AS FMaterialTypeName,\r\n                    M.FMATERIALID,M.FNUMBER AS FMaterialNumber,	ML.FNAME AS FMaterialName,\r\n                    ML.FSPECIFICATION AS FMaterialModel,I.FLOT AS FLotID,LT.FNUMBER AS FLotNo,	\r\n                    ISNULL(EM.FID,0) AS FBOMID,EM.FNUMBER AS FBOMNumber,I.FMTONO, I.FPROJECTNO ,\r\n                    I.FAUXPROPID  AS FAuxPropId, '' AS FAUXPROP,I.FSTOCKID,\r\n                    TO_DATE(CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(LT.FPRODUCEDATE,'yyyy-MM-dd') ELSE TO_CHAR(I.FPRODUCEDATE,'yyyy-MM-dd') END,'yyyy-MM-dd') AS FPRODUCEDATE,\r\n                    TO_DATE(CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(LT.FEXPIRYDATE,'yyyy-MM-dd')  ELSE TO_CHAR(I.FEXPIRYDATE,'yyyy-MM-dd') END,'yyyy-MM-dd') AS FEXPIRYDATE,\r\n                    MB.FErpClsID, TENL.FCAPTION AS FERPCLSNAME, M.FMaterialGroup, G.FNumber AS FMaterialGroup_FNumber, GL.FNAME AS FMaterialGroupName,\r\n                    SK.FNUMBER AS FStockNumber,SL.FNAME AS FStockName,I.FSTOCKSTATUSID,	ST.FNUMBER  AS FSTOCKSTATUSNUMBER,\r\n                    STL.FNAME AS FSTOCKSTATUSNAME, I.FSTOCKLOCID AS FStockLocId, {2} AS  FSTOCKLOC, \r\n                    I.FBASEUNITID,	BUL.FNAME AS FBaseUnitName,	I.FSTOCKUNITID AS FUnitID,UL.FNAME AS FUnitName,	\r\n                    I.FSECUNITID,	SUL.FNAME AS FSecUnitName,I.FBASEQTY,\r\n                    CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN I.FBASEQTY ELSE TO_DECIMAL(TO_DECIMAL(I.FBASEQTY*TMS.FSTOREURNOM,23, 10)/TMS.FSTOREURNUM,23,10) END AS FQTY,	\r\n                    I.FSECQTY,ISNULL(UU.FPRECISION,2) AS FPRECISION,\r\n                    ISNULL(BU.FPRECISION,2) AS FBASEPRECISION,ISNULL(SU.FPRECISION,2) AS FSECPRECISION\r\n                    FROM {10} I	--即时库存\r\n                    INNER JOIN T_ORG_ORGANIZATIONS O ON O.FORGID=I.FSTOCKORGID	--机构\r\n                    LEFT JOIN T_ORG_ORGANIZATIONS_L OL ON O.FORGID=OL.FORGID AND OL.FLOCALEID={1} --机构名称\r\n                    {3}\r\n                    LEFT JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID={1}	--物料名称、规格型号\r\n                    INNER JOIN T_BD_UNIT BU ON I.FBASEUNITID=BU.FUNITID                                 --基本单位\r\n                    LEFT JOIN T_BD_UNIT_L BUL ON I.FBASEUNITID=BUL.FUNITID AND BUL.FLOCALEID={1}			--基本单位名称\r\n                    LEFT JOIN T_BD_UNIT_L UL ON I.FSTOCKUNITID=UL.FUNITID  AND UL.FLOCALEID={1}		--库存单位名称\r\n                    LEFT JOIN T_BD_UNIT_L SUL ON I.FSECUNITID=SUL.FUNITID  AND SUL.FLOCALEID={1}	--辅助单位名称\r\n                    LEFT JOIN T_BD_UNIT UU ON I.FSTOCKUNITID=UU.FUNITID                     		--库存单位\r\n                    LEFT JOIN T_BD_UNIT SU ON I.FSECUNITID=SU.FUNITID                           	--辅助单位\r\n                    INNER JOIN T_BD_MATERIALBASE MB ON M.FMATERIALID=MB.FMATERIALID	--物料基本信息\r\n                    INNER JOIN T_BD_MATERIALSTOCK TMS ON M.FMATERIALID=TMS.FMATERIALID--单位换算\r\n                    LEFT JOIN T_BD_MATERIALCATEGORY_L CL ON MB.FCATEGORYID=CL.FCATEGORYID AND CL.FLOCALEID={1} --#存货类别名称\r\n                    {4}\r\n                    LEFT JOIN T_BD_STOCK_L SL ON SK.FSTOCKID=SL.FSTOCKID AND SL.FLOCALEID={1}	--#仓库名称\r\n                    LEFT JOIN T_BD_LOTMASTER LT ON I.FLOT=LT.FMASTERID	--#批号\r\n                    {5}--#货主\r\n                    {6}--#保管者\r\n                    LEFT JOIN T_META_OBJECTTYPE_L TMOL ON I.FOWNERTYPEID=TMOL.FID AND TMOL.FLOCALEID= {1}\r\n                    LEFT JOIN T_META_OBJECTTYPE_L TKL ON I.FKEEPERTYPEID=TKL.FID AND  TKL.FLOCALEID= {1}\r\n                    LEFT JOIN T_BD_MATERIALGROUP AS  G ON M.FMaterialGroup=G.FID        --物料分组\r\n                    LEFT JOIN T_BD_MATERIALGROUP_L AS GL ON GL.FID=G.FID AND GL.FLOCALEID={1}--物料分组名\r\n                    LEFT JOIN T_BD_STOCKSTATUS AS ST ON ST.FSTOCKSTATUSID=I.FSTOCKSTATUSID --#库存状态编码            \r\n                    LEFT JOIN T_BD_STOCKSTATUS_L AS STL ON STL.FSTOCKSTATUSID=I.FSTOCKSTATUSID AND STL.FLOCALEID={1}--#库存状态名称            \r\n                    INNER JOIN (SELECT T2.FVALUE,T1.FCAPTION FROM T_META_FORMENUMITEM_L T1 INNER JOIN T_META_FORMENUMITEM T2 ON T1.FENUMID = T2.FENUMID  \r\n                    WHERE T2.FID = '{9}' AND T1.FLOCALEID = {1}) TENL ON MB.FERPCLSID = TENL.FVALUE\r\n                    {7}\r\n                    LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON I.FSTOCKLOCID = FVD.FID {8}                                 \r\n                    {11}\r\n                    ",
                    this._tmpInvTable, //临时表
                    this._localeID,     //本地化字段
                    "' '", //仓位
                    CommonService.GetItemJoinSql(this.Context, "I", "T_BD_MATERIAL", "M", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID",
                                  "INNER"),//直接内部联接物料
                    CommonService.GetItemJoinSql(this.Context, "I", "T_BD_STOCK", "SK", "BD_STOCK", "FSTOCKID", "FSTOCKORGID", "INNER"),  //联接仓库
                    CommonService.GetMultiItemJoinSql(this.Context, "I", "V_ITEMCLASS_OWNER", "VO", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "LEFT", true),//可能为空，联接货主
                    CommonService.GetMultiItemJoinSql(this.Context, "I", "V_ITEMCLASS_KEEPER", "VK", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "LEFT", true),//可能为空，联接保管者

                    CommonService.GetItemJoinSql(this.Context, "I", "T_ENG_BOM", "EM", "ENG_BOM", "FBOMID", "FSTOCKORGID", "LEFT"),  //可能为空，联接BOM
                    " ",//商品信息                             
                    metarialErpcls,  //产品类别
                    this.historyStockQuery ? m_GetherTableName : "T_STK_INVENTORY", //即时库存表
                    bFilter   //here:前期库存表用到  where 过滤条件
                );
                break;
            }
                // ExecuteBatch takes a list, so the single insert is wrapped in one.
                List<string> sb = new List<string>();
                sb.Add(strSQL);
            
                // An exception from the insert propagates from here, and the index step below is
                // then not reached.
                DBUtils.ExecuteBatch(this.Context, sb, 1);
            // The index is built only after the temp table has been filled.
            CreateInvTableIndex();
             
        }

	}
}
