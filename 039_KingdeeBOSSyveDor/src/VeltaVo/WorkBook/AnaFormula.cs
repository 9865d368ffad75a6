/*
 * Splits a formula string into tokens: operator symbols, comparison pairs, quoted strings and the
 * runs of other characters between them. Split walks the text with a shared pointer, builds the
 * current word in msWord and pushes finished pieces into msWordList. It then drops entries that
 * are empty after trimming. For example, A1>=2 becomes A1, >= and 2.
 */
using System;
using System.Collections;
namespace VeltaVo.WorkBook
{
	public class AnaFormula
	{
		private string msFormula;

		private ArrayList msWordList;

		private int miPtr;

		private string msWord = string.Empty;

		private string ch = string.Empty;

		/// <summary>
		/// All fields are reset here, so one instance can handle several calls in turn.
		/// </summary>
		public ArrayList Split(string sFormula)
		{
			this.msFormula = sFormula;
			this.miPtr = 0;
			this.msWord = string.Empty;
			this.msWordList = new ArrayList();
			while (this.miPtr < this.msFormula.Length)
			{
				this.ch = this.msFormula[this.miPtr++].ToString();
				switch (this.ch)
				{
				// A quote starts a string token that keeps its quotes, and a doubled quote inside
				// is stored as a backslash and a quote. A quote as the last character becomes a
				// separate token.
				case "\"":
					if (this.miPtr <= this.msFormula.Length - 1)
					{
						this.msWord = this.ch;
						this.ch = string.Empty;
						while (this.miPtr < this.msFormula.Length)
						{
							this.ch = this.msFormula[this.miPtr++].ToString();
							if (this.ch == "\"")
							{
								if (this.GetNextChar() == "\"")
								{
									this.msWord += "\\\"";
									this.miPtr++;
									this.ch = string.Empty;
									continue;
								}
								this.msWordList.Add(this.msWord + this.ch);
								this.ch = (this.msWord = string.Empty);
								break;
							}
							this.msWord += this.ch;
							this.ch = string.Empty;
						}
					}
					else
					{
						this.FinishKey(this.ch);
					}
					break;
				case "(":
				case ")":
				case "+":
				case "-":
				case "*":
				case "/":
				case "\\":
				case "=":
				case "^":
				case ",":
					this.FinishKey(this.ch);
					break;
				// An ampersand followed by H or h stays in the current word, so text such as &H10
				// is one token. Otherwise the ampersand becomes its own token.
				case "&":
					if (this.GetNextChar().ToUpperInvariant() == "H")
					{
						this.msWord += this.ch;
					}
					else
					{
						this.FinishKey("&");
					}
					break;
				case " ":
					this.msWordList.Add(this.msWord);
					this.msWord = (this.ch = string.Empty);
					break;
				// For two-character operators, the pointer is advanced past the second character.
				case ">":
					this.ch = this.GetNextChar();
					if (this.ch == "=")
					{
						this.FinishKey(">=");
						this.miPtr++;
					}
					else
					{
						this.FinishKey(">");
					}
					break;
				case "<":
					this.ch = this.GetNextChar();
					if (this.ch == "=")
					{
						this.FinishKey("<=");
						this.miPtr++;
					}
					else if (this.ch == ">")
					{
						this.FinishKey("<>");
						this.miPtr++;
					}
					else
					{
						this.FinishKey("<");
					}
					break;
				// Other characters, including colons and dots, extend the current word, so A1:B2
				// stays one token.
				default:
					this.msWord += this.ch;
					break;
				}
				// Flushes the last word once the input is consumed.
				if (this.miPtr == this.msFormula.Length)
				{
					this.msWordList.Add(this.msWord);
				}
			}
			ArrayList arrayList = new ArrayList();
			foreach (string text in this.msWordList)
			{
				string trimmedText = text.Trim();
				if (trimmedText.Length > 0)
				{
					arrayList.Add(trimmedText);
				}
			}
			return arrayList;
		}

		private void FinishKey(string sOp)
		{
			this.msWordList.Add(this.msWord);
			this.msWordList.Add(sOp);
			this.msWord = (this.ch = string.Empty);
		}

		private string GetNextChar()
		{
			if (this.miPtr > this.msFormula.Length - 1)
			{
				return "";
			}
			return this.msFormula[this.miPtr].ToString();
		}

		public bool IsCell(string sFormula)
		{
			return true;
		}
	}
}
