/*
 * Base for BOM integrity check policies: Initialize stores the service provider and takes the
 * Context and CheckOption from it, and subclasses read these in their Do override.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck
{
    public abstract class AbstractCheckDataPolicy : ICheckDataPolicy
    {
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        protected Context Context { get; private set; }

        protected CheckOption CheckOption { get; private set; }

        /// <summary>
        /// Initialize must run before Do, or the three properties stay null.
        /// </summary>
        public void Initialize(IExtendServiceProvider extendServiceProvider)
        {
            this.ExtendServiceProvider = extendServiceProvider;
            this.Context = this.ExtendServiceProvider.GetService<Context>();
            this.CheckOption = this.ExtendServiceProvider.GetService<CheckOption>();
        }

        /// <summary>
        /// The base Do does nothing.
        /// </summary>
        public virtual void Do()
        {
        }
    }
}
