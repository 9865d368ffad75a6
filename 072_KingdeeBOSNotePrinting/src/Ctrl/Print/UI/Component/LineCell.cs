/*
 * Describes a line by its two end points and a colour, and setLine derives the painter bounds from
 * those points, so the cell's rectangle covers the line for placement among other painters.
 * LineCellView draws it.
 */
using System;
using System.Drawing;


namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{

    public class LineCell : PainterCell
    {

        protected float x1;
        protected float y1;
        protected float x2;
        protected float y2;

        /// <summary>
        /// Holds default(Color), which equals Color.Empty, until setColor is called.
        /// </summary>
        protected System.Drawing.Color color;
        /// <summary>
        /// Set only by the five-argument constructor and read back through isUseInt.
        /// </summary>
        private bool isuseInt = false;
        public LineCell()
        {
        }

        public LineCell(float x1, float y1, float x2, float y2)
        {
            setLine(x1, y1, x2, y2);
        }
        public LineCell(float x1, float y1, float x2, float y2, bool isUseInt)
        {
            this.isuseInt = isUseInt;
            setLine(x1, y1, x2, y2);
        }

        public void setLine(float x1, float y1, float x2, float y2)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;

            // The bounds start at the smaller coordinate of each pair, as chosen by the two checks
            // below. Example: (10,20) to (40,20) gives width |40-10+1| = 31 and height |20-20+1| =
            // 1, so the bounds are (10,20,31,1).
            float x = x1;
            float y = y1;
            //宽度和高度都加1，才能将线条完全包括在内。
            //否则线条能够划出四周，不能保证和其他对象几何重合
            float width = Math.Abs(x2 - x1 + 1);
            float height = Math.Abs(y2 - y1 + 1);

            if (x1 > x2)
                x = x2;
            if (y1 > y2)
                y = y2;

            setPainterBounds(x, y, width, height);

        }

        public void setColor(System.Drawing.Color color)
        {
            this.color = color;
        }

        public Color getColor()
        {
            return color;
        }

        public override void UpdateView()
        {
            PainterView = Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View.LineCellView.createPainterView();
        }

        public float getX1()
        {
            return x1;
        }
        public float getY1()
        {
            return y1;
        }
        public float getX2()
        {
            return x2;
        }
        public float getY2()
        {
            return y2;
        }

        /// <summary>
        /// 是否是int型转换
        /// </summary>
        /// <returns></returns>
        public bool isUseInt()
        {
            return isuseInt;
        }

    }
}
