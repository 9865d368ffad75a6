/*
 * Flags set of function kinds; CSharp | StoreProduce gives 3.
 */
using System;

namespace Kingdee.BOS.Formula
{
    [Flags]
    public enum ENUM_FUNCTYPE
    {
        None = 0,
        CSharp = 1,
        StoreProduce = 2
    }
}
