using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 发送邮件服务初始化事件参数
    /// </summary>
    public class InitializeSendMailServiceEventArgs : EventArgs
    {
    }
}
