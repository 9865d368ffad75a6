// Stand-in for FarPoint Spread's XML serializer. A workbook is written as
//   <Spread> <Settings> (RootWorkbook/ActiveSheetIndex; Sheets/Sheet[@index]: SheetName, Categories/Layout
//   sizes, frozen and active cells, Appearance, Behavior, Miscellaneous/Tag, PrintInfo) </Settings>
//   <Styles><NamedStyles><NamedStyle Name Parent>...</NamedStyle></NamedStyles></Styles>
//   <Presentation><Sheets><Sheet index> (AxisModels/Row|Column/Items/Item[@index]: Size, Visible;
//   StyleModels/DataArea: DefaultStyle, CellStyles/CellStyle[@Row,@Column,@Name]; NamedStyles;
//   SpanModels/DataArea/CellRange) </Sheet></Sheets></Presentation>
//   <Drawing><Sheets><Sheet index/></Sheets></Drawing>
//   <Data><Sheets><Sheet index><DataArea rows columns> (the data model) </DataArea></Sheet></Sheets></Data> </Spread>
// and read back from that shape: the whole workbook into a spread, or one sheet (a Sheet element whose
// children are the Settings, Presentation and Data parts of that sheet) into a sheet view.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace FarPoint.Win.Spread.Model
{
	public static class SpreadSerializer
	{
		private static readonly IFormatProvider Invariant = CultureInfo.InvariantCulture;

		/// <summary>Writes the workbook to the stream (left open); with dataOnly only the Data part is written.</summary>
		public static void SaveXml(FpSpread spread, Stream stream, bool dataOnly)
		{
			XmlWriterSettings settings = new XmlWriterSettings { Indent = true, CloseOutput = false, Encoding = new UTF8Encoding(false) };
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("Spread");
				writer.WriteAttributeString("class", typeof(FpSpread).FullName);
				if (!dataOnly)
				{
					WriteSettings(spread, writer);
					writer.WriteStartElement("Styles");
					WriteNamedStyles(spread.NamedStyles, writer);
					writer.WriteEndElement();
					writer.WriteStartElement("Presentation");
					writer.WriteStartElement("Sheets");
					for (int i = 0; i < spread.Sheets.Count; i++)
					{
						writer.WriteStartElement("Sheet");
						writer.WriteAttributeString("index", i.ToString(Invariant));
						WritePresentation(spread.Sheets[i], writer);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteStartElement("Drawing");
					writer.WriteStartElement("Sheets");
					for (int i = 0; i < spread.Sheets.Count; i++)
					{
						writer.WriteStartElement("Sheet");
						writer.WriteAttributeString("index", i.ToString(Invariant));
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				writer.WriteStartElement("Data");
				writer.WriteElementString("EnableCrossSheetReference", "True");
				writer.WriteStartElement("Sheets");
				for (int i = 0; i < spread.Sheets.Count; i++)
				{
					writer.WriteStartElement("Sheet");
					writer.WriteAttributeString("index", i.ToString(Invariant));
					writer.WriteStartElement("DataArea");
					writer.WriteAttributeString("class", typeof(DefaultSheetDataModel).FullName);
					spread.Sheets[i].DataModel.Serialize(writer, false);
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
		}

		/// <summary>Reads one sheet (a Sheet element holding its Settings, Styles, Presentation and
		/// Data parts) into the sheet view.</summary>
		public static void OpenXml(SheetView sheet, Stream stream)
		{
			XmlElement root = LoadDocument(stream).DocumentElement;
			if (root == null || root.Name != "Sheet")
			{
				throw new XmlException("A sheet document has a Sheet root element.");
			}
			XmlElement styles = root["Styles"];
			if (styles != null && styles["NamedStyles"] != null)
			{
				ReadNamedStyles(styles["NamedStyles"], sheet.NamedStyles);
			}
			LoadSheet(sheet, root["Settings"], root["Presentation"], root["Data"]);
		}

		/// <summary>Replaces the sheets and named styles of the spread with those of the document.</summary>
		internal static void Load(FpSpread spread, Stream stream)
		{
			XmlElement root = LoadDocument(stream).DocumentElement;
			if (root == null || root.Name != "Spread")
			{
				throw new XmlException("A workbook document has a Spread root element.");
			}
			spread.Sheets.Clear();
			spread.NamedStyles.Clear();
			XmlElement namedStyles = root.SelectSingleNode("Styles/NamedStyles") as XmlElement;
			if (namedStyles != null)
			{
				ReadNamedStyles(namedStyles, spread.NamedStyles);
			}
			SortedDictionary<int, XmlElement[]> parts = new SortedDictionary<int, XmlElement[]>();
			string[] sections = { "Settings", "Presentation", "Data" };
			for (int s = 0; s < sections.Length; s++)
			{
				foreach (XmlNode node in root.SelectNodes(sections[s] + "/Sheets/Sheet"))
				{
					int index;
					if (!int.TryParse(((XmlElement)node).GetAttribute("index"), NumberStyles.Integer, Invariant, out index))
					{
						continue;
					}
					if (!parts.ContainsKey(index))
					{
						parts[index] = new XmlElement[3];
					}
					parts[index][s] = (XmlElement)node;
				}
			}
			foreach (XmlElement[] sheetParts in parts.Values)
			{
				SheetView sheet = new SheetView();
				LoadSheet(sheet, sheetParts[0], sheetParts[1], sheetParts[2]);
				spread.Sheets.Add(sheet);
			}
			XmlNode active = root.SelectSingleNode("Settings/RootWorkbook/ActiveSheetIndex");
			int activeIndex;
			if (active != null && int.TryParse(active.InnerText.Trim(), NumberStyles.Integer, Invariant, out activeIndex) && activeIndex >= 0 && activeIndex < spread.Sheets.Count)
			{
				spread.ActiveSheetIndex = activeIndex;
			}
		}

		private static XmlDocument LoadDocument(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, CloseInput = false }))
			{
				doc.Load(reader);
			}
			return doc;
		}

		// ---------------------------------------------------------------- writing

		private static void WriteSettings(FpSpread spread, XmlWriter writer)
		{
			writer.WriteStartElement("Settings");
			writer.WriteStartElement("RootWorkbook");
			writer.WriteElementString("ActiveSheetIndex", spread.ActiveSheetIndex.ToString(Invariant));
			writer.WriteEndElement();
			writer.WriteStartElement("Sheets");
			for (int i = 0; i < spread.Sheets.Count; i++)
			{
				SheetView sheet = spread.Sheets[i];
				writer.WriteStartElement("Sheet");
				writer.WriteAttributeString("index", i.ToString(Invariant));
				writer.WriteAttributeString("class", typeof(SheetView).FullName);
				writer.WriteElementString("SheetName", sheet.SheetName ?? string.Empty);
				writer.WriteStartElement("Categories");
				writer.WriteStartElement("Layout");
				writer.WriteElementString("FrozenRowCount", sheet.FrozenRowCount.ToString(Invariant));
				writer.WriteElementString("FrozenColumnCount", sheet.FrozenColumnCount.ToString(Invariant));
				writer.WriteElementString("FrozenTrailingRowCount", sheet.FrozenTrailingRowCount.ToString(Invariant));
				writer.WriteElementString("FrozenTrailingColumnCount", sheet.FrozenTrailingColumnCount.ToString(Invariant));
				writer.WriteElementString("RowCount", sheet.RowCount.ToString(Invariant));
				writer.WriteElementString("ColumnCount", sheet.ColumnCount.ToString(Invariant));
				writer.WriteElementString("ActiveRowIndex", sheet.ActiveRowIndex.ToString(Invariant));
				writer.WriteElementString("ActiveColumnIndex", sheet.ActiveColumnIndex.ToString(Invariant));
				writer.WriteEndElement();
				writer.WriteStartElement("Appearance");
				writer.WriteElementString("Visible", sheet.Visible.ToString());
				writer.WriteEndElement();
				writer.WriteStartElement("Behavior");
				writer.WriteElementString("Protect", sheet.Protect.ToString());
				writer.WriteEndElement();
				writer.WriteStartElement("Miscellaneous");
				writer.WriteElementString("Tag", sheet.Tag == null ? string.Empty : FarPoint.Win.Serializer.EncodeObject(sheet.Tag));
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteStartElement("PrintInfo");
				writer.WriteElementString("ShowColumnHeader", sheet.PrintInfo.ShowColumnHeader.ToString());
				writer.WriteElementString("ShowRowHeader", sheet.PrintInfo.ShowRowHeader.ToString());
				writer.WriteElementString("ShowGrid", sheet.PrintInfo.ShowGrid.ToString());
				writer.WriteElementString("UseMax", sheet.PrintInfo.UseMax.ToString());
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private static void WriteNamedStyles(NamedStyleCollection styles, XmlWriter writer)
		{
			writer.WriteStartElement("NamedStyles");
			writer.WriteAttributeString("class", typeof(NamedStyleCollection).FullName);
			foreach (NamedStyle style in styles)
			{
				writer.WriteStartElement("NamedStyle");
				style.Serialize(writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private static void WritePresentation(SheetView sheet, XmlWriter writer)
		{
			writer.WriteStartElement("AxisModels");
			WriteAxis(writer, "Row", "Vertical", sheet.RowCount, sheet.RowAxis);
			WriteAxis(writer, "Column", "Horizontal", sheet.ColumnCount, sheet.ColumnAxis);
			writer.WriteEndElement();

			writer.WriteStartElement("StyleModels");
			writer.WriteStartElement("DataArea");
			writer.WriteAttributeString("class", typeof(DefaultSheetStyleModel).FullName);
			writer.WriteAttributeString("Rows", sheet.RowCount.ToString(Invariant));
			writer.WriteAttributeString("Columns", sheet.ColumnCount.ToString(Invariant));
			writer.WriteStartElement("DefaultStyle");
			sheet.DefaultStyle.Serialize(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("CellStyles");
			DefaultSheetStyleModel styleModel = sheet.StyleModel;
			SortedDictionary<long, bool> cells = new SortedDictionary<long, bool>();
			foreach (KeyValuePair<long, StyleInfo> pair in styleModel.DirectStyles)
			{
				cells[pair.Key] = true;
			}
			foreach (KeyValuePair<long, string> pair in styleModel.StyleNames)
			{
				cells[pair.Key] = true;
			}
			foreach (long key in cells.Keys)
			{
				int row = DefaultSheetStyleModel.RowOf(key), column = DefaultSheetStyleModel.ColumnOf(key);
				StyleInfo direct = styleModel.Direct(row, column, false);
				string name = styleModel.GetStyleName(row, column);
				if (string.IsNullOrEmpty(name) && (direct == null || direct.IsEmpty))
				{
					continue;
				}
				writer.WriteStartElement("CellStyle");
				writer.WriteAttributeString("Row", row.ToString(Invariant));
				writer.WriteAttributeString("Column", column.ToString(Invariant));
				if (!string.IsNullOrEmpty(name))
				{
					writer.WriteAttributeString("Name", name);
				}
				if (direct != null)
				{
					direct.Serialize(writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();

			WriteNamedStyles(sheet.NamedStyles, writer);

			writer.WriteStartElement("SpanModels");
			writer.WriteStartElement("DataArea");
			writer.WriteAttributeString("class", "FarPoint.Win.Spread.Model.DefaultSheetSpanModel");
			foreach (SpanRange span in sheet.Spans)
			{
				writer.WriteStartElement("CellRange");
				writer.WriteAttributeString("Row", span.Row.ToString(Invariant));
				writer.WriteAttributeString("Column", span.Column.ToString(Invariant));
				writer.WriteAttributeString("RowCount", span.RowCount.ToString(Invariant));
				writer.WriteAttributeString("ColumnCount", span.ColumnCount.ToString(Invariant));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private static void WriteAxis(XmlWriter writer, string name, string orientation, int count, AxisModel axis)
		{
			writer.WriteStartElement(name);
			writer.WriteAttributeString("class", "FarPoint.Win.Spread.Model.DefaultSheetAxisModel");
			writer.WriteAttributeString("orientation", orientation);
			writer.WriteAttributeString("count", count.ToString(Invariant));
			writer.WriteStartElement("Items");
			writer.WriteStartElement("Item");
			writer.WriteAttributeString("index", "-1");
			writer.WriteElementString("Size", axis.DefaultSize.ToString(Invariant));
			writer.WriteEndElement();
			foreach (int index in axis.Items)
			{
				writer.WriteStartElement("Item");
				writer.WriteAttributeString("index", index.ToString(Invariant));
				if (!axis.GetVisible(index))
				{
					writer.WriteElementString("Visible", "False");
				}
				writer.WriteElementString("Size", axis.GetSize(index).ToString(Invariant));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		// ---------------------------------------------------------------- reading

		private static void ReadNamedStyles(XmlElement element, NamedStyleCollection styles)
		{
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement styleElement = node as XmlElement;
				if (styleElement != null && styleElement.Name == "NamedStyle")
				{
					NamedStyle style = new NamedStyle();
					style.Load(styleElement);
					styles.Add(style);
				}
			}
		}

		private static void LoadSheet(SheetView sheet, XmlElement settings, XmlElement presentation, XmlElement data)
		{
			if (data != null && data["DataArea"] != null)
			{
				sheet.DataModel.Load(data["DataArea"]);
			}
			if (settings != null)
			{
				XmlElement name = settings["SheetName"];
				if (name != null)
				{
					sheet.SheetName = name.InnerText.Trim();
				}
				XmlNode layout = settings.SelectSingleNode("Categories/Layout");
				if (layout != null)
				{
					sheet.FrozenRowCount = Int(layout, "FrozenRowCount", sheet.FrozenRowCount);
					sheet.FrozenColumnCount = Int(layout, "FrozenColumnCount", sheet.FrozenColumnCount);
					sheet.FrozenTrailingRowCount = Int(layout, "FrozenTrailingRowCount", sheet.FrozenTrailingRowCount);
					sheet.FrozenTrailingColumnCount = Int(layout, "FrozenTrailingColumnCount", sheet.FrozenTrailingColumnCount);
					sheet.RowCount = Int(layout, "RowCount", sheet.RowCount);
					sheet.ColumnCount = Int(layout, "ColumnCount", sheet.ColumnCount);
					sheet.ActiveRowIndex = Int(layout, "ActiveRowIndex", sheet.ActiveRowIndex);
					sheet.ActiveColumnIndex = Int(layout, "ActiveColumnIndex", sheet.ActiveColumnIndex);
				}
				sheet.Visible = Bool(settings.SelectSingleNode("Categories/Appearance"), "Visible", sheet.Visible);
				sheet.Protect = Bool(settings.SelectSingleNode("Categories/Behavior"), "Protect", sheet.Protect);
				XmlNode tag = settings.SelectSingleNode("Categories/Miscellaneous/Tag");
				if (tag != null && tag.InnerText.Trim().Length > 0)
				{
					sheet.Tag = DecodeTag(tag);
				}
				XmlNode print = settings["PrintInfo"];
				if (print != null)
				{
					sheet.PrintInfo.ShowColumnHeader = Enum<PrintHeader>(print, "ShowColumnHeader", sheet.PrintInfo.ShowColumnHeader);
					sheet.PrintInfo.ShowRowHeader = Enum<PrintHeader>(print, "ShowRowHeader", sheet.PrintInfo.ShowRowHeader);
					sheet.PrintInfo.ShowGrid = Bool(print, "ShowGrid", sheet.PrintInfo.ShowGrid);
					sheet.PrintInfo.UseMax = Bool(print, "UseMax", sheet.PrintInfo.UseMax);
				}
			}
			if (presentation != null)
			{
				ReadAxis(presentation.SelectSingleNode("AxisModels/Row") as XmlElement, sheet.RowAxis);
				ReadAxis(presentation.SelectSingleNode("AxisModels/Column") as XmlElement, sheet.ColumnAxis);
				XmlElement defaultStyle = presentation.SelectSingleNode("StyleModels/DataArea/DefaultStyle") as XmlElement;
				if (defaultStyle != null)
				{
					sheet.DefaultStyle.Load(defaultStyle);
				}
				foreach (XmlNode node in presentation.SelectNodes("StyleModels/DataArea/CellStyles/CellStyle"))
				{
					XmlElement cellStyle = (XmlElement)node;
					int row = int.Parse(cellStyle.GetAttribute("Row"), Invariant), column = int.Parse(cellStyle.GetAttribute("Column"), Invariant);
					if (cellStyle.HasAttribute("Name"))
					{
						sheet.StyleModel.SetStyleName(row, column, cellStyle.GetAttribute("Name"));
					}
					if (cellStyle.HasChildNodes)
					{
						sheet.StyleModel.Direct(row, column, true).Load(cellStyle);
					}
				}
				if (presentation["NamedStyles"] != null)
				{
					ReadNamedStyles(presentation["NamedStyles"], sheet.NamedStyles);
				}
				sheet.Spans.Clear();
				foreach (XmlNode node in presentation.SelectNodes("SpanModels/DataArea/CellRange"))
				{
					XmlElement range = (XmlElement)node;
					sheet.AddSpanCell(int.Parse(range.GetAttribute("Row"), Invariant), int.Parse(range.GetAttribute("Column"), Invariant),
						int.Parse(range.GetAttribute("RowCount"), Invariant), int.Parse(range.GetAttribute("ColumnCount"), Invariant));
				}
			}
		}

		private static object DecodeTag(XmlNode tag)
		{
			try
			{
				return FarPoint.Win.Serializer.CreateObjectInstanceAndDeserialize(tag, typeof(object));
			}
			catch (FormatException)
			{
				return tag.InnerText;
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				return tag.InnerText;
			}
		}

		private static void ReadAxis(XmlElement element, AxisModel axis)
		{
			if (element == null)
			{
				return;
			}
			foreach (XmlNode node in element.SelectNodes("Items/Item"))
			{
				int index;
				if (!int.TryParse(((XmlElement)node).GetAttribute("index"), NumberStyles.Integer, Invariant, out index))
				{
					continue;
				}
				XmlElement size = node["Size"];
				float value;
				if (size != null && float.TryParse(size.InnerText.Trim(), NumberStyles.Float, Invariant, out value))
				{
					if (index < 0)
					{
						axis.DefaultSize = value;
					}
					else
					{
						axis.SetSize(index, value);
					}
				}
				if (index >= 0)
				{
					axis.SetVisible(index, Bool(node, "Visible", true));
				}
			}
		}

		private static int Int(XmlNode parent, string name, int fallback)
		{
			XmlElement child = parent == null ? null : parent[name];
			int value;
			return child != null && int.TryParse(child.InnerText.Trim(), NumberStyles.Integer, Invariant, out value) ? value : fallback;
		}

		private static bool Bool(XmlNode parent, string name, bool fallback)
		{
			XmlElement child = parent == null ? null : parent[name];
			bool value;
			return child != null && bool.TryParse(child.InnerText.Trim(), out value) ? value : fallback;
		}

		private static T Enum<T>(XmlNode parent, string name, T fallback) where T : struct
		{
			XmlElement child = parent == null ? null : parent[name];
			T value;
			return child != null && System.Enum.TryParse(child.InnerText.Trim(), true, out value) ? value : fallback;
		}
	}
}
