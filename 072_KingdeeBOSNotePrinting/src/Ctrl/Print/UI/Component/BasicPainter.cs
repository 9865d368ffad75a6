/*
 * Draws a print control and its children onto a GDI+ Graphics, and turns rotated text labels into
 * pre-rendered bitmaps so they come out at the right angle and size. painting runs the stages in
 * order: paintSelf hands off to the attached view, paintChildren walks the children layer by
 * layer, and paintDecorate adds overlays. While it walks, paintChildren moves the shared
 * PainterInfo offset into each child's coordinates and then moves it back. It may swap a rotated
 * LabelCell for an ImageCell built by LabelToImage or LabelToImage2, which use FontFactory for
 * shrink-to-fit fonts and drawBorder for borders. The class also keeps the painter's bounds,
 * parent link, print flags and page-index state, and builds a ParentBorderProperty that it hands
 * to children.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.FontMeasurer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Text.RegularExpressions;
using CommonUtil = Kingdee.BOS.NotePrinting.Util.CommonUtil;
using ImageUtil = Kingdee.BOS.NotePrinting.Util.ImageUtil;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    /// <summary>
    /// 控件控制basic类
    /// </summary>
    public abstract class BasicPainter : IPainter
    {
        /// <summary>
        /// Public, static and writable, so changing it affects only painters constructed
        /// afterwards, because extend copies it when the field is initialised.
        /// </summary>
        public static int DEFAULT_EXTEND = 1;
        protected Style style;//样式
        /** 打印渲染 */
        protected IRender render;
        protected BasicPainterView painterView = null;
        /// <summary>
        /// Maps an int key to an IList of IPainter children. paintChildren casts every key to int
        /// and every item to IPainter. When the map is null, no children are drawn.
        /// </summary>
        protected IDictionary childrenMap;
        /** 图层 - logicRun 固定为LAYER_MIDDLE */
        protected int layer = OBTEVIKConstant.LAYER_MIDDLE;
        /// <summary>
        /// Returned by getPainterExtend and replaced by setPainterExtend; nothing else in this
        /// class reads it.
        /// </summary>
        private float extend = DEFAULT_EXTEND;
        protected bool editable = true;
        private float x;
        private float y;
        private float width;
        private float height;
        /// <summary>
        /// Reused by getPainterSize. It is refreshed from width and height on every call, so it
        /// never holds an outdated size.
        /// </summary>
        private SizeF papinterSize = SizeF.Empty;
        protected string painterKey;
        protected bool _isBlackWhite = false;
        protected Color backGround;
        protected PainterInfo painterInfo = null;
        /** 父容器 */
        protected IPainter parent;
        /// <summary>
        /// 数据对象,标准业务中存储对用的Form Element对象
        /// </summary>
        protected object userObject;
        /// <summary>
        /// Scratch state that initDrawStyle fills for one border side and drawBorder reads right
        /// after. It is shared across calls, so the two must run in that order for each side.
        /// </summary>
        private LineStyle _lineStyle;
        private Color _lineColor;
        private PenStyle _penStyle;
        //导出pdf时，是否同步进行拉伸
        private bool _IsUseStretchInPdfExport = false;
        /// <summary>
        ///  控件的唯一标识
        /// </summary>
        private string _ControlKey;
        /// <summary>
        /// 当前套打实例打印单据的页码
        /// </summary>
        private int _CurPrintInstanceNotePageIdx;
        /// <summary>
        /// 当前套打实例打印的总单据页数
        /// </summary>
        private int _AllNotePageIdx;
        /// <summary>
        /// 是否当前套打实例打印的首张单据
        /// </summary>
        private bool isFirstNotePage = false;
        /// <summary>
        /// 是否当前套打实例打印的最后一张单据
        /// </summary>
        private bool isLastNotePage = false;
        private ParentBorderProperty _ParentBorderProperty;
        private bool _IsHorizontalFill;
        private bool _IsVerticalFill;
        private string _TemplateId;

        protected BasicPainter()
        {
        }

        public abstract void UpdateView();

        /// <summary>
        /// The translator that writes this painter to the print XML and reads it back; null when the
        /// painter is not saved.
        /// </summary>
        public abstract IXmlTranslate CreateXmlTrans();

        #region Public
        public int Layer
        {
            get { return layer; }
            set { layer = value; }
        }

        public IRender Render
        {
            get { return render; }
            set { render = value; }
        }

        /// <summary>
        /// Draws this painter's body first, then its children, then the decoration, so children
        /// cover the body and decoration covers both. An exception in any stage skips the remaining
        /// stages for this painter and does not reach the caller.
        /// </summary>
        public virtual void painting(Graphics g, PainterInfo info)
        {
            // A zero or negative size skips the whole painter, including its children and
            // decoration.
            if (width <= 0 || height <= 0) return;
            Graphics thisG = g;
            try
            {
                // 绘制本身
                paintSelf(thisG, info);
                
                // 绘制子控件
                paintChildren(thisG, info);

                // 装饰
                paintDecorate(thisG, info);
            }
            catch (Exception e)
            {
            }
            finally
            {
            }
        }

        /// <summary>
        /// Delegates to the attached BasicPainterView. With no view attached, nothing is drawn for
        /// the painter itself.
        /// </summary>
        protected virtual void paintSelf(Graphics g, PainterInfo info)
        {
            if (PainterView == null) return;
            PainterView.Update(g, this, info);
        }

        /// <summary>
        /// 装饰，主要是报表查找结果的
        /// </summary>
        /// <param name="g"></param>
        /// <param name="info"></param>
        protected virtual void paintDecorate(Graphics g, PainterInfo info)
        {

        }

        /// <summary>
        /// Visits every layer list in childrenMap and paints each child in list order. Before each
        /// child it shifts info's offset by the child's position, and afterwards it shifts it back,
        /// so every child draws relative to this painter.
        /// </summary>
        protected virtual void paintChildren(Graphics g, PainterInfo info)
        {
            if (childrenMap == null) return;
            // Keys are unboxed to int, so the map must be keyed by int. Iteration follows the
            // map's own key order.
            foreach (int key in childrenMap.Keys)
            {
               
                IList children = (IList)childrenMap[key];
                int cnt = children.Count;
                for (int i = 0; i < cnt; i++)
                {
                    IPainter childP = (IPainter)children[i];
                    // Rotated labels are swapped for an ImageCell only for this pass. childrenMap
                    // keeps the original LabelCell, so the conversion runs again on every paint.
                    if (childP is LabelCell)
                    {
                        /**
                         * 不区分注意打印
                         * 非页面上的标签：这里只有在page的layer上的标签才处理
                         * 需要处理的情况：
                         * 1 页眉和表头是重复的层级，需要将header画到image上
                         */
                        float angle = childP.Style.getRotationAngleF();
                        LabelCell label = (LabelCell)childP;
                        // Labels placed directly on a Page go through LabelToImage for any
                        // non-zero angle. Other labels are converted by LabelToImage2 only at
                        // exactly 90, 180 or 270 degrees. Any other angle on a non-Page label is
                        // painted unchanged.
                        if ((childP.getParent() is Page) && angle != 0)
                        {
                            ImageCell news = LabelToImage(label, info);
                            childP = news;
                        }
                        else if ((!(childP.getParent() is Page)) && (angle == 90f || angle == 180 || angle == 270))
                        {
                            ImageCell news = LabelToImage2(label, info);
                            childP = news;
                        }
                    }
                    // Saves the horizontal offset before this child is applied, so it can be
                    // restored below.
                    float extraOffsetX = info.offsetX;
                    // Must be matched by the SubOffset after paintChild. If it is not, every later
                    // sibling would be drawn shifted by this child's position.
                    info.AddOffset(childP.getX(), childP.getY());
                    // When the runtime config enables it, each child receives a border description
                    // built from this painter's style. It is rebuilt for every child and may be
                    // null if building it fails.
                    if (info != null && info.ConfigInstance != null && (RuntimeConfigArgUtil.ControlUseParentBorderStyle(info.ConfigInstance)) && this.Style != null)
                    {
                        childP.ParentBorderProperty = this.GetParentBorderProperty(this, this.Style);
                    }    

                    paintChild(g, childP, info);
                    
                    info.SubOffset(childP.getX(), childP.getY());
                    //当info.offsetX 不是0 并且小于0 ，这需要恢复成原始value
                    if ((info.offsetX < 0) && (info!=null)&&info.ConfigInstance!=null&& (!RuntimeConfigArgUtil.IsControlOffsetXAllowNegative(info.ConfigInstance)))
                    {
                        // Adding and then subtracting the same position can leave offsetX
                        // negative. Unless the config allows negative offsets, it is reset to the
                        // value saved before this child.
                        info.offsetX = extraOffsetX;
                    }
                }
            }
        }
        #region 非页面元素处理，包括标签区域、block区域和重复显示区域
        /// <summary>
        /// 标签旋转需要将原来的标签移到最里面
        /// </summary>
        /// <param name="label"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private ImageCell LabelToImage(LabelCell label, PainterInfo info)
        {
            // Renders the label's text and border, unrotated, into a bitmap. It then draws that
            // bitmap rotated by the label's angle into a larger image sized to the rotated
            // bounding box, centred on the label's original centre.
            Style style = label.style;
            Border left = style.getBorder(Position.LEFT);
            Border right = style.getBorder(Position.RIGHT);
            Border top = style.getBorder(Position.TOP);
            Border bottom = style.getBorder(Position.BOTTOM);
            
            //考虑边框样式
            int weightB1 = left.getLineStyle().getWeightB();
            // Border weights are read per side. The B weight of left and bottom and the A weight
            // of right and top extend the outer box; the opposite weights shrink the text area.
            int weightA2 = right.getLineStyle().getWeightA();
            int weightA3 = top.getLineStyle().getWeightA();
            int weightB4 = bottom.getLineStyle().getWeightB();

            int weightA1 = left.getLineStyle().getWeightA();
            int weightB2 = right.getLineStyle().getWeightB();
            int weightB3 = top.getLineStyle().getWeightB();
            int weightA4 = bottom.getLineStyle().getWeightA();
          
            float angle = style.getRotationAngleF();

            float naturalW = label.getWidth() + weightA1 + weightB2;
            float naturalH = label.getHeight() + weightB3 + weightA4;
            double radius = Math.Sqrt(naturalW * naturalW + naturalH * naturalH);
            double allangle = 0;
            // The outer box is the label rectangle grown by the border weights. Its centre stays
            // fixed through the rotation.
            float naturalX = label.getX() - weightB1;
            float naturalY = label.getY() - weightA3;
            float naturalW2 = label.width + weightB1 + weightA2;
            float naturalH2 = label.height + weightA3 + weightB4;
            PointF centerPointF = new PointF(naturalX + naturalW2 / 2, naturalY + naturalH2 / 2);
            // Folds the angle into 0 to 90 degrees with the same bounding-box size. For example,
            // 120 becomes 90 - 30 = 60, 200 becomes 20, and 300 becomes 90 - 30 = 60. An angle of
            // 360 or more matches no branch, so allangle stays 0 and the box keeps its unrotated
            // size.
            if (angle <= 90)
            {
                allangle = angle * Math.PI / 180;
            }
            else if (angle < 180)
            {
                allangle = (90 - angle % 90) * Math.PI / 180;
            }
            else if (angle <= 270)
            {
                allangle = (angle % 180) * Math.PI / 180;
            }
            else if (angle < 360)
            {
                allangle = (90 - angle % 90) * Math.PI / 180;
            }
            // Size of the rotated box. For a 100x20 box at 30 degrees: width = 100*0.866 + 20*0.5
            // = 96.6 and height = 100*0.5 + 20*0.866 = 67.3.
            float newNaturalW = (float)(naturalW2 * Math.Cos(allangle) + naturalH2 * Math.Sin(allangle));
            float newNaturalH = (float)(naturalW2 * Math.Sin(allangle) + naturalH2 * Math.Cos(allangle));
            // Places the rotated box so its centre matches the original centre. With the 96.6-wide
            // example centred at x=50, newX = 50 - 48.3 = 1.7.
            float newX = centerPointF.X - newNaturalW / 2;
            float newY = centerPointF.Y - newNaturalH / 2;
            // Grows the box by 1 on every side, which is 2 in total on each axis, so antialiased
            // edges of the rotated image are not clipped.
            ImageCell news =
               new ImageCell()
               {
                   x = (newX - 1),
                   y = (newY - 1),
                   width = (newNaturalW + 2),
                   height = (newNaturalH + 2)
               };


            /**
            * 1 计算label的自然坐标和边框强度
            * 2 计算label旋转后占据的区域大小
            * 3 根据label的旋转方向将这个区域重新绘制到一个image上
            * 4 用这个image构造 label放到原来位置，由于值域是16位的坐标值，这个要考虑越是的情况，一般应该不会越界。
            * 5 注意应该根据未旋转的标签大小进行字体计算，还原的时候调整大小
            */
            using (Bitmap bmp = new Bitmap((int)label.width + weightB1 + weightA2+2, (int)label.height + weightA3 + weightB4+2)) // 带边框
            {
                // The source bitmap is the label plus its outer border weights plus 2, truncated
                // to int. The text and border rectangles below are centred in it.
                PointF center = new PointF((float)bmp.Width / 2, (float)bmp.Height / 2);
                // The text area is the label size minus the inner border weights, centred in the
                // bitmap.
                float width = label.width - weightA1 - weightB2;
                float height = label.height - weightB3 - weightA4;
                float x = center.X - width / 2;
                float y = center.Y - height / 2;
                RectangleF rect = new RectangleF() { X = x, Y = y, Width = width, Height = height };
                Graphics innerGraphics = Graphics.FromImage(bmp);
                innerGraphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

                Font font = style.getKDFont();
                // The font from FontFactory is disposed at the end of this block. The style's own
                // font object is not that instance.
                using (font = FontFactory(label, info, font, rect, 1))
                {
                    StringFormat format = RenderUtil.GetStringFormat(style);
                    Color fontColor = style.getFontColor();
                    using (Brush foreBrush = new SolidBrush(fontColor))
                    {
                        // The text is drawn into the same rectangle either way. Only the wrap case
                        // changes the format flags, to FitBlackBox.
                        if (style.isWrapText())
                        {
                            format.FormatFlags = StringFormatFlags.FitBlackBox;
                            innerGraphics.DrawString(label.Text, font, foreBrush, rect, format);
                        }
                        else
                        {
                            innerGraphics.DrawString(label.Text, font, foreBrush, rect, format);
                        }
                    }
                }
                // The border is drawn around the full label size, centred, so it encloses the text
                // rectangle above.
                width = label.width;
                height = label.height;
                x = center.X - width / 2;
                y = center.Y - height / 2;
                PointF[] points = new PointF[] {
            new PointF(x,y), new PointF(x + width,y), new PointF(x + width,y + height), new PointF(x,y + height)
            };
                // Draws all four borders into the unrotated bitmap, so they rotate together with
                // the text.
                drawBorder(style, innerGraphics, points);
                // The target image has the rotated bounding-box size (including the extra 2),
                // truncated to int.
                Bitmap image = new Bitmap((int)news.width, (int)news.height);
                Graphics gImage = Graphics.FromImage(image);
                gImage.SmoothingMode = SmoothingMode.HighQuality;
                //转换为矩阵
                Matrix mImage = gImage.Transform;
                // Rotates about the image centre, so the source bitmap drawn centred below turns
                // in place.
                mImage.RotateAt(angle, new PointF((float)(image.Width / 2), (float)(image.Height / 2)));
                gImage.Transform = mImage;
                // Draws the bitmap centred. The offsets use integer division on the int widths and
                // heights.
                gImage.DrawImage(bmp, new PointF((image.Width - bmp.Width) / 2, (image.Height - bmp.Height) / 2));
                // Undoes the rotation on the transform once the bitmap has been drawn.
                mImage.RotateAt(-angle, new PointF((float)(image.Width / 2), (float)(image.Height / 2)));
                gImage.Transform = mImage;
                news.setImage(image);
            }
            return news;
        }

        private ImageCell LabelToImage2(LabelCell label, PainterInfo info)
        {
            // Handles right-angle rotations (90, 180, 270) without changing the label's bounds. It
            // draws the text into a bitmap with the matching orientation, rotates the pixels, and
            // scales the result back to the label size.
            Style style = label.style;
            Border left = style.getBorder(Position.LEFT);
            Border right = style.getBorder(Position.RIGHT);
            Border top = style.getBorder(Position.TOP);
            Border bottom = style.getBorder(Position.BOTTOM);

            //考虑边框样式
            int weightB1 = left.getLineStyle().getWeightB();
            int weightA2 = right.getLineStyle().getWeightA();
            int weightA3 = top.getLineStyle().getWeightA();
            int weightB4 = bottom.getLineStyle().getWeightB();

            float angle = style.getRotationAngleF();
            // The replacement image keeps the label's exact position and size, unlike
            // LabelToImage, which grows the bounds.
            ImageCell news =
                new ImageCell()
                {
                    x = label.getX(),
                    y = label.getY(),
                    width = label.width,
                    height = label.height
                };

            int width = (int)news.width;
            int height = (int)news.height;
            // At 90 and 270 the drawing bitmap swaps width and height. For example, a 100x20 label
            // draws into a 20x100 bitmap, which becomes 100x20 after RotateFlip.
            if (angle == 90 || angle == 270)
            {
                width = (int)news.height;
                height = (int)news.width;
            }


            int weightA1 = left.getLineStyle().getWeightA();
            int weightB2 = right.getLineStyle().getWeightB();
            int weightB3 = top.getLineStyle().getWeightB();
            int weightA4 = bottom.getLineStyle().getWeightA();

            /**
            * 1 计算label的自然坐标和边框强度
            * 2 计算label旋转后占据的区域大小
            * 3 根据label的旋转方向将这个区域重新绘制到一个image上
            * 4 用这个image构造 label放到原来位置，由于值域是16位的坐标值，这个要考虑越是的情况，一般应该不会越界。
            * 5 注意应该根据未旋转的标签大小进行字体计算，还原的时候调整大小
            */
            using (Bitmap imageH = new Bitmap(width, height))
            {
                RectangleF rect = new RectangleF();
                // The text rectangle inside the swapped bitmap is inset by the border weights,
                // chosen per angle. For any other angle the rectangle stays empty.
                if (angle == 180)
                {
                    rect = new RectangleF(weightB2, weightA4, label.width - weightA1 - weightB2, label.height - weightB3 - weightA4);
                }
                else if (angle == 90)
                {
                    rect = new RectangleF(weightA4, weightA1, label.height - weightB3 - weightA4, label.width - weightA1 - weightB2);
                }
                else if (angle == 270)
                {
                    rect = new RectangleF(weightB3, weightB2, label.height - weightB3 - weightA4, label.width - weightA1 - weightB2);

                }
                Graphics innerGraphics = Graphics.FromImage(imageH);
                innerGraphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

                Font font = style.getKDFont();
                using (font = FontFactory(label, info, font, rect, 1))
                {
                    StringFormat format = RenderUtil.GetStringFormat(style);
                    Color fontColor = style.getFontColor();
                    using (Brush foreBrush = new SolidBrush(fontColor))
                    {
                        if (style.isWrapText())
                        {
                            format.FormatFlags = StringFormatFlags.FitBlackBox;
                            innerGraphics.DrawString(label.Text, font, foreBrush, rect, format);
                        }
                        else
                        {
                            innerGraphics.DrawString(label.Text, font, foreBrush, rect, format);
                        }

                    }
                }
                // Turns the drawn pixels by the label's angle. Rotating by 90 or 270 restores the
                // label's own width-by-height shape.
                if (angle == 90)
                {
                    imageH.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
                else if (angle == 180)
                {
                    imageH.RotateFlip(RotateFlipType.Rotate180FlipNone);
                }
                else if (angle == 270)
                {
                    imageH.RotateFlip(RotateFlipType.Rotate270FlipNone);
                }
                // Scales to the label's size, which also absorbs the int truncation of width and
                // height made earlier.
                Bitmap zoomImage = (Bitmap)ImageUtil.GetZoomImage(imageH, new SizeF(news.width, news.height));
                news.setImage(zoomImage);
            }
            // The replacement cell takes the label's style, so the parent border logic in
            // paintChildren sees the same style.
            news.style = label.style;
            return news;
        }

        /// <summary>
        /// 根据label计算font
        /// </summary>
        /// <param name="label"></param>
        /// <param name="info"></param>
        /// <param name="font"></param>
        /// <param name="rect"></param>
        /// <param name="mul"></param>
        /// <returns></returns>
        private Font FontFactory(LabelCell label, PainterInfo info, Font font, RectangleF rect, int mul)
        {
            // Returns a new Font of the given face at size times mul, shrunk to fit rect when the
            // style asks for it. Both callers pass 1 for mul.
            Style style = label.style;
            var font2 = new Font(font.Name, font.Size * mul, font.Style);
            Font newFont = null;
            StringFormat format = RenderUtil.GetStringFormat(style);
            // Wrap plus shrink uses a wrapping measurer; shrink alone uses a single-line measurer.
            // Without shrink the scaled copy is returned unchanged.
            if (style.isWrapText() && style.isShrinkText())
            {
                /**
                 * 如果换行，则计算出换行后的字体
                 */
                String labelText = label.Text;
                if (!string.IsNullOrWhiteSpace(label.Text))
                {
                    // The pattern matches a backslash followed by r, as literal text. It strips
                    // those pairs and appends a newline, but only for the ComplexTextRenderer path
                    // below.
                    string reg = @"\\r";
                    labelText = Regex.Replace(label.Text, reg, "") + "\n";
                }
                           
                // The measurer is chosen by a per-control option read from StaticRes. A missing
                // option gives 0.
                int shrinkVersionOption = GetShrinkVersionOption(info.StaticRes, label);

                var fontMeasuer = FontMeasurerFactory.GetShrinkAndWrapMeasurer(shrinkVersionOption);
                // When the factory returns no measurer for the option, the older
                // ComplexTextRenderer calculation is used instead.
                if (fontMeasuer == null)
                {
                    var renderer = new ComplexTextRenderer();
                    newFont = renderer.GetCalcFont(rect, labelText, style);

                }
                else
                {
                    // The measurer gets the label's original text, not the cleaned labelText.
                    newFont = fontMeasuer.MeasureFont(label.Text, font2, rect);

                }

            }
            /*计算单行标签的缩小*/
            else if (style.isShrinkText())
            {
                // Same per-control option as the wrap branch, but used to pick a single-line
                // shrink measurer.
                int shrinkVersionOption = GetShrinkVersionOption(info.StaticRes, label);
                var fontMeasuer = FontMeasurerFactory.GetShrinkMeasurer(shrinkVersionOption);
                if (fontMeasuer == null)
                {
                    // The fallback measures with the label's StringFormat, so alignment and
                    // trimming affect the resulting size.
                    newFont = AdjustHeightRenderer.CalcShrinkTextFont(rect, label.Text, font2, format);

                }
                else
                {
                    newFont = fontMeasuer.MeasureFont(label.Text, font2, rect);

                }
            }
            //两种情况都要放弃原来的font
            if (newFont != null)
            {
                // A null result from any measurer keeps the scaled copy of the original font.
                font2 = newFont;
            }
            return font2;
        }
        /// <summary>
        /// 兼容这个参数
        /// </summary>
        /// <param name="staticResource"></param>
        /// <param name="painter"></param>
        /// <returns></returns>
        private int GetShrinkVersionOption(StaticResource staticResource, IPainter painter)
        {
            // Reads the shrink option stored under the painter's ControlKey. With no static
            // resource, or a value Object2Int cannot convert, it returns 0.
            if (staticResource == null)
                return 0;
            var val = staticResource.GetProperty(painter.ControlKey,
                ShrinkVersionProperty.Instance().PropKey);
            return ObjectUtils.Object2Int(val, 0);
        }
        #region 导出下划线边框
        /// <summary>
        /// Loads the line style, pen style and colour of one border side into the shared fields and
        /// reports whether that side has a border. When it returns false, the pen and colour fields
        /// keep their previous values.
        /// </summary>
        bool initDrawStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style, Position pos)
        {
            bool work = false;
            _lineStyle = style.getBorderLineStyle(pos);
            Border b = style.getBorder(pos);
            if (!_lineStyle.isNullBorder())
            {
                _penStyle = style.getBorderPenStyle(pos);
                // In black-and-white mode every border colour except white is forced to black;
                // white borders stay white.
                _lineColor = style.getBorderColor(pos);

                // 是否黑白打印
                if (isBlackWhite())
                    if (!Color.White.Equals(_lineColor))
                        _lineColor = Color.Black;
                work = true;
            }
            return work;
        }
        /// <summary>
        /// 绘制下划线边框
        /// </summary>
        /// <param name="style"></param>
        /// <param name="g"></param>
        /// <param name="points"></param>
        private void drawBorder(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style, Graphics g, PointF[] points)
        {
            // Draws the four border lines around the quadrilateral given in points, ordered
            // left-top, right-top, right-bottom, left-bottom. Each line is extended across the
            // adjacent borders so the corners close.
            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Border left = style.getBorder(Position.LEFT);
            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Border right = style.getBorder(Position.RIGHT);
            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Border top = style.getBorder(Position.TOP);
            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Border bottom = style.getBorder(Position.BOTTOM);

            // These weights set how far each line is extended past a corner. The pen width itself
            // comes from getWidth on each side.
            int leftBorderWidth = left.getLineStyle().getWeightB();
            int rightBorderWidth = right.getLineStyle().getWeightA();
            int topBorderWidth = top.getLineStyle().getWeightA();
            int bottomBorderWidth = bottom.getLineStyle().getWeightB();

            // The corner order matters: LabelToImage builds points in exactly this sequence.
            PointF lt = points[0];
            PointF rt = points[1];
            PointF rb = points[2];
            PointF lb = points[3];

            int width = 0;
            PointF start, end;

            // Each side is drawn only if initDrawStyle reports a border, and the pen must be
            // created right after that call so it uses that side's colour and dash.
            if (initDrawStyle(style, Position.LEFT))
            {
                width = left.getLineStyle().getWidth();

                start = new PointF(lt.X, lt.Y);
                end = new PointF(lb.X, lb.Y);
                if (style.hasBorder(Position.TOP))
                {
                    start = new PointF(start.X, start.Y - topBorderWidth);
                }
                if (style.hasBorder(Position.BOTTOM))
                {
                    end = new PointF(end.X, end.Y + bottomBorderWidth);
                }
                using (Pen p = new Pen(_lineColor))
                {
                    PenStyle.SetPenStyle(_penStyle, p);
                    p.Width = width;
                    g.DrawLine(p, start, end);
                }
            }

            if (initDrawStyle(style, Position.RIGHT))
            {
                width = right.getLineStyle().getWidth();

                start = new PointF(rt.X, rt.Y);
                end = new PointF(rb.X, rb.Y);
                if (style.hasBorder(Position.TOP))
                {
                    start = new PointF(start.X, start.Y - topBorderWidth);
                }
                if (style.hasBorder(Position.BOTTOM))
                {
                    end = new PointF(end.X, end.Y + bottomBorderWidth);
                }
                using (Pen p = new Pen(_lineColor))
                {
                    PenStyle.SetPenStyle(_penStyle, p);
                    p.Width = width;
                    g.DrawLine(p, start, end);
                }
            }

            // Horizontal lines are lengthened by the left and right weights, mirroring the
            // vertical case.
            if (initDrawStyle(style, Position.TOP))
            {
                width = top.getLineStyle().getWidth();

                start = new PointF(lt.X, lt.Y);
                end = new PointF(rt.X, rt.Y);
                if (style.hasBorder(Position.LEFT))
                {
                    start = new PointF(start.X - leftBorderWidth, start.Y);
                }
                if (style.hasBorder(Position.RIGHT))
                {
                    end = new PointF(end.X + rightBorderWidth, end.Y);
                }
                using (Pen p = new Pen(_lineColor))
                {
                    PenStyle.SetPenStyle(_penStyle, p);
                    p.Width = width;
                    g.DrawLine(p, start, end);
                }
            }

            if (initDrawStyle(style, Position.BOTTOM))
            {
                width = bottom.getLineStyle().getWidth();

                // The bottom line runs from right to left, so the right extension adds to start
                // and the left extension subtracts from end.
                start = new PointF(rb.X, rb.Y);
                end = new PointF(lb.X, lb.Y);
                if (style.hasBorder(Position.RIGHT))
                {
                    start = new PointF(start.X + rightBorderWidth, start.Y);
                }
                if (style.hasBorder(Position.LEFT))
                {
                    end = new PointF(end.X - leftBorderWidth, end.Y);
                }
                using (Pen p = new Pen(_lineColor))
                {
                    PenStyle.SetPenStyle(_penStyle, p);
                    p.Width = width;
                    g.DrawLine(p, start, end);
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Paints one child with the shared Graphics and PainterInfo. An exception from the child
        /// ends only that child's drawing; later siblings are still painted.
        /// </summary>
        protected virtual void paintChild(Graphics g, IPainter child, PainterInfo info)
        {
            try
            {
                child.painting(g, info);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (g != null)
                    g = null;
            }
        }



        /// <summary>
        /// Setting a view uninstalls the previous view from this painter before installing the new
        /// one. Assigning null only uninstalls.
        /// </summary>
        public BasicPainterView PainterView
        {
            set
            {
                // The old view must be uninstalled first, so a view is never installed twice on
                // the same painter.
                if (painterView != null)
                {
                    painterView.UninstallView(this);
                }
                painterView = value;
                if (painterView != null)
                {
                    painterView.InstallView(this);
                }
            }
            get { return painterView; }
        }

        /// <summary>
        /// The same field LabelToImage reads through label.style; paintChildren also passes it to
        /// GetParentBorderProperty.
        /// </summary>
        public Style Style
        {
            set { style = value; }
            get { return style; }
        }
        #region 其他方法

        /// <summary>
        /// Child management does nothing here; containers override these methods. paintChildren
        /// reads childrenMap directly, not through them.
        /// </summary>
        public virtual void removePainter(IPainter painter)
        {
        }

        public virtual void addPainter(IPainter painter)
        {
        }

        public virtual void addPainter(IPainter painter, int layer)
        {
        }

        /// <summary>
        /// Returns null, not an empty list, for painters that do not override it.
        /// </summary>
        public virtual IList getAllPainter()
        {
            return null;
        }

        /// <summary>
        /// 设置绘制器的坐标
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        public virtual void setPainterLocation(float x, float y)
        {
            // Only updates the stored coordinates. The painter is moved the next time it is
            // painted, through the offsets applied by its parent.
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// 获取绘制器的坐标
        /// </summary>
        /// <returns></returns>
        public virtual PointF getPainterLocation()
        {
            return new PointF(x, y);
        }

        /// <summary>
        /// 设置绘制器的尺寸
        /// </summary>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        public virtual void setPainterSize(float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// 获取绘制器的尺寸
        /// </summary>
        /// <returns></returns>
        public virtual SizeF getPainterSize()
        {
            // SizeF is a value type, so the caller gets a copy and changing it does not resize the
            // painter.
            if (papinterSize == SizeF.Empty)
            {
                papinterSize = new SizeF(width, height);
            }
            papinterSize.Width = width;
            papinterSize.Height = height;
            return papinterSize;
        }

        /// <summary>
        /// 获取绘制器的IPointF数据,返回绘制器的坐标和尺寸
        /// </summary>
        /// <returns></returns>
        public virtual RectangleF getPainterBounds()
        {
            // Returns the stored position and size as they are, even when zero or negative.
            return new RectangleF(x, y, width, height);
        }

        /// <summary>
        /// 按照给定矩形绘制坐标和尺寸
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        public virtual void setPainterBounds(float x, float y, float width, float height)
        {
            setPainterLocation(x, y);
            setPainterSize(width, height);
        }

        /// <summary>
        /// 设置绘制器的坐标和尺寸
        /// </summary>
        /// <param name="rect"></param>
        public virtual void setPainterBounds(RectangleF rect)
        {
            // An all-zero rectangle equals RectangleF.Empty and is ignored, so this overload
            // cannot set the bounds to zero; the four-argument overload can.
            if (rect != RectangleF.Empty)
            {
                setPainterLocation(rect.X, rect.Y);
                setPainterSize(rect.Width, rect.Height);
            }
        }
        #endregion
        #endregion
        /**
	* @return Returns the PainterKey.
	*/
        public String PainterKey
        {
            get { return painterKey; }
            set { painterKey = value; }
        }

        /**
	 * 设置绘制器的背景
	 * @param color 背景颜色
	 */
        public virtual void setBackGround(Color color)
        {
            backGround = color;
        }

        /**
         * @return 当前的背景颜色
         */
        public virtual Color GetBackGround()
        {
            return backGround;
        }

        /**
        * @return Returns the Extend.
        */
        public virtual float getPainterExtend()
        {
            // Initialised from DEFAULT_EXTEND and changed only through setPainterExtend.
            return extend;
        }
        /**
         * @param extend The Extend to set.
         */
        public virtual void setPainterExtend(float extend)
        {
            this.extend = extend;
        }


        /**
        * 获取绘制器信息
        *
        * @return the painterInfo
        */
        public virtual PainterInfo getPainterInfo()
        {
            // Stored separately from the PainterInfo passed into painting; the painting methods
            // here use the argument, not this field.
            return painterInfo;
        }

        /**
         * 设置绘制器信息
         *
         * @param printPainterInfo the painterInfo to set
         */
        public virtual void setPainterInfo(PainterInfo printPainterInfo)
        {
            this.painterInfo = printPainterInfo;
        }

        /**
         * 获取父容器
         *
         * @return the parent
         */
        public virtual IPainter getParent()
        {
            return parent;
        }

        /**
         * 设置父容器
         *
         * @param parent the parent to set
         */
        public virtual void setParent(IPainter parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// When a parent is set, the answer comes from the parent and this painter's own flag is
        /// ignored. Only a painter with no parent returns its own flag.
        /// </summary>
        public virtual bool isEditable()
        {
            IPainter owner = getParent();
            if (owner != null)
            {
                return owner.isEditable();
            }
            return editable;
        }

        public virtual void setEditable(bool isEditable)
        {
            this.editable = isEditable;
        }


        public virtual float getX()
        {
            return x;
        }

        public virtual void setX(float x)
        {
            this.x = x;
        }

        public virtual float getY()
        {
            return y;
        }

        public virtual void setY(float y)
        {
            this.y = y;
        }

        public virtual float getWidth()
        {
            return width;
        }

        public virtual void setWidth(float width)
        {
            this.width = width;
        }

        public virtual float getHeight()
        {
            return height;
        }

        public virtual void setHeight(float height)
        {
            this.height = height;
        }

        /// <summary>
        /// Holds any object, returned as is by getUserObject.
        /// </summary>
        public virtual void setUserObject(Object o)
        {
            userObject = o;
        }

        public virtual Object getUserObject()
        {
            return userObject;
        }

      

        /// <summary>
        /// Read by initDrawStyle when drawing borders for rotated labels; it is set per painter and
        /// not inherited from the parent.
        /// </summary>
        public virtual void setBlackWhite(bool isBlackwhite)
        {
            this._isBlackWhite = isBlackwhite;
        }

        public virtual bool isBlackWhite()
        {
            return this._isBlackWhite;
        }

        /// <summary>
        /// 是否导出Pdf文件时，打印时是否同步进行拉伸处理
        /// </summary>
        public bool IsUseStretchInPdfExport
        {
            get { return _IsUseStretchInPdfExport; }
            set { _IsUseStretchInPdfExport = value; }
        }

        /// <summary>
        /// 控件的唯一标识
        /// </summary>
        public string ControlKey
        {
            get { return _ControlKey; }
            set { _ControlKey = value; }
        }

        /// <summary>
        /// 当前套打实例打印单据的页码,序号从0开始.
        /// <remarks>例如：AllNotePageIdx=3，CurPrintInstanceNotePageIdx=1，打印到第2张发票的时候，此时第1页所对应的控件中的_allNotePageIdx和_CurPrintInstanceNotePageIdx就分别等于3(,或者大于等于1)和1</remarks>
        /// </summary>
        public int CurPrintInstanceNotePageIdx
        {
            get { return _CurPrintInstanceNotePageIdx; }
            set { _CurPrintInstanceNotePageIdx = value; }
        }

        /// <summary>
        /// 套打实例已经打印的总单据页数，序号从0开始
        /// <remarks>当AllNotePageIdx=0时代表只打印一张单据即未进行套打处理，>=1时代表进行了套打处理，比如AllNotePageIdx=3代表此次总共打印了4张套打单据，而且还不是分页预览造成的，是当前打印请求打印了4张套打单据</remarks>
        /// </summary>
        public int AllNotePageIdx
        {
            get { return _AllNotePageIdx; }
            set { _AllNotePageIdx = value; }

        }

        /// <summary>
        /// 是否首页
        /// </summary>
        public bool IsFirstNotePage
        {
            get { return this.isFirstNotePage; }
            set { this.isFirstNotePage = value; }
        }

        /// <summary>
        /// 是否尾页
        /// </summary>
        public bool IsLastNotePage
        {
            get { return this.isLastNotePage; }
            set { this.isLastNotePage = value; }
        }

        /// <summary>
        /// 父控件边框属性
        /// </summary>
        public ParentBorderProperty ParentBorderProperty
        {
            get { return _ParentBorderProperty; }
            set { _ParentBorderProperty = value; }
        }

        /// <summary>
        /// 获取一个父容器的边框属性 
        /// </summary>
        /// <param name="painter">取得边框属性的控件</param>
        /// <param name="style">样式</param>
        /// <returns></returns>
        private ParentBorderProperty GetParentBorderProperty(IPainter painter, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style)
        {
            // Describes this painter's borders for a child. It covers which sides exist, the
            // width, colour and dash pattern of each side, and an optional bold extension. Any
            // exception is logged and null is returned.
            try
            {
                if (style == null) return null;
                LineStyle borderStyle = null;
                DevExpress.XtraPrinting.BorderSide borderSide = 0;
                int width = 0;
                Color color = Color.Empty;

                borderStyle = style.getBorderLineStyle(Position.LEFT);
                // These per-side arrays use index 0 for left, 1 for top, 2 for right and 3 for
                // bottom. A side with no border keeps width 0 and null strings.
                int[] borderWidthArray = new int[4];
                bool isBold = false;
                bool isLeftBold = false;
                int splitBoldSize = 0;
                string[] strokeColorArray = new string[4];
                string[] StrokeDashArray = new string[4];
                // Only an R1PLabelCell with IsBold adds SplitBoldSize, to the left width when
                // IsLeftBold and to the right width otherwise.
                if (painter is LabelCell && painter is R1PLabelCell)
                {
                    var label = painter as R1PLabelCell;
                    if (label.IsBold)
                    {
                        isBold = true;
                        isLeftBold = label.IsLeftBold;
                        splitBoldSize = label.SplitBoldSize;
                    }
                }
                // A side counts as present when its line style is neither null nor
                // LineStyle.NULL_LINE; each present side adds its flag to borderSide.
                if (borderStyle != null && borderStyle != LineStyle.NULL_LINE)
                {
                    borderSide = DevExpress.XtraPrinting.BorderSide.Left;
                    width = style.getBorderLineStyle(Position.LEFT).getWidth();
                    color = style.getBorderColor(Position.LEFT);
                    bool blackAndWhite = false;
                    strokeColorArray[0] = CommonUtil.GetColorARGBValue(color);
                    PenStyle lineType = style.getBorderPenStyle(Position.LEFT);
                    if (lineType != null)
                    {
                        // A dash string is recorded only when the pen style has a name other than
                        // Solid. Solid or unnamed pens leave the entry null.
                        if (!StringUtils.IsEmpty(lineType.getName()) && !("Solid").Equals(lineType.getName()))
                        {
                            string dashStringWithoutSplit = lineType.getDashStringWithSplit();
                            StrokeDashArray[0] = dashStringWithoutSplit;

                        }
                    }
                  
                    borderWidthArray[0] = width;
                    // For example, a left width of 1 with SplitBoldSize 2 on a left-bold label
                    // records 3.
                    if (isBold && isLeftBold) borderWidthArray[0] = width + splitBoldSize;
                }
                borderStyle = style.getBorderLineStyle(Position.TOP);
                if (borderStyle != null && borderStyle != LineStyle.NULL_LINE)
                {
                    borderSide |= DevExpress.XtraPrinting.BorderSide.Top;
                    width = style.getBorderLineStyle(Position.TOP).getWidth();
                    color = style.getBorderColor(Position.TOP);
                    bool blackAndWhite = false;
                    strokeColorArray[1] =CommonUtil.GetColorARGBValue(color);
                    PenStyle lineType = style.getBorderPenStyle(Position.TOP);
                    if (lineType != null)
                    {
                        if (!StringUtils.IsEmpty(lineType.getName()) && !("Solid").Equals(lineType.getName()))
                        {
                            string dashStringWithoutSplit = lineType.getDashStringWithSplit();
                            StrokeDashArray[1] = dashStringWithoutSplit;
                        }
                    }
                   
                    borderWidthArray[1] = width;
                }

                borderStyle = style.getBorderLineStyle(Position.RIGHT);
                if (borderStyle != null && borderStyle != LineStyle.NULL_LINE)
                {
                    borderSide |= DevExpress.XtraPrinting.BorderSide.Right;
                    width = style.getBorderLineStyle(Position.RIGHT).getWidth();
                    color = style.getBorderColor(Position.RIGHT);
                    bool blackAndWhite = false;
                    strokeColorArray[2] = CommonUtil.GetColorARGBValue(color);
                    PenStyle lineType = style.getBorderPenStyle(Position.RIGHT);
                    if (lineType != null)
                    {
                        if (!StringUtils.IsEmpty(lineType.getName()) && !("Solid").Equals(lineType.getName()))
                        {
                            string dashStringWithoutSplit = lineType.getDashStringWithSplit();
                            StrokeDashArray[2] = dashStringWithoutSplit;
                        }
                    }
                   
                    borderWidthArray[2] = width;
                    // The right side receives the bold extension only when the label is bold and
                    // not left-bold.
                    if (isBold && !isLeftBold) borderWidthArray[2] = width + splitBoldSize;
                }

                borderStyle = style.getBorderLineStyle(Position.BOTTOM);
                if (borderStyle != null && borderStyle != LineStyle.NULL_LINE)
                {
                    borderSide |= DevExpress.XtraPrinting.BorderSide.Bottom;
                    width = style.getBorderLineStyle(Position.BOTTOM).getWidth();
                    color = style.getBorderColor(Position.BOTTOM);
                    bool blackAndWhite = false;
                    strokeColorArray[3] =CommonUtil.GetColorARGBValue(color);
                    PenStyle lineType = style.getBorderPenStyle(Position.BOTTOM);
                    if (lineType != null)
                    {
                        if (!StringUtils.IsEmpty(lineType.getName()) && !("Solid").Equals(lineType.getName()))
                        {
                            string dashStringWithoutSplit = lineType.getDashStringWithSplit();
                            StrokeDashArray[3] = dashStringWithoutSplit;
                        }
                    }
                   
                    borderWidthArray[3] = width;
                }
                // BorderColor and BorderWidth come from the last present side, checked in the
                // order left, top, right, bottom. Bold extensions appear only in the array.
                // String.Join writes null entries as empty, so missing sides show as empty fields
                // between the separators.
                return new ParentBorderProperty()
                {
                    BorderColor = color,
                    BorderWidth = width,
                    ParentBorderWidthArray = borderWidthArray,
                    Sides = borderSide,
                    StrokeDashArray = String.Join("|", StrokeDashArray),
                    StrokeColorArray = String.Join(",", strokeColorArray)
                };
            }
            catch(Exception ex)
            {
                // Failures are logged and reported as null, and paintChildren passes that null on
                // to the child.
                Logger.Error("NotePrint", "Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.GetParentBorderProperty.GetParentBorderProperty", ex);
                return null;
            }
        }

        public bool IsHorizontalFill { get => _IsHorizontalFill; set => _IsHorizontalFill = value; }
        public bool IsVerticalFill { get => _IsVerticalFill; set => _IsVerticalFill = value; }
        public string TemplateId { get => _TemplateId; set => _TemplateId = value; }
    }
}
