/*
 * Defines string constants naming mobile card style templates; WarnMessage uses Simple as its
 * default template key.
 */
namespace Kingdee.BOS.Core.Warn.Message
{
    #region 移动端分析卡片

    /// <summary>
    /// 自定义APP移动端样式
    /// </summary>
    public class MobileStyleTemplateKey
    {
        /// <summary>
        /// 单页简洁卡片（字段项较少的情况）
        /// </summary>
        public const string Simple = "Simple";
        public const string SimpleGrid = "SimpleGrid";
    }
    #endregion
}
