/*
 * Describes an initialization guide workbench: its ID and name, its status, its owning
 * organization and the height of its step bar.
 */
namespace Kingdee.BOS.BusinessEntity.InitImplementation
{
    public class InitGuideWorkbench
    {
        public string InitGuideWorkbenchName { get; set; }

        public int InitGuideWorkbenchId { get; set; }

        public string Status { get; set; }

        public int OrgID { get; set; }

        public int StepBarHeight { get; set; }
    }
}
