/*
 * Describes a profit-center parameter as base data by giving BaseDataPropertyDesc its table, key
 * column and form id.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 利润中心参数描述
    /// </summary>
    public class GARTEDORProfitCenterPropertyDesc : BaseDataPropertyDesc
    {
        public override string DBPrimaryKey
        {
            get
            {
                return "FProfitCenterId";
            }
        }
        public override string DBTableName
        {
            get
            {
                return "T_BD_ProfitCenter";
            }
        }
        public override string BaseDataFormID
        {
            get
            {
                return "BD_ProfitCenter";
            }
        }
    }
}
