// IxbeNo.FIN.HS.ServiceHelper: the static stock-costing helpers the HS plug-ins (053) name; members are added as callers need them.
namespace IxbeNo.FIN.HS.ServiceHelper
{
    public static partial class TimelyAccountingServiceHelper
    {
    }

    public static partial class InitCalculateServiceHelper
    {
    }

    public static partial class InStockEstimateServiceHelper
    {
    }

    public static partial class OtherStockCalListServiceHelper
    {
    }

    public static partial class PruchaseExpenseServiceHelper
    {
    }

    public static partial class HookServiceHelper
    {
    }

    public static partial class AcctgErrorLogServiceHelper
    {
    }

    public static partial class IntelligentCheckOutServiceHelper
    {
    }

    public static partial class CostMonitorServiceHelper
    {
    }

    public static partial class StartEnableHSHelper
    {
    }

    public static partial class ProvisionPrepareCalServiceHelper
    {
    }

    public static partial class OutSrcInStockCalServiceHelper
    {
    }

    public static partial class HSBillReportServiceHelper
    {
    }

    public static partial class HSBillMaintainServiceHelper
    {
    }

    public static partial class HSPublicServiceHelper
    {
    }

    public static partial class CheckOutSericeHelper
    {
    }

    public static partial class AccountOpenCloseServiceHelper
    {
    }

    public static partial class ValuationMethodChangeHelper
    {
    }

    public static partial class ImportPriceHelper
    {
    }

    public static partial class StorageAcctListServiceHelper
    {
    }

    public static partial class OutStockAcctgServiceHelper
    {
    }

    public static partial class EndOrAntiInitServiceHelper
    {
    }

    public static partial class CostCalServiceHelper
    {
    }

    public static partial class TransOutNotInServiceHelper
    {
    }

    public static partial class RetreatResidualvalueServiceHelper
    {
    }

    public static partial class PublicServiceHelper
    {
    }

    public static partial class InivStockDimeInfoServiceHelper
    {
    }

    public static partial class CostDataPrepareServiceHelper
    {
    }

    public static partial class ArticulationServiceHelper
    {
    }

    public static partial class AdjustmentBillServiceHelper
    {
    }

}

// Helpers of the same assembly that 053 reaches through the namespace IxbeNo.FIN.ServiceHelper (the files import only it).
namespace IxbeNo.FIN.ServiceHelper
{
    public static partial class SpliteHistoryTableServiceHelper
    {
    }

    public static partial class AuxPropCacheServiceHelper
    {
    }

    public static partial class WorkbenchVerifyServiceHelper
    {
    }

    public static partial class SpliteHistoryTableLogServiceHelper
    {
    }

    public static partial class PurchaseCostDetailServiceHelper
    {
    }

    public static partial class CBSplitTableServiceHelper
    {
    }

}
