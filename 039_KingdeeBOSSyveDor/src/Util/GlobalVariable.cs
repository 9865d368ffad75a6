using System;

namespace Kingdee.BOS.SyveDor.Util
{
    /// <summary>
    /// COM-style names for the Variant type codes (Variant.GetVt()) that the SpreadsheetML writer of
    /// Book2Fml switches on; the values are those noted beside each case there.
    /// </summary>
    public static class GlobalVariable
    {
        public const int VT_NULL = Variant.VT_NULL;
        public const int VT_I1 = Variant.VT_SHORT;
        public const int VT_I2 = Variant.VT_INTEGER;
        public const int VT_I4 = Variant.VT_LONG;
        public const int VT_R4 = Variant.VT_FLOAT;
        public const int VT_DECIMAL = Variant.VT_DOUBLE;
        public const int VT_DISPATCH = Variant.VT_CHARACTER;
        public const int VT_BOOL = Variant.VT_BOOLEAN;
        public const int VT_R8 = Variant.VT_BIGDECIMAL;
        public const int VT_BSTR = Variant.VT_STRING;
        public const int VT_DATE = Variant.VT_DATE;
        public const int VT_VARIANT = Variant.VT_VARIANT;
        public const int VT_OBJECT = Variant.VT_ERROR;
        public const int VT_BYREF = Variant.VT_EMPTY;
        public const int VT_ARRAY = Variant.VT_INVALID;
        // No Variant code: an empty cell has no value to switch on.
        public const int VT_EMPTY = -1;
    }
}
