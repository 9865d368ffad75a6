/*
 * Defines token kinds for an expression tokenizer as single-bit long values, so kinds can be
 * tested and combined with bit masks. Built-in kinds take bits 32 to 58, one per constant in
 * declaration order. User-defined kinds take bits below 32, counted down from USER_BEGIN. A static
 * table maps most kinds to display names for getName.
 */
using System;
using System.Collections;
namespace Kingdee.BOS.SyveDor.Expr
{
	public class Token
	{
		/// <summary>
		/// This is 2 to the power 32, so every built-in kind sits at or above this bit and stays
		/// clear of the user range.
		/// </summary>
		public static readonly long BEGIN = 0x100000000L;

		public static readonly long BLANK = Token.BEGIN;

		public static readonly long UNKNOWN = Token.BLANK << 1;

		public static readonly long PLUS = Token.UNKNOWN << 1;

		public static readonly long SUBTRACT = Token.PLUS << 1;

		public static readonly long MULTIPLY = Token.SUBTRACT << 1;


		public static readonly long DIVIDE = Token.MULTIPLY << 1;


		public static readonly long PERCENT = Token.DIVIDE << 1;


		public static readonly long POWER = Token.PERCENT << 1;


		public static readonly long STRCAT = Token.POWER << 1;


		public static readonly long EQUAL = Token.STRCAT << 1;


		public static readonly long RELOP = Token.EQUAL << 1;


		public static readonly long LP = Token.RELOP << 1;


		public static readonly long RP = Token.LP << 1;


		public static readonly long COMMA = Token.RP << 1;


		public static readonly long COLON = Token.COMMA << 1;


		public static readonly long DOT = Token.COLON << 1;


		public static readonly long STRING = Token.DOT << 1;


		public static readonly long FLOAT = Token.STRING << 1;


		public static readonly long INTEGER = Token.FLOAT << 1;


		public static readonly long ID = Token.INTEGER << 1;


		public static readonly long CELL = Token.ID << 1;


		public static readonly long ROW = Token.CELL << 1;


		public static readonly long COLUMN = Token.ROW << 1;


		public static readonly long SHEET = Token.COLUMN << 1;


		public static readonly long NOT = Token.SHEET << 1;


		public static readonly long UNDERLINE = Token.NOT << 1;


		public static readonly long EOI = Token.UNDERLINE << 1;


		/// <summary>
		/// This is bit 31, the top of the user range. Later user kinds are this value shifted
		/// right, so user bits and built-in bits never overlap.
		/// </summary>
		public static readonly long USER_BEGIN = Token.BEGIN >> 1;

		private static Hashtable m_mapToken;

		/// <summary>
		/// COLON, CELL, ROW, COLUMN, SHEET and NOT get no entry, so getName reports them as outer
		/// defined. The first five user bits are named as conditional keywords.
		/// </summary>
		static Token()
		{
			Token.m_mapToken = new Hashtable(29);
			Token.m_mapToken[Token.BLANK] = "BLANK";
			Token.m_mapToken[Token.UNKNOWN] = "UNKNOWN";
			Token.m_mapToken[Token.PLUS] = "PLUS";
			Token.m_mapToken[Token.SUBTRACT] = "MINUS";
			Token.m_mapToken[Token.MULTIPLY] = "TIMES";
			Token.m_mapToken[Token.DIVIDE] = "DIVIDE";
			Token.m_mapToken[Token.EQUAL] = "EQUAL";
			Token.m_mapToken[Token.PERCENT] = "PERCENT";
			Token.m_mapToken[Token.POWER] = "POWER";
			Token.m_mapToken[Token.STRCAT] = "STRCAT";
			Token.m_mapToken[Token.RELOP] = "RELOP";
			Token.m_mapToken[Token.LP] = "LP";
			Token.m_mapToken[Token.RP] = "RP";
			Token.m_mapToken[Token.COMMA] = "COMMA";
			Token.m_mapToken[Token.DOT] = "DOT";
			Token.m_mapToken[Token.STRING] = "STRING";
			Token.m_mapToken[Token.FLOAT] = "FLOAT";
			Token.m_mapToken[Token.INTEGER] = "INTEGER";

			Token.m_mapToken[Token.ID] = "ID";

			Token.m_mapToken[Token.UNDERLINE] = "UNDERLINE";
			Token.m_mapToken[Token.EOI] = "EOI";

			Token.m_mapToken[Token.USER_BEGIN] = "IF";
			Token.m_mapToken[Token.USER_BEGIN >> 1] = "THEN";
			Token.m_mapToken[Token.USER_BEGIN >> 2] = "ELSEIF";
			Token.m_mapToken[Token.USER_BEGIN >> 3] = "ELSE";
			Token.m_mapToken[Token.USER_BEGIN >> 4] = "ENDIF";
		}

		/// <summary>
		/// Maps a 1-based user token number to a bit. The number minus one, made non-negative and
		/// capped at 16, is the right shift applied to USER_BEGIN. For example, 1 gives USER_BEGIN
		/// (IF) and 3 gives USER_BEGIN &gt;&gt; 2 (ELSEIF). Every number from 17 up gives
		/// USER_BEGIN &gt;&gt; 16, and 0 maps like 2.
		/// </summary>
		public static long NextUserToken(int iNum)
		{
			iNum = Math.Abs(iNum - 1);
			iNum = ((iNum > 16) ? 16 : iNum);
			return Token.USER_BEGIN >> iNum;
		}

		public static string getName(long index)
		{
			// Keys are boxed longs, so a lookup matches only when a long is passed, which the
			// parameter type ensures. An unmapped value returns the number followed by a marker
			// instead of null.
			object text = Token.m_mapToken[index];
			if (text == null)
			{
				return index + " Outer Defined";
			}
			return (string)text;
		}
	}
}
