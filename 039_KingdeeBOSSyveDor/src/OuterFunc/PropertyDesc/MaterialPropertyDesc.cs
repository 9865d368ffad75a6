/*
 * Describes a material parameter through MultBaseDataPropertyDesc, giving it the material table,
 * key column and form id to work from.
 */
namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 物料参数描述
    /// </summary>
    public class MaterialPropertyDesc : MultBaseDataPropertyDesc
    {
        public override string DBPrimaryKey
        {
            get
            {
                return "FMATERIALID";
            }
        }
        public override string DBTableName
        {
            get
            {
                return "T_BD_MATERIAL";
            }
        }

        public override string BaseDataFormID
        {
            get
            {
                return "BD_MATERIAL";
            }
        }
    }
}
