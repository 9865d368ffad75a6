/*
 * Builds the stock-age report's temporary table and fills it with priced stock rows split into age
 * buckets. FillRptData copies filtered rows from the inventory temp table into a new report table
 * and rounds their quantities. It then prices them, either from averages in the opening-cost temp
 * table or through MergeNewInPrice and MergeNewOutPrice. Finally it spreads each row's quantity
 * over age buckets by matching it against receipt rows in the stock-bill temp table. The
 * inventory, cost and stock-bill temp tables, queryDate and the interval settings are all instance
 * fields that must be filled before FillRptData runs. CreateNewpTableIndex adds a material index
 * to the _tmpNewpTable table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.App.Utils;
using System.Transactions;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class InvAgeAnalyze : SysReportBaseService
    {
        /// <summary>
        /// 得到报表汇总数据
        /// </summary>
        /// <param name="filter">过滤列</param>
        /// <param name="minDate">起始时间</param>
        private void FillRptData(IRptParams filter, DateTime minDate, string strFlexSql, string fields)
        {
            // A report table left over from an earlier run is dropped before a new name is taken,
            // so repeated runs on the same instance do not leave stale session tables behind.
            if (!string.IsNullOrWhiteSpace(this._tmpRptTable))
            {
                RptHelper.DropTmpTable(this._ctx, this._tmpRptTable);
            }
            // The new table name is stored in the field because every later statement in this
            // method, and the pricing helpers it calls, address the report table through
            // _tmpRptTable.
            this._tmpRptTable = RptHelper.CreateTmpTableName(_ctx, tbNameList);
            // The SELECT INTO below creates the report table from the inventory temp table (alias
            // TV), joined through strFlexSql and filtered by _filterStr. Prices and amounts start
            // at zero with two decimals, and FAGEDAYS starts as _outRange, or the literal NOTHING
            // when that is null. FLeftBaseQty, FLeftQty and FLeftSecQty copy the quantities and
            // act as the amount not yet assigned to any age interval. Each entry of _intervalStr
            // becomes an extra column, with a leading comma added only when the list is non-empty.
            string sqlStr = string.Empty;
            // 汇总数据到报表临时表
            sqlStr = string.Format(@"SELECT FGuid,FSTOCKORGID,                    --库存组织ID
	                                        FStockOrgNumber,	    --库存组织编码
	                                        FStockOrgName,		--库存组织名称
	                                        FOwnerTypeId,	--货主类别ID
                                            FOWNERTYPENAME,
	                                        FOWNERID,						--货主ID
	                                        FOwnerNumber,		--货主编码
	                                        FOwnerName,			--货主名称
                                            FKEEPERTYPEID,					--保管者类型
                                            FKEEPERID,						--保管者
                                            FKEEPERNAME,         --保管者名称
	                                        FCATEGORYID,					--存货类别ID
	                                        FMaterialTypeName,	--存货类别名称
	                                        FMATERIALID,					--物料ID
                                            FMaterialNumber,		--物料编码
                                            FMaterialName,		--物料名称
                                            FMaterialModel, --规格型号
                                            FLotID,					--批号主档ID
	                                        FLotNo,				--批号
                                            FBOMID,                         --BOMID
                                            FBOMNumber,
                                            FMTONO,
                                            FPROJECTNO,
	                                        TV.FAuxPropId,		--辅助属性(注意)
                                            ' ' AS FAUXPROP,
                                            TV.FAuxPropId AS FAuxPropIdR,	
	                                        FSTOCKID,						--仓库ID
                                            FPRODUCEDATE,--生成日期
                                            FEXPIRYDATE,--生成日期
                                            FErpClsID,                     --物料属性
                                            FMaterialGroup,                 --物料分组
                                            FMaterialGroup_FNumber,     --物料分组编码
                                            FMaterialGroupName,   --物料分组名称
	                                        FStockNumber,		--仓库编码
	                                        FStockName,			--仓库名称
                                            FSTOCKSTATUSID,					--库存状态
                                            FSTOCKSTATUSNAME,    --库存状态名称
	                                        TV.FStockLocId,		--仓位ID(注意)
                                            FSTOCKLOC,                --仓位
                                            TV.FStockLocId AS FStockLocIdR,		
	                                        FBASEUNITID,					--基本单位ID
	                                        FBaseUnitName,		--基本单位
	                                        FUnitID,		--库存单位ID
	                                        FUnitName,			--库存单位
	                                        FSECUNITID,						--辅助单位ID
	                                        FSecUnitName,		--辅助单位
	                                        FBASEQTY,						--基本数量
	                                        FQTY,							--库存数量
	                                        FSECQTY,						--辅助单位数量
                                            FPRECISION,          --单位精度
                                            FBASEPRECISION,          --基本单位精度
                                            FSECPRECISION,          --辅助单位精度
                                            CONVERT(DECIMAL(23,10),0.0) AS FBasePrice
                                            ,CONVERT(DECIMAL(23,10),0.0) AS FPrice
                                            ,CONVERT(DECIMAL(23,10),0.0) AS FSecPrice
                                            ,CONVERT(DECIMAL(23,10),0.0) AS FAmount
                                            ,2 AS FPriceDecimal
                                            ,2 AS FAmountDecimal
                                            ,'{0}' AS FAGEDAYS
                                            ,FBASEQTY AS FLeftBaseQty
                                            ,FQTY AS FLeftQty
                                            ,FSECQTY AS FLeftSecQty
                                            {1}
                                            INTO {2}
                                            FROM {3} TV {4}
                                            WHERE {5}
                                            ",
                                        _outRange == null ? "NOTHING" : _outRange,
                                        _intervalStr.Count() > 0 ? "," + string.Join(",", _intervalStr) : "",
                                        _tmpRptTable,
                                        _tmpInvTable,
                                        strFlexSql,
                                        _filterStr);
            // The report table must exist before the index is built and before the precision
            // rounding that follows. That rounding rounds each quantity and its Left copy to the
            // same precision, so the two stay equal until the interval allocation changes one of
            // them.
            DBUtils.Execute(Context, sqlStr);
            CreateTmpRptTablIndex();
            //按单位精度处理
            DBUtils.Execute(Context, String.Format(@"UPDATE {0} SET FBASEQTY = ROUND(FBASEQTY,FBASEPRECISION),FLeftBaseQty = ROUND(FLeftBaseQty,FBASEPRECISION),
                                                                         FQTY = ROUND(FQTY,FPRECISION),FLeftQty = ROUND(FLeftQty,FPRECISION),
                                                                         FSECQTY = ROUND(FSECQTY,FSECPRECISION),FLeftSecQty = ROUND(FLeftSecQty,FSECPRECISION)", _tmpRptTable));

            #region 获取价格和成本
            // When _priceSource is 3, 4 or 5, prices come from averaged amounts in _tmpQcpTable.
            // Value 1 uses MergeNewInPrice, and every other value uses MergeNewOutPrice, in both
            // cases with false as the last argument.
            if (_priceSource == 3 || _priceSource == 4 || _priceSource == 5)
            {
                // These three lists always hold matching columns. setList is selected from
                // _tmpQcpTable, groupList is its GROUP BY and joinList is the MERGE ON condition,
                // so any column added to one must be added to all three.
                List<string> setList = new List<string>();
                List<string> groupList = new List<string>();
                List<string> joinList = new List<string>();

                setList.Add("FSTOCKORGID");
                setList.Add("FMATERIALID");
                groupList.Add("FSTOCKORGID");
                groupList.Add("FMATERIALID");
                joinList.Add("IT2.FSTOCKORGID=IT.FSTOCKORGID ");
                joinList.Add("IT2.FMATERIALID=IT.FMATERIALID ");
                // The check is a substring test on the caller's field list. The average is split
                // per owner only when both owner columns are among the report's fields.
                if (fields.Contains("FOWNERTYPEID") && fields.Contains("FOWNERID"))
                {
                    setList.Add("FCARGOOWNERTYPE");
                    setList.Add("FCARGOOWNERID");
                    groupList.Add("FCARGOOWNERTYPE");
                    groupList.Add("FCARGOOWNERID");
                    joinList.Add("IT.FOWNERTYPEID = IT2.FCARGOOWNERTYPE ");
                    joinList.Add("IT.FOWNERID = IT2.FCARGOOWNERID ");
                }
                // Stock is added as a key only when the stock column is shown and IsHsStockFields
                // is true. Otherwise one average per organisation and material is applied to every
                // stock row.
                if (fields.Contains("FSTOCKID") && this.IsHsStockFields)
                {
                    setList.Add("FSTOCKID");
                    groupList.Add("FSTOCKID");
                    joinList.Add("IT.FSTOCKID = IT2.FSTOCKID ");

                }
                // The MERGE text is marked as dialect SQL and sent unchanged, so the type name,
                // null-replacement function and length function are chosen per database:
                // DECIMAL/ISNULL/LEN on SQL Server and NUMBER/NVL/LENGTH otherwise.
                string decimalType = _ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "DECIMAL" : "NUMBER";
                string nvlFunction = _ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL";
                string strLen = Context.DatabaseType == DatabaseType.MS_SQL_Server ? "LEN" : "LENGTH";
                // FAVGAMOUNT is an amount per base unit, so it becomes the base price directly.
                string StrSetPriceQuery = String.Format(" CAST(IT2.FAVGAMOUNT AS {0}(23,10)) ", decimalType);

                // The stock-unit price converts the base-unit average through the row's
                // quantities. For example, an average of 2.5, FBaseQty 120 and FQTY 10 give
                // 2.5*120/10 = 30. A zero quantity yields 0 instead of dividing by zero.
                string strSetCostQuery = String.Format(
                        "CAST((CASE WHEN IT.FQTY=0 THEN 0 ELSE CAST(IT2.FAVGAMOUNT*IT.FBaseQty AS {0}(23,10))/IT.FQTY END) AS {0}(23,10))",
                        decimalType);

                // The secondary-unit price uses the same conversion with FSecQty as the divisor,
                // and it is likewise 0 when the secondary quantity is zero.
                string strSetSecCostQuery = String.Format(
                        "CAST((CASE WHEN IT.FSecQty=0 THEN 0 ELSE CAST(IT2.FAVGAMOUNT*IT.FBaseQty AS {0}(23,10))/IT.FSecQty END) AS {0}(23,10))",
                        decimalType);

                // The amount is the base-unit average times the base quantity, for example 2.5*120
                // = 300.
                string strSetAmtQuery = String.Format(
                        "CAST(IT2.FAVGAMOUNT*IT.FBaseQty AS {0}(23,10))",
                        decimalType);


                // The inner query averages SUM(FAMOUNT)/SUM(FQTY) per key and is limited by EXISTS
                // to materials present in the report. The average is 0 when the summed quantity is
                // zero. It is also 0 when the quantity is below 0.001 and a length test on the
                // quantity and amount text exceeds 12, which keeps the quotient within
                // DECIMAL(23,10). Decimal places are taken from the cost rows, with the existing 2
                // kept when they are null. SQL Server requires the trailing semicolon after MERGE.
                sqlStr = String.Format(
                        @"/*dialect*/ 
                                merge into {0} IT using (SELECT {9}
                                                            ,FPRICEDIGITS , FAMOUNTDIGITS
                                                            ,(CASE WHEN SUM(FQTY)=0 THEN 0 
                                                                   WHEN SUM(FQTY)<0.001 AND ({12}(RTRIM(REPLACE(SUM(FQTY),'0',' ')))-2+{12}(FLOOR(ABS(SUM(FAMOUNT)))))>12 THEN 0 
                                                              ELSE CAST(CAST(SUM(FAMOUNT) AS {8}(23,10))/SUM(FQTY) AS {8}(23,10)) END) AS FAVGAMOUNT
                                                    FROM {1}
                                                    WHERE EXISTS (SELECT 1 FROM {0} T3 WHERE T3.FMATERIALID = {1}.FMATERIALID)
                                                    GROUP BY {10} ,FPRICEDIGITS,FAMOUNTDIGITS) IT2
                                ON ({11})
                                WHEN MATCHED THEN UPDATE SET 
                                    IT.FBasePrice = {2}, IT.FPrice = {3}, IT.FSecPrice = {4}, IT.FAmount = {5}, 
                                    IT.FPriceDecimal = {6}(IT2.FPRICEDIGITS,IT.FPriceDecimal), IT.FAmountDecimal = {6}(IT2.FAMOUNTDIGITS,IT.FAmountDecimal) {7} ",
                        this._tmpRptTable,
                        this._tmpQcpTable,
                        StrSetPriceQuery,
                        strSetCostQuery,
                        strSetSecCostQuery,
                        strSetAmtQuery,
                        nvlFunction,
                        _ctx.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : "",
                        decimalType,
                        String.Join(",", setList),
                        String.Join(",", groupList),
                        String.Join(" AND ", joinList), strLen);

                DBUtils.Execute(this.Context, sqlStr);
                // The zero-price fallback runs only if at least one row still has a base price of
                // 0 after the merge. ExecuteScalar returns the supplied default 0 when no such row
                // exists. MergeNewInPrice is then called with true as its last argument.
                if (_qcZeroPriceType == 3) //非成本类期初零价：取最新一笔入库价替代
                {
                    sqlStr = string.Format("SELECT 1 FROM {0} WHERE FBasePrice = 0 ", this._tmpRptTable);
                    if (DBUtils.ExecuteScalar<int>(this.Context, sqlStr, 0) > 0)
                    {
                        MergeNewInPrice(filter, minDate, true);
                    }
                }
                else if (_qcZeroPriceType == 4) //非成本类期初零价：取最新一笔出库价替代
                {
                    sqlStr = string.Format("SELECT 1 FROM {0} WHERE FBasePrice = 0 ", this._tmpRptTable);
                    if (DBUtils.ExecuteScalar<int>(this.Context, sqlStr, 0) > 0)
                    {
                        MergeNewOutPrice(filter, minDate, true);
                    }
                }
            }
            else if (_priceSource == 1) //取物料最新入库单价
            {
                MergeNewInPrice(filter, minDate, false);
            }
            else //取物料最新出库单价
            {
                MergeNewOutPrice(filter, minDate, false);
            }
            #endregion
            #region 数据处理
            //用分组后的数据更新基本数据
            List<SqlObject> sqlList = new List<SqlObject>();
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlList.Add(new SqlObject(
                string.Format("UPDATE {0} SET FAMOUNT = ROUND(FAMOUNT, FAmountDecimal) ", this._tmpRptTable), new List<SqlParam>()));
            // queryDate is a field and is moved forward one day in place. The change stays after
            // this method returns and shifts every interval window and the receipt end date used
            // below.
            if (_curDateIsOne)
            {
                queryDate = queryDate.AddDays(1);
            }
            #region 按区间配置显示-需要把先进先出发生的库存流水数据生成到账龄报表里面
            // Session temporary tables created through DBUtils inside this scope belong to this
            // session scope. The bucket table is dropped before the scope closes.
            using (SessionScope scope = new SessionScope())
            {
                string stoccBilTemplateName = "";
                bool bCreateStockTemplateName = false;
                //生成库存流水临时表
                if (_showRange)
                {
                    StringBuilder valSB = new StringBuilder();
                    foreach (var item in _intervalInfoList)
                    {
                        // An interval with a lower bound and no upper bound is open-ended. It
                        // takes whatever is still unassigned: all Left quantities move into its
                        // columns, its amount is the remaining base quantity times FBasePrice, and
                        // the Left columns are set to zero.
                        if (item.DownDay > 0 && item.UpperDay == 0)
                        {
                            sqlStr = string.Format(
                                @" UPDATE {0} SET {1}=CONVERT(DECIMAL(23,10),FLeftBaseQty),
                                                                     {2}=CONVERT(DECIMAL(23,10),FLeftQty),
                                                                     {3}=CONVERT(DECIMAL(23,10),FLeftSecQty),
                                                                     {4}=ROUND(CONVERT(DECIMAL(23,10),FLeftBaseQty*FBasePrice), FAmountDecimal),
                                                                     FLeftBaseQty=0,FLeftQty=0,FLeftSecQty=0",
                                this._tmpRptTable, item.BaseQtyKey, item.QtyKey, item.SecQtyKey, item.AmountKey);
                            sqlList.Add(new SqlObject(sqlStr, sqlParam));
                        }
                        else
                        {
                            string subQuery = "";
                            string strBegTime;
                            string strEndTime;
                            //把先进先出发生的库存流水数据生成到账龄表里面
                            if (_ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                            {
                                // The interval amount is the smaller of the remaining stock
                                // quantity and the receipt quantity, times the stock-unit price,
                                // rounded to FAmountDecimal. This is the same minimum the MERGE
                                // assigns to the quantity column.
                                subQuery = @"ROUND(CONVERT(DECIMAL(23,10),
            (CASE
                    WHEN IT.FLeftQty>IT2.FQTY THEN IT2.FQTY
                    ELSE IT.FLeftQty
            END)*IT.FPrice), FAmountDecimal) ";
                                // The window runs from queryDate minus UpperDay (inclusive) to
                                // queryDate minus DownDay plus one (exclusive). For DownDay 31 and
                                // UpperDay 60 that covers receipts dated 60 to 31 days before
                                // queryDate.
                                strBegTime = "'" + (queryDate.AddDays(-item.UpperDay)).Date.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                                strEndTime = "'" + (queryDate.AddDays(-item.DownDay + 1)).Date.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                            }
                            else
                            {
                                subQuery = @"ROUND(CAST(
            (CASE
                    WHEN IT.FLeftQty>IT2.FQTY THEN IT2.FQTY
                    ELSE IT.FLeftQty
            END)*IT.FPrice AS NUMBER(23,10)), FAmountDecimal) ";
                                // These are the same window bounds as above, written as TO_DATE
                                // literals for non-SQL Server databases.
                                strBegTime = "TO_DATE('" + (queryDate.AddDays(-item.UpperDay)).Date.ToString("yyyy-MM-dd HH:mm:ss") + "','YYYY-MM-DD HH24:MI:SS')";
                                strEndTime = "TO_DATE('" + (queryDate.AddDays(-item.DownDay + 1)).Date.ToString("yyyy-MM-dd HH:mm:ss") + "','YYYY-MM-DD HH24:MI:SS')";
                            }
                            // The receipts (FQTYADDOPTION=1) in the window are summed per FGUID.
                            // Each interval then receives the smaller of that sum and the row's
                            // remaining quantity, and the remainder is reduced by it. Intervals
                            // are processed in list order, so earlier intervals take from the
                            // remainder first. For example, with 100 left and 30 received, the
                            // interval gets 30 and 70 stay left. Rows with no receipts in the
                            // window are not matched and keep empty interval columns.
                            sqlStr = String.Format(
                                @"/*dialect*/ 
merge into {0} IT using (SELECT FGUID, SUM(FBaseQTY) AS FBaseQTY, SUM(FQTY) AS FQTY, SUM(FSecQTY) AS FSecQTY
                                FROM {1} 
                                WHERE (FBILLDATE >={2} AND FBILLDATE <{3})
                                AND FQTYADDOPTION=1--入库单
                                GROUP BY FGUID
                            ) IT2 ON (IT.FGUID = IT2.FGUID)
WHEN MATCHED THEN UPDATE SET 
    IT.{4} = (CASE WHEN IT.FLeftBaseQty>IT2.FBaseQTY THEN IT2.FBaseQTY ELSE IT.FLeftBaseQty END), 
    IT.{5} = (CASE WHEN IT.FLeftQty>IT2.FQTY THEN ROUND(IT2.FQTY,IT.FPRECISION) ELSE ROUND(IT.FLeftQty, IT.FPRECISION) END), 
    IT.{6} = (CASE WHEN IT.FLeftSecQTY>IT2.FSecQTY THEN IT2.FSecQTY ELSE IT.FLeftSecQTY END), 
    IT.{7} = {8}, 
    IT.FLeftBaseQty = (CASE  WHEN IT.FLeftBaseQty>IT2.FBaseQTY THEN IT.FLeftBaseQty-IT2.FBaseQTY  ELSE 0 END), 
    IT.FLeftQty = (CASE  WHEN IT.FLeftQty>IT2.FQTY THEN ROUND(IT.FLeftQty-IT2.FQTY, IT.FPRECISION) ELSE 0 END), 
    IT.FLeftSecQTY = (CASE  WHEN IT.FLeftSecQty>IT2.FSecQTY THEN IT.FLeftSecQty-IT2.FSecQTY  ELSE 0 END)
{9} ", this._tmpRptTable, this._tmpStockBillTb, strBegTime, strEndTime, item.BaseQtyKey, item.QtyKey, item.SecQtyKey,
                                item.AmountKey, subQuery, _ctx.DatabaseType ==
                                DatabaseType.MS_SQL_Server ? ";" : "");
                            // Each MERGE gets its own empty parameter list. The list is reassigned
                            // rather than cleared, so the open-ended UPDATE objects above keep the
                            // list they were given.
                            sqlParam = new List<SqlParam>();
                            sqlList.Add(new SqlObject(sqlStr, sqlParam));
                        }
                        // valSB becomes a string like "- A1 - A2 - A3 " listing every interval
                        // amount column. It is used below both as a subtraction and, with the
                        // signs flipped, as a sum.
                        valSB.AppendFormat("- {0} ", item.AmountKey);

                    }
                    // Rounding each interval amount can leave their total off from FAMOUNT. Each
                    // statement adds FAMOUNT minus the sum of all interval amounts to one interval
                    // that has non-zero quantities. Take FAMOUNT 100.00 with three intervals of
                    // 33.33: the first qualifying interval becomes 33.34. After that the sum
                    // equals FAMOUNT, so the WHERE of the later statements no longer matches that
                    // row.
                    foreach (var item in _intervalInfoList)
                    {
                        sqlStr = string.Format(@"UPDATE {0} SET {1} = {1} + FAMOUNT {2} 
                            WHERE {3} <> 0 AND {4} <> 0 AND FAMOUNT <> {5} ",
                            _tmpRptTable, item.AmountKey, valSB.ToString(), item.QtyKey, item.BaseQtyKey,
                            valSB.ToString(1, valSB.Length - 1).Replace("-", "+"));
                        sqlList.Add(new SqlObject(sqlStr, new List<SqlParam>()));
                    }

                }
                else
                {
                    // Without the interval display, buckets come from the FAGEDAYS value on each
                    // receipt row. The running totals per FGUID are built in memory and then
                    // loaded into a session table.
                    stoccBilTemplateName = "TM_STK_INVAGERPTBILLSUM";
                    DataTable dtSum = CreateTargetInfoDt(stoccBilTemplateName);
                    // Receipts are taken from minDate up to the day after queryDate, only for
                    // stock rows with a positive base quantity. They are grouped per FGUID and age
                    // label and sorted so that each FGUID's buckets arrive together, ordered by
                    // the text of FAGEDAYS.
                    sqlStr = String.Format(@"SELECT FGUID,FAGEDAYS,SUM(FQTY) AS FQTY,SUM(FBASEQTY) AS FBASEQTY,SUM(FSECQTY) AS FSECQTY
                                           FROM {0} WHERE (FBILLDATE >=@BegDate AND FBILLDATE<@EndDate)
                                AND FQTYADDOPTION =1 AND FGUID IN (SELECT FGUID FROM {1} WHERE FBASEQTY > 0)
                                GROUP BY FGUID,FAGEDAYS order by FGUID,FAGEDAYS ASC", this._tmpStockBillTb, this._tmpInvTable);
                    sqlParam = new List<SqlParam>();
                    sqlParam.Add(new SqlParam("@BegDate", DbType.Date, minDate));
                    sqlParam.Add(new SqlParam("@EndDate", DbType.Date, queryDate.AddDays(1)));
                    DynamicObjectCollection dyc = DBUtils.ExecuteDynamicObject(this.Context, sqlStr, null, null, CommandType.Text, sqlParam.ToArray());
                    // -1 is a sentinel meaning no FGUID seen yet. The running sums restart
                    // whenever FGUID changes, which relies on the ORDER BY FGUID above.
                    long lastGuid = -1;
                    decimal sumQty = 0;
                    decimal sumBaseQty = 0;
                    decimal sumSecQty = 0;
                    //当前汇总以及行上一级具体天数的汇总可以分配在一个数组中
                    if (dyc != null && dyc.Count() > 0)
                    {
                        foreach (DynamicObject d in dyc)
                        {
                            if (lastGuid == -1 || Convert.ToInt64(d["FGUID"]) != lastGuid)
                            {
                                lastGuid = Convert.ToInt64(d["FGUID"]);
                                sumQty = Convert.ToDecimal(d["FQTY"]);
                                sumBaseQty = Convert.ToDecimal(d["FBASEQTY"]);
                                sumSecQty = Convert.ToDecimal(d["FSECQTY"]);
                            }
                            else
                            {
                                sumQty += Convert.ToDecimal(d["FQTY"]);
                                sumBaseQty += Convert.ToDecimal(d["FBASEQTY"]);
                                sumSecQty += Convert.ToDecimal(d["FSECQTY"]);
                            }
                            // Each bucket row stores both its own receipt quantities and the
                            // running totals up to and including it. The allocation INSERT uses
                            // the running totals to see how much of the stock the bucket still
                            // covers.
                            DataRow targetRow = dtSum.NewRow();
                            targetRow["FGUID"] = Convert.ToInt64(d["FGUID"]);
                            targetRow["FAGEDAYS"] = Convert.ToString(d["FAGEDAYS"]);
                            targetRow["FSUMQTY"] = sumQty;
                            targetRow["FSUMBASEQTY"] = sumBaseQty;
                            targetRow["FSUMSECQTY"] = sumSecQty;
                            targetRow["FQTY"] = Convert.ToDecimal(d["FQTY"]);
                            targetRow["FBASEQTY"] = Convert.ToDecimal(d["FBASEQTY"]);
                            targetRow["FSECQTY"] = Convert.ToDecimal(d["FSECQTY"]);
                            dtSum.Rows.Add(targetRow);
                        }
                    }
                    if (dtSum.Rows.Count > 0)
                    {
                        // The column list here must match the columns set on dtSum rows, because
                        // BulkInserts writes dtSum into the table named by dtSum.TableName.
                        string tblStr = "(  \r\n                            FGUID INT,\r\n                            FQTY DECIMAL(23,10),\r\n                            FBASEQTY DECIMAL(23,10),\r\n                            FSECQTY DECIMAL(23,10),\r\n                            FSUMQTY DECIMAL(23,10),\r\n                            FSUMBASEQTY DECIMAL(23,10),\r\n                            FSUMSECQTY DECIMAL(23,10),\r\n                            FAGEDAYS VARCHAR(20))";
                        stoccBilTemplateName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_STK_INVAGERPTBILLSUM", tblStr);
                        dtSum.TableName = stoccBilTemplateName;
                        DBUtils.BulkInserts(this.Context, dtSum);

                        // The index name takes 21 characters of a new GUID, so concurrent sessions
                        // creating the same kind of index do not clash on the name.
                        Guid gId = Guid.NewGuid();
                        string suffixNameMemo = gId.ToString("N").Substring(0, 21);
                        string strindex = string.Format(" CREATE INDEX IDX_GUID{0} ON {1} (FGUID) ", suffixNameMemo, stoccBilTemplateName);

                        DBUtils.CreateSessionTemplateTableIndex(this.Context, strindex);
                        bCreateStockTemplateName = true;
                        dtSum = null;

                        // A new report row is inserted per bucket. Its quantity is the full
                        // receipt while the running total is within the stock, then the receipt
                        // minus the overshoot, and never below zero. For example, stock 100 with
                        // receipts of 60, 50 and 30 (running totals 60, 110 and 140) gives 60, 40
                        // and 0. These rows carry the bucket's FAGEDAYS, while the original row
                        // keeps _outRange.
                        sqlStr = String.Format(@"INSERT INTO {0} (FGuid,FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOwnerTypeId,FOWNERTYPENAME,FOWNERID,FOwnerNumber,
	            FOwnerName,FKEEPERTYPEID,FKEEPERID,FKEEPERNAME,FCATEGORYID,FMaterialTypeName,FMATERIALID,FMaterialNumber,FMaterialName,FMaterialModel,
                FLotID,FLotNo,FBOMID,FBOMNumber,FMTONO,FAuxPropId,FAUXPROP,FAuxPropIdR,FSTOCKID,FPRODUCEDATE,FEXPIRYDATE,FErpClsID,FMaterialGroup,FMaterialGroup_FNumber,FMaterialGroupName,
	            FStockNumber,FStockName,FSTOCKSTATUSID,FSTOCKSTATUSNAME,FStockLocId,FSTOCKLOC,FStockLocIdR,FBASEUNITID,FBaseUnitName,FUnitID,FUnitName,FSECUNITID,
	            FSecUnitName,FBASEQTY,FQTY,FSECQTY,FPRECISION,FBASEPRECISION,FSECPRECISION,FBasePrice,FPrice,FSecPrice,FAmount,FPriceDecimal,FAmountDecimal,FAGEDAYS,FLeftQty)
            select IT.FGuid,FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOwnerTypeId,FOWNERTYPENAME,FOWNERID,FOwnerNumber,
            FOwnerName,FKEEPERTYPEID,FKEEPERID,FKEEPERNAME,FCATEGORYID,	FMaterialTypeName,FMATERIALID,FMaterialNumber,FMaterialName,FMaterialModel,
            FLotID,FLotNo,FBOMID,FBOMNumber,FMTONO,FAuxPropId,' ' As FAuxPropname,FAuxPropIdR,FSTOCKID,FPRODUCEDATE,FEXPIRYDATE,FErpClsID,FMaterialGroup,FMaterialGroup_FNumber,FMaterialGroupName,
            FStockNumber,FStockName,FSTOCKSTATUSID,FSTOCKSTATUSNAME,FStockLocId,FSTOCKLOC,FStockLocIdR,FBASEUNITID,FBaseUnitName,FUnitID,FUnitName,FSECUNITID,
            FSecUnitName, CASE WHEN IT.FBASEQTY>=IT2.FSUMBASEQTY THEN IT2.FBASEQTY WHEN IT2.FBASEQTY-(IT2.FSUMBASEQTY-IT.FBASEQTY)<0 THEN 0 ELSE IT2.FBASEQTY-(IT2.FSUMBASEQTY-IT.FBASEQTY) END AS FBASEQTY,
            CASE WHEN IT.FQTY>=IT2.FSUMQTY THEN IT2.FQTY WHEN IT2.FQTY-(IT2.FSUMQTY-IT.FQTY)<0 THEN 0 ELSE IT2.FQTY-(IT2.FSUMQTY-IT.FQTY) END AS FQTY,
            CASE WHEN IT.FSECQTY>=IT2.FSUMSECQTY THEN IT2.FSECQTY WHEN IT2.FSECQTY-(IT2.FSUMSECQTY-IT.FSECQTY)<0 THEN 0 ELSE IT2.FSECQTY-(IT2.FSUMSECQTY-IT.FSECQTY) END AS FSECQTY,
            FPRECISION,FBASEPRECISION,FSECPRECISION,FBasePrice,FPrice,FSecPrice,
            CONVERT(DECIMAL(23,10),(CASE WHEN IT.FQTY>=IT2.FSUMQTY THEN IT2.FQTY ELSE IT2.FQTY-(IT2.FSUMQTY-IT.FQTY) END)*IT.FPrice) AS FAmount,
            FPriceDecimal,FAmountDecimal,IT2.FAGEDAYS,FLeftQty
            from {0} IT INNER JOIN {1} IT2 ON (IT.FGUID = IT2.FGUID) ", this._tmpRptTable, stoccBilTemplateName);
                        // The batch runs here, together with the FAMOUNT rounding queued earlier,
                        // so the bucket rows exist before the statistics refresh and the
                        // adjustments below. The list is cleared so those statements are not
                        // executed twice.
                        sqlList.Add(new SqlObject(sqlStr, new List<SqlParam>()));
                        DBUtils.ExecuteBatch(Context, sqlList);
                        sqlList.Clear();
                        //更新一下数据报表临时表
                        if (Context.DatabaseType != DatabaseType.MS_SQL_Server)
                        {
                            
                            // On non-SQL Server databases, the statement from GetAnalizeTableStat
                            // is run on the report table with the ambient transaction suppressed.
                            using (KDTransactionScope ts = new KDTransactionScope(TransactionScopeOption.Suppress))
                            {
                                DBUtils.Execute(Context, IxbeNo.SCM.App.Utils.CommonFunction.GetAnalizeTableStat(_tmpRptTable));
                                ts.Complete();
                            }
                        }
                        // The original row (FAGEDAYS equal to _outRange) is reduced by the
                        // quantities of all its bucket rows, and its amount is recomputed from the
                        // remainder. This happens only when something is left over, for example
                        // stock 100 with bucket rows summing to 70 leaves 30.
                        sqlStr = String.Format(
                            @" UPDATE {0} SET (FQTY,FBASEQTY,FSECQTY,FAMOUNT,FAGEDAYS) = 
                    (SELECT {0}.FQTY-IT2.FQTY,{0}.FBASEQTY-IT2.FBASEQTY,{0}.FSECQTY-IT2.FSECQTY,CONVERT(DECIMAL(23,10),({0}.FQTY-IT2.FQTY)*{0}.FPRICE),'{1}' FROM 
                     (SELECT FGUID, SUM(FQTY) AS FQTY,SUM(FBASEQTY) AS FBASEQTY,SUM(FSECQTY) AS FSECQTY  FROM {0}  WHERE FAGEDAYS<>'{1}' GROUP BY FGUID ) IT2
                
                    WHERE {0}.FGUID = IT2.FGUID AND {0}.FAGEDAYS='{1}' AND {0}.FQTY-IT2.FQTY>0 
                        AND EXISTS (SELECT 1 FROM {2} where {0}.FGUID=FGUID))", this._tmpRptTable, _outRange, stoccBilTemplateName);
                        sqlList.Add(new SqlObject(sqlStr, new List<SqlParam>()));

                        // An original row left untouched by the update still has FQTY equal to
                        // FLeftQty, meaning its buckets cover all its stock, so it is deleted.
                        // Bucket rows that received zero quantity are deleted as well.
                        sqlStr = String.Format(@"delete {0} where (FAGEDAYS='{1}' AND FLeftQty=FQTY AND EXISTS (SELECT 1 FROM {2} where {0}.FGUID=FGUID)) OR (FQTY=0 AND FAGEDAYS<>'{1}');", this._tmpRptTable, _outRange, stoccBilTemplateName);
                        sqlList.Add(new SqlObject(sqlStr, new List<SqlParam>()));
                    }
                }
                #endregion 按区间配置显示-需要把先进先出发生的库存流水数据生成到账龄报表里面（用临时表的功能）
                // Statements still queued run here: every interval statement in the range branch,
                // or the update and delete in the bucket branch. The list is empty when the bucket
                // branch found no receipts.
                if (sqlList.Count > 0)
                {
                    DBUtils.ExecuteBatch(this.Context, sqlList);
                }
                //删除临时表
                if (bCreateStockTemplateName)
                {
                    // The bucket session table is dropped only when it was actually created, which
                    // happens only when at least one receipt row was found.
                    DBUtils.DropSessionTemplateTable(this.Context, stoccBilTemplateName);
                }
            }
            #endregion
        }

        private void CreateNewpTableIndex()
        {
            // The index name is the table name in upper case with TMP replaced by IM. KSQL_INDEXES
            // is checked first, so calling this again for the same table does not try to create a
            // duplicate index.
            string sqlStr = string.Format(
                                " IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
                                this._tmpNewpTable.ToUpper().Replace("TMP", "IM"),
                                this._tmpNewpTable);
            DBUtils.Execute(this.Context, sqlStr);
        }
    }
}
