/*
 * Describes a consolidation elimination-type parameter as base data by giving BaseDataPropertyDesc
 * its table, key column and form id.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 合并抵销类型参数描述
    /// </summary>
    public class ElimTypePropertyDesccs : BaseDataPropertyDesc
    {
        public override string DBPrimaryKey
        {
            get
            {
                return "FID";
            }
        }
        public override string DBTableName
        {
            get
            {
                return "T_CR_EliminationType";
            }
        }

        public override string BaseDataFormID
        {
            get
            {
                return "CR_EliminationType";
            }
        }
    }
}
