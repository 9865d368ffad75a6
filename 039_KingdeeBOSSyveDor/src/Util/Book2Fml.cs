/*
 * Serializes a workbook model to XML text in two layouts. The XmlTextWriter overload of Write2Xml
 * builds a Workbook element through XmlWriter calls, writing the properties block and a Style
 * element for each StylesMap entry. The StreamWriter overload writes a Spread document as literal
 * text lines. Its sections are, in order: properties, settings, named styles, custom names,
 * presentation, drawing and cell data. The settings, presentation, drawing and data sections each
 * loop over every sheet by index, so a sheet appears once in each. Many fragments held by the
 * model as ready-made XML are written verbatim, so the output is only as well formed as those
 * strings.
 */
using DevExpress.XtraPrinting;
using Kingdee.BOS.SyveDor.Model;
using System;
using System.Drawing;
using System.IO;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml;

namespace Kingdee.BOS.SyveDor.Util
{
    /// <summary> 
    /// Book和Fml格式文件的存取处理
    /// </summary>
    /// <remarks>
    /// <para>Fml格式要求XML标签区分大小写</para>
    /// </remarks>
    internal class Book2Fml {

        /// <summary>
        /// Matches runs of the five characters XML reserves for markup. Only the name escaping in
        /// writeRootWorkBookInSettings uses it.
        /// </summary>
        private const string SPECIALCHARSPATTERN = "[<>'&\"]+";
        
        /// <summary>
        /// Writes the Workbook root with its namespace attributes, then the properties, an empty
        /// ExcelWorkbook element and the styles, and closes the document. The writer is switched to
        /// two-space indented output but is not closed here, so the caller keeps ownership of it.
        /// </summary>
        public static void Write2Xml(GARTEDORWorkBook book, XmlTextWriter tw) {
            XmlWriterSettings xserttings = new XmlWriterSettings();
            xserttings.Indent=true;

            tw.Formatting = System.Xml.Formatting.Indented;
            tw.Indentation = 2;

            tw.WriteStartDocument();
            tw.WriteStartElement("Workbook");
            // The three-argument overload takes a local name, a namespace and a value, so this
            // writes an attribute named xmlns. The four-argument calls below take a prefix, a
            // local name, a namespace and a value, so they write xmlns:o, xmlns:x and so on.
            tw.WriteAttributeString("xmlns", null, "\"urn:schemas-microsoft-com:office:spreadsheet\"");
            tw.WriteAttributeString("xmlns", "o", null, "\"urn:schemas-microsoft-com:office:office\"");
            tw.WriteAttributeString("xmlns", "x", null, "\"urn:schemas-microsoft-com:office:excel\"");
            tw.WriteAttributeString("xmlns", "ss", null, "\"urn:schemas-microsoft-com:office:spreadsheet\"");
            tw.WriteAttributeString("xmlns", "html", null, "\"http://www.w3.org/TR/REC-html40\"");

            // The properties go right after the root's attributes, because an XmlWriter accepts no
            // more attributes on Workbook once a child element has been started.
            writeBookInfo(book, tw);

            for (int sheet = 0; sheet < book.SheetCount; sheet++) {
            }

            // ExcelWorkbook gets only its own xmlns attribute and no content.
            tw.WriteStartElement("ExcelWorkbook");
            tw.WriteAttributeString("xmlns", null, "\"urn:schemas-microsoft-com:office:spreadsheet\"");
            tw.WriteEndElement();

            // Write styles
            writeStyles(book, tw);

            // Closes Workbook; WriteEndDocument then ends the document that WriteStartDocument
            // opened.
            tw.WriteEndElement();

            tw.WriteEndDocument();
        }

        /// <summary>
        /// 输出Excel文件描述信息
        /// </summary>
        /// <param name="book"></param>
        /// <param name="tw"></param>
        private static void writeBookInfo(GARTEDORWorkBook book, XmlTextWriter tw) {
            // Author, LastAuthor and Created come from the book, while LastSaved is taken from the
            // local clock at the moment of writing.
            tw.WriteStartElement("DocumentProperties");
            tw.WriteElementString("Author", book.Author);
            tw.WriteElementString("LastAuthor", book.LastAuthor);
            tw.WriteElementString("Created", book.Created);
            DateTime now = DateTime.Now;
            // T and Z are not .NET date format specifiers, so they are copied as literal
            // characters around the local time.
            tw.WriteElementString("LastSaved", XmlConvert.ToString(now, "yyyy-MM-ddTHH:mm:ssZ"));
            // Company and Version are fixed strings, not values read from the book.
            tw.WriteElementString("Company", "Contoso");
            tw.WriteElementString("Version", "3.00");
            tw.WriteEndElement();
        }

        private static void writeStyles(GARTEDORWorkBook book, XmlTextWriter tw) {
            tw.WriteStartElement("Styles");

            // Each StylesMap entry becomes one Style element, with the key as its ss:ID attribute
            // and the value as its text.
            foreach (var kv in book.StylesMap) {
                var kv1 = kv;
                tw.WriteStartElement("Style");
                tw.WriteAttributeString("ss:ID", kv1.Key);
                // WriteString escapes markup characters, so a value that holds XML appears as text
                // rather than as nested elements.
                tw.WriteString(kv1.Value);
                tw.WriteEndElement();
            }
            tw.WriteEndElement();
        }

        public static bool Write2Xml(GARTEDORWorkBook book, StreamWriter sw) {
            try {
                // The sections follow each other in this fixed order, and each helper opens and
                // closes its own tags, so reordering the calls changes the document's structure.
                sw.WriteLine(@"<?xml version=""1.0"" ?>");
                sw.WriteLine("<Spread class=\"FarPoint.Win.Spread.FpSpread\">");
                writeBookInfo(book, sw);
                writeSettings(book, sw);
                writeStyles(book, sw);
                writeCustomNames(book.Names, sw);
                writePresentation(book, sw);
                writeDrawing(book, sw);
                writeData(book, sw);

                sw.WriteLine("</Spread>");
            }
            finally {
                // The finally block flushes and closes the caller's writer even when a helper
                // throws. The exception still propagates, so true is returned only on success, and
                // the writer cannot be used after the call either way.
                sw.Flush();
                sw.Close();
            }
            return true;
        }

        /// <summary>
        /// 输出Excel文件描述信息
        /// </summary>
        /// <param name="book"></param>
        /// <param name="sw"></param>
        private static void writeBookInfo(GARTEDORWorkBook book, StreamWriter sw) {
            // Author, LastAuthor and Created are formatted into the lines as given, and Company
            // and Version are fixed text.
            sw.WriteLine(" <DocumentProperties xmlns=\"urn:schemas-microsoft-com:office:office\">");
            sw.WriteLine("  <Author>{0}</Author>", book.Author);
            sw.WriteLine("  <LastAuthor>{0}</LastAuthor>", book.LastAuthor);
            sw.WriteLine("  <Created>{0}</Created>", book.Created);
            DateTime now = DateTime.Now;
            // The composite format uses the same pattern as the XML overload, so T and Z again
            // appear literally after the local time.
            sw.WriteLine("  <LastSaved>{0:yyyy-MM-ddTHH:mm:ssZ}</LastSaved>", now);
            sw.WriteLine("  <Company>Contoso</Company>");
            sw.WriteLine("  <Version>3.0001</Version>");
            sw.WriteLine(" </DocumentProperties>");
        }

        /// <summary>
        /// 输出Settings
        /// </summary>
        /// <param name="book"></param>
        /// <param name="sw"></param>
        private static void writeSettings(GARTEDORWorkBook book, StreamWriter sw) {
            // Settings holds the workbook-level block first and then one entry per sheet.
            sw.WriteLine(" <Settings>");
            writeRootWorkBookInSettings(book, sw);
            writeSheetsInSettings(book, sw);
            sw.WriteLine(" </Settings>");
        }

        /// <summary>
        /// Writes the active sheet index, one element per defined name with its RefersTo as the
        /// element text, and an optional Tag.
        /// </summary>
        private static void writeRootWorkBookInSettings(GARTEDORWorkBook book, StreamWriter sw) {
            //|KDNames|saves many names.
            KDName robj = null;

            sw.WriteLine(" <RootWorkbook>");
            sw.WriteLine(string.Format(" <ActiveSheetIndex>{0}</ActiveSheetIndex>", book.GetActiveSheetIndex()));
            // With no names, the loop is skipped and only the index and the optional Tag are
            // written.
            if (book.Names.Count > 0) {
                foreach (string rkey in book.Names.Keys) {
                    robj = book.Names[rkey];
                    string refersTo = robj.RefersTo;
                    if (!string.IsNullOrEmpty(robj.RefersTo)) {
                        // The matches are found in the original RefersTo and applied one by one to
                        // the copy. For "a<b&c", "<" at index 1 becomes "a&lt;b&c", and then "&"
                        // at 3 + 3 = 6 becomes "a&lt;b&amp;c".
                        MatchCollection mc = Regex.Matches(robj.RefersTo, SPECIALCHARSPATTERN);
                        // shift holds how far later characters have moved in the copy, because
                        // each match index still refers to the unmodified string.
                        int shift = 0;
                        foreach (Match m in mc) {
                            string replacedstr = string.Empty;
                            switch (m.Value) {
                                case @"<": replacedstr = @"&lt;"; break;
                                case @">": replacedstr = @"&gt;"; break;
                                case @"&": replacedstr = @"&amp;"; break;
                                case @"'": replacedstr = @"&apos;"; break;
                                case @"""": replacedstr = @"&quot;"; break;
                                default: break;

                            }
                            if (replacedstr != string.Empty) {
                                // Only this match is replaced, in a copy, so an entity already
                                // written is not escaped again and the book keeps its own text.
                                refersTo = refersTo.Remove(m.Index + shift, 1).Insert(m.Index + shift, replacedstr);
                                // Each entity replaces one character, so the copy grows by the
                                // entity's length minus one, for example 3 for "&lt;".
                                shift += replacedstr.Length - 1;
                            }
                        }
                    }
                    // The name itself is used as the element tag, so it must already be a valid
                    // XML name, and the escaped copy is written as the element's text.
                    sw.WriteLine(" <" + robj.Name + ">" + refersTo + "</" + robj.Name + ">");
                }
            }
            // Tag is written only when Settings has that key, and its value is written as is
            // inside an element declaring class, encoded and assembly attributes.
            if (book.Settings.ContainsKey("Tag")) {
                sw.WriteLine(string.Format(" <Tag class=\"Kingdee.BOS.SyveDor.Model.WorkBookExtProperty\" encoded=\"true\" assembly=\"Kingdee.BOS.SyveDor, Culture=neutral, PublicKeyToken=null\">{0}</Tag>", book.Settings["Tag"]));
            }
            sw.WriteLine(" </RootWorkbook>");


        }

        /// <summary>
        /// Sheets are visited by position from 0 to SheetCount - 1 through GetSheet.
        /// </summary>
        private static void writeSheetsInSettings(GARTEDORWorkBook book, StreamWriter sw) {
            sw.WriteLine(" <Sheets>");

            for (int sheet = 0; sheet < book.SheetCount; sheet++) {
                writeSheetInSettings(book.GetSheet(sheet), sw);
            }
            sw.WriteLine(" </Sheets>");
        }

        private static void writeSheetInSettings(KDSheet kdSheet, StreamWriter sw) {
            // The index attribute is the sheet's own SheetIndex, not the loop counter.
            sw.WriteLine(" <Sheet index=\"" + kdSheet.SheetIndex + "\" class=\"FarPoint.Win.Spread.SheetView\">");
            // SecurityElement.Escape turns the five reserved characters into entities, so a sheet
            // named "A&B" is written as "A&amp;B".
            sw.WriteLine(" <SheetName>" + SecurityElement.Escape(kdSheet.SheetName) + "</SheetName> ");
            
            sw.WriteLine("<TitleInfo class=\"FarPoint.Win.Spread.TitleInfo\">");
            // Each TitleInfo key becomes an element name, with the entry's ToString text as its
            // content, and entries whose text is empty are left out.
            foreach (string tikey in kdSheet.TitleInfo.Dict.Keys) {
                if(!string.IsNullOrEmpty(kdSheet.TitleInfo.Dict[tikey].ToString()))
                    sw.WriteLine("<" + tikey + ">" + kdSheet.TitleInfo.Dict[tikey].ToString() + "</" + tikey + ">");
            }
            sw.WriteLine("</TitleInfo>");

            sw.WriteLine("<Categories>");
            sw.WriteLine("  <Layout>");
            // The Layout block copies the frozen counts, the sheet size and the active cell
            // straight from the sheet.
            sw.WriteLine(string.Format("    <FrozenRowCount>{0}</FrozenRowCount>", kdSheet.FrozenRowCount));
            sw.WriteLine(string.Format("    <FrozenColumnCount>{0}</FrozenColumnCount>", kdSheet.FrozenColumnCount));
            sw.WriteLine(string.Format("    <RowCount>{0}</RowCount>", kdSheet.RowCount));
            sw.WriteLine(string.Format("    <ColumnCount>{0}</ColumnCount>", kdSheet.ColumnCount));
            sw.WriteLine(string.Format("    <ActiveRowIndex>{0}</ActiveRowIndex>", kdSheet.ActiveRowIndex));
            sw.WriteLine(string.Format("    <ActiveColumnIndex>{0}</ActiveColumnIndex>", kdSheet.ActiveColumnIndex));
            sw.WriteLine("  </Layout>");
            sw.WriteLine("  <Miscellaneous>");
            // A null KDSheetTag yields an empty Tag element, not a missing one.
            sw.WriteLine(string.Format("    <Tag>{0}</Tag>", (kdSheet.KDSheetTag == null ? "" : kdSheet.KDSheetTag)));
            sw.WriteLine("  </Miscellaneous>");
            sw.WriteLine("</Categories>");
            sw.WriteLine(" </Sheet>");
        }

        /// <summary>
        /// stylefile
        /// </summary>
        private static void writeStyles(GARTEDORWorkBook book, StreamWriter sw) {
            // KDNamedStyles is written verbatim between the NamedStyles tags, so it must already
            // be a well-formed XML fragment.
            sw.WriteLine(" <Styles>");
            sw.WriteLine(@" <NamedStyles class=""FarPoint.Win.Spread.NamedStyleCollection"" >");
            sw.WriteLine(book.KDNamedStyles);
            sw.WriteLine(@" </NamedStyles>");
            sw.WriteLine(" </Styles>");
        }

        private static void writePresentation(GARTEDORWorkBook book, StreamWriter sw) {
            // Presentation lists each sheet in index order, and writeSheetInPresentation fills in
            // each sheet's content.
            sw.WriteLine(" <Presentation>");
            sw.WriteLine(" <Sheets>");
            for (int sheet = 0; sheet < book.SheetCount; sheet++) {
                writeSheetInPresentation(book.GetSheet(sheet), sw);
            }
            sw.WriteLine(" </Sheets>");
            sw.WriteLine(" </Presentation>");
        }

        private static void writeSheetInPresentation(KDSheet sheet, StreamWriter sw) {
            // A sheet's presentation holds, in this order: viewport, axis models, style models,
            // span models, notes and filter bar.
            sw.WriteLine(" <Sheet index=\"" + sheet.SheetIndex.ToString() + "\">");
            writeViewportInfoSheetInPresentation(sheet, sw);
            writeAxisModelsSheetInPresentation(sheet, sw);
            writeStyleModelsSheetInPresentation(sheet, sw);
            writeSpanModelsSheetInPresentation(sheet, sw);
            //need write the notes
            writeNotesInPresentation(sheet, sw);
            //need write the filterbar
            writeFilterBarInPresentation(sheet, sw);
            sw.WriteLine(" </Sheet>");
        }

        private static void writeViewportInfoSheetInPresentation(KDSheet sheet, StreamWriter sw) {
            // ViewportInfo is a stored fragment written as is, and a null value leaves only a line
            // break.
            sw.WriteLine(sheet.Presentation.ViewportInfo);
        }

        private static void writeAxisModelsSheetInPresentation(KDSheet sheet, StreamWriter sw) {
            sw.WriteLine(" <AxisModels>");
            // The count attribute carries the full RowCount, while the items list only the rows
            // that differ from the defaults.
            sw.WriteLine(" <Row class=\"FarPoint.Win.Spread.Model.DefaultSheetAxisModel\" orientation=\"Vertical\" count=\"" + sheet.RowCount + "\">");
            sw.WriteLine(" <Items>");
            // A fixed item with index -1 always comes before the per-row items.
            sw.WriteLine(" <Item index=\"-1\" />");
            SortedRowArray rows = sheet.GetRows();
            KDRow row = null;
            for (int y = 0; y < rows.Size; y++) {
                row = rows.GetAt(y);

                //only record hidden,not default height.
                if (!row.Visiable || row.Height != sheet.DefRowHeight) {
                    sw.Write("<Item  index=\"{0:d}\">", row.IntMark);
                    if (!row.Visiable) {
                        sw.Write(" <Visible>False</Visible> ");
                    }
                    if (row.Height != sheet.DefRowHeight) {
                        sw.Write("  <Size>" + row.Height + "</Size> ");
                    }
                    sw.WriteLine(@"</Item>");

                }
            }
            sw.WriteLine(" </Items>");
            sw.WriteLine(" </Row>");

            sw.WriteLine(" <Column class=\"FarPoint.Win.Spread.Model.DefaultSheetAxisModel\" orientation=\"Horizontal\" count=\"" + sheet.ColumnCount + "\">");
            sw.WriteLine(" <Items>");
            sw.WriteLine(" <Item index=\"-1\" />");
            SortedColumnArray cols = sheet.GetCols();
            KDColumn col = null;
            for (int x = 0; x < cols.Size; x++) {
                col = cols.GetAt(x);
                // Columns follow the same rule as rows, using DefColWidth and the column's own
                // IntMark as the index.
                if (!col.Visiable || col.Width != sheet.DefColWidth) {
                    sw.Write("<Item  index=\"{0:d}\">", col.IntMark);
                    if (!col.Visiable) {
                        sw.Write(" <Visible>False</Visible> ");
                    }
                    if (col.Width != sheet.DefColWidth) {
                        sw.Write("  <Size>" + col.Width + "</Size> ");
                    }
                    sw.WriteLine(@"</Item>");
                }
            }
            sw.WriteLine(" </Items>");
            sw.WriteLine(" </Column>");
            sw.WriteLine(" </AxisModels>");
        }

        private static void writeStyleModelsSheetInPresentation(KDSheet sheet, StreamWriter sw) {
            // If the stored StyleModels fragment is null, empty or only whitespace, the whole
            // StyleModels element is omitted.
            if (string.IsNullOrWhiteSpace(sheet.Presentation.StyleModels)) return;
            sw.WriteLine(" <StyleModels>");
            // The raw style fragment is wrapped in a DataArea sized by the sheet's RowCount and
            // ColumnCount.
            sw.WriteLine(string.Format("<DataArea class=\"FarPoint.Win.Spread.Model.DefaultSheetStyleModel\" Rows=\"{0}\" Columns=\"{1}\">", sheet.RowCount, sheet.ColumnCount));
            sw.WriteLine(sheet.Presentation.StyleModels);
            sw.WriteLine(" </DataArea>");
            sw.WriteLine(" </StyleModels>");
        }

        private static void writeSpanModelsSheetInPresentation(KDSheet sheet, StreamWriter sw) {
            //<SpanModels>
            //    <DataArea class="FarPoint.Win.Spread.Model.DefaultSheetSpanModel">
            //        <CellRange Row="8" Column="0" RowCount="1" ColumnCount="2" />
            //        <CellRange Row="22" Column="0" RowCount="1" ColumnCount="2" />
            //    </DataArea>
            //</SpanModels>
            if (sheet.SheetOption.Merger.Size == 0) {
                return;
            }
            sw.WriteLine(" <SpanModels>");
            sw.WriteLine(" <DataArea class=\"FarPoint.Win.Spread.Model.DefaultSheetSpanModel\">");
            for (int i = 0; i < sheet.SheetOption.Merger.Size; i++) {
                CellBlock blk = sheet.SheetOption.Merger.GetBlock(i);
                // RowCount and ColumnCount are the differences Row2 - Row and Col2 - Col. A block
                // with Row 8, Row2 9, Col 0 and Col2 2 gives the first CellRange shown in the
                // sample above.
                sw.WriteLine("  <CellRange Row=\"{0:d}\" Column=\"{1:d}\" RowCount=\"{2:d}\" ColumnCount=\"{3:d}\" />", blk.Row, blk.Col, blk.Row2 - blk.Row, blk.Col2 - blk.Col);
            }
            sw.WriteLine(" </DataArea>");
            sw.WriteLine(" </SpanModels>");
        }

        private static void writeNotesInPresentation(KDSheet sheet, StreamWriter sw) {
            // Notes is a stored fragment written as is.
            sw.WriteLine(sheet.Presentation.Notes);
        }
        private static void writeFilterBarInPresentation(KDSheet sheet, StreamWriter sw) {
            int colCount = sheet.ColumnCount;
            // A sheet with zero columns still gets a filter-bar style that spans 50 columns.
            if (colCount == 0) colCount = 50;
            //< FilterBar class="FarPoint.Win.Spread.FilterBar">
            //    <Height> 22 </Height >
            //    <Style class="FarPoint.Win.Spread.Model.DefaultSheetStyleModel" Rows="1" Columns="15">
            //        <DefaultStyle class="FarPoint.Win.Spread.StyleInfo" Parent="FilterBarEnhanced" />
            //        <ConditionalFormatCollections />
            //    </Style>
            //</FilterBar>
            sw.WriteLine(@"<FilterBar class=""FarPoint.Win.Spread.FilterBar"">");
            // The height of 22 and the alternate row count of 2 are fixed and are not read from
            // the sheet.
            sw.WriteLine("  <Height> 22 </Height >");
            sw.WriteLine("  <Style class=\"FarPoint.Win.Spread.Model.DefaultSheetStyleModel\" Rows=\"1\" Columns=\"" + colCount + "\">");
            sw.WriteLine("      <AltRowCount>2</AltRowCount>");
            sw.WriteLine("      <DefaultStyle class=\"FarPoint.Win.Spread.StyleInfo\" Parent=\"FilterBarEnhanced\" />");
            sw.WriteLine("      <ConditionalFormatCollections />");
            sw.WriteLine("  </Style>");
            sw.WriteLine("</FilterBar>");
        }
        private static void writeDrawing(GARTEDORWorkBook book, StreamWriter sw) {
            // Drawing, like Presentation, contains one entry per sheet in index order.
            sw.WriteLine(" <Drawing>");
            sw.WriteLine(" <Sheets>");
            for (int sheet = 0; sheet < book.SheetCount; sheet++) {
                writeSheetInDrawing(book.GetSheet(sheet), sw);
            }
            sw.WriteLine(" </Sheets>");
            sw.WriteLine(" </Drawing>");
        }

        private static void writeSheetInDrawing(KDSheet sheet, StreamWriter sw) {
            // Each sheet's DrawingXML is written verbatim, without its own wrapper element.
            sw.WriteLine(sheet.DrawingXML);
        }
        private static void writeData(GARTEDORWorkBook book, StreamWriter sw) {
            sw.WriteLine(" <Data>");
            // Cross-sheet references are always enabled in the data section.
            sw.WriteLine(" <EnableCrossSheetReference>True</EnableCrossSheetReference>");
            sw.WriteLine(" <Sheets>");
            for (int sheet = 0; sheet < book.SheetCount; sheet++) {
                writeSheetInData(book.GetSheet(sheet), sw);
            }
            sw.WriteLine(" </Sheets>");
            sw.WriteLine(" </Data>");
        }

        private static void writeSheetInData(KDSheet sheet, StreamWriter sw) {
            KDName kdsname = null;
            sheet.Book.Names.TryGetValue("AutoCaculate", out kdsname);
            //Sheet
            sw.WriteLine(" <Sheet index=\"" + sheet.SheetIndex.ToString() + "\">");
            // DataArea holds the sheet name and the cells, and the header and footer models that
            // follow are sized from the same RowCount and ColumnCount.
            sw.WriteLine(" <DataArea class=\"FarPoint.Win.Spread.Model.DefaultSheetDataModel\" rows=\"" + sheet.RowCount + "\" columns=\"" + sheet.ColumnCount + "\">");
            // Each of the four data models receives the identical calculation settings block from
            // WriteCommonAttribute.
            WriteCommonAttribute(sw);
            sw.WriteLine("<SheetName>" + SecurityElement.Escape(sheet.SheetName) + "</SheetName> ");
            writeCellsSheetInData(sheet, sw);
            sw.WriteLine(" </DataArea>");
            // The row header is a single column and the column header a single row.
            sw.WriteLine(" <RowHeader class=\"FarPoint.Win.Spread.Model.DefaultSheetDataModel\" rows=\"" + sheet.RowCount + "\" columns=\"1\">");
            WriteCommonAttribute(sw);
            sw.WriteLine(" </RowHeader>");
            sw.WriteLine(" <ColumnHeader class=\"FarPoint.Win.Spread.Model.DefaultSheetDataModel\" rows=\"1\" columns=\"" + sheet.ColumnCount + "\">");
            WriteCommonAttribute(sw);
            sw.WriteLine(" </ColumnHeader>");
            // The footer's one-row data model is nested inside an aggregation model with
            // model-change events marked as not suspended.
            sw.WriteLine(" <ColumnFooter class=\"FarPoint.Win.Spread.Model.AggregationDataModel\" >");
            sw.WriteLine(" <ModelChangeEventSuspended>False</ModelChangeEventSuspended>");
            sw.WriteLine(" <Model class=\"FarPoint.Win.Spread.Model.DefaultSheetDataModel\" rows=\"1\" columns=\"" + sheet.ColumnCount + "\">");
            WriteCommonAttribute(sw);
            sw.WriteLine(" </Model>");
            sw.WriteLine(" </ColumnFooter>");
            sw.WriteLine(" </Sheet>");
        }

        private static void writeCellsSheetInData(KDSheet kdSheet, StreamWriter sw) {
            sw.WriteLine(" <Cells>");
            // Rows are visited in the order stored in the sorted row array, and each row writes
            // its own cells.
            SortedRowArray rows = kdSheet.GetRows();
            for (int y = 0; y < rows.Size; y++) {
                KDRow row = rows.GetAt(y);
                writeCellSheetInData(kdSheet, row, sw);
            }
            sw.WriteLine(" </Cells>");
        }

        private static void writeCellSheetInData(KDSheet kdSheet, KDRow row, StreamWriter sw) {
            // A row has Size slots; slots whose GetAt result is null are skipped, so only
            // populated cells are written.
            for (int x = 0; x < row.Size; x++) {
                KDCell cell = row.GetAt(x);
                if (cell != null) {
                    sw.Write("<Cell ");
                    // The row and column attributes come from the row's and the cell's IntMark,
                    // not from the loop positions.
                    sw.Write(" row=\"{0:d}\"", row.IntMark);
                    sw.Write(" column=\"{0:d}\"", cell.IntMark);
                    sw.Write(" >");
                    string formula = cell.GetFormula();
                    // The formula is written only when it is non-empty, escaped with
                    // SecurityElement.Escape.
                    if (formula != null && formula != "") {
                        sw.Write(" <Formula>{0}</Formula>", SecurityElement.Escape(formula));
                    }

                    string calcError = cell.GetCalcError();
                    if (calcError != null && calcError != "") {
                        sw.Write(" <CalcError>{0}</CalcError>", SecurityElement.Escape(calcError));
                    }
                    if (cell.getValue() != null) {
                        Variant objValue = cell.getValue();
                        int vt = objValue.GetVt();
                        string dataType = "";
                        // Floating and decimal variant types map to System.Double, the small
                        // integer types map to System.Int32, and bool, date and string each map to
                        // their .NET type. Any other type leaves dataType empty, so no Data
                        // element is written.
                        switch (vt) {
                            case GlobalVariable.VT_R8: dataType = "System.Double"; break;//9
                            case GlobalVariable.VT_DECIMAL:
                            case GlobalVariable.VT_R4: dataType = "System.Double"; break;//5,6
                            case GlobalVariable.VT_I4:
                            case GlobalVariable.VT_I2:
                            case GlobalVariable.VT_I1: dataType = "System.Int32"; break;//2,3,4
                            case GlobalVariable.VT_BOOL: dataType = "System.Boolean"; break;//8
                            case GlobalVariable.VT_DATE: dataType = "System.DateTime"; break;//11
                            case GlobalVariable.VT_BSTR: dataType = "System.String"; break;//10
                            case GlobalVariable.VT_EMPTY: break;
                            case GlobalVariable.VT_NULL: break;
                            case GlobalVariable.VT_DISPATCH: break;//7
                            case GlobalVariable.VT_VARIANT: break;//12
                            case GlobalVariable.VT_OBJECT: break;//13
                            case GlobalVariable.VT_BYREF: break;//8192
                            case GlobalVariable.VT_ARRAY: break;//16384
                            default: break;
                        }
                        //<Data type="System.Boolean">True</Data>
                        if (dataType == "System.Boolean") {
                            if (objValue.BooleanValue()) {
                                sw.Write(" <Data type=\"{0}\">True</Data>", dataType);
                            }
                            else {
                                sw.Write(" <Data type=\"{0}\">False</Data>", dataType);
                            }
                        }
                        else if (dataType != "") {
                            // Other typed values are written as their escaped ToString text.
                            sw.Write(" <Data type=\"{0}\">{1}</Data>", dataType, SecurityElement.Escape(objValue.ToString()));
                            // When the cell also has a formula, writing replaces the cell's value
                            // with a new Variant built from the current one, so saving changes the
                            // model.
                            if (formula != null && formula != "") {
                                cell.SetValue(new Variant(objValue)    );
                            }
                        }
                    }
                    // A non-empty CellName is stored as a string-typed Tag element inside the
                    // cell.
                    if (!string.IsNullOrEmpty(cell.CellName)) {
                        sw.Write(" <Tag type=\"{0}\">{1}</Tag>", "System.String", SecurityElement.Escape(cell.CellName));
                    }
                    string strNote = cell.GetNote();
                    // The note is written only when non-empty, escaped like the formula.
                    if (!string.IsNullOrEmpty(strNote)) {
                        sw.Write(" <Note>{0}</Note>", SecurityElement.Escape(strNote));
                    }
                    sw.WriteLine("</Cell>");
                }
            }
        }

        private static void WriteCommonAttribute(StreamWriter sw) {
            // Every data model gets the same fixed settings: automatic calculation off, A1
            // references, no iteration, and an unbound new-row index of -1.
            sw.WriteLine("<AutoCalculation>False</AutoCalculation> ");
            sw.WriteLine("<AutoGenerateColumns>True</AutoGenerateColumns> ");
            sw.WriteLine("<ReferenceStyle>A1</ReferenceStyle>");
            sw.WriteLine("<Iteration>False</Iteration> ");
            sw.WriteLine("<MaximumIterations>1</MaximumIterations> ");
            sw.WriteLine("<MaximumChange>0.001</MaximumChange>");
            sw.WriteLine("<UnBoundNewRowIndex>-1</UnBoundNewRowIndex> ");

        }
        /// <summary>
        /// 保存自定义的名字
        /// </summary>
        /// <param name="names">名字列表</param>
        /// <param name="sw">文件流</param>
        private static void writeCustomNames(KDNameList names, StreamWriter sw) {
            // When the list is empty, no KDNames element is written at all.
            if (names.Count > 0) {
                sw.WriteLine("<KDNames>");
                foreach (var kvNames in names) {
                    // A null RefersTo is written as an empty attribute.
                    string refersTo = kvNames.Value.RefersTo ?? "";
                    // RefersTo sits inside a double-quoted attribute, so it is escaped like the
                    // sheet name.
                    refersTo = SecurityElement.Escape(refersTo);
                    // The key and MacroType are formatted into the attributes as given; only
                    // RefersTo goes through escaping.
                    sw.Write(" <NamedRange Name=\"{0}\" RefersTo=\"{1}\" MacroType=\"{2}\" ", kvNames.Key, refersTo, kvNames.Value.MacroType);
                    // The Hidden attribute appears only for hidden names and is omitted otherwise.
                    if (kvNames.Value.Hidden) {
                        sw.Write("Hidden=\"1\"");
                    }
                    sw.WriteLine(@"/>");
                }
                sw.WriteLine("</KDNames>");
            }
        }

        /// <summary>
        /// 将当前格式按照FML格式写入流
        /// </summary>
        /// <param name="sheet">需要写入的格式</param>
        /// <param name="sw">支持StreamWriter的流对象</param>
        private static void writeSheet(KDSheet sheet, StreamWriter sw) {

            //<Worksheet ss:Name="Sheet1" ss:CodeName="Sheet1">
            sw.WriteLine("<Worksheet ss:Name=\"{0}\" ss:CodeName=\"{1}\">", SecurityElement.Escape(sheet.SheetName), SecurityElement.Escape(sheet.SheetName));

            // Within a Worksheet, the names come before the Table, and the Table is followed by
            // the worksheet options and then the charts.
            writeNames(sheet.Names, sw);

            // The expanded counts are written as integers. The default column width and row height
            // are converted from pixels to points with the DevExpress GraphicsUnitConverter.
            sw.WriteLine(" <Table ss:ExpandedColumnCount=\"{0:d}\" ss:ExpandedRowCount=\"{1:d}\"  ss:DefaultColumnWidth=\"{2:g}\" ss:DefaultRowHeight=\"{3:g}\">"
                , sheet.ExpandedCols, sheet.ExpandedRows
                , GraphicsUnitConverter.Convert((float)sheet.DefColWidth, GraphicsUnit.Pixel, GraphicsUnit.Point)
                , GraphicsUnitConverter.Convert((float)sheet.DefRowHeight, GraphicsUnit.Pixel, GraphicsUnit.Point));
            wrieteCols(sheet, sw);
            writeRows(sheet, sw);
            sw.WriteLine(" </Table>");

            writeSheetOpiton(sheet, sw);
            
            writeChart(sheet, sw);

            sw.WriteLine(@"</Worksheet>");
        }

        private static void writeChart(KDSheet sheet, StreamWriter sw) {
            // Each chart string is written raw inside its own x:Chart element.
            foreach (string item in sheet.Charts) {
                sw.WriteLine("<x:Chart ObjectType=\"Chart\">");
                sw.Write(item);
                sw.WriteLine("</x:Chart>");
            }
        }

        private static void wrieteCols(KDSheet sheet, StreamWriter sw) {
            SortedColumnArray cols = sheet.GetCols();
        }


        private static void writeNames(KDNameList names, StreamWriter sw) {
            // These names use ss:-prefixed attributes, unlike the unprefixed ones in
            // writeCustomNames.
            if (names.Count > 0) {
                sw.WriteLine("<KDNames>");
                foreach (var kvName in names) {
                    string refersTo = kvName.Value.RefersTo ?? "";
                    // Only double quotes are replaced here, so a RefersTo of ="a" becomes
                    // =&quot;a&quot;.
                    refersTo = refersTo.Replace("\"", "&quot;");
                    sw.Write(" <NamedRange ss:Name=\"{0}\" ss:RefersTo=\"{1}\" ss:MacroType=\"{2}\" "
                        , kvName.Key, refersTo, kvName.Value.MacroType);
                    if (kvName.Value.Hidden) {
                        sw.Write("ss:Hidden=\"1\"");
                    }
                    sw.WriteLine(@"/>");
                }
                sw.WriteLine("</KDNames>");
            }
        }

        private static void writeRows(KDSheet sheet, StreamWriter sw) {
            SortedRowArray rows = sheet.GetRows();
            // last holds the zero-based index that the next row would have if there were no gap.
            long last = 0;
            for (int y = 0; y < rows.Size; y++) {
                KDRow row = rows.GetAt(y);
                sw.Write("<Row ");
                // ss:Index is one-based and is written only after a gap. For rows with IntMark 0,
                // 1 and 4, only the third row gets ss:Index="5", because last is 2 when it is
                // reached.
                if (last != row.IntMark) {
                    // use Index row not equals us id
                    sw.Write(" ss:Index=\"{0:d}\"", row.IntMark + 1);
                }
                last = row.IntMark + 1;
                // Style is written as the style ID exactly as stored.
                if (row.Style != null) {
                    sw.Write(" ss:StyleID=\"{0}\"", row.Style);
                }
                if (!row.Visiable) {
                    sw.Write(" ss:Hidden=\"1\"");
                }
                if (row.Height != sheet.DefRowHeight) {
                    // A height that differs from DefRowHeight is converted from pixels to points,
                    // as the table defaults are.
                    sw.Write("  ss:Height=\"{0:g}\"", GraphicsUnitConverter.Convert(row.Height, GraphicsUnit.Pixel, GraphicsUnit.Point));
                }
                sw.WriteLine(">");
                writeCells(sheet, row, sw);
                sw.WriteLine(@"</Row>");
            }
        }

        private static void writeCells(KDSheet sheet, KDRow row, StreamWriter sw) {
            // Cells use the same gap rule as rows, with last restarting at 0 for each row.
            long last = 0;
            for (int x = 0; x < row.Size; x++) {
                KDCell cell = row.GetAt(x);
                sw.Write("<Cell ");
                if (last != cell.IntMark) {
                    sw.Write(" ss:Index=\"{0:d}\"", cell.IntMark + 1);
                }
                last = cell.IntMark + 1;

                // SearchBlock returns the merged block that covers this cell, or null when the
                // cell is not merged.
                CellBlock block = sheet.SheetOption.Merger.SearchBlock(row.IntMark, cell.IntMark);
                //只有当前单元格作为主单元格时才作如上处理
                if (block != null && row.IntMark == block._row && cell.IntMark == block.Col) {
                    //合并单元格
                    if (block.Col2 != block.Col) {
                        // For a block covering rows 2 to 3 and columns 1 to 4, the top-left cell
                        // gets ss:MergeAcross="3" and ss:MergeDown="1".
                        sw.Write(" ss:MergeAcross=\"{0:d}\"", block.Col2 - block.Col);
                    }

                    if (block.Row2 != block.Row) {
                        sw.Write(" ss:MergeDown=\"{0:d}\"", block.Row2 - block.Row);
                    }
                }
                if (cell.Style != null) {
                    sw.Write(" ss:StyleID=\"{0}\"", cell.Style);
                }
                string formula = cell.GetFormula();
                // Only formulas that begin with "=" are written as ss:Formula.
                if (formula != null && formula != "" && formula.StartsWith("=")) {
                    sw.Write(" ss:Formula=\"{0}\"", SecurityElement.Escape(cell.GetFormula()));
                }

                // This mapping differs from the data writer: VT_NULL counts as Number here, and
                // the type names are the short ones used by ss:Type.
                if (cell.getValue() != null) {
                    Variant objValue = cell.getValue();
                    int vt = objValue.GetVt();
                    string dataType = "";
                    switch (vt) {
                        case GlobalVariable.VT_I1:
                        case GlobalVariable.VT_I2:
                        case GlobalVariable.VT_I4:
                        case GlobalVariable.VT_NULL:
                        case GlobalVariable.VT_R4:
                        case GlobalVariable.VT_R8:
                        case GlobalVariable.VT_DECIMAL: dataType = "Number"; break;
                        case GlobalVariable.VT_BOOL: dataType = "Boolean"; break;
                        case GlobalVariable.VT_DATE: dataType = "DateTime"; break;
                        case GlobalVariable.VT_BSTR: dataType = "String"; break;
                        case GlobalVariable.VT_EMPTY: break;
                        case GlobalVariable.VT_DISPATCH: break;
                        case GlobalVariable.VT_VARIANT: break;
                        case GlobalVariable.VT_OBJECT: break;
                        case GlobalVariable.VT_BYREF: break;
                        case GlobalVariable.VT_ARRAY: break;
                        default: break;
                    }
                    // Booleans are written as 1 or 0.
                    if (dataType == "Boolean") {
                        if (objValue.BooleanValue()) {
                            sw.Write(" ><Data ss:Type=\"{0}\">1</Data>", dataType, objValue.ToString());
                        }
                        else {
                            sw.Write(" ><Data ss:Type=\"{0}\">0</Data>", dataType);
                        }
                    }
                    else if (dataType != "") {
                        sw.Write(" ><Data ss:Type=\"{0}\">{1}</Data>", dataType, SecurityElement.Escape(objValue.ToString()));
                    }
                    else {
                        // A cell whose value has no mapped type and which has no CellName is
                        // closed as an empty element, and continue skips the closing tag below.
                        if (cell.CellName == null || cell.CellName == "") {
                            sw.WriteLine(" />");
                            continue;
                        }
                        // When a name is present, the start tag is closed so that the CellName
                        // element can follow.
                        sw.Write(" >");
                    }
                    // CellName is only reached when the cell has a value, and its text is escaped.
                    if (cell.CellName != null && cell.CellName != "") {
                        sw.Write("<CellName>{0}</CellName>", SecurityElement.Escape(cell.CellName));
                    }
                }

                sw.WriteLine("</Cell>");
            }
        }

        private static void writeSheetOpiton(KDSheet sheet, StreamWriter sw) {
            // The options always include both protect flags set to False, after any page setup.
            sw.WriteLine(@"<WorksheetOptions xmlns=""urn:schemas-microsoft-com:office:excel"">");
            writePrint(sheet, sw);
            sw.WriteLine(" <ProtectObjects>False</ProtectObjects>");
            sw.WriteLine(" <ProtectScenarios>False</ProtectScenarios>");
            sw.WriteLine(@"</WorksheetOptions>");
        }

        private static void writePrint(KDSheet sheet, StreamWriter sw) {
            PrintSystem psystem = sheet.PrintSystem;
            // A margin of 150 on every side counts as the default, and a margin is only written
            // out when any side differs from it.
            bool wMargin = psystem.MarginLeft != 150d ||
                psystem.MarginRight != 150d ||
                psystem.MarginTop != 150d ||
                psystem.MarginBottom != 150d;
            long hcount = psystem.Header.Count;
            long fcount = psystem.Footer.Count;
            // If there are no headers or footers, the margins are default, the orientation is
            // portrait and no title rows or columns are set, nothing is written. Because of this
            // early return, the Print block is skipped as well.
            if (hcount == 0 && fcount == 0 && !wMargin && !psystem.Orientation && psystem.PrtTitleCols == 0 && psystem.PrtTitleRows == 0) {
                return;
            }
            sw.WriteLine("    <PageSetup>");
            // Layout is written for landscape orientation or a non-zero start page, with the
            // orientation attribute present only for landscape.
            if (psystem.Orientation || psystem.StartPageNumber != 0) {
                sw.WriteLine("   <Layout{0}  x:StartPageNumber=\"{1}\"/>"
                    , (psystem.Orientation ? " x:Orientation=\"Landscape\"" : ""), psystem.StartPageNumber);
            }

            if (hcount > 0) {
                // The first header is written as Header, and then every header, including index 0,
                // is written again as an indexed Header2. Footers follow the same pattern.
                HeaderFooter.HeaderFooterContent content = psystem.Header[0];
                sw.WriteLine("<Header x:Data=\"{0}\"/>", content.Data);
                for (int i = 0; i < hcount; i++) {
                    content = psystem.Header[i];
                    sw.WriteLine("<x:Header2 ss:Index=\"{0}\" x:Data=\"{1}\"/>", i, content.Data);
                }

            }

            if (fcount > 0) {
                HeaderFooter.HeaderFooterContent content = psystem.Footer[0];
                sw.WriteLine("<Footer x:Data=\"{0}\"/>", content.Data);
                for (int i = 0; i < fcount; i++) {
                    content = psystem.Footer[i];
                    sw.WriteLine("<x:Footer2 ss:Index=\"{0}\" x:Data=\"{1}\"/>", i, content.Data);
                }

            }

            if (wMargin) {
                // Each margin is divided by 254.3, so a left margin of 300 is written as about
                // 1.18.
                sw.WriteLine("<PageMargins x:Bottom=\"{0:g}\" x:Left=\"{1:g}\" x:Right=\"{2:g}\" x:Top=\"{3:g}\"/>", psystem.MarginBottom / 254.3, psystem.MarginLeft / 254.3, psystem.MarginRight / 254.3, psystem.MarginTop / 254.3);
            }
            sw.WriteLine("    </PageSetup>");

            // Print settings are written only when the paper size index is at least
            // Letter (1).
            bool havePrint = psystem.PaperSizeIndex >= System.Drawing.Printing.PaperKind.Letter;
            if (!havePrint)
                return;

            // The {0:d} format writes the PaperKind value as its number.
            sw.WriteLine("<Print>");
            sw.WriteLine("<PaperSizeIndex>{0:d}</PaperSizeIndex>", psystem.PaperSizeIndex);
            if (psystem.PrintGridlines) {
                sw.WriteLine("<Gridlines/>");
            }
            // Scale is written only when zoom is not 100, and the fit values only when they are
            // not 1.
            if (psystem.Zoom != 100) {
                sw.WriteLine("<Scale>{0:d}</Scale>", psystem.Zoom);
            }
            if (psystem.FitWidth != 1) {
                sw.WriteLine("<FitWidth>{0:d}</FitWidth>", psystem.FitWidth);
            }
            if (psystem.FitHeight != 1) {
                sw.WriteLine("<FitHeight>{0:d}</FitHeight>", psystem.FitHeight);
            }
            sw.WriteLine("</Print>");
        }
    }
}
