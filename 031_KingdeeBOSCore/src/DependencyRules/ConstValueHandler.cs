/*
 * Wraps a fixed value as a read-only IValueHandler: GetValue returns what the constructor
 * received, and SetValue always throws ReadOnlyException.
 */
namespace Kingdee.BOS.Core.DependencyRules
{
    internal struct ConstValueHandler : IValueHandler
    {
        public readonly object ConstValue;
        public ConstValueHandler(object value)
        {
            ConstValue = value;
        }
        public object GetValue()
        {
            return ConstValue;
        }

        public void SetValue(object value)
        {
            throw new System.Data.ReadOnlyException();
        }

        public bool IsReadonly
        {
            get { return true; }
        }
    }
   
}
