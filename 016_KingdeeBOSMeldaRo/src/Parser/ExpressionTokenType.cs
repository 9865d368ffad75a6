/*
 * Integer token type ids for the formula expression parser built on Antlr.Runtime; the struct
 * holds only constants and acts as a named scope for them.
 */
namespace Kingdee.BOS.MeldaRo.Parser
{
    using Antlr.Runtime;

    public struct ExpressionTokenType
    {
        /// <summary>
        /// T__42 to T__44 are literal tokens named only by their id; the text they match is not
        /// defined here.
        /// </summary>
        public const int T__42 = 42;
        public const int T__43 = 43;
        public const int T__44 = 44;
        public const int AND = 4;
        public const int Chinese = 5;
        public const int DIV = 6;
        /// <summary>
        /// EOF is -1, the value Antlr.Runtime uses for end of input in token streams.
        /// </summary>
        public const int EOF = -1;
        public const int EQUALS = 7;
        public const int EscapeSequence = 8;
        public const int FLOAT = 9;
        public const int FUNC = 10;
        public const int GT = 11;
        public const int GTEQ = 12;
        public const int HexDigit = 13;
        public const int INTEGER = 14;
        public const int LINK = 15;
        /// <summary>
        /// Some values are written in hex (0x10 is 16), but together they form one unbroken range
        /// from 4 to 44, with EOF apart; each id must stay unique for the parser to tell tokens
        /// apart.
        /// </summary>
        public const int LT = 0x10;
        public const int LTEQ = 0x11;
        public const int MINUS = 0x12;
        public const int MULT = 0x13;
        public const int NEGATE = 20;
        public const int NOT = 0x15;
        public const int NOTEQUALS = 0x16;
        public const int OR = 0x17;
        public const int PAR = 0x18;
        public const int PARAM = 0x19;
        public const int PERCENT = 0x1a;
        public const int PERCENTAGE = 0x1b;
        public const int PLUS = 0x1c;
        public const int POW = 0x1d;
        public const int RANGEREFERENCE = 30;
        public const int REF = 0x1f;
        public const int REFERENCE = 0x20;
        public const int REFRANGE = 0x21;
        public const int SHEETRANGEREFERENCE = 0x22;
        public const int SHEETREF = 0x23;
        public const int SHEETREFERENCE = 0x24;
        public const int SHEETREFRANGE = 0x25;
        public const int STRING = 0x26;
        public const int UnicodeEscape = 0x27;
        public const int VAR = 40;
        public const int WS = 0x29;
    }
}
