/*
 * Fits a watermark to the printed page. Executing stops early when exporting to any file type
 * other than PDF, or when the resource cache, the watermark option or the page size cannot be
 * found. Otherwise it resizes the output widget to the page, stores the page size converted with
 * lom2Pixel on the option and hands that option to the output widget. The option is built once per
 * widget from its text or image property and its draw mode, or it is supplied up front by
 * CreateWaterMarkWidget.
 */
using System;
using System.Drawing;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties.WaterMark;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
	internal class PWWaterMark : AbstractPrintWidget
	{
        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            //导出非PDF文件时不打印水印
            bool skip_waterMark = false;
            if (helper != null && helper.GetIsExportRunTime())
            {
                var engine = helper.GetCurPrintEngine();
                if (engine != null && engine.CurrentRuntimeModel != null)
                {
                    skip_waterMark = (Kingdee.BOS.Core.NotePrint.ExportFileType.Pdf != engine.CurrentRuntimeModel.ExportFileType);
                }
            }
            if (skip_waterMark)
                return;
            PWWaterMark pwWaterMark = outputWidget as PWWaterMark;
            if (pwWaterMark == null)
                return;
            var runtimeCache = GetRuntimeCache(helper, outputWidget.TemplateId);

            if (runtimeCache == null)
                return;
            // The option is built on this widget once and then reused, so later runs keep the
            // first text or image; a widget with neither is retried on every run, because Option
            // stays null.
            if (Option == null)
                Option = InitWaterMarkOption(runtimeCache);
            if (Option == null)
                return;

            object objValue = null;
            Size paperSize = new Size();
            if (!runtimeCache.TryGetProperty("Page", "RectangleWidth", out objValue))
                return;
            paperSize.Width = ObjectUtils.Object2Int(objValue);

            if (!runtimeCache.TryGetProperty("Page", "RectangleHeight", out objValue))
                return;
            paperSize.Height = ObjectUtils.Object2Int(objValue);
            // The widget spans the page from (1, 1) and is one unit short of the page size in each
            // direction; the same reduced size goes to the option after lom2Pixel.
            outputWidget.Rectangle = new Rectangle(1, 1, paperSize.Width - 1, paperSize.Height - 1);
            Option.RectangleWidth = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(paperSize.Width - 1);
            Option.RectangleHeight = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(paperSize.Height - 1);
            // The output widget receives the same option object whose size fields were just
            // overwritten.
            pwWaterMark.Option = Option;
        }

        private StaticResource GetRuntimeCache(IWidgetExecuteHelper helper, string templateId)
        {
            // Falls back to the current runtime model's static resources, and returns null when
            // there is no helper, engine or runtime model.
            if (helper == null)
                return null;
            var engine = helper.GetCurPrintEngine();
            if (engine == null || engine.CurrentRuntimeModel == null)
                return null;
            var runtimeCache = engine.CurrentRuntimeModel.StaticRes;
            //如果是合并打印，需要获取设计器的资源缓存
            if (engine.CurrentRuntimeModel.PrintCacheManager != null && !string.IsNullOrEmpty(templateId))
            {
                runtimeCache = engine.CurrentRuntimeModel.PrintCacheManager.GetResourceByTemplateId(templateId);
            }
            return runtimeCache;
        }

        private WaterMarkOption InitWaterMarkOption(StaticResource runtimeCache)
        {
            object objValue;
            WaterMarkOption option = null;

            // Text takes precedence: the image property is read only when no text property is
            // found, and an image value that is not a Bitmap yields no option.
            if (TextProperty.Instance().TryGetProp(this, runtimeCache, out objValue))
            {
                option = new WaterMarkOption()
                {
                    Text = ObjectUtils.Object2String(objValue)
                };
            }
            else if (ImageProperty.Instance().TryGetProp(this, runtimeCache, out objValue))
            {
                Bitmap image = objValue as Bitmap;
                if (image != null)
                {
                    option = new WaterMarkOption()
                    {
                        SrcImage = image
                    };
                }
            }
            if (option == null)
                return null;

            // The result of the draw-option lookup is not checked; the value converted to int
            // picks the mode, and any value other than 2, 3 or 4 gives Normal.
            DrawOptionProperty.Instance().TryGetProp(this, runtimeCache, out objValue);
            int drawoption = ObjectUtils.Object2Int(objValue);
            switch (drawoption)
            {
                case 2:
                    option.RectangleDrawOption = RectangleDrawOption.SelfMerge;
                    break;
                case 3:
                    option.RectangleDrawOption = RectangleDrawOption.AutoFill;
                    break;
                // 按比例
                case 4:
                    option.RectangleDrawOption = RectangleDrawOption.PrecentFill;
                    break;
                default:
                    option.RectangleDrawOption = RectangleDrawOption.Normal;
                    break;
            }
            return option;
        }

		internal static PWWaterMark CreateWaterMarkWidget(WaterMarkOption option)
		{
			// The option is preset, so Executing uses it and does not build one from properties;
			// the ID is a new GUID string.
			return new PWWaterMark
			{
				ID = Guid.NewGuid().ToString(),
				IsPrintable = true,
				WidgetType = "WaterMark",
				Option = option
			};
		}

		internal WaterMarkOption Option;
	}
}
