// Contracts that MFGServiceFactory's table names (contract -> implementation class) and that no
// code in the tree calls through: each stands with no operations until a caller needs one.
namespace IxbeNo.MFG.Contracts.SFC
{
    public interface IAlertBillService
    {
    }

    public interface IAlertScheduleService
    {
    }

    public interface IAlertService
    {
    }

    public interface IBoardSchemeService
    {
    }

    public interface IDataPolicyService
    {
    }

    public interface IDeviceMonitorPergaldeRo
    {
    }

    public interface IDispacthRptPergaldeRo
    {
    }

    public interface IDispatchConsoleService
    {
    }

    public interface IDispatchDetailService
    {
    }

    public interface IEqmScanningService
    {
    }

    public interface IExportLogService
    {
    }

    public interface IFixWriteBackService
    {
    }

    public interface IGetModelService
    {
        Kingdee.BOS.Core.DynamicForm.IDynamicFormModel GetModel(Kingdee.BOS.Context ctx, string formId);
    }

    public interface ILotMasterService
    {
    }

    public interface IMessageQueueService
    {
    }

    public interface IOEECalculateService
    {
    }

    public interface IOPSplitService
    {
    }

    public interface IOperOutGroupService
    {
    }

    public interface IOperProcBalanceService
    {
    }

    public interface IOperUnitConvertService
    {
    }
}
