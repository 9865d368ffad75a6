/*
 * Base IServicePlugIn whose four data-policy hooks are empty virtual methods, so a subclass
 * overrides only the stages it needs. PlugInProxy invokes these hooks on each registered plug-in
 * in registration order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.SFC.Mobile.PlugIn.Args;

namespace IxbeNo.Core.MFG.SFC.Mobile.PlugIn
{
    public class AbstractServicePlugIn : IServicePlugIn
    {
        /// <summary>
        /// Sets Context and Option together; this is the only place either is written in this
        /// class.
        /// </summary>
        private void SetContext(Context context, OperateOption option)
        {
            this.Context = context;
            this.Option = option;
        }

        public Context Context
        {
            get;
            private set;
        }

        public OperationResult OperationResult
        {
            get;
            private set;
        }

        public OperateOption Option
        {
            get;
            private set;
        }

        public virtual void OnPrepareMemDataPolicy(PrepareMemDataPolicyArgs e)
        { }

        public virtual void OnPrepareQueryObject(PrepareQueryObjectEventArgs e)
        { }

        public virtual void BeforeExecuteDataPolicy(BeforeExecuteDataPolicyEventArgs e)
        { }

        public virtual void AfterExecuteDataPolicy(AfterExecuteDataPolicyEventArgs e)
        { }
    }
}
