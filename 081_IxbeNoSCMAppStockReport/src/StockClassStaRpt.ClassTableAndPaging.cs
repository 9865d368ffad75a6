/*
 * Builds and fills the session tables behind the stock class statistics report, all named by
 * instance fields that the methods share. CreateSessionClassRptTable defines the class table,
 * whose inbound and outbound interval columns come from _intervalColStrRK and _intervalColStrCK.
 * GetPageDt has the bill classes registered in rptBills generate SQL that writes document rows
 * into the stock bill table, one business type at a time, then opening balances, and then indexes
 * that table. GetListRecord reads that table, so it runs after GetPageDt; it aggregates the rows
 * per stock dimension into the list table with master data names, units and precisions. The two
 * truncate methods empty either all four tables or only the report and class ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Resource;
using IxbeNo.SCM.App.Stock.Report.ClassStockDetail;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class StockClassStaRpt : SysReportBaseService
    {
        /// <summary>
        /// 创建物流流水台账临时表
        /// </summary>
        private void CreateSessionClassRptTable()
        {
            // Column definitions for the class report session table. {0} holds the inbound
            // interval columns and {1} the outbound ones. Each is comma-joined and given a
            // trailing comma only when non-empty, so an empty list still leaves the fixed quantity
            // columns valid. FAUXPROP defaults to a single space and the three precision columns
            // default to 0, so rows inserted without them never hold null there.
            string creataSql = string.Format(
                            @"(
                                          FGUID VARCHAR(36) NOT NULL DEFAULT ( NEWID() ) ,   --行唯一标识
                                          FFormId NVARCHAR(80) ,               --单据类型ID
                                          FSTOCKORGID INT ,                    --库存组织ID
                                          FStockOrgNumber NVARCHAR(80) ,      --库存组织编码
                                          FStockOrgName NVARCHAR(80) ,		 --库存组织名称
                                          FMATERIALID INT ,					--物料ID
                                          FMaterialNumber NVARCHAR(80) ,	--物料编码
                                          FMaterialName NVARCHAR(255) ,		--物料名称
                                          FMaterialModel NVARCHAR(510) ,    --规格型号
                                          FErpClsID INT ,                     --物料属性
                                          FMaterialGroup NVARCHAR(255) ,                 --物料分组
                                          FMaterialGroupName NVARCHAR(100) ,   --物料分组名称
                                          FCATEGORYID INT ,					--存货类别ID
                                          FMaterialTypeName NVARCHAR(100) ,	--存货类别名称
                                          FLotID INT ,					    --批号主档ID
                                          FLotNo NVARCHAR(255) ,			--批号
                                          FPRODUCEDATE DATETIME NULL ,        --生成日期
                                          FEXPIRYDATE DATETIME NULL ,        --有效期
                                          FAuxPropId INT ,		             --辅助属性
                                          FAUXPROP  NVARCHAR(1000)  NOT NULL DEFAULT(' '),
                                          FSTOCKID INT,                       --仓库ID
                                          FStockNumber NVARCHAR(80) ,		--仓库编码
                                          FStockName NVARCHAR(80) ,			--仓库名称
                                          FStockLocId INT ,		            --仓位ID(注意)
                                          FSTOCKLOC NVARCHAR(300) ,                --仓位
                                          FGROUPId INT ,		           --仓库分组(FId)
                                          FGROUPNAME NVARCHAR(200) ,        --仓库分组名称 
                                          FSTOCKSTATUSID INT ,					--库存状态
                                          FSTOCKSTATUSNAME NVARCHAR(80) ,    --库存状态名称
                                          FMTONO NVARCHAR(255) ,             --计划跟踪号
                                          FBOMNumber NVARCHAR(80) ,         --BOM版本
                                          FOWNERTYPEID VARCHAR(36) ,	     --货主类别ID
                                          FOWNERTYPENAME NVARCHAR(100) ,     --货主类别
                                          FOWNERID INT ,                    --货主ID
                                          FOwnerNumber NVARCHAR(100) ,		--货主编码
                                          FOwnerName NVARCHAR(255) ,		--货主名称
                                          FKEEPERTYPEID VARCHAR(36) ,		--保管者类型
                                          FKEEPERTYPENAME NVARCHAR(100) ,		--保管者类型
                                          FKEEPERID INT ,				    --保管者
                                          FKEEPERNAME NVARCHAR(255) ,       --保管者名称
                                          FBASEUNITID INT ,					--基本单位ID
                                          FBaseUnitName NVARCHAR(80) ,		--基本单位
                                          FUnitID INT ,		                --库存单位ID
                                          FUnitName NVARCHAR(80) ,			--库存单位
                                          FSECUNITID INT ,					--辅助单位ID
                                          FSecUnitName NVARCHAR(80) ,		--辅助单位
                                          FBASEUNITPRE INT NOT NULL DEFAULT(0), 
                                          FSTOCKUNITPRE INT NOT NULL DEFAULT(0), 
                                          FSECUNITPRE INT NOT NULL DEFAULT(0),
                                          {0}
                                          FBASEQTY_rk DECIMAL(23, 10) ,						--基本数量
                                          FQTY_rk DECIMAL(23, 10) ,							--库存数量
                                          FSECQTY_rk DECIMAL(23, 10) ,						--辅助单位数量
                                          {1}
                                          FBASEQTY_ck DECIMAL(23, 10) ,						--基本数量
                                          FQTY_ck DECIMAL(23, 10) ,							--库存数量
                                          FSECQTY_ck DECIMAL(23, 10) 						--辅助单位数量
                                          );", 
                                          _intervalColStrRK.Count() > 0 ? string.Join(",", _intervalColStrRK) + ",": "",
                                          _intervalColStrCK.Count() > 0 ? string.Join(",", _intervalColStrCK) + ",": "");
            // The returned name is kept for the truncate methods.
            _tmpRptClassDataTb = DBUtils.CreateSessionTemplateTable(this.Context, "TM_STK_StockClassRptClassData", creataSql);

        }

        /// <summary>
        /// 清空会话内的临时表
        /// </summary>
        private void TruncateTmpTable()
        {
            // Empties all four session tables, including the stock bill and list tables that
            // TruncateCurPageTable leaves alone.
            string truncateTmpTable = "TRUNCATE TABLE {0}";
            // The statements are collected into one list so that a single DBUtils.ExecuteBatch
            // call issues all of them.
            List<string> tmpTables = new List<string>();
            // Emptying the stock bill table means the next GetPageDt starts with none of the
            // earlier document or opening balance rows, which GetListRecord would otherwise sum
            // again.
            tmpTables.Add(string.Format(truncateTmpTable, this._tmpStockBillTb));
            // GetListRecord fills the list table with a plain INSERT that adds rows. Without this
            // truncate, a rerun would leave two sets of aggregated rows in it.
            tmpTables.Add(string.Format(truncateTmpTable, this._tmpListDataTb));
            // The report data table is emptied with the others, so no rows from a previous run
            // remain in any of the four tables.
            tmpTables.Add(string.Format(truncateTmpTable, this._tmpRptDataTb));
            // The class table is the one CreateSessionClassRptTable created, whose name it stored
            // in _tmpRptClassDataTb.
            tmpTables.Add(string.Format(truncateTmpTable, this._tmpRptClassDataTb));
            // These truncates run under _ctx, while GetPageDt and GetListRecord run their
            // statements under base.Context and this.Context.
            DBUtils.ExecuteBatch(_ctx, tmpTables, 4);
        }

        /// <summary>
        /// 页面切换
        /// 清空临时表
        /// </summary>
        private void TruncateCurPageTable() 
        {
            // On a page switch only the report and class tables are emptied. The stock bill and
            // list tables keep their rows.
            string truncateTmpTable = "TRUNCATE TABLE {0}";
            // GetPageDt and GetListRecord write only to the stock bill and list tables, which stay
            // untouched here, so their rows are still available after the page switch.
            List<string> tmpTables = new List<string>();
            tmpTables.Add(string.Format(truncateTmpTable, this._tmpRptDataTb));
            tmpTables.Add(string.Format(truncateTmpTable, this._tmpRptClassDataTb));
            // This is the same single batch call as in TruncateTmpTable, also run under _ctx, but
            // it holds only the two per-page statements.
            DBUtils.ExecuteBatch(_ctx, tmpTables, 4);
        }



        /// <summary>
        /// 获取库存分布临时表
        /// </summary>
        protected void GetPageDt(IRptParams filter)
        {
            // Fills the stock bill session table in two passes: interval documents grouped by
            // business type, then opening balances.
            List<SqlObject> sqls = new List<SqlObject>();
            

            #region 期间业务数据单据流水账查询
            // Initial receives this one list object for every bill of a business type. Clear runs
            // only after all of that type's GetFullSql calls, so each bill still sees the type's
            // three names when its SQL is built, whether or not Initial copies the list.
            List<string> Columns = new List<string>();
            //所有单据的组装，按业务类型分列
            foreach (var type in this._intervalInfoList)
            {
                // Each business type adds its own base, stock and auxiliary quantity column names
                // for its bills to write into.
                Columns.Add(type.BaseKey);
                // The names go in as base key, stock key, then auxiliary key, and every bill of
                // the type receives them in that order.
                Columns.Add(type.StockKey);
                // Every type contributes exactly three names, so the list that each bill receives
                // in this pass always holds three entries.
                Columns.Add(type.AuxKey);

                //需要统计的单据类型集合
                foreach (var billType in type.BillTypeSouce)
                {
                    //从Map中拿出对应的单据数据类的实例化对象，该对象的数据构成的查询语句将用来构建具体的报表
                    AbstractClassStockDetailGetData obj = null;
                    // Keys are looked up upper-cased. A bill type with no registered class leaves
                    // obj null and contributes nothing.
                    rptBills.TryGetValue(billType.ToUpper(), out obj);//通过map得到实例对象

                    // The instance comes from the shared rptBills map, so a bill type listed under
                    // several business types reuses one object. Every use runs the whole setup
                    // sequence below before any SQL is generated.
                    if (obj != null)
                    {
                        // Context is assigned on every use, before Initial, and this is the only
                        // place in the loop where it is set.
                        obj.Context = base.Context;//为单据数据类的实例对象设置上下文
                        // Both passes keep this order: Initial, field structure, filter parameters
                        // and organisation dates first, then BuildFullFilter, and only then the
                        // SQL that is generated from them.
                        obj.Initial(this._tmpStockBillTb, this._stkOrgIdCollect, Columns, type.IsInFlag, false);//初始化会话内表名
                        obj.InitialFullField();//初始化列表结构
                        obj.SetRptParms(filter);//根据筛选条件确定成查询语句中的过滤条件(完全动态sql的法则过滤条件写在列字段中)
                        // The same dctOrgDate and dctOrgClosed dictionaries are passed to every
                        // bill class in both passes, so all bills work from one set of
                        // organisation dates and dctOrgClosed entries.
                        obj.InitialOrgDate(this.dctOrgDate, this.dctOrgClosed);
                        obj.BuildFullFilter();
                        // GetFullSql only appends statements to sqls and runs nothing itself.
                        // Execution waits for the batch below, after every bill of this business
                        // type has added its statements.
                        obj.GetFullSql(sqls);//根据筛选条件和用户设置的展示列生成对应单据数据的查询语句
                    }
                }
                // Cleared after each business type so the next type's bill classes receive only
                // its own three quantity column names.
                Columns.Clear();

                // Each business type's statements run before the next type is prepared. The list
                // is cleared so they are not run a second time.
                if (sqls.Count() > 0)
                {
                    // Each business type's statements run in one call, with 120 passed as the time
                    // argument. No exception is caught here, so a failing statement ends GetPageDt
                    // before the later types, the opening pass and the index build. For example,
                    // three types whose bills all produce SQL give three batches here and at most
                    // one opening batch below.
                    DBUtils.ExecuteBatchWithTime(base.Context, sqls, 120);
                    sqls.Clear();
                }
            }
            #endregion
            // Opening balances are gathered only when the interval pass wrote rows or
            // zero-activity rows are to be shown. Otherwise the opening queries and the index
            // build are both skipped.
            if (DBUtils.ExecuteScalar<int>(
                this.Context, string.Format(" SELECT COUNT(1) FROM {0} ", this._tmpStockBillTb)) > 0 ||
                !this.isNoHappenNoShow)//如果有数据要处理或设置为显示零发生额，那么需要统计期初数据
            {
                #region 期初数据查询
                // Each value pairs a bill type key with the value that Initial receives in its
                // fourth argument.
                foreach (var typePair in this.classBillDatas.Values)
                {
                    // The lookup works as in the interval pass: the key is upper-cased, and a key
                    // without a registered class is skipped without adding any statement.
                    AbstractClassStockDetailGetData obj = null;
                    rptBills.TryGetValue(typePair.Key.ToUpper(), out obj);
                    if (obj != null)
                    {
                        obj.Context = base.Context;
                        // The opening pass passes no column list, passes the pair's value where
                        // the interval pass passed IsInFlag, and passes isNoHappenNoShow where the
                        // interval pass passed false. GetQcDataSql adds its statements to the same
                        // list that is run below.
                        obj.Initial(this._tmpStockBillTb, this._stkOrgIdCollect, null, typePair.Value, isNoHappenNoShow);//初始化会话内表名
                        // InitialFullField through BuildFullFilter run in the same order as in the
                        // interval pass, with the same filter and organisation data, so both
                        // passes are set up from identical inputs.
                        obj.InitialFullField();
                        obj.SetRptParms(filter);
                        obj.InitialOrgDate(this.dctOrgDate, this.dctOrgClosed);
                        obj.BuildFullFilter();
                        // GetQcDataSql takes the place of GetFullSql, so the opening statements
                        // come from the same setup sequence as the interval ones.
                        obj.GetQcDataSql(sqls);
                    }
                }
                // When no bill class produced opening statements, this batch is skipped. The index
                // build below still runs, because it depends only on the outer condition.
                if (sqls.Count() > 0)
                {
                    // Initial received the stock bill table name in this pass as well.
                    // GetListRecord later sums FBASEQTY_qc, FQTY_qc and FSECQTY_qc from that table
                    // beside the interval sums, in one grouping.
                    DBUtils.ExecuteBatchWithTime(base.Context, sqls, 120);
                    sqls.Clear();
                }
                #endregion
                // The indexes are built once both passes have filled the table, so those inserts
                // run without them.
                CreateStockBillTableIndex(_tmpStockBillTb);//建立临时表索引，提升查询速度
            }
        }
       /// <summary>
       /// 创建库存临时表索引，再关联，为提升性能
       /// </summary>
       /// <param name="tabName"></param>
        private void CreateStockBillTableIndex(string tabName) 
        {
            // Index names come from the upper-cased table name with TMP replaced: a table named
            // tmp12ab gets IM12AB on FMATERIALID and ID12AB on FGUID. The two names differ only
            // when the upper-cased name contains TMP. The existence check lets this method run
            // again on the same table without failing.
            var sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
                tabName.ToUpper().Replace("TMP", "IM"), tabName);
            // The FMATERIALID index serves joins on material, such as GetListRecord's join from
            // the stock bill table to T_BD_MaterialStock. When GetListRecord calls this method,
            // the list table gets the same index on its own FMATERIALID.
            DBUtils.Execute(base.Context, sql);
            // Each index has its own existence check and its own Execute call, so the FGUID index
            // is still created when the material index already exists.
            sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FGUID)",
                tabName.ToUpper().Replace("TMP", "ID"), tabName);
            DBUtils.Execute(base.Context, sql);//ID索引用于临时表关联
        }


        /// <summary>
        /// 将会话内的临时表关联物理表得到流转卡上的物理属性
        /// </summary>
        private void GetListRecord()
        {
            // Rows of the stock bill table are grouped by form, organisation, material, lot,
            // dates, auxiliary property, MTO number, BOM, status, warehouse, location, owner,
            // keeper and units, with the opening quantities and the {12} and {13} sum lists
            // summed, so each combination becomes one list row with a new FGUID. The stock unit
            // comes from T_BD_MaterialStock and not from the bill rows. Inner joins to the
            // material, material base, material stock and base and stock unit tables drop rows
            // that have no match there. The {10} and {11} names serve as both insert columns and
            // select items, so each must be a column that T1 provides.
            string sql = string.Format(
                       @"INSERT /*+ APPEND */ INTO {0} ( 
                                          FGUID ,   --行唯一标识
                                          FFormId  ,               --单据类型ID
                                          FSTOCKORGID ,                    --库存组织ID
                                          FStockOrgNumber ,      --库存组织编码
                                          FStockOrgName ,		 --库存组织名称
                                          FMASTERID,
                                          FMATERIALID ,					--物料ID
                                          FMaterialNumber ,	--物料编码
                                          FMaterialName ,		--物料名称
                                          FMaterialModel  ,    --
                                          FErpClsID ,                     ----物料属性
                                          FMaterialGroup ,                 --物料分组
                                          FMaterialGroup_FNumber,
                                          FMaterialGroupName,   ----物料分组名称
                                          FCATEGORYID ,					--存货类别ID
                                          FMaterialTypeName ,	--存货类别名称
                                          FLotID ,					  ----批号主档ID
                                          FLotNo ,			--批号
                                          FPRODUCEDATE ,        --生成日期
                                          FEXPIRYDATE ,        --有效期
                                          FAuxPropId ,		             --辅助属性
                                          FAUXPROP,
                                          FSTOCKID,
                                          FStockNumber  ,		--仓库编码
                                          FStockName ,			--仓库名称
                                          FStockLocId ,		            --仓位ID(注意)
                                          FSTOCKLOC ,                --仓位
                                          FGROUPId ,		         ----仓库分组(FId)
                                          FGROUPNAME ,        ----仓库分组名称 
                                          FSTOCKSTATUSID ,					--库存状态
                                          FSTOCKSTATUSNAME ,    --库存状态名称
                                          FSTOCKSTATUSNUMBER ,
                                          FMTONO ,             --计划跟踪号
                                          FBOMID ,
                                          FBOMNumber ,         --BOM版本
                                          FOWNERTYPEID ,	     --货主类别ID
                                          FOWNERTYPENAME ,     --货主类别
                                          FOWNERID ,                    --货主ID
                                          FOwnerNumber ,		----货主编码
                                          FOwnerName  ,		--货主名称
                                          FKEEPERTYPEID ,		--保管者类型
                                          FKEEPERTYPENAME ,
                                          FKEEPERID ,				    --保管者
                                          FKEEPERNumber,     --保管者编码
                                          FKEEPERNAME,       --保管者名称                                          
                                          FBASEUNITID,					--基本单位ID
                                          FBASEUNITNAME,
                                          FUnitID ,		                --库存单位ID
                                          FUnitName,
                                          FSECUNITID, 					--辅助单位ID
                                          FSecUnitName, 		--辅助单位
                                          FSTOREURNUM,
                                          FSTOREURNOM,	
                                          FBASEUNITPRE, 
                                          FSTOCKUNITPRE, 
                                          FBASEQTY_qc,						--起始基本数量
                                          FQTY_qc,							--起始库存数量
                                          FSECQTY_qc,						--起始辅助单位数量
                                          {10}
                                          {11}
                                          FSECUNITPRE                                            
                                 ) 
                                 SELECT  
                                 NEWID() AS FGUID ,
                                 T1.FFORMID, 
                                 T1.FSTOCKORGID, 
                                 TORG.FNUMBER AS FSTOCKORGNUMBER, 
                                 TORGL.FNAME AS FSTOCKORGNAME ,
                                 TM.FMASTERID,
                                 T1.FMATERIALID, 
                                 TM.FNUMBER AS FMATERIALNUMBER, 
                                 TML.FNAME AS FMATERIALNAME, 
                                 TML.FSPECIFICATION AS FMATERIALMODEL,
                                 TMB.FErpClsID AS FErpClsID,
                                 TMG.FID AS FMaterialGroup,
                                 ISNULL(TMG.FNUMBER, '') AS FMaterialGroup_FNumber,
                                 ISNULL(TMGL.FNAME,'') AS FMaterialGroupName ,   
                                 TMB.FCATEGORYID AS FMATERIALTYPEID,
                                 ISNULL(TMTL.FNAME,' ') AS FMATERIALTYPENAME,
                                 T1.FLOTID,
                                 LT.FNUMBER AS FLOTNO,
                                 T1.FPRODUCEDATE, 
                                 T1.FEXPIRYDATE,   
                                 T1.FAUXPROPID,  
                                 ' ' AS FAUXPROP,
                                 TBS.FSTOCKID,
                                 TBS.FNUMBER AS FSTOCKNUMBER,
                                 TBSL.FNAME AS FSTOCKNAME,
                                 T1.FSTOCKLOCID,
                                 ' ' AS FSTOCKLOC,
                                 TBSG.FID AS FGROUPId ,		          
                                 TBSGL.FNAME AS FGROUPNAME ,     
                                 T1.FSTOCKSTATUSID, 
                                 TBSSL.FNAME AS FSTOCKSTATUSNAME,
                                 TBSS.FNUMBER AS FSTOCKSTATUSNUMBER, 
                                 T1.FMTONO, 
                                 TB.FID ,
                                 TB.FNUMBER AS FBOMNumber,
                                 T1.FOWNERTYPEID, 
                                 CASE T1.FOWNERTYPEID WHEN 'BD_Supplier' THEN N'{3}' WHEN 'BD_Customer' THEN N'{4}' ELSE N'{5}' END AS FOWNERTYPENAME, 
                                 T1.FOWNERID,
                                 TOWNER.FNumber AS FOwnerNumber ,		--货主编码
                                 TOWNERL.FNAME AS FOWNERNAME, 
                                 T1.FKEEPERTYPEID,
                                 CASE T1.FKEEPERTYPEID WHEN 'BD_Supplier' THEN N'{3}' WHEN 'BD_Customer' THEN N'{4}' ELSE N'{5}' END AS FKEEPERTYPENAME, 
                                 T1.FKEEPERID,
                                 TKP.FNumber AS FKEEPERNumber ,		--保管者编码
                                 TKPL.FNAME AS FKEEPERNAME,                                 
                                 T1.FBASEUNITID,					--基本单位ID
                                 TULB.FNAME AS FBASEUNITNAME,
                                 T1.FUnitID ,		                --库存单位ID
                                 TULS.FNAME AS FUnitName,
                                 T1.FSECUNITID, 					--辅助单位ID
                                 TULA.FNAME AS FSecUnitName,
                                 TMS.FSTOREURNUM AS FSTOREURNUM,
                                 TMS.FSTOREURNOM AS FSTOREURNOM,	
                                 ISNULL(TUB.FPRECISION,0) AS FBASEUNITPRE, 
                                 ISNULL(TUS.FPRECISION,0) AS FSTOCKUNITPRE, 
                                 FBASEQTY_qc,						--起始基本数量
                                 FQTY_qc,							--起始库存数量
                                 FSECQTY_qc,						--起始辅助单位数量
                                 {10}
                                 {11}
                                 ISNULL(TUA.FPRECISION,0) AS FSECUNITPRE 
                                 FROM (SELECT T.FFormId,
									          T.FSTOCKORGID,
									          T.FMATERIALID,
									          T.FCATEGORYID,
									          T.FPRODUCEDATE,
									          T.FEXPIRYDATE,
									          T.FAuxPropId,
									          T.FMTONO,
									          T.FBOMID,
									          T.FBOMNumber,
									          T.FLotID,
									          T.FLotNo,
									          T.FGROUPId,
									          T.FSTOCKSTATUSID,
									          T.FSTOCKID,
									          T.FStockLocId,
									          T.FOWNERTYPEID,
									          T.FOWNERID,
									          T.FKEEPERTYPEID,
									          T.FKEEPERID,
									          T.FBASEUNITID,
									          TS.FSTOREUNITID AS FUnitID,
                                              SUM(FBASEQTY_qc) FBASEQTY_qc,
                                              SUM(FQTY_qc) FQTY_qc,							
                                              SUM(FSECQTY_qc) FSECQTY_qc,						
                                              {12}
                                              {13}
									          FSECUNITID FROM {1} T INNER JOIN T_BD_MaterialStock TS ON T.FMATERIALID = TS.FMATERIALID
                                              GROUP BY T.FFormId,T.FSTOCKORGID,T.FMATERIALID, T.FCATEGORYID,T.FPRODUCEDATE,T.FEXPIRYDATE, T.FAuxPropId,T.FMTONO, T.FBOMID,
									          T.FBOMNumber, T.FLotID,T.FLotNo,T.FGROUPId, T.FSTOCKSTATUSID,T.FSTOCKID,T.FStockLocId,T.FOWNERTYPEID,T.FOWNERID,T.FKEEPERTYPEID,
									          T.FKEEPERID,T.FBASEUNITID,TS.FSTOREUNITID,T.FSECUNITID) T1  
                                 INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID=TM.FMATERIALID                                  
                                 INNER JOIN T_BD_MATERIALBASE TMB ON T1.FMATERIALID=TMB.FMATERIALID 
                                 INNER JOIN T_BD_MATERIALSTOCK TMS ON T1.FMATERIALID=TMS.FMATERIALID
                                 LEFT JOIN T_BD_MATERIAL_L TML ON T1.FMATERIALID=TML.FMATERIALID AND TML.FLOCALEID={2} 
                                 LEFT JOIN T_BD_MATERIALCATEGORY_L TMTL ON TMB.FCATEGORYID=TMTL.FCATEGORYID AND TMTL.FLOCALEID={2}        
                                 LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP=TMG.FID 
                                 LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TM.FMATERIALGROUP=TMGL.FID AND TMGL.FLOCALEID= {2} 
                                 LEFT JOIN T_BD_STOCK TBS ON T1.FSTOCKID=TBS.FSTOCKID 
                                 LEFT JOIN T_BD_STOCKGROUP TBSG ON TBSG.FID=TBS.FGROUP
			                     LEFT JOIN T_BD_STOCKGROUP_L TBSGL ON TBSG.FID = TBSGL.FID AND TBSGL.FLOCALEID={2} 
                                 LEFT JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSTOCKORGID=TORG.FORGID 
                                 LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID AND TORGL.FLOCALEID={2} 
                                 LEFT JOIN {6} TOWNERL ON T1.FOWNERID=TOWNERL.FITEMID AND TOWNERL.FLOCALEID={2} 
                                 LEFT JOIN {8} TOWNER ON T1.FOWNERID=TOWNER.FITEMID
                                 LEFT JOIN T_BD_STOCK_L TBSL ON T1.FSTOCKID=TBSL.FSTOCKID AND TBSL.FLOCALEID={2} 
                                 --LEFT JOIN T_BD_DEPARTMENT_L TDEPTL ON TDEPTL.FDEPTID=T1.FDEPARTMENTID AND TDEPTL.FLOCALEID= {2}    --部门
                                 LEFT JOIN T_BD_STOCKSTATUS TBSS ON T1.FSTOCKSTATUSID=TBSS.FSTOCKSTATUSID 
                                 LEFT JOIN T_BD_STOCKSTATUS_L TBSSL ON TBSS.FSTOCKSTATUSID=TBSSL.FSTOCKSTATUSID AND TBSSL.FLOCALEID={2} 
                                  LEFT JOIN {7} TKPL ON T1.FKEEPERID=TKPL.FITEMID AND TKPL.FLOCALEID={2} 
                                 LEFT JOIN {9} TKP ON T1.FKEEPERID=TKP.FITEMID
                                 LEFT JOIN T_ENG_BOM TB ON T1.FBOMID=TB.FID 
                                 INNER JOIN T_BD_UNIT TUB ON T1.FBASEUNITID=TUB.FUNITID 
			                    INNER JOIN T_BD_UNIT TUS ON T1.FUnitID=TUS.FUNITID 
			                    LEFT JOIN T_BD_UNIT TUA ON T1.FSECUNITID=TUA.FUNITID 
			                    LEFT JOIN T_BD_UNIT_L TULB ON T1.FBASEUNITID=TULB.FUNITID AND TULB.FLOCALEID= {2}
			                    LEFT JOIN T_BD_UNIT_L TULS ON T1.FUNITID=TULS.FUNITID AND TULS.FLOCALEID={2}
			                    LEFT JOIN T_BD_UNIT_L TULA ON T1.FSECUNITID=TULA.FUNITID AND TULA.FLOCALEID= {2}
		                        LEFT JOIN T_BD_LOTMASTER LT ON T1.FLOTID=LT.FMASTERID AND LT.FUSEORGID=T1.FSTOCKORGID
            ",
            _tmpListDataTb, _tmpStockBillTb, base.Context.UserLocale.LCID,
            ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
            ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
            ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM),
            "V_ITEMCLASS_OWNER_L", "V_ITEMCLASS_KEEPER_L",
            "V_ITEMCLASS_OWNER", "V_ITEMCLASS_KEEPER",
            _intervalSelColStrRK.Count() > 0 ? string.Join(",", _intervalSelColStrRK) + "," : "",
            _intervalSelColStrCK.Count() > 0 ? string.Join(",", _intervalSelColStrCK) + "," : "",
            _intervalSumStrRK.Count() > 0 ? string.Join(",", _intervalSumStrRK) + "," : "",
            _intervalSumStrCK.Count() > 0 ? string.Join(",", _intervalSumStrCK) + "," : ""
            );
            // From here the list table carries the material, warehouse, owner, keeper and unit
            // attributes. It gets the same material and row id indexes as the stock bill table.
            DBUtils.Execute(this.Context, sql);//此时已经有物理属性了
            // This is called only after the INSERT, so the aggregated rows are written before the
            // list table has any index. The list table receives the same two indexes, named by the
            // same rule.
            CreateStockBillTableIndex(_tmpListDataTb);
        }
    }
}
