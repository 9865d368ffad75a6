/*
 * Draws a watermark painter by wrapping its generated image in a KDWaterMark brick and passing the
 * brick to ControlDrawHandler. The image is looked up in a StaticResource cache keyed by parent id
 * and rectangle size, or created and registered there, so repeated paints of the same watermark
 * reuse one image. When printing, the cache comes from the print cache manager by template id;
 * otherwise it is the painter info's StaticRes.
 */
using System.Drawing;
using DevExpress.XtraPrinting;
using Kingdee.BOS.NotePrinting.DevExtend;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View
{
    class WaterMarkView : BasicPainterView
    {
        /// <summary>
        /// Single shared instance; the private constructor stops other code from creating more.
        /// </summary>
        public static readonly WaterMarkView Impl = new WaterMarkView();
        private WaterMarkView() { }

        //直接用image对象性能影响较大，经过和客户端调试建议用一份静态资源抽象成接口对象用序列化引用绘制打印
        public override void Paint(System.Drawing.Graphics g, Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.IPainter painter, Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.PainterInfo graInfo)
        {
            var waterMarkPainter = painter as WaterMarkPainter;
            if (waterMarkPainter == null) return;
            var runtimeCache = GetRuntimeCache(graInfo);
            if (graInfo != null && graInfo.PrintCacheManager != null && !string.IsNullOrEmpty(painter.TemplateId)) {//打印时根据模板id取静态资源
                runtimeCache = graInfo.PrintCacheManager.GetResourceByTemplateId(painter.TemplateId);
            }
            // Example key: parent id A with a 300×200 rectangle gives "P:A,W:300,H:200", so a
            // change of size produces a new image.
            string cacheKey = $"P:{waterMarkPainter.ParentId},W:{waterMarkPainter.Option.RectangleWidth},H:{waterMarkPainter.Option.RectangleHeight}";
            ImageDrawInfo img = GetImageDrawInfo(waterMarkPainter, cacheKey, runtimeCache);
            if (img == null) return;
            RectangleF rect = waterMarkPainter.getPainterBounds();
            // The offsets and painter size are in pixels and are converted to document units for
            // the brick.
            PointF loaction = GraphicsUnitConverter.PixelToDoc(new PointF(graInfo.offsetX, graInfo.offsetY));
            SizeF size = GraphicsUnitConverter.PixelToDoc(new SizeF(rect.Width, rect.Height));
            // The brick is disposed once DrawBrick returns.
            using (KDWaterMark brick = new KDWaterMark()) {
                brick.Image = img.Bitmap;
                brick.BackColor = Color.Transparent;
                brick.Sides = BorderSide.None;
                brick.Location = loaction;
                brick.Size = size;
                // Only when a cache exists is the image stored under cacheKey and the brick tagged
                // with the template id and that key.
                if (runtimeCache != null) {
                    runtimeCache.SetRuntimeImage(cacheKey, brick.Image);
                    brick.TemplateId = painter.TemplateId;
                    brick.StaticResKey = cacheKey;
                }
                Framework.Handler.ControlDrawHandler.DrawBrick(graInfo, painter, brick);
            }
        }

        /// <summary>
        /// Returns the cached entry for this parent and key if one is present; a stored value that
        /// is not an ImageDrawInfo comes back as null, which stops Paint. Otherwise it builds the
        /// watermark from the painter's options and registers it when a cache exists, so without a
        /// cache the image is rebuilt on each paint.
        /// </summary>
        private ImageDrawInfo GetImageDrawInfo(Component.WaterMarkPainter waterMarkPainter, string cacheKey, StaticResource runtimeCache)
        {
            object value;
            if (runtimeCache != null && runtimeCache.TryGetProperty(waterMarkPainter.ParentId, cacheKey, out value)) {
                return value as ImageDrawInfo;
            }
            ImageDrawInfo imageDrawInfo = WaterMarkUtil.CreateWaterMark(waterMarkPainter.Option);
            if (runtimeCache != null) {
                runtimeCache.RegisProperty(waterMarkPainter.ParentId, cacheKey, imageDrawInfo);
            }
            return imageDrawInfo;
        }

        StaticResource GetRuntimeCache(PainterInfo painterInfo)
        {
            if (painterInfo == null)
                return null;
            return painterInfo.StaticRes;
        }
    }
}
