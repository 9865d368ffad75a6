using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Formula
{
    /// <summary>
    /// 公式解析的自定义参数（参数名 -> 值）
    /// </summary>
    [Serializable]
    public class FormulaCustomParams : Dictionary<string, object>
    {
    }
}
