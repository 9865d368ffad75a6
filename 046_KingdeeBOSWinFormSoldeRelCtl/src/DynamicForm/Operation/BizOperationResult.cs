/*
 * Holds the outcome of a business operation as a success flag plus an untyped payload, which is a
 * message text on failure in the shown callers. A new instance counts as successful with a null
 * payload unless the two-argument constructor says otherwise.
 */
namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.Operation
{
    /// <summary>
    /// 业务操作结果类
    /// </summary>
    public class BizOperationResult
    {
        private bool _isSuccess = true;

        /// <summary>
        /// Untyped payload; the shown save path sets it to a localized message on failure and to
        /// null on success.
        /// </summary>
        private object _result;

        /// <summary>
        /// 操作是否成功
        /// </summary>
        public virtual bool IsSuccess
        {
            get { return this._isSuccess; }
            set { this._isSuccess = value; }
        }

        /// <summary>
        /// 操作结果
        /// </summary>
        public virtual object Result
        {
            get { return this._result; }
            set { this._result = value; }
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public BizOperationResult()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BizOperationResult(bool isSuccess, object result)
        {
            _isSuccess = isSuccess;
            _result = result;
        }
    }
}
