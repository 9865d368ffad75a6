/*
 * Describes a single base data parameter for a related organization, read from T_ORG_Organizations
 * keyed by FOrgID with form ORG_Organizations. These are the same source values as
 * OrgPropertyDesc, but without its parent-dependent filter or validation.
 */
using Kingdee.BOS.BusinessEntity.Permission;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System.Data.SqlClient;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 关联组织项属性
    /// </summary>
    public class RelateOrgPropertyDesc : BaseDataPropertyDesc
    {
        /// <summary>
        /// 组织项：ID
        /// </summary>
        public override string DBPrimaryKey
        {
            get
            {
                return "FOrgID";
            }
        }

        /// <summary>
        /// 组织项：表名
        /// </summary>
        public override string DBTableName
        {
            get
            {
                return "T_ORG_Organizations";
            }
        }

        /// <summary>
        /// 实体编码
        /// </summary>
        public override string BaseDataFormID
        {
            get
            {
                return "ORG_Organizations";
            }
        }
    }
}
