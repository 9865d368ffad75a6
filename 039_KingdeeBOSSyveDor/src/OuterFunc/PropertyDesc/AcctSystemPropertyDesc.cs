/*
 * Describes an accounting-system parameter as base data by giving BaseDataPropertyDesc its table,
 * key column and form id.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 会计系统参数描述
    /// </summary>
    public class AcctSystemPropertyDesc : BaseDataPropertyDesc
    {
        public override string DBPrimaryKey
        {
            get { return "FAcctSystemID"; }
        }
        public override string DBTableName
        {
            get { return "T_ORG_AccountSystem"; }
        }
        public override string BaseDataFormID
        {
            get
            {
                return "Org_AccountSystem";
            }
        }
    }
}
