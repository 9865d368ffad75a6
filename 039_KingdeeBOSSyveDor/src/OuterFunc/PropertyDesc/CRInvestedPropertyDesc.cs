/*
 * Describes an invested-organization parameter as base data on the organizations table and limits
 * which organizations can be picked.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 被投资方明细参数描述
    /// </summary>
    public class CRInvestedPropertyDesc : BaseDataPropertyDesc
    {
        public override string DBPrimaryKey
        {
            get
            {
                return "FOrgID";
            }
        }
        public override string DBTableName
        {
            get
            {
                return "T_ORG_Organizations";
            }
        }
        public override string BaseDataFormID
        {
            get
            {
                return "ORG_Organizations";
            }
        }
       

        /// <summary>
        /// 过滤条件，非审核禁用
        /// </summary>
        public override string GetFilter(FunctionElementAdpter adpter)
        {
             // Returns the same filter on every call. The adapter, and so the values of other
             // parameters, never changes which organizations can be picked.
             return   "FDocumentStatus = 'C' And FForbidStatus = 'A' ";
        }

    }
}
