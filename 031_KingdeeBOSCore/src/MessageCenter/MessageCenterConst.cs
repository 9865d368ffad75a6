/*
 * Holds one public string constant, THIRD_LINK_KEY, for shared use.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    public class MessageCenterConst
    {
        public const string THIRD_LINK_KEY = "_ThirdLink";
    }
}
