// Stand-in for FarPoint Spread's sheet data model: a sparse grid of cells (value, formula, tag,
// note) with its size, row/column insertion, the custom functions its formulas may call, formula
// recalculation through the stand-in formula engine, and XML serialization in which formulas are
// kept in relative R1C1 form:
//   rows="N" columns="M" <AutoCalculation/> <Cells><Cell row="r" column="c"><Formula/><Data type=""/><Tag/><Note/></Cell></Cells>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
	public interface ISheetDataModel
	{
		int RowCount { get; set; }

		int ColumnCount { get; set; }

		object GetValue(int row, int column);

		void SetValue(int row, int column, object value);
	}

	[Serializable]
	public class DefaultSheetDataModel : ISheetDataModel, ICellSource
	{
		[Serializable]
		internal sealed class CellData
		{
			public object Value;

			public string Formula;

			public object Tag;

			public string Note;

			public bool IsEmpty
			{
				get { return this.Value == null && string.IsNullOrEmpty(this.Formula) && this.Tag == null && string.IsNullOrEmpty(this.Note); }
			}
		}

		private SortedDictionary<long, CellData> _cells = new SortedDictionary<long, CellData>();

		private HashSet<long> _formulaCells = new HashSet<long>();

		/// <summary>Set when a value or formula changed since the last recalculation; formulas are
		/// then recomputed before the next read.</summary>
		private bool _dirty;

		private readonly Dictionary<string, FunctionInfo> _customFunctions = new Dictionary<string, FunctionInfo>(StringComparer.OrdinalIgnoreCase);

		[NonSerialized]
		private HashSet<long> _calculated;

		[NonSerialized]
		private HashSet<long> _calculating;

		[NonSerialized]
		private Func<string, DefaultSheetDataModel> _sheetResolver;

		public DefaultSheetDataModel()
		{
			this.AutoCalculation = true;
		}

		internal DefaultSheetDataModel(int rowCount, int columnCount) : this()
		{
			this.RowCount = rowCount;
			this.ColumnCount = columnCount;
		}

		public int RowCount { get; set; }

		public int ColumnCount { get; set; }

		/// <summary>Recalculate formulas when a value or formula changes.</summary>
		public bool AutoCalculation { get; set; }

		internal string SheetName { get; set; }

		/// <summary>Finds the data model of another sheet of the same spread by name.</summary>
		internal Func<string, DefaultSheetDataModel> SheetResolver
		{
			get { return this._sheetResolver; }
			set { this._sheetResolver = value; }
		}

		private static long Key(int row, int column)
		{
			return ((long)row << 32) | (uint)column;
		}

		private static int RowOf(long key)
		{
			return (int)(key >> 32);
		}

		private static int ColumnOf(long key)
		{
			return (int)(key & 0xFFFFFFFF);
		}

		internal CellData Find(int row, int column)
		{
			CellData cell;
			return this._cells.TryGetValue(Key(row, column), out cell) ? cell : null;
		}

		internal CellData Ensure(int row, int column)
		{
			if (row < 0 || column < 0)
			{
				throw new ArgumentOutOfRangeException(row < 0 ? "row" : "column");
			}
			long key = Key(row, column);
			CellData cell;
			if (!this._cells.TryGetValue(key, out cell))
			{
				cell = new CellData();
				this._cells[key] = cell;
			}
			if (row >= this.RowCount)
			{
				this.RowCount = row + 1;
			}
			if (column >= this.ColumnCount)
			{
				this.ColumnCount = column + 1;
			}
			return cell;
		}

		/// <summary>Positions of the cells that hold something, by row then column.</summary>
		internal IEnumerable<KeyValuePair<int, int>> UsedCells()
		{
			foreach (KeyValuePair<long, CellData> pair in this._cells)
			{
				if (!pair.Value.IsEmpty)
				{
					yield return new KeyValuePair<int, int>(RowOf(pair.Key), ColumnOf(pair.Key));
				}
			}
		}

		public object GetValue(int row, int column)
		{
			if (this._dirty && this._calculated == null)
			{
				this.RecalculateAll();
			}
			CellData cell = this.Find(row, column);
			return cell == null ? null : cell.Value;
		}

		public void SetValue(int row, int column, object value)
		{
			CellData cell = this.Ensure(row, column);
			cell.Value = value;
			this.PutFormula(row, column, null);
			this.AfterChange();
		}

		/// <summary>Sets the formula text (A1, no '=') without recalculating.</summary>
		internal void PutFormula(int row, int column, string formula)
		{
			CellData cell = this.Ensure(row, column);
			cell.Formula = string.IsNullOrEmpty(formula) ? null : formula;
			if (cell.Formula == null)
			{
				this._formulaCells.Remove(Key(row, column));
			}
			else
			{
				this._formulaCells.Add(Key(row, column));
			}
		}

		private void RebuildFormulaIndex()
		{
			this._formulaCells = new HashSet<long>();
			foreach (KeyValuePair<long, CellData> pair in this._cells)
			{
				if (!string.IsNullOrEmpty(pair.Value.Formula))
				{
					this._formulaCells.Add(pair.Key);
				}
			}
		}

		/// <summary>The cell's formula in A1 form without the leading '=', or an empty string.</summary>
		public string GetFormula(int row, int column)
		{
			CellData cell = this.Find(row, column);
			return cell == null || cell.Formula == null ? string.Empty : cell.Formula;
		}

		public void SetFormula(int row, int column, string formula)
		{
			this.PutFormula(row, column, formula != null && formula.StartsWith("=", StringComparison.Ordinal) ? formula.Substring(1) : formula);
			this.AfterChange();
		}

		internal object GetTag(int row, int column)
		{
			CellData cell = this.Find(row, column);
			return cell == null ? null : cell.Tag;
		}

		internal void SetTag(int row, int column, object tag)
		{
			this.Ensure(row, column).Tag = tag;
		}

		internal string GetNote(int row, int column)
		{
			CellData cell = this.Find(row, column);
			return cell == null ? null : cell.Note;
		}

		internal void SetNote(int row, int column, string note)
		{
			this.Ensure(row, column).Note = note;
		}

		internal void Clear(int row, int column, int rowCount, int columnCount)
		{
			List<long> keys = new List<long>();
			foreach (long key in this._cells.Keys)
			{
				int r = RowOf(key), c = ColumnOf(key);
				if (r >= row && r < row + rowCount && c >= column && c < column + columnCount)
				{
					keys.Add(key);
				}
			}
			foreach (long key in keys)
			{
				this._cells.Remove(key);
				this._formulaCells.Remove(key);
			}
		}

		public object[,] GetArray(int row, int column, int rowCount, int columnCount)
		{
			object[,] values = new object[rowCount, columnCount];
			for (int r = 0; r < rowCount; r++)
			{
				for (int c = 0; c < columnCount; c++)
				{
					values[r, c] = this.GetValue(row + r, column + c);
				}
			}
			return values;
		}

		/// <summary>Inserts empty rows at row; the cells below move down.</summary>
		public void AddRows(int row, int count)
		{
			this.Shift(row, count, true);
			this.RowCount += count;
		}

		/// <summary>Inserts empty columns at column; the cells to the right move right.</summary>
		public void AddColumns(int column, int count)
		{
			this.Shift(column, count, false);
			this.ColumnCount += count;
		}

		/// <summary>
		/// Cells move to their new keys, but their formula texts stay as written, so formulas that
		/// point at shifted cells keep their old addresses; Spread's model adjusts formula
		/// references when rows or columns are inserted.
		/// </summary>
		private void Shift(int start, int count, bool rows)
		{
			SortedDictionary<long, CellData> moved = new SortedDictionary<long, CellData>();
			foreach (KeyValuePair<long, CellData> pair in this._cells)
			{
				int r = RowOf(pair.Key), c = ColumnOf(pair.Key);
				if (rows && r >= start)
				{
					r += count;
				}
				else if (!rows && c >= start)
				{
					c += count;
				}
				moved[Key(r, c)] = pair.Value;
			}
			this._cells = moved;
			this.RebuildFormulaIndex();
		}

		public void AddCustomFunction(FunctionInfo function)
		{
			this._customFunctions[function.Name] = function;
		}

		public void RemoveCustomFunction(string name)
		{
			this._customFunctions.Remove(name);
		}

		public void ClearCustomFunctions()
		{
			this._customFunctions.Clear();
		}

		public FunctionInfo GetCustomFunction(string name)
		{
			FunctionInfo function;
			return this._customFunctions.TryGetValue(name, out function) ? function : null;
		}

		/// <summary>Makes the formulas of a freshly loaded model ready; with recalculate, computes them.</summary>
		public void LoadFormulas(bool recalculate)
		{
			if (recalculate)
			{
				this.RecalculateAll();
			}
		}

		/// <summary>Computes every formula cell, each after the cells it reads.</summary>
		public void RecalculateAll()
		{
			this._dirty = false;
			this._calculated = new HashSet<long>();
			this._calculating = new HashSet<long>();
			try
			{
				foreach (long key in new List<long>(this._formulaCells))
				{
					this.Calculate(key);
				}
			}
			finally
			{
				this._calculated = null;
				this._calculating = null;
			}
		}

		private void AfterChange()
		{
			if (this.AutoCalculation && this._calculated == null && this._formulaCells.Count > 0)
			{
				this._dirty = true;
			}
		}

		private void Calculate(long key)
		{
			CellData cell;
			if (!this._cells.TryGetValue(key, out cell) || string.IsNullOrEmpty(cell.Formula) || this._calculated.Contains(key))
			{
				return;
			}
			if (!this._calculating.Add(key))
			{
				cell.Value = "#REF!";
				return;
			}
			cell.Value = FormulaEngine.Evaluate(cell.Formula, RowOf(key), ColumnOf(key), this);
			this._calculating.Remove(key);
			this._calculated.Add(key);
		}

		object ICellSource.GetCellValue(string sheetName, int row, int column)
		{
			if (!string.IsNullOrEmpty(sheetName) && !string.Equals(sheetName, this.SheetName, StringComparison.OrdinalIgnoreCase))
			{
				DefaultSheetDataModel other = this._sheetResolver == null ? null : this._sheetResolver(sheetName);
				if (other == null)
				{
					throw new CalcException("#REF!");
				}
				return other.GetValue(row, column);
			}
			if (this._calculated != null)
			{
				this.Calculate(Key(row, column));
			}
			CellData cell = this.Find(row, column);
			return cell == null ? null : cell.Value;
		}

		FunctionInfo ICellSource.FindFunction(string name)
		{
			return this.GetCustomFunction(name);
		}

		// ---------------------------------------------------------------- XML

		/// <summary>Writes the model into the element the writer is in; with valuesOfFormulasLeftOut,
		/// formula cells keep only their formula.</summary>
		public void Serialize(XmlWriter writer, bool valuesOfFormulasLeftOut)
		{
			if (this._dirty)
			{
				this.RecalculateAll();
			}
			writer.WriteAttributeString("rows", this.RowCount.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("columns", this.ColumnCount.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("AutoCalculation", this.AutoCalculation.ToString());
			writer.WriteElementString("ReferenceStyle", "A1");
			writer.WriteStartElement("Cells");
			foreach (KeyValuePair<long, CellData> pair in this._cells)
			{
				CellData cell = pair.Value;
				if (cell.IsEmpty)
				{
					continue;
				}
				int row = RowOf(pair.Key), column = ColumnOf(pair.Key);
				writer.WriteStartElement("Cell");
				writer.WriteAttributeString("row", row.ToString(CultureInfo.InvariantCulture));
				writer.WriteAttributeString("column", column.ToString(CultureInfo.InvariantCulture));
				if (!string.IsNullOrEmpty(cell.Formula))
				{
					writer.WriteElementString("Formula", FormulaEngine.ToR1C1(cell.Formula, row, column));
				}
				if (cell.Value != null && !(valuesOfFormulasLeftOut && !string.IsNullOrEmpty(cell.Formula)))
				{
					WriteTyped(writer, "Data", cell.Value);
				}
				if (cell.Tag != null)
				{
					WriteTyped(writer, "Tag", cell.Tag);
				}
				if (!string.IsNullOrEmpty(cell.Note))
				{
					writer.WriteElementString("Note", cell.Note);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>Reads a model written by Serialize from the element the reader is on.</summary>
		public bool Deserialize(XmlReader reader)
		{
			reader.MoveToContent();
			XmlElement element = new XmlDocument().ReadNode(reader) as XmlElement;
			if (element == null)
			{
				return false;
			}
			this.Load(element);
			return true;
		}

		internal void Load(XmlElement element)
		{
			this._cells.Clear();
			this._formulaCells.Clear();
			this._dirty = false;
			int number;
			if (int.TryParse(element.GetAttribute("rows"), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				this.RowCount = number;
			}
			if (int.TryParse(element.GetAttribute("columns"), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				this.ColumnCount = number;
			}
			XmlElement auto = element["AutoCalculation"];
			if (auto != null)
			{
				this.AutoCalculation = string.Equals(auto.InnerText.Trim(), "True", StringComparison.OrdinalIgnoreCase);
			}
			XmlElement cells = element["Cells"];
			if (cells == null)
			{
				return;
			}
			foreach (XmlNode node in cells.ChildNodes)
			{
				XmlElement cellElement = node as XmlElement;
				if (cellElement == null || cellElement.Name != "Cell")
				{
					continue;
				}
				int row = int.Parse(cellElement.GetAttribute("row"), CultureInfo.InvariantCulture);
				int column = int.Parse(cellElement.GetAttribute("column"), CultureInfo.InvariantCulture);
				CellData cell = this.Ensure(row, column);
				foreach (XmlNode part in cellElement.ChildNodes)
				{
					XmlElement partElement = part as XmlElement;
					if (partElement == null)
					{
						continue;
					}
					switch (partElement.Name)
					{
						case "Formula":
							string formula = partElement.InnerText.Trim();
							this.PutFormula(row, column, formula.Length == 0 ? null : FormulaEngine.ToA1(formula.TrimStart('='), row, column));
							break;
						case "Data":
							cell.Value = ReadTyped(partElement);
							break;
						case "Tag":
							cell.Tag = ReadTyped(partElement);
							break;
						case "Note":
							cell.Note = partElement.InnerText;
							break;
					}
				}
			}
		}

		internal static void WriteTyped(XmlWriter writer, string name, object value)
		{
			writer.WriteStartElement(name);
			if (value is string || value is double || value is int || value is long || value is decimal || value is bool || value is float || value is short)
			{
				writer.WriteAttributeString("type", value.GetType().FullName);
				writer.WriteString(Convert.ToString(value is double ? ((double)value).ToString("R", CultureInfo.InvariantCulture) : value, CultureInfo.InvariantCulture));
			}
			else if (value is DateTime)
			{
				writer.WriteAttributeString("type", typeof(DateTime).FullName);
				writer.WriteString(((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture));
			}
			else
			{
				writer.WriteAttributeString("type", value.GetType().AssemblyQualifiedName);
				writer.WriteAttributeString("encoded", "true");
				writer.WriteString(FarPoint.Win.Serializer.EncodeObject(value));
			}
			writer.WriteEndElement();
		}

		internal static object ReadTyped(XmlElement element)
		{
			string text = element.InnerText;
			if (string.Equals(element.GetAttribute("encoded"), "true", StringComparison.OrdinalIgnoreCase))
			{
				return FarPoint.Win.Serializer.CreateObjectInstanceAndDeserialize(element, typeof(object));
			}
			string type = element.GetAttribute("type");
			IFormatProvider invariant = CultureInfo.InvariantCulture;
			double number;
			switch (type)
			{
				case "System.Double":
				case "System.Single":
					if (double.TryParse(text, NumberStyles.Float, invariant, out number) || double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
					{
						return number;
					}
					return text;
				case "System.Int16":
				case "System.Int32":
					int integer;
					return int.TryParse(text.Trim(), NumberStyles.Integer, invariant, out integer) ? (object)integer : text;
				case "System.Int64":
					long longInteger;
					return long.TryParse(text.Trim(), NumberStyles.Integer, invariant, out longInteger) ? (object)longInteger : text;
				case "System.Decimal":
					decimal amount;
					return decimal.TryParse(text.Trim(), NumberStyles.Number, invariant, out amount) ? (object)amount : text;
				case "System.Boolean":
					return string.Equals(text.Trim(), "True", StringComparison.OrdinalIgnoreCase) || text.Trim() == "1";
				case "System.DateTime":
					DateTime date;
					if (DateTime.TryParse(text, invariant, DateTimeStyles.None, out date) || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
					{
						return date;
					}
					return text;
				default:
					return text;
			}
		}
	}
}
