/*
 * Yes/no flags kept as plain ints: 0 means no, 1 means yes.
 */
namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 以整数保存的是否标志的取值
    /// </summary>
    public static class EnumYesNo
    {
        public const int NO = 0;
        public const int YES = 1;
    }
}
