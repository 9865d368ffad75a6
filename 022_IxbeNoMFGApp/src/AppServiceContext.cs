using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts.SFC;
using IxbeNo.MFG.Contracts.SUB;
using IxbeNo.MFG.App.Util;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// The services the MFG application layer works with, in one place: the platform's services
    /// (from the service table of Kingdee.BOS.Contracts, made in process), the MFG services (from
    /// MFGServiceFactory's table), the other modules' facades, and small helpers (data access,
    /// KSQL, cache, parameters).
    /// </summary>
    public static partial class AppServiceContext
    {
        /// <summary>A platform service by its contract (MFG contracts too: MFGServiceFactory's rows stand in the same table).</summary>
        public static T GetService<T>()
        {
            MFGServiceFactory.RegisterService();
            return Kingdee.BOS.App.ServiceHelper.GetService<T>();
        }

        /// <summary>An MFG service by its contract, from the table MFGServiceFactory registers.</summary>
        public static T GetMFGService<T>()
        {
            MFGServiceFactory.RegisterService();
            T instance = MFGServiceFactory._mapServer.GetService<T>(typeof(T).AssemblyQualifiedName, null);
            if (instance == null)
            {
                throw new KDException("???", "instance==null");
            }
            return instance;
        }

        public static IMetaDataService MetadataService { get { return GetService<IMetaDataService>(); } }
        public static IDBService DBService { get { return GetService<IDBService>(); } }
        public static IViewService ViewService { get { return GetService<IViewService>(); } }
        public static IQueryService QueryService { get { return GetService<IQueryService>(); } }
        public static ISaveService SaveService { get { return GetService<ISaveService>(); } }
        public static ISubmitService SubmitService { get { return GetService<ISubmitService>(); } }
        public static IAuditService AuditService { get { return GetService<IAuditService>(); } }
        public static ISetStatusService SetStatusService { get { return GetService<ISetStatusService>(); } }
        public static IDeleteService DeleteService { get { return GetService<IDeleteService>(); } }
        public static ITimeService TimeService { get { return GetService<ITimeService>(); } }
        public static IPermissionService PermissionService { get { return GetService<IPermissionService>(); } }
        public static IOrganizationService OrganizationService { get { return GetService<IOrganizationService>(); } }
        public static INetworkCtrlService NetworkCtrlService { get { return GetService<INetworkCtrlService>(); } }
        public static IConvertService ConvertService { get { return GetService<IConvertService>(); } }
        public static IBusinessDataService BusinessDataService { get { return GetService<IBusinessDataService>(); } }
        public static ISystemParameterService SystemParameterService { get { return GetService<ISystemParameterService>(); } }

        /// <summary>Supply chain's facade for manufacturing (close dates, stock start dates, stock point approval).</summary>
        public static IxbeNo.BD.Contracts.SCM.ISCGaldeRoForMFG SCGaldeRo { get { return GetService<IxbeNo.BD.Contracts.SCM.ISCGaldeRoForMFG>(); } }
        /// <summary>Base data: unit conversion.</summary>
        public static IxbeNo.BD.Contracts.IUnitConvertService BDService { get { return GetService<IxbeNo.BD.Contracts.IUnitConvertService>(); } }
        /// <summary>Finance's facade for manufacturing (default currency, cost close dates, business vouchers).</summary>
        public static IxbeNo.BD.Contracts.FIN.IFINServiceForMFG FINService { get { return GetService<IxbeNo.BD.Contracts.FIN.IFINServiceForMFG>(); } }
        /// <summary>Network control records of purchase/subcontract bills.</summary>
        public static IxbeNo.SCM.Contracts.IPurchaseService NWCService { get { return GetService<IxbeNo.SCM.Contracts.IPurchaseService>(); } }
        public static ISFCWIPConsumeService SFCWIPConsumeService { get { return GetMFGService<ISFCWIPConsumeService>(); } }

        /// <summary>Production services.</summary>
        public static class PRDService
        {
            public static IMOService MOService { get { return GetMFGService<IMOService>(); } }
            public static IPRDWipService PRDWipService { get { return GetMFGService<IPRDWipService>(); } }
        }

        /// <summary>Subcontracting services.</summary>
        public static class SUBService
        {
            public static ISubReqOrderService SubReqOrderService { get { return GetMFGService<ISubReqOrderService>(); } }
        }

        /// <summary>Engineering services.</summary>
        public static partial class ENGService
        {
            public static IxbeNo.MFG.Contracts.ENG.ICalendarService CalendarService { get { return GetMFGService<IxbeNo.MFG.Contracts.ENG.ICalendarService>(); } }
            public static IBomQueryService BomQueryService { get { return GetMFGService<IBomQueryService>(); } }
        }

        /// <summary>The system date of the data center.</summary>
        public static DateTime GetSysDate(Context ctx)
        {
            return TimeService.GetSystemDateTime(ctx);
        }

        /// <summary>The expression function library.</summary>
        public static FunctionManage GetFunctionLib(Context ctx)
        {
            return GetService<IFunctionService>().GetFunctionLib(ctx);
        }

        /// <summary>Bills of a form with the selected fields, filtered on the given entity (the head when none is given).</summary>
        public static List<DynamicObject> GetBaseBillInfo(Context ctx, string formId, List<SelectorItemInfo> selFields, string strFilter, string entityKey = "")
        {
            OQLFilter filter = new OQLFilter();
            if (!string.IsNullOrWhiteSpace(strFilter))
            {
                filter.Add(new OQLFilterItem { EntityKey = string.IsNullOrWhiteSpace(entityKey) ? "FBillHead" : entityKey, FilterString = strFilter });
            }
            DynamicObject[] objs = ViewService.Load(ctx, formId, selFields, filter);
            return objs == null ? new List<DynamicObject>() : objs.ToList();
        }

        /// <summary>Data access: the platform's DBUtils in the forms the MFG code calls.</summary>
        public static partial class DbUtils
        {
            public static int Execute(Context ctx, string strSQL, List<SqlParam> paramList)
            {
                return DBUtils.Execute(ctx, strSQL, paramList);
            }

            public static T ExecuteScalar<T>(Context ctx, string strSQL, T defaultValue, params SqlParam[] paramList)
            {
                return DBUtils.ExecuteScalar<T>(ctx, strSQL, defaultValue, paramList);
            }

            public static IDataReader ExecuteReader(Context ctx, string strSQL)
            {
                return DBUtils.ExecuteReader(ctx, strSQL);
            }

            public static IDataReader ExecuteReader(Context ctx, string strSQL, IEnumerable<SqlParam> paramList)
            {
                return DBUtils.ExecuteReader(ctx, strSQL, paramList);
            }

            public static DynamicObjectCollection ExecuteDynamicObject(Context ctx, string strSQL, params SqlParam[] paramList)
            {
                return DBUtils.ExecuteDynamicObject(ctx, strSQL, null, null, CommandType.Text, paramList);
            }

            public static void ExecuteBatch(Context ctx, List<string> sqlList, int batchSize)
            {
                DBUtils.ExecuteBatch(ctx, sqlList, batchSize);
            }

            public static void AutoSetPrimaryKey(Context ctx, DynamicObject[] dataEntities, DynamicObjectType dynamicObjectType)
            {
                DBService.AutoSetPrimaryKey(ctx, dataEntities, dynamicObjectType);
            }

            /// <summary>A session work table holding the ids (column FID), indexed; returns its name.</summary>
            public static string CreateScopeTempTableForIndex(Context ctx, Array fIds, string strTempTableName)
            {
                return MFGCommonUtil.CreateScopeTempTableForIndex(ctx, fIds, strTempTableName);
            }

            /// <summary>Indexes a session work table on the given comma separated columns.</summary>
            public static void BuildTemplateTableIndexSql(Context ctx, string tableName, string fields, string indexName)
            {
                if (string.IsNullOrWhiteSpace(indexName))
                {
                    indexName = "IDX_" + tableName;
                }
                DBUtils.CreateSessionTemplateTableIndex(ctx, string.Format("CREATE INDEX {0} ON {1} ({2})", indexName, tableName, fields));
            }
        }

        /// <summary>
        /// KSQL text of the statement builders. Statements stay in KSQL: the data layer (DBUtils) turns
        /// them into the dialect of the data center when it runs them.
        /// </summary>
        public static class KSqlUtil
        {
            public static string Translate(StringBuilder ksql, DatabaseType databaseType)
            {
                return Translate(ksql == null ? string.Empty : ksql.ToString(), databaseType);
            }

            public static string Translate(string ksql, DatabaseType databaseType)
            {
                return ksql ?? string.Empty;
            }
        }

        /// <summary>Process wide cache of MFG data, kept per data center.</summary>
        public static class MFGCacheManager
        {
            private static readonly ConcurrentDictionary<string, object> cache = new ConcurrentDictionary<string, object>();

            private static string Key(Context ctx, string key)
            {
                return (ctx == null ? string.Empty : ctx.DBId) + "|" + key;
            }

            public static T GetData<T>(Context ctx, string key)
            {
                object value;
                if (cache.TryGetValue(Key(ctx, key), out value) && value is T)
                {
                    return (T)value;
                }
                return default(T);
            }

            public static void SetData(Context ctx, string key, object value)
            {
                cache[Key(ctx, key)] = value;
            }

            /// <summary>Drops the entries whose key starts with the prefix.</summary>
            public static void RemoveByPrefix(Context ctx, string keyPrefix)
            {
                string prefix = Key(ctx, keyPrefix);
                foreach (string key in cache.Keys)
                {
                    if (key.StartsWith(prefix, StringComparison.Ordinal))
                    {
                        object removed;
                        cache.TryRemove(key, out removed);
                    }
                }
            }
        }

        /// <summary>Parameters of MFG forms.</summary>
        public static partial class Utils
        {
            /// <summary>
            /// One parameter kept in the parameter text of a form operation ("name#$(!value" items joined
            /// by "!@;@"); defValue when the form, the operation or the name is not there.
            /// </summary>
            public static T GetMfgCommonParamByMeta<T>(Context ctx, string formId, string paramSetKey, string paramName, T defValue = default(T))
            {
                if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(paramSetKey) || string.IsNullOrWhiteSpace(paramName))
                {
                    return defValue;
                }
                FormMetadata formMetadata = MetadataService.Load(ctx, formId, true) as FormMetadata;
                if (formMetadata == null)
                {
                    return defValue;
                }
                FormOperation operation = formMetadata.BusinessInfo.GetForm().GetOperation(paramSetKey);
                if (operation == null || operation.Parmeter == null || string.IsNullOrWhiteSpace(operation.Parmeter.ExpressValue))
                {
                    return defValue;
                }
                foreach (KeyValuePair<string, string> item in GetParas(operation.Parmeter.ExpressValue))
                {
                    if (!StringUtils.EqualsIgnoreCase(item.Key, paramName))
                    {
                        continue;
                    }
                    Type type = typeof(T);
                    if (type.IsSubclassOf(typeof(ValueType)) || type.Equals(typeof(string)))
                    {
                        if (type.Equals(typeof(bool)))
                        {
                            return (T)Convert.ChangeType(Convert.ToInt32(item.Value), type);
                        }
                        return (T)Convert.ChangeType(item.Value, type);
                    }
                    return (T)(object)item.Value;
                }
                return defValue;
            }

            public static List<KeyValuePair<string, string>> GetParas(string paraString)
            {
                List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
                if (string.IsNullOrWhiteSpace(paraString))
                {
                    return list;
                }
                foreach (string text in paraString.Split(new string[] { "!@;@" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] pair = text.Split(new string[] { "#$(!" }, StringSplitOptions.None);
                    list.Add(new KeyValuePair<string, string>(pair[0], pair.Length > 1 ? pair[1] : string.Empty));
                }
                return list;
            }
        }
    }
}
