/*
 * One link shown under a guide step, keyed by StepID, carrying a name, a URL, a form ID and an
 * IsOpenLinkURL flag.
 */
namespace Kingdee.BOS.BusinessEntity.InitImplementation
{
    public class InitGuideWorkbenchLink
    {
        public int StepID { get; set; }

        public string LinkName { get; set; }

        public string LinkURL { get; set; }

        public string LinkFormID { get; set; }

        public bool IsOpenLinkURL { get; set; }

    }
}
