using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.MrpModel;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Framework;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy.Mrp;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc;
using Xunit;
using static IxbeNo.Core.MFG.EnumConst.Enums;

// Needs a ProjectReference to 078_IxbeNoMFGPLNAppCore (the MRP data service and reserve-link services RunMrp registers).
namespace Enterprise.Tests
{
    public class P078_MrpComputeTests
    {
        [Fact]
        public void TheNetCalculationBalancesTheDemandWithItsSuppliesAndMakesAndSizesThePlanOrderOfTheRest()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(RunTheFirstNetCalculationStep);
        }

        static void RunTheFirstNetCalculationStep()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P010).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            var ctx = new Context();
            DropTables(ctx);
            DBUtils.Execute(ctx, "CREATE TABLE T_P078_DEMANDDATA (FENTRYID INT, FMATERIALID INT, FDEMANDORGID INT, FBASEQTY DECIMAL(23,10))");
            DBUtils.Execute(ctx, "CREATE TABLE T_P078_SUPPLYDATA (FENTRYID INT, FMASTERID INT, FSUPPLYORGID INT, FFORMID VARCHAR(36), FBASESUPPLYQTY DECIMAL(23,10))");
            // The reserve links (none stored yet) and the forms of the MRP run's links, as the metadata service reads them.
            DBUtils.Execute(ctx, "CREATE TABLE T_META_OBJECTTYPE (FID VARCHAR(36), FKERNELXML TEXT)");
            // No system parameter set: each takes its default.
            DBUtils.Execute(ctx, "CREATE TABLE T_BAS_SYSPARAMETER (FORGID BIGINT, FPARAMETEROBJID VARCHAR(36), FPARAMETERS TEXT)");
            // Material 1001 is bought: it has no bill of material.
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_MATERIAL (FMATERIALID BIGINT, FMASTERID BIGINT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_ENG_BOM (FID BIGINT, FMATERIALID BIGINT, FUSEORGID BIGINT, FDOCUMENTSTATUS CHAR(1), FFORBIDSTATUS CHAR(1), FBOMCATEGORY CHAR(1))");
            foreach (string formId in new[] { "MRP_RESERVELINK", "PLN_RESERVELINK" })
                StoreForm(ctx, formId, "FBillHead:F", "T_PLN_RESERVELINK", ReserveLinkFields, "FEntity:FE", "T_PLN_RESERVELINKENTRY", ReserveLinkEntryFields);
            // The plan order (the MRP run's and the bill), and the MRP calc bill's rows the plan order's field mapping reads.
            foreach (string formId in new[] { "MRP_PLANORDER", "PLN_PLANORDER" })
                StoreForm(ctx, formId, "FBillHead:F", "T_P078_PLANORDER", PlanOrderFields, "FPLSubHead:FS", "T_P078_PLANORDERSUB", "BaseYieldQty:d IsSkip:b MrpNote:s YieldRate:d");
            StoreForm(ctx, "PLN_MRPCALCBILL", "FBillHead:F", "T_P078_MRPCALC", "BillNo:s", "FMaterialEntity:F", "T_P078_MRPMATERIAL", "BaseUnitID_Id:l",
                "FDemandEntity:FD", "T_P078_MRPDEMAND", "BaseDemandQty:d BaseOrderQty:d DemandOrgId_Id:l MaterialId_Id:l SupplyOrgId_Id:l Priority:l DemandDate:t RelationBillNo:s RelationEntryId:s RelationInterId:s SrcEntryId:s",
                "FSupplyEntity:FS", "T_P078_MRPSUPPLY", SupplyFields);
            // The data policies the MRP model's logic units name (read through MFG_BILLFIELDLINK's cache with the other model forms).
            StoreForm(ctx, "MFG_BILLFIELDLINK", "FBillHead:F", "T_P078_BILLFIELDLINK", "BillNo:s");
            StoreForm(ctx, "MRP_BUSINESSMODEL", "FBillHead:F", "T_P078_BUSINESSMODEL", "Number:s");
            StoreForm(ctx, "MRP_LOGICUNIT", "FBillHead:F", "T_P078_LOGICUNIT", "Number:s");
            StoreForm(ctx, "MRP_DATAPOLICY", "FBillHead:F", "T_MRP_DATAPOLICY", "Number:s SrcFormId_Id:s DstFormId_Id:s SrcControlEntity:s DstControlEntity:s DstFilter:s DataPolicy:s",
                "FLinkEntity:FL", "T_MRP_DATAPOLICYENTRY", "SrcEntityKey:s SrcFieldKey:s MapType:s DstEntityKey:s DstFieldKey:s");
            // 40223 (MRP_DP_NC_CreateNetDemand): the plan order's quantities, organisations and material from the demand row.
            DBUtils.Execute(ctx, "INSERT INTO T_MRP_DATAPOLICY VALUES (40223, 'MRP_DP_NC_CreateNetDemand', 'PLN_PLANORDER', 'PLN_MRPCALCBILL', 'FBillHead', 'FDemandEntity', 'FDBaseQty>0',"
                + " 'IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.CreateNetDemandPolicy,IxbeNo.MFG.PLN.App.MrpModel')");
            DBUtils.Execute(ctx, "INSERT INTO T_MRP_DATAPOLICYENTRY VALUES (41652, 40223, 4, 'FBillHead', 'FBaseDemandQty', '0', 'FDemandEntity', 'FDBaseDemandQty'),"
                + " (41653, 40223, 5, 'FBillHead', 'FBaseFirmQty', '0', 'FDemandEntity', 'FDBaseOrderQty'), (41654, 40223, 6, 'FBillHead', 'FBaseOrderQty', '0', 'FDemandEntity', 'FDBaseOrderQty'),"
                + " (41655, 40223, 7, 'FBillHead', 'FBaseSugQty', '0', 'FDemandEntity', 'FDBaseOrderQty'), (41664, 40223, 18, 'FBillHead', 'FDemandOrgId', '0', 'FDemandEntity', 'FDDemandOrgId'),"
                + " (41671, 40223, 26, 'FBillHead', 'FMaterialId', '0', 'FDemandEntity', 'FDMaterialId'), (41688, 40223, 44, 'FBillHead', 'FSupplyOrgId', '0', 'FDemandEntity', 'FDSupplyOrgId')");
            try
            {
                // One sales demand of 90 of material 1001 in organisation 1, whose plan area is supplied by organisation 1.
                DBUtils.Execute(ctx, "INSERT INTO T_P078_DEMANDDATA VALUES (1, 1001, 1, 90)");
                // Stock of 1001 in organisation 1 and in organisation 2 (outside the plan area), and stock of another material.
                DBUtils.Execute(ctx, "INSERT INTO T_P078_SUPPLYDATA VALUES (11, 1001, 1, 'STK_Inventory', 30)");
                DBUtils.Execute(ctx, "INSERT INTO T_P078_SUPPLYDATA VALUES (12, 1001, 2, 'STK_Inventory', 50)");
                DBUtils.Execute(ctx, "INSERT INTO T_P078_SUPPLYDATA VALUES (13, 1002, 1, 'STK_Inventory', 40)");

                // The run's services as MrpComputeService.RunMrp registers them (MrpModelUtil.RegisterMrpService: the MRP data
                // service and the reserve-link services are 078's). The global context's constructor sets up a whole run (plan
                // scheme service, calendar, the run's own tables), so it is made bare and given what this step reads: the plan
                // scheme, the run's metadata (MRPDynamicMeta over the stored forms), the material scope.
                var global = (MrpGlobalDataContext)FormatterServices.GetUninitializedObject(typeof(MrpGlobalDataContext));
                typeof(MrpGlobalDataContext).GetProperty("SchemaData").SetValue(global, NewPlanScheme(demandOrgId: 1, supplyOrgId: 1));
                // Its empty lists and maps, as its constructor makes them.
                foreach (var member in typeof(MrpGlobalDataContext).GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    System.Type memberType = (member as PropertyInfo)?.PropertyType ?? (member as FieldInfo)?.FieldType;
                    if (memberType == null || !memberType.IsGenericType || memberType.IsInterface || memberType.GetConstructor(System.Type.EmptyTypes) == null
                        || !memberType.Namespace.StartsWith("System.Collections") || (member as PropertyInfo)?.CanWrite == false || member is PropertyInfo && ((PropertyInfo)member).GetIndexParameters().Length > 0)
                        continue;
                    if (member is PropertyInfo property && property.GetValue(global) == null) property.SetValue(global, Activator.CreateInstance(memberType));
                    if (member is FieldInfo field && field.GetValue(global) == null) field.SetValue(global, Activator.CreateInstance(memberType));
                }
                var provider = new BizServiceContainer();
                provider.AddService(typeof(Context), ctx);
                provider.AddService(typeof(MrpMetadataContext), Activator.CreateInstance(typeof(MrpMetadataContext), true));
                provider.AddService(typeof(MrpGlobalDataContext), global);
                provider.AddService(typeof(IMrpDSDataService), new MrpDSDataService());
                var reserveLinkService = new ReserveLinkService();
                provider.AddService(typeof(IReserveLinkService), reserveLinkService);
                provider.AddService(typeof(IReserveLinkQueryService), new ReserveLinkQueryService());
                var dynamicMeta = new MRPDynamicMeta();
                dynamicMeta.InitReserveLinkMetadata(ctx, 0);
                dynamicMeta.InitPlanOrderMetadata(ctx, 0);
                // The run's calc bill metadata (RunMrp copies it per run for the run's tables; the rows here are in memory).
                typeof(AbstractMrpDynamicMeta).GetProperty("MrpCalcMetadata").SetValue(dynamicMeta, AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MRPCALCBILL"));
                global.MrpDynamicMetaContainer = dynamicMeta;

                // Material 1001 is bought, planned by fixed order quantity (whole lots of 25).
                DynamicObject material = NewMaterial(1001, ((int)Enu_OrderStrategy.Enu_FixDemanCycle).ToString(), 25m);
                global.InitalMaterialData(new[] { material });
                global.InitalSchemeDataOrgInfo();
                // The material scope of the run: 1001 (in organisation 1).
                global.MaterialDataPkIds.Add(1001);
                global.MaterialDataPkIdsEx["1001_1"] = 1001;

                // The supplies of the level, by material master, as NetCalcLogicUnit.DoBeforeEachDim hands them on.
                Dictionary<long, List<DynamicObject>> supplies = DBUtils.ExecuteDynamicObject(ctx,
                        "SELECT FENTRYID, FMASTERID, FSUPPLYORGID, FFORMID, FBASESUPPLYQTY FROM T_P078_SUPPLYDATA ORDER BY FENTRYID")
                    .Select(NewSupply).GroupBy(s => ((MrpCalcBillView.SupplyData)s).MaterialId.MsterID)
                    .ToDictionary(g => g.Key, g => g.ToList());
                DynamicObject demand = DBUtils.ExecuteDynamicObject(ctx, "SELECT FENTRYID, FMATERIALID, FDEMANDORGID, FBASEQTY FROM T_P078_DEMANDDATA")
                    .Select(NewDemand).Single();

                // The MRP model's net calculation unit (MRP_LU_NC) with its first-single data policies in the model's order: demand
                // balance (1), net demand (10), lot sizing (30); the parent plan-BOM update (20) works on BOM rows a bought material lacks.
                var unit = new FirstStepNetCalcUnit((40219, new DemandBalancePolicy()), (40223, new CreateNetDemandPolicy()), (40220, new DemandBatchAdjustPolicy()));
                unit.InitializeContext(1, provider);
                var demandRow = new MrpDemandContext(0) { MaterialDataEntity = material, DemandDataEntity = demand };
                // As DemandQueueBuilder.InitializeMrpNetCalcContext: the row joins the level's demands, then gets its reserve links
                // (a new one: none is stored).
                new MrpDemandDataContext(provider).Attach(demandRow);
                reserveLinkService.GetMrpReserveLinkData(ctx, new List<MrpDemandContext> { demandRow }, provider);
                var dim = new MrpDemandDimContext(new List<MrpDemandContext> { demandRow });
                unit.RunFirstStep(dim, supplies);

                // 078 gives the demand the stock of its own material in the plan area's supply organisation, as a supply in time.
                Assert.Equal(new[] { 11L }, demandRow.SupplyDataEntities.Select(s => Convert.ToInt64(s["Id"])).ToArray());
                Assert.Equal(new[] { 11L }, demandRow.SupplyAheadDataEntities.Select(s => Convert.ToInt64(s["Id"])).ToArray());
                Assert.Equal(1L, ((MrpCalcBillView.SupplyData)demandRow.SupplyDataEntities[0]).ExtendControl);
                // 078's reserve link of the demand: 90 demanded, 30 linked to the stock row, 60 short (DemandBalancePolicy).
                MrpRelationLinkData link = demandRow.MrpRelationLinkDataList.Single();
                var linkView = (MrpReserveLinkView)link.ReserveLinkDataEntity;
                Assert.Equal(90m, linkView.BaseDemandQty);
                Assert.Equal("11", linkView.EntityList.Single().SupplyEntryID);
                Assert.Equal(30m, linkView.EntityList.Single().BaseSupplyQty);
                Assert.Equal(60m, link.BaseShortQty);
                // CreateNetDemandPolicy: the MRP plan order of the 60, to buy 1001 in organisation 1 (its supply source), in the
                // material's purchase unit; DemandBatchAdjustPolicy: lot-sized to three lots of 25, the 15 over it a supply of the level.
                MrpNetDemandContext netDemand = demandRow.MrpNetDemandContextList.Single();
                MrpPlanOrderBillView planOrder = netDemand.MrpPlanOrder;
                Assert.Equal(60m, netDemand.NetDemandQty);
                Assert.Equal("MRP_PLANORDER", planOrder.FFormId);
                Assert.Equal(1001L, planOrder.MaterialId_Id);
                Assert.Equal(1L, planOrder.SupplyOrgId_Id);
                Assert.Equal(((int)Enu_ReleaseType.PurChase).ToString(), planOrder.ReleaseType);
                Assert.Equal(10L, planOrder.UnitID_Id);
                Assert.Equal(60m, planOrder.BaseDemandQty);
                Assert.Equal(75m, planOrder.BaseFirmQty);
                Assert.Equal(15m, planOrder.BaseSupplyQty);
            }
            finally
            {
                DropTables(ctx);
            }
        }

        /// <summary>The MRP model's net calculation unit whose data policies are the given ones (the logic unit's rows: policy id, policy).</summary>
        class FirstStepNetCalcUnit : NetCalcLogicUnit
        {
            readonly (long Id, AbstractMrpDataPolicy Policy)[] policies;

            public FirstStepNetCalcUnit(params (long Id, AbstractMrpDataPolicy Policy)[] policies)
            {
                this.policies = policies;
            }

            protected override IList<IMrpDataPolicy> OnCreateDataPolicy(long lLogicId)
            {
                foreach (var entry in policies)
                    entry.Policy.InitializeContext(new MrpDataPolicyContext { DataPolicyId = entry.Id }, ExtendServiceProvider);
                return policies.Select(p => (IMrpDataPolicy)p.Policy).ToList();
            }

            public void RunFirstStep(MrpDemandDimContext dim, Dictionary<long, List<DynamicObject>> supplies)
            {
                // Asks the MRP data service for each row's supplies, then runs the first-single policies on the row.
                DoFirstSingleDataPolicy(dim, supplies);
            }
        }

        const string PlanOrderFields = "ApproveDate:t ApproverId_Id:l AuxPropId_Id:l BaseDemandQty:d BaseFirmQty:d BaseOrderQty:d BaseSugQty:d BaseSupplyQty:d BaseUnitId_Id:l"
            + " BillNo:s BomId_Id:l BuyerId_Id:l ComputeId:s ComputerNo:s CreateDate:t CreatorId_Id:l DataSource:s DemandDate:t DemandOrgId_Id:l DemandType:s DocumentStatus:s"
            + " FFormId:s FirmFinishDate:t FirmStartDate:t InStockOrgId_Id:l MaterialId_Id:l ModifierId_Id:l ModifyDate:t OwnerId_Id:l OwnerTypeId:s PkId:s PlanFinishDate:t"
            + " PlanStartDate:t PlanerId_Id:l PrdDeptId_Id:l PurDeptId_Id:l ReleaseType:s SaleOrderEntryId:l SaleOrderEntrySeq:l SaleOrderId:l SaleOrderNo:s SupplierId_Id:l"
            + " SupplyMaterialId_Id:l SupplyOrgId_Id:l UnitID_Id:l ExtendControl:l EntrustOrgId_Id:l FBillTypeID_Id:s";
        const string ReserveLinkFields = "PkId:s GenerateId:s ComputeId:s FFormId:s BaseDemandQty:d BaseDemandUnitId_Id:l BaseDenominator:d BaseNumerator:d BaseFixScrapQty:d BaseOpenStockQty:d"
            + " BomEntryId:l DemandBillNO:s DemandDate:t DemandEntryID:s DemandFormID_Id:s DemandInterID:s DemandOrgID_Id:l DosageType:s Material_Id:l"
            + " ParentBillNO:s ParentEntryID:s ParentFormID_Id:s ParentInterID:s Priority:l ReserveType:s ScrapRate:d SrcBillNo:s SrcEntryID:s SrcFormID_Id:s SrcInterID:s SupRate:d";
        const string ReserveLinkEntryFields = "ConsumPriority:l GenerateId:s SupplyBillNO:s BaseSupplyQty:d BaseSupplyUnitID_Id:l EntryPkId:s LinkType:s ReserveBillEntryID:s ReserveBillInterID:s"
            + " StockEntryId:s StockFormId_Id:s StockInterId:s SupplyAuxpropID_Id:l SupplyBomID_Id:l SupplyDate:t SupplyEntityKey:s SupplyEntryID:s SupplyFormID_Id:s SupplyInterID:s"
            + " SupplyLot_Id:l SupplyLot_Text:s SupplyMaterialID_Id:l SupplyMtoNO:s SupplyOrgId_Id:l SupplyPriority:l SupplyStockID_Id:l SupplyStockLocID_Id:l YieldRate:d";

        // A form stored as the metadata service reads it (see P015), with its tables: entities as "key:field key prefix", table,
        // fields "Name:s|d|l|t|b" (text, decimal, integer, date, check box; a name's "_Id" is left out of its key and column).
        static void StoreForm(Context ctx, string formId, params string[] entities)
        {
            var info = new BusinessInfo();
            info.Add(new Form(Appearance.FORM_KEY) { Id = formId, ElementType = 100, PkFieldName = "FID" });
            for (int i = 0; i < entities.Length; i += 3)
            {
                string key = entities[i].Split(':')[0], prefix = entities[i].Split(':')[1], table = entities[i + 1];
                Entity entity = key == "FBillHead" ? new HeadEntity(key) : key.EndsWith("SubHead") ? (Entity)new SubHeadEntity(key) : new EntryEntity(key);
                entity.TableName = table;
                if (key != "FBillHead")
                {
                    entity.EntryName = key.Substring(1);
                    entity.EntryPkFieldName = "FENTRYID";
                }
                info.Add(entity);
                string columns = key == "FBillHead" ? "FID BIGINT" : "FENTRYID BIGINT, FID BIGINT, FSEQ INT";
                foreach (string spec in entities[i + 2].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string name = spec.Split(':')[0], kind = spec.Split(':')[1], column = name.EndsWith("_Id") ? name.Substring(0, name.Length - 3) : name;
                    Field field = kind == "d" ? new DecimalField() : kind == "l" ? new IntegerField() : kind == "t" ? new DateField() : kind == "b" ? new CheckBoxField() : (Field)new TextField();
                    field.Key = prefix + column;
                    field.FieldName = "F" + column.ToUpperInvariant();
                    field.PropertyName = name;
                    field.EntityKey = key;
                    info.Add(field);
                    columns += ", " + field.FieldName + (kind == "d" ? " DECIMAL(23,10)" : kind == "l" ? " BIGINT" : kind == "t" ? " TIMESTAMP" : kind == "b" ? " CHAR(1)" : " VARCHAR(255)");
                }
                DBUtils.Execute(ctx, "CREATE TABLE IF NOT EXISTS " + table + " (" + columns + ")");
            }
            string xml = new DcxmlSerializer(new DomainModleDcxmlBinder(new DomainModel())).SerializeToString(new FormMetadata(info, new List<LayoutInfo>()));
            DBUtils.Execute(ctx, "INSERT INTO T_META_OBJECTTYPE (FID, FKERNELXML) VALUES (@id, @xml)",
                new List<SqlParam> { new SqlParam("@id", KDDbType.String, formId), new SqlParam("@xml", KDDbType.String, xml) });
        }

        static DynamicObjectType Type(string name, params object[] properties)
        {
            var type = new DynamicObjectType(name);
            for (int i = 0; i < properties.Length; i += 2)
            {
                if (properties[i + 1] is DynamicObjectType)
                    type.RegisterComplexProperty((string)properties[i], (DynamicObjectType)properties[i + 1]);
                else
                    type.RegisterSimpleProperty((string)properties[i], (Type)properties[i + 1]);
            }
            return type;
        }

        static DynamicObject MasterRef(long masterId)
        {
            var view = new NameNumberMasterIdView(new DynamicObject(NameNumberMasterIdView.NameNumberMasterIdViewType));
            view.MsterID = masterId;
            return view.DataEntity;
        }

        static DynamicObject NewPlanScheme(long demandOrgId, long supplyOrgId)
        {
            var areaType = Type("P078PlanArea", "DemandOrgId_Id", typeof(long), "SupplyOrgId_Id", typeof(long));
            DynamicObjectType otherType = SpecType("P078OtherOption", "IsKFPeriod:b IsMPSOnly:b IsMRPOnly:b AutoAuditMTOINVCON:b AutoCalcPriority:b AutoCloseDelayFO:b"
                + " AutoMaintainLLC:b DelNoApproveMTOINVCON:b ExceptionType:s ForceOverlay:b IsPlanSplit:b MTOINVCONBuildZZDB:b MTOINVEmptyMapAny:b NoCheckBomIntegrity:b"
                + " NoDealException:b OnlyDelCurrSchPORO:b PurchasePlanOnly:b WriteOffScheme_Id:l");
            var schemeType = Type("P078PlanScheme", "Id", typeof(long));
            schemeType.RegisterCollectionProperty("PlanAreaOption", areaType);
            schemeType.RegisterCollectionProperty("OtherOption", otherType);
            // The calculation options: stock counts as supply; no substitution, no simulation.
            DynamicObjectType calcType = SpecType("P078CalcOption", "CsdWillDays:l DateUnit:s FreeLinkByCalBill:b LinkFreeType:s IsOnlyNoCalDemandBill:b"
                + " IsOnlyShowUnCalcSO:b IsPreciseSelBill:b AllowPartAhead:b AllowPartDelay:b AllowStockAheadDay:l AllowStockDelayDay:l ConsumeType:s"
                + " CsdDemandPriority:b CsdOrderStrategy:b CsdSafeStockQty:b CsdScrapRate:b CsdStockQty:b CsdSubsMtrl:b CsdWillQty:b CsdYieldRate:b"
                + " DelayExtendDay:l FreeLinkByForecast:b GrabReserveByPriority:b LeadExtendDay:l SimulateAdjust:b SubsResFirstSupply:s SupplyOrder:s");
            schemeType.RegisterCollectionProperty("CalcOption", calcType);
            // The release options: no default purchase department or workshop.
            DynamicObjectType releaseType = SpecType("P078ReleaseOption", "AutoAuditRO:b AutoRelease:b DefPurchaseDeptId_Id:l DefPurchaseMan_Id:l IsPurchaseManByPlan:b"
                + " MOBillTypeId_Id:s POBillTypeId_Id:s POReleaseStatus:s PrMaxEntryNo:l ProMaxEntryNo:l SubBillTypeId_Id:s SubMaxEntryNo:l TrunstBillTypeId_Id:s ValidDays:l");
            releaseType.RegisterComplexProperty("DefPurchaseDeptId", NameNumberMasterIdView.NameNumberMasterIdViewType);
            releaseType.RegisterComplexProperty("DefWorkShopId", NameNumberMasterIdView.NameNumberMasterIdViewType);
            schemeType.RegisterCollectionProperty("ReleaseOption", releaseType);
            var scheme = new DynamicObject(schemeType);
            var area = new DynamicObject(areaType);
            area["DemandOrgId_Id"] = demandOrgId;
            area["SupplyOrgId_Id"] = supplyOrgId;
            ((DynamicObjectCollection)scheme["PlanAreaOption"]).Add(area);
            ((DynamicObjectCollection)scheme["OtherOption"]).Add(NewRow(otherType));
            DynamicObject calcOption = NewRow(calcType);
            calcOption["CsdStockQty"] = true;
            ((DynamicObjectCollection)scheme["CalcOption"]).Add(calcOption);
            ((DynamicObjectCollection)scheme["ReleaseOption"]).Add(NewRow(releaseType));
            return scheme;
        }

        // The MRP calc bill's material entry (the fields of its row view).
        const string MaterialFields = "AllowPartAhead:b AllowPartDelay:b BaseUnitID_Id:l BomId_Id:l CheckLeadTime:d CheckLeadTimeType:s ConfigType:s CsdOrderStrategy:b CsdScrap:b"
            + " CsdYieldRate:b DSMatchByLot:b DefSupplierId:l EOQ:d ErpClsId:s ExtendControl:l FixLeadTime:d FixLeadTimeType:s IncreaseQty:d IsBomAffectPlan:b IsMrpComBill:b"
            + " IsMrpComReq:b IsMtoAffectPlan:b IsProductLine:b IsVmiBusiness:b LowLevelCode:l MasterId:l MaterialId:l MaterialNumber:s MinPOQty:d OrderIntervalTime:d"
            + " OrderIntervalTimeType:s OrderPolicy:s PlanBatchSplitQty:d PlanIntervalsDays:l PlanMode:s PlanningStrategy:s PrdUnitId:l PurUnitId:l ReserveType:s StartDate:t"
            + " SubUnitId:l SupplyManagerId_Id:l UseOrgId_Id:l VarLeadTime:d VarLeadTimeLotSize:d VarLeadTimeType:s WorkCalId:l WorkShopId:l YieldRate:d";

        static DynamicObject NewMaterial(long materialId, string orderPolicy, decimal eoq)
        {
            var unitType = Type("P078Unit", "Precision", typeof(long));
            DynamicObjectType type = SpecType("P078Material", MaterialFields);
            type.RegisterComplexProperty("BaseUnitID", unitType);
            // Its supply source: organisation 1 buys all of it.
            DynamicObjectType sourceType = SpecType("P078SupplyManage", "Id:l DemandOrgId_Id:l");
            DynamicObjectType sourceEntryType = SpecType("P078SupplyManageEntry", "CreatedByHand:b FSUPRate:d OwnerRuleType:s PurRate:d SubRate:d SupplyOrgId_Id:l SupplyType:s");
            sourceType.RegisterCollectionProperty("SUPPLYMANAGEENTRY", sourceEntryType);
            type.RegisterComplexProperty("SupplyManagerId", sourceType);
            DynamicObject material = NewRow(type);
            DynamicObject source = NewRow(sourceType), sourceEntry = NewRow(sourceEntryType);
            source["Id"] = material["SupplyManagerId_Id"] = 1L;
            source["DemandOrgId_Id"] = sourceEntry["SupplyOrgId_Id"] = 1L;
            sourceEntry["FSUPRate"] = sourceEntry["PurRate"] = 1m;
            ((DynamicObjectCollection)source["SUPPLYMANAGEENTRY"]).Add(sourceEntry);
            material["SupplyManagerId"] = source;
            material["MaterialId"] = material["MasterId"] = materialId;
            material["MaterialNumber"] = "P078-" + materialId;
            material["ErpClsId"] = "1";
            material["StartDate"] = new DateTime(2026, 1, 1);
            material["PurUnitId"] = 10L;
            material["OrderPolicy"] = orderPolicy;
            material["CsdOrderStrategy"] = true;
            material["PlanMode"] = "0";
            material["EOQ"] = eoq;
            material["BaseUnitID"] = new DynamicObject(unitType);
            return material;
        }

        // The MRP calc bill's demand entry (the fields of its row view).
        const string DemandFields = "DosageType:s OrgId_Id:l RelationFormId_Id:s RelationEntryId:s RelationInterId:s AuxPropId_Id:l BaseDemandQty:d BaseDenominator:d BaseExecQty:d BaseFixScrapQty:d BaseGrossQty:d BaseNumerator:d "
            + "BaseOrderQty:d BaseParentDemandQty:d BaseQty:d BaseUnitID_Id:l BomEntryId:l BomId_Id:l ComputeId:s DPlanDimKey:s DataSource:s DemandDate:t DemandOrgId_Id:l DemandQty:d "
            + "DemandType:s ExecQty:d ExtendControl:l GrossQty:d Id:s InstockOrgId_Id:l MaterialId_Id:l MaterialType:s MergeRowId:s MtoNo:s OrderQty:d OwnerId_Id:l "
            + "OwnerTypeId:s ParentBillNo:s ParentBomId_Id:l ParentEntryId:s ParentFormId_Id:s ParentInterId:s ParentRowId:s PlanDimKey:s PlanFinishDate:t PlanStartDate:t Priority:l Qty:d "
            + "RelationBillNo:s RelationEntrySeq:l ReleaseType:s ReplaceGroup:l ReserveType:s RowId:s SMId_Id:l SaleOrderEntryId:l SaleOrderEntrySeq:l SaleOrderId:l SaleOrderNo:s ScrapRate:d "
            + "SortDate:t SrcBillNo:s SrcEntryId:s SrcEntrySeq:l SrcFormId_Id:s SrcInterId:s SrcRowId:s SupRate:d SupplyOrgId_Id:l UnitId_Id:l WorkCalId_Id:l";

        // A T_P078_DEMANDDATA row as the MRP calc bill's demand entry holds it: one sales order row.
        static DynamicObject NewDemand(DynamicObject row)
        {
            DynamicObjectType type = SpecType("P078Demand", DemandFields);
            type.RegisterComplexProperty("MaterialId", NameNumberMasterIdView.NameNumberMasterIdViewType);
            DynamicObject demand = NewRow(type);
            long materialId = Convert.ToInt64(row["FMATERIALID"]);
            demand["Id"] = Convert.ToString(row["FENTRYID"]);
            demand["MaterialId_Id"] = materialId;
            demand["MaterialId"] = MasterRef(materialId);
            demand["DPlanDimKey"] = materialId.ToString();
            demand["RelationFormId_Id"] = "SAL_SaleOrder";
            demand["RelationInterId"] = "100";
            demand["RelationEntryId"] = Convert.ToString(row["FENTRYID"]);
            demand["RelationBillNo"] = "P078-SO";
            demand["DemandOrgId_Id"] = demand["SupplyOrgId_Id"] = Convert.ToInt64(row["FDEMANDORGID"]);
            demand["BaseQty"] = demand["BaseOrderQty"] = demand["BaseDemandQty"] = Convert.ToDecimal(row["FBASEQTY"]);
            return demand;
        }

        static DynamicObjectType SpecType(string name, string spec)
        {
            var type = new DynamicObjectType(name);
            foreach (string item in spec.Split(' '))
            {
                string[] pair = item.Split(':');
                type.RegisterSimpleProperty(pair[0], pair[1] == "s" ? typeof(string) : pair[1] == "d" ? typeof(decimal) : pair[1] == "l" ? typeof(long)
                    : pair[1] == "t" ? typeof(DateTime?) : typeof(bool));
            }
            return type;
        }

        // A new row as the ORM reads a stored one: its text fields blank.
        static DynamicObject NewRow(DynamicObjectType type)
        {
            var row = new DynamicObject(type);
            foreach (DynamicProperty property in type.Properties)
                if (property.PropertyType == typeof(string)) row[property.Name] = " ";
            return row;
        }

        // The MRP calc bill's supply entry (the fields of its row view).
        const string SupplyFields = "SubsPriority:l ProjectNo:s YieldRate:d BaseSupplyQty:d BaseTotalQty:d Qty:d SupplyOrgId_Id:l InStockOrgId:l"
            + " RelationFormId_Id:s RelationInterId:s RelationEntryId:s RelationBillNo:s RelationEntrySeq:l MaterialId_Id:l BaseUnitID_Id:l SupplyDate:t StockId_Id:l"
            + " StockLocId_Id:l BomId_Id:l Lot_Id:l Lot_Text:s AuxPropId_Id:l MtoNo:s RelationEntityKey:s UnitId_Id:l PlanFinishDate:t Priority:l DataSource:s BaseQty:d"
            + " ComputeId:s EndDate:t EndDayId:l ExtendControl:l OrgId_Id:l PlanStartDate:t RelationBillTypeId:s SPlanDimKey:s StartDate:t StartDayId:l SupplyDayId:l"
            + " SupplyQty:d TotalQty:d";

        // A T_P078_SUPPLYDATA row as the MRP calc bill's supply entry holds it.
        static DynamicObject NewSupply(DynamicObject row)
        {
            DynamicObjectType type = SpecType("P078Supply", "Id:s " + SupplyFields);
            type.RegisterComplexProperty("MaterialId", NameNumberMasterIdView.NameNumberMasterIdViewType);
            DynamicObject supply = NewRow(type);
            supply["Id"] = supply["RelationEntryId"] = Convert.ToString(row["FENTRYID"]);
            supply["RelationInterId"] = "200";
            supply["MaterialId_Id"] = Convert.ToInt64(row["FMASTERID"]);
            supply["MaterialId"] = MasterRef(Convert.ToInt64(row["FMASTERID"]));
            supply["RelationFormId_Id"] = Convert.ToString(row["FFORMID"]).Trim();
            supply["SupplyOrgId_Id"] = supply["InStockOrgId"] = supply["OrgId_Id"] = Convert.ToInt64(row["FSUPPLYORGID"]);
            supply["BaseSupplyQty"] = supply["BaseQty"] = Convert.ToDecimal(row["FBASESUPPLYQTY"]);
            return supply;
        }

        static void DropTables(Context ctx)
        {
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P078_DEMANDDATA");
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P078_SUPPLYDATA");
            foreach (string table in new[] { "T_META_OBJECTTYPE", "T_BAS_SYSPARAMETER", "T_BD_MATERIAL", "T_ENG_BOM", "T_PLN_RESERVELINK", "T_PLN_RESERVELINKENTRY",
                "T_P078_PLANORDER", "T_P078_PLANORDERSUB", "T_P078_MRPCALC", "T_P078_MRPMATERIAL", "T_P078_MRPDEMAND", "T_P078_MRPSUPPLY", "T_P078_BILLFIELDLINK", "T_P078_BUSINESSMODEL",
                "T_P078_LOGICUNIT", "T_MRP_DATAPOLICY", "T_MRP_DATAPOLICYENTRY" })
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
        }
    }
}
