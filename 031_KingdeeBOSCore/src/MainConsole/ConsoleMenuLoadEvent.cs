/*
 * Carries the state of a main-console menu load to a load plugin. It includes the left tree
 * control and a Cancle flag that stops later extension steps.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.MainConsole
{
   public class ConsoleMenuLoadEvent  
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

        public Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// 界面
        /// </summary>
        public IDynamicFormView View
        {
            get;
            set;
        }

        /// <summary>
        /// Left tree control made available to the load plugin.
        /// </summary>
        public Control LeftTreeControl { get; set; } 
    }
}
