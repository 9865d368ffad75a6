/*
 * Base write-off service plug-in: it implements IWriteOffServicePlugIn with empty virtual hooks,
 * so a subclass overrides only the events it handles and gets no behaviour for the others.
 */
namespace IxbeNo.Core.MFG.PLN.WriteOff.PlugIn
{
    using Kingdee.BOS;
    using Kingdee.BOS.Orm;
    using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn.Args;
    /// <summary>
    /// 核销服务插件基类
    /// </summary>
    public class AbstractWriteOffServicePlugIn : IWriteOffServicePlugIn
    {
        private void SetContext(Context context, OperateOption option)
        {
            this.Context = context;
            this.Option = option;
        }

        /// <summary>
        /// Context and Option have private setters and are assigned together only through
        /// SetContext; until that runs, both are null.
        /// </summary>
        public Context Context { get; private set; }

        public WriteOffOperationResult OperationResult { get; private set; }

        public OperateOption Option { get; private set; }

        /// <summary>
        /// Empty hooks, virtual, so a derived class can override them.
        /// </summary>
        public virtual void OnPrepareMemDataPolicy(PrepareMemDataPolicyArgs e)
        {
        }

        public virtual void OnPrepareQueryObject( PrepareQueryObjectEventArgs e)
        {
        }

        public virtual void BeforeExecuteDataPolicy( BeforeExecuteDataPolicyEventArgs e)
        {
        }

        public virtual void AfterExecuteDataPolicy( AfterExecuteDataPolicyEventArgs e)
        {
        }
    }
}
