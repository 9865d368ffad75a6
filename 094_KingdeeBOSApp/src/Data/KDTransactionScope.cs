using System;
using System.Transactions;

namespace Kingdee.BOS.App.Data
{
    /// <summary>
    /// A transaction around DBUtils calls: the connections opened inside it enlist in it, Complete() then Dispose()
    /// commits, Dispose() without Complete() rolls back.
    /// </summary>
    public class KDTransactionScope : IDisposable
    {
        private readonly TransactionScope _scope;

        public KDTransactionScope(TransactionScopeOption option)
        {
            this._scope = new TransactionScope(option);
        }

        public void Complete()
        {
            this._scope.Complete();
        }

        public void Dispose()
        {
            this._scope.Dispose();
        }
    }
}
