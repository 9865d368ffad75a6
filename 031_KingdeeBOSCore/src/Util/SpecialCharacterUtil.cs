/*
 * Prepares text for use as a SQL LIKE pattern by prefixing wildcard characters with the escape
 * character "?", choosing the wildcard set by the context's database type. Oracle, KDBASE and DM
 * share one branch, SqlServer has its own, and any other type leaves the text untouched. Both
 * escape methods double existing "?" characters first, write back the ref argument only when they
 * report a change, and return that flag. DefineEscapeChar appends the ESCAPE clause that declares
 * the same character to the database.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Util
{
	public class SpecialCharacterUtil
	{
		/// <summary>
		/// Oracle-family types escape only '_', while SqlServer also escapes '['. The ref string
		/// and the return value change only when the regex finds a match.
		/// </summary>
		public static bool Escape(Context ctx, ref string source)
		{
			string value = source;
			bool flag = false;
			if (ctx.DatabaseType == DatabaseType.Oracle || ctx.DatabaseType == DatabaseType.KDBASE || ctx.DatabaseType == DatabaseType.DM)
			{
				if (SpecialCharacterUtil.regexORACLE.IsMatch(source))
				{
					flag = true;
					// Doubling "?" before the regex pass keeps a literal "?" distinct from the
					// escape prefixes added next. Running the two steps in the other order would
					// double the new prefixes as well.
					value = SpecialCharacterUtil.regexORACLE.Replace(source.Replace(SpecialCharacterUtil.escapeChar, SpecialCharacterUtil.escapeChar + SpecialCharacterUtil.escapeChar), delegate(Match m)
					{
						string oracleMatch = m.Value;
						if (oracleMatch != null)
						{
							if (oracleMatch == "_")
							{
								return SpecialCharacterUtil.escapeChar + m.Value;
							}
						}
						return m.Value;
					});
				}
			}
			else if (ctx.DatabaseType == DatabaseType.SqlServer && SpecialCharacterUtil.regexMSSQL.IsMatch(source))
			{
				flag = true;
				// The SqlServer regex also matches ',' and counts it as a match, but the callback
				// returns the comma unchanged.
				value = SpecialCharacterUtil.regexMSSQL.Replace(source.Replace(SpecialCharacterUtil.escapeChar, SpecialCharacterUtil.escapeChar + SpecialCharacterUtil.escapeChar), delegate(Match m)
				{
					string sqlServerMatch = m.Value;
					if (sqlServerMatch != null)
					{
						if (sqlServerMatch == "_" || sqlServerMatch == "[")
						{
							return SpecialCharacterUtil.escapeChar + m.Value;
						}
					}
					return m.Value;
				});
			}
			if (flag)
			{
				source = value;
			}
			return flag;
		}

		/// <summary>
		/// Only wildcards listed in specialChars are escaped. For example, on Oracle with "a_b%"
		/// and specialChars "_", the result is "a?_b%" and the method returns true.
		/// </summary>
		public static bool EscapeNew(Context ctx, ref string source, string specialChars = "")
		{
			string value = source;
			bool isMatch = false;
			if (ctx.DatabaseType == DatabaseType.Oracle || ctx.DatabaseType == DatabaseType.KDBASE || ctx.DatabaseType == DatabaseType.DM)
			{
				if (SpecialCharacterUtil.regexORACLENew.IsMatch(source))
				{
					// The doubling alone changes the text, so it sets the flag even when no
					// wildcard is escaped.
					if (source.Contains(SpecialCharacterUtil.escapeChar))
					{
						isMatch = true;
					}
					value = SpecialCharacterUtil.regexORACLENew.Replace(source.Replace(SpecialCharacterUtil.escapeChar, SpecialCharacterUtil.escapeChar + SpecialCharacterUtil.escapeChar), delegate(Match m)
					{
						string oracleWildcard = m.Value;
						if (oracleWildcard != null)
						{
							if (oracleWildcard == "_" || oracleWildcard == "%")
							{
								if (specialChars.Contains(m.Value))
								{
									isMatch = true;
									return SpecialCharacterUtil.escapeChar + m.Value;
								}
								return m.Value;
							}
						}
						return m.Value;
					});
				}
			}
			else if (ctx.DatabaseType == DatabaseType.SqlServer && SpecialCharacterUtil.regexMSSQLNew.IsMatch(source))
			{
				if (source.Contains(SpecialCharacterUtil.escapeChar))
				{
					isMatch = true;
				}
				value = SpecialCharacterUtil.regexMSSQLNew.Replace(source.Replace(SpecialCharacterUtil.escapeChar, SpecialCharacterUtil.escapeChar + SpecialCharacterUtil.escapeChar), delegate(Match m)
				{
					string sqlServerWildcard = m.Value;
					if (sqlServerWildcard != null)
					{
						if (sqlServerWildcard == "_" || sqlServerWildcard == "[" || sqlServerWildcard == "%")
						{
							if (specialChars.Contains(m.Value))
							{
								isMatch = true;
								return SpecialCharacterUtil.escapeChar + m.Value;
							}
							return m.Value;
						}
					}
					return m.Value;
				});
			}
			if (isMatch)
			{
				source = value;
			}
			return isMatch;
		}

		/// <summary>
		/// The returned SQL must follow a LIKE whose pattern was escaped with the same escapeChar.
		/// </summary>
		public static string DefineEscapeChar(Context ctx, string sourceSql)
		{
			return sourceSql + string.Format(" ESCAPE '{0}' ", SpecialCharacterUtil.escapeChar);
		}

		public const string CST_DEFAULTSPECIALCHARS = "[,_";

		/// <summary>
		/// Both escape methods and DefineEscapeChar read this field, so all of them must agree on
		/// it.
		/// </summary>
		private static string escapeChar = "?";

		private static Regex regexORACLE = new Regex("[_]");

		private static Regex regexMSSQL = new Regex("[[,_]");

		private static Regex regexORACLENew = new Regex("[_%]");

		private static Regex regexMSSQLNew = new Regex("[[,_%]");
	}
}
