/*
 * Holds one page's geometry, its styles, embedded base64 entries, border rectangles and named
 * per-side stroke overrides, and turns the borders into merged line segments for PDF drawing.
 * BorderToLines reads each border's style, applies any KDLine overrides found by name, converts
 * the rectangle from DIP to points and emits up to four edge segments through SetLine. SetLine
 * groups segments by type, thickness, direction, colour and position, and merges overlapping ones;
 * a final pass merges again and fills Lines. With the old-version fix enabled, CalcOffset snaps
 * nearby coordinates to ones already seen so that adjacent borders share edges.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model.Params;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Permissions;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    class PageInfo
    {
        public string Background { get; set; }

        public double Width { get; set; }
        public double Height { get; set; }

        public double Left { get; set; }
        public double Top { get; set; }

        /// <summary>
        /// Lookups in both dictionaries, and in the KDLine map, ignore case.
        /// </summary>
        public Dictionary<string, Style> StyleDic { get; set; }
        public Dictionary<string, Base64String> Base64StringDic { get; set; }
        /// <summary>
        /// BorderToLines may rewrite a border's Left, Top, Width and Height in place.
        /// </summary>
        internal List<Border> BorderList { get; private set; }
        /// <summary>
        /// The output of BorderToLines; it is cleared and rebuilt on every call.
        /// </summary>
        public List<Line> Lines { get; private set; }

        private Dictionary<string, KDLine> _kdLineDic { get; set; }

        public PageInfo()
        {
            StyleDic = new Dictionary<string, Style>(StringComparer.OrdinalIgnoreCase);
            Base64StringDic = new Dictionary<string, Base64String>(StringComparer.OrdinalIgnoreCase);
            BorderList = new List<Border>(8);
            Lines = new List<Line>(8);
            _kdLineDic = new Dictionary<string, KDLine>(StringComparer.OrdinalIgnoreCase);
        }
        /// <summary>
        /// The first style with a given key wins; later styles with the same key are ignored.
        /// </summary>
        internal void AddStyle(Style style)
        {
            //style.Key是唯一的，不能重复
            if (!StyleDic.ContainsKey(style.Key))
            {
                StyleDic[style.Key] = style;
            }
        }
        /// <summary>
        /// Unlike AddStyle, a later line with the same name replaces the earlier one. A null Name
        /// throws from the dictionary.
        /// </summary>
        internal void AddKDLine(KDLine line)
        {
            _kdLineDic[line.Name] = line;
        }
        /// <summary>
        /// Returns null when no line has that name, and BorderToLines relies on this to keep the
        /// style's own colour and thickness for that side.
        /// </summary>
        internal KDLine GetKDLine(string lineName)
        {
            KDLine line = null;
            if (_kdLineDic.ContainsKey(lineName))
            {
                line = _kdLineDic[lineName];
            }
            return line;
        }
        #region  将边框border转化为线条
        /// <summary>
        /// 边框border转化为线条
        /// </summary>
        internal void BorderToLines(PDFParam pdfParam)
        {

            // Cleared first so that a second call does not append duplicate lines.
            Lines.Clear();
            if (this.BorderList != null && this.BorderList.Count > 0)
            {
                // Keyed by the text built in SetLine; each list holds segments of one row or
                // column that share type, thickness, direction and colour.
                var lineDic = new Dictionary<string, List<Line>>(BorderList.Count);
                // Y values of horizontal edges and X values of vertical edges already used. They
                // are shared by all borders in this call, so later borders snap to earlier ones
                // and the order of BorderList matters.
                var hPosSet = new HashSet<double>();
                var vPosSet = new HashSet<double>();
                // The merge tolerance in points passed to SetLine: 0 normally, 2 with the
                // old-version fix, and recomputed per border further down.
                double offsetVal = 0;
                if (pdfParam.IsFixOldVersionBorder)
                {
                    offsetVal = 2d;
                }

                foreach (var border in this.BorderList)
                {

                    var borderStyle = this.GetStyle(border.TargetStyle);

                    // A border is drawn only when its style has a non-zero thickness and a colour.
                    // GetStyle returns an empty Style for an unknown key.
                    if (borderStyle.XBorderThickness == null)
                    {
                        continue;
                    }
                    if (borderStyle.XBorderThickness.IsZero())
                    {
                        continue;
                    }
                    if (borderStyle.BorderColor == null)
                    {
                        continue;
                    }
                    LineType lineTypeBottom = LineType.Solid;
                    LineType lineTypeTop = LineType.Solid;
                    LineType lineTypeRight = LineType.Solid;
                    LineType lineTypeLeft = LineType.Solid;

                    // The thickness is converted from DIP to points on a clone, and the per-side
                    // overrides below are set on that clone rather than on
                    // borderStyle.XBorderThickness.
                    Thickness thicknessClone = borderStyle.XBorderThickness.Clone();
                    thicknessClone.DIPToPoint();
                    ARGB bottomColor = borderStyle.BorderColor.Value;
                    ARGB rightColor = borderStyle.BorderColor.Value;
                    ARGB topColor = borderStyle.BorderColor.Value;
                    ARGB leftColor = borderStyle.BorderColor.Value;


                    double[] bottomDash = null;
                    double[] rightDash = null;
                    double[] topDash = null;
                    double[] leftDash = null;
                    #region  如果绘制了线条
                        // When IsDrawLine is set, each side may be overridden by a KDLine named
                        // after the border plus _left, _top, _right or _bottom. A side without an
                        // override keeps the style colour and thickness, the Solid type and no
                        // dash.
                        if (border.IsDrawLine)
                    {
                    #region  上下左右加粗线（根据明细表设置）
                        var leftLine = this.GetKDLine($"{border.Name}_left");
                        if (leftLine != null)
                        {
                            leftColor = leftLine.Color;
                            thicknessClone.SetLeft(leftLine.StrokeThickness.DIPToPoint());
                            lineTypeLeft = leftLine.LineType;
                            leftDash = leftLine.DashPattern;
                        }
                        var topLine = this.GetKDLine($"{border.Name}_top");
                        if (topLine != null)
                        {
                            topColor = topLine.Color;
                            thicknessClone.SetTop(topLine.StrokeThickness.DIPToPoint());
                            lineTypeTop = topLine.LineType;
                            topDash = topLine.DashPattern;
                        }

                        var rightLine = this.GetKDLine($"{border.Name}_right");
                        if (rightLine != null)
                        {
                            rightColor = rightLine.Color;
                            thicknessClone.SetRight(rightLine.StrokeThickness.DIPToPoint());
                            lineTypeRight = rightLine.LineType;
                            rightDash = rightLine.DashPattern;
                        }

                        var bottomLine = this.GetKDLine($"{border.Name}_bottom");
                        if (bottomLine != null)
                        {
                            bottomColor = bottomLine.Color;
                            thicknessClone.SetBottom(bottomLine.StrokeThickness.DIPToPoint());
                            lineTypeBottom = bottomLine.LineType;
                            bottomDash = bottomLine.DashPattern;
                        }

                            #endregion
                        }

                        //边框水平方向距离左边距离的的位置
                        var recFistXInPoint = GraphicsDpi.DIPToPoint(this.Left + border.Left);
                        //边框水平方向距离上边距离的位置
                        var recFistYInPoint = GraphicsDpi.DIPToPoint(this.Top + border.Top);

                        // Together with the first corner (top-left) above, these give the
                        // top-right, bottom-left and bottom-right corners in points, each offset
                        // by the page's Left and Top.
                        var recSecondXInPoint = GraphicsDpi.DIPToPoint(this.Left + border.Left + border.Width);
                        var recSecondYInPoint = GraphicsDpi.DIPToPoint(this.Top + border.Top);

                        var recThirdXInPoint = GraphicsDpi.DIPToPoint(this.Left + border.Left);
                        var recThirdYInPoint = GraphicsDpi.DIPToPoint(this.Top + border.Top + border.Height);

                        var recFourthXInPoint = GraphicsDpi.DIPToPoint(this.Left + border.Left + border.Width);
                        var recFourthYInPoint = GraphicsDpi.DIPToPoint(this.Top + border.Top + border.Height);

                        // For borders not marked IsOriginalRect, the tolerance is the larger of
                        // the summed left and right thicknesses and the summed top and bottom
                        // thicknesses, with a minimum of 2. Example: left 1 and right 1.5 give
                        // 2.5, while top 0.5 and bottom 0.5 give 1, so the offset is 2.5.
                        if (pdfParam.IsFixOldVersionBorder && !border.IsOriginalRect)
                        {
                            offsetVal = Math.Max(thicknessClone.Left + thicknessClone.Right, thicknessClone.Top + thicknessClone.Bottom);
                            if (offsetVal < 2)
                            {
                                offsetVal = 2;
                            }

                            var oldRecFistXInPoint = recFistXInPoint;
                            var oldRecFistYInPoint = recFistYInPoint;

                            // X values snap against vertical positions and Y values against
                            // horizontal ones, so an edge close to an earlier border's edge lands
                            // exactly on it.
                            recFistXInPoint = CalcOffset(vPosSet, recFistXInPoint, offsetVal);
                            recFistYInPoint = CalcOffset(hPosSet, recFistYInPoint, offsetVal);

                            recSecondXInPoint = CalcOffset(vPosSet, recSecondXInPoint, offsetVal);
                            recSecondYInPoint = CalcOffset(hPosSet, recSecondYInPoint, offsetVal);

                            recThirdXInPoint = CalcOffset(vPosSet, recThirdXInPoint, offsetVal);
                            recThirdYInPoint = CalcOffset(hPosSet, recThirdYInPoint, offsetVal);

                            recFourthXInPoint = CalcOffset(vPosSet, recFourthXInPoint, offsetVal);
                            recFourthYInPoint = CalcOffset(hPosSet, recFourthYInPoint, offsetVal);

                            // When the top-left corner moved, the snapped geometry is written back
                            // to the border in DIP, relative to the page's Left and Top. Width
                            // comes from the top-right X and Height from the bottom-right Y.
                            if (oldRecFistXInPoint != recFistXInPoint || oldRecFistYInPoint != recFistYInPoint)
                            {
                                border.Left = GraphicsDpi.PointToDIP(recFistXInPoint) - this.Left;
                                border.Top = GraphicsDpi.PointToDIP(recFistYInPoint) - this.Top;
                                border.Width = GraphicsDpi.PointToDIP(recSecondXInPoint) - this.Left - border.Left;
                                border.Height = GraphicsDpi.PointToDIP(recFourthYInPoint) - this.Top - border.Top;
                            }
                        }


                        // Adds the top edge at the first Y, running from the first X to the second
                        // X. The next three calls add the bottom, left and right edges the same
                        // way, each with its own thickness, colour, type and dash.
                        SetLine(new LineParam()
                        {
                            Dic = lineDic,
                            ThicknessVal = thicknessClone.Top,
                            Direction = Direction.Horizontal,
                            Pos = recFistYInPoint,
                            StartVal = recFistXInPoint,
                            EndVal = recSecondXInPoint,
                            ARGB = topColor,
                            OffsetVal = offsetVal,
                            LineType = lineTypeTop,
                            DashPattern =topDash
                        });
                        SetLine(new LineParam()
                        {
                            Dic = lineDic,
                            ThicknessVal = thicknessClone.Bottom,
                            Direction = Direction.Horizontal,
                            Pos = recThirdYInPoint,
                            StartVal = recThirdXInPoint,
                            EndVal = recFourthXInPoint,
                            ARGB = bottomColor,
                            OffsetVal = offsetVal,
                            LineType = lineTypeBottom,
                            DashPattern=bottomDash
                        });
                        SetLine(new LineParam()
                        {
                            Dic = lineDic,
                            ThicknessVal = thicknessClone.Left,
                            Direction = Direction.Vertical,
                            Pos = recFistXInPoint,
                            StartVal = recFistYInPoint,
                            EndVal = recThirdYInPoint,
                            ARGB = leftColor,
                            OffsetVal = offsetVal,
                            LineType = lineTypeLeft,
                            DashPattern =leftDash
                        });
                        SetLine(new LineParam()
                        {
                            Dic = lineDic,
                            ThicknessVal = thicknessClone.Right,
                            Direction = Direction.Vertical,
                            Pos = recSecondXInPoint,
                            StartVal = recSecondYInPoint,
                            EndVal = recFourthYInPoint,
                            ARGB = rightColor,
                            OffsetVal = offsetVal,
                            LineType = lineTypeRight,
                            DashPattern=rightDash
                        });

                    #endregion
                }
                //合并线条
                foreach (var lineList in lineDic.Values)
                {
                    // Second pass: SetLine can leave segments apart that became adjacent only
                    // after one of them grew. Example: A 0..10 and B 20..30 are stored, then 9..21
                    // merges into A, making it 0..21; here B merges into A, giving 0..30. Only the
                    // first line absorbs others, with zero tolerance, and the rest are rebuilt
                    // unchanged into mergeLines.
                    if (lineList != null && lineList.Count > 1)
                    {
                        //合并列表
                        var mergeLines = new List<Line>(lineList.Count);
                        //第一个线条
                        var firstLine = lineList[0];

                        // firstLine is added before the loop and then grows in place, so
                        // mergeLines ends up holding its final extent.
                        mergeLines.Add(firstLine);

                        for (int i = 1; i < lineList.Count; i++)
                        {
                            //要合并的线条
                            var mergeLine = lineList[i];

                            var mergeStartVal = mergeLine.GetStartVal();
                            var mergeEndVal = mergeLine.GetEndVal();
                            var mergePostionVal = mergeLine.GetPostionVal();

                            //如果合并不了就新增
                            if (!firstLine.Merge(mergeLine))
                            {
                                AddToLineCollection(mergeLines, new LineParam()
                                {
                                    Dic = null,
                                    ThicknessVal = mergeLine.Thickness,
                                    Direction = mergeLine.LineDirection,
                                    Pos = mergePostionVal,
                                    StartVal = mergeStartVal,
                                    EndVal =mergeEndVal,
                                    ARGB = mergeLine.ARGB,
                                    OffsetVal=0, //合并线条的时候不需要偏移
                                    LineType=mergeLine.LineType,
                                    DashPattern=mergeLine.DashPattern
                                });
                            }
                        }
                        this.Lines.AddRange(mergeLines);
                    }
                    else
                    {
                        this.Lines.AddRange(lineList);
                    }
                }
            }
        }
        /// <summary>
        /// Adds one edge to the group for its key, merging it into the first existing line of that
        /// group that overlaps it within OffsetVal, or else starting a new line. Edges with a
        /// thickness of 0 or less are dropped.
        /// </summary>
        private void SetLine(LineParam lineParam)
        {
            var lineDic = lineParam.Dic;
            var thicknessVal = lineParam.ThicknessVal;
            var direction = lineParam.Direction;
            var pos = lineParam.Pos;
            var startVal = lineParam.StartVal;
            var endVal = lineParam.EndVal;
            var argb = lineParam.ARGB;
            var offsetVal = lineParam.OffsetVal;
            if (thicknessVal <= 0)
                return;
            // The position is part of the key as text, so two edges share a group only if their
            // positions format identically. CalcOffset snapping is what makes near-equal positions
            // equal.
            var key = $"{lineParam.LineType}_{thicknessVal}_{direction}_{argb}_{pos}";
            List<Line> list;
            if (lineDic.ContainsKey(key))
            {
                list = lineDic[key];


                // len is read once, so lines added in this loop are not visited again; a new line
                // is added once, only when no existing line can take the segment.
                var len = list.Count;
                var merged = false;
                for (int i = 0; i < len; i++)
                {
                    var preLine = list[i];

                    if (preLine.Merge(direction, startVal, endVal, offsetVal))
                    {
                        merged = true;
                        break;
                    }
                }
                if (!merged)
                {
                    AddToLineCollection(list, lineParam);
                }
            }
            else
            {
                list = new List<Line>();
                AddToLineCollection(list, lineParam);
                lineDic[key] = list;
            }

        }
        /// <summary>
        /// Pos becomes Y for horizontal lines and X for vertical ones. Length is EndVal minus
        /// StartVal without rounding, and the dash array is shared by reference.
        /// </summary>
        private void AddToLineCollection(List<Line> lines, LineParam lineParam)
        {
            if (lineParam.Direction == Direction.Horizontal)
            {
                var line = new Line();
                line.SetLineType(lineParam.LineType);
                line.SetDirection(lineParam.Direction);
                line.SetStartLocation(new Location(lineParam.StartVal, lineParam.Pos));
                line.SetEndLocation(new Location(lineParam.EndVal, lineParam.Pos));
                line.SetLength(lineParam.EndVal - lineParam.StartVal);
                line.SetThickness(lineParam.ThicknessVal);
                line.SetARGB(lineParam.ARGB);
                line.SetDashPattern(lineParam.DashPattern);
                lines.Add(line);
            }
            else
            {
                var line = new Line();
                line.SetLineType(lineParam.LineType);
                line.SetDirection(lineParam.Direction);
                line.SetStartLocation(new Location(lineParam.Pos, lineParam.StartVal));
                line.SetEndLocation(new Location(lineParam.Pos, lineParam.EndVal));
                line.SetLength(lineParam.EndVal - lineParam.StartVal);
                line.SetThickness(lineParam.ThicknessVal);
                line.SetARGB(lineParam.ARGB);
                line.SetDashPattern(lineParam.DashPattern);
                lines.Add(line);
            }
        }

        /// <summary>
        /// Returns val when it is already in the set. Otherwise it returns the first member, in set
        /// enumeration order, that lies within plus or minus offsetVal; failing that, val is
        /// recorded and returned. Example: with the set {100} and offset 2, 101.5 returns 100,
        /// while 103 is added and returned.
        /// </summary>
        private double CalcOffset(HashSet<double> hash, double val, double offsetVal)
        {
            if (hash.Contains(val))
            {
                return val;
            }

            double? sameVal = null;
            var start = 0d;
            var end = 0d;
            var target = 0d;
            foreach (var item in hash)
            {
                target = (double)item;
                start = target - offsetVal;
                end = target + offsetVal;
                if (start <= val && val <= end)
                {
                    sameVal = target;
                    break;
                }
            }
            if (sameVal.HasValue)
            {
                return sameVal.Value;
            }
            hash.Add(val);
            return val;
        }
        #endregion
        /// <summary>
        /// 获取样式
        /// </summary>
        /// <param name="targetStyle"></param>
        /// <returns></returns>
        internal Style GetStyle(string targetStyle)
        {
            // Returns a new empty Style for an unknown key, never null. A null key throws from the
            // dictionary.
            Style xStyle = null;
            if (this.StyleDic.ContainsKey(targetStyle))
            {
                xStyle = this.StyleDic[targetStyle];
            }
            else
            {
                xStyle = new Style();
            }
            return xStyle;
        }
        /// <summary>
        /// 获取样式
        /// </summary>
        /// <param name="targetStyle"></param>
        /// <returns></returns>
        internal Base64String GetBase64String(string targetStyle)
        {
            // Returns null for an unknown key.
            if (this.Base64StringDic.ContainsKey(targetStyle))
            {
                return this.Base64StringDic[targetStyle];
            }
            return null;
        }
    }
}
