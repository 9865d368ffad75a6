/*
 * Keeps supply catalog entries in T_PUR_CATALOGENTRY in step with aggregated purchase statistics,
 * and saves price-list bills through the platform save service. ExistRecord looks up active
 * entries by purchase org, material, supplier and supply type and reports a single entry id per
 * key. UpdateRecord builds an incremental UPDATE for one existing entry. The row-building
 * ResetRecord and AddRecord overloads each append one row to a DataTable, and the DataTable-only
 * overloads write every queued row in one batch. Item quantities pass through GetUnitConvert with
 * a shared rate dictionary before they are stored in purchase units.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.Contracts;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.Core.BD;
using System.Transactions;
using IxbeNo.SCM.Core.PUR;
using IxbeNo.Core.SCM.PUR;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls



namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService : IPurchaseService
    {
        #region 价目表更新加载函数
        /// <summary>
        /// Builds an UPDATE for the catalog entry with the given entryid but does not run it; the
        /// returned SqlObject is run elsewhere. The four cumulative totals are added to the stored
        /// values, while every other field is overwritten with this item's values.
        /// </summary>
        private SqlObject UpdateRecord(Context ctx, long entryid, SupplyStatisticalData item, SupplyStatisticalData outExistRecord ,Dictionary<UnitConvertRateKey, UnitConvert> unitConvertRates)
        {
            // Gets the conversion between the item's base unit and the unit already stored on the
            // existing entry, so the quantity added to FALLORDERQTY is in the same unit as the
            // total it joins.
            UnitConvert unitConvert = GetUnitConvert(ctx, item.MaterialId, item.BaseUnitId, outExistRecord.UnitId, unitConvertRates);

            // For example, if 1 stored unit equals 10 base units, an AllBaseOrderQty of 50 would
            // add 5 to FALLORDERQTY; the raw 50 is added separately to FALLBASEORDERQTY.
            decimal  ExistAllBaseOrderQty = unitConvert.ConvertQty(item.AllBaseOrderQty, "");
            // Both stay zero, so every update resets FMINORDERQTY and FMAXORDERQTY to 0, while the
            // base-unit min and max come from the item.
            decimal maxBaseOrderQty = new decimal(0);
            decimal minBaseOrderQty = new decimal(0);
            // FORDERNUM is replaced by item.OrderNum, and the same value is also added to
            // FALLORDERNUM. The WHERE on FENTRYID limits the statement to a single entry.
            string sql = @" UPDATE T_PUR_CATALOGENTRY
   SET FORDERNUM = @FORDERNUM
      ,FMINORDERQTY = @FMINORDERQTY
      ,FMAXORDERQTY = @FMAXORDERQTY      
      ,FALLORDERQTY =FALLORDERQTY+ @FALLORDERQTY
      ,FALLORDERAMOUNT =FALLORDERAMOUNT+ @FALLORDERAMOUNT
      ,FALLORDERNUM =FALLORDERNUM+ @FALLORDERNUM
      ,FFIRSTORDERDATE = @FFIRSTORDERDATE
      ,FRECENTORDERDATE = @FRECENTORDERDATE
      ,FRECENTORDERNO = @FRECENTORDERNO
      ,FMAXBASEORDERQTY = @FMAXBASEORDERQTY
      ,FMINBASEORDERQTY = @FMINBASEORDERQTY
      ,FSUPMATID=@FSUPMATID
      ,FSUPMATNAME=@FSUPMATNAME
      ,FALLBASEORDERQTY =FALLBASEORDERQTY+ @FALLBASEORDERQTY
 WHERE FENTRYID = @FENTRYID ";
            DateTime ffirstorderdate;
            // An existing date at or before 1800-01-01 counts as unset. Otherwise the earlier of
            // the two dates is kept, so a batch with a later first order never moves the
            // first-order date forward.
            if (outExistRecord.FirstOrderDate!=null
                && outExistRecord.FirstOrderDate>new DateTime(1800,1,1)
                )
            {
                // If item.FirstOrderDate is null, the lifted comparison is false and the existing
                // date is kept.
                ffirstorderdate= item.FirstOrderDate < outExistRecord.FirstOrderDate ? item.FirstOrderDate.Value : outExistRecord.FirstOrderDate.Value;
            }
            else
            {
                // This branch requires item.FirstOrderDate to have a value, because .Value throws
                // on null.
                ffirstorderdate = item.FirstOrderDate.Value;
            }
            // FALLORDERQTY receives the converted quantity, but the MAX, MIN and ALL base-unit
            // parameters pass the item's base-unit figures unconverted.
            List<SqlParam> listParam = new List<SqlParam>() {
                            new SqlParam("@FORDERNUM", DbType.Decimal, item.OrderNum),
                            new SqlParam("@FMINORDERQTY", DbType.Decimal, minBaseOrderQty),
                            new SqlParam("@FMAXORDERQTY", DbType.Decimal, maxBaseOrderQty),
                            new SqlParam("@FALLORDERQTY", DbType.Decimal, ExistAllBaseOrderQty),
                            new SqlParam("@FALLORDERAMOUNT", DbType.Decimal, item.AllOrderAmount),
                            new SqlParam("@FALLORDERNUM", DbType.Decimal,item.OrderNum),
                            new SqlParam("@FFIRSTORDERDATE", DbType.DateTime, ffirstorderdate),
                            new SqlParam("@FRECENTORDERDATE", DbType.DateTime, item.RecentOrderDate),
                            new SqlParam("@FRECENTORDERNO", DbType.String, item.RecentOrderNo),
                            new SqlParam("@FMAXBASEORDERQTY", DbType.Decimal, item.MaxBaseOrderQty),
                            new SqlParam("@FMINBASEORDERQTY", DbType.Decimal, item.MinBaseOrderQty),
                            new SqlParam("@FALLBASEORDERQTY", DbType.Decimal, item.AllBaseOrderQty),
                            new SqlParam("@FSUPMATID", DbType.String, item.SupMatNo),
                            new SqlParam("@FSUPMATNAME", DbType.String, item.SupMatName),
                            new SqlParam("@FENTRYID", DbType.Int64, entryid)
                        };
            return new SqlObject(sql, listParam);
        }
        /// <summary>
        /// Queues one row that fully overwrites entry entryid when the batch overload below runs.
        /// Unlike UpdateRecord, the cumulative totals are replaced, not added to. The row also
        /// restores the effective date, expiry date and status values to fixed values.
        /// </summary>
        private void ResetRecord(Context ctx, long entryid, SupplyStatisticalData item, DataTable dtResetRecord,
Dictionary<UnitConvertRateKey, UnitConvert> unitConvertRates)
        {
            // On first use, the columns are created with no type, so DataTable stores their values
            // as strings. Their order must match the indexes 0 to 23 assigned below, and their
            // names must match the names read by the batch overload.
            if (dtResetRecord.Columns == null || dtResetRecord.Columns.Count < 1)
            {
                dtResetRecord.Columns.Add("FUNITID");
                dtResetRecord.Columns.Add("FEFFECTIVEDATE");
                dtResetRecord.Columns.Add("FEXPIRYDATE");
                dtResetRecord.Columns.Add("FFORBIDSTATUS");
                dtResetRecord.Columns.Add("FORDERNUM");
                dtResetRecord.Columns.Add("FMINORDERQTY");
                dtResetRecord.Columns.Add("FMAXORDERQTY");
                dtResetRecord.Columns.Add("FETYSUPPLIERID");
                dtResetRecord.Columns.Add("FSUPPLYSTATUS");
                dtResetRecord.Columns.Add("FSUPPLYTYPE");
                dtResetRecord.Columns.Add("FQUOTAORDER");
                dtResetRecord.Columns.Add("FALLORDERQTY");
                dtResetRecord.Columns.Add("FALLORDERAMOUNT");
                dtResetRecord.Columns.Add("FALLORDERNUM");
                dtResetRecord.Columns.Add("FFIRSTORDERDATE");
                dtResetRecord.Columns.Add("FRECENTORDERDATE");
                dtResetRecord.Columns.Add("FRECENTORDERNO");
                dtResetRecord.Columns.Add("FBASEUNITID");
                dtResetRecord.Columns.Add("FMAXBASEORDERQTY");
                dtResetRecord.Columns.Add("FMINBASEORDERQTY");
                dtResetRecord.Columns.Add("FALLBASEORDERQTY");
                dtResetRecord.Columns.Add("FENTRYID");
                dtResetRecord.Columns.Add("FSUPMATID");
                dtResetRecord.Columns.Add("FSUPMATNAME");
            }

            decimal maxBaseOrderQty = new decimal(0);
            decimal minBaseOrderQty = new decimal(0);
            // Here both units come from the item itself, giving the total in the item's purchase
            // unit rather than in a unit that was stored before.
            UnitConvert unitConvert = GetUnitConvert(ctx, item.MaterialId, item.BaseUnitId, item.UnitId, unitConvertRates);

            decimal allBaseOrderQty = unitConvert.ConvertQty(item.AllBaseOrderQty, "");

            // The effective date is the date part of the server's system time, so the entry
            // becomes effective from today.
            DateTime timeNow = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            DataRow dritem = dtResetRecord.NewRow();
            dritem[0] = item.UnitId;
            dritem[1] = timeNow.Date;
            // A fixed far-future expiry keeps the reset entry open-ended.
            dritem[2] = new DateTime(2100, 1, 1);
            // Setting the forbid status to "A" keeps the row visible to ExistRecord, which filters
            // on FFORBIDSTATUS = 'A'.
            dritem[3] = "A";
            dritem[4] = item.OrderNum;
            // Both values are zero, so FMINORDERQTY and FMAXORDERQTY end up as 0.
            dritem[5] = maxBaseOrderQty;
            dritem[6] = minBaseOrderQty;
            dritem[7] = item.Supplierid;
            dritem[8] = "A";
            dritem[9] = item.SupplyType;
            // FQUOTAORDER is always reset to 1.
            dritem[10] = 1;
            dritem[11] = allBaseOrderQty;
            dritem[12] = item.AllOrderAmount;
            dritem[13] = item.OrderNum;
            dritem[14] = item.FirstOrderDate;
            dritem[15] = item.RecentOrderDate;
            dritem[16] = item.RecentOrderNo;
            dritem[17] = item.BaseUnitId;
            // The base-unit figures are stored as received; only FALLORDERQTY at index 11 was
            // converted.
            dritem[18] = item.MaxBaseOrderQty;
            dritem[19] = item.MinBaseOrderQty;
            dritem[20] = item.AllBaseOrderQty;
            // FENTRYID is the key of the batch UPDATE's WHERE clause, so it must be the id of an
            // entry that already exists.
            dritem[21] = entryid;
            dritem[22] = item.SupMatNo;
            dritem[23] = item.SupMatName;
            dtResetRecord.Rows.Add(dritem);
        }
        /// <summary>
        /// Writes every queued reset row in one batched UPDATE, matching rows on FENTRYID. The
        /// table must have been filled by the row-building overload, because the column names below
        /// are read from it.
        /// </summary>
        private void ResetRecord(Context ctx, DataTable dtResetRecord)
        {
            // An empty table returns without touching the database. This covers a batch that had
            // nothing to reset and whose columns were never created.
            if (dtResetRecord.Rows.Count < 1)
                return;
            DataTable dataTable = dtResetRecord;
            // Each AddSetExpression pairs a target field with the same-named DataTable column and
            // a database type; the types here govern how the string-typed cells are sent.
            BatchSqlParam parm = new BatchSqlParam("T_PUR_CATALOGENTRY", dataTable);
            parm.AddSetExpression("FUNITID", KDDbType.Int64, "FUNITID");
            parm.AddSetExpression("FEFFECTIVEDATE", KDDbType.DateTime, "FEFFECTIVEDATE");
            parm.AddSetExpression("FEXPIRYDATE", KDDbType.DateTime, "FEXPIRYDATE");
            parm.AddSetExpression("FFORBIDSTATUS", KDDbType.AnsiString, "FFORBIDSTATUS");
            parm.AddSetExpression("FORDERNUM", KDDbType.Decimal, "FORDERNUM");
            parm.AddSetExpression("FMINORDERQTY", KDDbType.Decimal, "FMINORDERQTY");
            parm.AddSetExpression("FMAXORDERQTY", KDDbType.Decimal, "FMAXORDERQTY");
            parm.AddSetExpression("FETYSUPPLIERID", KDDbType.Int64, "FETYSUPPLIERID");
            parm.AddSetExpression("FSUPPLYSTATUS", KDDbType.String, "FSUPPLYSTATUS");
            parm.AddSetExpression("FSUPPLYTYPE", KDDbType.String, "FSUPPLYTYPE");
            parm.AddSetExpression("FQUOTAORDER", KDDbType.Int32, "FQUOTAORDER");
            parm.AddSetExpression("FALLORDERQTY", KDDbType.Decimal, "FALLORDERQTY");
            parm.AddSetExpression("FALLORDERAMOUNT", KDDbType.Decimal, "FALLORDERAMOUNT");
            parm.AddSetExpression("FALLORDERNUM", KDDbType.Decimal, "FALLORDERNUM");
            parm.AddSetExpression("FFIRSTORDERDATE", KDDbType.DateTime, "FFIRSTORDERDATE");
            parm.AddSetExpression("FRECENTORDERDATE", KDDbType.DateTime, "FRECENTORDERDATE");
            parm.AddSetExpression("FRECENTORDERNO", KDDbType.String, "FRECENTORDERNO");
            parm.AddSetExpression("FBASEUNITID", KDDbType.Int64, "FBASEUNITID");
            parm.AddSetExpression("FMAXBASEORDERQTY", KDDbType.Decimal, "FMAXBASEORDERQTY");
            parm.AddSetExpression("FMINBASEORDERQTY", KDDbType.Decimal, "FMINBASEORDERQTY");
            parm.AddSetExpression("FALLBASEORDERQTY", KDDbType.Decimal, "FALLBASEORDERQTY");
            parm.AddSetExpression("FSUPMATID", KDDbType.String, "FSUPMATID");
            parm.AddSetExpression("FSUPMATNAME", KDDbType.String, "FSUPMATNAME");
            // FENTRYID is used only for matching, so each row updates at most the one entry it
            // names.
            parm.AddWhereExpression("FENTRYID", KDDbType.Int64, "FENTRYID");
            DBUtils.BatchUpdate(ctx, parm);
        }
        #endregion


        #region 价目表插入逻辑
        /// <summary>
        /// Queues one new catalog entry under the catalog header pk. A fresh FENTRYID is taken from
        /// the table's sequence on every call, which costs one sequence request per item. The row
        /// is not written until the batch overload runs.
        /// </summary>
        private void AddRecord(Context ctx, long pk, SupplyStatisticalData item, DataTable dtAddRecord,
            Dictionary<UnitConvertRateKey, UnitConvert> unitConvertRates)
        {
            // Unlike the reset table, these 27 columns are typed. Their order must match the value
            // indexes 0 to 26 and the parameter names of the INSERT.
            if (dtAddRecord.Columns == null || dtAddRecord.Columns.Count < 1)
            {
                dtAddRecord.Columns.Add("FENTRYID", typeof(int));
                dtAddRecord.Columns.Add("FID", typeof(int));
                dtAddRecord.Columns.Add("FMATERIALID", typeof(int));
                dtAddRecord.Columns.Add("FUNITID", typeof(int));
                dtAddRecord.Columns.Add("FEFFECTIVEDATE", typeof(DateTime));
                dtAddRecord.Columns.Add("FEXPIRYDATE", typeof(DateTime));
                dtAddRecord.Columns.Add("FFORBIDSTATUS", typeof(string));
                dtAddRecord.Columns.Add("FORDERNUM", typeof(decimal));
                dtAddRecord.Columns.Add("FMINORDERQTY", typeof(decimal));
                dtAddRecord.Columns.Add("FMAXORDERQTY", typeof(decimal));
                dtAddRecord.Columns.Add("FETYSUPPLIERID", typeof(int));
                dtAddRecord.Columns.Add("FSUPPLYSTATUS", typeof(string));
                dtAddRecord.Columns.Add("FSUPPLYTYPE", typeof(string));
                dtAddRecord.Columns.Add("FQUOTARATIO", typeof(decimal));
                dtAddRecord.Columns.Add("FQUOTAORDER", typeof(int));
                dtAddRecord.Columns.Add("FALLORDERQTY", typeof(decimal));
                dtAddRecord.Columns.Add("FALLORDERAMOUNT", typeof(decimal));
                dtAddRecord.Columns.Add("FALLORDERNUM", typeof(decimal));
                dtAddRecord.Columns.Add("FFIRSTORDERDATE", typeof(DateTime));
                dtAddRecord.Columns.Add("FRECENTORDERDATE", typeof(DateTime));
                dtAddRecord.Columns.Add("FRECENTORDERNO", typeof(string));
                dtAddRecord.Columns.Add("FBASEUNITID", typeof(int));
                dtAddRecord.Columns.Add("FMAXBASEORDERQTY", typeof(decimal));
                dtAddRecord.Columns.Add("FMINBASEORDERQTY", typeof(decimal));
                dtAddRecord.Columns.Add("FALLBASEORDERQTY", typeof(decimal));
                dtAddRecord.Columns.Add("FSUPMATID", typeof(string));
                dtAddRecord.Columns.Add("FSUPMATNAME", typeof(string));
            }

            decimal maxBaseOrderQty = new decimal(0);
            decimal minBaseOrderQty = new decimal(0);
            decimal allBaseOrderQty = new decimal(0);
            UnitConvert unitConvert = GetUnitConvert(ctx, item.MaterialId, item.BaseUnitId, item.UnitId, unitConvertRates);
            // This converts into the item's own unit, as in ResetRecord.
            allBaseOrderQty = unitConvert.ConvertQty(item.AllBaseOrderQty, "");

            var service = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            // One id is requested, and its first element becomes this row's FENTRYID.
            var pkArray = service.GetSequenceInt32(ctx, "T_PUR_CATALOGENTRY", 1);

            DateTime timeNow = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            DataRow dritem = dtAddRecord.NewRow();
            dritem[0] = pkArray.FirstOrDefault();
            dritem[1] = pk;
            dritem[2] = item.MaterialId;
            dritem[3] = item.UnitId;
            // New entries start effective today, with the same fixed far-future expiry and "A"
            // statuses as reset entries.
            dritem[4] = timeNow.Date;
            dritem[5] = new DateTime(2100, 1, 1);
            dritem[6] = "A";
            dritem[7] = item.OrderNum;
            dritem[8] = maxBaseOrderQty;
            dritem[9] = minBaseOrderQty;
            dritem[10] = item.Supplierid;
            dritem[11] = "A";
            dritem[12] = item.SupplyType;
            // A new entry starts with FQUOTARATIO 0 and FQUOTAORDER 1.
            dritem[13] = 0;
            dritem[14] = 1;
            dritem[15] = allBaseOrderQty;
            dritem[16] = item.AllOrderAmount;
            dritem[17] = item.OrderNum;
            dritem[18] = item.FirstOrderDate;
            dritem[19] = item.RecentOrderDate;
            dritem[20] = item.RecentOrderNo;
            dritem[21] = item.BaseUnitId;
            // The base-unit min, max and total are stored unconverted.
            dritem[22] = item.MaxBaseOrderQty;
            dritem[23] = item.MinBaseOrderQty;
            dritem[24] = item.AllBaseOrderQty;
            dritem[25] = item.SupMatNo;
            dritem[26] = item.SupMatName;
            dtAddRecord.Rows.Add(dritem);
        }
        /// <summary>
        /// Bulk-inserts every queued entry row, then inserts a matching row with the same FENTRYID
        /// and FID into T_PUR_CATALOGENTRY_R. The entry rows are written first, and each entry gets
        /// exactly one companion row.
        /// </summary>
        private void AddRecord(Context ctx,  DataTable dtAddRecord)
        {
            // With no queued rows, nothing is inserted into either table.
            if (dtAddRecord.Rows.Count < 1)
                return;
            DataTable dataTableParent = dtAddRecord;
            // Each @ parameter is filled from the DataTable column of the same name, so the column
            // names in AddRecord must match these names.
            string sqlCatalogentry = @" INSERT INTO T_PUR_CATALOGENTRY(FENTRYID,FID,FMATERIALID,FUNITID,FEFFECTIVEDATE,FEXPIRYDATE,FFORBIDSTATUS,FORDERNUM,FMINORDERQTY,FMAXORDERQTY,FETYSUPPLIERID,FSUPPLYSTATUS,FSUPPLYTYPE,FQUOTARATIO,FQUOTAORDER,FALLORDERQTY,FALLORDERAMOUNT,FALLORDERNUM,FFIRSTORDERDATE,FRECENTORDERDATE,FRECENTORDERNO,FBASEUNITID,FMAXBASEORDERQTY,FMINBASEORDERQTY,FALLBASEORDERQTY,FSUPMATID,FSUPMATNAME)
    VALUES(@FENTRYID,@FID,@FMATERIALID,@FUNITID,@FEFFECTIVEDATE,@FEXPIRYDATE,@FFORBIDSTATUS,@FORDERNUM,@FMINORDERQTY,@FMAXORDERQTY,@FETYSUPPLIERID,@FSUPPLYSTATUS,@FSUPPLYTYPE,@FQUOTARATIO,@FQUOTAORDER,@FALLORDERQTY,@FALLORDERAMOUNT,@FALLORDERNUM,@FFIRSTORDERDATE,@FRECENTORDERDATE,@FRECENTORDERNO,@FBASEUNITID,@FMAXBASEORDERQTY,@FMINBASEORDERQTY,@FALLBASEORDERQTY,@FSUPMATID,@FSUPMATNAME)";

            DBUtils.BulkInserts(ctx, sqlCatalogentry, "", dataTableParent);



            //FENTRYID FID
            DataTable dataTable = new DataTable("T_PUR_CATALOGENTRY_R");
            // The table is always new at this point, so the columns are always added.
            if (dataTable.Columns == null || dataTable.Columns.Count < 1)
            {
                dataTable.Columns.Add("FENTRYID", typeof(int));
                dataTable.Columns.Add("FID", typeof(int));
            }
            foreach (DataRow row in dtAddRecord.Rows)
            {
                DataRow dritem = dataTable.NewRow();
                // Columns 0 and 1 of the entry table hold FENTRYID and FID in that order.
                dritem[0] = Convert.ToInt32(row[0]);
                dritem[1] = Convert.ToInt32(row[1]);
                dataTable.Rows.Add(dritem);
            }
            string sqlCatalogentryr = @" INSERT INTO T_PUR_CATALOGENTRY_R (FENTRYID,FID)
    VALUES (@FENTRYID,@FID)";

            DBUtils.BulkInserts(ctx, sqlCatalogentryr, "", dataTable);
        }
        #endregion
        #region 查找历史记录
        /// <summary>
        /// Batch-looks up active catalog entries for every row of dtExistRecord. That table must
        /// provide purchaseorgid, materialid, supplierid and supplyType columns. A key with no
        /// match is absent from the result. A key with exactly one match gets its entry id and
        /// current figures. A key with several matches gets an entry marked as not found.
        /// </summary>
        private Dictionary<GroupKeyExistRecord, ExistRecordValue> ExistRecord(Context ctx, DataTable dtExistRecord)
        {
            DataTable dataTable = dtExistRecord;
            // T_PUR_CATALOG is aliased "a" and joined to its entries "b" on fid. The purchase org
            // is matched on the header, and the other three keys are matched on the entry.
            BatchSqlParam parm = new BatchSqlParam("T_PUR_CATALOG", dataTable);
            parm.TableAliases = "a";
            parm.AddWhereExpression("purchaseorgid", KDDbType.Int64, "fpurchaseorgid", "a");
            parm.AddWhereExpression("materialid", KDDbType.Int64, "fmaterialid", "b");
            parm.AddWhereExpression("supplierid", KDDbType.Int64, "fetysupplierid", "b");
            parm.AddWhereExpression("supplyType", KDDbType.String, "fsupplyType", "b");
            parm.AddJoinExpression(" inner join T_PUR_CATALOGENTRY b on a.fid = b.fid ");

            string filedlist =
                " a.FPURCHASEORGID,b.FMATERIALID,b.FETYSUPPLIERID,b.FSUPPLYTYPE, b.FUNITID,b.fentryid,b.FMINBASEORDERQTY,b.FMAXBASEORDERQTY,b.FORDERNUM,b.FALLORDERQTY,b.FALLORDERAMOUNT,b.FALLORDERNUM,b.FFIRSTORDERDATE,b.FRECENTORDERDATE,FRECENTORDERNO,b.FSUPMATID,b.FSUPMATNAME ";
            // Only rows where both the header and the entry have FFORBIDSTATUS 'A' are returned.
            DynamicObjectCollection dynamicObjects = DBUtils.ExecuteDynamicObject(ctx, parm, filedlist, " a.FFORBIDSTATUS = 'A' and b.FFORBIDSTATUS = 'A' ");
            // Rows are grouped by the four-part key. Whether two keys merge into one group depends
            // on how GroupKeyExistRecord compares for equality.
            var dynamicGroupType = dynamicObjects.GroupBy(g => new GroupKeyExistRecord()
            {
                purchaseorgid = Convert.ToInt64(g["FPURCHASEORGID"]),
                materialid = Convert.ToInt64(g["FMATERIALID"]),
                supplierid = Convert.ToInt64(g["FETYSUPPLIERID"]),
                supplyType = Convert.ToString(g["FSUPPLYTYPE"])
            }).ToDictionary(d => d.Key);

            Dictionary<GroupKeyExistRecord, ExistRecordValue> tmpExistRecord = new Dictionary<GroupKeyExistRecord, ExistRecordValue>();
            foreach (var typeValue in dynamicGroupType)
            {
                ExistRecordValue exss = new ExistRecordValue();
                // A group always holds at least one row, so this branch means two or more entries.
                // For example, two active entries for the same org, material, supplier and type
                // give Entryid -1 and IsExistRecord false, so neither entry is picked.
                if (typeValue.Value.Count() != 1)
                {
                    exss.Entryid = -1;
                    exss.ExistRecord = null;
                    exss.IsExistRecord = false;
                    tmpExistRecord.Add(typeValue.Key, exss);
                    continue;
                }
                SupplyStatisticalData exs = new SupplyStatisticalData();
                DynamicObject item = typeValue.Value.First();
                exss.Entryid = Convert.ToInt64(item["fentryid"]);
                // This stored unit is the one UpdateRecord converts the added quantity into.
                exs.UnitId = Convert.ToInt64(item["FUNITID"]);
                exs.OrderNum = Convert.ToDecimal(item["FORDERNUM"]);
                exs.AllOrderQty = Convert.ToDecimal(item["FALLORDERQTY"]);
                exs.AllOrderAmount = Convert.ToDecimal(item["FALLORDERAMOUNT"]);
                exs.AllOrderNum = Convert.ToDecimal(item["FALLORDERNUM"]);

                // A database NULL becomes null, so UpdateRecord's first-date check falls back to
                // the item's date.
                if (item["FFIRSTORDERDATE"] != DBNull.Value)
                {
                    exs.FirstOrderDate = Convert.ToDateTime(item["FFIRSTORDERDATE"]);      
                }
                else
                {
                    exs.FirstOrderDate = null;
                }
                if (item["FRECENTORDERDATE"] != DBNull.Value)
                {
                    exs.RecentOrderDate = Convert.ToDateTime(item["FRECENTORDERDATE"]);
                }
                else
                {
                    exs.RecentOrderDate = null;
                }
                exs.RecentOrderNo = Convert.ToString(item["FRECENTORDERNO"]);
                exs.SupMatNo = Convert.ToString(item["FSUPMATID"]);
                exs.SupMatName = Convert.ToString(item["FSUPMATNAME"]);
                exss.ExistRecord = exs;
                exss.IsExistRecord = true;
                tmpExistRecord.Add(typeValue.Key, exss);
            }
            return tmpExistRecord;
        }
        //获取默认结算组织
        public long GetDefaultSettleOrg(Context ctx, long orgid)
        {
            // Finds the related org flagged FISDEFAULT = '1' for orgid, among business relations
            // whose fbrtypeid is 105.
            string sql = @" select top 1 FRELATIONORGID
from t_org_bizrelationEntry
where  FORGID = @FORGID and 
FISDEFAULT = '1' and   fbizrelationid in ( select fbizrelationid from t_org_bizrelation where fbrtypeid =  105 ) ";
            SqlParam[] para =
            {
                new SqlParam("@FORGID", DbType.Int64, orgid)
            };
            // -1 is the fallback value handed to ExecuteScalar for the case where no row is
            // returned.
            return DBUtils.ExecuteScalar<long>(ctx, sql, -1, para);
        }
        #endregion

        /// <summary>
        /// Saves updateBillObj using the business info of the form whose id is passed in fromId.
        /// The save result is not inspected here.
        /// </summary>
        public void TakeReferencePrice(Context ctx,DynamicObject[] changeObj, DynamicObject[] updateBillObj, string fromId) 
        {

                ISaveService saveServer = ServiceHelper.GetService<ISaveService>();
                ISetStatusService setstatus = ServiceFactory.GetSetStatusService(ctx);
                IMetaDataService metaDataService = ServiceHelper.GetService<IMetaDataService>();
                ILogService logService = ServiceHelper.GetService<ILogService>();
                FormMetadata fromFormMeta = (FormMetadata)metaDataService.Load(ctx, fromId, true);
                BusinessInfo fromBusinessInfo = fromFormMeta.BusinessInfo;
                var result1 = saveServer.Save(ctx, fromBusinessInfo, updateBillObj);
            
        }

        /// <summary>
        /// Saves the bills as PUR_PriceCategory documents. On failure it logs and throws, so a
        /// normal return always yields true.
        /// </summary>
        public bool UpdatePriceList(Context ctx, DynamicObject[] updateBillObj)
        {
            ISaveService saveServer = ServiceHelper.GetService<ISaveService>();
            ISetStatusService setstatus = ServiceFactory.GetSetStatusService(ctx);
            IMetaDataService metaDataService = ServiceHelper.GetService<IMetaDataService>();
            ILogService logService = ServiceHelper.GetService<ILogService>();
            FormMetadata formMeta = (FormMetadata)metaDataService.Load(ctx, "PUR_PriceCategory", true);
            BusinessInfo businessInfo = formMeta.BusinessInfo;
            // The business info loaded from PUR_PriceCategory metadata decides how the save
            // service validates and stores the objects.
            IOperationResult result = saveServer.Save(ctx, businessInfo, updateBillObj);
            if (!result.IsSuccess)
            {
                StringBuilder errormsg = new StringBuilder();
                // Operation messages go only into the exception text; only validation errors are
                // also logged.
                foreach (OperateResult opResult in result.OperateResult)
                {
                    errormsg.AppendLine(opResult.Message);
                }
                foreach (var error in result.ValidationErrors)
                {
                    // One log entry is written for each validation error, tagged with the
                    // localized operation name and the PUR_PriceListBatchEdit object type.
                    LogObject logObject = new LogObject()
                    {
                        Description = error.Message,
                        Environment = OperatingEnvironment.Service,
                        OperateName = ResManager.LoadKDString("批改", "005116030004831", SubSystemType.SCM),
                        ObjectTypeId = "PUR_PriceListBatchEdit"
                    };
                    logService.WriteLog(ctx, logObject);
                    errormsg.AppendLine(error.Message);
                }
                // Every collected message, one per line, is appended after the localized failure
                // prefix.
                throw new KDException("", ResManager.LoadKDString("价目表批改操作失败原因:", "005116030004834", SubSystemType.SCM) + errormsg.ToString());
            }
            return result.IsSuccess;
        }
    }
}
