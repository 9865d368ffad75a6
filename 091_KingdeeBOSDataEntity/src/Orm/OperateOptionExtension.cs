using Kingdee.BOS.Orm;

namespace Kingdee.BOS
{
    public static class OperateOptionExtension
    {
        /// <summary>
        /// The option's value when it is set (of type T), else the variable keeps the value it had — the call form with
        /// ref (OperateOption's own TryGetVariableValue takes out and gives default(T) when the option is absent).
        /// </summary>
        public static bool TryGetVariableValue<T>(this OperateOption option, string name, ref T value)
        {
            T found;
            if (option != null && option.TryGetVariableValue(name, out found))
            {
                value = found;
                return true;
            }
            return false;
        }
    }
}
