/*
 * Draws a watermark image as a DevExpress brick for DevWaterMarkPainter instances. Paint picks a
 * resource cache, taking the template's cache from PrintCacheManager when a template id is present
 * and otherwise the painter info's StaticRes; GetImageDrawInfo then reuses a cached image stored
 * under the widget's parent id or creates one and registers it. The image is placed at the info's
 * offset with the painter's size, both converted from pixels to document units, and handed to
 * ControlDrawHandler.DrawBrick.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.DevExtend;
using Kingdee.BOS.NotePrinting.Framework.Handler;
using Kingdee.BOS.NotePrinting.Resources;
using DevExpress.XtraPrinting;
using System;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View
{
    /// <summary>
    /// 支持渲染设置的背景水印
    /// </summary>
    internal class DevWaterMarkView : BasicPainterView
    {
        private DevWaterMarkView() { }

        /// <summary>
        /// The private constructor makes this field the only instance.
        /// </summary>
        public static readonly DevWaterMarkView Impl = new DevWaterMarkView();

        public override void Paint(Graphics g, IPainter painter, PainterInfo graInfo)
        {
            var meta = painter as DevWaterMarkPainter;
            // Other painter types and painters without an option draw nothing.
            if (meta == null || meta.Option == null) return;
            var resKey = GetRuntimeCache(graInfo);
            // A template-specific cache replaces the StaticRes one found above; it can itself be
            // null, in which case nothing is cached.
            if (graInfo != null && graInfo.PrintCacheManager != null && !String.IsNullOrEmpty(painter.TemplateId))
            {
                resKey = graInfo.PrintCacheManager.GetResourceByTemplateId(painter.TemplateId);
            }
            // One key per widget. Example: parent id W gives the key TemplateWaterMark:W.
            string cacheKey = String.Format("TemplateWaterMark:{0}", meta.ParentId);
            Image image = GetImageDrawInfo(meta, cacheKey, resKey);
            if (image == null) return;
            RectangleF bounds = painter.getPainterBounds();
            // Position comes from the info's offsets, not from the painter's bounds; only width
            // and height are taken from the bounds.
            PointF point = GraphicsUnitConverter.PixelToDoc(new PointF(graInfo.offsetX, graInfo.offsetY));
            SizeF size = GraphicsUnitConverter.PixelToDoc(new SizeF(bounds.Width, bounds.Height));
            using (var watermark = new KDWaterMark())
            {
                watermark.Image = image;
                watermark.BackColor = Color.Transparent;
                watermark.Sides = BorderSide.None;
                watermark.Location = point;
                watermark.Size = size;
                // With a cache, the image is stored as the runtime image under the key, and the
                // brick records the template id and that key.
                if (resKey != null)
                {
                    resKey.SetRuntimeImage(cacheKey, watermark.Image);
                    watermark.TemplateId = painter.TemplateId;
                    watermark.StaticResKey = cacheKey;
                }
                // The brick is drawn inside the using block, so it is disposed right after
                // DrawBrick returns.
                ControlDrawHandler.DrawBrick(graInfo, painter, watermark);
            }
        }

        /// <summary>
        /// Returns the cached image when the cache has one under the parent id and key; otherwise
        /// builds it from the option and registers it, so later calls with the same cache reuse it.
        /// </summary>
        private Image GetImageDrawInfo(DevWaterMarkPainter waterMarkPainter, string cacheKey, StaticResource runtimeCache)
        {
            object imgObj;
            if(runtimeCache != null && runtimeCache.TryGetProperty(waterMarkPainter.ParentId,cacheKey,out imgObj))
            {
                return imgObj as Image;
            }
            var image = DevBrickUtil.CreateWaterMarkImageWithPageSize(waterMarkPainter.Option);
            if(runtimeCache != null)
            {
                runtimeCache.RegisProperty(waterMarkPainter.ParentId, cacheKey, image);
            }
            return image;
        }

        /// <summary>
        /// Returns null instead of throwing when no painter info is given.
        /// </summary>
        private StaticResource GetRuntimeCache(PainterInfo painterInfo)
        {
            if (painterInfo == null)
                return null;
            return painterInfo.StaticRes;
        }
    }
}
