using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.MFG.ServiceHelper.PLN;
using Xunit;

// Needs ProjectReferences to 078_IxbeNoMFGPLNAppCore (the report service) and 119_IxbeNoMFGServiceHelper (057's way to it).
namespace Enterprise.Tests
{
    public class P078_SupplyDemandReportTests
    {
        [Fact]
        public void TheSupplyDemandReportShowsAMaterialsStockDemandAndSupplyPerPeriod()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(RunTheReport);
        }

        static void RunTheReport()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P010).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            var ctx = new Context();
            DropTables(ctx);
            try
            {
                // Material P078-M1 (id 1001, its own master) of organization 1, bought (ERP class 1), approved and in use.
                Table(ctx, "T_BD_MATERIAL (FMATERIALID BIGINT, FMASTERID BIGINT, FUSEORGID BIGINT, FNUMBER VARCHAR(80), FDOCUMENTSTATUS CHAR(1), FFORBIDSTATUS CHAR(1))", "(1001, 1001, 1, 'P078-M1', 'C', 'A')");
                Table(ctx, "T_BD_MATERIALBASE (FMATERIALID BIGINT, FERPCLSID VARCHAR(20), FBASEUNITID BIGINT)", "(1001, '1', 10)");
                // No tracking number, BOM or aux property affects its planning.
                Table(ctx, "T_BD_MATERIALINVPTY (FMATERIALID BIGINT, FINVPTYID BIGINT, FISENABLE CHAR(1), FISAFFECTPLAN CHAR(1))", null);
                Table(ctx, "T_BD_MATERIALAUXPTY (FMATERIALID BIGINT, FAUXPROPERTYID BIGINT, FISAFFECTPLAN CHAR(1))", null);
                // 100 in stock 5 (stock status 7, available to MRP); none of it reserved.
                Table(ctx, "T_STK_INVENTORY (FID VARCHAR(36), FMATERIALID BIGINT, FSTOCKORGID BIGINT, FSTOCKID BIGINT, FSTOCKSTATUSID BIGINT, FBASEQTY DECIMAL(23,10), FMTONO VARCHAR(80), FBOMID BIGINT, FAUXPROPID BIGINT, FBASEUNITID BIGINT)", "('INV1', 1001, 1, 5, 7, 100, ' ', 0, 0, 10)");
                // 30 short in stock 6: a negative stock line is a demand (MinusStockDataPolicy, filter 'FBaseQty<0' of MRP_DP_MIS_D below).
                DBUtils.Execute(ctx, "INSERT INTO T_STK_INVENTORY VALUES ('INV2', 1001, 1, 6, 7, -30, ' ', 0, 0, 10)");
                Table(ctx, "T_BD_STOCK (FSTOCKID BIGINT, FMASTERID BIGINT, FUSEORGID BIGINT)", "(5, 5, 1), (6, 6, 1)");
                Table(ctx, "T_BD_STOCK_L (FSTOCKID BIGINT, FLOCALEID INT, FNAME VARCHAR(80))", "(5, 2052, 'Stock 5'), (6, 2052, 'Stock 6')");
                Table(ctx, "T_BD_STOCKSTATUS (FSTOCKSTATUSID BIGINT, FAVAILABLEMRP CHAR(1))", "(7, '1')");
                Table(ctx, "T_META_OBJECTTYPE (FID VARCHAR(36), FKERNELXML TEXT)", null);
                // Stock on hand as a form (the negative-stock demand policy queries it).
                StoreForm(ctx, "STK_Inventory", "T_STK_INVENTORY", "FMaterialId:@BD_MATERIAL FStockOrgId:l FStockId:@BD_STOCK FMtoNo:s FBomId:l FAuxPropId:l FBaseUnitId:l FBaseQty:d");
                // The base data it looks up: the material's master id and the stock's name (the demand's bill number).
                StoreForm(ctx, "BD_MATERIAL", "T_BD_MATERIAL", "FMasterId:l FNumber:s", "FMATERIALID");
                StoreForm(ctx, "BD_STOCK", "T_BD_STOCK", "FMasterId:l FName:n", "FSTOCKID");
                // The MRP data models the policies read their filters from (MFGBillFieldLinkUtil): negative stock only.
                StoreForm(ctx, "MFG_BILLFIELDLINK", "T_P078_BILLFIELDLINK", "FBillNo:s");
                StoreForm(ctx, "MRP_BUSINESSMODEL", "T_P078_BUSINESSMODEL", "FNumber:s");
                StoreForm(ctx, "MRP_LOGICUNIT", "T_P078_LOGICUNIT", "FNumber:s");
                StoreForm(ctx, "MRP_DATAPOLICY", "T_P078_DATAPOLICY", "FNumber:s FDstFilter:s");
                DBUtils.Execute(ctx, "INSERT INTO T_P078_DATAPOLICY VALUES (1, 'MRP_DP_MIS_D', 'FBaseQty<0')");
                // The report's detail form (custom field maps are read from its operations: none here).
                StoreForm(ctx, "PLN_SupplyDemandStateDetail", "T_P078_SDDETAIL", "FBillNo:s");
                // Its base unit 10: two decimals, rounded half up.
                StoreForm(ctx, "BD_UNIT", "T_BD_UNIT", "FUNITID:l FPRECISION:l FROUNDTYPE:l");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_UNIT VALUES (10, 10, 2, 1)");
                Table(ctx, "T_PLN_RESERVELINK (FID BIGINT, FDEMANDFORMID VARCHAR(36), FDEMANDINTERID VARCHAR(36), FDEMANDENTRYID VARCHAR(36), FSRCFORMID VARCHAR(36), FSRCINTERID VARCHAR(36), FSRCENTRYID VARCHAR(36), FSRCBILLNO VARCHAR(80))", null);
                Table(ctx, "T_PLN_RESERVELINKENTRY (FID BIGINT, FENTRYID BIGINT, FSUPPLYINTERID VARCHAR(36), FSUPPLYFORMID VARCHAR(36), FSUPPLYENTRYID VARCHAR(36), FBASEQTY DECIMAL(23,10))", null);
                // Two periods of about a month from yesterday: negative stock is a demand of the day before the system date.
                DateTime day = DateTime.Today.AddDays(-1);
                // A sales order (as the MRP run's test stores it): 20 delivered in the second period, 15 after the report's end (left out).
                P078_MrpRunTests.StoreForm(ctx, "SAL_SaleOrder", "FBillHead:F", "T_SAL_ORDER", "BillNo:s FBillTypeID:s SaleOrgId_Id:l BusinessType:s ReturnType:s DocumentStatus:s",
                    "FSaleOrderEntry:F", "T_SAL_ORDERENTRY", "MaterialId:rBD_MATERIAL DeliveryDate:t MtoNo:s BomId_Id:l AuxPropId_Id:l BaseUnitId_Id:l StockBaseQty:d FSTOCKBASESTOCKOUTQTY:d FSTOCKBASEREBACKQTY:d");
                // No planning parameters set (consignment orders are not read apart).
                Table(ctx, "T_BAS_SYSPARAMETER (FORGID BIGINT, FPARAMETEROBJID VARCHAR(36), FPARAMETERS TEXT)", null);
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDER (FID, FBILLNO, FSALEORGID, FDOCUMENTSTATUS) VALUES (100, 'P078-SO', 1, 'C')");
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDERENTRY (FENTRYID, FID, FSEQ, FMATERIALID, FDELIVERYDATE, FBASEUNITID, FSTOCKBASEQTY) VALUES (1, 100, 1, 1001, @in, 10, 20), (2, 100, 2, 1001, @after, 10, 15)",
                    new List<SqlParam> { new SqlParam("@in", KDDbType.DateTime, day.AddDays(20)), new SqlParam("@after", KDDbType.DateTime, day.AddDays(40)) });
                var param = new DemandSupplyStateQueryParam { BeginDate = day, EndDate = day.AddDays(30), NoIncludeSS = true, SynQuery = true, ShowNoDemandMtrl = true };
                param.OrgIds.Add(1);
                param.MaterialNumbers.Add("P078-M1");
                param.ClsIds.Add("1");
                param.DemandBill["SAL_SaleOrder"] = new List<string>();
                param.TimeZoneField.Add(new PLNTimeZoneField { Seq = 1, PropertyKey = "F1", Guid = "G1", BeginDate = day, EndDate = day.AddDays(15) });
                param.TimeZoneField.Add(new PLNTimeZoneField { Seq = 2, PropertyKey = "F2", Guid = "G2", BeginDate = day.AddDays(15), EndDate = day.AddDays(31) });

                // The report as 057's SupplyDemandStateSummary.FillEntry runs a synchronous query: through 119's helper, which takes
                // ISupplyDemandStateRptService from 056's MFGServiceFactory (mapped to 078's SupplyDemandStateRptService).
                IOperationResult result = SupplyDemandStateRptServiceHelper.GetMtrlSupplyDemandState(ctx, param, Row("Summary", "RowId", "Seq", "Type", "MaterialId_Id", "MaterialType", "AuxPropId", "BaseUnitId_Id", "MtoNo", "BOM", "Inventory", "SafetyStock", "BaseMaxStockQty", "SumQty", "F1", "F2"), Row("Detail", "RowId", "SupplyDemand", "BillFormId_Id", "InterId", "EntryId", "BillNo", "FDate:t", "DMaterialId_Id:l", "DBaseUnitId_Id:l", "Seq:l",
                    "ReservedQty:d", "NoExcutedQty:d", "SNoExcutedQty:d", "NoReservedQty:d", "OpenningInv:d", "EnddingInv:d"), "P078");
                Assert.True(result.FuncResult != null, string.Join("\n", result.OperateResult.Select(r => r.Message)));
                var data = (Tuple<List<DynamicObject>, Dictionary<string, List<DynamicObject>>>)result.FuncResult;

                // One group of three rows for the material: demand (D), supply (S) and balance (I) per period.
                Assert.Equal(new[] { "D", "S", "I" }, data.Item1.Select(r => (string)r["Type"]));
                Assert.Single(data.Item1.Select(r => (string)r["RowId"]).Distinct());
                DynamicObject demand = data.Item1[0], supply = data.Item1[1], balance = data.Item1[2];
                Assert.Equal(1001L, Convert.ToInt64(demand["MaterialId_Id"]));
                Assert.Equal(10L, Convert.ToInt64(demand["BaseUnitId_Id"]));
                Assert.Equal("100.00", demand["Inventory"]);
                // The 30 short is the first period's demand, the sales order's 20 the second's; the stock is their supply ("total/of it stock
                // on hand"), in the unit's two decimals.
                Assert.Equal(new[] { "30.00", "20.00", "50.00" }, new[] { demand["F1"], demand["F2"], demand["SumQty"] });
                Assert.Equal(new[] { "100.00/100.00", "0.00", "100.00" }, new[] { supply["F1"], supply["F2"], supply["SumQty"] });
                Assert.Equal(new[] { "70.00", "50.00" }, new[] { balance["F1"], balance["F2"] });

                // Its details: the stock line, all of it unreserved, the demand line of stock 6 (its name in the bill number column) and the order's row.
                List<DynamicObject> details = data.Item2[(string)demand["RowId"]];
                Assert.Equal(3, details.Count);
                DynamicObject detail = details.Single(d => (string)d["SupplyDemand"] == "I");
                Assert.Equal("STK_Inventory", detail["BillFormId_Id"]);
                Assert.Equal("INV1", detail["InterId"]);
                Assert.Equal(100m, (decimal)detail["SNoExcutedQty"]);
                Assert.Equal(100m, (decimal)detail["NoReservedQty"]);
                DynamicObject shortage = details.Single(d => (string)d["SupplyDemand"] == "D" && (string)d["BillFormId_Id"] == "STK_Inventory");
                Assert.Equal(new object[] { "STK_Inventory", "INV2", "Stock 6", day }, new[] { shortage["BillFormId_Id"], shortage["InterId"], shortage["BillNo"], shortage["FDate"] });
                Assert.Equal(new[] { 30m, 100m, 70m }, new[] { (decimal)shortage["NoExcutedQty"], (decimal)shortage["OpenningInv"], (decimal)shortage["EnddingInv"] });
                DynamicObject order = details.Single(d => (string)d["BillFormId_Id"] == "SAL_SaleOrder");
                Assert.Equal(new object[] { "D", "P078-SO", day.AddDays(20), 20m }, new[] { order["SupplyDemand"], order["BillNo"], order["FDate"], order["NoExcutedQty"] });
            }
            finally
            {
                DropTables(ctx);
            }
        }

        // A form with its head table stored as the metadata service reads it (see P015); fields "Key:s|d|l|t|n|@FormId" (text, decimal,
        // integer, date, text by language in the table's _L table, base data of that form).
        static void StoreForm(Context ctx, string formId, string table, string fields, string pk = "FID")
        {
            var info = new BusinessInfo();
            info.Add(new Form(Appearance.FORM_KEY) { Id = formId, ElementType = 100, PkFieldName = pk });
            info.Add(new HeadEntity("FBillHead") { TableName = table });
            string columns = pk + " BIGINT";
            foreach (string spec in fields.Split(' '))
            {
                string key = spec.Split(':')[0], kind = spec.Split(':')[1];
                Field field = kind == "d" ? new DecimalField() : kind == "l" ? new IntegerField() : kind == "t" ? new DateField() : kind == "n" ? new MultiLangTextField()
                    : kind[0] == '@' ? new BaseDataField { LookUpObjectID = kind.Substring(1) } : (Field)new TextField();
                field.Key = key;
                field.FieldName = key.ToUpperInvariant();
                field.PropertyName = key.Substring(1);
                field.EntityKey = "FBillHead";
                info.Add(field);
                columns += ", " + field.FieldName + (kind == "d" ? " DECIMAL(23,10)" : kind == "l" || kind[0] == '@' ? " BIGINT" : kind == "t" ? " TIMESTAMP" : " VARCHAR(255)");
            }
            DBUtils.Execute(ctx, "CREATE TABLE IF NOT EXISTS " + table + " (" + columns + ")");
            string xml = new DcxmlSerializer(new DomainModleDcxmlBinder(new DomainModel())).SerializeToString(new FormMetadata(info, new List<LayoutInfo>()));
            DBUtils.Execute(ctx, "INSERT INTO T_META_OBJECTTYPE (FID, FKERNELXML) VALUES (@id, @xml)",
                new List<SqlParam> { new SqlParam("@id", KDDbType.String, formId), new SqlParam("@xml", KDDbType.String, xml) });
        }

        static DynamicObjectType Row(string name, params string[] properties)
        {
            var type = new DynamicObjectType(name);
            foreach (string property in properties)
            {
                string kind = property.Contains(':') ? property.Split(':')[1] : "s";
                type.RegisterSimpleProperty(property.Split(':')[0], kind == "d" ? typeof(decimal) : kind == "l" ? typeof(long) : kind == "t" ? typeof(DateTime) : typeof(string));
            }
            return type;
        }

        static void Table(Context ctx, string definition, string rows)
        {
            DBUtils.Execute(ctx, "CREATE TABLE " + definition);
            if (rows != null)
                DBUtils.Execute(ctx, "INSERT INTO " + definition.Substring(0, definition.IndexOf(' ')) + " VALUES " + rows);
        }

        static void DropTables(Context ctx)
        {
            foreach (string table in new[] { "T_META_OBJECTTYPE", "T_BD_MATERIAL", "T_BD_MATERIALBASE", "T_BD_MATERIALINVPTY", "T_BD_MATERIALAUXPTY", "T_STK_INVENTORY", "T_BD_STOCK", "T_BD_STOCK_L",
                "T_BD_STOCKSTATUS", "T_P078_BILLFIELDLINK", "T_P078_BUSINESSMODEL", "T_P078_LOGICUNIT", "T_P078_DATAPOLICY", "T_P078_SDDETAIL", "T_BD_UNIT", "T_PLN_RESERVELINK", "T_PLN_RESERVELINKENTRY", "T_SAL_ORDER", "T_SAL_ORDERENTRY", "T_BAS_SYSPARAMETER" })
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
        }

        [Fact]
        public void MergingLikeReserveLinkEntriesAddsUpTheirSecondaryQuantityToo()
        {
            // Entries of one supply, stock and dates (3 + 5, secondary 1 + 2) become one entry of 8, secondary 3, when a
            // transfer merges them and when a reserve link is merged before its save.
            var entryType = Row("Entry", "LinkType", "SupplyFormID_Id", "SupplyInterID", "SupplyEntryID", "ReserveBillInterID", "ReserveBillEntryID",
                "StockFormId_Id", "StockInterId", "StockEntryId", "ReserveDate:t", "ReleaseDate:t", "BaseSupplyQty:d", "SecQty:d");
            var linkType = new DynamicObjectType("Link");
            linkType.RegisterCollectionProperty("Entity", entryType);
            Func<DynamicObject> link = () =>
            {
                var reserveLink = new DynamicObject(linkType);
                foreach (var qty in new[] { (3m, 1m), (5m, 2m) })
                {
                    var entry = new DynamicObject(entryType);
                    entry["LinkType"] = "1";
                    entry["SupplyFormID_Id"] = "PUR_PurchaseOrder";
                    entry["SupplyInterID"] = "100";
                    entry["SupplyEntryID"] = "101";
                    entry["BaseSupplyQty"] = qty.Item1;
                    entry["SecQty"] = qty.Item2;
                    ((DynamicObjectCollection)reserveLink["Entity"]).Add(entry);
                }
                return reserveLink;
            };
            DynamicObject transferred = link();
            new IxbeNo.MFG.PLN.App.Core.AppBusinessService.TransferExtendConvertService().MegerReserveLinkEntry(transferred);
            DynamicObject saved = link();
            IxbeNo.MFG.PLN.App.Core.Reserve.ReserveLinkExtend.MegerReserveLinkEntry(saved);
            foreach (DynamicObject merged in new[] { transferred, saved })
            {
                DynamicObject entry = Assert.Single((DynamicObjectCollection)merged["Entity"]);
                Assert.Equal(8m, entry["BaseSupplyQty"]);
                Assert.Equal(3m, entry["SecQty"]);
            }
        }

        [Fact]
        public void TheOrderRowsOfADemandTraceAreNumberedOneAfterAnother()
        {
            // Three order rows of two detail rows each are numbered 1, 2, 3, and each row's details 1, 2.
            var detailType = new DynamicObjectType("Detail");
            detailType.RegisterSimpleProperty("Seq", typeof(int));
            var rowType = new DynamicObjectType("OdEntry");
            rowType.RegisterSimpleProperty("Seq", typeof(int));
            rowType.RegisterCollectionProperty("Detail", detailType);
            var option = new IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.OrderEntry.BuildDataOption("P078", new List<DynamicObject>());
            for (int i = 0; i < 3; i++)
            {
                var row = new DynamicObject(rowType);
                ((DynamicObjectCollection)row["Detail"]).Add(new DynamicObject(detailType));
                ((DynamicObjectCollection)row["Detail"]).Add(new DynamicObject(detailType));
                option.OdEntrys.Add(row);
            }
            new IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.OrderEntry.BuildDataAction().UpdateDetailSeqs(null, option);
            Assert.Equal(new[] { 1, 2, 3 }, option.OdEntrys.Select(row => (int)row["Seq"]));
            foreach (DynamicObject row in option.OdEntrys)
                Assert.Equal(new[] { 1, 2 }, ((DynamicObjectCollection)row["Detail"]).Select(detail => (int)detail["Seq"]));
        }

        [Fact]
        public void AnMpsDemandIsMatchedOnlyToSuppliesOfItsOwnOrganisations()
        {
            // A demand supplied, stocked and needed in organisation 1 takes the supply stocked in organisation 1, not the
            // one stocked in organisation 2.
            var materialType = Row("Material", "UseOrgId_Id:l");
            materialType.RegisterCollectionProperty("MaterialInvPty", Row("InvPty", "InvPtyId_Id:l"));
            materialType.RegisterCollectionProperty("MaterialAuxPty", Row("AuxPty", "AuxPropertyId_Id:l"));
            var rowType = Row("Row", "RelationMaterialId_Id:l", "MtoNo", "SupplyOrgId_Id:l", "StockInOrgId_Id:l", "DemandOrgId_Id:l", "SupplyDate:t");
            rowType.RegisterSimpleProperty("Priority", typeof(int));
            rowType.RegisterComplexProperty("RelationMaterialId", materialType);
            foreach (string name in new[] { "AuxPtyId", "AuxPropId", "BomId" })
                rowType.RegisterComplexProperty(name, Row(name));
            var material = new DynamicObject(materialType);
            material["UseOrgId_Id"] = 1L;
            var demand = new DynamicObject(rowType);
            demand["RelationMaterialId"] = material;
            demand["RelationMaterialId_Id"] = 1001L;
            demand["SupplyOrgId_Id"] = 1L;
            demand["StockInOrgId_Id"] = 1L;
            demand["DemandOrgId_Id"] = 1L;
            Func<long, long, DynamicObject> supply = (supplyOrg, stockOrg) =>
            {
                var row = new DynamicObject(rowType);
                row["SupplyOrgId_Id"] = supplyOrg;
                row["StockInOrgId_Id"] = stockOrg;
                row["SupplyDate"] = new DateTime(2024, 1, 1);
                return row;
            };
            DynamicObject own = supply(1L, 1L), other = supply(2L, 2L);
            var policy = new IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.NetDemandDataPolicy.NetCalcPolicy();
            policy.Init(null, new IxbeNo.Core.MFG.PLN.ParamOption.MPSComputeOption { AuxPropFieldPropertys = new Dictionary<long, DynamicProperty>() });
            Assert.Same(own, Assert.Single(policy.OnMappingSupplyDatas(demand, new List<DynamicObject> { own, other })));
        }

        [Fact]
        public void CascadingAnApprovedPurchaseOrderOfAnOrganisationWithoutAChangeModeKeepsItsRow()
        {
            // An organisation with no purchase change mode (POChangeType) stored is neither "A" nor "C", so the cascade row of
            // its approved order goes on instead of the filter failing on the missing setting.
            FreshDomain.Run(CascadeAnApprovedPurchaseOrder);
        }

        static void CascadeAnApprovedPurchaseOrder()
        {
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            var ctx = new Context();
            DropTables(ctx);
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_PUR_POORDER");
            try
            {
                Table(ctx, "T_META_OBJECTTYPE (FID VARCHAR(36), FKERNELXML TEXT)", null);
                // No purchase parameters stored for organisation 1.
                Table(ctx, "T_BAS_SYSPARAMETER (FORGID BIGINT, FPARAMETEROBJID VARCHAR(36), FPARAMETERS TEXT)", null);
                // Purchase order 100, approved.
                P078_MrpRunTests.StoreForm(ctx, "PUR_PurchaseOrder", "FBillHead:F", "T_PUR_POORDER", "DocumentStatus:s");
                DBUtils.Execute(ctx, "INSERT INTO T_PUR_POORDER (FID, FDOCUMENTSTATUS) VALUES (100, 'C')");
                // A cascade row changing (type "B") that order of organisation 1.
                var row = new DynamicObject(Row("AdjRow", "ARelationFormId_Id", "AdjType", "ARelationInterId:l", "ABizOrgId_Id:l"));
                row["ARelationFormId_Id"] = "PUR_PurchaseOrder";
                row["AdjType"] = "B";
                row["ARelationInterId"] = 100L;
                row["ABizOrgId_Id"] = 1L;
                List<DynamicObject> rows = new IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic.POEditViewAction(ctx).GetBillAdjustRow(new[] { row });
                Assert.Same(row, Assert.Single(rows));
            }
            finally
            {
                DropTables(ctx);
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_PUR_POORDER");
            }
        }

        [Fact]
        public void AForecastOfAnUnrelatedMaterialIsDiscardedWithoutAWriteOffRelation()
        {
            // An order of material 1 meets a forecast of material 2 (another product line); the forecast is dropped and
            // nothing is offset, so no write-off relation is left for it.
            var rowType = Row("WriteOffRow", "MaterialMasterId_Id:l", "BaseWriteOffQty:d");
            Func<string, long, decimal, IxbeNo.MFG.PLN.App.Core.WriteOff.WriteOffObject> row = (category, masterId, qty) =>
            {
                var obj = new IxbeNo.MFG.PLN.App.Core.WriteOff.WriteOffObject { DataEntity = new DynamicObject(rowType), BillCategory = category, BaseQty = qty };
                obj.MasterId = masterId;
                obj.ProductLineMasterId = masterId;
                return obj;
            };
            var unit = new IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.WriteOffUnit
            {
                MatchProxy = new IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy.WriteOffMatchProxy(),
                CurrObject = row("B", 1, 5m),
            };
            unit.ForecastQueue.Enqueue(row("A", 2, 10m));
            unit.DoWriteOff();
            Assert.Empty(unit.ForecastQueue);
            Assert.Empty(unit.WriteOffRelations);
            Assert.Equal(5m, unit.CurrObject.SurplusBaseQty);
        }

        [Fact]
        public void ExchangingReservesStopsOnceTheLinkIsCovered()
        {
            // A link taking 5 from supply rows of 5 and 4 gets one row of 5; the row of 4 stays whole and no row of 0 is made.
            var entryType = Row("Entry", "LinkType", "SupplyFormID_Id", "SupplyInterID", "SupplyEntryID", "BaseSupplyQty:d");
            var linkType = new DynamicObjectType("Link");
            linkType.RegisterCollectionProperty("Entity", entryType);
            var supplier = new IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView(new DynamicObject(linkType));
            var supplies = new Dictionary<IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView.Entity, IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView>();
            foreach (decimal qty in new[] { 5m, 4m })
            {
                var entry = new DynamicObject(entryType);
                entry["LinkType"] = "1";
                entry["SupplyFormID_Id"] = "PUR_PurchaseOrder";
                entry["BaseSupplyQty"] = qty;
                ((DynamicObjectCollection)supplier.DataEntity["Entity"]).Add(entry);
                supplies.Add(new IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView.Entity(entry), supplier);
            }
            var taker = new IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView(new DynamicObject(linkType));
            var exchanged = IxbeNo.MFG.PLN.App.Core.Reserve.ReserveLinkExtend.ExchangeReserve(
                new Dictionary<IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView, decimal> { { taker, 5m } }, supplies);
            Assert.Equal(5m, Assert.Single(exchanged).srcEntryRow.BaseSupplyQty);
            Assert.Equal(5m, Assert.Single(taker.EntityList).BaseSupplyQty);
            Assert.Equal(new[] { 0m, 4m }, supplies.Keys.Select(k => k.BaseSupplyQty).ToArray());
        }

        [Fact]
        public void UndoingARelatedDemandConversionRepointsOnlyTheParentSide()
        {
            // A link whose parent is the converted row goes back to the source row; a link whose demand is that row keeps its demand.
            var linkType = Row("Link", "SrcFormID_Id", "SrcInterID", "SrcEntryID", "ParentFormID_Id", "ParentInterID", "ParentEntryID", "ParentBillNO",
                "DemandFormID_Id", "DemandInterID", "DemandEntryID", "DemandBillNO");
            Func<string[], string[], IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView> link = (parent, demand) =>
            {
                var row = new DynamicObject(linkType);
                row["SrcFormID_Id"] = "SAL_SaleOrder"; row["SrcInterID"] = "1"; row["SrcEntryID"] = "11";
                row["ParentFormID_Id"] = parent[0]; row["ParentInterID"] = parent[1]; row["ParentEntryID"] = parent[2];
                row["DemandFormID_Id"] = demand[0]; row["DemandInterID"] = demand[1]; row["DemandEntryID"] = demand[2];
                return new IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView(row);
            };
            var mo = new[] { "PRD_MO", "2", "21" };
            var childLink = link(mo, new[] { "PRD_PPBOM", "4", "41" });
            var moLink = link(new[] { "SAL_SaleOrder", "1", "11" }, mo);
            var log = new DynamicObject(Row("Log", "SrcDemandFormId", "SrcDemandInterId", "SrcDemandEntryId", "TargetFormId", "TargetInterId", "TargetEntryId",
                "SrcFormId", "SrcInterId", "srcEntryId", "SrcBillNo"));
            log["SrcDemandFormId"] = "SAL_SaleOrder"; log["SrcDemandInterId"] = "1"; log["SrcDemandEntryId"] = "11";
            log["TargetFormId"] = "PRD_MO"; log["TargetInterId"] = "2"; log["TargetEntryId"] = "21";
            log["SrcFormId"] = "PLN_PLANORDER"; log["SrcInterId"] = "3"; log["srcEntryId"] = "31"; log["SrcBillNo"] = "MRP003";
            var action = new IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction.ReductionDemandAction
            {
                RelativeDemandConvert = new[] { new IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkConvertLogView(log) },
                ReserveLinkDataInDb = new List<IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView> { childLink, moLink },
                ReservelinkData = new List<DynamicObject>()
            };
            action.Do();
            Assert.Equal("PLN_PLANORDER|3|31", childLink.ParentFormID_Id + "|" + childLink.ParentInterID + "|" + childLink.ParentEntryID);
            Assert.Equal("PRD_MO|2|21", moLink.DemandFormID_Id + "|" + moLink.DemandInterID + "|" + moLink.DemandEntryID);
            Assert.Same(childLink.DataEntity, Assert.Single(action.ReservelinkData));
        }
    }
}
