/*
 * Reads a SpreadsheetML-style XML stream into a GARTEDORWorkBook in a single forward pass of an
 * XmlTextReader. parseKml dispatches on top-level element names to parseInfo, parseStyles,
 * parseSheet and parseNames. parseSheet in turn hands Column, Row, WorksheetOptions, Names and
 * chart elements to their own readers, and parseRows hands each Cell to parseCell. All readers
 * share the one reader position: each loops until its own closing tag, so the caller resumes right
 * after that section. Column, row and cell positions are tracked by counters passed by ref;
 * ss:Index resets a counter and each sibling without one advances it.
 */
using System;
using System.Text;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using System.Xml;
using Kingdee.BOS.SyveDor.Model;

namespace Kingdee.BOS.SyveDor.Util
{
    public class ParseKml
    {
        /// <summary>
        /// Builds a fresh workbook and keeps Loading true while the sections are read. Loading is
        /// set back to false only when the closing Workbook tag is reached, and the loop stops
        /// there even if more XML follows.
        /// </summary>
        internal static GARTEDORWorkBook parseKml(XmlTextReader tr)
        {
            GARTEDORWorkBook book = new GARTEDORWorkBook("Book");
            book.Clear();
            book.Loading = true;
            while (tr.Read())
            {
                if (tr.NodeType == XmlNodeType.Element)
                {
                    switch (tr.Name)
                    {
                        case "DocumentProperties":
                            parseInfo(tr, book);
                            break;
                        case "Styles":
                            parseStyles(tr, book);
                            break;
                        case "Worksheet":
                            parseSheet(tr, book);
                            break;
                        // Names and KDNames both go to the workbook-level overload, so both kinds
                        // end up in book.Names.
                        case "Names":
                            parseNames(tr, book);
                            break;
                        case "KDNames":
                            parseNames(tr, book);
                            break;
                    }
                }
                if (tr.NodeType == XmlNodeType.EndElement && tr.Name == "Workbook")
                {
                    book.Loading = false;
                    break;
                }
            }
            return book;
        }

        /// <summary>
        /// Stores each Style's inner XML in the book's StylesMap under its ss:ID. ReadInnerXml
        /// leaves the reader on the node after the Style end tag, which is why the Styles end-tag
        /// check runs in the same pass instead of waiting for the next Read.
        /// </summary>
        private static void parseStyles(XmlTextReader tr, GARTEDORWorkBook book)
        {
            KDStylesMap map = book.StylesMap;
            while (tr.Read())
            {
                if (tr.NodeType == XmlNodeType.Element && tr.Name == "Style")
                {
                    string id = tr.GetAttribute("ss:ID");
                    string xml = tr.ReadInnerXml();
                    // Removes the namespace declarations repeated on the copied child elements, so
                    // the stored fragment carries only the style markup itself.
                    xml = xml.Replace("xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\"", "");
                    xml = xml.Replace("xmlns:x=\"urn:schemas-microsoft-com:office:excel\"", "");
                    xml = xml.Replace("xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"", "");
                    map[id] = xml;
                }
                if (tr.NodeType == XmlNodeType.EndElement && tr.Name == "Styles")
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Copies the Author, LastAuthor, Created and LastSaved texts into the book as plain
        /// strings; Created and LastSaved are not parsed as dates. Other properties are passed over
        /// until the DocumentProperties end tag.
        /// </summary>
        private static void parseInfo(XmlTextReader tr, GARTEDORWorkBook book)
        {
            while (tr.Read())
            {
                if (tr.NodeType == XmlNodeType.Element)
                {
                    switch (tr.Name)
                    {
                        case "Author":
                            book.Author = tr.ReadElementString();
                            break;
                        case "LastAuthor":
                            book.LastAuthor = tr.ReadElementString();
                            break;
                        case "Created":
                            book.Created = tr.ReadElementString();
                            break;
                        case "LastSaved":
                            book.LastSaved = tr.ReadElementString();
                            break;
                    }
                }
                if (tr.NodeType == XmlNodeType.EndElement && tr.Name == "DocumentProperties")
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Creates the sheet and adds it to the book before its content is read, so the sheet is
        /// already in the book while columns, rows and options fill it.
        /// </summary>
        private static void parseSheet(XmlTextReader tr, GARTEDORWorkBook book)
        {
            String name = tr.GetAttribute("ss:Name");
            KDSheet sheet = new KDSheet(book, name);
            book.AddSheet(sheet);
            // Both counters start at -1 so that a first Column or Row without ss:Index lands at
            // position 0.
            int lColIndex = -1;
            int lRowsIndex = -1;
            while (tr.Read())
            {
                if (tr.NodeType == XmlNodeType.Element)
                {
                    switch (tr.Name)
                    {
                        case "Table":
                            // int.Parse throws on a missing attribute, so a Table element must
                            // carry both expanded counts.
                            sheet.ExpandedCols = int.Parse(tr.GetAttribute("ss:ExpandedColumnCount"));
                            sheet.ExpandedRows = int.Parse(tr.GetAttribute("ss:ExpandedRowCount"));
                            sheet.Style = tr.GetAttribute("ss:StyleID");
                            double defWidth = 0;
                            double defHeight = 0;
                            Model.Tools.Parse(tr.GetAttribute("ss:DefaultColumnWidth"), ref defWidth);
                            // Default width and height are given in points and stored as whole
                            // pixels after conversion; the int cast truncates any fraction.
                            sheet.OriginalDefColWidth = (int)GraphicsUnitConverter.Convert((float)defWidth, GraphicsUnit.Point, GraphicsUnit.Pixel);
                            Model.Tools.Parse(tr.GetAttribute("ss:DefaultRowHeight"), ref defHeight);
                            sheet.OriginalDefRowHeight = (int)GraphicsUnitConverter.Convert((float)defHeight, GraphicsUnit.Point, GraphicsUnit.Pixel);
                            break;
                        case "Column":
                            parseColumns(tr, sheet, ref lColIndex);
                            break;
                        case "Row":
                            parseRows(tr, sheet, ref lRowsIndex);
                            break;
                        case "WorksheetOptions":
                            parseSheetOptions(tr, sheet);
                            break;
                        case "Names":
                        case "KDNames":
                            parseNames(tr, sheet);
                            break;
                        // Chart markup is kept as raw XML strings in sheet.Charts rather than
                        // parsed into objects.
                        case "x:Chart":
                            parseChart(tr, sheet);
                            break;
                    }
                }
                if (tr.NodeType == XmlNodeType.EndElement && tr.Name == "Worksheet")
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Collects the inner XML of Style elements read after an x:Chart start tag into the
        /// sheet's Charts list.
        /// </summary>
        private static void parseChart(XmlTextReader tr, KDSheet sheet)
        {
            while (tr.Read())
            {
                if (tr.NodeType == XmlNodeType.Element && tr.Name == "Style")
                {
                    string xml = tr.ReadInnerXml();
                    sheet.Charts.Add(xml);
                }
                if (tr.NodeType == XmlNodeType.EndElement && tr.Name == "Style")
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads one Column element, which may stand for several columns, because ss:Span adds that
        /// many more columns with the same settings. Example: ss:Index="5" with ss:Span="2" sets
        /// lColIndex to 4, creates columns 4, 5 and 6, and leaves lColIndex at 6, so a following
        /// Column without an index becomes 7.
        /// </summary>
        private static void parseColumns(XmlTextReader tr, KDSheet sheet, ref int lColIndex)
        {
            string tmp = tr.GetAttribute("ss:Index");
            if (tmp != null)
            {
                // ss:Index is 1-based, while positions here are 0-based.
                lColIndex = int.Parse(tmp) - 1;
            }
            else
                lColIndex++;
            //宽度
            double width = 0;
            // hasWidth keeps a column without ss:Width from being given width 0; only columns that
            // state a width get one.
            bool hasWidth = false;
            tmp = tr.GetAttribute("ss:Width");
            if (tmp != null)
            {
                hasWidth = true;
                Model.Tools.Parse(tmp, ref width);
                width = GraphicsUnitConverter.Convert((float)width, GraphicsUnit.Point, GraphicsUnit.Pixel);
            }
            //Style
            string style = tr.GetAttribute("ss:StyleID");
            //可见性
            bool hidden = false;
            Model.Tools.Parse(tr.GetAttribute("ss:Hidden"), ref hidden);
            //合并
            int mergeAcross = 0;
            Model.Tools.Parse(tr.GetAttribute("ss:Span"), ref mergeAcross);
            // mergeAcross stays 0 when there is no span, so the loop then inserts exactly one
            // column.
            for (int i = lColIndex; i <= lColIndex + mergeAcross; i++)
            {
                KDColumn col = new KDColumn(sheet, i);

                col.Visiable = !hidden;
                if (hasWidth) col.Width = (int)width;
                col.Style = style;
                sheet.GetCols().Insert(col);
            }
            lColIndex += mergeAcross;
        }

        /// <summary>
        /// Inserts one row and then its cells. The cell counter lIndex is local and starts at -1,
        /// so cell positions restart at 0 in every row, while the row counter is shared across the
        /// whole sheet.
        /// </summary>
        private static void parseRows(XmlTextReader tr, KDSheet sheet, ref int lRowsIndex)
        {
            string tmp = tr.GetAttribute("ss:Index");
            if (tmp != null)
            {
                lRowsIndex = int.Parse(tmp) - 1;
            }
            else
                lRowsIndex++;

            double height = 0;
            Model.Tools.Parse(tr.GetAttribute("ss:Height"), ref height);
            height = GraphicsUnitConverter.Convert((float)height, GraphicsUnit.Point, GraphicsUnit.Pixel);
            string style = tr.GetAttribute("ss:StyleID");
            bool hidden = false;
            Model.Tools.Parse(tr.GetAttribute("ss:Hidden"), ref hidden);
            KDRow rows = new KDRow(sheet, lRowsIndex);
            // A height of 0 leaves the row's own height untouched, so rows without ss:Height keep
            // their default.
            if (height != 0)
            {
                rows.Height = (float)height;
            }
            rows.Style = style;
            sheet.GetRows().Insert(rows);
            int lIndex = -1;
            // An empty Row element has no children and no end tag, so the row is finished once it
            // is inserted.
            if (tr.IsEmptyElement)
            {
                return;
            }
            while (tr.Read())
            {
                if (tr.NodeType == XmlNodeType.Element)
                {
                    switch (tr.Name)
                    {
                        case "Cell":
                            parseCell(tr, rows, ref lIndex);
                            break;
                    }
                }
                if (tr.NodeType == XmlNodeType.EndElement && tr.Name == "Row")
                {
                    return;
                }
                // If a Row start tag appears before this row's end tag, a recursive call parses it
                // with the same shared row counter, and then this call ends.
                if (tr.NodeType == XmlNodeType.Element && tr.Name == "Row")
                {
                    parseRows(tr, sheet, ref lRowsIndex);
                    return;
                }
            }
        }

        /// <summary>
        /// Reads one Cell: its position, style, merge range and formula, then any Data and CellName
        /// children up to the Cell end tag.
        /// </summary>
        private static void parseCell(XmlTextReader tr, KDRow kdrow, ref int lColIndex)
        {
            string tmp = tr.GetAttribute("ss:Index");
            if (tmp != null)
            {
                // ss:Index jumps over skipped cells. Example: a first cell with ss:Index="3"
                // followed by a cell without an index gives positions 2 and 3.
                lColIndex = int.Parse(tmp) - 1;
            }
            else
                lColIndex++;
            string styleID = tr.GetAttribute("ss:StyleID");
            KDCell cell = kdrow.GetCell(lColIndex, true);
            cell.Style = styleID;

            int mergeAcross = 0;
            int mergeDown = 0;
            Kingdee.BOS.SyveDor.Model.Tools.Parse(tr.GetAttribute("ss:MergeAcross"), ref mergeAcross);
            Kingdee.BOS.SyveDor.Model.Tools.Parse(tr.GetAttribute("ss:MergeDown"), ref mergeDown);
            // Records a merge on the sheet's Merger as a block running from this cell to mergeDown
            // rows below and mergeAcross columns to the right. Example: a cell at row 2, column 3
            // with MergeAcross 1 and MergeDown 2 gives the block (2,3) to (4,4).
            if (mergeAcross != 0 || mergeDown != 0)
            {
                kdrow.GetSheet().SheetOption.Merger.Insert(CellBlock.GetNewCellBlock(cell.Row, cell.Col, cell.Row + mergeDown, cell.Col + mergeAcross));
            }

            String tmp2 = tr.GetAttribute("ss:Formula");
            // An empty formula attribute is treated the same as a missing one.
            if (tmp2 != null && tmp2 != "")
            {
                cell.SetFormula(tmp2);
            }
            // An empty Cell keeps its style, merge and formula but gets no value.
            if (tr.IsEmptyElement)
            {
                return;
            }

            // value holds the latest text node seen. It is cleared at each Data or CellName start,
            // so an element with no text yields an empty string.
            String value = "";
            string Type = "String";
            while (tr.Read())
            {
                if (tr.NodeType == XmlNodeType.Element && tr.Name == "Data")
                {
                    value = "";
                    // A Data element without ss:Type gives a null Type, which falls to the default
                    // case and sets no value.
                    Type = tr.GetAttribute("ss:Type");

                }
                if (tr.NodeType == XmlNodeType.Element && tr.Name == "CellName")
                {
                    value = "";
                }
                if (tr.NodeType == XmlNodeType.Text)
                {
                    value = tr.Value;
                }
                if (tr.NodeType == XmlNodeType.EndElement && tr.Name == "CellName")
                {

                    cell.CellName = value;
                }
                // On the Data end tag, the collected text is stored as a Variant whose second
                // argument is the type code for that ss:Type.
                if (tr.NodeType == XmlNodeType.EndElement && tr.Name == "Data")
                {
                    switch (Type)
                    {
                        case "String":
                            cell.SetValue(new Variant(value, 10));
                            break;
                        case "Number":
                            decimal dTmp;
                            // Numbers are tried as decimal first, then as double, then kept as
                            // text; with NumberStyles.Any and a null provider, the current
                            // culture's separators apply. Example: "12.5" becomes a decimal,
                            // "1E+30" exceeds decimal's range and becomes a double, and "abc"
                            // stays a string.
                            if (decimal.TryParse(value, System.Globalization.NumberStyles.Any, null, out dTmp))
                                cell.SetValue(new Variant(dTmp, 9));
                            else
                            {
                                double eTmp;
                                if (double.TryParse(value, System.Globalization.NumberStyles.Any, null, out eTmp))
                                    cell.SetValue(new Variant(eTmp, 6));
                                else
                                    cell.SetValue(new Variant(value, 10));
                            }
                            break;
                        // Boolean.Parse throws FormatException on any text other than true or
                        // false, so any other value stops the load.
                        case "Boolean":
                            // Book2Kml writes booleans as 1 or 0; "True"/"False" are read too.
                            cell.SetValue(new Variant(value == "1" || (value != "0" && Boolean.Parse(value)), 8));
                            break;
                        case "DateTime":
                            // DateTime.Parse uses the current culture and throws on text it cannot
                            // read.
                            cell.SetValue(new Variant(DateTime.Parse(value), 11));
                            break;
                        default:
                            break;
                    }
                    // Type is reset after each Data element so that one element's type never
                    // carries over to the next.
                    Type = "String";
                }

                if (tr.NodeType == XmlNodeType.EndElement && tr.Name == "Cell")
                {
                    break;
                }

            }
        }

        /// <summary>
        /// Copies print settings from WorksheetOptions children into sheet.PrintSystem. It reads
        /// the attributes of PageSetup, Layout, Header, Footer and PageMargins, and notes whether a
        /// Gridlines element is present; the loop ends at the WorksheetOptions end tag.
        /// </summary>
        private static void parseSheetOptions(XmlTextReader tr, KDSheet sheet)
        {
            while (tr.Read())
            {
                int iCURIndex = 0;
                if (tr.NodeType == XmlNodeType.Element)
                {
                    switch (tr.Name)
                    {
                        case "PageSetup":
                            // tmp is reused for both title settings.
                            int tmp = 0;
                            Model.Tools.Parse(tr.GetAttribute("PrtTitleCols"), ref tmp);
                            sheet.PrintSystem.PrtTitleCols = tmp;
                            Model.Tools.Parse(tr.GetAttribute("PrtTitleRows"), ref tmp);
                            sheet.PrintSystem.PrtTitleRows = tmp;
                            break;
                        case "Layout":
                            string sTmp = tr.GetAttribute("x:Orientation");
                            // Orientation is set to false whenever x:Orientation is not Landscape
                            // (compared without case), including when the attribute is missing; a
                            // Landscape value leaves the property as it was.
                            if (String.Compare(sTmp, "Landscape", true) != 0)
                            {
                                sheet.PrintSystem.Orientation = false;
                            }
                            tmp = 0;
                            Model.Tools.Parse(tr.GetAttribute("x:StartPageNumber"), ref tmp);
                            sheet.PrintSystem.StartPageNumber = tmp;
                            break;
                        case "Header":
                        case "Header2":
                            // Header and Header2 share this branch. ss:Index picks the slot in
                            // PrintSystem.Header, and an empty or missing x:Data leaves that
                            // slot's text unchanged.
                            int iIndex = 0;
                            Model.Tools.Parse(tr.GetAttribute("ss:Index"), ref iIndex);
                            string sData = tr.GetAttribute("x:Data");
                            if (sData != null && sData != "")
                            {
                                sheet.PrintSystem.Header[iIndex].Data = sData;
                            }
                            break;
                        case "Footer":
                        case "Footer2":
                            int footIndex = 0;
                            Model.Tools.Parse(tr.GetAttribute("ss:Index"), ref footIndex);
                            string footData = tr.GetAttribute("x:Data");
                            if (footData != null && footData != "")
                            {
                                sheet.PrintSystem.Footer[footIndex].Data = footData;
                            }
                            break;
                        case "PageMargins":
                            double d = 0;
                            Model.Tools.Parse(tr.GetAttribute("x:Bottom"), ref d);
                            // Each margin is multiplied by 254.3, so an x:Bottom of 0.5 is stored
                            // as 127.15. The variable d is reused across all four margins.
                            sheet.PrintSystem.MarginBottom = d * 254.3;
                            Model.Tools.Parse(tr.GetAttribute("x:Left"), ref d);
                            sheet.PrintSystem.MarginLeft = d * 254.3;
                            Model.Tools.Parse(tr.GetAttribute("x:Right"), ref d);
                            sheet.PrintSystem.MarginRight = d * 254.3;
                            Model.Tools.Parse(tr.GetAttribute("x:Top"), ref d);
                            sheet.PrintSystem.MarginTop = d * 254.3;
                            break;
                        case "PaperSizeIndex":
                            iCURIndex = 1;
                            break;
                        case "Gridlines":
                            // A Gridlines element only needs to be present; its content is not
                            // read.
                            sheet.PrintSystem.PrintGridlines = true;
                            break;
                        case "Scale":
                            iCURIndex = 2;
                            break;
                        case "FitWidth":
                            iCURIndex = 3;
                            break;
                        case "FitHeight":
                            iCURIndex = 4;
                            break;

                    }
                }
                else if (tr.NodeType == XmlNodeType.Text)
                {
                    int tmp = 0;
                    switch (iCURIndex)
                    {
                        case 1:
                            Model.Tools.Parse(tr.Value, ref tmp);
                            if (tmp != 0)
                                sheet.PrintSystem.PaperSizeIndex = (System.Drawing.Printing.PaperKind)tmp;
                            break;
                        case 2:
                            Model.Tools.Parse(tr.Value, ref tmp);
                            sheet.PrintSystem.Zoom = tmp;
                            break;
                        case 3:
                            Model.Tools.Parse(tr.Value, ref tmp);
                            sheet.PrintSystem.FitWidth = tmp;
                            break;
                        case 4:
                            Model.Tools.Parse(tr.Value, ref tmp);
                            sheet.PrintSystem.FitHeight = tmp;
                            break;
                    }
                }
                if (tr.NodeType == XmlNodeType.EndElement)
                {
                    iCURIndex = 0;
                    if (tr.Name == "WorksheetOptions")
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Adds each NamedRange to the workbook's Names as a KDName under its ss:Name. An empty
        /// Names element has no end tag, so the method returns at once instead of reading on into
        /// the content that follows. The loop ends at a Names or KDNames end tag.
        /// </summary>
        private static void parseNames(XmlTextReader tr, GARTEDORWorkBook book)
        {
            if (tr.IsEmptyElement)
                return;
            while (tr.Read())
            {
                if (tr.NodeType == XmlNodeType.Element && tr.Name == "NamedRange")
                {
                    KDName name = new KDName(tr.GetAttribute("ss:Name"));
                    name.RefersTo = tr.GetAttribute("ss:RefersTo");
                    string hidden = tr.GetAttribute("ss:Hidden");
                    string macroType = tr.GetAttribute("ss:MacroType");
                    if (macroType != null)
                    {
                        // An unreadable ss:MacroType is ignored, and MacroType keeps the value the
                        // new KDName already had.
                        try
                        {
                            name.MacroType = Convert.ToInt32(macroType);
                        }
                        catch
                        {
                        }
                    }
                    if (hidden != null)
                    {
                        // ss:Hidden is read as a number, so "1" means hidden and "0" means
                        // visible; non-numeric text throws.
                        name.Hidden = Convert.ToBoolean(Convert.ToInt32(hidden));
                    }
                    book.Names[name.Name] = name;
                }
                if (tr.NodeType == XmlNodeType.EndElement && (tr.Name == "Names" || tr.Name == "KDNames"))
                    break;
            }
        }
        /// <summary>
        /// Reads names the same way as the workbook overload, but stores them in the sheet's own
        /// Names.
        /// </summary>
        private static void parseNames(XmlTextReader tr, KDSheet sheet)
        {
            if (tr.IsEmptyElement)
                return;
            while (tr.Read())
            {
                if (tr.NodeType == XmlNodeType.Element && tr.Name == "NamedRange")
                {
                    KDName name = new KDName(tr.GetAttribute("ss:Name"));
                    name.RefersTo = tr.GetAttribute("ss:RefersTo");
                    string hidden = tr.GetAttribute("ss:Hidden");
                    string macroType = tr.GetAttribute("ss:MacroType");
                    if (macroType != null)
                    {
                        try
                        {
                            name.MacroType = Convert.ToInt32(macroType);
                        }
                        catch
                        {
                        }
                    }
                    if (hidden != null)
                    {
                        name.Hidden = Convert.ToBoolean(Convert.ToInt32(hidden));
                    }
                    sheet.Names[name.Name] = name;
                }
                if (tr.NodeType == XmlNodeType.EndElement && (tr.Name == "Names" || tr.Name == "KDNames"))
                    break;
            }
        }

    }
}
