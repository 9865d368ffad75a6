/*
 * Holds database table and view names as compile-time string constants. Because C# inlines const
 * values into the assemblies that reference them, changing a value here takes effect only after
 * those assemblies are rebuilt.
 */
namespace IxbeNo.Core.BD
{
    public class BDTableConst
    {
        ///<summary>
        /// 组织管理中心组织表
        /// </summary>
        public const string T_ORG_ORGANIZATIONS = "T_ORG_ORGANIZATIONS";

        ///<summary>
        /// 组织管理中心组织表多语言表
        /// </summary>
        public const string T_ORG_ORGANIZATIONS_L = "T_ORG_ORGANIZATIONS_L";

        ///<summary>
        /// 仓库基础资料单据头表
        /// </summary>
        public const string T_BD_STOCK = "T_BD_STOCK";

        ///<summary>
        /// 仓库基础资料多语言表
        /// </summary>
        public const string T_BD_STOCK_L = "T_BD_STOCK_L";

        ///<summary>
        /// 二维仓位属性注册表
        /// </summary>
        public const string TCONST_BINLOCPROPERTY = "t_bd_binlocproperty";

        ///<summary>
        /// 二维仓位属性实例表
        /// </summary>
        public const string TCONST_BINLOCVALUE = "t_bd_binlocvalue";

        /// <summary>
        /// These entries have no doc comments. Each value equals its constant's name, and the _L
        /// entries follow the same suffix naming as the documented pairs above.
        /// </summary>
        public const string T_BD_MATERIAL = "T_BD_MATERIAL";
        public const string T_BD_MATERIAL_L = "T_BD_MATERIAL_L";
        public const string T_BD_MATERIALBASE = "T_BD_MATERIALBASE";
        public const string T_BD_MATERIALSTOCK = "T_BD_MATERIALSTOCK";
        public const string V_ITEMCLASS_KEEPER = "V_ITEMCLASS_KEEPER";
        public const string V_ITEMCLASS_KEEPER_L = "V_ITEMCLASS_KEEPER_L";
        public const string V_ITEMCLASS_OWNER = "V_ITEMCLASS_OWNER";
        public const string V_ITEMCLASS_OWNER_L = "V_ITEMCLASS_OWNER_L";
        public const string T_BD_UNIT = "T_BD_UNIT";
        public const string T_BD_UNITGROUP = "T_BD_UNITGROUP";
        public const string T_BD_STOCKSTATUS = "T_BD_STOCKSTATUS";
        public const string T_BD_STOCKSTATUS_L = "T_BD_STOCKSTATUS_L";
        public const string V_ITEMCLASS_KEEPER_MVIEW = "V_ITEMCLASS_KEEPER_MVIEW";
        public const string V_ITEMCLASS_KEEPER_MVIEW_L = "V_ITEMCLASS_KEEPER_MVIEW_L";
        public const string V_ITEMCLASS_OWNER_MVIEW = "V_ITEMCLASS_OWNER_MVIEW";
        public const string V_ITEMCLASS_OWNER_MVIEW_L = "V_ITEMCLASS_OWNER_MVIEW_L";
    }

}
