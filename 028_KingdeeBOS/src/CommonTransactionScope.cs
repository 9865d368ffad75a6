/*
 * Opens a TransactionScope with the given option and forwards Complete and Dispose to it, so
 * callers use the scope without touching System.Transactions directly.
 */
using System;
using System.Transactions;

namespace Kingdee.BOS
{
    /// <summary>
    /// 事务范围（System.Transactions.TransactionScope的包装）：Complete后Dispose时提交，否则回滚
    /// </summary>
    public class CommonTransactionScope : IDisposable
    {
        private readonly TransactionScope _scope;

        public CommonTransactionScope(TransactionScopeOption option)
        {
            this._scope = new TransactionScope(option);
        }

        /// <summary>
        /// 标记范围内的操作都已完成
        /// </summary>
        public void Complete()
        {
            this._scope.Complete();
        }

        public void Dispose()
        {
            // Ends the scope; if Complete was not called first, the transaction is rolled back.
            this._scope.Dispose();
        }
    }
}
