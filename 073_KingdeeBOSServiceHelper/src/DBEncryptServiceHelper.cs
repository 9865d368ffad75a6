/*
 * Runs SQL through the database encryption service rather than directly. Each method obtains an
 * IDBEncryptService proxy for the Context and forwards the SQL text and parameters, plus the
 * EncryptFieldInfo list for reads. It then closes the proxy in finally. Execute returns the
 * service's int, while the read methods return an IDataReader or a DynamicObjectCollection.
 */
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.ServiceHelper
{
    public static class DBEncryptServiceHelper
    {
        /// <summary>
        /// Takes a single SqlParam; the overload below forwards a whole list in one call.
        /// </summary>
        public static int Execute(Context ctx, string strSQL, SqlParam param)
        {
            IDBEncryptService service = ServiceFactory.GetDBEncryptService(ctx);
            try {
                return service.Execute(ctx, strSQL, param);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        public static int Execute(Context ctx, string strSQL, List<SqlParam> paramList)
        {
            IDBEncryptService service = ServiceFactory.GetDBEncryptService(ctx);
            try {
                return service.Execute(ctx, strSQL, paramList);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Unlike Execute, this also forwards encryptInfos alongside the SQL and parameters.
        /// </summary>
        public static IDataReader ExecuteReader(Context ctx, string strSQL, List<SqlParam> paramList, List<EncryptFieldInfo> encryptInfos)
        {
            IDBEncryptService service = ServiceFactory.GetDBEncryptService(ctx);
            try {
                return service.ExecuteReader(ctx, strSQL, paramList, encryptInfos);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }


        #region Execute

        /// <summary>
        /// Only strSQL and encryptInfos are required. dt and propertyTypeMaps default to null,
        /// cmdType defaults to CommandType.Text, and omitted params arrive as an empty array. For
        /// example, ExecuteDynamicObject(ctx, sql, infos) forwards null, null, CommandType.Text and
        /// a zero-length SqlParam array.
        /// </summary>
        public static DynamicObjectCollection ExecuteDynamicObject(Context ctx,
            string strSQL,
            IEnumerable<EncryptFieldInfo> encryptInfos,
            IDataEntityType dt = null,
            IDictionary<string, System.Type> propertyTypeMaps = null,
            CommandType cmdType = CommandType.Text,
            params SqlParam[] paramList)
        {
            IDBEncryptService service = ServiceFactory.GetDBEncryptService(ctx);
            try
            {
                return service.ExecuteDynamicObject(ctx, strSQL, encryptInfos, dt, propertyTypeMaps,cmdType, paramList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
