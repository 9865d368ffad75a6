/*
 * Holds one value of many kinds as a pair: a small integer type code in _vt and the boxed value in
 * _value. The type code is picked by the typed constructors or found by matching the value's CLR
 * type against parallel lookup tables. Conversion methods turn the value into other types, mostly
 * through toBigDecimal. The arithmetic, logical and comparison methods take a result Variant to
 * write into, and their one-argument overloads write into the receiver itself. Before any
 * operation, an error operand (code 0x10), even one reached through a reference (code 0x12), is
 * copied into the result. Mixed-type cases are passed to the handler object in the vars table
 * whose index is the type code, and two shared static dictionaries cache parsed numbers and
 * calendars by their source text.
 */
namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Numerics;
    using System.Text;
    using System.Threading;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;

    /// <summary>
    /// The low byte of _vt holds the base type code, and 0x100 and 0x200 are flag bits added on top
    /// of it. Every code below 0x200 is a plain scalar, so most methods first test `_vt &lt; 0x200`
    /// and handle arrays, empty and invalid values in a separate branch.
    /// </summary>
    public class Variant
    {
        /// <summary>
        /// Codes 0 to 0x12 are used directly as indexes into both the vars handler table and the
        /// vtString name table, so each code's numeric value must stay equal to its position in
        /// both arrays.
        /// </summary>
        public const short VT_NULL = 0;
        public const short VT_BYTE = 1;
        public const short VT_SHORT = 2;
        public const short VT_INTEGER = 3;
        public const short VT_LONG = 4;
        public const short VT_FLOAT = 5;
        public const short VT_DOUBLE = 6;
        public const short VT_CHARACTER = 7;
        public const short VT_BOOLEAN = 8;
        public const short VT_BIGINTEGER = 9;
        public const short VT_BIGDECIMAL = 10;
        public const short VT_STRING = 11;
        public const short VT_DATE = 12;
        public const short VT_CALENDAR = 13;
        public const short VT_CURRENCY = 14;
        public const short VT_VARIANT = 15;
        public const short VT_ERROR = 0x10;
        public const short VT_OBJECT = 0x11;
        public const short VT_REFERENCES = 0x12;
        /// <summary>
        /// VT_VALUE and VT_ARRAY are combined with a base code by OR. For example, a string[] gets
        /// 0x200 | 11 = 0x20b, and a byte[] from the primitive table gets 0x200 | 0x100 | 1 =
        /// 0x301.
        /// </summary>
        public const short VT_VALUE = 0x100;
        public const short VT_ARRAY = 0x200;
        /// <summary>
        /// Empty and invalid are stand-alone codes above 0x200, so they take the non-scalar
        /// branches of the conversion methods. Their bit patterns leave 0x200 clear, so isArray
        /// reports false for both.
        /// </summary>
        public const short VT_EMPTY = 0x2000;
        public const short VT_INVALID = 0x4000;
        // The names VarLong and VarFloat use for the same type codes (as VarInteger's cases treat
        // them: BigInteger 9, Decimal 10, numeric text 11, DateTime 12, long-valued 13, nested 15).
        public const short VAR_NULL = VT_NULL;
        public const short VAR_CHAR = VT_CHARACTER;
        public const short VAR_BOOL = VT_BOOLEAN;
        public const short VAR_INTEGER = VT_BIGINTEGER;
        public const short VAR_DOUBLE = VT_BIGDECIMAL;
        public const short VAR_STRING2 = VT_STRING;
        public const short VAR_TIME = VT_DATE;
        public const short VAR_FLOAT = VT_CALENDAR;
        public const short VAR_PAIR = VT_VARIANT;
        /// <summary>
        /// Shared decimal constants. toBigDecimal returns zeroBigDecimal for a null variant, so
        /// callers get this value rather than a fresh zero.
        /// </summary>
        public static readonly decimal zeroBigDecimal = (decimal)0M;
        public static readonly decimal oneBigDecimal = (decimal)1M;
        public static readonly decimal twoBigDecimal = (decimal)2M;
        public static readonly decimal oneHundredBigDecimal = (decimal)100M;
        public static readonly decimal oneThousandBigDecimal = (decimal)1000M;
        private static readonly long serialVersionUID = 8408012622915876887L;
        /// <summary>
        /// Shared set filled by getBufferedVariant. Variant's equals and hashCode are lowercase
        /// methods and do not override Equals or GetHashCode, so the set compares entries by object
        /// identity.
        /// </summary>
        private static readonly HashSet<object> _variantBuffer = new HashSet<object>();
        /// <summary>
        /// Maps source text to its parsed decimal Variant. Keys are the exact text, so "1" and " 1"
        /// become separate entries, and no member of this class removes an entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Variant> _decimalBuffer = new ConcurrentDictionary<string, Variant>();
        /// <summary>
        /// Maps source text to a Calendar built from it. The cached Calendar objects are handed out
        /// directly, so every caller that asks for the same text gets the same instance.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Calendar> _calendarBuffer = new ConcurrentDictionary<string, Calendar>();
        /// <summary>
        /// These shared instances are ordinary mutable Variants. A one-argument operation such as
        /// add(right) writes into its receiver, so calling one on a shared instance changes the
        /// value for every user of it.
        /// </summary>
        public static readonly Variant zeroVariant = new Variant((decimal)0M, 10);
        public static readonly Variant oneVariant = new Variant((decimal)1M, 10);
        public static readonly Variant twoVariant = new Variant((decimal)2M, 10);
        /// <summary>
        /// nullVariant (code 0) and emptyVariant (code 0x2000) are different states: isNull is true
        /// only for the first, and isEmpty only for the second.
        /// </summary>
        public static readonly Variant nullVariant = new Variant(null, 0);
        public static readonly Variant emptyVariant = new Variant(null, 0x2000);
        /// <summary>
        /// Error variants carry a SyntaxErrorException under code 0x10. isErrorType copies them
        /// into the result of any operation they take part in, so one error spreads through a whole
        /// expression.
        /// </summary>
        public static readonly Variant badValueVariant = new Variant(new SyntaxErrorException(ExprErr.BadValue), 0x10);
        public static readonly Variant badReference = new Variant(new SyntaxErrorException(ExprErr.BadCellRef), 0x10);
        /// <summary>
        /// calcLast wraps the shared SyntaxErrorException.CALC_LAST instance, and the conversion
        /// methods throw that same instance when they meet a calc-last error.
        /// </summary>
        public static readonly Variant calcLast = new Variant(SyntaxErrorException.CALC_LAST, 0x10);
        public static readonly Variant pendResult = new Variant(new SyntaxErrorException(ExprErr.PendMethod), 0x10);
        public static readonly Variant falseVariant = new Variant(false);
        public static readonly Variant trueVariant = new Variant(true);
        /// <summary>
        /// This uses the int constructor, so the code is VT_INTEGER (3), not a decimal.
        /// </summary>
        public static readonly Variant intMinValue = new Variant(-2147483648);
        /// <summary>
        /// Indexed by `_vt &amp; 0xff` in getVtAsString, so an array or value-flagged code shows
        /// the name of its base type.
        /// </summary>
        private static readonly string[] vtString = new string[] { "VT_NULL", "VT_BYTE", "VT_SHORT", "VT_INTEGER", "VT_LONG", "VT_FLOAT", "VT_DOUBLE", "VT_CHARACTER", "VT_BOOLEAN", "VT_BIGINTEGER", "VT_BIGDECIMAL", "VT_STRING", "VT_DATE", "VT_CALENDAR", "VT_CURRENCY", "VT_VARIANT", "VT_ERROR", "VT_OBJECT", "VT_REFERENCES", "VT_EMPTY", "VT_INVALD" };
        /// <summary>
        /// One handler per type code from 0 to 0x12. The operation methods call vars[code] for any
        /// operand pair they do not handle inline, such as strings, decimals, dates or null.
        /// </summary>
        private static readonly VarBase[] vars = new VarBase[] { new VarNull(), new VarByte(), new VarShort(), new VarInteger(), new VarLong(), new VarFloat(), new VarDouble(), new VarCharacter(), new VarBoolean(), new VarBigInteger(), new VarBigDecimal(), new VarString(), new VarDate(), new VarCalendar(), new VarCurrency(), new VarVariant(), new VarError(), new VarObject(), new VarReferences() };
        /// <summary>
        /// dataType and vt4DataType are parallel arrays that setType searches with exact type
        /// equality, stopping at the first match. decimal appears first paired with 10, so setType
        /// gives decimals code 10. A subclass of Exception other than SyntaxErrorException matches
        /// nothing here and is handled by setTypeAdvanced.
        /// </summary>
        private static readonly Type[] dataType = new Type[] { typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float), typeof(double), typeof(char), typeof(bool), typeof(BigInteger), typeof(decimal), typeof(string), typeof(DateTime), typeof(Calendar), typeof(decimal), typeof(Variant), typeof(SyntaxErrorException), typeof(Exception), typeof(object) };
        private static readonly int[] vt4DataType = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 0x10, 0x10, 0x11 };
        /// <summary>
        /// arrayType and vt4ArrayType are parallel arrays where the first match wins. The first
        /// seven primitive array types therefore get codes 0x301 to 0x307, which carry both the
        /// array and the value flags, while reference-element arrays get plain 0x2xx codes.
        /// </summary>
        private static readonly Type[] arrayType = new Type[] { 
            typeof(byte[]), typeof(short[]), typeof(int[]), typeof(long[]), typeof(float[]), typeof(double[]), typeof(char[]), typeof(bool), typeof(byte[]), typeof(short[]), typeof(int[]), typeof(long[]), typeof(float[]), typeof(double[]), typeof(char[]), typeof(bool[]), 
            typeof(BigInteger[]), typeof(decimal[]), typeof(string[]), typeof(DateTime[]), typeof(Calendar[]), typeof(decimal[]), typeof(Variant[]), typeof(SyntaxErrorException[]), typeof(Exception[]), typeof(object[])
         };
        /// <summary>
        /// Some entries are written in decimal: 770 is 0x302 (short[]) and 520 is 0x208 (bool[]).
        /// Each position must line up with the same index in arrayType.
        /// </summary>
        private static readonly int[] vt4ArrayType = new int[] { 
            0x301, 770, 0x303, 0x304, 0x305, 0x306, 0x307, 0x308, 0x201, 0x202, 0x203, 0x204, 0x205, 0x206, 0x207, 520, 
            0x209, 0x20a, 0x20b, 0x20c, 0x20d, 0x20e, 0x20f, 0x210, 0x210, 0x211
         };
        /// <summary>
        /// The type code. It alone decides how _value is cast everywhere in the class, so it must
        /// always agree with the runtime type of _value.
        /// </summary>
        private int _vt;
        /// <summary>
        /// The boxed payload. It is null for the null, empty and some invalid states; for a
        /// reference (0x12) it holds the IVarReferences object rather than the value it points to.
        /// </summary>
        private object _value;
        /// <summary>
        /// Cached result of hashCode. Zero means "not yet computed"; setObject(src, vt) resets it
        /// so the next call recomputes.
        /// </summary>
        private int _hashCode;
        /// <summary>
        /// Milliseconds in one day (24 × 60 × 60 × 1000), kept as both a long and a decimal.
        /// </summary>
        private static readonly long _MILLIS_PERDAY = (long)86400000L;
        private static readonly decimal _BD_MILLIS_PERDAY = (decimal)86400000M;
        private static readonly decimal _1900TO1970DAYS = (decimal)25569M;
        private static readonly int MAX_DATE_PRECISION = 7;
        /// <summary>
        /// Taken once from the culture of whichever thread first initialises the type; later
        /// changes to a thread's culture do not affect it.
        /// </summary>
        private static readonly Calendar LOCALE_DATE = Thread.CurrentThread.CurrentCulture.Calendar;
        /// <summary>
        /// The field initializer sets null and the static constructor then assigns a
        /// GregorianCalendar. Static field initializers run before the constructor body, so nothing
        /// above may use GMT_DATE during initialisation.
        /// </summary>
        private static readonly Calendar GMT_DATE = null;
        private static readonly long _GMT_MILLIS;
        private static readonly long ZONE_OFFSET;

        /// <summary>
        /// Runs after every static field initializer. _GMT_MILLIS gets the binary form of
        /// 1900-01-01; the DateTime has unspecified Kind, so that form equals its tick count.
        /// ZONE_OFFSET is the local zone's standard offset in ticks with daylight saving left out;
        /// for UTC+8 that is 8 × 36,000,000,000 = 288,000,000,000 ticks.
        /// </summary>
        static Variant()
        {
            GMT_DATE = new GregorianCalendar();
            DateTime baseDate = new DateTime(1900, 1, 1, 0, 0, 0, 0, GMT_DATE);
            _GMT_MILLIS = baseDate.ToBinary();
            ZONE_OFFSET = TimeZoneInfo.Local.BaseUtcOffset.Ticks;
        }

        /// <summary>
        /// Adds var to the shared set the first time it is seen. Every path returns the argument
        /// itself, so the set only records instances and never swaps one in. A null argument is
        /// returned without touching the set.
        /// </summary>
        public static Variant getBufferedVariant(Variant var)
        {
            if (var != null)
            {
                bool isHave = _variantBuffer.Contains(var);
                if (!isHave)
                {
                    _variantBuffer.Add(var);
                    return var;
                }
            }
            return var;
        }

        /// <summary>
        /// Returns the decimal Variant cached for this exact text, parsing and caching it through
        /// Util.stringToNumber on a miss. A null key makes the ConcurrentDictionary lookup throw
        /// ArgumentNullException.
        /// </summary>
        public static Variant getBufferedDecimal(string value)
        {
            Variant var = null;
            _decimalBuffer.TryGetValue(value, out var);
            if (var == null)
            {
                // The Variant is built and cached even when parsing gives null, so its value may
                // be null under code 10. toBigDecimal and isNumeric(result) check getValue for
                // null before using it.
                decimal? parsedNumber = Util.stringToNumber(value);
                var = new Variant(parsedNumber, 10);
                // Two threads that miss at the same time may both parse the text; the indexer
                // keeps whichever store happens last, and both results hold the same number.
                _decimalBuffer[value] = var;
            }
            return var;
        }

        /// <summary>
        /// Returns the calendar cached for this text. On a miss it first tries to read the text as
        /// a date and, failing that, reads it as a number.
        /// </summary>
        public static Calendar getBufferedCalendar(string date)
        {
            Calendar cal = null;
            _calendarBuffer.TryGetValue(date, out cal);
            if (cal == null)
            {
                DateTime? value = Util.stringToDate(date);
                if (!value.HasValue)
                {
                    // The text is taken as a number through the decimal cache. If that parse also
                    // gives null, unboxing the null value to decimal throws
                    // NullReferenceException.
                    cal = decimalToCalender((decimal)getBufferedDecimal(date).getValue());
                }
                else
                {
                    cal = localDateToCalendar(value.Value);
                }
                _calendarBuffer[date] = cal;
            }
            return cal;
        }

        /// <summary>
        /// Hands out a clone so callers can change the calendar without changing the shared
        /// GMT_DATE.
        /// </summary>
        public static Calendar getGMTCalender()
        {
            return (Calendar)GMT_DATE.Clone();
        }

        private static int dstOffset(long time)
        {
            Calendar wc = (Calendar)LOCALE_DATE.Clone();
            DateTime date_time = DateTime.FromBinary(time);
            DateTime dt = new DateTime(date_time.Year, date_time.Month, date_time.Day, date_time.Hour, date_time.Minute, date_time.Second, date_time.Millisecond, wc);
            return TimeZoneInfo.Local.BaseUtcOffset.Milliseconds;
        }

        public static DateTime getBaseDate(DateTime date)
        {
            return DateTime.FromBinary(date.ToBinary() + ZONE_OFFSET);
        }

        public static decimal calendarToDecimal(Calendar cal)
        {
            long timeMillis = DateTime.Now.ToBinary();
            return new decimal(0);
        }

        public static Calendar decimalToCalender(decimal bd)
        {
            Calendar cal = getGMTCalender();
            long timeMillis = long.Parse((_BD_MILLIS_PERDAY * bd).ToString()) - _MILLIS_PERDAY;
            DateTime date_time = DateTime.FromBinary(timeMillis);
            DateTime dt = new DateTime(date_time.Year, date_time.Month, date_time.Day, date_time.Hour, date_time.Minute, date_time.Second, date_time.Millisecond, cal);
            return cal;
        }

        public static DateTime calendarToGMTDate(Calendar cal)
        {
            return new DateTime(cal.AddDays(DateTime.Today, 0).Ticks - ZONE_OFFSET);
        }

        public static Calendar localDateToCalendar(DateTime date)
        {
            Calendar cal = getGMTCalender();
            long timeMillis = date.ToBinary();
            timeMillis += ZONE_OFFSET + dstOffset(timeMillis);
            DateTime date_time = DateTime.FromBinary(timeMillis);
            DateTime dt = new DateTime(date_time.Year, date_time.Month, date_time.Day, date_time.Hour, date_time.Minute, date_time.Second, date_time.Millisecond, cal);
            return cal;
        }

        /// <summary>
        /// The parameterless constructor makes an empty variant (0x2000), which is not the same as
        /// Variant(null); that one gives the null code 0.
        /// </summary>
        public Variant()
        {
            this._value = null;
            this._vt = 0x2000;
        }

        /// <summary>
        /// Finds the code from the runtime type of src. For example, new Variant("x") gets 11, and
        /// new Variant(new TimeSpan[1]) matches no table entry, so the result is invalid (0x4000)
        /// with a null value because the assignment is skipped.
        /// </summary>
        public Variant(object src)
        {
            if (src == null)
            {
                this._value = null;
                this._vt = 0;
            }
            else
            {
                setType(src);
                if (this._vt != 0x4000)
                {
                    this._value = src;
                }
            }
        }

        /// <summary>
        /// Stores the value and code as given, with no check that they match. Callers must pair
        /// them correctly, as the static fields do by pairing decimals with 10.
        /// </summary>
        public Variant(object src, int vt)
        {
            this._value = src;
            this._vt = vt;
        }

        /// <summary>
        /// Takes the code and the value reference from src, so a mutable payload such as an array
        /// or a Calendar is shared with src. A null src gives a null variant.
        /// </summary>
        public Variant(Variant src)
        {
            this.setVariant(src);
        }

        /// <summary>
        /// Each typed constructor sets its code directly and skips the table search. C# overload
        /// resolution picks them for statically typed arguments, so new Variant(5) uses the int one
        /// and gets code 3.
        /// </summary>
        public Variant(byte src)
        {
            this._value = src;
            this._vt = 1;
        }

        public Variant(short src)
        {
            this._value = src;
            this._vt = 2;
        }

        public Variant(int src)
        {
            this._value = src;
            this._vt = 3;
        }

        public Variant(long src)
        {
            this._value = src;
            this._vt = 4;
        }

        public Variant(float src)
        {
            this._value = src;
            this._vt = 5;
        }

        public Variant(double src)
        {
            this._value = src;
            this._vt = 6;
        }

        public Variant(char src)
        {
            this._value = src;
            this._vt = 7;
        }

        public Variant(bool src)
        {
            this._value = src;
            this._vt = 8;
        }

        /// <summary>
        /// Follows the same rules as the object constructor. When the type matches no table entry,
        /// _vt becomes 0x4000 but _value keeps whatever it held before.
        /// </summary>
        public void setObject(object src)
        {
            if (src == null)
            {
                this._value = null;
                this._vt = 0;
            }
            else
            {
                setType(src);
                if (this._vt != 0x4000)
                {
                    this._value = src;
                }
            }
        }

        /// <summary>
        /// Makes the receiver empty; it does not reset the cached hash.
        /// </summary>
        public void setEmpty()
        {
            this._value = null;
            this._vt = 0x2000;
        }

        public static Variant getNewEmptyVariant()
        {
            return new Variant();
        }

        /// <summary>
        /// Treats a missing Variant the same as one with code 0, so callers need no separate null
        /// check.
        /// </summary>
        public static bool isNull(Variant var)
        {
            return ((var == null) || var.isNull());
        }

        /// <summary>
        /// The central setter used by setVariant and every typed setter. Clearing _hashCode makes
        /// the next hashCode call recompute from the new value.
        /// </summary>
        public void setObject(object src, int vt)
        {
            this._value = src;
            this._vt = vt;
            this._hashCode = 0;
        }

        /// <summary>
        /// Copies the code and the value reference, so the payload is shared and not deep-copied. A
        /// null src gives the null code 0.
        /// </summary>
        public void setVariant(Variant src)
        {
            if (src == null)
            {
                this.setObject(null, 0);
            }
            else
            {
                this.setObject(src._value, src._vt);
            }
        }

        /// <summary>
        /// The typed setters below each route through setObject(src, code), so they all clear the
        /// cached hash.
        /// </summary>
        public void setByte(byte src)
        {
            this.setObject(src, 1);
        }

        public void setShort(short src)
        {
            this.setObject(src, 2);
        }

        public void setInt(int src)
        {
            this.setObject(src, 3);
        }

        public void setInteger(int src)
        {
            this.setObject(src, 3);
        }

        public void setLong(long src)
        {
            this.setObject(src, 4);
        }

        public void setFloat(float src)
        {
            this.setObject(src, 5);
        }

        public void setDouble(double src)
        {
            this.setObject(src, 6);
        }

        public void setBigDecimal(decimal src)
        {
            this.setObject(src, 10);
        }

        public void setChar(char src)
        {
            this.setObject(src, 7);
        }

        public void setBoolean(bool src)
        {
            this.setObject(src, 8);
        }

        /// <summary>
        /// Returns the raw payload. For a reference this is the IVarReferences holder, not the
        /// value it resolves to; use getVariant().getValue() to get the resolved value.
        /// </summary>
        public object getValue()
        {
            return this._value;
        }

        /// <summary>
        /// Resolves a reference through IVarReferences.getActualValue; every other code returns the
        /// receiver. If the reference resolves to this same object, the value is rewrapped as
        /// VT_OBJECT, so callers that do getVariant().someCheck() cannot loop back into the same
        /// reference forever.
        /// </summary>
        public Variant getVariant()
        {
            if (this._vt == 0x12)
            {
                Variant refVar = ((IVarReferences)this._value).getActualValue();
                return ((refVar != this) ? refVar : new Variant(refVar.getValue(), 0x11));
            }
            return this;
        }

        /// <summary>
        /// Returns the CLR type of the payload, or null when there is no payload (null, empty and
        /// some invalid variants). For a reference it is the holder's type.
        /// </summary>
        public Type getType()
        {
            if (this._value == null)
            {
                return null;
            }
            return this._value.GetType();
        }

        public int getVt()
        {
            return this._vt;
        }

        /// <summary>
        /// Builds the name from the flag bits and the base byte. For example, 0x20b gives "VT_ARRAY
        /// | VT_STRING" and 0x301 gives "VT_ARRAY | VT_VALUE | VT_BYTE".
        /// </summary>
        public string getVtAsString()
        {
            if (this._vt == 0x4000)
            {
                return "VT_INVALID";
            }
            if (this._vt == 0x2000)
            {
                return "VT_EMPTY";
            }
            StringBuilder sb = new StringBuilder(20);
            if (this.isArray())
            {
                sb.Append("VT_ARRAY | ");
            }
            if (this.isValueType())
            {
                sb.Append("VT_VALUE | ");
            }
            sb.Append(vtString[this._vt & 0xff]);
            return sb.ToString();
        }

        /// <summary>
        /// isNull, isEmpty, isInvalid and isError compare the whole code, so a reference (0x12)
        /// whose target is null or an error answers false; resolve it with getVariant first.
        /// </summary>
        public bool isNull()
        {
            return (this._vt == 0);
        }

        public bool isEmpty()
        {
            return (this._vt == 0x2000);
        }

        public bool isInvalid()
        {
            return (this._vt == 0x4000);
        }

        public bool isError()
        {
            return (this._vt == 0x10);
        }

        /// <summary>
        /// The payload is cast to SyntaxErrorException, so an error variant holding any other
        /// Exception throws InvalidCastException here.
        /// </summary>
        public bool isError(long errID)
        {
            return ((this._vt == 0x10) && (((SyntaxErrorException)this._value).getErrorCode() == errID));
        }

        /// <summary>
        /// True for an error whose code is ExprErr.PendMethod, or for an array where any element,
        /// after resolving references and recursing into nested arrays, is pending. Elements that
        /// are not Variants are skipped.
        /// </summary>
        public bool isPending()
        {
            if (this._vt == 0x10)
            {
                if (this._value is SyntaxErrorException)
                {
                    SyntaxErrorException e = (SyntaxErrorException)this._value;
                    return (e.getErrorCode() == ExprErr.PendMethod);
                }
            }
            else if ((this._vt & 0x200) != 0)
            {
                // A Variant[] passes this cast because C# arrays of reference types are covariant
                // with object[].
                object[] arr = (object[])this._value;
                for (int i = 0; i < arr.Length; i++)
                {
                    object o = arr[i];
                    if (o is Variant)
                    {
                        if (((Variant)o).getVariant().isPending())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks only a direct error variant; references and arrays are not looked into, unlike
        /// isCalcLast.
        /// </summary>
        public bool isPureCalcLast()
        {
            if (this._vt == 0x10)
            {
                if (this._value is SyntaxErrorException)
                {
                    SyntaxErrorException e = (SyntaxErrorException)this._value;
                    return (e.getErrorCode() == ExprErr.CalcLast);
                }
            }
            return false;
        }

        /// <summary>
        /// Looks for a calc-last error directly, through a reference, or in any array element at
        /// any depth. toBoolean, toBigDecimal, toDate, toCalendar and toByteArray call this before
        /// converting and throw CALC_LAST when it is true.
        /// </summary>
        public bool isCalcLast()
        {
            if (this.isPureCalcLast())
            {
                return true;
            }
            if (this._vt == 0x12)
            {
                return this.getVariant().isCalcLast();
            }
            if (((this._vt & 0x200) != 0) && (this._value is object[]))
            {
                object[] arr = (object[])this._value;
                for (int i = 0; i < arr.Length; i++)
                {
                    object o = arr[i];
                    if (o is Variant)
                    {
                        if (((Variant)o).getVariant().isCalcLast())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts codes 0 to 6 (null through double), 9 (BigInteger) and 10 (decimal) as numbers,
        /// so a null variant is a number here, while char (7), bool (8), strings, dates and
        /// currency 14 are not.
        /// </summary>
        public bool isNumber()
        {
            return ((((this._vt < 7) && (this._vt >= 0)) || (this._vt == 9)) || (this._vt == 10));
        }

        public bool isReferences()
        {
            return (this._vt == 0x12);
        }

        public bool isDate()
        {
            return ((this._vt == 12) || (this._vt == 13));
        }

        public bool isString()
        {
            return (this._vt == 11);
        }

        /// <summary>
        /// Wider than isNumber: text that getBufferedDecimal parses without throwing, both date
        /// codes, references and nested variants also count.
        /// </summary>
        public bool isNumeric()
        {
            if (this.isNumber())
            {
                return true;
            }
            if (this.isReferences())
            {
                return this.getVariant().isNumeric();
            }
            if (this._vt == 11)
            {
                try
                {
                    // The parse result is thrown away; only an exception marks the text as
                    // non-numeric.
                    getBufferedDecimal((string)this._value);
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
            if ((this._vt == 13) || (this._vt == 12))
            {
                return true;
            }
            if (this._vt == 15)
            {
                return ((Variant)this._value).isNumeric();
            }
            return false;
        }

        /// <summary>
        /// Like isNumeric(), but also writes the value into result in numeric form. Plain numbers
        /// are copied unchanged, while text and dates become decimals under code 10.
        /// </summary>
        public bool isNumeric(Variant result)
        {
            if (this.isNumber())
            {
                if (this._vt == 0)
                {
                    // A null variant gives decimal 0; setObject(object) finds code 10 for it from
                    // the type table.
                    result.setObject(0.0M);
                    return true;
                }
                result.setVariant(this);
                return true;
            }
            if (this.isReferences())
            {
                return this.getVariant().isNumeric(result);
            }
            switch (this._vt)
            {
                case 11:
                    try
                    {
                        decimal num = 0M;
                        // The cached value is printed and parsed again, so "12.5" gives decimal
                        // 12.5 in result. Text whose cached parse is null answers false and leaves
                        // result unchanged.
                        object bufferedValue = getBufferedDecimal((string)this._value).getValue();
                        if (bufferedValue == null)
                        {
                            return false;
                        }
                        if (!decimal.TryParse(bufferedValue.ToString(), out num))
                        {
                            return false;
                        }
                        result.setObject(num);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    return true;

                case 12:
                    result.setObject(calendarToDecimal(localDateToCalendar((DateTime)this._value)), 10);
                    return true;

                case 13:
                    result.setObject(calendarToDecimal((Calendar)this._value), 10);
                    return true;

                case 15:
                    return ((Variant)this._value).isNumeric(result);
            }
            return false;
        }

        /// <summary>
        /// Tests only the 0x200 flag, so it is true for both 0x2xx and 0x3xx codes.
        /// </summary>
        public bool isArray()
        {
            return ((this._vt & 0x200) != 0);
        }

        /// <summary>
        /// Assumes the payload is a Variant[] and reports two dimensions when the first element is
        /// itself an array. An empty array answers false, and a primitive array such as byte[]
        /// throws InvalidCastException on the cast.
        /// </summary>
        public bool isD2Array()
        {
            if ((this._vt & 0x200) != 0)
            {
                Variant[] arr = (Variant[])this._value;
                return ((arr.Length != 0) && ((arr[0]._vt & 0x200) != 0));
            }
            return false;
        }

        public bool isObject()
        {
            return (this._vt == 0x11);
        }

        protected bool isValueType()
        {
            return ((this._vt & 0x100) != 0);
        }

        /// <summary>
        /// For an array the new Variant refers to the same array object, so changing an element
        /// shows in both variants. Every other code goes through the copy constructor, which also
        /// shares the payload reference.
        /// </summary>
        public Variant getCopy()
        {
            if (this.isArray())
            {
                Type t = this._value.GetType();
                if (t.IsArray)
                {
                    Array newArr = (Array)this._value;
                    int length = newArr.Length;
                    return new Variant(newArr, this._vt);
                }
            }
            return new Variant(this);
        }

        /// <summary>
        /// decimal? boxes to decimal or null, so Convert.ToByte(object) is used. It returns 0 for
        /// null, rounds half to even (2.5 gives 2, 3.5 gives 4) and throws OverflowException above
        /// 255.
        /// </summary>
        public byte byteValue()
        {
            return Convert.ToByte(this.toBigDecimal());
        }

        /// <summary>
        /// The explicit decimal casts in shortValue, intValue and longValue truncate toward zero
        /// (3.9 gives 3, -3.9 gives -3). They throw OverflowException when the value is out of
        /// range and InvalidOperationException from .Value when the conversion gives null.
        /// </summary>
        public short shortValue()
        {
            return (short)this.toBigDecimal().Value;
        }

        public int intValue()
        {
            return (int)this.toBigDecimal().Value;
        }

        public long longValue()
        {
            return (long)this.toBigDecimal().Value;
        }

        /// <summary>
        /// floatValue and doubleValue go through the decimal's text, printed and parsed with the
        /// same current culture, so precision is limited to what a decimal holds.
        /// </summary>
        public float floatValue()
        {
            return float.Parse(this.toBigDecimal().ToString());
        }

        public double doubleValue()
        {
            return double.Parse(this.toBigDecimal().ToString());
        }

        /// <summary>
        /// Integer codes become the char with that code; in the default unchecked context, larger
        /// values wrap, so int 65601 gives 'A' (65601 − 65536 = 65).
        /// </summary>
        public char charValue()
        {
            if (this._vt < 0x200)
            {
                switch (this._vt)
                {
                    case 1:
                        return (char)((byte)this._value);

                    case 2:
                        return (char)((short)this._value);

                    case 3:
                        return (char)((int)this._value);

                    case 4:
                        return (char)((long)this._value);

                    case 5:
                        return (char)((ushort)((float)this._value));

                    case 6:
                        return (char)((ushort)((double)this._value));

                    case 7:
                        return (char)this._value;

                    case 8:
                        {
                            bool b = (bool)this._value;
                            return Convert.ToChar(b);
                        }
                    case 9:
                        return (char)((ushort)((BigInteger)this._value));

                    // The explicit decimal-to-char cast throws OverflowException for values
                    // outside 0 to 65535.
                    case 10:
                        return (char)((decimal)this._value);

                    // Only single-character text converts; any other length reports BadValue
                    // through ExprErr.goError and falls back to the NUL char if goError returns.
                    case 11:
                        if (((string)this._value).Length == 1)
                        {
                            return ((string)this._value)[0];
                        }
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("string数据类型无法转换为char类型", "002024030006292", SubSystemType.FORMCTRL, new object[0]));
                        return Convert.ToChar(0);

                    case 12:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("Date数据类型无法转换为char类型", "002024030006295", SubSystemType.FORMCTRL, new object[0]));
                        return Convert.ToChar(0);

                    case 13:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("Calendar数据类型无法转换为char类型", "002024030006298", SubSystemType.FORMCTRL, new object[0]));
                        return Convert.ToChar(0);

                    case 14:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("Currency数据类型无法转换为char类型", "002024030006301", SubSystemType.FORMCTRL, new object[0]));
                        return Convert.ToChar(0);

                    // Nested variants and references defer to the value they contain or point to.
                    case 15:
                        return ((Variant)this._value).charValue();

                    case 0x12:
                        return this.getVariant().charValue();

                    case 0x10:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("VT_ERROR数据类型无法转换为char类型", "002024030006304", SubSystemType.FORMCTRL, new object[0]));
                        return Convert.ToChar(0);

                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型，无法转换为char类型", "002024030006307", SubSystemType.FORMCTRL, new object[0]));
                        return Convert.ToChar(0);
                }
            }
            else if (this.isArray())
            {
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("数组类型无法转换为char类型", "002024030006310", SubSystemType.FORMCTRL, new object[0]));
            }
            else
            {
                switch (this._vt)
                {
                    case 0x2000:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("emptyVariant无法转换为char类型", "002024030006313", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    case 0x4000:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("invalidVariant无法转换为char类型", "002024030006316", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    default:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型，无法转换为char类型", "002024030006307", SubSystemType.FORMCTRL, new object[0]));
                        break;
                }
            }
            return Convert.ToChar(0);
        }

        public bool booleanValue()
        {
            return this.toBoolean();
        }

        /// <summary>
        /// The decimal-to-BigInteger cast truncates, so 2.9 gives 2; a null decimal throws
        /// InvalidOperationException from .Value.
        /// </summary>
        public BigInteger toBigInteger()
        {
            return (BigInteger)this.toBigDecimal().Value;
        }

        /// <summary>
        /// Char and both date codes are always true, null is false, and a decimal is true when not
        /// zero.
        /// </summary>
        public bool toBoolean()
        {
            if (this._vt < 0x200)
            {
                switch (this._vt)
                {
                    case 0:
                        return false;

                    case 7:
                    case 12:
                    case 13:
                        return true;

                    case 8:
                        return (bool)this._value;

                    case 10:
                        return ((decimal)this._value != 0M);

                    // bool.Parse accepts "true" and "false" in any case with surrounding spaces;
                    // other text such as "1" throws FormatException.
                    case 11:
                        return bool.Parse((string)this._value);

                    // A calc-last error is thrown as the shared CALC_LAST instance so evaluation
                    // can be retried later; any other error converts to false.
                    case 0x10:
                        {
                            if (this.isCalcLast())
                            {
                                throw SyntaxErrorException.CALC_LAST;
                            }
                            return false;
                        }
                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("Character数据类型无法转换为Boolean类型", "002024030006319", SubSystemType.FORMCTRL, new object[0]));
                        return false;

                    case 15:
                        return ((Variant)this._value).toBoolean();

                    case 0x12:
                        return this.getVariant().toBoolean();
                }
            }
            else if (this.isArray())
            {
                if (this.isCalcLast())
                {
                    throw SyntaxErrorException.CALC_LAST;
                }
                return false;
            }
            else
            {
                switch (this._vt)
                {
                    case 0x2000:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("emptyVariant无法转换为Calendar类型", "002024030006322", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    case 0x4000:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("invalidVariant无法转换为Calendar类型", "002024030006325", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    default:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型，无法转换为Calendar类型", "002024030006328", SubSystemType.FORMCTRL, new object[0]));
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// The common conversion that most numeric accessors and divide use. Scalars are unboxed or
        /// converted by code; a null variant gives zeroBigDecimal; text goes through the shared
        /// parse cache; nested variants and references recurse.
        /// </summary>
        public decimal? toBigDecimal()
        {
            if (this._vt < 0x200)
            {
                switch (this._vt)
                {
                    case 0:
                        return zeroBigDecimal;

                    case 1:
                        return (decimal)(byte)this._value;

                    case 2:
                        return (decimal)Convert.ToInt16(this._value);

                    case 3:
                        return (decimal)Convert.ToInt32(this._value);

                    case 4:
                        return (decimal)Convert.ToInt64(this._value);

                    case 5:
                        return Convert.ToDecimal(this._value);

                    case 6:
                        return Convert.ToDecimal(this._value);

                    case 7:
                        return (decimal)((char)this._value);

                    case 8:
                        {
                            // true becomes 1 and false becomes 0 through Convert.ToInt16.
                            bool isTrue = (bool)this._value;
                            return (decimal)Convert.ToInt16(isTrue);
                        }
                    // The BigInteger is converted through its text, so a value beyond decimal's
                    // range (about 7.9 × 10^28) throws OverflowException.
                    case 9:
                        return decimal.Parse(((BigInteger)this._value).ToString());

                    case 10:
                        return Convert.ToDecimal(this._value);

                    // Text that the cache parsed to null gives null here, so callers that take
                    // .Value on the result get InvalidOperationException for non-numeric text.
                    case 11:
                        {
                            decimal? result = null;
                            Variant var = getBufferedDecimal((string)this._value);
                            if (var != null && var.getValue() != null)
                            {
                                result = (decimal?)var.getValue();
                            }
                            return result;
                        }

                    case 12:
                        return calendarToDecimal(localDateToCalendar(Convert.ToDateTime(this._value)));

                    case 13:
                        return calendarToDecimal((Calendar)this._value);

                    case 14:
                        return Convert.ToDecimal(this._value);

                    case 15:
                        return ((Variant)this._value).toBigDecimal();

                    case 0x12:
                        return this.getVariant().toBigDecimal();

                    // A calc-last error is thrown; any other error reports BadValue and gives null
                    // if goError returns.
                    case 0x10:
                        if (this.isCalcLast())
                        {
                            throw SyntaxErrorException.CALC_LAST;
                        }
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("VT_ERROR数据类型无法转换为BigDecimal类型", "002024030006331", SubSystemType.FORMCTRL, new object[0]));
                        return null;

                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型，无法转换为BigDecimal类型", "002024030006334", SubSystemType.FORMCTRL, new object[0]));
                        return null;
                }
            }
            else
            {
                // Non-scalar codes choose a message first and then make a single goError call; a
                // calc-last array throws before any message is chosen.
                string errMsg = "";
                if (this.isArray())
                {
                    if (this.isCalcLast())
                    {
                        throw SyntaxErrorException.CALC_LAST;
                    }
                    errMsg = ResManager.LoadKDString("数组类型无法转换为Decimal类型", "002024030006337", SubSystemType.FORMCTRL, new object[0]);
                }
                else
                {
                    switch (this._vt)
                    {
                        case 0x2000:
                            errMsg = ResManager.LoadKDString("emptyVariant无法转换为Decimal类型", "002024030006340", SubSystemType.FORMCTRL, new object[0]);
                            break;

                        case 0x4000:
                            errMsg = ResManager.LoadKDString("invalidVariant无法转换为Decimal类型", "002024030006343", SubSystemType.FORMCTRL, new object[0]);
                            break;

                        default:
                            errMsg = ResManager.LoadKDString("未知数据类型，无法转换为Decimal类型", "002024030006346", SubSystemType.FORMCTRL, new object[0]);
                            break;
                    }
                }
                ExprErr.goError(ExprErr.BadValue, errMsg);
            }
            return null;
        }

        /// <summary>
        /// Scalars print their payload, and arrays of chars, bytes and Variants get their own
        /// formats. Empty and invalid print as empty strings.
        /// </summary>
        public string toString()
        {
            int n;
            char[] chs1;
            char[] carr;
            byte[] byarr;
            byte[] barr;
            if (this._vt < 0x200)
            {
                // A null payload prints as an empty string. This check runs before references are
                // resolved, which is fine because a reference always holds its holder object.
                if (this._value == null)
                {
                    return string.Empty;
                }
                if (this._vt == 10)
                {
                    // decimal.ToString keeps the scale and uses the current culture, so 1.50m
                    // prints "1.50" and not "1.5".
                    return ((decimal)this._value).ToString();
                }
                if ((this._vt == 13) && (this._value is Calendar))
                {
                    return calendarToDecimal((Calendar)this._value).ToString();
                }
                if (this.isReferences())
                {
                    return this.getVariant().toString();
                }
                return this._value.ToString();
            }
            n = 0;
            switch (this._vt)
            {
                // 519 is 0x207, a char array without the value flag; it is copied and then turned
                // into a string, while 0x307 is used directly.
                case 519:
                    chs1 = this._value as char[];
                    n = chs1.Length;
                    carr = new char[n];
                    {
                        for (int ic = 0; ic < n; ic++)
                        {
                            carr[ic] = ((char[])this._value)[ic];
                        }
                        return new string(carr);
                    }

                case 0x307:
                    return new string((char[])this._value);

                // 513 is 0x201; like 0x301 it is decoded as UTF-16 little-endian, so the bytes
                // {0x41, 0x00} give "A".
                case 513:
                    byarr = _value as byte[];
                    n = byarr.Length;
                    barr = new byte[n];
                    {
                        for (int ib = 0; ib < n; ib++)
                        {
                            barr[ib] = ((byte[])this._value)[ib];
                        }
                        return Encoding.Unicode.GetString(_value as byte[]);
                    }

                case 0x301:
                    return Encoding.Unicode.GetString(_value as byte[]);

                case 0x2000:
                    return string.Empty;

                case 0x4000:
                    return string.Empty;

                // 527 is 0x20f, a Variant array. Elements are joined with commas and each prints
                // through toString, so [1, "a"] gives "1,a" and a nested [[1,2],3] gives "1,2,3".
                case 527:
                    Variant[] varArr3 = _value as Variant[];
                    n = varArr3.Length;
                    StringBuilder sb = new StringBuilder(n * 10);
                    for (int j = 0; j < n; j++)
                    {
                        if (j != 0)
                            sb.Append(',');
                        sb.Append(((Variant[])this._value)[j].toString());
                    }
                    return sb.ToString();
            }
            // Any other array prints through Array.ToString, which gives its type name, for
            // example "System.String[]".
            return this._value.ToString();
        }

        /// <summary>
        /// Converts by code. Text is parsed, a DateTime is returned as is, nested variants and
        /// references recurse, and other numeric codes go through toBigDecimal and the calendar
        /// helpers.
        /// </summary>
        public DateTime? toDate()
        {
            if (this._vt < 0x200)
            {
                switch (this._vt)
                {
                    case 7:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("Character数据类型无法转换为Date类型", "002024030006349", SubSystemType.FORMCTRL, new object[0]));
                        return null;

                    case 8:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("Boolean数据类型无法转换为Date类型", "002024030006352", SubSystemType.FORMCTRL, new object[0]));
                        return null;

                    case 0x10:
                        {
                            if (this.isCalcLast())
                            {
                                throw SyntaxErrorException.CALC_LAST;
                            }
                            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("VT_ERROR数据类型无法转换为Date类型", "002024030006355", SubSystemType.FORMCTRL, new object[0]));
                            return DateTime.MinValue;
                        }
                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型，无法转换为Date类型", "002024030006358", SubSystemType.FORMCTRL, new object[0]));
                        return DateTime.MinValue;

                    // DateTime.Parse uses the current culture and throws FormatException for text
                    // it cannot read.
                    case 11:
                        {
                            string str = ((string)this._value);
                            var date2 = DateTime.Parse(str);

                            return date2;
                        }
                    case 12:
                        return (DateTime)this._value;

                    case 13:
                        return Variant.calendarToGMTDate((Calendar)this._value);

                    case 15:
                        return ((Variant)this._value).toDate();

                    case 0x12:
                        return this.getVariant().toDate();

                    case 0:
                        return calendarToGMTDate(GMT_DATE);

                    default:
                        return calendarToGMTDate(decimalToCalender(toBigDecimal().Value));
                }
            }
            else if (this.isArray())
            {
                if (this.isCalcLast())
                {
                    throw SyntaxErrorException.CALC_LAST;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("数组类型无法转换为Date类型", "002024030006361", SubSystemType.FORMCTRL, new object[0]));
            }
            else
            {
                switch (this._vt)
                {
                    case 0x2000:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("emptyVariant无法转换为Date类型", "002024030006364", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    case 0x4000:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("invalidVariant无法转换为Date类型", "002024030006367", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    default:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型，无法转换为Date类型", "002024030006358", SubSystemType.FORMCTRL, new object[0]));
                        break;
                }
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Text goes through the shared calendar cache, so the Calendar returned for a string is
        /// the same instance given to every other value with that text. Code 13 returns the
        /// variant's own Calendar.
        /// </summary>
        public Calendar toCalendar()
        {
            if (this._vt < 0x200)
            {
                switch (this._vt)
                {
                    case 7:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("Character数据类型无法转换为Calendar类型", "002024030006370", SubSystemType.FORMCTRL, new object[0]));
                        return null;

                    case 8:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("Boolean数据类型无法转换为Calendar类型", "002024030006373", SubSystemType.FORMCTRL, new object[0]));
                        return null;

                    case 0x10:
                        {
                            if (this.isCalcLast())
                            {
                                throw SyntaxErrorException.CALC_LAST;
                            }
                            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("VT_ERROR数据类型无法转换为Calendar类型", "002024030006376", SubSystemType.FORMCTRL, new object[0]));
                            return null;
                        }
                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型，无法转换为Calendar类型", "002024030006328", SubSystemType.FORMCTRL, new object[0]));
                        return null;

                    case 11:
                        return getBufferedCalendar((string)this._value);

                    case 12:
                        {
                            return localDateToCalendar(Convert.ToDateTime(this._value));
                        }
                    case 13:
                        return (Calendar)this._value;

                    case 15:
                        return ((Variant)this._value).toCalendar();

                    case 0x12:
                        return this.getVariant().toCalendar();

                    // A null variant gives a fresh clone of the GMT Gregorian calendar.
                    case 0:
                        return getGMTCalender();
                }
                return decimalToCalender(toBigDecimal().Value);
            }
            if (this.isArray())
            {
                if (this.isCalcLast())
                {
                    throw SyntaxErrorException.CALC_LAST;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("数组类型无法转换为Calendar类型", "002024030006379", SubSystemType.FORMCTRL, new object[0]));
            }
            else
            {
                switch (this._vt)
                {
                    case 0x2000:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("emptyVariant无法转换为Calendar类型", "002024030006322", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    case 0x4000:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("invalidVariant无法转换为Calendar类型", "002024030006325", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    default:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型，无法转换为Calendar类型", "002024030006328", SubSystemType.FORMCTRL, new object[0]));
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Only VT_CURRENCY payloads are unboxed; every other code returns -0.0001M without
        /// converting.
        /// </summary>
        public decimal toCurrency()
        {
            if (this._vt == 14)
            {
                return (decimal)this._value;
            }
            return -0.0001M;
        }

        /// <summary>
        /// The calc-last check comes first, so a calc-last array or reference throws before any
        /// conversion.
        /// </summary>
        public byte[] toByteArray()
        {
            if (this.isCalcLast())
            {
                throw SyntaxErrorException.CALC_LAST;
            }
            if (this.isNumber())
            {
                if (this._vt == 9)
                {
                    // BigInteger.ToByteArray gives little-endian two's complement with a sign byte
                    // when needed, so 258 gives {0x02, 0x01} and 128 gives {0x80, 0x00}.
                    return ((BigInteger)this._value).ToByteArray();
                }
                if (this._vt == 10)
                {
                    // A decimal is written as the UTF-16 bytes of its text, so 1.5 gives the six
                    // bytes of "1.5".
                    return Encoding.Unicode.GetBytes(((decimal)this._value).ToString());
                }
                // Other numbers are truncated through toBigInteger first, so double 258.7 gives
                // the same bytes as 258, {0x02, 0x01}.
                return this.toBigInteger().ToByteArray();
            }
            // A 0x301 byte array is returned as the same array object, so changes by the caller
            // affect this variant; a 0x201 array is copied first.
            if (this._vt == 0x301)
            {
                return (byte[])this._value;
            }
            if (this._vt == 0x201)
            {
                byte[] byarr = this._value as byte[];
                int len = byarr.Length;
                byte[] barr = new byte[len];
                for (int ib = 0; ib < len; ib++)
                {
                    barr[ib] = ((byte[])this._value)[ib];
                }
                return barr;
            }
            // Strings and any remaining code are written as UTF-16 little-endian bytes, two per
            // character.
            if (this._vt == 11)
            {
                return Encoding.Unicode.GetBytes((string)this._value);
            }
            if (this._vt == 0)
            {
                return null;
            }
            return Encoding.Unicode.GetBytes(this.toString());
        }

        /// <summary>
        /// A 0x307 array is returned as is and a 0x207 array is copied; every other code goes
        /// through toString, so a null variant returns null while empty gives an empty array.
        /// </summary>
        public char[] toCharArray()
        {
            if (this._vt == 0x307)
            {
                return (char[])this._value;
            }
            if (this._vt == 0)
            {
                return null;
            }
            if (this._vt == 0x207)
            {
                char[] chs1 = this._value as char[];
                int len = chs1.Length;
                char[] carr = new char[len];
                for (int ic = 0; ic < len; ic++)
                {
                    carr[ic] = ((char[])this._value)[ic];
                }
                return carr;
            }
            return this.toString().ToCharArray();
        }

        /// <summary>
        /// An error on either side is copied into result and returned first. After that only scalar
        /// left operands are computed; an array left operand returns result unchanged.
        /// </summary>
        public Variant add(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            if (this._vt < 0x200)
            {
                // The right operand is resolved here, after the error check, so a reference on the
                // right is computed using the value it points to.
                right = right.getVariant();
                if (((((this._vt > 0) && (this._vt < 7)) && (right._vt > 0)) && (right._vt < 7)))
                {
                    switch (((right._vt > this._vt) ? right._vt : this._vt))
                    {
                        case 1:
                            Util.add((byte)this._value, (byte)right._value, result);
                            break;

                        case 2:
                            Util.add(Convert.ToInt16(this._value), Convert.ToInt16(right._value), result);
                            break;

                        case 3:
                            Util.add(Convert.ToInt32(this._value), Convert.ToInt32(right._value), result);
                            break;

                        case 4:
                            Util.add(Convert.ToInt64(this._value), Convert.ToInt64(right._value), result);
                            break;

                        case 5:
                            Util.add(Convert.ToSingle(this._value), Convert.ToSingle(right._value), result);
                            break;

                        case 6:
                            Util.add(Convert.ToDouble(this._value), Convert.ToDouble(right._value), result);
                            break;

                        default:
                            return nullVariant;
                    }
                }
                else if (this._vt >= right._vt || this._vt == 10)
                {
                    // For any other pair, the handler of the larger code gets the operands in that
                    // order, and a decimal left operand always handles itself. For example, null
                    // (0) + int 3 swaps and calls vars[3].add(right, this, result).
                    vars[this._vt].add(this, right, result);
                }
                else
                {
                    // The swap hands the higher-coded operand to its own handler as the first
                    // argument.
                    vars[right._vt].add(right, this, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes into the receiver, so this variant's value and code are replaced by the sum.
        /// </summary>
        public Variant add(Variant right)
        {
            return this.add(right, this);
        }

        /// <summary>
        /// Same error handling and primitive widening as add. Non-primitive pairs always go to the
        /// left operand's handler without swapping, since the order of operands matters for
        /// subtraction.
        /// </summary>
        public Variant subtract(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            if (this._vt < 0x200)
            {
                right = right.getVariant();
                if (((((this._vt > 0) && (this._vt < 7)) && (right._vt > 0)) && (right._vt < 7)))
                {
                    switch (((right._vt > this._vt) ? right._vt : this._vt))
                    {
                        case 1:
                            Util.subtract((byte)this._value, (byte)right._value, result);
                            break;

                        case 2:
                            Util.subtract(Convert.ToInt16(this._value), Convert.ToInt16(right._value), result);
                            break;

                        case 3:
                            Util.subtract(Convert.ToInt32(this._value), Convert.ToInt32(right._value), result);
                            break;

                        case 4:
                            Util.subtract(Convert.ToInt64(this._value), Convert.ToInt64(right._value), result);
                            break;

                        case 5:
                            Util.subtract(Convert.ToSingle(this._value), Convert.ToSingle(right._value), result);
                            break;

                        case 6:
                            Util.subtract(Convert.ToDouble(this._value), Convert.ToDouble(right._value), result);
                            break;

                        default:
                            return nullVariant;
                    }
                }
                else
                {
                    // For example, null (0) − int 5 goes to vars[0], and int 5 − decimal 2 goes to
                    // vars[3].
                    vars[this._vt].subtract(this, right, result);
                }
            }
            return result;
        }

        public Variant subtract(Variant right)
        {
            return this.subtract(right, this);
        }

        /// <summary>
        /// Same widening as add. Non-primitive pairs go to the handler of the larger code, swapped
        /// when the right code is larger, and here a decimal on the left gets no special treatment.
        /// </summary>
        public Variant multiply(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            if (this._vt < 0x200)
            {
                right = right.getVariant();
                if (((((this._vt > 0) && (this._vt < 7)) && (right._vt > 0)) && (right._vt < 7)))
                {
                    switch (((right._vt > this._vt) ? right._vt : this._vt))
                    {
                        case 1:
                            {
                                Util.multiply((byte)this._value, (byte)right._value, result);
                                break;
                            }
                        case 2:
                            {
                                Util.multiply(Convert.ToInt16(this._value), Convert.ToInt16(right._value), result);
                                break;
                            }
                        case 3:
                            {
                                Util.multiply(Convert.ToInt32(this._value), Convert.ToInt32(right._value), result);
                                break;
                            }
                        case 4:
                            {
                                Util.multiply(Convert.ToInt64(this._value), Convert.ToInt64(right._value), result);
                                break;
                            }
                        case 5:
                            {
                                Util.multiply(Convert.ToSingle(this._value), Convert.ToSingle(right._value), result);
                                break;
                            }
                        case 6:
                            {

                                Util.multiply(Convert.ToDouble(this._value), Convert.ToDouble(right._value), result);
                                break;
                            }
                        default:
                            return nullVariant;
                    }
                }
                else
                {
                    if (this._vt >= right._vt)
                    {
                        vars[this._vt].multiply(this, right, result);
                    }
                    else
                    {
                        vars[right._vt].multiply(right, this, result);
                    }
                }
            }
            return result;
        }

        public Variant multiply(Variant right)
        {
            return this.multiply(right, this);
        }

        /// <summary>
        /// Codes 0 to 9 and text on the left are divided as decimals. Every other left code goes to
        /// vars by its low byte.
        /// </summary>
        public Variant divide(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            if (this._vt < 0x200)
            {
                right = right.getVariant();
                if (((this._vt >= 0) && (this._vt < 10)) || (this._vt == 11))
                {
                    // A null right side converts to zero and reports Div0. Non-numeric text on
                    // either side gives a null decimal, and .Value then throws
                    // InvalidOperationException.
                    decimal r2 = right.toBigDecimal().Value;
                    if (r2 == 0M)
                    {
                        ExprErr.goError(ExprErr.Div0, null);
                    }
                    else
                    {
                        // The quotient is rounded to Util.MAX_PRECISION + 1 places, halves away
                        // from zero, and stored as a decimal; for example, int 7 / int 2 gives
                        // decimal 3.5 rather than an integer.
                        result.setObject(decimal.Round(decimal.Divide(this.toBigDecimal().Value, r2), Util.MAX_PRECISION + 1, MidpointRounding.AwayFromZero), 10);
                    }
                }
                else
                {
                    vars[this._vt & 0xff].divide(this, right, result);
                }
            }
            return result;
        }

        public Variant divide(Variant right)
        {
            return this.divide(right, this);
        }

        /// <summary>
        /// Error operands are copied into result first. Arrays, empty and invalid values leave
        /// result untouched, since the switch only runs for scalars.
        /// </summary>
        public Variant negate(Variant result)
        {
            if (this.isErrorType(result))
            {
                return result;
            }
            if (this._vt < 0x200)
            {
                switch (this._vt)
                {
                    case 1:
                        // The result stays a byte and wraps: 5 gives (byte)-5 = 251.
                        result.setByte((byte)-((byte)this._value));
                        break;

                    case 2:
                        result.setShort((short)-((short)this._value));
                        break;

                    case 3:
                        // In the default unchecked context, negating int.MinValue gives
                        // int.MinValue again.
                        result.setInt(-((int)this._value));
                        break;

                    case 4:
                        result.setLong(-((long)this._value));
                        break;

                    case 5:
                        result.setFloat(-((float)this._value));
                        break;

                    case 6:
                        result.setDouble(-((double)this._value));
                        break;

                    case 7:
                        // A char becomes a negative int of its code, so 'A' gives -65.
                        result.setInt(-(char)this._value);
                        break;

                    case 8:
                        // For a boolean, negation is logical not.
                        result.setBoolean(!((bool)this._value));
                        break;

                    case 9:
                        result.setObject(-((BigInteger)this._value), 9);
                        break;

                    case 10:
                        result.setObject(-((decimal)this._value), 10);
                        break;

                    case 11:
                        {
                            // Text is negated as its cached decimal, giving a decimal result; the
                            // cached Variant is only read, because the result goes into result.
                            Variant var = getBufferedDecimal((string)this._value);
                            var.negate(result);
                            break;
                        }
                    // Dates and currency are copied unchanged.
                    case 12:
                        result.setVariant(this);
                        break;

                    case 13:
                        {
                            decimal d = Variant.calendarToDecimal((Calendar)this._value);
                            result.setObject(-d, 10);
                            break;
                        }
                    case 14:
                        result.setVariant(this);
                        break;

                    case 15:
                        ((Variant)this._value).negate(result);
                        break;

                    case 0x10:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002024030006382", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    // The resolved value is copied before negating, so the variant the reference
                    // points to is not changed.
                    case 0x12:
                        result.setVariant(new Variant(this.getVariant()).negate());
                        break;

                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型, 无法执行运算", "002024030006385", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    // The remaining scalar code, null (0), gives a null result.
                    default:
                        result.setVariant(nullVariant);
                        break;
                }
            }
            return result;
        }

        public Variant negate()
        {
            return this.negate(this);
        }

        /// <summary>
        /// Same shape as subtract, with a null right operand reporting Div0 before any type
        /// dispatch.
        /// </summary>
        public Variant mod(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            // This checks the right operand's own code before resolving it, so a reference whose
            // target is null gets past this check.
            if (right._vt == 0)
            {
                ExprErr.goError(ExprErr.Div0, null);
            }
            if (this._vt < 0x200)
            {
                right = right.getVariant();
                if (((((this._vt > 0) && (this._vt < 7)) && (right._vt > 0)) && (right._vt < 7)))
                {
                    switch (((right._vt > this._vt) ? right._vt : this._vt))
                    {
                        case 1:
                            {
                                Util.mod((byte)this._value, (byte)right._value, result);
                                break;
                            }
                        case 2:
                            {
                                Util.mod(Convert.ToInt16(this._value), Convert.ToInt16(right._value), result);
                                break;
                            }
                        case 3:
                            {
                                Util.mod(Convert.ToInt32(this._value), Convert.ToInt32(right._value), result);
                                break;
                            }
                        case 4:
                            {
                                Util.mod(Convert.ToInt64(this._value), Convert.ToInt64(right._value), result);
                                break;
                            }
                        case 5:
                            {
                                Util.mod(Convert.ToSingle(this._value), Convert.ToSingle(right._value), result);
                                break;
                            }
                        case 6:
                            {
                                Util.mod(Convert.ToDouble(this._value), Convert.ToDouble(right._value), result);
                                break;
                            }
                        default:
                            return nullVariant;
                    }
                }
                else
                {
                    vars[this._vt].mod(this, right, result);
                }
            }
            return result;
        }

        public Variant mod(Variant right)
        {
            return this.mod(right, this);
        }

        /// <summary>
        /// Both sides are converted through doubleValue, with no scalar or array check, so the
        /// result is always a double (code 6); 2 pow 10 gives 1024.0. Operands that cannot convert
        /// raise the errors of toBigDecimal.
        /// </summary>
        public Variant pow(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            right = right.getVariant();
            result.setDouble(System.Math.Pow(this.doubleValue(), right.doubleValue()));
            return result;
        }

        public Variant pow(Variant right)
        {
            return this.pow(right, this);
        }

        /// <summary>
        /// Only the receiver is checked for an error, and an error is copied into result as is.
        /// </summary>
        public Variant abs(Variant result)
        {
            if (this._vt == 0x10)
            {
                result.setVariant(this);
                return result;
            }
            if (this._vt < 0x200)
            {
                switch (this._vt)
                {
                    // Bytes and shorts are widened to an int result. Math.Abs throws
                    // OverflowException for short.MinValue, int.MinValue and long.MinValue.
                    case 1:
                        result.setInt(Math.Abs((short)((byte)this._value)));
                        break;

                    case 2:
                        result.setInt(Math.Abs((short)this._value));
                        break;

                    case 3:
                        result.setInt(Math.Abs((int)this._value));
                        break;

                    case 4:
                        result.setLong(Math.Abs((long)this._value));
                        break;

                    case 5:
                        result.setFloat((float)Math.Abs((float)this._value));
                        break;

                    case 6:
                        result.setDouble(Math.Abs((double)this._value));
                        break;

                    // Char, bool, both date codes and currency are copied unchanged.
                    case 7:
                        result.setVariant(this);
                        break;

                    case 8:
                        result.setVariant(this);
                        break;

                    case 9:
                        result.setObject(BigInteger.Abs((BigInteger)this._value), 9);
                        break;

                    case 10:
                        result.setObject(Math.Abs((decimal)this._value), 10);
                        break;

                    // Text takes the absolute value of its cached decimal, giving a decimal
                    // result.
                    case 11:
                        {
                            Variant var = getBufferedDecimal((string)this._value);
                            var.abs(result);
                            break;
                        }
                    case 12:
                        result.setVariant(this);
                        break;

                    case 13:
                        result.setVariant(this);
                        break;

                    case 14:
                        result.setVariant(this);
                        break;

                    case 15:
                        ((Variant)this._value).abs(result);
                        break;

                    case 0x10:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002024030006382", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    case 0x12:
                        result.setVariant(this.getVariant().abs());
                        break;

                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型, 无法执行运算", "002024030006385", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    default:
                        result.setVariant(nullVariant);
                        break;
                }
            }
            return result;
        }

        public Variant abs()
        {
            return this.abs(this);
        }

        /// <summary>
        /// Truncates toward zero. Negative floats and doubles are raised to their ceiling before the
        /// floor, so -2.5 becomes -2. A BigDecimal or a string gives a BigInteger.
        /// </summary>
        public Variant fix(Variant result)
        {
            if (this.isErrorType(result))
            {
                return result;
            }
            if (this._vt < 0x200)
            {
                switch (this._vt)
                {
                    case 1:
                        result.setByte((byte)this._value);
                        break;

                    case 2:
                        result.setShort((short)this._value);
                        break;

                    case 3:
                        result.setInt((int)this._value);
                        break;

                    case 4:
                        result.setLong((long)this._value);
                        break;

                    // A float is computed in double and stored as VT_DOUBLE, so the code of the
                    // result changes from 5 to 6.
                    case 5:
                        {
                            float f = (float)this._value;
                            if (f < 0f)
                            {
                                f = (float)Math.Ceiling(f);
                            }
                            result.setDouble(Math.Floor(f));
                            break;
                        }

                    case 6:
                        {
                            double d = (double)this._value;
                            if (d < 0)
                            {
                                d = Math.Ceiling(d);
                            }
                            result.setDouble(Math.Floor(d));
                            break;
                        }
                    case 7:
                        result.setVariant(this);
                        break;

                    case 8:
                        result.setVariant(this);
                        break;

                    case 9:
                        result.setObject(this._value, 9);
                        break;

                    // The decimal-to-BigInteger cast truncates toward zero, so -2.7 gives
                    // BigInteger -2.
                    case 10:
                        result.setObject((BigInteger)((decimal)this._value), 9);
                        break;

                    // BigInteger.Parse accepts only integer text, so "12" works and "1.5" throws
                    // FormatException.
                    case 11:
                        result.setObject(BigInteger.Parse((string)this._value), 9);
                        break;

                    case 12:
                        result.setVariant(this);
                        break;

                    case 13:
                        result.setVariant(this);
                        break;

                    case 14:
                        result.setVariant(this);
                        break;

                    case 15:
                        ((Variant)this._value).fix(result);
                        break;

                    case 0x10:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002024030006382", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    case 0x12:
                        result.setVariant(this.getVariant().fix());
                        break;

                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型, 无法执行运算", "002024030006385", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    default:
                        result.setVariant(nullVariant);
                        break;
                }
            }
            return result;
        }

        public Variant fix()
        {
            return this.fix(this);
        }

        /// <summary>
        /// Rounds toward negative infinity, unlike fix: -2.5 gives -3 here and -2 from fix.
        /// Integer, char, bool, date and currency codes are copied unchanged.
        /// </summary>
        public Variant intpart(Variant result)
        {
            if (this.isErrorType(result))
            {
                return result;
            }
            if (this._vt < 0x200)
            {
                switch (this._vt)
                {
                    case 1:
                        result.setByte((byte)this._value);
                        break;

                    case 2:
                        result.setShort((short)this._value);
                        break;

                    case 3:
                        result.setInt((int)this._value);
                        break;

                    case 4:
                        result.setLong((long)this._value);
                        break;

                    // Floats and doubles are floored and stored as doubles.
                    case 5:
                        {
                            float f2 = (float)this._value;
                            result.setDouble(Math.Floor(f2));
                            break;
                        }
                    case 6:
                        {
                            double d2 = (double)this._value;
                            result.setDouble(Math.Floor(d2));
                            break;
                        }
                    case 7:
                        result.setVariant(this);
                        break;

                    case 8:
                        result.setVariant(this);
                        break;

                    case 9:
                        result.setObject(this._value, 9);
                        break;

                    // A decimal stays a decimal (code 10), while fix turns it into a BigInteger.
                    case 10:
                        {
                            decimal value = (decimal)((decimal)this._value);
                            result.setObject(decimal.Floor(value), 10);
                            break;
                        }
                    // Text is parsed with decimal.Parse, not the cache, so "-2.5" gives decimal -3
                    // and non-numeric text throws FormatException.
                    case 11:
                        {
                            decimal parsedText = decimal.Parse((string)this._value);
                            result.setObject(decimal.Floor(parsedText), 10);
                            break;
                        }
                    case 12:
                        result.setVariant(this);
                        break;

                    case 13:
                        result.setVariant(this);
                        break;

                    case 14:
                        result.setVariant(this);
                        break;

                    case 15:
                        ((Variant)this._value).intpart(result);
                        break;

                    case 0x10:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002024030006382", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    case 0x12:
                        result.setVariant(this.getVariant().intpart());
                        break;

                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型, 无法执行运算", "002024030006385", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    default:
                        result.setVariant(nullVariant);
                        break;
                }
            }
            return result;
        }

        public Variant intpart()
        {
            return this.intpart(this);
        }

        /// <summary>
        /// Rounds to the given number of decimal places. A negative count reports BadValue and, if
        /// goError returns, still goes on to the switch.
        /// </summary>
        public Variant round(int decimals, Variant result)
        {
            if (this.isErrorType(result))
            {
                return result;
            }
            if (decimals < 0)
            {
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("四舍五入的参数(小数位数)为负值!", "002024030006388", SubSystemType.FORMCTRL, new object[0]));
            }
            if (this._vt < 0x200)
            {
                switch (this._vt)
                {
                    // Integer, char, bool, BigInteger, date and currency codes have no fraction
                    // and are copied unchanged.
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                    case 9:
                    case 12:
                    case 13:
                    case 14:
                        result.setVariant(this);
                        break;

                    // Floats and doubles are scaled by 10^decimals and rounded with Math.Round,
                    // which rounds halves to even. So 0.125 at 2 places gives 12.5, then 12, then
                    // 0.12, stored as a double.
                    case 5:
                        {
                            double x5 = System.Math.Pow(10.0, (double)decimals);
                            result.setDouble(System.Math.Round(x5 * (float)this._value) / x5);
                            break;
                        }
                    case 6:
                        {
                            double x6 = System.Math.Pow(10.0, (double)decimals);
                            result.setDouble(System.Math.Round(x6 * (double)this._value) / x6);
                            break;
                        }
                    // Decimals round halves away from zero, so 0.125 at 2 places gives 0.13,
                    // unlike the double path.
                    case 10:
                        {
                            decimal value = (decimal)this._value;
                            result.setObject(decimal.Round(value, decimals, MidpointRounding.AwayFromZero), 10);
                            break;
                        }
                    // Text is rounded as its cached decimal and gives a decimal result.
                    case 11:
                        {
                            Variant var = getBufferedDecimal((string)this._value);
                            var.round(decimals, result);
                            break;
                        }
                    case 15:
                        ((Variant)this._value).fix(result);
                        break;

                    case 0x10:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002024030006382", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    case 0x12:
                        result.setVariant(this.getVariant().round(decimals));
                        break;

                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型, 无法执行运算", "002024030006385", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    default:
                        result.setVariant(nullVariant);
                        break;
                }
            }
            return result;
        }

        public Variant round(int decimals)
        {
            return this.round(decimals, this);
        }

        /// <summary>
        /// A null right operand gives a null result. In that case the method returns the shared
        /// nullVariant, not result, so callers should read result rather than the return value.
        /// </summary>
        public Variant and(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            if (right._vt == 0)
            {
                result.setVariant(nullVariant);
                return nullVariant;
            }
            right = right.getVariant();
            if (this._vt < 0x200)
            {
                // Here a primitive left operand (codes 1 to 6) needs only a right code below 7;
                // the right side is already known not to be null. The larger code picks the type
                // for Util.and.
                if (((this._vt > 0) && (this._vt < 7)) && (right._vt < 7))
                {
                    switch (((right._vt > this._vt) ? right._vt : this._vt))
                    {
                        case 1:
                            Util.and((byte)this._value, (byte)right._value, result);
                            break;

                        case 2:
                            Util.and(Convert.ToInt16(this._value), Convert.ToInt16(right._value), result);
                            break;

                        case 3:
                            Util.and(Convert.ToInt32(this._value), Convert.ToInt32(right._value), result);
                            break;

                        case 4:
                            Util.and(Convert.ToInt64(this._value), Convert.ToInt64(right._value), result);
                            break;

                        case 5:
                            Util.and(Convert.ToSingle(this._value), Convert.ToSingle(right._value), result);
                            break;

                        case 6:
                            Util.and(Convert.ToDouble(this._value), Convert.ToDouble(right._value), result);
                            break;

                        default:
                            return nullVariant;
                    }
                }
                else
                {
                    // Every other pair goes to the left operand's handler without swapping.
                    vars[this._vt].and(this, right, result);
                }
            }
            return result;
        }

        public Variant and(Variant right)
        {
            return this.and(right, this);
        }

        /// <summary>
        /// A null right operand makes the result a copy of the left operand, before the right side
        /// is resolved.
        /// </summary>
        public Variant or(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            if (right._vt == 0)
            {
                result.setVariant(this);
                return result;
            }
            right = right.getVariant();
            if (this._vt < 0x200)
            {
                if (((this._vt > 0) && (this._vt < 7)) && (right._vt < 7))
                {
                    switch (((right._vt > this._vt) ? right._vt : this._vt))
                    {
                        case 1:
                            Util.or((byte)this._value, (byte)right._value, result);
                            break;

                        case 2:
                            Util.or(Convert.ToInt16(this._value), Convert.ToInt16(right._value), result);
                            break;

                        case 3:
                            Util.or(Convert.ToInt32(this._value), Convert.ToInt32(right._value), result);
                            break;

                        case 4:
                            Util.or(Convert.ToInt64(this._value), Convert.ToInt64(right._value), result);
                            break;

                        case 5:
                            Util.or(Convert.ToSingle(this._value), Convert.ToSingle(right._value), result);
                            break;

                        case 6:
                            Util.or(Convert.ToDouble(this._value), Convert.ToDouble(right._value), result);
                            break;

                        default:
                            return nullVariant;
                    }
                }
                else
                {
                    vars[this._vt].or(this, right, result);
                }
            }
            return result;
        }

        public Variant or(Variant right)
        {
            return this.or(right, this);
        }

        /// <summary>
        /// Integer codes take the bitwise complement in their own type: byte 5 gives 250 and int 0
        /// gives -1.
        /// </summary>
        public Variant not(Variant result)
        {
            if (this.isErrorType(result))
            {
                return result;
            }
            if (this._vt < 0x200)
            {
                switch (this._vt)
                {
                    case 1:
                        result.setByte((byte)~((byte)this._value));
                        break;

                    case 2:
                        result.setShort((short)~((short)this._value));
                        break;

                    case 3:
                        result.setInt(~((int)this._value));
                        break;

                    case 4:
                        result.setLong(~((long)this._value));
                        break;

                    // Floats and doubles are copied unchanged.
                    case 5:
                        result.setFloat((float)this._value);
                        break;

                    case 6:
                        result.setDouble((double)this._value);
                        break;

                    // A char becomes the int complement of its code, so 'A' (65) gives -66.
                    case 7:
                        result.setInt(~(char)this._value);
                        break;

                    case 8:
                        result.setBoolean(!((bool)this._value));
                        break;

                    case 9:
                        result.setObject(~((BigInteger)this._value), 9);
                        break;

                    // The decimal is printed and parsed as a BigInteger, so 2m gives ~2 = -3. A
                    // value printed with a fraction or scale, such as "2.5" or "2.0", throws
                    // FormatException.
                    case 10:
                        result.setObject(~BigInteger.Parse(this._value.ToString()), 9);
                        break;

                    // Text is complemented as its cached decimal, following the decimal rule
                    // above.
                    case 11:
                        {
                            Variant var = getBufferedDecimal((string)this._value);
                            var.not(result);
                            break;
                        }
                    case 12:
                    case 13:
                    case 14:
                        result.setVariant(this);
                        break;

                    case 15:
                        ((Variant)this._value).not(result);
                        break;

                    case 0x10:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002024030006382", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    case 0x12:
                        result.setVariant(this.getVariant().not());
                        break;

                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型, 无法执行运算", "002024030006385", SubSystemType.FORMCTRL, new object[0]));
                        break;

                    default:
                        result.setVariant(nullVariant);
                        break;
                }
            }
            return result;
        }

        public Variant not()
        {
            return this.not(this);
        }

        /// <summary>
        /// A null right operand gives a boolean without looking further: false when both sides are
        /// null and true otherwise. Other pairs follow the same widening and dispatch as and.
        /// </summary>
        public Variant xor(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            if (right._vt == 0)
            {
                if (this._vt == 0)
                {
                    result.setBoolean(false);
                }
                else
                {
                    result.setBoolean(true);
                }
                return result;
            }
            right = right.getVariant();
            if (this._vt < 0x200)
            {
                if (((this._vt > 0) && (this._vt < 7)) && (right._vt < 7))
                {
                    switch (((right._vt > this._vt) ? right._vt : this._vt))
                    {
                        case 1:
                            Util.xor((byte)this._value, (byte)right._value, result);
                            break;

                        case 2:
                            Util.xor(Convert.ToInt16(this._value), Convert.ToInt16(right._value), result);
                            break;

                        case 3:
                            Util.xor(Convert.ToInt32(this._value), Convert.ToInt32(right._value), result);
                            break;

                        case 4:
                            Util.xor(Convert.ToInt64(this._value), Convert.ToInt64(right._value), result);
                            break;

                        case 5:
                            Util.xor(Convert.ToSingle(this._value), Convert.ToSingle(right._value), result);
                            break;

                        case 6:
                            Util.xor(Convert.ToDouble(this._value), Convert.ToDouble(right._value), result);
                            break;

                        default:
                            return nullVariant;
                    }
                }
                else
                {
                    vars[this._vt].xor(this, right, result);
                }
            }
            return result;
        }

        public Variant xor(Variant right)
        {
            return this.xor(right, this);
        }

        /// <summary>
        /// The result is null only when the left side is null and the right side converts to false;
        /// every other case, including false and false, gives true. The right side is converted
        /// with booleanValue, so its conversion errors can be thrown here.
        /// </summary>
        public Variant implicate(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            if (this.isNull() && !right.getVariant().booleanValue())
            {
                result.setObject(null, 0);
            }
            else
            {
                result.setBoolean(true);
            }
            return result;
        }

        public Variant implicate(Variant right)
        {
            return this.implicate(right, this);
        }

        /// <summary>
        /// The checks run in order and the first match wins. A null left side gives the right
        /// value; a bool on either side gives the int form of that bool; a date on either side
        /// gives that date; two empties stay empty. Otherwise both sides are joined as text, so
        /// "ab" and int 5 give "ab5" and decimal 1.50 and "x" give "1.50x".
        /// </summary>
        public Variant concat(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            if (this._vt < 0x200)
            {
                right = right.getVariant();
                if (this.isNull())
                {
                    result.setVariant(right);
                }
                else if (this._vt == 8)
                {
                    result.setInt(Util.booleanToInt((bool)this._value));
                }
                else if (right._vt == 8)
                {
                    result.setInt(Util.booleanToInt((bool)right._value));
                }
                else if (this._vt == 12)
                {
                    result.setVariant(this);
                }
                else if (right._vt == 12)
                {
                    result.setVariant(right);
                }
                else if (this._vt == 0x10 || right._vt == 0x10)
                {
                    result.setObject(null, 0);
                }
                else if (this._vt == 0x2000 && right._vt == 0x2000)
                {
                    result.setObject(null, 0x2000);
                }
                else if (this._vt == 11)
                {
                    if (right._vt == 11)
                    {
                        result.setObject((string)this._value + (string)right._value, 11);
                    }
                    else
                    {
                        result.setObject((string)this._value + right.toString(), 11);
                    }
                }
                else
                {
                    
                    if (right._vt == 11)
                    {
                        result.setObject((this.toString() + (string)right._value), 11);
                    }
                    else
                    {
                        result.setObject((this.toString() + right.toString()), 11);
                    }
                }
            }
            return result;
        }

        public Variant concat(Variant right)
        {
            return this.concat(right, this);
        }

        /// <summary>
        /// Orders two variants. Nested right values are unwrapped through RecursionLimitUtils.Run,
        /// which is passed the depth counter and a bound of 100.
        /// </summary>
        private int compareTo(Variant right, bool ignoreCase, int deep = 1)
        {
            if (right == this)
            {
                return 0;
            }
            if (right._vt == 15)
            {
                return Kingdee.BOS.Util.RecursionLimitUtils.Run<int>(ref deep, 100, () => this.compareTo((Variant)right._value, ignoreCase, deep), "Variant.compareTo");
            }
            if (this._vt < 0x200)
            {
                right = right.getVariant();
                // Codes 0 to 6 compare as doubles, so a null left operand counts as 0. If
                // converting the right side raises SyntaxErrorException, the left side sorts first
                // (-1).
                if (this._vt < 7)
                {
                    double value = this.doubleValue();
                    double rightDouble;
                    try
                    {
                        rightDouble = right.doubleValue();
                    }
                    catch (SyntaxErrorException)
                    {
                       
                        return -1;
                    }
                    return ((value > rightDouble) ? 1 : ((value < rightDouble) ? -1 : 0));
                }
                switch (this._vt)
                {
                    // The right side is converted to decimal, and decimal.CompareTo(object)
                    // returns 1 when that conversion gives null.
                    case 10:
                        return ((decimal)this._value).CompareTo(right.toBigDecimal());

                    case 11:
                        {
                            // When text meets a non-string, the comparison is run the other way
                            // round and negated, so the other side's rules decide the order. If
                            // that raises SyntaxErrorException, the text sorts after (1).
                            if (!right._vt.Equals(11))
                            {
                                int rec = 0;
                                try
                                {
                                    rec = -right.compareTo(this, ignoreCase);
                                }
                                catch (SyntaxErrorException e)
                                {
                                    return 1;
                                }
                                return rec;
                            }
                            else
                            {
                                String str = (string)right._value;
                                return ChinaComparator.getInstance().CompareTo(str);
                            }
                        }
                    case 0x12:
                        return this.getVariant().compareTo(right, ignoreCase);

                    // The right side is converted with toDate, so text is parsed and numbers go
                    // through the calendar helpers.
                    case 12:
                        {
                            DateTime? date = right.toDate();
                            return ((DateTime)this._value).CompareTo(date);
                        }
                    case 13:
                        return 0;

                    case 7:
                        {
                            // With ignoreCase, both chars are upper-cased first. A one-character
                            // string on the right compares by its only character.
                            if (ignoreCase)
                            {
                                if (right._vt == 7)
                                {
                                    char ch = char.ToUpper((char)this._value);
                                    char ch2 = char.ToUpper((char)right._value);
                                    return ch.CompareTo(ch2);
                                }
                                if (right._vt == 11 && right.toString().Length == 1)
                                {
                                    char ch = char.ToUpper((char)this._value);
                                    char ch2 = char.ToUpper(((string)right._value)[0]);
                                    return ch.CompareTo(ch2);
                                }
                                return ((char)this._value).CompareTo((char)right._value);
                            }
                            if (right._vt == 7)
                            {
                                return ((char)this._value).CompareTo((char)right._value);
                            }
                            if (right._vt == 11 && right.toString().Length == 1)
                            {
                                return ((char)this._value).CompareTo(((string)right._value)[0]);
                            }
                            return ((char)this._value).CompareTo((char)right._value);
                        }
                    case 8:
                        {
                            // A boolean sorts before any non-boolean (-1). Between booleans, false
                            // sorts before true.
                            if (right.getVt() != 8)
                            {
                                return -1;
                            }
                            bool isTrue = (bool)this._value;
                            bool isRightTrue;
                            try
                            {
                                isRightTrue = right.booleanValue();
                            }
                            catch (Exception non)
                            {
                                isRightTrue = false;
                            }
                            return ((isTrue == isRightTrue) ? 0 : (isTrue ? 1 : -1));
                        }
                    case 9:
                        return ((BigInteger)this._value).CompareTo(right.toBigInteger());

                    case 14:
                        // Currency results are clamped to -1, 0 or 1.
                        int ra = ((decimal)this._value).CompareTo(right.toBigDecimal());
                        if (ra > 0)
                            return 1;
                        if (ra < 0)
                            return -1;
                        return 0;
                    case 15:
                        return ((Variant)this._value).compareTo(right, ignoreCase);

                    case 0x10:
                        // A SyntaxErrorException payload compares itself with the right payload;
                        // any other exception compares its text with the right payload's text.
                        int result = 0;
                        if (this._value is SyntaxErrorException)
                            result = ((SyntaxErrorException)this._value).CompareTo(right._value);
                        else
                            result = ((Exception)this._value).ToString().CompareTo(right._value.ToString());
                        return result;
                        
                    case 0x11:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("未知数据类型，无法比较", "002024030006391", SubSystemType.FORMCTRL, new object[0]));
                        return 0;
                }
            }
            else if (this.isArray() && right.isArray())
            {
                // When both sides are arrays, the length difference decides first. Equal lengths
                // are compared element by element until one differs, so [1,2] against [1,2,3]
                // gives -1 and [1,3] against [1,2] gives a positive value.
                Variant[] values1;
                Variant[] values2;
                int cv;
                values1 = (Variant[])this._value;
                values2 = (Variant[])right._value;

                cv = values1.Length - values2.Length;
                if (cv == 0)
                {
                    for (int j = 0; j < values1.Length; j++)
                    {
                        if ((cv = values1[j].compareTo(values2[j])) != 0)
                        {
                            break;
                        }
                    }
                }

                return cv;
            }
            else
            {
                // Any other non-scalar pair, for example empty (0x2000) against an int (3), is
                // ordered by the difference of their codes.
                int status =  this._vt - right._vt;
                return  status;
            }
            return 0;
        }

        public int compareTo(Variant right)
        {
            return this.compareTo(right, false);
        }

        /// <summary>
        /// A non-Variant argument is wrapped with the object constructor first. A
        /// SyntaxErrorException from the comparison is turned into -1.
        /// </summary>
        public int compareTo(object right)
        {
            if ((right == this))
                return 0;
            Variant v;
            if (!(right is Variant))
            {
                v = new Variant(right);
            }
            else
            {
                v = (Variant)right;
            }
            int result;
            try
            {
                result = this.compareTo(v, false, 1);
            }
            catch (SyntaxErrorException e)
            {
                 result = -1;
            }
            return result;
        }

        public int compareToIgnoreCase(Variant right)
        {
            return this.compareTo(right, true);
        }

        /// <summary>
        /// Equality by code. Nested right values are unwrapped under the same depth bound as
        /// compareTo, and a reference on the right is resolved before comparing scalars.
        /// </summary>
        private bool equals(Variant right, bool ignoreCase, int deep = 1)
        {
            if (right == this)
            {
                return true;
            }
            if (right._vt == 15)
            {
                return Kingdee.BOS.Util.RecursionLimitUtils.Run<bool>(ref deep, 100, () => this.equals((Variant)right._value, ignoreCase, deep), "Variant.equals");
            }
            if (this._vt < 0x200)
            {
                right = right.getVariant();
                // Numeric left codes (0 to 6) compare as doubles against the right side's
                // doubleValue.
                if (this._vt < 7)
                {
                    double d = -1.0;
                    try
                    {
                        d = right.doubleValue();
                    }
                    catch (SyntaxErrorException)
                    {
                       
                    }
                    return (this.doubleValue() == d);
                }
                switch (this._vt)
                {
                    case 10:
                        return ((decimal)this._value).CompareTo(right.toBigDecimal()) == 0;

                    case 11:
                        // Two strings compare by ordinal text, ignoring case only when ignoreCase
                        // is set.
                        if (right._vt == 11)
                        {
                            string right_str = (string)right._value;
                            return ignoreCase ? ((string)this._value).Equals(right_str, StringComparison.OrdinalIgnoreCase) : ((string)this._value).Equals(right_str);
                        }
                        else
                        {
                            Variant this_variant = new Variant();
                            Variant right_value = new Variant();
                            if (right.isNull())
                                return false;
                            // When text meets a non-null, non-string value and both read as
                            // numbers, they compare as numbers. For example, "2" and int 2 become
                            // decimal 2 and int 2, which match through the decimal branch.
                            if (this.isNumeric(this_variant) && right.isNumeric(right_value))
                                return this_variant.equals(right_value);

                            // Otherwise the right side is printed with toString and compared as
                            // text.
                            string right_str = (string)right.toString();
                            return ignoreCase ? ((string)this._value).Equals(right_str, StringComparison.OrdinalIgnoreCase) : ((string)this._value).Equals(right_str);
                        }
                    case 0x12:
                        return this.getVariant().equals(right);

                    case 12:
                        // DateTime.Equals(object) is true only when the right payload is a
                        // DateTime with the same value, so a date never equals text.
                        return ((DateTime)this._value).Equals(right._value);

                    case 13:
                        return ((Calendar)this._value).Equals(right._value);

                    case 7:
                        if (right._vt == 7)
                        {
                            char ch = ignoreCase ? char.ToUpper((char)this._value) : (char)this._value;
                            char ch2 = ignoreCase ? char.ToUpper((char)right._value) : (char)right._value;
                            return ch == ch2;
                        }
                        if (right._vt == 11 && right.ToString().Length == 1)
                        {
                            char ch = ignoreCase ? char.ToUpper((char)this._value) : (char)this._value;
                            char ch2 = ignoreCase ? char.ToUpper(((string)right._value)[0]) : ((string)right._value)[0];
                            return ch == ch2;
                        }
                        return ((char)this._value).Equals(right._value);

                    case 8:
                        // The right side is converted with booleanValue, so any convertible right
                        // side is compared by its truth value.
                        return ((bool)this._value) == right.booleanValue();

                    case 9:
                        return ((BigInteger)this._value).Equals(right.toBigInteger());

                    case 14:
                        // decimal.Equals(object) is true only for a boxed decimal of equal value.
                        return ((decimal)this._value).Equals(right._value);

                    case 15:
                        return ((Variant)this._value).equals(right);

                    case 0x10:
                        return ((SyntaxErrorException)this._value).equals(right._value);

                    case 0x11:
                        return this._value.Equals(right._value);

                    default:
                        return false;
                }
                    
            }
            // Two invalid variants are equal, and an empty variant equals only another empty one.
            if (this._vt == 0x4000 && right._vt == 0x4000)
            {
                return true;
            }
            else if (this._vt == 0x2000)
            {
                return right._vt == 0x2000;
            }
            // Variant arrays are equal when their lengths match and every element pair is equal.
            // Reference elements compare by their holder objects and are not resolved.
            if (((this._value is Variant[]) && (right._value is Variant[])))
            {
                Variant[] values = (Variant[])this._value;
                Variant[] right_values = (Variant[])right._value;
                if (values.Length != right_values.Length)
                {
                    return false;
                }
                for (int i = 0; i < values.Length; i++)
                {
                    Variant item = values[i];
                    Variant right_item = right_values[i];
                    if (item.isReferences())
                    {
                        if (!item._value.Equals(right_item._value))
                        {
                            return false;
                        }
                    }
                    else if (!values[i].equals(right_values[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return this._value.Equals(right._value);
        }

        /// <summary>
        /// Any SyntaxErrorException from the comparison, for example one raised by a conversion,
        /// counts as not equal.
        /// </summary>
        public bool equals(Variant right)
        {
            bool result = false;
            try
            {
                result = this.equals(right, false);
            }
            catch (SyntaxErrorException e)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Errors on either side are copied into result; otherwise result holds the boolean
        /// equality.
        /// </summary>
        public Variant equals(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            result.setBoolean(this.equals(right));
            return result;
        }

        /// <summary>
        /// Non-Variant arguments are wrapped first. Any exception counts as not equal.
        /// </summary>
        public bool equals(object right)
        {
            if (right == this)
                return true;
            bool result = true;
            Variant rightV = null;
            if (right is Variant)
                rightV = (Variant)right;
            else
                rightV = new Variant(right);
            try
            {
                result = this.equals(rightV);
            }
            catch (Exception e)
            {
                result = false;
            }
            return result;
        }

        public bool equalsIgnoreCase(Variant right)
        {
            return this.equals(right, true);
        }

        /// <summary>
        /// lessThan and greaterThan use compareTo(Variant), which does not catch exceptions, unlike
        /// compareTo(object).
        /// </summary>
        public bool lessThan(Variant right)
        {
            return (this.compareTo(right) < 0);
        }

        public Variant lessThan(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            result.setBoolean(this.lessThan(right));
            return result;
        }

        public bool greaterThan(Variant right)
        {
            return (this.compareTo(right) > 0);
        }

        public Variant greaterThan(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            result.setBoolean(this.greaterThan(right));
            return result;
        }

        /// <summary>
        /// notLessThan is the negation of lessThan, so it is true for equal values and for any pair
        /// that compareTo puts at zero or above.
        /// </summary>
        public bool notLessThan(Variant right)
        {
            return !this.lessThan(right);
        }

        public Variant notLessThan(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            result.setBoolean(this.notLessThan(right));
            return result;
        }

        public bool notGreaterThan(Variant right)
        {
            return !this.greaterThan(right);
        }

        public Variant notGreaterThan(Variant right, Variant result)
        {
            if (this.isErrorType(this, right, result))
            {
                return result;
            }
            result.setBoolean(this.notGreaterThan(right));
            return result;
        }

        /// <summary>
        /// Fallback used when no exact table entry matches. Arrays are matched with
        /// IsInstanceOfType, so an array of any class type matches object[] through covariance and
        /// gets 0x211. Other objects get 0x10 for exceptions, dates, calendars, BigIntegers,
        /// decimals and Variants by their codes, and 0x11 for anything else.
        /// </summary>
        private int setTypeAdvanced(object obj, System.Type type)
        {
            this._vt = 0x4000;
            if (type == null)
            {
                type = obj.GetType();
            }

            if (type.IsArray)
            {
                for (int i = 0; i < arrayType.Length; i++)
                {
                    if (arrayType[i].IsInstanceOfType(obj))
                    {
                        this._vt = vt4ArrayType[i];
                        break;
                    }
                }
            }
            else
            {
                if (obj is Exception)
                {
                    this._vt = 0x10;
                }
                else if (obj is DateTime)
                {
                    this._vt = 12;
                }
                else if (obj is Calendar)
                {
                    this._vt = 13;
                }
                else if (obj is BigInteger)
                {
                    this._vt = 9;
                }
                else if (obj is decimal)
                {
                    this._vt = 10;
                }
                else if (obj is Variant)
                {
                    this._vt = 15;
                }
                else
                    this._vt = 0x11;
            }
            return this._vt;
        }

        /// <summary>
        /// Looks for the exact runtime type in the scalar table, then in the array table, and only
        /// then calls setTypeAdvanced. A Variant subclass or an Exception subclass therefore
        /// reaches the fallback. It may still end as 0x4000 when an array type matches nothing.
        /// </summary>
        private int setType(object obj)
        {
            this._vt = 0x4000;
            System.Type type = obj.GetType();
            int n = 0;
            for (; n < dataType.Length; n++)
            {
                if (dataType[n] == type)
                {
                    this._vt = vt4DataType[n];
                    break;
                }
            }
            if (this._vt == 0x4000)
            {
                n = 0;
                for (; n < arrayType.Length; n++)
                {
                    if (arrayType[n] == type)
                    {
                        this._vt = vt4ArrayType[n];
                        break;
                    }
                }
            }
            if (this._vt == 0x4000)
            {
                setTypeAdvanced(obj, type);
            }
            return this._vt;
        }

        /// <summary>
        /// The left operand is checked first, so when both sides are errors, result holds the left
        /// one.
        /// </summary>
        private bool isErrorType(Variant left, Variant right, Variant result)
        {
            return (left.isErrorType(result) || right.isErrorType(result));
        }

        /// <summary>
        /// Copies a direct error, or the error a reference points to, into result. Errors nested
        /// inside arrays are not checked here.
        /// </summary>
        private bool isErrorType(Variant result)
        {
            if (this._vt == 0x10)
            {
                result.setVariant(this);
                return true;
            }
            if (this._vt == 0x12)
            {
                Variant refVar = ((IVarReferences)this._value).getActualValue();
                if (refVar._vt == 0x10)
                {
                    result.setVariant(refVar);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Computed once and cached in _hashCode. A value whose hash is actually 0 is recomputed on
        /// every call, because 0 also means "not computed".
        /// </summary>
        public int hashCode()
        {
            if (this._hashCode == 0)
            {
                if (this._value == null)
                {
                    // With no payload the code itself is the hash, so null gives 0 and empty gives
                    // 0x2000.
                    this._hashCode = this._vt;
                }
                else if (this._value is Variant[])
                {
                    Variant[] values = (Variant[])this._value;
                    int result = 0;
                    int n = 0;
                    while (n < values.Length)
                    {
                        // Variant arrays combine element hashes as 31 × running + element, so [a,
                        // b] gives 31 × hash(a) + hash(b), wrapping on overflow in an unchecked
                        // context.
                        result = (31 * result) + values[n].hashCode();
                        n++;
                    }
                    this._hashCode = result;
                }
                else
                {
                    // Other payloads XOR their own hash with the code; int 5 (code 3) gives 5 ^ 3
                    // = 6, so the same number under different codes usually hashes differently.
                    this._hashCode = this._value.GetHashCode() ^ this._vt;
                }
            }
            return this._hashCode;
        }
    }
}
