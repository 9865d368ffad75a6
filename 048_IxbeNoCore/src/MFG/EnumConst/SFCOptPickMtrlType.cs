namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>物料清单领料类型</summary>
    public static class SFCOptPickMtrlType
    {
        /// <summary>补料</summary>
        public const string Reinforce = "1";

        /// <summary>齐套</summary>
        public const string Suit = "2";
    }
}
