/*
 * Describes an accounting-policy parameter as base data by giving BaseDataPropertyDesc its table,
 * key column and form id.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 核算特征描述
    /// </summary>
    public class GARTEDORAcctPolicyPropertyDesc : BaseDataPropertyDesc
    {
        public override string DBPrimaryKey
        {
            get
            {
                return "FAcctPolicyId";
            }
        }
        public override string DBTableName
        {
            get
            {
                return "T_Fa_AcctPolicy";
            }
        }
        public override string BaseDataFormID
        {
            get
            {
                return "BD_ACCTPOLICY";
            }
        }
    }
}
