using System;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 单据编辑界面退出参数
    /// </summary>
    public class FormClosedEventArgs : EventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FormClosedEventArgs()
        {
        }
    }


}
