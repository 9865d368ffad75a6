/*
 * Turns a BillMobileDataConfig into a JSON string; the interface is internal.
 */
namespace Kingdee.BOS.Workflow.Models.Mobile
{
    interface IMobileJsonConvert
    {
        string ConvertDataToJson(BillMobileDataConfig config);
    }
}
