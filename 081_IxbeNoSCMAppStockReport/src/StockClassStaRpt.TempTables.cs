/*
 * Creates the temporary SQL tables that the stock classification ledger report writes into and
 * reads from: four per-run tables in one method and a session template result table in the other.
 * The four table names come from RptHelper.CreateTmpTableName, all given the same tbNameList, and
 * are kept in fields so the rest of the partial class can refer to them. Every layout is fixed
 * except for the inbound and outbound interval columns taken from _intervalColStrRK and
 * _intervalColStrCK, so both lists must be built before either method runs. CreateTempTable runs
 * its DDL through DBUtils.ExecuteBatch on _ctx inside a suppressed transaction scope.
 * CreateSessionRptTable reassigns _tmpRptDataTb, so whichever of the two methods runs last decides
 * which result table that field names.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using System.Data.Common;
using Kingdee.BOS.Orm;
using Kingdee.BOS.App.Data;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.App.Core;
using Kingdee.BOS.Core.Enums;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存分类账表
    /// </summary>
    public partial class StockClassStaRpt : SysReportBaseService
    {
        /// <summary> 上下文 </summary>
        private Context _ctx;
        /// <summary> 库存异动单临时表</summary>
        private string _tmpStockBillTb;
        /// <summary> 库存异动单数组临时表</summary>
        private string _tmpListDataTb;
        /// <summary> 结果临时表</summary>
        private string _tmpRptDataTb;
        /// <summary> 结果分类账临时表 </summary>
        private string _tmpRptClassDataTb;
        /// <summary> 临时表列表清单</summary>
        private List<string> tbNameList;
        /// <summary> 入库区间列 </summary>
        private List<string> _intervalColStrRK;
        /// <summary> 出库区间列 </summary>
        private List<string> _intervalColStrCK;

        /// <summary>
        /// Builds four CREATE TABLE statements and runs them in one batch. Preconditions:
        /// _intervalColStrRK and _intervalColStrCK must not be null, because Count() on a null
        /// source throws ArgumentNullException before any SQL runs. _ctx must be assigned, because
        /// the batch runs on _ctx while the names are generated with this.Context. The tables are,
        /// in order: raw stock movement rows, list data with descriptive text, the result data and
        /// the classification result. Callers find them through the four name fields.
        /// </summary>
        private void CreateTempTable()
        {
            // The four names are generated before any SQL text is built, because string.Format
            // embeds them directly in the statements. Every call receives the same tbNameList, so
            // the four generated names and that list belong together.
            _tmpStockBillTb = RptHelper.CreateTmpTableName(this.Context, this.tbNameList);
            _tmpListDataTb = RptHelper.CreateTmpTableName(this.Context, this.tbNameList);
            _tmpRptDataTb = RptHelper.CreateTmpTableName(this.Context, this.tbNameList);
            _tmpRptClassDataTb = RptHelper.CreateTmpTableName(this.Context, this.tbNameList);
            // Collects the statements in creation order. Nothing is sent to the database until
            // ExecuteBatch at the end, so an exception while a string is being formatted creates
            // none of the tables.
            List<string> listSql = new List<string>();
            // 00. 创建临时异动单据根据明细 作为起始库存
            string sql = string.Format(@"CREATE TABLE {0}
                                        (
                                          FGUID VARCHAR(36) NOT NULL DEFAULT ( NEWID() ) ,   --行唯一标识
                                          FFormId NVARCHAR(80) ,               --单据类型ID
                                          FSTOCKORGID INT ,                    --库存组织ID
                                          FMATERIALID INT ,					--物料ID
                                          FCATEGORYID INT ,					--存货类别ID
                                          FPRODUCEDATE DATETIME NULL ,        --生成日期
                                          FEXPIRYDATE DATETIME NULL ,        --有效期
                                          FAuxPropId INT ,		             --辅助属性
                                          FMTONO NVARCHAR(255) ,             --计划跟踪号
                                          FBOMID INT ,                       -------------新增
                                          FBOMNumber NVARCHAR(80) ,         --BOM版本
                                          FLotID INT ,					    --批号主档ID
                                          FLotNo NVARCHAR(255) ,			--批号
                                          FGROUPId INT ,		           --仓库分组(FId)
                                          FSTOCKSTATUSID INT ,					--库存状态
                                          FSTOCKID INT,                       --仓库ID
                                          FStockLocId INT ,		            --仓位ID(注意)
                                          FOWNERTYPEID VARCHAR(36) ,	     --货主类别ID
                                          FOWNERID INT ,                    --货主ID
                                          FKEEPERTYPEID VARCHAR(36) ,		--保管者类型
                                          FKEEPERID INT ,				    --保管者
                                          FBASEUNITID INT ,					--基本单位ID
                                          FUnitID INT ,		                --库存单位ID
                                          FBASEQTY_qc DECIMAL(23, 10) ,						--起始基本数量
                                          FQTY_qc DECIMAL(23, 10) ,							--起始库存数量
                                          FSECQTY_qc DECIMAL(23, 10) ,						--起始辅助单位数量
                                          {1}
                                          {2}
                                           FSECUNITID INT 				--辅助单位ID
                                          );", this._tmpStockBillTb,
                                               this._intervalColStrRK.Count() > 0 ? string.Join(",", this._intervalColStrRK) + "," : "",
                                               this._intervalColStrCK.Count() > 0 ? string.Join(",", this._intervalColStrCK) + "," : ""
                                            );
            // The first table holds movement rows keyed only by IDs (organisation, material, lot,
            // stock, location, owner, keeper, units), with starting quantities in the _qc columns.
            // FGUID defaults to NEWID(), so inserts that omit it still get a unique row key. Each
            // interval list is inserted whole, with a trailing comma, so its items must be
            // complete column definitions (name plus type). For example, RK = ["R1
            // DECIMAL(23,10)", "R2 DECIMAL(23,10)"] becomes "R1 DECIMAL(23,10),R2 DECIMAL(23,10),"
            // placed before FSECUNITID. An empty list yields "", which keeps the column list
            // valid.
            listSql.Add(sql);

            // The second table repeats the IDs from the first and adds the number and name text
            // beside each one, plus FMASTERID, FAUXPROP and the unit precision columns (default
            // 0). FSTOREURNUM defaults to 0 and FSTOREURNOM defaults to 1, so rows inserted
            // without those values get 0 and 1. The placeholders follow the first statement: {0}
            // is the table name and {1}/{2} are the inbound and outbound interval fragments.
            // FSecUnitName comes last without a comma so that it closes the list after the
            // fragments.
            string sql1 = string.Format(@"CREATE TABLE {0}
                                        (
                                          FGUID VARCHAR(36) NOT NULL DEFAULT ( NEWID() ) ,   --行唯一标识
                                          FFormId NVARCHAR(80) ,               --单据类型ID
                                          FSTOCKORGID INT ,                    --库存组织ID
                                          FStockOrgNumber NVARCHAR(80) ,      --库存组织编码
                                          FStockOrgName NVARCHAR(80) ,		 --库存组织名称
                                          FMASTERID INT ,	                --物料MasterID
                                          FMATERIALID INT ,					--物料ID
                                          FMaterialNumber NVARCHAR(80) ,	--物料编码
                                          FMaterialName NVARCHAR(255) ,		--物料名称
                                          FMaterialModel NVARCHAR(510) ,    --规格型号
                                          FErpClsID INT ,                     --物料属性
                                          FMaterialGroup NVARCHAR(255) ,                 --物料分组
                                          FMaterialGroup_FNumber NVARCHAR(255) ,                 --物料分组编码
                                          FMaterialGroupName NVARCHAR(255) ,   --物料分组名称
                                          FCATEGORYID INT ,					--存货类别ID
                                          FMaterialTypeName NVARCHAR(100) ,	--存货类别名称
                                          FLotID INT ,					    --批号主档ID
                                          FLotNo NVARCHAR(255) ,			--批号
                                          FPRODUCEDATE DATETIME NULL ,        --生成日期
                                          FEXPIRYDATE DATETIME NULL ,        --有效期
                                          FAuxPropId INT ,		             --辅助属性
                                          FAUXPROP NVARCHAR(1000),
                                          FSTOCKID INT ,
                                          FStockNumber NVARCHAR(80) ,		--仓库编码
                                          FStockName NVARCHAR(80) ,			--仓库名称
                                          FStockLocId INT ,		            --仓位ID(注意)
                                          FSTOCKLOC NVARCHAR(1000) ,                --仓位
                                          FGROUPId INT ,		           --仓库分组(FId)
                                          FGROUPNAME NVARCHAR(200) ,        --仓库分组名称 
                                          FSTOCKSTATUSID INT ,					--库存状态
                                          FSTOCKSTATUSNAME NVARCHAR(80) ,    --库存状态名称
                                          FSTOCKSTATUSNUMBER NVARCHAR(60),
                                          FMTONO NVARCHAR(255) ,             --计划跟踪号
                                          FBOMID INT ,
                                          FBOMNumber NVARCHAR(80) ,         --BOM版本
                                          FOWNERTYPEID VARCHAR(36) ,	     --货主类别ID
                                          FOWNERTYPENAME NVARCHAR(100) ,     --货主类别
                                          FOWNERID INT ,                    --货主ID
                                          FOwnerNumber NVARCHAR(100) ,		--货主编码
                                          FOwnerName NVARCHAR(255) ,		--货主名称
                                          FKEEPERTYPEID VARCHAR(36) ,		--保管者类型
                                          FKEEPERTYPENAME NVARCHAR(100) ,		--保管者类型
                                          FKEEPERID INT ,				    --保管者
                                          FKEEPERNumber NVARCHAR(100) ,		--保管者编码
                                          FKEEPERNAME NVARCHAR(255) ,       --保管者名称
                                          FBASEUNITID INT ,					--基本单位ID
                                          FBaseUnitName NVARCHAR(80) ,		--基本单位
                                          FUnitID INT ,		                --库存单位ID
                                          FUnitName NVARCHAR(80) ,			--库存单位
                                          FSECUNITID INT ,					--辅助单位ID
                                          FSTOREURNUM DECIMAL(23,10) NULL DEFAULT(0),   
                                          FSTOREURNOM DECIMAL(23,10) NULL DEFAULT(1),  
                                          FBASEUNITPRE INT NOT NULL DEFAULT(0), 
                                          FSTOCKUNITPRE INT NOT NULL DEFAULT(0), 
                                          FSECUNITPRE INT NOT NULL DEFAULT(0),
                                          FBASEQTY_qc DECIMAL(23, 10) ,						--起始基本数量
                                          FQTY_qc DECIMAL(23, 10) ,							--起始库存数量
                                          FSECQTY_qc DECIMAL(23, 10) ,						--起始辅助单位数量
                                          {1}
                                          {2}
                                          FSecUnitName NVARCHAR(80) 		--辅助单位
                                          );", this._tmpListDataTb,
                                                this._intervalColStrRK.Count() > 0 ? string.Join(",", this._intervalColStrRK) + "," : "",
                                                this._intervalColStrCK.Count() > 0 ? string.Join(",", this._intervalColStrCK) + "," : ""
                                            );
            // Queued second, after the movement table, keeping the batch order fixed.
            listSql.Add(sql1);

            // The placeholder order changes here: {2} is the table name and {0}/{1} are the
            // inbound and outbound fragments, matching the argument order below. Reordering the
            // arguments without renumbering would put the table name inside the column list and
            // break the DDL. Compared with the list-data table, FAUXPROP is NOT NULL with a
            // default of a single space, so rows inserted without auxiliary text hold ' ' rather
            // than NULL. FSTOCKLOC is 300 characters wide instead of 1000.
            sql = string.Format(@"CREATE TABLE {2}
                                        (
                                          FGUID VARCHAR(36) NOT NULL DEFAULT ( NEWID() ) ,   --行唯一标识
                                          FFormId NVARCHAR(80) ,               --单据类型ID
                                          FSTOCKORGID INT ,                    --库存组织ID
                                          FStockOrgNumber NVARCHAR(80) ,      --库存组织编码
                                          FStockOrgName NVARCHAR(80) ,		 --库存组织名称
                                          FMASTERID INT ,				--分配内码ID
                                          FMATERIALID INT ,				--物料ID
                                          FMaterialNumber NVARCHAR(80) ,	--物料编码
                                          FMaterialName NVARCHAR(255) ,		--物料名称
                                          FMaterialModel NVARCHAR(510) ,    --规格型号
                                          FErpClsID INT ,                     --物料属性
                                          FMaterialGroup NVARCHAR(255) ,                 --物料分组
                                          FMaterialGroup_FNumber NVARCHAR(255) ,                 --物料分组编码
                                          FMaterialGroupName NVARCHAR(255) ,   --物料分组名称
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
                                          FSTOCKSTATUSNumber  NVARCHAR(60),
                                          FSTOCKSTATUSNAME NVARCHAR(80) ,    --库存状态名称
                                          FMTONO NVARCHAR(255) ,             --计划跟踪号
                                          FBOMID INT ,
                                          FBOMNumber NVARCHAR(80) ,         --BOM版本
                                          FOWNERTYPEID VARCHAR(36) ,	     --货主类别ID
                                          FOWNERTYPENAME NVARCHAR(100) ,     --货主类别
                                          FOWNERID INT ,                    --货主ID
                                          FOwnerNumber NVARCHAR(100) ,		--货主编码
                                          FOwnerName NVARCHAR(255) ,		--货主名称
                                          FKEEPERTYPEID VARCHAR(36) ,		--保管者类型
                                          FKEEPERTYPENAME NVARCHAR(100) ,		--保管者类型
                                          FKEEPERID INT ,				    --保管者
                                          FKEEPERNumber NVARCHAR(100),
                                          FKEEPERNAME NVARCHAR(255) ,       --保管者名称
                                          FSTOREURNUM DECIMAL(23,10) NULL DEFAULT(0),   
                                          FSTOREURNOM DECIMAL(23,10) NULL DEFAULT(1),  
                                          FBASEUNITID INT ,					--基本单位ID
                                          FBaseUnitName NVARCHAR(80) ,		--基本单位
                                          FUnitID INT ,		                --库存单位ID
                                          FUnitName NVARCHAR(80) ,			--库存单位
                                          FSECUNITID INT ,					--辅助单位ID
                                          FBASEUNITPRE INT NOT NULL DEFAULT(0), 
                                          FSTOCKUNITPRE INT NOT NULL DEFAULT(0), 
                                          FSECUNITPRE INT NOT NULL DEFAULT(0),
                                          FBASEQTY_qc DECIMAL(23, 10) ,						--起始基本数量
                                          FQTY_qc DECIMAL(23, 10) ,							--起始库存数量
                                          FSECQTY_qc DECIMAL(23, 10) ,						--起始辅助单位数量
                                          {0}
                                          {1}
                                          FSecUnitName NVARCHAR(80) 		--辅助单位
                                          );", this._intervalColStrRK.Count() > 0 ? string.Join(",", this._intervalColStrRK) + "," : "",
                                               this._intervalColStrCK.Count() > 0 ? string.Join(",", this._intervalColStrCK) + "," : "",
                                               this._tmpRptDataTb
                                            );
            // Queued third; _tmpRptDataTb names this table until CreateSessionRptTable reassigns
            // the field.
            listSql.Add(sql);

            // The classification result table uses the same placeholder numbering as the previous
            // statement, with {2} as the name. After the starting _qc quantities come the inbound
            // interval columns, then the fixed _rk totals, then the outbound interval columns,
            // then the fixed _ck totals. The _jc closing columns come last, and FSECQTY_jc has no
            // comma so it ends the list. For example, with RK empty and CK = ["C1
            // DECIMAL(23,10)"], the order runs FSECQTY_qc, FBASEQTY_rk, FQTY_rk, FSECQTY_rk, C1,
            // FBASEQTY_ck and so on. FAuxPropIdR and FStockLocIdR sit beside FAuxPropId and
            // FStockLocId as separate columns.
            sql = string.Format(@"CREATE TABLE {2}
                                        (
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
                                          FMaterialGroup_FNumber NVARCHAR(255) ,                 --物料分组编码
                                          FMaterialGroupName NVARCHAR(255) ,   --物料分组名称
                                          FCATEGORYID INT ,					--存货类别ID
                                          FMaterialTypeName NVARCHAR(100) ,	--存货类别名称
                                          FLotID INT ,					    --批号主档ID
                                          FLotNo NVARCHAR(255) ,			--批号
                                          FPRODUCEDATE DATETIME NULL ,        --生成日期
                                          FEXPIRYDATE DATETIME NULL ,        --有效期
                                          FAuxPropId INT ,		             --辅助属性
                                          FAUXPROP  NVARCHAR(1000)  NOT NULL DEFAULT(' '),
                                          FAuxPropIdR INT ,		             --辅助属性
                                          FSTOCKID INT,                       --仓库ID
                                          FStockNumber NVARCHAR(80) ,		--仓库编码
                                          FStockName NVARCHAR(80) ,			--仓库名称
                                          FStockLocId INT ,		            --仓位ID(注意)
                                          FSTOCKLOC NVARCHAR(300) ,                --仓位
                                          FStockLocIdR INT ,		            --仓位ID(注意)
                                          FGROUPId INT ,		           --仓库分组(FId)
                                          FGROUPNAME NVARCHAR(200) ,        --仓库分组名称 
                                          FSTOCKSTATUSID INT ,					--库存状态
                                          FSTOCKSTATUSNAME NVARCHAR(80) ,    --库存状态名称
                                          FMTONO NVARCHAR(255) ,             --计划跟踪号
                                          FBOMID INT ,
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
                                          FBASEQTY_qc DECIMAL(23, 10) ,						--起始基本数量
                                          FQTY_qc DECIMAL(23, 10) ,							--起始库存数量
                                          FSECQTY_qc DECIMAL(23, 10) ,						--起始辅助单位数量
                                          {0}
                                          FBASEQTY_rk DECIMAL(23, 10) ,						--基本数量
                                          FQTY_rk DECIMAL(23, 10) ,							--库存数量
                                          FSECQTY_rk DECIMAL(23, 10) ,						--辅助单位数量
                                          {1}
                                          FBASEQTY_ck DECIMAL(23, 10) ,						--基本数量
                                          FQTY_ck DECIMAL(23, 10) ,							--库存数量
                                          FSECQTY_ck DECIMAL(23, 10) ,						--辅助单位数量
                                          FBASEQTY_jc DECIMAL(23, 10) ,						--结存基本数量
                                          FQTY_jc DECIMAL(23, 10) ,							--结存库存数量
                                          FSECQTY_jc DECIMAL(23, 10) 						--结存辅助单位数量
                                          );", this._intervalColStrRK.Count() > 0 ? string.Join(",", this._intervalColStrRK) + "," : "",
                                               this._intervalColStrCK.Count() > 0 ? string.Join(",", this._intervalColStrCK) + "," : "",
                                               this._tmpRptClassDataTb
                                            );
            // The batch now holds four statements in the order movement, list data, result,
            // classification result.
            listSql.Add(sql);
            // TransactionScopeOption.Suppress runs the DDL outside any ambient transaction, so the
            // tables are not enlisted in, or rolled back with, a transaction the caller may have
            // open.
            using (KDTransactionScope scope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                // Executes all four queued statements on _ctx. An exception here leaves the using
                // block before Complete is reached.
                DBUtils.ExecuteBatch(this._ctx, listSql, 4);

                // Reached only when ExecuteBatch returns without throwing, and it must come before
                // the using block disposes the scope.
                scope.Complete();
            }
        }      

        /// <summary>
        /// 创建会话模版临时表（原因：全并库）
        /// </summary>
        private void CreateSessionRptTable()
        {
            // Builds only the parenthesised column list, with no CREATE TABLE keyword and no table
            // name, because DBUtils.CreateSessionTemplateTable takes the template name and this
            // body separately. The interval fragments are inserted the same way as in
            // CreateTempTable, so the same non-null precondition applies to both lists. This
            // layout lacks FMASTERID, FMaterialGroup_FNumber and the three _qc starting quantity
            // columns, and its FMaterialGroupName is 100 characters wide. Code that writes those
            // columns therefore fits only the result table from CreateTempTable.
            string sql = string.Format(@"(
                                          FGUID VARCHAR(36) NOT NULL DEFAULT ( NEWID() ) ,   --行唯一标识
                                          FFormId NVARCHAR(80) ,               --单据类型ID
                                          FSTOCKORGID INT ,                    --库存组织ID
                                          FStockOrgNumber NVARCHAR(80) ,      --库存组织编码
                                          FStockOrgName NVARCHAR(80) ,		 --库存组织名称
                                          FMATERIALID INT ,				--物料ID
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
                                          FSTOCKSTATUSNumber  NVARCHAR(60),
                                          FSTOCKSTATUSNAME NVARCHAR(80) ,    --库存状态名称
                                          FMTONO NVARCHAR(255) ,             --计划跟踪号
                                          FBOMID INT ,
                                          FBOMNumber NVARCHAR(80) ,         --BOM版本
                                          FOWNERTYPEID VARCHAR(36) ,	     --货主类别ID
                                          FOWNERTYPENAME NVARCHAR(100) ,     --货主类别
                                          FOWNERID INT ,                    --货主ID
                                          FOwnerNumber NVARCHAR(100) ,		--货主编码
                                          FOwnerName NVARCHAR(255) ,		--货主名称
                                          FKEEPERTYPEID VARCHAR(36) ,		--保管者类型
                                          FKEEPERTYPENAME NVARCHAR(100) ,		--保管者类型
                                          FKEEPERID INT ,				    --保管者
                                          FKEEPERNumber NVARCHAR(100),
                                          FKEEPERNAME NVARCHAR(255) ,       --保管者名称
                                          FSTOREURNUM DECIMAL(23,10) NULL DEFAULT(0),   
                                          FSTOREURNOM DECIMAL(23,10) NULL DEFAULT(1),  
                                          FBASEUNITID INT ,					--基本单位ID
                                          FBaseUnitName NVARCHAR(80) ,		--基本单位
                                          FUnitID INT ,		                --库存单位ID
                                          FUnitName NVARCHAR(80) ,			--库存单位
                                          FSECUNITID INT ,					--辅助单位ID
                                          FBASEUNITPRE INT NOT NULL DEFAULT(0), 
                                          FSTOCKUNITPRE INT NOT NULL DEFAULT(0), 
                                          FSECUNITPRE INT NOT NULL DEFAULT(0),
                                          {0}
                                          {1}
                                          FSecUnitName NVARCHAR(80) 		--辅助单位
                                          );", this._intervalColStrRK.Count() > 0 ? string.Join(",", this._intervalColStrRK) + "," : "",
                                               this._intervalColStrCK.Count() > 0 ? string.Join(",", this._intervalColStrCK) + "," : "");

            // Overwrites _tmpRptDataTb with the table created from the "TM_STK_StockClassRptData"
            // template, using this.Context. From here on, any code that reads the field uses this
            // table. If CreateTempTable runs afterwards, it replaces this name with a newly
            // generated one.
            this._tmpRptDataTb = DBUtils.CreateSessionTemplateTable(this.Context, "TM_STK_StockClassRptData", sql);
        }
    }
}
