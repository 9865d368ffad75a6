/*
 * Adds watermark painters to each generated print page and then hands the page to the page
 * provider. OutputPageHandler is the entry point. It calls AddWaterMark, which skips exports in
 * any format other than PDF, then chooses between the template's watermark and the global page
 * watermark, adds the developer background when the config option asks for it, and finally passes
 * the page to the data provider. Every setting comes from the current runtime model of the
 * provider's last runtime engine. Rendered watermark images are stored on the template's static
 * resource under a string key, so later pages can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using DevExpress.XtraPrinting.Drawing;
using Kingdee.BOS.Core.Objects.UserManager;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.DevExtend;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Browser;
using Kingdee.BOS.NotePrinting.Ctrl.Print;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Framework.WaterMark;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Util;
using CommonUtil = Kingdee.BOS.NotePrinting.Util.CommonUtil;

namespace Kingdee.BOS.NotePrinting.Framework.PageGererateListener
{
    /// <summary>
    /// 打印页生成时的水印处理
    /// </summary>
    internal static class PageGenerateListenerUtil
    {
        
        /// <summary>
        /// 控制水印显示、单据分页输出时处理水印数据
        /// </summary>
        public static void OutputPageHandler(this IR1PrintEngineListener printEngineListener, R1PrintPageProvider pageProvider, Page page)
        {
            // When any argument is null, the method returns at once and the page is not added to
            // the provider either. Otherwise the painters are attached first, so the page already
            // carries its watermarks when it enters the provider.
            if(printEngineListener == null || pageProvider == null || page == null) return;

            // 增加水印数据
            AddWaterMark(pageProvider, page);

            // 添加页到页数据提供器中
            pageProvider.AddPage(page);
        }

        /// <summary>
        /// 增加水印数据
        /// 1、如果不是导出
        /// 2、如果是导出，是PDF格式
        /// </summary>
        /// <param name="pageProvider"></param>
        /// <param name="page"></param>
        private static void AddWaterMark(R1PrintPageProvider pageProvider, Page page)
        {
            // Without a runtime engine there is no model to read settings from, so the page gets
            // no watermark of any kind.
            if (pageProvider == null || pageProvider.LastRuntimeEngine == null)
            {
                return;
            }

            RuntimeModel currentModel = pageProvider.LastRuntimeEngine.CurrentRuntimeModel;
            if (currentModel == null)
            {
                return;
            }

            // 如果是导出并且导出格式不是PDF，则不需要打印水印
            if (currentModel.IsExportRunTime)
            {
                // A non-PDF export returns here, which also skips the developer background and
                // FireImportOutputPage. Printing and preview, where IsExportRunTime is false,
                // always continue.
                if (currentModel.ExportFileType != Core.NotePrint.ExportFileType.Pdf)
                {
                    return;
                }
            }

            #region 优先级
            // 优先级: 打印模板定义水印>全局开发水印>打印生成页面水印
            #endregion

            //创建添加水印
            AddWaterMarkCore(pageProvider, page);

            //创建添加开发水印
            int devWaterMarkOption = currentModel.ConfigInstance != null ? RuntimeConfigArgUtil.DevWaterMarkOption(currentModel.ConfigInstance) : 0;
            // The developer background is added only when the option equals 1. With no
            // ConfigInstance the option is taken as 0 and the background is skipped. It goes on
            // the bottom layer, while the user and page watermarks go on the top layer, so the
            // call order does not decide the stacking.
            if (devWaterMarkOption == 1)
            {
                AddDevBackground(pageProvider, page);
            }

            // 页面水印
            AbstractPrintDataProvider dataProvider = currentModel.DataProvider;
            if (dataProvider == null)
            {
                return;
            }
            // The data provider sees the page last, after all watermark painters are attached.
            dataProvider.FireImportOutputPage(page);
        }

        /// <summary>
        /// Chooses between the template's watermark and the global page watermark. It reads
        /// LastRuntimeEngine without a null check and depends on AddWaterMark having checked it.
        /// </summary>
        private static void AddWaterMarkCore(R1PrintPageProvider pageProvider, Page page)
        {
            if (pageProvider == null)
            {
                return;
            }

            RuntimeModel currentModel = pageProvider.LastRuntimeEngine.CurrentRuntimeModel;
            if (currentModel == null)
            {
                return;
            }

            ReportModel report = currentModel.ReportModel;
            if (report == null)
            {
                return;
            }

            // 先看模板上如果设置了水印
            R1PrintInfo info = R1PrintModelHelper.GetPrintInfo(report);
            // The global page watermark replaces the template path only when the template has no
            // usable setting and the system page-watermark flag is on. In that case the method
            // returns after adding it. In every other case AddUserWaterMark runs, in both
            // branches.
            if (info == null || info.WaterMarkSetting == null || !IsUsedUserWatermark(info.WaterMarkSetting))
            {
                // 已经设置了打印页面自带水印
                if (currentModel.SystemContext != null && CommonUtil.GetNotePrintPageWatermark(currentModel.SystemContext))
                {
                    AddPageWatermark(pageProvider, page);
                    return ;
                }
                // 执行全局用户设置了水印配置
                AddUserWaterMark(pageProvider, page);
            }
            // 如果在打印模板上设置了水印, 用模板设置的水印属性替代原有的水印设置
            else
            {
                AddUserWaterMark(pageProvider, page);
            }
        }

        /// <summary>
        ///  增加开发水印（底板）
        /// </summary>
        /// <param name="pageProvider"></param>
        /// <param name="page"></param>
        private static void AddDevBackground(R1PrintPageProvider pageProvider, Page page)
        {
            // 增加底板
            RuntimeModel currentModel = pageProvider.LastRuntimeEngine.CurrentRuntimeModel;
            // A developer background needs both static resources and a page background image
            // (Img). If either is missing, nothing is added.
            if (currentModel == null || currentModel.StaticRes == null)
            {
                return;
            }
            R1PrintPage pageInfo = currentModel != null ? currentModel.ReportModel.Page as R1PrintPage : null;
            if (pageInfo == null)
            {
                return;
            }

            // 只有存在底板的情况下添加水印
            if (pageInfo.Img == null)
            {
                return;
            }
            StaticResource templateStaticResource = currentModel.StaticRes;
            // When the page carries a TemplateId and a cache manager exists, the resource found
            // for that template replaces the model's default one. That resource's TemplateKey then
            // labels the painter.
            if (currentModel.PrintCacheManager != null && !string.IsNullOrEmpty(page.TemplateId))
            {
                templateStaticResource = currentModel.PrintCacheManager.GetResourceByTemplateId(page.TemplateId);
            }
            // 增加水印
            Watermark devWatermarker = new Watermark();
            devWatermarker.Image = pageInfo.Img;
            devWatermarker.ImageAlign = ContentAlignment.TopLeft;
            // The page size and the X/Y offsets are converted with the same 254-to-300 arguments,
            // so the image, its size and its offsets end up in the same units.
            DevWaterMarkInfo devWaterMarkInfo = new DevWaterMarkInfo
            {
                WaterMark = devWatermarker,    // 图片
                PageSize = GraphicsUnitUtils.Convert(new SizeF((float)pageInfo.getWidthLom(), (float)pageInfo.getHeightLom()),
                    254, 300),  // 页面尺寸
                OffsetX = GraphicsUnitUtils.ConvertByDpi(pageInfo.PictureOffsetX, 254, 300),      // X轴的偏移量
                OffsetY = GraphicsUnitUtils.ConvertByDpi(pageInfo.PictureOffsetY, 254, 300)       // Y轴的偏移量
            };
            // The painter covers the whole page from the origin. Because it sits on the bottom
            // layer, the page content is drawn over it.
            RectangleF rectangle = new RectangleF(0, 0, page.getWidth(), page.getHeight());
            DevWaterMarkPainter painter = new DevWaterMarkPainter(templateStaticResource.TemplateKey, devWaterMarkInfo);
            painter.setPainterBounds(rectangle);
            painter.ControlKey = templateStaticResource.TemplateKey;
            painter.TemplateId = templateStaticResource.TemplateKey;
            page.addPainter(painter, OBTEVIKConstant.LAYER_BOTTOM);
        }

        /// <summary>
        /// Renders the template's watermark setting to an image and lays it over the whole page.
        /// Each null check before rendering returns silently, leaving the page without this
        /// watermark.
        /// </summary>
        private static void AddUserWaterMark(R1PrintPageProvider pageProvider, Page page)
        {
            RuntimeModel currentModel = pageProvider.LastRuntimeEngine.CurrentRuntimeModel;
            if (currentModel == null)
            {
                return;
            }
            ReportModel report = currentModel.ReportModel;
            if (report == null)
            {
                return;
            }

            R1PrintInfo info = R1PrintModelHelper.GetPrintInfo(report);
            if (info == null || info.WaterMarkSetting == null)
            {
                return;
            }
            R1PrintPage pageInfo = currentModel != null ? currentModel.ReportModel.Page as R1PrintPage : null;
            if (pageInfo == null)
            {
                return;
            }

            if (currentModel.StaticRes == null)
            {
                return;
            }

            StaticResource templateStaticResource = currentModel.StaticRes;
            if (currentModel.PrintCacheManager != null && !string.IsNullOrEmpty(page.TemplateId))
            {
                templateStaticResource = currentModel.PrintCacheManager.GetResourceByTemplateId(page.TemplateId);
            }

            // PrepareContent rewrites ContentType, Text and Picture. It therefore works on the
            // clone, while info.WaterMarkSetting is read afresh for each page.
            WaterMarkSetting watermark = info.WaterMarkSetting.Clone() as WaterMarkSetting;

            PrepareContent(pageProvider, watermark);

            // 把水印处理成图片
            SizeF paperSize = new SizeF(page.getWidth(), page.getHeight());
            // Page dimensions are truncated to whole units; for example, a width of 2480.6 becomes
            // 2480.
            watermark.PageSize = new Size((int)paperSize.Width, (int)paperSize.Height);

            // 增加水印
            RectangleF rectangle = new RectangleF(1, 1, watermark.PageSize.Width - 1, watermark.PageSize.Height - 1);

            // With a non-empty key, the image is looked up on the template resource and rendered
            // only when absent, then stored, so pages sharing the key reuse one image. With an
            // empty key, the image is rendered again for every page.
            Image im = null;
            string key = watermark.GetStaticResKey();
            if (!string.IsNullOrWhiteSpace(key))
            {
                im = templateStaticResource.GetRuntimeImage(key);
                if (im == null) // 缓存中没有
                {
                    im = watermark.Generate();
                    templateStaticResource.SetRuntimeImage(key, im);
                }
            }
            else
            {
                im = watermark.Generate();
            }
            // If Generate produced no image, the page keeps no user watermark.
            if (im == null)
            {
                return;
            }
            ImageCell painter = new ImageCell(im);
            painter.setPainterBounds(rectangle);
            
            painter.ControlKey = string.Format("UserWaterMark:{0}", templateStaticResource.TemplateKey);
            painter.TemplateId = templateStaticResource.TemplateKey;
            painter.StaticResKey = key;
            // Only images stored under a key get a scale of 4. An image rendered per page keeps
            // the painter's default scale.
            if (!string.IsNullOrWhiteSpace(key))
            {
                painter.setScale(4);
            }
            // 打印镜像页水印在浏览模式下也要显示
            painter.SetLastActualPrint(true);
            // The top layer puts the watermark above the page content.
            page.addPainter(painter, OBTEVIKConstant.LAYER_TOP);
        }

        /// <summary>
        /// 解析水印内容
        /// </summary>
        /// <param name="pageProvider"></param>
        /// <param name="obj"></param>
        private static void PrepareContent(R1PrintPageProvider pageProvider, WaterMarkSetting obj)
        {
            // Without an execute helper, the setting is left as it is, so a Dynamic or Binding
            // type reaches Generate unresolved.
            IWidgetExecuteHelper widgetHelper = pageProvider.LastRuntimeEngine.executeHelper;
            if (widgetHelper == null)
            {
                return;
            }

            // Only Dynamic and Binding content is resolved from data. Text, Picture and None pass
            // through unchanged.
            bool isDynamic = obj.ContentType == WaterMarkContentType.Dynamic || obj.ContentType == WaterMarkContentType.Binding;
            if (!isDynamic)
            {
                return;
            }

            DataHelperExchanger exchanger = null;
            try
            {
                // 由于传的是第几行实际是根据字段对应的单据体的条件判断，取的第一条，因此写死取第一行（水印对应的含义也理解为抬头全局参数）
                // 先写死取第一行数据（水印对应的含义也理解为FBillHead参数）
                exchanger = new DataHelperExchanger();
                // The exchanger swaps in a helper that reads the first data row, so field lookups
                // below see that row. The finally block calls UnExchange to restore the original
                // helper, even when a lookup throws.
                FirstRowDataHelper helper = new FirstRowDataHelper(widgetHelper.DataHelper);
                exchanger.Exchange(widgetHelper, helper);
                object val = null;
                GetValueFunctionResult functionVal;
                //优先计算函数
                if (obj.ContentType == WaterMarkContentType.Dynamic)
                {
                    // For Dynamic content, DynamicField is first evaluated as a function through
                    // pageProvider.engine's helper, not LastRuntimeEngine's. Its result is used
                    // only when RunFunction is true, even if ResultValue is null.
                    functionVal = GetValueFunctionHelper.GetFunctionVal(null, pageProvider.engine.executeHelper, obj.DynamicField,
                        true);
                    if (functionVal.RunFunction)
                    {
                        val = functionVal.ResultValue;
                    }
                }
                //没取到再取数据
                if (val == null && (obj.ContentType == WaterMarkContentType.Binding || obj.ContentType == WaterMarkContentType.Dynamic))
                {
                    // Binding reads FieldKey from DataSource and needs both to be non-null.
                    if (obj.ContentType == WaterMarkContentType.Binding)
                    {
                        if (obj.DataSource != null && obj.FieldKey != null)
                        {
                            val = widgetHelper.DataHelper.GetFieldValue(obj.DataSource, obj.FieldKey);
                        }
                    }
                    else if (obj.ContentType == WaterMarkContentType.Dynamic)
                    {
                        // As a fallback, Dynamic treats DynamicField as a field key. For example,
                        // DynamicField "FNumber" with an empty DataSource reads ("FBillHead",
                        // "FNumber").
                        if (obj.DynamicField != null)
                        {
                            //此处绑定的动态表达式没有就表示字段是表头的,赋值FBillHead
                            string datasource = string.IsNullOrWhiteSpace(obj.DataSource)
                                ? "FBillHead"
                                : obj.DataSource;
                            val = widgetHelper.DataHelper.GetFieldValue(datasource,
                                obj.DynamicField);
                        }
                    }
                }

                // 容错，若动态表达式与绑定数据都无法获取则则设置无水印
                if (val == null)
                {
                    // Switching to None when no value was found leaves Generate with nothing to
                    // draw instead of an unresolved expression.
                    obj.ContentType = WaterMarkContentType.None;
                    return;
                }

                // A byte array is taken as image data and turns the setting into a picture
                // watermark. Any other non-null value becomes text.
                if (val is byte[])
                {
                    obj.ContentType = WaterMarkContentType.Picture;
                    // The stream is left open because the resulting image still depends on it
                    // for as long as the image lives.
                    MemoryStream ms = new MemoryStream(val as byte[]);
                    obj.Picture = Image.FromStream(ms);
                }
                else
                {
                    obj.ContentType = WaterMarkContentType.Text;
                    List<LocaleValue> lvs = val as List<LocaleValue>;
                    if (lvs != null)
                    {
                        // A multi-language value is reduced to the text for the current thread
                        // culture's LCID. Any other value uses its ToString result.
                        obj.Text = AbstractPrintWidget.GetMultiLanguageValue(lvs, CultureInfo.CurrentCulture.LCID, false);
                    }
                    else
                    {
                        obj.Text = val.ToString();
                    }
                }
            }
            finally
            {
                // The exchanger is null only when its constructor failed, so UnExchange runs
                // whenever Exchange could have run.
                if (exchanger != null)
                {
                    exchanger.UnExchange();
                }
            }
        }

        /// <summary>
        /// 目前生效的打印水印配置是否为用户水印（除了水印蓝图、开发水印）
        /// </summary>
        /// <returns></returns>
        private static bool IsUsedUserWatermark(WaterMarkSetting WaterMarkSetting)
        {
            // Decides whether the template's setting has real content. Binding needs DataSource or
            // FieldKey (either one is enough), Dynamic needs DynamicField, Text needs Text, and
            // Picture needs an image. None and any other type give false.
            bool result = false;
            if (WaterMarkSetting == null)
            {
                return result;
            }

            switch (WaterMarkSetting.ContentType)
            {
                case WaterMarkContentType.Binding:
                    if (!StringUtils.IsEmpty(WaterMarkSetting.DataSource) || !StringUtils.IsEmpty(WaterMarkSetting.FieldKey))
                    {
                        result = true;
                    }
                    break;
                case WaterMarkContentType.Dynamic:
                    if (!StringUtils.IsEmpty(WaterMarkSetting.DynamicField))
                    {
                        result = true;
                    }
                    break;
                case WaterMarkContentType.Text:
                    if (!StringUtils.IsEmpty(WaterMarkSetting.Text))
                    {
                        result = true;
                    }
                    break;
                case WaterMarkContentType.Picture:
                    if (WaterMarkSetting.Picture != null)
                    {
                        result = true;
                    }
                    break;
                default: break;
            }
            return result;
        }

        /// <summary>
        /// 增加全局打印页面水印
        /// </summary>
        /// <param name="pageProvider"></param>
        /// <param name="page"></param>
        private static void AddPageWatermark(R1PrintPageProvider pageProvider, Page page)
        {
            // Every failure here, including the service call, is logged and leaves the page
            // without the global watermark rather than stopping page output.
            try
            {
                if (pageProvider == null || pageProvider.LastRuntimeEngine == null || page == null) return;
                RuntimeModel currentModel = pageProvider.LastRuntimeEngine.CurrentRuntimeModel;
                if (currentModel == null || currentModel.SystemContext == null || currentModel.StaticRes == null) return;
                if (currentModel.SystemContext == null) return;
                // 获取全局中水印的配置信息（如不设置平台中的水印配置，使用业务系统设置的全局水印配置）
                UserWatermarkSetInfo GlobalWatermarkSetInfo = UserServiceHelper.GetGlobalWatermarkConfig(currentModel.SystemContext);
                // Global configuration with empty text means no page watermark, whatever its
                // angle, font or opacity.
                if (GlobalWatermarkSetInfo == null || StringUtils.IsEmpty(GlobalWatermarkSetInfo.WatermarkText)) return;

                StaticResource templateStaticResource = currentModel.StaticRes;
                if (currentModel.PrintCacheManager != null && !string.IsNullOrEmpty(page.TemplateId))
                {
                    templateStaticResource = currentModel.PrintCacheManager.GetResourceByTemplateId(page.TemplateId);
                }
                // The cache manager lookup can return null for an unknown template, so the method
                // stops before using the resource.
                if (templateStaticResource == null) return;

                // 增加水印
                RectangleF rectangle = new RectangleF(1, 1, page.getWidth() - 1, page.getHeight() - 1);
                Image bitmap = null;
                // The key carries only the watermark text. A later page with the same text and the
                // same template resource reuses the bitmap rendered at the first such page's size,
                // angle, font and opacity.
                string key = $"PageWaterMarkText:{GlobalWatermarkSetInfo.WatermarkText}";
                bitmap = templateStaticResource.GetRuntimeImage(key);
                if (bitmap == null)
                {
                    // The radians argument is 0, so tile spacing uses the unrotated text size,
                    // while Angle, in degrees, rotates each text. Opacity is cast to float for the
                    // alpha calculation.
                    bitmap = AddTextWatermark((int)page.getWidth(), (int)page.getHeight(), GlobalWatermarkSetInfo.WatermarkText, GlobalWatermarkSetInfo.Angle, GlobalWatermarkSetInfo.Fontsize, GlobalWatermarkSetInfo.Fontfamily, (float)GlobalWatermarkSetInfo.Opacity, 0d);
                    templateStaticResource.SetRuntimeImage(key, bitmap);
                }

                if (bitmap == null)
                {
                    return;
                }
                ImageCell painter = new ImageCell(bitmap);
                painter.setPainterBounds(rectangle);
                painter.ControlKey = string.Format("PageWaterMark:{0}", templateStaticResource.TemplateKey);
                painter.TemplateId = templateStaticResource.TemplateKey;
                painter.StaticResKey = key;
                // The bitmap is always stored under a key here, so it always gets the scale of 4
                // that AddUserWaterMark gives to stored images.
                painter.setScale(4);
                painter.SetLastActualPrint(true);
                page.addPainter(painter, OBTEVIKConstant.LAYER_TOP);
            }
            catch (Exception e)
            {
                // The error is logged under the NotePrint category with this method's name, and
                // then the page continues without a watermark.
                Logger.Error("NotePrint", "PageGenerateListenerUtil.AddPageWatermark", e);
            }
        }

        /// <summary>
        /// 生成文字水印
        /// </summary>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <param name="watermarkText"></param>
        /// <param name="angle"></param>
        /// <param name="fontSize"></param>
        /// <param name="fontFamily"></param>
        /// <param name="opacity"></param>
        /// <param name="radians"></param>
        private static Bitmap AddTextWatermark(int Width, int Height, string watermarkText, int angle, int fontSize, string fontFamily, float opacity, double radians)
        {
            // The extra spacing is added to the measured text size to give each tile's width and
            // height. For example, with radians 0 and text measured at 200×30, tiles are 332×120.
            // On an 800×1100 bitmap that gives columns at x = 0, 332, 664 and ten rows from y = 0
            // to 1080.
            float textSpaceWidth = 132f;
            float textSpaceHeight = 90.0f * 1f;
            // 创建图像对象
            Bitmap image = new Bitmap(Width, Height);
            // 创建绘图对象
            using (Graphics graphics = Graphics.FromImage(image))
            {
                // Bicubic interpolation and antialiasing smooth the rotated text edges.
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.DrawImage(image, new Rectangle(0, 0, Width, Height));
                using (Font f = new Font(fontFamily, fontSize))
                {
                    // Alpha is 255 times opacity, truncated; for example, 0.3 gives 76. Opacity
                    // must lie between 0 and 1, or Color.FromArgb throws an ArgumentException.
                    using (SolidBrush b = new SolidBrush(Color.FromArgb((int)(255 * opacity), Color.Gray)))
                    {
                        graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                        SizeF size = graphics.MeasureString(watermarkText, f);
                        // With a nonzero radians value, the tile would be sized to the bounding
                        // box of the text rotated by that angle, plus the spacing.
                        var width = (float)(Math.Abs(size.Width * Math.Cos(radians)) + Math.Abs(size.Height * Math.Sin(radians)) + textSpaceWidth);
                        var height = (float)(Math.Abs(size.Width * Math.Sin(radians)) + Math.Abs(size.Height * Math.Cos(radians)) + textSpaceHeight);
                        // Tiles start at the origin and continue while their top-left corner is
                        // inside the bitmap, so the last row and column may be clipped at the
                        // edges.
                        for (float x = 0; x < Width; x = x + width)
                        {
                            for (float y = 0; y < Height; y = y + height)
                            {
                                // Saving and restoring the graphics state keeps each tile's
                                // translation and rotation from adding to the next one.
                                GraphicsState graphicsState = graphics.Save();
                                graphics.TranslateTransform(x + width / 2f, y + height / 2f);
                                graphics.RotateTransform(angle);
                                // The text is drawn centred on the translated origin, so each tile
                                // rotates about its own centre.
                                graphics.DrawString(watermarkText, f, b, -size.Width / 2f, -size.Height / 2f);
                                graphics.Restore(graphicsState);
                            }
                        }
                    }
                }
            }
            // The caller receives the bitmap and, in AddPageWatermark, stores it on the template
            // resource for reuse.
            return image;
        }
    }
}
