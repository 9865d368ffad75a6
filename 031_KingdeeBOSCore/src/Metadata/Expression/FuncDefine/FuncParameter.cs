/*
 * Serializable holder for a BusinessInfo reference, with an empty default constructor.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    [Serializable]
    public class FuncParameter
    {
        public BusinessInfo businessInfo { get; set; }

        public FuncParameter()
        {

        }
    }
}
