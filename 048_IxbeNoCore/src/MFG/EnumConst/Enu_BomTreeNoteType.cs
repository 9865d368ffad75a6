namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>BOM展开节点类型</summary>
    public enum Enu_BomTreeNoteType
    {
        /// <summary>空值</summary>
        KdNone = 0,

        /// <summary>物料</summary>
        Material = 1,

        /// <summary>BOM</summary>
        Bom = 2
    }
}
