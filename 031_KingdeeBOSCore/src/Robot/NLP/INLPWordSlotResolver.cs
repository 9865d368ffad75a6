namespace Kingdee.BOS.Core.Robot.NLP
{
    using Kingdee.BOS.BusinessEntity.Robot;

    /// <summary>
    /// 语义项处理接口
    /// </summary>
    public interface INLPWordSlotResolver
    {
        /// <summary>
        ///  NLPChatResponse 转化为 ChatResponse 进行回复.
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="nlpResponse">NLPChatResponse</param>
        /// <param name="chatResponse">ChatResponse</param>
        /// <param name="chatFrom">ChatFrom</param>
        /// <returns>
        /// ChatResponse
        /// </returns>
        ChatResponse ResolverWordSlot(Context ctx, NLPChatResponse nlpResponse, ChatResponse chatResponse, NLPEnums.ChatFrom chatFrom);
    }
}
