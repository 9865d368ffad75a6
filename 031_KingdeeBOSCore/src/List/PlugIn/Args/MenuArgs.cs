/*
 * List menu event arguments that add only a settable string key to the shared list argument base.
 */
using Kingdee.BOS.Core.DynamicForm;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 列表菜单类
    /// </summary>
    public class MenuArgs : AbstractListArgs
    {
        public string key {get;set; }
    }
}
