/*
 * Recalculates stock quantities that are kept in base units into stock-unit, locked and available
 * figures, and answers per-row stock queries. UpdateInvStockUnitQtyInfoByIdSql works on
 * T_STK_INVENTORY rows whose FID is listed in an ID table: one MERGE scales the quantities by a
 * conversion ratio, then a second MERGE rounds them by the stock unit. RegexInvDetailQueryTempData
 * first calls ReCalTempTableInvQty and then fills lot dates. ReCalTempTableInvQty runs in a set
 * order: lock sums, then available quantities, then stock-unit conversion and rounding, so each
 * step reads what the step before it wrote. GetInvStock loads inventory once, filters it for each
 * detail row and queues unit conversions. It then runs them in one batch call and matches the
 * results back to the rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.Common;
using IxbeNo.SCM.Common.BusinessEntity.STK;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    public partial class StockInvService : IStockInvService
    {
        /// <summary>
        /// Converts FBASEQTY, FBASELOCKQTY and FBASEAVBQTY into FQTY, FLOCKQTY and FAVBQTY for the
        /// inventory rows whose FID appears in idTableName.
        /// </summary>
        public void UpdateInvStockUnitQtyInfoByIdSql(Context ctx, string idTableName)
        {
            // A blank table name would leave the join below with no table, so the method returns
            // before building any SQL.
            if(string.IsNullOrWhiteSpace(idTableName))
            {
                return;
            }

            IUnitConvertService unitService = ServiceHelper.GetService<IUnitConvertService>();

            // The parameters describe a derived table limited to the listed IDs. The unit service
            // turns it into SQL that yields FCONVERTNUMERATOR and FCONVERTDENOMINATOR for each
            // FID, from base unit to stock unit.
            UnitConvertParam param = new UnitConvertParam(true);
            param.TablePrimaryKey = "FID";
            param.MaterialFieldName = "FMATERIALID";
            param.SrcUnitFieldName = "FBASEUNITID";
            param.DstUntiFieldName = "FSTOCKUNITID";
            param.IsMasterId = true;
            param.TableName = string.Format(" (SELECT T1.FID,T1.FMATERIALID,T1.FBASEUNITID,T1.FSTOCKUNITID \r\n" +
                "FROM T_STK_INVENTORY T1 INNER JOIN {0} T2 ON T1.FID = T2.FID) ", idTableName);
            param.TableNameAlias = "TIV";
            string unitSql = unitService.GetUnitConvertSql(param);

            string sqlFinal = Kingdee.BOS.SQL.TransUtil.Translate(unitSql, (int)ctx.DatabaseType);

            string sql = "";
            // The two branches differ only in the cast type (DECIMAL or NUMBER), the trailing
            // semicolon and the ISNULL to NVL replacement.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // Example: FBASEQTY 120 with numerator 1 and denominator 12 gives FQTY 10. The
                // cast keeps ten decimal places, and the rounding merge that follows reduces them.
                sql = string.Format(@"/*dialect*/ 
merge into T_STK_INVENTORY IT 
USING (SELECT TIR.FCONVERTNUMERATOR FCONVERTNUMERATOR,  TIR.FCONVERTDENOMINATOR FCONVERTDENOMINATOR,
            TIR.FID FROM ({0}) TIR ) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
IT.FQTY = CAST(IT.FBASEQTY * IT2.FCONVERTNUMERATOR / IT2.FCONVERTDENOMINATOR AS DECIMAL(23,10)),
IT.FLOCKQTY = CAST(IT.FBASELOCKQTY * IT2.FCONVERTNUMERATOR / IT2.FCONVERTDENOMINATOR AS DECIMAL(23,10)),
IT.FAVBQTY = CAST(IT.FBASEAVBQTY * IT2.FCONVERTNUMERATOR / IT2.FCONVERTDENOMINATOR AS DECIMAL(23,10)) ;", sqlFinal);
                DBUtils.Execute(ctx, sql);

                // The lock and available rounding expressions are made by text replacement, so
                // they depend on the literal "T1.FQTY" appearing in the helper's output.
                string roundSql = SqlMetaUtil.GetRoundSqlString("T1.FQTY", "TMU", "TMU.FROUNDTYPE");
                string lockRoundSql = roundSql.Replace("T1.FQTY", "T1.FLOCKQTY");
                string avbRoundSql = roundSql.Replace("T1.FQTY", "T1.FAVBQTY");
                // Runs after the conversion merge because it rounds the values that merge has just
                // written. The inner join on T_BD_UNIT means rows whose stock unit has no unit
                // record keep the unrounded values.
                sql = string.Format(@"/*dialect*/ 
merge into T_STK_INVENTORY IT 
USING (SELECT {0} AS FQTY,{1} AS FLOCKQTY,{2} AS FAVBQTY,T1.FID
 FROM T_STK_INVENTORY T1 INNER JOIN {3} T2 ON T1.FID = T2.FID
INNER JOIN T_BD_UNIT TMU 
   ON T1.FSTOCKUNITID = TMU.FUNITID ) IT2 
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
IT.FQTY = IT2.FQTY,IT.FLOCKQTY = IT2.FLOCKQTY,IT.FAVBQTY = IT2.FAVBQTY ;", roundSql, lockRoundSql, avbRoundSql, idTableName);
                DBUtils.Execute(ctx, sql);
            }
            else
            {
                sql = string.Format(@"/*dialect*/ 
merge into T_STK_INVENTORY IT 
USING (SELECT TIR.FCONVERTNUMERATOR FCONVERTNUMERATOR, TIR.FCONVERTDENOMINATOR FCONVERTDENOMINATOR,
            TIR.FID FROM ({0}) TIR) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
IT.FQTY = CAST(IT.FBASEQTY * IT2.FCONVERTNUMERATOR / IT2.FCONVERTDENOMINATOR AS NUMBER(23,10)),
IT.FLOCKQTY = CAST(IT.FBASELOCKQTY * IT2.FCONVERTNUMERATOR / IT2.FCONVERTDENOMINATOR AS NUMBER(23,10)),
IT.FAVBQTY = CAST(IT.FBASEAVBQTY * IT2.FCONVERTNUMERATOR / IT2.FCONVERTDENOMINATOR AS NUMBER(23,10)) ", sqlFinal);
                DBUtils.Execute(ctx, sql);

                // The rounding helper's expression uses ISNULL, which is replaced with NVL for the
                // non-SQL Server dialect.
                string roundSql = SqlMetaUtil.GetRoundSqlString("T1.FQTY", "TMU", "TMU.FROUNDTYPE").Replace("ISNULL", "NVL");
                string lockRoundSql = roundSql.Replace("T1.FQTY", "T1.FLOCKQTY");
                string avbRoundSql = roundSql.Replace("T1.FQTY", "T1.FAVBQTY");
                sql = string.Format(@"/*dialect*/ 
merge into T_STK_INVENTORY IT 
USING (SELECT {0} AS FQTY,{1} AS FLOCKQTY,{2} AS FAVBQTY,T1.FID
 FROM T_STK_INVENTORY T1 INNER JOIN {3} T2 ON T1.FID = T2.FID
INNER JOIN T_BD_UNIT TMU 
   ON T1.FSTOCKUNITID = TMU.FUNITID ) IT2 
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
IT.FQTY = IT2.FQTY,IT.FLOCKQTY = IT2.FLOCKQTY,IT.FAVBQTY = IT2.FAVBQTY ", roundSql, lockRoundSql, avbRoundSql, idTableName);
                DBUtils.Execute(ctx, sql);
            }

        }

        /// <summary>
        /// 对指定的库存查询临时表进行关联数据计算
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="needRegexFields">明细临时表必须包含FQty\FLockQty\FAVBQty\FProduceDate\FExpiryDate字段</param>
        public void RegexInvDetailQueryTempData(Context ctx, string tableName, List<string> needRegexFields)
        {
            // Nothing is done when there is no table or no field list.
            if(string.IsNullOrWhiteSpace(tableName) || needRegexFields == null || needRegexFields.Count < 1)
            {
                return;
            }

            // Quantities are recalculated with the same field list. That method acts only on the
            // quantity names it recognises, so date-only lists pass through it without effect.
            ReCalTempTableInvQty(ctx, tableName, needRegexFields);

            // Each set fragment starts with a comma and each condition fragment starts with "OR".
            // The Substring calls below drop these leading separators. Example: with both dates
            // requested, the condition becomes "T2.FPRODUCEDATE IS NULL OR T2.FEXPIRYDATE IS
            // NULL".
            string regexLotDateSet = "", regexLotDateCondition = "";
            if (needRegexFields.Contains("FProduceDate"))
            {
                regexLotDateSet = ",IT.FPRODUCEDATE = IT2.FPRODUCEDATE";
                regexLotDateCondition = "OR T2.FPRODUCEDATE IS NULL ";
            }

            if (needRegexFields.Contains("FExpiryDate"))
            {
                regexLotDateSet += ",IT.FEXPIRYDATE = IT2.FEXPIRYDATE";
                regexLotDateCondition += "OR T2.FEXPIRYDATE IS NULL ";
            }

            if (!string.IsNullOrWhiteSpace(regexLotDateSet))
            {
                // The index name is the uppercased table name with TMP replaced by IL.
                // KSQL_INDEXES is checked first so that a repeated call on the same table does not
                // try to create the index again.
                var sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FLOT_ID)",
tableName.ToUpper().Replace("TMP", "IL"), tableName);
                DBUtils.Execute(ctx, sql);

                // Only rows missing a requested date are taken, and only from lot master rows that
                // have at least one date. The update writes every requested date column for those
                // rows, including one that was already filled.
                sql = string.Format(@"MERGE INTO {0} IT
USING(SELECT T2.FID,TL.FPRODUCEDATE,TL.FEXPIRYDATE
      FROM T_BD_LOTMASTER TL INNER JOIN {0} T2 ON TL.FLOTID = T2.FLOT_ID 
      WHERE ({1}) AND (TL.FPRODUCEDATE IS NOT NULL OR TL.FEXPIRYDATE IS NOT NULL)) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN 
UPDATE SET 
{2} ", tableName, regexLotDateCondition.Substring(2), regexLotDateSet.Substring(1));
                DBUtils.Execute(ctx, sql);
            }
        }

        /// <summary>
        /// 重新计算临时表的库存相关数量（重算可用量和基本单位信息等）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="calQtyFields">明细临时表必须包含FQty\FLockQty\FAVBQty字段,BaseLockQty\SecLockQty\BaseAVBQty\SecAVBQty字段</param>
        public void ReCalTempTableInvQty(Context ctx, string tableName, List<string> calQtyFields)
        {
            // Same early return as above for a blank table or empty field list.
            if(string.IsNullOrWhiteSpace(tableName) || calQtyFields == null || calQtyFields.Count < 1)
            {
                return;
            }

            // Decides which reservation links count as locks: when planning reservation is off,
            // only links with FLINKTYPE '4' are summed.
            CommonService commonService = new CommonService();
            bool isUsePLNReserve = commonService.IsUsePLNReserve(ctx);

            string sql = "";
            string setSql = "";

            // Set clauses accumulate with leading commas, and Substring(1) strips the first one
            // when the statement is built.
            if (calQtyFields.Contains("FBaseLockQty"))
            {
                setSql = ",IT.FBASELOCKQTY = IT2.FBASELOCKQTY";
            }

            if (calQtyFields.Contains("FSecLockQty"))
            {
                setSql += ",IT.FSECLOCKQTY = IT2.FSECLOCKQTY";
            }

            if (!string.IsNullOrWhiteSpace(setSql))
            {
                // The RIGHT JOIN keeps every temp row, so rows without matching positive links get
                // 0 from the ISNULL sums. Example: links of 5 and 3 give FBASELOCKQTY 8.
                sql = string.Format(@"MERGE INTO {0} IT
USING(SELECT T2.FID,SUM(ISNULL(TKE.FBASEQTY,0)) AS FBASELOCKQTY,SUM(ISNULL(TKE.FSECQTY,0)) AS FSECLOCKQTY 
      FROM T_PLN_RESERVELINKENTRY TKE RIGHT JOIN {0} T2 
        ON TKE.FSUPPLYINTERID = T2.FID AND TKE.FSUPPLYFORMID = 'STK_Inventory' AND TKE.FBASEQTY > 0 {1} 
     GROUP BY T2.FID) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN 
UPDATE SET 
{2} ", tableName, isUsePLNReserve ? "" : " AND TKE.FLINKTYPE = '4' ", setSql.Substring(1));
                DBUtils.Execute(ctx, sql);
            }

            setSql = "";
            if (calQtyFields.Contains("FBaseAVBQty"))
            {
                // Runs after the lock merge so that it subtracts the freshly summed lock, for
                // example base 100 minus lock 8 gives 92. If lock fields were not requested, it
                // uses whatever lock values the table already holds.
                setSql =",FBASEAVBQTY = FBASEQTY - FBASELOCKQTY";
            }

            if (calQtyFields.Contains("FSecAVBQty"))
            {
                setSql += ",FSECAVBQTY = FSECQTY - FSECLOCKQTY";
            }

            if (!string.IsNullOrWhiteSpace(setSql))
            {
                sql = string.Format(@"UPDATE {0} SET {1}", tableName, setSql.Substring(1));
                DBUtils.Execute(ctx, sql);
            }

            setSql = "";
            string convertUpdateSql = "", convertSelectSql = "";
            // One rounding template is built here, and per-column copies are derived from it by
            // replacing T1.FQTY.
            string roundSql = SqlMetaUtil.GetRoundSqlString("T1.FQTY", "TMU", "TMU.FROUNDTYPE");
            if (calQtyFields.Contains("FQty"))
            {
                // Each converted column is base × FSTOREURNOM / FSTOREURNUM from the material
                // stock record, for example 24 × 1 / 12 gives 2. A zero in either factor keeps the
                // base quantity and avoids division by zero. Each entry ends with a comma so that
                // it joins directly onto "T1.FID" in the SELECT.
                convertUpdateSql = "TO_DECIMAL(CASE WHEN T2.FSTOREURNOM = 0 OR T2.FSTOREURNUM = 0 THEN T1.FBASEQTY ELSE TO_DECIMAL(T1.FBASEQTY * T2.FSTOREURNOM, 23,10) / T2.FSTOREURNUM END, 23,10) FQTY,";
                convertSelectSql = roundSql + " FQTY,";
                setSql = ",IT.FQTY = IT2.FQTY";
            }

            if (calQtyFields.Contains("FLockQty"))
            {
                convertUpdateSql += "TO_DECIMAL(CASE WHEN T2.FSTOREURNOM = 0 OR T2.FSTOREURNUM = 0 THEN T1.FBASELOCKQTY ELSE TO_DECIMAL(T1.FBASELOCKQTY * T2.FSTOREURNOM, 23,10) / T2.FSTOREURNUM END, 23,10) FLOCKQTY,";
                convertSelectSql += roundSql.Replace("T1.FQTY", "T1.FLOCKQTY")+ " FLOCKQTY,";
                setSql += ",IT.FLOCKQTY = IT2.FLOCKQTY";
            }

            if (calQtyFields.Contains("FAVBQty"))
            {
                convertUpdateSql += "TO_DECIMAL(CASE WHEN T2.FSTOREURNOM = 0 OR T2.FSTOREURNUM = 0 THEN T1.FBASEAVBQTY ELSE TO_DECIMAL(T1.FBASEAVBQTY * T2.FSTOREURNOM, 23,10) / T2.FSTOREURNUM END, 23,10) FAVBQTY,";
                convertSelectSql += roundSql.Replace("T1.FQTY", "T1.FAVBQTY") + " FAVBQTY,";
                setSql += ",IT.FAVBQTY = IT2.FAVBQTY";
            }
            
            if(!string.IsNullOrWhiteSpace(setSql))
            {
                // Index on the material column to serve the join with T_BD_MATERIALSTOCK. Its name
                // is derived the same way, with IM in place of TMP.
                sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID_ID)", tableName.ToUpper().Replace("TMP", "IM"), tableName);
                DBUtils.Execute(ctx, sql);

                // Writes the converted values before any rounding. Rows without a material stock
                // record keep their previous quantities.
                sql = string.Format(@"MERGE INTO {0} IT 
USING (SELECT {1} T1.FID FROM {0} T1 INNER JOIN T_BD_MATERIALSTOCK T2 ON T1.FMATERIALID_ID = T2.FMATERIALID ) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
{2} ", tableName, convertUpdateSql, setSql.Substring(1));
                DBUtils.Execute(ctx, sql);

                // Index on the stock unit column for the rounding join, with IU in place of TMP.
                sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FSTOCKUNITID_ID)", tableName.ToUpper().Replace("TMP", "IU"), tableName);
                DBUtils.Execute(ctx, sql);

                // Rounds the just-converted values by each row's stock unit, so it has to follow
                // the conversion merge.
                sql = string.Format(@"MERGE INTO {0} IT 
USING (SELECT {1} T1.FID FROM {0} T1 INNER JOIN T_BD_UNIT TMU ON T1.FSTOCKUNITID_ID = TMU.FUNITID ) IT2 
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
{2}", tableName, convertSelectSql, setSql.Substring(1));
                DBUtils.Execute(ctx, sql);

            }
        }

        /// <summary>
        /// Returns one result per StockDetailArg entry, in the same order, each tagged with its
        /// Row.
        /// </summary>
        public List<GetInvStockResult> GetInvStock(Context ctx, GetInvStockArgs getInvArgs)
        {
            List<GetInvStockResult> result = new List<GetInvStockResult>();
            IUnitConvertService unitConvertService = ServiceHelper.GetService<IUnitConvertService>();
            // The return field defaults to "1". A configured "3" is handled as "2" with weak
            // reservations forced to count.
            string returnQtyField = "1";
            bool weakReserveIsEffective = getInvArgs.WeakReserveIsEffective;
            if (getInvArgs != null && getInvArgs.service != null && getInvArgs.service.ReturnQtyField != null)
            {
                returnQtyField = getInvArgs.service.ReturnQtyField;
                if (returnQtyField.Equals("3"))
                {
                    returnQtyField = "2";
                    weakReserveIsEffective = true;
                }
            }
            AbstractGetInvStockPlugIn pluginInstance = null;
            // The optional plugin is prepared before inventory loading because it is passed to
            // GetInventoryByBulkTable and also filters rows for each detail.
            if (getInvArgs != null && getInvArgs.service != null && !string.IsNullOrWhiteSpace(getInvArgs.service.PluginClassName))
            {
                pluginInstance = CommonService.GetPlugIn<AbstractGetInvStockPlugIn>(getInvArgs.service.PluginClassName.Trim());
            }
            if (pluginInstance != null)
            {
                pluginInstance.BillFormId = getInvArgs.BillFormId;
                pluginInstance.BillEntity = (DynamicObject)ObjectUtils.CreateCopy(getInvArgs.BillEntity);
                pluginInstance.ServiceSet = (GetInvStockBusinessServiceMeta)ObjectUtils.CreateCopy(getInvArgs.service);
                pluginInstance.Ctx = ctx;
            }

            List<STK_Inventory> invData = GetInventoryByBulkTable(ctx, returnQtyField, weakReserveIsEffective, GetMaterialIdList(getInvArgs), pluginInstance);

            // The blank value is a single space except on SQL Server, where it is an empty string.
            // It is handed to the extra-condition filter.
            string emptyValueStr = " ";
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                emptyValueStr = "";
            }

            List<UnitConvertObject> unitConvert = new List<UnitConvertObject>();
            UnitConvertObject unitConvertObj = new UnitConvertObject();
            GetInvStockResult tempResult = new GetInvStockResult();
            foreach (var p in getInvArgs.StockDetailArg)
            {
                tempResult = new GetInvStockResult();
                tempResult.Row = p.Row;
                // A StockOrgId of 0 matches any organisation, and the material must always match
                // the master ID.
                var tempData = invData.Where(t => (p.StockOrgId == 0 || t.StockOrgId == p.StockOrgId) && t.MaterialId == p.MaterialMasterId);
                tempData = GetInvDataByOtherCondition(tempData, p, getInvArgs.FilterBlankMto, emptyValueStr);

                if (pluginInstance != null)
                {
                    tempData = pluginInstance.ApplyExtFilter(tempData, p);
                }
                // When no inventory matches, all quantities are zero and the unit IDs keep their
                // defaults.
                if (ObjectUtils.IsNullOrEmpty(tempData) || tempData.Count() == 0)
                {
                    tempResult.StockQty = 0;
                    tempResult.StockBaseUnitQty = 0;
                    tempResult.SecUnitQty = 0;
                    tempResult.ExtAuxUnitQty = 0;
                }
                else
                {
                    #region 基本单位
                    decimal basedQty = tempData.Sum(t => t.BaseQty);
                    tempResult.StockBaseUnitQty = basedQty;
                    tempResult.MaterialId = p.MaterialMasterId;
                    tempResult.BaseUnitId = p.BaseUnitId;
                    tempResult.UnitId = p.UnitId;
                    // Matching units need no conversion. Otherwise the request is queued and
                    // StockQty stays unset until the batch result is applied.
                    if (p.UnitId == p.BaseUnitId)
                    {
                        tempResult.StockQty = basedQty;
                    }
                    else
                    {
                        unitConvertObj = new UnitConvertObject();
                        unitConvertObj.CurUnitId = p.BaseUnitId;
                        unitConvertObj.CurQty = basedQty;
                        unitConvertObj.DestUnitId = p.UnitId;
                        unitConvertObj.MaterialId = p.MaterialMasterId;
                        unitConvert.Add(unitConvertObj);
                    }
                    #endregion
                    #region 辅助属性单位
                    tempResult.SecUnitQty = 0;
                    tempResult.ExtAuxUnitQty = 0;
                    tempResult.ExtAuxUnitId = 0;
                    tempResult.SecUnitId = 0;
                    // Secondary quantities are computed only when both the secondary unit and the
                    // extended auxiliary unit are set.
                    if (p.SecUnitId > 0 && p.ExtAuxUnitId > 0)
                    {
                        decimal secQty = tempData.Sum(t => t.SecQty);
                        tempResult.SecUnitQty = secQty;
                        tempResult.ExtAuxUnitId = p.ExtAuxUnitId;
                        tempResult.SecUnitId = p.SecUnitId;
                        if (p.ExtAuxUnitId == p.SecUnitId)
                        {
                            tempResult.ExtAuxUnitQty = secQty;
                        }
                        else
                        {
                            unitConvertObj = new UnitConvertObject();
                            unitConvertObj.CurUnitId = p.SecUnitId;
                            unitConvertObj.CurQty = secQty;
                            unitConvertObj.DestUnitId = p.ExtAuxUnitId;
                            unitConvertObj.MaterialId = p.MaterialMasterId;
                            unitConvert.Add(unitConvertObj);
                        }
                    }
                    #endregion
                }

                result.Add(tempResult);
            }

            // A single batch call fills DestQty on every queued conversion object.
            if (unitConvert.Count > 0)
            {
                // 单位换算
                unitConvertService.GetUnitQtyBatch(ctx, unitConvert);
                #region 单位换算
                // Results are found by material, then by source unit, target unit and source
                // quantity. Two rows with identical values therefore read the same conversion,
                // which yields the same quantity.
                var convertFormResult = unitConvert.GroupBy(p => p.MaterialId).ToDictionary(p => p.Key, p => p);
                foreach (var p in result)
                {
                    // 取基本单位转换结果
                    if (p.StockBaseUnitQty != 0 && p.BaseUnitId != p.UnitId)
                    {
                        IGrouping<long, UnitConvertObject> materialGroup = null;
                        convertFormResult.TryGetValue(p.MaterialId, out materialGroup);
                        if (materialGroup != null && materialGroup.Count() > 0)
                        {
                            UnitConvertObject temp = materialGroup.Where(q => (q.CurUnitId == p.BaseUnitId && q.DestUnitId == p.UnitId && q.CurQty == p.StockBaseUnitQty)).FirstOrDefault();
                            if (temp != null)
                            {
                                p.StockQty = temp.DestQty;
                            }
                        }
                    }

                    // 取辅助属性单位转换结果
                    if (p.SecUnitId > 0 && p.ExtAuxUnitId > 0 && p.SecUnitQty != 0 && p.SecUnitId != p.ExtAuxUnitId)
                    {
                        IGrouping<long, UnitConvertObject> materialGroup = null;
                        convertFormResult.TryGetValue(p.MaterialId, out materialGroup);
                        if (materialGroup != null && materialGroup.Count() > 0)
                        {
                            UnitConvertObject temp = materialGroup.Where(q => (q.CurUnitId == p.SecUnitId && q.DestUnitId == p.ExtAuxUnitId && q.CurQty == p.SecUnitQty)).FirstOrDefault();
                            if (temp != null)
                            {
                                p.ExtAuxUnitQty = temp.DestQty;
                            }
                        }
                    }
                }
                #endregion
            }
            // Rows whose conversion was not found keep a StockQty or ExtAuxUnitQty of 0.
            return result;
        }
    }
}
