namespace Kingdee.BOS.BusinessEntity.Robot
{
    /// <summary>
    /// 智能助手（NLP）用到的枚举
    /// </summary>
    public static class NLPEnums
    {
        /// <summary>
        /// 对话机器人的入口（作为chatbotEntrance参数传给NLP服务）
        /// </summary>
        public enum ChatbotEntrance
        {
            Galaxy
        }

        /// <summary>
        /// 对话来自哪个客户端
        /// </summary>
        public enum ChatFrom
        {
            Web_Galaxy
        }
    }
}
