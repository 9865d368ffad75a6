// Stand-in for FarPoint's formula parser and evaluator: reads A1-style formulas (numbers, "text",
// TRUE/FALSE, cell and range references with optional $ and Sheet! prefix, + - * / ^ & % and the
// comparisons, function calls), evaluates them against a sheet's cells and functions, and converts
// references between A1 and the relative R1C1 form used in the XML files. A failed evaluation gives
// the error text (#VALUE!, #REF!, #NAME?, #DIV/0!) as the value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace FarPoint.CalcEngine
{
	/// <summary>What a formula can read: cell values (of its own sheet when sheetName is null) and functions.</summary>
	internal interface ICellSource
	{
		object GetCellValue(string sheetName, int row, int column);

		FunctionInfo FindFunction(string name);
	}

	internal sealed class CalcException : Exception
	{
		public CalcException(string code) : base(code)
		{
		}
	}

	internal static class FormulaEngine
	{
		private enum Kind { Number, Text, Ref, Name, Op, LParen, RParen, Comma, End }

		private sealed class Token
		{
			public Kind Kind;
			public string Text;
			public int Start;
			public int Length;
			public double Number;
			public string Sheet;
			public int Row;
			public int Column;
			public bool AbsRow;
			public bool AbsColumn;
		}

		private static readonly Regex RefPattern = new Regex(@"\G(?:(?<sheet>'[^']+'|[A-Za-z_\u0080-\uFFFF][A-Za-z0-9_.\u0080-\uFFFF]*)!)?(?<ac>\$?)(?<c>[A-Za-z]{1,3})(?<ar>\$?)(?<r>[0-9]+)(?![A-Za-z0-9_(])", RegexOptions.Compiled);

		private static readonly Regex R1C1Pattern = new Regex(@"(?<![A-Za-z0-9_$\]])R(?<r>\[-?[0-9]+\]|[0-9]+)?C(?<c>\[-?[0-9]+\]|[0-9]+)?(?![A-Za-z0-9_(\[])", RegexOptions.Compiled);

		private static readonly Dictionary<string, FunctionInfo> BuiltIns = new Dictionary<string, FunctionInfo>(StringComparer.OrdinalIgnoreCase)
		{
			{ "SUM", new SumFunctionInfo() },
			{ "MIN", new MinFunctionInfo() },
			{ "MAX", new MaxFunctionInfo() },
			{ "AVERAGE", new AverageFunctionInfo() },
			{ "COUNT", new CountFunctionInfo() },
			{ "NOW", new NowFunctionInfo() },
			{ "DATE", new DateFunctionInfo() }
		};

		public static FunctionInfo FindBuiltIn(string name)
		{
			FunctionInfo info;
			return BuiltIns.TryGetValue(name, out info) ? info : null;
		}

		// ---------------------------------------------------------------- references

		public static string ColumnName(int column)
		{
			StringBuilder name = new StringBuilder();
			column++;
			while (column > 0)
			{
				int rest = (column - 1) % 26;
				name.Insert(0, (char)('A' + rest));
				column = (column - 1) / 26;
			}
			return name.ToString();
		}

		private static int ColumnIndex(string letters)
		{
			int index = 0;
			foreach (char c in letters.ToUpperInvariant())
			{
				index = index * 26 + (c - 'A' + 1);
			}
			return index - 1;
		}

		public static string CellName(int row, int column)
		{
			return ColumnName(column) + (row + 1).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>A1 formula to R1C1: relative parts become R[n]/C[n] offsets from the cell
		/// (R/C alone for no offset), $ parts become absolute 1-based numbers.</summary>
		public static string ToR1C1(string formula, int row, int column)
		{
			if (string.IsNullOrEmpty(formula))
			{
				return formula;
			}
			StringBuilder result = new StringBuilder();
			int last = 0;
			foreach (Token token in Lex(formula))
			{
				if (token.Kind != Kind.Ref)
				{
					continue;
				}
				result.Append(formula, last, token.Start - last);
				if (token.Sheet != null)
				{
					result.Append(token.Sheet).Append('!');
				}
				result.Append('R').Append(token.AbsRow ? (token.Row + 1).ToString(CultureInfo.InvariantCulture) : Offset(token.Row - row));
				result.Append('C').Append(token.AbsColumn ? (token.Column + 1).ToString(CultureInfo.InvariantCulture) : Offset(token.Column - column));
				last = token.Start + token.Length;
			}
			result.Append(formula, last, formula.Length - last);
			return result.ToString();
		}

		private static string Offset(int offset)
		{
			return offset == 0 ? string.Empty : "[" + offset.ToString(CultureInfo.InvariantCulture) + "]";
		}

		/// <summary>R1C1 formula (as ToR1C1 writes it) back to A1 for the given cell.</summary>
		public static string ToA1(string formula, int row, int column)
		{
			if (string.IsNullOrEmpty(formula))
			{
				return formula;
			}
			StringBuilder result = new StringBuilder();
			string[] parts = formula.Split('"');
			for (int i = 0; i < parts.Length; i++)
			{
				if (i > 0)
				{
					result.Append('"');
				}
				if (i % 2 == 1)
				{
					result.Append(parts[i]);
					continue;
				}
				result.Append(R1C1Pattern.Replace(parts[i], m =>
				{
					string r = m.Groups["r"].Value;
					string c = m.Groups["c"].Value;
					bool absRow = r.Length > 0 && r[0] != '[';
					bool absColumn = c.Length > 0 && c[0] != '[';
					int targetRow = absRow ? int.Parse(r, CultureInfo.InvariantCulture) - 1 : row + (r.Length == 0 ? 0 : int.Parse(r.Trim('[', ']'), CultureInfo.InvariantCulture));
					int targetColumn = absColumn ? int.Parse(c, CultureInfo.InvariantCulture) - 1 : column + (c.Length == 0 ? 0 : int.Parse(c.Trim('[', ']'), CultureInfo.InvariantCulture));
					if (targetRow < 0 || targetColumn < 0)
					{
						return "#REF!";
					}
					return (absColumn ? "$" : string.Empty) + ColumnName(targetColumn) + (absRow ? "$" : string.Empty) + (targetRow + 1).ToString(CultureInfo.InvariantCulture);
				}));
			}
			return result.ToString();
		}

		// ---------------------------------------------------------------- lexer

		private static List<Token> Lex(string text)
		{
			List<Token> tokens = new List<Token>();
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (char.IsWhiteSpace(c) || (i == 0 && c == '='))
				{
					i++;
					continue;
				}
				Token token = new Token { Start = i };
				if (c == '"')
				{
					StringBuilder literal = new StringBuilder();
					int j = i + 1;
					while (j < text.Length)
					{
						if (text[j] == '"')
						{
							if (j + 1 < text.Length && text[j + 1] == '"')
							{
								literal.Append('"');
								j += 2;
								continue;
							}
							break;
						}
						literal.Append(text[j++]);
					}
					token.Kind = Kind.Text;
					token.Text = literal.ToString();
					i = Math.Min(j + 1, text.Length);
				}
				else if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
				{
					Match number = Regex.Match(text.Substring(i), @"^[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?");
					token.Kind = Kind.Number;
					token.Number = double.Parse(number.Value, CultureInfo.InvariantCulture);
					i += number.Length;
				}
				else if (c == '(' || c == ')' || c == ',')
				{
					token.Kind = c == '(' ? Kind.LParen : c == ')' ? Kind.RParen : Kind.Comma;
					i++;
				}
				else if ("+-*/^&%:".IndexOf(c) >= 0)
				{
					token.Kind = Kind.Op;
					token.Text = c.ToString();
					i++;
				}
				else if (c == '<' || c == '>' || c == '=')
				{
					string op = c.ToString();
					if (i + 1 < text.Length && (text[i + 1] == '=' || (c == '<' && text[i + 1] == '>')))
					{
						op += text[i + 1];
					}
					token.Kind = Kind.Op;
					token.Text = op;
					i += op.Length;
				}
				else
				{
					Match reference = RefPattern.Match(text, i);
					if (reference.Success)
					{
						token.Kind = Kind.Ref;
						token.Sheet = reference.Groups["sheet"].Success ? reference.Groups["sheet"].Value : null;
						token.AbsColumn = reference.Groups["ac"].Length > 0;
						token.AbsRow = reference.Groups["ar"].Length > 0;
						token.Column = ColumnIndex(reference.Groups["c"].Value);
						token.Row = int.Parse(reference.Groups["r"].Value, CultureInfo.InvariantCulture) - 1;
						i += reference.Length;
					}
					else
					{
						Match name = Regex.Match(text.Substring(i), @"^[A-Za-z_\u0080-\uFFFF][A-Za-z0-9_.\u0080-\uFFFF]*");
						if (!name.Success)
						{
							throw new CalcException("#VALUE!");
						}
						token.Kind = Kind.Name;
						token.Text = name.Value;
						i += name.Length;
					}
				}
				token.Length = i - token.Start;
				tokens.Add(token);
			}
			tokens.Add(new Token { Kind = Kind.End, Start = text.Length });
			return tokens;
		}

		// ---------------------------------------------------------------- evaluation

		public static object Evaluate(string formula, int row, int column, ICellSource source)
		{
			try
			{
				Evaluator evaluator = new Evaluator(Lex(formula), source);
				object value = evaluator.Expression();
				if (evaluator.Current.Kind != Kind.End)
				{
					throw new CalcException("#VALUE!");
				}
				object[,] range = value as object[,];
				return range != null ? (range.Length > 0 ? range[0, 0] : null) : value;
			}
			catch (CalcException ex)
			{
				return ex.Message;
			}
			catch (DivideByZeroException)
			{
				return "#DIV/0!";
			}
			catch (Exception)
			{
				return "#VALUE!";
			}
		}

		private sealed class Evaluator
		{
			private readonly List<Token> _tokens;

			private readonly ICellSource _source;

			private int _position;

			public Evaluator(List<Token> tokens, ICellSource source)
			{
				this._tokens = tokens;
				this._source = source;
			}

			public Token Current
			{
				get { return this._tokens[this._position]; }
			}

			private bool IsOp(params string[] ops)
			{
				return this.Current.Kind == Kind.Op && Array.IndexOf(ops, this.Current.Text) >= 0;
			}

			public object Expression()
			{
				object left = this.Concat();
				while (this.IsOp("=", "<>", "<", ">", "<=", ">="))
				{
					string op = this._tokens[this._position++].Text;
					int compare = Compare(Scalar(left), Scalar(this.Concat()));
					switch (op)
					{
						case "=": left = compare == 0; break;
						case "<>": left = compare != 0; break;
						case "<": left = compare < 0; break;
						case ">": left = compare > 0; break;
						case "<=": left = compare <= 0; break;
						default: left = compare >= 0; break;
					}
				}
				return left;
			}

			private object Concat()
			{
				object left = this.Additive();
				while (this.IsOp("&"))
				{
					this._position++;
					left = Text(Scalar(left)) + Text(Scalar(this.Additive()));
				}
				return left;
			}

			private object Additive()
			{
				object left = this.Term();
				while (this.IsOp("+", "-"))
				{
					string op = this._tokens[this._position++].Text;
					double a = Number(left), b = Number(this.Term());
					left = op == "+" ? a + b : a - b;
				}
				return left;
			}

			private object Term()
			{
				object left = this.Power();
				while (this.IsOp("*", "/"))
				{
					string op = this._tokens[this._position++].Text;
					double a = Number(left), b = Number(this.Power());
					if (op == "/" && b == 0)
					{
						throw new CalcException("#DIV/0!");
					}
					left = op == "*" ? a * b : a / b;
				}
				return left;
			}

			private object Power()
			{
				object left = this.Unary();
				while (this.IsOp("^"))
				{
					this._position++;
					left = Math.Pow(Number(left), Number(this.Unary()));
				}
				return left;
			}

			private object Unary()
			{
				if (this.IsOp("-"))
				{
					this._position++;
					return -Number(this.Unary());
				}
				if (this.IsOp("+"))
				{
					this._position++;
					return this.Unary();
				}
				object value = this.Primary();
				while (this.IsOp("%"))
				{
					this._position++;
					value = Number(value) / 100.0;
				}
				return value;
			}

			private object Primary()
			{
				Token token = this._tokens[this._position++];
				switch (token.Kind)
				{
					case Kind.Number:
						return token.Number;
					case Kind.Text:
						return token.Text;
					case Kind.LParen:
						{
							object value = this.Expression();
							this.Expect(Kind.RParen);
							return value;
						}
					case Kind.Ref:
						if (this.IsOp(":") && this._tokens[this._position + 1].Kind == Kind.Ref)
						{
							this._position++;
							Token end = this._tokens[this._position++];
							return this.Range(token, end);
						}
						return this._source.GetCellValue(Unquote(token.Sheet), token.Row, token.Column);
					case Kind.Name:
						if (this.Current.Kind == Kind.LParen)
						{
							return this.Call(token.Text);
						}
						if (string.Equals(token.Text, "TRUE", StringComparison.OrdinalIgnoreCase))
						{
							return true;
						}
						if (string.Equals(token.Text, "FALSE", StringComparison.OrdinalIgnoreCase))
						{
							return false;
						}
						// Any other bare name gives #NAME? in this stub; FarPoint's engine also
						// resolves custom names defined on the sheet or workbook.
						throw new CalcException("#NAME?");
					default:
						throw new CalcException("#VALUE!");
				}
			}

			private object[,] Range(Token start, Token end)
			{
				int top = Math.Min(start.Row, end.Row), bottom = Math.Max(start.Row, end.Row);
				int left = Math.Min(start.Column, end.Column), right = Math.Max(start.Column, end.Column);
				object[,] values = new object[bottom - top + 1, right - left + 1];
				string sheet = Unquote(start.Sheet);
				for (int r = top; r <= bottom; r++)
				{
					for (int c = left; c <= right; c++)
					{
						values[r - top, c - left] = this._source.GetCellValue(sheet, r, c);
					}
				}
				return values;
			}

			private object Call(string name)
			{
				this.Expect(Kind.LParen);
				if (string.Equals(name, "IF", StringComparison.OrdinalIgnoreCase))
				{
					return this.If();
				}
				List<object> args = new List<object>();
				if (this.Current.Kind != Kind.RParen)
				{
					args.Add(this.Expression());
					while (this.Current.Kind == Kind.Comma)
					{
						this._position++;
						args.Add(this.Expression());
					}
				}
				this.Expect(Kind.RParen);
				if (string.Equals(name, "ROUND", StringComparison.OrdinalIgnoreCase) && args.Count == 2)
				{
					return Math.Round(Number(args[0]), (int)Number(args[1]), MidpointRounding.AwayFromZero);
				}
				if (string.Equals(name, "ABS", StringComparison.OrdinalIgnoreCase) && args.Count == 1)
				{
					return Math.Abs(Number(args[0]));
				}
				// This stub knows only SUM, MIN, MAX, AVERAGE, COUNT, NOW and DATE as built-ins,
				// plus IF, ROUND and ABS handled inline, whereas FarPoint's engine ships a large
				// set of Excel functions; here any other name the source does not supply gives
				// #NAME?, and ROUND or ABS with the wrong number of arguments also falls through
				// to #NAME?.
				FunctionInfo function = this._source.FindFunction(name) ?? FindBuiltIn(name);
				if (function == null)
				{
					throw new CalcException("#NAME?");
				}
				if (FindBuiltIn(name) == function && (args.Count < function.MinArgs || args.Count > function.MaxArgs))
				{
					throw new CalcException("#VALUE!");
				}
				return function.Evaluate(args.ToArray());
			}

			/// <summary>IF(condition, then[, else]): only the chosen branch is evaluated.</summary>
			private object If()
			{
				bool condition = Truth(Scalar(this.Expression()));
				object result = false;
				if (this.Current.Kind == Kind.Comma)
				{
					this._position++;
					object whenTrue = this.Expression();
					object whenFalse = false;
					if (this.Current.Kind == Kind.Comma)
					{
						this._position++;
						whenFalse = this.Expression();
					}
					result = condition ? whenTrue : whenFalse;
				}
				this.Expect(Kind.RParen);
				return result;
			}

			private void Expect(Kind kind)
			{
				if (this.Current.Kind != kind)
				{
					throw new CalcException("#VALUE!");
				}
				this._position++;
			}
		}

		private static string Unquote(string sheet)
		{
			return sheet == null ? null : sheet.Trim('\'');
		}

		private static object Scalar(object value)
		{
			object[,] range = value as object[,];
			return range != null ? (range.Length > 0 ? range[0, 0] : null) : value;
		}

		private static double Number(object value)
		{
			value = Scalar(value);
			if (value == null || (value is string && ((string)value).Length == 0))
			{
				return 0;
			}
			string text = value as string;
			if (text != null && text.StartsWith("#", StringComparison.Ordinal))
			{
				throw new CalcException(text);
			}
			double number;
			if (!FunctionInfo.TryNumber(value, out number))
			{
				throw new CalcException("#VALUE!");
			}
			return number;
		}

		private static string Text(object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			if (value is bool)
			{
				return (bool)value ? "TRUE" : "FALSE";
			}
			if (value is double)
			{
				return ((double)value).ToString(CultureInfo.CurrentCulture);
			}
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		private static bool Truth(object value)
		{
			if (value is bool)
			{
				return (bool)value;
			}
			string text = value as string;
			if (text != null)
			{
				if (string.Equals(text, "TRUE", StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
				if (string.Equals(text, "FALSE", StringComparison.OrdinalIgnoreCase) || text.Length == 0)
				{
					return false;
				}
			}
			return Number(value) != 0;
		}

		private static int Compare(object a, object b)
		{
			double x, y;
			if (!(a is string) && !(b is string) && FunctionInfo.TryNumber(a ?? 0.0, out x) && FunctionInfo.TryNumber(b ?? 0.0, out y))
			{
				return x.CompareTo(y);
			}
			return string.Compare(Text(a), Text(b), StringComparison.OrdinalIgnoreCase);
		}
	}
}
