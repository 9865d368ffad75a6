/*
 * Business exception whose code is always ExCodeConst.CODE_NetCtrlConflict; callers supply only
 * the message.
 */
namespace Kingdee.BOS
{
    /// <summary>
    /// 网络控制冲突异常对象
    /// </summary>
    public class ZenvaTraCtrlConflictException : KDBusinessException
    {
        public ZenvaTraCtrlConflictException(string sMessage) : base(ExCodeConst.CODE_NetCtrlConflict, sMessage)
        {
        }
    }
}
