using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 业务单据元数据-多明细分录表消息处理
    /// </summary>
    public class BusinessTableMessageVariable
    {
        /// <summary>
        /// 头部数据
        /// </summary>
        public MessageVariableCollection HeadMessageVariables { get; set;}

        /// <summary>
        /// 行消息变量
        /// </summary>
        public MessageVariableCollection RowMessageVariables { get; set; }
    }
}
