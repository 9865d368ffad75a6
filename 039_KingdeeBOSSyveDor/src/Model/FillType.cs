/*
 * Bit-flag set describing how a series fill may proceed: series, growth or linear trend, day,
 * weekday, month or year steps, copy, formats and values. Instances combine flags with the add,
 * set and merge methods, and the boolean properties test flag groups. SelectedType turns the
 * collected flags, together with the count given to SetStatCount, into one preset.
 */
using System;
using System.Text;

namespace Kingdee.BOS.SyveDor.Model
{
	public class FillType
	{
		public const int Series = 2;
		public const int GrowthTrend = 4;
		public const int LinearTrend = 8;
		public const int Days = 16;
		public const int Weekdays = 32;
		public const int Months = 64;
		public const int Years = 128;
		public const int Copy = 256;
		public const int Formats = 512;
		public const int Values = 1024;
		// Flag groups Range.MakeFactor tests: any series, number kinds (as IsNumberType), date kinds (as IsDateType).
		public const int ANYTHING_ANYDIR = Series;
		public const int NUMBER = GrowthTrend | LinearTrend;
		public const int MONEY = LinearTrend;
		public const int DATE = Days | Weekdays | Months | Years;
		public const int DATE_ANYTHING = DATE;
		public const int VALUE = Values;
		/// <summary>
		/// Most presets add the Formats bit (512) to one kind. COPY is 768, Copy and Formats.
		/// DEFAULT is 774, Series, GrowthTrend, Copy and Formats. DEFAULT_EXCEPT_FORMAT is 262, the
		/// same without Formats.
		/// </summary>
		public static readonly FillType SERIES = new FillType(2 + 512);
		public static readonly FillType GROWTHTREND = new FillType(4 + 512);
		public static readonly FillType LINEARTREND = new FillType(8 + 512);
		public static readonly FillType COPY = new FillType(768);
		public static readonly FillType DAYS = new FillType(16 + 512);
		public static readonly FillType WEEKDAYS = new FillType(32 + 512);
		public static readonly FillType MONTHS = new FillType(64 + 512);
		public static readonly FillType YEARS = new FillType(128 + 512);
		public static readonly FillType DEFAULT = new FillType(774);
		public static readonly FillType FORMAT = new FillType(512);
		public static readonly FillType VALUES = new FillType(2);
		public static readonly FillType DEFAULT_EXCEPT_FORMAT = new FillType(262);
		private int _flags;
		private int _statCount;
		public int Flags
		{
			get
			{
				return this._flags;
			}
			set
			{
				this._flags = value;
			}
		}
		public FillType(int flags)
		{
			this._statCount = 0;
			this._flags = flags;
		}
		public void AddFlag(int flag)
		{
			this._flags |= flag;
		}
		public void SetStatCount(int count)
		{
			this._statCount = count;
		}
		public bool TouchFlag(int flag)
		{
			return (this._flags & flag) != 0;
		}
		public void SetFlag(int flag, bool set)
		{
			if (set)
			{
				this._flags |= flag;
				return;
			}
			this._flags &= ~flag;
		}
		public void Merge(FillType ft)
		{
			this._flags |= ft._flags;
		}
		/// <summary>
		/// 50 is Series, Days and Weekdays; 240 below is the four date kinds; 1036 is GrowthTrend,
		/// LinearTrend and Values.
		/// </summary>
		public void addWeekdayFlag()
		{
			this._flags |= 50;
		}
		public void addDateFlag()
		{
			this._flags |= 240;
		}
		public void addTrendFlag()
		{
			this._flags |= 1036;
		}
		public void addSeriesFlag()
		{
			this._flags |= 2;
		}
		/// <summary>
		/// True only when every named flag from Series through Values is set (2 + 4 + ... + 1024 =
		/// 2046) and no other bit.
		/// </summary>
		public bool IsFull
		{
			get
			{
				return this._flags == 2046;
			}
		}
		public override bool Equals(object obj)
		{
			return this == obj || (obj is FillType && this._flags == ((FillType)obj).Flags);
		}
		/// <summary>
		/// Lists each set named flag from lowest to highest, each followed by "|". For example,
		/// flags 774 give "Series|GrowthTrend|Copy|Formats|". Unnamed bits add nothing.
		/// </summary>
		public string toString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int flagBit = 1;
			for (int i = 0; i < 32; i++)
			{
				flagBit <<= 1;
				if ((this._flags & flagBit) != 0)
				{
					if (flagBit <= 32)
					{
						if (flagBit <= 8)
						{
							switch (flagBit)
							{
							case 2:
								stringBuilder.Append("Series|");
								continue;
							case 4:
								stringBuilder.Append("GrowthTrend|");
								continue;
							default:
								if (flagBit != 8)
								{
									continue;
								}
								stringBuilder.Append("LinearTrend|");
								continue;
							}
						}
						else
						{
							if (flagBit != 16)
							{
								if (flagBit != 32)
								{
									continue;
								}
								stringBuilder.Append("Weekdays|");
								continue;
							}
						}
						stringBuilder.Append("Days|");
						continue;
					}
					switch (flagBit)
					{
					case 64:
						stringBuilder.Append("Months|");
						continue;
					case 128:
						stringBuilder.Append("Years|");
						continue;
					case 256:
						stringBuilder.Append("Copy|");
						continue;
					case 512:
						stringBuilder.Append("Formats|");
						continue;
					case 1024:
						stringBuilder.Append("Values|");
						continue;
					}
				}
			}
			return stringBuilder.ToString();
		}
		public bool IsNumberType
		{
			get
			{
				return this.TouchFlag(12);
			}
		}
		public bool IsDateType
		{
			get
			{
				return this.TouchFlag(240);
			}
		}
		public bool IsSerialType
		{
			get
			{
				return this.TouchFlag(2);
			}
		}
		/// <summary>
		/// A series flag wins unless the stat count is exactly 1. Past that, numbers with dates
		/// give SERIES, numbers alone GROWTHTREND, dates alone DAYS, and anything else COPY.
		/// Example: flags 2 | 16 with count 1 skip the series branch, are not a number type but are
		/// a date type, so the result is DAYS.
		/// </summary>
		public FillType SelectedType
		{
			get
			{
				if (this.IsSerialType && this._statCount != 1)
				{
					return FillType.SERIES;
				}
				if (this.IsNumberType)
				{
					if (this.IsDateType)
					{
						return FillType.SERIES;
					}
					return FillType.GROWTHTREND;
				}
				else
				{
					if (this.IsDateType)
					{
						return FillType.DAYS;
					}
					return FillType.COPY;
				}
			}
		}
	}
}
