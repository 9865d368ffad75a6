/*
 * Names the two entity keys, FTopEntity and FBottomEntity, used by the backward BOM query.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class Consts_ENG_BomQueryBackward
    {
        public const string FENTITYKEY_FTOPENTITY = "FTopEntity";

        public const string FENTITYKEY_FBOTTOMENTITY = "FBottomEntity";
    }
}
