/*
 * Builds multi-level stock summary rows in session temp tables from a flat inventory list table.
 * CreateSumDataTempTable creates the empty target table, and UpdateTempLockQtyInfo fills reserved
 * and available quantities on the list table from reservation link entries. FillLevel1SumData
 * groups the list rows into level-1 rows, and FillLevel2SumData derives each subtotal level by
 * regrouping those level-1 rows on fewer summary fields. Both fill methods read their options from
 * the shared para dictionary. Both write through InsertDataToInvQuerySumTmpTable, which numbers
 * FID so that sorting by FID places each subtotal right after the detail rows it covers.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.Data.Object;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core
{
    public partial class StockInvService : IStockInvService
    {
        /// <summary>
        /// 创建定义临时表的临时表
        /// </summary>
        private string CreateSumDataTempTable(Context ctx, List<string> extFieldList, string isolation)
        {
            //建定义临时表的临时表
            KDTempTable defineTab = new KDTempTable();
            // FID and FSUMLEVEL cannot be null and default to 0. The insert routine below sets FID
            // from a spaced numbering scheme and sets FSUMLEVEL to 1 for grouped detail and to
            // higher values for subtotals.
            defineTab.AddCol(new KDColumn("FID", KSQLDataType.Int, false, new KDDefault(KSQLDataType.Int, "0")));
            defineTab.AddCol(new KDColumn("FSUMLEVEL", KSQLDataType.Int, false, new KDDefault(KSQLDataType.Int, "0")));
            defineTab.AddCol(new KDColumn("FSTOCKORGID", KSQLDataType.Int, true));
            defineTab.AddCol(new KDColumn("FOWNERTYPEID", KSQLDataType.Varchar, 36, 0, true));
            defineTab.AddCol(new KDColumn("FOWNERID", KSQLDataType.Int, true));
            defineTab.AddCol(new KDColumn("FKEEPERTYPEID", KSQLDataType.Varchar, 36, 0, true));
            defineTab.AddCol(new KDColumn("FKEEPERID", KSQLDataType.Int, true));
            defineTab.AddCol(new KDColumn("FSTOCKID", KSQLDataType.Int, true));
            defineTab.AddCol(new KDColumn("FSTOCKLOCID", KSQLDataType.Int, true));
            defineTab.AddCol(new KDColumn("FMATERIALID", KSQLDataType.Int, true));
            defineTab.AddCol(new KDColumn("FAUXPROPID", KSQLDataType.Int, true));
            defineTab.AddCol(new KDColumn("FSTOCKSTATUSID", KSQLDataType.Int, true));
            defineTab.AddCol(new KDColumn("FLOT", KSQLDataType.Int, true));
            defineTab.AddCol(new KDColumn("FBOMID", KSQLDataType.Int, true));
            defineTab.AddCol(new KDColumn("FMTONO", KSQLDataType.NVarchar, 255, 0, true));
            defineTab.AddCol(new KDColumn("FPROJECTNO", KSQLDataType.NVarchar, 30, 0, true));    //2014-09-09项目号需求修改 改为30位
            defineTab.AddCol(new KDColumn("FPRODUCEDATE", KSQLDataType.DateTime, true));
            defineTab.AddCol(new KDColumn("FEXPIRYDATE", KSQLDataType.DateTime, true));
            defineTab.AddCol(new KDColumn("FBASEUNITID", KSQLDataType.Int, true));
            // Quantity columns are Decimal(23,10), not null, default 0, so a row inserted without
            // a quantity holds 0 and SUM or subtraction over it does not yield null.
            defineTab.AddCol(new KDColumn("FBASEQTY", KSQLDataType.Decimal, 23, 10, false, new KDDefault(KSQLDataType.Decimal, "0")));
            defineTab.AddCol(new KDColumn("FSECUNITID", KSQLDataType.Int, true));
            defineTab.AddCol(new KDColumn("FSECQTY", KSQLDataType.Decimal, 23, 10, false, new KDDefault(KSQLDataType.Decimal, "0")));
            defineTab.AddCol(new KDColumn("FQTY", KSQLDataType.Decimal, 23, 10, false, new KDDefault(KSQLDataType.Decimal, "0")));
            defineTab.AddCol(new KDColumn("FBASELOCKQTY", KSQLDataType.Decimal, 23, 10, false, new KDDefault(KSQLDataType.Decimal, "0")));
            defineTab.AddCol(new KDColumn("FSECLOCKQTY", KSQLDataType.Decimal, 23, 10, false, new KDDefault(KSQLDataType.Decimal, "0")));
            defineTab.AddCol(new KDColumn("FLOCKQTY", KSQLDataType.Decimal, 23, 10, false, new KDDefault(KSQLDataType.Decimal, "0")));
            defineTab.AddCol(new KDColumn("FBASEAVBQTY", KSQLDataType.Decimal, 23, 10, false, new KDDefault(KSQLDataType.Decimal, "0")));
            defineTab.AddCol(new KDColumn("FSECAVBQTY", KSQLDataType.Decimal, 23, 10, false, new KDDefault(KSQLDataType.Decimal, "0")));
            defineTab.AddCol(new KDColumn("FAVBQTY", KSQLDataType.Decimal, 23, 10, false, new KDDefault(KSQLDataType.Decimal, "0")));
            defineTab.AddCol(new KDColumn("FSTOCKUNITID", KSQLDataType.Int, true));

            //根据需要扩展自建临时表字段
            if (extFieldList != null && extFieldList.Count > 0)
            {
                // Each extension field is added as nullable NVarchar(255), whatever its type is in
                // the source data.
                foreach (string fieldName in extFieldList)
                {
                    defineTab.AddCol(new KDColumn(fieldName, KSQLDataType.NVarchar, 255, 0, true));
                }
            }
            // The table is created per session under the given isolation key and then truncated,
            // so the name handed back always refers to an empty table.
            DBUtils.CreateDynamicSessionTempTable(ctx, defineTab, isolation);
            DBUtils.Execute(ctx, string.Format(" TRUNCATE TABLE {0}", defineTab.Name));
            return defineTab.Name;
        }

        /// <summary>
        /// 更新临时库存统计表的预留数量信息
        /// </summary>
        private void UpdateTempLockQtyInfo(Context ctx, Dictionary<string, object> para, string listTmpTableName)
        {
            CommonService commonService = new CommonService();
            //启用计划预留（假预留）
            bool IsUsePLNReserve = commonService.IsUsePLNReserve(ctx);

            //库存统计的查询结果默认数量直接为货主类型的数量
            string sqlSeg = string.Format("UPDATE {0} SET FBASEAVBQTY = FBASEQTY,FSECAVBQTY = FSECQTY", listTmpTableName);
            // Every row first gets available = on-hand in base and secondary units; the merge
            // below only changes rows that have reservations, so the others keep their full
            // quantity as available.
            DBUtils.Execute(ctx, sqlSeg);
            // ISNULL is used on SQL Server and NVL otherwise, and a trailing semicolon is added on
            // SQL Server because a MERGE statement there must be terminated.
            string NVL = "NVL";
            string endSignal = "";
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                NVL = "ISNULL";
                endSignal = ";";
            }
            //（采购申请新增拆分生单时预留物料）对于有投料预留的源单分录预留关系数据，不考虑，否则可用量会和系统其他报表数据不对
            sqlSeg = string.Format(@"/*dialect*/ 
merge into {0} IT 
USING (SELECT TKE.FSUPPLYINTERID ,SUM({1}(TKE.FBASEQTY,0)) AS FBASELOCKQTY,SUM({1}(TKE.FSECQTY,0)) AS FSECLOCKQTY 
      FROM T_PLN_RESERVELINKENTRY TKE WHERE TKE.FSUPPLYFORMID = 'STK_Inventory' AND TKE.FBASEQTY > 0 {2}
     GROUP BY TKE.FSUPPLYINTERID) IT2
ON (IT.FID = IT2.FSUPPLYINTERID)
WHEN MATCHED THEN UPDATE SET 
IT.FBASELOCKQTY = IT2.FBASELOCKQTY,IT.FSECLOCKQTY = IT2.FSECLOCKQTY,
IT.FBASEAVBQTY = IT.FBASEQTY - IT2.FBASELOCKQTY,IT.FSECAVBQTY = IT.FSECQTY - IT2.FSECLOCKQTY {3}", listTmpTableName, NVL, !IsUsePLNReserve ? "  AND TKE.FLINKTYPE = '4' " : "",   endSignal);
            // Reserved quantities with a positive base quantity are summed per inventory row
            // (FSUPPLYINTERID matched to FID), and only link type '4' counts when planned
            // reservation is off. Example: FBASEQTY 100 with entries of 30 and 20 gives
            // FBASELOCKQTY 50 and FBASEAVBQTY 50. FLOCKQTY and FAVBQTY are not changed here.
            DBUtils.Execute(ctx, sqlSeg);
        }

        /// <summary>
        /// 填充第一层汇总数据 对应汇总层级中的汇总项统计
        /// </summary>
        private void FillLevel1SumData(Context ctx, Dictionary<string, object> para, string tempTableName, string listTmpTable,
            List<string> extFieldList)
        {
            // The casts do not copy, so the fields added below also land in the caller's SelFields
            // list inside para.
            List<string> selFields = (List<string>)para["SelFields"];
            List<string> sumFields = (List<string>)para["SumFields"];
            bool UseSumSort = Convert.ToBoolean(para["UseSumSort"]);
            //查询选择的字段需不包含这几个必须字段
            if (!selFields.Contains("FBASEUNITID"))
            {
                // The three unit columns are forced into the grouping so every level-1 row carries
                // them for later unit conversion and display.
                selFields.Add("FBASEUNITID");
            }
            if (!selFields.Contains("FSTOCKUNITID"))
            {
                selFields.Add("FSTOCKUNITID");
            }
            if (!selFields.Contains("FSECUNITID"))
            {
                selFields.Add("FSECUNITID");
            }

            // The summary fields are always added to the grouping. When summary sort is on they
            // also drive the ORDER BY below, and every ORDER BY column has to be
            // grouped.
            if (sumFields != null && sumFields.Count > 0)
            {
                foreach (string fieldName in sumFields)
                {
                    if (!selFields.Contains(fieldName))
                    {
                        selFields.Add(fieldName);
                    }
                }
            }

            // The same list drives both the SELECT columns and the GROUP BY, so every plain column
            // selected is also grouped. After the additions above it holds at least the three unit
            // fields, so both clauses are always emitted.
            string selFieldStr = string.Join(",", selFields);
            //对于该层次有汇总项的汇总SQL
            System.Text.StringBuilder sbCmd = new StringBuilder();
            // MAX(FIDENTITYID) gives each group one representative identity, used later as the
            // sort key when the level-1 rows are numbered.
            sbCmd.AppendLine("SELECT MAX(FIDENTITYID) AS FIDENTITYID, SUM(FBASEQTY) AS FBASEQTY, SUM(FQTY) AS FQTY, SUM(FSECQTY) AS FSECQTY ");
            sbCmd.AppendLine(", SUM(FBASELOCKQTY) AS FBASELOCKQTY, SUM(FLOCKQTY) AS FLOCKQTY, SUM(FSECLOCKQTY) AS FSECLOCKQTY ");
            sbCmd.AppendLine(", SUM(FBASEAVBQTY) AS FBASEAVBQTY, SUM(FAVBQTY) AS FAVBQTY, SUM(FSECAVBQTY) AS FSECAVBQTY ");
            if (selFieldStr.Length > 0)
            {
                sbCmd.AppendLine(", " + selFieldStr);
            }

            sbCmd.AppendFormat(" FROM {0} \n", listTmpTable);
            if (selFieldStr.Length > 0)
            {
                sbCmd.AppendFormat(" GROUP BY {0}\n", selFieldStr);
            }

            if (UseSumSort && sumFields != null && sumFields.Count > 0)
            {
                sbCmd.AppendFormat("  ORDER BY {0}", string.Join(",", sumFields));
            }

            string qrySql = sbCmd.ToString();
            sbCmd.Clear();
            #region 实时计算库存数量的情况，关联物料扩展基本信息获取库存单位和基本单位的换算关系
            // When calQtyOnLevel1 is set, the grouped rows are wrapped in a join that adds the
            // stock-unit conversion pair and that unit's precision and rounding type, so level-1
            // stock-unit quantities are computed at insert.
            if (Convert.ToBoolean(para["calQtyOnLevel1"]))
            {
                //当前库存组织使用物料分配获取物料基本信息时采用租户PK关联
                bool isBaseDataShareUse = CommonService.IsBaseDataShare(ctx, "BD_MATERIAL");

                sbCmd.Clear();
                sbCmd.Append("SELECT TC.*, ");
                sbCmd.AppendLine(" T2.FSTOREURNUM, T2.FSTOREURNOM, T3.FPRECISION AS FSTKPRECISION, T3.FROUNDTYPE AS FROUNDTYPE ");
                sbCmd.AppendFormat(" FROM ({0}) TC \n", qrySql);
                // The material is matched by master id, and also by stock organization unless
                // material data is shared. Because these are inner joins, a group whose material
                // has no stock-unit or unit record is dropped from the result.
                sbCmd.AppendFormat(" INNER JOIN T_BD_MATERIAL TM ON TC.FMATERIALID = TM.FMASTERID {0} \n",
                    isBaseDataShareUse ? "" : " AND TC.FSTOCKORGID = TM.FUSEORGID ");
                sbCmd.AppendFormat(" INNER JOIN {0} T2 ON TM.FMATERIALID = T2.FMATERIALID \n", "T_BD_MATERIALSTOCK");
                sbCmd.AppendFormat(" INNER JOIN {0} T3 ON T2.FSTOREUNITID = T3.FUNITID \n", "T_BD_UNIT");
            }
            else
            {
                sbCmd.Clear();
                sbCmd.AppendFormat("SELECT TC.* FROM ({0}) TC ", qrySql);
            }
            #endregion

            DataTable tabLevel = DBUtils.ExecuteDataSet(ctx, sbCmd.ToString()).Tables[0];

            // Level-1 rows are inserted in FIDENTITYID order. Conversion runs only when the
            // material join above was made, because only then does the row carry the conversion
            // columns.
            InsertDataToInvQuerySumTmpTable(ctx, tempTableName, 1, tabLevel, selFields,
                " FIDENTITYID ", Convert.ToBoolean(para["calQtyOnLevel1"]));
        }

        /// <summary>
        /// 按录入表格的汇总顺序填充第二层汇总数据 即上一层汇总数据中的第（汇总层次-1）个汇总层次上面的所有全局查询指定项的填充
        /// </summary>
        private void FillLevel2SumData(Context ctx, Dictionary<string, object> para, String tmpTableName, string tmpTable2Name)
        {
            //获取汇总项 
            List<string> sumFields = (List<string>)para["SumFields"];
            Dictionary<string, string> fieldControlMap = (Dictionary<string, string>)para["SumFieldControl"];
            // Without summary fields there are no subtotal levels, so only the level-1 rows
            // remain.
            if (sumFields == null || sumFields.Count < 1)
            {
                return;
            }

            List<string> sumFields1 = new List<string>(sumFields);
            //增加Null字段的目的是使其多出一层(在SQL中去掉一级汇总字段) 进而正确统计得出仓库One层的汇总项统计,仓库的One层次其实就是不汇总。
            sumFields1.Add("UnRealField");
            // Example: summary fields [A,B,C] become [A,B,C,UnRealField], so linkLength is 4 and
            // the loop runs for i = 1, 2, 3.
            int linkLength = sumFields1.Count;
            string sumTableName = tmpTableName;
            string sumField = "";
            string fieldControled = "";
            bool needJoinForQty = !Convert.ToBoolean(para["calQtyOnLevel1"]);
            System.Text.StringBuilder sbCmd = new StringBuilder();
            DataTable dtLevelSum = null;
            // i=1 removes UnRealField and groups by A,B,C as level 2; i=2 removes C and writes
            // level 3 by A,B; i=3 removes B and writes level 4 by A. Each level is written as
            // level i+1.
            for (int i = 1; i < linkLength; i++)
            {
                //从后向前汇总层次逐步缩小 第一次去掉最后一个字段的统计结果该例中去掉仓库统计，第二次在此基础上去掉倒数第二个字段的统计结果
                sumFields1.RemoveAt(linkLength - i);
                List<string> selFieldList = new List<string>(sumFields1);
                //对于后续汇总层次查询指定字段的统计结果选择控制 假设字段统计依赖物料的统计，那么在物料统计中也必须要包含这个字段的统计 例如本案例中的默认库存状态。
                if (fieldControlMap != null && fieldControlMap.Count > 0)
                {
                    // Count is read again on each pass, so a field appended here is itself looked
                    // up. A chain A→B→C therefore adds both B and C. Entries that map a field to
                    // itself are ignored.
                    for (int j = 0; j < selFieldList.Count; j++)
                    {
                        sumField = selFieldList[j];
                        fieldControlMap.TryGetValue(sumField, out fieldControled);
                        if (!string.IsNullOrWhiteSpace(fieldControled) && !StringUtils.EqualsIgnoreCase(sumField, fieldControled)
                            && !selFieldList.Contains(fieldControled))
                        {
                            selFieldList.Add(fieldControled);
                        }
                    }
                }

                //有汇总数量的情况
                //在上下层汇总表中无连接关系的列，则删除，并关联至物料扩展，计算出对应的主库存汇总{ 只需要计算一次即可 }
                if (selFieldList.Contains("FMATERIALID"))
                {
                    // Unit columns are grouped only while the grouping still includes the
                    // material, since one material has one set of units.
                    if (!selFieldList.Contains("FBASEUNITID"))
                    {
                        selFieldList.Add("FBASEUNITID");
                    }
                    if (!selFieldList.Contains("FSTOCKUNITID"))
                    {
                        selFieldList.Add("FSTOCKUNITID");
                    }
                    if (!selFieldList.Contains("FSECUNITID"))
                    {
                        selFieldList.Add("FSECUNITID");
                    }
                }

                // This branch runs at most once: after it, sumTableName points at tmpTable2Name,
                // so the condition fails on later passes. It runs only when level-1 stock-unit
                // quantities were not already computed.
                if (needJoinForQty && sumTableName == tmpTableName)
                {
                    //第三层汇总开始，只需上一层是物料、或第一层没有物料就处理
                    if (!selFieldList.Contains("FMATERIALID") || i == (linkLength - 1))
                    {
                        //给临时表增加索引
                        String idxName = string.Format("IDX_{0}", tmpTableName.Substring(2, 26));
                        KDIndex kdindex = new KDIndex(idxName, new List<string>() { "FMATERIALID" });
                        kdindex.TabName = tmpTableName;
                        DBUtils.CreateDynamicSessionTempTableIndex(ctx, kdindex);

                        //当前库存组织使用物料分配获取物料基本信息时采用租户PK关联
                        bool isBaseDataShareUse = CommonService.IsBaseDataShare(ctx, "BD_MATERIAL");

                        sbCmd.Clear();
                        sbCmd.Append("SELECT TC.*, ");
                        sbCmd.AppendLine(" T2.FSTOREURNUM, T2.FSTOREURNOM, T3.FPRECISION AS FSTKPRECISION, T3.FROUNDTYPE AS FROUNDTYPE ");
                        sbCmd.AppendFormat(" FROM {0} TC \n", tmpTableName);
                        sbCmd.AppendFormat(" INNER JOIN T_BD_MATERIAL TM ON TC.FMATERIALID = TM.FMASTERID {0} \n",
                            isBaseDataShareUse ? "" : " AND TC.FSTOCKORGID = TM.FUSEORGID ");
                        sbCmd.AppendFormat(" INNER JOIN {0} T2 ON TM.FMATERIALID = T2.FMATERIALID \n", "T_BD_MATERIALSTOCK");
                        sbCmd.AppendFormat(" INNER JOIN {0} T3 ON T2.FSTOREUNITID = T3.FUNITID \n", "T_BD_UNIT");

                        // This reads every row now in tmpTableName, including subtotal rows
                        // written on earlier passes, joined to the same material, stock-unit and
                        // unit data as level 1. Rows without a match are not copied.
                        dtLevelSum = DBUtils.ExecuteDataSet(ctx, sbCmd.ToString()).Tables[0];

                        //因为有汇总数量的情况，则需要上一层可能为物料，所以临时结果表添加一级物料
                        String selectFields = invSumTableFields;
                        List<String> selFieldLis = new List<string>(selectFields.Split(','));
                        // The id, level and quantity columns are already fixed columns of the
                        // insert table, so they are removed here to avoid adding them twice.
                        // FTRANSID is left out of the copy as well.
                        selFieldLis.Remove("FID");
                        selFieldLis.Remove("FSUMLEVEL");
                        selFieldLis.Remove("FBASEQTY");
                        selFieldLis.Remove("FQTY");
                        selFieldLis.Remove("FSECQTY");
                        selFieldLis.Remove("FLOCKQTY");
                        selFieldLis.Remove("FBASELOCKQTY");
                        selFieldLis.Remove("FSECLOCKQTY");
                        selFieldLis.Remove("FAVBQTY");
                        selFieldLis.Remove("FBASEAVBQTY");
                        selFieldLis.Remove("FSECAVBQTY");
                        selFieldLis.Remove("FTRANSID");

                        // sumLevel -1 keeps each row's own FID and FSUMLEVEL, while calQty true
                        // recomputes and rounds the stock-unit quantities from the base
                        // quantities.
                        InsertDataToInvQuerySumTmpTable(ctx, tmpTable2Name, -1, dtLevelSum, selFieldLis, " ", true);

                        // From here on, every subtotal level is read from and written to the
                        // copied table, so tmpTable2Name ends up with the full level set.
                        sumTableName = tmpTable2Name;
                    }
                }

                //填充上一层的汇总数据 类似上一个层次的上一个层次 不过可以多层次汇总
                sbCmd.Clear();
                string selFieldStr = string.Join(",", selFieldList);
                // Every level is regrouped directly from the level-1 rows (FSUMLEVEL = 1), not
                // from the level above it. MAX(FID) takes the highest detail FID of the group.
                sbCmd.Append("SELECT MAX(FID) AS FID, SUM(FBASEQTY) AS FBASEQTY, SUM(FQTY) AS FQTY, SUM(FSECQTY) AS FSECQTY ");
                sbCmd.AppendLine(", SUM(FBASELOCKQTY) AS FBASELOCKQTY, SUM(FLOCKQTY) AS FLOCKQTY, SUM(FSECLOCKQTY) AS FSECLOCKQTY ");
                sbCmd.AppendLine(", SUM(FBASEAVBQTY) AS FBASEAVBQTY, SUM(FAVBQTY) AS FAVBQTY, SUM(FSECAVBQTY) AS FSECAVBQTY ");
                sbCmd.AppendLine(", " + selFieldStr);
                sbCmd.AppendFormat(" FROM {0} \n", sumTableName);
                sbCmd.AppendLine("WHERE FSUMLEVEL =1 ");
                sbCmd.AppendFormat(" GROUP BY {0} \n", selFieldStr);
                dtLevelSum = DBUtils.ExecuteDataSet(ctx, sbCmd.ToString()).Tables[0];
                // The inserted FID is MAX(FID) + i. Example: detail rows 0, 50, 100 grouped
                // together give a level-2 row with FID 101 and a level-3 row with FID 102. No
                // conversion is done, so stock-unit values are sums of the stored level-1 values.
                InsertDataToInvQuerySumTmpTable(ctx, sumTableName, i + 1, dtLevelSum, selFieldList, "", false);
            }
        }

        private void InsertDataToInvQuerySumTmpTable(Context ctx, string tempTableName, int sumLevel, DataTable dtable, List<string> selFieldList, string sortString, bool calQty)
        {
            // A null or empty result inserts nothing and skips building the insert table.
            if (dtable == null || dtable.Rows.Count < 1)
            {
                return;
            }

            string insertSqlStr = "";
            DataTable tabBlank;
            GetInvSumQueryInsertToTempSqlAndBlankTable(tempTableName, selFieldList, dtable, ref insertSqlStr, out tabBlank);

            IEnumerable<DataRow> drEnumerable = null;
            // With a sort expression the rows are taken in DataTable.Select order; otherwise they
            // keep query order. This order decides the level-1 ids.
            if (!string.IsNullOrWhiteSpace(sortString))
            {
                drEnumerable = dtable.Select("", sortString);
            }
            else
            {
                drEnumerable = dtable.Rows.Cast<DataRow>();
            }
            int i = 0;
            long id = 0;
            int sumLvl = 0;

            decimal qty = 0, lockQty = 0, avbQty = 0;
            string roundType = "";
            int qtyDecimal = 10;
            System.Text.StringBuilder sbSqlForStk = new StringBuilder();

            foreach (DataRow row in drEnumerable)
            {
                // Rows with a null base quantity are skipped and do not advance i, so level-1 ids
                // stay evenly spaced over the rows actually inserted.
                if (row["FBASEQTY"] is DBNull)
                {
                    continue;
                }
                sbSqlForStk.Clear();
                sbSqlForStk.AppendLine(insertSqlStr);
                DataRow tabBlankRow = tabBlank.NewRow();
                tabBlankRow.BeginEdit();

                qty = Convert.ToDecimal(row["FQTY"]);
                lockQty = Convert.ToDecimal(row["FLOCKQTY"]);
                avbQty = Convert.ToDecimal(row["FAVBQTY"]);
                #region 计算显示的库存数量
                //计算上下层的库存单位数量
                if (calQty)
                {
                    if (!(row["FSTOREURNUM"] is DBNull)
                        && !(row["FSTOREURNOM"] is DBNull)
                        && Convert.ToDecimal(row["FSTOREURNUM"]) != 0)
                    {
                        // Stock-unit quantity = base quantity × FSTOREURNOM / FSTOREURNUM. For
                        // example, base 24 with FSTOREURNOM 1 and FSTOREURNUM 12 gives 2. A zero
                        // or null pair leaves the values read from the row.
                        lockQty = Convert.ToDecimal(row["FBASELOCKQTY"]) * (decimal)row["FSTOREURNOM"] / (decimal)row["FSTOREURNUM"];
                        qty = (decimal)row["FBASEQTY"] * (decimal)row["FSTOREURNOM"] / (decimal)row["FSTOREURNUM"];
                        avbQty = (decimal)row["FBASEAVBQTY"] * (decimal)row["FSTOREURNOM"] / (decimal)row["FSTOREURNUM"];
                    }

                    roundType = row["FROUNDTYPE"] is DBNull ? "" : (String)row["FROUNDTYPE"];
                    // A missing precision means 0 decimals. Rounding runs whenever calQty is set,
                    // even when the conversion above was skipped.
                    qtyDecimal = row["FSTKPRECISION"] is DBNull ? 0 : Convert.ToInt32(row["FSTKPRECISION"]);
                    RoundMode mode = GetRoundMode(roundType);
                    qty = MathUtil.Round(qty, qtyDecimal, mode);
                    lockQty = MathUtil.Round(lockQty, qtyDecimal, mode);
                    avbQty = MathUtil.Round(avbQty, qtyDecimal, mode);
                }
                #endregion

                // Level 1 gets ids 0, 50, 100 and so on in insert order. A subtotal row gets its
                // group's highest detail FID plus sumLevel − 1, so it sorts just after that detail
                // row. This holds while sumLevel − 1 stays below 50.
                id = sumLevel == 1 ? 50 * i : Convert.ToInt64(row["FID"]) + sumLevel - 1;
                sumLvl = sumLevel;
                // -1 marks a plain copy: the row keeps its original level and FID.
                if (sumLevel == -1)
                {
                    //采用原层次和原行号
                    sumLvl = (int)row["FSUMLEVEL"];
                    id = Convert.ToInt64(row["FID"]);
                }
                tabBlankRow["FID"] = id;
                tabBlankRow["FSUMLEVEL"] = sumLvl;
                tabBlankRow["FBASEQTY"] = row["FBASEQTY"];
                tabBlankRow["FQTY"] = qty;
                tabBlankRow["FSECQTY"] = row["FSECQTY"];
                tabBlankRow["FBASELOCKQTY"] = row["FBASELOCKQTY"];
                tabBlankRow["FLOCKQTY"] = lockQty;
                tabBlankRow["FSECLOCKQTY"] = row["FSECLOCKQTY"];
                tabBlankRow["FBASEAVBQTY"] = row["FBASEAVBQTY"];
                tabBlankRow["FAVBQTY"] = avbQty;
                tabBlankRow["FSECAVBQTY"] = row["FSECAVBQTY"];

                // Each selected field is copied by name, so the source row must contain every
                // field in the list.
                foreach (string fieldStr in selFieldList)
                {
                    tabBlankRow[fieldStr] = row[fieldStr];
                }
                tabBlankRow.EndEdit();
                tabBlank.Rows.Add(tabBlankRow);
                i++;
            }
            if (tabBlank.Rows.Count > 0)
            {
                // Only the rows actually built are bulk inserted, from a DataTable named after the
                // target table.
                DBUtils.BulkInserts(ctx, tabBlank);
            }
        }

        private void GetInvSumQueryInsertToTempSqlAndBlankTable(string tempTableName,
  List<string> selFieldList, DataTable srcDataTable, ref string insertSql, out DataTable blankTabel)
        {
            System.Text.StringBuilder fieldStr = new StringBuilder();
            System.Text.StringBuilder valueStr = new StringBuilder();

            // The column list and the parameter list are built in the same order: 11 fixed columns
            // first, then the selected fields.
            fieldStr.AppendFormat(" INSERT {0}(FID,FSUMLEVEL,FBASEQTY,FQTY,FSECQTY,FBASELOCKQTY,FLOCKQTY,FSECLOCKQTY,FBASEAVBQTY,FAVBQTY,FSECAVBQTY", tempTableName);
            valueStr.Append(" VALUES (@FID,@FSUMLEVEL,@FBASEQTY,@FQTY,@FSECQTY,@FBASELOCKQTY,@FLOCKQTY,@FSECLOCKQTY,@FBASEAVBQTY,@FAVBQTY,@FSECAVBQTY");

            blankTabel = new DataTable(tempTableName);
            // FID has no default, so every row must set it; the other fixed columns are not null
            // with a default of 0.
            DataColumn dc = new DataColumn("FID", typeof(Int64));
            dc.AllowDBNull = false;
            blankTabel.Columns.Add(dc);
            dc = new DataColumn("FSUMLEVEL", typeof(Int64));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            blankTabel.Columns.Add(dc);
            dc = new DataColumn("FBASEQTY", typeof(Decimal));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            blankTabel.Columns.Add(dc);
            dc = new DataColumn("FQTY", typeof(Decimal));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            blankTabel.Columns.Add(dc);
            dc = new DataColumn("FSECQTY", typeof(Decimal));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            blankTabel.Columns.Add(dc);

            dc = new DataColumn("FBASELOCKQTY", typeof(Decimal));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            blankTabel.Columns.Add(dc);
            dc = new DataColumn("FLOCKQTY", typeof(Decimal));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            blankTabel.Columns.Add(dc);
            dc = new DataColumn("FSECLOCKQTY", typeof(Decimal));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            blankTabel.Columns.Add(dc);

            dc = new DataColumn("FBASEAVBQTY", typeof(Decimal));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            blankTabel.Columns.Add(dc);
            dc = new DataColumn("FAVBQTY", typeof(Decimal));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            blankTabel.Columns.Add(dc);
            dc = new DataColumn("FSECAVBQTY", typeof(Decimal));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            blankTabel.Columns.Add(dc);


            // Each selected field must match exactly one source column, ignoring case. No match
            // gives a null column and a NullReferenceException, and two matches make
            // SingleOrDefault throw.
            List<DataColumn> columnList = srcDataTable.Columns.Cast<DataColumn>().ToList();
            if (selFieldList != null && selFieldList.Count > 0)
            {
                foreach (string fieldName in selFieldList)
                {
                    fieldStr.AppendFormat(",{0}", fieldName);
                    valueStr.AppendFormat(",@{0}", fieldName);
                    DataColumn srcColumn = columnList.SingleOrDefault(p => StringUtils.EqualsIgnoreCase(p.ColumnName, fieldName));
                    // The new column takes the source column's data type and expression, so copied
                    // values keep their source type.
                    blankTabel.Columns.Add(new DataColumn(fieldName, srcColumn.DataType, srcColumn.Expression));
                }
            }

            // The finished statement closes both lists, giving INSERT table(cols) VALUES (@cols).
            insertSql = fieldStr.ToString() + ")" + valueStr.ToString() + ")";
        }
    }
}
