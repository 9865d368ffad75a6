/*
 * Aggregate node of the formula tree: it evaluates an AbstractHExpr for each record and folds the
 * result into a sum, average, maximum, minimum or count. The caller drives it in three steps:
 * computing per record to accumulate, confirmReturnValue at a group level or at -1 to publish the
 * running result into _returnValue, and clearStat to reset. Every range confirms at its own group
 * level and clears at that level or any lower one. At -1, area and add ranges also confirm, area
 * clears, and mix publishes and clears a second sum kept alongside the first.
 */
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using System;
using System.Text;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute
{
	public class VExpr : AbstractExpr
	{
		/// <summary>
		/// Type and range codes are distinct bit values, but each field holds exactly one of them;
		/// the switches and string mappings match single values only.
		/// </summary>
		public const int TYPE_SUM = 0x10;
		public const int TYPE_AVG = 0x20;
		public const int TYPE_MAX = 0x40;
		public const int TYPE_MIN = 0x80;
		public const int TYPE_COUNT = 0x100;

		public const int RANGE_GROUP = 0x1;
		public const int RANGE_AREA = 0x2;
		public const int RANGE_ADD = 0x4;
		public const int RANGE_AREA_GROUP = 0x8;

		/**
         * 级别
         */
		private int _level;

		/**
         * 统计类型
         */
		private int _type;

		/**
         * 统计范围
         */
		private int _range;

		/**
         * 统计对象表达式
         */
		private AbstractHExpr _hExpr;

		private int _hashCode;
		/// <summary>
		/// Counts every record for avg and count, including records whose value is null.
		/// </summary>
		private int _count;

		/// <summary>
		/// Sentinels for an empty max or min: a max starts from SYS_MIN so any real value beats it,
		/// and getMax and getMin compare by reference to report null when nothing was seen.
		/// </summary>
		private static Variant SYS_MIN = new Variant(-Double.MaxValue);
		private static Variant SYS_MAX = new Variant(Double.MaxValue);

		/// <summary>
		/// Reused according to type: it is the running sum for sum and avg, and the current extreme
		/// for max and min.
		/// </summary>
		private Variant _runtimeValue;      // 运行时的最大值(最小值)
		private Variant _runtimeValue2;     // 运行时的总计

		// 是否显示组合统计
		private bool _showGroupStatLast = false;

		public VExpr(int type, int range, int level, AbstractHExpr hExpr)
		{
			_type = type;
			_range = range;
			_level = level;
			_hExpr = hExpr;
		}

		public int getType()
		{
			return _type;
		}

		public int getRange()
		{
			return _range;
		}

		public int getLevel()
		{
			return _level;
		}

		public AbstractHExpr getTargetExpr()
		{
			return _hExpr;
		}

		// 是否显示组合统计
		public bool isShowGroupStatLast()
		{
			return _showGroupStatLast;
		}

		// 是否显示组合统计
		public void setShowGroupStatLast(bool showGroupStatLast)
		{
			_showGroupStatLast = showGroupStatLast;
		}

		public override string getExprString()
		{
			StringBuilder expr = new StringBuilder();
			// E.g. a sum over area at level 1 of field amt prints as sum("area", "level1",
			// getFieldValue("amt")).
			expr.Append(typeToString(getType()));

			expr.Append("(");
			expr.Append('\"');
			expr.Append(rangeToString(getRange()));
			expr.Append('\"');
			expr.Append(", ");
			{
				expr.Append('\"');
				expr.Append("level");
				expr.Append(_level);
				expr.Append('\"');
			}
			expr.Append(", ");
			expr.Append(_hExpr.getExprString());
			expr.Append(")");

			return expr.ToString();
		}

		public static string typeToString(int type)
		{
			switch (type)
			{
				case TYPE_SUM:
					return "sum";
				case TYPE_AVG:
					return "avg";
				case TYPE_MAX:
					return "max";
				case TYPE_MIN:
					return "min";
				case TYPE_COUNT:
					return "count";
				default:
					throw new InvalidOperationException(ResManager.LoadKDString("不支持的运算类型", "002024030006796", SubSystemType.FORM));
			}
		}

		public static int typeFromString(string strType)
		{
			// Matching ignores case under the invariant culture, so SUM and Sum both map to
			// TYPE_SUM; unknown names throw with a localised message.
			if ("sum".Equals(strType, StringComparison.InvariantCultureIgnoreCase))
			{
				return TYPE_SUM;
			}
			else if ("avg".Equals(strType, StringComparison.InvariantCultureIgnoreCase))
			{
				return TYPE_AVG;
			}
			else if ("max".Equals(strType, StringComparison.InvariantCultureIgnoreCase))
			{
				return TYPE_MAX;
			}
			else if ("min".Equals(strType, StringComparison.InvariantCultureIgnoreCase))
			{
				return TYPE_MIN;
			}
			else if ("count".Equals(strType, StringComparison.InvariantCultureIgnoreCase))
			{
				return TYPE_COUNT;
			}

			throw new InvalidOperationException(ResManager.LoadKDString("不支持的运算类型", "002024030006796", SubSystemType.FORM));
		}

		public static string rangeToString(int range)
		{
			switch (range)
			{
				case 0x1:
					return "group";

				case 0x2:
					return "area";

				case 0x4:
					return "add";

				// Code 0x8 is RANGE_AREA_GROUP, written as mix in expression text.
				case 0x8:
					return "mix";
				default:
					throw new InvalidOperationException(ResManager.LoadKDString("不支持的运算范围", "002024030006799", SubSystemType.FORM));
			}
		}

		public static int rangeFromString(string strRange)
		{
			if ("group".Equals(strRange, StringComparison.InvariantCultureIgnoreCase))
			{
				return RANGE_GROUP;
			}
			else if ("area".Equals(strRange, StringComparison.InvariantCultureIgnoreCase))
			{
				return RANGE_AREA;
			}
			else if ("add".Equals(strRange, StringComparison.InvariantCultureIgnoreCase))
			{
				return RANGE_ADD;
			}
			else if ("mix".Equals(strRange, StringComparison.InvariantCultureIgnoreCase))
			{
				return RANGE_AREA_GROUP;
			}

			throw new InvalidOperationException(ResManager.LoadKDString("不支持的运算范围", "002024030006799", SubSystemType.FORM));
		}

		public override AbstractExpr runtimeClone()
		{
			AbstractHExpr expr = (AbstractHExpr)_hExpr.runtimeClone();
			// Runtime totals and count travel with the clone, so the copied aggregate continues
			// from the same state.
			return new VExpr(_type, _range, _level, expr) { _count = _count, _runtimeValue = copyRuntime(_runtimeValue), _runtimeValue2 = copyRuntime(_runtimeValue2) };
		}

		private static Variant copyRuntime(Variant v)
		{
			// Sentinels are kept by reference rather than copied, because getMax and getMin
			// recognise them by identity; a copied SYS_MIN would be returned as a real maximum.
			return (v == null || v == SYS_MIN || v == SYS_MAX) ? v : new Variant(v);
		}

		private void stat(IWidgetExecuteHelper helper, string ds)
		{
			var value = _hExpr.getReturnValue();
			// Null values skip sum, max and min, but still increment _count for avg and count.
			bool isNull = value.isNull() || value.getValue() == null;
			switch (getType())
			{
				case TYPE_SUM:
					if (!isNull)
					{
						getSum().add(value);
						// For sum the value goes into both totals; the mix range resets only the
						// second at -1, so it holds the sub-total since that reset while the first
						// keeps the group total.
						getSum2().add(value);
					}
					break;
				case TYPE_AVG:
					if (!isNull)
					{
						getSum().add(value);
					}
					_count++;
					break;
				case TYPE_COUNT:
					_count++;
					break;
				case TYPE_MAX:
					// getExtremum puts the sentinel in place on first use, so the first non-null
					// value always replaces it.
					if (!isNull && getExtremum().lessThan(value))
					{
						_runtimeValue = value;
					}
					break;
				case TYPE_MIN:
					if (!isNull && getExtremum().greaterThan(value))
					{
						_runtimeValue = value;
					}
					break;
			}
		}

		private Variant getAvg()
		{
			// Avg with no records gives 0 rather than dividing by zero; values 10, null and 20
			// give sum 30 and count 3, so the average is 10, not 15.
			if (getCount() == 0)
			{
				return new Variant(0);
			}

			return new Variant(getSum()).divide(new Variant(getCount()));
		}

		private int getCount()
		{
			return _count;
		}

		private Variant getSum()
		{
			// Created lazily as decimal 0, so a sum over only null values reports 0.
			if (_runtimeValue == null || _runtimeValue.isNull())
			{
				_runtimeValue = new Variant(0m);
			}
			return _runtimeValue;
		}

		private Variant getSum2()
		{
			if (_runtimeValue2 == null || _runtimeValue2.isNull())
			{
				_runtimeValue2 = new Variant(0m);
			}
			return _runtimeValue2;
		}

		private Variant getMax()
		{
			// If the extreme is still the sentinel, no non-null value was seen and the maximum is
			// null.
			if (getExtremum() == SYS_MIN)
			{
				return null;
			}

			return getExtremum();
		}

		private Variant getMin()
		{
			if (getExtremum() == SYS_MAX)
			{
				return null;
			}

			return getExtremum();
		}

		private Variant getExtremum()
		{
			// The type picks the sentinel only while the extreme is unset; any type other than max
			// gets SYS_MAX.
			if (_runtimeValue == null)
			{
				if (getType() == TYPE_MAX)
				{
					_runtimeValue = SYS_MIN;
				}
				else
				{
					_runtimeValue = SYS_MAX;
				}
			}

			return _runtimeValue;
		}

		private Variant getValue()
		{
			switch (getType())
			{
				case TYPE_SUM:
					return getSum();
				case TYPE_AVG:
					return getAvg();
				case TYPE_COUNT:
					return new Variant(getCount());
				case TYPE_MAX:
					return getMax();
				case TYPE_MIN:
					return getMin();
			}

			// Reached only for a type code outside the five constants.
			return null;
		}

		public override void computing(IWidgetExecuteHelper helper, string ds)
		{
			// The target is evaluated first, so stat reads this record's value.
			_hExpr.computing(helper, ds);
			stat(helper, ds);
		}

		public override void clearStat(int level)
		{
			// -1 is the area-level reset: the area range clears everything, mix clears only its
			// second sum and published value, and group and add keep their state.
			if (level == -1)
			{// alway clear
				if (getRange() == RANGE_AREA)
				{
					clearValue();
				}
				else if (getRange() == RANGE_AREA_GROUP)
				{
					_runtimeValue2 = null;
					_returnValue = null;
				}
			}
			else if (level <= _level)
			{// only clear when current level less than or equal to current group level
				// Any level at or below this aggregate's own level clears it whatever its range;
				// e.g. with _level 2 it clears at levels 0, 1 and 2 but not at 3.
				clearValue();
			}
		}

		private void clearValue()
		{
			_count = 0;
			_runtimeValue = null;
			_runtimeValue2 = null;
			_returnValue = null;
		}

		public override void confirmReturnValue(int level)
		{
			if (level == -1)
			{// 在段确认
				// Area and add publish at -1 only if something accumulated, meaning a value exists
				// or at least one record was counted.
				if ((getRange() == RANGE_AREA || getRange() == RANGE_ADD) && (_runtimeValue != null || _count > 0))
				{
					_returnValue = new Variant(getValue());
				}
				else if (getRange() == RANGE_AREA_GROUP && _runtimeValue2 != null)
				{
					// Mix publishes its second sum, which only the sum type fills.
					_returnValue = new Variant(_runtimeValue2);
				}
			}
			else if (level == _level)
			{// 在分组级别确认
				// At its own group level the value is published for every range, even when nothing
				// accumulated.
				_returnValue = new Variant(getValue());
			}
		}

		public override bool Equals(object obj)
		{
			if (obj is VExpr)
			{
				VExpr expr = (VExpr)obj;
				// Equal when level, type, range and target expression all match; runtime totals
				// are ignored.
				return _level == expr.getLevel() && _type == expr.getType() && _range == expr.getRange() && _hExpr.Equals(expr.getTargetExpr());
			}

			return false;
		}

		public override int GetHashCode()
		{
			if (_hashCode == 0)
			{
				// Cached with 0 as the not-yet-computed marker; the target hash is combined with
				// level, range and type using multiplier 21.
				_hashCode = _hExpr.GetHashCode();
				_hashCode = _hashCode * 21 + _level;
				_hashCode = _hashCode * 21 + _range;
				_hashCode = _hashCode * 21 + _type;
			}

			return _hashCode;
		}
	}
}
