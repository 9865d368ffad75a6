using System;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// BOM展开参数 (base of the options of the database and the in-memory expansion)
    /// </summary>
    [Serializable]
    public class BomExpandOption
    {
    }

    /// <summary>
    /// 基于内存数据源的Bom展开参数
    /// </summary>
    [Serializable]
    public class MemBomExpandOption : BomExpandOption
    {
    }
}
