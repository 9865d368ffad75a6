/*
 * Describes a consolidation-plan parameter as base data and limits the choices to plans that meet
 * fixed status conditions.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 合并方案参数描述
    /// </summary>
    public class CRSCopeTypePropertyDesc : BaseDataPropertyDesc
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
                return "T_CR_SCOPETYPE";
            }
        }
        public override string BaseDataFormID
        {
            get
            {
                return "CR_ScopeType";
            }
        }

        /// <summary>
        /// Ignores the adapter: the same fixed conditions on document, forbid and active status,
        /// plus the latest-version flag, apply on every call.
        /// </summary>
        public override string GetFilter(FunctionElementAdpter adpter)
        {
            string filter ="FDocumentStatus = 'C' And FForbidStatus = 'A' And FACTIVESTATUS = 'B' And FISLASTEDVERSION = '1' ";
            return filter;
        }
    }
}
