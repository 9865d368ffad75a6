/*
 * Checks two ServiceHelper paths that reach their service through ServiceFactory's name table.
 * Each test adds an entry to ServiceFactory._mapServer that maps a contract's assembly-qualified
 * name to a test class in this assembly, so the helper under test builds that class by name. The
 * first test seeds SystemParameterStore.Values and reads three log settings through LogConfig. The
 * second calls DataCenterRegistServiceHelper.RegistBusinessDataCenter and checks that the
 * query-database flag reached DataCenterRegistStore. Both run through FreshDomain.Run and report a
 * failure by throwing an exception.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Organizations;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.ManagementCenter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper.ManagementCenter;
using Xunit;

// Needs ProjectReferences to 073_KingdeeBOSServiceHelper and 063_KingdeeBOSContracts (001 is referenced already).
namespace Enterprise.Tests
{
    public class P073_ServiceHelperTests
    {
        [Fact]
        public void LogConfigReadsTheLogSettingsThroughSystemParameterServiceHelper()
        {
            FreshDomain.Run(ReadLogSettings);
        }

        /// <summary>
        /// Static and argument-free so that it can be handed to FreshDomain.Run.
        /// </summary>
        private static void ReadLogSettings()
        {
            // The application server's parameter service is not in this build: the store below is registered for its
            // contract in ServiceFactory's table, as an installation registers its own service.
            ServiceFactory._mapServer.Add(typeof(ISystemParameterService).AssemblyQualifiedName, typeof(SystemParameterStore).FullName + "," + typeof(SystemParameterStore).Assembly.GetName().Name);
            // Keys are parameterObjId and parameterName joined by a dot, the same key GetParamter
            // builds. A value of 7 differs from LogConfig's fallback, so a fallback read is
            // caught.
            SystemParameterStore.Values["LOG_SystemParameter.WebApiLogKeepDays"] = 7;
            SystemParameterStore.Values["LOG_SystemParameter.PlugInLogAutoClear"] = true;
            var ctx = new Context { UserName = "p073" };

            // 001's LogConfig finds "Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper,Kingdee.BOS.ServiceHelper" by name;
            // if the type, its methods or the service are not reached, it falls back to 3 days / off.
            int days = LogConfig.GetWebApiLogKeepDays(ctx);
            // A result of 7 can only come from the store, which proves the by-name chain from
            // LogConfig down to GetParamter was followed.
            if (days != 7) throw new Exception("WebApiLogKeepDays read as " + days);
            // True is likewise only reachable through the seeded value.
            if (!LogConfig.GetPlugInLogAutoClearEnabled(ctx)) throw new Exception("PlugInLogAutoClear read as off");
            // A setting that is not stored keeps LogConfig's default.
            if (LogConfig.GetScheduleLogAutoClearEnabled(ctx)) throw new Exception("ScheduleLogAutoClear read as on");
        }

        [Fact]
        public void RegistBusinessDataCenterPassesTheQueryDatabaseFlag()
        {
            FreshDomain.Run(RegistWithQueryDatabase);
        }

        private static void RegistWithQueryDatabase()
        {
            // Same registration pattern as above, here for the data-centre registration contract.
            ServiceFactory._mapServer.Add(typeof(IDataCenterRegistService).AssemblyQualifiedName, typeof(DataCenterRegistStore).FullName + "," + typeof(DataCenterRegistStore).Assembly.GetName().Name);
            // The last argument, true, is the flag under test; the store records it as
            // isRegistQueryDb.
            DataCenterRegistServiceHelper.RegistBusinessDataCenter(new Context { UserName = "p073" }, new PostgreSQLDataCenterInfo(), true);
            // The flag is read from the static field, because the instance that received the call
            // was created by the factory.
            if (!DataCenterRegistStore.QueryDbAsked) throw new Exception("the query database was not asked for");
        }
    }
}

namespace Enterprise.Tests
{
    /// <summary>Test store in place of the system parameter service that ServiceFactory loads by name.</summary>
    public class SystemParameterStore : ISystemParameterService
    {
        /// <summary>
        /// Static because the factory creates its own instance and the test never holds it; the
        /// test fills the table before the first lookup.
        /// </summary>
        public static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        /// <summary>
        /// The only member the tests use. It looks up parameterObjId + "." + parameterName: for
        /// example, "LOG_SystemParameter" with "WebApiLogKeepDays" gives the key seeded with 7.
        /// orgId, acctBookId and acctpolicyID play no part, and a name that was not seeded returns
        /// null.
        /// </summary>
        public object GetParamter(Context ctx, long orgId, long acctBookId, string parameterObjId, string parameterName, long acctpolicyID = 0)
        {
            object value;
            return Values.TryGetValue(parameterObjId + "." + parameterName, out value) ? value : null;
        }

        /// <summary>
        /// This and every other member throws NotSupportedException, so any call beyond GetParamter
        /// fails the test.
        /// </summary>
        public IOperationResult Save(Context ctx, BusinessInfo info, DynamicObject obj, long orgId, long acctBookId, bool ignoreWarning, long acctpolicyID = 0, string operationNumber = "", bool notWriteOperationLogFlag = false) { throw new NotSupportedException(); }
        public void CopyTo(Context ctx, long sourceOrgId, List<long> targetOrgIds) { throw new NotSupportedException(); }
        public EnterpriseMB GetEnterpriseMBPara(Context ctx) { throw new NotSupportedException(); }
        public DynamicObject Load(Context ctx, long orgId, long acctBookId, string parameterObjId, long acctpolicyID = 0, bool bIsRunTime = true) { throw new NotSupportedException(); }
        public bool IsParamterXMLExist(Context ctx, long orgId, long acctBookId, string parameterObjId, long acctpolicyID) { throw new NotSupportedException(); }
        public Dictionary<long, object> GetParamter(Context ctx, List<long> orgIds, long acctBookId, string parameterObjId, string parameterName) { throw new NotSupportedException(); }
        public Dictionary<string, object> GetParamterWithConfig(Context ctx, long orgId, long acctBookId, string parameterObjId, Dictionary<string, string> paramNameConfigKeyMapList, long acctpolicyID = 0) { throw new NotSupportedException(); }
        public List<Organization> GetAllowUseOrgList(Context ctx, string formid, bool IsAcctBook, string strOrgFilter = null) { throw new NotSupportedException(); }
        public bool DeleteParametersByOrg(Context ctx, long orgId) { throw new NotSupportedException(); }
        public bool DeleteParametersByAcctBook(Context ctx, long acctBookId) { throw new NotSupportedException(); }
        public bool InitParametersByAcctBook(Context ctx, long orgId, long acctBookId) { throw new NotSupportedException(); }
        public DynamicObject[] LoadBillGlobalParameterWithCache(Context ctx, string[] formIds) { throw new NotSupportedException(); }
        public void ClearCacheOfBillGlobalParameter(Context ctx, string[] formIds) { throw new NotSupportedException(); }
        public string[] GetCloudContactsBaseField(Context ctx, string MetaDataId) { throw new NotSupportedException(); }
        public List<string> GetExistOrgIds(Context ctx, string parameterObjId) { throw new NotSupportedException(); }
        public IOperationResult Save(Context ctx, string parameterObjId, DynamicObject obj, long orgId, long acctBookId, long acctpolicyId = 0L) { throw new NotSupportedException(); }
    }

    /// <summary>Test store in place of the data-center registration service; it notes the query database flag.</summary>
    public class DataCenterRegistStore : IDataCenterRegistService
    {
        /// <summary>
        /// Static for the same reason as SystemParameterStore.Values; it holds the flag from the
        /// latest call, and false until a call is made.
        /// </summary>
        public static bool QueryDbAsked;

        /// <summary>
        /// Records the flag and returns null; the helper's result is not checked.
        /// </summary>
        public ResultInfo<AbstarctDataCenterInfo> RegistBusinessDataCenter(AbstarctDataCenterInfo dataCenter, bool isRegistQueryDb = false) { QueryDbAsked = isRegistQueryDb; return null; }
        public ResultInfo<AbstarctDataCenterInfo> RegistQueryDatabase(Context ctx, string datacenterId, AbstarctDataCenterInfo queryDbInfo, string oldQueryDbId = null) { throw new NotSupportedException(); }
        public ResultInfo UnRegistBusinessDataCenter(string[] dataCenterIds) { throw new NotSupportedException(); }
        public ResultInfo UnRegistQueryDataCenter(string[] dataCenterIds) { throw new NotSupportedException(); }
        public ResultInfo<AbstarctDataCenterInfo> ValidateAndRegistDataCenter(AbstarctDataCenterInfo dataCenterInfo) { throw new NotSupportedException(); }
        public ResultInfo RegistManagementCenter(AbstarctDataCenterInfo dataCenterInfo) { throw new NotSupportedException(); }
        public ResultInfo RegistManagementCenter(AbstarctDataCenterInfo dataCenterInfo, bool isForCreate = false) { throw new NotSupportedException(); }
        public ResultInfo UnRegistManagementCenter() { throw new NotSupportedException(); }
        public ResultInfo DataCenterInfoForRegisterDCIsValid(Context mgCtx, AbstarctDataCenterInfo dataCenter) { throw new NotSupportedException(); }
    }
}
