/*
 * Reads inventory detail rows with their related master data, and recomputes the lock and
 * available quantities stored on those rows. GetInventoryDatasExt writes the requested ids into a
 * session temporary table. It then joins the inventory table to material, stock, owner, keeper,
 * BOM, lot and summed reservation rows, and returns the records in the order the ids were given.
 * GetNeedNumberFields and FillDataNumber must receive the same field list: the first adds code
 * columns to the SELECT and the second reads them back. GetSumInventoryDatas queries the summary
 * table through a quoted id list. The update methods refresh quantities with MERGE statements
 * written separately for SQL Server and other databases.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Authentication;
using IxbeNo.Core.SCM.Base;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.ORM;
using System.Linq;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.DataEntity;
using IxbeNo.Core.SCM.STK;


namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 库存服务
    /// </summary>
    public partial class StockInvService : IStockInvService
    {
        /// <summary>
        /// 获取即时库存信息（扩展）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="inventoryIds">库存明细的内码集合</param>
        /// <param name="needNumberFields">返回时需要 物料编码等编码的字段的集合</param>
        /// <param name="queryOrgId">查询业务单元(库存组织)</param>
        /// <returns></returns>
        public IEnumerable<InvQueryRetRecordExt> GetInventoryDatasExt(Context ctx, IEnumerable<string> inventoryIds, IEnumerable<string> needNumberFields, Int64 queryOrgId)
        {
            // Returns null, not an empty list, when no ids are given. Count() enumerates the
            // sequence, so a lazy source is evaluated here and again below.
            if (inventoryIds == null || inventoryIds.Count() <= 0)
            {
                return null;
            }

            if (inventoryIds.Count() == 1)
            {
                // A single id goes to the single-string overload, so no temporary table is built
                // for it.
                return GetInventoryDatasExt(ctx, inventoryIds.ToArray()[0], needNumberFields, queryOrgId);
            }
            CommonService service = new CommonService();

            // When PLN reserve is not in use, the reservation subquery below counts only link type
            // '4'.
            bool isUsePLN = service.IsUsePLNReserve(ctx);
            //临时表结构
            string fidSeqUdtCreate = "(FID VARCHAR(36), FSEQ INT)";

            // The in-memory table mirrors the session table layout declared above, so its rows can
            // be bulk inserted into that table.
            DataTable dt = new DataTable("TM_STK_GETINVDATAIDS");
            DataColumn FID = new DataColumn("FID", typeof(string));
            dt.Columns.Add(FID);
            FID = new DataColumn("FSEQ", typeof(int));
            dt.Columns.Add(FID);
            int index = 0;
            foreach (string id in inventoryIds)
            {
                DataRow newRow = dt.NewRow();
                newRow["FID"] = id;
                // FSEQ is the 0-based position in the input, and ORDER BY TD.FSEQ uses it to
                // return rows in input order. A duplicated id produces two TD rows, so that
                // inventory row is returned once for each occurrence.
                newRow["FSEQ"] = index;
                dt.Rows.Add(newRow);
                index++;
            }

            

            #region 进行sql查询
            List<InvQueryRetRecordExt> lstRet = new List<InvQueryRetRecordExt>();
            using (SessionScope scope = new SessionScope())
            {
                // The returned name is the session table's actual name, used afterwards for the
                // join, the bulk insert, the index and the drop.
                string TableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_GETINVDATAIDS", fidSeqUdtCreate);

                // By default, material, BOM and stock master rows must belong to the inventory
                // row's own stock organization. These strings are passed by ref, so
                // GetBaseDataShareString can replace them.
                string multiOrgqueryStr = " AND TM.FUSEORGID = T1.FSTOCKORGID";
                string multiOrgBomQueryStr = " AND TB.FUSEORGID = T1.FSTOCKORGID";
                string multiOrgStockQueryStr = " AND TSK.FUSEORGID = T1.FSTOCKORGID";

                CommonService.GetBaseDataShareString(ctx, ref multiOrgqueryStr, ref multiOrgBomQueryStr, ref multiOrgStockQueryStr);

                StringBuilder sBuilder = new StringBuilder();
                // index now equals the number of ids, and it is passed as a cardinality hint for
                // the TD join.
                sBuilder.AppendFormat("SELECT /*+ cardinality(TD {0})*/ T1.FSTOCKORGID, T1.FKEEPERTYPEID, ISNULL(TKP.FITEMID,0) AS FKEEPERID, T1.FOWNERTYPEID, ISNULL(TON.FITEMID,0) AS FOWNERID,", index);
                sBuilder.AppendLine("ISNULL(TSK.FSTOCKID,0) AS FSTOCKID, T1.FSTOCKLOCID,ISNULL(TM.FMATERIALID,0) AS FMATERIALID,ISNULL(T1.FMATERIALID,0) AS FMASTERID, ");
                sBuilder.AppendLine("T1.FBASEUNITID, T1.FSECUNITID,T1.FSTOCKUNITID,");
                sBuilder.AppendLine("T1.FID, T1.FAUXPROPID, T1.FSTOCKSTATUSID, T1.FLOT, T1.FMTONO, ISNULL(TB.FID,0) AS FBOMID, T1.FPROJECTNO,");
                sBuilder.AppendLine("ISNULL(TL.FLOTID, 0) AS FLOTID, ISNULL(TL.FNUMBER, '') AS FLOTNUMBER,");
                // When the material's stock setting FISEXPPARTOFLOT is '1', production and expiry
                // dates come from the lot master. Otherwise they come from the inventory row.
                sBuilder.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FPRODUCEDATE ELSE T1.FPRODUCEDATE END AS FPRODUCEDATE,");
                sBuilder.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FEXPIRYDATE ELSE T1.FEXPIRYDATE END AS FEXPIRYDATE,");
                sBuilder.AppendLine(" T1.FBASEQTY, T1.FSECQTY,");
                // TSUB is left joined, so inventory rows with no reservations get 0 lock
                // quantities instead of NULL.
                sBuilder.AppendLine("ISNULL(TSUB.FBASELOCKQTY,0) AS FBASELOCKQTY,");
                sBuilder.AppendLine("ISNULL(TSUB.FSECLOCKQTY,0) AS FSECLOCKQTY ");
                // Optional code columns, each starting with a comma, follow FSECLOCKQTY here. They
                // reference aliases (TM, TON, TKP, TSK, TB) that are joined further down.
                sBuilder.AppendLine(this.GetNeedNumberFields(ctx, needNumberFields));

                #region FROM 条件语句

                sBuilder.AppendFormat(" FROM {0} T1 \n", STKTableName.T_STK_INVENTORY);
                sBuilder.AppendFormat(" INNER JOIN {0} TD ON T1.FID  = TD.FID", TableName);
                // Material, material stock, keeper and owner are inner joins, so an inventory row
                // missing any of them is left out of the result.
                sBuilder.AppendFormat(" INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMASTERID {0} \n", multiOrgqueryStr);
                sBuilder.AppendFormat(" INNER JOIN {0} TMS ON TM.FMATERIALID = TMS.FMATERIALID \n", STKTableName.T_BD_MATERIALSTOCK);
                sBuilder.AppendLine(CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_KEEPER", "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "INNER", false));
                sBuilder.AppendLine(CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_OWNER", "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "INNER", false));
                // BOM and lot are left joins. A missing BOM or lot yields FBOMID 0 or FLOTID 0 and
                // an empty lot number, and the row is kept.
                sBuilder.AppendFormat(" LEFT JOIN T_ENG_BOM TB ON T1.FBOMID = TB.FMASTERID {0} \n", multiOrgBomQueryStr);
                sBuilder.AppendFormat(" LEFT JOIN {0} TL ON T1.FLOT = TL.FMASTERID AND T1.FMATERIALID = TL.FMATERIALID AND T1.FSTOCKORGID = TL.FUSEORGID \n", STKTableName.T_BD_LOTMASTER);
                
                #endregion

                // Sums reserved base and secondary quantities per supplying inventory id, over
                // reservation entries whose supply form is STK_Inventory.
                sBuilder.AppendLine("LEFT JOIN (SELECT TLKE.FSUPPLYINTERID AS FINVENTRYID, SUM(TLKE.FBASEQTY) AS FBASELOCKQTY,");
                sBuilder.AppendLine("                SUM(TLKE.FSECQTY) AS FSECLOCKQTY ");
                sBuilder.AppendLine("             FROM T_PLN_RESERVELINKENTRY TLKE INNER JOIN T_PLN_RESERVELINK TLKH ON TLKE.FID = TLKH.FID");
                sBuilder.AppendFormat("            WHERE TLKE.FSUPPLYFORMID = 'STK_Inventory' {0}",isUsePLN ? "" : " AND TLKE.FLINKTYPE = '4' ");
                sBuilder.AppendLine("            GROUP BY TLKE.FSUPPLYINTERID) TSUB ON T1.FID = TSUB.FINVENTRYID");

                #region params语句
                List<SqlParam> paramList = new List<SqlParam>();
                string query = sBuilder.ToString();
                // With a positive queryOrgId, every "= T1.FSTOCKORGID" in the text built so far,
                // such as the default material and BOM conditions, is rewritten to compare against
                // @OrgId. With 0 or a negative value, each row keeps its own stock organization.
                if (queryOrgId > 0)
                {
                    query = query.Replace("= T1.FSTOCKORGID", "= @OrgId");
                    paramList.Add(new SqlParam("@OrgId", DbType.Int64, queryOrgId));
                }
                #endregion

                #region sort
                // The stock join is appended after the replacement above, so its condition string
                // is not rewritten to @OrgId. Being an inner join, it drops rows whose stock has
                // no matching T_BD_STOCK row.
                query += string.Format(" INNER JOIN T_BD_STOCK TSK ON T1.FSTOCKID = TSK.FMASTERID {0} \n", multiOrgStockQueryStr);
                query += " ORDER BY TD.FSEQ";
                #endregion

                //先把数据插入数据库
                dt.TableName = TableName;
                // The DataTable's name must be the session table's actual name for the bulk insert
                // to target it.
                DBUtils.BulkInserts(ctx, dt);


                //临时表加索引
                fidSeqUdtCreate = string.Format("CREATE INDEX IDX_STK_GETINVDATAIDS ON {0}(FID)", TableName);
                // Indexes FID on the session table, which the TD join matches on.
                DBUtils.CreateSessionTemplateTableIndex(ctx, fidSeqUdtCreate);
                #region 进行sql查询
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, query, paramList))
                {
                    while (reader.Read())
                    {
                        // Rows arrive ordered by FSEQ, so lstRet preserves input order.
                        lstRet.Add(BuildRecordExt(ctx, needNumberFields, reader));
                    }
                    reader.Close();
                }
                #endregion

                // The session table is dropped only on this normal path, inside the session scope.
                DBUtils.DropSessionTemplateTable(ctx, TableName);
            }
            #endregion

            // The result can be an empty list when none of the ids match all the inner joins.
            return lstRet;
        }

        /// <summary>
        /// 获取需要返回需要获取BOM、物料、仓库、保管者和货主NUMBER的语句
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="needNumberFields"></param>
        /// <returns></returns>
        private string GetNeedNumberFields(Context ctx, IEnumerable<string> needNumberFields)
        {
            StringBuilder sBuilder = new StringBuilder();
            // needNumberFields must not be null, because foreach over null throws. Names are
            // matched case-insensitively, and unknown names add nothing. For example,
            // {"fmaterialid","FBOMID"} yields ", TM.FNUMBER AS FMATNUMBER, TB.FNUMBER AS
            // FBOMNUMBER". A repeated name adds its column twice.
            foreach (string item in needNumberFields)
            {
                switch (item.ToUpper())
                {
                    case "FMATERIALID":
                        sBuilder.Append(", TM.FNUMBER AS FMATNUMBER");
                        break;
                    case "FOWNERID":
                        sBuilder.Append(", TON.FNUMBER AS FOWNERNUMBER");
                        break;
                    case "FKEEPERID":
                        sBuilder.Append(", TKP.FNUMBER AS FKEEPERNUMBER");
                        break;
                    case "FSTOCKID":
                        sBuilder.Append(", TSK.FNUMBER AS FSTOCKNUMBER");
                        break;
                    case "FBOMID":
                        sBuilder.Append(", TB.FNUMBER AS FBOMNUMBER");
                        break;
                    default:
                        break;
                }
            }

            return sBuilder.ToString();
        }

        /// <summary>
        /// 构建查询记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="needNumberFields"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        private InvQueryRetRecordExt BuildRecordExt(Context ctx, IEnumerable<string> needNumberFields, IDataReader reader)
        {
            // Maps one reader row. MaterialID is the organization-specific material id from TM,
            // while Material_MasterID is the master id from the inventory row. UnitID comes from
            // FSTOCKUNITID, and LockQty is always 0 while the base and secondary lock quantities
            // come from TSUB.
            InvQueryRetRecordExt retRecord = new InvQueryRetRecordExt
            {
                InventoryID = reader["FID"].ToString(),
                StockOrgID = Convert.ToInt64(reader["FSTOCKORGID"]),
                OwnerTypeID = reader["FOWNERTYPEID"].ToString(),
                OwnerID = Convert.ToInt64(reader["FOWNERID"]),
                KeeperTypeID = reader["FKEEPERTYPEID"].ToString(),
                KeeperID = Convert.ToInt64(reader["FKEEPERID"]),
                MaterialID = Convert.ToInt64(reader["FMATERIALID"]),
                AuxpropertyID = Convert.ToInt64(reader["FAUXPROPID"]),
                StockID = Convert.ToInt64(reader["FSTOCKID"]),
                StockPlaceID = Convert.ToInt64(reader["FSTOCKLOCID"]),
                BOMID = Convert.ToInt64(reader["FBOMID"]),
                ProjectNo = reader["FPROJECTNO"].ToString(),
                MtoNo = reader["FMTONO"].ToString(),
                Lot_Text = reader["FLOTNUMBER"].ToString(),
                Lot = Convert.ToInt64(reader["FLOT"]),
                StockStatusID = Convert.ToInt64(reader["FSTOCKSTATUSID"]),
                ProduceDate = reader["FPRODUCEDATE"] as DateTime?, // 生产日期
                ValidateTo = reader["FEXPIRYDATE"] as DateTime?, // 有效期
                BaseUnitID = Convert.ToInt64(reader["FBASEUNITID"]),
                BaseQty = Convert.ToDecimal(reader["FBASEQTY"]),
                SecUnitID = Convert.ToInt64(reader["FSECUNITID"]),
                SecQty = Convert.ToDecimal(reader["FSECQTY"]),
                UnitID = Convert.ToInt64(reader["FSTOCKUNITID"]),
                LockQty = 0,
                BaseLockQty = Convert.ToDecimal(reader["FBASELOCKQTY"]),
                SecLockQty = Convert.ToDecimal(reader["FSECLOCKQTY"]),
                Material_MasterID = Convert.ToInt64(reader["FMASTERID"])
            };


            // A NULL production date stays null. Otherwise it is set through Convert.ToDateTime.
            if (reader["FPRODUCEDATE"] is DBNull)
            {
                retRecord.ProduceDate = reader["FPRODUCEDATE"] as DateTime?;
            }
            else
            {
                retRecord.ProduceDate = Convert.ToDateTime(reader["FPRODUCEDATE"]);
            }
            // Receives the same list used to build the SELECT, so every code column it reads is
            // present in the reader.
            FillDataNumber(ctx, needNumberFields, retRecord, reader);
            return retRecord;
        }

        /// <summary>
        /// 填充需要的NUMBER
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="needNumberFields"></param>
        /// <param name="retRecord"></param>
        /// <param name="reader"></param>
        private void FillDataNumber(Context ctx, IEnumerable<string> needNumberFields, InvQueryRetRecordExt retRecord, IDataReader reader)
        {
            // Mirrors the switch in GetNeedNumberFields. If it were given a name that was not used
            // to build the query, the reader would have no matching column.
            foreach (string item in needNumberFields)
            {
                switch (item.ToUpper())
                {
                    case "FMATERIALID":
                        // A NULL code, for example from an unmatched left-joined BOM, becomes an
                        // empty string rather than null.
                        retRecord.MaterialNumber = (reader["FMATNUMBER"] is DBNull) ? "" : reader["FMATNUMBER"].ToString();
                        break;
                    case "FOWNERID":
                        retRecord.OwnerNumber = (reader["FOWNERNUMBER"] is DBNull) ? "" : reader["FOWNERNUMBER"].ToString();
                        break;
                    case "FKEEPERID":
                        retRecord.KeeperNumber = (reader["FKEEPERNUMBER"] is DBNull) ? "" : reader["FKEEPERNUMBER"].ToString();
                        break;
                    case "FSTOCKID":
                        retRecord.StockNumber = (reader["FSTOCKNUMBER"] is DBNull) ? "" : reader["FSTOCKNUMBER"].ToString();
                        break;
                    case "FBOMID":
                        retRecord.BomNumber = (reader["FBOMNUMBER"] is DBNull) ? "" : reader["FBOMNUMBER"].ToString();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 获取合计后的库存信息（仅限有保管者、货主和库存状态参与分类的情况）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="inventoryIds">库存明细的内码串（id间有关联，以逗号分隔）</param>
        /// <param name="queryOrgId">查询业务单元(库存组织)</param>
        /// <returns></returns>
        public IEnumerable<InvQueryRetRecord> GetSumInventoryDatas(Context ctx, string inventoryIds, Int64 queryOrgId)
        {
            // Returns null for a null, empty or whitespace-only id string.
            if (string.IsNullOrWhiteSpace(inventoryIds))
            {
                return null;
            }

            // Splits on the literal "','", doubles any remaining single quotes in each piece, and
            // rejoins with "','" so the text fits inside IN ('...'). For example, a','b becomes IN
            // ('a','b'), and x'y becomes 'x''y'.
            string safeIds = string.Join("','", inventoryIds.Split(new string[] { "','" }, StringSplitOptions.None).Select(id => id.Replace("'", "''")));
            // The {0} default lot number is a single space on databases other than SQL Server,
            // because Oracle treats an empty string literal as NULL. The material is left joined,
            // but the inner join to material stock on TM.FMATERIALID still drops rows with no
            // material match. Material and BOM rows match on @OrgId, or on any row when
            // T_META_BASEDATATYPE has strategy type 1 for that base data type.
            string query = string.Format(
@"SELECT T1.FSTOCKORGID, T1.FKEEPERTYPEID, ISNULL(TKP.FITEMID,0) AS FKEEPERID, T1.FOWNERTYPEID, 
ISNULL(TON.FITEMID,0) AS FOWNERID,T1.FSTOCKID, T1.FSTOCKLOCID,ISNULL(TM.FMATERIALID,0) AS FMATERIALID, T1.FBASEUNITID, T1.FSECUNITID,
T1.FID, T1.FAUXPROPID, T1.FSTOCKSTATUSID, T1.FLOT, T1.FMTONO, ISNULL(TB.FID,0) AS FBOMID, T1.FPROJECTNO,ISNULL(TL.FLOTID, 0) AS FLOTID, 
ISNULL(TL.FNUMBER, '{0}') AS FLOTNUMBER,CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FPRODUCEDATE ELSE T1.FPRODUCEDATE END AS FPRODUCEDATE,
CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FEXPIRYDATE ELSE T1.FEXPIRYDATE END AS FEXPIRYDATE,T1.FBASEQTY, T1.FSECQTY 
FROM {1} T1
{2}
{3}
LEFT JOIN {4} TM ON T1.FMATERIALID = TM.FMASTERID AND (TM.FUSEORGID = @OrgId OR 
       EXISTS (SELECT 1 FROM T_META_BASEDATATYPE WHERE FBASEDATATYPEID= 'BD_MATERIAL' AND FSTRATEGYTYPE = 1 ))  
INNER JOIN {5} TMS ON TM.FMATERIALID = TMS.FMATERIALID  
LEFT JOIN {6} TL ON T1.FLOT = TL.FMASTERID AND T1.FMATERIALID = TL.FMATERIALID AND T1.FSTOCKORGID = TL.FUSEORGID 
LEFT JOIN T_ENG_BOM TB ON T1.FBOMID = TB.FMASTERID AND (TB.FUSEORGID = @OrgId  OR 
       EXISTS (SELECT 1 FROM T_META_BASEDATATYPE WHERE FBASEDATATYPEID= 'ENG_BOM' AND FSTRATEGYTYPE = 1 ))
WHERE T1.FID IN ('{7}')",
                    ctx.DatabaseType == DatabaseType.SqlServer ? "" : " ",  //oracle 添加空格
                    STKTableName.T_STK_INVSUMQUERY,
                    CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_OWNER", "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "LEFT", false),
                    CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_KEEPER", "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "LEFT", false),
                    STKTableName.T_BD_MATERIAL,
                    STKTableName.T_BD_MATERIALSTOCK,
                    STKTableName.T_BD_LOTMASTER,
                    safeIds);
            List<SqlParam> paramList = new List<SqlParam>();
            // A positive queryOrgId is bound as @OrgId. Otherwise every @OrgId in the text is
            // replaced by T1.FSTOCKORGID, so each row matches master data from its own
            // organization.
            if (queryOrgId > 0)
            {
                paramList.Add(new SqlParam("@OrgId", DbType.Int64, queryOrgId));
            }
            else
            {
                query = query.Replace("@OrgId", "T1.FSTOCKORGID");
            }

            List<InvQueryRetRecord> lstRet = new List<InvQueryRetRecord>();
            InvQueryRetRecord retRecord = null;
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, query, paramList))
            {
                while (reader.Read())
                {
                    // Unlike the extended query, this one has no reservation join, so all three
                    // lock quantities are set to 0. StockID is taken straight from the summary row
                    // without a stock join.
                    retRecord = new InvQueryRetRecord
                    {
                        InventoryID = reader["FID"].ToString(),
                        StockOrgID = Convert.ToInt64(reader["FSTOCKORGID"]),
                        OwnerTypeID = reader["FOWNERTYPEID"].ToString(),
                        OwnerID = Convert.ToInt64(reader["FOWNERID"]),
                        KeeperTypeID = reader["FKEEPERTYPEID"].ToString(),
                        KeeperID = Convert.ToInt64(reader["FKEEPERID"]),
                        MaterialID = Convert.ToInt64(reader["FMATERIALID"]),
                        AuxpropertyID = Convert.ToInt64(reader["FAUXPROPID"]),
                        StockID = Convert.ToInt64(reader["FSTOCKID"]),
                        StockPlaceID = Convert.ToInt64(reader["FSTOCKLOCID"]),
                        BOMID = Convert.ToInt64(reader["FBOMID"]),
                        ProjectNo = reader["FPROJECTNO"].ToString(),
                        MtoNo = reader["FMTONO"].ToString(),
                        Lot_Text = reader["FLOTNUMBER"].ToString(),
                        Lot = Convert.ToInt64(reader["FLOT"]),
                        StockStatusID = Convert.ToInt64(reader["FSTOCKSTATUSID"]),
                        ProduceDate = reader["FPRODUCEDATE"] as DateTime?, // 生产日期
                        ValidateTo = reader["FEXPIRYDATE"] as DateTime?, // 有效期
                        BaseUnitID = Convert.ToInt64(reader["FBASEUNITID"]),
                        BaseQty = Convert.ToDecimal(reader["FBASEQTY"]),
                        SecUnitID = Convert.ToInt64(reader["FSECUNITID"]),
                        SecQty = Convert.ToDecimal(reader["FSECQTY"]),
                        LockQty = 0,
                        BaseLockQty = 0,
                        SecLockQty = 0
                    };


                    // Keeps a NULL production date as null and converts any other value with
                    // Convert.ToDateTime.
                    if (reader["FPRODUCEDATE"] is DBNull)
                    {
                        retRecord.ProduceDate = reader["FPRODUCEDATE"] as DateTime?;
                    }
                    else
                    {
                        retRecord.ProduceDate = Convert.ToDateTime(reader["FPRODUCEDATE"]);
                    }
                    lstRet.Add(retRecord);
                }
                reader.Close();
            }
            return lstRet;
        }

        /// <summary>
        /// 更新库存锁定等数量信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filters"></param>
        public void UpdateInvLockQtyInfoThruIds(Context ctx, IEnumerable<string> filters)
        {
            // Ids are resolved from the filter strings by GetInventoryDetailIdsByFilter. If none
            // are found, nothing is updated.
            var detailIds = this.GetInventoryDetailIdsByFilter(ctx, filters);
            if (detailIds.Count() < 1)
            {
                return;
            }
            this.UpdateInvLockQtyInfoByIds(ctx, detailIds);
        }

        /// <summary>
        /// 即时库存查询后更新 可用数量等字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filters"></param>
        public void UpdateInvQueryQtyInfoThruIds(Context ctx, IEnumerable<string> filters)
        {
            var detailIds = this.GetInventoryDetailIdsByFilter(ctx, filters);
            if (detailIds.Count() < 1)
            {
                return;
            }
            // Lock and available quantities are refreshed first, then the stock-unit quantities
            // for the same ids.
            this.UpdateInvLockQtyInfoByIds(ctx, detailIds);
            this.UpdateInvStockUnitQtyInfoByIds(ctx, detailIds);
        }

        /// <summary>
        /// 更新库存中锁定等数量信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="invIds"></param>
        public void UpdateInvLockQtyInfoByIds(Context ctx, IEnumerable<string> invIds)
        {
            if (invIds == null || invIds.Count() < 1)
            {
                return;
            }
            // Removes duplicates and blank ids. Every statement below updates only rows whose FID
            // is in this array.
            string[] Numbers = invIds.Distinct().Where(p => !string.IsNullOrWhiteSpace(p)).ToArray();
            if (Numbers == null || Numbers.Length < 1)
            {
                return;
            }
            CommonService service = new CommonService();
            bool isUsePLN = service.IsUsePLNReserve(ctx);
            #region sql脚本

            string querySql = "";
            
            // SQL Server path: the first MERGE resets both lock quantities to 0 and sets available
            // equal to on-hand. The second MERGE then overwrites rows that have reservations.
            if (ctx.DatabaseType == DatabaseType.SqlServer)
            {
                querySql = string.Format(
                    @"/*dialect*/ 
MERGE INTO {0} IT
USING(SELECT TID.FID FROM @FID_udt2 TID) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN 
UPDATE SET IT.FBASELOCKQTY = 0, IT.FSECLOCKQTY = 0, IT.FBASEAVBQTY = IT.FBASEQTY, IT.FSECAVBQTY = IT.FSECQTY ;", STKTableName.T_STK_INVENTORY);
                SqlParam param = new SqlParam("@FID", KDDbType.udt_varchartable, Numbers);
                DBUtils.Execute(ctx, querySql, param);

                // Only reservations with a positive base quantity count. When PLN reserve is off,
                // only link type '4' counts, as in the query above. Rows without any such
                // reservation get no match here and keep the zero lock quantities set above.
                querySql = string.Format(
                @"/*dialect*/ 
MERGE INTO {0} IT
USING(SELECT TKE.FSUPPLYINTERID AS FID,SUM(ISNULL(TKE.FBASEQTY,0)) AS FBASELOCKQTY,SUM(ISNULL(TKE.FSECQTY,0)) AS FSECLOCKQTY 
      FROM T_PLN_RESERVELINKENTRY TKE INNER JOIN (SELECT TID.FID FROM @FID_udt2 TID) T2 
        ON TKE.FSUPPLYINTERID = T2.FID WHERE TKE.FSUPPLYFORMID = 'STK_Inventory' AND TKE.FBASEQTY > 0 {1} 
     GROUP BY TKE.FSUPPLYINTERID) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN 
UPDATE SET 
IT.FBASELOCKQTY = IT2.FBASELOCKQTY,IT.FSECLOCKQTY = IT2.FSECLOCKQTY,
IT.FBASEAVBQTY = IT.FBASEQTY - IT2.FBASELOCKQTY,IT.FSECAVBQTY = IT.FSECQTY - IT2.FSECLOCKQTY;", STKTableName.T_STK_INVENTORY, isUsePLN ? "" : " AND TKE.FLINKTYPE = '4' ");
                DBUtils.Execute(ctx, querySql,param);
                // Returns here so the SQL Server path never runs the statements below.
                return;
            }

            // Other databases: this first MERGE resets only the available quantities, passing the
            // id count as a cardinality hint. Lock quantities are set by the second statement.
            querySql = string.Format(
                @"/*dialect*/ 
MERGE INTO {0} IT
USING(SELECT  /*+ cardinality(b {1})*/ COLUMN_VALUE FID FROM table(udt_varchartable(:FID_udt)) b) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN 
UPDATE SET IT.FBASEAVBQTY = IT.FBASEQTY, IT.FSECAVBQTY = IT.FSECQTY ", STKTableName.T_STK_INVENTORY, Numbers.Length);
            SqlParam oraParam = new SqlParam(":FID", KDDbType.udt_varchartable, Numbers);
            DBUtils.Execute(ctx, querySql, oraParam);

            // The reservation filters sit in the ON clause of a RIGHT JOIN grouped by T2.FID, so
            // every id gets a row. An id with no qualifying reservation sums NVL(NULL,0) to 0,
            // which sets its lock quantities to 0 and its available quantities to on-hand.
            querySql = string.Format(
            @"/*dialect*/ 
MERGE INTO {0} IT
USING(SELECT T2.FID,SUM(NVL(TKE.FBASEQTY,0)) FBASELOCKQTY,SUM(NVL(TKE.FSECQTY,0)) FSECLOCKQTY 
      FROM T_PLN_RESERVELINKENTRY TKE RIGHT JOIN (SELECT  /*+ cardinality(b {1})*/ COLUMN_VALUE FID FROM table(udt_varchartable(:FID_udt)) b) T2 
        ON TKE.FSUPPLYINTERID = T2.FID AND TKE.FSUPPLYFORMID = 'STK_Inventory' AND TKE.FBASEQTY > 0 {2} 
     GROUP BY T2.FID) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
IT.FBASELOCKQTY = IT2.FBASELOCKQTY,IT.FSECLOCKQTY = IT2.FSECLOCKQTY,
IT.FBASEAVBQTY = IT.FBASEQTY - IT2.FBASELOCKQTY,IT.FSECAVBQTY = IT.FSECQTY - IT2.FSECLOCKQTY", STKTableName.T_STK_INVENTORY, Numbers.Length, isUsePLN ? "" : " AND TKE.FLINKTYPE = '4' ");
            // Reuses the same id parameter as the first statement.
            DBUtils.Execute(ctx, querySql, oraParam);
            #endregion
        }
    }
}
