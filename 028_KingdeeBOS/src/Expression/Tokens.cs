/*
 * Lexical token kinds for expressions: arithmetic and comparison operators, literals, if/else
 * keywords, logic operators, and end and error markers. Values run implicitly from 0 to 32 in
 * declared order.
 */
namespace Kingdee.BOS.Expression
{
    public enum Tokens
    {
        Plus,
        Minus,
        Times,
        Devide,
        LeftParentheses,
        RightParentheses,
        Equal,
        Comma,
        Semicolon,
        Num,
        Str,
        DateTime,
        Variable,
        Percent,
        Unknown,
        If,
        Then,
        Else,
        ElseIf,
        EndIf,
        Boolean,
        And,
        Or,
        Less,
        LessEqual,
        NotEqual,
        Great,
        GreatEqual,
        Alert,
        Eoi,
        Like,
        NotLike,
        Error
    }
}
