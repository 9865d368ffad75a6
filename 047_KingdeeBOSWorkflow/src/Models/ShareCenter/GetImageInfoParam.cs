/*
 * Carries one scan bill number as a parameter.
 */
namespace Kingdee.BOS.Workflow.Models.ShareCenter
{
    public class GetImageInfoParam
    {
        public string fscanBillNo { get; set; }
    }
}
