/*
 * Pairs a guide step ID with its status string.
 */
namespace Kingdee.BOS.BusinessEntity.InitImplementation
{
    public class InitGuideStepStatus
    {
        public string StepId { get; set; }
        public string Status { get; set; }
    }
}
