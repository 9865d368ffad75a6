/*
 * Keeps a global registry of named sequences, such as weekday, month and quarter names, for
 * stepping through fill series. Every item of each registered list is a key in one static
 * Hashtable that points to the whole list, so any item leads to its sequence. GetSerial and
 * GetSerialIndex find a list and a position with an exact lookup first and a case-insensitive scan
 * as fallback, and TrendFactor cycles through the result. AddSerial and RemoveSerial change the
 * table at run time, and Restruct rebuilds it after a removal.
 */
using System;
using System.Collections;
using Kingdee.BOS.SyveDor.Util;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Model
{

	public class UDFSerials {
		
		/// <summary>
		/// A copy of a sequence's items plus a flag that marks weekday sequences.
		/// </summary>
		public class UDFSerial:ArrayList {
			
			private bool _isWeek;
				
			public UDFSerial(ArrayList al, bool isWeek) : base(al) {
				_isWeek = isWeek;
			}
			
			/// <summary>
			/// Returns the flag given at construction; the built-in weekday lists pass true.
			/// </summary>
			public bool isWeek() {
				return _isWeek;
			}
		}
		
		/// <summary>
		/// Maps each item to the UDFSerial that contains it. Many keys share one value, and when
		/// two lists hold the same item, the list added later owns the key.
		/// </summary>
		private static Hashtable _serials;
		
		/// <summary>
		/// The order of registration matters for shared items. "May" is in both the abbreviated and
		/// the full month lists, so it resolves to the full month list, which is added later.
		/// Localized entries come from ResManager.LoadKDString.
		/// </summary>
		static UDFSerials() {
			_serials = new Hashtable();
			
			AddSerial(new String[]{"Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat"}, true);
			AddSerial(new String[]{"Sunday", "Monday", "Tuesday", "Wednesday", 
				"Thursday", "Friday", "Saturday"}, 
				true);
			AddSerial(new String[]{"Jan", "Feb", "Mar", "Apr", "May", "Jun",
				"Jul", "Aug", "Sep", "Oct", "Nov", "Dec"}, 
				false);
			AddSerial(new String[]{"January", "February", "March", "April", "May", 
				"June", "July", "August", "September", "October", "November", 
				"December"}, 
				false);
			AddSerial(new String[]{ResManager.LoadKDString("日", "002410030022464", SubSystemType.BOS), ResManager.LoadKDString("一", "002410030022465", SubSystemType.BOS), ResManager.LoadKDString("二", "002410030022466", SubSystemType.BOS), 
			                       ResManager.LoadKDString("三", "002410030022467", SubSystemType.BOS), "002025017087", ResManager.LoadKDString("四", "002410030022468", SubSystemType.BOS), "002025017086", 
			                       ResManager.LoadKDString("五", "002410030022469", SubSystemType.BOS), "002025017085", ResManager.LoadKDString("六", "002410030022470", SubSystemType.BOS), "002025017083"}, 
				true);
			AddSerial(new String[]{ResManager.LoadKDString("星期日", "002410030020863", SubSystemType.BOS), 
				ResManager.LoadKDString("星期一", "002410030020864", SubSystemType.BOS), 
				ResManager.LoadKDString("星期二", "002410030020865", SubSystemType.BOS), 
				ResManager.LoadKDString("星期三", "002410030020866", SubSystemType.BOS), 
				ResManager.LoadKDString("星期四", "002410030020867", SubSystemType.BOS), 
				ResManager.LoadKDString("星期五", "002410030020868", SubSystemType.BOS),
				ResManager.LoadKDString("星期六", "002410030020869", SubSystemType.BOS)}, 
				true);
			AddSerial(new String[]{ResManager.LoadKDString("一月", "002410030020870", SubSystemType.BOS), 
				ResManager.LoadKDString("二月", "002410030020871", SubSystemType.BOS), 
				ResManager.LoadKDString("三月", "002410030020872", SubSystemType.BOS), 
				ResManager.LoadKDString("四月", "002410030020873", SubSystemType.BOS), 
				ResManager.LoadKDString("五月", "002410030020874", SubSystemType.BOS), 
				ResManager.LoadKDString("六月", "002410030020875", SubSystemType.BOS), 
				ResManager.LoadKDString("七月", "002410030020876", SubSystemType.BOS), 
				ResManager.LoadKDString("八月", "002410030020877", SubSystemType.BOS), 
				ResManager.LoadKDString("九月", "002410030020878", SubSystemType.BOS), 
				ResManager.LoadKDString("十月", "002410030020879", SubSystemType.BOS), 
				ResManager.LoadKDString("十一月", "002410030020880", SubSystemType.BOS), 
				ResManager.LoadKDString("十二月", "002410030020881", SubSystemType.BOS)}, 
				false);
			AddSerial(new String[]{ResManager.LoadKDString("正月", "002410030020882", SubSystemType.BOS), 
				ResManager.LoadKDString("二月", "002410030020871", SubSystemType.BOS), 
				ResManager.LoadKDString("三月", "002410030020872", SubSystemType.BOS), 
				ResManager.LoadKDString("四月", "002410030020873", SubSystemType.BOS), 
				ResManager.LoadKDString("五月", "002410030020874", SubSystemType.BOS), 
				ResManager.LoadKDString("六月", "002410030020875", SubSystemType.BOS), 
				ResManager.LoadKDString("七月", "002410030020876", SubSystemType.BOS), 
				ResManager.LoadKDString("八月", "002410030020877", SubSystemType.BOS), 
				ResManager.LoadKDString("九月", "002410030020878", SubSystemType.BOS), 
				ResManager.LoadKDString("十月", "002410030020879", SubSystemType.BOS), 
				ResManager.LoadKDString("十一月", "002410030020880", SubSystemType.BOS), 
				ResManager.LoadKDString("腊月", "002410030020883", SubSystemType.BOS)}, 
				false);
			AddSerial(new String[]{ResManager.LoadKDString("第一季", "002410030020884", SubSystemType.BOS), 
				ResManager.LoadKDString("第二季", "002410030020885", SubSystemType.BOS), 
				ResManager.LoadKDString("第三季", "002410030020886", SubSystemType.BOS), 
				ResManager.LoadKDString("第四季", "002410030020887", SubSystemType.BOS)}, 
				false);
			AddSerial(new String[]{ResManager.LoadKDString("子", "002410030022471", SubSystemType.BOS), "002025016979", ResManager.LoadKDString("丑", "002410030022472", SubSystemType.BOS), 
                            "002025016978", ResManager.LoadKDString("寅", "002410030022473", SubSystemType.BOS), "002025016977", ResManager.LoadKDString("卯", "002410030022474", SubSystemType.BOS), "002025016976", 
                            ResManager.LoadKDString("辰", "002410030022475", SubSystemType.BOS), "002025016975", ResManager.LoadKDString("巳", "002410030022476", SubSystemType.BOS), "002025016974", ResManager.LoadKDString("午", "002410030022477", SubSystemType.BOS), 
                            "002025016973", ResManager.LoadKDString("未", "002410030022478", SubSystemType.BOS), "002025016972", ResManager.LoadKDString("申", "002410030022479", SubSystemType.BOS), "002025016971", ResManager.LoadKDString("酉", "002410030022480", SubSystemType.BOS),
                            "002025016969", ResManager.LoadKDString("戌", "002410030022481", SubSystemType.BOS), "002025016968", ResManager.LoadKDString("亥", "002410030022482", SubSystemType.BOS), "002025016967"}, 
				false);
			AddSerial(new String[]{ResManager.LoadKDString("甲", "002410030022483", SubSystemType.BOS), "002025016954", ResManager.LoadKDString("乙", "002410030022484", SubSystemType.BOS), "002025016953", ResManager.LoadKDString("丙", "002410030022485", SubSystemType.BOS), "002025016952",
			                        ResManager.LoadKDString("丁", "002410030022486", SubSystemType.BOS), "002025016951", ResManager.LoadKDString("戊", "002410030022487", SubSystemType.BOS), "002025016950", ResManager.LoadKDString("己", "002410030022488", SubSystemType.BOS), "002025016949", 
			                        ResManager.LoadKDString("庚", "002410030022489", SubSystemType.BOS), "002025016948", ResManager.LoadKDString("辛", "002410030022490", SubSystemType.BOS), "002025016947", ResManager.LoadKDString("壬", "002410030022491", SubSystemType.BOS), 
			                        "002025016946", ResManager.LoadKDString("癸", "002410030022492", SubSystemType.BOS), "002025016945"}, 
				false);
		}
		
		/// <summary>
		/// Copies the array into an ArrayList and uses the overload below.
		/// </summary>
		public static bool AddSerial(String[] strs, bool isWeek) {
			return AddSerial(new ArrayList(strs), isWeek);
		}

		public static bool AddSerial(ArrayList serial, bool isWeek) {
			if(serial == null || serial.Count == 0)
				return false;
			
			// The UDFSerial constructor copies the list, so removing empty strings next leaves the
			// caller's list untouched.
			serial = new UDFSerial(serial, isWeek);
			for(int i = serial.Count - 1; i >= 0; i--) {
				if("".Equals(serial[i]))
					serial.RemoveAt(i);
			}
			// Returns false when only empty strings were given.
			if(serial.Count == 0 || _serials.ContainsValue(serial))
				return false;
			
			// Each item becomes a key to this list and replaces any earlier list that held the
			// same item.
			for(int i = serial.Count - 1; i >= 0; i--) {
				_serials[serial[i]] = serial;
			}
			return true;
		}
		
		public static bool RemoveSerial(UDFSerial serial) {
			// Null or empty input returns false without touching the table.
			if(serial == null || serial.Count == 0)
				return false;
			bool ret = false;
			for(int i = serial.Count - 1; i >= 0; i--) {
				object o = _serials[serial[i]];
				ret = o != null;
				// Keys are removed even when another list owned them; Restruct puts those back
				// from the lists that remain.
				_serials.Remove(serial[i]);
			}
			// Clearing the list means any key still pointing to it re-registers nothing during
			// Restruct.
			serial.Clear();
			Restruct();
			return ret;
		}
		
		/// <summary>
		/// Rebuilds the table from every list still reachable through a key and registers all of
		/// its items again. Example: removing the full month list also drops "May", and the
		/// abbreviated month list, still reachable through "Jan", adds it back.
		/// </summary>
		private static void Restruct() {
			Hashtable old = _serials;
			_serials = new Hashtable();
			IEnumerator enumer = old.GetEnumerator();
			while(enumer.MoveNext()) {
				DictionaryEntry entry = ((DictionaryEntry)enumer.Current);
				ArrayList vall = (ArrayList)entry.Value;
				for(int i = vall.Count - 1; i >= 0; i--) {
					object obj = vall[i];
					_serials[obj] = vall;
				}
			}
		}

        /// <summary>
        /// Tries an exact Hashtable lookup first, then a case-insensitive scan of all keys, and
        /// returns null when neither finds the text. For example, "mon" misses the exact lookup but
        /// matches the key "Mon".
        /// </summary>
        public static UDFSerial GetSerial(String str) {
            UDFSerial serial = (UDFSerial)_serials[str];
            if (serial == null)//不区分大小写
            {
                IEnumerator enumer = _serials.GetEnumerator();
                while (enumer.MoveNext())
                {
                    DictionaryEntry entry = ((DictionaryEntry)enumer.Current);
                    if (0 == String.Compare(str, (String)entry.Key, true))
                    {
                        serial = (UDFSerial)entry.Value;
                        break;
                    }
                }
            }
            return serial;
        }

        /**
         * Gets the index of specified string within serial
         * @param serial specified serial
         * @param str specified string
         * @return the index
         */
        public static int GetSerialIndex(UDFSerial serial, String str)
        {
            // Uses the last exact match, and the fallback also scans from the end, so a
            // case-insensitive match likewise takes the highest index; -1 means the text is
            // absent.
            int index = serial.LastIndexOf(str);
            if (index < 0)//不区分大小写
            {
                for (int i = serial.Count - 1; i >= 0; i--)
                {
                    if (0 == String.Compare(str, (String)serial[i], true))
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        /**
         * Re-calculation for finding next serial item
         * @param serial the serial
         * @param srcIndex the index of item which is to be calculate next one
         * @param step the step
         * @return the next serial item
         */
        public static String GetNext(UDFSerial serial, int srcIndex, int step)
        {
            // Wraps past the end: with 12 items, index 11 and step 2 give (11 + 2) % 12 = 1.
            int nTarget = (srcIndex + step) % serial.Count;
            return (String)serial[nTarget];
        }

		
	}
}
