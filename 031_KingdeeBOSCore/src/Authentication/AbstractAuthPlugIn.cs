/*
 * Base class for authentication plug-ins. Each public hook only forwards its argument to a
 * matching virtual On method that does nothing here, so a subclass overrides just the steps it
 * needs. AssistValidate reports success unless overridden. OnPreMapAlleTraUser is protected,
 * unlike the other On methods.
 */
namespace Kingdee.BOS.Core.Authentication
{
    public abstract class AbstractAuthPlugIn : IAuthPlugIn
    {
        public virtual AssistValidateResult AssistValidate(AssistValidateArg e) => new AssistValidateResult(ValidateResult.Success, null);

        public void LoadContext(PlugInLoadContextArg e) => this.OnLoadContext(e);

        public virtual void OnLoadContext(PlugInLoadContextArg e)
        {
        }

        public void PreValidate(PreValidtePlugInArg e) => this.OnPreValidate(e);

        public virtual void OnPreValidate(PreValidtePlugInArg e)
        {
        }
        public void CheckPassword(CheckPasswordArg e) => this.OnCheckPassword(e);

        public virtual void OnCheckPassword(CheckPasswordArg e)
        {
        }

        public void PreMapAlleTraUser(PreMapAlleTraUserArg e) => this.OnPreMapAlleTraUser(e);

        protected virtual void OnPreMapAlleTraUser(PreMapAlleTraUserArg e)
        {
        }
    }
}
