/*
 * Base class for organization-change plug-ins. ChangeVerify is not virtual and always reports
 * success, while the before and after hooks are empty virtual methods for subclasses.
 */
namespace Kingdee.BOS.Core.Organizations
{
    public abstract class AbstractOrgChangeExecutePlugIn : IOrgChangeExecutePlugIn
    {
        public ChangeVerifyResult ChangeVerify()
        {
            return new ChangeVerifyResult() { Successed = true };
        }

        public virtual void BeforeChange(BeforeChangEventArgs e)
        {
        }

        public virtual void AfterChange(AfterChangeEventArgs e)
        {
        }
    }
}
