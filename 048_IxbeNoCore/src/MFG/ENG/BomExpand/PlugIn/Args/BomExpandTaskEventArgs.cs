/*
 * Event data for a single BOM expansion task, passed to the task-completed hook. It holds one SQL
 * statement and the expansion variables, both fixed by the constructor, plus a settable Key and
 * Description to identify the task.
 */
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using System;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args
{
    public class BomExpandTaskEventArgs : EventArgs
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


        public AbstractSqlStatement TaskItem
        {
            get;
            private set;
        }

        /// <summary>
        /// bom展开参数
        /// </summary>
        public SqlVarItemCollection BomExpandVariable
        {
            get;
            private set;
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// The variables come first here, unlike in the task-created args, and neither argument is
        /// checked, so TaskItem is null when null is passed.
        /// </summary>
        public BomExpandTaskEventArgs(SqlVarItemCollection variables,AbstractSqlStatement taskItem)
        {
            this.BomExpandVariable = variables;
            this.TaskItem = taskItem;
        }

        #endregion

    }
}
