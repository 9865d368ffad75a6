/*
 * Edition kinds valued 0, 1 and 2; the third name uses non-ASCII identifier characters.
 */
namespace Kingdee.BOS.VersionInfor
{
    public enum Edition
    {
        Enterprise,
        Standard,
        创新版
    }
}
