using System;
using System.Configuration;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using IxbeNo.SCM.App.Core;
using Xunit;

namespace Enterprise.Tests
{
    public class P058_SCMAppCoreTests
    {
        [Fact]
        public void TheMinusCheckJobDeletesOnlyTheRowsStampedMoreThanAnHourAgo()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(MinusCheckCleanup);
        }

        static void MinusCheckCleanup()
        {
            // Under Mono the first touch of System.Web (the service registry asks HostingEnvironment.IsHosted when the job
            // gets its time service) swaps this domain's configuration system and drops appSettings: swap it up front and
            // put the connection string back.
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE t_STK_InvMinusCheck (FID BIGINT, FUpdateTime TIMESTAMP)");
                // Row 1 is two hours old, row 2 ten minutes old, row 3 half an hour old (times from the database clock the job reads).
                DBUtils.Execute(ctx, "INSERT INTO t_STK_InvMinusCheck VALUES (1, CURRENT_TIMESTAMP - INTERVAL '2 hours'), (2, CURRENT_TIMESTAMP - INTERVAL '10 minutes'), (3, CURRENT_TIMESTAMP - INTERVAL '30 minutes')");

                // The scheduler runs the job through its IScheduleService contract.
                Kingdee.BOS.Contracts.IScheduleService job = new InventoryMinusCheckBGService();
                job.Run(ctx, new Schedule());

                Assert.Equal(0L, DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM t_STK_InvMinusCheck WHERE FID = 1", -1L));
                Assert.Equal(2L, DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM t_STK_InvMinusCheck WHERE FID IN (2, 3)", -1L));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_STK_InvMinusCheck");
            }
        }

        [Fact]
        public void AliServiceFindsAnExistingSupplierByItsNameAndOrganisation()
        {
            FreshDomain.Run(AliServiceSupplierLookup);
        }

        static void AliServiceSupplierLookup()
        {
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_bd_supplier_l");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_bd_supplier");
                DBUtils.Execute(ctx, "CREATE TABLE t_bd_supplier_l (fsupplierid BIGINT, fname VARCHAR(80))");
                DBUtils.Execute(ctx, "CREATE TABLE t_bd_supplier (fsupplierid BIGINT, fuseorgid BIGINT, fdocumentstatus CHAR(1))");
                DBUtils.Execute(ctx, "INSERT INTO t_bd_supplier_l VALUES (7, 'Acme')");
                DBUtils.Execute(ctx, "INSERT INTO t_bd_supplier VALUES (7, 100, 'C')");

                // Each pair is "supplier name,organisation id".
                var found = new AliService().GetExistSuppliersInfo(ctx, new System.Collections.Generic.List<string> { "Acme,100" });

                Assert.Equal(7L, found["Acme"]);
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_bd_supplier_l");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_bd_supplier");
            }
        }

        [Fact]
        public void ExpectQtyTwoOutStockLinesOfOneReservedOrderLineShareItsReserve()
        {
            FreshDomain.Run(ExpectQtyTwoLinesShareOneReserve);
        }

        static void ExpectQtyTwoLinesShareOneReserve()
        {
            var ctx = new Context();
            try
            {
                // Sales order entry 500 holds a firm reserve of 100 on inventory row INV1.
                DBUtils.Execute(ctx, "CREATE TABLE T_PLN_RESERVELINK (FID BIGINT, FDEMANDFORMID VARCHAR(36), FDEMANDENTRYID VARCHAR(36))");
                DBUtils.Execute(ctx, "CREATE TABLE T_PLN_RESERVELINKENTRY (FID BIGINT, FENTRYID BIGINT, FSUPPLYFORMID VARCHAR(36), FSUPPLYINTERID VARCHAR(36), FBASEQTY DECIMAL(23,10), FSECQTY DECIMAL(23,10))");
                DBUtils.Execute(ctx, "CREATE TABLE T_STK_INVENTORY (FID VARCHAR(36), FSTOCKORGID BIGINT, FLOT BIGINT, FSTOCKID BIGINT, FSTOCKLOCID BIGINT, FOWNERTYPEID VARCHAR(36), FOWNERID BIGINT, FKEEPERTYPEID VARCHAR(36), FKEEPERID BIGINT, FSTOCKSTATUSID BIGINT, FAUXPROPID BIGINT, FSTOCKUNITID BIGINT, FBASEUNITID BIGINT, FPRODUCEDATE TIMESTAMP, FEXPIRYDATE TIMESTAMP, FBOMID BIGINT, FMTONO VARCHAR(100), FPROJECTNO VARCHAR(100), FSECUNITID BIGINT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_LOTMASTER (FLOTID BIGINT, FUSEORGID BIGINT, FNUMBER VARCHAR(100))");
                DBUtils.Execute(ctx, "INSERT INTO T_PLN_RESERVELINK VALUES (1, 'SAL_SaleOrder', '500')");
                DBUtils.Execute(ctx, "INSERT INTO T_PLN_RESERVELINKENTRY VALUES (1, 900, 'STK_Inventory', 'INV1', 100, 0)");
                DBUtils.Execute(ctx, "INSERT INTO T_STK_INVENTORY VALUES ('INV1', 1, 0, 0, 0, 'BD_OwnerOrg', 1, 'BD_KeeperOrg', 1, 0, 0, 0, 0, NULL, NULL, 0, ' ', ' ', 0)");

                // A sales outbound bill with two lines of 60 each, both drawn from order entry 500.
                var entryType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("OutStockEntry");
                entryType.RegisterSimpleProperty("Id", typeof(long));
                entryType.RegisterSimpleProperty("SOEntryId", typeof(long));
                entryType.RegisterSimpleProperty("BaseQty", typeof(decimal));
                var billType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("OutStock");
                billType.RegisterCollectionProperty("Entity", entryType);
                var bill = new Kingdee.BOS.Orm.DataEntity.DynamicObject(billType);
                var entries = (Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection)bill["Entity"];
                foreach (long id in new[] { 1L, 2L })
                {
                    var entry = new Kingdee.BOS.Orm.DataEntity.DynamicObject(entryType);
                    entry["Id"] = id;
                    entry["SOEntryId"] = 500L;
                    entry["BaseQty"] = 60m;
                    entries.Add(entry);
                }
                var setting = new IxbeNo.Core.ExpectQty.ExpectQtySystemParameter.ExpectControlSetting
                {
                    ControlBill = "SAL_OUTSTOCK",
                    ControlEntryKeyFieldProp = new IxbeNo.Core.ExpectQty.ExpectQtySystemParameter.KeyFieldProp("FEntity", "", "Entity"),
                    BaseQtyKeyFieldProp = new IxbeNo.Core.ExpectQty.ExpectQtySystemParameter.KeyFieldProp("FBaseQty", "FBASEQTY", "BaseQty")
                };
                var checkTable = new System.Data.DataTable();
                checkTable.Columns.Add("FENTRYID", typeof(long));
                checkTable.Columns.Add("FLockBaseQty", typeof(decimal));
                checkTable.Columns.Add("FAVBBASEQTY", typeof(decimal));
                checkTable.Rows.Add(1L, 0m, -60m);
                checkTable.Rows.Add(2L, 0m, -60m);

                IxbeNo.SCM.App.Core.ExpectQty.ExpectQtyCheckHelper.SetLockQtyForCurrentBill(ctx, setting, new[] { bill }, checkTable);

                // The reserve of 100 covers the first line; the second gets the 40 left and stays 20 short.
                Assert.Equal(1, checkTable.Rows.Count);
                Assert.Equal(2L, checkTable.Rows[0]["FENTRYID"]);
                Assert.Equal(40m, Convert.ToDecimal(checkTable.Rows[0]["FLockBaseQty"]));
                Assert.Equal(-20m, Convert.ToDecimal(checkTable.Rows[0]["FAVBBASEQTY"]));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_PLN_RESERVELINK, T_PLN_RESERVELINKENTRY, T_STK_INVENTORY, T_BD_LOTMASTER");
            }
        }

        [Fact]
        public void LotInvExpiryInfoWithoutARuleTakesTheDatesOfTheLargestStockRow()
        {
            FreshDomain.Run(LotInvExpiryInfoLargestStockFirst);
        }

        static void LotInvExpiryInfoLargestStockFirst()
        {
            var ctx = new Context();
            try
            {
                // Lot 7 of material 3 in org 1 lies in two stock rows: 5 made on 1 Jan, then 50 made on 1 Mar.
                DBUtils.Execute(ctx, "CREATE TABLE T_STK_INVENTORY (FMATERIALID BIGINT, FLOT BIGINT, FSTOCKORGID BIGINT, FISEFFECTIVED CHAR(1), FBASEQTY DECIMAL(23,10), FPRODUCEDATE TIMESTAMP, FEXPIRYDATE TIMESTAMP)");
                DBUtils.Execute(ctx, "INSERT INTO T_STK_INVENTORY VALUES (3, 7, 1, '1', 5, '2024-01-01', '2025-01-01')");
                DBUtils.Execute(ctx, "INSERT INTO T_STK_INVENTORY VALUES (3, 7, 1, '1', 50, '2024-03-01', '2025-03-01')");
                var arg = new IxbeNo.Core.SCM.Args.GetInvStockDetailArg { MaterialMasterId = 3, LotId = 7, StockOrgId = 1 };

                // No rule given: the documented default, stock quantity first.
                var dates = new LotService().GetLotInvExpiryInfo(ctx, arg, null);

                Assert.Equal(new DateTime(2024, 3, 1), dates["ProduceDate"]);
                Assert.Equal(new DateTime(2025, 3, 1), dates["ExpiryDate"]);
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_STK_INVENTORY");
            }
        }

        [Fact]
        public void MaterialAbcGroupWriteBackChangesOnlyTheEditedDetailAndLeavesUntouchedScratchRows()
        {
            FreshDomain.Run(MaterialAbcGroupEditOneRow);
        }

        static Context PurchaseAndAbcGroupConnect()
        {
            // As in MinusCheckCleanup: keep the connection string when System.Web swaps the configuration.
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            return new Context();
        }

        static void MaterialAbcGroupEditOneRow()
        {
            var ctx = PurchaseAndAbcGroupConnect();
            // The scratch table has the columns of CreatePgTmpTable (whose index takes the table's own name on PostgreSQL).
            const string tbName = "TMP_ABCGROUPSCRATCH";
            try
            {
                // Bill 1 has group G1 (entry 100) holding material 501 (detail 10) and material 502 (detail 11).
                DBUtils.Execute(ctx, "CREATE TABLE T_STK_MATERIALABCGROUPETY (FENTRYID BIGINT, FID BIGINT, FGROUPNO VARCHAR(30))");
                DBUtils.Execute(ctx, "CREATE TABLE T_STK_MATERIALABCGROUPMAT (FDETAILID BIGINT, FENTRYID BIGINT, FSEQ INT, FMATERIALID BIGINT, FMUSTSELECT VARCHAR(1), FISCYCLECOUNT VARCHAR(1), FNOTE VARCHAR(255))");
                DBUtils.Execute(ctx, "CREATE TABLE " + tbName + " (FENTRYID INT, FID INT, FGROUPNO VARCHAR(30), FGROUPNAME VARCHAR(100), FDETAILID INT, FSEQ INT, FMATERIALID INT, FMUSTSELECT VARCHAR(1), FISCYCLECOUNT VARCHAR(1), FNOTE VARCHAR(255), FFLAG INT, FTMPID INT PRIMARY KEY)");
                DBUtils.Execute(ctx, "INSERT INTO T_STK_MATERIALABCGROUPETY VALUES (100, 1, 'G1')");
                DBUtils.Execute(ctx, "INSERT INTO T_STK_MATERIALABCGROUPMAT VALUES (10, 100, 1, 501, '0', '0', 'a'), (11, 100, 2, 502, '0', '0', 'b')");
                // The screen reads group G1 into the scratch table (flag 0) and edits the note of material 501 (flag 3).
                var service = new MaterialABCGroupService();
                int page = 1, pageCount = 0;
                service.GetMaterialByPage(ctx, tbName, 1, "G1", 0, ref page, ref pageCount);
                DBUtils.Execute(ctx, "UPDATE " + tbName + " SET FNOTE = 'edited', FFLAG = 3 WHERE FDETAILID = 10");

                service.ConvertDataFormTmpTable(ctx, tbName, 1);

                Assert.Equal("edited", DBUtils.ExecuteScalar<string>(ctx, "SELECT FNOTE FROM T_STK_MATERIALABCGROUPMAT WHERE FDETAILID = 10", null));
                Assert.Equal(502L, DBUtils.ExecuteScalar<long>(ctx, "SELECT COALESCE(FMATERIALID, 0) FROM T_STK_MATERIALABCGROUPMAT WHERE FDETAILID = 11", -1L));
                Assert.Equal(100L, DBUtils.ExecuteScalar<long>(ctx, "SELECT COALESCE(FENTRYID, 0) FROM " + tbName + " WHERE FTMPID = 2", -1L));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_STK_MATERIALABCGROUPETY");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_STK_MATERIALABCGROUPMAT");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + tbName);
            }
        }

        [Fact]
        public void PurchaseBillTypesNamedInTwoLanguagesAreListedOnce()
        {
            FreshDomain.Run(PurchaseBillTypesTwoLanguages);
        }

        static void PurchaseBillTypesTwoLanguages()
        {
            var ctx = PurchaseAndAbcGroupConnect();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_BAS_BILLTYPE (FBILLTYPEID VARCHAR(36), FBILLFORMID VARCHAR(36), FDOCUMENTSTATUS CHAR(1), FFORBIDSTATUS CHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_BAS_BILLTYPE_L (FBILLTYPEID VARCHAR(36), FLOCALEID INT, FNAME VARCHAR(100))");
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_BILLTYPE VALUES ('bt1', 'PUR_PurchaseOrder', 'C', 'A')");
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_BILLTYPE_L VALUES ('bt1', 2052, 'Standard PO (zh)'), ('bt1', 1033, 'Standard PO')");

                var types = new PurchaseNewService().GetBillTypes(ctx, "PUR_PurchaseOrder");

                Assert.Equal(new[] { "bt1" }, types.Keys);
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BAS_BILLTYPE");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BAS_BILLTYPE_L");
            }
        }

        [Fact]
        public void RuleObjectBuilderGivesARowOnlyItsShareOfTheNumbersOfASharedModel()
        {
            // Two rows with the same model share one builder that made two numbers; each row asks for one.
            Type type = typeof(SerialService).Assembly.GetType("IxbeNo.SCM.App.Core.RuleCode.MaterialRuleSNBuilder");
            object builder = Activator.CreateInstance(type, true);
            var numbers = (System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>)type.BaseType.GetField("_numbers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(builder);
            numbers.Add(new System.Collections.Generic.KeyValuePair<string, string>("SN{0}", "SN001"));
            numbers.Add(new System.Collections.Generic.KeyValuePair<string, string>("SN{0}", "SN002"));
            System.Reflection.MethodInfo next = type.GetMethod("GetNextNumber", new[] { typeof(string), typeof(int) });

            Assert.Equal(new[] { "SN001" }, (string[])next.Invoke(builder, new object[] { "SN{0}", 1 }));
            Assert.Equal(new[] { "SN002" }, (string[])next.Invoke(builder, new object[] { "SN{0}", 1 }));
        }

        [Fact]
        public void SerialGenByNumKeepsTheStoredMaximumWhenALowerRunIsGenerated()
        {
            FreshDomain.Run(SerialGenByNumKeepsMaximum);
        }

        static void SerialGenByNumKeepsMaximum()
        {
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context { DatabaseType = DatabaseType.PostgreSQL };
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_STK_SERIALGENBYNUM (FID BIGINT, FPREFIX VARCHAR(100), FSUFFIX VARCHAR(100), FNUMMAX BIGINT)");
                // Numbers up to A0050 were issued before; a run starting again at 5 issues A0005 and A0006.
                DBUtils.Execute(ctx, "INSERT INTO T_STK_SERIALGENBYNUM VALUES (1, 'A', ' ', 50)");
                var info = new IxbeNo.Core.SCM.STK.GenSerialByOriValInfo { Prefix = "A", Suffix = "", OriVal = 5, Stride = 1, Length = 4, Count = 2, Stuff = '0' };
                var service = new SerialService();

                Assert.Equal(new System.Collections.Generic.List<string> { "A0005", "A0006" }, service.GenSerialMasterByOriValInfo(ctx, info));
                Assert.Equal(50L, service.GetSerialMasterByOriValInfoMaxNum(ctx, info));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_STK_SERIALGENBYNUM");
            }
        }

        [Fact]
        public void SPAllocateCheckReportsAMaterialMissingInOneOfTwoTargetOrgs()
        {
            FreshDomain.Run(SPAllocateCheckTwoTargetOrgs);
        }

        static void SPAllocateCheckTwoTargetOrgs()
        {
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context { DatabaseType = DatabaseType.PostgreSQL, IsMultiOrg = true };
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_META_BASEDATATYPE (FBASEDATATYPEID VARCHAR(100), FSTRATEGYTYPE INT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_MATERIAL (FMATERIALID BIGINT, FMASTERID BIGINT, FUSEORGID BIGINT, FNUMBER VARCHAR(100), FDOCUMENTSTATUS CHAR(1), FFORBIDSTATUS CHAR(1))");
                // Material 11 is allocated (approved, enabled) to org 100 only.
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIAL VALUES (11, 11, 100, 'M01', 'C', 'A')");
                // The expanded BOM uses it once for org 100 and once for org 200.
                string expand = "SELECT 11 AS FMATERIALID, 100 AS FTARGETORGID UNION ALL SELECT 11, 200";
                System.Collections.Generic.List<long> errMtrls;

                new SPCommonService().ValidateMtrlHasAllocatedToTargetOrg(ctx, expand, "FTARGETORGID", out errMtrls);

                Assert.Equal(new System.Collections.Generic.List<long> { 11 }, errMtrls);
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BD_MATERIAL");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_META_BASEDATATYPE");
            }
        }

        [Fact]
        public void StockCloseDateCheckLeavesOtherCategoriesAndOrganisationsOfTheCloseProfileAsTheyAre()
        {
            FreshDomain.Run(StockCloseProfileCheck);
        }

        static void StockCloseProfileCheck()
        {
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_STK_CLOSEPROFILE (FCLOSEID INT, FCATEGORY VARCHAR(10), FORGID INT, FCLOSEDATE TIMESTAMP)");
                DBUtils.Execute(ctx, "CREATE TABLE t_stkclose_tmp_h6 (FORGID INT, FCLOSEDATE TIMESTAMP)");
                // Org 1 is being closed; org 2's STK profile and org 1's profile of another category are not part of it.
                DBUtils.Execute(ctx, "INSERT INTO T_STK_CLOSEPROFILE VALUES (1, 'STK', 1, '2026-01-31'), (2, 'STK', 2, '2026-01-31'), (3, 'CB', 1, '2026-01-31')");
                DBUtils.Execute(ctx, "INSERT INTO t_stkclose_tmp_h6 VALUES (1, '2026-01-31')");

                var ret = new System.Collections.Generic.List<IxbeNo.Core.SCM.STK.StockOrgOperateResult>
                {
                    new IxbeNo.Core.SCM.STK.StockOrgOperateResult { StockOrgID = 1, OperateSuccess = true, ErrInfo = new System.Collections.Generic.List<IxbeNo.Core.SCM.STK.OperateErrorInfo>() }
                };
                typeof(StockCloseService).GetMethod("CheckStockOrgInvAcctCloseDate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(new StockCloseService(), new object[] { ctx, "t_stkclose_tmp_h6", 1, new DateTime(2026, 2, 28), new System.Collections.Generic.List<long> { 1 }, ret });

                Assert.Equal(2L, DBUtils.ExecuteScalar<long>(ctx, "SELECT COALESCE(FORGID, -1) FROM T_STK_CLOSEPROFILE WHERE FCLOSEID = 2", -1L));
                Assert.Equal(1L, DBUtils.ExecuteScalar<long>(ctx, "SELECT COALESCE(FORGID, -1) FROM T_STK_CLOSEPROFILE WHERE FCLOSEID = 3", -1L));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_STK_CLOSEPROFILE");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_stkclose_tmp_h6");
            }
        }

        [Fact]
        public void SpInStockActualQtyFillKeepsTheQuantitiesOfScrapRows()
        {
            FreshDomain.Run(SpInStockActualQtyFill);
        }

        static void SpInStockActualQtyFill()
        {
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE t_spinstock_expand_h6 (FID INT, FENTRYID INT, FQTY DECIMAL(23,10), FBASEQTY DECIMAL(23,10), FACTUALQTY DECIMAL(23,10), FBASEACTUALQTY DECIMAL(23,10))");
                DBUtils.Execute(ctx, "CREATE TABLE t_spinstock_expand_h6_A (FID INT, FENTRYID INT, FISGETSCRAP CHAR(1))");
                // Entry 1 is a normal row, entry 2 a scrap row whose actual quantities are already set.
                DBUtils.Execute(ctx, "INSERT INTO t_spinstock_expand_h6 VALUES (1, 1, 4, 8, 0, 0), (1, 2, 3, 6, 5, 10)");
                DBUtils.Execute(ctx, "INSERT INTO t_spinstock_expand_h6_A VALUES (1, 1, '0'), (1, 2, '1')");

                typeof(SpInStockService).GetMethod("UpdateBomExpandTmpTableActualQty", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(new SpInStockService(), new object[] { ctx, "t_spinstock_expand_h6" });

                Assert.Equal(4m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT FACTUALQTY FROM t_spinstock_expand_h6 WHERE FENTRYID = 1", -1m));
                Assert.Equal(5m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT COALESCE(FACTUALQTY, -1) FROM t_spinstock_expand_h6 WHERE FENTRYID = 2", -1m));
                Assert.Equal(10m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT COALESCE(FBASEACTUALQTY, -1) FROM t_spinstock_expand_h6 WHERE FENTRYID = 2", -1m));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_spinstock_expand_h6");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_spinstock_expand_h6_A");
            }
        }

        [Fact]
        public void UnLockStockByDateReducesTheSalesOrderLinkDemandByTheReleasedQuantity()
        {
            FreshDomain.Run(UnLockStockByDateReducesDemand);
        }

        static void UnLockStockByDateReducesDemand()
        {
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            string[] tables = { "T_PLN_RESERVELINK", "T_PLN_RESERVELINKENTRY", "T_SAL_ORDER", "T_SAL_ORDERENTRY", "T_BD_MATERIALSTOCK", "T_BD_UNIT", "T_BD_LOTMASTER", "T_STK_INVENTORY", "T_STK_LOCKSTOCKLOG" };
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_PLN_RESERVELINK (FID BIGINT, FDEMANDFORMID VARCHAR(50), FDEMANDINTERID VARCHAR(36), FDEMANDENTRYID VARCHAR(36), FBASEDEMANDQTY DECIMAL(23,10))");
                DBUtils.Execute(ctx, @"CREATE TABLE T_PLN_RESERVELINKENTRY (FENTRYID BIGINT, FID BIGINT, FSUPPLYFORMID VARCHAR(50), FSUPPLYINTERID VARCHAR(36), FLINKTYPE CHAR(1),
                    FMATERIALID BIGINT, FBOMID BIGINT DEFAULT 0, FMTONO VARCHAR(255) DEFAULT ' ', FPROJECTNO VARCHAR(80) DEFAULT ' ', FAUXPROPID BIGINT DEFAULT 0, FLOT BIGINT DEFAULT 0,
                    FSTOCKID BIGINT DEFAULT 0, FSTOCKLOCID BIGINT DEFAULT 0, FBASEUNITID BIGINT DEFAULT 0, FBASEQTY DECIMAL(23,10), FSECUNITID BIGINT DEFAULT 0, FSECQTY DECIMAL(23,10) DEFAULT 0,
                    FRESERVEDATE TIMESTAMP, FRESERVEDAYS INT DEFAULT 0, FRELEASEDATE TIMESTAMP)");
                DBUtils.Execute(ctx, "CREATE TABLE T_SAL_ORDER (FID BIGINT, FBILLTYPEID VARCHAR(36), FBILLNO VARCHAR(80))");
                DBUtils.Execute(ctx, "CREATE TABLE T_SAL_ORDERENTRY (FENTRYID BIGINT, FID BIGINT, FSEQ INT, FLOCKFLAG CHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_MATERIALSTOCK (FMATERIALID BIGINT, FSTOREUNITID BIGINT, FSTOREURNUM DECIMAL(23,10), FSTOREURNOM DECIMAL(23,10), FISEXPPARTOFLOT CHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_UNIT (FUNITID BIGINT, FPRECISION INT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_LOTMASTER (FLOTID BIGINT, FPRODUCEDATE TIMESTAMP, FEXPIRYDATE TIMESTAMP)");
                DBUtils.Execute(ctx, @"CREATE TABLE T_STK_INVENTORY (FID VARCHAR(36), FSTOCKORGID BIGINT, FPRODUCEDATE TIMESTAMP, FEXPIRYDATE TIMESTAMP, FOWNERTYPEID VARCHAR(36),
                    FOWNERID BIGINT, FKEEPERTYPEID VARCHAR(36), FKEEPERID BIGINT, FSTOCKSTATUSID BIGINT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_STK_LOCKSTOCKLOG (" + string.Join(" VARCHAR(255),", "FID,FLOCKTYPE,FOPERATETYPE,FOPERATORID,FOPERATEDATE,FSTOCKORGID,FOBJECTID,FBILLTYPEID,FBIZBILLNO,FBILLID,FBILLSEQ,FENTIRYKEY,FBILLDETAILID,FMATERIALID,FBOMID,FMTONO,FPROJECTNO,FAUXPROPID,FLOT,FPRODUCEDATE,FEXPIRYDATE,FSTOCKID,FSTOCKLOCID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKSTATUSID,FUNITID,FQTY,FBASEUNITID,FBASEQTY,FSECUNITID,FSECQTY,FLOCKSTOCKID,FBILLNO,FRESERVEDATE,FRESERVEDAYS,FRELEASEDATE,FRESERVELINKENTRYID,FUNLOCKNOTE".Split(',')) + " VARCHAR(255))");

                // Sales order entry 1001 reserves 10 on link 1 through two entries: 4 released yesterday, 6 still held.
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDER VALUES (100, 'BT', 'SO001')");
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDERENTRY VALUES (1001, 100, 1, '1')");
                DBUtils.Execute(ctx, "INSERT INTO T_PLN_RESERVELINK VALUES (1, 'SAL_SaleOrder', '100', '1001', 10)");
                DBUtils.Execute(ctx, @"INSERT INTO T_PLN_RESERVELINKENTRY (FENTRYID, FID, FSUPPLYFORMID, FSUPPLYINTERID, FLINKTYPE, FMATERIALID, FBASEQTY, FRELEASEDATE) VALUES
                    (11, 1, 'STK_Inventory', 'INV1', '4', 7, 4, CURRENT_DATE - 1), (12, 1, 'STK_Inventory', 'INV1', '4', 7, 6, NULL)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIALSTOCK VALUES (7, 5, 1, 1, '0')");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_UNIT VALUES (5, 2)");
                DBUtils.Execute(ctx, "INSERT INTO T_STK_INVENTORY VALUES ('INV1', 1, NULL, NULL, 'BD_OwnerOrg', 1, 'BD_KeeperOrg', 1, 10000)");

                Kingdee.BOS.Contracts.IScheduleService job = new UnLockStockByDateBGService();
                job.Run(ctx, new Schedule());

                Assert.Equal(0L, DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_PLN_RESERVELINKENTRY WHERE FENTRYID = 11", -1L));
                Assert.Equal(6m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT FBASEDEMANDQTY FROM T_PLN_RESERVELINK WHERE FID = 1", -1m));
            }
            finally
            {
                foreach (string table in tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
                }
                DBUtils.Execute(ctx, "DROP SEQUENCE IF EXISTS z_t_stk_lockstocklog");
            }
        }

        [Fact]
        public void NewSellPriceAnswersAPriceListOfAPermittedOrganisationAndRefusesAnother()
        {
            FreshDomain.Run(NewSellPriceOnlyForPermittedLists);
        }

        [Fact]
        public void SellPriceDetailAnswersAPriceListOfAPermittedOrganisationAndRefusesAnother()
        {
            FreshDomain.Run(SellPriceDetailOnlyForPermittedLists);
        }

        static readonly string[] PriceTables = { "T_SAL_PRICELIST", "T_SAL_PRICELIST_L", "T_SAL_PRICELIST_ISSUE", "T_ORG_ORGANIZATIONS_L", "T_SAL_PRICELISTENTRY",
            "T_BD_MATERIAL", "T_BD_MATERIAL_L", "T_BD_MATERIALCATEGORY_L", "T_BD_UNIT_L", "t_BD_MaterialSale", "T_BD_CURRENCY", "T_BD_CURRENCY_L",
            "T_BAS_ASSISTANTDATAENTRY_L", "T_SAL_APPLYCUSTOMER", "T_BD_CUSTOMER_L", "T_SAL_APPLYSALESMAN", "V_BD_SALESMAN_L", "T_BD_DEPARTMENT_L", "V_BD_OPERATORGROUP_L" };

        // The user (id 0) may use organisation 100 only. Price list 1 belongs to organisation 100, price list 2 to organisation 200;
        // each prices material M1 at 9.5.
        static Context PriceListsOfTwoOrganisations()
        {
            var ctx = new Context();
            // The permission service is not in this build: the user's organisations go into the service's per-user cache.
            var cache = (System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<long>>)typeof(MobileService)
                .GetField("UserOrgCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            cache[ctx.UserId] = new System.Collections.Generic.List<long> { 100 };
            DropPriceTables(ctx);
            DBUtils.Execute(ctx, "CREATE TABLE T_SAL_PRICELIST (FID BIGINT, FNUMBER VARCHAR(30), FSALEORGID BIGINT, FPRICEOBJECT VARCHAR(10), FLIMITCUSTOMER VARCHAR(10), FLIMITSALESMAN VARCHAR(10), FDOCUMENTSTATUS CHAR(1), FFORBIDSTATUS CHAR(1), FCURRENCYID BIGINT, FPRICETYPE VARCHAR(36))");
            DBUtils.Execute(ctx, "CREATE TABLE T_SAL_PRICELIST_L (FID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_SAL_PRICELIST_ISSUE (FID BIGINT, FISSUEORGID BIGINT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_ORG_ORGANIZATIONS_L (FORGID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_SAL_PRICELISTENTRY (FID BIGINT, FMATERIALID BIGINT, FMATERIALTYPEID BIGINT, FUNITID BIGINT, FPRICEBASE DECIMAL(23,10), FPRICE DECIMAL(23,10), FTOQTY DECIMAL(23,10), FEFFECTIVEDATE TIMESTAMP, FEXPRIYDATE TIMESTAMP, FFORBIDSTATUS CHAR(1), FROWAUDITSTATUS CHAR(1), FAUXPROPID BIGINT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_MATERIAL (FMATERIALID BIGINT, FNUMBER VARCHAR(30))");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_MATERIAL_L (FMATERIALID BIGINT, FNAME VARCHAR(80), FSPECIFICATION VARCHAR(80), FLOCALEID INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_MATERIALCATEGORY_L (FCATEGORYID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_UNIT_L (FUNITID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
            DBUtils.Execute(ctx, "CREATE TABLE t_BD_MaterialSale (FMATERIALID BIGINT, FSALEPRICEUNITID BIGINT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_CURRENCY (FCURRENCYID BIGINT, FPRICEDIGITS INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_CURRENCY_L (FCURRENCYID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_BAS_ASSISTANTDATAENTRY_L (FENTRYID VARCHAR(36), FDATAVALUE VARCHAR(80), FLOCALEID INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_SAL_APPLYCUSTOMER (FID BIGINT, FCUSTID BIGINT, FCUSTTYPEID VARCHAR(36))");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_CUSTOMER_L (FCUSTID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_SAL_APPLYSALESMAN (FID BIGINT, FSALERID BIGINT, FDEPTID BIGINT, FSALEGROUPID BIGINT)");
            DBUtils.Execute(ctx, "CREATE TABLE V_BD_SALESMAN_L (FID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_DEPARTMENT_L (FDEPTID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
            DBUtils.Execute(ctx, "CREATE TABLE V_BD_OPERATORGROUP_L (FENTRYID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
            DBUtils.Execute(ctx, "INSERT INTO T_SAL_PRICELIST VALUES (1, 'P1', 100, NULL, NULL, NULL, 'C', 'A', 1, ' '), (2, 'P2', 200, NULL, NULL, NULL, 'C', 'A', 1, ' ')");
            DBUtils.Execute(ctx, "INSERT INTO T_SAL_PRICELIST_L VALUES (1, 'List 1', 2052), (2, 'List 2', 2052)");
            DBUtils.Execute(ctx, "INSERT INTO T_ORG_ORGANIZATIONS_L VALUES (100, 'Org 100', 2052), (200, 'Org 200', 2052)");
            DBUtils.Execute(ctx, "INSERT INTO T_SAL_PRICELISTENTRY VALUES (1, 7, 0, 5, 1, 9.5, 100, NULL, NULL, 'A', 'A', 0), (2, 7, 0, 5, 1, 9.5, 100, NULL, NULL, 'A', 'A', 0)");
            DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIAL VALUES (7, 'M1')");
            DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIAL_L VALUES (7, 'Bolt', ' ', 2052)");
            DBUtils.Execute(ctx, "INSERT INTO T_BD_UNIT_L VALUES (5, 'pcs', 2052)");
            DBUtils.Execute(ctx, "INSERT INTO t_BD_MaterialSale VALUES (7, 5)");
            DBUtils.Execute(ctx, "INSERT INTO T_BD_CURRENCY VALUES (1, 2)");
            DBUtils.Execute(ctx, "INSERT INTO T_BD_CURRENCY_L VALUES (1, 'CNY', 2052)");
            return ctx;
        }

        static void DropPriceTables(Context ctx)
        {
            foreach (string table in PriceTables)
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
            }
        }

        [Fact]
        public void InventorySearchAnswersAStockRowWithoutReservations()
        {
            FreshDomain.Run(InventorySearchUnreservedRow);
        }

        static readonly string[] InventoryTables = { "T_STK_INVENTORY", "T_PLN_RESERVELINKENTRY", "T_BD_MATERIAL", "T_BD_MATERIALSTOCK", "T_BD_MATERIAL_L",
            "T_BD_UNIT", "T_BD_UNIT_L", "T_BD_STOCK", "T_BD_STOCK_L", "T_ORG_ORGANIZATIONS_L" };

        static void InventorySearchUnreservedRow()
        {
            var ctx = new Context();
            var cache = (System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<long>>)typeof(MobileService)
                .GetField("UserOrgCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            cache[ctx.UserId] = new System.Collections.Generic.List<long> { 100 };
            try
            {
                foreach (string table in InventoryTables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
                }
                DBUtils.Execute(ctx, "CREATE TABLE T_STK_INVENTORY (FID VARCHAR(36), FSTOCKORGID BIGINT, FMATERIALID BIGINT, FSTOCKUNITID BIGINT, FSTOCKID BIGINT, FOWNERID BIGINT, FBASEQTY DECIMAL(23,10))");
                DBUtils.Execute(ctx, "CREATE TABLE T_PLN_RESERVELINKENTRY (FSUPPLYFORMID VARCHAR(50), FSUPPLYINTERID VARCHAR(36), FBASEQTY DECIMAL(23,10), FSECQTY DECIMAL(23,10))");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_MATERIAL (FMATERIALID BIGINT, FMASTERID BIGINT, FUSEORGID BIGINT, FNUMBER VARCHAR(30), FMNEMONICCODE VARCHAR(30))");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_MATERIALSTOCK (FMATERIALID BIGINT, FSTOREURNUM DECIMAL(23,10), FSTOREURNOM DECIMAL(23,10))");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_MATERIAL_L (FMATERIALID BIGINT, FNAME VARCHAR(80), FSPECIFICATION VARCHAR(80), FLOCALEID INT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_UNIT (FUNITID BIGINT, FPRECISION INT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_UNIT_L (FUNITID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_STOCK (FSTOCKID BIGINT, FNUMBER VARCHAR(30))");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_STOCK_L (FSTOCKID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_ORG_ORGANIZATIONS_L (FORGID BIGINT, FNAME VARCHAR(80), FLOCALEID INT)");
                // Material M1 of organisation 100 has 8 in stock and nothing reserved.
                DBUtils.Execute(ctx, "INSERT INTO T_STK_INVENTORY VALUES ('INV1', 100, 7, 5, 3, 0, 8)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIAL VALUES (7, 7, 100, 'M1', ' ')");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIALSTOCK VALUES (7, 1, 1)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIAL_L VALUES (7, 'Bolt', ' ', 2052)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_UNIT VALUES (5, 2)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_UNIT_L VALUES (5, 'pcs', 2052)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_STOCK VALUES (3, 'S1')");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_STOCK_L VALUES (3, 'Main', 2052)");

                var found = new MobileService().InventorySearch(ctx, 100, "M1", 1, -1);

                Assert.Equal(1, found["Result"]);
                var row = (Kingdee.BOS.JSON.JSONObject)((Kingdee.BOS.JSON.JSONArray)found["Data"])[0];
                Assert.Equal(8m, Convert.ToDecimal(row["Qty"]));
                Assert.Equal(0m, Convert.ToDecimal(row["LockQty"]));
            }
            finally
            {
                foreach (string table in InventoryTables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
                }
            }
        }

        static void NewSellPriceOnlyForPermittedLists()
        {
            var ctx = PriceListsOfTwoOrganisations();
            try
            {
                var own = new MobileService().NewSellPrice(ctx, 1, new Kingdee.BOS.JSON.JSONArray(), 1, -1);
                Assert.Equal(1, own["Result"]);
                Assert.Single((Kingdee.BOS.JSON.JSONArray)own["Data"]);

                var other = new MobileService().NewSellPrice(ctx, 2, new Kingdee.BOS.JSON.JSONArray(), 1, -1);
                Assert.Equal(2, other["Result"]);
                Assert.Empty((Kingdee.BOS.JSON.JSONArray)other["Data"]);
            }
            finally
            {
                DropPriceTables(ctx);
            }
        }

        static void SellPriceDetailOnlyForPermittedLists()
        {
            var ctx = PriceListsOfTwoOrganisations();
            try
            {
                var own = new MobileService().SellPriceDetail(ctx, 1, "M1", 1, -1);
                Assert.Equal(1, own["Result"]);
                Assert.Single((Kingdee.BOS.JSON.JSONArray)own["Data"]);

                var other = new MobileService().SellPriceDetail(ctx, 2, "M1", 1, -1);
                Assert.Equal(2, other["Result"]);
                Assert.Empty((Kingdee.BOS.JSON.JSONArray)other["Data"]);
            }
            finally
            {
                DropPriceTables(ctx);
            }
        }

        [Fact]
        public void PickMaterialEntriesAreKeptToTheAllowedDocumentStatuses()
        {
            FreshDomain.Run(PickMaterialAllowedStatuses);
        }

        static void PickMaterialAllowedStatuses()
        {
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_SP_PICKMTRL, T_SP_PICKMTRLDATA");
                DBUtils.Execute(ctx, "CREATE TABLE T_SP_PICKMTRL (FID BIGINT, FBILLNO VARCHAR(80), FDOCUMENTSTATUS CHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_SP_PICKMTRLDATA (FID BIGINT, FENTRYID BIGINT, FAPPQTY DECIMAL(23,10), FACTUALQTY DECIMAL(23,10), FSELPRCDRETURNQTY DECIMAL(23,10), FBASEAPPQTY DECIMAL(23,10), FBASEACTUALQTY DECIMAL(23,10), FBASESELPRCDRETURNQTY DECIMAL(23,10))");
                // Bill 1 is audited, bill 2 only created.
                DBUtils.Execute(ctx, "INSERT INTO T_SP_PICKMTRL VALUES (1, 'PK1', 'C'), (2, 'PK2', 'A')");
                DBUtils.Execute(ctx, "INSERT INTO T_SP_PICKMTRLDATA VALUES (1, 11, 5, 5, 0, 5, 5, 0), (2, 21, 5, 5, 0, 5, 5, 0)");

                var rows = new SpPickMtrlService().GetSpPickMtrlEntryDataInfo(ctx, new System.Collections.Generic.List<long> { 11, 21 },
                    new System.Collections.Generic.List<Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus> { Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus.KdApproved });

                Assert.Single(rows);
                Assert.Equal("PK1", Convert.ToString(rows[0]["FBILLNO"]));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_SP_PICKMTRL, T_SP_PICKMTRLDATA");
            }
        }

        [Fact]
        public void StockCountSchemeFilterTakesTheEndDateOfItsOwnPlanInASharedOrganisation()
        {
            // Two close-date plans of organisation 1, backed up on 31 March and 30 June, in the order GetStockOrgDate lists them.
            var orgDates = new System.Collections.Generic.List<IxbeNo.Core.SCM.STK.OrgDate>
            {
                new IxbeNo.Core.SCM.STK.OrgDate { OrgId = 1, BeginDate = new DateTime(2024, 1, 1), EndDate = new DateTime(2024, 3, 31) },
                new IxbeNo.Core.SCM.STK.OrgDate { OrgId = 1, BeginDate = new DateTime(2024, 1, 1), EndDate = new DateTime(2024, 6, 30) }
            };
            var type = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("StkCountScheme");
            foreach (string name in new[] { "StockOrgId_Id", "BackUpType", "BackUpDATE", "OwnerTypeId", "OwnerId", "KeeperTypeId", "KeeperId", "StockId", "StockIdTo", "MaterialId", "MaterialIdTo", "FilterString" })
            {
                type.RegisterSimpleProperty(name, typeof(object));
            }
            var scheme = new Kingdee.BOS.Orm.DataEntity.DynamicObject(type);
            scheme["StockOrgId_Id"] = 1L;
            scheme["BackUpType"] = "CloseDate";
            scheme["BackUpDATE"] = new DateTime(2024, 6, 30);

            string filter = new StockCountService().GetSchemeFilter(new Context(), scheme, false, orgDates);

            Assert.Contains("'2024-06-30 00:00:00'", filter);
        }

        [Fact]
        public void StockBillMaterialCheckerFilterClosesEachBracketItOpens()
        {
            Type checkerType = typeof(StockCountService).Assembly.GetType("IxbeNo.SCM.App.Core.PAT.StockBillMatChecker");
            object checker = Activator.CreateInstance(checkerType, new Context(), new System.Collections.Generic.List<IxbeNo.Core.SCM.STK.OrgDate>());
            string filter = (string)checkerType.GetMethod("GetCommonFilter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(checker, null);

            // The base checker puts the filter in brackets of its own: " AND (" + filter + " ) ".
            string combined = " 1= 1 AND (" + filter + " ) ";
            Assert.Equal(combined.Split('(').Length, combined.Split(')').Length);
        }
    }
}
