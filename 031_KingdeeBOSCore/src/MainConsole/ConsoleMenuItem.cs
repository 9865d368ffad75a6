using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MainConsole
{
    /// <summary>
    /// 主控台菜单项
    /// </summary>
    public class ConsoleMenuItem 
  {
        /// <summary>
        /// 菜单Id
        /// </summary>
        public string  Id {get;set;}

        /// <summary>
        /// 自定义参数
        /// </summary>
        public Dictionary<string, string> CustomerParameters { get; set; }

        /// <summary>
        /// 菜单层级 
        /// </summary>
        public MenuItemLevel MenuItemLevel { get; set; }
  }
}
