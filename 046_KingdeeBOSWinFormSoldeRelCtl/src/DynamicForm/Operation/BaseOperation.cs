using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.Operation
{
    public partial class BaseOperation : IOperation 
    {
        /// <summary>
        /// Each operation instance starts with its own empty result object, which derived
        /// operations can read or replace.
        /// </summary>
        private BizOperationResult _result = new BizOperationResult();
        protected BizOperationResult BizOperationResult
        {
            get { return _result; }
            set { _result = value; }
        }

        /// <summary>
        /// Runs the operation; the derived operations (save, modify) override it. The base gives the result as it stands.
        /// </summary>
        public virtual BizOperationResult DoOperation(BusinessInfo businessInfo, object param)
        {
            return this.BizOperationResult;
        }
    }
}
