using Kingdee.BOS.Msg;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 可另行发送邮件操作插件中：发送邮件之前事件的参数
    /// </summary>
    public class BeforeSendMailServiceEventArgs
    {
        /// <summary>
        /// 邮件信息
        /// </summary>
        public EmailMessageInfo EmailInfo { get; set; }
    }
}
