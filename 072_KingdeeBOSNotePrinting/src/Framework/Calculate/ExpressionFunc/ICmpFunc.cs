using System;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc
{
    /// <summary>
    /// A comparing aggregate function (max, min): takes values one by one and gives the result.
    /// </summary>
    public interface ICmpFunc
    {
        void Calc(object calcVal);
        object GetCalcResult();
    }
}
