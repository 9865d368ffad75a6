// IxbeNo.FIN.HS.ServiceHelper: the members of the HS helpers that 053's plug-ins call and that run on the stock-costing
// application server (its services stand in no part of this tree): they refuse with AppServer.Missing, as the starters in
// TaskHelpers.cs do, instead of giving made-up data. Members with real logic stand in HSHelpersReal.cs.
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.SCM.STK;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Object.HSHookObject;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.BusinessEntity.HS;
using IxbeNo.FIN.HS.Common.Core;

namespace IxbeNo.FIN.HS.ServiceHelper
{
    public static partial class AccountOpenCloseServiceHelper
    {
        /// <summary>Runs on the costing application server (AccountOpenCloseService); refuses. Called by 053 AccountOpenClose.cs:536.</summary>
        public static DynamicObjectCollection CheckSubOrgIdDoCheckOut(Context ctx, List<long> arg1)
        {
            throw AppServer.Missing("AccountOpenCloseService.CheckSubOrgIdDoCheckOut");
        }

        /// <summary>Runs on the costing application server (AccountOpenCloseService); refuses. Called by 053 AccountOpenClose.cs:456.</summary>
        public static List<long> GetAcctOrgFilterByStratHS(Context ctx, IDynamicFormView view, long arg2, bool arg3, List<string> arg4)
        {
            throw AppServer.Missing("AccountOpenCloseService.GetAcctOrgFilterByStratHS");
        }

        /// <summary>Runs on the costing application server (AccountOpenCloseService); refuses. Called by 053 AccountOpenClose.cs:1079.</summary>
        public static List<StockOrgOperateResult> OpenCloseAccount(AccountClosePara arg0)
        {
            throw AppServer.Missing("AccountOpenCloseService.OpenCloseAccount");
        }
    }

    public static partial class AcctgErrorLogServiceHelper
    {
        /// <summary>Runs on the costing application server (AcctgErrorLogService); refuses. Called by 053 OutStockAcctg/AcctgErrorLogSumEdit.cs:182.</summary>
        public static List<string> CheckCostCalStatus(Context ctx)
        {
            throw AppServer.Missing("AcctgErrorLogService.CheckCostCalStatus");
        }

        /// <summary>Runs on the costing application server (AcctgErrorLogService); refuses. Called by 053 OutStockAcctg/AcctgErrorLogSumEdit.cs:139.</summary>
        public static void ClearAcctgStatus(Context ctx, long arg1)
        {
            throw AppServer.Missing("AcctgErrorLogService.ClearAcctgStatus");
        }

        /// <summary>Runs on the costing application server (AcctgErrorLogService); refuses. Called by 053 OutStockAcctg/AcctgErrorLogSumEdit.cs:456.</summary>
        public static List<string> DoOutPutCheckDetail(Context ctx, Dictionary<long, string> arg1, string arg2, long arg3)
        {
            throw AppServer.Missing("AcctgErrorLogService.DoOutPutCheckDetail");
        }

        /// <summary>Runs on the costing application server (AcctgErrorLogService); refuses. Called by 053 OutStockAcctg/AcctgErrorDetailEdit.cs:145.</summary>
        public static DynamicObjectCollection GetAcctgCheckResultDetail(Context ctx, string arg1)
        {
            throw AppServer.Missing("AcctgErrorLogService.GetAcctgCheckResultDetail");
        }

        /// <summary>Runs on the costing application server (AcctgErrorLogService); refuses. Called by 053 OutStockAcctg/AcctgErrorLogSumEdit.cs:241.</summary>
        public static DynamicObjectCollection GetAcctgCheckResultSum(Context ctx, long arg1)
        {
            throw AppServer.Missing("AcctgErrorLogService.GetAcctgCheckResultSum");
        }

        /// <summary>Runs on the costing application server (AcctgErrorLogService); refuses. Called by 053 OutStockAcctg/AcctgErrorDetailEdit.cs:525.</summary>
        public static DynamicObjectCollection GetAcctgTableInfo(Context ctx, long arg1)
        {
            throw AppServer.Missing("AcctgErrorLogService.GetAcctgTableInfo");
        }

        /// <summary>Runs on the costing application server (AcctgErrorLogService); refuses. Called by 053 OutStockAcctg/AcctgErrorLogSumEdit.cs:197.</summary>
        public static void KillSession(Context ctx, List<string> arg1)
        {
            throw AppServer.Missing("AcctgErrorLogService.KillSession");
        }
    }

    public static partial class AdjustmentBillServiceHelper
    {
        /// <summary>Runs on the costing application server (AdjustmentBillService); refuses. Called by 053 AdjustmentBillEdit.cs:1239.</summary>
        public static HS_AdjustmentBill ImportSrcBillData(Context ctx, long arg1, long arg2, long arg3, string arg4, string arg5)
        {
            throw AppServer.Missing("AdjustmentBillService.ImportSrcBillData");
        }
    }

    public static partial class ArticulationServiceHelper
    {
        /// <summary>Runs on the costing application server (ArticulationService); refuses. Called by 053 PurchaseCrossCheckEdit.cs:990.</summary>
        public static DataTable GetDataTable(Context ctx, FilterParameter filter, ArticulationParameters arg2)
        {
            throw AppServer.Missing("ArticulationService.GetDataTable");
        }
    }

    public static partial class CheckOutSericeHelper
    {
        /// <summary>Runs on the costing application server (CheckOutService); refuses. Called by 053 CheckOutUNCheckOutEdit.cs:327.</summary>
        public static IOperationResult DoActionCloseOpenControl(Context ctx, CheckOutParameters arg1, bool arg2)
        {
            throw AppServer.Missing("CheckOutService.DoActionCloseOpenControl");
        }

        /// <summary>Runs on the costing application server (CheckOutService); refuses. Called by 053 CheckOutUNCheckOutEdit.cs:377.</summary>
        public static Tuple<int, string> GetCheckOutUnCheckOutProcessInfo(Context ctx, CheckOutParameters arg1)
        {
            throw AppServer.Missing("CheckOutService.GetCheckOutUnCheckOutProcessInfo");
        }

        /// <summary>Runs on the costing application server (CheckOutService); refuses. Called by 053 CheckOutUNCheckOutEdit.cs:680.</summary>
        public static DynamicObjectCollection GetDataReader(Context ctx, CheckOutParameters arg1)
        {
            throw AppServer.Missing("CheckOutService.GetDataReader");
        }

        /// <summary>Runs on the costing application server (CheckOutService); refuses. Called by 053 CheckOutUNCheckOutEdit.cs:453.</summary>
        public static IOperationResult Start(Context ctx, CheckOutParameters arg1, bool arg2)
        {
            throw AppServer.Missing("CheckOutService.Start");
        }
    }

    public static partial class CostDataPrepareServiceHelper
    {
        /// <summary>Runs on the costing application server (CostDataPrepareService); refuses. Called by 053 OutStockAcctg/StockCalEdit.cs:458.</summary>
        public static DynamicObjectCollection GetDataPackageStatuRows(Context ctx, long arg1, long arg2, long arg3, DynamicObjectType dynamicObjectType)
        {
            throw AppServer.Missing("CostDataPrepareService.GetDataPackageStatuRows");
        }
    }

    public static partial class CostMonitorServiceHelper
    {
        /// <summary>Runs on the costing application server (CostMonitorService); refuses. Called by 053 CardBill/SaleProfitTrendCard.cs:61.</summary>
        public static Dictionary<string, Tuple<decimal, decimal>> GetHistoryProfitByReceive(Context ctx)
        {
            throw AppServer.Missing("CostMonitorService.GetHistoryProfitByReceive");
        }

        /// <summary>Runs on the costing application server (CostMonitorService); refuses. Called by 053 CostMonitor/TargetCostCalWizardPlugIn.cs:425.</summary>
        public static Tuple<DynamicObjectCollection, DynamicObjectCollection> GetTargetCostResultEntry(Context ctx, TargetCostCalParameters arg1, Tuple<DynamicObjectType, DynamicObjectType> arg2)
        {
            throw AppServer.Missing("CostMonitorService.GetTargetCostResultEntry");
        }

        /// <summary>Runs on the costing application server (CostMonitorService); refuses. Called by 053 Bill/MaterialTargetCostEditPlugIn.cs:315.</summary>
        public static long LoadExistsBillPkId(Context ctx, long arg1, long arg2, long arg3, long arg4)
        {
            throw AppServer.Missing("CostMonitorService.LoadExistsBillPkId");
        }
    }

    public static partial class EndOrAntiInitServiceHelper
    {
        /// <summary>Runs on the costing application server (EndOrAntiInitService); refuses. Called by 053 EndOrAntiInit.cs:55.</summary>
        public static IOperationResult Start(Context ctx, EndOrAntiInitParameters arg1)
        {
            throw AppServer.Missing("EndOrAntiInitService.Start");
        }
    }

    public static partial class HSBillMaintainServiceHelper
    {
        /// <summary>Runs on the costing application server (HSBillMaintainService); refuses. Called by 053 HSBillMaintain.cs:302.</summary>
        public static Tuple<bool, string> CheckInnerTransferModifyBillCost(Context ctx, long arg1, string arg2, long arg3)
        {
            throw AppServer.Missing("HSBillMaintainService.CheckInnerTransferModifyBillCost");
        }

        /// <summary>Runs on the costing application server (HSBillMaintainService); refuses. Called by 053 HSBillMaintain.cs:477.</summary>
        public static DynamicObjectCollection GetSameZeroCostMaterialData(Context ctx, string arg1, string arg2, long arg3, long arg4, bool arg5)
        {
            throw AppServer.Missing("HSBillMaintainService.GetSameZeroCostMaterialData");
        }

        /// <summary>Runs on the costing application server (HSBillMaintainService); refuses. Called by 053 HSBillMaintain.cs:469.</summary>
        public static bool UpdateHsBillPrice(Context ctx, OutStockAcctgParameters arg1)
        {
            throw AppServer.Missing("HSBillMaintainService.UpdateHsBillPrice");
        }
    }

    public static partial class HSBillReportServiceHelper
    {
        /// <summary>Runs on the costing application server (HSBillReportService); refuses. Called by 053 Filter/HSBillCostAnalysisFilter.cs:107.</summary>
        public static List<string> GetAllHSBillTypeID(Context ctx, long acctSysId, long acctOrgId, string documentStatus = null)
        {
            throw AppServer.Missing("HSBillReportService.GetAllHSBillTypeID");
        }

        /// <summary>Runs on the costing application server (HSBillReportService); refuses. Called by 053 HSErrorLogEdit.cs:59.</summary>
        public static DynamicObjectCollection GetHSErrorLog(Context ctx, long arg1, long arg2)
        {
            throw AppServer.Missing("HSBillReportService.GetHSErrorLog");
        }
    }

    public static partial class HSPublicServiceHelper
    {
        /// <summary>Runs on the costing application server (HSPublicService); refuses. Called by 053 CommonBusinessUtils.cs:1081.</summary>
        public static Dictionary<string, object> BindInStockEstimatePerporty(Context ctx, CalDimension arg1, int arg2, int arg3, string arg4)
        {
            throw AppServer.Missing("HSPublicService.BindInStockEstimatePerporty");
        }

        /// <summary>Runs on the costing application server (HSPublicService); refuses. Called by 053 OutSrcInStockCalEdit.cs:2150.</summary>
        public static bool CheckCanClearPURMaterialData(Context ctx, long arg1, long arg2, long arg3)
        {
            throw AppServer.Missing("HSPublicService.CheckCanClearPURMaterialData");
        }

    }

    public static partial class HookServiceHelper
    {
        /// <summary>Runs on the costing application server (HookService); refuses. Called by 053 HookLogList.cs:162.</summary>
        public static IOperationResult CheckUnHookData(Context ctx, List<string> arg1)
        {
            throw AppServer.Missing("HookService.CheckUnHookData");
        }

        /// <summary>Runs on the costing application server (HookService); refuses. Called by 053 PurchaseCrossCheckEdit.cs:411.</summary>
        public static JSONObject PurchaseHook(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("HookService.PurchaseHook");
        }

        /// <summary>Runs on the costing application server (HookService); refuses. Called by 053 HookLogList.cs:190.</summary>
        public static JSONObject PurchaseUnHook(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("HookService.PurchaseUnHook");
        }

        /// <summary>Runs on the costing application server (HookService); refuses. Called by 053 HookLogEdit.cs:46.</summary>
        public static DynamicObject QueryBillInfoByEntryId(Context ctx, long arg1)
        {
            throw AppServer.Missing("HookService.QueryBillInfoByEntryId");
        }

        /// <summary>Runs on the costing application server (HookService); refuses. Called by 053 StorageAccountWizard.cs:795.</summary>
        public static void SendService(Context ctx, List<StorageAccountPara> arg1, string arg2, DateTime planTime)
        {
            throw AppServer.Missing("HookService.SendService");
        }

        /// <summary>Runs on the costing application server (HookService); refuses. Called by 053 StorageAccountWizard.cs:1335.</summary>
        public static void WizardCalMaterialCost(Context ctx, List<StorageAccountPara> arg1)
        {
            throw AppServer.Missing("HookService.WizardCalMaterialCost");
        }
    }

    public static partial class ImportPriceHelper
    {
        /// <summary>Runs on the costing application server (ImportPriceService); refuses. Called by 053 StoragePriceEdit.cs:412.</summary>
        public static Dictionary<int, JSONObject> GetPriceFromPurchase(Context ctx, List<int> arg1, List<long> arg2, List<string> arg3, List<long> arg4, List<long> arg5, DateTime planTime)
        {
            throw AppServer.Missing("ImportPriceService.GetPriceFromPurchase");
        }

        /// <summary>Runs on the costing application server (ImportPriceService); refuses. Called by 053 StoragePriceEdit.cs:426.</summary>
        public static Dictionary<int, JSONObject> GetPriceFromPurchaseTable(Context ctx, List<int> arg1, List<long> arg2, List<string> arg3, List<long> arg4, List<long> arg5, DateTime planTime)
        {
            throw AppServer.Missing("ImportPriceService.GetPriceFromPurchaseTable");
        }

        /// <summary>Runs on the costing application server (ImportPriceService); refuses. Called by 053 StoragePriceEdit.cs:441.</summary>
        public static Dictionary<int, JSONObject> GetPriceFromSellTable(Context ctx, List<int> arg1, List<long> arg2, List<string> arg3, List<long> arg4, List<long> arg5, DateTime planTime)
        {
            throw AppServer.Missing("ImportPriceService.GetPriceFromSellTable");
        }
    }

    public static partial class InStockEstimateServiceHelper
    {
        /// <summary>Runs on the costing application server (InStockEstimateService); refuses. Called by 053 BatchEstimate/BatchEstimateByBillType.cs:112.</summary>
        public static DynamicObjectCollection GetBillFormAndName(Context ctx, string arg1)
        {
            throw AppServer.Missing("InStockEstimateService.GetBillFormAndName");
        }

        /// <summary>Runs on the costing application server (InStockEstimateService); refuses. Called by 053 InStockEstimateEdit.cs:990.</summary>
        public static List<DynamicObject> GetDataByAcctPolicy(Context ctx, FilterParameter filter, List<CalDimension> arg2, CalDimension arg3, List<FlexParameters> arg4)
        {
            throw AppServer.Missing("InStockEstimateService.GetDataByAcctPolicy");
        }

        /// <summary>Runs on the costing application server (InStockEstimateService); refuses. Called by 053 InStockEstimateEdit.cs:1382.</summary>
        public static Dictionary<string, DynamicObjectCollection> GetDataTable(Context ctx, FilterParameter filter, Dictionary<string, object> arg2, List<FlexParameters> arg3)
        {
            throw AppServer.Missing("InStockEstimateService.GetDataTable");
        }

        /// <summary>Runs on the costing application server (InStockEstimateService); refuses. Called by 053 InStockEstimateEdit.cs:1503.</summary>
        public static DynamicObjectCollection GetDataTableByImportPrice(Context ctx, FilterParameter filter, Dictionary<string, object> arg2, string arg3, List<FlexParameters> arg4)
        {
            throw AppServer.Missing("InStockEstimateService.GetDataTableByImportPrice");
        }

        /// <summary>Runs on the costing application server (InStockEstimateService); refuses. Called by 053 InStockEstimateExpense.cs:162.</summary>
        public static DynamicObjectCollection GetEntryExpenData(Context ctx, long arg1, long arg2, long arg3, long arg4, string arg5)
        {
            throw AppServer.Missing("InStockEstimateService.GetEntryExpenData");
        }

        /// <summary>Runs on the costing application server (InStockEstimateService); refuses. Called by 053 InStockEstimateEdit.cs:1993.</summary>
        public static void SetInEstimateDate(Context ctx, long arg1, long arg2, long arg3, int arg4, int arg5)
        {
            throw AppServer.Missing("InStockEstimateService.SetInEstimateDate");
        }

        /// <summary>Runs on the costing application server (InStockEstimateService); refuses. Called by 053 InStockEstimateEdit.cs:1987.</summary>
        public static bool UpdateSourceBillData(Context ctx, List<InStockEstimateObject> arg1, Dictionary<string, object> arg2, bool arg3)
        {
            throw AppServer.Missing("InStockEstimateService.UpdateSourceBillData");
        }
    }

    public static partial class InitCalculateServiceHelper
    {
        /// <summary>Runs on the costing application server (InitCalculateService); refuses. Called by 053 InitCalculateEdit.cs:1778.</summary>
        public static IOperationResult CheckAcctScope(Context ctx, long arg1, long arg2, DynamicObject dataObject)
        {
            throw AppServer.Missing("InitCalculateService.CheckAcctScope");
        }

        /// <summary>Runs on the costing application server (InitCalculateService); refuses. Called by 053 InitCalculateList.cs:800.</summary>
        public static int DoImport(Context ctx, DataTable data, bool arg2, Dictionary<long, string> arg3)
        {
            throw AppServer.Missing("InitCalculateService.DoImport");
        }

        /// <summary>Runs on the costing application server (InitCalculateService); refuses. Called by 053 InitCalculateImport.cs:258.</summary>
        public static int ExecInnerImport(Context ctx, Dictionary<string, object> arg1)
        {
            throw AppServer.Missing("InitCalculateService.ExecInnerImport");
        }

        /// <summary>Runs on the costing application server (InitCalculateService); refuses. Called by 053 InitCalculateEdit.cs:1924.</summary>
        public static DataTable GetInitCalculateData(Context ctx, long arg1, long arg2, long arg3, long arg4, long arg5)
        {
            throw AppServer.Missing("InitCalculateService.GetInitCalculateData");
        }

        /// <summary>Runs on the costing application server (InitCalculateService); refuses. Called by 053 InitCalculateList.cs:558.</summary>
        public static DynamicObjectCollection GetInitCalculateOutPutData(Context ctx, long arg1, long arg2, long arg3, bool arg4, List<string> arg5)
        {
            throw AppServer.Missing("InitCalculateService.GetInitCalculateOutPutData");
        }

        /// <summary>Runs on the costing application server (InitCalculateService); refuses. Called by 053 InitCalculateList.cs:557.</summary>
        public static DynamicObjectCollection GetOutPutExpenseHead(Context ctx, long arg1, long arg2, long arg3, List<string> arg4)
        {
            throw AppServer.Missing("InitCalculateService.GetOutPutExpenseHead");
        }

        /// <summary>Runs on the costing application server (InitCalculateService); refuses. Called by 053 InitCalculateEdit.cs:2023.</summary>
        public static long GetPrimaryKey(Context ctx, long arg1, long arg2, long arg3, long arg4, long arg5, long arg6)
        {
            throw AppServer.Missing("InitCalculateService.GetPrimaryKey");
        }

        /// <summary>Runs on the costing application server (InitCalculateService); refuses. Called by 053 InitCalculateEdit.cs:1195.</summary>
        public static bool IsInitLoad(Context ctx, long arg1, long arg2, long arg3, long arg4, long arg5)
        {
            throw AppServer.Missing("InitCalculateService.IsInitLoad");
        }

        /// <summary>Runs on the costing application server (InitCalculateService); refuses. Called by 053 InitCalculateEdit.cs:2018.</summary>
        public static IOperationResult SaveEntity(Context ctx, BusinessInfo businessInfo, DataTable data, string bindKey, DynamicObjectType dynamicObjectType, long acctSysId, long acctOrgId, long acctPolicyId, long stockOrgId, long stockId, long currencyId, ref double percent)
        {
            throw AppServer.Missing("InitCalculateService.SaveEntity");
        }

        /// <summary>Runs on the costing application server (InitCalculateService); refuses. Called by 053 InitCalculateEdit.cs:1900.</summary>
        public static DataTable UpdateHSData(Context ctx, long arg1, long arg2, long arg3, long arg4, long arg5)
        {
            throw AppServer.Missing("InitCalculateService.UpdateHSData");
        }

        /// <summary>Runs on the costing application server (InitCalculateService); refuses. Called by 053 InitCalculateEdit.cs:1241.</summary>
        public static IOperationResult UpdateInitStockAmt(Context ctx, long arg1, long arg2, long arg3, long arg4, long arg5)
        {
            throw AppServer.Missing("InitCalculateService.UpdateInitStockAmt");
        }
    }

    public static partial class InivStockDimeInfoServiceHelper
    {
        /// <summary>Runs on the costing application server (InivStockDimeInfoService); refuses. Called by 053 AdjustmentBill/InivStockDimeInfoEdit.cs:473.</summary>
        public static DynamicObjectCollection GetInivStockDimeInfo(Context ctx, OperateOption option)
        {
            throw AppServer.Missing("InivStockDimeInfoService.GetInivStockDimeInfo");
        }
    }

    public static partial class IntelligentCheckOutServiceHelper
    {
        /// <summary>Runs on the costing application server (IntelligentCheckOutService); refuses. Called by 053 Workbench/WorkbenchIntelligentCheckOut.cs:358.</summary>
        public static Tuple<bool, string> AutoExcute(Context ctx, long arg1, OutStockAcctgParameters arg2)
        {
            throw AppServer.Missing("IntelligentCheckOutService.AutoExcute");
        }

        /// <summary>Runs on the costing application server (IntelligentCheckOutService); refuses. Called by 053 Workbench/WorkbenchIntelligentCheckOut.cs:640.</summary>
        public static List<int> GetAcctgStatusByYearPeriod(Context ctx, int arg1, int arg2)
        {
            throw AppServer.Missing("IntelligentCheckOutService.GetAcctgStatusByYearPeriod");
        }

        /// <summary>Runs on the costing application server (IntelligentCheckOutService); refuses. Called by 053 Workbench/WorkbenchIntelligentCheckOut.cs:1325.</summary>
        public static Dictionary<string, int> GetAutoMateOverview(Context ctx, int arg1, int arg2)
        {
            throw AppServer.Missing("IntelligentCheckOutService.GetAutoMateOverview");
        }

        /// <summary>Runs on the costing application server (IntelligentCheckOutService); refuses. Called by 053 Workbench/WorkbenchIntelligentCheckOut.cs:1460.</summary>
        public static DynamicObjectCollection GetAutoMateStatus(Context ctx, int arg1, int arg2, List<long> arg3)
        {
            throw AppServer.Missing("IntelligentCheckOutService.GetAutoMateStatus");
        }

        /// <summary>Runs on the costing application server (IntelligentCheckOutService); refuses. Called by 053 Workbench/WorkbenchIntelligentCheckOut.cs:1362.</summary>
        public static List<string> GetAutoMateSuggest(Context ctx, int arg1, int arg2)
        {
            throw AppServer.Missing("IntelligentCheckOutService.GetAutoMateSuggest");
        }

        /// <summary>Runs on the costing application server (IntelligentCheckOutService); refuses. Called by 053 Workbench/WorkbenchIntelligentCheckOut.cs:476.</summary>
        public static List<Tuple<int, int>> GetCheckOutYearPeriod(Context ctx)
        {
            throw AppServer.Missing("IntelligentCheckOutService.GetCheckOutYearPeriod");
        }
    }

    public static partial class OtherStockCalListServiceHelper
    {
        /// <summary>Runs on the costing application server (OtherStockCalListService); refuses. Called by 053 OtherStockCal.cs:158.</summary>
        public static void Caculate(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("OtherStockCalListService.Caculate");
        }

        /// <summary>Runs on the costing application server (OtherStockCalListService); refuses. Called by 053 OtherStockCalListEdit.cs:302.</summary>
        public static bool CheckSaveWeightQty(Context ctx, List<OtherStockCalObject> arg1, long arg2, long arg3, long arg4, int arg5, int arg6)
        {
            throw AppServer.Missing("OtherStockCalListService.CheckSaveWeightQty");
        }

        /// <summary>Runs on the costing application server (OtherStockCalListService); refuses. Called by 053 OtherStockCalListEdit.cs:472.</summary>
        public static void DeleteWeightQty(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("OtherStockCalListService.DeleteWeightQty");
        }

        /// <summary>Runs on the costing application server (OtherStockCalListService); refuses. Called by 053 OtherStockCal.cs:172.</summary>
        public static DynamicObjectCollection GetExpenseItemData(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("OtherStockCalListService.GetExpenseItemData");
        }

        /// <summary>Runs on the costing application server (OtherStockCalListService); refuses. Called by 053 OtherStockCalListEdit.cs:2296.</summary>
        public static Dictionary<string, bool> GetMutiWeightSrcDict(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("OtherStockCalListService.GetMutiWeightSrcDict");
        }

        /// <summary>Runs on the costing application server (OtherStockCalListService); refuses. Called by 053 OtherStockCal.cs:27.</summary>
        public static DynamicObjectCollection GetOtherStockAcctListEntry(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("OtherStockCalListService.GetOtherStockAcctListEntry");
        }

        /// <summary>Runs on the costing application server (OtherStockCalListService); refuses. Called by 053 OtherStockCalListEdit.cs:2277.</summary>
        public static Dictionary<int, DynamicObject> GetWeightFormSrouceTypePrice(Context ctx, long arg1, long arg2, DynamicObjectCollection arg3, string arg4, int arg5, int arg6)
        {
            throw AppServer.Missing("OtherStockCalListService.GetWeightFormSrouceTypePrice");
        }

        /// <summary>Runs on the costing application server (OtherStockCalListService); refuses. Called by 053 OtherStockCalListEdit.cs:2226.</summary>
        public static void SaveAmount(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("OtherStockCalListService.SaveAmount");
        }

        /// <summary>Runs on the costing application server (OtherStockCalListService); refuses. Called by 053 OtherStockCal.cs:65.</summary>
        public static void SaveWeightQty(Context ctx, JSONObject para, bool arg2)
        {
            throw AppServer.Missing("OtherStockCalListService.SaveWeightQty");
        }

        /// <summary>Runs on the costing application server (OtherStockCalListService); refuses. Called by 053 OtherStockCalListEdit.cs:2340.</summary>
        public static void SetFixCostFlag(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("OtherStockCalListService.SetFixCostFlag");
        }

        /// <summary>Runs on the costing application server (OtherStockCalListService); refuses. Called by 053 OtherStockCalListEdit.cs:1676.</summary>
        public static void UpdateBalance(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("OtherStockCalListService.UpdateBalance");
        }
    }

    public static partial class OutSrcInStockCalServiceHelper
    {
        /// <summary>Runs on the costing application server (OutSrcInStockCalService); refuses. Called by 053 OutSrcInStockCalEdit.cs:2168.</summary>
        public static DynamicObjectCollection GetEntry(Context ctx, long arg1, long arg2, long arg3, int arg4, int arg5, string arg6, string arg7)
        {
            throw AppServer.Missing("OutSrcInStockCalService.GetEntry");
        }

        /// <summary>Runs on the costing application server (OutSrcInStockCalService); refuses. Called by 053 OutSrcInStockCalEdit.cs:122.</summary>
        public static Dictionary<long, string> GetExpenseTypes(Context ctx)
        {
            throw AppServer.Missing("OutSrcInStockCalService.GetExpenseTypes");
        }

        /// <summary>Runs on the costing application server (OutSrcInStockCalService); refuses. Called by 053 OutSrcInStockCalEdit.cs:2429.</summary>
        public static IOperationResult UpdateSouceEntry(Context ctx, List<OutSrcInStockCalObject> arg1, long arg2)
        {
            throw AppServer.Missing("OutSrcInStockCalService.UpdateSouceEntry");
        }
    }

    public static partial class OutStockAcctgServiceHelper
    {
        /// <summary>Runs on the costing application server (OutStockAcctgService); refuses. Called by 053 OutStockAcctgEdit.cs:489.</summary>
        public static int SendService(Context ctx, List<OutStockAcctgParameters> arg1, string arg2, DateTime planTime)
        {
            throw AppServer.Missing("OutStockAcctgService.SendService");
        }
    }

    public static partial class ProvisionPrepareCalServiceHelper
    {
        /// <summary>Runs on the costing application server (ProvisionPrepareCalService); refuses. Called by 053 ProvisionPrepare/ProvisionPrepareCalWizardPlugIn.cs:512.</summary>
        public static bool CheckHavingProvisionRule(Context ctx, long arg1, long arg2, long arg3, List<int> arg4)
        {
            throw AppServer.Missing("ProvisionPrepareCalService.CheckHavingProvisionRule");
        }

        /// <summary>Runs on the costing application server (ProvisionPrepareCalService); refuses. Called by 053 ProvisionPrepare/ProvisionPrepareCalWizardPlugIn.cs:505.</summary>
        public static string CheckStockAgeSchemeInfo(Context ctx, long arg1, long arg2, long arg3, long arg4)
        {
            throw AppServer.Missing("ProvisionPrepareCalService.CheckStockAgeSchemeInfo");
        }
    }

    public static partial class PruchaseExpenseServiceHelper
    {
        /// <summary>Runs on the costing application server (PruchaseExpenseService); refuses. Called by 053 ExpenseAllocation/HS_ContractCompAllocationEdit.cs:1529.</summary>
        public static IOperationResult AllocationContractCompCostAmount(Context ctx, Dictionary<long, InvoiceExp> arg1, List<StockBillComp> arg2)
        {
            throw AppServer.Missing("PruchaseExpenseService.AllocationContractCompCostAmount");
        }

        /// <summary>Runs on the costing application server (PruchaseExpenseService); refuses. Called by 053 ExpenseAllocation/InterOrgExpenseAllocationEdit.cs:1484.</summary>
        public static IOperationResult AllocationInterOrgExpensAmount(Context ctx, Dictionary<long, InvoiceExp> arg1, List<StockBillExp> arg2)
        {
            throw AppServer.Missing("PruchaseExpenseService.AllocationInterOrgExpensAmount");
        }

        /// <summary>Runs on the costing application server (PruchaseExpenseService); refuses. Called by 053 ExpenseAllocation/HS_ContractCompAllocationEdit.cs:673.</summary>
        public static DynamicObjectCollection GetEntryData(Context ctx, FilterParameter filter, string arg2, string arg3)
        {
            throw AppServer.Missing("PruchaseExpenseService.GetEntryData");
        }

        /// <summary>Runs on the costing application server (PruchaseExpenseService); refuses. Called by 053 ExpenseAllocation/InterOrgExpenseResultList.cs:60.</summary>
        public static IOperationResult UnAllocationInterOrgExpensAmount(Context ctx, List<long> arg1)
        {
            throw AppServer.Missing("PruchaseExpenseService.UnAllocationInterOrgExpensAmount");
        }
    }

    public static partial class PublicServiceHelper
    {
    }

    public static partial class RetreatResidualvalueServiceHelper
    {
        /// <summary>Runs on the costing application server (RetreatResidualvalueService); refuses. Called by 053 OutStockAcctg/RetreatResidualvalueEdit.cs:107.</summary>
        public static DynamicObjectCollection LoadMaterialGroup(Context ctx, DynamicObjectType dynamicObjectType)
        {
            throw AppServer.Missing("RetreatResidualvalueService.LoadMaterialGroup");
        }
    }

    public static partial class StartEnableHSHelper
    {
        /// <summary>Runs on the costing application server (StartEnableHSService); refuses. Called by 053 StartEnableHS.cs:176.</summary>
        public static Tuple<bool, string> CheckExitInit(Context ctx)
        {
            throw AppServer.Missing("StartEnableHSService.CheckExitInit");
        }

        /// <summary>Runs on the costing application server (StartEnableHSService); refuses. Called by 053 StartEnableHS.cs:96.</summary>
        public static IOperationResult DisableHS(Context ctx, HSStartObject arg1)
        {
            throw AppServer.Missing("StartEnableHSService.DisableHS");
        }

        /// <summary>Runs on the costing application server (StartEnableHSService); refuses. Called by 053 StartEnableHS.cs:211.</summary>
        public static void EnableTableSplit(Context ctx)
        {
            throw AppServer.Missing("StartEnableHSService.EnableTableSplit");
        }

        /// <summary>Runs on the costing application server (StartEnableHSService); refuses. Called by 053 StartEnableHS.cs:212.</summary>
        public static void StartHSEnableTableSplit(Context ctx)
        {
            throw AppServer.Missing("StartEnableHSService.StartHSEnableTableSplit");
        }
    }

    public static partial class StorageAcctListServiceHelper
    {
        /// <summary>Runs on the costing application server (StorageAcctListService); refuses. Called by 053 ExpenseItemEdit.cs:316.</summary>
        public static DynamicObjectCollection GetExpenseItemData(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("StorageAcctListService.GetExpenseItemData");
        }

        /// <summary>Runs on the costing application server (StorageAcctListService); refuses. Called by 053 StorageAcctListEdit.cs:728.</summary>
        public static DynamicObjectCollection GetStorageAcctListEntry(Context ctx, JSONObject para)
        {
            throw AppServer.Missing("StorageAcctListService.GetStorageAcctListEntry");
        }
    }

    public static partial class TimelyAccountingServiceHelper
    {
        /// <summary>Runs on the costing application server (TimelyAccountingService); refuses. Called by 053 DynamicForm/TimelyAcctgCheckReportPlugIn.cs:115.</summary>
        public static List<string> DoOutPutCheckDetail(Context ctx, long arg1, long arg2, long arg3, Dictionary<long, string> arg4, string arg5)
        {
            throw AppServer.Missing("TimelyAccountingService.DoOutPutCheckDetail");
        }

        /// <summary>Runs on the costing application server (TimelyAccountingService); refuses. Called by 053 DynamicForm/TimelyEnabledPlugIn.cs:181.</summary>
        public static void EnableTimelyCost(Context ctx, long arg1, long arg2, long arg3, bool arg4)
        {
            throw AppServer.Missing("TimelyAccountingService.EnableTimelyCost");
        }

        /// <summary>Runs on the costing application server (TimelyAccountingService); refuses. Called by 053 DynamicForm/TimelyCostLogDetailPlugIn.cs:114.</summary>
        public static IEnumerable<DynamicObject> GetCheckDetailRows(Context ctx, DynamicObjectType dynamicObjectType, long arg2, long arg3, long arg4, long arg5)
        {
            throw AppServer.Missing("TimelyAccountingService.GetCheckDetailRows");
        }

        /// <summary>Runs on the costing application server (TimelyAccountingService); refuses. Called by 053 DynamicForm/TimelyAcctgCheckReportPlugIn.cs:235.</summary>
        public static DynamicObjectCollection GetCheckReportEntity(Context ctx, long arg1, long arg2, long arg3, DynamicObjectType dynamicObjectType)
        {
            throw AppServer.Missing("TimelyAccountingService.GetCheckReportEntity");
        }

        /// <summary>Runs on the costing application server (TimelyAccountingService); refuses. Called by 053 Filter/HSBllCostDifferenceFilter.cs:136.</summary>
        public static List<long> GetEnableTimelyCostOrgListByInit(Context ctx, string arg1, long arg2)
        {
            throw AppServer.Missing("TimelyAccountingService.GetEnableTimelyCostOrgListByInit");
        }

        /// <summary>Runs on the costing application server (TimelyAccountingService); refuses. Called by 053 DynamicForm/TimelyAcctgReCalPlugIn.cs:337.</summary>
        public static DynamicObjectCollection GetTimelyCostInfo(Context ctx, DynamicObjectType dynamicObjectType)
        {
            throw AppServer.Missing("TimelyAccountingService.GetTimelyCostInfo");
        }

        /// <summary>Runs on the costing application server (TimelyAccountingService); refuses. Called by 053 Filter/HSBllCostDifferenceFilter.cs:121.</summary>
        public static List<long> GetTimelyCostSysPlicy(Context ctx)
        {
            throw AppServer.Missing("TimelyAccountingService.GetTimelyCostSysPlicy");
        }

        /// <summary>Runs on the costing application server (TimelyAccountingService); refuses. Called by 053 DynamicForm/TimelyAcctgCheckReportPlugIn.cs:212.</summary>
        public static DynamicObject GetTimelyCostTable(Context ctx, long arg1, long arg2, long arg3)
        {
            throw AppServer.Missing("TimelyAccountingService.GetTimelyCostTable");
        }

        /// <summary>Runs on the costing application server (TimelyAccountingService); refuses. Called by 053 DynamicForm/TimelyEnabledPlugIn.cs:102.</summary>
        public static IEnumerable<DynamicObject> GetTimelyEnabledInfo(Context ctx, DynamicObjectType dynamicObjectType)
        {
            throw AppServer.Missing("TimelyAccountingService.GetTimelyEnabledInfo");
        }

    }

    public static partial class TransOutNotInServiceHelper
    {
        /// <summary>Runs on the costing application server (TransOutNotInService); refuses. Called by 053 TransOutNotIn/TransOutNotInEdit.cs:75.</summary>
        public static List<Tuple<long, long, long, bool>> GetAllTransOutNotInPara(Context ctx)
        {
            throw AppServer.Missing("TransOutNotInService.GetAllTransOutNotInPara");
        }
    }

    public static partial class ValuationMethodChangeHelper
    {
        /// <summary>Runs on the costing application server (ValuationMethodChangeService); refuses. Called by 053 ValuationMethod/ValuationMethodChangeEdit.cs:484.</summary>
        public static IEnumerable<DynamicObject> BuildEntityModel(Context ctx, DynamicObjectType dynamicObjectType, long arg2, long arg3, long arg4, long arg5, int arg6, int arg7, bool arg8, bool arg9)
        {
            throw AppServer.Missing("ValuationMethodChangeService.BuildEntityModel");
        }

        /// <summary>Runs on the costing application server (ValuationMethodChangeService); refuses. Called by 053 ValuationMethod/ValuationMethodChangeEdit.cs:653.</summary>
        public static DynamicObjectCollection GetExistsValMethd(Context ctx, string arg1)
        {
            throw AppServer.Missing("ValuationMethodChangeService.GetExistsValMethd");
        }
    }

}

namespace IxbeNo.FIN.ServiceHelper
{
    using IxbeNo.FIN.HS.ServiceHelper;

    public static partial class AuxPropCacheServiceHelper
    {
        /// <summary>Runs on the costing application server (AuxPropCacheService); refuses. Called by 053 AuxPropCache/EnableAuxPropCacheEdit.cs:66.</summary>
        public static void DisEnableAuxPropCache(Context ctx)
        {
            throw AppServer.Missing("AuxPropCacheService.DisEnableAuxPropCache");
        }

        /// <summary>Runs on the costing application server (AuxPropCacheService); refuses. Called by 053 AuxPropCache/EnableAuxPropCacheEdit.cs:57.</summary>
        public static int EnableAuxPropCache(Context ctx)
        {
            throw AppServer.Missing("AuxPropCacheService.EnableAuxPropCache");
        }

        /// <summary>Runs on the costing application server (AuxPropCacheService); refuses. Called by 053 AuxPropCache/EnableAuxPropCacheEdit.cs:88.</summary>
        public static bool IsEnableAuxPropCache(Context ctx)
        {
            throw AppServer.Missing("AuxPropCacheService.IsEnableAuxPropCache");
        }

        /// <summary>Runs on the costing application server (AuxPropCacheService); refuses. Called by 053 AuxPropCache/EnableAuxPropCacheEdit.cs:74.</summary>
        public static int UpdateAllAuxPropCacheData(Context ctx)
        {
            throw AppServer.Missing("AuxPropCacheService.UpdateAllAuxPropCacheData");
        }
    }

    public static partial class CBSplitTableServiceHelper
    {
        /// <summary>Runs on the costing application server (CBSplitTableService); refuses. Called by 053 EnableSpliteTable/EnableSplitTable.cs:403.</summary>
        public static bool EnabledSplitTable(Context ctx)
        {
            throw AppServer.Missing("CBSplitTableService.EnabledSplitTable");
        }
    }

    public static partial class PurchaseCostDetailServiceHelper
    {
        /// <summary>Runs on the costing application server (PurchaseCostDetailService); refuses. Called by 053 HSPurchaseCostDetailList.cs:176.</summary>
        public static void UpdatePurchaseCostDetail(Context ctx, List<long> arg1)
        {
            throw AppServer.Missing("PurchaseCostDetailService.UpdatePurchaseCostDetail");
        }
    }

    public static partial class SpliteHistoryTableLogServiceHelper
    {
        /// <summary>Runs on the costing application server (SpliteHistoryTableLogService); refuses. Called by 053 EnableSpliteTable/EnableSplitTable.cs:760.</summary>
        public static void InProgressToFail(Context ctx, DynamicObject dataObject)
        {
            throw AppServer.Missing("SpliteHistoryTableLogService.InProgressToFail");
        }

        /// <summary>Runs on the costing application server (SpliteHistoryTableLogService); refuses. Called by 053 EnableSpliteTable/EnableSplitTable.cs:570.</summary>
        public static DynamicObject LoadSpliteTableLogByState(Context ctx, SpliteStateEnum state)
        {
            throw AppServer.Missing("SpliteHistoryTableLogService.LoadSpliteTableLogByState");
        }
    }

    public static partial class SpliteHistoryTableServiceHelper
    {
        /// <summary>Runs on the costing application server (SpliteHistoryTableService); refuses. Called by 053 EnableSpliteTable/EnableSplitTable.cs:460.</summary>
        public static bool CheckIsCoverMode(Context ctx, int arg1)
        {
            throw AppServer.Missing("SpliteHistoryTableService.CheckIsCoverMode");
        }

        /// <summary>Runs on the costing application server (SpliteHistoryTableService); refuses. Called by 053 EnableSpliteTable/EnableSplitTable.cs:412.</summary>
        public static Tuple<int, int> GetAlreadySplitPeriod(Context ctx)
        {
            throw AppServer.Missing("SpliteHistoryTableService.GetAlreadySplitPeriod");
        }

        /// <summary>Runs on the costing application server (SpliteHistoryTableService); refuses. Called by 053 EnableSpliteTable/EnableSplitTable.cs:167.</summary>
        public static DynamicObjectCollection GetDefaultYearPeriod(Context ctx)
        {
            throw AppServer.Missing("SpliteHistoryTableService.GetDefaultYearPeriod");
        }

        /// <summary>Runs on the costing application server (SpliteHistoryTableService); refuses. Called by 053 EnableSpliteTable/EnableSplitTable.cs:761.</summary>
        public static void UnlockAccounting(Context ctx)
        {
            throw AppServer.Missing("SpliteHistoryTableService.UnlockAccounting");
        }
    }

}
