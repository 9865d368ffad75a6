/*
 * Represents one axis-aligned stroke segment in points, which PageInfo builds and then grows by
 * merging neighbouring segments in the same row or column. The getters reduce the segment to one
 * axis: the start and end along its direction, and the position across it. Merge widens the
 * segment in place when another range touches or overlaps it, optionally within a tolerance, and
 * keeps Length in step with the new ends.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model.Params;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using System;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    class Line
    {
        public LineType LineType { get; private set; }
        public Direction LineDirection { get; private set; }
        public Location StartLocation { get; private set; }
        public Location EndLocation { get; private set; }
        public double Length { get; private set; }

        public double Thickness { get; private set; }
        public ARGB ARGB { get; private set; }

        internal double[] DashPattern { get; private set; }

        /// <summary>
        /// Thickness stays 0, ARGB keeps its default and DashPattern stays null until the setters
        /// run, as they do in PageInfo.AddToLineCollection.
        /// </summary>
        public Line()
        {
            this.LineType = LineType.Solid;
            this.LineDirection = Direction.Horizontal;
            this.StartLocation = new Location(0, 0);
            this.EndLocation = new Location(0, 0);
            this.Length = 0;
        }
        /// <summary>
        /// Always Solid with no dash pattern. Length is taken as given and is not derived from the
        /// two locations.
        /// </summary>
        public Line(Direction direction, Location startLocation, Location endLocation, double length, double thickness, ARGB argb)
        {
            this.LineType = LineType.Solid;
            this.LineDirection = direction;
            this.StartLocation = startLocation;
            this.EndLocation = endLocation;
            this.Length = length;
            this.Thickness = thickness;
            this.ARGB = argb;
        }
        internal void SetLineType(LineType lineType)
        {
            this.LineType = lineType;
        }
        internal void SetDirection(Direction direction)
        {
            this.LineDirection = direction;
        }
        internal void SetStartLocation(Location location)
        {
            this.StartLocation = location;
        }
        internal void SetEndLocation(Location location)
        {
            this.EndLocation = location;
        }
        internal void SetLength(double length)
        {
            this.Length = length;
        }
        internal void SetThickness(double thickness)
        {
            this.Thickness = thickness;
        }
        internal void SetARGB(ARGB argb)
        {
            this.ARGB = argb;
        }
        internal void SetDashPattern(double[] dash)
        {
            this.DashPattern = dash;
        }
        internal double GetStartVal()
        {
            if (this.LineDirection == Direction.Horizontal)
            {
                return this.StartLocation.X;
            }
            return this.StartLocation.Y;
        }
        internal double GetEndVal()
        {
            if (this.LineDirection == Direction.Horizontal)
            {
                return this.EndLocation.X;
            }
            return this.EndLocation.Y;
        }
        /// <summary>
        /// The cross-axis coordinate: Y for a horizontal line and X for a vertical one, read from
        /// the start location only.
        /// </summary>
        internal double GetPostionVal()
        {
            if (this.LineDirection == Direction.Horizontal)
            {
                return this.StartLocation.Y;
            }
            return this.StartLocation.X;
        }
        /// <summary>
        /// Uses zero tolerance, so only ranges that touch or overlap are merged. Position,
        /// thickness and colour are not compared, so callers pass lines from the same key group.
        /// </summary>
        internal bool Merge(Line line)
        {
            return Merge(line.LineDirection, line.GetStartVal(), line.GetEndVal(), 0);

        }
        /// <summary>
        /// Merges when either end of the incoming range falls inside this range, widened by
        /// offsetVal on both sides. Example: this line spans 10..20 with offset 2 and the incoming
        /// range is 21..30; 21 lies in 8..22, so the line becomes 10..30 with Length 20. The
        /// direction argument, not LineDirection, chooses which coordinate is rewritten.
        /// </summary>
        internal bool Merge(Direction direction, double startVal, double endVal, double offsetVal)
        {
            var pr1Start = this.GetStartVal();
            var pr1End = this.GetEndVal();

            var portStart = pr1Start - offsetVal <= startVal && startVal <= pr1End + offsetVal;
            var portEnd = pr1Start - offsetVal <= endVal  && endVal <= pr1End + offsetVal;


            if (portStart || portEnd)
            {
                var newStart = Math.Min(pr1Start, startVal);
                var newEnd = Math.Max(pr1End, endVal);
                if (direction == Direction.Horizontal)
                {
                    this.StartLocation.SetX(newStart);
                    this.EndLocation.SetX(newEnd);
                    // If the two ends sit at different cross positions, both are set to the larger
                    // one so that the line stays straight.
                    if (this.StartLocation.Y != this.EndLocation.Y)
                    {
                        var pos = Math.Max(this.StartLocation.Y, this.EndLocation.Y);
                        this.StartLocation.SetY(pos);
                        this.EndLocation.SetY(pos);

                    }
                }
                else
                {
                    this.StartLocation.SetY(newStart);
                    this.EndLocation.SetY(newEnd);
                    if (this.StartLocation.X != this.EndLocation.X)
                    {
                        var pos = Math.Max(this.StartLocation.X, this.EndLocation.X);
                        this.StartLocation.SetX(pos);
                        this.EndLocation.SetX(pos);

                    }
                }

                this.Length = (newEnd - newStart).ToFixed(4);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Doubles are formatted with the current culture.
        /// </summary>
        public override string ToString()
        {
            return $"{LineType.ToString()}|{LineDirection.ToString()}|({StartLocation.X.ToString()},{StartLocation.Y.ToString()})|({EndLocation.X.ToString()},{EndLocation.Y.ToString()})|{Length.ToString()}|{Thickness.ToString()}|{ARGB.ToString()}";
        }
    }

}
