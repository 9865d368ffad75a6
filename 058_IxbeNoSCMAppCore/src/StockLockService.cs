using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 库存锁库服务实现
    /// </summary>
    public class StockLockService : IStockLockService
    {
        #region GetMaterialList
        /// <summary>
        /// 获取指定物料的可锁库物料列表
        /// </summary>
        /// <param name="ctx">软件运行上下文</param>
        /// <param name="lockArgs">锁库参数</param>
        /// <param name="onlyLockStock">是否过滤锁库单的数据</param>
        /// <returns>返回可锁库的记录列表</returns>
        public List<LockStockArgs> GetMaterialList(Context ctx, LockStockArgs lockArgs, bool onlyLockStock)
        {
            // Rows come back in the order of the final ORDER BY, and each one carries its
            // ROW_NUMBER position as SortSetSeq. An empty list means no inventory row for this
            // material and stock org passed the joins and filters below.
            List<LockStockArgs> lockList = new List<LockStockArgs>();
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder strSql = new StringBuilder();

            // usePLNReserve works together with onlyLockStock to decide which reservation entries
            // the TLK subquery sums as already locked, and so how much of each inventory row is
            // still lockable.
            CommonService commonService = new CommonService();
            bool usePLNReserve = commonService.IsUsePLNReserve(ctx);

            #region 查询规则
            string sortTable = string.Empty;
            string sortParamString = string.Empty;
            // GetLockSortFieldList returns a new dictionary on every path, so this value is an
            // empty dictionary rather than null when no sort rows are configured; an empty one
            // leaves both strings empty and the fixed lot-number then expiry order applies.
            Dictionary<string, string> sortFields = this.GetLockSortFieldList(ctx, "SORT");
            if (sortFields != null)
            { // 取到了锁库排序字段设置项值
                // Fills sortTable with any extra LEFT JOINs that name- or number-based sort
                // columns need, and fills sortParamString with the comma-joined ORDER BY terms.
                // Both strings are spliced into the query below, so their ON and ORDER BY text
                // must use the aliases IT, S, SS, B and BDL that the query defines.
                this.GetSortString(ctx, sortFields, ref sortTable, ref sortParamString);
            }
            StringBuilder sbSortParamString = new StringBuilder(); // 锁库查询结果最终排序
            if (!string.IsNullOrEmpty(sortParamString))
            {
                // Example: a scheme with FSTOCKNUMBER ASC gives ' S.FNumber ASC ', so the text
                // becomes ORDER BY S.FNumber ASC followed by the BDL.FNUMBER and IT.FEXPIRYDATE
                // tie-breakers appended below, each led by its own comma.
                sbSortParamString.AppendFormat("ORDER BY {0} ", sortParamString);
                // The test is a plain substring match on the generated alias text, so a configured
                // FLOT sort (BDL.FNUMBER) or FEXPIRYDATE sort (IT.FEXPIRYDATE) is not listed a
                // second time as a tie-breaker, and its configured direction is kept.
                if (!sortParamString.Contains("BDL.FNUMBER"))
                { // 若排序条件中未含批号字段，则添加进来，作为默认排序
                  sbSortParamString.AppendLine(" , BDL.FNUMBER ");
                }
                if (!sortParamString.Contains("IT.FEXPIRYDATE"))
                { // 若排序条件中未含保质期字段，则添加进来，作为默认排序
                  sbSortParamString.AppendLine(" , IT.FEXPIRYDATE ");
                }
            }
            else
            {
                // With no usable sort scheme the result is ordered by lot number and then expiry
                // date, both ascending.
                sbSortParamString.AppendLine(" ORDER BY BDL.FNUMBER,IT.FEXPIRYDATE ");
            }
            #endregion

            #region 查询语句

            // 为后续的SQL语句直接拼AND条件第1部分，用于基础资料是否共享的处理
            string matJoinAnd = " AND IT.FSTOCKORGID = M.FUSEORGID";
            string stkJoinAnd = " AND IT.FSTOCKORGID = S.FUSEORGID";
            string bomJoinAnd = " AND IT.FSTOCKORGID = B.FUSEORGID";
            // These suffixes tie each base-data join to the inventory row's stock org.
            // GetBaseDataShareString receives them by reference and may rewrite them according to
            // whether materials, BOMs and stocks are shared, so the joins below must use the
            // strings as returned, not the literals above.
            CommonService.GetBaseDataShareString(ctx, ref matJoinAnd, ref bomJoinAnd, ref stkJoinAnd);

            // The same ORDER BY text feeds ROW_NUMBER here and the outer result order at the end
            // of the query, so FSortSetSeq runs 1, 2, 3 in the same order the reader returns the
            // rows.
            strSql.AppendFormat(" SELECT ROW_NUMBER() OVER({0}) AS FSortSetSeq, ", sbSortParamString.ToString());
            strSql.AppendLine(" IT.FID,M.FMATERIALID,ISNULL(B.FID,0) AS FBOMID,ISNULL(S.FSTOCKID,0) AS FSTOCKID,ISNULL(IT.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" ISNULL(SS.FSTOCKSTATUSID,0) AS FSTOCKSTATUSID,IT.FMTONO,IT.FPROJECTNO, ");
            strSql.AppendLine(" IT.FBASEQTY,IT.FSECQTY,IT.FQTY,IT.FBASEUNITID,IT.FSECUNITID, ");
            strSql.AppendLine(" IT.FAUXPROPID,IT.FLOT,");
            // When the material keeps its dates on the lot (FISEXPPARTOFLOT = '1'), produce and
            // expiry dates come from the lot master BDL instead of the inventory row itself.
            strSql.AppendLine(" CASE WHEN MS.FISEXPPARTOFLOT = '1' THEN BDL.FPRODUCEDATE ELSE IT.FPRODUCEDATE END AS FPRODUCEDATE,");
            strSql.AppendLine(" CASE WHEN MS.FISEXPPARTOFLOT = '1' THEN BDL.FEXPIRYDATE ELSE IT.FEXPIRYDATE END AS FEXPIRYDATE,");
            strSql.AppendLine(" IT.FSTOCKSTATUSID,IT.FOWNERTYPEID,IT.FOWNERID,IT.FKEEPERTYPEID,IT.FKEEPERID, ");
            // FLOCKQTY is a constant 0 placeholder; the storage-unit lock quantity is computed in
            // C# from FBASELOCKQTY after each row is read.
            strSql.AppendLine(" 0 AS FLOCKQTY,ISNULL(TLK.FBASELOCKQTY,0) AS FBASELOCKQTY,ISNULL(TLK.FSECLOCKQTY,0) AS FSECLOCKQTY, ");
            strSql.AppendLine(" MS.FSTOREURNUM,MS.FSTOREURNOM,TUS.FPRECISION,TUS.FROUNDTYPE,TUS.FUNITID ");
            strSql.AppendLine(" FROM T_STK_Inventory IT ");
            // The inner joins that follow drop inventory rows whose stock does not allow locking,
            // whose material has no lock-enabled stock settings or storage unit, or whose stock
            // status is not available for locking.
            strSql.AppendFormat("INNER JOIN T_BD_MATERIAL M ON IT.FMATERIALID = M.FMASTERID {0} \n", matJoinAnd);
            strSql.AppendFormat("INNER JOIN T_BD_STOCK S ON IT.FSTOCKID = S.FMASTERID {0} \n", stkJoinAnd);
            strSql.AppendLine(" AND S.FALLOWLOCK=1 ");
            strSql.AppendLine(" INNER JOIN t_BD_MaterialStock MS ON M.FMaterialID=MS.FMaterialID AND MS.FIsLockStock='1' ");
            strSql.AppendLine(" INNER JOIN t_BD_Unit TUS ON MS.FSTOREUNITID=TUS.FUNITID ");
            strSql.AppendFormat(" LEFT JOIN T_ENG_BOM B ON IT.FBOMID = B.FMASTERID {0} \n", bomJoinAnd);
            strSql.AppendLine(" INNER JOIN T_BD_stockstatus SS ON IT.FStockStatusId=SS.FMASTERID AND SS.FAvailableLock=1 ");
            strSql.AppendLine(" LEFT JOIN T_BD_FLEXSITEMDETAILV ITAUX ON IT.FAUXPROPID=ITAUX.FID");
            // TLK totals, per inventory row, the base and secondary quantities of reservation
            // entries supplied from STK_Inventory; the inner join to the head table leaves out
            // entries that have no head.
            strSql.AppendLine(" LEFT JOIN (SELECT TKE.FSUPPLYINTERID ,SUM(ISNULL(TKE.FBASEQTY,0)) AS FBASELOCKQTY,SUM(ISNULL(TKE.FSECQTY,0)) AS FSECLOCKQTY ");
            strSql.AppendLine("          FROM T_PLN_RESERVELINKENTRY TKE INNER JOIN T_PLN_RESERVELINK TKH ON TKE.FID = TKH.FID");
            // When onlyLockStock is set or PLN reservation is off, only entries with FLINKTYPE '4'
            // count as locked; otherwise every STK_Inventory entry counts, which lowers the
            // lockable remainder further.
            strSql.AppendFormat("     WHERE TKE.FSUPPLYFORMID = 'STK_Inventory' {0} ",
                (onlyLockStock || !usePLNReserve) ? " AND TKE.FLINKTYPE = '4' " : "");
            strSql.AppendLine("          GROUP BY TKE.FSUPPLYINTERID) TLK ON IT.FID = TLK.FSUPPLYINTERID ");
            strSql.AppendLine(" LEFT JOIN T_BD_LOTMASTER BDL ON IT.FLOT= BDL.FLOTID ");
            // sortTable is appended after all the fixed joins so that its ON clauses can reference
            // IT and the other aliases already declared.
            if (!string.IsNullOrEmpty(sortTable))
            { // 附加需要关联的表信息到Join代码中
                strSql.AppendLine(sortTable);
            }
            strSql.AppendLine(" WHERE IT.FMaterialID=@FMaterialID ");
            // Keeps only rows with unreserved base quantity left: FBASEQTY 100 with 100 already
            // reserved is dropped, while FBASEQTY 100 with 60 reserved stays.
            strSql.AppendLine(" AND IT.FBaseQty-ISNULL(TLK.FBaseLockQty,0)>0 ");
            strSql.AppendLine("AND IT.FStockOrgID=@FStockOrgID");
            // Material and stock org are bound as parameters on every call; the optional filters
            // that follow are each added only when their argument is set.
            sqlParams.Add(new SqlParam("@FMaterialID", DbType.Int64, lockArgs.MaterialID));
            sqlParams.Add(new SqlParam("@FStockOrgID", DbType.Int64, lockArgs.StockOrgID));
            // The owner ID is checked only when an owner type is given, and the keeper pair below
            // works the same way; a zero ID or blank type means no restriction on that dimension.
            if (!string.IsNullOrWhiteSpace(lockArgs.OwnerTypeID))
            {
                sqlParams.Add(new SqlParam("@OwnerTypeID", DbType.AnsiString, lockArgs.OwnerTypeID));
                strSql.AppendLine(" AND IT.FOWNERTYPEID=@OwnerTypeID ");
                if (lockArgs.OwnerID > 0)
                {
                    sqlParams.Add(new SqlParam("@OwnerID", DbType.Int64, lockArgs.OwnerID));
                    strSql.AppendLine(" AND IT.FOWNERID=@OwnerID ");
                }
            }
            if (!string.IsNullOrWhiteSpace(lockArgs.KeeperTypeID))
            {
                sqlParams.Add(new SqlParam("@KeeperTypeID", DbType.AnsiString, lockArgs.KeeperTypeID));
                strSql.AppendLine(" AND IT.FKEEPERTYPEID=@KeeperTypeID ");
                if (lockArgs.KeeperID > 0)
                {
                    sqlParams.Add(new SqlParam("@KeeperID", DbType.Int64, lockArgs.KeeperID));
                    strSql.AppendLine(" AND IT.FKEEPERID=@KeeperID ");
                }
            }
            // A BOM filter still admits rows whose material has no enabled T_BD_MATERIALINVPTY row
            // with FINVPTYID 10003, so materials without that enabled property are not narrowed by
            // BOM at all.
            if (lockArgs.BOMID > 0)
            {
                sqlParams.Add(new SqlParam("@BOMID", DbType.Int64, lockArgs.BOMID));
                strSql.AppendLine(" AND (IT.FBOMID= @BOMID OR NOT EXISTS(SELECT 1 FROM T_BD_MATERIALINVPTY TPP WHERE TPP.FMATERiALID = M.FMATERIALID AND TPP.FINVPTYID =10003 AND FISENABLE = '1'))");
            }
            // A DynamicObject aux property takes precedence over the numeric AuxPropId;
            // GetAuxPropFilter returns literal AND clauses on ITAUX columns, or an empty string
            // when nothing is set.
            if (lockArgs.AuxProp != null)
            {
                strSql.AppendLine(this.GetAuxPropFilter(ctx, lockArgs.AuxProp));
            }
            else if (lockArgs.AuxPropId > 0)
            {
                sqlParams.Add(new SqlParam("@AuxpropertyID", DbType.Int64, lockArgs.AuxPropId));
                strSql.AppendLine(" AND IT.FAUXPROPID= @AuxpropertyID ");
            }
            // LotNo text takes precedence over the numeric Lot ID; in both cases materials that
            // are not batch-managed (FISBATCHMANAGE '0') pass whatever lot they hold.
            if (!lockArgs.LotNo.IsNullOrEmptyOrWhiteSpace())
            {
                sqlParams.Add(new SqlParam("@LotNo", DbType.String, lockArgs.LotNo));
                strSql.AppendLine(" AND (BDL.FNUMBER= @LotNo OR MS.FISBATCHMANAGE = '0' )");
            }
            else if (lockArgs.Lot > 0)
            {
                sqlParams.Add(new SqlParam("@Lot", DbType.Int64, lockArgs.Lot));
                strSql.AppendLine(" AND (IT.FLot= @Lot OR MS.FISBATCHMANAGE = '0' ) ");
            }
            // DateTime.MinValue counts as unset. Dates are compared on the date part only, and
            // rows still pass when the material has FISKFPERIOD '0' or keeps its dates on the lot.
            if (lockArgs.ProduceDate.HasValue && lockArgs.ProduceDate != DateTime.MinValue)
            {
                sqlParams.Add(new SqlParam("@ProduceDate", DbType.Date, Convert.ToDateTime(lockArgs.ProduceDate).Date));
                strSql.AppendLine(" AND (IT.FPRODUCEDATE= @ProduceDate OR MS.FISKFPERIOD = '0' OR MS.FISEXPPARTOFLOT = '1' ) ");

            }
            if (lockArgs.ExpiryDate.HasValue && lockArgs.ExpiryDate != DateTime.MinValue)
            {
                sqlParams.Add(new SqlParam("@EXPIRYDATE", DbType.Date, Convert.ToDateTime(lockArgs.ExpiryDate).Date));
                strSql.AppendLine(" AND (IT.FEXPIRYDATE= @EXPIRYDATE OR MS.FISKFPERIOD = '0' OR MS.FISEXPPARTOFLOT = '1' )");
            }
            // Stock, stock location and stock status filters apply only when their IDs are
            // positive.
            if (lockArgs.STOCKID > 0)
            {
                sqlParams.Add(new SqlParam("@STOCKID", DbType.Int64, lockArgs.STOCKID));
                strSql.AppendLine(" AND IT.FSTOCKID=@STOCKID ");
            }
            if (lockArgs.StockLocID > 0)
            {
                sqlParams.Add(new SqlParam("@StockLocID", DbType.Int64, lockArgs.StockLocID));
                strSql.AppendLine(" AND IT.FSTOCKLOCID=@StockLocID ");
            }
            if (lockArgs.StockStatusID > 0)
            {
                sqlParams.Add(new SqlParam("@StockStatusID", DbType.Int64, lockArgs.StockStatusID));
                strSql.AppendLine(" AND IT.FStockStatusId=@StockStatusID ");
            }
            // MTO and project numbers are matched exactly as passed, with no trimming.
            if (!string.IsNullOrWhiteSpace(lockArgs.MtoNo))
            {
                sqlParams.Add(new SqlParam("@MtoNo", DbType.String, lockArgs.MtoNo));
                strSql.AppendLine(" AND IT.FMTONO=@MtoNo ");
            }
            if (!string.IsNullOrWhiteSpace(lockArgs.ProjectNo))
            {
                sqlParams.Add(new SqlParam("@ProjectNo", DbType.String, lockArgs.ProjectNo));
                strSql.AppendLine(" AND IT.FPROJECTNO=@ProjectNo ");
            }

            // 附加排序条件
            strSql.AppendLine(sbSortParamString.ToString());
            #endregion

            #region 查询结果
            // Each reader row becomes one LockStockArgs. Columns wrapped in ISNULL in the select
            // list, such as FBOMID and FSTOCKID, come back as 0 rather than DBNull before
            // Convert.ToInt64 reads them.
            using (IDataReader rs = DBUtils.ExecuteReader(ctx, strSql.ToString(), sqlParams))
            {
                LockStockArgs dataRow;
                while (rs.Read())
                {
                    dataRow = new LockStockArgs();
                    // FInvDetailID keeps the inventory row's FID as text; it later becomes
                    // FINVDETAILID in the lock temp table and the supply ID of reservation
                    // entries.
                    dataRow.FInvDetailID = rs["FID"].ToString();
                    dataRow.SortSetSeq = Convert.ToInt32(rs["FSortSetSeq"]);
                    dataRow.MaterialID = Convert.ToInt64(rs["FMATERIALID"]);
                    dataRow.BOMID = Convert.ToInt64(rs["FBOMID"]);
                    // BaseQty is the full on-hand base quantity, not the remainder; LockBaseQty
                    // below holds what is already reserved, so a caller derives the lockable
                    // amount from both.
                    dataRow.BaseQty = Convert.ToDecimal(rs["FBASEQTY"]);
                    dataRow.SecQty = Convert.ToDecimal(rs["FSECQTY"]);
                    dataRow.AuxPropId = Convert.ToInt64(rs["FAUXPROPID"]);
                    dataRow.Lot = Convert.ToInt64(rs["FLOT"]);
                    // DBNull.ToString() is an empty string, so a NULL date leaves the property
                    // unassigned instead of throwing in Convert.ToDateTime.
                    if (!string.IsNullOrWhiteSpace(rs["FPRODUCEDATE"].ToString()))
                    {
                        dataRow.ProduceDate = Convert.ToDateTime(rs["FPRODUCEDATE"]);
                    }
                    if (!string.IsNullOrWhiteSpace(rs["FEXPIRYDATE"].ToString()))
                    {
                        dataRow.ExpiryDate = Convert.ToDateTime(rs["FEXPIRYDATE"]);
                    }
                    // MtoNo and ProjectNo come through ToString, so a NULL column becomes an empty
                    // string.
                    dataRow.MtoNo = rs["FMTONO"].ToString();
                    dataRow.ProjectNo = rs["FPROJECTNO"].ToString();
                    dataRow.STOCKID = Convert.ToInt64(rs["FSTOCKID"]);
                    dataRow.StockLocID = Convert.ToInt64(rs["FSTOCKLOCID"]);
                    dataRow.StockStatusID = Convert.ToInt64(rs["FSTOCKSTATUSID"]);

                    // Convert.ToString turns a DBNull type code into an empty string.
                    dataRow.OwnerTypeID = Convert.ToString(rs["FOWNERTYPEID"]);
                    dataRow.OwnerID = Convert.ToInt64(rs["FOWNERID"]);
                    dataRow.KeeperTypeID = Convert.ToString(rs["FKEEPERTYPEID"]);
                    dataRow.KeeperID = Convert.ToInt64(rs["FKEEPERID"]);

                    dataRow.LockBaseQty = Convert.ToDecimal(rs["FBASELOCKQTY"]);

                    #region 锁库主辅单位换算
                    // Both quantities are converted to the storage unit as qty * FSTOREURNOM /
                    // FSTOREURNUM and rounded to the unit's FPRECISION with the mode chosen by
                    // FROUNDTYPE. Example: FBASEQTY 10 with FSTOREURNOM 1 and FSTOREURNUM 3 gives
                    // 3.333… before rounding.
                    decimal baseQty = dataRow.BaseQty;
                    decimal baseLockQty = dataRow.LockBaseQty;
                    // A NULL precision becomes 0, which rounds to whole units.
                    int precision = (rs["FPRECISION"] is DBNull) ? 0 : Convert.ToInt32(rs["FPRECISION"]); // 取精度
                    //转换取：基本单位/库存单位转换关系 中的存储单位与基本单位的换算关系
                    if ((!(rs["FSTOREURNUM"] is DBNull))
                        && (!(rs["FSTOREURNOM"] is DBNull))
                        && Convert.ToDecimal(rs["FSTOREURNUM"]) != 0)
                    {
                        // Reached only when both ratio parts are present and the denominator is
                        // nonzero; otherwise LockQty and Qty below keep the base-unit values,
                        // unrounded, and no division by zero can occur.
                        baseLockQty = baseLockQty * Convert.ToDecimal(rs["FSTOREURNOM"]) / Convert.ToDecimal(rs["FSTOREURNUM"]); // 计算 锁定关系
                        baseQty = baseQty * Convert.ToDecimal(rs["FSTOREURNOM"]) / Convert.ToDecimal(rs["FSTOREURNUM"]); // 计算 可锁关系

                        // 取舍规则-进阶单位换算保留精度后取舍规则
                        switch (rs["FROUNDTYPE"].ToString()) //取舍规则
                        {
                            // Any FROUNDTYPE other than '2' or '3', including '1' and an empty
                            // value, falls through to MidpointFromZero.
                            case "2": //只入不舍
                                baseLockQty = MathUtil.Round(baseLockQty, Convert.ToInt32(precision), RoundMode.AwayFromZero);
                                baseQty = MathUtil.Round(baseQty, Convert.ToInt32(precision), RoundMode.AwayFromZero);
                                break;
                            case "3": //只舍不入
                                baseLockQty = MathUtil.Round(baseLockQty, Convert.ToInt32(precision), RoundMode.ToZero);
                                baseQty = MathUtil.Round(baseQty, Convert.ToInt32(precision), RoundMode.ToZero);
                                break;
                            case "1": //四舍五入
                            default://四舍五入
                                baseLockQty = MathUtil.Round(baseLockQty, Convert.ToInt32(precision), RoundMode.MidpointFromZero);
                                baseQty = MathUtil.Round(baseQty, Convert.ToInt32(precision), RoundMode.MidpointFromZero);
                                break;
                        }
                    }
                    //锁定关系=基本单位锁定数量*存储单位/基本单位
                    dataRow.LockQty = baseLockQty;
                    //可锁关系=基本单位的即时库存数量*存储单位/基本单位
                    dataRow.Qty = baseQty;
                    #endregion

                    // Secondary quantities are taken as stored, with no unit conversion or
                    // rounding.
                    dataRow.LockSecQty = Convert.ToDecimal(rs["FSECLOCKQTY"]);
                    // UnitID is the storage unit from t_BD_Unit, which is the unit LockQty and Qty
                    // are expressed in.
                    dataRow.UnitID = Convert.ToInt64(rs["FUNITID"]);
                    dataRow.BaseUnitID = Convert.ToInt64(rs["FBASEUNITID"]);
                    dataRow.SecUnitID = Convert.ToInt64(rs["FSECUNITID"]);
                    lockList.Add(dataRow);
                }
            }
            #endregion

            return lockList;

        }
        #endregion

        #region 锁库排序方案
        ///<summary>
        /// 获取锁库排序方案表中获取字段的数据及排序方向
        ///</summary>
        ///<param name="ctx">用户上下文</param>
        ///<param name="sType">查询类型</param>
        ///<returns>返回排序字段及排序方向</returns>
        public Dictionary<string, string> GetLockSortFieldList(Context ctx, string sType)
        {
            // Only sType 'SORT' (in any case) reads data; any other value returns an empty
            // dictionary. A null sType throws on ToUpper.
            Dictionary<string, string> result = new Dictionary<string, string>();
            switch (sType.ToUpper())
            {
                case "SORT"://需要排序字段
                    // Reads the sort rows of lock-setting record FID 100001, and only while its
                    // FLOCKSET is '1', ordered by FSEQ ascending.
                    string sql = @" select FSORTFIELD,FSORTDIR 
                                    from T_STK_LockSet T 
                                    inner join  T_STK_LockSetSort TS ON T.FID = TS.FID 
                                    where T.FID = 100001 AND T.FLOCKSET = '1' 
                                    order by fSEQ ASC ";

                    using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql))
                    {
                        while (dataReader.Read())
                        {
                            // A field keeps the direction from its first row in FSEQ order; later
                            // duplicates and rows with an empty direction are ignored, so a field
                            // whose only row has no direction never sorts.
                            if (!result.Keys.Contains(dataReader["FSORTFIELD"].ToString()) && !string.IsNullOrEmpty(dataReader["FSORTDIR"].ToString()))
                            {
                                result[dataReader["FSORTFIELD"].ToString()] = dataReader["FSORTDIR"].ToString();
                            }
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// 获取库存排序方案的数据
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="dSortFields">锁库排序的字段信息(包括排序规则)</param>
        /// <param name="sSortTables">锁库查询时需要关联的表信息</param>
        /// <param name="sSortOrderByKeys">锁库查询排序的表及字段信息</param>
        private void GetSortString(Context ctx, Dictionary<string, string> dSortFields, ref string sSortTables, ref string sSortOrderByKeys)
        {
            // A null dictionary leaves both ref strings exactly as the caller passed them.
            if (dSortFields == null)
            {
                return;
            }
            // Fields become ORDER BY terms in the dictionary's enumeration order, and keys not
            // listed below are skipped. The direction text is copied verbatim from the setting
            // table into the SQL.
            List<string> sSortColumns = new List<string>();

            foreach (string keys in dSortFields.Keys)
            {
                switch (keys.ToUpper())
                {
                    case "FOWNERTYPENUMBER":
                        #region FOWNERTYPENUMBER  货主类型编码
                        // Type codes sort on the raw ID column of the inventory row, so no extra
                        // join is needed.
                        sSortColumns.Add(string.Format(" IT.FOWNERTYPEID {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FOWNERNUMBER":
                        #region FOWNERNUMBER 货主编码
                        // Owner, keeper, stock-name and stock-status-name sorts each add a LEFT
                        // JOIN to sSortTables; the name views are restricted to
                        // ctx.UserLocale.LCID, so only names in the user's language are joined.
                        sSortTables += string.Format(" LEFT JOIN {0} TOWNER ON IT.FOWNERID = TOWNER.FITEMID ", "V_ITEMCLASS_OWNER");
                        sSortColumns.Add(string.Format(" TOWNER.FNumber {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FOWNERNAME":
                        #region FOWNERNAME 货主名称
                        sSortTables += string.Format(" LEFT JOIN {0} TOWNERL ON IT.FOWNERID = TOWNERL.FITEMID AND TOWNERL.FLOCALEID={1} ",
                            "V_ITEMCLASS_OWNER_L", ctx.UserLocale.LCID);
                        sSortColumns.Add(string.Format(" TOWNERL.FName {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FKEEPERTYPENUMBER":
                        #region FKEEPERTYPENUMBER 保管者类型编码
                        sSortColumns.Add(string.Format(" IT.FKEEPERTYPEID {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FKEEPERNUMBER":
                        #region FKEEPERNUMBER 保管者编码
                        sSortTables += string.Format(" LEFT JOIN {0} TKP ON IT.FKEEPERID = TKP.FITEMID ", "V_ITEMCLASS_KEEPER");
                        sSortColumns.Add(string.Format(" TKP.FNumber {0} ", dSortFields[keys]));
                        #endregion
                        break;
                    case "FKEEPERNAME":
                        #region FKEEPERNAME 保管者名称
                        sSortTables += string.Format(" LEFT JOIN {0} TKPL ON IT.FKEEPERID = TKPL.FITEMID AND TKPL.FLOCALEID={1} ",
                            "V_ITEMCLASS_KEEPER_L", ctx.UserLocale.LCID);
                        sSortColumns.Add(string.Format(" TKPL.FName {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FSTOCKNUMBER":
                        #region FSTOCKNUMBER 仓库编码
                        // S is the stock table already inner-joined in GetMaterialList, so sorting
                        // by stock number needs no further join.
                        sSortColumns.Add(string.Format(" S.FNumber {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FSTOCKNAME":
                        #region FSTOCKNAME 仓库名称
                        sSortTables += string.Format(" LEFT JOIN {0} SL ON IT.FSTOCKID = SL.FSTOCKID AND SL.FLOCALEID = {1} ", "T_BD_STOCK_L", ctx.UserLocale.LCID);
                        sSortColumns.Add(string.Format(" SL.FName {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FLOT":
                        #region FLOT 批号
                        // BDL, the lot master, is joined in GetMaterialList, so lot and in-stock
                        // date sorts read it directly; inventory rows without a lot get NULL
                        // there.
                        sSortColumns.Add(string.Format(" BDL.FNUMBER {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FINSTOCKDATE":
                        #region FINSTOCKDATE 入库日期
                        sSortColumns.Add(string.Format(" BDL.FINSTOCKDATE {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FBOMID":
                        #region FBOMID BOM编码
                        // B is a LEFT JOIN in GetMaterialList, so rows without a BOM sort with a
                        // NULL BOM number.
                        sSortColumns.Add(string.Format(" B.FNUMBER {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FMTONO":
                        #region FMTONO 配置号
                        sSortColumns.Add(string.Format(" IT.FMTONO {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FEXPIRYDATE":
                        #region FEXPIRYDATE 到期日
                        sSortColumns.Add(string.Format(" IT.FEXPIRYDATE {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FPRODUCEDATE":
                        #region FPRODUCEDATE 生产日期
                        sSortColumns.Add(string.Format(" IT.FPRODUCEDATE {0} ", dSortFields[keys]));
                        #endregion
                        break;

                    case "FSTOCKSTATUSNUMBER":
                        #region 库存状态编码
                        // SS is the inner-joined stock status, so its number is available without
                        // another join.
                        sSortColumns.Add(string.Format(" SS.FNUMBER {0} ", dSortFields[keys]));
                        #endregion
                        break;
                    case "FSTOCKSTATUSNAME":
                        #region 库存状态名称
                        sSortTables += string.Format(" LEFT JOIN {0} SSL ON IT.FSTOCKSTATUSID = SSL.FSTOCKSTATUSID AND SSL.FLOCALEID = {1} ", "T_BD_stockstatus_L", ctx.UserLocale.LCID);
                        sSortColumns.Add(string.Format(" SSL.FName {0} ", dSortFields[keys]));
                        #endregion
                        break;
                    default: break;
                }
            }

            // Example: {FLOT: 'DESC', FSTOCKNAME: 'ASC'} gives ' BDL.FNUMBER DESC , SL.FName ASC '
            // plus one stock-name join. With no recognised key, sSortOrderByKeys keeps its
            // incoming value.
            if (sSortColumns != null && sSortColumns.Count() > 0)
            {
                sSortOrderByKeys = string.Join(",", sSortColumns.ToArray()).ToString();
            }
        }
        #endregion

        #region 辅助属性过滤
        /// <summary>
        /// 根据辅助属性对象生成即时库存辅助属性的过滤条件
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="auxprop">辅助属性对象</param>
        /// <returns>附加到查询中的AND条件</returns>
        private string GetAuxPropFilter(Context ctx, DynamicObject auxprop)
        {
            // Returns literal AND clauses against ITAUX, the T_BD_FLEXSITEMDETAILV row joined on
            // IT.FAUXPROPID in GetMaterialList; an empty result means no aux-property filtering.
            string filter = "";
            if (ObjectUtils.IsNullOrEmpty(auxprop))
            {
                return filter;
            }

            // Reads every flexible aux property definition on each call, without a filter; each
            // definition's FID decides both the property key read from the object and the column
            // name compared in ITAUX.
            string sql = "SELECT FID, FVALUETYPE FROM T_BD_FLEXAUXPROPERTY ";
            var flexItems = DBUtils.ExecuteEnumerable(ctx, sql, CommandType.Text)
                .Select(p => new { Id = p["FID"], ValueType = p["FVALUETYPE"] })
                .ToArray();

            List<AuxFlexProperty> auxFlexProperties = new List<AuxFlexProperty>();
            foreach (var item in flexItems)
            {
                // Definitions with a null ID or a null value type are skipped.
                if (item.Id == null || item.ValueType == null)
                {
                    continue;
                }
                AuxFlexProperty flexProperty = new AuxFlexProperty();
                flexProperty.Id = item.Id.ToString();
                flexProperty.FieldName = "FF" + item.Id.ToString();
                // Value types 0 and 1 read the object's '_Id' property and type 2 reads the plain
                // property; other types are left out. Example: FID 7 of type 1 gives FieldKey
                // 'F7_Id' and FieldName 'FF7'.
                switch (Convert.ToInt32(item.ValueType))
                {
                    case 0:
                    case 1:
                        flexProperty.FieldKey = "F" + item.Id.ToString() + "_Id";
                        break;
                    case 2:
                        flexProperty.FieldKey = "F" + item.Id.ToString();
                        break;
                    default:
                        continue;
                }
                auxFlexProperties.Add(flexProperty);
            }

            foreach (AuxFlexProperty flexProperty in auxFlexProperties)
            {
                // Only properties that exist on the object's type and hold a non-null value count;
                // '0' and blank values are treated as unset, so an aux object whose keys are all
                // zero adds no clause.
                if (auxprop.DynamicObjectType.Properties.Contains(flexProperty.FieldKey) && auxprop[flexProperty.FieldKey] != null)
                {
                    string value = Convert.ToString(auxprop[flexProperty.FieldKey]);
                    if (!value.IsNullOrEmptyOrWhiteSpace() && value != "0")
                    {
                        // The value is written as a quoted literal with embedded single quotes
                        // doubled, so a'b becomes 'a''b', because these clauses carry no SqlParam.
                        // Example: FF7 holding 12 adds AND ITAUX.FF7='12'.
                        filter += string.Format("  AND ITAUX.{0}='{1}' ", flexProperty.FieldName, value.Replace("'", "''"));
                    }
                }
            }
            return filter;
        }
        #endregion

        #region GetLockInvDatas

        /// <summary>
        /// 根据库存表体记录ID查询用于锁库的账存信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="invEntryIds">库存表体记录ID，多个ID之间用逗号隔开</param>
        /// <param name="queryOrgId">库存组织ID</param>
        /// <param name="onlyLockStock">是否只统计锁库数据</param>
        /// <returns>返回账存信息列表</returns>
        public IEnumerable<InvQueryRetRecord> GetLockInvDatas(Context ctx, string invEntryIds, long queryOrgId, bool onlyLockStock)
        {
            // Blank IDs return null rather than an empty list, so callers must check for null.
            if (string.IsNullOrWhiteSpace(invEntryIds))
            {
                return null;
            }

            CommonService commonService = new CommonService();
            bool usePLNReserve = commonService.IsUsePLNReserve(ctx);

            string matJoinAnd = " AND T1.FSTOCKORGID = TM.FUSEORGID";
            string stkJoinAnd = " AND T1.FSTOCKORGID = S.FUSEORGID";
            string bomJoinAnd = " AND T1.FSTOCKORGID = TB.FUSEORGID";
            // Same base-data sharing suffixes as in GetMaterialList, here written against the
            // aliases TM, S and TB.
            CommonService.GetBaseDataShareString(ctx, ref matJoinAnd, ref bomJoinAnd, ref stkJoinAnd);

            StringBuilder strSql = new StringBuilder();
            // Unlike GetMaterialList, this query does not drop fully reserved rows; it returns
            // each listed inventory row that passes the lock-enabled joins, together with its
            // reserved totals.
            strSql.AppendLine("SELECT T1.FSTOCKORGID, T1.FKEEPERTYPEID, ISNULL(TKP.FITEMID,0) AS FKEEPERID, T1.FOWNERTYPEID, ISNULL(TON.FITEMID,0) AS FOWNERID,");
            strSql.AppendLine("ISNULL(S.FSTOCKID,0) AS FSTOCKID, T1.FSTOCKLOCID,ISNULL(TM.FMATERIALID,0) AS FMATERIALID, ");
            strSql.AppendLine("T1.FBASEUNITID, T1.FSECUNITID,");
            strSql.AppendLine("T1.FID, T1.FAUXPROPID, T1.FSTOCKSTATUSID, T1.FLOT, T1.FMTONO, ISNULL(TB.FID,0) AS FBOMID, T1.FPROJECTNO,");   // 可能为空
            strSql.AppendLine("ISNULL(TL.FLOTID, 0) AS FLOTID, ISNULL(TL.FNUMBER, '') AS FLOTNUMBER,");
            strSql.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FPRODUCEDATE ELSE T1.FPRODUCEDATE END AS FPRODUCEDATE,");
            strSql.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FEXPIRYDATE ELSE T1.FEXPIRYDATE END AS FEXPIRYDATE,");
            strSql.AppendLine(" T1.FBASEQTY, T1.FSECQTY,");
            strSql.AppendLine("ISNULL(TLK.FBASELOCKQTY,0) AS FBASELOCKQTY,");
            strSql.AppendLine("ISNULL(TLK.FSECLOCKQTY,0) AS FSECLOCKQTY,");
            strSql.AppendLine(" TMS.FSTOREURNUM,TMS.FSTOREURNOM,TUS.FPRECISION,TUS.FROUNDTYPE,TUS.FUNITID ");
            strSql.AppendFormat(" FROM {0} T1 \n", "T_STK_INVENTORY");
            // TLK follows the same rule as in GetMaterialList: onlyLockStock, or PLN reservation
            // being off, counts only FLINKTYPE '4' entries.
            strSql.AppendLine(" LEFT JOIN (SELECT TKE.FSUPPLYINTERID ,SUM(ISNULL(TKE.FBASEQTY,0)) AS FBASELOCKQTY,SUM(ISNULL(TKE.FSECQTY,0)) AS FSECLOCKQTY ");
            strSql.AppendLine("          FROM T_PLN_RESERVELINKENTRY TKE INNER JOIN T_PLN_RESERVELINK TKH ON TKE.FID = TKH.FID");
            strSql.AppendFormat("    WHERE TKE.FSUPPLYFORMID = 'STK_Inventory' {0} ",
                (onlyLockStock || !usePLNReserve) ? "AND TKE.FLINKTYPE = '4' " : "");
            strSql.AppendLine("          GROUP BY TKE.FSUPPLYINTERID) TLK ON T1.FID = TLK.FSUPPLYINTERID ");
            strSql.AppendFormat(" INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMASTERID {0} \n", matJoinAnd);
            strSql.AppendFormat(" INNER JOIN T_BD_STOCK S ON T1.FSTOCKID = S.FMASTERID {0} \n", stkJoinAnd);
            strSql.AppendLine("  AND S.FALLOWLOCK=1 ");
            strSql.AppendLine(" INNER JOIN T_BD_stockstatus SS ON T1.FStockStatusId=SS.FMASTERID AND SS.FAvailableLock=1 ");
            // Keeper and owner IDs are read from the TKP and TON joins that
            // CommonService.GetMultiItemJoinSql builds with the INNER option, not from the T1
            // columns directly.
            strSql.AppendLine(CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_KEEPER", "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "INNER", false));
            strSql.AppendLine(CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_OWNER", "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "INNER", false));
            strSql.AppendFormat(" INNER JOIN {0} TMS ON TM.FMATERIALID = TMS.FMATERIALID AND TMS.FIsLockStock='1' \n", "T_BD_MATERIALSTOCK");
            strSql.AppendLine(" INNER JOIN t_BD_Unit TUS ON TMS.FSTOREUNITID=TUS.FUNITID ");
            // The lot join also matches material and stock org, so FLOTNUMBER is '' when the lot
            // has no lot-master row for that pair.
            strSql.AppendFormat(" LEFT JOIN {0} TL ON T1.FLOT = TL.FMASTERID AND T1.FMATERIALID = TL.FMATERIALID AND T1.FSTOCKORGID = TL.FUSEORGID \n", "T_BD_LOTMASTER");
            strSql.AppendFormat(" LEFT JOIN T_ENG_BOM TB ON T1.FBOMID = TB.FMASTERID {0} \n", bomJoinAnd);
            // BuildStringInList turns the comma list into quoted literals; an all-blank list
            // yields IN ('').
            strSql.AppendFormat(" WHERE T1.FID IN ({0})", BuildStringInList(invEntryIds));

            List<InvQueryRetRecord> invList = new List<InvQueryRetRecord>();
            InvQueryRetRecord invRecord = null;
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql.ToString()))
            {
                while (reader.Read())
                {
                    // Each reader row maps to one InvQueryRetRecord; LockQty starts at 0 and Qty
                    // is unset until the conversion below fills them.
                    invRecord = new InvQueryRetRecord()
                    {
                        InventoryID = reader["FID"].ToString(),
                        StockOrgID = Convert.ToInt64(reader["FSTOCKORGID"]),
                        OwnerTypeID = reader["FOWNERTYPEID"].ToString(), //货主类型
                        OwnerID = Convert.ToInt64(reader["FOWNERID"]), //货主
                        KeeperTypeID = reader["FKEEPERTYPEID"].ToString(), //保管者类型
                        KeeperID = Convert.ToInt64(reader["FKEEPERID"]), //保管者
                        MaterialID = Convert.ToInt64(reader["FMATERIALID"]), //物料内码
                        AuxpropertyID = Convert.ToInt64(reader["FAUXPROPID"]),
                        StockID = Convert.ToInt64(reader["FSTOCKID"]),
                        StockPlaceID = Convert.ToInt64(reader["FSTOCKLOCID"]),
                        BOMID = Convert.ToInt64(reader["FBOMID"]), //bomid
                        ProjectNo = reader["FPROJECTNO"].ToString(),
                        MtoNo = reader["FMTONO"].ToString(), //配置号
                        Lot_Text = reader["FLOTNUMBER"].ToString(), //批号文本
                        Lot = Convert.ToInt64(reader["FLOT"]), //批号
                        StockStatusID = Convert.ToInt64(reader["FSTOCKSTATUSID"]),
                        ProduceDate = reader["FPRODUCEDATE"] as DateTime?,
                        ValidateTo = reader["FEXPIRYDATE"] as DateTime?,
                        BaseUnitID = Convert.ToInt64(reader["FBASEUNITID"]),
                        UnitID = Convert.ToInt64(reader["FUNITID"]),
                        BaseQty = Convert.ToDecimal(reader["FBASEQTY"]), //可用数量
                        SecUnitID = Convert.ToInt64(reader["FSECUNITID"]),
                        SecQty = Convert.ToDecimal(reader["FSECQTY"]), //可用辅助数量      
                        LockQty = 0m, //可锁数量，统一稍后计算
                        BaseLockQty = Convert.ToDecimal(reader["FBASELOCKQTY"]), //已锁基本数量   
                        SecLockQty = Convert.ToDecimal(reader["FSECLOCKQTY"]) //已锁辅助数量   
                    };
                    
                    #region 锁库主辅单位换算
                    if (reader["FPRODUCEDATE"] is DBNull)
                    {
                        invRecord.ProduceDate = reader["FPRODUCEDATE"] as DateTime?;
                    }
                    else
                    {
                        invRecord.ProduceDate = Convert.ToDateTime(reader["FPRODUCEDATE"]);
                    }

                    // Same storage-unit conversion as in GetMaterialList. Example: a reserved base
                    // quantity of 6 with FSTOREURNOM 1 and FSTOREURNUM 2 gives LockQty 3,
                    // unaffected by any precision.
                    decimal baseLockQty = invRecord.BaseLockQty;
                    decimal baseQty = invRecord.BaseQty;
                    int precision = (reader["FPRECISION"] is DBNull) ? 0 : Convert.ToInt32(reader["FPRECISION"]); // 取精度

                    //转换取：基本单位/库存单位转换关系 中的存储单位与基本单位的换算关系
                    if ((!(reader["FSTOREURNUM"] is DBNull))
                        && (!(reader["FSTOREURNOM"] is DBNull))
                        && Convert.ToDecimal(reader["FSTOREURNUM"]) != 0)
                    {
                        baseLockQty = baseLockQty * Convert.ToDecimal(reader["FSTOREURNOM"]) / Convert.ToDecimal(reader["FSTOREURNUM"]); // 计算 锁定关系
                        baseQty = baseQty * Convert.ToDecimal(reader["FSTOREURNOM"]) / Convert.ToDecimal(reader["FSTOREURNUM"]); // 计算 可锁关系

                        // 取舍规则-进阶单位换算保留精度后取舍规则
                        switch (reader["FROUNDTYPE"].ToString())  //取舍规则
                        {
                            case "2":       //只入不舍
                                baseLockQty = MathUtil.Round(baseLockQty, Convert.ToInt32(precision), RoundMode.AwayFromZero);
                                baseQty = MathUtil.Round(baseQty, Convert.ToInt32(precision), RoundMode.AwayFromZero);
                                break;
                            case "3":       //只舍不入
                                baseLockQty = MathUtil.Round(baseLockQty, Convert.ToInt32(precision), RoundMode.ToZero);
                                baseQty = MathUtil.Round(baseQty, Convert.ToInt32(precision), RoundMode.ToZero);
                                break;
                            case "1":       //四舍五入
                            default://四舍五入
                                baseLockQty = MathUtil.Round(baseLockQty, Convert.ToInt32(precision), RoundMode.MidpointFromZero);
                                baseQty = MathUtil.Round(baseQty, Convert.ToInt32(precision), RoundMode.MidpointFromZero);
                                break;
                        }
                    }
                    invRecord.LockQty = baseLockQty; //锁定关系=基本单位锁定数量*存储单位/基本单位
                    invRecord.Qty = baseQty; //可锁关系=基本单位的即时库存数量*存储单位/基本单位
                    #endregion

                    invList.Add(invRecord);
                }
                reader.Close();
            }

            return invList;
        }
        #endregion

        #region HaveLockableInvData
        /// <summary>
        /// 是否有能锁的账存数据
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="invEntryIds">库存表体记录ID，多个ID之间用逗号隔开</param>
        /// <param name="queryOrgId">库存组织ID</param>
        /// <returns>是否有能锁的账存数据</returns>
        public bool HaveLockableInvData(Context ctx, string invEntryIds, long queryOrgId)
        {
            // Blank input answers false without running a query.
            if (string.IsNullOrWhiteSpace(invEntryIds))
            {
                return false;
            }

            CommonService commonService = new CommonService();
            bool usePLNReserve = commonService.IsUsePLNReserve(ctx);

            string matJoinAnd = " AND T1.FSTOCKORGID = TM.FUSEORGID";
            string stkJoinAnd = " AND T1.FSTOCKORGID = S.FUSEORGID";
            string bomJoinAnd = " AND T1.FSTOCKORGID = TB.FUSEORGID";
            CommonService.GetBaseDataShareString(ctx, ref matJoinAnd, ref bomJoinAnd, ref stkJoinAnd);

            StringBuilder strSql = new StringBuilder();
            // Counts listed inventory rows that are positive and not fully reserved after the
            // lock-enabled stock, status and material joins; any count above zero answers true.
            // Example: FBASEQTY 50 with 50 reserved is not counted, while 49 reserved is.
            strSql.AppendFormat("SELECT COUNT(1) FROM {0} T1 \n", "T_STK_INVENTORY");
            strSql.AppendLine(" LEFT JOIN (SELECT TKE.FSUPPLYINTERID ,SUM(ISNULL(TKE.FBASEQTY,0)) AS FBASELOCKQTY,SUM(ISNULL(TKE.FSECQTY,0)) AS FSECLOCKQTY ");
            strSql.AppendLine("          FROM T_PLN_RESERVELINKENTRY TKE INNER JOIN T_PLN_RESERVELINK TKH ON TKE.FID = TKH.FID");
            // Only usePLNReserve decides here: with PLN reservation on, every STK_Inventory entry
            // counts as reserved, and with it off only FLINKTYPE '4' entries count.
            strSql.AppendFormat("          WHERE TKE.FSUPPLYFORMID = 'STK_Inventory' {0} ", !usePLNReserve ? " AND TKE.FLINKTYPE = '4' " : "");
            strSql.AppendLine("          GROUP BY TKE.FSUPPLYINTERID) TLK ON T1.FID = TLK.FSUPPLYINTERID ");
            strSql.AppendFormat(" INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMASTERID {0} \n", matJoinAnd);
            strSql.AppendFormat(" INNER JOIN T_BD_STOCK S ON T1.FSTOCKID = S.FMASTERID {0} \n", stkJoinAnd);
            strSql.AppendLine("  AND S.FALLOWLOCK='1' ");
            strSql.AppendLine(" INNER JOIN T_BD_stockstatus SS ON T1.FStockStatusId=SS.FMASTERID AND SS.FAvailableLock='1' ");
            strSql.AppendFormat(" INNER JOIN {0} TMS ON TM.FMATERIALID = TMS.FMATERIALID AND TMS.FIsLockStock='1' \n", "T_BD_MATERIALSTOCK");
            strSql.AppendFormat(" WHERE T1.FID IN ({0})", BuildStringInList(invEntryIds));
            strSql.AppendLine("  AND T1.FBASEQTY > 0 AND T1.FBASEQTY > ISNULL(TLK.FBASELOCKQTY,0) ");
            return DBUtils.ExecuteScalar<int>(ctx, strSql.ToString(), 0) > 0;
        }
        #endregion

        #region SaveLockInfo
        /// <summary>
        /// 保存锁库信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="lockArgs">锁库参数对象列表</param>
        /// <param name="opType">标识从什么地方锁库：默认Inv_从明细查询锁库；SaleOrder_从销售订单；StockLock_从锁库单</param>
        /// <param name="ignoreOrdercheck">是否忽略订单数量检查</param>
        public DynamicObjectCollection SaveLockInfo(Context ctx, List<LockStockArgs> lockArgs, string opType = "Inv", bool ignoreOrdercheck = false)
        {
            // checkResult is returned in both outcomes: a non-empty collection means the lock was
            // rejected, while null or empty means it went through.
            DynamicObjectCollection checkResult;
            // 保存 创建临时表-锁库信息，用于后续检查信息和关联信息表处理的重用
            using (KDTransactionScope trans = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
            {
                // The session scope keeps one session for the temp table, which is created, used
                // by every step below and dropped inside this block.
                using (new SessionScope())
                {
                    //创建临时表-锁库信息，用于后续检查信息和关联信息表处理的重用 
                    string tmpDataTable = this.CreateLockTmpDataTable(ctx, lockArgs);
                    // The row count is passed to later SQL as cardinality hints; it matches
                    // lockArgs.Count because CreateLockTmpDataTable inserts one row per argument.
                    long tmpDataCount = DBUtils.ExecuteScalar<long>(ctx, string.Format("SELECT COUNT(1) FROM {0}", tmpDataTable), 0);
                    //处理关联信息表
                    this.LockUpdateLinkHeadInfo(ctx, opType, tmpDataTable, tmpDataCount);
                    // Entries need FLINKID, which LockUpdateLinkHeadInfo writes back into the temp
                    // rows, so the head step must run first.
                    this.LockUpdateLinkEntryInfo(ctx, tmpDataTable, tmpDataCount);

                    // 进行库存锁库前检查
                    checkResult = this.GetLockStockExceptionInfo(ctx, tmpDataTable, tmpDataCount, opType, ignoreOrdercheck);
                    // The check runs after the writes so that the reserved totals it sums already
                    // include this lock; every row in its result is a violation.
                    if (checkResult != null && checkResult.Count > 0)
                    {
                        CommonService.DropTmpTable(ctx, tmpDataTable);   // 保存检查没有通过释放临时表
                        // Returning here skips trans.Complete, so the transaction scope ends
                        // without completing and the link writes made above are not committed with
                        // it.
                        return checkResult;
                    }

                    // Only sales-order locks release weak reservations on the same inventory rows,
                    // set the order entries' FRESERVETYPE to '3' and refresh the order lines' lock
                    // totals.
                    if (opType.EqualsIgnoreCase("SaleOrder"))
                    {//销售订单锁库
                        //释放弱预留关系
                        ReleaseWeakReserveBySupply(ctx, lockArgs);

                        //修改销售订单明细强制预留标记为“预留”
                        this.AddSeorderReserveFlag(ctx, tmpDataTable, tmpDataCount);
                        updateLockQtySumAndLockFlag(ctx, lockArgs, 1);
                    }
                    //写锁库日志
                    WriteLockStockLog(ctx, tmpDataTable, opType, "Lock");

                    // 删除本次临时表的信息（后续业务处理完成之后，也会自动会释放）
                    DBUtils.DropSessionTemplateTable(ctx, tmpDataTable);
                }
                // Complete is reached only when the check returned no rows.
                trans.Complete();
            }

            return checkResult;
        }
        #region 创建中间表，用于后续各关联单据的关联处理
        /// <summary>
        /// 创建中间表，用于后续各关联单据的关联处理
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="lockArgs">锁库参数对象列表</param>
        /// <returns>创建锁库临时表名称</returns>
        private string CreateLockTmpDataTable(Context ctx, List<LockStockArgs> lockArgs)
        {
            // 创建临时表，并在添加字段时无需使用Null约束
            string strExtInfo = @"(FID              INT NOT NULL,
                            FLINKID                     INT NOT NULL DEFAULT 0,
                            FLINKENTRYID                INT NOT NULL DEFAULT 0,
                            FINVDETAILID                VARCHAR(36) NOT NULL DEFAULT(''),
                            FOBJECTID                   VARCHAR(50) NOT NULL DEFAULT(''),
                            FBILLTYPEID                 VARCHAR(36) NOT NULL DEFAULT(''),
                            FBILLNO                     NVARCHAR(255) NOT NULL DEFAULT(''),
                            FBILLID                     VARCHAR(36) NOT NULL DEFAULT(''),
                            FENTIRYKEY                  VARCHAR(80) NOT NULL DEFAULT(''),
                            FBILLSEQ                    INT NOT NULL DEFAULT 0,
                            FBILLDETAILID               VARCHAR(36) NOT NULL DEFAULT(''),
                            FMATERIALID                 INT NOT NULL DEFAULT 0,
                            FSTOCKORGID                 INT NOT NULL DEFAULT 0,
                            FBOMID                      INT NOT NULL DEFAULT 0,
                            FMTONO                      NVARCHAR(255) NOT NULL DEFAULT(''),
                            FPROJECTNO                  NVARCHAR(100) NOT NULL DEFAULT(''),
                            FAUXPROPID                  INT NOT NULL DEFAULT 0,
                            FLOT                        INT NOT NULL DEFAULT 0,
                            FLOT_TEXT                   NVARCHAR(255) NOT NULL DEFAULT(''),
                            FPRODUCEDATE                DATETIME NULL,
                            FEXPIRYDATE                 DATETIME NULL,
                            FSTOCKID                    INT NOT NULL DEFAULT 0,
                            FSTOCKLOCID                 INT NOT NULL DEFAULT 0,
                            FOWNERTYPEID                VARCHAR(36) NOT NULL DEFAULT(''),
                            FOWNERID                    INT NOT NULL DEFAULT 0,
                            FKEEPERTYPEID               VARCHAR(36) NOT NULL DEFAULT(''),
                            FKEEPERID                   INT NOT NULL DEFAULT 0,
                            FSTOCKSTATUSID              INT NOT NULL DEFAULT 0,
                            FUNITID                     INT NOT NULL DEFAULT 0,
                            FLOCKQTY                    DECIMAL(23,10) NOT NULL DEFAULT(0),
                            FBASEUNITID                 INT NOT NULL DEFAULT 0,
                            FBASELOCKQTY                DECIMAL(23,10) NOT NULL DEFAULT(0),
                            FSECUNITID                  INT NOT NULL DEFAULT 0,
                            FSECLOCKQTY                 DECIMAL(23,10) NOT NULL DEFAULT(0),
                            FDEMANDORGID                INT NOT NULL DEFAULT 0,
                            FDEMANDMATERIALID           INT NOT NULL DEFAULT 0,
                            FDEMANDBASEUNITID           INT NOT NULL DEFAULT 0,
                            FDEMANDDATETIME             DATETIME NULL,
                            FDEMANDPRIORITY             VARCHAR(30) NOT NULL DEFAULT(''),
                            FBASEDEMANDQTY              DECIMAL(23,10) NOT NULL DEFAULT(0),
                            FISMTO                      CHAR(1) NOT NULL DEFAULT('0'),
                            FRESERVEDATE                DATETIME NULL,
                            FRESERVEDAYS                INT NOT NULL DEFAULT (0),
                            FRELEASEDATE                DATETIME NULL,
                            FREQUESTNOTE                NVARCHAR(255),
                            FSUPPLYNOTE                 NVARCHAR(255)
                         )";

            // CreateSessionTemplateTable returns the real table name, which every later statement
            // of the lock call interpolates. The DataTable below mirrors the DDL columns by name
            // so that BulkInserts can load it.
            string tmpDataTable = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_LOCKSTK", strExtInfo);

            // 建立数据用的数据集
            DataTable dataTable = new DataTable(tmpDataTable);

            // 添加数据列
            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FID",
                DataType = typeof(long),
                AllowDBNull = false
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FLINKID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FLINKENTRYID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            // String columns default to '' on SQL Server and ' ' elsewhere; the other branch in
            // this class uses PL/SQL, and in Oracle '' is stored as NULL, which would break these
            // NOT NULL columns.
            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FINVDETAILID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FOBJECTID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 50
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBILLTYPEID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBILLNO",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 255
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBILLID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FENTIRYKEY",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 80
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBILLSEQ",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBILLDETAILID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FMATERIALID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSTOCKORGID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBOMID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FMTONO",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 255
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FPROJECTNO",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 80
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FAUXPROPID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FLOT",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FLOT_TEXT",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 255
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FPRODUCEDATE",
                DataType = typeof(DateTime),
                AllowDBNull = true
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FEXPIRYDATE",
                DataType = typeof(DateTime),
                AllowDBNull = true
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSTOCKID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSTOCKLOCID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FOWNERTYPEID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FOWNERID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FKEEPERTYPEID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FKEEPERID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSTOCKSTATUSID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FUNITID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FLOCKQTY",
                DataType = typeof(decimal),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBASEUNITID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBASELOCKQTY",
                DataType = typeof(decimal),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSECUNITID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSECLOCKQTY",
                DataType = typeof(decimal),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FDEMANDORGID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FDEMANDMATERIALID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FDEMANDDATETIME",
                DataType = typeof(DateTime),
                AllowDBNull = true
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FDEMANDPRIORITY",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 30
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBASEDEMANDQTY",
                DataType = typeof(decimal),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FISMTO",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FRESERVEDATE",
                DataType = typeof(DateTime),
                AllowDBNull = true
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FRESERVEDAYS",
                DataType = typeof(Int32),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FRELEASEDATE",
                DataType = typeof(DateTime),
                AllowDBNull = true
            });

            // 附加需要的备注说明信息
            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FREQUESTNOTE",
                DataType = typeof(string),
                AllowDBNull = true,
                MaxLength = 255
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSUPPLYNOTE",
                DataType = typeof(string),
                AllowDBNull = true,
                MaxLength = 255
            });


            // With an empty argument list the table stays empty, but the bulk insert and index
            // creation below still run.
            if (lockArgs.Count > 0)
            {
                IDBService dbService = ServiceHelper.GetService<IDBService>();
                int idx = 0;
                // IDs come from the T_STK_LOCKSTOCKLOG sequence because WriteLockStockLog reuses
                // each temp FID as the log row's FID; one ID is taken per argument, in list order.
                long[] newClientIds = dbService.GetSequenceInt64(ctx, "T_STK_LOCKSTOCKLOG", lockArgs.Count).ToArray();

                foreach (LockStockArgs lockArg in lockArgs)
                {
                    DataRow dr = dataTable.NewRow();
                    dr.BeginEdit();

                    dr["FID"] = newClientIds[idx];
                    // Link IDs start at 0 and are filled by the MERGE steps in
                    // LockUpdateLinkHeadInfo and LockUpdateLinkEntryInfo; rows still at 0 count as
                    // not yet linked.
                    dr["FLINKID"] = 0;
                    dr["FLINKENTRYID"] = 0;
                    dr["FINVDETAILID"] = lockArg.FInvDetailID;
                    dr["FOBJECTID"] = GetStringValue(ctx.DatabaseType, lockArg.ObjectId);

                    dr["FBILLTYPEID"] = GetStringValue(ctx.DatabaseType, lockArg.BillTypeID);
                    dr["FBILLNO"] = GetStringValue(ctx.DatabaseType, lockArg.BillNo);
                    // A blank BillId becomes '0'; for operations other than 'Inv' the head step
                    // converts FBILLID to Int64, so it must hold digits.
                    dr["FBILLID"] = string.IsNullOrWhiteSpace(lockArg.BillId) ? "0" : lockArg.BillId;
                    dr["FENTIRYKEY"] = GetStringValue(ctx.DatabaseType, lockArg.EntiryKey);
                    dr["FBILLSEQ"] = lockArg.BillSEQ;
                    dr["FBILLDETAILID"] = GetStringValue(ctx.DatabaseType, lockArg.BillDetailID);
                    dr["FMATERIALID"] = lockArg.MaterialID;
                    dr["FSTOCKORGID"] = lockArg.StockOrgID;
                    dr["FBOMID"] = lockArg.BOMID;
                    dr["FMTONO"] = GetStringValue(ctx.DatabaseType, lockArg.MtoNo);
                    dr["FPROJECTNO"] = GetStringValue(ctx.DatabaseType, lockArg.ProjectNo);
                    dr["FAUXPROPID"] = lockArg.AuxPropId;
                    dr["FLOT"] = lockArg.Lot;
                    dr["FLOT_TEXT"] = GetStringValue(ctx.DatabaseType, lockArg.LotNo);
                    // Dates at DateTime.MinValue are treated as absent and left NULL.
                    if (lockArg.ProduceDate.HasValue && lockArg.ProduceDate > DateTime.MinValue)
                    {
                        dr["FPRODUCEDATE"] = lockArg.ProduceDate;
                    }
                    if (lockArg.ExpiryDate.HasValue && lockArg.ExpiryDate > DateTime.MinValue)
                    {
                        dr["FEXPIRYDATE"] = lockArg.ExpiryDate;
                    }
                    dr["FSTOCKID"] = lockArg.STOCKID;
                    dr["FSTOCKLOCID"] = lockArg.StockLocID;
                    dr["FOWNERTYPEID"] = GetStringValue(ctx.DatabaseType, lockArg.OwnerTypeID);
                    dr["FOWNERID"] = lockArg.OwnerID;
                    dr["FKEEPERTYPEID"] = GetStringValue(ctx.DatabaseType, lockArg.KeeperTypeID);
                    dr["FKEEPERID"] = lockArg.KeeperID;
                    dr["FSTOCKSTATUSID"] = lockArg.StockStatusID;
                    dr["FUNITID"] = lockArg.UnitID;
                    dr["FLOCKQTY"] = lockArg.LockQty;
                    dr["FBASEUNITID"] = lockArg.BaseUnitID;
                    dr["FBASELOCKQTY"] = lockArg.LockBaseQty;
                    dr["FSECUNITID"] = lockArg.SecUnitID;
                    dr["FSECLOCKQTY"] = lockArg.LockSecQty;
                    dr["FDEMANDORGID"] = lockArg.DemandOrgId;
                    dr["FDEMANDMATERIALID"] = lockArg.DemandMaterialId;
                    if (lockArg.DemandDateTime.HasValue)
                    {
                        dr["FDEMANDDATETIME"] = lockArg.DemandDateTime;
                    }
                    // A blank priority defaults to '99'.
                    dr["FDEMANDPRIORITY"] = string.IsNullOrWhiteSpace(lockArg.DemandPriority) ? "99" : lockArg.DemandPriority;
                    // FBASEDEMANDQTY takes the argument's BaseQty; the SaleOrder path later takes
                    // MAX of it as the demand quantity of the reservation head.
                    dr["FBASEDEMANDQTY"] = lockArg.BaseQty;
                    dr["FISMTO"] = string.IsNullOrWhiteSpace(lockArg.IsMto) ? "0" : lockArg.IsMto;
                    // FRESERVEDATE is written only when both ReserveDate and ReLeaseDate have
                    // values, while FRELEASEDATE needs only its own value.
                    if (lockArg.ReserveDate.HasValue && lockArg.ReLeaseDate.HasValue)
                    {
                        dr["FRESERVEDATE"] = lockArg.ReserveDate;
                    }
                    dr["FRESERVEDAYS"] =  lockArg.ReserveDays;
                    if (lockArg.ReLeaseDate.HasValue)
                    {
                        dr["FRELEASEDATE"] = lockArg.ReLeaseDate;
                    }
                    // Request and supply notes later feed FREMARK on the head and the entry, and
                    // also the lock log.
                    dr["FREQUESTNOTE"] = lockArg.RequestNote;
                    dr["FSUPPLYNOTE"] = lockArg.SupplyNote;

                    dr.EndEdit();
                    dataTable.Rows.Add(dr);
                    ++idx;
                }
            }

            // BulkInserts writes all rows in one call; the indexes are created afterwards.
            DBUtils.BulkInserts(ctx, dataTable);

            // 用于索引名称区分的GUID
            Guid key = Guid.NewGuid();

            // 创建临时表的索引（MAT）
            string sqlMAT = string.Format(" CREATE INDEX IDX_MAT{0} ON {1} ({2}) ", key.ToString("N").Substring(0, 22), tmpDataTable, "FMATERIALID");
            // Index names take the first 22 hex digits of a fresh GUID so they stay distinct
            // across sessions; IDX_MAT plus 22 characters gives a 29-character name.
            DBUtils.CreateSessionTemplateTableIndex(ctx, sqlMAT);

            // 创建临时表的索引（OBJ）
            key = Guid.NewGuid();
            // This index serves the demand key (FOBJECTID, FBILLID, FBILLDETAILID) used by head
            // grouping and the MERGE joins; the next one serves the FINVDETAILID lookups in the
            // entry and check steps.
            sqlMAT = string.Format(" CREATE INDEX IDX_OBJ{0} ON {1} ({2}) ", key.ToString("N").Substring(0, 22), tmpDataTable, "FOBJECTID,FBILLID,FBILLDETAILID");
            DBUtils.CreateSessionTemplateTableIndex(ctx, sqlMAT);

            // 创建临时表的索引（INV）
            key = Guid.NewGuid();
            sqlMAT = string.Format(" CREATE INDEX IDX_INV{0} ON {1} ({2}) ", key.ToString("N").Substring(0, 22), tmpDataTable, "FINVDETAILID");
            DBUtils.CreateSessionTemplateTableIndex(ctx, sqlMAT);

            // 返回最终创建的临时表名称（完整名称）
            return tmpDataTable;
        }
        #endregion

        #region 更新关联信息表头
        /// <summary>
        /// 更新关联信息表头
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="opType">操作类型</param>
        /// <param name="tmpDataTable">临时表名称</param>
        /// <param name="tmpDataCount">临时表行数</param>
        private void LockUpdateLinkHeadInfo(Context ctx, string opType, string tmpDataTable, long tmpDataCount)
        {
            // Makes one reservation head per demand key (FOBJECTID, FBILLID, FBILLDETAILID), where
            // the head's demand and source keys both equal that triple, then writes each head's
            // FID into the temp rows' FLINKID and merges request notes into FREMARK.
            List<SqlParam> sqlParams = new List<SqlParam>();
            // 按需求头关联关系分组
            string querySql = string.Format(@"SELECT /*+ cardinality(T0 {0})*/ ISNULL(T1.FID,0) AS FID,T0.FOBJECTID,T0.FBILLID,T0.FBILLNO,T0.FBILLDETAILID,
T0.FDEMANDORGID,T0.FDEMANDMATERIALID,T0.FBASEUNITID,T0.FDEMANDDATETIME,T0.FDEMANDPRIORITY,{1} AS FDEMANDQTY
FROM {2} T0 LEFT JOIN T_PLN_RESERVELINK T1 ON T0.FOBJECTID = T1.FDEMANDFORMID AND T0.FBILLID = T1.FDEMANDINTERID 
    AND T0.FBILLDETAILID = T1.FDEMANDENTRYID AND T0.FOBJECTID = T1.FSRCFORMID AND T0.FBILLID = T1.FSRCINTERID 
    AND T0.FBILLDETAILID = T1.FSRCENTRYID
GROUP BY T1.FID,T0.FOBJECTID,T0.FBILLID,T0.FBILLNO,T0.FBILLDETAILID,T0.FDEMANDORGID,
        T0.FDEMANDMATERIALID,T0.FBASEUNITID,T0.FDEMANDDATETIME,T0.FDEMANDPRIORITY",
                    tmpDataCount,
                    opType.EqualsIgnoreCase("SaleOrder") ? "MAX(T0.FBASEDEMANDQTY)" : "SUM(T0.FBASELOCKQTY)",
                    tmpDataTable);
            // Each result row is one group, and FDEMANDQTY is SUM(FBASELOCKQTY) normally but
            // MAX(FBASEDEMANDQTY) for SaleOrder. Example: two rows for one order line locking 30
            // and 20 with BaseQty 100 give 50 normally and 100 for SaleOrder.
            DataTable dataTable = DBUtils.ExecuteDataSet(ctx, querySql).Tables[0];
            // Groups with no matching head come back with FID 0 through ISNULL, and only those
            // need new IDs.
            DataRow[] newRows = dataTable.Select(" FID = 0");
            List<long> clientIds = new List<long>();
            Dictionary<string, long> idWithIds = new Dictionary<string, long>();
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            string key = "";//键值
            int idx;

            // 预先申请新旧记录ID映射关系
            if (newRows != null && newRows.Length > 0)
            {
                // One sequence ID is reserved per new group and stored under the key
                // object_bill_detail, for example 'SAL_SaleOrder_100_200'; the loop below looks it
                // up with the same key.
                clientIds = dbService.GetSequenceInt64(ctx, "T_PLN_RESERVELINK", newRows.Length).ToList();
                idx = 0;
                foreach (DataRow newRow in newRows)
                {
                    key = string.Join("_", new string[] {
                        newRow["FOBJECTID"].ToString(),
                        newRow["FBILLID"].ToString(),
                        newRow["FBILLDETAILID"].ToString()
                    });
                    idWithIds[key] = clientIds[idx];
                    ++idx;
                }
            }

            List<SqlObject> sqlARRAY = new List<SqlObject>();
            long oldId, newId;
            foreach (DataRow dr in dataTable.Rows)
            {
                // Each group becomes one parameterised statement; the text differs by database
                // because the new-head case uses a dialect block.
                sqlParams = new List<SqlParam>();
                if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    oldId = Convert.ToInt64(dr["FID"]);
                    if (oldId == 0)
                    {
                        key = string.Join("_", new string[] {
                            dr["FOBJECTID"].ToString(),
                            dr["FBILLID"].ToString(),
                            dr["FBILLDETAILID"].ToString()
                        });
                        // newId is the ID reserved above for this key; every FID-0 group had its
                        // key stored there.
                        newId = idWithIds[key];

                        // The insert checks again for an existing head with the same six key
                        // columns before inserting. For SaleOrder the update replaces
                        // FBASEDEMANDQTY with the new demand quantity; for other operations it
                        // adds to it.
                        querySql = string.Format(@"/*dialect*/
IF NOT EXISTS(SELECT 1 FROM T_PLN_RESERVELINK WHERE FDEMANDFORMID = @ObjcetId AND FDEMANDINTERID = @BillID AND FDEMANDENTRYID = @BillDetailID 
    AND FSRCFORMID = @ObjcetId AND FSRCINTERID = @BillID AND FSRCENTRYID = @BillDetailID)
    INSERT INTO T_PLN_RESERVELINK(FID,FDEMANDFORMID,FDEMANDINTERID,FDEMANDENTRYID,FDEMANDBILLNO,FSRCFORMID,FSRCINTERID,FSRCENTRYID,FSRCBILLNO,
        FRESERVETYPE,FPRIORITY,FDEMANDORGID,FMATERIALID,FBASEDEMANDUNITID,FBASEDEMANDQTY,FDEMANDDATE,FFORMID,FINTDEMANDID,FINTDEMANDENTRYID,FINTSRCID,FINTSRCENTRYID)
    VALUES(@FID,@ObjcetId,@BillID,@BillDetailID,@BillNo,@ObjcetId,@BillID,@BillDetailID,@BillNo,
        @ReserveType,@Priority,@DemandOrgID,@DemandMaterialID,@DemandBaseUnitID,@DemandBaseQty,@DemandDate,'PLN_RESERVELINK',@IntBillID,@IntBillDetailID,@IntBillID,@IntBillDetailID)
ELSE
    UPDATE T_PLN_RESERVELINK SET FBASEDEMANDQTY = {0} @DemandBaseQty WHERE FID = @FID",
                                opType.EqualsIgnoreCase("SaleOrder") ? "" : "FBASEDEMANDQTY +");

                        sqlParams.Add(new SqlParam("@ObjcetId", DbType.AnsiString, dr["FOBJECTID"]));
                        sqlParams.Add(new SqlParam("@BillID", DbType.AnsiString, dr["FBILLID"]));
                        sqlParams.Add(new SqlParam("@BillDetailID", DbType.AnsiString, dr["FBILLDETAILID"]));
                        sqlParams.Add(new SqlParam("@FID", DbType.Int64, newId));
                        sqlParams.Add(new SqlParam("@BillNo", DbType.String, dr["FBILLNO"]));
                        // New heads get FRESERVETYPE '3' and FFORMID 'PLN_RESERVELINK', with the
                        // bill number used as both demand and source bill number.
                        sqlParams.Add(new SqlParam("@ReserveType", DbType.AnsiString, "3"));
                        sqlParams.Add(new SqlParam("@Priority", DbType.AnsiString, dr["FDEMANDPRIORITY"]));
                        sqlParams.Add(new SqlParam("@DemandOrgID", DbType.Int64, dr["FDEMANDORGID"]));
                        sqlParams.Add(new SqlParam("@DemandMaterialID", DbType.Int64, dr["FDEMANDMATERIALID"]));
                        sqlParams.Add(new SqlParam("@DemandBaseUnitID", DbType.Int64, dr["FBASEUNITID"]));
                        sqlParams.Add(new SqlParam("@DemandBaseQty", DbType.Decimal, dr["FDEMANDQTY"]));
                        sqlParams.Add(new SqlParam("@DemandDate", DbType.DateTime, dr["FDEMANDDATETIME"]));
                        // For 'Inv' the integer demand and source IDs are 0; other operations
                        // convert FBILLID and FBILLDETAILID to Int64, which throws FormatException
                        // on non-numeric text.
                        if (opType.EqualsIgnoreCase("Inv"))
                        {
                            sqlParams.Add(new SqlParam("@IntBillID", DbType.Int64, 0));
                            sqlParams.Add(new SqlParam("@IntBillDetailID", DbType.Int64, 0));
                        }
                        else
                        {
                            sqlParams.Add(new SqlParam("@IntBillID", DbType.Int64, Convert.ToInt64(dr["FBILLID"])));
                            sqlParams.Add(new SqlParam("@IntBillDetailID", DbType.Int64, Convert.ToInt64(dr["FBILLDETAILID"])));
                        }
                    }
                    else
                    {
                        // An existing head only changes its quantity, which is replaced for
                        // SaleOrder and increased otherwise; for example, 40 plus a new 10 gives
                        // 50.
                        querySql = string.Format(@"UPDATE T_PLN_RESERVELINK SET FBASEDEMANDQTY = {0} @DemandBaseQty WHERE FID = @FID",
                                opType.EqualsIgnoreCase("SaleOrder") ? "" : "FBASEDEMANDQTY +");
                        sqlParams.Add(new SqlParam("@DemandBaseQty", DbType.Decimal, dr["FDEMANDQTY"]));
                        sqlParams.Add(new SqlParam("@FID", DbType.Int64, oldId));
                    }
                }
                else
                {
                    // The other database gets the same logic as a PL/SQL block with ':'
                    // parameters; its ELSE branch looks up the existing head's FID itself before
                    // updating.
                    oldId = Convert.ToInt64(dr["FID"]);
                    if (oldId == 0)
                    {
                        key = string.Join("_", new string[] {
                            dr["FOBJECTID"].ToString(),
                            dr["FBILLID"].ToString(),
                            dr["FBILLDETAILID"].ToString()
                        });

                        newId = idWithIds[key];
                        querySql = string.Format(@"/*dialect*/
DECLARE 
    v_RowCount NUMBER(5) := 0;
    P_FID NUMBER(19) := 0;
BEGIN
    SELECT COUNT(*) INTO v_RowCount FROM T_PLN_RESERVELINK WHERE FDEMANDFORMID = :ObjcetId AND FDEMANDINTERID = :BillID 
       AND FDEMANDENTRYID = :BillDetailID AND FSRCFORMID = :ObjcetId AND FSRCINTERID = :BillID AND FSRCENTRYID = :BillDetailID;
    IF (v_RowCount = 0) THEN
        INSERT INTO T_PLN_RESERVELINK(FID,FDEMANDFORMID,FDEMANDINTERID,FDEMANDENTRYID,FDEMANDBILLNO,FSRCFORMID,FSRCINTERID,FSRCENTRYID,FSRCBILLNO,
            FRESERVETYPE,FPRIORITY,FDEMANDORGID,FMATERIALID,FBASEDEMANDUNITID,FBASEDEMANDQTY,FDEMANDDATE,FFORMID,FINTDEMANDID,FINTDEMANDENTRYID,FINTSRCID,FINTSRCENTRYID)
        VALUES(:FID,:ObjcetId,:BillID,:BillDetailID,:BillNo,:ObjcetId,:BillID,:BillDetailID,:BillNo,
            :ReserveType,:Priority,:DemandOrgID,:DemandMaterialID,:DemandBaseUnitID,:DemandBaseQty,:DemandDate,'PLN_RESERVELINK',:IntBillID,:IntBillDetailID,:IntBillID,:IntBillDetailID);
    ELSE
        SELECT FID INTO P_FID FROM T_PLN_RESERVELINK WHERE FDEMANDFORMID = :ObjcetId AND FDEMANDINTERID = :BillID 
           AND FDEMANDENTRYID = :BillDetailID AND FSRCFORMID = :ObjcetId AND FSRCINTERID = :BillID AND FSRCENTRYID = :BillDetailID;
        UPDATE T_PLN_RESERVELINK SET FBASEDEMANDQTY = {0} :DemandBaseQty WHERE FID = P_FID;
    END IF;
END;", opType.EqualsIgnoreCase("SaleOrder") ? "" : "FBASEDEMANDQTY +");

                        sqlParams.Add(new SqlParam(":ObjcetId", DbType.AnsiString, dr["FOBJECTID"]));
                        sqlParams.Add(new SqlParam(":BillID", DbType.AnsiString, dr["FBILLID"]));
                        sqlParams.Add(new SqlParam(":BillDetailID", DbType.AnsiString, dr["FBILLDETAILID"]));
                        sqlParams.Add(new SqlParam(":FID", DbType.Int64, newId));
                        sqlParams.Add(new SqlParam(":BillNo", DbType.String, dr["FBILLNO"]));
                        sqlParams.Add(new SqlParam(":ReserveType", DbType.AnsiString, "3"));
                        sqlParams.Add(new SqlParam(":Priority", DbType.AnsiString, dr["FDEMANDPRIORITY"]));
                        sqlParams.Add(new SqlParam(":DemandOrgID", DbType.Int64, dr["FDEMANDORGID"]));
                        sqlParams.Add(new SqlParam(":DemandMaterialID", DbType.Int64, dr["FDEMANDMATERIALID"]));
                        sqlParams.Add(new SqlParam(":DemandBaseUnitID", DbType.Int64, dr["FBASEUNITID"]));
                        sqlParams.Add(new SqlParam(":DemandBaseQty", DbType.Decimal, dr["FDEMANDQTY"]));
                        sqlParams.Add(new SqlParam(":DemandDate", DbType.DateTime, dr["FDEMANDDATETIME"]));
                        if (opType.EqualsIgnoreCase("Inv"))
                        {
                            sqlParams.Add(new SqlParam(":IntBillID", DbType.Int64, 0));
                            sqlParams.Add(new SqlParam(":IntBillDetailID", DbType.Int64, 0));
                        }
                        else
                        {
                            sqlParams.Add(new SqlParam(":IntBillID", DbType.Int64, Convert.ToInt64(dr["FBILLID"])));
                            sqlParams.Add(new SqlParam(":IntBillDetailID", DbType.Int64, Convert.ToInt64(dr["FBILLDETAILID"])));
                        }
                    }
                    else
                    {
                        querySql = string.Format(@"UPDATE T_PLN_RESERVELINK SET FBASEDEMANDQTY = {0} :DemandBaseQty WHERE FID = :FID",
                                opType.EqualsIgnoreCase("SaleOrder") ? "" : "FBASEDEMANDQTY +");
                        sqlParams.Add(new SqlParam(":DemandBaseQty", DbType.Decimal, dr["FDEMANDQTY"]));
                        sqlParams.Add(new SqlParam(":FID", DbType.Int64, oldId));
                    }
                }

                // Statements are collected and run together by ExecuteBatch after the loop.
                sqlARRAY.Add(new SqlObject(querySql, sqlParams));
            }

            // All head writes run in one batch before the MERGE below, which needs the heads to
            // exist so it can copy their FID.
            DBUtils.ExecuteBatch(ctx, sqlARRAY);
            sqlARRAY.Clear();

            // Writes the matching head's FID into FLINKID of each temp row, joining on the same
            // six key columns the heads were created with; LockUpdateLinkEntryInfo then joins
            // entries on FLINKID.
            querySql = string.Format(@"
MERGE /*+ cardinality(IT {0})*/ INTO {1} IT 
USING T_PLN_RESERVELINK IT1
ON (IT.FOBJECTID = IT1.FDEMANDFORMID AND IT.FBILLID = IT1.FDEMANDINTERID AND IT.FBILLDETAILID = IT1.FDEMANDENTRYID
    AND IT.FOBJECTID = IT1.FSRCFORMID AND IT.FBILLID = IT1.FSRCINTERID AND IT.FBILLDETAILID = IT1.FSRCENTRYID
   )
WHEN MATCHED THEN 
UPDATE SET IT.FLINKID = IT1.FID ",
                    tmpDataCount,
                    tmpDataTable);
            sqlARRAY.Add(new SqlObject(querySql, new List<SqlParam>()));

            // 保存各条需求关系的备注信息
            querySql = string.Format(@"MERGE INTO T_PLN_RESERVELINK IT 
USING (SELECT /*+ cardinality(T1 {0})*/ T1.FLINKID FID,MAX(ISNULL(T1.FREQUESTNOTE,T2.FREMARK)) FREMARK FROM {1} T1 
INNER JOIN T_PLN_RESERVELINK T2 ON T1.FLINKID = T2.FID GROUP BY T1.FLINKID) IT1
ON (IT.FID = IT1.FID)
WHEN MATCHED THEN 
UPDATE SET IT.FREMARK = IT1.FREMARK ",
                    tmpDataCount,
                    tmpDataTable);
            // A request note from the temp rows replaces the head's FREMARK, a null note keeps the
            // current remark through ISNULL, and MAX picks one note when several rows share a
            // head.
            sqlARRAY.Add(new SqlObject(querySql, new List<SqlParam>()));

            DBUtils.ExecuteBatch(ctx, sqlARRAY);
        }
        #endregion

        #region 更新关联信息表体
        /// <summary>
        /// 更新关联信息表体
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tmpDataTable">临时表名称</param>
        /// <param name="tmpDataCount">临时表行数</param>
        private void LockUpdateLinkEntryInfo(Context ctx, string tmpDataTable, long tmpDataCount)
        {
            // Finds or creates one reservation entry per temp row, keyed by head FID, inventory
            // row, reserve days and the reserve and release dates (NULL equal to NULL), limited to
            // STK_Inventory entries with FLINKTYPE '4'.
            List<SqlObject> sqlARRAY = new List<SqlObject>();
            // First pass: temp rows that match an existing entry take its FENTRYID as
            // FLINKENTRYID. This statement is only queued here and runs in the batch further down.
            string querySql = string.Format(@"
MERGE /*+ cardinality(IT {0})*/ INTO {1} IT 
USING (SELECT * FROM T_PLN_RESERVELINKENTRY WHERE FSUPPLYINTERID IN (SELECT /*+ cardinality(T1 {0})*/ DISTINCT FINVDETAILID FROM {1} T1)  
          AND FSUPPLYFORMID = 'STK_Inventory' AND FLINKTYPE='4' ) IT1
ON (IT.FLINKID = IT1.FID AND IT.FINVDETAILID = IT1.FSUPPLYINTERID AND IT.FRESERVEDAYS = IT1.FRESERVEDAYS
    AND (IT.FRESERVEDATE = IT1.FRESERVEDATE OR (IT.FRESERVEDATE IS NULL AND IT1.FRESERVEDATE IS NULL))
    AND (IT.FRELEASEDATE = IT1.FRELEASEDATE OR (IT.FRELEASEDATE IS NULL AND IT1.FRELEASEDATE IS NULL))     
   )
WHEN MATCHED THEN 
UPDATE SET IT.FLINKENTRYID = IT1.FENTRYID ",
                         tmpDataCount,
tmpDataTable);
            sqlARRAY.Add(new SqlObject(querySql, new List<SqlParam>()));

            // 存在未关联到预留分录信息的行，需要预先生成新的记录ID
            querySql = string.Format("SELECT COUNT(*) FROM {0} WHERE FLINKENTRYID = 0 ", tmpDataTable);
            List<SqlParam> sqlParams;
            // This count runs immediately while the MERGE above still waits in sqlARRAY, so it
            // sees every row at 0 and may reserve more IDs than needed; the pairing below uses
            // only as many as there are rows still at 0.
            int newCount = DBUtils.ExecuteScalar<int>(ctx, querySql, 0);
            if (newCount > 0)
            {
                IDBService dbService = ServiceHelper.GetService<IDBService>();
                long[] clientIds = dbService.GetSequenceInt64(ctx, "T_PLN_RESERVELINKENTRY", newCount).ToArray();

                if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    // IDs and unlinked temp rows are each numbered by ROW_NUMBER in ascending
                    // order and paired by that number. Example: unlinked rows FID 5 and 9 with IDs
                    // 301, 302 and 303 give 5→301 and 9→302, and 303 stays unused.
                    querySql = string.Format(@"/*dialect*/ 
MERGE INTO {0} IT
USING(
      SELECT T1.FID FLINKENTRYID,T2.FID FROM (SELECT TID.FID, ROW_NUMBER() OVER (ORDER BY TID.FID) AS FSEQ 
                        FROM @FID_udt1 TID) T1
      INNER JOIN (SELECT TIT.FID,ROW_NUMBER() OVER (ORDER BY TIT.FID) AS FSEQ 
            FROM (SELECT FID FROM {0} WHERE FLINKENTRYID = 0) TIT) T2
      ON T1.FSEQ = T2.FSEQ) IT2
  ON (IT.FID = IT2.FID)
WHEN MATCHED THEN 
UPDATE SET IT.FLINKENTRYID = IT2.FLINKENTRYID;", tmpDataTable);
                    sqlParams = new List<SqlParam>();
                    //强类型传参方式
                    SqlParam sqlParam = new SqlParam("@FID", KDDbType.udt_inttable, clientIds);
                    sqlParams.Add(sqlParam);
                    sqlARRAY.Add(new SqlObject(querySql, sqlParams));
                }
                else
                {

                    // Same pairing for the other database, reading the ID array through
                    // table(udt_inttable(...)).
                    querySql = string.Format(@"/*dialect*/ 
MERGE /*+ cardinality(IT {1})*/ INTO {0} IT
USING(
      SELECT T1.FID FLINKENTRYID,T2.FID FROM (SELECT FID, ROW_NUMBER() OVER(ORDER BY FID) AS FSEQ 
                        FROM (SELECT /*+ cardinality(b {2})*/ COLUMN_VALUE AS FID FROM table(udt_inttable(:FID_udt)) b)) T1
       INNER JOIN (SELECT TIT.FID,ROW_NUMBER() OVER (ORDER BY TIT.FID) AS FSEQ 
                        FROM (SELECT /*+ cardinality(TT {1})*/ FID FROM {0} TT WHERE FLINKENTRYID = 0 )TIT ) T2
          ON T1.FSEQ = T2.FSEQ) IT2
  ON (IT.FID = IT2.FID)
WHEN MATCHED THEN 
UPDATE SET IT.FLINKENTRYID = IT2.FLINKENTRYID",
                        tmpDataTable,
                        tmpDataCount,
                        clientIds.Length);
                    sqlParams = new List<SqlParam>();
                    sqlParams.Add(new SqlParam(":FID", KDDbType.udt_inttable, clientIds));
                    sqlARRAY.Add(new SqlObject(querySql, sqlParams));

                }
            }

            // Entries that match a temp row add its base and secondary lock quantities; unmatched
            // rows insert a new entry with the FENTRYID assigned above, link type '4', supply
            // priority 99 and the fixed @SupplyDate.
            querySql = string.Format(@"
MERGE INTO T_PLN_RESERVELINKENTRY IT
USING (SELECT /*+ cardinality(T0 {0})*/ ISNULL(T1.FENTRYID,0) FEXTENTRYID, T0.* FROM {1} T0 LEFT JOIN T_PLN_RESERVELINKENTRY T1 
         ON T0.FLINKID = T1.FID AND T0.FINVDETAILID = T1.FSUPPLYINTERID AND T0.FRESERVEDAYS = T1.FRESERVEDAYS
        AND (T0.FRESERVEDATE = T1.FRESERVEDATE OR (T0.FRESERVEDATE IS NULL AND T1.FRESERVEDATE IS NULL))
        AND (T0.FRELEASEDATE = T1.FRELEASEDATE OR (T0.FRELEASEDATE IS NULL AND T1.FRELEASEDATE IS NULL))
      AND T1.FSUPPLYFORMID = 'STK_Inventory' AND T1.FLINKTYPE='4') IT2
  ON (IT.FENTRYID = IT2.FEXTENTRYID )
WHEN MATCHED THEN 
UPDATE SET IT.FBASEQTY = IT.FBASEQTY + IT2.FBASELOCKQTY,IT.FSECQTY = IT.FSECQTY + IT2.FSECLOCKQTY
WHEN NOT MATCHED THEN
INSERT(FENTRYID,FID,FSUPPLYFORMID,FSUPPLYINTERID,FMATERIALID,FBASEUNITID,FBASEQTY,FISMTO,FLINKTYPE,FSUPPLYORGID,
FBOMID,FSTOCKID,FSTOCKLOCID,FLOT,FLOT_TEXT,FMTONO,FPROJECTNO,FAUXPROPID,FSUPPLYPRIORITY,FSECUNITID,FSECQTY,FDATE,
FRESERVEDATE,FRESERVEDAYS,FRELEASEDATE)
VALUES(IT2.FLINKENTRYID,IT2.FLINKID,'STK_Inventory',IT2.FINVDETAILID,IT2.FMATERIALID,IT2.FBASEUNITID,IT2.FBASELOCKQTY,
IT2.FISMTO,'4',IT2.FSTOCKORGID,IT2.FBOMID,IT2.FSTOCKID,IT2.FSTOCKLOCID,IT2.FLOT,IT2.FLOT_TEXT,IT2.FMTONO,
IT2.FPROJECTNO,IT2.FAUXPROPID,99,IT2.FSECUNITID,IT2.FSECLOCKQTY,@SupplyDate,
IT2.FRESERVEDATE,IT2.FRESERVEDAYS,IT2.FRELEASEDATE)",
tmpDataCount, //临时表的行数
tmpDataTable);//临时表
            // @SupplyDate is a constant shared by every entry this method inserts.
            sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@SupplyDate", KDDbType.DateTime, DateTime.Parse("1993-08-08")));      // 供应日期
            sqlARRAY.Add(new SqlObject(querySql, sqlParams));

            // The first MERGE, the ID pairing and this upsert run in one batch in that order, so
            // the upsert sees the final FLINKENTRYID values.
            DBUtils.ExecuteBatch(ctx, sqlARRAY);
            sqlARRAY.Clear();

            // Relinks temp rows to the entries as they now stand, so FLINKENTRYID points at the
            // entry each row added to or created; the log step writes this value.
            querySql = string.Format(@"
MERGE /*+ cardinality(IT {0})*/ INTO {1} IT 
USING (SELECT * FROM T_PLN_RESERVELINKENTRY WHERE FSUPPLYINTERID IN (SELECT /*+ cardinality(TT {0})*/ DISTINCT FINVDETAILID FROM {1} TT)  
          AND FSUPPLYFORMID = 'STK_Inventory' AND FLINKTYPE='4') IT1
ON (IT.FLINKID = IT1.FID AND IT.FINVDETAILID = IT1.FSUPPLYINTERID AND IT.FRESERVEDAYS = IT1.FRESERVEDAYS
    AND (IT.FRESERVEDATE = IT1.FRESERVEDATE OR (IT.FRESERVEDATE IS NULL AND IT1.FRESERVEDATE IS NULL))
    AND (IT.FRELEASEDATE = IT1.FRELEASEDATE OR (IT.FRELEASEDATE IS NULL AND IT1.FRELEASEDATE IS NULL))
   )
WHEN MATCHED THEN 
UPDATE SET IT.FLINKENTRYID = IT1.FENTRYID ", 
                    tmpDataCount,
                    tmpDataTable);
            sqlParams = new List<SqlParam>();
            sqlARRAY.Add(new SqlObject(querySql, sqlParams));

            // 保存各条供应关系的备注信息
            querySql = string.Format(@"
MERGE INTO T_PLN_RESERVELINKENTRY IT 
USING (SELECT /*+ cardinality(T1 {0})*/ T2.FENTRYID,ISNULL(T1.FSUPPLYNOTE,T2.FREMARK) FREMARK FROM {1} T1 INNER JOIN T_PLN_RESERVELINKENTRY T2 ON T1.FLINKENTRYID = T2.FENTRYID) IT1
ON (IT.FENTRYID = IT1.FENTRYID)
WHEN MATCHED THEN 
UPDATE SET IT.FREMARK = IT1.FREMARK ",
                    tmpDataCount,
                    tmpDataTable);
            // The supply note replaces the entry's FREMARK, keeping the current remark when the
            // note is null.
            sqlARRAY.Add(new SqlObject(querySql, sqlParams));

            DBUtils.ExecuteBatch(ctx, sqlARRAY);
        }
        #endregion

        #region 锁库前检查
        /// <summary>
        /// 锁库前检查
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tmpDataTable">临时表名称</param>
        /// <param name="tmpDataCount">临时表行数</param>
        /// <param name="opType">操作类型</param>
        /// <param name="ignoreOrdercheck">是否忽略订单数量检查</param>
        /// <returns>返回检查结果对象列表</returns>
        private DynamicObjectCollection GetLockStockExceptionInfo(Context ctx, string tmpDataTable, long tmpDataCount, string opType = "Inv", bool ignoreOrdercheck = false)
        {
            // Returns one row per violation with FINVDETAILID, FMATERIALID, FBIZBILLNO, FBILLSEQ
            // and a localized FRESULT text; an empty result means the lock may stand.
            CommonService commonService = new CommonService();
            bool usePLNReserve = commonService.IsUsePLNReserve(ctx);

            #region 库存检查
            // Flags each temp row whose inventory row now has more reserved base quantity than
            // FBASEQTY. Example: FBASEQTY 100, 70 already reserved and 40 locked now sum to 110,
            // so the row is returned. With PLN reservation on, all STK_Inventory entries count;
            // otherwise only FLINKTYPE '4' entries do.
            string invSqlWhere = string.Format(@"SELECT /*+ cardinality(T0 {0})*/ T0.FINVDETAILID, T0.FMATERIALID, T0.FBILLNO AS FBIZBILLNO, T0.FBILLSEQ,'{1}' AS FRESULT FROM 
    {2} T0 WHERE EXISTS(SELECT 1 FROM (SELECT T2.FSUPPLYINTERID AS FINVDETAILID,SUM(T2.FBASEQTY) AS FBASEQTY 
            FROM T_PLN_RESERVELINKENTRY T2 INNER JOIN T_PLN_RESERVELINK T1 ON T2.FID = T1.FID 
            WHERE T2.FSUPPLYINTERID IN (SELECT /*+ cardinality(TT {0})*/ DISTINCT FINVDETAILID FROM {2} TT) AND T2.FSUPPLYFORMID = 'STK_Inventory' 
                 {3} GROUP BY T2.FSUPPLYINTERID ) T5 
        INNER JOIN {4} T6 ON T5.FINVDETAILID = T6.FID WHERE T0.FINVDETAILID = T6.FID AND T5.FBASEQTY > T6.FBASEQTY)",
                                 tmpDataCount,
                                 ResManager.LoadKDString("即时库存不足锁库！", "004001030004840", SubSystemType.SCM),
                                 tmpDataTable,
                                 usePLNReserve ? "" : " AND T2.FLINKTYPE = '4' ", "T_STK_INVENTORY");
            #endregion

            #region 销售订单锁库明细行库存检查
            // Sales-order check: order entries listed in the temp table whose total reserved base
            // quantity exceeds FBASEUNITQTY. It returns ' ' as FINVDETAILID because the problem
            // lies on the order line, and entry IDs are compared as trimmed VARCHAR(36) text.
            string invLockSQLWhere = string.Format(@" UNION ALL SELECT ' ' AS FINVDETAILID, SE.FMATERIALID, SO.FBILLNO AS FBIZBILLNO,SE.FSEQ AS FBILLSEQ,
'{0}' AS FRESULT FROM {1} SE INNER JOIN {2} SO ON SE.FID = SO.FID WHERE EXISTS(SELECT /*+ cardinality(TMP {5})*/ 1 FROM {3} TMP 
            WHERE LTRIM(RTRIM(CONVERT(VARCHAR(36),SE.FENTRYID))) = TMP.FBILLDETAILID)
AND EXISTS(SELECT 1 FROM (SELECT T1.FDEMANDENTRYID, SUM(T2.FBASEQTY) AS FLOCKQTY 
                            FROM T_PLN_RESERVELINK T1 INNER JOIN T_PLN_RESERVELINKENTRY T2 ON T1.FID = T2.FID
                           WHERE T1.FDEMANDENTRYID IN (SELECT /*+ cardinality(TT {5})*/ DISTINCT FBILLDETAILID FROM {3} TT) AND T1.FDEMANDFORMID = 'SAL_SaleOrder' 
                            {4} GROUP BY T1.FDEMANDENTRYID) T3 
            WHERE LTRIM(RTRIM(CONVERT(VARCHAR(36),SE.FENTRYID))) = T3.FDEMANDENTRYID AND SE.FBASEUNITQTY < T3.FLOCKQTY)",
                    ResManager.LoadKDString("预留总数量超出了订单数量", "004001030004843", SubSystemType.SCM),
                    "T_SAL_ORDERENTRY", "T_SAL_ORDER", tmpDataTable,
                    usePLNReserve ? "" : " AND T2.FLINKTYPE = '4' ",
                    tmpDataCount);
            #endregion

            // 暂时只检查库存和销售订单行的库存
            string resultSql = invSqlWhere + (
                        opType.EqualsIgnoreCase("SaleOrder") && !ignoreOrdercheck
                        ? invLockSQLWhere : "");

            // The sales-order check is appended with UNION ALL only for SaleOrder when
            // ignoreOrdercheck is false; both message texts are loaded through ResManager and
            // embedded as literals.
            return DBUtils.ExecuteDynamicObject(ctx, resultSql);
        }
        #endregion

        #region 释放弱预留关系
        /// <summary>
        /// 按库存供应释放弱预留关系
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="lockArgs">锁库参数对象列表</param>
        private void ReleaseWeakReserveBySupply(Context ctx, List<LockStockArgs> lockArgs)
        {
            // Builds one release row per argument, with supply form STK_Inventory, the inventory
            // row ID and the argument's BaseQty, and hands them all to
            // IMFGServiceForSCM.ReleaseWeakSupply in a single call.
            ReserveArgs<ReleaseRowInfo> reserveArgs = new ReserveArgs<ReleaseRowInfo>();
            List<ReleaseRowInfo> releaseRowInfos = new List<ReleaseRowInfo>();
            ReleaseRowInfo r;
            foreach (LockStockArgs lockarg in lockArgs)
            {
                r = new ReleaseRowInfo("STK_Inventory", lockarg.FInvDetailID, "");
                r.BaseQty = lockarg.BaseQty;
                releaseRowInfos.Add(r);
            }
            reserveArgs.SelectRows = releaseRowInfos;

            IxbeNo.BD.Contracts.MFG.IMFGServiceForSCM srv
           = IxbeNo.BD.Contracts.ServiceFactory.GetService<IxbeNo.BD.Contracts.MFG.IMFGServiceForSCM>(ctx);
            srv.ReleaseWeakSupply(ctx, reserveArgs, null);

        }

        #endregion

        #region  addSeorderReserveFlag更新预留分录"预留"
        private void AddSeorderReserveFlag(Context ctx, string tmpDataTable, long tmpDataCount)
        {
            // Sets FRESERVETYPE '3' on each sales-order entry whose FENTRYID appears, through
            // TO_INT, as an FBILLDETAILID in the temp table; entries already at '3' are left
            // untouched.
            string sqlWhere = string.Format(@"UPDATE {0} SET FRESERVETYPE = '3' WHERE FRESERVETYPE <> '3' AND FENTRYID IN (
    SELECT /*+ cardinality(T1 {1})*/ TO_INT(T1.FBILLDETAILID) FBILLDETAILID FROM {2} T1 )", "T_SAL_ORDERENTRY", tmpDataCount, tmpDataTable);
            DBUtils.Execute(ctx, sqlWhere);
        }
        #endregion

        /// <summary>
        /// 更新销售订单行的已锁库数量与是否锁定标志
        /// </summary>
        private void updateLockQtySumAndLockFlag(Context ctx, List<LockStockArgs> lockArgs, int lockType)
        {
            // Collects the distinct BillDetailIDs of the arguments as Int64 and, if any exist,
            // updates those order lines through SaleService.BatchUpdateLockQtyAndLockFlag. Blank
            // IDs are skipped and non-numeric ones throw in Convert.ToInt64.
            if (lockArgs.Count > 0)
            {
                List<long> seOrderEntrys = new List<long>();
                for (int i = 0; i < lockArgs.Count; i++)
                {
                    LockStockArgs la = lockArgs[i];
                    if (!string.IsNullOrWhiteSpace(la.BillDetailID))
                    {
                        long seEntryId = Convert.ToInt64(la.BillDetailID);
                        // Duplicates are dropped, so two locks on one order line refresh that line
                        // only once.
                        if (!seOrderEntrys.Contains(seEntryId))
                        {
                            seOrderEntrys.Add(seEntryId);
                        }
                    }
                }
                if (seOrderEntrys.Count > 0)
                {
                    SaleService saleService = new SaleService();
                    saleService.BatchUpdateLockQtyAndLockFlag(ctx, seOrderEntrys);
                }
            }
        }

        /// <summary>
        /// 写锁库日志
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tmpDataTable">临时表名称</param>
        /// <param name="lockType">锁库来源类型</param>
        /// <param name="operateType">操作类型：Lock_加锁；UnLock_解锁</param>
        private void WriteLockStockLog(Context ctx, string tmpDataTable, string lockType, string operateType)
        {
            // Counting again here lets an empty temp table skip the insert entirely.
            int tmpDataCount = DBUtils.ExecuteScalar<int>(ctx, string.Format("SELECT COUNT(1) FROM {0} ", tmpDataTable), 0);
            if (tmpDataCount <= 0) return;
            string reserveNote = "FREQUESTNOTE,FSUPPLYNOTE";
            string logNote = "FREQUESTNOTE,FSUPPLYNOTE";
            // Lock temp tables carry FREQUESTNOTE and FSUPPLYNOTE while the unlock table carries
            // FUNLOCKNOTE, so the note columns switch with operateType; any value other than
            // 'UnLock' uses the lock notes.
            if (operateType == "UnLock") { reserveNote = "FUNLOCKNOTE"; logNote = "FUNLOCKNOTE"; }
            // One INSERT…SELECT copies every temp row: the temp FID becomes the log FID,
            // FLINKENTRYID fills both FLOCKSTOCKID and FRESERVELINKENTRYID, the temp FBILLNO goes
            // to FBIZBILLNO, and FBILLNO gets ' '.
            string insertSQL = string.Format(@"INSERT INTO {0} (FID,FLOCKTYPE,FOPERATETYPE,FOPERATORID,FOPERATEDATE,FSTOCKORGID,
    FOBJECTID,FBILLTYPEID,FBIZBILLNO,FBILLID,FBILLSEQ,FENTIRYKEY,FBILLDETAILID,FMATERIALID,FBOMID,FMTONO,FPROJECTNO,FAUXPROPID,
    FLOT,FPRODUCEDATE,FEXPIRYDATE,FSTOCKID,FSTOCKLOCID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKSTATUSID,FUNITID,
    FQTY,FBASEUNITID,FBASEQTY,FSECUNITID,FSECQTY,FLOCKSTOCKID,FBILLNO,FRESERVEDATE,FRESERVEDAYS,FRELEASEDATE,FRESERVELINKENTRYID,{1}) 
SELECT FID, @LockType, @OperateType, @OperatorId, @LockDate,FSTOCKORGID,
    FOBJECTID,FBILLTYPEID,FBILLNO,FBILLID,FBILLSEQ,FENTIRYKEY,FBILLDETAILID,FMATERIALID,FBOMID,FMTONO,FPROJECTNO,FAUXPROPID,
    FLOT,FPRODUCEDATE,FEXPIRYDATE,FSTOCKID,FSTOCKLOCID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKSTATUSID,FUNITID,
    FLOCKQTY,FBASEUNITID,FBASELOCKQTY,FSECUNITID,FSECLOCKQTY,FLINKENTRYID,' ',FRESERVEDATE,FRESERVEDAYS,FRELEASEDATE,FLINKENTRYID,{2}
FROM {3} ", "T_STK_LOCKSTOCKLOG", reserveNote, logNote, tmpDataTable);

            List<SqlParam> lockParams = new List<SqlParam>();
            lockParams.Add(new SqlParam("@LockType", KDDbType.AnsiString, lockType));
            lockParams.Add(new SqlParam("@OperateType", KDDbType.AnsiString, operateType));
            lockParams.Add(new SqlParam("@OperatorId", KDDbType.Int64, ctx.UserId));
            ITimeService timeService = ServiceHelper.GetService<ITimeService>();
            lockParams.Add(new SqlParam("@LockDate", KDDbType.DateTime, timeService.GetSystemDateTime(ctx)));  // 操作时间，统一用当前同一时间
            // This must run before the caller drops the temp table it reads.
            DBUtils.Execute(ctx, insertSQL, lockParams);
        }
        #endregion

        #region 查询已锁库的信息
        /// <summary>
        /// 根据长ID查询锁库信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="lockIDs">锁库行Id集合（多个之间使用英文逗号隔开）</param>
        /// <param name="opType">从什么地方锁库：Inv_从明细查询锁库；StockLock_从锁库单修改；SaleOrder_从销售订单修改</param>
        /// <param name="onlyLockData">是否按锁库逻辑处理</param>
        public List<LockStockArgs> GetLockInfoByID(Context ctx, string lockIDs, string opType, bool onlyLockData)
        {
            // Blank IDs or a blank operation type return an empty list without a query.
            List<LockStockArgs> dataList = new List<LockStockArgs>();
            if (string.IsNullOrWhiteSpace(lockIDs) || string.IsNullOrWhiteSpace(opType))
            {
                return dataList;
            }

            CommonService commonService = new CommonService();
            bool usePLNReserve = commonService.IsUsePLNReserve(ctx);

            // 构建各种查询的条件
            string keyField = "TKE.FID";
            string filterString = "0";
            // Picks the key column and its IN list by operation: 'StockLock' matches entry IDs as
            // integers, 'Inv' matches inventory row IDs as quoted text, and 'SaleOrder' matches
            // demand entry IDs as quoted text. Any other value keeps TKE.FID IN (0).
            switch (opType)
            {
                case "StockLock": // 锁库单查询
                    keyField = "TKE.FENTRYID";
                    filterString = BuildInt64InList(lockIDs);
                    break;
                case "Inv":
                    keyField = "TKE.FSUPPLYINTERID";
                    filterString = BuildStringInList(lockIDs);
                    break;
                case "SaleOrder": // 从销售订单修改
                    keyField = "TKH.FDEMANDENTRYID";
                    // Example: '12,34' becomes '12','34'; embedded quotes are doubled before the
                    // values are wrapped.
                    string[] filterKeys = lockIDs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    filterString = string.Join("','", filterKeys.Select(k => k.Replace("'", "''")));
                    filterString = string.Format("'{0}'", filterString);
                    break;
                default:
                    break;
            }

            // 基础资料共享改造适配，此处采用获取基础资料是否共享的函数来做两表是否组织共享的拼接
            bool isBaseShareMat = CommonService.IsBaseDataShare(ctx, "BD_MATERIAL");

            // When materials are not shared, the material join is limited to the inventory row's
            // stock org. For SaleOrder an inner join to T_SAL_ORDER supplies the bill type, so
            // only SAL_SaleOrder demands come back; other types return '' as FBILLTYPEID.
            string dataSql = string.Format(@"SELECT TKE.FID,TKE.FENTRYID,TKH.FDEMANDFORMID, {4} AS FBILLTYPEID,
    ISNULL(TKH.FDEMANDBILLNO,'') AS FBILLNO,TKH.FDEMANDENTRYID,TKE.FSUPPLYINTERID,TV.FMATERIALID,TKE.FSUPPLYORGID,TKE.FBOMID,
    ISNULL(TKE.FMTONO, '') AS FMTONO,ISNULL(TKE.FPROJECTNO,'') AS FPROJECTNO,TKE.FAUXPROPID,TKE.FLOT,TV.FPRODUCEDATE,TV.FEXPIRYDATE,
    TKE.FSTOCKID,TKE.FSTOCKLOCID,TV.FOWNERTYPEID,TV.FOWNERID,
    TV.FKEEPERTYPEID,TV.FKEEPERID,TV.FSTOCKSTATUSID,TMS.FSTOREUNITID,TKE.FBASEUNITID,TKE.FBASEQTY,TKE.FSECUNITID,TKE.FSECQTY,
    TMS.FSTOREURNUM,TMS.FSTOREURNOM,TUS.FPRECISION,TUS.FROUNDTYPE,TKE.FRESERVEDATE,TKE.FRESERVEDAYS,TKE.FRELEASEDATE,
    TKE.FREMARK FSUPPLYNOTE,TKH.FREMARK FREQUESTNOTE
FROM T_PLN_RESERVELINKENTRY TKE INNER JOIN T_PLN_RESERVELINK TKH ON TKE.FID = TKH.FID
INNER JOIN T_STK_INVENTORY TV ON TKE.FSUPPLYINTERID = TV.FID AND TKE.FSUPPLYFORMID = 'STK_Inventory'
INNER JOIN T_BD_MATERIAL TM ON TV.FMATERIALID = TM.FMASTERID {3}
INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID
INNER JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID = TUS.FUNITID
{5} 
WHERE TKE.FSUPPLYFORMID = 'STK_Inventory' {2} AND {0} IN ({1}) ",
           keyField, filterString, onlyLockData || !usePLNReserve ? " AND TKE.FLINKTYPE = '4' " : "",
           isBaseShareMat ? "" : " AND TV.FSTOCKORGID = TM.FUSEORGID ",
           opType == "SaleOrder" ? "ISNULL(TBH.FBILLTYPEID,'')" : "''",
           opType == "SaleOrder" ? "INNER JOIN T_SAL_ORDER TBH ON (TKH.FDEMANDFORMID = 'SAL_SaleOrder' AND TKH.FDEMANDINTERID = LTRIM(RTRIM(CONVERT(VARCHAR(36),TBH.FID)))) " : ""
           );
            using (IDataReader rs = DBUtils.ExecuteReader(ctx, dataSql.ToString()))
            {
                LockStockArgs lockRow;
                decimal baseQty, baseLockQty, precision;
                while (rs.Read())
                {
                    lockRow = new LockStockArgs();
                    // NULL columns map to 0 or '' so every returned args object is fully
                    // populated.
                    lockRow.FID = rs["FID"] is DBNull ? 0 : Convert.ToInt64(rs["FID"]);
                    lockRow.FEntryID = rs["FENTRYID"] is DBNull ? 0 : Convert.ToInt64(rs["FENTRYID"]);
                    lockRow.BillTypeID = rs["FBILLTYPEID"] is DBNull ? "" : Convert.ToString(rs["FBILLTYPEID"]);
                    lockRow.ObjectId = rs["FDEMANDFORMID"] is DBNull ? "" : rs["FDEMANDFORMID"].ToString();
                    lockRow.BillNo = rs["FBILLNO"] is DBNull ? "" : rs["FBILLNO"].ToString();
                    lockRow.StockOrgID = rs["FSUPPLYORGID"] is DBNull ? 0 : Convert.ToInt64(rs["FSUPPLYORGID"]);
                    lockRow.MaterialID = rs["FMATERIALID"] is DBNull ? 0 : Convert.ToInt64(rs["FMATERIALID"]);
                    lockRow.BOMID = rs["FBOMID"] is DBNull ? 0 : Convert.ToInt64(rs["FBOMID"]);
                    lockRow.MtoNo = rs["FMTONO"] is DBNull ? "" : rs["FMTONO"].ToString();
                    lockRow.ProjectNo = rs["FPROJECTNO"] is DBNull ? "" : rs["FPROJECTNO"].ToString();
                    lockRow.AuxPropId = rs["FAUXPROPID"] is DBNull ? 0 : Convert.ToInt64(rs["FAUXPROPID"]);
                    lockRow.Lot = rs["FLOT"] is DBNull ? 0 : Convert.ToInt64(rs["FLOT"]);
                    if (!rs["FPRODUCEDATE"].IsNullOrEmptyOrWhiteSpace())
                    {
                        lockRow.ProduceDate = Convert.ToDateTime(rs["FPRODUCEDATE"]);
                    }
                    if (!rs["FEXPIRYDATE"].IsNullOrEmptyOrWhiteSpace())
                    {
                        lockRow.ExpiryDate = Convert.ToDateTime(rs["FEXPIRYDATE"]);
                    }
                    lockRow.STOCKID = rs["FSTOCKID"] is DBNull ? 0 : Convert.ToInt64(rs["FSTOCKID"]);
                    lockRow.StockLocID = rs["FSTOCKLOCID"] is DBNull ? 0 : Convert.ToInt64(rs["FSTOCKLOCID"]);
                    lockRow.OwnerTypeID = rs["FOWNERTYPEID"] is DBNull ? "" : Convert.ToString(rs["FOWNERTYPEID"]);
                    lockRow.OwnerID = rs["FOWNERID"] is DBNull ? 0 : Convert.ToInt64(rs["FOWNERID"]);
                    lockRow.KeeperTypeID = rs["FKEEPERTYPEID"] is DBNull ? "" : Convert.ToString(rs["FKEEPERTYPEID"]);
                    lockRow.KeeperID = rs["FKEEPERID"] is DBNull ? 0 : Convert.ToInt64(rs["FKEEPERID"]);
                    lockRow.StockStatusID = rs["FSTOCKSTATUSID"] is DBNull ? 0 : Convert.ToInt64(rs["FSTOCKSTATUSID"]);
                    lockRow.BaseUnitID = rs["FBASEUNITID"] is DBNull ? 0 : Convert.ToInt64(rs["FBASEUNITID"]);
                    lockRow.UnitID = rs["FSTOREUNITID"] is DBNull ? 0 : Convert.ToInt64(rs["FSTOREUNITID"]);
                    lockRow.SecUnitID = rs["FSECUNITID"] is DBNull ? 0 : Convert.ToInt64(rs["FSECUNITID"]);
                    // LockBaseQty is the reservation entry's own base quantity, the amount that
                    // entry holds locked.
                    lockRow.LockBaseQty = rs["FBASEQTY"] is DBNull ? 0 : Convert.ToDecimal(rs["FBASEQTY"]);

                    #region 锁库主辅单位换算
                    // Same storage-unit conversion as in GetMaterialList; LockQty is the entry's
                    // locked quantity in storage units.
                    baseQty = lockRow.BaseQty;
                    baseLockQty = lockRow.LockBaseQty;
                    precision = (rs["FPRECISION"] is DBNull) ? 0 : Convert.ToInt32(rs["FPRECISION"]); // 取精度
                    //转换取：基本单位/库存单位转换关系 中的存储单位与基本单位的换算关系
                    if ((!(rs["FSTOREURNUM"] is DBNull))
                        && (!(rs["FSTOREURNOM"] is DBNull))
                        && Convert.ToDecimal(rs["FSTOREURNUM"]) != 0)
                    {
                        baseLockQty = baseLockQty * Convert.ToDecimal(rs["FSTOREURNOM"]) / Convert.ToDecimal(rs["FSTOREURNUM"]); // 计算 锁定关系
                        baseQty = baseQty * Convert.ToDecimal(rs["FSTOREURNOM"]) / Convert.ToDecimal(rs["FSTOREURNUM"]); // 计算 可锁关系

                        // 取舍规则-进阶单位换算保留精度后取舍规则
                        switch (rs["FROUNDTYPE"].ToString())  //取舍规则
                        {
                            case "2":       //只入不舍
                                baseLockQty = MathUtil.Round(baseLockQty, Convert.ToInt32(precision), RoundMode.AwayFromZero);
                                baseQty = MathUtil.Round(baseQty, Convert.ToInt32(precision), RoundMode.AwayFromZero);
                                break;
                            case "3":       //只舍不入
                                baseLockQty = MathUtil.Round(baseLockQty, Convert.ToInt32(precision), RoundMode.ToZero);
                                baseQty = MathUtil.Round(baseQty, Convert.ToInt32(precision), RoundMode.ToZero);
                                break;
                            case "1":       //四舍五入
                            default://四舍五入
                                baseLockQty = MathUtil.Round(baseLockQty, Convert.ToInt32(precision), RoundMode.MidpointFromZero);
                                baseQty = MathUtil.Round(baseQty, Convert.ToInt32(precision), RoundMode.MidpointFromZero);
                                break;
                        }
                    }
                    lockRow.LockQty = baseLockQty;  //锁定关系=基本单位锁定数量*存储单位/基本单位
                    lockRow.Qty = baseQty;  //可锁关系=基本单位的即时库存数量*存储单位/基本单位
                    #endregion

                    lockRow.LockSecQty = rs["FSECQTY"] is DBNull ? 0 : Convert.ToDecimal(rs["FSECQTY"]);
                    // FInvDetailID and BillDetailID, together with FEntryID above, are the fields
                    // CreateUnLockTmpDataTable copies into its temp rows.
                    lockRow.FInvDetailID = rs["FSUPPLYINTERID"] is DBNull ? "" : rs["FSUPPLYINTERID"].ToString();
                    lockRow.BillDetailID = rs["FDEMANDENTRYID"] is DBNull ? "" : rs["FDEMANDENTRYID"].ToString();
                    if (!rs["FRESERVEDATE"].IsNullOrEmptyOrWhiteSpace())
                    {
                        lockRow.ReserveDate = Convert.ToDateTime(rs["FRESERVEDATE"]);
                    }
                    lockRow.ReserveDays = Convert.ToInt32(rs["FRESERVEDAYS"]);
                    if (!rs["FRELEASEDATE"].IsNullOrEmptyOrWhiteSpace())
                    {
                        lockRow.ReLeaseDate = Convert.ToDateTime(rs["FRELEASEDATE"]);
                    }
                    lockRow.SupplyNote = rs["FSUPPLYNOTE"] is DBNull ? "" : rs["FSUPPLYNOTE"].ToString();
                    lockRow.RequestNote = rs["FREQUESTNOTE"] is DBNull ? "" : rs["FREQUESTNOTE"].ToString();
                    dataList.Add(lockRow);
                }
            }

            return dataList;
        }
        #endregion

        #region 是否存在锁库数据 HaveLockInfo
        /// <summary>
        /// 是否存在已锁库的信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="lockIDs">锁库行Id集合（多个之间使用英文逗号隔开）</param>
        /// <param name="opType">操作类型</param>
        public bool HaveLockInfo(Context ctx, string lockIDs, string opType)
        {
            // Builds the same key column and IN list as GetLockInfoByID and counts the matching
            // reservation entries, so any match answers true. Link type '4' is required only when
            // PLN reservation is off.
            if (string.IsNullOrWhiteSpace(lockIDs) || string.IsNullOrWhiteSpace(opType))
            {
                return false;
            }
            CommonService commonService = new CommonService();
            bool usePLNReserve = commonService.IsUsePLNReserve(ctx);

            // 构建各种查询的条件
            string keyField = "TKE.FID";
            string filterString = "0";
            switch (opType)
            {
                case "StockLock":
                    keyField = "TKE.FENTRYID";
                    filterString = BuildInt64InList(lockIDs);
                    break;
                case "Inv":
                    keyField = "TKE.FSUPPLYINTERID";
                    filterString = BuildStringInList(lockIDs);
                    break;
                case "SaleOrder": // 从销售订单修改
                    keyField = "TKH.FDEMANDENTRYID";
                    string[] filterKeys = lockIDs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    filterString = string.Join("','", filterKeys.Select(k => k.Replace("'", "''")));
                    filterString = string.Format("'{0}'", filterString);
                    break;
                default:
                    break;
            }

            string dataSql = string.Format(@"SELECT COUNT(1) FROM T_PLN_RESERVELINKENTRY TKE INNER JOIN T_PLN_RESERVELINK TKH ON TKE.FID = TKH.FID
WHERE TKE.FSUPPLYFORMID = 'STK_Inventory' {0}
AND {1} IN ({2}) ",
                                           usePLNReserve ? "" : "AND TKE.FLINKTYPE = '4' ", keyField, filterString);

            return DBUtils.ExecuteScalar<int>(ctx, dataSql, 0) > 0;
        }
        #endregion

        #region SaveUnLockInfo
        /// <summary>
        /// 保存反锁定信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="argList">锁库行参数集合</param>
        /// <param name="opType">标识从什么地方反锁定：Inv_即时库存从明细查询中反锁定；SaleOrder_销售订单；StockLock_库存锁库单</param>
        public void SaveUnLockInfo(Context ctx, List<LockStockArgs> argList, string opType = "Inv")
        {
            // Same transaction and session-scope frame as SaveLockInfo but with no check step: the
            // temp table is built and enriched, the link rows reduced, the order lines refreshed
            // and the log written, then the table is dropped.
            using (KDTransactionScope trans = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
            {
                using (new SessionScope())
                {
                    // 保存 创建临时表-锁库信息，用于后续反锁定处理的重用
                    string tmpDataTable = this.CreateUnLockTmpDataTable(ctx, argList, opType);
                    long tmpDataCount = DBUtils.ExecuteScalar<long>(ctx, string.Format("SELECT COUNT(1) FROM {0}", tmpDataTable), 0);

                    //递减预留关系表头、表体的锁定数量
                    this.UnLockUpdateLinkInfo(ctx, opType, tmpDataTable, tmpDataCount);
                    // This runs for every operation type, not only SaleOrder; arguments with a
                    // blank BillDetailID are skipped inside.
                    updateLockQtySumAndLockFlag(ctx, argList, 0);

                    //写锁库日志
                    WriteLockStockLog(ctx, tmpDataTable, opType, "UnLock");

                    // 删除本次临时表的信息（后续业务处理完成之后，也会自动会释放）
                    DBUtils.DropSessionTemplateTable(ctx, tmpDataTable);
                }
                // Complete commits every step above together; an exception in any step leaves the
                // scope without Complete.
                trans.Complete();
            }
        }
        #region 创建中间表，用于后续各关联单据的关联处理
        /// <summary>
        /// 创建中间表，用于后续各关联单据的关联处理
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="argList">反锁定参数参数对象列表</param>
        /// <param name="opType">操作类型</param>
        /// <returns>创建反锁定临时表名称</returns>
        private string CreateUnLockTmpDataTable(Context ctx, List<LockStockArgs> argList, string opType)
        {
            // 创建临时表，并在添加字段时无需使用Null约束
            string strExtInfo = @" (FID INT NOT NULL,
                            FLINKENTRYID                INT NOT NULL DEFAULT 0,
                            FLINKID                     INT NOT NULL DEFAULT 0,
                            FINVDETAILID                VARCHAR(36) NOT NULL DEFAULT(''),
                            FOBJECTID                   VARCHAR(50) NOT NULL DEFAULT(''),
                            FBILLTYPEID                 VARCHAR(36) NOT NULL DEFAULT(''),
                            FBILLNO                     VARCHAR(255) NOT NULL DEFAULT(''),
                            FBILLID                     VARCHAR(36) NOT NULL DEFAULT(''),
                            FENTIRYKEY                  VARCHAR(80) NOT NULL DEFAULT(''),
                            FBILLSEQ                    INT NOT NULL DEFAULT 0,
                            FBILLDETAILID               VARCHAR(36) NOT NULL DEFAULT(''),
                            FMATERIALID                 INT NOT NULL DEFAULT 0,
                            FSTOCKORGID                 INT NOT NULL DEFAULT 0,
                            FBOMID                      INT NOT NULL DEFAULT 0,
                            FMTONO                      NVARCHAR(255) NOT NULL DEFAULT(''),
                            FPROJECTNO                  NVARCHAR(80) NOT NULL DEFAULT(''),
                            FAUXPROPID                  INT NOT NULL DEFAULT 0,
                            FLOT                        INT NOT NULL DEFAULT 0,
                            FLOT_TEXT                   VARCHAR(255) NOT NULL DEFAULT(''),
                            FPRODUCEDATE                DATETIME NULL,
                            FEXPIRYDATE                 DATETIME NULL,
                            FSTOCKID                    INT NOT NULL DEFAULT 0,
                            FSTOCKLOCID                 INT NOT NULL DEFAULT 0,
                            FOWNERTYPEID                VARCHAR(36) NOT NULL DEFAULT(''),
                            FOWNERID                    INT NOT NULL DEFAULT 0,
                            FKEEPERTYPEID               VARCHAR(36) NOT NULL DEFAULT(''),
                            FKEEPERID                   INT NOT NULL DEFAULT 0,
                            FSTOCKSTATUSID              INT NOT NULL DEFAULT 0,
                            FUNITID                     INT NOT NULL DEFAULT 0,
                            FLOCKQTY                    DECIMAL(23,10) NOT NULL DEFAULT(0),
                            FBASEUNITID                 INT NOT NULL DEFAULT 0,
                            FBASELOCKQTY                DECIMAL(23,10) NOT NULL DEFAULT(0),
                            FSECUNITID                  INT NOT NULL DEFAULT 0,
                            FSECLOCKQTY                 DECIMAL(23,10) NOT NULL DEFAULT(0),
                            FDEMANDORGID                INT NOT NULL DEFAULT 0,
                            FDEMANDMATERIALID           INT NOT NULL DEFAULT 0,
                            FDEMANDBASEUNITID           INT NOT NULL DEFAULT 0,
                            FDEMANDDATETIME             DATETIME NULL,
                            FISMTO                      CHAR(1) NOT NULL DEFAULT('0'),
                            FRESERVEDATE                DATETIME NULL,
                            FRESERVEDAYS                INT NOT NULL DEFAULT (0),
                            FRELEASEDATE                DATETIME NULL,
                            FUNLOCKNOTE                 NVARCHAR(255)
                         )";

            // Uses the prefix TM_STK_UNLOCKSTK and a FUNLOCKNOTE column in place of the lock
            // notes. Rows start with only the fields the caller supplies, and two MERGEs below
            // fill the rest from the database.
            string tmpDataTable = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_UNLOCKSTK", strExtInfo);

            // 建立数据用的数据集
            DataTable dataTable = new DataTable(tmpDataTable);

            // 添加数据列
            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FID",
                DataType = typeof(long),
                AllowDBNull = false
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FLINKENTRYID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FLINKID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FINVDETAILID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FOBJECTID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 50
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBILLTYPEID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBILLNO",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 255
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBILLID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FENTIRYKEY",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 80
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBILLSEQ",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBILLDETAILID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FMATERIALID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSTOCKORGID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBOMID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FMTONO",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 255
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FPROJECTNO",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 80
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FAUXPROPID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FLOT",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FLOT_TEXT",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 255
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FPRODUCEDATE",
                DataType = typeof(DateTime),
                AllowDBNull = true
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FEXPIRYDATE",
                DataType = typeof(DateTime),
                AllowDBNull = true
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSTOCKID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSTOCKLOCID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FOWNERTYPEID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FOWNERID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FKEEPERTYPEID",
                DataType = typeof(string),
                AllowDBNull = false,
                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ",
                MaxLength = 36
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FKEEPERID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSTOCKSTATUSID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FUNITID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FLOCKQTY",
                DataType = typeof(decimal),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBASEUNITID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FBASELOCKQTY",
                DataType = typeof(decimal),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSECUNITID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FSECLOCKQTY",
                DataType = typeof(decimal),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FDEMANDORGID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FDEMANDMATERIALID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FDEMANDDATETIME",
                DataType = typeof(DateTime),
                AllowDBNull = true
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FISMTO",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FRESERVEDATE",
                DataType = typeof(DateTime),
                AllowDBNull = true
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FRESERVEDAYS",
                DataType = typeof(Int32),
                AllowDBNull = false,
                DefaultValue = 0
            });

            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FRELEASEDATE",
                DataType = typeof(DateTime),
                AllowDBNull = true
            });

            // 附加需要的备注说明信息
            dataTable.Columns.Add(new DataColumn
            {
                ColumnName = "FUNLOCKNOTE",
                DataType = typeof(string),
                AllowDBNull = true,
                MaxLength = 255
            });

            if (argList.Count > 0)
            {
                IDBService dbService = ServiceHelper.GetService<IDBService>();
                int idx = 0;
                // IDs are drawn from the log sequence because WriteLockStockLog copies FID into
                // T_STK_LOCKSTOCKLOG.
                long[] newClientIds = dbService.GetSequenceInt64(ctx, "T_STK_LOCKSTOCKLOG", argList.Count).ToArray();

                foreach (LockStockArgs lockArg in argList)
                {
                    DataRow dr = dataTable.NewRow();
                    dr.BeginEdit();

                    dr["FID"] = newClientIds[idx];
                    // FEntryID is the reservation entry being reduced; the later MERGEs and
                    // UnLockUpdateLinkInfo key on it.
                    dr["FLINKENTRYID"] = lockArg.FEntryID;
                    // FOBJECTID starts as 'STK_Inventory' and is replaced by the head's demand
                    // form in the second MERGE when the entry still has a head.
                    dr["FOBJECTID"] = "STK_Inventory";
                    dr["FINVDETAILID"] = lockArg.FInvDetailID;
                    dr["FBILLDETAILID"] = lockArg.BillDetailID;
                    dr["FLOT"] = lockArg.Lot;
                    // The UnLock quantities fill the lock quantity columns, so
                    // UnLockUpdateLinkInfo subtracts FBASELOCKQTY and FSECLOCKQTY.
                    dr["FLOCKQTY"] = lockArg.UnLockQty;
                    dr["FBASELOCKQTY"] = lockArg.UnLockBaseQty;
                    dr["FSECLOCKQTY"] = lockArg.UnLockSecQty;
                    if (lockArg.ReserveDate.HasValue)
                    {
                        dr["FRESERVEDATE"] = lockArg.ReserveDate;
                    }
                    dr["FRESERVEDAYS"] = lockArg.ReserveDays;
                    if (lockArg.ReLeaseDate.HasValue)
                    {
                        dr["FRELEASEDATE"] = lockArg.ReLeaseDate;
                    }
                    // Bill fields are set only when given; otherwise the column defaults stay and
                    // serve as the ISNULL fallbacks in the second MERGE.
                    if (!string.IsNullOrWhiteSpace(lockArg.BillTypeID))
                    {
                        dr["FBILLTYPEID"] = lockArg.BillTypeID;
                    }
                    if (!string.IsNullOrWhiteSpace(lockArg.BillNo))
                    {
                        dr["FBILLNO"] = lockArg.BillNo;
                    }
                    if (lockArg.BillSEQ > 0)
                    {
                        dr["FBILLSEQ"] = lockArg.BillSEQ;
                    }
                    if (!string.IsNullOrWhiteSpace(lockArg.EntiryKey))
                    {
                        dr["FENTIRYKEY"] = lockArg.EntiryKey;
                    }
                    dr["FUNLOCKNOTE"] = lockArg.UnLockNote;

                    dr.EndEdit();
                    dataTable.Rows.Add(dr);
                    ++idx;
                }
            }

            // Rows are loaded before the indexes and MERGEs, which need them in place.
            DBUtils.BulkInserts(ctx, dataTable);

            // 在临时表中，预先加入本次单据的基本信息，以便释放中间表关联关系
            Guid key = Guid.NewGuid();
            // The FINVDETAILID index serves the inventory MERGE, and the FLINKENTRYID index serves
            // the reservation MERGE that follows.
            string sqlMAT = string.Format(" CREATE INDEX IDX_INV{0} ON {1} ({2}) ", key.ToString("N").Substring(0, 22), tmpDataTable, "FINVDETAILID");
            DBUtils.CreateSessionTemplateTableIndex(ctx, sqlMAT);

            key = Guid.NewGuid();
            sqlMAT = string.Format(" CREATE INDEX IDX_LKE{0} ON {1} ({2}) ", key.ToString("N").Substring(0, 22), tmpDataTable, "FLINKENTRYID");
            DBUtils.CreateSessionTemplateTableIndex(ctx, sqlMAT);

            // Copies org, material, dimensions, owner, keeper, status and units from
            // T_STK_INVENTORY onto each temp row by FINVDETAILID, taking FUNITID from
            // FSTOCKUNITID; rows whose inventory row no longer exists keep their defaults.
            sqlMAT = string.Format(
@"MERGE /*+ cardinality(IT {0})*/  INTO {1} IT 
USING (SELECT TI.FID,TI.FSTOCKORGID,TI.FMATERIALID,TI.FBOMID,TI.FMTONO,TI.FPROJECTNO,TI.FAUXPROPID,TI.FLOT,TI.FPRODUCEDATE,
    TI.FEXPIRYDATE,TI.FSTOCKID,TI.FSTOCKLOCID,TI.FOWNERTYPEID,TI.FOWNERID,TI.FKEEPERTYPEID,TI.FKEEPERID,TI.FSTOCKSTATUSID,
    TI.FSTOCKUNITID,TI.FBASEUNITID,TI.FSECUNITID FROM T_STK_INVENTORY TI ) IT2 
ON (IT.FINVDETAILID = IT2.FID)
WHEN MATCHED THEN UPDATE
SET IT.FSTOCKORGID = IT2.FSTOCKORGID,IT.FMATERIALID = IT2.FMATERIALID,IT.FBOMID = IT2.FBOMID,IT.FMTONO = IT2.FMTONO,
IT.FPROJECTNO = IT2.FPROJECTNO,IT.FAUXPROPID = IT2.FAUXPROPID,IT.FLOT = IT2.FLOT,IT.FPRODUCEDATE = IT2.FPRODUCEDATE,
IT.FEXPIRYDATE = IT2.FEXPIRYDATE,IT.FSTOCKID = IT2.FSTOCKID,IT.FSTOCKLOCID=IT2.FSTOCKLOCID,IT.FOWNERTYPEID=IT2.FOWNERTYPEID,
IT.FOWNERID=IT2.FOWNERID,IT.FKEEPERTYPEID=IT2.FKEEPERTYPEID,IT.FKEEPERID=IT2.FKEEPERID,IT.FSTOCKSTATUSID=IT2.FSTOCKSTATUSID,
IT.FUNITID=IT2.FSTOCKUNITID,IT.FBASEUNITID=IT2.FBASEUNITID,IT.FSECUNITID=IT2.FSECUNITID;",
                    dataTable.Rows.Count,
                    tmpDataTable);
            DBUtils.Execute(ctx, sqlMAT);

            string strCast = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";
            // Fills FLINKID, demand form, bill ID and bill details from the head of each row's
            // entry. The RIGHT JOIN keeps heads whose demand is not a sales order, and for those
            // ISNULL falls back to the temp row's own bill type, number and sequence; FENTIRYKEY
            // is 'FSALEORDERENTRY' only for SAL_SaleOrder demands.
            sqlMAT = string.Format(
@"MERGE /*+ cardinality(IT {0})*/ INTO {1} IT 
USING (SELECT T2.FENTRYID,T1.FID,T1.FDEMANDFORMID,ISNULL(TS.FBILLTYPEID, T0.FBILLTYPEID) AS FBILLTYPEID,ISNULL(TS.FBILLNO, T0.FBILLNO) AS FBILLNO,T1.FDEMANDINTERID,
           ISNULL(TSE.FSEQ, T0.FBILLSEQ) AS FSEQ, CASE WHEN T1.FDEMANDFORMID = 'SAL_SaleOrder' THEN 'FSALEORDERENTRY' ELSE T0.FENTIRYKEY END AS FENTIRYKEY
FROM T_SAL_ORDERENTRY TSE INNER JOIN T_SAL_ORDER TS ON TSE.FID = TS.FID 
RIGHT JOIN T_PLN_RESERVELINK T1 ON T1.FDEMANDENTRYID = LTRIM(RTRIM(CONVERT(VARCHAR(36),TSE.FENTRYID )))
AND T1.FDEMANDFORMID = 'SAL_SaleOrder' INNER JOIN T_PLN_RESERVELINKENTRY T2 ON T1.FID = T2.FID 
INNER JOIN {1} T0 ON T2.FENTRYID = T0.FLINKENTRYID ) IT2
ON (IT.FLINKENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE
SET IT.FLINKID=IT2.FID,IT.FOBJECTID=IT2.FDEMANDFORMID,IT.FBILLTYPEID=IT2.FBILLTYPEID,IT.FBILLNO=IT2.FBILLNO,
IT.FBILLID=IT2.FDEMANDINTERID,IT.FBILLSEQ=IT2.FSEQ,IT.FENTIRYKEY=IT2.FENTIRYKEY;",
                    dataTable.Rows.Count,
                    tmpDataTable,
                    strCast);
                    // This runs immediately, and the FLINKID index below is built over the values
                    // it writes.
                    DBUtils.Execute(ctx, sqlMAT);
                    key = Guid.NewGuid();
                    // FLINKID is indexed only now, after the MERGE above has filled it, for the
                    // head updates in UnLockUpdateLinkInfo.
                    sqlMAT = string.Format(" CREATE INDEX IDX_LK{0} ON {1} ({2}) ", key.ToString("N").Substring(0, 22), tmpDataTable, "FLINKID");
                    DBUtils.CreateSessionTemplateTableIndex(ctx, sqlMAT);

                    return tmpDataTable;
        }
        #endregion
        #region 更新关联信息表
        /// <summary>
        /// 更新关联信息表
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="opType">操作类型</param>
        /// <param name="tmpDataTable">临时表名称</param>
        /// <param name="tmpDataCount">临时表行数</param>
        private void UnLockUpdateLinkInfo(Context ctx, string opType, string tmpDataTable, long tmpDataCount)
        {
            //递减商务定义的预留数量
            //注1：目前反锁定（销售订单取消池锁定）都是需求跟着一个行的库存表体预留行来反锁定的，
            //      所以，需求头对应的表体行中本次汇总的预留数量就是该需求表体行的锁定数量，不存在一个需求行关联了多个供应表体行的情况，
            //      在之后变更了需求中关联的数量时，也只是修改了中间汇总表和需求单据的对应行的数量而已，并不会对多个表体数量修改至不满足本条件。

            List<SqlObject> sqlARRAY = new List<SqlObject>();
            // The five statements run in order in one batch: reduce head demand, delete heads at
            // or below zero, reduce entries, delete entries at or below zero, then delete touched
            // heads that have no entries left.
            List<SqlParam> sqlParams = new List<SqlParam>();
            //递减需求单据的预留数量
            string querySql = string.Format(@"UPDATE T_PLN_RESERVELINK SET (FBASEDEMANDQTY) = (
                SELECT T_PLN_RESERVELINK.FBASEDEMANDQTY - ISNULL(T1.FBASEQTY,0) FROM (
            SELECT /*+ cardinality(TT {0})*/ SUM(FBASELOCKQTY) AS FBASEQTY,FLINKID AS FID FROM {1} TT GROUP BY FLINKID ) T1
                WHERE T_PLN_RESERVELINK.FID = T1.FID)
            WHERE EXISTS(SELECT 1 FROM {1} T2 WHERE T_PLN_RESERVELINK.FID = T2.FLINKID)", tmpDataCount, tmpDataTable);
            // Each head drops by the sum of base quantities unlocked under it. Example: a head
            // demand of 50 with two rows of 30 and 20 on the same FLINKID becomes 0 and is deleted
            // by the next statement.
            sqlARRAY.Add(new SqlObject(querySql, sqlParams));

            //删除需求预留量<=0的记录
            querySql = string.Format(@"DELETE FROM T_PLN_RESERVELINK WHERE FBASEDEMANDQTY <= 0 
            AND EXISTS(SELECT /*+ cardinality(T1 {0})*/ 1 FROM {1} T1 WHERE T_PLN_RESERVELINK.FID = T1.FLINKID)", tmpDataCount, tmpDataTable);
            // Only heads referenced by this unlock are considered for deletion.
            sqlARRAY.Add(new SqlObject(querySql, sqlParams));

            //递减库存表体行的预留数量
            querySql = string.Format(@"MERGE INTO T_PLN_RESERVELINKENTRY IT
USING (SELECT /*+ cardinality(T1 {0})*/ T1.FLINKENTRYID, T1.FBASELOCKQTY,T1.FSECLOCKQTY FROM {1} T1 ) IT2 
ON (IT.FENTRYID  = IT2.FLINKENTRYID)
WHEN MATCHED THEN UPDATE 
SET IT.FBASEQTY = IT.FBASEQTY - IT2.FBASELOCKQTY, IT.FSECQTY = IT.FSECQTY - IT2.FSECLOCKQTY ",
                                tmpDataCount,
                                tmpDataTable);
            // Each entry drops by its row's base and secondary unlock quantities. Example: entry
            // FBASEQTY 40 minus 15 leaves 25 and stays, while minus 40 leaves 0 and the entry is
            // deleted next.
            sqlARRAY.Add(new SqlObject(querySql, sqlParams));

            //删除库存行预留量<=0的记录
            querySql = string.Format(@"DELETE T_PLN_RESERVELINKENTRY WHERE FBASEQTY <= 0 AND EXISTS(SELECT /*+ cardinality(T1 {0})*/ 1 FROM {1} T1 
            WHERE T_PLN_RESERVELINKENTRY.FENTRYID = T1.FLINKENTRYID )", tmpDataCount, tmpDataTable);
            sqlARRAY.Add(new SqlObject(querySql, sqlParams));

            querySql = string.Format(@"DELETE T_PLN_RESERVELINK WHERE EXISTS(SELECT /*+ cardinality(T1 {0})*/ 1 FROM {1} T1 WHERE T_PLN_RESERVELINK.FID = T1.FLINKID ) 
AND NOT EXISTS(SELECT 1 FROM T_PLN_RESERVELINKENTRY WHERE T_PLN_RESERVELINKENTRY.FID = T_PLN_RESERVELINK.FID)", tmpDataCount, tmpDataTable);
            // A head touched here whose entries are all gone is removed even if its demand
            // quantity is still positive.
            sqlARRAY.Add(new SqlObject(querySql, sqlParams));

            DBUtils.ExecuteBatch(ctx, sqlARRAY);
        }
        
        #endregion

        #region ClearSeorderReserveFlag更新预留分录"非预留"
        private void ClearSeorderReserveFlag(Context ctx, string tmpDataTable, long tmpDataCount)
        {
            // Sets FLOCKFLAG '0' on sales-order entries listed in the temp table that no longer
            // have any FLINKTYPE '4' reservation entry supplied from STK_Inventory; lines still
            // holding such an entry keep their flag.
            string sqlWhere = string.Format(@"UPDATE {0} SET FLOCKFLAG = '0' WHERE EXISTS (SELECT /*+ cardinality(T1 {1})*/ 1 FROM {2} T1 
    WHERE LTRIM(RTRIM(CONVERT(VARCHAR(36),{0}.FENTRYID))) = T1.FBILLDETAILID) 
AND NOT EXISTS ( SELECT 1 FROM T_PLN_RESERVELINK T2 INNER JOIN T_PLN_RESERVELINKENTRY T3 ON T2.FID = T3.FID
    WHERE T2.FDEMANDFORMID = 'SAL_SaleOrder' AND LTRIM(RTRIM(CONVERT(VARCHAR(36),{0}.FENTRYID))) = T2.FDEMANDENTRYID 
 AND T3.FLINKTYPE = '4' AND T3.FSUPPLYFORMID = 'STK_Inventory' ) ", "T_SAL_ORDERENTRY", tmpDataCount, tmpDataTable);
            DBUtils.Execute(ctx, sqlWhere);
        }
        #endregion

        #region 业务工具函数
        /// <summary>
        /// 获取字符型的值（如果存在，则返回其值；如果不存在，则返回空值）
        /// </summary>
        /// <param name="dbType">数据库类型</param>
        /// <param name="value">元素的值</param>
        /// <returns>若为空，则返回值为空格或是空字符串；若有值，则返回值</returns>
        private string GetStringValue(DatabaseType dbType, string value)
        {
            // Blank values become '' on SQL Server and ' ' elsewhere, matching the DataTable
            // defaults used for the NOT NULL string columns.
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
            else
            {
                return dbType == DatabaseType.MS_SQL_Server ? "" : " ";
            }
        }

        /// <summary>
        /// 将逗号分隔的ID串转换为IN条件中使用的字符常量列表
        /// </summary>
        private static string BuildStringInList(string ids)
        {
            // Example: " 1001 ,'1002',," gives "'1001','1002'". Items are trimmed of spaces and
            // outer quotes, empties are dropped and inner quotes doubled; when nothing is left the
            // result is "''", so the IN list stays valid and matches only empty text.
            string[] keys = (ids ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] items = keys.Select(k => k.Trim().Trim('\''))
                .Where(k => k.Length > 0)
                .Select(k => "'" + k.Replace("'", "''") + "'")
                .ToArray();
            return items.Length > 0 ? string.Join(",", items) : "''";
        }

        /// <summary>
        /// 将逗号分隔的ID串转换为IN条件中使用的整数列表
        /// </summary>
        private static string BuildInt64InList(string ids)
        {
            // Example: "5, '7'" gives "5,7". Each item must parse as Int64 or Convert throws
            // FormatException; an empty input gives "0".
            string[] keys = (ids ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] items = keys.Select(k => k.Trim().Trim('\''))
                .Where(k => k.Length > 0)
                .Select(k => Convert.ToInt64(k).ToString())
                .ToArray();
            return items.Length > 0 ? string.Join(",", items) : "0";
        }

        /// <summary>
        /// 自动反锁定
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ArgList">锁库参数对象列表</param>
        /// <param name="opType">操作类型</param>
        public void AutoUnLock(Context ctx, List<LockStockArgs> ArgList, string opType)
        {

        }

        /// <summary>
        /// 获取预留分录对应的供应组织
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="reserveEntryIds">预留分录ID集合</param>
        /// <returns>预留分录ID与供应组织ID的对应关系</returns>
        public Dictionary<long, long> GetLockStockOrgInfo(Context ctx, List<long> reserveEntryIds)
        {
            // Null or empty input returns null rather than an empty dictionary.
            if (reserveEntryIds == null || reserveEntryIds.Count < 1)
            {
                return null;
            }

            string sql = "SELECT FENTRYID,FSUPPLYORGID FROM T_PLN_RESERVELINKENTRY WHERE FENTRYID IN (SELECT T2.FID FROM table(fn_StrSplit(@FID, ',', 1)) T2)";
            // Duplicates are removed before the IDs go in as one integer-table parameter.
            SqlParam entryIdParam = new SqlParam("@FID", KDDbType.udt_inttable, reserveEntryIds.Distinct().ToArray());
            Dictionary<long, long> orgInfo = new Dictionary<long, long>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, entryIdParam))
            {
                while (reader.Read())
                {
                    // Maps each reservation entry FENTRYID to its FSUPPLYORGID; IDs without an
                    // entry are simply absent from the result.
                    orgInfo[Convert.ToInt64(reader[0])] = Convert.ToInt64(reader[1]);
                }
                reader.Close();
            }
            return orgInfo;
        }

        /// <summary>
        /// 将反锁定参数写入临时表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ArgList">锁库参数对象列表</param>
        /// <param name="opType">操作类型</param>
        /// <param name="tmpTableName">临时表名称</param>
        private void InitTempTable(Context ctx, List<LockStockArgs> ArgList, string opType, string tmpTableName)
        {
            // Builds one parameterised INSERT per argument into the table named by tmpTableName,
            // whose columns match CreateTempTable, with FOBJECTID set to opType and both dates cut
            // to their date part.
            List<SqlObject> sqlList = new List<SqlObject>();
            foreach (LockStockArgs argument in ArgList)
            {
                List<SqlParam> sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@FOBJECTID", DbType.AnsiString, opType));
                sqlParams.Add(new SqlParam("@FBILLDETAILID", DbType.Int64, argument.BillDetailID));
                sqlParams.Add(new SqlParam("@MaterialID", DbType.Int64, argument.MaterialID));
                sqlParams.Add(new SqlParam("@StockOrgID", DbType.Int64, argument.StockOrgID));
                sqlParams.Add(new SqlParam("@KeeperTypeID", DbType.String, argument.KeeperTypeID));
                sqlParams.Add(new SqlParam("@KeeperID", DbType.Int64, argument.KeeperID));
                sqlParams.Add(new SqlParam("@OwnerTypeID", DbType.String, argument.OwnerTypeID));
                sqlParams.Add(new SqlParam("@OwnerID", DbType.Int64, argument.OwnerID));
                sqlParams.Add(new SqlParam("@STOCKID", DbType.Int64, argument.STOCKID));
                sqlParams.Add(new SqlParam("@StockStatusID", DbType.Int64, argument.StockStatusID));
                sqlParams.Add(new SqlParam("@BOMID", DbType.Int64, argument.BOMID));
                sqlParams.Add(new SqlParam("@BaseUnitID", DbType.Int64, argument.BaseUnitID));
                sqlParams.Add(new SqlParam("@UnitID", DbType.Int64, argument.UnitID));
                sqlParams.Add(new SqlParam("@SecUnitID", DbType.Int64, argument.SecUnitID));
                sqlParams.Add(new SqlParam("@StockPlaceID", DbType.Int64, argument.StockLocID));
                sqlParams.Add(new SqlParam("@AuxpropertyID", DbType.Int64, argument.AuxPropId));
                sqlParams.Add(new SqlParam("@Lot", DbType.Int64, argument.Lot));
                sqlParams.Add(new SqlParam("@ProduceDate", DbType.DateTime,
                    argument.ProduceDate.HasValue ? (DateTime?)argument.ProduceDate.Value.Date : argument.ProduceDate));
                sqlParams.Add(new SqlParam("@ExpiryDate", DbType.DateTime,
                    argument.ExpiryDate.HasValue ? (DateTime?)argument.ExpiryDate.Value.Date : argument.ExpiryDate));
                sqlParams.Add(new SqlParam("@UnLockQty", DbType.Decimal, argument.UnLockQty));
                sqlParams.Add(new SqlParam("@UnLockBaseQty", DbType.Decimal, argument.UnLockBaseQty));
                sqlParams.Add(new SqlParam("@UnLockSecQty", DbType.Decimal, argument.UnLockSecQty));

                string insertSql = string.Format(@"
    INSERT INTO {0} (FOBJECTID, FBILLDETAILID, FMaterialID, FStockOrgID, FKeeperTypeID, FKeeperID, FOwnerTypeID, FOwnerID,
        FSTOCKID, FStockStatusID, FBOMID, FBaseUnitID, FUnitID, FSecUnitID, FStockPlaceID, FAuxpropertyID, FLot,
        FProduceDate, FExpiryDate, FUnLockQty, FUnLockBaseQty, FUnLockSecQty)
    VALUES (@FOBJECTID, @FBILLDETAILID, @MaterialID, @StockOrgID, @KeeperTypeID, @KeeperID, @OwnerTypeID, @OwnerID,
        @STOCKID, @StockStatusID, @BOMID, @BaseUnitID, @UnitID, @SecUnitID, @StockPlaceID, @AuxpropertyID, @Lot,
        @ProduceDate, @ExpiryDate, @UnLockQty, @UnLockBaseQty, @UnLockSecQty)
", tmpTableName);
                sqlList.Add(new SqlObject(insertSql, sqlParams));
            }

            // The Suppress option keeps this batch out of any ambient transaction.
            using (KDTransactionScope scope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.ExecuteBatch(ctx, sqlList);
                scope.Complete();
            }
        }

        /// <summary>
        /// 创建反锁定用的临时表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tmpTableName">临时表名称</param>
        private void CreateTempTable(Context ctx, string tmpTableName)
        {
            // Creates the table with columns in the order InitTempTable inserts them; every column
            // allows NULL.
            string createSql = string.Format(@"
    CREATE TABLE {0}
    (
        FOBJECTID VARCHAR(100),
        FBILLDETAILID INT,
        FMaterialID INT,
        FStockOrgID INT,
        FKeeperTypeID VARCHAR(50),
        FKeeperID INT,
        FOwnerTypeID VARCHAR(50),
        FOwnerID INT,
        FSTOCKID INT,
        FStockStatusID INT,
        FBOMID INT,
        FBaseUnitID INT,
        FUnitID INT,
        FSecUnitID INT,
        FStockPlaceID INT,
        FAuxpropertyID INT,
        FLot INT,
        FProduceDate DATETIME,
        FExpiryDate DATETIME,
        FUnLockQty DECIMAL(23,10),
        FUnLockBaseQty DECIMAL(23,10),
        FUnLockSecQty DECIMAL(23,10) 
    )
", tmpTableName);
            // The DDL also runs under a Suppress scope, outside any ambient transaction.
            using (KDTransactionScope scope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(ctx, createSql);
                scope.Complete();
            }
        }

        /// <summary>
        /// 判断操作类型是否为销售订单
        /// </summary>
        /// <param name="opType">操作类型</param>
        private bool CheckType(string opType)
        {
            // The comparison ignores case, so 'SAL_SALEORDER' also gives true, while any other
            // text gives false.
            if (opType.EqualsIgnoreCase("Sal_SaleOrder"))
            {
                return true;
            }
            return false;
        }
        #endregion
        #endregion

        /// <summary>
        /// 弹性辅助属性字段信息
        /// </summary>
        private class AuxFlexProperty
        {
            /// <summary>
            /// Id is the flex property FID as text, FieldName is the ITAUX column 'FF' + Id, and
            /// FieldKey is the property name read from the aux object.
            /// </summary>
            public string Id;
            public string FieldName;
            public string FieldKey;
        }
    }
}
