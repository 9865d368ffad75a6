/*
 * A mutable point with double X and Y that changes only through SetX and SetY. ToString writes it
 * as "(x,y)", so X 3 and Y 4 print "(3,4)".
 */
namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    internal class Location
    {
        public double X { get; private set; }
        public double Y { get; private set; }

        public Location(double x, double y)
        {
            X = x;
            Y = y;
        }

        public void SetX(double x)
        {
            X = x;
        }

        public void SetY(double y)
        {
            Y = y;
        }

        public override string ToString()
        {
            return string.Format("({0},{1})", X.ToString(), Y.ToString());
        }
    }
}
