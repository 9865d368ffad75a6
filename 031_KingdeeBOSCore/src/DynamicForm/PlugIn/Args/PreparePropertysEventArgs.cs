/*
 * Gives handlers the list of field keys to be loaded so they can add or remove keys in place. The
 * list itself cannot be replaced and is held as passed.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core;
using System.Collections.Generic;


namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{

    /// <summary>
    /// 准备属性事件的参数
    /// </summary>
    public class PreparePropertysEventArgs
    {

        /// <summary>
        /// 由于在准备属性的时候有一个简化查询字段的机制，所以在该事件中允许
        /// 插件剔除字段，增加字段。
        /// </summary>
        public IList<string> FieldKeys { get; private set; }

        public PreparePropertysEventArgs(IList<string> fieldKeys)
        {
            this.FieldKeys = fieldKeys;
        }
    }
}
