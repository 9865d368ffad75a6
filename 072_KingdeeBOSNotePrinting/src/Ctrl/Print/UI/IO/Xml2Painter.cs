/*
 * Rebuilds a painter tree from the layout XML. parsePainter picks a parser by element name: Paper,
 * Page and Canvas apply the common attributes through parseCommon and then recurse into their
 * child elements through parseChildren, while Table, Label, VariantLabel, StyleCell and Line read
 * their own attributes as well. Names it does not know go to a translator registered with
 * KDPrinter, and an unregistered name throws. Style ids in attributes are resolved through the
 * dictionary given to the constructor.
 */
namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.IO
{
    using System;
    using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
    using System.Collections;
    using System.Xml;
    using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
    using Kingdee.BOS.NotePrinting.Ctrl.Print.Util;
    using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
    using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;

    public class Xml2Painter
    {
        /// <summary>
        /// Maps style ids to Style objects; may be null, in which case getStyle returns null for
        /// every id.
        /// </summary>
        private IDictionary styles;

        public Xml2Painter(IDictionary styles)
        {
            this.styles = styles;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so an element named label falls through to the
        /// translator lookup.
        /// </summary>
        public IPainter parsePainter(XmlElement xml)
        {
            string name = xml.Name;
            if ("Label" == name)
            {
                return parseLabel(xml);
            }
            else if ("StyleCell" == name)
            {
                return parseStyleCell(xml);
            }
            else if ("Line" == name)
            {
                return parseLine(xml);
            }
            else if ("Page" == name)
            {
                return parsePage(xml);
            }
            else if ("Canvas" == name)
            {
                return parseCanvas(xml);
            }
            else if ("Paper" == name)
            {
                return parsePaper(xml);
            }
            else if ("VariantLabel" == name)
            {
                return parseVariantLabel(xml);
            }
            else if ("Table" == name)
            {
                return parseTable(xml);
            }
            else
            {
                IPainter pnt = null;
                // Extension point for other element types. A translator implementing
                // IXmlTranslate2 receives this parser before FromXmlElement, so it can call back
                // into parsePainter for nested elements; its result is cast to IPainter.
                IXmlTranslate translator = KDPrinter.getPainterXmlTranslate(xml.Name);
                if (translator is IXmlTranslate2)
                {
                    ((IXmlTranslate2)translator).setXml2Painter(this);
                    pnt = (IPainter)translator.FromXmlElement(xml);
                }
                else if (translator != null)
                    pnt = (IPainter)translator.FromXmlElement(xml);
                else
                {
                    // Thrown only when no translator is registered for the name, which ends the
                    // parse of the whole enclosing tree.
                    throw new Exception("xml:[" + xml.Name + "]:can't load.");
                }
                return pnt;
            }
        }

        /// <summary>
        /// Children are added in document order, and a null result from a translator is skipped
        /// rather than added.
        /// </summary>
        private void parseChildren(Canvas cv, XmlElement xml)
        {
            foreach (XmlElement xml2 in xml)
            {
                IPainter pnt = this.parsePainter(xml2);
                if (pnt != null)
                {
                    cv.addPainter(pnt);
                }
            }
        }

        /// <summary>
        /// xml转到控件
        /// </summary>
        /// <param name="pnt"></param>
        /// <param name="xml"></param>
        public void parseCommon(IPainter pnt, XmlElement xml)
        {
            // The x attribute gates reading all four bounds together; background is read as a hex
            // colour, and style, extend and layer are each applied only when their value is not
            // null.
            if (xml.Attributes[Painter2Xml.A_X].Value != null)
            {
                float x = float.Parse(xml.Attributes[Painter2Xml.A_X].Value);
                float y = float.Parse(xml.Attributes[Painter2Xml.A_Y].Value);
                float width = float.Parse(xml.Attributes[Painter2Xml.A_WIDTH].Value);
                float height = float.Parse(xml.Attributes[Painter2Xml.A_HEIGHT].Value);
                pnt.setPainterBounds(x, y, width, height);
            }
            if (xml.Attributes[Painter2Xml.A_BACKGROUND].Value != null)
            {
                string background = xml.Attributes[Painter2Xml.A_BACKGROUND].Value;
                pnt.setBackGround(KDPrinterUtils.hexToColor(background));
            }
            string value = null;
            if (xml.Attributes[Painter2Xml.A_STYLE].Value != null)
            {
                value = xml.Attributes[Painter2Xml.A_STYLE].Value;
                // The style id is looked up in the constructor's dictionary and the result is
                // assigned even when it is null.
                Style style = this.getStyle(value);
                pnt.Style = style;
            }
            value = xml.Attributes[Painter2Xml.A_DECORATE].Value;
            if (value != null)
            {
            }
            value = xml.Attributes[Painter2Xml.A_EXTEND].Value;
            if (value != null)
            {
                // extend is parsed as a float and layer as an int; either parse throws
                // FormatException on text that isn't a number.
                pnt.setPainterExtend(float.Parse(value));
            }
            value = xml.Attributes[Painter2Xml.A_LAYER].Value;
            if (value != null)
            {
                pnt.Layer = int.Parse(value);
            }
        }

        /// <summary>
        /// Indexer lookup on the dictionary; returns null when no dictionary was given.
        /// </summary>
        private Style getStyle(string styleID)
        {
            if (this.styles != null)
            {
                return (Style)this.styles[styleID];
            }
            return null;
        }

        /// <summary>
        /// Reads the common attributes and text, then one optional style per border direction, then
        /// the required isBlackWhite and bordermode values and an optional borderspace.
        /// </summary>
        public StyleCell parseStyleCell(XmlElement xml)
        {
            StyleCell stc = new StyleCell();
            this.parseCommon(stc, xml);
            // InnerText joins the text of all descendant nodes.
            stc.Text = xml.InnerText;
            // The index into StyleCell.StylesDir names the attribute: direction 0 reads
            // aroundstyle0, direction 1 reads aroundstyle1, and so on.
            for (int i = 0; i < StyleCell.StylesDir.Length; i++)
            {
                string styid = xml.Attributes["aroundstyle" + i].Value;
                if (styid != null)
                {
                    Style style = this.getStyle(styid);
                    stc.setAroundStyles(StyleCell.StylesDir[i], style);
                }
            }
            string isblack = xml.Attributes[Painter2Xml.A_BLACKWHITE].Value;
            stc.setBlackWhite(bool.Parse(isblack));
            // The default only seeds the local variable; setBorderSpace runs only when the
            // attribute is present, so otherwise the cell keeps its own value.
            int borderspace = StyleCell.BORDER_SPACE_DEFUALT;
            if (xml.Attributes[Painter2Xml.A_BORDERSPACE].Value != null)
            {
                borderspace = int.Parse(xml.Attributes[Painter2Xml.A_BORDERSPACE].Value);
                stc.setBorderSpace(borderspace);
            }
            int bordermode = int.Parse(xml.Attributes[Painter2Xml.A_BORDERMODE].Value);
            stc.setBorderMode(bordermode);
            return stc;
        }

        public LabelCell parseLabel(XmlElement xml)
        {
            LabelCell lc = new LabelCell();
            this.parseCommon(lc, xml);
            string isblack = xml.Attributes[Painter2Xml.A_BLACKWHITE].Value;
            // Unlike in parseStyleCell, the black-and-white flag is optional here.
            if (isblack != null) lc.setBlackWhite(bool.Parse(isblack));
            lc.Text = xml.InnerText;
            return lc;
        }

        /// <summary>
        /// Returns a VariantLabelCell typed as LabelCell; the &amp;[ ] wrapper in its text is
        /// removed later, when getParserText runs.
        /// </summary>
        public LabelCell parseVariantLabel(XmlElement xml)
        {
            VariantLabelCell lc = new VariantLabelCell();
            this.parseCommon(lc, xml);
            lc.Text = xml.InnerText;
            return lc;
        }

        public LineCell parseLine(XmlElement xml)
        {
            LineCell line = new LineCell();
            this.parseCommon(line, xml);
            // Colour and endpoints are each optional; the x1 attribute gates reading all four
            // endpoints.
            if (xml.Attributes[Painter2Xml.A_FORCEGROUND].Value != null)
            {
                string color = xml.Attributes[Painter2Xml.A_FORCEGROUND].Value;
                line.setColor(KDPrinterUtils.hexToColor(color));
            }
            if (xml.Attributes[Painter2Xml.A_X1].Value != null)
            {
                string x1 = xml.Attributes[Painter2Xml.A_X1].Value;
                string y1 = xml.Attributes[Painter2Xml.A_Y1].Value;
                string x2 = xml.Attributes[Painter2Xml.A_X2].Value;
                string y2 = xml.Attributes[Painter2Xml.A_Y2].Value;
                line.setLine(float.Parse(x1), float.Parse(y1), float.Parse(x2), float.Parse(y2));
            }
            return line;
        }

        /// <summary>
        /// Page and Paper are built the same way: common attributes first, then children appended
        /// in order.
        /// </summary>
        public Canvas parseCanvas(XmlElement xml)
        {
            Canvas cv = new Canvas();
            this.parseCommon(cv, xml);
            this.parseChildren(cv, xml);
            return cv;
        }

        public Page parsePage(XmlElement xml)
        {
            Page page = new Page();
            this.parseCommon(page, xml);
            this.parseChildren(page, xml);
            return page;
        }

        private IPainter parseTable(XmlElement xml)
        {
            // Row heights and column widths arrive as comma-separated lists. Example:
            // rows="20,20,30" and columns="70,70" give a table of 3 rows and 2 columns.
            string rows = xml.Attributes[Painter2Xml.A_ROWS].Value;
            string cols = xml.Attributes[Painter2Xml.A_COLUMNS].Value;
            float[] rowsHeight = StringUtil.str2FloatArray(rows, ',');
            float[] colsWidth = StringUtil.str2FloatArray(cols, ',');
            TableCell tc = new TableCell(rowsHeight.Length, colsWidth.Length);
            // parseCommon sets the bounds from x, y, width and height; setRows and setColumns then
            // replace the default arrays without recomputing the size, so the table keeps those
            // bounds.
            this.parseCommon(tc, xml);
            tc.setRows(rowsHeight);
            tc.setColumns(colsWidth);
            string isGrid = xml.Attributes[Painter2Xml.A_GRID].Value;
            // Grid is on only for the exact string true; any other value, including True, turns it
            // off.
            tc.setGrid("true" == isGrid);
            // GetElementsByTagName matches cell elements at any depth below the table, in document
            // order.
            XmlNodeList cells = xml.GetElementsByTagName(Painter2Xml.T_CELL);
            int i = 0;
            int count = cells.Count;
            while (i < count)
            {
                XmlElement xml1 = (XmlElement)cells[i];
                int row = int.Parse(xml1.Attributes[Painter2Xml.A_ROW].Value);
                int col = int.Parse(xml1.Attributes[Painter2Xml.A_COLUMN].Value);
                // Only the first child element of a cell is parsed; it is cast to StyleCell, so
                // any other painter type there throws InvalidCastException.
                foreach (XmlElement xml2 in xml1)
                {
                    IPainter pnt = this.parsePainter(xml2);
                    tc.setValue(row, col, (StyleCell)pnt);
                    break;
                }
                i++;
            }
            // Merges are applied after every cell is stored, so addMerge removes cells that the
            // loop above loaded inside a merged area and keeps only each block's top-left cell.
            XmlNodeList cs = xml.GetElementsByTagName(Painter2Xml.T_MERGEBLOCK);
            i = 0;
            count = cs.Count;
            while (i < count)
            {
                XmlElement xml3 = (XmlElement)cs[i];
                int row2 = int.Parse(xml3.Attributes["row"].Value);
                int col2 = int.Parse(xml3.Attributes["col"].Value);
                int row22 = int.Parse(xml3.Attributes["row2"].Value);
                int col22 = int.Parse(xml3.Attributes["col2"].Value);
                tc.addMerge(row2, col2, row22, col22);
                i++;
            }
            return tc;
        }

        public Paper parsePaper(XmlElement xml)
        {
            Paper paper = new Paper();
            this.parseCommon(paper, xml);
            this.parseChildren(paper, xml);
            return paper;
        }
    }
}
