/*
 * Builds the two shrink measurers by picking a sizing strategy from the option number and wrapping
 * it. The outer measurer fixes the StringFormat and hands it to the inner one, which does the size
 * search. Shrink-and-wrap measures with the fixed-width measurer; shrink uses the default one.
 */
using System.Drawing;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.FontMeasurer
{
    internal static class FontMeasurerFactory
    {
        public static AbstractFontMeasurer GetShrinkAndWrapMeasurer(int option)
        {
            var innerMeasurer = GetRuntineMeasurer(MeasurerFactory.GetFixedWidthMeasurer, option);
            // An unsupported option number gives no strategy, and the caller gets null.
            if (innerMeasurer == null) return null;

            var result = new ShrinkAndWrapStepMeasuer
                         {
                             InnerMeasurer = innerMeasurer
                         };

            // The inner strategy measures with the outer measurer's fixed format. That format
            // allows wrapping here and turns wrapping off for the plain shrink measurer.
            SetMeasurerInfo(innerMeasurer, result.GetStringFormat());

            return result;
        }

        public static AbstractFontMeasurer GetShrinkMeasurer(int option)
        {
            var innerMeasurer = GetRuntineMeasurer(MeasurerFactory.GetDefaultMeasurer, option);
            if (innerMeasurer == null) return null;

            var result = new ShrinkMeasurer()
            {
                InnerMeasurer = innerMeasurer,
            };
            SetMeasurerInfo(innerMeasurer, result.GetStringFormat());
            return result;
        }

        /// <summary>
        /// 根据选项选择测量器
        /// </summary>
        /// <param name="innerMeasurerCreator"></param>
        /// <param name="option">选项，测量器的版本: 1 自定义计算方式; 2 像素测量法; 其它 不支持</param>
        /// <returns></returns>
        private static AbstractFontMeasurer GetRuntineMeasurer(System.Func<AbstractMeasurer> innerMeasurerCreator, int option)
        {
            // Option 2 searches whole pixel sizes and option 1 halves a point-size range. Any
            // other value gives null.
            switch (option)
            {
                case 2: return new PxLowerBoundMeasurer()
                               {
                                   Measurer = innerMeasurerCreator(),
                               };
                case 1: return new LowerBoundMeasurer()
                               {
                                   Measurer = innerMeasurerCreator(),
                               };

            }
            return null;
        }
        private static AbstractFontMeasurer SetMeasurerInfo(AbstractFontMeasurer measurer, StringFormat stringFormat)
        {
            measurer.SetStringFormat(stringFormat);
            return measurer;
        }

    }
}
