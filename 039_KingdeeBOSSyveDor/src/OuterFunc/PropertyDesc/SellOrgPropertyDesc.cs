/*
 * Describes a multi-select base data parameter whose overrides point at accounting systems, with
 * table T_ORG_AccountSystem, key FAcctSystemID and form Org_AccountSystem. It returns exactly what
 * PurchaseOrgPropertyDesc returns.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System.Data.SqlClient;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class SellOrgPropertyDesc : MultBaseDataPropertyDesc
    {
        /// <summary>
        /// 销售组织：ID
        /// </summary>
        public override string DBPrimaryKey
        {
            get
            {
                return "FAcctSystemID";
            }
        }

        /// <summary>
        /// 销售组织：表名
        /// </summary>
        public override string DBTableName
        {
            get
            {
                return "T_ORG_AccountSystem";
            }
        }

        /// <summary>
        /// 实体编码
        /// </summary>
        public override string BaseDataFormID
        {
            get
            {
                return "Org_AccountSystem";
            }
        }
    }
}
