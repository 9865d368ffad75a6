/*
 * Turns one organization's negative-stock rows into a single error object that carries an ErrType
 * and one entry per row. The object's data type is built once by GetErrObjectType and kept in two
 * static fields shared by all callers; the entry type is read only after that call has filled it.
 * Row values go through GetValue and ToDecimal, which treat a missing column and a database null
 * alike. ErrType is the warning only when every row allows negative stock.
 */
using System;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 负库存检查结果：把一个组织的负库存行（StockCloseService.CheckMinusInv 的查询结果）组成错误对象，
    /// { ErrType, Entry[...] }，由关账/结账界面（053 AccountOpenClose 的 FMinusEntry）显示。
    /// </summary>
    public static class CheckInvMinusService
    {
        /// <summary>Every negative row lies in a stock that allows negative stock: only a warning.</summary>
        public const int ErrTypeWarning = 1;

        /// <summary>Some negative row lies in a stock that does not allow negative stock.</summary>
        public const int ErrTypeError = 2;

        private static DynamicObjectType _errType;

        private static DynamicObjectType _entryType;

        /// <summary>
        /// 获取负库存检查的错误信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="minusRows">一个组织的负库存行</param>
        /// <param name="checkLockQty">数量扣除行上的锁库数量（FBASELOCKQTY/FSECLOCKQTY）</param>
        /// <param name="isUsePLNReserve">是否启用计划预留（锁库数量已由调用方的查询按此算出）</param>
        /// <param name="judgeOnly">只判断是否需要处理（调用方按 ErrType 决定是否放行）</param>
        /// <returns>没有负库存行时返回 null</returns>
        public static DynamicObject GetMinusCheckErrInfo(Context ctx, DataRow[] minusRows, bool checkLockQty, bool isUsePLNReserve, bool judgeOnly)
        {
            // No rows gives no object at all, not one with an empty Entry list, so callers must
            // check for null.
            if (minusRows == null || minusRows.Length == 0)
            {
                return null;
            }
            DynamicObjectType errType = GetErrObjectType();
            // _entryType is assigned inside GetErrObjectType together with _errType, so reading it
            // after the call above finds it filled.
            DynamicObjectType entryType = _entryType;
            DynamicObject errObj = new DynamicObject(errType);
            DynamicObjectCollection entrys = (DynamicObjectCollection)errObj["Entry"];

            // One row in a stock that forbids negative stock makes the whole result an error: rows
            // that allow, allow and forbid give ErrTypeError.
            bool allAllowMinus = true;
            foreach (DataRow row in minusRows)
            {
                // Only the exact text "1" allows negative stock; a missing column or null gives
                // null, which Convert.ToString turns into an empty string, so such a row counts as
                // forbidding.
                bool allowMinus = Convert.ToString(GetValue(row, "FALLOWMINUSQTY")) == "1";
                allAllowMinus = allAllowMinus && allowMinus;

                decimal qty = ToDecimal(row, "FBASEINVQTY");
                decimal secQty = ToDecimal(row, "FSECINVQTY");
                // With checkLockQty the locked quantity is subtracted: an inventory of -5 with 3
                // locked shows -8, and missing lock columns subtract 0.
                if (checkLockQty)
                {
                    qty -= ToDecimal(row, "FBASELOCKQTY");
                    secQty -= ToDecimal(row, "FSECLOCKQTY");
                }

                DynamicObject entry = new DynamicObject(entryType);
                // The message follows this row's own setting, while ErrType reflects all rows.
                entry["ErrMessage"] = allowMinus ? "库存数量为负数" : "仓库不允许负库存，库存数量为负数";
                entry["MaterialNumber"] = GetValue(row, "FMATERIALNUMBER");
                entry["MaterialName"] = GetValue(row, "FMATERIALNAME");
                entry["StockName"] = GetValue(row, "FSTOCKNAME");
                // The rows carry the location and auxiliary-property ids only.
                entry["StockLocName"] = IdText(GetValue(row, "FSTOCKLOCID"));
                entry["UnitName"] = GetValue(row, "FBASEUNITNAME");
                entry["Qty"] = qty;
                entry["SecUnitName"] = GetValue(row, "FSECUNITNAME");
                entry["SecQty"] = secQty;
                entry["LotText"] = GetValue(row, "FLOTNUMBER");
                entry["AuxPropName"] = IdText(GetValue(row, "FAUXPROPID"));
                entry["BOMNumber"] = GetValue(row, "FBOMNUMBER");
                entry["MtoNo"] = GetValue(row, "FMTONO");
                entry["ProjectNo"] = GetValue(row, "FPROJECTNO");
                // Dates and other values reach the entry as text from Convert.ToString, since
                // every entry property except Qty and SecQty is registered as a string.
                entry["ProduceDate"] = GetValue(row, "FPRODUCEDATE");
                entry["ExpiryDate"] = GetValue(row, "FEXPIRYDATE");
                entry["StockStatusName"] = GetValue(row, "FSTOCKSTATUS");
                entry["OwnerTypeName"] = GetValue(row, "FOWNERTYPEID");
                entry["OwnerName"] = GetValue(row, "FOWNERNAME");
                entry["KeeperTypeName"] = GetValue(row, "FKEEPERTYPEID");
                entry["KeeperName"] = GetValue(row, "FKEEPERNAME");
                entrys.Add(entry);
            }
            errObj["ErrType"] = allAllowMinus ? ErrTypeWarning : ErrTypeError;
            return errObj;
        }

        private static DynamicObjectType GetErrObjectType()
        {
            // The first caller builds both types under the lock and later callers return the
            // cached one; both fields are assigned only after the types are complete.
            lock (typeof(CheckInvMinusService))
            {
                if (_errType != null)
                {
                    return _errType;
                }
                DynamicObjectType entryType = new DynamicObjectType("STK_InvMinusCheckEntry");
                foreach (string name in new string[] { "ErrMessage", "MaterialNumber", "MaterialName", "StockName", "StockLocName",
                    "UnitName", "SecUnitName", "LotText", "AuxPropName", "BOMNumber", "MtoNo", "ProjectNo", "ProduceDate", "ExpiryDate",
                    "StockStatusName", "OwnerTypeName", "OwnerName", "KeeperTypeName", "KeeperName" })
                {
                    entryType.RegisterSimpleProperty(name, typeof(string));
                }
                // Qty and SecQty default to 0, so a new entry holds numbers before the row's
                // values are written.
                entryType.RegisterSimpleProperty("Qty", typeof(decimal), 0m);
                entryType.RegisterSimpleProperty("SecQty", typeof(decimal), 0m);

                DynamicObjectType errType = new DynamicObjectType("STK_InvMinusCheck");
                errType.RegisterSimpleProperty("ErrType", typeof(int), 0);
                errType.RegisterCollectionProperty("Entry", entryType);
                _entryType = entryType;
                _errType = errType;
            }
            return _errType;
        }

        private static object GetValue(DataRow row, string column)
        {
            // A column absent from the result table yields null rather than an exception, so the
            // query may leave optional columns out.
            if (!row.Table.Columns.Contains(column) || row[column] is DBNull)
            {
                return null;
            }
            return Convert.ToString(row[column]);
        }

        private static string IdText(object id)
        {
            string text = Convert.ToString(id);
            // A zero id and a blank id both show as an empty string, e.g. location id 0 shows
            // nothing; any other id shows as its digits.
            return string.IsNullOrWhiteSpace(text) || text == "0" ? "" : text;
        }

        private static decimal ToDecimal(DataRow row, string column)
        {
            // A missing or null quantity counts as 0, so it neither adds nor subtracts.
            return row.Table.Columns.Contains(column) && !(row[column] is DBNull) ? Convert.ToDecimal(row[column]) : 0m;
        }
    }
}
