// Part 121: members of IxbeNo.FIN.App.Core.CommonFunction that only 051's cost reports call besides those in
// CommonFunction.CB.cs: reading CLR data entities (077's Hs_OutAcctgTable) by a condition, and the exchange-rate table.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.App.Core
{
    public static partial class CommonFunction
    {
        /// <summary>
        /// The data entities of the CLR type T whose rows of T's table (its DataEntityType alias) meet the SQL condition (may be
        /// empty): each mapped simple property read from its column.
        /// </summary>
        public static T[] GetOrmInfos<T>(Context ctx, string filter)
        {
            IDataEntityType type = OrmUtils.GetDataEntityType(typeof(T));
            DataEntityTypeAttribute table = (DataEntityTypeAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(DataEntityTypeAttribute), true);
            List<ISimpleProperty> properties = type.Properties.OfType<ISimpleProperty>().Where(p => !p.IsDbIgnore && !p.IsReadOnly).ToList();
            string sql = string.Format("SELECT {0} FROM {1}{2}", string.Join(", ", properties.Select(p => p.Alias)), table.Alias,
                string.IsNullOrWhiteSpace(filter) ? string.Empty : " WHERE " + filter);
            List<T> result = new List<T>();
            foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(ctx, sql))
            {
                object entity = type.CreateInstance();
                foreach (ISimpleProperty property in properties)
                {
                    object value = row[property.Alias];
                    Type target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    if (value == null || value is DBNull)
                    {
                        continue;
                    }
                    if (target == typeof(bool) && !(value is bool))
                    {
                        string text = Convert.ToString(value).Trim();
                        value = text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
                    }
                    property.SetValue(entity, target.IsEnum ? Enum.ToObject(target, value) : Convert.ChangeType(value, target));
                }
                type.SetFromDatabase(entity);
                result.Add((T)entity);
            }
            return result.ToArray();
        }

        /// <summary>
        /// A work table of exchange rates for the rows (FRateType, FCyForID: the currency converted into, FDATE): for each row,
        /// every currency's rate into FCyForID of the rate type valid on the date (the latest begun, audited, not forbidden
        /// rate of T_BD_RATE), as FCALCYFORID (the currency converted from), FRateDate (the row's date) and FCALRATE.
        /// </summary>
        public static string GetExchangeBatch(Context ctx, DynamicObjectCollection rows)
        {
            string tableName = GetTempTableName(ctx);
            CreateTempTable(ctx, string.Format("CREATE TABLE {0} (FCALCYFORID BIGINT, FRateDate DATETIME, FCALRATE DECIMAL(23,10))", tableName));
            const string insert = @"INSERT INTO {0} (FCALCYFORID, FRateDate, FCALRATE)
SELECT R.FCYFORID, @Date, R.FEXCHANGERATE FROM T_BD_RATE R
 WHERE R.FRATETYPEID = @RateType AND R.FCYTOID = @ToId AND R.FBEGDATE <= @Date AND R.FENDDATE >= @Date
   AND R.FDOCUMENTSTATUS = 'C' AND R.FFORBIDSTATUS = 'A'
   AND NOT EXISTS (SELECT 1 FROM T_BD_RATE L WHERE L.FRATETYPEID = R.FRATETYPEID AND L.FCYFORID = R.FCYFORID AND L.FCYTOID = R.FCYTOID
       AND L.FBEGDATE <= @Date AND L.FENDDATE >= @Date AND L.FDOCUMENTSTATUS = 'C' AND L.FFORBIDSTATUS = 'A' AND L.FBEGDATE > R.FBEGDATE)";
            List<SqlObject> batch = new List<SqlObject>();
            foreach (DynamicObject row in rows)
            {
                batch.Add(new SqlObject(string.Format(insert, tableName), new List<SqlParam>
                {
                    new SqlParam("@RateType", KDDbType.Int64, Convert.ToInt64(row["FRateType"])),
                    new SqlParam("@ToId", KDDbType.Int64, Convert.ToInt64(row["FCyForID"])),
                    new SqlParam("@Date", KDDbType.DateTime, Convert.ToDateTime(row["FDATE"]))
                }));
            }
            if (batch.Count > 0)
            {
                DBUtils.ExecuteBatch(ctx, batch);
            }
            return tableName;
        }
    }
}
