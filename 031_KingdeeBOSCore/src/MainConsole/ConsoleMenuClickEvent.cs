/*
 * Carries the state of one main-console menu click to a click plugin. The plugin can set Cancle to
 * stop later extension steps, and it can read Sender, View and the click source.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.MainConsole
{
    public class ConsoleMenuClickEvent 
   {
        /// <summary>
        /// 是否中断后续操作，表示中断后续扩展操作
        /// </summary>
        public bool Cancle { get;set; }

        /// <summary>
        /// 获取或设置操作源对象
        /// </summary>
        public Object Sender
        { get;set; }

        /// <summary>
        /// Session context made available to the plugin that handles the click.
        /// </summary>
        public Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// 菜单类型
        /// </summary>
        public MenuClickSourceType MenuClickSourceType { get;set; }

        /// <summary>
        /// 界面
        /// </summary>
        public IDynamicFormView View
        {
            get;
            set;
        }
    }
}
