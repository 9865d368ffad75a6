// Part 112 (IxbeNo.BD.Common.BusinessEntity): the action ids of operation services, as 058 compares them with
// FormBusinessService.ActionId (LotMasterUpdator: the bill's update-stock services).
namespace IxbeNo.BD.Common.BusinessEntity.General
{
    public enum OperationServiceType
    {
        // = 031 UpdateStockBusinessServiceMeta's ActionId (45); LotMasterUpdator casts the matched service to that class.
        UpdateStock = 45
    }
}
