/*
 * Holds one value of a formula expression together with a short type code, converts it to other
 * types, and runs the expression operators on it. Values come in through the constructors and
 * setters, which either take a code as given or detect it with SetType from the exact runtime type
 * through the parallel type tables. The conversions switch on the code, unwrap nested VT_VARIANT
 * payloads, parse text through Util, and report codes they cannot convert through ExprErr.goError.
 * Each operator first passes any VT_ERROR operand through to the caller's result holder. Pairs of
 * small numeric codes then go to typed Util overloads, and other scalar codes go to the VarBase
 * handler for that code in vars. Comparison and equality turn mixed operands into one type,
 * reading two numeric texts as numbers, and sit behind IComparable, Equals and the relational
 * methods.
 */
using System;
using Kingdee.BOS.Resource;
using System.Data.SqlTypes;

namespace Kingdee.BOS.SyveDor.Util
{
    /// <summary>
    /// A mutable holder: every setter overwrites both the code and the payload, and each operator
    /// writes into a result that the caller passes in. The one-argument operator forms pass the
    /// receiver itself as that result, so they change the value they are called on.
    /// </summary>
    public class Variant : System.IComparable
    {
        /// <summary>
        /// Scalar codes 0 to 14 are also indexes into vars. The checks `_vt &lt; VT_ARRAY` treat
        /// exactly these codes as scalars, so they must stay contiguous and in the same order as
        /// the handler table.
        /// </summary>
        public const short VT_NULL = 0;
        /// <summary>
        /// Codes 1 to 6 run from the narrowest numeric type to the widest. The operator fast paths
        /// depend on this order when they take the larger of two codes as the case to run.
        /// </summary>
        public const short VT_BYTE = 1;
        public const short VT_SHORT = 2;
        public const short VT_INTEGER = 3;
        public const short VT_LONG = 4;
        public const short VT_FLOAT = 5;
        public const short VT_DOUBLE = 6;
        /// <summary>
        /// VT_CHARACTER is the boundary for the fast paths, the numeric comparison and IsNumber:
        /// codes below it, VT_NULL included, count as plain numbers there.
        /// </summary>
        public const short VT_CHARACTER = 7;
        public const short VT_BOOLEAN = 8;
        public const short VT_BIGDECIMAL = 9;
        public const short VT_STRING = 10;
        public const short VT_DATE = 11;
        public const short VT_VARIANT = 12;
        public const short VT_ERROR = 13;
        public const short VT_OBJECT = 14;
        /// <summary>
        /// A flag bit ORed onto an element code, so an int[] is 0x200 | 3 = 0x203. IsArray tests
        /// only this bit.
        /// </summary>
        public const short VT_ARRAY = 0x200;
        /// <summary>
        /// VT_EMPTY and VT_INVALID lie above VT_ARRAY and do not share its bit, so they fail both
        /// `_vt &lt; VT_ARRAY` and IsArray. They land in the non-array else branches of the
        /// conversions and comparisons.
        /// </summary>
        public const short VT_EMPTY = 0x2000;
        public const short VT_INVALID = 0x4000;
        // Names the operand handlers (Util.cs) and the fill code (Range.cs) use for the same codes.
        public const short TYPE_CHARACTER = VT_CHARACTER;
        public const short TYPE_BOOLEAN = VT_BOOLEAN;
        public const short TYPE_NUMBER = VT_BIGDECIMAL;
        public const short TYPE_STRING = VT_STRING;
        public const short TYPE_DATE = VT_DATE;
        public const short LT_LONG = VT_LONG;
        public const short LT_DECIMAL = VT_BIGDECIMAL;

        /// <summary>
        /// Names printed by GetVtAsString, looked up by the low byte of the code; the array flag is
        /// printed separately.
        /// </summary>
        static String[] vtString =  {
                    "VT_NULL",
                    "VT_BYTE",
                    "VT_SHORT",
                    "VT_INTEGER",
                    "VT_LONG",
                    "VT_FLOAT",
                    "VT_DOUBLE",
                    "VT_CHARACTER",
                    "VT_BOOLEAN",
                    "VT_BIGINTEGER",
                    "VT_BIGDECIMAL",
                    "VT_STRING",
                    "VT_DATE",
                    "VT_VARIANT",
                    "VT_ERROR",
                    "VT_OBJECT",
                    "VT_EMPTY",
                    "VT_INVALD",
                };

         /// <summary>
         /// Either one of the VT_ constants or VT_ARRAY ORed with an element code.
         /// </summary>
         private int _vt;
         /// <summary>
         /// Boxed payload whose runtime type is meant to match _vt. The unboxing casts such as
         /// (int)_value all over this class rely on that pairing, so anyone calling the
         /// two-argument constructor or SetObject(src, vt) has to keep it.
         /// </summary>
         private Object _value;
         /// <summary>
         /// Hash cached by GetHashCode, where zero means not yet computed. No setter resets it.
         /// </summary>
         private int _hashCode;
        /// <summary>
        /// One operator handler per scalar code, indexed directly by _vt, so entry n must serve
        /// code n from VT_NULL through VT_OBJECT. Operators index it only after checking `_vt &lt;
        /// VT_ARRAY`.
        /// </summary>
        static readonly VarBase[] vars =
            {
                new VarNull(), //vt == 0
                new VarByte(), //vt == 1
                new VarShort(), //vt == 2
                new VarInteger(), //vt == 3
                new VarLong(), //vt == 4
                new VarFloat(), //vt == 5
                new VarDouble(), //vt == 6
                new VarCharacter(), //vt == 7
                new VarBoolean(), //vt == 8
                new VarDecimal(), //vt == 9
                new VarString(), //vt == 10
                new VarDate(), //vt == 11
                new VarVariant(), //vt == 12
                new VarError(), //vt == 13
                new VarObject(), //vt == 14

            };

        /// <summary>
        /// Runtime types that SetType recognises; entry i maps to vt4DataType[i], so both arrays
        /// must keep the same length and order. Matching is by exact type, so an ArgumentException
        /// matches neither exception entry and ends up VT_INVALID.
        /// </summary>
        static readonly Type[] dataType =
            {
                typeof(byte),
                typeof(short),
                typeof(int),
                typeof(long),
                typeof(float),
                typeof(double),
                typeof(char),
                typeof(bool),
                typeof(decimal),
                typeof(string),
                typeof(DateTime),
                typeof(Variant),
                typeof(SyntaxErrorException),// Error has this
                typeof(Exception),
                typeof(Object), // Object itself
            };

        /// <summary>
        /// Codes parallel to dataType. Both exception types map to VT_ERROR, and a Variant payload
        /// gives VT_VARIANT, a wrapper that the conversions and comparisons unwrap recursively.
        /// </summary>
        static int[] vt4DataType = { VT_BYTE,
                                 VT_SHORT,
                                 VT_INTEGER,
                                 VT_LONG,
                                 VT_FLOAT,
                                 VT_DOUBLE,
                                 VT_CHARACTER,
                                 VT_BOOLEAN,
                                 VT_BIGDECIMAL,
                                 VT_STRING,
                                 VT_DATE,
                                 VT_VARIANT,
                                 VT_ERROR,
                                 VT_ERROR,
                                 VT_OBJECT
                               };

        /// <summary>
        /// Array types parallel to vt4ArrayType. SetType searches them only after dataType finds no
        /// match, and the first match wins.
        /// </summary>
        static readonly Type[] arrayType =
            {
                typeof(byte[]),
                typeof(short[]),
                typeof(int[]),
                typeof(long[]),
                typeof(float[]),
                typeof(double[]),
                typeof(char[]),
                typeof(bool[]),
                typeof(byte[]), // not supported 
                typeof(decimal[]), // requires conversion
                typeof(string[]), // requires conversion
                typeof(DateTime[]), // requires conversion
                typeof(Variant[]), // requires conversion
                typeof(SyntaxErrorException[]),
                typeof(Exception[]),
                typeof(Object[]), // Object itself
            };

         /// <summary>
         /// Each entry is VT_ARRAY ORed with the element code, so decimal[] at index 9 gives 0x209.
         /// </summary>
         static readonly int[] vt4ArrayType = {VT_ARRAY | VT_BYTE,
                                 VT_ARRAY | VT_SHORT,
                                 VT_ARRAY | VT_INTEGER,
                                 VT_ARRAY | VT_LONG,
                                 VT_ARRAY | VT_FLOAT,
                                 VT_ARRAY | VT_DOUBLE,
                                 VT_ARRAY | VT_CHARACTER,
                                 VT_ARRAY | VT_BOOLEAN,
                                 VT_ARRAY | VT_BIGDECIMAL,
                                 VT_ARRAY | VT_BIGDECIMAL,
                                 VT_ARRAY | VT_STRING,
                                 VT_ARRAY | VT_DATE,
                                 VT_ARRAY | VT_VARIANT,
                                 VT_ARRAY | VT_ERROR,
                                 VT_ARRAY | VT_ERROR,
                                 VT_ARRAY | VT_OBJECT
                               };

        /// <summary>
        /// Shared instances. The operators copy them into results with SetVariant, but calling a
        /// one-argument operator on one of these writes into the shared object itself and changes
        /// it for every user.
        /// </summary>
        public static readonly Variant nullVariant = new Variant(null, VT_NULL);

        /// <summary>
        /// Code 0x2000 with no payload, so IsNull is false and isEmpty is true.
        /// </summary>
        public static readonly Variant emptyVariant = new Variant(null, VT_EMPTY);

        /// <summary>
        /// Built with the code given explicitly, so SetType is not consulted and the exception
        /// payload is tagged VT_ERROR directly.
        /// </summary>
        public static readonly Variant badValueVariant = new Variant(
                new SyntaxErrorException(ExprErr.BadValue), VT_ERROR);

        /// <summary>
        /// Uses the bool constructor, so the code is VT_BOOLEAN without type detection.
        /// </summary>
        public static readonly Variant falseVariant = new Variant(false);

        public static readonly Variant trueVariant = new Variant(true);

        /// <summary>
        /// Carries the same error number as badValueVariant plus an extra argument. It is a
        /// separate instance, so Equals between the two goes to the exception's own Equals.
        /// </summary>
        public static readonly Variant errorVariant = new Variant(
                new SyntaxErrorException(ExprErr.BadValue, "VT_ERROR"), VT_ERROR);

        public static Variant GetBufferedValue(Variant var)
        {
            // Returns the very instance passed in, not a copy, so writing into the returned value
            // changes the caller's variant.
            return var;
        }

        //构造函数

        public Variant()
        {
            // A new variant is VT_EMPTY, not VT_NULL, so IsNull reports false for it.
            _value = null;
            _vt = VT_EMPTY;
        }

        public Variant(Object src)
        {
            // A null reference becomes VT_NULL. Any other object is tagged by SetType from its
            // runtime type, so a boxed 3.5m becomes VT_BIGDECIMAL and a List<int> becomes
            // VT_INVALID. A decimal argument has no dedicated constructor and binds here.
            if (src == null)
            {

                _value = null;
                _vt = VT_NULL;
            }
            else
            {
                SetType(src);
                // When detection fails, _value keeps its default null, so an invalid variant built
                // here carries no payload.
                if (_vt != VT_INVALID)
                {
                    _value = src;
                }
            }
        }

        public Variant(Object src, int vt)
        {
            // Stores the pair as given without checking that the payload matches the code; the
            // static error instances and the operators rely on this to force a code.
            _value = src;
            _vt = vt;
        }

        public Variant(Variant src)
        {
            // Copies the payload reference and the code from src, or gives VT_NULL for a null src.
            SetVariant(src);
        }

        /// <summary>
        /// The typed constructors box the argument with its matching code and skip SetType, so they
        /// can never give VT_INVALID.
        /// </summary>
        public Variant(byte src)
        {
            _value = (byte)src;
            _vt = VT_BYTE;
        }

        public Variant(short src)
        {
            _value = (short)src;
            _vt = VT_SHORT;
        }

        public Variant(int src)
        {
            _value = (int)src;
            _vt = VT_INTEGER;
        }

        public Variant(long src)
        {
            _value = (long)src;
            _vt = VT_LONG;
        }

        public Variant(float src)
        {
            _value = (float)src;
            _vt = VT_FLOAT;
        }

        public Variant(double src)
        {
            _value = (double)src;
            _vt = VT_DOUBLE;
        }

        public Variant(char src)
        {
            _value = (char)src;
            _vt = VT_CHARACTER;
        }

        public Variant(bool src)
        {
            _value = src;
            _vt = VT_BOOLEAN;
        }

        /// <summary>
        /// 设置类变量的函数
        /// </summary>
        /// <param name="src"></param>
        public void SetObject(Object src)
        {
            // Same detection as the Object constructor, but on VT_INVALID the earlier payload
            // stays in _value next to the new VT_INVALID code.
            if (src == null)
            {

                _value = null;
                _vt = VT_NULL;
            }
            else
            {
                SetType(src);
                if (_vt != VT_INVALID)
                {
                    _value = src;
                }
            }
        }

        public void SetEmpty()
        {
            // Clears the payload and marks the value empty. The cached hash is left as it was.
            _value = null;
            _vt = VT_EMPTY;
        }

        public static Variant GetNewEmptyVariant()
        {
            // Gives a fresh instance on every call, unlike the shared emptyVariant, so the caller
            // may write into it.
            return new Variant();
        }

        public static bool IsNull(Variant var)
        {
            // Treats a C# null reference and a VT_NULL variant alike; VT_EMPTY does not count as
            // null.
            return var == null || var.IsNull();
        }

        public void SetObject(Object src, int vt)
        {
            // No check is made that src matches vt; the operators use this to store a decimal
            // quotient as VT_BIGDECIMAL directly.
            _value = src;
            _vt = vt;
        }

        public void SetVariant(Variant src)
        {
            // Copies only the code and the payload reference, never _hashCode. A null src becomes
            // VT_NULL. Copying a variant onto itself leaves it as it was.
            if (src == null)
            {
                _value = null;
                _vt = VT_NULL;
            }
            else
            {
                _value = src._value;
                _vt = src._vt;
            }
        }

        public void SetByte(byte src)
        {
            // Each typed setter overwrites both fields with a matching pair and leaves the cached
            // hash alone.
            _value = src;
            _vt = VT_BYTE;
        }

        public void SetShort(short src)
        {
            _value = src;
            _vt = VT_SHORT;
        }

        public void SetInt(int src)
        {
            _value = src;
            _vt = VT_INTEGER;
        }

        public void SetLong(long src)
        {
            _value = src;
            _vt = VT_LONG;
        }

        public void SetFloat(float src)
        {
            _value = src;
            _vt = VT_FLOAT;
        }

        public void SetDouble(double src)
        {
            _value = src;
            _vt = VT_DOUBLE;
        }

        public void SetDecimal(decimal src)
        {
            // Decimals are always tagged VT_BIGDECIMAL; there is no separate decimal code.
            _value = src;
            _vt = VT_BIGDECIMAL;
        }

        public void SetChar(char src)
        {
            _value = src;
            _vt = VT_CHARACTER;
        }

        public void setBoolean(bool src)
        {
            // Lower-case name; the comparison wrappers use it to store their bool answer.
            _value = src;
            _vt = VT_BOOLEAN;
        }

        //get 方法	
        public Object GetValue()
        {
            // Raw boxed payload. It is null for VT_NULL, VT_EMPTY and an invalid variant made by
            // the constructor.
            return _value;
        }

        /// <summary>
        /// The held value as text: a char array as its characters, no value as an empty text.
        /// </summary>
        public override string ToString()
        {
            if (_value == null)
            {
                return string.Empty;
            }
            char[] chars = _value as char[];
            // Convert.ToString formats with the current culture, so numbers and dates may print
            // differently from one locale to another, and true prints as "True".
            return chars != null ? new string(chars) : Convert.ToString(_value);
        }

        /// <summary>
        /// A new non-virtual member of the same name as object.GetType. It returns the payload's
        /// runtime type rather than typeof(Variant), or null when there is no payload.
        /// </summary>
        public Type GetType()
        {
            if (_value == null)
            {
                return null;
            }
            else
            {
                return _value.GetType();
            }
        }

        public int GetVt()
        {
            return _vt;
        }

        public String GetVtAsString()
        {
            // Empty and invalid are named directly because their codes lie outside the table. Any
            // other code prints the array prefix when the flag is set and then the name for its
            // low byte, so 0x203 prints "VT_ARRAY | VT_INTEGER".
            String str = "";
            if (_vt == VT_INVALID)
            {
                return "VT_INVALID";
            }
            else if (_vt == VT_EMPTY)
            {
                return "VT_EMPTY";
            }
            else
            {
                if (IsArray())
                {
                    str += "VT_ARRAY | ";
                }
                str += vtString[_vt & 0xFF];
                return str;
            }
        }

        public bool IsNull()
        {
            // True only for the VT_NULL code; an empty or invalid variant is not null.
            return _vt == VT_NULL;
        }

        public bool isEmpty()
        {
            return _vt == VT_EMPTY;
        }

        public bool IsInvalid()
        {
            return _vt == VT_INVALID;
        }

        public bool IsError()
        {
            return _vt == VT_ERROR;
        }

        public bool IsCircleError()
        {
            // Gives the same answer as IsError: true only for the VT_ERROR code.
            if (_vt == VT_ERROR)
            {
                return true;
            }
            return false;
        }

        public bool IsNumber()
        {
            // Codes 0 to 6 and VT_BIGDECIMAL count as numbers, so VT_NULL does and characters and
            // booleans do not. Text never counts here; see IsNumeric.
            return (_vt < VT_CHARACTER && _vt >= VT_NULL) || _vt == VT_BIGDECIMAL;
        }

        public bool IsDate()
        {
            return _vt == VT_DATE;
        }

        public bool IsString()
        {
            return _vt == VT_STRING;
        }

        public bool IsNumeric()
        {
            // Text counts when Util.StringToNumber does not throw; the parsed value is thrown
            // away. A nested VT_VARIANT is unwrapped, and dates, booleans, arrays, empty and
            // invalid give false.
            if(IsNumber()) return true;
            if(_vt == VT_STRING)
            {
                try{
                    Util.StringToNumber((String)_value);
                }catch(Exception)
                {
                    return false;
                }
                return true;
            }
            if(_vt == VT_VARIANT)
            {
                return ((Variant)_value).IsNumeric();
            }
            return false;
        }

        /// <summary>
        /// 这个函数用于获取字符串数值对应的数值部分。如果变量本身就是数值，则直接保存该数值。
        /// </summary>
        /// <returns></returns>
        public bool IsNumeric(Variant result)
        {
            // Fills result with the numeric form that the text comparisons use. VT_NULL becomes
            // decimal 0 as VT_BIGDECIMAL, other numbers are copied unchanged, and parseable text
            // becomes its decimal. When parsing fails the method returns false and result is never
            // written.
            if(IsNumber())
            {
                if(_vt == VT_NULL)
                {
                    // Passes through SetObject(Object), so the boxed zero is detected as
                    // VT_BIGDECIMAL.
                    result.SetObject((decimal)0);
                }
                else
                {
                    result.SetVariant(this);
                }
                return true;
            }
            if(_vt == VT_STRING)
            {
                try
                {
                    decimal number = Util.StringToNumber((String)_value);
                    result.SetObject(number);
                }catch(Exception)
                {
                    return false;
                }
                return true;
            }
            if(_vt == VT_VARIANT)
            {
                return ((Variant)_value).IsNumeric(result);
            }
            return false;
        }

        public bool IsArray()
        {
            return (_vt & VT_ARRAY) != 0;
        }

        public byte ByteValue()
        {
            // Every narrowing accessor goes through ToDecimal, so text and booleans convert as
            // well. Decimal.ToByte and its siblings cut toward zero and throw OverflowException
            // when out of range: 2.7 gives 2, and 300 throws for a byte.
            return Decimal.ToByte(ToDecimal());
        }

        public short ShortValue()
        {
            return Decimal.ToInt16(ToDecimal());
        }

        public int IntValue()
        {
            return Decimal.ToInt32(ToDecimal());
        }

        public long LongValue()
        {
            return Decimal.ToInt64(ToDecimal());
        }

        public float FloatValue()
        {
            // The float and double accessors also pass through decimal. A double that does not fit
            // a decimal, NaN or infinity therefore fails inside ToDecimal; it is not passed
            // through unchanged.
            return Decimal.ToSingle(ToDecimal());
        }

        public double DoubleValue()
        {
            return Decimal.ToDouble(ToDecimal());
        }

        public char CharValue()
        {
            // The scalar codes convert here. The integer casts run unchecked, so 65 gives 'A' and
            // higher bits are dropped. Decimals go through Decimal.ToInt16 first, so values above
            // 32767 throw OverflowException.
            if (_vt < VT_ARRAY)
            {
                switch (_vt)
                {
                    case VT_BYTE: return (char)((byte)_value);
                    case VT_SHORT: return (char)((short)_value);
                    case VT_INTEGER: return (char)((int)_value);
                    case VT_LONG: return (char)((long)_value);
                    case VT_FLOAT: return (char)((float)_value);
                    case VT_DOUBLE: return (char)((double)_value);
                    case VT_CHARACTER: return (char)_value;
                    case VT_BOOLEAN: bool b = (bool)_value; return Util.BooleanToChar(b);
                    case VT_BIGDECIMAL: return (char)Decimal.ToInt16((decimal)_value);
                    case VT_STRING:
                        // Only a text of exactly one character converts: "x" gives 'x', while an
                        // empty text or a longer one is reported.
                        if (((string)_value).Length == 1)
                            return ((string)_value)[0];
                        else
                        {
                            ExprErr.goError(ExprErr.BadValue,
                                     ResManager.LoadKDString("String数据类型无法转换为char类型", "002410030020929", SubSystemType.EAS, new object[0]));
                            return '\0';
                        }
                    case VT_DATE:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("Date数据类型无法转换为char类型", "002410030020930", SubSystemType.EAS, new object[0]));
                        return '\0';
                    // Unwraps the nested variant and converts its payload with the same rules.
                    case VT_VARIANT: return ((Variant)_value).CharValue();
                    case VT_ERROR:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("VT_ERROR数据类型无法转换为char类型", "002410030020931", SubSystemType.EAS, new object[0]));
                        return '\0';
                    case VT_OBJECT:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("未知数据类型，无法转换为char类型", "002410030020932", SubSystemType.EAS, new object[0]));
                        return '\0';
                    // VT_NULL and any scalar code without a case give '\0' with no report.
                    case VT_NULL://none
                    default: return '\0';
                }
            }
            // Arrays, empty and invalid variants are reported and then fall through to the '\0' at
            // the end.
            if (IsArray())
            {
                ExprErr.goError(ExprErr.BadValue,
                		ResManager.LoadKDString("数组类型无法转换为char类型", "002410030020933", SubSystemType.EAS, new object[0]));
            }
            else
            {
                switch (_vt)
                {
                    case VT_EMPTY:
                        ExprErr
                                .goError(ExprErr.BadValue,
                                         ResManager.LoadKDString("emptyVariant无法转换为char类型", "002410030020934", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_INVALID:
                        ExprErr
                                .goError(ExprErr.BadValue,
                                		ResManager.LoadKDString("invalidVariant无法转换为char类型", "002410030020935", SubSystemType.EAS, new object[0]));
                        break;
                    default:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("未知数据类型，无法转换为char类型", "002410030020932", SubSystemType.EAS, new object[0]));
                        break;
                }
            }
            return '\0';
        }

        public bool BooleanValue()
        {
            // Same as ToBoolean.
            return ToBoolean();
        }

        public bool ToBoolean()
        {
            // Only VT_NULL, booleans, text, nested variants and decimals convert. Integer, float,
            // double, character and date codes break out of the switch to the shared report, so
            // int 1 is reported rather than read as true.
            if (_vt < VT_ARRAY)
            {
                switch (_vt)
                {
                    case VT_NULL: return false;
                    case VT_BYTE:
                    case VT_SHORT:
                    case VT_INTEGER:
                    case VT_LONG:
                    case VT_FLOAT:
                    case VT_DOUBLE:
                    case VT_CHARACTER:
                        break;
                    case VT_BOOLEAN:
                        return (bool)_value;
                    case VT_STRING:
                        return Util.StringToBoolean((String)_value);
                    case VT_DATE:
                        break;
                    case VT_VARIANT:
                        return ((Variant)_value).ToBoolean();
                    case VT_BIGDECIMAL:
                        {
                            // Compares the decimal through double, so 0.0m gives false and 0.5m
                            // gives true.
                            if(Decimal.ToDouble((decimal)_value) == 0.0)
                                return false;
                            else
                                return true;
                        }
                    default:
                        break;
                }

                // The single report for every scalar code that broke out of the switch above.
                ExprErr.goError(ExprErr.BadValue,
                		ResManager.LoadKDString("Character数据类型无法转换为Boolean类型", "002410030020936", SubSystemType.EAS, new object[0]));
                return false;
            }
            // Arrays, empty and invalid variants are reported and then fall through to the false
            // at the end.
            if (IsArray())
            {
                ExprErr.goError(ExprErr.BadValue,
                		ResManager.LoadKDString("数组类型无法转换为Calendar类型", "002410030020937", SubSystemType.EAS, new object[0]));
            }
            else
            {
                switch (_vt)
                {
                    case VT_EMPTY:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("emptyVariant无法转换为Calendar类型", "002410030020938", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_INVALID:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("invalidVariant无法转换为Calendar类型", "002410030020939", SubSystemType.EAS, new object[0]));
                        break;
                    default:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("未知数据类型，无法转换为Calendar类型", "002410030020940", SubSystemType.EAS, new object[0]));
                        break;
                }
            }
            return false;
        }


        public Decimal ToDecimal()
        {
            // Each scalar code has its own conversion. Text is parsed by Util.StringToNumber,
            // whose exceptions pass straight to the caller. A character gives its code point, so
            // 'A' gives 65. A boolean goes through Util.BooleanToInt.
            if (_vt < VT_ARRAY)
            {
                switch (_vt)
                {
                    case VT_BYTE: return new decimal((int)(byte)_value);
                    case VT_SHORT: return new decimal((int)(short)_value);
                    // Convert.ToDecimal on a boxed int gives the same exact value as the
                    // constructors used for the other integer codes.
                    case VT_INTEGER: return Convert.ToDecimal(_value);
                    case VT_LONG: return new decimal((long)_value);
                    // The decimal constructors for float and double throw OverflowException for
                    // NaN, infinities and magnitudes beyond decimal range.
                    case VT_FLOAT: return new decimal((float)_value);
                    case VT_DOUBLE: return new decimal((double)_value);
                    case VT_CHARACTER: return new decimal((int)(char)_value);
                    case VT_BOOLEAN: bool b = (bool)_value; return new decimal(Util.BooleanToInt(b));
                    case VT_BIGDECIMAL: return (decimal)_value;
                    case VT_STRING:
                        decimal d = Util.StringToNumber((String)_value);
                        return d;
                    case VT_VARIANT:
                        return ((Variant)_value).ToDecimal();
                    case VT_ERROR:
                        ExprErr.goError(ExprErr.BadValue,
                        	        ResManager.LoadKDString("VT_ERROR数据类型无法转换为BigDecimal类型", "002410030020941", SubSystemType.EAS, new object[0]));
                        return new decimal();
                    case VT_OBJECT:
                        ExprErr.goError(ExprErr.BadValue,
                        	        ResManager.LoadKDString("未知数据类型，无法转换为BigDecimal类型", "002410030020942", SubSystemType.EAS, new object[0]));
                        return new decimal();
                    // VT_NULL, VT_DATE and any other scalar code without a case return zero
                    // without a report.
                    case VT_NULL://none:
                    default://none
                    {
                        return new decimal();
                    }
                }
            }
            else
            {
                // The non-scalar path only picks the message text, then reports once and returns
                // zero.
                string text = "";
                if (IsArray())
                {
                    text = ResManager.LoadKDString("数组类型无法转换为BigDecimal类型", "002410030020943", SubSystemType.EAS, new object[0]);
                }
                else
                {
                    switch (_vt)
                    {
                        case VT_EMPTY://None
                            {
                                text = ResManager.LoadKDString("emptyVariant无法转换为BigDecimal类型", "002410030020944", SubSystemType.EAS, new object[0]);
                                break;
                            }
                        case VT_INVALID://none
                            {
                                text = ResManager.LoadKDString("invalidVariant无法转换为BigDecimal类型", "002410030020945", SubSystemType.EAS, new object[0]);
                                break;
                            }
                        default:
                            {
                                text = ResManager.LoadKDString("未知数据类型，无法转换为BigDecimal类型", "002410030020942", SubSystemType.EAS, new object[0]);
                                break;
                            }
                    }
                }
                ExprErr.goError(ExprErr.BadValue, text);
                return new decimal();
            }
        }

        public double ToDouble()
        {
            if (_vt < VT_ARRAY)
            {
                switch (_vt)
                {
                    case VT_BYTE:
                    case VT_SHORT:
                    case VT_INTEGER:
                    case VT_LONG:
                    case VT_FLOAT:
                    case VT_DOUBLE: return Convert.ToDouble(_value);
                    // Gives the character's code point as a double, so 'A' gives 65.0.
                    case VT_CHARACTER: return (char)_value;
                    case VT_BOOLEAN: bool b = (bool)_value; return Util.BooleanToInt(b);
                    case VT_BIGDECIMAL: return Decimal.ToDouble((decimal)_value);
                    case VT_STRING:
                        // Text is parsed as a decimal first and then narrowed to double.
                        decimal d = Util.StringToNumber((String)_value);
                        return Decimal.ToDouble(d);
                    case VT_VARIANT:
                        return ((Variant)_value).ToDouble();
                    case VT_ERROR:
                        ExprErr.goError(ExprErr.BadValue,
                        	        ResManager.LoadKDString("VT_ERROR数据类型无法转换为BigDecimal类型", "002410030020941", SubSystemType.EAS, new object[0]));
                        return 0.0;
                    case VT_OBJECT:
                        ExprErr.goError(ExprErr.BadValue,
                        	        ResManager.LoadKDString("未知数据类型，无法转换为BigDecimal类型", "002410030020942", SubSystemType.EAS, new object[0]));
                        return 0.0;
                    // VT_NULL, VT_DATE and any scalar code without a case give 0.0 silently.
                    case VT_NULL://none:
                    default://none
                    {
                        return 0.0;
                    }
                }
            }
            else
            {
                // Builds a single message for arrays, empty or invalid, reports it, then returns
                // 0.0.
                string text = "";
                if (IsArray())
                {
                    text = ResManager.LoadKDString("数组类型无法转换为BigDecimal类型", "002410030020943", SubSystemType.EAS, new object[0]);
                }
                else
                {
                    switch (_vt)
                    {
                        case VT_EMPTY://None
                            {
                            	text = ResManager.LoadKDString("emptyVariant无法转换为BigDecimal类型", "002410030020944", SubSystemType.EAS, new object[0]);
                                break;
                            }
                        case VT_INVALID://none
                            {
                                text = ResManager.LoadKDString("invalidVariant无法转换为BigDecimal类型", "002410030020945", SubSystemType.EAS, new object[0]);
                                break;
                            }
                        default:
                            {
                                text = ResManager.LoadKDString("未知数据类型，无法转换为BigDecimal类型", "002410030020942", SubSystemType.EAS, new object[0]);
                                break;
                            }
                    }
                }
                ExprErr.goError(ExprErr.BadValue, text);
                return 0.0;
            }
        }
        public DateTime ToDateTime()
        {
            // Only text read by Util.StringToDate, dates and nested variants give a real value.
            // Characters, booleans, errors and objects are reported. VT_NULL and every numeric
            // code have no case and silently return default(DateTime), which is DateTime.MinValue.
            DateTime dt = new DateTime();
            if (_vt < VT_ARRAY)
            {
                switch (_vt)
                {
                    case VT_CHARACTER:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("Character数据类型无法转换为Date类型", "002410030020946", SubSystemType.EAS, new object[0]));
                        return dt;
                    case VT_BOOLEAN:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("Boolean数据类型无法转换为Date类型", "002410030020947", SubSystemType.EAS, new object[0]));
                        return dt;
                    case VT_STRING:
                        return Util.StringToDate((String)_value);
                    case VT_DATE:
                        return (DateTime)_value;
                    case VT_VARIANT:
                        return ((Variant)_value).ToDateTime();
                    case VT_ERROR:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("VT_ERROR数据类型无法转换为Date类型", "002410030020948", SubSystemType.EAS, new object[0]));
                        return dt;
                    case VT_OBJECT:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("未知数据类型，无法转换为Date类型", "002410030020949", SubSystemType.EAS, new object[0]));
                        return dt;
                    case VT_NULL://none:
                    default://none
                    {
                        return dt;
                    }
                }
            }
            else
            {
                // Non-scalar codes are reported, then fall through to return the default value.
                if (IsArray())
                {
                    ExprErr.goError(ExprErr.BadValue,
                    	     ResManager.LoadKDString("数组类型无法转换为short类型", "002410030020950", SubSystemType.EAS, new object[0]));
                }
                else
                {
                    switch (_vt)
                    {
                        case VT_EMPTY:
                            ExprErr
                                    .goError(ExprErr.BadValue,
                                    	             ResManager.LoadKDString("emptyVariant无法转换为short类型", "002410030020951", SubSystemType.EAS, new object[0]));
                            break;
                        case VT_INVALID:
                            ExprErr.goError(ExprErr.BadValue,
                            	             ResManager.LoadKDString("invalidVariant无法转换为short类型", "002410030020952", SubSystemType.EAS, new object[0]));
                            break;
                        default:
                            ExprErr.goError(ExprErr.BadValue,
                            	             ResManager.LoadKDString("未知数据类型，无法转换为short类型", "002410030020953", SubSystemType.EAS, new object[0]));
                            break;
                    }
                }
            }
            return dt;
        }

        public byte[] ToByteArray()
        {
            return null;
        }

        public char[] ToCharArray()
        {
            // VT_ARRAY + VT_CHARACTER is 0x207, the same as the ORed form, because the flag and
            // the code share no bits. The stored array itself is returned, not a copy, so edits to
            // it show in the variant.
            if (_vt == VT_ARRAY + VT_CHARACTER)
            {
                return (char[])_value;
            }
            else if (_vt == VT_NULL)
            {
                // Any code other than a char array or null goes through ToString, so int 42 gives
                // {'4','2'} and an empty variant gives a zero-length array.
                return null;
            }
            else
            {
                return ToString().ToCharArray();
            }
        }

        public Variant Add(Variant right, Variant result)
        {
            // An error on either side is copied into result and returned unchanged before any type
            // logic runs.
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            if (_vt < VT_ARRAY)
            {
                // Fast path: a left code from 1 to 6 with a right code below VT_CHARACTER uses the
                // typed Util.Add for the larger of the two codes.
                if (_vt > VT_NULL && _vt < VT_CHARACTER && right._vt < VT_CHARACTER)
                {
                    // Picks the larger code, so codes 2 and 4 run the long case and equal codes
                    // run their own case.
                    int vt = right._vt > _vt ? right._vt : _vt;
                    switch (vt)
                    {
                        case VT_BYTE:
                            Util.Add((byte)_value, (byte)right._value, result);
                            break;
                        case VT_SHORT:
                            Util.Add((short)_value, (short)right._value, result);
                            break;
                        case VT_INTEGER:
                            Util.Add((int)_value, (int)right._value, result);
                            break;
                        case VT_LONG:
                            Util.Add((long)_value, (long)right._value, result);
                            break;
                        case VT_FLOAT:
                            Util.Add((float)_value, (float)right._value, result);
                            break;
                        case VT_DOUBLE:
                            Util.Add((double)_value, (double)right._value, result);
                            break;
                        default:
                            return nullVariant;
                    }
                }
                else if (_vt >= right._vt)
                {
                    // When the left code is at least as large, for example text with an int, the
                    // left operand's handler runs with the operands in written order.
                    vars[_vt].Add(this, right, result);
                }
                else if (right._vt == VT_STRING)
                {
                    // Text is joined in written order, so the text handler gets the operands
                    // unswapped.
                    vars[VT_STRING].Add(this, right, result);
                }
                else
                {
                    // Otherwise the handler of the higher right code runs with the operands
                    // swapped, so int plus decimal reaches the decimal handler with the decimal
                    // first.
                    vars[right._vt].Add(right, this, result);
                }
            }
            // A non-scalar left operand that is not an error leaves result as it was passed in.
            return result;
        }
        public Variant Add(Variant right)
        {
            // The receiver is the result, so this overwrites it with the sum.
            return Add(right, this);
        }

        public Variant Subtract(Variant right, Variant result)
        {
            // Error operands pass through first, as in Add.
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            if (_vt < VT_ARRAY)
            {
                // Same typed fast path as Add, with the larger code choosing the Util.Subtract
                // overload.
                if (_vt > VT_NULL && _vt < VT_CHARACTER && right._vt < VT_CHARACTER)
                {
                    int vt = right._vt > _vt ? right._vt : _vt;
                    switch (vt)
                    {
                        case VT_BYTE:
                            Util.Subtract((byte)_value, (byte)right._value, result);
                            break;
                        case VT_SHORT:
                            Util.Subtract((short)_value, (short)right._value, result);
                            break;
                        case VT_INTEGER:
                            Util.Subtract((int)_value, (int)right._value, result);
                            break;
                        case VT_LONG:
                            Util.Subtract((long)_value, (long)right._value, result);
                            break;
                        case VT_FLOAT:
                            Util.Subtract((float)_value, (float)right._value, result);
                            break;
                        case VT_DOUBLE:
                            Util.Subtract((double)_value, (double)right._value, result);
                            break;
                        default:
                            return nullVariant;
                    }
                }
                else
                {
                    // Unlike Add and Multiply, this never swaps. The left operand's handler always
                    // runs in written order, which subtraction depends on, so int minus decimal
                    // runs the int handler.
                    vars[_vt].Subtract(this, right, result);
                }
            }
            return result;
        }
        public Variant Subtract(Variant right)
        {
            // Writes the difference into the receiver.
            return Subtract(right, this);
        }

        public Variant Multiply(Variant right, Variant result)
        {
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            if (_vt < VT_ARRAY)
            {
                // Same fast path as Add, through the typed Util.Multiply overloads.
                if (_vt > VT_NULL && _vt < VT_CHARACTER && right._vt < VT_CHARACTER)
                {
                    int vt = right._vt > _vt ? right._vt : _vt;
                    switch (vt)
                    {
                        case VT_BYTE:
                            Util.Multiply((byte)_value, (byte)right._value, result);
                            break;
                        case VT_SHORT:
                            Util.Multiply((short)_value, (short)right._value, result);
                            break;
                        case VT_INTEGER:
                            Util.Multiply((int)_value, (int)right._value, result);
                            break;
                        case VT_LONG:
                            Util.Multiply((long)_value, (long)right._value, result);
                            break;
                        case VT_FLOAT:
                            Util.Multiply((float)_value, (float)right._value, result);
                            break;
                        case VT_DOUBLE:
                            Util.Multiply((double)_value, (double)right._value, result);
                            break;
                        default:
                            return nullVariant;
                    }
                }
                else if (_vt >= right._vt)
                {
                    vars[_vt].Multiply(this, right, result);
                }
                else
                {
                    // A left operand with the lower code is swapped, so the handler of the higher
                    // code runs. Unlike Add, text gets no exception here.
                    vars[right._vt].Multiply(right, this, result);
                }
            }
            return result;
        }
        public Variant Multiply(Variant right)
        {
            // Writes the product into the receiver.
            return Multiply(right, this);
        }

        public Variant Divide(Variant right, Variant result)
        {
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            if (_vt < VT_ARRAY)
            {
                // Every left code from byte through boolean, and text, divides in decimal. Both
                // sides go through ToDecimal and the quotient is stored as VT_BIGDECIMAL, so int 7
                // divided by int 2 gives 3.5, not 3.
                if ((_vt > VT_NULL && _vt < VT_BIGDECIMAL) || _vt == VT_STRING)
                {
                    // The divisor is converted first, so a right operand that cannot be parsed or
                    // converted fails before the zero test.
                    decimal rn = right.ToDecimal();
                    // Check for divide by 0
                    if (rn == 0)
                    {
                        // A zero divisor is reported as division by zero, and result keeps
                        // whatever it held before.
                        ExprErr.goError(ExprErr.Div0, null);
                    }
                    else
                    {
                        result.SetObject(Decimal.Divide(this.ToDecimal(), rn), VT_BIGDECIMAL);
                    }
                }
                else
                {
                    // VT_NULL, decimal, date, variant, error and object left operands go to their
                    // own handlers.
                    vars[_vt].Divide(this, right, result);
                }
            }
            return result;
        }
        public Variant Divide(Variant right)
        {
            return Divide(right, this);
        }

        public Variant Negate(Variant result)
        {
            // Only the left operand can carry an error here, so the two-argument check is used.
            if (IsErrorType(this, result))
            {
                return result;
            }
            if (_vt < VT_ARRAY)
            {
                switch (_vt)
                {
                    case VT_BYTE:
                        // Byte negation wraps in unchecked arithmetic: 5 gives 251 and stays
                        // VT_BYTE.
                        result.SetByte((byte)(-(byte)_value));
                        break;
                    case VT_SHORT:
                        result.SetShort((short)(-(short)_value));
                        break;
                    case VT_INTEGER:
                        result.SetInt(-(int)_value);
                        break;
                    case VT_LONG:
                        result.SetLong(-(long)_value);
                        break;
                    case VT_FLOAT:
                        result.SetFloat(-(float)_value);
                        break;
                    case VT_DOUBLE:
                        result.SetDouble(-(double)_value);
                        break;
                    case VT_CHARACTER:
                        // A character is negated as its code point and becomes an int, so 'A'
                        // gives -65.
                        result.SetInt(-(char)_value);
                        break;
                    case VT_BOOLEAN:
                        // Negating a boolean flips it.
                        result.setBoolean(((bool)_value) ? false : true);
                        break;
                    case VT_BIGDECIMAL:
                        result.SetObject(Decimal.Negate((decimal)_value), VT_BIGDECIMAL);
                        break;
                    case VT_STRING:
                        // Text is parsed to a decimal, which the Object constructor tags
                        // VT_BIGDECIMAL, and then negated through the decimal case.
                        Variant vttmp = new Variant(Util.StringToNumber((String)_value));
                        vttmp.Negate(result);
                        break;
                    case VT_DATE:
                        // Dates are copied unchanged.
                        result.SetVariant(this);
                        break;
                    case VT_VARIANT:
                        ((Variant)_value).Negate(result);
                        break;//None
                    case VT_ERROR:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002410030020954", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_OBJECT:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("未知数据类型, 无法执行运算", "002410030020955", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_NULL:
                    default:
                        // VT_NULL and any code without a case produce null.
                        result.SetVariant(nullVariant);
                        break;
                }
            }
            return result;
        }
        public Variant Negate()
        {
            return Negate(this);
        }

        public Variant Mod(Variant right, Variant result)
        {
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            // A null divisor is reported as division by zero before dispatch.
            if (right._vt == VT_NULL)
            {
                ExprErr.goError(ExprErr.Div0, null);//None
            }
            if (_vt < VT_ARRAY)
            {
                // Both codes must be between 1 and 6, so a VT_NULL right operand never reaches the
                // typed Util.Mod.
                if (_vt > VT_NULL && _vt < VT_CHARACTER && right._vt > VT_NULL
                        && right._vt < VT_CHARACTER)
                {
                    // The larger code chooses the overload, so codes 3 and 6 run the double case.
                    int vt = right._vt > _vt ? right._vt : _vt;
                    switch (vt)
                    {
                        case VT_BYTE:
                            Util.Mod((byte)_value, (byte)right._value, result);
                            break;
                        case VT_SHORT:
                            Util.Mod((short)_value, (short)right._value, result);
                            break;
                        case VT_INTEGER:
                            Util.Mod((int)_value, (int)right._value, result);
                            break;
                        case VT_LONG:
                            Util.Mod((long)_value, (long)right._value, result);
                            break;
                        case VT_FLOAT:
                            Util.Mod((float)_value, (float)right._value, result);
                            break;
                        case VT_DOUBLE:
                            Util.Mod((double)_value, (double)right._value, result);
                            break;
                        default:
                            return nullVariant;
                    }
                }
                else
                {
                    // All other scalar pairs go to the left operand's handler in written order.
                    vars[_vt].Mod(this, right, result);
                }
            }
            return result;
        }


        public Variant Mod(Variant right)
        {
            return Mod(right, this);
        }

        public Variant Pow(Variant right, Variant result)
        {
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            // Both sides go through DoubleValue, that is through ToDecimal and then to double, so
            // text is parsed and null counts as 0. The result is always VT_DOUBLE: 2 and 10 give
            // 1024.0, and null raised to 2 gives 0.0.
            result.SetDouble(Math.Pow(DoubleValue(), (right.DoubleValue())));
            return result;
        }
        public Variant Pow(Variant right)
        {
            return Pow(right, this);
        }

        public Variant Abs(Variant result)
        {
            // Error values are copied into result up front, before any conversion.
            if (_vt == VT_ERROR)
            {
                result.SetVariant(this);
                return result;
            }

            if (_vt < VT_ARRAY)
            {
                switch (_vt)
                {
                    case VT_BYTE:
                        // Byte and short values come back as int, so short -5 gives int 5.
                        // Math.Abs throws OverflowException for the minimum short, int or long
                        // value.
                        result.SetInt(Math.Abs((byte)_value));
                        break;
                    case VT_SHORT:
                        result.SetInt(Math.Abs((short)_value));
                        break;
                    case VT_INTEGER:
                        result.SetInt(Math.Abs((int)_value));
                        break;
                    case VT_LONG:
                        result.SetLong(Math.Abs((long)_value));
                        break;
                    case VT_FLOAT:
                        result.SetFloat(Math.Abs((float)_value));
                        break;
                    case VT_DOUBLE:
                        result.SetDouble(Math.Abs((double)_value));
                        break;
                    case VT_CHARACTER:
                        // Characters, booleans and dates are copied unchanged.
                        result.SetVariant(this);
                        break;
                    case VT_BOOLEAN:
                        result.SetVariant(this);
                        break;
                    case VT_BIGDECIMAL:
                        // Decimals keep their type and exact value.
                        result.SetObject(Math.Abs((decimal)_value), VT_BIGDECIMAL);
                        break;
                    case VT_STRING:
                        // Text is parsed to a decimal and then takes the decimal case.
                        Variant vttmp = new Variant(Util.StringToNumber((String)_value));
                        vttmp.Abs(result);
                        break;
                    case VT_DATE:
                        result.SetVariant(this);
                        break;
                    case VT_VARIANT:
                        ((Variant)_value).Abs(result);
                        break;//None
                    case VT_ERROR:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002410030020954", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_OBJECT:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("未知数据类型, 无法执行运算", "002410030020955", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_NULL:
                    default:
                        result.SetVariant(nullVariant);
                        break;
                }
            }
            return result;
        }
        public Variant Abs()
        {
            return Abs(this);
        }

        

        public Variant Fix(Variant result)
        {
            // Integer codes are copied with their own code. Float and double values move toward
            // zero, and a float comes back as VT_DOUBLE.
            if (IsErrorType(this, result))
            {
                return result;
            }
            if (_vt < VT_ARRAY)
            {
                switch (_vt)
                {
                    case VT_BYTE:
                        result.SetByte((byte)_value);
                        break;
                    case VT_SHORT:
                        result.SetShort((short)_value);
                        break;
                    case VT_INTEGER:
                        result.SetInt((int)_value);
                        break;
                    case VT_LONG:
                        result.SetLong((long)_value);
                        break;
                    case VT_FLOAT:
                        float fl = (float)_value;
                        // A negative value is raised by one before Math.Floor, so -2.5 becomes
                        // -1.5 and floors to -2, while 2.7 floors to 2.
                        if (fl < 0)
                            fl++;
                        result.SetDouble(Math.Floor(fl));
                        break;
                    case VT_DOUBLE:
                        double dou = (double)_value;
                        if (dou < 0)
                            dou++;
                        result.SetDouble(Math.Floor(dou));
                        break;
                    case VT_CHARACTER:
                        // Characters, booleans and dates are copied unchanged.
                        result.SetVariant(this);
                        break;
                    case VT_BOOLEAN:
                        result.SetVariant(this);
                        break;
                    case VT_DATE:
                        result.SetVariant(this);
                        break;
                    case VT_VARIANT:
                        ((Variant)_value).Fix(result);
                        break;//None
                    case VT_ERROR:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002410030020954", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_OBJECT:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("未知数据类型, 无法执行运算", "002410030020955", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_NULL:
                    default:
                        result.SetVariant(nullVariant);
                        break;
                }
            }
            return result;
        }
        public Variant Fix()
        {
            return Fix(this);
        }

        /// <summary>
        /// Differs from Fix: float and double are floored with no adjustment, so -2.5 gives -3 and
        /// 2.7 gives 2. Float results come back as VT_DOUBLE.
        /// </summary>
        public Variant IntPart(Variant result)
        {
            if (IsErrorType(this, result))
            {
                return result;
            }
            if (_vt < VT_ARRAY)
            {
                switch (_vt)
                {
                    case VT_BYTE:
                        result.SetByte((byte)_value);
                        break;
                    case VT_SHORT:
                        result.SetShort((short)_value);
                        break;
                    case VT_INTEGER:
                        result.SetInt((int)_value);
                        break;
                    case VT_LONG:
                        result.SetLong((long)_value);
                        break;
                    case VT_FLOAT:
                        float fl = (float)_value;
                        result.SetDouble(Math.Floor(fl));
                        break;
                    case VT_DOUBLE:
                        double dou = (double)_value;
                        result.SetDouble(Math.Floor(dou));
                        break;
                    case VT_CHARACTER:
                        result.SetVariant(this);
                        break;
                    case VT_BOOLEAN:
                        result.SetVariant(this);
                        break;
                    case VT_DATE:
                        result.SetVariant(this);
                        break;
                    case VT_VARIANT:
                        ((Variant)_value).IntPart(result);
                        break;//None
                    case VT_ERROR:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002410030020954", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_OBJECT:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("未知数据类型, 无法执行运算", "002410030020955", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_NULL:
                    default:
                        result.SetVariant(nullVariant);
                        break;
                }
            }
            return result;
        }
        public Variant IntPart()
        {
            return IntPart(this);
        }


        /// <summary>
        /// 将类变量里保存的值按照decimals指定的小数位数，四舍五入它的值
        /// </summary>
        /// <param name="decimals"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public Variant Round(int decimals, Variant result)
        {
            if (IsErrorType(this, result))
            {
                return result;
            }
            // A negative number of places is reported through ExprErr.goError before the switch.
            if (decimals < 0)
            {
                ExprErr.goError(ExprErr.BadValue,
                	     ResManager.LoadKDString("四舍五入的参数(小数位数)为负值!", "002410030020956", SubSystemType.EAS, new object[0]));
            }

            if (_vt < VT_ARRAY)
            {
                switch (_vt)
                {
                    case VT_FLOAT:
                        // tem is 10 raised to decimals. The value is scaled by tem, passed to
                        // MathUtil.Round with zero digits and RoundMode.AwayFromZero, and divided
                        // by tem. The cast then stores the quotient as an int for float input and
                        // as a long for double input.
                        double tem = Math.Pow(10, decimals );
                        result.SetInt((int)(MathUtil.Round(tem * (float)_value, 0, RoundMode.AwayFromZero) / tem));
                        break;
                    case VT_DOUBLE:
                        tem = Math.Pow(10, decimals );
                        result.SetLong((long)(MathUtil.Round(tem * (double)_value, 0, RoundMode.AwayFromZero) / tem));
                        break;
                    case VT_BIGDECIMAL:
                        {
                            decimal dece = (decimal)_value;
                            Decimal.Round(dece);
                            result.SetObject(dece, VT_BIGDECIMAL);
                        }
                        break;
                    case VT_STRING:
                        {
                            // Text is parsed to a decimal and then rounded through the decimal
                            // case with the same number of places.
                            Variant vttmp = new Variant(Util.StringToNumber((String)_value));
                            vttmp.Round(decimals, result);
                        }
                        break;

                    case VT_VARIANT:
                        ((Variant)_value).Fix(result);
                        break;//None
                    // Integer codes, characters, booleans and dates are copied unchanged.
                    case VT_BYTE:
                    case VT_SHORT:
                    case VT_INTEGER:
                    case VT_LONG:
                    case VT_CHARACTER:
                    case VT_BOOLEAN:
                    case VT_DATE:
                        result.SetVariant(this);
                        break;
                    case VT_ERROR:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002410030020954", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_OBJECT:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("未知数据类型, 无法执行运算", "002410030020955", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_NULL:
                    default:
                        result.SetVariant(nullVariant);
                        break;
                }
            }
            return result;
        }

        public Variant Round(int decimals)
        {
            return Round(decimals, this);
        }


        public Variant And(Variant right, Variant result)
        {
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            // A null right operand makes result null and returns the shared nullVariant, not
            // result.
            if (right._vt == VT_NULL)
            {
                result.SetVariant(nullVariant);
                return nullVariant;
            }
            if (_vt < VT_ARRAY)
            {
                // A null left operand fails this test because its code is 0, so it goes to the
                // VarNull handler with the right operand.
                if (_vt > VT_NULL && _vt < VT_CHARACTER && right._vt < VT_CHARACTER)
                {
                    // The larger code chooses the typed Util.And overload, as in Add.
                    int vt = right._vt > _vt ? right._vt : _vt;
                    switch (vt)
                    {
                        case VT_BYTE:
                            Util.And((byte)_value, (byte)right._value, result);
                            break;
                        case VT_SHORT:
                            Util.And((short)_value, (short)right._value, result);
                            break;
                        case VT_INTEGER:
                            Util.And((int)_value, (int)right._value, result);
                            break;
                        case VT_LONG:
                            Util.And((long)_value, (long)right._value, result);
                            break;
                        case VT_FLOAT:
                            Util.And((float)_value, (float)right._value, result);
                            break;
                        case VT_DOUBLE:
                            Util.And((double)_value, (double)right._value, result);
                            break;
                        default:
                            return nullVariant;
                    }
                }
                else
                {
                    // Other scalar pairs go to the left operand's handler in written order.
                    vars[_vt].And(this, right, result);
                }
            }
            return result;
        }
        public Variant And(Variant right)
        {
            return And(right, this);
        }

        public Variant Or(Variant right, Variant result)
        {
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            // A null right operand copies the left operand into result, so x OR null gives x.
            if (right._vt == VT_NULL)
            {
                result.SetVariant(this);
                return result;
            }
            if (_vt < VT_ARRAY)
            {
                if (_vt > VT_NULL && _vt < VT_CHARACTER && right._vt < VT_CHARACTER)
                {
                    // The larger code chooses the typed Util.Or overload.
                    int vt = right._vt > _vt ? right._vt : _vt;
                    switch (vt)
                    {
                        case VT_BYTE:
                            Util.Or((byte)_value, (byte)right._value, result);
                            break;
                        case VT_SHORT:
                            Util.Or((short)_value, (short)right._value, result);
                            break;
                        case VT_INTEGER:
                            Util.Or((int)_value, (int)right._value, result);
                            break;
                        case VT_LONG:
                            Util.Or((long)_value, (long)right._value, result);
                            break;
                        case VT_FLOAT:
                            Util.Or((float)_value, (float)right._value, result);
                            break;
                        case VT_DOUBLE:
                            Util.Or((double)_value, (double)right._value, result);
                            break;
                        default:
                            return nullVariant;
                    }
                }
                else
                {
                    // Other scalar pairs go to the left operand's handler in written order.
                    vars[_vt].Or(this, right, result);
                }
            }
            return result;
        }
        public Variant Or(Variant right)
        {
            return Or(right, this);
        }

        public Variant Not(Variant result)
        {
            if (IsErrorType(this, result))
            {
                return result;
            }
            if (_vt < VT_ARRAY)
            {
                switch (_vt)
                {
                    case VT_BYTE:
                        // Integer codes take the bitwise complement in their own width, so byte 0
                        // gives 255 and int 5 gives -6.
                        result.SetByte((byte)~((byte)_value));
                        break;
                    case VT_SHORT:
                        result.SetShort((short)~((short)_value));
                        break;
                    case VT_INTEGER:
                        result.SetInt(~(int)_value);
                        break;
                    case VT_LONG:
                        result.SetLong(~(long)_value);
                        break;
                    case VT_CHARACTER:
                        // A character is complemented as its code point and stored as an int.
                        result.SetInt(~(char)_value);
                        break;
                    case VT_BOOLEAN:
                        // Booleans are flipped.
                        result.setBoolean(((bool)_value) ? false : true);
                        break;
                    case VT_STRING:
                        // Text is parsed to a decimal and the complement is taken on that result.
                        Variant vttmp = new Variant(Util.StringToNumber((String)_value));
                        vttmp.Not(result);
                        break;
                    case VT_DATE:
                        // Dates are copied unchanged.
                        result.SetVariant(this);
                        break;
                    case VT_VARIANT:
                        ((Variant)_value).Not(result);
                        break;//None
                    case VT_ERROR:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("VT_ERROR数据类型无法执行运算", "002410030020954", SubSystemType.EAS, new object[0]));
                        break;
                    case VT_OBJECT:
                        ExprErr.goError(ExprErr.BadValue,
                        	     ResManager.LoadKDString("未知数据类型, 无法执行运算", "002410030020955", SubSystemType.EAS, new object[0]));
                        break;
                    default:
                        result.SetVariant(nullVariant);
                        break;
                }
            }
            return result;
        }
        public Variant Not()
        {
            return Not(this);
        }

        public Variant Xor(Variant right, Variant result)
        {
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            // A null right operand gives a boolean: false when both sides are null, true
            // otherwise, so int 5 XOR null gives true.
            if (right._vt == VT_NULL)
            {
                if (_vt == VT_NULL)
                {
                    result.setBoolean(false);
                }
                else
                {
                    result.setBoolean(true);
                }
                return result;
            }
            if (_vt < VT_ARRAY)
            {
                if (_vt > VT_NULL && _vt < VT_CHARACTER && right._vt < VT_CHARACTER)
                {
                    // The larger code chooses the typed Util.Xor overload.
                    int vt = right._vt > _vt ? right._vt : _vt;
                    switch (vt)
                    {
                        case VT_BYTE:
                            Util.Xor((byte)_value, (byte)right._value, result);
                            break;
                        case VT_SHORT:
                            Util.Xor((short)_value, (short)right._value, result);
                            break;
                        case VT_INTEGER:
                            Util.Xor((int)_value, (int)right._value, result);
                            break;
                        case VT_LONG:
                            Util.Xor((long)_value, (long)right._value, result);
                            break;
                        case VT_FLOAT:
                            Util.Xor((float)_value, (float)right._value, result);
                            break;
                        case VT_DOUBLE:
                            Util.Xor((double)_value, (double)right._value, result);
                            break;
                        default:
                            return nullVariant;
                    }
                }
                else
                {
                    // Other scalar pairs go to the left operand's handler.
                    vars[_vt].Xor(this, right, result);
                }
            }
            return result;
        }
        public Variant Xor(Variant right)
        {
            return Xor(right, this);
        }



        public Variant Implicate(Variant right, Variant result)
        {
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            // The right operand is converted only when the left one is null, because of
            // short-circuit evaluation. So a numeric right operand, which ToBoolean would report,
            // does no harm otherwise. The result is null only for a null left and a false right;
            // every other pair gives true.
            if (this.IsNull() && !right.BooleanValue())
            {
                result.SetObject(null, VT_NULL);
            }
            else
            {
                result.setBoolean(true);
            }
            return result;
        }
        public Variant Implicate(Variant right)
        {
            return Implicate(right, this);
        }

        public Variant Concat(Variant right, Variant result)
        {
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            if (_vt < VT_ARRAY)
            {
                // The checks run in order: a null left copies the right operand, then booleans,
                // then dates on either side win over any text joining.
                if (this.IsNull())
                {
                    result.SetVariant(right);
                }
                else if (_vt == VT_BOOLEAN)
                {
                    result.SetInt(Util.BooleanToInt((bool)_value));
                }
                else if (right._vt == VT_BOOLEAN)
                {
                    result.SetInt(Util.BooleanToInt((bool)right._value));
                }
                else if (_vt == VT_DATE)
                {
                    result.SetVariant(this);
                }
                else if (right._vt == VT_DATE)
                {
                    result.SetVariant(right);
                }
                else if (_vt == VT_ERROR || right._vt == VT_ERROR)
                {
                    result.SetObject(null, VT_NULL);
                }
                else if (_vt == VT_EMPTY && right._vt == VT_EMPTY)
                {
                    result.SetObject(null, VT_EMPTY);
                }
                else if (_vt == VT_STRING)
                {
                    if (right._vt == VT_STRING)
                    {
                        // Two texts are joined directly, so "ab" and "cd" give "abcd".
                        result.SetObject((String)_value + (String)right._value, VT_STRING);
                    }
                    else
                    {
                        // The other operand goes through ToString, so "ab" joined with int 3 gives
                        // "ab3".
                        result.SetObject((String)_value + right.ToString(), VT_STRING);
                    }
                }
                else if (right._vt == VT_STRING)
                {
                    result.SetObject(this.ToString() + (String)right._value, VT_STRING);
                }
                else
                {
                    // With no text on either side both are printed and joined, so int 3 and int 4
                    // give the text "34".
                    result.SetObject(this.ToString() + right.ToString(), VT_STRING);
                }
            }
            return result;
        }
        public Variant Concat(Variant right)
        {
            return Concat(right, this);
        }


        private int CompareTo(Variant right, bool ignoreCase)
        {
            // The same reference always compares equal, before any type conversion.
            if (right == this)
            {
                return 0; // Reflective
            }
            // A wrapped right operand is unwrapped first, keeping the ignoreCase setting.
            if (right._vt == VT_VARIANT)
            {
                return CompareTo((Variant)right._value, ignoreCase);
            }
            if (_vt < VT_ARRAY)
            {
                // Left codes 0 to 6 compare as doubles through DoubleValue, so VT_NULL acts as 0.
                // Null against int 0 gives 0, and int 2 against double 2.5 gives -1.
                if (_vt < VT_CHARACTER)
                {
                    double left = this.DoubleValue();
                    double rn = right.DoubleValue();
                    /* Need to do a straight comparison to a) save CPU time
                     * instead of just subtracting and checking the sign, and
                     * b) avoid problems if an overflow occurs if the difference
                     * between rn and  left is bigger than an int.
                     */
                    if (left > rn) return 1;
                    else if (left < rn) return -1;
                    else
                        return 0;
                }
                else
                {
                    switch (_vt)
                    {
                        case VT_STRING:
                            {
                                Variant tvt1 = new Variant();
                                Variant tvt2 = new Variant();
                                // Both sides are read through IsNumeric(result), and a VT_NULL
                                // right operand counts as decimal 0 there. If Util.StringToNumber
                                // reads "10" and "9" as 10 and 9, the two texts order by value,
                                // with "10" after "9".
                                if (IsNumeric(tvt1) && right.IsNumeric(tvt2))
                                {
                                    // This binds to the public CompareTo(Variant), which compares
                                    // case-sensitively; case makes no difference to numbers.
                                    return tvt1.CompareTo(tvt2);
                                }
                                else
                                {
                                    // Otherwise a right operand that is not text is printed with
                                    // ToString. The two texts then compare with string.CompareTo,
                                    // which uses the current culture, or with String.Compare
                                    // ignoring case.
                                    string stringRightValue = null;
                                    if (right._vt != VT_STRING)
                                    {
                                        stringRightValue = right.ToString();
                                    }
                                    else
                                    {
                                        stringRightValue = (string)right._value;
                                    }
                                    if (!ignoreCase)
                                    {
                                        return ((string)_value).CompareTo(stringRightValue);
                                    }
                                    else
                                    {
                                        return String.Compare((String)_value, stringRightValue, true);
                                    }
                                }
                            }
                        case VT_CHARACTER:
                            {
                                // Ignoring case, both characters are upper-cased, and a
                                // one-character text on the right counts as a character, so 'a'
                                // against "A" gives 0.
                                if (ignoreCase)
                                {
                                    if (right._vt == VT_CHARACTER)
                                    {
                                        char left = char.ToUpper((char)_value);
                                        char tright = char.ToUpper((char)right._value);
                                        return left.CompareTo(tright);
                                    }
                                    else if (right._vt == VT_STRING && (right.ToString()).Length == 1)
                                    {
                                        char left = char.ToUpper((char)_value);
                                        char tright = char.ToUpper((((string)right._value)[0]));
                                        return left.CompareTo(tright);
                                    }
                                    else
                                    {
                                        char left = (char)_value;
                                        char tright = (char)right._value;
                                        return left.CompareTo(tright);
                                    }
                                }
                                else
                                {
                                    if (right._vt == VT_CHARACTER)
                                    {
                                        char left = (char)_value;
                                        char tright = (char)right._value;
                                        return left.CompareTo(tright);
                                    }
                                    else if (right._vt == VT_STRING && (right.ToString()).Length == 1)
                                    {
                                        char left = (char)_value;
                                        char tright = (((string)right._value)[0]);
                                        return left.CompareTo(tright);
                                    }
                                    return ((char)_value).CompareTo((char)right._value);
                                }
                            }
                        case VT_BOOLEAN:
                            bool l = (bool)_value;
                            // The right operand goes through BooleanValue, and the answer is the
                            // difference of the int forms, so true against false gives 1.
                            bool tright1 = right.BooleanValue();
                            return Util.BooleanToInt(l) - Util.BooleanToInt(tright1);

                        case VT_BIGDECIMAL:
                            // The right operand goes through ToDecimal, so text and other numeric
                            // codes are converted before comparing.
                            return ((decimal)_value).CompareTo((decimal)right.ToDecimal());

                        case VT_DATE:
                            // The right operand goes through ToDateTime, so text on the right is
                            // parsed as a date.
                            DateTime tright2 = right.ToDateTime();
                            if ((DateTime)_value < tright2)
                            {
                                return -1;
                            }
                            else if ((DateTime)_value > tright2)
                            {
                                return 1;
                            }
                            return 0;

                        case VT_VARIANT:
                            // A wrapped left payload compares with the same right operand and the
                            // same ignoreCase setting.
                            return ((Variant)_value).CompareTo(right, ignoreCase);
                        case VT_ERROR:
                            ExprErr.goError(ExprErr.BadValue,
                            	     ResManager.LoadKDString("VT_ERROR数据类型不支持比较", "002410030020957", SubSystemType.EAS, new object[0]));
                            return 0;
                        case VT_OBJECT:
                            ExprErr.goError(ExprErr.BadValue,
                            	     ResManager.LoadKDString("未知数据类型，无法比较", "002410030020958", SubSystemType.EAS, new object[0]));
                            return 0;
                        case VT_NULL://none:
                        default://none
                        {
                            return 0;
                        }
                    }
                }
            }
            else
            {
                // Every branch for arrays, empty and invalid values returns 0, so these never
                // order before or after anything.
                if (_vt == VT_INVALID && right._vt == VT_INVALID)
                {
                    return 0;
                }
                else if (_vt == VT_EMPTY && right._vt == VT_EMPTY)
                {
                    return 0;
                }
                return 0;
            }
        }

        public int CompareTo(Variant right)
        {
            return CompareTo(right, false);
        }

        public int CompareTo(Object right)
        {
            if (right == this)
            {
                return 0; // Reflective
            }
            Variant variantRight;
            if (!(right is Variant))
            {
                // A value that is not a Variant is tagged by the Object constructor, so a boxed
                // int becomes VT_INTEGER before comparing.
                variantRight = new Variant(right); // autotype it
            }
            else
            {
                variantRight = (Variant)right;
            }
            try
            {
                return CompareTo(variantRight, false);
            }
            catch (SyntaxErrorException)
            {
                // A SyntaxErrorException raised during the comparison turns into -1; any other
                // exception reaches the caller.
                return -1;
            }
        }

        public int compareToIgnoreCase(Variant right)
        {
            // Compares without case, through the same rules as CompareTo.
            return CompareTo(right, true);
        }


        private bool Equals(Variant right, bool ignoreCase)
        {
            // The same reference is always equal, before any type conversion.
            if (right == this)
            {
                return true; // Reflective
            }
            if (right._vt == VT_VARIANT)
            {
                return Equals((Variant)right._value, ignoreCase);
            }
            if (_vt < VT_ARRAY)
            {
                // Left codes 0 to 6 compare as doubles, so int 2 equals double 2.0 and null equals
                // 0.
                if (_vt < VT_CHARACTER)
                {
                    if (this.DoubleValue() != right.DoubleValue())
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    switch (_vt)
                    {
                        case VT_CHARACTER:
                            char left, rightChar;
                            // One-character text on the right counts as a character, as in
                            // CompareTo. Any other right operand goes to char.Equals(object),
                            // which is true only for a boxed char.
                            if (right._vt == VT_CHARACTER)
                            {
                                left = ignoreCase ? char.ToUpper((char)_value) : (char)_value;
                                rightChar = ignoreCase ? char.ToUpper((char)right._value) : (char)right._value;
                                return (left == rightChar);
                            }
                            if (right._vt == VT_STRING && (right.ToString()).Length == 1)
                            {
                                left = ignoreCase ? char.ToUpper((char)_value) : (char)_value;
                                rightChar = ignoreCase ? char.ToUpper((((string)right._value)[0])) : ((((string)right._value)[0]));
                                return (left == rightChar);
                            }
                            return ((char)_value).Equals(right._value);
                        case VT_BOOLEAN:
                            bool lefBool = (bool)_value;
                            // The right operand goes through BooleanValue, which reports numeric
                            // codes.
                            bool rightBool = right.BooleanValue();
                            return (lefBool == rightBool);
                        case VT_BIGDECIMAL:
                            return ((decimal)_value).CompareTo((decimal)right.ToDecimal()) == 0;
                        case VT_STRING:
                            Variant tvt1 = new Variant();
                            Variant tvt2 = new Variant();
                            // A pair of numeric texts is compared by value. tvt1.Equals(tvt2)
                            // binds to the public Equals(Variant) overload, which catches
                            // SyntaxErrorException.
                            if (IsNumeric(tvt1) && right.IsNumeric(tvt2))
                            {
                                return tvt1.Equals(tvt2);
                            }
                            else
                            {
                                string stringRightValue = null;
                                if (right._vt != VT_STRING)
                                {
                                    stringRightValue = right.ToString();
                                }
                                else
                                {
                                    stringRightValue = (string)right._value;
                                }
                                // Unlike CompareTo, the case-sensitive path uses string.Equals,
                                // which compares ordinally, while the case-insensitive path uses
                                // the culture-aware String.Compare.
                                if (!ignoreCase)
                                {
                                    return ((String)_value).Equals(stringRightValue);
                                }
                                else
                                {
                                    return String.Compare((String)_value, stringRightValue, true) == 0;
                                }
                            }
                        case VT_DATE:
                            // DateTime.Equals(object) is true only for a boxed DateTime of the
                            // same value, so text on the right never matches here, even though
                            // CompareTo parses it.
                            return ((DateTime)_value).Equals(right._value);
                        case VT_ERROR:
                            return ((SyntaxErrorException)_value).Equals(right._value);
                        case VT_OBJECT:
                            return _value.Equals(right._value);
                        case VT_VARIANT: //none
                        case VT_NULL: //none
                        default://none
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                // Two invalid values are equal, an empty value equals only another empty one, and
                // other payloads use their own Equals. For arrays that means the same array
                // instance, so two separate int[] with the same elements are not equal.
                if (_vt == VT_INVALID && right._vt == VT_INVALID)
                {
                    return true;
                }
                else if (_vt == VT_EMPTY)
                {
                    return right._vt == VT_EMPTY;
                }
                else
                {
                    return _value.Equals(right._value);
                }
            }
        }

        public bool Equals(Variant right)
        {
            bool ret = false;
            try
            {
                // A SyntaxErrorException raised during the comparison counts as not equal; other
                // exceptions reach the caller.
                ret = Equals(right, false);
            }
            catch (SyntaxErrorException)
            {
                ret = false;
            }
            return ret;
        }

        public Variant Equals(Variant right, Variant result)
        {
            // Error operands pass through unchanged; otherwise the boolean answer is stored in
            // result.
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            result.setBoolean(Equals(right));
            return result;
        }

        public override bool Equals(Object right)
        {
            if (right == this)
            {
                return true; // Reflective
            }
            bool retValue = true;
            Variant varTemp = null;
            if (right is Variant) varTemp = (Variant)right;
            else
            {
                // A value that is not a Variant is tagged by the Object constructor first, so
                // Equals(5) on an int variant holding 5 is true.
                varTemp = new Variant(right); // autotype it
            }
            try
            {
                // Note that the 'ignoreCase' flag is always false here.
                // For case-insensitive comparison, you need to call
                // our EqualsIgnoreCase() method.
                retValue = Equals(varTemp);
            }
            catch (Exception)
            {
                // This catches every exception type, not only SyntaxErrorException.
                retValue = false; // Can't compare, they aren't equal then!
            }
            return retValue;
        }

        //非C#自带方法
        public bool EqualsIgnoreCase(Variant right)
        {
            // Calls the private overload directly, so unlike Equals(Variant) a
            // SyntaxErrorException raised during the comparison reaches the caller.
            return Equals(right, true);
        }

        public bool LessThan(Variant right)
        {
            // Goes through CompareTo(Variant), which has no exception guard, unlike
            // CompareTo(Object).
            return CompareTo(right) < 0;
        }

        public Variant LessThan(Variant right, Variant result)
        {
            // Error operands pass through unchanged; otherwise the bool from LessThan is stored in
            // result.
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            result.setBoolean(LessThan(right));
            return result;
        }

        public bool GreaterThan(Variant right)
        {
            // True only when CompareTo is positive.
            return CompareTo(right) > 0;
        }

        public Variant GreaterThan(Variant right, Variant result)
        {
            // Error operands pass through unchanged; otherwise the bool from GreaterThan is stored
            // in result.
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            result.setBoolean(GreaterThan(right));
            return result;
        }

        public bool NotLessThan(Variant right)
        {
            // Defined as the negation of LessThan, so arrays, empty and invalid values, which
            // always compare as 0, are both not less and not greater than anything.
            return !LessThan(right);
        }

        public Variant NotLessThan(Variant right, Variant result)
        {
            // Error operands pass through unchanged; otherwise the bool from NotLessThan is stored
            // in result.
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            result.setBoolean(NotLessThan(right));
            return result;
        }

        public bool NotGreaterThan(Variant right)
        {
            // The negation of GreaterThan, so values that compare equal satisfy it.
            return !GreaterThan(right);
        }

        public Variant NotGreaterThan(Variant right, Variant result)
        {
            // Error operands pass through unchanged; otherwise the bool from NotGreaterThan is
            // stored in result.
            if (IsErrorType(this, right, result))
            {
                return result;
            }
            result.setBoolean(NotGreaterThan(right));
            return result;
        }

        int SetTypeAdvanced(Object obj, Type type)
        {
            // Marks the code VT_INVALID and returns it. SetType calls it only when neither table
            // matched.
            _vt = VT_INVALID;
            return _vt;
        }

        int SetType(Object obj)
        {
            // Starts from VT_INVALID and looks up the exact runtime type, first among the scalar
            // types and then among the arrays. An int[] gives 0x203, and a List<int> stays
            // VT_INVALID. Only _vt is written; the callers store the payload afterwards.
            _vt = VT_INVALID;
            Type type = obj.GetType();
            int i = 0;
            for (i = 0; i < dataType.Length; i++)
            {
                if (dataType[i] == type)
                {
                    _vt = vt4DataType[i];
                    break;
                }
            }
            if (_vt == VT_INVALID)
            {
                for (i = 0; i < arrayType.Length; i++)
                {
                    if (arrayType[i] == type)
                    {
                        _vt = vt4ArrayType[i];
                        break;
                    }
                }
            }
            if (_vt == VT_INVALID)
            {
                SetTypeAdvanced(obj, type);
            }

            return _vt;
        }

        bool IsErrorType(Variant left, Variant right, Variant result)
        {
            // The left operand is checked first, so when both sides are errors the left one's
            // error is what passes through.
            if (left._vt == VT_ERROR)
            {
                result.SetVariant(left);
                return true;
            }
            if (right._vt == VT_ERROR)
            {
                result.SetVariant(right);
                return true;
            }
            return false;
        }

        bool IsErrorType(Variant left, Variant result)
        {
            // The one-operand form used by Negate, Fix, IntPart, Not and Round.
            if (left._vt == VT_ERROR)
            {
                result.SetVariant(left);
                return true;
            }

            return false;
        }

        public int GetHashCode()
        {
            // The hash is cached on the first call. Zero also means not yet computed, so a hash
            // that comes out as zero, such as nullVariant's code 0, is worked out again on every
            // call. Setters never clear the cache, so a variant changed after hashing keeps its
            // old code.
            if (_hashCode == 0)
            {
                if (_value == null)
                {
                    // With no payload the hash is the code itself, so emptyVariant hashes to
                    // 0x2000.
                    _hashCode = _vt;
                }
                else
                {
                    // XOR of the payload's hash with the code, so a boxed int 7 tagged VT_INTEGER
                    // gives 7 ^ 3 = 4.
                    _hashCode = _value.GetHashCode() ^ _vt;
                }
            }
            return _hashCode;
        }
    }
}
