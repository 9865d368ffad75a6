/*
 * Defines a closed set of data type descriptors, each pairing a display name with a .NET runtime
 * type and an integer code. The constructor is private, so the fourteen static instances are the
 * only ones, and callers compare them by reference, as IsNumberType does. fromName maps a stored
 * name back to an instance. The two arrays give fixed orderings of all types and of a basic
 * subset.
 */
using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common
{
    public class DataType
    {
        /// <summary>
        /// Integer codes run from 0 to 13 in declaration order and are what IntValue returns. They
        /// also tell apart CLOB, BLOB and BINARY, which share the same runtime type.
        /// </summary>
        public const int INT_BOOLEAN = 0;

        public const int INT_BYTE = 1;

        public const int INT_SHORT = 2;

        public const int INT_INTEGER = 3;

        public const int INT_LONG = 4;

        public const int INT_DECIMAL = 5;

        public const int INT_FLOAT = 6;

        public const int INT_DOUBLE = 7;

        public const int INT_STRING = 8;

        public const int INT_DATETIME = 9;

        public const int INT_CLOB = 10;

        public const int INT_BLOB = 11;

        public const int INT_BINARY = 12;
        public const int INT_NULL = 13;


        private string _name;
        public string Name { get { return _name; } }

        /// <summary>
        /// Runtime type for values of this kind; it is null only for NULL.
        /// </summary>
        private Type runtimeType;
        private int intValue;

        /// <summary>
        /// 变量数据类型
        ///BOOLEAN,BYTE,SHORT,INTEGER,LONG,DECIMAL,FLOAT,DOUBLE,STRING,DATETIME,
        ///CLOB,BLOB,BINARY,NULL
        /// </summary>
        public static DataType BOOLEAN = new DataType("Boolean", typeof(bool), INT_BOOLEAN);
        /// <summary>
        /// fromName matches names exactly, so the capital in "Boolean" matters; every other name is
        /// lower case.
        /// </summary>
        public static DataType BYTE = new DataType("byte", typeof(byte), INT_BYTE);
        public static DataType SHORT = new DataType("short", typeof(short), INT_SHORT);
        public static DataType INTEGER = new DataType("integer", typeof(int), INT_INTEGER);
        public static DataType LONG = new DataType("long", typeof(long), INT_LONG);
        public static DataType DECIMAL = new DataType("decimal", typeof(decimal), INT_DECIMAL);
        public static DataType FLOAT = new DataType("float", typeof(float), INT_FLOAT);
        public static DataType DOUBLE = new DataType("double", typeof(double), INT_DOUBLE);
        public static DataType STRING = new DataType("string", typeof(string), INT_STRING);
        public static DataType DATETIME = new DataType("datetime", typeof(DateTime), INT_DATETIME);
        /// <summary>
        /// CLOB, BLOB and BINARY all report byte[] from GetRuntimeType, so only their name or
        /// integer code distinguishes them.
        /// </summary>
        public static DataType CLOB = new DataType("clob", typeof(byte[]), INT_CLOB);
        public static DataType BLOB = new DataType("blob", typeof(byte[]), INT_BLOB);
        public static DataType BINARY = new DataType("binary", typeof(byte[]), INT_BINARY);
        public static DataType NULL = new DataType("null", null, INT_NULL);

        /// <summary>
        /// This order is not the integer-code order: it starts with STRING and DATETIME and ends
        /// with NULL. Code that indexes this array must not use IntValue as the index.
        /// </summary>
        public static DataType[] ALL_TYPES = new DataType[] {
            STRING ,
            DATETIME, 
            BOOLEAN, 
            DECIMAL, 
            DOUBLE, 
            FLOAT, 
            INTEGER, 
            LONG,
            SHORT,
            BINARY,
            BYTE,
            BLOB,
            CLOB,
            NULL};


        /// <summary>
        /// Subset that leaves out BOOLEAN, BYTE, the three byte-array types and NULL.
        /// </summary>
        public static DataType[] BASIC_TYPES = new DataType[] {
            STRING ,
            DATETIME, 
            DECIMAL, 
            DOUBLE, 
            FLOAT, 
            INTEGER, 
            LONG,
            SHORT
          };

        private DataType(string name, Type runtimeType, int i)
        {
            _name = name;
            this.runtimeType = runtimeType;
            intValue = i;
        }

        public int IntValue()
        {
            return intValue;
        }

        public Type GetRuntimeType()
        {
            return runtimeType;
        }

        /// <summary>
        /// Compares the name against each instance in turn, using case-sensitive string equality.
        /// An unknown name or null falls through to NULL, so the result is never null. For example,
        /// "boolean" yields NULL while "Boolean" yields BOOLEAN.
        /// </summary>
        public static DataType fromName(string typeName)
        {
            if (STRING.Name == typeName)
                return STRING;
            if (CLOB.Name == typeName)
                return CLOB;

            if (INTEGER.Name == typeName)
                return INTEGER;
            if (LONG.Name == typeName)
                return LONG;
            if (SHORT.Name == typeName)
                return SHORT;
            if (BYTE.Name == typeName)
                return BYTE;
            if (BOOLEAN.Name == typeName)
                return BOOLEAN;
            if (DECIMAL.Name == typeName)
                return DECIMAL;
            if (DATETIME.Name == typeName)
                return DATETIME;
            if (FLOAT.Name == typeName)
                return FLOAT;
            if (DOUBLE.Name == typeName)
                return DOUBLE;
            if (BINARY.Name == typeName)
                return BINARY;
            if (BLOB.Name == typeName)
                return BLOB;
            if (NULL.Name == typeName)
                return NULL;
            return NULL;
        }

        /// <summary>
        /// Compares by reference against the six numeric instances. BYTE is not counted as numeric,
        /// and a null argument returns false.
        /// </summary>
        public static bool IsNumberType(DataType type)
        {
            if (INTEGER == type || 
                LONG == type || 
                SHORT == type || 
                DECIMAL == type ||
                FLOAT == type ||
                DOUBLE == type)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the same name that fromName accepts, so ToString and fromName round-trip.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }
    }
}
