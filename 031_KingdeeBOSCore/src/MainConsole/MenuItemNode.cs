using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MainConsole
{
    /// <summary>
    /// 主控台菜单节点
    /// </summary>
    public class MenuItemNode
    {
        /// <summary>
        /// 菜单Id
        /// </summary>
        public virtual string Id { get; set; }
        /// <summary>
        /// 父菜单Id
        /// </summary>
        public virtual string ParentId { get; set; }
        /// <summary>
        /// 菜单名
        /// </summary>
        public string Name { get; set; }
        /// 菜单层级
        public virtual MenuItemLevel MenuItemLevel { get; set; }
        /// <summary>
        /// 显示菜单集合，Json字符串
        /// </summary>
        public JSONObject DisplayJsonObj { get; set; }
        /// <summary>
        /// 自定义参数
        /// </summary>
        public Dictionary<string, string> CustomerParameters { get; set; }
        /// <summary>
        /// 父节点
        /// </summary>
        public MenuItemNode ParentNode { get; set; }
    }
}
