using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Contracts;
using Xunit;

namespace Enterprise.Tests
{
    public class P022_MFGAppTests
    {
        [Fact]
        public void TheBackgroundProgressServiceRecordsTheStatusOfOneComputeRun()
        {
            // The MFG service table (IBGProgressService -> IxbeNo.MFG.App.BGProgressService) as 022's AppServiceContext reads it.
            // Own domain: the service container touches System.Web, after which Mono's configuration no longer reads App.config.
            FreshDomain.Run(TheTableNamesTheService);
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(ProgressOfOneRun);
        }

        [Fact]
        public void CopyingAnEntityPassesOverChildPropertiesTheSourceHasNot()
        {
            // The MRP policies copy a plan order onto the MRP plan order this way; the target has more properties.
            var rowType = new DynamicObjectType("P022Row");
            rowType.RegisterSimpleProperty("Qty", typeof(decimal));
            var sourceType = new DynamicObjectType("P022Source");
            sourceType.RegisterSimpleProperty("BillNo", typeof(string));
            var targetType = new DynamicObjectType("P022Target");
            targetType.RegisterSimpleProperty("BillNo", typeof(string));
            targetType.RegisterComplexProperty("Extra", rowType);
            targetType.RegisterCollectionProperty("ExtraRows", rowType);
            var source = new DynamicObject(sourceType);
            source["BillNo"] = "PL0001";
            var target = new DynamicObject(targetType);
            var target2 = new DynamicObject(targetType);

            PLNCommonUtil.CopyData(source, target, (System.Func<string, string, bool>)null);
            PLNCommonUtil.CopyData(source, target2, (System.Func<IDataEntityProperty, IDataEntityBase, object>)null);

            Assert.Equal("PL0001", target["BillNo"]);
            Assert.Equal("PL0001", target2["BillNo"]);
        }

        [Fact]
        public void NetworkControlStartsForTheBillsWhenNoControlRecordIsConfigured()
        {
            // Own domain: the service table is changed for the test, and the container touches System.Web.
            FreshDomain.Run(StartWithoutControlRecord);
        }

        static void StartWithoutControlRecord()
        {
            // The platform's network control service is not in this build: the store below stands for it, without records.
            ServiceFactory._mapServer.Add(typeof(INetworkCtrlService).AssemblyQualifiedName, typeof(NetworkCtrlStore).FullName + "," + typeof(NetworkCtrlStore).Assembly.GetName().Name);
            var info = new BusinessInfo();
            info.Add(new Form(Appearance.FORM_KEY) { Id = "PRD_PPBOM", Name = new LocaleValue("生产用料清单", 2052), ElementType = 100, PkFieldName = "FID" });
            info.Add(new HeadEntity("FBillHead") { TableName = "T_PRD_PPBOM" });
            info.Add(new BillNoField { Key = "FBillNo", FieldName = "FBILLNO", PropertyName = "BillNo", EntityKey = "FBillHead" });
            var bill = new DynamicObject(info.GetDynamicObjectType());
            bill["Id"] = 1001L;
            bill["BillNo"] = "PPBOM0001";

            List<NetworkCtrlResult> results = MFGBaseDataHelperUtil.StartNetworkCtrl(new Context(), new FormMetadata(info, new List<LayoutInfo>()), new[] { bill }, "Edit", "MRP0001");

            Assert.Equal("1001", NetworkCtrlStore.Started.Single().InterID);
            Assert.Same(bill, MFGBaseDataHelperUtil.FindSucessDataFormNCResult(new[] { bill }, results).Single());
        }

        [Fact]
        public void TheBackflushLinkTableMadeForReturnLinesIsNamedToTheCaller()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(LinkTableOfReturnLines);
        }

        static void LinkTableOfReturnLines()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P015).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            // Purchase and subcontract bills kept apart (PurDataRelate 2): requisition lines link to return lines by their order line.
            ServiceFactory._mapServer.Add(typeof(ISystemParameterService).AssemblyQualifiedName, typeof(SystemParameterStore).FullName + "," + typeof(SystemParameterStore).Assembly.GetName().Name);
            SystemParameterStore.Values["MFG_SubContractParameter.PurDataRelate"] = 2;
            var ctx = new Context { CurrentOrganizationInfo = new OrganizationInfo { ID = 1 } };
            string linkTable = null;
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_SUB_REQORDERENTRY_A; DROP TABLE IF EXISTS T_PUR_MRBENTRY");
            DBUtils.Execute(ctx, "CREATE TABLE T_SUB_REQORDERENTRY_A (FENTRYID BIGINT, FPURORDERENTRYID BIGINT); CREATE TABLE T_PUR_MRBENTRY (FENTRYID BIGINT, FPOORDERENTRYID BIGINT)");
            try
            {
                // Requisition line 501 was ordered on order line 301; return line 701 returns that order line.
                DBUtils.Execute(ctx, "INSERT INTO T_SUB_REQORDERENTRY_A VALUES (501, 301); INSERT INTO T_PUR_MRBENTRY VALUES (701, 301)");

                SUBInitBfLinkTblUtil.CreateBfLinkTblFromBackstage(ctx, ref linkTable, null, new List<string> { "701" });

                Assert.NotNull(linkTable);
                Assert.Equal(501L, DBUtils.ExecuteScalar<long>(ctx, "SELECT FSID FROM " + linkTable + " WHERE FTID = 701", 0L));
            }
            finally
            {
                DBUtils.DropSessionTemplateTable(ctx, linkTable);
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_SUB_REQORDERENTRY_A; DROP TABLE IF EXISTS T_PUR_MRBENTRY");
            }
        }

        static void TheTableNamesTheService()
        {
            Assert.IsType<BGProgressService>(AppServiceContext.GetMFGService<IBGProgressService>());
        }

        static void ProgressOfOneRun()
        {
            var ctx = new Context();
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_MFG_PROGRESSMSG");
            DBUtils.Execute(ctx, "CREATE TABLE T_MFG_PROGRESSMSG (FID INT NOT NULL, FBILLNO VARCHAR(80), FSTATUS VARCHAR(10), FPROGRESSVALUE INT, FDATETIME TIMESTAMP)");
            try
            {
                DBUtils.Execute(ctx, "INSERT INTO T_MFG_PROGRESSMSG (FID, FBILLNO, FSTATUS, FPROGRESSVALUE) VALUES (1, 'MRP0001', 'A', 0)");
                DBUtils.Execute(ctx, "INSERT INTO T_MFG_PROGRESSMSG (FID, FBILLNO, FSTATUS, FPROGRESSVALUE) VALUES (2, 'MRP0002', 'A', 0)");
                IBGProgressService service = new BGProgressService();

                service.SetProgressStatus(ctx, "MRP0001", "B", 60);

                Assert.Equal(60, service.GetProgressValue(ctx, "MRP0001"));
                Assert.Equal("B", service.GetProgressStatus(ctx, "MRP0001"));
                // The other run is untouched; an unknown run reads as no progress.
                Assert.Equal(0, service.GetProgressValue(ctx, "MRP0002"));
                Assert.Equal("A", service.GetProgressStatus(ctx, "MRP0002"));
                Assert.Equal(0, service.GetProgressValue(ctx, "NOSUCHRUN"));
                Assert.Equal("", service.GetProgressStatus(ctx, "NOSUCHRUN"));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_MFG_PROGRESSMSG");
            }
        }

        [Fact]
        public void TheReferencesOfABaseDataRecordUsedByTwoFormsAreFoundOnPostgreSQL()
        {
            FreshDomain.Run(ReferencesFromTwoForms);
        }

        static void ReferencesFromTwoForms()
        {
            var ctx = new Context { DatabaseType = DatabaseType.PostgreSQL };
            string[] tables =
            {
                "T_META_OBJECTTYPE_L (FID VARCHAR(36), FLOCALEID INT, FNAME VARCHAR(100))",
                "T022_REFMO (FID INT, FMATERIALID INT)",
                "T022_REFPPBOM (FID INT, FMATERIALID INT)",
            };
            try
            {
                foreach (string table in tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                    DBUtils.Execute(ctx, "CREATE TABLE " + table);
                }
                // Material 10 is used by one production order and one production BOM (locale 2052, the context's).
                DBUtils.Execute(ctx, @"INSERT INTO T_META_OBJECTTYPE_L VALUES ('PRD_MO', 2052, '生产订单');
INSERT INTO T_META_OBJECTTYPE_L VALUES ('PRD_PPBOM', 2052, '生产用料清单');
INSERT INTO T022_REFMO VALUES (1, 10);
INSERT INTO T022_REFPPBOM VALUES (2, 10)");
                var datas = new List<BaseDataRefItem>
                {
                    new BaseDataRefItem { FOBJECTTYPEID = "PRD_MO", FTABLENAME = "T022_REFMO", FFIELDNAME = "FMATERIALID" },
                    new BaseDataRefItem { FOBJECTTYPEID = "PRD_PPBOM", FTABLENAME = "T022_REFPPBOM", FFIELDNAME = "FMATERIALID" },
                };

                List<BaseDataRefResult> refs = new CommonService().GetAllExitsDataRefResults(ctx, "BD_MATERIAL", datas, 10L, typeof(long));

                Assert.Equal(new[] { "PRD_MO", "PRD_PPBOM" }, refs.Select(r => r.FormId).OrderBy(f => f).ToArray());
                Assert.Equal(new[] { "生产订单", "生产用料清单" }, refs.OrderBy(r => r.FormId).Select(r => r.FormName).ToArray());
            }
            finally
            {
                foreach (string table in tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                }
            }
        }
    }

    /// <summary>Test store in place of the network control service that ServiceFactory loads by name: no control records; every bill starts.</summary>
    public class NetworkCtrlStore : INetworkCtrlService
    {
        public static readonly List<NetWorkRunTimeParam> Started = new List<NetWorkRunTimeParam>();

        public List<NetworkCtrlObject> GetNetCtrlList(Context ctx, string filter) { return new List<NetworkCtrlObject>(); }
        public List<NetworkCtrlResult> BatchBeginNetCtrl(Context ctx, NetworkCtrlObject networkCtrlObj, List<NetWorkRunTimeParam> billParamList, bool isSingleFail = false)
        {
            Started.AddRange(billParamList);
            return billParamList.Select(p => new NetworkCtrlResult { InterID = p.InterID, StartSuccess = true }).ToList();
        }

        public NetworkCtrlResult BeginNetCtrl(Context ctx, NetworkCtrlObject networkCtrlObj, NetWorkRunTimeParam para) { throw new NotSupportedException(); }
        public List<NetworkCtrlResult> BatchCreateNetCtrlRecord(Context ctx, NetworkCtrlObject networkCtrlObj, List<NetWorkRunTimeParam> billParamList, bool isSingleFail = false, bool isIgnoreMutexRecord = false) { throw new NotSupportedException(); }
        public bool CommitNetCtrl(Context ctx, NetworkCtrlResult neworkCtrlResult) { throw new NotSupportedException(); }
        public bool BatchCommitNetCtrl(Context ctx, List<NetworkCtrlResult> neworkCtrlResults) { throw new NotSupportedException(); }
        public void CommitNetCtrlByUser(Context ctx) { throw new NotSupportedException(); }
        public void CommitNetCtrlByToken(Context ctx, string token) { throw new NotSupportedException(); }
        public void CommitNetCtrByUserID(Context ctx) { throw new NotSupportedException(); }
        public void BatchForceCommitNetCtrlByFID(Context ctx, List<string> fids) { throw new NotSupportedException(); }
        public void BatchCommitNetCtrlByFID(Context ctx, List<string> fids) { throw new NotSupportedException(); }
        public bool CommitDesignerNetCtrl(Context ctx, string formId) { throw new NotSupportedException(); }
        public NetworkCtrlObject AddNetCtrlObj(Context ctx, NetworkCtrlObject obj) { throw new NotSupportedException(); }
        public NetworkCtrlMutexObject AddMutexNetCtrlObj(Context ctx, NetworkCtrlMutexObject obj) { throw new NotSupportedException(); }
        public void UpdateNetCtrl(Context ctx, NetworkCtrlObject netCtrlObj) { throw new NotSupportedException(); }
        public NetworkCtrlObject CreateNetCtrl(Context ctx, NetworkCtrlObject netCtrlObj) { throw new NotSupportedException(); }
        public void DelNetCtrl(Context ctx, List<string> ids) { throw new NotSupportedException(); }
        public List<NetworkCtrlObject> GetNetCtrlList(Context ctx, string filter, List<ISqlParam> sqlParams) { throw new NotSupportedException(); }
        public List<NetworkCtrlObject> GetSafeNetCtrlList(Context ctx, string sqlId, List<ISqlParam> sqlParams) { throw new NotSupportedException(); }
        public List<NetworkCtrlObject> GetNetCtrlList4IDE(Context ctx, string type) { throw new NotSupportedException(); }
        public List<NetworkCtrlObject> GetNetCtrlListByIds(Context ctx, List<string> ids) { throw new NotSupportedException(); }
        public NetworkCtrlObject GetNetCtrl(Context ctx, string id) { throw new NotSupportedException(); }
        public NetworkCtrlResult CheckUpdateNetCtrl(Context ctx, NetworkCtrlObject netCtrlObj, NetWorkRunTimeParam para) { throw new NotSupportedException(); }
        public List<NetworkCtrlResult> CheckNetCtrl(Context ctx, NetworkCtrlObject netCtrlObj, List<NetWorkRunTimeParam> paras) { throw new NotSupportedException(); }
        public void UpdateNetCtrlMutex(Context ctx, NetworkCtrlMutexObject netCtrlMutexObj) { throw new NotSupportedException(); }
        public void DelNetCtrlMutex(Context ctx, List<string> ids) { throw new NotSupportedException(); }
        public NetworkCtrlMutexObject CreateNetCtrlMutex(Context ctx, NetworkCtrlMutexObject netCtrlMutexObj) { throw new NotSupportedException(); }
        public List<NetworkCtrlMutexObject> BatchCreateNetCtrlMutex(Context ctx, List<NetworkCtrlMutexObject> netCtrlMutexObjList) { throw new NotSupportedException(); }
        public List<NetworkCtrlMutexObject> GetNetCtrlMutexList(Context ctx, string filter) { throw new NotSupportedException(); }
        public List<NetworkCtrlMutexObject> GetSafeNetCtrlMutexList(Context ctx, string sqlId, List<ISqlParam> sqlParams) { throw new NotSupportedException(); }
        public List<NetworkCtrlMutexObject> GetNetCtrlMutexListByIds(Context ctx, List<string> ids) { throw new NotSupportedException(); }
        public NetworkCtrlMutexObject GetNetCtrlMutex(Context ctx, string id) { throw new NotSupportedException(); }
    }
}
