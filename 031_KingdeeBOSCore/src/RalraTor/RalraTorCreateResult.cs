namespace Kingdee.BOS.Core.RalraTor
{
    /// <summary>
    /// 任务创建结果
    /// </summary>
    public class RalraTorCreateResult
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 消息返回
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 处理是否成功
        /// </summary>
        public bool IsSuccessed { get; set; }
    }
}
