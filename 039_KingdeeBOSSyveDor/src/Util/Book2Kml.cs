/*
 * Writes a GARTEDORWorkBook out as spreadsheet XML under the namespaces declared on the root
 * Workbook element. There are two entry points. The XmlTextWriter path emits only the document
 * properties and the style table. The StreamWriter path builds the whole file with formatted
 * strings, going from the workbook to its names, then each sheet's names, table, rows and cells,
 * and finally sheet options and charts. The helpers keep no state and each one appends to the
 * writer where it stands, so the order of calls is the order of elements in the output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;

using Kingdee.BOS.SyveDor.Model;
using static Kingdee.BOS.SyveDor.Model.HeaderFooter;
using DevExpress.XtraPrinting;
namespace Kingdee.BOS.SyveDor.Util
{
    /// <summary>
    /// Holds only static methods; the two writer overloads of Write2Xml, writeBookInfo and
    /// writeStyles are picked by the writer type passed in.
    /// </summary>
    class Book2Kml
    {
        #region  Write KML using XmlDocument API
        /// <summary>
        /// Uses XmlTextWriter, which escapes text and checks element nesting, but writes only the
        /// properties, an empty ExcelWorkbook element and the styles, with no names or sheets.
        /// </summary>
        public static void Write2Xml(GARTEDORWorkBook book, XmlTextWriter tw)
        {
            tw.Formatting = Formatting.Indented;
            tw.Indentation = 2;
            tw.WriteStartDocument();

            tw.WriteStartElement("Workbook");
            tw.WriteAttributeString("xmlns", null, "\"urn:schemas-microsoft-com:office:spreadsheet\"");
            tw.WriteAttributeString("xmlns", "o", null, "\"urn:schemas-microsoft-com:office:office\"");
            tw.WriteAttributeString("xmlns", "x", null, "\"urn:schemas-microsoft-com:office:excel\"");
            tw.WriteAttributeString("xmlns", "ss", null, "\"urn:schemas-microsoft-com:office:spreadsheet\"");
            tw.WriteAttributeString("xmlns", "html", null, "\"http://www.w3.org/TR/REC-html40\"");

            // Properties come before ExcelWorkbook and Styles, so the reader sees them in that
            // order inside Workbook.
            writeBookInfo(book, tw);

            tw.WriteStartElement("ExcelWorkbook");
            tw.WriteAttributeString("xmlns", null, "\"urn:schemas-microsoft-com:office:spreadsheet\"");
            tw.WriteEndElement();
            writeStyles(book, tw);
            tw.WriteEndElement();
            tw.WriteEndDocument();
        }

 

        private static void writeBookInfo(GARTEDORWorkBook book, XmlTextWriter tw)
        {
            tw.WriteStartElement("DocumentProperties");

            tw.WriteElementString("Author", book.Author);
            tw.WriteElementString("LastAuthor", book.LastAuthor);
            tw.WriteElementString("Created", book.Created);
            DateTime dt = DateTime.Now;
            // LastSaved is the local clock at the moment of writing, not a value from the book, so
            // two exports of the same book differ here.
            tw.WriteElementString("LastSaved", XmlConvert.ToString(dt, "yyyy-MM-ddTHH:mm:ssZ"));
            tw.WriteElementString("Company", "Fabrikam");
            tw.WriteElementString("Version", "3.00");

            tw.WriteEndElement();

        }

        /// <summary>
        /// Each StylesMap entry becomes one Style element, with the key as ss:ID and the value as
        /// its text.
        /// </summary>
        private static void writeStyles(GARTEDORWorkBook book, XmlTextWriter tw)
        {

            tw.WriteStartElement("Styles");

            foreach (KeyValuePair<string, string> kv in book.StylesMap)
            {
                tw.WriteStartElement("Style");
                tw.WriteAttributeString("ss:ID", kv.Key);
                // WriteString escapes markup, so a value that already holds style XML comes out as
                // literal text here rather than as child elements.
                tw.WriteString(kv.Value);
                tw.WriteEndElement();
            }


            tw.WriteEndElement();

        }

        #endregion


        #region Write KML using StreamWriter API

        /// <summary>
        /// Returns false if any write throws and true otherwise. In both cases the finally block
        /// flushes and closes sw, so the caller cannot write to the stream afterwards.
        /// </summary>
        public static bool Write2Xml(GARTEDORWorkBook book, StreamWriter sw)
        {
            try
            {
                sw.WriteLine("<?xml version=\"1.0\" ?>");
                sw.WriteLine("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\"");
                sw.WriteLine(" xmlns:o=\"urn:schemas-microsoft-com:office:office\"");
                sw.WriteLine(" xmlns:x=\"urn:schemas-microsoft-com:office:excel\"");
                sw.WriteLine(" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"");
                sw.WriteLine(" xmlns:html=\"http://www.w3.org/TR/REC-html40\">");

                // Order matters: properties, styles and workbook-level names must come before the
                // Worksheet elements inside Workbook.
                writeBookInfo(book, sw);

                writeStyles(book, sw);
                writeNames(book.Names, sw);
                // Sheets are written in index order from 0 to SheetCount - 1, and every sheet is
                // written whether or not it has rows.
                for (int i = 0; i < book.SheetCount; i++)
                {
                    writeSheet(book.GetSheet(i), sw);
                }


                sw.WriteLine("</Workbook>");
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                sw.Flush();
                sw.Close();
            }
            return true;
        }

        /// <summary>
        /// String version of the properties block; the values from the book go into the text
        /// without any escaping.
        /// </summary>
        private static void writeBookInfo(GARTEDORWorkBook book, StreamWriter sw)
        {

            sw.WriteLine(" <DocumentProperties xmlns=\"urn:schemas-microsoft-com:office:office\">");

            sw.WriteLine("  <Author>{0}</Author>", book.Author);
            sw.WriteLine("  <LastAuthor>{0}</LastAuthor>", book.LastAuthor);
            sw.WriteLine("  <Created>{0}</Created>", book.Created);
            DateTime dt = DateTime.Now;
            // The {0:yyyy-MM-ddTHH:mm:ssZ} format writes local time with a literal Z appended; it
            // does not convert to UTC.
            sw.WriteLine("  <LastSaved>{0:yyyy-MM-ddTHH:mm:ssZ}</LastSaved>", dt);
            sw.WriteLine("  <Company>Fabrikam</Company>");
            sw.WriteLine("  <Version>3.0001</Version>");
            sw.WriteLine(" </DocumentProperties>");


        }

        private static void writeStyles(GARTEDORWorkBook book, StreamWriter sw)
        {

            sw.WriteLine(" <Styles>");

            foreach (KeyValuePair<string, string> kv in book.StylesMap)
            {
                sw.Write("  <Style ss:ID=\"{0}\">", kv.Key);
                // Unlike the XmlTextWriter path, the style value is written raw, so StylesMap
                // values must already be well-formed XML fragments.
                sw.Write(kv.Value);
                sw.WriteLine("  </Style>");
            }


            sw.WriteLine(" </Styles>");

        }

        /// <summary>
        /// A sheet is written as Worksheet containing its names, then a Table of columns and rows,
        /// then WorksheetOptions, then any charts.
        /// </summary>
        private static void writeSheet(KDSheet sheet, StreamWriter sw)
        {
            //Worksheet 注意大写       ss:Name 
            sw.WriteLine("<Worksheet ss:Name=\"{0}\" ss:CodeName=\"{1}\">", sheet.SheetName, sheet.SheetName);

            // Sheet-level names use the same writer as workbook names, and nothing is written when
            // the list is empty.
            writeNames(sheet.Names, sw);
            long iexptcol = sheet.ExpandedCols;
            long iexptrows = sheet.ExpandedRows;

            // The default column width and row height are stored in pixels and converted to points
            // with DevExpress GraphicsUnitConverter before they go into the Table attributes.
            sw.WriteLine(" <Table ss:ExpandedColumnCount=\"{0:d}\" ss:ExpandedRowCount=\"{1:d}\"  ss:DefaultColumnWidth=\"{2:g}\" ss:DefaultRowHeight=\"{3:g}\">", iexptcol, iexptrows, DevExpress.XtraPrinting.GraphicsUnitConverter.Convert((float)sheet.DefColWidth, System.Drawing.GraphicsUnit.Pixel, System.Drawing.GraphicsUnit.Point), DevExpress.XtraPrinting.GraphicsUnitConverter.Convert((float)sheet.DefRowHeight, System.Drawing.GraphicsUnit.Pixel, System.Drawing.GraphicsUnit.Point));

            wrieteCols(sheet, sw);

            writeRows(sheet, sw);

            sw.WriteLine(" </Table>");

            // Options and charts are written after the Table element is closed, as siblings inside
            // Worksheet.
            writeSheetOpiton(sheet, sw);

            writeChart(sheet, sw);

            sw.WriteLine("</Worksheet>");
        }
        private static void writeChart(KDSheet sheet, StreamWriter sw)
        {
            // Each entry in Charts is a ready-made XML string, wrapped in x:Chart and copied
            // through unchanged.
            foreach (string content in sheet.Charts)
            {
                sw.WriteLine("<x:Chart ObjectType=\"Chart\">");
                sw.Write(content);
                sw.WriteLine("</x:Chart>");
            }
        }

        private static void wrieteCols(KDSheet sheet, StreamWriter sw)
        {
            SortedColumnArray cols = sheet.GetCols();
        }

        /// <summary>
        /// Writes a KDNames block with one NamedRange per entry, using the dictionary key as
        /// ss:Name.
        /// </summary>
        private static void writeNames(KDNameList names, StreamWriter sw)
        {

            // An empty name list writes nothing at all, not even an empty KDNames element.
            if (names.Count > 0)
            {
                sw.WriteLine("<KDNames>");

                foreach (KeyValuePair<string, KDName> kv in names)
                {
                    KDName kname = kv.Value;
                    string refersTo = kname.RefersTo;
                    // Quotes would end the attribute, so they become &quot;. Other characters are
                    // written as they are.
                    refersTo = refersTo.Replace("\"", "&quot;");

                    // The name key and MacroType go in unescaped; only RefersTo has its quotes
                    // replaced.
                    sw.Write(" <NamedRange ss:Name=\"{0}\" ss:RefersTo=\"{1}\" ss:MacroType=\"{2}\" ", kv.Key, refersTo, kname.MacroType);
                    // ss:Hidden is written only for hidden names, so a missing attribute means
                    // visible.
                    if (kname.Hidden)
                    {
                        sw.Write("ss:Hidden=\"1\"");
                    }
                    sw.WriteLine("/>");


                }

                sw.WriteLine("</KDNames>");
            }

        }
        /// <summary>
        /// Walks only the rows that exist in the SortedRowArray. Gaps between them are encoded with
        /// ss:Index rather than written as empty rows.
        /// </summary>
        private static void writeRows(KDSheet sheet, StreamWriter sw)
        {
            SortedRowArray ra = sheet.GetRows();

            // preMark holds the 0-based index the next row would take if there were no gap.
            // Example: rows with IntMark 0, 1 and 4 give no Index, then no Index, then
            // ss:Index="5", because preMark is 2 when row 4 arrives.
            long preMark = 0;
            for (int i = 0; i < ra.Size; i++)
            {
                KDRow row = ra.GetAt(i);
                sw.Write("<Row ");
                if (preMark != row.IntMark)
                {

                    sw.Write(" ss:Index=\"{0:d}\"", row.IntMark + 1);
                }
                // Updated even when no Index was written, so the next row is always compared with
                // the one just after this row.
                preMark = row.IntMark + 1;
                if (row.Style != null)
                {
                    sw.Write(" ss:StyleID=\"{0}\"", row.Style);
                }

                if (!row.Visiable)
                    sw.Write(" ss:Hidden=\"1\"");

                // Height is written only when it differs from the sheet default, and it is
                // converted from pixels to points.
                if (row.Height != sheet.DefRowHeight)
                    sw.Write("  ss:Height=\"{0:g}\"", DevExpress.XtraPrinting.GraphicsUnitConverter.Convert(row.Height, System.Drawing.GraphicsUnit.Pixel, System.Drawing.GraphicsUnit.Point));
                sw.WriteLine(">");

                // Cells are written inside this Row element, using their own column gap tracking.
                writeCells(sheet, row, sw);

                sw.WriteLine("</Row>");

            }

        }

        /// <summary>
        /// Writes each cell that exists in the row, with optional ss:Index, merge span, style,
        /// formula, a typed Data element and a CellName element.
        /// </summary>
        private static void writeCells(KDSheet sheet, KDRow row, StreamWriter sw)
        {
            // Same gap scheme as rows but over columns: preMark restarts at 0 for each row, so the
            // first cell gets ss:Index only if it is not in column 0.
            long preMark = 0;
            for (int i = 0; i < row.Size; i++)
            {
                KDCell cell = row.GetAt(i);
                sw.Write("<Cell ");
                if (preMark != cell.IntMark)
                {

                    sw.Write(" ss:Index=\"{0:d}\"", cell.IntMark + 1);
                }

                preMark = cell.IntMark + 1;



                // Looks up the merge block that covers this row and column; null means the cell is
                // not merged.
                CellBlock block = sheet.SheetOption.Merger.SearchBlock(row.IntMark, cell.IntMark);



                // Merge spans are written only on the cell at the block's starting row (_row) and
                // column (Col), so the other cells inside the block get no merge attributes.
                if (block != null && row.IntMark == block._row && cell.IntMark == block.Col)
                {
                    if (block.Row2 != block.Row)
                    {

                        // The spans count the extra rows and columns. Example: a block from row 2
                        // to row 4 and column 1 to column 3 gives MergeDown="2" and
                        // MergeAcross="2".
                        sw.Write(" ss:MergeDown=\"{0:d}\"", (block.Row2 - block.Row));
                    }
                    if (block.Col2 != block.Col)
                    {

                        sw.Write(" ss:MergeAcross=\"{0:d}\"", (block.Col2 - block.Col));
                    }
                }

                if (cell.Style != null)
                {

                    sw.Write(" ss:StyleID=\"{0}\"", cell.Style);
                }


                String tmpFormula = cell.GetFormula();
                // A formula is written only when it is non-empty and begins with "=". Other
                // formula text is ignored, and the cell is still written from its value.
                if (tmpFormula != null && tmpFormula != "" && tmpFormula.StartsWith("="))
                {
                    sw.Write(" ss:Formula=\"{0}\"", cell.GetFormula());

                }

                if (cell.getValue() != null)
                {
                    Variant value = cell.getValue();

                    int vt = value.GetVt();
                    String tagtype = "";
                    // Maps the Variant type code to a Data type: codes 1–6 and 9 give Number, 8
                    // gives Boolean, 11 gives DateTime and 10 gives String. Any other code leaves
                    // tagtype empty.
                    switch (vt)
                    {
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 9:
                            {
                                tagtype = "Number";
                                break;
                            }
                        case 8:
                            {
                                tagtype = "Boolean";
                                break;
                            }
                        case 11:
                            {
                                tagtype = "DateTime";
                                break;
                            }

                        case 10:
                            {
                                tagtype = "String";

                                break;
                            }

                    }
                    // Boolean values are written as 1 or 0 rather than as the Variant's own text.
                    if (tagtype == "Boolean")
                    {
                        if (value.BooleanValue())
                        {
                            sw.Write(" ><Data ss:Type=\"{0}\">1</Data>", tagtype, value.ToString());
                        }
                        else
                        {
                            sw.Write(" ><Data ss:Type=\"{0}\">0</Data>", tagtype);
                        }
                    }
                    else
                    {
                        if (tagtype != "")
                        {
                            sw.Write(" ><Data ss:Type=\"{0}\">{1}</Data>", tagtype, value.ToString());
                        }
                        else
                        {
                            // An untyped value with no CellName closes the cell as an empty
                            // element; continue skips the closing tag below, since the element is
                            // already complete.
                            if (cell.CellName == null || cell.CellName == "")
                            {
                                sw.WriteLine(" />");
                                continue;
                            }
                            else
                            {
                                sw.Write(" >");
                            }

                        }

                    }


                    // CellName goes after the Data element and before </Cell>, and is omitted when
                    // null or empty.
                    if (cell.CellName != null && cell.CellName != "")
                    {

                        sw.Write("<CellName>{0}</CellName>", cell.CellName);
                    }




                }
                sw.WriteLine("</Cell>");

            }

        }


        /// <summary>
        /// WorksheetOptions always holds ProtectObjects and ProtectScenarios set to False, with the
        /// page setup written before them when there is any.
        /// </summary>
        private static void writeSheetOpiton(KDSheet sheet, StreamWriter sw)
        {

            sw.WriteLine("<WorksheetOptions xmlns=\"urn:schemas-microsoft-com:office:excel\">");

            writePrint(sheet, sw);

            sw.WriteLine(" <ProtectObjects>False</ProtectObjects>");
            sw.WriteLine(" <ProtectScenarios>False</ProtectScenarios>");

            sw.WriteLine("</WorksheetOptions>");

        }

        /// <summary>
        /// Writes PageSetup only when some print setting differs from its default, and writes Print
        /// only when a paper size index of 1 or more is set.
        /// </summary>
        private static void writePrint(KDSheet sheet, StreamWriter sw)
        {

            PrintSystem pt = sheet.PrintSystem;

            // A margin of 150 on all four sides counts as the default. Changing any one of them
            // makes all four margins be written.
            bool hasMargin = (pt.MarginLeft != 150 || pt.MarginRight != 150 || pt.MarginTop != 150 || pt.MarginBottom != 150);
            long hdcount = pt.Header.Count;
            long ftcount = pt.Footer.Count;
            // Returns early when there are no headers or footers, the margins are at default,
            // orientation is false and no print title rows or columns are set. In that case Print
            // is skipped too, even if a paper size is set.
            if (hdcount == 0 && ftcount == 0 && !hasMargin && pt.Orientation == false
              && pt.PrtTitleCols == 0 && pt.PrtTitleRows == 0)
            {
                return;
            }


            sw.WriteLine("    <PageSetup>");

            // Layout is written for landscape or for a non-zero start page. In portrait the
            // orientation attribute is left out, but the start page number is still written.
            if (pt.Orientation == true || pt.StartPageNumber != 0)
            {
                sw.WriteLine("   <Layout{0}  x:StartPageNumber=\"{1}\"/>",
                  pt.Orientation ? " x:Orientation=\"Landscape\"" : "", pt.StartPageNumber);
            }

            // The first header is written as Header, then every header, the first included, is
            // written again as x:Header2 with its 0-based position.
            if (hdcount > 0)
            {
                HeaderFooterContent content = pt.Header[0];
                sw.WriteLine("<Header x:Data=\"{0}\"/>", content.Data);
                for (int i = 0; i < hdcount; i++)
                {
                    content = pt.Header[i];
                    sw.WriteLine("<x:Header2 ss:Index=\"{0}\" x:Data=\"{1}\"/>", i, content.Data);
                }


            }

            if (ftcount > 0)
            {
                HeaderFooterContent content1 = pt.Footer[0];
                sw.WriteLine("<Footer x:Data=\"{0}\"/>", content1.Data);
                for (int i = 0; i < ftcount; i++)
                {
                    content1 = pt.Footer[i];
                    sw.WriteLine("<x:Footer2 ss:Index=\"{0}\" x:Data=\"{1}\"/>", i, content1.Data);
                }

            }

            if (hasMargin)
            {
                // Each margin value is divided by 254.3. For example, a stored margin of 150 comes
                // out as about 0.59.
                sw.WriteLine("<PageMargins x:Bottom=\"{0:g}\" x:Left=\"{1:g}\" x:Right=\"{2:g}\" x:Top=\"{3:g}\"/>"
                      , pt.MarginBottom / 254.3, pt.MarginLeft / 254.3, pt.MarginRight / 254.3, pt.MarginTop / 254.3);
            }

            sw.WriteLine("    </PageSetup>");


            // A paper size index below 1 means no Print element at all.
            bool hasPrint = ((int)pt.PaperSizeIndex >= 1);
            if (!hasPrint)
                return;

            sw.WriteLine("<Print>");

            sw.WriteLine("<PaperSizeIndex>{0:d}</PaperSizeIndex>", pt.PaperSizeIndex);
            if (pt.PrintGridlines)
                sw.WriteLine("<Gridlines/>");
            // Scale, FitWidth and FitHeight are written only when they differ from 100, 1 and 1.
            if (pt.Zoom != 100)
                sw.WriteLine("<Scale>{0:d}</Scale>", pt.Zoom);
            if (pt.FitWidth != 1)
                sw.WriteLine("<FitWidth>{0:d}</FitWidth>", pt.FitWidth);
            if (pt.FitHeight != 1)
                sw.WriteLine("<FitHeight>{0:d}</FitHeight>", pt.FitHeight);


            sw.WriteLine("</Print>");

        }

        #endregion
    }
}
