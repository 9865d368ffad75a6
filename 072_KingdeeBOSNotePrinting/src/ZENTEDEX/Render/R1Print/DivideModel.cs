/*
 * Holds the style for the separator lines of character-split cells and turns it into GDI+ pens.
 * Thousands, decimal and other separators share one lazily built StyleAttributes, with Position
 * LEFT, RIGHT and TOP used only as slots for them. DivideCharacterRenderer reads the colour from
 * the same slot it takes the pen from. Each Get*Stroke call returns a new Pen that the caller must
 * dispose.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using DevExpress.XtraPrinting;
using System.Drawing.Drawing2D;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print
{
    /// <summary>
    /// 说明：逐格绘制数值的边框处理
    /// </summary>
    public class DivideModel
    {

        #region 属性

        /// <summary>
        /// Built on the first getSSA call; every setter goes through getSSA, so all of them act on
        /// this one object.
        /// </summary>
        private StyleAttributes _diVideModified = null;
        private bool _isShowLine;

        /// <summary>
        /// 3位小数分割线是否加粗
        /// </summary>
        public bool IsBoldSplitLine { get; set; }

        /// <summary>
        /// 加粗的分割线指定位置
        /// </summary>
        public string SplitBoldLines { get; set; }

        /// <summary>
        /// 加粗分割线的大小
        /// </summary>
        public int LineBoldSize { get; set; }

        /// <summary>
        /// 控制是否要显示分割线的标识
        /// </summary>
        public bool IsShowLine
        {
            get
            {
                return _isShowLine;
            }
            set
            {
                _isShowLine = value;
            }
        }

        #endregion

        public DivideModel()
        {
            // No separators are drawn until a caller sets IsShowLine.
            this._isShowLine = false;
        }

        #region 分割线样式获取方法

        /// <summary>
        /// The slots are fixed as thousands LEFT, decimal RIGHT and other TOP; the Position is a
        /// lookup key, not where the line is drawn, because the renderer always draws vertical
        /// lines.
        /// </summary>
        public Position ShowThousandLine()
        {
            return Position.LEFT;
        }

        public Pen GetThousandStroke()
        {
            return this.GetStroke(Position.LEFT);
        }

        public Position ShowDecimalLine()
        {
            return Position.RIGHT;
        }

        public Pen GetDecimalStroke()
        {
            return this.GetStroke(Position.RIGHT);
        }

        public Position ShowOtherLine()
        {
            return Position.TOP;
        }

        public Pen GetOtherStroke()
        {
            return this.GetStroke(Position.TOP);
        }

        /// <summary>
        /// On first build every slot gets Styles.getDefaultSSA, and the thousands and decimal slots
        /// then get DOUBLE_LINE_A, which GetLineWidth maps to twice the base width.
        /// </summary>
        public StyleAttributes getSSA()
        {
            if (this._diVideModified == null)
            {
                this._diVideModified = Styles.getEmptySA();
                this._diVideModified.setBorder(ShowThousandLine(), Styles.getDefaultSSA());
                this._diVideModified.setBorderLineStyle(ShowThousandLine(), LineStyle.DOUBLE_LINE_A);
                this._diVideModified.setBorder(ShowDecimalLine(), Styles.getDefaultSSA());
                this._diVideModified.setBorderLineStyle(ShowDecimalLine(), LineStyle.DOUBLE_LINE_A);
                this._diVideModified.setBorder(ShowOtherLine(), Styles.getDefaultSSA());
            }

            return this._diVideModified;
        }

        /// <summary>
        /// Changes the line style, pen style and colour of one slot; GetStroke reads the slot on
        /// every call, so later pens pick up the change.
        /// </summary>
        public void SetLinesStyle(Position position, PenStyle penStyle, LineStyle lineStyle, Color color)
        {
            this.getSSA().setBorderLineStyle(position, lineStyle);
            this.getSSA().setBorderPenStyle(position, penStyle);
            this.getSSA().setBorderColor(position, color);
        }

        public void UpDataDivideLine(StyleAttributes ssa)
        {
            // The argument must be a ShareStyleAttributes, or the cast throws
            // InvalidCastException.
            this.getSSA().setBorder((ShareStyleAttributes)ssa);
        }

        #endregion

        #region 分割线参数

        /// <summary>
        /// Base line width, scaled by the multipliers in GetLineWidth; computed once from
        /// GraphicsDpi.Pixel when the class loads.
        /// </summary>
        private static float pixePerLom = GraphicsDpi.Pixel / 254.3F;

        /// <summary>
        /// DOUBLE_LINE_A and DOUBLE_LINE_B give 2, TRIGRAM_SOLID_LINE gives 3, WIDTH4 to WIDTH10
        /// give their own number, and any other style gives 1 times pixePerLom.
        /// </summary>
        private float GetLineWidth(LineStyle penStyle)
        {
            if (penStyle == LineStyle.DOUBLE_LINE_A || penStyle == LineStyle.DOUBLE_LINE_B)
            {
                return 2 * pixePerLom;
            }
            else if (penStyle == LineStyle.TRIGRAM_SOLID_LINE)
            {
                return 3 * pixePerLom;
            }
            else if (penStyle == LineStyle.WIDTH4)
            {
                return 4 * pixePerLom;
            }
            else if (penStyle == LineStyle.WIDTH5)
            {
                return 5 * pixePerLom;
            }
            else if (penStyle == LineStyle.WIDTH6)
            {
                return 6 * pixePerLom;
            }
            else if (penStyle == LineStyle.WIDTH7)
            {
                return 7 * pixePerLom;
            }
            else if (penStyle == LineStyle.WIDTH8)
            {
                return 8 * pixePerLom;
            }
            else if (penStyle == LineStyle.WIDTH9)
            {
                return 9 * pixePerLom;
            }
            else if (penStyle == LineStyle.WIDTH10)
            {
                return 10 * pixePerLom;
            }

            return pixePerLom;
        }

        private Pen GetStroke(Position position)
        {
            // The width is assigned after SetPenStyle in both branches, so GetLineWidth decides
            // the final width.
            Pen pen = new Pen(Color.Empty);
            float[] dashArray = this.getSSA().getBorderPenStyle(position).getDash();
            Style.PenStyle.SetPenStyle(this.getSSA().getBorderPenStyle(position), pen);
            // A null or empty dash array gives a plain solid pen. Otherwise the dash pattern is
            // applied with a round start cap, a square end cap and a fixed dash offset.
            if (dashArray == null || dashArray.Length == 0)
            {
                pen.Width = GetLineWidth(this.getSSA().getBorderLineStyle(position));
                return pen;
            }

            pen.Width = GetLineWidth(this.getSSA().getBorderLineStyle(position));
            pen.StartCap = LineCap.Round;
            pen.EndCap = LineCap.Square;
            pen.LineJoin = LineJoin.Miter;
            pen.DashPattern = dashArray;
            pen.DashOffset = 3;
            return pen;
        }

        #endregion
    }
}
