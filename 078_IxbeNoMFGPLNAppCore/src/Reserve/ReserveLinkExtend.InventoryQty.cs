/*
 * Reads summed offset quantities from T_STK_INVMINUSCHECK for a set of inventory ids. One query
 * returns a total per inventory id; the other returns a total per bill form, bill, entry and
 * inventory id. Both can be limited to one transaction id. Each query method builds its SQL in one
 * of two ways: an equality filter when exactly one distinct id is given, otherwise a join against
 * the ids passed as one table parameter. The GetMapFieldValue helpers read a field from a dynamic
 * row and coerce it to the requested type, falling back to a default value. GrapReserveRow only
 * groups related reserve link objects.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.App;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    public static partial class ReserveLinkExtend
    {

        /// <summary>
        /// 获取冲抵库存数量明细
        /// </summary>
        /// <param name="tranId">事务标识</param>
        public static DynamicObjectCollection GetUpdateInvQty(Context ctx, IEnumerable<object> invIds, string tranId)
        {
            // Ids are turned into strings and de-duplicated first, so inputs 1001, "1001" and 1002
            // become two ids and take the join branch.
            var inventoryIdList = invIds.Select(p => p.ToString()).Distinct().ToArray();
            DynamicObjectCollection resultCollection = null;
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select t1.finventoryid, sum(t1.fupdatebaseQty) fupdatebaseQty,sum(t1.fupdatesecqty) as fupdatesecqty  from T_STK_INVMINUSCHECK t1");
            // Only a single distinct id uses the scalar parameter; an empty list also falls to the
            // else branch, with an empty table parameter.
            if (!ListUtils.IsEmpty(inventoryIdList) && inventoryIdList.Length == 1)
            {
                sbSql.AppendLine(" where  t1.finventoryid=@INVENTORYID ");
                if (!string.IsNullOrWhiteSpace(tranId))
                {
                    // The transaction filter is added only when tranId has text, and its parameter
                    // is added under the same check so the SQL and the parameter list stay in
                    // step.
                    sbSql.AppendLine("  AND t1.FTRANID=@TRANID");
                }
                sbSql.AppendLine(" group by t1.finventoryid ");
                var parem = new List<SqlParam>();
                parem.Add(new SqlParam("@INVENTORYID", KDDbType.AnsiString, inventoryIdList.FirstOrDefault()));
                if (!string.IsNullOrWhiteSpace(tranId))
                {
                    parem.Add(new SqlParam("@TRANID", KDDbType.String, tranId));
                }
                resultCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), parem.ToArray());
            }
            else
            {
                // This branch has no WHERE clause, so the transaction condition appended next
                // becomes part of this inner join's ON clause. For an inner join that filters rows
                // the same way a WHERE would.
                sbSql.AppendLine("  inner join table(fn_StrSplit(@FID, ',', 2)) t2 on  t1.finventoryid = t2.FID ");
                if (!string.IsNullOrWhiteSpace(tranId))
                {
                    sbSql.AppendLine("  AND t1.FTRANID=@TRANID");
                }
                sbSql.AppendLine(" group by t1.finventoryid ");
                var parem = new List<SqlParam>();
                // The whole id array is passed as one table-typed parameter, which fn_StrSplit
                // exposes as rows with an FID column.
                parem.Add(new SqlParam("@FID", KDDbType.udt_varchartable, inventoryIdList));
                if (!string.IsNullOrWhiteSpace(tranId))
                {
                    parem.Add(new SqlParam("@TRANID", KDDbType.String, tranId));
                }
                resultCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), parem.ToArray());
            }
            // Each returned row carries an inventory id with the summed base and secondary
            // quantities for that id.
            return resultCollection;
        }
        /// <summary>
        /// 获取冲抵库存数量明细
        /// </summary>
        /// <param name="tranId">事务标识</param>
        public static DynamicObjectCollection GetUpdateInvQtyWithBillInfo(Context ctx, IEnumerable<object> invIds, string tranId)
        {
            var inventoryIdList = invIds.Select(p => p.ToString()).Distinct().ToArray();
            DynamicObjectCollection resultCollection = null;
            StringBuilder sbSql = new StringBuilder();
            // The grouping also includes bill form, bill and entry, so one inventory id can return
            // several rows, one per source bill entry.
            sbSql.AppendLine("select t1.FBILLFORMID,t1.FBILLID,t1.FBILLENTRYID,t1.finventoryid, sum(t1.fupdatebaseQty) fupdatebaseQty,sum(t1.fupdatesecqty) fupdatesecqty from T_STK_INVMINUSCHECK t1");
            if (!ListUtils.IsEmpty(inventoryIdList) && inventoryIdList.Length == 1)
            {
                sbSql.AppendLine("   where t1.finventoryid=@INVENTORYID ");
                if (!string.IsNullOrWhiteSpace(tranId))
                {
                    sbSql.AppendLine("  AND t1.FTRANID=@TRANID");
                }
                sbSql.AppendLine("   group by t1.FBILLFORMID,t1.FBILLID,t1.FBILLENTRYID,t1.finventoryid ");
                var parem = new List<SqlParam>();
                parem.Add(new SqlParam("@INVENTORYID", KDDbType.AnsiString, inventoryIdList.FirstOrDefault()));
                if (!string.IsNullOrWhiteSpace(tranId))
                {
                    parem.Add(new SqlParam("@TRANID", KDDbType.String, tranId));
                }
                resultCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), parem.ToArray());
            }
            else
            {
                sbSql.AppendLine("  inner join table(fn_StrSplit(@FID, ',', 2)) t2 on  t1.finventoryid = t2.FID ");
                if (!string.IsNullOrWhiteSpace(tranId))
                {
                    sbSql.AppendLine("  AND t1.FTRANID=@TRANID");
                }
                sbSql.AppendLine("   group by t1.FBILLFORMID,t1.FBILLID,t1.FBILLENTRYID,t1.finventoryid ");
                var parem = new List<SqlParam>();
                parem.Add(new SqlParam("@FID", KDDbType.udt_varchartable, inventoryIdList));
                if (!string.IsNullOrWhiteSpace(tranId))
                {
                    parem.Add(new SqlParam("@TRANID", KDDbType.String, tranId));
                }
                resultCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), parem.ToArray());
            }
            return resultCollection;
        }
        /// <summary>
        /// Finds the mapping whose FieldKey equals searchKey ignoring case, then reads the row
        /// value stored under that mapping's BillFieldKey. Value types go through
        /// Convert.ChangeType, so a decimal 3.0 requested as int gives 3. Reference types are cast
        /// directly. A missing mapping, a null value, or any exception from lookup, conversion or
        /// cast all return defValue.
        /// </summary>
        internal static T GetMapFieldValue<T>(BOSDynamicRow row, IEnumerable<ParmValue> supplyMapFields, string searchKey, T defValue = default(T))
        {
            string fieldKey = String.Empty;
            object fieldOValue = null;
            try
            {
                // When several mappings match, only the first is used.
                var mapRow = supplyMapFields.Where(p => p.FieldKey.Equals(searchKey, StringComparison.InvariantCultureIgnoreCase));
                if (mapRow.Count() > 0)
                {
                    fieldKey = mapRow.FirstOrDefault().BillFieldKey;
                    fieldOValue = row.GetFieldSimpleValue(fieldKey);
                }
                if (fieldOValue == null)
                    return defValue;
                if (typeof(T).IsSubclassOf(typeof(ValueType)))
                {
                    return (T)Convert.ChangeType(fieldOValue, typeof(T));
                }
                else
                {
                    return (T)fieldOValue;
                }
            }
            catch
            {
                return defValue;
            }
        }
        /// <summary>
        /// This extension form uses searchKey itself as the field key. A blank key returns defValue
        /// without reading the row, and conversion and failure handling follow the mapped overload.
        /// </summary>
        internal static T GetMapFieldValue<T>(this IBOSDynamicRow row, string searchKey, T defValue = default(T))
        {
            object fieldOValue = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(searchKey))
                {
                    fieldOValue = row.GetFieldSimpleValue(searchKey);
                }
                if (fieldOValue == null)
                    return defValue;
                if (typeof(T).IsSubclassOf(typeof(ValueType)))
                {
                    return (T)Convert.ChangeType(fieldOValue, typeof(T));
                }
                else
                {
                    return (T)fieldOValue;
                }
            }
            catch
            {
                return defValue;
            }
        }
    }
    /// <summary>
    /// Carries a target reserve link together with a source link and one entry row of that source.
    /// </summary>
    public class GrapReserveRow
    {
        public ReserveLinkView tarGetLink { get; set; }
        public ReserveLinkView srcLink { get; set; }

        public ReserveLinkView.Entity srcEntryRow { get; set; }
    }

}
