/*
 * Builds the inventory age report's temporary tables, indexes, page SQL and summary columns.
 * CreateTempTable gets four table names, passing tbNameList each time. The same list goes to
 * RptHelper.DropTmpTable in CloseReport, and the index and truncate methods work on those names.
 * BuilderReportSqlAndTempTable takes the cached page row at filter.CurrentPosition. From it, it
 * aggregates _tmpRptTable into the framework's tableName for that stock organization, and for that
 * owner too when pages split by owner. GetSumField turns visible columns into grouping fields
 * through SumFieldMap, and those fields feed both SELECT and GROUP BY. _isBusy is true while page
 * SQL runs and is passed to the drop helper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class InvAgeAnalyze : SysReportBaseService
    {
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Raised before any SQL runs and cleared at the end. CloseReport hands it to
            // RptHelper.DropTmpTable while a page is being built.
            _isBusy = true;
            // With no cached page rows, no page table is created and the method only resets
            // _isBusy.
            if (CacheDataList.Count > 0)
            {
                // Each cached row stands for one report page. Its FSTOCKORGID, and its owner
                // columns when split by owner, become the WHERE filter below.
                DataRow curRow = CacheDataList[filter.CurrentPosition];
                StringBuilder sb = new StringBuilder();

                // All three price numerators default to the stored amount. Each price is then
                // SUM(FAmount) divided by the matching quantity sum, an amount-per-unit average
                // for each unit.
                string priceAmount = " FAmount ";
                string priceQty = " FAmount ";
                string priceSecQty = " FAmount ";
                // Price source 1 switches to a quantity-weighted average of stored unit prices.
                // For example, base rows of 2 at 10 and 3 at 20 give SUM(2*10+3*20)=80, divided by
                // 5 gives 16.
                if (_priceSource == 1)
                {
                    priceAmount = "FBASEQTY*FBasePrice";
                    priceQty = "FQTY*FPrice";
                    priceSecQty = "FSECQTY*FSecPrice";
                }
                string sumField = GetSumField(filter);
                // The fixed column list names FMATERIALNUMBER itself, so it is taken out of the
                // grouping fields to keep SELECT INTO from getting the column twice.
                sumField = sumField.Replace("FMATERIALNUMBER,", "");
                sb.Append("SELECT FSTOCKORGID,FStockOrgNumber,FStockOrgName,");
                // sumField ends with a comma (or is empty), so the unit columns on the next line
                // follow it without extra punctuation.
                sb.AppendFormat("FMATERIALID,FMATERIALNUMBER, {0}", sumField);
                sb.AppendLine("FBASEUNITID,FBaseUnitName,");
                sb.AppendLine("FUnitID,FUnitName,FSECUNITID,FSecUnitName,FPRECISION,FBASEPRECISION,FSECPRECISION");
                sb.AppendLine(",SUM(FBASEQTY) AS FBASEQTY,SUM(FQTY) AS FQTY,SUM(FSECQTY) AS FSECQTY,");
                // The CASE guard returns 0 when the quantity sum is zero instead of dividing by
                // zero. The result is rounded to FPriceDecimal, which can sit beside SUM only
                // because it is also in GROUP BY.
                sb.AppendFormat(" CONVERT(DECIMAL(23,10),CASE WHEN SUM(FBASEQTY)=0 THEN 0 ELSE ROUND(TO_DECIMAL(SUM({0}),23,10)/SUM(FBASEQTY),FPriceDecimal) END) AS FBasePrice, ", priceAmount);
                sb.AppendFormat(" CONVERT(DECIMAL(23,10),CASE WHEN SUM(FQTY)=0 THEN 0 ELSE ROUND(TO_DECIMAL(SUM({0}),23,10)/SUM(FQTY),FPriceDecimal) END) AS FPrice,", priceQty);
                sb.AppendFormat(" CONVERT(DECIMAL(23,10),CASE WHEN SUM(FSECQTY)=0 THEN 0 ELSE ROUND(TO_DECIMAL(SUM({0}),23,10)/SUM(FSECQTY),FPriceDecimal) END) AS FSecPrice,", priceSecQty);

                // FAGEDAYS is selected and grouped, not summed, so rows with different age-day
                // values stay separate in the page table.
                sb.AppendLine(" ROUND(SUM(FAmount), FAmountDecimal) AS FAmount,FPriceDecimal,FAmountDecimal,FAGEDAYS ");
                // Adds one SQL expression per aging interval from _intervalSumStr, joined by
                // commas, after the fixed columns.
                sb.AppendFormat(",{0}", string.Join(",", _intervalSumStr.ToArray()));
                // SELECT INTO creates tableName from the query, so the table must not exist
                // beforehand. The source is the detail table _tmpRptTable.
                sb.AppendFormat(" INTO {0} FROM {1} AS T", tableName, _tmpRptTable);

                // The organization ID from the cached row is written into the SQL text unquoted,
                // as a number.
                sb.AppendFormat(" WHERE T.FSTOCKORGID={0}", curRow["FSTOCKORGID"]);
                if (isSplitPageByOwner)
                {
                    // Owner type is a string literal, so single quotes inside it are doubled.
                    // Owner ID is written as a number.
                    sb.AppendFormat(" AND T.FOWNERTYPEID='{0}' AND T.FOWNERID={1}",
                            Convert.ToString(curRow["FOWNERTYPEID"]).Replace("'", "''"), curRow["FOWNERID"]);
                }

                sb.AppendLine(" GROUP BY FSTOCKORGID,FStockOrgNumber,FStockOrgName,");
                // GROUP BY cannot carry the aliases that SumFieldMap adds. For example,
                // "FCATEGORYID AS FMATERIALTYPEID,FMaterialTypeName," becomes "FCATEGORYID
                // ,FMaterialTypeName," here.
                sb.AppendFormat("FMATERIALID,FMATERIALNUMBER,{0}", sumField.Replace("AS FMATERIALTYPEID", "").Replace("AS FPRODUCEDATE", "").Replace("AS FEXPIRYDATE", ""));
                sb.AppendLine("FBASEUNITID,FBaseUnitName,");
                // Holds the same columns as the SELECT list apart from the aggregates, plus the
                // decimal-place columns used in ROUND.
                sb.AppendLine("FUnitID,FUnitName,FSECUNITID,FSecUnitName,FPRECISION,FBASEPRECISION,FSECPRECISION,FPriceDecimal,FAmountDecimal,FAGEDAYS");
                DBUtils.Execute(this.Context, sb.ToString());
            }
            _isBusy = false;
        }


        /// <summary>
        /// 获取汇总列
        /// </summary>
        /// <param name="filter">过滤条件</param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Four fixed quantity and amount totals come first, then four per aging interval.
            // Three intervals, for example, give 4 + 12 = 16 summary fields.
            List<SummaryField> result = new List<SummaryField>();

            result.Add(new SummaryField("FBaseQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("FSecQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("FQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("FAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));

            foreach (var item in _intervalInfoList)
            {
                // Each interval adds its own base, stock-unit, secondary-unit and amount keys.
                // These keys must match the interval columns added to the page table through
                // _intervalSumStr.
                result.Add(new SummaryField(item.BaseQtyKey, Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                result.Add(new SummaryField(item.QtyKey, Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                result.Add(new SummaryField(item.SecQtyKey, Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                result.Add(new SummaryField(item.AmountKey, Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            }

            return result;
        }


        /// <summary>
        /// 资源释放
        /// </summary>
        public override void CloseReport()
        {
            //删除临时表
            RptHelper.DropTmpTable(_ctx, _isBusy, tbNameList);
        }

        /// <summary>
        /// Must run before the index, truncate and fill steps, because they use the four name
        /// fields set here. _tmpRptTable, which the page SQL reads, is not created in this method.
        /// </summary>
        private void CreateTempTable()
        {
            // The four names are taken in this order, each with tbNameList passed in. That list is
            // what CloseReport drops.
            _tmpInvTable = RptHelper.CreateTmpTableName(Context, tbNameList);
            _tmpStockBillTb = RptHelper.CreateTmpTableName(Context, tbNameList);
            _tmpQcpTable = RptHelper.CreateTmpTableName(Context, tbNameList);
            _tmpConvertStockBillTb = RptHelper.CreateTmpTableName(Context, tbNameList);
            var strSqlList = new List<string>();
            // Stock detail table. FGuid ties rows to other temp tables, and the FGUID index later
            // supports joins on it. Unit precision columns are kept for display rounding.
            strSqlList.Add(string.Format(@"CREATE TABLE {0}(
                                FGuid   INT,
                                FSTOCKORGID   INT ,                    --库存组织ID
                                FStockOrgNumber NVARCHAR (80),          --库存组织编码
                                FStockOrgName NVARCHAR (80),		    --库存组织名称
                                FOWNERTYPEID VARCHAR (36),	            --货主类别ID
                                FOWNERTYPENAME NVARCHAR (100),
                                FOWNERID INT,
                                FOwnerNumber NVARCHAR (100),		--货主编码
                                FOwnerName NVARCHAR (255),			--货主名称
                                FKEEPERTYPEID VARCHAR (36),					--保管者类型
                                FKEEPERID INT,						--保管者
                                FKEEPERNAME NVARCHAR (255),         --保管者名称
                                FCATEGORYID INT,					--存货类别ID
                                FMaterialTypeName NVARCHAR (100),	--存货类别名称
                                FMATERIALID INT,					--物料ID
                                FMaterialNumber NVARCHAR (80),		--物料编码
                                FMaterialName NVARCHAR (255),		--物料名称
                                FMaterialModel NVARCHAR (510), --规格型号
                                FLotID INT,					--批号主档ID
                                FLotNo NVARCHAR (255),				--批号
                                FBOMID INT,
                                FBOMNumber NVARCHAR (80),                         --BOMID
                                FMTONO NVARCHAR(255),  --计划跟踪号
                                FPROJECTNO NVARCHAR(255),  --项目编号
                                FAuxPropId INT,		--辅助属性(注意)
                                FSTOCKID INT,						--仓库ID
                                FPRODUCEDATE DATETIME NULL,                   --生成日期
                                FEXPIRYDATE DATETIME NULL,                    --有效期
                                FErpClsID INT,                     --物料属性
                                FMaterialGroup INT,                 --物料分组
                                FMaterialGroup_FNumber NVARCHAR (255),         --物料分组名称
                                FMaterialGroupName NVARCHAR (255),   --物料分组名称
                                FStockNumber NVARCHAR (80),		--仓库编码
                                FStockName NVARCHAR (80),			--仓库名称
                                FSTOCKSTATUSID INT,					--库存状态
                                FSTOCKSTATUSNUMBER NVARCHAR (80),    --库存状态编码
                                FSTOCKSTATUSNAME NVARCHAR (80),    --库存状态名称
                                FStockLocId INT,		--仓位ID(注意)
                                FSTOCKLOC  NVARCHAR (300),                --仓位
                                FBASEUNITID INT,					--基本单位ID
                                FBaseUnitName NVARCHAR (80),		--基本单位
                                FUnitID INT,		--库存单位ID
                                FUnitName  NVARCHAR (80),			--库存单位
                                FSECUNITID INT,						--辅助单位ID
                                FSecUnitName NVARCHAR (80),		--辅助单位
                                FBASEQTY DECIMAL (23, 10),						--基本数量
                                FQTY DECIMAL (23, 10),							--库存数量
                                FSECQTY DECIMAL (23, 10),						--辅助单位数量
                                FPRECISION INT,                     --单位精度
                                FBASEPRECISION INT,                 --基本单位精度
                                FSECPRECISION INT                   --辅助单位精度
                                );", _tmpInvTable));
            // Stock bill line table. FROWNO and FGUID default to 0 so inserts can leave them out.
            // It carries FAGEDAYS and FQTYADDOPTION along with the dimensions and quantities.
            strSqlList.Add(string.Format(@"CREATE TABLE {0}(
                            FROWNO INT NOT NULL DEFAULT(0),
                            FGUID INT NOT NULL DEFAULT(0),
                            FFormId   VARCHAR (36) ,---单据类型(FormId)
                            FCreateDate DATETIME,				--单据日期
                            FBillDate DATETIME,				--单据日期
                            FMATERIALID INT,		--物料ID
                            FSTOCKORGID INT,		--库存组织ID
                            FOWNERTYPEID VARCHAR (36),		--货主类型ID
                            FOWNERID INT,				--货主ID
                            FKEEPERTYPEID VARCHAR (36),	--保管者类别ID
                            FKEEPERID INT,			--保管者ID
                            FSTOCKID INT,				--仓库ID
                            FSTOCKLOC INT,		--仓位
                            FSTOCKSTATUSID INT,	--库存状态
                            FAuxPropId INT,		--辅助属性
                            FLOTID INT,						--批号
                            FPRODUCEDATE DATETIME,		--生产日期
                            FEXPIRYDATE DATETIME,		--有效期至
                            FBOMID INT,					--BOMID
                            FMTONO NVARCHAR(255),  --计划跟踪号
                            FPROJECTNO NVARCHAR(255),  --项目编号
                            FBASEUNITID INT,		--基本单位ID
                            FBASEQTY DECIMAL (23, 10),			--基本单位数量
                            FUNITID INT,				--库存单位
                            FQTY DECIMAL (23, 10),					--库存单位数量
                            FSECUNITID INT,			--辅助单位
                            FSECQTY DECIMAL (23, 10),			--辅助单位数量
                            FPrice DECIMAL (23, 10),				--基本单位单价
                            FAMOUNT DECIMAL (23, 10),							--金额
                            FLOCALCURRID INT,						--本位币
                            FAGEDAYS   int ,---账龄天数
                            FQTYADDOPTION INT					--更新库存方向
                            )", _tmpStockBillTb));
            // Transfer table. The columns without a prefix describe the receiving side, and the
            // FOut columns hold the sending side's organization, owner, keeper, stock and lot. One
            // transfer row can therefore produce movements for both sides.
            strSqlList.Add(string.Format(@"CREATE TABLE {0}(
                            FFormId   VARCHAR (36) ,---单据类型(FormId)
                            FBillDate DATETIME,				--单据日期
                            FMATERIALID INT,		--物料ID
                            FSTOCKORGID INT,		--库存组织ID
                            FOWNERTYPEID VARCHAR (36),		--货主类型ID
                            FOWNERID INT,				--货主ID
                            FKEEPERTYPEID VARCHAR (36),	--保管者类别ID
                            FKEEPERID INT,			--保管者ID
                            FSTOCKID INT,				--仓库ID
                            FSTOCKLOC INT,		--仓位
                            FSTOCKSTATUSID INT,	--库存状态
                            FAuxPropId INT,		--辅助属性
                            FLOTID INT,						--批号
                            FPRODUCEDATE DATETIME,		--生产日期
                            FEXPIRYDATE DATETIME,		--有效期至
                            FBOMID INT,					--BOMID
                            FMTONO NVARCHAR(255),  --计划跟踪号
                            FPROJECTNO NVARCHAR(255),  --项目编号
                            FBASEUNITID INT,		--基本单位ID
                            FBASEQTY DECIMAL (23, 10),			--基本单位数量
                            FUNITID INT,				--库存单位
                            FQTY DECIMAL (23, 10),					--库存单位数量
                            FSECUNITID INT,			--辅助单位
                            FSECQTY DECIMAL (23, 10),			--辅助单位数量
                            FPrice DECIMAL (23, 10),				--基本单位单价
                            FAMOUNT DECIMAL (23, 10),							--金额
                            FLOCALCURRID INT,						--本位币
                            FQTYADDOPTION INT,					--更新库存方向
                            --调出方的数据
                            FOutSTOCKORGID INT,		--库存组织ID
                            FOutOWNERTYPEID VARCHAR (36),		--货主类型ID
                            FOutOWNERID INT,				--货主ID
                            FOutKEEPERTYPEID VARCHAR (36),	--保管者类别ID
                            FOutKEEPERID INT,			--保管者ID
                            FOutSTOCKID INT,				--仓库ID
                            FOutSTOCKLOC INT,		--仓位
                            FOutSTOCKSTATUSID INT,	--库存状态
                            FOutAuxPropId INT,		--辅助属性
                            FOutLOTID INT,						--批号
                            FOutPRODUCEDATE DATETIME,		--生产日期
                            FOutEXPIRYDATE DATETIME		--有效期至
                            )", _tmpConvertStockBillTb));

            // Opening balance table with quantity, amount and their digit settings per
            // organization, material, owner, stock, location, state, auxiliary property, BOM and
            // lot.
            strSqlList.Add(string.Format(@"CREATE TABLE {0}(
                                    FSTOCKORGID INT,					--库存组织
                                    FMATERIALID INT,					--物料编码
                                    FCARGOOWNERTYPE VARCHAR (36),				--货主类别
                                    FCARGOOWNERID INT,					--货主
                                    FSTOCKID INT,						--仓库
                                    FSTOCKLOCID INT,					--仓位
                                    FSTOCKSTATE INT,					--库存状态
                                    FAUXPROPID INT,						--辅助属性
                                    FBOMID INT,							--bomID
                                    FLotID INT,							--批号
                                    FAMOUNT DECIMAL (23, 10),
                                    FQTY DECIMAL (23, 10),
                                    FPRICEDIGITS INT,
                                    FAMOUNTDIGITS INT
                            )", _tmpQcpTable));
            // Runs the four CREATE TABLE statements through one ExecuteBatch call with the batch
            // argument 1.
            DBUtils.ExecuteBatch(_ctx, strSqlList, 1);
        }

        /// <summary>
        /// 创建出入库索引
        /// </summary>
        private void CreateStockBillTableIndex()
        {
            // The index name is the upper-cased table name with TMP replaced by IM. IF NOT EXISTS
            // against KSQL_INDEXES makes a repeat call a no-op instead of an error.
            string sIndex1 = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
             _tmpStockBillTb.ToUpper().Replace("TMP", "IM"), _tmpStockBillTb);

            DBUtils.Execute(base.Context, sIndex1);

            // The second index uses ID instead of IM. The two names differ only when the table
            // name contains TMP; otherwise both names match and this second index is skipped.
            sIndex1 = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FGUID)",
            _tmpStockBillTb.ToUpper().Replace("TMP", "ID"), _tmpStockBillTb);

            DBUtils.Execute(base.Context, sIndex1);
        }

        /// <summary>
        /// 创建转单临时表索引
        /// </summary>
        protected void CreateConvertStockBillTbIndex()
        {
            // Only material is indexed on the transfer table, with the same naming and existence
            // check as the stock bill indexes.
            string sIndex1 = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
             _tmpConvertStockBillTb.ToUpper().Replace("TMP", "IM"), _tmpConvertStockBillTb);

            DBUtils.Execute(base.Context, sIndex1);
        }

        /// <summary>
        /// 创建库存临时表索引
        /// </summary>
        protected void CreateInvTableIndex()
        {
            // FGUID and FMATERIALID get separate indexes named with the ID and IM prefixes, each
            // created only if its name is not already in KSQL_INDEXES.
            string sIndex1 = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FGUID)",
            _tmpInvTable.ToUpper().Replace("TMP", "ID"), _tmpInvTable);
            DBUtils.Execute(base.Context, sIndex1);

            sIndex1 = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
            _tmpInvTable.ToUpper().Replace("TMP", "IM"), _tmpInvTable);

            DBUtils.Execute(base.Context, sIndex1);
        }
        /// <summary>
        /// 创建期初库存临时表索引
        /// </summary>
        private void CreateQcTbIndex()
        {
            // The opening balance table gets a material index only, named with IM.
            string sIndex1 = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
                _tmpQcpTable.ToUpper().Replace("TMP", "IM"), _tmpQcpTable);

            DBUtils.Execute(base.Context, sIndex1);
        }

        private void CreateTmpRptTablIndex()
        {
            // The report detail table that BuilderReportSqlAndTempTable reads from gets a material
            // index and a FGUID index. The FGUID index uses IG, not the ID prefix the other tables
            // use.
            string sIndex1 = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
               _tmpRptTable.ToUpper().Replace("TMP", "IM"), _tmpRptTable);
            DBUtils.Execute(base.Context, sIndex1);

            sIndex1 = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FGUID)",
            _tmpRptTable.ToUpper().Replace("TMP", "IG"), _tmpRptTable);
            DBUtils.Execute(base.Context, sIndex1);
        }

        /// <summary>
        /// 清空临时表数据
        /// </summary>
        private void TruncateTmpTable()
        {
            // Empties the four tables from CreateTempTable so they can be refilled with the same
            // names and indexes. _tmpRptTable is not truncated here.
            var strSqlList = new List<string>();
            string strSql = "TRUNCATE TABLE {0}";
            strSqlList.Add(string.Format(strSql, _tmpInvTable));
            strSqlList.Add(string.Format(strSql, _tmpStockBillTb));
            strSqlList.Add(string.Format(strSql, _tmpQcpTable));
            strSqlList.Add(string.Format(strSql, _tmpConvertStockBillTb));
            // Runs the four TRUNCATE statements with the same batch call and batch argument as
            // table creation.
            DBUtils.ExecuteBatch(_ctx, strSqlList, 1);
        }

        /// <summary>
        /// 是否显示 仓位(自定义名称)
        /// </summary>
        protected virtual bool IsShowStockLocFlexItemName
        {
            // Returns a fixed true; derived classes can override it to change the stock location
            // display.
            get { return true; }
        }

        /// <summary> 显示列 → 报表数据表上的汇总字段 </summary>
        private static readonly Dictionary<string, string> SumFieldMap = new Dictionary<string, string>
        {
            // 库存组织、物料编码、各单位由取数语句固定取出
            { "FOWNERTYPEID", "FOwnerTypeId,FOWNERTYPENAME," }, { "FOWNERID", "FOWNERID,FOwnerNumber,FOwnerName," }, { "FOWNERNAME", "FOWNERID,FOwnerNumber,FOwnerName," },
            { "FKEEPERTYPEID", "FKEEPERTYPEID," }, { "FKEEPERID", "FKEEPERID,FKEEPERNAME," }, { "FKEEPERNAME", "FKEEPERID,FKEEPERNAME," },
            { "FMATERIALTYPEID", "FCATEGORYID AS FMATERIALTYPEID,FMaterialTypeName," }, { "FMATERIALTYPENAME", "FCATEGORYID AS FMATERIALTYPEID,FMaterialTypeName," },
            { "FMATERIALNAME", "FMaterialName," }, { "FMATERIALMODEL", "FMaterialModel," }, { "FERPCLSID", "FErpClsID," },
            { "FMATERIALGROUP", "FMaterialGroup,FMaterialGroupName," }, { "FMATERIALGROUP_FNUMBER", "FMaterialGroup_FNumber," },
            { "FLOTNO", "FLotID,FLotNo," }, { "FBOMID", "FBOMID,FBOMNumber," }, { "FMTONO", "FMTONO," }, { "FPROJECTNO", "FPROJECTNO," },
            { "FAUXPROPID", "FAuxPropId,FAUXPROP," }, { "FAUXPROPIDR", "FAuxPropIdR," },
            { "FSTOCKID", "FSTOCKID,FStockNumber," }, { "FSTOCKNAME", "FStockName," }, { "FSTOCKSTATUSID", "FSTOCKSTATUSID,FSTOCKSTATUSNAME," }, { "FSTOCKSTATUSNAME", "FSTOCKSTATUSID,FSTOCKSTATUSNAME," },
            { "FSTOCKLOCID", "FStockLocId,FSTOCKLOC," }, { "FSTOCKLOCIDR", "FStockLocIdR," },
            { "FPRODUCEDATE", "FPRODUCEDATE AS FPRODUCEDATE," }, { "FEXPIRYDATE", "FEXPIRYDATE AS FEXPIRYDATE," },
        };

        /// <summary>
        /// 汇总（分组）字段：显示列对应的报表数据表字段，各以逗号结尾
        /// </summary>
        private string GetSumField(IRptParams filter)
        {
            // Delegates to RptCommon.GetSumField with this map. The result is used as a prefix
            // before FBASEUNITID in both the SELECT list and the GROUP BY list.
            return RptCommon.GetSumField(filter, SumFieldMap);
        }
    }
}
