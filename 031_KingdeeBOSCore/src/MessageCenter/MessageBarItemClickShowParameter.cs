namespace Kingdee.BOS.Core.MessageCenter
{
    using Kingdee.BOS.JSON;

    /// <summary>
    /// 消息栏项点击时的展示参数: the message id and the parameters the client shows it with.
    /// </summary>
    public class MessageBarItemClickShowParameter
    {
        public string Id { get; set; }

        public JSONObject Paras { get; set; }
    }
}
