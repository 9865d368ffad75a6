/*
 * Generic base for write-off logical units holding a typed configuration object that only this
 * assembly's code can assign.
 */
using Kingdee.BOS.Core.BusinessPolicyModel;

namespace IxbeNo.Core.MFG.PLN.WriteOff
{
    public abstract class WriteOffLogicalUnit<T> : LogicalUnit
    {
        private T _configuration;

        public T Configuration
        {
            get { return _configuration; }
            internal set
            {
                _configuration = value;
            }
        }

        protected WriteOffLogicalUnit()
        {

        }
    }

}
