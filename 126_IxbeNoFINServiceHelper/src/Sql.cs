// IxbeNo.FIN.ServiceHelper: shared query helpers of the FIN service helpers (SQL over the platform's tables through
// 094's DBUtils, values always as parameters).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.ServiceHelper
{
    internal static class Sql
    {
        internal static DynamicObjectCollection Rows(Context ctx, string sql, params SqlParam[] paras)
        {
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, paras);
        }

        internal static T Scalar<T>(Context ctx, string sql, T defaultValue, params SqlParam[] paras)
        {
            return DBUtils.ExecuteScalar<T>(ctx, sql, defaultValue, paras);
        }

        internal static SqlParam Long(string name, long value)
        {
            return new SqlParam(name, KDDbType.Int64, value);
        }

        internal static SqlParam Int(string name, int value)
        {
            return new SqlParam(name, KDDbType.Int32, value);
        }

        internal static SqlParam Str(string name, string value)
        {
            return new SqlParam(name, KDDbType.String, value ?? string.Empty);
        }

        internal static SqlParam Date(string name, DateTime value)
        {
            return new SqlParam(name, KDDbType.DateTime, value);
        }

        /// <summary>"@p0,@p1,…" for the values, one parameter per value (prefix keeps lists apart).</summary>
        internal static string InList<T>(IEnumerable<T> values, List<SqlParam> paras, string prefix = "@id")
        {
            List<string> names = new List<string>();
            foreach (T value in (values ?? Enumerable.Empty<T>()).Distinct())
            {
                string name = prefix + names.Count;
                names.Add(name);
                if (value is long || value is int)
                {
                    paras.Add(new SqlParam(name, KDDbType.Int64, Convert.ToInt64(value)));
                }
                else
                {
                    paras.Add(new SqlParam(name, KDDbType.String, Convert.ToString(value)));
                }
            }
            return names.Count == 0 ? "NULL" : string.Join(",", names);
        }

        internal static List<long> Longs(DynamicObjectCollection rows, string column)
        {
            return rows.Select(r => Convert.ToInt64(r[column])).Distinct().ToList();
        }
    }

    /// <summary>
    /// The FIN application server's engines (matching, write-off, allocation, out-stock accounting...) are in no part
    /// of this tree; their helpers answer with this refusal instead of a made-up result.
    /// </summary>
    internal static class AppServer
    {
        internal static string Message(string service)
        {
            return string.Format(ResManager.LoadKDString("财务应用服务“{0}”未部署，无法执行。", "126000000000001", SubSystemType.FIN), service);
        }

        internal static KDBusinessException Missing(string service)
        {
            return new KDBusinessException("FIN.AppServer", Message(service));
        }

        internal static IOperationResult Refused(string service)
        {
            OperationResult result = new OperationResult();
            result.IsSuccess = false;
            result.ValidationErrors.Add(new ValidationErrorInfo(string.Empty, string.Empty, 0, 0, service, Message(service), service, ErrorLevel.Error));
            return result;
        }
    }
}
