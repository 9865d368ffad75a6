/*
 * Carries the form open parameter to data-initialization handlers; the value is fixed by the
 * constructor and exposed read-only through Paramter.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 数据初始化的事件参数，其值通过模型的InitializeData事件传递
    /// </summary>
    public class InitializeEventArgs : EventArgs
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="paramter">表单打开参数</param>
        public InitializeEventArgs(DynamicFormOpenParameter paramter)
        {
            this.paramter = paramter;
        }

        /// <summary>
        /// 打开参数
        /// </summary>
        public DynamicFormOpenParameter Paramter
        {
            get
            {
                return paramter;
            }
        }

        /// <summary>
        /// Set only in the constructor; it is null if null was passed.
        /// </summary>
        DynamicFormOpenParameter paramter;
    }
}
