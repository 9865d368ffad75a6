/*
 * Describes one rule for filling a series and computes the value a given number of steps from the
 * start value _a, using the increment or ratio _b. GetNext chooses the formula by _type: linear,
 * cycling through a UDFSerials sequence, date stepping by ticks, or exponential; any other type
 * returns null. From, Count and Index are only stored and exposed.
 */
using System;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Model
{
	public class TrendFactor {
		// Factor kinds: GetNext handles 2, 4, 8 and 16; the rest follow the FillType flag of the same kind.
		public const int TYPE_GENERAL = 2;
		public const int TYPE_LINEAR = 4;
		public const int TYPE_EXPONENTIAL = 8;
		public const int TYPE_DAYDATE = 16;
		public const int TYPE_WEEKDATE = 32;
		public const int TYPE_MONTHDATE = 64;
		public const int TYPE_YEARDATE = 128;
		public const int TYPE_CPOY = 256;
		public const int TYPE_FORMAT = 512;
		// One day in the unit GetNext adds to a date (DateTime ticks).
		public const long DAY_MILLISECOND = TimeSpan.TicksPerDay;
		private int  _type = -1;
		private Variant _a;
		private Variant _b;
		private int  _from;
		private int  _count;
		private int  _index;
		
		public TrendFactor(int type, Variant a, Variant b, int from, int count, int index) {
			_type = type;
			_a = a;
			_b = b;
			_from = from;
			_count = count;
			_index = index;
		}
		
		public int Type {
			get { return _type; }
		}
		public int From {
			get { return _from; }
		}
		public int Count {
			get { return _count; }
		}
		public int Index {
			get { return _index; }
		}
		
		/// <summary>
		/// A SyntaxErrorException from Variant arithmetic is swallowed, and the method then returns
		/// null.
		/// </summary>
		public Variant GetNext(int step) {
			Variant getVal = null;
			try {
				switch(_type) {
					case 4:
						// Linear: a + step * b; for example a = 3, b = 2 and step 4 give 11.
						getVal = new Variant(step);
						getVal.Multiply(_b);
						getVal.Add(_a);
						break;
					case 2: {
						String keyword = _a.ToString();
						UDFSerials.UDFSerial serial = UDFSerials.GetSerial(keyword);
						int srcIndex = UDFSerials.GetSerialIndex(serial, keyword);
						// Moves step * b places through the start text's sequence and wraps
						// negative indices. For example, from "Mon" (index 1 of the seven
						// abbreviations), with b = 1 and step -3, (1 - 3) % 7 = -2, which becomes
						// 5, "Fri".
						srcIndex = (srcIndex + step * ((int)_b.GetValue())) % serial.Count;
						if(srcIndex < 0)
							srcIndex += serial.Count;
						
						object obj = serial[srcIndex];
						// A lowercase first letter in the start text makes the result lowercase,
						// so "mon" steps to "fri".
						if(Char.IsLower(keyword[0])) {
							obj = ((String)obj).ToLowerInvariant();
						}
						getVal = new Variant(obj, 10);
						break;
					}
					case 16:
						// step * b becomes a DateTime of that many ticks, is added to the start
						// date _a, and is stored as a decimal with the same type code.
						getVal = new Variant(step);
						getVal.Multiply(_b);
						getVal.SetObject(new DateTime((long)getVal.GetValue()), 11);
						getVal.Add(_a);
						getVal.SetObject(getVal.ToDecimal(), 11);
						break;
					case 8:
						// Exponential: a * b^step; for example a = 3, b = 2 and step 3 give 24.
						getVal = new Variant(Math.Pow(_b.DoubleValue(), step));
						getVal.Multiply(_a);
						break;
				}
			}catch(SyntaxErrorException) {}
			return getVal;
		}
	}
}
