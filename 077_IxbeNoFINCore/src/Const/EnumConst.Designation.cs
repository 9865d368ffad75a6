/*
 * Two identifier strings, for the auxiliary-data property and the BOM bill type. Being const,
 * their values are copied into calling assemblies when those compile, so changing one means
 * rebuilding the callers.
 */
namespace IxbeNo.FIN.Core.Const
{
    public static class EnumConst
    {
        /// <summary>
        /// 辅助资料属性
        /// </summary>
        public const string CA_MaterialProperty = "b27102dc-73fc-4fc8-9c50-67290a26ba9d";
        /// <summary>
        /// 单据类型：BOM单
        /// </summary>
        public const string ENG_BomBillType = "683e2791298b4e79974ef3d2adc187ff";
    }
}
