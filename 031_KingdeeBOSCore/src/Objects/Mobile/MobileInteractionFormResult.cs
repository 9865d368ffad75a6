using Kingdee.BOS.Core.Interaction;

namespace Kingdee.BOS.Core.Objects.Mobile
{
    /// <summary>
    /// 移动端交互操作结果: success (with the interaction result to hand back to the parent
    /// view) or an error message and code.
    /// </summary>
    public class MobileInteractionFormResult
    {
        /// <summary>
        /// A new result counts as success with an empty message.
        /// </summary>
        public MobileInteractionFormResult()
        {
            this.Success = true;
            this.Message = string.Empty;
        }

        public MobileInteractionFormResult(InteractionFormResult data)
            : this()
        {
            this.Data = data;
        }

        public bool Success { get; set; }

        public int ErrorCode { get; set; }

        public string Message { get; set; }

        public object Data { get; set; }

        /// <summary>
        /// Marks the result failed; returns this instance.
        /// </summary>
        public MobileInteractionFormResult SetErrorMessage(string msg, int code)
        {
            this.Success = false;
            this.ErrorCode = code;
            this.Message = msg;
            return this;
        }
    }
}
