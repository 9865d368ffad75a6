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
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core;
using Xunit;

// Needs ProjectReferences to 078_IxbeNoMFGPLNAppCore and stubs/IxbeNo.MFG.ENG.App.Core (the work-calendar service the run loads by name).
// The test makes the product tables the run reads in the database's current schema and drops them at its end.
namespace Enterprise.Tests
{
    public class P078_MrpRunTests
    {
        [Fact]
        public void AnMrpRunFromItsStartMakesThePlanOrderOfTheNetDemand()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(RunMrp);
        }

        // The run's model (MRP_BUSINESSMODEL 1): the standard model's logic units (MRP_LOGICUNIT: id, number, class, order in the standard
        // model 40167) with the standard data policies a bought material's run needs (the rest of each unit's policies work on bills and
        // BOMs such a run has none of): the sales orders in scope and their materials, the material scope, sales orders as demand,
        // inventory as supply, the net calculation and the run's completion.
        static readonly (long Id, string Number, string Class, int Order, long[] Policies)[] Model =
        {
            (40158, "MRP_LU_Initialize", "IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.InitializeLogicUnit", 1, new long[0]),
            (40159, "MRP_LU_GIDD", "IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.GetIndDemandDataLogicUnit", 5, new long[] { 40054, 40052 }),
            (40160, "MRP_LU_GMS", "IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.GetMaterialScopeLogicUnit", 10, new long[] { 40259 }),
            (40162, "MRP_LU_GDD", "IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.GetDemandDataLogicUnit", 20, new long[] { 40055 }),
            (40163, "MRP_LU_GSD", "IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.GetSupplyDataLogicUnit", 25, new long[] { 40068 }),
            (40164, "MRP_LU_NC", "IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.NetCalcLogicUnit", 30, new long[] { 40219, 40223, 40220, 40758, 40761, 40227 }),
            (40165, "MRP_LU_PCR", "IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.CompleteMrpLogicUnit", 35, new long[0]),
        };

        static void RunMrp()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P010).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            // The data centre of the run (the run keeps its conflict points per data centre).
            var ctx = new Context { DBId = "P078R" };
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_META_OBJECTTYPE");
            try
            {
                CreateTable(ctx, "T_META_OBJECTTYPE", "FID VARCHAR(36), FKERNELXML TEXT");
                // The run's own copies of the calc bill's row tables (T_MRP_DEMANDDATA1 ...), given out by MrpTableManageUtil.
                CreateTable(ctx, "T_MRP_MRPTABLEMANAGE", "FID BIGINT, FISUSED CHAR(1), FMETAVERSION VARCHAR(100), FCOMPUTEID VARCHAR(36)");
                // No system parameter and no MFG option parameter set: each takes its default.
                CreateTable(ctx, "T_BAS_SYSPARAMETER", "FORGID BIGINT, FPARAMETEROBJID VARCHAR(36), FPARAMETERS TEXT");
                CreateTable(ctx, "T_MFG_OPTIONPARAM", "FID BIGINT, FFORMID VARCHAR(36), FPARAMNAME VARCHAR(100), FPARAMVALUE VARCHAR(255)");
                // Material 1001 is bought: it has no bill of material.
                StoreForm(ctx, "ENG_BOM", "FBillHead:F", "T_ENG_BOM", "MaterialId_Id:l MasterId_Id:l UseOrgId_Id:l DocumentStatus:s ForbidStatus:s BomCategory:s BomUse:s",
                    "FTreeEntity:FT", "T_ENG_BOMCHILD", "MaterialIdChild_Id:l");
                // No production or subcontract material list (the run's substitution strategies read their forms).
                StoreForm(ctx, "PRD_PPBOM", "FBillHead:F", "T_PRD_PPBOM", "MaterialId_Id:l MoEntryId_Id:l", "FEntity:FE", "T_PRD_PPBOMENTRY", "MaterialId_Id:l MoEntryId_Id:l");
                StoreForm(ctx, "SUB_PPBOM", "FBillHead:F", "T_SUB_PPBOM", "MaterialId_Id:l SubReqEntryId_Id:l", "FEntity:FE", "T_SUB_PPBOMENTRY", "MaterialId_Id:l SubReqEntryId_Id:l");
                // The run's reserve links and plan orders (the MRP run's forms and the bills').
                foreach (string formId in new[] { "MRP_RESERVELINK", "PLN_RESERVELINK" })
                    StoreForm(ctx, formId, "FBillHead:F", "T_PLN_RESERVELINK", ReserveLinkFields, "FEntity:FE", "T_PLN_RESERVELINKENTRY", ReserveLinkEntryFields);
                foreach (string formId in new[] { "MRP_PLANORDER", "PLN_PLANORDER" })
                    StoreForm(ctx, formId, "FBillHead:F", "T_PLN_PLANORDER", PlanOrderFields, "FPLSubHead:F", "T_PLN_PLANORDER_B", "BaseYieldQty:d IsSkip:b MrpNote:s YieldRate:d ReleaseBillType_Id:s",
                        "FEntity=PLBOMENTRY:FB", "T_PLN_PLBOMENTRY", "MaterialIdChild#FMaterialIdChild:rBD_MATERIAL UnitIDChild_Id#FUnitIDChild:l BaseUnitId_Id#FBaseUnitIdChild:l"
                            + " STDQty#FSTDQty:d MustQty#FMustQty:d NeedQty#FNeedQty:d BaseStdQty#FBaseStdQty:d BaseMustQty#FBaseMustQty1:d BaseNeedQty#FBaseNeedQty:d",
                        "FEntityCoby=PLCOBYENTRY:FC", "T_PLN_PLCOBYENTRY", "MaterialId#FMaterialIdCoby:rBD_MATERIAL UnitID_Id#FUnitIDCoby:l BaseUnitID_Id#FBaseUnitIDCoby:l"
                            + " BaseDemandQty#FBaseDemandQtyCoby:d BaseFirmQty#FBaseFirmQtyCoby:d BaseOrderQty#FBaseOrderQtyCoby:d DemandQty#FDemandQtyCoby:d FirmQty#FFirmQtyCoby:d OrderQty#FOrderQtyCoby:d");
                // The BOM expansion's result rows (the field maps of the run's BOM expansion name them; a bought material expands to nothing).
                StoreForm(ctx, "ENG_BomExpandBill", "FBillHead:F", "T_P078R_BOMEXPAND", "BillNo:s", "FBomResult:FR", "T_P078R_BOMRESULT", "MaterialId2_Id:l");
                foreach (string formId in new[] { "MRP_REQUIREMENTORDER", "PLN_REQUIREMENTORDER" })
                    StoreForm(ctx, formId, "FBillHead:F", "T_PLN_REQUIREMENTORDER", "ComputeId:s ComputerNo:s FFormId:s FirmQty:d MaterialId_Id:l ReleaseStatus:s");
                // The materials' inventory properties (none set) and production policies.
                CreateTable(ctx, "T_BD_MATERIALINVPTY", "FMATERIALID BIGINT, FINVPTYID BIGINT, FISAFFECTPLAN CHAR(1), FUSEORGID BIGINT");
                CreateTable(ctx, "T_BD_MATERIALAUXPTY", "FMATERIALID BIGINT, FAUXPROPERTYID BIGINT, FISAFFECTPLAN CHAR(1), FUSEORGID BIGINT");
                CreateTable(ctx, "T_PLN_MANUFACTUREPOLICY", "FID BIGINT, FCSDSCRAP CHAR(1), FCSDSTOCK CHAR(1), FCSDYIELDRATE CHAR(1), FCSDSAFESTOCK CHAR(1), FCSDWILLQTY CHAR(1),"
                    + " FCSDORDERSTRATEGY CHAR(1), FPLANMODE CHAR(1), FISATO CHAR(1)");
                // Production policy 1: stock counts as supply, the order policy is applied (the material's MRP switches, 079 UpdateMfgPolicyInfo).
                DBUtils.Execute(ctx, "INSERT INTO T_PLN_MANUFACTUREPOLICY VALUES (1, '0', '1', '0', '0', '0', '1', '0', '0')");
                // No production order (the demand unit takes MPS orders' source numbers from them).
                CreateTable(ctx, "T_PRD_MO", "FID BIGINT, FBILLNO VARCHAR(80)");
                CreateTable(ctx, "T_PRD_MOENTRY_A", "FID BIGINT, FENTRYID BIGINT, FREQTYPE CHAR(1)");
                // No demand split set, planner or buyer (staff) set up.
                CreateTable(ctx, "T_PLN_DEMANDSPLITSET", "FID BIGINT, FMATERIALID BIGINT, FDOCUMENTSTATUS CHAR(1), FFORBIDSTATUS CHAR(1)");
                CreateTable(ctx, "T_BD_OPERATORENTRY", "FENTRYID BIGINT, FSTAFFID BIGINT, FISUSE CHAR(1)");
                CreateTable(ctx, "T_BD_STAFF", "FSTAFFID BIGINT, FDOCUMENTSTATUS CHAR(1), FFORBIDSTATUS CHAR(1)");
                // The materials' low-level codes (a bought material is at level 0).
                CreateTable(ctx, "T_PLN_LOWESTBOMCODE", "FMATERIALID BIGINT, FLOWESTBOMCODE BIGINT");
                DBUtils.Execute(ctx, "INSERT INTO T_PLN_LOWESTBOMCODE VALUES (1001, 0)");
                // The run's sources (the fields the standard data policies' maps and filters name): sales orders (demand, 40055) and the
                // inventory (supply, 40068).
                StoreForm(ctx, "SAL_SaleOrder", "FBillHead:F", "T_SAL_ORDER", "BillNo:s Date:t SaleOrgId_Id:l FOBJECTTYPEID:s DocumentStatus:s CloseStatus:s",
                    "FSaleOrderEntry:F", "T_SAL_ORDERENTRY", "AuxPropId_Id:l StockBaseQty:d FSTOCKBASESTOCKOUTQTY:d FSTOCKBASEREBACKQTY:d BaseUnitId_Id:l BomId_Id:l DeliveryDate:t:D IsMrp:b:D IsMrpCal:b:D"
                        + " StockOrgId_Id:l Lot_Id@FLOT:l MaterialId:rBD_MATERIAL MtoNo:s OwnerId_Id:l OwnerTypeId:s Priority:l ReserveType:s SupplyOrgId_Id:l StockUnitID_Id:l"
                        + " MRPTerminateStatus:s MRPCloseStatus:s MRPFreezeStatus:s LockFlag:s RowType:s:E RowId:s:E ParentRowId:s:E");
                StoreForm(ctx, "STK_Inventory", "FBillHead:F", "T_STK_INVENTORY", "FOBJECTTYPEID:s AuxPropId_Id:l BaseQty:d BaseUnitId_Id:l StockOrgId_Id:l BomId_Id:l Lot_Id:l"
                    + " MaterialId:rBD_MATERIAL MtoNo:s ProjectNo:s Qty:d StockId_Id:l StockLocId_Id:l StockUnitId_Id:l StockStatusId_Id:l");
                // Stock status 1 is available to MRP.
                CreateTable(ctx, "T_BD_STOCKSTATUS", "FSTOCKSTATUSID BIGINT, FAVAILABLEMRP CHAR(1)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_STOCKSTATUS VALUES (1, '1')");
                // Organisation 1's work calendar (as the ENG calendar service and 022's calendar cache read it): every day a working day,
                // from two months back to a year ahead.
                StoreForm(ctx, "ENG_WorkCalCustom", "FBillHead:F", "T_ENG_WORKCAL", "CalUserType:s CalUserId:l DocumentStatus:s ForbidStatus:s",
                    "FWorkCalData=WorkCalData:F", "T_ENG_WORKCALFULLDATA", "Day:t IsWorkTime:b DayId:l PreId:l PreDay:t NxtId:l NxtDay:t WeekId:l MonthId:l YearId:l InterId:l");
                DBUtils.Execute(ctx, "INSERT INTO T_ENG_WORKCAL (FID, FCALUSERTYPE, FCALUSERID, FDOCUMENTSTATUS, FFORBIDSTATUS) VALUES (1, 'ORG_Organizations', 1, 'C', 'A')");
                DBUtils.Execute(ctx, "INSERT INTO T_ENG_WORKCALFULLDATA (FENTRYID, FID, FDAY, FISWORKTIME, FDAYID, FPREID, FPREDAY, FNXTID, FNXTDAY, FWEEKID, FMONTHID, FYEARID, FINTERID)"
                    + " SELECT n, 1, d, '1', n, n, d, n, d, n / 7, n / 30, n / 365, n FROM (SELECT n, CAST(@start AS TIMESTAMP) + n * INTERVAL '1 day' AS d FROM generate_series(0, 425) n) days",
                    new List<SqlParam> { new SqlParam("@start", KDDbType.DateTime, DateTime.Today.AddDays(-60)) });
                // No sales forecast and no lot.
                CreateTable(ctx, "T_PLN_FORECAST", "FID BIGINT, FFORMID VARCHAR(36), FBILLTYPEID VARCHAR(36), FFOREORGID BIGINT, FDOCUMENTSTATUS CHAR(1)");
                CreateTable(ctx, "T_PLN_FORECASTENTRY", "FENTRYID BIGINT, FID BIGINT, FMATERIALID BIGINT, FISMRP CHAR(1), FISMRPCAL CHAR(1), FCLOSESTATUS CHAR(1), FBASEORDERQTY DECIMAL(23,10), FORDERQTY DECIMAL(23,10)");
                CreateTable(ctx, "T_BD_LOTMASTER", "FLOTID BIGINT, FNUMBER VARCHAR(80), FMATERIALID BIGINT, FEXPIRYDATE TIMESTAMP");
                // The sales orders' receipt plans (none asks for an advance before production).
                CreateTable(ctx, "T_SAL_ORDERPLAN", "FID BIGINT, FORDERENTRYID BIGINT, FNEEDRECADVANCE CHAR(1), FCONTROLSEND VARCHAR(20), FRECAMOUNT DECIMAL(23,10), FRECADVANCEAMOUNT DECIMAL(23,10)");
                // Organisation 1 (the plan area's demand and supply organisation).
                StoreForm(ctx, "ORG_Organizations", "FBillHead:F:FORGID", "T_ORG_ORGANIZATIONS", "Number:s Name:m OrgFunctions:s");
                // It sells, buys, keeps stock and produces (BOSEnums.Enu_OrgFuncs 101-104).
                DBUtils.Execute(ctx, "INSERT INTO T_ORG_ORGANIZATIONS (FORGID, FNUMBER, FORGFUNCTIONS) VALUES (1, 'P078-ORG', '101,102,103,104')");
                DBUtils.Execute(ctx, "INSERT INTO T_ORG_ORGANIZATIONS_L (FPKID, FORGID, FLOCALEID, FNAME) VALUES (1, 1, @lcid, 'P078 organisation')",
                    new List<SqlParam> { new SqlParam("@lcid", KDDbType.Int32, ctx.UserLocale.LCID) });
                // No auxiliary property is set up.
                StoreForm(ctx, "BD_FLEXAUXPROPERTY", "FBillHead:F", "T_BD_FLEXAUXPROPERTY", "DocumentStatus:s ForbidStatus:s");
                // Supply sources (none set up: the run makes the demand's own, MrpNetCalcUtil.CreateSupplyManageEntry).
                StoreForm(ctx, "PLN_SUPPLYMANAGER", "FBillHead:F", "T_PLN_SUPPLYMANAGER", "DemandOrgId_Id:l", "FEntity=SUPPLYMANAGEENTRY:FE", "T_PLN_SUPPLYMANAGEENTRY",
                    "FSUPRate:d SupplyOrgId_Id:l PRDRate:d PurRate:d SubRate:d CreatedByHand:b OwnerRuleType:s SupplyType:s");
                // The BOM integrity check's result rows (none for a bought material).
                StoreForm(ctx, "PLN_MAINTAINLLC", "FBillHead:F", "T_P078R_MAINTAINLLC", "Number:s", "FEntityIntegrity:F", "T_P078R_MAINTAINLLCINT",
                    "MaterialIdInt#FMaterialIdInt:rBD_MATERIAL FaultMessage#FFaultMessage:s FaultLevel#FFaultLevel:s MaterialOrgId_Id#FMaterialOrgId:l");
                // No department (the scheme's default purchase department and workshop are empty).
                StoreForm(ctx, "BD_Department", "FBillHead:F:FDEPTID", "T_BD_DEPARTMENT", "Number:s");
                // Unit 10 (whole numbers).
                StoreForm(ctx, "BD_UNIT", "FBillHead:F:FUNITID", "T_BD_UNIT", "Number:s Precision:l RoundType:s");
                // No unit conversion set up (the material has one unit).
                CreateTable(ctx, "T_BD_UNITCONVERTRATE", "FMATERIALID BIGINT, FMASTERID BIGINT, FCURRENTUNITID BIGINT, FDESTUNITID BIGINT, FCONVERTNUMERATOR DECIMAL(23,10), FCONVERTDENOMINATOR DECIMAL(23,10)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_UNIT (FUNITID, FNUMBER, FPRECISION) VALUES (10, 'P078-PCS', 0)");
                // The material (base data the run's rows refer to): 1001, its own master.
                StoreForm(ctx, "BD_MATERIAL", "FBillHead:F:FMATERIALID", "T_BD_MATERIAL", "msterID@FMASTERID#FMasterId:l Number:s UseOrgId_Id:l DocumentStatus:s ForbidStatus:s",
                    "SubHeadEntity=MaterialBase:F", "T_BD_MATERIALBASE", "ErpClsID:s BaseUnitId_Id:l",
                    "SubHeadEntity1=MaterialStock:F", "T_BD_MATERIALSTOCK", "StockId_Id:l StockPlaceId_Id:l",
                    "SubHeadEntity3=MaterialPurchase:F", "T_BD_MATERIALPURCHASE", "DefaultVendor_Id:l PurchaseUnitId_Id:l PurchaserId_Id:l UseOrgId_Id:l POBillTypeId_Id:s",
                    "SubHeadEntity4=MaterialPlan:F", "T_BD_MATERIALPLAN", "UseOrgId_Id:l LeadExtendDay:l AllowPartAhead:b AllowPartDelay:b CanLeadDays:l CanDelayDays:l PlanWorkshop_Id:l DelayExtendDay:l"
                        + " RequestTimeZone:l EOQ:d FixLeadTime:d FixLeadTimeType:s IncreaseQty:d IsMrpComReq:b MfgPolicyId_Id:l MinPOQty:d OrderIntervalTime:d"
                        + " OrderIntervalTimeType:s OrderPolicy:s PlanerID_Id:l PlanningStrategy:s PlanTimeZone:l",
                    "SubHeadEntity5=MaterialProduce:F", "T_BD_MATERIALPRODUCE", "ProduceUnitId_Id:l PickStockId_Id:l PickBinId_Id:l WorkShopId_Id:l IsProductLine:b ProduceBillType_Id:s OrgTrustBillType_Id:s",
                    "SubHeadEntity7=MaterialSubcon:F", "T_BD_MATERIALSUBCON", "SubconUnitId_Id:l SubBillType_Id:s");
                // The MRP calc bill: its head and the run's rows (material, demand, supply, compute scope, plan area).
                StoreForm(ctx, "PLN_MRPCALCBILL", "FBillHead:F!s", "T_MRP_COMPUTEBILL", CalcBillFields,
                    "FMaterialEntity=MaterialData:F", "T_MRP_MATERIALDATA", MaterialFields,
                    "FDemandEntity=DemandData:FD", "T_MRP_DEMANDDATA", DemandFields,
                    "FSupplyEntity=SupplyData:FS", "T_MRP_SUPPLYDATA", SupplyFields,
                    "FComputeEntity=ComputeData:F", "T_MRP_COMPUTEDATA", ComputeFields,
                    "FPlanAreaEntity=PlanAreaData:FP", "T_MRP_PLANAREADATA", "PlanAreaId_Id:l",
                    "FExceptionEntity=ExceptionData:FE", "T_MRP_EXCEPTIONDATA", ExceptionFields,
                    "FAdjustEntity=MrpAdjustData^FExceptionEntity:FA", "T_MRP_ADJUSTDATA", AdjustFields);
                // The run's log (MrpLogToDbService) and the plan scheme with its archive copy (the log keeps the scheme the run used).
                StoreForm(ctx, "PLN_MRPLOG", "FBillHead:F", "T_PLN_MRPLOG", LogFields, "FLogEntity=LogEntry:FL", "T_PLN_MRPLOGENTRY", LogEntryFields);
                foreach (string formId in new[] { "PLN_PLANSCHEME", "PLN_PLANSCHEME_HIS" })
                {
                    // The archive copy's tables are the run's options (T_PLN_MRPOPTION, T_PLN_MRPDSOPTIONENTRY, as the run's SQL names them).
                    string table = formId == "PLN_PLANSCHEME" ? "T_P078R_PLANSCHEME" : "T_PLN_MRPOPTION";
                    StoreForm(ctx, formId, "FBillHead:F", table, SchemeFields, "FPlanAreaEntity=PlanAreaOption:FA", table + "AREA", "DemandOrgId:rORG_Organizations SupplyOrgId:rORG_Organizations",
                        "FOtherEntity=OtherOption:FO", table + "OTHER", SchemeOtherFields, "FCalcEntity=CalcOption:FC", table + "CALC", SchemeCalcFields,
                        "FReleaseEntity=ReleaseOption:FR", table + "RELEASE", SchemeReleaseFields, "FDSEntity=DSOption:FDS",
                        formId == "PLN_PLANSCHEME" ? table + "DS" : "T_PLN_MRPDSOPTIONENTRY", "FormType:s IsSelect:b CsdNoApprove:b BillTypeId_Id:s FormId_Id:s",
                        "FSupplyEntity=SupplyOption:FSU", formId == "PLN_PLANSCHEME" ? table + "SUPPLY" : "T_PLN_MRPSUPPLYOPTION", "FormType:s IsSelect:b CsdNoApprove:b BillTypeId_Id:s FormId_Id:s Priority:l",
                        "FDemandEntity=DemandOption:FDE", formId == "PLN_PLANSCHEME" ? table + "DEMAND" : "T_PLN_MRPDEMANDOPTION", "FormType:s IsSelect:b BillTypeId_Id:s FormId_Id:s",
                        "FStockEntity=StockOption:FST", formId == "PLN_PLANSCHEME" ? table + "STOCK" : "T_PLN_MRPSTOCKOPTION", "IsUsedStock:b StockId_Id:l StockPriority:l", "FDSSubEntity=DSSubEntity:FSS", table + "DSSUB", "CsdTimeFence:b",
                        "FMergeEntity=MergeOption:FM", table + "MERGE", "AllowFOMerge:b AllowMergeAllSource:b AllowSOMerge:b FOMergeType:s POQMergeType:s SOMergeType:s",
                        "FPlanIdentEntity=PlanIdent^FOtherEntity:FPI", table + "IDENT", "PlanIdentId_Id:l");
                }
                // Plan scheme 1: the plan area of demand organisation 1 supplied by organisation 1; stock counts as supply.
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_PLANSCHEME (FID, FNUMBER, FFORMID, FUSEORGID, FPLANHORIZON, FPHTIMEUNIT) VALUES (1, 'P078-PS', 'PLN_PLANSCHEME', 1, 30, 'D')");
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_PLANSCHEMEAREA (FENTRYID, FID, FSEQ, FDEMANDORGID, FSUPPLYORGID) VALUES (1, 1, 1, 1, 1)");
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_PLANSCHEMEOTHER (FENTRYID, FID, FSEQ) VALUES (1, 1, 1)");
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_PLANSCHEMECALC (FENTRYID, FID, FSEQ, FCSDSTOCKQTY) VALUES (1, 1, 1, '1')");
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_PLANSCHEMERELEASE (FENTRYID, FID, FSEQ) VALUES (1, 1, 1)");
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_PLANSCHEMEMERGE (FENTRYID, FID, FSEQ, FPOQMERGETYPE) VALUES (1, 1, 1, '0')");
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_PLANSCHEMEDSSUB (FENTRYID, FID, FSEQ) VALUES (1, 1, 1)");
                // Its demand source: sales orders (direct demand of kind KdSO).
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_PLANSCHEMEDS (FENTRYID, FID, FSEQ, FFORMID, FFORMTYPE, FISSELECT) VALUES (1, 1, 1, 'SAL_SaleOrder', @type, '1')",
                    new List<SqlParam> { new SqlParam("@type", KDDbType.String, ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO).ToString()) });
                // Its supply and demand bills: the inventory and sales orders.
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_PLANSCHEMESUPPLY (FENTRYID, FID, FSEQ, FFORMID, FISSELECT) VALUES (1, 1, 1, 'STK_Inventory', '1')");
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_PLANSCHEMEDEMAND (FENTRYID, FID, FSEQ, FFORMID, FISSELECT) VALUES (1, 1, 1, 'SAL_SaleOrder', '1')");
                // Its stock: warehouse 100 counts.
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_PLANSCHEMESTOCK (FENTRYID, FID, FSEQ, FISUSEDSTOCK, FSTOCKID) VALUES (1, 1, 1, '1', 100)");
                // The MRP model: forms over the product's model tables, the product's own data policies (078 MrpModelService's standard
                // model rows, by id), and a small model of the standard logic units (ids and classes as the standard model has them)
                // with only the policies a bought material's run needs.
                StoreForm(ctx, "MFG_BILLFIELDLINK", "FBillHead:F", "T_P078R_BILLFIELDLINK", "BillNo:s SrcFormId_Id:s DstFormId_Id:s");
                // The BOM expansion's field links MrpMetadataContext.Instance and the run's BOM expansion plug-in load (MFGDataMapIdConst.T_MFG_BILLLINK
                // .BillId_ENG_BomExpandBill_B_R, _S_R): none for a bought material.
                DBUtils.Execute(ctx, "INSERT INTO T_P078R_BILLFIELDLINK (FID, FBILLNO) VALUES (1, 'ENG_BomExpandBill_B_R'), (2, 'ENG_BomExpandBill_S_R')");
                StoreForm(ctx, "MRP_DATAPOLICY", "FBillHead:F", "T_MRP_DATAPOLICY", "Number:s DocumentStatus:s ForbidStatus:s CreatorId_Id:l CreateDate:t ModifierId_Id:l ModifyDate:t"
                    + " ApproverId_Id:l ApproveDate:t ForbidderId_Id:l ForbidDate:t SrcFormId_Id:s SrcControlEntity:s DstFormId_Id:s DstFilter:s CanBuildLink:b DataPolicy:s"
                    + " DstControlEntity:s IsSystemSet:b Name:m Description:m",
                    "FLinkEntity:FL", "T_MRP_DATAPOLICYENTRY", "SrcEntityKey:s SrcEntityName:s SrcFieldKey:s SrcFieldName:s MapType:s DstEntityKey:s DstEntityName:s DstFieldKey:s DstFieldName:s",
                    "FClassEntity:FC", "T_MRP_DATAPOLICYCLASSENTRY", "Seq:l ClassName:s ClassDesc:m");
                StoreForm(ctx, "MRP_LOGICUNIT", "FBillHead:F", "T_MRP_LOGICUNIT", "Number:s LogicUnit:s", "FLogicUnitEntry:FL", "T_MRP_LOGICUNITENTRY", "DataPolicyId:rMRP_DATAPOLICY Order:l");
                StoreForm(ctx, "MRP_BUSINESSMODEL", "FBillHead:F", "T_MRP_BIZMODEL", "Number:s MrpPlugIn:s", "FMrpModelEntry:FM", "T_MRP_BIZMODELENTRY", "LogicUnitId:rMRP_LOGICUNIT Order:l");
                var modelService = new MrpModelService();
                foreach (var unit in Model)
                    foreach (long policy in unit.Policies)
                        modelService.ResetDataPolicyData(ctx, policy.ToString());
                // The field maps MrpMetadataContext.Instance loads by id (MrpMetadataContext.cs:88-95).
                foreach (long policy in new long[] { 40277, 40224, 40225, 40326, 40270, 40076, 40064 })
                    modelService.ResetDataPolicyData(ctx, policy.ToString());
                DBUtils.Execute(ctx, "INSERT INTO T_MRP_BIZMODEL (FID, FNUMBER, FMRPPLUGIN) VALUES (1, 'P078-MRP', ' ')");
                foreach (var unit in Model)
                {
                    DBUtils.Execute(ctx, "INSERT INTO T_MRP_BIZMODELENTRY (FID, FENTRYID, FORDER, FLOGICUNITID) VALUES (1, @id, @order, @id)",
                        new List<SqlParam> { new SqlParam("@id", KDDbType.Int64, unit.Id), new SqlParam("@order", KDDbType.Int64, unit.Order) });
                    DBUtils.Execute(ctx, "INSERT INTO T_MRP_LOGICUNIT (FID, FNUMBER, FLOGICUNIT) VALUES (@id, @number, @class)", new List<SqlParam> { new SqlParam("@id", KDDbType.Int64, unit.Id),
                        new SqlParam("@number", KDDbType.String, unit.Number), new SqlParam("@class", KDDbType.String, unit.Class + ",IxbeNo.MFG.PLN.App.MrpModel") });
                    for (int i = 0; i < unit.Policies.Length; i++)
                        DBUtils.Execute(ctx, "INSERT INTO T_MRP_LOGICUNITENTRY (FID, FENTRYID, FORDER, FDATAPOLICYID) VALUES (@id, @entry, @order, @policy)", new List<SqlParam> {
                            new SqlParam("@id", KDDbType.Int64, unit.Id), new SqlParam("@entry", KDDbType.Int64, unit.Id * 100 + i),
                            new SqlParam("@order", KDDbType.Int64, (i + 1) * 10), new SqlParam("@policy", KDDbType.Int64, unit.Policies[i]) });
                }
                // Material 1001 of organisation 1: bought (ERP class 1), planned by MRP, fixed order quantity in whole lots of 25, unit 10.
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIAL (FMATERIALID, FMASTERID, FNUMBER, FUSEORGID, FDOCUMENTSTATUS, FFORBIDSTATUS) VALUES (1001, 1001, 'P078-1001', 1, 'C', 'A')");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIALBASE (FENTRYID, FMATERIALID, FERPCLSID, FBASEUNITID) VALUES (1001, 1001, '1', 10)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIALSTOCK (FENTRYID, FMATERIALID) VALUES (1001, 1001)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIALPURCHASE (FENTRYID, FMATERIALID, FPURCHASEUNITID, FUSEORGID) VALUES (1001, 1001, 10, 1)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIALPLAN (FENTRYID, FMATERIALID, FUSEORGID, FEOQ, FORDERPOLICY, FPLANNINGSTRATEGY, FMFGPOLICYID) VALUES (1001, 1001, 1, 25, @policy, '1', 1)",
                    new List<SqlParam> { new SqlParam("@policy", KDDbType.String, ((int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_OrderStrategy.Enu_FixDemanCycle).ToString()) });
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIALPRODUCE (FENTRYID, FMATERIALID, FPRODUCEUNITID) VALUES (1001, 1001, 10)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIALSUBCON (FENTRYID, FMATERIALID, FSUBCONUNITID) VALUES (1001, 1001, 10)");

                // One sales order row: 90 of material 1001 for organisation 1, due in 20 days; stock of 30 of 1001 in organisation 1 and of 50 in
                // organisation 2 (outside the plan area).
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDER (FID, FBILLNO, FDATE, FSALEORGID, FOBJECTTYPEID, FDOCUMENTSTATUS, FCLOSESTATUS) VALUES (100, 'P078-SO', '2026-12-01', 1, 'SAL_SaleOrder', 'C', 'A')");
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDERENTRY (FENTRYID, FID, FSEQ, FMATERIALID, FSTOCKBASEQTY, FBASEUNITID, FSTOCKUNITID, FSTOCKORGID, FSUPPLYORGID,"
                    + " FMRPTERMINATESTATUS, FMRPCLOSESTATUS, FMRPFREEZESTATUS) VALUES (1, 100, 1, 1001, 90, 10, 10, 1, 1, 'A', 'A', 'A')");
                // Its rows in the entry's split tables (T_SAL_ORDERENTRY_E, _D: the delivery date, as 078's SQL reads them).
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDERENTRY_E (FENTRYID, FID) VALUES (1, 100)");
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDERENTRY_D (FENTRYID, FID, FDELIVERYDATE) VALUES (1, 100, @date)",
                    new List<SqlParam> { new SqlParam("@date", KDDbType.DateTime, DateTime.Today.AddDays(20)) });
                DBUtils.Execute(ctx, "INSERT INTO T_STK_INVENTORY (FID, FOBJECTTYPEID, FMATERIALID, FBASEQTY, FQTY, FBASEUNITID, FSTOCKUNITID, FSTOCKORGID, FSTOCKID, FSTOCKSTATUSID) VALUES"
                    + " (11, 'STK_Inventory', 1001, 30, 30, 10, 10, 1, 100, 1), (12, 'STK_Inventory', 1001, 50, 50, 10, 10, 2, 100, 1)");

                FormMetadata calcBillMeta = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MRPCALCBILL");
                var bill = new DynamicObject(calcBillMeta.BusinessInfo.GetDynamicObjectType());
                bill["BillNo"] = "P078-MRP-1";
                bill["PlanSchemaId_Id"] = 1L;
                bill["MrpModelId_Id"] = 1L;
                new MrpComputeService().RunMrp(ctx, bill, OperateOption.Create());

                // The run ended well (Enu_MrpCalcBillStatus.KdSuccess): the calc bill and its log say so.
                Assert.Equal("3", DBUtils.ExecuteScalar<string>(ctx, "SELECT FSTATUS FROM T_MRP_COMPUTEBILL", null).Trim());
                Assert.Equal("3", DBUtils.ExecuteScalar<string>(ctx, "SELECT FSTATUS FROM T_PLN_MRPLOG", null).Trim());
                // The plan order of the net demand: 90 ordered less the 30 in stock in the plan area (the 50 of organisation 2 do not count),
                // bought (release type 1) by organisation 1 in whole lots of 25: 75, the 15 over it a supply of the run; due on the delivery date.
                DynamicObject planOrder = DBUtils.ExecuteDynamicObject(ctx, "SELECT FMATERIALID, FDEMANDORGID, FSUPPLYORGID, FRELEASETYPE, FBASEDEMANDQTY, FBASEFIRMQTY,"
                    + " FBASESUPPLYQTY, FPLANFINISHDATE, FCOMPUTEID, FSALEORDERID, FSALEORDERENTRYID FROM T_PLN_PLANORDER").Single();
                Assert.Equal(1001L, Convert.ToInt64(planOrder["FMATERIALID"]));
                Assert.Equal(1L, Convert.ToInt64(planOrder["FDEMANDORGID"]));
                Assert.Equal("1", Convert.ToString(planOrder["FRELEASETYPE"]).Trim());
                Assert.Equal(60m, Convert.ToDecimal(planOrder["FBASEDEMANDQTY"]));
                Assert.Equal(75m, Convert.ToDecimal(planOrder["FBASEFIRMQTY"]));
                Assert.Equal(15m, Convert.ToDecimal(planOrder["FBASESUPPLYQTY"]));
                Assert.Equal(DateTime.Today.AddDays(20), Convert.ToDateTime(planOrder["FPLANFINISHDATE"]).Date);
                Assert.Equal(Convert.ToString(bill["Id"]), Convert.ToString(planOrder["FCOMPUTEID"]).Trim());
                Assert.Equal(100L, Convert.ToInt64(planOrder["FSALEORDERID"]));
            }
            finally
            {
                DropTables(ctx);
            }
        }

        const string CalcBillFields = "BillNo:s PlanSchemaId_Id:l MrpModelId_Id:l StartDate:t EndDate:t ComputeDate:t FFormId:s Status:s CreatorId_Id:l"
            + " IsPreciseSelBill:b ClearRLException:b IsMrpPlan:b IsMpsPlan:b FIsSimCal:b Description:s";
        const string PlanOrderFields = "BeforeClose:b MtoNo:s ProjectNo:s ReleaseStatus:s Description:s DemandQty:d FirmQty:d OrderQty:d SugQty:d ApproveDate:t ApproverId_Id:l AuxPropId_Id:l BaseDemandQty:d BaseFirmQty:d BaseOrderQty:d BaseSugQty:d BaseSupplyQty:d BaseUnitId_Id:l"
            + " BillNo:s BomId_Id:l BuyerId_Id:l ComputeId:s ComputerNo:s CreateDate:t CreatorId_Id:l DataSource:s DemandDate:t DemandOrgId_Id:l DemandType:s DocumentStatus:s"
            + " FFormId:s FirmFinishDate:t FirmStartDate:t InStockOrgId_Id:l MaterialId:rBD_MATERIAL ModifierId_Id:l ModifyDate:t OwnerId_Id:l OwnerTypeId:s PkId:s PlanFinishDate:t"
            + " PlanStartDate:t PlanerId_Id:l PrdDeptId_Id:l PurDeptId_Id:l ReleaseType:s SaleOrderEntryId:l SaleOrderEntrySeq:l SaleOrderId:l SaleOrderNo:s SupplierId_Id:l"
            + " SupplyMaterialId_Id:l SupplyOrgId_Id:l UnitID_Id#FUnitId:l ExtendControl:l EntrustOrgId_Id:l FBillTypeID_Id:s";
        const string ReserveLinkFields = "SrcFomIdPriority:l IntDemandId:l IntDemandEntryId:l IntParentId:l IntParentEntryId:l IntSrcId:l IntSrcEntryId:l PkId:s GenerateId:s ComputeId:s FFormId:s BaseDemandQty:d BaseDemandUnitId_Id:l BaseDenominator:d BaseNumerator:d BaseFixScrapQty:d BaseOpenStockQty:d"
            + " BomEntryId:l DemandBillNO:s DemandDate:t DemandEntryID:s DemandFormID_Id:s DemandInterID:s DemandOrgID_Id:l DosageType:s Material_Id@FMATERIALID#FMATERIALID:l"
            + " ParentBillNO:s ParentEntryID:s ParentFormID_Id:s ParentInterID:s Priority:l ReserveType:s ScrapRate:d SrcBillNo:s SrcEntryID:s SrcFormID_Id:s SrcInterID:s SupRate:d";
        const string ReserveLinkEntryFields = "IntSupplyId:l IntSuppyEntryId:l BaseQty:d ConsumPriority:l GenerateId:s SupplyBillNO:s BaseSupplyQty:d BaseSupplyUnitID_Id:l EntryPkId:s LinkType:s ReserveBillEntryID:s ReserveBillInterID:s"
            + " StockEntryId:s StockFormId_Id:s StockInterId:s SupplyAuxpropID_Id:l SupplyBomID_Id:l SupplyDate:t SupplyEntityKey:s SupplyEntryID:s SupplyFormID_Id:s SupplyInterID:s"
            + " SupplyLot_Id@FLOT:l SupplyLot_Text@FLOT_TEXT:s SupplyMaterialID_Id:l SupplyMtoNO:s SupplyOrgId_Id:l SupplyPriority:l SupplyStockID_Id:l SupplyStockLocID_Id:l YieldRate:d";
        // The run's exceptions (adjust suggestions under each).
        const string ExceptionFields = "ExceptionType:s AuxPropId:l BaseBillQty:d BaseUnitId:l BomId:l ComputeId:s ERelationEntrySeq:l ExceptionGroup:l MTONO:s MaterialId:l OrgId:l"
            + " RelationBillNo:s RelationEntryId:s RelationFormId_Id:s RelationInterId:s ComputeDate:t Description:s MrpModelId_Id:l StartDate:t Status:s";
        const string AdjustFields = "AdjDatetime:t AdjDays:l AdjStartDate:t AdjType:s AuxPropId:l BaseAdjQty:d BaseUnitId:l BomId:l ComputeId:s Datetime:t MaterialId:l MtoNo:s"
            + " RLEntryPkId:s RelationBillNo:s RelationEntryId:s RelationFormId:s RelationInterId:s StartDate:t SupplyOrgId_Id:l";
        const string LogFields = "ComputeId:s CreatorId_Id:l CreateDate:t Number:s Name:m Description:m DocumentStatus:s ForbidStatus:s Status:s IsFullCal:b ClearRLException:b"
            + " IsPreciseSelBill:b SelectBillFilter:m ModifierId_Id:l ModifyDate:t StartDate:t EndDate:t SchemeId_Id:l WillEffectDate:t IsSimuMrp:b";
        const string LogEntryFields = "Seq:l DateTime:t LogContent:s LogClass:s LogDetailClass:s LogGroup:s IsSuperLink:b FDetail:s";
        const string SchemeFields = "Number:s Name:s FFormId:s ComputeId:s MsterID:l FormType:s IsHierPlan:b IsSelect:b PHTimeUnit:s PlanHorizon:l PlanModel:s"
            + " IsProductLinePlan:b UseOrgId_Id:l IsRopPlan:b";
        const string SchemeOtherFields = "IsKFPeriod:b IsMPSOnly:b IsMRPOnly:b AutoAuditMTOINVCON:b AutoCalcPriority:b AutoCloseDelayFO:b"
            + " AutoMaintainLLC:b DelNoApproveMTOINVCON:b ExceptionType:s ForceOverlay:b IsPlanSplit:b MTOINVCONBuildZZDB:b MTOINVEmptyMapAny:b NoCheckBomIntegrity:b"
            + " NoDealException:b OnlyDelCurrSchPORO:b PurchasePlanOnly:b WriteOffScheme_Id:l";
        const string SchemeCalcFields = "CsdWillDays:l DateUnit:s FreeLinkByCalBill:b LinkFreeType:s IsOnlyNoCalDemandBill:b"
            + " IsOnlyShowUnCalcSO:b IsPreciseSelBill:b AllowPartAhead:b AllowPartDelay:b AllowStockAheadDay:l AllowStockDelayDay:l ConsumeType:s"
            + " CsdDemandPriority:b CsdOrderStrategy:b CsdSafeStockQty:b CsdScrapRate:b CsdStockQty:b CsdSubsMtrl:b CsdWillQty:b CsdYieldRate:b"
            + " DelayExtendDay:l FreeLinkByForecast:b GrabReserveByPriority:b LeadExtendDay:l SimulateAdjust:b SubsResFirstSupply:s SupplyOrder:s";
        const string SchemeReleaseFields = "AutoAuditRO:b AutoRelease:b DefPurchaseDeptId:rBD_Department DefWorkShopId:rBD_Department DefPurchaseMan_Id:l IsPurchaseManByPlan:b"
            + " MOBillTypeId_Id:s POBillTypeId_Id:s POReleaseStatus:s PrMaxEntryNo:l ProMaxEntryNo:l SubBillTypeId_Id:s SubMaxEntryNo:l TrunstBillTypeId_Id:s ValidDays:l";
        const string ComputeFields = "RelationBillNo:s RelationFormId_Id:s RelationInterId:s RelationEntryId:s RelationEntrySeq:l RelationMaterialId_Id:l"
            + " WorkCalId_Id#FRelationWorkCalId:l BomId_Id#FBBomId:l DemandOrgId_Id:l AuxPropID:l ComputeId#FBComputeId:s";
        // The MRP calc bill's material entry (the fields of its row view).
        const string MaterialFields = "ComputeId:s DTFDate:t DTFDays:l PTFDate:t PTFDays:l AheadGraceDays:l DelayGraceDays:l BPlanAreaId:l PlanerId:l PlanWorkShop:l"
            + " StockId:l StockLocId:l PlanSafeStockQty:d StoreUnitID:l MaxPOQty:d CheckProduct:b CheckIncoming:b AllowPartAhead:b AllowPartDelay:b BaseUnitID:rBD_UNIT BomId_Id:l CheckLeadTime:d CheckLeadTimeType:s ConfigType:s CsdOrderStrategy:b:C CsdScrap:b:C IsATO:b:C CsdStock:b:C CsdYieldRate:b:C CsdSafeStock:b:C CsdWillQty:b:C PlanMode:s:C AllowStockAheadDay:l:C AllowStockDelayDay:l:C"
            + " IsBomAffectPlan:b IsMtoAffectPlan:b MfgPolicyId:l DSMatchByLot:b DefSupplierId:l EOQ:d ErpClsId:s ExtendControl:l FixLeadTime:d FixLeadTimeType:s IncreaseQty:d IsMrpComBill:b"
            + " IsMrpComReq:b IsProductLine:b IsVmiBusiness:b LowLevelCode:l MasterId:l MaterialId:l MaterialNumber:s MinPOQty:d OrderIntervalTime:d"
            + " OrderIntervalTimeType:s OrderPolicy:s PlanBatchSplitQty:d PlanIntervalsDays:l PlanningStrategy:s PrdUnitId:l PurUnitId:l ReserveType:s StartDate#FBStartDate:t EndDate#FBEndDate:t"
            + " SubUnitId:l SupplyManagerId:rPLN_SUPPLYMANAGER UseOrgId_Id:l VarLeadTime:d VarLeadTimeLotSize:d VarLeadTimeType:s WorkCalId:l WorkShopId:l YieldRate:d";
        // The MRP calc bill's demand entry (the fields of its row view).
        const string DemandFields = "MaterialId:rBD_MATERIAL DosageType:s OrgId_Id:l RelationFormId_Id:s RelationEntryId:s RelationInterId:s AuxPropId_Id:l BaseDemandQty:d BaseDenominator:d BaseExecQty:d BaseFixScrapQty:d BaseGrossQty:d BaseNumerator:d "
            + "BaseOrderQty:d BaseParentDemandQty:d BaseQty:d BaseUnitID_Id:l BomEntryId:l BomId_Id:l ComputeId:s DPlanDimKey:s DataSource:s DemandDate:t DemandOrgId_Id:l:F DemandQty:d "
            + "DemandType:s ExecQty:d ExtendControl:l GrossQty:d InstockOrgId_Id:l MaterialType:s MergeRowId:s MtoNo:s OrderQty:d OwnerId_Id:l "
            + "OwnerTypeId:s ParentBillNo:s ParentBomId_Id:l ParentEntryId:s ParentFormId_Id:s ParentInterId:s ParentRowId:s PlanDimKey:s PlanFinishDate:t PlanStartDate:t Priority:l Qty:d "
            + "RelationBillNo:s RelationEntrySeq:l ReleaseType:s ReplaceGroup:l ReserveType:s RowId:s SMId_Id:l SaleOrderEntryId#FSaleOrderEntryId:l SaleOrderEntrySeq#FSaleOrderEntrySeq:l SaleOrderId#FSaleOrderId:l SaleOrderNo#FSaleOrderNo:s ProjectNo:s ScrapRate:d "
            + "SortDate:t SrcBillNo:s SrcEntryId:s SrcEntrySeq:l SrcFormId_Id:s SrcInterId:s SrcRowId:s SupRate:d SupplyOrgId_Id:l UnitId_Id:l WorkCalId_Id:l BaseWriteOffQty:d:W BackwardDate:t:W ForwardDate:t:W";
        // The MRP calc bill's supply entry (the fields of its row view).
        const string SupplyFields = "MaterialId:rBD_MATERIAL SubsPriority:l ProjectNo:s YieldRate:d BaseSupplyQty:d BaseTotalQty:d Qty:d SupplyOrgId_Id:l InStockOrgId:l"
            + " RelationFormId_Id:s RelationInterId:s RelationEntryId:s RelationBillNo:s RelationEntrySeq:l BaseUnitID_Id:l SupplyDate:t StockId_Id:l"
            + " StockLocId_Id:l BomId_Id:l Lot_Id:l Lot_Text:s AuxPropId_Id:l MtoNo:s RelationEntityKey:s UnitId_Id:l PlanFinishDate:t Priority:l DataSource:s BaseQty:d"
            + " ComputeId:s EndDate:t EndDayId:l ExtendControl:l OrgId_Id:l PlanStartDate:t RelationBillTypeId:s SPlanDimKey:s StartDate:t StartDayId:l SupplyDayId:l"
            + " SupplyQty:d TotalQty:d";

        // Every table the test made, dropped at its end.
        static readonly List<string> Tables = new List<string>();

        static void CreateTable(Context ctx, string table, string columns)
        {
            Tables.Add(table);
            DBUtils.Execute(ctx, "CREATE TABLE IF NOT EXISTS " + table + " (" + columns + ")");
        }

        // A form stored as the metadata service reads it (see P015), with its tables, in its plainest form (only the fields the
        // code reads or writes). Entities "key[=entry name]:field key prefix[!s][:pk column]" (the head's key text with "!s"), table,
        // fields "Name[@COLUMN][#Key]:kind[:suffix]": kinds s|d|l|t|b|m|r<FormId> (text, decimal, integer, date, check box, multi-language text
        // in "<table>_L", base data of the form); ":X" puts the field in the entity's split table "<table>_X". A name's "_Id" is left
        // out of its key and column; the key and the column are the name with the prefix / an "F" before it unless it starts with "F" and a
        // capital ("FFormId": key and column as they are). Each column
        // has the product tables' blank default (text ' ', numbers 0, check boxes '0').
        internal static void StoreForm(Context ctx, string formId, params string[] entities)
        {
            var info = new BusinessInfo();
            string[] head = entities[0].Split(':');
            bool textKey = head[1].EndsWith("!s");
            info.Add(new Form(Appearance.FORM_KEY) { Id = formId, ElementType = 100, PkFieldName = head.Length > 2 ? head[2] : "FID", PkFieldType = textKey ? EnumPkFieldType.STRING : EnumPkFieldType.LONG });
            string idColumn = textKey ? "VARCHAR(36)" : "BIGINT";
            for (int i = 0; i < entities.Length; i += 3)
            {
                string keyName = entities[i].Split(':')[0], key = keyName.Split('=')[0], prefix = entities[i].Split(':')[1].Replace("!s", ""), table = entities[i + 1];
                // "key=name^parent": a sub-entry of the parent entry (rows keyed FDETAILID under the parent row's FENTRYID).
                string parent = keyName.Contains("^") ? keyName.Split('^')[1] : null;
                keyName = keyName.Split('^')[0];
                Entity entity = key == "FBillHead" ? new HeadEntity(key) : parent != null ? new SubEntryEntity(key) { ParentEntityKey = parent }
                    : key.EndsWith("SubHead") || key.StartsWith("SubHeadEntity") ? (Entity)new SubHeadEntity(key) : new EntryEntity(key);
                entity.TableName = table;
                // Its place in the form (the SQL alias t<n>).
                entity.Seq = i / 3;
                if (key != "FBillHead")
                {
                    entity.EntryName = keyName.Contains("=") ? keyName.Split('=')[1] : key.Substring(1);
                    entity.EntryPkFieldName = parent != null ? "FDETAILID" : "FENTRYID";
                }
                info.Add(entity);
                string pk = info.GetForm().PkFieldName;
                string columns = key == "FBillHead" ? pk + " " + idColumn : parent != null ? "FDETAILID " + idColumn + ", FENTRYID " + idColumn + ", " + pk + " " + idColumn + ", FSEQ INT"
                    : "FENTRYID " + idColumn + ", " + pk + " " + idColumn + ", FSEQ INT", texts = null;
                var splitColumns = new Dictionary<string, string>();
                foreach (string spec in entities[i + 2].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string name = spec.Split(':')[0], kind = spec.Split(':')[1], fieldKey = null;
                    if (name.Contains("#"))
                    {
                        fieldKey = name.Split('#')[1];
                        name = name.Split('#')[0];
                    }
                    string column = name.EndsWith("_Id") ? name.Substring(0, name.Length - 3) : name;
                    string fieldName = (column.Length > 1 && column[0] == 'F' && char.IsUpper(column[1]) ? "" : "F") + column.ToUpperInvariant();
                    if (name.Contains("@"))
                    {
                        fieldName = name.Split('@')[1];
                        name = column = name.Split('@')[0];
                    }
                    Field field = kind == "d" ? new DecimalField() : kind == "l" ? new IntegerField() : kind == "t" ? new DateField() : kind == "b" ? new CheckBoxField()
                        : kind == "m" ? new MultiLangTextField() : kind.StartsWith("r") ? new BaseDataField { LookUpObjectID = kind.Substring(1) } : (Field)new TextField();
                    field.Key = fieldKey ?? (column.Length > 1 && column[0] == 'F' && char.IsUpper(column[1]) ? column : prefix + column);
                    field.FieldName = fieldName;
                    field.PropertyName = name;
                    field.EntityKey = key;
                    info.Add(field);
                    string definition = ", " + fieldName + (kind == "d" ? " DECIMAL(23,10) DEFAULT 0" : kind == "l" || kind.StartsWith("r") ? " BIGINT DEFAULT 0" : kind == "t" ? " TIMESTAMP"
                        : kind == "b" ? " CHAR(1) DEFAULT '0'" : " TEXT DEFAULT ' '");
                    if (spec.Split(':').Length > 2)
                    {
                        // A field of the entity's split table "<table>_<suffix>" (the split tables in the order they first appear).
                        string suffix = spec.Split(':')[2];
                        if (!splitColumns.ContainsKey(suffix))
                        {
                            entity.SplitTables.Add(new SplitTable { Suffix = suffix });
                            splitColumns[suffix] = key == "FBillHead" ? pk + " " + idColumn : "FENTRYID " + idColumn + ", " + pk + " " + idColumn;
                        }
                        field.Suffix = suffix;
                        splitColumns[suffix] += definition;
                    }
                    else if (kind == "m")
                        texts = (texts == null ? "" : texts + ", ") + fieldName + " TEXT DEFAULT ' '";
                    else if (fieldName != "FSEQ" || key == "FBillHead")
                        columns += definition;
                }
                CreateTable(ctx, table, columns);
                foreach (var split in splitColumns)
                    CreateTable(ctx, table + "_" + split.Key, split.Value);
                if (texts != null)
                    CreateTable(ctx, table + "_L", "FPKID " + idColumn + ", " + (key == "FBillHead" ? pk : "FENTRYID") + " " + idColumn + ", FLOCALEID INT, " + texts);
            }
            string xml = new DcxmlSerializer(new DomainModleDcxmlBinder(new DomainModel())).SerializeToString(new FormMetadata(info, new List<LayoutInfo>()));
            DBUtils.Execute(ctx, "INSERT INTO T_META_OBJECTTYPE (FID, FKERNELXML) VALUES (@id, @xml)",
                new List<SqlParam> { new SqlParam("@id", KDDbType.String, formId), new SqlParam("@xml", KDDbType.String, xml) });
        }

        static void DropTables(Context ctx)
        {
            // The run's own copies of the calc bill's row tables too.
            foreach (string table in Tables.Concat(new[] { "T_MRP_MATERIALDATA1", "T_MRP_MATERIALDATA1_C", "T_MRP_DEMANDDATA1", "T_MRP_DEMANDDATA1_F", "T_MRP_DEMANDDATA1_W", "T_MRP_SUPPLYDATA1", "T_MRP_COMPUTEDATA1" }).Distinct())
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
            Tables.Clear();
        }

        [Fact]
        public void TheWizardFindsTheRequirementOrdersOfBothAnApprovedAndAnUnapprovedType()
        {
            // A plan scheme takes requirement orders of type P078-NA in any status and of type P078-AP once approved.
            FreshDomain.Run(FindRequirementOrders);
        }

        static void FindRequirementOrders()
        {
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            var ctx = new Context { DBId = "P078W" };
            try
            {
                CreateTable(ctx, "T_PLN_REQUIREMENTORDER", "FID BIGINT, FMATERIALID BIGINT, FBILLTYPEID VARCHAR(36), FDOCUMENTSTATUS CHAR(1), FSUPPLYORGID BIGINT");
                CreateTable(ctx, "T_BD_MATERIALPLAN", "FMATERIALID BIGINT, FPLANNINGSTRATEGY CHAR(1)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_MATERIALPLAN (FMATERIALID, FPLANNINGSTRATEGY) VALUES (1001, '1')");
                // Orders of organisation 1: 1 of type P078-NA saved, 2 of type P078-AP approved, 3 of type P078-AP only saved.
                DBUtils.Execute(ctx, "INSERT INTO T_PLN_REQUIREMENTORDER (FID, FMATERIALID, FBILLTYPEID, FDOCUMENTSTATUS, FSUPPLYORGID)"
                    + " VALUES (1, 1001, 'P078-NA', 'A', 1), (2, 1001, 'P078-AP', 'C', 1), (3, 1001, 'P078-AP', 'A', 1)");
                var optionType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("P078DSOption");
                optionType.RegisterSimpleProperty("FormType", typeof(string));
                optionType.RegisterSimpleProperty("BillTypeId_Id", typeof(string));
                optionType.RegisterSimpleProperty("IsSelect", typeof(bool));
                optionType.RegisterSimpleProperty("CsdNoApprove", typeof(bool));
                string requirementOrder = ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.REQORDER).ToString();
                var options = new List<object>
                {
                    new IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.DSOption(new DynamicObject(optionType)) { FormType = requirementOrder, BillTypeId_Id = "P078-NA", IsSelect = true, CsdNoApprove = true },
                    new IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.DSOption(new DynamicObject(optionType)) { FormType = requirementOrder, BillTypeId_Id = "P078-AP", IsSelect = true, CsdNoApprove = false },
                };
                var found = new MrpWizardService().GetRoEntryIdByFilter(ctx, options, new List<long> { 1 }, false, false, false, 0);
                Assert.Equal(new long[] { 1, 2 }, found.Select(row => Convert.ToInt64(row["fid"])).OrderBy(id => id).ToArray());
            }
            finally
            {
                DropTables(ctx);
            }
        }
    }
}
