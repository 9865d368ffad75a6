/*
 * Two data types used while drawing. ParentBorderProperty only stores a parent container's border
 * widths per side, the sides present, a width, a colour, and stroke colour and dash strings.
 * PainterInfo is the context handed through the painter tree: the current paper index, the
 * PrintJobConfig through which the printer, print job and variant parsers are reached, a preview
 * flag, the DevExpress BrickGraphics that receives the output, and a running offset that
 * containers raise before painting a child and lower afterwards. Runtime services come from a
 * NotePrintOption supplied at construction.
 */
using System;
using DevExpress.XtraPrinting;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    /// <summary>
    /// 单据分页要求页面标签组件上下左右边框的宽度。有些组价本身可能没有边框。
    /// 此类是用于记录上一级父容器的上下左右边框信息
    /// 前提是带分页打印的组件上下左右必须设置边框，才能分页
    /// </summary>
    public class ParentBorderProperty
    {
        /// <summary>
        /// 上下左右边框的宽度
        /// </summary>
        private int[] parentBorderWidthArray;
        /// <summary>
        /// 是否包含上下左右
        /// </summary>
        private BorderSide sides;

        private int borderWidth;

        private Color borderColor;

        private string strokeColorArray;

        private string strokeDashArray;



        public int[] ParentBorderWidthArray
        {
            get
            {
                return parentBorderWidthArray;
            }
            set
            {
                parentBorderWidthArray = value;
            }
        }


        public BorderSide Sides
        {
            get
            {
                return sides;
            }
            set
            {
                sides = value;
            }
        }

        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        public string StrokeColorArray
        {
            get
            {
                return strokeColorArray;
            }
            set
            {
                strokeColorArray = value;
            }
        }

        public string StrokeDashArray
        {
            get
            {
                return strokeDashArray;
            }
            set
            {
                strokeDashArray = value;
            }
        }

        public ParentBorderProperty()
        {
        }

    }



    public class PainterInfo
    {
        /**
         * 当前绘制第几页
         */
        private int paperIndex;
        /**
         * 属性管理
         */
        private Kingdee.BOS.NotePrinting.Ctrl.Print.Config.PrintJobConfig attributeManager;
        /// <summary>
        /// 是否预览
        /// </summary>
        private bool isPrev = true;
        /// <summary>
        ///对象集合
        /// </summary>
        private DevExpress.XtraPrinting.BrickGraphics graphics;

        /// <summary>
        /// 页面偏移量
        /// </summary>
        internal float offsetX = 0f;
        /// <summary>
        /// Internal, so other code in this assembly can read them; together they hold the sum of
        /// all AddOffset calls not yet undone, starting at 0.
        /// </summary>
        internal float offsetY = 0f;

        public DevExpress.XtraPrinting.BrickGraphics Graphics
        {
            get { return graphics; }
            set { graphics = value; }
        }
        #region 坐标偏移操作
        /// <summary>
        /// 设置页面偏移量
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void AddOffset(float x, float y)
        {
            // Offsets add up, so nesting works: a body at (0,50) that holds a painter at (10,5)
            // gives an offset of (10,55) while the inner painter draws.
            offsetX += x;
            offsetY += y;
        }
        public void SubOffset(float x, float y)
        {
            offsetX -= x;
            offsetY -= y;
        }
        /// <summary>
        /// Resets both offsets to 0 whatever AddOffset calls are still pending.
        /// </summary>
        public void ClearOffset()
        {
            offsetX = 0;
            offsetY = 0;
        }
        #endregion

        /// <summary>
        /// 编码ID
        /// -- 调用方赋值
        /// </summary>
        private int encode = 0;

        /// <summary>
        /// 页面设置中，对齐方式
        /// </summary>
        private int centerAlign = Config.UI.PageSetupModel.CENTERALIGN_DEFAULT;
        /// <summary>
        /// Null when the obsolete parameterless constructor was used, which is why each accessor
        /// below checks it first and returns null.
        /// </summary>
        private readonly Framework.Object.NotePrintOption notePrintOption;

        [Obsolete("废弃,使用静态资源缓存")]
        public PainterInfo()
        {
        }

        public PainterInfo(Resources.StaticResource resCache)
        {
            // Only the static resource is set on the new option.
            notePrintOption = new Framework.Object.NotePrintOption()
            {
                StaticResource = resCache,
            };
        }

        internal PainterInfo(Framework.Object.NotePrintOption option)
        {
            notePrintOption = option;
        }

        internal Resources.StaticResource StaticRes
        {
            get
            {
                if (this.notePrintOption == null) return null;
                return notePrintOption.StaticResource;
            }
        }

        internal Core.NotePrint.RuntimeTrackInfo TrackInfo {
            get
            {
                if (this.notePrintOption == null) return null;
                return notePrintOption.TrackInfo;
            }
        }

        internal Framework.Config.RuntimeConfig ConfigInstance
        {
            get
            {
                if (this.notePrintOption == null) return null;
                return notePrintOption.ConfigInstance;
            }
        }

        internal Framework.PrintImpl.PrintCacheManager PrintCacheManager {
            get
            {
                if (this.notePrintOption == null) return null;
                return notePrintOption.PrintCacheManager;
            }
        }

        /**
         * 当前绘制第几页
         */
        public void setPaperIndex(int index)
        {
            paperIndex = index;
        }

        public int getPaperIndex()
        {
            return paperIndex;
        }

        public float getScaleX()
        {
            // Returns 1 here, so callers that scale by these values draw at full size.
            return 1f;
        }

        public float getScaleY()
        {
            return 1f;
        }

        /**
         * 属性管理
         */
        public Kingdee.BOS.NotePrinting.Ctrl.Print.Config.PrintJobConfig getAttributeManager()
        {
            return attributeManager;
        }

        public void setAttributeManager(Kingdee.BOS.NotePrinting.Ctrl.Print.Config.PrintJobConfig attributeManager)
        {
            this.attributeManager = attributeManager;
        }

        public IVariantParser getDefaultVariantParser()
        {
            // Needs setAttributeManager to have been called; otherwise this throws
            // NullReferenceException.
            return attributeManager.getPrinter().GetDefaultVariantParser();
        }

        private IVariantParser parser;

        public IVariantParser getVariantParser()
        {
            // Prefers the print job's parser and falls back to the printer's when the job returns
            // null.
            IVariantParser parser = attributeManager.getPrintJob().GetVariantParser();
            if (parser == null)
            {
                parser = attributeManager.getPrinter().GetVariantParser();
            }
            return parser;
        }

        public void setVariantParser(IVariantParser parser)
        {
            this.parser = parser;
        }

        /**
         * 获取页数
         * @return
         */
        public int getNumberOfPages()
        {
            return attributeManager.getPrinter().GetPrintJob().GetPageCount2();
        }

        public void setEncode(int encode)
        {
            this.encode = encode;
        }

        public int getEncode()
        {
            return encode;
        }

        public int getCenterAlign()
        {
            return centerAlign;
        }

        public void setCenterAlign(int centerAlign)
        {
            this.centerAlign = centerAlign;
        }

        public bool isPreviewing()
        {
            // Defaults to true, so the info counts as previewing until setPreviewing(false) is
            // called.
            return isPrev;
        }

        public void setPreviewing(bool isPreviewing)
        {
            isPrev = isPreviewing;
        }
    }
}
