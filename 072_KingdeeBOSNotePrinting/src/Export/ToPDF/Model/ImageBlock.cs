/*
 * Describes one image to draw. When drawn, an in-memory Image takes precedence over other sources,
 * and TargetStyle names the page's Base64 fallback. A non-blank StaticResKey makes the image
 * cacheable, with TemplateId and StaticResKey together forming the cache key.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    /// <summary>
    ///  图片块
    /// </summary>
    internal class ImageBlock
    {
        /// <summary>
        /// 图片源
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// 绑定的目标样式
        /// </summary>
        public string TargetStyle { get; set; }

        public string TemplateId { get; set; }

        public string StaticResKey { get; set; }

        internal Image Image { get; set; }
    }
}
