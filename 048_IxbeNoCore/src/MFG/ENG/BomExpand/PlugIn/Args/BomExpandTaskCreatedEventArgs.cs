/*
 * Event data passed to plug-ins when a BOM expansion task has been created, holding the task's SQL
 * statements and the expansion variables. Key and Description can be set afterwards so a plug-in
 * handling several tasks can tell them apart. TaskItems and BomExpandVariable are fixed at
 * construction.
 */
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args
{
    public class BomExpandTaskCreatedEventArgs : EventArgs
    {
        #region 属性

        /// <summary>
        /// 任务Id,如果有多个任务,插件就可以区分处理
        /// </summary>
        public string Key
        {
            get;
            set;
        }

        /// <summary>
        /// 任务描述,更加友好的用户提示
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// 任务列表
        /// </summary>
        public List<AbstractSqlStatement> TaskItems
        {
            get;
            private set;
        }

        public SqlVarItemCollection BomExpandVariable
        {
            get;
            private set;
        }

        #endregion

        #region 构造函数

        public BomExpandTaskCreatedEventArgs(List<AbstractSqlStatement> taskList,SqlVarItemCollection variables)
        {
            // Starts with an empty list so TaskItems is never null. A null taskList keeps this
            // empty list; otherwise the caller's own list object is stored, so changes through
            // either reference show in both.
            this.TaskItems = new List<AbstractSqlStatement>();
            if (taskList != null)
            {
                this.TaskItems = taskList;
            }
            
            this.BomExpandVariable = variables;

        }

        #endregion
    }
}
