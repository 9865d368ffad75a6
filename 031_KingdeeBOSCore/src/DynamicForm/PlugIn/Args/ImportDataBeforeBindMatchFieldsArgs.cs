/*
 * Lets a handler, before import match fields are bound, name extra field keys to show as selected
 * and extra keys to hide.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 导入前绑定匹配字段参数
    /// </summary>
    public class ImportDataBeforeBindMatchFieldsArgs : EventArgs
    {
        /// <summary>
        /// 插件新添加的字段(默认勾选的字段集合)
        /// </summary>
        public List<string> SelectedFieldKeys { get; set; }

        /// <summary>
        /// 插件新添加的不可见的字段集合
        /// </summary>
        public List<string> InvisibleFieldKeys { get; set; }

        /// <summary>
        /// Both lists start empty, so a handler can add keys without creating the lists first.
        /// </summary>
        public ImportDataBeforeBindMatchFieldsArgs()
        {
            SelectedFieldKeys = new List<string>();
            InvisibleFieldKeys = new List<string>();
        }
    }
}
