/*
 * Closed set of four binary arithmetic operators, created once in the static constructor and
 * looked up by symbol. Priority, 1 for + and - and 2 for * and /, drives the bracket rules in the
 * composite expressions, and computing applies the operator to two Variants. The constructor is
 * private, so these four objects are the only instances, and reference equality is enough to
 * compare operators.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute
{
	/// <summary>
	/// 运算符
	/// 
	/// @since Report 5.4
	/// </summary>
	public class Oper
	{
		public static Oper ADD;
		public static Oper MINUS;
		public static Oper MULTIPLY;
		public static Oper DIVIDE;
		private static IDictionary<string, Oper> ALL;
		private string _key;
		private int _priority;

		static Oper()
		{
			ADD = new Oper("+", 1);
			MINUS = new Oper("-", 1);
			MULTIPLY = new Oper("*", 2);
			DIVIDE = new Oper("/", 2);

			ALL = new Dictionary<string, Oper>();
			ALL.Add(ADD.getOperString(), ADD);
			ALL.Add(MINUS.getOperString(), MINUS);
			ALL.Add(MULTIPLY.getOperString(), MULTIPLY);
			ALL.Add(DIVIDE.getOperString(), DIVIDE);
		}

		public static Oper fromString(string str)
		{
			Oper rlt;
			// An unknown symbol such as "%" leaves rlt null and raises InvalidOperationException
			// rather than returning null.
			ALL.TryGetValue(str, out rlt);
			if (rlt == null)
			{
				throw new InvalidOperationException("The operater is not supported.");
			}
			return rlt;
		}

		private Oper(string key, int priority)
		{
			_key = key;
			_priority = priority;
		}

		public int getPriority()
		{
			return _priority;
		}

		public string getOperString()
		{
			return _key;
		}

		public override string ToString()
		{
			return getOperString();
		}

		public Variant computing(Variant leftValue, Variant rightValue)
		{
			// If either side is not numeric, the left Variant itself is returned unchanged; e.g.
			// text + 5 yields the text.
			if (!leftValue.isNumeric() || !rightValue.isNumeric())
			{// 目前只支持数值的运算
				return leftValue;
			}

			// The result starts as Variant(0) and is passed as the target of the add, subtract,
			// multiply or divide call below.
			var rltValue = new Variant(0);

			if (StringUtil.Equals("+", _key))
			{// 加法
				leftValue.add(rightValue, rltValue);
			}
			else if (StringUtil.Equals("-", _key))
			{// 减法
				leftValue.subtract(rightValue, rltValue);
			}
			else if (StringUtil.Equals("*", _key))
			{// 相乘
				leftValue.multiply(rightValue, rltValue);
			}
			else if (StringUtil.Equals("/", _key))
			{// 相除
				// A zero divisor skips the division, so 6 / 0 yields the initial 0 while 6 / 3
				// yields 2.
				if (rightValue.doubleValue() != 0)
				{
					leftValue.divide(rightValue, rltValue);
				}
			}
			else
			{
				// Not reached with the four shown keys, since every instance is one of them.
				throw new InvalidOperationException("Error operate type.");
			}

			return rltValue;
		}
	}
}
