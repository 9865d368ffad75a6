/*
 * A span along one ruler axis, stored as start and end coordinates. The factories take a
 * rectangle's extent on one axis: for example, X 10 and Width 30 give a horizontal mark from 10 to
 * 40, and createVertical uses Y and Height the same way.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler
{
    public class RulerMark
    {
        int _start;
        int _end;

        public int Start
        {
            get { return _start; }
            set { _start = value; }
        }

        public int End
        {
            get { return _end; }
            set { _end = value; }
        }

        public RulerMark(int v1, int v2)
        {
            _start = v1;
            _end = v2;
        }

        public static RulerMark createHorizontal(Rectangle rect)
        {
            return new RulerMark(rect.X, rect.X + rect.Width);
        }

        public static RulerMark createVertical(Rectangle rect)
        {
            return new RulerMark(rect.Y, rect.Y + rect.Height);
        }
    }
}
