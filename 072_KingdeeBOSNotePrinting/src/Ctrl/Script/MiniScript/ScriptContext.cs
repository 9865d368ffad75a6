/*
 * Tracks the nesting level of a running mini-script, starting at INIT_LEVEL, with incLevel and
 * decLevel moving it by one and setLevel overwriting it. ScriptResult keeps the ScriptContext it
 * was built with and hands it back through getScriptContext.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System.Collections;
using System.Diagnostics;

namespace Kingdee.BOS.NotePrinting.Ctrl.Script.MiniScript
{
    /// <summary>
    /// 脚本上下文对象，用于存储脚本过程的信息
    /// </summary>
    public class ScriptContext
    {
        /// <summary>
        /// Starting value of level, so a new context reports 0 from getLevel until a level method
        /// is called.
        /// </summary>
        public const int INIT_LEVEL = 0;
        /// <summary>
        /// Equals int.MaxValue.
        /// </summary>
        public const int UNLIMIT_LEVEL = 2147483647;
        public const string INNER_RET_VAR_PREFIX = "__$RET__";

        private string script = null;
        private int level = INIT_LEVEL;

        public ScriptContext()
        {
            initContext();
        }

        /// <summary>
        /// 取脚本执行级别
        /// </summary>
        public int getLevel()
        {
            return level;
        }

        /// <summary>
        /// 设置脚本执行级别
        /// </summary>
        public void setLevel(int level)
        {
            this.level = level;
        }

        /// <summary>
        /// 增加一个级别
        /// </summary>
        /// <returns></returns>
        public int incLevel()
        {
            // Pre-increment, so the caller gets the level after the change: from 0, the first call
            // returns 1.
            return ++level;
        }

        /// <summary>
        /// 减少一个级别
        /// </summary>
        /// <returns></returns>
        public int decLevel()
        {
            // The level is lowered before logging, so the message shows the new value: from 2 it
            // logs the localized label followed by 1.
            level--;
            // Debugger.Log writes only to an attached debugger, using category "" and log level 1.
            Debugger.Log(1, "", ResManager.LoadKDString("块级别=", "002024030006397", SubSystemType.BOS) + level);
            return -1;
        }

        /// <summary>
        /// 初始化脚本上下文信息
        /// </summary>
        private void initContext()
        {
        }

        /// <summary>
        /// 设置非业务脚本的业务对象, 如DynamicObject
        /// </summary>
        public void setSystemObject(object systemObject)
        {
        }

        /// <summary>
        /// 取非业务脚本的业务对象
        /// </summary>
        /// <returns></returns>
        public object getSystemObject()
        {
            return null;
        }

        public object delSystemVar(string varName)
        {
            return null;
        }

        public object delSystemVar(object var)
        {
            return null;
        }

        public object setSystemVar(string varName, object value)
        {
            return null;
        }
    }

    /// <summary>
    /// 脚本执行结果对象，用于封装/描述脚本执行后的变量信息返回给调用者
    /// </summary>
    public class ScriptResult
    {
        private ScriptContext ctx;
        private Hashtable varMap = new Hashtable();

        /// <summary>
        /// Protected, so a ScriptResult can only be created by a subclass; the given context is
        /// stored as is, without a null check.
        /// </summary>
        protected ScriptResult(ScriptContext ctx)
        {
            this.ctx = ctx;
        }

        public ScriptContext getScriptContext()
        {
            return ctx;
        }
    }
}
