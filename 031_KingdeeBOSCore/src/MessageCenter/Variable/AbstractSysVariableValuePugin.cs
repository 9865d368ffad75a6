/*
 * Base for system-variable value plugins: GetValue returns null unless a subclass overrides it to
 * supply a value.
 */
using Kingdee.BOS;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.MessageCenter.Variable
{
    /// <summary>
    /// 抽象的系统变量赋值插件
    /// </summary>
    public abstract class AbstractSysVariableValuePugin : ISysVariableValuePugin
    {
        public virtual object GetValue(Context ctx, SysVariableInfo sysVariableInfo)
        {
            return null;
        }
    }
}
