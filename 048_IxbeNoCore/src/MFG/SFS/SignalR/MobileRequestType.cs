namespace IxbeNo.Core.MFG.SFS.SignalR
{
    /// <summary>
    /// Message-type names sent to mobile terminals; receivers match these literal strings, so
    /// changing a value breaks the other side.
    /// </summary>
    public class MobileRequestType
    {
        /// <summary>
        /// SignalR消息
        /// </summary>
        public const string SignalR = "SignalRMessage";

        /// <summary>
        /// 键盘消息
        /// </summary>
        public const string Keyboard = "KeyboardData";
    }
}
