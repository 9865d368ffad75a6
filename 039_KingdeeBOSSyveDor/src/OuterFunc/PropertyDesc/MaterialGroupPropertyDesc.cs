/*
 * Reuses the group parameter behaviour of GroupPropertyDesc, pointed at the material group table.
 */
namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 物料分组参数描述
    /// </summary>

    public class MaterialGroupPropertyDesc : GroupPropertyDesc
    {
        public override string DBTableName
        {
            get
            {
                return "T_BD_MATERIALGROUP";
            }
        }
    }
}
